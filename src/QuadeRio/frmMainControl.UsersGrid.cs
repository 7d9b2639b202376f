using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
    public partial class frmMainControl : Form
    {
        private void RefreshControls()
        {
            // Each step is wrapped on its own so one failure does not stop the rest of the
            // refresh.
            try { UpdateStorageOptions(); } catch { }
            try
            {
                if (storageModeComboBox == null) return;

                bool visible = IsLegacyFormat();
                this.SyncMemoryLimitControl();
                // The extra text is appended only while no memory limit has been set.
                if (memoryLimitLabel != null) memoryLimitLabel.Text = StringTable.xT() + (memoryLimitSet ? string.Empty : StringTable.xt());
                if (storageModeComboBox != null) storageModeComboBox.Visible = visible;
                if (storageModeLabel != null) storageModeLabel.Visible = visible;
                if (memoryLimitLabel != null) memoryLimitLabel.Visible = visible;
                if (memoryLimitCaption != null) memoryLimitCaption.Visible = visible;
                if (memoryLimitInput != null) memoryLimitInput.Visible = visible;
                if (memoryLimitUnitLabel != null) memoryLimitUnitLabel.Visible = visible;

                if (baseFolderLink != null)
                {
                    bool showFolder = visible;
                    // The base folder link appears only for the first storage mode.
                    try { showFolder = visible && storageModeComboBox != null && storageModeComboBox.SelectedIndex == 0; }
                    catch { }
                    baseFolderLink.Visible = showFolder;
                    if (showFolder)
                    {
                        string folder = string.Empty;
                        try { folder = StoragePaths.GetBaseFolder(); } catch { }
                        string prefix = StringTable.xU();
                        string suffix = StringTable.xu();
                        // An empty base folder hides the link even when the mode would show it.
                        if (string.IsNullOrEmpty(folder))
                        {
                            baseFolderLink.Text = string.Empty;
                            baseFolderLink.Visible = false;
                        }
                        else
                        {
                            baseFolderLink.Text = prefix + folder + suffix;
                            // Only the folder path is clickable. For example, with a 12-character
                            // prefix and the folder "C:\Data", the link area starts at 12 and is 7
                            // long.
                            try { baseFolderLink.LinkArea = new LinkArea(prefix.Length, folder.Length); }
                            catch { }
                        }
                    }
                }

                if (storageHelpLink != null)
                {
                    storageHelpLink.Visible = visible;
                    string modeText = StringTable.xO();
                    try
                    {
                        if (storageModeComboBox != null && storageModeComboBox.SelectedIndex == 1) modeText = StringTable.xo();
                    }
                    catch { }
                    string linkText = StringTable.xV();
                    string helpText = StringTable.xv() + modeText + StringTable.xW() + linkText;
                    storageHelpLink.Text = helpText;
                    // The link text is appended last, so its area starts at the total length minus
                    // its own length. For example, 60 characters of help with a 12-character link
                    // starts the area at 48.
                    try { storageHelpLink.LinkArea = new LinkArea(helpText.Length - linkText.Length, linkText.Length); }
                    catch { }
                    try
                    {
                        int width = 420;
                        try
                        {
                            Control host = storageHelpLink.Parent;
                            if (host != null)
                            {
                                // Use the parent's width less this control's left edge and a
                                // 16-pixel margin. The result is kept only above 120, otherwise
                                // the 420 default stays. For example, a client width of 600 and a
                                // left of 20 give 564.
                                int available = host.ClientSize.Width - storageHelpLink.Left - 16;
                                if (available > 120) width = available;
                            }
                        }
                        catch { }
                        // Measure 4 pixels narrower than the control with word wrap so the height
                        // fits the wrapped text. Ten pixels are then added for padding.
                        Size measured = TextRenderer.MeasureText(helpText, storageHelpLink.Font, new Size(width - 4, 0),
                            TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
                        storageHelpLink.Size = new Size(width, measured.Height + 10);
                        try
                        {
                            Control container = storageHelpLink.Parent;
                            if (container != null)
                            {
                                // If the label's bottom passes 8 pixels above the parent's bottom
                                // edge, move it up by that amount. The new top is clamped at 0, so
                                // a very tall label can still overflow.
                                int overflow = storageHelpLink.Bottom - (container.ClientSize.Height - 8);
                                if (overflow > 0)
                                {
                                    int top = storageHelpLink.Top - overflow;
                                    if (top < 0) top = 0;
                                    storageHelpLink.Top = top;
                                }
                            }
                        }
                        catch { }
                    }
                    catch { }
                }

                try { LayoutControls(); } catch { }
            }
            catch { }
        }

        private void AddSelectAllCheckBox()
        {
            try
            {
                // Creates the checkbox once, and only when the password box exists and has a
                // parent to host it.
                if (selectAllCheckBox != null || PasswordTextBox == null) return;
                Control host = PasswordTextBox.Parent;
                if (host == null) return;

                selectAllCheckBox = new CheckBox();
                selectAllCheckBox.Name = StringTable.xw();
                selectAllCheckBox.AutoSize = true;
                selectAllCheckBox.Text = StringTable.xX();
                selectAllCheckBox.ForeColor = FormTheme.PrimaryTextColor;
                selectAllCheckBox.BackColor = Color.Transparent;
                selectAllCheckBox.Location = new Point(PasswordTextBox.Left, PasswordTextBox.Bottom + 10);
                selectAllCheckBox.Visible = ShouldShowSelectAll();
                selectAllCheckBox.CheckedChanged += new EventHandler(OnSelectAllChecked);
                // Keeps the checkbox's visibility in step with the password box it sits under.
                PasswordTextBox.VisibleChanged += new EventHandler(OnSourceVisibleChanged);

                host.Controls.Add(selectAllCheckBox);
                selectAllCheckBox.BringToFront();
            }
            catch { }
        }

        private void OnSourceVisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (selectAllCheckBox == null) return;
                // In multi-source mode the password box is hidden on purpose, so
                // ShouldShowSelectAll would return false here and hide the checkbox the user just
                // ticked.
                if (multiSourceMode) return;
                selectAllCheckBox.Visible = ShouldShowSelectAll();
            }
            catch { }
        }

        private bool IsSingleSourceChecked()
        {
            try
            {
                // Counts only when the checkbox is both visible and checked, so a hidden checked
                // box does not count.
                return AdminModeCheckBox != null && AdminModeCheckBox.Visible && AdminModeCheckBox.Checked;
            }
            catch { return false; }
        }

        private bool ShouldShowSelectAll()
        {
            try
            {
                if (PasswordTextBox == null || !PasswordTextBox.Visible) return false;
                if (IsSingleSourceChecked()) return false;
                // The checkbox is offered only when more than one source file is loaded.
                return srcMboxFiles != null && srcMboxFiles.Count > 1;
            }
            catch { return false; }
        }

        private bool ConfirmMultipleSources()
        {
            try
            {
                // Returns false only when the user cancels. Choosing No records the refusal and
                // continues with a single source.
                if (multiSourceMode) return true;
                if (IsSingleSourceChecked()) return true;
                if (!ShouldShowSelectAll()) return true;

                string question = srcMboxFiles.Count.ToString() + StringTable.xx()
                    + Environment.NewLine + Environment.NewLine + StringTable.xY()
                    + Environment.NewLine + Environment.NewLine + StringTable.xy();
                DialogResult answer = MessageBox.Show(this, question, strMessageBoxCaption,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel) return false;
                if (answer == DialogResult.Yes)
                {
                    selectAllCheckBox.Checked = true;
                    // Setting Checked raises CheckedChanged at once, so OnSelectAllChecked has
                    // already run here. multiSourceMode is true only if the import dialog was
                    // confirmed; otherwise the box was unticked again and false tells the caller
                    // to stop.
                    return multiSourceMode;
                }
                multiSourceDeclined = true;
                return true;
            }
            catch { return true; }
        }

        private void OnSelectAllChecked(object sender, EventArgs e)
        {
            try
            {
                if (!selectAllCheckBox.Checked)
                {
                    multiSourceMode = false;
                    selectedSourceNames.Clear();
                    selectedSourceValues.Clear();
                    emailLabel.Visible = true;
                    EmailTextBox.Visible = true;
                    passwordLabel.Visible = true;
                    PasswordTextBox.Visible = true;
                    return;
                }

                // Only plan codes 35 and 36 ask the dialog for key and limit values, which are
                // copied into the form below.
                bool withKeys = planCode == 35 || planCode == 36;
                ImportDialog dialog = new ImportDialog(withKeys);
                dialog.Caption = strMessageBoxCaption;
                dialog.ShowDialog(this);
                // Only a dialog result of 2 is accepted. Unticking here re-enters this handler
                // through the unchecked branch, which clears both lists and shows the
                // single-source fields again.
                if (dialog.Result != 2)
                {
                    selectAllCheckBox.Checked = false;
                    return;
                }

                selectedSourceNames.Clear();
                selectedSourceValues.Clear();
                selectedSourceNames.AddRange(dialog.SelectedNames);
                selectedSourceValues.AddRange(dialog.SelectedValues);
                // The flag must be set before the fields below are hidden. Hiding PasswordTextBox
                // raises VisibleChanged, and OnSourceVisibleChanged only leaves the checkbox alone
                // while multiSourceMode is already true.
                multiSourceMode = true;
                if (withKeys)
                {
                    hostTextBox.Text = dialog.KeyText;
                    portTextBox.Text = dialog.LimitText;
                }
                emailLabel.Visible = false;
                EmailTextBox.Visible = false;
                passwordLabel.Visible = false;
                PasswordTextBox.Visible = false;

                // The selected names become the target addresses offered in the grid's row menu.
                targetAddresses.Clear();
                targetAddresses.AddRange(selectedSourceNames);
                LoadUsersGrid();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void AddUserButtons()
        {
            try
            {
                if (openLinkButton != null || resetButton == null) return;
                Control host = resetButton.Parent;
                if (host == null) return;

                Control reference = resetButton;
                int top = reference.Top;

                openLinkButton = new Button();
                openLinkButton.Name = StringTable.xZ();
                openLinkButton.Text = StringTable.rX();
                openLinkButton.Font = reference.Font;
                openLinkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                // Widths use integer division. For example, a 150-pixel reference button gives 60
                // and 112 pixels.
                openLinkButton.Size = new Size(reference.Width * 2 / 5, reference.Height);
                openLinkButton.Location = new Point(10, top);
                openLinkButton.Click += new EventHandler(OpenLink);

                detailsButton = new Button();
                detailsButton.Name = StringTable.xz();
                detailsButton.Text = StringTable.LoadText590();
                detailsButton.Font = reference.Font;
                detailsButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                detailsButton.Size = new Size(reference.Width * 3 / 4, reference.Height);
                detailsButton.Location = new Point(openLinkButton.Right + 12, top);
                detailsButton.Click += new EventHandler(OnDetailsButtonClick);

                host.Controls.Add(openLinkButton);
                host.Controls.Add(detailsButton);
                openLinkButton.BringToFront();
                detailsButton.BringToFront();
                FormStyler.Apply(openLinkButton);
                FormStyler.Apply(detailsButton);
            }
            catch { }
        }

        private void OnTabSelectedChanged(object sender, EventArgs e)
        {
            try
            {
                if (mainTabControl == null || mailboxesTabPage == null) return;
                if (mainTabControl.SelectedTab != mailboxesTabPage) return;
                ConfigureUsersGrid();
                UpdateSummaryText();
            }
            catch { }
        }

        private static bool IsBlankValue(object value)
        {
            if (value == null) return true;
            string text = value.ToString().Trim();
            // Blank means null, whitespace, or the placeholder written by LoadUsersGrid. The
            // summary and the orange formatting both rely on this.
            return text.Length == 0 || text == StringTable.aK();
        }

        private void PaintButtonCell(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0 || e.ColumnIndex != 2) return;
                if (mailboxesGrid == null || mailboxesGrid.Columns.Count <= 2) return;

                e.PaintBackground(e.ClipBounds, false);

                // These defaults match the padding set on the button column in ConfigureUsersGrid.
                // They apply only when neither style can be read.
                Padding padding = new Padding(6, 5, 20, 5);
                try
                {
                    DataGridViewButtonColumn buttonColumn = mailboxesGrid.Columns[2] as DataGridViewButtonColumn;
                    if (buttonColumn != null && buttonColumn.DefaultCellStyle != null) padding = buttonColumn.DefaultCellStyle.Padding;
                    else if (e.CellStyle != null) padding = e.CellStyle.Padding;
                }
                catch { }

                Rectangle buttonRect = new Rectangle(
                    e.CellBounds.Left + padding.Left,
                    e.CellBounds.Top + padding.Top,
                    e.CellBounds.Width - padding.Left - padding.Right,
                    e.CellBounds.Height - padding.Top - padding.Bottom);
                // Too small to draw a button, but the cell is still marked handled so the default
                // button is not painted over the background.
                if (buttonRect.Width <= 2 || buttonRect.Height <= 2)
                {
                    e.Handled = true;
                    return;
                }

                using (System.Drawing.SolidBrush brush = new SolidBrush(FormTheme.AltBackground))
                    e.Graphics.FillRectangle(brush, buttonRect);
                using (System.Drawing.Pen pen = new Pen(FormTheme.BorderColor))
                    e.Graphics.DrawRectangle(pen, buttonRect.Left, buttonRect.Top, buttonRect.Width - 1, buttonRect.Height - 1);

                Rectangle textRect = buttonRect;
                // Shift the caption one pixel down and right while the button in this row is held,
                // to show it as pressed.
                if (pressedButtonRow == e.RowIndex) textRect.Offset(1, 1);

                Font font = e.CellStyle != null && e.CellStyle.Font != null ? e.CellStyle.Font : mailboxesGrid.Font;
                string caption = StringTable.Ec();
                try
                {
                    DataGridViewButtonColumn textColumn = mailboxesGrid.Columns[2] as DataGridViewButtonColumn;
                    if (textColumn != null && !string.IsNullOrEmpty(textColumn.Text)) caption = textColumn.Text;
                }
                catch { }

                TextRenderer.DrawText(e.Graphics, caption, font, textRect, FormTheme.DarkAccentColor,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                e.Handled = true;
            }
            catch { }
        }

        private void TrackButtonPress(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0 || e.ColumnIndex != 2) return;
                if (e.Button != MouseButtons.Left) return;
                pressedButtonRow = e.RowIndex;
                mailboxesGrid.InvalidateCell(e.ColumnIndex, e.RowIndex);
            }
            catch { }
        }

        private void OnButtonMouseUp(object sender, DataGridViewCellMouseEventArgs e) => ClearPressedButton();

        private void ClearPressedButton()
        {
            try
            {
                // The field is reset before any early return so a press never stays recorded. The
                // old row is repainted only if it still exists.
                int row = pressedButtonRow;
                pressedButtonRow = -1;
                if (row < 0 || mailboxesGrid == null) return;
                if (row >= mailboxesGrid.Rows.Count || mailboxesGrid.Columns.Count <= 2) return;
                mailboxesGrid.InvalidateCell(2, row);
            }
            catch { }
        }

        private void OnUsersMouseLeave(object sender, EventArgs e) => ClearPressedButton();

        private void FormatAddressCell(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex != 1 || e.RowIndex < 0) return;
                if (IsBlankValue(e.Value))
                {
                    e.Value = StringTable.YA();
                    e.CellStyle.ForeColor = System.Drawing.Color.FromArgb(176, 90, 20);
                    e.CellStyle.SelectionForeColor = System.Drawing.Color.FromArgb(176, 90, 20);
                    // Marks the placeholder text as the final display value, shown in orange.
                    e.FormattingApplied = true;
                }
                else
                {
                    e.CellStyle.ForeColor = FormTheme.PrimaryTextColor;
                    e.CellStyle.SelectionForeColor = FormTheme.PrimaryTextColor;
                }
            }
            catch { }
        }

        private void ShowRowMenu(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0) return;
                // The menu's click handler reads the target row from Tag.
                rowContextMenu.Tag = e.RowIndex;
                rowContextMenu.Show(Cursor.Position);
            }
            catch { }
        }

        private void OnUserValueChanged(object sender, DataGridViewCellEventArgs e) => UpdateSummaryText();

        private void AddSummaryLabel()
        {
            try
            {
                if (usersSummaryLabel != null || mailboxesGroupBox == null || mailboxesGrid == null) return;

                usersSummaryLabel = new System.Windows.Forms.Label();
                usersSummaryLabel.Name = StringTable.Ya();
                usersSummaryLabel.AutoSize = false;
                usersSummaryLabel.Font = mailboxesGrid.Font;
                usersSummaryLabel.ForeColor = FormTheme.SecondaryTextColor;
                usersSummaryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

                int labelHeight = MeasureLineHeight(usersSummaryLabel.Font) + 10;
                // The grid shrinks by the label height plus a 6-pixel gap. For example, a 15-pixel
                // line gives a 25-pixel label and a grid 31 pixels shorter. The guard above makes
                // this happen once.
                mailboxesGrid.Height = mailboxesGrid.Height - (labelHeight + 6);

                usersSummaryLabel.SetBounds(mailboxesGrid.Left, mailboxesGrid.Bottom + 6, mailboxesGrid.Width, labelHeight);
                usersSummaryLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom
                    | System.Windows.Forms.AnchorStyles.Left
                    | System.Windows.Forms.AnchorStyles.Right;

                mailboxesGroupBox.Controls.Add(usersSummaryLabel);
                usersSummaryLabel.BringToFront();
            }
            catch { }
        }

        private void UpdateSummaryText()
        {
            try
            {
                if (usersSummaryLabel == null || mailboxesGrid == null) return;

                int total = 0;
                int resolved = 0;
                string text;
                foreach (System.Windows.Forms.DataGridViewRow row in mailboxesGrid.Rows)
                {
                    if (row.IsNewRow) continue;
                    total++;
                    if (!IsBlankValue(row.Cells[1].Value)) resolved++;
                }

                // An empty grid clears the summary. When every row is resolved, a neutral count is
                // shown; otherwise "resolved of total" is shown in orange.
                if (total == 0) text = string.Empty;
                else if (resolved == total)
                {
                    text = StringTable.YB() + total.ToString()
                        + (total == 1 ? StringTable.YC() : StringTable.Yb())
                        + StringTable.Yc();
                    usersSummaryLabel.ForeColor = FormTheme.SecondaryTextColor;
                }
                else
                {
                    text = resolved.ToString() + StringTable.ad() + total.ToString()
                        + StringTable.YD() + StringTable.Yd();
                    usersSummaryLabel.ForeColor = System.Drawing.Color.FromArgb(176, 90, 20);
                }

                usersSummaryLabel.Text = text;
            }
            catch { }
        }

        private void SetToolTips()
        {
            try
            {
                if (mailboxesGrid == null || mailboxesGrid.Columns.Count < 3) return;

                mailboxesGrid.ShowCellToolTips = true;
                mailboxesGrid.Columns[0].ToolTipText = StringTable.YE();
                mailboxesGrid.Columns[1].ToolTipText = StringTable.Ye();
                mailboxesGrid.Columns[2].ToolTipText = StringTable.YF();

                SetToolTipText(proceedButton, StringTable.Yf());
                SetToolTipText(resetButton, StringTable.YG());
                SetToolTipText(openLinkButton, StringTable.wP());
                SetToolTipText(detailsButton, StringTable.wp());
                SetToolTipText(usersSummaryLabel, StringTable.Yg());
            }
            catch { }
        }

        private void ConfigureUsersGrid()
        {
            try
            {
                if (mailboxesGrid == null) return;

                FormStyler.Apply(mailboxesPanel);
                AddUserButtons();
                AddSummaryLabel();
                // This method runs on every switch to the users tab and on every load. The flag
                // stops the handlers from being attached again, which would otherwise paint and
                // handle every event more than once.
                if (!usersGridHooked)
                {
                    usersGridHooked = true;
                    mailboxesGrid.CellPainting += new DataGridViewCellPaintingEventHandler(PaintButtonCell);
                    mailboxesGrid.CellMouseDown += new DataGridViewCellMouseEventHandler(TrackButtonPress);
                    mailboxesGrid.CellMouseUp += new DataGridViewCellMouseEventHandler(OnButtonMouseUp);
                    mailboxesGrid.MouseLeave += new EventHandler(OnUsersMouseLeave);
                    mailboxesGrid.CellFormatting += new DataGridViewCellFormattingEventHandler(FormatAddressCell);
                    mailboxesGrid.CellDoubleClick += new DataGridViewCellEventHandler(ShowRowMenu);
                    mailboxesGrid.CellValueChanged += new DataGridViewCellEventHandler(OnUserValueChanged);
                }

                FormTheme.StyleDataGridView(mailboxesGrid);
                mailboxesGrid.AllowUserToResizeColumns = false;
                mailboxesGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                for (int i = 0; i < mailboxesGrid.Columns.Count; i++)
                    mailboxesGrid.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;

                if (mailboxesGrid.Columns.Count >= 3)
                {
                    mailboxesGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                    mailboxesGrid.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    mailboxesGrid.Columns[0].FillWeight = 40f;
                    mailboxesGrid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    mailboxesGrid.Columns[1].FillWeight = 60f;

                    int buttonWidth = 124;
                    try
                    {
                        Font cellFont = mailboxesGrid.DefaultCellStyle.Font != null ? mailboxesGrid.DefaultCellStyle.Font : mailboxesGrid.Font;
                        // The column width is the caption width plus 46 and 14 pixels. For
                        // example, a 60-pixel caption gives 120. The 124 default stays if
                        // measuring fails.
                        buttonWidth = TextRenderer.MeasureText(StringTable.Ec(), cellFont).Width + 46 + 14;
                    }
                    catch { }
                    mailboxesGrid.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    mailboxesGrid.Columns[2].MinimumWidth = buttonWidth;
                    mailboxesGrid.Columns[2].Width = buttonWidth;
                    mailboxesGrid.Columns[2].HeaderText = string.Empty;

                    DataGridViewButtonColumn buttonColumn = mailboxesGrid.Columns[2] as DataGridViewButtonColumn;
                    if (buttonColumn != null)
                    {
                        buttonColumn.FlatStyle = FlatStyle.Flat;
                        buttonColumn.UseColumnTextForButtonValue = true;
                        buttonColumn.Text = StringTable.Ec();
                        buttonColumn.DefaultCellStyle.BackColor = FormTheme.AltBackground;
                        buttonColumn.DefaultCellStyle.ForeColor = FormTheme.DarkAccentColor;
                        buttonColumn.DefaultCellStyle.SelectionBackColor = FormTheme.AltBackground;
                        buttonColumn.DefaultCellStyle.SelectionForeColor = FormTheme.DarkAccentColor;
                        // PaintButtonCell reads this padding to place the drawn button, and
                        // ApplyButtonPadding copies it to each cell.
                        buttonColumn.DefaultCellStyle.Padding = new Padding(6, 5, 20, 5);
                    }
                }

                if (mailboxesGroupBox != null)
                {
                    mailboxesGroupBox.BackColor = FormTheme.BaseBackground;
                    mailboxesGroupBox.ForeColor = FormTheme.SecondaryTextColor;
                    mailboxesGroupBox.Font = new Font(mailboxesGrid.Font.FontFamily, 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
                }
                if (mailboxesPanel != null) mailboxesPanel.BackColor = FormTheme.BaseBackground;

                SetToolTips();
            }
            catch { }
        }

        private void LoadUsersGrid()
        {
            ConfigureUsersGrid();
            // Clear the rows and the menu first so a reload does not duplicate rows or stack Click
            // handlers on menu items.
            mailboxesGrid.Rows.Clear();
            rowContextMenu.Items.Clear();
            mailboxesGrid.Columns[1].HeaderText = StringTable.YH();

            for (int row = 0; row < MdaemonUsers.Count; row++)
            {
                try
                {
                    mailboxesGrid.Rows.Add();
                    mailboxesGrid.Rows[row].Cells[0].Value = MdaemonUsers[row];
                    // Unmatched rows keep this placeholder. IsBlankValue treats it as empty, so
                    // the row counts as unresolved.
                    mailboxesGrid.Rows[row].Cells[1].Value = StringTable.aK();
                    mailboxesGrid.Rows[row].Cells[2].Value = StringTable.Ec();
                }
                catch { }
            }

            for (int item = 0; item < targetAddresses.Count; item++)
            {
                try
                {
                    rowContextMenu.Items.Add(targetAddresses[item]).Click += new EventHandler(OnAddressMenuItemClick);
                }
                catch { }
            }

            UpdateSummaryText();

            // Auto-match pass: each user row takes the first target address whose local part
            // equals the user name.
            for (int row = 0; row < MdaemonUsers.Count && row < mailboxesGrid.Rows.Count; row++)
            {
                try
                {
                    string userName = MdaemonUsers[row];
                    if (string.IsNullOrEmpty(userName)) continue;

                    for (int item = 0; item < targetAddresses.Count; item++)
                    {
                        string address = targetAddresses[item];
                        if (string.IsNullOrEmpty(address)) continue;

                        string localPart = address;
                        int at = localPart.IndexOf('@');
                        if (at > 0) localPart = localPart.Substring(0, at);
                        if (string.Compare(userName, localPart, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            mailboxesGrid.Rows[row].Cells[1].Value = address;
                            break;
                        }
                    }
                }
                catch { }
            }

            ApplyButtonPadding();
            // Removing and reinserting the page puts the users tab third wherever it was.
            // Selecting it raises OnTabSelectedChanged, which configures the grid again.
            mainTabControl.TabPages.Remove(mailboxesTabPage);
            mainTabControl.TabPages.Insert(2, mailboxesTabPage);
            mainTabControl.SelectedIndex = 2;
            proceedButton.Enabled = true;
        }

        private void ApplyButtonPadding()
        {
            try
            {
                if (mailboxesGrid == null || mailboxesGrid.Columns.Count <= 2) return;
                DataGridViewButtonColumn buttonColumn = mailboxesGrid.Columns[2] as DataGridViewButtonColumn;
                if (buttonColumn == null || buttonColumn.DefaultCellStyle == null) return;

                Padding padding = buttonColumn.DefaultCellStyle.Padding;
                // Padding is copied to each cell's own style so every cell uses the column's
                // padding.
                for (int row = 0; row < mailboxesGrid.Rows.Count; row++)
                {
                    try
                    {
                        DataGridViewCell cell = mailboxesGrid.Rows[row].Cells[2];
                        if (cell != null) cell.Style.Padding = padding;
                    }
                    catch { }
                }
            }
            catch { }
        }

        private string FindUserAddress(string source)
        {
            try
            {
                if (!multiSourceMode || string.IsNullOrEmpty(source)) return null;

                string key = source;
                try
                {
                    // Only a value containing a backslash is treated as a path. For example,
                    // "C:\mail\bob.mbox" becomes the key "bob", while a plain name is compared as
                    // it is.
                    if (key.IndexOf('\\') != -1) key = Path.GetFileNameWithoutExtension(key);
                }
                catch { }

                string prefixAddress = null;
                int prefixLength = -1;
                foreach (DataGridViewRow row in mailboxesGrid.Rows)
                {
                    if (row.Cells[0].Value == null || row.Cells[1].Value == null) continue;
                    string userName = row.Cells[0].Value.ToString();
                    string address = row.Cells[1].Value.ToString();
                    if (address == StringTable.aK() || address.Length == 0) continue;
                    // A row matches when its user name equals the key or is a prefix of it,
                    // ignoring case. An equal name wins at once; among prefixes the longest
                    // wins, so "bob" does not take the key "bobby" from the row "bobby".
                    if (string.Compare(userName, key, StringComparison.OrdinalIgnoreCase) == 0)
                        return address;
                    if (key.StartsWith(userName, StringComparison.OrdinalIgnoreCase) && userName.Length > prefixLength)
                    {
                        prefixAddress = address;
                        prefixLength = userName.Length;
                    }
                }
                return prefixAddress;
            }
            catch { }
            return null;
        }

        private void ApplySelectedUser()
        {
            try
            {
                if (!multiSourceMode) return;
                string address = FindUserAddress(senderName);
                if (string.IsNullOrEmpty(address)) return;
                // selectedSourceNames and selectedSourceValues are parallel lists filled in the
                // same order, so the index of the address in one picks its value in the other. The
                // address must be one of the selected names, or nothing is applied.
                int index = selectedSourceNames.IndexOf(address);
                if (index < 0 || index >= selectedSourceValues.Count) return;

                SetTargetAccount(address);
                SetTargetValue(selectedSourceValues[index]);
                FileLogger.WriteLine(StringTable.Yh() + (senderName == null ? StringTable.Eb() : senderName)
                    + StringTable.LoadText462() + address);
            }
            catch { }
        }

        private void InitializeAccessParameters()
        {
            LicenseLoader.Wait();
            ClientId2 = StringTable.YI();
            accessRedirect = StringTable.Yi();
            accessAuthority = StringTable.YJ();
            accessUser = StringTable.Eb();
            accessScope = StringTable.Yj();
            TenantCredentials = new AccessParameters() { TenantId = StringTable.YK(), ClientId = StringTable.Yk(), ClientSecret = StringTable.YL(), UserId = StringTable.Eb() };
            AppRegistration = new AccessParameters() { TenantId = StringTable.YK(), ClientId = StringTable.Yl(), ClientSecret = StringTable.YM(), UserId = StringTable.Eb() };

            RefreshClientSecret();
        }

        private void SetStatusText(string text)
        {
            try
            {
                // Calls from a worker thread are marshalled to the UI thread before the text box
                // is written.
                if (notesTextBox.InvokeRequired)
                {
                    TextHandler handler = new TextHandler(SetStatusText);
                    this.Invoke(handler, new object[] { text });
                }
                else notesTextBox.Text = text;
            }
            catch { }
        }

        public byte[] GetBytes(byte[] szData, int iValue)
        {
            byte[] readByte = new byte[szData.Length];
            for (int i = 0; i < szData.Length; i++)
            {
                // Each byte is XORed with iValue. For example, 0x41 with 0x20 gives 0x61.
                // Convert.ToByte throws when the result falls outside 0 to 255.
                readByte[i] = System.Convert.ToByte(szData[i] ^ iValue);
            }
            return readByte;
        }

        private void ResetForm()
        {
            // These resets run on the calling thread and run again after the method is marshalled
            // to the UI thread.
            try { FileLogger.StopHeartbeat(); } catch { }
            reportName = string.Empty; reportTag = string.Empty; savedCount2 = 0; logLineCount = 0;
            try
            {
                // Controls may only be changed on the UI thread, so a call from another thread
                // re-enters through Invoke.
                if (InvokeRequired)
                {
                    CompletedHandler handler = new CompletedHandler(ResetForm);
                    this.Invoke(handler, new object[] { });
                }
                else
                {
                    startPictureBox.Enabled = true; actionButton.Enabled = true;
                    ShowStatusDetail(StringTable.Eb());
                    Mailboxes = null;
                    this.logTextBox.Clear();
                    this.hiddenPathTextBox.Focus();
                    statusLabel.Text = String.Empty;
                    progressBar.Value = 0; progressBar.Visible = false; progressLabel.Visible = false; leftStatusLabel.Visible = false; rightStatusLabel.Visible = false;
                    infoLabel.Text = string.Empty; hiddenPathTextBox.Text = string.Empty; pathInfoLabel.Text = string.Empty;
                    startPictureBox.Text = StringTable.TR();
                    actionButton.Text = StringTable.rx();
                    SetBusyIndicators(false);
                    listComboBox.Enabled = true;
                    // With admin mode checked, plan codes 29 to 31 use a different start caption.
                    if (planCode == 29 || planCode == 30 || planCode == 31) { if (AdminModeCheckBox.Checked == true) startPictureBox.Text = StringTable.Ym(); }
                    if (planCode == 0 || planCode == 5 || planCode == 12 || planCode == 19 || planCode == 20 || planCode == 22 || planCode == 23 || planCode == 24 || planCode == 25) { accountsListBox.Enabled = false; accountsListBox.Visible = false; accountsLabel.Visible = false; }
                    else { accountsListBox.Visible = true; accountsLabel.Visible = true; accountsListBox.Enabled = true; }
                    browseButton.Enabled = true;
                    loadSettingsButton.Enabled = true;
                    // For these plan codes the client is disposed and cleared so the next run
                    // creates a new one. Output goes back to the folder kind.
                    if (planCode == 26 || planCode == 27 || planCode == 28 || planCode == 29 || planCode == 30 || planCode == 31 || planCode == 32 || planCode == 33 || planCode == 34 || planCode == 35 || planCode == 36)
                    {
                        // Dispose client
                        try { if (Client != null) ((IDisposable)Client).Dispose(); } catch { }
                        Client = null;
                        outputKind = StringTable.YN();
                        accountsListBox.Visible = false; accountsLabel.Visible = false; outputPathLabel.Visible = false;
                        notesTextBox.Visible = false; browseButton.Visible = false;
                        emailLabel.Visible = true; EmailTextBox.Visible = true;
                        // Plan codes 27 and 29 never show the password field.
                        if (planCode == 27 || planCode == 29)
                        {
                            passwordLabel.Visible = false; PasswordTextBox.Visible = false;
                        }
                        else
                        {
                            if (!IsPasswordNotNeeded()) { passwordLabel.Visible = true; PasswordTextBox.Visible = true; }
                        }
                        EmailTextBox.Enabled = true;
                        PasswordTextBox.Enabled = true;
                        hostTextBox.Enabled = true;
                        portTextBox.Enabled = true;
                    }
                    else if (planCode == 0) descriptionLabel.Visible = true;
                    else descriptionLabel.Visible = false;
                    settingsTabPage.Enabled = true;
                    settingsPanel.Enabled = true;
                    filterPanel.Enabled = true;
                    notesTextBox.Enabled = true;
                    browseButton.Enabled = true;
                    currentFolder = string.Empty;
                    currentFolderIndex = 0;
                    SetInputLocked(false);
                    SetRunning(false);
                    UpdateLayoutState();
                }
            }
            catch { }
        }

        // ----- Utility methods -----

        private string GetFileName(string path)
        {
            // Returns the text after the last separator, or the whole path if there is none. The
            // +1 assumes the separator is one character long.
            int index = path.LastIndexOf(StringTable.BQ());
            if (index != -1) return path.Substring(index + 1, path.Length - index - 1);
            else return path;
        }

        private string GetDirectoryName(string path)
        {
            int index = path.LastIndexOf(StringTable.BQ());
            if (index == -1) return path;
            return path.Substring(0, index);
        }

        /// <summary>
        /// Lowercasing first lets all-capital words be title-cased too, because ToTitleCase leaves
        /// them unchanged. For example, "JOHN SMITH" becomes "John Smith".
        /// </summary>
        private string ToTitleCase(string text) => System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(text.ToLower());

        private void OnOpenOutputClicked(object sender, EventArgs e)
        {
            // This blocks the UI thread until the started process exits, then refreshes the
            // options.
            System.Diagnostics.Process.Start(StringTable.Yn(), outputPath).WaitForExit();
            RefreshOptionState(this, EventArgs.Empty);
        }

        private void ConfirmClose(object sender, FormClosingEventArgs e)
        {
            // Once closing has been confirmed, the form closes without asking again.
            if (closeConfirmed)
            {
                e.Cancel = false;
                return;
            }
            // Closes started by the system, the application or an owner form are never prompted.
            if (e.CloseReason == CloseReason.ApplicationExitCall
                || e.CloseReason == CloseReason.WindowsShutDown
                || e.CloseReason == CloseReason.TaskManagerClosing
                || e.CloseReason == CloseReason.FormOwnerClosing)
            {
                e.Cancel = false;
                return;
            }

            string question = StringTable.BK();
            MessageBoxButtons buttons = MessageBoxButtons.YesNo;
            if (MessageBox.Show(question, strMessageBoxCaption, buttons, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                e.Cancel = false;
                return;
            }
            e.Cancel = true;
        }

        private void OnClosingHandled(object sender, CancelEventArgs e)
        {
        }

        private void OnBrowseClicked(object sender, EventArgs e)
        {
            if (planCode != 0)
            {
                notesTextBox.Text = string.Empty;
                folderBrowserDialog.SelectedPath = string.Empty;
                if (folderBrowserDialog.ShowDialog() != DialogResult.OK) return;

                string stamp = DateTime.Now.ToString(StringTable.LoadText615());
                // Each run writes to a new subfolder named with a timestamp, so earlier output is
                // not overwritten.
                string folder = folderBrowserDialog.SelectedPath + StringTable.YO() + stamp;
                Directory.CreateDirectory(folder);
                notesTextBox.Text = folder;
                outputKind = StringTable.YN();
                return;
            }

            // Plan code 0 writes to a single file; every other plan writes to a folder.
            if (planCode == 0)
            {
                notesTextBox.Text = string.Empty;
                string stamp = DateTime.Now.ToString(StringTable.LoadText615());
                saveFileDialog.FileName = StringTable.Yo() + stamp;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    notesTextBox.Text = saveFileDialog.FileName;
                    outputKind = StringTable.LoadText614();
                }
            }
        }

        private void OnAboutClicked2(object sender, EventArgs e) => new About().ShowDialog();
    }
}
