using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace LANTEVAN.ImpressorSenhas.Tests
{
    /// <summary>
    /// Os trabalhos do formulário, chamados como os botões os chamam (sender null: sem MessageBox; Apoio.Clicar fecha a que abrir).
    /// Cada formulário começa com a porta serial salva, como o programa a deixa ao configurá-la
    /// (o App.config dos testes já a traz: o Mono lê as appSettings uma só vez por processo).
    /// Pedem um DISPLAY, e o da bandeja um gerenciador de janelas.
    /// </summary>
    public class frmImpressorSenhasTests
    {
        static frmImpressorSenhas Abrir()
        {
            // Taken before the form exists, so the wait below covers everything the startup
            // prints.
            long inicio = Apoio.TamanhoPorta();
            var form = new frmImpressorSenhas();
            // o que o início imprime chega à porta pelo socat depois: espera, para não cair no teste seguinte
            Apoio.LerPorta(inicio, "corte");
            // no Mono, o NotifyIcon descartado pelo seu container trava o descarregamento do AppDomain dos testes
            var icone = (NotifyIcon)Apoio.Membro(form, "trayIcon");
            ((IContainer)Apoio.Membro(form, "components")).Remove(icone);
            // The icon now lives as long as the form, outside the container.
            form.Disposed += (s, e) => icone.Dispose();
            return form;
        }

        static void EscolherImpressora(frmImpressorSenhas form)
        {
            ((ComboBox)Apoio.Membro(form, "cboPortasSeriais")).SelectedIndex = -1;
            ((ComboBox)Apoio.Membro(form, "cboWindowsPrintersDrivers")).SelectedItem = Apoio.Impressora;
        }

        [Fact]
        public void Inicio_ComPortaSerialSalva_ConfiguraDeNovoSemPerguntar()
        {
            // Taken before Abrir, so the read covers the startup output.
            long inicio = Apoio.TamanhoPorta();
            using (var form = Abrir())
            {
                Assert.Equal(Apoio.Porta, ((ComboBox)Apoio.Membro(form, "cboPortasSeriais")).SelectedItem);
                Assert.True((bool)Apoio.Membro(form, "Conectada"));
                Assert.Equal("Porta configurada com sucesso\n---- corte (modo 1) ----\n", Apoio.LerPorta(inicio, "corte"));
            }
        }

        [Fact]
        public void ConfigurarPorta_NaImpressora_SalvaWindowsEONome()
        {
            using (var form = Abrir())
            {
                EscolherImpressora(form);
                try
                {
                    // A null sender makes the button skip its MessageBox.
                    Apoio.Chamar(form, "cmdConfigurarPorta_Click", null, null);

                    Assert.True((bool)Apoio.Membro(form, "Conectada"));
                    Assert.Equal("windows", Apoio.LerConfig("printerType"));
                    Assert.Equal(Apoio.Impressora, Apoio.LerConfig("printerReference"));
                }
                finally
                {
                    // Restores the serial port that every form expects on startup.
                    Apoio.SalvarConfig("serial", Apoio.Porta);
                }
            }
        }

        [Fact]
        public void ConfigurarPorta_NaImpressoraDesativada_AvisaENaoConectaNemSalva()
        {
            using (var form = Abrir())
            {
                EscolherImpressora(form);
                // Concatenated so that one comparison covers both keys.
                string salvo = Apoio.LerConfig("printerType") + Apoio.LerConfig("printerReference");
                // Disabled after the printer is chosen; finally re-enables it even if the click
                // throws.
                Apoio.Executar("cupsdisable", Apoio.Impressora);
                string aviso;
                try
                {
                    // Clicar, because the warning box is modal and would block the test.
                    aviso = Apoio.Clicar(form, "cmdConfigurarPorta_Click");
                }
                finally
                {
                    Apoio.Executar("cupsenable", Apoio.Impressora);
                }

                Assert.Equal("Aviso", aviso);
                Assert.False((bool)Apoio.Membro(form, "Conectada"));
                Assert.Equal(salvo, Apoio.LerConfig("printerType") + Apoio.LerConfig("printerReference"));
            }
        }

        [Fact]
        public void ImprimirTeste_NaPortaSerial_ImprimeOTextoECorta()
        {
            using (var form = Abrir())
            {
                long inicio = Apoio.TamanhoPorta();
                Apoio.Chamar(form, "cmdImprimirTeste_Click", null, null);

                Assert.Equal("Texto para impressao\n---- corte (modo 1) ----\n", Apoio.LerPorta(inicio, "impressao\n---- corte"));
            }
        }

        [Fact]
        public void StatusImpr_SoNaPortaSerial_ImprimeOStatusECorta()
        {
            using (var form = Abrir())
            {
                long inicio = Apoio.TamanhoPorta();
                Apoio.Clicar(form, "cmdStatusImpressora_Click");
                Assert.Equal("Staus da impressora: 1\n---- corte (modo 1) ----\n", Apoio.LerPorta(inicio, "corte"));

                // com a impressora configurada, a porta serial que ficou aberta não é consultada
                EscolherImpressora(form);
                try
                {
                    Apoio.Chamar(form, "cmdConfigurarPorta_Click", null, null);
                    inicio = Apoio.TamanhoPorta();
                    Apoio.Clicar(form, "cmdStatusImpressora_Click");
                    // Waits so that any late output would show up in the size.
                    Thread.Sleep(1000);
                    Assert.Equal(inicio, Apoio.TamanhoPorta());
                }
                finally
                {
                    Apoio.SalvarConfig("serial", Apoio.Porta);
                }
            }
        }

        [Fact]
        public void Cortar_NaImpressora_ImprimeUmaPagina()
        {
            int concluidos = Apoio.TrabalhosConcluidos();
            using (var form = Abrir())
            {
                EscolherImpressora(form);
                Apoio.Chamar(form, "cmdCortarPapel_Click", null, null);

                // The cut job finishes in CUPS after the call returns, so this waits for it.
                Apoio.EsperarTrabalhosConcluidos(concluidos + 1);
            }
        }

        [Fact]
        public void Bandeja_MinimizadoEscuta_DuploCliquePausa_MinimizarDeNovoEscuta()
        {
            using (var form = Abrir())
            {
                // The form has to be shown for the startup timer to minimize it.
                form.Show();
                try
                {
                    // o timer do início minimiza o formulário, que vai para a bandeja e inicia o listener
                    Esperar(() => !form.Visible);
                    Assert.Equal(string.Empty, Apoio.Postar("x"));

                    Apoio.Chamar(form, "trayIcon_MouseDoubleClick", null, null);
                    Esperar(() => form.WindowState == FormWindowState.Normal);
                    Assert.True(form.Visible);
                    // Paused: with segundos 0 the refused connection throws at once.
                    Assert.Throws<System.Net.WebException>(() => Apoio.Postar("x", 0));

                    form.WindowState = FormWindowState.Minimized;
                    Esperar(() => !form.Visible);
                    Assert.Equal(string.Empty, Apoio.Postar("x"));
                }
                finally
                {
                    // Leaves the listener paused so it is not left listening for later tests.
                    Apoio.Chamar(form, "trayIcon_MouseDoubleClick", null, null);
                }
            }
        }

        static void Esperar(Func<bool> condicao)
        {
            // Pumps messages up to 100 × 50 ms, about 5 s. It does not assert; callers check the
            // state afterwards.
            for (int i = 0; i < 100 && !condicao(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }
    }
}
