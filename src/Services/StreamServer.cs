using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MelteTec.Models;
using Newtonsoft.Json.Linq;

namespace MelteTec.Services
{
    /// <summary>
    /// Servidor HTTP local (127.0.0.1) do player:
    /// /video/    bytes do arquivo com suporte a Range (partes do Telegram em cache, ou um arquivo local);
    /// /controls/ página de controles do player (Views/player_controls.html, recurso embutido).
    /// </summary>
    public class StreamServer
    {
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };
        private static string _controlsHtml;

        private readonly object _lock = new object();
        private readonly ConcurrentDictionary<string, Lazy<Task>> _downloads = new ConcurrentDictionary<string, Lazy<Task>>();
        private HttpListener _listener;
        private FileRecord _file;
        private string _botToken;
        private string _sourcePath;

        public int Port { get; private set; }
        public bool IsRunning => _listener != null && _listener.IsListening;

        // Stream de um arquivo do Drive: as partes vêm do Bot API
        public void Start(FileRecord file, string botToken)
        {
            StartManual();
            _file = file;
            _botToken = botToken;
        }

        // Sem arquivo do Drive: só controles, ou o arquivo dado em SetSourceFile
        public void StartManual()
        {
            lock (_lock)
            {
                _file = null;
                _sourcePath = null;
                if (IsRunning) return;

                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                var listener = new HttpListener();
                listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
                listener.Start();
                _listener = listener;
                Task.Run(() => Loop(listener));
            }
        }

        public void SetSourceFile(string path)
        {
            _sourcePath = path;
            _file = null;
        }

        public void Stop()
        {
            lock (_lock)
            {
                var listener = _listener;
                _listener = null;
                _file = null;
                _sourcePath = null;
                if (listener == null) return;
                try { listener.Stop(); listener.Close(); } catch { }
            }
        }

        private async Task Loop(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch { break; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        private async Task Handle(HttpListenerContext ctx)
        {
            var res = ctx.Response;
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                if (path.StartsWith("/controls")) await ServeControls(res);
                else if (path.StartsWith("/video")) await ServeVideo(ctx.Request, res);
                else res.StatusCode = 404;
                res.Close();
            }
            catch
            {
                // Cliente desconectou no meio da resposta (seek do player) ou falha ao buscar a parte
                try { res.Abort(); } catch { }
            }
        }

        private static async Task ServeControls(HttpListenerResponse res)
        {
            if (_controlsHtml == null)
            {
                using (var s = Assembly.GetExecutingAssembly().GetManifestResourceStream("player_controls.html"))
                using (var reader = new StreamReader(s))
                    _controlsHtml = reader.ReadToEnd();
            }
            byte[] body = System.Text.Encoding.UTF8.GetBytes(_controlsHtml);
            res.ContentType = "text/html; charset=utf-8";
            res.ContentLength64 = body.Length;
            await res.OutputStream.WriteAsync(body, 0, body.Length);
        }

        private async Task ServeVideo(HttpListenerRequest req, HttpListenerResponse res)
        {
            FileRecord file = _file;
            string botToken = _botToken, source = _sourcePath;
            if (file == null && source == null) { res.StatusCode = 404; return; }

            long total = file != null ? file.FileSize : new FileInfo(source).Length;
            long start = 0, end = total - 1;
            res.AddHeader("Accept-Ranges", "bytes");
            res.ContentType = file != null
                ? (string.IsNullOrEmpty(file.MimeType) ? "application/octet-stream" : file.MimeType)
                : TelegramUploadEngine.GetMimeType(source);

            var m = Regex.Match(req.Headers["Range"] ?? "", @"^bytes=(\d*)-(\d*)$");
            if (m.Success && (m.Groups[1].Length > 0 || m.Groups[2].Length > 0))
            {
                if (m.Groups[1].Length == 0) start = Math.Max(0, total - long.Parse(m.Groups[2].Value)); // bytes=-N (últimos N)
                else
                {
                    start = long.Parse(m.Groups[1].Value);
                    if (m.Groups[2].Length > 0) end = Math.Min(end, long.Parse(m.Groups[2].Value));
                }
                if (start >= total || start > end)
                {
                    res.StatusCode = 416;
                    res.AddHeader("Content-Range", $"bytes */{total}");
                    return;
                }
                res.StatusCode = 206;
                res.AddHeader("Content-Range", $"bytes {start}-{end}/{total}");
            }

            res.ContentLength64 = end - start + 1;
            if (req.HttpMethod == "HEAD" || total == 0) return;

            if (file == null)
            {
                using (var fs = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    fs.Seek(start, SeekOrigin.Begin);
                    await Copy(fs, res.OutputStream, end - start + 1);
                }
                return;
            }

            // Percorre as partes (posição 1-based, em ordem) cobrindo [start, end]
            long partStart = 0;
            foreach (var part in file.FileParts.OrderBy(p => p.position))
            {
                long partEnd = partStart + part.part_size - 1;
                if (partEnd >= start && partStart <= end)
                {
                    string partPath = await GetPart(file, part, botToken);
                    long from = Math.Max(start, partStart);
                    using (var fs = new FileStream(partPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        fs.Seek(from - partStart, SeekOrigin.Begin);
                        await Copy(fs, res.OutputStream, Math.Min(end, partEnd) - from + 1);
                    }
                }
                partStart = partEnd + 1;
                if (partStart > end) break;
            }
        }

        private static async Task Copy(Stream from, Stream to, long count)
        {
            byte[] buffer = new byte[64 * 1024];
            while (count > 0)
            {
                int n = await from.ReadAsync(buffer, 0, (int)Math.Min(buffer.Length, count));
                if (n <= 0) throw new EndOfStreamException();
                await to.WriteAsync(buffer, 0, n);
                count -= n;
            }
        }

        // Mesmo layout de PreBaixarPrimeiraParte: streamer/cache/<id>/part_<posição>.dat
        private async Task<string> GetPart(FileRecord file, FilePart part, string botToken)
        {
            string cacheDir = Path.Combine(Config.extraPathEnd, "streamer", "cache", file.id.ToString());
            string partPath = Path.Combine(cacheDir, $"part_{part.position}.dat");
            if (File.Exists(partPath) && new FileInfo(partPath).Length == part.part_size) return partPath;

            // Uma só busca por parte, mesmo com vários pedidos do player ao mesmo tempo
            var download = _downloads.GetOrAdd(partPath, _ => new Lazy<Task>(() => Task.Run(async () =>
            {
                if (File.Exists(partPath) && new FileInfo(partPath).Length == part.part_size) return; // outro pedido já a trouxe
                Directory.CreateDirectory(cacheDir);
                string urlInfo = $"{Config.TelegramApiUrl}/bot{botToken}/getFile?file_id={Uri.EscapeDataString(part.file_id_telegram)}";
                var info = JObject.Parse(await _client.GetStringAsync(urlInfo));
                byte[] data = await _client.GetByteArrayAsync($"{Config.TelegramApiUrl}/file/bot{botToken}/{info["result"]["file_path"]}");
                string tmp = partPath + ".tmp";
                File.WriteAllBytes(tmp, data);
                if (File.Exists(partPath)) File.Delete(partPath);
                File.Move(tmp, partPath);
            })));
            try { await download.Value; }
            finally { _downloads.TryRemove(partPath, out _); }
            return partPath;
        }
    }
}
