using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;

namespace MelteTec
{
    /// <summary>
    /// Um único CoreWebView2Environment para todas as janelas (drive, navegador, player, ferramentas):
    /// mesma pasta de dados = mesmo perfil, cookies e cache, e um só processo do navegador.
    /// </summary>
    public static class KFWebViewManager
    {
        private static Task<CoreWebView2Environment> _env;

        public static Task<CoreWebView2Environment> GetEnvironmentAsync()
        {
            // Se a criação falhou (ex.: runtime ausente), tenta de novo na próxima janela
            if (_env == null || _env.IsFaulted || _env.IsCanceled)
                _env = CoreWebView2Environment.CreateAsync(null, Config.extraPathEnd + "WebView2");
            return _env;
        }
    }
}
