/*
 * Maps library category keys to display names from LocalizationManager. When a lookup returns
 * null, fixed English text is used instead, and unknown keys are returned unchanged. An empty
 * category means "All". Subcategories are only localized when empty and are otherwise shown as
 * given.
 */
using MacroDeck.Windows.Core;

namespace MacroDeck.Windows.Services.Library
{
    public static class CategoryResolver
    {
        /// <summary>
        /// Resolves internal category keys to display strings.
        /// </summary>
        public static string GetCategoryDisplayName(string internalCategory)
        {
            if (string.IsNullOrEmpty(internalCategory))
                return LocalizationManager.GetString("Lib_All") ?? "All";

            // Keys must match these literals exactly in case and spelling. For example,
            // "system_os" is returned as "system_os".
            return internalCategory switch
            {
                "SYSTEM_OS" => LocalizationManager.GetString("Cat_SystemOs") ?? "System & OS",
                "WINDOW_MANAGMENT" => LocalizationManager.GetString("Cat_WindowManagement") ?? "Window Management",
                "MEDIA_AUDIO" => LocalizationManager.GetString("Cat_MediaAudio") ?? "Media & Audio",
                "BROWSER_WEB" => LocalizationManager.GetString("Cat_BrowserWeb") ?? "Browser & Web",
                "PRODUCTIVITY_OFFICE" => LocalizationManager.GetString("Cat_ProductivityOffice") ?? "Productivity & Office",
                "DEVELOPER_IT" => LocalizationManager.GetString("Cat_DeveloperIT") ?? "Developer & IT",
                "CONTENT_CREATION" => LocalizationManager.GetString("Cat_ContentCreation") ?? "Content Creation",
                "CUSTOM_UNCATEGORIZED" => LocalizationManager.GetString("Cat_CustomUncategorized") ?? "Custom & Uncategorized",
                "STARTER_PROFILES" => LocalizationManager.GetString("LibCat_StarterProfiles") ?? "Starter Profiles",
                _ => internalCategory
            };
        }

        /// <summary>
        /// Resolves internal subcategory keys to display strings.
        /// </summary>
        public static string GetSubcategoryDisplayName(string internalCategory, string internalSubcategory)
        {
            if (string.IsNullOrEmpty(internalSubcategory))
                return LocalizationManager.GetString("Sub_Uncategorized") ?? "Uncategorized";

            // A non-empty subcategory is shown as stored, with no localization lookup.
            return internalSubcategory;
        }
    }
}
