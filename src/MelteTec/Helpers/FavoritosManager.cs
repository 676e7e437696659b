using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace MelteTec
{
    public class FavoritoItem
    {
        public string Nome { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// Favoritos do navegador, em JSON no Config.extraPathEnd
    /// </summary>
    public static class FavoritosManager
    {
        private static string Arquivo => Path.Combine(Config.extraPathEnd, "favoritos.json");

        public static List<FavoritoItem> Carregar()
        {
            try
            {
                if (File.Exists(Arquivo))
                    return JsonConvert.DeserializeObject<List<FavoritoItem>>(File.ReadAllText(Arquivo)) ?? new List<FavoritoItem>();
            }
            catch { }
            return new List<FavoritoItem>();
        }

        public static void Adicionar(string nome, string url)
        {
            var lista = Carregar();
            if (lista.Any(f => f.Url == url)) return;
            lista.Add(new FavoritoItem { Nome = string.IsNullOrWhiteSpace(nome) ? url : nome, Url = url });
            Salvar(lista);
        }

        public static void Remover(string url)
        {
            var lista = Carregar();
            lista.RemoveAll(f => f.Url == url);
            Salvar(lista);
        }

        private static void Salvar(List<FavoritoItem> lista)
        {
            Directory.CreateDirectory(Config.extraPathEnd);
            File.WriteAllText(Arquivo, JsonConvert.SerializeObject(lista, Formatting.Indented));
        }
    }
}
