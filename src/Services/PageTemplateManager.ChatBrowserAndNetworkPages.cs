/*
 * Builds ready-made button pages for a set of desktop programs. Each page is a Page with 3 rows
 * and 4 columns holding twelve buttons, and each button is made through CreateBtn with the
 * "KEYBOARD_MACRO" action type and a "keys" parameter. Each generator is a private static method
 * that returns a fresh Page with its own GUID string as Id, so callers elsewhere in
 * PageTemplateManager get an independent object on every call. The generators share no state and
 * can run in any order, though several reuse the same localization keys. Page names and button
 * labels are fetched through LocalizationManager.GetString when a method runs, not stored here.
 */
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Core;

namespace MacroDeck.Windows.Services;

public static partial class PageTemplateManager
{
    // Telegram Desktop Template (4x3)
    private static Page GenerateTelegramPage()
    {
        // The Id comes from Guid.NewGuid().ToString(), a 36-character hyphenated string, so
        // generating this template twice yields two pages with different Ids. The Buttons = { ...
        // } form has no new, so C# calls Add on the collection the Page already holds, in source
        // order; if Page left Buttons null, this would throw a NullReferenceException. In every
        // CreateBtn call the first integer stays within 0–2 and the second within 0–3, matching
        // Rows = 3 and Columns = 4. Counted row by row, position (1, 3) is cell 1 × 4 + 3 = 7 of
        // the twelve cells 0–11.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_111"), // Telegram Desktop
            Rows = 3,
            Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_480"), "KEYBOARD_MACRO", "keys", "^f", 0, 0, "#1E90FF", "fluent:ZoomIn"), // Search
                CreateBtn(LocalizationManager.GetString("Btn_492"), "KEYBOARD_MACRO", "keys", "^n", 0, 1, "#1E90FF", "fluent:ChatAdd"), // New Chat
                CreateBtn(LocalizationManager.GetString("Btn_466"), "KEYBOARD_MACRO", "keys", "^m", 0, 2, "#1E90FF", "fluent:MicOff"), // Mute
                CreateBtn(LocalizationManager.GetString("Btn_493"), "KEYBOARD_MACRO", "keys", "^a", 0, 3, "#1E90FF", "fluent:Archive"), // Archive

                CreateBtn(LocalizationManager.GetString("Btn_486"), "KEYBOARD_MACRO", "keys", "^p", 1, 0, "#1E90FF", "fluent:Attach"), // Attach File
                CreateBtn(LocalizationManager.GetString("Btn_494"), "KEYBOARD_MACRO", "keys", "^{DOWN}", 1, 1, "#1E90FF", "fluent:ArrowDownLeft"), // Next Chat
                CreateBtn(LocalizationManager.GetString("Btn_495"), "KEYBOARD_MACRO", "keys", "^{UP}", 1, 2, "#1E90FF", "fluent:ArrowUpRight"), // Prev Chat
                CreateBtn(LocalizationManager.GetString("Btn_496"), "KEYBOARD_MACRO", "keys", "^{ENTER}", 1, 3, "#1E90FF", "fluent:Send"), // Send Message

                CreateBtn(LocalizationManager.GetString("Btn_497"), "KEYBOARD_MACRO", "keys", "^o", 2, 0, "#1E90FF", "fluent:Attach"), // Send Media
                CreateBtn(LocalizationManager.GetString("Btn_498"), "KEYBOARD_MACRO", "keys", "^r", 2, 1, "#1E90FF", "fluent:Mic"),
                CreateBtn(LocalizationManager.GetString("Btn_465"), "KEYBOARD_MACRO", "keys", "^w", 2, 2, "#1E90FF", "fluent:ShieldDismiss"), // Close Chat
                CreateBtn(LocalizationManager.GetString("Btn_499"), "KEYBOARD_MACRO", "keys", "^l", 2, 3, "#1E90FF", "fluent:LockClosed") // Lock
            }
        };
    }

    // Chrome Template (4x3)
    private static Page GenerateChromePage()
    {
        // Only the label key, key string, grid position, color and icon vary from button to
        // button; the action type and parameter name are the same literals throughout. The key
        // strings combine prefix symbols such as ^, + and % with a single character or a
        // brace-wrapped key name such as {F12}. How they become keystrokes is left to whatever
        // reads the "keys" parameter. All twelve buttons repeat one color string, so recoloring
        // the page means editing twelve arguments. Changing Rows or Columns without moving buttons
        // would leave positions that no longer fit the grid.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_112"), // Chrome Browser
            Rows = 3,
            Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_500"), "KEYBOARD_MACRO", "keys", "^t", 0, 0, "#FF6347", "fluent:Camera"), // New Tab
                CreateBtn(LocalizationManager.GetString("Btn_501"), "KEYBOARD_MACRO", "keys", "^w", 0, 1, "#FF6347", "fluent:Stop"), // Close Tab
                CreateBtn(LocalizationManager.GetString("Btn_502"), "KEYBOARD_MACRO", "keys", "^h", 0, 2, "#FF6347", "fluent:ArrowClockwise"), // History
                CreateBtn(LocalizationManager.GetString("Btn_503"), "KEYBOARD_MACRO", "keys", "{F12}", 0, 3, "#FF6347", "fluent:Settings"), // DevTools

                CreateBtn(LocalizationManager.GetString("Btn_504"), "KEYBOARD_MACRO", "keys", "^d", 1, 0, "#FF6347", "fluent:ZoomIn"), // Bookmark
                CreateBtn(LocalizationManager.GetString("Btn_505"), "KEYBOARD_MACRO", "keys", "^+n", 1, 1, "#FF6347", "fluent:ArrowRight"), // Incognito
                CreateBtn(LocalizationManager.GetString("Btn_506"), "KEYBOARD_MACRO", "keys", "^r", 1, 2, "#FF6347", "fluent:ArrowUpRight"), // Reload
                CreateBtn(LocalizationManager.GetString("Btn_507"), "KEYBOARD_MACRO", "keys", "^+r", 1, 3, "#FF6347", "fluent:ArrowDownLeft"), // Hard Reload

                CreateBtn(LocalizationManager.GetString("Btn_409"), "KEYBOARD_MACRO", "keys", "^=", 2, 0, "#FF6347", "fluent:ZoomIn"), // Zoom In
                CreateBtn(LocalizationManager.GetString("Btn_410"), "KEYBOARD_MACRO", "keys", "^-", 2, 1, "#FF6347", "fluent:ZoomOut"), // Zoom Out
                CreateBtn(LocalizationManager.GetString("Btn_508"), "KEYBOARD_MACRO", "keys", "^j", 2, 2, "#FF6347", "fluent:Filter"), // Downloads
                CreateBtn(LocalizationManager.GetString("Btn_509"), "KEYBOARD_MACRO", "keys", "^f", 2, 3, "#FF6347", "fluent:ZoomIn") // Find
            }
        };
    }

    // Microsoft Edge Template (4x3)
    private static Page GenerateEdgePage()
    {
        // Most label keys here, Btn_500 to Btn_509 plus Btn_409 and Btn_410, are the same keys the
        // page above passes to LocalizationManager.GetString. Editing one of those localized texts
        // therefore changes the label on every page that uses the key. Apart from the page name
        // key and the color string, this page differs from the one above only at position (1, 1),
        // where the label key becomes Btn_510 and the icon becomes "fluent:ZoomOut". The key
        // strings there, and in every other cell, match the page above.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_113"), // Microsoft Edge
            Rows = 3,
            Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_500"), "KEYBOARD_MACRO", "keys", "^t", 0, 0, "#FF00FF", "fluent:Camera"), // New Tab
                CreateBtn(LocalizationManager.GetString("Btn_501"), "KEYBOARD_MACRO", "keys", "^w", 0, 1, "#FF00FF", "fluent:Stop"), // Close Tab
                CreateBtn(LocalizationManager.GetString("Btn_502"), "KEYBOARD_MACRO", "keys", "^h", 0, 2, "#FF00FF", "fluent:ArrowClockwise"), // History
                CreateBtn(LocalizationManager.GetString("Btn_503"), "KEYBOARD_MACRO", "keys", "{F12}", 0, 3, "#FF00FF", "fluent:Settings"), // DevTools

                CreateBtn(LocalizationManager.GetString("Btn_504"), "KEYBOARD_MACRO", "keys", "^d", 1, 0, "#FF00FF", "fluent:ZoomIn"), // Bookmark
                CreateBtn(LocalizationManager.GetString("Btn_510"), "KEYBOARD_MACRO", "keys", "^+n", 1, 1, "#FF00FF", "fluent:ZoomOut"), // InPrivate
                CreateBtn(LocalizationManager.GetString("Btn_506"), "KEYBOARD_MACRO", "keys", "^r", 1, 2, "#FF00FF", "fluent:ArrowUpRight"), // Reload
                CreateBtn(LocalizationManager.GetString("Btn_507"), "KEYBOARD_MACRO", "keys", "^+r", 1, 3, "#FF00FF", "fluent:ArrowDownLeft"), // Hard Reload

                CreateBtn(LocalizationManager.GetString("Btn_409"), "KEYBOARD_MACRO", "keys", "^=", 2, 0, "#FF00FF", "fluent:ZoomIn"), // Zoom In
                CreateBtn(LocalizationManager.GetString("Btn_410"), "KEYBOARD_MACRO", "keys", "^-", 2, 1, "#FF00FF", "fluent:ZoomOut"), // Zoom Out
                CreateBtn(LocalizationManager.GetString("Btn_508"), "KEYBOARD_MACRO", "keys", "^j", 2, 2, "#FF00FF", "fluent:Filter"), // Downloads
                CreateBtn(LocalizationManager.GetString("Btn_509"), "KEYBOARD_MACRO", "keys", "^f", 2, 3, "#FF00FF", "fluent:ZoomIn") // Find
            }
        };
    }

    // Firefox Template (4x3)
    private static Page GenerateFirefoxPage()
    {
        // Uses the same grid as the two browser pages above, with its own page name key and color
        // string. The cell at (1, 1) is the only one whose label key, key string and icon all
        // change, here to Btn_511, "^+p" and "fluent:Maximize". Each page is built by its own
        // method with its own literal arguments and no shared helper list. A change made to one of
        // these similar pages is therefore not carried over to the others, and each method has to
        // be edited separately to keep them aligned.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_114"), // Firefox
            Rows = 3,
            Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_500"), "KEYBOARD_MACRO", "keys", "^t", 0, 0, "#00BFFF", "fluent:Camera"), // New Tab
                CreateBtn(LocalizationManager.GetString("Btn_501"), "KEYBOARD_MACRO", "keys", "^w", 0, 1, "#00BFFF", "fluent:Stop"), // Close Tab
                CreateBtn(LocalizationManager.GetString("Btn_502"), "KEYBOARD_MACRO", "keys", "^h", 0, 2, "#00BFFF", "fluent:ArrowClockwise"), // History
                CreateBtn(LocalizationManager.GetString("Btn_503"), "KEYBOARD_MACRO", "keys", "{F12}", 0, 3, "#00BFFF", "fluent:Settings"), // DevTools

                CreateBtn(LocalizationManager.GetString("Btn_504"), "KEYBOARD_MACRO", "keys", "^d", 1, 0, "#00BFFF", "fluent:ZoomIn"), // Bookmark
                CreateBtn(LocalizationManager.GetString("Btn_511"), "KEYBOARD_MACRO", "keys", "^+p", 1, 1, "#00BFFF", "fluent:Maximize"), // Private Window
                CreateBtn(LocalizationManager.GetString("Btn_506"), "KEYBOARD_MACRO", "keys", "^r", 1, 2, "#00BFFF", "fluent:ArrowUpRight"), // Reload
                CreateBtn(LocalizationManager.GetString("Btn_507"), "KEYBOARD_MACRO", "keys", "^+r", 1, 3, "#00BFFF", "fluent:ArrowDownLeft"), // Hard Reload

                CreateBtn(LocalizationManager.GetString("Btn_409"), "KEYBOARD_MACRO", "keys", "^=", 2, 0, "#00BFFF", "fluent:ZoomIn"), // Zoom In
                CreateBtn(LocalizationManager.GetString("Btn_410"), "KEYBOARD_MACRO", "keys", "^-", 2, 1, "#00BFFF", "fluent:ZoomOut"), // Zoom Out
                CreateBtn(LocalizationManager.GetString("Btn_508"), "KEYBOARD_MACRO", "keys", "^j", 2, 2, "#00BFFF", "fluent:Filter"), // Downloads
                CreateBtn(LocalizationManager.GetString("Btn_509"), "KEYBOARD_MACRO", "keys", "^f", 2, 3, "#00BFFF", "fluent:ZoomIn") // Find
            }
        };
    }

    // Brave Browser Template (4x3)
    private static Page GenerateBravePage()
    {
        // Same layout as the other browser pages, built again from literals. Its (1, 1) button
        // pairs the Btn_511 label key used by the page above with the "^+n" key string used by the
        // first two browser pages. Label key and key string are chosen independently for each
        // cell: the same label key can be bound to different keys on different pages. Btn_511 also
        // labels buttons on three later pages, so its localized text appears in all of those
        // places. Besides that cell, only Name_115 and the color string differ.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_115"), // Brave Browser
            Rows = 3,
            Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_500"), "KEYBOARD_MACRO", "keys", "^t", 0, 0, "#FF4500", "fluent:Camera"), // New Tab
                CreateBtn(LocalizationManager.GetString("Btn_501"), "KEYBOARD_MACRO", "keys", "^w", 0, 1, "#FF4500", "fluent:Stop"), // Close Tab
                CreateBtn(LocalizationManager.GetString("Btn_502"), "KEYBOARD_MACRO", "keys", "^h", 0, 2, "#FF4500", "fluent:ArrowClockwise"), // History
                CreateBtn(LocalizationManager.GetString("Btn_503"), "KEYBOARD_MACRO", "keys", "{F12}", 0, 3, "#FF4500", "fluent:Settings"), // DevTools

                CreateBtn(LocalizationManager.GetString("Btn_504"), "KEYBOARD_MACRO", "keys", "^d", 1, 0, "#FF4500", "fluent:ZoomIn"), // Bookmark
                CreateBtn(LocalizationManager.GetString("Btn_511"), "KEYBOARD_MACRO", "keys", "^+n", 1, 1, "#FF4500", "fluent:Maximize"), // Private Window
                CreateBtn(LocalizationManager.GetString("Btn_506"), "KEYBOARD_MACRO", "keys", "^r", 1, 2, "#FF4500", "fluent:ArrowUpRight"), // Reload
                CreateBtn(LocalizationManager.GetString("Btn_507"), "KEYBOARD_MACRO", "keys", "^+r", 1, 3, "#FF4500", "fluent:ArrowDownLeft"), // Hard Reload

                CreateBtn(LocalizationManager.GetString("Btn_409"), "KEYBOARD_MACRO", "keys", "^=", 2, 0, "#FF4500", "fluent:ZoomIn"), // Zoom In
                CreateBtn(LocalizationManager.GetString("Btn_410"), "KEYBOARD_MACRO", "keys", "^-", 2, 1, "#FF4500", "fluent:ZoomOut"), // Zoom Out
                CreateBtn(LocalizationManager.GetString("Btn_508"), "KEYBOARD_MACRO", "keys", "^j", 2, 2, "#FF4500", "fluent:Filter"), // Downloads
                CreateBtn(LocalizationManager.GetString("Btn_509"), "KEYBOARD_MACRO", "keys", "^f", 2, 3, "#FF4500", "fluent:ZoomIn") // Find
            }
        };
    }

    // Wireshark Template (4x3)
    private static Page GenerateWiresharkPage()
    {
        // The twelve label keys run Btn_500 to Btn_511 in cell order, the same keys used on the
        // browser pages above. The visible labels therefore come from those shared localized
        // entries, and any text change to them shows up here as well. Cells (0, 0) and (0, 1) both
        // pass the key string "^e", so those two buttons differ only in label key and icon. Cells
        // (2, 1) and (2, 2) reuse the "^=" and "^-" key strings that the browser pages also bind.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_200"), // Wireshark
            Rows = 3,
            Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_500"), "KEYBOARD_MACRO", "keys", "^e", 0, 0, "#48D1CC", "fluent:Camera"), // Start Capture
                CreateBtn(LocalizationManager.GetString("Btn_501"), "KEYBOARD_MACRO", "keys", "^e", 0, 1, "#48D1CC", "fluent:Stop"), // Stop Capture
                CreateBtn(LocalizationManager.GetString("Btn_502"), "KEYBOARD_MACRO", "keys", "^r", 0, 2, "#48D1CC", "fluent:ArrowClockwise"), // Restart Capture
                CreateBtn(LocalizationManager.GetString("Btn_503"), "KEYBOARD_MACRO", "keys", "^k", 0, 3, "#48D1CC", "fluent:Settings"), // Capture Options

                CreateBtn(LocalizationManager.GetString("Btn_504"), "KEYBOARD_MACRO", "keys", "^f", 1, 0, "#48D1CC", "fluent:ZoomIn"), // Find Packet
                CreateBtn(LocalizationManager.GetString("Btn_505"), "KEYBOARD_MACRO", "keys", "^g", 1, 1, "#48D1CC", "fluent:ArrowRight"), // Find Next
                CreateBtn(LocalizationManager.GetString("Btn_506"), "KEYBOARD_MACRO", "keys", "^{HOME}", 1, 2, "#48D1CC", "fluent:ArrowUpRight"), // Go to First Packet
                CreateBtn(LocalizationManager.GetString("Btn_507"), "KEYBOARD_MACRO", "keys", "^{END}", 1, 3, "#48D1CC", "fluent:ArrowDownLeft"), // Go to Last Packet

                CreateBtn(LocalizationManager.GetString("Btn_508"), "KEYBOARD_MACRO", "keys", "^/", 2, 0, "#48D1CC", "fluent:Filter"), // Apply Filter
                CreateBtn(LocalizationManager.GetString("Btn_509"), "KEYBOARD_MACRO", "keys", "^=", 2, 1, "#48D1CC", "fluent:ZoomIn"), // Zoom In
                CreateBtn(LocalizationManager.GetString("Btn_510"), "KEYBOARD_MACRO", "keys", "^-", 2, 2, "#48D1CC", "fluent:ZoomOut"), // Zoom Out
                CreateBtn(LocalizationManager.GetString("Btn_511"), "KEYBOARD_MACRO", "keys", "{F11}", 2, 3, "#48D1CC", "fluent:Maximize") // Full Screen
            }
        };
    }

    // Windows Terminal Template (4x3)
    private static Page GenerateWindowsTerminalPage()
    {
        // Introduces label keys Btn_512 to Btn_522 and reuses Btn_509 in the last cell. Several of
        // these new keys (Btn_512, Btn_513, Btn_515, Btn_517) are passed again by later pages, so
        // renaming their localized text affects those pages too. Key strings here stack more than
        // one prefix symbol before the key, as in "^+{TAB}", "^+{DOWN}" or "+%d". They are handed
        // to CreateBtn unchanged like every other key string in this class. Two buttons pass an
        // empty icon argument instead of a "fluent:" name.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_201"), // Windows Terminal
            Rows = 3,
            Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_512"), "KEYBOARD_MACRO", "keys", "^+t", 0, 0, "#008080", ""), // New Tab
                CreateBtn(LocalizationManager.GetString("Btn_513"), "KEYBOARD_MACRO", "keys", "^+w", 0, 1, "#008080", ""), // Close Tab
                CreateBtn(LocalizationManager.GetString("Btn_514"), "KEYBOARD_MACRO", "keys", "+%d", 0, 2, "#008080", "fluent:SplitVertical"), // Split Horizontal
                CreateBtn(LocalizationManager.GetString("Btn_515"), "KEYBOARD_MACRO", "keys", "^+f", 0, 3, "#008080", "fluent:ZoomIn"), // Find

                CreateBtn(LocalizationManager.GetString("Btn_516"), "KEYBOARD_MACRO", "keys", "^+p", 1, 0, "#008080", "fluent:Wrench"), // Command Palette
                CreateBtn(LocalizationManager.GetString("Btn_517"), "KEYBOARD_MACRO", "keys", "^,", 1, 1, "#008080", "fluent:Settings"), // Settings
                CreateBtn(LocalizationManager.GetString("Btn_518"), "KEYBOARD_MACRO", "keys", "^+{DOWN}", 1, 2, "#008080", "fluent:ArrowDownLeft"), // Scroll Down
                CreateBtn(LocalizationManager.GetString("Btn_519"), "KEYBOARD_MACRO", "keys", "^+{UP}", 1, 3, "#008080", "fluent:ArrowUpRight"), // Scroll Up

                CreateBtn(LocalizationManager.GetString("Btn_520"), "KEYBOARD_MACRO", "keys", "^{TAB}", 2, 0, "#008080", "fluent:ArrowRight"), // Next Tab
                CreateBtn(LocalizationManager.GetString("Btn_521"), "KEYBOARD_MACRO", "keys", "^+{TAB}", 2, 1, "#008080", "fluent:ArrowLeft"), // Prev Tab
                CreateBtn(LocalizationManager.GetString("Btn_522"), "KEYBOARD_MACRO", "keys", "^l", 2, 2, "#008080", "fluent:Delete"), // Clear Screen
                CreateBtn(LocalizationManager.GetString("Btn_509"), "KEYBOARD_MACRO", "keys", "^=", 2, 3, "#008080", "fluent:ZoomIn") // Zoom In
            }
        };
    }

    // FileZilla Template (4x3)
    private static Page GenerateFileZillaPage()
    {
        // Shares label keys with neighbouring pages: Btn_515, Btn_517, Btn_512 and Btn_513 with
        // the page above, and Btn_524, Btn_526, Btn_527 and Btn_528 with the page below. The same
        // label key is not tied to one key string. For example, Btn_524 is bound to "{F5}" here
        // but to "^r" on the next page. Cells (2, 1) and (2, 2) both pass "^t", so a press on
        // either sends the same key string. Only the label key and icon set the two buttons apart.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_202"), // FileZilla
            Rows = 3,
            Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_523"), "KEYBOARD_MACRO", "keys", "^s", 0, 0, "#556B2F", "fluent:Globe"), // Quickconnect
                CreateBtn(LocalizationManager.GetString("Btn_524"), "KEYBOARD_MACRO", "keys", "{F5}", 0, 1, "#556B2F", "fluent:ArrowClockwise"), // Refresh
                CreateBtn(LocalizationManager.GetString("Btn_525"), "KEYBOARD_MACRO", "keys", "^r", 0, 2, "#556B2F", "fluent:ArrowClockwise"), // Reload remote
                CreateBtn(LocalizationManager.GetString("Btn_526"), "KEYBOARD_MACRO", "keys", "^d", 0, 3, "#556B2F", "fluent:ShieldDismiss"), // Disconnect

                CreateBtn(LocalizationManager.GetString("Btn_515"), "KEYBOARD_MACRO", "keys", "^f", 1, 0, "#556B2F", "fluent:ZoomIn"), // Search filenames
                CreateBtn(LocalizationManager.GetString("Btn_527"), "KEYBOARD_MACRO", "keys", "^b", 1, 1, "#556B2F", "fluent:Bookmark"), // Bookmarks
                CreateBtn(LocalizationManager.GetString("Btn_517"), "KEYBOARD_MACRO", "keys", "^e", 1, 2, "#556B2F", "fluent:Settings"), // Settings
                CreateBtn(LocalizationManager.GetString("Btn_528"), "KEYBOARD_MACRO", "keys", "^q", 1, 3, "#556B2F", "fluent:List"), // Queue manager

                CreateBtn(LocalizationManager.GetString("Btn_529"), "KEYBOARD_MACRO", "keys", "^m", 2, 0, "#556B2F", "fluent:List"), // Messages
                CreateBtn(LocalizationManager.GetString("Btn_530"), "KEYBOARD_MACRO", "keys", "^t", 2, 1, "#556B2F", "fluent:Folder"), // Create dir
                CreateBtn(LocalizationManager.GetString("Btn_512"), "KEYBOARD_MACRO", "keys", "^t", 2, 2, "#556B2F", ""), // New Tab
                CreateBtn(LocalizationManager.GetString("Btn_513"), "KEYBOARD_MACRO", "keys", "^w", 2, 3, "#556B2F", "") // Close Tab
            }
        };
    }

    // WinSCP Template (4x3)
    private static Page GenerateWinSCPPage()
    {
        // Cells (0, 2) and (0, 3) both pass "{F5}", and differ only in label key and icon. Key
        // strings mix prefix symbols with brace-wrapped keys, as in "%{F3}", "+{F2}" and "^%p",
        // where two prefixes precede one character. Btn_528 is bound to "^%q" here but to "^q" on
        // the page above, so editing one page's key string leaves the other unchanged. Unlike the
        // page above, every button here passes a non-empty "fluent:" icon name.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_203"), // WinSCP
            Rows = 3,
            Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_531"), "KEYBOARD_MACRO", "keys", "^n", 0, 0, "#2E8B57", "fluent:Add"), // New session
                CreateBtn(LocalizationManager.GetString("Btn_524"), "KEYBOARD_MACRO", "keys", "^r", 0, 1, "#2E8B57", "fluent:ArrowClockwise"), // Refresh
                CreateBtn(LocalizationManager.GetString("Btn_532"), "KEYBOARD_MACRO", "keys", "{F5}", 0, 2, "#2E8B57", "fluent:CloudArrowUp"), // Upload
                CreateBtn(LocalizationManager.GetString("Btn_533"), "KEYBOARD_MACRO", "keys", "{F5}", 0, 3, "#2E8B57", "fluent:CloudArrowDown"), // Download

                CreateBtn(LocalizationManager.GetString("Btn_526"), "KEYBOARD_MACRO", "keys", "^+d", 1, 0, "#2E8B57", "fluent:ShieldDismiss"), // Disconnect
                CreateBtn(LocalizationManager.GetString("Btn_515"), "KEYBOARD_MACRO", "keys", "%{F3}", 1, 1, "#2E8B57", "fluent:ZoomIn"), // Find file
                CreateBtn(LocalizationManager.GetString("Btn_527"), "KEYBOARD_MACRO", "keys", "^b", 1, 2, "#2E8B57", "fluent:Bookmark"), // Bookmarks
                CreateBtn(LocalizationManager.GetString("Btn_534"), "KEYBOARD_MACRO", "keys", "^%p", 1, 3, "#2E8B57", "fluent:Settings"), // Preferences

                CreateBtn(LocalizationManager.GetString("Btn_528"), "KEYBOARD_MACRO", "keys", "^%q", 2, 0, "#2E8B57", "fluent:List"), // Schedulers
                CreateBtn(LocalizationManager.GetString("Btn_535"), "KEYBOARD_MACRO", "keys", "^s", 2, 1, "#2E8B57", "fluent:CloudSync"), // Sync
                CreateBtn(LocalizationManager.GetString("Btn_536"), "KEYBOARD_MACRO", "keys", "+{F2}", 2, 2, "#2E8B57", "fluent:BranchCompare"), // Compare dirs
                CreateBtn(LocalizationManager.GetString("Btn_537"), "KEYBOARD_MACRO", "keys", "{F4}", 2, 3, "#2E8B57", "fluent:Edit") // Edit
            }
        };
    }

    // TeamViewer Template (4x3)
    private static Page GenerateTeamViewerPage()
    {
        // Label keys Btn_542 to Btn_547 are shared with the page below. At positions (1, 2) and
        // (1, 3) both pages pass identical label key, key string and icon, differing only in
        // color. Two pairs of cells repeat a key string: "^c" at (0, 2) and (1, 0), and "^m" at
        // (2, 0) and (2, 1). Btn_503, the label key of the browser pages' {F12} cell, labels a
        // "^o" button here. The first key string is passed to CreateBtn exactly as written, like
        // the others.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_204"), // TeamViewer
            Rows = 3,
            Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_538"), "KEYBOARD_MACRO", "keys", "^{%}{DEL}", 0, 0, "#3CB371", "fluent:Warning"), // Remote Restart
                CreateBtn(LocalizationManager.GetString("Btn_511"), "KEYBOARD_MACRO", "keys", "^{F11}", 0, 1, "#3CB371", "fluent:Maximize"), // Fullscreen
                CreateBtn(LocalizationManager.GetString("Btn_539"), "KEYBOARD_MACRO", "keys", "^c", 0, 2, "#3CB371", "fluent:Chat"), // Chat
                CreateBtn(LocalizationManager.GetString("Btn_540"), "KEYBOARD_MACRO", "keys", "^f", 0, 3, "#3CB371", "fluent:ArrowSwap"), // File transfer

                CreateBtn(LocalizationManager.GetString("Btn_541"), "KEYBOARD_MACRO", "keys", "^c", 1, 0, "#3CB371", "fluent:People"), // Collab menu
                CreateBtn(LocalizationManager.GetString("Btn_503"), "KEYBOARD_MACRO", "keys", "^o", 1, 1, "#3CB371", "fluent:Settings"), // Options
                CreateBtn(LocalizationManager.GetString("Btn_542"), "KEYBOARD_MACRO", "keys", "%{F4}", 1, 2, "#3CB371", "fluent:ShieldDismiss"), // Disconnect
                CreateBtn(LocalizationManager.GetString("Btn_543"), "KEYBOARD_MACRO", "keys", "%{DOWN}", 1, 3, "#3CB371", ""), // Minimize

                CreateBtn(LocalizationManager.GetString("Btn_544"), "KEYBOARD_MACRO", "keys", "^m", 2, 0, "#3CB371", "fluent:Desktop"), // Take Screenshot
                CreateBtn(LocalizationManager.GetString("Btn_545"), "KEYBOARD_MACRO", "keys", "^m", 2, 1, "#3CB371", "fluent:MicOff"), // Mute
                CreateBtn(LocalizationManager.GetString("Btn_546"), "KEYBOARD_MACRO", "keys", "^v", 2, 2, "#3CB371", "fluent:Video"), // Video
                CreateBtn(LocalizationManager.GetString("Btn_547"), "KEYBOARD_MACRO", "keys", "^r", 2, 3, "#3CB371", "fluent:Record") // Recording
            }
        };
    }

    // AnyDesk Template (4x3)
    private static Page GenerateAnyDeskPage()
    {
        // Uses the same label keys as the page above for several cells, but Btn_545 and Btn_547
        // swap places: Btn_547 sits at (2, 1) and Btn_545 at (2, 2). Three key strings appear
        // twice each: "^+f" at (0, 0) and (0, 2), "^+a" at (0, 3) and (2, 3), and "^+m" at (2, 0)
        // and (2, 2). In each of those pairs the buttons differ only in label key and icon. Every
        // key string here except the two at (1, 2) and (1, 3) starts with the same two prefix
        // symbols, "^+".
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_205"), // AnyDesk
            Rows = 3,
            Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_511"), "KEYBOARD_MACRO", "keys", "^+f", 0, 0, "#20B2AA", "fluent:Maximize"), // Toggle Fullscreen
                CreateBtn(LocalizationManager.GetString("Btn_539"), "KEYBOARD_MACRO", "keys", "^+c", 0, 1, "#20B2AA", "fluent:Chat"), // Chat
                CreateBtn(LocalizationManager.GetString("Btn_540"), "KEYBOARD_MACRO", "keys", "^+f", 0, 2, "#20B2AA", "fluent:ArrowSwap"), // File Transfer
                CreateBtn(LocalizationManager.GetString("Btn_548"), "KEYBOARD_MACRO", "keys", "^+a", 0, 3, "#20B2AA", "fluent:People"), // Access Control

                CreateBtn(LocalizationManager.GetString("Btn_517"), "KEYBOARD_MACRO", "keys", "^+s", 1, 0, "#20B2AA", "fluent:Settings"), // Settings
                CreateBtn(LocalizationManager.GetString("Btn_549"), "KEYBOARD_MACRO", "keys", "^+i", 1, 1, "#20B2AA", "fluent:Info"), // Performance Monitor
                CreateBtn(LocalizationManager.GetString("Btn_542"), "KEYBOARD_MACRO", "keys", "%{F4}", 1, 2, "#20B2AA", "fluent:ShieldDismiss"), // Disconnect
                CreateBtn(LocalizationManager.GetString("Btn_543"), "KEYBOARD_MACRO", "keys", "%{DOWN}", 1, 3, "#20B2AA", ""), // Minimize

                CreateBtn(LocalizationManager.GetString("Btn_544"), "KEYBOARD_MACRO", "keys", "^+m", 2, 0, "#20B2AA", "fluent:Desktop"), // Screenshot
                CreateBtn(LocalizationManager.GetString("Btn_547"), "KEYBOARD_MACRO", "keys", "^+r", 2, 1, "#20B2AA", "fluent:Record"), // Recording
                CreateBtn(LocalizationManager.GetString("Btn_545"), "KEYBOARD_MACRO", "keys", "^+m", 2, 2, "#20B2AA", "fluent:MicOff"), // Block input
                CreateBtn(LocalizationManager.GetString("Btn_550"), "KEYBOARD_MACRO", "keys", "^+a", 2, 3, "#20B2AA", "fluent:Menu") // Menu
            }
        };
    }
}
