/*
 * Shows the template library as three columns: a category sidebar with a search box, a list of the
 * matching items, and a details panel. Choosing a category or typing in the search box rebuilds
 * the list from LibraryRegistry and clears the current selection. Clicking an item shows it in the
 * details panel. Its apply request either saves a new profile or adds the item's generated pages
 * to the active profile through ProfileRepository. Each successful apply raises TemplateApplied
 * with the affected profile and page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.UI.Themes;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.Models;
using System.Linq;
using MacroDeck.Windows.Services.Library;
using MacroDeck.Windows.Models.Library;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.UI.Views;

/// <summary>
/// Library Browser: category sidebar with search, item list in the middle, detail panel on the right.
/// </summary>
public class PresetBrowserView : UserControl
{
    /// <summary>
    /// Loads and saves profiles and the app config for both apply paths.
    /// </summary>
    private readonly ProfileRepository _repo;

    private TableLayoutPanel _tlpSidebar = null!;
    private FlowLayoutPanel _flpCategories = null!;
    private TableLayoutPanel _tlpList = null!;
    private LibraryDetailsPanel _detailsPanel = null!;
    private TextBox _txtSearch = null!;

    /// <summary>
    /// An empty string means "All": no category filter is applied in PopulateList.
    /// </summary>
    private string _selectedCategory = string.Empty;
    private LibraryItem? _selectedItem = null;

    /// <summary>
    /// Raised after the pages are saved, carrying the target profile id and the id of the first
    /// generated page.
    /// </summary>
    public event EventHandler<(string ProfileId, string FirstPageId)>? TemplateApplied;

    public PresetBrowserView(ProfileRepository repo)
    {
        _repo = repo;
        InitializeComponent();
        // Runs after InitializeComponent because it fills _flpCategories and, by clicking the
        // "All" button, calls PopulateList, which needs _tlpList, _txtSearch and _detailsPanel to
        // exist.
        PopulateCategories();
    }

    private void InitializeComponent()
    {
        var mainLayout = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            ColumnCount = 1,
            RowCount = 2,
            Margin = new Padding(0)
        }.SetThemeRole(ThemeRole.Background);
        mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize)); // header
        mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f)); // content
        Controls.Add(mainLayout);

        // HEADER
        var headerLayout = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            AutoSize = true,
            ColumnCount = 1,
            RowCount = 2,
            Padding = new Padding(20, 20, 20, 10)
        }.SetThemeRole(ThemeRole.Background);
        headerLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        headerLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        headerLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        mainLayout.Controls.Add(headerLayout, 0, 0);

        var lblHeader = UIFactory.CreatePageTitle(LocalizationManager.GetString("Nav_TemplateLibrary") ?? "Template Library");
        lblHeader.Margin = new Padding(0);
        headerLayout.Controls.Add(lblHeader, 0, 0);

        var lblSub = new Label
        {
            Text = LocalizationManager.GetString("Pre_Subtitle") ?? "Starter Pages, Templates & Packs",
            Font = ThemeManager.NormalFont,
            ForeColor = ThemeManager.TextMuted,
            AutoSize = true,
            Margin = new Padding(0, 5, 0, 0)
        };
        headerLayout.Controls.Add(lblSub, 0, 1);

        // CONTENT: 3 COLUMNS (Sidebar, List, Details)
        var contentLayout = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            ColumnCount = 3,
            RowCount = 1,
            Margin = new Padding(0)
        }.SetThemeRole(ThemeRole.Background);
        
        int maxCatWidth = 250; // Base minimum
        using (Graphics g = CreateGraphics())
        {
            var cats = Services.Library.LibraryRegistry.GetItems().Select(i => i.Category).Distinct().ToList();
            cats.Add(LocalizationManager.GetString("Lib_All") ?? "All");
            
            foreach (var c in cats)
            {
                int w = TextRenderer.MeasureText(g, CategoryResolver.GetCategoryDisplayName(c), ThemeManager.NormalFont).Width;
                if (w + 80 > maxCatWidth) maxCatWidth = w + 80;
            }
        }
        int finalCatWidth = System.Math.Min(maxCatWidth, 320);

        contentLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, finalCatWidth)); // SIDEBAR
        contentLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 350)); // LIST
        contentLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f)); // DETAILS
        mainLayout.Controls.Add(contentLayout, 0, 1);

        // 1. Sidebar
        _tlpSidebar = new TableLayoutPanel 
        { 
            Dock = DockStyle.Fill, 
            ColumnCount = 1,
            RowCount = 2,
            Padding = new Padding(15, 20, 15, 20)
        };
        _tlpSidebar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        _tlpSidebar.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        _tlpSidebar.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

        _txtSearch = new TextBox 
        { 
            Dock = DockStyle.Fill, 
            Font = ThemeManager.NormalFont,
            ForeColor = ThemeManager.Text,
            BorderStyle = BorderStyle.FixedSingle,
            PlaceholderText = LocalizationManager.GetString("Lib_SearchPlaceholder") ?? "Search...",
            Margin = new Padding(0, 0, 0, 20)
        }.SetThemeRole(ThemeRole.SurfaceHighlight);
        _txtSearch.TextChanged += (s, e) => PopulateList();
        _tlpSidebar.Controls.Add(_txtSearch, 0, 0);

        _flpCategories = new FlowLayoutPanel 
        { 
            Dock = DockStyle.Fill,
            AutoScroll = true,
            FlowDirection = FlowDirection.TopDown,
            WrapContents = false,
            Margin = new Padding(0)
        };
        _tlpSidebar.Controls.Add(_flpCategories, 0, 1);
        contentLayout.Controls.Add(_tlpSidebar, 0, 0);

        // 2. List Area
        _tlpList = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, ColumnCount = 1, Padding = new Padding(10, 20, 20, 20) }.SetThemeRole(ThemeRole.Background);
        _tlpList.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        contentLayout.Controls.Add(_tlpList, 1, 0);

        // 3. Details
        _detailsPanel = new LibraryDetailsPanel();
        _detailsPanel.ApplyRequested += OnApplyRequested;
        _detailsPanel.SetItem(null);
        contentLayout.Controls.Add(_detailsPanel, 2, 0);
    }

    /// <summary>
    /// Builds one button per distinct category, with the "All" button first, and wires each button
    /// to set the filter, move the highlight and rebuild the list.
    /// </summary>
    private void PopulateCategories()
    {
        _flpCategories.Controls.Clear();
        var items = Services.Library.LibraryRegistry.GetItems().ToList();
        var catOrder = new Dictionary<string, int>
        {
            { "SYSTEM_OS", 1 },
            { "WINDOW_MANAGMENT", 2 },
            { "MEDIA_AUDIO", 3 },
            { "BROWSER_WEB", 4 },
            { "PRODUCTIVITY_OFFICE", 5 },
            { "DEVELOPER_IT", 6 },
            { "CONTENT_CREATION", 7 },
            { "CUSTOM_UNCATEGORIZED", 8 },
            { "STARTER_PROFILES", 9 }
        };

        // Known categories follow the fixed rank in catOrder; any other category gets rank 99, so
        // unknown categories come last in alphabetical order.
        var categories = items.Select(t => t.Category).Distinct().OrderBy(c => catOrder.ContainsKey(c) ? catOrder[c] : 99).ThenBy(c => c).ToList();
        categories.Insert(0, ""); // "All" category represented by empty string internally

        // Falls back to 200 pixels while the panel has no width yet, before the first layout pass.
        int btnWidth = _flpCategories.Width > 0 ? _flpCategories.ClientSize.Width : 200;

        foreach (var cat in categories)
        {
            // Measure the word-wrapped text height to size the button
            int btnHeight = 50;
            using (Graphics g = CreateGraphics())
            {
                // The 30-pixel reserve roughly covers the button's 15-pixel left and right text
                // padding.
                int textWidthLimit = btnWidth - 30;
                var textSize = TextRenderer.MeasureText(g, CategoryResolver.GetCategoryDisplayName(cat), ThemeManager.NormalFont, new Size(textWidthLimit, 0), TextFormatFlags.WordBreak);
                // Buttons are at least 50 pixels tall and grow for wrapped labels: text measured
                // at 40 pixels high gives a 60-pixel button.
                if (textSize.Height + 20 > 50) btnHeight = textSize.Height + 20;
            }

            var btn = new RoundedButton 
            { 
                Text = CategoryResolver.GetCategoryDisplayName(cat), 
                Width = btnWidth - 10, 
                Height = btnHeight, 
                Margin = new Padding(0, 0, 0, 10), 
                FlatStyle = FlatStyle.Flat,
                ForeColor = ThemeManager.Text,
                Font = ThemeManager.NormalFont,
                Cursor = Cursors.Hand,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(15, 0, 15, 0),
                AutoEllipsis = false
            }.SetThemeRole(ThemeRole.Surface);
            
            btn.FlatAppearance.BorderSize = 0;
            // Copies the loop variable so each click handler keeps its own category.
            var filterCat = cat;
            btn.Click += (s, e) => {
                _selectedCategory = filterCat;
                // Reset colors
                foreach (Control c in _flpCategories.Controls)
                    if (c is RoundedButton rb) rb.SetThemeRole(ThemeRole.Surface);
                btn.SetThemeRole(ThemeRole.SurfaceHighlight);
                PopulateList();
            };
            
            _flpCategories.Controls.Add(btn);
            
            // Select 'All' by default
            if (string.IsNullOrEmpty(_selectedCategory) && _flpCategories.Controls.IndexOf(btn) == 0)
            {
                btn.PerformClick();
            }
        }
    }

    /// <summary>
    /// Rebuilds the list from scratch. It disposes the old rows, drops the selection, applies the
    /// category and a case-insensitive search over name, description, category and tags, then
    /// groups items by subcategory.
    /// </summary>
    private void PopulateList()
    {
        var oldControls = _tlpList.Controls.Cast<Control>().ToList();
        _tlpList.Controls.Clear();
        // The old controls are copied out before Clear so they can be disposed; Clear alone only
        // detaches them.
        oldControls.ForEach(c => c.Dispose());
        _selectedItem = null;
        _detailsPanel.SetItem(null);

        var query = _txtSearch?.Text?.ToLowerInvariant() ?? "";
        var filtered = Services.Library.LibraryRegistry.GetItems()
            .Where(t => 
                (string.IsNullOrEmpty(_selectedCategory) || t.Category == _selectedCategory) && 
                (string.IsNullOrEmpty(query) || 
                 t.DisplayName.ToLowerInvariant().Contains(query) || 
                 t.Description.ToLowerInvariant().Contains(query) ||
                 t.Category.ToLowerInvariant().Contains(query) ||
                 t.Tags.Any(tag => tag.ToLowerInvariant().Contains(query)))
            )
            .OrderBy(t => string.IsNullOrEmpty(t.Subcategory) ? 1 : 0)
            .ThenBy(t => t.Subcategory)
            .ThenBy(t => t.DisplayName)
            .ToList();

        string? currentSub = null;

        foreach (var item in filtered)
        {
            // Adds a heading each time the subcategory changes. Sorting puts items without a
            // subcategory last, so they share one "Uncategorized" heading. Because currentSub
            // starts as null, an empty first subcategory still gets a heading.
            if (item.Subcategory != currentSub)
            {
                currentSub = item.Subcategory;
                var lblDivider = new Label {
                    Text = !string.IsNullOrEmpty(currentSub) ? currentSub : (LocalizationManager.GetString("Sub_Uncategorized") ?? "Uncategorized"),
                    AutoSize = true,
                    Font = new Font(ThemeManager.NormalFont.FontFamily, 12, FontStyle.Bold),
                    ForeColor = ThemeManager.TextMuted,
                    Margin = new Padding(10, 15, 0, 5)
                };
                // Each heading creates its own Font, which is released together with the label.
                lblDivider.Disposed += (s, e) => lblDivider.Font.Dispose();
                _tlpList.Controls.Add(lblDivider);
            }

            var control = new LibraryItemControl(item);
            control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right; 
            
            control.Click += (s, e) => SelectItem(control);
            // Clicks on the row's direct child controls are wired as well, so clicking its text or
            // image also selects the row.
            foreach (Control child in control.Controls) { child.Click += (s, e) => SelectItem(control); }
            
            _tlpList.Controls.Add(control);
        }
    }

    /// <summary>
    /// Keeps a single row selected by clearing every row's flag before setting the chosen one, then
    /// shows that item in the details panel.
    /// </summary>
    private void SelectItem(LibraryItemControl selectedControl)
    {
        foreach (Control c in _tlpList.Controls)
        {
            if (c is LibraryItemControl lic)
            {
                lic.IsSelected = false;
            }
        }
        selectedControl.IsSelected = true;
        _selectedItem = selectedControl.Item;
        _detailsPanel.SetItem(_selectedItem);
    }

    /// <summary>
    /// Presets and page templates apply only when they have a page generator. Macro bundles only
    /// show an information message, and any other type or combination does nothing.
    /// </summary>
    private void OnApplyRequested(object? sender, LibraryItem item)
    {
        if (item.ItemType == LibraryItemType.Preset && item.GeneratePages != null)
        {
            ApplyAsNewProfile(item);
        }
        else if (item.ItemType == LibraryItemType.PageTemplate && item.GeneratePages != null)
        {
            InsertIntoActiveProfile(item);
        }
        else if (item.ItemType == LibraryItemType.MacroBundle)
        {
            MessageBox.Show(LocalizationManager.GetString("LibMsg_MacroBundleInfo") ?? "Macro Bundles can be assigned directly to buttons in the layout editor.", LocalizationManager.GetString("Gen_Information") ?? "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    private void ApplyAsNewProfile(LibraryItem item)
    {
        AppLogger.Log(nameof(PresetBrowserView), $"Attempting to apply template '{item.DisplayName}' as new profile.", "INFO");
        if (item.GeneratePages == null) return;

        if (MessageBox.Show(string.Format(LocalizationManager.GetString("Pre_MsgCreateProfile") ?? "Create {0} Profile?", item.DisplayName), LocalizationManager.GetString("Mac_Create") ?? "Create", MessageBoxButtons.YesNo) == DialogResult.Yes)
        {
            // Pages are generated only after the user confirms, so cancelling creates nothing.
            var pages = item.GeneratePages();

            var newProfile = new Profile
            {
                Id = Guid.NewGuid().ToString(),
                Name = string.Format(LocalizationManager.GetString("Pre_ProfileSuffix") ?? "{0} Profile", item.DisplayName),
                SchemaVersion = 1,
                Pages = pages
            };
            // The profile is saved before the user is asked whether to switch to it; answering No
            // keeps the new profile without making it active.
            _repo.SaveProfile(newProfile);

            if (MessageBox.Show(LocalizationManager.GetString("Pre_MsgSuccess") ?? "Successfully created! Switch to it now?", LocalizationManager.GetString("Dash_Success") ?? "Success", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                var config = _repo.LoadConfig();
                config.ActiveProfileId = newProfile.Id;
                _repo.SaveConfig(config);
            }

            // Raised whether or not the user switched profiles. Indexing Pages[0] expects the
            // generator to return at least one page.
            TemplateApplied?.Invoke(this, (newProfile.Id, newProfile.Pages[0].Id));
        }
    }

    private void InsertIntoActiveProfile(LibraryItem item)
    {
        AppLogger.Log(nameof(PresetBrowserView), $"Attempting to insert template '{item.DisplayName}' into active profile.", "INFO");
        if (item.GeneratePages == null) return;

        // The target is whichever profile the saved config marks as active.
        var config = _repo.LoadConfig();
        var current = _repo.LoadProfile(config.ActiveProfileId);
        if (current == null)
        {
            AppLogger.Log(nameof(PresetBrowserView), "No active profile found. Falling back to ApplyAsNewProfile.", "WARN");
            // Without an active profile, the item is offered as a new profile instead, with that
            // method's own confirmation.
            ApplyAsNewProfile(item);
            return;
        }

        if (MessageBox.Show(string.Format(LocalizationManager.GetString("Pre_MsgInsert") ?? "Insert {0} into {1}?", item.DisplayName, current.Name), LocalizationManager.GetString("Pre_MsgInsertTitle") ?? "Insert", MessageBoxButtons.YesNo) == DialogResult.Yes)
        {
            // 1. Generate the pages
            var pageBlueprints = item.GeneratePages();

            // 2. Handle Name Collisions in Target Profile
            foreach (var page in pageBlueprints)
            {
                // Only a page of the same name clashes; the suffix is the first number from 2
                // whose name is free, so "Media" next to "Media" and "Media (3)" becomes "Media
                // (2)". A page inside the same template batch is counted once added, so later
                // pages see earlier ones.
                string suffixFormat = LocalizationManager.GetString("Gen_DuplicateItemSuffix") ?? "{0} ({1})";
                // Counts the name clashes already checked; 0 means the page's own name is still
                // free.
                int duplicates = 0;
                while (current.Pages.Any(p => p.Name == (duplicates == 0 ? page.Name : string.Format(suffixFormat, page.Name, duplicates + 1)))) duplicates++;
                if (duplicates > 0)
                {
                    page.Name = string.Format(suffixFormat, page.Name, duplicates + 1);
                }
                current.Pages.Add(page);
            }

            // The whole batch is saved in one call after every page is renamed and added.
            _repo.SaveProfile(current);
            TemplateApplied?.Invoke(this, (current.Id, pageBlueprints[0].Id));
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && _detailsPanel != null)
        {
            // Unsubscribes before disposing the panel, so the panel no longer holds a reference
            // back to this view.
            _detailsPanel.ApplyRequested -= OnApplyRequested;
            _detailsPanel.Dispose();
        }
        base.Dispose(disposing);
    }
}
