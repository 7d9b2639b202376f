/*
 * Draws fixed separator lines on a control's surface. Each extension method subscribes DrawGrid or
 * DrawCompactGrid to the control's Paint event, so the lines are drawn again on every repaint. All
 * coordinates are absolute pixels and do not depend on the control's size.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace App.Icons
{
    static class GridPainter
    {
        /// <summary>
        /// Calling this twice on one control adds the handler twice, so the lines are drawn twice
        /// per paint. A null control changes nothing, because the exception thrown below is caught
        /// by the surrounding catch.
        /// </summary>
        public static void AttachGridPaint(this Control t)
        {
            try
            {
                if (t == null) throw new ArgumentNullException("control");
                t.Paint += new PaintEventHandler(DrawGrid);
            }
            catch { }
        }

        /// <summary>
        /// Works like AttachGridPaint but uses the three-column layout.
        /// </summary>
        public static void AttachCompactGridPaint(this Control t)
        {
            try
            {
                if (t == null) throw new ArgumentNullException("control");
                t.Paint += new PaintEventHandler(DrawCompactGrid);
            }
            catch { }
        }

        public static void DrawGrid(object t, PaintEventArgs u)
        {
            try
            {
                Control a = (Control)t;
                Graphics g = u.Graphics;
                RectangleF b = u.Graphics.ClipBounds;
                Pen p = new Pen(new SolidBrush(Color.DimGray), 1);
                // Draws five vertical separators 96 pixels apart (85, 181, 277, 373, 469), each
                // from y=15 to y=60, so they sit between the horizontal rules at y=5 and y=70.
                g.DrawLine(p, 85, 15, 85, 60);
                g.DrawLine(p, 181, 15, 181, 60);
                g.DrawLine(p, 277, 15, 277, 60);
                g.DrawLine(p, 373, 15, 373, 60);
                g.DrawLine(p, 469, 15, 469, 60);
                g.DrawLine(p, 0, 5, 1350, 5);
                g.DrawLine(p, 0, 70, 1350, 70);
            }
            catch
            {

            }
        }

        public static void DrawCompactGrid(object t, PaintEventArgs u)
        {
            try
            {
                Control a = (Control)t;
                Graphics g = u.Graphics;
                RectangleF b = u.Graphics.ClipBounds;
                Pen p = new Pen(new SolidBrush(Color.DimGray), 1);
                // Draws only the first three separators of DrawGrid. The two horizontal rules are
                // the same as in DrawGrid.
                g.DrawLine(p, 85, 15, 85, 60);
                g.DrawLine(p, 181, 15, 181, 60);
                g.DrawLine(p, 277, 15, 277, 60);
                g.DrawLine(p, 0, 5, 1350, 5);
                g.DrawLine(p, 0, 70, 1350, 70);
            }
            catch
            {

            }
        }
    }
}
