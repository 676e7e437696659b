/*
 * Draws an indeterminate progress strip, a fixed 200-pixel block that a UI-thread timer slides
 * rightward across the control and wraps back to the left. Start shows the control and starts the
 * timer, Stop hides it and rewinds the block, and OnPaint only reads the shared position.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MelteTec
{
    public class KFLoader : Control
    {
        private Timer _animTimer;
        private int _pos;
        private int _barWidth = 200;
        private int _step = 15;

        // Cor padrão: DodgerBlue
        public Color ProgressColor { get; set; } = Color.DodgerBlue;

        public KFLoader()
        {
            this.DoubleBuffered = true;
            this.Height = 3; // Barra fina e elegante
            this.Dock = DockStyle.Top;

            // Every 20 ms the block moves 15 px, and once it is past Width + 200 it restarts at
            // -200, so on an 800-px control one sweep takes about 80 ticks, roughly 1.6 s.
            _animTimer = new Timer { Interval = 20 };
            _animTimer.Tick += (s, e) =>
            {
                _pos += _step;
                if (_pos > this.Width + _barWidth) _pos = -_barWidth;
                this.Invalidate();
            };
        }

        public void Start()
        {
            if (_animTimer.Enabled) return; // Já animando (o controle nasce visível: a visibilidade não diz isso)
            this.Visible = true;
            this.BringToFront(); // Garante que a barra apareça por cima de tudo
            _animTimer.Start();
        }

        public void Stop()
        {
            _animTimer.Stop();
            this.Visible = false;
            // Rewinding makes the next Start slide the block in from beyond the left edge.
            _pos = -_barWidth;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush brush = new SolidBrush(ProgressColor))
            {
                // Desenha a barra de progresso
                e.Graphics.FillRectangle(brush, _pos, 0, _barWidth, Height);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is not in a components container, so it is released here with the control.
            if (disposing && _animTimer != null) _animTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
