/*
 * Shows a profile's pages in a desktop window as a button grid, so buttons can be tried without a
 * device. Pages are sorted by OrderIndex into _orderedPages; _currentPage is the page shown, and
 * every change of it is followed by RenderGrid, which rebuilds the grid and refreshes the header
 * arrows and title. Page changes come from the arrow buttons, the Left/Right keys and buttons
 * whose action is PAGE_NAV. Other button actions go through a dispatcher guarded by a validator
 * that is loaded from this profile, and an error result or exception is logged and shown in a
 * message box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Execution;
using MacroDeck.Windows.Services;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI.Forms
{
    /// <summary>
    /// Virtual desktop deck emulating the device button grid layout.
    /// </summary>
    public class VirtualDeckForm : Form
    {
        /// <summary>
        /// Profile whose pages are shown; its action set is given to the validator once, when the
        /// form is built.
        /// </summary>
        private readonly Profile _profile;
        /// <summary>
        /// Page currently drawn; always set before RenderGrid runs, falling back to an empty Page
        /// when the profile has none.
        /// </summary>
        private Page _currentPage;
        private readonly ActionDispatcher _dispatcher;
        private readonly ActionValidator _validator;

        // UI Components
        private TableLayoutPanel _grid;
        private Label _lblPageName;
        private Controls.RoundedButton _btnPrev;
        private Controls.RoundedButton _btnNext;
        /// <summary>
        /// Pages in OrderIndex order; page position and Prev/Next bounds are computed against this
        /// list.
        /// </summary>
        private List<Page> _orderedPages;

        public VirtualDeckForm(Profile profile, string startPageId)
        {
            try { this.Icon = new Icon(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "icon.ico")); } catch { }
            this.KeyPreview = true;
            _profile = profile;
            _orderedPages = _profile.Pages.OrderBy(p => p.OrderIndex).ToList();

            // An unknown or null startPageId opens the first page by OrderIndex instead.
            _currentPage = _orderedPages.FirstOrDefault(p => p.Id == startPageId);
            if (_currentPage == null)
            {
                _currentPage = _orderedPages.FirstOrDefault() ?? new Page();
            }

            // The validator is loaded with the profile's actions before the dispatcher is built on
            // it.
            _validator = new ActionValidator();
            _validator.UpdateAuthorizedActions(_profile);
            _dispatcher = new ActionDispatcher(_validator);

            // The controls must exist before RenderGrid, which writes to _grid, _btnPrev, _btnNext
            // and _lblPageName.
            InitializeComponent();
            RenderGrid();
        }

        private void InitializeComponent()
        {
            this.Text = Core.LocalizationManager.GetString("App_SimTitle");
            this.Size = new Size(800, 480); // Wide form for desktop simulation
            this.StartPosition = FormStartPosition.CenterParent;
            this.BackColor = Color.Black;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;

            // Main container
            var mainLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(10),
                RowCount = 3,
                ColumnCount = 1
            };
            mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize)); // Header navigation
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100)); // Grid body
            mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));  // Footer hints
            this.Controls.Add(mainLayout);

            // Header Navigation
            var headerPanel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                Height = 40,
                RowCount = 1,
                ColumnCount = 3,
                Margin = new Padding(0, 0, 0, 10)
            };
            headerPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            headerPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            headerPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40));
            mainLayout.Controls.Add(headerPanel, 0, 0);

            // Prev Button
            _btnPrev = UIFactory.CreatePrimaryButton("◀");
            _btnPrev.Dock = DockStyle.Fill;
            _btnPrev.Click += (s, e) => NavigateTo(-1);
            headerPanel.Controls.Add(_btnPrev, 0, 0);

            // Title
            _lblPageName = new Label
            {
                Dock = DockStyle.Fill,
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 12, FontStyle.Bold),
                TextAlign = ContentAlignment.MiddleCenter
            };
            headerPanel.Controls.Add(_lblPageName, 1, 0);

            // Next Button
            _btnNext = UIFactory.CreatePrimaryButton("▶");
            _btnNext.Dock = DockStyle.Fill;
            _btnNext.Click += (s, e) => NavigateTo(1);
            headerPanel.Controls.Add(_btnNext, 2, 0);

            // Emulate real device grid inside native canvas
            _grid = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                Margin = new Padding(0)
            }.SetThemeRole(Themes.ThemeRole.SurfaceHighlight);
            mainLayout.Controls.Add(_grid, 0, 1);

            // Footer hints
            var lblHints = new Label
            {
                Text = "←/→ Change page, Esc Close",
                Dock = DockStyle.Fill,
                ForeColor = Color.Gray,
                Font = new Font("Segoe UI", 9, FontStyle.Regular),
                TextAlign = ContentAlignment.MiddleCenter,
                Margin = new Padding(0, 5, 0, 0),
                Height = 20
            };
            mainLayout.Controls.Add(lblHints, 0, 2);
        }

        /// <summary>
        /// Moves by offset within _orderedPages without wrapping: with 3 pages at index 2, offset
        /// +1 gives 3, which is out of range, so nothing changes. A current page missing from the
        /// list counts as index 0.
        /// </summary>
        private void NavigateTo(int offset)
        {
            if (_orderedPages == null || _orderedPages.Count == 0) return;
            int currIdx = _orderedPages.IndexOf(_currentPage);
            if (currIdx == -1) currIdx = 0;

            int newIdx = currIdx + offset;
            if (newIdx >= 0 && newIdx < _orderedPages.Count)
            {
                _currentPage = _orderedPages[newIdx];
                RenderGrid();
            }
        }

        /// <summary>
        /// Escape closes the form; Left/Right move a page only when the matching header arrow is
        /// enabled, which mirrors the bounds set in RenderGrid.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Left)
            {
                if (_btnPrev.Enabled) NavigateTo(-1);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Right)
            {
                if (_btnNext.Enabled) NavigateTo(1);
                e.Handled = true;
            }
            // KeyPreview is on, so these keys reach the form before the focused deck button; the
            // arrows come through ProcessCmdKey below.
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Arrow keys are dialog keys that move focus between the buttons before any KeyDown, so
        /// they are taken here and handled as a KeyDown of the form.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only Left and Right are taken over; returning true stops them from moving focus
            // between buttons, and every other key takes the normal path.
            if (keyData != Keys.Left && keyData != Keys.Right) return base.ProcessCmdKey(ref msg, keyData);
            OnKeyDown(new KeyEventArgs(keyData));
            return true;
        }

        /// <summary>
        /// Rebuilds the grid for _currentPage: removes and disposes the old buttons, sizes rows and
        /// columns evenly, then places each button by its cell and span.
        /// </summary>
        private void RenderGrid()
        {
            // Clear Grid
            while (_grid.Controls.Count > 0) _grid.Controls[0].Dispose();
            _grid.Controls.Clear();
            _grid.RowStyles.Clear();
            _grid.ColumnStyles.Clear();

            // Nav status
            int currIdx = _orderedPages.IndexOf(_currentPage);
            // At index 0 of 5 pages Prev is disabled and Next is enabled; at index 4 Next is
            // disabled. A page not in the list (-1) disables both.
            _btnPrev.Enabled = currIdx > 0;
            _btnNext.Enabled = currIdx < _orderedPages.Count - 1 && currIdx >= 0;
            // For the second of 5 pages named "Media" the title reads "Page 2 of 5 - Media"; a
            // page outside the list shows only its name.
            _lblPageName.Text = currIdx >= 0 && _orderedPages.Count > 0 
                ? $"Page {currIdx + 1} of {_orderedPages.Count} - {_currentPage.Name}"
                : _currentPage.Name;

            _grid.RowCount = _currentPage.Rows;
            _grid.ColumnCount = _currentPage.Columns;

            // Configure dimensions
            for (int r = 0; r < _grid.RowCount; r++)
                _grid.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / _grid.RowCount));
            for (int c = 0; c < _grid.ColumnCount; c++)
                _grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / _grid.ColumnCount));

            foreach (var btnModel in _currentPage.Buttons)
            {
                // Buttons whose row or column is past the page's grid are not drawn.
                if (btnModel.Row >= _grid.RowCount || btnModel.Col >= _grid.ColumnCount) continue;

                var btnControl = CreateSimulatorButton(btnModel);
                _grid.Controls.Add(btnControl, btnModel.Col, btnModel.Row);
                // Spans are cut to what fits: in 3 columns a button at column 2 with ColSpan 2
                // gets Math.Min(2, 1) = 1.
                _grid.SetRowSpan(btnControl, Math.Min(btnModel.RowSpan, _grid.RowCount - btnModel.Row));
                _grid.SetColumnSpan(btnControl, Math.Min(btnModel.ColSpan, _grid.ColumnCount - btnModel.Col));
            }
        }

        /// <summary>
        /// Builds one clickable tile from a button model, with its colours, optional icon and
        /// action.
        /// </summary>
        private System.Windows.Forms.Button CreateSimulatorButton(Models.Button btnModel)
        {
            var btn = new System.Windows.Forms.Button
            {
                Dock = DockStyle.Fill,
                Margin = Themes.ThemeManager.ButtonMargin,
                FlatStyle = FlatStyle.Flat,
                Text = btnModel.Label,
                Cursor = Cursors.Hand,
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 10, FontStyle.Bold)
            };
            btn.FlatAppearance.BorderSize = 0;

            // Safely apply colors
            try { btn.BackColor = ColorTranslator.FromHtml(btnModel.BgColor ?? "#444444"); } catch { }
            try { btn.ForeColor = ColorTranslator.FromHtml(btnModel.TextColor ?? "#FFFFFF"); } catch { }

            // Icon rendering
            var iconImg = Services.IconService.GetIconForButton(btnModel, _currentPage);
            // With an icon, the image fills the tile zoomed and the label moves to the bottom so
            // both stay visible.
            if (iconImg != null)
            {
                btn.BackgroundImage = iconImg;
                btn.BackgroundImageLayout = ImageLayout.Zoom;
                btn.TextAlign = ContentAlignment.BottomCenter;
            }

            btn.Click += (s, e) => ExecuteButtonAction(btnModel);
            return btn;
        }

        /// <summary>
        /// Buttons with no action or an empty CommandType do nothing.
        /// </summary>
        private void ExecuteButtonAction(Models.Button btnModel)
        {
            if (btnModel.Action == null || string.IsNullOrEmpty(btnModel.Action.CommandType)) return;

            // Native Page navigation
            if (btnModel.Action.CommandType == "PAGE_NAV")
            {
                // A missing targetPageId or an id not in the profile leaves the page unchanged;
                // PAGE_NAV is never sent to the dispatcher.
                if (btnModel.Action.Payload != null && btnModel.Action.Payload.TryGetValue("targetPageId", out var targetId))
                {
                    var target = _profile.Pages.FirstOrDefault(p => p.Id == targetId);
                    if (target != null)
                    {
                        _currentPage = target;
                        RenderGrid();
                    }
                }
                return;
            }

            // Dispatch emulated action
            try
            {
                // The payload dictionary is turned into a JsonElement; a null payload becomes an
                // empty JSON object.
                var env = new Envelope
                {
                    CommandType = btnModel.Action.CommandType,
                    Payload = System.Text.Json.JsonSerializer.SerializeToElement(btnModel.Action.Payload ?? new Dictionary<string, string>())
                };
                var res = _dispatcher.Dispatch(env);
                if (res.Status == "ERROR")
                {
                    // The whole payload text is the fallback detail; an object payload with a
                    // "message" string replaces it with that message.
                    string errDetail = res.Payload?.ToString() ?? Core.LocalizationManager.GetString("Sim_UnknownError");
                    try
                    {
                        if (res.Payload is { ValueKind: System.Text.Json.JsonValueKind.Object } pElem &&
                            pElem.TryGetProperty("message", out var msgElem))
                        {
                            errDetail = msgElem.GetString() ?? errDetail;
                        }
                    }
                    catch { }

                    AppLogger.Log("VirtualDeckForm", string.Format(Core.LocalizationManager.GetString("Sim_ErrorFormat"), errDetail), "ERROR");
                    MessageBox.Show(string.Format(Core.LocalizationManager.GetString("Sim_ErrorFormat"), errDetail), 
                        Core.LocalizationManager.GetString("Sim_ActionError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // Covers failures in building the envelope or in dispatching, reported the same
                // way as an error result.
                AppLogger.Log("VirtualDeckForm", string.Format(Core.LocalizationManager.GetString("Sim_ExecutionFailed"), ex.Message), "ERROR");
                MessageBox.Show(string.Format(Core.LocalizationManager.GetString("Sim_ExecutionFailed"), ex.Message), 
                    Core.LocalizationManager.GetString("Sim_ActionError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
