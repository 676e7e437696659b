// Stand-in for the event args, cookies, web resource request/response and enums of Microsoft.Web.WebView2.Core
// (WebView2 SDK), with the SDK's public names and shapes; there is no Edge WebView2 runtime here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2WebErrorStatus { Unknown, OperationCanceled }
    public enum CoreWebView2CookieSameSiteKind { None, Lax, Strict }
    public enum CoreWebView2WebResourceContext { All, Document, Stylesheet, Image, Media, Font, Script, XmlHttpRequest, Fetch, Other }

    public class CoreWebView2InitializationCompletedEventArgs : EventArgs
    {
        internal CoreWebView2InitializationCompletedEventArgs(Exception ex) { InitializationException = ex; }
        public bool IsSuccess => InitializationException == null;
        public Exception InitializationException { get; }
    }

    public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
    {
        private readonly string _texto;
        internal CoreWebView2WebMessageReceivedEventArgs(string source, string texto, string json) { Source = source; _texto = texto; WebMessageAsJson = json; }
        public string Source { get; }
        public string WebMessageAsJson { get; }
        public string TryGetWebMessageAsString() => _texto;
    }

    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        internal CoreWebView2NavigationStartingEventArgs(string uri, bool doUsuario, ulong id) { Uri = uri; IsUserInitiated = doUsuario; NavigationId = id; }
        public string Uri { get; }
        public bool IsUserInitiated { get; }
        public bool IsRedirected => false;
        public ulong NavigationId { get; }
        public bool Cancel { get; set; }
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        internal CoreWebView2NavigationCompletedEventArgs(bool ok, CoreWebView2WebErrorStatus status, ulong id) { IsSuccess = ok; WebErrorStatus = status; NavigationId = id; }
        public bool IsSuccess { get; }
        public CoreWebView2WebErrorStatus WebErrorStatus { get; }
        public ulong NavigationId { get; }
    }

    public class CoreWebView2SourceChangedEventArgs : EventArgs
    {
        internal CoreWebView2SourceChangedEventArgs(bool novo) { IsNewDocument = novo; }
        public bool IsNewDocument { get; }
    }

    public class CoreWebView2Deferral
    {
        private Action _concluir;
        internal CoreWebView2Deferral(Action concluir) { _concluir = concluir; }
        public void Complete() => Interlocked.Exchange(ref _concluir, null)?.Invoke();
    }

    public class CoreWebView2NewWindowRequestedEventArgs : EventArgs
    {
        internal Action Concluir;
        internal bool Adiado;
        internal CoreWebView2NewWindowRequestedEventArgs(string uri) { Uri = uri; }
        public string Uri { get; }
        public bool IsUserInitiated => true;
        public CoreWebView2 NewWindow { get; set; }
        public bool Handled { get; set; }
        public CoreWebView2Deferral GetDeferral() { Adiado = true; return new CoreWebView2Deferral(Concluir); }
    }

    public class CoreWebView2DownloadStartingEventArgs : EventArgs
    {
        internal Action Concluir;
        internal bool Adiado;
        internal CoreWebView2DownloadStartingEventArgs(CoreWebView2DownloadOperation op, string caminho) { DownloadOperation = op; ResultFilePath = caminho; }
        public CoreWebView2DownloadOperation DownloadOperation { get; }
        public string ResultFilePath { get; set; }
        public bool Cancel { get; set; }
        public bool Handled { get; set; }
        public CoreWebView2Deferral GetDeferral() { Adiado = true; return new CoreWebView2Deferral(Concluir); }
    }

    public class CoreWebView2WebResourceRequestedEventArgs : EventArgs
    {
        internal CoreWebView2WebResourceRequestedEventArgs(CoreWebView2WebResourceRequest req, CoreWebView2WebResourceContext ctx) { Request = req; ResourceContext = ctx; }
        public CoreWebView2WebResourceRequest Request { get; }
        public CoreWebView2WebResourceContext ResourceContext { get; }
        public CoreWebView2WebResourceResponse Response { get; set; }
    }

    public class CoreWebView2WebResourceRequest
    {
        internal CoreWebView2WebResourceRequest(string uri) { Uri = uri; }
        public string Uri { get; set; }
        public string Method { get; set; } = "GET";
        public Stream Content { get; set; }
        public CoreWebView2HttpRequestHeaders Headers { get; } = new CoreWebView2HttpRequestHeaders();
    }

    public class CoreWebView2WebResourceResponse
    {
        internal CoreWebView2WebResourceResponse(Stream content, int status, string reason) { Content = content; StatusCode = status; ReasonPhrase = reason; }
        public Stream Content { get; set; }
        public int StatusCode { get; set; }
        public string ReasonPhrase { get; set; }
        public CoreWebView2HttpResponseHeaders Headers { get; } = new CoreWebView2HttpResponseHeaders();
    }

    public class CoreWebView2HttpRequestHeaders : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> _h = new List<KeyValuePair<string, string>>();
        internal CoreWebView2HttpRequestHeaders() { }
        public string GetHeader(string name) => _h.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        public bool Contains(string name) => _h.Any(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase));
        public void SetHeader(string name, string value) { RemoveHeader(name); _h.Add(new KeyValuePair<string, string>(name, value)); }
        public void RemoveHeader(string name) => _h.RemoveAll(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase));
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _h.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CoreWebView2HttpResponseHeaders : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> _h = new List<KeyValuePair<string, string>>();
        internal CoreWebView2HttpResponseHeaders() { }
        public void AppendHeader(string name, string value) => _h.Add(new KeyValuePair<string, string>(name, value));
        public string GetHeader(string name) => _h.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        public bool Contains(string name) => _h.Any(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase));
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _h.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CoreWebView2Cookie
    {
        private DateTime _expires;
        internal CoreWebView2Cookie(string name, string value, string domain, string path) { Name = name; Value = value; Domain = domain; Path = string.IsNullOrEmpty(path) ? "/" : path; }
        public string Name { get; }
        public string Value { get; set; }
        public string Domain { get; }
        public string Path { get; }
        public DateTime Expires { get => _expires; set { _expires = value; IsSession = false; } }
        public bool IsSession { get; private set; } = true;
        public bool IsHttpOnly { get; set; }
        public bool IsSecure { get; set; }
        public CoreWebView2CookieSameSiteKind SameSite { get; set; } = CoreWebView2CookieSameSiteKind.Lax;
        public System.Net.Cookie ToSystemNetCookie() => new System.Net.Cookie(Name, Value, Path, Domain) { HttpOnly = IsHttpOnly, Secure = IsSecure, Expires = IsSession ? DateTime.MinValue : Expires };
        internal CoreWebView2Cookie Copia() => (CoreWebView2Cookie)MemberwiseClone();

        // Domínio (com ou sem ponto inicial), caminho, Secure e validade, como o navegador escolhe os cookies de um endereço
        internal bool ServePara(Uri u)
        {
            string d = Domain.TrimStart('.');
            bool dominio = u.Host.Equals(d, StringComparison.OrdinalIgnoreCase) || u.Host.EndsWith("." + d, StringComparison.OrdinalIgnoreCase);
            return dominio && u.AbsolutePath.StartsWith(Path, StringComparison.Ordinal) && (!IsSecure || u.Scheme == "https")
                && (IsSession || Expires > DateTime.Now);
        }
    }

    public class CoreWebView2CookieManager
    {
        private readonly List<CoreWebView2Cookie> _cookies = new List<CoreWebView2Cookie>();
        internal CoreWebView2CookieManager() { }

        public CoreWebView2Cookie CreateCookie(string name, string value, string Domain, string Path) => new CoreWebView2Cookie(name, value, Domain, Path);

        public void AddOrUpdateCookie(CoreWebView2Cookie cookie)
        {
            lock (_cookies)
            {
                _cookies.RemoveAll(c => Igual(c, cookie));
                _cookies.Add(cookie.Copia());
            }
        }

        public void DeleteCookie(CoreWebView2Cookie cookie) { lock (_cookies) _cookies.RemoveAll(c => Igual(c, cookie)); }
        public void DeleteAllCookies() { lock (_cookies) _cookies.Clear(); }

        // uri vazio ou null: todos os cookies do perfil (como no SDK)
        public Task<List<CoreWebView2Cookie>> GetCookiesAsync(string uri)
        {
            Uri u = string.IsNullOrEmpty(uri) ? null : new Uri(uri);
            lock (_cookies)
                return Task.FromResult(_cookies.Where(c => u == null || c.ServePara(u)).Select(c => c.Copia()).ToList());
        }

        private static bool Igual(CoreWebView2Cookie a, CoreWebView2Cookie b) =>
            a.Name == b.Name && string.Equals(a.Domain, b.Domain, StringComparison.OrdinalIgnoreCase) && a.Path == b.Path;
    }
}
