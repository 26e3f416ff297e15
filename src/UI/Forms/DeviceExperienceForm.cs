/*
 * Lets the user edit one device's experience settings (theme, page navigation, connection
 * indicator, haptics and animation options) and writes them back into the shared config. The
 * constructor reads this device's DeviceExperienceConfig from the repository, or starts from a new
 * one, and then InitializeUI builds a two-column table of labelled drop-downs. SelectComboItem
 * preselects each drop-down from that config. Each drop-down holds ComboItem entries whose Id is
 * the stored value and whose Text is what the user sees. On save the config is loaded again, this
 * device's entry is replaced with one built from the current selections, and the result is
 * persisted before the dialog closes with OK; Cancel closes without writing anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI.Forms
{
    public class DeviceExperienceForm : Form
    {
        /// <summary>
        /// Key into DeviceExperiences: it picks which device's entry is read when the form opens
        /// and overwritten on save.
        /// </summary>
        private readonly string _deviceId;
        private readonly ProfileRepository _repo;
        /// <summary>
        /// Settings read when the form opened. They supply the initial selections and also
        /// HeaderMode, which has no control on this form and is carried into the saved entry
        /// unchanged.
        /// </summary>
        private readonly DeviceExperienceConfig _config;

        /// <summary>
        /// Assigned in InitializeUI, which the constructor calls, so these fields are non-null by
        /// the time any click handler runs.
        /// </summary>
        private ComboBox _cmbHaptics = null!;
        private ComboBox _cmbTapAnim = null!;
        private ComboBox _cmbPageAnim = null!;
        private ComboBox _cmbAnimSpeed = null!;
        private ComboBox _cmbTheme = null!;
        private ComboBox _cmbPageNav = null!;
        private ComboBox _cmbIndicator = null!;

        public DeviceExperienceForm(string deviceId, ProfileRepository repo)
        {
            _deviceId = deviceId;
            _repo = repo;
            
            // If DeviceExperiences is null or has no key for this device, a fresh
            // DeviceExperienceConfig is used, so each drop-down falls back to its default through
            // SelectComboItem.
            var config = _repo.LoadConfig();
            if (config.DeviceExperiences != null && config.DeviceExperiences.TryGetValue(_deviceId, out var exp))
            {
                _config = exp;
            }
            else
            {
                _config = new DeviceExperienceConfig();
            }

            // Each GetString call is paired with ??, so a null lookup shows the English text
            // instead.
            this.Text = LocalizationManager.GetString("Nav_Settings") ?? "Configure Device Experience";
            this.Size = new Size(400, 420);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.SetThemeRole(ThemeRole.Background);

            // Must run after _config is assigned, because it reads _config to preselect every
            // combo.
            InitializeUI();
        }

        /// <summary>
        /// Resolution order: a null or empty id becomes defaultId; then the first item whose Id
        /// equals it exactly (a case-sensitive string ==) is selected; if nothing matches, the
        /// first item is selected. Example on the haptics combo: "Strong" selects Strong, null
        /// selects Standard, and "strong" matches nothing and selects Off at index 0.
        /// </summary>
        private void SelectComboItem(ComboBox cb, string? id, string defaultId)
        {
            if (string.IsNullOrEmpty(id)) id = defaultId;
            foreach (ComboItem item in cb.Items)
            {
                if (item.Id == id)
                {
                    cb.SelectedItem = item;
                    return;
                }
            }
            // The guard leaves an empty combo with no selection, because setting index 0 on it
            // would be out of range.
            if (cb.Items.Count > 0) cb.SelectedIndex = 0;
        }

        private void InitializeUI()
        {
            var mainPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(20) };
            Controls.Add(mainPanel);

            // Nine of the ten rows are filled: a header in row 0, three settings in rows 1–3, a
            // header in row 4 and four settings in rows 5–8.
            var table = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 10,
                AutoSize = true
            };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45F));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55F));
            mainPanel.Controls.Add(table);

            string generalTitle = LocalizationManager.GetString("Set_GeneralSettings") ?? "General Settings";
            string animationTitle = LocalizationManager.GetString("Set_AnimHaptics") ?? "Animations & Haptics";

            // Setting labels are added at row without advancing it, and the combo beside each
            // label uses row++, so label and combo share one row. Header labels advance row
            // themselves because they occupy only column 0.
            int row = 0;
            table.Controls.Add(new Label
            {
                Text = generalTitle.ToUpperInvariant(),
                Font = ThemeManager.HeaderFont,
                AutoSize = true,
                Margin = new Padding(0, 0, 0, 5)
            }, 0, row++);

            table.Controls.Add(new Label
            {
                Text = LocalizationManager.GetString("Set_ThemeMode") ?? "Theme:",
                AutoSize = true,
                Anchor = AnchorStyles.Left,
                ForeColor = ThemeManager.Text,
                Font = ThemeManager.NormalFont
            }, 0, row);

            // DropDownList blocks typed text, so SelectedItem is either one of the ComboItem
            // entries or null.
            _cmbTheme = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Fill,
                ForeColor = ThemeManager.Text,
                BackColor = ThemeManager.SurfaceHighlight
            };
            // These Id strings are the values stored in config. They are lowercase in this
            // section, while the animation section uses capitalized ids, and SelectComboItem
            // compares them exactly.
            _cmbTheme.Items.Add(new ComboItem { Id = "system", Text = LocalizationManager.GetString("Set_Opt_System") ?? "System" });
            _cmbTheme.Items.Add(new ComboItem { Id = "dark", Text = LocalizationManager.GetString("Set_Opt_Dark") ?? "Dark" });
            _cmbTheme.Items.Add(new ComboItem { Id = "light", Text = LocalizationManager.GetString("Set_Opt_Light") ?? "Light" });
            // The default passed here equals the ?? fallback for ThemeMode in BtnSave_Click, so an
            // unset value reads and saves the same way.
            SelectComboItem(_cmbTheme, _config.ThemeMode, "system");
            table.Controls.Add(_cmbTheme, 1, row++);

            table.Controls.Add(new Label
            {
                Text = LocalizationManager.GetString("Set_PageNav") ?? "Page Navigation:",
                AutoSize = true,
                Anchor = AnchorStyles.Left,
                ForeColor = ThemeManager.Text,
                Font = ThemeManager.NormalFont
            }, 0, row);

            _cmbPageNav = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Fill,
                ForeColor = ThemeManager.Text,
                BackColor = ThemeManager.SurfaceHighlight
            };
            _cmbPageNav.Items.Add(new ComboItem { Id = "swipe", Text = LocalizationManager.GetString("Set_Opt_Swipe") ?? "Swipe" });
            _cmbPageNav.Items.Add(new ComboItem { Id = "buttons", Text = LocalizationManager.GetString("Set_Opt_Buttons") ?? "Buttons" });
            _cmbPageNav.Items.Add(new ComboItem { Id = "hidden", Text = LocalizationManager.GetString("Gen_Hidden") ?? "Hidden" });
            SelectComboItem(_cmbPageNav, _config.PageNavMode, "swipe");
            table.Controls.Add(_cmbPageNav, 1, row++);

            table.Controls.Add(new Label
            {
                Text = LocalizationManager.GetString("Set_Indicator") ?? "Connection Indicator:",
                AutoSize = true,
                Anchor = AnchorStyles.Left,
                ForeColor = ThemeManager.Text,
                Font = ThemeManager.NormalFont
            }, 0, row);

            _cmbIndicator = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Fill,
                ForeColor = ThemeManager.Text,
                BackColor = ThemeManager.SurfaceHighlight
            };
            _cmbIndicator.Items.Add(new ComboItem { Id = "dot", Text = LocalizationManager.GetString("Set_Opt_Dot") ?? "Dot" });
            _cmbIndicator.Items.Add(new ComboItem { Id = "line", Text = LocalizationManager.GetString("Gen_Line") ?? "Line" });
            _cmbIndicator.Items.Add(new ComboItem { Id = "text", Text = "Text" });
            _cmbIndicator.Items.Add(new ComboItem { Id = "hidden", Text = LocalizationManager.GetString("Gen_Hidden") ?? "Hidden" });
            SelectComboItem(_cmbIndicator, _config.IndicatorStyle, "dot");
            table.Controls.Add(_cmbIndicator, 1, row++);

            // The top margin of 20 separates the second section from the settings above it.
            table.Controls.Add(new Label
            {
                Text = animationTitle.ToUpperInvariant(),
                Font = ThemeManager.HeaderFont,
                AutoSize = true,
                Margin = new Padding(0, 20, 0, 5)
            }, 0, row++);

            table.Controls.Add(new Label
            {
                Text = LocalizationManager.GetString("Set_Haptics") ?? "Haptics:",
                AutoSize = true,
                Anchor = AnchorStyles.Left,
                ForeColor = ThemeManager.Text,
                Font = ThemeManager.NormalFont
            }, 0, row);

            _cmbHaptics = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Fill,
                ForeColor = ThemeManager.Text,
                BackColor = ThemeManager.SurfaceHighlight
            };
            _cmbHaptics.Items.Add(new ComboItem { Id = "Off", Text = LocalizationManager.GetString("Set_Opt_Off") ?? "Off" });
            _cmbHaptics.Items.Add(new ComboItem { Id = "Minimal", Text = LocalizationManager.GetString("Set_Opt_Minimal") ?? "Minimal" });
            _cmbHaptics.Items.Add(new ComboItem { Id = "Standard", Text = LocalizationManager.GetString("Set_Opt_Standard") ?? "Standard" });
            _cmbHaptics.Items.Add(new ComboItem { Id = "Strong", Text = LocalizationManager.GetString("Set_Opt_Strong") ?? "Strong" });
            // Unlike the other combos, the default here is not the first item, so an empty value
            // selects Standard while an unknown value selects Off.
            SelectComboItem(_cmbHaptics, _config.Haptics, "Standard");
            table.Controls.Add(_cmbHaptics, 1, row++);

            table.Controls.Add(new Label
            {
                Text = LocalizationManager.GetString("Set_TapAnim") ?? "Tap Animation:",
                AutoSize = true,
                Anchor = AnchorStyles.Left,
                ForeColor = ThemeManager.Text,
                Font = ThemeManager.NormalFont
            }, 0, row);

            _cmbTapAnim = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Fill,
                ForeColor = ThemeManager.Text,
                BackColor = ThemeManager.SurfaceHighlight
            };
            _cmbTapAnim.Items.Add(new ComboItem { Id = "Off", Text = LocalizationManager.GetString("Set_Opt_Off") ?? "Off" });
            _cmbTapAnim.Items.Add(new ComboItem { Id = "Subtle", Text = LocalizationManager.GetString("Set_Opt_Subtle") ?? "Subtle" });
            _cmbTapAnim.Items.Add(new ComboItem { Id = "Standard", Text = LocalizationManager.GetString("Set_Opt_Standard") ?? "Standard" });
            SelectComboItem(_cmbTapAnim, _config.ShortcutTapAnimation, "Standard");
            table.Controls.Add(_cmbTapAnim, 1, row++);

            table.Controls.Add(new Label
            {
                Text = LocalizationManager.GetString("Set_PageAnim") ?? "Page Transition:",
                AutoSize = true,
                Anchor = AnchorStyles.Left,
                ForeColor = ThemeManager.Text,
                Font = ThemeManager.NormalFont
            }, 0, row);

            _cmbPageAnim = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Fill,
                ForeColor = ThemeManager.Text,
                BackColor = ThemeManager.SurfaceHighlight
            };
            _cmbPageAnim.Items.Add(new ComboItem { Id = "None", Text = LocalizationManager.GetString("Set_Opt_None") ?? "None" });
            _cmbPageAnim.Items.Add(new ComboItem { Id = "Slide", Text = LocalizationManager.GetString("Set_Opt_Slide") ?? "Slide" });
            _cmbPageAnim.Items.Add(new ComboItem { Id = "Fade", Text = LocalizationManager.GetString("Set_Opt_Fade") ?? "Fade" });
            _cmbPageAnim.Items.Add(new ComboItem { Id = "SlideFade", Text = LocalizationManager.GetString("Set_Opt_SlideFade") ?? "Slide & Fade" });
            SelectComboItem(_cmbPageAnim, _config.PageTransitionAnimation, "Slide");
            table.Controls.Add(_cmbPageAnim, 1, row++);

            table.Controls.Add(new Label
            {
                Text = LocalizationManager.GetString("Set_AnimSpeed") ?? "Animation Speed:",
                AutoSize = true,
                Anchor = AnchorStyles.Left,
                ForeColor = ThemeManager.Text,
                Font = ThemeManager.NormalFont
            }, 0, row);

            _cmbAnimSpeed = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Fill,
                ForeColor = ThemeManager.Text,
                BackColor = ThemeManager.SurfaceHighlight
            };
            _cmbAnimSpeed.Items.Add(new ComboItem { Id = "Normal", Text = LocalizationManager.GetString("Set_Opt_Normal") ?? "Normal" });
            _cmbAnimSpeed.Items.Add(new ComboItem { Id = "Fast", Text = LocalizationManager.GetString("Set_Opt_Fast") ?? "Fast" });
            SelectComboItem(_cmbAnimSpeed, _config.AnimationSpeed, "Normal");
            table.Controls.Add(_cmbAnimSpeed, 1, row++);

            // Added to Controls after the fill panel. WinForms docks in reverse z-order, so this
            // panel claims the bottom strip first and mainPanel fills the remaining space.
            var btnPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 50, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(0, 10, 0, 0) };
            Controls.Add(btnPanel);

            // The RightToLeft flow puts the first-added Save button at the right edge and Cancel
            // to its left.
            var btnSave = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Set_SaveAndDeploy") ?? "Save & Deploy");
            btnSave.Click += BtnSave_Click;
            btnPanel.Controls.Add(btnSave);

            var btnCancel = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Gen_Cancel") ?? "Cancel");
            // Sets the Cancel result and closes without touching the repository.
            btnCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            btnPanel.Controls.Add(btnCancel);
        }

        /// <summary>
        /// Reloads the config instead of reusing the copy read in the constructor. Only this
        /// device's key is replaced; everything else is what LoadConfig returns at save time.
        /// </summary>
        private void BtnSave_Click(object? sender, EventArgs e)
        {
            var config = _repo.LoadConfig();
            if (config.DeviceExperiences == null)
                config.DeviceExperiences = new System.Collections.Generic.Dictionary<string, DeviceExperienceConfig>();

            // The whole entry is replaced, not merged. Each ?? default matches the defaultId given
            // to that combo in InitializeUI and applies only when the combo has no selection.
            config.DeviceExperiences[_deviceId] = new DeviceExperienceConfig
            {
                ThemeMode = (_cmbTheme.SelectedItem as ComboItem)?.Id ?? "system",
                PageNavMode = (_cmbPageNav.SelectedItem as ComboItem)?.Id ?? "swipe",
                HeaderMode = _config.HeaderMode ?? "visible",
                IndicatorStyle = (_cmbIndicator.SelectedItem as ComboItem)?.Id ?? "dot",
                Haptics = (_cmbHaptics.SelectedItem as ComboItem)?.Id ?? "Standard",
                ShortcutTapAnimation = (_cmbTapAnim.SelectedItem as ComboItem)?.Id ?? "Standard",
                PageTransitionAnimation = (_cmbPageAnim.SelectedItem as ComboItem)?.Id ?? "Slide",
                AnimationSpeed = (_cmbAnimSpeed.SelectedItem as ComboItem)?.Id ?? "Normal"
            };

            // Saving comes before DialogResult is set, so a caller that sees OK finds the new
            // values already written. If SaveConfig throws, the lines that set OK and close are
            // not reached.
            _repo.SaveConfig(config);
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// ToString returns Text, so the ComboBox displays the localized label while Id carries the
        /// value written to config.
        /// </summary>
        private class ComboItem
        {
            public string Id { get; set; } = "";
            public string Text { get; set; } = "";
            public override string ToString() => Text;
        }
    }
}
