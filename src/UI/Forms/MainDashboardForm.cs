/*
 * The main window of the program: it builds a fixed shell of header, left sidebar, footer and a
 * content panel, then swaps views in and out of the content panel. Each view is created the first
 * time its navigation button, shortcut or another view asks for it, and is then kept and only
 * hidden and shown again, so its state survives navigation. Connection changes from the TCP
 * manager enter through UpdateConnectionPresentation, which moves the call to the UI context,
 * drops repeats, recolours the footer and passes the status on to the dashboard and devices views.
 * The constructor subscribes two stored delegates that Dispose later removes.
 */
using System;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Linq;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.UI.Themes;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.UI.Views;
using MacroDeck.Windows.Services;

namespace MacroDeck.Windows.UI.Forms
{
    public class MainDashboardForm : Form
    {
        /// <summary>
        /// Assigned by InitializeShell, which the constructor calls before anything reads them.
        /// </summary>
        private Panel _sidebar = null!;
        private Panel _header = null!;
        private Panel _content = null!;
        private Label _statusLabel = null!;
        
        /// <summary>
        /// Each button sits as the first child of its own wrapper panel inside _sidebar;
        /// SetActiveTab depends on that shape.
        /// </summary>
        private RoundedButton _btnDashboard = null!;
        private RoundedButton _btnProfiles = null!;
        private RoundedButton _btnLayoutEditor = null!;
        private RoundedButton _btnMacros = null!;
        private RoundedButton _btnPresets = null!;
        private RoundedButton _btnDevices = null!;
        private RoundedButton _btnSettings = null!;
        private RoundedButton _btnHelp = null!;
        
        private readonly ProfileRepository _repo;
        private readonly LayoutDeployer _deployer;
        private readonly TcpServerManager _tcp;
        private readonly DeploymentLogger _logger;
        /// <summary>
        /// The view now shown in _content, or null before the first ShowView; RefreshTheme compares
        /// it by reference with the cached views to find the tab to highlight.
        /// </summary>
        private Control? _activeView;

        /// <summary>
        /// Kept in fields so Dispose can unsubscribe the same delegate instances; a fresh lambda
        /// there would not match and would leave the handler attached.
        /// </summary>
        private readonly Action<ConnectionStatus, string> _onTcpStatusChanged;
        private readonly Action _onTcpClientsUpdated;

