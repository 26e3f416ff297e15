/*
 * Builds ready-made button pages as part of the static partial PageTemplateManager class, with one
 * private method per page. Each method returns a new Models.Page whose Id is a fresh Guid string,
 * whose name and twelve labels are looked up from LocalizationManager by key, and whose grid is 3
 * rows by 4 columns. Every button comes from CreateBtn, given a label, the action type
 * "KEYBOARD_MACRO", the parameter name "keys", a key string, its row and column, a hex colour and
 * an icon name. The methods share no state, so they can be called in any order. The Buttons block
 * is a collection initializer, so it adds to the collection the new Page already holds rather than
 * assigning a new one.
 */
using System;

namespace MacroDeck.Windows.Services
{
    public static partial class PageTemplateManager
    {

        // ========================================================================
        // ADOBE PAGES (SUITE)
        // ========================================================================
        private static Models.Page GeneratePhotoshopPage() => new()
        {
            Id = Guid.NewGuid().ToString(),
            Name = Core.LocalizationManager.GetString("Name_100"),
            Rows = 3,
            Columns = 4,
            Buttons = {
                // Row 0
                CreateBtn(Core.LocalizationManager.GetString("Btn_400"), "KEYBOARD_MACRO", "keys", "b", 0, 0, "#FF6347", "fluent:PaintBrush"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_401"), "KEYBOARD_MACRO", "keys", "e", 0, 1, "#FF6347", "fluent:Eraser"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_402"), "KEYBOARD_MACRO", "keys", "p", 0, 2, "#FF6347", "fluent:Pen"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_403"), "KEYBOARD_MACRO", "keys", "j", 0, 3, "#FF6347", "fluent:Wrench"),
                // Row 1
                CreateBtn(Core.LocalizationManager.GetString("Btn_404"), "KEYBOARD_MACRO", "keys", "{F7}", 1, 0, "#FF6347", "fluent:Layer"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_405"), "KEYBOARD_MACRO", "keys", "^d", 1, 1, "#FF6347", "fluent:ShieldDismiss"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_406"), "KEYBOARD_MACRO", "keys", "^t", 1, 2, "#FF6347", "fluent:Resize"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_407"), "KEYBOARD_MACRO", "keys", "d", 1, 3, "#FF6347", "fluent:Color"),
                // Row 2
                CreateBtn(Core.LocalizationManager.GetString("Btn_408"), "KEYBOARD_MACRO", "keys", "x", 2, 0, "#FF6347", "fluent:ArrowSwap"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_409"), "KEYBOARD_MACRO", "keys", "^=", 2, 1, "#FF6347", "fluent:ZoomIn"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_410"), "KEYBOARD_MACRO", "keys", "^-", 2, 2, "#FF6347", "fluent:ZoomOut"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_411"), "KEYBOARD_MACRO", "keys", "^z", 2, 3, "#FF6347", "fluent:ArrowUndo")
            }
        };

        /// <summary>
        /// Builds a 3 by 4 page whose twelve CreateBtn calls each send one key string, all in
        /// colour #FF00FF, the same value GenerateZoomPage uses. Btn_403 sends "q" here while
        /// GeneratePhotoshopPage sends "j" under the same label key, because each page passes its
        /// own string. The icon fluent:ZoomIn appears at both row 0, column 3 and row 1, column 3,
        /// so an icon alone does not identify a button. The row 2 pair "^z" and "^+z" differ only
        /// by the Shift prefix. Calling twice gives two pages with equal buttons but different Ids,
        /// since each call draws a new Guid.
        /// </summary>
        private static Models.Page GenerateLightroomPage() => new()
        {
            Id = Guid.NewGuid().ToString(),
            Name = Core.LocalizationManager.GetString("Name_101"),
            Rows = 3,
            Columns = 4,
            Buttons = {
                // Row 0
                CreateBtn(Core.LocalizationManager.GetString("Btn_412"), "KEYBOARD_MACRO", "keys", "r", 0, 0, "#FF00FF", "fluent:Crop"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_403"), "KEYBOARD_MACRO", "keys", "q", 0, 1, "#FF00FF", "fluent:Wrench"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_413"), "KEYBOARD_MACRO", "keys", "g", 0, 2, "#FF00FF", "fluent:AppsList"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_414"), "KEYBOARD_MACRO", "keys", "e", 0, 3, "#FF00FF", "fluent:ZoomIn"),
                // Row 1
                CreateBtn(Core.LocalizationManager.GetString("Btn_415"), "KEYBOARD_MACRO", "keys", "c", 1, 0, "#FF00FF", "fluent:BranchCompare"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_416"), "KEYBOARD_MACRO", "keys", "p", 1, 1, "#FF00FF", "fluent:Flag"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_417"), "KEYBOARD_MACRO", "keys", "x", 1, 2, "#FF00FF", "fluent:ShieldDismiss"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_418"), "KEYBOARD_MACRO", "keys", "z", 1, 3, "#FF00FF", "fluent:ZoomIn"),
                // Row 2
                CreateBtn(Core.LocalizationManager.GetString("Btn_411"), "KEYBOARD_MACRO", "keys", "^z", 2, 0, "#FF00FF", "fluent:ArrowUndo"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_419"), "KEYBOARD_MACRO", "keys", "^+z", 2, 1, "#FF00FF", "fluent:ArrowRedo"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_420"), "KEYBOARD_MACRO", "keys", "^+e", 2, 2, "#FF00FF", "fluent:Desktop"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_421"), "KEYBOARD_MACRO", "keys", "^+i", 2, 3, "#FF00FF", "fluent:ArrowImport")
            }
        };

        /// <summary>
        /// Btn_409 and Btn_410 send "^=" and "^-" here and on the Photoshop page. The Figma, GIMP
        /// and Inkscape pages send "{+}" and "-" under the same labels. Keeping a label key does not
        /// carry its key string along, so each page states its own. "^+f9" combines the Ctrl and
        /// Shift prefixes with the key written as f9.
        /// </summary>
        private static Models.Page GenerateIllustratorPage() => new()
        {
            Id = Guid.NewGuid().ToString(),
            Name = Core.LocalizationManager.GetString("Name_102"),
            Rows = 3,
            Columns = 4,
            Buttons = {
                // Row 0
                CreateBtn(Core.LocalizationManager.GetString("Btn_422"), "KEYBOARD_MACRO", "keys", "v", 0, 0, "#00BFFF", "fluent:Cursor"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_423"), "KEYBOARD_MACRO", "keys", "a", 0, 1, "#00BFFF", "fluent:Cursor"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_402"), "KEYBOARD_MACRO", "keys", "p", 0, 2, "#00BFFF", "fluent:Pen"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_424"), "KEYBOARD_MACRO", "keys", "m", 0, 3, "#00BFFF", "fluent:Shapes"),
                // Row 1
                CreateBtn(Core.LocalizationManager.GetString("Btn_425"), "KEYBOARD_MACRO", "keys", "^+f9", 1, 0, "#00BFFF", "fluent:Merge"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_426"), "KEYBOARD_MACRO", "keys", "t", 1, 1, "#00BFFF", "fluent:TextT"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_427"), "KEYBOARD_MACRO", "keys", "h", 1, 2, "#00BFFF", "fluent:HandRight"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_409"), "KEYBOARD_MACRO", "keys", "^=", 1, 3, "#00BFFF", "fluent:ZoomIn"),
                // Row 2
                CreateBtn(Core.LocalizationManager.GetString("Btn_410"), "KEYBOARD_MACRO", "keys", "^-", 2, 0, "#00BFFF", "fluent:ZoomOut"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_428"), "KEYBOARD_MACRO", "keys", "^g", 2, 1, "#00BFFF", "fluent:Group"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_429"), "KEYBOARD_MACRO", "keys", "^+g", 2, 2, "#00BFFF", "fluent:Ungroup"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_411"), "KEYBOARD_MACRO", "keys", "^z", 2, 3, "#00BFFF", "fluent:ArrowUndo")
            }
        };

        // ========================================================================
        // DESIGN & CREATION PAGES
        // ========================================================================
        private static Models.Page GenerateFigmaPage() => new()
        {
            Id = Guid.NewGuid().ToString(),
            Name = Core.LocalizationManager.GetString("Name_103"),
            Rows = 3,
            Columns = 4,
            Buttons = {
                // Row 0
                CreateBtn(Core.LocalizationManager.GetString("Btn_430"), "KEYBOARD_MACRO", "keys", "f", 0, 0, "#FF4500", "fluent:Frame"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_431"), "KEYBOARD_MACRO", "keys", "t", 0, 1, "#FF4500", "fluent:TextT"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_432"), "KEYBOARD_MACRO", "keys", "+a", 0, 2, "#FF4500", "fluent:LayoutColumnTwo"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_433"), "KEYBOARD_MACRO", "keys", "^%k", 0, 3, "#FF4500", "fluent:Apps"),
                // Row 1
                CreateBtn(Core.LocalizationManager.GetString("Btn_434"), "KEYBOARD_MACRO", "keys", "+e", 1, 0, "#FF4500", "fluent:Camera"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_402"), "KEYBOARD_MACRO", "keys", "p", 1, 1, "#FF4500", "fluent:Pen"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_435"), "KEYBOARD_MACRO", "keys", "r", 1, 2, "#FF4500", "fluent:Shapes"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_436"), "KEYBOARD_MACRO", "keys", "o", 1, 3, "#FF4500", "fluent:Shapes"),
                // Row 2
                CreateBtn(Core.LocalizationManager.GetString("Btn_409"), "KEYBOARD_MACRO", "keys", "{+}", 2, 0, "#FF4500", "fluent:ZoomIn"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_410"), "KEYBOARD_MACRO", "keys", "-", 2, 1, "#FF4500", "fluent:ZoomOut"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_428"), "KEYBOARD_MACRO", "keys", "^g", 2, 2, "#FF4500", "fluent:Group"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_437"), "KEYBOARD_MACRO", "keys", "^%c", 2, 3, "#FF4500", "fluent:Copy")
            }
        };

        /// <summary>
        /// In these key strings, "^" prefixes a key with Ctrl and "+" prefixes it with Shift. So
        /// "^+z" means Ctrl+Shift+z, while "^z" means Ctrl+z. A plus alone is written "{+}" on these
        /// pages, and a bare "-" is the whole key string. This page reuses Btn_411 and Btn_419 with the same ^z and
        /// ^+z as the Lightroom page. Both pages list the twelve entries row by row, with column 0
        /// to column 3 inside each row.
        /// </summary>
        private static Models.Page GenerateCanvaPage() => new()
        {
            Id = Guid.NewGuid().ToString(),
            Name = Core.LocalizationManager.GetString("Name_104"),
            Rows = 3,
            Columns = 4,
            Buttons = {
                // Row 0
                CreateBtn(Core.LocalizationManager.GetString("Btn_431"), "KEYBOARD_MACRO", "keys", "t", 0, 0, "#FFD700", "fluent:TextT"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_438"), "KEYBOARD_MACRO", "keys", "/", 0, 1, "#FFD700", "fluent:Shapes"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_439"), "KEYBOARD_MACRO", "keys", "l", 0, 2, "#FFD700", "fluent:LineHorizontal1"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_435"), "KEYBOARD_MACRO", "keys", "r", 0, 3, "#FFD700", "fluent:Shapes"),
                // Row 1
                CreateBtn(Core.LocalizationManager.GetString("Btn_440"), "KEYBOARD_MACRO", "keys", "^d", 1, 0, "#FFD700", "fluent:Copy"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_428"), "KEYBOARD_MACRO", "keys", "^g", 1, 1, "#FFD700", "fluent:Group"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_429"), "KEYBOARD_MACRO", "keys", "^+g", 1, 2, "#FFD700", "fluent:Ungroup"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_441"), "KEYBOARD_MACRO", "keys", "^b", 1, 3, "#FFD700", "fluent:TextBold"),
                // Row 2
                CreateBtn(Core.LocalizationManager.GetString("Btn_442"), "KEYBOARD_MACRO", "keys", "^i", 2, 0, "#FFD700", "fluent:TextItalic"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_411"), "KEYBOARD_MACRO", "keys", "^z", 2, 1, "#FFD700", "fluent:ArrowUndo"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_419"), "KEYBOARD_MACRO", "keys", "^+z", 2, 2, "#FFD700", "fluent:ArrowRedo"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_443"), "KEYBOARD_MACRO", "keys", "^s", 2, 3, "#FFD700", "fluent:Save")
            }
        };

        /// <summary>
        /// Lays out twelve keyboard buttons in colour #1E90FF on a 3 by 4 grid. Several label keys
        /// are shared with GeneratePhotoshopPage but send other keys here: Btn_401 sends "+e"
        /// rather than "e", and Btn_405 sends "^+a" rather than "^d". The zoom pair is split over a
        /// row break: Btn_409 with "{+}" sits at row 1, column 3, and Btn_410 with "-" at row 2,
        /// column 0. Each call states its own row and column, so moving a button means changing
        /// both numbers and checking that no other entry claims that cell. Btn_420 with "^+e"
        /// matches GenerateLightroomPage.
        /// </summary>
        private static Models.Page GenerateGIMPPage() => new()
        {
            Id = Guid.NewGuid().ToString(),
            Name = Core.LocalizationManager.GetString("Name_105"),
            Rows = 3,
            Columns = 4,
            Buttons = {
                // Row 0
                CreateBtn(Core.LocalizationManager.GetString("Btn_444"), "KEYBOARD_MACRO", "keys", "r", 0, 0, "#1E90FF", "fluent:Cursor"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_445"), "KEYBOARD_MACRO", "keys", "f", 0, 1, "#1E90FF", "fluent:Lasso"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_446"), "KEYBOARD_MACRO", "keys", "u", 0, 2, "#1E90FF", "fluent:Wand"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_447"), "KEYBOARD_MACRO", "keys", "+b", 0, 3, "#1E90FF", "fluent:ColorFill"),
                // Row 1
                CreateBtn(Core.LocalizationManager.GetString("Btn_431"), "KEYBOARD_MACRO", "keys", "t", 1, 0, "#1E90FF", "fluent:TextT"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_448"), "KEYBOARD_MACRO", "keys", "n", 1, 1, "#1E90FF", "fluent:Pen"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_401"), "KEYBOARD_MACRO", "keys", "+e", 1, 2, "#1E90FF", "fluent:Eraser"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_409"), "KEYBOARD_MACRO", "keys", "{+}", 1, 3, "#1E90FF", "fluent:ZoomIn"),
                // Row 2
                CreateBtn(Core.LocalizationManager.GetString("Btn_410"), "KEYBOARD_MACRO", "keys", "-", 2, 0, "#1E90FF", "fluent:ZoomOut"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_405"), "KEYBOARD_MACRO", "keys", "^+a", 2, 1, "#1E90FF", "fluent:ShieldDismiss"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_411"), "KEYBOARD_MACRO", "keys", "^z", 2, 2, "#1E90FF", "fluent:ArrowUndo"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_420"), "KEYBOARD_MACRO", "keys", "^+e", 2, 3, "#1E90FF", "fluent:Desktop")
            }
        };

        /// <summary>
        /// Builds a 3 by 4 page in colour #FF6347, the same hex value GeneratePhotoshopPage uses.
        /// Btn_436 sends "e" here but "o" on GenerateFigmaPage, while Btn_431 sends "t" on every
        /// page in this class that uses it. The pair Btn_428 and Btn_429 sends "^g" and "^+g", as
        /// it does on GenerateIllustratorPage and GenerateCanvaPage. Btn_409 at row 2, column 2 is
        /// written "{+}" because a bare plus would be read as the Shift prefix. "^+f" and "^+a" in
        /// row 1 both combine Ctrl and Shift. The twelve entries cover row 0 to row 2, each with
        /// columns 0 to 3.
        /// </summary>
        private static Models.Page GenerateInkscapePage() => new()
        {
            Id = Guid.NewGuid().ToString(),
            Name = Core.LocalizationManager.GetString("Name_106"),
            Rows = 3,
            Columns = 4,
            Buttons = {
                // Row 0
                CreateBtn(Core.LocalizationManager.GetString("Btn_449"), "KEYBOARD_MACRO", "keys", "n", 0, 0, "#FF6347", "fluent:Edit"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_435"), "KEYBOARD_MACRO", "keys", "r", 0, 1, "#FF6347", "fluent:Shapes"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_436"), "KEYBOARD_MACRO", "keys", "e", 0, 2, "#FF6347", "fluent:Shapes"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_431"), "KEYBOARD_MACRO", "keys", "t", 0, 3, "#FF6347", "fluent:TextT"),
                // Row 1
                CreateBtn(Core.LocalizationManager.GetString("Btn_450"), "KEYBOARD_MACRO", "keys", "b", 1, 0, "#FF6347", "fluent:Pen"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_451"), "KEYBOARD_MACRO", "keys", "g", 1, 1, "#FF6347", "fluent:Color"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_452"), "KEYBOARD_MACRO", "keys", "^+f", 1, 2, "#FF6347", "fluent:ColorFill"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_453"), "KEYBOARD_MACRO", "keys", "^+a", 1, 3, "#FF6347", "fluent:TextAlignLeft"),
                // Row 2
                CreateBtn(Core.LocalizationManager.GetString("Btn_428"), "KEYBOARD_MACRO", "keys", "^g", 2, 0, "#FF6347", "fluent:Group"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_429"), "KEYBOARD_MACRO", "keys", "^+g", 2, 1, "#FF6347", "fluent:Ungroup"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_409"), "KEYBOARD_MACRO", "keys", "{+}", 2, 2, "#FF6347", "fluent:ZoomIn"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_411"), "KEYBOARD_MACRO", "keys", "^z", 2, 3, "#FF6347", "fluent:ArrowUndo")
            }
        };

        // ========================================================================
        // MEETINGS & COMM PAGES
        // ========================================================================
        private static Models.Page GenerateZoomPage() => new()
        {
            Id = Guid.NewGuid().ToString(),
            Name = Core.LocalizationManager.GetString("Name_107"),
            Rows = 3,
            Columns = 4,
            Buttons = {
                // Row 0
                CreateBtn(Core.LocalizationManager.GetString("Btn_454"), "KEYBOARD_MACRO", "keys", "%a", 0, 0, "#FF00FF", "fluent:Mic"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_455"), "KEYBOARD_MACRO", "keys", "%v", 0, 1, "#FF00FF", "fluent:Video"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_456"), "KEYBOARD_MACRO", "keys", "%s", 0, 2, "#FF00FF", "fluent:Desktop"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_457"), "KEYBOARD_MACRO", "keys", "%h", 0, 3, "#FF00FF", "fluent:Chat"),
                // Row 1
                CreateBtn(Core.LocalizationManager.GetString("Btn_458"), "KEYBOARD_MACRO", "keys", "%q", 1, 0, "#FF00FF", "fluent:SignOut"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_459"), "KEYBOARD_MACRO", "keys", "%u", 1, 1, "#FF00FF", "fluent:People"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_460"), "KEYBOARD_MACRO", "keys", "%r", 1, 2, "#FF00FF", "fluent:Record"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_461"), "KEYBOARD_MACRO", "keys", "%y", 1, 3, "#FF00FF", "fluent:HandRight"),
                // Row 2
                CreateBtn(Core.LocalizationManager.GetString("Btn_462"), "KEYBOARD_MACRO", "keys", "%f", 2, 0, "#FF00FF", "fluent:Maximize"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_463"), "KEYBOARD_MACRO", "keys", "%i", 2, 1, "#FF00FF", "fluent:PersonAdd"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_464"), "KEYBOARD_MACRO", "keys", "%{F1}", 2, 2, "#FF00FF", "fluent:Board"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_465"), "KEYBOARD_MACRO", "keys", "%{F4}", 2, 3, "#FF00FF", "fluent:ShieldDismiss")
            }
        };

        /// <summary>
        /// Fills a 3 by 4 grid in colour #00BFFF. Of its twelve key strings, six start with the ^%
        /// prefix pair ("^%c", "^%h", "^%p", "^%u", "^%s"), two are Ctrl letters ("^d", "^e"), two
        /// are bare letters ("c", "f") and two are Ctrl+Shift ("^+l", "^+q"). Label keys shared
        /// with GenerateZoomPage send other strings here: Btn_462 sends "f" instead of "%f", and
        /// Btn_458 sends "^+q" instead of "%q". GenerateTeamsPage uses "^+b" for Btn_458, so
        /// changing one page's string leaves the others as they are. Btn_466 and Btn_467 open row 0
        /// here with "^d" and "^e".
        /// </summary>
        private static Models.Page GenerateGoogleMeetPage() => new()
        {
            Id = Guid.NewGuid().ToString(),
            Name = Core.LocalizationManager.GetString("Name_108"),
            Rows = 3,
            Columns = 4,
            Buttons = {
                // Row 0
                CreateBtn(Core.LocalizationManager.GetString("Btn_466"), "KEYBOARD_MACRO", "keys", "^d", 0, 0, "#00BFFF", "fluent:MicOff"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_467"), "KEYBOARD_MACRO", "keys", "^e", 0, 1, "#00BFFF", "fluent:Video"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_457"), "KEYBOARD_MACRO", "keys", "^%c", 0, 2, "#00BFFF", "fluent:Chat"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_461"), "KEYBOARD_MACRO", "keys", "^%h", 0, 3, "#00BFFF", "fluent:HandRight"),
                // Row 1
                CreateBtn(Core.LocalizationManager.GetString("Btn_468"), "KEYBOARD_MACRO", "keys", "^%p", 1, 0, "#00BFFF", "fluent:Info"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_469"), "KEYBOARD_MACRO", "keys", "c", 1, 1, "#00BFFF", "fluent:TextT"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_462"), "KEYBOARD_MACRO", "keys", "f", 1, 2, "#00BFFF", "fluent:Maximize"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_470"), "KEYBOARD_MACRO", "keys", "^+l", 1, 3, "#00BFFF", "fluent:LayoutColumnTwo"),
                // Row 2
                CreateBtn(Core.LocalizationManager.GetString("Btn_471"), "KEYBOARD_MACRO", "keys", "^%p", 2, 0, "#00BFFF", "fluent:Attach"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_472"), "KEYBOARD_MACRO", "keys", "^%u", 2, 1, "#00BFFF", "fluent:PinOff"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_458"), "KEYBOARD_MACRO", "keys", "^+q", 2, 2, "#00BFFF", "fluent:SignOut"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_473"), "KEYBOARD_MACRO", "keys", "^%s", 2, 3, "#00BFFF", "fluent:Desktop")
            }
        };

        /// <summary>
        /// Builds a 3 by 4 page in colour #FF4500, the value GenerateFigmaPage also uses. All of
        /// row 0 is Ctrl+Shift: "^+m", "^+o", "^+e" and "^+b". Rows 1 and 2 hold Ctrl with a digit,
        /// but not in grid order: "^2" is at row 1, column 0 and "^1" at row 1, column 1. Then "^3"
        /// to "^6" run to row 2, column 1. Btn_466 and Btn_467 send "^+m" and "^+o" here but "^d"
        /// and "^e" on GenerateGoogleMeetPage. Btn_480 sends "^e" here and "^f" on
        /// GenerateDiscordPage. "^+f" at row 2, column 3 closes the grid.
        /// </summary>
        private static Models.Page GenerateTeamsPage() => new()
        {
            Id = Guid.NewGuid().ToString(),
            Name = Core.LocalizationManager.GetString("Name_109"),
            Rows = 3,
            Columns = 4,
            Buttons = {
                // Row 0
                CreateBtn(Core.LocalizationManager.GetString("Btn_466"), "KEYBOARD_MACRO", "keys", "^+m", 0, 0, "#FF4500", "fluent:MicOff"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_467"), "KEYBOARD_MACRO", "keys", "^+o", 0, 1, "#FF4500", "fluent:Video"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_474"), "KEYBOARD_MACRO", "keys", "^+e", 0, 2, "#FF4500", "fluent:Desktop"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_458"), "KEYBOARD_MACRO", "keys", "^+b", 0, 3, "#FF4500", "fluent:SignOut"),
                // Row 1
                CreateBtn(Core.LocalizationManager.GetString("Btn_457"), "KEYBOARD_MACRO", "keys", "^2", 1, 0, "#FF4500", "fluent:Chat"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_475"), "KEYBOARD_MACRO", "keys", "^1", 1, 1, "#FF4500", "fluent:Alert"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_476"), "KEYBOARD_MACRO", "keys", "^3", 1, 2, "#FF4500", "fluent:People"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_477"), "KEYBOARD_MACRO", "keys", "^4", 1, 3, "#FF4500", "fluent:Calendar"),
                // Row 2
                CreateBtn(Core.LocalizationManager.GetString("Btn_478"), "KEYBOARD_MACRO", "keys", "^5", 2, 0, "#FF4500", "fluent:Call"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_479"), "KEYBOARD_MACRO", "keys", "^6", 2, 1, "#FF4500", "fluent:Document"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_480"), "KEYBOARD_MACRO", "keys", "^e", 2, 2, "#FF4500", "fluent:ZoomIn"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_481"), "KEYBOARD_MACRO", "keys", "^+f", 2, 3, "#FF4500", "fluent:Filter")
            }
        };

        /// <summary>
        /// Builds a 3 by 4 page in colour #FFD700, the value GenerateCanvaPage also uses. Two
        /// strings wrap a named key in braces after the Ctrl prefix, "^{ENTER}" and "^{ESC}". This
        /// is the same brace form as "{F7}" in GeneratePhotoshopPage and "%{F4}" in
        /// GenerateZoomPage. "{+}" at row 0, column 2 sends a plus alone, since a bare plus is the
        /// Shift prefix. "^@" and "^," pair Ctrl with punctuation. Btn_466 sends "^+m", matching
        /// GenerateTeamsPage. Btn_480 sends "^f", not the "^e" it sends there. "^%s" at row 2,
        /// column 1 uses the same prefix pair as GenerateGoogleMeetPage.
        /// </summary>
        private static Models.Page GenerateDiscordPage() => new()
        {
            Id = Guid.NewGuid().ToString(),
            Name = Core.LocalizationManager.GetString("Name_110"),
            Rows = 3,
            Columns = 4,
            Buttons = {
                // Row 0
                CreateBtn(Core.LocalizationManager.GetString("Btn_466"), "KEYBOARD_MACRO", "keys", "^+m", 0, 0, "#FFD700", "fluent:MicOff"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_482"), "KEYBOARD_MACRO", "keys", "^+d", 0, 1, "#FFD700", "fluent:Headphones"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_483"), "KEYBOARD_MACRO", "keys", "{+}", 0, 2, "#FFD700", "fluent:Window"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_484"), "KEYBOARD_MACRO", "keys", "^{ENTER}", 0, 3, "#FFD700", ""),
                // Row 1
                CreateBtn(Core.LocalizationManager.GetString("Btn_480"), "KEYBOARD_MACRO", "keys", "^f", 1, 0, "#FFD700", "fluent:ZoomIn"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_485"), "KEYBOARD_MACRO", "keys", "^@", 1, 1, "#FFD700", "fluent:Mention"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_486"), "KEYBOARD_MACRO", "keys", "^p", 1, 2, "#FFD700", "fluent:Attach"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_487"), "KEYBOARD_MACRO", "keys", "^i", 1, 3, "#FFD700", "fluent:Mail"),
                // Row 2
                CreateBtn(Core.LocalizationManager.GetString("Btn_488"), "KEYBOARD_MACRO", "keys", "^{ESC}", 2, 0, "#FFD700", "fluent:MailRead"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_489"), "KEYBOARD_MACRO", "keys", "^%s", 2, 1, "#FFD700", "fluent:List"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_490"), "KEYBOARD_MACRO", "keys", "^+d", 2, 2, "#FFD700", "fluent:ShieldDismiss"),
                CreateBtn(Core.LocalizationManager.GetString("Btn_491"), "KEYBOARD_MACRO", "keys", "^,", 2, 3, "#FFD700", "fluent:Settings")
            }
        };
    }
}
