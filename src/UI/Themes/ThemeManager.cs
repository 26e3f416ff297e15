/*
 * Holds the app's palette, fonts and spacing in shared static fields and pushes the colors onto
 * WinForms controls. SetTheme swaps the five neutral colors between a dark and a light set,
 * leaving Accent, Danger, Success and Warning fixed, and installs a global tool strip renderer.
 * ApplyTheme then walks a control tree and styles each descendant by its type, unless SetRole
 * stored an explicit role for it, in which case ApplyRole decides. Colors are read when they are
 * applied, so a theme switch shows only on controls that go through ApplyTheme or SetRole again
 * afterwards. The nested renderer and color table read the static fields on every paint, so they
 * follow the current theme.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MacroDeck.Windows.UI.Themes;

public static class ThemeManager
{
    /// <summary>
    /// These starting values match the dark set in SetTheme, so the palette is dark until
    /// SetTheme(false) runs; the fields are not readonly because SetTheme reassigns them.
    /// </summary>
    public static Color Background = ColorTranslator.FromHtml("#1E1E1E");
    public static Color Surface = ColorTranslator.FromHtml("#252526");
    public static Color SurfaceHighlight = ColorTranslator.FromHtml("#333337");
    public static Color Text = ColorTranslator.FromHtml("#FFFFFF");
    public static Color TextMuted = ColorTranslator.FromHtml("#9E9E9E");
    public static Color Accent = ColorTranslator.FromHtml("#007ACC");
    public static Color Danger = ColorTranslator.FromHtml("#F44336");
    public static Color Success = ColorTranslator.FromHtml("#4CAF50");
    public static Color Warning = ColorTranslator.FromHtml("#FF9800");

    // Typography
    public static readonly Font PageTitleFont = new("Segoe UI", 24, FontStyle.Bold);
    public static readonly Font HeaderFont = new("Segoe UI", 16, FontStyle.Bold);
    public static readonly Font CardTitleFont = new("Segoe UI", 14, FontStyle.Bold);
    public static readonly Font NormalFont = new("Segoe UI", 10, FontStyle.Regular);
    public static readonly Font SmallFont = new("Segoe UI", 9, FontStyle.Regular);
    public static readonly Font SmallBoldFont = new("Segoe UI", 9, FontStyle.Bold);

    // Spacing
    public static readonly Padding ScreenPadding = new(30, 0, 30, 30);
    /// <summary>
    /// Padding arguments are left, top, right, bottom, so a card gets a 20 px gap only to its right
    /// and below.
    /// </summary>
    public static readonly Padding CardMargin = new(0, 0, 20, 20);
    public static readonly Padding StandardPadding = new(20);
    public static readonly Padding ButtonMargin = new(8);

    /// <summary>
    /// The table holds each control weakly, so an entry disappears once its control is collected.
    /// The enum is boxed in StrongBox because the table's value type must be a reference type.
    /// </summary>
    private static readonly ConditionalWeakTable<Control, StrongBox<ThemeRole>> _roles = new();

    /// <summary>
    /// Stores the role and applies it at once; later ApplyTheme passes find the stored role, so it
    /// survives theme switches. Calling again for the same control replaces the earlier role.
    /// </summary>
    public static void SetRole(Control c, ThemeRole role)
    {
        _roles.AddOrUpdate(c, new StrongBox<ThemeRole>(role));
        ApplyRole(c, role);
    }

    public static void SetTheme(bool isDark)
    {
        if (isDark)
        {
            Background = ColorTranslator.FromHtml("#1E1E1E");
            Surface = ColorTranslator.FromHtml("#252526");
            SurfaceHighlight = ColorTranslator.FromHtml("#333337");
            Text = ColorTranslator.FromHtml("#FFFFFF");
            TextMuted = ColorTranslator.FromHtml("#9E9E9E");
        }
        else
        {
            Background = ColorTranslator.FromHtml("#F5F5F5");
            Surface = ColorTranslator.FromHtml("#FFFFFF");
            SurfaceHighlight = ColorTranslator.FromHtml("#E0E0E0");
            Text = ColorTranslator.FromHtml("#212121");
            TextMuted = ColorTranslator.FromHtml("#757575");
        }

        // A new renderer is installed on each call; already open forms keep their old colors until
        // ApplyTheme runs on them.
        ToolStripManager.Renderer = new ThemeToolStripRenderer();
    }

    /// <summary>
    /// Only a Form parent gets its own colors set; any other parent is left as is and only its
    /// descendants are styled. Recursion is depth first: for Form &gt; Panel &gt; TextBox, the
    /// Panel is handled first (no type branch matches it, so it changes only if it has a role),
    /// then the TextBox gets SurfaceHighlight.
    /// </summary>
    public static void ApplyTheme(Control parent)
    {
        if (parent is Form f)
        {
            f.BackColor = Background;
            f.ForeColor = Text;
        }

        foreach (Control c in parent.Controls)
        {
            ApplyControlTheme(c);
            if (c.HasChildren)
            {
                ApplyTheme(c);
            }
        }
    }

    /// <summary>
    /// Buttons are checked first, so any role on a button picks one of four color pairs; roles such
    /// as Badge or Background fall through to SurfaceHighlight there. For other controls the three
    /// container roles come before the Label test, so a Label with the Surface role gets an opaque
    /// Surface background. A non-label control with a label-only role, such as a Panel with
    /// TextMuted, is left unchanged.
    /// </summary>
    private static void ApplyRole(Control c, ThemeRole role)
    {
        // Nav buttons are left untouched here.
        if (role == ThemeRole.NavBtn)
        {
            return;
        }
        if (c is Button b)
        {
            // Flat style with a zero border lets BackColor fill the whole button without the
            // default 3D edge.
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.Cursor = Cursors.Hand;

            if (role == ThemeRole.PrimaryBtn)
            {
                b.BackColor = Accent;
                b.ForeColor = Color.White;
            }
            else if (role == ThemeRole.DestructiveBtn)
            {
                b.BackColor = Danger;
                b.ForeColor = Color.White;
            }
            else if (role == ThemeRole.Surface)
            {
                b.BackColor = Surface;
                b.ForeColor = Text;
            }
            else // SecondaryBtn etc
            {
                b.BackColor = SurfaceHighlight;
                b.ForeColor = Text;
            }
        }
        else if (role == ThemeRole.SurfaceHighlight)
        {
            c.BackColor = SurfaceHighlight;
            c.ForeColor = Text;
        }
        else if (role == ThemeRole.Surface)
        {
            c.BackColor = Surface;
            c.ForeColor = Text;
        }
        else if (role == ThemeRole.Background)
        {
            c.BackColor = Background;
            c.ForeColor = Text;
        }
        else if (c is Label l)
        {
            if (role == ThemeRole.Badge)
            {
                // Badge sets only the foreground, leaving whatever background color the label
                // already has.
                l.ForeColor = Color.White;
            }
            else if (role == ThemeRole.TextMuted)
            {
                l.ForeColor = TextMuted;
                l.BackColor = Color.Transparent;
            }
            else if (role == ThemeRole.TextAccent)
            {
                l.ForeColor = Accent;
                l.BackColor = Color.Transparent;
            }
            else
            {
                l.ForeColor = Text;
                l.BackColor = Color.Transparent;
            }
        }
    }

    /// <summary>
    /// Styles one control without recursing. The context menu block runs before the role lookup, so
    /// controls with a role still get a themed context menu. Each call creates a fresh renderer for
    /// that menu.
    /// </summary>
    private static void ApplyControlTheme(Control c)
    {
        if (c.ContextMenuStrip != null)
        {
            c.ContextMenuStrip.BackColor = Surface;
            c.ContextMenuStrip.ForeColor = Text;
            c.ContextMenuStrip.Renderer = new ThemeToolStripRenderer();
            foreach (ToolStripItem item in c.ContextMenuStrip.Items)
            {
                item.BackColor = Surface;
                item.ForeColor = Text;
            }
        }

        // Explicitly assigned roles take priority over defaults
        if (_roles.TryGetValue(c, out StrongBox<ThemeRole>? boxedRole))
        {
            // Returning here skips the type defaults entirely, so a TextBox with the Surface role
            // gets Surface colors and keeps its own border style.
            ApplyRole(c, boxedRole!.Value);
            return;
        }

        // A plain Button has no branch below, so buttons without a role keep their existing look.
        if (c is TextBox txt)
        {
            txt.BackColor = SurfaceHighlight;
            txt.ForeColor = Text;
            txt.BorderStyle = BorderStyle.FixedSingle;
        }
        else if (c is RichTextBox rtb)
        {
            rtb.BackColor = SurfaceHighlight;
            rtb.ForeColor = Text;
            rtb.BorderStyle = BorderStyle.FixedSingle;
        }
        else if (c is ListBox lst)
        {
            lst.BackColor = SurfaceHighlight;
            lst.ForeColor = Text;
            lst.BorderStyle = BorderStyle.None;
        }
        else if (c is ListView lv)
        {
            lv.BackColor = SurfaceHighlight;
            lv.ForeColor = Text;
            lv.BorderStyle = BorderStyle.None;
        }
        else if (c is TreeView tv)
        {
            tv.BackColor = SurfaceHighlight;
            tv.ForeColor = Text;
            tv.BorderStyle = BorderStyle.None;
        }
        else if (c is ComboBox cb)
        {
            cb.BackColor = SurfaceHighlight;
            cb.ForeColor = Text;
            cb.FlatStyle = FlatStyle.Flat;
        }
        else if (c is NumericUpDown nud)
        {
            nud.BackColor = SurfaceHighlight;
            nud.ForeColor = Text;
            nud.BorderStyle = BorderStyle.FixedSingle;
        }
        else if (c is Label lbl)
        {
            lbl.ForeColor = Text;
            lbl.BackColor = Color.Transparent;
        }
        else if (c is CheckBox chk)
        {
            chk.BackColor = Color.Transparent;
            chk.ForeColor = Text;
        }
        else if (c is RadioButton rb)
        {
            rb.BackColor = Color.Transparent;
            rb.ForeColor = Text;
        }
        else if (c is GroupBox gb)
        {
            gb.BackColor = Color.Transparent;
            gb.ForeColor = Text;
        }
        else if (c is TabControl tc)
        {
            tc.BackColor = Background;
            tc.ForeColor = Text;
        }
        else if (c is TabPage tp)
        {
            tp.BackColor = Background;
            tp.ForeColor = Text;
        }
        else if (c is ToolStrip ts)
        {
            ts.BackColor = Surface;
            ts.ForeColor = Text;
            // This branch also catches MenuStrip and StatusStrip, which derive from ToolStrip. It
            // uses the plain professional renderer over the shared color table, so item text is
            // drawn in each item's ForeColor rather than through the state rules of
            // ThemeToolStripRenderer.
            ts.Renderer = new ToolStripProfessionalRenderer(new ThemeColorTable()) { RoundedEdges = false };
            // Only top-level items are recolored; items inside drop-downs are not visited here.
            foreach (ToolStripItem item in ts.Items)
            {
                item.BackColor = Surface;
                item.ForeColor = Text;
            }
        }
        else if (c is DataGridView dgv)
        {
            // Without this, column and row headers are drawn with the system visual style and the
            // header cell style colors below are ignored.
            dgv.EnableHeadersVisualStyles = false;
            dgv.BackgroundColor = Background;
            dgv.GridColor = SurfaceHighlight;

            dgv.DefaultCellStyle.BackColor = Surface;
            dgv.DefaultCellStyle.ForeColor = Text;
            dgv.DefaultCellStyle.SelectionBackColor = Accent;
            dgv.DefaultCellStyle.SelectionForeColor = Color.White;

            // With DefaultCellStyle on Surface, this makes rows alternate between Surface and
            // Background.
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Background;
            dgv.AlternatingRowsDefaultCellStyle.ForeColor = Text;
            dgv.AlternatingRowsDefaultCellStyle.SelectionBackColor = Accent;
            dgv.AlternatingRowsDefaultCellStyle.SelectionForeColor = Color.White;

            dgv.ColumnHeadersDefaultCellStyle.BackColor = SurfaceHighlight;
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = Text;
            dgv.ColumnHeadersDefaultCellStyle.SelectionBackColor = SurfaceHighlight;
            dgv.ColumnHeadersDefaultCellStyle.SelectionForeColor = Text;

            dgv.RowHeadersDefaultCellStyle.BackColor = SurfaceHighlight;
            dgv.RowHeadersDefaultCellStyle.ForeColor = Text;
            dgv.RowHeadersDefaultCellStyle.SelectionBackColor = SurfaceHighlight;
            dgv.RowHeadersDefaultCellStyle.SelectionForeColor = Text;

            // A row's own DefaultCellStyle outranks the alternating style, so every row present
            // now shows Surface; rows added later fall back to the grid defaults and alternate.
            foreach (DataGridViewRow row in dgv.Rows)
            {
                row.DefaultCellStyle.BackColor = Surface;
                row.DefaultCellStyle.ForeColor = Text;
                row.DefaultCellStyle.SelectionBackColor = Accent;
                row.DefaultCellStyle.SelectionForeColor = Color.White;
            }
        }
    }

    /// <summary>
    /// Public renderer installed globally by SetTheme and on context menus; it shares the same
    /// color table and only changes how item text is colored.
    /// </summary>
    internal class ThemeToolStripRenderer : ToolStripProfessionalRenderer
    {
        public ThemeToolStripRenderer() : base(new ThemeColorTable())
        {
            RoundedEdges = false;
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // Disabled items get the muted color. Selected menu items and buttons get white, to
            // read against the Accent fill the color table gives selected and pressed items. Other
            // selected items keep the normal text color.
            if (!e.Item.Enabled)
            {
                e.TextColor = TextMuted;
            }
            else if (e.Item.Selected && (e.Item is ToolStripMenuItem || e.Item is ToolStripButton))
            {
                e.TextColor = Color.White;
            }
            else
            {
                e.TextColor = Text;
            }
            // The base call draws the text, so TextColor has to be set before it.
            base.OnRenderItemText(e);
        }
    }

    /// <summary>
    /// Each property reads the static field when it is asked, so one table instance follows later
    /// SetTheme calls without being rebuilt. Gradient begin, middle and end return the same color,
    /// which gives flat fills, and the selected, pressed and checked states all use Accent.
    /// </summary>
    private class ThemeColorTable : ProfessionalColorTable
    {
        public override Color ToolStripDropDownBackground => Surface;
        public override Color ImageMarginGradientBegin => SurfaceHighlight;
        public override Color ImageMarginGradientMiddle => SurfaceHighlight;
        public override Color ImageMarginGradientEnd => SurfaceHighlight;
        public override Color MenuBorder => SurfaceHighlight;
        public override Color MenuItemBorder => Accent;
        public override Color MenuItemSelected => Accent;
        public override Color MenuItemSelectedGradientBegin => Accent;
        public override Color MenuItemSelectedGradientEnd => Accent;
        public override Color MenuItemPressedGradientBegin => Accent;
        public override Color MenuItemPressedGradientEnd => Accent;
        public override Color ButtonSelectedHighlight => Accent;
        public override Color ButtonSelectedHighlightBorder => Accent;
        public override Color ButtonPressedHighlight => Accent;
        public override Color ButtonPressedHighlightBorder => Accent;
        public override Color SeparatorDark => SurfaceHighlight;
        public override Color SeparatorLight => SurfaceHighlight;
        public override Color ButtonCheckedHighlight => Accent;
        public override Color ButtonCheckedHighlightBorder => Accent;
        public override Color CheckBackground => Accent;
        public override Color CheckSelectedBackground => Accent;
    }
}
