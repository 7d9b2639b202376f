/*
 * A row docked above a TreeView filters the tree as the user types: matching nodes are highlighted
 * in bold with the selection colour, their parents are expanded, and a count is shown. Enter or F3
 * steps through the matches, Shift reverses, and Escape clears the search. Four flat buttons
 * expand, collapse, check or clear the tree, and ExpandRequested lets the owner replace ExpandAll.
 * LayoutControls sizes the buttons from their text, wraps them and the count into rows and sets
 * the panel height; resize, button font changes and count size changes all run it again.
 */
using App.Strings;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace App.Icons
{
    /// <summary>
    /// Lightweight search/filter row that sits above a TreeView. Typing highlights
    /// the matching nodes; Enter/F3 jumps between matches. It also carries the
    /// expand / collapse and check-all / check-none commands for the tree.
    /// </summary>
    sealed class TreeSearchPanel : System.Windows.Forms.Panel
    {
        /// <summary>
        /// Edit control message that sets the grey placeholder text shown in an empty box.
        /// </summary>
        private const int EM_SETCUEBANNER = 0x1501;
        /// <summary>
        /// Nodes matching the current text, in depth-first tree order; rebuilt on every text change
        /// and indexed by matchIndex.
        /// </summary>
        private readonly System.Collections.Generic.List<System.Windows.Forms.TreeNode> matches
            = new System.Collections.Generic.List<System.Windows.Forms.TreeNode>();
        private readonly System.Windows.Forms.TreeView tree;
        private readonly System.Windows.Forms.TextBox searchBox;
        private readonly System.Windows.Forms.Label matchLabel;
        /// <summary>
        /// Created on the first non-empty search from the tree's font, shared by all highlighted
        /// nodes, and disposed in Dispose.
        /// </summary>
        private System.Drawing.Font boldFont;
        private System.Windows.Forms.Button[] buttons;
        /// <summary>
        /// Re-entry guard: setting widths, locations and Height inside LayoutControls raises resize
        /// and size events that call it again.
        /// </summary>
        private bool layingOut;
        /// <summary>
        /// -1 means no current match, so the next MoveToMatch goes to the first one.
        /// </summary>
        private int matchIndex = -1;

        /// <summary>
        /// When subscribed, the expand button raises this instead of calling tree.ExpandAll.
        /// </summary>
        public event System.EventHandler ExpandRequested;

        public TreeSearchPanel(System.Windows.Forms.TreeView treeView)
        {
            tree = treeView;
            BackColor = FormTheme.BaseBackground;
            Padding = new System.Windows.Forms.Padding(0);

            searchBox = new System.Windows.Forms.TextBox();
            searchBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            searchBox.Font = new System.Drawing.Font(StringTable.UiFontName(), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            searchBox.Location = new System.Drawing.Point(8, 10);
            searchBox.Width = 200;
            searchBox.Anchor = System.Windows.Forms.AnchorStyles.Top
                | System.Windows.Forms.AnchorStyles.Left
                | System.Windows.Forms.AnchorStyles.Right;
            searchBox.TextChanged += new System.EventHandler(this.OnSearchTextChanged);
            searchBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnSearchKeyDown);
            // The cue banner needs the edit window handle, so it is sent once the handle exists
            // and again if the handle is recreated.
            searchBox.HandleCreated += new System.EventHandler(this.OnSearchBoxHandleCreated);

            // Command buttons — all flat, borderless, same font/height so they form
            // one clean row. Expand and Collapse are adjacent so the pair reads as
            // one connected set.
            System.Windows.Forms.Button btnExpand   = CreateButton(StringTable.CachedString3390(), 6, 36);
            System.Windows.Forms.Button btnCollapse = CreateButton(StringTable.CachedString3391(), btnExpand.Right + 2, 36);
            System.Windows.Forms.Button btnAll      = CreateButton(StringTable.CachedString3392(), btnCollapse.Right + 10, 36);
            System.Windows.Forms.Button btnNone     = CreateButton(StringTable.CachedString3393(), btnAll.Right + 2, 36);
            btnExpand.Click   += new System.EventHandler(this.OnExpandClick);
            btnCollapse.Click += new System.EventHandler(this.OnCollapseClick);
            btnAll.Click      += new System.EventHandler(this.OnCheckAllClick);
            btnNone.Click     += new System.EventHandler(this.OnCheckNoneClick);

            // Match-count readout placed after the command buttons.
            matchLabel = new System.Windows.Forms.Label();
            matchLabel.AutoSize = true;
            matchLabel.Font = new System.Drawing.Font(StringTable.UiFontName(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            matchLabel.ForeColor = FormTheme.SecondaryTextColor;
            matchLabel.Location = new System.Drawing.Point(btnNone.Right + 10, 40);
            matchLabel.Text = string.Empty;
            // The count's width follows its text, so the row is laid out again when it changes;
            // a count that no longer fits after the buttons then moves to its own row.
            matchLabel.SizeChanged += new System.EventHandler(this.OnMatchLabelSizeChanged);

            Controls.Add(searchBox);
            Controls.Add(btnExpand);
            Controls.Add(btnCollapse);
            Controls.Add(btnAll);
            Controls.Add(btnNone);
            Controls.Add(matchLabel);
            // The order matters: LayoutControls and ButtonsWidth put a 10 px gap after index 1
            // (between the two pairs) and 2 px after the others.
            buttons = new System.Windows.Forms.Button[] { btnExpand, btnCollapse, btnAll, btnNone };
            for (int q = 0; q < buttons.Length; q++)
                buttons[q].FontChanged += new System.EventHandler(this.OnButtonFontChanged);
            Dock = System.Windows.Forms.DockStyle.Top;
            LayoutControls();
        }

        private void OnButtonFontChanged(object sender, System.EventArgs e)
        {
            LayoutControls();
        }

        private void OnMatchLabelSizeChanged(object sender, System.EventArgs e)
        {
            // Deferred: the label is still being sized when this runs, and would keep its old
            // place.
            try { if (IsHandleCreated) BeginInvoke(new System.Windows.Forms.MethodInvoker(LayoutControls)); }
            catch { }
        }

        /// <summary>
        /// Width of the buttons on one row: a 6 px margin, each width plus its gap (including 2
        /// after the last), then 6 more; widths 50, 60, 40 and 45 give 6+52+70+42+47+6 = 223. It
        /// ignores wrapping.
        /// </summary>
        public int ButtonsWidth
        {
            get
            {
                int w = 6;
                try
                {
                    for (int q = 0; q < buttons.Length; q++)
                        if (buttons[q] != null) w += buttons[q].Width + (q == 1 ? 10 : 2);
                }
                catch { }
                return w + 6;
            }
        }

        /// <summary>
        /// First pass sets each button's width from its text and finds a shared height: measured
        /// text height plus 6, at least 22. The second pass places the buttons left to right and
        /// starts a new row when the next one would pass W. The count goes after the last button or
        /// onto its own row, and the panel height follows the last row.
        /// </summary>
        public void LayoutControls() {
            if (layingOut || buttons == null) return;
            layingOut = true;
            try {
                int xw = 14;   // total horizontal padding across MeasureText
                int grid = 6;
                int th = 0;
                for (int q = 0; q < buttons.Length; q++) {
                    System.Windows.Forms.Button x = buttons[q];
                    if (x == null) continue;
                    System.Drawing.Size s = System.Windows.Forms.TextRenderer.MeasureText(x.Text, x.Font);
                    int h = s.Height + grid;
                    if (h < 22) h = 22;
                    if (h > th) th = h;
                    x.Width = s.Width + xw;
                }
                int W = this.ClientSize.Width - 6;
                if (W < 60) W = 60;
                int x2 = 6;
                int rowTop = 36;
                for (int q = 0; q < buttons.Length; q++) {
                    System.Windows.Forms.Button x1 = buttons[q];
                    if (x1 == null) continue;
                    // The x2 > 6 test places the first button of a row even when it is wider than
                    // W, so a wide button never produces empty rows; with W 150 and widths 60 and
                    // 70 both fit, x2 becomes 148, and a third button 50 wide wraps.
                    if (x2 > 6 && x2 + x1.Width > W) {
                        x2 = 6;
                        rowTop += th + 2;
                    }
                    x1.Location = new System.Drawing.Point(x2, rowTop);
                    x1.Height = th;
                    x2 = x1.Right + (q == 1 ? 10 : 2);
                }
                if (matchLabel != null)
                {
                    int labelLeft = x2 + 8;
                    int labelTop = rowTop;
                    if (labelLeft + matchLabel.Width > W) { labelLeft = 6; labelTop = rowTop + th + 2; }
                    // Centres the label vertically within the button row height.
                    matchLabel.Location = new System.Drawing.Point(labelLeft, labelTop + (th - matchLabel.Height) / 2);
                    // Moves rowTop to the label's row so the height below includes it.
                    if (labelTop > rowTop) rowTop = labelTop;
                }
                int s2 = rowTop + th + 6;
                // The 62 px floor keeps room for the search box and one button row.
                if (s2 < 62) s2 = 62;
                Height = s2;
            } catch { }
            finally { layingOut = false; }
        }

        /// <summary>
        /// Gives a provisional size of text width + 14 by 22; LayoutControls later sets the final
        /// width and height.
        /// </summary>
        private System.Windows.Forms.Button CreateButton(string text, int left, int top)
        {
            System.Windows.Forms.Button b = new System.Windows.Forms.Button();
            b.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            // Flat borderless button with the theme's selection colour on hover.
            b.FlatAppearance.BorderSize = 0;
            b.FlatAppearance.MouseOverBackColor = FormTheme.SelectionColor;
            b.Font = new System.Drawing.Font(StringTable.UiFontName(), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            b.ForeColor = FormTheme.DarkAccentColor;
            b.AutoSize = false;
            b.Size = new System.Drawing.Size(System.Windows.Forms.TextRenderer.MeasureText(text, b.Font).Width + 14, 22);
            b.Location = new System.Drawing.Point(left, top);
            b.Text = text;
            b.TabStop = false;
            // Explicitly force UseVisualStyleBackColor=false + BackColor so the
            // button takes the panel's background.
            b.UseVisualStyleBackColor = false;
            b.BackColor = FormTheme.BaseBackground;
            b.Cursor = System.Windows.Forms.Cursors.Hand;
            return b;
        }

        private void OnSearchBoxHandleCreated(object sender, System.EventArgs e)
        {
            // wParam zero hides the cue text while the box has focus.
            try { SendMessage(searchBox.Handle, EM_SETCUEBANNER, IntPtr.Zero, StringTable.CachedString3394()); }
            catch { }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            try
            {
                if (searchBox == null) return;
                // Keeps the search box across the width with its 8 px margins, but never narrower
                // than 80.
                searchBox.Width = System.Math.Max(80, this.ClientSize.Width - 16);
            }
            catch { }
            LayoutControls();
        }

        /// <summary>
        /// Clears every highlight in the tree first, so matches from the previous text do not stay.
        /// It then finds nodes whose text contains the trimmed input, ignoring case, highlights
        /// each one, expands its parent and scrolls it into view, and at the end scrolls to the
        /// first match.
        /// </summary>
        private void OnSearchTextChanged(object sender, System.EventArgs e)
        {
            try
            {
                ClearHighlights(tree.Nodes);
                matches.Clear();
                matchIndex = -1;
                string h = searchBox.Text.Trim();
                if (h.Length == 0) { matchLabel.Text = string.Empty; return; }
                if (boldFont == null) boldFont = new System.Drawing.Font(tree.Font, System.Drawing.FontStyle.Bold);
                CollectMatches(tree.Nodes, h);
                if (matches.Count == 0)
                {
                    matchLabel.ForeColor = FormTheme.SecondaryTextColor;
                    matchLabel.Text = StringTable.CachedString3395();
                    return;
                }
                for (int q = 0; q < matches.Count; q++)
                {
                    System.Windows.Forms.TreeNode x = matches[q];
                    x.BackColor = FormTheme.SelectionColor;
                    x.NodeFont = boldFont;
                    // EnsureVisible below also expands any higher ancestors the node needs.
                    if (x.Parent != null) x.Parent.Expand();
                    x.EnsureVisible();
                }
                matchLabel.ForeColor = FormTheme.SecondaryTextColor;
                matchLabel.Text = matches.Count.ToString() + (matches.Count == 1 ? StringTable.CachedString3397() : StringTable.CachedString3396());
                // With matchIndex at -1 this selects index 0 whatever the step.
                MoveToMatch(0);
            }
            catch { }
        }

        /// <summary>
        /// Pre-order recursion over the whole tree, so a parent is listed before its children; the
        /// depth of the recursion follows the depth of the tree.
        /// </summary>
        private void CollectMatches(System.Windows.Forms.TreeNodeCollection nodes, string text)
        {
            foreach (System.Windows.Forms.TreeNode z in nodes)
            {
                if (z.Text != null && z.Text.IndexOf(text, System.StringComparison.OrdinalIgnoreCase) >= 0) matches.Add(z);
                CollectMatches(z.Nodes, text);
            }
        }

        /// <summary>
        /// Color.Empty and a null NodeFont make each node use the tree's own colours and font
        /// again.
        /// </summary>
        private void ClearHighlights(System.Windows.Forms.TreeNodeCollection nodes)
        {
            foreach (System.Windows.Forms.TreeNode y in nodes)
            {
                y.BackColor = System.Drawing.Color.Empty;
                y.NodeFont = null;
                ClearHighlights(y.Nodes);
            }
        }

        private void MoveToMatch(int step)
        {
            if (matches.Count == 0) return;
            // Wraps both ways; adding Count before the second modulo keeps the index non-negative,
            // because C#'s % keeps the sign of the left operand: with 5 matches, index 0 and step
            // -1 give ((-1 % 5) + 5) % 5 = 4.
            if (matchIndex < 0) matchIndex = 0; else matchIndex = ((matchIndex + step) % matches.Count + matches.Count) % matches.Count;
            System.Windows.Forms.TreeNode node = matches[matchIndex];
            node.EnsureVisible();
            // Scrolls the match to the top of the view without selecting it.
            tree.TopNode = node;
        }

        private void OnSearchKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Return || e.KeyCode == System.Windows.Forms.Keys.F3)
                {
                    // Handled and SuppressKeyPress keep the key from reaching the text box.
                    MoveToMatch(e.Shift ? -1 : 1);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.Escape) { searchBox.Text = string.Empty; e.Handled = true; e.SuppressKeyPress = true; }
            }
            catch { }
        }

        private void OnExpandClick(object sender, System.EventArgs e)
        {
            try
            {
                // Repainting is suspended during the change, and EndUpdate sits in finally so the
                // tree repaints even if a handler throws.
                tree.BeginUpdate();
                if (ExpandRequested != null) ExpandRequested.Invoke(this, System.EventArgs.Empty); else tree.ExpandAll();
                // After expanding, scrolls back to the first top-level node.
                if (tree.Nodes.Count > 0) tree.Nodes[0].EnsureVisible();
            }
            catch { }
            finally { try { tree.EndUpdate(); } catch { } }
        }

        private void OnCollapseClick(object sender, System.EventArgs e)
        {
            try
            {
                tree.BeginUpdate();
                tree.CollapseAll();
                if (tree.Nodes.Count > 0) tree.Nodes[0].Expand();   // leave the root open
            }
            catch { }
            finally { try { tree.EndUpdate(); } catch { } }
        }

        private void OnCheckAllClick(object sender, System.EventArgs e)
        {
            SetAllChecked(true);
        }

        private void OnCheckNoneClick(object sender, System.EventArgs e)
        {
            SetAllChecked(false);
        }

        /// <summary>
        /// Assigns Checked only on the top-level nodes, with repainting suspended.
        /// </summary>
        private void SetAllChecked(bool isChecked)
        {
            try
            {
                tree.BeginUpdate();
                foreach (object x in tree.Nodes) ((System.Windows.Forms.TreeNode)x).Checked = isChecked;
            }
            catch { }
            finally { try { tree.EndUpdate(); } catch { } }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && boldFont != null) { try { boldFont.Dispose(); boldFont = null; } catch { } }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The string overload passes lParam as a pointer to a Unicode string, which is the form
        /// EM_SETCUEBANNER takes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern System.IntPtr SendMessage(System.IntPtr hWnd, int msg, System.IntPtr wParam, string lParam);
    }
}
