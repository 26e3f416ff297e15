using System.Windows.Forms;

namespace MacroDeck.Windows.UI.Themes
{
    /// <summary>
    /// Extension methods for applying theme settings to Windows Forms controls.
    /// </summary>
    public static class ThemeManagerExtensions
    {
        /// <summary>
        /// Sets the semantic theme role for a control — fluent extension method.
        /// </summary>
        public static T SetThemeRole<T>(this T control, ThemeRole role) where T : Control
        {
            // The same control is returned with its concrete type, so calls can be chained. For
            // example, new Button().SetThemeRole(role) is still typed as Button.
            ThemeManager.SetRole(control, role);
            return control;
        }
    }
}
