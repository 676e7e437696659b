using MelteTec.Properties;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace MelteTec
{
    public class AppSettingsBackup
    {
        public string SaveFolder { get; set; }
        public string TemporaryFolder { get; set; }
        public int NofThread { get; set; }
        public string DownloadList { get; set; }
        public string UserAgent { get; set; }
        public bool BrowserOpenInNewWindow { get; set; }
        public double BrowserZoom { get; set; }
        public bool BrowserMobileMode { get; set; }
        public bool BrowserBlockAds { get; set; }
        public string AppLanguage { get; set; }
    }

    public static class BackupManager
    {
        // Salva na AppData/Extra/Backups
        static string BackupFolder = Path.Combine(Config.extraPathEnd, "Backups");

        /// <summary>
        /// Realiza o backup usando Newtonsoft.Json
        /// </summary>
        public static void CriarBackup()
        {
            try
            {
                if (!Directory.Exists(BackupFolder)) Directory.CreateDirectory(BackupFolder);

                // Usa sua classe AppSettingsBackup
                var settings = Settings.Default;
                var dados = new AppSettingsBackup
                {
                    SaveFolder = settings.SaveFolder,
                    TemporaryFolder = settings.TemporaryFolder,
                    NofThread = settings.NofThread,
                    DownloadList = settings.DownloadList,
                    UserAgent = settings.UserAgent,
                    BrowserOpenInNewWindow = settings.BrowserOpenInNewWindow,
                    BrowserZoom = settings.BrowserZoom,
                    BrowserMobileMode = settings.BrowserMobileMode,
                    BrowserBlockAds = settings.BrowserBlockAds,
                    AppLanguage = settings.AppLanguage
                };

                string jsonDados = JsonConvert.SerializeObject(dados, Formatting.Indented);

                // Cálculo de Hash (MD5)
                string hash = CalcularMD5(jsonDados);

                // Verifica duplicidade comparando o Hash no nome do arquivo do último backup
                var ultimoArquivo = new DirectoryInfo(BackupFolder)
                                    .GetFiles("*.json")
                                    .OrderByDescending(f => f.LastWriteTime)
                                    .FirstOrDefault();

                if (ultimoArquivo != null && ultimoArquivo.Name.Contains(hash)) return;

                string timestamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                string nomeArquivo = $"backup_{hash}_{timestamp}.json";
                File.WriteAllText(Path.Combine(BackupFolder, nomeArquivo), jsonDados);

                LimparBackupsAntigos();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ex);
            }
        }

        public static bool RestaurarBackup()
        {
            try
            {

                if (!Directory.Exists(BackupFolder)) return false;
                var ultimoArquivo = new DirectoryInfo(BackupFolder)
                                    .GetFiles("*.json")
                                    .OrderByDescending(f => f.LastWriteTime)
                                    .FirstOrDefault();
                if (ultimoArquivo == null) return false;



                string json = File.ReadAllText(ultimoArquivo.FullName);
                var dados = JsonConvert.DeserializeObject<AppSettingsBackup>(json); // Usa sua classe AppSettingsBackup
                if (dados != null)
                {
                    var settings = Settings.Default;
                    settings.SaveFolder = dados.SaveFolder;
                    settings.TemporaryFolder = dados.TemporaryFolder;
                    settings.NofThread = dados.NofThread;
                    settings.DownloadList = dados.DownloadList;
                    settings.UserAgent = dados.UserAgent;
                    settings.BrowserOpenInNewWindow = dados.BrowserOpenInNewWindow;
                    settings.BrowserZoom = dados.BrowserZoom;
                    settings.BrowserMobileMode = dados.BrowserMobileMode;
                    settings.BrowserBlockAds = dados.BrowserBlockAds;
                    settings.AppLanguage = dados.AppLanguage;


                    settings.Save();
                    return true;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ex);
            }
            return false;
        }


        // Auxiliar: MD5
        private static string CalcularMD5(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++) sb.Append(hashBytes[i].ToString("X2"));
                return sb.ToString();
            }
        }

        private static void LimparBackupsAntigos()
        {
            try
            {
                var arquivos = new DirectoryInfo(BackupFolder).GetFiles("*.json")
                               .OrderByDescending(f => f.LastWriteTime).ToList();
                if (arquivos.Count > 5)
                {
                    for (int i = 5; i < arquivos.Count; i++) arquivos[i].Delete();
                }
            }
            catch { }
        }
    }
}
