/*
 * Builds a three-column WinForms editor for deck profiles: the left column picks a profile and
 * page and edits page-wide grid and display settings, the centre shows a phone-shaped preview grid
 * of the active page, and the right column edits the selected button. Control flows from
 * LoadProfilesList or LoadProfile to _activeProfile, then LoadPagesUI sets _activePage and
 * RenderGrid rebuilds the preview from that page's Button models. Clicking a grid button copies
 * its model into the editor through BindButtonProperties, and editor changes are written straight
 * back into the model by AutoApplyChanges. The flags _isBindingProperties and
 * _isUpdatingShortcutUi are raised while code fills controls, so change handlers can tell
 * programmatic writes from user edits. Shortcut combos draw from a cache built once from the page
 * templates, and profiles reach storage only through the repository's SaveProfile and the
 * deployer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.UI.Forms;
using MacroDeck.Windows.UI.Themes;
using Button = System.Windows.Forms.Button;

namespace MacroDeck.Windows.UI.Views
{
    /// <summary>
    /// State is kept in instance fields declared throughout the class, and most controls are
    /// created only while the three panels are built. Members that touch controls therefore assume
    /// InitializeComponents has already run, which the constructor does before anything else.
    /// </summary>
    public class LayoutEditorView : UserControl
    {
        /// <summary>
        /// Loads and saves profiles, and loads and saves the config that maps devices to profiles
        /// and records ActiveProfileId.
        /// </summary>
        private readonly ProfileRepository _repo;
        /// <summary>
        /// Used only by the deploy handler, after the profile and config have been saved.
        /// </summary>
        private readonly MacroDeck.Windows.Services.LayoutDeployer _deployer;
        /// <summary>
        /// Queried only by LoadProfilesList, to show a connected device's name instead of its raw
        /// id.
        /// </summary>
        private readonly TcpServerManager _tcp;

        /// <summary>
        /// Holds ProfileItem entries; its SelectedIndexChanged handler switches _activeProfile and
        /// reloads the page list.
        /// </summary>
        private ComboBox _cmbProfiles = null!;
        
        /// <summary>
        /// Rebuilds the subcategory combo from _cachedSubcategories for the chosen category, then
        /// rebuilds the shortcut combo, since that list depends on both selections. The flag is
        /// held during the refill so handlers that check it ignore these programmatic changes.
        /// </summary>
        private void PopulateSubcategories()
        {
            _isUpdatingShortcutUi = true;
            _cmbSubcategory.Items.Clear();
            // "None" always sits at index 0, so index 0 means no subcategory and a count of two
            // means exactly one real entry.
            _cmbSubcategory.Items.Add(new ComboItem { Id = "None", Text = LocalizationManager.GetString("Lay_None") ?? "None" });
            
            // With no category selected the id is empty, the cache lookup fails and the combo ends
            // disabled at "None".
            string selCat = (_cmbCategory.SelectedItem as ComboItem)?.Id ?? "";
            if (selCat != "None" && _cachedSubcategories.ContainsKey(selCat))
            {
                foreach (var sub in _cachedSubcategories[selCat])
                {
                    _cmbSubcategory.Items.Add(new ComboItem { Id = sub, Text = MacroDeck.Windows.Services.Library.CategoryResolver.GetSubcategoryDisplayName(selCat, sub) });
                }
                _cmbSubcategory.Enabled = true;
                
                // A category with a single subcategory has it preselected, so a category with one
                // template name lands on index 1 without a second click.
                if (_cmbSubcategory.Items.Count == 2)
                {
                    _cmbSubcategory.SelectedIndex = 1;
                }
                else
                {
                    // With several subcategories nothing is chosen yet, which leaves the shortcut
                    // list disabled until the user picks one.
                    _cmbSubcategory.SelectedIndex = 0;
                }
            }
            else
            {
                // At "None" the subcategory combo is locked, so a subcategory can never be chosen
                // without a category.
                _cmbSubcategory.SelectedIndex = 0;
                _cmbSubcategory.Enabled = false;
            }
            _isUpdatingShortcutUi = false;
            // Called after the flag is cleared; PopulateShortcuts raises and clears it again
            // itself.
            PopulateShortcuts();
        }
        
        /// <summary>
        /// Rebuilds the shortcut combo from _cachedShortcuts, keyed by category id, an underscore
        /// and subcategory id; category "A" with subcategory "B" reads key "A_B". The same key
        /// format is built in BuildShortcutIndex, BindButtonProperties and
        /// CmbShortcut_SelectedIndexChanged, so all four must change together.
        /// </summary>
        private void PopulateShortcuts()
        {
            _isUpdatingShortcutUi = true;
            _cmbShortcut.Items.Clear();
            // The "None" entry keeps index 0 meaning no shortcut, which UpdateOverrideIndicators
            // and the restore handlers test as SelectedIndex > 0.
            _cmbShortcut.Items.Add(new ShortcutComboItem { Id = "None", Text = LocalizationManager.GetString("Lay_None") ?? "None" });
            
            string selCat = (_cmbCategory.SelectedItem as ComboItem)?.Id ?? "";
            string selSub = (_cmbSubcategory.SelectedItem as ComboItem)?.Id ?? "";
            string cacheKey = selCat + "_" + selSub;
            
            // A subcategory of "None" skips the lookup, so the combo ends disabled with only
            // "None".
            if (selSub != "None" && _cachedShortcuts.ContainsKey(cacheKey))
            {
                foreach (var sc in _cachedShortcuts[cacheKey])
                {
                    // Only id and label go into the combo; CmbShortcut_SelectedIndexChanged finds
                    // the full shortcut again by id in the same cache list.
                    _cmbShortcut.Items.Add(new ShortcutComboItem { Id = sc.Id, Text = sc.Label });
                }
                _cmbShortcut.Enabled = true;
                // A single real shortcut is selected and applied at once. The flag is cleared
                // first, because the apply handler returns early on it.
                if (_cmbShortcut.Items.Count == 2)
                {
                    _cmbShortcut.SelectedIndex = 1;
                    _isUpdatingShortcutUi = false;
                    CmbShortcut_SelectedIndexChanged(null, EventArgs.Empty);
                }
                else
                {
                    // With several shortcuts nothing is applied until the user commits a choice,
                    // which reaches CmbShortcut_SelectedIndexChanged through
                    // SelectionChangeCommitted.
                    _cmbShortcut.SelectedIndex = 0;
                }
            }
            else
            {
                _cmbShortcut.SelectedIndex = 0;
                // Disabled so no shortcut can be picked without a subcategory.
                _cmbShortcut.Enabled = false;
            }
            // Cleared here as well, so the flag ends false on every path out of this method.
            _isUpdatingShortcutUi = false;
        }
        /// <summary>
        /// Holds one button per page of the active profile; LoadPagesUI disposes and rebuilds them
        /// on every call.
        /// </summary>
        private FlowLayoutPanel _pnlPages = null!;
        
        // Page Settings
        private NumericUpDown _numRows = null!;
        /// <summary>
        /// Rows and columns of the active page, each limited to 1..12 by the control; their
        /// ValueChanged handler writes both back at once.
        /// </summary>
        private NumericUpDown _numCols = null!;
        /// <summary>
        /// These four combos hold ComboItem entries whose Id is "True"/"False" or a DisplaySize
        /// name; PageSettings_Changed parses them back into the page.
        /// </summary>
        private ComboBox _cmbIconVisibility = null!;
        private ComboBox _cmbIconSize = null!;
        private ComboBox _cmbLabelVisibility = null!;
        private ComboBox _cmbLabelSize = null!;
        /// <summary>
        /// Saves the whole active profile through the repository; the same action is bound to
        /// Ctrl+S in ProcessCmdKey.
        /// </summary>
        private RoundedButton _btnSave = null!;
        /// <summary>
        /// Flips _isPortrait, which sets the preview's aspect ratio, the defaults for new pages and
        /// the grid size used by a reset.
        /// </summary>
        private RoundedButton _btnOrientation = null!;

        /// <summary>
        /// Shared by the override indicators on the header labels and by the virtual deck button.
        /// </summary>
        private readonly ToolTip _toolTip = new ToolTip();
        /// <summary>
        /// Controls shown and hidden together by the advanced toggle; the Visible value of the
        /// first entry stands for the whole group's state wherever it is read.
        /// </summary>
        private List<Control> _advancedControls = new List<Control>();

        // Auto-Label tracking
        private bool _isLabelOverridden = false;
        /// <summary>
        /// Raised by CmbShortcut_SelectedIndexChanged while it writes the label, so the label's
        /// TextChanged handler does not count that write as a user override.
        /// </summary>
        private bool _isProgrammaticallyUpdatingLabel = false;
        /// <summary>
        /// Set to a shortcut's label when one is applied, or when a bound button's label equals its
        /// matched shortcut's label; cleared at each bind.
        /// </summary>
        private string _lastAutoLabel = "";

        // Dynamic Shortcuts Caching
        private List<HierarchicalShortcut> _shortcutIndex = new List<HierarchicalShortcut>();
        /// <summary>
        /// Categories in first-seen order across the templates; this order is the order of the
        /// category combo.
        /// </summary>
        private List<string> _cachedCategories = new List<string>();
        /// <summary>
        /// Category id to the template names in it, used as subcategories.
        /// </summary>
        private Dictionary<string, List<string>> _cachedSubcategories = new Dictionary<string, List<string>>();
        /// <summary>
        /// Category, underscore and subcategory to the shortcuts generated from that template.
        /// </summary>
        private Dictionary<string, List<HierarchicalShortcut>> _cachedShortcuts = new Dictionary<string, List<HierarchicalShortcut>>();

        // Safe Automation & Validation
        private ErrorProvider _errorProvider = new ErrorProvider();
        
        /// <summary>
        /// A shortcut counts as selected only above index 0, since index 0 is "None" and -1 is an
        /// empty combo; each header label then shows its field's auto or override state.
        /// </summary>
        private void UpdateOverrideIndicators()
        {
            bool hasAuto = _cmbShortcut.SelectedIndex > 0;
            
            UpdateIndicator(_lblBtnLabelHeader, _isLabelOverridden, hasAuto);
            UpdateIndicator(_lblBtnBgColorHeader, _isBgColorOverridden, hasAuto);
            UpdateIndicator(_lblBtnIconHeader, _isIconOverridden, hasAuto);
            UpdateIndicator(_lblBtnActionHeader, _isActionTypeOverridden, hasAuto);
            UpdateIndicator(_lblBtnPathHeader, _isPayloadOverridden, hasAuto);
        }
        
        /// <summary>
        /// The plain caption is stored in Tag the first time, so suffixes never pile up: "Label"
        /// becomes "Label\n(Auto)", and the next call starts again from "Label". The action-type
        /// handler writes a new caption into the payload header's Tag for the same reason.
        /// </summary>
        private void UpdateIndicator(Label? lbl, bool isOverridden, bool hasAuto)
        {
            // The header fields start as null until BuildRightPanel creates them, so calls made
            // before then do nothing.
            if (lbl == null) return;
            
            if (lbl.Tag == null)
            {
                lbl.Tag = lbl.Text;
            }
            string baseText = lbl.Tag.ToString() ?? "";
            
            // Without a selected shortcut there is nothing to restore, so the label falls back to
            // its plain caption and default look.
            if (!hasAuto)
            {
                lbl.Text = baseText;
                lbl.ForeColor = ThemeManager.Text;
                lbl.Cursor = Cursors.Default;
                _toolTip.SetToolTip(lbl, "");
                
                return;
            }

            // An overridden field becomes a clickable restore link; its click handler in
            // BuildRightPanel clears the flag and reapplies the shortcut.
            if (isOverridden)
            {
                lbl.Text = baseText + "\n[Restore ↺]";
                lbl.ForeColor = ThemeManager.Accent;
                // Like the else branch, the font is only swapped when the style differs.
                if (lbl.Font.Style != (FontStyle.Bold | FontStyle.Underline))
                {
                    lbl.Font = new Font(lbl.Font, FontStyle.Bold | FontStyle.Underline);
                }
                lbl.Cursor = Cursors.Hand;
                _toolTip.SetToolTip(lbl, "Click to restore the default recommended value");
            }
            else
            {
                lbl.Text = baseText + "\n(Auto)";
                lbl.ForeColor = ThemeManager.TextMuted;
                if (lbl.Font.Style != FontStyle.Regular)
                {
                    lbl.Font = new Font(lbl.Font, FontStyle.Regular);
                }
                lbl.Cursor = Cursors.Default;
                _toolTip.SetToolTip(lbl, "");
            }
        }
        
        /// <summary>
        /// Expanded, the caption only offers to hide. Collapsed, it counts hidden fields that
        /// differ from their defaults, so a name, a Keyboard action and a row span of 2 give "(3
        /// changed)". A text colour of "#ffffff" counts as the default because the compare is
        /// uppercase, and row and column span together count once.
        /// </summary>
        private void UpdateAdvancedToggle()
        {
            // Returns early until the toggle button exists and the advanced group has members.
            if (_btnToggleAdvanced == null || _advancedControls.Count == 0) return;
            
            bool isExpanded = _advancedControls[0].Visible;
            if (isExpanded)
            {
                _btnToggleAdvanced.Text = LocalizationManager.GetString("Lay_HideAdvanced") ?? "Hide Advanced Settings";
                return;
            }

            int modCount = 0;
            if (!string.IsNullOrEmpty(_txtBtnName.Text)) modCount++;
            if (!string.IsNullOrEmpty(_txtBtnTextColor.Text) && _txtBtnTextColor.Text.ToUpper() != "#FFFFFF") modCount++;
            if (_cmbActionType.SelectedIndex > 0) modCount++;
            if (!string.IsNullOrEmpty(_txtBtnPath.Text)) modCount++;
            if (_numBtnRowSpan.Value > 1 || _numBtnColSpan.Value > 1) modCount++;
            
            string text = LocalizationManager.GetString("Lay_ShowAdvanced") ?? "Advanced Settings";
            if (modCount > 0)
            {
                text += $" ({modCount} changed)";
            }
            _btnToggleAdvanced.Text = text;
        }
        /// <summary>
        /// Returns true when the selected button's fields pass, or when nothing is selected. Every
        /// failing check sets its own ErrorProvider mark and message, and only the first failing
        /// control is remembered. With focusAndExpand set, that control is revealed and focused,
        /// which is how GridButton_Click and BtnApplyButton_Click refuse to leave an invalid
        /// button.
        /// </summary>
        private bool ValidateCurrentButton(bool focusAndExpand)
        {
            _errorProvider.Clear();
            // Messages from an earlier check are hidden; each failing check below shows its own.
            foreach (var label in new[] { _lblPayloadError, _lblColorError, _lblGridError }) { label.Visible = false; label.Text = ""; }
            // Without a selected button nothing is checked, and the messages have already been
            // cleared above.
            if (_selectedButton == null) return true;
            
            bool isValid = true;
            Control? firstError = null;

            // Payload validation; for a Keyboard action a lone space is a key (Space), not a missing payload.
            if (_cmbActionType.SelectedIndex > 0)
            {
                if (_cmbActionType.SelectedIndex == 2 ? string.IsNullOrEmpty(_txtBtnPath.Text) : string.IsNullOrWhiteSpace(_txtBtnPath.Text))
                {
                    _errorProvider.SetError(_txtBtnPath, "Error: Payload is required.");
                    _lblPayloadError.Text = "Missing action payload! The command won't know what to execute. Please provide a path, command, or URL.";
                    _lblPayloadError.Visible = true;
                    isValid = false;
                    if (firstError == null) firstError = _txtBtnPath;
                }
                else if (_cmbActionType.SelectedIndex == 6 && !_txtBtnPath.Text.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    _errorProvider.SetError(_txtBtnPath, "Error: Invalid URL.");
                    _lblPayloadError.Text = "Invalid URL format! The browser cannot open this. Please start with http:// or https://";
                    _lblPayloadError.Visible = true;
                    isValid = false;
                    if (firstError == null) firstError = _txtBtnPath;
                }
            }

            // Color validation
            if (!string.IsNullOrWhiteSpace(_txtBtnTextColor.Text) && (!_txtBtnTextColor.Text.StartsWith("#") || (_txtBtnTextColor.Text.Length != 7 && _txtBtnTextColor.Text.Length != 9)))
            {
                // An empty text colour is allowed. Otherwise it must start with "#" and be 7 or 9
                // characters long, so "#FFFFFF" and "#80FFFFFF" pass while "#FFF" and "FFFFFF"
                // fail; the digits themselves are not checked. The background colour box is not
                // checked here.
                _errorProvider.SetError(_txtBtnTextColor, "Error: Invalid color.");
                _lblColorError.Text = "Invalid color code! The text may disappear. Use a hex code like #FFFFFF.";
                _lblColorError.Visible = true;
                isValid = false;
                if (firstError == null) firstError = _txtBtnTextColor;
            }

            // Grid validation
            if (_numBtnRow.Value < 1 || _numBtnCol.Value < 1)
            {
                // The mark is attached to the row box even when the column is the value below 1.
                _errorProvider.SetError(_numBtnRow, "Invalid row or column.");
                _lblGridError.Text = "Invalid layout position! Button will be unreachable. Must be 1 or higher.";
                _lblGridError.Visible = true;
                isValid = false;
                if (firstError == null) firstError = _numBtnRow;
            }

            // Reveals and focuses only the first failure, in check order: payload, then text
            // colour, then grid position.
            if (!isValid && firstError != null && focusAndExpand)
            {
                // The failing control may be in the advanced list itself, or nested in a listed
                // panel, such as the row box inside the grid panel; Control.Contains checks all
                // descendants.
                bool isAdvanced = _advancedControls.Contains(firstError);
                if (!isAdvanced)
                {
                    foreach(var adv in _advancedControls)
                    {
                        if (adv.Contains(firstError))
                        {
                            isAdvanced = true;
                            break;
                        }
                    }
                }
                
                // The group is expanded only when it is collapsed, and the toggle caption is
                // refreshed to match.
                if (isAdvanced && _advancedControls.Count > 0 && !_advancedControls[0].Visible)
                {
                    foreach (var c in _advancedControls) c.Visible = true;
                    UpdateAdvancedToggle();
                }
                
                // The property panel scrolls, so the failing control is brought into view before
                // it takes focus.
                _pnlPropertyBlock.ScrollControlIntoView(firstError);
                firstError.Focus();
            }

            return isValid;
        }
        
        /// <summary>
        /// Builds the shortcut caches from PageTemplateManager.Templates: each template's category
        /// is a category, its Name is a subcategory, and every generated button that has an Action
        /// becomes a shortcut. Once any shortcut exists, later calls return at once, so the
        /// templates are generated a single time. If no template yields an action-bearing button,
        /// the index stays empty and the next call builds it again.
        /// </summary>
        private void BuildShortcutIndex()
        {
            if (_shortcutIndex.Count > 0) return;
            _shortcutIndex.Clear();
            _cachedCategories.Clear();
            _cachedSubcategories.Clear();
            _cachedShortcuts.Clear();
            
            foreach (var tmpl in MacroDeck.Windows.Services.PageTemplateManager.Templates)
            {
                // The category list keeps first-appearance order and skips repeats.
                if (!_cachedCategories.Contains(tmpl.Category)) _cachedCategories.Add(tmpl.Category);
                
                if (!_cachedSubcategories.ContainsKey(tmpl.Category))
                    _cachedSubcategories[tmpl.Category] = new List<string>();
                // Two templates with the same category and Name share one subcategory and one
                // cache list.
                if (!_cachedSubcategories[tmpl.Category].Contains(tmpl.Name))
                    _cachedSubcategories[tmpl.Category].Add(tmpl.Name);

                // The same key format that PopulateShortcuts and CmbShortcut_SelectedIndexChanged
                // look up.
                string cacheKey = tmpl.Category + "_" + tmpl.Name;
                if (!_cachedShortcuts.ContainsKey(cacheKey))
                    _cachedShortcuts[cacheKey] = new List<HierarchicalShortcut>();

                // Generate runs once per template per build, and every page it returns is scanned.
                var pages = tmpl.Generate();
                foreach (var pg in pages)
                {
                    foreach (var btn in pg.Buttons)
                    {
                        // A button without an Action cannot be applied as a shortcut, because
                        // applying one sets the command type and payload.
                        if (btn.Action == null) continue;
                        // Each entry records where it came from, category and template, plus the
                        // values CmbShortcut_SelectedIndexChanged copies into the editor.
                        var hsc = new HierarchicalShortcut
                        {
                            Category = tmpl.Category,
                            Subcategory = tmpl.Name,
                            Id = btn.Id,
                            Name = btn.Name ?? "",
                            Label = btn.Label,
                            CommandType = btn.Action.CommandType,
                            Payload = btn.Action.Payload ?? new Dictionary<string, string>(),
                            BgColor = btn.BgColor,
                            IconRef = btn.IconRef ?? ""
                        };
                        // The flat list is searched by BindButtonProperties to match a button back
                        // to its shortcut; the per-key list feeds the shortcut combo.
                        _shortcutIndex.Add(hsc);
                        _cachedShortcuts[cacheKey].Add(hsc);
                    }
                }
            }
        }

        /// <summary>
        /// True while code refills or selects items in the shortcut combos; the combo, text and
        /// icon handlers test it to skip marking overrides or applying shortcuts.
        /// </summary>
        private bool _isUpdatingShortcutUi = false;

        /// <summary>
        /// Builds the property editor. WinForms docks controls from the back of the z-order
        /// forward, so each BringToFront places a Top-docked control below those docked before it:
        /// title, library button, property table, then the add button, with the empty message
        /// filling the rest. BuildShortcutIndex runs before the category combo is filled because
        /// the categories come from its cache.
        /// </summary>
        private void BuildRightPanel(Control parent)
        {
            _pnlPropertyBlock = new Panel { Dock = DockStyle.Fill, Padding = new Padding(15), AutoScroll = true }.SetThemeRole(ThemeRole.Surface);
            parent.Controls.Add(_pnlPropertyBlock);

            _lblTitle = new Label { Text = LocalizationManager.GetString("Lay_Properties"), Font = ThemeManager.HeaderFont, AutoSize = true, Dock = DockStyle.Top, Margin = new Padding(0, 0, 0, 15) };
            _pnlPropertyBlock.Controls.Add(_lblTitle);
            
            _btnBrowseLibrary = CreateThemeBtn(LocalizationManager.GetString("Lay_BrowseLibrary") ?? "Browse Predefined Macros", 0, BtnBrowseLibrary_Click);
            _btnBrowseLibrary.Dock = DockStyle.Top;
            _btnBrowseLibrary.BackColor = ThemeManager.SurfaceHighlight;
            _btnBrowseLibrary.Margin = new Padding(0, 0, 0, 20);
            _btnBrowseLibrary.Visible = true; // Default to visible until a button is selected
            _pnlPropertyBlock.Controls.Add(_btnBrowseLibrary);
            _btnBrowseLibrary.BringToFront();

            // Two columns: a fixed 90 px caption column and the rest for the editors.
            _tlpProperties = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(0, 15, 0, 0) };
            _tlpProperties.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            _tlpProperties.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _pnlPropertyBlock.Controls.Add(_tlpProperties);
            _tlpProperties.BringToFront();

            // Captions are added at the current row without advancing it; each editor then takes
            // the same row and moves the counter on.
            int row = 0;

            BuildShortcutIndex();

            // Category
            _tlpProperties.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_Category"), Anchor = AnchorStyles.Top | AnchorStyles.Left, AutoSize = true, Margin = new Padding(0, 3, 0, 0) }, 0, row);
            _cmbCategory = new ComboBox { Anchor = AnchorStyles.Left | AnchorStyles.Right, DropDownStyle = ComboBoxStyle.DropDownList, ForeColor = ThemeManager.Text, FlatStyle = FlatStyle.Flat, Margin = new Padding(0, 0, 0, 10) }.SetThemeRole(ThemeRole.SurfaceHighlight); UIFactory.DisableScroll(_cmbCategory);
            _tlpProperties.Controls.Add(_cmbCategory, 1, row++);

            // Subcategory
            _tlpProperties.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_Subcategory") ?? "Subcategory", Anchor = AnchorStyles.Top | AnchorStyles.Left, AutoSize = true, Margin = new Padding(0, 3, 0, 0) }, 0, row);
            _cmbSubcategory = new ComboBox { Anchor = AnchorStyles.Left | AnchorStyles.Right, DropDownStyle = ComboBoxStyle.DropDownList, ForeColor = ThemeManager.Text, FlatStyle = FlatStyle.Flat, Margin = new Padding(0, 0, 0, 10) }.SetThemeRole(ThemeRole.SurfaceHighlight); UIFactory.DisableScroll(_cmbSubcategory);
            _tlpProperties.Controls.Add(_cmbSubcategory, 1, row++);

            // Shortcut
            _tlpProperties.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_Shortcut") ?? "Shortcut", Anchor = AnchorStyles.Top | AnchorStyles.Left, AutoSize = true, Margin = new Padding(0, 3, 0, 0) }, 0, row);
            _cmbShortcut = new ComboBox { Anchor = AnchorStyles.Left | AnchorStyles.Right, DropDownStyle = ComboBoxStyle.DropDownList, ForeColor = ThemeManager.Text, FlatStyle = FlatStyle.Flat, Margin = new Padding(0, 0, 0, 10) }.SetThemeRole(ThemeRole.SurfaceHighlight); UIFactory.DisableScroll(_cmbShortcut);
            _tlpProperties.Controls.Add(_cmbShortcut, 1, row++);

            // Populate Categories
            _cmbCategory.Items.Add(new ComboItem { Id = "None", Text = LocalizationManager.GetString("Lay_None") ?? "None" });
            
            foreach (var cat in _cachedCategories)
            {
                _cmbCategory.Items.Add(new ComboItem { Id = cat, Text = MacroDeck.Windows.Services.Library.CategoryResolver.GetCategoryDisplayName(cat) });
            }
            
            // SelectionChangeCommitted fires only for a user's choice, not when code sets
            // SelectedIndex, so the binding code can set categories without cascading; the two
            // flags are a second guard.
            _cmbCategory.SelectionChangeCommitted += (s, e) => {
                if (_isBindingProperties || _isUpdatingShortcutUi) return;
                PopulateSubcategories();
            };
            
            _cmbSubcategory.SelectionChangeCommitted += (s, e) => {
                if (_isBindingProperties || _isUpdatingShortcutUi) return;
                PopulateShortcuts();
            };
            
            // Also called directly by PopulateShortcuts and by the restore-click handlers, which
            // pass a null sender.
            _cmbShortcut.SelectionChangeCommitted += CmbShortcut_SelectedIndexChanged;

            // Name
            _lblBtnName = new Label { Text = LocalizationManager.GetString("Gen_Name"), Anchor = AnchorStyles.Top | AnchorStyles.Left, AutoSize = true, Margin = new Padding(0, 3, 0, 0) };
            _tlpProperties.Controls.Add(_lblBtnName, 0, row);
            // The name caption is the first member of the advanced group, so its Visible value is
            // the one read as the group's state.
            _advancedControls.Add(_lblBtnName);
            _txtBtnName = new TextBox { Anchor = AnchorStyles.Left | AnchorStyles.Right, Font = ThemeManager.NormalFont, ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.FixedSingle, Margin = new Padding(0, 0, 0, 10) }.SetThemeRole(ThemeRole.SurfaceHighlight); _txtBtnName.TextChanged += (s, e) => AutoApplyChanges();
            _tlpProperties.Controls.Add(_txtBtnName, 1, row++);
            _advancedControls.Add(_txtBtnName);

            // Label
            _tlpProperties.Controls.Add(_lblBtnLabelHeader = new Label { Text = LocalizationManager.GetString("Lay_Label"), Anchor = AnchorStyles.Top | AnchorStyles.Left, AutoSize = true, Margin = new Padding(0, 3, 0, 0) }, 0, row);
            // Typing a label marks it overridden; writes made while binding, while refilling
            // shortcuts or while a shortcut sets the label are excluded by the three flags. Every
            // change is still passed to AutoApplyChanges.
            _txtBtnLabel = new TextBox { Anchor = AnchorStyles.Left | AnchorStyles.Right, Font = ThemeManager.NormalFont, ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.FixedSingle, Margin = new Padding(0, 0, 0, 10) }.SetThemeRole(ThemeRole.SurfaceHighlight); _txtBtnLabel.TextChanged += (s, e) => {
                if (!_isBindingProperties && !_isUpdatingShortcutUi && !_isProgrammaticallyUpdatingLabel) {
                    _isLabelOverridden = true;
                }
                AutoApplyChanges();
            }; 
            _tlpProperties.Controls.Add(_txtBtnLabel, 1, row++);

            // Colors
            _tlpProperties.Controls.Add(_lblBtnBgColorHeader = new Label { Text = LocalizationManager.GetString("Lay_BgColor"), Anchor = AnchorStyles.Top | AnchorStyles.Left, AutoSize = true, Margin = new Padding(0, 3, 0, 0) }, 0, row);
            var colorPnl = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1, AutoSize = true, Margin = new Padding(0, 0, 0, 10) };
            colorPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            colorPnl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            // A background colour change made outside binding or shortcut refills marks the colour
            // overridden. CmbShortcut_SelectedIndexChanged writes this box while
            // _isBindingProperties is set, so its own write is not counted.
            _txtBtnColor = new TextBox { Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, Font = ThemeManager.NormalFont, ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.FixedSingle, Margin = new Padding(0, 0, 5, 0) }.SetThemeRole(ThemeRole.SurfaceHighlight); _txtBtnColor.TextChanged += (s, e) => {
                if (!_isBindingProperties && !_isUpdatingShortcutUi) {
                    _isBgColorOverridden = true;
                }
                AutoApplyChanges();
            };
            var btnColorBg = new Button { Text = "...", Width = 30, Height = 25, FlatStyle = FlatStyle.Flat, ForeColor = ThemeManager.Text }.SetThemeRole(ThemeRole.SurfaceHighlight);
            // The picker writes a hex string into the box, which raises TextChanged and so marks
            // the override and applies the colour.
            btnColorBg.Click += (s, e) => PickColor(_txtBtnColor);
            colorPnl.Controls.Add(_txtBtnColor, 0, 0); colorPnl.Controls.Add(btnColorBg, 1, 0);
            _tlpProperties.Controls.Add(colorPnl, 1, row++);

            _tlpProperties.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_TextColor"), Anchor = AnchorStyles.Top | AnchorStyles.Left, AutoSize = true, Margin = new Padding(0, 3, 0, 0) }, 0, row);
            
            // The last control added is the caption label just created, which has no field of its
            // own, so it joins the advanced group by index; the same pattern is used for the
            // action, grid and span captions.
            _advancedControls.Add(_tlpProperties.Controls[_tlpProperties.Controls.Count - 1]);
            
            var textColorPnl = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1, AutoSize = true, Margin = new Padding(0, 0, 0, 10) };
            textColorPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            textColorPnl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _txtBtnTextColor = new TextBox { Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, Font = ThemeManager.NormalFont, ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.FixedSingle, Margin = new Padding(0, 0, 5, 0) }.SetThemeRole(ThemeRole.SurfaceHighlight); _txtBtnTextColor.TextChanged += (s, e) => AutoApplyChanges();
            var btnColorText = new Button { Text = "...", Width = 30, Height = 25, FlatStyle = FlatStyle.Flat, ForeColor = ThemeManager.Text }.SetThemeRole(ThemeRole.SurfaceHighlight);
            btnColorText.Click += (s, e) => PickColor(_txtBtnTextColor);
            textColorPnl.Controls.Add(_txtBtnTextColor, 0, 0); textColorPnl.Controls.Add(btnColorText, 1, 0);
            _tlpProperties.Controls.Add(textColorPnl, 1, row++);
            _advancedControls.Add(textColorPnl);

            // Hidden until ValidateCurrentButton fills it; it belongs to the advanced group, so it
            // is hidden whenever the group is collapsed.
            _lblColorError = new Label { ForeColor = Color.Red, AutoSize = true, Visible = false, Margin = new Padding(0, 0, 0, 10), Font = new Font(ThemeManager.NormalFont.FontFamily, 8F) };
            _tlpProperties.Controls.Add(_lblColorError, 1, row++);
            _advancedControls.Add(_lblColorError);

            // Action Type
            _tlpProperties.Controls.Add(_lblBtnActionHeader = new Label { Text = LocalizationManager.GetString("Lay_Action"), Anchor = AnchorStyles.Top | AnchorStyles.Left, AutoSize = true, Margin = new Padding(0, 3, 0, 0) }, 0, row);
            _advancedControls.Add(_tlpProperties.Controls[_tlpProperties.Controls.Count - 1]);
            _cmbActionType = new ComboBox { Anchor = AnchorStyles.Left | AnchorStyles.Right, DropDownStyle = ComboBoxStyle.DropDownList, ForeColor = ThemeManager.Text, FlatStyle = FlatStyle.Flat, Margin = new Padding(0, 0, 0, 10) }.SetThemeRole(ThemeRole.SurfaceHighlight); UIFactory.DisableScroll(_cmbActionType);
            // The item order fixes the action indexes used throughout the class: 0 none, 1 launch
            // app, 2 keyboard, 3 system, 4 window, 5 media, 6 browser. The same mapping to
            // command-type strings is repeated in binding, shortcut apply, AutoApplyChanges, the
            // apply button, validation and the icon preview.
            _cmbActionType.Items.AddRange(new object[] { 
                "None", 
                LocalizationManager.GetString("Action_LaunchApp"),
                LocalizationManager.GetString("Action_Keyboard"),
                LocalizationManager.GetString("Action_System"),
                LocalizationManager.GetString("Action_Window"),
                LocalizationManager.GetString("Action_Media"),
                LocalizationManager.GetString("Action_Browser")
            });
            // Changing the action type from the UI clears the payload, because a path, key list or
            // URL does not carry over between types. Index 0 also drops the button's Action. The
            // payload header caption goes into Tag so UpdateIndicator can add its suffix.
            // While a button is bound, only the captions and the auto-extract state follow.
            _cmbActionType.SelectedIndexChanged += (s, e) => {
                // Called once before the caption changes and again after it, so the indicator ends
                // showing the new payload caption.
                UpdateOverrideIndicators();
                if (!_isUpdatingShortcutUi && !_isBindingProperties)
                {
                    _isActionTypeOverridden = true;
                    // Clearing the payload raises its TextChanged, which runs AutoApplyChanges
                    // with the new action index and an empty payload.
                    _txtBtnPath.Text = "";
                }
                
                int sel = _cmbActionType.SelectedIndex;
                string newPathLabel = "";
                // Index 0 uses the general command caption, while indexes 3 to 5 share the
                // "Lay_Command" caption.
                if (sel == 0) newPathLabel = LocalizationManager.GetString("Gen_Command");
                else if (sel == 1) newPathLabel = LocalizationManager.GetString("Lay_AppPath") ?? "App Path";
                else if (sel == 2) newPathLabel = LocalizationManager.GetString("Lay_Keys") ?? "Keys";
                else if (sel == 6) newPathLabel = LocalizationManager.GetString("Lay_Url") ?? "URL";
                else newPathLabel = LocalizationManager.GetString("Lay_Command") ?? "Command";
                
                _lblBtnPathHeader.Tag = newPathLabel;
                UpdateOverrideIndicators();
                
                // Name label
                if (sel == 2) _lblBtnName.Text = LocalizationManager.GetString("Mac_MacroName") ?? "Macro Name";
                else _lblBtnName.Text = LocalizationManager.GetString("Gen_Name");
                
                if (sel == 0 && _selectedButton != null && !_isBindingProperties) _selectedButton.Action = null;
                // Auto-extract reads an executable path, so it is enabled only for Launch App.
                _btnAutoExtractIcon.Enabled = (sel == 1);
                AutoApplyChanges();
                UpdateAdvancedToggle();
            };
            _tlpProperties.Controls.Add(_cmbActionType, 1, row++);
            _advancedControls.Add(_cmbActionType);

            // Payload
            _lblBtnPathHeader = new Label { Text = LocalizationManager.GetString("Lay_AppPath"), Anchor = AnchorStyles.Top | AnchorStyles.Left, AutoSize = true, Margin = new Padding(0, 3, 0, 0) };
            _tlpProperties.Controls.Add(_lblBtnPathHeader, 0, row);
            _advancedControls.Add(_lblBtnPathHeader);
            _txtBtnPath = new TextBox { Anchor = AnchorStyles.Left | AnchorStyles.Right, Font = ThemeManager.NormalFont, ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.FixedSingle, Margin = new Padding(0, 0, 0, 10) }.SetThemeRole(ThemeRole.SurfaceHighlight); _txtBtnPath.TextChanged += (s, e) => AutoApplyChanges();
            _tlpProperties.Controls.Add(_txtBtnPath, 1, row++);
            _advancedControls.Add(_txtBtnPath);
            _lblPayloadError = new Label { ForeColor = Color.Red, AutoSize = true, Visible = false, Margin = new Padding(0, 0, 0, 10), Font = new Font(ThemeManager.NormalFont.FontFamily, 8F) };
            _tlpProperties.Controls.Add(_lblPayloadError, 1, row++);
            _advancedControls.Add(_lblPayloadError);

            // Grid Pos
            _tlpProperties.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_GridPos"), Anchor = AnchorStyles.Top | AnchorStyles.Left, AutoSize = true, Margin = new Padding(0, 3, 0, 0) }, 0, row);
            _advancedControls.Add(_tlpProperties.Controls[_tlpProperties.Controls.Count - 1]);
            var gridPnl = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2, AutoSize = true, Margin = new Padding(0, 0, 0, 10) };
            gridPnl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            gridPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            gridPnl.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_Row_Header"), AutoSize = true, Anchor = AnchorStyles.Top | AnchorStyles.Left, Margin = new Padding(0, 3, 3, 5) }, 0, 0);
            // Row and column are shown one-based, 1..19, while the model stores them zero-based;
            // binding adds one and AutoApplyChanges subtracts one, so model Row 0 shows as 1.
            _numBtnRow = new NumericUpDown { Anchor = AnchorStyles.Left | AnchorStyles.Right, AutoSize = false, Minimum = 1, Maximum = 19, DecimalPlaces = 0, ThousandsSeparator = false, BorderStyle = BorderStyle.FixedSingle, Font = ThemeManager.NormalFont, ForeColor = ThemeManager.Text, Margin = new Padding(3, 0, 3, 5) }.SetThemeRole(ThemeRole.SurfaceHighlight); UIFactory.DisableScroll(_numBtnRow);
            // Changing the value hides the grid error at once rather than waiting for the next
            // validation.
            _numBtnRow.ValueChanged += (s, e) => { _lblGridError.Visible = false; _errorProvider.SetError(_numBtnRow, ""); AutoApplyChanges(); UpdateAdvancedToggle(); };
            gridPnl.Controls.Add(_numBtnRow, 1, 0);
            gridPnl.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_Col_Header"), AutoSize = true, Anchor = AnchorStyles.Top | AnchorStyles.Left, Margin = new Padding(0, 3, 3, 0) }, 0, 1);
            _numBtnCol = new NumericUpDown { Anchor = AnchorStyles.Left | AnchorStyles.Right, AutoSize = false, Minimum = 1, Maximum = 19, DecimalPlaces = 0, ThousandsSeparator = false, BorderStyle = BorderStyle.FixedSingle, Font = ThemeManager.NormalFont, ForeColor = ThemeManager.Text, Margin = new Padding(3, 0, 3, 0) }.SetThemeRole(ThemeRole.SurfaceHighlight); UIFactory.DisableScroll(_numBtnCol);
            _numBtnCol.ValueChanged += (s, e) => { _lblGridError.Visible = false; _errorProvider.SetError(_numBtnCol, ""); AutoApplyChanges(); UpdateAdvancedToggle(); };
            gridPnl.Controls.Add(_numBtnCol, 1, 1);
            _tlpProperties.Controls.Add(gridPnl, 1, row++);
            _advancedControls.Add(gridPnl);

            _lblGridError = new Label { ForeColor = Color.Red, AutoSize = true, Visible = false, Margin = new Padding(0, 0, 0, 10), Font = new Font(ThemeManager.NormalFont.FontFamily, 8F) };
            _tlpProperties.Controls.Add(_lblGridError, 1, row++);
            _advancedControls.Add(_lblGridError);

            // Grid Span
            _tlpProperties.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_Span"), Anchor = AnchorStyles.Top | AnchorStyles.Left, AutoSize = true, Margin = new Padding(0, 3, 0, 0) }, 0, row);
            _advancedControls.Add(_tlpProperties.Controls[_tlpProperties.Controls.Count - 1]);
            var spanPnl = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2, AutoSize = true, Margin = new Padding(0, 0, 0, 10) };
            spanPnl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            spanPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            spanPnl.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_RowSpan"), AutoSize = true, Anchor = AnchorStyles.Top | AnchorStyles.Left, Margin = new Padding(0, 3, 3, 5) }, 0, 0);
            // Spans may be set from 1 to 100; RenderGrid clamps them to the cells left on the
            // page.
            _numBtnRowSpan = new NumericUpDown { Anchor = AnchorStyles.Left | AnchorStyles.Right, AutoSize = false, Minimum = 1, Maximum = 100, DecimalPlaces = 0, ThousandsSeparator = false, Value = 1, BorderStyle = BorderStyle.FixedSingle, Font = ThemeManager.NormalFont, ForeColor = ThemeManager.Text, Margin = new Padding(3, 0, 3, 5) }.SetThemeRole(ThemeRole.SurfaceHighlight); UIFactory.DisableScroll(_numBtnRowSpan);
            _numBtnRowSpan.ValueChanged += (s, e) => AutoApplyChanges();
            spanPnl.Controls.Add(_numBtnRowSpan, 1, 0);
            spanPnl.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_ColSpan"), AutoSize = true, Anchor = AnchorStyles.Top | AnchorStyles.Left, Margin = new Padding(0, 3, 3, 0) }, 0, 1);
            _numBtnColSpan = new NumericUpDown { Anchor = AnchorStyles.Left | AnchorStyles.Right, AutoSize = false, Minimum = 1, Maximum = 100, DecimalPlaces = 0, ThousandsSeparator = false, Value = 1, BorderStyle = BorderStyle.FixedSingle, Font = ThemeManager.NormalFont, ForeColor = ThemeManager.Text, Margin = new Padding(3, 0, 3, 0) }.SetThemeRole(ThemeRole.SurfaceHighlight); UIFactory.DisableScroll(_numBtnColSpan);
            _numBtnColSpan.ValueChanged += (s, e) => AutoApplyChanges();
            spanPnl.Controls.Add(_numBtnColSpan, 1, 1);
            _tlpProperties.Controls.Add(spanPnl, 1, row++);
            _advancedControls.Add(spanPnl);

            // Icon
            _tlpProperties.Controls.Add(_lblBtnIconHeader = new Label { Text = LocalizationManager.GetString("Lay_Icon"), Anchor = AnchorStyles.Top | AnchorStyles.Left, AutoSize = true, Margin = new Padding(0, 3, 0, 0) }, 0, row);
            // Two columns and three rows: the browse buttons on top, then the preview spanning two
            // rows beside auto-extract and clear.
            var iconPnl = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3, AutoSize = true, Margin = new Padding(0, 0, 0, 10) };
            iconPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            iconPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            
            _btnBrowseIcon = CreateThemeBtn(LocalizationManager.GetString("Lay_BtnBrowse"), 0, BtnBrowseIcon_Click);
            _btnBrowseIcon.Dock = DockStyle.Fill;
            _btnBrowseIcon.Margin = new Padding(0, 0, 5, 5);
            iconPnl.Controls.Add(_btnBrowseIcon, 0, 0);

            _btnSysIcon = CreateThemeBtn(LocalizationManager.GetString("Lay_BtnSysIcon"), 0, BtnSysIcon_Click);
            _btnSysIcon.Dock = DockStyle.Fill;
            _btnSysIcon.Margin = new Padding(5, 0, 0, 5);
            iconPnl.Controls.Add(_btnSysIcon, 1, 0);
            
            _picIconPreview = new PictureBox { Width = 64, Height = 64, BorderStyle = BorderStyle.FixedSingle, SizeMode = PictureBoxSizeMode.Zoom, Anchor=AnchorStyles.None, Margin=new Padding(0,5,5,5) }.SetThemeRole(ThemeRole.Background);
            iconPnl.Controls.Add(_picIconPreview, 0, 1);
            iconPnl.SetRowSpan(_picIconPreview, 2);
            
            _btnAutoExtractIcon = CreateThemeBtn(LocalizationManager.GetString("Lay_BtnAutoExtract"), 0, BtnAutoExtractIcon_Click);
            _btnAutoExtractIcon.Dock = DockStyle.Fill;
            _btnAutoExtractIcon.Margin = new Padding(5, 5, 0, 5);
            iconPnl.Controls.Add(_btnAutoExtractIcon, 1, 1);
            
            _btnRemoveIcon = CreateThemeBtn(LocalizationManager.GetString("Lay_BtnClearIcon"), 0, BtnRemoveIcon_Click);
            _btnRemoveIcon.Dock = DockStyle.Fill;
            _btnRemoveIcon.Margin = new Padding(5, 5, 0, 5);
            iconPnl.Controls.Add(_btnRemoveIcon, 1, 2);

            _tlpProperties.Controls.Add(iconPnl, 1, row++);

            // Advanced Toggle Button
            _btnToggleAdvanced = CreateThemeBtn(LocalizationManager.GetString("Lay_ShowAdvanced") ?? "Advanced Settings", 0, (s, e) => {
                if (_advancedControls.Count == 0) return;
                bool newState = !_advancedControls[0].Visible;
                foreach (var c in _advancedControls) c.Visible = newState;
                UpdateAdvancedToggle();
            });
            _btnToggleAdvanced.Dock = DockStyle.Top;
            _btnToggleAdvanced.BackColor = ThemeManager.SurfaceHighlight;
            _btnToggleAdvanced.Margin = new Padding(0, 10, 0, 10);
            _tlpProperties.Controls.Add(_btnToggleAdvanced, 0, row);
            _tlpProperties.SetColumnSpan(_btnToggleAdvanced, 2);
            row++;

            // Hide advanced controls by default
            foreach (var c in _advancedControls) c.Visible = false;
            UpdateAdvancedToggle();

            // Event Handlers for Indicators
            _lblBtnLabelHeader.Click += (s, e) => {
                if (_isLabelOverridden && _cmbShortcut.SelectedIndex > 0)
                {
                    _isLabelOverridden = false;
                    CmbShortcut_SelectedIndexChanged(null, EventArgs.Empty);
                }
            };
            // Reapplies the shortcut with the background flag cleared, under the same colour rule
            // as the shortcut apply itself.
            _lblBtnBgColorHeader.Click += (s, e) => {
                if (_isBgColorOverridden && _cmbShortcut.SelectedIndex > 0)
                {
                    _isBgColorOverridden = false;
                    CmbShortcut_SelectedIndexChanged(null, EventArgs.Empty);
                }
            };
            // Reapplies the shortcut's icon, or extracts or clears it by the shortcut's type,
            // exactly as the shortcut apply does.
            _lblBtnIconHeader.Click += (s, e) => {
                if (_isIconOverridden && _cmbShortcut.SelectedIndex > 0)
                {
                    _isIconOverridden = false;
                    CmbShortcut_SelectedIndexChanged(null, EventArgs.Empty);
                }
            };
            // Reapplies the shortcut's action type; the apply sets it from the shortcut's command
            // type once the flag is false.
            _lblBtnActionHeader.Click += (s, e) => {
                if (_isActionTypeOverridden && _cmbShortcut.SelectedIndex > 0)
                {
                    _isActionTypeOverridden = false;
                    CmbShortcut_SelectedIndexChanged(null, EventArgs.Empty);
                }
            };
            // Reapplies the shortcut's first payload value into the payload box.
            _lblBtnPathHeader.Click += (s, e) => {
                if (_isPayloadOverridden && _cmbShortcut.SelectedIndex > 0)
                {
                    _isPayloadOverridden = false;
                    CmbShortcut_SelectedIndexChanged(null, EventArgs.Empty);
                }
            };

            // Buttons
            _btnApplyButton = CreateThemeBtn(LocalizationManager.GetString("Lay_BtnApply"), 0, BtnApplyButton_Click);
            _btnApplyButton.Dock = DockStyle.Top;
            _btnApplyButton.BackColor = ThemeManager.Accent;
            _btnApplyButton.Margin = new Padding(0, 10, 0, 10);
            _tlpProperties.Controls.Add(_btnApplyButton, 0, row);
            _tlpProperties.SetColumnSpan(_btnApplyButton, 2);
            row++;

            _btnDeleteButton = CreateThemeBtn(LocalizationManager.GetString("Lay_BtnDelete"), 0, BtnDeleteButton_Click);
            _btnDeleteButton.Dock = DockStyle.Top;
            _btnDeleteButton.BackColor = ThemeManager.Danger;
            _btnDeleteButton.Margin = new Padding(0, 0, 0, 10);
            _tlpProperties.Controls.Add(_btnDeleteButton, 0, row);
            _tlpProperties.SetColumnSpan(_btnDeleteButton, 2);
            row++;

            // Button for Empty Space add
            _btnAddButton = CreateThemeBtn(LocalizationManager.GetString("Lay_BtnAdd"), 0, BtnAddButton_Click);
            _btnAddButton.Dock = DockStyle.Top;
            _btnAddButton.BackColor = ThemeManager.Accent;
            _btnAddButton.Margin = new Padding(0, 15, 0, 10);
            _btnAddButton.Visible = false;
            _pnlPropertyBlock.Controls.Add(_btnAddButton);
            _btnAddButton.BringToFront();

            // Empty message
            _lblEmptyProperties = new Label { Text = LocalizationManager.GetString("Lay_EmptyProperties"), Font = new Font("Segoe UI", 12F), ForeColor = ThemeManager.TextMuted, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            _pnlPropertyBlock.Controls.Add(_lblEmptyProperties);
            _lblEmptyProperties.BringToFront();

            // The editor starts hidden with its controls reset, since no button is selected yet.
            EnablePropertyEditor(false);
        }
        /// <summary>
        /// Width 0 suits the callers, which dock or anchor the button so layout sets its real
        /// width; the height and right-bottom margin are shared by all of them.
        /// </summary>
        private RoundedButton CreateThemeBtn(string text, int width, EventHandler onClick)
        {
            var btn = UIFactory.CreateSecondaryButton(text);
            btn.Width = width; btn.Height = 35; btn.Margin = new Padding(0, 0, 10, 10);
            btn.Click += onClick;
            return btn;
        }

        /// <summary>
        /// Rebuilds the profile combo. Each entry is the profile name plus a device note: one
        /// assigned device gives the localized device text with the live session name or the device
        /// id, and several give the deploy-to-all text. The selection goes to the requested id,
        /// otherwise to the config's active profile, otherwise to the first entry. Each selection
        /// raises SelectedIndexChanged unless the caller has detached the handler.
        /// </summary>
        private void LoadProfilesList(string? selectProfileId = null)
        {
            _cmbProfiles.Items.Clear();
            var profiles = _repo.LoadAllProfiles();
            var config = _repo.LoadConfig();
            
            // With no profiles the combo stays empty and _activeProfile keeps its previous value.
            if (profiles.Count == 0) return;
            
            foreach (var p in profiles)
            {
                // DeviceProfiles maps device id to profile id, so devices for a profile are found
                // by matching values.
                var assignedDevices = config.DeviceProfiles.Where(kvp => kvp.Value == p.Id).Select(kvp => kvp.Key).ToList();
                string devStatus = "";
                
                if (assignedDevices.Count == 1)
                {
                    // The live session name is used when that device is connected and has a name;
                    // otherwise the raw device id is shown.
                    var devSession = _tcp.GetActiveSessions().FirstOrDefault(s => s.DeviceId == assignedDevices[0]);
                    string displayName = devSession != null && !string.IsNullOrEmpty(devSession.DeviceName) ? devSession.DeviceName : assignedDevices[0];
                    devStatus = string.Format(LocalizationManager.GetString("Lay_DevTab"), displayName);
                }
                else if (assignedDevices.Count > 1)
                {
                    devStatus = $" [{LocalizationManager.GetString("Lay_DeployToAll")}]";
                }
                
                var item = new ProfileItem { Text = $"{p.Name}{devStatus}", Profile = p };
                _cmbProfiles.Items.Add(item);
            }
            
            if (selectProfileId != null)
            {
                for(int i = 0; i < _cmbProfiles.Items.Count; i++)
                {
                    // Stops at the requested profile; if that id is not in the list, this branch
                    // selects nothing and has no fallback.
                    if ((_cmbProfiles.Items[i] as ProfileItem)?.Profile?.Id == selectProfileId) { _cmbProfiles.SelectedIndex = i; return; }
                }
            }
            else
            {
                for(int i = 0; i < _cmbProfiles.Items.Count; i++)
                {
                    if ((_cmbProfiles.Items[i] as ProfileItem)?.Profile?.Id == config.ActiveProfileId) { _cmbProfiles.SelectedIndex = i; break; }
                }
                // Falls back to the first profile when the config's active id matches none of
                // them.
                if (_cmbProfiles.SelectedIndex == -1) _cmbProfiles.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Switching profiles keeps _activePage only if the new profile contains it; LoadPagesUI
        /// otherwise resets it and selects the first page.
        /// </summary>
        private void CmbProfiles_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (_cmbProfiles.SelectedItem is ProfileItem selectedItem)
            {
                _activeProfile = selectedItem.Profile;
                LoadPagesUI();
            }
        }

        /// <summary>
        /// Selects a profile and, optionally, a page without the combo handler firing during the
        /// list rebuild, so pages are loaded once with the requested page. If the id is not found,
        /// no item is selected and the page list is left as it was. RenderGrid runs in any case.
        /// </summary>
        public void LoadProfile(string profileId, string? pageId = null)
        {
            _cmbProfiles.SelectedIndexChanged -= CmbProfiles_SelectedIndexChanged;
            LoadProfilesList(profileId);
            _cmbProfiles.SelectedIndexChanged += CmbProfiles_SelectedIndexChanged;

            if (_cmbProfiles.SelectedItem is ProfileItem selectedItem)
            {
                _activeProfile = selectedItem.Profile;
                LoadPagesUI(pageId);
            }
            RenderGrid();
        }

        /// <summary>
        /// Ctrl+S saves and Ctrl+D deploys from anywhere inside the view; returning true stops the
        /// key from reaching the focused control.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.S))
            {
                BtnSave_Click(null, EventArgs.Empty);
                return true;
            }
            if (keyData == (Keys.Control | Keys.D))
            {
                BtnDeploy_Click(null, EventArgs.Empty);
                return true;
            }
            // Delete in a text field edits the text; it deletes the button only from elsewhere.
            if (keyData == Keys.Delete && _selectedButton != null && !(Control.FromHandle(msg.HWnd) is TextBoxBase))
            {
                BtnDeleteButton_Click(null, EventArgs.Empty);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Rebuilds the page list and, when a page ends active, loads its settings into the left
        /// column and renders the grid. Disposing a control removes it from its parent, which is
        /// what ends the loop above.
        /// </summary>
        private void LoadPagesUI(string? activePageId = null)
        {
            if (_activeProfile == null) return;

            while (_pnlPages.Controls.Count > 0) _pnlPages.Controls[0].Dispose();
            _pnlPages.Controls.Clear();

            // Renumbers pages by list position, so the captions show 1-based order and OrderIndex
            // matches the list.
            for (int i = 0; i < _activeProfile.Pages.Count; i++) _activeProfile.Pages[i].OrderIndex = i;

            // A page from a profile that is no longer shown is dropped, so the first page can be
            // chosen below.
            if (_activePage != null && !_activeProfile.Pages.Contains(_activePage)) _activePage = null;

            foreach (var page in _activeProfile.Pages)
            {
                string pageName = page.Name ?? LocalizationManager.GetString("Lay_Unnamed");
                // The closure captures this loop's page, so each button reloads the list with its
                // own page highlighted.
                var btnPage = CreateThemeBtn($"{page.OrderIndex + 1} - {pageName}", 240, (s, e) => {
                    _activePage = page;
                    LoadPagesUI(page.Id);
                });
                btnPage.Height = 28;
                btnPage.TextAlign = ContentAlignment.MiddleLeft;
                btnPage.Padding = new Padding(5, 0, 0, 0);
                btnPage.Tag = page;

                // A page is highlighted when its id was requested, or when no page is active and
                // it is the first. With an empty page list nothing is chosen, _activePage stays
                // null and the grid is not rendered here.
                if (page.Id == activePageId || (_activePage == null && _activeProfile.Pages.First() == page))
                {
                    btnPage.BackColor = ThemeManager.Accent;
                    _activePage = page;
                }
                else
                {
                    btnPage.BackColor = Color.FromArgb(255, 70, 70, 70);
                }
                _pnlPages.Controls.Add(btnPage);
            }

            if (_activePage != null)
            {
                // Handlers are detached while the page's values are written, so loading them
                // neither writes back into the page nor renders once per control.
                _numRows.ValueChanged -= GridSize_ValueChanged;
                _numCols.ValueChanged -= GridSize_ValueChanged;
                _cmbIconVisibility.SelectedIndexChanged -= PageSettings_Changed;
                _cmbIconSize.SelectedIndexChanged -= PageSettings_Changed;
                _cmbLabelVisibility.SelectedIndexChanged -= PageSettings_Changed;
                _cmbLabelSize.SelectedIndexChanged -= PageSettings_Changed;

                _txtPageName.Text = _activePage.Name;
                // Rows and columns must lie in 1..12, the boxes' range; setting Value outside it
                // throws ArgumentOutOfRangeException.
                _numRows.Value = _activePage.Rows;
                _numCols.Value = _activePage.Columns;
                // bool.ToString gives "True" or "False", and an enum's ToString gives its name;
                // both match the combo item ids.
                SelectComboItem(_cmbIconVisibility, _activePage.ShowIcons.ToString());
                SelectComboItem(_cmbIconSize, _activePage.IconSize.ToString());
                SelectComboItem(_cmbLabelVisibility, _activePage.ShowLabels.ToString());
                SelectComboItem(_cmbLabelSize, _activePage.LabelSize.ToString());

                _numRows.ValueChanged += GridSize_ValueChanged;
                _numCols.ValueChanged += GridSize_ValueChanged;
                _cmbIconVisibility.SelectedIndexChanged += PageSettings_Changed;
                _cmbIconSize.SelectedIndexChanged += PageSettings_Changed;
                _cmbLabelVisibility.SelectedIndexChanged += PageSettings_Changed;
                _cmbLabelSize.SelectedIndexChanged += PageSettings_Changed;

                RenderGrid();
            }
        }

        /// <summary>
        /// Copies the four page-display combos into the active page and re-renders. An id that
        /// Enum.TryParse rejects leaves that size unchanged.
        /// </summary>
        private void PageSettings_Changed(object? sender, EventArgs e)
        {
            if (_activePage == null) return;

            if (_cmbIconVisibility.SelectedItem is ComboItem iconVis)
                _activePage.ShowIcons = iconVis.Id == "True";
            if (_cmbIconSize.SelectedItem is ComboItem iconSize && Enum.TryParse<DisplaySize>(iconSize.Id, out var iconSizeValue))
                _activePage.IconSize = iconSizeValue;
            if (_cmbLabelVisibility.SelectedItem is ComboItem labelVis)
                _activePage.ShowLabels = labelVis.Id == "True";
            if (_cmbLabelSize.SelectedItem is ComboItem labelSize && Enum.TryParse<DisplaySize>(labelSize.Id, out var labelSizeValue))
                _activePage.LabelSize = labelSizeValue;

            RenderGrid();
        }

        /// <summary>
        /// Selects the item whose Id matches, or the first item when none does, so an unknown size
        /// shows as "Small" and an unknown visibility as enabled. Each item is cast to ComboItem,
        /// so a combo holding other item types throws here.
        /// </summary>
        private void SelectComboItem(ComboBox cb, string id)
        {
            foreach (ComboItem item in cb.Items)
            {
                if (item.Id == id)
                {
                    cb.SelectedItem = item;
                    return;
                }
            }
            if (cb.Items.Count > 0) cb.SelectedIndex = 0;
        }

        /// <summary>
        /// Writes both dimensions at once, since either box can change the page's shape.
        /// </summary>
        private void GridSize_ValueChanged(object? sender, EventArgs e)
        {
            if (_activePage != null)
            {
                _activePage.Rows = (int)_numRows.Value;
                _activePage.Columns = (int)_numCols.Value;
                RenderGrid();
            }
        }

        /// <summary>
        /// Rebuilds the preview from scratch: header strips, one control per button with its span,
        /// and a placeholder in every free cell. An occupancy matrix marks covered cells, so
        /// buttons are placed in list order and the first button to claim a cell keeps it.
        /// </summary>
        private void RenderGrid()
        {
            _grid.SuspendLayout();
            while (_grid.Controls.Count > 0) _grid.Controls[0].Dispose();
            // The grid's row and column styles are cleared too, so a page with fewer rows or
            // columns leaves no stale styles behind.
            _grid.Controls.Clear();
            _grid.RowStyles.Clear();
            _grid.ColumnStyles.Clear();

            // With no page the empty-state panel is shown and the grid is left empty.
            if (_activePage == null)
            {
                _pnlEmptyState.Visible = true;
                _pnlEmptyState.BringToFront();
                _grid.ResumeLayout(true);
                return;
            }

            _pnlEmptyState.Visible = false;
            _pnlPhonePreview.Visible = true;

            _grid.RowCount = _activePage.Rows;
            _grid.ColumnCount = _activePage.Columns;
            // Equal percentage tracks, so 4 rows take 25% each.
            for (int r = 0; r < _activePage.Rows; r++) _grid.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / _activePage.Rows));
            for (int c = 0; c < _activePage.Columns; c++) _grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F / _activePage.Columns));

            // Column headers
            _pnlColHeaders.SuspendLayout();
            while (_pnlColHeaders.Controls.Count > 0) _pnlColHeaders.Controls[0].Dispose();
            _pnlColHeaders.Controls.Clear();
            _pnlColHeaders.ColumnStyles.Clear();
            _pnlColHeaders.RowCount = 1;
            _pnlColHeaders.ColumnCount = _activePage.Columns;
            for (int c = 0; c < _activePage.Columns; c++)
            {
                _pnlColHeaders.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F / _activePage.Columns));
                _pnlColHeaders.Controls.Add(new Label { Text = (c + 1).ToString(), Font = ThemeManager.NormalFont, ForeColor = ThemeManager.TextMuted, TextAlign = ContentAlignment.MiddleCenter, Dock = DockStyle.Fill, Margin = new Padding(0) }, c, 0);
            }
            _pnlColHeaders.ResumeLayout(true);

            // Row headers
            _pnlRowHeaders.SuspendLayout();
            while (_pnlRowHeaders.Controls.Count > 0) _pnlRowHeaders.Controls[0].Dispose();
            _pnlRowHeaders.Controls.Clear();
            _pnlRowHeaders.RowStyles.Clear();
            _pnlRowHeaders.ColumnCount = 1;
            _pnlRowHeaders.RowCount = _activePage.Rows;
            for (int r = 0; r < _activePage.Rows; r++)
            {
                _pnlRowHeaders.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / _activePage.Rows));
                _pnlRowHeaders.Controls.Add(new Label { Text = (r + 1).ToString(), Font = ThemeManager.NormalFont, ForeColor = ThemeManager.TextMuted, TextAlign = ContentAlignment.MiddleCenter, Dock = DockStyle.Fill, AutoSize = true, Margin = new Padding(0, 0, 5, 0) }, 0, r);
            }
            _pnlRowHeaders.ResumeLayout(true);

            // Indexed as [row, column] in zero-based model coordinates.
            var occupied = new bool[_activePage.Rows, _activePage.Columns];
            foreach (var btn in _activePage.Buttons)
            {
                // Buttons outside the page, for example after the page shrank, are logged and
                // skipped but stay in the model.
                if (btn.Row < 0 || btn.Row >= _activePage.Rows || btn.Col < 0 || btn.Col >= _activePage.Columns)
                {
                    MacroDeck.Windows.Services.AppLogger.Log("LayoutEditor", $"[Warning] Skipping rendering of button '{btn.Id}' due to out-of-bounds coordinates ({btn.Row}, {btn.Col}).", "WARN");
                    continue;
                }
                // A button whose anchor cell is already covered is skipped, so earlier buttons in
                // the list win.
                if (occupied[btn.Row, btn.Col])
                {
                    MacroDeck.Windows.Services.AppLogger.Log("LayoutEditor", $"[Warning] Skipping rendering of button '{btn.Id}' because its cell ({btn.Row}, {btn.Col}) is already occupied.", "WARN");
                    continue;
                }

                // Spans are raised to at least 1 and cut to the cells left: with 4 rows, Row 2 and
                // RowSpan 5 give min(5, 4-2) = 2, and a RowSpan of 0 gives 1.
                int rowSpan = Math.Min(Math.Max(1, btn.RowSpan), _activePage.Rows - btn.Row);
                int colSpan = Math.Min(Math.Max(1, btn.ColSpan), _activePage.Columns - btn.Col);

                // The clamped area is checked for cells already taken by earlier buttons.
                bool overlaps = false;
                for (int r = 0; r < rowSpan && !overlaps; r++)
                {
                    for (int c = 0; c < colSpan; c++)
                    {
                        if (occupied[btn.Row + r, btn.Col + c]) { overlaps = true; break; }
                    }
                }
                // On overlap the button is drawn 1×1; the span stored in the model is not changed.
                if (overlaps)
                {
                    MacroDeck.Windows.Services.AppLogger.Log("LayoutEditor", "[Warning] Spanning button '" + btn.Id + "' overlaps with an existing control. Reducing span to 1x1.", "WARN");
                    rowSpan = 1;
                    colSpan = 1;
                }

                var uiBtn = CreateGridButton(btn);
                // The selected model is outlined with a thick lime border.
                if (btn == _selectedButton)
                {
                    uiBtn.FlatAppearance.BorderSize = 3;
                    uiBtn.FlatAppearance.BorderColor = Color.Lime;
                }
                _grid.Controls.Add(uiBtn, btn.Col, btn.Row);
                _grid.SetRowSpan(uiBtn, rowSpan);
                _grid.SetColumnSpan(uiBtn, colSpan);

                // Every cell covered by the drawn span is marked, so later buttons and
                // placeholders avoid it.
                for (int r = 0; r < rowSpan; r++)
                {
                    for (int c = 0; c < colSpan; c++)
                    {
                        if (btn.Row + r < _activePage.Rows && btn.Col + c < _activePage.Columns)
                            occupied[btn.Row + r, btn.Col + c] = true;
                    }
                }
            }

            // Every cell still free gets a placeholder that can be clicked or dropped on.
            for (int r = 0; r < _activePage.Rows; r++)
            {
                for (int c = 0; c < _activePage.Columns; c++)
                {
                    if (!occupied[r, c])
                    {
                        _grid.Controls.Add(CreateEmptyGridButton(r, c), c, r);
                    }
                }
            }

            // The editor is hidden only when neither a button nor an empty slot is selected.
            if (_selectedButton == null && _selectedEmptySpace == null) EnablePropertyEditor(false);

            _grid.ResumeLayout(true);
            // The preview is raised above the empty-state panel once a page is shown.
            _pnlPhonePreview.BringToFront();
        }

        /// <summary>
        /// Large gives 12 pt, Small 7 pt and every other size, Medium included, 9 pt; each call
        /// creates a new Font.
        /// </summary>
        private Font GetFontForLabelSize(DisplaySize size)
        {
            float fontSize = size switch
            {
                DisplaySize.Large => 12F,
                DisplaySize.Small => 7F,
                _ => 9F
            };
            return new Font("Segoe UI", fontSize, FontStyle.Bold);
        }

        /// <summary>
        /// The model goes into Tag, which the click, drag, drop and rename handlers read to find
        /// the button behind the control.
        /// </summary>
        private Button CreateGridButton(MacroDeck.Windows.Models.Button btnModel)
        {
            var uiBtn = new Button
            {
                Dock = DockStyle.Fill,
                Margin = ThemeManager.ButtonMargin,
                FlatStyle = FlatStyle.Flat,
                Text = _activePage != null && _activePage.ShowLabels ? btnModel.Label : string.Empty,
                Tag = btnModel,
                Cursor = Cursors.Hand,
                Font = _activePage != null ? GetFontForLabelSize(_activePage.LabelSize) : new Font("Segoe UI", 9F, FontStyle.Bold)
            };
            uiBtn.FlatAppearance.BorderSize = 0;
            uiBtn.DoubleClick += GridButton_DoubleClick;

            // FromHtml throws on an unreadable colour string; the background then keeps its
            // default, while the text falls back to white.
            try { uiBtn.BackColor = ColorTranslator.FromHtml(btnModel.BgColor ?? "#444444"); } catch { }
            try { uiBtn.ForeColor = ColorTranslator.FromHtml(btnModel.TextColor ?? "#FFFFFF"); } catch { uiBtn.ForeColor = Color.White; }

            if (_activePage != null && _activePage.ShowIcons)
            {
                // Icons are fetched only when the page shows them; with no image the button shows
                // text only.
                var img = MacroDeck.Windows.Services.IconService.GetIconForButton(btnModel, _activePage);
                if (img != null)
                {
                    uiBtn.Image = img;
                    uiBtn.TextImageRelation = TextImageRelation.ImageAboveText;
                    uiBtn.ImageAlign = ContentAlignment.MiddleCenter;
                    uiBtn.TextAlign = ContentAlignment.MiddleCenter;
                }
            }

            uiBtn.Click += GridButton_Click;
            uiBtn.AllowDrop = true;
            uiBtn.MouseDown += GridButton_MouseDown;
            uiBtn.DragEnter += GridButton_DragEnter;
            uiBtn.DragDrop += GridButton_DragDrop;
            return uiBtn;
        }

        /// <summary>
        /// The Tag holds Point(row, column): X is the row and Y the column. Everything that reads
        /// this Tag, and _selectedEmptySpace, uses X as row and Y as column.
        /// </summary>
        private Button CreateEmptyGridButton(int r, int c)
        {
            var uiBtn = new Button
            {
                Dock = DockStyle.Fill,
                Margin = ThemeManager.ButtonMargin,
                FlatStyle = FlatStyle.Flat,
                Text = LocalizationManager.GetString("Lay_EmptySlot"),
                Tag = new Point(r, c),
                BackColor = ThemeManager.Surface,
                ForeColor = ThemeManager.TextMuted,
                Cursor = Cursors.Hand,
                Font = new Font("Segoe UI", 8F, FontStyle.Italic)
            };
            uiBtn.FlatAppearance.BorderSize = 0;
            uiBtn.Click += GridButton_Click;
            // The dashed outline is drawn on every paint, one pixel inside the edge so it stays
            // visible.
            uiBtn.Paint += (s, e) => {
                using var pen = new Pen(ThemeManager.TextMuted, 1F) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash };
                e.Graphics.DrawRectangle(pen, new Rectangle(0, 0, uiBtn.Width - 1, uiBtn.Height - 1));
            };
            // Empty slots accept drops but have no MouseDown handler, so a drag can only start
            // from a real button.
            uiBtn.AllowDrop = true;
            uiBtn.DragEnter += GridButton_DragEnter;
            uiBtn.DragDrop += GridButton_DragDrop;
            return uiBtn;
        }

        private void GridButton_MouseDown(object? sender, MouseEventArgs e)
        {
            // A left press starts a move-drag carrying the model itself, which DragEnter and
            // DragDrop look for by type.
            if (e.Button == MouseButtons.Left && sender is Button uiBtn && uiBtn.Tag is MacroDeck.Windows.Models.Button btnModel)
            {
                uiBtn.DoDragDrop(btnModel, DragDropEffects.Move);
            }
        }

        private void GridButton_DragEnter(object? sender, DragEventArgs e)
        {
            // Only payloads holding a Button model are accepted; anything else shows the no-drop
            // cursor.
            if (e.Data != null && e.Data.GetDataPresent(typeof(MacroDeck.Windows.Models.Button)))
            {
                e.Effect = DragDropEffects.Move;
                return;
            }
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Moves a dragged button onto another button by swapping their positions, or onto an empty
        /// cell by moving it there, and then selects it.
        /// </summary>
        private void GridButton_DragDrop(object? sender, DragEventArgs e)
        {
            if (e.Data == null || !e.Data.GetDataPresent(typeof(MacroDeck.Windows.Models.Button))) return;
            if (e.Data.GetData(typeof(MacroDeck.Windows.Models.Button)) is not MacroDeck.Windows.Models.Button dragged) return;

            // Pending editor values are written into the selected button first, so they are not
            // lost when its position changes below.
            AutoApplyChanges();

            var target = sender as Button;
            if (target?.Tag is MacroDeck.Windows.Models.Button targetModel)
            {
                // A swap exchanges anchor cells only: dragging a button at (0,0) onto one at (1,2)
                // leaves it at (1,2) and the other at (0,0), with both spans unchanged.
                if (targetModel != dragged)
                {
                    int oldRow = dragged.Row;
                    int oldCol = dragged.Col;
                    dragged.Row = targetModel.Row;
                    dragged.Col = targetModel.Col;
                    targetModel.Row = oldRow;
                    targetModel.Col = oldCol;
                }
            }
            else if (target?.Tag is Point cell && cell.X >= 0 && cell.Y >= 0)
            {
                // X is the row and Y the column, matching CreateEmptyGridButton's Tag.
                dragged.Row = cell.X;
                dragged.Col = cell.Y;
            }

            // Rendered and then bound, so the row and column boxes show the dragged button's new
            // position.
            RenderGrid();
            _selectedButton = dragged;
            _selectedEmptySpace = null;
            BindButtonProperties(dragged);
        }

        /// <summary>
        /// Opens an inline text box over the button for renaming. Enter commits, Escape discards,
        /// and losing focus commits.
        /// </summary>
        private void GridButton_DoubleClick(object? sender, EventArgs e)
        {
            if (sender is not Button uiBtn || uiBtn.Tag is not MacroDeck.Windows.Models.Button btnModel) return;

            var txtRename = new TextBox
            {
                Text = btnModel.Label,
                Font = uiBtn.Font,
                Location = new Point(5, (uiBtn.Height - 20) / 2),
                Width = uiBtn.Width - 10,
                ForeColor = ThemeManager.Text,
                BorderStyle = BorderStyle.FixedSingle
            }.SetThemeRole(ThemeRole.SurfaceHighlight);
            uiBtn.Controls.Add(txtRename);
            txtRename.Focus();
            txtRename.SelectAll();

            // The Contains check makes the commit run at most once: after Enter or Escape removes
            // the box, its later LostFocus finds it gone and does nothing.
            void CommitRename()
            {
                if (!uiBtn.Controls.Contains(txtRename)) return;
                btnModel.Label = txtRename.Text;
                uiBtn.Text = txtRename.Text;
                uiBtn.Controls.Remove(txtRename);
                // The property box is kept in step with the new label. That write is not flagged,
                // so its TextChanged handler marks the label overridden and applies it.
                if (_selectedButton == btnModel) _txtBtnLabel.Text = btnModel.Label;
                AutoApplyChanges();
            }

            txtRename.KeyDown += (s, ev) => {
                if (ev.KeyCode == Keys.Enter)
                {
                    // Suppressing the key press stops the text box from handling Enter itself.
                    ev.SuppressKeyPress = true;
                    CommitRename();
                }
                else if (ev.KeyCode == Keys.Escape)
                {
                    uiBtn.Controls.Remove(txtRename);
                }
            };
            txtRename.LostFocus += (s, ev) => CommitRename();
        }

        /// <summary>
        /// Clicking any cell first validates the current button; if it fails, the click is refused
        /// and the first error is focused. A real button is then bound, and an empty cell switches
        /// the editor to add mode.
        /// </summary>
        private void GridButton_Click(object? sender, EventArgs e)
        {
            if (_selectedButton != null && !ValidateCurrentButton(true)) return;
            if (sender is not Button uiBtn) return;

            if (uiBtn.Tag is MacroDeck.Windows.Models.Button btnModel)
            {
                BindButtonProperties(btnModel);
                return;
            }

            // An empty cell clears the button selection and shows only the add button;
            // re-rendering removes the old selection border.
            if (uiBtn.Tag is Point cell && _activePage != null)
            {
                _selectedButton = null;
                _selectedEmptySpace = cell;
                EnablePropertyEditor(true, true);
                RenderGrid();
                _cmbActionType.Focus();
            }
        }

        /// <summary>
        /// Copies a model into the editor while _isBindingProperties is set, so the control writes
        /// neither apply changes nor mark overrides. All override flags are reset, and the shortcut
        /// combos are filled directly rather than through PopulateSubcategories and
        /// PopulateShortcuts, because those can auto-apply a sole shortcut. The match compares the
        /// button's command type and first payload value against the shortcut index.
        /// </summary>
        private void BindButtonProperties(MacroDeck.Windows.Models.Button btnModel)
        {
            _isBindingProperties = true;
            _selectedButton = btnModel;
            _isLabelOverridden = false;
            _lastAutoLabel = "";
            _isBgColorOverridden = false;
            _isIconOverridden = false;
            _isActionTypeOverridden = false;
            _isPayloadOverridden = false;
            _selectedEmptySpace = null;

            // Restore the shortcut selection matching this button's action
            _isUpdatingShortcutUi = true;
            // Index -1 leaves the category combo empty until a match is found or the "None"
            // fallback below applies.
            _cmbCategory.SelectedIndex = -1;
            _cmbSubcategory.Items.Clear();
            _cmbShortcut.Items.Clear();
            _cmbSubcategory.Enabled = false;
            _cmbShortcut.Enabled = false;

            if (btnModel.Action != null && btnModel.Action.Payload != null && btnModel.Action.Payload.Count > 0)
            {
                // Only the first payload value is used for matching; payloads built in this view
                // hold a single entry.
                string? firstVal = btnModel.Action.Payload.Values.FirstOrDefault();
                if (firstVal != null)
                {
                    BuildShortcutIndex();
                    string actionCommandType = btnModel.Action.CommandType;
                    // The first shortcut in index order with the same command type whose payload
                    // values contain that value wins. A launch-app button with path P matches the
                    // first launch-app shortcut whose payload holds P.
                    var scMatch = _shortcutIndex.FirstOrDefault(x => x.CommandType == actionCommandType && x.Payload.Values.Contains(firstVal));
                    if (scMatch != null)
                    {
                        // If the category is not in the combo, FirstOrDefault gives null and
                        // nothing is selected.
                        _cmbCategory.SelectedItem = _cmbCategory.Items.Cast<ComboItem>().FirstOrDefault(i => i.Id == scMatch.Category);

                        _cmbSubcategory.Items.Add(new ComboItem { Id = "None", Text = LocalizationManager.GetString("Lay_None") ?? "None" });
                        if (_cachedSubcategories.ContainsKey(scMatch.Category))
                        {
                            foreach (var sub in _cachedSubcategories[scMatch.Category])
                            {
                                _cmbSubcategory.Items.Add(new ComboItem { Id = sub, Text = MacroDeck.Windows.Services.Library.CategoryResolver.GetSubcategoryDisplayName(scMatch.Category, sub) });
                            }
                        }
                        _cmbSubcategory.SelectedItem = _cmbSubcategory.Items.Cast<ComboItem>().FirstOrDefault(i => i.Id == scMatch.Subcategory);
                        _cmbSubcategory.Enabled = true;

                        _cmbShortcut.Items.Add(new ShortcutComboItem { Id = "None", Text = LocalizationManager.GetString("Lay_None") ?? "None" });
                        string cacheKey = scMatch.Category + "_" + scMatch.Subcategory;
                        if (_cachedShortcuts.ContainsKey(cacheKey))
                        {
                            foreach (var sc in _cachedShortcuts[cacheKey])
                            {
                                _cmbShortcut.Items.Add(new ShortcutComboItem { Id = sc.Id, Text = sc.Label });
                            }
                        }
                        foreach (var obj in _cmbShortcut.Items)
                        {
                            if (obj is ShortcutComboItem scItem && scItem.Id == scMatch.Id)
                            {
                                _cmbShortcut.SelectedItem = scItem;
                                // _lastAutoLabel is set only when the button still carries the
                                // shortcut's label unchanged.
                                if (btnModel.Label == scMatch.Label) _lastAutoLabel = scMatch.Label;
                                break;
                            }
                        }
                        _cmbShortcut.Enabled = true;
                    }
                }
            }

            // Without a match the category shows "None", and the subcategory and shortcut combos
            // stay empty and disabled.
            if (_cmbCategory.SelectedIndex == -1 && _cmbCategory.Items.Count > 0) _cmbCategory.SelectedIndex = 0;
            _isUpdatingShortcutUi = false;

            string cmdType = btnModel.Action?.CommandType ?? "NONE";
            // Keyboard macros show a macro-name caption; any other type uses the plain name
            // caption.
            if (cmdType == "KEYBOARD_MACRO") _lblBtnName.Text = LocalizationManager.GetString("Mac_MacroName") ?? "Macro Name";
            else _lblBtnName.Text = LocalizationManager.GetString("Gen_Name");

            _txtBtnName.Text = _selectedButton.Name ?? "";
            _txtBtnLabel.Text = _selectedButton.Label ?? "";
            // Missing colours show the defaults "#444444" and "#FFFFFF", the same values
            // CreateGridButton draws with.
            _txtBtnColor.Text = _selectedButton.BgColor ?? "#444444";
            _txtBtnTextColor.Text = _selectedButton.TextColor ?? "#FFFFFF";

            // Any command type not listed here, missing actions included, shows as index 0.
            if (cmdType == "LAUNCH_APP") _cmbActionType.SelectedIndex = 1;
            else if (cmdType == "KEYBOARD_MACRO") _cmbActionType.SelectedIndex = 2;
            else if (cmdType == "SYSTEM_ACTION") _cmbActionType.SelectedIndex = 3;
            else if (cmdType == "WINDOW_ACTION") _cmbActionType.SelectedIndex = 4;
            else if (cmdType == "MEDIA_ACTION") _cmbActionType.SelectedIndex = 5;
            else if (cmdType == "BROWSER_ACTION") _cmbActionType.SelectedIndex = 6;
            else _cmbActionType.SelectedIndex = 0;

            // The payload key per type is "path" for launch app, "keys" for keyboard, "url" for
            // browser, and "command" for every other type, the same mapping AutoApplyChanges uses
            // when it writes the action.
            string payloadKey = (cmdType == "LAUNCH_APP") ? "path" : (cmdType == "KEYBOARD_MACRO") ? "keys" : (cmdType == "BROWSER_ACTION") ? "url" : "command";
            // A payload without that key shows an empty box.
            _txtBtnPath.Text = btnModel.Action?.Payload?.ContainsKey(payloadKey) == true ? btnModel.Action.Payload[payloadKey] : "";

            // Zero-based model values become one-based: model Row 0 shows as 1. The model row and
            // column must be 0..18, since the boxes allow only 1..19.
            _numBtnRow.Value = btnModel.Row + 1;
            _numBtnCol.Value = btnModel.Col + 1;
            // Spans below 1 show as 1; the boxes allow at most 100.
            _numBtnRowSpan.Value = Math.Max(1, btnModel.RowSpan);
            _numBtnColSpan.Value = Math.Max(1, btnModel.ColSpan);

            // The icon goes into the pending field. UpdateIconPreview calls AutoApplyChanges,
            // which returns at once because the binding flag is still set.
            _tempIconRef = btnModel.IconRef;
            UpdateIconPreview();

            // The editor is shown before the flag is cleared; the render afterwards moves the
            // selection border to this button.
            EnablePropertyEditor(true);
            _isBindingProperties = false;
            RenderGrid();

            // A button without an action gets focus on the action-type combo.
            if (cmdType == "NONE") _cmbActionType.Focus();
        }

        /// <summary>
        /// Passing false resets the editor controls, clears both selections and hides the panel.
        /// Passing true shows it, with the property table for a button or only the add button for
        /// an empty slot. The resets raise the controls' change handlers.
        /// </summary>
        private void EnablePropertyEditor(bool enable, bool isNewSpace = false)
        {
            _pnlPropertyBlock.Visible = enable;
            if (!enable)
            {
                _cmbCategory.SelectedIndex = -1;
                _cmbSubcategory.SelectedIndex = -1;
                _cmbShortcut.SelectedIndex = -1;
                _txtBtnPath.Text = "";
                _numBtnRow.Value = 1;
                _numBtnCol.Value = 1;
                _numBtnRowSpan.Value = 1;
                _numBtnColSpan.Value = 1;
                _picIconPreview.Image = null;
                _tempIconRef = null;
                _selectedButton = null;
                _selectedEmptySpace = null;
                // Reset once nothing is selected, so the combo's handler writes into no button.
                _cmbActionType.SelectedIndex = 0;
            }
            if (enable)
            {
                _lblTitle.Visible = true;
                if (isNewSpace)
                {
                    _tlpProperties.Visible = false;
                    _btnAddButton.Visible = true;
                }
                else
                {
                    _tlpProperties.Visible = true;
                    _btnAddButton.Visible = false;
                }
            }
            _lblEmptyProperties.Visible = !enable;
        }

        /// <summary>
        /// The repository, deployer and TCP manager are stored before the controls are built,
        /// because LoadProfilesList queries both the repository and the active sessions.
        /// </summary>
        public LayoutEditorView(ProfileRepository repo, MacroDeck.Windows.Services.LayoutDeployer deployer, TcpServerManager tcp)
        {
            _repo = repo;
            _deployer = deployer;
            _tcp = tcp;

            this.Dock = DockStyle.Fill;
            this.SetThemeRole(ThemeRole.Background); this.ForeColor = ThemeManager.Text;

            InitializeComponents();
            // Selecting a profile here raises the combo's handler, which loads that profile's
            // pages.
            LoadProfilesList();
            
            // A resize of the view refits the phone preview; the centre body has its own Resize
            // handler as well.
            this.SizeChanged += (s, e) => UpdatePhonePreviewBounds();
        }

        /// <summary>
        /// Lays out three columns, 310 px on the left, the remainder in the centre and 350 px on
        /// the right. The centre is built before the right panel and before the constructor loads
        /// profiles, because LoadPagesUI and RenderGrid use the page-name box, grid, headers and
        /// empty-state panel it creates.
        /// </summary>
        private void InitializeComponents()
        {
            var tlpMaster = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1, Margin = new Padding(0), Padding = new Padding(0) }.SetThemeRole(ThemeRole.Background);
            tlpMaster.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 310F));
            tlpMaster.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpMaster.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 350F));
            this.Controls.Add(tlpMaster);

            var pnlLeft = new Panel { Dock = DockStyle.Fill, Margin = new Padding(0, 0, 5, 0) };
            var pnlCenter = new Panel { Dock = DockStyle.Fill, Margin = new Padding(0) };
            var pnlRight = new Panel { Dock = DockStyle.Fill, Margin = new Padding(5, 0, 0, 0) };

            tlpMaster.Controls.Add(pnlLeft, 0, 0);
            tlpMaster.Controls.Add(pnlCenter, 1, 0);
            tlpMaster.Controls.Add(pnlRight, 2, 0);

            BuildLeftPanel(pnlLeft);
            BuildCenterPanel(pnlCenter);
            BuildRightPanel(pnlRight);
        }

        /// <summary>
        /// Builds the left column inside a scrolling panel: profile combo, page list, page buttons,
        /// grid size, icon and label display combos, orientation and save.
        /// </summary>
        private void BuildLeftPanel(Control parent)
        {
            var pnlLeftScroll = new Panel { Dock = DockStyle.Fill, AutoScroll = true }.SetThemeRole(ThemeRole.Surface);
            parent.Controls.Add(pnlLeftScroll);

            // The auto-sized table docked at the top grows with its content, so the outer panel
            // scrolls when the column is taller than the window.
            var tlpLeft = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, ColumnCount = 1, Padding = new Padding(15), Margin = new Padding(0) };
            tlpLeft.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            pnlLeftScroll.Controls.Add(tlpLeft);
            
            int tlpRow = 0;

            tlpLeft.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_PROFILE_CAPS"), Font = ThemeManager.HeaderFont, AutoSize = true, Margin = new Padding(0, 0, 0, 5) }, 0, tlpRow++);
            _cmbProfiles = new ComboBox { Anchor = AnchorStyles.Left | AnchorStyles.Right, DropDownStyle = ComboBoxStyle.DropDownList, ForeColor = ThemeManager.Text, Font = ThemeManager.NormalFont, Margin = new Padding(0, 0, 0, 20) }.SetThemeRole(ThemeRole.SurfaceHighlight);
            UIFactory.DisableScroll(_cmbProfiles);
            // Attached at creation, so the later LoadProfilesList call in the constructor loads
            // pages through it.
            _cmbProfiles.SelectedIndexChanged += CmbProfiles_SelectedIndexChanged;
            tlpLeft.Controls.Add(_cmbProfiles, 0, tlpRow++);

            tlpLeft.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_PAGES_CAPS"), Font = ThemeManager.HeaderFont, AutoSize = true, Margin = new Padding(0, 0, 0, 5) }, 0, tlpRow++);
            _pnlPages = new FlowLayoutPanel { Anchor = AnchorStyles.Left | AnchorStyles.Right, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, FlowDirection = FlowDirection.TopDown, WrapContents = false, Margin = new Padding(0, 0, 0, 5) };
            tlpLeft.Controls.Add(_pnlPages, 0, tlpRow++);
            
            // Page Management Grid
            var pageMgmtGrid = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, ColumnCount = 2, RowCount = 3, Margin = new Padding(0, 0, 0, 20) };
            pageMgmtGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            pageMgmtGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            var btnUp = CreateThemeBtn(LocalizationManager.GetString("Pages_Up") ?? "Move Page Up", 0, BtnUpPage_Click); btnUp.Dock = DockStyle.Fill; btnUp.Margin = new Padding(0, 0, 5, 5);
            var btnDn = CreateThemeBtn(LocalizationManager.GetString("Pages_Down") ?? "Move Page Down", 0, BtnDownPage_Click); btnDn.Dock = DockStyle.Fill; btnDn.Margin = new Padding(5, 0, 0, 5);
            var btnAdd = CreateThemeBtn(LocalizationManager.GetString("Lay_AddPage"), 0, BtnAddPage_Click); btnAdd.Dock = DockStyle.Fill; btnAdd.Margin = new Padding(0, 0, 5, 5);
            var btnDel = CreateThemeBtn(LocalizationManager.GetString("Lay_RemovePage"), 0, BtnDelPage_Click); btnDel.Dock = DockStyle.Fill; btnDel.Margin = new Padding(5, 0, 0, 5);
            var btnReset = CreateThemeBtn(LocalizationManager.GetString("Lay_ResetPages"), 0, BtnResetPages_Click); btnReset.Dock = DockStyle.Fill; btnReset.Margin = new Padding(0, 0, 0, 0);
            pageMgmtGrid.Controls.Add(btnUp, 0, 0); pageMgmtGrid.Controls.Add(btnDn, 1, 0);
            pageMgmtGrid.Controls.Add(btnAdd, 0, 1); pageMgmtGrid.Controls.Add(btnDel, 1, 1);
            pageMgmtGrid.Controls.Add(btnReset, 0, 2); pageMgmtGrid.SetColumnSpan(btnReset, 2);
            tlpLeft.Controls.Add(pageMgmtGrid, 0, tlpRow++);

            tlpLeft.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_GRID_CAPS"), Font = ThemeManager.HeaderFont, AutoSize = true, Margin = new Padding(0, 0, 0, 5) }, 0, tlpRow++);
            var gridPnl = new TableLayoutPanel { Anchor = AnchorStyles.Left | AnchorStyles.Right, Height = 40, ColumnCount = 4, RowCount = 1, Margin = new Padding(0, 0, 0, 15) };
            gridPnl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize)); gridPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            gridPnl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize)); gridPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            gridPnl.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_Rows"), AutoSize = true, Anchor = AnchorStyles.Top | AnchorStyles.Left, Margin = new Padding(0, 5, 5, 0) }, 0, 0);
            // Rows and columns are limited to 1..12 here, unlike the button position boxes, which
            // allow up to 19.
            _numRows = new NumericUpDown { Anchor = AnchorStyles.Left | AnchorStyles.Right, Minimum = 1, Maximum = 12, BorderStyle = BorderStyle.FixedSingle, ForeColor = ThemeManager.Text, Margin = new Padding(0, 0, 10, 0) }.SetThemeRole(ThemeRole.SurfaceHighlight); UIFactory.DisableScroll(_numRows);
            _numRows.ValueChanged += GridSize_ValueChanged;
            gridPnl.Controls.Add(_numRows, 1, 0);
            gridPnl.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_Cols"), AutoSize = true, Anchor = AnchorStyles.Top | AnchorStyles.Left, Margin = new Padding(0, 5, 5, 0) }, 2, 0);
            _numCols = new NumericUpDown { Anchor = AnchorStyles.Left | AnchorStyles.Right, Minimum = 1, Maximum = 12, BorderStyle = BorderStyle.FixedSingle, ForeColor = ThemeManager.Text, Margin = new Padding(0, 0, 0, 0) }.SetThemeRole(ThemeRole.SurfaceHighlight); UIFactory.DisableScroll(_numCols);
            _numCols.ValueChanged += GridSize_ValueChanged;
            gridPnl.Controls.Add(_numCols, 3, 0);
            tlpLeft.Controls.Add(gridPnl, 0, tlpRow++);

            // Page Icons
            tlpLeft.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_PageIcons") ?? "Icons", Font = ThemeManager.HeaderFont, AutoSize = true, Margin = new Padding(0, 0, 0, 5) }, 0, tlpRow++);
            var iconPnl = new TableLayoutPanel { Anchor = AnchorStyles.Left | AnchorStyles.Right, Height = 60, ColumnCount = 2, RowCount = 2, Margin = new Padding(0, 0, 0, 15) };
            iconPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            iconPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            iconPnl.Controls.Add(new Label { Text = "Visibility", AutoSize = true, Margin = new Padding(0, 5, 0, 5) }, 0, 0);
            iconPnl.Controls.Add(new Label { Text = "Size", AutoSize = true, Margin = new Padding(0, 5, 0, 5) }, 1, 0);
            _cmbIconVisibility = new ComboBox { Anchor = AnchorStyles.Left | AnchorStyles.Right, DropDownStyle = ComboBoxStyle.DropDownList, ForeColor = ThemeManager.Text, Font = ThemeManager.NormalFont, Margin = new Padding(0, 0, 5, 0) }.SetThemeRole(ThemeRole.SurfaceHighlight);
            _cmbIconSize = new ComboBox { Anchor = AnchorStyles.Left | AnchorStyles.Right, DropDownStyle = ComboBoxStyle.DropDownList, ForeColor = ThemeManager.Text, Font = ThemeManager.NormalFont, Margin = new Padding(5, 0, 0, 0) }.SetThemeRole(ThemeRole.SurfaceHighlight);
            // "True" and "False" match bool.ToString, and the size ids match DisplaySize names for
            // Enum.TryParse.
            _cmbIconVisibility.Items.Add(new ComboItem { Id = "True", Text = LocalizationManager.GetString("Lay_VisibilityEnabled") ?? "Enabled" });
            _cmbIconVisibility.Items.Add(new ComboItem { Id = "False", Text = LocalizationManager.GetString("Lay_VisibilityDisabled") ?? "Disabled" });
            _cmbIconSize.Items.Add(new ComboItem { Id = "Small", Text = LocalizationManager.GetString("Lay_SizeSmall") ?? "Small" });
            _cmbIconSize.Items.Add(new ComboItem { Id = "Medium", Text = LocalizationManager.GetString("Lay_SizeMedium") ?? "Medium" });
            _cmbIconSize.Items.Add(new ComboItem { Id = "Large", Text = LocalizationManager.GetString("Lay_SizeLarge") ?? "Large" });
            iconPnl.Controls.Add(_cmbIconVisibility, 0, 1);
            iconPnl.Controls.Add(_cmbIconSize, 1, 1);
            tlpLeft.Controls.Add(iconPnl, 0, tlpRow++);
            
            // Page Labels
            tlpLeft.Controls.Add(new Label { Text = LocalizationManager.GetString("Lay_PageLabels") ?? "Labels", Font = ThemeManager.HeaderFont, AutoSize = true, Margin = new Padding(0, 0, 0, 5) }, 0, tlpRow++);
            var labelPnl = new TableLayoutPanel { Anchor = AnchorStyles.Left | AnchorStyles.Right, Height = 60, ColumnCount = 2, RowCount = 2, Margin = new Padding(0, 0, 0, 15) };
            labelPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            labelPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            labelPnl.Controls.Add(new Label { Text = "Visibility", AutoSize = true, Margin = new Padding(0, 5, 0, 5) }, 0, 0);
            labelPnl.Controls.Add(new Label { Text = "Size", AutoSize = true, Margin = new Padding(0, 5, 0, 5) }, 1, 0);
            _cmbLabelVisibility = new ComboBox { Anchor = AnchorStyles.Left | AnchorStyles.Right, DropDownStyle = ComboBoxStyle.DropDownList, ForeColor = ThemeManager.Text, Font = ThemeManager.NormalFont, Margin = new Padding(0, 0, 5, 0) }.SetThemeRole(ThemeRole.SurfaceHighlight);
            _cmbLabelSize = new ComboBox { Anchor = AnchorStyles.Left | AnchorStyles.Right, DropDownStyle = ComboBoxStyle.DropDownList, ForeColor = ThemeManager.Text, Font = ThemeManager.NormalFont, Margin = new Padding(5, 0, 0, 0) }.SetThemeRole(ThemeRole.SurfaceHighlight);
            _cmbLabelVisibility.Items.Add(new ComboItem { Id = "True", Text = LocalizationManager.GetString("Lay_VisibilityEnabled") ?? "Enabled" });
            _cmbLabelVisibility.Items.Add(new ComboItem { Id = "False", Text = LocalizationManager.GetString("Lay_VisibilityDisabled") ?? "Disabled" });
            _cmbLabelSize.Items.Add(new ComboItem { Id = "Small", Text = LocalizationManager.GetString("Lay_SizeSmall") ?? "Small" });
            _cmbLabelSize.Items.Add(new ComboItem { Id = "Medium", Text = LocalizationManager.GetString("Lay_SizeMedium") ?? "Medium" });
            _cmbLabelSize.Items.Add(new ComboItem { Id = "Large", Text = LocalizationManager.GetString("Lay_SizeLarge") ?? "Large" });
            labelPnl.Controls.Add(_cmbLabelVisibility, 0, 1);
            labelPnl.Controls.Add(_cmbLabelSize, 1, 1);
            tlpLeft.Controls.Add(labelPnl, 0, tlpRow++);
            
            // Attached after the items are added; adding items does not change the selection, so
            // nothing fires yet.
            _cmbIconVisibility.SelectedIndexChanged += PageSettings_Changed;
            _cmbIconSize.SelectedIndexChanged += PageSettings_Changed;
            _cmbLabelVisibility.SelectedIndexChanged += PageSettings_Changed;
            _cmbLabelSize.SelectedIndexChanged += PageSettings_Changed;

            // Starts with the landscape caption, matching _isPortrait false.
            _btnOrientation = CreateThemeBtn(LocalizationManager.GetString("Lay_OrientationLandscape"), 0, BtnOrientation_Click); _btnOrientation.Anchor = AnchorStyles.Left | AnchorStyles.Right; _btnOrientation.Margin = new Padding(0, 0, 0, 10);
            tlpLeft.Controls.Add(_btnOrientation, 0, tlpRow++);

            _btnSave = CreateThemeBtn(LocalizationManager.GetString("Lay_SaveProfile"), 0, BtnSave_Click); _btnSave.Anchor = AnchorStyles.Left | AnchorStyles.Right; _btnSave.SetThemeRole(ThemeRole.SurfaceHighlight); _btnSave.Margin = new Padding(0, 0, 0, 20);
            tlpLeft.Controls.Add(_btnSave, 0, tlpRow++);
        }

        
        private Panel _pnlCenterBody = null!;
        /// <summary>
        /// The black frame standing for the device screen; it has no Dock and is sized by
        /// UpdatePhonePreviewBounds, with the grid filling it.
        /// </summary>
        private Panel _pnlPhonePreview = null!;
        /// <summary>
        /// The number strips are placed outside the preview by UpdatePhonePreviewBounds and
        /// refilled by RenderGrid.
        /// </summary>
        private TableLayoutPanel _pnlColHeaders = null!;
        private TableLayoutPanel _pnlRowHeaders = null!;
        
        private ComboBox _cmbCategory = null!;
        private ComboBox _cmbSubcategory = null!;
        private ComboBox _cmbShortcut = null!;
        private TextBox _txtBtnName = null!;
        private TextBox _txtBtnLabel = null!;
        private TextBox _txtBtnColor = null!;
        private TextBox _txtBtnTextColor = null!;
        private ComboBox _cmbActionType = null!;
        private TextBox _txtBtnPath = null!;
        private NumericUpDown _numBtnRow = null!;
        private NumericUpDown _numBtnCol = null!;
        private NumericUpDown _numBtnRowSpan = null!;
        private NumericUpDown _numBtnColSpan = null!;
        private RoundedButton _btnBrowseIcon = null!;
        private RoundedButton _btnSysIcon = null!;
        private RoundedButton _btnAutoExtractIcon = null!;
        private RoundedButton _btnRemoveIcon = null!;
        private PictureBox _picIconPreview = null!;
        private RoundedButton _btnApplyButton = null!;
        private RoundedButton _btnDeleteButton = null!;
        private RoundedButton _btnAddButton = null!;
        private RoundedButton _btnBrowseLibrary = null!;
        private Panel _pnlPropertyBlock = null!;
        private Label _lblEmptyProperties = null!;

        private TableLayoutPanel _grid = null!;
        /// <summary>
        /// Shown by RenderGrid when no page is active; it offers a create-page button.
        /// </summary>
        private TableLayoutPanel _pnlEmptyState = null!;
        /// <summary>
        /// Set by the profile combo and LoadProfile; every page action works on it.
        /// </summary>
        private MacroDeck.Windows.Models.Profile? _activeProfile;
        private MacroDeck.Windows.Models.Page? _activePage;
        /// <summary>
        /// The button the editor writes into; null while an empty slot or nothing is selected.
        /// </summary>
        private MacroDeck.Windows.Models.Button? _selectedButton;
        /// <summary>
        /// Set only while an empty cell is selected, as Point(row, column); the click handlers
        /// clear it whenever a button is selected.
        /// </summary>
        private Point? _selectedEmptySpace = null;
        /// <summary>
        /// The icon waiting to be written into the selected button: a ref from a shortcut or
        /// picker, or a PNG data URI from EncodeAndSetIcon. AutoApplyChanges and the apply button
        /// store it, with null stored as an empty string.
        /// </summary>
        private string? _tempIconRef = null;
        /// <summary>
        /// Sets the preview's aspect ratio, the defaults for new pages and the layout used by a
        /// reset.
        /// </summary>
        private bool _isPortrait = false;
        /// <summary>
        /// While true, AutoApplyChanges returns at once and the text and icon handlers do not mark
        /// overrides.
        /// </summary>
        private bool _isBindingProperties = false;

        private TextBox _txtPageName = null!;
        private TableLayoutPanel _tlpProperties = null!;
        private RoundedButton _btnToggleAdvanced = null!;

        // Override tracking
        private bool _isBgColorOverridden = false;
        private bool _isIconOverridden = false;
        private bool _isActionTypeOverridden = false;
        private bool _isPayloadOverridden = false;

        private Label _lblPayloadError = null!;
        private Label _lblColorError = null!;
        private Label _lblGridError = null!;
        private Label _lblBtnLabelHeader = null!;
        private Label _lblBtnBgColorHeader = null!;
        private Label _lblBtnIconHeader = null!;
        private Label _lblBtnActionHeader = null!;
        private Label _lblBtnPathHeader = null!;
        private Label _lblTitle = null!;
        private Label _lblBtnName = null!;

        /// <summary>
        /// Builds the page header, with the page name and virtual-deck button, over a body that
        /// holds the preview, the two header strips and the empty-state panel. The preview and
        /// strips have no Dock, so only UpdatePhonePreviewBounds positions them.
        /// </summary>
        private void BuildCenterPanel(Control parent)
        {
            var tlpHeader = new TableLayoutPanel { Dock = DockStyle.Top, Height = 75, Padding = new Padding(15, 10, 15, 10), ColumnCount = 2, RowCount = 2 };
            tlpHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpHeader.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlpHeader.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tlpHeader.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            
            var lblPageName = new Label { Text = LocalizationManager.GetString("Lay_PageName"), AutoSize = true, Font = ThemeManager.SmallFont, ForeColor = ThemeManager.TextMuted, Margin = new Padding(0, 0, 0, 5) };
            tlpHeader.Controls.Add(lblPageName, 0, 0);

            _txtPageName = new TextBox { Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, Font = ThemeManager.HeaderFont, ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.FixedSingle }.SetThemeRole(ThemeRole.SurfaceHighlight);
            // The page name is committed when the box loses focus or on Enter.
            _txtPageName.Leave += (s, e) => ApplyPageName();
            // Marking the key handled and suppressed keeps Enter from reaching the text box after
            // the commit.
            _txtPageName.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { ApplyPageName(); e.Handled = true; e.SuppressKeyPress = true; } };
            tlpHeader.Controls.Add(_txtPageName, 0, 1);

            var btnVirtualDeck = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Lay_TestVirtualDeck"));
            btnVirtualDeck.Width = 140; btnVirtualDeck.Dock = DockStyle.Fill; btnVirtualDeck.Margin = new Padding(10, 0, 0, 0);
            btnVirtualDeck.Click += BtnVirtualDeck_Click;
            _toolTip.SetToolTip(btnVirtualDeck, LocalizationManager.GetString("Lay_TestInSim"));
            tlpHeader.Controls.Add(btnVirtualDeck, 1, 1);
            tlpHeader.SetRowSpan(btnVirtualDeck, 2);
            parent.Controls.Add(tlpHeader);

            _pnlCenterBody = new Panel { Dock = DockStyle.Fill, BackColor = ThemeManager.Background };
            _pnlCenterBody.Resize += (s, e) => UpdatePhonePreviewBounds();
            parent.Controls.Add(_pnlCenterBody);

            _pnlPhonePreview = new Panel { BackColor = System.Drawing.Color.Black, Padding = new Padding(10) };
            _pnlCenterBody.Controls.Add(_pnlPhonePreview);

            _grid = new TableLayoutPanel { Dock = DockStyle.Fill, CellBorderStyle = TableLayoutPanelCellBorderStyle.Single, BackColor = ThemeManager.SurfaceHighlight };
            _pnlPhonePreview.Controls.Add(_grid);

            _pnlColHeaders = new TableLayoutPanel { BackColor = System.Drawing.Color.Transparent, Margin = new Padding(0) };
            _pnlCenterBody.Controls.Add(_pnlColHeaders);

            _pnlRowHeaders = new TableLayoutPanel { BackColor = System.Drawing.Color.Transparent, Margin = new Padding(0) };
            _pnlCenterBody.Controls.Add(_pnlRowHeaders);

            // The container is anchored None in the single cell, which keeps it centred in the
            // body.
            _pnlEmptyState = new TableLayoutPanel { Dock = DockStyle.Fill, Visible = false, ColumnCount = 1, RowCount = 1 }.SetThemeRole(ThemeRole.Background);
            var emptyStateContainer = new Panel { Width = 300, Height = 100, Anchor = AnchorStyles.None };
            var lblCreatePage = new Label { Text = LocalizationManager.GetString("Lay_CreatePage"), Font = new Font("Segoe UI", 16F), ForeColor = ThemeManager.TextMuted, AutoSize = false, TextAlign = ContentAlignment.MiddleCenter, Dock = DockStyle.Top, Height = 40 };
            emptyStateContainer.Controls.Add(lblCreatePage);
            var btnCreatePage = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Lay_CreatePage") ?? "Create New Page", null, null, SystemAction.Add);
            btnCreatePage.AutoSize = true;
            btnCreatePage.MinimumSize = new Size(200, 40);
            btnCreatePage.Location = new Point(50, 50);
            btnCreatePage.Click += BtnAddPage_Click;
            emptyStateContainer.Controls.Add(btnCreatePage);
            
            _pnlEmptyState.Controls.Add(emptyStateContainer, 0, 0);
            _pnlCenterBody.Controls.Add(_pnlEmptyState);
            _pnlCenterBody.BringToFront();
        }

        /// <summary>
        /// Writes the name only when it changed and no bind is running, then reloads the page list
        /// so the button caption follows.
        /// </summary>
        private void ApplyPageName()
        {
            if (_activePage != null && _activePage.Name != _txtPageName.Text && !_isBindingProperties)
            {
                _activePage.Name = _txtPageName.Text;
                AutoApplyChanges();
                LoadPagesUI(_activePage?.Id);
            }
        }

        /// <summary>
        /// Pending editor values are written first, then the simulator opens modeless, owned by the
        /// host form, on the active page.
        /// </summary>
        private void BtnVirtualDeck_Click(object? sender, EventArgs e)
        {
            if (_activePage == null || _activeProfile == null) return;
            AutoApplyChanges();
            
            var simForm = new VirtualDeckForm(_activeProfile, _activePage.Id);
            simForm.Show(this.FindForm());
        }

        /// <summary>
        /// ComboBox shows the ToString result, so Text is what the user sees while code compares
        /// Id.
        /// </summary>
        private class ComboItem
        {
            public string Text { get; set; } = "";
            public string Id { get; set; } = "";
            public override string ToString() => Text;
        }

        /// <summary>
        /// A flattened template button, with the category and template it came from and the values
        /// a shortcut apply copies into the editor.
        /// </summary>
        private class HierarchicalShortcut
        {
            public string Category { get; set; } = "";
            public string Subcategory { get; set; } = "";
            public string Id { get; set; } = "";
            public string Name { get; set; } = "";
            public string Label { get; set; } = "";
            public string CommandType { get; set; } = "";
            public Dictionary<string, string> Payload { get; set; } = new Dictionary<string, string>();
            public string BgColor { get; set; } = "";
            public string IconRef { get; set; } = "";
        }

        /// <summary>
        /// Same shape as ComboItem but kept as its own type; the shortcut handlers test items with
        /// "is ShortcutComboItem".
        /// </summary>
        private class ShortcutComboItem
        {
            public string Id { get; set; } = "";
            public string Text { get; set; } = "";
            public override string ToString() => Text;
        }

        /// <summary>
        /// Pairs the profile with its display text, which includes the device note.
        /// </summary>
        private class ProfileItem
        {
            public MacroDeck.Windows.Models.Profile? Profile { get; set; }
            public string Text { get; set; } = string.Empty;
            public override string ToString() => Text;
        }

        /// <summary>
        /// Fits a 16:9 or 9:16 frame into the centre body after a 40 px margin on every side. For a
        /// 1000×600 body in landscape the free area is 920×520, a ratio of about 1.77, below 16/9,
        /// so the width sets the size: 920×517, placed at (40, 41). In portrait, 520 px of height
        /// gives a width of 292, placed at (354, 40).
        /// </summary>
        private void UpdatePhonePreviewBounds()
        {
            if (_activePage == null || _pnlCenterBody == null || _pnlPhonePreview == null) return;

            int w = _pnlCenterBody.Width;
            int h = _pnlCenterBody.Height;
            int margin = 40;

            int availW = w - (margin * 2);
            int availH = h - (margin * 2);

            // A body too small for the margins leaves the previous bounds as they are.
            if (availW <= 0 || availH <= 0) return;

            float deviceAspectRatio = _isPortrait ? (9.0f / 16.0f) : (16.0f / 9.0f);
            
            int phoneW, phoneH;
            if ((float)availW / availH > deviceAspectRatio)
            {
                phoneH = availH;
                phoneW = (int)(phoneH * deviceAspectRatio);
            }
            else
            {
                phoneW = availW;
                phoneH = (int)(phoneW / deviceAspectRatio);
            }

            // Kept at zero or above so the preview never starts off the left or top edge.
            int startX = Math.Max(0, (w - phoneW) / 2);
            int startY = Math.Max(0, (h - phoneH) / 2);

            // The strips sit 25 px above and left of the frame and are inset 10 px to line up with
            // the grid inside the frame's 10 px padding.
            _pnlPhonePreview.Bounds = new Rectangle(startX, startY, phoneW, phoneH);
            
            // Position Col Headers (Top)
            _pnlColHeaders.Bounds = new Rectangle(startX + 10, startY - 25, phoneW - 20, 20);
            // Position Row Headers (Left)
            _pnlRowHeaders.Bounds = new Rectangle(startX - 25, startY + 10, 20, phoneH - 20);
        }

        /// <summary>
        /// Applies the chosen shortcut to the selected button. All edits are made under
        /// _isBindingProperties, so the text and combo handlers neither mark overrides nor apply
        /// each write separately. A single AutoApplyChanges at the end writes everything into the
        /// model.
        /// </summary>
        private void CmbShortcut_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (_isBindingProperties || _isUpdatingShortcutUi || _selectedButton == null) return;
            var scItem = _cmbShortcut.SelectedItem as ShortcutComboItem;
            if (scItem == null || scItem.Id == "None") return;

            var selCat = (_cmbCategory.SelectedItem as ComboItem)?.Id ?? "";
            var selSub = (_cmbSubcategory.SelectedItem as ComboItem)?.Id ?? "";
            string cacheKey = selCat + "_" + selSub;

            // The shortcut is found again from the current category and subcategory, in the same
            // cache list the combo was filled from.
            if (!_cachedShortcuts.TryGetValue(cacheKey, out var list)) return;
            var sc = list.FirstOrDefault(x => x.Id == scItem.Id);
            if (sc == null) return;

            _isBindingProperties = true;

            // The current action index is turned back into a command type to see whether the
            // shortcut changes the type.
            string oldType = "None";
            int oldIdx = _cmbActionType.SelectedIndex;
            if (oldIdx == 1) oldType = "LAUNCH_APP";
            else if (oldIdx == 2) oldType = "KEYBOARD_MACRO";
            else if (oldIdx == 3) oldType = "SYSTEM_ACTION";
            else if (oldIdx == 4) oldType = "WINDOW_ACTION";
            else if (oldIdx == 5) oldType = "MEDIA_ACTION";
            else if (oldIdx == 6) oldType = "BROWSER_ACTION";
            bool typeChanged = sc.CommandType != oldType;

            // A user-chosen action type is kept only when the shortcut has the same type.
            // Overriding to Keyboard and then picking a launch-app shortcut switches back to
            // Launch App. Setting the index raises its handler, which under the binding flag
            // neither clears the payload nor marks the override.
            if (!_isActionTypeOverridden || typeChanged)
            {
                if (sc.CommandType == "LAUNCH_APP") _cmbActionType.SelectedIndex = 1;
                else if (sc.CommandType == "KEYBOARD_MACRO") _cmbActionType.SelectedIndex = 2;
                else if (sc.CommandType == "SYSTEM_ACTION") _cmbActionType.SelectedIndex = 3;
                else if (sc.CommandType == "WINDOW_ACTION") _cmbActionType.SelectedIndex = 4;
                else if (sc.CommandType == "MEDIA_ACTION") _cmbActionType.SelectedIndex = 5;
                else if (sc.CommandType == "BROWSER_ACTION") _cmbActionType.SelectedIndex = 6;
                else _cmbActionType.SelectedIndex = 0;
                _isActionTypeOverridden = false;
            }

            if (!_isPayloadOverridden || typeChanged)
            {
                // The shortcut's first payload value becomes the payload text; an empty payload
                // clears it.
                if (sc.Payload.Count > 0) _txtBtnPath.Text = sc.Payload.Values.First();
                else _txtBtnPath.Text = "";
                _isPayloadOverridden = false;
            }

            _isProgrammaticallyUpdatingLabel = true;
            try
            {
                _txtBtnLabel.Text = sc.Label;
                _lastAutoLabel = sc.Label;
                _txtBtnName.Text = sc.Name; // Auto-populate Name so Save doesn't overwrite with old value
            }
            finally
            {
                _isProgrammaticallyUpdatingLabel = false;
            }
            _isLabelOverridden = false; // reset because we just auto-applied

            // Auto-fill BG Color if the user hasn't set a custom non-default color
            if (!_isBgColorOverridden)
            {
                // Blank, "#444444" and "#333333" count as default colours here, so any other
                // colour already in the box is kept even without the override flag.
                if (string.IsNullOrWhiteSpace(_txtBtnColor.Text) || _txtBtnColor.Text == "#444444" || _txtBtnColor.Text == "#333333")
                {
                    _txtBtnColor.Text = sc.BgColor;
                }
            }
            
            // Auto-fill icon and generate base64 if missing
            if (!string.IsNullOrEmpty(sc.IconRef))
            {
                // A shortcut with its own icon ref uses it. A launch-app shortcut without one
                // extracts the icon from its path silently, and any other shortcut clears the
                // icon.
                _tempIconRef = sc.IconRef;
                UpdateIconPreview();
            }
            else if (sc.CommandType == "LAUNCH_APP")
            {
                // Programmatically call BtnAutoExtractIcon_Click logic (not user-triggered, so no error MessageBox)
                BtnAutoExtractIcon_Click(null, EventArgs.Empty);
            }
            else
            {
                // Called while the binding flag is set, so clearing the icon does not mark it
                // overridden.
                BtnRemoveIcon_Click(null, EventArgs.Empty);
            }
            _isIconOverridden = false;

            // Both flags end false, since these fields now hold the shortcut's values or values
            // the user kept on purpose.
            _isActionTypeOverridden = false;
            _isPayloadOverridden = false;

            // The binding flag is cleared before the apply call, or AutoApplyChanges would return
            // without writing.
            _isBindingProperties = false;
            AutoApplyChanges();
        }

        /// <summary>
        /// Writes every editor value into the selected button; each editor change handler routes
        /// here. It refreshes the override indicators even with no selection, swaps out any button
        /// anchored at a new position, rebuilds the Action from the type and payload, and then
        /// re-renders the whole grid or updates just this button's control.
        /// </summary>
        private void AutoApplyChanges()
        {
            if (_isBindingProperties) return;
            
            UpdateOverrideIndicators();
            
            if (_selectedButton == null || _activePage == null) return;

            // One-based box values become zero-based model indexes.
            int rIdx = (int)_numBtnRow.Value - 1;
            int cIdx = (int)_numBtnCol.Value - 1;
            int rowSpan = (int)_numBtnRowSpan.Value;
            int colSpan = (int)_numBtnColSpan.Value;

            // A change of position or span needs a full render; a change of colour, label or
            // action does not.
            bool requiresGridReRender = (rIdx != _selectedButton.Row || cIdx != _selectedButton.Col || rowSpan != _selectedButton.RowSpan || colSpan != _selectedButton.ColSpan);

            // Checked before IconRef is overwritten below, so a new icon also forces a full
            // render.
            bool iconChanged = (_selectedButton.IconRef != _tempIconRef);

            if (rIdx != _selectedButton.Row || cIdx != _selectedButton.Col)
            {
                // Only a button anchored exactly at the target cell is found; one that merely
                // spans over it is left to RenderGrid's overlap handling.
                var existing = _activePage.Buttons.FirstOrDefault(b => b.Row == rIdx && b.Col == cIdx);
                if (existing != null && existing != _selectedButton)
                {
                    // The occupant takes the selected button's old cell: moving a button from
                    // (0,0) to (1,1) where another sits sends that one to (0,0).
                    existing.Row = _selectedButton.Row; existing.Col = _selectedButton.Col; requiresGridReRender = true;
                }
            }

            _selectedButton.Row = rIdx;
            _selectedButton.Col = cIdx;
            _selectedButton.RowSpan = rowSpan;
            _selectedButton.ColSpan = colSpan;
            _selectedButton.Name = _txtBtnName.Text;
            _selectedButton.Label = _txtBtnLabel.Text;
            _selectedButton.BgColor = _txtBtnColor.Text;
            _selectedButton.TextColor = _txtBtnTextColor.Text;
            // A null pending icon is stored as an empty string.
            if (_selectedButton != null) _selectedButton.IconRef = _tempIconRef ?? "";

            int actionType = _cmbActionType.SelectedIndex;
            // Every call replaces the Action with a new one holding only the current payload key,
            // so other keys in the old payload are not kept.
            if (actionType > 0 && _selectedButton != null)
            {
                string type = "LAUNCH_APP";
                if (actionType == 2) type = "KEYBOARD_MACRO";
                else if (actionType == 3) type = "SYSTEM_ACTION";
                else if (actionType == 4) type = "WINDOW_ACTION";
                else if (actionType == 5) type = "MEDIA_ACTION";
                else if (actionType == 6) type = "BROWSER_ACTION";

                // Same key mapping as BindButtonProperties, so a bound payload reads back from the
                // same key.
                string payloadKey = (type == "LAUNCH_APP") ? "path" : (type == "KEYBOARD_MACRO") ? "keys" : (type == "BROWSER_ACTION") ? "url" : "command";
                _selectedButton.Action = new MacroDeck.Windows.Models.ActionItem 
                { 
                    CommandType = type, 
                    Payload = new Dictionary<string, string> { { payloadKey, _txtBtnPath.Text } } 
                };
            }
            else if (actionType == 0 && _selectedButton != null)
            {
                // The "None" type removes the button's action entirely.
                _selectedButton.Action = null;
            }

            if (requiresGridReRender || iconChanged)
            {
                RenderGrid();
            }
            else
            {
                // Without layout changes only this button's control is updated, found by its Tag
                // reference.
                foreach (Control c in _grid.Controls)
                {
                    if (c.Tag == _selectedButton && c is Button gridButton)
                    {
                        // Label and icon follow the page's settings, as CreateGridButton draws them.
                        c.Text = _activePage.ShowLabels ? _selectedButton.Label : string.Empty;
                        // An unreadable colour leaves the control's background as it was.
                        try { c.BackColor = System.Drawing.ColorTranslator.FromHtml(_selectedButton.BgColor ?? "#444444"); } catch { }
                        
                        // With icons hidden on the page, or no icon found, the image is removed
                        // and the text stays centred.
                        var img = _activePage.ShowIcons ? MacroDeck.Windows.Services.IconService.GetIconForButton(_selectedButton, _activePage) : null;
                        if (img != null)
                        {
                            gridButton.Image = img;
                            gridButton.TextImageRelation = TextImageRelation.ImageAboveText;
                            gridButton.TextAlign = ContentAlignment.MiddleCenter;
                        }
                        else
                        {
                            gridButton.Image = null;
                            gridButton.TextAlign = ContentAlignment.MiddleCenter;
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Flips the orientation, updates the caption to match and refits the preview.
        /// </summary>
        private void BtnOrientation_Click(object? sender, EventArgs e) { _isPortrait = !_isPortrait; _btnOrientation.Text = _isPortrait ? LocalizationManager.GetString("Lay_OrientationPortrait") : LocalizationManager.GetString("Lay_OrientationLandscape"); UpdatePhonePreviewBounds(); }

        /// <summary>
        /// Validates, then writes position, span, label, background, icon and action into the
        /// selected button, swapping out any button anchored at the new position, and always
        /// re-renders. Name and text colour are not written here; AutoApplyChanges writes them.
        /// </summary>
        private void BtnApplyButton_Click(object? sender, EventArgs e)
        {
            if (_selectedButton != null && !ValidateCurrentButton(true)) return;
            if (_selectedButton == null || _activePage == null) return;

            int rIdx = (int)_numBtnRow.Value - 1;
            int cIdx = (int)_numBtnCol.Value - 1;

            if (rIdx != _selectedButton.Row || cIdx != _selectedButton.Col)
            {
                var existing = _activePage.Buttons.FirstOrDefault(b => b.Row == rIdx && b.Col == cIdx);
                // The button at the target cell takes the selected button's old cell, as in
                // AutoApplyChanges.
                if (existing != null)
                {
                    existing.Row = _selectedButton.Row;
                    existing.Col = _selectedButton.Col;
                }
            }

            _selectedButton.Row = rIdx;
            _selectedButton.Col = cIdx;
            _selectedButton.RowSpan = (int)_numBtnRowSpan.Value;
            _selectedButton.ColSpan = (int)_numBtnColSpan.Value;
            _selectedButton.Label = _txtBtnLabel.Text;
            _selectedButton.BgColor = _txtBtnColor.Text;
            if (_selectedButton != null) _selectedButton.IconRef = _tempIconRef ?? "";

            // Defaults to launch app, which covers index 1; index 0 is handled where the action is
            // assigned.
            string type = "LAUNCH_APP";
            int actionType = _cmbActionType.SelectedIndex;
            if (actionType == 2) type = "KEYBOARD_MACRO";
            else if (actionType == 3) type = "SYSTEM_ACTION";
            else if (actionType == 4) type = "WINDOW_ACTION";
            else if (actionType == 5) type = "MEDIA_ACTION";
            else if (actionType == 6) type = "BROWSER_ACTION";

            string payloadKey = (type == "LAUNCH_APP") ? "path" : (type == "KEYBOARD_MACRO") ? "keys" : (type == "BROWSER_ACTION") ? "url" : "command";
            if (_selectedButton != null)
            {
                // Index 0 ("None") leaves the button without an action, as AutoApplyChanges does.
                _selectedButton.Action = actionType == 0 ? null : new MacroDeck.Windows.Models.ActionItem 
                { 
                    CommandType = type, 
                    Payload = new Dictionary<string, string> { { payloadKey, _txtBtnPath.Text } } 
                };
            }

            RenderGrid();
        }

        /// <summary>
        /// Removes the selected model from the page, clears the selection, hides the editor and
        /// redraws.
        /// </summary>
        private void BtnDeleteButton_Click(object? sender, EventArgs e)
        {
            if (_selectedButton != null && _activePage != null)
            {
                _activePage.Buttons.Remove(_selectedButton);
                _selectedButton = null;
                EnablePropertyEditor(false);
                RenderGrid();
            }
        }

        /// <summary>
        /// A dialog result of OK puts the chosen macro into the selected empty slot as a 1×1
        /// button, and needs a slot to be selected first. A result of Yes appends the chosen
        /// template's generated pages to the profile and saves the profile at once.
        /// </summary>
        private void BtnBrowseLibrary_Click(object? sender, EventArgs e)
        {
            using (var form = new PredefinedMacrosForm())
            {
                var res = form.ShowDialog();
                if (res == DialogResult.OK && form.SelectedMacro != null && _activePage != null)
                {
                    if (_selectedEmptySpace == null)
                    {
                        MessageBox.Show(LocalizationManager.GetString("Lay_SelectSlotFirst") ?? "Please select an empty grid slot first.", LocalizationManager.GetString("Gen_Error") ?? "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    
                    var macro = form.SelectedMacro;
                    // The new button gets a fresh GUID id and the macro's label, colour, icon and
                    // action.
                    var newBtn = new MacroDeck.Windows.Models.Button
                    {
                        Id = Guid.NewGuid().ToString(),
                        Row = _selectedEmptySpace.Value.X,
                        Col = _selectedEmptySpace.Value.Y,
                        RowSpan = 1,
                        ColSpan = 1,
                        Label = macro.Label,
                        BgColor = macro.BgColor,
                        IconRef = macro.IconRef,
                        Action = macro.Action
                    };
                    
                    _activePage.Buttons.Add(newBtn);
                    _selectedEmptySpace = null;
                    // Closing the editor after the add leaves nothing selected; the new button
                    // appears on the next render.
                    EnablePropertyEditor(false);
                    RenderGrid();
                }
                else if (res == DialogResult.Yes && form.SelectedTemplate != null && _activeProfile != null)
                {
                    // We clicked Generate Page
                    var tpl = form.SelectedTemplate;
                    // Each generated page gets a fresh id, so generating the same template twice
                    // never repeats a page id; LoadPagesUI then renumbers OrderIndex.
                    var newPages = tpl.Generate();
                    
                    foreach (var np in newPages)
                    {
                        np.Id = Guid.NewGuid().ToString();
                        _activeProfile.Pages.Add(np);
                    }
                    
                    _repo.SaveProfile(_activeProfile);
                    LoadPagesUI();
                }
            }
        }

        /// <summary>
        /// Creates a 1×1 button in the selected empty slot with a launch-app action and an empty
        /// path, then selects it by passing a throwaway Button tagged with the model to
        /// GridButton_Click. That reuses the normal validate-and-bind path.
        /// </summary>
        private void BtnAddButton_Click(object? sender, EventArgs e)
        {
            if (_selectedEmptySpace != null && _activePage != null)
            {
                var newBtn = new MacroDeck.Windows.Models.Button
                {
                    Id = Guid.NewGuid().ToString(),
                    Row = _selectedEmptySpace.Value.X,
                    Col = _selectedEmptySpace.Value.Y,
                    RowSpan = 1, ColSpan = 1,
                    Label = LocalizationManager.GetString("Lay_NewButton"),
                    BgColor = "#444444",
                    Action = new MacroDeck.Windows.Models.ActionItem { CommandType = "LAUNCH_APP", Payload = new Dictionary<string, string> { { "path", "" } } }
                };
                _activePage.Buttons.Add(newBtn);
                _selectedEmptySpace = null;
                _selectedButton = newBtn;
                RenderGrid();
                // The throwaway control is never added to the form; only its Tag is read.
                var dummyBtn = new Button { Tag = newBtn }; 
                GridButton_Click(dummyBtn, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Edits already live in the model through AutoApplyChanges, so saving the profile object
        /// is enough.
        /// </summary>
        private void BtnSave_Click(object? sender, EventArgs e)
        {
            if (_activeProfile != null)
            {
                _repo.SaveProfile(_activeProfile);
                MessageBox.Show(LocalizationManager.GetString("Lay_MsgProfileSaved"));
            }
        }

        /// <summary>
        /// async void with a catch-all, so any failure shows a message box instead of escaping the
        /// event handler. It applies the selected button, saves the profile, records it as
        /// ActiveProfileId in the config, then awaits DeployActiveProfileAsync and reports its
        /// result.
        /// </summary>
        private async void BtnDeploy_Click(object? sender, EventArgs e)
        {
            try
            {
                if (_activeProfile == null) return;
                
                if (_selectedButton != null && _activePage != null)
                {
                    // The apply step validates first; if validation fails the deploy still
                    // continues with the values already in the model.
                    BtnApplyButton_Click(null, EventArgs.Empty);
                }

                _repo.SaveProfile(_activeProfile);
                
                var config = _repo.LoadConfig();
                config.ActiveProfileId = _activeProfile.Id;
                _repo.SaveConfig(config);

                var (success, errorMsg) = await _deployer.DeployActiveProfileAsync();
                if (success)
                    MessageBox.Show(LocalizationManager.GetString("Lay_MsgDeploySuccess"));
                else
                    MessageBox.Show(errorMsg, LocalizationManager.GetString("Lay_MsgDeployErrorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(LocalizationManager.GetString("Lay_MsgDeployError"), ex.Message), LocalizationManager.GetString("Lay_MsgDeployErrorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Stores this profile as the active one in the config and rebuilds the combo with it
        /// selected.
        /// </summary>
        private void BtnSetActiveProfile_Click(object? sender, EventArgs e)
        {
            if (_activeProfile != null)
            {
                var config = _repo.LoadConfig();
                config.ActiveProfileId = _activeProfile.Id;
                _repo.SaveConfig(config);
                LoadProfilesList(_activeProfile.Id);
            }
        }

        /// <summary>
        /// Opens the page dialog with the next page number and the current orientation. The new
        /// page is appended with OrderIndex equal to the old count and selected; it reaches storage
        /// only when the profile is saved.
        /// </summary>
        private void BtnAddPage_Click(object? sender, EventArgs e)
        {
            if (_activeProfile == null) return;

            using (var createForm = new PageCreationForm(_activeProfile.Pages.Count + 1, _isPortrait))
            {
                if (createForm.ShowDialog() == DialogResult.OK)
                {
                    var p = new MacroDeck.Windows.Models.Page { Id = Guid.NewGuid().ToString(), Name = createForm.PageName, Rows = createForm.Rows, Columns = createForm.Columns, OrderIndex = _activeProfile.Pages.Count };
                    _activeProfile.Pages.Add(p);
                    LoadPagesUI(p.Id);
                }
            }
        }

        /// <summary>
        /// Starts the dialog at the box's current colour when FromHtml can read it, and writes the
        /// chosen colour back as an HTML string.
        /// </summary>
        private void PickColor(TextBox targetTextBox)
        {
            using (var cd = new ColorDialog())
            {
                try { cd.Color = System.Drawing.ColorTranslator.FromHtml(targetTextBox.Text); } catch {}
                if (cd.ShowDialog() == DialogResult.OK) targetTextBox.Text = System.Drawing.ColorTranslator.ToHtml(cd.Color);
            }
        }

        /// <summary>
        /// A profile always keeps at least one page. After confirmation the page is removed, the
        /// order renumbered, the profile saved, and the view reloaded at the first page.
        /// </summary>
        private void BtnDelPage_Click(object? sender, EventArgs e) 
        {
            if (_activeProfile != null && _activePage != null && _activeProfile.Pages.Count > 1)
            {
                if (MessageBox.Show(LocalizationManager.GetString("Lay_ConfirmRemovePage") ?? "Remove this page?", LocalizationManager.GetString("Lay_RemovePage") ?? "Remove", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    _activeProfile.Pages.Remove(_activePage);
                    for (int i = 0; i < _activeProfile.Pages.Count; i++) _activeProfile.Pages[i].OrderIndex = i;
                    _repo.SaveProfile(_activeProfile);
                    LoadProfile(_activeProfile.Id, _activeProfile.Pages.First().Id);
                }
            }
        }
        /// <summary>
        /// Moves the active page one place earlier: with pages A, B, C and C active, C is removed
        /// and reinserted at index 1, giving A, C, B. The new order is saved at once.
        /// </summary>
        private void BtnUpPage_Click(object? sender, EventArgs e) {
            if (_activeProfile == null || _activePage == null || _activeProfile.Pages.Count < 2) return;
            int idx = _activeProfile.Pages.IndexOf(_activePage);
            if (idx > 0) {
                _activeProfile.Pages.RemoveAt(idx);
                _activeProfile.Pages.Insert(idx - 1, _activePage);
                for (int i = 0; i < _activeProfile.Pages.Count; i++) _activeProfile.Pages[i].OrderIndex = i;
                _repo.SaveProfile(_activeProfile);
                LoadPagesUI(_activePage.Id);
            }
        }

        /// <summary>
        /// Moves the active page one place later; the last page cannot move. The new order is saved
        /// at once.
        /// </summary>
        private void BtnDownPage_Click(object? sender, EventArgs e) {
            if (_activeProfile == null || _activePage == null || _activeProfile.Pages.Count < 2) return;
            int idx = _activeProfile.Pages.IndexOf(_activePage);
            if (idx >= 0 && idx < _activeProfile.Pages.Count - 1) {
                _activeProfile.Pages.RemoveAt(idx);
                _activeProfile.Pages.Insert(idx + 1, _activePage);
                for (int i = 0; i < _activeProfile.Pages.Count; i++) _activeProfile.Pages[i].OrderIndex = i;
                _repo.SaveProfile(_activeProfile);
                LoadPagesUI(_activePage.Id);
            }
        }

        /// <summary>
        /// After confirmation, replaces every page with one page of 4×2 in portrait or 3×3 in
        /// landscape, saves, and reloads the view at that page.
        /// </summary>
        private void BtnResetPages_Click(object? sender, EventArgs e) {
            if (_activeProfile == null) return;
            var res = MessageBox.Show(LocalizationManager.GetString("Lay_ResetConfirm"), LocalizationManager.GetString("Lay_ResetPages"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (res == DialogResult.Yes) {
                _activeProfile.Pages.Clear();
                int rows = _isPortrait ? 4 : 3;
                int cols = _isPortrait ? 2 : 3;
                _activeProfile.Pages.Add(new MacroDeck.Windows.Models.Page { Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Gen_Page1"), Rows = rows, Columns = cols });
                _repo.SaveProfile(_activeProfile);
                LoadProfile(_activeProfile.Id, _activeProfile.Pages.First().Id);
            }
        }

        /// <summary>
        /// Writes the active page as indented JSON to the chosen file; the suggested file name is
        /// built from the page name.
        /// </summary>
        private void BtnExportPage_Click(object? sender, EventArgs e) {
            if (_activePage == null) return;
            using var sfd = new SaveFileDialog { 
                Filter = LocalizationManager.GetString("Filter_Json"), 
                Title = LocalizationManager.GetString("Pages_Export"),
                FileName = "Page_" + _activePage.Name + ".json" 
            };
            if (sfd.ShowDialog() == DialogResult.OK) {
                var json = System.Text.Json.JsonSerializer.Serialize(_activePage, new System.Text.Json.JsonSerializerOptions { WriteIndented = true });
                File.WriteAllText(sfd.FileName, json);
                MessageBox.Show(LocalizationManager.GetString("Pages_ExportSuccess"), LocalizationManager.GetString("Gen_Export") ?? "Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Reads a page from JSON and gives it a fresh id so it cannot collide with an existing
        /// page, then appends, saves and reloads at it. Read and parse errors are shown in a
        /// message box; a file containing JSON null is ignored.
        /// </summary>
        private void BtnImportPage_Click(object? sender, EventArgs e) {
            if (_activeProfile == null) return;
            using var ofd = new OpenFileDialog { 
                Filter = LocalizationManager.GetString("Filter_Json"), 
                Title = LocalizationManager.GetString("Pages_Import")
            };
            if (ofd.ShowDialog() == DialogResult.OK) {
                try {
                    var json = File.ReadAllText(ofd.FileName);
                    var importedPage = System.Text.Json.JsonSerializer.Deserialize<MacroDeck.Windows.Models.Page>(json);
                    if (importedPage != null) {
                        importedPage.Id = Guid.NewGuid().ToString();
                        _activeProfile.Pages.Add(importedPage);
                        _repo.SaveProfile(_activeProfile);
                        LoadProfile(_activeProfile.Id, importedPage.Id);
                        MessageBox.Show(LocalizationManager.GetString("Pages_ImportSuccess"), LocalizationManager.GetString("Gen_Import") ?? "Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                } catch (Exception ex) {
                    MessageBox.Show(string.Format(LocalizationManager.GetString("Lay_ImportPageFailed"), ex.Message), LocalizationManager.GetString("Gen_Error") ?? "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The icon counts as overridden as soon as the button is used, even if the dialog is
        /// cancelled. The loaded image is disposed after encoding, so the file is not held open.
        /// </summary>
        private void BtnBrowseIcon_Click(object? sender, EventArgs e)
        {
            if (!_isBindingProperties && !_isUpdatingShortcutUi) { _isIconOverridden = true; }
            using var ofd = new OpenFileDialog { Filter = LocalizationManager.GetString("Filter_Image") };
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    using var img = Image.FromFile(ofd.FileName);
                    EncodeAndSetIcon(img);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format(LocalizationManager.GetString("Lay_MsgLoadImageFailed"), ex.Message));
                }
            }
        }

        /// <summary>
        /// A null sender marks a call from code, such as a shortcut apply, and then all message
        /// boxes are suppressed. The path is resolved to an existing file, its associated icon
        /// extracted, and the bitmap encoded as the pending icon.
        /// </summary>
        private void BtnAutoExtractIcon_Click(object? sender, EventArgs e)
        {
            if (!_isBindingProperties && !_isUpdatingShortcutUi) { _isIconOverridden = true; }
            string appPath = _txtBtnPath.Text;
            if (string.IsNullOrWhiteSpace(appPath))
            {
                if (sender != null) MessageBox.Show(LocalizationManager.GetString("Lay_MsgAppPathFirst"));
                return;
            }

            // Resolve the full path: as given, with .exe appended, or via PATH lookup
            string resolvedPath = ResolveAppPath(appPath);
            if (string.IsNullOrEmpty(resolvedPath))
            {
                if (sender != null) MessageBox.Show(string.Format(LocalizationManager.GetString("Lay_MsgExeNotFound"), appPath));
                return;
            }

            try
            {
                // Icon and bitmap are both disposed after encoding, since EncodeAndSetIcon keeps
                // only the PNG bytes.
                using var icon = Icon.ExtractAssociatedIcon(resolvedPath);
                if (icon != null)
                {
                    using var bmp = icon.ToBitmap();
                    EncodeAndSetIcon(bmp);
                }
                else if (sender != null)
                {
                    MessageBox.Show(LocalizationManager.GetString("Lay_MsgNoIcon"));
                }
            }
            catch (Exception ex)
            {
                if (sender != null) MessageBox.Show(string.Format(LocalizationManager.GetString("Lay_MsgExtractFailed"), ex.Message));
            }
        }

        /// <summary>
        /// Resolves an app path: supports absolute, relative, and PATH-based lookup.
        /// Returns empty string if the path cannot be resolved to an existing file.
        /// </summary>
        private string ResolveAppPath(string path)
        {
            // The path as given, absolute or relative to the working folder
            if (System.IO.File.Exists(path)) return path;
            // The path with .exe added, when it lacks it
            if (!path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(path + ".exe")) return path + ".exe";

            // The folders of the PATH environment variable
            string? pathEnv = Environment.GetEnvironmentVariable("PATH");
            // Each PATH folder is searched for the name with ".exe" added when it lacks it, so
            // "notepad" looks for "notepad.exe" in each folder in PATH order.
            if (pathEnv != null)
            {
                string searchName = path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? path : path + ".exe";
                // Path.PathSeparator is the platform's list separator, ';' on Windows.
                foreach (var dir in pathEnv.Split(System.IO.Path.PathSeparator))
                {
                    // Path.Combine throws on a folder entry with invalid characters; such an entry
                    // is skipped and the search continues.
                    try
                    {
                        string candidate = Path.Combine(dir, searchName);
                        if (File.Exists(candidate)) return candidate;
                    }
                    catch { }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Draws any image onto a 128×128 canvas, stretching non-square images, saves it as PNG and
        /// stores it as a base64 data URI in the pending icon; a 32×32 icon comes out upscaled to
        /// 128×128.
        /// </summary>
        private void EncodeAndSetIcon(Image img)
        {
            int SIZE = 128;
            using Bitmap resized = new Bitmap(SIZE, SIZE);
            using (Graphics g = Graphics.FromImage(resized))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(img, 0, 0, SIZE, SIZE);
            }
            using MemoryStream ms = new MemoryStream();
            resized.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            _tempIconRef = "data:image/png;base64," + Convert.ToBase64String(ms.ToArray());
            UpdateIconPreview();
        }

        /// <summary>
        /// Clears the pending icon; the preview update then applies an empty IconRef to the
        /// selected button.
        /// </summary>
        private void BtnRemoveIcon_Click(object? sender, EventArgs e)
        {
            if (!_isBindingProperties && !_isUpdatingShortcutUi) { _isIconOverridden = true; }
            _tempIconRef = null;
            UpdateIconPreview();
        }

        /// <summary>
        /// The picker returns either an icon ref or an image; a non-empty ref is preferred, and an
        /// image is encoded instead. Cancelling still leaves the icon marked overridden.
        /// </summary>
        private void BtnSysIcon_Click(object? sender, EventArgs e)
        {
            if (!_isBindingProperties && !_isUpdatingShortcutUi) { _isIconOverridden = true; }
            using (var picker = new IconPickerForm())
            {
                if (picker.ShowDialog() == DialogResult.OK)
                {
                    if (!string.IsNullOrEmpty(picker.SelectedIconRef))
                    {
                        _tempIconRef = picker.SelectedIconRef;
                        UpdateIconPreview();
                    }
                    else if (picker.SelectedImage != null)
                    {
                        EncodeAndSetIcon(picker.SelectedImage);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a throwaway Button model so IconService can choose an image from the pending
        /// icon, the action type and the payload even when no ref is set. Only Keyboard and Launch
        /// App are told apart here. AutoApplyChanges then carries the pending icon into the
        /// selected button.
        /// </summary>
        private void UpdateIconPreview()
        {
            _picIconPreview.Image = null;
            var dummyBtn = new MacroDeck.Windows.Models.Button { 
                IconRef = _tempIconRef ?? "",
                Action = new MacroDeck.Windows.Models.ActionItem { 
                    CommandType = _cmbActionType.SelectedIndex == 2 ? "KEYBOARD_MACRO" : "LAUNCH_APP", 
                    Payload = new Dictionary<string, string> { { "path", _txtBtnPath.Text } } 
                }
            };
            // The active page is passed as it is and may be null when no page is active.
            var img = MacroDeck.Windows.Services.IconService.GetIconForButton(dummyBtn, _activePage);
            if (img != null)
            {
                _picIconPreview.Image = img;
            }
            AutoApplyChanges();
        }
    }
}
