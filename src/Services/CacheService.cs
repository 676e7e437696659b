/*
 * Reports the size of two on-disk cache folders and empties them on request: a streamer folder
 * under Config.extraPathEnd and a thumbs folder under the roaming application-data directory.
 * GetCacheStats and ClearCache each build these two paths on their own, so a path change must be
 * made in both methods. Both tolerate a folder that does not exist yet.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MelteTec.Services
{
    public static class CacheService
    {
        public static object GetCacheStats()
        {
            string streamerCachePath =   System.IO.Path.Combine(Config.extraPathEnd, "streamer");
            string cachePath =   System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalriTia", "Cache", "thumbs");

            return new
            {
                streamer = GetDirectorySize(streamerCachePath),
                thumb = GetDirectorySize(cachePath),
                streamerPath = streamerCachePath,
                thumbPath = cachePath
            };
        }

        public static void ClearCache(string type)
        {
            // Any type other than "streamer" or "thumb" leaves the path empty, Directory.Exists
            // reports false and nothing is deleted.
            string pathToClear = "";
            
            if (type == "streamer") {
                pathToClear =   System.IO.Path.Combine(Config.extraPathEnd, "streamer");
            } else if (type == "thumb") {
                pathToClear =   System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalriTia", "Cache", "thumbs");
            }

            if (Directory.Exists(pathToClear)) {
                var di = new DirectoryInfo(pathToClear);
                // Files are deleted first across all subfolders, each in its own try, so a locked
                // file is skipped without stopping the rest. The top folder itself is kept.
                foreach (FileInfo file in di.EnumerateFiles("*", SearchOption.AllDirectories)) {
                    try { file.Delete(); } catch { }
                }
                // Each top-level subfolder is then removed recursively, which also takes whatever
                // the first pass left behind.
                foreach (DirectoryInfo dir in di.EnumerateDirectories()) {
                    try { dir.Delete(true); } catch { }
                }
            }
        }

        private static long GetDirectorySize(string path)
        {
            // A missing folder counts as zero bytes instead of throwing.
            if (!Directory.Exists(path)) return 0;
            return new DirectoryInfo(path).EnumerateFiles("*", SearchOption.AllDirectories).Sum(fi => fi.Length);
        }
    }
}
