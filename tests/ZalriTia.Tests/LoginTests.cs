using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec;
using MelteTec.Properties;
using MelteTec.Services;
using Xunit;

namespace ZalriTia.Tests
{
    public class LoginTests
    {
        static T[] All<T>(Control c) where T : Control => c.Controls.OfType<T>().ToArray();

        [Fact]
        public async Task SignsInWithTwoFactorKeepsTheTokenAndSignsOut()
        {
            var server = DriveServer.Server;
            Settings.Default.AuthToken = "";
            var login = Ui.Run(() => { var f = new FrmLogin(); f.Show(); return f; });
            var boxes = Ui.Run(() => All<TextBox>(login));
            TextBox email = boxes[0], senha = boxes[1], codigo = boxes[2];
            var entrar = Ui.Run(() => All<Button>(login).First(b => b.Text == Resources.Msg_ENTER_THE_DRIVE));
            var status = Ui.Run(() => All<Label>(login).Last(l => l.Location.Y == 410));

            // Campos vazios
            Ui.Run(() => entrar.PerformClick());
            Assert.Equal(Resources.Msg_Enter_your_email_and_password, Ui.Run(() => status.Text));

            // Senha errada: a mensagem do servidor
            Ui.Run(() => { email.Text = DriveServer.Email; senha.Text = "wrong"; entrar.PerformClick(); });
            Ui.WaitUntil(() => entrar.Enabled && status.Text != "", what: "wrong password message");
            Assert.Contains("senha", Ui.Run(() => status.Text), StringComparison.OrdinalIgnoreCase);

            // Senha certa: modo 2FA
            Ui.Run(() => { senha.Text = DriveServer.Password; All<CheckBox>(login)[0].Checked = true; entrar.PerformClick(); });
            Ui.WaitUntil(() => codigo.Visible, what: "2FA mode");

            Ui.Run(() => { codigo.Text = "123"; entrar.PerformClick(); });
            Assert.Equal(Resources.Msg_Enter_the_6_digits_of_the_code, Ui.Run(() => status.Text));

            string code = server.LastCode(DriveServer.Email);
            string wrong = code == "000000" ? "111111" : "000000";
            Ui.Run(() => { codigo.Text = wrong; entrar.PerformClick(); });
            Ui.WaitUntil(() => entrar.Enabled && status.Text != "", what: "wrong code message");

            Ui.Run(() => { codigo.Text = code; entrar.PerformClick(); });
            Ui.WaitUntil(() => FrmDriveNavegador.Instance != null && login.IsDisposed, what: "drive window after sign-in");
            Assert.False(string.IsNullOrEmpty(Settings.Default.AuthToken));
            Ui.Run(() => FrmDriveNavegador.Instance.Close());

            // Token salvo: entra sem o formulário
            DriveApiService.SetAuthToken(null);
            Assert.True(await DriveApiService.CheckAuthAsync());
            Assert.NotNull(DriveApiService.CurrentUser);

            // Sair esquece o token
            string token = Settings.Default.AuthToken;
            await DriveApiService.LogoutAsync();
            Assert.Equal("", Settings.Default.AuthToken);
            Assert.False(await DriveApiService.CheckAuthAsync());
            Settings.Default.AuthToken = token;   // revogado no servidor
            Assert.False(await DriveApiService.CheckAuthAsync());
        }

        [Fact]
        public async Task ResendIsRefusedBeforeSixtySeconds()
        {
            _ = DriveServer.Server;
            var login = await DriveApiService.LoginAsync(DriveServer.Email, DriveServer.Password);
            var ex = await Assert.ThrowsAsync<Exception>(() => DriveApiService.Resend2FAAsync(login.TempToken));
            Assert.StartsWith("Aguarde", ex.Message);
        }
    }
}
