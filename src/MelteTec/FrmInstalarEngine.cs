using System;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Windows.Forms;
using MelteTec.Properties;

namespace MelteTec
{
    /// <summary>
    /// Baixa um componente (motor, ffmpeg, libvlc) do CDN para Config.ComponentsPath, com progresso, e grava a versão.
    /// </summary>
    public class FrmInstalarEngine : Form
    {
        private readonly string _url;
        private readonly string _version;
        private readonly ProgressBar _progress;
        private readonly Label _lblStatus;

        public bool Sucesso { get; private set; }

        public FrmInstalarEngine(string url, string version)
        {
            _url = url;
            _version = version;

            try { Icon = Resources.logo_zalritia_16x16; } catch { }
            Text = Resources.Title_InstalandoRecurso ?? Config.SoftwareName;
            Size = new Size(420, 140);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = ColorTranslator.FromHtml("#181E36");
            ForeColor = Color.White;

            _lblStatus = new Label { Location = new Point(15, 15), Size = new Size(380, 20), Text = Resources.Label_InstalandoComponentes + "..." };
            _progress = new ProgressBar { Location = new Point(15, 45), Size = new Size(375, 22), Maximum = 100 };
            Controls.Add(_lblStatus);
            Controls.Add(_progress);

            Shown += async (s, e) => { await Instalar(); Close(); };
        }

        private async System.Threading.Tasks.Task Instalar()
        {
            string nome = Path.GetFileName(new Uri(_url).AbsolutePath);
            string destino = Path.Combine(Config.ComponentsPath, nome);
            string temp = destino + ".download";
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromMinutes(10) })
                {
                    client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", Config.UserAgentZalriTia);
                    client.DefaultRequestHeaders.Add("X-App-Key", Config.AppKey);
                    using (var response = await client.GetAsync(_url, HttpCompletionOption.ResponseHeadersRead))
                    {
                        response.EnsureSuccessStatusCode();
                        long total = response.Content.Headers.ContentLength ?? -1;
                        using (var input = await response.Content.ReadAsStreamAsync())
                        using (var output = File.Create(temp))
                        {
                            var buffer = new byte[81920];
                            long lidos = 0;
                            int n;
                            while ((n = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                await output.WriteAsync(buffer, 0, n);
                                lidos += n;
                                if (total > 0) _progress.Value = (int)(lidos * 100 / total);
                                _lblStatus.Text = $"{Resources.Label_Baixando} {nome}... {Tools.SizeSuffix(lidos)}";
                            }
                        }
                    }
                }
                if (File.Exists(destino)) File.Delete(destino);
                File.Move(temp, destino);
                if (!string.IsNullOrEmpty(_version))
                    File.WriteAllText(Path.ChangeExtension(destino, ".version"), _version);
                Sucesso = true;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ex);
                try { if (File.Exists(temp)) File.Delete(temp); } catch { }
                MsgBox.Show(this, Resources.Msg_ErroInstalação + ": " + ex.Message, Resources.Erro, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
