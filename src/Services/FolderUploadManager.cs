/*
 * Runs a resumable folder upload. InitializeJob walks a local directory tree into a flat list of
 * folder and file items in a shared state object. ProcessJob then creates the remote folders,
 * uploads the files and marks each item as created, saving the state to a JSON file after each
 * success and keeping the previous copy as a backup. A job interrupted midway is reloaded by the
 * constructor and reported by HasPendingJob, so calling ProcessJob again resumes it. Files are
 * split into fixed-size parts sent at most three at a time.
 */
using MelteTec.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MelteTec.Services
{
    public class FolderUploadManager
    {
        /// <summary>
        /// Shared job state read and changed by every method here; it is null only when neither
        /// state file could be loaded and no job has been started.
        /// </summary>
        private FolderUploadState _state;
        private TelegramUploadEngine _fileUploader;

        // Caminhos
        private string StateFile = Path.Combine(Config.extraPathEnd, "upload_state.json");
        /// <summary>
        /// Before each save the backup receives the previous contents of the state file, so it lags
        /// one save behind and is read only when the main file is missing or cannot be
        /// deserialized.
        /// </summary>
        private string BackupFile = Path.Combine(Config.extraPathEnd, "upload_state.json.bak");

        /// <summary>
        /// Raised with a title and a detail message when scanning fails.
        /// </summary>
        public event Action<string, string> OnError;
        /// <summary>
        /// Receives progress and per-item error text; failures during ProcessJob are reported here
        /// rather than thrown.
        /// </summary>
        public event Action<string> OnStatusUpdate;

        /// <summary>
        /// The state is loaded at construction, so HasPendingJob can report a job left active by an
        /// earlier run before anything else is called.
        /// </summary>
        public FolderUploadManager()
        {
            LoadState(); // Carrega tentativa anterior
        }

        // Verifica se existe um upload pendente (para mostrar popup ao abrir o app)
        public bool HasPendingJob() => _state != null && _state.IsActive;

        /// <summary>
        /// Deleting both files and leaving an inactive state means a later LoadState finds nothing
        /// to resume and HasPendingJob returns false.
        /// </summary>
        public void CancelCurrentJob()
        {
            // Apaga Arquivos
            if (File.Exists(StateFile)) File.Delete(StateFile);
            if (File.Exists(BackupFile)) File.Delete(BackupFile);

            // Reseta memória
            _state = new FolderUploadState { IsActive = false };
        }

        // Passo 1: Escanear e Salvar Mapa (Chamado ao iniciar novo upload)
        public async Task<bool> InitializeJob(string localPath, int groupId, string botToken, string rootParentId, string telegramChatId)
        {
            // An active job, whether started now or reloaded from disk, blocks a new one; the
            // existing state is left untouched.
            if (HasPendingJob()) return false; // Já tem um rolando

            // The state is replaced before scanning because ScanDirectory appends straight into
            // _state.Items.
            _state = new FolderUploadState
            {
                IsActive = true,
                GroupId = groupId,
                BotToken = botToken,
                RootParentId = rootParentId,
                TelegramChatId = telegramChatId,
                RootLocalPath = localPath,
                Items = new List<MappedItem>()
            };


            // Any scan exception, such as the depth or name-length limits, reaches this catch
            // through the awaited Task.Run, and the half-built job is discarded.
            try
            {
                OnStatusUpdate?.Invoke(Properties.Resources.Msg_Escaneando_diretorios);
                // Escanear em Thread separada para não travar UI
                await Task.Run(() => ScanDirectory(localPath, null, 0));
                // Saved only after the whole tree is scanned, so a failed scan never leaves a
                // partial map on disk.
                SaveState();
                return true;
            }
            catch (Exception ex)
            {
                OnError?.Invoke(Properties.Resources.Msg_Structural_Error, ex.Message);
                OnStatusUpdate?.Invoke($"{Properties.Resources.Msg_Scan_error}: {ex.Message}");
                CancelCurrentJob();
                return false;
            }
        }

        /// <summary>
        /// Records each folder before its subfolders and files. Files take the depth of the folder
        /// holding them, so a file directly in the root folder also has depth 0.
        /// </summary>
        private void ScanDirectory(string currentPath, string parentPath, int depth)
        {
            // The root is depth 0, so depths 0 through 14 are accepted and a folder at depth 15
            // aborts the whole scan.
            if (depth > 14) throw new Exception(Properties.Resources.Msg_folder_Maximum_14_levels);

            var dir = new DirectoryInfo(currentPath);

            // Adiciona Pasta
            _state.Items.Add(new MappedItem
            {
                LocalPath = dir.FullName,
                ParentLocalPath = parentPath,
                Name = dir.Name,
                IsFolder = true,
                Depth = depth,
                IsCreated = false
            });

            // Subpastas
            foreach (var subDir in dir.GetDirectories())
            {
                // The folder's full path becomes the children's ParentLocalPath, which ProcessJob
                // later matches against LocalPath to find the remote parent.
                ScanDirectory(subDir.FullName, dir.FullName, depth + 1);
            }

            // Arquivos
            foreach (var file in dir.GetFiles())
            {
                // A single name longer than 255 characters aborts the scan of the whole tree, not
                // just that file.
                if (file.Name.Length > 255)
                    throw new Exception($"{Properties.Resources.Msg_The_file} '{file.Name}' {Properties.Resources.Msg_maximum_255_characters}");

                _state.Items.Add(new MappedItem
                {
                    LocalPath = file.FullName,
                    ParentLocalPath = dir.FullName,
                    Name = file.Name,
                    IsFolder = false,
                    Depth = depth,
                    IsCreated = false
                });
            }
        }

        // Passo 2: Execução (Criação de Pastas e Upload)
        public async Task ProcessJob()
        {
            // Quota checks below count only files not yet uploaded, so a resumed job is measured
            // by what remains.
            if (_state == null || !_state.IsActive) return;

            _fileUploader = new TelegramUploadEngine(_state.BotToken);

            // filtra apenas o que AINDA não foi criado (útil em caso de retry ou resume)
            var itemsToMap = _state.Items.Where(x => !x.IsFolder).ToList();
            var filesToUpload = itemsToMap.Where(x => !x.IsCreated).ToList();

            // CALCULA TAMANHO TOTAL de todos os arquivos de uma vez
            long totalBytes = 0;
            // If fetching or reading the limits throws, the empty catch lets the job continue with
            // no quota checks; totalBytes then holds whatever was summed before the throw.
            try
            {
                // 1. Obter limites atuais da API (Mesma lógica do Form1)
                var limits = await DriveApiService.QuotaLimits();
                bool maxSizeBigger = false;

                foreach (var m in filesToUpload)
                {
                    if (File.Exists(m.LocalPath))
                    {
                        totalBytes += new FileInfo(m.LocalPath).Length;
                    }
                    // Files missing from disk are left out of both the byte total and the size
                    // check.
                    if (limits != null && !limits.Plan.Is_Unlimited && File.Exists(m.LocalPath))
                    {
                        // Verificação de tamanho máximo de arquivo (Limit.Files.MaxSingleSizeBytes)
                        // O ideal é passar o objeto 'Limits' inteiro, mas passar o valor do arquivo é mais rápido
                        if (new FileInfo(m.LocalPath).Length > limits.Files.MaxSingleSizeBytes)
                        {
                            maxSizeBigger = true;
                        }
                    }
                }

                // --- VALIDAÇÃO DE COTAS ---
                if (limits != null && !limits.Plan.Is_Unlimited)
                {
                    long current_Used_bytes = limits.Storage.UsedBytes;
                    long limit_Used_bytes = limits.Storage.LimitBytes;
                    long remaining_Used_bytes = limits.Storage.RemainingBytes;

                    // VERIFICAÇÃO 1: Espaço total (se está cheio no talo)
                    if (remaining_Used_bytes <= 0 || (current_Used_bytes + totalBytes) > limit_Used_bytes)
                    {
                        // Returning here leaves the state active and saved, so the job stays
                        // pending rather than being cancelled.
                        MessageBox.Show(Properties.Resources.Msg_Your_account_is_out_of_storage_space, Properties.Resources.Aviso, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // Usamos a propriedade calculada UsedCount vs LimitCount
                    long current_used_count = limits.Files.UsedCount;
                    int limit_Used_count = limits.Files.LimitCount;

                    // VERIFICAÇÃO 2: Contagem de arquivos (Soma do que ja tem + o que to tentando subir)
                    if (current_used_count + filesToUpload.Count > limit_Used_count)
                    {
                        MessageBox.Show(
                            $"{Properties.Resources.Msg_Your_account_has_reached_its_file_limit} {current_used_count + filesToUpload.Count}/{limit_Used_count}. {Properties.Resources.Msg_Upgrade_your_plan_to_continue}",
                            Properties.Resources.Aviso, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // VERIFICAÇÃO 3: Tamanho Máximo Único
                    if (maxSizeBigger)
                    {
                        maxSizeBigger = false;
                        MessageBox.Show($"{Properties.Resources.Msg_The_maximum_allowed_file_size_is} {limits.Files.HumanMaxSingleSize}.",
                            Properties.Resources.Aviso, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
            catch { }
            // Inicia sessão global de transferência com TOTAL PRÉ-CALCULADO GLOBAL DA PASTA
            TransferManager.Instance.ResetSession(filesToUpload.Count, totalBytes);
            TransferManager.Instance.CurrentUpload.IsFolderUpload = true;

            // 1. CRIAÇÃO DAS PASTAS (da raiz para as subpastas)
            var pastasParaCriar = _state.Items.Where(x => x.IsFolder && !x.IsCreated).OrderBy(x => x.Depth).ToList();

            // Ordering by depth makes sure a parent is attempted before its children within one
            // pass.
            foreach (var folder in pastasParaCriar)
            {
                OnStatusUpdate?.Invoke($"{Properties.Resources.Msg_Creating_folder}: {folder.Name}...");
                string currentRemoteParentId = _state.RootParentId;

                // A subfolder whose parent has no remote id yet is skipped, and so is everything
                // beneath it, because their parents also never get ids in this pass.
                if (folder.Depth > 0)
                {
                    var parentMapped = _state.Items.FirstOrDefault(x => x.LocalPath == folder.ParentLocalPath);
                    if (parentMapped != null && !string.IsNullOrEmpty(parentMapped.RemoteId)) currentRemoteParentId = parentMapped.RemoteId;
                    else continue; // pasta-mãe não criada: fica para a retomada
                }

                try
                {
                    var createdFolder = await DriveApiService.CreateFolder(new CreateFolderRequest
                    {
                        RegisterGroupId = _state.GroupId,
                        BotId = _state.BotToken,
                        Name = folder.Name,
                        ParentFolderId = currentRemoteParentId
                    });

                    // The remote id is saved right away so a resumed run can attach children
                    // without recreating this folder.
                    folder.RemoteId = createdFolder.Id.ToString();
                    folder.IsCreated = true;
                    SaveState();

                    // Only the top folder of the job is announced to the transfer manager.
                    if (folder.Depth == 0) TransferManager.Instance.NotifyFolderCreated(createdFolder);
                }
                catch (Exception ex)
                {
                    OnStatusUpdate?.Invoke($"Error in {folder.Name}: {ex.Message}");
                }
            }

            // 2. ENVIO DOS ARQUIVOS (partes em paralelo)
            foreach (var file in filesToUpload)
            {
                string parentId = _state.RootParentId;
                // Files of a folder that failed to create are skipped; a file with no mapped
                // parent at all falls back to RootParentId.
                var parentMapped = _state.Items.FirstOrDefault(x => x.LocalPath == file.ParentLocalPath);

                if (parentMapped != null && !string.IsNullOrEmpty(parentMapped.RemoteId))
                    parentId = parentMapped.RemoteId;
                else if (parentMapped != null)
                    continue; // pasta não criada: o arquivo fica para a retomada

                try
                {
                    // A failed file stays not created and is reported through OnStatusUpdate,
                    // while the loop moves on to the next file.
                    await UploadSingleFile(file.LocalPath, _state.GroupId, parentId);
                    file.IsCreated = true;
                    SaveState();
                }
                catch (Exception ex)
                {
                    OnStatusUpdate?.Invoke($"Error in {file.Name}: {ex.Message}");
                }
            }

            // Só termina o trabalho quando tudo foi criado; senão o estado fica para a retomada
            if (_state.Items.All(x => x.IsCreated))
            {
                OnStatusUpdate?.Invoke(Properties.Resources.Msg_Concluido + "!");
                CancelCurrentJob();
            }
        }

        // --- UPLOAD DE ARQUIVO (SUPORTE RESUME + PARALELISMO) ---
        private async Task UploadSingleFile(string path, int groupId, string parentId)
        {
            // AUMENTA O LIMITE GLOBAL: Permite até 20 conexões simultâneas para esse host
            ServicePointManager.DefaultConnectionLimit = 20;

            // Usa a MESMA lógica da Engine de arquivo único
            var uploader = new TelegramUploadEngine(_state.BotToken);
            // All part tasks are started at once, but only three can hold the semaphore and run
            // ProcessarParte at the same time.
            var semaphore = new SemaphoreSlim(3); // Mesmo limite da Engine: 3 threads

            try
            {
                var fileInfo = new FileInfo(path);
                var totalSize = fileInfo.Length;
                string fileNameOriginal = fileInfo.Name;

                // Inicia UI da Engine
                TransferManager.Instance.StartUpload(fileNameOriginal, totalSize);

                // 1. Hash
                FileHashes hashes = null;
                // The hash is computed on every call and also stored in HashCache for this path.
                if (hashes == null)
                {
                    TransferManager.Instance.CurrentUpload.Name = $"[Verifying integrity] - {fileNameOriginal}";
                    TransferManager.Instance.CurrentUpload.Status = "hashing";

                    // Progress values from hashing are shown in the same percent field later used
                    // for the upload.
                    hashes = await TelegramUploadEngine.CalculateHashesAsync(path, progresso =>
                    {
                        TransferManager.Instance.CurrentUpload.Percent = progresso;
                        TransferManager.Instance.NotifyForce();
                    });

                    HashCache.Set(path, hashes);
                    TransferManager.Instance.CurrentUpload.Name = fileNameOriginal;
                    TransferManager.Instance.CurrentUpload.Status = "uploading";
                    TransferManager.Instance.NotifyForce();
                }

                TransferManager.Instance.CurrentUpload.Name = fileNameOriginal;
                TransferManager.Instance.CurrentUpload.Status = "uploading";

                // Calcula partes
                int totalParts = (int)Math.Ceiling((double)totalSize / TelegramUploadEngine.CHUNK_SIZE);
                if (totalParts == 0 && totalSize > 0) totalParts = 1;
                TransferManager.Instance.CurrentUpload.TotalParts = totalParts;

                // 2. Verifica/Prepara (Com Resume)
                var statusCheck = await DriveApiService.CheckFileStatus(hashes.SHA256, groupId, parentId);
                var partesJaEnviadas = new HashSet<int>();
                FileRecord fileRecord;

                // On "resumable" the existing record and its stored part positions are reused; any
                // other answer starts a new record through PrepararUpload.
                if (statusCheck.Status == "resumable" && statusCheck.FileData != null)
                {
                    fileRecord = await DriveApiService.GetFileDetails(statusCheck.FileData.id);
                    if (fileRecord.FileParts != null)
                    {
                        foreach (var p in fileRecord.FileParts) partesJaEnviadas.Add(p.position);
                    }

                    // Atualiza progresso visual com o que já existe
                    long bytesJaEnviados = (long)partesJaEnviadas.Count * TelegramUploadEngine.CHUNK_SIZE;
                    if (bytesJaEnviados > totalSize) bytesJaEnviados = totalSize;
                    TransferManager.Instance.UpdateProgress(bytesJaEnviados, fileRecord.id);

                    TransferManager.Instance.CurrentUpload.CurrentPart = partesJaEnviadas.Count;
                }
                else
                {
                    fileRecord = await uploader.PrepararUpload(path, groupId, parentId, hashes);

                    // Upload do ícone em background (Thread separada)
                    byte[] iconBytes = Tools.GetFileIconBytes(path);
                    // The icon upload is not awaited, so the file parts start without waiting for
                    // it.
                    _ = DriveApiService.UploadIconAsync(fileRecord.id, iconBytes);
                }

                // 3. LOOP PARALELO (A Mágica: 3 threads)
                var tasks = new List<Task>();

                for (int i = 0; i < totalParts; i++)
                {
                    // Parts are numbered two ways: partIndex is 0-based and goes to
                    // ProcessarParte, while partPosition is 1-based and is compared with the
                    // positions the server already holds.
                    int partIndex = i; // Cópia da loop var para a closure
                    int partPosition = i + 1;

                    if (partesJaEnviadas.Contains(partPosition)) continue;

                    // Dispara a Thread (Mas o Semaphore segura as 3 primeiras)
                    tasks.Add(Task.Run(async () =>
                    {
                        await semaphore.WaitAsync(); // ENTRA NA FILA
                        try
                        {
                            await uploader.ProcessarParte(path, partIndex, fileRecord, _state.TelegramChatId);

                            // Atualiza UI com thread-safety
                            long enviado = TelegramUploadEngine.CHUNK_SIZE;
                            // Only the last part can be short; with 10 MB and 4 MB chunks it is 10
                            // - 2 * 4 = 2 MB.
                            long tamanhoAtual = (partPosition == totalParts)
                                ? (totalSize - ((totalParts - 1) * enviado))
                                : enviado;

                            var cu = TransferManager.Instance.CurrentUpload;
                            if (cu != null)
                            {
                                // Several part tasks finish concurrently, so the counter increment
                                // is locked on the shared upload object.
                                lock (cu) { cu.CurrentPart++; }
                            }
                            TransferManager.Instance.UpdateProgress(tamanhoAtual, fileRecord.id);
                        }
                        finally
                        {
                            // Released in finally so a failing part still frees its slot for the
                            // waiting ones.
                            semaphore.Release(); // LIBERA A VAGA
                        }
                    }));
                }

                // Espera todas as partes terminarem
                if (tasks.Count > 0)
                    await Task.WhenAll(tasks);

                // Runs only after every part task has completed; if any part threw, WhenAll throws
                // and the file is never marked successful.
                await DriveApiService.UpdateFileStatus(fileRecord.id, "success");
                TransferManager.Instance.FinishUpload(true, Properties.Resources.Msg_Concluido, fileRecord.id);
            }
            catch (Exception ex)
            {
                TransferManager.Instance.FinishUpload(false, ex.Message, null);
                // Rethrown so ProcessJob leaves this file not created and reports the error.
                throw;
            }
            finally
            {
                semaphore.Dispose();
            }
        }

        // --- Persistência ---
        private readonly object _saveLock = new object();

        /// <summary>
        /// Copying the old file to the backup before overwriting means a write that fails partway
        /// still leaves a readable previous state; any IO or serialization error is swallowed, so
        /// the disk can fall behind memory.
        /// </summary>
        private void SaveState()
        {
            lock (_saveLock)
            {
                try
                {
                    // Serializa
                    var json = JsonConvert.SerializeObject(_state, Formatting.Indented);

                    // 1. Backup do anterior (se existir e for válido, idealmente verificaríamos integridade mas ok)
                    if (File.Exists(StateFile))
                    {
                        File.Copy(StateFile, BackupFile, true);
                    }

                    // 2. Grava novo
                    File.WriteAllText(StateFile, json);
                }
                catch { }
            }
        }

        private void LoadState()
        {
            // Shares the save lock so loading never reads a file that SaveState is rewriting.
            lock (_saveLock)
            {
                // Tenta carregar Principal
                if (TryLoadFile(StateFile))
                    return;

                // Se falhar (corrompido/inexistente), tenta Backup
                if (File.Exists(BackupFile))
                {
                    // If the backup also fails to load, _state stays null and HasPendingJob
                    // returns false.
                    TryLoadFile(BackupFile);
                }
            }
        }

        /// <summary>
        /// Returns false for a missing file, unreadable or invalid JSON, or JSON that deserializes
        /// to null, leaving _state unchanged in each case.
        /// </summary>
        private bool TryLoadFile(string path)
        {
            try
            {
                if (!File.Exists(path)) return false;

                var json = File.ReadAllText(path);
                var state = JsonConvert.DeserializeObject<FolderUploadState>(json);

                if (state != null)
                {
                    _state = state;
                    return true;
                }
            }
            catch { }
            return false;
        }
    }
}
