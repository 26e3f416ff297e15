using System;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.Services;
using MacroDeck.Windows.UI;

namespace App.Tests.Support;

/// <summary>
/// The program as Program.Main starts it: a TrayApplication on the UI thread, with its own data
/// folder and a free port. Its parts are read from the tray application's fields.
/// </summary>
public sealed class AppHost : IDisposable
{
    public int Port { get; } = TestEnv.FreePort();
    public TrayApplication Tray { get; }
    public ProfileRepository Repo => TestEnv.Field<ProfileRepository>(Tray, "_repo");
    public TcpServerManager Tcp => TestEnv.Field<TcpServerManager>(Tray, "_tcp");
    public LayoutDeployer Deployer => TestEnv.Field<LayoutDeployer>(Tray, "_deployer");
    public DeploymentLogger Logger => TestEnv.Field<DeploymentLogger>(Tray, "_logger");
    public MacroDeck.Windows.UI.Forms.MainDashboardForm Dashboard => TestEnv.Field<MacroDeck.Windows.UI.Forms.MainDashboardForm>(Tray, "_dashboard");

    /// <summary>
    /// Clicks a sidebar button of the dashboard and returns the view it shows.
    /// </summary>
    public T Show<T>(string navButton) where T : System.Windows.Forms.Control
    {
        Ui.Run(() => Ui.Click(TestEnv.Field<System.Windows.Forms.Control>(Dashboard, navButton)));
        return (T)TestEnv.Field<System.Windows.Forms.Control>(Dashboard, "_activeView");
    }

    public AppHost(bool startMinimized = true, Action<ProfileRepository, ProfileConfig>? setup = null)
    {
        TestEnv.FreshData();
        var repo = new ProfileRepository();
        var config = repo.LoadConfig();
        config.ServerPort = Port;
        config.StartMinimized = startMinimized;
        setup?.Invoke(repo, config);
        repo.SaveConfig(config);

        Tray = Ui.Run(() => new TrayApplication());
        TestEnv.WaitFor(() => Tcp.Status == ConnectionStatus.Connecting, "the server to listen");
    }

    public Phone Phone(params string[] args) => new(Port, args);

    public void Dispose()
    {
        Ui.ClearAnswers();
        Ui.Run(() => TestEnv.Call(Tray, "Exit", null, EventArgs.Empty));
    }
}
