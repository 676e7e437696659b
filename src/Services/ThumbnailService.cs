/*
 * Loads thumbnail images for a batch of requests, taking each from the shared cache or else
 * downloading it through the Telegram Bot API. Each image found is pushed into the WebView2 page
 * as JSON, and requests are handled one after another.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

namespace MelteTec.Services
{
    public class ThumbnailService
    {
        private static readonly HttpClient _httpClient = new HttpClient();

        public static async Task ProcessThumbnails(WebView2 webView, List<ThumbnailRequest> requests)
        {
            foreach (var req in requests)
            {
                // Requests without a thumbnail id are skipped and send no callback to the page.
                if (string.IsNullOrEmpty(req.ThumbnailId)) continue;

                // The cache is keyed by the numeric file id, not by the thumbnail id used for
                // downloading.
                byte[] imgData = SecureCacheManager.Instance.Get(req.FileId.ToString());
                if (imgData == null)
                {
                    imgData = await FetchFromTelegram(req.ThumbnailId, req.BotToken);
                    // A failed download is not cached, so a later call retries that request.
                    if (imgData != null)
                        SecureCacheManager.Instance.Store(req.FileId.ToString(), imgData);
                }

                if (imgData != null)
                {
                    string base64 = Convert.ToBase64String(imgData);
                    string jsonPayload = JsonConvert.SerializeObject(new { id = req.FileId, data = "data:image/jpeg;base64," + base64 });
                    // Invoke runs the script call on the control's UI thread.
                    webView.Invoke(new Action(() => {
                        webView.ExecuteScriptAsync($"window.driveInstance.onThumbnailLoaded({jsonPayload});");
                    }));
                }
            }
        }

        private static async Task<byte[]> FetchFromTelegram(string fileId, string botToken)
        {
            try
            {
                // getFile returns a file_path, which the second request appends to the file
                // download URL.
                string resp = await _httpClient.GetStringAsync($"{Config.TelegramApiUrl}/bot{botToken}/getFile?file_id={fileId}");
                dynamic data = JsonConvert.DeserializeObject(resp);
                string path = data.result.file_path;
                return await _httpClient.GetByteArrayAsync($"{Config.TelegramApiUrl}/file/bot{botToken}/{path}");
            }
            catch { return null; }
        }
    }

    public class ThumbnailRequest { public int FileId { get; set; } public string ThumbnailId { get; set; } public string BotToken { get; set; } }
}
