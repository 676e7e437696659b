using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace MelteTec
{
    public class SamsungSettings
    {
        public bool Decrypt { get; set; } = true;
        public bool Crc32 { get; set; } = true;
        public bool Delete { get; set; }
    }

    public class SettingsMain
    {
        public List<SamsungSettings> Samsungs { get; set; }
    }

    /// <summary>
    /// Configurações do gerenciador de downloads (settings.json em Config.extraPathEnd).
    /// </summary>
    public static class Form1
    {
        public static bool IsShuttingDown;
        public static List<SettingsMain> settingsMain = LoadSettings();

        private static List<SettingsMain> LoadSettings()
        {
            List<SettingsMain> list = null;
            try
            {
                string path = Config.extraPathEnd + "settings.json";
                if (File.Exists(path))
                    list = JsonConvert.DeserializeObject<List<SettingsMain>>(File.ReadAllText(path));
            }
            catch { } // arquivo inválido: usa os padrões
            if (list == null) list = new List<SettingsMain>();
            if (list.Count == 0) list.Add(new SettingsMain());
            if (list[0] == null) list[0] = new SettingsMain();
            if (list[0].Samsungs == null) list[0].Samsungs = new List<SamsungSettings>();
            if (list[0].Samsungs.Count == 0) list[0].Samsungs.Add(new SamsungSettings());
            if (list[0].Samsungs[0] == null) list[0].Samsungs[0] = new SamsungSettings();
            return list;
        }
    }
}
