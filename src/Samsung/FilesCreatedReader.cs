using System.IO;

namespace MelteTec.Samsung
{
    public static class FilesCreatedReader
    {
        /// <summary>Resposta da API de firmware guardada em cache (texto); vazio quando não existe.</summary>
        public static string ReadFile(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }
    }
}
