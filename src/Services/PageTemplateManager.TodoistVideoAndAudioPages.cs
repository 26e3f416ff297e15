/*
 * Builds ready-made button pages, one per method, each a 3-by-4 grid of twelve keystroke buttons.
 * Every method returns a new Page with a fresh GUID id, a localized name and twelve buttons from
 * CreateBtn. Each button gets a localized label, the action type "KEYBOARD_MACRO" with its "keys"
 * parameter set to a key string, two grid coordinates, a hex colour shared by the whole page and a
 * "fluent:" icon name. The methods share no state and can be called in any order and any number of
 * times, with each call returning an independent page.
 */
using System;
using System.Collections.Generic;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Core;

namespace MacroDeck.Windows.Services
{
    public static partial class PageTemplateManager
    {
        /// <summary>
        /// Builds a page of twelve bare lowercase letters in "#9999FF". No ^, + or % prefix
        /// precedes any letter, so each button sends only that one key. To send a modified key
        /// instead, add the prefix inside the string rather than changing the action type. Btn_210
        /// and Btn_238 sit outside the 240–249 run used by the other labels here, so editing those
        /// localized entries may also change other pages.
        /// </summary>
        private static Page GenerateTodoistPage()
        {

            // Guid.NewGuid gives every call its own Id, so two calls produce two distinct pages
            // with identical contents. "Buttons = { ... }" has no "new", so C# turns each entry
            // into an Add call on the collection the Page already holds. If Page left Buttons
            // null, this line would throw a NullReferenceException. Entries are added in row-major
            // order, from (0,0) to (2,3).
            return new Page
            {
                Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_61"), Rows = 3, Columns = 4,
                Buttons =
                {
                        CreateBtn(LocalizationManager.GetString("Btn_240"), "KEYBOARD_MACRO", "keys", "q", 0,0, "#9999FF", "fluent:Add"),
                        CreateBtn(LocalizationManager.GetString("Btn_241"), "KEYBOARD_MACRO", "keys", "i", 0,1, "#9999FF", "fluent:Mail"),
                        CreateBtn(LocalizationManager.GetString("Btn_242"), "KEYBOARD_MACRO", "keys", "t", 0,2, "#9999FF", "fluent:CalendarToday"),
                        CreateBtn(LocalizationManager.GetString("Btn_243"), "KEYBOARD_MACRO", "keys", "u", 0,3, "#9999FF", "fluent:CalendarLtr"),
                        CreateBtn(LocalizationManager.GetString("Btn_210"), "KEYBOARD_MACRO", "keys", "f", 1,0, "#9999FF", "fluent:ZoomIn"),
                        CreateBtn(LocalizationManager.GetString("Btn_244"), "KEYBOARD_MACRO", "keys", "e", 1,1, "#9999FF", "fluent:Tag"),
                        CreateBtn(LocalizationManager.GetString("Btn_245"), "KEYBOARD_MACRO", "keys", "p", 1,2, "#9999FF", "fluent:Folder"),
                        CreateBtn(LocalizationManager.GetString("Btn_246"), "KEYBOARD_MACRO", "keys", "l", 1,3, "#9999FF", "fluent:Tag"),
                        CreateBtn(LocalizationManager.GetString("Btn_247"), "KEYBOARD_MACRO", "keys", "y", 2,0, "#9999FF", "fluent:Flag"),
                        CreateBtn(LocalizationManager.GetString("Btn_248"), "KEYBOARD_MACRO", "keys", "s", 2,1, "#9999FF", "fluent:Add"),
                        CreateBtn(LocalizationManager.GetString("Btn_249"), "KEYBOARD_MACRO", "keys", "r", 2,2, "#9999FF", "fluent:CalendarClock"),
                        CreateBtn(LocalizationManager.GetString("Btn_238"), "KEYBOARD_MACRO", "keys", "m", 2,3, "#9999FF", "fluent:List")
                }
            };
        }

