/*
 * A borderless window with rounded corners that takes an .enc4 or .enc2 file, looks up its key
 * values and decrypts it with Crypto.Decrypt. btnOpenFBD_Click must run first: it fetches a JSON
 * record from a remote endpoint, or reads it from a cached local file, and stores its logic and
 * crc32 fields. Only after that does it enable the decrypt button. decrypt() copies the control
 * values, optionally checks the CRC32 and runs the decryption on a worker thread, reporting back
 * through Progress<T> objects. The bar is repainted only by timer1_Tick, which reads the shared
 * fields progressBarValue, crcStatus and statusDecrypt on every tick. The downloader constructor
 * skips the file picker and only shows the downloader's file path when the form loads.
 */
using System;
using System.Windows.Forms;
using MelteTec;
using MelteTec.Samsung;
using System.IO;
using ZalritiaMultiThreadDownload.AssociatedIcons;
using Newtonsoft.Json;
using MelteTec.Serialization;
using MelteTec.Properties;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Drawing;
using ZalritiaMultiThreadDownload;
using System.Threading.Tasks;
using System.Linq;
using System.Text.RegularExpressions;
using MelteTec.SingleInstance;

namespace MelteTec
{
    /// <summary>
    /// The window is dragged by its own surface or title label, because the designer turns off the
    /// standard border.
    /// </summary>
    public class DecryptManualFormSam : Form
    {
        public static FormHome formHome;
        public static List<object> fileDecrypt = new List<object>();
        public static string[] filaFileName = new string[30];
        /// <summary>
        /// Key string from the JSON record, passed to Crypto.SetDecryptKey.
        /// </summary>
        string logic;
        /// <summary>
        /// CRC32 from the JSON record as decimal text, later parsed with Convert.ToUInt32.
        /// </summary>
        string crc32;
        string file;
        List<ApiJson> jsons;
        /// <summary>
        /// Static, so every instance shares it; when above zero the timer adds a done/total byte
        /// count to the percentage.
        /// </summary>
        public static long sizeTotal;
        /// <summary>
        /// Written on the UI thread by SetProgressBar and read by every timer tick, which is the
        /// only place the bar is redrawn.
        /// </summary>
        private int progressBarValue;
        /// <summary>
        /// Set on the worker thread while the CRC check runs; the timer shows a bouncing bar and
        /// cycling dots while it is true.
        /// </summary>
        private bool crcStatus;
        public static DownloadSettingsForm downloadSettingsForm;
        /// <summary>
        /// X and Y hold the offset from the cursor to the form's top-left corner, captured on mouse
        /// down.
        /// </summary>
        int X;
        int Y;
        HttpMultiThreadDownloader mtdo;
        /// <summary>
        /// Direction of the bouncing bar: 0 moves right, 1 moves left.
        /// </summary>
        int efeito;
        int pontos;
        /// <summary>
        /// Adds 100 per tick, matching the WinForms timer's default 100 ms interval, so a dot is
        /// added about once a second.
        /// </summary>
        int cronometro;
        /// <summary>
        /// Start folder for the file dialog; when empty the user's Personal folder is used.
        /// </summary>
        private string pathFolder = "";
        public static bool processDecrypt = false;
        /// <summary>
        /// The timer forces a full bar only when this equals 0.
        /// </summary>
        int statusDecrypt = 100;

