/*
 * Fills the shared Templates collection of PageTemplateManager with page templates, through three
 * registration methods: blank grids, template packs and workflow packs. Each template stores its
 * category and localized text when it is registered. Its Generate delegate defers page creation
 * until the template is used, then calls the class's page builder methods in the order listed, so
 * that order becomes the order of the returned pages. Templates appear in Templates in the order
 * these Add calls run.
 */
using System;
using System.Collections.Generic;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Services.Library;
using MacroDeck.Windows.Core;

namespace MacroDeck.Windows.Services
{
    public static partial class PageTemplateManager
    {
        #region Blank Grid Pages
        /// <summary>
        /// Adds four blank templates that differ only in text and grid size: 2x3 (6 cells), 3x4
        /// (12), 4x5 (20) and 5x6 (30). This method does no check of its own for entries already
        /// present.
        /// </summary>
        private static void RegisterBlankPages()
        {
            // Name and Description are passed with no null fallback, unlike Subcategory. Inside
            // Generate, the page name is looked up again at generation time, so it follows the
            // language current at that moment and not the one at registration.
            Templates.Add(new PageTemplate {
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = LocalizationManager.GetString("Sub_Uncategorized") ?? "",
                Name = LocalizationManager.GetString("Name_19"),
                Description = LocalizationManager.GetString("Desc_43"),
                Generate = () => new List<Page> { new Page { Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_19"), Rows = 2, Columns = 3 } }
            });

            Templates.Add(new PageTemplate {
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = LocalizationManager.GetString("Sub_Uncategorized") ?? "",
                Name = LocalizationManager.GetString("Name_20"),
                Description = LocalizationManager.GetString("Desc_44"),
                Generate = () => new List<Page> { new Page { Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_20"), Rows = 3, Columns = 4 } }
            });

            Templates.Add(new PageTemplate {
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = LocalizationManager.GetString("Sub_Uncategorized") ?? "",
                Name = LocalizationManager.GetString("Name_21"),
                Description = LocalizationManager.GetString("Desc_45"),
                Generate = () => new List<Page> { new Page { Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_21"), Rows = 4, Columns = 5 } }
            });

            Templates.Add(new PageTemplate {
                Category = "CUSTOM_UNCATEGORIZED",
                Subcategory = LocalizationManager.GetString("Sub_Uncategorized") ?? "",
                Name = LocalizationManager.GetString("Name_22"),
                Description = LocalizationManager.GetString("Desc_46"),
                Generate = () => new List<Page> { new Page { Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Name_22"), Rows = 5, Columns = 6 } }
            });
        }
        #endregion

        #region Template Packs
        /// <summary>
        /// Adds five multi-page packs. The same builder appears in several packs and is called
        /// again for each pack that lists it when that pack's Generate runs.
        /// </summary>
        private static void RegisterPacks()
        {
            Templates.Add(new PageTemplate {
                Category = "SYSTEM_OS",
                Subcategory = LocalizationManager.GetString("Sub_System") ?? "",
                Name = LocalizationManager.GetString("Name_23"),
                Description = LocalizationManager.GetString("Desc_47"),
                Generate = () => new List<Page> { 
                    GenerateSystemControlsPage(), 
                    GenerateWindowManagementPage() 
                }
            });

            Templates.Add(new PageTemplate {
                Category = "SYSTEM_OS",
                Subcategory = LocalizationManager.GetString("Sub_System") ?? "",
                Name = LocalizationManager.GetString("Name_24"),
                Description = LocalizationManager.GetString("Desc_48"),
                Generate = () => new List<Page> { 
                    GenerateMediaControlsPage(), 
                    GenerateBrowserControlsPage() 
                }
            });

            Templates.Add(new PageTemplate {
                Category = "SYSTEM_OS",
                Subcategory = LocalizationManager.GetString("Sub_System") ?? "",
                Name = LocalizationManager.GetString("Name_25"),
                Description = LocalizationManager.GetString("Desc_49"),
                Generate = () => new List<Page> { 
                    GenerateProductivityShortcutsPage(), 
                    GenerateOfficeCombinedPage() 
                }
            });

            // Calls all six general builders, so its list is the system, media and productivity
            // packs above joined in that order, with six pages in all.
            Templates.Add(new PageTemplate {
                Category = "SYSTEM_OS",
                Subcategory = LocalizationManager.GetString("Sub_System") ?? "",
                Name = LocalizationManager.GetString("Name_26"),
                Description = LocalizationManager.GetString("Desc_50"),
                Generate = () => new List<Page> { 
                    GenerateSystemControlsPage(), 
                    GenerateWindowManagementPage(), 
                    GenerateMediaControlsPage(), 
                    GenerateBrowserControlsPage(), 
                    GenerateProductivityShortcutsPage(), 
                    GenerateOfficeCombinedPage() 
                }
            });

            // Lists the three application pages before the combined office page, which is
            // therefore the last of the four.
            Templates.Add(new PageTemplate {
                Category = "PRODUCTIVITY_OFFICE",
                Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "",
                Name = LocalizationManager.GetString("Name_27"),
                Description = LocalizationManager.GetString("Desc_51"),
                Generate = () => new List<Page> { 
                    GenerateWordPage(), 
                    GenerateExcelPage(), 
                    GeneratePowerPointPage(),
                    GenerateOfficeCombinedPage() 
                }
            });
        }
        #endregion

        #region Workflow Packs
        /// <summary>
        /// Adds six templates, all filed under DEVELOPER_IT with the terminal-tools subcategory.
        /// Their page counts, in order, are 5, 4, 4, 5, 4 and 3.
        /// </summary>
        private static void RegisterWorkflowPacks()
        {
            // Holds the same four office pages as the previous office pack plus the productivity
            // shortcuts page, but in a different order: the combined page comes first here.
            Templates.Add(new PageTemplate {
                Category = "DEVELOPER_IT",
                Subcategory = LocalizationManager.GetString("Sub_TerminalTools") ?? "",
                Name = LocalizationManager.GetString("Name_28"),
                Description = LocalizationManager.GetString("Desc_52"),
                Generate = () => new List<Page> { 
                    GenerateOfficeCombinedPage(),
                    GenerateWordPage(),
                    GenerateExcelPage(),
                    GeneratePowerPointPage(),
                    GenerateProductivityShortcutsPage()
                }
            });

            Templates.Add(new PageTemplate {
                Category = "DEVELOPER_IT",
                Subcategory = LocalizationManager.GetString("Sub_TerminalTools") ?? "",
                Name = LocalizationManager.GetString("Name_29"),
                Description = LocalizationManager.GetString("Desc_53"),
                Generate = () => new List<Page> { 
                    GenerateMediaControlsPage(), 
                    GenerateBrowserControlsPage(), 
                    GenerateWindowManagementPage(), 
                    GenerateProductivityShortcutsPage()
                }
            });

            // Only this template uses GenerateDeveloperPage, and it puts that page first.
            Templates.Add(new PageTemplate {
                Category = "DEVELOPER_IT",
                Subcategory = LocalizationManager.GetString("Sub_TerminalTools") ?? "",
                Name = LocalizationManager.GetString("Name_30"),
                Description = LocalizationManager.GetString("Desc_54"),
                Generate = () => new List<Page> { 
                    GenerateDeveloperPage(), 
                    GenerateWindowManagementPage(), 
                    GenerateBrowserControlsPage(), 
                    GenerateProductivityShortcutsPage() 
                }
            });

            // Only this template uses GenerateContentCreatorPage, and it puts that page first.
            Templates.Add(new PageTemplate {
                Category = "DEVELOPER_IT",
                Subcategory = LocalizationManager.GetString("Sub_TerminalTools") ?? "",
                Name = LocalizationManager.GetString("Name_31"),
                Description = LocalizationManager.GetString("Desc_55"),
                Generate = () => new List<Page> { 
                    GenerateContentCreatorPage(), 
                    GenerateMediaControlsPage(), 
                    GenerateBrowserControlsPage(), 
                    GenerateProductivityShortcutsPage(), 
                    GenerateOfficeCombinedPage() 
                }
            });

            // Only this template uses GenerateWindowsAdminPage, and it puts that page first.
            Templates.Add(new PageTemplate {
                Category = "DEVELOPER_IT",
                Subcategory = LocalizationManager.GetString("Sub_TerminalTools") ?? "",
                Name = LocalizationManager.GetString("Name_32"),
                Description = LocalizationManager.GetString("Desc_56"),
                Generate = () => new List<Page> { 
                    GenerateWindowsAdminPage(), 
                    GenerateSystemControlsPage(), 
                    GenerateWindowManagementPage(), 
                    GenerateBrowserControlsPage() 
                }
            });

            // The shortest pack, with three pages, all of them also found in other packs.
            Templates.Add(new PageTemplate {
                Category = "DEVELOPER_IT",
                Subcategory = LocalizationManager.GetString("Sub_TerminalTools") ?? "",
                Name = LocalizationManager.GetString("Name_33"),
                Description = LocalizationManager.GetString("Desc_57"),
                Generate = () => new List<Page> { 
                    GenerateMediaControlsPage(), 
                    GenerateBrowserControlsPage(), 
                    GenerateSystemControlsPage() 
                }
            });
        }
        #endregion
    }
}
