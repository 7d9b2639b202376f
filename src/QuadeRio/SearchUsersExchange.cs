/*
 * Shows a dialog where the user picks mailbox accounts, as display-name and address pairs, from a
 * checkable list. The list is filled from the contacts or the parallel string lists passed to the
 * constructor, or from a comma-separated text file chosen with a button or dropped on the form.
 * After the constructor fills the list, RestoreUI adds further controls in code, copies every row
 * into _allItems and sizes the window. The filter box, the select-all box and the summary label
 * all work from that copy, while the list view holds only the rows that match the filter;
 * _updatingChecks stops their check events from feeding back into one another. On confirm, the
 * checked rows' Tag pairs go into strUserName and strAccountsSelected and iButtonPressed becomes
 * 2, and the caller reads these public fields once the form has closed.
 */
#region Using Directives

using App.Icons;
using App.Strings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using Aspose.Email.PersonalInfo;
using Aspose.Email.Mapi;

#endregion

namespace QuadeRio
{
    public class SearchUsersExchange : System.Windows.Forms.Form
    {
        /// <summary>
        /// Caption for the dialog's own message boxes; it is a public field the caller sets, and
        /// nothing in this form assigns it.
        /// </summary>
        public string strMessageBoxCaption;
        private int iMsgLenght;
        private System.Threading.Thread trd;
        private IContainer components;
        private ImageList imageList1;
        private ContextMenuStrip cmnuFolder;
        private SaveFileDialog saveFileDialog1;
        private ListView listView1;
        private Label label8;
        private TextBox txtDataFolder;
        private Button btnLoadDataFolder;
        private ColumnHeader columnHeader_sender;
        private ColumnHeader columnHeader7;
        private Button btnNo;
        private Button btnYes;
        private CheckBox chkSelectAll;
        private Label lblInstructions;
        private TabControl tabWizard;
        private TabPage tabSelectUsers;
        private TabPage tabImport;
        private OpenFileDialog openTxtDialog;
        private Label lblSelectInstructions;
        private Label labelFilter;
        private Label labelSearch;
        private Label lblFooterHint;
        private TextBox txtFilter;
        private Label lblInstructionsImport;
        private Label lblImportSummary;
        /// <summary>
        /// True while code changes item checks or the select-all state, so listView1_ItemChecked
        /// and chkSelectAll_CheckedChanged ignore the events that change raises; each place that
        /// sets it clears it again in a finally block.
        /// </summary>
        private bool _updatingChecks;

        // *******************************************************
        public int iListViewSelectedIndex = -1;
        /// <summary>
        /// Outcome for the caller: 2 after btnYes_Click gathers at least one account, 1 after the
        /// user answers Yes in btnNo_Click, and -1 for any other way of closing.
        /// </summary>
        public int iButtonPressed = -1;
        // *******************************************************
        public List<string> strUserName = new List<string>();
        /// <summary>
        /// Filled by btnYes_Click in step with strUserName, so entry i of each list comes from the
        /// same checked row.
        /// </summary>
        public List<string> strAccountsSelected = new List<string>();
        // *******************************************************
        List<string> lstAccountName = new List<string>();
        /// <summary>
        /// lstAccountName and lstDisplayName get one entry per row built, in the same order, and
        /// are cleared whenever the rows are replaced; btnYes_Click takes its result from the row
        /// Tags, not from these lists.
        /// </summary>
        List<string> lstDisplayName = new List<string>();
        List<string> lstFoldername = new List<string>();
        /// <summary>
        /// BuildList appends each message it turns into a row.
        /// </summary>
        List<MapiMessage> mailList = new List<MapiMessage>();

        // Keep the original items so filtering doesn't lose rows.
        private readonly List<ListViewItem> _allItems = new List<ListViewItem>();
        // Notes on the lines skipped while importing the input file.
        private readonly List<string> _importLinesUsed = new List<string>();
        /// <summary>
        /// Created once by CreateFilterUI; a non-null value is what stops a later call from adding
        /// a second button.
        /// </summary>
        Button btnGenMap;
        // *******************************************************

