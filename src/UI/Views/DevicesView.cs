/*
 * A WinForms panel that lists the devices connected through the TCP manager and lets the user pair
 * by QR code, deploy profiles, rerun ADB port reversal and move a device between USB and Wi-Fi,
 * while keeping a short timestamped log. The constructor builds all controls once, subscribes to
 * the TCP manager's client-change event and refreshes. Each refresh is moved onto the UI thread,
 * reloads configuration and rebuilds the per-device rows only when a signature of the sessions has
 * changed. Row buttons capture their own session and save config through the repository before
 * calling the deployer. Dispose detaches the event handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Services;
using MacroDeck.Windows.UI.Themes;
using MacroDeck.Windows.UI.Forms;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.Data;

namespace MacroDeck.Windows.UI.Views
{
    /// <summary>
    /// Apart from the controls, the only state it keeps is the last session signature;
    /// configuration is always read fresh from the repository.
    /// </summary>
    public class DevicesView : UserControl
    {
        /// <summary>
        /// Config and profiles are loaded again on each refresh and click rather than kept in
        /// fields, so every action works from what the repository returns at that moment.
        /// </summary>
        private readonly ProfileRepository _repo;
        private readonly LayoutDeployer _deployer;
        /// <summary>
        /// Supplies sessions, migration state, the security helper and the server port; its
        /// OnClientsUpdated event drives refreshes and is detached in Dispose.
        /// </summary>
        private readonly TcpServerManager _tcp;

        /// <summary>
        /// Assigned in InitializeUI, which the constructor calls before anything reads them; the
        /// null-forgiving initialisers only silence nullable warnings.
        /// </summary>
        private Label _lblStatus = null!;
        private Panel _indicatorStatus = null!;
        private ListBox _lstLogs = null!;
        private TableLayoutPanel _tlpSessions = null!;
        /// <summary>
        /// Read only when a USB-to-Wi-Fi switch is clicked; its trimmed text goes to
        /// StartWifiMigration, so an empty box passes an empty string, not null.
        /// </summary>
        private TextBox _txtOverrideIp = null!;

        public DevicesView(ProfileRepository repo, LayoutDeployer deployer, TcpServerManager tcp)
        {
            _repo = repo;
            _deployer = deployer;
            _tcp = tcp;

            Dock = DockStyle.Fill;
            this.SetThemeRole(ThemeRole.Background);
            ForeColor = ThemeManager.Text;
            // Controls must exist before the subscription and refresh below, because
            // UpdateClientsList writes into _tlpSessions and Log into _lstLogs.
            InitializeUI();

            // The event can be raised from a non-UI thread; the handler only calls RefreshData,
            // which does the thread hop.
            _tcp.OnClientsUpdated += Tcp_OnClientsUpdated;
            // Refreshes again once a window handle exists, covering a first refresh that ran
            // before the control was shown.
            this.HandleCreated += (s, e) => RefreshData();
            RefreshData();
        }

        private void InitializeUI()
        {
            Panel header = new Panel { Dock = DockStyle.Top, Height = 100 };
            // The header is added before mainLayout, which is then brought to front so its Fill
            // docking takes the space left below the top-docked header.
            Controls.Add(header);
            header.Controls.Add(UIFactory.CreatePageTitle(LocalizationManager.GetString("Dev_Title") ?? "Devices / Synchronize"));

            TableLayoutPanel mainLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                Padding = ThemeManager.ScreenPadding,
                AutoScroll = true,
                ColumnCount = 2,
                RowCount = 2
            };
            // Column 0 is a fixed 450 px for the actions card above the log; column 1 takes the
            // rest for the status card.
            mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 450));
            mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Row 0 sizes to the actions card and row 1 gives the log all remaining height.
            mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            Controls.Add(mainLayout);
            mainLayout.BringToFront();

            // 1. Status Pane
            Panel statusCard = UIFactory.CreateCard(LocalizationManager.GetString("Dev_ConnectionStatus") ?? "Connection Status");
            statusCard.Dock = DockStyle.Fill;
            // Together with AutoSize, this keeps the status card at least 550 px wide even when
            // the sessions list is short.
            statusCard.MinimumSize = new Size(550, 0);
            statusCard.AutoSize = true;
            statusCard.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            mainLayout.Controls.Add(statusCard, 1, 0);
            // The status card sits in column 1 and spans both rows, so it runs alongside both
            // actions and log.
            mainLayout.SetRowSpan(statusCard, 2);

            TableLayoutPanel statusLayout = new TableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, AutoScroll = false, ColumnCount = 1 };
            statusCard.Controls.Add(statusLayout);

            FlowLayoutPanel statGrid = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, FlowDirection = FlowDirection.LeftToRight, WrapContents = true, Margin = new Padding(0, 0, 0, 10) };
            statusLayout.Controls.Add(statGrid);

            _indicatorStatus = new Panel { Size = new Size(16, 16), Margin = new Padding(0, 8, 5, 0) };
            // Clipping the panel to a 16x16 ellipse makes a round dot; it starts in the Danger
            // colour until UpdateConnectionUI sets one, and the using block disposes the path once
            // the region is built from it.
            using (var path = new System.Drawing.Drawing2D.GraphicsPath()) { path.AddEllipse(0, 0, 16, 16); _indicatorStatus.Region = new Region(path); _indicatorStatus.BackColor = ThemeManager.Danger; statGrid.Controls.Add(_indicatorStatus); }

            _lblStatus = new Label { Text = LocalizationManager.GetString("Dev_Waiting") ?? "Waiting...", AutoSize = true, Font = new Font("Segoe UI", 12, FontStyle.Bold), ForeColor = ThemeManager.Text, Margin = new Padding(0, 3, 20, 0) };
            statGrid.Controls.Add(_lblStatus);

            Label hint = new Label { Text = LocalizationManager.GetString("Dev_HintWifi") ?? "Hint: Ensure network is private", AutoSize = true, Font = ThemeManager.NormalFont, ForeColor = ThemeManager.TextMuted, Margin = new Padding(0, 4, 0, 0) };
            statusLayout.Controls.Add(hint);

            // Emptied and refilled by UpdateClientsList, one row per session plus a filler row.
            _tlpSessions = new TableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, ColumnCount = 1, Margin = new Padding(0, 10, 0, 10) };
            _tlpSessions.SetThemeRole(ThemeRole.Background);
            statusLayout.Controls.Add(_tlpSessions);

            // 2. Actions Pane
            Panel actionCard = UIFactory.CreateCard(LocalizationManager.GetString("Dev_SyncActions") ?? "Sync Actions");
            actionCard.Dock = DockStyle.Fill;
            actionCard.AutoSize = true;
            actionCard.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            mainLayout.Controls.Add(actionCard, 0, 0);

            FlowLayoutPanel actionsPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, FlowDirection = FlowDirection.LeftToRight, WrapContents = true, Margin = new Padding(0) };
            actionCard.Controls.Add(actionsPanel);

            var btnPair = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Dev_PairQR") ?? "Pair QR");
            btnPair.AutoSize = true;
            btnPair.MinimumSize = new Size(0, 35);
            btnPair.Padding = new Padding(10, 0, 10, 0);
            btnPair.Click += (s, e) => {
                // The same ip and port go into the pairing token and into the form, so the QR code
                // and the values shown with it match.
                string ip = _tcp.GetLocalIPAddress(true);
                int port = _repo.LoadConfig().ServerPort;
                // ShowDialog blocks until the pairing window closes; the using block then disposes
                // it.
                using (var qrForm = new PairingForm(_tcp.Security.GeneratePairingToken(ip, port), _tcp.Security, ip, port))
                    qrForm.ShowDialog();
            };
            actionsPanel.Controls.Add(btnPair);

            var btnRefresh = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Gen_Update") ?? "Update");
            btnRefresh.AutoSize = true;
            btnRefresh.MinimumSize = new Size(0, 35);
            btnRefresh.Padding = new Padding(10, 0, 10, 0);
            btnRefresh.Click += (s, e) => RefreshData();
            actionsPanel.Controls.Add(btnRefresh);

            var btnPush = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Dev_ForceSync") ?? "Force Sync", null, null, SystemAction.Sync);
            btnPush.AutoSize = true;
            btnPush.MinimumSize = new Size(0, 35);
            btnPush.Padding = new Padding(10, 0, 10, 0);
            btnPush.Click += async (s, e) => {
                Log(LocalizationManager.GetString("Dev_LogManualDeploy") ?? "Starting manual deployment...");
                // The second tuple element is discarded; only success decides which log line is
                // written, stamped with local time as HH:mm:ss.
                var (success, _) = await _deployer.DeployActiveProfileAsync();
                if (success) Log(string.Format(LocalizationManager.GetString("Dev_LastDeploy") ?? "Last Deploy: {0} ({1})", DateTime.Now.ToString("HH:mm:ss"), LocalizationManager.GetString("Dash_Success") ?? "Success"));
                else Log(string.Format(LocalizationManager.GetString("Dev_LastDeploy") ?? "Last Deploy: {0} ({1})", DateTime.Now.ToString("HH:mm:ss"), LocalizationManager.GetString("Dash_Failed") ?? "Failed"));
            };
            actionsPanel.Controls.Add(btnPush);

            var btnAdb = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Dev_RestartAdb") ?? "Restart ADB");
            btnAdb.AutoSize = true;
            btnAdb.MinimumSize = new Size(0, 35);
            btnAdb.Padding = new Padding(10, 0, 10, 0);
            btnAdb.Click += (s, e) => {
                int port = _repo.LoadConfig().ServerPort;
                // Port is read from config at click time, so a changed server port is used without
                // restarting the view.
                Log(string.Format(LocalizationManager.GetString("Dev_AdbReverse"), port));
                // adb runs on a pool thread and the task is discarded, so every outcome, including
                // exceptions, is reported from inside through BeginInvoke.
                _ = System.Threading.Tasks.Task.Run(async () => {
                    try
                    {
                        // With port 8080 this runs "adb reverse tcp:8080 tcp:8080", mapping the
                        // device's port 8080 to the PC's port 8080; if adb cannot be started,
                        // Process.Start throws and the catch below logs the message.
                        var startInfo = new System.Diagnostics.ProcessStartInfo { FileName = "adb", Arguments = $"reverse tcp:{port} tcp:{port}", UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true };
                        using (var p = System.Diagnostics.Process.Start(startInfo))
                        {
                            // Process.Start can return null when no new process was started; the
                            // click then ends silently.
                            if (p == null) return;
                            // Both streams are drained before waiting, so a full output pipe
                            // cannot stall adb and turn a normal run into the 5-second timeout.
                            var outTask = p.StandardOutput.ReadToEndAsync();
                            var errorTask = p.StandardError.ReadToEndAsync();
                            // Waits at most 5000 ms; on success the reads are awaited so the
                            // streams finish before the process is disposed.
                            if (p.WaitForExit(5000))
                            {
                                await outTask.ConfigureAwait(false); await errorTask.ConfigureAwait(false);
                                // Read now: the process is disposed before the posted log line runs.
                                int exitCode = p.ExitCode;
                                // BeginInvoke moves the log line onto the UI thread, since this
                                // code runs on a pool thread.
                                BeginInvoke(new Action(() => Log(string.Format(LocalizationManager.GetString("Dev_AdbPortTrigger"), exitCode))));
                            }
                            else 
                            { 
                                // Kill can throw if adb exits between the timeout and this call;
                                // that is ignored so the timeout message is still logged.
                                try { p.Kill(); } catch { } 
                                BeginInvoke(new Action(() => Log(LocalizationManager.GetString("Dev_AdbTimeout")))); 
                            }
                        }
                    }
                    catch (Exception ex) { BeginInvoke(new Action(() => Log(string.Format(LocalizationManager.GetString("Dev_LogAdbFailed") ?? "ADB failed: {0}", ex.Message)))); }
                });
            };
            actionsPanel.Controls.Add(btnAdb);

            // Holds the override IP box inside the actions flow, so it wraps along with the
            // buttons.
            FlowLayoutPanel portPanel = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, FlowDirection = FlowDirection.LeftToRight, Margin = new Padding(20, 5, 0, 0) };
            actionsPanel.Controls.Add(portPanel);

            Label lblPort = new Label { Text = LocalizationManager.GetString("Dev_OverrideIP") ?? "Override IP:", AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(0, 4, 10, 0), Font = ThemeManager.NormalFont, ForeColor = ThemeManager.Text };
            portPanel.Controls.Add(lblPort);

            _txtOverrideIp = new TextBox { Width = 150, Margin = new Padding(0, 0, 0, 0), Font = ThemeManager.NormalFont };
            portPanel.Controls.Add(_txtOverrideIp);

            // 3. Network Log
            Panel logCard = UIFactory.CreateCard(LocalizationManager.GetString("Dev_NetworkLog") ?? "Network Log");
            logCard.Dock = DockStyle.Fill;
            mainLayout.Controls.Add(logCard, 0, 1);

            // IntegralHeight off lets the list fill the card exactly instead of snapping to whole
            // item heights.
            _lstLogs = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, Margin = new Padding(0), ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.None, Font = new Font("Consolas", 10) };
            _lstLogs.SetThemeRole(ThemeRole.SurfaceHighlight);
            logCard.Controls.Add(_lstLogs);
        }

        /// <summary>
        /// Routes every refresh onto the UI thread: first by posting to the program's main
        /// SynchronizationContext when called from another context, then by BeginInvoke as a
        /// fallback. Each hop re-enters this method, so IsDisposed is checked again before any
        /// control is touched.
        /// </summary>
        private void RefreshData()
        {
            if (IsDisposed) return;
            if (Program.MainSyncContext != null && System.Threading.SynchronizationContext.Current != Program.MainSyncContext)
            {
                Program.MainSyncContext.Post(_ => RefreshData(), null);
                return;
            }
            // BeginInvoke needs a window handle, so this hop is taken only once one exists.
            if (InvokeRequired && IsHandleCreated)
            {
                BeginInvoke(new Action(RefreshData));
                return;
            }

            var c = _repo.LoadConfig(); _repo.LoadProfile(c.ActiveProfileId);
            UpdateClientsList();
        }

        /// <summary>
        /// Signature of the sessions at the last rebuild; with no sessions the new signature is
        /// also empty, so the Controls.Count check in UpdateClientsList still forces the first
        /// rebuild.
        /// </summary>
        private string _lastSessionState = "";

        /// <summary>
        /// May run on the TCP manager's thread; RefreshData handles the marshalling.
        /// </summary>
        private void Tcp_OnClientsUpdated()
        {
            RefreshData();
        }

        /// <summary>
        /// Rebuilds the session rows only when the sorted id, name, mode and migration state of the
        /// sessions differ from the last rebuild. Each row gets its own profile picker, deploy,
        /// settings and migrate buttons, and a trailing filler row keeps the rows packed at the
        /// top.
        /// </summary>
        private void UpdateClientsList()
        {
            AppLogger.IncrementEventCount("DevicesView.UpdateClientsList (Called)");
            var activeSessions = _tcp.GetActiveSessions().ToList();
            // Sorting by DeviceId keeps the order from GetActiveSessions from forcing rebuilds;
            // for example, sessions B2 (Tablet, WIFI, Switching) and A1 (Phone, USB) give
            // "A1:Phone:USB:…|B2:Tablet:WIFI:Switching". Values outside the signature, such as the
            // bound state or the profile list, do not by themselves cause a rebuild.
            string stateSig = string.Join("|", activeSessions.OrderBy(s => s.DeviceId).Select(s => $"{s.DeviceId}:{s.DeviceName}:{s.ConnectionMode}:{_tcp.GetMigrationState(s.DeviceId)}"));

            // Skips only when the signature matches and rows already exist.
            if (stateSig == _lastSessionState && _tlpSessions.Controls.Count > 0)
            {
                AppLogger.IncrementEventCount("DevicesView.UpdateClientsList (Skipped - Unchanged)");
                return;
            }
            AppLogger.LogSnapshot("DevicesView", "Rebuilding Devices UI (Before)");
            AppLogger.IncrementEventCount("DevicesView.UpdateClientsList (Rebuilding UI)");
            // Stored before building, so a later call with the same sessions is skipped.
            _lastSessionState = stateSig;
            // Layout stays suspended while rows are torn down and added, and is resumed on both
            // exit paths below.
            _tlpSessions.SuspendLayout();

            while (_tlpSessions.Controls.Count > 0) _tlpSessions.Controls[0].Dispose();
            // Disposing a child removes it from the collection, which is what ends the loop above;
            // the clears then reset rows so new ones start at index 0.
            _tlpSessions.Controls.Clear();
            _tlpSessions.RowStyles.Clear();
            _tlpSessions.RowCount = 0;

            var sessions = activeSessions;
            // With no sessions a single muted label is shown, and layout is resumed before the
            // early return so the panel is not left suspended.
            if (sessions.Count == 0)
            {
                Label empty = new Label { Text = LocalizationManager.GetString("Dev_None") ?? "No devices", ForeColor = ThemeManager.TextMuted, AutoSize = true, Margin = new Padding(10) };
                _tlpSessions.Controls.Add(empty);
                _tlpSessions.ResumeLayout();
                return;
            }

            // Loaded once per rebuild and shared by every row's profile list and selection.
            var config = _repo.LoadConfig();
            var profiles = _repo.LoadAllProfiles();

            // Each iteration has its own session variable, so the click handlers created below act
            // on their own row's device.
            foreach (var session in sessions)
            {
                TableLayoutPanel rowPanel = new TableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, ColumnCount = 1, RowCount = 2, BackColor = ThemeManager.SurfaceHighlight, Margin = new Padding(3, 3, 3, 6), Padding = new Padding(8, 8, 8, 8) };

                var migrationState = _tcp.GetMigrationState(session.DeviceId);
                string modeText = session.ConnectionMode;
                // Wi-Fi devices are labelled by whether the security helper reports them as bound,
                // which tells QR pairing apart from a plain IP connection.
                if (session.ConnectionMode == "WIFI") modeText = _tcp.Security.IsDeviceBound(session.DeviceId) ? "Wi-Fi QR" : "Wi-Fi IP";
                
                // A Switching, Success or Failed migration state replaces the mode text; otherwise
                // the mode is shown unless it is still "Unknown".
                string status = migrationState switch
                {
                    MigrationState.Switching => LocalizationManager.GetString("Dev_StatusSwitching") ?? "Switching...",
                    MigrationState.Success => LocalizationManager.GetString("Dev_StatusSuccess") ?? "Success",
                    MigrationState.Failed => LocalizationManager.GetString("Dev_StatusFailed") ?? "Failed",
                    _ => session.ConnectionMode != "Unknown" ? string.Format(LocalizationManager.GetString("Dev_Mode") ?? "Mode: {0}", modeText) : (LocalizationManager.GetString("Dev_Detecting") ?? "Detecting...")
                };

                // Name wins over id, and both fall back to the detecting text while the id is
                // "Unknown"; a blank or "Unknown" name shows the id instead.
                string displayName = LocalizationManager.GetString("Dev_Detecting") ?? "Detecting device...";
                if (session.DeviceId != "Unknown")
                {
                    if (!string.IsNullOrWhiteSpace(session.DeviceName) && session.DeviceName != "Unknown")
                    {
                        displayName = session.DeviceName;
                    }
                    else
                    {
                        displayName = session.DeviceId;
                    }
                }

                TableLayoutPanel topRow = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Margin = new Padding(0, 0, 0, 5) };
                // Column 0 takes all spare width for the labels, and column 1 sizes to the
                // settings button, keeping it at the right edge.
                topRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
                topRow.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                topRow.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                FlowLayoutPanel lblPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = true, FlowDirection = FlowDirection.LeftToRight, Margin = new Padding(0) };
                lblPanel.Controls.Add(new Label { Text = displayName, AutoSize = true, Font = new Font("Segoe UI", 11, FontStyle.Bold), ForeColor = ThemeManager.Text, Margin = new Padding(0, 5, 5, 5) });
                lblPanel.Controls.Add(new Label { Text = status, AutoSize = true, Font = new Font("Segoe UI", 10, FontStyle.Italic), ForeColor = ThemeManager.Text, Margin = new Padding(0, 6, 0, 5) });
                topRow.Controls.Add(lblPanel, 0, 0);

                var btnEdit = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Nav_Settings") ?? "Settings", null, null, SystemAction.Settings);
                btnEdit.AutoSize = true;
                btnEdit.MinimumSize = new Size(110, 28);
                btnEdit.Anchor = AnchorStyles.Right;
                btnEdit.Margin = new Padding(0);
                // Deploys to this device only when the dialog closes with OK; cancelling changes
                // nothing and logs nothing.
                btnEdit.Click += async (s, e) => {
                    using (var expForm = new MacroDeck.Windows.UI.Forms.DeviceExperienceForm(session.DeviceId, _repo))
                    {
                        if (expForm.ShowDialog() == DialogResult.OK)
                        {
                            Log("Experience config updated for " + session.DeviceName + ". Deploying...");
                            var (success, _) = await _deployer.DeployToDeviceAsync(session.DeviceId);
                            if (success) Log(string.Format(LocalizationManager.GetString("Dev_DeploySuccessNamed"), session.DeviceName));
                            else Log(string.Format(LocalizationManager.GetString("Dev_DeployFailed"), session.DeviceName));
                        }
                    }
                };
                topRow.Controls.Add(btnEdit, 1, 0);
                rowPanel.Controls.Add(topRow, 0, 0);

                TableLayoutPanel bottomRow = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Margin = new Padding(0) };
                // The deploy button sits in an auto-sized middle column between two equal halves,
                // which keeps it centred.
                bottomRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f)); // Combos
                bottomRow.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize)); // Deploy
                bottomRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f)); // Migrate
                bottomRow.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                FlowLayoutPanel profilePanel = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, FlowDirection = FlowDirection.LeftToRight, Anchor = AnchorStyles.Left, Margin = new Padding(0) };
                Label lblProfile = new Label { Text = LocalizationManager.GetString("Dev_ProfileLabel"), AutoSize = true, ForeColor = ThemeManager.Text, Font = new Font("Segoe UI", 9), Margin = new Padding(0, 4, 5, 0) };
                ComboBox cmbProfiles = new ComboBox { Width = 160, DropDownStyle = ComboBoxStyle.DropDownList, ForeColor = ThemeManager.Text, DisplayMember = "Text", ValueMember = "Value", Margin = new Padding(0) };
                cmbProfiles.SetThemeRole(ThemeRole.SurfaceHighlight);

                // Items are anonymous objects shown through their Text property; index 0 with an
                // empty Value means no device-specific mapping.
                cmbProfiles.Items.Add(new { Text = LocalizationManager.GetString("Dev_UseGlobal"), Value = "" });
                // The active profile carries the localized suffix, so it stands out in every
                // device's list.
                for (int i = 0; i < profiles.Count; i++) cmbProfiles.Items.Add(new { Text = profiles[i].Name + (profiles[i].Id == config.ActiveProfileId ? LocalizationManager.GetString("Gen_ActiveSuffix") : ""), Value = profiles[i].Id });

                int selectedIndex = 0;
                // Stays at 0 (global) when there is no mapping or the mapped id matches no loaded
                // profile; the search starts at 1 to skip the global entry.
                if (config.DeviceProfiles != null && config.DeviceProfiles.TryGetValue(session.DeviceId, out var mappedId))
                {
                    for (int i = 1; i < cmbProfiles.Items.Count; i++)
                    {
                        // Value is read by reflection because the items are anonymous types whose
                        // properties cannot be named in this code.
                        var p = cmbProfiles.Items[i]?.GetType().GetProperty("Value");
                        if (p != null && (string?)p.GetValue(cmbProfiles.Items[i]) == mappedId) { selectedIndex = i; break; }
                    }
                }
                cmbProfiles.SelectedIndex = selectedIndex;

                profilePanel.Controls.Add(lblProfile);
                profilePanel.Controls.Add(cmbProfiles);
                bottomRow.Controls.Add(profilePanel, 0, 0);

                var btnPush = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Dash_Deploy"), null, null, SystemAction.Publish);
                btnPush.AutoSize = true;
                btnPush.MinimumSize = new Size(160, 28);
                btnPush.Anchor = AnchorStyles.None;
                btnPush.Margin = new Padding(0);
                btnPush.Click += async (s, e) => {
                    var selectedItem = cmbProfiles.SelectedItem;
                    // Loads config again at click time and saves on top of it rather than on the
                    // copy from this rebuild. An empty Value removes the device's mapping and any
                    // other Value sets it, and the save happens before the deploy call.
                    if (selectedItem != null) { var p = selectedItem.GetType().GetProperty("Value"); if (p != null) { string id = (string?)p.GetValue(selectedItem) ?? ""; var latestConfig = _repo.LoadConfig(); if (latestConfig.DeviceProfiles == null) latestConfig.DeviceProfiles = new Dictionary<string, string>(); if (string.IsNullOrEmpty(id)) { latestConfig.DeviceProfiles.Remove(session.DeviceId); Log(string.Format(LocalizationManager.GetString("Dev_LogRemoved"), session.DeviceName)); } else { latestConfig.DeviceProfiles[session.DeviceId] = id; Log(string.Format(LocalizationManager.GetString("Dev_LogAssigned"), session.DeviceName)); } _repo.SaveConfig(latestConfig); } }
                    Log(string.Format(LocalizationManager.GetString("Dev_LogDeploying"), session.DeviceName));
                    var (success, result) = await _deployer.DeployToDeviceAsync(session.DeviceId);
                    if (success) Log(string.Format(LocalizationManager.GetString("Dev_DeploySuccessNamed"), session.DeviceName));
                    else Log(string.Format(LocalizationManager.GetString("Dev_DeployFailed"), session.DeviceName));
                    // Re-checks the rows after deploying; because of the signature check this
                    // rebuilds only if the sessions themselves changed.
                    UpdateClientsList();
                };
                bottomRow.Controls.Add(btnPush, 1, 0);

                // Only USB and WIFI sessions get a migrate button, and none is shown while a
                // migration is in progress.
                if (session.ConnectionMode == "USB" || session.ConnectionMode == "WIFI")
                {
                    if (migrationState != MigrationState.Switching)
                    {
                        Button? btnMigrate = null;
                        if (session.ConnectionMode == "USB")
                        {
                            btnMigrate = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Dev_SwitchWifi") ?? "Switch to Wi-Fi");
                            btnMigrate.Click += (s, e) =>
                            {
                                // Trim never returns null, so an empty box passes an empty string.
                                string? overrideIp = _txtOverrideIp.Text.Trim();
                                Log(string.Format(LocalizationManager.GetString("Dev_LogWifiMigrate"), session.DeviceName));
                                _tcp.StartWifiMigration(session.DeviceId, overrideIp);
                            };
                        }
                        else if (session.ConnectionMode == "WIFI")
                        {
                            btnMigrate = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Dev_SwitchUsb") ?? "Switch to USB");
                            btnMigrate.Click += (s, e) =>
                            {
                                // Switching to USB needs at least one ADB device; otherwise a
                                // warning box is shown and no migration starts.
                                var adb = new AdbManager();
                                var devices = adb.GetConnectedDevices();
                                if (devices.Count == 0)
                                {
                                    MessageBox.Show(this, "No ADB devices found. Ensure the device is connected via USB and ADB is authorized.", "USB Switch Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }

                                // With several devices the first serial is used and a warning is
                                // logged, so the forwarding may go to a different device than this
                                // session.
                                string targetSerial = devices.First();
                                if (devices.Count > 1)
                                {
                                    Log("Warning: Multiple ADB devices detected. Using first: " + targetSerial);
                                }

                                // Port forwarding is set up before StartUsbMigration is called.
                                adb.SetupPortForwarding(targetSerial, _tcp.ServerPort);
                                Log(string.Format(LocalizationManager.GetString("Dev_LogUsbMigrate"), session.DeviceName));
                                _tcp.StartUsbMigration(session.DeviceId);
                            };
                        }
                        if (btnMigrate != null)
                        {
                            btnMigrate.AutoSize = true;
                            btnMigrate.MinimumSize = new Size(140, 26);
                            btnMigrate.Anchor = AnchorStyles.Right;
                            btnMigrate.Margin = new Padding(0);
                            bottomRow.Controls.Add(btnMigrate, 2, 0);
                        }
                    }
                }

                // A session with no known id cannot be mapped, deployed or configured; the migrate
                // button, if present, stays enabled.
                if (session.DeviceId == "Unknown")
                {
                    cmbProfiles.Enabled = false;
                    btnPush.Enabled = false;
                    btnEdit.Enabled = false;
                }
                rowPanel.Controls.Add(bottomRow, 0, 1);

                // RowCount is increased before adding, so the first session goes to row 0, the
                // second to row 1, and so on.
                _tlpSessions.RowCount++;
                _tlpSessions.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                _tlpSessions.Controls.Add(rowPanel, 0, _tlpSessions.RowCount - 1);
            }

            // A final 100% row absorbs spare height, so the auto-sized session rows stay packed at
            // the top.
            _tlpSessions.RowCount++;
            _tlpSessions.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            Panel emptySpace = new Panel { Dock = DockStyle.Fill, BackColor = Color.Transparent, Margin = new Padding(0) };
            _tlpSessions.Controls.Add(emptySpace, 0, _tlpSessions.RowCount - 1);
            _tlpSessions.ResumeLayout();
            AppLogger.LogSnapshot("DevicesView", "Rebuilding Devices UI (After)");
        }

        /// <summary>
        /// Sets the status dot and text. It uses the same two-step thread hop as RefreshData, so
        /// callers on any thread can call it directly.
        /// </summary>
        public void UpdateConnectionUI(ConnectionStatus connStatus, string statusMsg)
        {
            if (IsDisposed) return;
            if (Program.MainSyncContext != null && System.Threading.SynchronizationContext.Current != Program.MainSyncContext)
            {
                Program.MainSyncContext.Post(_ => UpdateConnectionUI(connStatus, statusMsg), null);
                return;
            }
            if (InvokeRequired && IsHandleCreated)
            {
                BeginInvoke(new Action(() => UpdateConnectionUI(connStatus, statusMsg)));
                return;
            }

            if (connStatus == ConnectionStatus.Disconnected)
            {
                // Info messages that are not errors should show orange
                if (statusMsg.StartsWith("Error", StringComparison.OrdinalIgnoreCase))
                {
                    _indicatorStatus.BackColor = ThemeManager.Danger;
                    _lblStatus.Text = statusMsg;
                }
                else
                {
                    _indicatorStatus.BackColor = Color.Orange;
                    _lblStatus.Text = string.IsNullOrWhiteSpace(statusMsg) ? (LocalizationManager.GetString("Status_Disconnected") ?? "Disconnected") : statusMsg;
                }
            }
            else if (connStatus == ConnectionStatus.Connecting)
            {
                _indicatorStatus.BackColor = Color.Orange;
                _lblStatus.Text = LocalizationManager.GetString("Status_Waiting") ?? "Waiting for connection...";
            }
            else if (connStatus == ConnectionStatus.Connected)
            {
                // Connected shows the caller's message as given, with a green dot.
                _indicatorStatus.BackColor = Color.LimeGreen;
                _lblStatus.Text = statusMsg;
            }
            else
            {
                _indicatorStatus.BackColor = Color.Gray;
                // Any other status shows a gray dot. When the localized format is missing,
                // statusMsg becomes its own format string, so braces inside it are read as
                // placeholders.
                _lblStatus.Text = string.Format(LocalizationManager.GetString("Dash_Status") ?? statusMsg, statusMsg);
            }
        }

        /// <summary>
        /// Messages are dropped while the view is disposed or has no handle, so lines logged before
        /// it is first shown are lost. Newest lines go to the top, and the list is capped at 100:
        /// the 101st insert removes the entry at index 100, the oldest.
        /// </summary>
        private void Log(string msg)
        {
            if (IsDisposed || !IsHandleCreated) return;
            if (InvokeRequired) BeginInvoke(new Action(() => Log(msg)));
            else
            {
                string time = DateTime.Now.ToString("HH:mm:ss");
                _lstLogs.Items.Insert(0, string.Format(LocalizationManager.GetString("Dev_LogFormat"), time, msg));
                if (_lstLogs.Items.Count > 100) _lstLogs.Items.RemoveAt(_lstLogs.Items.Count - 1);
            }
        }

        /// <summary>
        /// Detaching the handler stops the TCP manager from holding this view and calling into it
        /// after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _tcp.OnClientsUpdated -= Tcp_OnClientsUpdated;
            }
            base.Dispose(disposing);
        }
    }
}
