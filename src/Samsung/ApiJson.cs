namespace MelteTec.Serialization
{
    /// <summary>
    /// Resposta da API de firmware (/firmware/api/decrypt): status ("404" quando desconhecido),
    /// logic (texto da chave), crc32 (decimal, do arquivo criptografado) e crypto_type.
    /// </summary>
    public class ApiJson
    {
        public string status { get; set; }
        public string logic { get; set; }
        public string crc32 { get; set; }
        public string crypto_type { get; set; }
    }
}
