/*
 * Shows every stored profile as a row with its name, page and button counts, device assignment and
 * actions, and lets the user create, import, rename, clone, export, delete, deploy and assign
 * profiles. Profile and config data are read through the repository, and connected devices come
 * from the TCP manager. LoadProfiles is the one rebuild path: the constructor, becoming visible,
 * client updates and each edit action call it. It first builds a text signature of profiles,
 * sessions and assignments and skips the rebuild when nothing changed. Opening the layout editor
 * is left to whoever handles RequestLayoutEditorForProfile.
 */
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Services;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.UI.Themes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MacroDeck.Windows.UI.Views
{
    public class ProfilesView : UserControl
    {
        private readonly ProfileRepository _repo;
        private readonly LayoutDeployer _deployer;
        private readonly TcpServerManager _tcp;
        private TableLayoutPanel _tlpProfiles;
        
        /// <summary>
        /// Raised with the profile's id when a row's edit-layout button is clicked.
        /// </summary>
        public event EventHandler<string>? RequestLayoutEditorForProfile;

        /// <summary>
        /// Signature of the profiles, sessions and assignments that the current rows were built
        /// from; LoadProfiles compares against it to decide whether to rebuild.
        /// </summary>
        private string _lastProfileState = "";

        public ProfilesView(ProfileRepository repo, LayoutDeployer deployer, TcpServerManager tcp)
        {
            _repo = repo;
            _deployer = deployer;
            _tcp = tcp;

            this.Dock = DockStyle.Fill;
            this.SetThemeRole(ThemeRole.Background);
            this.ForeColor = ThemeManager.Text;

            InitializeUI();
            LoadProfiles();

            // Removing before adding keeps the handler subscribed only once.
            _tcp.OnClientsUpdated -= Tcp_OnClientsUpdated;
            _tcp.OnClientsUpdated += Tcp_OnClientsUpdated;
            // Unsubscribing on dispose stops the TCP manager from calling into a disposed view.
            this.Disposed += (s, e) => _tcp.OnClientsUpdated -= Tcp_OnClientsUpdated;

            // Reloading each time the view is shown is cheap when nothing changed, because
            // LoadProfiles returns early on an unchanged signature.
            this.VisibleChanged += (s, e) => { 
                if (this.Visible) LoadProfiles();
            };
        }

        private void Tcp_OnClientsUpdated()
        {
            // BeginInvoke needs a window handle, so updates that arrive before the handle exists
            // or after disposal are dropped.
            if (this.IsDisposed || !this.IsHandleCreated) return;
            // Client updates may arrive off the UI thread, so the rebuild is queued onto the UI
            // thread instead of touching controls directly.
            if (this.InvokeRequired) this.BeginInvoke(new Action(LoadProfiles));
            else this.LoadProfiles();
        }

        private void InitializeUI()
        {
            var header = new Panel { Dock = DockStyle.Top, Height = 100 };
            this.Controls.Add(header);

            var lblTitle = UIFactory.CreatePageTitle(LocalizationManager.GetString("Prof_PageTitle"));
            header.Controls.Add(lblTitle);

            var btnNew = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Prof_CreateNew"));
            btnNew.Size = new Size(180, 40);
            btnNew.FlatAppearance.BorderSize = 0;
            btnNew.Click += BtnNewProfile_Click;

            // Placement of the new button depends on the title's right edge, so the title is laid
            // out first.
            header.Controls.Add(lblTitle);
            lblTitle.PerformLayout();
            btnNew.Location = new Point(lblTitle.Right + 30, 30);
            header.Controls.Add(btnNew);

            var btnImport = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Prof_Import") ?? "Import Profile");
            btnImport.Size = new Size(180, 40);
            btnImport.FlatAppearance.BorderSize = 0;
            btnImport.Location = new Point(btnNew.Right + 20, 30);
            btnImport.Click += BtnImport_Click;
            header.Controls.Add(btnImport);

            _tlpProfiles = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                ColumnCount = 1,
                Padding = new Padding(20)
            }.SetThemeRole(ThemeRole.Background);
            _tlpProfiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.Controls.Add(_tlpProfiles);
            // Docking runs from the back of the z-order to the front, so moving the fill panel to
            // the front lets the top header dock first and the list take only the space below it.
            _tlpProfiles.BringToFront();
        }

        public void LoadProfiles()
        {
            AppLogger.IncrementEventCount("ProfilesView.LoadProfiles (Called)");
            var profiles = _repo.LoadAllProfiles();
            
            // Check if data matches what we have in UI (basic hash-like check)
            string currentState = string.Join("|", profiles.OrderBy(p => p.Id).Select(p => $"{p.Id}:{p.Name}:{p.Pages.Count}:{p.Pages.Sum(g => g.Buttons.Count)}"))
                + "#" + string.Join("|", _tcp.GetActiveSessions().Select(s => $"{s.DeviceId}:{s.DeviceName}"))
                + "#" + string.Join("|", _repo.LoadConfig().DeviceProfiles.OrderBy(d => d.Key).Select(d => $"{d.Key}:{d.Value}"));
            // The early return skips a rebuild only when the rows already exist and the profiles
            // (ids, names, page and button counts), the connected devices and the assignments are
            // unchanged, so the counts, target combos and assignment labels stay current.
            if (currentState == _lastProfileState && _tlpProfiles.Controls.Count > 0)
            {
                AppLogger.IncrementEventCount("ProfilesView.LoadProfiles (Skipped - Unchanged)");
                return;
            }
            
            AppLogger.LogSnapshot("ProfilesView", "Rebuilding Profiles UI (Before)");
            AppLogger.IncrementEventCount("ProfilesView.LoadProfiles (Rebuilding UI)");
            
            // The signature is stored before the rows are built, so the next call compares against
            // what is about to be shown.
            _lastProfileState = currentState;

            while (_tlpProfiles.Controls.Count > 0) _tlpProfiles.Controls[0].Dispose();
            _tlpProfiles.Controls.Clear();
            // Config supplies the active profile id that marks each row as active.
            var config = _repo.LoadConfig();

            // With no profiles, a single message label replaces the rows; this also keeps the
            // child count above zero for the skip check.
            if (profiles.Count == 0)
            {
                var lbl = new Label 
                { 
                    Text = LocalizationManager.GetString("Prof_NoProfiles"), 
                    Font = ThemeManager.HeaderFont, 
                    ForeColor = ThemeManager.TextMuted, 
                    AutoSize = true, 
                    Margin = new Padding(0, 20, 0, 0) 
                };
                _tlpProfiles.Controls.Add(lbl);
                return;
            }

            foreach (var profile in profiles)
            {
                bool isActive = profile.Id == config.ActiveProfileId;
                _tlpProfiles.Controls.Add(CreateProfileRow(profile, isActive));
            }
            
            AppLogger.LogSnapshot("ProfilesView", "Rebuilding Profiles UI (After)");
        }

        private TableLayoutPanel CreateProfileRow(Profile profile, bool isActive)
        {
            // The row sits in the single full-width column and is anchored left and right, so it
            // stretches with the list but never narrows below 700 pixels.
            var row = new TableLayoutPanel
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                MinimumSize = new Size(700, 0),
                Height = 80,
                Margin = new Padding(0, 0, 0, 10),
                ColumnCount = 3,
                RowCount = 1
            }.SetThemeRole(ThemeRole.Surface);
            
            // Name and assignment take 35% and 30% of the width left after the auto-sized action
            // column.
            row.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35));
            row.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
            row.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            row.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));

            // Name and stats container
            var leftTable = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2, // Name + Stats
                Margin = new Padding(15, 10, 10, 10)
            };
            leftTable.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            leftTable.RowStyles.Add(new RowStyle(SizeType.Percent, 50));

            var lblName = new Label 
            { 
                Text = profile.Name, 
                Font = ThemeManager.HeaderFont, 
                ForeColor = ThemeManager.Text, 
                AutoSize = false,
                AutoEllipsis = true,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.BottomLeft
            };
            leftTable.Controls.Add(lblName, 0, 0);

            int pageCount = profile.Pages.Count;
            int buttonCount = profile.Pages.Sum(p => p.Buttons.Count);
            var lblStats = new Label 
            { 
                Text = $"{pageCount} Pages • {buttonCount} Buttons", 
                Font = ThemeManager.SmallFont, 
                ForeColor = ThemeManager.TextMuted, 
                AutoSize = false,
                AutoEllipsis = true,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.TopLeft
            };
            leftTable.Controls.Add(lblStats, 0, 1);

            row.Controls.Add(leftTable, 0, 0);

            // The profile is kept in Tag so the target-selection handler can find which profile
            // each row's assignment label belongs to.
            var lblAssigned = new Label 
            { 
                Font = ThemeManager.NormalFont, 
                ForeColor = ThemeManager.TextMuted, 
                AutoSize = false,
                AutoEllipsis = true,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Margin = new Padding(10),
                Tag = profile
            };
            UpdateAssignmentLabel(lblAssigned, profile);
            row.Controls.Add(lblAssigned, 1, 0);

            // Right-to-left flow puts the first-added control at the far right: the "..." button,
            // then edit, deploy, and finally the target combo on the left.
            var actionPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.RightToLeft,
                WrapContents = false,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(0, 20, 20, 0)
            };
            row.Controls.Add(actionPanel, 2, 0);

            var btnMore = CreateActionBtn("...");
            // A fixed width overrides the text-driven auto size for this short button.
            btnMore.Width = 35;
            btnMore.SetThemeRole(ThemeRole.SurfaceHighlight);
            btnMore.Click += (s, e) => ShowMoreMenu(btnMore, profile, isActive);
            actionPanel.Controls.Add(btnMore);

            var btnEdit = CreateActionBtn(LocalizationManager.GetString("Prof_EditLayout"));
            btnEdit.SetThemeRole(ThemeRole.SurfaceHighlight);
            btnEdit.Click += (s, e) => RequestLayoutEditorForProfile?.Invoke(this, profile.Id);
            actionPanel.Controls.Add(btnEdit);

            var btnDeploy = CreateActionBtn(LocalizationManager.GetString("Dash_Deploy"));
            btnDeploy.BackColor = ThemeManager.Accent;
            btnDeploy.Margin = new Padding(0,5,20,0);

            // Sessions whose id is "Unknown" are left out of the target list.
            var sessions = _tcp.GetActiveSessions().Where(s => s.DeviceId != "Unknown").ToList();
            var cmbTarget = new ComboBox { 
                DropDownStyle = ComboBoxStyle.DropDownList, 
                ForeColor = ThemeManager.Text, 
                Font = ThemeManager.NormalFont, 
                Margin = new Padding(0,5,8,0), 
                Width = 160 
            }.SetThemeRole(ThemeRole.SurfaceHighlight);
            UIFactory.DisableScroll(cmbTarget);
            cmbTarget.Items.Add(new ComboItem { Text = LocalizationManager.GetString("Lay_DeployToAll"), Id = "ALL" });
            foreach (var s in sessions) {
                var displayName = string.IsNullOrEmpty(s.DeviceName) ? s.DeviceId : s.DeviceName;
                cmbTarget.Items.Add(new ComboItem { Text = displayName, Id = s.DeviceId });
            }
            // The first entry is "ALL", so a new row always starts targeting every device.
            cmbTarget.SelectedIndex = 0;

            // Choosing a specific device assigns this profile to it immediately, replacing any
            // earlier assignment for that device, so every row's label is refreshed; picking "ALL"
            // changes no assignment until Deploy is pressed.
            cmbTarget.SelectionChangeCommitted += (s, e) =>
            {
                if (cmbTarget.SelectedItem is ComboItem item && item.Id != "ALL")
                {
                    var config = _repo.LoadConfig();
                    config.DeviceProfiles[item.Id] = profile.Id;
                    _repo.SaveConfig(config);
                    // Each row's assignment label sits in cell (1,0) and carries its profile in
                    // Tag, which lets every row be refreshed without a rebuild.
                    foreach (var label in _tlpProfiles.Controls.OfType<TableLayoutPanel>().Select(r => r.GetControlFromPosition(1, 0)).OfType<Label>())
                        UpdateAssignmentLabel(label, (Profile)label.Tag);
                }
            };

            // Deploy sends to all devices or to the chosen device, shows the result message, and
            // refreshes only this row's label on success; any exception from the deployer is
            // caught and shown as an error.
            btnDeploy.Click += async (s, e) =>
            {
                if (cmbTarget.SelectedItem is ComboItem item)
                {
                    try {
                        if (item.Id == "ALL")
                        {
                            var res = await _deployer.DeploySpecificProfileToAllAsync(profile.Id);
                            if (res.Success) { UpdateAssignmentLabel(lblAssigned, profile); MessageBox.Show(res.Message); }
                            else MessageBox.Show(res.Message, LocalizationManager.GetString("Prof_DeployTitle") ?? "Deploy", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            var res = await _deployer.DeploySpecificProfileToDeviceAsync(profile.Id, item.Id);
                            if (res.Success) { UpdateAssignmentLabel(lblAssigned, profile); MessageBox.Show(res.Message); }
                            else MessageBox.Show(res.Message, LocalizationManager.GetString("Prof_DeployTitle") ?? "Deploy", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    } catch (Exception ex) {
                        MessageBox.Show(string.Format(LocalizationManager.GetString("Prof_DeployError"), ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            };
            actionPanel.Controls.Add(btnDeploy);

            actionPanel.Controls.Add(cmbTarget);

            return row;
        }

        /// <summary>
        /// The combo displays an item by its ToString, so Text is shown while Id carries the device
        /// id or "ALL".
        /// </summary>
        private class ComboItem
        {
            public string Text { get; set; } = "";
            public string Id { get; set; } = "";
            public override string ToString() => Text;
        }

        /// <summary>
        /// Builds the label from the config's device-to-profile map. Keys are device ids, so a
        /// device maps to one profile while a profile may map to many devices.
        /// </summary>
        private void UpdateAssignmentLabel(Label lblAssigned, Profile profile)
        {
            var config = _repo.LoadConfig();
            // Example: a map {A: p1, B: p1, C: p2} gives ["A", "B"] for p1, so its label uses the
            // multiple-devices text with 2.
            var assignedDevices = config.DeviceProfiles.Where(kvp => kvp.Value == profile.Id).Select(kvp => kvp.Key).ToList();
            
            if (assignedDevices.Count == 0)
            {
                lblAssigned.Text = LocalizationManager.GetString("Prof_NotAssigned");
                lblAssigned.ForeColor = ThemeManager.TextMuted;
            }
            else if (assignedDevices.Count == 1)
            {
                var device = _tcp.GetActiveSessions().FirstOrDefault(s => s.DeviceId == assignedDevices[0]);
                // The device's name is used only when that device is connected and has a non-empty
                // name; otherwise the stored device id is shown.
                string devName = device != null && !string.IsNullOrEmpty(device.DeviceName) ? device.DeviceName : assignedDevices[0];
                lblAssigned.Text = LocalizationManager.GetString("Prof_AssignedTo") + " " + devName;
                lblAssigned.ForeColor = ThemeManager.Accent;
            }
            else
            {
                lblAssigned.Text = string.Format(LocalizationManager.GetString("Prof_AssignedToMultiple"), assignedDevices.Count);
                lblAssigned.ForeColor = ThemeManager.Accent;
            }
            // Refresh repaints at once, because this can run from event handlers in the middle of
            // other work.
            lblAssigned.Refresh();
        }

        /// <summary>
        /// Auto size lets the width follow the localized text, while the minimum keeps every action
        /// button at least 35 pixels tall.
        /// </summary>
        private RoundedButton CreateActionBtn(string text)
        {
            return new RoundedButton
            {
                Text = text,
                AutoSize = true,
                MinimumSize = new Size(0, 35),
                Padding = new Padding(10, 0, 10, 0),
                Margin = new Padding(0, 0, 8, 0),
                ForeColor = Color.White,
                Font = ThemeManager.NormalFont,
                Cursor = Cursors.Hand,
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = { BorderSize = 0 }
            };
        }

        /// <summary>
        /// Offers rename, clone and export. Delete is added only when the config's active profile
        /// id, read when the menu opens, differs from this profile.
        /// </summary>
        private void ShowMoreMenu(Control anchor, Profile profile, bool isActive)
        {
            var menu = new ContextMenuStrip().SetThemeRole(ThemeRole.SurfaceHighlight);
            menu.Items.Add(LocalizationManager.GetString("Prof_Rename"), null, (s, e) => RenameProfile(profile));
            menu.Items.Add(LocalizationManager.GetString("Prof_Clone"), null, (s, e) => CloneProfile(profile));
            menu.Items.Add(LocalizationManager.GetString("Prof_Export") ?? "Export", null, (s, e) => ExportProfile(profile));
            if (_repo.LoadConfig().ActiveProfileId != profile.Id)
            {
                menu.Items.Add(LocalizationManager.GetString("Prof_Delete"), null, (s, e) => DeleteProfile(profile));
            }
            // The menu opens just below the anchor button; once closed, it is disposed after its
            // click has run.
            menu.Closed += (s, e) => BeginInvoke(new Action(menu.Dispose));
            menu.Show(anchor, new Point(0, anchor.Height));
        }

        private void BtnNewProfile_Click(object? sender, EventArgs e)
        {
            // A new profile gets fresh ids and one 4-row by 2-column page, then the list is
            // rebuilt to show it.
            var p = new Profile
            {
                Id = Guid.NewGuid().ToString(),
                Name = LocalizationManager.GetString("Prof_NewProfile"),
                Pages = new List<Page> { new Page { Id = Guid.NewGuid().ToString(), Name = LocalizationManager.GetString("Gen_Page1"), Rows=4, Columns=2 } }
            };
            _repo.SaveProfile(p);
            LoadProfiles();
        }

        private void BtnImport_Click(object? sender, EventArgs e)
        {
            using var dialog = new OpenFileDialog
            {
                Filter = LocalizationManager.GetString("Filter_Json"),
                Title = LocalizationManager.GetString("Prof_Import")
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // A null result from the repository means the import failed, and the error box is
                // shown instead.
                var p = _repo.ImportProfile(dialog.FileName);
                if (p != null)
                {
                    MessageBox.Show(string.Format(LocalizationManager.GetString("Prof_ImportSuccessNamed"), p.Name), "Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    LoadProfiles();
                }
                else
                {
                    MessageBox.Show(LocalizationManager.GetString("Prof_ImportError"), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void ExportProfile(Profile profile)
        {
            // The suggested file name is the profile name plus ".json".
            using var dialog = new SaveFileDialog
            {
                Filter = LocalizationManager.GetString("Filter_JsonOnly"),
                Title = LocalizationManager.GetString("Prof_Export"),
                FileName = profile.Name + ".json"
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                   // The repository writes the export by profile id; any exception becomes an
                   // error message instead of escaping the menu handler.
                   _repo.ExportProfile(profile.Id, dialog.FileName);
                   MessageBox.Show(LocalizationManager.GetString("Prof_ExportSuccess"), "Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format(LocalizationManager.GetString("Prof_ExportFailed"), ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void RenameProfile(Profile profile)
        {
            string input = Microsoft.VisualBasic.Interaction.InputBox(LocalizationManager.GetString("Prof_RenamePrompt"), LocalizationManager.GetString("Prof_RenameTitle"), profile.Name);
            // InputBox returns an empty string on cancel, so cancelling, blank input and an
            // unchanged name all leave the profile untouched.
            if (!string.IsNullOrWhiteSpace(input) && input != profile.Name)
            {
                profile.Name = input;
                _repo.SaveProfile(profile);
                LoadProfiles();
            }
        }

        private void CloneProfile(Profile profile)
        {
            // A JSON round trip gives a deep copy, so editing the clone cannot change the
            // original's pages or buttons.
            var clone = System.Text.Json.JsonSerializer.Deserialize<Profile>(System.Text.Json.JsonSerializer.Serialize(profile));
            if (clone != null)
            {
                // Every profile, page and button id is replaced so the clone shares no ids with
                // its source.
                clone.Id = Guid.NewGuid().ToString();
                clone.Name = profile.Name + LocalizationManager.GetString("Gen_CopySuffix");
                foreach (var page in clone.Pages)
                {
                    page.Id = Guid.NewGuid().ToString();
                    foreach (var btn in page.Buttons)
                        btn.Id = Guid.NewGuid().ToString();
                }
                _repo.SaveProfile(clone);
                LoadProfiles();
            }
        }

        private void DeleteProfile(Profile profile)
        {
            // If the localized confirm text is null, an English fallback with the name in {0} is
            // used.
            if (MessageBox.Show(string.Format(LocalizationManager.GetString("Prof_DeleteConfirm") ?? "Are you sure you want to delete profile '{0}'?", profile.Name), LocalizationManager.GetString("Prof_DeleteConfirmTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                _repo.DeleteProfile(profile.Id);
                LoadProfiles();
            }
        }
    }
}
