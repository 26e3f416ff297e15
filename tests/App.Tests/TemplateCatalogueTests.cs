using System.Linq;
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
}
