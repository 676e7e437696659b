/*
 * Runs resumable multi-part downloads and keeps each file's progress as JSON in a state folder, so
 * an interrupted transfer can continue later. The batch and single-file entry points both load or
 * create a DownloadState, then pass it to ExecutarDownload. That method reports progress to
 * TransferManager and runs TelegramDownloadEngine under a per-file cancellation token. It then
 * either saves the state (on pause or error) or deletes the state files (on completion). SaveState
 * and LoadState share a lock and keep a .bak copy, so a corrupted state file can be restored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MelteTec.Models;
using Newtonsoft.Json;

namespace MelteTec.Services
{
    public class DownloadManager
    {
        private static DownloadManager _instance;
        /// <summary>
        /// Created on first access; the constructor is also public, so separate instances with
        /// their own cancellation maps can exist.
        /// </summary>
        public static DownloadManager Instance => _instance ?? (_instance = new DownloadManager());

        private readonly string _stateFolder;

        private readonly object _saveLock = new object();

        public DownloadManager()
        {
            // The folder is created up front so that later state reads and writes don't hit a
            // missing directory.
            _stateFolder = Config.extraPathEnd;
            if (!Directory.Exists(_stateFolder)) Directory.CreateDirectory(_stateFolder);
        }

        /// <summary>
        /// Maps a file id to the token source of its running download; ExecutarDownload adds the
        /// entry and its finally block removes it.
        /// </summary>
        private Dictionary<int, CancellationTokenSource> _cancelTokens = new Dictionary<int, CancellationTokenSource>();

        public async Task IniciarDownload(List<FileRecord> files, string destinationFolder)
        {
            // 1. Calcula o tamanho total e o que já foi baixado entre todos os arquivos
            long totalFilesSize = files.Sum(f => f.FileSize);
            // Only parts listed in a saved state whose local file still exists count as already
            // downloaded: with three 10 MB parts and positions 1 and 3 completed, this adds 20 MB.
            long downloadedFilesSize = 0;

            foreach (var file in files)
            {
                string rawPath = Path.Combine(_stateFolder, $"dl_{file.id}.json");
                DownloadState savedState = LoadState(rawPath);
                
                if (savedState != null && File.Exists(savedState.LocalPath))
                {
                    downloadedFilesSize += file.FileParts.Where(p => savedState.CompletedPositions.Contains(p.position)).Sum(p => p.part_size);
                }
            }

            // 2. Inicializa a sessão global na UI
            TransferManager.Instance.ResetDownloadSession(files.Count, totalFilesSize, downloadedFilesSize, false);

            // 3. Inicia o processamento de cada arquivo
            foreach (var file in files)
            {
                // Without a state, or if the partial file is gone, the download restarts with a
                // fresh state at a unique path, so an existing file in the destination is not
                // overwritten.
                string stateFile = Path.Combine(_stateFolder, $"dl_{file.id}.json");
                DownloadState state = LoadState(stateFile);
                
                if (state == null || !File.Exists(state.LocalPath))
                {
                    string fullPath = ObterCaminhoUnico(destinationFolder, file.name);
                    state = new DownloadState 
                    { 
                        FileId = file.id, 
                        LocalPath = fullPath,
                        TotalSize = file.FileSize
                    };
                }

                // Files are processed one after another; because ExecutarDownload rethrows, an
                // error on one file stops the remaining ones.
                await ExecutarDownload(file, state, stateFile);
            }
        }

        public async Task IniciarDownloadIndividual(FileRecord file, string fullPath)
        {
            // A file id that already has a token is ignored, so the same file is not started twice
            // through this entry point.
            if (_cancelTokens.ContainsKey(file.id)) return; // Já está baixando

            string stateFile = Path.Combine(_stateFolder, $"dl_{file.id}.json");
            DownloadState state = LoadState(stateFile);
            
            // Sem estado válido para este caminho: começa do zero
            if (state == null || state.LocalPath != fullPath || !File.Exists(fullPath))
            {
                state = new DownloadState 
                { 
                    FileId = file.id, 
                    LocalPath = fullPath,
                    TotalSize = file.FileSize
                };
            }

            await ExecutarDownload(file, state, stateFile);
        }

        private async Task ExecutarDownload(FileRecord file, DownloadState state, string stateFile)
        {
            // Notifica início/retomada
            TransferManager.Instance.StartDownload(Path.GetFileName(state.LocalPath), file.FileSize, file.q_parts, file.id);

            // Se já tem progresso, faz um snap inicial do progresso parcial antes de começar
            if (state.CompletedPositions.Count > 0)
            {
                var statusSnap = TransferManager.Instance.CurrentDownload;
                if (statusSnap != null)
                {
                    lock (statusSnap)
                    {
                        statusSnap.CurrentPart = state.CompletedPositions.Count;
                        statusSnap.BytesTransferred = file.FileParts.Where(p => state.CompletedPositions.Contains(p.position)).Sum(p => p.part_size);
                        // Percent is truncated: 20 MB done of 30 MB gives 66.
                        statusSnap.Percent = (int)((double)statusSnap.BytesTransferred / file.FileSize * 100);
                    }
                    TransferManager.Instance.NotifyForce(statusSnap);
                }
            }

            var cts = new CancellationTokenSource();
            _cancelTokens[file.id] = cts;

            try
            {
                var engine = new TelegramDownloadEngine(file.bot_id);
                
                await engine.BaixarArquivo(file, state, cts.Token);

                // A pause is recognised by the token, not by an exception, so the engine returning
                // normally after Cancel is treated as paused.
                if (cts.IsCancellationRequested)
                {
                    // SaveState returns null on success, so the paused message appears; if saving
                    // failed, its error text is shown instead.
                    TransferManager.Instance.FinishDownload(false, SaveState(stateFile, state) ?? MelteTec.Properties.Resources.Msg_Paused ?? "");
                }
                else
                {
                    // Both the state file and its backup are removed, so a later download of the
                    // same id starts from scratch.
                    if (File.Exists(stateFile)) File.Delete(stateFile);
                    if (File.Exists(stateFile + ".bak")) File.Delete(stateFile + ".bak");
                    TransferManager.Instance.FinishDownload(true, MelteTec.Properties.Resources.Msg_Concluido ?? "");
                }
            }
            catch (Exception ex)
            {
                // Progress is saved so the file can resume later; the UI is told of the failure
                // before the exception is rethrown to the caller.
                SaveState(stateFile, state);
                TransferManager.Instance.FinishDownload(false, ex.Message);
                throw;
            }
            finally
            {
                // Removing the token lets the file be started or resumed again.
                _cancelTokens.Remove(file.id);
            }
        }

        public void PausarDownload(int fileId)
        {
            if (_cancelTokens.ContainsKey(fileId))
            {
                _cancelTokens[fileId].Cancel();
            }
        }

        private string ObterCaminhoUnico(string folder, string fileName)
        {
            // Keeping only the file-name part stops a name containing directories from escaping
            // the folder.
            fileName = Path.GetFileName(fileName);
            string fullPath = Path.Combine(folder, fileName);
            if (!File.Exists(fullPath)) return fullPath;

            string name = Path.GetFileNameWithoutExtension(fileName);
            string ext = Path.GetExtension(fileName);
            int count = 1;
            // Tries numbered names until one is free: if "report.pdf" and "report (1).pdf" exist,
            // the result is "report (2).pdf".
            while (File.Exists(fullPath))
            {
                fullPath = Path.Combine(folder, $"{name} ({count}){ext}");
                count++;
            }
            return fullPath;
        }

        // Devolve a mensagem de erro quando o estado não pôde ser salvo (null quando salvou)
        private string SaveState(string path, DownloadState state)
        {
            lock (_saveLock)
            {
                try
                {
                    string backupPath = path + ".bak";
                    string json = JsonConvert.SerializeObject(state, Formatting.Indented);
                    
                    if (File.Exists(path))
                    {
                        // The previous copy is kept as .bak before overwriting, so an interrupted
                        // write still leaves a readable state to recover.
                        File.Copy(path, backupPath, true);
                    }
                    
                    File.WriteAllText(path, json);
                    return null;
                }
                catch(Exception ex) 
                {
                    Console.WriteLine("Erro ao salvar estado de download: " + ex.Message);
                    return ex.Message;
                }
            }
        }

        private DownloadState LoadState(string path)
        {
            lock (_saveLock)
            {
                string backupPath = path + ".bak";
                
                // A missing, blank or unparsable file all come back as null here, which triggers
                // the backup fallback.
                var state = TryReadJson(path);
                if (state != null) return state;

                // Se falhou, tenta ler do backup
                state = TryReadJson(backupPath);
                if (state != null)
                {
                    // Recupera o backup silenciosamente sobrescrevendo o original corrompido
                    File.Copy(backupPath, path, true);
                    return state;
                }

                // Null tells callers to build a new state and download from the beginning.
                return null;
            }
        }

        private DownloadState TryReadJson(string path)
        {
            if (!File.Exists(path)) return null;
            try
            {
                string content = File.ReadAllText(path);
                if (string.IsNullOrWhiteSpace(content)) return null;
                
                return JsonConvert.DeserializeObject<DownloadState>(content);
            }
            catch
            {
                // Any read or JSON error is treated as having no state.
                return null;
            }
        }

    }
}
