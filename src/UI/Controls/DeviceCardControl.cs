/*
 * Builds one dashboard card for a connected device session: its display name, a connection badge,
 * a line naming the profile it uses, a profile picker and Deploy and Settings buttons. The profile
 * shown comes from the device's own entry in config.DeviceProfiles when there is one, otherwise
 * from config.ActiveProfileId, and the picker starts on that profile. Deploy, and Settings when
 * its dialog closes with OK, both raise DeployRequested with the device id, the profile id chosen
 * in the picker and the Deploy button. The card stores only the device id and the repository,
 * which the Settings dialog needs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI.Controls
{
    /// <summary>
    /// Represents event arguments when a user selects a profile and clicks DEPLOY on a card.
    /// </summary>
    public class DeviceAssignedEventArgs : EventArgs
    {
        /// <summary>
        /// Id of the device the card was built for, taken from the session when the card was
        /// created.
        /// </summary>
        public string DeviceId { get; }
        /// <summary>
        /// Id of the profile selected in the card's picker when the request was raised, not
        /// necessarily the one the card first showed.
        /// </summary>
        public string ProfileId { get; }
        /// <summary>
        /// The card's Deploy button; the Settings path passes this same button, not the Settings
        /// button.
        /// </summary>
        public RoundedButton DeployButton { get; }

        public DeviceAssignedEventArgs(string deviceId, string profileId, RoundedButton deployButton)
        {
            DeviceId = deviceId;
            ProfileId = profileId;
            DeployButton = deployButton;
        }
    }

    /// <summary>
    /// Lays out a 3-column, 2-row card: name across columns 0–1 of row 0, badges and profile text
    /// across columns 0–1 of row 1, and the picker with buttons in column 2, spanning both rows.
    /// </summary>
    public class DeviceCardControl : TableLayoutPanel
    {
        private string _deviceId;
        private readonly ProfileRepository _repo;

        /// <summary>
        /// Raised on Deploy or after an OK from the Settings dialog, but only when the picker has
        /// an item selected.
        /// </summary>
        public event EventHandler<DeviceAssignedEventArgs> DeployRequested;

        public DeviceCardControl(ClientSession session, ProfileConfig config, List<Models.Profile> allProfiles, ProfileRepository repo)
        {
            _deviceId = session.DeviceId;
            _repo = repo;

            this.Dock = DockStyle.Fill;
            this.Height = 80;
            this.MinimumSize = new Size(800, 80);
            this.BackColor = Themes.ThemeManager.SurfaceHighlight;
            this.Margin = new Padding(0, 0, 0, 10);
            this.ColumnCount = 3;
            this.RowCount = 2;
            this.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            this.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));     // right
            this.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            this.RowStyles.Add(new RowStyle(SizeType.Percent, 50));

            // Name Label
            string display = !string.IsNullOrWhiteSpace(session.DeviceName) && session.DeviceName != "Unknown" 
                ? session.DeviceName 
                : session.DeviceId;

            var lblName = new Label
            {
                Text = display,
                Font = new Font("Segoe UI", 12, FontStyle.Bold),
                ForeColor = Themes.ThemeManager.Text,
                AutoSize = true,
                Anchor = AnchorStyles.Bottom | AnchorStyles.Left,
                Margin = new Padding(15, 0, 0, 5)
            };
            this.Controls.Add(lblName, 0, 0);
            this.SetColumnSpan(lblName, 2);

            // Output row with badges
            var left = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                AutoSize = true,
                Margin = new Padding(15, 5, 0, 0)
            };
            this.Controls.Add(left, 0, 1);
            this.SetColumnSpan(left, 2);

            // Conn Badge
            var lblConn = UIFactory.CreateBadge(session.ConnectionMode, 
                session.ConnectionMode == "WIFI" ? Themes.ThemeManager.Accent : Color.SteelBlue);
            left.Controls.Add(lblConn);

            // Assigned profile
            string assignedProfileId = config.ActiveProfileId;
            // A per-device entry overrides the active profile; if DeviceProfiles is null or has no
            // key for this device, the active profile id stands.
            if (config.DeviceProfiles != null && config.DeviceProfiles.TryGetValue(session.DeviceId, out var assigned))
            {
                assignedProfileId = assigned;
            }

            // If no profile has that id, the card shows the "no profile" text and leaves the
            // picker with nothing selected.
            var assignedProfile = allProfiles.FirstOrDefault(p => p.Id == assignedProfileId);
            string profileName = assignedProfile != null
                ? assignedProfile.Name
                : LocalizationManager.GetString("Dev_NoProfileAssigned") ?? "No profile assigned";
            // With a 3-page profile this gives "3 pages", later wrapped as "(3 pages)"; with no
            // profile it stays empty, so the message gets an empty second argument.
            string pagesToggle = assignedProfile != null 
                ? string.Format(LocalizationManager.GetString("Dev_PagesCount") ?? "{0} pages", assignedProfile.Pages.Count) 
                : "";

            var lblExtra = new Label
            {
                Text = string.Format(LocalizationManager.GetString("Dash_AssignedMsg"), profileName, (!string.IsNullOrEmpty(pagesToggle) ? $"({pagesToggle})" : "")),
                Font = Themes.ThemeManager.NormalFont,
                ForeColor = Themes.ThemeManager.TextMuted,
                AutoSize = true,
                Margin = new Padding(15, 5, 0, 0)
            };
            left.Controls.Add(lblExtra);

            // Controls on right: combobox and deploy button
            var right = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                AutoSize = true,
                Anchor = AnchorStyles.Right,
                Margin = new Padding(0, 0, 15, 0)
            };
            this.Controls.Add(right, 2, 0);
            this.SetRowSpan(right, 2);

            // Combobox
            var combo = new ComboBox
            {
                Width = 200,
                DropDownStyle = ComboBoxStyle.DropDownList,
                Font = Themes.ThemeManager.NormalFont,
                ForeColor = Themes.ThemeManager.Text,
                FlatStyle = FlatStyle.Flat,
                Margin = new Padding(0, 10, 15, 0)
            }.SetThemeRole(Themes.ThemeRole.Surface);

            // Items keep name and id together, so a selection can be mapped back to a profile id
            // without a second lookup.
            foreach (var p in allProfiles)
            {
                combo.Items.Add(new ComboBoxItem(p.Name, p.Id));
            }

            // Preselects by id and stops at the first match; duplicate ids in allProfiles would
            // select only the first.
            if (assignedProfile != null)
            {
                foreach (ComboBoxItem item in combo.Items)
                {
                    if (item.Value == assignedProfile.Id)
                    {
                        combo.SelectedItem = item;
                        break;
                    }
                }
            }
            right.Controls.Add(combo);

            // Deploy button (Primary)
            var btnDeploy = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Dash_Deploy"));
            btnDeploy.Width = 120;
            btnDeploy.Height = 30;
            btnDeploy.Margin = new Padding(0, 8, 0, 0);
            btnDeploy.Click += (s, e) =>
            {
                // With nothing selected, for example when the assigned profile was not found, the
                // click does nothing.
                if (combo.SelectedItem is not ComboBoxItem selectedItem) return;
                DeployRequested?.Invoke(this, new DeviceAssignedEventArgs(_deviceId, selectedItem.Value, btnDeploy));
            };
            right.Controls.Add(btnDeploy);

            // Settings button (Secondary)
            var btnSettings = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Nav_Settings") ?? "Settings");
            btnSettings.Width = 100;
            btnSettings.Height = 30;
            btnSettings.Margin = new Padding(0, 8, 10, 0);
            btnSettings.Click += (s, e) =>
            {
                // The dialog is modal and disposed on close; a result other than OK raises
                // nothing.
                using (var deviceForm = new MacroDeck.Windows.UI.Forms.DeviceExperienceForm(_deviceId, _repo))
                {
                    if (deviceForm.ShowDialog() == DialogResult.OK)
                    {
                        // Reads the picker at the moment the dialog closes, so the deploy uses the
                        // current selection rather than the assigned profile.
                        var selectedItem = combo.SelectedItem as ComboBoxItem;
                        if (selectedItem != null)
                        {
                            DeployRequested?.Invoke(this, new DeviceAssignedEventArgs(_deviceId, selectedItem.Value, btnDeploy));
                        }
                    }
                }
            };
            right.Controls.Add(btnSettings);
        }

        /// <summary>
        /// Picker entry pairing a profile's display name with its id.
        /// </summary>
        private class ComboBoxItem
        {
            public string Text { get; }
            public string Value { get; }
            public ComboBoxItem(string text, string value)
            {
                Text = text;
                Value = value;
            }
            /// <summary>
            /// The ComboBox draws items through ToString, so the picker shows the profile name.
            /// </summary>
            public override string ToString() => Text;
        }
    }
}
