/*
 * Picks an image for a button and, when its page is known, scales it to the page's icon size.
 * GetRawIconForButton tries the button's icon reference first (named icon, system icon or embedded
 * PNG), then derives an image from its action: an executable's icon, a symbol for a known shortcut
 * or command, or a drawn keyboard. Raw results live in _imageCache by reference, path or fixed
 * key, with failed path lookups stored as null; GetPaddedIcon keeps its scaled bitmaps in
 * _paddedImageCache. Each cache is emptied whole once past its limit, without disposing anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MacroDeck.Windows.Models;

namespace MacroDeck.Windows.Services
{
    public static class IconService
    {
        /// <summary>
        /// Without a page there is no target size, so the raw image comes back at whatever size its
        /// source produced, for example 128 pixels for named icons and 32 for command symbols.
        /// </summary>
        public static Image? GetIconForButton(Button btn, Page? parentPage = null)
        {
            var rawImage = GetRawIconForButton(btn, parentPage);
            if (rawImage == null || parentPage == null) return rawImage;

            // Apply programmatic padding/scaling to ensure consistent size and native transparency
            return GetPaddedIcon(rawImage, parentPage.IconSize);
        }

        private static Image GetPaddedIcon(Image original, DisplaySize size)
        {
            // The key mixes the source image's hash code with the display size and a fixed tag, so
            // one source image yields a separate scaled bitmap per size. Images served again from
            // _imageCache are the same object on later calls, which lets this cache hit for them
            // too.
            int key = HashCode.Combine(original.GetHashCode(), size, "v3");
            if (_paddedImageCache.TryGetValue(key, out var cached)) return cached;

            // Small gives a 32-pixel box, Medium 48, and every other size 64.
            int targetSize = size switch
            {
                DisplaySize.Small => 32,
                DisplaySize.Medium => 48,
                _ => 64
            };

            // The smaller of the two ratios keeps the aspect ratio while fitting both sides in the
            // box. For a 128x64 source at Medium: 48/128 = 0.375 and 48/64 = 0.75, so the ratio is
            // 0.375 and the result is 48x24; the bitmap is created at exactly that size, so no
            // border is added around it.
            float ratio = Math.Min((float)targetSize / original.Width, (float)targetSize / original.Height);
            int newWidth = (int)(original.Width * ratio);
            int newHeight = (int)(original.Height * ratio);
            // Truncation can give zero for a very thin source, e.g. 1000x1 scaled to 64 gives
            // height 0.064, cast to 0; Bitmap rejects a zero dimension, so it is raised to 1.
            if (newWidth <= 0) newWidth = 1;
            if (newHeight <= 0) newHeight = 1;

            // The new Bitmap uses the default 32-bit ARGB format, so areas the source leaves
            // transparent stay transparent.
            Bitmap bitmap = new(newWidth, newHeight);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(original, 0, 0, newWidth, newHeight);
            }

            // The check runs before insertion, so the cache holds at most 1001 entries: at 1000
            // the new one is added, and the next miss finds 1001 and empties it first.
            if (_paddedImageCache.Count > 1000) _paddedImageCache.Clear();
            _paddedImageCache[key] = bitmap;
            return bitmap;
        }

        /// <summary>
        /// Sources are tried in a fixed order and the first non-null image wins. A named or system
        /// reference that fails to resolve falls through to the action-based steps, but an embedded
        /// PNG that fails to decode ends the search with null.
        /// </summary>
        private static Image? GetRawIconForButton(Button btn, Page? parentPage = null)
        {
            if (btn == null) return null;

            // Fluent icons
            if (!string.IsNullOrEmpty(btn.IconRef) && btn.IconRef.StartsWith("fluent:", StringComparison.OrdinalIgnoreCase))
            {
                // The "fluent:" prefix is matched ignoring case, while the "sys:" and data-URI
                // prefixes below are matched with case. Named icons are requested in white at 128
                // pixels.
                Image? fluentIcon = Windows.UI.Themes.IconProvider.GetActionIcon(btn.IconRef, Color.White, 128);
                if (fluentIcon != null) return fluentIcon;
            }

            // System icons
            if (!string.IsNullOrEmpty(btn.IconRef) && btn.IconRef.StartsWith("sys:"))
            {
                Image? sysIcon = SystemIconService.ResolveIcon(btn.IconRef);
                if (sysIcon != null) return sysIcon;
            }

            // Custom uploaded icons (Base64)
            if (!string.IsNullOrEmpty(btn.IconRef) && btn.IconRef.StartsWith("data:image/png;base64,"))
            {
                // A hit returns the bitmap decoded on an earlier call; decode failures are not
                // cached, so a bad string is decoded again on every call.
                if (_imageCache.TryGetValue(btn.IconRef, out var cached)) return cached;

                try
                {
                    // The rest after the prefix must be valid Base64 holding a readable image;
                    // otherwise the conversion or Image.FromStream throws and the catch below
                    // turns that into null.
                    byte[] bytes = Convert.FromBase64String(btn.IconRef.Substring("data:image/png;base64,".Length));
                    using var ms = new System.IO.MemoryStream(bytes);
                    using var originalImg = Image.FromStream(ms);
                    // Create a copy to ensure stream can be closed
                    Bitmap bmp = new Bitmap(originalImg);
                    
                    // Clearing only drops the cached images; ones already handed out to callers
                    // stay usable.
                    if (_imageCache.Count > 200) ClearCache();
                    // Keyed by the full data URI, so the same embedded image on several buttons is
                    // decoded once.
                    _imageCache[btn.IconRef] = bmp;
                    return bmp;
                }
                catch { return null; }
            }

            // A button with no matching icon reference and no action gets no image.
            if (btn.Action == null) return null;

            // App launcher: the app's own icon
            if (btn.Action.CommandType == "LAUNCH_APP" && btn.Action.Payload.TryGetValue("path", out string? appPath))
            {
                // The result is returned even when null, so a launcher whose executable yields no
                // icon gets no symbol or fallback image.
                return GetIconFromPath(appPath);
            }

            // Keyboard macro: the symbol of a known shortcut
            if (btn.Action.CommandType == "KEYBOARD_MACRO" && btn.Action.Payload.TryGetValue("keys", out string? keys))
            {
                // Keys must equal one of the listed strings as a whole, ignoring case, so "^C"
                // maps to Copy but "^c^v" maps to nothing. Both "^f" and "^+f" map to Search, and
                // the Delete, Screenshot and CaptureWindow entries each accept two spellings.
                Windows.UI.Themes.SystemAction? semantic = null;

                // Mapping Keys to Semantic Actions
                if (keys.Equals("^c", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Copy;
                else if (keys.Equals("^v", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Paste;
                else if (keys.Equals("^x", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Cut;
                else if (keys.Equals("^s", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Save;
                else if (keys.Equals("^+s", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.SaveAs;
                else if (keys.Equals("^z", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Undo;
                else if (keys.Equals("^y", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Redo;
                else if (keys.Equals("^f", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Search;
                else if (keys.Equals("^o", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Open;
                else if (keys.Equals("^p", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Print;
                else if (keys.Equals("^a", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.SelectAll;
                else if (keys.Equals("{delete}", StringComparison.OrdinalIgnoreCase) || keys.Equals("^{delete}", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Delete;
                else if (keys.Equals("^n", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.New;
                else if (keys.Equals("^{down}", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Down;
                else if (keys.Equals("^{up}", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Up;
                else if (keys.Equals("{f1}", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Help;
                else if (keys.Equals("{f3}", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.FindNext;
                else if (keys.Equals("+{f3}", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.FindPrevious;
                else if (keys.Equals("^+f", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Search;
                else if (keys.Equals("{browserback}", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Back;
                else if (keys.Equals("{browserforward}", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Forward;
                else if (keys.Equals("{browserrefresh}", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Refresh;
                else if (keys.Equals("{browserhome}", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Home;
                else if (keys.Equals("{prtsc}", StringComparison.OrdinalIgnoreCase) || keys.Equals("{printscreen}", StringComparison.OrdinalIgnoreCase))
                    semantic = Windows.UI.Themes.SystemAction.Screenshot;
                else if (keys.Equals("%{prtsc}", StringComparison.OrdinalIgnoreCase) || keys.Equals("%{printscreen}", StringComparison.OrdinalIgnoreCase))
                    semantic = Windows.UI.Themes.SystemAction.CaptureWindow;
                else if (keys.Equals("+#s", StringComparison.OrdinalIgnoreCase))
                    semantic = Windows.UI.Themes.SystemAction.Snip;
                else if (keys.Equals("+#r", StringComparison.OrdinalIgnoreCase))
                    semantic = Windows.UI.Themes.SystemAction.ScreenRecording;
                else if (keys.Equals("^{tab}", StringComparison.OrdinalIgnoreCase))
                    semantic = Windows.UI.Themes.SystemAction.NextTab;
                else if (keys.Equals("+^{tab}", StringComparison.OrdinalIgnoreCase))
                    semantic = Windows.UI.Themes.SystemAction.PreviousTab;


                if (semantic.HasValue)
                {
                    // If no symbol comes back, the search goes on to the command check and then to
                    // the keyboard fallback below.
                    var img = Windows.UI.Themes.IconProvider.GetActionIcon(semantic.Value, Color.White, 128);
                    if (img != null) return img;
                }
            }

            // Media, system and window commands: their symbol
            if (btn.Action.Payload.TryGetValue("command", out string? cmd))
            {
                // The payload's "command" value is read for any action type, but only the three
                // types below map it; for other types semantic stays null and nothing is returned
                // here.
                Windows.UI.Themes.SystemAction? semantic = null;

                if (btn.Action.CommandType == "MEDIA_ACTION")
                {
                    if (cmd.Equals("play_pause", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.MediaPlayPauseToggle;
                    else if (cmd.Equals("prev", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.MediaPrevious;
                    else if (cmd.Equals("next", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.MediaNext;
                    else if (cmd.Equals("mute", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.VolumeMute;
                    else if (cmd.Equals("vol_up", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.VolumeUp;
                    else if (cmd.Equals("vol_down", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.VolumeDown;
                }
                else if (btn.Action.CommandType == "SYSTEM_ACTION")
                {
                    // Both "settings" and "control_panel" map to the Settings symbol.
                    if (cmd.Equals("lock", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Lock;
                    else if (cmd.Equals("shutdown", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Power;
                    else if (cmd.Equals("sleep", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Sleep;
                    else if (cmd.Equals("file_explorer", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Folder;
                    else if (cmd.Equals("settings", StringComparison.OrdinalIgnoreCase) || cmd.Equals("control_panel", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Settings;
                }
                else if (btn.Action.CommandType == "WINDOW_ACTION")
                {
                    if (cmd.Equals("close", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Close;
                    else if (cmd.Equals("minimize", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Minimize;
                    else if (cmd.Equals("maximize", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Maximize;
                    else if (cmd.Equals("restore", StringComparison.OrdinalIgnoreCase)) semantic = Windows.UI.Themes.SystemAction.Restore;
                }

                if (semantic.HasValue)
                {
                    // Command symbols are requested at 32 pixels rather than 128; GetPaddedIcon
                    // rescales either to the page's box when a page is given.
                    var img = Windows.UI.Themes.IconProvider.GetActionIcon(semantic.Value, Color.White, 32);
                    if (img != null) return img;
                }
            }

            // Other macros: a launcher's icon from the page, or the drawn keyboard
            if (btn.Action.CommandType == "KEYBOARD_MACRO")
            {
                // A macro with no recognised shortcut borrows the icon of the first launch button
                // on the same page, in page order, whose executable yields one.
                if (parentPage != null)
                {
                    foreach (var other in parentPage.Buttons)
                    {
                        if (other.Action != null && other.Action.CommandType == "LAUNCH_APP" &&
                            other.Action.Payload.TryGetValue("path", out string? otherPath))
                        {
                            var icon = GetIconFromPath(otherPath);
                            if (icon != null) return icon;
                        }
                    }
                }
                // Reached when there is no page or no launcher on it yields an icon.
                return GetGenericMacroIcon();
            }

            // Actions of any other type with no recognised command get no image.
            return null;
        }




        /// <summary>
        /// Shared by embedded PNGs (keyed by data URI), executable paths (keyed by trimmed path)
        /// and the drawn keyboard (fixed key); keys compare ignoring case. A null value records a
        /// path whose icon could not be extracted.
        /// </summary>
        private static readonly Dictionary<string, Image?> _imageCache = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Results are cached by the path as given after trimming, not by the resolved path, so
        /// "notepad" and "notepad.exe" are resolved and stored separately.
        /// </summary>
        private static Image? GetIconFromPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return null;

            // Remove leading and trailing quotes
            path = path.Trim('"');

            // Check the cache first
            if (_imageCache.TryGetValue(path, out var cached)) return cached;

            try
            {
                // Any exception while resolving or extracting ends in the cached failure below
                // rather than reaching the caller.
                string? resolvedPath = ResolveExecutablePath(path);
                
                if (!string.IsNullOrEmpty(resolvedPath) && System.IO.File.Exists(resolvedPath))
                {
                    // The Icon is disposed on leaving this block, after ToBitmap has made an
                    // independent bitmap from it.
                    using var icon = Icon.ExtractAssociatedIcon(resolvedPath);
                    if (icon != null)
                    {
                        var bmp = icon.ToBitmap();
                        // More than 200 entries empties the raw cache before insertion, so it
                        // never holds more than 201.
                        if (_imageCache.Count > 200) ClearCache();
                        _imageCache[path] = bmp;
                        return bmp;
                    }
                }
            }
            catch
            {
                // Extraction failed
            }

            // Cache the failure so we don't retry constantly
            if (_imageCache.Count > 200) ClearCache();
            // Reached on a missing file, a null icon or an exception. Storing null makes later
            // calls with this path return null from the cache without touching the disk until the
            // cache is next cleared.
            _imageCache[path] = null;
            return null;
        }

        private static Image? GetGenericMacroIcon()
        {
            string key = "__GENERIC_MACRO__";
            // The cached != null test makes a null stored under this key, as a path lookup with
            // the same text would leave, count as a miss, so the keyboard is drawn again.
            if (_imageCache.TryGetValue(key, out var cached) && cached != null) return cached;

            // 128x128 for high quality
            var icon = new Bitmap(128, 128);
            using (var g = Graphics.FromImage(icon))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                
                // Placeholder: Simple gray keyboard
                using (var pen = new Pen(Color.LightGray, 8))
                {
                    // The outline spans x 8 to 120 and y 32 to 96; the 8-pixel pen reaches 4
                    // pixels either side, so strokes stay within 4..124 by 28..100, inside the 128
                    // canvas.
                    g.DrawRectangle(pen, 8, 32, 112, 64);
                    // Three short strokes on the upper row stand for keys and one long stroke
                    // below for the space bar.
                    g.DrawLine(pen, 24, 48, 40, 48); g.DrawLine(pen, 56, 48, 72, 48); g.DrawLine(pen, 88, 48, 104, 48);
                    g.DrawLine(pen, 32, 72, 96, 72);
                }
            }

            if (_imageCache.Count > 200) ClearCache();
            _imageCache[key] = icon;
            return icon;
        }

        /// <summary>
        /// Only the raw image cache is emptied. The padded cache is left untouched. The images are
        /// not disposed, because callers may still hold them; the collector frees them.
        /// </summary>
        private static void ClearCache()
        {
            // Each clearing is counted and logged with snapshots taken on either side of it.
            AppLogger.IncrementEventCount("IconService.ClearCache");
            AppLogger.LogSnapshot("IconService", "Clearing IconCache (Before)");
            _imageCache.Clear();
            AppLogger.LogSnapshot("IconService", "Clearing IconCache (After)");
        }

        /// <summary>
        /// Rooted paths pass through untouched. A bare name is tried in the system folder, then in
        /// each PATH directory, each time as given and, if it lacks ".exe", with ".exe" appended.
        /// For "notepad" the candidates start with notepad and then notepad.exe in the system
        /// folder.
        /// </summary>
        private static string? ResolveExecutablePath(string path)
        {
            if (System.IO.Path.IsPathRooted(path)) return path;

            // System Paths first
            string systemDir = Environment.GetFolderPath(Environment.SpecialFolder.System);
            string candidate = System.IO.Path.Combine(systemDir, path);
            if (System.IO.File.Exists(candidate)) return candidate;

            if (!path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                candidate = System.IO.Path.Combine(systemDir, path + ".exe");
                if (System.IO.File.Exists(candidate)) return candidate;
            }

            // Environment PATH
            string? pathVariable = Environment.GetEnvironmentVariable("PATH");
            if (pathVariable != null)
            {
                // Directories are tried in PATH order and the first existing file wins.
                foreach (var dir in pathVariable.Split(System.IO.Path.PathSeparator))
                {
                    // An entry that Path.Combine cannot use, such as one with invalid characters,
                    // throws; the empty catch skips just that directory and moves on.
                    try
                    {
                        candidate = System.IO.Path.Combine(dir, path);
                        if (System.IO.File.Exists(candidate)) return candidate;
                        if (!path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                        {
                            candidate = System.IO.Path.Combine(dir, path + ".exe");
                            if (System.IO.File.Exists(candidate)) return candidate;
                        }
                    }
                    catch { }
                }
            }

            // The caller checks File.Exists on this value, so an unresolved name is found only if
            // it exists relative to the current directory.
            return path; // Fallback to original
        }

        /// <summary>
        /// Holds GetPaddedIcon's scaled bitmaps by combined hash; ClearCache does not touch it, so
        /// it is emptied only by its own 1000-entry check.
        /// </summary>
        private static readonly Dictionary<int, Image> _paddedImageCache = new();
    }
}
