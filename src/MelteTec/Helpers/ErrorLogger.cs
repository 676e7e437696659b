using System;
using System.IO;

namespace MelteTec
{
    public static class ErrorLogger
    {
        private static readonly object _lock = new object();

        public static string LogFile => Path.Combine(Config.extraPathEnd, "error.log");

        public static void Log(Exception ex)
        {
            try
            {
                lock (_lock)
                {
                    Directory.CreateDirectory(Config.extraPathEnd);
                    File.AppendAllText(LogFile, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] {ex}{Environment.NewLine}");
                }
            }
            catch { }
        }
    }
}
