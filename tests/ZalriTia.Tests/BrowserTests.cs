using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec;
using MelteTec.Properties;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Xunit;

namespace ZalriTia.Tests
{
    public class BrowserTests
    {
        static string Home => Config.urlMain + Config.homePageBrowser;

        static (FrmNavegadorWeb, WebView2) Open(string url, string modo = "")
        {
            _ = DriveServer.Server;
            var f = Ui.Run(() => { var n = new FrmNavegadorWeb(url, modo); n.Show(); return n; });
            var wv = Views.Ready(f);
            Ui.WaitUntil(() => wv.CoreWebView2.Source == new Uri(url).AbsoluteUri, what: "first page");
            return (f, wv);
        }

        static T Find<T>(Control root, Func<T, bool> cond) where T : Control =>
            root.Controls.Cast<Control>().Select(c => c as T != null && cond((T)c) ? (T)c : Find(c, cond)).FirstOrDefault(c => c != null);

        static void Click(Control root, string text) => Ui.Run(() => Raise(Find<Button>(root, b => b.Text == text), "Click", EventArgs.Empty)); // NoFocusButton não é selecionável: PerformClick não clica

        // Clique que abre uma caixa modal: roda fora da thread do teste, a caixa é fechada por Dialogs.Close
        static Task Later(Action a) => Task.Run(() => Ui.Run(a));

        static void Raise(Control c, string evento, EventArgs e) =>
            c.GetType().GetMethod("On" + evento, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });

        [Fact]
        public async Task AddressBarHistoryButtonsLoaderAndFavorites()
        {
            File.Delete(Path.Combine(Config.extraPathEnd, "favoritos.json"));
            var (nav, wv) = Open(Home);
            var core = wv.CoreWebView2;
            try
            {
                string page2 = DriveServer.Server.BaseUrl + "/app/desktop/v2.0/drive";
                bool loaderDuranteCarga = false;
                var loader = Ui.Run(() => Find<KFLoader>(nav, _ => true));
                core.NavigationStarting += (s, e) => loaderDuranteCarga = loader.Visible;
                Ui.Run(() => { var txt = Find<TextBox>(nav, t => t.Parent is FlowLayoutPanel); txt.Text = page2; Raise(txt, "KeyDown", new KeyEventArgs(Keys.Return)); });
                Assert.True(loaderDuranteCarga);
                Assert.False(Ui.Run(() => loader.Visible));
                Click(nav, "◀"); Click(nav, "▶"); Click(nav, "⟳");
                Assert.Equal(new[] { "NAVIGATE " + Home, "NAVIGATE " + page2, "GO_BACK " + Home, "GO_FORWARD " + page2, "RELOAD " + page2 }, core.Navigations.Skip(core.Navigations.Count - 5));

                // Favoritar a página atual, abrir a lista, navegar com duplo clique e remover
                var t = Later(() => Click(nav, "☆"));
                Assert.Equal(Resources.Msg_PaginaAdicionadaFavoritos, Dialogs.Close(DialogResult.OK));
                await t;
                Assert.Equal(page2, FavoritosManager.Carregar().Single().Url);
                Click(nav, "⌂");
                Click(nav, "⭐");
                var fav = Ui.Run(() => Application.OpenForms.OfType<FrmFavoritos>().Single());
                var lst = Ui.Run(() => Find<ListBox>(fav, _ => true));
                Ui.Run(() => { lst.SelectedIndex = 0; Raise(lst, "DoubleClick", EventArgs.Empty); });
                Assert.Equal("NAVIGATE " + page2, core.Navigations.Last());
                Assert.True(Ui.Run(() => fav.IsDisposed));

                Click(nav, "⭐");
                fav = Ui.Run(() => Application.OpenForms.OfType<FrmFavoritos>().Single());
                lst = Ui.Run(() => Find<ListBox>(fav, _ => true));
                t = Later(() => { lst.SelectedIndex = 0; lst.ContextMenuStrip.Items[0].PerformClick(); });
                Assert.Contains(page2, Dialogs.Close(DialogResult.Yes));
                await t;
                Assert.Empty(FavoritosManager.Carregar());
                Assert.Equal(0, Ui.Run(() => lst.Items.Count));
                Ui.Run(() => fav.Close());
            }
            finally { Ui.Run(() => nav.Close()); }
        }

