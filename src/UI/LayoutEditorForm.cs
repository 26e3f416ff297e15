/*
 * Builds a layout editor window for button profiles, all in code. The left column lists profiles,
 * the center shows the selected page's button grid inside a black preview panel kept at 16:9 or
 * 9:16, and the right column edits one button's properties. The constructor creates every control,
 * then loads the profile list. Selecting a profile fills the page combo, and selecting a page
 * renders the grid. Clicking a grid cell copies that button into the property fields and the
 * pending icon in _tempIconRef, and nothing reaches the model until Apply. Model edits stay in
 * memory until Save, Deploy or Add profile calls the repository.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using MacroDeck.Windows.Data;
using MacroDeck.Windows.Models;
using MacroDeck.Windows.Services;
using System.IO;
using Button = System.Windows.Forms.Button;

namespace MacroDeck.Windows.UI
{
    public partial class LayoutEditorForm : Form
    {
        /// <summary>
        /// Source of profiles and config, and the target of every save and delete made in this
        /// form.
        /// </summary>
        private readonly ProfileRepository _repo;
        /// <summary>
        /// Used only by the Deploy button, after the active profile has been saved and marked
        /// active in the config.
        /// </summary>
        private readonly LayoutDeployer _deployer;
        
        // Left Column
        private ListBox _lstProfiles = null!;
        /// <summary>
        /// Writes straight into the active profile's Name on every keystroke; the repository sees
        /// it only on Save or Deploy.
        /// </summary>
        private TextBox _txtProfileName = null!;
        /// <summary>
        /// Holds PageItem wrappers, so the selected item leads back to the Page object it shows.
        /// </summary>
        private ComboBox _cmbPages = null!;
        /// <summary>
        /// Limited to 1..20; a change resizes the active page and redraws the grid.
        /// </summary>
        private NumericUpDown _numRows = null!;
        /// <summary>
        /// Limited to 1..20, like the row count; both spinners share one handler.
        /// </summary>
        private NumericUpDown _numCols = null!;
        /// <summary>
        /// Cleared and refilled by RenderGrid on every redraw, with one button control per cell.
        /// </summary>
        private TableLayoutPanel _grid = null!;
        
        /// <summary>
        /// Gray area under the toolbar; its Resize recomputes where the preview panel sits.
        /// </summary>
        private Panel _pnlCenterBody = null!;
        /// <summary>
        /// Not docked; its bounds are set by hand in UpdatePhonePreviewBounds so it keeps the
        /// target aspect ratio.
        /// </summary>
        private Panel _pnlPhonePreview = null!;

        /// <summary>
        /// Toggles _isPortrait; its text shows the current orientation.
        /// </summary>
        private Button _btnOrientation = null!;

        // Right Column (Properties)
        private ComboBox _cmbPresets = null!;
        /// <summary>
        /// Label text that Apply copies to the selected button.
        /// </summary>
        private TextBox _txtBtnLabel = null!;
        /// <summary>
        /// Background color as an HTML-style string such as "#444444"; RenderGrid parses it and
        /// ignores text it cannot parse.
        /// </summary>
        private TextBox _txtBtnColor = null!;
        /// <summary>
        /// Index 0 means launch app and index 1 means keyboard macro; click, preview and Apply all
        /// depend on this order.
        /// </summary>
        private ComboBox _cmbActionType = null!;
        /// <summary>
        /// Its text switches between the app path and the keys caption with the action type.
        /// </summary>
        private Label _lblBtnPath = null!;
        /// <summary>
        /// One field serves both action types: Apply stores it under the "path" key or the "keys"
        /// key depending on the type.
        /// </summary>
        private TextBox _txtBtnPath = null!;
        /// <summary>
        /// Range 0..19, matching the 20-row and 20-column maximum of the grid spinners.
        /// </summary>
        private NumericUpDown _numBtnRow = null!, _numBtnCol = null!;
        /// <summary>
        /// Opens a file dialog and encodes the chosen image into _tempIconRef.
        /// </summary>
        private Button _btnBrowseIcon = null!;
        /// <summary>
        /// Opens IconPickerForm; its result may be a reference string or an image.
        /// </summary>
        private Button _btnSysIcon = null!;
        /// <summary>
        /// Enabled only while the action type is launch app, because it needs an executable to read
        /// an icon from.
        /// </summary>
        private Button _btnAutoExtractIcon = null!;
        /// <summary>
        /// Clears the pending icon only; the model keeps its icon until Apply.
        /// </summary>
        private Button _btnRemoveIcon = null!;
        /// <summary>
        /// Shows what IconService returns for the pending icon and the current path.
        /// </summary>
        private PictureBox _picIconPreview = null!;
        /// <summary>
        /// Apply writes the editor into the selected button; Delete removes that button from the
        /// page.
        /// </summary>
        private Button _btnApplyButton = null!, _btnDeleteButton = null!;

        /// <summary>
        /// Set by the profile list selection and nulled when that profile is deleted.
        /// </summary>
        private Profile? _activeProfile;
        /// <summary>
        /// Page whose grid is shown; set only when a page is selected in the combo.
        /// </summary>
        private Page? _activePage;
        /// <summary>
        /// Model button being edited; it is non-null only while the property editor is enabled.
        /// </summary>
        private Models.Button? _selectedButton;
        /// <summary>
        /// Pending icon, kept apart from the model so changes can be dropped. It holds a PNG data
        /// URI from EncodeAndSetIcon, a reference from the picker, or null for no icon.
        /// </summary>
        private string? _tempIconRef;
        /// <summary>
        /// Changes only the preview ratio and the default grid (4x2 or 2x4) of new profiles and
        /// pages; existing pages keep their sizes.
        /// </summary>
        private bool _isPortrait = false;

        /// <summary>
        /// Needs the repository for loading and saving and the deployer for the Deploy button.
        /// </summary>
        public LayoutEditorForm(ProfileRepository repo, LayoutDeployer deployer)
        {
            // The window icon is read from icon.ico next to the executable; any failure is
            // swallowed so the form opens without it.
            try { this.Icon = new Icon(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "icon.ico")); } catch { }

            _repo = repo;
            _deployer = deployer;
            // Title and all captions come from localization keys.
            Text = Core.LocalizationManager.GetString("Lay_EditorTitle");
            Size = new Size(1250, 800);
            // Must run before LoadProfilesList, because loading selects a profile and the
            // resulting events touch the list, combo, spinners and grid created here.
            InitializeComponents();
            LoadProfilesList();

            // Places the preview once the form is first shown, when the body panel has its
            // displayed size, even if no Resize follows.
            this.Shown += (s, e) => UpdatePhonePreviewBounds();
        }

        /// <summary>
        /// Lays out the outer split first, then the left column, the center toolbar and preview,
        /// and the right property panel, using absolute positions inside each panel.
        /// </summary>
        private void InitializeComponents()
        {
            // Left pane holds the profile list; the right pane holds a nested split for the
            // preview and the properties.
            var split = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 200 };
            Controls.Add(split);

            var pnlLeft = new Panel { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(pnlLeft);
            // Top strip for the add and delete profile buttons.
            var pnlProfileButtons = new Panel { Dock = DockStyle.Top, Height = 60 };
            pnlLeft.Controls.Add(pnlProfileButtons);
            // The add button creates and saves a profile at once.
            var btnAddProf = new Button { Text = Core.LocalizationManager.GetString("Gen_Add"), Width = 80, Location = new Point(10, 10) }; btnAddProf.Click += BtnAddProfile_Click;
            pnlProfileButtons.Controls.Add(btnAddProf);
            // The delete button removes the active profile from the repository without asking.
            var btnDelProf = new Button { Text = Core.LocalizationManager.GetString("Gen_Delete"), Width = 80, Location = new Point(100, 10) }; btnDelProf.Click += BtnDelProfile_Click;
            pnlProfileButtons.Controls.Add(btnDelProf);

            // Selection drives the rest of the form: choosing a profile loads its pages, which
            // renders the grid.
            _lstProfiles = new ListBox { Dock = DockStyle.Fill };
            _lstProfiles.SelectedIndexChanged += LstProfiles_SelectedIndexChanged;
            pnlLeft.Controls.Add(_lstProfiles);
            // Docking is laid out from the back of the z-order forward, so bringing the Fill list
            // to the front makes it take only the space left by the Top and Bottom panels.
            _lstProfiles.BringToFront();
            // The Deploy button saves the active profile, marks it active in the config, then
            // deploys.
            var btnDeploy = new Button { Text = Core.LocalizationManager.GetString("Lay_Deploy"), Dock = DockStyle.Bottom, Height = 50 }; btnDeploy.Click += BtnDeploy_Click;
            pnlLeft.Controls.Add(btnDeploy);

            // Splits the center preview from the property panel.
            var splitCenterProps = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 650 };
            split.Panel2.Controls.Add(splitCenterProps);

            // Center Panel
            var pnlCenter = new Panel { Dock = DockStyle.Fill };
            splitCenterProps.Panel1.Controls.Add(pnlCenter);

            // Toolbar holding the profile name, the page selector and the grid size controls.
            var pnlTop = new Panel { Dock = DockStyle.Top, Height = 100 };
            pnlCenter.Controls.Add(pnlTop);

            pnlTop.Controls.Add(new Label { Text = Core.LocalizationManager.GetString("Lay_ProfileName"), Location = new Point(10, 15), AutoSize = true });
            // Setting this text from code also fires the handler, which writes back the same name.
            _txtProfileName = new TextBox { Location = new Point(100, 10), Width = 150 }; _txtProfileName.TextChanged += (s, e) => { if (_activeProfile != null) _activeProfile.Name = _txtProfileName.Text; };
            pnlTop.Controls.Add(_txtProfileName);
            var btnSaveProf = new Button { Text = Core.LocalizationManager.GetString("Lay_SaveProfile"), Location = new Point(270, 10), Width = 100 }; btnSaveProf.Click += BtnSave_Click;
            pnlTop.Controls.Add(btnSaveProf);

            pnlTop.Controls.Add(new Label { Text = Core.LocalizationManager.GetString("Lay_Page"), Location = new Point(10, 55), AutoSize = true });
            // DropDownList so only existing pages can be picked.
            _cmbPages = new ComboBox { Location = new Point(60, 50), Width = 100, DropDownStyle = ComboBoxStyle.DropDownList };
            UI.Controls.UIFactory.DisableScroll(_cmbPages);
            _cmbPages.SelectedIndexChanged += CmbPages_SelectedIndexChanged;
            pnlTop.Controls.Add(_cmbPages);

            // The plus button adds a page with the default grid for the current orientation.
            var btnAddPg = new Button { Text = "+", Location = new Point(170, 50), Width = 30 }; btnAddPg.Click += BtnAddPage_Click; pnlTop.Controls.Add(btnAddPg);
            // The minus button removes the current page, but never the last one.
            var btnDelPg = new Button { Text = "-", Location = new Point(205, 50), Width = 30 }; btnDelPg.Click += BtnDelPage_Click; pnlTop.Controls.Add(btnDelPg);

            pnlTop.Controls.Add(new Label { Text = Core.LocalizationManager.GetString("Lay_Rows"), Location = new Point(250, 55), AutoSize = true });
            // Values outside 1..20 cannot be entered, and setting Value from a page outside that
            // range throws.
            _numRows = new NumericUpDown { Location = new Point(290, 50), Width = 50, Minimum = 1, Maximum = 20 };
            UI.Controls.UIFactory.DisableScroll(_numRows);
            _numRows.ValueChanged += GridSize_ValueChanged;
            pnlTop.Controls.Add(_numRows);
            pnlTop.Controls.Add(new Label { Text = Core.LocalizationManager.GetString("Lay_Cols"), Location = new Point(350, 55), AutoSize = true });
            _numCols = new NumericUpDown { Location = new Point(390, 50), Width = 50, Minimum = 1, Maximum = 20 };
            UI.Controls.UIFactory.DisableScroll(_numCols);
            _numCols.ValueChanged += GridSize_ValueChanged;
            pnlTop.Controls.Add(_numCols);

            // The literal after ?? is used if the lookup returns null.
            _btnOrientation = new Button { Text = Core.LocalizationManager.GetString("LE_OrientationLandscape") ?? "Orientation: Landscape", Location = new Point(460, 50), Width = 140 };
            _btnOrientation.Click += BtnOrientation_Click;
            pnlTop.Controls.Add(_btnOrientation);

            // Brought to front so the Fill body docks below the Top toolbar instead of under it.
            _pnlCenterBody = new Panel { Dock = DockStyle.Fill, BackColor = Color.LightGray };
            _pnlCenterBody.Resize += PnlCenterBody_Resize;
            pnlCenter.Controls.Add(_pnlCenterBody);
            _pnlCenterBody.BringToFront();

            // The 10 px padding leaves a black frame around the grid, like a device bezel.
            _pnlPhonePreview = new Panel { BackColor = Color.Black, Padding = new Padding(10) };
            _pnlCenterBody.Controls.Add(_pnlPhonePreview);

            // Fills the preview inside its padding; single cell borders outline empty slots.
            _grid = new TableLayoutPanel { Dock = DockStyle.Fill, CellBorderStyle = TableLayoutPanelCellBorderStyle.Single, BackColor = Color.White };
            _pnlPhonePreview.Controls.Add(_grid);

            // Right Panel (Button Properties)
            var pnlRight = new Panel { Dock = DockStyle.Fill, Padding = new Padding(10) };
            splitCenterProps.Panel2.Controls.Add(pnlRight);
            // Header docked at the top of the property panel.
            pnlRight.Controls.Add(new Label { Text = Core.LocalizationManager.GetString("Lay_BtnProps"), Dock = DockStyle.Top, Font = new Font("Segoe UI", 12, FontStyle.Bold), Height = 30 });

            // Brought to front so it fills the space below the header label.
            var pnlProps = new Panel { Dock = DockStyle.Fill }; pnlRight.Controls.Add(pnlProps); pnlProps.BringToFront();
            // Running vertical offset; each property row moves it down by 35 px.
            int y = 10;
            
            pnlProps.Controls.Add(new Label { Text = Core.LocalizationManager.GetString("Lay_Presets"), Location = new Point(10, y + 3), AutoSize = true });
            // Choosing an entry only fills the editor fields, and the combo then returns to index
            // 0.
            _cmbPresets = new ComboBox { Location = new Point(90, y), Width = 230, DropDownStyle = ComboBoxStyle.DropDownList };
            UI.Controls.UIFactory.DisableScroll(_cmbPresets);
            // Index 0 is the literal "None", which the handler treats as no preset. Every other
            // entry is a localized string, and the handler matches it against the same keys.
            _cmbPresets.Items.AddRange(new object[] { "None", 
                Core.LocalizationManager.GetString("Preset_App_Notepad"), Core.LocalizationManager.GetString("Preset_App_Calculator"), Core.LocalizationManager.GetString("Preset_App_Explorer"), Core.LocalizationManager.GetString("Preset_App_Cmd"), 
                Core.LocalizationManager.GetString("Preset_App_Paint"), Core.LocalizationManager.GetString("Preset_App_TaskMgr"), Core.LocalizationManager.GetString("Preset_App_Word"), Core.LocalizationManager.GetString("Preset_App_Excel"), 
                Core.LocalizationManager.GetString("Preset_App_PowerPoint"), Core.LocalizationManager.GetString("Preset_App_OBS"), Core.LocalizationManager.GetString("Preset_App_Steam"), Core.LocalizationManager.GetString("Preset_App_VLC"), 
                Core.LocalizationManager.GetString("Preset_App_Chrome"), Core.LocalizationManager.GetString("Preset_App_Discord"), Core.LocalizationManager.GetString("Preset_App_VSCode"), Core.LocalizationManager.GetString("Preset_App_Spotify"), 
                Core.LocalizationManager.GetString("Preset_OS_Lock"), Core.LocalizationManager.GetString("Preset_OS_Sleep"), 
                Core.LocalizationManager.GetString("Preset_Mac_Copy"), Core.LocalizationManager.GetString("Preset_Mac_Paste"), Core.LocalizationManager.GetString("Preset_Mac_Cut"), Core.LocalizationManager.GetString("Preset_Mac_Undo"), 
                Core.LocalizationManager.GetString("Preset_Mac_SelectAll"), Core.LocalizationManager.GetString("Preset_Mac_Save"), Core.LocalizationManager.GetString("Preset_Mac_Bold"), Core.LocalizationManager.GetString("Preset_Mac_Italic"), 
                Core.LocalizationManager.GetString("Preset_Mac_Print"), Core.LocalizationManager.GetString("Preset_Mac_Find"), Core.LocalizationManager.GetString("Preset_Mac_NewFile"), Core.LocalizationManager.GetString("Preset_Mac_CloseTab"), 
                Core.LocalizationManager.GetString("Preset_Mac_NextTab"), Core.LocalizationManager.GetString("Preset_Mac_PrevTab"), Core.LocalizationManager.GetString("Preset_Mac_ReopenTab"), 
                Core.LocalizationManager.GetString("Preset_AG_FocusChat"), Core.LocalizationManager.GetString("Preset_AG_InlineEdit"), Core.LocalizationManager.GetString("Preset_AG_AcceptDiff"), Core.LocalizationManager.GetString("Preset_AG_RejectDiff"), 
                Core.LocalizationManager.GetString("Preset_Warp_NewTab"), Core.LocalizationManager.GetString("Preset_Warp_CloseTab"), Core.LocalizationManager.GetString("Preset_Warp_AI"), Core.LocalizationManager.GetString("Preset_Warp_Clear"), 
                Core.LocalizationManager.GetString("Preset_AS_RunApp"), Core.LocalizationManager.GetString("Preset_AS_DebugApp"), Core.LocalizationManager.GetString("Preset_AS_FindClass"), Core.LocalizationManager.GetString("Preset_AS_FormatCode"), 
                Core.LocalizationManager.GetString("Preset_VS_Build"), Core.LocalizationManager.GetString("Preset_VS_Debug"), Core.LocalizationManager.GetString("Preset_VS_StepOver"), Core.LocalizationManager.GetString("Preset_VS_StepInto")
            });
            // The handler resets SelectedIndex to 0 itself, which fires this event again and stops
            // at its "None" guard.
            _cmbPresets.SelectedIndexChanged += CmbPresets_SelectedIndexChanged;
            pnlProps.Controls.Add(_cmbPresets);
            // Advances to the next property row.
            y += 35;

            pnlProps.Controls.Add(new Label { Text = Core.LocalizationManager.GetString("Lay_Label"), Location = new Point(10, y + 3), AutoSize = true });
            _txtBtnLabel = new TextBox { Location = new Point(90, y), Width = 230 }; pnlProps.Controls.Add(_txtBtnLabel);
            y += 35;

            // Color caption; the text box below takes a hex string such as "#7B1FA2".
            pnlProps.Controls.Add(new Label { Text = Core.LocalizationManager.GetString("Lay_BgColor"), Location = new Point(10, y + 3), AutoSize = true });
            _txtBtnColor = new TextBox { Location = new Point(90, y), Width = 230 }; pnlProps.Controls.Add(_txtBtnColor);
            y += 35;

            pnlProps.Controls.Add(new Label { Text = Core.LocalizationManager.GetString("Lay_ActionType"), Location = new Point(10, y + 3), AutoSize = true });
            // Fixed item order: launch app first, then keyboard macro.
            _cmbActionType = new ComboBox { Location = new Point(90, y), Width = 230, DropDownStyle = ComboBoxStyle.DropDownList };
            UI.Controls.UIFactory.DisableScroll(_cmbActionType);
            // Apply maps index 1 to "KEYBOARD_MACRO" and any other index to "LAUNCH_APP".
            _cmbActionType.Items.AddRange(new object[] { Core.LocalizationManager.GetString("Action_LaunchApp"), Core.LocalizationManager.GetString("Action_Keyboard") });
            // Relabels the path field and toggles auto-extract whenever the index changes,
            // including from code.
            _cmbActionType.SelectedIndexChanged += CmbActionType_SelectedIndexChanged;
            pnlProps.Controls.Add(_cmbActionType);
            y += 35;

            // Kept in a field so its caption can change with the action type.
            _lblBtnPath = new Label { Text = Core.LocalizationManager.GetString("Lay_AppPath"), Location = new Point(10, y + 3), AutoSize = true }; pnlProps.Controls.Add(_lblBtnPath);
            // Holds the app path or the key string, depending on the action type.
            _txtBtnPath = new TextBox { Location = new Point(90, y), Width = 230 }; pnlProps.Controls.Add(_txtBtnPath);
            y += 35;

            pnlProps.Controls.Add(new Label { Text = Core.LocalizationManager.GetString("Lay_Row"), Location = new Point(10, y + 3), AutoSize = true });
            // Zero-based row of the button; Apply swaps with any button already at the new cell.
            _numBtnRow = new NumericUpDown { Location = new Point(50, y), Width = 50, Minimum = 0, Maximum = 19 };
            UI.Controls.UIFactory.DisableScroll(_numBtnRow);
            pnlProps.Controls.Add(_numBtnRow);
            pnlProps.Controls.Add(new Label { Text = Core.LocalizationManager.GetString("Lay_Col"), Location = new Point(120, y + 3), AutoSize = true });
            // Zero-based column, with the same 0..19 range and swap rule as the row spinner.
            _numBtnCol = new NumericUpDown { Location = new Point(160, y), Width = 50, Minimum = 0, Maximum = 19 };
            UI.Controls.UIFactory.DisableScroll(_numBtnCol);
            pnlProps.Controls.Add(_numBtnCol);
            y += 35;

            pnlProps.Controls.Add(new Label { Text = Core.LocalizationManager.GetString("Lay_Icon"), Location = new Point(10, y + 3), AutoSize = true });
            // Browse and the picker both end in _tempIconRef plus a preview refresh.
            _btnBrowseIcon = new Button { Text = Core.LocalizationManager.GetString("Gen_Browse"), Location = new Point(90, y), Width = 70 }; _btnBrowseIcon.Click += BtnBrowseIcon_Click; pnlProps.Controls.Add(_btnBrowseIcon);
            
            // Opens the icon picker dialog.
            _btnSysIcon = new Button { Text = Core.LocalizationManager.GetString("Lay_WinIcons"), Location = new Point(165, y), Width = 155 }; _btnSysIcon.Click += BtnSysIcon_Click; pnlProps.Controls.Add(_btnSysIcon);
            y += 35;

            // Zoom keeps the whole icon visible inside the 64x64 box.
            _picIconPreview = new PictureBox { Location = new Point(90, y), Width = 64, Height = 64, BorderStyle = BorderStyle.FixedSingle, SizeMode = PictureBoxSizeMode.Zoom };
            pnlProps.Controls.Add(_picIconPreview);

            // Pulls the icon from the executable named in the path field.
            _btnAutoExtractIcon = new Button { Text = Core.LocalizationManager.GetString("Lay_AutoExtract"), Location = new Point(165, y), Width = 155 }; _btnAutoExtractIcon.Click += BtnAutoExtractIcon_Click; pnlProps.Controls.Add(_btnAutoExtractIcon);
            // Sits under auto-extract, in the same column as the preview.
            _btnRemoveIcon = new Button { Text = Core.LocalizationManager.GetString("Lay_ClearIcon"), Location = new Point(165, y + 35), Width = 155 }; _btnRemoveIcon.Click += BtnRemoveIcon_Click; pnlProps.Controls.Add(_btnRemoveIcon);
            
            // Skips past the 64 px preview and the clear icon button below auto-extract.
            y += 80;
            // Commits the editor to the selected button and redraws the grid.
            _btnApplyButton = new Button { Text = Core.LocalizationManager.GetString("Lay_ApplyToBtn"), Location = new Point(10, y), Width = 310, Height = 40, BackColor = Color.LightGreen }; _btnApplyButton.Click += BtnApplyButton_Click; pnlProps.Controls.Add(_btnApplyButton);
            y += 45;
            // Removes the selected button from the active page.
            _btnDeleteButton = new Button { Text = Core.LocalizationManager.GetString("Lay_DeleteBtn"), Location = new Point(10, y), Width = 310, Height = 30, ForeColor = Color.Red }; _btnDeleteButton.Click += BtnDeleteButton_Click; pnlProps.Controls.Add(_btnDeleteButton);

            // Starts disabled and cleared, since no grid button is selected yet.
            EnablePropertyEditor(false);
        }

        /// <summary>
        /// Changes only the caption and the auto-extract button, never the path text. An index of
        /// -1, set when the editor is cleared, falls into the keyboard branch.
        /// </summary>
        private void CmbActionType_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (_cmbActionType.SelectedIndex == 0) // LAUNCH_APP
            {
                _lblBtnPath.Text = Core.LocalizationManager.GetString("Lay_AppPath");
                _btnAutoExtractIcon.Enabled = true;
            }
            else // KEYBOARD_MACRO
            {
                _lblBtnPath.Text = Core.LocalizationManager.GetString("Lay_Keys");
                _btnAutoExtractIcon.Enabled = false;
            }
        }

        /// <summary>
        /// A reference string takes precedence over an image. A picked image is rescaled and
        /// encoded like a browsed file. Cancel, or OK with neither result, leaves the pending icon
        /// unchanged.
        /// </summary>
        private void BtnSysIcon_Click(object? sender, EventArgs e)
        {
            using var picker = new IconPickerForm();
            if (picker.ShowDialog() == DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(picker.SelectedIconRef))
                {
                    _tempIconRef = picker.SelectedIconRef;
                    UpdateIconPreview();
                }
                else if (picker.SelectedImage != null)
                {
                    EncodeAndSetIcon(picker.SelectedImage);
                }
            }
        }

        /// <summary>
        /// Returns early on null, which happens when EnablePropertyEditor sets -1, and on "None",
        /// which this method restores at its end.
        /// </summary>
        private void CmbPresets_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (_cmbPresets.SelectedItem == null || _cmbPresets.SelectedItem.ToString() == "None") return;

            // The display text is what the branches below compare against.
            string preset = _cmbPresets.SelectedItem?.ToString() ?? "";
            // Defaults: a launch-app command whose label is the preset's display text.
            string path = ""; string label = preset; string cmdType = "LAUNCH_APP";

            // The first matching branch wins; each one compares the display text with a
            // localization lookup. App entries set an executable or command line as path. Keyboard
            // entries also set cmdType, for example Preset_Mac_Copy gives path "^c", type
            // KEYBOARD_MACRO and label "Copy".
            if (preset == Core.LocalizationManager.GetString("Preset_App_Notepad")) { path = "notepad.exe"; label = "Notepad"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_Calculator")) { path = "calc.exe"; label = "Calculator"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_Explorer")) { path = "explorer.exe"; label = "Explorer"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_Cmd")) { path = "cmd.exe"; label = "Terminal"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_Paint")) { path = "mspaint.exe"; label = "Paint"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_TaskMgr")) { path = "taskmgr.exe"; label = "Task Manager"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_Chrome")) { path = "chrome.exe"; label = "Chrome"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_Discord")) { path = "Update.exe --processStart Discord.exe"; label = "Discord"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_VSCode")) { path = "code"; label = "VS Code"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_Spotify")) { path = "spotify.exe"; label = "Spotify"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_Word")) { path = "winword.exe"; label = "Word"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_Excel")) { path = "excel.exe"; label = "Excel"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_PowerPoint")) { path = "powerpnt.exe"; label = "PowerPoint"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_OBS")) { path = "obs64.exe"; label = "OBS"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_Steam")) { path = "steam.exe"; label = "Steam"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_App_VLC")) { path = "vlc.exe"; label = "VLC"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_OS_Lock")) { path = "rundll32.exe user32.dll,LockWorkStation"; label = "Lock PC"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_OS_Sleep")) { path = "rundll32.exe powrprof.dll,SetSuspendState 0,1,0"; label = "Sleep"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_Copy")) { path = "^c"; cmdType = "KEYBOARD_MACRO"; label = "Copy"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_Paste")) { path = "^v"; cmdType = "KEYBOARD_MACRO"; label = "Paste"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_Cut")) { path = "^x"; cmdType = "KEYBOARD_MACRO"; label = "Cut"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_Undo")) { path = "^z"; cmdType = "KEYBOARD_MACRO"; label = "Undo"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_SelectAll")) { path = "^a"; cmdType = "KEYBOARD_MACRO"; label = "Select All"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_Save")) { path = "^s"; cmdType = "KEYBOARD_MACRO"; label = "Save"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_Bold")) { path = "^b"; cmdType = "KEYBOARD_MACRO"; label = "Bold"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_Italic")) { path = "^i"; cmdType = "KEYBOARD_MACRO"; label = "Italic"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_Print")) { path = "^p"; cmdType = "KEYBOARD_MACRO"; label = "Print"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_Find")) { path = "^f"; cmdType = "KEYBOARD_MACRO"; label = "Find"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_NewFile")) { path = "^n"; cmdType = "KEYBOARD_MACRO"; label = "New"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_CloseTab")) { path = "^w"; cmdType = "KEYBOARD_MACRO"; label = "Close Tab"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_NextTab")) { path = "^{TAB}"; cmdType = "KEYBOARD_MACRO"; label = "Next Tab"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_PrevTab")) { path = "+^{TAB}"; cmdType = "KEYBOARD_MACRO"; label = "Prev Tab"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Mac_ReopenTab")) { path = "^+t"; cmdType = "KEYBOARD_MACRO"; label = "Reopen Tab"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_AG_FocusChat")) { path = "^l"; cmdType = "KEYBOARD_MACRO"; label = "Focus Chat"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_AG_InlineEdit")) { path = "^i"; cmdType = "KEYBOARD_MACRO"; label = "Inline Edit"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_AG_AcceptDiff")) { path = "^{ENTER}"; cmdType = "KEYBOARD_MACRO"; label = "Accept Diff"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_AG_RejectDiff")) { path = "^{BACKSPACE}"; cmdType = "KEYBOARD_MACRO"; label = "Reject Diff"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Warp_NewTab")) { path = "^t"; cmdType = "KEYBOARD_MACRO"; label = "New Tab"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Warp_CloseTab")) { path = "^w"; cmdType = "KEYBOARD_MACRO"; label = "Close Tab"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Warp_AI")) { path = "^ "; cmdType = "KEYBOARD_MACRO"; label = "AI Command"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_Warp_Clear")) { path = "^l"; cmdType = "KEYBOARD_MACRO"; label = "Clear Term"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_AS_RunApp")) { path = "+{F10}"; cmdType = "KEYBOARD_MACRO"; label = "Run App"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_AS_DebugApp")) { path = "+{F9}"; cmdType = "KEYBOARD_MACRO"; label = "Debug App"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_AS_FindClass")) { path = "^n"; cmdType = "KEYBOARD_MACRO"; label = "Find Class"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_AS_FormatCode")) { path = "^%l"; cmdType = "KEYBOARD_MACRO"; label = "Format Code"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_VS_Build")) { path = "^+b"; cmdType = "KEYBOARD_MACRO"; label = "Build"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_VS_Debug")) { path = "{F5}"; cmdType = "KEYBOARD_MACRO"; label = "Debug"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_VS_StepOver")) { path = "{F10}"; cmdType = "KEYBOARD_MACRO"; label = "Step Over"; }
            else if (preset == Core.LocalizationManager.GetString("Preset_VS_StepInto")) { path = "{F11}"; cmdType = "KEYBOARD_MACRO"; label = "Step Into"; }

            // An empty path means no branch matched, so the fields are left as they were.
            if (!string.IsNullOrEmpty(path))
            {
                // Fills only the editor controls; the selected button changes only if Apply is
                // pressed.
                _txtBtnLabel.Text = label;
                _txtBtnPath.Text = path;
                // Launch presets get "#333333" and keyboard presets "#7B1FA2".
                _txtBtnColor.Text = cmdType == "LAUNCH_APP" ? "#333333" : "#7B1FA2";
                // Fires CmbActionType_SelectedIndexChanged, which sets the path caption and the
                // auto-extract button for the new type.
                _cmbActionType.SelectedIndex = cmdType == "LAUNCH_APP" ? 0 : 1;
                // Passing a null sender makes auto-extract fail silently, with no message box,
                // when the executable cannot be found. Keyboard presets clear the pending icon
                // instead.
                if (cmdType == "LAUNCH_APP") BtnAutoExtractIcon_Click(null, EventArgs.Empty);
                else BtnRemoveIcon_Click(null, EventArgs.Empty);
            }
            // Returns the combo to "None"; the re-entrant call stops at the guard at the top.
            _cmbPresets.SelectedIndex = 0;
        }

        /// <summary>
        /// Flips the flag, updates the caption and refits the preview; the active page's rows and
        /// columns are not changed.
        /// </summary>
        private void BtnOrientation_Click(object? sender, EventArgs e)
        {
            _isPortrait = !_isPortrait;
            _btnOrientation.Text = !_isPortrait ? (Core.LocalizationManager.GetString("LE_OrientationLandscape") ?? "Orientation: Landscape") : (Core.LocalizationManager.GetString("LE_OrientationPortrait") ?? "Orientation: Portrait");
            UpdatePhonePreviewBounds();
        }

        /// <summary>
        /// Keeps the preview centered and at the target ratio as the window or splitters resize.
        /// </summary>
        private void PnlCenterBody_Resize(object? sender, EventArgs e)
        {
            UpdatePhonePreviewBounds();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LayoutEditorForm
            // 
            this.ClientSize = new System.Drawing.Size(864, 357);
            this.Name = "LayoutEditorForm";
            this.ResumeLayout(false);

        }
    }
}
