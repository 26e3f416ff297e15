/*
 * Fills the shared Templates collection with ready-made page templates: one per application, plus
 * packs that bundle several pages. Each entry pairs a literal category code with localized
 * subcategory, name and description strings, and a Generate delegate that builds its pages only
 * when a caller invokes it. Single-app entries and packs call the same page generator methods, so
 * changing one generator changes every template that lists it.
 */
using System.Collections.Generic;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Core;

namespace MacroDeck.Windows.Services
{
    public static partial class PageTemplateManager
    {
        /// <summary>
        /// Entries are appended in source order, and nothing here checks what Templates already
        /// holds, so a second call would add every template again. All localized text is fetched
        /// when this method runs, so each entry keeps whatever GetString returned at that moment,
        /// and later changes to its output do not reach entries already added.
        /// </summary>
        private static void RegisterSinglePages()
        {
            // Category is a literal code and is not localized. Subcategory falls back to an empty
            // string when GetString yields null, so it is never null. Name and Description are
            // stored exactly as returned. Generate is a lambda, so GenerateSystemControlsPage runs
            // only when a caller invokes it, and it runs again on every invocation rather than
            // once here.
            Templates.Add(new PageTemplate { Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_System") ?? "", Name = LocalizationManager.GetString("Name_7"), Description = LocalizationManager.GetString("Desc_34"), Generate = () => new List<Page> { GenerateSystemControlsPage() } });
            // Same shape as the entry above: a one-page list under the same category and
            // subcategory key, with only the name key, description key and generator changed.
            Templates.Add(new PageTemplate { Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_System") ?? "", Name = LocalizationManager.GetString("Name_8"), Description = LocalizationManager.GetString("Desc_35"), Generate = () => new List<Page> { GenerateWindowManagementPage() } });
            // Every entry in this first run uses the Sub_System key, so all five carry the same
            // Subcategory value.
            Templates.Add(new PageTemplate { Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_System") ?? "", Name = LocalizationManager.GetString("Name_9"), Description = LocalizationManager.GetString("Desc_36"), Generate = () => new List<Page> { GenerateMediaControlsPage() } });
            // Name and Description keys advance in step through this run, for example Name_10 with
            // Desc_37 here and Name_11 with Desc_38 next, so each entry's pair is matched by
            // position.
            Templates.Add(new PageTemplate { Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_System") ?? "", Name = LocalizationManager.GetString("Name_10"), Description = LocalizationManager.GetString("Desc_37"), Generate = () => new List<Page> { GenerateBrowserControlsPage() } });
            // This is the last System entry. Like the others, its list holds exactly one page.
            Templates.Add(new PageTemplate { Category = "SYSTEM_OS", Subcategory = LocalizationManager.GetString("Sub_System") ?? "", Name = LocalizationManager.GetString("Name_11"), Description = LocalizationManager.GetString("Desc_38"), Generate = () => new List<Page> { GenerateProductivityShortcutsPage() } });
            
            // Productivity & Office
            Templates.Add(new PageTemplate { Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", Name = LocalizationManager.GetString("Name_12"), Description = LocalizationManager.GetString("Desc_39"), Generate = () => new List<Page> { GenerateWordPage() } });
            // The Office entries share Sub_OfficeEditing with the later run that starts at
            // Name_57, so both runs carry identical Category and Subcategory values even though
            // they are registered apart.
            Templates.Add(new PageTemplate { Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", Name = LocalizationManager.GetString("Name_13"), Description = LocalizationManager.GetString("Desc_40"), Generate = () => new List<Page> { GenerateExcelPage() } });
            // Each Generate wraps its page in a new List<Page>. Callers therefore always receive a
            // list, whether the template yields one page or several, as the packs at the end do.
            Templates.Add(new PageTemplate { Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", Name = LocalizationManager.GetString("Name_14"), Description = LocalizationManager.GetString("Desc_41"), Generate = () => new List<Page> { GeneratePowerPointPage() } });
            // GenerateOfficeCombinedPage still yields a single page. This list has one element,
            // unlike the multi-page entries at the end of the method.
            Templates.Add(new PageTemplate { Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", Name = LocalizationManager.GetString("Name_15"), Description = LocalizationManager.GetString("Desc_42"), Generate = () => new List<Page> { GenerateOfficeCombinedPage() } });
            
            // Developer / IT
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_IDETabs") ?? "", Name = LocalizationManager.GetString("Name_50"), Description = LocalizationManager.GetString("Desc_70"), Generate = () => new List<Page> { GenerateVSCodePage() } });
            // Keys jump to Name_50 with Desc_70 in this run, so the gap between name and
            // description numbers is 20 here and 27 in the runs above. Pairs must be chosen per
            // entry, not derived by one fixed rule.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_IDETabs") ?? "", Name = LocalizationManager.GetString("Name_51"), Description = LocalizationManager.GetString("Desc_71"), Generate = () => new List<Page> { GenerateVisualStudioPage() } });
            // Every entry in this run uses Sub_IDETabs, including the Git, Docker, Postman and
            // Jupyter generators below.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_IDETabs") ?? "", Name = LocalizationManager.GetString("Name_52"), Description = LocalizationManager.GetString("Desc_72"), Generate = () => new List<Page> { GenerateJetBrainsPage() } });
            // The first pack near the end also calls GenerateGitPage, so a change to it alters
            // both this entry and that pack.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_IDETabs") ?? "", Name = LocalizationManager.GetString("Name_53"), Description = LocalizationManager.GetString("Desc_73"), Generate = () => new List<Page> { GenerateGitPage() } });
            // Docker is registered here before Postman, but the developer pack lists Postman
            // first. A pack's page order follows its own list, not this registration order.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_IDETabs") ?? "", Name = LocalizationManager.GetString("Name_54"), Description = LocalizationManager.GetString("Desc_74"), Generate = () => new List<Page> { GenerateDockerPage() } });
            // Both this entry and the developer pack call GeneratePostmanPage, and each does so on
            // every invocation of its own Generate.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_IDETabs") ?? "", Name = LocalizationManager.GetString("Name_55"), Description = LocalizationManager.GetString("Desc_75"), Generate = () => new List<Page> { GeneratePostmanPage() } });
            // No pack calls GenerateJupyterPage, so this entry is the only route to that page.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_IDETabs") ?? "", Name = LocalizationManager.GetString("Name_56"), Description = LocalizationManager.GetString("Desc_76"), Generate = () => new List<Page> { GenerateJupyterPage() } });
            
            // Productivity & Office extra
            Templates.Add(new PageTemplate { Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", Name = LocalizationManager.GetString("Name_57"), Description = LocalizationManager.GetString("Desc_77"), Generate = () => new List<Page> { GenerateOutlookPage() } });
            Templates.Add(new PageTemplate { Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", Name = LocalizationManager.GetString("Name_58"), Description = LocalizationManager.GetString("Desc_78"), Generate = () => new List<Page> { GenerateNotionPage() } });
            Templates.Add(new PageTemplate { Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", Name = LocalizationManager.GetString("Name_59"), Description = LocalizationManager.GetString("Desc_79"), Generate = () => new List<Page> { GenerateSlackPage() } });
            // Key numbering runs on from the developer run: Name_60 pairs with Desc_80, keeping
            // the gap of 20.
            Templates.Add(new PageTemplate { Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", Name = LocalizationManager.GetString("Name_60"), Description = LocalizationManager.GetString("Desc_80"), Generate = () => new List<Page> { GenerateTrelloPage() } });
            // This closes the office run. The next run switches Category to CONTENT_CREATION and
            // Subcategory to the Sub_CaptureTools key.
            Templates.Add(new PageTemplate { Category = "PRODUCTIVITY_OFFICE", Subcategory = LocalizationManager.GetString("Sub_OfficeEditing") ?? "", Name = LocalizationManager.GetString("Name_61"), Description = LocalizationManager.GetString("Desc_81"), Generate = () => new List<Page> { GenerateTodoistPage() } });

            // Content Creation / Design
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_62"), Description = LocalizationManager.GetString("Desc_82"), Generate = () => new List<Page> { GeneratePremiereProPage() } });
            // The video pack near the end also calls GenerateDaVinciPage, next to
            // GeneratePremiereProPage.
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_63"), Description = LocalizationManager.GetString("Desc_83"), Generate = () => new List<Page> { GenerateDaVinciPage() } });
            // GenerateOBSPage is called by this entry and by two packs (the video pack and the
            // three-page pack with Discord and Chrome). It therefore runs once per Generate call
            // of each of those three templates.
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_64"), Description = LocalizationManager.GetString("Desc_84"), Generate = () => new List<Page> { GenerateOBSPage() } });
            // The video pack lists Camtasia and CapCut before OBS, although OBS is registered
            // ahead of them here.
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_65"), Description = LocalizationManager.GetString("Desc_85"), Generate = () => new List<Page> { GenerateCamtasiaPage() } });
            // CapCut is the last entry under this key until the design run resumes the same
            // Category and Subcategory further down.
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_66"), Description = LocalizationManager.GetString("Desc_86"), Generate = () => new List<Page> { GenerateCapCutPage() } });

            // Media & Audio
            Templates.Add(new PageTemplate { Category = "MEDIA_AUDIO", Subcategory = LocalizationManager.GetString("Sub_Volume") ?? "", Name = LocalizationManager.GetString("Name_67"), Description = LocalizationManager.GetString("Desc_87"), Generate = () => new List<Page> { GenerateAudacityPage() } });
            // The audio pack near the end calls all five generators in this MEDIA_AUDIO run, in
            // this same order. A sixth audio entry added here would not join that pack, whose list
            // is written out separately.
            Templates.Add(new PageTemplate { Category = "MEDIA_AUDIO", Subcategory = LocalizationManager.GetString("Sub_Volume") ?? "", Name = LocalizationManager.GetString("Name_68"), Description = LocalizationManager.GetString("Desc_88"), Generate = () => new List<Page> { GenerateFLStudioPage() } });
            Templates.Add(new PageTemplate { Category = "MEDIA_AUDIO", Subcategory = LocalizationManager.GetString("Sub_Volume") ?? "", Name = LocalizationManager.GetString("Name_69"), Description = LocalizationManager.GetString("Desc_89"), Generate = () => new List<Page> { GenerateAbletonPage() } });
            // Every entry in this run uses the Sub_Volume key, so they share one Subcategory
            // value.
            Templates.Add(new PageTemplate { Category = "MEDIA_AUDIO", Subcategory = LocalizationManager.GetString("Sub_Volume") ?? "", Name = LocalizationManager.GetString("Name_70"), Description = LocalizationManager.GetString("Desc_90"), Generate = () => new List<Page> { GenerateReaperPage() } });
            // This ends the audio run. Both this entry and the audio pack call
            // GenerateAdobeAuditionPage.
            Templates.Add(new PageTemplate { Category = "MEDIA_AUDIO", Subcategory = LocalizationManager.GetString("Sub_Volume") ?? "", Name = LocalizationManager.GetString("Name_71"), Description = LocalizationManager.GetString("Desc_91"), Generate = () => new List<Page> { GenerateAdobeAuditionPage() } });
            
            // Content Creation
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_100"), Description = LocalizationManager.GetString("Desc_100"), Generate = () => new List<Page> { GeneratePhotoshopPage() } });
            // Keys now move to the 100 range, with Name and Description numbers equal, as in
            // Name_101 with Desc_101.
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_101"), Description = LocalizationManager.GetString("Desc_101"), Generate = () => new List<Page> { GenerateLightroomPage() } });
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_102"), Description = LocalizationManager.GetString("Desc_102"), Generate = () => new List<Page> { GenerateIllustratorPage() } });
            // The design pack near the end calls the generators from Photoshop through Inkscape,
            // in the order they are registered here.
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_103"), Description = LocalizationManager.GetString("Desc_103"), Generate = () => new List<Page> { GenerateFigmaPage() } });
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_104"), Description = LocalizationManager.GetString("Desc_104"), Generate = () => new List<Page> { GenerateCanvaPage() } });
            // GIMP and Inkscape are the last two pages of the design pack.
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_105"), Description = LocalizationManager.GetString("Desc_105"), Generate = () => new List<Page> { GenerateGIMPPage() } });
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_106"), Description = LocalizationManager.GetString("Desc_106"), Generate = () => new List<Page> { GenerateInkscapePage() } });
            // From Zoom to Telegram, entries keep the CONTENT_CREATION category and
            // Sub_CaptureTools key used by the design tools above, so all of them carry identical
            // Category and Subcategory values.
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_107"), Description = LocalizationManager.GetString("Desc_107"), Generate = () => new List<Page> { GenerateZoomPage() } });
            // No pack calls GenerateGoogleMeetPage, so it is produced only through this entry.
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_108"), Description = LocalizationManager.GetString("Desc_108"), Generate = () => new List<Page> { GenerateGoogleMeetPage() } });
            // The office pack near the end also calls GenerateTeamsPage, alongside Outlook and
            // Chrome.
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_109"), Description = LocalizationManager.GetString("Desc_109"), Generate = () => new List<Page> { GenerateTeamsPage() } });
            // The pack that bundles OBS and Chrome also calls GenerateDiscordPage.
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_110"), Description = LocalizationManager.GetString("Desc_110"), Generate = () => new List<Page> { GenerateDiscordPage() } });
            // No pack calls GenerateTelegramPage, so this entry is its only user.
            Templates.Add(new PageTemplate { Category = "CONTENT_CREATION", Subcategory = LocalizationManager.GetString("Sub_CaptureTools") ?? "", Name = LocalizationManager.GetString("Name_111"), Description = LocalizationManager.GetString("Desc_111"), Generate = () => new List<Page> { GenerateTelegramPage() } });

            // Browsers
            Templates.Add(new PageTemplate { Category = "BROWSER_WEB", Subcategory = LocalizationManager.GetString("Sub_BrowserTabs") ?? "", Name = LocalizationManager.GetString("Name_112"), Description = LocalizationManager.GetString("Desc_112"), Generate = () => new List<Page> { GenerateChromePage() } });
            // The Chrome entry just above registers the browser page that two packs call. No pack
            // calls the Edge, Firefox or Brave generators.
            Templates.Add(new PageTemplate { Category = "BROWSER_WEB", Subcategory = LocalizationManager.GetString("Sub_BrowserTabs") ?? "", Name = LocalizationManager.GetString("Name_113"), Description = LocalizationManager.GetString("Desc_113"), Generate = () => new List<Page> { GenerateEdgePage() } });
            Templates.Add(new PageTemplate { Category = "BROWSER_WEB", Subcategory = LocalizationManager.GetString("Sub_BrowserTabs") ?? "", Name = LocalizationManager.GetString("Name_114"), Description = LocalizationManager.GetString("Desc_114"), Generate = () => new List<Page> { GenerateFirefoxPage() } });
            // This ends the BROWSER_WEB run, whose entries all use Sub_BrowserTabs.
            Templates.Add(new PageTemplate { Category = "BROWSER_WEB", Subcategory = LocalizationManager.GetString("Sub_BrowserTabs") ?? "", Name = LocalizationManager.GetString("Name_115"), Description = LocalizationManager.GetString("Desc_115"), Generate = () => new List<Page> { GenerateBravePage() } });

            // Developer / IT
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_NetworkTools") ?? "", Name = LocalizationManager.GetString("Name_200"), Description = LocalizationManager.GetString("Desc_200"), Generate = () => new List<Page> { GenerateWiresharkPage() } });
            // GenerateWindowsTerminalPage is the only generator that both the developer pack and
            // the network pack call.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_NetworkTools") ?? "", Name = LocalizationManager.GetString("Name_201"), Description = LocalizationManager.GetString("Desc_201"), Generate = () => new List<Page> { GenerateWindowsTerminalPage() } });
            // The network pack also calls GenerateFileZillaPage and GenerateWinSCPPage, the next
            // two generators.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_NetworkTools") ?? "", Name = LocalizationManager.GetString("Name_202"), Description = LocalizationManager.GetString("Desc_202"), Generate = () => new List<Page> { GenerateFileZillaPage() } });
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_NetworkTools") ?? "", Name = LocalizationManager.GetString("Name_203"), Description = LocalizationManager.GetString("Desc_203"), Generate = () => new List<Page> { GenerateWinSCPPage() } });
            // No pack calls the TeamViewer, AnyDesk or OpenVPN generators, so each is reachable
            // only through its own entry.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_NetworkTools") ?? "", Name = LocalizationManager.GetString("Name_204"), Description = LocalizationManager.GetString("Desc_204"), Generate = () => new List<Page> { GenerateTeamViewerPage() } });
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_NetworkTools") ?? "", Name = LocalizationManager.GetString("Name_205"), Description = LocalizationManager.GetString("Desc_205"), Generate = () => new List<Page> { GenerateAnyDeskPage() } });
            // This is the last single-app entry. Keys 200 to 206 pair Name and Description numbers
            // one to one.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_NetworkTools") ?? "", Name = LocalizationManager.GetString("Name_206"), Description = LocalizationManager.GetString("Desc_206"), Generate = () => new List<Page> { GenerateOpenVPNPage() } });

            // This pack differs from the entries above only in that Generate returns several
            // pages: seven generators called in list order, so applying it yields seven pages
            // built by the same methods the single entries use. All seven packs carry Category
            // DEVELOPER_IT and the Sub_TerminalTools key whatever their contents, with matching
            // Name_Pack and Desc_Pack numbers.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_TerminalTools") ?? "", Name = LocalizationManager.GetString("Name_Pack_300"), Description = LocalizationManager.GetString("Desc_Pack_300"), Generate = () => new List<Page> { GenerateVSCodePage(), GenerateVisualStudioPage(), GenerateJetBrainsPage(), GenerateGitPage(), GeneratePostmanPage(), GenerateDockerPage(), GenerateWindowsTerminalPage() } });
            // This pack yields five pages: the video generators, with OBS placed last although it
            // is registered before Camtasia above.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_TerminalTools") ?? "", Name = LocalizationManager.GetString("Name_Pack_301"), Description = LocalizationManager.GetString("Desc_Pack_301"), Generate = () => new List<Page> { GeneratePremiereProPage(), GenerateDaVinciPage(), GenerateCamtasiaPage(), GenerateCapCutPage(), GenerateOBSPage() } });
            // This pack yields five pages in the same order as the audio entries registered above.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_TerminalTools") ?? "", Name = LocalizationManager.GetString("Name_Pack_302"), Description = LocalizationManager.GetString("Desc_Pack_302"), Generate = () => new List<Page> { GenerateAudacityPage(), GenerateFLStudioPage(), GenerateAbletonPage(), GenerateReaperPage(), GenerateAdobeAuditionPage() } });
            // This pack yields seven pages covering the design run from Photoshop through
            // Inkscape. It leaves out the Zoom-to-Telegram entries that follow Inkscape in that
            // run.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_TerminalTools") ?? "", Name = LocalizationManager.GetString("Name_Pack_303"), Description = LocalizationManager.GetString("Desc_Pack_303"), Generate = () => new List<Page> { GeneratePhotoshopPage(), GenerateLightroomPage(), GenerateIllustratorPage(), GenerateFigmaPage(), GenerateCanvaPage(), GenerateGIMPPage(), GenerateInkscapePage() } });
            // This pack yields three pages. Its OBS and Chrome pages come from separate calls to
            // the generators, independent of the calls made by other templates that list them.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_TerminalTools") ?? "", Name = LocalizationManager.GetString("Name_Pack_304"), Description = LocalizationManager.GetString("Desc_Pack_304"), Generate = () => new List<Page> { GenerateOBSPage(), GenerateDiscordPage(), GenerateChromePage() } });
            // This pack yields three pages. Chrome appears here as well, so changing
            // GenerateChromePage affects this pack, the previous one and the Chrome single entry.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_TerminalTools") ?? "", Name = LocalizationManager.GetString("Name_Pack_305"), Description = LocalizationManager.GetString("Desc_Pack_305"), Generate = () => new List<Page> { GenerateOutlookPage(), GenerateTeamsPage(), GenerateChromePage() } });
            // This pack yields four pages, with Windows Terminal first. The list is built inside
            // the lambda, so an exception from any of these generators surfaces to whoever invokes
            // Generate, not during registration, and no partial list is returned.
            Templates.Add(new PageTemplate { Category = "DEVELOPER_IT", Subcategory = LocalizationManager.GetString("Sub_TerminalTools") ?? "", Name = LocalizationManager.GetString("Name_Pack_306"), Description = LocalizationManager.GetString("Desc_Pack_306"), Generate = () => new List<Page> { GenerateWindowsTerminalPage(), GenerateWiresharkPage(), GenerateFileZillaPage(), GenerateWinSCPPage() } });
        }
    }
}
