// Stand-in for ZalritiaMultiThreadDownload.HttpMultiThreadDownloader (the maker's download library):
// baixa uma URL em N pedaços (HTTP Range) em paralelo, cada um gravado no seu offset do arquivo.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace ZalritiaMultiThreadDownload
{
    public class HttpMultiThreadDownloader
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly bool _saveToFolder;
        private readonly string _savePath;
        private CancellationTokenSource _cts;
        private long _received;
        private int _lastPercent = -1;

        public string Url { get; }
        public string FilePath { get; private set; }
        public int NumberOfThreads { get; }
        public long Size { get; private set; } = -1; // -1 enquanto o servidor não informar
        public long BytesReceived => Interlocked.Read(ref _received);

        // Disparados nas threads de download: quem mexe em UI faz Invoke
        public event ProgressChangedEventHandler ProgressChanged;
        public event AsyncCompletedEventHandler Completed;

        // savePath: uma pasta existente (o nome vem do servidor ou da URL) ou o caminho do arquivo
        public HttpMultiThreadDownloader(string url, string savePath, int numberOfThreads)
        {
            Url = url;
            NumberOfThreads = Math.Max(1, numberOfThreads);
            _savePath = savePath;
            _saveToFolder = Directory.Exists(savePath);
            FilePath = _saveToFolder ? Path.Combine(savePath, NameFromUrl(url)) : savePath;
        }

        public void Cancel() => _cts?.Cancel();

        public async Task StartAsync()
        {
            _cts = new CancellationTokenSource();
            var ct = _cts.Token;
            Exception error = null;
            Interlocked.Exchange(ref _received, 0);
            _lastPercent = -1;
            try
            {
                // Sonda com bytes=0-0: 206 diz o tamanho e que o servidor aceita Range; 200 traz o corpo inteiro
                var probe = new HttpRequestMessage(HttpMethod.Get, Url);
                probe.Headers.Range = new RangeHeaderValue(0, 0);
                using (var resp = await Http.SendAsync(probe, HttpCompletionOption.ResponseHeadersRead, ct).ConfigureAwait(false))
                {
                    resp.EnsureSuccessStatusCode();
                    var cd = resp.Content.Headers.ContentDisposition;
                    string name = cd?.FileNameStar ?? cd?.FileName?.Trim('"');
                    if (_saveToFolder && !string.IsNullOrWhiteSpace(name))
                        FilePath = Path.Combine(_savePath, Path.GetFileName(name));

                    if (resp.StatusCode != HttpStatusCode.PartialContent || resp.Content.Headers.ContentRange?.Length == null)
                    {
                        Size = resp.Content.Headers.ContentLength ?? -1;
                        using (var src = await resp.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        using (var dst = new FileStream(FilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                            await CopyAsync(src, dst, ct).ConfigureAwait(false);
                        return;
                    }
                    Size = resp.Content.Headers.ContentRange.Length.Value;
                }

                using (var fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write, FileShare.Write))
                    fs.SetLength(Size);
                if (Size == 0) return;

                int n = (int)Math.Min(NumberOfThreads, Size);
                ServicePointManager.FindServicePoint(new Uri(Url)).ConnectionLimit = Math.Max(n, ServicePointManager.DefaultConnectionLimit);
                long chunk = Size / n;
                await Task.WhenAll(Enumerable.Range(0, n).Select(i =>
                    DownloadRangeAsync(i * chunk, i == n - 1 ? Size - 1 : (i + 1) * chunk - 1, ct))).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                error = ex;
                try { File.Delete(FilePath); } catch { }
            }
            finally
            {
                bool cancelled = ct.IsCancellationRequested;
                Completed?.Invoke(this, new AsyncCompletedEventArgs(cancelled ? null : error, cancelled, null));
            }
        }

        private async Task DownloadRangeAsync(long from, long to, CancellationToken ct)
        {
            var req = new HttpRequestMessage(HttpMethod.Get, Url);
            req.Headers.Range = new RangeHeaderValue(from, to);
            using (var resp = await Http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, ct).ConfigureAwait(false))
            {
                resp.EnsureSuccessStatusCode();
                if (resp.StatusCode != HttpStatusCode.PartialContent)
                    throw new InvalidDataException("O servidor ignorou o Range " + from + "-" + to);
                using (var src = await resp.Content.ReadAsStreamAsync().ConfigureAwait(false))
                using (var dst = new FileStream(FilePath, FileMode.Open, FileAccess.Write, FileShare.Write))
                {
                    dst.Position = from;
                    long copied = await CopyAsync(src, dst, ct, to - from + 1).ConfigureAwait(false);
                    if (copied != to - from + 1)
                        throw new IOException("Parte " + from + "-" + to + " incompleta: " + copied + " bytes");
                }
            }
        }

        private async Task<long> CopyAsync(Stream src, Stream dst, CancellationToken ct, long max = long.MaxValue)
        {
            var buf = new byte[81920];
            long total = 0;
            int read;
            while (total < max && (read = await src.ReadAsync(buf, 0, (int)Math.Min(buf.Length, max - total), ct).ConfigureAwait(false)) > 0)
            {
                await dst.WriteAsync(buf, 0, read, ct).ConfigureAwait(false);
                total += read;
                long got = Interlocked.Add(ref _received, read);
                int pct = Size > 0 ? (int)(got * 100 / Size) : 0, last;
                // só avisa quando o percentual sobe (as threads disputam o mesmo contador)
                while (pct > (last = Volatile.Read(ref _lastPercent)))
                    if (Interlocked.CompareExchange(ref _lastPercent, pct, last) == last)
                    {
                        ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(pct, null));
                        break;
                    }
            }
            return total;
        }

        private static string NameFromUrl(string url)
        {
            string name = Uri.TryCreate(url, UriKind.Absolute, out var u) ? Uri.UnescapeDataString(Path.GetFileName(u.AbsolutePath)) : "";
            return string.IsNullOrWhiteSpace(name) ? "download" : name;
        }
    }
}
