// Stand-in for Microsoft.Web.WebView2.Core.CoreWebView2DownloadOperation (WebView2 SDK): with no Edge runtime the
// download is done here, for real, with HttpClient into ResultFilePath; Pause/Resume (with a Range request)/Cancel work
// and the events are raised on the UI thread of the owning WebView2 control.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2DownloadState { InProgress, Interrupted, Completed }

    public enum CoreWebView2DownloadInterruptReason
    {
        None, FileFailed, FileAccessDenied, NetworkFailed, ServerFailed, ServerNoRange, ServerBadContent,
        ServerUnauthorized, ServerForbidden, UserCanceled, UserPaused
    }

    public class CoreWebView2DownloadOperation
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly CoreWebView2 _dono;
        private readonly object _lock = new object();
        private CancellationTokenSource _cts;
        private Task _worker = Task.CompletedTask;
        private bool _ativo; // há um worker que ainda vai fechar o arquivo

        internal CoreWebView2DownloadOperation(CoreWebView2 dono, string uri, string caminho)
        {
            _dono = dono;
            Uri = uri;
            ResultFilePath = caminho;
        }

        public string Uri { get; }
        public string ResultFilePath { get; internal set; }
        public long BytesReceived { get; private set; }
        public long? TotalBytesToReceive { get; private set; }
        public CoreWebView2DownloadState State { get; private set; } = CoreWebView2DownloadState.InProgress;
        public CoreWebView2DownloadInterruptReason InterruptReason { get; private set; }

        public bool CanResume
        {
            get
            {
                lock (_lock)
                    return State == CoreWebView2DownloadState.Interrupted && (InterruptReason == CoreWebView2DownloadInterruptReason.UserPaused
                        || InterruptReason == CoreWebView2DownloadInterruptReason.NetworkFailed);
            }
        }

        public event EventHandler<object> BytesReceivedChanged;
        public event EventHandler<object> StateChanged;

        public void Pause()
        {
            lock (_lock)
            {
                if (State != CoreWebView2DownloadState.InProgress) return;
                _cts?.Cancel();
                State = CoreWebView2DownloadState.Interrupted;
                InterruptReason = CoreWebView2DownloadInterruptReason.UserPaused;
            }
            Avisar(StateChanged);
        }

        public void Resume() => Iniciar(true);

        public void Cancel()
        {
            bool apagar;
            lock (_lock)
            {
                if (State == CoreWebView2DownloadState.Completed || InterruptReason == CoreWebView2DownloadInterruptReason.UserCanceled) return;
                _cts?.Cancel();
                State = CoreWebView2DownloadState.Interrupted;
                InterruptReason = CoreWebView2DownloadInterruptReason.UserCanceled;
                apagar = !_ativo; // se o worker ainda roda, ele apaga o arquivo parcial ao sair
            }
            if (apagar) Apagar();
            Avisar(StateChanged);
        }

        // Cancelado no DownloadStarting: nunca começa
        internal void Recusar()
        {
            lock (_lock) { State = CoreWebView2DownloadState.Interrupted; InterruptReason = CoreWebView2DownloadInterruptReason.UserCanceled; }
        }

        internal void Iniciar(bool retomar)
        {
            lock (_lock)
            {
                if (retomar && !(State == CoreWebView2DownloadState.Interrupted && (InterruptReason == CoreWebView2DownloadInterruptReason.UserPaused
                    || InterruptReason == CoreWebView2DownloadInterruptReason.NetworkFailed))) return;
                State = CoreWebView2DownloadState.InProgress;
                InterruptReason = CoreWebView2DownloadInterruptReason.None;
                var cts = _cts = new CancellationTokenSource();
                _ativo = true;
                // o worker anterior (pausado) termina antes: arquivo fechado e BytesReceived final
                _worker = _worker.ContinueWith(_ => Baixar(cts), TaskScheduler.Default).Unwrap();
            }
            if (retomar) Avisar(StateChanged);
        }

        private async Task Baixar(CancellationTokenSource cts)
        {
            var falha = CoreWebView2DownloadInterruptReason.None;
            bool noArquivo = false;
            try
            {
                long de = BytesReceived;
                var req = new HttpRequestMessage(HttpMethod.Get, Uri);
                if (de > 0) req.Headers.Range = new RangeHeaderValue(de, null);
                using (var resp = await Http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cts.Token))
                {
                    int code = (int)resp.StatusCode;
                    if (!resp.IsSuccessStatusCode)
                        falha = code == 401 ? CoreWebView2DownloadInterruptReason.ServerUnauthorized : code == 403 ? CoreWebView2DownloadInterruptReason.ServerForbidden
                            : code == 416 ? CoreWebView2DownloadInterruptReason.ServerNoRange : code == 404 || code == 410 ? CoreWebView2DownloadInterruptReason.ServerBadContent
                            : CoreWebView2DownloadInterruptReason.ServerFailed;
                    else
                    {
                        if (resp.StatusCode != HttpStatusCode.PartialContent) de = 0; // o servidor ignorou o Range: recomeça
                        long? tamanho = resp.Content.Headers.ContentLength;
                        BytesReceived = de;
                        TotalBytesToReceive = tamanho.HasValue ? de + tamanho : null;
                        using (var origem = await resp.Content.ReadAsStreamAsync())
                        {
                            noArquivo = true;
                            using (var destino = new FileStream(ResultFilePath, de > 0 ? FileMode.OpenOrCreate : FileMode.Create, FileAccess.Write))
                            {
                                destino.SetLength(de);
                                destino.Position = de;
                                noArquivo = false;
                                var buf = new byte[81920];
                                int n;
                                var ultimo = DateTime.MinValue;
                                while ((n = await origem.ReadAsync(buf, 0, buf.Length, cts.Token)) > 0)
                                {
                                    noArquivo = true;
                                    destino.Write(buf, 0, n);
                                    noArquivo = false;
                                    BytesReceived += n;
                                    if ((DateTime.UtcNow - ultimo).TotalMilliseconds >= 100) { ultimo = DateTime.UtcNow; Avisar(BytesReceivedChanged); }
                                }
                            }
                        }
                        if (TotalBytesToReceive.HasValue && BytesReceived < TotalBytesToReceive) falha = CoreWebView2DownloadInterruptReason.NetworkFailed;
                    }
                }
            }
            catch (Exception ex) when (!cts.IsCancellationRequested)
            {
                falha = ex is UnauthorizedAccessException ? CoreWebView2DownloadInterruptReason.FileAccessDenied
                    : noArquivo ? CoreWebView2DownloadInterruptReason.FileFailed : CoreWebView2DownloadInterruptReason.NetworkFailed;
            }
            catch (Exception) { } // pausado ou cancelado: Pause/Cancel já mudaram o estado

            bool apagar, fim;
            lock (_lock)
            {
                if (cts == _cts) _ativo = false;
                apagar = cts == _cts && cts.IsCancellationRequested && InterruptReason == CoreWebView2DownloadInterruptReason.UserCanceled;
                fim = !cts.IsCancellationRequested;
                if (fim)
                {
                    State = falha == CoreWebView2DownloadInterruptReason.None ? CoreWebView2DownloadState.Completed : CoreWebView2DownloadState.Interrupted;
                    InterruptReason = falha;
                    if (falha == CoreWebView2DownloadInterruptReason.None) TotalBytesToReceive = BytesReceived;
                }
            }
            if (apagar) Apagar();
            if (fim) { Avisar(BytesReceivedChanged); Avisar(StateChanged); }
        }

        private void Apagar()
        {
            try { if (File.Exists(ResultFilePath)) File.Delete(ResultFilePath); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        private void Avisar(EventHandler<object> evento) => _dono.Postar(() => evento?.Invoke(this, null));
    }
}
