/*
 * Runs ffmpeg.exe as a hidden child process that copies an HLS stream into a timestamped MP4,
 * sending the cookie, user-agent and referer values as request headers. The constructor stores the
 * inputs and picks the output path, ConfigurarVisual builds the controls and hooks Load and
 * FormClosing, and Load starts the process. Each stderr line is passed to the UI thread, where
 * ProcessarLog drives the progress bar from the Duration and time= values. When the process exits,
 * FinalizarDownload is queued to report success or delete the partial file. Closing the form while
 * ffmpeg still runs kills it and removes the partial output.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Threading;

namespace MelteTec
{
    public class FrmFFmpegDownload : Form
    {
        private string _url;
        private string _cookieHeader;
        private string _userAgent;
        private string _referer;
        /// <summary>
        /// Full path that ffmpeg writes to, and that is deleted on failure or cancel, so it must
        /// not change between construction and the end of the process.
        /// </summary>
        private string _outputFile;
        /// <summary>
        /// Resolved once when the form is created; IniciarDownload checks that the file exists
        /// before starting anything.
        /// </summary>
        private string _ffmpegPath = Path.Combine(Config.ComponentsPath, "ffmpeg.exe");
        private Process _ffmpegProcess;
        /// <summary>
        /// Stays zero until a Duration line is parsed. While it is zero, time= lines are ignored
        /// and the bar stays in marquee mode.
        /// </summary>
        private TimeSpan _totalDuration = TimeSpan.Zero;
        /// <summary>
        /// Kept in a field so FinalizarDownload can unsubscribe it before closing after a
        /// successful download.
        /// </summary>
        private FormClosingEventHandler _pararAoFechar;
        private System.ComponentModel.IContainer components;

        public FrmFFmpegDownload(string url, string cookies, string userAgent, string referer)
        {
            // A failed icon load is swallowed so a missing resource does not stop the form from
            // opening.
            try { this.Icon = Properties.Resources.logo_zalritia_16x16; } catch { }
            InitializeComponent();
            _url = url;
            _cookieHeader = cookies;
            _userAgent = userAgent;
            _referer = referer;

            ConfigurarVisual();

            // Gera nome de arquivo único
            string nome = $"Video_{DateTime.Now:yyyyMMdd_HHmmss}.mp4";
            // Falls back to the user's Downloads folder when the saved folder is empty or no
            // longer exists.
            string pasta = Properties.Settings.Default.SaveFolder;
            if (string.IsNullOrEmpty(pasta) || !Directory.Exists(pasta))
                pasta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");

            _outputFile = Path.Combine(pasta, nome);
        }

        private void ConfigurarVisual()
        {
            this.Text = "Baixando Stream (HLS)";
            // This size replaces the ClientSize set in InitializeComponent, which runs first.
            this.Size = new Size(500, 350);
            this.BackColor = ColorTranslator.FromHtml("#181E36");
            this.ForeColor = Color.White;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.StartPosition = FormStartPosition.CenterScreen;

            Label lblTitulo = new Label
            {
                Text = "Baixando Vídeo...",
                Location = new Point(20, 20),
                AutoSize = true,
                Font = new Font("Segoe UI", 12, FontStyle.Bold)
            };

            // The Name values are how ProcessarLog and FinalizarDownload find these controls again
            // through Controls[...], so renaming one breaks those lookups. Marquee is used because
            // the total duration is unknown until ffmpeg prints it.
            ProgressBar pbProgresso = new ProgressBar
            {
                Name = "pbProgresso",
                Location = new Point(20, 50),
                Size = new Size(440, 20),
                Style = ProgressBarStyle.Marquee
            };

            Label lblStatus = new Label
            {
                Name = "lblStatus",
                Text = "Inicializando...",
                Location = new Point(20, 80),
                AutoSize = true
            };

            RichTextBox txtLog = new RichTextBox
            {
                Name = "txtLog",
                Location = new Point(20, 110),
                Size = new Size(440, 150),
                BackColor = Color.Black,
                ForeColor = Color.Lime, // Estilo terminal
                ReadOnly = true,
                BorderStyle = BorderStyle.None,
                Font = new Font("Consolas", 8)
            };

            Button btnCancelar = new Button
            {
                Text = "Cancelar",
                Location = new Point(360, 270),
                Size = new Size(100, 30),
                BackColor = Color.Red,
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat
            };
            // Close raises FormClosing, and that handler is what actually stops ffmpeg.
            btnCancelar.Click += (s, e) => { this.Close(); };

            this.Controls.Add(lblTitulo);
            this.Controls.Add(pbProgresso);
            this.Controls.Add(lblStatus);
            this.Controls.Add(txtLog);
            this.Controls.Add(btnCancelar);

            // Starting on Load instead of in the constructor means the window handle exists before
            // stderr callbacks call Invoke on the form.
            this.Load += (s, e) => IniciarDownload();
            _pararAoFechar = (s, e) => PararProcessoFFmpeg();
            this.FormClosing += _pararAoFechar;
        }

        private void IniciarDownload()
        {
            // When the binary is missing, the form closes before any process is created, so
            // _ffmpegProcess stays null and the closing handler does nothing.
            if (!File.Exists(_ffmpegPath))
            {
                MessageBox.Show("ffmpeg.exe não encontrado na pasta do programa!", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            try
            {
                // Construção do Header manual
                string headers = "";
                // Each value that is present becomes one CRLF-terminated header line. Empty values
                // are skipped, so with none set the headers string is empty.
                if (!string.IsNullOrEmpty(_cookieHeader)) headers += $"Cookie: {_cookieHeader}\r\n";
                if (!string.IsNullOrEmpty(_userAgent)) headers += $"User-Agent: {_userAgent}\r\n";
                if (!string.IsNullOrEmpty(_referer)) headers += $"Referer: {_referer}\r\n";

                // Argumentos:
                // -headers "..." : Injeta autenticação manual
                // -i url : Entrada
                // -c copy : Copia sem codificar (rápido)
                // -bsf:a aac_adtstoasc : Corrige áudio de streams HLS
                string args = $"-headers \"{EscaparArgumento(headers)}\" -i \"{EscaparArgumento(_url)}\" -c copy -bsf:a aac_adtstoasc -y \"{EscaparArgumento(_outputFile)}\"";

                // Only stderr is redirected because ffmpeg writes its Duration and time= progress
                // there. UseShellExecute must be false for redirection to work.
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = _ffmpegPath,
                    Arguments = args,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    RedirectStandardOutput = false,
                    CreateNoWindow = true
                };

                _ffmpegProcess = new Process();
                _ffmpegProcess.StartInfo = psi;
                // Without this flag the Exited handler below is never raised.
                _ffmpegProcess.EnableRaisingEvents = true;
                _ffmpegProcess.ErrorDataReceived += (sender, e) => {
                    if (e.Data != null)
                    {
                        // Invoke blocks the reader thread until the UI has handled the line, which
                        // keeps log lines in order. It throws once the form is gone, and that
                        // error is ignored.
                        try { this.Invoke(new MethodInvoker(() => ProcessarLog(e.Data))); } catch { } // janela já fechada
                    }
                };
                _ffmpegProcess.Exited += (sender, e) => {
                    try
                    {
                        _ffmpegProcess.WaitForExit(); // o stderr assíncrono termina antes (última linha de progresso)
                        this.BeginInvoke(new MethodInvoker(() => FinalizarDownload())); // sem esperar: o Exited segura o lock do processo que o Dispose pede
                    }
                    catch { } // cancelado: a janela fechou e o processo já foi liberado
                };

                // Both handlers are attached before Start so early output or a fast exit is not
                // missed. BeginErrorReadLine must come after Start.
                _ffmpegProcess.Start();
                _ffmpegProcess.BeginErrorReadLine();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao iniciar FFmpeg: " + ex.Message);
                this.Close();
            }
        }

        // Escapa aspas e barras finais para uso dentro de um argumento entre aspas
        private static string EscaparArgumento(string valor)
        {
            // Null and empty values are returned unchanged.
            if (string.IsNullOrEmpty(valor)) return valor;
            // Escapes each quote with a backslash and doubles any backslashes directly before it.
            // For example, say "hi" becomes say \"hi\", and a\" (one backslash) becomes a\\\"
            // (three backslashes).
            string escapado = Regex.Replace(valor, @"(\\*)""", @"$1$1\""");
            // Doubles trailing backslashes so the closing quote added by the caller is not
            // escaped. For example, C:\dir\ becomes C:\dir\\.
            return Regex.Replace(escapado, @"(\\+)$", "$1$1");
        }

        /// <summary>
        /// Runs on the UI thread once for each stderr line, in the order ffmpeg wrote them.
        /// </summary>
        private void ProcessarLog(string linha)
        {
            RichTextBox txt = this.Controls["txtLog"] as RichTextBox;
            Label lbl = this.Controls["lblStatus"] as Label;
            ProgressBar pb = this.Controls["pbProgresso"] as ProgressBar;

            // Limpa log se ficar muito grande
            if (txt.Text.Length > 2000) txt.Text = "";
            txt.AppendText(linha + "\n");
            txt.ScrollToCaret();

            // Tenta achar a duração total
            if (_totalDuration == TimeSpan.Zero)
            {
                // Matches the hh:mm:ss.cc form. For example, Duration: 00:10:00.00 gives 600
                // seconds; a line without that pattern leaves the bar in marquee mode.
                var matchDuration = Regex.Match(linha, @"Duration:\s(\d{2}:\d{2}:\d{2}\.\d{2})");
                if (matchDuration.Success)
                {
                    // A failed parse sets the value to zero, so the next Duration line is tried
                    // again.
                    TimeSpan.TryParse(matchDuration.Groups[1].Value, out _totalDuration);
                    if (_totalDuration.TotalSeconds > 0)
                    {
                        pb.Style = ProgressBarStyle.Continuous;
                        pb.Maximum = 100;
                    }
                }
            }

            // Tenta achar o tempo atual (time=)
            var matchTime = Regex.Match(linha, @"time=(\d{2}:\d{2}:\d{2}\.\d{2})");
            if (matchTime.Success && _totalDuration.TotalSeconds > 0)
            {
                TimeSpan currentTime;
                if (TimeSpan.TryParse(matchTime.Groups[1].Value, out currentTime))
                {
                    // Example: time=00:02:30.00 against 600 seconds gives 150 / 600 * 100 = 25.
                    // The cast truncates, and values above 100 are clamped to the bar's Maximum.
                    int percentual = (int)((currentTime.TotalSeconds / _totalDuration.TotalSeconds) * 100);
                    if (percentual > 100) percentual = 100;

                    pb.Value = percentual;
                    // Colons are escaped because TimeSpan custom formats need literal separators
                    // quoted.
                    lbl.Text = $"Baixando... {percentual}% ({currentTime:hh\\:mm\\:ss} / {_totalDuration:hh\\:mm\\:ss})";
                }
            }
        }

        /// <summary>
        /// Queued from Exited after WaitForExit, so it runs on the UI thread after every stderr
        /// line has already been handled by ProcessarLog.
        /// </summary>
        private void FinalizarDownload()
        {
            bool sucesso = false;
            // Any exception while reading the exit state counts as a failure.
            try { sucesso = _ffmpegProcess != null && _ffmpegProcess.HasExited && _ffmpegProcess.ExitCode == 0; } catch { }

            if (sucesso)
            {
                Label lbl = this.Controls["lblStatus"] as Label;
                lbl.Text = "Concluído!";
                lbl.ForeColor = Color.LightGreen;

                var result = MessageBox.Show("Download concluído com sucesso!\nDeseja abrir a pasta?", "Sucesso", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                if (result == DialogResult.Yes)
                {
                    Process.Start("explorer.exe", $"/select,\"{_outputFile}\"");
                }
                // Unsubscribing here keeps the closing handler from touching the process that is
                // disposed on the next line.
                this.FormClosing -= _pararAoFechar;
                _ffmpegProcess.Dispose();
                this.Close();
            }
            else
            {
                Label lbl = this.Controls["lblStatus"] as Label;
                ProgressBar pb = this.Controls["pbProgresso"] as ProgressBar;
                // On failure the form stays open so the log stays visible. Closing it later runs
                // PararProcessoFFmpeg, which skips the process because it has already exited.
                lbl.Text = "Falha no download.";
                lbl.ForeColor = Color.Red;
                pb.Style = ProgressBarStyle.Continuous;
                if (File.Exists(_outputFile)) try { File.Delete(_outputFile); } catch { } // Apagar arquivo incompleto

                MessageBox.Show("Falha no download do vídeo. Veja o log.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Acts only while ffmpeg is still running, so after a normal exit the output file is left
        /// in place.
        /// </summary>
        private void PararProcessoFFmpeg()
        {
            if (_ffmpegProcess != null && !_ffmpegProcess.HasExited)
            {
                try
                {
                    _ffmpegProcess.Kill();
                    _ffmpegProcess.Dispose();
                    Thread.Sleep(100); // Pequena pausa para liberar o arquivo
                                       // Apagar arquivo incompleto
                    if (File.Exists(_outputFile)) try { File.Delete(_outputFile); } catch { }
                }
                catch { }
            }
        }

        /// <summary>
        /// components only holds the container from InitializeComponent; child controls are
        /// disposed through the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets defaults that ConfigurarVisual later replaces with its own size and title.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Text = "FrmFFmpegDownload";
        }
    }
}
