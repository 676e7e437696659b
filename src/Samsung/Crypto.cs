using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MelteTec.Samsung
{
    /// <summary>
    /// Firmware Samsung .enc4/.enc2: AES-128-ECB, chave = MD5 do texto da chave (logic).
    /// </summary>
    public static class Crypto
    {
        private static byte[] key;

        public static void SetDecryptKey(string logic, string _)
        {
            if (string.IsNullOrEmpty(logic)) { key = null; return; }
            using (var md5 = MD5.Create())
                key = md5.ComputeHash(Encoding.UTF8.GetBytes(logic));
        }

        /// <summary>Retorna 0 quando concluído; outro valor e error(código, mensagem) na falha.</summary>
        public static int Decrypt(string inFile, string outFile, Action<int> percent, Action<string, string> error)
        {
            if (key == null) { error?.Invoke("Decrypt", "Chave de descriptografia ausente"); return 1; }
            if (!File.Exists(inFile)) { error?.Invoke("Decrypt", "Arquivo não encontrado: " + inFile); return 2; }
            try
            {
                using (var aes = Aes.Create())
                {
                    aes.Mode = CipherMode.ECB;
                    aes.Padding = PaddingMode.None;
                    using (var dec = aes.CreateDecryptor(key, null))
                    using (var input = new FileStream(inFile, FileMode.Open, FileAccess.Read, FileShare.Read, 1 << 16))
                    using (var output = new FileStream(outFile, FileMode.Create, FileAccess.Write, FileShare.None, 1 << 16))
                    {
                        long total = input.Length, done = 0;
                        var buffer = new byte[1 << 20];
                        var plain = new byte[buffer.Length];
                        int last = -1, read;
                        while ((read = ReadFull(input, buffer)) > 0)
                        {
                            int whole = read - (read % 16);
                            if (whole > 0)
                            {
                                dec.TransformBlock(buffer, 0, whole, plain, 0);
                                output.Write(plain, 0, whole);
                            }
                            // Bloco final incompleto: copiado como está
                            if (whole < read) output.Write(buffer, whole, read - whole);
                            done += read;
                            int p = (int)(done * 100 / total);
                            if (p != last) { last = p; percent?.Invoke(p); }
                        }
                        if (total == 0) percent?.Invoke(100);
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                try { File.Delete(outFile); } catch { }
                error?.Invoke("Decrypt", ex.Message);
                return 3;
            }
        }

        private static int ReadFull(Stream s, byte[] buffer)
        {
            int n = 0, r;
            while (n < buffer.Length && (r = s.Read(buffer, n, buffer.Length - n)) > 0) n += r;
            return n;
        }
    }
}
