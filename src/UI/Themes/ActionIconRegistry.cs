/*
 * Resolves semantic actions and icon names to glyph strings for the Fluent System Icons font,
 * using three static tables. Actions map directly to glyphs. Legacy alias names map to an action
 * and then reuse that action's glyph, so editing an action's entry also changes every alias that
 * points at it. Other tags map straight to glyphs. GetIconGlyphByTag checks aliases before tags,
 * and every lookup returns an empty string instead of null when nothing matches; the tables are
 * built once, on first use of the class.
 */
using System.Collections.Generic;

namespace MacroDeck.Windows.UI.Themes
{
    /// <summary>
    /// Registry of icon glyphs for system actions and Fluent tags.
    /// Stores names that exist in the Microsoft Fluent System Icons font.
    /// </summary>
    public static class ActionIconRegistry
    {
        /// <summary>
        /// Mapping of system actions to Unicode characters in the Fluent System Icons font.
        /// </summary>
        private static readonly Dictionary<SystemAction, string> ApprovedWindowsIconBinding = new()
        {
            { SystemAction.Copy, "\uF32C" },
            { SystemAction.Paste, "\uF2D6" },
            { SystemAction.Cut, "\uF33B" },
            { SystemAction.Undo, "\uF19A" },
            { SystemAction.Redo, "\uF16F" },
            { SystemAction.Save, "\uF680" },
            { SystemAction.SaveAs, "\uF683" },
            { SystemAction.Print, "\uF62B" },
            { SystemAction.Search, "\uF690" },
            { SystemAction.Bold, "\uF7A5" },
            { SystemAction.Italic, "\uF7F5" },
            { SystemAction.Underline, "\uF80B" },
            { SystemAction.Back, "\uF15C" },
            { SystemAction.Forward, "\uF182" },
            { SystemAction.Run, "\uF606" },
            { SystemAction.Add, "\uF109" },
            { SystemAction.Alert, "\uF114" },
            { SystemAction.Attach, "\uF1A9" },
            { SystemAction.Checkmark, "\uF294" },
            { SystemAction.Chat, "\uF286" },
            { SystemAction.Delete, "\uF34C" },
            { SystemAction.Settings, "\uF6A9" },
            { SystemAction.Share, "\uF6AF" },
            { SystemAction.Person, "\uF5BD" },
            { SystemAction.PersonAdd, "\uF5C2" },
            { SystemAction.Pause, "\uF5A1" },
            { SystemAction.Stop, "\uF72A" },
            { SystemAction.Record, "\uF661" },
            { SystemAction.Power, "\uF60E" },
            { SystemAction.Folder, "\uF418" },
            { SystemAction.Calendar, "\udb80\ude84" },
            { SystemAction.Microphone, "\ue7f9" },
            { SystemAction.MicOff, "\ue7fe" },
            { SystemAction.Video, "\uf84c" },
            { SystemAction.LockClosed, "\ue78f" },
            { SystemAction.Warning, "\uf869" },
            { SystemAction.Info, "\uf4a3" }
        };

        /// <summary>
        /// Gets the verified Unicode glyph character for a declarative semantic action.
        /// </summary>
        public static string GetIconGlyph(SystemAction action)
        {
            // TryGetValue uses the enum's default equality, so only actions listed in the table
            // above resolve. An enum value with no entry, including one obtained by casting or
            // parsing a number, falls through to the empty result. Glyphs are strings rather than
            // chars because one entry (Calendar) is written as a surrogate pair and so spans two
            // UTF-16 units.
            if (ApprovedWindowsIconBinding.TryGetValue(action, out string? glyph))
            {
                // The string stored in the table is returned as is; strings are immutable, so
                // handing it out cannot alter the table.
                return glyph;
            }
            // An empty string, not null, marks a miss. IconProvider tests the result with
            // string.IsNullOrEmpty and returns no image. In its tag-based overload, an empty
            // result here is what lets it go on to try the Fluent tag table.
            return string.Empty; // Safe character fallback
        }

        /// <summary>
        /// Migration map of pre-existing localized names (legacy alias migration) to systemic action enum.
        /// </summary>
        public static readonly Dictionary<string, SystemAction> LegacyAliasMigration = new()
        {
            { "ClipboardPaste", SystemAction.Paste },
            { "ArrowUndo", SystemAction.Undo },
            { "ArrowRedo", SystemAction.Redo },
            { "SaveCopy", SystemAction.SaveAs },
            { "TextBold", SystemAction.Bold },
            { "TextItalic", SystemAction.Italic },
            { "TextUnderline", SystemAction.Underline },
            { "ArrowLeft", SystemAction.Back },
            { "ArrowRight", SystemAction.Forward },
            { "Play", SystemAction.Run },
            { "PlayCircle", SystemAction.Run },
            { "DocumentCopy", SystemAction.Copy }
        };

