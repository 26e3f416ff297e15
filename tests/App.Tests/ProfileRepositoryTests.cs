/*
 * Tests ProfileRepository against a new, empty data folder for each test. They cover seeding on
 * first start, saving and reloading a profile with its pages in order, deleting it, export and
 * import, the config round trip with its fallback on a corrupt file, and refusal of ids that point
 * outside the profile store.
 */
using System.IO;
using System.Linq;
using App.Tests.Support;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.Models;
using Xunit;

namespace App.Tests;

public class ProfileRepositoryTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with its own empty data
    /// folder, and FreshData first checks PATH.
    /// </summary>
    public ProfileRepositoryTests() => TestEnv.FreshData();

    [Fact]
    public void FirstStartSeedsTheDefaultProfileAndMakesItActive()
    {
        var repo = new ProfileRepository();

        // On an empty folder, loading profiles creates exactly one profile and records it as the
        // active one in the config.
        var profiles = repo.LoadAllProfiles();
        var seeded = Assert.Single(profiles);
        Assert.Equal(seeded.Id, repo.LoadConfig().ActiveProfileId);
        Assert.Equal(4, seeded.Pages.Count);
        Assert.All(seeded.Pages, p => Assert.Equal(4, p.Buttons.Count));
        Assert.Equal("^l", seeded.Pages[0].Buttons[0].Action!.Payload["keys"]);
    }

    [Fact]
    public void SavedProfileLoadsWithPagesInOrderAndDeleteRemovesIt()
    {
        var repo = new ProfileRepository();
        // The pages are added in reverse OrderIndex order, so the ordered names after loading show
        // the repository sorts by OrderIndex rather than keeping insertion order.
        var profile = new Profile { Id = "p1", Name = "Mine", Pages = { new Page { Id = "b", Name = "Second", OrderIndex = 1 }, new Page { Id = "a", Name = "First", OrderIndex = 0 } } };
        // The button goes on page "b", which is index 1 after loading; RowSpan and ColSpan are
        // left unset, so the round trip must give them the default of 1.
        profile.Pages[0].Buttons.Add(new Button { Id = "x", Label = "Go", Row = 1, Col = 2, Action = new ActionItem { CommandType = "LAUNCH_APP", Payload = { ["path"] = "notepad.exe" } } });

        repo.SaveProfile(profile);
        var loaded = repo.LoadProfile("p1")!;

        Assert.Equal(new[] { "First", "Second" }, loaded.Pages.Select(p => p.Name));
        var button = loaded.Pages[1].Buttons.Single();
        Assert.Equal((1, 2, 1, 1, "notepad.exe"), (button.Row, button.Col, button.RowSpan, button.ColSpan, button.Action!.Payload["path"]));

        repo.DeleteProfile("p1");
        Assert.Null(repo.LoadProfile("p1"));
    }

    [Fact]
    public void ExportThenImportMakesACopyWithNewIds()
    {
        var repo = new ProfileRepository();
        var original = repo.LoadAllProfiles().Single();
        var file = Path.Combine(TestEnv.DataDir, "export.json");

        repo.ExportProfile(original.Id, file);
        // The import is expected to keep the name but give the profile, its pages and its buttons
        // new ids, so it sits beside the original.
        var imported = repo.ImportProfile(file)!;

        Assert.NotEqual(original.Id, imported.Id);
        Assert.Equal(original.Name, imported.Name);
        Assert.Empty(imported.Pages.Select(p => p.Id).Intersect(original.Pages.Select(p => p.Id)));
        Assert.Empty(imported.Pages.SelectMany(p => p.Buttons).Select(b => b.Id).Intersect(original.Pages.SelectMany(p => p.Buttons).Select(b => b.Id)));
        // Two profiles: the seeded one and the imported copy.
        Assert.Equal(2, repo.LoadAllProfiles().Count);
        // A missing file yields null instead of an exception.
        Assert.Null(repo.ImportProfile(Path.Combine(TestEnv.DataDir, "missing.json")));
    }

    [Fact]
    public void ConfigRoundTripsAndACorruptOneYieldsDefaults()
    {
        var repo = new ProfileRepository();
        var config = repo.LoadConfig();
        config.ServerPort = 9123;
        config.DeviceProfiles["dev"] = "p";
        repo.SaveConfig(config);
        Assert.Equal((9123, "p"), (repo.LoadConfig().ServerPort, repo.LoadConfig().DeviceProfiles["dev"]));

        // Overwriting config.json with invalid JSON must make LoadConfig return defaults (port
        // 8080, empty ActiveProfileId) rather than throw.
        File.WriteAllText(Path.Combine(TestEnv.DataDir, "config.json"), "{ not json");
        var fallback = repo.LoadConfig();
        Assert.Equal((8080, ""), (fallback.ServerPort, fallback.ActiveProfileId));
    }

    [Fact]
    public void ATraversalIdIsRefused()
    {
        var repo = new ProfileRepository();
        // A profile-shaped file is placed in the data folder; the id "../secret" must neither load
        // it nor delete it.
        File.WriteAllText(Path.Combine(TestEnv.DataDir, "secret.json"), "{\"id\":\"s\",\"name\":\"outside\"}");

        Assert.Null(repo.LoadProfile("../secret"));
        repo.DeleteProfile("../secret");
        Assert.True(File.Exists(Path.Combine(TestEnv.DataDir, "secret.json")));
    }
}
