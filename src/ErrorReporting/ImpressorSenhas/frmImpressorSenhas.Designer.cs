namespace LANTEVAN.ImpressorSenhas
{
    partial class frmImpressorSenhas
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmImpressorSenhas));
            this.cmdConfigurarPorta = new System.Windows.Forms.Button();
            this.retPorta = new System.Windows.Forms.Label();
            this.cmdImprimirTeste = new System.Windows.Forms.Button();
            this.retImpressao = new System.Windows.Forms.Label();
            this.txtTextoImpressao = new System.Windows.Forms.TextBox();
            this.cmdCortarPapel = new System.Windows.Forms.Button();
            this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.cboPortasSeriais = new System.Windows.Forms.ComboBox();
            this.cboWindowsPrintersDrivers = new System.Windows.Forms.ComboBox();
            this.lblPortasSeriais = new System.Windows.Forms.Label();
            this.lblWindowsPrintersDrivers = new System.Windows.Forms.Label();
            this.picImagemImpressao = new System.Windows.Forms.PictureBox();
            this.timStartListener = new System.Windows.Forms.Timer(this.components);
            this.cmdStatusImpressora = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picImagemImpressao)).BeginInit();
            this.SuspendLayout();
            // 
            // cmdConfigurarPorta
            // 
            this.cmdConfigurarPorta.Location = new System.Drawing.Point(12, 76);
            this.cmdConfigurarPorta.Name = "cmdConfigurarPorta";
            this.cmdConfigurarPorta.Size = new System.Drawing.Size(92, 23);
            this.cmdConfigurarPorta.TabIndex = 0;
            this.cmdConfigurarPorta.Text = "Configurar porta";
            this.cmdConfigurarPorta.UseVisualStyleBackColor = true;
            this.cmdConfigurarPorta.Click += new System.EventHandler(this.cmdConfigurarPorta_Click);
            // 
            // retPorta
            // 
            this.retPorta.AutoSize = true;
            this.retPorta.Location = new System.Drawing.Point(209, 46);
            this.retPorta.Name = "retPorta";
            this.retPorta.Size = new System.Drawing.Size(0, 13);
            this.retPorta.TabIndex = 2;
            // 
            // cmdImprimirTeste
            // 
            this.cmdImprimirTeste.Location = new System.Drawing.Point(117, 76);
            this.cmdImprimirTeste.Name = "cmdImprimirTeste";
            this.cmdImprimirTeste.Size = new System.Drawing.Size(95, 23);
            this.cmdImprimirTeste.TabIndex = 3;
            this.cmdImprimirTeste.Text = "Imprimir teste";
            this.cmdImprimirTeste.UseVisualStyleBackColor = true;
            this.cmdImprimirTeste.Click += new System.EventHandler(this.cmdImprimirTeste_Click);
            // 
            // retImpressao
            // 
            this.retImpressao.AutoSize = true;
            this.retImpressao.Location = new System.Drawing.Point(181, 76);
            this.retImpressao.Name = "retImpressao";
            this.retImpressao.Size = new System.Drawing.Size(0, 13);
            this.retImpressao.TabIndex = 4;
            // 
            // txtTextoImpressao
            // 
            this.txtTextoImpressao.Location = new System.Drawing.Point(12, 131);
            this.txtTextoImpressao.Multiline = true;
            this.txtTextoImpressao.Name = "txtTextoImpressao";
            this.txtTextoImpressao.Size = new System.Drawing.Size(438, 148);
            this.txtTextoImpressao.TabIndex = 5;
            this.txtTextoImpressao.Text = "Texto para impressao";
            this.txtTextoImpressao.UseSystemPasswordChar = true;
            this.txtTextoImpressao.Visible = false;
            // 
            // cmdCortarPapel
            // 
            this.cmdCortarPapel.Location = new System.Drawing.Point(250, 76);
            this.cmdCortarPapel.Name = "cmdCortarPapel";
            this.cmdCortarPapel.Size = new System.Drawing.Size(95, 23);
            this.cmdCortarPapel.TabIndex = 6;
            this.cmdCortarPapel.Text = "Cortar";
            this.cmdCortarPapel.UseVisualStyleBackColor = true;
            this.cmdCortarPapel.Click += new System.EventHandler(this.cmdCortarPapel_Click);
            // 
            // trayIcon
            // 
            this.trayIcon.BalloonTipTitle = "Impressor de senhas LANTEVAN";
            this.trayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("trayIcon.Icon")));
            this.trayIcon.Text = "Impressor de senhas LANTEVAN";
            this.trayIcon.Visible = true;
            this.trayIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.trayIcon_MouseDoubleClick);
            // 
            // cboPortasSeriais
            // 
            this.cboPortasSeriais.BackColor = System.Drawing.Color.White;
            this.cboPortasSeriais.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPortasSeriais.FormattingEnabled = true;
            this.cboPortasSeriais.Location = new System.Drawing.Point(12, 42);
            this.cboPortasSeriais.Name = "cboPortasSeriais";
            this.cboPortasSeriais.Size = new System.Drawing.Size(200, 21);
            this.cboPortasSeriais.TabIndex = 7;
            this.cboPortasSeriais.SelectedIndexChanged += new System.EventHandler(this.cboPortasSeriais_SelectedIndexChanged);
            // 
            // cboWindowsPrintersDrivers
            // 
            this.cboWindowsPrintersDrivers.BackColor = System.Drawing.Color.White;
            this.cboWindowsPrintersDrivers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboWindowsPrintersDrivers.FormattingEnabled = true;
            this.cboWindowsPrintersDrivers.Location = new System.Drawing.Point(250, 42);
            this.cboWindowsPrintersDrivers.Name = "cboWindowsPrintersDrivers";
            this.cboWindowsPrintersDrivers.Size = new System.Drawing.Size(200, 21);
            this.cboWindowsPrintersDrivers.TabIndex = 8;
            this.cboWindowsPrintersDrivers.SelectedIndexChanged += new System.EventHandler(this.cboWindowsPrintersDrivers_SelectedIndexChanged);
            // 
            // lblPortasSeriais
            // 
            this.lblPortasSeriais.AutoSize = true;
            this.lblPortasSeriais.Location = new System.Drawing.Point(12, 26);
            this.lblPortasSeriais.Name = "lblPortasSeriais";
            this.lblPortasSeriais.Size = new System.Drawing.Size(102, 13);
            this.lblPortasSeriais.TabIndex = 9;
            this.lblPortasSeriais.Text = "Portas seriais (COM)";
            // 
            // lblWindowsPrintersDrivers
            // 
            this.lblWindowsPrintersDrivers.AutoSize = true;
            this.lblWindowsPrintersDrivers.Location = new System.Drawing.Point(247, 26);
            this.lblWindowsPrintersDrivers.Name = "lblWindowsPrintersDrivers";
            this.lblWindowsPrintersDrivers.Size = new System.Drawing.Size(87, 13);
            this.lblWindowsPrintersDrivers.TabIndex = 10;
            this.lblWindowsPrintersDrivers.Text = "Drivers Windows";
            // 
            // picImagemImpressao
            // 
            this.picImagemImpressao.Image = ((System.Drawing.Image)(resources.GetObject("picImagemImpressao.Image")));
            this.picImagemImpressao.Location = new System.Drawing.Point(12, 285);
            this.picImagemImpressao.Name = "picImagemImpressao";
            this.picImagemImpressao.Size = new System.Drawing.Size(438, 148);
            this.picImagemImpressao.TabIndex = 11;
            this.picImagemImpressao.TabStop = false;
            // 
            // timStartListener
            // 
            this.timStartListener.Interval = 1000;
            this.timStartListener.Tick += new System.EventHandler(this.timStartListener_Tick);
            // 
            // cmdStatusImpressora
            // 
            this.cmdStatusImpressora.Location = new System.Drawing.Point(351, 76);
            this.cmdStatusImpressora.Name = "cmdStatusImpressora";
            this.cmdStatusImpressora.Size = new System.Drawing.Size(99, 23);
            this.cmdStatusImpressora.TabIndex = 12;
            this.cmdStatusImpressora.Text = "Status impr";
            this.cmdStatusImpressora.UseVisualStyleBackColor = true;
            this.cmdStatusImpressora.Click += new System.EventHandler(this.cmdStatusImpressora_Click);
            // 
            // frmImpressorSenhas
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 116);
            this.Controls.Add(this.cmdStatusImpressora);
            this.Controls.Add(this.picImagemImpressao);
            this.Controls.Add(this.lblWindowsPrintersDrivers);
            this.Controls.Add(this.lblPortasSeriais);
            this.Controls.Add(this.cboWindowsPrintersDrivers);
            this.Controls.Add(this.cboPortasSeriais);
            this.Controls.Add(this.cmdCortarPapel);
            this.Controls.Add(this.txtTextoImpressao);
            this.Controls.Add(this.retImpressao);
            this.Controls.Add(this.cmdImprimirTeste);
            this.Controls.Add(this.retPorta);
            this.Controls.Add(this.cmdConfigurarPorta);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(480, 155);
            this.Name = "frmImpressorSenhas";
            this.Text = "Impressor de senhas LANTEVAN";
            this.Load += new System.EventHandler(this.frmImpressorSenhas_Load);
            this.Resize += new System.EventHandler(this.frmImpressorSenhas_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.picImagemImpressao)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button cmdConfigurarPorta;
        private System.Windows.Forms.Label retPorta;
        private System.Windows.Forms.Button cmdImprimirTeste;
        private System.Windows.Forms.Label retImpressao;
        private System.Windows.Forms.TextBox txtTextoImpressao;
        private System.Windows.Forms.Button cmdCortarPapel;
        private System.Windows.Forms.NotifyIcon trayIcon;
        private System.Windows.Forms.ComboBox cboPortasSeriais;
        private System.Windows.Forms.ComboBox cboWindowsPrintersDrivers;
        private System.Windows.Forms.Label lblPortasSeriais;
        private System.Windows.Forms.Label lblWindowsPrintersDrivers;
        private System.Windows.Forms.PictureBox picImagemImpressao;
        private System.Windows.Forms.Timer timStartListener;
        private System.Windows.Forms.Button cmdStatusImpressora;
    }
}
