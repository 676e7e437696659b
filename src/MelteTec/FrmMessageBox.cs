/*
 * Shows a dark, borderless dialog with rounded corners, a caption bar, a system icon, a message
 * and a row of buttons, and optionally a button that copies a given string to the clipboard. The
 * constructor builds every control in code through ConfigurarVisual before filling in the caption
 * and text, choosing the icon and adding buttons, because the label, picture box and panel fields
 * stay null until that method runs. Each button carries a DialogResult, so when the form is shown
 * with ShowDialog a click closes it and returns that result. Button labels come from the
 * AppLanguage setting: English for "en-US" or "en", Portuguese otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MelteTec
{
    public class FrmMessageBox : Form
    {
        /// <summary>
        /// Text placed on the clipboard by the copy button; a null or empty value means no copy
        /// button is created.
        /// </summary>
        private string _contentToCopy;
        private Panel header;
        private Label lblTitle;
        private Label lblMessage;
        private PictureBox pbIcon;
        private FlowLayoutPanel pnlButtons;
        private System.ComponentModel.IContainer components = null;

        [System.Runtime.InteropServices.DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);
        [System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject(IntPtr hObject);

        public FrmMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, string contentToCopy = null)
        {
            // If the icon resource can't be loaded, the exception is swallowed and the form keeps
            // its default icon.
            try { this.Icon = Properties.Resources.logo_zalritia_16x16; } catch { }
            _contentToCopy = contentToCopy;
            // Configuração Inicial
            ConfigurarVisual();
            this.Text = caption;
            lblTitle.Text = caption;
            lblMessage.Text = text;


            ConfigurarIcone(icon);
            ConfigurarBotoes(buttons);
        }

        /// <summary>
        /// The corner region is built from Width and Height, so the size must be set before it;
        /// with 500x220 and 20px ellipses each corner is cut by a 10px radius.
        /// </summary>
        private void ConfigurarVisual()
        {
            this.Size = new Size(500, 220);
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterParent;
            this.BackColor = ColorTranslator.FromHtml("#181E36"); // Fundo Dark

            // Arredondar Bordas
            IntPtr hRgn = CreateRoundRectRgn(0, 0, Width, Height, 20, 20);
            this.Region = Region.FromHrgn(hRgn); // FromHrgn copia a região: a original é liberada
            DeleteObject(hRgn);

            // Header (Barra Superior)
            header = new Panel
            {
                Dock = DockStyle.Top,
                Height = 40,
                BackColor = ColorTranslator.FromHtml("#252A40")
            };
            lblTitle = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 10, FontStyle.Bold),
                Padding = new Padding(15, 0, 0, 0)
            };
            header.Controls.Add(lblTitle);

            // Ícone
            pbIcon = new PictureBox
            {
                Location = new Point(20, 60),
                Size = new Size(48, 48),
                SizeMode = PictureBoxSizeMode.Zoom
            };

            // Mensagem
            lblMessage = new Label
            {
                Location = new Point(80, 60),
                Size = new Size(400, 90),
                ForeColor = Color.Gainsboro,
                Font = new Font("Segoe UI", 9F),
                TextAlign = ContentAlignment.TopLeft
            };

            // Painel de Botões
            pnlButtons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 60,
                FlowDirection = FlowDirection.RightToLeft,
                Padding = new Padding(0, 15, 15, 0),
                BackColor = ColorTranslator.FromHtml("#181E36")
            };

            this.Controls.Add(pnlButtons);
            this.Controls.Add(lblMessage);
            this.Controls.Add(pbIcon);
            this.Controls.Add(header);
        }

        /// <summary>
        /// Hand and Stop share Error's enum value, and Exclamation shares Warning's, so they map to
        /// those icons; None and any other value fall to Information.
        /// </summary>
        private void ConfigurarIcone(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error: pbIcon.Image = SystemIcons.Error.ToBitmap(); break;
                case MessageBoxIcon.Question: pbIcon.Image = SystemIcons.Question.ToBitmap(); break;
                case MessageBoxIcon.Warning: pbIcon.Image = SystemIcons.Warning.ToBitmap(); break;
                case MessageBoxIcon.Information: default: pbIcon.Image = SystemIcons.Information.ToBitmap(); break;
            }
        }

        private void ConfigurarBotoes(MessageBoxButtons buttons)
        {
            string lang = Properties.Settings.Default.AppLanguage;
            // A null or unrecognised setting leaves isEnglish false, so Portuguese labels are
            // used.
            bool isEnglish = lang == "en-US" || lang == "en";
            // Only OK, OKCancel and YesNo add buttons; any other value, such as YesNoCancel,
            // leaves the panel without result buttons. With right-to-left flow the first button
            // added sits rightmost, e.g. for YesNo "Não" is on the right and "Sim" to its left.
            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    AddButton("OK", DialogResult.OK, true);
                    break;
                case MessageBoxButtons.OKCancel:
                    AddButton(isEnglish ? "Cancel" : "Cancelar", DialogResult.Cancel, false);
                    AddButton("OK", DialogResult.OK, true);
                    break;
                case MessageBoxButtons.YesNo:
                    AddButton(isEnglish ? "No" : "Não", DialogResult.No, false);
                    AddButton(isEnglish ? "Yes" : "Sim", DialogResult.Yes, true);
                    break;
            }
            if (!string.IsNullOrEmpty(_contentToCopy))
            {
                Button btnCopy = new Button();
                btnCopy.Text = isEnglish ? "🔗 Copy Link" : "🔗 Copiar Link";
                btnCopy.Size = new Size(130, 30);
                btnCopy.FlatStyle = FlatStyle.Flat;
                btnCopy.FlatAppearance.BorderSize = 1;
                btnCopy.FlatAppearance.BorderColor = Color.Gray;
                btnCopy.BackColor = Color.Transparent;
                btnCopy.ForeColor = Color.Cyan; // Cor de destaque ciano
                btnCopy.Cursor = Cursors.Hand;
                btnCopy.Font = new Font("Segoe UI", 9, FontStyle.Regular);

                // Ação de Copiar
                btnCopy.Click += async (s, e) =>
                {
                    try
                    {
                        // Clipboard.SetText throws if the clipboard can't be opened; that lands in
                        // the catch below and is reported in a standard message box.
                        Clipboard.SetText(_contentToCopy);

                        // Feedback visual (muda o texto por 2 segundos)
                        string originalText = btnCopy.Text;
                        btnCopy.Text = isEnglish ? "✓ Copied!" : "✓ Copiado!";
                        btnCopy.ForeColor = Color.LimeGreen;

                        // The await resumes on the UI thread, so the button can be updated after
                        // the two-second pause without Invoke.
                        await System.Threading.Tasks.Task.Delay(2000);

                        // Restaura o texto apenas se o form ainda estiver aberto
                        if (!this.IsDisposed)
                        {
                            btnCopy.Text = originalText;
                            btnCopy.ForeColor = Color.Cyan;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Erro ao copiar: " + ex.Message);
                    }
                };

                // Margem para separar do botão OK (que está na direita)
                btnCopy.Margin = new Padding(0, 0, 20, 0);

                // Como o FlowDirection é RightToLeft, o último adicionado aparece na esquerda
                pnlButtons.Controls.Add(btnCopy);
            }
        }

        /// <summary>
        /// Primary buttons get a blue background and bold font, others a dark gray one; both have
        /// no border and a fixed 110x30 size.
        /// </summary>
        private void AddButton(string text, DialogResult result, bool isPrimary = false)
        {
            Button btn = new Button();
            btn.Text = text;
            btn.DialogResult = result;
            btn.Size = new Size(110, 30);
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderSize = 0;
            btn.Cursor = Cursors.Hand;
            btn.Font = new Font("Segoe UI", 9, isPrimary ? FontStyle.Bold : FontStyle.Regular);

            if (isPrimary)
            {
                btn.BackColor = Color.DodgerBlue;
                btn.ForeColor = Color.White;
            }
            else
            {
                btn.BackColor = Color.FromArgb(60, 60, 60);
                btn.ForeColor = Color.White;
            }
            pnlButtons.Controls.Add(btn);
        }

        /// <summary>
        /// Disposes the components container only when it exists and managed disposal is requested,
        /// then lets the base Form dispose its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the components container that Dispose releases and sets font-based autoscaling,
        /// an 800x450 client size and a default title.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "FrmMessageBox";
        }
    }
}
