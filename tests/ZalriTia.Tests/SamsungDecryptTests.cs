using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using MelteTec;
using MelteTec.Properties;
using StandIn;
using Xunit;
using ZalritiaMultiThreadDownload;

namespace ZalriTia.Tests
{
    public class SamsungDecryptTests
    {
        // Sobe o stand-in (e aponta as Settings para ele) antes de qualquer janela falar com o servidor
        public SamsungDecryptTests() => Assert.NotNull(DriveServer.Server);

        // Firmware feito pelo teste: dados aleatórios cifrados (AES-ECB, chave = MD5 da logic), bloco final incompleto copiado
        static byte[] Encrypt(byte[] data, string logic)
        {
            var output = (byte[])data.Clone();
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB; aes.Padding = PaddingMode.None;
                var enc = aes.CreateEncryptor(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(logic)), null);
                int whole = data.Length - data.Length % 16;
                enc.TransformBlock(data, 0, whole, output, 0);
            }
            return output;
        }

        static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }

        /// <summary>Um firmware novo: os dados, o .enc4 no caminho e (register) a sua entrada no stand-in.</summary>
        static byte[] MakeFirmware(string path, string key, bool register, bool wrongCrc = false)
        {
            var data = new byte[200_007];
            new Random().NextBytes(data);
            var enc = Encrypt(data, "logic-" + key);
            File.WriteAllBytes(path, enc);
            if (register)
                lock (DriveServer.Server.Sync)
                    DriveServer.Server.Firmware[key] = new Firmware { logic = "logic-" + key, crc32 = (Crc32(enc) + (wrongCrc ? 1u : 0u)).ToString(), crypto_type = "hex" };
            return data;
        }

        static T Ctl<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];

        /// <summary>Espera o FrmMessageBox, devolve legenda + texto e o fecha com OK.</summary>
        static string CloseMessage()
        {
            string seen = null;
            Ui.WaitUntil(() =>
            {
                var box = Application.OpenForms.OfType<FrmMessageBox>().FirstOrDefault();
                if (box == null) return false;
                seen = box.Text + "|" + string.Join("|", Descend(box).OfType<Label>().Select(l => l.Text));
                box.DialogResult = DialogResult.OK;
                return true;
            }, what: "FrmMessageBox");
            Ui.WaitUntil(() => !Application.OpenForms.OfType<FrmMessageBox>().Any(), what: "FrmMessageBox closed");
            return seen;
        }

        /// <summary>
        /// O botão de abrir: o OpenFileDialog (no Mono, uma janela gerenciada) recebe o caminho digitado e "Abrir",
        /// como faria o usuário.
        /// </summary>
        static Task Pick(DecryptManualFormSam form, string path)
        {
            var click = Task.Run(() => Ui.Run(() => Ctl<Button>(form, "btnOpenFBD").PerformClick()));
            Ui.WaitUntil(() =>
            {
                var dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible);
                if (dlg == null) return false;
                var all = Descend(dlg).ToList();
                var name = all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox));
                name.Text = path;
                all.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
                return true;
            }, what: "file dialog");
            return click;
        }

        static System.Collections.Generic.IEnumerable<Control> Descend(Control c) =>
            c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Descend(x)));

        /// <summary>O diálogo de um download terminado (o arquivo já na pasta).</summary>
        static DownloadCompletedFormSam Finished(string path) =>
            new DownloadCompletedFormSam(new HttpMultiThreadDownloader(Config.cdnUrl + "/" + Path.GetFileName(path), path, 4));

        /// <summary>Um diálogo na fila atrás do que trabalha (um arquivo comum: só aparece).</summary>
        static DownloadCompletedFormSam Queued(string dir)
        {
            string other = Path.Combine(dir, "notes.txt");
            File.WriteAllText(other, "notas");
            var next = Ui.Run(() => Finished(other));
            DownloadCompletedFormSam.fileDecrypt.Add(next);
            return next;
        }

        static void Unqueue(DownloadCompletedFormSam next) => Ui.Run(() => { DownloadCompletedFormSam.fileDecrypt.Remove(next); next.Dispose(); });

        [Fact]
        public async Task DecryptsAPickedCopyWithTheServerKeyAndDeletesIt()
        {
            string dir = Dialogs.TempDir(), key = "SM-T" + Guid.NewGuid().ToString("N").Substring(0, 8) + "_fac.zip.enc4";
            string picked = Path.Combine(dir, key.Replace(".enc4", " (2).enc4"));
            var data = MakeFirmware(picked, key, register: true);
            var form = Ui.Run(() => { var f = new DecryptManualFormSam(); f.Show(); return f; });
            try
            {
                Assert.False(Ui.Run(() => Ctl<Button>(form, "btnDecrypt").Enabled));
                await Pick(form, picked);
                Assert.True(Ui.Run(() => Ctl<Button>(form, "btnDecrypt").Enabled && Ctl<CheckBox>(form, "checkBoxCrc32").Enabled));
                Assert.Equal("Sam Decrypt: " + key.Replace(".enc4", ""), Ui.Run(() => Ctl<Label>(form, "lblTitle").Text));

                Ui.Run(() => { form.cbDeleteFile.Checked = true; Ctl<Button>(form, "btnDecrypt").PerformClick(); });
                string output = Path.Combine(dir, key.Replace(".enc4", " (2)"));
                Ui.WaitUntil(() => !Ctl<Panel>(form, "pnlSamsung").Visible, 30000, "decrypt");
                Assert.Equal("Status: " + Resources.Label_DescriptografiaConcluido, Ui.Run(() => Ctl<Label>(form, "lblStatus").Text));
                Assert.Equal(Path.GetFileName(output), Ui.Run(() => Ctl<Label>(form, "lblTitle").Text));
                Assert.Equal(data, File.ReadAllBytes(output));
                Assert.False(File.Exists(picked));
                Assert.False(Ui.Run(() => Application.OpenForms.OfType<FrmMessageBox>().Any())); // CRC conferiu
            }
            finally { Ui.Run(() => form.Close()); Directory.Delete(dir, true); }
        }

        [Fact]
        public async Task ReportsACrcMismatchAndStillDecrypts()
        {
            string dir = Dialogs.TempDir(), key = "SM-C" + Guid.NewGuid().ToString("N").Substring(0, 8) + "_fac.zip.enc4";
            string picked = Path.Combine(dir, key);
            var data = MakeFirmware(picked, key, register: true, wrongCrc: true);
            var form = Ui.Run(() => { var f = new DecryptManualFormSam(); f.Show(); return f; });
            try
            {
                await Pick(form, picked);
                Ui.Run(() => { Ctl<CheckBox>(form, "checkBoxCrc32").Checked = true; form.cbDeleteFile.Checked = false; Ctl<Button>(form, "btnDecrypt").PerformClick(); });
                Assert.StartsWith("CRC32|", CloseMessage());
                Ui.WaitUntil(() => !Ctl<Panel>(form, "pnlSamsung").Visible, 30000, "decrypt");
                Assert.Equal(data, File.ReadAllBytes(picked.Replace(".enc4", "")));
                Assert.True(File.Exists(picked));
            }
            finally { Ui.Run(() => form.Close()); Directory.Delete(dir, true); }
        }

        [Fact]
        public async Task RefusesUnknownFirmwareUnreachableApiAndABrokenCachedAnswer()
        {
            string dir = Dialogs.TempDir(), key = "SM-U" + Guid.NewGuid().ToString("N").Substring(0, 8) + "_fac.zip.enc4";
            string picked = Path.Combine(dir, key), url = Settings.Default.ServerUrl, cache = Config.samsungPath + "\\" + key + ".dll";
            MakeFirmware(picked, key, register: false);
            // Cada recusa numa janela nova: o painel do seletor some depois de 404 e ErroXT001X2
            async Task Refused(string expected)
            {
                var form = Ui.Run(() => { var f = new DecryptManualFormSam(); f.Show(); return f; });
                try
                {
                    var pick = Pick(form, picked);
                    Assert.Contains(expected, CloseMessage());
                    await pick;
                    Assert.False(Ui.Run(() => Ctl<Button>(form, "btnDecrypt").Enabled));
                }
                finally { Ui.Run(() => form.Close()); }
            }
            try
            {
                await Refused(Resources.Msg_Failed_to_authorize_Samsung + " (404)");
                Settings.Default.ServerUrl = "http://127.0.0.1:1";
                await Refused(Resources.Msg_Failed_to_read_response_from_Samsung_API + " (ErroXT001X2)");
                Settings.Default.ServerUrl = url;
                File.WriteAllText(cache, "{\"status\":\"200\",\"logic\":"); // resposta guardada, cortada
                await Refused(Resources.ErroLerApi);
            }
            finally { Settings.Default.ServerUrl = url; File.Delete(cache); Directory.Delete(dir, true); }
        }

        [Fact]
        public async Task DecryptsAFinishedDownloadAutomatically()
        {
            string dir = Dialogs.TempDir(), key = "SM-D" + Guid.NewGuid().ToString("N").Substring(0, 8) + "_fac.zip.enc4";
            string onCdn = Path.Combine(DriveServer.Server.CdnFolder, key);
            var data = MakeFirmware(onCdn, key, register: true);
            File.WriteAllText(Path.Combine(dir, key.Replace(".enc4", "")), "já existe");
            var sam = Form1.settingsMain[0].Samsungs[0];
            sam.Decrypt = sam.Crc32 = sam.Delete = true;
            DownloadCompletedFormSam form = null;
            try
            {
                var d = new HttpMultiThreadDownloader(Config.cdnUrl + "/" + key, dir, 4);
                await d.StartAsync();
                Assert.Equal(Path.Combine(dir, key), d.FilePath);

                // O Load do formulário já inicia o trabalho que chama Invoke: sob Mono, a janela criada antes (Handle) evita que o
                // Invoke dessa thread rode fora da thread da UI enquanto o Show ainda cria a janela
                form = Ui.Run(() => { var f = new DownloadCompletedFormSam(d); _ = f.Handle; f.Show(); return f; });
                string output = Path.Combine(dir, key.Replace(".zip.enc4", " (1).zip"));
                Ui.WaitUntil(() => Ctl<TextBox>(form, "txtPath").Text == output, 30000, "decrypt");
                Assert.Equal(data, File.ReadAllBytes(output));
                Assert.False(File.Exists(d.FilePath));
                Assert.Equal(Path.GetFileName(output), Ui.Run(() => Ctl<Label>(form, "lblTitle").Text));
                Assert.False(DownloadCompletedFormSam.processDecrypt);

                Ui.Run(() => Ctl<Button>(form, "btnHash").PerformClick());
                Ui.Run(() => Application.OpenForms.OfType<FrmHashTool>().Single().Close());
            }
            finally { sam.Delete = false; Ui.Run(() => form?.Close()); File.Delete(onCdn); Directory.Delete(dir, true); }
        }

        [Fact]
        public void AFinishedDownloadTheServerRefusesLetsTheQueueGoOn()
        {
            string dir = Dialogs.TempDir(), key = "SM-Q" + Guid.NewGuid().ToString("N").Substring(0, 8) + "_fac.zip.enc4";
            string path = Path.Combine(dir, key), url = Settings.Default.ServerUrl, cache = Config.samsungPath + "\\" + key + ".dll";
            MakeFirmware(path, key, register: false);
            Form1.settingsMain[0].Samsungs[0].Decrypt = true;
            void Refused(string expected)
            {
                var next = Queued(dir);
                DownloadCompletedFormSam form = null;
                try
                {
                    // A recusa é uma caixa modal dentro do Load: o Show é postado
                    Ui.Post(() => { form = Finished(path); _ = form.Handle; form.Show(); });
                    Assert.Contains(expected, CloseMessage());
                    Ui.WaitUntil(() => next.Visible, what: "queued dialog");
                }
                finally { Ui.Run(() => form?.Close()); Unqueue(next); }
            }
            try
            {
                Refused(Resources.Msg_Failed_to_authorize_Samsung + " (404)");
                Settings.Default.ServerUrl = "http://127.0.0.1:1";
                Refused(Resources.Msg_Failed_to_read_response_from_Samsung_API + " (ErroXT001X2)");
                Settings.Default.ServerUrl = url;
                File.WriteAllText(cache, "{\"status\":\"200\",\"logic\":"); // resposta guardada, cortada
                Refused(Resources.ErroLerApi);
            }
            finally { Settings.Default.ServerUrl = url; File.Delete(cache); Directory.Delete(dir, true); }
        }

        [Fact]
        public void DecliningAfterACrcMismatchClosesTheDialogAndTheQueueGoesOn()
        {
            string dir = Dialogs.TempDir(), key = "SM-N" + Guid.NewGuid().ToString("N").Substring(0, 8) + "_fac.zip.enc4";
            string path = Path.Combine(dir, key);
            MakeFirmware(path, key, register: true, wrongCrc: true);
            var sam = Form1.settingsMain[0].Samsungs[0];
            sam.Decrypt = sam.Crc32 = true;
            var next = Queued(dir);
            var form = Ui.Run(() => { var f = Finished(path); _ = f.Handle; f.Show(); return f; });
            try
            {
                Assert.StartsWith(Resources.Confirmation + "|", CloseMessage()); // OK, não "Sim": não continua
                Ui.WaitUntil(() => next.Visible, what: "queued dialog");
                Assert.True(Ui.Run(() => form.IsDisposed));
                Assert.False(File.Exists(path.Replace(".enc4", "")));
            }
            finally { Ui.Run(() => form.Close()); Unqueue(next); Directory.Delete(dir, true); }
        }

        [Fact]
        public void ClosingTheDialogWhileItDecryptsLetsTheQueueGoOn()
        {
            string dir = Dialogs.TempDir(), key = "SM-X" + Guid.NewGuid().ToString("N").Substring(0, 8) + "_fac.zip.enc4";
            string path = Path.Combine(dir, key);
            MakeFirmware(path, key, register: true);
            var sam = Form1.settingsMain[0].Samsungs[0];
            sam.Decrypt = true;
            sam.Crc32 = false;
            var next = Queued(dir);
            var form = Ui.Run(() => { var f = Finished(path); _ = f.Handle; f.Show(); return f; });
            try
            {
                Ui.WaitUntil(() => Ctl<Label>(form, "lblProgress").Visible, what: "decrypt started");
                Ui.Run(() => form.Close());
                Ui.WaitUntil(() => next.Visible, what: "queued dialog");
            }
            finally { Unqueue(next); Directory.Delete(dir, true); }
        }
    }
}
