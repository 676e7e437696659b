// Stand-in for Microsoft.Web.WebView2.Core.CoreWebView2 (WebView2 SDK) where there is no Edge WebView2 runtime.
// Nothing renders: navigations and scripts are recorded (and shown in the WebView2 control's list), page messages come
// from the control's input line or DeliverWebMessage, and the host events are raised through the public Raise* hooks.
// Events are raised on the UI thread of the WebView2 control that owns it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.Serialization.Json;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2
    {
        private readonly WinForms.WebView2 _view;
        private readonly object _lock = new object();
        private readonly List<string> _scripts = new List<string>(), _navigations = new List<string>(), _posted = new List<string>();
        private readonly List<string> _scriptsDocumento = new List<string>();
        private readonly List<Tuple<Regex, CoreWebView2WebResourceContext>> _filtros = new List<Tuple<Regex, CoreWebView2WebResourceContext>>();
        private readonly List<string> _historico = new List<string>();
        private int _posHistorico = -1;
        private long _navId;

        internal CoreWebView2(CoreWebView2Environment environment, WinForms.WebView2 view)
        {
            Environment = environment;
            _view = view;
        }

        public CoreWebView2Environment Environment { get; }
        public CoreWebView2Settings Settings { get; } = new CoreWebView2Settings();
        public CoreWebView2CookieManager CookieManager => Environment.Cookies;
        public string Source { get; private set; } = "about:blank";
        public string DocumentTitle { get; private set; } = "";
        public bool CanGoBack { get { lock (_lock) return _posHistorico > 0; } }
        public bool CanGoForward { get { lock (_lock) return _posHistorico < _historico.Count - 1; } }

        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;
        public event EventHandler<CoreWebView2SourceChangedEventArgs> SourceChanged;
        public event EventHandler<object> HistoryChanged;
        public event EventHandler<object> DocumentTitleChanged;
        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;
        public event EventHandler<CoreWebView2DownloadStartingEventArgs> DownloadStarting;
        public event EventHandler<CoreWebView2WebResourceRequestedEventArgs> WebResourceRequested;
        public event EventHandler<CoreWebView2NewWindowRequestedEventArgs> NewWindowRequested;

        // ---- Pedidos do código à página ----
        public void Navigate(string uri)
        {
            if (!Uri.TryCreate(uri, UriKind.Absolute, out var u)) throw new ArgumentException("Value does not fall within the expected range.", nameof(uri));
            Navegar(u.AbsoluteUri, "NAVIGATE " + uri, false, -1, null);
        }

        public void NavigateToString(string htmlContent)
        {
            var titulo = Regex.Match(htmlContent ?? "", @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Navegar("about:blank", $"NAVIGATE_TO_STRING ({(htmlContent ?? "").Length} chars)", false, -1, titulo.Success ? titulo.Groups[1].Value.Trim() : "about:blank");
        }

        public void Reload() { int i; lock (_lock) i = _posHistorico; if (i >= 0) Navegar(Source, "RELOAD " + Source, false, i, null); }
        public void GoBack() { int i; lock (_lock) i = _posHistorico - 1; if (i >= 0) Navegar(_historico[i], "GO_BACK " + _historico[i], false, i, null); }
        public void GoForward() { int i; lock (_lock) i = _posHistorico + 1; if (i < _historico.Count) Navegar(_historico[i], "GO_FORWARD " + _historico[i], false, i, null); }
        public void Stop() => _view.Registrar("STOP");

        public Task<string> ExecuteScriptAsync(string javaScript)
        {
            RodarScript(javaScript);
            return Task.FromResult("null");
        }

        public Task<string> AddScriptToExecuteOnDocumentCreatedAsync(string javaScript)
        {
            lock (_lock) { _scriptsDocumento.Add(javaScript); return Task.FromResult(_scriptsDocumento.Count.ToString()); }
        }

        public void PostWebMessageAsString(string webMessageAsString) => RegistrarMensagem(webMessageAsString);
        public void PostWebMessageAsJson(string webMessageAsJson) => RegistrarMensagem(webMessageAsJson);

        public void AddWebResourceRequestedFilter(string uri, CoreWebView2WebResourceContext ResourceContext)
        {
            var re = new Regex("^" + Regex.Escape(uri).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
            lock (_lock) _filtros.Add(Tuple.Create(re, ResourceContext));
        }

        // ---- Ganchos de teste (o mesmo caminho que a linha de entrada do controle) ----
        public IReadOnlyList<string> ScriptsRun { get { lock (_lock) return _scripts.ToArray(); } }
        public IReadOnlyList<string> Navigations { get { lock (_lock) return _navigations.ToArray(); } }
        public IReadOnlyList<string> MessagesPosted { get { lock (_lock) return _posted.ToArray(); } }
        public event Action<string> ScriptRun;

        public void DeliverWebMessage(string text)
        {
            if (!Settings.IsWebMessageEnabled) return;
            _view.Registrar("WEB_MESSAGE " + text);
            var a = new CoreWebView2WebMessageReceivedEventArgs(Source, text, EhJson(text) ? text : ParaJson(text));
            NaUi(() => WebMessageReceived?.Invoke(this, a));
        }

        public CoreWebView2NavigationStartingEventArgs RaiseNavigationStarting(string uri)
        {
            return Navegar(new Uri(uri).AbsoluteUri, "NAVIGATE " + uri, true, -1, null);
        }

        public CoreWebView2NewWindowRequestedEventArgs RaiseNewWindowRequested(string uri)
        {
            var a = new CoreWebView2NewWindowRequestedEventArgs(uri);
            a.Concluir = () =>
            {
                if (a.NewWindow != null) a.NewWindow.Navigate(uri);
                else if (!a.Handled) _view.Registrar("NEW_WINDOW " + uri);
            };
            NaUi(() => NewWindowRequested?.Invoke(this, a));
            if (!a.Adiado) a.Concluir();
            return a;
        }

        public CoreWebView2DownloadStartingEventArgs RaiseDownloadStarting(string uri, string resultFilePath)
        {
            var op = new CoreWebView2DownloadOperation(this, uri, resultFilePath);
            var a = new CoreWebView2DownloadStartingEventArgs(op, resultFilePath);
            a.Concluir = () =>
            {
                if (a.Cancel) { op.Recusar(); return; }
                op.ResultFilePath = a.ResultFilePath;
                _view.Registrar("DOWNLOAD " + uri + " -> " + a.ResultFilePath);
                op.Iniciar(false);
            };
            NaUi(() => DownloadStarting?.Invoke(this, a));
            if (!a.Adiado) a.Concluir();
            return a;
        }

        public CoreWebView2WebResourceRequestedEventArgs RaiseWebResourceRequested(string uri, CoreWebView2WebResourceContext context = CoreWebView2WebResourceContext.Other)
        {
            var req = new CoreWebView2WebResourceRequest(uri);
            req.Headers.SetHeader("User-Agent", Settings.UserAgent);
            var a = new CoreWebView2WebResourceRequestedEventArgs(req, context);
            bool filtrado;
            lock (_lock) filtrado = _filtros.Any(f => (f.Item2 == CoreWebView2WebResourceContext.All || f.Item2 == context) && f.Item1.IsMatch(uri));
            if (filtrado) NaUi(() => WebResourceRequested?.Invoke(this, a));
            return a;
        }

        // ---- Interno ----
        private CoreWebView2NavigationStartingEventArgs Navegar(string uri, string registro, bool doUsuario, int posHistorico, string titulo)
        {
            var a = new CoreWebView2NavigationStartingEventArgs(uri, doUsuario, (ulong)Interlocked.Increment(ref _navId));
            NaUi(() =>
            {
                NavigationStarting?.Invoke(this, a);
                if (a.Cancel)
                {
                    NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(false, CoreWebView2WebErrorStatus.OperationCanceled, a.NavigationId));
                    return;
                }
                bool recarga = registro.StartsWith("RELOAD ");
                lock (_lock)
                {
                    _navigations.Add(registro);
                    if (posHistorico < 0)
                    {
                        if (_posHistorico + 1 < _historico.Count) _historico.RemoveRange(_posHistorico + 1, _historico.Count - _posHistorico - 1);
                        _historico.Add(uri);
                        _posHistorico = _historico.Count - 1;
                    }
                    else _posHistorico = posHistorico;
                }
                _view.Registrar(registro);
                Source = uri;
                if (!recarga) SourceChanged?.Invoke(this, new CoreWebView2SourceChangedEventArgs(true));
                HistoryChanged?.Invoke(this, null);
                string[] doc;
                lock (_lock) doc = _scriptsDocumento.ToArray();
                foreach (var s in doc) RodarScript(s);
                DocumentTitle = titulo ?? uri;
                DocumentTitleChanged?.Invoke(this, null);
                NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(true, CoreWebView2WebErrorStatus.Unknown, a.NavigationId));
            });
            return a;
        }

        private void RodarScript(string script)
        {
            lock (_lock) _scripts.Add(script);
            _view.Registrar("SCRIPT " + script);
            ScriptRun?.Invoke(script);
        }

        private void RegistrarMensagem(string mensagem)
        {
            lock (_lock) _posted.Add(mensagem);
            _view.Registrar("POST_MESSAGE " + mensagem);
        }

        // Executa na thread da UI do controle e espera (ou aqui mesmo, se já estiver nela ou se não houver janela)
        internal void NaUi(Action acao)
        {
            if (_view.IsHandleCreated && _view.InvokeRequired) _view.Invoke(acao); else acao();
        }

        // Enfileira na thread da UI sem esperar (eventos dos downloads)
        internal void Postar(Action acao)
        {
            if (_view.IsHandleCreated && !_view.IsDisposed)
                try { _view.BeginInvoke(acao); return; } catch (InvalidOperationException) { }
            acao();
        }

        internal static bool EhJson(string texto)
        {
            if (string.IsNullOrWhiteSpace(texto)) return false;
            try
            {
                using (var r = JsonReaderWriterFactory.CreateJsonReader(Encoding.UTF8.GetBytes(texto), XmlDictionaryReaderQuotas.Max))
                    while (r.Read()) { }
                return true;
            }
            catch (Exception) { return false; }
        }

        internal static string ParaJson(string texto)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in texto)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }

    public class CoreWebView2Settings
    {
        public bool AreDevToolsEnabled { get; set; } = true;
        public bool AreDefaultContextMenusEnabled { get; set; } = true;
        public bool IsStatusBarEnabled { get; set; } = true;
        public bool IsZoomControlEnabled { get; set; } = true;
        public bool IsBuiltInErrorPageEnabled { get; set; } = true;
        public bool IsWebMessageEnabled { get; set; } = true;
        public string UserAgent { get; set; } = "Mozilla/5.0 (Windows NT 10.0; Win64; x64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0.0.0 Safari/537.36 Edg/120.0.0.0";
    }

    public class CoreWebView2Environment
    {
        // Como no runtime: a mesma pasta de dados do usuário é o mesmo perfil (mesmos cookies)
        private static readonly Dictionary<string, CoreWebView2CookieManager> Perfis = new Dictionary<string, CoreWebView2CookieManager>(StringComparer.OrdinalIgnoreCase);

        private CoreWebView2Environment(string userDataFolder)
        {
            UserDataFolder = userDataFolder;
            lock (Perfis)
            {
                if (!Perfis.TryGetValue(userDataFolder, out var cookies)) Perfis[userDataFolder] = cookies = new CoreWebView2CookieManager();
                Cookies = cookies;
            }
        }

        public string UserDataFolder { get; }
        internal CoreWebView2CookieManager Cookies { get; }

        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null)
        {
            string pasta = userDataFolder ?? System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName + ".WebView2");
            return Task.FromResult(new CoreWebView2Environment(pasta));
        }

        public CoreWebView2WebResourceResponse CreateWebResourceResponse(System.IO.Stream Content, int StatusCode, string ReasonPhrase, string Headers)
        {
            var resp = new CoreWebView2WebResourceResponse(Content, StatusCode, ReasonPhrase);
            foreach (var linha in (Headers ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i = linha.IndexOf(':');
                if (i > 0) resp.Headers.AppendHeader(linha.Substring(0, i).Trim(), linha.Substring(i + 1).Trim());
            }
            return resp;
        }
    }
}
