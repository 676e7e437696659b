using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec;
using MelteTec.Properties;
using MelteTec.Services;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using Xunit;

namespace ZalriTia.Tests
{
    /// <summary>Janelas do programa usadas pelos testes de transferência e as caixas de mensagem modais.</summary>
    internal static class Dialogs
    {
        // Espera uma caixa de mensagem (FrmMessageBox ou o MessageBox do WinForms), devolve o texto e fecha com o resultado
        public static string Close(DialogResult result, int timeoutMs = 60000)
        {
            Form box = null;
            Ui.WaitUntil(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && (f is FrmMessageBox || f.GetType().Name == "MessageBoxForm"))) != null, timeoutMs, "message box");
            return Ui.Run(() =>
            {
                var fields = box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
                string text = box is FrmMessageBox
                    ? ((Label)fields.First(f => f.Name == "lblMessage").GetValue(box)).Text
                    : (string)fields.First(f => f.FieldType == typeof(string) && f.Name.Contains("text")).GetValue(box);
                var botoes = box is FrmMessageBox ? box.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>()) : (Button[])fields.First(f => f.Name == "buttons").GetValue(box);
                var botao = botoes.FirstOrDefault(b => b != null && b.DialogResult == result);
                box.BeginInvoke((Action)(() => { if (botao != null) botao.PerformClick(); else box.DialogResult = result; }));
                return text;
            });
        }

        public static (FrmDriveNavegador, WebView2) Drive()
        {
            var form = Ui.Run(() => { FrmDriveNavegador.Instance?.Close(); return new FrmDriveNavegador(); });
            Ui.Post(() => form.Show());   // ao abrir pode perguntar pelo envio de pasta pendente (modal)
            return (form, Views.Ready(form));
        }

        public static string NewFile(string dir, string name, int size, int seed)
        {
            var data = new byte[size];
            new Random(seed).NextBytes(data);
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        public static string TempDir()
        {
            string d = Path.Combine(Path.GetTempPath(), "zt_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(d);
            return d;
        }
    }

    public class UploadTests
    {
        static StandIn.StandInServer Server => DriveServer.Server;

        // As partes guardadas pelo bot, unidas na ordem das posições
        static byte[] Joined(StandIn.DriveFile f)
        {
            lock (Server.Sync) return f.file_parts.OrderBy(p => p.position).SelectMany(p => Server.Documents[p.file_id_telegram].data).ToArray();
        }

        static StandIn.DriveFile Stored(string name)
        {
            lock (Server.Sync) return Server.Files.LastOrDefault(f => f.name == name);
        }

        [Fact]
        public async Task UploadFormSendsAFileOfTwoPartsToTheGroupChat()
        {
            await DriveServer.SignIn();
            string name = "form_" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".bin";
            string path = Dialogs.NewFile(Dialogs.TempDir(), name, Config.CHUNK_SIZE + 4096, 1);
            var form = Ui.Run(() => { var f = new FrmUploadTeste(); f.Show(); return f; });
            Control C(string n) => form.Controls.Find(n, true)[0];
            var combo = (ComboBox)Ui.Run(() => C("cbGrupos"));
            Ui.WaitUntil(() => C("lblStatus").Text == "Pronto.", what: "groups");
            Assert.Equal(new[] { "Arquivos", "Mídia" }, Ui.Run(() => combo.Items.Cast<object>().Select(combo.GetItemText).ToArray()));

            string outro = Dialogs.NewFile(Dialogs.TempDir(), "outro.bin", 5000, 9);
            var campo = typeof(FrmUploadTeste).GetField("_caminhoArquivoSelecionado", BindingFlags.Instance | BindingFlags.NonPublic);
            Ui.Run(() =>
            {
                combo.SelectedIndex = 0;
                campo.SetValue(form, path);
                ((Button)C("btnUpload")).PerformClick();
                campo.SetValue(form, outro); // outro arquivo selecionado durante o envio não entra nele
            });
            Assert.Equal("Upload Finalizado!", Dialogs.Close(DialogResult.OK, 120000));
            Ui.Run(() => form.Close());

            var f0 = Stored(name);
            Assert.Equal("success", f0.status);
            Assert.Equal(new[] { 1, 2 }, f0.file_parts.Select(p => p.position));
            Assert.Equal(new long[] { Config.CHUNK_SIZE, 4096 }, f0.file_parts.Select(p => p.part_size));
            Assert.Equal(File.ReadAllBytes(path), Joined(f0));
            lock (Server.Sync)
            {
                Assert.All(f0.file_parts, p => Assert.Equal("-1001000000001", Server.Documents[p.file_id_telegram].chat_id));
                using (var md5 = System.Security.Cryptography.MD5.Create())
                    Assert.All(f0.file_parts, p => Assert.Equal(BitConverter.ToString(md5.ComputeHash(Server.Documents[p.file_id_telegram].data)).Replace("-", "").ToLowerInvariant(), p.hash_md5));
            }
        }

        [Fact]
        public async Task DrivePageUploadResumesWithOnlyTheMissingPartsAndRefusesLongNames()
        {
            await DriveServer.SignIn();
            var grupo = (await DriveApiService.GetGroupsAsync()).First(g => g.Id == 1);
            string name = "resume_" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".bin";
            string path = Dialogs.NewFile(Dialogs.TempDir(), name, Config.CHUNK_SIZE + 1000, 2);

            // Upload interrompido: registro criado e só a parte 1 enviada
            var engine = new TelegramUploadEngine(grupo.BotToken);
            var rec = await engine.PrepararUpload(path, grupo.Id, "group_1");
            await engine.ProcessarParte(path, 0, rec, grupo.TelegramChatId);
            int docs;
            lock (Server.Sync) docs = Server.Documents.Count;

            var snaps = new List<string>();
            Action<TransferStatus> h = s => { if (s.Type == "upload") lock (snaps) snaps.Add(s.Status + "|" + s.BytesTransferred); };
            TransferManager.Instance.OnProgressChanged += h;
            var (drive, wv) = Dialogs.Drive();
            try
            {
                // Pedido de outra origem: ignorado; caminhos vindos da página: só com a confirmação do usuário
                Ui.Run(() => wv.CoreWebView2.Navigate($"http://localhost:{new Uri(Server.BaseUrl).Port}/"));
                Views.Deliver(wv, JsonConvert.SerializeObject(new { action = "uploadFiles", groupId = 1, paths = new[] { "/tmp/de_outra_origem.bin" } }));
                Ui.Run(() => wv.CoreWebView2.Navigate(Config.API_URL_NAV));
                Views.Deliver(wv, JsonConvert.SerializeObject(new { action = "uploadFiles", groupId = 1, paths = new[] { path } }));
                Assert.Equal(path + "\n\n" + Resources.Msg_Do_you_wish_to_continue, Dialogs.Close(DialogResult.No));
                Views.Deliver(wv, JsonConvert.SerializeObject(new { action = "uploadFiles", groupId = 1, paths = new[] { path } }));
                Assert.Contains(path, Dialogs.Close(DialogResult.Yes));
                Ui.WaitUntil(() => { lock (snaps) return snaps.Contains("completed|" + (Config.CHUNK_SIZE + 1000)); }, 60000, "upload completed");
                lock (snaps)
                {
                    Assert.Contains(snaps, s => s.StartsWith("hashing|"));
                    Assert.Contains("uploading|" + Config.CHUNK_SIZE, snaps); // bytes já no servidor contados
                }
                lock (Server.Sync) Assert.Equal(docs + 1, Server.Documents.Count);
                var f = Stored(name);
                Assert.Equal(rec.id, f.id);
                Assert.Equal("success", f.status);
                Assert.Equal(File.ReadAllBytes(path), Joined(f));

                // Nome acima de 255 caracteres: recusado antes de ler o arquivo
                await FileUploaderService.UploadSingleFileAsync("/tmp/" + new string('n', 256) + ".bin", 1, grupo.BotToken, "group_1", grupo.TelegramChatId);
                Assert.Equal("error", TransferManager.Instance.CurrentUpload.Status);
                Assert.Contains(Resources.Msg_maximum_255_characters, TransferManager.Instance.CurrentUpload.Message);
                Assert.Contains(Resources.Msg_filename_exceeds_255_character_limit, Views.WaitScript(wv, "window.driveInstance.alert("));
            }
            finally
            {
                TransferManager.Instance.OnProgressChanged -= h;
                Ui.Run(() => drive.Close());
            }
        }

        [Fact]
        public async Task FolderUploadStopsOnEachQuotaResumesAfterRestartAndLandsInTheSameTree()
        {
            await DriveServer.SignIn();
            string root = Path.Combine(Dialogs.TempDir(), "up_" + Guid.NewGuid().ToString("N").Substring(0, 6));
            Directory.CreateDirectory(Path.Combine(root, "sub"));
            string a = Dialogs.NewFile(root, "a.txt", 3000, 3), b = Dialogs.NewFile(Path.Combine(root, "sub"), "b.txt", 5000, 4);
            var plan = Server.Accounts.First(x => x.email == DriveServer.Email).plan;
            var original = JsonConvert.SerializeObject(plan);
            string msg = JsonConvert.SerializeObject(new { action = "uploadFolder", groupId = 1, path = root });
            Func<int> usados = () => { lock (Server.Sync) return Server.Files.Count(f => f.deleted_at == null); };
            Action restaurar = () => { lock (Server.Sync) JsonConvert.PopulateObject(original, plan); };

            var (drive, wv) = Dialogs.Drive();
            try
            {
                // Sem espaço
                lock (Server.Sync) plan.storage_limit_bytes = Server.Files.Where(f => f.deleted_at == null).Sum(f => f.file_size);
                Views.Deliver(wv, msg);
                Assert.Contains(root, Dialogs.Close(DialogResult.Yes));
                Assert.Equal(Resources.Msg_Your_account_is_out_of_storage_space, Dialogs.Close(DialogResult.OK));
                lock (Server.Sync) Assert.DoesNotContain(Server.Folders, f => f.name == Path.GetFileName(root));

                // Limite de arquivos: o trabalho pendente é oferecido ("Retomar") e para outra vez
                restaurar();
                lock (Server.Sync) plan.file_limit_count = usados() + 1;
                Views.Deliver(wv, msg);
                Assert.Equal(Resources.Msg_There_is_a_pending_folder_upload_Do_you_want_to_continue, Dialogs.Close(DialogResult.Yes));
                Assert.StartsWith(Resources.Msg_Your_account_has_reached_its_file_limit, Dialogs.Close(DialogResult.OK));

                // Tamanho máximo por arquivo, depois de reabrir a janela (estado lido do disco)
                restaurar();
                lock (Server.Sync) plan.max_single_size_bytes = 4000;
                Ui.Run(() => drive.Close());
                (drive, wv) = Dialogs.Drive();
                Assert.Equal(Resources.Msg_There_is_a_pending_folder_upload_Do_you_want_to_continue, Dialogs.Close(DialogResult.Yes));
                Assert.Contains(Resources.Msg_The_maximum_allowed_file_size_is, Dialogs.Close(DialogResult.OK));
                lock (Server.Sync) Assert.DoesNotContain(Server.Folders, f => f.name == Path.GetFileName(root));

                // Retoma e termina
                restaurar();
                Views.Deliver(wv, msg);
                Assert.Equal(Resources.Msg_There_is_a_pending_folder_upload_Do_you_want_to_continue, Dialogs.Close(DialogResult.Yes));
                Ui.WaitUntil(() => !new FolderUploadManager().HasPendingJob(), 60000, "folder job finished");

                lock (Server.Sync)
                {
                    var top = Server.Folders.Single(f => f.name == Path.GetFileName(root));
                    var sub = Server.Folders.Single(f => f.name == "sub" && f.parent_id == top.id);
                    Assert.Equal("group_1", top.parent_folder_id);
                    var fa = Server.Files.Single(f => f.folder_id == top.id);
                    var fb = Server.Files.Single(f => f.folder_id == sub.id);
                    Assert.Equal(new[] { "a.txt", "success" }, new[] { fa.name, fa.status });
                    Assert.Equal(new[] { "b.txt", "success" }, new[] { fb.name, fb.status });
                    Assert.Equal(File.ReadAllBytes(a), Joined(fa));
                    Assert.Equal(File.ReadAllBytes(b), Joined(fb));
                }

                // Mais de 14 níveis: recusado no mapeamento, com o aviso na página
                string raiz = Dialogs.TempDir();
                Directory.CreateDirectory(Path.Combine(new[] { raiz }.Concat(Enumerable.Range(0, 15).Select(i => "n" + i)).ToArray()));
                Views.Deliver(wv, JsonConvert.SerializeObject(new { action = "uploadFolder", groupId = 1, path = raiz }));
                Dialogs.Close(DialogResult.Yes);
                Ui.WaitUntil(() => wv.CoreWebView2.ScriptsRun.Any(s => s.StartsWith("window.driveInstance.alert(") && s.Contains(Resources.Msg_folder_Maximum_14_levels)), 10000, "alert");
                Assert.False(new FolderUploadManager().HasPendingJob());
            }
            finally
            {
                restaurar();
                Ui.Run(() => drive.Close());
            }
        }

        [Fact]
        public async Task FolderUploadWithARefusedFolderAndFileKeepsTheJobAndSendsNothingOutsideTheTree()
        {
            await DriveServer.SignIn();
            string root = Path.Combine(Dialogs.TempDir(), "falha_" + Guid.NewGuid().ToString("N").Substring(0, 6));
            string dentro = "f_" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".txt";
            Directory.CreateDirectory(Path.Combine(root, "d\\e"));           // nomes que o servidor recusa
            Dialogs.NewFile(root, "a.txt", 3000, 5);
            Dialogs.NewFile(root, "b\\c.txt", 2000, 6);
            Dialogs.NewFile(Path.Combine(root, "d\\e"), dentro, 1000, 7);

            var (drive, wv) = Dialogs.Drive();
            try
            {
                Views.Deliver(wv, JsonConvert.SerializeObject(new { action = "uploadFolder", groupId = 1, path = root }));
                Dialogs.Close(DialogResult.Yes);
                Views.WaitScript(wv, "window.driveInstance.reload()", timeoutMs: 60000);
                lock (Server.Sync)
                {
                    var top = Server.Folders.Single(f => f.name == Path.GetFileName(root));
                    Assert.Equal("a.txt", Server.Files.Single(f => f.folder_id == top.id).name);
                    Assert.DoesNotContain(Server.Folders, f => f.name == "d\\e");
                    Assert.DoesNotContain(Server.Files, f => f.name == dentro); // nem na raiz do grupo
                }
                Assert.True(new FolderUploadManager().HasPendingJob()); // o que falhou fica para a retomada
            }
            finally
            {
                new FolderUploadManager().CancelCurrentJob();
                Ui.Run(() => drive.Close());
            }
        }

        [Fact]
        public async Task RateLimiterWaitsUntilTheOldestSendLeavesTheMinute()
        {
            var limiter = new RateLimiter(2);
            string chat = "rl-" + Guid.NewGuid();
            var sw = Stopwatch.StartNew();
            await limiter.WaitToProceed(chat);
            await limiter.WaitToProceed(chat);
            Assert.True(sw.ElapsedMilliseconds < 1000);

            var history = (ConcurrentDictionary<string, List<DateTime>>)typeof(RateLimiter).GetField("_history", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            history[chat][0] = DateTime.UtcNow.AddSeconds(-58); // o envio mais antigo foi há 58 s
            sw.Restart();
            await limiter.WaitToProceed(chat);
            Assert.InRange(sw.ElapsedMilliseconds, 2000, 6000);
        }
    }
}
