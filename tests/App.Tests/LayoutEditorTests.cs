/*
 * Drives the LayoutEditorView inside a running AppHost, reading private fields and calling private
 * handlers by reflection. Dialogs are answered ahead of time through Ui.Answer. Changes are
 * persisted through the Ctrl+S key path and then read back from the repository, so the tests check
 * what was saved and not only what is shown. Grid cells are found by their Tag, which is a Point
 * for an empty cell and the button model for a filled one. Further tests cover predefined macros
 * and packs, icons from three sources, Ctrl+D deploy to a connected phone, and the virtual deck.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Tests.Support;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.UI;
using MacroDeck.Windows.UI.Forms;
using MacroDeck.Windows.UI.Views;
using Xunit;
using Button = System.Windows.Forms.Button;
using Page = MacroDeck.Windows.Models.Page;

namespace App.Tests;

/// <summary>
/// The Pages Layout tab: pages, buttons, predefined macros, icons, save, deploy and the virtual
/// deck.
/// </summary>
public class LayoutEditorTests
{
    /// <summary>
    /// Opens the view through the navigation button held in _btnLayoutEditor.
    /// </summary>
    private static LayoutEditorView Editor(AppHost host) => host.Show<LayoutEditorView>("_btnLayoutEditor");

    private static Page ActivePage(LayoutEditorView editor) => TestEnv.Field<Page>(editor, "_activePage");

    /// <summary>
    /// Matches an empty cell by its Point tag, with X as row and Y as column, or a filled cell by
    /// its model's Row and Col. The same lookup therefore works before and after a button is
    /// placed.
    /// </summary>
    private static Button Cell(LayoutEditorView editor, int row, int col) => Ui.Find<Button>(TestEnv.Field<TableLayoutPanel>(editor, "_grid"),
        b => b.Tag is Point p ? p == new Point(row, col) : b.Tag is MacroDeck.Windows.Models.Button m && m.Row == row && m.Col == col);

    /// <summary>
    /// Clicks the control held in the named private field, on the UI thread.
    /// </summary>
    private static void Press(LayoutEditorView editor, string field) => Ui.Run(() => Ui.Click(TestEnv.Field<Control>(editor, field)));

    /// <summary>
    /// The OK answer is queued before the key is sent, so it is ready when the save asks.
    /// ProcessCmdKey returning true means the editor handled Ctrl+S.
    /// </summary>
    private static void SaveWithCtrlS(LayoutEditorView editor)
    {
        Ui.Answer(DialogResult.OK);
        Assert.True(Ui.Run(() => (bool)TestEnv.Call(editor, "ProcessCmdKey", new Message(), Keys.Control | Keys.S)!));
    }

    [Fact]
    public void APageAddedThroughTheDialogHasItsNameAndSizeAndIsSaved()
    {
        using var host = new AppHost(startMinimized: false);
        var editor = Editor(host);
        bool refusedEmptyName = false;
        decimal maxRows = 0;
        // Declines any form that is not a PageCreationForm, so other dialogs are left to other
        // answers.
        Ui.Answer(form =>
        {
            if (form is not PageCreationForm dialog) return false;
            var name = Ui.Find<TextBox>(dialog);
            var sizes = Ui.FindAll<NumericUpDown>(dialog).ToList();
            // The proposed name is Page 5 because the default profile already has four pages.
            Assert.Equal("Page 5", name.Text);
            // Accepting with an empty name must leave DialogResult at None, which keeps the dialog
            // open. The first spinner's Maximum is recorded to be checked as 12.
            name.Text = "";
            Ui.Click((Control)dialog.AcceptButton);
            refusedEmptyName = dialog.DialogResult == DialogResult.None;
            maxRows = sizes[0].Maximum;
            name.Text = "Media";
            // Five rows and four columns. The saved page then gets OrderIndex 4, the next index
            // after the existing four pages.
            sizes[0].Value = 5;
            sizes[1].Value = 4;
            Ui.Click((Control)dialog.AcceptButton);
            return true;
        });
        // Calls the add-page handler directly, with a null sender.
        Ui.Run(() => TestEnv.Call(editor, "BtnAddPage_Click", null, EventArgs.Empty));
        SaveWithCtrlS(editor);

        Assert.True(refusedEmptyName);
        Assert.Equal(12, maxRows);
        var saved = host.Repo.LoadProfile(host.Repo.LoadConfig().ActiveProfileId)!.Pages.Last();
        Assert.Equal(("Media", 5, 4, 4), (saved.Name, saved.Rows, saved.Columns, saved.OrderIndex));
    }

    [Fact]
    public void AButtonAddedEditedAndMovedIsSavedAsEdited()
    {
        using var host = new AppHost(startMinimized: false);
        var editor = Editor(host);
        // Removes the default button at 0,0, then selects the empty cell 3,0 for the new button.
        Ui.Run(() => Ui.Click(Cell(editor, 0, 0)));
        Press(editor, "_btnDeleteButton");

        Ui.Run(() => Ui.Click(Cell(editor, 3, 0)));
        Press(editor, "_btnAddButton");
        Ui.Run(() =>
        {
            // A new button shows its label in the label box and selects action type index 1. Index
            // 1 is saved as LAUNCH_APP, as the check after saving shows.
            var added = ActivePage(editor).Buttons.Single(b => b.Row == 3 && b.Col == 0);
            Assert.Equal((added.Label, 1), (TestEnv.Field<TextBox>(editor, "_txtBtnLabel").Text, TestEnv.Field<ComboBox>(editor, "_cmbActionType").SelectedIndex));
            TestEnv.Field<TextBox>(editor, "_txtBtnLabel").Text = "Notes";
            TestEnv.Field<TextBox>(editor, "_txtBtnColor").Text = "#123456";
            TestEnv.Field<ComboBox>(editor, "_cmbActionType").SelectedIndex = 1;
            TestEnv.Field<TextBox>(editor, "_txtBtnPath").Text = "notepad.exe";
        });
        // Apply copies the form fields into the selected model before that model is dragged.
        Press(editor, "_btnApplyButton");
        Ui.Run(() =>
        {
            var model = TestEnv.Field<MacroDeck.Windows.Models.Button>(editor, "_selectedButton");
            // The drop carries the selected model, and the handler gets target cell 3,1 as its
            // sender, which moves the button there.
            var drop = new DragEventArgs(new DataObject(model), 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move);
            TestEnv.Call(editor, "GridButton_DragDrop", Cell(editor, 3, 1), drop);
        });
        SaveWithCtrlS(editor);

        var button = host.Repo.LoadProfile(host.Repo.LoadConfig().ActiveProfileId)!.Pages[0].Buttons.Single(b => b.Label == "Notes");
        // The saved button has the edited label, colour, action and path at its new cell 3,1, so
        // the move and the edits were both saved.
        Assert.Equal((3, 1, "#123456", "LAUNCH_APP", "notepad.exe"), (button.Row, button.Col, button.BgColor, button.Action!.CommandType, button.Action.Payload["path"]));

        Ui.Run(() =>
        {
            // Adds a second button at the freed cell 3,0 with action index 2 and a blank path.
            // Selecting another cell then commits the pending edit, and index 2 stores the path
            // box's text under keys instead of path.
            Ui.Click(Cell(editor, 3, 0));
            Ui.Click(TestEnv.Field<Control>(editor, "_btnAddButton"));
            TestEnv.Field<ComboBox>(editor, "_cmbActionType").SelectedIndex = 2;
            TestEnv.Field<TextBox>(editor, "_txtBtnPath").Text = " ";
            Ui.Click(Cell(editor, 3, 1));
            Assert.Equal("Notes", TestEnv.Field<TextBox>(editor, "_txtBtnLabel").Text);
            Assert.Equal(" ", ActivePage(editor).Buttons.Single(b => b.Row == 3 && b.Col == 0).Action!.Payload["keys"]);

            // Delete in the label box edits the text; None applied leaves the button without action.
            var label = TestEnv.Field<TextBox>(editor, "_txtBtnLabel");
            var delete = Message.Create(label.Handle, 0x100, (IntPtr)Keys.Delete, IntPtr.Zero);
            label.PreProcessMessage(ref delete);
            // Notes is looked up after the Delete message, which shows the message did not remove
            // it.
            var notes = ActivePage(editor).Buttons.Single(b => b.Label == "Notes");
            TestEnv.Field<ComboBox>(editor, "_cmbActionType").SelectedIndex = 0;
            Ui.Click(TestEnv.Field<Control>(editor, "_btnApplyButton"));
            Assert.Null(notes.Action);
            // Delete sent through ProcessCmdKey, unlike the message to the label box, removes the
            // selected Notes button from the page.
            Assert.True((bool)TestEnv.Call(editor, "ProcessCmdKey", new Message(), Keys.Delete)!);
            Assert.DoesNotContain(notes, ActivePage(editor).Buttons);
        });
    }

    [Fact]
    public void APredefinedMacroFillsTheChosenCellAndAPackAddsItsPages()
    {
        using var host = new AppHost(startMinimized: false);
        var editor = Editor(host);
        string? picked = null;

        Ui.Run(() => Ui.Click(Cell(editor, 2, 1)));
        Ui.Answer(form =>
        {
            if (form is not PredefinedMacrosForm dialog) return false;
            var tree = TestEnv.Field<TreeView>(dialog, "_treeView");
            // Selecting the first child of the first category fills the tile panel. Clicking the
            // first tile gives the selected cell 2,1 that tile's text as its label.
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            var tile = TestEnv.Field<FlowLayoutPanel>(dialog, "_flpButtons").Controls[0];
            picked = tile.Controls[0].Text;
            Ui.Click(tile.Controls[0]);
            return true;
        });
        Press(editor, "_btnBrowseLibrary");
        Assert.Equal(picked, Ui.Run(() => ActivePage(editor).Buttons.Single(b => b.Row == 2 && b.Col == 1).Label));

        Ui.Answer(form =>
        {
            if (form is not PredefinedMacrosForm dialog) return false;
            var tree = TestEnv.Field<TreeView>(dialog, "_treeView");
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            // Import Pack on the same category adds its pages. The profile read back from the
            // repository then has more than the four default pages.
            Ui.Click(TestEnv.Field<Control>(dialog, "_btnImportPack"));
            return true;
        });
        Press(editor, "_btnBrowseLibrary");
        Assert.True(host.Repo.LoadProfile(host.Repo.LoadConfig().ActiveProfileId)!.Pages.Count > 4);
    }

    [Fact]
    public void IconsFromThePickerAFileOrTheProgramAreStoredAndDrawn()
    {
        using var host = new AppHost(startMinimized: false);
        var editor = Editor(host);
        // Keeps the 0,0 model, so each icon change is checked on the very object the editor edits.
        var model = Ui.Run(() => ActivePage(editor).Buttons.First(b => b.Row == 0 && b.Col == 0));
        Ui.Run(() => Ui.Click(Cell(editor, 0, 0)));

        string? chosen = null;
        Ui.Answer(form =>
        {
            if (form is not IconPickerForm picker) return false;
            // Each fluent item's Tag pairs an icon reference with its image. The first item's
            // reference is what the model must receive.
            var list = TestEnv.Field<ListView>(picker, "_lstFluent");
            list.Items[0].Selected = true;
            chosen = ((ValueTuple<string, Image>)list.Items[0].Tag).Item1;
            Ui.Click((Control)picker.AcceptButton);
            return true;
        });
        Press(editor, "_btnSysIcon");
        Assert.StartsWith("fluent:", chosen);
        Assert.Equal(chosen, model.IconRef);
        // The cell may show the icon either as Image or as BackgroundImage.
        Assert.True(Ui.Run(() => Cell(editor, 0, 0).Image != null || Cell(editor, 0, 0).BackgroundImage != null));

        var png = Path.Combine(TestEnv.DataDir, "icon.png");
        // Writes a 16x16 PNG and queues its path for the file dialog. The model then stores the
        // image as a base64 PNG data URI.
        using (var bitmap = new Bitmap(16, 16)) bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
        Ui.AnswerFile(png);
        Press(editor, "_btnBrowseIcon");
        Assert.StartsWith("data:image/png;base64,", model.IconRef);
        // Keeps one returned icon, then requests 201 distinct one-pixel icons whose red values run
        // from 0 to 200. The kept image must still report its width afterwards.
        var held = MacroDeck.Windows.Services.IconService.GetIconForButton(model)!;
        int heldWidth = held.Width;
        for (int i = 0; i < 201; i++)
            using (var dot = new Bitmap(1, 1))
            using (var dotPng = new MemoryStream())
            {
                dot.SetPixel(0, 0, Color.FromArgb(255, i, 0, 0));
                dot.Save(dotPng, System.Drawing.Imaging.ImageFormat.Png);
                MacroDeck.Windows.Services.IconService.GetIconForButton(new MacroDeck.Windows.Models.Button { IconRef = "data:image/png;base64," + Convert.ToBase64String(dotPng.ToArray()) });
            }
        Assert.Equal(heldWidth, held.Width);

        Press(editor, "_btnRemoveIcon");
        // Removing the icon sets IconRef to an empty string, not null.
        Assert.Equal("", model.IconRef);

        // With notepad.exe in the path box, auto-extract stores that program's icon as a PNG data
        // URI.
        Ui.Run(() => TestEnv.Field<TextBox>(editor, "_txtBtnPath").Text = "notepad.exe");
        Press(editor, "_btnAutoExtractIcon");
        Assert.StartsWith("data:image/png;base64,", model.IconRef);
    }

    [Fact]
    public void CtrlDDeploysTheEditedProfileToThePhone()
    {
        using var host = new AppHost(startMinimized: false);
        // The phone lingers for 10 seconds and must receive its first layout before anything is
        // edited.
        using var phone = host.Phone("--id", "edit-1", "--linger", "10");
        phone.WaitLine("LAYOUT");
        var editor = Editor(host);
        // Renames the page in memory only. The repository check below shows that Ctrl+D saves the
        // profile as well as deploying it.
        Ui.Run(() => ActivePage(editor).Name = "Renamed");

        Ui.Answer(DialogResult.OK);
        Assert.True(Ui.Run(() => (bool)TestEnv.Call(editor, "ProcessCmdKey", new Message(), Keys.Control | Keys.D)!));
        // A second LAYOUT line from the phone shows the deploy reached it.
        TestEnv.WaitFor(() => phone.Lines.Count(l => l.StartsWith("LAYOUT")) == 2, "the deployed layout");
        Assert.Equal("Renamed", host.Repo.LoadProfile(host.Repo.LoadConfig().ActiveProfileId)!.Pages[0].Name);
        // Waits until the queued OK has been used by the deploy message.
        TestEnv.WaitFor(() => Ui.AllAnswered, "the deploy message");
    }

    [Fact]
    public void TheVirtualDeckRunsThePagesActionsAndReportsAFailedOne()
    {
        // Page One holds a keyboard macro, a working launch, a launch of a missing program, and a
        // PAGE_NAV to page Two. This profile is made the active one.
        using var host = new AppHost(startMinimized: false, setup: (repo, config) =>
        {
            var profile = new Profile { Id = "deck", Name = "Deck" };
            var first = new Page { Id = "one", Name = "One", Buttons =
            {
                new MacroDeck.Windows.Models.Button { Label = "Save", Action = new ActionItem { CommandType = "KEYBOARD_MACRO", Payload = { ["keys"] = "^s" } } },
                new MacroDeck.Windows.Models.Button { Label = "Notes", Col = 1, Action = new ActionItem { CommandType = "LAUNCH_APP", Payload = { ["path"] = "notepad.exe" } } },
                new MacroDeck.Windows.Models.Button { Label = "Broken", Col = 2, Action = new ActionItem { CommandType = "LAUNCH_APP", Payload = { ["path"] = "no-such-program.exe" } } },
                new MacroDeck.Windows.Models.Button { Label = "Next", Row = 1, Action = new ActionItem { CommandType = "PAGE_NAV", Payload = { ["targetPageId"] = "two" } } }
            } };
            profile.Pages.Add(first);
            profile.Pages.Add(new Page { Id = "two", Name = "Two", OrderIndex = 1 });
            repo.SaveProfile(profile);
            config.ActiveProfileId = profile.Id;
        });
        var editor = Editor(host);
        Ui.Run(() => Ui.Click(Ui.FindButton(editor, "Test Virtual Deck")));
        // The editor's button opens exactly one VirtualDeckForm.
        var deck = Ui.Run(() => Application.OpenForms.OfType<VirtualDeckForm>().Single());
        Button DeckButton(string label) => Ui.Find<Button>(TestEnv.Field<TableLayoutPanel>(deck, "_grid"), b => b.Text == label);

        Ui.Run(() => Ui.Click(DeckButton("Save")));
        Ui.Run(() => Ui.Click(DeckButton("Notes")));
        // Only the Notes launch is checked, by waiting for it in the stub log.
        TestEnv.WaitFor(() => TestEnv.StubLog().Contains("notepad.exe"), "the program to start");

        string? message = null;
        // The failure message is captured instead of shown.
        Ui.AnswerMessage(text => message = text);
        Ui.Run(() => Ui.Click(DeckButton("Broken")));
        Assert.StartsWith("Action failed: Application not found or unable to start.", message);

        // PAGE_NAV with targetPageId two moves the deck to page 2 of 2, and the label shows the
        // position and the page name.
        Ui.Run(() => Ui.Click(DeckButton("Next")));
        Assert.Equal("Page 2 of 2 - Two", Ui.Run(() => TestEnv.Field<Label>(deck, "_lblPageName").Text));
        Ui.Run(() =>
        {
            var prev = TestEnv.Field<Control>(deck, "_btnPrev");
            // As the message loop delivers a key: first the key processing, then the control.
            var left = Message.Create(prev.Handle, 0x100, (IntPtr)Keys.Left, IntPtr.Zero);
            // The Left key takes the deck back from page Two to page One.
            if (!prev.PreProcessMessage(ref left)) TestEnv.Call(prev, "WndProc", left);
        });
        Assert.Equal("Page 1 of 2 - One", Ui.Run(() => TestEnv.Field<Label>(deck, "_lblPageName").Text));
        Ui.Run(() => deck.Close());
    }
}
