using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MelteTec
{
    public static class CryptoHelper
    {
        public static string GenerateKey()
        {
            using (var aes = Aes.Create())
            {
                aes.GenerateKey();
                return Convert.ToBase64String(aes.Key);
            }
        }

        public static void EncryptToFile(string content, string filePath, string keyBase64)
        {
            byte[] key = Convert.FromBase64String(keyBase64);
            byte[] data = Encoding.UTF8.GetBytes(content);

            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.GenerateIV(); // Cria um IV aleatório para cada salvamento (mais seguro)

                using (FileStream fs = new FileStream(filePath, FileMode.Create))
                {
                    // Escreve o IV no início do arquivo (não é secreto, mas necessário para destravar)
                    fs.Write(aes.IV, 0, aes.IV.Length);

                    using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    using (CryptoStream cs = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                    {
                        cs.Write(data, 0, data.Length);
                    }
                }
            }
        }
    }
}