        /// <summary>
        /// Builds a page in "#FF0000" that mixes bare keys with modified ones. "+{DEL}" is Shift
        /// plus the braced Delete key, and "^m" and "^z" are Ctrl plus a letter. " " is a lone
        /// Space. "=" and "-" have no special meaning in the notation, so they go out unmodified.
        /// </summary>
        private static Page GeneratePremiereProPage()
        {

            // Rows = 3 and Columns = 4 give twelve cells. In every CreateBtn call, the first
            // coordinate stays within 0–2 and the second within 0–3. For example, "+{DEL}" at 1,2
            // is the third cell of the middle row. Adding a button or changing the grid size means
            // keeping every coordinate inside the new ranges and keeping each pair unique.
            return new Page
            {
                Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_62"), Rows = 3, Columns = 4,
                Buttons =
                {
                        CreateBtn(LocalizationManager.GetString("Btn_250"), "KEYBOARD_MACRO", "keys", "v", 0,0, "#FF0000", "fluent:Cursor"),
                        CreateBtn(LocalizationManager.GetString("Btn_251"), "KEYBOARD_MACRO", "keys", "c", 0,1, "#FF0000", "fluent:Cut"),
                        CreateBtn(LocalizationManager.GetString("Btn_252"), "KEYBOARD_MACRO", "keys", "a", 0,2, "#FF0000", "fluent:Cursor"),
                        CreateBtn(LocalizationManager.GetString("Btn_253"), "KEYBOARD_MACRO", "keys", "b", 0,3, "#FF0000", "fluent:Edit"),
                        CreateBtn(LocalizationManager.GetString("Btn_254"), "KEYBOARD_MACRO", "keys", "i", 1,0, "#FF0000", "fluent:HalfAlpha"),
                        CreateBtn(LocalizationManager.GetString("Btn_255"), "KEYBOARD_MACRO", "keys", "o", 1,1, "#FF0000", "fluent:ChevronLeft"),
                        CreateBtn(LocalizationManager.GetString("Btn_256"), "KEYBOARD_MACRO", "keys", "+{DEL}", 1,2, "#FF0000", "fluent:Delete"),
                        CreateBtn(LocalizationManager.GetString("Btn_257"), "KEYBOARD_MACRO", "keys", "^m", 1,3, "#FF0000", "fluent:Desktop"),
                        CreateBtn(LocalizationManager.GetString("Btn_258"), "KEYBOARD_MACRO", "keys", " ", 2,0, "#FF0000", "fluent:Camera"),
                        CreateBtn(LocalizationManager.GetString("Btn_259"), "KEYBOARD_MACRO", "keys", "=", 2,1, "#FF0000", "fluent:ZoomIn"),
                        CreateBtn(LocalizationManager.GetString("Btn_260"), "KEYBOARD_MACRO", "keys", "-", 2,2, "#FF0000", "fluent:ZoomOut"),
                        CreateBtn(LocalizationManager.GetString("Btn_261"), "KEYBOARD_MACRO", "keys", "^z", 2,3, "#FF0000", "fluent:ArrowUndo")
                }
            };
        }

