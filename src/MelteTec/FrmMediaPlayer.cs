using LibVLCSharp.Shared;
using LibVLCSharp.WinForms;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MelteTec
{
    public partial class FrmMediaPlayer : Form
    {
        // --- VLC & UI ---
        private LibVLC _libVLC;
        private MediaPlayer _mediaPlayer;
        private Media _media; // A mídia em reprodução, liberada ao fechar
        private WebView2 _uiOverlay; // A janela dos botões e tempo
        private Panel _pnlHeader; // Botões internos do header Falsos
        private VideoView _videoView;
        private string _controlsUrl;
        private Label _lblTituloJanela;
        private PictureBox _pbIcon;
        private LibVLCSharp.Shared.Structures.TrackDescription[] _audioTracks;

        private string _ultimoErroVlc = "";

        // --- Controle de Video ---
        public FrmMediaPlayer(string controlsUrl)
        {            
            // A missing or unreadable icon resource leaves the default icon instead of aborting
            // construction.
            try { this.Icon = Properties.Resources.logo_zalritia_16x16; } catch { }

            // 1. Configuração da Janela (Borderless)
            this.FormBorderStyle = FormBorderStyle.None;
            this.Size = new Size(1000, 600);
            this.BackColor = Color.Black; // Cor do borders
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            this.BackColor = System.Drawing.ColorTranslator.FromHtml("#181E36");
            // The padding leaves a thin strip of the form itself exposed around the docked
            // children. Fullscreen sets it to zero, and leaving fullscreen restores exactly this
            // value.
            this.Padding = new Padding(3, 1, 3, 3); // O vlc o spade de 3px

            this.StartPosition = FormStartPosition.CenterScreen;
            // Adiciona o evento Shown
            this.Shown += (s, e) => {
                this.CenterToScreen();
            };

            this._controlsUrl = controlsUrl;
            m_aeroEnabled = false;
            MontarInterface("IXRIRIO Player");
            // Not awaited. The VLC part runs synchronously up to the first await, and the WebView2
            // setup finishes later, so the overlay may not be ready when the constructor returns.
            InicializarVLC();
        }



        // Monta o Header Customizado + Video + Web Overlay
        private void MontarInterface(string titulo = "")
        {
            // 1. Container Superior (Header Customizado)
            _pnlHeader = new Panel
            {
                Dock = DockStyle.Top,
                Height = 35,
                BackColor = Color.FromArgb(21, 25, 43)
            };
            // Releasing capture and then sending a caption button-down hands the drag to Windows'
            // own move loop, which is what moves this borderless window.
            _pnlHeader.MouseDown += (s, e) =>
            {
                ReleaseCapture(); // Libera o controle do mouse
                // 0xA1 = Desce o botão esquerdo sobre o Caption (Barra de título), 2 = HTCAPTION
                SendMessage(this.Handle, 0xA1, 2, 0);
            };

            // 2. Demais elementos (Título, Botões, Video View, etc)
            int headerH = 35;
            _pbIcon = new PictureBox();
            try { _pbIcon.Image = this.Icon.ToBitmap(); } catch { }
            _pbIcon.SizeMode = PictureBoxSizeMode.Zoom;
            _pbIcon.Size = new Size(18, 18);
            _pbIcon.Location = new Point(10, (headerH - 18) / 2);
            // The icon and label sit on top of the header and take its mouse-downs, so they
            // forward to the same drag handler.
            _pbIcon.MouseDown += Header_MouseDown;
            _pnlHeader.Controls.Add(_pbIcon);

            _lblTituloJanela = new Label
            {
                Text = titulo,
                ForeColor = Color.Gainsboro,
                Font = new Font("Segoe UI", 9.0f),
                AutoSize = true,
                Location = new Point(35, (headerH - 15) / 2)
            };
            _lblTituloJanela.MouseDown += Header_MouseDown;
            _pnlHeader.Controls.Add(_lblTituloJanela);

            // Botões de controle da janela (Min, Max, Close)
            AdicionarBotaoControle("─", Color.Gray, (s, e) => this.WindowState = FormWindowState.Minimized);
            AdicionarBotaoControle("◻", Color.Gray, (s, e) => ToggleMaximize());
            // With Dock Right, the last added button is docked first and ends up rightmost. The
            // call order of these three buttons therefore gives min, max, close from left to
            // right.
            AdicionarBotaoControle("✕", Color.Red, (s, e) => this.Close());

            // 3. O Player VLC (Fundo)
            var vlcView = new VideoView
            {
                Dock = DockStyle.Fill
            };

            // 4. A Interface Web (Overlay)
            // Posicionado para preencher o vídeo, mas transparente
            _uiOverlay = new WebView2
            {
                Dock = DockStyle.Fill,
                DefaultBackgroundColor = Color.Transparent
            };

            // Anotação: Ordem dos controles importa para o Z-Index
            this.Controls.Add(_uiOverlay);
            this.Controls.Add(vlcView);
            // Docking is laid out from the last-added control backwards. The header claims the top
            // 35 px first, then video and overlay both fill the same remaining area.
            this.Controls.Add(_pnlHeader);

            _videoView = vlcView;
            // Video and overlay cover the same rectangle, so only z-order decides which one is
            // drawn on top and gets the mouse.
            _uiOverlay.BringToFront(); // Trazer a interface HTML pra frente
        }

        private void Header_MouseDown(object sender, MouseEventArgs e)
        {
            // Se clicar com o botão esquerdo, aciona o envio da mensagem de arrastar
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture(); // Libera o controle do mouse
                SendMessage(this.Handle, 0xA1, 2, 0);
            }
        }

        // Adicionar um button em .header do video player
        private void AdicionarBotaoControle(string text, Color hover, EventHandler click)
        {
            Button btn = new Button
            {
                Text = text,
                Dock = DockStyle.Right,
                Width = 45,
                FlatStyle = FlatStyle.Flat,
                ForeColor = Color.White
            };
            btn.FlatAppearance.BorderSize = 0;
            btn.FlatAppearance.MouseOverBackColor = hover;
            btn.Click += click;
            _pnlHeader.Controls.Add(btn);
        }


        // Integração do vlc
        private async Task InicializarVLC()
        {
            try
            {
                // Core.Initialize has to run before the first LibVLC instance is created. Off
                // Windows no path is passed.
                Core.Initialize(Tools.IsWindows ? Config.LibVlcPath : null); // busca na pasta externalLib os arquivos necessarios do vlc

                _libVLC = new LibVLC(); // ek engine do vlc encapsulada em .cs
                _libVLC.Log += (sender, e) =>
                {
                    // Only the latest error-level message is kept. MediaPlayer_EncounteredError
                    // uses it as its text and then clears it.
                    if (e.Level == LogLevel.Error) _ultimoErroVlc = e.Message;
                };
                _mediaPlayer = new MediaPlayer(_libVLC); // EK player do vlc que vai controlar a source/video
                _videoView.MediaPlayer = _mediaPlayer;

                // Desativa interação nativa do VLC
                _mediaPlayer.EnableMouseInput = false;
                _mediaPlayer.EnableKeyInput = false;
                _mediaPlayer.EndReached += MediaPlayer_EndReached;
                _mediaPlayer.EncounteredError += MediaPlayer_EncounteredError;
                _mediaPlayer.LengthChanged += MediaPlayer_StatusChanged;
                _mediaPlayer.TimeChanged += MediaPlayer_StatusChanged;

                // Quando começa a tocar, busca as faixas de áudio e injeta em JSON na interface
                _mediaPlayer.Playing += async (s, e) =>
                {
                    // The delay and the work run on a pool thread, so the thread that raised
                    // Playing is not held for two seconds. Playing fires again on every resume, so
                    // the track list is re-sent each time.
                    await Task.Run(async () =>
                    {
                        await Task.Delay(2000); // Pequeno delay para garantir parsing da mídia
                        try
                        {
                            if (_mediaPlayer?.AudioTrackDescription == null) return;

                            _audioTracks = _mediaPlayer.AudioTrackDescription; // Salva referência local
                            string tracksJson = JsonConvert.SerializeObject(_audioTracks.Select(t => new { id = t.Id, name = t.Name }));

                            // ExecuteScriptAsync must be called on the overlay's UI thread. The
                            // payload is an array like [{"id":1,"name":"..."}].
                            this._uiOverlay.Invoke((MethodInvoker)delegate
                            {
                                _uiOverlay.ExecuteScriptAsync($"window.setAudioTracks({tracksJson})");
                            });
                        }
                        catch (Exception ex)
                        { ErrorLogger.Log(ex); }
                    });
                };
            }
            catch (Exception ex) { ErrorLogger.Log(ex); }

            //////////////////////////////////////////////////////////////////////////////////
            /////// Inicialia integração css, html, js, assets do proj da interface
            //////////////////////////////////////////////////////////////////////////////////
            try
            {
                // This runs even if the VLC setup above failed, because it has its own try block.
                var env = await KFWebViewManager.GetEnvironmentAsync();
                await _uiOverlay.EnsureCoreWebView2Async(env);

                // Configurações de Aparência e Comportamento
                _uiOverlay.CoreWebView2.Settings.AreDevToolsEnabled = false;
                _uiOverlay.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                _uiOverlay.CoreWebView2.Settings.IsStatusBarEnabled = false; // Remove barra de status do link
                _uiOverlay.CoreWebView2.Settings.IsZoomControlEnabled = false;
                _uiOverlay.CoreWebView2.Settings.IsBuiltInErrorPageEnabled = false;

                // Subscribed before Navigate so messages sent while the page loads are not missed.
                _uiOverlay.WebMessageReceived += UI_WebMessageReceived;

                // Carrega o HTML
                _uiOverlay.CoreWebView2.Navigate(_controlsUrl);
            }
            catch (Exception ex) { ErrorLogger.Log(ex); }
        }

        // Ao chegar no fim da mídia, atualiza o status na interface
        private void MediaPlayer_EndReached(object sender, EventArgs e)
        {
            // Handled on a pool thread rather than on the thread that raised EndReached.
            ThreadPool.QueueUserWorkItem(_ => SendStatusToUI());
        }

        // Tempo ou duração mudou: atualiza o status na interface
        private void MediaPlayer_StatusChanged(object sender, EventArgs e) => SendStatusToUI();

        private void MediaPlayer_EncounteredError(object sender, EventArgs e)
        {
            // With an async delegate, Invoke returns at the first await, so the raising thread is
            // not held for the one-second delay. The translations below are checked in order, and
            // the first matching substring wins.
            this.Invoke((MethodInvoker)async delegate
            {
                string msg = !string.IsNullOrEmpty(_ultimoErroVlc) ? _ultimoErroVlc : "Erro desconhecido na reprodução.";

                // Tradução amigável baseada no log original
                if (msg.Contains("404")) msg = "Arquivo não encontrado (404).";
                else if (msg.Contains("connection failed")) msg = "Falha na conexão. Verifique a internet.";
                else if (msg.Contains("unsupported")) msg = "Formato de vídeo não suportado.";
                else if (msg.Contains("VLC is unable to open the MRL")) msg = "Your input can't be opened.";

                // Exibe no overlay (WebView)
                await Task.Delay(1000);
                // SerializeObject turns the message into a quoted, escaped JS string literal, so
                // quotes in VLC's text cannot break the script.
                string js = $"window.playerControls.alert('error', {JsonConvert.SerializeObject(msg)})";
                _uiOverlay.ExecuteScriptAsync(js);

                // Limpa variável
                _ultimoErroVlc = "";
            });
        }

        // ABORTAR E OCULTAR IMEDIATAMENTE
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Hidden first so the window disappears at once. The teardown below runs in the
            // background, and this method returns without waiting for it.
            this.Hide(); // Some visualmente na hora

            try
            {
                // Manda para a segunda thread aguardar, em dispose limpar
                Task.Run(() =>
                {
                    try
                    {
                        // Handlers are detached before Stop so no status updates are pushed during
                        // teardown. The player is stopped and disposed before its media and before
                        // the LibVLC it was created from.
                        if (_mediaPlayer != null)
                        {
                            _mediaPlayer.TimeChanged -= MediaPlayer_StatusChanged;
                            _mediaPlayer.LengthChanged -= MediaPlayer_StatusChanged;
                            _mediaPlayer.EndReached -= MediaPlayer_EndReached;
                            _mediaPlayer.Playing -= null;

                            _mediaPlayer.Stop();
                            _mediaPlayer.Dispose();
                            _mediaPlayer = null;
                            _media?.Dispose();
                        }
                        // Se você já tem o app de mídia do PC rodando separado, 
                        // isso encerra ele também!
                        MelteTec.Services.MediaStreamerManager.Instance.PararTudo();

                        if (_libVLC != null)
                        {
                            _libVLC.Dispose();
                            _libVLC = null;
                        }

                        if (_uiOverlay != null) _uiOverlay.Dispose();
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.Log(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ex);
            }

            base.OnFormClosing(e);
        }

        // Ajusta os limites de maximização ao monitor em que a janela está
        protected override void OnMove(EventArgs e)
        {
            // Garante que mova a janela
            base.OnMove(e);

            // isFullScreenVideo está ativo, não fazer nada
            if (_isFullScreenVideo == true) return;

            // Verifica se a janela está no estado normal
            if (this.WindowState == FormWindowState.Normal)
            {
                // 1. Descobre em qual monitor a janela está atualmente
                Screen currentScreen = Screen.FromHandle(this.Handle);

                // Pega a área útil desse monitor específico, para não ficar por baixo da barra de tarefas
                Rectangle workingArea = currentScreen.WorkingArea;
                // Skipped in fullscreen so that moving the window there does not replace the
                // full-monitor bounds set by ToggleFullscreen. Example: a working area 1040 px
                // tall gives MaximizedBounds 1041 px tall.
                workingArea.Height += 1; // Truque: Adiciona 1 pixel para manter a navegação na mesma janela
                MaximizedBounds = workingArea;    // Corrige os limites de maximização para a área de trabalho atual
            }
        }

        // Envia o tempo atual para o JS atualizar a barra
        private void SendStatusToUI()
        {
            // Se o form estiver morrendo ou o player sem tempo, não faz nada
            if (this.IsDisposed || !this.IsHandleCreated || _uiOverlay == null || _uiOverlay.IsDisposed) return;
            // A length of zero or less means it is not known yet, so nothing is sent and no
            // percentage is built from it.
            if (_mediaPlayer.Length <= 0) return;

            // Position runs from 0 to 1, so pos is a percentage (0.25 → 25). Times are formatted
            // like 83000 ms → "00:01:23".
            var status = new
            {
                pos = _mediaPlayer.Position * 100,
                curr = TimeSpan.FromMilliseconds(_mediaPlayer.Time).ToString(@"hh\:mm\:ss"),
                total = TimeSpan.FromMilliseconds(_mediaPlayer.Length).ToString(@"hh\:mm\:ss"),
                play = _mediaPlayer.IsPlaying,
                vol = _mediaPlayer.Volume
            };
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(status);

            try
            {
                // Invoke waits until the script call is made on the UI thread. The catch covers
                // the form being disposed between the checks above and this call.
                this.Invoke((MethodInvoker)delegate
                {
                    // Uma última camada de proteção dentro da thread de UI
                    if (!_uiOverlay.IsDisposed && _uiOverlay.CoreWebView2 != null)
                    {
                        _uiOverlay.ExecuteScriptAsync($"window.updateStatus({json})");
                    }
                });
            }
            catch
            {
                // Ignora erros caso o form feche exatamente no milissegundo da atualização
            }
        }
    }

    public partial class FrmMediaPlayer
    {
        // ================================================================
        // --- VARIÁVEIS DE ESTADO
        // ================================================================
        private bool _isFullScreenVideo;
        /// <summary>
        /// The window state saved on entering fullscreen and restored on leaving it.
        /// </summary>
        private FormWindowState _estadoAnterior;
        private bool m_aeroEnabled; // variables for box shadow
        /// <summary>
        /// Class-style drop shadow, used only when DWM composition is off.
        /// </summary>
        private const int CS_DROPSHADOW = 0x00020000;
        private const int WM_NCPAINT = 0x0085;
    }

    // ================================================================
    // --- EVENTOS DA INTERFACE LOCAL WINFORM (Action Events)
    // ================================================================
    public partial class FrmMediaPlayer
    {
        private void videoView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Invoke((MethodInvoker)delegate { ToggleFullscreen(); });
        }
    }
}
