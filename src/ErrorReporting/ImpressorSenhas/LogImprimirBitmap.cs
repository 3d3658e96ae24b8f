/*
 * Result of one serial print: an error flag and the accumulated log text.
 */
namespace LANTEVAN.ImpressorSenhas
{
    public class LogImprimirBitmap
    {
        public int Passo { get; set; }
        public string MensagemLog { get; set; }
        public bool Erro { get; set; }
    }
}
