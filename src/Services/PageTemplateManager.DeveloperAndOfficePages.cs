/*
 * Builds eleven ready-made shortcut pages as private static factory methods of
 * PageTemplateManager. Every method follows the same path. It creates a Page with a fresh Guid
 * string id, a name looked up through LocalizationManager, and a 3-row by 4-column grid, then
 * fills Buttons with twelve CreateBtn results. Each CreateBtn call receives a localized label, the
 * action type "KEYBOARD_MACRO", the parameter key "keys", a key string, a zero-based row and
 * column, a hex color and an icon id. The methods share no state and need no call order, and each
 * call returns a new Page.
 */
using System;
using System.Collections.Generic;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Core;

namespace MacroDeck.Windows.Services;

public static partial class PageTemplateManager
{
    /// <summary>
    /// Lays out twelve buttons in row-major order, from (0,0) to (2,3), so every cell of the 3 by 4
    /// grid is filled exactly once, and all of them use "#32CD32". Several label keys are not
    /// unique to this page: Btn_139 also appears on the Notion page, and Btn_131 also appears on
    /// the JetBrains and Docker pages. Editing those resource strings therefore renames buttons on
    /// several pages at once.
    /// </summary>
    private static Page GenerateVSCodePage()
    {
        // Buttons = { ... } is a collection initializer, so it calls Add on the collection that
        // Page already holds rather than assigning a new one. If Page did not create Buttons
        // itself, construction would throw NullReferenceException here. Rows times Columns is 12,
        // which matches the twelve entries.
        return new Page
        {
            Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_50"), Rows = 3, Columns = 4,
            Buttons = { 
                CreateBtn(LocalizationManager.GetString("Btn_130"), "KEYBOARD_MACRO", "keys", "^+p", 0, 0, "#32CD32", "fluent:Wrench"),
                CreateBtn(LocalizationManager.GetString("Btn_131"), "KEYBOARD_MACRO", "keys", "^`", 0, 1, "#32CD32", "fluent:Delete"),
                CreateBtn(LocalizationManager.GetString("Btn_132"), "KEYBOARD_MACRO", "keys", "^+f", 0, 2, "#32CD32", "fluent:ZoomIn"),
                CreateBtn(LocalizationManager.GetString("Btn_133"), "KEYBOARD_MACRO", "keys", "^,", 0, 3, "#32CD32", "fluent:Settings"),
                CreateBtn(LocalizationManager.GetString("Btn_134"), "KEYBOARD_MACRO", "keys", "^/", 1, 0, "#32CD32", "fluent:CommentAdd"),
                CreateBtn(LocalizationManager.GetString("Btn_135"), "KEYBOARD_MACRO", "keys", "+!f", 1, 1, "#32CD32", "fluent:TextAlignLeft"),
                CreateBtn(LocalizationManager.GetString("Btn_136"), "KEYBOARD_MACRO", "keys", "^p", 1, 2, "#32CD32", "fluent:Document"),
                CreateBtn(LocalizationManager.GetString("Btn_137"), "KEYBOARD_MACRO", "keys", "^g", 1, 3, "#32CD32", "fluent:List"),
                CreateBtn(LocalizationManager.GetString("Btn_138"), "KEYBOARD_MACRO", "keys", "^w", 2, 0, "#32CD32", "fluent:ShieldDismiss"),
                CreateBtn(LocalizationManager.GetString("Btn_139"), "KEYBOARD_MACRO", "keys", "^+n", 2, 1, "#32CD32", "fluent:WindowNew"),
                CreateBtn(LocalizationManager.GetString("Btn_140"), "KEYBOARD_MACRO", "keys", "^+e", 2, 2, "#32CD32", "fluent:Folder"),
                CreateBtn(LocalizationManager.GetString("Btn_141"), "KEYBOARD_MACRO", "keys", "^+g", 2, 3, "#32CD32", "fluent:Branch")
            }
        };
    }

