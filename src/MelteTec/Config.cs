using System;
using System.Globalization;
using System.IO;
using System.Management;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MelteTec.Properties;

namespace MelteTec
{
    public class Config
    {
        public static readonly string domain = "cloud-drive.example";
        // Endereços vêm das Settings (padrão: https://cloud-drive.example, cdn.cloud-drive.example, api.telegram.org)
        public static string urlMain => Settings.Default.ServerUrl;

        public static string cdnUrl => Settings.Default.CdnUrl + "/s";
        public static string cdnUrlPublic => Settings.Default.CdnUrl;
        public static string API_URL => urlMain + "/api/v1/drive";
        public static string API_URL_NAV => urlMain + "/app/desktop/v2.0/drive";
        public static string TelegramApiUrl => Settings.Default.TelegramApiUrl;
        public static string InternetCheckUrl => Settings.Default.InternetCheckUrl;

        public static readonly string SERVICE_NAME = "TelegramDrive";
        public static readonly string homePageBrowser = "/app/desktop/v1.1/browser/home";
        public static readonly string SoftwareName = "ZalriTia Desktop Tools";
        public static readonly string VersionSoftware = "2.0.3";
        public static readonly string SoftwareTitle = SoftwareName + " " + VersionSoftware;

        public static string Language = InputLanguage.CurrentInputLanguage.Culture.Name;
        /// <summary>
        /// "pt-BR"
        /// </summary>
        public static string langBR = "pt-BR";
        public string osBits = Environment.Is64BitOperatingSystem ? "Win64; x64" : "Win32; x86";
        public string osVersion = Environment.OSVersion.VersionString.Replace("Microsoft ", "");
        public static string mainPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + SoftwareName;
        public static readonly string extraPath = mainPath + @"\Extra";
        public static readonly string extraPathEnd = mainPath + @"\Extra\";
        public static readonly string samsungPath = extraPathEnd + "Samsung";

        public static readonly int CHUNK_SIZE = 19922944;//19MB
        public static readonly long LIMITE_THROTTLING = 3145728;

        //FileManager
        public static bool OpenApplicationAutomatically = false;

        //Browser
        public static readonly string urlYoutube = "https://www.clipto.com/pt/media-downloader/youtube-downloader";
        #region USER AGENT





        private static string _userAgent;
        private static string _userAgentZalriTia;
        #endregion


        #region COMPONENTES EXTERNOS (VLC)

        // Caminho da pasta de componentes
        public static string ComponentsPath
        {
            get
            {
                string path = Path.Combine(extraPath.Replace('\\', Path.DirectorySeparatorChar), "Components"); // pasta real também fora do Windows (executáveis)
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                return path;
            }
        }


        // Caminho específico do VLC
        public static string LibVlcPath
        {
            get
            {
                string path = Path.Combine(ComponentsPath, "libvlc");
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                return path;
            }
        }

        // Retorna URL correta baseada na arquitetura
        public static string GetLibVlcDownloadUrl()
        {
            if (Environment.Is64BitProcess) return cdnUrl + "/libvlc_x64.zip";
            return cdnUrl + "/libvlc_x86.zip";
        }

        public static string GetLibVlcNameZip()
        {
            if (Environment.Is64BitProcess) return "libvlc_x64.zip";
            return "libvlc_x86.zip";
        }


        #endregion


        public static string GetLangLoad()
        {
            try
            {
                string savedLang = Settings.Default.AppLanguage;

                if (!string.IsNullOrEmpty(savedLang))
                {
                    var culture = new CultureInfo(savedLang);
                    Thread.CurrentThread.CurrentUICulture = culture;
                    Thread.CurrentThread.CurrentCulture = culture;

                    return savedLang;
                }
            }
            catch { }
            return langBR;
        }

        public static string UserAgent
        {
            get
            {
                // Se ainda não foi calculado, constrói a string
                if (string.IsNullOrEmpty(_userAgent))
                {
                    string arch = Environment.Is64BitOperatingSystem ? "Win64; x64" : "Win32; x86";
                    string os = "Windows NT 10.0";
                    _userAgent = "Mozilla/5.0 (" + os + "; " + arch + ") AppleWebKit/537.36 (KHTML, like Gecko) Chrome/144.0.0.0 Safari/537.36";
                }
                return _userAgent;
            }
        }

        public static string UserAgentZalriTia
        {
            get
            {
                // Se ainda não foi calculado, constrói a string
                if (string.IsNullOrEmpty(_userAgentZalriTia))
                {
                    string arch = Environment.Is64BitOperatingSystem ? "Win64; x64" : "Win32; x86";
                    string os = Environment.OSVersion.VersionString.Replace("Microsoft ", "");
                    _userAgentZalriTia = "Mozilla/5.0 (" + os + "; " + arch + "; rv:" + VersionSoftware + ") AppleWebKit/537.36 (KHTML, like Gecko) " + SoftwareName + "/" + VersionSoftware;
                }
                return _userAgentZalriTia;
            }
        }




        public static string AppKey
        {
            get
            {
                try
                {
                    return _encodedKey;
                }
                catch
                {
                    return "";
                }
            }
        }

        public static string _encodedKey
        {
            get
            {
                byte[] s1 = System.Text.Encoding.UTF8.GetBytes("APP_KEY_PART_1");
                byte[] s2 = System.Text.Encoding.UTF8.GetBytes("APP_KEY_PART_2");
                byte[] s3 = System.Text.Encoding.UTF8.GetBytes("APP_KEY_PART_3");
                byte[] fullBytes = new byte[s1.Length + s2.Length + s3.Length];
                System.Buffer.BlockCopy(s1, 0, fullBytes, 0, s1.Length);
                System.Buffer.BlockCopy(s2, 0, fullBytes, s1.Length, s2.Length);
                System.Buffer.BlockCopy(s3, 0, fullBytes, s1.Length + s2.Length, s3.Length);

                return System.Text.Encoding.UTF8.GetString(fullBytes);
            }
        }


    }
}