        /// <summary>
        /// Builds a page in "#32CD32". It reuses label keys from the previous page but pairs some
        /// of them with different key strings. Btn_250 sends "a" here but "v" there, and Btn_259
        /// and Btn_260 send "^=" and "^-" here but bare "=" and "-" there. Labels and key strings
        /// are independent arguments, so renaming a label never changes what a button sends.
        /// </summary>
        private static Page GenerateDaVinciPage()
        {

            // Btn_254, Btn_255, Btn_258 and Btn_261 are looked up by the same keys as on the
            // previous page. Changing the localized text for any of them therefore changes both
            // pages at once.
            return new Page
            {
                Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_63"), Rows = 3, Columns = 4,
                Buttons =
                {
                        CreateBtn(LocalizationManager.GetString("Btn_262"), "KEYBOARD_MACRO", "keys", "b", 0,0, "#32CD32", "fluent:Cut"),
                        CreateBtn(LocalizationManager.GetString("Btn_250"), "KEYBOARD_MACRO", "keys", "a", 0,1, "#32CD32", "fluent:Cursor"),
                        CreateBtn(LocalizationManager.GetString("Btn_263"), "KEYBOARD_MACRO", "keys", "n", 0,2, "#32CD32", "fluent:Magnet"),
                        CreateBtn(LocalizationManager.GetString("Btn_264"), "KEYBOARD_MACRO", "keys", "i", 0,3, "#32CD32", "fluent:Info"),
                        CreateBtn(LocalizationManager.GetString("Btn_254"), "KEYBOARD_MACRO", "keys", "i", 1,0, "#32CD32", "fluent:HalfAlpha"),
                        CreateBtn(LocalizationManager.GetString("Btn_255"), "KEYBOARD_MACRO", "keys", "o", 1,1, "#32CD32", "fluent:ChevronLeft"),
                        CreateBtn(LocalizationManager.GetString("Btn_258"), "KEYBOARD_MACRO", "keys", " ", 1,2, "#32CD32", "fluent:Camera"),
                        CreateBtn(LocalizationManager.GetString("Btn_265"), "KEYBOARD_MACRO", "keys", "^r", 1,3, "#32CD32", "fluent:Camera"),
                        CreateBtn(LocalizationManager.GetString("Btn_259"), "KEYBOARD_MACRO", "keys", "^=", 2,0, "#32CD32", "fluent:ZoomIn"),
                        CreateBtn(LocalizationManager.GetString("Btn_260"), "KEYBOARD_MACRO", "keys", "^-", 2,1, "#32CD32", "fluent:ZoomOut"),
                        CreateBtn(LocalizationManager.GetString("Btn_266"), "KEYBOARD_MACRO", "keys", "z", 2,2, "#32CD32", "fluent:Maximize"),
                        CreateBtn(LocalizationManager.GetString("Btn_261"), "KEYBOARD_MACRO", "keys", "^z", 2,3, "#32CD32", "fluent:ArrowUndo")
                }
            };
        }

        /// <summary>
        /// Builds a page in "#007ACC" where every key string carries the Ctrl prefix. F1–F4 fill
        /// the top row and F5–F8 fill the bottom row. The middle row uses "{NUMPAD1}" to
        /// "{NUMPAD4}", the braced numeric-keypad names, which are different keys from the top-row
        /// digits sent as "^1" and "^3" on another page.
        /// </summary>
        private static Page GenerateOBSPage()
        {

            // Each function key number increases left to right: F1 at (0,0) up to F4 at (0,3),
            // then F5 at (2,0) up to F8 at (2,3). Moving a button means changing both of its
            // coordinates, because the key string does not follow the position.
            return new Page
            {
                Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_64"), Rows = 3, Columns = 4,
                Buttons =
                {
                        CreateBtn(LocalizationManager.GetString("Btn_267"), "KEYBOARD_MACRO", "keys", "^{F1}", 0,0, "#007ACC", "fluent:Cast"),
                        CreateBtn(LocalizationManager.GetString("Btn_268"), "KEYBOARD_MACRO", "keys", "^{F2}", 0,1, "#007ACC", "fluent:Stop"),
                        CreateBtn(LocalizationManager.GetString("Btn_269"), "KEYBOARD_MACRO", "keys", "^{F3}", 0,2, "#007ACC", "fluent:Record"),
                        CreateBtn(LocalizationManager.GetString("Btn_270"), "KEYBOARD_MACRO", "keys", "^{F4}", 0,3, "#007ACC", "fluent:Stop"),
                        CreateBtn(LocalizationManager.GetString("Btn_271"), "KEYBOARD_MACRO", "keys", "^{NUMPAD1}", 1,0, "#007ACC", "fluent:NumberCircle1"),
                        CreateBtn(LocalizationManager.GetString("Btn_272"), "KEYBOARD_MACRO", "keys", "^{NUMPAD2}", 1,1, "#007ACC", "fluent:NumberCircle2"),
                        CreateBtn(LocalizationManager.GetString("Btn_273"), "KEYBOARD_MACRO", "keys", "^{NUMPAD3}", 1,2, "#007ACC", "fluent:NumberCircle3"),
                        CreateBtn(LocalizationManager.GetString("Btn_274"), "KEYBOARD_MACRO", "keys", "^{NUMPAD4}", 1,3, "#007ACC", "fluent:NumberCircle4"),
                        CreateBtn(LocalizationManager.GetString("Btn_275"), "KEYBOARD_MACRO", "keys", "^{F5}", 2,0, "#007ACC", "fluent:MicOff"),
                        CreateBtn(LocalizationManager.GetString("Btn_276"), "KEYBOARD_MACRO", "keys", "^{F6}", 2,1, "#007ACC", "fluent:MicOff"),
                        CreateBtn(LocalizationManager.GetString("Btn_277"), "KEYBOARD_MACRO", "keys", "^{F7}", 2,2, "#007ACC", "fluent:LayoutColumnTwo"),
                        CreateBtn(LocalizationManager.GetString("Btn_133"), "KEYBOARD_MACRO", "keys", "^{F8}", 2,3, "#007ACC", "fluent:Settings")
                }
            };
        }

