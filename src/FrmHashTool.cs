/*
 * Shows a borderless window whose whole interface is an HTML page in a WebView2 control. The page
 * sends plain command strings to C#, and C# answers by calling the page's JavaScript functions
 * through ExecuteScriptAsync. A chosen file is read once, in 4 MB blocks on a worker thread, and
 * each block goes to MD5, SHA-1 and SHA-256 at the same time while progress is pushed to the page.
 * The three lowercase hex digests are kept in fields. Those fields back two checks: a pasted hash
 * is compared against all three digests, and a second file is compared first by size and then by
 * MD5. A file passed to the constructor waits until the page posts READY.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System.Security.Cryptography;
using System.Threading.Tasks;
using MelteTec.Properties;
using System.Runtime.InteropServices;

namespace MelteTec
{
    /// <summary>
    /// The window has a fixed 700x850 size and no native frame. All visible content, including the
    /// title bar, comes from the HTML built by ObterHtmlInterface, and window actions arrive as
    /// messages in WebView_WebMessageReceived.
    /// </summary>
    public class FrmHashTool : Form
    {
        // UI Principal
        private WebView2 webView;

        // Variáveis de Controle
        private string _currentFilePath;
        /// <summary>
        /// Lowercase hex digests of the last file that finished hashing, written on the worker
        /// thread at the end of ProcessarArquivoOtimizado. They are null until the first run
        /// completes. During a new run, or after a failed one, they keep the previous values.
        /// VerificarMatchManual and the file comparison read them.
        /// </summary>
        private string _md5, _sha1, _sha256;
        /// <summary>
        /// Set while ProcessarArquivoOtimizado runs and cleared in its finally block.
        /// SelecionarArquivo returns early while it is set, so the dialog cannot start a second
        /// read over the same fields.
        /// </summary>
        private bool _isCalculating = false;

        private System.ComponentModel.IContainer components = null;

        private string _initialFileProcessed = "";
        /// <summary>
        /// This path is consumed on the first READY message and then emptied, so any later READY
        /// finds nothing to process.
        /// </summary>
        private string _pendingInitialFile = ""; // Armazena a intenção de abrir o arquivo

        /// <summary>
        /// An empty or missing initialFile just leaves the empty drop zone. The file is not read
        /// here because the page that shows its progress does not exist yet.
        /// </summary>
        public FrmHashTool(string initialFile = "")
        {
            _pendingInitialFile = initialFile; // Guarda na variável de classe
            // Ícone da janela
            try { this.Icon = Resources.logo_zalritia_16x16; } catch { }

            this.Text = "IXRIRIO Hash Verifier Pro";
            this.Size = new Size(700, 850);
            this.StartPosition = FormStartPosition.CenterScreen;
            // With no native frame, the HTML title bar provides dragging, minimising and closing
            // through the DRAG_WINDOW, MINIMIZE_WINDOW and CLOSE_WINDOW messages.
            this.FormBorderStyle = FormBorderStyle.None;
            // Same dark colour as the page and the WebView default background, so no differently
            // coloured area shows while the page loads.
            this.BackColor = ColorTranslator.FromHtml("#0f172a");

            // Bordas Arredondadas da Janela
            IntPtr hRgn = CreateRoundRectRgn(0, 0, this.Width, this.Height, 20, 20);
            // The 20x20 ellipse rounds each corner. The region is built from the 700x850 size set
            // above, so it only fits the window at that size.
            this.Region = Region.FromHrgn(hRgn); // FromHrgn copia a região: a original é liberada
            // Without this call each window would leave one GDI region handle behind.
            DeleteObject(hRgn);

            // The WebView2 control is created here but has no browser core until
            // InicializarWebView runs in the Load handler.
            InitializeComponentManual();

            // Inicia WebView e aguarda ele carregar o HTML visualmente
            this.Load += async (s, e) =>
            {
                // Exceptions are caught inside InicializarWebView, so none reach this async
                // lambda.
                await InicializarWebView();
                // O código NÃO avança para a próxima linha até o WebView estar pronto
            };
        }

        /// <summary>
        /// Builds the controls by hand: one WebView2 that fills the form and is its only child
        /// control.
        /// </summary>
        private void InitializeComponentManual()
        {
            this.webView = new WebView2();
            this.webView.Dock = DockStyle.Fill;

            // Define a cor de fundo NATIVA do WebView para evitar flash branco (Pulo Visual)
            this.webView.DefaultBackgroundColor = ColorTranslator.FromHtml("#0f172a");

            this.Controls.Add(this.webView);
        }

        /// <summary>
        /// Binds the WebView2 to the environment from KFWebViewManager, turns off browser features,
        /// hooks the message handler and loads the generated page. Any failure shows a message box
        /// and leaves the window without a page.
        /// </summary>
        private async Task InicializarWebView()
        {
            try
            {
                // CoreWebView2 stays null until EnsureCoreWebView2Async completes, so the settings
                // below must come after this await.
                var env = await KFWebViewManager.GetEnvironmentAsync();
                await this.webView.EnsureCoreWebView2Async(env);

                // Dev tools, the right-click menu, the status bar, zoom and the built-in error
                // page are all turned off. The page then acts as a fixed application surface
                // instead of a browser tab.
                this.webView.CoreWebView2.Settings.AreDevToolsEnabled = false;
                this.webView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                this.webView.CoreWebView2.Settings.IsStatusBarEnabled = false;
                this.webView.CoreWebView2.Settings.IsZoomControlEnabled = false;
                this.webView.CoreWebView2.Settings.IsBuiltInErrorPageEnabled = false;

                // Subscribed before navigation so the READY message posted by window.onload always
                // has a handler. If the order were swapped, the constructor's file could go
                // unprocessed.
                this.webView.WebMessageReceived += WebView_WebMessageReceived;
                // NavigateToString loads the HTML after ObterHtmlInterface has already replaced
                // its resource placeholders.
                this.webView.NavigateToString(ObterHtmlInterface());
            }
            catch (Exception ex) { MessageBox.Show("Error WebView: " + ex.Message); }
        }

        /// <summary>
        /// One dispatcher for every string the page posts through send(). A string that matches no
        /// branch is ignored. The prefix tests come last, and COMPARE_TEXT carries its payload
        /// after a '|'.
        /// </summary>
        private void WebView_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            // The page only ever posts strings, so the string form carries every command.
            string msg = e.TryGetWebMessageAsString();

            // CLOSE_WINDOW and MINIMIZE_WINDOW map directly to window actions. DRAG_WINDOW
            // releases the mouse capture and sends WM_NCLBUTTONDOWN with HTCAPTION (0xA1, 0x2), so
            // Windows treats the press as a title-bar drag.
            if (msg == "CLOSE_WINDOW") this.Close();
            else if (msg == "READY")
            {
                // Só processa o arquivo da fila quando o WebView avisar que terminou de montar a tela
                if (!string.IsNullOrEmpty(_pendingInitialFile) && File.Exists(_pendingInitialFile))
                {
                    // Takes the same path as a file chosen in the dialog, but without the
                    // _isCalculating check that SelecionarArquivo makes.
                    ProcessarArquivoOtimizado(_pendingInitialFile);
                    _pendingInitialFile = ""; // Limpa a fila
                }
            }
            else if (msg == "MINIMIZE_WINDOW") this.WindowState = FormWindowState.Minimized;
            else if (msg == "DRAG_WINDOW") { ReleaseCapture(); SendMessage(this.Handle, 0xA1, 0x2, 0); }
            else if (msg == "SELECT_FILE") SelecionarArquivo();
            else if (msg.StartsWith("COMPARE_TEXT|"))
            {
                // Only the text between the first and second '|' is used, then trimmed and
                // lowercased. For example, 'COMPARE_TEXT|ABC|def' yields 'abc'.
                string hashInput = msg.Split('|')[1].Trim().ToLower();
                // VerificarMatchManual strips spaces and dashes before comparing.
                VerificarMatchManual(hashInput);
            }
            else if (msg.StartsWith("COMPARE_FILE")) SelecionarArquivoComparacao();
        }

        // --- FUNÇÕES DE ARQUIVO OTIMIZADAS ---

        private void SelecionarArquivo()
        {
            // Ignores the request while a run is in progress, so a second file cannot start while
            // the first still owns _currentFilePath and the digest fields.
            if (_isCalculating) return;
            // Invoke marshals the dialog onto the UI thread. When called from the message handler,
            // which already runs there, the delegate runs directly.
            this.Invoke((MethodInvoker)delegate
            {
                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    // The ?? "" keeps the dialog title a non-null string if the resource lookup
                    // returns null.
                    ofd.Title = MelteTec.Properties.Resources.Msg_SelecioneArquivo ?? "";
                    if (ofd.ShowDialog(this) == DialogResult.OK)
                    {
                        // ProcessarArquivoOtimizado is async void, so this call returns at its
                        // first await and the dialog is disposed while hashing goes on.
                        ProcessarArquivoOtimizado(ofd.FileName);
                    }
                }
            });
        }

        /// <summary>
        /// Hashes one file with MD5, SHA-1 and SHA-256 in a single pass. It switches the page to
        /// the reading state, streams the file through all three algorithms on a worker thread,
        /// then stores the digests and sends them to finishCalculation. Because it is async void,
        /// callers get control back at the first await, and success or failure is reported only
        /// through the page.
        /// </summary>
        private async void ProcessarArquivoOtimizado(string path)
        {
            // A path that no longer exists is dropped silently and the page is left unchanged.
            if (!File.Exists(path)) return;

            // _currentFilePath changes before hashing starts, while the digest fields still
            // describe the previous file until this run completes.
            _currentFilePath = path;
            _isCalculating = true;

            FileInfo fi = new FileInfo(path);
            // The displayed size comes from this FileInfo, and the worker loop uses the same
            // fi.Length as its total for percentages.
            string sizeHuman = FormatBytes(fi.Length);

            // Pega o ícone do arquivo
            string base64Icon = GetFileIconBase64(path);

            // Passa o ícone para o HTML
            webView.ExecuteScriptAsync($"prepareUI('{EscaparJs(fi.Name)}', '{sizeHuman}', '{base64Icon}');");

            // In the prepareUI call above, only the file name needs EscaparJs. The size string and
            // the Base64 icon contain no single quotes or backslashes.
            try
            {
                // Task.Run keeps the blocking reads and hashing off the UI thread, so every page
                // update inside it goes through Invoke. After the await, WinForms resumes on the
                // UI thread, where finishCalculation gets the three digests and shows the checker
                // area.
                await Task.Run(() =>
                {
                    // All three hashers read the same buffer in each pass, so the file is read
                    // from disk only once.
                    byte[] buffer = new byte[1048576 * 4]; // Buffer de 4MB para velocidade máxima
                    int bytesRead;
                    long totalBytesRead = 0;
                    long totalSize = fi.Length;

                    // With FileShare.Read, other processes can read the file but cannot open it
                    // for writing during the hash. If a writer already holds it open, the open
                    // fails and the catch reports the error.
                    using (var md5 = MD5.Create())
                    using (var sha1 = SHA1.Create())
                    using (var sha256 = SHA256.Create())
                    using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // Read may return fewer bytes than requested, so only bytesRead bytes go
                        // to each hasher. The loop ends when Read returns 0 at end of file.
                        while ((bytesRead = fs.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            md5.TransformBlock(buffer, 0, bytesRead, buffer, 0);
                            sha1.TransformBlock(buffer, 0, bytesRead, buffer, 0);
                            sha256.TransformBlock(buffer, 0, bytesRead, buffer, 0);

                            totalBytesRead += bytesRead;

                            // Reporta o progresso na barra 'calcFill'
                            if (totalSize > 0)
                            {
                                // Example: a 52,428,800-byte file gives 20,971,520 / 52,428,800 x
                                // 100 = 40 after five full blocks, with the int cast truncating
                                // any fraction. A zero-length file never enters the loop and shows
                                // no progress.
                                int percent = (int)((double)totalBytesRead / totalSize * 100);
                                // Atualiza UI a cada 5 blocos lidos para não travar, ou ao chegar no fim do arquivo
                                if (totalBytesRead % (buffer.Length * 5) == 0 || totalBytesRead == totalSize)
                                {
                                    // The condition above fires when the running total is an exact
                                    // multiple of 20,971,520 bytes (five full buffers) or equals
                                    // the file size. With full reads, the 50 MB file reports at
                                    // 40%, 80% and 100%. Invoke blocks the worker until the UI
                                    // thread has started the script call.
                                    this.Invoke((MethodInvoker)(() => {
                                        webView.ExecuteScriptAsync($"updateFileProgress({percent});");
                                    }));
                                }
                            }
                        }

                        // A zero-length TransformFinalBlock closes each hash after all data has
                        // gone through TransformBlock. The Hash property can only be read after
                        // this call.
                        md5.TransformFinalBlock(buffer, 0, 0);
                        sha1.TransformFinalBlock(buffer, 0, 0);
                        sha256.TransformFinalBlock(buffer, 0, 0);

                        // The hash bytes become lowercase hex with the dashes removed, so bytes
                        // 0xAB 0x01 become "ab01". The three results are 32, 40 and 64 characters
                        // long, which is the form both comparisons expect.
                        _md5 = BitConverter.ToString(md5.Hash).Replace("-", "").ToLower();
                        _sha1 = BitConverter.ToString(sha1.Hash).Replace("-", "").ToLower();
                        _sha256 = BitConverter.ToString(sha256.Hash).Replace("-", "").ToLower();
                    }
                });

                // FINALIZA UI
                webView.ExecuteScriptAsync($"finishCalculation('{_md5}', '{_sha1}', '{_sha256}');");
            }
            catch (Exception ex)
            {
                if (this.IsDisposed) return; // Janela fechada durante o cálculo: não há mais página para avisar
                // The alert shows the resource message and the exception text. resetUI then hides
                // the info area and brings back the empty drop zone, while the digest fields keep
                // their earlier values.
                webView.ExecuteScriptAsync($"alert('{MelteTec.Properties.Resources.Msg_ErroCalcular}: {EscaparJs(ex.Message)}'); resetUI();");
            }
            finally
            {
                // Cleared on both success and failure, so a failed read never leaves
                // SelecionarArquivo blocked.
                _isCalculating = false;
            }
        }

        /// <summary>
        /// Returns the shell icon for the file as Base64 PNG for an img data URI. A null icon or
        /// any exception gives an empty string, and prepareUI then draws its generic SVG instead.
        /// </summary>
        private string GetFileIconBase64(string path)
        {
            try
            {
                // ExtractAssociatedIcon returns the icon Windows shows for the file or its type,
                // and the using disposes it once the PNG has been written.
                using (Icon ico = Icon.ExtractAssociatedIcon(path))
                {
                    if (ico != null)
                    {
                        // Converte para Bitmap (pode ser grande, mas o CSS ajusta)
                        using (Bitmap bmp = ico.ToBitmap())
                        using (MemoryStream ms = new MemoryStream())
                        {
                            // PNG keeps the icon's transparency and matches the image/png type in
                            // prepareUI's data URI.
                            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                            return Convert.ToBase64String(ms.ToArray());
                        }
                    }
                }
            }
            catch { }
            return ""; // Retorna vazio se falhar
        }

        /// <summary>
        /// Lets the user pick a second file and reports whether it matches the file hashed last.
        /// The dialog runs on the UI thread. The check runs on a pool thread and sends each page
        /// update back through Invoke. Length is compared first, and MD5 against _md5 only when the
        /// lengths are equal.
        /// </summary>
        private void SelecionarArquivoComparacao()
        {
            this.Invoke((MethodInvoker)(() =>
            {
                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    ofd.Title = MelteTec.Properties.Resources.Msg_SelecioneArquivoComparar ?? "";
                    if (ofd.ShowDialog(this) == DialogResult.OK)
                    {
                        // JS: Mostra loader
                        webView.ExecuteScriptAsync("showComparingLoader();");

                        // Executa em Background para não travar a UI durante o cálculo
                        Task.Run(() => {
                            // Exceptions from reading the file size or contents become an alert
                            // plus hideComparingLoader on the page, instead of being lost in the
                            // unobserved Task.
                            try
                            {
                                string file2Path = ofd.FileName;

                                // Otimização: Se o tamanho for diferente, nem calcula o hash!
                                FileInfo fi2 = new FileInfo(file2Path);
                                long size2 = fi2.Length;
                                long size1 = size2; // Fallback para _currentFilePath se nulo
                                // With no file hashed yet, size1 equals size2, so the size check
                                // never fires and the MD5 is compared against a null _md5, which
                                // gives false.
                                if (!string.IsNullOrEmpty(_currentFilePath)) {
                                    FileInfo fi1 = new FileInfo(_currentFilePath);
                                    size1 = fi1.Length;
                                }

                                // Files of different length cannot have the same contents, so the
                                // result is false without reading either file. For example, 1,000
                                // bytes against 1,001 bytes is answered at once.
                                if (size1 != size2) {
                                    this.Invoke((MethodInvoker)(() => webView.ExecuteScriptAsync($"showFileCompareResult(false, '{EscaparJs(Path.GetFileName(file2Path))}');")));
                                    return;
                                }

                                // Se tamanhos iguais, calcula MD5 para confirmar
                                // Reseta UI para mostrar barra de progresso
                                this.Invoke((MethodInvoker)(() => webView.ExecuteScriptAsync("prepareUICom();")));

                                // Only MD5 is computed for the second file, because only _md5 is
                                // compared. A file of equal size with the same MD5 is reported as
                                // identical.
                                using (var md5 = MD5.Create())
                                using (var fs = File.OpenRead(file2Path))
                                {
                                    byte[] buffer = new byte[1048576 * 4]; // 4MB buffer
                                    int bytesRead;
                                    long totalBytesRead = 0;
                                    
                                    // Loop de leitura com relatório
                                    int lastPercent = 0;
                                    while ((bytesRead = fs.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        md5.TransformBlock(buffer, 0, bytesRead, buffer, 0);
                                        totalBytesRead += bytesRead;

                                        // Calcula %
                                        int percent = (int)((double)totalBytesRead / size2 * 100);
                                        // Progress is sent only when the truncated percent rises,
                                        // so at most 100 updates reach the page. A file under 4 MB
                                        // is read in one pass and sends a single 100. A zero-byte
                                        // file never enters the loop.
                                        if (percent > lastPercent) // Atualiza apenas inteiros mudando
                                        {
                                            lastPercent = percent;
                                            // JS: Atualiza barra via C#
                                            this.Invoke((MethodInvoker)(() => webView.ExecuteScriptAsync($"updateCompareProgress({percent});")));
                                        }
                                    }
                                    md5.TransformFinalBlock(buffer, 0, 0);

                                    string currentHash = BitConverter.ToString(md5.Hash).Replace("-", "").ToLower();

                                    // _md5 was written by the main run. A null _md5 never equals
                                    // the computed string.
                                    bool match = (currentHash == _md5);

                                    // match.ToString() gives "True" or "False", and lowercasing it
                                    // produces a JavaScript boolean literal.
                                    this.Invoke((MethodInvoker)(() => webView.ExecuteScriptAsync($"showFileCompareResult({match.ToString().ToLower()}, '{EscaparJs(Path.GetFileName(file2Path))}');")));
                                }
                            }
                            catch (Exception ex) { 
                                // hideComparingLoader also hides the compare progress bar, so a
                                // failed read leaves no half-filled bar on the page.
                                this.Invoke((MethodInvoker)(() => webView.ExecuteScriptAsync($"alert('{MelteTec.Properties.Resources.Msg_ErroCalcular}: {EscaparJs(ex.Message)}'); hideComparingLoader();")));
                            }
                        });
                    }
                }
            }));
        }

        /// <summary>
        /// Compares a pasted hash against the three stored digests in turn and reports which one
        /// matched. The page calls this on each keystroke once the input is longer than 10
        /// characters.
        /// </summary>
        private void VerificarMatchManual(string input)
        {
            // Spaces and dashes are removed and case is folded, so 'AB 01-CD' becomes 'ab01cd'.
            // The three digests differ in length (32, 40 and 64), so at most one branch below can
            // match.
            string clean = input.Replace(" ", "").Replace("-", "").ToLower();
            bool match = false;
            // type stays empty on a mismatch; showManualCompareResult only shows it in the success
            // text.
            string type = "";

            // Before any file is hashed the fields are null, so the non-null clean string matches
            // none of them.
            if (clean == _md5) { match = true; type = "MD5"; }
            else if (clean == _sha1) { match = true; type = "SHA-1"; }
            else if (clean == _sha256) { match = true; type = "SHA-256"; }

            // JS: Mostra resultado direto no badge (sem alert)
            webView.ExecuteScriptAsync($"showManualCompareResult({match.ToString().ToLower()}, '{type}');");
        }

        // Escapa texto para uso dentro de literal JS entre aspas simples
        private static string EscaparJs(string s) { return (s ?? "").Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n"); }

        /// <summary>
        /// Divides by 1024 until the value is under 1024 or the TB unit is reached, then prints up
        /// to two decimals. So 1536 becomes "1.5 KB", 1023 stays "1023 B", and 5,368,709,120
        /// becomes "5 GB". The decimal separator follows the current culture.
        /// </summary>
        private string FormatBytes(long bytes) { string[] s = { "B", "KB", "MB", "GB", "TB" }; double len = bytes; int order = 0; while (len >= 1024 && order < s.Length - 1) { order++; len = len / 1024; } return $"{len:0.##} {s[order]}"; }
        /// <summary>
        /// Returns a GDI region handle that the caller must free with DeleteObject.
        /// </summary>
        [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")] private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")] private static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// Together with SendMessage, this lets the HTML title bar start a native window drag.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")] private static extern void ReleaseCapture();
        [DllImport("user32.dll", EntryPoint = "SendMessage")] private static extern void SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// Builds the whole interface as one HTML string: CSS, markup, and the JavaScript functions
        /// that C# calls by name through ExecuteScriptAsync. The page's send() posts the command
        /// strings handled in WebView_WebMessageReceived. Inside this verbatim string, doubled
        /// quotes become single ones, so ""DRAG_WINDOW"" reaches the page as "DRAG_WINDOW".
        /// </summary>
        private string ObterHtmlInterface()
        {
            // Define o HTML Base
            var html = @"
<!DOCTYPE html>
<html lang='pt-BR'>
<head>
    <meta charset='UTF-8'>
    <meta name='viewport' content='width=device-width, initial-scale=1.0'>
    <style>
        :root {
            --bg-app: #0f172a; --bg-panel: #1e293b; --bg-card: rgba(30, 41, 59, 0.7);
            --border: rgba(255, 255, 255, 0.08); 
            
            /* --- Cor principal: laranja --- */
            --primary: #f97316; 
            --primary-hover: #ea580c;
            /* ----------------------------- */

            --success: #10b981;
            --danger: #ef4444; --warning: #f59e0b; --text-main: #f8fafc; --text-muted: #94a3b8;
        }
        * { box-sizing: border-box; outline: none; user-select: none; }
        body {
            background-color: var(--bg-app);
            background-image: radial-gradient(circle at 50% 0%, #1e293b 0%, var(--bg-app) 80%);
            color: var(--text-main); font-family: 'Segoe UI', Roboto, Helvetica, Arial, sans-serif;
            margin: 0; height: 100vh; display: flex; flex-direction: column; overflow: hidden;
        }
        
        /* HEADER */
        .title-bar {
            height: 45px; display: flex; align-items: center; justify-content: space-between;
            padding: 0 16px; background: rgba(15, 23, 42, 0.8); backdrop-filter: blur(8px);
            border-bottom: 1px solid var(--border); -webkit-app-region: drag; z-index: 100;
        }
        .app-title { font-size: 13px; font-weight: 600; color: var(--text-muted); display: flex; align-items: center; gap: 8px; }
        .app-title::before { content: ''; width: 8px; height: 8px; background: var(--success); border-radius: 50%; box-shadow: 0 0 8px var(--success); }
        .win-controls { display: flex; gap: 8px; -webkit-app-region: no-drag; }
        .win-btn {
            width: 28px; height: 28px; border: none; background: transparent; color: var(--text-muted);
            border-radius: 6px; cursor: pointer; display: flex; align-items: center; justify-content: center; transition: 0.2s;
        }
        .win-btn:hover { background: rgba(255,255,255,0.1); color: #fff; }
        .win-btn.close:hover { background: var(--danger); }
        .win-btn svg { width: 14px; fill: currentColor; }

        .content { flex: 1; padding: 24px; overflow-y: auto; display: flex; flex-direction: column; gap: 20px; }

        /* FILE INFO CARD */
        .file-card {
            background: var(--bg-card); border: 1px solid var(--border); border-radius: 16px;
            padding: 20px; display: flex; align-items: center; gap: 15px;
        }
        .file-icon { 
            width: 48px; height: 48px; 
            /* Cor de fundo ajustada para Laranja translúcido (RGB 249, 115, 22) */
            background: rgba(249, 115, 22, 0.1); 
            border-radius: 10px; 
            display: flex; align-items: center; justify-content: center; overflow: hidden;
        }
        .file-icon img { width: 100%; height: 100%; object-fit: contain; }
        .file-details { flex: 1; overflow: hidden; }
        .file-name { font-size: 16px; font-weight: 700; color: white; white-space: nowrap; overflow: hidden; text-overflow: ellipsis; }
        .file-meta { font-size: 12px; color: var(--text-muted); margin-top: 4px; display: flex; justify-content: space-between; align-items: center;}
        
        .btn-change {
            background: var(--bg-panel); border: 1px solid var(--border); color: white;
            padding: 8px 16px; border-radius: 8px; cursor: pointer; font-size: 12px; font-weight: 600; transition: 0.2s;
        }
        .btn-change:hover { background: #334155; }
        .btn-change:disabled { opacity: 0.5; cursor: not-allowed; }

        /* PROGRESSO DE CÁLCULO PRINCIPAL */
        .calc-progress-box { width: 100%; margin-top: 8px; display: none; }
        .calc-track { height: 6px; background: #334155; border-radius: 3px; overflow: hidden; }
        .calc-fill { height: 100%; width: 0%; background: var(--primary); transition: width 0.3s; }
        .calc-text { font-size: 11px; color: var(--primary); margin-top: 4px; text-align: right; }

        /* HASH LIST */
        .hash-group { display: flex; flex-direction: column; gap: 15px; opacity: 1; transition: 0.3s; }
        .hash-item { background: var(--bg-panel); border-radius: 12px; padding: 12px; border: 1px solid var(--border); position: relative; }
        .hash-label { font-size: 11px; font-weight: 700; color: var(--text-muted); margin-bottom: 5px; }
        .hash-value { 
            font-family: 'Consolas', monospace; font-size: 13px; color: #e2e8f0; width: 100%; 
            background: transparent; border: none; outline: none; 
        }
        .calculating { color: var(--warning); font-style: italic; animation: pulse 1.5s infinite; }
        @keyframes pulse { 0% { opacity: 0.6; } 50% { opacity: 1; } 100% { opacity: 0.6; } }

        .copy-btn {
            position: absolute; right: 10px; top: 10px; background: rgba(255,255,255,0.05); border: none; 
            width: 24px; height: 24px; border-radius: 4px; cursor: pointer; color: #94a3b8; display: flex; align-items: center; justify-content: center;
        }
        .copy-btn:hover { background: rgba(255,255,255,0.1); color: white; }
        .copy-btn svg { width: 14px; }

        /* CHECKER AREA */
        .checker-area { 
            background: var(--bg-card); border-radius: 16px; padding: 20px; border: 1px solid var(--border);
            margin-top: 10px; display: none; flex-direction: column; gap: 15px; animation: slideUp 0.3s;
        }
        .checker-title { font-size: 13px; font-weight: 700; color: var(--warning); display: flex; align-items: center; gap: 8px; }
        .input-row { display: flex; gap: 10px; }
        .hash-input {
            flex: 1; background: var(--bg-app); border: 1px solid #334155; color: white; 
            padding: 12px; border-radius: 8px; font-family: monospace; font-size: 12px;
        }
        .hash-input:focus { border-color: var(--primary); }
        .btn-compare {
            background: rgba(255,255,255,0.05); border: 1px solid var(--border); color: #cbd5e1;
            padding: 14px; border-radius: 10px; cursor: pointer; font-weight: 600; 
            display: flex; align-items: center; justify-content: center; gap: 8px; transition: all 0.2s; font-size: 13px;
        }
        .btn-compare:hover { background: rgba(255,255,255,0.1); color: white; border-color: rgba(255,255,255,0.2); }

        .match-badge {
            margin-top: 10px; padding: 12px; border-radius: 8px; font-weight: 700; text-align: center; font-size: 14px;
            display: none; animation: fadeIn 0.3s;
        }
        .match-badge.success { background: rgba(16, 185, 129, 0.15); color: var(--success); border: 1px solid var(--success); }
        .match-badge.error { background: rgba(239, 68, 68, 0.15); color: var(--danger); border: 1px solid var(--danger); }

        .empty-zone {
            flex: 1; display: flex; flex-direction: column; align-items: center; justify-content: center;
            border: 2px dashed #334155; border-radius: 16px; color: #475569; cursor: pointer; transition: 0.3s;
        }
        /* Ajustado para Laranja no Hover */
        .empty-zone:hover { border-color: var(--primary); color: var(--primary); background: rgba(249, 115, 22, 0.05); }

        /* Loader para Compare */
        .loading-box { display: none; margin-top: 5px; }
        .track { height: 4px; background: #334155; border-radius: 2px; overflow: hidden; position: relative; }
        .fill { height: 100%; width: 30%; background: var(--warning); animation: indeterminate 1.5s infinite linear; border-radius: 2px; }
        @keyframes indeterminate { 0% { transform: translateX(-150%); } 100% { transform: translateX(400%); } }

        @keyframes slideUp { from { opacity: 0; transform: translateY(10px); } to { opacity: 1; transform: translateY(0); } }
        @keyframes fadeIn { from { opacity: 0; } to { opacity: 1; } }
    </style>
</head>
<body>
    <div class='title-bar' onmousedown='send(""DRAG_WINDOW"")'>
        <div class='app-title'>IXRIRIO Hash Verifier</div>
        <div class='win-controls' onmousedown='event.stopPropagation()'>
            <button class='win-btn' onclick='send(""MINIMIZE_WINDOW"")'>
                <svg viewBox='0 0 24 24'><path d='M5 12h14' stroke='currentColor' stroke-width='2'/></svg>
            </button>
            <button class='win-btn close' onclick='send(""CLOSE_WINDOW"")'>
                <svg viewBox='0 0 24 24'><path d='M18 6L6 18M6 6l12 12' stroke='currentColor' stroke-width='2'/></svg>
            </button>
        </div>
    </div>

    <div class='content'>
        <div class='empty-zone' id='emptyZone' onclick='send(""SELECT_FILE"")'>
            <svg width='48' height='48' viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='1' style='margin-bottom:10px'>
                <path d='M13 2H6a2 2 0 0 0-2 2v16a2 2 0 0 0 2 2h12a2 2 0 0 0 2-2V9z'></path><polyline points='13 2 13 9 20 9'></polyline>
            </svg>
            <div>[[ClickOrDragFile]]</div>
        </div>

        <div id='infoArea' style='display:none; flex-direction:column; gap:20px;'>
            <div class='file-card'>
                <div class='file-icon' id='iconContainer'></div>
                <div class='file-details'>
                    <div class='file-name' id='fileName'>Nome</div>
                    <div class='file-meta'>
                        <span id='fileSize'>0 MB</span>
                    </div>
                    
                    <!-- BARRA DE PROGRESSO DE CÁLCULO -->
                    <div class='calc-progress-box' id='calcBox'>
                        <div class='calc-track'><div class='calc-fill' id='calcFill'></div></div>
                        <div class='calc-text' id='calcText'>Lendo arquivo: 0%</div>
                    </div>
                </div>
                <button class='btn-change' id='btnChange' onclick='send(""SELECT_FILE"")'>[[Peplace]]</button>
            </div>

            <div class='hash-group' id='hashGroup'>
                <div class='hash-item'>
                    <div class='hash-label'>MD5</div>
                    <input type='text' class='hash-value calculating' id='valMD5' readonly value='[[AwaitingCompletion]]...'>
                    <button class='copy-btn' onclick='copy(""valMD5"")'><svg viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2'><rect x='9' y='9' width='13' height='13' rx='2' ry='2'></rect><path d='M5 15H4a2 2 0 0 1-2-2V4a2 2 0 0 1 2-2h9a2 2 0 0 1 2 2v1'></path></svg></button>
                </div>
                <div class='hash-item'>
                    <div class='hash-label'>SHA-1</div>
                    <input type='text' class='hash-value calculating' id='valSHA1' readonly value='[[AwaitingCompletion]]...'>
                    <button class='copy-btn' onclick='copy(""valSHA1"")'><svg viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2'><rect x='9' y='9' width='13' height='13' rx='2' ry='2'></rect><path d='M5 15H4a2 2 0 0 1-2-2V4a2 2 0 0 1 2-2h9a2 2 0 0 1 2 2v1'></path></svg></button>
                </div>
                <div class='hash-item'>
                    <div class='hash-label'>SHA-256</div>
                    <input type='text' class='hash-value calculating' id='valSHA256' readonly value='[[AwaitingCompletion]]...'>
                    <button class='copy-btn' onclick='copy(""valSHA256"")'><svg viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2'><rect x='9' y='9' width='13' height='13' rx='2' ry='2'></rect><path d='M5 15H4a2 2 0 0 1-2-2V4a2 2 0 0 1 2-2h9a2 2 0 0 1 2 2v1'></path></svg></button>
                </div>
            </div>

            <div class='checker-area' id='checkerArea'>
                <div class='checker-title'>[[INTEGRITYVALIDATION]]</div>
                <div class='input-row'>
                    <input type='text' class='hash-input' id='compareInput' placeholder='[[PasteOriginalHashHere]]...' oninput='checkManualMatch()'>
                </div>
                <div style='text-align:center; font-size:11px; color:#475569; font-weight:600;'>[[OR]]</div>
                <button class='btn-compare' onclick='send(""COMPARE_FILE"")'>[[CompareWithAnotherFile]]</button>
                
                <!-- BARRA DE PROGRESSO DE CÁLCULO -->
                <div class='calc-progress-box' id='calcBoxCom'>
                    <div class='calc-track'><div class='calc-fill' id='calcFillCom'></div></div>
                    <div class='calc-text' id='calcTextCom'>Lendo arquivo: 0%</div>
                </div>

                <div class='loading-box' id='compareLoader'><div class='track'><div class='fill'></div></div></div>
                <div class='match-badge' id='matchBadge'></div>
            </div>
        </div>
    </div>

    <script>
        function send(c) { window.chrome.webview.postMessage(c); }
        
        function prepareUI(name, size, iconBase64) {
            document.getElementById('emptyZone').style.display = 'none';
            document.getElementById('infoArea').style.display = 'flex';
            document.getElementById('fileName').innerText = name;
            document.getElementById('fileSize').innerText = size;
            
            if(iconBase64) {
                document.getElementById('iconContainer').innerHTML = `<img src='data:image/png;base64,${iconBase64}'>`;
            } else {
                document.getElementById('iconContainer').innerHTML = `<svg width='24' viewBox='0 0 24 24' fill='none' stroke='currentColor' stroke-width='2'><path d='M14 2H6a2 2 0 0 0-2 2v16a2 2 0 0 0 2 2h12a2 2 0 0 0 2-2V8z'></path></svg>`;
            }

            // Exibe barra de progresso de cálculo
            document.getElementById('calcBox').style.display = 'block';
            document.getElementById('calcFill').style.width = '0%';
            document.getElementById('calcText').innerText = '[[ReadingFile]]...';

            document.getElementById('btnChange').disabled = true;
            document.getElementById('btnChange').innerText = '[[Reading]]...';
            
            resetField('valMD5'); resetField('valSHA1'); resetField('valSHA256');
            document.getElementById('checkerArea').style.display = 'none';
            document.getElementById('matchBadge').style.display = 'none';
            document.getElementById('compareInput').value = '';
        }

        function updateFileProgress(pct) {
            document.getElementById('calcFill').style.width = pct + '%';
            document.getElementById('calcText').innerText = `[[CalculatingHash]]: ${pct}%`;
        }

        function prepareUICom(){
            document.getElementById('calcBoxCom').style.display = 'block';
            document.getElementById('calcFillCom').style.width = '0%';
            document.getElementById('calcTextCom').innerText = '[[ReadingFile]]...';
        }

        function updateCompareProgress(pct) {
            console.log(pct + '%');
            document.getElementById('calcFillCom').style.width = pct + '%';
            document.getElementById('calcTextCom').innerText = `[[CalculatingHash]]: ${pct}%`;
        }

        function resetField(id) {
            const el = document.getElementById(id);
            el.value = '[[AwaitingCompletion]]...';
            el.classList.add('calculating');
        }

        function finishCalculation(md5, sha1, sha256) {
            // Esconde barra de progresso
            document.getElementById('calcBox').style.display = 'none';
            
            // Reabilita botão
            document.getElementById('btnChange').disabled = false;
            document.getElementById('btnChange').innerText = '[[Peplace]]';

            // Preenche valores
            setFinalHash('valMD5', md5);
            setFinalHash('valSHA1', sha1);
            setFinalHash('valSHA256', sha256);
            
            document.getElementById('checkerArea').style.display = 'flex';
        }

        function setFinalHash(id, val) {
            const el = document.getElementById(id);
            el.value = val;
            el.classList.remove('calculating');
        }

        function copy(id) {
            const el = document.getElementById(id);
            if(el.classList.contains('calculating')) return;
            el.select();
            document.execCommand('copy');
        }

        function checkManualMatch() {
            const val = document.getElementById('compareInput').value;
            if(val.length > 10) send('COMPARE_TEXT|' + val);
            else document.getElementById('matchBadge').style.display = 'none';
        }

        function showManualCompareResult(match, type) {
            const badge = document.getElementById('matchBadge');
            badge.style.display = 'block';
            document.getElementById('compareLoader').style.display = 'none';
            
            if(match) {
                badge.className = 'match-badge success';
                badge.innerHTML = `✓ [[VALIDHASH]] (${type})`;
            } else {
                badge.className = 'match-badge error';
                badge.innerHTML = `✕ [[INVALIDHASH/NOTFOUND]]`;
            }
        }

        function showComparingLoader() {
             document.getElementById('matchBadge').style.display = 'none';
             //document.getElementById('compareLoader').style.display = 'block';
             document.getElementById('compareLoader').style.display = 'none';
        }

        function hideComparingLoader() { 
            document.getElementById('compareLoader').style.display = 'none'; 
            document.getElementById('calcBoxCom').style.display = 'none';
        }
        
        function showFileCompareResult(match, filename) {
            hideComparingLoader();
            const badge = document.getElementById('matchBadge');
            badge.style.display = 'block';
            if(match) {
                badge.className = 'match-badge success';
                badge.innerHTML = `✓ [[IDENTICAL_FILES]]`;
            } else {
                badge.className = 'match-badge error';
                badge.innerHTML = `✕ [[DIFFERENT_FILES]]`;
            }
        }
        
        function resetUI() {
             document.getElementById('infoArea').style.display = 'none';
             document.getElementById('emptyZone').style.display = 'flex';
        }

        // Assim que o navegador terminar de desenhar tudo, avisa o C#
        window.onload = function() {
            send('READY');
        };
    </script>
</body>
</html>
";

            // Each Replace changes every occurrence of its placeholder, and a placeholder that
            // matches none of these stays as literal text in the page. A null resource string
            // simply removes the placeholder. The inserted text ends up inside single-quoted HTML
            // attributes and JavaScript template strings, so it must not contain single quotes or
            // backticks.
            html = html.Replace("[[Peplace]]", MelteTec.Properties.Resources.Msg_Trocar);
            html = html.Replace("[[AwaitingCompletion]]", MelteTec.Properties.Resources.Msg_AguardandoTermino);
            html = html.Replace("[[INTEGRITYVALIDATION]]", MelteTec.Properties.Resources.Msg_VALIDACAOINTEGRIDADE);
            html = html.Replace("[[PasteOriginalHashHere]]", MelteTec.Properties.Resources.Msg_ColeHashOriginalAqui);
            html = html.Replace("[[OR]]", MelteTec.Properties.Resources.Msg_OU);
            html = html.Replace("[[CompareWithAnotherFile]]", MelteTec.Properties.Resources.Msg_CompararComOutroArquivo);
            // Replacing [[ReadingFile]] first does not affect [[Reading]], because the closing
            // brackets keep the two names distinct.
            html = html.Replace("[[ReadingFile]]", MelteTec.Properties.Resources.Msg_LendoArquivo);
            html = html.Replace("[[Reading]]", MelteTec.Properties.Resources.Msg_Lendo);
            html = html.Replace("[[CalculatingHash]]", MelteTec.Properties.Resources.Msg_CalculandoHashes);
            html = html.Replace("[[VALIDHASH]]", MelteTec.Properties.Resources.Msg_HASHVALIDO);
            html = html.Replace("[[INVALIDHASH/NOTFOUND]]", MelteTec.Properties.Resources.Msg_HASH_INVALIDO_NAO_ENCONTRADO);
            html = html.Replace("[[IDENTICAL_FILES]]", MelteTec.Properties.Resources.Msg_ARQUIVOS_IDENTICOS);
            html = html.Replace("[[DIFFERENT_FILES]]", MelteTec.Properties.Resources.Msg_ARQUIVOS_DIFERENTES);
            html = html.Replace("[[ClickOrDragFile]]", MelteTec.Properties.Resources.Msg_CliqueArrasteArquivo);

            return html;
        }

        /// <summary>
        /// Disposes the components container when there is one, then lets the base Form dispose its
        /// child controls, including the WebView2.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmHashTool));
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmHashTool";
            this.Text = "FrmHashTool";
            this.ResumeLayout(false);
        }
    }
}