        private IContainer components;
        private PictureBox pictureBox1;
        private TextBox txtPath;
        private Button btnClose;
        private Button btnOpenFile;
        private Button btnOpenFolder;
        private Panel panel1;
        private Panel pnlSamsung;
        private Panel pnlProgressDad;
        private Panel pnlProgressBar;
        private Label lblProgress;
        private Timer timer1;
        private Label lblTitle;
        private Label lblStatus;
        private TextBox txtFile;
        private Button btnOpenFBD;
        private CheckBox checkBoxCrc32;
        private Button btnDecrypt;
        private OpenFileDialog openFileDialog1;
        public CheckBox cbDeleteFile;

        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// Builds a window region whose corners are ellipses of the given width and height; the
        /// returned handle must be freed with DeleteObject.
        /// </summary>
        [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn
        (
            int nLeftRect,
            int nTopRect,
            int nRightRect,
            int nBottomRect,
            int nWidthEllipse,
            int nHeightEllipse
        );

        /// <summary>
        /// Manual mode: the decrypt button and CRC box stay disabled until btnOpenFBD_Click loads
        /// usable key values.
        /// </summary>
        public DecryptManualFormSam()
        {
            try
            {
                // A missing icon resource is ignored, and the form opens with the default icon.
                this.Icon = Resources.logo_zalritia_16x16;
            }
            catch { }

            InitializeComponent();
            // The region is built after InitializeComponent, so it uses the designer's size, with
            // corner ellipses of 25 px.
            IntPtr hRgn = CreateRoundRectRgn(0, 0, this.Width, this.Height, 25, 25);
            this.Region = Region.FromHrgn(hRgn); // FromHrgn copia a região: a original é liberada
            DeleteObject(hRgn);
            this.MouseDown += new MouseEventHandler(DecryptManualFormSam_MouseDown);
            this.MouseMove += new MouseEventHandler(DecryptManualFormSam_MouseMove);
            this.lblTitle.MouseDown += new MouseEventHandler(DecryptManualFormSam_MouseDown);
            this.lblTitle.MouseMove += new MouseEventHandler(DecryptManualFormSam_MouseMove);
            this.FormClosed += new FormClosedEventHandler(DecryptManualFormSam_FormClosed);
            // Only the first settings entry and its first nested item are read, and both must
            // exist when the list is non-empty.
            if (Form1.settingsMain != null && Form1.settingsMain.Count > 0)
            {
                this.checkBoxCrc32.Checked = Form1.settingsMain[0].Samsungs[0].Crc32;
                this.cbDeleteFile.Checked = Form1.settingsMain[0].Samsungs[0].Delete;
            }
            pnlSamsung.Visible = true;
            btnDecrypt.Enabled = false;
            checkBoxCrc32.Enabled = false;
        }

        /// <summary>
        /// Download mode: the static processDecrypt is set here, and no settings or icon are
        /// applied.
        /// </summary>
        public DecryptManualFormSam(HttpMultiThreadDownloader downloader)
        {
            InitializeComponent();
            
            processDecrypt = true;
            IntPtr hRgn = CreateRoundRectRgn(0, 0, this.Width, this.Height, 25, 25);
            this.Region = Region.FromHrgn(hRgn); // FromHrgn copia a região: a original é liberada
            DeleteObject(hRgn);
            mtdo = downloader;
            this.Load += new EventHandler(DecryptManualFormSam_Load);
            this.FormClosed += new FormClosedEventHandler(DecryptManualFormSam_FormClosed);
            this.MouseDown += new MouseEventHandler(DecryptManualFormSam_MouseDown);
            this.MouseMove += new MouseEventHandler(DecryptManualFormSam_MouseMove);
            this.lblTitle.MouseDown += new MouseEventHandler(DecryptManualFormSam_MouseDown);
            this.lblTitle.MouseMove += new MouseEventHandler(DecryptManualFormSam_MouseMove);
        }

        /// <summary>
        /// Returns focus to the main window; any exception from that call is ignored.
        /// </summary>
        private void DecryptManualFormSam_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                if (App.Instance != null && App.Instance.MainForm != null)
                {
                    App.Instance.MainForm.Activate();
                }
            }
            catch { }
        }

