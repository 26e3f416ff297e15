/*
 * Shows a dashboard page with a header (refresh and pairing buttons, a connection label and a
 * round status indicator), a card listing connected device sessions, and a grid of recent
 * deployment records. The constructor builds the controls and then subscribes to logger and TCP
 * events. New records flow through Logger_OnLogAdded into AddLogToGrid. Client changes flow
 * through RefreshData, which rebuilds the device cards only when a signature of the sessions
 * changes. RefreshData and UpdateConnectionUI re-post themselves to the main synchronization
 * context or the control's thread before touching controls, and Dispose removes the two backend
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.Services;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI.Views
{
    public class DashboardView : UserControl
    {
        /// <summary>
        /// The four injected services are kept for the view's lifetime; the logger and TCP manager
        /// also raise the events this view subscribes to.
        /// </summary>
        private readonly ProfileRepository _repo;
        private readonly LayoutDeployer _deployer;
        private readonly TcpServerManager _tcp;
        private readonly DeploymentLogger _logger;
        
        /// <summary>
        /// Holds the newest record in row 0 and never more than 100 rows; AddLogToGrid relies on
        /// row 0 for its duplicate check.
        /// </summary>
        private DataGridView _dgvLogs;
        /// <summary>
        /// Contains one row per device card, or a single "no devices" label; RefreshData treats a
        /// non-empty control list as proof that something was already rendered.
        /// </summary>
        private TableLayoutPanel _tlpDevices;
        private Label _lblConnection;
        private Panel _indicatorConnection;

        public event EventHandler? RequestLayoutEditor;
        public event EventHandler? RequestMacros;

        /// <summary>
        /// Records the session signature last rendered. An empty signature matches the zero-session
        /// case, but the skip test also needs existing controls, so the first refresh with no
        /// sessions still adds the "no devices" label.
        /// </summary>
        private string _lastSessionState = "";

        public DashboardView(ProfileRepository repo, LayoutDeployer deployer, TcpServerManager tcp, DeploymentLogger logger)
        {
            _repo = repo;
            _deployer = deployer;
            _tcp = tcp;
            _logger = logger;

            Dock = DockStyle.Fill;
            this.SetThemeRole(Themes.ThemeRole.Background);
            ForeColor = Themes.ThemeManager.Text;

            // The controls must exist before the event subscriptions and the first refresh,
            // because both write to the grid and the device panel.
            InitializeUI();

            // Subscribe to backend events for live updates
            _logger.OnLogAdded += Logger_OnLogAdded;
            _tcp.OnClientsUpdated += Tcp_OnClientsUpdated;

            // Refresh when the handle is created (i.e. visible)
            this.HandleCreated += (s, e) => RefreshData();

            // On the main context the device panel is still empty here, so the skip test fails and
            // the cards are built.
            RefreshData();
        }

        private void InitializeUI()
        {
            // Header
            var pnlHeader = new Panel { Dock = DockStyle.Top, Height = 100 };
            // The header is added first and pnlMain is brought to the front later, so the
            // fill-docked main panel is laid out last and takes the space below the 100-pixel
            // header.
            Controls.Add(pnlHeader);

            var lblTitle = UI.Controls.UIFactory.CreatePageTitle(Core.LocalizationManager.GetString("Dash_Title") ?? "Dashboard");
            pnlHeader.Controls.Add(lblTitle);

            // With right-to-left flow, the first control added sits rightmost, so from the right
            // the header reads: refresh, pair, label, then the indicator at the far left.
            var flpButtons = new FlowLayoutPanel 
            { 
                FlowDirection = FlowDirection.RightToLeft,
                Dock = DockStyle.Right,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(0, 35, 30, 0),
                WrapContents = false
            };
            pnlHeader.Controls.Add(flpButtons);

            var btnRefresh = UI.Controls.UIFactory.CreateSecondaryButton(Core.LocalizationManager.GetString("Dash_RefreshData") ?? "Refresh Data");
            btnRefresh.Image = UI.Themes.IconProvider.GetActionIcon(UI.Themes.SystemAction.Sync, btnRefresh.ForeColor, 20);
            btnRefresh.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnRefresh.ImageAlign = ContentAlignment.MiddleLeft;
            btnRefresh.Padding = new Padding(5, 0, 5, 0);
            btnRefresh.Width = 150;
            btnRefresh.Margin = new Padding(20, 0, 0, 0);
            btnRefresh.Click += (s, e) => RefreshData();
            flpButtons.Controls.Add(btnRefresh);

            var btnPair = UI.Controls.UIFactory.CreatePrimaryButton(Core.LocalizationManager.GetString("Dev_PairQR") ?? "Pair QR");
            btnPair.AutoSize = true; // Allow button to expand with long translations
            btnPair.MinimumSize = new Size(0, 35);
            btnPair.Padding = new Padding(10, 0, 10, 0);
            btnPair.Margin = new Padding(20, 0, 0, 0);
            btnPair.Click += (s, e) => {
                // Each click builds a fresh pairing token from the local IP and the configured
                // port; the using declaration disposes the dialog once ShowDialog returns.
                var ip = _tcp.GetLocalIPAddress(true);
                var port = _repo.LoadConfig().ServerPort;
                using var f = new UI.Forms.PairingForm(_tcp.Security.GeneratePairingToken(ip, port), _tcp.Security, ip, port);
                f.ShowDialog();
            };
            flpButtons.Controls.Add(btnPair);

            _lblConnection = new Label 
            { 
                AutoSize = true, 
                Font = new Font("Segoe UI", 12, FontStyle.Bold),
                ForeColor = Themes.ThemeManager.Text,
                Margin = new Padding(0, 5, 0, 0)
            };
            flpButtons.Controls.Add(_lblConnection);

            // The indicator is a 16x16 panel whose Region is clipped to an ellipse of the same
            // size, so only a round dot is painted.
            _indicatorConnection = new Panel { Size = new Size(16, 16), Margin = new Padding(0, 10, 10, 0) };
            using (var path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                path.AddEllipse(0, 0, 16, 16);
                _indicatorConnection.Region = new Region(path);
            }
            _indicatorConnection.BackColor = Themes.ThemeManager.Danger; // Default state
            flpButtons.Controls.Add(_indicatorConnection);

            // Main Split
            var pnlMain = new Panel { Dock = DockStyle.Fill };
            // Auto-scrolling lets the stacked cards grow taller than the view, because tlpMain
            // below sizes itself to its content.
            pnlMain.AutoScroll = true;
            Controls.Add(pnlMain);
            pnlMain.BringToFront();

            var tlpMain = new TableLayoutPanel 
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = Themes.ThemeManager.ScreenPadding,
                ColumnCount = 1,
                RowCount = 2
            };
            tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tlpMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            pnlMain.Controls.Add(tlpMain);

            // The devices card auto-sizes, so its height follows the number of device cards in
            // _tlpDevices.
            var cardDevices = UI.Controls.UIFactory.CreateCard(Core.LocalizationManager.GetString("Dash_ConnectedDevices") ?? "Connected Devices", 870, 300);
            cardDevices.Dock = DockStyle.Fill;
            cardDevices.AutoSize = true;
            cardDevices.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpMain.Controls.Add(cardDevices, 0, 0);

            _tlpDevices = new TableLayoutPanel 
            { 
                Dock = DockStyle.Fill, 
                AutoSize = true, 
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                ColumnCount = 1,
                Margin = new Padding(0)
            };
            cardDevices.Controls.Add(_tlpDevices);

            var cardActivity = UI.Controls.UIFactory.CreateCard(Core.LocalizationManager.GetString("Dash_RecentActivity") ?? "Recent Activity", 870, 300);
            cardActivity.Dock = DockStyle.Fill;
            // The activity grid only fills its card, so this minimum height keeps at least 300
            // pixels of log rows visible.
            cardActivity.MinimumSize = new Size(0, 300);
            tlpMain.Controls.Add(cardActivity, 0, 1);

            _dgvLogs = new DataGridView
            {
                Dock = DockStyle.Fill,
                Margin = new Padding(0),
                BackgroundColor = Themes.ThemeManager.SurfaceHighlight,
                ForeColor = Themes.ThemeManager.Text,
                BorderStyle = BorderStyle.None,
                Font = new Font("Segoe UI", 10),
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                ReadOnly = true,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                EnableHeadersVisualStyles = false
            };
            // Themed grid
            _dgvLogs.ColumnHeadersDefaultCellStyle.BackColor = Themes.ThemeManager.Surface;
            _dgvLogs.ColumnHeadersDefaultCellStyle.ForeColor = Themes.ThemeManager.Text;
            _dgvLogs.DefaultCellStyle.BackColor = Themes.ThemeManager.SurfaceHighlight;
            _dgvLogs.DefaultCellStyle.ForeColor = Themes.ThemeManager.Text;
            _dgvLogs.DefaultCellStyle.SelectionBackColor = Themes.ThemeManager.Accent;
            
            // Column order is significant: AddLogToGrid inserts values by position and its
            // duplicate check reads cells 0, 1 and 4.
            _dgvLogs.Columns.Add("Time", Core.LocalizationManager.GetString("Dash_ColTime"));
            _dgvLogs.Columns.Add("Device", Core.LocalizationManager.GetString("Dash_ColDevice"));
            _dgvLogs.Columns.Add("Profile", Core.LocalizationManager.GetString("Dash_ColProfile"));
            _dgvLogs.Columns.Add("ConnType", Core.LocalizationManager.GetString("Dash_ColConn"));
            _dgvLogs.Columns.Add("Event", Core.LocalizationManager.GetString("Dash_ColEvent"));
            
            // Column sizing hints
            _dgvLogs.Columns[0].FillWeight = 15;
            _dgvLogs.Columns[0].MinimumWidth = 60;
            _dgvLogs.Columns[1].FillWeight = 15;
            _dgvLogs.Columns[1].MinimumWidth = 80;
            _dgvLogs.Columns[2].FillWeight = 30;
            _dgvLogs.Columns[2].MinimumWidth = 100;
            _dgvLogs.Columns[3].FillWeight = 10;
            _dgvLogs.Columns[3].MinimumWidth = 60;
            _dgvLogs.Columns[4].FillWeight = 30;
            _dgvLogs.Columns[4].MinimumWidth = 100;
            
            cardActivity.Controls.Add(_dgvLogs);

            PopulateLogs();
        }

        /// <summary>
        /// Rebuilds the grid from scratch. Profiles and sessions are loaded once and passed to
        /// AddLogToGrid instead of being looked up per record. Each record is inserted at the top,
        /// so the one enumerated last ends up in row 0.
        /// </summary>
        private void PopulateLogs()
        {
            _dgvLogs.Rows.Clear();
            var allProfiles = _repo.LoadAllProfiles();
            var sessions = _tcp.GetActiveSessions().ToList();
            
            foreach (var log in _logger.GetLogs())
            {
                AddLogToGrid(log, allProfiles, sessions);
            }
        }

        private void Logger_OnLogAdded(object? sender, DeploymentRecord e)
        {
            // Without a handle BeginInvoke cannot be used, so records that arrive before the
            // handle exists are dropped here; PopulateLogs picks them up from the logger on the
            // next rebuild.
            if (this.IsDisposed || !this.IsHandleCreated) return;

            // The logger can raise this event from another thread, so the grid update is queued
            // onto the control's thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => AddLogToGrid(e)));
            }
            else
            {
                AddLogToGrid(e);
            }
        }

        /// <summary>
        /// When the lists are null, as for live events, the profile and session are looked up
        /// individually through the repository and the TCP manager.
        /// </summary>
        private void AddLogToGrid(DeploymentRecord e, List<Models.Profile>? allProfiles = null, List<ClientSession>? sessions = null)
        {
            // The raw ids are shown when no matching profile or session exists.
            string profileName = e.ProfileId;
            var profile = allProfiles != null ? allProfiles.FirstOrDefault(x => x.Id == e.ProfileId) : _repo.LoadProfile(e.ProfileId);
            if (profile != null) profileName = profile.Name;

            string devName = e.DeviceId;
            var session = sessions != null ? sessions.FirstOrDefault(s => s.DeviceId == e.DeviceId) : _tcp.GetActiveSessions().FirstOrDefault(s => s.DeviceId == e.DeviceId);
            // A session name of "Unknown" is treated like a missing name, so the device id is
            // shown instead.
            if (session != null && !string.IsNullOrWhiteSpace(session.DeviceName) && session.DeviceName != "Unknown")
                devName = session.DeviceName;

            string connType = !string.IsNullOrWhiteSpace(e.ConnectionType) ? e.ConnectionType : "-";
            string resultStatus = e.Success ? (Core.LocalizationManager.GetString("Dash_Success") ?? "Success") : (Core.LocalizationManager.GetString("Dash_Failed") ?? "Failed");
            if (!string.IsNullOrWhiteSpace(e.Message)) resultStatus += ": " + e.Message;

            // Times are shown to the second only, which is also the precision the duplicate check
            // compares.
            string timeStr = e.Timestamp.ToString("HH:mm:ss");

            // Prevent duplicate CONSECUTIVE logs in UI
            if (_dgvLogs.Rows.Count > 0)
            {
                var topRow = _dgvLogs.Rows[0];
                if (topRow.Cells[0].Value?.ToString() == timeStr && 
                    topRow.Cells[1].Value?.ToString() == devName &&
                    topRow.Cells[4].Value?.ToString() == resultStatus)
                {
                    return;
                }
            }

            // Insert at TOP
            _dgvLogs.Rows.Insert(0, timeStr, devName, profileName, connType, resultStatus);

            // Rows are trimmed from the bottom, where the oldest entries are, until 100 remain.
            while (_dgvLogs.Rows.Count > 100)
            {
                _dgvLogs.Rows.RemoveAt(_dgvLogs.Rows.Count - 1);
            }
        }

        /// <summary>
        /// This may be raised off the UI thread; RefreshData performs the marshalling itself.
        /// </summary>
        private void Tcp_OnClientsUpdated()
        {
            RefreshData();
        }

        public void RefreshData()
        {
            if (IsDisposed) return;
            
            Services.AppLogger.IncrementEventCount("DashboardView.RefreshData (Called)");
            
            // Handle Cross-Thread safety
            if (Program.MainSyncContext != null && System.Threading.SynchronizationContext.Current != Program.MainSyncContext)
            {
                Program.MainSyncContext.Post(_ => RefreshData(), null);
                return;
            }

            // Second hop: BeginInvoke needs a handle, so without one the method falls through and
            // runs on the current thread.
            if (InvokeRequired && IsHandleCreated) 
            {
                 BeginInvoke(new Action(RefreshData));
                 return;
            }

            // Built signature
            var sessions = _tcp.GetActiveSessions().ToList();
            var config = _repo.LoadConfig();
            // Sessions are sorted by id, so arrival order does not matter. For example, devices B
            // and A produce "A:nameA:modeA|B:nameB:modeB". Connection status is not part of the
            // signature.
            var sessionSig = string.Join("|", sessions.OrderBy(s => s.DeviceId).Select(s => $"{s.DeviceId}:{s.DeviceName}:{s.ConnectionMode}"));

            // On the skip path only the label text and colour change. The indicator is left alone,
            // and the label uses different text keys than UpdateConnectionUI.
            if (sessionSig == _lastSessionState && _tlpDevices.Controls.Count > 0)
            {
                // Even if sessions haven't changed, we might want to update connection status label
                Services.AppLogger.IncrementEventCount("DashboardView.RefreshData (Skipped - Unchanged)");
                if (_tcp.Status == Core.ConnectionStatus.Connected)
                {
                    _lblConnection.Text = string.Format(Core.LocalizationManager.GetString("Dash_ConnectedNum") ?? "Connected ({0})", sessions.Count);
                    _lblConnection.ForeColor = Themes.ThemeManager.Success;
                }
                else
                {
                    _lblConnection.Text = Core.LocalizationManager.GetString("Dash_Disconnected") ?? "Disconnected";
                    _lblConnection.ForeColor = Themes.ThemeManager.TextMuted;
                }
                Services.AppLogger.LogSnapshot("DashboardView", "Rebuilding Dashboard UI (After)");
                return;
            }

            Services.AppLogger.LogSnapshot("DashboardView", "Rebuilding Dashboard UI (Before)");
            Services.AppLogger.IncrementEventCount("DashboardView.RefreshData (Rebuilding UI)");
            // The signature is stored before the rebuild, so any refresh issued during the rebuild
            // with the same sessions takes the skip path.
            _lastSessionState = sessionSig;

            var allProfiles = _repo.LoadAllProfiles();

            // Layout is suspended while every row is removed and re-added, so the panel is laid
            // out once at ResumeLayout.
            _tlpDevices.SuspendLayout();
            
            // Aggressive cleanup
            while (_tlpDevices.Controls.Count > 0)
            {
                _tlpDevices.Controls[0].Dispose();
            }
            _tlpDevices.Controls.Clear();
            // The row styles and count are reset so that new cards start again at row 0.
            _tlpDevices.RowStyles.Clear();
            _tlpDevices.RowCount = 0;

            Services.AppLogger.Log("DashboardView", $"RefreshData: Found {sessions.Count} active sessions. Status: {_tcp.Status}", "INFO");

            if (sessions.Count == 0)
            {
                 var l = new Label 
                 { 
                     Text = Core.LocalizationManager.GetString("Dash_NoDevices") ?? "No devices currently connected.", 
                     AutoSize = true, 
                     ForeColor = Themes.ThemeManager.TextMuted, 
                     Font = new Font("Segoe UI", 12), 
                     Margin = new Padding(20, 20, 0, 0) 
                 };
                 _tlpDevices.Controls.Add(l);
            }
            else
            {
                foreach(var s in sessions)
                {
                     // RowCount is raised before the add, so each card goes into the row just
                     // created. For the third session, RowCount becomes 3 and the card lands in
                     // row 2.
                     _tlpDevices.RowCount++;
                     _tlpDevices.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                     
                     var card = new UI.Controls.DeviceCardControl(s, config, allProfiles, _repo);
                     // The device-to-profile choice is saved to a freshly loaded config before
                     // deploying, so it is kept even if deployment fails. The button is disabled
                     // while awaiting and restored in finally, which matters because the later
                     // RefreshData usually skips the rebuild and reuses this same card.
                     card.DeployRequested += async (sender, args) => {
                         var cfg = _repo.LoadConfig();
                         if (cfg.DeviceProfiles == null) cfg.DeviceProfiles = new Dictionary<string, string>();
                         cfg.DeviceProfiles[args.DeviceId] = args.ProfileId;
                         _repo.SaveConfig(cfg);
                         
                         args.DeployButton.Enabled = false; 
                         args.DeployButton.Text = Core.LocalizationManager.GetString("Dash_Deploying"); 
                         try {
                             await _deployer.DeploySpecificProfileToDeviceAsync(args.ProfileId, args.DeviceId);
                         } finally {
                             args.DeployButton.Enabled = true; 
                             args.DeployButton.Text = Core.LocalizationManager.GetString("Dash_Deploy"); 
                             RefreshData(); // Refresh to update list
                         }
                     };
                     
                     _tlpDevices.Controls.Add(card, 0, _tlpDevices.RowCount - 1);
                }
            }

            _tlpDevices.ResumeLayout();

            // Connection Status
            if (_tcp.Status == Core.ConnectionStatus.Connected)
            {
                var statusMsg = string.Format(Core.LocalizationManager.GetString("Status_Connected") ?? "Connected to {0} device(s)", sessions.Count);
                UpdateConnectionUI(_tcp.Status, statusMsg);
            }

            // The grid is rebuilt after the cards because device names shown in the log rows come
            // from the current sessions.
            PopulateLogs();
            Services.AppLogger.LogSnapshot("DashboardView", "Rebuilding Dashboard UI (After)");
        }

        /// <summary>
        /// Updates the header for an external caller, using the same two-step marshalling as
        /// RefreshData. statusMsg is only displayed for Connected and for statuses not listed
        /// below; Disconnected and Connecting use localized fixed text.
        /// </summary>
        public void UpdateConnectionUI(Core.ConnectionStatus connStatus, string statusMsg)
        {
            if (IsDisposed) return;
            
            if (Program.MainSyncContext != null && System.Threading.SynchronizationContext.Current != Program.MainSyncContext)
            {
                Program.MainSyncContext.Post(_ => UpdateConnectionUI(connStatus, statusMsg), null);
                return;
            }

            if (InvokeRequired && IsHandleCreated)            {
                BeginInvoke(new Action(() => UpdateConnectionUI(connStatus, statusMsg)));
                return;
            }

            if (connStatus == Core.ConnectionStatus.Disconnected)
            {
                _indicatorConnection.BackColor = Themes.ThemeManager.Danger;
                _lblConnection.Text = Core.LocalizationManager.GetString("Status_Disconnected") ?? "Disconnected";
            }
            else if (connStatus == Core.ConnectionStatus.Connecting)
            {
                _indicatorConnection.BackColor = Color.Orange;
                _lblConnection.Text = Core.LocalizationManager.GetString("Status_Waiting") ?? "Waiting for connection...";
            }
            else if (connStatus == Core.ConnectionStatus.Connected)
            {
                _indicatorConnection.BackColor = Color.LimeGreen;
                _lblConnection.Text = statusMsg;
            }
            else
            {
                _indicatorConnection.BackColor = Color.Gray;
                _lblConnection.Text = statusMsg;
            }
        }

        /// <summary>
        /// Unsubscribing stops the logger and TCP manager from holding references to this view and
        /// from calling its handlers after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _logger.OnLogAdded -= Logger_OnLogAdded;
                _tcp.OnClientsUpdated -= Tcp_OnClientsUpdated;
            }
            base.Dispose(disposing);
        }
    }
}
