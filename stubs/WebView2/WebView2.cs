// Stand-in for Microsoft.Web.WebView2.WinForms.WebView2 (WebView2 SDK WinForms control): there is no Edge WebView2 runtime
// here. It renders nothing: where the page would be it lists what the code asked of the page (navigations, scripts) and
// its input line delivers the typed text as the page's web message (CoreWebView2.DeliverWebMessage).
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        private readonly ListBox _lista = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, HorizontalScrollbar = true };
        private readonly TextBox _entrada = new TextBox { Dock = DockStyle.Bottom };
        private Task _init;
        private Uri _source;
        private double _zoom = 1.0;

        public WebView2()
        {
            Controls.Add(_lista);
            Controls.Add(_entrada);
            _entrada.KeyDown += (s, e) =>
            {
                if (e.KeyCode != Keys.Enter) return;
                e.SuppressKeyPress = true;
                string texto = _entrada.Text;
                _entrada.Clear();
                CoreWebView2?.DeliverWebMessage(texto);
            };
        }

        public CoreWebView2 CoreWebView2 { get; private set; }
        public Color DefaultBackgroundColor { get; set; } = Color.White;

        public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;
        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;
        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;
        public event EventHandler<CoreWebView2SourceChangedEventArgs> SourceChanged;
        public event EventHandler<EventArgs> ZoomFactorChanged;

        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            return _init ?? (_init = Inicializar(environment));
        }

        // Como o controle real, a inicialização termina depois (a continuação volta à thread da UI mais tarde)
        private async Task Inicializar(CoreWebView2Environment env)
        {
            await Task.Yield();
            env = env ?? await CoreWebView2Environment.CreateAsync();
            var core = new CoreWebView2(env, this);
            core.WebMessageReceived += (s, e) => WebMessageReceived?.Invoke(this, e);
            core.NavigationStarting += (s, e) => NavigationStarting?.Invoke(this, e);
            core.NavigationCompleted += (s, e) => NavigationCompleted?.Invoke(this, e);
            core.SourceChanged += (s, e) => SourceChanged?.Invoke(this, e);
            CoreWebView2 = core;
            CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs(null));
            if (_source != null) core.Navigate(_source.AbsoluteUri);
        }

        // Como no SDK: definir Source antes da inicialização inicia o CoreWebView2 com o ambiente padrão e navega depois
        public Uri Source
        {
            get => CoreWebView2 == null ? _source : new Uri(CoreWebView2.Source);
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                _source = value;
                if (CoreWebView2 != null) CoreWebView2.Navigate(value.AbsoluteUri);
                else _ = EnsureCoreWebView2Async();
            }
        }

        public double ZoomFactor
        {
            get => _zoom;
            set { if (_zoom == value) return; _zoom = value; ZoomFactorChanged?.Invoke(this, EventArgs.Empty); }
        }

        // Fundo transparente (sobre um vídeo, como no FrmMediaPlayer): cobre só uma faixa embaixo, a linha de entrada e as
        // últimas linhas da lista, e o que está por baixo aparece
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (DefaultBackgroundColor.A == 0)
            {
                int faixa = Math.Min(height, _entrada.Height + 4 * _lista.ItemHeight);
                y += height - faixa;
                height = faixa;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        public bool CanGoBack => CoreWebView2?.CanGoBack ?? false;
        public bool CanGoForward => CoreWebView2?.CanGoForward ?? false;
        public void GoBack() => CoreWebView2?.GoBack();
        public void GoForward() => CoreWebView2?.GoForward();
        public void Reload() => Core().Reload();
        public void Stop() => Core().Stop();
        public void NavigateToString(string htmlContent) => Core().NavigateToString(htmlContent);

        public async Task<string> ExecuteScriptAsync(string script)
        {
            return await Core().ExecuteScriptAsync(script);
        }

        private CoreWebView2 Core()
        {
            return CoreWebView2 ?? throw new InvalidOperationException("The instance of CoreWebView2 is uninitialized and unable to complete this operation. See EnsureCoreWebView2Async.");
        }

        // Uma linha na lista que ocupa o lugar da página (sempre na thread da UI)
        internal void Registrar(string linha)
        {
            if (IsDisposed) return;
            if (IsHandleCreated && InvokeRequired) { try { BeginInvoke((Action)(() => Registrar(linha))); } catch (InvalidOperationException) { } return; }
            if (linha.Length > 400) linha = linha.Substring(0, 400) + "…";
            _lista.Items.Add(linha);
            if (_lista.Items.Count > 1000) _lista.Items.RemoveAt(0);
            _lista.TopIndex = _lista.Items.Count - 1;
        }
    }
}
