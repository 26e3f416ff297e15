/*
 * Modal dialog that collects a page name and a row and column count, exposed through PageName,
 * Rows and Columns once it returns OK. OK is accepted only when the trimmed name is non-empty;
 * otherwise the dialog stays open. Cancel, or Escape through CancelButton, closes it with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.UI.Controls;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI.Forms
{
    /// <summary>
    /// Asks for a new page's name and grid size. The size stays within the editor's 1 to 12 and
    /// starts from the orientation's default grid (4x2 portrait, 3x3 landscape).
    /// </summary>
    public class PageCreationForm : Form
    {
        private readonly TextBox _txtName;
        private readonly NumericUpDown _numRows;
        private readonly NumericUpDown _numCols;

        /// <summary>
        /// Trimmed, so a name of only spaces counts as empty and OK is refused.
        /// </summary>
        public string PageName => _txtName.Text.Trim();
        /// <summary>
        /// The cast cannot overflow, because the spinner is bounded to 1 to 12.
        /// </summary>
        public int Rows => (int)_numRows.Value;
        public int Columns => (int)_numCols.Value;

        public PageCreationForm(int pageNumber, bool isPortrait)
        {
            Text = LocalizationManager.GetString("Lay_CreatePage");
            Size = new Size(360, 250);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            this.SetThemeRole(ThemeRole.Background);

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4, Padding = new Padding(15) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            // The name is pre-filled from the localized pattern with the page number, for example
            // a pattern "Page {0}" with number 3.
            _txtName = new TextBox { Dock = DockStyle.Fill, Text = string.Format(LocalizationManager.GetString("Lay_PageN"), pageNumber) };
            _numRows = new NumericUpDown { Minimum = 1, Maximum = 12, Value = isPortrait ? 4 : 3, Width = 80 };
            _numCols = new NumericUpDown { Minimum = 1, Maximum = 12, Value = isPortrait ? 2 : 3, Width = 80 };

            layout.Controls.Add(UIFactory.CreateFormLabel(LocalizationManager.GetString("Lay_PageName")), 0, 0);
            layout.Controls.Add(_txtName, 1, 0);
            layout.Controls.Add(UIFactory.CreateFormLabel(LocalizationManager.GetString("Lay_Rows")), 0, 1);
            layout.Controls.Add(_numRows, 1, 1);
            layout.Controls.Add(UIFactory.CreateFormLabel(LocalizationManager.GetString("Lay_Cols")), 0, 2);
            layout.Controls.Add(_numCols, 1, 2);

            var btnOk = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Gen_OK"));
            btnOk.Click += (s, e) =>
            {
                // An empty name returns without setting DialogResult, so the form stays open.
                if (string.IsNullOrEmpty(PageName)) return;
                DialogResult = DialogResult.OK;
            };
            var btnCancel = UIFactory.CreateSecondaryButton(LocalizationManager.GetString("Gen_Cancel"));
            // Clicking Cancel sets DialogResult on the modal form, which closes it.
            btnCancel.DialogResult = DialogResult.Cancel;
            // Right-to-left flow puts the first-added Cancel at the right edge, with OK to its
            // left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);
            layout.Controls.Add(buttons, 0, 3);
            // The button row spans both columns, so it lines up with the full width of the inputs.
            layout.SetColumnSpan(buttons, 2);

            Controls.Add(layout);
            // Enter clicks OK, so the empty-name check also applies to the keyboard path.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }
    }
}
