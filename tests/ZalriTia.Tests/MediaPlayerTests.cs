using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec;
using MelteTec.Services;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ZalriTia.Tests
{
    public class MediaPlayerTests
    {
        static readonly HttpClient Http = new HttpClient();

        static async Task<HttpResponseMessage> Get(string url, long? from, long? to)
        {
            var req = new HttpRequestMessage(HttpMethod.Get, url);
            if (from != null || to != null) req.Headers.Range = new RangeHeaderValue(from, to);
            return await Http.SendAsync(req);
        }

        static bool Responde(int port)
        {
            try { using (var c = new TcpClient()) { c.Connect(IPAddress.Loopback, port); return true; } }
            catch (SocketException) { return false; }
        }

        // Arquivo de duas partes enviado pelo motor de upload do programa; o StreamServer serve os Ranges a partir das partes do bot
        [Fact]
        public async Task StreamServerServesRangesAcrossThePartsOfADriveFile()
        {
            await DriveServer.SignIn();
            var g = (await DriveApiService.GetGroupsAsync()).First(x => x.Id == 1);
            string path = Dialogs.NewFile(Dialogs.TempDir(), "stream_" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".mp4", Config.CHUNK_SIZE + 300000, 7);
            byte[] data = File.ReadAllBytes(path);
            var engine = new TelegramUploadEngine(g.BotToken);
            var rec = await engine.PrepararUpload(path, g.Id, "group_1");
            for (int i = 0; i < 2; i++) await engine.ProcessarParte(path, i, rec, g.TelegramChatId);
            var file = await DriveApiService.GetFileDetails(rec.id);

            var server = new StreamServer();
            server.Start(file, file.bot_id);
            try
            {
                string video = $"http://127.0.0.1:{server.Port}/video/";
                long b = Config.CHUNK_SIZE, n = data.Length;
                var r = await Get(video, b - 1000, b + 999);   // atravessa a fronteira das partes
                Assert.Equal(HttpStatusCode.PartialContent, r.StatusCode);
                Assert.Equal($"bytes {b - 1000}-{b + 999}/{n}", r.Content.Headers.ContentRange.ToString());
                Assert.Equal(data.Skip((int)b - 1000).Take(2000), await r.Content.ReadAsByteArrayAsync());
                r = await Get(video, null, 500);               // últimos 500
                Assert.Equal($"bytes {n - 500}-{n - 1}/{n}", r.Content.Headers.ContentRange.ToString());
                Assert.Equal(data.Skip((int)n - 500), await r.Content.ReadAsByteArrayAsync());
                r = await Get(video, null, null);
                Assert.Equal(HttpStatusCode.OK, r.StatusCode);
                Assert.Equal(data, await r.Content.ReadAsByteArrayAsync());
                Assert.Equal(HttpStatusCode.RequestedRangeNotSatisfiable, (await Get(video, n, null)).StatusCode);
                string cache = Path.Combine(Config.extraPathEnd, "streamer", "cache", rec.id.ToString());
                Assert.Equal(new long[] { b, n - b }, new[] { 1, 2 }.Select(p => new FileInfo(Path.Combine(cache, $"part_{p}.dat")).Length));
                Assert.Contains("window.updateStatus", await Http.GetStringAsync($"http://127.0.0.1:{server.Port}/controls/"));

                // Arquivo local (SetSourceFile); Stop libera a porta e um novo Start responde
                string local = Dialogs.NewFile(Dialogs.TempDir(), "local.mp4", 5000, 8);
                server.StartManual();
                server.SetSourceFile(local);
                Assert.Equal(File.ReadAllBytes(local).Skip(100).Take(50), await (await Get(video, 100, 149)).Content.ReadAsByteArrayAsync());
                int port = server.Port;
                server.Stop();
                Assert.False(server.IsRunning);
                Assert.False(Responde(port));
                server.Start(file, file.bot_id);
                Assert.Equal(data.Take(10), await (await Get($"http://127.0.0.1:{server.Port}/video/", 0, 9)).Content.ReadAsByteArrayAsync());
            }
            finally { server.Stop(); }
        }

        static JObject Status(WebView2 wv)
        {
            string s = wv.CoreWebView2.ScriptsRun.LastOrDefault(x => x.StartsWith("window.updateStatus("));
            return s == null ? null : JObject.Parse(s.Substring(20, s.Length - 21));
        }

        static double Pos(WebView2 wv) => Ui.Run(() => (double?)Status(wv)?["pos"] ?? -1);

        // Clipe de 6 s feito pelo ffmpeg
        static string Clip()
        {
            string clip = Path.Combine(Dialogs.TempDir(), "clip.mp4");
            using (var p = Process.Start(new ProcessStartInfo("ffmpeg", $"-v error -f lavfi -i testsrc=duration=6:size=320x240:rate=25 -f lavfi -i sine=duration=6 -shortest \"{clip}\"") { UseShellExecute = false }))
                p.WaitForExit();
            return clip;
        }

        // Pedido da página do drive -> FrmMediaPlayer com os controles; espera o tempo avançar
        static WebView2 Play(WebView2 wv, object request, out FrmMediaPlayer player)
        {
            FrmMediaPlayer p = null;
            Views.Deliver(wv, JsonConvert.SerializeObject(request));
            Ui.WaitUntil(() => (p = Application.OpenForms.OfType<FrmMediaPlayer>().FirstOrDefault(f => f.Visible)) != null, 30000, "player");
            var pv = Views.Ready(player = p);
            Ui.WaitUntil(() => (Status(pv)?["total"]?.ToString()) == "00:00:06" && Pos(pv) > 10, 30000, "time advancing");
            return pv;
        }

        // Vídeo do drive pelo pedido playVideo: tocado pelo StreamServer, com as partes no cache do streamer; limpar o cache o fecha
        [Fact]
        public async Task DriveVideoPlaysThroughTheStreamServer()
        {
            await DriveServer.SignIn();
            var g = (await DriveApiService.GetGroupsAsync()).First(x => x.Id == 1);
            string clip = Clip();
            var engine = new TelegramUploadEngine(g.BotToken);
            var rec = await engine.PrepararUpload(clip, g.Id, "group_1");
            await engine.ProcessarParte(clip, 0, rec, g.TelegramChatId);

            var (drive, wv) = Dialogs.Drive();
            FrmMediaPlayer player = null;
            try
            {
                var pv = Play(wv, new { action = "playVideo", id = rec.id }, out player);
                Assert.StartsWith("http://127.0.0.1:", Ui.Run(() => pv.CoreWebView2.Source));
                Assert.Equal(File.ReadAllBytes(clip), File.ReadAllBytes(Path.Combine(Config.extraPathEnd, "streamer", "cache", rec.id.ToString(), "part_1.dat")));

                // Limpar o cache do streamer pela página (PararTudo) fecha o player do vídeo que o servidor servia
                Views.Deliver(wv, JsonConvert.SerializeObject(new { action = "clearCache", type = "streamer" }));
                Ui.WaitUntil(() => player.IsDisposed, 10000, "player closed");
            }
            finally { Ui.Run(() => { if (player != null && !player.IsDisposed) player.Close(); drive.Close(); }); }
        }

        // Vídeo local pela página do drive: um arquivo que não existe mostra o erro do libvlc no player (o programa continua);
        // o tempo avança, TOGGLE_PLAY pausa, SEEK move, VOLUME muda; fechar para o servidor
        [Fact]
        public void LocalVideoFromTheDrivePagePlaysPausesAndSeeks()
        {
            var (drive, wv) = Dialogs.Drive();
            FrmMediaPlayer player = null;
            try
            {
                Views.Deliver(wv, JsonConvert.SerializeObject(new { action = "openLocalVideo", path = "none.mp4" }));
                Ui.WaitUntil(() => (player = Application.OpenForms.OfType<FrmMediaPlayer>().FirstOrDefault(f => f.Visible)) != null, 30000, "player");
                Views.WaitScript(Views.Ready(player), "window.playerControls.alert('error', ");
                Assert.True(Ui.Run(() => drive.Visible));
                Ui.Run(() => player.Close());

                var pv = Play(wv, new { action = "openLocalVideo", path = Clip() }, out player);
                int port = new Uri(Ui.Run(() => pv.CoreWebView2.Source)).Port;
                Assert.True(Responde(port));

                Views.Deliver(pv, "TOGGLE_PLAY");
                Views.WaitScript(pv, "window.statusPlay(false)");
                Thread.Sleep(500);
                double parado = Pos(pv);
                Thread.Sleep(1500);
                Assert.Equal(parado, Pos(pv));
                Assert.True(parado < 45);

                // SEEK com o player pausado: o primeiro status ao retomar já vem da metade
                Views.Deliver(pv, "SEEK|50");
                Views.Deliver(pv, "VOLUME|40");
                int k = Ui.Run(() => pv.CoreWebView2.ScriptsRun.Count(x => x.StartsWith("window.updateStatus(")));
                Views.Deliver(pv, "TOGGLE_PLAY");
                var s = JObject.Parse(Views.WaitScript(pv, "window.updateStatus(", k).Substring(20).TrimEnd(')'));
                Assert.InRange((double)s["pos"], 49, 60);
                Assert.Equal(40, (int)s["vol"]);
                Assert.True((bool)s["play"]);

                Ui.Run(() => player.Close());
                Ui.WaitUntil(() => !Responde(port), 10000, "server stopped");
            }
            finally
            {
                Ui.Run(() => { if (player != null && !player.IsDisposed) player.Close(); drive.Close(); });
            }
        }
    }
}