        /// <summary>
        /// Builds a page in "#5C2D91". Btn_202 sends a bare "s" here, while the same label key is
        /// paired with "^b", "^i", "^e" and "^k" on other pages. Btn_257 sends "^e" here but "^m"
        /// on another page, so a shared label says nothing about which key a button sends.
        /// </summary>
        private static Page GenerateCamtasiaPage()
        {

            // "{F10}" is a named key in braces, " " is Space; "^x", "^c" and "^v" are Ctrl+letter.
            return new Page
            {
                Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_65"), Rows = 3, Columns = 4,
                Buttons =
                {
                        CreateBtn(LocalizationManager.GetString("Btn_278"), "KEYBOARD_MACRO", "keys", "^r", 0,0, "#5C2D91", "fluent:Record"),
                        CreateBtn(LocalizationManager.GetString("Btn_154"), "KEYBOARD_MACRO", "keys", "{F10}", 0,1, "#5C2D91", "fluent:Stop"),
                        CreateBtn(LocalizationManager.GetString("Btn_279"), "KEYBOARD_MACRO", "keys", " ", 0,2, "#5C2D91", "fluent:Camera"),
                        CreateBtn(LocalizationManager.GetString("Btn_202"), "KEYBOARD_MACRO", "keys", "s", 0,3, "#5C2D91", "fluent:SplitVertical"),
                        CreateBtn(LocalizationManager.GetString("Btn_280"), "KEYBOARD_MACRO", "keys", "^x", 1,0, "#5C2D91", "fluent:Cut"),
                        CreateBtn(LocalizationManager.GetString("Btn_281"), "KEYBOARD_MACRO", "keys", "^c", 1,1, "#5C2D91", "fluent:Copy"),
                        CreateBtn(LocalizationManager.GetString("Btn_282"), "KEYBOARD_MACRO", "keys", "^v", 1,2, "#5C2D91", "fluent:ClipboardPaste"),
                        CreateBtn(LocalizationManager.GetString("Btn_261"), "KEYBOARD_MACRO", "keys", "^z", 1,3, "#5C2D91", "fluent:ArrowUndo"),
                        CreateBtn(LocalizationManager.GetString("Btn_259"), "KEYBOARD_MACRO", "keys", "^=", 2,0, "#5C2D91", "fluent:ZoomIn"),
                        CreateBtn(LocalizationManager.GetString("Btn_260"), "KEYBOARD_MACRO", "keys", "^-", 2,1, "#5C2D91", "fluent:ZoomOut"),
                        CreateBtn(LocalizationManager.GetString("Btn_283"), "KEYBOARD_MACRO", "keys", "^g", 2,2, "#5C2D91", "fluent:Group"),
                        CreateBtn(LocalizationManager.GetString("Btn_257"), "KEYBOARD_MACRO", "keys", "^e", 2,3, "#5C2D91", "fluent:Desktop")
                }
            };
        }