        /// <summary>
        /// Example: with the form's Left at 300 and the cursor at X 350, X becomes -50; moving the
        /// cursor to 400 then puts Left at 350.
        /// </summary>
        private void DecryptManualFormSam_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Grab the position on form where clicks
               X = this.Left - System.Windows.Forms.Control.MousePosition.X;
               Y = this.Top - System.Windows.Forms.Control.MousePosition.Y;
            }
        }

        private void DecryptManualFormSam_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
               this.Left = X + System.Windows.Forms.Control.MousePosition.X;
               this.Top = Y + System.Windows.Forms.Control.MousePosition.Y;
            }
        }

        /// <summary>
        /// Does nothing unless the downloader constructor supplied mtdo.
        /// </summary>
        private void DecryptManualFormSam_Load(object sender, EventArgs e)
        {
            if(mtdo != null)
            {
                txtPath.Text = mtdo.FilePath;
                try
                {
                    pictureBox1.Image = IconReader.GetFileIcon(mtdo.FilePath, IconReader.IconSize.Small, false).ToBitmap();
                } catch { }
                
                this.Text = Path.GetFileName(mtdo.FilePath);
                this.lblTitle.Text = this.Text;
                this.lblProgress.Visible = false;
            }
        }

        /// <summary>
        /// Clamps only values above 100; a value of 0 or less is stored as is, and the timer then
        /// draws nothing.
        /// </summary>
        public void SetProgressBar(int Progress)
        {
            if (Progress > 100) Progress = 100;
            progressBarValue = Progress;
        }

        /// <summary>
        /// Every control value is read here on the UI thread, before Task.Run, because the worker
        /// must not touch controls. The Progress objects are created on the UI thread, so their
        /// handlers run back on it.
        /// </summary>
        private async void decrypt()
        {
            var currentFile = txtFile.Text;
            // Removes ".enc4" and ".enc2" wherever they appear in the path. Example:
            // C:\fw\A.zip.enc4 becomes C:\fw\A.zip, or C:\fw\A (1).zip if that file already
            // exists.
            var outputFile = ObterNomeUnico(currentFile.Replace(".enc4", "").Replace(".enc2", ""));
            var checkCrc = checkBoxCrc32.Checked;
            var deleteFile = cbDeleteFile.Checked;
            var crc32Value = crc32;
            var currentLogic = logic;

            btnDecrypt.Enabled = false;
            checkBoxCrc32.Enabled = false;

            var progressIndicator = new Progress<int>(percent => SetProgressBar(percent));
            var statusReporter = new Progress<string>(text => lblStatusText(text));
            var messageReporter = new Progress<(string Titulo, string Mensagem)>(err => Tools.message(this, err.Titulo, err.Mensagem));

            try
            {
                var result = await Task.Run(async () =>
                {
                    if (checkCrc)
                    {
                        crcStatus = true;
                        ((IProgress<string>)statusReporter).Report(Resources.Label_CheckCRC32);
                        try
                        {
                            if (!string.IsNullOrEmpty(crc32Value))
                            {
                                // Turns the decimal text into four bytes in reverse order. On a
                                // little-endian machine "305419896" (0x12345678) gives 78 56 34
                                // 12, and reversing yields 12 34 56 78.
                                var crcBytes = BitConverter.GetBytes(Convert.ToUInt32(crc32Value)).Reverse().ToArray();
                                // A mismatch only reports a message; the decryption below still
                                // runs.
                                if (!Utility.CRCCheck(currentFile, crcBytes))
                                {
                                    // Usamos o reporter para exibir na thread da UI
                                    ((IProgress<(string Titulo, string Mensagem)>)messageReporter).Report(("CRC32", "Erro de validação CRC"));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ((IProgress<(string Titulo, string Mensagem)>)messageReporter).Report(("CRC32", ex.Message));
                        }
                        crcStatus = false;
                        ((IProgress<string>)statusReporter).Report(Resources.label_CheckCRC32Concluido);
                    }

                    // Always waits two seconds, even without a CRC check; after a check, the
                    // completion status stays visible until the decrypting status replaces it.
                    await Task.Delay(2000);
                    ((IProgress<string>)statusReporter).Report(Resources.Label_Decrypting + "...");

                    // The key must be set before Decrypt is called; it comes from the values
                    // loaded by btnOpenFBD_Click.
                    MelteTec.Samsung.Crypto.SetDecryptKey(currentLogic, "");

                    // Returns an int, and only 0 counts as success below; progress and error
                    // callbacks are forwarded to the UI thread through the reporters.
                    return MelteTec.Samsung.Crypto.Decrypt(
                        currentFile,
                        outputFile,
                        progresso => ((IProgress<int>)progressIndicator).Report(progresso), // Repassa o progresso
                        (codErro, msgErro) => ((IProgress<(string Titulo, string Mensagem)>)messageReporter).Report((codErro, msgErro)) // Repassa erros sem travar a thread
                    );
                });

                // On a nonzero result nothing changes on screen except that the finally block
                // enables the buttons again.
                if (result == 0)
                {
                    if (deleteFile)
                    {
                        // A failed delete is ignored, so the encrypted source stays on disk.
                        try { await Task.Run(() => File.Delete(currentFile)); } catch { }
                    }

                    ((IProgress<string>)statusReporter).Report(Resources.Label_DescriptografiaConcluido);

                    try
                    {
                        // The icon is read off the UI thread, and the bitmap is assigned after the
                        // await, back on the UI thread.
                        var iconBmp = await Task.Run(() => IconReader.GetFileIcon(outputFile, IconReader.IconSize.Small, false).ToBitmap());
                        pictureBox1.Image = iconBmp;
                    }
                    catch { }

                    pnlSamsung.Visible = false;
                    lblTitle.Text = Path.GetFileName(outputFile);
                    txtPath.Text = outputFile; // O arquivo gerado (pode ter um nome novo), para os botões de abrir
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown inside the worker lambda reach this catch through the await.
                Tools.message(this, "Erro Crítico", ex.Message);
            }
            finally
            {
                processDecrypt = false;
                btnDecrypt.Enabled = true; // Após uma falha dá para tentar de novo (no sucesso o painel já está oculto)
                checkBoxCrc32.Enabled = true;
            }
        }
        /// <summary>
        /// Returns the path unchanged if no file exists there. Otherwise it puts " (n)" before the
        /// extension, counting from 1 until a free name is found. Example: fw.tar.md5 becomes fw
        /// (1).tar.md5, then fw (2).tar.md5.
        /// </summary>
        private string ObterNomeUnico(string caminhoCompleto)
        {
            if (!File.Exists(caminhoCompleto))
                return caminhoCompleto;

            string diretorio = Path.GetDirectoryName(caminhoCompleto);
            string nomeArquivo = Path.GetFileName(caminhoCompleto);
            string nomeBase;
            string extensao;

            string nomeBaixo = nomeArquivo.ToLower();
            if (nomeBaixo.EndsWith(".zip.enc4"))
            {
                // 9 is the length of ".zip.enc4", so the whole double extension stays after the
                // counter.
                nomeBase = nomeArquivo.Substring(0, nomeArquivo.Length - 9);
                extensao = ".zip.enc4";
            }
            else if (nomeBaixo.EndsWith(".zip.enc2"))
            {
                nomeBase = nomeArquivo.Substring(0, nomeArquivo.Length - 9);
                extensao = ".zip.enc2";
            }
            else if (nomeBaixo.EndsWith(".tar.md5"))
            {
                // 8 is the length of ".tar.md5".
                nomeBase = nomeArquivo.Substring(0, nomeArquivo.Length - 8);
                extensao = ".tar.md5";
            }
            else
            {
                // For any other name only the last extension is kept after the counter: A.zip
                // gives A (1).zip.
                nomeBase = Path.GetFileNameWithoutExtension(nomeArquivo);
                extensao = Path.GetExtension(nomeArquivo);
            }

            int contador = 1;
            string novoNome;

            do
            {
                string nomeModificado = $"{nomeBase} ({contador}){extensao}";
                novoNome = Path.Combine(diretorio, nomeModificado);
                contador++;

            } while (File.Exists(novoNome));

            return novoNome;
        }

        private void lblStatusText(string text)
        {
            lblStatus.Text = "Status: " + text;
        }

        /// <summary>
        /// Runs on the UI thread, so the Invoke calls inside run synchronously on that same thread.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (Form1.IsShuttingDown)
            {
                return;
            }
            if (crcStatus)
            {
                // Adds one dot every 10 ticks, up to three; on the next tick pontos is reset and
                // every "." is removed from the status text.
                if (pontos < 3)
                {
                    cronometro += 100;
                    if (cronometro == 1000)
                    {
                        pontos += 1;
                        cronometro = 0;
                        lblStatus.Invoke((MethodInvoker)delegate
                        {
                            lblStatus.Text += ".";
                        });
                    }
                }
                else
                {
                    pontos = 0;
                    lblStatus.Text = lblStatus.Text.Replace(".", "");
                }
                pnlProgressBar.Invoke((MethodInvoker)delegate
                {
                    // A 130 px bar moves 20 px per tick. Starting from 0 it climbs to 320, flips
                    // direction, falls back to -20 and flips again, so it bounces between -20 and
                    // 320.
                    pnlProgressBar.BackColor = Color.FromArgb(0, 126, 249);
                    pnlProgressBar.Size = new Size(130, 36);
                    if (pnlProgressBar.Left < 304 && efeito == 0)
                    {
                        pnlProgressBar.Left += 20;
                    }
                    else
                    {
                        efeito = 1;
                    }

                    if (pnlProgressBar.Left > -1 && efeito == 1)
                    {
                        pnlProgressBar.Left += -20;
                    }
                    else
                    {
                        efeito = 0;
                    }

                });
            }


            // When idle, the bar's position and the dot count are reset for the next run.
            if (progressBarValue == 0 && !crcStatus)
            {
                pnlProgressBar.Left = 0;
                pontos = 0;
            }
            if (progressBarValue > 0)
            {
                pnlProgressBar.Invoke((MethodInvoker)delegate
                {
                    

                    // Width is proportional to the parent panel: with the parent at 400 px and 50
                    // %, the bar is 200 px wide.
                    pnlProgressBar.Size = new Size((int)((this.pnlProgressDad.Width / 100.0) * progressBarValue), 36);
                    // Color shifts with progress: 50 gives (205, 90, 50), and 100 gives (255, 140,
                    // 0), the same as the designer's DarkOrange.
                    int red = Math.Min(255, 155 + progressBarValue);
                    int green = Math.Min(255, progressBarValue + 40);
                    int blue = Math.Max(0, 100 - progressBarValue);
                    pnlProgressBar.BackColor = Color.FromArgb(red, green, blue);
                });
                lblProgress.Invoke((MethodInvoker)delegate
                {
                    if (statusDecrypt == 0)
                    {
                        progressBarValue = 100;
                        pnlProgressBar.Size = new Size(pnlProgressDad.Width, 36);
                    }
                    lblProgress.Text = progressBarValue.ToString() + "%";
                    if (sizeTotal > 0)
                    {
                        // Estimated bytes done as a long: 50 % of 2,000,000 gives 1,000,000,
                        // formatted by Tools.SizeSuffix with 2 as its second argument.
                        lblProgress.Text += "   " + Tools.SizeSuffix(((progressBarValue * sizeTotal) / 100), 2) + "/" + Tools.SizeSuffix(sizeTotal, 2);
                    }
                }
                );
            }

        }

        /// <summary>
        /// decrypt is async void and is not awaited; it disables this button before its first
        /// await, so a second click cannot start another run.
        /// </summary>
        private void btnDecrypt_Click(object sender, EventArgs e) {
            decrypt();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Picks the encrypted file and loads its key values; this must succeed before decryption
        /// is possible.
        /// </summary>
        private void btnOpenFBD_Click(object sender, EventArgs e) {
            checkBoxCrc32.Enabled = false;
            openFileDialog1.InitialDirectory = string.IsNullOrEmpty(this.pathFolder) ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : this.pathFolder;
            openFileDialog1.Filter = "file (*.enc4; *.enc2)|*.enc4;*.enc2";
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.ShowHelp = true;
            openFileDialog1.FileName = "";

            if (openFileDialog1.ShowDialog() == DialogResult.OK) {
                string fullFilePath = openFileDialog1.FileName;
                string originalName = Path.GetFileName(fullFilePath);
                // The copy suffix is stripped first, so "fw (2).zip.enc4" is looked up under the
                // name "fw.zip.enc4".
                string cleanName = LimparNomeCopia(originalName);

                txtPath.Text = fullFilePath;

                // IndexOf > 0 requires the extension to come after at least one character of the
                // name.
                if (cleanName.IndexOf(".enc2") > 0 || cleanName.IndexOf(".enc4") > 0) {
                    lblTitle.Text = "Sam Decrypt: " + cleanName.Replace(".enc2", "").Replace(".enc4", "");
                    txtFile.Text = fullFilePath; // Garante que seleciona o arquivo correto
                    pnlSamsung.Visible = true;

                    string api_enc;
                    // A cached file named after the cleaned name plus ".dll" is read if present;
                    // otherwise the cleaned name is POSTed as the fileName field.
                    if (!File.Exists($"{Config.samsungPath}\\{cleanName}.dll")) {
                        api_enc = Tools.post(Config.urlMain + "/firmware/api/decrypt", "fileName=" + cleanName);
                    }
                    else {
                        api_enc = FilesCreatedReader.ReadFile($"{Config.samsungPath}\\{cleanName}.dll");
                    }

                    // If the response contains this marker, the marker is shown, the panel is
                    // hidden and the button stays disabled.
                    if (api_enc.IndexOf("ErroXT001X2") > -1) {
                        Tools.message(this, "ErroXT001X2", "");
                        pnlSamsung.Visible = false;
                        return;
                    }
                    try {
                        // Brackets are added so that a single JSON object parses as a one-element
                        // list.
                        jsons = JsonConvert.DeserializeObject<List<ApiJson>>("[" + api_enc + "]");
                        // An empty list throws on jsons[0]; that exception and any parse error
                        // both land in the catch below.
                        if (jsons[0].status == "404") {
                            Tools.message(this, jsons[0].status, "");
                            pnlSamsung.Visible = false;
                        }
                        else {
                            logic = jsons[0].logic;
                            crc32 = jsons[0].crc32;
                            btnDecrypt.Enabled = true;
                            checkBoxCrc32.Enabled = true;
                        }
                    }
                    catch {
                        MsgBox.Show(Resources.ErroLerApi, Resources.Erro, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        /// <summary>
        /// Remove sufixos do tipo " (2)", " (3)" do nome do arquivo para validar a extensão
        /// </summary>
        private string LimparNomeCopia(string nomeArquivo)
        {
            // Removes every space-plus-parenthesized number, not just one at the end: "a (1) b
            // (2).enc4" becomes "a b.enc4".
            return Regex.Replace(nomeArquivo, @" \(\d+\)", "");
        }

        /// <summary>
        /// Opens the file shown in txtPath, after removing the encrypted extensions, with its
        /// associated program; errors are ignored, and the form closes in every case.
        /// </summary>
        private void btnOpenFile_Click(object sender, EventArgs e)
        {
            try
            {
                string path = txtPath.Text.Replace(".enc2", "").Replace(".enc4", "");
                if (File.Exists(path))
                {
                    System.Diagnostics.Process.Start(path);
                }
            }
            catch { }
            this.Close();
        }

        /// <summary>
        /// Selects the file in Explorer if it exists, otherwise opens its folder if that exists;
        /// the form closes in either case.
        /// </summary>
        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            string filePath = this.txtPath.Text.Trim();

            if (File.Exists(filePath))
            {
                System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + filePath + "\"");
            }
            else
            {
                string directory = Path.GetDirectoryName(filePath);

                if (Directory.Exists(directory))
                {
                    System.Diagnostics.Process.Start("explorer.exe", directory);
                }
            }
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer is enabled here, so ticks start as soon as the form is created, before any
        /// file has been chosen.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DecryptManualFormSam));
            this.txtPath = new System.Windows.Forms.TextBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnOpenFolder = new System.Windows.Forms.Button();
            this.btnOpenFile = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pnlSamsung = new System.Windows.Forms.Panel();
            this.cbDeleteFile = new System.Windows.Forms.CheckBox();
            this.btnDecrypt = new System.Windows.Forms.Button();
            this.checkBoxCrc32 = new System.Windows.Forms.CheckBox();
            this.btnOpenFBD = new System.Windows.Forms.Button();
            this.txtFile = new System.Windows.Forms.TextBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblProgress = new System.Windows.Forms.Label();
            this.pnlProgressDad = new System.Windows.Forms.Panel();
            this.pnlProgressBar = new System.Windows.Forms.Panel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lblTitle = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlSamsung.SuspendLayout();
            this.pnlProgressDad.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtPath
            // 
            this.txtPath.BackColor = System.Drawing.Color.FromArgb(74, 79, 99);
            this.txtPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.txtPath, "txtPath");
            this.txtPath.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.txtPath.Name = "txtPath";
            this.txtPath.ReadOnly = true;
            // 
            // btnClose
            // 
            this.btnClose.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.ForeColor = System.Drawing.Color.White;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(37, 42, 64);
            this.panel1.Controls.Add(this.btnOpenFolder);
            this.panel1.Controls.Add(this.txtPath);
            this.panel1.Controls.Add(this.btnOpenFile);
            this.panel1.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnOpenFolder
            // 
            this.btnOpenFolder.BackColor = System.Drawing.Color.FromArgb(46, 51, 73);
            this.btnOpenFolder.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnOpenFolder, "btnOpenFolder");
            this.btnOpenFolder.ForeColor = System.Drawing.Color.FromArgb(0, 126, 249);
            this.btnOpenFolder.Image = global::MelteTec.Properties.Resources.play_4_24_blue;
            this.btnOpenFolder.Name = "btnOpenFolder";
            this.btnOpenFolder.UseVisualStyleBackColor = false;
            this.btnOpenFolder.Click += new System.EventHandler(this.btnOpenFolder_Click);
            // 
            // btnOpenFile
            // 
            this.btnOpenFile.BackColor = System.Drawing.Color.FromArgb(46, 51, 73);
            this.btnOpenFile.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnOpenFile, "btnOpenFile");
            this.btnOpenFile.ForeColor = System.Drawing.Color.FromArgb(0, 126, 249);
            this.btnOpenFile.Image = global::MelteTec.Properties.Resources.play_4_24_blue;
            this.btnOpenFile.Name = "btnOpenFile";
            this.btnOpenFile.UseVisualStyleBackColor = false;
            this.btnOpenFile.Click += new System.EventHandler(this.btnOpenFile_Click);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // pnlSamsung
            // 
            this.pnlSamsung.BackColor = System.Drawing.Color.FromArgb(37, 42, 64);
            this.pnlSamsung.Controls.Add(this.cbDeleteFile);
            this.pnlSamsung.Controls.Add(this.btnDecrypt);
            this.pnlSamsung.Controls.Add(this.checkBoxCrc32);
            this.pnlSamsung.Controls.Add(this.btnOpenFBD);
            this.pnlSamsung.Controls.Add(this.txtFile);
            this.pnlSamsung.Controls.Add(this.lblStatus);
            this.pnlSamsung.Controls.Add(this.lblProgress);
            this.pnlSamsung.Controls.Add(this.pnlProgressDad);
            resources.ApplyResources(this.pnlSamsung, "pnlSamsung");
            this.pnlSamsung.Name = "pnlSamsung";
            // 
            // cbDeleteFile
            // 
            resources.ApplyResources(this.cbDeleteFile, "cbDeleteFile");
            this.cbDeleteFile.ForeColor = System.Drawing.Color.White;
            this.cbDeleteFile.Name = "cbDeleteFile";
            this.cbDeleteFile.UseVisualStyleBackColor = true;
            // 
            // btnDecrypt
            // 
            this.btnDecrypt.BackColor = System.Drawing.Color.FromArgb(46, 51, 73);
            this.btnDecrypt.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnDecrypt, "btnDecrypt");
            this.btnDecrypt.ForeColor = System.Drawing.Color.FromArgb(0, 126, 249);
            this.btnDecrypt.Image = global::MelteTec.Properties.Resources.key_24;
            this.btnDecrypt.Name = "btnDecrypt";
            this.btnDecrypt.UseVisualStyleBackColor = false;
            this.btnDecrypt.Click += new System.EventHandler(this.btnDecrypt_Click);
            // 
            // checkBoxCrc32
            // 
            resources.ApplyResources(this.checkBoxCrc32, "checkBoxCrc32");
            this.checkBoxCrc32.ForeColor = System.Drawing.Color.White;
            this.checkBoxCrc32.Name = "checkBoxCrc32";
            this.checkBoxCrc32.UseVisualStyleBackColor = true;
            // 
            // btnOpenFBD
            // 
            this.btnOpenFBD.BackColor = System.Drawing.Color.FromArgb(46, 51, 73);
            this.btnOpenFBD.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnOpenFBD, "btnOpenFBD");
            this.btnOpenFBD.ForeColor = System.Drawing.Color.FromArgb(0, 126, 249);
            this.btnOpenFBD.Image = global::MelteTec.Properties.Resources.open_in_browser_24;
            this.btnOpenFBD.Name = "btnOpenFBD";
            this.btnOpenFBD.UseVisualStyleBackColor = false;
            this.btnOpenFBD.Click += new System.EventHandler(this.btnOpenFBD_Click);
            // 
            // txtFile
            // 
            this.txtFile.BackColor = System.Drawing.Color.FromArgb(74, 79, 99);
            this.txtFile.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.txtFile, "txtFile");
            this.txtFile.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.txtFile.Name = "txtFile";
            this.txtFile.ReadOnly = true;
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.ForeColor = System.Drawing.Color.FromArgb(0, 126, 249);
            this.lblStatus.Name = "lblStatus";
            // 
            // lblProgress
            // 
            resources.ApplyResources(this.lblProgress, "lblProgress");
            this.lblProgress.ForeColor = System.Drawing.Color.FromArgb(0, 126, 249);
            this.lblProgress.Name = "lblProgress";
            // 
            // pnlProgressDad
            // 
            this.pnlProgressDad.BackColor = System.Drawing.Color.FromArgb(46, 51, 73);
            this.pnlProgressDad.Controls.Add(this.pnlProgressBar);
            resources.ApplyResources(this.pnlProgressDad, "pnlProgressDad");
            this.pnlProgressDad.Name = "pnlProgressDad";
            // 
            // pnlProgressBar
            // 
            this.pnlProgressBar.BackColor = System.Drawing.Color.DarkOrange;
            resources.ApplyResources(this.pnlProgressBar, "pnlProgressBar");
            this.pnlProgressBar.Name = "pnlProgressBar";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(158, 161, 176);
            this.lblTitle.Name = "lblTitle";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // DecryptManualFormSam
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(46, 51, 73);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pnlSamsung);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DecryptManualFormSam";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DecryptManualFormSam_FormClosed);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlSamsung.ResumeLayout(false);
            this.pnlSamsung.PerformLayout();
            this.pnlProgressDad.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