        /// <summary>
        /// Mapping of Fluent tags to Unicode code points for Fluent System Icons.
        /// </summary>
        public static readonly Dictionary<string, string> FluentTagToUnicode = new()
        {
            { "Apps", "\uF134" },
            { "Arrange", "\uF53E" },
            { "ArrowClockwise", "\uF13E" },
            { "ArrowDownLeft", "\uF14B" },
            { "ArrowDownload", "\uF151" },
            { "ArrowExportUp", "\ue0cc" },
            { "ArrowRepeatAll", "\uF172" },
            { "ArrowRotateClockwise", "\uF186" },
            { "ArrowSplit", "\ue0f5" },
            { "ArrowStepIn", "\ue0fd" },
            { "ArrowStepInLeft", "\ue102" },
            { "ArrowStepInRight", "\ue107" },
            { "ArrowStepOut", "\ue10c" },
            { "ArrowStepOver", "\ue107" },
            { "ArrowSwap", "\uF18E" },
            { "ArrowSync", "\uF191" },
            { "ArrowUpRight", "\uF1A3" },
            { "AudioTrack", "\ueb30" },
            { "BinRecycle", "\uF34D" },
            { "Book", "\uF8FE" },
            { "Bookmark", "\uF1F6" },
            { "Branch", "\uF1FB" },
            { "BranchCompare", "\ue1dc" },
            { "Briefcase", "\uF1FD" },
            { "Broadcaster", "\uebc5" },
            { "BroadcasterOff", "\ue77b" },
            { "Bug", "\ue207" },
            { "Calculator", "\ue233" },
            { "CalendarDay", "\uf223" },
            { "CalendarReply", "\uf233" },
            { "CalendarWeek", "\uF245" },
            { "CalendarWorkWeek", "\uF245" },
            { "CircleHalfFill", "\uF2BE" },
            { "ClosedCaption", "\uF2E3" },
            { "Color", "\uF2F6" },
            { "Comment", "\uF300" },
            { "CommentMultiple", "\uF308" },
            { "Crop", "\uF331" },
            { "CursorHover", "\ue449" },
            { "DataBarVertical", "\uF340" },
            { "DataLine", "\uF343" },
            { "DataPie", "\uF345" },
            { "Database", "\ue467" },
            { "DatabaseSearch", "\ue473" },
            { "Dismiss", "\uF36A" },
            { "Document", "\uF379" },
            { "DocumentAdd", "\ue4dc" },
            { "DocumentBlank", "\uF379" },
            { "Eraser", "\ue5e5" },
            { "Eye", "\ue5f3" },
            { "EyeOff", "\ue5f6" },
            { "EyeShow", "\ue5f3" },
            { "EyeTrackingOff", "\ue5fc" },
            { "Eyedropper", "\ue5fe" },
            { "Fader", "\uF588" },
            { "FlipHorizontal", "\ue62d" },
            { "FlipVertical", "\ue633" },
            { "FolderArrowDown", "\uF151" },
            { "FolderOpen", "\uF42F" },
            { "FontDecrease", "\uF438" },
            { "FontIncrease", "\uF43A" },
            { "FullScreenMaximize", "\ue685" },
            { "FullScreenMinimize", "\ue688" },
            { "Gift", "\uF456" },
            { "GitMerge", "\uF53E" },
            { "HalfAlpha", "\uF2BE" },
            { "HandWave", "\uef05" },
            { "Heart", "\uF47A" },
            { "History", "\uF47F" },
            { "HistoryDismiss", "\ue70a" },
            { "ImageAdd", "\uF48C" },
            { "Key", "\uF4B7" },
            { "Keyboard", "\uF4B9" },
            { "Lasso", "\uF4C9" },
            { "Layer", "\uF4CC" },
            { "LayerDismiss", "\uF4CC" },
            { "LineHorizontal1", "\uF4E0" },
            { "List", "\uF4EE" },
            { "Live", "\uF4F1" },
            { "LiveOff", "\ue77b" },
            { "Megaphone", "\uF538" },
            { "Merge", "\uF53E" },
            { "Mic", "\ue7fa" },
            { "Mouse", "\ue449" },
            { "Multicam", "\uee02" },
            { "MusicNote1", "\ue852" },
            { "NetworkCheck", "\uF562" },
            { "Note", "\uF56C" },
            { "Notepad", "\uF577" },
            { "Options", "\uF588" },
            { "PaintBrush", "\uF593" },
            { "PaintBucket", "\uF596" },
            { "PictureInPicture", "\uF5FE" },
            { "PlayPause", "\uF857" },
            { "Presentation", "\ueb1d" },
            { "PuzzlePiece", "\ue9ea" },
            { "Refresh", "\uF13E" },
            { "Resize", "\uea13" },
            { "Router", "\uF679" },
            { "Screenshot", "\uF68E" },
            { "Server", "\uF76C" },
            { "Signature", "\uF6DD" },
            { "Sleep", "\uF6E5" },
            { "SlideAdd", "\uF6E6" },
            { "SlideHide", "\uF6E8" },
            { "SlideMultiple", "\ueb1d" },
            { "SoundWaveCircle", "\ueb30" },
            { "Sparkle", "\ueb34" },
            { "Speaker1", "\uF6FB" },
            { "Speaker2", "\ueb43" },
            { "SpeakerMute", "\ueb4b" },
            { "SpellCheck", "\ued16" },
            { "SquareMultiple", "\uF78C" },
            { "Star", "\uF710" },
            { "StickyAction", "\uF56C" },
            { "Stopwatch", "\uF827" },
            { "Stream", "\uebc5" },
            { "TabAdd", "\uebe6" },
            { "TabDesktop", "\uebea" },
            { "TabDesktopNewBottom", "\uebe6" },
            { "Table", "\uF75E" },
            { "TableAdd", "\uF75F" },
            { "TableEdit", "\uF768" },
            { "Tag", "\uF77D" },
            { "TaskList", "\uF78A" },
            { "TaskListSquare", "\uec9a" },
            { "TaskListSquareLtr", "\uec9a" },
            { "TasksApp", "\uF78A" },
            { "Terminal", "\uee6f" },
            { "TextAlignLeft", "\uF7A0" },
            { "TextClearFormatting", "\uF7BD" },
            { "TextFontDecrease", "\uF438" },
            { "TextFontIncrease", "\uF43A" },
            { "TextGrammarCheckmark", "\ued16" },
            { "TextHeader1", "\ued1f" },
            { "TextNumberFormat", "\uF7F8" },
            { "TextWrap", "\uF80E" },
            { "ThumbDislike", "\uF81E" },
            { "ThumbLike", "\uF820" },
            { "Timer", "\uF827" },
            { "Translate", "\uF834" },
            { "Trophy", "\uF837" },
            { "Video360", "\uedf2" },
            { "VideoClip", "\uF850" },
            { "VideoClipMultiple", "\uee02" },
            { "VideoPerson", "\uF854" },
            { "VideoPersonCall", "\uee0f" },
            { "VideoPlayPause", "\uF857" },
            { "Wand", "\uee38" },
            { "WeatherPartlyCloudyDay", "\uF881" },
            { "WeatherSunny", "\uF8A2" },
            { "WindowClose", "\uF36A" },
            { "WindowConsole", "\uee6f" },
            { "WindowDevTools", "\uF8B9" },
            { "WindowMinimize", "\uF4E0" },
            { "WindowMultiple", "\uF134" },
            { "WindowNew", "\uee7b" },
            { "WindowRestore", "\uF78C" },
            { "Wrench", "\uF8C1" },
            { "ZoomIn", "\uF8C5" },
            { "ZoomOut", "\uF8C7" },
            { "Shield", "\uF6BF" },
            { "WrenchScrewdriver", "\uee88" },
            { "DocumentText", "\ue558" },
            { "SplitHorizontal", "\ueb5a" }
        };

