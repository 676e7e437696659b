using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using MelteTec.Models;
using Newtonsoft.Json.Linq;

namespace MelteTec.Services
{
    /// <summary>
    /// Envia arquivos em partes de CHUNK_SIZE para o chat do grupo (Bot API sendDocument)
    /// e registra o arquivo e cada parte na API do Drive.
    /// </summary>
    public class TelegramUploadEngine
    {
        public static readonly int CHUNK_SIZE = Config.CHUNK_SIZE;

        // Um único controlador de fluxo para todos os envios (limite por chat)
        private static readonly RateLimiter _rateLimiter = new RateLimiter();
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };

        private static readonly Dictionary<string, string> _mimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".mp4", "video/mp4" }, { ".mkv", "video/x-matroska" }, { ".webm", "video/webm" }, { ".avi", "video/x-msvideo" },
            { ".mov", "video/quicktime" }, { ".wmv", "video/x-ms-wmv" }, { ".flv", "video/x-flv" }, { ".mp3", "audio/mpeg" },
            { ".wav", "audio/wav" }, { ".ogg", "audio/ogg" }, { ".flac", "audio/flac" }, { ".m4a", "audio/mp4" },
            { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".png", "image/png" }, { ".gif", "image/gif" },
            { ".webp", "image/webp" }, { ".bmp", "image/bmp" }, { ".pdf", "application/pdf" }, { ".zip", "application/zip" },
            { ".txt", "text/plain" }, { ".json", "application/json" }
        };

        private readonly string _botToken;

        public TelegramUploadEngine(string botToken)
        {
            _botToken = botToken;
        }

        public static string GetMimeType(string path)
        {
            return _mimeTypes.TryGetValue(Path.GetExtension(path) ?? "", out var mime) ? mime : "application/octet-stream";
        }

        private static string Hex(byte[] hash) => BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();

        // SHA-256 e MD5 do arquivo inteiro numa só leitura, com progresso (0-100)
        public static Task<FileHashes> CalculateHashesAsync(string path, Action<int> percent)
        {
            return Task.Run(() =>
            {
                using (var sha = SHA256.Create())
                using (var md5 = MD5.Create())
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    byte[] buffer = new byte[1024 * 1024];
                    long total = fs.Length, lidos = 0;
                    int n, ultimo = -1;
                    while ((n = fs.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        sha.TransformBlock(buffer, 0, n, null, 0);
                        md5.TransformBlock(buffer, 0, n, null, 0);
                        lidos += n;
                        int p = (int)(lidos * 100 / total);
                        if (p != ultimo) { ultimo = p; percent?.Invoke(p); }
                    }
                    sha.TransformFinalBlock(buffer, 0, 0);
                    md5.TransformFinalBlock(buffer, 0, 0);
                    return new FileHashes { SHA256 = Hex(sha.Hash), MD5 = Hex(md5.Hash) };
                }
            });
        }

        public string CalculateSHA256(string path)
        {
            using (var sha = SHA256.Create())
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                return Hex(sha.ComputeHash(fs));
        }

        // Cria o registro do arquivo na API (status pendente até UpdateFileStatus "success")
        public async Task<FileRecord> PrepararUpload(string path, int groupId, string parentId, FileHashes hashes = null)
        {
            var fi = new FileInfo(path);
            if (hashes == null) hashes = await CalculateHashesAsync(path, null);

            var payload = new
            {
                name = fi.Name,
                file_size = fi.Length,
                mime_type = GetMimeType(fi.Name),
                q_parts = (int)Math.Ceiling((double)fi.Length / CHUNK_SIZE),
                group_id = groupId,
                bot_id = _botToken,
                parent_id = parentId,
                hash = hashes.SHA256,
                hash_md5 = hashes.MD5
            };
            return await DriveApiService.CreateFileRecord(payload);
        }

        // Lê a parte partIndex (0-based), envia ao chat e registra na API com posição 1-based
        public async Task ProcessarParte(string path, int partIndex, FileRecord fileRecord, string chatId)
        {
            byte[] data;
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                long offset = (long)partIndex * CHUNK_SIZE;
                data = new byte[(int)Math.Min(CHUNK_SIZE, fs.Length - offset)];
                fs.Seek(offset, SeekOrigin.Begin);
                int lidos = 0, n;
                while (lidos < data.Length && (n = fs.Read(data, lidos, data.Length - lidos)) > 0) lidos += n;
            }

            string md5;
            using (var m = MD5.Create()) md5 = Hex(m.ComputeHash(data));

            int position = partIndex + 1;
            await _rateLimiter.WaitToProceed(chatId);

            string fileIdTelegram;
            using (var form = new MultipartFormDataContent())
            {
                form.Add(new StringContent(chatId), "chat_id");
                form.Add(new ByteArrayContent(data), "document", $"{fileRecord.name}.part{position}");

                using (var response = await _client.PostAsync($"{Config.TelegramApiUrl}/bot{_botToken}/sendDocument", form))
                {
                    string body = await response.Content.ReadAsStringAsync();
                    JObject json = null;
                    try { json = JObject.Parse(body); } catch { }
                    if (!response.IsSuccessStatusCode || json?["ok"]?.Value<bool>() != true)
                        throw new Exception($"Telegram ({(int)response.StatusCode}): {json?["description"] ?? body}");
                    fileIdTelegram = (string)json["result"]["document"]["file_id"];
                }
            }

            await DriveApiService.SavePart(new FilePartPayload
            {
                file_id = fileRecord.id,
                position = position,
                part_size = data.Length,
                hash_md5 = md5,
                file_id_telegram = fileIdTelegram
            });
        }
    }
}
