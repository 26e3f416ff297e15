/*
 * Builds premade button-grid pages. Each is a Page with a name, a row and column count, and
 * Buttons that each carry one action. Every Generate method builds its buttons through CreateBtn,
 * which gives each button a fresh GUID and wraps a command type with a one-entry payload. The Page
 * also gets a fresh GUID, so two calls of the same method give pages that share no ids. Labels
 * come from LocalizationManager string keys, many of them shared across pages. The static
 * constructor runs four registration steps, in a fixed order, the first time the class is used.
 */
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Models;
using Button = MacroDeck.Windows.Models.Button;

namespace MacroDeck.Windows.Services;

/// <summary>
/// Provides premade page templates.
/// </summary>
public static partial class PageTemplateManager
{
    /// <summary>
    /// One process-wide list behind a get-only property: callers cannot replace the list, but they
    /// can add or remove entries. Its initializer runs before the static constructor body, so the
    /// list already exists when the registration calls below execute.
    /// </summary>
    public static List<PageTemplate> Templates { get; } = new();

    /// <summary>
    /// The runtime runs this once, before the first access to any static member. If a registration
    /// call throws, the type fails to initialize, and every later access to the class throws
    /// TypeInitializationException instead of running these calls again.
    /// </summary>
    static PageTemplateManager()
    {
        // The four calls run one after another in this order, so any side effects they share
        // happen in this sequence.
        RegisterSinglePages();
        RegisterBlankPages();
        RegisterPacks();
        RegisterWorkflowPacks();
    }

    /// <summary>
    /// Builds one grid cell, drawing a new GUID string for Id on each call, so identical arguments
    /// still give distinct buttons. The payload dictionary holds exactly one entry, payloadKey to
    /// payloadValue. Every call in this file pairs the key with the command type: "command" for
    /// SYSTEM_ACTION, WINDOW_ACTION and MEDIA_ACTION, "path" for LAUNCH_APP, "keys" for
    /// KEYBOARD_MACRO and "url" for BROWSER_ACTION. Row and col are not checked against the page's
    /// Rows and Columns or against other buttons, so each caller keeps its coordinates inside the
    /// grid and distinct.
    /// </summary>
    private static Button CreateBtn(string label, string cmdType, string payloadKey, string payloadValue, int row, int col, string color, string iconRef = "")
    {
        // color is stored as given, a "#RRGGBB" string in every call here. iconRef is passed
        // through unchanged and defaults to the empty string, which several callers also pass
        // explicitly for buttons with no icon.
        return new Button
        {
            Id = Guid.NewGuid().ToString(),
            Row = row,
            Col = col,
            Label = label,
            BgColor = color,
            IconRef = iconRef,
            Action = new ActionItem
            {
                CommandType = cmdType,
                Payload = new Dictionary<string, string> { { payloadKey, payloadValue } }
            }
        };
    }

    // --- Single Utility Pages ---

