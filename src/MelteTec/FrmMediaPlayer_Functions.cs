using LibVLCSharp.Shared;
using LibVLCSharp.WinForms;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MelteTec
{
    public partial class FrmMediaPlayer
    {
        public void TogglePlay()
        {
            // Does nothing until InicializarVLC has created the player.
            if (_mediaPlayer == null) return;

            // CASO 1: O vídeo acabou (Estado Ended)
            if (_mediaPlayer.State == VLCState.Ended)
            {
                _mediaPlayer.Stop(); // Limpa o estado de fim de stream
                _mediaPlayer.Play(); // Inicia o arquivo novamente do zero
            }
            // CASO 2: O vídeo está tocando (Playing) -> Ação: Pausar
            else if (_mediaPlayer.IsPlaying)
            {
                _mediaPlayer.Pause();

                // Atualiza o ícone na Web UI (Pause/Play são assíncronos: IsPlaying ainda não mudou aqui)
                _uiOverlay.ExecuteScriptAsync("window.statusPlay(false)");
            }
            // CASO 3: Não está tocando (Paused ou Stopped) e não terminou -> Ação: Dar Play/Continuar
            else
            {
                // O comando Play() do LibVLCSharp retoma de onde parou se estiver pausado.
                _mediaPlayer.Play();

                // Atualiza o ícone na Web UI
                _uiOverlay.ExecuteScriptAsync("window.statusPlay(true)");
            }
        }

        private void UI_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            // Messages are "COMMAND" or "COMMAND|argument". Unknown commands match no case and are
            // ignored.
            string[] parts = e.TryGetWebMessageAsString().Split('|');
            switch (parts[0])
            {
                case "TOGGLE_PLAY":
                    TogglePlay();                    
                    break;
                case "SEEK":
                    // SEEK carries a percentage with a dot decimal whatever the system locale.
                    // "50" → 0.5, "-3" → 0, "100" → 0.99, so a seek never lands exactly at the
                    // end.
                    float pos = (float)(double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) / 100.0);
                    if (pos < 0f) pos = 0f;
                    if (pos > 0.99f) pos = 0.99f;
                    _mediaPlayer.Position = pos;
                    break;
                case "VOLUME":
                    int vol = int.Parse(parts[1]);
                    _mediaPlayer.Volume = vol;
                    break;
                case "SET_AUDIO":
                    // The ids are the Id values sent earlier through window.setAudioTracks.
                    int trackId = int.Parse(parts[1]);
                    _mediaPlayer.SetAudioTrack(trackId);
                    // Força a UI a reconhecer a nova trilha no segundo seguinte
                    this.Invoke((MethodInvoker)delegate
                    {
                        _uiOverlay.ExecuteScriptAsync($"window.activeAudioId = {trackId};");
                    });
                    break;
                case "EXIT_FS":
                    // Acts only while fullscreen is on (header hidden), so a repeated EXIT_FS
                    // cannot switch fullscreen back on.
                    this.Invoke((MethodInvoker)delegate { if (!_pnlHeader.Visible) ToggleFullscreen(); });
                    break;
                case "TOGGLE_FS":
                    this.Invoke((MethodInvoker)delegate { ToggleFullscreen(); });
                    break;
            }
        }

        // Lógica Maximize (Restaurar vs Max)
        private void ToggleMaximize()
        {
            // 1. Descobre em qual monitor a janela está atualmente
            Screen currentScreen = Screen.FromHandle(this.Handle);

            // A hidden header marks fullscreen, which maximizes over the whole monitor instead of
            // the working area.
            if (WindowState == FormWindowState.Maximized)
            {
                WindowState = FormWindowState.Normal;
            }
            else
            {
                // Quando estiver SEM o Header (Tela Cheia / Cinema)
                if (!_pnlHeader.Visible)
                {
                    // Não limita, cobre a tela toda
                    MaximizedBounds = Screen.FromHandle(this.Handle).Bounds;
                }
                else
                {
                    // Quando estiver COM o Header
                    Rectangle workingArea = currentScreen.WorkingArea;
                    // Truque: Adiciona 1 pixel à altura. 
                    // Isso faz o Windows achar que você ainda está segurando o botão mesmo depois da taskbar aparecer.
                    workingArea.Height += 1;
                    // Example: a 1920x1080 screen with a 40 px taskbar has a working area 1040 px
                    // tall, which becomes 1041.
                    MaximizedBounds = workingArea;
                }

                WindowState = FormWindowState.Maximized;
            }
        }

        // Toggle Fullscreen (Esconde TUDO: Header e Web Controls)
        private void ToggleFullscreen()
        {
            // Callers already marshal to the UI thread. Invoke from the UI thread runs the
            // delegate immediately, and pool-thread callers are still served.
            this.Invoke((MethodInvoker)delegate
            {
                // Se o header está escondido, sai do modo "Cinema/Fullscreen"
                if (!_pnlHeader.Visible)
                {
                    _isFullScreenVideo = false;
                    _pnlHeader.Visible = true;
                    this.Padding = new Padding(3, 1, 3, 3);
                    MaximizedBounds = Screen.FromHandle(this.Handle).WorkingArea;
                    // Going through Normal first forces a fresh maximize, so the MaximizedBounds
                    // set above take effect when the previous state was Maximized.
                    if (_estadoAnterior != FormWindowState.Normal)
                    {
                        this.WindowState = FormWindowState.Normal;
                    }
                    WindowState = _estadoAnterior;
                    return;
                }
                _isFullScreenVideo = true;
                // Recorded before WindowState changes below. Otherwise leaving fullscreen would
                // restore the fullscreen maximize instead of the prior state.
                _estadoAnterior = this.WindowState;
                this.Padding = new Padding(0);
                _pnlHeader.Visible = false;
                // Pega o tamanho TOTAL do monitor (Bounds), não apenas a área útil
                Rectangle bounds = Screen.FromHandle(this.Handle).Bounds;
                // The full monitor bounds plus one pixel, e.g. 1920x1080 → 1081 tall.
                bounds.Height += 1;
                MaximizedBounds = bounds;
                // Normal then Maximized, so the new bounds apply even when the window is already
                // maximized.
                WindowState = FormWindowState.Normal;
                WindowState = FormWindowState.Maximized;
            });
        }

        private bool CheckAeroEnabled()
        {
            // DWM composition exists only from major version 6 on. Earlier versions report false
            // without calling dwmapi.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                int enabled = 0;
                DwmIsCompositionEnabled(ref enabled);
                return (enabled == 1);
            }
            return false;
        }
    }

    
    // Suporte a movimentação
    public partial class FrmMediaPlayer
    {
        [DllImport("user32.dll")]
        private static extern void ReleaseCapture();
        [DllImport("user32.dll")]
        private static extern void SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);
    }

    // Sombra da janela e redimensionamento pelas bordas
    public partial class FrmMediaPlayer
    {
        private struct MARGINS
        {
            public int leftWidth;
            public int rightWidth;
            public int topHeight;
            public int bottomHeight;
        }

        [DllImport("dwmapi.dll")]
        private static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);

        [DllImport("dwmapi.dll")]
        private static extern int DwmIsCompositionEnabled(ref int pfEnabled);

        protected override CreateParams CreateParams {
            get {
                // Read whenever the handle is created, so m_aeroEnabled reflects composition at
                // that moment and replaces the constructor's value.
                m_aeroEnabled = CheckAeroEnabled();

                CreateParams cp = base.CreateParams;
                if (!m_aeroEnabled)
                    cp.ClassStyle |= CS_DROPSHADOW;

                return cp;
            }
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_NCPAINT:                        // box shadow
                    // With composition on, DWM draws the shadow once the frame is extended 1 px
                    // into the client area at the bottom.
                    if (m_aeroEnabled)
                    {
                        int v = 2;
                        DwmSetWindowAttribute(this.Handle, 2, ref v, 4);
                        MARGINS margins = new MARGINS()
                        {
                            bottomHeight = 1,
                            leftWidth = 0,
                            rightWidth = 0,
                            topHeight = 0
                        };
                        DwmExtendFrameIntoClientArea(this.Handle, ref margins);
                    }
                    break;
                default:
                    break;
            }
            // The base call runs first so a default result exists. The code below only overrides
            // it for hit tests.
            base.WndProc(ref m);

            if (m.Msg == 0x0084/*NCHITTEST*/ )
            {
                // A maximized window reports plain client area everywhere, so no edge offers
                // resizing.
                if (this.WindowState == FormWindowState.Maximized)
                {
                    m.Result = (IntPtr)1;
                    return;
                }
                // LParam packs screen coordinates as low word X and high word Y. The unchecked
                // cast keeps 64-bit values from overflowing.
                Point cursor = this.PointToClient(new Point(unchecked((int)m.LParam.ToInt64())));

                // Bands of 25 px along each edge return resize codes, with corners checked first.
                // On a 1000x600 form, client point (10, 300) falls in the left band. The middle
                // keeps base's result.
                if (cursor.Y >= (this.Height - 25))
                {
                    if (cursor.X >= (this.Width - 25)) m.Result = (IntPtr)17;
                    else if (cursor.X <= 25) m.Result = (IntPtr)16;
                    else m.Result = (IntPtr)15;
                }

                else if (cursor.Y <= 25)
                {
                    if (cursor.X >= (this.Width - 25)) m.Result = (IntPtr)14;
                    else if (cursor.X <= 25) m.Result = (IntPtr)13;
                    else m.Result = (IntPtr)12;
                }

                else
                {
                    if (cursor.X >= (this.Width - 25)) m.Result = (IntPtr)11; // right
                    else if (cursor.X <= 25) m.Result = (IntPtr)10; // left
                }
            }
        }
    }

    // WebView que integra os aquivos html, css, js, assets como padrão no projeto
    public partial class FrmMediaPlayer
    {
        public async void IniciarReproducao(string videoInput, string titulo, string controlsUrl)
        {
            // "http" also matches "https". Streams show the loading text until a parsed title
            // arrives, and local files show their name without extension, e.g. "C:\v\clip.mp4" →
            // "clip".
            if (string.IsNullOrEmpty(titulo))
                titulo = videoInput.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? MelteTec.Properties.Resources.Msg_Carregando + "..." : Path.GetFileNameWithoutExtension(videoInput);

            _lblTituloJanela.Text = titulo;

            // Carrega o HTML
            await _uiOverlay.EnsureCoreWebView2Async();
            _uiOverlay.CoreWebView2.Navigate(controlsUrl);

            Media media;
            if (videoInput.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                media = new Media(_libVLC, new Uri(videoInput)); // VIA MRL: URI -> Streaming
            else
                media = new Media(_libVLC, videoInput, FromType.FromPath); // VIA MRL: Path -> Arquivo Local
            // Kept so OnFormClosing can dispose it.
            _media = media;

            // May be raised off the UI thread, hence the Invoke. The title changes only after a
            // successful parse with a non-empty Title or NowPlaying.
            media.ParsedChanged += (sender, e) =>
            {
                // Verifica se o parsing foi concluído com sucesso
                if (e.ParsedStatus == MediaParsedStatus.Done)
                {
                    // Tenta pegar o Título
                    string tituloReal = media.Meta(MetadataType.Title);

                    // Se estiver vazio, tenta o "NowPlaying"
                    if (string.IsNullOrEmpty(tituloReal))
                        tituloReal = media.Meta(MetadataType.NowPlaying);

                    // Atualiza a janela SE o título for válido e a janela não estiver fechando
                    if (!string.IsNullOrEmpty(tituloReal) && !this.IsDisposed && this.IsHandleCreated)
                    {
                        this.Invoke((MethodInvoker)delegate
                        {
                            _lblTituloJanela.Text = tituloReal;
                        });
                    }
                }
            };

            // Toca o arquivo
            _mediaPlayer.Play(media);
            // Parsing starts after Play, and network parsing is requested only for http inputs.
            MediaParseOptions parseOpts = videoInput.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? MediaParseOptions.ParseNetwork : MediaParseOptions.ParseLocal;
            media.Parse(parseOpts);
        }
    }
}
