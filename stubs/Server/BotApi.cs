// Stand-in for the Telegram Bot API (/telegram/bot<token>/<method>, /telegram/file/bot<token>/<path>):
// the groups' bots, each a member of its group's chat, keep the documents sent to them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public partial class StandInServer
    {
        private const long BotDownloadLimit = 20 * 1024 * 1024; // getFile: "file is too big" acima de 20 MB
        private readonly Dictionary<string, int> _messageIds = new Dictionary<string, int>();
        private int _docSeq;

        private static object BotError(int code, string description) => new { ok = false, error_code = code, description };

        private void Bot(HttpListenerContext c, string rest)
        {
            int slash = rest.IndexOf('/');
            string token = slash < 0 ? rest : rest.Substring(0, slash), method = slash < 0 ? "" : rest.Substring(slash + 1);

            // Parâmetros: query string, form, JSON ou multipart
            var p = new Dictionary<string, string>();
            foreach (string k in c.Request.QueryString) if (k != null) p[k] = c.Request.QueryString[k];
            byte[] body = ReadBody(c.Request);
            string ct = c.Request.ContentType ?? "";
            Part document = null;
            if (ct.StartsWith("multipart/form-data"))
            {
                foreach (var part in ParseMultipart(ct, body))
                {
                    if (part.Name == "document") document = part;
                    else p[part.Name] = Encoding.UTF8.GetString(part.Data);
                }
            }
            else if (ct.StartsWith("application/json")) foreach (var kv in ParseJson(body)) p[kv.Key] = kv.Value.ToString();
            else if (body.Length > 0) foreach (var kv in ParseForm(Encoding.UTF8.GetString(body))) p[kv.Key] = kv.Value;

            lock (Sync)
            {
                var groups = Groups.Where(g => g.bot_token == token).ToList();
                if (token.Length == 0 || groups.Count == 0) { Json(c, 401, BotError(401, "Unauthorized")); return; }
                var bot = groups[0];
                long.TryParse(token.Split(':')[0], out long botId);

                switch (method.ToLowerInvariant())
                {
                    case "getme":
                        Json(c, 200, new { ok = true, result = new { id = botId, is_bot = true, first_name = bot.name + " Bot", username = bot.bot_username } });
                        return;

                    case "senddocument":
                        p.TryGetValue("chat_id", out var chatId);
                        if (string.IsNullOrEmpty(chatId)) { Json(c, 400, BotError(400, "Bad Request: chat_id is empty")); return; }
                        if (!groups.Any(g => g.telegram_chat_id == chatId)) { Json(c, 400, BotError(400, "Bad Request: chat not found")); return; }
                        if (document == null || document.Data.Length == 0) { Json(c, 400, BotError(400, "Bad Request: there is no document in the request")); return; }
                        var doc = StoreDocument(token, chatId, string.IsNullOrEmpty(document.FileName) ? "document" : document.FileName,
                            string.IsNullOrEmpty(document.ContentType) ? "application/octet-stream" : document.ContentType, document.Data);
                        Json(c, 200, new
                        {
                            ok = true,
                            result = new
                            {
                                doc.message_id,
                                from = new { id = botId, is_bot = true, first_name = bot.name + " Bot", username = bot.bot_username },
                                chat = new { id = long.Parse(chatId), title = groups.First(g => g.telegram_chat_id == chatId).name, type = "supergroup" },
                                date = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                                document = new { doc.file_name, doc.mime_type, doc.file_id, doc.file_unique_id, file_size = doc.data.Length }
                            }
                        });
                        return;

                    case "getfile":
                        p.TryGetValue("file_id", out var fileId);
                        if (fileId == null || !Documents.TryGetValue(fileId, out var d) || d.bot_token != token)
                        { Json(c, 400, BotError(400, "Bad Request: invalid file_id")); return; }
                        if (d.data.Length > BotDownloadLimit) { Json(c, 400, BotError(400, "Bad Request: file is too big")); return; }
                        Json(c, 200, new { ok = true, result = new { d.file_id, d.file_unique_id, file_size = d.data.Length, d.file_path } });
                        return;

                    default:
                        Json(c, 404, BotError(404, "Not Found: method not found"));
                        return;
                }
            }
        }

        private void BotFile(HttpListenerContext c, string rest)
        {
            int slash = rest.IndexOf('/');
            string token = slash < 0 ? rest : rest.Substring(0, slash), path = slash < 0 ? "" : rest.Substring(slash + 1);
            TgDocument doc;
            lock (Sync) doc = Documents.Values.FirstOrDefault(d => d.bot_token == token && d.file_path == path);
            if (doc == null || doc.data.Length > BotDownloadLimit) { Json(c, 404, BotError(404, "Not Found")); return; }
            using (var ms = new MemoryStream(doc.data, false)) ServeRange(c, ms, doc.data.Length, doc.mime_type);
        }

        // Guarda um documento como mensagem do bot no chat (chamar dentro de lock (Sync))
        private TgDocument StoreDocument(string botToken, string chatId, string fileName, string mime, byte[] data)
        {
            _messageIds.TryGetValue(chatId, out int mid);
            _messageIds[chatId] = ++mid;
            string ext = Path.GetExtension(fileName);
            var doc = new TgDocument
            {
                file_id = "BQACAgEAAx" + RandomToken(48),
                file_unique_id = "AgAD" + RandomToken(9),
                bot_token = botToken,
                chat_id = chatId,
                message_id = mid,
                file_name = fileName,
                mime_type = mime,
                file_path = "documents/file_" + (++_docSeq) + (string.IsNullOrEmpty(ext) ? "" : ext),
                data = data
            };
            Documents[doc.file_id] = doc;
            return doc;
        }
    }
}
