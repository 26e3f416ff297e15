using System;
using System.Collections.Generic;

namespace MacroDeck.Windows.Models.Library;

/// <summary>
/// One entry of the template library: a whole profile, page templates or a single action.
/// </summary>
public class LibraryItem
{
    public LibraryItemType ItemType { get; set; }
    public string Category { get; set; } = string.Empty;
    public string Subcategory { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public List<string> Tags { get; set; } = new List<string>();
    public string PreviewIconRef { get; set; } = string.Empty;
    public bool IsVerified { get; set; } = true;
    public Func<List<Page>>? GeneratePages { get; set; }
    public Func<ActionItem>? GenerateAction { get; set; }
}
