/*
 * Draws one fixed-height row of the template library for a single LibraryItem, with the icon at
 * left and name, description and tags stacked beside it. The row's selected state is held in
 * IsSelected, which switches the panel between the highlight and normal surface theme roles. The
 * child controls are positioned absolutely, not by a layout panel.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MacroDeck.Windows.Models.Library;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI.Controls
{
    /// <summary>
    /// One row of the template library list: icon, name, description and tags. The labels are
    /// direct children, so the list can wire their clicks to select the row.
    /// </summary>
    public class LibraryItemControl : Panel
    {
        private bool _isSelected;

        public LibraryItem Item { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                // Only the panel's own role changes; the name label was given ThemeRole.None and
                // the others keep their own roles.
                this.SetThemeRole(value ? ThemeRole.SurfaceHighlight : ThemeRole.Surface);
            }
        }

        public LibraryItemControl(LibraryItem item)
        {
            Item = item;
            // A fixed 90 px height with an 8 px gap below, so rows stack evenly in the list.
            Height = 90;
            Margin = new Padding(0, 0, 0, 8);
            Cursor = Cursors.Hand;
            // Set through the property, not the field, so the Surface role is applied from the
            // start.
            IsSelected = false;

            var icon = new PictureBox
            {
                Location = new Point(12, 12),
                Size = new Size(32, 32),
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.Transparent,
                Image = string.IsNullOrEmpty(item.PreviewIconRef) ? null : IconProvider.GetActionIcon(item.PreviewIconRef, ThemeManager.Accent, 32)
            };
            var name = new Label
            {
                Text = item.DisplayName,
                UseMnemonic = false,
                Font = ThemeManager.SmallBoldFont,
                Location = new Point(54, 10),
                AutoSize = true
            }.SetThemeRole(ThemeRole.None);
            var description = new Label
            {
                Text = item.Description,
                UseMnemonic = false,
                Font = ThemeManager.SmallFont,
                Location = new Point(54, 32),
                Size = new Size(260, 32),
                AutoEllipsis = true
            }.SetThemeRole(ThemeRole.TextMuted);
            var tags = new Label
            {
                Text = string.Join("  ", item.Tags.Select(t => "#" + t)),
                Font = ThemeManager.SmallFont,
                Location = new Point(54, 66),
                AutoSize = true
            }.SetThemeRole(ThemeRole.TextAccent);

            Controls.AddRange(new Control[] { icon, name, description, tags });
        }
    }
}
