namespace MelteTec.Services
{
    // Hashes do arquivo inteiro (hex minúsculo), calculados numa só leitura antes do upload
    public class FileHashes
    {
        public string SHA256 { get; set; }
        public string MD5 { get; set; }
    }
}
