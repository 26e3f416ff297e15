/*
 * Builds command actions and built-in library entries. CreateCommand wraps a command type and a
 * single payload key/value in an ActionItem, and one-line wrappers fix the type and key for each
 * kind of command. GetLibraryItems lazily yields three catalogue entries. Their text is looked up
 * through LocalizationManager, with fixed fallbacks, and each entry's GenerateAction delegate
 * calls one of those wrappers to build its action.
 */
using System.Collections.Generic;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Models.Library;
using MacroDeck.Windows.Core;

namespace MacroDeck.Windows.Services.Library
{
    public static class BuiltinMacros
    {
        /// <summary>
        /// The payload is created with one entry, set through the indexer. For example,
        /// Media("vol_up") gives CommandType "MEDIA_ACTION" with a payload of "command" mapped to
        /// "vol_up".
        /// </summary>
        public static ActionItem CreateCommand(string type, string key, string value) => new() 
        { 
            CommandType = type, 
            Payload = new() { [key] = value } 
        };

        /// <summary>
        /// System, Window and Media all store their argument under "command", so only CommandType
        /// tells them apart; Launch, Browser and Keyboard use "path", "url" and "keys".
        /// </summary>
        public static ActionItem System(string cmd) => CreateCommand("SYSTEM_ACTION", "command", cmd);
        public static ActionItem Window(string cmd) => CreateCommand("WINDOW_ACTION", "command", cmd);
        public static ActionItem Media(string cmd) => CreateCommand("MEDIA_ACTION", "command", cmd);
        public static ActionItem Launch(string path) => CreateCommand("LAUNCH_APP", "path", path);
        public static ActionItem Browser(string url) => CreateCommand("BROWSER_ACTION", "url", url);
        public static ActionItem Keyboard(string keys) => CreateCommand("KEYBOARD_MACRO", "keys", keys);

        /// <summary>
        /// As an iterator, this builds entries only as they are enumerated, so each pass makes new
        /// LibraryItem objects and repeats every LocalizationManager lookup.
        /// </summary>
        public static IEnumerable<LibraryItem> GetLibraryItems()
        {
            // Subcategory falls back to an empty string, while DisplayName, Description and each
            // tag fall back to fixed English text when the lookup returns null. GenerateAction is
            // a lambda, so every call returns a new ActionItem and not a shared one.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.MacroBundle,
                Category = "MEDIA_AUDIO",
                Subcategory = LocalizationManager.GetString("Sub_Volume") ?? "",
                DisplayName = LocalizationManager.GetString("LibName_VolControl") ?? "Volume Control Bundle",
                Description = LocalizationManager.GetString("LibDesc_VolControl") ?? "Common volume controls (Up, Down, Mute).",
                Tags = { LocalizationManager.GetString("LibTag_Volume") ?? "Volume", LocalizationManager.GetString("LibTag_Audio") ?? "Audio", LocalizationManager.GetString("LibTag_Media") ?? "Media" },
                PreviewIconRef = "fluent:Speaker2",
                GenerateAction = () => Media("vol_up")
            };

            yield return new LibraryItem
            {
                ItemType = LibraryItemType.MacroBundle,
                Category = "WINDOW_MANAGMENT",
                Subcategory = LocalizationManager.GetString("Sub_Window") ?? "",
                DisplayName = LocalizationManager.GetString("LibName_SnapRight") ?? "Snap Window Right",
                Description = LocalizationManager.GetString("LibDesc_SnapRight") ?? "Snaps the active window to the right half of the screen.",
                Tags = { LocalizationManager.GetString("LibTag_Window") ?? "Window", LocalizationManager.GetString("LibTag_Snap") ?? "Snap", LocalizationManager.GetString("LibTag_Right") ?? "Right" },
                PreviewIconRef = "fluent:LayoutColumnTwo",
                GenerateAction = () => Window("snap_right")
            };

            // The keys string is passed through to the payload exactly as written here.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.MacroBundle,
                Category = "PRODUCTIVITY_OFFICE",
                Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "",
                DisplayName = LocalizationManager.GetString("LibName_CopyPaste") ?? "Copy/Paste Bundle",
                Description = LocalizationManager.GetString("LibDesc_CopyPaste") ?? "Standard clipboard operations.",
                Tags = { LocalizationManager.GetString("LibTag_Copy") ?? "Copy", LocalizationManager.GetString("LibTag_Paste") ?? "Paste", LocalizationManager.GetString("LibTag_Clipboard") ?? "Clipboard" },
                PreviewIconRef = "fluent:ClipboardPaste",
                GenerateAction = () => Keyboard("^c")
            };
        }
    }
}
