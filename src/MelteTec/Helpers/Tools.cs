using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using MelteTec.Properties;
using ZalritiaMultiThreadDownload.AssociatedIcons;

namespace MelteTec
{
    public static class Tools
    {
        static readonly string[] SizeSuffixes = { "bytes", "KB", "MB", "GB", "TB", "PB" };

        // Endereço do servidor (firmware API etc.)
        public static string WebHost => Config.urlMain;

        public static string SizeSuffix(long value, int decimalPlaces = 1)
        {
            if (value < 0) return "-" + SizeSuffix(-value, decimalPlaces);
            if (value == 0) return string.Format("{0:n" + decimalPlaces + "} bytes", 0);

            int mag = (int)Math.Log(value, 1024);
            decimal adjustedSize = (decimal)value / (1L << (mag * 10));
            if (Math.Round(adjustedSize, decimalPlaces) >= 1000)
            {
                mag += 1;
                adjustedSize /= 1024;
            }
            return string.Format("{0:n" + decimalPlaces + "} {1}", adjustedSize, SizeSuffixes[mag]);
        }

        /// <summary>
        /// POST application/x-www-form-urlencoded; devolve o corpo. Falha de rede => "ErroXT001X2".
        /// </summary>
        public static string post(string url, string formBody)
        {
            try
            {
                using (var client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    client.Headers[HttpRequestHeader.UserAgent] = Config.UserAgentZalriTia;
                    client.Headers.Add("X-App-Key", Config.AppKey);
                    return client.UploadString(url, "POST", formBody);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ex);
                return "ErroXT001X2";
            }
        }

        /// <summary>
        /// Caixa de mensagem para um código de erro (API Samsung etc.)
        /// </summary>
        public static void message(IWin32Window owner, string code, string text)
        {
            switch (code)
            {
                case "ErroXT001X2":
                    MsgBox.Show(owner, Resources.Msg_Failed_to_read_response_from_Samsung_API + " (" + code + ")", Resources.Erro, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case "404":
                    MsgBox.Show(owner, Resources.Msg_Failed_to_authorize_Samsung + " (" + code + ")", Resources.Erro, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                default:
                    MsgBox.Show(owner, text, code, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }
        }

        public static Bitmap IconToBitmapSeguro(Icon icon)
        {
            if (icon == null) return null;
            try { return icon.ToBitmap(); }
            catch
            {
                var bmp = new Bitmap(icon.Width, icon.Height, PixelFormat.Format32bppArgb);
                using (var g = Graphics.FromImage(bmp)) g.DrawIcon(icon, 0, 0);
                return bmp;
            }
        }

        /// <summary>
        /// Ícone associado ao arquivo em PNG (null quando não há)
        /// </summary>
        public static byte[] GetFileIconBytes(string path)
        {
            try
            {
                using (var icon = IconReader.GetFileIcon(path, IconReader.IconSize.Large, false))
                using (var bmp = IconToBitmapSeguro(icon))
                using (var ms = new MemoryStream())
                {
                    if (bmp == null) return null;
                    bmp.Save(ms, ImageFormat.Png);
                    return ms.ToArray();
                }
            }
            catch { return null; }
        }

        public static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// LibVLC: no Windows em Config.LibVlcPath (instala do CDN); no Linux a libvlc do sistema.
        /// </summary>
        public static bool VerificarEInstalarLibVLC()
        {
            if (!IsWindows)
                return Directory.GetDirectories("/usr/lib").Concat(new[] { "/usr/lib" }).Any(d => File.Exists(Path.Combine(d, "libvlc.so.5")));

            if (File.Exists(Path.Combine(Config.LibVlcPath, "libvlc.dll"))) return true;
            if (!MsgBox.Ask(Resources.Msg_player_components_LibVLC ?? "")) return false;

            string zip = Path.Combine(Config.ComponentsPath, Config.GetLibVlcNameZip());
            using (var frm = new FrmInstalarEngine(Config.GetLibVlcDownloadUrl(), ""))
            {
                frm.ShowDialog();
                if (!frm.Sucesso) return false;
            }
            try
            {
                ZipFile.ExtractToDirectory(zip, Config.LibVlcPath);
                File.Delete(zip);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ex);
                MsgBox.Show(Resources.Msg_Error_installing_the_Player + ": " + ex.Message, Resources.Erro, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return File.Exists(Path.Combine(Config.LibVlcPath, "libvlc.dll"));
        }

        /// <summary>
        /// ffmpeg.exe em Config.ComponentsPath (instala do CDN)
        /// </summary>
        public static bool VerificarEInstalarFFmpeg()
        {
            string ffmpeg = Path.Combine(Config.ComponentsPath, "ffmpeg.exe");
            if (File.Exists(ffmpeg)) return true;
            if (!MsgBox.Ask(Resources.Msg_BaixandoMotorConversaoFFmpeg ?? "")) return false;

            using (var frm = new FrmInstalarEngine(Config.cdnUrl + "/ffmpeg.exe", ""))
            {
                frm.ShowDialog();
                if (!frm.Sucesso)
                {
                    MsgBox.Show(Resources.Msg_A_instalacao_falhou_ou_foi_cancelada, Resources.Erro, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return File.Exists(ffmpeg);
        }
    }
}
