using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec;
using MelteTec.Properties;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ZalriTia.Tests
{
    /// <summary>
    /// Home > YouTube Downloader (FrmYoutubeDownloader): o motor stand-in (stubs/YtEngine, com o yt-dlp) e o ffmpeg vêm do
    /// CDN stand-in; sem internet, as URLs são clipes feitos pelo ffmpeg e servidos pelo mesmo CDN.
    /// </summary>
    public class YoutubeTests
    {
        static string Comp(string name) => Path.Combine(Config.ComponentsPath, name);

        static string Clip(string name)
        {
            string file = Path.Combine(DriveServer.Server.CdnFolder, name);
            if (!File.Exists(file))
                Process.Start(new ProcessStartInfo("ffmpeg", "-loglevel error -y -f lavfi -i testsrc=duration=2:size=320x240:rate=25 -f lavfi -i sine=duration=2 -shortest \"" + file + "\"") { UseShellExecute = false }).WaitForExit();
            return DriveServer.Server.BaseUrl + "/cdn/" + name;
        }

        static string Pasta() => Settings.Default.SaveFolder = Dialogs.TempDir();

        // Motor e ffmpeg como a instalação os deixa (a instalação em si é do primeiro teste)
        static void Instalados()
        {
            foreach (var n in new[] { "KF_YtEngine.exe", "ffmpeg.exe" })
                File.Copy(Path.Combine(DriveServer.Server.CdnFolder, n), Comp(n), true);
            File.WriteAllText(Comp("KF_YtEngine.version"), "1.0.0");
        }

        static (FrmYoutubeDownloader, WebView2) Abrir()
        {
            var f = Ui.Run(() => { var x = new FrmYoutubeDownloader(); x.Show(); return x; });
            return (f, Views.Ready(f));
        }

        static JArray Args(string script, string fn) => JArray.Parse("[" + script.Substring(fn.Length + 1).TrimEnd(';', ')') + "]");

        [Fact]
        public async Task InstallsEngine_ShowsInfo_DownloadsVideoAndAudio()
        {
            string url = Clip("clip.mp4"), pasta = Pasta();
            foreach (var n in new[] { "KF_YtEngine.exe", "KF_YtEngine.version", "ffmpeg.exe" }) File.Delete(Comp(n));
            var (form, wv) = Abrir();
            try
            {
                // As perguntas vêm dentro do tratamento da mensagem (modais): a entrega fica numa outra thread
                var pedido = Task.Run(() => Views.Deliver(wv, "GET_INFO_SINGLE|" + url));
                Assert.Equal(Resources.Msg_BaixandoMotorConversaoFFmpeg, Dialogs.Close(DialogResult.Yes));
                Assert.Equal(Resources.Msg_ComponenteKFYouTubeEngineNecessario, Dialogs.Close(DialogResult.Yes));
                await pedido;
                var info = Args(Views.WaitScript(wv, "renderVideoData("), "renderVideoData");
                Assert.Equal("1.0.0", File.ReadAllText(Comp("KF_YtEngine.version")));
                Assert.Equal("clip", (string)info[0]["title"]);
                var fmt = Assert.Single(info[1]);
                Assert.Equal("mp4", (string)fmt["id"]);
                Assert.StartsWith("unknown [mp4] - N/A", (string)fmt["display_text"]);

                Views.Deliver(wv, "START_DOWNLOAD_SINGLE|video|mp4|false");
                Views.WaitScript(wv, "finishDownload(true)");
                Assert.Contains(wv.CoreWebView2.ScriptsRun, s => s.StartsWith("updateProgress(100, ") && s.EndsWith("'downloading');"));
                Assert.Equal(File.ReadAllBytes(Path.Combine(DriveServer.Server.CdnFolder, "clip.mp4")), File.ReadAllBytes(Path.Combine(pasta, "clip.mp4")));

                // Áudio: a extração não leva embora o vídeo já baixado na mesma pasta
                Views.Deliver(wv, "START_DOWNLOAD_SINGLE|audio|mp3|false");
                Views.WaitScript(wv, "finishDownload(true)", skip: 1);
                Assert.Equal(new[] { "clip.mp3", "clip.mp4" }, Directory.GetFiles(pasta).Select(Path.GetFileName).OrderBy(n => n));
                Assert.True(new FileInfo(Path.Combine(pasta, "clip.mp3")).Length > 0);
            }
            finally { Ui.Run(() => form.Close()); }
        }

        [Fact]
        public async Task BatchOfTwo_ThenCancelStopsTheQueue()
        {
            Instalados();
            string a = Clip("clip.mp4"), b = Clip("clip2.mp4"), pasta = Pasta();
            var (form, wv) = Abrir();
            try
            {
                Views.Deliver(wv, "START_BATCH|" + a + "\n" + b + "\n");
                Views.WaitScript(wv, "finishBatch(true)", timeoutMs: 60000);
                var run = wv.CoreWebView2.ScriptsRun;
                Assert.Contains(run, s => s.StartsWith("updateBatchStatus(1, 2, "));
                Assert.Contains(run, s => s.StartsWith("updateBatchStatus(2, 2, "));
                Assert.Equal(new[] { "clip", "clip2" }, run.Where(s => s.StartsWith("updateCurrentBatchInfo(")).Select(s => (string)Args(s, "updateCurrentBatchInfo")[0]["title"]));
                Assert.Equal(2, run.Count(s => s == "finishDownload(true);"));
                Assert.Equal(new[] { "clip.mp4", "clip2.mp4" }, Directory.GetFiles(pasta).Select(Path.GetFileName).OrderBy(n => n));

                // CANCEL logo depois de começar: o item em andamento termina, o resto da fila não roda
                pasta = Pasta();
                Views.Deliver(wv, "START_BATCH|" + b + "\n" + a);
                var cancel = Task.Run(() => Views.Deliver(wv, "CANCEL"));
                Assert.Contains(Resources.Msg_A_fila_foi_cancelada_pelo_usuário, Dialogs.Close(DialogResult.OK));
                await cancel;
                Views.WaitScript(wv, "finishBatch(false)");
                Assert.Equal(new[] { "clip2.mp4" }, Directory.GetFiles(pasta).Select(Path.GetFileName));
                Assert.Single(wv.CoreWebView2.ScriptsRun, s => s.StartsWith("updateBatchStatus(2, 2, "));
            }
            finally { Ui.Run(() => form.Close()); }
        }

        [Fact]
        public void BatchCancelledDuringADownload_EndsTheBatch()
        {
            Instalados();
            string a = Clip("clip.mp4"), b = Clip("clip2.mp4");
            Pasta();
            var (form, wv) = Abrir();
            var motor = typeof(FrmYoutubeDownloader).GetField("_process", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            try
            {
                // CANCEL com o motor baixando o primeiro item: ele é morto e não manda "finished"
                Views.Deliver(wv, "START_BATCH|" + a + "\n" + b);
                Ui.WaitUntil(() => motor.GetValue(form) != null, 60000, "download engine");
                Views.Deliver(wv, "CANCEL");
                Assert.Contains(Resources.Msg_A_fila_foi_cancelada_pelo_usuário, Dialogs.Close(DialogResult.OK));
                Views.WaitScript(wv, "finishBatch(false)");
                Assert.DoesNotContain(wv.CoreWebView2.ScriptsRun, s => s.StartsWith("updateBatchStatus(2, 2, "));
            }
            finally { Ui.Run(() => form.Close()); }
        }

        [Fact]
        public void BatchItemNeedingLoginThatIsDeclined_IsSkipped()
        {
            Instalados();
            string pasta = Pasta();
            var (form, wv) = Abrir();
            try
            {
                Views.Deliver(wv, "START_BATCH|" + DriveServer.Server.BaseUrl + "/cdn/nao-existe.mp4\n" + Clip("clip.mp4"));
                Assert.Equal(Resources.Msg_YouTubeSolicitouLogin, Dialogs.Close(DialogResult.No));
                Views.WaitScript(wv, "finishBatch(true)", timeoutMs: 60000);
                Assert.Contains(wv.CoreWebView2.ScriptsRun, s => s.StartsWith("showError('" + Resources.Msg_LoginNecessarioRecusado + "')"));
                Assert.Equal(new[] { "clip.mp4" }, Directory.GetFiles(pasta).Select(Path.GetFileName));
            }
            finally { Ui.Run(() => form.Close()); }
        }

        [Fact]
        public void EngineErrors_ReachShowError()
        {
            Instalados();
            Pasta();
            var (form, wv) = Abrir();
            try
            {
                // Falha de leitura ("webpage"): a janela a toma por bloqueio e pede login; recusado, mostra o erro
                Views.Deliver(wv, "GET_INFO_SINGLE|" + DriveServer.Server.BaseUrl + "/cdn/nao-existe.mp4");
                Assert.Equal(Resources.Msg_YouTubeSolicitouLogin, Dialogs.Close(DialogResult.No));
                Views.WaitScript(wv, "showError('" + Resources.Msg_LoginNecessarioRecusado + "')");

                // Erro do motor no download (formato que não existe): a mensagem do yt-dlp chega ao showError
                Views.Deliver(wv, "GET_INFO_SINGLE|" + Clip("clip.mp4"));
                Views.WaitScript(wv, "renderVideoData(");
                Views.Deliver(wv, "START_DOWNLOAD_SINGLE|video|nope|false");
                Assert.Contains("Requested format is not available", Views.WaitScript(wv, "showError('[generic] clip: "));
            }
            finally { Ui.Run(() => form.Close()); }
        }

        [Fact]
        public void OlderEngine_OffersUpdateFromCdn()
        {
            Instalados();
            File.WriteAllText(Comp("KF_YtEngine.exe"), "antigo");
            File.WriteAllText(Comp("KF_YtEngine.version"), "0.9.0");
            var (form, _) = Abrir();
            try
            {
                Assert.Equal(Resources.Msg_new_version_of_the_KF_YouTube_Engine, Dialogs.Close(DialogResult.Yes));
                Ui.WaitUntil(() => File.ReadAllText(Comp("KF_YtEngine.version")) == "1.0.0", what: "engine updated");
                Assert.Equal(File.ReadAllBytes(Path.Combine(DriveServer.Server.CdnFolder, "KF_YtEngine.exe")), File.ReadAllBytes(Comp("KF_YtEngine.exe")));
            }
            finally { Ui.Run(() => form.Close()); }
        }
    }
}
