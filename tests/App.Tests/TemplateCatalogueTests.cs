/*
 * Checks the generated content of every page template and library item. Every template and
 * non-bundle item must produce pages whose buttons lie inside the grid. No two buttons may share a
 * cell, and one label may not mean two actions. Keyboard keys must format to readable text. A
 * template's button must also pass validation and dispatch as the virtual deck runs it.
 */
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
        // Without this check, an empty template list would let the loop pass while proving
        // nothing.
        Assert.NotEmpty(PageTemplateManager.Templates);
        foreach (var template in PageTemplateManager.Templates)
        {
            var pages = template.Generate();
            Assert.NotEmpty(pages);
            // Positions are zero-based: a button's Row and Col must be below the Rows and Columns
            // of the page that holds it.
            Assert.All(pages.SelectMany(p => p.Buttons), b => Assert.True(b.Row < pages.First(p => p.Buttons.Contains(b)).Rows && b.Col < pages.First(p => p.Buttons.Contains(b)).Columns, template.Name + " places a button outside its grid"));
        }

        var items = LibraryRegistry.GetItems().ToList();
        Assert.Contains(items, i => i.ItemType == LibraryItemType.Preset && i.Category == "STARTER_PROFILES");
        foreach (var item in items)
        {
            Assert.NotNull(item.DisplayName);
            Assert.NotNull(item.Description);
            // A macro bundle may lack GenerateAction; if it has one, the action needs a
            // CommandType. Every other item must generate at least one page.
            if (item.ItemType == LibraryItemType.MacroBundle)
                Assert.True(item.GenerateAction == null || !string.IsNullOrEmpty(item.GenerateAction().CommandType), item.DisplayName);
            else
                Assert.NotEmpty(item.GeneratePages!());
        }
    }

    [Fact]
    public void EachTemplateButtonHasItsOwnCellALabelThatFitsItsActionAndAWholeKey()
    {
        var pages = PageTemplateManager.Templates.SelectMany(t => t.Generate())
            .Concat(LibraryRegistry.GetItems().Where(i => i.ItemType != LibraryItemType.MacroBundle).SelectMany(i => i.GeneratePages!())).ToList();
        // Builds a comparable action text from the command type and payload values, e.g.
        // KEYBOARD_MACRO with keys "^l" gives "KEYBOARD_MACRO ^l".
        static string Action(MacroDeck.Windows.Models.Button b) => b.Action!.CommandType + " " + string.Join(",", b.Action.Payload.Values);
        foreach (var page in pages)
        {
            Assert.True(page.Buttons.GroupBy(b => (b.Row, b.Col)).All(g => g.Count() == 1), page.Name + " puts two buttons in one cell");
            // Buttons sharing a label must all map to one action text.
            Assert.True(page.Buttons.GroupBy(b => b.Label).All(g => g.Select(Action).Distinct().Count() == 1), page.Name + " gives one label to two actions");
            // ShortcutFormatter.ToReadable must turn every keyboard macro's keys into non-empty
            // text.
            Assert.All(page.Buttons.Where(b => b.Action!.CommandType == "KEYBOARD_MACRO"), b => Assert.NotEqual("", ShortcutFormatter.ToReadable(b.Action!.Payload["keys"])));
        }

        // Single throws if the label is missing or repeated on that page, so each lookup also
        // checks uniqueness.
        string On(string page, string label) => Action(pages.First(p => p.Name == page).Buttons.Single(b => b.Label == label));
        Assert.NotEqual(On(LocalizationManager.GetString("Name_53"), LocalizationManager.GetString("Btn_167")), On(LocalizationManager.GetString("Name_53"), LocalizationManager.GetString("Btn_169")));
        Assert.Equal(("KEYBOARD_MACRO %z", "KEYBOARD_MACRO ^`", "KEYBOARD_MACRO ^l"),
            (On("VS Code Profile", "Toggle Word Wrap"), On("VS Code Profile", "Toggle Terminal"), On("Warp AI & Terminal Profile", "Clear Terminal")));
    }

    [Fact]
    public void ATemplatesSpaceKeyRunsOnTheVirtualDeck()
    {
        // Gives a new data folder and checks PATH before an action actually runs.
        TestEnv.FreshData();
        var page = PageTemplateManager.Templates.First(t => t.Name == LocalizationManager.GetString("Name_65")).Generate()[0];
        var action = page.Buttons.First(b => b.Label == LocalizationManager.GetString("Btn_279")).Action!;

        // As the virtual deck runs a button of the profile it shows.
        var validator = new ActionValidator();
        // The page goes into a profile so the validator knows its buttons' actions, as it would
        // for the profile the deck shows.
        validator.UpdateAuthorizedActions(new Profile { Id = "deck", Pages = { page } });
        // The payload dictionary becomes a JsonElement, the form an incoming envelope carries.
        var reply = new ActionDispatcher(validator).Dispatch(new Envelope { CommandType = action.CommandType, Payload = JsonSerializer.SerializeToElement(action.Payload) });

        Assert.Equal("SUCCESS", reply.Status);
    }
}
