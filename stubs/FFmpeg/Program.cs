// Stands in for ffmpeg.exe (the Windows ffmpeg build the CDN serves): replaces itself (execv) with Debian's /usr/bin/ffmpeg
// and the same arguments, so stdout/stderr, the exit code and a Kill of this process are ffmpeg's own.
using System;
using System.Linq;
using System.Runtime.InteropServices;

static class Program
{
    [DllImport("libc", SetLastError = true)]
    static extern int execv(string path, string[] argv);

    static int Main(string[] args)
    {
        execv("/usr/bin/ffmpeg", new[] { "ffmpeg" }.Concat(args).Concat(new string[] { null }).ToArray());
        Console.Error.WriteLine("ffmpeg: execv /usr/bin/ffmpeg failed (" + Marshal.GetLastWin32Error() + ")");
        return 127;
    }
}
