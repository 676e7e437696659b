/*
 * Holds callers until the app's API, and on request the Telegram bot API, answers, while showing
 * connection status on a WebView page. Configure must be called first to set the WebView and the
 * API base URL. EnsureConnectivityAsync probes the API health check, optionally the bot's getMe,
 * and a general internet URL when the API fails. It then either reports online and returns, or
 * counts down 30 seconds with a failure message and tries again. Status reaches the page as a
 * "network-status" DOM event.
 */
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

namespace MelteTec.Services
{
    public class NetworkMonitor
    {
        private static NetworkMonitor _instance;
        /// <summary>
        /// Allows one check loop at a time. Callers that arrive during a check wait for it to end
        /// and return without probing themselves.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private bool _isChecking = false;

        public NetworkMonitor() { }


        /// <summary>
        /// Shared client with a 5-second timeout, so an unresponsive server fails a probe after
        /// about 5 seconds instead of hanging.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient {
            Timeout = TimeSpan.FromSeconds(5)
        };



        public static NetworkMonitor Instance => _instance ?? (_instance = new NetworkMonitor());

        private WebView2 _webView;
        private string _apiUrl;
        public void Configure(WebView2 webView, string apiUrl)
        {
            _webView = webView;
            // A trailing slash is ensured so that "health-check" is appended as its own path
            // segment.
            _apiUrl = apiUrl.EndsWith("/") ? apiUrl : apiUrl + "/";
        }

        public async Task EnsureConnectivityAsync(bool checkTelegram = false, string botToken = null)
        {
            // A caller that finds a check running waits for the running loop to release the
            // semaphore, releases it at once and returns. Its own checkTelegram and botToken are
            // not used.
            if (_isChecking) {
                await _semaphore.WaitAsync();
                _semaphore.Release();
                return; 
            }

            await _semaphore.WaitAsync();
            _isChecking = true;

            try
            {
                while (true)
                {
                    // 1. Check API Health via JSON status
                    bool apiOk = await CheckApiHealth();

                    // 2. Check Telegram if needed
                    bool telegramOk = true;
                    if (checkTelegram)
                    {
                        telegramOk = await CheckTelegramHealth(botToken);
                    }

                    // 3. Check Internet if API failed
                    bool hasInternet = apiOk || await CheckInternet();

                    // Only success leaves the loop; on failure it retries indefinitely, so the
                    // caller waits until the services come back.
                    if (apiOk && telegramOk)
                    {
                        NotifyUI(true, "Conectado");
                        return;
                    }

                    // Determine failure message
                    string errorMsg = !hasInternet ? (Properties.Resources.Msg_No_internet_connection ?? "") : 
                                      !apiOk ? (Properties.Resources.Msg_ZalriTia_server_unavailable ?? "") :
                                      (Properties.Resources.Msg_Telegram_API_is_down ?? "");

                    // The message names the first failing cause in this order: no internet, then
                    // API down, then Telegram down. It is refreshed each second from 30 down to 1
                    // before the next round.
                    for (int i = 30; i > 0; i--)
                    {
                        NotifyUI(false, $"{errorMsg}. {Properties.Resources.Msg_Trying_again_in} {i}s...");
                        await Task.Delay(1000);
                    }
                }
            }
            finally
            {
                // Cleared before the release, so a waiter woken by that release sees no check in
                // progress.
                _isChecking = false; 
                _semaphore.Release();
            }
        }

        private async Task<bool> CheckApiHealth()
        {
            try
            {
                // Ping our simple health-check endpoint
                var response = await _httpClient.GetAsync(_apiUrl + "health-check");
                if (!response.IsSuccessStatusCode) return false;

                var json = await response.Content.ReadAsStringAsync();
                // The body must be JSON whose status equals "OK". Any other status, a non-success
                // code, a timeout or a parse error counts as down.
                dynamic data = JsonConvert.DeserializeObject(json);
                
                // Verify the specific status field from our controller
                return data?.status == "OK";
            }
            catch { return false; }
        }

        private async Task<bool> CheckTelegramHealth(string token)
        {
            // With no token there is nothing to test, so Telegram counts as healthy.
            if (string.IsNullOrEmpty(token)) return true;
            try
            {
                var res = await _httpClient.GetAsync($"{Config.TelegramApiUrl}/bot{token}/getMe");
                return res.IsSuccessStatusCode;
            }
            catch { return false; }
        }

        private async Task<bool> CheckInternet()
        {
            try
            {
                // Check connectivity via Cloudflare DNS (highly stable)
                var response = await _httpClient.GetAsync(Config.InternetCheckUrl);
                return response.IsSuccessStatusCode;
            }
            catch { return false; }
        }

        private void NotifyUI(bool online, string message)
        {
            // Nothing is sent until the WebView has a window handle. BeginInvoke then posts the
            // script to the UI thread without waiting for it.
            if (_webView == null || !_webView.IsHandleCreated) return;

            var status = new { online, message };
            var json = JsonConvert.SerializeObject(status);
            
            _webView.BeginInvoke(new Action(() => {
                _ = _webView.ExecuteScriptAsync($"window.dispatchEvent(new CustomEvent('network-status', {{ detail: {json} }}));");
            }));
        }
    }
}
