/*
 * Keeps thumbnail bytes AES-encrypted in a thumbs folder under the roaming application-data cache.
 * The key is derived once at construction with PBKDF2 from the machine name, user name and
 * processor count. A change in any of these gives a different key, and files written under the old
 * key no longer decrypt to their data. Each entry lives in a file named by the SHA-256 of its id,
 * laid out as a 16-byte IV followed by the ciphertext; Store writes this layout and Get reads it
 * back.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MelteTec.Services
{
    public class SecureCacheManager
    {
        private static SecureCacheManager _instance;
        public static SecureCacheManager Instance => _instance ?? (_instance = new SecureCacheManager());

        private readonly string _cacheRoot;
        private readonly string _thumbDir;
        
        // Chave derivada da máquina (opcional mas recomendado para segurança básica)
        private byte[] _masterKey;

        public SecureCacheManager()
        {
            _cacheRoot = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalriTia", "Cache");
            _thumbDir = System.IO.Path.Combine(_cacheRoot, "thumbs");
            
            if (!Directory.Exists(_thumbDir)) Directory.CreateDirectory(_thumbDir);
            
            InitEncryptionKeys();
        }

        private void InitEncryptionKeys()
        {
            // Gera uma chave base a partir de dados da máquina e do usuário
            string hardwareSalt = $"{Environment.MachineName}-{Environment.UserName}-{Environment.ProcessorCount}";
            byte[] salt = Encoding.UTF8.GetBytes("kf-host-salt-2026");
            using (var pbkdf2 = new Rfc2898DeriveBytes(hardwareSalt, salt, 1000))
            {
                // 32 bytes gives an AES-256 key. With a fixed salt and 1000 iterations, the same
                // machine and user always yield the same key.
                _masterKey = pbkdf2.GetBytes(32);
            }
        }

        private string GetHashedFilename(string fileId)
        {
            using (var sha256 = SHA256.Create()) {
                byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(fileId));
                // Lowercase hex of the hash plus ".cache" maps every id to a fixed 64-character
                // name, so any id string is usable as a filename.
                return   System.IO.Path.Combine(_thumbDir, BitConverter.ToString(hash).Replace("-", "").ToLower() + ".cache");
            }
        }

        public byte[] Get(string fileId)
        {
            string path = GetHashedFilename(fileId);
            // A missing entry and any read or decryption error both return null, so callers cannot
            // tell them apart.
            if (!File.Exists(path)) return null;

            try {
                byte[] encryptedData = File.ReadAllBytes(path);
                
                using (Aes aes = Aes.Create()) {
                    aes.Key = _masterKey;
                    
                    // Recupera o IV dos primeiros 16 bytes
                    byte[] iv = new byte[16];
                    // A file shorter than 16 bytes throws here, and Get returns null.
                    Buffer.BlockCopy(encryptedData, 0, iv, 0, 16);
                    aes.IV = iv;

                    int cipherSize = encryptedData.Length - 16;
                    byte[] cipherBytes = new byte[cipherSize];
                    Buffer.BlockCopy(encryptedData, 16, cipherBytes, 0, cipherSize);

                    using (var decryptor = aes.CreateDecryptor())
                        return decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
                }
            } catch { return null; }
        }

        public void Store(string fileId, byte[] data)
        {
            try {
                string path = GetHashedFilename(fileId);
                using (Aes aes = Aes.Create()) {
                    aes.Key = _masterKey;
                    // A fresh random IV for each write means the same data stored twice produces
                    // different files. The IV is written in front so Get can recover it.
                    aes.GenerateIV(); // IV novo para cada arquivo aumenta segurança

                    using (var encryptor = aes.CreateEncryptor()) {
                        byte[] encrypted = encryptor.TransformFinalBlock(data, 0, data.Length);
                        
                        // FileMode.Create overwrites any earlier entry for the same id, and any
                        // error during Store is ignored.
                        using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                        {
                            // Escreve IV + Dados Criptografados
                            fs.Write(aes.IV, 0, aes.IV.Length);
                            fs.Write(encrypted, 0, encrypted.Length);
                        }
                    }
                }
            } catch (Exception) { }
        }
    }
}
