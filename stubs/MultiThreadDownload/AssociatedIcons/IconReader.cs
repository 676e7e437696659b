// Stand-in for ZalritiaMultiThreadDownload.AssociatedIcons.IconReader (the maker's download library):
// o ícone que o sistema associa a um arquivo (pela extensão, mesmo que o arquivo ainda não exista).
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace ZalritiaMultiThreadDownload.AssociatedIcons
{
    public static class IconReader
    {
        public enum IconSize { Large, Small }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)] public string szTypeName;
        }

        private const uint SHGFI_ICON = 0x100, SHGFI_LARGEICON = 0x0, SHGFI_SMALLICON = 0x1,
            SHGFI_USEFILEATTRIBUTES = 0x10, SHGFI_LINKOVERLAY = 0x8000, FILE_ATTRIBUTE_NORMAL = 0x80;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        // O chamador é dono do Icon devolvido (pode dar Dispose)
        public static Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
        {
            var px = size == IconSize.Small ? new Size(16, 16) : new Size(32, 32);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                var info = new SHFILEINFO();
                uint flags = SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | (size == IconSize.Small ? SHGFI_SMALLICON : SHGFI_LARGEICON)
                    | (linkOverlay ? SHGFI_LINKOVERLAY : 0);
                SHGetFileInfo(name, FILE_ATTRIBUTE_NORMAL, ref info, (uint)Marshal.SizeOf(info), flags);
                if (info.hIcon != IntPtr.Zero)
                {
                    var icon = (Icon)Icon.FromHandle(info.hIcon).Clone();
                    DestroyIcon(info.hIcon);
                    return icon;
                }
            }
            Icon found = null;
            try { if (File.Exists(name)) found = Icon.ExtractAssociatedIcon(name); } catch { }
            using (found)
            {
                var icon = new Icon(found ?? SystemIcons.WinLogo, px);
                if (icon.Size == px) return icon;
                // o ícone não tem imagem desse tamanho (Mono): redimensiona
                using (icon)
                using (var bmp = new Bitmap(icon.ToBitmap(), px))
                    return Icon.FromHandle(bmp.GetHicon());
            }
        }
    }
}
