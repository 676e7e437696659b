using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec.Properties;
using MelteTec.Services;

namespace MelteTec
{
    /// <summary>
    /// Janela principal (Home): um botão por ferramenta
    /// </summary>
    public class FormHome : Form
    {
        private readonly FlowLayoutPanel _painel;

        public FormHome()
        {
            Text = Config.SoftwareTitle;
            Name = "Home";
            try { Icon = Resources.logo_zalritia_16x16; } catch { }
            Size = new Size(560, 330);
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            BackColor = ColorTranslator.FromHtml("#181E36");
            ForeColor = Color.White;

            var lblTitulo = new Label
            {
                Text = Config.SoftwareName,
                Dock = DockStyle.Top,
                Height = 60,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 16, FontStyle.Bold),
                ForeColor = ColorTranslator.FromHtml("#3B82F6")
            };

            _painel = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(20, 10, 20, 10) };
            Controls.Add(_painel);
            Controls.Add(lblTitulo);

            AdicionarBotao("Drive", async () => await AbrirDrive());
            AdicionarBotao("Browser", async () => new FrmNavegadorWeb(Config.urlMain + Config.homePageBrowser, "").Show());
            AdicionarBotao("YouTube Downloader", async () => new FrmYoutubeDownloader().Show());
            AdicionarBotao("Hash Verifier", async () => new FrmHashTool().Show());
            AdicionarBotao("Samsung Decrypt", async () => new DecryptManualFormSam().Show());
            AdicionarBotao("Upload", async () =>
            {
                if (await GarantirLogin()) new FrmUploadTeste().Show();
            });
        }

        private void AdicionarBotao(string texto, Func<Task> acao)
        {
            var btn = new Button
            {
                Text = texto,
                Name = "btn" + texto.Replace(" ", ""),
                Size = new Size(155, 90),
                Margin = new Padding(8),
                FlatStyle = FlatStyle.Flat,
                BackColor = ColorTranslator.FromHtml("#252A40"),
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 10, FontStyle.Bold),
                Cursor = Cursors.Hand
            };
            btn.FlatAppearance.BorderColor = ColorTranslator.FromHtml("#3B82F6");
            btn.Click += async (s, e) =>
            {
                try { await acao(); }
                catch (Exception ex) { ErrorLogger.Log(ex); MsgBox.Show(this, ex.Message, Resources.Erro, MessageBoxButtons.OK, MessageBoxIcon.Error); }
            };
            _painel.Controls.Add(btn);
        }

        // Token salvo (CheckAuthAsync) ou sessão em memória; senão, nada
        private static async Task<bool> GarantirLogin()
        {
            if (!string.IsNullOrEmpty(DriveApiService.CurrentToken)) return true;
            if (await DriveApiService.CheckAuthAsync()) return true;
            new FrmLogin().Show();
            return false;
        }

        private static async Task AbrirDrive()
        {
            if (await GarantirLogin()) AbrirDriveAposLogin();
        }

        /// <summary>
        /// Chamado pelo FrmLogin depois do login: abre (ou traz à frente) o Drive
        /// </summary>
        public static void AbrirDriveAposLogin()
        {
            var drive = FrmDriveNavegador.Instance;
            if (drive == null || drive.IsDisposed)
            {
                drive = new FrmDriveNavegador();
                drive.Show();
            }
            drive.Activate();
        }
    }
}