        /// <summary>
        /// Builds a page in "#F1502F" that uses all three modifier prefixes. "%k" is Alt+K. "^+z"
        /// stacks Ctrl and Shift, and both are held for the single "z" that follows. "{DEL}" is the
        /// plain Delete key, unlike the Shift-modified "+{DEL}" on another page.
        /// </summary>
        private static Page GenerateCapCutPage()
        {

            // The twelve entries cover every cell of the 3-by-4 grid exactly once. Seven label
            // keys here (Btn_202, Btn_261, Btn_281, Btn_282, Btn_259, Btn_260, Btn_257) also
            // appear on other pages in this class, so editing their localized text affects those
            // pages too.
            return new Page
            {
                Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_66"), Rows = 3, Columns = 4,
                Buttons =
                {
                        CreateBtn(LocalizationManager.GetString("Btn_202"), "KEYBOARD_MACRO", "keys", "^b", 0,0, "#F1502F", "fluent:SplitVertical"),
                        CreateBtn(LocalizationManager.GetString("Btn_176"), "KEYBOARD_MACRO", "keys", "{DEL}", 0,1, "#F1502F", "fluent:Delete"),
                        CreateBtn(LocalizationManager.GetString("Btn_279"), "KEYBOARD_MACRO", "keys", " ", 0,2, "#F1502F", "fluent:Camera"),
                        CreateBtn(LocalizationManager.GetString("Btn_261"), "KEYBOARD_MACRO", "keys", "^z", 0,3, "#F1502F", "fluent:ArrowUndo"),
                        CreateBtn(LocalizationManager.GetString("Btn_281"), "KEYBOARD_MACRO", "keys", "^c", 1,0, "#F1502F", "fluent:Copy"),
                        CreateBtn(LocalizationManager.GetString("Btn_282"), "KEYBOARD_MACRO", "keys", "^v", 1,1, "#F1502F", "fluent:ClipboardPaste"),
                        CreateBtn(LocalizationManager.GetString("Btn_259"), "KEYBOARD_MACRO", "keys", "^=", 1,2, "#F1502F", "fluent:ZoomIn"),
                        CreateBtn(LocalizationManager.GetString("Btn_260"), "KEYBOARD_MACRO", "keys", "^-", 1,3, "#F1502F", "fluent:ZoomOut"),
                        CreateBtn(LocalizationManager.GetString("Btn_257"), "KEYBOARD_MACRO", "keys", "^e", 2,0, "#F1502F", "fluent:Desktop"),
                        CreateBtn(LocalizationManager.GetString("Btn_284"), "KEYBOARD_MACRO", "keys", "%k", 2,1, "#F1502F", "fluent:Diamond"),
                        CreateBtn(LocalizationManager.GetString("Btn_285"), "KEYBOARD_MACRO", "keys", "^a", 2,2, "#F1502F", "fluent:SelectAllOn"),
                        CreateBtn(LocalizationManager.GetString("Btn_286"), "KEYBOARD_MACRO", "keys", "^+z", 2,3, "#F1502F", "fluent:ArrowRedo")
                }
            };
        }

        /// <summary>
        /// Builds a page in "#0db7ed" written in lowercase hex, while the other pages use
        /// uppercase. The blank lines inside the button list only separate the three rows and do
        /// nothing else. "^1" and "^3" are Ctrl plus the top-row digits, not the keypad keys that
        /// OBS-style strings reach with "{NUMPAD1}".
        /// </summary>
        private static Page GenerateAudacityPage()
        {

            // Bare " ", "r" and "p" fill the first three cells of the top row. All other buttons
            // use the Ctrl prefix, ending with "^+e" (Ctrl+Shift+E) at (2,3). The shared label
            // Btn_257 sends this string here and different strings on other pages.
            return new Page
            {
                Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_67"), Rows = 3, Columns = 4,
                Buttons =
                {
                        CreateBtn(LocalizationManager.GetString("Btn_287"), "KEYBOARD_MACRO", "keys", " ", 0,0, "#0db7ed", "fluent:Camera"),
                        CreateBtn(LocalizationManager.GetString("Btn_278"), "KEYBOARD_MACRO", "keys", "r", 0,1, "#0db7ed", "fluent:Record"),
                        CreateBtn(LocalizationManager.GetString("Btn_288"), "KEYBOARD_MACRO", "keys", "p", 0,2, "#0db7ed", "fluent:Pause"),
                        CreateBtn(LocalizationManager.GetString("Btn_202"), "KEYBOARD_MACRO", "keys", "^i", 0,3, "#0db7ed", "fluent:SplitVertical"),

                        CreateBtn(LocalizationManager.GetString("Btn_289"), "KEYBOARD_MACRO", "keys", "^l", 1,0, "#0db7ed", "fluent:MicOff"),
                        CreateBtn(LocalizationManager.GetString("Btn_259"), "KEYBOARD_MACRO", "keys", "^1", 1,1, "#0db7ed", "fluent:ZoomIn"),
                        CreateBtn(LocalizationManager.GetString("Btn_260"), "KEYBOARD_MACRO", "keys", "^3", 1,2, "#0db7ed", "fluent:ZoomOut"),
                        CreateBtn(LocalizationManager.GetString("Btn_266"), "KEYBOARD_MACRO", "keys", "^f", 1,3, "#0db7ed", "fluent:Maximize"),

                        CreateBtn(LocalizationManager.GetString("Btn_285"), "KEYBOARD_MACRO", "keys", "^a", 2,0, "#0db7ed", "fluent:SelectAllOn"),
                        CreateBtn(LocalizationManager.GetString("Btn_281"), "KEYBOARD_MACRO", "keys", "^c", 2,1, "#0db7ed", "fluent:Copy"),
                        CreateBtn(LocalizationManager.GetString("Btn_282"), "KEYBOARD_MACRO", "keys", "^v", 2,2, "#0db7ed", "fluent:ClipboardPaste"),
                        CreateBtn(LocalizationManager.GetString("Btn_257"), "KEYBOARD_MACRO", "keys", "^+e", 2,3, "#0db7ed", "fluent:Desktop")
                }
            };
        }

