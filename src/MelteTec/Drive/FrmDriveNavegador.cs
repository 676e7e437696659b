using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec.Models;
using MelteTec.Properties;
using MelteTec.Services;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MelteTec
{
    /// <summary>
    /// Janela do Drive: mostra a página do drive (Config.API_URL_NAV) e executa os pedidos dela.
    /// Cada pedido é uma web message JSON: { "action": "...", ... } (lista em Acoes, e no README).
    /// </summary>
    public class FrmDriveNavegador : Form
    {
        public static FrmDriveNavegador Instance { get; private set; }

        public WebView2 webView;

        private readonly Dictionary<string, Func<JObject, Task>> Acoes;
        private readonly FolderUploadManager _folderManager = new FolderUploadManager();
        private List<GroupModel> _grupos;

        public FrmDriveNavegador()
        {
            Instance = this;
            Text = "IXRIRIO Drive - " + Config.SoftwareTitle;
            try { Icon = Resources.logo_kf_drive; } catch { }
            Size = new Size(1200, 760);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = ColorTranslator.FromHtml("#181E36");

            webView = new WebView2 { Dock = DockStyle.Fill };
            Controls.Add(webView);

            // ===== Pedidos da página (um só lugar) =====
            Acoes = new Dictionary<string, Func<JObject, Task>>
            {
                ["uploadFiles"] = EnviarArquivos,            // groupId, parentId, paths? (senão, seletor de arquivos)
                ["uploadFolder"] = EnviarPasta,              // groupId, parentId, path? (senão, seletor de pastas)
                ["download"] = BaixarArquivos,               // ids[], askFolder?
                ["pauseDownload"] = m => { DownloadManager.Instance.PausarDownload((int)m["id"]); return Task.CompletedTask; },
                ["downloadFolder"] = BaixarPasta,            // id, askFolder?
                ["downloadTrash"] = BaixarDaLixeira,         // id
                ["playVideo"] = async m => { var f = await DriveApiService.GetFileDetails((int)m["id"]); await Task.Run(() => MediaStreamerManager.Instance.IniciarStream(f, f.bot_id)); },
                ["openLocalVideo"] = m => { MediaStreamerManager.Instance.AbrirArquivoLocal((string)m["path"]); return Task.CompletedTask; },
                ["openUrl"] = m => { MediaStreamerManager.Instance.AbrirUrl((string)m["url"], (string)m["title"] ?? (string)m["url"]); return Task.CompletedTask; },
                ["viewImage"] = async m => { var f = await DriveApiService.GetFileDetails((int)m["id"]); await MediaStreamerManager.Instance.IniciarVisualizacaoImagem(f, f.bot_id); },
                ["thumbnails"] = m => ThumbnailService.ProcessThumbnails(webView, m["items"].ToObject<List<ThumbnailRequest>>()),
                ["rename"] = async m => { await DriveApiService.RenameItem((int)m["id"], (string)m["name"], (bool?)m["isFolder"] ?? false); Recarregar(); },
                ["move"] = async m => { await DriveApiService.MoveItem((int)m["id"], (string)m["parentId"], (bool?)m["isFolder"] ?? false); Recarregar(); },
                ["delete"] = Excluir,                        // id, isFolder
                ["cacheStats"] = m => { EnviarCacheStats(); return Task.CompletedTask; },
                ["clearCache"] = LimparCache,                // type: streamer | thumb
                ["logout"] = async m => { await DriveApiService.LogoutAsync(); Close(); },
            };

            webView.CoreWebView2InitializationCompleted += (s, e) =>
            {
                if (!e.IsSuccess) return;
                webView.CoreWebView2.WebMessageReceived += WebView_WebMessageReceived;
                webView.CoreWebView2.Navigate(Config.API_URL_NAV);
            };

            NetworkMonitor.Instance.Configure(webView, Config.API_URL);
            MediaStreamerManager.Instance.SetWebView(webView);
            TransferManager.Instance.OnProgressChanged += TransferManager_OnProgressChanged;

            Load += async (s, e) =>
            {
                try { await webView.EnsureCoreWebView2Async(await KFWebViewManager.GetEnvironmentAsync()); }
                catch (Exception ex) { ErrorLogger.Log(ex); MsgBox.Show(this, Resources.Msg_ErroIniciarWebView2 + ": " + ex.Message, Resources.Erro, MessageBoxButtons.OK, MessageBoxIcon.Error); }
            };
            Shown += async (s, e) => await OferecerPastaPendente();
            FormClosed += (s, e) =>
            {
                TransferManager.Instance.OnProgressChanged -= TransferManager_OnProgressChanged;
                MediaStreamerManager.Instance.PararTudo();
                if (Instance == this) Instance = null;
            };
        }

        private void TransferManager_OnProgressChanged(TransferStatus status)
        {
            Script("window.driveInstance.onTransferProgress(" + JsonConvert.SerializeObject(status) + ");");
        }

        // Executa script na página (de qualquer thread)
        private void Script(string js)
        {
            if (IsDisposed || !IsHandleCreated) return;
            if (InvokeRequired) { BeginInvoke((MethodInvoker)(() => Script(js))); return; }
            if (webView.CoreWebView2 != null) _ = webView.ExecuteScriptAsync(js);
        }

        private void Recarregar() => Script("window.driveInstance.reload();");

        private void Erro(string msg) => Script($"window.driveInstance.alert({JsonConvert.SerializeObject(Resources.Erro)}, {JsonConvert.SerializeObject(msg)});");

        private async void WebView_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            string action = null;
            try
            {
                // Só a página do drive (a origem de Config.API_URL_NAV) faz pedidos
                if (new Uri(e.Source).GetLeftPart(UriPartial.Authority) != new Uri(Config.API_URL_NAV).GetLeftPart(UriPartial.Authority)) return;
                var msg = JObject.Parse(e.WebMessageAsJson.StartsWith("\"") ? e.TryGetWebMessageAsString() : e.WebMessageAsJson);
                action = (string)msg["action"];
                if (action == null || !Acoes.TryGetValue(action, out var acao)) return;
                await acao(msg);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ex);
                Erro(ex.Message);
            }
        }

        private async Task<GroupModel> Grupo(int groupId)
        {
            if (_grupos == null || !_grupos.Any(g => g.Id == groupId)) _grupos = await DriveApiService.GetGroupsAsync();
            return _grupos.First(g => g.Id == groupId);
        }

        private string EscolherPasta()
        {
            using (var fbd = new FolderBrowserDialog { Description = Resources.Msg_Select_the_location_to_save })
                return fbd.ShowDialog(this) == DialogResult.OK ? fbd.SelectedPath : null;
        }

        private string PastaDestino(JObject m)
        {
            if ((bool?)m["askFolder"] == true) return EscolherPasta();
            string pasta = Settings.Default.SaveFolder;
            if (string.IsNullOrEmpty(pasta)) pasta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
            Directory.CreateDirectory(pasta);
            return pasta;
        }

        private async Task EnviarArquivos(JObject m)
        {
            var grupo = await Grupo((int)m["groupId"]);
            string parentId = (string)m["parentId"] ?? $"group_{grupo.Id}";
            string[] arquivos = m["paths"]?.ToObject<string[]>();
            if (arquivos == null)
            {
                using (var ofd = new OpenFileDialog { Multiselect = true })
                {
                    if (ofd.ShowDialog(this) != DialogResult.OK) return;
                    arquivos = ofd.FileNames;
                }
            }
            // Caminhos vindos da página: o usuário confirma antes de enviar
            else if (!MsgBox.Ask(this, string.Join("\n", arquivos) + "\n\n" + Resources.Msg_Do_you_wish_to_continue)) return;

            TransferManager.Instance.ResetSession(arquivos.Length, arquivos.Sum(a => new FileInfo(a).Length));
            foreach (var arquivo in arquivos)
            {
                try { await FileUploaderService.UploadSingleFileAsync(arquivo, grupo.Id, grupo.BotToken, parentId, grupo.TelegramChatId); }
                catch (Exception ex) { ErrorLogger.Log(ex); Erro($"{Path.GetFileName(arquivo)}: {ex.Message}"); }
            }
            Recarregar();
        }

        private async Task EnviarPasta(JObject m)
        {
            if (_folderManager.HasPendingJob())
            {
                if (!MsgBox.Ask(this, Resources.Msg_There_is_a_pending_folder_upload_Do_you_want_to_continue)) _folderManager.CancelCurrentJob();
                else { await ProcessarPasta(); return; }
            }

            var grupo = await Grupo((int)m["groupId"]);
            string pasta = (string)m["path"];
            if (pasta == null)
            {
                using (var fbd = new FolderBrowserDialog { Description = Resources.Msg_Select_the_folder_to_send })
                {
                    if (fbd.ShowDialog(this) != DialogResult.OK) return;
                    pasta = fbd.SelectedPath;
                }
            }
            else if (!MsgBox.Ask(this, pasta + "\n\n" + Resources.Msg_Do_you_wish_to_continue)) return;
            await ProcessarPasta(() => _folderManager.InitializeJob(pasta, grupo.Id, grupo.BotToken, (string)m["parentId"] ?? $"group_{grupo.Id}", grupo.TelegramChatId));
        }

        // Os avisos do gerenciador chegam à página durante todo o pedido (mapeamento e envio)
        private async Task ProcessarPasta(Func<Task<bool>> iniciar = null)
        {
            Action<string> status = s => Script($"window.driveInstance.showToast({JsonConvert.SerializeObject(s)});");
            Action<string, string> erro = (t, s) => Erro(t + ": " + s);
            _folderManager.OnStatusUpdate += status;
            _folderManager.OnError += erro;
            try { if (iniciar == null || await iniciar()) await _folderManager.ProcessJob(); }
            finally
            {
                _folderManager.OnStatusUpdate -= status;
                _folderManager.OnError -= erro;
                Recarregar();
            }
        }

        // Upload de pasta pendente: oferece retomar ao abrir a janela
        private async Task OferecerPastaPendente()
        {
            if (!_folderManager.HasPendingJob()) return;
            if (MsgBox.Ask(this, Resources.Msg_There_is_a_pending_folder_upload_Do_you_want_to_continue)) await ProcessarPasta();
            else _folderManager.CancelCurrentJob();
        }

        private async Task BaixarArquivos(JObject m)
        {
            string destino = PastaDestino(m);
            if (destino == null) return;
            var arquivos = new List<FileRecord>();
            foreach (var id in m["ids"].ToObject<int[]>()) arquivos.Add(await DriveApiService.GetFileDetails(id));
            await DownloadManager.Instance.IniciarDownload(arquivos, destino);
        }

        private async Task BaixarPasta(JObject m)
        {
            string destino = PastaDestino(m);
            if (destino != null) await FolderDownloadManager.Instance.ProcessarDownloadPasta((int)m["id"], destino);
        }

        private async Task BaixarDaLixeira(JObject m)
        {
            string destino = PastaDestino(m);
            if (destino == null) return;
            var arquivo = await DriveApiService.GetTrashFileDetails((int)m["id"]);
            await DownloadManager.Instance.IniciarDownload(new List<FileRecord> { arquivo }, destino);
        }

        private async Task Excluir(JObject m)
        {
            int id = (int)m["id"];
            bool isFolder = (bool?)m["isFolder"] ?? false;
            if (isFolder && !await DriveApiService.IsFolderEmptyAsync(id))
            {
                if (!MsgBox.Ask(this, $"{Resources.Msg_The_folder} {Resources.Msg_It_not_empty}. {Resources.Msg_Do_you_wish_to_continue}")) return;
                await DriveApiService.ForceDelete(id);
            }
            else await DriveApiService.DeleteItem(id, isFolder);
            Recarregar();
        }

        private Task LimparCache(JObject m)
        {
            string tipo = (string)m["type"];
            if (tipo == "streamer") MediaStreamerManager.Instance.LimparCacheTemporario();
            else CacheService.ClearCache(tipo);
            EnviarCacheStats();
            return Task.CompletedTask;
        }

        private void EnviarCacheStats() => Script("window.driveInstance.onCacheStats(" + JsonConvert.SerializeObject(CacheService.GetCacheStats()) + ");");
    }
}
