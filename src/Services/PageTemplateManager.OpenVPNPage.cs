/*
 * Builds one page template for the static PageTemplateManager: a three-by-four grid of twelve
 * buttons, each with a localized label, the KEYBOARD_MACRO action with a keys string, a grid slot,
 * one shared color and an icon.
 */
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Core;
using System;

namespace MacroDeck.Windows.Services
{
    public static partial class PageTemplateManager
    {
        /// <summary>
        /// Each call returns a new Page with a freshly generated Guid string as its Id, so separate
        /// calls yield distinct identifiers, and the Name is looked up when the page is built.
        /// </summary>
        private static Page GenerateOpenVPNPage()
        {
            // The numeric CreateBtn arguments span 0 to 2 and 0 to 3, filling every cell of the
            // Rows = 3 by Columns = 4 grid exactly once. Buttons uses a collection initializer
            // without new, so it calls Add on the collection Page already holds.
            return new Page
            {
                Id = Guid.NewGuid().ToString(),
                Name = LocalizationManager.GetString("Name_206"),
                Rows = 3,
                Columns = 4,
                Buttons = 
                {
                    CreateBtn(LocalizationManager.GetString("Btn_551"), "KEYBOARD_MACRO", "keys", "{ENTER}", 0, 0, "#48D1CC", "fluent:ShieldCheckmark"),
                    CreateBtn(LocalizationManager.GetString("Btn_526"), "KEYBOARD_MACRO", "keys", "{ESC}", 0, 1, "#48D1CC", "fluent:ShieldDismiss"),
                    CreateBtn(LocalizationManager.GetString("Btn_552"), "KEYBOARD_MACRO", "keys", "^s", 0, 2, "#48D1CC", "fluent:Info"),
                    CreateBtn(LocalizationManager.GetString("Btn_517"), "KEYBOARD_MACRO", "keys", "^o", 0, 3, "#48D1CC", "fluent:Settings"),
                    CreateBtn(LocalizationManager.GetString("Btn_553"), "KEYBOARD_MACRO", "keys", "^l", 1, 0, "#48D1CC", "fluent:List"),
                    CreateBtn(LocalizationManager.GetString("Btn_554"), "KEYBOARD_MACRO", "keys", "^e", 1, 1, "#48D1CC", "fluent:Delete"),
                    CreateBtn(LocalizationManager.GetString("Btn_555"), "KEYBOARD_MACRO", "keys", "^c", 1, 2, "#48D1CC", "fluent:Copy"),
                    CreateBtn(LocalizationManager.GetString("Btn_556"), "KEYBOARD_MACRO", "keys", "^q", 1, 3, "#48D1CC", "fluent:ShieldDismiss"),
                    CreateBtn(LocalizationManager.GetString("Btn_557"), "KEYBOARD_MACRO", "keys", "^i", 2, 0, "#48D1CC", "fluent:ArrowImport"),
                    CreateBtn(LocalizationManager.GetString("Btn_558"), "KEYBOARD_MACRO", "keys", "^e", 2, 1, "#48D1CC", "fluent:Desktop"),
                    CreateBtn(LocalizationManager.GetString("Btn_559"), "KEYBOARD_MACRO", "keys", "{F1}", 2, 2, "#48D1CC", "fluent:Question"),
                    CreateBtn(LocalizationManager.GetString("Btn_560"), "KEYBOARD_MACRO", "keys", "^a", 2, 3, "#48D1CC", "fluent:Info"),
                }
            };

        }
    }
}
