/*
 * Supplies small bitmaps for named entries and paints owner-drawn combo box items with them. Icon
 * images are kept as base64 text in a lookup that is filled on first need. Each image is decoded
 * into a bitmap on its first request and cached for later calls. DrawComboItem looks up the icon
 * by the text an item displays, so only items whose text matches a key, ignoring case, get an
 * icon. Other items are drawn as text at the same indent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using App.Strings;

namespace App.Icons
{
    internal static class IconCatalog
    {
        /// <summary>
        /// Maps a name to its base64 image text. It stays null until the first lookup that misses
        /// the bitmap cache, and is then filled once.
        /// </summary>
        private static Dictionary<string, string> iconData;
        /// <summary>
        /// Holds decoded bitmaps, and also null for names that have no image or failed to decode,
        /// so each name is resolved at most once. Keys ignore case.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> iconCache = new Dictionary<string, Bitmap>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Icons are drawn at 16 by 16 with a 6 pixel gap on each side, so item text starts 6 + 16
        /// + 6 = 28 pixels from the left edge.
        /// </summary>
        public const int IconSize = 16;
        public const int IconPadding = 6;

        private static void EnsureIconData()
        {
            if (iconData != null) return;
            iconData = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            iconData[StringTable.sl()] = StringTable.CachedString3527();
            iconData[StringTable.sc()] = StringTable.CachedString3528();
            iconData[StringTable.sD()] = StringTable.CachedString3529();
            iconData[StringTable.sd()] = StringTable.CachedString3530();
            iconData[StringTable.sE()] = StringTable.CachedString3531();
            iconData[StringTable.sC()] = StringTable.CachedString3532();
            iconData[StringTable.se()] = StringTable.CachedString3533();
            iconData[StringTable.sF()] = StringTable.CachedString3534();
            iconData[StringTable.sf()] = StringTable.CachedString3535();
            iconData[StringTable.sG()] = StringTable.CachedString3536();
            iconData[StringTable.sg()] = StringTable.CachedString3537();
            iconData[StringTable.sH()] = StringTable.CachedString3538();
            iconData[StringTable.sh()] = StringTable.CachedString3539();
            iconData[StringTable.sI()] = StringTable.CachedString3540();
            iconData[StringTable.sL()] = StringTable.CachedString3541();
            iconData[StringTable.CachedString3542()] = StringTable.CachedString3543();
            iconData[StringTable.sM()] = StringTable.CachedString3544();
            iconData[StringTable.sm()] = StringTable.CachedString3545();
            iconData[StringTable.sN()] = StringTable.CachedString3546();
            iconData[StringTable.so()] = StringTable.CachedString3547();
            iconData[StringTable.k()] = StringTable.CachedString3548();
            iconData[StringTable.cn()] = StringTable.CachedString3549();
            iconData[StringTable.cO()] = StringTable.CachedString3550();
            iconData[StringTable.l()] = StringTable.CachedString3551();
            iconData[StringTable.K()] = StringTable.CachedString3552();
            // Some image text is stored under more than one key, here and further down. Each key
            // still gets its own decoded bitmap in the cache.
            iconData[StringTable.sP()] = StringTable.CachedString3552();
            iconData[StringTable.L()] = StringTable.CachedString3553();
            iconData[StringTable.sp()] = StringTable.CachedString3554();
            iconData[StringTable.sQ()] = StringTable.CachedString3555();
            iconData[StringTable.sq()] = StringTable.CachedString3556();
            iconData[StringTable.CachedString3557()] = StringTable.CachedString3558();
            iconData[StringTable.sn()] = StringTable.CachedString3556();
            iconData[StringTable.sO()] = StringTable.CachedString3556();
            iconData[StringTable.sR()] = StringTable.CachedString3556();
            iconData[StringTable.si()] = StringTable.CachedString3559();
            iconData[StringTable.sJ()] = StringTable.CachedString3560();
            iconData[StringTable.sj()] = StringTable.CachedString3561();
            iconData[StringTable.sK()] = StringTable.CachedString3562();
            iconData[StringTable.sk()] = StringTable.CachedString3563();
            iconData[StringTable.CachedString3564()] = StringTable.CachedString3565();
            iconData[StringTable.CachedString3566()] = StringTable.CachedString3567();
        }

        /// <summary>
        /// Returns null for null or empty names, unknown names and data that fails to decode. The
        /// same Bitmap object is handed to every caller and stays owned by the cache, so callers
        /// must not dispose it.
        /// </summary>
        internal static Bitmap GetIcon(string name)
        {
            try
            {
                if (string.IsNullOrEmpty(name)) return null;
                Bitmap icon;
                // A cached null also returns here, so a name that once failed is not decoded
                // again.
                if (iconCache.TryGetValue(name, out icon)) return icon;
                EnsureIconData();
                string data;
                if (!iconData.TryGetValue(name, out data))
                {
                    iconCache[name] = null;
                    return null;
                }
                using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(data)))
                {
                    icon = new Bitmap(stream);
                }
                iconCache[name] = icon;
                return icon;
            }
            catch
            {
                // Any exception, such as invalid base64 or image data, records null for the name.
                // The inner guard keeps a failure while recording it from escaping the draw
                // handler.
                try
                {
                    iconCache[name] = null;
                }
                catch { }
                return null;
            }
        }

        /// <summary>
        /// DrawItem handler for an owner-drawn ComboBox; it does nothing for other senders. It
        /// paints the background, then the icon, then ellipsized text. If any step throws, it falls
        /// back to plain text.
        /// </summary>
        public static void DrawComboItem(object sender, DrawItemEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo == null) return;
            try
            {
                bool isEdit = (e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit;
                bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
                // The edit portion takes the alternate background even when selected. List rows
                // use the selection color only when selected.
                Color back = isEdit ? FormTheme.AltBackground : isSelected ? FormTheme.SelectionColor : FormTheme.BaseBackground;
                Color fore = FormTheme.PrimaryTextColor;
                using (SolidBrush brush = new SolidBrush(back))
                {
                    // The background is filled before the index check, so an empty edit portion
                    // with index -1 is still cleared.
                    e.Graphics.FillRectangle(brush, e.Bounds);
                }
                if (e.Index < 0 || e.Index >= combo.Items.Count) return;
                object item = combo.Items[e.Index];
                string text = item == null ? string.Empty : item.ToString();
                Bitmap icon = GetIcon(text);
                if (icon != null)
                {
                    // Centers the icon vertically: for a 24 pixel row, the top is offset by (24 -
                    // 16) / 2 = 4.
                    int top = e.Bounds.Top + (e.Bounds.Height - IconSize) / 2;
                    e.Graphics.DrawImage(icon, e.Bounds.Left + IconPadding, top, IconSize, IconSize);
                }
                // The text area is shifted right and narrowed by 28 pixels whether or not an icon
                // was drawn, which keeps labels aligned.
                Rectangle textBounds = new Rectangle(e.Bounds.Left + IconPadding + IconSize + IconPadding, e.Bounds.Top, e.Bounds.Width - (IconPadding + IconSize + IconPadding), e.Bounds.Height);
                TextRenderer.DrawText(e.Graphics, text, e.Font, textBounds, fore, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
            }
            catch
            {
                try
                {
                    // The fallback draws only the item text, over the full bounds, in the event's
                    // own foreground color.
                    if (e.Index >= 0 && e.Index < combo.Items.Count) TextRenderer.DrawText(e.Graphics, combo.Items[e.Index].ToString(), e.Font, e.Bounds, e.ForeColor);
                }
                catch { }
            }
        }
    }
}
