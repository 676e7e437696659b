using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec;
using MelteTec.Models;
using MelteTec.Services;
using Xunit;

namespace ZalriTia.Tests
{
    public class DriveWindowTests
    {
        static async Task<int> Pasta(GroupModel g, string nome, string parent) =>
            (await DriveApiService.CreateFolder(new CreateFolderRequest { RegisterGroupId = g.Id, BotId = g.BotToken, Name = nome, ParentFolderId = parent })).Id;

        static StandIn.Folder NoServidor(int id) { lock (DriveServer.Server.Sync) return DriveServer.Server.Folders.FirstOrDefault(f => f.id == id); }

        // Pedidos da página: renomear, mover, excluir pasta não vazia (pergunta + ForceDelete), tamanhos do cache
        [Fact]
        public async Task PageRequestsChangeTheServersTree()
        {
            await DriveServer.SignIn();
            var g = (await DriveApiService.GetGroupsAsync())[0];
            int a = await Pasta(g, "A", "group_" + g.Id), b = await Pasta(g, "B", a.ToString()), c = await Pasta(g, "C", a.ToString());

            var drive = Ui.Run(() => { var f = new FrmDriveNavegador(); f.Show(); return f; });
            try
            {
                var wv = Views.Ready(drive);
                Views.Deliver(wv, $"{{\"action\":\"rename\",\"id\":{a},\"name\":\"A2\",\"isFolder\":true}}");
                Ui.WaitUntil(() => NoServidor(a).name == "A2", what: "rename");

                Views.Deliver(wv, $"{{\"action\":\"move\",\"id\":{b},\"parentId\":\"group_{g.Id}\",\"isFolder\":true}}");
                Ui.WaitUntil(() => NoServidor(b).parent_folder_id == "group_" + g.Id, what: "move");

                Views.Deliver(wv, $"{{\"action\":\"delete\",\"id\":{a},\"isFolder\":true}}");
                Ui.WaitUntil(() => Application.OpenForms.OfType<FrmMessageBox>().Any(), what: "force delete question");
                Ui.Run(() => Application.OpenForms.OfType<FrmMessageBox>().First().DialogResult = DialogResult.Yes);
                Ui.WaitUntil(() => NoServidor(a) == null && NoServidor(c) == null, what: "force delete");
                Assert.NotNull(NoServidor(b));

                Views.Deliver(wv, "{\"action\":\"cacheStats\"}");
                Assert.Contains("\"streamer\":", Views.WaitScript(wv, "window.driveInstance.onCacheStats("));
            }
            finally { Ui.Run(() => drive.Close()); }
        }
    }
}
