/*
 * Shows a borderless, rounded window whose interface is an HTML page in a WebView2 control, and
 * runs an external engine executable to read YouTube video metadata and to download one video or a
 * queue of links. The page posts text commands to WebView_WebMessageReceived, some with
 * "|"-separated arguments, and C# answers by calling the page's JavaScript functions through
 * ExecuteScriptAsync. ExecutarExtracao runs the engine for metadata. ExecutarDownloadInterno runs
 * it for a download and passes its JSON progress lines to AtualizarProgresso and Finalizar. Queue
 * items chain through ProcessarProximoBatch and ProcessarMetadataBatch, and worker threads hand UI
 * work to SafeInvoke, which drops it once closing starts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing; // Necessário para ColorTranslator
using System.Diagnostics.Eventing.Reader;
using System.Security.AccessControl;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System.Threading.Tasks;
using MelteTec.Models;
using System.Security.Cryptography;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Linq;

namespace MelteTec
{
    /// <summary>
    /// The window has no system caption, so minimizing, closing and dragging all arrive as messages
    /// from the page's own title bar. Every visible element is part of the generated HTML, not a
    /// WinForms control.
    /// </summary>
    public class FrmYoutubeDownloader : Form
    {
        #region Variáveis e Estruturas

        // DllImports para arredondar
        [DllImport("Gdi32.dll")]
        private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);
        /// <summary>
        /// Frees the GDI region handle returned by CreateRoundRectRgn once the form's Region has
        /// been built from it.
        /// </summary>
        [DllImport("Gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// The DRAG_WINDOW handler uses these two together: it releases the mouse capture, then
        /// sends the message to the form's handle so the window follows the pressed mouse.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern void ReleaseCapture(); // Para mover a janela
        [DllImport("user32.dll")]
        private static extern void SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam); // Para mover a janela

        private static CoreWebView2Environment? _sharedEnv;
        /// <summary>
        /// Created in InitializeComponentManual before Load runs. ExecutarFechamentoSeguro disposes
        /// it and sets it to null, which is why several calls use webView?. Work wrapped in
        /// SafeInvoke no longer runs by then, because _isClosing is set first.
        /// </summary>
        private WebView2 webView = null!; // Componente web
        /// <summary>
        /// Path of the engine executable under Config.ComponentsPath. VerificarMotor offers to
        /// install it when the file is missing, and VerificarMotorUpdate compares its version.
        /// ExecutarExtracao and ExecutarDownloadInterno each start it with a fresh argument line.
        /// </summary>
        private string _wrapperPath = Path.Combine(Config.ComponentsPath, "KF_YtEngine.exe");
        /// <summary>
        /// Passed to the engine with --ffmpeg only when the file exists at the moment a download
        /// starts. Metadata reads never pass it.
        /// </summary>
        private string _ffmpegPath = Path.Combine(Config.ComponentsPath, "ffmpeg.exe");
        /// <summary>
        /// Name of a text file in the components folder. Its trimmed content is compared with the
        /// Version field returned by the server, and when the file is absent no update is offered.
        /// </summary>
        private const string VersionFile = "KF_YtEngine.version";

        /// <summary>
        /// The URL every engine call reads. Input from the page passes through LimparUrlYoutube
        /// first. In batch mode it is overwritten with each dequeued link just before that link's
        /// metadata is read.
        /// </summary>
        private string _currentUrl = "";
        /// <summary>
        /// Empty means no cookie file is in use. It is set to the temp yt_cookies.enc path when a
        /// retry with that file starts or a login produced it, and it is cleared when a retry with
        /// it failed. An empty value is what lets the login prompt appear.
        /// </summary>
        private string _cookiePath = "";
        /// <summary>
        /// Reset to false at the start of every metadata read and set once a read succeeded with
        /// cookies. ExecutarDownloadInterno adds --cookies only when this is true and both the path
        /// and the key are present, so the download follows the metadata read's use of cookies.
        /// </summary>
        private bool _cookieRequired = false;
        /// <summary>
        /// Reassigned at the start of every download from the saved setting, falling back to the
        /// user's Downloads folder. OPEN_FOLDER opens it and AtualizarProgresso scans it for .part
        /// files.
        /// </summary>
        private string _downloadFolder = "";

        // Controle de Batch Queue
        private Queue<string> _batchQueue = new Queue<string>();
        /// <summary>
        /// Only the download process is stored here. Metadata reads keep their process in a local
        /// variable, so CancelarTudo and closing kill a running download but not an info request.
        /// </summary>
        private Process? _process;
        /// <summary>
        /// Once true it is never reset. SafeInvoke, both output read loops, the queue step and the
        /// progress handlers check it, so their page updates and the next queue item stop once
        /// closing begins.
        /// </summary>
        private bool _isClosing = false; // Flag para impedir crash ao fechar
        private Stopwatch _stopwatch = new Stopwatch();
        /// <summary>
        /// Queue length when the batch began. Together with the remaining count it gives the
        /// 1-based position of the current item: 5 links with 4 left after a Dequeue give item 1 of
        /// 5.
        /// </summary>
        private int _totalBatchCount = 0;
        /// <summary>
        /// True from IniciarFilaBatch until the queue empties, the user cancels or the window
        /// closes. At the end of a download it decides whether the next item starts. It also
        /// suppresses the single-download error messages during a batch.
        /// </summary>
        private bool _isBatchMode = false;
        /// <summary>
        /// Metadata from the last successful read. ExecutarDownloadInterno looks up the chosen
        /// format id in its format list to learn the expected size and whether the stream has no
        /// audio.
        /// </summary>
        private YtInfo? _currentVideoInfo;
        /// <summary>
        /// Expected byte size of the chosen video format, taken from the metadata and set to 0 for
        /// audio. AtualizarProgresso uses it as the total only when a progress line carries no
        /// total.
        /// </summary>
        private long _totalBytesFromPython = 0;
        private long _currentBytesFromDisk = 0;

        /// <summary>
        /// Byte count and time of the last speed checkpoint in AtualizarProgresso. Speed is
        /// recomputed only once at least half a second has passed since _lastTime.
        /// </summary>
        private long _lastBytes = 0; // Total de bytes na checkpoint anterior
        private DateTime _lastTime = DateTime.Now;
        // String para guardar a chave de 32 bytes
        private string _cookieKey = "";
        /// <summary>
        /// Set by CancelarTudo and consumed by whichever end-of-download path sees it first: a
        /// "finished" event handled by Finalizar, or a non-zero exit code in
        /// ExecutarDownloadInterno. Either one calls finishBatch(false) on the page and clears the
        /// flag.
        /// </summary>
        private bool _batchQueueCancel = false;

        public System.ComponentModel.IContainer? components = null;

        #endregion

        #region Construtor e Setup

        /// <summary>
        /// All parameters are optional. The URL is normalized at once, while the cookie path and
        /// key are stored as given; an empty key is filled later from KeyStore.LoadKey. No engine
        /// call happens here: the first metadata read waits for the page to post READY after Load
        /// has navigated to it.
        /// </summary>
        public FrmYoutubeDownloader(string url = "", string cookiePath = "", string cookieKey = "")
        {
            // Inicialização manual do form (sem depender tanto do Designer para garantir o estilo)
            _currentUrl = LimparUrlYoutube(url);
            _cookiePath = cookiePath;
            _cookieKey = cookieKey;

            // Any exception while reading the icon resource is swallowed, and the form keeps its
            // default icon.
            try
            {
                // Define o ícone usando o recurso gerado pelo Designer
                this.Icon = Properties.Resources.logo_zalritia_16x16;
            }
            catch
            {
                // Falha silenciosa se o ícone não existir (para não quebrar o app)
            }

            this.Text = "KF YouTube Downloader";
            this.Size = new Size(800, 850);
            this.StartPosition = FormStartPosition.CenterScreen;
            // With no system border the page supplies the title bar, so the DRAG_WINDOW,
            // MINIMIZE_WINDOW and CLOSE_WINDOW messages replace the native caption buttons.
            this.FormBorderStyle = FormBorderStyle.None; // Remove borda Windows
            this.BackColor = ColorTranslator.FromHtml("#181E36");

            // Arredonda os cantos da janela (Region)
            // 25 é o raio do arredondamento
            IntPtr hRgn = CreateRoundRectRgn(0, 0, Width, Height, 25, 25);
            // The region is built from Width and Height as they stand after the Size assignment,
            // 800 by 850, with 25-pixel corner ellipses. Nothing in this class rebuilds it
            // afterwards.
            this.Region = System.Drawing.Region.FromHrgn(hRgn); // FromHrgn copia a região: a original é liberada
            DeleteObject(hRgn);

            // Must run before Load, because FrmYoutubeDownloader_Load awaits
            // EnsureCoreWebView2Async on the control created here.
            InitializeComponentManual();

            // Runs on every close path, including the Close issued by ExecutarFechamentoSeguro.
            // _isClosing is set before the kill so the download read loop and SafeInvoke stop.
            // Killing the engine ends its output, so a ReadLine blocked on a worker thread
            // returns. Errors from HasExited or Kill are ignored, and the process is disposed and
            // the field cleared either way.
            this.FormClosing += delegate
            {
                _isClosing = true; // Sinaliza para não tentar atualizar a UI ou ler mais linhas
                if (_process != null)
                {
                    try
                    {
                        // Mata o processo para destravar o ReadLine()
                        if (!_process.HasExited)
                            _process.Kill();
                    }
                    catch { }
                    finally
                    {
                        _process.Dispose();
                        _process = null;
                    }
                }
            };

            // Attached last. The handler initializes WebView2 and loads the page when the form
            // loads.
            this.Load += FrmYoutubeDownloader_Load;
        }

        /// <summary>
        /// The control fills the client area inside the rounded region. Its default background is
        /// the form's color, so the area shown before the page paints matches the window.
        /// </summary>
        private void InitializeComponentManual()
        {
            // Configuração visual do WebView
            webView = new() { Dock = DockStyle.Fill, DefaultBackgroundColor = ColorTranslator.FromHtml("#181E36") };
            this.Controls.Add(webView);
        }

        /// <summary>
        /// Async void event handler. It awaits the shared environment from KFWebViewManager,
        /// initializes the control with it and turns off dev tools, default context menus, the
        /// status bar, zoom control and built-in error pages. It subscribes to page messages and
        /// only then navigates, so the READY message posted by window.onload finds the handler
        /// attached. The engine update check then starts without being awaited.
        /// </summary>
        private async void FrmYoutubeDownloader_Load(object sender, EventArgs e)
        {
            var env = await KFWebViewManager.GetEnvironmentAsync();

            try
            {
                await webView.EnsureCoreWebView2Async(env);
                // DESABILITA O F12 (DevTools)
                webView.CoreWebView2.Settings.AreDevToolsEnabled = false;

                // DESABILITA o menu de contexto (clique direito) nativo (opcional, mas recomendado)
                webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;

                // DESABILITA barra de status e outros controles de depuração
                webView.CoreWebView2.Settings.IsStatusBarEnabled = false;
                webView.CoreWebView2.Settings.IsZoomControlEnabled = false;
                webView.CoreWebView2.Settings.IsBuiltInErrorPageEnabled = false; // Opcional: remove erros do Edge
                                                                                  // Ouve mensagens do HTML (JS -> C#)
                webView.WebMessageReceived += WebView_WebMessageReceived;

                // Carrega a interface HTML
                webView.NavigateToString(ObterHtmlInterface());

                // Inicia verificação do motor
                VerificarMotorUpdate();
            }
            catch (Exception ex)
            {
                // A failure anywhere in initialization, settings or navigation is reported with
                // its message, and the form stays open with an empty control.
                MessageBox.Show("Error WebView: " + ex.Message);
            }
        }

        #endregion

        #region Comunicação JS <-> C#

        /// <summary>
        /// WebView2 raises this event on the UI thread, so the handler may touch controls and run
        /// scripts directly. Messages are plain strings. Window controls and CANCEL return early,
        /// the rest are matched exactly or by prefix, and any other text is ignored.
        /// </summary>
        private void WebView_WebMessageReceived(object? sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            string msg = e.TryGetWebMessageAsString();

            // Controles de Janela
            if (msg == "CLOSE_WINDOW")
            {
                // Closing goes through ExecutarFechamentoSeguro rather than Close. That way the
                // WebView is hidden at once and disposed later from a timer tick, after this
                // handler, raised by that same WebView, has returned.
                ExecutarFechamentoSeguro();
                return;
            }
            else if (msg == "MINIMIZE_WINDOW")
            {
                this.WindowState = FormWindowState.Minimized;
                return;
            }
            else if (msg == "DRAG_WINDOW")
            {
                ReleaseCapture();
                SendMessage(this.Handle, 0xA1, 0x2, 0);
                return;
            }

            // Ações de Download
            if (msg == "CANCEL")
            {
                // Sent by the page after the user confirms stopping the queue. CancelarTudo kills
                // the running download and empties the queue.
                CancelarTudo();
                return;
            }

            // window.onload posts READY once the page exists. A metadata read starts only when the
            // constructor received a URL, so opening the window without one just shows the empty
            // form.
            if (msg == "READY")
            {
                if (!string.IsNullOrEmpty(_currentUrl))
                    ObterInformacoesSingle();
            }
            else if (msg.StartsWith("GET_INFO_SINGLE|"))
            {
                string url = msg.Split('|')[1];
                _currentUrl = LimparUrlYoutube(url);
                if (!string.IsNullOrEmpty(_currentUrl))
                    ObterInformacoesSingle();
            }
            else if (msg.StartsWith("START_DOWNLOAD_SINGLE|"))
            {
                // The parts are the command, the mode ("video" or "audio"), the format id or audio
                // format, and the merge checkbox as "true" or "false", for example
                // "START_DOWNLOAD_SINGLE|video|f1|false". When the fourth part is absent, merging
                // defaults to true.
                var parts = msg.Split('|');
                // Formato esperado: START_DOWNLOAD_SINGLE | TIPO_MODO | ID | UNIR_AUDIO

                var isMerge = parts.Length > 3 ? bool.Parse(parts[3]) : true;
                IniciarDownloadSingle(parts[1], parts[2], isMerge);
            }
            else if (msg.StartsWith("START_BATCH|"))
            {
                // Substring(12) drops exactly the 12 characters of "START_BATCH|", so any "|"
                // inside the link list survives. The returned Task is discarded, and the method
                // runs on the UI thread up to its first await.
                var urls = msg.Substring(12);
                _ = IniciarFilaBatch(urls);
            }
            else if (msg == "OPEN_FOLDER")
            {
                // Before any download has run the field is still empty, so the user's Downloads
                // folder is opened. Afterwards it is the folder the last download used.
                if (string.IsNullOrEmpty(_downloadFolder))
                    _downloadFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");

                try { Process.Start("explorer.exe", _downloadFolder); } catch { }
            }
            //--- Clipboards ---
            else if (msg == "PASTE_URL")
            {
                // Clipboard access needs the STA UI thread. This handler already runs there, so
                // Invoke runs the delegate synchronously and clipText is filled before the check
                // below. A clipboard exception leaves it empty.
                string clipText = "";
                this.Invoke(new MethodInvoker(() =>
                {
                    try { clipText = Clipboard.GetText(); } catch { }
                }));
                if (!string.IsNullOrEmpty(clipText))
                {
                    // A recognized YouTube link is replaced by its canonical form. Any other text
                    // is inserted trimmed, as it is.
                    string url = LimparUrlYoutube(clipText.Trim());
                    // Escapes the text for a single-quoted JavaScript string. Backslashes are
                    // doubled first so the ones added before apostrophes are not doubled again.
                    // Line breaks are dropped because the input holds one line. For example, it's
                    // becomes it\'s.
                    string safeUrl = (!string.IsNullOrEmpty(url) ? url : clipText.Trim())
                        .Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "").Replace("\n", "");
                    webView?.ExecuteScriptAsync("document.getElementById('urlInput').value = '" + safeUrl + "';");
                }
            }
            else if (msg == "PASTE_BATCH")
            {
                // Same clipboard pattern as PASTE_URL, but the text is not normalized, because it
                // may hold many links.
                string clipText = "";
                this.Invoke(new MethodInvoker(() =>
                {
                    try { clipText = Clipboard.GetText(); } catch { }
                }));
                if (!string.IsNullOrEmpty(clipText))
                {
                    // Line breaks become \n escapes instead of being dropped, so each link stays
                    // on its own line. "\r\n" is replaced first so a Windows break turns into one
                    // newline, not two. For example, "a\r\nb" reaches the textarea as two lines, a
                    // and b.
                    string safe = clipText.Replace("\\", "\\\\").Replace("'", "\\'")
                        .Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
                    // A newline is added before the pasted text only when the textarea already has
                    // text that does not end in one, so pasted links start on a fresh line.
                    webView?.ExecuteScriptAsync(
                        "var ta = document.getElementById('txtBatchLinks');" +
                        "if (ta.value && !ta.value.endsWith('\\n')) ta.value += '\\n';" +
                        "ta.value += '" + safe + "';");
                }
            }
            //--- End Clipboards ---
        }

        #endregion

        #region Lógica de Negócios Detalhada

        /// <summary>
        /// Hides the page at once, sets _isClosing so SafeInvoke, the read loops and the queue
        /// steps stop, and clears batch mode so a finishing download does not dequeue. The teardown
        /// runs from a WinForms timer tick on the UI thread after 100 ms: kill the engine, dispose
        /// the WebView, then Close, which raises FormClosing, and Dispose. Each step has its own
        /// catch, so a failure in one does not skip the next.
        /// </summary>
        private void ExecutarFechamentoSeguro()
        {
            // 1. Esconde interface imediatamente
            if (webView != null) webView.Visible = false;

            _isClosing = true;
            _isBatchMode = false;

            // 2. Cria um timer rápido (100ms) para separar o fuzilamento do processo
            var timerMatador = new Timer();
            // The tick stops and disposes the timer first, so the teardown body runs only once.
            timerMatador.Interval = 100; // 100ms apenas
            timerMatador.Tick += (s, e) =>
            {
                timerMatador.Stop();
                timerMatador.Dispose();

                // 3. Assassina o processo Python
                try
                {
                    if (_process != null && !_process.HasExited)
                        _process.Kill();
                }
                catch { }

                // 4. Limpa a memória do WebView antes do Form morrer
                try
                {
                    if (webView != null)
                    {
                        // Disposed before Close and set to null, so later webView? calls from
                        // handlers still queued do nothing.
                        webView.Dispose();
                        webView = null;
                    }
                }
                catch { }

                // 5. Fecha a janela
                try
                {
                    this.Close();
                    this.Dispose(); // Garante a destruição dos recursos
                }
                catch { }
            };
            timerMatador.Start();
        }

        /// <summary>
        /// Returns without running the action when closing has begun, the form is disposed or its
        /// handle does not exist yet. Otherwise Control.Invoke runs the action on the UI thread and
        /// blocks the calling thread until it finishes, which keeps forwarded progress lines in
        /// order. Any exception, including one thrown by the action itself, is swallowed.
        /// </summary>
        private void SafeInvoke(Action action)
        {
            // *** PROTEÇÃO CRÍTICA ***
            // Se a janela estiver fechando ou já fechada, aborta tudo.
            if (_isClosing || this.IsDisposed || !this.IsHandleCreated)
                return;

            try
            {
                this.Invoke(action);
            }
            catch { /* Ignora erros de marshalling durante o fechamento */ }
        }

        /// <summary>
        /// Runs on the UI thread from the CANCEL message. The kill goes to a thread-pool task, so
        /// the message box below is not held up by it. Queue and batch mode are cleared before the
        /// engine dies, so when ExecutarDownloadInterno sees the output end it does not start
        /// another item. The _batchQueueCancel flag then lets that end path or Finalizar close the
        /// batch on the page.
        /// </summary>
        private void CancelarTudo()
        {
            _stopwatch.Stop();
            Task.Run(() =>
            {
                if (_process != null && !_process.HasExited)
                {
                    try { _process.Kill(); } catch { }
                }
            });

            _batchQueue.Clear();
            _isBatchMode = false;
            _batchQueueCancel = true;
            MessageBox.Show(
            Properties.Resources.Msg_A_fila_foi_cancelada_pelo_usuário ?? "",
            Properties.Resources.Title_Cancelado,
            MessageBoxButtons.OK,
            MessageBoxIcon.Information);
        }

        /// <summary>
        /// Reads metadata for _currentUrl and renders it. The order is: FFmpeg check, engine check,
        /// loading overlay, key fallback. Then, on a worker thread, come a plain read, a retry with
        /// an existing temp cookie file and, for errors that look like a login block, a login
        /// window whose cookie file is polled for. The final result is shown on the UI thread,
        /// either as the format list or as an error.
        /// </summary>
        private async void ObterInformacoesSingle()
        {
            // VERIFICA ANTES DE TUDO
            if (!Tools.VerificarEInstalarFFmpeg()) return;

            // Garante motor
            if (!await VerificarMotor()) return;

            webView.ExecuteScriptAsync("showLoading('" + Properties.Resources.Msg_ConectandoYouTube + "...');");
            _cookieRequired = false;

            // A key given to the constructor wins. The stored key is used only when none was
            // given.
            string savedKey = KeyStore.LoadKey();
            if (string.IsNullOrEmpty(_cookieKey) && !string.IsNullOrEmpty(savedKey)) _cookieKey = savedKey;

            // Task.Run unwraps the async lambda, so this await lasts until the whole lambda, login
            // polling included, has finished.
            await Task.Run(async () =>
            {
                if (_isClosing) return;
                var res = ExecutarExtracao(false);
                FrmNavegadorWeb? janelaLogin = null;
                bool usuarioAceitou = false;
                // The login flow below treats a non-empty file at this temp path as the cookie
                // result, and the retries pass this path to the engine.
                string folderCookie = Path.Combine(Path.GetTempPath());
                string caminhoEsperadoCookie = Path.Combine(folderCookie, "yt_cookies.enc");

                // tenta usar cookie, se existir.
                if (File.Exists(caminhoEsperadoCookie) && !res.Sucesso)
                {
                    // Runs only when the plain read failed and a cookie file is already present.
                    // If the retry fails too, the file is deleted and _cookiePath cleared, which
                    // lets the login branch below run on the same attempt.
                    SafeInvoke(() => webView.ExecuteScriptAsync("updateStatus('" + Properties.Resources.Msg_DetectadoBloqueioTentandoCookies + "...');"));
                    _cookiePath = caminhoEsperadoCookie;
                    res = ExecutarExtracao(true);

                    if (!res.Sucesso)
                    {
                        _cookiePath = "";
                        if (File.Exists(caminhoEsperadoCookie))
                            File.Delete(caminhoEsperadoCookie);
                    }
                    _cookieRequired = true;
                }

                // Se der erro de Login, abre o navegador e espera
                // Só entra aqui se NÃO foi sucesso
                if (!res.Sucesso)
                {
                    // Matching is by lowercase substring, so "age" also matches inside longer
                    // words such as "page". Login is offered only when no cookie path is in use.
                    string erroLower = res.Erro.ToLower();
                    if ((erroLower.Contains("sign in") || erroLower.Contains("bot") || erroLower.Contains("age") || erroLower.Contains("private") || erroLower.Contains("cookies") || erroLower.Contains("erro") || erroLower.Contains("falha na extração.")) && string.IsNullOrEmpty(_cookiePath))
                    {
                        if (string.IsNullOrEmpty(_cookiePath))
                        {
                            SafeInvoke(() => webView.ExecuteScriptAsync("updateStatus('" + Properties.Resources.Msg_DetectadoBloqueioTentandoCookies + "...');"));
                            res = ExecutarExtracao(true);

                            if (res.Sucesso)
                            {
                                _cookieRequired = true;
                                // SUCESSO! Sai do IF e deixa o fluxo natural continuar abaixo (Exibir Vídeo)
                            }
                            else
                            {
                                // Se realmente falhou, pede o login manual
                                this.Invoke(new Action(() =>
                                {
                                    // Runs through Invoke because the prompt and the new window
                                    // must be created on the UI thread, while this code runs on a
                                    // worker thread. An old cookie file is deleted before the
                                    // window opens, so the poll below only sees a file written
                                    // afterwards.
                                    if (MsgBox.Ask(this, Properties.Resources.Msg_YouTubeSolicitouLogin ?? ""))
                                    {
                                        usuarioAceitou = true;
                                        if (File.Exists(caminhoEsperadoCookie))
                                            File.Delete(caminhoEsperadoCookie);

                                        // Shown modeless so this worker can keep polling while the
                                        // user logs in.
                                        janelaLogin = new FrmNavegadorWeb(_currentUrl, FrmNavegadorWeb.ModoGerarCookie);
                                        janelaLogin.Show();
                                    }
                                }));

                                if (usuarioAceitou && janelaLogin != null)
                                {
                                    SafeInvoke(() => webView.ExecuteScriptAsync("showLoading('" + Properties.Resources.Msg_AguardandoLoginUsuário + "...');"));

                                    bool cookieGerado = false;
                                    bool janelaAberta = true;

                                    // Every 1.5 s, a non-empty cookie file ends the wait, and the
                                    // login window's state is read on the UI thread. The loop also
                                    // ends when that window is closed or disposed, or when the
                                    // form starts closing. If Invoke throws, the window is treated
                                    // as closed.
                                    while (janelaAberta && !cookieGerado && !_isClosing)
                                    {
                                        await Task.Delay(1500);

                                        if (File.Exists(caminhoEsperadoCookie) && new FileInfo(caminhoEsperadoCookie).Length > 0)
                                            cookieGerado = true;

                                        try
                                        {
                                            this.Invoke(new Action(() =>
                                            {
                                                janelaAberta = !janelaLogin.IsDisposed && janelaLogin.Visible;
                                            }));
                                        }
                                        catch { janelaAberta = false; }
                                    }

                                    // Once a cookie exists, the path is kept and the login window
                                    // is closed on the UI thread. After a 3 s wait the read is
                                    // retried with cookies, and _cookieRequired is set only if
                                    // that retry succeeds.
                                    if (cookieGerado)
                                    {
                                        _cookiePath = caminhoEsperadoCookie;
                                        SafeInvoke(() => webView.ExecuteScriptAsync("updateStatus('" + Properties.Resources.Msg_CookiesDetectadosRetomando + "...');"));

                                        this.Invoke(new Action(() =>
                                        {
                                            try { if (!janelaLogin.IsDisposed) janelaLogin.Close(); } catch { }
                                        }));

                                        await Task.Delay(3000);
                                        res = ExecutarExtracao(true);

                                        if (res.Sucesso) _cookieRequired = true;
                                    }
                                    else
                                    {
                                        // The window closed without a cookie: the error is shown
                                        // and the method returns before the result block, so
                                        // _currentVideoInfo keeps its previous value.
                                        string msgErro = Properties.Resources.Msg_LoginCanceladoUsuarioCookiesNaoGerados ?? "";
                                        SafeInvoke(() => webView.ExecuteScriptAsync("showError('" + msgErro + "');"));
                                        return;
                                    }
                                }
                                else
                                {
                                    // Login declined: an error is shown and the method returns
                                    // without a result.
                                    SafeInvoke(() => webView.ExecuteScriptAsync("showError('" + Properties.Resources.Msg_LoginNecessarioRecusado + "'); blockBtnStartBatch();"));
                                    return;
                                }
                            }
                        }
                    }
                }

                // Exibe resultado (Tudo isso roda na Thread Principal via Invoke)
                SafeInvoke(() =>
                {
                    // Runs on the UI thread, since ExecuteScriptAsync must be called there.
                    if (res.Sucesso)
                    {
                        _currentVideoInfo = res.Info;
                        ProcessarFormatosParaUI(_currentVideoInfo);
                    }
                    else
                    {
                        // Apostrophes are removed and newlines turned into spaces so the text fits
                        // inside the single-quoted script argument.
                        string erro = res.Erro.Replace("'", "").Replace("\n", " ");
                        webView.ExecuteScriptAsync("showError('" + erro + "');");
                    }
                });
            });
        }

        /// <summary>
        /// Sorts formats by height, then size, both descending, and drops entries whose res is "x"
        /// or whose ext is "mhtml". It writes display_text and is_video_only onto the same objects
        /// held in the metadata. The list and a header of title, duration and thumbnail are
        /// serialized to JSON and passed as object literals to the page's renderVideoData, which
        /// builds the quality combo from id, display_text and is_video_only.
        /// </summary>
        private void ProcessarFormatosParaUI(YtInfo info)
        {
            // Filtra os formatos e envia a lista para o JS

            var listaFinal = new List<YtFormat>();

            // Ordena por resolução (melhor qualidade primeiro)
            foreach (var f in info.formats.OrderByDescending(f => f.height).ThenByDescending(f => f.size).ToList())
            {
                if (f.res == "x" || f.ext == "mhtml") continue;

                // A size of 0 or less is shown as "N/A" instead of a formatted size.
                string sizeStr = f.size > 0 ? Tools.SizeSuffix(f.size) : "N/A";
                string typeStr = f.type == "video_only" ? Properties.Resources.Msg_AltaQualidadeSemAudioOriginal ?? "" : Properties.Resources.Msg_NormalVideoAudio ?? "";

                // For res "1920x1080" and ext "mp4", the text reads "1920x1080 [mp4] - <size> -
                // <type label>". The label tells video-only formats apart from combined ones.
                f.display_text = $"{f.res} [{f.ext}] - {sizeStr} - {typeStr}";
                f.is_video_only = (f.type == "video_only");
                listaFinal.Add(f);
            }

            // JSON text is a valid JavaScript literal, so both values are inserted into the script
            // without quoting.
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(listaFinal);

            // Prepara dados do vídeo para atualizar o header
            var dataHeader = Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                title = info.title,
                duration = info.duration,
                thumb = info.thumb
            });

            webView.ExecuteScriptAsync($"renderVideoData({dataHeader}, {json});");
        }

        // Lógica de Batch (Fila)
        private async Task IniciarFilaBatch(string rawUrls)
        {
            // VERIFICA ANTES DE TUDO
            if (!Tools.VerificarEInstalarFFmpeg()) return;

            // The FFmpeg and engine checks come before the queue is rebuilt. If either fails, the
            // method returns with the old queue untouched.
            if (!await VerificarMotor()) return;
            _batchQueue.Clear();
            // Splitting on both '\r' and '\n' with RemoveEmptyEntries keeps Windows line breaks
            // from producing empty items.
            var urls = rawUrls.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var u in urls)
            {
                var cleanUrl = LimparUrlYoutube(u.Trim());
                if (!string.IsNullOrEmpty(cleanUrl) && cleanUrl.StartsWith("http")) _batchQueue.Enqueue(cleanUrl);
            }

            if (_batchQueue.Count == 0)
            {
                // With no usable link, the page gets an alert and its reset call, and batch mode
                // is never switched on.
                webView.ExecuteScriptAsync("alert('" + Properties.Resources.Msg_NenhumLinkValidoEncontrado + "'); resetUI();"); return;
            }

            // The total is fixed here, before the first Dequeue, so positions count from 1.
            _totalBatchCount = _batchQueue.Count;
            _isBatchMode = true;

            ProcessarProximoBatch();
        }

        /// <summary>
        /// Starts the next queue item, or ends the batch when the queue is empty. It runs on the UI
        /// thread, either from IniciarFilaBatch or through SafeInvoke at the end of each item. The
        /// item's metadata read starts after a one-second delay.
        /// </summary>
        private void ProcessarProximoBatch()
        {
            if (_isClosing) return;

            // An empty queue ends the batch with finishBatch(true), whether or not every item
            // succeeded.
            if (_batchQueue.Count == 0)
            {
                _isBatchMode = false;
                webView.ExecuteScriptAsync("finishBatch(true);");
                return;
            }

            string url = _batchQueue.Dequeue();
            // With 3 links, the first Dequeue leaves 2, giving position 1; the third leaves 0,
            // giving position 3.
            int current = _totalBatchCount - _batchQueue.Count;

            // The first item sends no prefix. Later items pass a completed-and-waiting text that
            // the page's updateBatchStatus puts before "[cur/tot]", for example "<text> [2/3]
            // <analysing>...".
            if (current <= 1)
            {
                // Primeira execução: sem controle de reset
                webView.ExecuteScriptAsync($"updateBatchStatus({current}, {_totalBatchCount}, '{Properties.Resources.Msg_Analisando}...');");
            }
            else if (current > 1)
            {
                // Próximos itens: manda o texto de reset
                webView.ExecuteScriptAsync($"updateBatchStatus({current}, {_totalBatchCount}, '{Properties.Resources.Msg_Analisando}...', '{Properties.Resources.Msg_ConcluidoAguardandoProximo} ');");
            }

            // ContinueWith runs on a thread-pool thread, hence SafeInvoke. _currentUrl changes
            // only when the delayed step runs, so the status already shows the new position during
            // that second.
            Task.Delay(1000).ContinueWith(t =>
            {
                SafeInvoke(() =>
                {
                    _currentUrl = url;
                    ProcessarMetadataBatch();
                });
            });
        }

        /// <summary>
        /// Batch version of the metadata read. Unlike ObterInformacoesSingle, it has no FFmpeg,
        /// engine or overlay step and no retry without a cookie file. It clears a stale cookie path
        /// when no file exists, and declining or abandoning login moves on to the next item instead
        /// of stopping. On success the item is shown and downloaded with the best-format fallback;
        /// on failure the queue continues after 1.5 s.
        /// </summary>
        private async void ProcessarMetadataBatch()
        {
            // Reset for every item, so each download's use of cookies depends only on its own
            // metadata read.
            _cookieRequired = false;

            await Task.Run(async () =>
            {
                if (_isClosing) return; // Verifica antes de começar
                var res = ExecutarExtracao(false);
                string folderCookie = Path.Combine(Path.GetTempPath());
                string caminhoEsperadoCookie = Path.Combine(folderCookie, "yt_cookies.enc");

                // tenta usar cookie, se existir.
                if (File.Exists(caminhoEsperadoCookie) && !res.Sucesso)
                {
                    SafeInvoke(() => webView.ExecuteScriptAsync("updateStatus('" + Properties.Resources.Msg_DetectadoBloqueioTentandoCookies + "...');"));
                    _cookiePath = caminhoEsperadoCookie;
                    res = ExecutarExtracao(true);

                    if (!res.Sucesso)
                    {
                        _cookiePath = "";
                        if (File.Exists(caminhoEsperadoCookie))
                            File.Delete(caminhoEsperadoCookie);
                    }
                }
                else if (!File.Exists(caminhoEsperadoCookie))
                {
                    // No cookie file exists, so any path left from a previous item is cleared and
                    // the login check below can apply.
                    _cookiePath = "";
                }

                FrmNavegadorWeb? janelaLogin = null;
                bool usuarioAceitou = false;

                // Login is offered only when the read failed and no cookie path is in use. That
                // includes the case where a cookie retry just failed and cleared the path.
                if (!res.Sucesso && string.IsNullOrEmpty(_cookiePath))
                {
                    string erroLower = res.Erro.ToLower();
                    if ((erroLower.Contains("sign in") || erroLower.Contains("bot") || erroLower.Contains("age") || erroLower.Contains("private") || erroLower.Contains("cookies") || erroLower.Contains("erro") || erroLower.Contains("falha na extração.")) && string.IsNullOrEmpty(_cookiePath))
                    {
                        if (string.IsNullOrEmpty(_cookiePath))
                        {
                            // Se realmente falhou, pede o login manual
                            this.Invoke(new Action(() =>
                            {
                                // The prompt and login window are created on the UI thread through
                                // Invoke, as in the single-video flow. This worker waits until the
                                // prompt is answered.
                                if (MsgBox.Ask(this, Properties.Resources.Msg_YouTubeSolicitouLogin))
                                {
                                    usuarioAceitou = true;
                                    if (File.Exists(caminhoEsperadoCookie))
                                        File.Delete(caminhoEsperadoCookie);

                                    janelaLogin = new FrmNavegadorWeb(_currentUrl, FrmNavegadorWeb.ModoGerarCookie);
                                    janelaLogin.Show();
                                }
                            }));

                            if (usuarioAceitou && janelaLogin != null)
                            {
                                SafeInvoke(() => webView.ExecuteScriptAsync("showLoading('" + Properties.Resources.Msg_AguardandoLoginUsuário + "...');"));

                                bool cookieGerado = false;
                                bool janelaAberta = true;

                                // Same polling rule as the single-video flow: 1.5 s steps, ended
                                // by a non-empty cookie file, a closed login window or the form
                                // closing.
                                while (janelaAberta && !cookieGerado && !_isClosing)
                                {
                                    await Task.Delay(1500);

                                    if (File.Exists(caminhoEsperadoCookie) && new FileInfo(caminhoEsperadoCookie).Length > 0)
                                        cookieGerado = true;

                                    try
                                    {
                                        this.Invoke(new Action(() =>
                                        {
                                            janelaAberta = !janelaLogin.IsDisposed && janelaLogin.Visible;
                                        }));
                                    }
                                    catch { janelaAberta = false; }
                                }

                                if (cookieGerado)
                                {
                                    _cookiePath = caminhoEsperadoCookie;
                                    SafeInvoke(() => webView.ExecuteScriptAsync("updateStatus('" + Properties.Resources.Msg_CookiesDetectadosRetomando + "...');"));

                                    this.Invoke(new Action(() =>
                                    {
                                        try { if (!janelaLogin.IsDisposed) janelaLogin.Close(); } catch { }
                                    }));

                                    await Task.Delay(3000);
                                    res = ExecutarExtracao(true);

                                    if (res.Sucesso) _cookieRequired = true;
                                }
                                else
                                {
                                    string msgErro = Properties.Resources.Msg_LoginCanceladoUsuarioCookiesNaoGerados ?? "";
                                    SafeInvoke(() => webView.ExecuteScriptAsync("showError('" + msgErro + "');"));
                                    // The failed item is dropped and the queue moves on, while the
                                    // error overlay stays on the page.
                                    SafeInvoke(() => ProcessarProximoBatch()); // o lote segue com o próximo item
                                    return;
                                }
                            }
                            else
                            {
                                SafeInvoke(() => webView.ExecuteScriptAsync("showError('" + Properties.Resources.Msg_LoginNecessarioRecusado + "'); blockBtnStartBatch();"));
                                // Declining login skips only this item; the next one may prompt
                                // again.
                                SafeInvoke(() => ProcessarProximoBatch()); // o lote segue com o próximo item
                                return;
                            }
                        }
                    }
                }

                SafeInvoke(() =>
                {
                    if (res.Sucesso)
                    {
                        _currentVideoInfo = res.Info;

                        // Se o vídeo usou cookies, o download também precisa usá-los
                        if (_cookiePath != "") _cookieRequired = true;

                        // res.Info is non-null here, because ExecutarExtracao sets Sucesso only
                        // after Info deserialized to a non-null object.
                        var dataHeader = Newtonsoft.Json.JsonConvert.SerializeObject(new { title = res.Info!.title, duration = res.Info.duration, thumb = res.Info.thumb });
                        // The download that follows passes a null format id, so
                        // ExecutarDownloadInterno asks for the best video plus best audio in mp4.
                        // Because _isBatchMode is still set, the end of that download calls
                        // ProcessarProximoBatch.
                        webView.ExecuteScriptAsync($"updateCurrentBatchInfo({dataHeader});");

                        // Chama o download interno (que envia o yt_cookies.enc quando necessário)
                        ExecutarDownloadInterno("video", null, true);
                    }
                    else
                    {
                        webView.ExecuteScriptAsync("updateStatus('" + Properties.Resources.Msg_FalhaLerVideoPulando + "...');");
                        // The delay runs off the UI thread and returns through SafeInvoke, so a
                        // close in the meantime stops the queue.
                        Task.Delay(1500).ContinueWith(t => SafeInvoke(() => ProcessarProximoBatch()));
                    }
                });
            });
        }

        /// <summary>
        /// Clears batch mode first so the end of this download does not dequeue anything. tipo is
        /// "video" or "audio", and the id comes from the page's visible combo.
        /// </summary>
        private void IniciarDownloadSingle(string tipo, string? idSelecionado, bool unirAudio)
        {
            _isBatchMode = false;
            ExecutarDownloadInterno(tipo, idSelecionado, unirAudio);
        }

        /// <summary>
        /// Async void. Argument building runs on the calling UI thread. The engine then runs on a
        /// thread-pool task, and its JSON lines are forwarded one by one through SafeInvoke. At the
        /// end, batch mode moves to the next item. Otherwise an "ERROR:" text from stderr is shown,
        /// and a cancelled queue whose engine exited with a non-zero code is closed on the page.
        /// </summary>
        private async void ExecutarDownloadInterno(string tipo, string? idSelecionado, bool unirAudio)
        {
            // --- RECUPERA A CHAVE SEGURA ---
            string savedKey = KeyStore.LoadKey();

            // Se o _cookieKey estiver vazio (processo de backup), tentamos pegar da outra fonte (Registry ou Safe Store).
            if (string.IsNullOrEmpty(_cookieKey) && !string.IsNullOrEmpty(savedKey))
                _cookieKey = savedKey;
            // -------------------------------
            // Pasta Downloads padrão
            _downloadFolder = Properties.Settings.Default.SaveFolder;
            // An empty saved setting falls back to the user's Downloads folder. The result is kept
            // in the field for OPEN_FOLDER and the .part scan.
            if (string.IsNullOrEmpty(_downloadFolder))
                _downloadFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");

            string args = $"--url \"{ArgSeguro(_currentUrl)}\" --action download --path \"{ArgSeguro(_downloadFolder)}\"";

            // --- LÓGICA DE SELEÇÃO ---
            if (tipo == "video")
            {
                // A null or empty id, as sent by the batch flow, asks for the best video plus best
                // audio, falling back to the best single file, in mp4.
                if (string.IsNullOrEmpty(idSelecionado))
                {
                    // Fallback para Shorts/Vídeos sem dados de formato
                    args += " --format_id \"bestvideo+bestaudio/best\" --video_format mp4";
                }
                else
                {
                    // Recupera informações do formato para saber se é video_only
                    var fmt = _currentVideoInfo!.formats.FirstOrDefault(f => f.id == idSelecionado);
                    // The id comes from the combo rendered from _currentVideoInfo, so the metadata
                    // is expected to exist. If the id is not found, _totalBytesFromPython keeps
                    // whatever value it had.
                    if (fmt != null) _totalBytesFromPython = fmt.size;

                    string finalFormatId = idSelecionado;

                    // Merging applies only to video-only formats. With the checkbox on, id "f1"
                    // becomes "f1+bestaudio/best" in mp4; with it off, the stream is downloaded
                    // alone. Combined formats ignore the checkbox and use the id as it is.
                    if (fmt != null && fmt.type == "video_only")
                    {
                        // Se o checkbox "Unir Áudio" está marcado
                        if (unirAudio)
                        {
                            finalFormatId += "+bestaudio/best";
                            args += $" --format_id \"{ArgSeguro(finalFormatId)}\" --video_format mp4";
                        }
                        else
                        {
                            args += $" --format_id \"{ArgSeguro(finalFormatId)}\"";
                        }
                    }
                    else
                    {
                        // Formato Combinado (Já tem som)
                        args += $" --format_id \"{ArgSeguro(finalFormatId)}\"";
                    }
                }
            }
            else // audio
            {
                // For audio the id is "mp3", "m4a" or "wav" from the page's fixed list. The
                // metadata total is cleared, so the percentage depends on the engine's own total
                // or stays 0.
                args += $" --audio_format \"{ArgSeguro(idSelecionado)}\"";
                _totalBytesFromPython = 0;
            }

            // Cookies (caminho e chave) e Ffmpeg
            if (_cookieRequired && !string.IsNullOrEmpty(_cookiePath) && File.Exists(_cookiePath)
                && !string.IsNullOrEmpty(_cookieKey))
            {
                // Cookies go to the engine only when four conditions hold: the metadata read
                // needed them, the path is set, the file still exists and a key is available. Path
                // and key are always passed together.
                args += $" --cookies \"{ArgSeguro(_cookiePath)}\" --key \"{ArgSeguro(_cookieKey)}\"";
            }

            // FFmpeg is passed only when its file exists; otherwise the engine runs without that
            // argument.
            if (File.Exists(_ffmpegPath)) args += $" --ffmpeg \"{_ffmpegPath}\"";

            _currentBytesFromDisk = 0;
            _stopwatch.Restart();

            // Inicia processo em thread separada
            await Task.Run(() =>
            {
                try
                {
                    // The engine runs without a shell or window, with both streams redirected.
                    // UTF-8 stdout decoding keeps non-ASCII titles and messages in the JSON
                    // intact.
                    using (var process = Process.Start(new ProcessStartInfo
                    {
                        FileName = _wrapperPath,
                        Arguments = args,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        CreateNoWindow = true,
                        StandardOutputEncoding = System.Text.Encoding.UTF8
                    }))
                    {
                        // Stored so CancelarTudo and closing can kill this run.
                        _process = process;
                        var leituraErro = process!.StandardError.ReadToEndAsync(); // lido ao mesmo tempo: cheio, o pipe pararia o motor

                        // Leitura Stream Linha a Linha
                        while (!process!.StandardOutput.EndOfStream)
                        {
                            // Checked before each ReadLine. A ReadLine that is already blocked is
                            // released by the kill done when the form closes.
                            if (_isClosing) break; // Sai do loop se o usuário fechou
                            string? line = process.StandardOutput.ReadLine();

                            // Only lines that start with "{" are parsed, and other engine output
                            // is skipped. A line that fails to deserialize is ignored by the
                            // catch.
                            if (string.IsNullOrWhiteSpace(line) || !line.StartsWith("{")) continue;

                            try
                            {
                                var progress = JsonConvert.DeserializeObject<YtProgress>(line!);

                                if (progress != null)
                                {
                                    // Envia atualização JSON ao JS
                                    SafeInvoke(() =>
                                    {
                                        // "progress" lines update the bar, while "finished" and
                                        // "error" go to Finalizar. SafeInvoke waits for the UI, so
                                        // lines are applied in the order they were read.
                                        if (progress.type == "progress")
                                            AtualizarProgresso(progress);

                                        if (progress.type == "finished" || progress.type == "error")
                                            Finalizar(progress);
                                    });
                                }
                            }
                            catch { }
                        }

                        // When the loop ended because of closing, the engine is killed and the
                        // method returns without touching the page or reading stderr.
                        if (_isClosing)
                        {
                            // Garante que o motor não continue rodando após o fechamento
                            try { if (!process.HasExited) process.Kill(); } catch { }
                            return;
                        }

                        // stderr has been read since the start, and its full text is taken once
                        // stdout has ended. WaitForExit makes ExitCode available below.
                        string errOutput = leituraErro.Result;
                        process.WaitForExit();

                        // Only outside a batch. Every "ERROR:" marker is removed and the first
                        // line kept, so "ERROR: Video unavailable\nmore" shows "Video
                        // unavailable".
                        if (!string.IsNullOrEmpty(errOutput) && errOutput.Contains("ERROR:") && !_isBatchMode)
                        {
                            string msg = errOutput.Replace("ERROR:", "").Trim().Split('\n')[0].Trim();
                            SafeInvoke(() => webView.ExecuteScriptAsync($"showError('{msg.Replace("'", "")}');"));
                        }

                        // In a batch, the next item starts whatever the outcome.
                        if (_isBatchMode)
                            SafeInvoke(() => ProcessarProximoBatch());
                        else if (_batchQueueCancel && process.ExitCode != 0) // fila cancelada e motor morto: não vem "finished" para encerrá-la
                            SafeInvoke(() => { webView.ExecuteScriptAsync("finishBatch(false);"); _batchQueueCancel = false; });
                    }
                }
                catch (Exception ex)
                {
                    // A failure to start or read the engine shows its message for a single
                    // download and moves to the next item in a batch. Nothing happens once closing
                    // has begun.
                    if (!_isBatchMode && !_isClosing)
                        SafeInvoke(() => webView.ExecuteScriptAsync($"showError('{ex.Message.Replace("'", "").Replace("\r", "").Replace("\n", " ")}');"));
                    else if (_isBatchMode && !_isClosing)
                        SafeInvoke(() => ProcessarProximoBatch());
                }
            });
        }

        /// <summary>
        /// Runs on the UI thread for "progress" lines. Percent is downloaded bytes over total
        /// bytes. When the engine reports 0 downloaded, the size of the newest .part file in the
        /// download folder is used; when it reports no total, the metadata size is used. For
        /// example, 25,000,000 of 100,000,000 bytes gives 25. States other than "downloading" show
        /// the processing text.
        /// </summary>
        private void AtualizarProgresso(YtProgress p)
        {
            if (_isClosing) return;

            // CASO 1: BAIXANDO
            if (p.type == "progress")
            {
                // Tenta pegar informações do Python
                long fileSize = p.total ?? 0;
                long downloadedBytes = p.downloaded ?? 0;

                // FALLBACK CRÍTICO:
                if (downloadedBytes == 0)
                {
                    try
                    {
                        var dirInfo = new DirectoryInfo(_downloadFolder);
                        // Only the download folder itself is searched, and the newest .part file
                        // by write time is taken, whichever download it belongs to. Any IO error
                        // leaves the count at 0.
                        var file = dirInfo.GetFiles("*.part")
                                         .OrderByDescending(x => x.LastWriteTime)
                                         .FirstOrDefault();
                        if (file != null) downloadedBytes = file.Length;
                    }
                    catch { }
                }


                // Lógica Robusta de Porcentagem: Usa o que vier primeiro
                if (fileSize == 0 && _totalBytesFromPython > 0) fileSize = _totalBytesFromPython;

                int pct = 0;
                // The division is done in double before the cast. With no known total the
                // percentage stays 0, and values above 100 are capped.
                if (fileSize > 0) pct = (int)((double)downloadedBytes / fileSize * 100);
                if (pct > 100) pct = 100;

                string txtVelocity = ""; // Velocidade, preenchida quando há intervalo suficiente

                string statusText = "";
                if (p.state == "downloading")
                {
                    DateTime now = DateTime.Now;
                    double totalSeconds = (now - _lastTime).TotalSeconds;

                    // Under 0.5 s since the last checkpoint, no speed is computed and the text has
                    // no speed part. Otherwise, for example, 3,000,000 bytes over 1.5 s gives
                    // 2,000,000 bytes per second.
                    if (totalSeconds >= 0.5)
                    {
                        long bytesDiff = downloadedBytes - _lastBytes;
                        // A count smaller than at the checkpoint, as when a new file starts, gives
                        // speed 0 for that interval instead of a negative value.
                        if (bytesDiff < 0) bytesDiff = 0; // Segurança contra reset de arquivo

                        double speed = bytesDiff / totalSeconds;
                        txtVelocity = $" • {Tools.SizeSuffix((long)speed)}/s";

                        _lastBytes = downloadedBytes;
                        _lastTime = now;
                    }

                    statusText = _isBatchMode
                        ? $"[Lote] {Properties.Resources.Label_Baixando}... {pct}% ({Tools.SizeSuffix(downloadedBytes)} / {Tools.SizeSuffix(fileSize)}){txtVelocity}"
                        : $"{Properties.Resources.Label_Baixando}... {pct}% ({Tools.SizeSuffix(downloadedBytes)} / {Tools.SizeSuffix(fileSize)}){txtVelocity}";
                }
                else
                {
                    statusText = Properties.Resources.Msg_ProcessandoUnindo + "...";
                }

                // statusText goes into a single-quoted script argument, and p.state is the third
                // argument. The page shows the moving indeterminate bar for "starting" and sets
                // the bar width for any other state.
                webView.ExecuteScriptAsync($"updateProgress({pct}, '{statusText}', '{p.state}');");
            }
        }

        /// <summary>
        /// Runs on the UI thread. "finished" fills the bar; the page then adds the item to the
        /// history in a batch, or shows its success dialog otherwise. Outside a batch, 500 ms
        /// later, a set cancel flag closes the queue on the page as cancelled. "error" is shown
        /// only outside a batch.
        /// </summary>
        private void Finalizar(YtProgress p)
        {
            if (_isClosing) return;

            if (p.type == "finished")
            {
                // Finaliza a barra, mas só resetar os botões se não for Batch.
                webView.ExecuteScriptAsync($"finishDownload(true);");

                // Se não for lote e cancelar.
                if (!_isBatchMode)
                {
                    // Pequeno delay para o Success ser visto em downloads rápidos
                    Task.Delay(500).ContinueWith(t =>
                    {
                        SafeInvoke(() =>
                        {
                            // Checked after the delay, on the UI thread through SafeInvoke. It is
                            // cleared so that the exit-code check in ExecutarDownloadInterno finds
                            // it unset if it runs later.
                            if(_batchQueueCancel)
                            {
                                webView.ExecuteScriptAsync($"finishBatch(false);");
                                _batchQueueCancel = false;
                            }
                        });
                    });
                }
            }
            else if (p.type == "error" && !_isBatchMode)
            {
                // Apostrophes are removed and newlines turned into spaces for the single-quoted
                // script argument.
                string errorMsg = p.message.Replace("'", "").Replace("\n", " ");
                webView.ExecuteScriptAsync($"showError('{errorMsg}');");
            }
        }

        private string LimparUrlYoutube(string url)
        {
            if (string.IsNullOrEmpty(url)) return "";
            try
            {
                // The id group takes exactly 11 characters that are not a double quote, &, ?, / or
                // whitespace, and matching ignores case.
                Regex regex = new Regex(@"(?:youtube\.com\/(?:[^\/]+\/.+\/|(?:v|e(?:mbed)?)\/|.*[?&]v=)|youtu\.be\/)([^""&?\/\s]{11})", RegexOptions.IgnoreCase);
                Match match = regex.Match(url);
                if (match.Success) return "https://www.youtube.com/watch?v=" + match.Groups[1].Value;
            }
            catch { }
            // A non-match, or an exception from the regex, returns the input as given.
            return url;
        }

        // Prepara um valor para ir entre aspas na linha de comando do motor
        private static string ArgSeguro(string? valor)
        {
            // Removes every double quote and doubles the trailing backslashes, so once wrapped in
            // quotes the value ends where intended under Windows command-line parsing. For
            // example, D:\Videos\ becomes D:\Videos\\, and "D:\Videos\\" is read back as
            // D:\Videos\. Null gives an empty string.
            string v = (valor ?? "").Replace("\"", "");
            // Counts trailing backslashes as the length lost by trimming them: 2 for a value
            // ending in two backslashes.
            int barras = v.Length - v.TrimEnd('\\').Length;
            return v + new string('\\', barras);
        }

        /// <summary>
        /// Sucesso is true only when Info deserialized to a non-null object. Erro starts as the
        /// generic unknown-error text and is replaced by an engine error line, stderr text or an
        /// exception message.
        /// </summary>
        private class ResultadoExtracao
        {
            public bool Sucesso;
            public YtInfo? Info;
            public string? Erro;
        }

        private static readonly System.Threading.SemaphoreSlim _envLock = new System.Threading.SemaphoreSlim(1, 1);

        /// <summary>
        /// A blocking call, made from worker threads. It runs the engine with --action info, reads
        /// stdout until a line marked info_result, and deserializes that line into YtInfo. Error
        /// lines seen before then set Erro, with the last one winning. Without success and without
        /// an error line, stderr becomes the error. Any exception, including a failed start, is
        /// returned as Erro rather than thrown.
        /// </summary>
        private ResultadoExtracao ExecutarExtracao(bool usarCookies)
        {
            var resultado = new ResultadoExtracao { Sucesso = false, Erro = Properties.Resources.Msg_ErroDesconhecido ?? "" };
            try
            {
                string savedKey = KeyStore.LoadKey();
                // Se o _cookieKey estiver vazio (processo de backup), tentamos pegar da outra fonte (Registry ou Safe Store).
                if (string.IsNullOrEmpty(_cookieKey) && !string.IsNullOrEmpty(savedKey))
                    _cookieKey = savedKey;
                string args = $"--url \"{ArgSeguro(_currentUrl)}\" --action info";

                // Solicita a chave tb caso vá utilizar os cookies.
                if (usarCookies && !string.IsNullOrEmpty(_cookiePath) && !string.IsNullOrEmpty(_cookieKey))
                    args += $" --cookies \"{ArgSeguro(_cookiePath)}\" --key \"{ArgSeguro(_cookieKey)}\"";

                // Cookies are added only when asked for and both the path and the key are
                // non-empty. The process is disposed when execution leaves this scope, and stdout
                // and stderr are decoded as UTF-8.
                using var process = Process.Start(new ProcessStartInfo
                {
                    FileName = _wrapperPath,
                    Arguments = args,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    StandardOutputEncoding = System.Text.Encoding.UTF8,
                    StandardErrorEncoding = System.Text.Encoding.UTF8
                });

                var leituraErro = process!.StandardError.ReadToEndAsync(); // lido ao mesmo tempo: cheio, o pipe pararia o motor
                string jsonBuffer = "";
                while (!process.StandardOutput.EndOfStream)
                {
                    if (_isClosing) break;
                    string? line = process.StandardOutput.ReadLine();
                    if (string.IsNullOrWhiteSpace(line)) continue;

                    // The match is on the exact text "type": "info_result" with one space after
                    // the colon. Reading stops at the first such line, so later output is not
                    // read.
                    if (line.Contains("\"type\": \"info_result\""))
                    {
                        jsonBuffer = line;
                        break;
                    }
                    if (line.Contains("\"type\": \"error\""))
                    {
                        // The message field of the JSON error line is used. If the line is not
                        // valid JSON, the whole line becomes the error.
                        try { dynamic err = JsonConvert.DeserializeObject(line); resultado.Erro = err.message; }
                        catch { resultado.Erro = line; }
                    }
                }

                if (!string.IsNullOrEmpty(jsonBuffer))
                {
                    try
                    {
                        resultado.Info = JsonConvert.DeserializeObject<YtInfo>(jsonBuffer);
                        if (resultado.Info != null) resultado.Sucesso = true;
                    }
                    catch { }
                }

                // Sem linha de erro do motor, o stderr diz o que houve
                string erroMotor = resultado.Sucesso ? "" : leituraErro.Result.Replace("\r", "").Trim();
                // stderr replaces the error only when it has text and no engine error line changed
                // the generic message. Result waits until stderr has been read to its end.
                if (erroMotor != "" && resultado.Erro == (Properties.Resources.Msg_ErroDesconhecido ?? ""))
                    resultado.Erro = erroMotor;
            }
            catch (Exception ex) { resultado.Erro = ex.Message; }
            return resultado;
        }

        /// <summary>
        /// Returns true at once when the engine file exists. Otherwise the user is asked; on
        /// consent, the file is downloaded from Config.cdnUrl through the modal FrmInstalarEngine
        /// with version "1.0.0", and that form's Sucesso is the result. Declining returns false.
        /// The method contains no await, so it runs synchronously on the caller's UI thread.
        /// </summary>
        private async Task<bool> VerificarMotor()
        {
            // 1. Checa se o arquivo existe
            if (File.Exists(_wrapperPath))
                return true;

            // 2. Pergunta ao usuário (ou instala direto, dependendo da sua política)
            if (MsgBox.Ask(Properties.Resources.Msg_ComponenteKFYouTubeEngineNecessario ?? ""))
            {
                // URL do CDN para o componente (O MESMO ARQUIVO .exe)
                string componenteUrl = Config.cdnUrl + "/KF_YtEngine.exe";

                using (var frm = new FrmInstalarEngine(componenteUrl, "1.0.0"))
                {
                    frm.ShowDialog();
                    return frm.Sucesso;
                }
            }
            return false;
        }

        /// <summary>
        /// Offers an engine update when the installed version text differs from the server's. It
        /// runs only when the engine file exists and needs the local version file to compare. It
        /// returns true only when an update was installed. Any exception, including a network
        /// failure or timeout, ends it with false.
        /// </summary>
        private async Task<bool> VerificarMotorUpdate()
        {
            if (!File.Exists(_wrapperPath))
                return false;

            using (var client = new HttpClient())
            {
                try
                {
                    // A 10-minute timeout applies to the version request, which carries the app's
                    // User-Agent and key headers.
                    client.Timeout = TimeSpan.FromMinutes(10);
                    client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", Config.UserAgentZalriTia);
                    client.DefaultRequestHeaders.Add("X-App-Key", Config.AppKey);

                    // ResponseHeadersRead lets the call return once the headers arrive; the body
                    // is read right after.
                    var response = await client.GetAsync(Config.cdnUrl + "/KF_YtEngine_info.json", HttpCompletionOption.ResponseHeadersRead);

                    if (response.IsSuccessStatusCode)
                    {
                        var versionInfo = await response.Content.ReadAsStringAsync();

                        var responseObj = JsonConvert.DeserializeObject<KFYtEngineVersionResponse>(versionInfo);

                        // compare with current value.
                        // 1. Caminho do arquivo de versão
                        string versionFile = Path.Combine(Config.ComponentsPath, VersionFile);

                        // The comparison is plain string inequality on the trimmed file content,
                        // so any difference, not only a newer number, offers the update.
                        if (File.Exists(versionFile))
                        {
                            // 2. Lê a versão atual do arquivo
                            string currentVersion = File.ReadAllText(versionFile).Trim();

                            Console.WriteLine(currentVersion);
                            // 3. Compara com a versão do backend
                            if (currentVersion != responseObj.Version)
                            {
                                // Pergunta ao usuário (ou instala direto, dependendo da sua política)
                                if (MsgBox.Ask(Properties.Resources.Msg_new_version_of_the_KF_YouTube_Engine ?? ""))
                                {
                                    // The installer receives the server's version string, or an
                                    // empty one if the response had none.
                                    using (var frm = new FrmInstalarEngine(Config.cdnUrl + "/KF_YtEngine.exe", responseObj.Version ?? ""))
                                    {
                                        frm.ShowDialog();
                                        return frm.Sucesso;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        #endregion

        #region HTML/JS Interface (O Segredo da Estética)

        /// <summary>
        /// Builds the whole page as one verbatim interpolated string, where {{ and }} produce
        /// literal braces for CSS and script and "" produces a double quote. Texts appear as
        /// [[Name]] placeholders, which the chained Replace calls swap for resource strings
        /// afterwards. Several placeholders sit inside single-quoted script strings, so their
        /// resource texts must not contain an apostrophe. The page's functions are the targets of
        /// every ExecuteScriptAsync call in this class, and its send function produces every
        /// message the handler reads.
        /// </summary>
        private string ObterHtmlInterface()
        {
            // Replace swaps every occurrence, so a placeholder used twice, such as [[BTN_PASTE]]
            // or [[StartingDownload]], gets the same text in each place.
            return $@"
<!DOCTYPE html>
<html lang='pt-BR'>
<head>
    <meta charset='UTF-8'>
    <meta name='viewport' content='width=device-width, initial-scale=1.0'>
    <style>
        :root {{
            --bg-app: #0f172a;
            --bg-panel: #1e293b;
            --bg-card: rgba(30, 41, 59, 0.7);
            --border: rgba(255, 255, 255, 0.08);
            
            /* --- LARANJA (DA MARCA) --- */
            --primary: #f97316;       /* Laranja Vibrante */
            --primary-hover: #ea580c; /* Laranja mais escuro para Hover */
            /* ---------------------------------------- */

            --text-main: #f8fafc;
            --text-muted: #94a3b8;
            --success: #10b981;
            --danger: #ef4444;
            --warning: #f59e0b;
            --radius: 12px;
        }}

        * {{ box-sizing: border-box; outline: none; user-select: none; }}
        
        body {{
            background-color: var(--bg-app);
            background-image: radial-gradient(circle at 50% 0%, #1e293b 0%, var(--bg-app) 80%);
            color: var(--text-main);
            font-family: 'Segoe UI', Roboto, Helvetica, Arial, sans-serif;
            margin: 0;
            height: 100vh;
            display: flex; flex-direction: column; overflow: hidden;
        }}

        /* Scrollbar */
        ::-webkit-scrollbar {{ width: 6px; }}
        ::-webkit-scrollbar-track {{ background: transparent; }}
        ::-webkit-scrollbar-thumb {{ background: #334155; border-radius: 4px; }}
        ::-webkit-scrollbar-thumb:hover {{ background: #475569; }}

        /* Title Bar */
        .title-bar {{
            height: 40px; display: flex; align-items: center; justify-content: space-between;
            padding: 0 16px; background: rgba(15, 23, 42, 0.8); backdrop-filter: blur(8px);
            border-bottom: 1px solid var(--border); -webkit-app-region: drag; z-index: 100;
        }}
        .app-title {{ font-size: 13px; font-weight: 600; color: var(--text-muted); display: flex; align-items: center; gap: 8px; }}
        .win-controls {{ display: flex; gap: 8px; -webkit-app-region: no-drag; }}
        .win-btn {{
            width: 28px; height: 28px; border: none; background: transparent; color: var(--text-muted);
            border-radius: 6px; cursor: pointer; display: flex; align-items: center; justify-content: center; transition: 0.2s;
        }}
        .win-btn:hover {{ background: rgba(255,255,255,0.1); color: #fff; }}
        .win-btn.close:hover {{ background: var(--danger); }}
        .win-btn svg {{ width: 14px; fill: currentColor; }}

        /* Tabs */
        .nav-container {{ padding: 15px 24px 0; -webkit-app-region: no-drag; }}
        .nav-tabs {{ display: flex; background: var(--bg-panel); padding: 4px; border-radius: 10px; border: 1px solid var(--border); }}
        .nav-btn {{
            flex: 1; padding: 8px; border: none; background: transparent; color: var(--text-muted);
            border-radius: 7px; cursor: pointer; font-weight: 600; font-size: 13px; transition: 0.2s;
        }}
        .nav-btn.active {{ background: #334155; color: #fff; box-shadow: 0 1px 3px rgba(0,0,0,0.2); }}
        .nav-btn.disabled {{ opacity: 0.5; pointer-events: none; cursor: not-allowed; }}

        /* Layout */
        .main {{ flex: 1; padding: 24px; overflow-y: auto; display: flex; flex-direction: column; gap: 20px; position: relative; }}

        .input-group {{ display: flex; gap: 10px; }}
        input[type='text'], textarea {{
            width: 100%; background: var(--bg-panel); border: 1px solid var(--border);
            color: #fff; padding: 12px 16px; border-radius: var(--radius); font-size: 14px; transition: 0.2s;
        }}
        input:focus, textarea:focus {{ border-color: var(--primary); }}
        textarea {{ font-family: monospace; font-size: 12px; resize: none; height: 100%; }}

        .btn-action {{
            background: var(--primary); color: white; border: none; padding: 0 20px;
            border-radius: var(--radius); cursor: pointer; transition: 0.2s;
            display: flex; align-items: center; justify-content: center;
        }}
        .btn-action:hover {{ background: var(--primary-hover); transform: translateY(-1px); }}
        
        /* Video Cards */
        .video-card {{
            display: none; background: var(--bg-card); border: 1px solid var(--border);
            border-radius: 16px; padding: 16px; backdrop-filter: blur(10px);
            animation: fadeIn 0.4s ease-out; margin-bottom: 15px;
            margin-top: 20px;
        }}
        .card-flex {{ display: flex; gap: 15px; }}
        .thumb-wrapper {{ position: relative; width: 160px; border-radius: 8px; overflow: hidden; flex-shrink: 0; }}
        .thumb {{ width: 100%; height: 100%; object-fit: cover; aspect-ratio: 16/9; display: block; }}
        .info {{ flex: 1; display: flex; flex-direction: column; justify-content: center; gap: 5px; }}
        .v-title {{ font-size: 15px; font-weight: 700; color: #fff; display: -webkit-box; -webkit-line-clamp: 2; -webkit-box-orient: vertical; overflow: hidden; }}
        .v-meta {{ font-size: 12px; color: var(--text-muted); }}

        /* Batch History */
        .history-section {{ display: none; margin-top: 10px; flex-direction: column; gap: 10px; }}
        .history-label {{ font-size: 12px; color: var(--text-muted); font-weight: 600; text-transform: uppercase; }}
        .history-list {{ 
            max-height: 220px; overflow-y: auto; background: rgba(0,0,0,0.15); border-radius: 10px; 
            padding: 10px; border: 1px solid var(--border); 
        }}
        .history-item {{ 
            display: flex; gap: 10px; padding: 8px; background: var(--bg-panel); 
            border-radius: 8px; margin-bottom: 8px; align-items: center; 
            animation: slideIn 0.3s ease-out; border: 1px solid transparent; flex-shrink: 0;
        }}
        .history-item:hover {{ border-color: var(--border); }}
        .h-thumb {{ width: 50px; height: 30px; border-radius: 4px; object-fit: cover; }}
        .h-info {{ flex: 1; overflow: hidden; }}
        .h-title {{ font-size: 12px; color: #ddd; white-space: nowrap; overflow: hidden; text-overflow: ellipsis; }}
        .h-meta {{ font-size: 10px; color: var(--text-muted); }}
        .h-icon {{ color: var(--success); width: 16px; height: 16px; }}

        /* Controls */
        .controls-grid {{ display: none; margin-top: 15px; gap: 10px; }}
        
        /* MODE SWITCHER (VIDEO/AUDIO) */
        .mode-switch {{
            display: flex; background: rgba(0,0,0,0.2); border-radius: 8px; padding: 2px; margin-bottom: 10px;
        }}
        .mode-btn {{
            flex: 1; padding: 6px; border: none; background: transparent; color: var(--text-muted);
            border-radius: 6px; font-size: 12px; font-weight: 600; cursor: pointer;
        }}
        .mode-btn.active {{ background: var(--primary); color: white; }}

        select {{ width: 100%; padding: 10px; background: var(--bg-panel); border: 1px solid var(--border); color: white; border-radius: 8px; }}
        
        /* Progress - USA COR PRIMARIA (LARANJA) */
        .progress-container {{ display: none; margin-top: auto; background: var(--bg-panel); padding: 15px; border-radius: 12px; border: 1px solid var(--border); }}
        .prog-header {{ display: flex; justify-content: space-between; margin-bottom: 6px; font-size: 11px; color: var(--text-muted); }}
        .track {{ height: 6px; background: #334155; border-radius: 3px; overflow: hidden; position: relative; }}
        /* Usa var(--primary) para ficar laranja */
        .fill {{ height: 100%; width: 0%; background: var(--primary); transition: width 0.3s ease-out; border-radius: 3px; }}
        .fill.starting {{ width: 30% !important; background: var(--warning); animation: indeterminate 1.5s infinite linear; transition: none; box-shadow: 0 0 10px rgba(245, 158, 11, 0.4); }}
        @keyframes indeterminate {{ 0% {{ transform: translateX(-150%); }} 100% {{ transform: translateX(400%); }} }}

        /* Buttons */
        .btn-download-large {{
            display: none; width: 100%; padding: 14px; background: var(--success); color: white; border: none;
            border-radius: var(--radius); font-weight: 700; cursor: pointer; margin-top: 10px;
            text-transform: uppercase; letter-spacing: 0.5px; transition: all 0.3s;
        }}
        .btn-download-large:hover {{ filter: brightness(1.1); }}
        .btn-download-large.cancel {{ background: var(--danger); }}
        .btn-download-large:disabled {{ opacity: 0.6; cursor: wait; filter: grayscale(0.5); transform: none !important; }}

        /* Modal */
        .modal-mask {{
            position: fixed; inset: 0; background: rgba(0,0,0,0.6); backdrop-filter: blur(4px);
            display: none; align-items: center; justify-content: center; z-index: 300; opacity: 0; transition: opacity 0.2s;
        }}
        .modal-mask.active {{ opacity: 1; }}
        .modal-box {{
            background: #1e293b; border: 1px solid var(--border); width: 90%; max-width: 400px;
            padding: 24px; border-radius: 16px; box-shadow: 0 10px 25px rgba(0,0,0,0.5);
            transform: scale(0.9); transition: transform 0.2s;
        }}
        .modal-mask.active .modal-box {{ transform: scale(1); }}
        .modal-title {{ font-size: 18px; font-weight: 700; color: white; margin-bottom: 10px; }}
        .modal-desc {{ font-size: 14px; color: var(--text-muted); margin-bottom: 20px; line-height: 1.5; }}
        .modal-actions {{ display: flex; gap: 10px; justify-content: flex-end; }}
        .btn-modal {{ padding: 10px 20px; border-radius: 8px; border: none; font-weight: 600; cursor: pointer; }}
        .btn-modal.ghost {{ background: transparent; color: #cbd5e1; }}
        .btn-modal.ghost:hover {{ background: rgba(255,255,255,0.05); color: white; }}
        .btn-modal.primary {{ background: var(--primary); color: white; }}
        .btn-modal.primary:hover {{ background: var(--primary-hover); }}

        /* Overlay */
        .overlay {{ position: fixed; inset: 0; background: rgba(15,23,42,0.95); display: none; flex-direction: column; align-items: center; justify-content: center; z-index: 200; }}
        .spinner {{ width: 40px; height: 40px; border: 3px solid #334155; border-top-color: var(--primary); border-radius: 50%; animation: spin 1s infinite linear; }}
        @keyframes spin {{ 100% {{ transform: rotate(360deg); }} }}

        #panelBatch {{ display: none; flex-direction: column; height: 100%; }}
        .batch-input-area {{ flex: 1; display: flex; flex-direction: column; margin-bottom: 10px; transition: 0.3s; }}
        .batch-input-area.collapsed {{ flex: 0; height: 80px; min-height: 80px; }}
        .btn-paste-inline {{ background: rgba(249,115,22,0.12); color: var(--primary); border: 1px solid rgba(249,115,22,0.3); padding: 0 14px; border-radius: 8px; cursor: pointer; font-size: 12px; font-weight: 600; display: flex; align-items: center; gap: 6px; transition: background 0.2s; white-space: nowrap; height: 100%; }}
        .btn-paste-inline:hover {{ background: rgba(249,115,22,0.28); }}
        .btn-paste-batch-row {{ display:flex; justify-content:space-between; align-items:center; margin-bottom:6px; }}
        .btn-paste-batch {{ background: rgba(249,115,22,0.12); color: var(--primary); border: 1px solid rgba(249,115,22,0.3); padding: 4px 12px 4px 10px; border-radius: 7px; cursor: pointer; font-size: 12px; font-weight: 600; display: flex; align-items: center; gap: 5px; transition: background 0.2s; }}
        .btn-paste-batch:hover {{ background: rgba(249,115,22,0.28); }}
    </style>
</head>
<body>
    <div class='title-bar' onmousedown='send(""DRAG_WINDOW"")'>
        <div class='app-title'>KF YouTube Downloader</div>
        <div class='win-controls' onmousedown='event.stopPropagation()'>
            <button class='win-btn' onclick='send(""MINIMIZE_WINDOW"")'>
                <svg viewBox='0 0 24 24'><path d='M5 12h14' stroke='currentColor' stroke-width='2'/></svg>
            </button>
            <button class='win-btn close' onclick='send(""CLOSE_WINDOW"")'>
                <svg viewBox='0 0 24 24'><path d='M18 6L6 18M6 6l12 12' stroke='currentColor' stroke-width='2'/></svg>
            </button>
        </div>
    </div>

    <div class='nav-container'>
        <div class='nav-tabs'>
            <button class='nav-btn active' id='navSingle' onclick='switchTab(""single"")'>[[Single Video]]</button>
            <button class='nav-btn' id='navBatch' onclick='switchTab(""batch"")'>[[Batch List]]</button>
        </div>
    </div>

    <div class='main'>
        <!-- SINGLE PANEL -->
        <div id='panelSingle' style='display: flex; flex-direction: column; height: 100%;'>
            <div class='input-group' id='searchArea'>
                <input type='text' id='urlInput' placeholder='[[Paste-link-here]]...' onkeypress='if(event.key===""Enter"") getInfo()'>
                <button class='btn-paste-inline' onclick='send(""PASTE_URL"")' title='[[BTN_PASTE]]'>
                    <svg style='width:15px; fill:currentColor' viewBox='0 0 24 24'><path d='M19 2h-4.18C14.4.84 13.3 0 12 0c-1.3 0-2.4.84-2.82 2H5c-1.1 0-2 .9-2 2v16c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-7 0c.55 0 1 .45 1 1s-.45 1-1 1-1-.45-1-1 .45-1 1-1zm7 18H5V4h2v3h10V4h2v16z'/></svg>
                    [[BTN_PASTE]]
                </button>
                <button class='btn-action' onclick='getInfo()'>
                    <svg style='width:18px; fill:currentColor' viewBox='0 0 24 24'><path d='M15.5 14h-.79l-.28-.27A6.47 6.47 0 0 0 16 9.5 6.5 6.5 0 1 0 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z'/></svg>
                </button>
            </div>

            <div class='video-card' id='singleCard'>
                <div class='card-flex'>
                    <div class='thumb-wrapper'><img class='thumb' id='singleThumb'></div>
                    <div class='info'>
                        <div class='v-title' id='singleTitle'>[[Title]]</div>
                        <div class='v-meta' id='singleDuration'>00:00</div>
                        <div class='v-meta' id='singleStatus' style='color:var(--primary)'></div>
                    </div>
                </div>

                <div class='controls-grid' id='singleOptions'>
                    <!-- SELEÇÃO DE MODO (VIDEO/AUDIO) -->
                    <div class='mode-switch'>
                        <button class='mode-btn active' id='modeVideo' onclick='setSubMode(""video"")'>[[VIDEO]] (MP4)</button>
                        <button class='mode-btn' id='modeAudio' onclick='setSubMode(""audio"")'>[[AUDIO]] (MP3/M4A)</button>
                    </div>

                    <div>
                        <label style='font-size:11px; color:#aaa;'>[[Quality]]:</label>
                        <select id='cbVideo' onchange='checkMergeNecessity()'></select>
                        <!-- COMBO DE AUDIO OCULTO INICIALMENTE -->
                        <select id='cbAudio' style='display:none'></select>
                    </div>
                    
                    <div style='display:flex; align-items:center; gap:10px; margin-top:5px;' id='divMerge'>
                        <input type='checkbox' id='chkMerge' checked>
                        <label for='chkMerge' style='font-size:12px; cursor:pointer'>[[CombineAudio(HighQuality)]]</label>
                    </div>
                </div>
            </div>

            <button class='btn-download-large' id='btnSingle' onclick='handleMainButton()'>[[DOWNLOADNOW]]</button>
            <div style='flex:1'></div>
        </div>

        <!-- BATCH PANEL -->
        <div id='panelBatch'>
            <div class='batch-input-area' id='batchInputArea'>
                <div class='btn-paste-batch-row'>
                    <div style='font-size:12px; color:#aaa;'>[[OneLinkLine]]:</div>
                    <button class='btn-paste-batch' onclick='send(""PASTE_BATCH"")' title='[[BTN_PASTE]]'>
                        <svg style='width:13px; fill:currentColor' viewBox='0 0 24 24'><path d='M19 2h-4.18C14.4.84 13.3 0 12 0c-1.3 0-2.4.84-2.82 2H5c-1.1 0-2 .9-2 2v16c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-7 0c.55 0 1 .45 1 1s-.45 1-1 1-1-.45-1-1 .45-1 1-1zm7 18H5V4h2v3h10V4h2v16z'/></svg>
                        [[BTN_PASTE]]
                    </button>
                </div>
                <textarea id='txtBatchLinks' placeholder='https://youtube.com/...'></textarea>
            </div>
            
            <button class='btn-download-large' id='btnStartBatch' style='display:block' onclick='startBatch()'>[[BTN_START_QUEUE]]</button>

            <div class='video-card' id='batchCard'>
                <div class='card-flex'>
                    <div class='thumb-wrapper'><img class='thumb' id='batchThumb'></div>
                    <div class='info'>
                        <div class='v-title' id='batchTitle'>[[Loading]]...</div>
                        <div class='v-meta' id='batchDuration'>--:--</div>
                        <div class='v-meta' style='color:var(--warning)'>[[CurrentlyDownloading]]...</div>
                    </div>
                </div>
            </div>

            <div class='history-section' id='batchHistory'>
                <div class='history-label'>[[RecentlyCompleted]]</div>
                <div class='history-list' id='historyList'></div>
            </div>
        </div>

        <!-- PROGRESS -->
        <div class='progress-container' id='progBox'>
            <div class='prog-header'>
                <span id='progStatus'>[[Waiting]]...</span>
                <span id='progPercent'>0%</span>
            </div>
            <div class='track'><div class='fill' id='progFill'></div></div>
        </div>
    </div>

    <!-- OVERLAY, MODAL -->
    <div class='overlay' id='overlay'>
        <div class='spinner' id='spin'></div>
        <div style='margin-top:15px; color:#fff; font-weight:600' id='loadMsg'>[[Loading]]...</div>
        <div style='margin-top:10px; color:#EF4444; text-align:center; padding:0 20px; font-size:13px;' id='errMsg'></div>
        <button onclick='hideOverlay()' id='btnCloseErr' style='margin-top:20px; padding:8px 20px; background:#EF4444; color:white; border:none; border-radius:6px; cursor:pointer; display:none;'>[[Close]]</button>
    </div>

    <div class='modal-mask' id='customModal'>
        <div class='modal-box'>
            <div class='modal-title' id='modalTitle'>[[Confirmation]]</div>
            <div class='modal-desc' id='modalDesc'></div>
            <div class='modal-actions'>
                <button class='btn-modal ghost' id='btnModalNo'>[[cancel]]</button>
                <button class='btn-modal primary' id='btnModalYes'>[[Confirm]]</button>
            </div>
        </div>
    </div>

    <script>
        let isBatchMode = false;
        let currentBatchInfo = null;
        let currentSubMode = 'video'; // Controle do modo

        function send(c) {{ window.chrome.webview.postMessage(c); }}
        window.onload = () => send('READY');

        function showConfirm(msg, callbackYes) {{
            const modal = document.getElementById('customModal');
            document.getElementById('modalDesc').innerText = msg;
            document.getElementById('btnModalYes').onclick = () => {{ closeModal(); if(callbackYes) callbackYes(); }};
            document.getElementById('btnModalNo').onclick = closeModal;
            modal.style.display = 'flex';
            setTimeout(() => modal.classList.add('active'), 10);
        }}
        function closeModal() {{
            const modal = document.getElementById('customModal');
            modal.classList.remove('active');
            setTimeout(() => modal.style.display = 'none', 200);
        }}

        function checkMergeNecessity() {{
            const sel = document.getElementById('cbVideo');
            const chk = document.getElementById('chkMerge');
            if (sel.selectedIndex === -1) return;
            const type = sel.options[sel.selectedIndex].dataset.type;
            chk.checked = (type === 'video_only');
        }}

        // --- MUDANÇA DE MODO (VIDEO/AUDIO) ---
        function setSubMode(m) {{
            currentSubMode = m;
            document.getElementById('modeVideo').className = m==='video' ? 'mode-btn active' : 'mode-btn';
            document.getElementById('modeAudio').className = m==='audio' ? 'mode-btn active' : 'mode-btn';
            
            // Alterna visibilidade dos combos
            document.getElementById('cbVideo').style.display = m==='video' ? 'block' : 'none';
            document.getElementById('cbAudio').style.display = m==='audio' ? 'block' : 'none';
            
            // Merge só faz sentido em vídeo
            document.getElementById('divMerge').style.display = m==='video' ? 'flex' : 'none';
        }}

        function switchTab(t) {{
            if(document.getElementById('navSingle').classList.contains('disabled')) return;
            document.getElementById('navSingle').className = t==='single'?'nav-btn active':'nav-btn';
            document.getElementById('navBatch').className = t==='batch'?'nav-btn active':'nav-btn';
            document.getElementById('panelSingle').style.display = t==='single'?'flex':'none';
            document.getElementById('panelBatch').style.display = t==='batch'?'flex':'none';
        }}

        function toggleTabs(disabled) {{
            const btns = document.querySelectorAll('.nav-btn');
            btns.forEach(b => {{
                if(disabled) b.classList.add('disabled');
                else b.classList.remove('disabled');
            }});
        }}

        function getInfo() {{
            const url = document.getElementById('urlInput').value;
            if(url) {{
                document.getElementById('singleCard').style.display = 'none';
                document.getElementById('btnSingle').style.display = 'none';
                document.getElementById('progBox').style.display = 'none';
                send('GET_INFO_SINGLE|' + url);
            }}
        }}

        function renderVideoData(info, formats) {{
            hideOverlay();
            document.getElementById('singleCard').style.display = 'block';
            document.getElementById('singleThumb').src = info.thumb;
            document.getElementById('singleTitle').innerText = info.title;
            document.getElementById('singleDuration').innerText = info.duration;
            document.getElementById('singleStatus').innerText = '[[ReadyDownload]]';

            if(isBatchMode) return;

            // Popula Vídeo
            const cb = document.getElementById('cbVideo');
            cb.innerHTML = '';
            formats.forEach(f => {{
                let opt = document.createElement('option');
                opt.value = f.id;
                opt.innerText = f.display_text;
                opt.dataset.type = f.is_video_only ? 'video_only' : 'combo';
                cb.appendChild(opt);
            }});

            // Popula Áudio (Hardcoded pois não depende do vídeo, ou você pode passar do C# se quiser)
            const cbA = document.getElementById('cbAudio');
            cbA.innerHTML = '';
            const audios = [
                {{id:'mp3', txt:'MP3 - [[StandardAudioCompatible]]'}},
                {{id:'m4a', txt:'M4A - [[BestQualityOriginal]]'}},
                {{id:'wav', txt:'WAV - [[NoCompression]]'}}
            ];
            audios.forEach(a => {{
                let opt = document.createElement('option');
                opt.value = a.id;
                opt.innerText = a.txt;
                cbA.appendChild(opt);
            }});

            document.getElementById('singleOptions').style.display = 'grid';
            document.getElementById('btnSingle').style.display = 'block';
            
            // Reseta para vídeo
            setSubMode('video');
            checkMergeNecessity();
        }}

        function handleMainButton() {{
            // Pega o ID baseado no modo atual
            const id = currentSubMode === 'video' ? document.getElementById('cbVideo').value : document.getElementById('cbAudio').value;
            const merge = document.getElementById('chkMerge').checked;
            
            document.getElementById('btnSingle').style.display = 'none';
            document.getElementById('singleOptions').style.display = 'none';
            document.getElementById('progBox').style.display = 'block';
            toggleTabs(true);
            updateProgress(0, '[[StartingDownload]]...', 'starting');
            
            // Envia o modo correto (video ou audio)
            send('START_DOWNLOAD_SINGLE|' + currentSubMode + '|' + id + '|' + merge);
        }}

        function startBatch() {{
            const links = document.getElementById('txtBatchLinks').value;
            if(!links.trim()) return;
            isBatchMode = true;
            document.getElementById('historyList').innerHTML = ''; 
            document.getElementById('batchHistory').style.display = 'flex';
            
            const btn = document.getElementById('btnStartBatch');
            btn.innerText = '[[BTN_CANCEL_QUEUE]]';
            btn.classList.add('cancel');
            btn.onclick = () => {{ 
                showConfirm('[[MSG_CONFIRM_STOP]]', () => {{
                    btn.innerText = '[[TXT_FINISHING]]';
                    btn.disabled = true; 
                    send('CANCEL'); 
                }});
            }};

            toggleTabs(true);
            document.getElementById('progBox').style.display = 'block';
            updateProgress(0, '[[ProcessingList]]...', 'starting');
            send('START_BATCH|' + links);
        }}

        function updateCurrentBatchInfo(info) {{
            hideOverlay();
            currentBatchInfo = info;
            document.getElementById('batchCard').style.display = 'block';
            document.getElementById('batchThumb').src = info.thumb;
            document.getElementById('batchTitle').innerText = info.title;
            document.getElementById('batchDuration').innerText = info.duration;
            document.getElementById('batchInputArea').classList.add('collapsed');
            document.getElementById('progBox').style.display = 'block';
            updateProgress(0, '[[StartingDownload]]...', 'starting');
        }}

        function addToHistory(info) {{
            if(!info) return;
            const div = document.createElement('div');
            div.className = 'history-item';
            div.innerHTML = `
                <img class='h-thumb'>
                <div class='h-info'>
                    <div class='h-title'></div>
                    <div class='h-meta'><span class='h-dur'></span> • [[Completed]]</div>
                </div>
                <svg class='h-icon' viewBox='0 0 24 24'><path d='M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z' fill='currentColor'/></svg>
            `;
            div.querySelector('.h-thumb').src = info.thumb;
            div.querySelector('.h-title').textContent = info.title;
            div.querySelector('.h-dur').textContent = info.duration;
            const list = document.getElementById('historyList');
            list.insertBefore(div, list.firstChild);
        }}

        function updateProgress(pct, msg, state) {{
            const fill = document.getElementById('progFill');
            document.getElementById('progStatus').innerText = msg;
            document.getElementById('progPercent').innerText = pct + '%';
            
            if(state === 'starting') {{
                fill.className = 'fill starting';
            }} else {{
                fill.className = 'fill';
                fill.style.width = pct + '%';
            }}
        }}

        function finishDownload(ok) {{
            document.getElementById('progFill').style.width = '100%';
            document.getElementById('progPercent').innerText = '100%';
            if(isBatchMode) {{
                if(ok && currentBatchInfo) addToHistory(currentBatchInfo);
            }} else {{
                setTimeout(() => {{
                    showConfirm('[[MSG_SUCC_OPEN]]', () => send('OPEN_FOLDER'));
                    document.getElementById('progBox').style.display = 'none';
                    document.getElementById('btnSingle').style.display = 'block';
                    document.getElementById('singleOptions').style.display = 'grid';
                    toggleTabs(false);
                }}, 500);
            }}
        }}

        function finishBatch(ok) {{
            isBatchMode = false;
            updateProgress(100, '[[TXT_QUEUE_ENDED]]', 'ok');
            document.getElementById('batchCard').style.display = 'none';
            setTimeout(() => {{
                showConfirm('[[MSG_QUEUE_DONE]]', () => send('OPEN_FOLDER'));
                document.getElementById('batchInputArea').classList.remove('collapsed');
                const btn = document.getElementById('btnStartBatch');
                btn.innerText = '[[BTN_START_QUEUE]]';
                btn.classList.remove('cancel');
                btn.disabled = false; 
                btn.onclick = startBatch;
                document.getElementById('progBox').style.display = 'none';
                toggleTabs(false);
            }}, 1000);
        }}

        function updateBatchStatus(cur, tot, msg, msgStart='') {{
            document.getElementById('progStatus').innerText = `${{msgStart}}[${{cur}}/${{tot}}] ${{msg}}`;
        }}
        function showLoading(t) {{
            document.getElementById('overlay').style.display = 'flex';
            document.getElementById('loadMsg').innerText = t;
            document.getElementById('errMsg').innerText = '';
            document.getElementById('spin').style.display = 'block';
            document.getElementById('btnCloseErr').style.display = 'none';
        }}
        function showError(t) {{
            document.getElementById('overlay').style.display = 'flex';
            document.getElementById('loadMsg').innerText = 'Erro';
            document.getElementById('errMsg').innerText = t;
            document.getElementById('spin').style.display = 'none';
            document.getElementById('btnCloseErr').style.display = 'inline-block';
            toggleTabs(false);
        }}
        function hideOverlay() {{ document.getElementById('overlay').style.display = 'none'; }}
        function updateStatus(t) {{ document.getElementById('loadMsg').innerText = t; }}
    </script>
</body>
</html>
".Replace("[[MSG_CONFIRM_STOP]]", Properties.Resources.Msg_DesejaRealmentePararFila)
                .Replace("[[MSG_SUCC_OPEN]]", Properties.Resources.Msg_SucessoAbrirPasta)
                .Replace("[[MSG_QUEUE_DONE]]", Properties.Resources.Msg_FilaConcluídaAbrirPasta)
                .Replace("[[BTN_START_QUEUE]]", Properties.Resources.Msg_INICIARFILA)
                .Replace("[[TXT_FINISHING]]", Properties.Resources.Msg_FINALIZANDO)
                .Replace("[[BTN_CANCEL_QUEUE]]", Properties.Resources.Msg_CANCELARFILA)
                .Replace("[[TXT_QUEUE_ENDED]]", Properties.Resources.Msg_FilaFinalizada)
                .Replace("[[Single Video]]", Properties.Resources.Msg_VideoUnico)
                .Replace("[[Batch List]]", Properties.Resources.Msg_ListaLote)
                .Replace("[[Paste-link-here]]", Properties.Resources.Msg_ColeLinkAqui)
                .Replace("[[Quality]]", Properties.Resources.Msg_Qualidade)
                .Replace("[[Title]]", Properties.Resources.Msg_Titulo)
                .Replace("[[CombineAudio(HighQuality)]]", Properties.Resources.Msg_UnirAudioAltaQualidade)
                .Replace("[[DOWNLOADNOW]]", Properties.Resources.Msg_BAIXARAGORA)
                .Replace("[[OneLinkLine]]", Properties.Resources.Msg_UmLinkLinha)
                .Replace("[[Loading]]", Properties.Resources.Msg_Carregando)
                .Replace("[[CurrentlyDownloading]]", Properties.Resources.Msg_BaixandoAtualmente)
                .Replace("[[RecentlyCompleted]]", Properties.Resources.Msg_ConcluidosRecentemente)
                .Replace("[[Completed]]", Properties.Resources.Msg_Concluido)
                .Replace("[[Waiting]]", Properties.Resources.Msg_Aguardando)
                .Replace("[[Close]]", Properties.Resources.Msg_Fechar)
                .Replace("[[Confirmation]]", Properties.Resources.Confirmation)
                .Replace("[[cancel]]", Properties.Resources.Msg_Cancelar)
                .Replace("[[Confirm]]", Properties.Resources.Msg_Confirmar)
                .Replace("[[ReadyDownload]]", Properties.Resources.Msg_ProntoParaBaixar)
                .Replace("[[ProcessingList]]", Properties.Resources.Msg_ProcessandoLista)
                .Replace("[[StartingDownload]]", Properties.Resources.Msg_IniciandoDownload)
                .Replace("[[VIDEO]]", Properties.Resources.Msg_VIDEO)
                .Replace("[[AUDIO]]", Properties.Resources.Msg_AUDIO)
                .Replace("[[StandardAudioCompatible]]", Properties.Resources.Msg_AudioPadraoCompativel)
                .Replace("[[BestQualityOriginal]]", Properties.Resources.Msg_MelhorQualidadeOriginal)
                .Replace("[[NoCompression]]", Properties.Resources.Msg_NoCompression)
                .Replace("[[BTN_PASTE]]", Properties.Resources.Msg_Colar);
        }
        #endregion

        #region Designer

        /// <summary>
        /// Disposes the designer container when one exists. base.Dispose then disposes the form and
        /// the controls still in its Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Name = "FrmYoutubeDownloader";
            this.Text = "FrmYoutubeDownloader";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
