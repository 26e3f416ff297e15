/*
 * Runs the app as a tray-icon application context that owns the services shared with the dashboard
 * window. The constructor first loads config and sets the UI language. It then builds the
 * validator, logger, TCP server and deployer, adds the tray menu, and starts a USB watcher and the
 * TCP listener in the background. Both background tasks share one cancellation token, which Exit
 * cancels before it releases the icon and the dashboard and ends the message loop.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.Services;
using MacroDeck.Windows.UI.Forms;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI
{
    public class TrayApplication : ApplicationContext
    {
        private readonly NotifyIcon _trayIcon;
        private readonly ProfileRepository _repo;
        private readonly ActionValidator _validator;
        private readonly DeploymentLogger _logger;
        private readonly LayoutDeployer _deployer;
        private readonly TcpServerManager _tcp;
        /// <summary>
        /// Created lazily by OpenDashboard and kept while hidden; it may be null or disposed, so
        /// every use checks both.
        /// </summary>
        private MainDashboardForm? _dashboard;
        /// <summary>
        /// Shared by the device watcher and the TCP listener; Exit cancels it so both stop.
        /// </summary>
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        public TrayApplication()
        {
            _repo = new ProfileRepository();
            // Set before any GetString call so the tray texts below come out in the configured
            // language.
            LocalizationManager.SetLanguage(_repo.LoadConfig().Language);

            _validator = new ActionValidator();
            _logger = new DeploymentLogger();
            // The port is read once here and handed to both the listener and the watcher.
            var initialConfig = _repo.LoadConfig();
            _tcp = new TcpServerManager(_validator, initialConfig.ServerPort);
            // Gets the same repository, validator, server and logger instances that the dashboard
            // later receives.
            _deployer = new LayoutDeployer(_repo, _validator, _tcp, _logger);

            _trayIcon = new NotifyIcon
            {
                Icon = LoadAppIcon(),
                Text = LocalizationManager.GetString("App_Name"),
                ContextMenuStrip = new ContextMenuStrip(),
                Visible = true
            };
            _trayIcon.ContextMenuStrip.Renderer = new ThemeManager.ThemeToolStripRenderer();

            _trayIcon.ContextMenuStrip.Items.Add(LocalizationManager.GetString("Tray_OpenDash"), null, OpenDashboard);
            _trayIcon.ContextMenuStrip.Items.Add(LocalizationManager.GetString("Tray_Exit"), null, Exit);

            // Watch for USB replug: single background watcher,
            // independent of the Dashboard (so it still works when closed
            // to tray).
            var adbWatcher = new AdbManager();
            // The returned task is discarded, and the callback hops to the UI context through
            // Post; if no context is set, no balloon appears.
            _ = adbWatcher.WatchForDeviceAsync(() =>
            {
                Program.MainSyncContext?.Post(_ =>
                {
                    _trayIcon.BalloonTipTitle = LocalizationManager.GetString("App_Name");
                    // Falls back to fixed English text when the lookup returns null.
                    _trayIcon.BalloonTipText = LocalizationManager.GetString("Tray_DeviceReconnected") ?? "Android device reconnected.";
                    _trayIcon.BalloonTipIcon = ToolTipIcon.Info;
                    _trayIcon.ShowBalloonTip(3000);
                }, null);
            }, _cts.Token, initialConfig.ServerPort, 5);

            _tcp.OnStatusChanged += (status, msg) =>
            {
                Program.MainSyncContext?.Post(_ =>
                {
                    _trayIcon.BalloonTipTitle = LocalizationManager.GetString("App_Name");
                    _trayIcon.BalloonTipText = msg;
                    _trayIcon.BalloonTipIcon = ToolTipIcon.Info;
                    _trayIcon.ShowBalloonTip(3000);
                }, null);
                // Skips the update when the dashboard was never opened or has already been
                // disposed.
                if (_dashboard != null && !_dashboard.IsDisposed)
                {
                    _dashboard.UpdateConnectionPresentation(status, msg);
                }
            };

            // Each connecting client triggers a fresh deploy of the active profile while auto
            // deploy is on. Failures are logged by exception type only and never reach the
            // listener.
            _tcp.OnClientConnected += async () =>
            {
                try
                {
                    // Config is reloaded on each connection, so turning auto deploy on or off
                    // takes effect without a restart.
                    if (!_repo.LoadConfig().AutoDeployOnConnection) return;
                    await _deployer.DeployActiveProfileAsync();
                }
                catch (Exception ex)
                {
                    AppLogger.Log("TrayApplication", "Auto-deploy failed: " + ex.GetType().Name, "ERROR");
                }
            };

            // Not awaited; it runs until the shared token is cancelled.
            _ = _tcp.StartListeningAsync(_cts.Token);

            // With StartMinimized set, only the tray icon is shown at startup.
            if (!initialConfig.StartMinimized)
            {
                OpenDashboard(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Uses icon.ico beside the executable, and falls back to the stock application icon,
        /// logging a warning, when the file is missing or fails to load.
        /// </summary>
        private static Icon LoadAppIcon()
        {
            try
            {
                string iconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "icon.ico");
                if (File.Exists(iconPath))
                {
                    return new Icon(iconPath);
                }
                AppLogger.Log("TrayApplication", "icon.ico not found at " + iconPath + "; using stock icon.", "WARN");
            }
            catch (Exception ex)
            {
                AppLogger.Log("TrayApplication", "Failed to load icon.ico: " + ex.Message + "; using stock icon.", "WARN");
            }
            return SystemIcons.Application;
        }

        private void OpenDashboard(object? sender, EventArgs e)
        {
            // Reuses the existing form and creates a new one only when none exists or the previous
            // one was disposed.
            if (_dashboard == null || _dashboard.IsDisposed)
            {
                _dashboard = new MainDashboardForm(_repo, _deployer, _tcp, _logger);
                _dashboard.FormClosing += (s, args) =>
                {
                    // A user close only hides the form, so the same instance and its state return
                    // on the next open; other close reasons are left to proceed.
                    if (args.CloseReason == CloseReason.UserClosing)
                    {
                        args.Cancel = true;
                        _dashboard?.Hide();
                    }
                };
            }
            _dashboard.Show();
            _dashboard.BringToFront();
        }

        private void Exit(object? sender, EventArgs e)
        {
            // Cancelled first so the watcher and listener stop before the UI objects are released.
            _cts.Cancel();
            _trayIcon.Visible = false;
            // Disposing the tray icon clears its Icon, so the icon is read first.
            var icon = _trayIcon.Icon;
            _trayIcon.Dispose();
            // The stock fallback icon is skipped, so only an icon loaded from file is disposed
            // here.
            if (icon != SystemIcons.Application)
            {
                icon?.Dispose();
            }
            if (_dashboard != null && !_dashboard.IsDisposed)
            {
                _dashboard.Dispose();
            }
            // Ends the message loop run with this context, which lets the application exit.
            ExitThread();
        }
    }
}