    private static Page GenerateSystemControlsPage()
    {
        // Nine SYSTEM_ACTION buttons fill the 3 by 3 grid exactly (3 × 3 = 9), rows 0 to 2 and
        // columns 0 to 2. The Buttons collection initializer has no new, so it calls Add on the
        // list the Page already holds and depends on Page creating that list itself. Labels are
        // looked up when the method runs, so the returned page keeps the strings
        // LocalizationManager gave at that moment.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_7"),
            Rows = 3, Columns = 3,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_58"), "SYSTEM_ACTION", "command", "shutdown", 0, 0, "#D32F2F", "fluent:Power"),
                CreateBtn(LocalizationManager.GetString("Btn_59"), "SYSTEM_ACTION", "command", "restart", 0, 1, "#F57C00", "fluent:ArrowClockwise"),
                CreateBtn(LocalizationManager.GetString("Btn_60"), "SYSTEM_ACTION", "command", "sleep", 0, 2, "#512DA8", "fluent:WeatherMoon"),
                CreateBtn(LocalizationManager.GetString("Btn_61"), "SYSTEM_ACTION", "command", "lock", 1, 0, "#455A64", "fluent:LockClosed"),
                CreateBtn(LocalizationManager.GetString("Btn_62"), "SYSTEM_ACTION", "command", "task_manager", 1, 1, "#37474F", ""),
                CreateBtn(LocalizationManager.GetString("Btn_63"), "SYSTEM_ACTION", "command", "show_desktop", 1, 2, "#0288D1", "fluent:Desktop"),
                CreateBtn(LocalizationManager.GetString("Btn_64"), "SYSTEM_ACTION", "command", "settings", 2, 0, "#607D8B", "fluent:Settings"),
                CreateBtn(LocalizationManager.GetString("Btn_65"), "SYSTEM_ACTION", "command", "control_panel", 2, 1, "#546E7A", "fluent:Settings"),
                CreateBtn(LocalizationManager.GetString("Btn_66"), "SYSTEM_ACTION", "command", "file_explorer", 2, 2, "#FBC02D", "fluent:Folder"),
            }
        };
    }

    /// <summary>
    /// Seven WINDOW_ACTION buttons on a 3 by 3 grid: rows 0 and 1 are full, and row 2 holds only
    /// the close button at column 1, leaving cells (2,0) and (2,2) without a button.
    /// </summary>
    private static Page GenerateWindowManagementPage()
    {
        // Snap left and snap right share colour and icon and differ only in their command value,
        // so only the payload tells the two buttons apart.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_8"),
            Rows = 3, Columns = 3,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_67"), "WINDOW_ACTION", "command", "alt_tab", 0, 0, "#1976D2", "fluent:AppsList"),
                CreateBtn(LocalizationManager.GetString("Btn_68"), "WINDOW_ACTION", "command", "minimize", 0, 1, "#FBC02D", ""),
                CreateBtn(LocalizationManager.GetString("Btn_69"), "WINDOW_ACTION", "command", "maximize", 0, 2, "#388E3C", "fluent:Maximize"),
                CreateBtn(LocalizationManager.GetString("Btn_70"), "WINDOW_ACTION", "command", "snap_left", 1, 0, "#0097A7", "fluent:LayoutColumnTwo"),
                CreateBtn(LocalizationManager.GetString("Btn_71"), "WINDOW_ACTION", "command", "restore", 1, 1, "#4CAF50", ""),
                CreateBtn(LocalizationManager.GetString("Btn_72"), "WINDOW_ACTION", "command", "snap_right", 1, 2, "#0097A7", "fluent:LayoutColumnTwo"),
                CreateBtn(LocalizationManager.GetString("Btn_73"), "WINDOW_ACTION", "command", "close", 2, 1, "#D32F2F", "fluent:ShieldDismiss"),
            }
        };
    }

    /// <summary>
    /// The first six buttons are MEDIA_ACTION commands filling rows 0 and 1. The seventh, alone at
    /// (2,1), is a LAUNCH_APP whose "path" payload is a bare executable name rather than a full
    /// path.
    /// </summary>
    private static Page GenerateMediaControlsPage()
    {
        // Label keys Btn_75 to Btn_79 are reused on the content creator page below with the same
        // commands, so a translation change for one of them shows on both pages.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_9"),
            Rows = 3, Columns = 3,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_74"), "MEDIA_ACTION", "command", "prev", 0, 0, "#1976D2", "fluent:Previous"),
                CreateBtn(LocalizationManager.GetString("Btn_75"), "MEDIA_ACTION", "command", "play_pause", 0, 1, "#1565C0", "fluent:Camera"),
                CreateBtn(LocalizationManager.GetString("Btn_76"), "MEDIA_ACTION", "command", "next", 0, 2, "#1976D2", "fluent:Next"),
                CreateBtn(LocalizationManager.GetString("Btn_77"), "MEDIA_ACTION", "command", "vol_down", 1, 0, "#F57C00", "fluent:MicOff"),
                CreateBtn(LocalizationManager.GetString("Btn_78"), "MEDIA_ACTION", "command", "mute", 1, 1, "#D32F2F", "fluent:MicOff"),
                CreateBtn(LocalizationManager.GetString("Btn_79"), "MEDIA_ACTION", "command", "vol_up", 1, 2, "#388E3C", "fluent:Speaker2"),
                CreateBtn(LocalizationManager.GetString("Btn_80"), "LAUNCH_APP", "path", "spotify.exe", 2, 1, "#1DB954", "fluent:Keyboard"),
            }
        };
    }

    /// <summary>
    /// Mixes three action kinds on a 3 by 3 grid: three LAUNCH_APP buttons in row 0, three
    /// KEYBOARD_MACRO buttons in row 1, and one BROWSER_ACTION with a "url" payload at (2,1). Cells
    /// (2,0) and (2,2) stay empty.
    /// </summary>
    private static Page GenerateBrowserControlsPage()
    {
        // The "keys" values are stored as plain text in a notation with prefix characters such as
        // ^, + and % and key names in braces such as {F5}. Nothing here parses or checks them
        // before they go into the payload.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_10"),
            Rows = 3, Columns = 3,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_81"), "LAUNCH_APP", "path", "chrome.exe", 0, 0, "#F4B400", "fluent:Globe"),
                CreateBtn(LocalizationManager.GetString("Btn_82"), "LAUNCH_APP", "path", "msedge.exe", 0, 1, "#0078D7", "fluent:Globe"),
                CreateBtn(LocalizationManager.GetString("Btn_83"), "LAUNCH_APP", "path", "firefox.exe", 0, 2, "#FF7139", "fluent:Globe"),
                CreateBtn(LocalizationManager.GetString("Btn_84"), "KEYBOARD_MACRO", "keys", "^t", 1, 0, "#546E7A", ""),
                CreateBtn(LocalizationManager.GetString("Btn_85"), "KEYBOARD_MACRO", "keys", "{F5}", 1, 1, "#34A853", "fluent:ArrowClockwise"),
                CreateBtn(LocalizationManager.GetString("Btn_86"), "KEYBOARD_MACRO", "keys", "^w", 1, 2, "#EA4335", ""),
                CreateBtn(LocalizationManager.GetString("Btn_87"), "BROWSER_ACTION", "url", "https://google.com", 2, 1, "#4285F4", "fluent:ShieldCheckmark"),
            }
        };
    }

    /// <summary>
    /// Declares 4 rows by 3 columns (12 cells) but places nine buttons, all in rows 0 to 2, so row
    /// 3 has no button. Placement comes from each button's Row and Col, not its list position: the
    /// last three entries sit at (2,1), (2,2) and then (2,0).
    /// </summary>
    private static Page GenerateProductivityShortcutsPage()
    {
        // Label keys Btn_88 to Btn_97 are reused for the same shortcuts on the Word, Excel,
        // PowerPoint, Office and other pages. For example, Btn_94 labels the "^s" button on six
        // pages, so one string key feeds all of those labels.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_11"),
            Rows = 4, Columns = 3,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_88"), "KEYBOARD_MACRO", "keys", "^c", 0, 0, "#7B1FA2", "fluent:Copy"),
                CreateBtn(LocalizationManager.GetString("Btn_89"), "KEYBOARD_MACRO", "keys", "^x", 0, 1, "#8E24AA", "fluent:Cut"),
                CreateBtn(LocalizationManager.GetString("Btn_90"), "KEYBOARD_MACRO", "keys", "^v", 0, 2, "#7B1FA2", "fluent:ClipboardPaste"),
                CreateBtn(LocalizationManager.GetString("Btn_91"), "KEYBOARD_MACRO", "keys", "^z", 1, 0, "#1976D2", "fluent:ArrowUndo"),
                CreateBtn(LocalizationManager.GetString("Btn_92"), "KEYBOARD_MACRO", "keys", "^a", 1, 1, "#1565C0", "fluent:SelectAllOn"),
                CreateBtn(LocalizationManager.GetString("Btn_93"), "KEYBOARD_MACRO", "keys", "^y", 1, 2, "#1976D2", "fluent:ArrowRedo"),
                CreateBtn(LocalizationManager.GetString("Btn_94"), "KEYBOARD_MACRO", "keys", "^s", 2, 1, "#388E3C", "fluent:Save"),
                CreateBtn(LocalizationManager.GetString("Btn_96"), "KEYBOARD_MACRO", "keys", "^+s", 2, 2, "#388E3C", "fluent:SaveCopy"),
                CreateBtn(LocalizationManager.GetString("Btn_97"), "KEYBOARD_MACRO", "keys", "^p", 2, 0, "#546E7A", "fluent:Print"),
            }
        };
    }

    /// <summary>
    /// Sixteen buttons cover each cell of the 4 by 4 grid exactly once, but not in row order: the
    /// entries at (1,3) and (1,2) come near the end of the list. When moving a button, compare its
    /// Row and Col with every other entry, not just its neighbours in the list.
    /// </summary>
    private static Page GenerateWordPage()
    {
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_12"),
            Rows = 4, Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_98"), "LAUNCH_APP", "path", "winword.exe", 0, 0, "#2B579A", "fluent:DocumentWord"),
                CreateBtn(LocalizationManager.GetString("Btn_99"), "KEYBOARD_MACRO", "keys", "^n", 0, 1, "#2B579A", "fluent:DocumentAdd"),
                CreateBtn(LocalizationManager.GetString("Btn_94"), "KEYBOARD_MACRO", "keys", "^s", 0, 2, "#2B579A", "fluent:Save"),
                CreateBtn(LocalizationManager.GetString("Btn_96"), "KEYBOARD_MACRO", "keys", "{F12}", 0, 3, "#2B579A", "fluent:SaveCopy"),
                CreateBtn(LocalizationManager.GetString("Btn_91"), "KEYBOARD_MACRO", "keys", "^z", 1, 0, "#1F3D6C", "fluent:ArrowUndo"),
                CreateBtn(LocalizationManager.GetString("Btn_93"), "KEYBOARD_MACRO", "keys", "^y", 1, 1, "#1F3D6C", "fluent:ArrowRedo"),
                CreateBtn(LocalizationManager.GetString("Btn_89"), "KEYBOARD_MACRO", "keys", "^x", 2, 0, "#142A4D", "fluent:Cut"),
                CreateBtn(LocalizationManager.GetString("Btn_88"), "KEYBOARD_MACRO", "keys", "^c", 2, 1, "#142A4D", "fluent:Copy"),
                CreateBtn(LocalizationManager.GetString("Btn_90"), "KEYBOARD_MACRO", "keys", "^v", 2, 2, "#142A4D", "fluent:ClipboardPaste"),
                CreateBtn(LocalizationManager.GetString("Btn_95"), "KEYBOARD_MACRO", "keys", "^f", 2, 3, "#142A4D", "fluent:ZoomIn"),
                CreateBtn(LocalizationManager.GetString("Btn_100"), "KEYBOARD_MACRO", "keys", "^b", 3, 0, "#2B579A", "fluent:TextBold"),
                CreateBtn(LocalizationManager.GetString("Btn_101"), "KEYBOARD_MACRO", "keys", "^i", 3, 1, "#2B579A", "fluent:TextItalic"),
                CreateBtn(LocalizationManager.GetString("Btn_102"), "KEYBOARD_MACRO", "keys", "^u", 3, 2, "#2B579A", "fluent:TextUnderline"),
                CreateBtn(LocalizationManager.GetString("Btn_92"), "KEYBOARD_MACRO", "keys", "^a", 1, 3, "#2B579A", "fluent:SelectAllOn"),
                CreateBtn(LocalizationManager.GetString("Btn_95"), "KEYBOARD_MACRO", "keys", "^f", 1, 2, "#2B579A", "fluent:ZoomIn"),
                CreateBtn(LocalizationManager.GetString("Btn_103"), "KEYBOARD_MACRO", "keys", "^h", 3, 3, "#2B579A", ""),
            }
        };
    }

    /// <summary>
    /// Rows 0 to 2 place the shortcuts this page shares with the Word page in the same cells, for
    /// example new at (0,1), undo at (1,0), paste at (2,2) and find at (2,3). Row 3 holds keys
    /// found only on this page. All sixteen cells of the 4 by 4 grid are used once.
    /// </summary>
    private static Page GenerateExcelPage()
    {
        // Colours darken by row: #217346 for rows 0 and 3, #175231 for row 1 and #0E341F for row
        // 2. Moving a button to another row means changing its colour too if that pattern is to
        // hold.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_13"),
            Rows = 4, Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_104"), "LAUNCH_APP", "path", "excel.exe", 0, 0, "#217346", "fluent:DataArea"),
                CreateBtn(LocalizationManager.GetString("Btn_105"), "KEYBOARD_MACRO", "keys", "^n", 0, 1, "#217346", "fluent:DocumentAdd"),
                CreateBtn(LocalizationManager.GetString("Btn_94"), "KEYBOARD_MACRO", "keys", "^s", 0, 2, "#217346", "fluent:Save"),
                CreateBtn(LocalizationManager.GetString("Btn_96"), "KEYBOARD_MACRO", "keys", "{F12}", 0, 3, "#217346", "fluent:SaveCopy"),
                CreateBtn(LocalizationManager.GetString("Btn_91"), "KEYBOARD_MACRO", "keys", "^z", 1, 0, "#175231", "fluent:ArrowUndo"),
                CreateBtn(LocalizationManager.GetString("Btn_93"), "KEYBOARD_MACRO", "keys", "^y", 1, 1, "#175231", "fluent:ArrowRedo"),
                CreateBtn(LocalizationManager.GetString("Btn_97"), "KEYBOARD_MACRO", "keys", "^p", 1, 2, "#175231", "fluent:Print"),
                CreateBtn(LocalizationManager.GetString("Btn_92"), "KEYBOARD_MACRO", "keys", "^a", 1, 3, "#175231", "fluent:SelectAllOn"),
                CreateBtn(LocalizationManager.GetString("Btn_89"), "KEYBOARD_MACRO", "keys", "^x", 2, 0, "#0E341F", "fluent:Cut"),
                CreateBtn(LocalizationManager.GetString("Btn_88"), "KEYBOARD_MACRO", "keys", "^c", 2, 1, "#0E341F", "fluent:Copy"),
                CreateBtn(LocalizationManager.GetString("Btn_90"), "KEYBOARD_MACRO", "keys", "^v", 2, 2, "#0E341F", "fluent:ClipboardPaste"),
                CreateBtn(LocalizationManager.GetString("Btn_95"), "KEYBOARD_MACRO", "keys", "^f", 2, 3, "#0E341F", "fluent:ZoomIn"),
                CreateBtn(LocalizationManager.GetString("Btn_106"), "KEYBOARD_MACRO", "keys", "^1", 3, 0, "#217346", "fluent:TableSettings"),
                CreateBtn(LocalizationManager.GetString("Btn_107"), "KEYBOARD_MACRO", "keys", "%=", 3, 1, "#217346", "fluent:MathFormula"),
                CreateBtn(LocalizationManager.GetString("Btn_108"), "KEYBOARD_MACRO", "keys", "^+l", 3, 2, "#217346", "fluent:Filter"),
                CreateBtn(LocalizationManager.GetString("Btn_109"), "KEYBOARD_MACRO", "keys", "{F2}", 3, 3, "#217346", "fluent:Edit"),
            }
        };
    }

    /// <summary>
    /// Row 0 matches the Word and Excel pages (launch, new, save, {F12}), and row 1 starts with
    /// undo and redo. Rows 2 and 3 hold slide-show keys. The "b" and "w" values are single
    /// characters with no prefix or braces. All sixteen cells are used once.
    /// </summary>
    private static Page GeneratePowerPointPage()
    {
        // Colours follow the same row-by-row darkening as the Excel page: #D24726 for rows 0 and
        // 3, #9E341B for row 1 and #6E2312 for row 2.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_14"),
            Rows = 4, Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_110"), "LAUNCH_APP", "path", "powerpnt.exe", 0, 0, "#D24726", "fluent:DocumentPdf"),
                CreateBtn(LocalizationManager.GetString("Btn_111"), "KEYBOARD_MACRO", "keys", "^n", 0, 1, "#D24726", "fluent:DocumentAdd"),
                CreateBtn(LocalizationManager.GetString("Btn_94"), "KEYBOARD_MACRO", "keys", "^s", 0, 2, "#D24726", "fluent:Save"),
                CreateBtn(LocalizationManager.GetString("Btn_96"), "KEYBOARD_MACRO", "keys", "{F12}", 0, 3, "#D24726", "fluent:SaveCopy"),
                CreateBtn(LocalizationManager.GetString("Btn_91"), "KEYBOARD_MACRO", "keys", "^z", 1, 0, "#9E341B", "fluent:ArrowUndo"),
                CreateBtn(LocalizationManager.GetString("Btn_93"), "KEYBOARD_MACRO", "keys", "^y", 1, 1, "#9E341B", "fluent:ArrowRedo"),
                CreateBtn(LocalizationManager.GetString("Btn_97"), "KEYBOARD_MACRO", "keys", "^p", 1, 2, "#9E341B", "fluent:Print"),
                CreateBtn(LocalizationManager.GetString("Btn_112"), "KEYBOARD_MACRO", "keys", "^m", 1, 3, "#9E341B", "fluent:SlideAdd"),
                CreateBtn(LocalizationManager.GetString("Btn_113"), "KEYBOARD_MACRO", "keys", "{F5}", 2, 0, "#6E2312", "fluent:PlayCircle"),
                CreateBtn(LocalizationManager.GetString("Btn_114"), "KEYBOARD_MACRO", "keys", "+{F5}", 2, 1, "#6E2312", "fluent:PlayCircle"),
                CreateBtn(LocalizationManager.GetString("Btn_115"), "KEYBOARD_MACRO", "keys", "{ESC}", 2, 2, "#6E2312", "fluent:Stop"),
                CreateBtn(LocalizationManager.GetString("Btn_116"), "KEYBOARD_MACRO", "keys", "^+d", 2, 3, "#6E2312", "fluent:DocumentCopy"),
                CreateBtn(LocalizationManager.GetString("Btn_117"), "KEYBOARD_MACRO", "keys", "{LEFT}", 3, 0, "#D24726", "fluent:ArrowLeft"),
                CreateBtn(LocalizationManager.GetString("Btn_118"), "KEYBOARD_MACRO", "keys", "{RIGHT}", 3, 1, "#D24726", "fluent:ArrowRight"),
                CreateBtn(LocalizationManager.GetString("Btn_119"), "KEYBOARD_MACRO", "keys", "b", 3, 2, "#D24726", "fluent:DarkTheme"),
                CreateBtn(LocalizationManager.GetString("Btn_120"), "KEYBOARD_MACRO", "keys", "w", 3, 3, "#D24726", "fluent:ColorBackground"),
            }
        };
    }

    /// <summary>
    /// The only page here whose Name is a literal rather than a LocalizationManager lookup, so its
    /// name is the same in every language. Its three launch buttons use the page-name keys Name_12,
    /// Name_13 and Name_14 as labels, so each label matches the name of the Word, Excel or
    /// PowerPoint page.
    /// </summary>
    private static Page GenerateOfficeCombinedPage()
    {
        // Nine buttons fill the 3 by 3 grid: three launchers in row 0, save, {F12} and print in
        // row 1, and undo, redo and new in row 2.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = "Office", // Short generic name "Office"
            Rows = 3, Columns = 3,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Name_12"), "LAUNCH_APP", "path", "winword.exe", 0, 0, "#2B579A", "fluent:DocumentWord"),
                CreateBtn(LocalizationManager.GetString("Name_13"), "LAUNCH_APP", "path", "excel.exe", 0, 1, "#217346", "fluent:DataArea"),
                CreateBtn(LocalizationManager.GetString("Name_14"), "LAUNCH_APP", "path", "powerpnt.exe", 0, 2, "#D24726", "fluent:DocumentPdf"),
                CreateBtn(LocalizationManager.GetString("Btn_94"), "KEYBOARD_MACRO", "keys", "^s", 1, 0, "#388E3C", "fluent:Save"),
                CreateBtn(LocalizationManager.GetString("Btn_96"), "KEYBOARD_MACRO", "keys", "{F12}", 1, 1, "#388E3C", "fluent:SaveCopy"),
                CreateBtn(LocalizationManager.GetString("Btn_97"), "KEYBOARD_MACRO", "keys", "^p", 1, 2, "#546E7A", "fluent:Print"),
                CreateBtn(LocalizationManager.GetString("Btn_91"), "KEYBOARD_MACRO", "keys", "^z", 2, 0, "#1976D2", "fluent:ArrowUndo"),
                CreateBtn(LocalizationManager.GetString("Btn_93"), "KEYBOARD_MACRO", "keys", "^y", 2, 1, "#1976D2", "fluent:ArrowRedo"),
                CreateBtn(LocalizationManager.GetString("Btn_99"), "KEYBOARD_MACRO", "keys", "^n", 2, 2, "#8E24AA", "fluent:DocumentAdd"),
            }
        };
    }


    /// <summary>
    /// Nine buttons on a 3 by 3 grid mixing LAUNCH_APP, SYSTEM_ACTION and KEYBOARD_MACRO. It reuses
    /// the system keys Btn_62 and Btn_63 with the same commands and colours as the system controls
    /// page, but in other cells: task_manager sits at (2,1) here instead of (1,1).
    /// </summary>
    private static Page GenerateDeveloperPage()
    {
        // The cmd.exe and powershell.exe buttons take their labels from Btn_121 and Btn_122. The
        // admin page below labels its cmd.exe button with Btn_125, so the two pages' cmd.exe
        // buttons get their text from different keys.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_16"),
            Rows = 3, Columns = 3,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_121"), "LAUNCH_APP", "path", "cmd.exe", 0, 0, "#212121", "fluent:Delete"),
                CreateBtn(LocalizationManager.GetString("Btn_122"), "LAUNCH_APP", "path", "powershell.exe", 0, 1, "#012456", "fluent:Delete"),
                CreateBtn(LocalizationManager.GetString("Btn_123"), "SYSTEM_ACTION", "command", "file_explorer", 0, 2, "#FBC02D", "fluent:Folder"),
                CreateBtn(LocalizationManager.GetString("Btn_88"), "KEYBOARD_MACRO", "keys", "^c", 1, 0, "#7B1FA2", "fluent:Copy"),
                CreateBtn(LocalizationManager.GetString("Btn_90"), "KEYBOARD_MACRO", "keys", "^v", 1, 1, "#7B1FA2", "fluent:ClipboardPaste"),
                CreateBtn(LocalizationManager.GetString("Btn_95"), "KEYBOARD_MACRO", "keys", "^f", 1, 2, "#7B1FA2", "fluent:ZoomIn"),
                CreateBtn(LocalizationManager.GetString("Btn_63"), "SYSTEM_ACTION", "command", "show_desktop", 2, 0, "#0288D1", "fluent:Desktop"),
                CreateBtn(LocalizationManager.GetString("Btn_62"), "SYSTEM_ACTION", "command", "task_manager", 2, 1, "#37474F", ""),
                CreateBtn(LocalizationManager.GetString("Btn_124"), "LAUNCH_APP", "path", "chrome.exe", 2, 2, "#F4B400", "fluent:Globe"),
            }
        };
    }

    /// <summary>
    /// Nine buttons on a 3 by 3 grid, mostly MEDIA_ACTION and KEYBOARD_MACRO, reusing label keys,
    /// commands and colours from the media and productivity pages. Mute sits at (2,2) here instead
    /// of (1,1) as on the media page.
    /// </summary>
    private static Page GenerateContentCreatorPage()
    {
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_17"),
            Rows = 3, Columns = 3,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_75"), "MEDIA_ACTION", "command", "play_pause", 0, 0, "#1976D2", "fluent:Camera"),
                CreateBtn(LocalizationManager.GetString("Btn_76"), "MEDIA_ACTION", "command", "next", 0, 1, "#1976D2", "fluent:Next"),
                CreateBtn(LocalizationManager.GetString("Btn_79"), "MEDIA_ACTION", "command", "vol_up", 0, 2, "#388E3C", "fluent:Speaker2"),
                CreateBtn(LocalizationManager.GetString("Btn_91"), "KEYBOARD_MACRO", "keys", "^z", 1, 0, "#7B1FA2", "fluent:ArrowUndo"),
                CreateBtn(LocalizationManager.GetString("Btn_93"), "KEYBOARD_MACRO", "keys", "^y", 1, 1, "#7B1FA2", "fluent:ArrowRedo"),
                CreateBtn(LocalizationManager.GetString("Btn_77"), "MEDIA_ACTION", "command", "vol_down", 1, 2, "#F57C00", "fluent:MicOff"),
                CreateBtn(LocalizationManager.GetString("Btn_94"), "KEYBOARD_MACRO", "keys", "^s", 2, 0, "#388E3C", "fluent:Save"),
                CreateBtn(LocalizationManager.GetString("Btn_66"), "SYSTEM_ACTION", "command", "file_explorer", 2, 1, "#FBC02D", "fluent:Folder"),
                CreateBtn(LocalizationManager.GetString("Btn_78"), "MEDIA_ACTION", "command", "mute", 2, 2, "#D32F2F", "fluent:MicOff"),
            }
        };
    }

    /// <summary>
    /// Nine buttons on a 3 by 3 grid. The sign_out command at (2,1) appears on no other page in
    /// this file. The other eight repeat SYSTEM_ACTION or LAUNCH_APP buttons from the system
    /// controls and developer pages, each with the same colour it has there.
    /// </summary>
    private static Page GenerateWindowsAdminPage()
    {
        // As with every Generate method, each call returns a new Page with new button ids, so
        // calling it again gives a second page unrelated to one already stored.
        return new Page
        {
            Id = Guid.NewGuid().ToString(),
            Name = LocalizationManager.GetString("Name_18"),
            Rows = 3, Columns = 3,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_62"), "SYSTEM_ACTION", "command", "task_manager", 0, 0, "#37474F", ""),
                CreateBtn(LocalizationManager.GetString("Btn_65"), "SYSTEM_ACTION", "command", "control_panel", 0, 1, "#546E7A", "fluent:Settings"),
                CreateBtn(LocalizationManager.GetString("Btn_64"), "SYSTEM_ACTION", "command", "settings", 0, 2, "#607D8B", "fluent:Settings"),
                CreateBtn(LocalizationManager.GetString("Btn_122"), "LAUNCH_APP", "path", "powershell.exe", 1, 0, "#012456", "fluent:Delete"),
                CreateBtn(LocalizationManager.GetString("Btn_125"), "LAUNCH_APP", "path", "cmd.exe", 1, 1, "#212121", "fluent:Delete"),
                CreateBtn(LocalizationManager.GetString("Btn_66"), "SYSTEM_ACTION", "command", "file_explorer", 1, 2, "#FBC02D", "fluent:Folder"),
                CreateBtn(LocalizationManager.GetString("Btn_61"), "SYSTEM_ACTION", "command", "lock", 2, 0, "#455A64", "fluent:LockClosed"),
                CreateBtn(LocalizationManager.GetString("Btn_126"), "SYSTEM_ACTION", "command", "sign_out", 2, 1, "#78909C", ""),
                CreateBtn(LocalizationManager.GetString("Btn_59"), "SYSTEM_ACTION", "command", "restart", 2, 2, "#F57C00", "fluent:ArrowClockwise"),
            }
        };
    }
}
