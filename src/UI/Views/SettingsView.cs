/*
 * Shows the stored app configuration as a settings page, lets the user edit it, and writes it back
 * through the profile repository. The constructor builds every control first, then LoadSettings
 * fills them from the stored config and from the per-user Run registry key. The handlers do not
 * rely on cached state: each one reloads the config from the repository. Save overlays the control
 * values, stores them, updates the Run entry and applies language and theme. Export and Import
 * move the config to and from a JSON file, Reset stores a default config and reloads the form, and
 * Browse records a new data directory and restarts the process.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Services;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.UI.Forms;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI.Views;

public class SettingsView : UserControl
{
    private readonly ProfileRepository _repo;
    private readonly TcpServerManager _tcp;
    /// <summary>
    /// The control fields are nullable because they are created in InitializeUI rather than in
    /// field initializers. Later code dereferences them with the null-forgiving operator, so it
    /// relies on InitializeUI having run.
    /// </summary>
    private NumericUpDown? _numPort;
    private CheckBox? _chkAutoDeploy;
    private CheckBox? _chkStartMinimized;
    private CheckBox? _chkStartWithWindows;
    private Label? _lblPath;
    private ComboBox? _cmbLanguage;
    private ComboBox? _cmbAppTheme;
    private readonly LayoutDeployer _deployer;

    public SettingsView(ProfileRepository repo, TcpServerManager tcp, LayoutDeployer deployer)
    {
        _repo = repo;
        _tcp = tcp;
        _deployer = deployer;
        Dock = DockStyle.Fill;
        this.SetThemeRole(ThemeRole.Background);
        ForeColor = ThemeManager.Text;
        // InitializeUI has to come first because LoadSettings writes into the controls it creates.
        InitializeUI();
        LoadSettings();
    }

    private void InitializeUI()
    {
        // WinForms docks controls in reverse z-order. Bringing the container to the front below
        // makes it dock last, so it fills only the space left under the 100-pixel header instead
        // of sliding beneath it.
        var header = new Panel { Dock = DockStyle.Top, Height = 100 };
        Controls.Add(header);
        
        var title = UIFactory.CreatePageTitle(LocalizationManager.GetString("Set_AppConfig"));
        header.Controls.Add(title);

        var container = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            Padding = ThemeManager.ScreenPadding,
            AutoScroll = true,
            ColumnCount = 1
        };
        // A single column at 100% width, together with each card's Left and Right anchors,
        // stretches the cards to the page width. The 600 passed to CreateCard is only their
        // starting width.
        container.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        Controls.Add(container);
        container.BringToFront();

        // 1. Server Section
        var serverCard = UIFactory.CreateCard(LocalizationManager.GetString("Set_ServerConnection"), 600, 160);
        serverCard.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        container.Controls.Add(serverCard);

        var lblPort = UIFactory.CreateFormLabel(LocalizationManager.GetString("Set_Port"));
        lblPort.Location = new System.Drawing.Point(20, 60);
        serverCard.Controls.Add(lblPort);

        // The allowed range is 1024 to 65535. Assigning a stored port outside it, for example 80,
        // makes the Value setter throw ArgumentOutOfRangeException in LoadSettings, and the import
        // handler relies on that exception to roll back.
        _numPort = new NumericUpDown
        {
            Location = new System.Drawing.Point(20, 85),
            Width = 100,
            Minimum = 1024,
            Maximum = 65535,
            BorderStyle = BorderStyle.FixedSingle,
            Font = ThemeManager.NormalFont,
            ForeColor = ThemeManager.Text
        }.SetThemeRole(ThemeRole.SurfaceHighlight);
        serverCard.Controls.Add(_numPort);

        // Save only stores the port. Nothing on this page restarts the server, hence the note
        // beside the field.
        var lblPortRestart = new Label
        {
            Text = LocalizationManager.GetString("Set_RestartNote"),
            AutoSize = true,
            Location = new System.Drawing.Point(130, 88),
            Font = new Font("Segoe UI", 9F, FontStyle.Italic),
            ForeColor = ThemeManager.TextMuted
        };
        serverCard.Controls.Add(lblPortRestart);

        // 2. Startup Section
        var startupCard = UIFactory.CreateCard(LocalizationManager.GetString("Set_StartupBehavior") ?? "Startup Behavior", 600, 280);
        startupCard.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        container.Controls.Add(startupCard);

        var lblLanguage = UIFactory.CreateFormLabel(LocalizationManager.GetString("Set_Language"));
        lblLanguage.Location = new System.Drawing.Point(20, 60);
        startupCard.Controls.Add(lblLanguage);

        _cmbLanguage = new ComboBox
        {
            Location = new System.Drawing.Point(150, 58),
            Width = 200,
            DropDownStyle = ComboBoxStyle.DropDownList,
            ForeColor = ThemeManager.Text,
            FlatStyle = FlatStyle.Flat,
            Font = ThemeManager.NormalFont
        }.SetThemeRole(ThemeRole.SurfaceHighlight);

        // Keys are what the config stores and the item text is what the list shows. "system" is
        // first because SetComboBoxSelectedValue falls back to index 0 when a stored key has no
        // match.
        _cmbLanguage.Items.Add(new ComboItem("system", LocalizationManager.GetString("Set_LangSystem") ?? "System Default"));
        _cmbLanguage.Items.Add(new ComboItem("en", "English (en-US)"));
        _cmbLanguage.Items.Add(new ComboItem("pt", "Português (pt-PT)"));
        _cmbLanguage.Items.Add(new ComboItem("es", "Español (es-ES)"));
        _cmbLanguage.Items.Add(new ComboItem("de", "Deutsch (de-DE)"));
        _cmbLanguage.Items.Add(new ComboItem("it", "Italiano (it-IT)"));
        _cmbLanguage.Items.Add(new ComboItem("fr", "Français (fr-FR)"));
        startupCard.Controls.Add(_cmbLanguage);

        var lblAppTheme = UIFactory.CreateFormLabel(LocalizationManager.GetString("Set_AppTheme"));
        lblAppTheme.Location = new System.Drawing.Point(20, 100);
        startupCard.Controls.Add(lblAppTheme);

        _cmbAppTheme = new ComboBox
        {
            Location = new System.Drawing.Point(150, 98),
            Width = 200,
            DropDownStyle = ComboBoxStyle.DropDownList,
            ForeColor = ThemeManager.Text,
            FlatStyle = FlatStyle.Flat,
            Font = ThemeManager.NormalFont
        }.SetThemeRole(ThemeRole.SurfaceHighlight);
        // "dark" sits at index 0, so an unknown theme key falls back to dark, the same default
        // LoadSettings passes in.
        _cmbAppTheme.Items.Add(new ComboItem("dark", LocalizationManager.GetString("Set_ThemeDark")));
        _cmbAppTheme.Items.Add(new ComboItem("light", LocalizationManager.GetString("Set_ThemeLight")));
        startupCard.Controls.Add(_cmbAppTheme);

        _chkAutoDeploy = new CheckBox
        {
            Text = LocalizationManager.GetString("Set_AutoDeploy"),
            AutoSize = true,
            Location = new System.Drawing.Point(20, 140),
            Font = ThemeManager.NormalFont,
            ForeColor = ThemeManager.TextMuted,
            Cursor = Cursors.Hand
        };
        startupCard.Controls.Add(_chkAutoDeploy);

        _chkStartMinimized = new CheckBox
        {
            Text = LocalizationManager.GetString("Set_StartMinimized") ?? "Start minimized to tray",
            AutoSize = true,
            Location = new System.Drawing.Point(20, 175),
            Font = ThemeManager.NormalFont,
            ForeColor = ThemeManager.TextMuted,
            Cursor = Cursors.Hand
        };
        startupCard.Controls.Add(_chkStartMinimized);

        _chkStartWithWindows = new CheckBox
        {
            Text = LocalizationManager.GetString("Set_StartWithWindows") ?? "Start with Windows",
            AutoSize = true,
            Location = new System.Drawing.Point(20, 210),
            Font = ThemeManager.NormalFont,
            ForeColor = ThemeManager.TextMuted,
            Cursor = Cursors.Hand
        };
        startupCard.Controls.Add(_chkStartWithWindows);

        // 3. Paths Section
        var pathCard = UIFactory.CreateCard(LocalizationManager.GetString("Set_PathsStorage") ?? "Paths & Storage", 600, 120);
        pathCard.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        container.Controls.Add(pathCard);

        var lblPathTitle = UIFactory.CreateFormLabel(LocalizationManager.GetString("Set_DataDirectory") ?? "Data Directory:");
        lblPathTitle.Location = new System.Drawing.Point(20, 60);
        pathCard.Controls.Add(lblPathTitle);

        // The label is filled only here, from the base directory the repository had when the page
        // was built. LoadSettings, Import and Reset do not refresh it.
        _lblPath = new Label
        {
            Text = _repo.BaseDirectory,
            AutoSize = true,
            Location = new System.Drawing.Point(20, 85),
            Font = new Font("Consolas", 10),
            ForeColor = ThemeManager.Accent
        };
        pathCard.Controls.Add(_lblPath);

        var btnBrowse = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Set_Browse") ?? "Browse");
        btnBrowse.AutoSize = true;
        btnBrowse.Location = new System.Drawing.Point(480, 80);
        btnBrowse.Click += BtnBrowse_Click;
        pathCard.Controls.Add(btnBrowse);

        // 4. Actions
        var actionPanel = new FlowLayoutPanel 
        { 
            Width = 600, 
            Height = 80, 
            WrapContents = true, 
            Margin = new Padding(0, 20, 0, 0) 
        };
        container.Controls.Add(actionPanel);

        var btnSave = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Set_Save") ?? "Save");
        btnSave.AutoSize = true;
        btnSave.MinimumSize = new Size(120, 35);
        btnSave.Margin = new Padding(0, 0, 10, 10);
        btnSave.Click += BtnSave_Click;
        actionPanel.Controls.Add(btnSave);

        var btnExport = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Set_ExportConfig") ?? "Export Config");
        btnExport.AutoSize = true;
        btnExport.MinimumSize = new Size(120, 35);
        btnExport.Margin = new Padding(0, 0, 10, 10);
        btnExport.Click += BtnExport_Click;
        actionPanel.Controls.Add(btnExport);

        var btnImport = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Set_ImportConfig") ?? "Import Config");
        btnImport.AutoSize = true;
        btnImport.MinimumSize = new Size(120, 35);
        btnImport.Margin = new Padding(0, 0, 10, 10);
        btnImport.Click += BtnImport_Click;
        actionPanel.Controls.Add(btnImport);

        var btnReset = UIFactory.CreateDestructiveButton(LocalizationManager.GetString("Set_FactoryReset") ?? "Factory Reset");
        btnReset.AutoSize = true;
        btnReset.MinimumSize = new Size(120, 35);
        btnReset.Margin = new Padding(0, 0, 0, 10);
        btnReset.Click += BtnReset_Click;
        actionPanel.Controls.Add(btnReset);

        var linkPrivacy = new LinkLabel
        {
            Text = LocalizationManager.GetString("Set_PrivacyPolicy") ?? "Privacy Policy",
            AutoSize = true,
            Margin = new Padding(20, 20, 0, 20),
            Font = ThemeManager.NormalFont,
            LinkColor = ThemeManager.Accent
        };
        // UseShellExecute is set so the address opens with the system's default handler rather
        // than being treated as an executable path.
        linkPrivacy.LinkClicked += (s, e) => 
        {
            Process.Start(new ProcessStartInfo("https://privacy-policy.example/") { UseShellExecute = true });
        };
        // Added to the container instead of the action panel, so it takes its own row below the
        // buttons.
        container.Controls.Add(linkPrivacy);
    }

    /// <summary>
    /// Reads the stored config into the controls. The port and the two config checkboxes are set
    /// before the registry is read, and the combos after it.
    /// </summary>
    private void LoadSettings()
    {
        var config = _repo.LoadConfig();
        // The port is assigned first, so an out-of-range value throws before any other control is
        // changed.
        _numPort!.Value = config.ServerPort;
        _chkAutoDeploy!.Checked = config.AutoDeployOnConnection;
        _chkStartMinimized!.Checked = config.StartMinimized;
        try
        {
            // Opened read-only. A missing Run key, or any registry error swallowed by the catch
            // below, leaves the start-with-Windows checkbox at its previous state rather than
            // clearing it.
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", false);
            if (key != null)
            {
                var val = key.GetValue(LocalizationManager.GetString("App_Name"));
                // Ticked only when the entry named after the localized app name holds exactly this
                // executable's path. An entry pointing to a copy elsewhere shows as unticked.
                _chkStartWithWindows!.Checked = val != null && val.ToString() == Application.ExecutablePath;
            }
        }
        catch { }

        SetComboBoxSelectedValue(_cmbLanguage, config.Language, "system");
        SetComboBoxSelectedValue(_cmbAppTheme, config.AppTheme, "dark");
    }

    /// <summary>
    /// Selects the first item whose Key equals val, using case-sensitive ordinal string equality.
    /// Null or empty falls back to defaultVal. For example, a stored language of "ja", or "EN" in
    /// upper case, finds no match and selects index 0.
    /// </summary>
    private void SetComboBoxSelectedValue(ComboBox? cmb, string? val, string defaultVal)
    {
        if (string.IsNullOrEmpty(val)) val = defaultVal;
        for (int i = 0; i < cmb!.Items.Count; i++)
        {
            if (cmb.Items[i] is ComboItem item && item.Key == val)
            {
                cmb.SelectedIndex = i;
                return;
            }
        }
        cmb.SelectedIndex = 0; // Fallback
    }

    private void BtnSave_Click(object? sender, EventArgs e)
    {
        // Starting from a freshly loaded config keeps any properties this page does not edit, and
        // picks up changes made by Import or Reset.
        var config = _repo.LoadConfig();
        // The cast is lossless because the control only allows whole numbers between 1024 and
        // 65535.
        config.ServerPort = (int)_numPort!.Value;
        config.AutoDeployOnConnection = _chkAutoDeploy!.Checked;
        config.StartMinimized = _chkStartMinimized!.Checked;
        
        // SelectedItem is only null if nothing is selected, in which case the same defaults
        // LoadSettings uses are stored.
        config.Language = (_cmbLanguage!.SelectedItem as ComboItem)?.Key ?? "system";
        config.AppTheme = (_cmbAppTheme!.SelectedItem as ComboItem)?.Key ?? "dark";
        
        // The config is written before the registry is touched, so a registry failure below still
        // keeps the saved settings.
        _repo.SaveConfig(config);

        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            if (key != null)
            {
                // The Run entry is named by the localized App_Name string and holds the executable
                // path. DeleteValue is called with false, so removing an entry that does not exist
                // does not throw.
                if (_chkStartWithWindows!.Checked)
                    key.SetValue(LocalizationManager.GetString("App_Name"), Application.ExecutablePath);
                else
                    key.DeleteValue(LocalizationManager.GetString("App_Name"), false);
            }
        }
        catch (Exception ex)
        {
            // A registry failure only warns. Language and theme are still applied and the success
            // message still appears.
            MessageBox.Show(string.Format(LocalizationManager.GetString("Set_StartupError"), ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        // Language and theme take effect only here, after saving. They are not applied on Import
        // or Reset.
        LocalizationManager.SetLanguage(config.Language);
        // SetTheme receives true only for the key "dark", so every other key, including "light",
        // selects the non-dark theme.
        ThemeManager.SetTheme(config.AppTheme == "dark");
        // The theme is re-applied to the window only when the page is hosted in the main dashboard
        // form. Otherwise it is only stored.
        if (this.ParentForm is MainDashboardForm mainForm)
        {
            ThemeManager.ApplyTheme(mainForm);
            mainForm.RefreshTheme();
        }

        MessageBox.Show(LocalizationManager.GetString("Set_SaveSuccess"), "Settings", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    /// <summary>
    /// Exports the config as stored by the repository, so edits not yet saved with Save are left
    /// out.
    /// </summary>
    private void BtnExport_Click(object? sender, EventArgs e)
    {
        var config = _repo.LoadConfig();
        using var sfd = new SaveFileDialog
        {
            Filter = LocalizationManager.GetString("Filter_Json"),
            Title = LocalizationManager.GetString("Set_Export"),
            FileName = "MacroDeck_Settings.json"
        };

        if (sfd.ShowDialog() == DialogResult.OK)
        {
            // File errors thrown by WriteAllText are not caught in this handler.
            var json = System.Text.Json.JsonSerializer.Serialize(config, new System.Text.Json.JsonSerializerOptions { WriteIndented = true });
            System.IO.File.WriteAllText(sfd.FileName, json);
            MessageBox.Show(LocalizationManager.GetString("Set_ExportSuccess"), "Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    private void BtnImport_Click(object? sender, EventArgs e)
    {
        using var ofd = new OpenFileDialog
        {
            Filter = LocalizationManager.GetString("Filter_Json"),
            Title = LocalizationManager.GetString("Set_Import")
        };

        if (ofd.ShowDialog() == DialogResult.OK)
        {
            try
            {
                var json = System.IO.File.ReadAllText(ofd.FileName);
                // A malformed file throws and is reported by the catch below. A file containing
                // only the JSON literal null deserializes to null and is ignored with no message.
                var config = System.Text.Json.JsonSerializer.Deserialize<ProfileConfig>(json);
                if (config != null)
                {
                    // The imported object is saved as is, then the form is refreshed from disk;
                    // when the page cannot load it, the previous config is saved back. Language
                    // and theme are not applied until Save is pressed, and the Run entry is not
                    // changed.
                    var previous = _repo.LoadConfig();
                    _repo.SaveConfig(config);
                    // For example, an imported port of 80 makes LoadSettings throw at the port
                    // assignment. The previous config is written back, and the rethrown exception
                    // reaches the catch below and is shown as an import error.
                    try { LoadSettings(); }
                    catch { _repo.SaveConfig(previous); throw; }
                    MessageBox.Show(LocalizationManager.GetString("Set_ImportSuccess"), "Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(LocalizationManager.GetString("Set_ImportError"), ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    /// <summary>
    /// Needs a Yes in the confirmation dialog before anything is written.
    /// </summary>
    private void BtnReset_Click(object? sender, EventArgs e)
    {
        if (MessageBox.Show(LocalizationManager.GetString("Set_ResetConfirm"), "Factory Reset", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
        {
            // Stores whatever a newly constructed ProfileConfig holds, then reloads the controls
            // from it. The Run entry, the data directory and the current language and theme stay
            // as they are until Save is pressed.
            _repo.SaveConfig(new ProfileConfig());
            LoadSettings();
            MessageBox.Show(LocalizationManager.GetString("Set_ResetSuccess"), "Reset", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    /// <summary>
    /// Records a new data directory and restarts the application so it can take effect. Only the
    /// path is written here; no files are copied.
    /// </summary>
    private void BtnBrowse_Click(object? sender, EventArgs e)
    {
        // The dialog opens at the repository's current base directory.
        using var dialog = new FolderBrowserDialog
        {
            Description = LocalizationManager.GetString("Set_SelectDataDir"),
            SelectedPath = _repo.BaseDirectory,
            UseDescriptionForTitle = true,
            ShowNewFolderButton = true
        };

        if (dialog.ShowDialog() == DialogResult.OK)
        {
            try
            {
                // Registry.SetValue creates the key if it does not exist. If writing fails, the
                // catch reports the error and the process keeps running without restarting.
                Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\PocketDeck", "DataDirectory", dialog.SelectedPath);
                MessageBox.Show(LocalizationManager.GetString("Set_DataDirChanged"), "Restart Required", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Application.Restart starts a new instance. Environment.Exit(0) then ends this
                // process at once instead of waiting for the form to close normally.
                Application.Restart();
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(LocalizationManager.GetString("Set_DataDirError"), ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    /// <summary>
    /// A list entry that pairs a stored key with display text. ComboBox shows ToString, which
    /// returns Value, while the code reads and writes Key.
    /// </summary>
    private class ComboItem
    {
        public string Key { get; }
        public string Value { get; }
        public ComboItem(string key, string value) { Key = key; Value = value; }
        public override string ToString() => Value;
    }
}
