/*
 * UI tests that drive the dashboard's device card, the Devices tab and the Help tab against a
 * phone started through AppHost.Phone. Each test checks the outcome in three places: the lines the
 * phone printed, the config saved through host.Repo, and the state of the controls. Every access
 * to a control is wrapped in Ui.Run, and waits on phone output or server state go through
 * TestEnv.WaitFor. Dialog answers are registered with Ui.Answer before the click that opens the
 * dialog.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;
using App.Tests.Support;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Security;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.UI.Forms;
using MacroDeck.Windows.UI.Views;
using Xunit;
using Button = System.Windows.Forms.Button;

namespace App.Tests;

/// <summary>
/// The Dashboard, Devices and Help tabs with a stand-in phone connected.
/// </summary>
public class UiDevicesTests
{
    /// <summary>
    /// Builds a host whose setup saves a second profile, id "other", name "Other", with one page,
    /// so the tests have a profile besides the default to choose and deploy.
    /// </summary>
    private static AppHost HostWithOther() => new(startMinimized: false, setup: (repo, config) =>
        repo.SaveProfile(new Profile { Id = "other", Name = "Other", Pages = { new Page { Id = "o1", Name = "O" } } }));

    /// <summary>
    /// Saves the device experience dialog with "Save &amp; Deploy".
    /// </summary>
    private static void SaveExperience() => Ui.Answer(form =>
    {
        // Returning false for any other form means this answer only handles the device experience
        // dialog.
        if (form is not DeviceExperienceForm) return false;
        Ui.Click(Ui.FindButton(form, "Save And Deploy"));
        return true;
    });

    [Fact]
    public void ADeviceCardDeploysItsChosenProfileAndSavesDeviceSettings()
    {
        using var host = HostWithOther();
        // The id "card-1" is the key later looked up in DeviceProfiles and DeviceExperiences.
        using var phone = host.Phone("--id", "card-1", "--name", "Pixel", "--linger", "15");
        // Waiting for the first LAYOUT line means the phone is connected before the card is looked
        // for.
        phone.WaitLine("LAYOUT");
        // The dashboard's current view is read from its private _activeView field, which holds a
        // DashboardView when the host starts unminimized.
        var view = (DashboardView)TestEnv.Field<Control>(host.Dashboard, "_activeView");
        TestEnv.WaitFor(() => Ui.Run(() => Ui.FindAll<DeviceCardControl>(view).Any()), "the device card");
        System.Threading.Thread.Sleep(1100); // the list folds same-second entries of one device together

        Ui.Run(() =>
        {
            var card = Ui.Find<DeviceCardControl>(view);
            // Selects "Other" by matching item text; if it were absent, FindIndex would give -1,
            // which clears the selection instead.
            Ui.Find<ComboBox>(card).SelectedIndex = Ui.Find<ComboBox>(card).Items.Cast<object>().ToList().FindIndex(i => i.ToString() == "Other");
            Ui.Click(Ui.FindButton(card, "Deploy"));
        });
        // The deploy shows up as a phone line with the profile's JSON name, and the choice is
        // stored under the device id.
        TestEnv.WaitFor(() => phone.Lines.Any(l => l.Contains("\"name\": \"Other\"")), "the chosen profile on the phone");
        Assert.Equal("other", host.Repo.LoadConfig().DeviceProfiles["card-1"]);

        // The answer is queued before the Settings click below, because that click opens
        // DeviceExperienceForm, which the handler saves with "Save And Deploy".
        SaveExperience();
        Ui.Run(() => Ui.Click(Ui.FindButton(Ui.Find<DeviceCardControl>(view), "Settings")));
        Assert.True(host.Repo.LoadConfig().DeviceExperiences.ContainsKey("card-1"));
        // Saving the settings deploys again, so the "Other" line now appears twice: once from
        // Deploy and once from the settings save.
        TestEnv.WaitFor(() => phone.Lines.Count(l => l.Contains("\"name\": \"Other\"")) == 2, "the deploy after the settings");

        var grid = TestEnv.Field<DataGridView>(view, "_dgvLogs");
        // Row 0 of the log grid must name the profile Other in column 2; its columns 1 and 3 must
        // then read Pixel and USB.
        TestEnv.WaitFor(() => Ui.Run(() => grid.Rows.Count > 0 && (string)grid.Rows[0].Cells[2].Value == "Other"), "the recent deployment");
        Assert.Equal(("Pixel", "USB"), Ui.Run(() => ((string)grid.Rows[0].Cells[1].Value, (string)grid.Rows[0].Cells[3].Value)));
    }

    [Fact]
    public void TheDevicesTabSyncsDeploysSwitchesAndLogs()
    {
        using var host = HostWithOther();
        using var phone = host.Phone("--id", "dev-1", "--name", "Pixel", "--linger", "20");
        phone.WaitLine("LAYOUT");
        var view = host.Show<DevicesView>("_btnDevices");
        var log = TestEnv.Field<ListBox>(view, "_lstLogs");
        // A "Switch Wifi" button exists only once the device row is built, so it marks the row as
        // ready.
        TestEnv.WaitFor(() => Ui.Run(() => Ui.FindAll<Button>(view, b => b.Text == "Switch Wifi").Any()), "the device row");

        Ui.Run(() => Ui.Click(Ui.FindButton(view, "Force Sync")));
        // Force Sync resends the layout, so the phone prints a second LAYOUT line.
        TestEnv.WaitFor(() => phone.Lines.Count(l => l.StartsWith("LAYOUT")) == 2, "the forced sync");

        Ui.Run(() =>
        {
            // The profile combo is found as the one holding three items, and the button used is
            // the last "Deploy" in the view.
            var combo = Ui.Find<ComboBox>(view, c => c.Items.Count == 3);
            combo.SelectedIndex = combo.Items.Cast<object>().ToList().FindIndex(i => i.ToString()!.Contains("Other"));
            Ui.Click(Ui.FindAll<Button>(view, b => b.Text == "Deploy").Last());
        });
        TestEnv.WaitFor(() => phone.Lines.Any(l => l.Contains("\"name\": \"Other\"")), "the device's profile");
        Assert.Equal("other", host.Repo.LoadConfig().DeviceProfiles["dev-1"]);

        Ui.Run(() => Ui.Click(Ui.FindButton(view, "Restart Adb")));
        // Restart Adb is confirmed through TestEnv.StubLog, which must record a reverse of the
        // host port onto the same port.
        TestEnv.WaitFor(() => TestEnv.StubLog().Contains($"adb reverse tcp:{host.Port} tcp:{host.Port}"), "adb reverse");

        // Caps the server's wait for the Wi-Fi migration at five seconds.
        host.Tcp.MigrationTimeout = TimeSpan.FromSeconds(5);
        // The override address sends the Wi-Fi switch to 127.0.0.1.
        Ui.Run(() => TestEnv.Field<TextBox>(view, "_txtOverrideIp").Text = "127.0.0.1");
        Ui.Run(() => Ui.Click(Ui.FindButton(view, "Switch Wifi")));
        TestEnv.WaitFor(() => host.Tcp.GetMigrationState("dev-1") == MigrationState.Success, "the switch to Wi-Fi");

        TestEnv.WaitFor(() => Ui.Run(() => log.Items.Cast<string>().Any(l => l.Contains("exit code 0"))), "adb's result in the log");
        var lines = Ui.Run(() => log.Items.Cast<string>().ToList());
        // Every log line must start with a time stamp and a space, e.g. "[09:15:42] Deployed to
        // Pixel.".
        Assert.All(lines, l => Assert.Matches(@"^\[\d\d:\d\d:\d\d\] ", l));
        Assert.Contains(lines, l => l.EndsWith("Switching Pixel to Wi-Fi..."));
        Assert.Contains(lines, l => l.EndsWith("Deployed to Pixel."));
    }

    [Fact]
    public void HelpShowsThisMachinesAddressAndItsPairQrPairsThePhone()
    {
        using var host = new AppHost(startMinimized: false);
        var help = host.Show<HelpView>("_btnHelp");
        // GetLocalIPAddress(true) gives the address that must be the exact text of a label in the
        // Help view.
        string address = host.Tcp.GetLocalIPAddress(true);
        Assert.True(Ui.Run(() => Ui.FindAll<Label>(help, l => l.Text == address).Any()));

        // The phone is created inside the pairing dialog's handler and disposed after the pairing
        // check.
        Phone? phone = null;
        Ui.Answer(form =>
        {
            if (form is not PairingForm pairing) return false;
            // The phone starts with the QR text via --pair while the dialog is still open.
            phone = host.Phone("--id", "qr-1", "--pair", pairing.QrText);
            return true;
        });
        Ui.Run(() => Ui.Click(Ui.FindButton(help, "Pair Q R")));
        using (phone)
        {
            // phone! relies on the handler having run during the click; PAIRED precedes the check
            // that qr-1 is bound.
            phone!.WaitLine("PAIRED");
            Assert.True(host.Tcp.Security.IsDeviceBound("qr-1"));
        }

        // A second pairing is cancelled; its key id, read from the QR JSON as a PairingToken, must
        // then yield no device secret.
        string? unusedKey = null;
        Ui.Answer(form =>
        {
            if (form is not PairingForm pairing) return false;
            unusedKey = JsonSerializer.Deserialize<PairingToken>(pairing.QrText)!.KeyId;
            pairing.DialogResult = DialogResult.Cancel;
            return true;
        });
        // This time pairing starts from the Devices tab's own Pair Q R button.
        var devices = host.Show<DevicesView>("_btnDevices");
        Ui.Run(() => Ui.Click(Ui.FindButton(devices, "Pair Q R")));
        Assert.Null(host.Tcp.Security.GetDeviceSecret(unusedKey!, "anyone"));
    }
}
