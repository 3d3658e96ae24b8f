/*
 * Runs a local HTTP endpoint on a background thread that turns each posted ticket into a bitmap
 * and prints it. NovaThread blocks on GetContext, parses the request body into an ObjSenha, and
 * then picks a route. When Porta is set, ImprimirBitmapSenha saves tmp.bmp and drives the MP2032
 * calls, and the LogImprimirBitmap it returns becomes the reply. Otherwise
 * ImprimirBitmapWindowsPrinter prints through a PrintDocument and the reply is "1" or "0".
 * Conectado is shared by both routes and StopListener, and SenhaBitmap carries the image from the
 * Windows route into its PrintPage handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Management;

namespace LANTEVAN.ImpressorSenhas
{
    public class ListenerDemo
    {
        /// <summary>
        /// Created inside NovaThread on the worker thread, not in StartListener, so it stays null
        /// until that thread has run that far; StopListener calls Stop on it.
        /// </summary>
        HttpListener listener = null;
        /// <summary>
        /// A non-empty value sends every request down the serial route, and the value is passed to
        /// MP2032.IniciaPorta when the status read reports no connection.
        /// </summary>
        public string Porta { get; set; }
        /// <summary>
        /// Queue name used by the Windows route both as the PrintDocument target and as the filter
        /// of the WMI job query in IsPrinterOk.
        /// </summary>
        public string WindowsPrinterName { get; set; }
        /// <summary>
        /// StartListener sets it true and StopListener sets it false; the serial route also
        /// rewrites it from the status read and from a failed print, and the Windows route prints
        /// only while it is true.
        /// </summary>
        public bool Conectado { get; set; }

        public void StartListener()
        {

            // GetContext blocks until a request arrives, so the loop runs on its own thread and
            // the caller returns at once.
            t = new Thread(NovaThread);
            // Set before the thread starts, so the first request already sees a connected state.
            Conectado = true;
            t.Start();
        }

        private void NovaThread()
        {
            // Only requests addressed to localhost on port 5324 are accepted.
            string[] prefixes = new string[] { "http://localhost:5324/" };
            // Where HttpListener is unsupported the thread ends without serving anything, while
            // Conectado stays true.
            if (!HttpListener.IsSupported)
            {
                return;
            }
            if (prefixes == null || prefixes.Length == 0)
                throw new ArgumentException("prefixes");

            listener = new HttpListener();
            foreach (string s in prefixes)
            {
                listener.Prefixes.Add(s);
            }
            listener.Start();

            // Requests are handled one at a time: rendering and printing finish on this thread
            // before the next GetContext, so later posts wait their turn.
            while (true)
            {
                HttpListenerContext context = listener.GetContext();

                try
                {


                    HttpListenerRequest request = context.Request;

                    // A body with fewer than three fields leaves Senha null, so the reply is an
                    // empty string and nothing prints.
                    ObjSenha senha = new ObjSenha();

                    using (System.IO.StreamReader reader = new System.IO.StreamReader(request.InputStream, request.ContentEncoding))
                    {
                        string text = reader.ReadToEnd();
                        senha.LoadFromString(text);
                    }
                    HttpListenerResponse response = context.Response;
                    // This header lets browser pages from any origin read the reply.
                    response.AppendHeader("Access-Control-Allow-Origin", "*");
                    string responseString = string.Empty;
                    if (senha != null && senha.Senha != null)
                    {
                        if (!string.IsNullOrEmpty(Porta))
                        {
                            LogImprimirBitmap log = ImprimirBitmapSenha(senha);
                            // Example reply: "Erro=false", a newline, and then the accumulated log
                            // lines.
                            responseString = "Erro=" + log.Erro.ToString().ToLower() + "\n" + log.MensagemLog;
                        }
                        else
                        {
                            responseString = ImprimirBitmapWindowsPrinter(senha) ? "1" : "0";
                        }
                    }
                    // ContentLength64 is set from the UTF-8 byte count before the body is written.
                    byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
                    response.ContentLength64 = buffer.Length;
                    System.IO.Stream output = response.OutputStream;
                    output.Write(buffer, 0, buffer.Length);
                    output.Close();
                }
                catch (Exception ep)
                {
                    // Any exception from parsing, rendering or printing is sent back as its
                    // message plus its stack trace, and the loop continues with the next request.
                    HttpListenerResponse response = context.Response;
                    response.AppendHeader("Access-Control-Allow-Origin", "*");
                    string responseString = ep.Message + " : _ _ : " + ep.StackTrace;
                    byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
                    response.ContentLength64 = buffer.Length;
                    System.IO.Stream output = response.OutputStream;
                    output.Write(buffer, 0, buffer.Length);
                    output.Close();
                }

            }
        }
        /// <summary>
        /// Worker thread handle; StopListener aborts it.
        /// </summary>
        private Thread t { get; set; }

        /// <summary>
        /// Método para imprimir na impressora do Windows por imagem (Bitmap). Usado apenas para M80
        /// </summary>
        /// <param name="senha"></param>
        /// <returns></returns>
        private bool ImprimirBitmapWindowsPrinter(ObjSenha senha)
        {
            // Width grows with text length: 46 pixels per ticket character and 16 per location
            // character, the larger one winning, with a floor of 140. For example, "A123" gives
            // 184 and "Guiche 01" gives 144, so the width is 184.
            int tamanhoSenha = senha.Senha.Length * 46;
            int tamanhoLocal = senha.Local.Length * 16;
            int tamanhoLargura = (tamanhoLocal > tamanhoSenha) ? tamanhoLocal : tamanhoSenha;
            if (tamanhoLargura < 140)
            {
                tamanhoLargura = 140;
            }

            // Only "1" means horizontal; null or any other value is vertical. Horizontal fixes the
            // width at 220 and sizes the height from the ticket length.
            bool isHorizontal = senha.Horizontal == "1";
            if (isHorizontal)
            {
                tamanhoLargura = 220;
            }

            int row = 0;
            int column = 0;

            // Horizontal height is 70 per started group of six characters. Eight characters give
            // ceil(8/6) = 2, so 140. Vertical height is always 140.
            double alturaSenha = (isHorizontal) ? (Math.Ceiling(Convert.ToDouble(senha.Senha.Length) / 6) * 70) : 140;
            float altSenha = Convert.ToInt64(alturaSenha);
            // The bands are stacked: the location fills the top 20 pixels, the ticket sits below
            // it, and the date takes a 15-pixel band directly under the ticket.
            RectangleF rectf0 = new RectangleF(0, 0, tamanhoLargura, 20);
            RectangleF rectf = new RectangleF(0, 20, tamanhoLargura, altSenha);
            RectangleF rectf2 = new RectangleF(0, altSenha + 20, tamanhoLargura, 15);
            // Horizontal height is 20 + ticket height + 25, which is 185 for eight characters;
            // vertical height is fixed at 190.
            Bitmap imagemSenhaPreferencial = new Bitmap(tamanhoLargura, (isHorizontal) ? 20 + (Convert.ToInt32(altSenha)) + 25 : 190);
            Graphics fSenhaPreferencial = Graphics.FromImage(imagemSenhaPreferencial);

            fSenhaPreferencial.SmoothingMode = SmoothingMode.AntiAlias;
            fSenhaPreferencial.InterpolationMode = InterpolationMode.HighQualityBicubic;
            fSenhaPreferencial.PixelOffsetMode = PixelOffsetMode.HighQuality;
            fSenhaPreferencial.Clear(Color.White);
            fSenhaPreferencial.DrawImage(imagemSenhaPreferencial, column, row, imagemSenhaPreferencial.Width, imagemSenhaPreferencial.Height);
            fSenhaPreferencial.DrawString(senha.Local, new Font("Tahoma", 12), Brushes.Black, rectf0, new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
            fSenhaPreferencial.DrawString(senha.Senha, new Font("Consolas", (isHorizontal) ? 40 : 50), Brushes.Black, rectf, new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
            fSenhaPreferencial.DrawString(senha.Data, new Font("Tahoma", 10), Brushes.Black, rectf2, new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
            fSenhaPreferencial.Flush();
            // Also writes tmp.bmp in the working directory, the same file the serial route prints
            // from; this route prints only the clone.
            imagemSenhaPreferencial.Save("tmp.bmp", System.Drawing.Imaging.ImageFormat.Bmp);
            // A clone is kept because the original is disposed next, and oPrint_PrintPage draws
            // SenhaBitmap later, during Print.
            SenhaBitmap = (Bitmap)imagemSenhaPreferencial.Clone();
            imagemSenhaPreferencial.Dispose();

            Thread.Sleep(200);

            // When not connected nothing prints and false is returned, so the HTTP reply is "0".
            if (Conectado)
            {
                PrintDocument oPrint = new PrintDocument();
                oPrint.PrinterSettings.PrinterName = WindowsPrinterName;
                oPrint.PrintPage += oPrint_PrintPage;
                oPrint.Print();
                // The result comes from polling the spooler once per second until this printer's
                // job leaves the queue or stops reporting a printing state.
                return IsPrinterOk(WindowsPrinterName, 1000);
            }
            return Conectado;
        }

        /// <summary>
        /// Must be assigned before Print is called, because the PrintPage handler reads it.
        /// </summary>
        private Bitmap SenhaBitmap { get; set; }
        void oPrint_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Drawn unscaled at the page origin.
            e.Graphics.DrawImage(SenhaBitmap, 0, 0);
        }



        /// <summary>
        /// Método para imprimir senha em impressora MP2032 em modo Linux. Utilizado para todos os modelos até MP2500
        /// </summary>
        /// <param name="senha"></param>
        /// <returns></returns>
        private LogImprimirBitmap ImprimirBitmapSenha(ObjSenha senha)
        {
            // MensagemLog starts null; string += treats null as empty, so the first append works.
            LogImprimirBitmap log = new LogImprimirBitmap();

            // Exceptions inside this block are caught below and reported as Erro true, so the
            // listener loop receives a log instead of an exception.
            try
            {
                int tamanhoSenha = senha.Senha.Length * 46;
                int tamanhoLocal = senha.Local.Length * 16;
                int tamanhoLargura = (tamanhoLocal > tamanhoSenha) ? tamanhoLocal : tamanhoSenha;
                if (tamanhoLargura < 140)
                {
                    tamanhoLargura = 140;
                }

                bool isHorizontal = senha.Horizontal == "1";
                if (isHorizontal)
                {
                    tamanhoLargura = 220;
                }

                int row = 0;
                int column = 0;

                double alturaSenha = (isHorizontal) ? (Math.Ceiling(Convert.ToDouble(senha.Senha.Length) / 6) * 70) : 140;
                // Appending a StringBuilder with += uses its ToString text.
                log.MensagemLog += new StringBuilder().AppendFormat("\nalturaSenha: {0} - ", alturaSenha);
                float altSenha = Convert.ToInt64(alturaSenha);
                log.MensagemLog += new StringBuilder().AppendFormat("\naSenha: {0} - ", altSenha);
                RectangleF rectf0 = new RectangleF(0, 0, tamanhoLargura, 20);
                RectangleF rectf = new RectangleF(0, 20, tamanhoLargura, altSenha);
                // The date band starts 10 pixels below the ticket band's height, 10 fewer than in
                // the Windows route.
                RectangleF rectf2 = new RectangleF(0, altSenha + 10, tamanhoLargura, 15);
                Bitmap imagemSenhaPreferencial = new Bitmap(tamanhoLargura, (isHorizontal) ? 20 + (Convert.ToInt32(altSenha)) + 25 : 190);
                Graphics fSenhaPreferencial = Graphics.FromImage(imagemSenhaPreferencial);

                fSenhaPreferencial.SmoothingMode = SmoothingMode.AntiAlias;
                fSenhaPreferencial.InterpolationMode = InterpolationMode.HighQualityBicubic;
                fSenhaPreferencial.PixelOffsetMode = PixelOffsetMode.HighQuality;
                fSenhaPreferencial.Clear(Color.White);
                fSenhaPreferencial.DrawImage(imagemSenhaPreferencial, column, row, imagemSenhaPreferencial.Width, imagemSenhaPreferencial.Height);

                log.MensagemLog += "\nadicionando fontes: ";
                fSenhaPreferencial.DrawString(senha.Local, new Font("Tahoma", 12), Brushes.Black, rectf0, new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
                log.MensagemLog += "\nTahoma 12 ok - ";
                fSenhaPreferencial.DrawString(senha.Senha, new Font("Consolas", (isHorizontal) ? 40 : 50), Brushes.Black, rectf, new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
                log.MensagemLog += "\nConsolas " + ((isHorizontal) ? "40" : "50") + " ok - ";
                fSenhaPreferencial.DrawString(senha.Data, new Font("Tahoma", 10), Brushes.Black, rectf2, new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
                log.MensagemLog += "\nTahoma 10 ok - ";
                log.MensagemLog += "\n - ";
                fSenhaPreferencial.Flush();
                // The MP2032 call below prints from this file, so the save must complete first.
                imagemSenhaPreferencial.Save("tmp.bmp", System.Drawing.Imaging.ImageFormat.Bmp);
                imagemSenhaPreferencial.Dispose();

                log.MensagemLog += "\nBmp salvo com sucesso, a mimir - ";
                Thread.Sleep(200);

                // A status of 0 counts as disconnected; any other value counts as connected.
                Conectado = MP2032.Le_Status() != 0;
                log.MensagemLog += new StringBuilder().AppendFormat("\nStatus de Conectado {0} - ", Conectado);

                int tentativa = 0;
                // When disconnected, the model is set with code 7, the port is reopened, and the
                // loop logs the status and both return codes. The loop sets Conectado to true on
                // its first pass, so it runs once and the check below passes.
                if (!Conectado)
                {
                    int rt = MP2032.ConfiguraModeloImpressora(7);
                    int rt1 = MP2032.IniciaPorta(Porta);
                    log.MensagemLog += "\nporta: " + Porta + " - ";

                    while (!Conectado && tentativa < 10)
                    {
                        var status = MP2032.Le_Status();
                        log.MensagemLog += new StringBuilder().AppendFormat("\nstatus impressora tentativa {0}: {1} - ", tentativa, status);
                        log.MensagemLog += new StringBuilder().AppendFormat("\nrt tentativa {0}: {1} - ", tentativa, rt);
                        log.MensagemLog += new StringBuilder().AppendFormat("\nrt1 tentativa {0}: {1} - ", tentativa, rt1);
                        Conectado = true;
                        tentativa++;
                    }
                }

                log.MensagemLog += new StringBuilder().AppendFormat("\nStatus de Conectado 2 {0} FIXO POIS le_status está defasada - ", Conectado);

                if (!Conectado)
                {
                    return log;
                }

                log.MensagemLog += "\nselecionando qualidade 4 - ";
                // Before printing: model code 5, paper width 80, quality 1.
                MP2032.ConfiguraModeloImpressora(5);

                MP2032.AjustaLarguraPapel(80);
                MP2032.SelecionaQualidadeImpressao(1);
                log.MensagemLog += "\nqualidade 4 selecionada - ";
                log.MensagemLog += "\nchamando ImprimeBmpEspecial - ";
                // The last argument is 0 for horizontal and 90 for vertical; a return of 1 counts
                // as success.
                bool rtf = MP2032.ImprimeBmpEspecial("tmp.bmp", 100, 100, (isHorizontal) ? 0 : 90) == 1;
                log.MensagemLog += new StringBuilder().AppendFormat("\nretorno ImprimeBmpEspecial {0} - ", rtf);
                // Success triggers AcionaGuilhotina(0). Failure clears Conectado, so the next
                // request reopens the port.
                if (rtf)
                {
                    MP2032.AcionaGuilhotina(0);
                }
                else
                {
                    Conectado = false;
                }
                log.Erro = !rtf;

            }
            catch (Exception ex)
            {
                log.MensagemLog += "\nEx impressao: " + ex.Message + " - " + ex.StackTrace;
                log.Erro = true;
            }

            return log;
        }

        /// <summary>
        /// Clears Conectado, aborts the worker and stops the listener, which frees the port 5324
        /// prefix; the form then drops this object and creates a new one to restart.
        /// </summary>
        public void StopListener()
        {
            Conectado = false;
            t.Abort();
            listener.Stop();
        }

        private bool IsPrinterOk(string name, int checkTimeInMillisec)
        {
            IList<object> status = null;
            bool ok;
            // Doubles backslashes and escapes quotes for the WQL string literal: \\srv\P becomes
            // \\\\srv\\P.
            string nomeEscapado = (name ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");

            // Sleeps checkTimeInMillisec before every query, so even the first answer takes one
            // full interval.
            do
            {
                Thread.Sleep(checkTimeInMillisec);
                // The LIKE filter matches print jobs whose Name contains the printer name.
                using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PrintJob WHERE Name like '%" + nomeEscapado + "%'"))
                {
                    status = null;
                    // No matching job left means the print finished, so the result is true.
                    if(searcher.Get().Count == 0)
                    {
                        return true;
                    }
                    // Only the first job's Status is read.
                    foreach (var printer in searcher.Get())
                    {
                        status = printer
                          .Properties
                          .Cast<PropertyData>()
                          .Where(p => p.Name.Equals("Status"))
                          .Select(p => p.Value)
                          .ToList();
                        break;
                    }
                }

                // Polling continues while that status is Printing, UNKNOWN or OK. Any other value
                // ends the loop and counts as success unless it is Error, so "Paused" returns
                // true.
                ok = status.Contains("Printing") || status.Contains("UNKNOWN") || status.Contains("OK");
            } while (ok);
            ok = !status.Contains("Error");

            return ok;
        }
    }
}
