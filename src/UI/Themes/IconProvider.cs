/*
 * Renders single icon-font glyphs into square transparent bitmaps and caches them. Both
 * GetActionIcon overloads get a glyph string from ActionIconRegistry, prepare the shared font at
 * the requested pixel size through EnsureFontInitialized, draw the glyph centered, and store the
 * bitmap in one cache that both overloads share. The font collection is loaded once from an
 * embedded resource, while the Font object is rebuilt whenever the requested size changes. Cached
 * bitmaps belong to the cache: ClearCache disposes them, so images handed out earlier must not be
 * used after it runs.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace MacroDeck.Windows.UI.Themes
{
    public static class IconProvider
    {
        /// <summary>
        /// Keys have the form "&lt;action or iconRef&gt;_&lt;ARGB&gt;_&lt;size&gt;"; opaque black
        /// Copy at 20 px gives "Copy_-16777216_20". Keys from the two overloads never collide,
        /// because the string overload only caches refs that start with "fluent:", and an enum name
        /// cannot contain a colon.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Bitmap> _cache = new();
        /// <summary>
        /// Only one Font exists at a time, sized to the most recent request, and every draw uses
        /// this field.
        /// </summary>
        private static Font? _fluentFont;
        /// <summary>
        /// Created on first use and kept for the life of the process. A failed load leaves the
        /// collection empty rather than null, so loading is not retried.
        /// </summary>
        private static PrivateFontCollection? _fontCollection;

        private static void EnsureFontInitialized(int size = 20)
        {
            // Example: requests at sizes 20, 32, then 20 create three Font objects, because only a
            // size equal to the current one skips the rebuild.
            if (_fluentFont != null && _fluentFont.Size == size)
                return;

            // The old Font can be disposed here because bitmaps already drawn with it hold only
            // pixels, not a reference to the font.
            _fluentFont?.Dispose();

            if (_fontCollection == null)
            {
                _fontCollection = new PrivateFontCollection();
                try
                {
                    var assembly = Assembly.GetExecutingAssembly();
                    // The name must match the embedded file's manifest name exactly. If it does
                    // not, stream is null, the collection stays empty, and the installed-font
                    // fallback below is used.
                    using var stream = assembly.GetManifestResourceStream("MacroDeck.Windows.Resources.FluentSystemIcons-Regular.ttf");
                    if (stream != null)
                    {
                        // Register the embedded font from memory
                        byte[] fontData = new byte[stream.Length];
                        stream.Read(fontData, 0, (int)stream.Length);
                        // The bytes are copied to unmanaged memory because AddMemoryFont takes a
                        // pointer, not a managed array.
                        IntPtr fontPtr = Marshal.AllocCoTaskMem(fontData.Length);
                        Marshal.Copy(fontData, 0, fontPtr, fontData.Length);
                        // AddMemoryFont reads the font from this block for as long as the
                        // collection lives, which is the whole process, so the block is never freed.
                        _fontCollection.AddMemoryFont(fontPtr, fontData.Length);
                    }
                }
                catch (System.Exception)
                {
                }
            }

            // Families is empty when the resource was missing or any step above threw, since the
            // catch swallows the exception.
            if (_fontCollection.Families.Length > 0)
            {
                // GraphicsUnit.Pixel makes the em size equal the bitmap's edge length, so a 20 px
                // request draws into a 20 × 20 bitmap.
                _fluentFont = new System.Drawing.Font(_fontCollection.Families[0], size, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            }
            else
            {
                // Final fallback to standard OS installation
                _fluentFont = new System.Drawing.Font("Segoe Fluent Icons", size, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Renders a Fluent icon based on the specified SystemAction.
        /// </summary>
        public static Image? GetActionIcon(SystemAction action, Color color, int size = 20)
        {
            string iconChar = ActionIconRegistry.GetIconGlyph(action);
            // Actions with no glyph return null before any font work or caching happens.
            if (string.IsNullOrEmpty(iconChar))
                return null;

            string cacheKey = $"{action}_{color.ToArgb()}_{size}";
            // A hit returns before EnsureFontInitialized, so a cached size never forces the shared
            // font to be rebuilt; every caller receives the same Bitmap instance.
            if (_cache.TryGetValue(cacheKey, out Bitmap? cachedBitmap))
                return cachedBitmap;

            EnsureFontInitialized(size);

            Bitmap bitmap = new(size, size);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

                using SolidBrush brush = new(color);
                using StringFormat format = new()
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center
                };

                // Draw the glyph centered
                g.DrawString(iconChar, _fluentFont!, brush, new RectangleF(0, 0, size, size), format);

                // The bitmap is stored only after the glyph is drawn, so a cached entry is always
                // complete.
                _cache[cacheKey] = bitmap;
                return bitmap;
            }
        }

        /// <summary>
        /// Renders a Fluent icon based on a direct Fluent tag or code point string (e.g. "fluent:Delete").
        /// </summary>
        public static Image? GetActionIcon(string iconRef, Color color, int size = 20)
        {
            // Null or empty refs return null before the font is touched.
            if (string.IsNullOrEmpty(iconRef))
                return null;

            string iconChar = "";
            string source = "None";

            // Only refs with this prefix, in any letter case, are resolved. Any other ref leaves
            // iconChar empty and ends in a null return after the font and logging steps.
            if (iconRef.StartsWith("fluent:", StringComparison.OrdinalIgnoreCase))
            {
                // 7 is the length of "fluent:", so "fluent:Delete" yields the tag "Delete".
                string tag = iconRef.Substring(7);

                // 1. Try mapping legacy alias to semantic action code point first
                if (ActionIconRegistry.LegacyAliasMigration.TryGetValue(tag, out SystemAction legAction))
                {
                    iconChar = ActionIconRegistry.GetIconGlyph(legAction);
                    source = "SystemAction";
                }
                // 2. Try to parse tag string directly as SystemAction enum (e.g. "add", "delete")
                else if (Enum.TryParse(tag, true, out SystemAction parsedAction))
                {
                    // With ignoreCase, Enum.TryParse accepts "delete" or "ADD". It also accepts
                    // numeric strings such as "3", even when no member has that value;
                    // GetIconGlyph then returns empty and step 3 takes over.
                    iconChar = ActionIconRegistry.GetIconGlyph(parsedAction);
                    source = "SystemAction";
                }

                // 3. Fallback: Search dictionary of Fluent tags
                if (string.IsNullOrEmpty(iconChar))
                {
                    // GetIconGlyphByTag checks the alias table again before FluentTagToUnicode.
                    // This runs both when the tag matched nothing above and when it matched an
                    // action that has no glyph.
                    iconChar = ActionIconRegistry.GetIconGlyphByTag(tag);
                    source = "FluentTagToUnicode";
                }
            }

            // Unlike the other overload, the font is prepared before the cache check, so even a
            // cache hit at a new size rebuilds the shared font.
            EnsureFontInitialized(size);

            string fontName = _fluentFont != null ? _fluentFont.Name : "None";

            try
            {
                string log = $"[IconProvider] iconRef='{iconRef}' -> source='{source}' -> Unicode='{(!string.IsNullOrEmpty(iconChar) ? ((int)iconChar[0]).ToString("X4") : "empty")}' -> font='{fontName}'\n";
                System.IO.File.AppendAllText(@"C:\Users\devuser\scratch\runtime_font_log.txt", log);
            }
            catch { }

            // An unresolved ref returns null without being cached, so it is looked up again on
            // every call.
            if (string.IsNullOrEmpty(iconChar))
                return null;

            // The whole ref is part of the key, so "fluent:Add" and "fluent:add" are cached as
            // separate bitmaps.
            string cacheKey = $"{iconRef}_{color.ToArgb()}_{size}";
            if (_cache.TryGetValue(cacheKey, out Bitmap? cachedBitmap))
                return cachedBitmap;

            Bitmap bitmap = new Bitmap(size, size);
            using Graphics g = Graphics.FromImage(bitmap);
            g.Clear(Color.Transparent);
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            using SolidBrush brush = new(color);
            using StringFormat format = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };

            g.DrawString(iconChar, _fluentFont!, brush, new RectangleF(0, 0, size, size), format);

            // The Graphics object is disposed only when the method returns, after caching, which
            // leaves the stored bitmap intact.
            _cache[cacheKey] = bitmap;
            return bitmap;
        }

        /// <summary>
        /// Clears image caches to prevent memory leaks.
        /// </summary>
        public static void ClearCache()
        {
            // Disposes every cached bitmap, including any a caller may still be displaying. The
            // shared font and font collection are left as they are.
            foreach (var bitmap in _cache.Values)
            {
                bitmap.Dispose();
            }
            _cache.Clear();
        }
    }
}