        /// <summary>
        /// View cache: each field stays null until the matching Show method first runs, and is
        /// never replaced afterwards.
        /// </summary>
        private LayoutEditorView? _layoutEditorInstance;
        private DashboardView? _dashboardView;
        private MacroEditorView? _macroEditorView;
        private ProfilesView? _profilesView;
        private PresetBrowserView? _presetBrowserView;
        private SettingsView? _settingsView;
        private HelpView? _helpView;
        private DevicesView? _devicesView;
        private Panel _footer = null!;
        /// <summary>
        /// The last status and message written to the footer. They let repeated updates be skipped,
        /// let RefreshTheme replay the status, and give late listeners (client updates, a new
        /// Devices view) the last text.
        /// </summary>
        private ConnectionStatus? _lastRenderedStatus;
        private string? _lastRenderedMessage;


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                this.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            } catch (Exception)
            {
                // Ignore icon load errors on unusual environments
            }
        }

        /// <summary>
        /// The order matters: the theme is chosen from config before InitializeShell so the colours
        /// and fonts read while building controls match it. The first status render happens before
        /// the TCP events are hooked. ShowDashboard runs last because it needs the buttons and
        /// _content.
        /// </summary>
        public MainDashboardForm(ProfileRepository repo, LayoutDeployer deployer, TcpServerManager tcp, DeploymentLogger logger)
        {
            _repo = repo;
            _deployer = deployer;
            _tcp = tcp;
            _logger = logger;

            this.Text = LocalizationManager.GetString("App_ConsoleTitle");
            this.Size = new Size(1400, 900);
            this.MinimumSize = new Size(1000, 700);
            this.WindowState = FormWindowState.Maximized;
            this.StartPosition = FormStartPosition.CenterScreen;

            this.SetThemeRole(ThemeRole.Background);
            this.ForeColor = ThemeManager.Text;
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.DoubleBuffered = true;

            var initConfig = _repo.LoadConfig();
            // Passes true only when AppTheme is exactly "dark"; the comparison is case-sensitive,
            // so "Dark" or a null value gives false.
            ThemeManager.SetTheme(initConfig.AppTheme == "dark");

            InitializeShell();
            ThemeManager.ApplyTheme(this);
            
            _sidebar?.SetThemeRole(ThemeRole.Surface);
            _header?.SetThemeRole(ThemeRole.SurfaceHighlight);

            // The placeholder text is used only for non-Connected states; for Connected it is
            // replaced by the session count.
            UpdateConnectionPresentation(_tcp.Status, "Initializing...");

            _onTcpStatusChanged = (s, m) => UpdateConnectionPresentation(s, m);
            // The last message is passed on: for Connected the text is rebuilt from the session
            // count, so a client joining or leaving refreshes the count; other states keep theirs.
            _onTcpClientsUpdated = () => UpdateConnectionPresentation(_tcp.Status, _lastRenderedMessage ?? "");
            
            // Handlers raised on another thread are fine here because UpdateConnectionPresentation
            // posts itself back to the main context.
            _tcp.OnStatusChanged += _onTcpStatusChanged;
            _tcp.OnClientsUpdated += _onTcpClientsUpdated;
            
            ShowDashboard();
        }

        /// <summary>
        /// Ctrl+1 to Ctrl+4 open the first four views. Returning true marks the key as handled so
        /// the focused control never sees it; every other key goes to the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.D1))
            {
                ShowDashboard();
                return true;
            }
            else if (keyData == (Keys.Control | Keys.D2))
            {
                ShowProfiles();
                return true;
            }
            else if (keyData == (Keys.Control | Keys.D3))
            {
                ShowLayoutEditor();
                return true;
            }
            else if (keyData == (Keys.Control | Keys.D4))
            {
                ShowMacroEditor();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Docked controls are laid out in reverse z-order, so the last added docks first. With
        /// header added last, header and footer span the full width, the sidebar fits between them
        /// on the left and the content panel fills what is left.
        /// </summary>
        private void InitializeShell()
        {
            // Sidebar
            _sidebar = new Panel { Dock = DockStyle.Left, Width = 260 };
            
            // Header
            _header = new Panel { Dock = DockStyle.Top, Height = 60 };

            _footer = new Panel { Dock = DockStyle.Bottom, Height = 30 };

            // Content
            _content = new Panel { Dock = DockStyle.Fill, Padding = new Padding(10) };

            Controls.Add(_content);
            Controls.Add(_sidebar);
            Controls.Add(_footer);
            Controls.Add(_header);

            // Header branding container (right aligned logo)
            Panel brandingContainer = new Panel 
            { 
                Dock = DockStyle.Right, 
                Width = 60, 
                Padding = new Padding(5, 5, 20, 5),
                BackColor = Color.Transparent
            };

            // A null image from LoadHeaderIcon leaves the picture box empty without breaking the
            // header.
            PictureBox picLogo = new PictureBox
            {
                Image = LoadHeaderIcon(),
                SizeMode = PictureBoxSizeMode.Zoom,
                Dock = DockStyle.Fill,
                BackColor = Color.Transparent
            };
            brandingContainer.Controls.Add(picLogo);

            Label title = new Label
            {
                Text = LocalizationManager.GetString("App_ConsoleTitle"),
                Font = ThemeManager.HeaderFont,
                ForeColor = ThemeManager.Accent,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(20, 0, 0, 0)
            };
            
            _header.Controls.Add(title);
            _header.Controls.Add(brandingContainer);
            // Bringing the title to the front makes it dock last, so its Fill takes only the space
            // left after the 60-pixel logo container on the right.
            title.BringToFront();

            // Nav Buttons
            _btnDashboard = CreateNavButton(LocalizationManager.GetString("Nav_Dashboard"));
            _btnProfiles = CreateNavButton(LocalizationManager.GetString("Nav_Profiles"));
            _btnLayoutEditor = CreateNavButton(LocalizationManager.GetString("Nav_PagesLayout"));
            _btnPresets = CreateNavButton(LocalizationManager.GetString("Nav_TemplateLibrary"));
            _btnMacros = CreateNavButton(LocalizationManager.GetString("Nav_Macros"));
            _btnDevices = CreateNavButton(LocalizationManager.GetString("Nav_DevicesSync"));
            _btnSettings = CreateNavButton(LocalizationManager.GetString("Nav_Settings"));
            _btnHelp = CreateNavButton(LocalizationManager.GetString("Nav_Help"));

            _btnDashboard.Click += (s, e) => ShowDashboard();
            _btnProfiles.Click += (s, e) => ShowProfiles();
            _btnLayoutEditor.Click += (s, e) => ShowLayoutEditor();
            _btnPresets.Click += (s, e) => ShowPresets();
            _btnMacros.Click += (s, e) => ShowMacroEditor(); 
            _btnDevices.Click += (s, e) => ShowDevices();
            _btnSettings.Click += (s, e) => ShowSettings();
            _btnHelp.Click += (s, e) => ShowHelp();

            // The footer label starts with the waiting text; UpdateConnectionPresentation
            // overwrites it, including from the constructor.
            _statusLabel = new Label
            {
                Text = LocalizationManager.GetString("Status_Waiting"),
                AutoSize = true,
                Dock = DockStyle.Left,
                Padding = new Padding(10, 5, 0, 0),
                Font = ThemeManager.SmallFont,
                ForeColor = ThemeManager.TextMuted
            };
            _footer.Controls.Add(_statusLabel);
        }

        /// <summary>
        /// Reads icon.ico from the application base directory and returns a bitmap copy, so the
        /// Icon itself can be disposed at the end of the using block. Returns null if the file is
        /// missing, or logs a warning and returns null if loading throws.
        /// </summary>
        private static Image? LoadHeaderIcon()
        {
            try
            {
                string root = AppDomain.CurrentDomain.BaseDirectory;
                string icoPath = Path.Combine(root, "icon.ico");
                if (File.Exists(icoPath))
                {
                    using Icon ico = new Icon(icoPath);
                    return ico.ToBitmap();
                }
            }
            catch (Exception ex)
            {
                AppLogger.Log("MainDashboardForm", "Failed to load header icon: " + ex.Message, "WARN");
            }

            return null;
        }

        /// <summary>
        /// The wrapper is 65 pixels tall with 5 pixels of padding at top and bottom and 10 at each
        /// side, so in the 260-pixel sidebar the filled button comes out about 240 by 55. The
        /// button is the wrapper's only child, which SetActiveTab expects.
        /// </summary>
        private RoundedButton CreateNavButton(string text)
        {
            Panel wrapper = new Panel
            {
                Dock = DockStyle.Top,
                Height = 65,
                Padding = new Padding(10, 5, 10, 5)
            };

            var btn = new RoundedButton
            {
                Text = text,
                Dock = DockStyle.Fill,
                FlatStyle = FlatStyle.Flat,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = ThemeManager.NormalFont,
                BorderRadius = 15,
                Cursor = Cursors.Hand,
                BackColor = ThemeManager.Surface,
                ForeColor = ThemeManager.Text
            };
            
            // Removes the flat-style border line; colours come from SetActiveTab.
            btn.FlatAppearance.BorderSize = 0;

            wrapper.Controls.Add(btn);
            _sidebar.Controls.Add(wrapper);
            wrapper.BringToFront();
            
            return btn;
        }

        /// <summary>
        /// Safe to call from any thread. After marshalling it rebuilds the Connected text, skips
        /// output identical to the last render, then sets the footer text and colour and forwards
        /// to whichever of the dashboard and devices views exist.
        /// </summary>
        public void UpdateConnectionPresentation(ConnectionStatus status, string message)
        {
            // Also catches posted calls that arrive after the form has been disposed.
            if (IsDisposed || Disposing) return;

            // Marshal to the main synchronization context when called from elsewhere.
            if (Program.MainSyncContext != null && SynchronizationContext.Current != Program.MainSyncContext)
            {
                Program.MainSyncContext.Post(_ => UpdateConnectionPresentation(status, message), null);
                return;
            }

            // Fallback: if not running under our sync context (e.g. tests / headless),
            // use the standard control invoke pattern, but only when handle exists.
            if (InvokeRequired && IsHandleCreated)
            {
                BeginInvoke(new Action(() => UpdateConnectionPresentation(status, message)));
                return;
            }

            // The incoming message is discarded here: with 3 active sessions the text becomes the
            // localized Status_Connected format, or "Connected to 3 device(s)" when that lookup
            // returns null.
            if (status == ConnectionStatus.Connected)
            {
                message = string.Format(LocalizationManager.GetString("Status_Connected") ?? "Connected to {0} device(s)", _tcp.GetActiveSessions().Count);
            }

            // RefreshTheme clears _lastRenderedStatus first so a replay with the same values is
            // not skipped here.
            if (_lastRenderedStatus == status && _lastRenderedMessage == message)
                return;

            _lastRenderedStatus = status;
            _lastRenderedMessage = message;

            // Dash_StatusMsg is used as a format with the message at {0}.
            _statusLabel.Text = string.Format(LocalizationManager.GetString("Dash_StatusMsg"), message);
            // Views not yet created get nothing here; only ShowDevices replays the last message to
            // its new view.
            if (status == ConnectionStatus.Disconnected)
            {
                _statusLabel.ForeColor = ThemeManager.Danger;
                _btnDashboard.Enabled = true; // Always keep selectable
                _dashboardView?.UpdateConnectionUI(status, message);
                _devicesView?.UpdateConnectionUI(status, message);
            }
            else if (status == ConnectionStatus.Connecting)
            {
                _statusLabel.ForeColor = Color.Orange;
                _btnDashboard.Enabled = true; // Always keep selectable
                _dashboardView?.UpdateConnectionUI(status, message);
                _devicesView?.UpdateConnectionUI(status, message);
            }
            else if (status == ConnectionStatus.Connected)
            {
                _statusLabel.ForeColor = Color.LimeGreen;
                _btnDashboard.Enabled = true;
                _dashboardView?.UpdateConnectionUI(status, message);
                _devicesView?.UpdateConnectionUI(status, message);
            }
            else // Initializing
            {
                // Any status other than the three named above lands here, and this branch leaves
                // the dashboard button's Enabled state alone.
                _statusLabel.ForeColor = ThemeManager.TextMuted;
                _dashboardView?.UpdateConnectionUI(status, message);
                _devicesView?.UpdateConnectionUI(status, message);
            }
        }

        /// <summary>
        /// A view is added to _content only once; later calls just hide the previous view and bring
        /// this one forward. Showing the view already active hides it and shows it again. The theme
        /// is reapplied on every show so a theme change since the last visit is picked up.
        /// </summary>
        private void ShowView(Control view)
        {
            if (_activeView != null)
                _activeView.Hide();

            if (!_content.Controls.Contains(view))
            {
                _content.Controls.Add(view);
                view.Dock = DockStyle.Fill;
            }

            ThemeManager.ApplyTheme(view);
            _activeView = view;
            _activeView.BringToFront();
            _activeView.Show();
        }

        /// <summary>
        /// Of all the views, only the dashboard is refreshed when revisited, via RefreshData, so
        /// changes made in other views appear on return. Its requests for the layout editor and
        /// macros route through the normal Show methods, so the highlighted tab follows.
        /// </summary>
        private void ShowDashboard()
        {
            SetActiveTab(_btnDashboard);
            if (_dashboardView == null)
            {
                _dashboardView = new DashboardView(_repo, _deployer, _tcp, _logger);
                _dashboardView.RequestLayoutEditor += (_, _) => ShowLayoutEditor();
                _dashboardView.RequestMacros += (_, _) => ShowMacroEditor();
                ThemeManager.ApplyTheme(_dashboardView);
            }
            else
            {
                _dashboardView.RefreshData();
            }
            ShowView(_dashboardView);
        }

        private void ShowProfiles()
        {
            SetActiveTab(_btnProfiles);
            if (_profilesView == null)
            {
                 _profilesView = new ProfilesView(_repo, _deployer, _tcp);
                 // The profile id from the profiles view is handed to the layout editor, which
                 // loads that profile.
                 _profilesView.RequestLayoutEditorForProfile += (_, profileId) => ShowLayoutEditor(profileId);
                 ThemeManager.ApplyTheme(_profilesView);
            }
            ShowView(_profilesView);
        }

        /// <summary>
        /// With a null profileId the editor keeps whatever profile it already holds; otherwise
        /// LoadProfile switches it before it is shown.
        /// </summary>
        private void ShowLayoutEditor(string? profileId = null)
        {
            SetActiveTab(_btnLayoutEditor);
            if (_layoutEditorInstance == null)
            {
                _layoutEditorInstance = new LayoutEditorView(_repo, _deployer, _tcp);
                ThemeManager.ApplyTheme(_layoutEditorInstance);
            }

            if (profileId != null)
            {
                _layoutEditorInstance.LoadProfile(profileId, null);
            }

            ShowView(_layoutEditorInstance);
        }

        private void ShowPresets()
        {
            SetActiveTab(_btnPresets);
            if (_presetBrowserView == null)
            {
                _presetBrowserView = new PresetBrowserView(_repo);
                // Applying a template jumps to the layout editor on the profile named in the event
                // args.
                _presetBrowserView.TemplateApplied += (_, args) =>
                {
                    // Switch to Layout Editor for the applied template
                    AppLogger.Log("MainDashboardForm", $"Template applied. Switching to profile {args.ProfileId}", "INFO");
                    ShowLayoutEditor(args.ProfileId);
                };
                ThemeManager.ApplyTheme(_presetBrowserView);
            }
            ShowView(_presetBrowserView);
        }

        private void ShowMacroEditor()
        {
            SetActiveTab(_btnMacros);
            if (_macroEditorView == null)
            {
                _macroEditorView = new MacroEditorView(_repo);
                ThemeManager.ApplyTheme(_macroEditorView);
            }
            ShowView(_macroEditorView);
        }

        private void ShowSettings()
        {
            SetActiveTab(_btnSettings);
            if (_settingsView == null)
            {
                _settingsView = new SettingsView(_repo, _tcp, _deployer);
                ThemeManager.ApplyTheme(_settingsView);
            }
            ShowView(_settingsView);
        }

        private void ShowHelp()
        {
            SetActiveTab(_btnHelp);
            if (_helpView == null)
            {
                _helpView = new HelpView(_repo, _tcp);
                _helpView.RequestLayoutEditor += (_, _) => ShowLayoutEditor();
                ThemeManager.ApplyTheme(_helpView);
            }
            ShowView(_helpView);
        }

        private void ShowDevices()
        {
            SetActiveTab(_btnDevices);
            if (_devicesView == null)
            {
                _devicesView = new DevicesView(_repo, _deployer, _tcp);
                ThemeManager.ApplyTheme(_devicesView);
                // A new Devices view missed every earlier broadcast, so it is given the live TCP
                // status and the last rendered message; when Connected that message is already the
                // session-count text.
                _devicesView.UpdateConnectionUI(_tcp.Status, _lastRenderedMessage ?? "");
            }
            ShowView(_devicesView);
        }

        /// <summary>
        /// Walks the sidebar wrappers and matches buttons by reference; controls of any other shape
        /// are skipped. Colours are read from ThemeManager at call time, which is why RefreshTheme
        /// calls this again after a theme change.
        /// </summary>
        private void SetActiveTab(Button activeBtn)
        {
            foreach (Control c in _sidebar.Controls)
            {
                if (c is Panel p && p.Controls.Count > 0 && p.Controls[0] is Button b)
                {
                    b.BackColor = (b == activeBtn) ? ThemeManager.SurfaceHighlight : ThemeManager.Surface;
                    b.ForeColor = (b == activeBtn) ? ThemeManager.Accent : ThemeManager.Text;
                }
            }
        }

        /// <summary>
        /// Reapplies sidebar and header roles, re-highlights the tab of the active view with the
        /// current colours, and replays the last status so the footer colour is recomputed. If no
        /// status has been rendered yet, the replay is skipped.
        /// </summary>
        public void RefreshTheme()
        {
            _sidebar.SetThemeRole(ThemeRole.Surface);
            _header.SetThemeRole(ThemeRole.SurfaceHighlight);
            
            if (_activeView == _dashboardView) SetActiveTab(_btnDashboard);
            else if (_activeView == _profilesView) SetActiveTab(_btnProfiles);
            else if (_activeView == _layoutEditorInstance) SetActiveTab(_btnLayoutEditor);
            else if (_activeView == _presetBrowserView) SetActiveTab(_btnPresets);
            else if (_activeView == _macroEditorView) SetActiveTab(_btnMacros);
            else if (_activeView == _devicesView) SetActiveTab(_btnDevices);
            else if (_activeView == _settingsView) SetActiveTab(_btnSettings);
            else if (_activeView == _helpView) SetActiveTab(_btnHelp);

            // Force re-set status colors
            if (_lastRenderedStatus.HasValue)
            {
                var lastStatus = _lastRenderedStatus.Value;
                // Clearing the status defeats the repeat check in UpdateConnectionPresentation,
                // forcing a redraw even though status and message are unchanged.
                _lastRenderedStatus = null;
                UpdateConnectionPresentation(lastStatus, _lastRenderedMessage ?? "");
            }
        }

        /// <summary>
        /// Unsubscribing with the stored delegates stops the TCP manager from calling into a
        /// disposed form; calls already posted are stopped by the IsDisposed check.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _tcp.OnStatusChanged -= _onTcpStatusChanged;
                _tcp.OnClientsUpdated -= _onTcpClientsUpdated;
            }
            base.Dispose(disposing);
        }
    }
}