    /// <summary>
    /// Shares more label keys than any other page. Btn_143 through Btn_146 return on the JetBrains
    /// page, Btn_142 on the Docker page, and Btn_134 and Btn_135 on the VS Code page, so one label
    /// text ends up bound to different key strings depending on the page. Btn_134 and Btn_151 both
    /// use the "fluent:CommentAdd" icon.
    /// </summary>
    private static Page GenerateVisualStudioPage()
    {
        // C# escaping matters in "^\\e": the doubled backslash is one character, so the string
        // passed on is ^, \, e (three characters). Strings such as "^k^c" pack two ^-prefixed
        // chords into one value. Whether they are sent one after the other depends on whatever
        // consumes the "keys" value, not on this method.
        return new Page
        {
            Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_51"), Rows = 3, Columns = 4,
            Buttons = { 
                CreateBtn(LocalizationManager.GetString("Btn_142"), "KEYBOARD_MACRO", "keys", "^+b", 0, 0, "#007ACC", "fluent:Wrench"),
                CreateBtn(LocalizationManager.GetString("Btn_143"), "KEYBOARD_MACRO", "keys", "^{F5}", 0, 1, "#007ACC", "fluent:Camera"),
                CreateBtn(LocalizationManager.GetString("Btn_144"), "KEYBOARD_MACRO", "keys", "{F5}", 0, 2, "#007ACC", "fluent:ArrowStepIn"),
                CreateBtn(LocalizationManager.GetString("Btn_145"), "KEYBOARD_MACRO", "keys", "{F10}", 0, 3, "#007ACC", "fluent:ArrowNext"),
                CreateBtn(LocalizationManager.GetString("Btn_146"), "KEYBOARD_MACRO", "keys", "{F11}", 1, 0, "#007ACC", "fluent:ArrowDownLeft"),
                CreateBtn(LocalizationManager.GetString("Btn_147"), "KEYBOARD_MACRO", "keys", "+{F11}", 1, 1, "#007ACC", "fluent:ArrowUpRight"),
                CreateBtn(LocalizationManager.GetString("Btn_148"), "KEYBOARD_MACRO", "keys", "+{F5}", 1, 2, "#007ACC", "fluent:Stop"),
                CreateBtn(LocalizationManager.GetString("Btn_149"), "KEYBOARD_MACRO", "keys", "^\\e", 1, 3, "#007ACC", "fluent:Warning"),
                CreateBtn(LocalizationManager.GetString("Btn_150"), "KEYBOARD_MACRO", "keys", "^+f", 2, 0, "#007ACC", "fluent:ZoomIn"),
                CreateBtn(LocalizationManager.GetString("Btn_134"), "KEYBOARD_MACRO", "keys", "^k^c", 2, 1, "#007ACC", "fluent:CommentAdd"),
                CreateBtn(LocalizationManager.GetString("Btn_151"), "KEYBOARD_MACRO", "keys", "^k^u", 2, 2, "#007ACC", "fluent:CommentAdd"),
                CreateBtn(LocalizationManager.GetString("Btn_135"), "KEYBOARD_MACRO", "keys", "^k^d", 2, 3, "#007ACC", "fluent:TextAlignLeft")
            }
        };
    }

