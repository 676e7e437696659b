using System.IO;

namespace MelteTec.Samsung
{
    public static class Utility
    {
        private static readonly uint[] table = CreateTable();

        private static uint[] CreateTable()
        {
            var t = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[i] = c;
            }
            return t;
        }

        /// <summary>CRC-32 (IEEE) do arquivo comparado com os bytes esperados (big-endian).</summary>
        public static bool CRCCheck(string file, byte[] expected)
        {
            if (expected == null || expected.Length != 4) return false;
            uint crc = 0xFFFFFFFFu;
            var buffer = new byte[1 << 20];
            using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                int read;
                while ((read = fs.Read(buffer, 0, buffer.Length)) > 0)
                    for (int i = 0; i < read; i++) crc = table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            }
            crc ^= 0xFFFFFFFFu;
            return expected[0] == (byte)(crc >> 24) && expected[1] == (byte)(crc >> 16)
                && expected[2] == (byte)(crc >> 8) && expected[3] == (byte)crc;
        }
    }
}
