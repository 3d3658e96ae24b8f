/*
 * Windows Forms front end that chooses either a serial port driven through MP2032 or an installed
 * Windows printer, checks it, and saves the choice in the exe's appSettings. The constructor
 * restores the saved choice and runs the same check as the button, but with a null sender, which
 * suppresses message boxes. When connected, a one-second timer minimizes the form, and the Resize
 * handler then starts a ListenerDemo and hides to the tray. Double-clicking the tray icon stops
 * the listener and shows the form again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Configuration;
using System.Drawing.Printing;
using System.Printing;

namespace LANTEVAN.ImpressorSenhas
{
    public partial class frmImpressorSenhas : Form
    {
        /// <summary>
        /// "serial" selects the MP2032 route; any other saved value restores a Windows printer.
        /// </summary>
        private string printerType { get; set; }
        private string printerReference { get; set; }
        private ListenerDemo Listener { get; set; }
        private bool Conectada { get; set; }
        public frmImpressorSenhas()
        {
            InitializeComponent();
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                cboWindowsPrintersDrivers.Items.Add(printer);
            }
            string[] ports = System.IO.Ports.SerialPort.GetPortNames();
            foreach (string port in ports)
            {
                cboPortasSeriais.Items.Add(port);
            }

            printerType = GetSetting("printerType");
            printerReference = GetSetting("printerReference");

            // A serial choice is restored only when setting the model with code 7 returns 1.
            // FindString returns -1 for an unknown name, which leaves nothing selected.
            if (printerType == "serial")
            {
                int rt = MP2032.ConfiguraModeloImpressora(7);
                if (rt == 1)
                {
                    cboPortasSeriais.SelectedIndex = cboPortasSeriais.FindString(printerReference);
                    cmdConfigurarPorta_Click(null, null);
                }
            }
            else
            {
                cboWindowsPrintersDrivers.SelectedIndex = cboWindowsPrintersDrivers.FindString(printerReference);
                cmdConfigurarPorta_Click(null, null);
            }


            timStartListener.Enabled = true;
        }

        /// <summary>
        /// Sets Conectada from rt. For serial, rt is the IniciaPorta result, and a confirmation
        /// text must then also print with a return of 1. For Windows, rt is 1 when the queue is not
        /// in error, out of paper, offline or busy.
        /// </summary>
        private void cmdConfigurarPorta_Click(object sender, EventArgs e)
        {
            var rt = 0;
            if (cboPortasSeriais.SelectedIndex != -1)
            {
                rt = MP2032.IniciaPorta(cboPortasSeriais.SelectedItem?.ToString());
            }
            else
            {
                // An empty printer name leaves rt at 0, so the state is disconnected.
                if (!String.IsNullOrEmpty(cboWindowsPrintersDrivers.Text))
                {
                    PrintServer myPrintServer = new LocalPrintServer();
                    PrintQueue myPrintQueue = myPrintServer.GetPrintQueue(cboWindowsPrintersDrivers.Text);
                    rt = Convert.ToInt32(!myPrintQueue.IsInError && !myPrintQueue.IsOutOfPaper && !myPrintQueue.IsOffline && !myPrintQueue.IsBusy);
                }
            }

            Conectada = rt == 1;

            if (Conectada)
            {
                if (cboPortasSeriais.SelectedIndex != -1)
                {
                    rt = MP2032.FormataTX("Porta configurada com sucesso", 2, 0, 0, 1, 0);
                    Conectada = rt == 1;
                    // A null sender means the constructor called this method, so no dialog is
                    // shown.
                    if (sender != null)
                        MessageBox.Show(Conectada ? "Porta configurada com sucesso" : "Erro ao conectar na porta " + cboPortasSeriais.SelectedItem?.ToString(), "Aviso");

                    if (Conectada)
                    {
                        MP2032.AcionaGuilhotina(1);
                        // Settings are saved only after a successful check, so a failed attempt
                        // keeps the previous choice.
                        SetSetting("printerType", "serial");
                        SetSetting("printerReference", cboPortasSeriais.Text);
                    }

                }
                else
                {
                    if (sender != null)
                        MessageBox.Show(Conectada ? "Porta configurada com sucesso" : "Erro ao conectar na porta " + cboWindowsPrintersDrivers.SelectedItem?.ToString(), "Aviso");
                    if (Conectada)
                    {
                        SetSetting("printerType", "windows");
                        SetSetting("printerReference", cboWindowsPrintersDrivers.Text);
                    }

                }
            }
            else if (sender != null)
                MessageBox.Show("Erro ao conectar na porta " + (cboPortasSeriais.SelectedItem ?? cboWindowsPrintersDrivers.SelectedItem), "Aviso");
        }

        /// <summary>
        /// If both combos had a selection, both routes would print.
        /// </summary>
        private void cmdImprimirTeste_Click(object sender, EventArgs e)
        {
            if (cboPortasSeriais.SelectedIndex != -1)
            {
                MP2032.FormataTX(txtTextoImpressao.Text, 2, 0, 0, 1, 0);
                MP2032.AcionaGuilhotina(1);
            }

            if (cboWindowsPrintersDrivers.SelectedIndex != -1)
            {
                PrintDocument oPrint = new PrintDocument();
                oPrint.PrinterSettings.PrinterName = cboWindowsPrintersDrivers.Text;
                oPrint.PrintPage += oPrint_PrintPage;
                oPrint.Print();
            }

        }



        void oPrint_PrintPage(object sender, PrintPageEventArgs e)
        {
            Image imagem = picImagemImpressao.Image;
            e.Graphics.DrawImage(imagem, 0, 0);
        }

        /// <summary>
        /// Prints a blank 10 by 50 bitmap page, the Windows-route action of Cortar.
        /// </summary>
        void oPrint_PrintPagePaperCut(object sender, PrintPageEventArgs e)
        {
            Image imagem = new Bitmap(10, 50);//tamanho
            e.Graphics.DrawImage(imagem, 0, 0);
        }

        private void cmdCortarPapel_Click(object sender, EventArgs e)
        {
            if (cboPortasSeriais.SelectedIndex != -1)
            {
                MP2032.AcionaGuilhotina(1);
            }
            else
            {
                PrintDocument oPrint = new PrintDocument();
                oPrint.PrinterSettings.PrinterName = cboWindowsPrintersDrivers.Text;
                oPrint.PrintPage += oPrint_PrintPagePaperCut;
                oPrint.Print();
            }

        }

        /// <summary>
        /// Starts a listener only when connected and none is running. Porta is null when a Windows
        /// printer is chosen, which sends requests down the Windows route.
        /// </summary>
        private void frmImpressorSenhas_Resize(object sender, EventArgs e)
        {
            if (FormWindowState.Minimized == this.WindowState)
            {
                if (Conectada && Listener == null)
                {
                    trayIcon.BalloonTipText = "Listener iniciado - Porta:" + cboPortasSeriais.SelectedItem?.ToString();
                    trayIcon.ShowBalloonTip(500);
                    Listener = new ListenerDemo();
                    Listener.Porta = cboPortasSeriais.SelectedItem?.ToString();
                    Listener.WindowsPrinterName = cboWindowsPrintersDrivers.SelectedItem?.ToString();
                    Listener.StartListener();
                    this.Hide();
                }

            }
        }

        private void cboWindowsPrintersDrivers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The Focused check means only user changes clear the other combo; selections made in
            // the constructor leave both intact.
            if (cboWindowsPrintersDrivers.Focused)
                cboPortasSeriais.SelectedIndex = -1;
        }

        private void cboPortasSeriais_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboPortasSeriais.Focused)
                cboWindowsPrintersDrivers.SelectedIndex = -1;
        }

        private void frmImpressorSenhas_Load(object sender, EventArgs e)
        {

        }

        private static string GetSetting(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// Writes the exe's config file and refreshes the section, so the next GetSetting sees the
        /// new value.
        /// </summary>
        private static void SetSetting(string key, string value)
        {
            // load config document for current assembly
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            config.AppSettings.Settings[key].Value = value;

            config.Save(ConfigurationSaveMode.Full, forceSaveAll: true);
            ConfigurationManager.RefreshSection("appSettings");
        }

        private void timStartListener_Tick(object sender, EventArgs e)
        {
            if (Conectada)
                this.WindowState = FormWindowState.Minimized;
            // Runs once: the timer turns itself off after the first tick.
            timStartListener.Enabled = false;
        }

        private void trayIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            trayIcon.BalloonTipText = "Listener pausado";
            trayIcon.ShowBalloonTip(500);
            Listener?.StopListener();
            this.Show();
            this.WindowState = FormWindowState.Normal;
            // Cleared so the next minimize creates a fresh listener.
            Listener = null;
        }

        private void cmdStatusImpressora_Click(object sender, EventArgs e)
        {
            // Reads the status only on the serial route, and prints it before showing it.
            if (!Conectada || cboPortasSeriais.SelectedIndex == -1)
            {
                MessageBox.Show("Porta não configurada");
                return;
            }
            int status = MP2032.Le_Status();
            MP2032.FormataTX("Staus da impressora: " + status.ToString(), 2, 0, 0, 1, 0);
            MP2032.AcionaGuilhotina(1);
            MessageBox.Show("Staus da impressora: " + status.ToString());
        }
    }
}
