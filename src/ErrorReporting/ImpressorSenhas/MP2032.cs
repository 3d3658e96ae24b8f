/*
 * Declares the native entry points of MP2032.dll for P/Invoke. Each call goes straight to the
 * unmanaged export of the same name, so the DLL is loaded only on the first call, and a missing
 * one is reported as DllNotFoundException only then.
 */
using System.Runtime.InteropServices;

namespace LANTEVAN.ImpressorSenhas
{
    /// <summary>
    /// Ligação com o driver MP2032.dll das impressoras Bematech MP-2032
    /// </summary>
    public static class MP2032
    {
        [DllImport("MP2032.dll")]
        public static extern int ConfiguraModeloImpressora(int modelo);

        [DllImport("MP2032.dll")]
        public static extern int IniciaPorta(string porta);

        /// <summary>
        /// No CharSet is given, so the string arguments are marshalled with the default ANSI
        /// setting.
        /// </summary>
        [DllImport("MP2032.dll")]
        public static extern int FormataTX(string texto, int tipoLetra, int italico, int sublinhado, int expandido, int enfatizado);

        [DllImport("MP2032.dll")]
        public static extern int AcionaGuilhotina(int modo);

        [DllImport("MP2032.dll")]
        public static extern int Le_Status();

        [DllImport("MP2032.dll")]
        public static extern int AjustaLarguraPapel(int largura);

        [DllImport("MP2032.dll")]
        public static extern int SelecionaQualidadeImpressao(int qualidade);

        [DllImport("MP2032.dll")]
        public static extern int ImprimeBmpEspecial(string arquivo, int escalaX, int escalaY, int angulo);
    }
}
