/*
 * Turns SendKeys strings into readable shortcut labels and turns Windows Forms Keys values into
 * SendKeys strings. ToReadable scans the string for modifier characters and a single key token,
 * then hands them to FormatNormalized, which upper-cases the token, maps known names to display
 * names and puts the modifiers in front. GetSendKeysString works in the other direction, one key
 * at a time. The two directions share no state.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace MacroDeck.Windows.Core
{
    public static class ShortcutFormatter
    {
        /// <summary>
        /// Converts a SendKeys string (e.g. "^+{TAB}") to a human-readable format (e.g. "Ctrl + Shift + Tab")
        /// </summary>
        public static string ToReadable(string sendKeys)
        {
            // Null or empty input gives an empty label rather than a partial one.
            if (string.IsNullOrEmpty(sendKeys)) return "";

            bool isCtrl = false;
            bool isAlt = false;
            bool isShift = false;
            bool isWin = false;
            string keyStr = "";

            // Simple smart parser for standard SendKeys output
            for (int i = 0; i < sendKeys.Length; i++)
            {
                char c = sendKeys[i];
                // A modifier character sets its flag wherever it appears, so repeats or unusual
                // placement still count once.
                if (c == '^') isCtrl = true;
                else if (c == '+') isShift = true;
                else if (c == '%') isAlt = true;
                else if (c == '#') isWin = true;
                else if (c == '{')
                {
                    // The search starts at the opening brace. With no closing brace, end is -1, so
                    // the '{' is ignored and the characters after it are read as keys or
                    // modifiers. For "{}}", end is 1, which gives an empty token; the loop then
                    // reaches the last '}', which becomes the key, so the label is "}".
                    int end = sendKeys.IndexOf('}', i);
                    if (end > i)
                    {
                        keyStr = sendKeys.Substring(i + 1, end - i - 1);
                        // The loop's own increment then moves past the '}'.
                        i = end; // skip to end of brace block
                    }
                }
                else
                {
                    // A later key replaces an earlier one; only the last key in the string is
                    // shown. A space is the Space key.
                    keyStr = c == ' ' ? "SPACE" : c.ToString();
                }
            }

            // If the string only sets modifiers and has no key, the result is an empty string.
            return FormatNormalized(isCtrl, isShift, isAlt, isWin, keyStr);
        }

        private static string FormatNormalized(bool ctrl, bool shift, bool alt, bool win, string key)
        {
            // A space key cannot be lost at this check, because ToReadable has already turned ' '
            // into "SPACE".
            if (string.IsNullOrWhiteSpace(key)) return "";

            // Upper-casing makes the name lookup case-insensitive, and single letters are shown as
            // capitals, for example "a" becomes "A".
            key = key.ToUpper();
            switch (key)
            {
                case "MEDIA_PLAY_PAUSE": key = "Play/Pause"; break;
                case "MEDIA_NEXT_TRACK": key = "Next Track"; break;
                case "MEDIA_PREV_TRACK": key = "Prev Track"; break;
                case "VOLUME_MUTE": key = "Mute"; break;
                case "RETURN":
                case "ENTER": key = "Enter"; break;
                case "ESCAPE":
                case "ESC": key = "Esc"; break;
                case "BACK":
                case "BACKSPACE": key = "Backspace"; break;
                case "SPACE": key = "Space"; break;
                case "DELETE":
                case "DEL": key = "Delete"; break;
                case "UP": key = "Up"; break;
                case "DOWN": key = "Down"; break;
                case "LEFT": key = "Left"; break;
                case "RIGHT": key = "Right"; break;
                case "PGUP": key = "Page Up"; break;
                case "PGDN": key = "Page Down"; break;
                case "PRTSC": key = "Print Screen"; break;
                case "SCROLLLOCK": key = "Scroll Lock"; break;
                case "NUMLOCK": key = "Num Lock"; break;
                case "CAPSLOCK": key = "Caps Lock"; break;
                default:
                    // Unlisted names longer than one character are put in title case, so "TAB"
                    // becomes "Tab" and "F5" stays "F5". Single characters stay upper-case.
                    if (key.Length > 1)
                    {
                        key = key.Substring(0, 1).ToUpper() + key.Substring(1).ToLower();
                    }
                    break;
            }

            var sb = new StringBuilder();
            // The modifier order is fixed whatever the input order, so "+^a" becomes "Ctrl + Shift
            // + A".
            if (ctrl) sb.Append("Ctrl + ");
            if (shift) sb.Append("Shift + ");
            if (alt) sb.Append("Alt + ");
            if (win) sb.Append("Win + ");

            sb.Append(key);

            return sb.ToString();
        }

        /// <summary>
        /// Converts a C# Keys value into its native SendKeys string equivalent.
        /// </summary>
        public static string? GetSendKeysString(Keys keyCode)
        {
            // Characters that SendKeys treats as special, such as '+', '[' and ']', are wrapped in
            // braces so that they are typed literally.
            switch (keyCode)
            {
                case Keys.Back: return "{BACKSPACE}";
                case Keys.Return: return "{ENTER}";
                case Keys.Escape: return "{ESC}";
                // A space is returned as a bare space, which ToReadable shows as "Space".
                case Keys.Space: return " ";
                case Keys.Tab: return "{TAB}";
                case Keys.PageUp: return "{PGUP}";
                case Keys.PageDown: return "{PGDN}";
                case Keys.End: return "{END}";
                case Keys.Home: return "{HOME}";
                case Keys.Left: return "{LEFT}";
                case Keys.Up: return "{UP}";
                case Keys.Right: return "{RIGHT}";
                case Keys.Down: return "{DOWN}";
                case Keys.PrintScreen: return "{PRTSC}";
                case Keys.Insert: return "{INSERT}";
                case Keys.Delete: return "{DELETE}";
                case Keys.Help: return "{HELP}";
                case Keys.Scroll: return "{SCROLLLOCK}";
                case Keys.Pause: return "{BREAK}";
                case Keys.NumLock: return "{NUMLOCK}";
                case Keys.CapsLock: return "{CAPSLOCK}";
                case Keys.Multiply: return "{MULTIPLY}";
                case Keys.Add: return "{ADD}";
                case Keys.Subtract: return "{SUBTRACT}";
                case Keys.Divide: return "{DIVIDE}";
                // Numpad digits and the numpad decimal point produce the same strings as the
                // top-row digits and the period key, so the two cannot be told apart afterwards.
                case Keys.NumPad0: return "0";
                case Keys.NumPad1: return "1";
                case Keys.NumPad2: return "2";
                case Keys.NumPad3: return "3";
                case Keys.NumPad4: return "4";
                case Keys.NumPad5: return "5";
                case Keys.NumPad6: return "6";
                case Keys.NumPad7: return "7";
                case Keys.NumPad8: return "8";
                case Keys.NumPad9: return "9";
                case Keys.Decimal: return ".";
                case Keys.Oem1: return ";"; // ;:
                case Keys.Oemplus: return "{+}"; // =+
                case Keys.Oemcomma: return ","; // ,<
                case Keys.OemMinus: return "-"; // -_
                case Keys.OemPeriod: return "."; // .>
                case Keys.OemQuestion: return "/"; // /?
                case Keys.Oemtilde: return "`"; // `~
                case Keys.OemOpenBrackets: return "{[}"; // [{
                case Keys.OemPipe: return "\\"; // \|
                case Keys.OemCloseBrackets: return "{]}"; // ]}
                case Keys.OemQuotes: return "'"; // '"
                case Keys.Oem8: return "`"; // varies
                case Keys.Oem102: return "\\"; // \|
                // These range checks depend on A–Z, D0–D9 and F1–F24 being contiguous in the Keys
                // enum. D-keys drop their leading "D" ("D7" becomes "7"), and function keys are
                // braced ("{F5}").
                default:
                    // Alphabet keys
                    if (keyCode >= Keys.A && keyCode <= Keys.Z) return keyCode.ToString().ToLower();
                    // Number keys (Row top)
                    if (keyCode >= Keys.D0 && keyCode <= Keys.D9) return keyCode.ToString().Substring(1);
                    // Function keys
                    if (keyCode >= Keys.F1 && keyCode <= Keys.F24) return "{" + keyCode.ToString() + "}";
                    // Modifier keys pressed alone and any other unlisted keys end here, so callers
                    // must handle null.
                    return null; // Unmapped or unhandled
            }
        }
    }
}
