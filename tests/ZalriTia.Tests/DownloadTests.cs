using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec;
using MelteTec.Models;
using MelteTec.Properties;
using MelteTec.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ZalriTia.Tests
{
    public class DownloadTests
    {
        static StandIn.StandInServer Server => DriveServer.Server;
        static readonly HttpClient Http = new HttpClient();

        static string Hex(byte[] h) => BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();

        // Guarda um arquivo no drive como outro cliente faria: registro, partes pelo bot do grupo 2, status "success"
        static async Task<int> Seed(string name, byte[] data, int partSize, string parentId = "group_2")
        {
            await DriveServer.SignIn();
            var g = (await DriveApiService.GetGroupsAsync()).First(x => x.Id == 2);
            int parts = (data.Length + partSize - 1) / partSize;
            string sha, md5;
            using (var s = SHA256.Create()) sha = Hex(s.ComputeHash(data));
            using (var m = MD5.Create()) md5 = Hex(m.ComputeHash(data));
            var rec = await DriveApiService.CreateFileRecord(new { name, file_size = data.Length, mime_type = "application/octet-stream", q_parts = parts, group_id = 2, bot_id = g.BotToken, parent_id = parentId, hash = sha, hash_md5 = md5 });
            for (int i = 0; i < parts; i++)
            {
                var chunk = data.Skip(i * partSize).Take(partSize).ToArray();
                var form = new MultipartFormDataContent { { new StringContent(g.TelegramChatId), "chat_id" }, { new ByteArrayContent(chunk), "document", name + ".part" + (i + 1) } };
                var r = JObject.Parse(await (await Http.PostAsync($"{Config.TelegramApiUrl}/bot{g.BotToken}/sendDocument", form)).Content.ReadAsStringAsync());
                using (var m = MD5.Create())
                    await DriveApiService.SavePart(new FilePartPayload { file_id = rec.id, position = i + 1, part_size = chunk.Length, hash_md5 = Hex(m.ComputeHash(chunk)), file_id_telegram = (string)r["result"]["document"]["file_id"] });
            }
            await DriveApiService.UpdateFileStatus(rec.id, "success");
            return rec.id;
        }

        static byte[] Bytes(int size, int seed) { var b = new byte[size]; new Random(seed).NextBytes(b); return b; }

        static string StateFile(int id) => Path.Combine(Config.extraPathEnd, $"dl_{id}.json");

        static string Download(int id) => JsonConvert.SerializeObject(new { action = "download", ids = new[] { id } });

        [Fact]
        public async Task DownloadsAFileOfTwoPartsEqualToTheOriginalBesideOneWithTheSameName()
        {
            var data = Bytes(700 * 1024, 11);
            string name = "dl_" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".bin";
            int id = await Seed(name, data, 512 * 1024);
            string pasta = Dialogs.TempDir();
            Settings.Default.SaveFolder = pasta;
            File.WriteAllText(Path.Combine(pasta, name), "outro");

            var snaps = new List<string>();
            Action<TransferStatus> h = s => { if (s.Type == "download" && s.FileId == id) lock (snaps) snaps.Add(s.Status + "|" + s.CurrentPart + "|" + s.Percent); };
            TransferManager.Instance.OnProgressChanged += h;
            var (drive, wv) = Dialogs.Drive();
            try
            {
                Views.Deliver(wv, Download(id));
                Ui.WaitUntil(() => { lock (snaps) return snaps.Contains("completed|2|100"); }, 30000, "download completed");
                lock (snaps) Assert.Contains(snaps, s => s.StartsWith("uploading|1|"));  // progresso parte a parte
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(pasta, Path.GetFileNameWithoutExtension(name) + " (1).bin")));
                Assert.Equal("outro", File.ReadAllText(Path.Combine(pasta, name)));
                Assert.False(File.Exists(StateFile(id)));
            }
            finally
            {
                TransferManager.Instance.OnProgressChanged -= h;
                Ui.Run(() => drive.Close());
            }
        }

        [Fact]
        public async Task PausedDownloadKeepsItsStateAndResumesWithTheMissingPartsEvenFromTheBackup()
        {
            var data = Bytes(8 * 32 * 1024, 12);
            string name = "pause_" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".bin";
            int id = await Seed(name, data, 32 * 1024);
            string pasta = Dialogs.TempDir(), destino = Path.Combine(pasta, name);
            Settings.Default.SaveFolder = pasta;

            bool pausar = false;
            int feitasAntes = 0;  // pausa numa parte nova, não no retrato das já baixadas
            var snaps = new List<string>();
            Action<TransferStatus> h = s =>
            {
                if (s.FileId == id) lock (snaps) snaps.Add(s.Type + "|" + s.CurrentPart + "|" + s.BytesTransferred);
                if (pausar && s.Type == "download" && s.FileId == id && s.Status == "uploading" && s.CurrentPart > feitasAntes) { pausar = false; DownloadManager.Instance.PausarDownload(id); }
            };
            TransferManager.Instance.OnProgressChanged += h;
            var (drive, wv) = Dialogs.Drive();
            Func<List<int>> feitas = () => JsonConvert.DeserializeObject<DownloadState>(File.ReadAllText(StateFile(id))).CompletedPositions;
            TransferStatus antes = null;
            Func<bool> parado = () => TransferManager.Instance.CurrentDownload != antes && TransferManager.Instance.CurrentDownload?.FileId == id && TransferManager.Instance.CurrentDownload.Status != "uploading";
            try
            {
                // Pausa no meio: estado guardado com parte das partes
                pausar = true;
                antes = TransferManager.Instance.CurrentDownload;
                Views.Deliver(wv, Download(id));
                Ui.WaitUntil(parado, 30000, "pause");
                Assert.Equal(Resources.Msg_Paused, TransferManager.Instance.CurrentDownload.Message);
                var primeiras = feitas();
                Assert.InRange(primeiras.Count, 1, 7);

                // As partes já baixadas não voltam a ser buscadas: no servidor, ficam ilegíveis
                lock (Server.Sync)
                    foreach (var p in Server.Files.Single(f => f.id == id).file_parts.Where(p => primeiras.Contains(p.position)))
                        Server.Documents[p.file_id_telegram].data = new byte[p.part_size];

                // Retoma e pausa outra vez: o estado anterior fica no .bak
                pausar = true;
                antes = TransferManager.Instance.CurrentDownload;
                feitasAntes = primeiras.Count;
                lock (snaps) snaps.Clear();
                Views.Deliver(wv, Download(id));
                Ui.WaitUntil(parado, 30000, "second pause");
                lock (snaps) Assert.Contains($"download|{primeiras.Count}|{primeiras.Count * 32 * 1024}", snaps);  // o retrato das partes já no disco
                Assert.True(feitas().Count > primeiras.Count);
                Assert.True(File.Exists(StateFile(id) + ".bak"));

                // Estado danificado: lido do .bak, termina no mesmo arquivo
                File.WriteAllText(StateFile(id), "{ quebrado");
                antes = TransferManager.Instance.CurrentDownload;
                Views.Deliver(wv, Download(id));
                Ui.WaitUntil(() => parado() && TransferManager.Instance.CurrentDownload.Status == "completed", 30000, "resumed download");
                Assert.Equal(data, File.ReadAllBytes(destino));
                Assert.Single(Directory.GetFiles(pasta));
                Assert.False(File.Exists(StateFile(id)) || File.Exists(StateFile(id) + ".bak"));
            }
            finally
            {
                TransferManager.Instance.OnProgressChanged -= h;
                Ui.Run(() => drive.Close());
            }
        }

        // Servidor parado no meio de um download, com a InternetCheckUrl num outro stand-in que responde: a página mostra
        // "servidor indisponível" (não "sem internet"); de volta, "Conectado"
        [Fact]
        public async Task ServerStoppedDuringADownloadShowsItUnavailableThenConnected()
        {
            int id = await Seed("net_" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".bin", Bytes(8 * 32 * 1024, 16), 32 * 1024);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            var internet = await Task.Run(() => StandIn.StandInServer.Start(0, Path.Combine(dir, "data.json"), Path.Combine(dir, "cdn")));
            Settings.Default.InternetCheckUrl = internet.BaseUrl + "/";
            Settings.Default.SaveFolder = Dialogs.TempDir();
            bool parar = true, voltou = false;
            Action<TransferStatus> h = s => { if (parar && s.Type == "download" && s.FileId == id && s.BytesTransferred > 0) { parar = false; Server.Stop(); } };
            TransferManager.Instance.OnProgressChanged += h;
            var (drive, wv) = Dialogs.Drive();
            try
            {
                string estado = "window.dispatchEvent(new CustomEvent('network-status', { detail: {\"online\":";
                Views.Deliver(wv, Download(id));
                Assert.StartsWith(estado + "false,\"message\":" + JsonConvert.SerializeObject(Resources.Msg_ZalriTia_server_unavailable + ". ").TrimEnd('"'), Views.WaitScript(wv, estado + "false"));
                int online = wv.CoreWebView2.ScriptsRun.Count(s => s.StartsWith(estado + "true"));
                Server.Listen();
                voltou = true;
                Views.WaitScript(wv, estado + "true,\"message\":\"Conectado\"}", online, 40000);
                Ui.WaitUntil(() => TransferManager.Instance.CurrentDownload.Status != "uploading", 30000, "download ended");
            }
            finally
            {
                TransferManager.Instance.OnProgressChanged -= h;
                if (!parar && !voltou) Server.Listen();
                Settings.Default.InternetCheckUrl = Server.BaseUrl + "/";
                internet.Stop();
                Ui.Run(() => drive.Close());
            }
        }

        [Fact]
        public async Task APartWithTheWrongMd5FailsAfterThreeTriesAndKeepsTheState()
        {
            var data = Bytes(96 * 1024, 13);
            int id = await Seed("md5_" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".bin", data, 64 * 1024);
            lock (Server.Sync) Server.Files.Single(f => f.id == id).file_parts[1].hash_md5 = new string('0', 32);
            Settings.Default.SaveFolder = Dialogs.TempDir();

            var (drive, wv) = Dialogs.Drive();
            try
            {
                Views.Deliver(wv, Download(id));
                Assert.Contains("Parte 2 falhou após 3 tentativas: MD5 não confere", Views.WaitScript(wv, "window.driveInstance.alert("));
                Assert.Equal("error", TransferManager.Instance.CurrentDownload.Status);
                Assert.Equal(new List<int> { 1 }, JsonConvert.DeserializeObject<DownloadState>(File.ReadAllText(StateFile(id))).CompletedPositions);
            }
            finally { Ui.Run(() => drive.Close()); }
        }

        [Fact]
        public async Task FolderOfTwoLevelsIsDownloadedIntoTheSameTree()
        {
            await DriveServer.SignIn();
            string nome = "pasta_" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var g = (await DriveApiService.GetGroupsAsync()).First(x => x.Id == 2);
            var top = await DriveApiService.CreateFolder(new CreateFolderRequest { RegisterGroupId = 2, BotId = g.BotToken, Name = nome, ParentFolderId = "group_2" });
            var sub = await DriveApiService.CreateFolder(new CreateFolderRequest { RegisterGroupId = 2, BotId = g.BotToken, Name = "sub", ParentFolderId = top.Id.ToString() });
            byte[] a = Bytes(40000, 14), b = Bytes(90000, 15);
            await Seed("a.bin", a, 64 * 1024, top.Id.ToString());
            await Seed("b.bin", b, 64 * 1024, sub.Id.ToString());
            string pasta = Dialogs.TempDir();
            Settings.Default.SaveFolder = pasta;

            var (drive, wv) = Dialogs.Drive();
            try
            {
                Views.Deliver(wv, JsonConvert.SerializeObject(new { action = "downloadFolder", id = top.Id }));
                Assert.Equal(Resources.Msg_Folder_download_completed_successfully, Dialogs.Close(DialogResult.OK));
                Assert.Equal(a, File.ReadAllBytes(Path.Combine(pasta, nome, "a.bin")));
                Assert.Equal(b, File.ReadAllBytes(Path.Combine(pasta, nome, "sub", "b.bin")));
                Assert.Equal(2, Directory.GetFiles(Path.Combine(pasta, nome), "*", SearchOption.AllDirectories).Length);
            }
            finally { Ui.Run(() => drive.Close()); }
        }
    }
}
