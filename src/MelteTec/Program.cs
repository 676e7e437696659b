using System;
using System.Windows.Forms;
using MelteTec.Properties;
using MelteTec.SingleInstance;

namespace MelteTec
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            Config.GetLangLoad();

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
