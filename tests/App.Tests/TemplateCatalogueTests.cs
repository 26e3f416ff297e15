using System.Linq;
using System.Text.Json;
using App.Tests.Support;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Execution;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Models.Library;
using MacroDeck.Windows.Services;
using MacroDeck.Windows.Services.Library;
using Xunit;

namespace App.Tests;

public class TemplateCatalogueTests
{
    [Fact]
    public void EveryTemplateAndLibraryItemGeneratesItsContent()
    {
        Assert.NotEmpty(PageTemplateManager.Templates);
        foreach (var template in PageTemplateManager.Templates)
        {
            var pages = template.Generate();
            Assert.NotEmpty(pages);
            Assert.All(pages.SelectMany(p => p.Buttons), b => Assert.True(b.Row < pages.First(p => p.Buttons.Contains(b)).Rows && b.Col < pages.First(p => p.Buttons.Contains(b)).Columns, template.Name + " places a button outside its grid"));
        }

        var items = LibraryRegistry.GetItems().ToList();
        Assert.Contains(items, i => i.ItemType == LibraryItemType.Preset && i.Category == "STARTER_PROFILES");
        foreach (var item in items)
        {
            Assert.NotNull(item.DisplayName);
            Assert.NotNull(item.Description);
            if (item.ItemType == LibraryItemType.MacroBundle)
                Assert.True(item.GenerateAction == null || !string.IsNullOrEmpty(item.GenerateAction().CommandType), item.DisplayName);
            else
                Assert.NotEmpty(item.GeneratePages!());
        }
    }

    [Fact]
    public void ATemplatesSpaceKeyRunsOnTheVirtualDeck()
    {
        TestEnv.FreshData();
        var page = PageTemplateManager.Templates.First(t => t.Name == LocalizationManager.GetString("Name_65")).Generate()[0];
        var action = page.Buttons.First(b => b.Label == LocalizationManager.GetString("Btn_279")).Action!;

        // As the virtual deck runs a button of the profile it shows.
        var validator = new ActionValidator();
        validator.UpdateAuthorizedActions(new Profile { Id = "deck", Pages = { page } });
        var reply = new ActionDispatcher(validator).Dispatch(new Envelope { CommandType = action.CommandType, Payload = JsonSerializer.SerializeToElement(action.Payload) });

        Assert.Equal("SUCCESS", reply.Status);
    }
}
