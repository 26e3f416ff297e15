/*
 * Shows the selected template library item in a themed panel, with its name, category path,
 * description and tags stacked in one column and an Apply button below them. SetItem swaps the
 * item and refills the labels. With null, it shows a localized prompt, blanks the other labels and
 * disables Apply. Clicking Apply raises ApplyRequested with the current item.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Models.Library;
using MacroDeck.Windows.Services.Library;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI.Controls
{
    /// <summary>
    /// Shows the selected library item and offers Apply; with no item Apply is off.
    /// </summary>
    public class LibraryDetailsPanel : Panel
    {
        private readonly Label _lblName;
        private readonly Label _lblCategory;
        private readonly Label _lblDescription;
        private readonly Label _lblTags;
        private readonly RoundedButton _btnApply;
        /// <summary>
        /// The item Apply will send; null while nothing is selected.
        /// </summary>
        private LibraryItem? _item;

        public event EventHandler<LibraryItem>? ApplyRequested;

        public LibraryDetailsPanel()
        {
            Dock = DockStyle.Fill;
            Padding = new Padding(20);
            this.SetThemeRole(ThemeRole.Surface);

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 5 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            // Five auto-sized rows, from top to bottom: name, category, description, tags, Apply
            // button.
            for (int i = 0; i < 5; i++) layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            // UseMnemonic is false, so an '&' in a name shows literally. MaximumSize of 500 by 0
            // wraps the text at 500 px with no height limit.
            _lblName = new Label { UseMnemonic = false, Font = ThemeManager.HeaderFont, AutoSize = true, MaximumSize = new Size(500, 0) };
            _lblCategory = new Label { UseMnemonic = false, Font = ThemeManager.SmallFont, AutoSize = true, Margin = new Padding(3, 5, 3, 15) }.SetThemeRole(ThemeRole.TextMuted);
            _lblDescription = new Label { UseMnemonic = false, Font = ThemeManager.NormalFont, AutoSize = true, MaximumSize = new Size(500, 0) };
            _lblTags = new Label { Font = ThemeManager.SmallFont, AutoSize = true, Margin = new Padding(3, 15, 3, 15) }.SetThemeRole(ThemeRole.TextAccent);
            _btnApply = UIFactory.CreatePrimaryButton(LocalizationManager.GetString("Pre_Apply"));
            _btnApply.Click += (s, e) =>
            {
                // Checked again here, so a click can never raise the event with a null item.
                if (_item != null) ApplyRequested?.Invoke(this, _item);
            };

            layout.Controls.Add(_lblName, 0, 0);
            layout.Controls.Add(_lblCategory, 0, 1);
            layout.Controls.Add(_lblDescription, 0, 2);
            layout.Controls.Add(_lblTags, 0, 3);
            layout.Controls.Add(_btnApply, 0, 4);
            Controls.Add(layout);
        }

        public void SetItem(LibraryItem? item)
        {
            _item = item;
            _btnApply.Enabled = item != null;
            if (item == null)
            {
                _lblName.Text = LocalizationManager.GetString("Pre_SelectItem");
                // Clears the other three labels, so nothing from the previous item remains.
                _lblCategory.Text = _lblDescription.Text = _lblTags.Text = string.Empty;
                return;
            }

            _lblName.Text = item.DisplayName;
            // A category with a subcategory shows as "Category / Subcategory". An empty or null
            // subcategory shows only the category's display name.
            _lblCategory.Text = CategoryResolver.GetCategoryDisplayName(item.Category) +
                (string.IsNullOrEmpty(item.Subcategory) ? "" : " / " + CategoryResolver.GetSubcategoryDisplayName(item.Category, item.Subcategory));
            _lblDescription.Text = item.Description;
            // Tags ["a", "b"] become "#a  #b", separated by two spaces. An empty tag list gives an
            // empty label.
            _lblTags.Text = string.Join("  ", item.Tags.Select(t => "#" + t));
        }
    }
}