        /// <summary>
        /// Builds a page in "#FF6C37". The middle row holds only braced function keys, with the
        /// numbers out of order: F5, F7, F9, F6 from left to right. The top and bottom rows use
        /// bare or Ctrl-prefixed keys. To reorder buttons, edit both coordinates in each call,
        /// because the list order has no effect on the grid position.
        /// </summary>
        private static Page GenerateFLStudioPage()
        {

            // Function keys such as "{F5}" are sent without modifiers, and "^ " is
            // Ctrl+Space.
            return new Page
            {
                Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_68"), Rows = 3, Columns = 4,
                Buttons =
                {
                        CreateBtn(LocalizationManager.GetString("Btn_258"), "KEYBOARD_MACRO", "keys", " ", 0,0, "#FF6C37", "fluent:Camera"),
                        CreateBtn(LocalizationManager.GetString("Btn_154"), "KEYBOARD_MACRO", "keys", "^ ", 0,1, "#FF6C37", "fluent:Stop"),
                        CreateBtn(LocalizationManager.GetString("Btn_278"), "KEYBOARD_MACRO", "keys", "r", 0,2, "#FF6C37", "fluent:Record"),
                        CreateBtn(LocalizationManager.GetString("Btn_290"), "KEYBOARD_MACRO", "keys", "^m", 0,3, "#FF6C37", "fluent:Timer"),

                        CreateBtn(LocalizationManager.GetString("Btn_291"), "KEYBOARD_MACRO", "keys", "{F5}", 1,0, "#FF6C37", "fluent:List"),
                        CreateBtn(LocalizationManager.GetString("Btn_292"), "KEYBOARD_MACRO", "keys", "{F7}", 1,1, "#FF6C37", "fluent:Keyboard"),
                        CreateBtn(LocalizationManager.GetString("Btn_293"), "KEYBOARD_MACRO", "keys", "{F9}", 1,2, "#FF6C37", "fluent:Options"),
                        CreateBtn(LocalizationManager.GetString("Btn_294"), "KEYBOARD_MACRO", "keys", "{F6}", 1,3, "#FF6C37", "fluent:AppsList"),

                        CreateBtn(LocalizationManager.GetString("Btn_261"), "KEYBOARD_MACRO", "keys", "^z", 2,0, "#FF6C37", "fluent:ArrowUndo"),
                        CreateBtn(LocalizationManager.GetString("Btn_184"), "KEYBOARD_MACRO", "keys", "^s", 2,1, "#FF6C37", "fluent:Save"),
                        CreateBtn(LocalizationManager.GetString("Btn_280"), "KEYBOARD_MACRO", "keys", "^x", 2,2, "#FF6C37", "fluent:Cut"),
                        CreateBtn(LocalizationManager.GetString("Btn_257"), "KEYBOARD_MACRO", "keys", "^r", 2,3, "#FF6C37", "fluent:Desktop")
                }
            };
        }

