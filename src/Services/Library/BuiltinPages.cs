/*
 * Builds the preset button pages that the library offers, plus the catalog entries that lead to
 * them. Each Generate method assembles a new 3x3 Page from buttons made by CreateBtn. Every button
 * pairs a label, a color and a "fluent:" icon reference with an action from BuiltinMacros.Launch
 * or BuiltinMacros.Keyboard. GetLibraryItems lazily yields one LibraryItem per generator; its
 * GeneratePages delegate calls that generator only when invoked. The class keeps no state, and
 * each call gives every page and button a new Guid. The first three pages take their visible names
 * from LocalizationManager with English fallbacks, while the profile pages use fixed English text.
 */
using System;
using System.Collections.Generic;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Models.Library;
using MacroDeck.Windows.Core;

namespace MacroDeck.Windows.Services.Library
{
    /// <summary>
    /// Holds no fields, only factory methods, so its members need no setup and can be called in any
    /// order. Every call builds its result from scratch.
    /// </summary>
    public static class BuiltinPages
    {
        /// <summary>
        /// Turns one grid cell into a Button with a new Guid string as its Id, so two calls with
        /// identical arguments still give two distinct buttons. Row and col are zero-based indexes
        /// into the page grid; every call in this class keeps both within 0..2 for the 3x3 pages.
        /// Color is a hex string such as "#5865F2" and is stored as BgColor. Every call here passes
        /// an explicit iconRef, so the empty default is never used.
        /// </summary>
        private static Models.Button CreateBtn(string label, ActionItem action, int row, int col, string color, string iconRef = "")
        {
            // The label is stored exactly as given and is never looked up in LocalizationManager,
            // so button captions stay English even on pages whose Name is localized.
            return new Models.Button
            {
                Id = Guid.NewGuid().ToString(),
                Row = row,
                Col = col,
                Label = label,
                BgColor = color,
                Action = action,
                IconRef = iconRef
            };
        }

