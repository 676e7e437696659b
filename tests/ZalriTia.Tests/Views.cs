using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;

namespace ZalriTia.Tests
{
    /// <summary>Acha o WebView2 de uma janela e espera pelo que os scripts dela pedem à página.</summary>
    public static class Views
    {
        public static WebView2 Find(Control root) =>
            root as WebView2 ?? root.Controls.Cast<Control>().Select(Find).FirstOrDefault(w => w != null);

        public static WebView2 Ready(Form form)
        {
            var wv = Ui.Run(() => Find(form));
            Ui.WaitUntil(() => wv.CoreWebView2 != null, what: "CoreWebView2");
            return wv;
        }

        // Postado: um pedido que abre uma pergunta modal não prende o teste
        public static void Deliver(WebView2 wv, string message) => Ui.Post(() => wv.CoreWebView2.DeliverWebMessage(message));

        /// <summary>O primeiro script rodado que começa com o prefixo (espera por ele).</summary>
        public static string WaitScript(WebView2 wv, string prefix, int skip = 0, int timeoutMs = 30000)
        {
            string found = null;
            Ui.WaitUntil(() => (found = wv.CoreWebView2.ScriptsRun.Where(s => s.StartsWith(prefix)).Skip(skip).FirstOrDefault()) != null, timeoutMs, prefix);
            return found;
        }
    }
}
