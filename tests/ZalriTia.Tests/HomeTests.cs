using System.Linq;
using System.Windows.Forms;
using MelteTec;
using MelteTec.Properties;
using MelteTec.Services;
using Xunit;

namespace ZalriTia.Tests
{
    public class HomeTests
    {
        // Cada botão da Home abre a sua janela; Drive sem sessão salva abre o login
        [Theory]
        [InlineData("btnHashVerifier", typeof(FrmHashTool))]
        [InlineData("btnSamsungDecrypt", typeof(DecryptManualFormSam))]
        [InlineData("btnBrowser", typeof(FrmNavegadorWeb))]
        [InlineData("btnYouTubeDownloader", typeof(FrmYoutubeDownloader))]
        [InlineData("btnDrive", typeof(FrmLogin))]
        public void EachButtonOpensItsWindow(string button, System.Type window)
        {
            _ = DriveServer.Server;
            DriveApiService.SetAuthToken(null);
            Settings.Default.AuthToken = "";
            var home = Ui.Run(() => { var h = new FormHome(); h.Show(); return h; });
            try
            {
                Ui.Run(() => ((Button)home.Controls.Find(button, true)[0]).PerformClick());
                Ui.WaitUntil(() => Application.OpenForms.Cast<Form>().Any(f => f.GetType() == window && f.Visible), what: window.Name);
            }
            finally
            {
                Ui.Run(() =>
                {
                    foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f != home).ToList()) f.Dispose();
                    home.Dispose();
                });
            }
        }
    }
}