        /// <summary>
        /// Builds a page in "#F37626". The braced names "{F9}" and "{TAB}" pick out named keys, and
        /// "{+}" is the escaped plus sign explained in the existing comment. Bare " " fills the
        /// first two top-row cells and "{TAB}" fills the first two middle-row cells, so each of
        /// those pairs sends the same keystroke under different labels and icons.
        /// </summary>
        private static Page GenerateAbletonPage()
        {

            // The plus keystroke is written "{+}", because "+" sent alone is read as Shift with
            // nothing after it. "-" has no meaning in the notation and is sent as it is.
            return new Page
            {
                Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_69"), Rows = 3, Columns = 4,
                Buttons =
                {
                        CreateBtn(LocalizationManager.GetString("Btn_279"), "KEYBOARD_MACRO", "keys", " ", 0,0, "#F37626", "fluent:Camera"),
                        CreateBtn(LocalizationManager.GetString("Btn_154"), "KEYBOARD_MACRO", "keys", " ", 0,1, "#F37626", "fluent:Stop"),
                        CreateBtn(LocalizationManager.GetString("Btn_278"), "KEYBOARD_MACRO", "keys", "{F9}", 0,2, "#F37626", "fluent:Record"),
                        CreateBtn(LocalizationManager.GetString("Btn_290"), "KEYBOARD_MACRO", "keys", "o", 0,3, "#F37626", "fluent:Timer"),

                        CreateBtn(LocalizationManager.GetString("Btn_295"), "KEYBOARD_MACRO", "keys", "{TAB}", 1,0, "#F37626", "fluent:Grid"),
                        CreateBtn(LocalizationManager.GetString("Btn_296"), "KEYBOARD_MACRO", "keys", "{TAB}", 1,1, "#F37626", "fluent:Reorder"),
                        CreateBtn(LocalizationManager.GetString("Btn_297"), "KEYBOARD_MACRO", "keys", "^u", 1,2, "#F37626", "fluent:Grid"),
                        CreateBtn(LocalizationManager.GetString("Btn_298"), "KEYBOARD_MACRO", "keys", "^d", 1,3, "#F37626", "fluent:Copy"),

                        CreateBtn(LocalizationManager.GetString("Btn_202"), "KEYBOARD_MACRO", "keys", "^e", 2,0, "#F37626", "fluent:SplitVertical"),
                        CreateBtn(LocalizationManager.GetString("Btn_299"), "KEYBOARD_MACRO", "keys", "^j", 2,1, "#F37626", "fluent:Merge"),
                        CreateBtn(LocalizationManager.GetString("Btn_259"), "KEYBOARD_MACRO", "keys", "{+}", 2,2, "#F37626", "fluent:ZoomIn"),
                        CreateBtn(LocalizationManager.GetString("Btn_260"), "KEYBOARD_MACRO", "keys", "-", 2,3, "#F37626", "fluent:ZoomOut")
                }
            };
        }

        /// <summary>
        /// Builds a page in "#0078D7". Like the page above, it needs "{+}" to send a plus
        /// keystroke, while "-" is sent bare. "^+r" is Ctrl+Shift+R, with both modifiers held for
        /// the single letter that follows. Bare "s" appears at (0,2) and (1,0), and "^m" at (2,0)
        /// and (2,1), each time under a different label key.
        /// </summary>
        private static Page GenerateReaperPage()
        {

            // The blank lines again only split the list into rows of four. Row-major order runs
            // (0,0)–(0,3), (1,0)–(1,3), then (2,0)–(2,3).
            return new Page
            {
                Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_70"), Rows = 3, Columns = 4,
                Buttons =
                {
                        CreateBtn(LocalizationManager.GetString("Btn_287"), "KEYBOARD_MACRO", "keys", " ", 0,0, "#0078D7", "fluent:Camera"),
                        CreateBtn(LocalizationManager.GetString("Btn_278"), "KEYBOARD_MACRO", "keys", "^r", 0,1, "#0078D7", "fluent:Record"),
                        CreateBtn(LocalizationManager.GetString("Btn_202"), "KEYBOARD_MACRO", "keys", "s", 0,2, "#0078D7", "fluent:SplitVertical"),
                        CreateBtn(LocalizationManager.GetString("Btn_300"), "KEYBOARD_MACRO", "keys", "m", 0,3, "#0078D7", "fluent:MicOff"),

                        CreateBtn(LocalizationManager.GetString("Btn_301"), "KEYBOARD_MACRO", "keys", "s", 1,0, "#0078D7", "fluent:Headphones"),
                        CreateBtn(LocalizationManager.GetString("Btn_259"), "KEYBOARD_MACRO", "keys", "{+}", 1,1, "#0078D7", "fluent:ZoomIn"),
                        CreateBtn(LocalizationManager.GetString("Btn_260"), "KEYBOARD_MACRO", "keys", "-", 1,2, "#0078D7", "fluent:ZoomOut"),
                        CreateBtn(LocalizationManager.GetString("Btn_261"), "KEYBOARD_MACRO", "keys", "^z", 1,3, "#0078D7", "fluent:ArrowUndo"),

                        CreateBtn(LocalizationManager.GetString("Btn_290"), "KEYBOARD_MACRO", "keys", "^m", 2,0, "#0078D7", "fluent:Timer"),
                        CreateBtn(LocalizationManager.GetString("Btn_293"), "KEYBOARD_MACRO", "keys", "^m", 2,1, "#0078D7", "fluent:Options"),
                        CreateBtn(LocalizationManager.GetString("Btn_265"), "KEYBOARD_MACRO", "keys", "^+r", 2,2, "#0078D7", "fluent:Camera"),
                        CreateBtn(LocalizationManager.GetString("Btn_184"), "KEYBOARD_MACRO", "keys", "^s", 2,3, "#0078D7", "fluent:Save")
                }
            };
        }

