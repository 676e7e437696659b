using System;
using System.IO;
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

                // Cache: tamanhos e limpeza (limpo antes: outros testes usam o cache do streamer)
                Views.Deliver(wv, "{\"action\":\"clearCache\",\"type\":\"streamer\"}");
                Assert.Contains("\"streamer\":0,", Views.WaitScript(wv, "window.driveInstance.onCacheStats("));
                string cache = Path.Combine(Config.extraPathEnd, "streamer", "cache", "1");
                Directory.CreateDirectory(cache);
                File.WriteAllBytes(Path.Combine(cache, "part_1.dat"), new byte[1234]);
                Views.Deliver(wv, "{\"action\":\"cacheStats\"}");
                Assert.Contains("\"streamer\":1234,", Views.WaitScript(wv, "window.driveInstance.onCacheStats(", skip: 1));
                Views.Deliver(wv, "{\"action\":\"clearCache\",\"type\":\"streamer\"}");
                Assert.Contains("\"streamer\":0,", Views.WaitScript(wv, "window.driveInstance.onCacheStats(", skip: 2));
            }
            finally { Ui.Run(() => drive.Close()); }
        }
    
        // Envio pela página (progresso volta à página), visualizar a imagem e a miniatura (ícone guardado pelo bot)
        [Fact]
        public async Task UploadProgressImageViewAndThumbnailReachThePage()
        {
            await DriveServer.SignIn();
            var g = (await DriveApiService.GetGroupsAsync())[0];
            string path = Path.Combine(Path.GetTempPath(), "img-" + Guid.NewGuid().ToString("N") + ".png");
            using (var bmp = new System.Drawing.Bitmap(40, 30)) bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            byte[] bytes = File.ReadAllBytes(path);

            var drive = Ui.Run(() => { var f = new FrmDriveNavegador(); f.Show(); return f; });
            try
            {
                var wv = Views.Ready(drive);
                Views.Deliver(wv, $"{{\"action\":\"uploadFiles\",\"groupId\":{g.Id},\"paths\":[{Newtonsoft.Json.JsonConvert.SerializeObject(path)}]}}");
                Assert.Contains(path, Dialogs.Close(DialogResult.Yes)); // caminhos vindos da página: o usuário confirma
                Ui.WaitUntil(() => wv.CoreWebView2.ScriptsRun.Any(js => js.StartsWith("window.driveInstance.onTransferProgress(") && js.Contains("\"Status\":\"completed\"")), what: "upload completed on the page");
                StandIn.DriveFile arquivo = null;
                Ui.WaitUntil(() => { lock (DriveServer.Server.Sync) arquivo = DriveServer.Server.Files.FirstOrDefault(f => f.name == Path.GetFileName(path) && f.thumbnail_id != null); return arquivo != null; }, what: "file and icon on the server");

                Views.Deliver(wv, $"{{\"action\":\"viewImage\",\"id\":{arquivo.id}}}");
                Assert.Contains("data:image/png;base64," + Convert.ToBase64String(bytes), Views.WaitScript(wv, "window.driveInstance.openInternalImageViewer("));

                Views.Deliver(wv, $"{{\"action\":\"thumbnails\",\"items\":[{{\"FileId\":{arquivo.id},\"ThumbnailId\":\"{arquivo.thumbnail_id}\",\"BotToken\":\"{g.BotToken}\"}}]}}");
                byte[] icone; lock (DriveServer.Server.Sync) icone = DriveServer.Server.Documents[arquivo.thumbnail_id].data;
                Assert.Contains(Convert.ToBase64String(icone), Views.WaitScript(wv, "window.driveInstance.onThumbnailLoaded("));
            }
            finally { Ui.Run(() => drive.Close()); File.Delete(path); }
        }
    }
}