    /// <summary>
    /// The trailing comments name the command each row is meant for. The first entry,
    /// "{SHIFT}{SHIFT}", is made only of two braced SHIFT tokens with no other key. It is the only
    /// string in the document built that way, so any change to how braced tokens are parsed affects
    /// it first.
    /// </summary>
    private static Page GenerateJetBrainsPage()
    {
        // Guid.NewGuid().ToString() uses the default hyphenated 36-character format. Calling the
        // method twice therefore yields two pages with different Id values even though every other
        // field matches.
        return new Page
        {
            Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_52"), Rows = 3, Columns = 4,
            Buttons = { 
                CreateBtn(LocalizationManager.GetString("Btn_152"), "KEYBOARD_MACRO", "keys", "{SHIFT}{SHIFT}", 0, 0, "#5C2D91", "fluent:ZoomIn"), // Search anywhere
                CreateBtn(LocalizationManager.GetString("Btn_153"), "KEYBOARD_MACRO", "keys", "^+a", 0, 1, "#5C2D91", "fluent:ZoomIn"), // Find Action
                CreateBtn(LocalizationManager.GetString("Btn_143"), "KEYBOARD_MACRO", "keys", "+{F10}", 0, 2, "#5C2D91", "fluent:Camera"), // Run
                CreateBtn(LocalizationManager.GetString("Btn_144"), "KEYBOARD_MACRO", "keys", "+{F9}", 0, 3, "#5C2D91", "fluent:ArrowStepIn"), // Debug
                CreateBtn(LocalizationManager.GetString("Btn_145"), "KEYBOARD_MACRO", "keys", "{F8}", 1, 0, "#5C2D91", "fluent:ArrowNext"), // Step Over
                CreateBtn(LocalizationManager.GetString("Btn_146"), "KEYBOARD_MACRO", "keys", "{F7}", 1, 1, "#5C2D91", "fluent:ArrowDownLeft"), // Step In
                CreateBtn(LocalizationManager.GetString("Btn_154"), "KEYBOARD_MACRO", "keys", "^{F2}", 1, 2, "#5C2D91", "fluent:Stop"), // Stop
                CreateBtn(LocalizationManager.GetString("Btn_155"), "KEYBOARD_MACRO", "keys", "^%t", 1, 3, "#5C2D91", "fluent:Wrench"), // Refactor
                CreateBtn(LocalizationManager.GetString("Btn_156"), "KEYBOARD_MACRO", "keys", "^%l", 2, 0, "#5C2D91", "fluent:TextAlignLeft"), // Reformat
                CreateBtn(LocalizationManager.GetString("Btn_157"), "KEYBOARD_MACRO", "keys", "!{F7}", 2, 1, "#5C2D91", "fluent:ZoomIn"), // Find Usages
                CreateBtn(LocalizationManager.GetString("Btn_158"), "KEYBOARD_MACRO", "keys", "%1", 2, 2, "#5C2D91", "fluent:Folder"), // Proj view
                CreateBtn(LocalizationManager.GetString("Btn_131"), "KEYBOARD_MACRO", "keys", "%{F12}", 2, 3, "#5C2D91", "fluent:Delete")  // Terminal
            }
        };
    }

    /// <summary>
    /// Every key string on this page starts with ^, and only the letter or the added + changes
    /// between entries, for example "^k" versus "^+k". Btn_166 is shared with the Postman page, so
    /// its text must suit both uses.
    /// </summary>
    private static Page GenerateGitPage()
    {
        // The label arguments are the results of LocalizationManager.GetString, not the resource
        // keys. CreateBtn only ever sees already-resolved text for the language that is active
        // when this method runs.
        return new Page
        {
            Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_53"), Rows = 3, Columns = 4,
            Buttons = { 
                CreateBtn(LocalizationManager.GetString("Btn_159"), "KEYBOARD_MACRO", "keys", "^k", 0, 0, "#F1502F", "fluent:Tag"), // Commit
                CreateBtn(LocalizationManager.GetString("Btn_160"), "KEYBOARD_MACRO", "keys", "^+k", 0, 1, "#F1502F", "fluent:ArrowUpRight"), // Commit amend
                CreateBtn(LocalizationManager.GetString("Btn_161"), "KEYBOARD_MACRO", "keys", "^t", 0, 2, "#F1502F", "fluent:ArrowDownLeft"), // Pull
                CreateBtn(LocalizationManager.GetString("Btn_162"), "KEYBOARD_MACRO", "keys", "^f", 0, 3, "#F1502F", "fluent:CloudSync"), // Fetch
                CreateBtn(LocalizationManager.GetString("Btn_163"), "KEYBOARD_MACRO", "keys", "^+b", 1, 0, "#F1502F", "fluent:Branch"), // Checkout branch
                CreateBtn(LocalizationManager.GetString("Btn_164"), "KEYBOARD_MACRO", "keys", "^+s", 1, 1, "#F1502F", "fluent:Archive"), // Stash
                CreateBtn(LocalizationManager.GetString("Btn_165"), "KEYBOARD_MACRO", "keys", "^+p", 1, 2, "#F1502F", "fluent:Desktop"), // Stash pop
                CreateBtn(LocalizationManager.GetString("Btn_166"), "KEYBOARD_MACRO", "keys", "^h", 1, 3, "#F1502F", "fluent:History"), // Rebase
                CreateBtn(LocalizationManager.GetString("Btn_167"), "KEYBOARD_MACRO", "keys", "^s", 2, 0, "#F1502F", "fluent:Info"), // Status
                CreateBtn(LocalizationManager.GetString("Btn_168"), "KEYBOARD_MACRO", "keys", "^a", 2, 1, "#F1502F", "fluent:Add"), // Add
                CreateBtn(LocalizationManager.GetString("Btn_169"), "KEYBOARD_MACRO", "keys", "^p", 2, 2, "#F1502F", "fluent:CloudSync"), // Push
                CreateBtn(LocalizationManager.GetString("Btn_170"), "KEYBOARD_MACRO", "keys", "^d", 2, 3, "#F1502F", "fluent:ShieldDismiss") // Restore (Discard)
            }
        };
    }

