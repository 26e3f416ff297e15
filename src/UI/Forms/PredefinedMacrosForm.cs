using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Services;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI.Forms
{
    /// <summary>
    /// Modal picker with two distinct outcomes. A tile click returns DialogResult.OK with
    /// SelectedMacro set, and the import button returns DialogResult.Yes with SelectedTemplate set.
    /// The caller must check DialogResult to know which property to read. Closing any other way
    /// sets neither property.
    /// </summary>
    public class PredefinedMacrosForm : Form
    {
        private TreeView _treeView;
        private FlowLayoutPanel _flpButtons;
        private TextBox _txtSearch;
        private Label _lblMetadata;
        private System.Windows.Forms.Button _btnImportPack;
        private SplitContainer _splitContainer;

        /// <summary>
        /// Assigned only by a tile's click handlers, just before DialogResult.OK is set and the
        /// form closes.
        /// </summary>
        public Models.Button? SelectedMacro { get; private set; }
        /// <summary>
        /// Assigned only by the import button handler, alongside DialogResult.Yes.
        /// </summary>
        public PageTemplate? SelectedTemplate { get; private set; }

        /// <summary>
        /// Replaced in the constructor by PageTemplateManager.Templates, so the initializer only
        /// matters before that assignment.
        /// </summary>
        private List<PageTemplate> _templates = new();
        /// <summary>
        /// Keyed by template Name, so two templates sharing a name would share one button list.
        /// Each entry holds only the generated buttons whose Action is non-null.
        /// </summary>
        private Dictionary<string, List<Models.Button>> _templateCache = new();

        public PredefinedMacrosForm()
        {
            Text = LocalizationManager.GetString("Lay_BrowseLibrary") ?? "Explore Predefined Macros";
            Size = new Size(900, 600);
            MinimumSize = new Size(600, 400);
            StartPosition = FormStartPosition.CenterParent;
            this.SetThemeRole(ThemeRole.Background);
            ForeColor = ThemeManager.Text;
            ShowIcon = false;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;

            // Must come before LoadTree, which builds the tree from this list; InitializeUI must
            // also run first because LoadTree writes into _treeView.
            _templates = PageTemplateManager.Templates;
            InitializeUI();
            LoadTree();
        }

        private void InitializeUI()
        {
            // With FixedPanel set to Panel1, the left tree pane keeps its width when the form
            // resizes, and only the tile pane grows or shrinks.
            _splitContainer = new SplitContainer
            {
                Dock = DockStyle.Fill,
                FixedPanel = FixedPanel.Panel1,
                IsSplitterFixed = false,
                BackColor = ThemeManager.SurfaceHighlight
            };
            Controls.Add(_splitContainer);

            var panelLeft = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2,
                Padding = new Padding(10)
            }.SetThemeRole(ThemeRole.Surface);
            panelLeft.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // The search row sizes to the text box, and the second row gives all remaining height
            // to the tree.
            panelLeft.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            panelLeft.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            _splitContainer.Panel1.Controls.Add(panelLeft);

            _txtSearch = new TextBox
            {
                Dock = DockStyle.Fill,
                ForeColor = ThemeManager.Text,
                BorderStyle = BorderStyle.FixedSingle,
                PlaceholderText = LocalizationManager.GetString("Lay_SearchLibrary") ?? "Search Library...",
                Margin = new Padding(0, 0, 0, 10)
            }.SetThemeRole(ThemeRole.SurfaceHighlight);
            _txtSearch.TextChanged += TxtSearch_TextChanged;
            panelLeft.Controls.Add(_txtSearch, 0, 0);

            _treeView = new TreeView
            {
                Dock = DockStyle.Fill,
                BackColor = ThemeManager.Surface,
                ForeColor = ThemeManager.Text,
                BorderStyle = BorderStyle.None,
                HideSelection = false,
                DrawMode = TreeViewDrawMode.OwnerDrawText,
                FullRowSelect = true,
                ItemHeight = 24,
                ShowLines = false,
                Font = ThemeManager.NormalFont,
                Margin = new Padding(0)
            };
            _treeView.DrawNode += TreeView_DrawNode;
            _treeView.AfterSelect += TreeView_AfterSelect;
            panelLeft.Controls.Add(_treeView, 0, 1);

            var panelRight = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2,
                Padding = new Padding(10)
            }.SetThemeRole(ThemeRole.Background);
            panelRight.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            panelRight.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            panelRight.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            _splitContainer.Panel2.Controls.Add(panelRight);

            var panelTools = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoSize = true,
                ColumnCount = 2,
                RowCount = 1,
                Padding = new Padding(0, 0, 0, 10),
                Margin = new Padding(0)
            };
            panelTools.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // The import button's column takes only the button's width, and the metadata label
            // fills the rest.
            panelTools.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            panelRight.Controls.Add(panelTools, 0, 0);

            _lblMetadata = new Label
            {
                Dock = DockStyle.Fill,
                ForeColor = ThemeManager.TextMuted,
                Font = new Font("Segoe UI", 9, FontStyle.Italic),
                TextAlign = ContentAlignment.MiddleLeft,
                AutoEllipsis = true
            };
            panelTools.Controls.Add(_lblMetadata, 0, 0);

            _btnImportPack = UI.Controls.UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Lay_AddFullPack") ?? "Import Full Pack");
            _btnImportPack.Anchor = AnchorStyles.Right;
            _btnImportPack.Width = 150;
            // Stays hidden until a template node (not a category node) is selected;
            // TreeView_AfterSelect toggles it.
            _btnImportPack.Visible = false;
            _btnImportPack.Click += BtnImportPack_Click;
            panelTools.Controls.Add(_btnImportPack, 1, 0);


            _flpButtons = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                Padding = new Padding(10),
                BackColor = ThemeManager.Surface,
                Margin = new Padding(0)
            };
            panelRight.Controls.Add(_flpButtons, 0, 1);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Once the form is loaded, the split container has its real width, so the minimum
            // sizes and the clamped distance are computed against actual dimensions.
            base.OnLoad(e);
            // Deferred to Load to fully respect SplitContainer layout constraints issue
            _splitContainer.Panel1MinSize = 200;
            _splitContainer.Panel2MinSize = 300;
            ApplySafeSplitterDistance(_splitContainer, 250);
        }

        /// <summary>
        /// Clamps the requested distance into the range the SplitContainer accepts, Panel1MinSize
        /// to Width minus Panel2MinSize, because out-of-range values raise an exception. For
        /// example, a width of 880 gives a range of 200–580, so 250 is kept. A width of 450 gives a
        /// maximum of 150, below the minimum of 200, so nothing is set and the current distance
        /// stays.
        /// </summary>
        private void ApplySafeSplitterDistance(SplitContainer sc, int desiredDistance)
        {
            int min = sc.Panel1MinSize;
            int max = sc.Width - sc.Panel2MinSize;
            if (max >= min)
            {
                sc.SplitterDistance = Math.Max(min, Math.Min(desiredDistance, max));
            }
        }

        /// <summary>
        /// Owner-drawn text mode: the node's own background and text are painted here, while the
        /// framework still handles expand glyphs and indentation.
        /// </summary>
        private void TreeView_DrawNode(object? sender, DrawTreeNodeEventArgs e)
        {
            if (e.Node is null) return;
            bool selected = (e.State & TreeNodeStates.Selected) != 0;
            // Starts at x = 0 and spans the whole control width so the selection highlight covers
            // the full row, not just the text, matching FullRowSelect.
            Rectangle bounds = new Rectangle(0, e.Bounds.Y, _treeView.Width, e.Bounds.Height);

            using (var bgBrush = new SolidBrush(selected ? ThemeManager.Accent : _treeView.BackColor))
            {
                e.Graphics.FillRectangle(bgBrush, bounds);
            }

            using (var txtBrush = new SolidBrush(selected ? Color.White : ThemeManager.Text))
            {
                // Nodes without their own font fall back to the tree's font; the text is drawn at
                // the node's indented X and 2 pixels down to sit centred in the 24-pixel row.
                var font = e.Node.NodeFont ?? e.Node.TreeView!.Font;
                e.Graphics.DrawString(e.Node.Text, font, txtBrush, e.Bounds.X, e.Bounds.Y + 2);
            }
        }

        /// <summary>
        /// Rebuilds the whole tree on every call. Category nodes carry the string "CATEGORY" as
        /// Tag, and template nodes carry the PageTemplate itself, which is what AfterSelect and the
        /// import button test for.
        /// </summary>
        private void LoadTree(string filter = "")
        {
            _treeView.Nodes.Clear();
            _treeView.BeginUpdate();

            // Categories are ordered by their raw value, not by the display name that
            // CategoryResolver produces, so the visible order can differ from alphabetical display
            // text.
            List<string> categories = _templates.Select(t => t.Category).Distinct().OrderBy(c => c).ToList();
            bool isSearching = !string.IsNullOrWhiteSpace(filter);
            // Both the filter and every compared text are lowercased, giving case-insensitive
            // matching. An empty filter makes every Contains check true, so every template is
            // listed.
            filter = filter.ToLowerInvariant();

            foreach (string? cat in categories)
            {
                TreeNode node = new TreeNode(Services.Library.CategoryResolver.GetCategoryDisplayName(cat)) { Name = cat, Tag = "CATEGORY" };

                foreach (var t in _templates.Where(t => t.Category == cat).ToList())
                {
                    bool matchName = t.Name.ToLowerInvariant().Contains(filter) || Services.Library.CategoryResolver.GetSubcategoryDisplayName(t.Category, t.Name).ToLowerInvariant().Contains(filter);
                    bool matchBtn = false;

                    // Button labels are checked only when the name test fails during a search.
                    // This generates the template's buttons through the cache, so the first search
                    // that reaches a template pays for Generate.
                    if (isSearching && !matchName)
                    {
                        matchBtn = GetButtonsForTemplate(t).Any(b => b.Label.ToLowerInvariant().Contains(filter));
                    }

                    if (!isSearching || matchName || matchBtn)
                    {
                        TreeNode childNode = new TreeNode(Services.Library.CategoryResolver.GetSubcategoryDisplayName(t.Category, t.Name)) { Name = t.Name, Tag = t };
                        node.Nodes.Add(childNode);
                    }
                }

                // A category with no surviving templates is left out entirely, so a search that
                // matches nothing yields an empty tree.
                if (node.Nodes.Count > 0)
                {
                    _treeView.Nodes.Add(node);
                    // During a search, every matching category is fully expanded so the hits are
                    // visible without clicking.
                    if (isSearching && node.Nodes.Count > 0) node.ExpandAll();
                }
            }

            _treeView.EndUpdate();
            // Without a search, only the first category is opened, giving a compact default view.
            if (_treeView.Nodes.Count > 0 && !isSearching) _treeView.Nodes[0].Expand();
        }

        private void TxtSearch_TextChanged(object? sender, EventArgs e)
        {
            // Every keystroke rebuilds the tree from scratch, which replaces all nodes and drops
            // the current selection.
            LoadTree(_txtSearch.Text);
        }

        private void TreeView_AfterSelect(object? sender, TreeViewEventArgs e)
        {
            // A snapshot is taken before clearing, because Controls.Clear detaches the tiles
            // without disposing them. Disposing each container afterwards also disposes its button
            // and label, which fires the label's Disposed handler that frees its font.
            var oldTiles = _flpButtons.Controls.Cast<Control>().ToList();
            _flpButtons.Controls.Clear();
            oldTiles.ForEach(c => c.Dispose());
            _lblMetadata.Text = "";
            _btnImportPack.Visible = false;

            // Category nodes carry a string Tag, so selecting one leaves the tile area empty and
            // the import button hidden.
            if (e.Node?.Tag is PageTemplate template)
            {
                _lblMetadata.Text = template.Description;
                _btnImportPack.Visible = true;
                List<Models.Button> sample = GetButtonsForTemplate(template);
                // The search text also filters the tiles. If a search for "audio" listed a
                // template because its name matched, only buttons whose labels contain "audio" are
                // shown, which can be none.
                string filter = _txtSearch.Text.ToLowerInvariant();

                foreach (var btn in sample)
                {
                    if (string.IsNullOrWhiteSpace(filter) || btn.Label.ToLowerInvariant().Contains(filter))
                    {
                        _flpButtons.Controls.Add(CreateMacroButton(btn));
                    }
                }
            }
        }

        /// <summary>
        /// Generates a template's buttons at most once per name. Later calls return the same cached
        /// list instance, so callers must not modify it.
        /// </summary>
        private List<Models.Button> GetButtonsForTemplate(PageTemplate t)
        {
            if (_templateCache.ContainsKey(t.Name)) return _templateCache[t.Name];
            // Flattens the buttons of every generated page into one list and keeps only those with
            // an Action, since only those can be returned as a macro.
            var res = t.Generate().SelectMany(p => p.Buttons).Where(b => b.Action != null).ToList();
            _templateCache[t.Name] = res;
            return res;
        }

        /// <summary>
        /// Builds one 100×120 tile: a 100-pixel-high button docked at the top and a 20-pixel
        /// caption docked at the bottom showing the action's CommandType (empty when there is no
        /// action).
        /// </summary>
        private Control CreateMacroButton(Models.Button btn)
        {
            var tileWidth = 100;
            Panel container = new Panel
            {
                Width = tileWidth,
                Height = 120,
                Margin = new Padding(10),
                Cursor = Cursors.Hand
            };

            var b = new UI.Controls.RoundedButton
            {
                Text = btn.Label,
                Width = tileWidth,
                Height = 100,
                Dock = DockStyle.Top,
                FlatStyle = FlatStyle.Flat,
                Cursor = Cursors.Hand,
                TextAlign = ContentAlignment.MiddleCenter
            };
            b.FlatAppearance.BorderSize = 0;
            // A null BgColor falls back to "#444444". A colour string that ColorTranslator cannot
            // parse throws; the exception is swallowed, and the button keeps its default
            // background.
            try { b.BackColor = ColorTranslator.FromHtml(btn.BgColor ?? "#444444"); } catch { }
            b.ForeColor = Color.White;

            var emptyPage = new Models.Page();
            // IconService is handed a blank page because these sample buttons belong to no page in
            // the user's layout.
            Image? img = IconService.GetIconForButton(btn, emptyPage);
            if (img != null)
            {
                b.BackgroundImage = img;
                b.BackgroundImageLayout = ImageLayout.Zoom;
                // When an icon is present, the label moves to the bottom so it does not sit over
                // the zoomed image.
                b.TextAlign = ContentAlignment.BottomCenter;
            }

            Label lbl = new Label
            {
                Text = btn.Action?.CommandType ?? "",
                Font = new Font("Segoe UI", 8),
                ForeColor = ThemeManager.TextMuted,
                Dock = DockStyle.Bottom,
                Height = 20,
                TextAlign = ContentAlignment.MiddleCenter
            };

            container.Controls.Add(b);
            container.Controls.Add(lbl);
            // The caption's own font goes with it; the icon belongs to the icon cache and stays.
            lbl.Disposed += (s, e) => lbl.Font.Dispose();

            // The button, the caption and the container itself each select the same macro, so a
            // click anywhere on the tile returns it.
            b.Click += (s, e) => { SelectedMacro = btn; DialogResult = DialogResult.OK; Close(); };
            lbl.Click += (s, e) => { SelectedMacro = btn; DialogResult = DialogResult.OK; Close(); };
            container.Click += (s, e) => { SelectedMacro = btn; DialogResult = DialogResult.OK; Close(); };

            return container;
        }

        private void BtnImportPack_Click(object? sender, EventArgs e)
        {
            // Only acts when a template node is selected; with a category node or no selection,
            // the click does nothing and the form stays open.
            if (_treeView.SelectedNode?.Tag is PageTemplate template)
            {
                SelectedTemplate = template;
                DialogResult = DialogResult.Yes; // Using Yes to signify Bulk Import
                Close();
            }
        }
    }
}
