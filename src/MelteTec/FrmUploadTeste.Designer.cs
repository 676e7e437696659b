namespace MelteTec
{
    partial class FrmUploadTeste
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ComboBox cbGrupos;
        private System.Windows.Forms.Button btnUpload;
        private System.Windows.Forms.Button btnSelecionarArquivo;
        private System.Windows.Forms.ProgressBar pbProgresso;
        private System.Windows.Forms.Button btnEnviarPasta;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblStatus = new System.Windows.Forms.Label();
            this.cbGrupos = new System.Windows.Forms.ComboBox();
            this.btnUpload = new System.Windows.Forms.Button();
            this.btnSelecionarArquivo = new System.Windows.Forms.Button();
            this.pbProgresso = new System.Windows.Forms.ProgressBar();
            this.btnEnviarPasta = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(94, 46);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(37, 13);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Status";
            // 
            // cbGrupos
            // 
            this.cbGrupos.FormattingEnabled = true;
            this.cbGrupos.Location = new System.Drawing.Point(97, 88);
            this.cbGrupos.Name = "cbGrupos";
            this.cbGrupos.Size = new System.Drawing.Size(218, 21);
            this.cbGrupos.TabIndex = 1;
            // 
            // btnUpload
            // 
            this.btnUpload.Location = new System.Drawing.Point(157, 191);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(82, 39);
            this.btnUpload.TabIndex = 2;
            this.btnUpload.Text = "Upload";
            this.btnUpload.UseVisualStyleBackColor = true;
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click_1);
            // 
            // btnSelecionarArquivo
            // 
            this.btnSelecionarArquivo.Location = new System.Drawing.Point(350, 73);
            this.btnSelecionarArquivo.Name = "btnSelecionarArquivo";
            this.btnSelecionarArquivo.Size = new System.Drawing.Size(87, 49);
            this.btnSelecionarArquivo.TabIndex = 3;
            this.btnSelecionarArquivo.Text = "Selecionar Arquivo";
            this.btnSelecionarArquivo.UseVisualStyleBackColor = true;
            this.btnSelecionarArquivo.Click += new System.EventHandler(this.btnSelecionarArquivo_Click_1);
            // 
            // pbProgresso
            // 
            this.pbProgresso.Location = new System.Drawing.Point(97, 140);
            this.pbProgresso.Name = "pbProgresso";
            this.pbProgresso.Size = new System.Drawing.Size(218, 23);
            this.pbProgresso.TabIndex = 4;
            // 
            // btnEnviarPasta
            // 
            this.btnEnviarPasta.Location = new System.Drawing.Point(350, 128);
            this.btnEnviarPasta.Name = "btnEnviarPasta";
            this.btnEnviarPasta.Size = new System.Drawing.Size(87, 49);
            this.btnEnviarPasta.TabIndex = 5;
            this.btnEnviarPasta.Text = "Enviar Pasta";
            this.btnEnviarPasta.UseVisualStyleBackColor = true;
            this.btnEnviarPasta.Click += new System.EventHandler(this.btnEnviarPasta_Click);
            // 
            // FrmUploadTeste
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.btnEnviarPasta);
            this.Controls.Add(this.pbProgresso);
            this.Controls.Add(this.btnSelecionarArquivo);
            this.Controls.Add(this.btnUpload);
            this.Controls.Add(this.cbGrupos);
            this.Controls.Add(this.lblStatus);
            this.Name = "FrmUploadTeste";
            this.Text = "FrmUploadTeste";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
