/*
 * Draws a fixed set of outline icons into new bitmaps and keeps them in a shared static cache.
 * Each public accessor passes one StringTable name to GetIcon, which builds a key from that name,
 * the pixel size and the current theme. On a cache miss, RenderIcon creates the bitmap, scales a
 * 50-unit design grid to the requested size and dispatches to one Draw method. The stroke and fill
 * color comes from the dark or light map selected by Theme, and assigning a different Theme
 * disposes every cached bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Strings;

namespace App.Icons
{
    /// <summary>
    /// Custom icon set drawn with GDI+. Each icon is drawn from line/shape primitives
    /// in the theme's accent color on a transparent background, at the requested size
    /// directly (vector, never upscaled), and cached per name, size and theme.
    /// </summary>
    internal static class IconRenderer
    {
        /// <summary>
        /// Its integer value is part of each cache key, so the explicit numbers keep keys for
        /// different themes distinct.
        /// </summary>
        public enum IconTheme
        {
            /// <summary>
            /// With None, GetColor consults neither map, so every icon is drawn in white.
            /// </summary>
            None = 0,
            Light = 1,
            Dark = 2
        }

        /// <summary>
        /// The cache owns the bitmaps it holds: GetIcon hands out the cached instance itself, and
        /// ClearCache disposes it.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> cache = new Dictionary<string, Bitmap>();
        private static IconTheme theme;
        private const float DesignSize = 50f;

        /// <summary>
        /// Keys are the same StringTable names the icon accessors use. Lookups ignore case, and
        /// GetColor reads this map only while the theme is Dark.
        /// </summary>
        private static readonly Dictionary<string, Color> darkColors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase)
        {
            {
                StringTable.akX(),
                Color.FromArgb(46, 160, 67)
            },
            {
                StringTable.akx(),
                Color.FromArgb(219, 154, 4)
            },
            {
                StringTable.akY(),
                Color.FromArgb(31, 111, 235)
            },
            {
                StringTable.aky(),
                Color.FromArgb(13, 148, 136)
            },
            {
                StringTable.akZ(),
                Color.FromArgb(124, 58, 237)
            },
            {
                StringTable.aLA(),
                Color.FromArgb(190, 60, 120)
            },
            {
                StringTable.akz(),
                Color.FromArgb(234, 88, 12)
            }
        };

        /// <summary>
        /// Same keys as darkColors, read only while the theme is Light. The akY entry is plain
        /// white, so in the Light theme that icon looks the same as it does under None.
        /// </summary>
        private static readonly Dictionary<string, Color> lightColors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase)
        {
            {
                StringTable.akX(),
                Color.FromArgb(150, 231, 143)
            },
            {
                StringTable.akx(),
                Color.FromArgb(255, 214, 120)
            },
            {
                StringTable.akY(),
                Color.White
            },
            {
                StringTable.aky(),
                Color.FromArgb(140, 232, 222)
            },
            {
                StringTable.akZ(),
                Color.FromArgb(203, 180, 255)
            },
            {
                StringTable.aLA(),
                Color.FromArgb(255, 175, 205)
            },
            {
                StringTable.akz(),
                Color.FromArgb(255, 190, 120)
            }
        };

        public static IconTheme Theme
        {
            get
            {
                return theme;
            }
            // Assigning the current value returns early, so cached bitmaps survive. A real change
            // stores the new theme before clearing, so the change persists even if clearing fails.
            set
            {
                if (theme == value)
                {
                    return;
                }
                theme = value;
                ClearCache();
            }
        }

        /// <summary>
        /// Falls back to white when the theme is None or the active map has no entry for the name.
        /// For example, Dark with akX yields (46, 160, 67), and None with akX yields white.
        /// </summary>
        private static Color GetColor(string name)
        {
            Color color;
            if (theme == IconTheme.Dark && darkColors.TryGetValue(name, out color))
            {
                return color;
            }
            if (theme == IconTheme.Light && lightColors.TryGetValue(name, out color))
            {
                return color;
            }
            return Color.White;
        }

        public static Bitmap FileIcon(int size)
        {
            return GetIcon(StringTable.akX(), size);
        }

        public static Bitmap FolderIcon(int size)
        {
            return GetIcon(StringTable.akx(), size);
        }

        public static Bitmap ChevronIcon(int size)
        {
            return GetIcon(StringTable.akY(), size);
        }

        public static Bitmap InfoIcon(int size)
        {
            return GetIcon(StringTable.aky(), size);
        }

        public static Bitmap BracesIcon(int size)
        {
            return GetIcon(StringTable.akZ(), size);
        }

        public static Bitmap SearchIcon(int size)
        {
            return GetIcon(StringTable.akz(), size);
        }

        public static Bitmap ReportIcon(int size)
        {
            return GetIcon(StringTable.aLA(), size);
        }

        /// <summary>
        /// Disposes each cached bitmap and then empties the dictionary. Any bitmap a caller
        /// received earlier is disposed here as well, so callers should request icons again after a
        /// theme change. Any exception is absorbed, so the Theme setter never throws from this
        /// call.
        /// </summary>
        public static void ClearCache()
        {
            try
            {
                foreach (Bitmap bitmap in cache.Values)
                {
                    if (bitmap != null)
                    {
                        bitmap.Dispose();
                    }
                }
                cache.Clear();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns null for a zero or negative size and also when rendering throws. A failed render
        /// is not cached, so the next request tries again.
        /// </summary>
        private static Bitmap GetIcon(string name, int size)
        {
            if (size <= 0)
            {
                return null;
            }
            // The key joins name, size and theme number with the aLa() separator. For example,
            // size 32 under Dark gives name, separator, "32", separator, "2", so each size and
            // theme gets its own bitmap.
            string key = name + StringTable.aLa() + size + StringTable.aLa() + (int)theme;
            Bitmap bitmap;
            // A null entry counts as a miss and is rendered again.
            if (cache.TryGetValue(key, out bitmap) && bitmap != null)
            {
                return bitmap;
            }
            try
            {
                bitmap = RenderIcon(name, size);
                cache[key] = bitmap;
                return bitmap;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A new Bitmap(size, size) starts fully transparent, and only the strokes and fills drawn
        /// below give it any pixels. If the name matches no branch, the blank bitmap is still
        /// returned and then cached by GetIcon.
        /// </summary>
        private static Bitmap RenderIcon(string name, int size)
        {
            Bitmap result = new Bitmap(size, size);
            // The Graphics object is disposed before the bitmap is returned; the bitmap itself
            // goes to the caller through the cache.
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                // Maps the 50-unit design grid onto the bitmap. The transform also scales the pen,
                // so size 20 gives a factor of 0.4: design x = 40 lands at 16 px and the 2.9-unit
                // pen becomes about 1.16 px wide.
                graphics.ScaleTransform((float)size / 50f, (float)size / 50f);
                Color color = GetColor(name);
                using (Pen pen = new Pen(color, 2.9f))
                {
                    // Round caps and joins keep line ends and path corners smooth at every scale.
                    pen.StartCap = LineCap.Round;
                    pen.EndCap = LineCap.Round;
                    pen.LineJoin = LineJoin.Round;
                    using (SolidBrush solidBrush = new SolidBrush(color))
                    {
                        if (name != null)
                        {
                            // The length and single-character cases only narrow the candidates.
                            // Each branch still needs full equality with a StringTable value
                            // before it draws, so a partial match draws nothing.
                            switch (name.Length)
                            {
                                case 7:
                                    switch (name[0])
                                    {
                                        case 'c':
                                            if (name == StringTable.akY())
                                            {
                                                DrawChevronIcon(graphics, pen, solidBrush);
                                            }
                                            break;
                                        case 's':
                                            if (name == StringTable.akZ())
                                            {
                                                DrawBracesIcon(graphics, pen, solidBrush);
                                            }
                                            break;
                                        case 'r':
                                            if (name == StringTable.aLA())
                                            {
                                                DrawReportIcon(graphics, pen, solidBrush);
                                            }
                                            break;
                                    }
                                    break;
                                case 8:
                                    switch (name[1])
                                    {
                                        case 'd':
                                            if (name == StringTable.akX())
                                            {
                                                DrawFileIcon(graphics, pen, solidBrush);
                                            }
                                            break;
                                        case 'c':
                                            if (name == StringTable.akz())
                                            {
                                                DrawSearchIcon(graphics, pen, solidBrush);
                                            }
                                            break;
                                    }
                                    break;
                                case 10:
                                    if (name == StringTable.akx())
                                    {
                                        DrawFolderIcon(graphics, pen, solidBrush);
                                    }
                                    break;
                                case 4:
                                    if (name == StringTable.aky())
                                    {
                                        DrawInfoIcon(graphics, pen, solidBrush);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Draws a page outline whose top-right corner is cut diagonally from (26, 6) to (34, 14).
        /// The fold lines then close that corner into a small triangle.
        /// </summary>
        private static void DrawFileIcon(Graphics graphics, Pen pen, SolidBrush solidBrush)
        {
            using (GraphicsPath graphicsPath = new GraphicsPath())
            {
                graphicsPath.AddLine(11f, 6f, 26f, 6f);
                graphicsPath.AddLine(26f, 6f, 34f, 14f);
                graphicsPath.AddLine(34f, 14f, 34f, 38f);
                graphicsPath.AddLine(34f, 38f, 11f, 38f);
                graphicsPath.CloseFigure();
                graphics.DrawPath(pen, graphicsPath);
            }
            graphics.DrawLines(pen, new PointF[3]
            {
                new PointF(26f, 6f),
                new PointF(26f, 14f),
                new PointF(34f, 14f)
            });
            // With half-length 6.5, the plus spans x 33.5 to 46.5 and y 31.5 to 44.5, so it
            // overlaps the page's bottom-right corner.
            DrawPlus(graphics, pen, 40f, 38f, 6.5f);
        }

        /// <summary>
        /// The outline steps down from y 12 to y 17 between x 18 and x 22, forming a raised tab
        /// over the left part of a box that reaches y 37.
        /// </summary>
        private static void DrawFolderIcon(Graphics graphics, Pen pen, SolidBrush solidBrush)
        {
            using (GraphicsPath graphicsPath = new GraphicsPath())
            {
                graphicsPath.AddLine(7f, 12f, 18f, 12f);
                graphicsPath.AddLine(18f, 12f, 22f, 17f);
                graphicsPath.AddLine(22f, 17f, 34f, 17f);
                graphicsPath.AddLine(34f, 17f, 34f, 37f);
                graphicsPath.AddLine(34f, 37f, 7f, 37f);
                graphicsPath.CloseFigure();
                graphics.DrawPath(pen, graphicsPath);
            }
            DrawPlus(graphics, pen, 40f, 38f, 6.5f);
        }

        /// <summary>
        /// Draws a bracket open on the right, from (24, 9) around to (24, 41). A horizontal arrow
        /// at y 25 then runs from inside the bracket out to x 40, with its head points at (33, 18)
        /// and (33, 32).
        /// </summary>
        private static void DrawChevronIcon(Graphics graphics, Pen pen, SolidBrush solidBrush)
        {
            graphics.DrawLines(pen, new PointF[4]
            {
                new PointF(24f, 9f),
                new PointF(9f, 9f),
                new PointF(9f, 41f),
                new PointF(24f, 41f)
            });
            graphics.DrawLine(pen, 19f, 25f, 40f, 25f);
            graphics.DrawLines(pen, new PointF[3]
            {
                new PointF(33f, 18f),
                new PointF(40f, 25f),
                new PointF(33f, 32f)
            });
        }

        private static void DrawInfoIcon(Graphics graphics, Pen pen, SolidBrush solidBrush)
        {
            // The circle spans 8 to 42, centred at (25, 25) with radius 17.
            graphics.DrawEllipse(pen, 8f, 8f, 34f, 34f);
            // The dot is 3.4 wide starting at x 23.3, so its centre is x 25, on the stem's axis,
            // and y 16.7, above the stem.
            graphics.FillEllipse(solidBrush, 23.3f, 15f, 3.4f, 3.4f);
            graphics.DrawLine(pen, 25f, 22.5f, 25f, 35f);
        }

        private static void DrawBracesIcon(Graphics graphics, Pen pen, SolidBrush solidBrush)
        {
            // The arc has centre (25, 27) and radius 15. It starts at 180 degrees and sweeps 180
            // degrees clockwise, so with y pointing down it traces the upper half from (10, 27) to
            // (40, 27).
            graphics.DrawArc(pen, 10f, 12f, 30f, 30f, 180f, 180f);
            using (GraphicsPath graphicsPath = new GraphicsPath())
            {
                // The ellipse spans x 8 to 17 and y 25 to 40. Sweeping from 90 (bottom) through
                // 180 gives its left half.
                graphicsPath.AddArc(8f, 25f, 9f, 15f, 90f, 180f);
                graphics.DrawPath(pen, graphicsPath);
            }
            using (GraphicsPath graphicsPath2 = new GraphicsPath())
            {
                // The mirror of the previous arc: starting at 270 (top) and sweeping through 0
                // gives the right half of the ellipse spanning x 33 to 42.
                graphicsPath2.AddArc(33f, 25f, 9f, 15f, 270f, 180f);
                graphics.DrawPath(pen, graphicsPath2);
            }
            // Starts at (37.5, 40), the bottom of the right arc's ellipse, then runs down to y 44
            // and left to x 28.
            graphics.DrawLines(pen, new PointF[3]
            {
                new PointF(37.5f, 40f),
                new PointF(37.5f, 44f),
                new PointF(28f, 44f)
            });
        }

        private static void DrawSearchIcon(Graphics graphics, Pen pen, SolidBrush solidBrush)
        {
            // The circle is centred at (16.5, 18.5) with radius 8.5.
            graphics.DrawEllipse(pen, 8f, 10f, 17f, 17f);
            // The handle follows y = x + 2 at 45 degrees, from (22, 24) to (40, 42).
            graphics.DrawLine(pen, 22f, 24f, 40f, 42f);
            // This tick and the next start on the handle line, at (34, 36) and (29, 31). Each runs
            // 4 units left and 4 units down, perpendicular to the handle.
            graphics.DrawLine(pen, 34f, 36f, 30f, 40f);
            graphics.DrawLine(pen, 29f, 31f, 25f, 35f);
        }

        /// <summary>
        /// Uses the same page-with-folded-corner shape as DrawFileIcon on a larger frame, x 10 to
        /// 40 and y 5 to 45, with the fold at (30, 5) to (40, 15).
        /// </summary>
        private static void DrawReportIcon(Graphics graphics, Pen pen, SolidBrush solidBrush)
        {
            using (GraphicsPath graphicsPath = new GraphicsPath())
            {
                graphicsPath.AddLine(10f, 5f, 30f, 5f);
                graphicsPath.AddLine(30f, 5f, 40f, 15f);
                graphicsPath.AddLine(40f, 15f, 40f, 45f);
                graphicsPath.AddLine(40f, 45f, 10f, 45f);
                graphicsPath.CloseFigure();
                graphics.DrawPath(pen, graphicsPath);
            }
            graphics.DrawLines(pen, new PointF[3]
            {
                new PointF(30f, 5f),
                new PointF(30f, 15f),
                new PointF(40f, 15f)
            });
            // The three bars share a baseline at y 38 and reach heights of 8, 15 and 11 units.
            graphics.DrawLine(pen, 17f, 38f, 17f, 30f);
            graphics.DrawLine(pen, 25f, 38f, 25f, 23f);
            graphics.DrawLine(pen, 33f, 38f, 33f, 27f);
        }

        /// <summary>
        /// Draws two strokes of length 2 × halfLength crossing at (centerX, centerY), in design
        /// units before scaling.
        /// </summary>
        private static void DrawPlus(Graphics graphics, Pen pen, float centerX, float centerY, float halfLength)
        {
            graphics.DrawLine(pen, centerX - halfLength, centerY, centerX + halfLength, centerY);
            graphics.DrawLine(pen, centerX, centerY - halfLength, centerX, centerY + halfLength);
        }
    }
}
