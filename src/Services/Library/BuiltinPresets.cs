/*
 * Builds the fixed catalogue of library entries offered by default: two starter presets that
 * produce whole pages, then many single-action macro bundles grouped by category and subcategory.
 * One iterator method yields each LibraryItem in order, so consumers see the items exactly in the
 * order written here, and nothing is cached between enumerations. Display text comes from
 * LocalizationManager at the moment each item is yielded. The pages and commands are wrapped in
 * lambdas and are built only when a consumer invokes GeneratePages or GenerateAction. The entries
 * near the end carry only labels and a preview icon reference.
 */
using System.Collections.Generic;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Models.Library;

namespace MacroDeck.Windows.Services.Library
{
    /// <summary>
    /// The class is static and holds no fields, so every call to GetLibraryItems starts from
    /// scratch and callers never share state through it.
    /// </summary>
    public static class BuiltinPresets
    {
        /// <summary>
        /// Because this method is an iterator, none of its body runs until the result is
        /// enumerated. Each fresh enumeration runs it again from the top, creating new LibraryItem
        /// objects and repeating every localization lookup. Two passes therefore yield items that
        /// look alike but are distinct objects, and a language change between passes shows up in
        /// the second one. Callers that need stable identity, or want to avoid repeated lookups,
        /// should materialize the sequence once, for example with ToList. If enumeration stops
        /// early, the remaining items are never built.
        /// </summary>
        public static IEnumerable<LibraryItem> GetLibraryItems()
        {
            // This is the first of the two items whose ItemType is Preset. Each text field tries a
            // localized key first and falls back to the English literal after ??, so a missing
            // translation still gives readable text. The Tags initializer has no new, so the
            // compiler turns it into Add calls on the collection that LibraryItem already holds;
            // if that property were null, creating the object would throw. GeneratePages is a
            // lambda, so the two BuiltinPages calls run only when it is invoked. Each invocation
            // builds a new List in the order given, with the streaming page first.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.Preset,
                Category = "STARTER_PROFILES",
                DisplayName = LocalizationManager.GetString("LibName_StreamerEssentials") ?? "Streamer Essentials",
                Description = LocalizationManager.GetString("LibDesc_StreamerEssentials") ?? "A complete profile designed for content creators and streamers, featuring OBS shortcuts, media controls, and an app launcher.",
                Tags = { LocalizationManager.GetString("LibTag_Streaming") ?? "Streaming", LocalizationManager.GetString("LibTag_OBS") ?? "OBS", LocalizationManager.GetString("LibTag_Twitch") ?? "Twitch", LocalizationManager.GetString("LibTag_Media") ?? "Media" },
                GeneratePages = () => new List<Page>
                {
                    BuiltinPages.GenerateStreamingControlsPage(),
                    BuiltinPages.GenerateAppLauncherPage()
                }
            };

            // This preset has the same shape as the first one and differs in its texts, its three
            // tags and its first generated page. Both presets end with the app launcher page, so
            // GenerateAppLauncherPage is called once each time either lambda is invoked.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.Preset,
                Category = "STARTER_PROFILES",
                DisplayName = LocalizationManager.GetString("LibName_OfficeProductivity") ?? "Office Productivity",
                Description = LocalizationManager.GetString("LibDesc_OfficeProductivity") ?? "A profile tailored for office workers, with meeting controls and shortcuts for common applications.",
                Tags = { LocalizationManager.GetString("LibTag_Office") ?? "Office", LocalizationManager.GetString("LibTag_Work") ?? "Work", LocalizationManager.GetString("LibTag_Productivity") ?? "Productivity" },
                GeneratePages = () => new List<Page>
                {
                    BuiltinPages.GenerateMeetingControlsPage(),
                    BuiltinPages.GenerateAppLauncherPage()
                }
            };