        /// <summary>
        /// Builds a page in "#4A154B". It uses bare "=" and "-" for the Btn_259 and Btn_260 labels,
        /// where other pages use "^=", "^-" or "{+}". The choice of string for a label is made
        /// separately on each page.
        /// </summary>
        private static Page GenerateAdobeAuditionPage()
        {

            // "0" and "9" are sent as top-row digit keys. "+ " is Shift+Space and "^+e" is
            // Ctrl+Shift+E.
            return new Page
            {
                Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_71"), Rows = 3, Columns = 4,
                Buttons =
                {
                        CreateBtn(LocalizationManager.GetString("Btn_287"), "KEYBOARD_MACRO", "keys", " ", 0,0, "#4A154B", "fluent:Camera"),
                        CreateBtn(LocalizationManager.GetString("Btn_278"), "KEYBOARD_MACRO", "keys", "+ ", 0,1, "#4A154B", "fluent:Record"),
                        CreateBtn(LocalizationManager.GetString("Btn_302"), "KEYBOARD_MACRO", "keys", "0", 0,2, "#4A154B", "fluent:Layer"),
                        CreateBtn(LocalizationManager.GetString("Btn_303"), "KEYBOARD_MACRO", "keys", "9", 0,3, "#4A154B", "fluent:Pulse"),

                        CreateBtn(LocalizationManager.GetString("Btn_202"), "KEYBOARD_MACRO", "keys", "^k", 1,0, "#4A154B", "fluent:SplitVertical"),
                        CreateBtn(LocalizationManager.GetString("Btn_304"), "KEYBOARD_MACRO", "keys", "^d", 1,1, "#4A154B", "fluent:HalfAlpha"),
                        CreateBtn(LocalizationManager.GetString("Btn_305"), "KEYBOARD_MACRO", "keys", "^g", 1,2, "#4A154B", "fluent:ChevronLeft"),
                        CreateBtn(LocalizationManager.GetString("Btn_259"), "KEYBOARD_MACRO", "keys", "=", 1,3, "#4A154B", "fluent:ZoomIn"),

                        CreateBtn(LocalizationManager.GetString("Btn_260"), "KEYBOARD_MACRO", "keys", "-", 2,0, "#4A154B", "fluent:ZoomOut"),
                        CreateBtn(LocalizationManager.GetString("Btn_261"), "KEYBOARD_MACRO", "keys", "^z", 2,1, "#4A154B", "fluent:ArrowUndo"),
                        CreateBtn(LocalizationManager.GetString("Btn_257"), "KEYBOARD_MACRO", "keys", "^+e", 2,2, "#4A154B", "fluent:Desktop"),
                        CreateBtn(LocalizationManager.GetString("Btn_184"), "KEYBOARD_MACRO", "keys", "^s", 2,3, "#4A154B", "fluent:Save")
                }
            };
        }
    }
}
