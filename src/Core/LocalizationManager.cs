using System.Collections.Generic;

namespace MacroDeck.Windows.Core;

public static partial class LocalizationManager
{
    /// <summary>
    /// Holds the language currently selected; it is null until it is first assigned.
    /// </summary>
    private static string _currentLanguage;

    private static readonly LocalizationDictionary _en = new();
    private static readonly LocalizationDictionary _pt = new();
    private static readonly LocalizationDictionary _es = new();
    private static readonly LocalizationDictionary _de = new();
    private static readonly LocalizationDictionary _it = new();
    private static readonly LocalizationDictionary _fr = new();

    /// <summary>
    /// Records each missing key already reported, so a repeated lookup of the same missing entry is
    /// reported only once.
    /// </summary>
    private static readonly HashSet<string> _loggedMissingKeys = new();
}
