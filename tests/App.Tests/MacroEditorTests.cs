/*
 * Drives MacroEditorView in a running AppHost by feeding KeyEventArgs to its private key handler,
 * setting the delay spinner, and pressing its buttons by caption. Recorded shortcuts are kept as
 * SendKeys text and shown in readable form. The added steps are joined into one keys string for a
 * KEYBOARD_MACRO button on the first page of the active profile, and Export writes the same name
 * and keys to JSON. When the first page has no free cell, the user gets a message and the page
 * keeps its buttons.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;
using App.Tests.Support;
using MacroDeck.Windows.UI.Views;
using Xunit;

namespace App.Tests;

/// <summary>
/// The Macros tab: record steps, add the macro to the active profile, export it.
/// </summary>
public class MacroEditorTests
{
    /// <summary>
    /// Sends the key combination to the recorder, then sets the delay that the next Add Step will
    /// use.
    /// </summary>
    private static void Record(MacroEditorView view, Keys keys, int delay)
    {
        Ui.Run(() =>
        {
            TestEnv.Call(view, "Recorder_KeyDown", null, new KeyEventArgs(keys));
            TestEnv.Field<NumericUpDown>(view, "_numDelay").Value = delay;
        });
    }

    private static void Press(MacroEditorView view, string text) => Ui.Run(() => Ui.Click(Ui.FindButton(view, text)));

    [Fact]
    public void RecordingAShortcutGivesItsSendKeysTextShownReadable()
    {
        using var host = new AppHost(startMinimized: false);
        var view = host.Show<MacroEditorView>("_btnMacros");
        Record(view, Keys.Control | Keys.Shift | Keys.S, 0);

        // Ctrl, Shift and S are stored as ^+s, while the box shows Ctrl + Shift + S.
        Assert.Equal("^+s", TestEnv.Field<string>(view, "_recordedKeys"));
        Assert.Equal("Ctrl + Shift + S", Ui.Run(() => TestEnv.Field<TextBox>(view, "_txtRecorder").Text));

        // A later recording replaces the shown text instead of adding to it.
        Record(view, Keys.Control | Keys.Space, 0);
        Assert.Equal("Ctrl + Space", Ui.Run(() => TestEnv.Field<TextBox>(view, "_txtRecorder").Text));
    }

    [Fact]
    public void ANamedMacroIsAddedToTheActiveProfileAndExported()
    {
        using var host = new AppHost(startMinimized: false);
        var view = host.Show<MacroEditorView>("_btnMacros");
        string? refusal = null;

        Ui.AnswerMessage(text => refusal = text);
        // With nothing recorded and no name, Add To Profile shows a message instead of adding a
        // button.
        Press(view, "Add To Profile");
        Assert.NotNull(refusal);

        Record(view, Keys.Control | Keys.Shift | Keys.S, 100);
        Press(view, "Add Step");
        Record(view, Keys.Enter, 50);
        Press(view, "Add Step");
        Record(view, Keys.Alt | Keys.F4, 0);
        Press(view, "Add Step");
        // Removes the third step, Alt+F4. The two remaining steps are listed with their delays.
        Ui.Run(() => TestEnv.Field<ListBox>(view, "_lstSteps").SelectedIndex = 2);
        Press(view, "Remove Step");
        Assert.Equal(new[] { "Ctrl + Shift + S  (100 ms)", "Enter  (50 ms)" }, Ui.Run(() => TestEnv.Field<ListBox>(view, "_lstSteps").Items.Cast<string>().ToArray()));

        Ui.Run(() => TestEnv.Field<TextBox>(view, "_txtName").Text = "Save All");
        Ui.Answer(DialogResult.OK);
        Press(view, "Add To Profile");
        var button = host.Repo.LoadProfile(host.Repo.LoadConfig().ActiveProfileId)!.Pages[0].Buttons.Single(b => b.Label == "Save All");
        // The steps join to ^+s{ENTER} with no delays in the keys string, and the button lands at
        // row 2, column 0.
        Assert.Equal(("KEYBOARD_MACRO", "^+s{ENTER}", 2, 0), (button.Action!.CommandType, button.Action.Payload["keys"], button.Row, button.Col));

        var file = Path.Combine(TestEnv.DataDir, "macro.json");
        // The export path is queued for the save dialog, and the file is read back after Export.
        Ui.AnswerFile(file);
        Press(view, "Export");
        var exported = JsonSerializer.Deserialize<MacroExportModel>(File.ReadAllText(file))!;
        Assert.Equal(("Save All", "^+s{ENTER}"), (exported.Name, exported.Payload["keys"]));
    }

    [Fact]
    public void AFullFirstPageIsReportedAndLeftAsItIs()
    {
        using var host = new AppHost(startMinimized: false, setup: (repo, config) =>
        {
            var profile = repo.LoadProfile(config.ActiveProfileId)!;
            // The first page is cut to two rows, so the added macro finds no free cell.
            profile.Pages[0].Rows = 2;
            repo.SaveProfile(profile);
        });
        var view = host.Show<MacroEditorView>("_btnMacros");
        Record(view, Keys.A, 0);
        Press(view, "Add Step");
        Ui.Run(() => TestEnv.Field<TextBox>(view, "_txtName").Text = "Extra");
        string? report = null;
        Ui.AnswerMessage(text => report = text);
        Press(view, "Add To Profile");

        Assert.NotNull(report);
        // The page still holds exactly its four buttons after the refusal.
        Assert.Equal(4, host.Repo.LoadProfile(host.Repo.LoadConfig().ActiveProfileId)!.Pages[0].Buttons.Count);
    }
}
