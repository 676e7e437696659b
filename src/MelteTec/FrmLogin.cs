/*
 * Builds a borderless, round-cornered login window in code and runs a two-stage sign-in: email and
 * password first, then a six-character code sent by email. btnLogin_Click serves both stages and
 * branches on _isWaiting2FA. The first stage keeps the temporary token from LoginAsync and calls
 * AlternarParaModo2FA, which swaps the visible fields and starts the resend countdown. The second
 * stage sends that token and the code to Verify2FAAsync, installs the access token and user on
 * DriveApiService, optionally saves the token, opens the home form and closes. A one-second timer
 * and _segundosRestantes decide when the resend link works.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec.Properties;
using MelteTec.Services;

namespace MelteTec
{
    public partial class FrmLogin : Form
    {
        /// <summary>
        /// Stage-one inputs; the checkbox keeps its value after it is hidden in stage two, and that
        /// value is read only after the code is verified.
        /// </summary>
        private TextBox txtEmail, txtSenha;
        private Button btnLogin;
        private Label lblStatus;
        private CheckBox chkManterConectado;

        // --- PARTE 2FA ---
        private TextBox txtCodigo2FA;
        /// <summary>
        /// Stage-two controls sit in the same area as the email and password fields (y 140 to 210),
        /// so only one set is visible at a time.
        /// </summary>
        private Label lblInstrucao2FA;
        private LinkLabel lnkReenviar;
        private Timer timer2FA;

        /// <summary>
        /// Temporary token from LoginAsync; both Verify2FAAsync and Resend2FAAsync need it, so it
        /// stays set for the whole second stage.
        /// </summary>
        private string _tempToken;
        /// <summary>
        /// Chooses which branch btnLogin_Click runs and which caption the error path puts back; it
        /// only ever goes from false to true.
        /// </summary>
        private bool _isWaiting2FA = false;
        /// <summary>
        /// Seconds left before a resend is allowed; zero or less means the link is clickable.
        /// </summary>
        private int _segundosRestantes = 60;

        /// <summary>
        /// Win32 region calls used by AplicarBordaRedonda to clip the window to a rounded
        /// rectangle.
        /// </summary>
        [DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Win32 calls used to start a window drag from the client area, since the form has no
        /// title bar.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        private static extern void ReleaseCapture();

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern void SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);

        public event EventHandler LoginSucesso;

        /// <summary>
        /// Builds the controls first, then applies window styling; ConfigurarVisual runs last, so
        /// its 400×450 size is the one that holds.
        /// </summary>
        public FrmLogin()
        {
            InitializeComponentManual();
            ConfigurarVisual();

            FormClosing += (s, e) =>
            {
                // Stops the countdown so no tick touches the link after the window closes.
                timer2FA?.Stop();
            };
        }

        private void ConfigurarVisual()
        {
            this.Text = "Login - IXRIRIO Drive";
            try { Icon = Resources.logo_kf_drive; } catch { }
            Size = new Size(400, 450);
            StartPosition = FormStartPosition.CenterScreen;

            FormBorderStyle = FormBorderStyle.None;

            BackColor = ColorTranslator.FromHtml("#181E36"); // Fundo igual ao Home
            ForeColor = Color.White;

            AplicarBordaRedonda();

            // With FormBorderStyle.None there is no caption to grab; releasing mouse capture and
            // sending WM_NCLBUTTONDOWN with HTCAPTION (0xA1, 0x2) makes Windows treat the press as
            // a title-bar drag.
            this.MouseDown += (s, e) =>
            {
                if (e.Button == MouseButtons.Left)
                {
                    ReleaseCapture();
                    SendMessage(this.Handle, 0xA1, 0x2, 0); // Move a janela
                }
            };
        }

        /// <summary>
        /// Builds a region from the current Width and Height with 25-pixel corner ellipses; the GDI
        /// handle is deleted right after the Region is built, so each call frees its own handle.
        /// </summary>
        private void AplicarBordaRedonda()
        {
            IntPtr hRgn = CreateRoundRectRgn(0, 0, Width, Height, 25, 25); // Raio 25
            Region = Region.FromHrgn(hRgn);
            DeleteObject(hRgn);
        }

        /// <summary>
        /// Rebuilds the rounded region on every size change; without it the clip would keep the old
        /// size and cut off or expose edges.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            AplicarBordaRedonda();
        }

        /// <summary>
        /// Lays out every control by absolute coordinates on a 400-pixel-wide client; the designer
        /// file's InitializeComponent only sets basic form properties.
        /// </summary>
        private void InitializeComponentManual()
        {
            // Mantém o fundo escuro
            this.BackColor = ColorTranslator.FromHtml("#181E36");

            Size = new Size(400, 480);

            // Botão Fechar (X)
            var btnClose = new Button
            {
                Text = "✕",
                Location = new Point(355, 12), // Canto superior direito
                Size = new Size(32, 32),
                FlatStyle = FlatStyle.Flat,
                ForeColor = Color.Gray,
                Cursor = Cursors.Hand,
                Font = new Font("Segoe UI", 10, FontStyle.Bold)
            };
            // Flat style with no border plus a translucent red hover (alpha 40) gives the close
            // button its look; Close() also triggers the FormClosing handler.
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.FlatAppearance.MouseOverBackColor = Color.FromArgb(40, Color.Red); // Hover vermelho suave

            btnClose.Click += (s, e) => Close();
            Controls.Add(btnClose);

            // Título
            var lblLogo = new Label
            {
                Text = "IXRIRIO Drive",
                Location = new Point(0, 45),
                Size = new Size(400, 40),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 20, FontStyle.Bold),
                ForeColor = ColorTranslator.FromHtml("#3B82F6")
            };
            // Resource strings are coalesced to "" throughout so a missing resource leaves an
            // empty caption instead of null text.
            var lblSub = new Label
            {
                Text = Resources.Msg_Telegram_File_Manager ?? "",
                Location = new Point(0, 85),
                Size = new Size(400, 20),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 9),
                ForeColor = Color.Gray
            };
            Controls.Add(lblLogo);
            Controls.Add(lblSub);

            // Running vertical cursor: email label at 140, its box at 162, password label at 215,
            // box at 237, checkbox at 280.
            int y = 140;

            // Email
            Controls.Add(CriarLabel("E-MAIL", 40, y));
            txtEmail = CriarInput(40, y + 22, false);
            Controls.Add(txtEmail);

            // Senha
            y += 75;
            Controls.Add(CriarLabel(Resources.Msg_PASSWORD ?? "", 40, y));
            txtSenha = CriarInput(40, y + 22, true);
            // Enter in the password box calls the click handler directly; the Enabled guard at its
            // top stops a second request while one is pending.
            txtSenha.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Return)
                {
                    btnLogin_Click(null, null);
                }
            };
            Controls.Add(txtSenha);

            // Checkbox Manter Conectado
            chkManterConectado = new CheckBox
            {
                Text = Resources.Msg_Keep_connected_to_this_device ?? "",
                Location = new Point(40, y + 65),
                AutoSize = true,
                Font = new Font("Segoe UI", 9),
                ForeColor = Color.Gray,
                Cursor = Cursors.Hand,
                FlatStyle = FlatStyle.Flat
            };

            // Changes colour and caption with the checked state; no token is saved here, only
            // after a successful code check.
            chkManterConectado.CheckedChanged += (s, e) =>
            {
                if (chkManterConectado.Checked)
                {
                    // Estilo ATIVO: Letra Branca
                    chkManterConectado.ForeColor = Color.White;
                    chkManterConectado.Text = Resources.Msg_Connected_automatically ?? "";
                }
                else
                {
                    // Estilo INATIVO: Letra Cinza
                    chkManterConectado.ForeColor = Color.Gray;
                    chkManterConectado.Text = Resources.Msg_Keep_connected_to_this_device ?? "";
                }
            };

            chkManterConectado.FlatAppearance.BorderColor = Color.FromArgb(100, 100, 100); // Caixa cinza escuro
            chkManterConectado.FlatAppearance.CheckedBackColor = ColorTranslator.FromHtml("#3B82F6");

            Controls.Add(chkManterConectado);

            // Botão Login
            btnLogin = new Button
            {
                Text = Resources.Msg_ENTER_THE_DRIVE ?? "",
                Location = new Point(40, 350),
                Size = new Size(320, 48),
                BackColor = ColorTranslator.FromHtml("#3B82F6"),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 11, FontStyle.Bold),
                Cursor = Cursors.Hand
            };
            // Both the button and the Enter handlers funnel into btnLogin_Click, so there is only
            // one login path.
            btnLogin.FlatAppearance.BorderSize = 0;
            btnLogin.Click += btnLogin_Click;
            Controls.Add(btnLogin);

            // Status
            lblStatus = new Label
            {
                Text = "",
                Location = new Point(40, 410),
                Size = new Size(320, 40),
                TextAlign = ContentAlignment.TopCenter,
                Font = new Font("Segoe UI", 8, FontStyle.Italic),
                ForeColor = Color.IndianRed
            };
            Controls.Add(lblStatus);

            // ==========================================================
            // ELEMENTOS DO 2FA
            // ==========================================================
            lblInstrucao2FA = CriarLabel(Resources.Msg_ENTER_THE_CODE_SENT_TO_YOUR_EMAIL ?? "", 40, 140);
            lblInstrucao2FA.Visible = false;
            lblInstrucao2FA.ForeColor = Color.Gold;
            Controls.Add(lblInstrucao2FA);

            // MaxLength 6 together with the length check in btnLogin_Click means only exactly six
            // characters are accepted; digits are not checked here.
            txtCodigo2FA = CriarInput(40, 165, false);
            txtCodigo2FA.Visible = false;
            txtCodigo2FA.MaxLength = 6;
            txtCodigo2FA.TextAlign = HorizontalAlignment.Center;
            txtCodigo2FA.Font = new Font("Segoe UI", 16, FontStyle.Bold);
            txtCodigo2FA.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Return)
                {
                    btnLogin_Click(null, null);
                }
            };
            Controls.Add(txtCodigo2FA);

            // Link para Reenviar Código
            lnkReenviar = new LinkLabel
            {
                Text = "Reenviar Código",
                Location = new Point(40, 210), // Abaixo do input
                AutoSize = true,
                Font = new Font("Segoe UI", 9, FontStyle.Regular),
                LinkColor = ColorTranslator.FromHtml("#3B82F6"),
                ActiveLinkColor = Color.White,
                Visible = false,
                Cursor = Cursors.Hand,
                LinkBehavior = LinkBehavior.HoverUnderline
            };
            lnkReenviar.LinkClicked += lnkReenviar_LinkClicked;
            Controls.Add(lnkReenviar);

            // Timer de 1 segundo
            timer2FA = new Timer { Interval = 1000 };
            timer2FA.Tick += Timer2FA_Tick;
        }

        private Label CriarLabel(string text, int x, int y) => new Label
        {
            Text = text,
            Location = new Point(x, y),
            AutoSize = true,
            Font = new Font("Segoe UI", 8, FontStyle.Bold),
            ForeColor = Color.Gray
        };

        /// <summary>
        /// Width 320 with x = 40 on a 400-pixel form leaves a 40-pixel margin on each side,
        /// matching the login button and status label.
        /// </summary>
        private TextBox CriarInput(int x, int y, bool isPassword) => new TextBox
        {
            Location = new Point(x, y),
            Width = 320,
            Font = new Font("Segoe UI", 11),
            BackColor = ColorTranslator.FromHtml("#252A40"),
            ForeColor = Color.White,
            BorderStyle = BorderStyle.FixedSingle,
            UseSystemPasswordChar = isPassword
        };

        // LÓGICA DE LOGIN COM 2FA
        private async void btnLogin_Click(object sender, EventArgs e)
        {
            // Enter key presses call this handler with null arguments, so the Enabled flag is the
            // guard against overlapping requests.
            if (!btnLogin.Enabled) return; // Enter durante um pedido em curso
            lblStatus.Text = "";
            try
            {
                // 1. Tentar a Senha
                if (!_isWaiting2FA)
                {
                    string email = txtEmail.Text.Trim();
                    // The password is trimmed like the email, so leading or trailing spaces are
                    // never sent.
                    string senha = txtSenha.Text.Trim();

                    if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(senha))
                    {
                        lblStatus.Text = Resources.Msg_Enter_your_email_and_password ?? "";
                        return;
                    }

                    // The button stays disabled until the await finishes; on success it is
                    // re-enabled in AlternarParaModo2FA, on failure in the catch block.
                    btnLogin.Enabled = false;
                    btnLogin.Text = Resources.Msg_CHECKING + "...";

                    var response = await DriveApiService.LoginAsync(email, senha);

                    // Any response without TwoFactorRequired becomes an exception carrying
                    // response.Message, so the catch block shows it; this path never completes a
                    // login without the code stage.
                    if (response.TwoFactorRequired)
                    {
                        _tempToken = response.TempToken;
                        AlternarParaModo2FA();
                    }
                    else
                    {
                        throw new Exception(response.Message);
                    }
                }
                // 2. Tentar o Código 2FA
                else
                {
                    string code = txtCodigo2FA.Text.Trim();
                    // With MaxLength 6, a trimmed length below 6 is the only way to fail here; for
                    // example "12345" shows the prompt and sends nothing.
                    if (code.Length < 6)
                    {
                        lblStatus.Text = Resources.Msg_Enter_the_6_digits_of_the_code ?? "";
                        return;
                    }

                    btnLogin.Enabled = false;
                    btnLogin.Text = Resources.Msg_AUTHENTICATING + "...";

                    var response = await DriveApiService.Verify2FAAsync(_tempToken, code);

                    // The timer is stopped only after verification succeeds; if Verify2FAAsync
                    // throws, the countdown keeps running and the user can retry.
                    timer2FA.Stop(); // Interrompe o timer do reenvio

                    // The API service receives the token and user before the home form opens, so
                    // that form can make authenticated calls.
                    DriveApiService.SetAuthToken(response.AccessToken);
                    DriveApiService.CurrentUser = response.User;

                    // --- SALVAR TOKEN SE O CHECKBOX ESTIVER MARCADO ---
                    if (chkManterConectado.Checked)
                    {
                        Settings.Default.AuthToken = response.AccessToken;
                        Settings.Default.Save();
                    }
                    // --------------------------------------------------

                    lblStatus.ForeColor = Color.LimeGreen;
                    lblStatus.Text = Resources.Msg_Welcome + "!";
                    // Holds the welcome message on screen for one second before switching windows;
                    // the button stays disabled meanwhile.
                    await Task.Delay(1000);

                    FormHome.AbrirDriveAposLogin();
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Restores the button for a retry, with a caption picked by the current stage; a
                // failure in stage two leaves the form in code-entry mode.
                lblStatus.ForeColor = Color.FromArgb(239, 68, 68);
                lblStatus.Text = ex.Message;
                btnLogin.Enabled = true;
                btnLogin.Text = !_isWaiting2FA ? Resources.Msg_ENTER_THE_KF_DRIVE ?? "" : Resources.Msg_CONFIRM_CODE ?? "";
            }
        }

        /// <summary>
        /// Moves the form into code-entry mode; called only after LoginAsync reports that a second
        /// factor is needed.
        /// </summary>
        private void AlternarParaModo2FA()
        {
            _isWaiting2FA = true;

            // Esconde campos da senha
            txtEmail.Visible = false;
            txtSenha.Visible = false;
            chkManterConectado.Visible = false; // Esconde o checkbox também

            // The email and password labels from CriarLabel are not kept in fields, so they are
            // found by matching their text; changing those captions means changing this comparison
            // too.
            foreach (Control c in Controls)
            {
                if (c is Label && (c.Text == "E-MAIL" || c.Text == (Resources.Msg_PASSWORD ?? "")))
                    c.Visible = false;
            }

            // Exibe campos do 2FA
            lblInstrucao2FA.Visible = true;
            txtCodigo2FA.Visible = true;
            lnkReenviar.Visible = true; // Mostra o botão de link

            // Focus goes to the code box so the user can type and press Enter at once.
            txtCodigo2FA.Focus();

            btnLogin.Enabled = true;
            btnLogin.Text = Resources.Msg_CONFIRM_CODE ?? "";
            btnLogin.BackColor = Color.SeaGreen;

            // Inicia a trava de tempo
            IniciarContagemReenvio();
        }

        // --- LÓGICA DO REENVIO ---
        private void IniciarContagemReenvio()
        {
            // Resets to 60 and greys out the link; both the first switch and each resend attempt
            // go through here.
            _segundosRestantes = 60;

            // Estado inativo
            lnkReenviar.LinkColor = ColorTranslator.FromHtml("#9CA3AF"); // Cinza
            lnkReenviar.LinkBehavior = LinkBehavior.NeverUnderline;
            lnkReenviar.Cursor = Cursors.Default;

            AtualizarTextoLinkTimer();
            timer2FA.Start();
        }

        private void Timer2FA_Tick(object sender, EventArgs e)
        {
            // Counts down once per tick; starting from 60, the link shows "Reenviar em 59s..."
            // after one second and becomes clickable on the 60th tick, when the value reaches 0.
            _segundosRestantes--;

            if (_segundosRestantes <= 0)
            {
                timer2FA.Stop();

                // Estado ativo (Pode clicar)
                lnkReenviar.LinkColor = ColorTranslator.FromHtml("#3B82F6"); // Azul
                lnkReenviar.LinkBehavior = LinkBehavior.HoverUnderline;
                lnkReenviar.Cursor = Cursors.Hand;
                lnkReenviar.Text = "Reenviar Código";
            }
            else
            {
                AtualizarTextoLinkTimer();
            }
        }

        private void AtualizarTextoLinkTimer()
        {
            lnkReenviar.Text = $"Reenviar em {_segundosRestantes}s...";
        }

        /// <summary>
        /// Resend handler; it works only once the countdown has reached zero, and every outcome,
        /// success or failure, starts a new 60-second wait.
        /// </summary>
        private async void lnkReenviar_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_segundosRestantes > 0) return; // Previne cliques duplos enquanto o timer roda
            // Setting 60 before the await makes any click during the request hit the guard above
            // and return.
            _segundosRestantes = 60; // e enquanto o pedido de reenvio corre (a contagem recomeça depois)

            try
            {
                // Desativa o link (cinza) imediatamente no clique
                lnkReenviar.LinkColor = ColorTranslator.FromHtml("#9CA3AF"); // Cinza
                lnkReenviar.Cursor = Cursors.Default; // Volta o cursor para a seta
                lnkReenviar.Text = "Enviando...";
                lblStatus.Text = "";

                // Reuses the stage-one temporary token; a failure lands in the catch block and
                // shows the server's message.
                await DriveApiService.Resend2FAAsync(_tempToken);

                lblStatus.ForeColor = Color.LimeGreen;
                lblStatus.Text = "Novo código enviado para seu e-mail!";
                // The old code is cleared so a stale entry is not submitted with the new one.
                txtCodigo2FA.Clear();
                txtCodigo2FA.Focus();

                // Reinicia a contagem
                IniciarContagemReenvio();
            }
            catch (Exception ex)
            {
                lblStatus.ForeColor = Color.FromArgb(239, 68, 68);
                lblStatus.Text = ex.Message;

                // Se der erro (ex: aguarde), volta o timer do link para continuar a contagem
                IniciarContagemReenvio();
            }
        }
    }
}
