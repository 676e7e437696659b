// Stand-in for the hosts the program talks to, on one loopback port: the product's server (drive API under
// /api/v1/drive, firmware key API, drive and browser pages), its CDN (/cdn) and the Telegram Bot API (/telegram).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public partial class StandInServer
    {
        private HttpListener _listener;
        private readonly RandomNumberGenerator _rng = RandomNumberGenerator.Create();

        public string BaseUrl { get; private set; }
        public int Port { get; private set; }
        public string CdnFolder { get; private set; }

        // Estado em memória (leitura para testes: use lock (Sync))
        public readonly object Sync = new object();
        public List<Account> Accounts { get; private set; }
        public List<Group> Groups { get; private set; }
        public Dictionary<string, Firmware> Firmware { get; private set; }
        public List<DriveFile> Files { get; } = new List<DriveFile>();
        public List<Folder> Folders { get; } = new List<Folder>();
        public Dictionary<string, TgDocument> Documents { get; } = new Dictionary<string, TgDocument>();
        private readonly Dictionary<string, string> _mailbox = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Último código 2FA "enviado por e-mail" para esse endereço
        public string LastCode(string email)
        {
            lock (Sync) return _mailbox.TryGetValue(email, out var c) ? c : null;
        }

        public static StandInServer Start(int port, string dataFile, string cdnFolder)
        {
            var data = JsonConvert.DeserializeObject<DataFile>(File.ReadAllText(dataFile));
            var s = new StandInServer
            {
                Accounts = data.accounts,
                Groups = data.groups,
                Firmware = new Dictionary<string, Firmware>(data.firmware, StringComparer.OrdinalIgnoreCase),
                CdnFolder = Path.GetFullPath(cdnFolder ?? "."),
            };
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            s.Port = port;
            s.BaseUrl = "http://127.0.0.1:" + port;
            s.Listen();
            return s;
        }

        // Atende no mesmo endereço (também depois de Stop, com o mesmo estado)
        public void Listen()
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            Loop(_listener);
        }

        public void Stop()
        {
            try { _listener.Stop(); _listener.Close(); } catch { }
        }

        public static int Main(string[] args)
        {
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            int port = 5080;
            string data = Path.Combine(exeDir, "data.json"), cdn = Path.Combine(exeDir, "cdn");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--cdn") cdn = args[i + 1];
                else { Console.Error.WriteLine("uso: StandInServer [--port 5080] [--data data.json] [--cdn pasta]"); return 2; }
            }
            var s = Start(port, data, cdn);
            Console.WriteLine($"Stand-in server on {s.BaseUrl}/ (data: {data}, cdn: {s.CdnFolder})");
            Console.WriteLine($"  ServerUrl = {s.BaseUrl}, CdnUrl = {s.BaseUrl}/cdn, TelegramApiUrl = {s.BaseUrl}/telegram, InternetCheckUrl = {s.BaseUrl}/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private async void Loop(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext c)
        {
            string path = c.Request.Url.AbsolutePath;
            try
            {
                if (path.StartsWith("/api/v1/drive/")) Drive(c, path.Substring(14));
                else if (path.StartsWith("/telegram/file/bot")) BotFile(c, Uri.UnescapeDataString(path.Substring(18)));
                else if (path.StartsWith("/telegram/bot")) Bot(c, Uri.UnescapeDataString(path.Substring(13)));
                else if (path.StartsWith("/cdn/")) Cdn(c, Uri.UnescapeDataString(path.Substring(5)));
                else if (path == "/firmware/api/decrypt" && c.Request.HttpMethod == "POST") FirmwareKey(c);
                else if (path.StartsWith("/app/desktop/v2.0/drive")) Html(c, "IXRIRIO Drive", "Drive");
                else if (path.StartsWith("/app/desktop/v1.1/browser/home")) Html(c, "ZalriTia Browser", "Browser home");
                else if (path == "/") Html(c, "Stand-in server", "OK");   // InternetCheckUrl: a página inicial responde, como 1.1.1.1
                else Json(c, 404, new { message = "Not found" });
            }
            catch (Exception ex)
            {
                try { Json(c, 500, new { message = ex.Message }); } catch { }
            }
            finally
            {
                Console.WriteLine($"[http] {c.Request.HttpMethod} {path} {c.Response.StatusCode}");
                try { c.Response.Close(); } catch { }
            }
        }

        // ---------------------------------------------------------------- firmware, páginas, CDN

        private void FirmwareKey(HttpListenerContext c)
        {
            var form = ParseForm(Encoding.UTF8.GetString(ReadBody(c.Request)));
            if (!form.TryGetValue("fileName", out var name) || string.IsNullOrWhiteSpace(name))
            {
                Json(c, 400, new { status = "400", message = "fileName is required" });
                return;
            }
            Firmware fw;
            if (!Firmware.TryGetValue(name, out fw)) Firmware.TryGetValue(Regex.Replace(name, @"\.enc[24]$", ""), out fw);
            if (fw == null) Json(c, 200, new { status = "404" });
            else Json(c, 200, new { status = "200", fw.logic, fw.crc32, fw.crypto_type });
        }

        private static void Html(HttpListenerContext c, string title, string text)
        {
            Send(c.Response, 200, Encoding.UTF8.GetBytes($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head>" +
                $"<body style=\"background:#181E36;color:#fff;font-family:sans-serif\"><h1>{title}</h1><p>{text}</p></body></html>"), "text/html; charset=utf-8");
        }

        private void Cdn(HttpListenerContext c, string rest)
        {
            if (rest.StartsWith("s/")) rest = rest.Substring(2);
            string root = CdnFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(root, rest));
            if (!full.StartsWith(root) || !File.Exists(full)) { Json(c, 404, new { message = "Not found" }); return; }
            using (var fs = new FileStream(full, FileMode.Open, FileAccess.Read, FileShare.Read))
                ServeRange(c, fs, fs.Length, MimeOf(full));
        }

        private static string MimeOf(string name)
        {
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".json": return "application/json";
                case ".html": return "text/html; charset=utf-8";
                case ".txt": return "text/plain; charset=utf-8";
                case ".zip": return "application/zip";
                case ".mp4": return "video/mp4";
                case ".webm": return "video/webm";
                case ".mp3": return "audio/mpeg";
                case ".m3u8": return "application/vnd.apple.mpegurl";
                case ".ts": return "video/mp2t";
                case ".png": return "image/png";
                case ".jpg": return "image/jpeg";
                default: return "application/octet-stream";
            }
        }

        // 200 inteiro ou 206 com Content-Range (um intervalo), como um CDN
        private static void ServeRange(HttpListenerContext c, Stream s, long len, string type)
        {
            var r = c.Response;
            r.ContentType = type;
            r.AddHeader("Accept-Ranges", "bytes");
            long from = 0, to = len - 1;
            var m = Regex.Match(c.Request.Headers["Range"] ?? "", @"^bytes=(\d*)-(\d*)");
            if (m.Success && (m.Groups[1].Length > 0 || m.Groups[2].Length > 0))
            {
                if (m.Groups[1].Length == 0) from = Math.Max(0, len - long.Parse(m.Groups[2].Value));
                else
                {
                    from = long.Parse(m.Groups[1].Value);
                    if (m.Groups[2].Length > 0) to = Math.Min(to, long.Parse(m.Groups[2].Value));
                }
                if (from >= len || from > to)
                {
                    r.StatusCode = 416;
                    r.AddHeader("Content-Range", "bytes */" + len);
                    r.ContentLength64 = 0;
                    return;
                }
                r.StatusCode = 206;
                r.AddHeader("Content-Range", $"bytes {from}-{to}/{len}");
            }
            else r.StatusCode = 200;
            r.ContentLength64 = to - from + 1;
            if (c.Request.HttpMethod == "HEAD") return;
            s.Position = from;
            byte[] buf = new byte[81920];
            long left = to - from + 1;
            int n;
            while (left > 0 && (n = s.Read(buf, 0, (int)Math.Min(buf.Length, left))) > 0)
            {
                r.OutputStream.Write(buf, 0, n);
                left -= n;
            }
        }

        // ---------------------------------------------------------------- utilitários HTTP

        private static void Send(HttpListenerResponse r, int status, byte[] body, string type)
        {
            r.StatusCode = status;
            r.ContentType = type;
            r.ContentLength64 = body.Length;
            r.OutputStream.Write(body, 0, body.Length);
        }

        private static void Json(HttpListenerContext c, int status, object body)
        {
            Send(c.Response, status, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body)), "application/json; charset=utf-8");
        }

        private static byte[] ReadBody(HttpListenerRequest req)
        {
            if (!req.HasEntityBody) return new byte[0];
            using (var ms = new MemoryStream())
            {
                req.InputStream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        private static JObject ParseJson(byte[] body)
        {
            try { return body.Length == 0 ? new JObject() : JObject.Parse(Encoding.UTF8.GetString(body)); }
            catch { return new JObject(); }
        }

        private static Dictionary<string, string> ParseForm(string body)
        {
            var d = new Dictionary<string, string>();
            foreach (var kv in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i = kv.IndexOf('=');
                string k = i < 0 ? kv : kv.Substring(0, i), v = i < 0 ? "" : kv.Substring(i + 1);
                d[Uri.UnescapeDataString(k.Replace('+', ' '))] = Uri.UnescapeDataString(v.Replace('+', ' '));
            }
            return d;
        }

        public class Part { public string Name, FileName, ContentType; public byte[] Data; }

        // multipart/form-data (HttpListener não decodifica)
        private static List<Part> ParseMultipart(string contentType, byte[] body)
        {
            var list = new List<Part>();
            var bm = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)\"?");
            if (!bm.Success) return list;
            byte[] boundary = Encoding.ASCII.GetBytes("--" + bm.Groups[1].Value), crlf2 = { 13, 10, 13, 10 };
            int pos = IndexOf(body, boundary, 0);
            while (pos >= 0)
            {
                int start = pos + boundary.Length;
                if (start + 1 >= body.Length || (body[start] == '-' && body[start + 1] == '-')) break;
                start += 2;
                int next = IndexOf(body, boundary, start), hdrEnd = IndexOf(body, crlf2, start);
                if (next < 0 || hdrEnd < 0 || hdrEnd > next) break;
                string headers = Encoding.UTF8.GetString(body, start, hdrEnd - start);
                var data = new byte[Math.Max(0, next - 2 - (hdrEnd + 4))];
                Buffer.BlockCopy(body, hdrEnd + 4, data, 0, data.Length);
                list.Add(new Part
                {
                    Name = Regex.Match(headers, "[;\\s]name=\"?([^\";\\r\\n]*)").Groups[1].Value,
                    FileName = Regex.Match(headers, "[;\\s]filename=\"?([^\";\\r\\n]*)").Groups[1].Value,
                    ContentType = Regex.Match(headers, "Content-Type:\\s*([^\\r\\n]+)", RegexOptions.IgnoreCase).Groups[1].Value.Trim(),
                    Data = data
                });
                pos = next;
            }
            return list;
        }

        private static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            for (int i = from; i <= hay.Length - needle.Length; i++)
            {
                if (hay[i] != needle[0]) continue;
                int k = 1;
                while (k < needle.Length && hay[i + k] == needle[k]) k++;
                if (k == needle.Length) return i;
            }
            return -1;
        }

        private string RandomToken(int bytes)
        {
            var b = new byte[bytes];
            _rng.GetBytes(b);
            return Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private int RandomCode()
        {
            var b = new byte[4];
            _rng.GetBytes(b);
            return 100000 + (int)(BitConverter.ToUInt32(b, 0) % 900000);
        }

        private static string Human(long bytes)
        {
            string[] u = { "B", "KB", "MB", "GB", "TB" };
            double v = bytes;
            int i = 0;
            while (v >= 1024 && i < u.Length - 1) { v /= 1024; i++; }
            return v.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + " " + u[i];
        }
    }
}
