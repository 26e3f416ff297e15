/*
 * UI tests for the Profiles tab. Each action targets one profile row, found in the _tlpProfiles
 * table by its label text, and works through the row's buttons or its "..." context menu.
 * Afterwards the tests check the profiles saved by host.Repo. Dialog answers are queued with
 * Ui.AnswerText, Ui.AnswerFile and Ui.Answer in the order the actions open them, and
 * Ui.AllAnswered confirms none are left unused.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Tests.Support;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.UI.Views;
using Xunit;

namespace App.Tests;

/// <summary>
/// The Profiles tab as a user drives it, dialogs answered in turn.
/// </summary>
public class UiProfilesTests
{
    /// <summary>
    /// Single throws if no row, or more than one row, has a label with that name, so a name must be
    /// unique whenever a row is looked up by it.
    /// </summary>
    private static Control Row(ProfilesView view, string name) =>
        TestEnv.Field<TableLayoutPanel>(view, "_tlpProfiles").Controls.Cast<Control>().Single(r => Ui.FindAll<Label>(r, l => l.Text == name).Any());

    /// <summary>
    /// Clicks the row's "..." button, then returns the menu that Ui.OpenMenu reports as open.
    /// </summary>
    private static ContextMenuStrip More(ProfilesView view, string name)
    {
        Ui.Run(() => Ui.Click(Ui.FindButton(Row(view, name), "...")));
        return Ui.Run(Ui.OpenMenu);
    }

    /// <summary>
    /// Single throws if the menu has no item with that text.
    /// </summary>
    private static void Choose(ContextMenuStrip menu, string item) => Ui.Run(() => menu.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick());

    [Fact]
    public void NewRenameCloneExportImportAndDeleteButNotTheActiveOne()
    {
        using var host = new AppHost(startMinimized: false);
        var view = host.Show<ProfilesView>("_btnProfiles");
        var export = Path.Combine(TestEnv.DataDir, "out.json");

        Ui.Run(() => Ui.Click(Ui.FindButton(view, "Create New")));
        // Create New adds "New Profile" without a prompt; the text "Work" is queued for the Rename
        // prompt that follows.
        Ui.AnswerText("Work");
        Choose(More(view, "New Profile"), "Rename");
        Choose(More(view, "Work"), "Clone");
        // After Clone adds "Work (Copy)", this file and OK pair serve Export: out.json for the
        // file dialog and OK for its message.
        Ui.AnswerFile(export);
        Ui.Answer(DialogResult.OK);
        Choose(More(view, "Work"), "Export");
        // The same file and OK serve Import, which reads back the exported Work as a second
        // profile named Work.
        Ui.AnswerFile(export);
        Ui.Answer(DialogResult.OK);
        Ui.Run(() => Ui.Click(Ui.FindButton(view, "Import")));

        var names = host.Repo.LoadAllProfiles().Select(p => p.Name).OrderBy(n => n).ToArray();
        // Sorted names: the default, the renamed Work, its imported twin and the clone, four in
        // all.
        Assert.Equal(new[] { "Default Profile", "Work", "Work", "Work (Copy)" }, names);
        Assert.Equal("Work", JsonName(export));

        var activeMenu = More(view, "Default Profile");
        // The active Default Profile's menu offers no Delete item.
        Assert.DoesNotContain(activeMenu.Items.Cast<ToolStripItem>(), i => i.Text == "Delete");
        Ui.Run(() => activeMenu.Close());
        // Yes answers the delete confirmation for the clone, leaving three profiles.
        Ui.Answer(DialogResult.Yes);
        Choose(More(view, "Work (Copy)"), "Delete");
        Assert.Equal(3, host.Repo.LoadAllProfiles().Count);
        Assert.True(Ui.AllAnswered);
    }

    /// <summary>
    /// Reads the profile name back from the exported JSON file.
    /// </summary>
    private static string JsonName(string path) => System.Text.Json.JsonSerializer.Deserialize<Profile>(File.ReadAllText(path))!.Name;

    [Fact]
    public void DeployToAllOrOneDeviceAndEditOpensTheEditorOnTheProfile()
    {
        using var host = new AppHost(startMinimized: false, setup: (repo, config) =>
            repo.SaveProfile(new Profile { Id = "other", Name = "Other", Pages = { new Page { Id = "o1", Name = "O" } } }));
        var view = host.Show<ProfilesView>("_btnProfiles");
        using var phone = host.Phone("--id", "prof-1", "--name", "Pixel", "--linger", "15");
        phone.WaitLine("LAYOUT");
        // A row's target combo grows to two items once the device is connected.
        TestEnv.WaitFor(() => Ui.Run(() => Ui.Find<ComboBox>(Row(view, "Other")).Items.Count) == 2, "the device in the target list");

        // OK answers the message shown after the deploy with the combo left at its default.
        Ui.Answer(DialogResult.OK);
        Ui.Run(() => Ui.Click(Ui.FindButton(Row(view, "Other"), "Deploy")));
        TestEnv.WaitFor(() => phone.Lines.Any(l => l.Contains("\"name\": \"Other\"")), "Other deployed to all");

        // Index 1 picks the connected device, so Default Profile is deployed to it alone.
        Ui.Run(() => Ui.Find<ComboBox>(Row(view, "Default Profile")).SelectedIndex = 1);
        Ui.Answer(DialogResult.OK);
        Ui.Run(() => Ui.Click(Ui.FindButton(Row(view, "Default Profile"), "Deploy")));
        // The phone must have printed Default Profile on two lines by the end of this deploy.
        TestEnv.WaitFor(() => phone.Lines.Count(l => l.Contains("Default Profile")) == 2, "Default deployed to the device");
        TestEnv.WaitFor(() => Ui.AllAnswered, "the deploy message");

        // Edit Layout switches the dashboard to LayoutEditorView with the row's profile as
        // _activeProfile.
        Ui.Run(() => Ui.Click(Ui.FindButton(Row(view, "Other"), "Edit Layout")));
        var editor = Assert.IsType<LayoutEditorView>(TestEnv.Field<Control>(host.Dashboard, "_activeView"));
        Assert.Equal("other", TestEnv.Field<Profile>(editor, "_activeProfile").Id);
    }
}
