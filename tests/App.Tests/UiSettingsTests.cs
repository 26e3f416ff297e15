/*
 * Tests that the Settings view saves, exports, factory-resets and imports the configuration, and
 * that the profile repository takes its data directory from the registry. Both tests write to
 * HKEY_CURRENT_USER or to process-wide state such as the current language. Each restores that
 * state in a finally block, so later tests start in English and with no DataDirectory value.
 */
using System;
using System.IO;
using System.Windows.Forms;
using App.Tests.Support;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.UI.Views;
using Microsoft.Win32;
using Xunit;

namespace App.Tests;

public class UiSettingsTests
{
    /// <summary>
    /// Per-user startup key; the start-with-Windows checkbox is verified through a value in it
    /// named after the app.
    /// </summary>
    private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

    [Fact]
    public void SaveExportResetAndImportTheSettings()
    {
        using var host = new AppHost(startMinimized: false);
        Registry.CurrentUser.CreateSubKey(RunKey)!.Dispose(); // present on every Windows
        var view = host.Show<SettingsView>("_btnSettings");
        var file = Path.Combine(TestEnv.DataDir, "settings.json");
        try
        {
            Ui.Run(() =>
            {
                TestEnv.Field<NumericUpDown>(view, "_numPort").Value = 9999;
                TestEnv.Field<CheckBox>(view, "_chkAutoDeploy").Checked = false;
                TestEnv.Field<CheckBox>(view, "_chkStartMinimized").Checked = true;
                TestEnv.Field<CheckBox>(view, "_chkStartWithWindows").Checked = true;
                // Language index 4 must map to "de", as the saved config is checked below.
                TestEnv.Field<ComboBox>(view, "_cmbLanguage").SelectedIndex = 4;
            });
            // OK is queued for the message that Save shows.
            Ui.Answer(DialogResult.OK);
            Ui.Run(() => Ui.Click(Ui.FindButton(view, "Save")));

            var saved = host.Repo.LoadConfig();
            Assert.Equal((9999, false, true, "de"), (saved.ServerPort, saved.AutoDeployOnConnection, saved.StartMinimized, saved.Language));
            Assert.Equal("de", LocalizationManager.GetCurrentLanguage());
            using (var run = Registry.CurrentUser.OpenSubKey(RunKey)!)
                Assert.Equal(Application.ExecutablePath, run.GetValue(LocalizationManager.GetString("App_Name")));

            Ui.AnswerFile(file);
            Ui.Answer(DialogResult.OK);
            Ui.Run(() => Ui.Click(Ui.FindButton(view, "Export Config")));
            // The exported JSON must contain "ServerPort": 9999, with a space after the colon.
            Assert.Contains("\"ServerPort\": 9999", File.ReadAllText(file));

            // Yes confirms the factory reset and OK answers its message; port 8080 and language
            // "system" must then hold in both the file and the view.
            Ui.Answer(DialogResult.Yes);
            Ui.Answer(DialogResult.OK);
            Ui.Run(() => Ui.Click(Ui.FindButton(view, "Factory Reset")));
            Assert.Equal((8080, "system"), (host.Repo.LoadConfig().ServerPort, host.Repo.LoadConfig().Language));
            Assert.Equal(8080, Ui.Run(() => TestEnv.Field<NumericUpDown>(view, "_numPort").Value));

            Ui.AnswerFile(file);
            Ui.Answer(DialogResult.OK);
            Ui.Run(() => Ui.Click(Ui.FindButton(view, "Import Config")));
            Assert.Equal(9999, host.Repo.LoadConfig().ServerPort);
            // Import restores the port and also the start-with-Windows checkbox.
            Assert.True(Ui.Run(() => TestEnv.Field<CheckBox>(view, "_chkStartWithWindows").Checked));
            Assert.True(Ui.AllAnswered);

            var config = Path.Combine(TestEnv.DataDir, "config.json");
            var before = File.ReadAllText(config);
            // A file with ServerPort 916 must be refused with an error message, leaving
            // config.json exactly as before.
            File.WriteAllText(file, "{\"ServerPort\": 916, \"Language\": \"en\"}");
            string? error = null;
            Ui.AnswerFile(file);
            // This message handler captures the text rather than giving a fixed result.
            Ui.AnswerMessage(text => error = text);
            Ui.Run(() => Ui.Click(Ui.FindButton(view, "Import Config")));
            Assert.NotNull(error);
            Assert.Equal(before, File.ReadAllText(config));
        }
        finally
        {
            // Language is process-wide, so it is set back to English for the tests that follow.
            LocalizationManager.SetLanguage("en");
        }
    }

    [Fact]
    public void TheDataDirectoryChosenInTheRegistryIsUsedWhenItIsSafe()
    {
        // Starts from a fresh data folder, which later serves as the fallback expected at the end.
        TestEnv.FreshData();
        var custom = Path.Combine("/var/tmp", "appdata-" + Guid.NewGuid().ToString("N")); // outside the temp folder, which the repository refuses
        Directory.CreateDirectory(custom);
        try
        {
            // With DataDirectory set to an existing folder outside the temp path, the repository
            // uses it and writes exactly one profile file there.
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\PocketDeck", "DataDirectory", custom);
            var repo = new ProfileRepository();
            Assert.Equal(custom, repo.BaseDirectory);
            Assert.Single(Directory.GetFiles(Path.Combine(custom, "profiles")));

            // Pointing DataDirectory at the temp path makes the repository fall back to
            // TestEnv.DataDir.
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\PocketDeck", "DataDirectory", Path.GetTempPath());
            Assert.Equal(TestEnv.DataDir, new ProfileRepository().BaseDirectory);
        }
        finally
        {
            // The registry value and the custom folder are removed even if an assertion fails.
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\PocketDeck", true)) key?.DeleteValue("DataDirectory", false);
            Directory.Delete(custom, true);
        }
    }
}
