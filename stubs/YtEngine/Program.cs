// Stands in for KF_YtEngine.exe (the YouTube engine the CDN serves, run by FrmYoutubeDownloader): reads the form's
// arguments, hands the work to Debian's yt-dlp and prints the JSON lines the form reads (info_result, progress,
// finished, error), with json's ": " spacing. Only the framework's assemblies: the CDN serves this exe alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

static class Program
{
    static readonly JavaScriptSerializer Js = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

    static int Main(string[] args)
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        var a = new Dictionary<string, string>();
        for (int i = 0; i + 1 < args.Length; i += 2) a[args[i].TrimStart('-')] = args[i + 1];
        string cookies = null;
        try
        {
            var y = new List<string> { "--no-playlist" };
            // Cookies: o arquivo vem criptografado (IV nos primeiros bytes, depois AES com a chave base64)
            if (a.ContainsKey("cookies") && a.ContainsKey("key")) y.AddRange(new[] { "--cookies", cookies = Decrypt(a["cookies"], a["key"]) });
            return Get(a, "action") == "info" ? Info(a["url"], y) : Download(a, y);
        }
        catch (Exception ex) { Emit("type", "error", "message", ex.Message); return 1; }
        finally { if (cookies != null) File.Delete(cookies); }
    }

    static int Info(string url, List<string> y)
    {
        var json = new StringBuilder();
        string erro = YtDlp(y.Concat(new[] { "-J", url }), l => json.Append(l));
        if (erro != null) { Emit("type", "error", "message", erro); return 1; }
        var d = (IDictionary<string, object>)Js.DeserializeObject(json.ToString());
        var formats = new List<object>();
        foreach (IDictionary<string, object> f in (Get(d, "formats") as IEnumerable ?? new[] { d }))
        {
            if (Get(f, "vcodec") as string == "none") continue; // só áudio: o modo áudio usa --audio_format
            long w = Num(f, "width") ?? 0, h = Num(f, "height") ?? 0;
            formats.Add(new Dictionary<string, object>
            {
                ["id"] = Get(f, "format_id"), ["height"] = h, ["size"] = Num(f, "filesize") ?? Num(f, "filesize_approx") ?? 0,
                ["res"] = w > 0 && h > 0 ? w + "x" + h : h > 0 ? h + "p" : "unknown", ["ext"] = Get(f, "ext"),
                ["type"] = Get(f, "acodec") as string == "none" ? "video_only" : "video"
            });
        }
        Emit("type", "info_result", "title", Get(d, "title"), "duration", Get(d, "duration_string") ?? "",
            "thumb", Get(d, "thumbnail") ?? "", "formats", formats);
        return 0;
    }

    static int Download(Dictionary<string, string> a, List<string> y)
    {
        string audio = Get(a, "audio_format"), video = Get(a, "video_format"), ffmpeg = Get(a, "ffmpeg"), path = Get(a, "path") ?? ".";
        // Áudio: baixa e converte numa pasta própria (a extração apaga o original, que pode ser um vídeo já baixado em path)
        string work = string.IsNullOrEmpty(audio) ? path : Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "kfyt-" + Guid.NewGuid().ToString("N"))).FullName;
        if (!string.IsNullOrEmpty(audio)) y.AddRange(new[] { "-f", "bestaudio/best", "-x", "--audio-format", audio });
        else y.AddRange(new[] { "-f", Get(a, "format_id") ?? "best" });
        if (!string.IsNullOrEmpty(video)) y.AddRange(new[] { "--merge-output-format", video });
        // Fora do Windows o ffmpeg.exe do CDN é um assembly que o yt-dlp não executa: fica o ffmpeg do sistema
        if (!string.IsNullOrEmpty(ffmpeg) && Path.DirectorySeparatorChar == '\\') y.AddRange(new[] { "--ffmpeg-location", ffmpeg });
        y.AddRange(new[] { "--newline", "--progress-template", "download:PROG %(progress.downloaded_bytes)s %(progress.total_bytes)s %(progress.total_bytes_estimate)s",
            "--progress-template", "postprocess:PP %(progress.status)s ", "-P", work, "-o", "%(title)s.%(ext)s", a["url"] });
        string erro = YtDlp(y, l =>
        {
            var m = Regex.Match(l, @"^PROG (\S+) (\S+) (\S+)");
            if (m.Success) Emit("type", "progress", "state", "downloading", "downloaded", N(m.Groups[1].Value), "total", N(m.Groups[2].Value) ?? N(m.Groups[3].Value));
            else if (l.Contains("PP started")) Emit("type", "progress", "state", "processing");
        });
        if (work != path)
        {
            foreach (var f in Directory.GetFiles(work)) { string dest = Path.Combine(path, Path.GetFileName(f)); File.Delete(dest); File.Move(f, dest); }
            Directory.Delete(work, true);
        }
        if (erro != null) { Emit("type", "error", "message", erro); return 1; }
        Emit("type", "finished");
        return 0;
    }

    // Roda o yt-dlp, passa cada linha da saída; devolve a mensagem de erro (null quando deu certo)
    static string YtDlp(IEnumerable<string> args, Action<string> line)
    {
        var psi = new ProcessStartInfo("yt-dlp", string.Join(" ", args.Select(x => "\"" + x + "\"")))
        {
            UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8, StandardErrorEncoding = Encoding.UTF8
        };
        string erro = null;
        using (var p = Process.Start(psi))
        {
            p.ErrorDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("ERROR:")) erro = e.Data.Substring(6).Trim(); };
            p.BeginErrorReadLine();
            string l;
            while ((l = p.StandardOutput.ReadLine()) != null) line(l);
            p.WaitForExit();
            return p.ExitCode == 0 ? null : erro ?? "yt-dlp: exit " + p.ExitCode;
        }
    }

    static string Decrypt(string file, string key)
    {
        byte[] data = File.ReadAllBytes(file);
        using (var aes = Aes.Create())
        {
            aes.Key = Convert.FromBase64String(key);
            aes.IV = data.Take(aes.BlockSize / 8).ToArray();
            using (var dec = aes.CreateDecryptor())
            {
                byte[] txt = dec.TransformFinalBlock(data, aes.IV.Length, data.Length - aes.IV.Length);
                string tmp = Path.GetTempFileName();
                File.WriteAllBytes(tmp, txt);
                return tmp;
            }
        }
    }

    static T Get<T>(IDictionary<string, T> d, string k) where T : class => d.TryGetValue(k, out var v) ? v : null;
    static long? Num(IDictionary<string, object> d, string k) => Get(d, k) is object v ? Convert.ToInt64(v) : (long?)null;
    static long? N(string s) => long.TryParse(s, out var v) ? v : (long?)null;

    static void Emit(params object[] kv)
    {
        var d = new Dictionary<string, object>();
        for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
        Console.WriteLine(J(d));
    }

    // JSON como o json.dumps do Python: ", " entre itens e ": " entre chave e valor (a janela procura "type": "...")
    static string J(object v) =>
        v is IDictionary<string, object> d ? "{" + string.Join(", ", d.Select(p => Js.Serialize(p.Key) + ": " + J(p.Value))) + "}"
        : v is IEnumerable e && !(v is string) ? "[" + string.Join(", ", e.Cast<object>().Select(J)) + "]"
        : Js.Serialize(v);
}
