using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using MelteTec.Properties; // Necessário para acessar suas configurações

namespace MelteTec
{
    public static class AdBlocker
    {
        private static HashSet<string> _blocklist;
        private static bool _isLoaded = false;

        // Caminho onde salvaremos a lista (dentro da pasta do seu app)
        private static readonly string _listPath = Config.extraPathEnd + "easylist.txt";

        /// <summary>
        /// Baixa a lista EasyList se necessário (mais de 7 dias) e processa os domínios.
        /// </summary>
        public static async Task InitializeAsync()
        {
            if (_isLoaded) return;

            // 1. Verifica se precisa baixar/atualizar (7 dias = 1 semana)
            if (!File.Exists(_listPath) || File.GetLastWriteTime(_listPath) < DateTime.Now.AddDays(-7))
            {
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        // URL oficial da EasyList
                        string content = await client.GetStringAsync("https://easylist.to/easylist/easylist.txt");
                        File.WriteAllText(_listPath, content);
                    }
                }
                catch (Exception ex)
                {
                    // Se falhar o download (sem internet), tenta usar a versão antiga se existir
                    Console.WriteLine("Erro ao baixar EasyList: " + ex.Message);
                    if (!File.Exists(_listPath))
                    {
                        _isLoaded = true; // Desiste do adblock se não tiver rede nem arquivo
                        return;
                    }
                }
            }

            // 2. Carrega o arquivo para a memória
            LoadList();
        }

        private static void LoadList()
        {
            _blocklist = new HashSet<string>();
            string[] lines = File.ReadAllLines(_listPath);

            foreach (string line in lines)
            {
                // Ignora comentários (!) e filtros de elementos (##)
                // Foca apenas em bloqueios simples de domínio (||dominio.com^)
                if (line.StartsWith("||") && line.EndsWith("^"))
                {
                    // Remove os caracteres | e ^ para pegar só o domínio
                    string domain = line.Substring(2, line.Length - 3);
                    _blocklist.Add(domain);
                }
            }

            _isLoaded = true;
            Console.WriteLine($"EasyList carregada com {_blocklist.Count} domínios.");
        }

        /// <summary>
        /// Verifica se uma URL deve ser bloqueada.
        /// </summary>
        public static bool ShouldBlock(string url)
        {
            if (!_isLoaded || _blocklist == null || !Settings.Default.BrowserBlockAds)
                return false;

            try
            {
                Uri uri = new Uri(url);
                string host = uri.Host;

                // Verifica o domínio exato (ex: doubleclick.net)
                if (_blocklist.Contains(host)) return true;

                // Verifica cada domínio pai (ex: "a.adserver.google.com" -> "adserver.google.com" -> "google.com")
                for (int dotIndex = host.IndexOf('.'); dotIndex > -1; dotIndex = host.IndexOf('.', dotIndex + 1))
                {
                    string parentDomain = host.Substring(dotIndex + 1);
                    if (_blocklist.Contains(parentDomain)) return true;
                }
            }
            catch { /* URL inválida */ }

            return false;
        }
    }
}
