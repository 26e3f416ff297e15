/*
 * Holds the editor's behavior: fitting the preview panel, loading profiles and pages into the
 * selectors, rebuilding the grid, moving data between grid, editor and model, turning images into
 * icon data, and the profile and page commands. Selection cascades from LoadProfilesList to the
 * profile list handler, to LoadPagesCombo, to the page handler, and to RenderGrid, which always
 * clears the editor. Editor fields and _tempIconRef are copied onto the model only by
 * BtnApplyButton_Click. Profiles reach the repository through Save, Deploy and Add profile, while
 * delete goes straight to it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using MacroDeck.Windows.Services;
using MacroDeck.Windows.Models;
using Button = System.Windows.Forms.Button;

namespace MacroDeck.Windows.UI
{
    public partial class LayoutEditorForm : Form
    {
        /// <summary>
        /// List entry whose Text can carry the active-profile suffix and whose Profile is the
        /// object that becomes active on selection.
        /// </summary>
        private class ProfileItem { public Profile Profile { get; set; } = null!; public override string ToString() => Text; public string Text { get; set; } = string.Empty; }
        /// <summary>
        /// Combo entry that shows the page name, or "Unnamed" when the name is null.
        /// </summary>
        private class PageItem { public Page Page { get; set; } = null!; public override string ToString() => Page.Name ?? "Unnamed"; }

        /// <summary>
        /// Fits the largest rectangle of the target ratio inside the body less a 20 px margin on
        /// each side, then centers it. For a 700x500 body in landscape: available 660x460, ratio
        /// 1.43 &lt; 1.78, so width 660, height (int)(660/1.78) = 371, x = 20, y = 64.
        /// </summary>
        private void UpdatePhonePreviewBounds()
        {
            // Guards calls made before InitializeComponents has created both panels.
            if (_pnlCenterBody == null || _pnlPhonePreview == null) return;

            int bodyWidth = _pnlCenterBody.Width;
            int bodyHeight = _pnlCenterBody.Height;

            int paddingX = 20;
            int paddingY = 20;

            int availWidth = bodyWidth - paddingX * 2;
            int availHeight = bodyHeight - paddingY * 2;

            // A body smaller than the margins keeps the previous bounds.
            if (availWidth <= 0 || availHeight <= 0) return;

            // Landscape = 16:9, Portrait = 9:16
            float targetRatio = _isPortrait ? (9f / 16f) : (16f / 9f);

            int phoneWidth, phoneHeight;

            // Wider than the target means height is the limit; otherwise width is.
            if ((float)availWidth / availHeight > targetRatio)
            {
                phoneHeight = availHeight;
                phoneWidth = (int)(phoneHeight * targetRatio);
            }
            else
            {
                phoneWidth = availWidth;
                phoneHeight = (int)(phoneWidth / targetRatio);
            }

            int x = (bodyWidth - phoneWidth) / 2;
            int y = (bodyHeight - phoneHeight) / 2;

            _pnlPhonePreview.Bounds = new Rectangle(x, y, phoneWidth, phoneHeight);
        }

        /// <summary>
        /// Rebuilds the list from the repository and marks the config's active profile with a
        /// suffix. It reselects the requested id, or else the first entry, which fires the
        /// selection handler. Each call replaces the profile objects with fresh ones, so unsaved
        /// edits to earlier objects are not carried over. With no profiles, nothing is selected and
        /// _activeProfile keeps its old value.
        /// </summary>
        private void LoadProfilesList(string? selectProfileId = null) { _lstProfiles.Items.Clear(); var all = _repo.LoadAllProfiles(); var config = _repo.LoadConfig(); foreach (var p in all) { string suffix = p.Id == config.ActiveProfileId ? Core.LocalizationManager.GetString("Lay_ActiveMode") : ""; var item = new ProfileItem { Text = p.Name + suffix, Profile = p }; _lstProfiles.Items.Add(item); if (p.Id == selectProfileId) _lstProfiles.SelectedItem = item; } if (_lstProfiles.SelectedItem == null && _lstProfiles.Items.Count > 0) _lstProfiles.SelectedIndex = 0; }
        /// <summary>
        /// Ignores deselection; setting the name box also fires its TextChanged, which writes the
        /// same name back.
        /// </summary>
        private void LstProfiles_SelectedIndexChanged(object? sender, EventArgs e) { if (_lstProfiles.SelectedItem is ProfileItem item) { _activeProfile = item.Profile; _txtProfileName.Text = _activeProfile.Name; LoadPagesCombo(); } }
        /// <summary>
        /// Same pattern as the profile list: reselect by id or fall back to the first page. With no
        /// active profile the combo is left empty and _activePage is unchanged.
        /// </summary>
        private void LoadPagesCombo(string? selectPageId = null) { _cmbPages.Items.Clear(); if (_activeProfile == null) return; foreach (var p in _activeProfile.Pages) { var item = new PageItem { Page = p }; _cmbPages.Items.Add(item); if (p.Id == selectPageId) _cmbPages.SelectedItem = item; } if (_cmbPages.SelectedItem == null && _cmbPages.Items.Count > 0) _cmbPages.SelectedIndex = 0; }
        /// <summary>
        /// Detaches the size handler while loading the spinners. Otherwise setting rows first would
        /// fire it with the previous page's column value and overwrite the new page's columns. Rows
        /// and Columns must be within 1..20 or setting Value throws.
        /// </summary>
        private void CmbPages_SelectedIndexChanged(object? sender, EventArgs e) { if (_cmbPages.SelectedItem is PageItem item) { _activePage = item.Page; _numRows.ValueChanged -= GridSize_ValueChanged; _numCols.ValueChanged -= GridSize_ValueChanged; _numRows.Value = _activePage.Rows; _numCols.Value = _activePage.Columns; _numRows.ValueChanged += GridSize_ValueChanged; _numCols.ValueChanged += GridSize_ValueChanged; RenderGrid(); } }
        /// <summary>
        /// Buttons outside the new size stay in the page's Buttons list; they are just not drawn
        /// until the grid grows again.
        /// </summary>
        private void GridSize_ValueChanged(object? sender, EventArgs e) { if (_activePage != null) { _activePage.Rows = (int)_numRows.Value; _activePage.Columns = (int)_numCols.Value; RenderGrid(); } }

        /// <summary>
        /// Disposing a child removes it from _grid.Controls, so the loop drains the collection and
        /// frees the old buttons and their handlers.
        /// </summary>
        private void RenderGrid()
        {
            while (_grid.Controls.Count > 0) _grid.Controls[0].Dispose();
            _grid.Controls.Clear();
            _grid.RowStyles.Clear();
            _grid.ColumnStyles.Clear();
            // With no active page the grid stays empty and the editor is not cleared.
            if (_activePage == null) return;

            _grid.RowCount = _activePage.Rows;
            _grid.ColumnCount = _activePage.Columns;

            // Equal percentage rows and columns, for example 4 rows get 25% each.
            for (int r = 0; r < _activePage.Rows; r++)
                _grid.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / _activePage.Rows));
            for (int c = 0; c < _activePage.Columns; c++)
                _grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / _activePage.Columns));

            for (int r = 0; r < _activePage.Rows; r++)
            {
                for (int c = 0; c < _activePage.Columns; c++)
                {
                    // Only the first button found for a cell is shown; any other button at the
                    // same cell is hidden.
                    var btnData = _activePage.Buttons.FirstOrDefault(b => b.Row == r && b.Col == c);
                    var uiBtn = new Button { Dock = DockStyle.Fill, Margin = new Padding(2), FlatStyle = FlatStyle.Flat };
                    
                    if (btnData != null)
                    {
                        uiBtn.Text = btnData.Label;
                        uiBtn.Tag = btnData;
                        // A null color falls back to "#444444"; text FromHtml cannot parse throws
                        // and is ignored, leaving the default color.
                        try { uiBtn.BackColor = ColorTranslator.FromHtml(btnData.BgColor ?? "#444444"); } catch { }

                        // Draw Icon in Designer
                        var img = MacroDeck.Windows.Services.IconService.GetIconForButton(btnData, _activePage);
                        // With an icon, the label moves to the bottom so it does not cover the
                        // image.
                        if (img != null)
                        {
                            uiBtn.BackgroundImage = img;
                            uiBtn.BackgroundImageLayout = ImageLayout.Zoom;
                            uiBtn.TextAlign = ContentAlignment.BottomCenter;
                        }

                        uiBtn.Click += GridButton_Click;
                    }
                    else
                    {
                        uiBtn.Text = "+";
                        // Empty cells carry their position as Point(row, col), so X is the row and
                        // Y the column; GridButton_Click reads it the same way.
                        uiBtn.Tag = new Point(r, c);
                        uiBtn.BackColor = Color.LightGray;
                        uiBtn.Click += GridButton_Click;
                    }
                    // TableLayoutPanel.Add takes the column before the row.
                    _grid.Controls.Add(uiBtn, c, r);
                }
            }
            // Every redraw deselects and clears the editor, including the ones after Apply, Delete
            // and adding a cell.
            EnablePropertyEditor(false);
        }

        /// <summary>
        /// Dispatches on the cell's Tag: a model button opens it for editing, and a Point creates a
        /// new button there.
        /// </summary>
        private void GridButton_Click(object? sender, EventArgs e)
        {
            var btn = sender as Button; if (btn == null) return;
            if (btn.Tag is Models.Button bData)
            {
                _selectedButton = bData;
                // Resets the preset combo so it shows "None" for the newly selected button.
                _cmbPresets.SelectedIndex = 0;
                _txtBtnLabel.Text = bData.Label; _txtBtnColor.Text = bData.BgColor;
                
                // Keyboard macros read the "keys" entry and anything else reads "path"; a missing
                // entry or a null Action gives an empty field.
                if (bData.Action?.CommandType == "KEYBOARD_MACRO") {
                    _cmbActionType.SelectedIndex = 1;
                    _txtBtnPath.Text = bData.Action?.Payload.ContainsKey("keys") == true ? bData.Action.Payload["keys"] : "";
                } else {
                    _cmbActionType.SelectedIndex = 0;
                    _txtBtnPath.Text = bData.Action?.Payload.ContainsKey("path") == true ? bData.Action.Payload["path"] : "";
                }

                // Throws if the stored Row or Col lies outside the spinners' 0..19 range.
                _numBtnRow.Value = bData.Row; _numBtnCol.Value = bData.Col;
                // Copies the model's icon into the pending slot so the editor can change it
                // without touching the model. The preview reads the type and path set above, so
                // this must come after them.
                _tempIconRef = bData.IconRef; UpdateIconPreview();
                // Enabled last so auto-extract can follow the action type chosen above.
                EnablePropertyEditor(true);
            }
            else if (btn.Tag is Point pos)
            {
                if (_activePage != null)
                {
                    // The new button is added to the model at once with default label, color and
                    // an empty launch path. The redraw deselects it, so it must be clicked again
                    // to edit.
                    var newBtn = new Models.Button { Id = Guid.NewGuid().ToString(), Row = pos.X, Col = pos.Y, Label = Core.LocalizationManager.GetString("LE_NewButton") ?? "New Button", BgColor = "#444444", Action = new ActionItem { CommandType = "LAUNCH_APP", Payload = new Dictionary<string, string> { { "path", "" } } } };
                    _activePage.Buttons.Add(newBtn); RenderGrid();
                }
            }
        }

        /// <summary>
        /// Disabling also resets every field, the pending icon and _selectedButton, so Apply or
        /// Delete cannot act on a stale selection.
        /// </summary>
        private void EnablePropertyEditor(bool enable)
        {
            _cmbPresets.Enabled = enable;
            _txtBtnLabel.Enabled = enable; _txtBtnColor.Enabled = enable; _cmbActionType.Enabled = enable; _txtBtnPath.Enabled = enable;
            _numBtnRow.Enabled = enable; _numBtnCol.Enabled = enable; _btnBrowseIcon.Enabled = enable; _btnSysIcon.Enabled = enable; _btnRemoveIcon.Enabled = enable;
            _btnApplyButton.Enabled = enable; _btnDeleteButton.Enabled = enable;
            
            if (enable) {
                // Auto-extract follows the action type instead of the flag.
                _btnAutoExtractIcon.Enabled = _cmbActionType.SelectedIndex == 0;
            } else {
                _btnAutoExtractIcon.Enabled = false;
                // Setting -1 fires both combo handlers: the preset guard returns, and the action
                // handler takes its keyboard branch.
                _cmbPresets.SelectedIndex = -1;
                _cmbActionType.SelectedIndex = -1;
                _txtBtnLabel.Text = "";
                _txtBtnColor.Text = "";
                _txtBtnPath.Text = "";
                _numBtnRow.Value = 0;
                _numBtnCol.Value = 0;
                _tempIconRef = null;
                // Refreshes the preview with no icon and an empty path.
                UpdateIconPreview();
                _selectedButton = null;
            }
        }

        /// <summary>
        /// Failures loading the file are shown with the exception message. The source image is
        /// disposed after encoding, since EncodeAndSetIcon draws it into its own bitmap.
        /// </summary>
        private void BtnBrowseIcon_Click(object? sender, EventArgs e) { using var ofd = new OpenFileDialog { Filter = Core.LocalizationManager.GetString("Filter_Image") }; if (ofd.ShowDialog() == DialogResult.OK) { try { using var img = Image.FromFile(ofd.FileName); EncodeAndSetIcon(img); } catch (Exception ex) { MessageBox.Show(Core.LocalizationManager.GetString("Lay_MsgLoadImageFailed") + ex.Message); } } }
        
        /// <summary>
        /// A null sender marks a call from the preset handler; then every failure returns without a
        /// message box.
        /// </summary>
        private void BtnAutoExtractIcon_Click(object? sender, EventArgs e)
        {
            string path = _txtBtnPath.Text;
            if (string.IsNullOrWhiteSpace(path))
            {
                if (sender != null) MessageBox.Show(Core.LocalizationManager.GetString("Lay_MsgAppPathFirst"));
                return;
            }

            // An empty result means the file was not found by any of the lookups.
            string resolvedPath = ResolveAppPath(path);
            if (string.IsNullOrEmpty(resolvedPath))
            {
                if (sender != null) MessageBox.Show(string.Format(Core.LocalizationManager.GetString("Lay_ExeNotFound"), path));
                return;
            }

            try
            {
                // Reads the icon the shell associates with the file, which is then encoded like
                // any other image.
                using var icon = Icon.ExtractAssociatedIcon(resolvedPath);
                if (icon != null)
                {
                    using var bmp = icon.ToBitmap();
                    EncodeAndSetIcon(bmp);
                }
                else if (sender != null) MessageBox.Show(Core.LocalizationManager.GetString("Lay_MsgNoIcon"));
            }
            catch (Exception ex) { if (sender != null) MessageBox.Show(Core.LocalizationManager.GetString("Lay_MsgExtractFailed") + ex.Message); }
        }

        /// <summary>
        /// Tries the text as a path, then with ".exe" appended, then the same file name in each
        /// PATH folder, and returns an empty string if none exists. Relative names are first
        /// checked against the current directory. A value with arguments after the file name is
        /// tested as one whole name.
        /// </summary>
        private string ResolveAppPath(string path)
        {
            // The path as given
            if (File.Exists(path)) return path;
            
            // The path with .exe added
            if (!path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                if (File.Exists(path + ".exe")) return path + ".exe";
            }
            else if (File.Exists(path)) return path;

            // The folders of PATH (for example spotify.exe, steam.exe)
            string? envPath = Environment.GetEnvironmentVariable("PATH");
            if (envPath != null)
            {
                // Appends ".exe" unless the name already ends with it, ignoring case.
                string fileName = path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? path : path + ".exe";
                foreach (var dir in envPath.Split(Path.PathSeparator))
                {
                    // A malformed PATH entry is skipped instead of ending the search.
                    try
                    {
                        string fullPath = Path.Combine(dir, fileName);
                        if (File.Exists(fullPath)) return fullPath;
                    }
                    catch { }
                }
            }
            
            return string.Empty;
        }

        /// <summary>
        /// Stretches the image to 128x128 without keeping its aspect ratio, so a 256x128 image ends
        /// up squeezed horizontally. The result is saved as PNG and stored as a base64 data URI in
        /// the pending icon, replacing any earlier one.
        /// </summary>
        private void EncodeAndSetIcon(Image img)
        {
            int size = 128;
            using var bmp = new Bitmap(size, size);
            using (var g = Graphics.FromImage(bmp))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(img, 0, 0, size, size);
            }
            using var ms = new MemoryStream();
            bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            _tempIconRef = "data:image/png;base64," + Convert.ToBase64String(ms.ToArray());
            UpdateIconPreview();
        }

        /// <summary>
        /// Clears only the pending icon; Apply then stores an empty IconRef.
        /// </summary>
        private void BtnRemoveIcon_Click(object? sender, EventArgs e) { _tempIconRef = null; UpdateIconPreview(); }
        
        /// <summary>
        /// Builds a throwaway button from the pending icon, the current action type and the path
        /// text, and shows whatever IconService returns for it. The text is always passed under
        /// "path", even for keyboard macros.
        /// </summary>
        private void UpdateIconPreview() { 
            _picIconPreview.Image = null;
            var tempBtn = new Models.Button { 
                IconRef = _tempIconRef ?? "", 
                Action = new ActionItem { 
                    CommandType = _cmbActionType.SelectedIndex == 1 ? "KEYBOARD_MACRO" : "LAUNCH_APP", 
                    Payload = new Dictionary<string, string> { { "path", _txtBtnPath.Text } } 
                } 
            };
            
            var img = MacroDeck.Windows.Services.IconService.GetIconForButton(tempBtn, _activePage);
            if (img != null) _picIconPreview.Image = img;
        }

        /// <summary>
        /// If the new cell is taken, the two buttons swap places. For example, moving (0,0) to
        /// (1,2) while another button sits at (1,2) puts that one at (0,0). Then the fields, icon
        /// and a new one-entry action replace the button's old values, and the redraw clears the
        /// editor.
        /// </summary>
        private void BtnApplyButton_Click(object? sender, EventArgs e) { 
            if (_selectedButton != null && _activePage != null)
            {
                int newRow = (int)_numBtnRow.Value; int newCol = (int)_numBtnCol.Value;
                if (newRow != _selectedButton.Row || newCol != _selectedButton.Col) {
                    var other = _activePage.Buttons.FirstOrDefault(b => b.Row == newRow && b.Col == newCol);
                    if (other != null) { other.Row = _selectedButton.Row; other.Col = _selectedButton.Col; }
                    _selectedButton.Row = newRow; _selectedButton.Col = newCol;
                }
                _selectedButton.Label = _txtBtnLabel.Text; _selectedButton.BgColor = _txtBtnColor.Text; 
                _selectedButton.IconRef = _tempIconRef ?? "";
                string actionType = _cmbActionType.SelectedIndex == 1 ? "KEYBOARD_MACRO" : "LAUNCH_APP";
                // Apply replaces the whole Payload, so any entries other than this one key are
                // dropped.
                string payloadKey = actionType == "LAUNCH_APP" ? "path" : "keys";
                _selectedButton.Action = new ActionItem { CommandType = actionType, Payload = new Dictionary<string, string> { { payloadKey, _txtBtnPath.Text } } };
                RenderGrid();
            }
        }

        /// <summary>
        /// Removes the button from the in-memory page only; Save or Deploy persists the change.
        /// </summary>
        private void BtnDeleteButton_Click(object? sender, EventArgs e) { if (_selectedButton != null && _activePage != null) { _activePage.Buttons.Remove(_selectedButton); RenderGrid(); } }
        /// <summary>
        /// Saves, reloads the list to reselect the same profile as a fresh object, then confirms.
        /// </summary>
        private void BtnSave_Click(object? sender, EventArgs e) { if (_activeProfile != null) { _repo.SaveProfile(_activeProfile); LoadProfilesList(_activeProfile.Id); MessageBox.Show(Core.LocalizationManager.GetString("Lay_MsgProfileSaved")); } }
        /// <summary>
        /// The button is disabled while the deploy runs and re-enabled in finally. Any exception is
        /// shown instead of escaping the async void handler. With no active profile, only the
        /// deploy runs.
        /// </summary>
        private async void BtnDeploy_Click(object? sender, EventArgs e) { var btn = sender as Button; if (btn != null) btn.Enabled = false; try { if (_activeProfile != null) {
                _repo.SaveProfile(_activeProfile); // Save it formally before deploying
                // Marks this profile as the config's active one before deploying.
                var config = _repo.LoadConfig(); config.ActiveProfileId = _activeProfile.Id; _repo.SaveConfig(config);
                // Reloads the list so the active suffix moves to this profile.
                LoadProfilesList(_activeProfile.Id);
            }
            // A success message appears only after the deploy completes.
            await _deployer.DeployActiveProfileAsync();  MessageBox.Show(Core.LocalizationManager.GetString("Lay_MsgDeploySuccess")); } catch (Exception ex) { MessageBox.Show(Core.LocalizationManager.GetString("Lay_MsgDeployError") + ex.Message); } finally { if (btn != null) btn.Enabled = true; } }

        private void BtnAddProfile_Click(object? sender, EventArgs e) { 
            // Portrait gives a 4-row by 2-column page and landscape a 2-row by 4-column page.
            int rows = _isPortrait ? 4 : 2;
            int cols = _isPortrait ? 2 : 4;
            var newProf = new Profile { Id = Guid.NewGuid().ToString(), Name = Core.LocalizationManager.GetString("Prof_NewProfile"), Pages = new List<Page> { new Page { Id = Guid.NewGuid().ToString(), Name = Core.LocalizationManager.GetString("Gen_Page1"), Rows = rows, Columns = cols } } }; 
            // Saved at once, then selected through the list reload.
            _repo.SaveProfile(newProf); LoadProfilesList(newProf.Id); 
        }

        /// <summary>
        /// Deletes without asking, then selects the first remaining profile; when none remains, the
        /// pages and the grid are emptied.
        /// </summary>
        private void BtnDelProfile_Click(object? sender, EventArgs e) { if (_activeProfile != null) { _repo.DeleteProfile(_activeProfile.Id); _activeProfile = null; _activePage = null; LoadProfilesList(); if (_activeProfile == null) { LoadPagesCombo(); RenderGrid(); } } }
        
        /// <summary>
        /// The page is added in memory only; the new page name is built from the count, so a third
        /// page gets 3.
        /// </summary>
        private void BtnAddPage_Click(object? sender, EventArgs e) { 
            if (_activeProfile != null) { 
                int rows = _isPortrait ? 4 : 2;
                int cols = _isPortrait ? 2 : 4;
                var newPg = new Page { Id = Guid.NewGuid().ToString(), Name = string.Format(Core.LocalizationManager.GetString("Lay_PageN")!, _activeProfile.Pages.Count + 1), Rows = rows, Columns = cols }; 
                // Reloading the combo selects the new page and renders its empty grid.
                _activeProfile.Pages.Add(newPg); LoadPagesCombo(newPg.Id); 
            } 
        }
        /// <summary>
        /// Refuses to remove the last page; after a removal the combo falls back to the first page.
        /// </summary>
        private void BtnDelPage_Click(object? sender, EventArgs e) { if (_activeProfile != null && _activePage != null && _activeProfile.Pages.Count > 1) { _activeProfile.Pages.Remove(_activePage); LoadPagesCombo(); } }
    }

}