        /// <summary>
        /// Gets character code by Fluent tag.
        /// </summary>
        public static string GetIconGlyphByTag(string tag)
        {
            // Aliases are checked before FluentTagToUnicode, so a name present in both tables
            // resolves through its action. Both dictionaries use the default case-sensitive string
            // comparer, so "Play" matches and "play" does not. A null tag makes TryGetValue throw
            // ArgumentNullException rather than return empty.
            if (LegacyAliasMigration.TryGetValue(tag, out SystemAction action))
            {
                // Example: "ArrowUndo" maps to SystemAction.Undo, whose glyph is then read from
                // the action table. If that action had no entry there, this returns empty without
                // trying the tag table.
                return GetIconGlyph(action);
            }
            // Several tags share one glyph (for example "Refresh" and "ArrowClockwise", or
            // "Merge", "GitMerge" and "Arrange"), so a glyph cannot be traced back to a single
            // tag. Keys must still be unique: a repeated key in the initializer throws while the
            // type is initialized, and every member of this class then becomes unusable.
            if (FluentTagToUnicode.TryGetValue(tag, out string? unicode))
            {
                // The stored value is returned with no check that the loaded font actually
                // contains that code point.
                return unicode;
            }
            // Unknown tags end here, and IconProvider treats this empty string as no icon and
            // returns null.
            return string.Empty;
        }
    }
}