            // --- SYSTEM & POWER ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_Power") ?? "", DisplayName = LocalizationManager.GetString("Btn_209"), GenerateAction = () => BuiltinMacros.CreateCommand("SYSTEM_ACTION", "command", "shutdown") };
            // Every entry in this group follows the same pattern. It is a MacroBundle under the
            // SYSTEM_OS key, with the Sub_Power subcategory and an empty-string fallback. Its
            // label is looked up by its Btn key with no fallback. Its GenerateAction lambda builds
            // one SYSTEM_ACTION command whose command parameter carries the action name. If
            // GetString returns null for a Btn key, DisplayName is stored as null, whereas a null
            // subcategory becomes an empty string.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_Power") ?? "", DisplayName = LocalizationManager.GetString("Btn_210"), GenerateAction = () => BuiltinMacros.CreateCommand("SYSTEM_ACTION", "command", "restart") };
            // Action names such as restart and sleep are lowercase strings passed unchanged, so
            // renaming one here changes the value every generated command carries.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_Power") ?? "", DisplayName = LocalizationManager.GetString("Btn_211"), GenerateAction = () => BuiltinMacros.CreateCommand("SYSTEM_ACTION", "command", "sleep") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_Power") ?? "", DisplayName = LocalizationManager.GetString("Btn_212"), GenerateAction = () => BuiltinMacros.CreateCommand("SYSTEM_ACTION", "command", "lock") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_Power") ?? "", DisplayName = LocalizationManager.GetString("Btn_213"), GenerateAction = () => BuiltinMacros.CreateCommand("SYSTEM_ACTION", "command", "sign_out") };
            // task_manager, control_panel, settings, file_explorer and show_desktop also sit under
            // Sub_Power, because the whole SYSTEM_OS block passes that one subcategory key. Giving
            // them a group of their own would need a different key on these lines.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_Power") ?? "", DisplayName = LocalizationManager.GetString("Btn_214"), GenerateAction = () => BuiltinMacros.CreateCommand("SYSTEM_ACTION", "command", "task_manager") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_Power") ?? "", DisplayName = LocalizationManager.GetString("Btn_215"), GenerateAction = () => BuiltinMacros.CreateCommand("SYSTEM_ACTION", "command", "control_panel") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_Power") ?? "", DisplayName = LocalizationManager.GetString("Btn_216"), GenerateAction = () => BuiltinMacros.CreateCommand("SYSTEM_ACTION", "command", "settings") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_Power") ?? "", DisplayName = LocalizationManager.GetString("Btn_217"), GenerateAction = () => BuiltinMacros.CreateCommand("SYSTEM_ACTION", "command", "file_explorer") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_Power") ?? "", DisplayName = LocalizationManager.GetString("Btn_218"), GenerateAction = () => BuiltinMacros.CreateCommand("SYSTEM_ACTION", "command", "show_desktop") };
            // --- WINDOW MANAGEMENT ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "WINDOW_MANAGMENT", Subcategory = LocalizationManager.GetString("Sub_Window") ?? "", DisplayName = LocalizationManager.GetString("Btn_219"), GenerateAction = () => BuiltinMacros.CreateCommand("WINDOW_ACTION", "command", "alt_tab") };
            // All seven window entries use the category key spelled WINDOW_MANAGMENT. Matching on
            // a category key compares the exact string, so any filter or grouping on this category
            // has to use the same spelling.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "WINDOW_MANAGMENT", Subcategory = LocalizationManager.GetString("Sub_Window") ?? "", DisplayName = LocalizationManager.GetString("Btn_220"), GenerateAction = () => BuiltinMacros.CreateCommand("WINDOW_ACTION", "command", "snap_left") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "WINDOW_MANAGMENT", Subcategory = LocalizationManager.GetString("Sub_Window") ?? "", DisplayName = LocalizationManager.GetString("Btn_221"), GenerateAction = () => BuiltinMacros.CreateCommand("WINDOW_ACTION", "command", "snap_right") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "WINDOW_MANAGMENT", Subcategory = LocalizationManager.GetString("Sub_Window") ?? "", DisplayName = LocalizationManager.GetString("Btn_222"), GenerateAction = () => BuiltinMacros.CreateCommand("WINDOW_ACTION", "command", "minimize") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "WINDOW_MANAGMENT", Subcategory = LocalizationManager.GetString("Sub_Window") ?? "", DisplayName = LocalizationManager.GetString("Btn_223"), GenerateAction = () => BuiltinMacros.CreateCommand("WINDOW_ACTION", "command", "maximize") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "WINDOW_MANAGMENT", Subcategory = LocalizationManager.GetString("Sub_Window") ?? "", DisplayName = LocalizationManager.GetString("Btn_224"), GenerateAction = () => BuiltinMacros.CreateCommand("WINDOW_ACTION", "command", "restore") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "WINDOW_MANAGMENT", Subcategory = LocalizationManager.GetString("Sub_Window") ?? "", DisplayName = LocalizationManager.GetString("Btn_225"), GenerateAction = () => BuiltinMacros.CreateCommand("WINDOW_ACTION", "command", "close") };
            // --- MEDIA & AUDIO ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "MEDIA_AUDIO", Subcategory = LocalizationManager.GetString("Sub_Media") ?? "", DisplayName = LocalizationManager.GetString("Btn_226"), GenerateAction = () => BuiltinMacros.CreateCommand("MEDIA_ACTION", "command", "play_pause") };
            // The media entries use two subcategory keys. Transport actions use Sub_Media and the
            // three volume entries below use Sub_Volume, so this one category splits into two
            // groups wherever subcategory drives the display.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "MEDIA_AUDIO", Subcategory = LocalizationManager.GetString("Sub_Media") ?? "", DisplayName = LocalizationManager.GetString("Btn_227"), GenerateAction = () => BuiltinMacros.CreateCommand("MEDIA_ACTION", "command", "next") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "MEDIA_AUDIO", Subcategory = LocalizationManager.GetString("Sub_Media") ?? "", DisplayName = LocalizationManager.GetString("Btn_228"), GenerateAction = () => BuiltinMacros.CreateCommand("MEDIA_ACTION", "command", "prev") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "MEDIA_AUDIO", Subcategory = LocalizationManager.GetString("Sub_Volume") ?? "", DisplayName = LocalizationManager.GetString("Btn_229"), GenerateAction = () => BuiltinMacros.CreateCommand("MEDIA_ACTION", "command", "vol_up") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "MEDIA_AUDIO", Subcategory = LocalizationManager.GetString("Sub_Volume") ?? "", DisplayName = LocalizationManager.GetString("Btn_230"), GenerateAction = () => BuiltinMacros.CreateCommand("MEDIA_ACTION", "command", "vol_down") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "MEDIA_AUDIO", Subcategory = LocalizationManager.GetString("Sub_Volume") ?? "", DisplayName = LocalizationManager.GetString("Btn_231"), GenerateAction = () => BuiltinMacros.CreateCommand("MEDIA_ACTION", "command", "mute") };
            // This entry belongs to Sub_Media but emits a LAUNCH_APP command instead of
            // MEDIA_ACTION. Its path value is a bare executable name, and this file does not
            // resolve it to a full location.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "MEDIA_AUDIO", Subcategory = LocalizationManager.GetString("Sub_Media") ?? "", DisplayName = LocalizationManager.GetString("Btn_232"), GenerateAction = () => BuiltinMacros.CreateCommand("LAUNCH_APP", "path", "spotify.exe") };
            // --- BROWSER ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "BROWSER_WEB", Subcategory = LocalizationManager.GetString("Sub_BrowserNav") ?? "", DisplayName = LocalizationManager.GetString("Btn_233"), GenerateAction = () => BuiltinMacros.CreateCommand("BROWSER_ACTION", "url", "https://google.com") };
            // BROWSER_WEB mixes three command types under one subcategory: BROWSER_ACTION with a
            // url parameter, KEYBOARD_MACRO with a keys parameter, and LAUNCH_APP with a path
            // parameter. The parameter name passed to CreateCommand changes with the type. If you
            // copy an entry and change only the first argument, the new type gets paired with a
            // parameter name that this catalogue never uses for it.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "BROWSER_WEB", Subcategory = LocalizationManager.GetString("Sub_BrowserNav") ?? "", DisplayName = LocalizationManager.GetString("Btn_234"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "{F5}") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "BROWSER_WEB", Subcategory = LocalizationManager.GetString("Sub_BrowserNav") ?? "", DisplayName = LocalizationManager.GetString("Btn_235"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^t") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "BROWSER_WEB", Subcategory = LocalizationManager.GetString("Sub_BrowserNav") ?? "", DisplayName = LocalizationManager.GetString("Btn_236"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^w") };
            // The three browser launchers differ only in their label key and executable name.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "BROWSER_WEB", Subcategory = LocalizationManager.GetString("Sub_BrowserNav") ?? "", DisplayName = LocalizationManager.GetString("Btn_237"), GenerateAction = () => BuiltinMacros.CreateCommand("LAUNCH_APP", "path", "chrome.exe") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "BROWSER_WEB", Subcategory = LocalizationManager.GetString("Sub_BrowserNav") ?? "", DisplayName = LocalizationManager.GetString("Btn_238"), GenerateAction = () => BuiltinMacros.CreateCommand("LAUNCH_APP", "path", "msedge.exe") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "BROWSER_WEB", Subcategory = LocalizationManager.GetString("Sub_BrowserNav") ?? "", DisplayName = LocalizationManager.GetString("Btn_239"), GenerateAction = () => BuiltinMacros.CreateCommand("LAUNCH_APP", "path", "firefox.exe") };
            // --- OFFICE & PRODUCTIVITY ---
            // Global Editing
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_240"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^c") };
            // Editing shortcuts are KEYBOARD_MACRO commands whose keys value is passed exactly as
            // written. This file does not parse or check the string, so a mistake in a sequence is
            // not caught here.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_241"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^v") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_242"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^x") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_243"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^z") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_244"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^y") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_245"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^s") };
            // The Btn_246 key labels this entry and also the three F12 entries in the Word, Excel
            // and PowerPoint groups. Changing that translation changes all four labels at once.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_246"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^+s") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_247"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^a") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_248"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^f") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_249"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^p") };

            // Word
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_250"), GenerateAction = () => BuiltinMacros.CreateCommand("LAUNCH_APP", "path", "winword.exe") };
            // ^n appears here and again in the Excel and PowerPoint groups under different label
            // keys. These are separate items with the same keys value, and only their DisplayName
            // tells them apart.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_251"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^n") };
            // Nothing in this command ties the keyboard entry to Word. Only its position after the
            // Word launcher and its label place it in that group.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_246"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "{F12}") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_252"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^h") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_253"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^b") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_254"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^i") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_255"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^u") };

            // Excel
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_256"), GenerateAction = () => BuiltinMacros.CreateCommand("LAUNCH_APP", "path", "excel.exe") };
            // The Word, Excel and PowerPoint blocks each start with a LAUNCH_APP entry followed by
            // keyboard entries. All of them stay in PRODUCTIVITY_OFFICE with the Sub_OfficeEditing
            // subcategory. The source comments are the only separation between them, so a consumer
            // that groups by subcategory sees one combined list.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_257"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^n") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_246"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "{F12}") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_258"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^1") };
            // Keys strings containing symbols, like this one, go to CreateCommand as literal
            // characters; this file applies no escaping or translation.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_259"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "%=") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_260"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^+l") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_261"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "{F2}") };

            // PowerPoint
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_262"), GenerateAction = () => BuiltinMacros.CreateCommand("LAUNCH_APP", "path", "powerpnt.exe") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_263"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^n") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_246"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "{F12}") };
            // {F5} also appears in the browser group. Identical keys values under different labels
            // are independent items, so editing one leaves the other as it is.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_264"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "{F5}") };
            // This value differs from the previous entry's only by a leading + character, which
            // makes it a distinct string stored as written.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_265"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "+{F5}") };
            // {RIGHT}, {LEFT} and {ESC} use the same braced form as the function-key entries. The
            // b and w entries below are single plain characters, and both forms go into the same
            // keys parameter.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_266"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "{RIGHT}") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_267"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "{LEFT}") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_268"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "{ESC}") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_269"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "b") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_270"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "w") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_271"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^m") };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", DisplayName = LocalizationManager.GetString("Btn_272"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "^+d") };

            // --- CUSTOM CATEGORIES MACRO BUNDLES ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "CUSTOM_UNCATEGORIZED", Subcategory = LocalizationManager.GetString("Sub_Uncategorized") ?? "", DisplayName = LocalizationManager.GetString("Btn_273"), GenerateAction = () => BuiltinMacros.CreateCommand("LAUNCH_APP", "path", "notepad.exe") };
            // The whole phrase Hello World, space included, becomes the keys value. This file
            // makes no distinction between text to type and a shortcut sequence; both travel in
            // the same parameter.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "CUSTOM_UNCATEGORIZED", Subcategory = LocalizationManager.GetString("Sub_Uncategorized") ?? "", DisplayName = LocalizationManager.GetString("Btn_274"), GenerateAction = () => BuiltinMacros.CreateCommand("KEYBOARD_MACRO", "keys", "Hello World") };
            // The whole string, arguments included, goes into the single path parameter. No
            // separate argument field is passed, so splitting the executable from its arguments is
            // not done here.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "CUSTOM_UNCATEGORIZED", Subcategory = LocalizationManager.GetString("Sub_Uncategorized") ?? "", DisplayName = LocalizationManager.GetString("Btn_275"), GenerateAction = () => BuiltinMacros.CreateCommand("LAUNCH_APP", "path", "cmd.exe /c echo Hello") };

            // --- WARP AI MACROS ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "DEVELOPER_IT", Subcategory = "Warp AI", DisplayName = "Ask Warp Drive", PreviewIconRef = "fluent:Bot" };

            // --- OFFICE APP MACROS ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = "Word", DisplayName = "Track Changes", PreviewIconRef = "fluent:DocumentEdit" };
            // From the Warp entry onward, items set neither GenerateAction nor GeneratePages. They
            // use literal English strings for subcategory and name instead of localization keys,
            // and add a PreviewIconRef with a fluent: prefix. Code that invokes GenerateAction on
            // these items gets whatever default LibraryItem gives that property.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = "Word", DisplayName = "Accept Suggestion", PreviewIconRef = "fluent:CheckmarkCircle" };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = "Excel", DisplayName = "Insert Formula", PreviewIconRef = "fluent:MathFormula" };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = "Excel", DisplayName = "Sort Data", PreviewIconRef = "fluent:ArrowSort" };

            // --- NOTION MACROS ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = "Notion", DisplayName = "Add Database", PreviewIconRef = "fluent:Database" };
            // The Notion entries sit in PRODUCTIVITY_OFFICE next to the localized
            // Sub_OfficeEditing items but under a literal Notion subcategory. They therefore form
            // their own group, and their labels stay the same whatever the interface language.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = "Notion", DisplayName = "New Page", PreviewIconRef = "fluent:DocumentAdd" };

            // --- OBS MACROS ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "CONTENT_CREATION", Subcategory = "OBS", DisplayName = "Transition / Swap", PreviewIconRef = "fluent:ArrowSwap" };
            // The two scene entries are told apart only by display name and icon reference.
            // Neither carries a scene identifier, since no action is attached.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "CONTENT_CREATION", Subcategory = "OBS", DisplayName = "Switch to Scene 1", PreviewIconRef = "fluent:VideoPerson" };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "CONTENT_CREATION", Subcategory = "OBS", DisplayName = "Switch to Scene 2", PreviewIconRef = "fluent:VideoPersonCall" };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "CONTENT_CREATION", Subcategory = "OBS", DisplayName = "Toggle Source Visibility", PreviewIconRef = "fluent:EyeShow" };

            // --- CAPCUT MACROS ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "CONTENT_CREATION", Subcategory = "CapCut", DisplayName = "Split Clip", PreviewIconRef = "fluent:Cut" };
            
            // --- VPN MACROS ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "DEVELOPER_IT", Subcategory = "VPN", DisplayName = "Kill Switch Toggle", PreviewIconRef = "fluent:LockClosed" };
            
            // --- WIRESHARK MACROS ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "DEVELOPER_IT", Subcategory = "Wireshark", DisplayName = "Analyze Packet", PreviewIconRef = "fluent:DataLine" };
            
            // --- DAW MACROS ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "MEDIA_AUDIO", Subcategory = "DAW", DisplayName = "Toggle Snap to Grid", PreviewIconRef = "fluent:Grid" };
            // This item shares the fluent:Cut icon reference with the CapCut entry. Icon
            // references are plain strings, so reusing one is allowed, and only the labels differ.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "MEDIA_AUDIO", Subcategory = "DAW", DisplayName = "Slice / Split Audio", PreviewIconRef = "fluent:Cut" };
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "MEDIA_AUDIO", Subcategory = "DAW", DisplayName = "Normalize Audio", PreviewIconRef = "fluent:AudioTrack" };
            
            // --- IDE MACROS ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "DEVELOPER_IT", Subcategory = "IDEs", DisplayName = "Launch JetBrains IDE", PreviewIconRef = "fluent:Code" };

            // --- VIDEO EDITING MACROS ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "MEDIA_AUDIO", Subcategory = "Video Editing", DisplayName = "Toggle Snapping", PreviewIconRef = "fluent:Attach" };
            // The Video Editing entries use MEDIA_AUDIO as their category, so they are listed
            // alongside the DAW and media items. Only their literal subcategory groups them apart.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "MEDIA_AUDIO", Subcategory = "Video Editing", DisplayName = "Add Keyframe", PreviewIconRef = "fluent:Diamond" };

            // --- ADDITIONAL APPS ---
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "BROWSER_WEB", Subcategory = "General", DisplayName = "Menu", PreviewIconRef = "fluent:List" };
            // Launch Word sits under the literal Word subcategory with no action. The earlier
            // Btn_250 entry launches winword.exe under Sub_OfficeEditing, and both are yielded as
            // separate items. The iterator ends after this item, which closes the sequence for
            // every consumer.
            yield return new LibraryItem { ItemType = LibraryItemType.MacroBundle, Category = "PRODUCTIVITY_OFFICE", Subcategory = "Word", DisplayName = "Launch Word", PreviewIconRef = "fluent:Document" };
        }
    }
}
