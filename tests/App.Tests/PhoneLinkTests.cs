/*
 * Runs a phone process against the program's TCP server over loopback and checks handshakes,
 * pairing, signed button presses, connection status, the switch to WiFi and the deployer. The
 * phone is started with flags, and the tests read its output lines: LAYOUT when a profile arrives,
 * PAIRED or PAIR_REFUSED, REPLY for each command, PONG and MIGRATE. Pairing fills a state file
 * that later phone runs reuse to sign their presses. Results are cross-checked against the
 * security manager, the session list, the connection logger and the stub log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using App.Tests.Support;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Security;
using Xunit;

namespace App.Tests;

/// <summary>
/// The stand-in phone against the program as it starts, over loopback.
/// </summary>
public class PhoneLinkTests
{
    /// <summary>
    /// Makes a one-page profile with a LAUNCH_APP button "Notes" the active one.
    /// </summary>
    private static void NotesProfile(ProfileRepository repo, ProfileConfig config)
    {
        var profile = new Profile { Id = "notes", Name = "Notes Profile" };
        profile.Pages.Add(new Page { Id = "p1", Name = "One", Buttons = { new Button { Id = "b1", Label = "Notes", Action = new ActionItem { CommandType = "LAUNCH_APP", Payload = { ["path"] = "notepad.exe" } } } } });
        repo.SaveProfile(profile);
        config.ActiveProfileId = profile.Id;
    }

    private static string Pair(AppHost host, string deviceId, string state)
    {
        // Issues a token for this host and port and hands it to the phone as JSON. The KeyId is
        // returned only after PAIRED is printed, so the state file is complete by then.
        var token = host.Tcp.Security.GeneratePairingToken("127.0.0.1", host.Port);
        using var phone = host.Phone("--id", deviceId, "--state", state, "--pair", JsonSerializer.Serialize(token));
        phone.WaitLine("PAIRED");
        return token.KeyId;
    }

    [Fact]
    public void AHandshakeDeploysTheActiveOrTheAssignedProfileAndLogsIt()
    {
        using var host = new AppHost(setup: (repo, config) =>
        {
            repo.SaveProfile(new Profile { Id = "assigned", Name = "Assigned Profile", Pages = { new Page { Name = "A" } } });
            config.DeviceProfiles["phone-b"] = "assigned";
        });

        // phone-a connects from the default loopback address and gets the active Default Profile
        // with four pages, logged as USB. phone-b binds another loopback address, gets its
        // assigned profile, and is logged as WIFI.
        using (var phone = host.Phone("--id", "phone-a"))
            Assert.Contains("\"name\": \"Default Profile\", \"pages\": 4", phone.WaitLine("LAYOUT"));
        using (var phone = host.Phone("--id", "phone-b", "--bind", "127.0.0.2"))
            Assert.Contains("\"name\": \"Assigned Profile\", \"pages\": 1", phone.WaitLine("LAYOUT"));

        var logs = host.Logger.GetLogs();
        Assert.Contains(logs, r => r.DeviceId == "phone-a" && r.Success && r.ConnectionType == "USB");
        Assert.Contains(logs, r => r.DeviceId == "phone-b" && r.ProfileId == "assigned" && r.ConnectionType == "WIFI");

        var config = host.Repo.LoadConfig();
        // With auto-deploy turned off, a pinging phone exits with code 0 and never receives a
        // layout.
        config.AutoDeployOnConnection = false;
        host.Repo.SaveConfig(config);
        using (var phone = host.Phone("--id", "phone-c", "--ping"))
        {
            Assert.Equal(0, phone.WaitExit());
            Assert.DoesNotContain(phone.Lines, l => l.StartsWith("LAYOUT"));
        }
    }

    [Fact]
    public void PairingByTokenBindsTheDeviceAndRefusesAWrongOrExpiredToken()
    {
        using var host = new AppHost();
        var token = host.Tcp.Security.GeneratePairingToken("127.0.0.1", host.Port);
        // Copies the issued token through JSON and replaces only its secret, so the secret is the
        // only difference.
        var wrong = JsonSerializer.Deserialize<PairingToken>(JsonSerializer.Serialize(token))!;
        wrong.Secret = Convert.ToBase64String(new byte[32]);

        using (var phone = host.Phone("--id", "pair-1", "--pair", JsonSerializer.Serialize(wrong)))
            Assert.Contains("ERR_BIND_FAILED", phone.WaitLine("PAIR_REFUSED"));
        // A refused pairing leaves the device unbound.
        Assert.False(host.Tcp.Security.IsDeviceBound("pair-1"));

        using (var phone = host.Phone("--id", "pair-1", "--pair", JsonSerializer.Serialize(token)))
            phone.WaitLine("PAIRED");
        Assert.True(host.Tcp.Security.IsDeviceBound("pair-1"));

        var late = host.Tcp.Security.GeneratePairingToken("127.0.0.1", host.Port);
        // Reaches the private pending table by reflection and sets the new token's expiry one
        // second in the past, in Unix milliseconds, so the pairing must be refused.
        var pending = (System.Collections.IDictionary)typeof(SecurityManager).GetField("_pendingPairings", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(host.Tcp.Security)!;
        ((DeviceSecret)pending[late.KeyId]!).Expiry = DateTimeOffset.UtcNow.AddSeconds(-1).ToUnixTimeMilliseconds();
        using (var phone = host.Phone("--id", "pair-2", "--pair", JsonSerializer.Serialize(late)))
            phone.WaitLine("PAIR_REFUSED");
        Assert.False(host.Tcp.Security.IsDeviceBound("pair-2"));
    }

    [Fact]
    public void APairedPressOfALayoutButtonRunsAndOtherCommandsAreRefused()
    {
        using var host = new AppHost(setup: NotesProfile);
        var state = Path.Combine(TestEnv.DataDir, "phone.json");
        // Pairs first, so the next phone run can sign its commands from the same state file.
        Pair(host, "press-1", state);

        // The phone presses Notes, then sends a LAUNCH_APP whose path no button carries. The press
        // succeeds, and the raw command gets ERR_UNAUTHORIZED.
        using (var phone = host.Phone("--id", "press-1", "--state", state, "--press", "Notes", "--send", "LAUNCH_APP", "{\"path\":\"evil.exe\"}"))
        {
            // Layouts sent to a paired phone are marked as signed.
            Assert.Contains("\"signed\": true", phone.WaitLine("LAYOUT"));
            Assert.Equal("REPLY Notes SUCCESS null", phone.WaitLine("REPLY Notes"));
            Assert.Contains("ERR_UNAUTHORIZED", phone.WaitLine("REPLY LAUNCH_APP"));
        }
        TestEnv.WaitFor(() => TestEnv.StubLog().Contains("notepad.exe"), "the program to start");
        Assert.DoesNotContain("evil.exe", TestEnv.StubLog());

        // Each flag sends the press without a signature or with a bad HMAC. The stub log is
        // deleted first, so an earlier notepad.exe line cannot satisfy the check.
        foreach (var flag in new[] { "--unsigned", "--bad-hmac" })
        {
            File.Delete(Environment.GetEnvironmentVariable("STUB_LOG")!);
            using var phone = host.Phone("--id", "press-1", "--state", state, "--press", "Notes", flag);
            Assert.Contains("Signature verification failed", phone.WaitLine("REPLY Notes ERROR"));
            Assert.DoesNotContain("notepad.exe", TestEnv.StubLog());
        }
    }

    [Fact]
    public void StatusIsConnectedWhileAPhoneIsThereAndPingIsAnswered()
    {
        using var host = new AppHost();
        var statuses = new List<ConnectionStatus>();
        int updates = 0;
        // Statuses are added under a lock. The update count is only required to reach at least 2.
        host.Tcp.OnStatusChanged += (status, message) => { lock (statuses) statuses.Add(status); };
        host.Tcp.OnClientsUpdated += () => updates++;

        using (var phone = host.Phone("--id", "status-1", "--ping"))
        {
            phone.WaitLine("PONG");
            Assert.True(host.Tcp.IsConnected);
            Assert.Equal(0, phone.WaitExit());
        }

        // Once the phone leaves, the status returns to Connecting. The two-entry array shows these
        // were the only changes.
        TestEnv.WaitFor(() => host.Tcp.Status == ConnectionStatus.Connecting, "the last phone to leave");
        Assert.Equal(new[] { ConnectionStatus.Connected, ConnectionStatus.Connecting }, statuses.ToArray());
        Assert.Empty(host.Tcp.GetActiveSessions());
        Assert.True(updates >= 2);
    }

    [Fact]
    public void AWifiSwitchSucceedsWhenThePhoneReturnsOverWifiAndFailsWhenItDoesNot()
    {
        using var host = new AppHost();
        // A two-second migration timeout keeps the failing switch short.
        host.Tcp.MigrationTimeout = TimeSpan.FromSeconds(2);

        using (var phone = host.Phone("--id", "mig-1", "--linger", "6"))
        {
            phone.WaitLine("LAYOUT");
            Assert.Equal("USB", host.Tcp.GetActiveSessions().Single().ConnectionMode);
            // Starting a switch sets Switching at once, and the phone receives MIGRATE WIFI with
            // the given address and the host's port.
            host.Tcp.StartWifiMigration("mig-1", "127.0.0.1");
            Assert.Equal(MigrationState.Switching, host.Tcp.GetMigrationState("mig-1"));

            Assert.Equal($"MIGRATE WIFI 127.0.0.1 {host.Port}", phone.WaitLine("MIGRATE"));
            // After the phone comes back over the given address, the state becomes Success and the
            // session is marked WIFI.
            TestEnv.WaitFor(() => host.Tcp.GetMigrationState("mig-1") == MigrationState.Success, "the switch to succeed");
            Assert.Equal("WIFI", host.Tcp.GetActiveSessions().Single(s => s.DeviceId == "mig-1").ConnectionMode);
        }

        using (var phone = host.Phone("--id", "mig-2", "--linger", "6"))
        {
            phone.WaitLine("LAYOUT");
            // With the IPv6 loopback as the target address, the switch ends as Failed within the
            // timeout.
            host.Tcp.StartWifiMigration("mig-2", "::1");
            phone.WaitLine("MIGRATE");
            TestEnv.WaitFor(() => host.Tcp.GetMigrationState("mig-2") == MigrationState.Failed, "the switch to fail");
        }
    }

    [Fact]
    public void TheDeployerSendsToTheRightDeviceAndReportsWhatItCannotDo()
    {
        using var host = new AppHost(setup: NotesProfile);
        // With no phone connected, the deployer reports that the device is not connected. Once a
        // phone is there, an unknown id gets the no-session message instead.
        Assert.Equal((false, "Device is not connected."), host.Deployer.DeployToDeviceAsync("none").Result);

        using var phone = host.Phone("--id", "dep-1", "--linger", "8");
        phone.WaitLine("LAYOUT");
        // The only profile other than notes is the default one.
        var defaultId = host.Repo.LoadAllProfiles().Single(p => p.Id != "notes").Id;

        Assert.Equal((false, "No active session found for none."), host.Deployer.DeployToDeviceAsync("none").Result);
        Assert.Equal((false, "Profile not found."), host.Deployer.DeploySpecificProfileToDeviceAsync("gone", "dep-1").Result);
        Assert.Equal((false, "Profile not found."), host.Deployer.DeploySpecificProfileToAllAsync("gone").Result);

        Assert.True(host.Deployer.DeploySpecificProfileToDeviceAsync(defaultId, "dep-1").Result.Success);
        TestEnv.WaitFor(() => phone.Lines.Any(l => l.Contains("Default Profile")), "the chosen profile");

        var config = host.Repo.LoadConfig();
        // Assigning a missing profile to dep-1 still deploys successfully, and the phone receives
        // a layout with zero pages.
        config.DeviceProfiles["dep-1"] = "gone";
        host.Repo.SaveConfig(config);
        Assert.True(host.Deployer.DeployToDeviceAsync("dep-1").Result.Success);
        TestEnv.WaitFor(() => phone.Lines.Any(l => l.Contains("\"pages\": 0")), "the empty layout");

        Assert.True(host.Deployer.DeploySpecificProfileToAllAsync("notes").Result.Success);
        // dep-1 has four successful log entries: the deploy on connection plus the three
        // successful deploys above.
        Assert.Equal(4, host.Logger.GetLogs().Count(r => r.DeviceId == "dep-1" && r.Success));
    }
}
