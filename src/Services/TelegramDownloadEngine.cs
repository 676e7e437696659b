/*
 * Downloads a file stored as numbered parts through the Telegram Bot API into one preallocated
 * local file, resuming from the part positions recorded in a DownloadState. BaixarArquivo sizes
 * the target file, then starts one task per missing part, with at most three running at once. Each
 * task calls BaixarEValidarParteComRetry, which resolves the part through getFile, checks the MD5
 * of the fetched bytes and writes them at the part's offset. Finished positions go into the shared
 * state under a lock, so the caller can save it and resume later.
 */
using MelteTec.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace MelteTec.Services
{
    public class TelegramDownloadEngine
    {
        private readonly string _botToken;
        private readonly HttpClient _client;
        private const int CHUNK_SIZE = 10 * 1024 * 1024;

        public TelegramDownloadEngine(string botToken)
        {
            _botToken = botToken;
            _client = new HttpClient() { Timeout = TimeSpan.FromMinutes(10) };
        }

        public async Task BaixarArquivo(FileRecord file, DownloadState state, CancellationToken ct)
        {
            // A missing file, or one whose length differs from FileSize, is recreated at full
            // length and its recorded positions are cleared, because none of its bytes can be
            // relied on; for example, a 20 MB leftover for a 25 MB file starts over.
            if (!File.Exists(state.LocalPath))
            {
                state.CompletedPositions.Clear(); // arquivo novo: nenhuma parte está nele
                using (FileStream fs = new FileStream(state.LocalPath, FileMode.Create))
                {
                    fs.SetLength(file.FileSize);
                }
            }
            else if (new FileInfo(state.LocalPath).Length != file.FileSize)
            {
                state.CompletedPositions.Clear();
                using (FileStream fs = new FileStream(state.LocalPath, FileMode.Create))
                {
                    fs.SetLength(file.FileSize);
                }
            }

            // All tasks are created up front, and each queues here, so at most three parts
            // download at once.
            SemaphoreSlim semaphore = new SemaphoreSlim(3);
            List<Task> tasks = new List<Task>();

            foreach (var part in file.FileParts.OrderBy(p => p.position))
            {
                if (ct.IsCancellationRequested)
                {
                    break;
                }

                bool jaBaixada;
                // Uses the same lock that the tasks take when they add positions, because
                // List<int> is not safe for concurrent use.
                lock (state) jaBaixada = state.CompletedPositions.Contains(part.position);
                if (jaBaixada)
                {
                    continue;
                }

                tasks.Add(Task.Run(async () =>
                {
                    // If cancellation arrives during the wait, this throws before the try, so a
                    // slot that was never taken is not released.
                    await semaphore.WaitAsync(ct);
                    try
                    {
                        if (ct.IsCancellationRequested) return;
                        bool success = await BaixarEValidarParteComRetry(part, file.FileParts, state.LocalPath, 3, ct);
                        if (success)
                        {
                            // The position and both progress counters are updated inside one lock,
                            // so the part count and the byte total stay in step with
                            // CompletedPositions.
                            lock (state)
                            {
                                state.CompletedPositions.Add(part.position);
                                TransferStatus currentDownload = TransferManager.Instance.CurrentDownload;
                                if (currentDownload != null)
                                {
                                    lock (currentDownload)
                                    {
                                        currentDownload.CurrentPart++;
                                    }
                                }
                                TransferManager.Instance.UpdateDownloadProgress(part.part_size);
                                return;
                            }
                        }
                    }
                    finally
                    {
                        semaphore.Release();
                    }
                }, ct));
            }

            // Pausa (cancelamento): as partes em curso terminam ou param; quem chama guarda o estado
            try { await Task.WhenAll(tasks); } catch (OperationCanceledException) when (ct.IsCancellationRequested) { }
        }

        /// <summary>
        /// Throws when the last attempt fails, so that part's task faults and the WhenAll in
        /// BaixarArquivo rethrows the error. Cancellation is rethrown unchanged and is never
        /// retried.
        /// </summary>
        public async Task<bool> BaixarEValidarParteComRetry(FilePart part, List<FilePart> allParts, string destPath, int retries, CancellationToken ct)
        {
            // Connectivity is checked once per part, not before each retry.
            await NetworkMonitor.Instance.EnsureConnectivityAsync(true, _botToken);
            for (int i = 0; i < retries; i++)
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                    string requestUri = Config.TelegramApiUrl + "/bot" + _botToken + "/getFile?file_id=" + part.file_id_telegram;
                    var getFileJson = JsonConvert.DeserializeObject<dynamic>(await (await _client.GetAsync(requestUri, ct)).Content.ReadAsStringAsync());
                    string filePath = getFileJson.result.file_path;
                    string downloadUri = Config.TelegramApiUrl + "/file/bot" + _botToken + "/" + filePath;
                    byte[] bytes = await (await _client.GetAsync(downloadUri, ct)).EnsureSuccessStatusCode().Content.ReadAsByteArrayAsync();
                    ct.ThrowIfCancellationRequested();
                    using (MD5 md5 = MD5.Create())
                    {
                        string md5Hash = BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "").ToLower();
                        // A hash mismatch counts as an ordinary failure and leads to another
                        // attempt.
                        if (md5Hash != part.hash_md5)
                        {
                            throw new Exception("MD5 não confere");
                        }
                    }

                    // Parts are laid out in position order, so the offset is the sum of the sizes
                    // of all lower positions; with sizes of 10 MB, 10 MB and 4 MB, position 2
                    // starts at 20 MB.
                    long byteOffset = allParts.Where(p => p.position < part.position).Sum(p => p.part_size);
                    try
                    {
                        // FileShare.ReadWrite lets the concurrent part tasks hold the file open at
                        // the same time, and each one writes only its own range.
                        using (FileStream fs = new FileStream(destPath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                        {
                            fs.Seek(byteOffset, SeekOrigin.Begin);
                            await fs.WriteAsync(bytes, 0, bytes.Length, ct);
                        }
                    }
                    catch (IOException)
                    {
                        // An IO error waits one second and then reaches the general handler, which
                        // waits two more seconds before the next attempt.
                        await Task.Delay(1000);
                        throw;
                    }
                    return true;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    if (i == retries - 1)
                    {
                        throw new Exception($"Parte {part.position} falhou após {retries} tentativas: {ex.Message}", ex);
                    }
                    await Task.Delay(2000, ct);
                }
            }
            return false;
        }
    }

    public class DownloadState
    {
        public int FileId { get; set; }
        public string LocalPath { get; set; }
        public long TotalSize { get; set; }
        /// <summary>
        /// This list is serialized with the state, so a later run skips these positions;
        /// BaixarArquivo clears it whenever it recreates the local file.
        /// </summary>
        public List<int> CompletedPositions { get; set; } = new List<int>();
        public bool IsActive { get; set; }

        /// <summary>
        /// This property is not serialized, so a reloaded state always starts with IsPaused false.
        /// </summary>
        [JsonIgnore]
        public bool IsPaused { get; set; }
    }
}
