// Stand-in for LibVLCSharp.WinForms.VideoView (package LibVLCSharp.WinForms, not served here):
// a Control whose window LibVLC draws the video into.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using LibVLCSharp.Shared;

namespace LibVLCSharp.WinForms
{
    public class VideoView : Control, ISupportInitialize
    {
        private MediaPlayer _mediaPlayer;
        private bool _initializing;

        // No Windows o handle é um HWND; no Mono/X11 Control.Handle é o id da janela X (Hwnd.ClientWindow).
        private static readonly bool IsX11 = Environment.OSVersion.Platform == PlatformID.Unix;

        public VideoView()
        {
            BackColor = System.Drawing.Color.Black;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MediaPlayer MediaPlayer
        {
            get => _mediaPlayer;
            set
            {
                if (ReferenceEquals(_mediaPlayer, value)) return;
                Detach();
                _mediaPlayer = value;
                Attach();
            }
        }

        public void BeginInit() => _initializing = true;

        public void EndInit()
        {
            _initializing = false;
            Attach();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Attach();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            Detach();
            base.OnHandleDestroyed(e);
        }

        // Entrega a janela deste controle ao player
        private void Attach()
        {
            if (_initializing || _mediaPlayer == null || _mediaPlayer.NativeReference == IntPtr.Zero || !IsHandleCreated) return;
            if (IsX11) _mediaPlayer.XWindow = (uint)Handle.ToInt64();
            else _mediaPlayer.Hwnd = Handle;
        }

        private void Detach()
        {
            // um player já descartado (NativeReference zerado) não tem mais janela a soltar
            if (_mediaPlayer == null || _mediaPlayer.NativeReference == IntPtr.Zero) return;
            if (IsX11) _mediaPlayer.XWindow = 0;
            else _mediaPlayer.Hwnd = IntPtr.Zero;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Detach();
                _mediaPlayer = null;
            }
            base.Dispose(disposing);
        }
    }
}
