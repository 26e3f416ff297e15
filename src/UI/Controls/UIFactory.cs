/*
 * Builds the labels, cards, buttons and badges that the views share, so that fonts, sizes, margins
 * and theme roles stay the same everywhere. Each factory returns a new control and leaves it to
 * the caller to add it to a parent. The three public button methods differ only in the ThemeRole
 * they pass to one private builder, which can also add a tinted icon and a click handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MacroDeck.Windows.UI.Themes;

namespace MacroDeck.Windows.UI.Controls
{
    /// <summary>
    /// Builds the themed titles, cards, labels, buttons and badges that the views share.
    /// </summary>
    public static class UIFactory
    {
        public static Label CreatePageTitle(string text)
        {
            return new Label
            {
                Text = text,
                Font = ThemeManager.PageTitleFont,
                ForeColor = ThemeManager.Text,
                AutoSize = true,
                Margin = new Padding(0, 20, 0, 20)
            };
        }

        /// <summary>
        /// A surface panel with its title at the top; docked children fill the room below the
        /// title.
        /// </summary>
        public static Panel CreateCard(string title, int width = 400, int height = 200)
        {
            // The 55 px top padding keeps docked children clear of the title label placed at y =
            // 15.
            var card = new Panel
            {
                Width = width,
                Height = height,
                Margin = ThemeManager.CardMargin,
                Padding = new Padding(20, 55, 20, 20)
            }.SetThemeRole(ThemeRole.Surface);

            // The title is positioned absolutely and not docked, so padding-based docking of other
            // children does not move it.
            card.Controls.Add(new Label
            {
                Text = title,
                Font = ThemeManager.CardTitleFont,
                ForeColor = ThemeManager.Text,
                AutoSize = true,
                Location = new Point(20, 15)
            });
            return card;
        }

        public static Label CreateFormLabel(string text)
        {
            return new Label
            {
                Text = text,
                Font = ThemeManager.NormalFont,
                ForeColor = ThemeManager.TextMuted,
                AutoSize = true,
                Margin = new Padding(0, 8, 10, 0)
            }.SetThemeRole(ThemeRole.TextMuted);
        }

        /// <summary>
        /// Primary, secondary and destructive buttons differ only in the theme role passed to
        /// CreateButton.
        /// </summary>
        public static RoundedButton CreatePrimaryButton(string text, EventHandler? onClick = null, Size? size = null, SystemAction? icon = null)
            => CreateButton(text, onClick, size, icon, ThemeRole.PrimaryBtn);

        public static RoundedButton CreateSecondaryButton(string text, EventHandler? onClick = null, Size? size = null, SystemAction? icon = null)
            => CreateButton(text, onClick, size, icon, ThemeRole.SecondaryBtn);

        public static RoundedButton CreateDestructiveButton(string text, EventHandler? onClick = null, Size? size = null, SystemAction? icon = null)
            => CreateButton(text, onClick, size, icon, ThemeRole.DestructiveBtn);

        private static RoundedButton CreateButton(string text, EventHandler? onClick, Size? size, SystemAction? icon, ThemeRole role)
        {
            // Without a size, the button is 150 by 36.
            var button = new RoundedButton
            {
                Text = text,
                Font = ThemeManager.NormalFont,
                Size = size ?? new Size(150, 36),
                Margin = ThemeManager.ButtonMargin
            }.SetThemeRole(role);

            if (icon.HasValue)
            {
                // The icon is tinted with the button's ForeColor as it stands after SetThemeRole,
                // and drawn at 16 px.
                var image = IconProvider.GetActionIcon(icon.Value, button.ForeColor, 16);
                // If no image comes back, the button stays text-only and no alignment is changed.
                if (image != null)
                {
                    button.Image = image;
                    button.ImageAlign = ContentAlignment.MiddleLeft;
                    button.TextImageRelation = TextImageRelation.ImageBeforeText;
                }
            }
            // The handler is optional; callers may attach their own later, as LibraryDetailsPanel
            // does.
            if (onClick != null) button.Click += onClick;
            return button;
        }

        /// <summary>
        /// A coloured label with white text, such as a connection-mode tag.
        /// </summary>
        public static Label CreateBadge(string text, Color color)
        {
            var badge = new Label
            {
                Text = text,
                Font = ThemeManager.SmallBoldFont,
                AutoSize = true,
                Padding = new Padding(6, 2, 6, 2),
                Margin = new Padding(0, 4, 8, 4)
            }.SetThemeRole(ThemeRole.Badge);
            // Assigned after SetThemeRole, so the colour passed in is the last one set here.
            badge.BackColor = color;
            return badge;
        }

        /// <summary>
        /// Stops the mouse wheel from changing the control's value, so scrolling a page over it
        /// does not alter a setting by accident.
        /// </summary>
        public static void DisableScroll(Control control)
        {
            control.MouseWheel += (s, e) =>
            {
                // Only HandledMouseEventArgs can be marked handled, which stops the control's own
                // wheel step. Other event args are left alone.
                if (e is HandledMouseEventArgs handled) handled.Handled = true;
            };
        }
    }
}
