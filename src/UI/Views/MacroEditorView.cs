/*
 * Editor view for keyboard macros. The user records one key combination at a time in a read-only
 * box, then adds it with a delay to the in-memory step list. The list box is rebuilt from that
 * list after every change. Test plays the steps here. Add to profile and Export both validate
 * first and then turn the steps into a payload whose "keys" value joins every keystroke in order.
 * Add to profile saves it as a button in the first free grid cell, and Export writes it to a JSON
 * file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Services;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI.Views;

/// <summary>
/// Builds a keyboard macro as a list of recorded steps, each with a delay, and adds it as a
/// KEYBOARD_MACRO button to the active profile or exports it as JSON.
/// </summary>
public class MacroEditorView : UserControl
{
    private readonly ProfileRepository _repo;
    /// <summary>
    /// The step list itself; the list box mirrors it by index after each RefreshSteps.
    /// </summary>
    private readonly List<MacroStep> _steps = new();
    private TextBox _txtName = null!;
    private TextBox _txtRecorder = null!;
    private NumericUpDown _numDelay = null!;
    private ListBox _lstSteps = null!;
    /// <summary>
    /// The last recorded combination, waiting to be added as a step; empty when nothing is pending.
    /// </summary>
    private string _recordedKeys = "";
    /// <summary>
    /// Tracked by hand, because KeyEventArgs has no Windows-key flag. A Win key down sets it and
    /// either Win key up clears it.
    /// </summary>
    private bool _winDown;

    public MacroEditorView(ProfileRepository repo)
    {
        _repo = repo;
        Dock = DockStyle.Fill;
        this.SetThemeRole(ThemeRole.Background);
        InitializeUI();
    }

    private void InitializeUI()
    {
        var header = new Panel { Dock = DockStyle.Top, Height = 100 };
        header.Controls.Add(UIFactory.CreatePageTitle(LocalizationManager.GetString("Nav_Macros")));
        Controls.Add(header);

        var card = UIFactory.CreateCard(LocalizationManager.GetString("Mac_Title"), 700, 520);
        var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 5 };
        layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160));
        layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        card.Controls.Add(layout);

        _txtName = new TextBox { Width = 300 };
        layout.Controls.Add(UIFactory.CreateFormLabel(LocalizationManager.GetString("Mac_Name")), 0, 0);
        layout.Controls.Add(_txtName, 1, 0);

        // ReadOnly and ShortcutsEnabled = false keep combinations such as Ctrl+V from editing the
        // box while they are recorded.
        _txtRecorder = new TextBox { Width = 300, ReadOnly = true, ShortcutsEnabled = false };
        _txtRecorder.KeyDown += Recorder_KeyDown;
        _txtRecorder.KeyUp += (s, e) => { if (e.KeyCode == Keys.LWin || e.KeyCode == Keys.RWin) _winDown = false; };
        layout.Controls.Add(UIFactory.CreateFormLabel(LocalizationManager.GetString("Mac_Record")), 0, 1);
        layout.Controls.Add(_txtRecorder, 1, 1);

        // The delay runs from 0 to 10000 ms in steps of 50. The wheel is disabled so scrolling the
        // page cannot change it.
        _numDelay = new NumericUpDown { Minimum = 0, Maximum = 10000, Increment = 50, Width = 100 };
        UIFactory.DisableScroll(_numDelay);
        var btnAddStep = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Mac_AddStep"));
        btnAddStep.Click += (s, e) => AddStep();
        var delayRow = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
        delayRow.Controls.Add(_numDelay);
        delayRow.Controls.Add(btnAddStep);
        layout.Controls.Add(UIFactory.CreateFormLabel(LocalizationManager.GetString("Mac_DelayMs")), 0, 2);
        layout.Controls.Add(delayRow, 1, 2);

        _lstSteps = new ListBox { Width = 400, Height = 180 };
        layout.Controls.Add(UIFactory.CreateFormLabel(LocalizationManager.GetString("Mac_Steps")), 0, 3);
        layout.Controls.Add(_lstSteps, 1, 3);

        var actions = new FlowLayoutPanel { AutoSize = true };
        var btnRemove = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Mac_RemoveStep"));
        btnRemove.Click += (s, e) => RemoveSelectedStep();
        var btnTest = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Mac_Test"));
        // The async lambda keeps the UI responsive while playback waits on its delays.
        btnTest.Click += async (s, e) => await PlayStepsAsync();
        var btnAdd = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Mac_AddToProfile"));
        btnAdd.Click += (s, e) => AddToActiveProfile();
        var btnExport = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Mac_Export"));
        btnExport.Click += (s, e) =>
        {
            if (!ValidateMacro()) return;
            // The file name defaults to the trimmed macro name plus ".json".
            using var dialog = new SaveFileDialog { Filter = LocalizationManager.GetString("Filter_JsonOnly"), FileName = _txtName.Text.Trim() + ".json" };
            if (dialog.ShowDialog() == DialogResult.OK) ExportMacro(dialog.FileName);
        };
        actions.Controls.AddRange(new Control[] { btnRemove, btnTest, btnAdd, btnExport });
        layout.Controls.Add(actions, 1, 4);

        var body = new Panel { Dock = DockStyle.Fill, Padding = ThemeManager.ScreenPadding };
        body.Controls.Add(card);
        Controls.Add(body);
        // Brought to the front so it is docked last and fills the space left below the 100 px
        // header.
        body.BringToFront();
    }

    /// <summary>
    /// Records the pressed combination as SendKeys text: ^ Ctrl, + Shift, % Alt, # Win, then the
    /// key. A modifier pressed alone records nothing.
    /// </summary>
    private void Recorder_KeyDown(object? sender, KeyEventArgs e)
    {
        // Stops the key from also reaching the text box as a character.
        e.SuppressKeyPress = true;
        if (e.KeyCode == Keys.LWin || e.KeyCode == Keys.RWin)
        {
            _winDown = true;
            return;
        }

        var key = ShortcutFormatter.GetSendKeysString(e.KeyCode);
        // Keys that ShortcutFormatter cannot map leave the previous recording as it is.
        if (key == null) return;

        // The prefixes come in a fixed order: Ctrl, Shift, Alt, Win. Ctrl+Alt with a key string k
        // gives "^%k".
        _recordedKeys = (e.Control ? "^" : "") + (e.Shift ? "+" : "") + (e.Alt ? "%" : "") + (_winDown ? "#" : "") + key;
        _txtRecorder.Text = ShortcutFormatter.ToReadable(_recordedKeys);
    }

    private void AddStep()
    {
        // Nothing is pending, so nothing is added; this also blocks a second add of the same
        // recording.
        if (string.IsNullOrEmpty(_recordedKeys)) return;
        // The delay is taken from the spinner at the moment the step is added; later changes to
        // the spinner do not affect it.
        _steps.Add(new MacroStep { Keystrokes = _recordedKeys, DelayMs = (int)_numDelay.Value });
        _recordedKeys = "";
        _txtRecorder.Text = "";
        RefreshSteps();
    }

    private void RemoveSelectedStep()
    {
        if (_lstSteps.SelectedIndex < 0) return;
        // Safe to use the list index directly, because RefreshSteps adds one line per step in the
        // same order.
        _steps.RemoveAt(_lstSteps.SelectedIndex);
        RefreshSteps();
    }

    private void RefreshSteps()
    {
        _lstSteps.Items.Clear();
        foreach (var step in _steps) _lstSteps.Items.Add($"{ShortcutFormatter.ToReadable(step.Keystrokes)}  ({step.DelayMs} ms)");
    }

    /// <summary>
    /// The KEYBOARD_MACRO payload: the steps' keystrokes in order.
    /// </summary>
    private Dictionary<string, string> MacroPayload => new() { ["keys"] = string.Concat(_steps.Select(s => s.Keystrokes)) };

    private bool ValidateMacro()
    {
        // A blank or whitespace-only name, or an empty step list, stops both adding and exporting.
        if (string.IsNullOrWhiteSpace(_txtName.Text) || _steps.Count == 0)
        {
            MessageBox.Show(LocalizationManager.GetString("Mac_MsgNameAndSteps"), LocalizationManager.GetString("Gen_Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Plays the steps here through SendKeys, waiting each step's delay before it.
    /// </summary>
    private async Task PlayStepsAsync()
    {
        // Iterates over a copy, so steps removed or added during an await cannot break the loop.
        foreach (var step in _steps.ToList())
        {
            // Each step's delay comes before its own keys; a zero delay skips the wait.
            if (step.DelayMs > 0) await Task.Delay(step.DelayMs);
            // The keys go to whichever window has focus at that moment.
            SendKeys.SendWait(step.Keystrokes);
        }
    }

    /// <summary>
    /// Puts the macro into the first free cell of the active profile's first page; a full page is
    /// reported and left as it is.
    /// </summary>
    private void AddToActiveProfile()
    {
        if (!ValidateMacro()) return;

        // Only the first page of the active profile is used. A missing profile or a profile with
        // no pages ends with a warning.
        var profile = _repo.LoadProfile(_repo.LoadConfig().ActiveProfileId);
        var page = profile?.Pages.FirstOrDefault();
        if (profile == null || page == null)
        {
            MessageBox.Show(LocalizationManager.GetString("Mac_MsgNoProfile"), LocalizationManager.GetString("Gen_Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // Scans row by row, left to right, so the top-left free cell wins.
        for (int row = 0; row < page.Rows; row++)
        {
            for (int col = 0; col < page.Columns; col++)
            {
                // A cell is taken if any button's span covers it; a span of 0 counts as 1. A
                // button at row 0, column 1 with ColSpan 2 covers columns 1 and 2 of row 0.
                bool taken = page.Buttons.Any(b => row >= b.Row && row < b.Row + Math.Max(1, b.RowSpan) && col >= b.Col && col < b.Col + Math.Max(1, b.ColSpan));
                if (taken) continue;

                page.Buttons.Add(new Models.Button
                {
                    Id = Guid.NewGuid().ToString(),
                    Label = _txtName.Text.Trim(),
                    Row = row,
                    Col = col,
                    Action = new ActionItem { CommandType = "KEYBOARD_MACRO", Payload = MacroPayload }
                });
                // The profile is saved only after a cell is found. It returns at once, so only one
                // button is added.
                _repo.SaveProfile(profile);
                AppLogger.Log(nameof(MacroEditorView), $"Macro '{_txtName.Text.Trim()}' added to {profile.Name} at {row},{col}.", "INFO");
                MessageBox.Show(LocalizationManager.GetString("Mac_MsgAdded"), LocalizationManager.GetString("Dash_Success"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
        }

        // Reached only when every cell of the page is covered; the profile is left unsaved.
        MessageBox.Show(LocalizationManager.GetString("Mac_MsgPageFull"), LocalizationManager.GetString("Gen_Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    private void ExportMacro(string path)
    {
        var model = new MacroExportModel
        {
            Name = _txtName.Text.Trim(),
            Payload = MacroPayload
        };
        // Written as indented JSON, replacing any existing file at that path.
        File.WriteAllText(path, JsonSerializer.Serialize(model, new JsonSerializerOptions { WriteIndented = true }));
        AppLogger.Log(nameof(MacroEditorView), $"Macro '{model.Name}' exported to {path}.", "INFO");
    }
}