        [Fact]
        public async Task AdBlockRefusesListedHostsOnlyWhileTheSettingIsOn()
        {
            File.WriteAllText(Config.extraPathEnd + "easylist.txt", "! EasyList\n||ads.example.test^\nexample.test##.banner\n");
            typeof(AdBlocker).GetField("_isLoaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false); // outra janela já pode ter iniciado sem lista
            bool antes = Settings.Default.BrowserBlockAds;
            var (nav, wv) = Open(Home);
            try
            {
                Settings.Default.BrowserBlockAds = true;
                Assert.Equal(403, wv.CoreWebView2.RaiseWebResourceRequested("http://ads.example.test/a.js").Response?.StatusCode);
                Assert.Equal(403, wv.CoreWebView2.RaiseWebResourceRequested("http://cdn.ads.example.test/b.png").Response?.StatusCode);
                Assert.Null(wv.CoreWebView2.RaiseWebResourceRequested("http://example.test/page.css").Response);
                Settings.Default.BrowserBlockAds = false;
                Assert.Null(wv.CoreWebView2.RaiseWebResourceRequested("http://ads.example.test/a.js").Response);
            }
            finally { Settings.Default.BrowserBlockAds = antes; Ui.Run(() => nav.Close()); }
        }

        // Um arquivo num servidor de loopback que segura a segunda metade até o portão abrir (dá tempo de pausar); outros nomes dão 404 até lá
        static (HttpListener, string) GatedServer(byte[] data, ManualResetEventSlim gate)
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            var l = new HttpListener();
            l.Prefixes.Add($"http://127.0.0.1:{port}/");
            l.Start();
            Task.Run(async () =>
            {
                while (l.IsListening)
                {
                    var c = await l.GetContextAsync();
                    _ = Task.Run(() =>
                    {
                        try
                        {
                            if (c.Request.Url.AbsolutePath != "/video.bin" && !gate.IsSet) { c.Response.StatusCode = 404; return; } // outros nomes: só depois do portão
                            var m = Regex.Match(c.Request.Headers["Range"] ?? "", @"bytes=(\d+)-");
                            int de = m.Success ? int.Parse(m.Groups[1].Value) : 0, meio = data.Length / 2;
                            c.Response.StatusCode = de > 0 ? 206 : 200;
                            if (de > 0) c.Response.AddHeader("Content-Range", $"bytes {de}-{data.Length - 1}/{data.Length}");
                            c.Response.ContentLength64 = data.Length - de;
                            if (de < meio) { c.Response.OutputStream.Write(data, de, meio - de); c.Response.OutputStream.Flush(); gate.Wait(); }
                            c.Response.OutputStream.Write(data, Math.Max(de, meio), data.Length - Math.Max(de, meio));
                        }
                        catch { }
                        finally { try { c.Response.Close(); } catch { } }
                    });
                }
            });
            return (l, $"http://127.0.0.1:{port}/");
        }

