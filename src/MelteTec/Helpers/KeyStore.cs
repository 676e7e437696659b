using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MelteTec
{
    /// <summary>
    /// Chave (AES, base64) do arquivo criptografado de cookies do YouTube, guardada por usuário (DPAPI).
    /// </summary>
    public static class KeyStore
    {
        private static string KeyFile => Path.Combine(Config.extraPathEnd, "yt_cookies.key");

        public static string LoadKey()
        {
            try
            {
                if (!File.Exists(KeyFile)) return null;
                byte[] data = File.ReadAllBytes(KeyFile);
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser));
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ex);
                return null;
            }
        }

        public static void SaveKey(string keyBase64)
        {
            Directory.CreateDirectory(Config.extraPathEnd);
            File.WriteAllBytes(KeyFile, ProtectedData.Protect(Encoding.UTF8.GetBytes(keyBase64), null, DataProtectionScope.CurrentUser));
        }
    }
}
