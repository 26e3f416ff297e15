/*
 * Turns "sys:" icon references into bitmaps through Win32 icon and shell calls. All public entry
 * points share one case-insensitive cache, which is emptied completely once it holds more than
 * 1000 entries. GetShellIcons and GetCommonFileTypes build browsable lists and store each bitmap
 * under the same id form that ResolveIcon parses, so a later resolve of a listed id hits the
 * cache. Every native icon handle is copied to a bitmap and then released with DestroyIcon.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using MacroDeck.Windows.Services.Native;
using System.Runtime.InteropServices;

namespace MacroDeck.Windows.Services
{
    public class SystemIconInfo
    {
        public string Id { get; set; } = string.Empty;
        public string DisplayName { get; set; } = string.Empty;
        public Image? Image { get; set; }
    }

    public static class SystemIconService
    {
        /// <summary>
        /// Keyed by the full reference string, so "sys:ext:txt" and "sys:ext:.txt" both resolve but
        /// are stored as two separate entries.
        /// </summary>
        private static readonly Dictionary<string, Image> _cache = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Expects "sys:&lt;type&gt;:&lt;identifier&gt;". Type is a DLL file name in the system
        /// folder, whose identifier is an icon index, or "ext" with a file extension, or "folder"
        /// with an identifier that is ignored. Any other type returns null.
        /// </summary>
        public static Image? ResolveIcon(string iconRef)
        {
            // The prefix check is case-sensitive, but the cache lookup ignores case.
            if (string.IsNullOrEmpty(iconRef) || !iconRef.StartsWith("sys:")) return null;

            // A hit returns the same Image instance that earlier callers received.
            if (_cache.TryGetValue(iconRef, out var cachedIcon)) return cachedIcon;

            // For "sys:shell32.dll:4", Substring(4) gives "shell32.dll:4", which splits into type
            // "shell32.dll" and identifier "4". Any parts after the second are ignored.
            var parts = iconRef.Substring(4).Split(':');
            if (parts.Length < 2) return null;

            string type = parts[0];
            string identifier = parts[1];

            Image? icon = null;

            try
            {
                if (type.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                {
                    if (int.TryParse(identifier, out int index)) {
                        string dllPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), type);
                        IntPtr[] large = new IntPtr[1];
                        IntPtr[] small = new IntPtr[1];
                        // Requests one large and one small icon. Only the large one is kept, but
                        // both handles must be destroyed. ToBitmap copies the image before the
                        // handle is released, because Icon.FromHandle does not take ownership of
                        // it.
                        NativeMethods.ExtractIconEx(dllPath, index, large, small, 1);
                        if (large[0] != IntPtr.Zero) {
                            using (var ico = System.Drawing.Icon.FromHandle(large[0])) {
                                icon = ico.ToBitmap();
                                NativeMethods.DestroyIcon(large[0]);
                            }
                        }
                        if (small[0] != IntPtr.Zero) NativeMethods.DestroyIcon(small[0]);
                    }
                }
                else if (type.Equals("ext", StringComparison.OrdinalIgnoreCase))
                {
                    icon = GetIconForExtension(identifier);
                }
                else if (type.Equals("folder", StringComparison.OrdinalIgnoreCase))
                {
                    icon = GetFolderIcon();
                }
            }
            catch {}

            // Null results are never cached, so a failing reference is tried again on every call.
            // With 1001 entries held, the next insert clears the whole cache first.
            if (icon != null) {
                if (_cache.Count > 1000) _cache.Clear();
                _cache[iconRef] = icon;
            }

            return icon;
        }

        /// <summary>
        /// Pages through a DLL's icons. With 300 icons, offset 280 and limit 50, start is 280 and
        /// end is min(330, 300) = 300, so 20 icons come back. A missing file or a DLL with no icons
        /// gives an empty list.
        /// </summary>
        public static IReadOnlyList<SystemIconInfo> GetShellIcons(string dllName, int offset, int limit)
        {
            var results = new List<SystemIconInfo>();
            string dllPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), dllName);
            
            if (!File.Exists(dllPath)) return results;

            // Index -1 with null arrays asks ExtractIconEx for the icon count instead of
            // extracting an icon.
            int total = NativeMethods.ExtractIconEx(dllPath, -1, null!, null!, 0);
            if (total == 0) return results;

            int start = Math.Min(offset, total);
            int end = Math.Min(offset + limit, total);

            for (int i = start; i < end; i++)
            {
                IntPtr[] large = new IntPtr[1];
                IntPtr[] small = new IntPtr[1];
                NativeMethods.ExtractIconEx(dllPath, i, large, small, 1);

                if (large[0] != IntPtr.Zero)
                {
                    // Finally releases the large handle even if conversion fails. A failed index
                    // is skipped without stopping the loop.
                    try {
                        using (var ico = System.Drawing.Icon.FromHandle(large[0])) {
                            var bitmap = ico.ToBitmap();
                            string id = $"sys:{dllName}:{i}";
                            results.Add(new SystemIconInfo { Id = id, DisplayName = $"{dllName} #{i}", Image = bitmap });
                            if (_cache.Count > 1000) _cache.Clear();
                            _cache[id] = bitmap;
                        }
                    } catch {} finally { NativeMethods.DestroyIcon(large[0]); }
                }
                if (small[0] != IntPtr.Zero) NativeMethods.DestroyIcon(small[0]);
            }
            return results;
        }

        /// <summary>
        /// Adds a leading dot when it is missing, so "txt" becomes ".txt". UseFileAttributes lets
        /// the shell answer from the name and attribute alone, without a real file.
        /// </summary>
        private static Image? GetIconForExtension(string ext)
        {
            var shinfo = new NativeMethods.SHFILEINFO();
            var flags = NativeMethods.SHGFI.Icon | NativeMethods.SHGFI.UseFileAttributes;
            if (!ext.StartsWith(".")) ext = "." + ext;

            if (NativeMethods.SHGetFileInfo(ext, NativeMethods.FILE_ATTRIBUTE_NORMAL, ref shinfo, (uint)Marshal.SizeOf(shinfo), (uint)flags) != IntPtr.Zero && shinfo.hIcon != IntPtr.Zero)
            {
                using (var ico = System.Drawing.Icon.FromHandle(shinfo.hIcon))
                {
                    var bitmap = ico.ToBitmap();
                    NativeMethods.DestroyIcon(shinfo.hIcon);
                    return bitmap;
                }
            }
            return null;
        }

        private static Image? GetFolderIcon()
        {
            var shinfo = new NativeMethods.SHFILEINFO();
            var flags = NativeMethods.SHGFI.Icon | NativeMethods.SHGFI.UseFileAttributes;
            // "folder" is only a name passed with the directory attribute, so the default folder
            // icon comes back without a real path.
            if (NativeMethods.SHGetFileInfo("folder", NativeMethods.FILE_ATTRIBUTE_DIRECTORY, ref shinfo, (uint)Marshal.SizeOf(shinfo), (uint)flags) != IntPtr.Zero && shinfo.hIcon != IntPtr.Zero)
            {
                using (var ico = System.Drawing.Icon.FromHandle(shinfo.hIcon))
                {
                    var bitmap = ico.ToBitmap();
                    NativeMethods.DestroyIcon(shinfo.hIcon);
                    return bitmap;
                }
            }
            return null;
        }

        /// <summary>
        /// Tries 14 fixed extensions and skips any that yield no icon, then inserts the folder icon
        /// at index 0 so that it is listed first. Ids keep the dot, as in "sys:ext:.exe", and
        /// display names look like ".EXE File".
        /// </summary>
        public static IReadOnlyList<SystemIconInfo> GetCommonFileTypes()
        {
            string[] exts = { ".exe", ".txt", ".mp3", ".zip", ".png", ".pdf", ".docx", ".xlsx", ".dll", ".bat", ".html", ".cs", ".json", ".xml" };
            var results = new List<SystemIconInfo>();
            foreach (var ext in exts)
            {
                var icon = GetIconForExtension(ext);
                if (icon != null)
                {
                    var id = $"sys:ext:{ext}";
                    results.Add(new SystemIconInfo { Id = id, DisplayName = $"{ext.ToUpperInvariant()} File", Image = icon });
                    if (_cache.Count > 1000) _cache.Clear();
                    _cache[id] = icon;
                }
            }
            var folder = GetFolderIcon();
            if (folder != null)
            {
                var id = "sys:folder:default";
                results.Insert(0, new SystemIconInfo { Id = id, DisplayName = "Folder", Image = folder });
                if (_cache.Count > 1000) _cache.Clear();
                _cache[id] = folder;
            }
            return results;
        }
    }
}
