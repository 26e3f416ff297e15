/*
 * Yields library items lazily from three built-in providers and then from the page templates,
 * always in that order. Each template is wrapped as a Preset item carrying its category, name,
 * description, verified flag and Generate member.
 */
using System.Collections.Generic;

namespace MacroDeck.Windows.Services.Library
{
    public static class LibraryRegistry
    {
        /// <summary>
        /// Lazily enumerates all available library items from all registered providers.
        /// </summary>
        public static IEnumerable<MacroDeck.Windows.Models.Library.LibraryItem> GetItems()
        {
            // The iterator body runs only when enumeration starts, so this log entry appears on
            // the first MoveNext. Each new enumeration logs again and queries every provider
            // again.
            AppLogger.Log("LibraryRegistry", "Loading items from BuiltinPresets, BuiltinPages, and BuiltinMacros...", "INFO");

            foreach (var preset in BuiltinPresets.GetLibraryItems())
                yield return preset;
                
            foreach (var page in BuiltinPages.GetLibraryItems())
                yield return page;
                
            foreach (var macro in BuiltinMacros.GetLibraryItems())
                yield return macro;

            foreach (var template in PageTemplateManager.Templates)
            {
                // Templates are always typed as Preset here, whatever pages they produce.
                yield return new MacroDeck.Windows.Models.Library.LibraryItem
                {
                    ItemType = MacroDeck.Windows.Models.Library.LibraryItemType.Preset,
                    Category = template.Category,
                    Subcategory = template.Subcategory,
                    DisplayName = template.Name,
                    Description = template.Description,
                    IsVerified = template.IsVerified,
                    GeneratePages = template.Generate
                };
            }
        }
    }
}
