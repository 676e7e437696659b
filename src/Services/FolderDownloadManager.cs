/*
 * Downloads a whole server folder tree to disk and can resume after an interruption. On the first
 * run for a folder id, it checks free space and picks a local folder name that does not clash with
 * an existing one. It then walks the server tree recursively into a flat list of files with
 * relative paths and saves that list as a JSON state file. Later runs load that file and fetch
 * only the items not yet marked complete. Files are downloaded one after another through
 * DownloadManager, and the state is saved after each one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MelteTec.Models;
using Newtonsoft.Json;

namespace MelteTec.Services
{
    // Item individual do manifesto JSON da pasta
    public class FolderMappedItem
    {
        public int FileId { get; set; }
        /// <summary>
        /// Built from server folder and file names and relative to RootLocalPath. It is checked
        /// against the root before any file is written.
        /// </summary>
        public string RelativePath { get; set; }
        public string Name { get; set; }
        public long FileSize { get; set; }
        public bool IsCompleted { get; set; } // Marca como finalizado na lista
    }

    // Manifesto persistente em disco mapeando toda a ramificação
    public class FolderDownloadState
    {
        public int FolderId { get; set; }
        public string RootLocalPath { get; set; }
        /// <summary>
        /// Size reported by the server at scan time. It is used as the session total and is never
        /// recomputed from Files.
        /// </summary>
        public long TotalSizeBytes { get; set; }
        public bool IsActive { get; set; }
        public List<FolderMappedItem> Files { get; set; } = new List<FolderMappedItem>();
    }

    public class FolderDownloadManager
    {
        private static FolderDownloadManager _instance;
        public static FolderDownloadManager Instance => _instance ?? (_instance = new FolderDownloadManager());

        private readonly string _stateBaseFolder;
        /// <summary>
        /// Keeps a save's copy-then-write and a load's restore from interleaving within this
        /// instance.
        /// </summary>
        private readonly object _saveLock = new object();

        public FolderDownloadManager()
        {
            // O estado é salvo na pasta Extra do programa
            _stateBaseFolder = Config.extraPath;
            Directory.CreateDirectory(_stateBaseFolder);
        }

        public async Task ProcessarDownloadPasta(int folderId, string destinationBase)
        {
            // There is one state file per folder id. A second call for the same folder therefore
            // resumes into the saved RootLocalPath, even if destinationBase differs.
            string stateFile = System.IO.Path.Combine(_stateBaseFolder, $"folder_dl_{folderId}.json");
            FolderDownloadState state = LoadState(stateFile);

            // Se for a primeira vez rodando a pasta, escaneia o servidor e mapeia tudo
            if (state == null)
            {
                var folderInfo = await DriveApiService.GetFolderPropertiesAsync(folderId);
                // Requires 2% headroom above the server total. For 1,000,000,000 bytes, at least
                // 1,020,000,000 bytes must be free.
                long spaceRequired = (long)((folderInfo.TotalSizeBytes) * 1.02); // +2% de margem segurança

                // When space is short, the user is told and no state file is written, so the next
                // call scans the server again.
                if (!TemEspacoEmDisco(destinationBase, spaceRequired))
                {
                    System.Windows.Forms.MessageBox.Show(Properties.Resources.Msg_Insufficient_space_Necessary + ": " + TransferManager.FormatBytes(spaceRequired), Properties.Resources.Msg_Disk_Error);
                    return;
                }


                string folderName = folderInfo.FolderDetails.name;
                // A numbered suffix is added when the name already exists, so the download never
                // merges into an existing folder.
                string finalPath = ObterCaminhoUnicoPasta(destinationBase, folderName);

                state = new FolderDownloadState
                {
                    FolderId = folderId,
                    RootLocalPath = finalPath,
                    TotalSizeBytes = folderInfo.TotalSizeBytes,
                    IsActive = true
                };

                // Escaneamento Recursivo
                await EscanearServidor(folderId, "", state.Files);
                // The state is saved only after the full scan completes, so a scan interrupted
                // part-way starts over on the next call.
                SaveState(stateFile, state);
            }
            // Garante que o diretório raiz exista
            if (!Directory.Exists(state.RootLocalPath))
                Directory.CreateDirectory(state.RootLocalPath);

            // Bytes of finished items seed the session, so progress resumes from where it stopped
            // instead of from zero.
            long bytesJaBaixados = state.Files.Where(f => f.IsCompleted).Sum(f => f.FileSize);
            var arquivosParaBaixar = state.Files.Where(f => !f.IsCompleted).ToList();

            TransferManager.Instance.ResetDownloadSession(state.Files.Count, state.TotalSizeBytes, bytesJaBaixados, true);

            foreach (var mappedFile in arquivosParaBaixar)
            {
                // Busca dados detalhados atualizados do backend (sources/urls frescas)
                var fileDetails = await DriveApiService.GetFileDetails(mappedFile.FileId);
                string destinationFilePath = Path.Combine(state.RootLocalPath, mappedFile.RelativePath);
                // Relative paths come from server names. Any path that resolves outside the root,
                // for example through "..", aborts the whole run with an exception.
                if (!EstaDentroDe(state.RootLocalPath, destinationFilePath))
                    throw new InvalidOperationException("Invalid file path: " + mappedFile.RelativePath);

                // Garante que as subpastas locais da estrutura existam no disco antes de começar o stream
                string parentDir = Path.GetDirectoryName(destinationFilePath);
                if (!Directory.Exists(parentDir)) Directory.CreateDirectory(parentDir);

                // Puxa o arquivo via o DownloadManager paralelo normal
                await DownloadManager.Instance.IniciarDownloadIndividual(fileDetails, destinationFilePath);

                // An item is marked complete only after its download returns without throwing. A
                // failure leaves it pending and propagates to the caller.
                mappedFile.IsCompleted = true;
                SaveState(stateFile, state); // Registra conclusão do item isolado
            }

            // Verifica se todos os itens da árvore foram concluídos
            if (state.Files.All(f => f.IsCompleted))
            {
                // The state file and its backup are removed only when every item is complete, so
                // any pending item keeps the download resumable.
                File.Delete(stateFile); // Limpa o JSON de estado só se tudo abaixou
                if (File.Exists(stateFile + ".bak")) File.Delete(stateFile + ".bak");
                System.Windows.Forms.MessageBox.Show(Properties.Resources.Msg_Folder_download_completed_successfully);
            }
        }

        /// <summary>
        /// Depth-first walk that appends to one shared list. A folder's files are added before
        /// recursing into each subfolder, and paths grow by one name per level, e.g.
        /// "Docs/Sub/a.txt". A missing file_size is recorded as 0.
        /// </summary>
        private async Task EscanearServidor(int folderId, string currentRelativePath, List<FolderMappedItem> fileList)
        {
            var contents = await DriveApiService.GetFolderContents(folderId.ToString());

            // Mapeia os arquivos da pasta atual
            foreach (var f in contents.Files.Data)
            {
                fileList.Add(new FolderMappedItem
                {
                    FileId = f.id,
                    Name = f.name,
                    FileSize = f.file_size ?? 0,
                    RelativePath = Path.Combine(currentRelativePath, f.name),
                    IsCompleted = false
                });
            }

            // Aciona recursão nas subpastas filhas buscando os subitens delas
            foreach (var sub in contents.Folders.Data)
            {
                string subRelPath = Path.Combine(currentRelativePath, sub.name);
                await EscanearServidor(sub.id, subRelPath, fileList);
            }
        }

        private bool TemEspacoEmDisco(string path, long bytesRequired)
        {
            // Uses the drive of the fully resolved path, so a relative path is checked on the
            // current directory's drive.
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
            // The comparison is strict: free space exactly equal to the requirement fails.
            return drive.AvailableFreeSpace > bytesRequired;
        }

        private string ObterCaminhoUnicoPasta(string baseDir, string folderName)
        {
            string target = Path.Combine(baseDir, folderName);
            // Names that would escape baseDir are rejected before any suffix is tried.
            if (!EstaDentroDe(baseDir, target))
                throw new InvalidOperationException("Invalid folder name: " + folderName);
            if (!Directory.Exists(target)) return target;

            // Counts up from 1. If "Docs" and "Docs (1)" exist, the result is "Docs (2)".
            int i = 1;
            while (Directory.Exists(target + $" ({i})")) i++;
            return target + $" ({i})";
        }

        private static bool EstaDentroDe(string baseDir, string candidate)
        {
            // The trailing separator stops a sibling such as C:\Data2 from matching C:\Data, and
            // the comparison ignores case. A candidate equal to the root itself fails, because its
            // full path lacks that separator.
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(candidate);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void SaveState(string path, FolderDownloadState state)
        {
            lock (_saveLock)
            {
                try
                {
                    string backupPath = path + ".bak";
                    string json = JsonConvert.SerializeObject(state, Formatting.Indented);
                    // The previous file is copied to .bak before being overwritten, so a crash
                    // during the write still leaves the last saved state in the backup. Save
                    // errors only go to the console.
                    if (File.Exists(path)) File.Copy(path, backupPath, true);
                    File.WriteAllText(path, json);
                }
                catch (Exception ex) { Console.WriteLine("Erro ao salvar pasta: " + ex.Message); }
            }
        }

        private FolderDownloadState LoadState(string path)
        {
            lock (_saveLock)
            {
                string backupPath = path + ".bak";
                // Falls back to the backup when the main file is missing or cannot be parsed. The
                // backup is copied back into place only when the main file does not exist.
                var res = TryReadFolderJson(path) ?? TryReadFolderJson(backupPath);
                if (res != null && !File.Exists(path)) File.Copy(backupPath, path, true);
                return res;
            }
        }

        private FolderDownloadState TryReadFolderJson(string path)
        {
            if (!File.Exists(path)) return null;
            // Any read or parse error yields null, which the caller treats as having no saved
            // state.
            try { return JsonConvert.DeserializeObject<FolderDownloadState>(File.ReadAllText(path)); }
            catch { return null; }
        }

        private async Task<dynamic> GetFolderProperties(int id)
        {
            return await DriveApiService.GetFolderPropertiesAsync(id);
        }
    }
}
