/*
 * Shell tests that start the whole program through AppHost and check the tray, the dashboard
 * window and its sidebar. The first test runs two hosts in turn: one shows the dashboard at start,
 * and one starts minimized, so its dashboard form exists only after the tray menu opens it. The
 * second test walks every sidebar button and the Ctrl+digit shortcuts, then changes the theme and
 * restores it with ThemeManager.SetTheme(true) in finally.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using App.Tests.Support;
using MacroDeck.Windows.UI.Forms;
using MacroDeck.Windows.UI.Themes;
using MacroDeck.Windows.UI.Views;
using Xunit;

namespace App.Tests;

/// <summary>
/// The program from its start: tray, dashboard window and its sidebar.
/// </summary>
public class UiShellTests
{
    [Fact]
    public void TheProgramStartsWithItsTrayMenuDashboardServerAndUsbWatcher()
    {
        // The variable lists device SER-9 for the adb stub, so the USB watcher reverses the host
        // port for that serial.
        Environment.SetEnvironmentVariable("ADB_STUB_DEVICES", "SER-9");
        using (var host = new AppHost(startMinimized: false))
        {
            var tray = TestEnv.Field<NotifyIcon>(host.Tray, "_trayIcon");
            TestEnv.WaitFor(() => TestEnv.StubLog().Contains($"adb -s SER-9 reverse tcp:{host.Port} tcp:{host.Port}"), "the USB watcher's port reverse");
            // The balloon text "Device Reconnected" shows the watcher's notice reached the tray.
            TestEnv.WaitFor(() => Ui.Run(() => tray.BalloonTipText) == "Device Reconnected", "the tray notice");
            // Cleared at this point so the second host below does not see SER-9.
            Environment.SetEnvironmentVariable("ADB_STUB_DEVICES", null);

            // The tray menu holds exactly two items; item 0 opens the dashboard in the minimized
            // run.
            Assert.Equal(2, tray.ContextMenuStrip.Items.Count);
            Assert.True(Ui.Run(() => host.Dashboard.Visible));
            Assert.IsType<DashboardView>(TestEnv.Field<Control>(host.Dashboard, "_activeView"));
            // The connection succeeds only if the server is listening on the host's port.
            using var client = new TcpClient();
            client.Connect("127.0.0.1", host.Port);
        }

        using (var host = new AppHost(startMinimized: true))
        {
            // Started minimized, the tray has created no dashboard form yet.
            Assert.Null(TestEnv.Field<MainDashboardForm?>(host.Tray, "_dashboard"));
            var openDashboard = TestEnv.Field<NotifyIcon>(host.Tray, "_trayIcon").ContextMenuStrip.Items[0];
            Ui.Run(() => openDashboard.PerformClick());
            Assert.True(Ui.Run(() => host.Dashboard.Visible));
        }
    }

    [Fact]
    public void EverySidebarTabAndShortcutOpensItsViewAndAThemeChangeRepaints()
    {
        using var host = new AppHost(startMinimized: false);
        Assert.IsType<ProfilesView>(host.Show<Control>("_btnProfiles"));
        Assert.IsType<LayoutEditorView>(host.Show<Control>("_btnLayoutEditor"));
        Assert.IsType<PresetBrowserView>(host.Show<Control>("_btnPresets"));
        Assert.IsType<MacroEditorView>(host.Show<Control>("_btnMacros"));
        Assert.IsType<DevicesView>(host.Show<Control>("_btnDevices"));
        Assert.IsType<HelpView>(host.Show<Control>("_btnHelp"));
        Assert.IsType<DashboardView>(host.Show<Control>("_btnDashboard"));

        // Ctrl+1 to Ctrl+4 pick Dashboard, Profiles, Layout Editor and Macros; Dashboard comes
        // last, so every key changes the view.
        var shortcuts = new[] { (Keys.D2, typeof(ProfilesView)), (Keys.D3, typeof(LayoutEditorView)), (Keys.D4, typeof(MacroEditorView)), (Keys.D1, typeof(DashboardView)) };
        foreach (var (key, view) in shortcuts)
        {
            // ProcessCmdKey is invoked directly with an empty Message, and true means the key was
            // handled.
            Assert.True(Ui.Run(() => (bool)TestEnv.Call(host.Dashboard, "ProcessCmdKey", new Message(), Keys.Control | key)!));
            Assert.IsType(view, TestEnv.Field<Control>(host.Dashboard, "_activeView"));
        }

        var settings = host.Show<SettingsView>("_btnSettings");
        try
        {
            // Theme index 1 is saved as "light", which turns the dashboard #F5F5F5 and the sidebar
            // white.
            Ui.Run(() => TestEnv.Field<ComboBox>(settings, "_cmbAppTheme").SelectedIndex = 1);
            Ui.Answer(DialogResult.OK);
            // The save handler is invoked directly rather than through its button.
            Ui.Run(() => TestEnv.Call(settings, "BtnSave_Click", null, EventArgs.Empty));
            Assert.Equal("light", host.Repo.LoadConfig().AppTheme);
            Assert.Equal(ColorTranslator.FromHtml("#F5F5F5").ToArgb(), Ui.Run(() => host.Dashboard.BackColor.ToArgb()));
            Assert.Equal(Color.White.ToArgb(), Ui.Run(() => TestEnv.Field<Panel>(host.Dashboard, "_sidebar").BackColor.ToArgb()));
        }
        finally
        {
            ThemeManager.SetTheme(true);
        }
    }
}
