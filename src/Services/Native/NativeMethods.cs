/*
 * Declares the Win32 entry points and constants used to get icon handles from files and shell
 * resources and to release them again. Icons come from ExtractIconEx or SHGetFileInfo, and their
 * handles are freed with DestroyIcon.
 */
using System;
using System.Runtime.InteropServices;

namespace MacroDeck.Windows.Services.Native
{
    /// <summary>
    /// The shell32 and user32 calls that SystemIconService uses to read icons.
    /// </summary>
    internal static class NativeMethods
    {
        public const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;
        public const uint FILE_ATTRIBUTE_NORMAL = 0x80;

        [Flags]
        public enum SHGFI : uint
        {
            Icon = 0x100,
            /// <summary>
            /// With this flag, SHGetFileInfo uses the attribute passed in (DIRECTORY or NORMAL)
            /// instead of the real file, so the path need not exist.
            /// </summary>
            UseFileAttributes = 0x10
        }

        /// <summary>
        /// The sequential Unicode layout and the fixed 260- and 80-character buffers match the
        /// native structure. The size passed as cbFileInfo must be the marshalled size of this
        /// struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern int ExtractIconEx(string lpszFile, int nIconIndex, IntPtr[] phiconLarge, IntPtr[] phiconSmall, int nIcons);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        /// <summary>
        /// Each icon handle returned by the two calls above has to be released with this once its
        /// image has been copied.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }
}
