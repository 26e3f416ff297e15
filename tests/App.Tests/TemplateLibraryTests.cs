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
    private static LibraryItemControl[] Items(PresetBrowserView view) =>
        Ui.Run(() => TestEnv.Field<TableLayoutPanel>(view, "_flpList").Controls.OfType<LibraryItemControl>().ToArray());

    private static void Apply(PresetBrowserView view, string name)
    {
        var item = Items(view).First(i => i.Item.DisplayName == name);
        Ui.Run(() =>
        {
            Ui.Click(item.Controls.OfType<Label>().First());
            Ui.Click(TestEnv.Field<Control>(TestEnv.Field<LibraryDetailsPanel>(view, "_detailsPanel"), "_btnApply"));
        });
    }

    [Fact]
    public void CategoryButtonsAndSearchFilterTheList()
    {
        using var host = new AppHost(startMinimized: false);
        var view = host.Show<PresetBrowserView>("_btnPresets");
        int all = Items(view).Length;

        Ui.Run(() => Ui.Click(Ui.FindButton(TestEnv.Field<FlowLayoutPanel>(view, "_flpCategories"), "Starter Profiles")));
        Assert.Equal(new[] { "Office Productivity", "Streamer Essentials" }, Items(view).Select(i => i.Item.DisplayName).OrderBy(n => n));

        Ui.Run(() => Ui.Click(Ui.FindButton(TestEnv.Field<FlowLayoutPanel>(view, "_flpCategories"), "All")));
        Ui.Run(() => TestEnv.Field<TextBox>(view, "_txtSearch").Text = "OBS");
        var found = Items(view);
        Assert.InRange(found.Length, 1, all - 1);
        Assert.All(found, i => Assert.True(i.Item.DisplayName.Contains("OBS") || i.Item.Description.Contains("OBS") || i.Item.Tags.Contains("OBS") || i.Item.Category.Contains("OBS")));
    }

    [Fact]
    public void ApplyingAStarterProfileCreatesItMakesItActiveAndOpensTheEditor()
    {
        using var host = new AppHost(startMinimized: false);
        var view = host.Show<PresetBrowserView>("_btnPresets");
        Ui.Answer(DialogResult.Yes);
        Ui.Answer(DialogResult.Yes);
        Apply(view, "Streamer Essentials");

        var created = host.Repo.LoadAllProfiles().Single(p => p.Name == "Streamer Essentials Profile");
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
        Ui.AnswerMessage(text => notice = text);
        Apply(view, bundle);

        Assert.NotNull(notice);
        Assert.Single(host.Repo.LoadAllProfiles());
    }
}
