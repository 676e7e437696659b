/*
 * Uploads one local file in chunks through TelegramUploadEngine, reporting progress to
 * TransferManager and keeping the server-side record current through DriveApiService. The order is
 * fixed: reject names over 255 characters, hash the whole file, then ask the server whether a file
 * with that SHA-256 can be resumed. If it can, the parts already stored are counted; if not, a new
 * record is prepared. The missing parts are then uploaded with at most three in flight, and the
 * record is marked as a success. Any exception after hashing is reported to TransferManager as a
 * failed upload and rethrown to the caller.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec.Models;

namespace MelteTec.Services
{
    public static class FileUploaderService
    {
        public static long chunkSize = Config.CHUNK_SIZE;

        // Cache em memória: "caminho|ticks" → hashes já calculados
        private static readonly Dictionary<string, FileHashes> _hashCache = new Dictionary<string, FileHashes>();

        /// <summary>
        /// groupId and parentId place the file on the server; chatId is only passed on to each part
        /// upload.
        /// </summary>
        public static async Task UploadSingleFileAsync(string filePath, int groupId, string botToken, string parentId, string chatId)
        {
            var fileName = Path.GetFileName(filePath);

            // --- TRAVA DE 255 CARACTERES ---
            if (fileName.Length > 255)
            {
                // Over-long names fail before any hashing. A one-file session is opened and
                // finished at once as an error, so the transfer list still shows the rejected
                // file.
                TransferManager.Instance.ResetSession(1, 0); // Inicia sessão de 1 arquivo
                TransferManager.Instance.StartUpload(fileName, 0, 0, 0);
                TransferManager.Instance.FinishUpload(false, $"Error: {Properties.Resources.Msg_maximum_255_characters}");

                // Avisa a interface na thread principal
                FrmDriveNavegador.Instance.Invoke((MethodInvoker)delegate {
                    // The WebView belongs to the UI thread, so the alert script is run through
                    // Invoke.
                    FrmDriveNavegador.Instance.webView.ExecuteScriptAsync($"window.driveInstance.alert('{Properties.Resources.Msg_Error_restoring}', `{Properties.Resources.Msg_filename_exceeds_255_character_limit}`)");
                });
                return;
            }
            // --------------------------------------------------

            ServicePointManager.DefaultConnectionLimit = 20;
            // Both settings are process-wide and affect every later connection made through
            // ServicePointManager, not just this upload.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var uploader = new TelegramUploadEngine(botToken);
            var fi = new FileInfo(filePath);
            long totalSize = fi.Length;

            // The part count rounds up. With a 10 MB chunk, a 25 MB file gives ceil(2.5) = 3
            // parts, and the last one holds 5 MB. A zero-byte file gives 0 parts, so no part task
            // starts and the record goes straight to success.
            int totalParts = (int)Math.Ceiling((double)totalSize / TelegramUploadEngine.CHUNK_SIZE);
            TransferManager.Instance.StartUpload(fi.Name, totalSize, totalParts);

            // 1. Verificação de Integridade — lê o arquivo completo para calcular os hashes
            // Chave de cache: combina caminho + ticks de modificação
            string cacheKey = filePath + "|" + System.IO.File.GetLastWriteTime(filePath).Ticks;

            // During hashing the progress entry shows hash progress, so its name and status are
            // switched and pushed to the UI. They are restored once hashing ends.
            TransferManager.Instance.CurrentUpload.Name = $"[Verifying integrity] - {Path.GetFileName(filePath)}";
            TransferManager.Instance.CurrentUpload.Status = "hashing";
            TransferManager.Instance.NotifyForce();

            var hashes = await TelegramUploadEngine.CalculateHashesAsync(filePath, p => {
                TransferManager.Instance.CurrentUpload.Percent = p;
                TransferManager.Instance.NotifyForce(); // Força update na UI para não parecer travado
            });

            // The key combines the path with the last-write ticks, so an edited file gets a new
            // entry rather than reusing old hashes.
            _hashCache[cacheKey] = hashes;

            TransferManager.Instance.CurrentUpload.Name = fi.Name;
            TransferManager.Instance.CurrentUpload.Status = "uploading";
            TransferManager.Instance.NotifyForce();

            // Controle de Concorrência
            int concurrencyLimit = 3;
            // At most three part uploads run at once. The semaphore is disposed in the finally
            // only after WhenAll has awaited every task.
            var semaphore = new SemaphoreSlim(concurrencyLimit);

            try
            {
                // 2. Prepara no servidor
                var check = await DriveApiService.CheckFileStatus(hashes.SHA256, groupId, parentId);

                HashSet<int> partesJaEnviadas = new HashSet<int>();
                FileRecord fileRecord;

                // Resume path: when the server lists a file with this hash as resumable, its
                // record is reused and every part position it already holds is skipped below.
                if (check.Status == "resumable" && check.FileData != null)
                {
                    fileRecord = await DriveApiService.GetFileDetails(check.FileData.id);
                    if (fileRecord.FileParts != null)
                        foreach (var p in fileRecord.FileParts) partesJaEnviadas.Add(p.position);

                    long bytesJaNoServidor = 0;
                    if (fileRecord.FileParts != null)
                    {
                        foreach (var p in fileRecord.FileParts)
                        {
                            partesJaEnviadas.Add(p.position);

                            // Se NÃO for a última parte, usa o tamanho fixo do chunk (CHUNK_SIZE)
                            long tamanhoDessaParte = TelegramUploadEngine.CHUNK_SIZE;

                            // Positions are 1-based, so the last part is position totalParts. With
                            // 10 MB chunks on a 25 MB file, position 3 adds 25 - 2*10 = 5 MB and
                            // the other positions add 10 MB each.
                            if (p.position == totalParts)
                            {
                                // Se FOR a última parte, calcula o resto exato
                                tamanhoDessaParte = totalSize - ((totalParts - 1) * (long)TelegramUploadEngine.CHUNK_SIZE);
                            }

                            bytesJaNoServidor += tamanhoDessaParte;
                        }
                    }
                    // Atualiza a barra de progresso instantaneamente
                    TransferManager.Instance.UpdateProgress(bytesJaNoServidor, fileRecord.id);
                }
                else
                {
                    // New upload: the record is created from the hashes. The icon upload is
                    // started without awaiting, so its failure does not stop the file upload.
                    fileRecord = await uploader.PrepararUpload(filePath, groupId, parentId, hashes);
                    // Extrai o ícone e envia para o servidor (in background)
                    byte[] iconBytes = Tools.GetFileIconBytes(filePath);
                    _ = DriveApiService.UploadIconAsync(fileRecord.id, iconBytes);
                }

                // 3. Upload das Partes com Throttle Condicional
                var tasks = new List<Task>();
                for (int i = 0; i < totalParts; i++)
                {
                    int currentPosition = i + 1;
                    // Parts the server already has are skipped. The loop index is 0-based while
                    // part positions are 1-based.
                    if (partesJaEnviadas.Contains(currentPosition)) continue;

                    int partIndex = i;
                    tasks.Add(Task.Run(async () => {
                        // Task.Run starts every part at once, but each one waits here, so the
                        // semaphore, not the loop, limits concurrency to three.
                        await semaphore.WaitAsync();
                        try
                        {
                            await uploader.ProcessarParte(filePath, partIndex, fileRecord, chatId);
                            long actualChunkSize = TelegramUploadEngine.CHUNK_SIZE;
                            long size = actualChunkSize;
                            // Progress advances by this part's real byte size; only the last part
                            // can be shorter than a full chunk.
                            if (currentPosition == totalParts)
                                size = totalSize - ((totalParts - 1) * actualChunkSize);

                            var current = TransferManager.Instance.CurrentUpload;
                            // CurrentPart is incremented atomically because up to three tasks can
                            // finish at the same time.
                            if (current != null) Interlocked.Increment(ref current.CurrentPart);

                            TransferManager.Instance.UpdateProgress(size, fileRecord.id);

                            // APLICA O THROTTLING APENAS SE O ARQUIVO TOTAL FOR PEQUENO
                            if (totalSize <= Config.LIMITE_THROTTLING ) await Task.Delay(2000);
                        }
                        catch (Exception ex) { throw new Exception($"{Properties.Resources.Msg_Error_in_the_part} {currentPosition}: {ex.Message}"); }
                        finally { semaphore.Release(); }
                    }));
                }

                // WhenAll rethrows a part's wrapped exception into the catch below. As a result,
                // the status is set to success only when every part has finished.
                if (tasks.Count > 0) await Task.WhenAll(tasks);

                await DriveApiService.UpdateFileStatus(fileRecord.id, "success");
                TransferManager.Instance.FinishUpload(true, Properties.Resources.Msg_Concluido ?? "", fileRecord.id);
            }
            catch (Exception ex)
            {
                TransferManager.Instance.FinishUpload(false, $"Error: {ex.Message}");
                // The exception is rethrown after being reported, so the caller also sees the
                // failure.
                throw;
            }
            finally
            {
                semaphore.Dispose();
            }
        }
    }
}