        public SearchUsersExchange(Contact[] MailboxesAdmin, int iListViewIndex, List<string> strOfficeAdminUserListTarget, List<string> strOfficeAdminUserTargetDisplayName)
        {
            // Must run first, because every later step sets properties on controls created there.
            InitializeComponent();
            FormTheme.ApplyTheme(this);

            // *******************************************************
            try
            {
                // InitializeComponent already set the tab text and label8 while the index was
                // still -1. ConfigureForIndex therefore rewrites them with the label for the real
                // index.
                iListViewSelectedIndex = iListViewIndex;
                ConfigureForIndex();
            }
            catch
            {
            }
            // *******************************************************
            try
            {
                // Contacts take priority: the string lists are read only when MailboxesAdmin is
                // null or empty. Each source first clears the rows and both name lists.
                if (MailboxesAdmin != null && MailboxesAdmin.Length > 0)
                {
                    listView1.Items.Clear();
                    lstAccountName.Clear();
                    lstDisplayName.Clear();

                    for (int x = 0; x < MailboxesAdmin.Length; x++)
                    {
                        try
                        {
                            // A contact with no address throws here, and the per-contact catch
                            // skips just that contact.
                            string strAddress = MailboxesAdmin[x].EmailAddresses[0].Address;
                            // IndexOf returning 0 means the first address starts, ignoring case,
                            // with the StringTable.h() text. In that case the second address is
                            // used, but only when one exists; with a single address the first one
                            // is kept.
                            if (strAddress.IndexOf(StringTable.h(), 0, StringComparison.OrdinalIgnoreCase) == 0 && MailboxesAdmin[x].EmailAddresses.Count > 1)
                                strAddress = MailboxesAdmin[x].EmailAddresses[1].Address;

                            string strEmailAddr = strAddress;
                            {
                                ListViewItem itm = new ListViewItem();
                                // Only the part before the first comma is kept as the address. For
                                // example "a,b" gives "a", and a string with no comma is used
                                // whole.
                                string[] tmpvalue = strEmailAddr.Split(new char[] { ',' });
                                lstAccountName.Add(tmpvalue[0]);
                                lstDisplayName.Add(MailboxesAdmin[x].DisplayName);
                                itm.Text = MailboxesAdmin[x].DisplayName;
                                itm.SubItems.Add(tmpvalue[0]);
                                // The Tag holds the {display name, address} pair that btnYes_Click
                                // returns, so the visible cell texts are never read back.
                                itm.Tag = new string[] { MailboxesAdmin[x].DisplayName, tmpvalue[0] };

                                if (!listView1.Items.Contains(itm))
                                {
                                    listView1.Items.Add(itm);
                                    // Image 2 of imageList1 is the picture shared by every account
                                    // row.
                                    itm.ImageIndex = 2;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }                    
                }
                else if (strOfficeAdminUserListTarget != null && strOfficeAdminUserListTarget.Count > 0)
                {
                    listView1.Items.Clear();
                    lstAccountName.Clear();
                    lstDisplayName.Clear();

                    // The display-name list is read at the same index. If it is null or shorter,
                    // the read throws inside the per-item try and that row is skipped.
                    for (int x = 0; x < strOfficeAdminUserListTarget.Count; x++)
                    {
                        try
                        {
                            string strEmailAddr = strOfficeAdminUserListTarget[x];
                            {
                                ListViewItem itm = new ListViewItem();
                                string[] tmpvalue = strEmailAddr.Split(new char[] { ',' });
                                lstAccountName.Add(tmpvalue[0]);
                                lstDisplayName.Add(strOfficeAdminUserTargetDisplayName[x]);
                                itm.Text = strOfficeAdminUserTargetDisplayName[x];
                                itm.SubItems.Add(tmpvalue[0]);
                                itm.Tag = new string[] { strOfficeAdminUserTargetDisplayName[x], tmpvalue[0] };

                                if (!listView1.Items.Contains(itm))
                                {
                                    listView1.Items.Add(itm);
                                    itm.ImageIndex = 2;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                                
            }
            catch{}
            // *******************************************************

            RestoreUI();
        }

        /// <summary>
        /// Finishes the dialog once the rows exist, and the order matters. ListviewFormatting moves
        /// btnYes before CreateFilterUI aligns its button with it, and SetupOriginalListView shifts
        /// the list before placing controls relative to it. CaptureListItems runs after all rows
        /// are added so the filter and summary see them. An exception in any step silently skips
        /// the steps after it.
        /// </summary>
        private void RestoreUI()
        {
            try
            {
                ListviewFormatting();
                CreateFilterUI();
                SetupOriginalListView();
                ListviewQuestions();
                listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
                listView1.GridLines = true;
                // The check and resize handlers are attached only here, after the constructor has
                // added its rows.
                listView1.ItemChecked += new ItemCheckedEventHandler(this.listView1_ItemChecked);
                listView1.Resize += new EventHandler(this.listView1_Resize);
                chkSelectAll.ThreeState = false;
                CaptureListItems();
                // Logs how many rows the dialog opened with.
                FileLogger.WriteLine(StringTable.I() + listView1.Items.Count.ToString() + StringTable.i());
                AutoSizeSelectionWindow();
                // The resize handler is called directly so the two columns get their even split at
                // once.
                listView1_Resize(listView1, EventArgs.Empty);
                UpdateSelectionSummary();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shrinks the list, the tab control and the window so the list shows about 12 rows plus
        /// one header row and borders, and never grows them. For example, with 22-pixel rows the
        /// chrome is (22 + 12) + 8 = 42 and the target is 12 × 22 + 42 = 306. A 440-pixel list
        /// gives a delta of 134, so everything shrinks by 134. Deltas under 40 leave the layout
        /// alone.
        /// </summary>
        private void AutoSizeSelectionWindow()
        {
            try
            {
                int rowHeight = 22;
                try
                {
                    // An empty list, or a row reporting under 16 pixels, falls back to 22 pixels
                    // per row.
                    if (listView1.Items.Count > 0)
                        rowHeight = listView1.Items[0].Bounds.Height;
                    if (rowHeight < 16)
                        rowHeight = 22;
                }
                catch
                {
                }

                int rowsShown = 12;
                int fixedOutsideListChrome = (rowHeight + 12) + 8;
                int targetHeight = rowHeight * rowsShown + fixedOutsideListChrome;
                int availableHeight = listView1.Height;
                int deltaPx = availableHeight - targetHeight;

                if (deltaPx < 40)
                    return;

                listView1.Height -= deltaPx;
                tabWizard.Height -= deltaPx;
                // The minimum size is lowered first. Otherwise the designer's 718-pixel minimum
                // height would stop the smaller ClientSize from taking effect.
                this.MinimumSize = new Size(720, this.Height - deltaPx);
                ClientSize = new Size(ClientSize.Width, ClientSize.Height - deltaPx);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resizes both buttons to 118 × 34 and places them right to left, 24 pixels in from the
        /// right edge and 12 pixels apart, keeping btnYes's vertical centre. With the designer's
        /// 53-pixel btnYes at top 599, the new top is 599 + (53 − 34) / 2 = 608. With a 947-pixel
        /// width, btnYes starts at 805 and btnNo at 675.
        /// </summary>
        private void ListviewFormatting()
        {
            try
            {
                int ButtonHeight = 34;
                int ButtonWidth = 118;
                int ButtonHorizontalPadding = 12;
                int Right = ClientSize.Width - 24; //Keep prior right padding
                int Bottom = btnYes.Top + (btnYes.Height - ButtonHeight) / 2; //Keep the buttons centred on their previous position

                btnYes.SetBounds(Right - ButtonWidth, Bottom, ButtonWidth, ButtonHeight);
                btnNo.SetBounds(btnYes.Left - ButtonHorizontalPadding - ButtonWidth, Bottom, ButtonWidth, ButtonHeight);

                btnYes.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);  //Anchor to bottom,right so it doesnt move around.
                btnNo.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);  //Anchor to bottom,right so it doesnt move around.

                btnYes.Text = StringTable.J();
                btnNo.Text = StringTable.j();

                // Pressing Enter in the dialog triggers btnYes.
                AcceptButton = btnYes;
            } 
            catch
            {
            }
        }

        /// <summary>
        /// Maps the index to the word used in titles and messages. 25, 30 and 31 share one label,
        /// 26 and 32 each have their own, and every other value gets the default, including -1
        /// while InitializeComponent runs.
        /// </summary>
        private string GetTargetTypeLabel()
        {
            switch (iListViewSelectedIndex)
            {
                case 25:
                case 30:
                case 31:
                    return StringTable.K();

                case 26:
                    return StringTable.k();
                case 32:
                    return StringTable.L();

                default:
                    return StringTable.l();
            }
        }

        /// <summary>
        /// Each control is checked for null before its text is set. A failure leaves whatever text
        /// was already there.
        /// </summary>
        private void ConfigureForIndex()
        {
            try
            {
                string targetLabel = GetTargetTypeLabel();

                if (tabSelectUsers != null)
                    tabSelectUsers.Text = targetLabel + StringTable.M();

                if (label8 != null)
                    label8.Text = StringTable.m() + targetLabel + StringTable.N();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only index 26 gets a different word; every other index shares the default one.
        /// </summary>
        private string GetSourceMailboxWord()
        {
            if (iListViewSelectedIndex == 26)
                return StringTable.O();

            return StringTable.n();
        }

        /// <summary>
        /// Adds a narrow bold button at the bottom left, level with btnYes, that opens help on the
        /// import file. It returns early when the button already exists or btnYes is missing, so
        /// calling it again adds nothing. TabStop is off, so keyboard tabbing skips the button.
        /// </summary>
        private void CreateFilterUI()
        {
            try
            {
                if (btnGenMap != null || btnYes == null)
                    return;

                btnGenMap = new Button();
                btnGenMap.Name = StringTable.o();
                btnGenMap.Text = StringTable.P();
                btnGenMap.UseVisualStyleBackColor = true;
                btnGenMap.TabStop = false;
                btnGenMap.Size = new Size(32, btnYes.Height);
                btnGenMap.Location = new Point(20, btnYes.Top);
                btnGenMap.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);

                try
                {
                    // If the bold font cannot be built, the button keeps its default font.
                    btnGenMap.Font = new Font(btnYes.Font, FontStyle.Bold);
                }
                catch {}

                btnGenMap.Click += new EventHandler(this.btnGenMap_Click);
                this.Controls.Add(btnGenMap);
                // Puts the button on top of the form's other controls in drawing order.
                btnGenMap.BringToFront();
            }
            catch
            {
            }
        }

        private void btnGenMap_Click(object sender, EventArgs e)
        {
            string targetLabel = GetTargetTypeLabel();
            // Indexes 26 and 32 describe a different file layout from all the other indexes.
            string fileSpec = (iListViewSelectedIndex == 26 || iListViewSelectedIndex == 32)
                ? StringTable.R() + targetLabel + StringTable.r() + StringTable.S() + StringTable.s()
                : StringTable.p() + targetLabel + StringTable.Q() + StringTable.q();

            MessageBox.Show(this,
                StringTable.T() + Environment.NewLine + Environment.NewLine +
                fileSpec + Environment.NewLine + Environment.NewLine +
                StringTable.t() + StringTable.U() + StringTable.u() + StringTable.V() + Environment.NewLine + Environment.NewLine +
                StringTable.v() + StringTable.W() + Environment.NewLine + Environment.NewLine +
                StringTable.w() + StringTable.X(),
                this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Inserts a wrapped instructions label at the top of the selection tab. It then moves the
        /// select-all box and the list down by the same shift, shortening the list so its bottom
        /// stays put. The filter label and box go at the list's top right, on the select-all row.
        /// The summary label goes under the list, and a hint label covers the list body. For
        /// example, with the label ending at 10 + h and the box at 13, the shift is h + 5.
        /// </summary>
        private void SetupOriginalListView()
        {
            string targetLabel = GetTargetTypeLabel();

            lblSelectInstructions = new Label();
            lblSelectInstructions.AutoSize = false;
            lblSelectInstructions.Text = StringTable.x() + targetLabel + StringTable.Y() + StringTable.y();
            lblSelectInstructions.ForeColor = FormTheme.SecondaryTextColor;
            int instructionsWidth = tabSelectUsers.ClientSize.Width - 40;
            // The height comes from ReadableTextHeight, so the wrapped text fits a width 40 pixels
            // narrower than the tab.
            lblSelectInstructions.SetBounds(20, 10, instructionsWidth, ReadableTextHeight(lblSelectInstructions.Text, lblSelectInstructions.Font, instructionsWidth));
            lblSelectInstructions.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);

            int instructionsBottom = lblSelectInstructions.Bottom + 8;
            int shift = instructionsBottom - chkSelectAll.Top;
            chkSelectAll.Top += shift;
            listView1.Top += shift;
            listView1.Height -= shift;

            labelFilter = new Label();
            labelFilter.Text = StringTable.Z();
            labelFilter.ForeColor = FormTheme.SecondaryTextColor;
            labelFilter.TextAlign = ContentAlignment.MiddleRight;
            // The 40-pixel label ends 4 pixels left of the 256-pixel filter box, which sits flush
            // with the list's right edge.
            labelFilter.SetBounds(listView1.Right - 300, chkSelectAll.Top - 2, 40, 24);
            labelFilter.Anchor = (AnchorStyles.Top | AnchorStyles.Right);

            txtFilter = new TextBox();
            txtFilter.SetBounds(listView1.Right - 256, chkSelectAll.Top - 3, 256, 24);
            txtFilter.BorderStyle = BorderStyle.FixedSingle;
            txtFilter.BackColor = FormTheme.AltBackground;
            txtFilter.ForeColor = FormTheme.PrimaryTextColor;
            txtFilter.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            txtFilter.TextChanged += new EventHandler(this.txtFilter_TextChanged);            

            labelSearch = new Label();
            labelSearch.TextAlign = ContentAlignment.MiddleLeft;
            labelSearch.ForeColor = FormTheme.SecondaryTextColor;
            labelSearch.SetBounds(20, listView1.Bottom + 6, 500, 22);
            labelSearch.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);


            lblFooterHint = new Label();
            // Built with GetTargetTypeLabel, so its text follows the index in the same way as the
            // other labels.
            lblFooterHint.Text = StringTable.z() + targetLabel + StringTable.aA() + Environment.NewLine + Environment.NewLine + StringTable.aa() + StringTable.aB() + Environment.NewLine + StringTable.ab();
            lblFooterHint.TextAlign = ContentAlignment.MiddleCenter;
            lblFooterHint.ForeColor = FormTheme.MutedTextColor;
            lblFooterHint.BackColor = FormTheme.BaseBackground;
            // Sits inside the list's border and 26 pixels below its top, leaving the column
            // headers visible. UpdateSelectionSummary shows it only while there are no rows at
            // all.
            lblFooterHint.SetBounds(listView1.Left + 1, listView1.Top + 26, listView1.Width - 2, listView1.Height - 27);
            lblFooterHint.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);

            tabSelectUsers.Controls.Add(lblSelectInstructions);            
            tabSelectUsers.Controls.Add(labelFilter);
            tabSelectUsers.Controls.Add(txtFilter);
            tabSelectUsers.Controls.Add(labelSearch);
            tabSelectUsers.Controls.Add(lblFooterHint);
        }

        /// <summary>
        /// Takes the full set of rows that the filter rebuilds from. It must be taken again
        /// whenever the rows are replaced, as LoadFormDataFolder does, or the filter would bring
        /// back the old rows.
        /// </summary>
        private void CaptureListItems()
        {
            _allItems.Clear();
            foreach (ListViewItem li in listView1.Items)
                _allItems.Add(li);
        }

        /// <summary>
        /// Rebuilds the visible rows from _allItems in their original order, keeping those that
        /// match the trimmed term. _updatingChecks keeps check events raised during the rebuild
        /// away from the summary, which is refreshed once at the end. BeginUpdate and EndUpdate
        /// avoid a redraw for each row.
        /// </summary>
        private void txtFilter_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string term = txtFilter.Text.Trim();

                _updatingChecks = true;
                listView1.BeginUpdate();
                try
                {
                    listView1.Items.Clear();
                    for (int i = 0; i < _allItems.Count; i++)
                        if (MatchesFilter(_allItems[i], term))
                            listView1.Items.Add(_allItems[i]);
                }
                finally
                {
                    listView1.EndUpdate();
                    _updatingChecks = false;
                }

                UpdateSelectionSummary();
            }
            catch
            {
            }
        }

        /// <summary>
        /// An empty term matches every row. Otherwise every cell is searched for the term as a
        /// substring, ignoring case, including the first cell, which holds the item text; for
        /// example "sal" matches "Sales Team". An exception counts as no match.
        /// </summary>
        private static bool MatchesFilter(ListViewItem li, string term)
        {
            if (term.Length == 0)
                return true;
            try
            {
                for (int s = 0; s < li.SubItems.Count; s++)
                {
                    string cell = li.SubItems[s].Text;
                    if (cell != null && cell.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0)
                        return true;
                }
            }
            catch
            {
            }
            return false;
        }

        private void listView1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Skips the update while bulk code is changing checks; that code refreshes the summary
            // once itself.
            if (_updatingChecks) return;
            UpdateSelectionSummary();
        }

        /// <summary>
        /// Counts checks across all rows, not just the visible ones. The text covers three cases:
        /// no rows, none checked (singular or plural when the total is 1), or checked of total.
        /// While a filter is typed, the visible count is added. Then the select-all box shows
        /// Checked when every row is checked, Unchecked when none are (including zero rows), and
        /// Indeterminate otherwise; for example 3 of 10 checked gives Indeterminate.
        /// </summary>
        private void UpdateSelectionSummary()
        {
            try
            {
                int checkedCount = 0;
                for (int i = 0; i < _allItems.Count; i++)
                    if (_allItems[i].Checked) checkedCount++;

                int total = _allItems.Count;

                string text;
                if (total == 0)
                    text = StringTable.aC();
                else if (checkedCount == 0)
                    text = total.ToString() + (total == 1 ? StringTable.aD() : StringTable.ac());
                else
                    text = checkedCount.ToString() + StringTable.ad() + total.ToString() + StringTable.aE();

                if (txtFilter != null && txtFilter.Text.Trim().Length > 0)
                    text = text + StringTable.ae() + listView1.Items.Count.ToString();

                if (labelSearch != null)
                    labelSearch.Text = text;

                // Setting CheckState raises CheckedChanged. The flag stops
                // chkSelectAll_CheckedChanged from then checking or clearing every row.
                _updatingChecks = true;
                try
                {
                    if (total > 0 && checkedCount == total)
                        chkSelectAll.CheckState = CheckState.Checked;
                    else if (checkedCount == 0)
                        chkSelectAll.CheckState = CheckState.Unchecked;
                    else
                        chkSelectAll.CheckState = CheckState.Indeterminate;
                }
                finally
                {
                    _updatingChecks = false;
                }

                // The hint covering the list is visible only when there are no rows at all.
                if (lblFooterHint != null)
                lblFooterHint.Visible = total == 0;

                // Once any row exists the import summary is shown; nothing here hides it again.
                if (lblImportSummary != null && _allItems.Count > 0)
                    lblImportSummary.Visible = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Splits the usable width, which is the client width minus 4, between the two columns,
        /// with any odd pixel going to the second. For example, a client width of 843 gives 839,
        /// split 419 and 420. Nothing changes with fewer than two columns or under 200 usable
        /// pixels.
        /// </summary>
        private void listView1_Resize(object sender, EventArgs e)
        {
            try
            {
                if (listView1.Columns.Count < 2)
                    return;

                int totalWidth = listView1.ClientSize.Width - 4;
                if (totalWidth < 200)
                    return;

                int col0 = totalWidth / 2;
                int col1 = totalWidth - col0;

                listView1.Columns[0].Width = col0;
                listView1.Columns[1].Width = col1;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the import tab's wrapped instruction text below lblInstructions, with an empty
        /// summary label beneath it, then turns on drag-and-drop for the form.
        /// </summary>
        private void ListviewQuestions()
        {
            string targetLabel = GetTargetTypeLabel();
            string sourceWord = GetSourceMailboxWord();

            lblInstructionsImport = new Label();
            lblInstructionsImport.AutoSize = false;
            lblInstructionsImport.Text = StringTable.aF() + targetLabel + StringTable.af() + Environment.NewLine + Environment.NewLine + StringTable.aG() + sourceWord + Environment.NewLine + StringTable.ag() + sourceWord + Environment.NewLine + Environment.NewLine + StringTable.aH() + StringTable.ah() + StringTable.aI() + Environment.NewLine + Environment.NewLine + StringTable.ai() + StringTable.aJ();
            lblInstructionsImport.ForeColor = FormTheme.SecondaryTextColor;
            int importWidth = tabImport.ClientSize.Width - 40;
            lblInstructionsImport.SetBounds(20, lblInstructions.Bottom + 16, importWidth, ReadableTextHeight(lblInstructionsImport.Text, lblInstructionsImport.Font, importWidth));
            lblInstructionsImport.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);


            lblImportSummary = new Label();
            lblImportSummary.AutoSize = false;
            lblImportSummary.Text = string.Empty;
            lblImportSummary.ForeColor = FormTheme.PrimaryTextColor;
            // The summary gets twice the height ReadableTextHeight gives for a one-line sample,
            // which leaves room for its count line plus one skip note.
            lblImportSummary.SetBounds(20, lblInstructionsImport.Bottom + 10, importWidth, ReadableTextHeight(StringTable.aj(), lblInstructionsImport.Font, importWidth) * 2);
            lblImportSummary.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);


            tabImport.Controls.Add(lblInstructionsImport);
            tabImport.Controls.Add(lblImportSummary);


            // Without AllowDrop the form raises neither drag event.
            this.AllowDrop = true;
            this.DragEnter += new DragEventHandler(this.Importfrom_DragEnter);
            this.DragDrop += new DragEventHandler(this.Importfrom_DragDrop);
        }


        /// <summary>
        /// Shows the copy cursor only for data that GetDroppedFile accepts; every other drag gets
        /// the no-drop cursor.
        /// </summary>
        private void Importfrom_DragEnter(object sender, DragEventArgs e)
        {
            try
            {                
                e.Effect = GetDroppedFile(e) != null ? DragDropEffects.Copy : DragDropEffects.None;
            }
            catch
            {
                e.Effect = DragDropEffects.None;
            }
        }


        /// <summary>
        /// Switches to the import tab, shows the path and loads the file the same way the browse
        /// button does. On success LoadFormDataFolder switches back to the selection tab.
        /// </summary>
        private void Importfrom_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                string droppedFile = GetDroppedFile(e);
                if (droppedFile == null) return;
                tabWizard.SelectedIndex = 1;
                txtDataFolder.Text = droppedFile;
                this.LoadFormDataFolder(droppedFile);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Accepts only a drag carrying exactly one path to an existing file. Several files, a
        /// folder path or any other data return null.
        /// </summary>
        private static string GetDroppedFile(DragEventArgs e)
        {
            try
            {
                if (e.Data == null || !e.Data.GetDataPresent(DataFormats.FileDrop))
                    return null;
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (files == null || files.Length != 1)
                    return null;
                if (!System.IO.File.Exists(files[0]))
                    return null;
                return files[0];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Keeps at most 50 notes and silently drops the rest. A line over 60 characters is cut to
        /// its first 60 plus a marker. Callers pass 1-based line numbers.
        /// </summary>
        private void RecordImportSkip(int lineNumber, string line, string reason)
        {
            try
            {
                if (_importLinesUsed.Count >= 50)
                    return;

                string preview = line == null ? string.Empty : line;
                if (preview.Length > 60)
                    preview = preview.Substring(0, 60) + StringTable.aK();

                _importLinesUsed.Add(StringTable.ak() + lineNumber.ToString() + StringTable.aL() + preview + Environment.NewLine + StringTable.al() + reason);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the loaded row count. When lines were skipped, it adds how many and the first note
        /// on one line, with its line break replaced, in a fixed warning colour; otherwise the text
        /// uses the accent colour. The skip count shown tops out at 50 because RecordImportSkip
        /// stops there. The label is blank when nothing was loaded or skipped.
        /// </summary>
        private void UpdateImportSummary()
        {
            try
            {
                if (lblImportSummary == null)
                    return;

                // This counts visible rows. LoadFormDataFolder clears the filter before calling,
                // so at that point it equals all rows.
                int loaded = listView1.Items.Count;

                if (loaded == 0 && _importLinesUsed.Count == 0)
                {
                    lblImportSummary.Text = string.Empty;
                    return;
                }

                string text = loaded.ToString() + (loaded == 1 ? StringTable.am() : StringTable.aM());

                if (_importLinesUsed.Count > 0)
                {
                    text = text + StringTable.aN() + _importLinesUsed.Count.ToString() + (_importLinesUsed.Count == 1 ? StringTable.aO() : StringTable.an()) + Environment.NewLine + _importLinesUsed[0].Replace(Environment.NewLine, StringTable.ao());
                    lblImportSummary.ForeColor = Color.FromArgb(176, 90, 20);
                }
                else
                    lblImportSummary.ForeColor = FormTheme.DarkAccentColor;

                lblImportSummary.Text = text;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Measures the text wrapped to the given width, then adds one line's height of a sample
        /// string as slack. For example, text wrapping to three 17-pixel lines gives 51 + 17 = 68.
        /// If measuring fails, it returns 40.
        /// </summary>
        private static int ReadableTextHeight(string text, Font font, int width)
        {
            try
            {
                int textHeight = TextRenderer.MeasureText(text, font, new Size(width, 0), TextFormatFlags.WordBreak).Height;
                Size sampleSize = TextRenderer.MeasureText(StringTable.aj(), font);
                return textHeight + sampleSize.Height;
            }
            catch
            {
                return 40;
            }
        }

        /// <summary>
        /// Setting DialogResult on a form shown with ShowDialog closes it with Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Makes a row for a message: image 0 if it has any attachment, else image 1. After the
        /// empty first cell come cells for the delivery date and time, the sender, the recipients
        /// and the subject. The message is added to mailList before anything can fail, and a
        /// failing property leaves the row partly filled but still returned.
        /// </summary>
        public ListViewItem BuildList(MapiMessage mail)
        {
            mailList.Add(mail);
            ListViewItem lstitem = new ListViewItem();
            try
            {
                if (mail.Attachments.Count >= 1)
                    lstitem.ImageIndex = 0;
                else
                    lstitem.ImageIndex = 1;

                lstitem.SubItems.Add(mail.DeliveryTime.ToLongDateString() + StringTable.aP() + mail.DeliveryTime.ToLongTimeString());
                lstitem.SubItems.Add(mail.SenderName);
                lstitem.SubItems.Add(mail.DisplayTo.ToString());
                lstitem.SubItems.Add(mail.Subject);
            }
            catch (Exception)
            {
            }
            return lstitem;
        }

        /// <summary>
        /// Disposes the components container, which owns the context menu and image list created
        /// with it, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the designer controls and wires their events. It runs before
        /// iListViewSelectedIndex is set, so the texts it takes from GetTargetTypeLabel are the
        /// default ones until ConfigureForIndex replaces them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchUsersExchange));
            this.cmnuFolder = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader_sender = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.label8 = new System.Windows.Forms.Label();
            this.txtDataFolder = new System.Windows.Forms.TextBox();
            this.btnLoadDataFolder = new System.Windows.Forms.Button();
            this.openTxtDialog = new System.Windows.Forms.OpenFileDialog();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnYes = new System.Windows.Forms.Button();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.tabWizard = new System.Windows.Forms.TabControl();
            this.tabSelectUsers = new System.Windows.Forms.TabPage();
            this.tabImport = new System.Windows.Forms.TabPage();
            this.tabWizard.SuspendLayout();
            this.tabSelectUsers.SuspendLayout();
            this.tabImport.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmnuFolder
            // 
            this.cmnuFolder.Name = "cmnuFolder";
            this.cmnuFolder.Size = new System.Drawing.Size(61, 4);
            // 
            // imageList1
            // 
            // The dialog's resources are not in the sources: without them the list and the load
            // button have no pictures and the window keeps the default icon.
            try
            {
                this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
                this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
                this.imageList1.Images.SetKeyName(0, "folder_with_attachment.gif");
                this.imageList1.Images.SetKeyName(1, "folder_with_note.gif");
                this.imageList1.Images.SetKeyName(2, "foldertree.gif");
            }
            catch { }
            // 
            // listView1
            // 
            this.listView1.AllowColumnReorder = true;
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listView1.CheckBoxes = true;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader_sender,
            this.columnHeader7});
            this.listView1.ContextMenuStrip = this.cmnuFolder;
            this.listView1.Font = new System.Drawing.Font(StringTable.aS(), 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.listView1.Location = new System.Drawing.Point(20, 41);
            this.listView1.Margin = new System.Windows.Forms.Padding(4);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.ShowItemToolTips = true;
            this.listView1.Size = new System.Drawing.Size(843, 464);
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.TabIndex = 20;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ItemActivate += new System.EventHandler(this.listView1_ItemActivate);
            // 
            // columnHeader_sender
            // 
            this.columnHeader_sender.Text = StringTable.aT();
            this.columnHeader_sender.Width = 360;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = StringTable.at();
            this.columnHeader7.Width = 460;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font(StringTable.aS(), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.ForeColor = System.Drawing.Color.Navy;
            this.label8.Location = new System.Drawing.Point(16, 35);
            this.label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(610, 23);
            this.label8.TabIndex = 23;
            this.label8.Text = StringTable.m() + GetTargetTypeLabel() + StringTable.N();
            // 
            // txtDataFolder
            // 
            this.txtDataFolder.BackColor = System.Drawing.Color.White;
            this.txtDataFolder.Font = new System.Drawing.Font(StringTable.aS(), 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtDataFolder.Location = new System.Drawing.Point(20, 68);
            this.txtDataFolder.Margin = new System.Windows.Forms.Padding(4);
            this.txtDataFolder.Multiline = true;
            this.txtDataFolder.Name = "txtDataFolder";
            this.txtDataFolder.Size = new System.Drawing.Size(738, 44);
            this.txtDataFolder.TabIndex = 133;
            // 
            // btnLoadDataFolder
            // 
            this.btnLoadDataFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLoadDataFolder.BackColor = System.Drawing.Color.Azure;
            this.btnLoadDataFolder.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnLoadDataFolder.FlatAppearance.BorderSize = 0;
            this.btnLoadDataFolder.Font = new System.Drawing.Font(StringTable.aS(), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLoadDataFolder.ForeColor = System.Drawing.Color.Black;
            try { this.btnLoadDataFolder.Image = ((System.Drawing.Image)(resources.GetObject("btnLoadDataFolder.Image"))); } catch { }
            this.btnLoadDataFolder.Location = new System.Drawing.Point(767, 66);
            this.btnLoadDataFolder.Margin = new System.Windows.Forms.Padding(4);
            this.btnLoadDataFolder.Name = "btnLoadDataFolder";
            this.btnLoadDataFolder.Size = new System.Drawing.Size(76, 48);
            this.btnLoadDataFolder.TabIndex = 135;
            this.btnLoadDataFolder.UseVisualStyleBackColor = false;
            this.btnLoadDataFolder.Click += new System.EventHandler(this.btnLoadDataFolder_Click);
            // 
            // openTxtDialog
            // 
            FileHelpers.SetFilter(this.openTxtDialog, StringTable.aW());
            // 
            // btnNo
            // 
            this.btnNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNo.BackColor = System.Drawing.Color.SteelBlue;
            this.btnNo.Font = new System.Drawing.Font(StringTable.aS(), 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNo.ForeColor = System.Drawing.Color.White;
            this.btnNo.ImageKey = "cancel";
            this.btnNo.Location = new System.Drawing.Point(557, 599);
            this.btnNo.Margin = new System.Windows.Forms.Padding(4);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(170, 53);
            this.btnNo.TabIndex = 141;
            this.btnNo.Text = StringTable.ax();
            this.btnNo.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnNo.UseVisualStyleBackColor = false;
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // btnYes
            // 
            this.btnYes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnYes.BackColor = System.Drawing.Color.SteelBlue;
            this.btnYes.Font = new System.Drawing.Font(StringTable.aS(), 13.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnYes.ForeColor = System.Drawing.Color.Gold;
            this.btnYes.ImageKey = "cancel";
            this.btnYes.Location = new System.Drawing.Point(746, 599);
            this.btnYes.Margin = new System.Windows.Forms.Padding(4);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(170, 53);
            this.btnYes.TabIndex = 140;
            this.btnYes.Text = StringTable.ay();
            this.btnYes.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnYes.UseVisualStyleBackColor = false;
            this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.AutoSize = true;
            this.chkSelectAll.BackColor = System.Drawing.Color.Transparent;
            this.chkSelectAll.Font = new System.Drawing.Font(StringTable.aS(), 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSelectAll.Location = new System.Drawing.Point(20, 13);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Size = new System.Drawing.Size(179, 24);
            this.chkSelectAll.TabIndex = 142;
            this.chkSelectAll.Text = StringTable.az();
            this.chkSelectAll.UseVisualStyleBackColor = false;
            this.chkSelectAll.CheckedChanged += new System.EventHandler(this.chkSelectAll_CheckedChanged);
            // 
            // lblInstructions
            // 
            this.lblInstructions.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblInstructions.Font = new System.Drawing.Font(StringTable.aS(), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInstructions.ForeColor = System.Drawing.Color.Blue;
            this.lblInstructions.Location = new System.Drawing.Point(16, 130);
            this.lblInstructions.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new System.Drawing.Size(315, 27);
            this.lblInstructions.TabIndex = 143;
            this.lblInstructions.Text = StringTable.Ba();
            this.lblInstructions.Click += new System.EventHandler(this.lblInstructions_Click);
            // 
            // tabWizard
            // 
            this.tabWizard.Controls.Add(this.tabSelectUsers);
            this.tabWizard.Controls.Add(this.tabImport);
            this.tabWizard.Font = new System.Drawing.Font(StringTable.aS(), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabWizard.Location = new System.Drawing.Point(24, 24);
            this.tabWizard.Name = "tabWizard";
            this.tabWizard.SelectedIndex = 0;
            this.tabWizard.Size = new System.Drawing.Size(892, 554);
            this.tabWizard.TabIndex = 144;
            // 
            // tabSelectUsers
            // 
            this.tabSelectUsers.BackColor = System.Drawing.Color.LightCyan;
            this.tabSelectUsers.Controls.Add(this.chkSelectAll);
            this.tabSelectUsers.Controls.Add(this.listView1);
            this.tabSelectUsers.Location = new System.Drawing.Point(4, 31);
            this.tabSelectUsers.Name = "tabSelectUsers";
            this.tabSelectUsers.Padding = new System.Windows.Forms.Padding(3);
            this.tabSelectUsers.Size = new System.Drawing.Size(884, 519);
            this.tabSelectUsers.TabIndex = 0;
            this.tabSelectUsers.Text = GetTargetTypeLabel() + StringTable.M();
            // 
            // tabImport
            // 
            this.tabImport.BackColor = System.Drawing.Color.LightCyan;
            this.tabImport.Controls.Add(this.lblInstructions);
            this.tabImport.Controls.Add(this.label8);
            this.tabImport.Controls.Add(this.txtDataFolder);
            this.tabImport.Controls.Add(this.btnLoadDataFolder);
            this.tabImport.ForeColor = System.Drawing.Color.Navy;
            this.tabImport.Location = new System.Drawing.Point(4, 31);
            this.tabImport.Name = "tabImport";
            this.tabImport.Padding = new System.Windows.Forms.Padding(3);
            this.tabImport.Size = new System.Drawing.Size(884, 519);
            this.tabImport.TabIndex = 1;
            this.tabImport.Text = StringTable.Bc();
            // 
            // SearchUsersExchange
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(947, 671);
            this.Controls.Add(this.tabWizard);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnYes);
            try { this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon"))); } catch { }
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(859, 718);
            this.Name = StringTable.Bd();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.BE();
            this.Load += new System.EventHandler(this.SearchUsersExchange_Load);
            this.Shown += new System.EventHandler(this.SearchUsersExchange_Shown);
            this.tabWizard.ResumeLayout(false);
            this.tabSelectUsers.ResumeLayout(false);
            this.tabSelectUsers.PerformLayout();
            this.tabImport.ResumeLayout(false);
            this.tabImport.PerformLayout();
            this.ResumeLayout(false);

        }

        private void btnLoadDataFolder_Click(object sender, EventArgs e)
        {
            try
            {
                // Any dialog result other than Cancel loads the chosen file.
                if (openTxtDialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
                {
                    txtDataFolder.Text = openTxtDialog.FileName;
                    this.LoadFormDataFolder(txtDataFolder.Text);
                }
            }
            catch {}
        }

        /// <summary>
        /// Replaces all rows with the lines of a text file, one "name,address" pair per line, and
        /// starts each loaded row checked. Blank lines are skipped without a note. The first line
        /// is dropped as a header when it starts, ignoring case, with one of three StringTable
        /// prefixes. Other lines must split into exactly two fields with both halves non-empty
        /// after trimming. For example, "A, B" gives name A and address B, while "A,B,C" has three
        /// fields and is recorded as skipped.
        /// </summary>
        private void LoadFormDataFolder(string path)
        {
            try
            {
                try
                {
                    // The file is read before anything is cleared. A file that cannot be read
                    // therefore leaves the previous rows in place and only shows the exception
                    // text.
                    string[] lines = File.ReadAllLines(path);
                    listView1.Items.Clear();
                    lstAccountName.Clear();
                    lstDisplayName.Clear();
                    _importLinesUsed.Clear();

                    for (int i = 0; i < lines.Length; i++)
                    {
                        string line = lines[i] == null ? string.Empty : lines[i].Trim();
                        if (line.Length == 0) continue;
                        if (i == 0 && (line.ToLower().StartsWith(StringTable.Be()) || line.ToLower().StartsWith(StringTable.BF()) || line.ToLower().StartsWith(StringTable.Bf())))
                            continue;

                        ListViewItem itm = new ListViewItem();
                        string[] tmpvalue = line.Split(new char[] { ',' });
                        if (tmpvalue.Length == 2)
                        {
                            string name = tmpvalue[0].Trim();
                            string email = tmpvalue[1].Trim();
                            if (name.Length == 0 || email.Length == 0)
                            {
                                // The line number passed is 1-based, and the reason says which
                                // half was empty; an empty name is reported before an empty
                                // address.
                                RecordImportSkip(i + 1, line, name.Length == 0 ? StringTable.Bg() : StringTable.BG());
                                continue;
                            }
                            lstDisplayName.Add(name);
                            lstAccountName.Add(email);
                            itm.Text = name;
                            itm.SubItems.Add(email);
                            itm.Tag = new string[] { name, email };
                            itm.Checked = true;

                            if (!listView1.Items.Contains(itm))
                            {
                                listView1.Items.Add(itm);
                                itm.ImageIndex = 2;
                            }
                        }
                        else
                            RecordImportSkip(i + 1, line, StringTable.BH());
                    }
                }
                catch (Exception exc)
                {
                    System.Windows.Forms.MessageBox.Show(exc.Message, strMessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
            }
            catch
            {
            }

            // These steps run even after a read error. The snapshot must be taken before the
            // filter is cleared, because any rebuild the filter triggers works from _allItems.
            // Clearing the filter makes every new row visible before the columns and both
            // summaries are refreshed.
            CaptureListItems();
            if (txtFilter != null)
                txtFilter.Text = string.Empty;
            listView1_Resize(listView1, EventArgs.Empty);
            UpdateSelectionSummary();
            UpdateImportSummary();

            // With no rows, a warning lists every recorded skip note, or a general explanation
            // when nothing was skipped, followed by a hint ending in the source mailbox word. With
            // rows, the selection tab is brought to the front.
            if (listView1.Items.Count == 0)
            {
                string warning = StringTable.Bh();
                if (_importLinesUsed.Count > 0)
                    warning = warning + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine + Environment.NewLine, _importLinesUsed.ToArray());
                else
                    warning = warning + Environment.NewLine + Environment.NewLine + StringTable.BI();
                warning = warning + Environment.NewLine + Environment.NewLine + StringTable.Bi() + Environment.NewLine + StringTable.BJ() + GetSourceMailboxWord();
                System.Windows.Forms.MessageBox.Show(this, warning, StringTable.Bj(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            else
                tabWizard.SelectedIndex = 0;
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            string message = StringTable.BK();
            MessageBoxButtons messagebtnyn = MessageBoxButtons.YesNo;

            DialogResult dr = MessageBox.Show(message, strMessageBoxCaption, messagebtnyn, System.Windows.Forms.MessageBoxIcon.Question);

            // Only a Yes answer closes the dialog and records 1; No leaves it open.
            if (dr == DialogResult.Yes)
            {
                this.Close();
                iButtonPressed = 1;
            }

        }

        /// <summary>
        /// Collects the Tag pairs of checked rows in their original order, skipping any row whose
        /// Tag is not a string array of at least two items. It closes with iButtonPressed 2 only
        /// when at least one account was gathered. Otherwise it warns, with a separate message for
        /// indexes 30 and 31, and leaves the dialog open.
        /// </summary>
        private void btnYes_Click(object sender, EventArgs e)
        {
            strAccountsSelected.Clear();
            strUserName.Clear();

            // All rows are read, so checked rows hidden by the filter are returned as well.
            for (int i = 0; i < _allItems.Count; i++)
            {
                if (_allItems[i].Checked)
                {
                    string[] pair = _allItems[i].Tag as string[];
                    if (pair != null && pair.Length >= 2)
                    {
                        strUserName.Add(pair[0]);
                        strAccountsSelected.Add(pair[1]);
                    }
                }
            }

            if (strAccountsSelected.Count > 0)
            {
                iButtonPressed = 2;
                this.Close();
            }
            else
            {
                string message=string.Empty;
                if (iListViewSelectedIndex == 30 || iListViewSelectedIndex == 31)
                    message = StringTable.Bk();
                else
                    message = StringTable.BL() + GetTargetTypeLabel() + StringTable.Bl();

                MessageBoxButtons messagebtn = MessageBoxButtons.OK;                
                MessageBox.Show(message, strMessageBoxCaption, messagebtn, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Applies the box state to the visible rows only, so with a filter typed just the matching
        /// rows change; Indeterminate counts as checked. The flag stops listView1_ItemChecked from
        /// refreshing the summary once per row, and it is refreshed once afterwards.
        /// </summary>
        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            if (_updatingChecks) return;

            bool targetChecked = (chkSelectAll.CheckState != CheckState.Unchecked);

            _updatingChecks = true;
            listView1.BeginUpdate();
            try
            {
                for (int i = 0; i < listView1.Items.Count; i++)
                    listView1.Items[i].Checked = targetChecked;
            }
            finally
            {
                listView1.EndUpdate();
                _updatingChecks = false;
            }

            UpdateSelectionSummary();
        }


        private void lblInstructions_Click(object sender, EventArgs e)
        {
            // Opened through the shell, so the system chooses the program that handles the
            // StringTable.BM() text.
            Process.Start(new ProcessStartInfo(StringTable.BM()) { UseShellExecute = true });
        }

        /// <summary>
        /// Wired to Load in InitializeComponent but does nothing; all setup happens in the
        /// constructor.
        /// </summary>
        private void SearchUsersExchange_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wired to ItemActivate; activating a row has no effect beyond its normal selection.
        /// </summary>
        private void listView1_ItemActivate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wired to Shown and does nothing; the window has already been sized by RestoreUI.
        /// </summary>
        private void SearchUsersExchange_Shown(object sender, EventArgs e)
        {
        }
    }
}
