/*
 * A button whose clipping Region is rebuilt as a rounded rectangle each time its size or
 * BorderRadius changes. UpdateRegion derives the corner diameter, clamped to the smaller side, and
 * traces four corner arcs. A zero diameter removes the region, so the button is drawn as a plain
 * rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MacroDeck.Windows.UI.Controls
{
    /// <summary>
    /// A flat button whose corners are cut to BorderRadius; a radius of 0 keeps it square.
    /// </summary>
    public class RoundedButton : Button
    {
        private int _borderRadius = 8;

        public int BorderRadius
        {
            get => _borderRadius;
            set
            {
                // Negative values are stored as 0.
                _borderRadius = Math.Max(0, value);
                UpdateRegion();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The region is sized to the control, so it has to follow every resize.
            UpdateRegion();
        }

        private void UpdateRegion()
        {
            // With radius 8 on a 150 by 36 button the diameter is 16. With radius 30 it would be
            // min(60, 36) = 36, which makes fully round ends.
            int diameter = Math.Min(_borderRadius * 2, Math.Min(Width, Height));
            if (diameter <= 0)
            {
                // A null region leaves the whole rectangle visible.
                Region = null;
                return;
            }

            using var path = new GraphicsPath();
            // The arcs run clockwise from the top-left corner, and CloseFigure joins them with
            // straight edges.
            path.AddArc(0, 0, diameter, diameter, 180, 90);
            path.AddArc(Width - diameter, 0, diameter, diameter, 270, 90);
            path.AddArc(Width - diameter, Height - diameter, diameter, diameter, 0, 90);
            path.AddArc(0, Height - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            Region = new Region(path);
        }
    }
}
