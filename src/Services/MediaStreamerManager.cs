/*
 * Coordinates media playback for the app. It checks that LibVLC is available, starts the shared
 * StreamServer on a loopback port, and opens an FrmMediaPlayer window pointed at the server's
 * /video/ and /controls/ URLs, at a local path, or at a URL. Paths that touch forms or the page
 * marshal onto the UI thread through _webView.Invoke, so SetWebView has to run before the other
 * public members. The server, the tracked player window and the active file id are instance state
 * shared by every method, and PararTudo tears them down. Images are fetched part by part from the
 * Telegram Bot API, cached through SecureCacheManager, and handed to the web page as a base64 data
 * URL.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec.Models;
using MelteTec.Properties;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

namespace MelteTec.Services
{
    public class MediaStreamerManager
    {
        private static MediaStreamerManager _instance;
        /// <summary>
        /// Created on first read and returned on every later read. All fields start empty until
        /// SetWebView and one of the start methods fill them.
        /// </summary>
        public static MediaStreamerManager Instance => _instance ?? (_instance = new MediaStreamerManager());

        /// <summary>
        /// One server object is reused for every playback. The start methods call Start or
        /// StartManual on it, and the methods that switch media call Stop first.
        /// </summary>
        private StreamServer _server = new StreamServer();
        /// <summary>
        /// Holds the last player window created by any start method. FecharPlayerAtual closes it,
        /// and AbrirUrl clears it when that window closes.
        /// </summary>
        private FrmMediaPlayer _currentPlayerInstance;
        private Process _ffmpegProcess;
        private WebView2 _webView;

        /// <summary>
        /// Read by IniciarStream_A to decide whether a previous window must be closed before a new
        /// stream opens.
        /// </summary>
        private FrmMediaPlayer _activePlayerWindow;
        /// <summary>
        /// Holds the Telegram-backed file that is currently streaming. PararTudo uses it to pause
        /// that file's background download and then resets it to null. Local files and URLs never
        /// set it.
        /// </summary>
        private int? _activeFileId = null;

        public FrmMediaPlayer CurrentPlayer => _currentPlayerInstance;

        private string _activeRawPath = "";

        private string _controlsUrl; // Guarda a URL dos controles

        /// <summary>
        /// Must be called before the other public methods, because each of them dereferences
        /// _webView to reach the UI thread.
        /// </summary>
        public void SetWebView(WebView2 webView) => _webView = webView;

        // --------------------------------------------------------
        // ✅ Iniciar Stream
        // --------------------------------------------------------
        public async Task IniciarStream_A(FileRecord file, string botToken)
        {
            // Captured by the closure below. Invoke is synchronous, so the value is already set
            // when the check after it runs.
            bool pronto = false;
            // The LibVLC check, and any install it triggers, runs on the thread that owns the
            // WebView.
            _webView.Invoke((MethodInvoker)(() => {
                pronto = Tools.VerificarEInstalarLibVLC();
            }));

            // Without LibVLC nothing is opened and the server is not started.
            if (!pronto)
            {
                return;
            }


            // 1. Fechar player anterior
            if (_activePlayerWindow != null && !_activePlayerWindow.IsDisposed)
            {
                // Form.Close has to run on the thread that created the window, which is why it
                // goes through Invoke.
                _webView.Invoke((MethodInvoker)(() => {
                    _activePlayerWindow.Close();
                }));

                // Feedback visual para o usuário
                _webView.ExecuteScriptAsync(@"window.driveInstance.showToast('Trocando de vídeo...');");

                // Pequena pausa para o player antigo fechar
                await Task.Delay(700);
            }

            // Recorded before the server starts, so PararTudo can pause this file's download even
            // if Start throws afterwards.
            _activeFileId = file.id;

            // 2. Configura servidor
            _server.Start(file, botToken);
            // Both URLs share the port the server picked in Start. The player reads video from
            // /video/ and loads its control page from /controls/.
            string streamUrl = $"http://127.0.0.1:{_server.Port}/video/";
            string controlsUrl = $"http://127.0.0.1:{_server.Port}/controls/";

            // 3. Abre o player
            _webView.Invoke((MethodInvoker)(() =>
            {
                // Created inside Invoke so the form's handle belongs to the UI thread. Here Show
                // runs before IniciarReproducao, while the local-file paths start playback first.
                FrmMediaPlayer player = new FrmMediaPlayer(controlsUrl);
                _currentPlayerInstance = player;
                player.Show();
                player.IniciarReproducao(streamUrl, file.name , controlsUrl);
            }));
        }


        /// <summary>
        /// Unlike IniciarStream_A, this finds the open player through Application.OpenForms instead
        /// of a tracked field, so a window opened by any path is closed. It waits only when such a
        /// window was found.
        /// </summary>
        public async Task IniciarStream_B(FileRecord file, string botToken)
        {
            bool pronto = false;
            _webView.Invoke((MethodInvoker)(() =>
            {
                pronto = Tools.VerificarEInstalarLibVLC();
            }));

            if (!pronto) return;

            // 1. Verificar se já existe um player e fechá-lo
            FrmMediaPlayer playerExistente = null;
            _webView.Invoke((MethodInvoker)(() =>
            {
                // Only the first FrmMediaPlayer in the open-forms list is closed. If two were
                // open, the second one stays open.
                playerExistente = Application.OpenForms.OfType<FrmMediaPlayer>().FirstOrDefault();

                if (playerExistente != null && !playerExistente.IsDisposed)
                {
                    playerExistente.Close();
                }
            }));

            // Dá um tempo APENAS se estávamos fechando um player
            if (playerExistente != null)
            {
                // The 700 ms pause gives the closed window time to let go of its stream before the
                // server is started again.
                await Task.Delay(700);
            }

            _activeFileId = file.id;

            // 2. Configura servidor
            _server.Start(file, botToken);
            string streamUrl = $"http://127.0.0.1:{_server.Port}/video/";
            string controlsUrl = $"http://127.0.0.1:{_server.Port}/controls/";

            // 3. Abre o player
            _webView.Invoke((MethodInvoker)(() =>
            {
                FrmMediaPlayer player = new FrmMediaPlayer(controlsUrl);
                _currentPlayerInstance = player;
                player.Show();
                player.IniciarReproducao(streamUrl, file.name, controlsUrl);
            }));
        }


        // --------------------------------------------------------
        // 🔄 Método para trocar de vídeo
        // --------------------------------------------------------
        public async Task IniciarStream(FileRecord file, string botToken)
        {
            // Follows the same flow as IniciarStream_B, plus an explicit Stop of the server and a
            // 300 ms pause before Start. In the worst case the player appears after 700 + 300 =
            // 1000 ms of waiting.
            bool pronto = false;
            _webView.Invoke((MethodInvoker)(() =>
            {
                pronto = Tools.VerificarEInstalarLibVLC();
            }));

            if (!pronto) return;

            // 1. Fechar player existente
            FrmMediaPlayer playerExistente = null;
            _webView.Invoke((MethodInvoker)(() =>
            {
                playerExistente = Application.OpenForms.OfType<FrmMediaPlayer>().FirstOrDefault();

                if (playerExistente != null && !playerExistente.IsDisposed)
                {
                    playerExistente.Close();
                }
            }));

            // Skipping the wait when no window was open means the first playback waits only the
            // 300 ms server delay.
            if (playerExistente != null)
            {
                await Task.Delay(700);
            }

            // 2. Parar servidor atual
            _server.Stop();

            // 3. Pequeno delay para o servidor fechar
            await Task.Delay(300);

            // 4. Configurar novo servidor
            _server.Start(file, botToken);

            // The port is read after Start, so both URLs match the listener that was just started.
            string streamUrl = $"http://127.0.0.1:{_server.Port}/video/";
            string controlsUrl = $"http://127.0.0.1:{_server.Port}/controls/";

            // 5. Abrir player
            _webView.Invoke((MethodInvoker)(() =>
            {
                FrmMediaPlayer player = new FrmMediaPlayer(controlsUrl);
                _currentPlayerInstance = player;
                player.Show();
                player.IniciarReproducao(streamUrl, file.name, controlsUrl);
            }));
        }


        // --------------------------------------------------------
        // 📁 Abrir Arquivo Local
        // --------------------------------------------------------
        public void AbrirArquivoLocal_A()
        {
            // Plays a file picked in a dialog straight from disk. The server is started only so
            // the controls page can be served, and the player receives the file path instead of a
            // /video/ URL.
            bool pronto = false;
            _webView.Invoke((MethodInvoker)(() =>
            {
                pronto = Tools.VerificarEInstalarLibVLC();
            }));

            if (!pronto) return;

            if (_webView == null)
            {
                MessageBox.Show("Erro: Gerenciador de Mídia não encontrou um navegador ativo.");
                return;
            }

            using (var ofd = new OpenFileDialog())
            {
                // Each filter is a label|patterns pair. The first entry limits the dialog to
                // common video extensions, and the second allows any file.
                ofd.Filter = "Vídeos|*.mp4;*.mkv;*.avi;*.mov;*.wmv;*.flv;*.webm|Todos os arquivos|*.*";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    // StartManual starts the server without a FileRecord; only its port is needed
                    // here.
                    _server.StartManual();
                    int port = _server.Port;
                    string controlsUrl = $"http://127.0.0.1:{port}/controls/";
                    string videoPath = ofd.FileName;
                    string videoName = Path.GetFileName(videoPath);

                    _webView.Invoke((MethodInvoker)(() => {
                        try
                        {
                            FrmMediaPlayer player = new FrmMediaPlayer(controlsUrl);
                            _currentPlayerInstance = player;
                            // Playback starts before Show, the reverse of the order used by the
                            // streaming methods.
                            player.IniciarReproducao(videoPath, videoName, controlsUrl);
                            player.Show();
                        }
                        catch (Exception ex)
                        {
                            // Errors while building or showing the player are shown in a message
                            // box instead of propagating out of Invoke to the caller.
                            MessageBox.Show("Erro ao carregar Player: " + ex.Message);
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Behaves like AbrirArquivoLocal_A but first closes any FrmMediaPlayer that is already
        /// open.
        /// </summary>
        public void AbrirArquivoLocal_B()
        {
            bool pronto = false;
            _webView.Invoke((MethodInvoker)(() =>
            {
                pronto = Tools.VerificarEInstalarLibVLC();
            }));

            if (!pronto) return;

            if (_webView == null)
            {
                MessageBox.Show("Erro: Gerenciador de Mídia não encontrou um navegador ativo.");
                return;
            }

            using (var ofd = new OpenFileDialog())
            {
                ofd.Filter = "Vídeos|*.mp4;*.mkv;*.avi;*.mov;*.wmv;*.flv;*.webm|Todos os arquivos|*.*";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    _server.StartManual();
                    int port = _server.Port;
                    string controlsUrl = $"http://127.0.0.1:{port}/controls/";
                    string videoPath = ofd.FileName;
                    string videoName = Path.GetFileName(videoPath);

                    _webView.Invoke((MethodInvoker)(() => {
                        try
                        {
                            // ✅ Verifica e fecha player anterior se existir
                            FrmMediaPlayer playerAnterior = Application.OpenForms.OfType<FrmMediaPlayer>().FirstOrDefault();
                            if (playerAnterior != null && !playerAnterior.IsDisposed)
                            {
                                playerAnterior.Close();
                                // Thread.Sleep runs on the UI thread inside Invoke, so the whole
                                // interface is blocked for 500 ms while the old window finishes
                                // closing.
                                Thread.Sleep(500); // Aguarda fechamento
                            }

                            FrmMediaPlayer player = new FrmMediaPlayer(controlsUrl);
                            _currentPlayerInstance = player;
                            player.IniciarReproducao(videoPath, videoName, controlsUrl);
                            player.Show();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Erro ao carregar Player: " + ex.Message);
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// With a non-empty path it plays that file directly; with null or empty it asks the user
        /// through the file dialog. Cancelling the dialog does nothing.
        /// </summary>
        public void AbrirArquivoLocal(string file = null)
        {
            bool pronto = false;
            // ✅ SEMPRE usar Invoke para acessar WebView2
            _webView.Invoke((MethodInvoker)(() =>
            {
                pronto = Tools.VerificarEInstalarLibVLC();
            }));

            if (!pronto) return;

            if (_webView == null)
            {
                MessageBox.Show("Error: " + Resources.Msg_Media_Manager_did_not_find_an_active_browser);
                return;
            }

            // ✅ Se file for fornecido, usa-o diretamente
            if (!string.IsNullOrEmpty(file))
            {
                // The player shows only the file name; for example, C:\Videos\a.mp4 is shown as
                // a.mp4.
                IniciarPlayerComArquivoLocal(file, Path.GetFileName(file));
                return;
            }

            // ✅ Caso contrário, abre o diálogo
            using (var ofd = new OpenFileDialog())
            {
                ofd.Filter = "Vídeos|*.mp4;*.mkv;*.avi;*.mov;*.wmv;*.flv;*.webm|Todos os arquivos|*.*";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    IniciarPlayerComArquivoLocal(ofd.FileName, Path.GetFileName(ofd.FileName));
                }
            }
        }

        /// <summary>
        /// All the work happens inside one UI-thread Invoke whose delegate is async, so Invoke
        /// returns at the first await and the rest continues through the UI message loop. The
        /// caller cannot await the outcome, which is reported only through message boxes.
        /// </summary>
        private void IniciarPlayerComArquivoLocal(string videoPath, string videoName)
        {
            // ✅ SEMPRE usar Invoke para acessar Application.OpenForms
            _webView.Invoke((MethodInvoker)(async () =>
            {
                try
                {
                    // Verifica e fecha player anterior se existir
                    FrmMediaPlayer playerAnterior = Application.OpenForms.OfType<FrmMediaPlayer>().FirstOrDefault();
                    // Awaiting here, instead of sleeping, keeps the UI responsive while the old
                    // window closes.
                    if (playerAnterior != null && !playerAnterior.IsDisposed)
                    {
                        playerAnterior.Close();
                        await Task.Delay(500); // Aguarda fechamento
                    }

                    // ✅ GARANTIR que o servidor anterior foi totalmente parado
                    _server.Stop();
                    // Stop, a 1000 ms pause and a full GC that waits for pending finalizers all
                    // run before the restart, so resources held by the previous server or player
                    // are released first.
                    await Task.Delay(1000); // ✅ Aguarda para garantir limpeza

                    // ✅ FORÇAR limpeza do GC
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    // ✅ INICIAR servidor com retry
                    bool servidorIniciado = false;
                    int tentativas = 0;
                    int maxTentativas = 5;

                    // Makes up to five attempts. Each failure, whether IsRunning stays false or
                    // StartManual throws, waits 500 ms, so giving up takes about 2.5 s on top of
                    // the earlier delays.
                    while (!servidorIniciado && tentativas < maxTentativas)
                    {
                        try
                        {
                            tentativas++;
                            _server.StartManual();
                            
                            // Verifica se realmente iniciou
                            if (_server.IsRunning)
                            {
                                servidorIniciado = true;
                                System.Console.WriteLine($"Servidor iniciado na tentativa {tentativas}");
                            }
                            else
                            {
                                await Task.Delay(500);
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine($"Tentativa {tentativas} falhou: {ex.Message}");
                            await Task.Delay(500);
                        }
                    }

                    // After five failures the user is told, and no player is created.
                    if (!servidorIniciado)
                    {
                        MessageBox.Show(Resources.Msg_The_local_server_could_not_be_started_Please_try_again ?? "");
                        return;
                    }

                    // Define o arquivo
                    _server.SetSourceFile(videoPath);

                    // Obtém URL dos controles
                    int port = _server.Port;
                    // Built from the port of the start attempt that succeeded.
                    string controlsUrl = $"http://127.0.0.1:{port}/controls/";

                    // ✅ VALIDAÇÃO: Verifica se o servidor está realmente respondendo
                    using (HttpClient client = new HttpClient())
                    {
                        try
                        {
                            // A 2-second GET on /controls/ confirms the listener answers before
                            // the player depends on it. A non-success status, or any exception
                            // including a timeout, stops here with a message.
                            client.Timeout = TimeSpan.FromSeconds(2);
                            var response = await client.GetAsync(controlsUrl); // Testa controles
                            if (!response.IsSuccessStatusCode)
                            {
                                MessageBox.Show(Resources.Msg_Server_started_but_did_not_respond_Please_try_again ?? "");
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show($"{Resources.Msg_Server_did_not_respond}: " + ex.Message);
                            return;
                        }
                    }

                    // Cria e mostra o player
                    FrmMediaPlayer player = new FrmMediaPlayer(controlsUrl);
                    _currentPlayerInstance = player;
                    player.IniciarReproducao(videoPath, videoName, controlsUrl);
                    player.Show();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Resources.Msg_Error_loading_Player + ": " + ex.Message);
                }
            }));
        }

        /// <summary>
        /// Plays any URL under the given title. Unlike the local-file path, it starts the server
        /// without stopping it first, and it closes only the tracked player rather than every open
        /// FrmMediaPlayer.
        /// </summary>
        public void AbrirUrl(string url, string titulo)
        {
            bool pronto = false;
            // ✅ SEMPRE usar Invoke para acessar WebView2
            _webView.Invoke((MethodInvoker)(() =>
            {
                pronto = Tools.VerificarEInstalarLibVLC();
            }));

            if (!pronto) return;

            if (_webView == null)
            {
                MessageBox.Show("Error: " + Resources.Msg_Media_Manager_did_not_find_an_active_browser);
                return;
            }

            _server.StartManual();
            int port = _server.Port;
            string controlsUrl = $"http://127.0.0.1:{port}/controls/";

            _webView.Invoke((MethodInvoker)(() => {
                try
                {
                    // This already runs on the UI thread, so FecharPlayerAtual's own Invoke onto
                    // the player runs inline here.
                    FecharPlayerAtual();

                    FrmMediaPlayer player = new FrmMediaPlayer(controlsUrl);
                    _currentPlayerInstance = player;

                    // Clears the field when this window closes, so a later FecharPlayerAtual does
                    // not touch a disposed form.
                    player.FormClosed += (s, e) =>
                    {
                        _currentPlayerInstance = null;
                    };

                    player.IniciarReproducao(url, titulo, controlsUrl);
                    player.Show();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Erro ao carregar Player: " + ex.Message);
                    // On failure the field is reset, so no half-built player stays tracked.
                    _currentPlayerInstance = null;
                }
            }));
        }

        /// <summary>
        /// Closes the tracked player on its own thread. If Invoke throws, for example because the
        /// handle is gone, it falls back to Dispose and ignores any error. The field is cleared in
        /// every case, and nothing happens when no live player is tracked.
        /// </summary>
        public void FecharPlayerAtual()
        {
            if (_currentPlayerInstance != null && !_currentPlayerInstance.IsDisposed)
            {
                try
                {
                    _currentPlayerInstance.Invoke((MethodInvoker)(() => {
                        _currentPlayerInstance.Close();
                    }));
                }
                catch
                {
                    try { _currentPlayerInstance.Dispose(); } catch { }
                }
                finally
                {
                    _currentPlayerInstance = null;
                }
            }
        }

        /// <summary>
        /// Safe to call when nothing is playing, because each step checks its own state first.
        /// Afterwards _activeFileId and _activeRawPath are reset, so a repeated call does not pause
        /// a download again.
        /// </summary>
        public void PararTudo()
        {
            // 1. Fecha a interface primeiro (para parar a leitura do player)
            FecharPlayerAtual();

            // 2. Para o Servidor Web
            _server.Stop();

            // 3. Mata o processo do FFmpeg imediatamente
            if (_ffmpegProcess != null && !_ffmpegProcess.HasExited)
            {
                // Errors from killing or disposing the process are ignored, so the rest of the
                // shutdown still runs.
                try
                {
                    _ffmpegProcess.Kill();
                    _ffmpegProcess.Dispose();
                }
                catch { }
            }

            // 4. Pausa o download de fundo se existir
            if (_activeFileId.HasValue)
            {
                // Only the Telegram stream methods set _activeFileId, so local files and URLs
                // never pause a download here.
                DownloadManager.Instance.PausarDownload(_activeFileId.Value);
            }

            _activeFileId = null;
            _activeRawPath = "";
        }

        /// <summary>
        /// Limpa cache temporário
        /// </summary>
        public void LimparCacheTemporario()
        {
            // Stops everything first so nothing under the streamer folder is still being served,
            // then deletes that folder recursively. Any failure is ignored and leaves the folder
            // as it is.
            try
            {
                PararTudo();
                string streamDir = Path.Combine(Config.extraPathEnd, "streamer");
                if (Directory.Exists(streamDir))
                {
                    Directory.Delete(streamDir, true);
                }
            }
            catch { }
        }

        // --------------------------------------------------------
        // ✨ Pré-baixar a primeira parte do arquivo
        // --------------------------------------------------------
        private async Task PreBaixarPrimeiraParte(FileRecord file, string botToken)
        {
            // Picks the part with the lowest position. A file with no parts returns without
            // touching the disk.
            var part = file.FileParts.OrderBy(p => p.position).FirstOrDefault();
            if (part == null) return;

            string cacheDir = Path.Combine(Config.extraPathEnd, "streamer", "cache", file.id.ToString());
            Directory.CreateDirectory(cacheDir);
            string partPath = Path.Combine(cacheDir, $"part_{part.position}.dat");

            // An existing part file is reused as it is, without checking its size or contents.
            if (!File.Exists(partPath))
            {
                using (var client = new HttpClient())
                {
                    // Telegram Bot API downloads take two requests: getFile returns
                    // result.file_path, and that path is then fetched under /file/bot<token>/.
                    string urlInfo = $"{Config.TelegramApiUrl}/bot{botToken}/getFile?file_id={part.file_id_telegram}";
                    dynamic fileInfo = JsonConvert.DeserializeObject(await client.GetStringAsync(urlInfo));
                    string url = $"{Config.TelegramApiUrl}/file/bot{botToken}/{fileInfo.result.file_path}";
                    // The whole part is read into memory before it is written to disk.
                    byte[] data = await client.GetByteArrayAsync(url);
                    File.WriteAllBytes(partPath, data);
                }
            }
        }

        // --------------------------------------------------------
        // ✨ Visualizador de Imagens Rápido
        // --------------------------------------------------------
        public async Task IniciarVisualizacaoImagem(FileRecord file, string botToken)
        {
            // Modo de Segurança: Imagens grandes (>20MB) devem ser "Baixadas" para evitar crash de memória
            if (file.q_parts > 1 || file.FileSize > 20971520)
            {
                // 20971520 bytes is 20 × 1024 × 1024. Any multi-part file, or any file above that
                // size, is refused, and the page's loading indicator is switched off before
                // returning.
                MessageBox.Show(Resources.Msg_This_image_is_too_large + " (" + TransferManager.FormatBytes(file.FileSize) + ") " + Resources.Msg_For_the_viewer_Please_download_to_view_it,
                    Resources.Msg_Notice);

                _webView.Invoke((MethodInvoker)(() => {
                    _webView.ExecuteScriptAsync("window.driveInstance.showStreamLoading(false);");
                }));
                return;
            }

            // The loading indicator is turned on only after the size check has passed.
            _webView.Invoke((MethodInvoker)(() => {
                _webView.ExecuteScriptAsync("window.driveInstance.showStreamLoading(true);");
            }));

            try
            {
                // 1. Tenta Cache Seguro primeiro (Performance)
                byte[] rawImgBytes = SecureCacheManager.Instance.Get("img_" + file.id.ToString());

                // 2. Se não estiver em cache, baixa na hora
                if (rawImgBytes == null)
                {
                    // On a cache miss, each Telegram part is fetched in position order and
                    // appended to one stream, which rebuilds the original bytes. Because of the
                    // size check above, this loop normally handles a single part.
                    using (var ms = new System.IO.MemoryStream())
                    {
                        using (var client = new System.Net.Http.HttpClient())
                        {
                            foreach (var part in file.FileParts.OrderBy(p => p.position))
                            {
                                string urlInfo = $"{Config.TelegramApiUrl}/bot{botToken}/getFile?file_id={part.file_id_telegram}";
                                var fileInfo = JsonConvert.DeserializeObject<dynamic>(await client.GetStringAsync(urlInfo));
                                string fileUrl = $"{Config.TelegramApiUrl}/file/bot{botToken}/{fileInfo.result.file_path}";

                                var chunk = await client.GetByteArrayAsync(fileUrl);
                                await ms.WriteAsync(chunk, 0, chunk.Length);
                            }
                        }
                        rawImgBytes = ms.ToArray();

                        // Salva no cache para acessos futuros rápidos
                        SecureCacheManager.Instance.Store("img_" + file.id.ToString(), rawImgBytes);
                    }
                }

                if (rawImgBytes != null)
                {
                    // Envia como Base64 para o WebView2
                    string base64 = Convert.ToBase64String(rawImgBytes);
                    // Falls back to image/jpeg when the record has no MIME type.
                    string mimeType = !string.IsNullOrEmpty(file.MimeType) ? file.MimeType : "image/jpeg";
                    // A data URL embeds the image in the script call, so the page needs no further
                    // request. Base64 makes the payload about a third larger; for example, 3 MB
                    // becomes 4 MB.
                    string finalUrl = $"data:{mimeType};base64,{base64}";

                    _webView.Invoke((MethodInvoker)(() => {
                        // The file name goes through JSON serialization, so quotes in it remain
                        // valid JavaScript. The base64 text contains no single quotes, so it can
                        // sit inside the quoted argument.
                        _webView.ExecuteScriptAsync($"window.driveInstance.openInternalImageViewer('{finalUrl}', {JsonConvert.SerializeObject(file.name)});");
                    }));
                }
            }
            catch (Exception ex)
            {
                // On any failure the loading indicator is cleared, so the page does not stay in
                // its loading state.
                MessageBox.Show("Erro ao carregar imagem: " + ex.Message);
                _webView.Invoke((MethodInvoker)(() => {
                    _webView.ExecuteScriptAsync("window.driveInstance.showStreamLoading(false);");
                }));
            }
        }


        /// <summary>
        /// Opens a player on a stream URL without starting the server, relying on the server
        /// already running so its port gives a working controls URL. Returns quietly when no
        /// browser is registered.
        /// </summary>
        private void NotificarPlayerInternal(string fileName, string streamUrl)
        {
            if (_webView == null) return;

            // Prepara a URL dos controles
            string controlsUrl = $"http://127.0.0.1:{_server.Port}/controls/";

            // Invoke para garantir que o Player nasça na thread de UI
            _webView.Invoke((MethodInvoker)(() => {
                FrmMediaPlayer player = new FrmMediaPlayer(controlsUrl);
                _currentPlayerInstance = player;

                // Inicia lendo pela URL
                player.IniciarReproducao(streamUrl, fileName, controlsUrl);

                player.Show();
            }));
        }


        /// <summary>
        /// Launches VLC only from its default install path under Program Files, quoting the URL so
        /// spaces survive as one argument. Returns false when that executable is not there.
        /// </summary>
        private bool TentarAbrirVLC(string url)
        {
            string vlcPath = @"C:\Program Files\VideoLAN\VLC\vlc.exe";
            if (File.Exists(vlcPath))
            {
                Process.Start(vlcPath, $"\"{url}\"");
                return true;
            }
            return false;
        }
    }
}
