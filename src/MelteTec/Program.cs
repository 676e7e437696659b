using System;
using System.Windows.Forms;
using MelteTec.Properties;
using MelteTec.SingleInstance;

namespace MelteTec
{
    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Config.GetLangLoad();

            System.IO.Directory.CreateDirectory(Config.extraPathEnd); // os arquivos do programa (estados, listas) contam com a pasta Extra

            // Endereços dos servidores para esta execução: --ServerUrl URL --CdnUrl URL --TelegramApiUrl URL --InternetCheckUrl URL
            for (int i = 0; i + 1 < args.Length; i += 2)
                if (args[i] == "--ServerUrl" || args[i] == "--CdnUrl" || args[i] == "--TelegramApiUrl" || args[i] == "--InternetCheckUrl")
                    Settings.Default[args[i].Substring(2)] = args[i + 1];

            // Configurações vazias (perdidas/corrompidas): restaura o último backup
            if (string.IsNullOrEmpty(Settings.Default.AppLanguage) && string.IsNullOrEmpty(Settings.Default.SaveFolder))
                BackupManager.RestaurarBackup();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ApplicationExit += (s, e) =>
            {
                Form1.IsShuttingDown = true;
                BackupManager.CriarBackup();
            };

            Application.Run(new App(new FormHome()));
        }
    }
}