        /// <summary>
        /// Seven Launch buttons, each given an executable file name rather than a full path. Rows 0
        /// and 1 are full, and the Terminal button sits alone at (2,1), so cells (2,0) and (2,2)
        /// stay empty.
        /// </summary>
        public static Page GenerateAppLauncherPage()
        {
            // The Name lookup uses the same key as the DisplayName of the matching library entry,
            // so the page and its catalog entry show the same title; when GetString returns null,
            // the English text is used. Buttons is filled with a collection initializer, which
            // calls Add on the collection the Page already holds, so Page has to create that
            // collection itself or this line throws.
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = LocalizationManager.GetString("LibName_AppLauncher") ?? "App Launcher",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Discord", BuiltinMacros.Launch("discord.exe"), 0, 0, "#5865F2", "fluent:Chat"),
                    CreateBtn("OBS Studio", BuiltinMacros.Launch("obs64.exe"), 0, 1, "#202225", "fluent:VideoClip"),
                    CreateBtn("Steam", BuiltinMacros.Launch("steam.exe"), 0, 2, "#171A21", "fluent:Games"),
                    CreateBtn("VS Code", BuiltinMacros.Launch("code.exe"), 1, 0, "#007ACC", "fluent:Code"),
                    CreateBtn("Spotify", BuiltinMacros.Launch("spotify.exe"), 1, 1, "#1DB954", "fluent:MusicNote1"),
                    CreateBtn("Chrome", BuiltinMacros.Launch("chrome.exe"), 1, 2, "#F4B400", "fluent:Globe"),
                    CreateBtn("Terminal", BuiltinMacros.Launch("wt.exe"), 2, 1, "#212121", "fluent:WindowConsole")
                }
            };
        }

        /// <summary>
        /// Mixes both action kinds: row 0 launches three programs through BuiltinMacros.Launch, and
        /// row 1 sends three key chord strings through BuiltinMacros.Keyboard. Row 2 is left empty,
        /// so six of the nine cells are used.
        /// </summary>
        public static Page GenerateMeetingControlsPage()
        {
            // Built the same way as the launcher page, with a localized Name and English fallback,
            // a fixed 3x3 size, and buttons added to the Page's own collection.
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = LocalizationManager.GetString("LibName_MeetingControls") ?? "Meeting Controls",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Teams", BuiltinMacros.Launch("msteams.exe"), 0, 0, "#6264A7", "fluent:Chat"),
                    CreateBtn("Zoom", BuiltinMacros.Launch("zoom.exe"), 0, 1, "#2D8CFF", "fluent:Video"),
                    CreateBtn("Slack", BuiltinMacros.Launch("slack.exe"), 0, 2, "#4A154B", "fluent:Chat"),
                    CreateBtn("Mute Mic", BuiltinMacros.Keyboard("^+M"), 1, 0, "#D32F2F", "fluent:MicOff"),
                    CreateBtn("Camera", BuiltinMacros.Keyboard("^+O"), 1, 1, "#1976D2", "fluent:Camera"),
                    CreateBtn("Share", BuiltinMacros.Keyboard("^+S"), 1, 2, "#388E3C", "fluent:Share")
                }
            };
        }

        /// <summary>
        /// All six buttons use BuiltinMacros.Keyboard with strings that share one prefix and differ
        /// only in the bracketed digit, [1] through [6], in grid order. Rows 0 and 1 are full and
        /// row 2 is empty.
        /// </summary>
        public static Page GenerateStreamingControlsPage()
        {
            // The localized Name uses the key that the third library entry also uses for its
            // DisplayName.
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = LocalizationManager.GetString("LibName_StreamingControls") ?? "Streaming Controls",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Start Stream", BuiltinMacros.Keyboard("^+[1]"), 0, 0, "#D32F2F", "fluent:Cast"),
                    CreateBtn("Record", BuiltinMacros.Keyboard("^+[2]"), 0, 1, "#388E3C", "fluent:Record"),
                    CreateBtn("Studio Mode", BuiltinMacros.Keyboard("^+[3]"), 0, 2, "#FBC02D", "fluent:LayoutColumnTwo"),
                    CreateBtn("Scene: Chat", BuiltinMacros.Keyboard("^+[4]"), 1, 0, "#512DA8", "fluent:Chat"),
                    CreateBtn("Scene: Game", BuiltinMacros.Keyboard("^+[5]"), 1, 1, "#1976D2", "fluent:Games"),
                    CreateBtn("Scene: BRB", BuiltinMacros.Keyboard("^+[6]"), 1, 2, "#F57C00", "fluent:Sleep")
                }
            };
        }

        /// <summary>
        /// First of the fifteen profile pages, which share one pattern: a literal English Name, a
        /// 3x3 grid and a single color for every button. This one has a Launch button at (0,0) and
        /// six Keyboard buttons; the last of these sits at (2,0), leaving (2,1) and (2,2) empty.
        /// </summary>
        public static Page GenerateVSCodeProfilePage()
        {
            // Passed as the color argument, which CreateBtn stores as BgColor, so changing this
            // one value recolors every button on the page.
            var fg = "#333333";
            // Name is a literal here rather than a LocalizationManager lookup, and it equals the
            // DisplayName of its library entry, so renaming one without the other makes them
            // differ.
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "VS Code Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch VS Code", BuiltinMacros.Launch("code.exe"), 0, 0, fg, "fluent:Code"),
                    CreateBtn("Toggle Terminal", BuiltinMacros.Keyboard("^`"), 0, 1, fg, "fluent:Terminal"),
                    CreateBtn("Format Document", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:TextAlignLeft"),
                    CreateBtn("Toggle Word Wrap", BuiltinMacros.Keyboard("%z"), 1, 0, fg, "fluent:TextWrap"),
                    CreateBtn("Command Palette (Ctrl+Shift+P)", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:Search"),
                    CreateBtn("Run Code", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:Play"),
                    CreateBtn("Source Control View", BuiltinMacros.Keyboard("^+[X]"), 2, 0, fg, "fluent:Branch")
                }
            };
        }

        /// <summary>
        /// Seven buttons whose list order differs from grid order. Refactor Code is listed second
        /// but holds (2,0), while the next six fill rows 0 and 1. Moving a line in the initializer
        /// changes the list position only; Row and Col keep the stored cell.
        /// </summary>
        public static Page GenerateJetBrainsProfilePage()
        {
            var fg = "#333333";
            // Same 3x3 frame as the other profiles; with seven buttons, two of the nine cells,
            // (2,1) and (2,2), are unused.
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "JetBrains Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch JetBrains IDE", BuiltinMacros.Launch("idea64.exe"), 0, 0, fg, "fluent:Code"),
                    CreateBtn("Refactor Code", BuiltinMacros.Keyboard("^+[X]"), 2, 0, fg, "fluent:Wrench"),
                    CreateBtn("Search Everywhere", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:Search"),
                    CreateBtn("Step Into (Debug)", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:ArrowStepIn"),
                    CreateBtn("Step Out (Debug)", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:ArrowStepOut"),
                    CreateBtn("Show Intention Actions", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:Sparkle"),
                    CreateBtn("Commit Changes", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:Tag")
                }
            };
        }

        /// <summary>
        /// Seven buttons, all using BuiltinMacros.Keyboard. Start Debugging is listed third but
        /// placed at (2,0), and the other six cover rows 0 and 1 exactly once each.
        /// </summary>
        public static Page GenerateVisualStudioProfilePage()
        {
            var fg = "#333333";
            // No two buttons on this page share a Row/Col pair. Keeping the pairs distinct holds
            // true for every page in this class.
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "Visual Studio Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch Visual Studio", BuiltinMacros.Keyboard("^+[X]"), 0, 0, fg, "fluent:WindowDevTools"),
                    CreateBtn("Build Solution", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:WrenchScrewdriver"),
                    CreateBtn("Start Debugging (F5)", BuiltinMacros.Keyboard("^+[X]"), 2, 0, fg, "fluent:Bug"),
                    CreateBtn("Stop Debugging", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:Stop"),
                    CreateBtn("Show Error List", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:Warning"),
                    CreateBtn("Manage NuGet Packages", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:PuzzlePiece"),
                    CreateBtn("Code Lens / Find References", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:EyeShow")
                }
            };
        }

        /// <summary>
        /// Six Keyboard buttons filling rows 0 and 1. Accept and Reject appear in reverse grid
        /// order: Accept is at (1,2) and Reject at (1,1). Row 2 is empty.
        /// </summary>
        public static Page GenerateAntigravityIDEProfilePage()
        {
            var fg = "#333333";
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "Antigravity IDE Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch Antigravity", BuiltinMacros.Keyboard("^+[X]"), 0, 0, fg, "fluent:BrainCircuit"),
                    CreateBtn("Generate Prompt / Code", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:Sparkle"),
                    CreateBtn("Explain Code (AI Chat)", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:Bot"),
                    CreateBtn("Run MCP Server", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:Server"),
                    CreateBtn("Accept AI Suggestion", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:Checkmark"),
                    CreateBtn("Reject AI Suggestion", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:Dismiss")
                }
            };
        }

        /// <summary>
        /// A Launch button at (0,0) plus five Keyboard buttons. Split Pane is listed before Search
        /// History, yet Search History takes (1,0) and Split Pane takes (1,1). Row 2 is empty.
        /// </summary>
        public static Page GenerateWarpAIAndTerminalProfilePage()
        {
            var fg = "#333333";
            // The ampersand in Name is ordinary text in a C# string and matches the DisplayName of
            // the corresponding library entry character for character.
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "Warp AI & Terminal Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch Warp AI / Terminal", BuiltinMacros.Launch("wt.exe"), 0, 0, fg, "fluent:WindowConsole"),
                    CreateBtn("Ask Warp Drive (AI)", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:Bot"),
                    CreateBtn("Clear Terminal", BuiltinMacros.Keyboard("^l"), 0, 2, fg, "fluent:Delete"),
                    CreateBtn("Split Pane Horizontal", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:SplitHorizontal"),
                    CreateBtn("Search History", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:History"),
                    CreateBtn("SSH Connect", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:Key")
                }
            };
        }

        /// <summary>
        /// Six buttons in rows 0 and 1. Track Changes is listed second but lands at (1,2), the last
        /// cell of row 1, and row 2 is empty.
        /// </summary>
        public static Page GenerateMicrosoftWordProfilePage()
        {
            var fg = "#333333";
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "Microsoft Word Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch Microsoft Word", BuiltinMacros.Launch("winword.exe"), 0, 0, fg, "fluent:DocumentText"),
                    CreateBtn("Track Changes", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:DocumentEdit"),
                    CreateBtn("Insert Comment", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:CommentAdd"),
                    CreateBtn("Accept Suggestion", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:CheckmarkCircle"),
                    CreateBtn("Spell Check", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:SpellCheck"),
                    CreateBtn("Export to PDF", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:DocumentPdf")
                }
            };
        }

        /// <summary>
        /// Seven buttons listed in grid order. Rows 0 and 1 are full and New Sheet sits alone at
        /// (2,0), leaving (2,1) and (2,2) free.
        /// </summary>
        public static Page GenerateMicrosoftExcelProfilePage()
        {
            var fg = "#333333";
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "Microsoft Excel Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch Microsoft Excel", BuiltinMacros.Launch("excel.exe"), 0, 0, fg, "fluent:Table"),
                    CreateBtn("Insert Formula", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:MathFormula"),
                    CreateBtn("Apply Filter", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:Filter"),
                    CreateBtn("Sort Data", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:ArrowSort"),
                    CreateBtn("Insert Bar Chart", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:DataBarVertical"),
                    CreateBtn("Freeze Panes", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:LockClosed"),
                    CreateBtn("New Sheet", BuiltinMacros.Keyboard("^+[X]"), 2, 0, fg, "fluent:TableAdd")
                }
            };
        }

        /// <summary>
        /// Six buttons. Toggle Mute is listed second but placed at (1,2), so Camera, Share Screen,
        /// Raise Hand and Chat fill (0,1) through (1,1). Row 2 is empty.
        /// </summary>
        public static Page GenerateMicrosoftTeamsProfilePage()
        {
            var fg = "#333333";
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "Microsoft Teams Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch Microsoft Teams", BuiltinMacros.Launch("msteams.exe"), 0, 0, fg, "fluent:People"),
                    CreateBtn("Toggle Mute", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:MicOff"),
                    CreateBtn("Toggle Camera", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:Camera"),
                    CreateBtn("Share Screen", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:Desktop"),
                    CreateBtn("Raise Hand", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:HandRight"),
                    CreateBtn("Open Chat", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:Chat")
                }
            };
        }

        /// <summary>
        /// Six Keyboard buttons and no Launch action. Sync / Refresh is put at (2,0), which leaves
        /// a gap at (1,2) while row 2 holds a button.
        /// </summary>
        public static Page GenerateNotionProfilePage()
        {
            var fg = "#333333";
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "Notion Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("New Page", BuiltinMacros.Keyboard("^+[X]"), 0, 0, fg, "fluent:DocumentAdd"),
                    CreateBtn("Add Database", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:Database"),
                    CreateBtn("Kanban Board View", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:Board"),
                    CreateBtn("Calendar View", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:Calendar"),
                    CreateBtn("Toggle Dark Mode", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:WeatherMoon"),
                    CreateBtn("Sync / Refresh", BuiltinMacros.Keyboard("^+[X]"), 2, 0, fg, "fluent:ArrowSync")
                }
            };
        }

        /// <summary>
        /// Eight buttons, the highest count on any page here, shared with CapCut, Git and Audio
        /// DAWs. With 9 cells and 8 buttons, only (2,2) stays free, so one more button fits without
        /// growing Rows or Columns.
        /// </summary>
        public static Page GenerateOBSStudioProfilePage()
        {
            var fg = "#333333";
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "OBS Studio Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch OBS Studio", BuiltinMacros.Launch("obs64.exe"), 0, 0, fg, "fluent:Broadcaster"),
                    CreateBtn("Start/Stop Streaming", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:Live"),
                    CreateBtn("Start/Stop Recording", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:Record"),
                    CreateBtn("Transition / Swap Scene", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:ArrowSwap"),
                    CreateBtn("Switch to Scene 1", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:VideoPerson"),
                    CreateBtn("Switch to Scene 2", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:VideoPersonCall"),
                    CreateBtn("Mute Desktop Audio", BuiltinMacros.Keyboard("^+[X]"), 2, 0, fg, "fluent:SpeakerMute"),
                    CreateBtn("Virtual Camera On/Off", BuiltinMacros.Keyboard("^+[X]"), 2, 1, fg, "fluent:Camera")
                }
            };
        }

        /// <summary>
        /// Eight Keyboard buttons listed row by row in grid order, from (0,0) to (2,1), which
        /// leaves (2,2) as the single free cell.
        /// </summary>
        public static Page GenerateCapCutProfilePage()
        {
            var fg = "#333333";
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "CapCut Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch CapCut", BuiltinMacros.Keyboard("^+[X]"), 0, 0, fg, "fluent:VideoClip"),
                    CreateBtn("Split Clip", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:Cut"),
                    CreateBtn("Add Keyframe", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:Diamond"),
                    CreateBtn("Toggle Snapping (Magnet)", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:Attach"),
                    CreateBtn("Zoom In Timeline", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:ZoomIn"),
                    CreateBtn("Zoom Out Timeline", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:ZoomOut"),
                    CreateBtn("Add Text/Subtitles", BuiltinMacros.Keyboard("^+[X]"), 2, 0, fg, "fluent:TextT"),
                    CreateBtn("Export Video", BuiltinMacros.Keyboard("^+[X]"), 2, 1, fg, "fluent:ArrowExportUp")
                }
            };
        }

        /// <summary>
        /// Eight buttons. Git Commit is listed fourth but holds (2,1), and Git Stash, listed last,
        /// holds (2,0); the six between them fill rows 0 and 1. Cell (2,2) is free.
        /// </summary>
        public static Page GenerateGitAndVersionControlProfilePage()
        {
            var fg = "#333333";
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "Git & Version Control Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch Git (Bash/GUI)", BuiltinMacros.Keyboard("^+[X]"), 0, 0, fg, "fluent:Branch"),
                    CreateBtn("Git Status", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:Info"),
                    CreateBtn("Git Add All", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:Add"),
                    CreateBtn("Git Commit", BuiltinMacros.Keyboard("^+[X]"), 2, 1, fg, "fluent:Tag"),
                    CreateBtn("Git Push", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:ArrowUpRight"),
                    CreateBtn("Git Pull", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:ArrowDownLeft"),
                    CreateBtn("Git Merge", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:GitMerge"),
                    CreateBtn("Git Stash", BuiltinMacros.Keyboard("^+[X]"), 2, 0, fg, "fluent:Archive")
                }
            };
        }

        /// <summary>
        /// Seven buttons in grid order. Delete File is alone on row 2 at (2,0), so (2,1) and (2,2)
        /// stay empty.
        /// </summary>
        public static Page GenerateFTPAndServersProfilePage()
        {
            var fg = "#333333";
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "FTP & Servers Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch FTP Client", BuiltinMacros.Keyboard("^+[X]"), 0, 0, fg, "fluent:CloudSync"),
                    CreateBtn("Connect to Server", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:Server"),
                    CreateBtn("Upload File", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:CloudArrowUp"),
                    CreateBtn("Download File", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:CloudArrowDown"),
                    CreateBtn("Refresh Directory", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:Refresh"),
                    CreateBtn("Edit File Remotely", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:DocumentEdit"),
                    CreateBtn("Delete File", BuiltinMacros.Keyboard("^+[X]"), 2, 0, fg, "fluent:Delete")
                }
            };
        }

        /// <summary>
        /// Seven buttons. VPN Quick Connect is listed second but placed at (2,0), and the following
        /// five, together with the first, fill rows 0 and 1.
        /// </summary>
        public static Page GenerateVPNAndNetworkingProfilePage()
        {
            var fg = "#333333";
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "VPN & Networking Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch VPN / Network Tool", BuiltinMacros.Keyboard("^+[X]"), 0, 0, fg, "fluent:Shield"),
                    CreateBtn("VPN Quick Connect", BuiltinMacros.Keyboard("^+[X]"), 2, 0, fg, "fluent:ShieldCheckmark"),
                    CreateBtn("VPN Disconnect", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:ShieldDismiss"),
                    CreateBtn("Toggle Kill Switch", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:LockClosed"),
                    CreateBtn("Start Packet Capture (Wireshark)", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:Record"),
                    CreateBtn("Stop Packet Capture", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:Stop"),
                    CreateBtn("Analyze / Filter Traffic", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:DataLine")
                }
            };
        }

        /// <summary>
        /// Eight buttons in grid order; Solo and Mute Track occupy (2,0) and (2,1), leaving (2,2)
        /// free. Two buttons on this page share the same icon reference with different labels and
        /// cells.
        /// </summary>
        public static Page GenerateAudioDAWsProfilePage()
        {
            var fg = "#333333";
            // Rows and Columns stay at 3 even on the fullest pages, because the highest row and
            // column index used anywhere in this class is 2.
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = "Audio DAWs Profile",
                Rows = 3,
                Columns = 3,
                Buttons =
                {
                    CreateBtn("Launch DAW (Ableton/FL/Reaper)", BuiltinMacros.Keyboard("^+[X]"), 0, 0, fg, "fluent:Grid"),
                    CreateBtn("Play / Pause", BuiltinMacros.Keyboard("^+[X]"), 0, 1, fg, "fluent:PlayPause"),
                    CreateBtn("Master Record", BuiltinMacros.Keyboard("^+[X]"), 0, 2, fg, "fluent:Record"),
                    CreateBtn("Toggle Metronome", BuiltinMacros.Keyboard("^+[X]"), 1, 0, fg, "fluent:Timer"),
                    CreateBtn("Toggle Snap to Grid", BuiltinMacros.Keyboard("^+[X]"), 1, 1, fg, "fluent:Grid"),
                    CreateBtn("Slice / Split Audio", BuiltinMacros.Keyboard("^+[X]"), 1, 2, fg, "fluent:Cut"),
                    CreateBtn("Solo Track", BuiltinMacros.Keyboard("^+[X]"), 2, 0, fg, "fluent:Headphones"),
                    CreateBtn("Mute Track", BuiltinMacros.Keyboard("^+[X]"), 2, 1, fg, "fluent:SpeakerMute")
                }
            };
        }

        // Library root collection provider
        public static IEnumerable<LibraryItem> GetLibraryItems()
        {
            // GetLibraryItems is an iterator, so nothing runs until a caller enumerates it. Each
            // new enumeration builds new LibraryItem objects and repeats every LocalizationManager
            // lookup, so the text follows the language active at that moment. Items come out in a
            // fixed order: the three localized templates, then the fifteen profiles. GeneratePages
            // stores a lambda, so the page is built only when that delegate is invoked, and each
            // call returns a new single-page list. When its lookup returns null, Subcategory falls
            // back to an empty string, unlike the other text fields.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "SYSTEM_OS",
                Subcategory = LocalizationManager.GetString("Sub_System") ?? "",
                DisplayName = LocalizationManager.GetString("LibName_AppLauncher") ?? "App Launcher",
                Description = LocalizationManager.GetString("LibDesc_AppLauncher") ?? "Quickly launch common applications.",
                Tags = { LocalizationManager.GetString("LibTag_Launcher") ?? "Launcher", LocalizationManager.GetString("LibTag_Apps") ?? "Apps", LocalizationManager.GetString("LibTag_Shortcuts") ?? "Shortcuts" },
                GeneratePages = () => new List<Page> { GenerateAppLauncherPage() }
            };

            // Category is a fixed code string and is never localized. Subcategory, DisplayName,
            // Description and the three Tags each use their own LocalizationManager key with an
            // English fallback. Tags uses a collection initializer, adding to the list LibraryItem
            // already holds.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "PRODUCTIVITY_OFFICE",
                Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "",
                DisplayName = LocalizationManager.GetString("LibName_MeetingControls") ?? "Meeting Controls",
                Description = LocalizationManager.GetString("LibDesc_MeetingControls") ?? "Shortcuts for Teams, Zoom, and Slack.",
                Tags = { LocalizationManager.GetString("LibTag_Meeting") ?? "Meeting", LocalizationManager.GetString("LibTag_Office") ?? "Office", LocalizationManager.GetString("LibTag_Communication") ?? "Communication" },
                GeneratePages = () => new List<Page> { GenerateMeetingControlsPage() }
            };

            // Last of the localized entries. Its DisplayName key is the one
            // GenerateStreamingControlsPage uses for the page Name, so both show the same title.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CONTENT_CREATION",
                Subcategory = LocalizationManager.GetString("Sub_StreamingTools") ?? "",
                DisplayName = LocalizationManager.GetString("LibName_StreamingControls") ?? "Streaming Controls",
                Description = LocalizationManager.GetString("LibDesc_StreamingControls") ?? "Common hotkeys for OBS Studio.",
                Tags = { LocalizationManager.GetString("LibTag_Streaming") ?? "Streaming", LocalizationManager.GetString("LibTag_OBS") ?? "OBS", LocalizationManager.GetString("LibTag_Twitch") ?? "Twitch" },
                GeneratePages = () => new List<Page> { GenerateStreamingControlsPage() }
            };

            // Profile entries add no Tags, so Tags keeps whatever LibraryItem starts with.
            // Category, Subcategory and Description are the same fixed English strings for all
            // fifteen; only DisplayName and the generator called by GeneratePages differ.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "VS Code Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateVSCodeProfilePage() }
            };

            // Entry for the seven-button JetBrains page; its DisplayName repeats that page's Name.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "JetBrains Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateJetBrainsProfilePage() }
            };

            // Entry for the seven-button Visual Studio page; the page is built only when
            // GeneratePages is invoked.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "Visual Studio Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateVisualStudioProfilePage() }
            };

            // Entry for the six-button Antigravity page; its DisplayName matches that page's
            // literal Name.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "Antigravity IDE Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateAntigravityIDEProfilePage() }
            };

            // Entry for the six-button Warp page; each GeneratePages call returns a new list
            // holding a newly built page.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "Warp AI & Terminal Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateWarpAIAndTerminalProfilePage() }
            };

            // Entry for the six-button Word page; its text is fixed English, like the other
            // profile entries.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "Microsoft Word Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateMicrosoftWordProfilePage() }
            };

            // Entry for the seven-button Excel page; its DisplayName repeats that page's Name.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "Microsoft Excel Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateMicrosoftExcelProfilePage() }
            };

            // Entry for the six-button Teams page, which is separate from the localized Meeting
            // Controls template that also has a Teams button.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "Microsoft Teams Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateMicrosoftTeamsProfilePage() }
            };

            // Entry for the six-button Notion page; the page is built only when GeneratePages is
            // invoked.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "Notion Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateNotionProfilePage() }
            };

            // Entry for the eight-button OBS profile, which is separate from the localized
            // Streaming Controls template yielded third.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "OBS Studio Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateOBSStudioProfilePage() }
            };

            // Entry for the eight-button CapCut page; its DisplayName matches that page's Name.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "CapCut Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateCapCutProfilePage() }
            };

            // Entry for the eight-button Git page; the ampersand in DisplayName matches the page
            // Name exactly.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "Git & Version Control Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateGitAndVersionControlProfilePage() }
            };

            // Entry for the seven-button FTP page; each GeneratePages call returns a new
            // single-page list.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "FTP & Servers Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateFTPAndServersProfilePage() }
            };

            // Entry for the seven-button VPN page; its fixed English Category, Subcategory and
            // Description match the other profiles.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "VPN & Networking Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateVPNAndNetworkingProfilePage() }
            };

            // Last of the eighteen entries; the iterator ends after this yield, so an entry added
            // below it would be enumerated last.
            yield return new LibraryItem
            {
                ItemType = LibraryItemType.PageTemplate,
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = "Pages",
                DisplayName = "Audio DAWs Profile",
                Description = "A preset page template.",
                GeneratePages = () => new List<Page> { GenerateAudioDAWsProfilePage() }
            };
        }
    }
}
