/*
 * Three kinds of library item; Preset is the zero default.
 */
namespace MacroDeck.Windows.Models.Library;

public enum LibraryItemType
{
    Preset,
    PageTemplate,
    MacroBundle
}