        [Fact]
        public async Task PageDownloadsGoThroughTheManagerWithPauseRetryHistoryAndClear()
        {
            var data = new byte[3 << 20];
            new Random(12).NextBytes(data);
            var gate = new ManualResetEventSlim();
            var (srv, baseUrl) = GatedServer(data, gate);
            string dir = Dialogs.TempDir(), historico = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "native_history.json");
            Ui.Run(() => { FrmGerenciadorNativo.Instance.Dispose(); File.Delete(historico); });
            var (nav, wv) = Open(Home);
            var mgr = FrmGerenciadorNativo.Instance;
            Control Card(string nome) => Ui.Run(() => Find<Panel>(mgr, p => (p.Tag as NativeItem)?.Nome == nome));
            string Status(Control card) => Ui.Run(() => Find<Label>(card, l => l.Location == new Point(10, 50)).Text);
            string falho = baseUrl + "missing.bin";
            try
            {
                // Falha (404): o card oferece refazer, que chega ao navegador aberto (OnRequestDownload)
                for (int i = 0; i < 2; i++)
                {
                    wv.CoreWebView2.RaiseDownloadStarting(falho, Path.Combine(dir, "missing.bin"));
                    Ui.WaitUntil(() => Card("missing.bin") != null && Status(Card("missing.bin")) == Resources.Msg_Falha_Cancelado, what: "failed card");
                    if (i == 1) break;
                    Click(Card("missing.bin"), "↻");
                    Assert.Equal("NAVIGATE " + falho, wv.CoreWebView2.Navigations.Last());
                    Assert.Null(Card("missing.bin"));
                }

                // Progresso, pausa (fechar o navegador pergunta), retomada e conclusão
                string arquivo = Path.Combine(dir, "video.bin");
                wv.CoreWebView2.RaiseDownloadStarting(baseUrl + "video.bin", arquivo);
                var card = Card("video.bin");
                Ui.WaitUntil(() => Status(card).EndsWith("% - " + Resources.Msg_Baixando + "..."), what: "progress");
                Assert.True(Ui.Run(() => mgr.Visible && mgr.TemDownloadsEmAndamento));
                Click(card, "⏸");
                Ui.WaitUntil(() => Status(card) == Resources.Msg_Pausado, what: "paused");
                gate.Set();
                var t = Later(() => nav.Close());
                Assert.StartsWith(Resources.Msg_DownloadsAndamento, Dialogs.Close(DialogResult.No));
                await t;
                Assert.False(Ui.Run(() => nav.IsDisposed));
                Click(card, "▶");
                Ui.WaitUntil(() => Status(card) == Resources.Msg_Concluido, what: "completed");
                Assert.Equal(data, File.ReadAllBytes(arquivo));
                Assert.False(mgr.TemDownloadsEmAndamento);

                // Reaberto, o gerenciador lê o histórico
                Ui.Run(() => mgr.Dispose());
                Click(nav, "⬇");
                mgr = FrmGerenciadorNativo.Instance;
                Assert.True(Ui.Run(() => mgr.Visible));
                string[] Ver(string nome) => Ui.Run(() => new[] { Status(Card(nome)), Find<Button>(Card(nome), b => b.Size.Width == 30 && b.Visible).Text });
                Assert.Equal(new[] { Resources.Msg_Concluido, "📂" }, Ver("video.bin"));
                Assert.Equal(new[] { Resources.Msg_Interrompido, "↻" }, Ver("missing.bin"));

                // Sem navegador aberto, refazer abre um oculto ('Download-nativo-reset') que se fecha ao fim do download
                Ui.Run(() => nav.Close());
                Click(Card("missing.bin"), "↻");
                var oculto = Ui.Run(() => Application.OpenForms.OfType<FrmNavegadorWeb>().Single());
                var wvo = Views.Ready(oculto);
                Assert.True(oculto.ModoBackground);
                Ui.WaitUntil(() => wvo.CoreWebView2.Navigations.LastOrDefault() == "NAVIGATE " + falho, what: "hidden navigation");
                wvo.CoreWebView2.RaiseDownloadStarting(falho, Path.Combine(dir, "missing.bin"));
                Ui.WaitUntil(() => oculto.IsDisposed, what: "hidden browser closed");
                Assert.Equal(Resources.Msg_Concluido, Status(Card("missing.bin")));

                // Limpar os concluídos
                t = Later(() => Find<Button>(mgr, b => b.Text == Resources.Msg_Limpar_Concluidos).PerformClick());
                Dialogs.Close(DialogResult.Yes);
                await t;
                Assert.Null(Ui.Run(() => Find<Panel>(mgr, p => p.Tag is NativeItem)));
                Assert.Equal("[]", File.ReadAllText(historico).Trim());
            }
            finally { gate.Set(); srv.Stop(); Ui.Run(() => { nav.Close(); if (!mgr.IsDisposed) mgr.Hide(); }); }
        }

        [Fact]
        public async Task HlsRequestIsOfferedToFFmpegInstalledFromTheCdnWithThePageHeaders()
        {
            var srv = DriveServer.Server;
            string hls = Path.Combine(srv.CdnFolder, "hls_" + Guid.NewGuid().ToString("N").Substring(0, 6));
            Directory.CreateDirectory(hls);
            var gen = Process.Start(new ProcessStartInfo("/usr/bin/ffmpeg", "-v error -f lavfi -i testsrc=duration=4:size=160x120:rate=10 -hls_time 1 -hls_list_size 0 -f hls x.m3u8") { WorkingDirectory = hls, UseShellExecute = false });
            gen.WaitForExit();
            string m3u8 = srv.BaseUrl + "/cdn/" + Path.GetFileName(hls) + "/x.m3u8", pasta = Dialogs.TempDir();
            File.Delete(Path.Combine(Config.ComponentsPath, "ffmpeg.exe"));
            string antes = Settings.Default.SaveFolder;
            Settings.Default.SaveFolder = pasta;
            var (nav, wv) = Open(Home);
            try
            {
                var cm = wv.CoreWebView2.CookieManager;
                cm.AddOrUpdateCookie(cm.CreateCookie("sid", "hls42", "127.0.0.1", "/"));
                wv.CoreWebView2.RaiseWebResourceRequested(m3u8 + "?token=1", CoreWebView2WebResourceContext.Media);
                Assert.StartsWith(Resources.Msg_LinkHLSM3U8Detectado, Dialogs.Close(DialogResult.Yes));
                Assert.Equal(Resources.Msg_BaixandoMotorConversaoFFmpeg, Dialogs.Close(DialogResult.Yes)); // ffmpeg.exe vem do CDN
                Form frm = null;
                Ui.WaitUntil(() => (frm = Application.OpenForms.OfType<FrmFFmpegDownload>().FirstOrDefault()) != null, 60000, "FrmFFmpegDownload");
                var pb = Ui.Run(() => Find<ProgressBar>(frm, _ => true));
                Assert.Contains("Download concluído", Dialogs.Close(DialogResult.No, 120000));
                Assert.Equal((ProgressBarStyle.Continuous, 92), Ui.Run(() => (pb.Style, pb.Value))); // time=00:00:03.70 / Duration: 00:00:04.00
                var args = ((Process)typeof(FrmFFmpegDownload).GetField("_ffmpegProcess", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frm)).StartInfo.Arguments;
                Assert.Contains("Cookie: sid=hls42\r\nUser-Agent: " + wv.CoreWebView2.Settings.UserAgent + "\r\nReferer: " + Home + "\r\n", args);
                var mp4 = Directory.GetFiles(pasta, "Video_*.mp4").Single();
                Assert.True(new FileInfo(mp4).Length > 1000);
                Assert.True(File.Exists(Path.Combine(Config.ComponentsPath, "ffmpeg.exe")));
            }
            finally { Settings.Default.SaveFolder = antes; Ui.Run(() => nav.Close()); }
        }

        [Fact]
        public void HlsDownloadThatFailsSaysSoInTheFFmpegWindow()
        {
            var srv = DriveServer.Server;
            File.Copy(Path.Combine(srv.CdnFolder, "ffmpeg.exe"), Path.Combine(Config.ComponentsPath, "ffmpeg.exe"), true);
            var (nav, wv) = Open(Home);
            try
            {
                // O servidor responde 404: o ffmpeg sai com erro e a janela diz que falhou
                wv.CoreWebView2.RaiseWebResourceRequested(srv.BaseUrl + "/cdn/nao-existe.m3u8", CoreWebView2WebResourceContext.Media);
                Assert.StartsWith(Resources.Msg_LinkHLSM3U8Detectado, Dialogs.Close(DialogResult.Yes));
                Assert.Contains("Falha no download", Dialogs.Close(DialogResult.OK));
                var frm = Ui.Run(() => Application.OpenForms.OfType<FrmFFmpegDownload>().Single());
                Assert.Equal("Falha no download.", Ui.Run(() => Find<Label>(frm, l => l.Name == "lblStatus").Text));
                Ui.Run(() => frm.Close());
            }
            finally { Ui.Run(() => nav.Close()); }
        }

        [Fact]
        public async Task CookieModeWritesTheSiteCookiesEncryptedWithANewKey()
        {
            File.Delete(Path.Combine(Config.extraPathEnd, "yt_cookies.key"));
            File.Delete(FrmNavegadorWeb.CookieFile);
            var (nav, wv) = Open(Home, FrmNavegadorWeb.ModoGerarCookie);
            var cm = wv.CoreWebView2.CookieManager;
            cm.DeleteAllCookies();
            var a = cm.CreateCookie("SID", "abc123", ".youtube.com", "/");
            a.Expires = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            a.IsSecure = true;
            cm.AddOrUpdateCookie(a);
            cm.AddOrUpdateCookie(cm.CreateCookie("PREF", "hl=pt", "www.youtube.com", "/watch"));
            Click(nav, "✔");
            Ui.WaitUntil(() => nav.IsDisposed, what: "browser closed");

            string key = KeyStore.LoadKey();
            Assert.False(string.IsNullOrEmpty(key));
            byte[] enc = File.ReadAllBytes(FrmNavegadorWeb.CookieFile);
            string texto;
            using (var aes = Aes.Create())
            {
                aes.Key = Convert.FromBase64String(key);
                aes.IV = enc.Take(16).ToArray();
                using (var d = aes.CreateDecryptor()) texto = Encoding.UTF8.GetString(d.TransformFinalBlock(enc, 16, enc.Length - 16));
            }
            Assert.Equal("# Netscape HTTP Cookie File\n.youtube.com\tTRUE\t/\tTRUE\t1893553445\tSID\tabc123\nwww.youtube.com\tFALSE\t/watch\tFALSE\t0\tPREF\thl=pt\n", texto);
        }
    }
}
