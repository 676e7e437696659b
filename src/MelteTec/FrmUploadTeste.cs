/*
 * Uploads a single file or a whole folder to a group picked from a combo box filled on load. For a
 * single file it hashes the content with SHA-256 and asks the drive API whether a record with that
 * hash is resumable. It then sends only the missing parts in parallel through
 * TelegramUploadEngine, at most three at a time, and finally marks the record as success. Folder
 * uploads are delegated to FolderUploadManager, whose pending job can be resumed or cancelled
 * before a new folder is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MelteTec.Models;
using MelteTec.Services;

namespace MelteTec
{
    public partial class FrmUploadTeste : Form
    {
        /// <summary>
        /// Set by the file dialog, and btnUpload_Click_1 returns at once while it is null or empty.
        /// </summary>
        private string _caminhoArquivoSelecionado;

        // --- Upload de pasta ---
        private FolderUploadManager _folderManager = new FolderUploadManager();

        public FrmUploadTeste()
        {
            InitializeComponent();
            this.Load += FrmUploadTeste_Load;
            // Invoke marshals the text change onto the label's UI thread, so the handler works
            // whichever thread raises the event.
            _folderManager.OnStatusUpdate += (status) =>
                lblStatus.Invoke((MethodInvoker)(() => lblStatus.Text = status));
        }

        private async void FrmUploadTeste_Load(object sender, EventArgs e)
        {
            try
            {
                lblStatus.Text = "Carregando grupos...";
                var grupos = await DriveApiService.GetGroupsAsync();

                // DisplayMember shows each GroupModel's Name while SelectedItem still yields the
                // whole model, which both upload handlers cast back.
                cbGrupos.DataSource = grupos;
                cbGrupos.DisplayMember = "Name";

                if (grupos.Any()) lblStatus.Text = "Pronto.";
                else
                {
                    lblStatus.Text = "Nenhum grupo encontrado.";
                    // Only the single-file button is disabled; the folder handler instead returns
                    // when no group is selected.
                    btnUpload.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao carregar grupos: " + ex.Message);
            }
        }

        private void btnSelecionarArquivo_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    _caminhoArquivoSelecionado = ofd.FileName;
                    lblStatus.Text = $"Selecionado: {Path.GetFileName(_caminhoArquivoSelecionado)}";
                }
            }
        }

        private async void btnUpload_Click(object sender, EventArgs e)
        {

        }

        private void btnSelecionarArquivo_Click_1(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    _caminhoArquivoSelecionado = ofd.FileName;
                    lblStatus.Text = $"Selecionado: {Path.GetFileName(_caminhoArquivoSelecionado)}";
                }
            }
        }

        private async void btnUpload_Click_1(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_caminhoArquivoSelecionado)) return;
            if (cbGrupos.SelectedItem == null) return;
            string caminho = _caminhoArquivoSelecionado; // o arquivo deste envio, mesmo que outro seja selecionado durante ele

            // Configurações de Performance de Rede
            ServicePointManager.DefaultConnectionLimit = 20;
            // These are static ServicePointManager settings, so they apply to every HTTP
            // connection in the process, not only this upload.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var grupo = (GroupModel)cbGrupos.SelectedItem;
            var uploader = new TelegramUploadEngine(grupo.BotToken);

            btnUpload.Enabled = false;
            pbProgresso.Value = 0;

            int maxConcorrencia = 3; // Mantenha baixo para testar fluidez
            // Tasks for all missing parts are created at once, and this semaphore lets only three
            // of them process a part at the same time.
            SemaphoreSlim semaphore = new SemaphoreSlim(maxConcorrencia);

            try
            {
                // 1. Pegar dados básicos do arquivo
                lblStatus.Text = "Calculando SHA256 para verificação...";

                // Rodando em Task separada para não travar a UI no cálculo
                string fileHash = await Task.Run(() => uploader.CalculateSHA256(caminho));
                FileInfo infoArquivo = new FileInfo(caminho);
                long totalSize = infoArquivo.Length;

                // Parent id derived from the group, e.g. Id 7 gives "group_7"; the folder handler
                // builds it the same way.
                string parentId = $"group_{grupo.Id}";

                // 2. Verificar se arquivo já existe
                lblStatus.Text = "Verificando se arquivo já existe...";
                var checkResult = await DriveApiService.CheckFileStatus(fileHash, grupo.Id, parentId);

                HashSet<int> partesJaEnviadas = new HashSet<int>();
                FileRecord registroArquivo;

                // Only a "resumable" status with file data reuses the existing record and its
                // already-sent part positions; any other status registers the file anew through
                // PrepararUpload.
                if (checkResult.Status == "resumable" && checkResult.FileData != null)
                {
                    lblStatus.Text = "Arquivo encontrado! Verificando partes pendentes...";
                    var detalhes = await DriveApiService.GetFileDetails(checkResult.FileData.id);
                    registroArquivo = detalhes;

                    if (detalhes.FileParts != null)
                    {
                        foreach (var part in detalhes.FileParts)
                            partesJaEnviadas.Add(part.position);
                    }
                }
                else
                {
                    lblStatus.Text = "Arquivo novo. Registrando...";
                    registroArquivo = await uploader.PrepararUpload(caminho, grupo.Id, parentId);
                }

                // 3. Loop de Upload
                int totalParts = (int)Math.Ceiling((double)totalSize / Config.CHUNK_SIZE);
                List<Task> tarefas = new List<Task>();
                // Counting starts from the parts already on the server, so the progress figures
                // include them; the tasks raise it atomically with Interlocked.
                int partsCompleted = partesJaEnviadas.Count;

                lblStatus.Text = $"Iniciando envio. Total: {totalParts}. Faltam: {totalParts - partsCompleted}";

                for (int i = 0; i < totalParts; i++)
                {
                    // Server positions are 1-based while the engine gets the 0-based index: with a
                    // chunk size of 10 units and a 25-unit file, Ceiling(2.5) gives 3 parts, and
                    // positions 1 to 3 map to indices 0 to 2.
                    int posicaoReal = i + 1;

                    if (!partesJaEnviadas.Contains(posicaoReal))
                    {
                        // Copied into a local so each lambda captures its own index rather than
                        // the shared loop variable.
                        int partIndex = i;

                        tarefas.Add(Task.Run(async () =>
                        {
                            await semaphore.WaitAsync();
                            try
                            {
                                await uploader.ProcessarParte(
                                   caminho,
                                   partIndex,
                                   registroArquivo,
                                   grupo.TelegramChatId
                               );

                                // The returned value, not the field, is used below so each task
                                // reports the count its own increment produced.
                                int completed = Interlocked.Increment(ref partsCompleted);

                                // --- THROTTLING (Aguardar Telegram) ---
                                if (totalSize <= Config.LIMITE_THROTTLING)
                                {
                                    // Files no larger than LIMITE_THROTTLING wait 2 s after each
                                    // part while still holding the semaphore, so no more than
                                    // three parts finish per pause.
                                    this.Invoke((MethodInvoker)delegate {
                                        lblStatus.Text = $"Aguardando (Anti-Flood Telegram)... {completed}/{totalParts}";
                                    });
                                    await Task.Delay(2000);
                                }

                                // 4. Atualização de UI
                                this.Invoke((MethodInvoker)delegate {
                                    // Percent over all parts: 7 of 20 done gives (7/20)*100 = 35,
                                    // and the last part gives exactly 100, the ProgressBar's
                                    // default Maximum.
                                    int percent = (int)(((double)completed / totalParts) * 100);
                                    pbProgresso.Value = percent;
                                    lblStatus.Text = $"Enviando... {completed}/{totalParts} partes.";
                                });
                            }
                            finally
                            {
                                // Released in finally so a failed part still frees its slot for
                                // the waiting tasks.
                                semaphore.Release();
                            }
                        }));
                    }
                }

                // WhenAll rethrows a part's failure, which skips the success update and lands in
                // the catch below.
                if (tarefas.Count > 0)
                    await Task.WhenAll(tarefas);
                else
                    pbProgresso.Value = 100; // Arquivo já estava completo

                // 5. Finalização
                lblStatus.Text = "Finalizando...";
                // Reached only when every part task finished without an exception.
                await DriveApiService.UpdateFileStatus(registroArquivo.id, "success");

                MessageBox.Show("Upload Finalizado!");
            }
            catch (Exception ex)
            {
                lblStatus.Text = "Erro: " + ex.Message;
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                // Runs on success or failure so the button can be used again.
                btnUpload.Enabled = true;
                semaphore.Dispose();
            }
        }


        private async void btnEnviarPasta_Click(object sender, EventArgs e)
        {
            // 1. Verifica se já existe um job pendente
            if (_folderManager.HasPendingJob())
            {
                // Yes resumes the saved job and returns without asking for a folder; No cancels it
                // and falls through to a new selection.
                var confirm = MessageBox.Show(
                    "Existe um upload de pasta pendente. Deseja continuar?",
                    "Retomar",
                    MessageBoxButtons.YesNo);

                if (confirm == DialogResult.Yes)
                {
                    // Se sim, apenas inicia o processamento do que já existe
                    await _folderManager.ProcessJob();
                    return;
                }
                else
                {
                    _folderManager.CancelCurrentJob();
                }
            }

            // 2. Seleciona nova pasta
            using (var fbd = new FolderBrowserDialog())
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    var grupo = (GroupModel)cbGrupos.SelectedItem;
                    // The group is checked only after a folder is chosen, so with none selected
                    // the chosen path is dropped.
                    if (grupo == null) return;
                    string parentId = $"group_{grupo.Id}";

                    // 3. Inicializa o Job (Escaneia arquivos e salva JSON)
                    bool iniciou = await _folderManager.InitializeJob(
                        fbd.SelectedPath,
                        grupo.Id,
                        grupo.BotToken,
                        parentId,
                        grupo.TelegramChatId
                    );

                    // ProcessJob runs only when InitializeJob reports that the job was set up.
                    if (iniciou)
                    {
                        // 4. Começa a upar (o status chega pelo assinante do construtor)
                        await _folderManager.ProcessJob();
                    }
                }
            }
        }
    }
}
