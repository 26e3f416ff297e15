/*
 * Plain data holders for macros: a step pairs a keystroke string with a delay, and an export
 * record holds a name, an icon reference and a string-to-string payload map.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MacroDeck.Windows.UI;

namespace MacroDeck.Windows.UI.Views;

public class MacroStep
{
    public string Keystrokes { get; set; } = "";
    public int DelayMs { get; set; }
}

public class MacroExportModel
{
    public string Name { get; set; } = "";
    public string IconRef { get; set; } = "";
    /// <summary>
    /// Starts as an empty map rather than null.
    /// </summary>
    public Dictionary<string, string> Payload { get; set; } = new();
}
