/*
 * Drives ListenerDemo end to end. Each test starts a listener, posts a form-encoded body through
 * Apoio.Postar, and checks the reply along with what reached either the serial port's capture file
 * or the CUPS queue Senhas. Listeners are stopped in finally so that the next test can bind the
 * same HTTP port.
 */
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

namespace LANTEVAN.ImpressorSenhas.Tests
{
    public class ListenerDemoTests
    {
        /// <summary>
        /// Exactly the three fields the listener needs; '+' and %2F decode to a space and '/'.
        /// </summary>
        const string Ticket = "senha=A001&local=Guiche+1&data=10%2F12%2F2026";

        [Fact]
        public void SenhaNaPortaSerial_ImprimeBmpGiradoOuHorizontalECorta_OuRespondeErro()
        {
            // Setting Porta sends output to the serial port; the CUPS tests set WindowsPrinterName
            // instead.
            var listener = new ListenerDemo { Porta = Apoio.Porta };
            listener.StartListener();
            try
            {
                // The capture file only grows, so its length now is the offset from which LerPorta
                // reads this request's output.
                long inicio = Apoio.TamanhoPorta();
                Assert.StartsWith("Erro=false\n", Apoio.Postar(Ticket));
                // Default output is the bitmap at scale 100/100 turned 90 degrees, then the cut;
                // any image size matches.
                Assert.Matches(@"\[bmp tmp.bmp \d+x\d+ escala 100/100 angulo 90\]\n---- corte", Apoio.LerPorta(inicio, "corte"));

                inicio = Apoio.TamanhoPorta();
                Assert.StartsWith("Erro=false\n", Apoio.Postar(Ticket + "&horizontal=1"));
                Assert.Matches(@"angulo 0\]\n---- corte", Apoio.LerPorta(inicio, "corte"));

                // sem poder gravar o tmp.bmp, a resposta diz que houve erro
                File.Delete("tmp.bmp");
                // The file is deleted first because CreateDirectory throws if a file of that name
                // already exists.
                Directory.CreateDirectory("tmp.bmp");
                Assert.StartsWith("Erro=true\n", Apoio.Postar(Ticket));
            }
            finally
            {
                listener.StopListener();
                if (Directory.Exists("tmp.bmp"))
                    Directory.Delete("tmp.bmp");
            }
        }

        [Fact]
        public void SenhaNaImpressora_RespondeUmQuandoOCupsTermina()
        {
            int concluidos = Apoio.TrabalhosConcluidos();
            var listener = new ListenerDemo { WindowsPrinterName = Apoio.Impressora };
            listener.StartListener();
            try
            {
                Assert.Equal("1", Apoio.Postar(Ticket));
                // Checked without waiting: the reply is expected only after CUPS has completed the
                // job.
                Assert.Equal(concluidos + 1, Apoio.TrabalhosConcluidos());
            }
            finally
            {
                listener.StopListener();
            }
        }

        [Fact]
        public void SenhaNaImpressoraDesativada_RespondeZero_EUmDepoisDeReativada()
        {
            var listener = new ListenerDemo { WindowsPrinterName = Apoio.Impressora };
            listener.StartListener();
            // The printer is disabled after startup, so the listener must read the printer's state
            // on each request.
            Apoio.Executar("cupsdisable", Apoio.Impressora);
            try
            {
                Assert.Equal("0", Apoio.Postar(Ticket));
                // Clears any job queued while the printer was disabled, so only the next request's
                // job prints.
                Apoio.Executar("cancel", "-a " + Apoio.Impressora);
                Apoio.Executar("cupsenable", Apoio.Impressora);
                // reativada, a próxima senha sai sem reiniciar o listener
                Assert.Equal("1", Apoio.Postar(Ticket));
            }
            finally
            {
                listener.StopListener();
                Apoio.Executar("cancel", "-a " + Apoio.Impressora);
                Apoio.Executar("cupsenable", Apoio.Impressora);
            }
        }

        [Fact]
        public void CorpoComMenosDeTresCampos_RespondeVazioSemImprimir()
        {
            var listener = new ListenerDemo { Porta = Apoio.Porta };
            listener.StartListener();
            try
            {
                long inicio = Apoio.TamanhoPorta();
                Assert.Equal(string.Empty, Apoio.Postar("senha=A001&local=Guiche+1"));
                // Output reaches the file later, through socat, so an unchanged length after a
                // second shows that nothing printed.
                Thread.Sleep(1000);
                Assert.Equal(inicio, Apoio.TamanhoPorta());
            }
            finally
            {
                listener.StopListener();
            }
        }

        [Fact]
        public void LoadFromString_DecodificaOsCamposNaOrdem()
        {
            var senha = new ObjSenha();
            senha.LoadFromString("senha=A+001&local=Guich%C3%AA+1&data=10%2F12%2F2026&horizontal=1");
            // %C3%AA is the UTF-8 encoding of ê, so the fields must be decoded as UTF-8.
            Assert.Equal(new[] { "A 001", "Guichê 1", "10/12/2026", "1" }, new[] { senha.Senha, senha.Local, senha.Data, senha.Horizontal });

            senha = new ObjSenha();
            senha.LoadFromString("senha=A001&local=Guiche+1&data=10%2F12%2F2026");
            Assert.Null(senha.Horizontal);
        }

        [Fact]
        public void StopListener_RecusaConexoes()
        {
            var listener = new ListenerDemo { Porta = Apoio.Porta };
            listener.StartListener();
            Assert.Equal(string.Empty, Apoio.Postar("x"));
            listener.StopListener();

            // Zero seconds disables Postar's retries, so the first refusal surfaces as
            // ConnectFailure.
            var erro = Assert.Throws<WebException>(() => Apoio.Postar("x", 0));
            Assert.Equal(WebExceptionStatus.ConnectFailure, erro.Status);
        }
    }
}
