/*
 * Drives the Template Library tab of a running app through its private fields. Items reads the
 * rows of the list, and Apply selects a row by clicking its name label and then presses the
 * details panel's apply button. Dialogs raised by applying are answered from the queue filled
 * before Apply, and ShowsItsName checks pixels on screen to confirm a row's name is really drawn.
 */
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Tests.Support;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Models.Library;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.UI.Views;
using Xunit;

namespace App.Tests;

/// <summary>
/// The Template Library tab: filter, select and apply.
/// </summary>
public class TemplateLibraryTests
{
    /// <summary>
    /// Controls are read on the UI thread, where they belong.
    /// </summary>
    private static LibraryItemControl[] Items(PresetBrowserView view) =>
        Ui.Run(() => TestEnv.Field<TableLayoutPanel>(view, "_tlpList").Controls.OfType<LibraryItemControl>().ToArray());

    private static void Apply(PresetBrowserView view, string name)
    {
        var item = Items(view).First(i => i.Item.DisplayName == name);
        // Ui.Run blocks until both clicks return, and any modal dialog they open is answered only
        // from the queue, so answers must be queued before calling Apply.
        Ui.Run(() =>
        {
            Ui.Click(item.Controls.OfType<Label>().First());
            Ui.Click(TestEnv.Field<Control>(TestEnv.Field<LibraryDetailsPanel>(view, "_detailsPanel"), "_btnApply"));
        });
    }

    /// <summary>
    /// The row's name label, as the screen shows it, holds text-coloured pixels.
    /// </summary>
    private static void ShowsItsName(LibraryItemControl item)
    {
        // Lets pending layout and painting finish before the screen is captured.
        Ui.Settle();
        Assert.True(Ui.Run(() =>
        {
            var name = item.Controls.OfType<Label>().First();
            using var shot = new Bitmap(name.Width, name.Height);
            // Copying from the screen rather than drawing the control catches a label that exists
            // but is covered or left blank.
            using (var g = Graphics.FromImage(shot)) g.CopyFromScreen(name.PointToScreen(Point.Empty), Point.Empty, name.Size);
            // Each index maps to x = p % width, y = p / width; with width 100, p = 250 is pixel
            // (50, 2). One pixel exactly in ForeColor is enough.
            return Enumerable.Range(0, shot.Width * shot.Height).Any(p => shot.GetPixel(p % shot.Width, p / shot.Width).ToArgb() == name.ForeColor.ToArgb());
        }), $"{item.Item.DisplayName} is not shown.");
    }

    [Fact]
    public void CategoryButtonsAndSearchFilterTheList()
    {
        // Not minimized, so the dashboard is on screen for the pixel checks.
        using var host = new AppHost(startMinimized: false);
        var view = host.Show<PresetBrowserView>("_btnPresets");
        int all = Items(view).Length;

        // The time to leave the full list for a category is compared with the time to rebuild the
        // full list; the first must be shorter.
        var leaveAll = Stopwatch.StartNew();
        Ui.Run(() => Ui.Click(Ui.FindButton(TestEnv.Field<FlowLayoutPanel>(view, "_flpCategories"), "Starter Profiles")));
        leaveAll.Stop();
        Assert.Equal(new[] { "Office Productivity", "Streamer Essentials" }, Items(view).Select(i => i.Item.DisplayName).OrderBy(n => n));
        Assert.All(Items(view), ShowsItsName);

        var buildAll = Stopwatch.StartNew();
        Ui.Run(() => Ui.Click(Ui.FindButton(TestEnv.Field<FlowLayoutPanel>(view, "_flpCategories"), "All")));
        buildAll.Stop();
        // Rows disposed while still in the list cost seconds under Mono, with the list blank.
        Assert.True(leaveAll.Elapsed < buildAll.Elapsed, $"Leaving all {all} items took {leaveAll.Elapsed}, building them {buildAll.Elapsed}.");
        // Search results are read straight after the text changes, so filtering must happen at
        // once. Contains is case-sensitive here.
        Ui.Run(() => TestEnv.Field<TextBox>(view, "_txtSearch").Text = "OBS");
        var found = Items(view);
        Assert.InRange(found.Length, 1, all - 1);
        Assert.All(found, i => Assert.True(i.Item.DisplayName.Contains("OBS") || i.Item.Description.Contains("OBS") || i.Item.Tags.Contains("OBS") || i.Item.Category.Contains("OBS")));
        Assert.All(found.Take(3), ShowsItsName);
    }

    [Fact]
    public void ApplyingAStarterProfileCreatesItMakesItActiveAndOpensTheEditor()
    {
        using var host = new AppHost(startMinimized: false);
        var view = host.Show<PresetBrowserView>("_btnPresets");
        // Two Yes answers are queued to confirm the dialogs that applying may raise.
        Ui.Answer(DialogResult.Yes);
        Ui.Answer(DialogResult.Yes);
        Apply(view, "Streamer Essentials");

        var created = host.Repo.LoadAllProfiles().Single(p => p.Name == "Streamer Essentials Profile");
        // The starter profile is created with the name plus " Profile", has two pages, becomes
        // active and opens in the layout editor.
        Assert.Equal(2, created.Pages.Count);
        Assert.Equal(created.Id, host.Repo.LoadConfig().ActiveProfileId);
        var editor = Assert.IsType<LayoutEditorView>(TestEnv.Field<Control>(host.Dashboard, "_activeView"));
        Assert.Equal(created.Id, TestEnv.Field<Profile>(editor, "_activeProfile").Id);
    }

    [Fact]
    public void ApplyingAPageTemplateTwiceInsertsItsPagesWithoutNameClashes()
    {
        using var host = new AppHost(startMinimized: false);
        var view = host.Show<PresetBrowserView>("_btnPresets");
        // Each application is preceded by one Yes answer. The seeded profile's four pages are
        // followed by two copies, the second renamed "App Launcher (2)".
        Ui.Answer(DialogResult.Yes);
        Apply(view, "App Launcher");
        Ui.Answer(DialogResult.Yes);
        Apply(view, "App Launcher");

        var names = host.Repo.LoadProfile(host.Repo.LoadConfig().ActiveProfileId)!.Pages.Select(p => p.Name).ToList();
        Assert.Equal(6, names.Count);
        Assert.Equal(new[] { "App Launcher", "App Launcher (2)" }, names.Skip(4));
    }

    [Fact]
    public void ApplyingAMacroBundleShowsItsNotice()
    {
        using var host = new AppHost(startMinimized: false);
        var view = host.Show<PresetBrowserView>("_btnPresets");
        var bundle = Items(view).First(i => i.Item.ItemType == LibraryItemType.MacroBundle).Item.DisplayName;
        string? notice = null;
        // AnswerMessage skips dialogs that carry no message text and keeps its place in the queue
        // for the message box.
        Ui.AnswerMessage(text => notice = text);
        Apply(view, bundle);

        Assert.NotNull(notice);
        // A bundle shows its notice and adds no profile, so only the seeded one remains.
        Assert.Single(host.Repo.LoadAllProfiles());
    }
}