    /// <summary>
    /// Mixes ^-prefixed chords with the braced named key "{DEL}". It reuses Btn_154 from the
    /// JetBrains page, Btn_142 from the Visual Studio page, and Btn_131 from the VS Code and
    /// JetBrains pages. A label change on any of those pages shows up here too.
    /// </summary>
    private static Page GenerateDockerPage()
    {
        // The color "#0db7ed" uses lowercase hex digits, while the other pages use uppercase. Code
        // that compares color strings as text rather than by value would treat this page's color
        // as different from an equal uppercase one.
        return new Page
        {
            Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_54"), Rows = 3, Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_171"), "KEYBOARD_MACRO", "keys", "^1", 0, 0, "#0db7ed", "fluent:Box"), // Containers
                CreateBtn(LocalizationManager.GetString("Btn_172"), "KEYBOARD_MACRO", "keys", "^2", 0, 1, "#0db7ed", "fluent:Image"), // Images
                CreateBtn(LocalizationManager.GetString("Btn_173"), "KEYBOARD_MACRO", "keys", "^3", 0, 2, "#0db7ed", "fluent:Database"), // Volumes
                CreateBtn(LocalizationManager.GetString("Btn_174"), "KEYBOARD_MACRO", "keys", "^s", 0, 3, "#0db7ed", "fluent:Camera"), // Resources
                CreateBtn(LocalizationManager.GetString("Btn_154"), "KEYBOARD_MACRO", "keys", "^q", 1, 0, "#0db7ed", "fluent:Stop"), // Stop
                CreateBtn(LocalizationManager.GetString("Btn_175"), "KEYBOARD_MACRO", "keys", "^r", 1, 1, "#0db7ed", "fluent:ArrowClockwise"), // Run
                CreateBtn(LocalizationManager.GetString("Btn_176"), "KEYBOARD_MACRO", "keys", "{DEL}", 1, 2, "#0db7ed", "fluent:Delete"),
                CreateBtn(LocalizationManager.GetString("Btn_177"), "KEYBOARD_MACRO", "keys", "^l", 1, 3, "#0db7ed", "fluent:List"), // Logs
                CreateBtn(LocalizationManager.GetString("Btn_178"), "KEYBOARD_MACRO", "keys", "^i", 2, 0, "#0db7ed", "fluent:ZoomIn"), // Inspect
                CreateBtn(LocalizationManager.GetString("Btn_179"), "KEYBOARD_MACRO", "keys", "^p", 2, 1, "#0db7ed", "fluent:Delete"), 
                CreateBtn(LocalizationManager.GetString("Btn_142"), "KEYBOARD_MACRO", "keys", "^b", 2, 2, "#0db7ed", "fluent:Wrench"), // Build
                CreateBtn(LocalizationManager.GetString("Btn_131"), "KEYBOARD_MACRO", "keys", "^t", 2, 3, "#0db7ed", "fluent:Delete")  // Terminal
            }
        };
    }

    /// <summary>
    /// In "%^c" the % comes before the ^, whereas the JetBrains page writes "^%t" with ^ first.
    /// Modifier order is therefore not consistent across templates. Btn_180 is shared with the
    /// Outlook page, where it pairs with "%s" instead of "^{ENTER}".
    /// </summary>
    private static Page GeneratePostmanPage()
    {
        // "^{ENTER}" uses braces to name a key, and "^\\" reduces to the two characters ^ and \
        // after C# escaping. Btn_188 carries the same "^\\" string and label on the Notion page.
        return new Page
        {
            Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_55"), Rows = 3, Columns = 4,
            Buttons = { 
                CreateBtn(LocalizationManager.GetString("Btn_180"), "KEYBOARD_MACRO", "keys", "^{ENTER}", 0, 0, "#FF6C37", "fluent:Send"), // Send
                CreateBtn(LocalizationManager.GetString("Btn_181"), "KEYBOARD_MACRO", "keys", "^n", 0, 1, "#FF6C37", "fluent:Add"), // New Tab
                CreateBtn(LocalizationManager.GetString("Btn_182"), "KEYBOARD_MACRO", "keys", "^t", 0, 2, "#FF6C37", ""),
                CreateBtn(LocalizationManager.GetString("Btn_183"), "KEYBOARD_MACRO", "keys", "^w", 0, 3, "#FF6C37", ""),
                CreateBtn(LocalizationManager.GetString("Btn_184"), "KEYBOARD_MACRO", "keys", "^s", 1, 0, "#FF6C37", "fluent:Save"), // Save
                CreateBtn(LocalizationManager.GetString("Btn_185"), "KEYBOARD_MACRO", "keys", "^e", 1, 1, "#FF6C37", "fluent:Settings"), 
                CreateBtn(LocalizationManager.GetString("Btn_186"), "KEYBOARD_MACRO", "keys", "%^c", 1, 2, "#FF6C37", "fluent:Delete"),
                CreateBtn(LocalizationManager.GetString("Btn_166"), "KEYBOARD_MACRO", "keys", "^h", 1, 3, "#FF6C37", "fluent:History"), // History
                CreateBtn(LocalizationManager.GetString("Btn_187"), "KEYBOARD_MACRO", "keys", "^f", 2, 0, "#FF6C37", "fluent:ZoomIn"), // Find
                CreateBtn(LocalizationManager.GetString("Btn_188"), "KEYBOARD_MACRO", "keys", "^\\", 2, 1, "#FF6C37", "fluent:PanelLeft"), // Toggle Sidebar
                CreateBtn(LocalizationManager.GetString("Btn_189"), "KEYBOARD_MACRO", "keys", "^k", 2, 2, "#FF6C37", "fluent:Food"), // Clear console
                CreateBtn(LocalizationManager.GetString("Btn_190"), "KEYBOARD_MACRO", "keys", "^r", 2, 3, "#FF6C37", "fluent:Camera")  // Reload
            }
        };
    }

    /// <summary>
    /// Most entries here carry no modifier prefix. Strings such as "dd", "00" and "ii" are two
    /// plain characters rather than a single chord, so this page depends on the key sender passing
    /// multi-character text through in order. The first two buttons share the "fluent:Camera" icon
    /// and differ only in the ^ or + before "{ENTER}".
    /// </summary>
    private static Page GenerateJupyterPage()
    {
        // "^-" is the ^ prefix followed by a hyphen, and "+m" uses + on a plain letter. Every
        // other entry on this page other than the two "{ENTER}" strings is a bare character or
        // character pair.
        return new Page
        {
            Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_56"), Rows = 3, Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_191"), "KEYBOARD_MACRO", "keys", "^{ENTER}", 0, 0, "#F37626", "fluent:Camera"), // Run cell
                CreateBtn(LocalizationManager.GetString("Btn_192"), "KEYBOARD_MACRO", "keys", "+{ENTER}", 0, 1, "#F37626", "fluent:Camera"), // Run and next
                CreateBtn(LocalizationManager.GetString("Btn_193"), "KEYBOARD_MACRO", "keys", "a", 0, 2, "#F37626", "fluent:ArrowUpRight"), // Insert above
                CreateBtn(LocalizationManager.GetString("Btn_194"), "KEYBOARD_MACRO", "keys", "b", 0, 3, "#F37626", "fluent:ArrowDownLeft"),
                CreateBtn(LocalizationManager.GetString("Btn_195"), "KEYBOARD_MACRO", "keys", "dd", 1, 0, "#F37626", "fluent:Delete"), // Delete Cell
                CreateBtn(LocalizationManager.GetString("Btn_196"), "KEYBOARD_MACRO", "keys", "z", 1, 1, "#F37626", "fluent:ArrowUndo"), // Undo
                CreateBtn(LocalizationManager.GetString("Btn_197"), "KEYBOARD_MACRO", "keys", "m", 1, 2, "#F37626", "fluent:TextT"), // Markdown
                CreateBtn(LocalizationManager.GetString("Btn_198"), "KEYBOARD_MACRO", "keys", "y", 1, 3, "#F37626", "fluent:Sparkle"), // Code mode
                CreateBtn(LocalizationManager.GetString("Btn_199"), "KEYBOARD_MACRO", "keys", "00", 2, 0, "#F37626", "fluent:ArrowClockwise"), // Restart kernel
                CreateBtn(LocalizationManager.GetString("Btn_200"), "KEYBOARD_MACRO", "keys", "ii", 2, 1, "#F37626", "fluent:Stop"), // Interrupt kernel
                CreateBtn(LocalizationManager.GetString("Btn_201"), "KEYBOARD_MACRO", "keys", "+m", 2, 2, "#F37626", "fluent:Merge"), // Merge cell
                CreateBtn(LocalizationManager.GetString("Btn_202"), "KEYBOARD_MACRO", "keys", "^-", 2, 3, "#F37626", "fluent:SplitVertical") // Split cell
            }
        };
    }

    /// <summary>
    /// Contains the only "{INSERT}" braced key and is the only page where "%s" appears. Label keys
    /// overlap heavily with other pages: Btn_206 with Notion and Slack, Btn_210 with Notion, Slack
    /// and Trello, Btn_176 with Docker, and Btn_180 with Postman.
    /// </summary>
    private static Page GenerateOutlookPage()
    {
        // Positions run from row 0 to 2 and column 0 to 3. Adding a thirteenth button would need
        // Rows or Columns raised, or an existing cell reused.
        return new Page
        {
            Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_57"), Rows = 3, Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_203"), "KEYBOARD_MACRO", "keys", "^n", 0, 0, "#0078D7", "fluent:MailAdd"), // New Email
                CreateBtn(LocalizationManager.GetString("Btn_204"), "KEYBOARD_MACRO", "keys", "^r", 0, 1, "#0078D7", "fluent:ArrowReply"), // Reply
                CreateBtn(LocalizationManager.GetString("Btn_205"), "KEYBOARD_MACRO", "keys", "^+r", 0, 2, "#0078D7", "fluent:ArrowReplyAll"), // Reply All
                CreateBtn(LocalizationManager.GetString("Btn_206"), "KEYBOARD_MACRO", "keys", "^f", 0, 3, "#0078D7", "fluent:ArrowRight"), // Forward
                CreateBtn(LocalizationManager.GetString("Btn_180"), "KEYBOARD_MACRO", "keys", "%s", 1, 0, "#0078D7", "fluent:Send"), // Send
                CreateBtn(LocalizationManager.GetString("Btn_207"), "KEYBOARD_MACRO", "keys", "^2", 1, 1, "#0078D7", "fluent:Calendar"), // Calendar
                CreateBtn(LocalizationManager.GetString("Btn_208"), "KEYBOARD_MACRO", "keys", "^1", 1, 2, "#0078D7", "fluent:Mail"), // Mail
                CreateBtn(LocalizationManager.GetString("Btn_209"), "KEYBOARD_MACRO", "keys", "^3", 1, 3, "#0078D7", "fluent:People"), // People
                CreateBtn(LocalizationManager.GetString("Btn_210"), "KEYBOARD_MACRO", "keys", "^e", 2, 0, "#0078D7", "fluent:ZoomIn"), // Search
                CreateBtn(LocalizationManager.GetString("Btn_211"), "KEYBOARD_MACRO", "keys", "{INSERT}", 2, 1, "#0078D7", "fluent:Flag"), // Flag
                CreateBtn(LocalizationManager.GetString("Btn_176"), "KEYBOARD_MACRO", "keys", "^d", 2, 2, "#0078D7", "fluent:Delete"),
                CreateBtn(LocalizationManager.GetString("Btn_212"), "KEYBOARD_MACRO", "keys", "^q", 2, 3, "#0078D7", "fluent:MailRead") // Mark as read
            }
        };
    }

    /// <summary>
    /// The bottom row's key strings "^+1" to "^+4" differ only in their final digit. In "^[" and
    /// "^]" the square brackets are literal characters, not the braces that mark named keys
    /// elsewhere, so they are not parsed as key names.
    /// </summary>
    private static Page GenerateNotionPage()
    {
        // Draws six of its labels from keys used on other pages: Btn_139, Btn_188, Btn_206,
        // Btn_210, Btn_214 and Btn_215. Only the name key Name_58 and the remaining labels are
        // unique here.
        return new Page
        {
            Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_58"), Rows = 3, Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_213"), "KEYBOARD_MACRO", "keys", "^n", 0, 0, "#4A154B", "fluent:DocumentAdd"), // New Page
                CreateBtn(LocalizationManager.GetString("Btn_210"), "KEYBOARD_MACRO", "keys", "^p", 0, 1, "#4A154B", "fluent:ZoomIn"), // Quick find
                CreateBtn(LocalizationManager.GetString("Btn_139"), "KEYBOARD_MACRO", "keys", "^+n", 0, 2, "#4A154B", "fluent:WindowNew"), // New window
                CreateBtn(LocalizationManager.GetString("Btn_214"), "KEYBOARD_MACRO", "keys", "^w", 0, 3, "#4A154B", "fluent:ShieldDismiss"), // Close
                CreateBtn(LocalizationManager.GetString("Btn_188"), "KEYBOARD_MACRO", "keys", "^\\", 1, 0, "#4A154B", "fluent:PanelLeft"), // Toggle sidebar
                CreateBtn(LocalizationManager.GetString("Btn_215"), "KEYBOARD_MACRO", "keys", "^[", 1, 1, "#4A154B", "fluent:ArrowLeft"), // Back
                CreateBtn(LocalizationManager.GetString("Btn_206"), "KEYBOARD_MACRO", "keys", "^]", 1, 2, "#4A154B", "fluent:ArrowRight"), // Forward
                CreateBtn(LocalizationManager.GetString("Btn_216"), "KEYBOARD_MACRO", "keys", "^+l", 1, 3, "#4A154B", "fluent:WeatherMoon"), // Dark mode
                CreateBtn(LocalizationManager.GetString("Btn_217"), "KEYBOARD_MACRO", "keys", "^+1", 2, 0, "#4A154B", "fluent:TextT"), // H1
                CreateBtn(LocalizationManager.GetString("Btn_218"), "KEYBOARD_MACRO", "keys", "^+2", 2, 1, "#4A154B", "fluent:TextT"), // H2
                CreateBtn(LocalizationManager.GetString("Btn_219"), "KEYBOARD_MACRO", "keys", "^+3", 2, 2, "#4A154B", "fluent:TextT"), // H3
                CreateBtn(LocalizationManager.GetString("Btn_220"), "KEYBOARD_MACRO", "keys", "^+4", 2, 3, "#4A154B", "fluent:TasksApp") // To-do
            }
        };
    }

    /// <summary>
    /// Every key string begins with ^, and most add +. The last two entries repeat the Notion
    /// page's "^[" and "^]" strings together with the same Btn_215 and Btn_206 labels.
    /// </summary>
    private static Page GenerateSlackPage()
    {
        // The whole page uses the single color "#0079BF". The Id is regenerated on every call, so
        // callers cannot rely on it to match a page built earlier.
        return new Page
        {
            Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_59"), Rows = 3, Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_221"), "KEYBOARD_MACRO", "keys", "^k", 0, 0, "#0079BF", "fluent:AppsList"), // Jump to
                CreateBtn(LocalizationManager.GetString("Btn_222"), "KEYBOARD_MACRO", "keys", "^+k", 0, 1, "#0079BF", "fluent:Chat"), // Direct message
                CreateBtn(LocalizationManager.GetString("Btn_223"), "KEYBOARD_MACRO", "keys", "^+a", 0, 2, "#0079BF", "fluent:MailUnread"), // Activity
                CreateBtn(LocalizationManager.GetString("Btn_224"), "KEYBOARD_MACRO", "keys", "^+t", 0, 3, "#0079BF", "fluent:ChatMultiple"), // Threads
                CreateBtn(LocalizationManager.GetString("Btn_210"), "KEYBOARD_MACRO", "keys", "^f", 1, 0, "#0079BF", "fluent:ZoomIn"), // Search
                CreateBtn(LocalizationManager.GetString("Btn_225"), "KEYBOARD_MACRO", "keys", "^+m", 1, 1, "#0079BF", "fluent:Mention"), // Mentions & reactions
                CreateBtn(LocalizationManager.GetString("Btn_226"), "KEYBOARD_MACRO", "keys", "^+s", 1, 2, "#0079BF", "fluent:Bookmark"), // Saved items
                CreateBtn(LocalizationManager.GetString("Btn_227"), "KEYBOARD_MACRO", "keys", "^+i", 1, 3, "#0079BF", "fluent:Info"), // Show profile
                CreateBtn(LocalizationManager.GetString("Btn_228"), "KEYBOARD_MACRO", "keys", "^+h", 2, 0, "#0079BF", "fluent:Video"), // Huddle
                CreateBtn(LocalizationManager.GetString("Btn_229"), "KEYBOARD_MACRO", "keys", "^,", 2, 1, "#0079BF", "fluent:Settings"), // Preferences
                CreateBtn(LocalizationManager.GetString("Btn_215"), "KEYBOARD_MACRO", "keys", "^[", 2, 2, "#0079BF", "fluent:ArrowLeft"), // History Back
                CreateBtn(LocalizationManager.GetString("Btn_206"), "KEYBOARD_MACRO", "keys", "^]", 2, 3, "#0079BF", "fluent:ArrowRight") // History Forward
            }
        };
    }

    /// <summary>
    /// Apart from "{ESC}", every key string is one plain character with no modifier, including the
    /// literal "-" and "/". That makes this the page most dependent on the focused window accepting
    /// bare keystrokes.
    /// </summary>
    private static Page GenerateTrelloPage()
    {
        // Btn_210 and Btn_214 are shared labels. Btn_214 pairs with "{ESC}" here but with "^w" on
        // the Notion page, so the same label text triggers different keys on the two pages.
        return new Page
        {
            Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_60"), Rows = 3, Columns = 4,
            Buttons = {
                CreateBtn(LocalizationManager.GetString("Btn_230"), "KEYBOARD_MACRO", "keys", "n", 0, 0, "#E44332", "fluent:Add"), // New card/list
                CreateBtn(LocalizationManager.GetString("Btn_231"), "KEYBOARD_MACRO", "keys", "e", 0, 1, "#E44332", "fluent:Edit"), // Edit card/list
                CreateBtn(LocalizationManager.GetString("Btn_232"), "KEYBOARD_MACRO", "keys", "c", 0, 2, "#E44332", "fluent:Archive"), // Archive
                CreateBtn(LocalizationManager.GetString("Btn_233"), "KEYBOARD_MACRO", "keys", "l", 0, 3, "#E44332", "fluent:Tag"),
                CreateBtn(LocalizationManager.GetString("Btn_234"), "KEYBOARD_MACRO", "keys", "m", 1, 0, "#E44332", "fluent:People"), // Members
                CreateBtn(LocalizationManager.GetString("Btn_235"), "KEYBOARD_MACRO", "keys", "d", 1, 1, "#E44332", "fluent:Calendar"), // Due date
                CreateBtn(LocalizationManager.GetString("Btn_236"), "KEYBOARD_MACRO", "keys", "-", 1, 2, "#E44332", "fluent:Task"), // Checklist
                CreateBtn(LocalizationManager.GetString("Btn_210"), "KEYBOARD_MACRO", "keys", "/", 1, 3, "#E44332", "fluent:ZoomIn"), // Search
                CreateBtn(LocalizationManager.GetString("Btn_237"), "KEYBOARD_MACRO", "keys", "f", 2, 0, "#E44332", "fluent:Filter"), // Filter
                CreateBtn(LocalizationManager.GetString("Btn_238"), "KEYBOARD_MACRO", "keys", "w", 2, 1, "#E44332", "fluent:List"),
                CreateBtn(LocalizationManager.GetString("Btn_214"), "KEYBOARD_MACRO", "keys", "{ESC}", 2, 2, "#E44332", "fluent:ShieldDismiss"), // Close card
                CreateBtn(LocalizationManager.GetString("Btn_239"), "KEYBOARD_MACRO", "keys", "q", 2, 3, "#E44332", "fluent:Board")
            }
        };
    }
}
