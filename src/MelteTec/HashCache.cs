using MelteTec.Properties;
using MelteTec.Services;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

public static class HashCache
{
    private static readonly Dictionary<string, FileHashes> _cache = new Dictionary<string, FileHashes>();

    public static FileHashes Get(string filePath)
    {
        string id = filePath + "|" + File.GetLastWriteTime(filePath).Ticks;
        if (!_cache.ContainsKey(id)) return null;
        return _cache[id];
    }

    public static void Set(string filePath, FileHashes hashes)
    {
        string id = filePath + "|" + File.GetLastWriteTime(filePath).Ticks;
        _cache[id] = hashes;
    }
}
