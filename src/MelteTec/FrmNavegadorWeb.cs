using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec.Properties;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace MelteTec
{
    /// <summary>
    /// Navegador web: endereço, voltar/avançar/recarregar, KFLoader, ad-block, favoritos, downloads (FrmGerenciadorNativo),
    /// HLS (FrmFFmpegDownload). Modos: "" (normal), "Download-nativo-reset" (oculto, refaz um download) e
    /// "Gerar-Cookie-Download" (login cujos cookies vão, criptografados, para %TEMP%/yt_cookies.enc).
    /// </summary>
    public class FrmNavegadorWeb : Form
    {
        public const string ModoResetDownload = "Download-nativo-reset";
        public const string ModoGerarCookie = "Gerar-Cookie-Download";

        public bool ModoBackground { get; set; }

        public WebView2 webView;
        private readonly string _urlInicial;
        private readonly string _modo;
        private readonly TextBox txtEndereco;
        private readonly KFLoader loader;
        private readonly HashSet<string> _hlsOferecidos = new HashSet<string>();

        public static string CookieFile => Path.Combine(Path.GetTempPath(), "yt_cookies.enc");

        public FrmNavegadorWeb(string url, string modo)
        {
            _urlInicial = url;
            _modo = modo ?? "";
            Text = Config.SoftwareTitle;
            try { Icon = Resources.logo_zalritia_16x16; } catch { }
            Size = new Size(1100, 720);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = ColorTranslator.FromHtml("#181E36");

            var barra = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36, BackColor = ColorTranslator.FromHtml("#252A40"), WrapContents = false };
            txtEndereco = new TextBox { Width = 560, Font = new Font("Segoe UI", 10), Margin = new Padding(4, 6, 4, 4) };
            txtEndereco.KeyDown += (s, e) => { if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; Navegar(txtEndereco.Text); } };

            barra.Controls.Add(Botao("◀", Resources.Menu_Context_Voltar, () => { if (webView.CanGoBack) webView.GoBack(); }));
            barra.Controls.Add(Botao("▶", Resources.Menu_Context_Avancar, () => { if (webView.CanGoForward) webView.GoForward(); }));
            barra.Controls.Add(Botao("⟳", Resources.Msg_Recarregar, () => webView.Reload()));
            barra.Controls.Add(Botao("⌂", Resources.Menu_Context_PaginaInicial, () => Navegar(Config.urlMain + Config.homePageBrowser)));
            barra.Controls.Add(txtEndereco);
            barra.Controls.Add(Botao("☆", Resources.Msg_FavoritarPagina, AdicionarFavorito));
            barra.Controls.Add(Botao("⭐", Resources.Msg_VerFavoritos, () => new FrmFavoritos(webView).Show(this)));
            barra.Controls.Add(Botao("⬇", Resources.Msg_VerDownloads, () => FrmGerenciadorNativo.Instance.Exibir()));
            if (_modo == ModoGerarCookie)
                barra.Controls.Add(Botao("✔", Resources.Msg_Confirmar, async () => { await ExportarCookies(); Close(); }));

            loader = new KFLoader { Dock = DockStyle.Top, Height = 3, Visible = false };
            webView = new WebView2 { Dock = DockStyle.Fill };

            Controls.Add(webView);
            Controls.Add(loader);
            Controls.Add(barra);

            webView.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;
            FrmGerenciadorNativo.Instance.OnRequestDownload += Navegar;

            Load += async (s, e) =>
            {
                try
                {
                    await AdBlocker.InitializeAsync();
                    await webView.EnsureCoreWebView2Async(await KFWebViewManager.GetEnvironmentAsync());
                }
                catch (Exception ex) { ErrorLogger.Log(ex); MsgBox.Show(this, Resources.Msg_ErroIniciarWebView2 + ": " + ex.Message, Resources.Erro, MessageBoxButtons.OK, MessageBoxIcon.Error); }
            };
            FormClosing += (s, e) =>
            {
                if (!ModoBackground && e.CloseReason == CloseReason.UserClosing && FrmGerenciadorNativo.Instance.TemDownloadsEmAndamento
                    && Application.OpenForms.OfType<FrmNavegadorWeb>().Count() == 1
                    && !MsgBox.Ask(this, Resources.Msg_DownloadsAndamento + ". " + Resources.Msg_Do_you_wish_to_continue))
                    e.Cancel = true;
            };
            FormClosed += (s, e) => FrmGerenciadorNativo.Instance.OnRequestDownload -= Navegar;
        }

        private NoFocusButton Botao(string texto, string dica, Action acao)
        {
            var btn = new NoFocusButton
            {
                Text = texto,
                Size = new Size(32, 28),
                Margin = new Padding(2, 4, 2, 4),
                FlatStyle = FlatStyle.Flat,
                ForeColor = Color.White,
                Cursor = Cursors.Hand
            };
            btn.FlatAppearance.BorderSize = 0;
            new ToolTip().SetToolTip(btn, dica ?? texto);
            btn.Click += (s, e) => acao();
            return btn;
        }

        private void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (!e.IsSuccess) return;
            var core = webView.CoreWebView2;
            if (!string.IsNullOrEmpty(Settings.Default.UserAgent)) core.Settings.UserAgent = Settings.Default.UserAgent;
            if (Settings.Default.BrowserZoom > 0) webView.ZoomFactor = Settings.Default.BrowserZoom;

            core.NavigationStarting += (s, a) => loader.Start();
            core.NavigationCompleted += (s, a) =>
            {
                loader.Stop();
                txtEndereco.Text = core.Source;
                Text = string.IsNullOrEmpty(core.DocumentTitle) ? Config.SoftwareTitle : core.DocumentTitle;
            };
            core.AddWebResourceRequestedFilter("*", CoreWebView2WebResourceContext.All);
            core.WebResourceRequested += Core_WebResourceRequested;
            core.DownloadStarting += Core_DownloadStarting;

            Navegar(_urlInicial);
        }

        public void Navegar(string url)
        {
            if (string.IsNullOrWhiteSpace(url) || webView.CoreWebView2 == null) return;
            url = url.Trim();
            if (!url.Contains("://")) url = url.Contains(".") && !url.Contains(" ") ? "https://" + url : "https://www.google.com/search?q=" + Uri.EscapeDataString(url);
            txtEndereco.Text = url;
            webView.CoreWebView2.Navigate(url);
        }

        private void AdicionarFavorito()
        {
            if (webView.CoreWebView2 == null) return;
            FavoritosManager.Adicionar(webView.CoreWebView2.DocumentTitle, webView.CoreWebView2.Source);
            MsgBox.Show(this, Resources.Msg_PaginaAdicionadaFavoritos);
        }

        // Ad-block e detecção de HLS (.m3u8)
        private void Core_WebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs e)
        {
            string uri = e.Request.Uri;
            if (Settings.Default.BrowserBlockAds && AdBlocker.ShouldBlock(uri))
            {
                e.Response = webView.CoreWebView2.Environment.CreateWebResourceResponse(null, 403, "Blocked", "");
                return;
            }
            if (uri.IndexOf(".m3u8", StringComparison.OrdinalIgnoreCase) >= 0 && _hlsOferecidos.Add(uri.Split('?')[0]))
                BeginInvoke((MethodInvoker)(async () => await OferecerHls(uri)));
        }

        private async Task OferecerHls(string uri)
        {
            if (!MsgBox.Ask(this, Resources.Msg_LinkHLSM3U8Detectado + "\n" + Resources.Msg_BaixarVideoDetectado)) return;
            if (!Tools.VerificarEInstalarFFmpeg()) return;
            var cookies = await webView.CoreWebView2.CookieManager.GetCookiesAsync(uri);
            string cookieHeader = string.Join("; ", cookies.Select(c => c.Name + "=" + c.Value));
            new FrmFFmpegDownload(uri, cookieHeader, webView.CoreWebView2.Settings.UserAgent, webView.CoreWebView2.Source).Show();
        }

        private void Core_DownloadStarting(object sender, CoreWebView2DownloadStartingEventArgs e)
        {
            e.Handled = true;
            var download = e.DownloadOperation;
            FrmGerenciadorNativo.Instance.AdicionarDownload(download);
            FrmGerenciadorNativo.Instance.Exibir();
            if (ModoBackground)
                download.StateChanged += (s, a) => { if (download.State != CoreWebView2DownloadState.InProgress) BeginInvoke((MethodInvoker)Close); };
        }

        /// <summary>
        /// Cookies do site (formato Netscape), criptografados com a chave do KeyStore, em %TEMP%/yt_cookies.enc
        /// </summary>
        public async Task ExportarCookies()
        {
            var cookies = await webView.CoreWebView2.CookieManager.GetCookiesAsync(null);
            var sb = new StringBuilder("# Netscape HTTP Cookie File\n");
            foreach (var c in cookies)
            {
                long expira = c.IsSession ? 0 : (long)(c.Expires.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
                sb.Append(string.Join("\t", c.Domain, c.Domain.StartsWith(".") ? "TRUE" : "FALSE", c.Path, c.IsSecure ? "TRUE" : "FALSE", expira, c.Name, c.Value)).Append('\n');
            }

            string key = KeyStore.LoadKey();
            if (string.IsNullOrEmpty(key))
            {
                key = CryptoHelper.GenerateKey();
                KeyStore.SaveKey(key);
            }
            CryptoHelper.EncryptToFile(sb.ToString(), CookieFile, key);
        }
    }
}
