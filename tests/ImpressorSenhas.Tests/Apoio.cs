using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LANTEVAN.ImpressorSenhas.Tests
{
    /// <summary>
    /// O que os testes pedem ao ambiente que o .ci/run prepara: a impressora "Senhas" no CUPS e a porta
    /// serial /dev/ttyUSB0 do socat, que grava em /var/tmp/impressora.txt.
    /// </summary>
    static class Apoio
    {
        public const string Porta = "/dev/ttyUSB0";
        public const string Impressora = "Senhas";
        const string ArquivoPorta = "/var/tmp/impressora.txt";

        /// <summary>
        /// Retries only failures with no HTTP response, until segundos runs out. With segundos 0
        /// the first failure throws, and an HTTP error response throws at once.
        /// </summary>
        public static string Postar(string corpo, int segundos = 10)
        {
            var limite = DateTime.Now.AddSeconds(segundos);
            while (true)
            {
                try
                {
                    using (var cliente = new WebClient())
                        return cliente.UploadString("http://localhost:5324/", corpo);
                }
                // o listener sobe numa thread própria; logo depois de outro parar, o Mono às vezes ainda derruba a conexão
                catch (WebException e) when (e.Response == null && DateTime.Now < limite)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public static long TamanhoPorta()
        {
            // A missing file counts as 0 bytes, so an offset taken before socat first writes reads
            // from the start.
            return File.Exists(ArquivoPorta) ? new FileInfo(ArquivoPorta).Length : 0;
        }

        /// <summary>O que chegou à porta depois de <paramref name="desde"/>, esperando até conter <paramref name="esperado"/>.</summary>
        public static string LerPorta(long desde, string esperado)
        {
            // Polls up to 50 × 100 ms, about 5 s. If esperado never shows up it still returns what
            // was read, so callers assert on the text.
            string lido = string.Empty;
            for (int i = 0; i < 50 && !lido.Contains(esperado); i++)
            {
                Thread.Sleep(100);
                // ReadWrite sharing, because socat keeps the file open for writing.
                using (var arquivo = new FileStream(ArquivoPorta, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var leitor = new StreamReader(arquivo))
                {
                    arquivo.Seek(desde, SeekOrigin.Begin);
                    lido = leitor.ReadToEnd();
                }
            }
            return lido;
        }

        public static string Executar(string comando, string argumentos)
        {
            var inicio = new ProcessStartInfo(comando, argumentos) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var processo = Process.Start(inicio))
            {
                string saida = processo.StandardOutput.ReadToEnd();
                processo.WaitForExit();
                return saida;
            }
        }

        public static int TrabalhosConcluidos()
        {
            // lpstat prints one line per completed job, so blank lines are dropped before
            // counting.
            return Executar("lpstat", "-W completed -o " + Impressora).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length;
        }

        public static void EsperarTrabalhosConcluidos(int quantos)
        {
            // Waits up to 100 × 200 ms, about 20 s, then asserts the exact count.
            for (int i = 0; i < 100 && TrabalhosConcluidos() < quantos; i++)
                Thread.Sleep(200);
            Assert.Equal(quantos, TrabalhosConcluidos());
        }

        public static void SalvarConfig(string printerType, string printerReference)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Both keys must already exist in the config; for a missing key the indexer gives null
            // and .Value throws.
            config.AppSettings.Settings["printerType"].Value = printerType;
            config.AppSettings.Settings["printerReference"].Value = printerReference;
            config.Save(ConfigurationSaveMode.Full, true);
        }

        public static string LerConfig(string chave)
        {
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[chave].Value;
        }

        public static object Membro(object objeto, string nome)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // Looks for a field first, then a property; null if neither exists.
            return objeto.GetType().GetField(nome, flags)?.GetValue(objeto) ?? objeto.GetType().GetProperty(nome, flags)?.GetValue(objeto);
        }

        public static void Chamar(object objeto, string metodo, params object[] argumentos)
        {
            objeto.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(objeto, argumentos);
        }

        /// <summary>Chama o botão como o clique (com sender): fecha a MessageBox que ele abre e devolve o título dela, ou null se nenhuma abriu.</summary>
        public static string Clicar(Form form, string metodo)
        {
            string titulo = null;
            using (var fecharAviso = new System.Windows.Forms.Timer { Interval = 500 })
            {
                // a MessageBox é modal: o timer roda no laço dela
                fecharAviso.Tick += (s, e) => { var aviso = Application.OpenForms[Application.OpenForms.Count - 1]; titulo = aviso.Text; aviso.Close(); };
                fecharAviso.Start();
                // The form is passed as sender, unlike Chamar(..., null, null), so the button
                // shows its MessageBox.
                Chamar(form, metodo, form, EventArgs.Empty);
            }
            return titulo;
        }
    }
}
