/*
 * Lays out the wizard's content panel, persists two view settings, decorates the toolstrip and
 * fills the task grid from worker threads. RefreshLayout places five caption/value label rows, the
 * mode toggle button, the two count boxes and the bottom-docked tabs, scaling every pixel constant
 * by screen DPI. Settings are a small key=value file: LoadSettings restores the header height and
 * the compact flag, and SaveSettings writes them back only after a load has run. The toggle flips
 * isCompact, lays out again and saves. Almost every method swallows its own exceptions, so a
 * failure leaves the UI partly updated without any error.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
    public partial class Wizard : Form
    {
        /// <summary>
        /// Builds the metadata rows from scratch on each call, so it can run again after a resize,
        /// a text change or a mode toggle. It works in order: decide which rows are visible,
        /// measure fonts, shrink the row pitch until the rows fit above the tabs, size the tabs,
        /// then place the count boxes, the toggle button and the rows themselves.
        /// </summary>
        private void RefreshLayout()
        {
            try
            {
                // Without the content panel nothing can be placed, so the whole layout is skipped.
                if (contentPanel == null) return;

                this.AddNoticeLabels();

                // Each caption at index i pairs with the value label at the same index in the next
                // array. Together they form one row, and the array order is the top-to-bottom row
                // order.
                Label[] labelControl = new Label[] { captionLabel1, captionLabel2, captionLabel, captionLabel4, captionLabel5 };
                Label[] lblTextBoxs = new Label[] { toLabel, fromLabel, subtitleLabel, noticeValueLabel, pageLabel };

                // Creates the toggle button on first use, so the startButton block further down
                // has something to position.
                this.EnsureToggleButton();

                // In compact mode only the captionLabel5 row stays visible; otherwise every row
                // starts visible. The comparison is by reference.
                bool[] isLblVisible = new bool[labelControl.Length];
                for (int metaInd = 0; metaInd < isLblVisible.Length; metaInd++)
                    isLblVisible[metaInd] = !isCompact || (object)labelControl[metaInd] == (object)captionLabel5;
                if (subtitleLabel != null && captionLabel != null)
                {
                    // The captionLabel row also needs non-whitespace subtitle text and is always
                    // hidden in compact mode. A blank or empty subtitle hides its row instead of
                    // showing an empty value.
                    bool hasSubFolder = !isCompact && !string.IsNullOrEmpty(subtitleLabel.Text)
                        && subtitleLabel.Text.Trim().Length > 0;
                    for (int metaInd = 0; metaInd < labelControl.Length; metaInd++)
                        if ((object)labelControl[metaInd] == (object)captionLabel)
                            isLblVisible[metaInd] = hasSubFolder;
                }
                for (int metaInd = 0; metaInd < labelControl.Length; metaInd++)
                {
                    // Visibility goes to the caption and its value label together. A null control
                    // throws here, and only that pair is skipped.
                    try { labelControl[metaInd].Visible = isLblVisible[metaInd]; lblTextBoxs[metaInd].Visible = isLblVisible[metaInd]; } catch { }
                }

                // Positioning needs every control, so any null stops the layout here, after
                // visibility has already been applied.
                for (int metInd = 0; metInd < labelControl.Length; metInd++) if (labelControl[metInd] == null || lblTextBoxs[metInd] == null) return;

                // Move the caption labels into the content panel if they live elsewhere.
                for (int metInd = 0; metInd < labelControl.Length; metInd++)
                    if (labelControl[metInd].Parent != null && (object)labelControl[metInd].Parent != (object)contentPanel)
                    {
                        // Captions parented elsewhere are moved into contentPanel, so the
                        // coordinates set below are relative to that panel.
                        labelControl[metInd].Parent.Controls.Remove(labelControl[metInd]);
                        contentPanel.Controls.Add(labelControl[metInd]);
                    }

                // Measure the fonts so the rows fit.
                float dpiScale = 1f;
                // dpiScale is 1 at 96 DPI. At 144 DPI it is 1.5, which makes padX round(18) = 18
                // and gap 15. If no Graphics can be created, the scale stays 1.
                try { using (Graphics g = this.CreateGraphics()) { dpiScale = g.DpiY / 96f; } } catch { }
                int padX = (int)Math.Round(12f * dpiScale);
                int gap = (int)Math.Round(10f * dpiScale);
                int topPad = (int)Math.Round(10f * dpiScale);
                int labelW = 0;
                int metaRowH = 0;
                // labelW becomes the widest caption text. metaRowH becomes the tallest of each
                // caption's text and a sample string measured in each value label's font, so every
                // row can hold its tallest font.
                for (int metInd = 0; metInd < labelControl.Length; metInd++) { Size sz = TextRenderer.MeasureText(labelControl[metInd].Text, labelControl[metInd].Font); if (sz.Width > labelW) labelW = sz.Width; if (sz.Height > metaRowH) metaRowH = sz.Height; int vs = TextRenderer.MeasureText(StringTable.aj(), lblTextBoxs[metInd].Font).Height; if (vs > metaRowH) metaRowH = vs; }
                labelW += (int)Math.Round(4f * dpiScale);
                metaRowH += (int)Math.Round(4f * dpiScale);
                // The value column starts after the left padding, the widest caption and the gap.
                int valueX = padX + labelW + gap;
                int valueRight = contentPanel.ClientSize.Width - (int)Math.Round(16f * dpiScale);
                // The value column stops short of the count boxes placed in this panel.
                Control[] headerInPanel = new Control[] { searchBox, countTextBox };
                // Each count box that sits in this panel pulls the value column's right edge left,
                // leaving a gap before the box. Example at scale 1 with a 600 px panel and a 100
                // px box: atPanelRight is 588 and edge = 588 - 100 - 10 = 478. That is below the
                // default 584, so valueRight becomes 478.
                int atPanelRight = contentPanel.ClientSize.Width - (int)Math.Round(12f * dpiScale);
                for (int hi = 0; hi < headerInPanel.Length; hi++)
                    if (headerInPanel[hi] != null && (object)headerInPanel[hi].Parent == (object)contentPanel)
                    {
                        int edge = atPanelRight - headerInPanel[hi].Width - gap;
                        if (edge < valueRight) valueRight = edge;
                    }
                // The value column keeps at least 120 scaled pixels even if that makes it reach
                // under the count boxes.
                int minValueRight = valueX + (int)Math.Round(120f * dpiScale);
                if (valueRight < minValueRight) valueRight = minValueRight;
                int rowStep = metaRowH + (int)Math.Round(9f * dpiScale);
                // topHalfH is both the height held back for the tabs and their minimum height.
                // availH is the room left for the rows, but never less than two row heights.
                int topHalfH = (int)Math.Round(160f * dpiScale);
                int availH = contentPanel.ClientSize.Height - topHalfH;
                if (availH < metaRowH * 2) availH = metaRowH * 2;

                // After the decrement, labelTabCount is the number of pitches between visible
                // rows: one less than the visible count, and zero when none or one is visible.
                int labelTabCount = 0;
                for (int m = 0; m < isLblVisible.Length; m++) if (isLblVisible[m]) labelTabCount++;
                if (labelTabCount > 0) labelTabCount--;

                // Worked example at scale 1 with five visible rows, metaRowH 20 and rowStep 29:
                // contentH = 10 + 4*29 + 20 + 8 = 154.
                int contentH = topPad + labelTabCount * rowStep + metaRowH + (int)Math.Round(8f * dpiScale);
                // The loop below lowers rowStep one pixel at a time, recomputing contentH each
                // time. It stops once the rows fit or the pitch reaches the row height plus 2
                // scaled pixels. With zero pitches contentH does not change, and the loop still
                // ends at that floor.
                if (contentH > availH)
                {
                    // Too tall: tighten the row pitch.
                    for (int minRow = metaRowH + (int)Math.Round(2f * dpiScale); rowStep > minRow && contentH > availH;
                         contentH = topPad + labelTabCount * rowStep + metaRowH + (int)Math.Round(8f * dpiScale)) rowStep--;
                }
                // The bottom-docked tabs take the height the rows leave free.
                if (mainTabs != null && (object)mainTabs.Parent == (object)contentPanel
                    && mainTabs.Dock == DockStyle.Bottom)
                {
                    // The tabs get the panel height the rows leave free, but never less than
                    // topHalfH. The height is assigned only when it differs, so an unchanged value
                    // does not resize the docked control again.
                    int wantedTabs = contentPanel.ClientSize.Height - contentH;
                    if (wantedTabs < topHalfH) wantedTabs = topHalfH;
                    if (wantedTabs > 0 && wantedTabs != mainTabs.Height)
                        mainTabs.Height = wantedTabs;
                }

                // The count boxes sit at the right, hidden when they would reach into the tabs.
                try
                {
                    // The count boxes must end above the tabs' top edge when the tabs are docked
                    // at the bottom of this panel, otherwise above the panel bottom. In both cases
                    // 4 scaled pixels are kept as a margin.
                    int availBottom = contentPanel.ClientSize.Height;
                    if (mainTabs != null && (object)mainTabs.Parent == (object)contentPanel
                        && mainTabs.Dock == DockStyle.Bottom)
                        availBottom = mainTabs.Top;
                    availBottom -= (int)Math.Round(4f * dpiScale);

                    for (int hi = 0; hi < headerInPanel.Length; hi++)
                    {
                        Control head = headerInPanel[hi];
                        if (head != null && (object)head.Parent == (object)contentPanel)
                        {
                            // searchBox goes on the second row's pitch and countTextBox on the
                            // third, both right-aligned. With topPad 10 and rowStep 29 their tops
                            // are 39 and 68.
                            int headTop = topPad + (hi + 1) * rowStep;
                            // A box that would cross availBottom is hidden instead of overlapping
                            // the tabs. It becomes visible again on a later call once there is
                            // room.
                            if (headTop + head.Height > availBottom) { head.Visible = false; continue; }
                            head.Visible = true;
                            head.SetBounds(atPanelRight - head.Width, headTop, head.Width, head.Height);
                            head.BringToFront();
                        }
                    }
                }
                catch { }

                if (startButton != null)
                {
                    // The caption depends on the current mode, so it changes after every toggle.
                    startButton.Text = isCompact ? StringTable.aCp() : StringTable.aCP();
                    // The button uses the first caption's font and at least the row height, so it
                    // matches the first row.
                    startButton.Font = labelControl[0].Font;
                    Size sz = TextRenderer.MeasureText(startButton.Text, startButton.Font);
                    // The width is the text width plus 18 scaled pixels, and the button is
                    // right-aligned 12 scaled pixels from the panel edge at topPad. The 8 in the
                    // height is not scaled by DPI.
                    int w = sz.Width + (int)Math.Round(18f * dpiScale);
                    // At least the text height plus 8: Mono draws no button text that does not
                    // fit the button whole, and the row height alone leaves too little.
                    int h = Math.Max(metaRowH, sz.Height + 8);
                    startButton.SetBounds(contentPanel.ClientSize.Width - w - (int)Math.Round(12f * dpiScale), topPad, w, h);
                    startButton.BringToFront();
                }

                // A single tooltip is created once and reused. It appears after 400 ms and stays
                // for 20 s.
                if (labelToolTip == null) { labelToolTip = new ToolTip(); labelToolTip.AutoPopDelay = 20000; labelToolTip.InitialDelay = 400; }

                int tabCount = 0;
                for (int metInd = 0; metInd < labelControl.Length; metInd++)
                {
                    // y is taken before the counter advances, so a hidden row gets the same y as
                    // the next visible row and uses no slot. In compact mode rows 0 to 3 are
                    // hidden and row 4 is placed at topPad.
                    int y = topPad + tabCount * rowStep;
                    if (isLblVisible[metInd]) tabCount++;
                    labelControl[metInd].AutoSize = false;
                    labelControl[metInd].TextAlign = ContentAlignment.MiddleRight;
                    labelControl[metInd].SetBounds(padX, y, labelW, metaRowH);
                    lblTextBoxs[metInd].AutoSize = false;
                    lblTextBoxs[metInd].TextAlign = ContentAlignment.MiddleLeft;
                    // AutoEllipsis truncates long values to the column width; ShowLabelTooltip
                    // then exposes the full text.
                    lblTextBoxs[metInd].AutoEllipsis = true;
                    lblTextBoxs[metInd].SetBounds(valueX, y, valueRight - valueX, metaRowH);

                    // Removing the handler before adding it keeps exactly one subscription,
                    // however often the layout runs. Delegates to the same method on the same
                    // instance compare equal.
                    lblTextBoxs[metInd].TextChanged -= new EventHandler(this.ShowLabelTooltip);
                    lblTextBoxs[metInd].TextChanged += new EventHandler(this.ShowLabelTooltip);
                }
            }
            catch { }
        }

        /// <summary>
        /// Gives a value label its full text as a tooltip only when the measured text is wider than
        /// the label, that is when it is shown truncated. Otherwise the tooltip is set to empty,
        /// which clears it.
        /// </summary>
        private void ShowLabelTooltip(object sender, EventArgs e)
        {
            try
            {
                Label l = sender as Label;
                if (l == null || labelToolTip == null) return;
                string txt = l.Text == null ? string.Empty : l.Text;
                int w = TextRenderer.MeasureText(txt, l.Font).Width;
                labelToolTip.SetToolTip(l, w > l.Width ? txt : string.Empty);
            }
            catch { }
        }

        /// <summary>
        /// Returns the settings file inside the base folder, creating that folder if needed. It
        /// returns an empty string when there is no folder or any step throws, and callers read
        /// that as no settings file.
        /// </summary>
        private static string GetSettingsPath()
        {
            try
            {
                string folder = StoragePaths.GetBaseFolder();
                if (string.IsNullOrEmpty(folder)) return string.Empty;
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                return Path.Combine(folder, StringTable.aCQ());
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// The flag is set before anything else, so a missing or unreadable file still lets
        /// SaveSettings write later. Each line is trimmed and split at its first '='. Lines without
        /// '=' or with an empty key are ignored, keys match case-insensitively, and values are
        /// trimmed.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                isSettingsLoaded = true;
                string file = GetSettingsPath();
                if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;

                var lines = File.ReadAllLines(file);
                for (int i = 0; i < lines.Length; i++)
                {
                    string ln = lines[i] == null ? string.Empty : lines[i].Trim();
                    int n = ln.IndexOf('=');
                    if (n > 0)
                    {
                        string key = ln.Substring(0, n).Trim();
                        string val = ln.Substring(n + 1).Trim();
                        // The stored header height is clamped between 140 and the parent's client
                        // height minus 140. The lower bound is applied last and wins. With a 500
                        // px parent, a stored 450 becomes 360. With a 200 px parent the upper
                        // bound is 60, and the result is 140.
                        if (string.Equals(key, StringTable.aCq(), StringComparison.OrdinalIgnoreCase))
                        {
                            int h;
                            if (int.TryParse(val, out h) && headerPanel != null)
                            {
                                Control parent = headerPanel.Parent;
                                // With no parent, the upper bound equals the stored value itself,
                                // so only the 140 minimum applies.
                                int maxPx = parent == null ? h : parent.ClientSize.Height - 140;
                                if (h > maxPx) h = maxPx;
                                if (h < 140) h = 140;
                                headerPanel.Height = h;
                            }
                        }
                        else if (string.Equals(key, StringTable.aCR(), StringComparison.OrdinalIgnoreCase))
                            isCompact = string.Equals(val, StringTable.aCr());
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Nothing is written until LoadSettings has run, so closing before a load leaves the
        /// existing file untouched. Each save rewrites the whole file.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                if (!isSettingsLoaded) return;
                string file = GetSettingsPath();
                if (string.IsNullOrEmpty(file)) return;
                // No header panel, or a height of zero or less, means there is nothing worth
                // saving.
                int h = headerPanel == null ? 0 : headerPanel.Height;
                if (h <= 0) return;
                // The file gets two lines, the height first and then the compact flag. When
                // compact mode is set, the flag is written as aCr, the exact token LoadSettings
                // compares against, with case-sensitive ordinal matching.
                File.WriteAllLines(file, new string[]
                {
                    StringTable.aCS() + h.ToString(),
                    StringTable.aCs() + (isCompact ? StringTable.aCr() : StringTable.SI())
                });
            }
            catch { }
        }

        /// <summary>
        /// Creates the flat, transparent mode button once and adds it to the content panel with a
        /// click handler that toggles mode. Its text, font and bounds are set later by
        /// RefreshLayout. It is not a tab stop, so it never takes keyboard focus by tabbing.
        /// </summary>
        private void EnsureToggleButton()
        {
            try
            {
                if (startButton != null || contentPanel == null) return;
                startButton = new Button();
                startButton.Name = StringTable.aCT();
                startButton.FlatStyle = FlatStyle.Flat;
                startButton.FlatAppearance.BorderSize = 0;
                startButton.FlatAppearance.MouseOverBackColor = FormTheme.SelectionColor;
                startButton.BackColor = Color.Transparent;
                startButton.ForeColor = FormTheme.DarkAccentColor;
                startButton.Cursor = Cursors.Hand;
                startButton.TabStop = false;
                startButton.UseVisualStyleBackColor = false;
                startButton.Padding = Padding.Empty;
                startButton.Click += new EventHandler(this.OnToggleClick);
                contentPanel.Controls.Add(startButton);
                startButton.BringToFront();
            }
            catch { }
        }

        /// <summary>
        /// Persists the header height and mode when the form closes.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            SaveSettings();
        }

        /// <summary>
        /// The order is flip, relayout, then save, so the saved flag matches what is on screen.
        /// </summary>
        private void OnToggleClick(object sender, EventArgs e)
        {
            isCompact = !isCompact;
            RefreshLayout();
            SaveSettings();
        }

        /// <summary>
        /// Adds the horizontal splitter once, and only when gridTasks and headerPanel share the
        /// same parent.
        /// </summary>
        private void AddSplitter()
        {
            try
            {
                if (splitter != null) return;
                if (gridTasks == null || headerPanel == null) return;
                Control parent = headerPanel.Parent;
                if (parent == null || gridTasks.Parent != parent) return;

                splitter = new Splitter();
                splitter.Name = StringTable.aCt();
                splitter.Dock = DockStyle.Bottom;
                splitter.Cursor = Cursors.HSplit;
                int _spPx = 8;
                // The bar is 8 pixels scaled by DPI, with a minimum of 6.
                try { using (Graphics g = this.CreateGraphics()) { _spPx = (int)Math.Round(8f * (g.DpiY / 96f)); } } catch { }
                if (_spPx < 6) _spPx = 6;          // always a grabbable bar
                splitter.Height = _spPx;
                splitter.Paint += new PaintEventHandler(this.PaintSplitter);
                // MinSize is the smallest size of the control the splitter resizes, and MinExtra
                // is the smallest size left to the rest. Both are unscaled 120 pixels.
                splitter.MinSize = 120;
                splitter.MinExtra = 120;

                parent.Controls.Add(splitter);
                // WinForms docks children from the highest child index to the lowest, so
                // headerPanel is laid out first, then the splitter, then gridTasks. A Splitter
                // resizes the control docked just before it on its edge, which with this order is
                // headerPanel when that panel is docked to the bottom.
                parent.Controls.SetChildIndex(gridTasks, 0);
                parent.Controls.SetChildIndex(splitter, 1);
                parent.Controls.SetChildIndex(headerPanel, 2);
                parent.PerformLayout();
            }
            catch { }
        }

        /// <summary>
        /// Paints the splitter bar: a themed fill, border lines along the top and bottom edges, and
        /// four dots around the middle as a grip.
        /// </summary>
        private void PaintSplitter(object sender, PaintEventArgs e)
        {
            try
            {
                Splitter sp = sender as Splitter;
                if (sp == null) return;
                Graphics g = e.Graphics;
                g.Clear(FormTheme.AltBackground);
                using (Pen border = new Pen(FormTheme.BorderColor))
                {
                    g.DrawLine(border, 0, 0, sp.Width, 0);
                    g.DrawLine(border, 0, sp.Height - 1, sp.Width, sp.Height - 1);
                }
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                // The dot diameter is a quarter of the bar height, at least 2, and dots are spaced
                // three diameters apart. For an 8 px bar, d = 2, gap = 6 and sy = 3, so the dots'
                // left edges fall at mid - 9, mid - 3, mid + 3 and mid + 9.
                float d = sp.Height / 4f;
                if (d < 2f) d = 2f;
                float gap = d * 3f;
                float sy = (sp.Height - d) / 2f;
                float mid = sp.Width / 2f;
                using (SolidBrush dot = new SolidBrush(FormTheme.MutedTextColor))
                    for (int i = -2; i <= 1; i++)
                        g.FillEllipse(dot, mid + i * gap + gap / 2f, sy, d, d);
            }
            catch { }
        }

        /// <summary>
        /// Sets tooltip text on the known toolstrip items, then attaches hover handlers that show
        /// hintToolTip under the strip. Only items that already have tooltip text get handlers, so
        /// printLabel must exist before this runs to be included.
        /// </summary>
        private void SetupToolStripTooltips()
        {
            try
            {
                if (toolStrip == null) return;
                hintToolTip = new ToolTip();
                hintToolTip.ShowAlways = true;
                hintToolTip.UseAnimation = false;
                hintToolTip.UseFading = false;
                hintToolTip.InitialDelay = 400;
                hintToolTip.ReshowDelay = 100;
                hintToolTip.AutoPopDelay = 20000;
                toolStrip.ShowItemToolTips = true;

                SetItemToolTip(exportLabel, StringTable.aCU());
                SetItemToolTip(calendarLabel, StringTable.aCu());
                SetItemToolTip(aboutLabel, StringTable.aCV());
                SetItemToolTip(clearLabel, StringTable.aCv());
                SetItemToolTip(closeLabel, StringTable.aCW());
                SetItemToolTip(printLabel, StringTable.aCw());
                SetItemToolTip(refreshLabel, StringTable.aCX());

                for (int i = 0; i < toolStrip.Items.Count; i++)
                {
                    ToolStripItem it = toolStrip.Items[i];
                    if (it != null && !string.IsNullOrEmpty(it.ToolTipText))
                    {
                        it.MouseEnter += new EventHandler(this.ShowItemTooltip);
                        it.MouseLeave += new EventHandler(this.HideItemTooltip);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// AutoToolTip is turned off so the item shows this ToolTipText rather than its own text. A
        /// null item is skipped.
        /// </summary>
        private static void SetItemToolTip(ToolStripItem it, string text)
        {
            try
            {
                if (it == null) return;
                it.AutoToolTip = false;
                it.ToolTipText = text;
            }
            catch { }
        }

        /// <summary>
        /// Shows the item's tooltip just below the strip, left-aligned with the item, for 15 s.
        /// Disabled items and items without text show nothing.
        /// </summary>
        private void ShowItemTooltip(object sender, EventArgs e)
        {
            try
            {
                ToolStripItem it = sender as ToolStripItem;
                if (it == null || hintToolTip == null || toolStrip == null) return;
                if (!it.Enabled || string.IsNullOrEmpty(it.ToolTipText)) return;
                int x = it.Bounds.Left;                 // just below the strip, aligned with the item
                int y = toolStrip.Height + 2;
                hintToolTip.Show(it.ToolTipText, toolStrip, x, y, 15000);
            }
            catch { }
        }

        private void HideItemTooltip(object sender, EventArgs e)
        {
            try { if (hintToolTip != null && toolStrip != null) hintToolTip.Hide(toolStrip); } catch { }
        }

        /// <summary>
        /// Adds the print item once, copying the look of refreshLabel when that item exists. The
        /// item is inserted just before refreshLabel, or appended when refreshLabel is not on the
        /// strip. The HandleCreated hook logs the strip state one time.
        /// </summary>
        private void AddPrintLabel()
        {
            try
            {
                if (toolStrip == null || printLabel != null) return;
                printLabel = new ToolStripLabel();
                printLabel.Name = StringTable.aCx();
                printLabel.Text = StringTable.LoadText590();
                printLabel.ToolTipText = StringTable.aCY();
                ToolStripItem template = refreshLabel;
                if (template != null)
                {
                    printLabel.Font = template.Font;
                    printLabel.ForeColor = template.ForeColor;
                    printLabel.Margin = template.Margin;
                    printLabel.Padding = template.Padding;
                    printLabel.ImageAlign = template.ImageAlign;
                    printLabel.TextDirection = template.TextDirection;
                    printLabel.RightToLeft = template.RightToLeft;
                    printLabel.AutoSize = true;
                    printLabel.TextAlign = template.TextAlign;
                    printLabel.TextImageRelation = template.TextImageRelation;
                    printLabel.ImageScaling = template.ImageScaling;
                }
                // The drawn icon matches the refresh icon's width when that width is over 8
                // pixels, and is 30 pixels otherwise.
                int iconSize = 30;
                try { if (template != null && template.Image != null && template.Image.Width > 8) iconSize = template.Image.Width; } catch { }
                printLabel.Image = CreatePrintIcon(iconSize);
                printLabel.Click += new EventHandler(this.OnPrintClick);
                printLabel.MouseEnter += new EventHandler(this.ApplyItemBackground);
                printLabel.MouseLeave += new EventHandler(ClearItemBackground);
                int index = toolStrip.Items.IndexOf(refreshLabel);
                if (index < 0) toolStrip.Items.Add(printLabel);
                else toolStrip.Items.Insert(index, printLabel);
                toolStrip.HandleCreated += new EventHandler(this.OnHandleCreated);
            }
            catch { }
        }

        /// <summary>
        /// Draws a white page-with-folded-corner icon containing three rising bars on a transparent
        /// square. Coordinates are on a 40-unit grid scaled to size; at size 30, unit = 0.75 and
        /// the outline stroke is 2.4. It returns null if drawing fails.
        /// </summary>
        private static Image CreatePrintIcon(int size)
        {
            try
            {
                Bitmap icon = new Bitmap(size, size);
                using (Graphics g = Graphics.FromImage(icon))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.Clear(Color.Transparent);
                    float unit = size / 40f;
                    float stroke = size / 12.5f;
                    using (Pen outline = new Pen(Color.White, stroke))
                    {
                        outline.StartCap = LineCap.Round;
                        outline.EndCap = LineCap.Round;
                        outline.LineJoin = LineJoin.Round;
                        using (GraphicsPath page = new GraphicsPath())
                        {
                            page.AddLines(new PointF[]
                            {
                                new PointF(8f * unit, 4f * unit),
                                new PointF(24f * unit, 4f * unit),
                                new PointF(32f * unit, 12f * unit),
                                new PointF(32f * unit, 36f * unit),
                                new PointF(8f * unit, 36f * unit)
                            });
                            // Closing the figure draws the left edge from the bottom-left corner
                            // back to the top-left.
                            page.CloseFigure();
                            g.DrawPath(outline, page);
                        }
                        // The fold: down from the notch at the top edge, then across to the right
                        // edge.
                        g.DrawLines(outline, new PointF[]
                        {
                            new PointF(24f * unit, 4f * unit),
                            new PointF(24f * unit, 12f * unit),
                            new PointF(32f * unit, 12f * unit)
                        });
                    }
                    using (Pen bars = new Pen(Color.White, size / 15f))
                    {
                        bars.StartCap = LineCap.Round;
                        bars.EndCap = LineCap.Round;
                        // All three bars share the baseline at 30 units and rise 4, 8.5 and 13
                        // units.
                        g.DrawLine(bars, 13.5f * unit, 30f * unit, 13.5f * unit, 26f * unit);
                        g.DrawLine(bars, 20f * unit, 30f * unit, 20f * unit, 21.5f * unit);
                        g.DrawLine(bars, 26.5f * unit, 30f * unit, 26.5f * unit, 17f * unit);
                    }
                }
                return icon;
            }
            catch { return null; }
        }

        /// <summary>
        /// Gives toolstrip icons a similar visible height by measuring the drawn content of each
        /// icon and rescaling any that stray from the median. It needs at least three measurable
        /// icons. The median is heights[Count/2], the upper middle for even counts. Example: sorted
        /// heights 18, 20, 20, 26 give a median of 20. The 18 stays because it is within 2 pixels,
        /// and only the 26 is rescaled.
        /// </summary>
        private void NormalizeIconSizes()
        {
            try
            {
                if (toolStrip == null) return;
                List<int> heights = new List<int>();
                foreach (ToolStripItem item in toolStrip.Items)
                    if (HasVisibleIcon(item))
                    {
                        Rectangle bounds = GetContentBounds(item.Image);
                        if (bounds.Height > 0) heights.Add(bounds.Height);
                    }
                if (heights.Count < 3) return;
                heights.Sort();
                int median = heights[heights.Count / 2];
                // A median under 8 pixels is not trusted as a target, and nothing changes.
                if (median < 8) return;
                foreach (ToolStripItem item in toolStrip.Items)
                {
                    try
                    {
                        if (!HasVisibleIcon(item)) continue;
                        Rectangle bounds = GetContentBounds(item.Image);
                        if (bounds.Height <= 0) continue;
                        if (Math.Abs(bounds.Height - median) <= 2) continue;
                        item.Image = ScaleIcon(item.Image, bounds, median);
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Counts only items that have an image, non-empty text and an image of at most 64 pixels
        /// in both directions.
        /// </summary>
        private static bool HasVisibleIcon(ToolStripItem item)
        {
            try
            {
                if (item == null || item.Image == null) return false;
                if (string.IsNullOrEmpty(item.Text)) return false;
                return item.Image.Width <= 64 && item.Image.Height <= 64;
            }
            catch { return false; }
        }

        /// <summary>
        /// Redraws the image into a 32-bit ARGB copy so every format reads the same way through
        /// GetPixel. It returns the bounding box of pixels with alpha over 24 and an RGB sum over
        /// 90, so near-transparent and very dark pixels do not count. If matching pixels span rows
        /// 5 to 24, the height is 20.
        /// </summary>
        private static Rectangle GetContentBounds(Image image)
        {
            try
            {
                Bitmap copy = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(copy))
                {
                    g.Clear(Color.Transparent);
                    g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
                }
                using (copy)
                {
                    int left = copy.Width;
                    int top = copy.Height;
                    int right = -1;
                    int bottom = -1;
                    for (int row = 0; row < copy.Height; row++)
                    {
                        for (int col = 0; col < copy.Width; col++)
                        {
                            Color pixel = copy.GetPixel(col, row);
                            if (pixel.A > 24 && pixel.R + pixel.G + pixel.B > 90)
                            {
                                if (col < left) left = col;
                                if (col > right) right = col;
                                if (row < top) top = row;
                                if (row > bottom) bottom = row;
                            }
                        }
                    }
                    // No matching pixel returns Rectangle.Empty, and its zero height makes callers
                    // skip the image.
                    if (right < left || bottom < top) return Rectangle.Empty;
                    return new Rectangle(left, top, right - left + 1, bottom - top + 1);
                }
            }
            catch { return Rectangle.Empty; }
        }

        /// <summary>
        /// Returns a new bitmap with the same canvas size, where the content rectangle is scaled to
        /// targetHeight and centered. If the scaled width exceeds the canvas, both sides shrink to
        /// fit the width. Example: 30x10 content on a 32 px canvas with target 20 scales to 60x20,
        /// then shrinks to 32x10.67. Exceptions are not caught here and reach the caller's per-item
        /// catch.
        /// </summary>
        private static Image ScaleIcon(Image image, Rectangle content, int targetHeight)
        {
            Bitmap scaled = new Bitmap(image.Width, image.Height);
            using (Graphics g = Graphics.FromImage(scaled))
            {
                g.Clear(Color.Transparent);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                float factor = (float)targetHeight / (float)content.Height;
                float width = content.Width * factor;
                float height = content.Height * factor;
                if (width > image.Width)
                {
                    height *= image.Width / width;
                    width = image.Width;
                }
                RectangleF dest = new RectangleF((image.Width - width) / 2f, (image.Height - height) / 2f, width, height);
                g.DrawImage(image, dest, content, GraphicsUnit.Pixel);
            }
            return scaled;
        }

        /// <summary>
        /// Unsubscribes itself so the log runs only once. BeginInvoke posts the logging so it runs
        /// after the current message finishes rather than inside handle creation.
        /// </summary>
        private void OnHandleCreated(object sender, EventArgs e)
        {
            try
            {
                toolStrip.HandleCreated -= new EventHandler(this.OnHandleCreated);
                this.BeginInvoke(new MethodInvoker(this.LogToolStripState));
            }
            catch { }
        }

        /// <summary>
        /// Writes the strip's size, image scaling size and AutoSize, then one padded line per item
        /// with its bounds, spacing, image size, alignment, font and display style. A failure on
        /// one item skips only that item's line.
        /// </summary>
        private void LogToolStripState()
        {
            try
            {
                FileLogger.WriteLine(StringTable.aCy() + toolStrip.Size.ToString() + StringTable.aCZ() + toolStrip.ImageScalingSize.ToString() + StringTable.aCz() + toolStrip.AutoSize.ToString());
                foreach (ToolStripItem item in toolStrip.Items)
                {
                    try
                    {
                        string imageSize = StringTable.acA();
                        // Items without an image keep the placeholder text from acA.
                        if (item.Image != null) imageSize = item.Image.Width + StringTable.Qr() + item.Image.Height;
                        FileLogger.WriteLine(StringTable.aca() + (item.Name ?? StringTable.P()).PadRight(20)
                            + StringTable.acB() + (StringTable.Bz() + item.Text + StringTable.Bz()).PadRight(14)
                            + StringTable.acb() + item.Bounds.ToString()
                            + StringTable.acC() + item.AutoSize.ToString().PadRight(5)
                            + StringTable.acc() + item.Padding.ToString()
                            + StringTable.acD() + item.Margin.ToString()
                            + StringTable.acd() + imageSize.PadRight(7)
                            + StringTable.acE() + item.ImageScaling.ToString()
                            + StringTable.ace() + item.TextAlign.ToString()
                            + StringTable.acF() + item.ImageAlign.ToString()
                            + StringTable.acf() + item.TextImageRelation.ToString()
                            + StringTable.acG() + item.Font.Name
                            + StringTable.aP() + item.Font.SizeInPoints.ToString(StringTable.acg())
                            + StringTable.aP() + item.Font.Style.ToString()
                            + StringTable.acH() + item.DisplayStyle.ToString());
                    }
                    catch { }
                }
            }
            catch { }
        }

        private void OnPrintClick(object sender, EventArgs e)
        {
            ShowFolderStatus(this);
        }

        /// <summary>
        /// Opens the replay browser, or tells the user that there is nothing to show yet.
        /// </summary>
        internal static void ShowFolderStatus(IWin32Window owner)
        {
            try
            {
                // The flag is true when there is nothing to browse: no folder name, no folder, or
                // no subfolders. It also stays true if the check throws, so an error shows the
                // message rather than the browser.
                string logs = StoragePaths.GetDataFolder();
                bool anyLog = true;
                try { anyLog = !(!string.IsNullOrEmpty(logs) && Directory.Exists(logs)) || Directory.GetDirectories(logs).Length == 0; } catch { }
                if (anyLog)
                {
                    MessageBox.Show(owner, StringTable.ach(), StringTable.LoadText590(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The browser is shown modally and disposed when it closes.
                using (ReplayBrowserForm frm = new ReplayBrowserForm()) frm.ShowDialog(owner);
            }
            catch { }
        }

        /// <summary>
        /// Adds a folder node keyed by ParentFolder with value as its text, picks its icon from the
        /// first matching substring of the lowercased, trimmed value, and records the folder with
        /// its parent's full path. The test order decides ties, and no match keeps the default
        /// ImageIndex. An empty value adds nothing. A null value throws before anything is added. A
        /// null folderInfo leaves the node added but unrecorded.
        /// </summary>
        public void AddNode(string ParentFolder, TreeNodeCollection nodes, string value, FolderInfo folderInfo)
        {
            try
            {
                if (value.Length > 0)
                {
                    nodes.Add(ParentFolder, value);

                    if (value.ToLower().Trim().Contains(StringTable.CachedString928()))
                        nodes[nodes.Count - 1].ImageIndex = 3;
                    else if (value.ToLower().Trim().Contains(StringTable.CachedString923()))
                        nodes[nodes.Count - 1].ImageIndex = 4;
                    else if (value.ToLower().Trim().Contains(StringTable.CachedString926()))
                        nodes[nodes.Count - 1].ImageIndex = 5;
                    else if (value.ToLower().Trim().Contains(StringTable.CachedString924()))
                        nodes[nodes.Count - 1].ImageIndex = 8;
                    else if (value.ToLower().Trim().Contains(StringTable.CP()))
                        nodes[nodes.Count - 1].ImageIndex = 2;
                    else if (value.ToLower().Trim().Contains(StringTable.CachedString925()))
                        nodes[nodes.Count - 1].ImageIndex = 14;
                    else if (value.ToLower().Trim().Contains(StringTable.CachedString927()))
                        nodes[nodes.Count - 1].ImageIndex = 17;
                    else if (value.ToLower().Trim().Contains(StringTable.CachedString930()))
                        nodes[nodes.Count - 1].ImageIndex = 18;
                    else if (value.ToLower().Trim().Contains(StringTable.No()))
                        nodes[nodes.Count - 1].ImageIndex = 9;
                    else if (value.ToLower().Trim().Contains(StringTable.CachedString932()))
                        nodes[nodes.Count - 1].ImageIndex = 13;
                    else if (value.ToLower().Trim().Contains(StringTable.acI()))
                        nodes[nodes.Count - 1].ImageIndex = 6;

                    FolderInfoClass chlidlst = new FolderInfoClass { FolderName = value, Parent = folderInfo.RetrieveFullPath() };
                    folderInfos.Add(chlidlst);
                }
            }
            catch { }
        }

        /// <summary>
        /// Called from worker threads. When gridTasks needs marshaling, Invoke re-runs this method
        /// on the UI thread with the same arguments and blocks the caller until it finishes. ct
        /// selects the status text: 0 and 1 fixed texts, -1 the current grid row count, -2 empty,
        /// any other value that number with a suffix. A non-null item then appends one row.
        /// </summary>
        private void ShowCalendarItem(CalendarClass clndr, int ct)
        {
            try
            {
                if (!gridTasks.InvokeRequired)
                {
                    if (ct == 0)
                        searchBox.Text = StringTable.tp();
                    else if (ct == 1)
                        searchBox.Text = StringTable.aci();
                    else if (ct == -1)
                        searchBox.Text = gridTasks.Rows.Count <= 0 ? string.Empty : gridTasks.Rows.Count.ToString() + StringTable.acJ();
                    else if (ct == -2)
                        searchBox.Text = string.Empty;
                    else
                        searchBox.Text = ct.ToString() + StringTable.acJ();
                    if (clndr != null)
                    {
                        gridTasks.Rows.Add();
                        // The row just added is taken to be the last one, at index Count - 1.
                        int ind = gridTasks.Rows.Count;
                        gridTasks.Rows[ind - 1].Cells[StringTable.acj()].Value = clndr.Serial;
                        gridTasks.Rows[ind - 1].Cells[StringTable.acK()].Value = clndr.StartingDate;
                        gridTasks.Rows[ind - 1].Cells[StringTable.Cg()].Value = clndr.Subject;
                    }
                }
                else
                {
                    CalendarItemHandler msgctDelmsgct = this.ShowCalendarItem;
                    object[] Countpar = { clndr, ct };
                    this.Invoke(msgctDelmsgct, Countpar);
                }
            }
            catch { }
        }

        /// <summary>
        /// Uses the same marshaling and ct rules as ShowCalendarItem, but fills the twelve contact
        /// columns of the appended row.
        /// </summary>
        private void ShowContactItem(ContactsClass cntct, int ct)
        {
            try
            {
                if (!gridTasks.InvokeRequired)
                {
                    if (ct == 0)
                        searchBox.Text = StringTable.tp();
                    else if (ct == 1)
                        searchBox.Text = StringTable.aci();
                    else if (ct == -1)
                        searchBox.Text = gridTasks.Rows.Count <= 0 ? string.Empty : gridTasks.Rows.Count.ToString() + StringTable.acJ();
                    else if (ct == -2)
                        searchBox.Text = string.Empty;
                    else
                        searchBox.Text = ct.ToString() + StringTable.acJ();
                    if (cntct != null)
                    {
                        gridTasks.Rows.Add();
                        int ind = gridTasks.Rows.Count;
                        gridTasks.Rows[ind - 1].Cells[StringTable.acj()].Value = cntct.SNo;
                        gridTasks.Rows[ind - 1].Cells[StringTable.oX()].Value = cntct.FullName;
                        gridTasks.Rows[ind - 1].Cells[StringTable.ack()].Value = cntct.Company;
                        gridTasks.Rows[ind - 1].Cells[StringTable.acL()].Value = cntct.Email;
                        gridTasks.Rows[ind - 1].Cells[StringTable.CB()].Value = cntct.JobTitle;
                        gridTasks.Rows[ind - 1].Cells[StringTable.acl()].Value = cntct.WebPageAddress;
                        gridTasks.Rows[ind - 1].Cells[StringTable.Pa()].Value = cntct.BusinessAddress;
                        gridTasks.Rows[ind - 1].Cells[StringTable.acM()].Value = cntct.BusinessPhoneNo;
                        gridTasks.Rows[ind - 1].Cells[StringTable.acm()].Value = cntct.HomePhoneNo;
                        gridTasks.Rows[ind - 1].Cells[StringTable.acN()].Value = cntct.BusinessFaxNo;
                        gridTasks.Rows[ind - 1].Cells[StringTable.acn()].Value = cntct.MobilePhoneNo;
                        gridTasks.Rows[ind - 1].Cells[StringTable.acO()].Value = cntct.HomeAddress;
                    }
                }
                else
                {
                    ContactItemHandler msgctDelmsgct = this.ShowContactItem;
                    object[] Countpar = { cntct, ct };
                    this.Invoke(msgctDelmsgct, Countpar);
                }
            }
            catch { }
        }

        /// <summary>
        /// Updates countTextBox, marshaled to the UI thread like the item methods. Only 0 and 1
        /// have fixed texts, so -1 or -2 show as a number with the suffix.
        /// </summary>
        private void ShowCount(int ct)
        {
            try
            {
                if (!gridTasks.InvokeRequired)
                {
                    if (ct == 0)
                        countTextBox.Text = StringTable.tp();
                    else if (ct == 1)
                        countTextBox.Text = StringTable.aco();
                    else
                        countTextBox.Text = ct.ToString() + StringTable.acP();
                }
                else
                {
                    CountChangedHandler msgctDelmsgct = this.ShowCount;
                    object[] Countpar = { ct };
                    this.Invoke(msgctDelmsgct, Countpar);
                }
            }
            catch { }
        }

        /// <summary>
        /// Uses the same marshaling and ct rules as ShowCalendarItem. lastAttachment keeps the Att
        /// value of the most recent message, and the attachment cell is marked only when Att equals
        /// the aCr token.
        /// </summary>
        private void ShowInboxItem(InBoxClass imsg, int ct)
        {
            try
            {
                if (!gridTasks.InvokeRequired)
                {
                    if (ct == 0)
                        searchBox.Text = StringTable.tp();
                    else if (ct == 1)
                        searchBox.Text = StringTable.aci();
                    else if (ct == -1)
                        searchBox.Text = gridTasks.Rows.Count <= 0 ? string.Empty : gridTasks.Rows.Count.ToString() + StringTable.acJ();
                    else if (ct == -2)
                        searchBox.Text = string.Empty;
                    else
                        searchBox.Text = ct.ToString() + StringTable.acJ();

                    if (imsg != null)
                    {
                        lastAttachment = imsg.Att;
                        // Rows.Add returns the new row's index, and the +1 keeps the ind - 1
                        // indexing used in the other item methods.
                        int ind = gridTasks.Rows.Add() + 1;
                        if (imsg.Att == StringTable.aCr()) gridTasks.Rows[ind - 1].Cells[StringTable.acp()].Value = StringTable.MM();

                        gridTasks.Rows[ind - 1].Cells[StringTable.acj()].Value = imsg.Serial;
                        // The sender and date columns are optional. The sender cell gets the full
                        // sender as a tooltip only when it differs from the displayed value.
                        if (gridTasks.Columns.Contains(StringTable.Cq()))
                        {
                            DataGridViewCell fromCell = gridTasks.Rows[ind - 1].Cells[StringTable.Cq()];
                            fromCell.Value = imsg.From;
                            string fromFull = imsg.FromFull == null ? string.Empty : imsg.FromFull;
                            fromCell.ToolTipText = string.Equals(fromFull, imsg.From) ? string.Empty : fromFull;
                        }
                        if (gridTasks.Columns.Contains(StringTable.acK()))
                            gridTasks.Rows[ind - 1].Cells[StringTable.acK()].Value = imsg.Date;
                        gridTasks.Rows[ind - 1].Cells[StringTable.Cg()].Value = imsg.Subject;
                    }
                }
                else
                {
                    InBoxItemHandler msgctDelmsgct = this.ShowInboxItem;
                    object[] Countpar = { imsg, ct };
                    this.Invoke(msgctDelmsgct, Countpar);
                }
            }
            catch { }
        }
    }
}
