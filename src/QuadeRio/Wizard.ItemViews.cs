/*
 * Drives a mail-browsing wizard form: it builds a folder tree from PST folder data, lays out grid
 * columns for each folder kind, opens a Notes database for the selected tree node, and renders the
 * chosen item's details, preview and attachment names. OpenSelectedItem resolves a file path from
 * the selected node's tags, opens the Domino session and database, chooses a column layout from
 * the folder's name suffix or image index, and then starts a background thread through the session
 * context. ShowMessageDetails later uses the same currentFolder and selectedFolderIndex fields,
 * with folderPaths, mapiTasks and gridTasks rows, to choose between its task, calendar, contact
 * and mail branches. The tree check logic uses the hasErrors field as a re-entrancy guard, so
 * check changes made in code do not trigger propagation again. Nearly every step sits in its own
 * try block with an empty catch, so a failure skips that step without interrupting the rest.
 */
#region " Using <NameSpaces> "

using App.Icons;
using App.Strings;
using Aspose.Email;
using Aspose.Email.Calendar;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Domino;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

#endregion // </NameSpaces>

namespace QuadeRio
{
    #region " Namespace  "

    public partial class Wizard : System.Windows.Forms.Form
    {
        #region " For "

        /// <summary>
        /// Returns a translucent dark-blue bitmap of the requested size, cached in iconCache under
        /// the width, a separator string and the height. For example, two items that are both 80 by
        /// 24 get the same Bitmap instance, so a caller must not dispose a returned bitmap while
        /// other items may still show it.
        /// </summary>
        private System.Drawing.Bitmap CreateOverlayBitmap(int width, int height)
        {
            // The Bitmap constructor throws on a zero or negative size, so such sizes return null
            // instead, and the caller then sets no background image.
            if (width <= 0 || height <= 0) return null;
            string key = width.ToString() + StringTable.Qr() + height.ToString();
            // A cached null entry is treated as a miss, and a new bitmap is built and stored over
            // it.
            if (iconCache.TryGetValue(key, out System.Drawing.Bitmap bitmap) && bitmap != null) return bitmap;
            bitmap = new System.Drawing.Bitmap(width, height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(150, System.Drawing.Color.DarkBlue)))
            {
                graphics.FillRectangle(brush, 0, 0, width, height);
            }
            iconCache[key] = bitmap;
            return bitmap;
        }

        /// <summary>
        /// Hover handler that covers a ToolStripItem with an overlay sized to the item's current
        /// bounds. A sender that is not a ToolStripItem, or an item that is disabled, is left
        /// unchanged, and any exception is swallowed.
        /// </summary>
        private void ApplyItemBackground(object sender, System.EventArgs e)
        {
            try
            {
                System.Windows.Forms.ToolStripItem item = sender as System.Windows.Forms.ToolStripItem;
                if (item == null || !item.Enabled) return;
                item.BackgroundImage = CreateOverlayBitmap(item.Width, item.Height);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Counterpart of ApplyItemBackground. It clears the image without checking Enabled, so an
        /// item that was disabled while highlighted still loses its overlay.
        /// </summary>
        private void ClearItemBackground(object sender, System.EventArgs e)
        {
            try
            {
                System.Windows.Forms.ToolStripItem item = sender as System.Windows.Forms.ToolStripItem;
                if (item != null) item.BackgroundImage = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Depth-first count of checked nodes at every level. A parent and its children are counted
        /// independently, so a checked folder with two checked subfolders counts as 3. A null
        /// collection counts as 0.
        /// </summary>
        private int CountCheckedNodes2(System.Windows.Forms.TreeNodeCollection nodes)
        {
            int count = 0;
            if (nodes == null) return 0;
            foreach (System.Windows.Forms.TreeNode item in nodes)
            {
                if (item.Checked) count++;
                count += CountCheckedNodes2(item.Nodes);
            }
            return count;
        }

        /// <summary>
        /// Enables aboutLabel only while at least one tree node is checked, and sets its color and
        /// tooltip to match. When called from a worker thread, it re-invokes itself on the
        /// toolStrip's UI thread and returns, so the control updates always run on the thread that
        /// owns the controls.
        /// </summary>
        private void RefreshSelectionState()
        {
            try
            {
                if (aboutLabel == null || treeViewLeftMenu == null) return;
                // If toolStrip is null, no marshalling check is done and the update runs on
                // whichever thread called this method.
                if (toolStrip != null && toolStrip.InvokeRequired)
                {
                    toolStrip.Invoke(new System.Windows.Forms.MethodInvoker(RefreshSelectionState));
                    return;
                }
                int checkedCount = CountCheckedNodes2(treeViewLeftMenu.Nodes);
                bool hasSelection = checkedCount > 0;
                aboutLabel.Enabled = hasSelection;
                aboutLabel.BackColor = hasSelection ? headerColor : System.Drawing.Color.Transparent;
                // Dropping the background image also removes any hover overlay that
                // ApplyItemBackground placed while the label was enabled.
                if (!hasSelection) aboutLabel.BackgroundImage = null;
                // The tooltip joins a prefix, the count and a singular or plural suffix: a count
                // of 1 uses aEo, a count of 5 uses aEO, and a count of 0 replaces the whole text
                // with aEg.
                aboutLabel.ToolTipText = hasSelection ? StringTable.aEn() + checkedCount.ToString() + (checkedCount == 1 ? StringTable.aEo() : StringTable.aEO()) : StringTable.aEg();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Create new Datatable For display Contact data from PST File
        /// </summary>
        public void MakeContactDatatable()
        {
            // Adds the twelve contact columns, each with the same string as name and header, and
            // skips any that already exist, so repeated calls add nothing. The order matters: the
            // contact preview in ShowMessageDetails reads cells by position 1 to 11, and the
            // presence of the last column, acO, is how it recognises this layout.
            try
            {
                if (!gridTasks.Columns.Contains(StringTable.acj()))
                {
                    gridTasks.Columns.Add(StringTable.acj(), StringTable.acj());
                }
                if (!gridTasks.Columns.Contains(StringTable.oX()))
                {
                    gridTasks.Columns.Add(StringTable.oX(), StringTable.oX());
                }
                if (!gridTasks.Columns.Contains(StringTable.acL()))
                {
                    gridTasks.Columns.Add(StringTable.acL(), StringTable.acL());
                }
                if (!gridTasks.Columns.Contains(StringTable.ack()))
                {
                    gridTasks.Columns.Add(StringTable.ack(), StringTable.ack());
                }
                if (!gridTasks.Columns.Contains(StringTable.CB()))
                {
                    gridTasks.Columns.Add(StringTable.CB(), StringTable.CB());
                }
                if (!gridTasks.Columns.Contains(StringTable.acl()))
                {
                    gridTasks.Columns.Add(StringTable.acl(), StringTable.acl());
                }
                if (!gridTasks.Columns.Contains(StringTable.Pa()))
                {
                    gridTasks.Columns.Add(StringTable.Pa(), StringTable.Pa());
                }
                if (!gridTasks.Columns.Contains(StringTable.acM()))
                {
                    gridTasks.Columns.Add(StringTable.acM(), StringTable.acM());
                }
                if (!gridTasks.Columns.Contains(StringTable.acm()))
                {
                    gridTasks.Columns.Add(StringTable.acm(), StringTable.acm());
                }
                if (!gridTasks.Columns.Contains(StringTable.acN()))
                {
                    gridTasks.Columns.Add(StringTable.acN(), StringTable.acN());
                }
                if (!gridTasks.Columns.Contains(StringTable.acn()))
                {
                    gridTasks.Columns.Add(StringTable.acn(), StringTable.acn());
                }
                if (!gridTasks.Columns.Contains(StringTable.acO()))
                {
                    gridTasks.Columns.Add(StringTable.acO(), StringTable.acO());
                }
                // Column widths are refitted after the set of columns changes.
                FormTheme.FitGridColumns(gridTasks);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Recursively adds one tree node for a PST folder under the last node of the given
        /// collection, then adds that folder's subfolders beneath the new branch. The basedir field
        /// carries the parent folder's display name down into the next AddNode call.
        /// </summary>
        public void MakeTreeViewMenu(Aspose.Email.Storage.Pst.FolderInfo folderInfo, Aspose.Email.Storage.Pst.PersonalStorage pst, System.Windows.Forms.TreeNodeCollection node, int nodepos)
        {
            // Finds the last existing node by indexing until the collection throws. The caller's
            // nodepos is overwritten.
            int index;
            for (index = 0; index <= node.Count; index++)
            {
                try
                {
                    // Reading a position equal to Count throws, so the catch always fires there.
                    // With 3 nodes, index 3 throws and nodepos becomes 2. With an empty
                    // collection, nodepos becomes -1, and node[nodepos] below throws out of this
                    // method, because no try surrounds it.
                    string bar = node[index].Text;
                }
                catch
                {
                    nodepos = index - 1;
                    // Setting index past the collection's count ends the loop after the first
                    // missing position.
                    index = node.Count + 1;
                }
            }
            string parentDir = basedir;
            System.Windows.Forms.TreeNodeCollection childNodes = node[nodepos].Nodes;
            // Node text is the display name, the di string, the item count and the Cu string
            // concatenated. For example, a folder with 42 items produces name + di + "42" + Cu.
            object[] textParts = { folderInfo.DisplayName, StringTable.di(), folderInfo.ContentCount, StringTable.Cu() };
            if (folderInfo.DisplayName.Length == 0)
            {
                // A folder with an empty display name gets the aEP placeholder, so the node never
                // has a blank label.
                textParts = new object[] { StringTable.aEP(), StringTable.di(), folderInfo.ContentCount, StringTable.Cu() };
            }

            AddNode(parentDir, childNodes, string.Concat(textParts), folderInfo);
            if (folderInfo.HasSubFolders)
            {
                // A display name equal to aEp is mapped to an empty base directory for its
                // children.
                basedir = folderInfo.DisplayName;
                if (basedir == StringTable.aEp()) basedir = string.Empty;
                // The nodepos passed into the recursive call is recalculated at the start of each
                // call, so only the collection argument affects where the child goes. basedir is
                // not restored after a subfolder's subtree returns, so a later sibling receives
                // whatever value the earlier subtree left, which is empty after a leaf.
                List<Aspose.Email.Storage.Pst.FolderInfo> subFolders = folderInfo.GetSubFolders();
                foreach (Aspose.Email.Storage.Pst.FolderInfo subfolder in subFolders)
                    MakeTreeViewMenu(subfolder, pst, node[nodepos].Nodes, nodepos);
            }
            else
            {
                // Leaf folders reset basedir to empty.
                basedir = string.Empty;
            }
        }


        private void ApplyLicense()
        {
            try
            {
                // Decodes a Base64 string from the string table into UTF-8 text, turns it back
                // into bytes in a memory stream, and hands that stream to Aspose.Email's
                // License.SetLicense. Any failure, whether bad Base64 or a rejected stream, is
                // swallowed, and no license is applied by this call.
                byte[] bytes = System.Convert.FromBase64String(StringTable.aEQ());
                string licenseText = System.Text.Encoding.UTF8.GetString(bytes);
                System.IO.MemoryStream licenseStream = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(licenseText));
                Aspose.Email.License m_License = new Aspose.Email.License();
                m_License.SetLicense(licenseStream);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Opens the data behind the selected tree node and prepares the grid for it. This runs
        /// only when defaultFolder is already non-empty. It rebuilds the file path from node tags,
        /// opens a Notes session and database, picks a column layout, and starts the background
        /// thread. Any exception that reaches the outer catch ends the method silently.
        /// </summary>
        private void OpenSelectedItem()
        {
            FileLogger.InitializeLogFile(logFileName);
            try
            {
                if (!(defaultFolder == string.Empty))
                {
                    SessionInfoContext context = new SessionInfoContext();
                    context.owner = this;
                    folderNames.Clear();
                    // folderNames is filled from the selected node up to the root. A null
                    // SelectedNode or a node with a null Tag throws here and the whole method does
                    // nothing.
                    folderNames.Add(treeViewLeftMenu.SelectedNode.Tag.ToString());
                    for (System.Windows.Forms.TreeNode parentNode = treeViewLeftMenu.SelectedNode.Parent; parentNode != null; parentNode = parentNode.Parent)
                        folderNames.Add(parentNode.Tag.ToString());
                    string path = string.Empty;
                    string filePath = string.Empty;
                    int index;
                    // Walks from the root tag down, appending one tag at a time and testing
                    // whether the result is an existing file. For tags A, B, C, it tests "A", then
                    // "A"+sep+"B", then "A"+sep+"B"+sep+"C", and stops at the first path that
                    // exists.
                    for (index = folderNames.Count - 1; index >= 0; index--)
                    {
                        string part = folderNames[index];
                        path = path + part;
                        if (System.IO.File.Exists(path))
                        {
                            filePath = path;
                            break;
                        }
                        else
                        {
                            // The separator is not appended after the selected node's own tag,
                            // which sits at index 0.
                            if (index != 0) path = path + StringTable.BQ();
                        }
                    }

                    // If no prefix names an existing file, defaultFolder is kept and nothing else
                    // happens.
                    if (filePath.Length > 0) defaultFolder = filePath;
                    else return;
                    // These two fields are the shared state that both the routing below and
                    // ShowMessageDetails use to decide the folder kind.
                    currentFolder = treeViewLeftMenu.SelectedNode.Tag.ToString();
                    selectedFolderIndex = treeViewLeftMenu.SelectedNode.ImageIndex;
                    FileLogger.WriteLine(StringTable.aEq() + currentFolder + StringTable.aER() + selectedFolderIndex.ToString());
                    // Clearing the columns first means the Contains guards in the layout methods
                    // add a fresh set in their fixed order. The contact preview depends on that
                    // order.
                    gridTasks.Rows.Clear();
                    gridTasks.Columns.Clear();
                    context.session = null;
                    string error;
                    // On a false result, the out message is shown in a top-most box, the progress
                    // indicator is hidden, and no session is created.
                    if (!MailboxValidator.A(out error))
                    {
                        TopMostMessageBox.Show(error, messageCaption, MessageBoxButtons.OK);
                        HideProgress();
                        return;
                    }

                    FileLogger.InitializeLogFile(logFileName);


                    FileLogger.WriteLine(StringTable.aEr());
                    // Creates the Domino COM session, initializes it with the Eb string, and logs
                    // its version, platform and user name through the context's getters.
                    context.session = new NotesSessionClass();

                    FileLogger.WriteLine(StringTable.aES());
                    context.session.Initialize(StringTable.Eb());

                    FileLogger.WriteLine(StringTable.aEs());

                    FileLogger.LogInvocation(StringTable.Ox(), context.GetNotesVersion);
                    FileLogger.LogInvocation(StringTable.aET(), context.GetPlatform);
                    FileLogger.LogInvocation(StringTable.OY(), context.GetCommonUserName);
                    // The session is also kept in notesSession, so it stays reachable after this
                    // method returns.
                    notesSession = context.session;

                    // Open the database
                    try
                    {
                        FileLogger.WriteLine(StringTable.aEt());
                        // The server argument is the Eb string and the path is the resolved file.
                        // The false third argument asks Domino not to create the database if it
                        // cannot be opened.
                        dbLOTUS = context.session.GetDatabase(StringTable.Eb(), defaultFolder, false);
                        FileLogger.WriteLine(StringTable.aEU() + (dbLOTUS is null ? StringTable.aEV() : StringTable.aEu()));
                        FileLogger.LogInvocation(StringTable.aEv(), GetDatabaseOpenState);

                        // Open the database if it is not open yet
                        try
                        {
                            // First attempt to open: a failure is logged with the exception type
                            // and message, and dbLOTUS is cleared to null.
                            if (dbLOTUS != null && !dbLOTUS.IsOpen)
                            {
                                FileLogger.WriteLine(StringTable.aEW());
                                dbLOTUS.Open();
                                FileLogger.WriteLine(StringTable.aEw());
                            }
                        }
                        catch (Exception ex)
                        {
                            FileLogger.WriteLine(StringTable.aEX() +
                                ex.GetType().Name + StringTable.Ce() +
                                ex.Message);

                            dbLOTUS = null;
                        }

                        // Open the database if it is not open yet
                        try
                        {
                            // Second, silent attempt. It only does something when the first Open
                            // returned without throwing but left the database closed; after a
                            // logged failure, dbLOTUS is already null.
                            if (dbLOTUS != null && !dbLOTUS.IsOpen)
                                dbLOTUS.Open();
                        }
                        catch
                        {
                            dbLOTUS = null;
                        }
                    }
                    catch
                    {
                        // A failure here returns before any columns are added or the thread is
                        // started, so the grid is left with no columns.
                        return;
                    }

                    // Calendar and Task folder
                    if (currentFolder.ToLower().EndsWith(StringTable.CachedString930()) || selectedFolderIndex == 18)
                    {
                        ShowCalendar();
                    }
                    // Calendar
                    else if (currentFolder.ToLower().EndsWith(StringTable.CP()) || selectedFolderIndex == 2)
                    {
                        ShowCalendar();
                    }
                    // Contact
                    else if (currentFolder.ToLower().EndsWith(StringTable.CachedString928()) || currentFolder.ToLower().EndsWith(StringTable.oi()) || currentFolder.ToLower().EndsWith(StringTable.oI()) || selectedFolderIndex == 3)
                    {
                        MakeContactDatatable();
                    }
                    // Inbox, Draft, Trash etc.
                    else
                    {
                        ShowInboxData();
                    }

                    browseButton.Visible = true;
                    // progressValue is incremented before it is copied into the context, so each
                    // run hands the thread a new page index.
                    context.pageIndex = ++progressValue;
                    searchThread = new System.Threading.Thread(context.InvokeOwnerAction);
                    // A background thread does not keep the process alive once the form's
                    // foreground threads have exited.
                    searchThread.IsBackground = true;
                    searchThread.Start();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows filterBox when itemList is empty and itemList when it has items, so only one of
        /// the two is visible at a time. It also puts the item count in the tab title and selects
        /// the first item, if there is one.
        /// </summary>
        private void UpdateItemListVisibility()
        {
            try
            {
                if (itemList == null) return;
                int itemCount = itemList.Items.Count;
                FormTheme.SetTabTitleCount(this, itemCount);
                if (filterBox != null) filterBox.Visible = itemCount == 0;
                itemList.Visible = itemCount != 0;
                if (itemCount > 0) itemList.SelectedIndex = 0;
            }
            catch
            {
            }
        }


        /// <summary>
        /// Renders one item's details into the header labels, preview browser and attachment list.
        /// dataRow indexes folderPaths, or mapiTasks for tasks, and dataGridPos indexes gridTasks
        /// rows. Each stage has its own try block, so a failure in one stage still lets the later
        /// stages run. The finally block disposes the loaded messages, the contact and the
        /// calendar.
        /// </summary>
        private void ShowMessageDetails(int dataRow, int dataListBox, int dataGridPos)
        {
            MailMessage mail = null;
            MapiMessage mapimail = null;
            MapiContact mapicontact = null;
            MapiCalendar mapicalendar = null;
            MapiTask mapitask = null;
            try
            {
                Aspose.Email.Calendar.Appointment appointment = null;
                bool blnHideDetailPreferences = false;

                string tempMsgPath = tempFolder;
                // The temporary HTML file path is built from this prefix. For row 7, it becomes
                // tempFolder + od + BQ + "7" + Ql.
                tempMsgPath += StringTable.od();

                try
                {
                    // The attachment list is cleared first, so names left from the previous item
                    // do not stay visible if the later steps fail.
                    if (itemList != null)
                        itemList.Items.Clear();

                    UpdateItemListVisibility();
                }
                catch { }

                // Image index 18 is checked before the calendar test, so that node loads a task
                // from mapiTasks even if its name also matches the calendar suffix.
                if (selectedFolderIndex == 18)
                {
                    mapitask = mapiTasks[dataRow];
                }
                // Calendar Folder
                else
                        if (currentFolder.ToLower().EndsWith(StringTable.CP()) || selectedFolderIndex == 2)
                {
                    try
                    {
                        // The appointment is loaded from its file and converted into a
                        // MapiCalendar, which the subject and preview steps read.
                        appointment = Appointment.Load(folderPaths[dataRow]);
                        if (appointment != null)
                            mapicalendar = new MapiCalendar(
                                appointment.Location,  //location = Aspose.Email.Mapi.MapiCalendar.Location
                                appointment.Summary,   //subject = Aspose.Email.Mapi.MapiCalendar.Subject
                                appointment.Description, //body = Aspose.Email.Mapi.MapiCalendar.Body
                                appointment.StartDate,
                                appointment.EndDate
                                );
                    }
                    catch { }
                }
                // Contact Folder
                else if (currentFolder.ToLower().EndsWith(StringTable.CachedString928()) || currentFolder.ToLower().EndsWith(StringTable.oi()) || currentFolder.ToLower().EndsWith(StringTable.oI()) || selectedFolderIndex == 3)
                {
                    try
                    {
                        // A contact is read from its vCard, saved again as a vCard to a temporary
                        // file, and then loaded as a MailMessage. This gives the contact a
                        // mapimail, so the mail-style header steps below also run for contacts.
                        string tempVcfPath = tempFolder;
                        tempVcfPath += StringTable.PG() + StringTable.LoadText526();

                        //save it in vcard format to read returned map contact
                        if (File.Exists(tempVcfPath))
                            File.Delete(tempVcfPath);

                        mapicontact = MapiContact.FromVCard(folderPaths[dataRow]);

                        //save the returned mapi contact as Vcf
                        mapicontact.Save(tempVcfPath, ContactSaveFormat.VCard);

                        mail = MailMessage.Load(tempVcfPath);
                        mapimail = MapiMessage.FromMailMessage(mail, MapiConversionOptions.UnicodeFormat);
                    }
                    catch { }
                }
                // Mail and Inbox, Draft, Trash etc. Folder
                else
                {
                    try
                    {
                        mail = MailMessage.Load(folderPaths[dataRow]);
                        mapimail = MapiMessage.FromMailMessage(mail, MapiConversionOptions.UnicodeFormat);
                    }
                    catch { }
                }

                // Is Task or Clendar Subjects Data List Update
                try
                {
                    // The subject goes into selectedItems and pageLabel. In the mail path, a null
                    // mapimail throws here, the empty catch absorbs it, and the label keeps its
                    // previous text.
                    if (currentFolder.ToLower().EndsWith(StringTable.CP()) || selectedFolderIndex == 2)
                    {
                        if (mapicalendar != null)
                        {
                            selectedItems.Add(mapicalendar.Subject);
                            pageLabel.Text = mapicalendar.Subject; // Başlık - Subject
                            MarkLabelDirty(ref pageLabel);
                        }
                    }
                    else
                    {
                        if (mapitask != null)
                        {
                            if (mapitask != null)
                            {
                                selectedItems.Add(mapitask.Subject);
                                pageLabel.Text = mapitask.Subject; // Başlık - Subject
                                MarkLabelDirty(ref pageLabel);
                            }
                        }
                        else
                        {
                            // Normal Mail List | Inbox, Draft, Trash etc.
                            selectedItems.Add(mapimail.Subject);
                            pageLabel.Text = mapimail.Subject; // Başlık - Subject
                            MarkLabelDirty(ref pageLabel);
                        }
                    }
                }
                catch { }


                try
                {
                    // is Mail List
                    if (!currentFolder.ToLower().EndsWith(StringTable.CP()) && selectedFolderIndex != 2 && mapitask == null)
                    {
                        // The recipient, sender and copy labels are filled for every item that is
                        // neither a calendar item nor a task, which includes contacts.
                        fromLabel.Text = GetCommonNames(mapimail.DisplayTo); // Kime - For
                        MarkLabelDirty(ref fromLabel);
                    }
                }
                catch { }

                try
                {
                    // is Mail List
                    if (!currentFolder.ToLower().EndsWith(StringTable.CP()) && selectedFolderIndex != 2 && mapitask == null)
                    {
                        string senderName = GetCommonName(mapimail.SenderName);
                        // Sender formatting: with no e-mail address, only the name is shown. With
                        // an empty name, or a name equal to the address ignoring case, only the
                        // address is shown. Otherwise the result is name + aEy + address + MP.
                        string senderEmailAddress = mapimail.SenderEmailAddress == null ? string.Empty : mapimail.SenderEmailAddress.Trim();

                        if (senderEmailAddress.Length == 0)
                            toLabel.Text = senderName; // Gönderen  - From
                        else if (senderName.Length == 0 || String.Compare(senderName, senderEmailAddress, true) == 0)
                            toLabel.Text = senderEmailAddress; // Gönderen  - From
                        else
                            toLabel.Text = senderName + StringTable.aEy() + senderEmailAddress + StringTable.MP(); // Gönderen  - From

                        MarkLabelDirty(ref toLabel);
                    }
                }
                catch { }

                try
                {
                    // is Mail List
                    if (!currentFolder.ToLower().EndsWith(StringTable.CP()) && selectedFolderIndex != 2 && mapitask == null)
                    {
                        subtitleLabel.Text = GetCommonNames(mapimail.DisplayCc);
                        MarkLabelDirty(ref subtitleLabel);

                        if (noticeValueLabel != null)
                        {
                            string dateOfReceived = string.Empty;

                            try
                            {
                                // The received date is taken from the grid's acK cell when that
                                // row and column exist. Otherwise it falls back to DeliveryTime,
                                // then to ClientSubmitTime when DeliveryTime is MinValue,
                                // formatted with aCN. If both times are MinValue, the label is
                                // left empty.
                                if (dataGridPos >= 0 && gridTasks != null && dataGridPos < gridTasks.Rows.Count && gridTasks.Columns.Contains(StringTable.acK()))
                                {
                                    object oRec = gridTasks.Rows[dataGridPos].Cells[StringTable.acK()].Value;
                                    if (oRec != null)
                                        dateOfReceived = oRec.ToString().Trim();
                                }
                            }
                            catch { }

                            if (dateOfReceived.Length == 0)
                            {
                                try
                                {
                                    DateTime dtReceived = mapimail.DeliveryTime;
                                    if (dtReceived == DateTime.MinValue)
                                        dtReceived = mapimail.ClientSubmitTime;

                                    if (dtReceived != DateTime.MinValue)
                                        dateOfReceived = dtReceived.ToString(StringTable.aCN());
                                }
                                catch { }
                            }

                            noticeValueLabel.Text = dateOfReceived;
                        }

                        RefreshLayout();
                    }
                }
                catch { }

                try
                {
                    // An out-of-range grid row returns from the whole method, through the finally
                    // block, so the attachment stage below is skipped and the list stays cleared.
                    if (dataGridPos < 0 || dataGridPos >= gridTasks.Rows.Count)
                        return;

                    DataGridViewRow gridRow = gridTasks.Rows[dataGridPos];

                    // if Calendar Folder
                    if ((currentFolder.ToLower().EndsWith(StringTable.CP()) || selectedFolderIndex == 2) && mapicalendar != null)
                    {
                        htmlSourceBox.Visible = false;

                        int occurrences = 0;
                        string recurrenceEnd = string.Empty;
                        try
                        {
                            if (appointment != null && appointment.Recurrence != null)
                            {
                                // The occurrence count and recurrence end date are read only when
                                // a recurrence exists. An end date of MinValue leaves
                                // recurrenceEnd empty.
                                occurrences = appointment.Recurrence.Occurs;
                                DateTime recurrenceEndDate = appointment.Recurrence.EndDate;
                                if (recurrenceEndDate != DateTime.MinValue)
                                    recurrenceEnd = recurrenceEndDate.ToString(StringTable.aCN());
                            }
                        }
                        catch { }

                        string organizer = string.Empty;
                        string attendees = string.Empty;
                        string optionalAttendees = string.Empty;
                        string location = string.Empty;
                        string description = string.Empty;
                        try
                        {
                            if (appointment != null)
                            {
                                organizer = FormatAddress(appointment.Organizer);
                                attendees = FormatAddressList(appointment.Attendees);
                                optionalAttendees = FormatAddressList(appointment.OptionalAttendees);
                                location = appointment.Location;
                                description = appointment.Description;
                            }
                        }
                        catch { }

                        if (string.IsNullOrEmpty(location))
                            location = mapicalendar.Location;

                        HtmlBuilder calendarInfoList = new HtmlBuilder(mapicalendar.Subject);
                        // BuildHeaderFields returns label and value pairs, with the label at index
                        // 0 and the value at index 1.
                        List<string[]> calendarFields = BuildHeaderFields(FormatDate(mapicalendar.StartDate), FormatDate(mapicalendar.EndDate), occurrences, recurrenceEnd, location, organizer, attendees, optionalAttendees);
                        for (int fieldIndex = 0; fieldIndex < calendarFields.Count; fieldIndex++)
                            calendarInfoList.AddField(calendarFields[fieldIndex][0], calendarFields[fieldIndex][1]);

                        if (string.IsNullOrEmpty(description))
                            description = mapicalendar.Body;

                        calendarInfoList.AddMultilineField(StringTable.aEZ(), description);
                        HtmlBuilder.SetDocument(previewBrowser, calendarInfoList.Render());
                    }
                    // if Task Folder
                    else if (mapitask != null) //if Task Folder
                    {
                        htmlSourceBox.Visible = false;

                        string statusText = string.Empty;
                        // Status control
                        if (mapitask.Status == MapiTaskStatus.Completed)
                            statusText = StringTable.aEz();
                        else if (mapitask.Status == MapiTaskStatus.Deferred)
                            statusText = StringTable.aeA();
                        else if (mapitask.Status == MapiTaskStatus.InProgress)
                            statusText = StringTable.aea();
                        else if (mapitask.Status == MapiTaskStatus.NotStarted)
                            statusText = StringTable.aeB();
                        else if (mapitask.Status == MapiTaskStatus.WaitingOnOthers)
                            statusText = StringTable.aeb();

                        HtmlBuilder taskDynamicInfoList = new HtmlBuilder(mapitask.Subject);
                        taskDynamicInfoList.AddField(StringTable.aeC(), statusText); // Status
                        taskDynamicInfoList.AddField(StringTable.aCk(), mapitask.StartDate); // Ops. Start Date
                        taskDynamicInfoList.AddField(StringTable.aCL(), mapitask.DueDate); // Ops. Due Date
                        taskDynamicInfoList.AddMultilineField(StringTable.CachedString936(), mapitask.Body); // Message Body
                        HtmlBuilder.SetDocument(previewBrowser, taskDynamicInfoList.Render());
                    }
                    else if (!gridTasks.Columns.Contains(StringTable.acO()))
                    {
                        // if Mail List
                        string tempMsgPathWithExtension = tempMsgPath + StringTable.BQ() + dataRow.ToString() + StringTable.Ql();
                        HtmlSaveOptions options = new HtmlSaveOptions();

                        if (File.Exists(tempMsgPathWithExtension))
                            File.Delete(tempMsgPathWithExtension);

                        mapimail.Save(tempMsgPathWithExtension, options);

                        string htmlBody = string.Empty;
                        string textBody = string.Empty;

                        try
                        {
                            if (mapimail.BodyHtml != null)
                                htmlBody = mapimail.BodyHtml.Trim();
                        }
                        catch { }

                        try
                        {
                            if (mapimail.Body != null)
                                textBody = mapimail.Body.Trim();
                        }
                        catch { }

                        bool hasMailBody = htmlBody.Length > 0 || textBody.Length > 0;
                        previewBrowser.Refresh();
                        // With no body at all, htmlSourceBox is shown and the browser is hidden,
                        // although the code below still navigates the hidden browser to the saved
                        // file.
                        htmlSourceBox.Visible = !hasMailBody;
                        previewBrowser.Visible = hasMailBody;
                        previewBrowser.ScriptErrorsSuppressed = true;

                        // A plain-text-only message is wrapped into an HTML document in memory,
                        // using the shared head. Otherwise, a head marker is inserted into the
                        // saved HTML file and the browser navigates to that file.
                        if (htmlBody.Length == 0 && textBody.Length > 0)
                        {
                            HtmlBuilder.SetDocument(previewBrowser, string.Concat(StringTable.aec(), HtmlBuilder.RenderHead(), StringTable.aeD(), ConvertTextBodyToHtml(textBody), StringTable.aed()));
                        }
                        else
                        {
                            InsertHeadMarker(tempMsgPathWithExtension);
                            previewBrowser.Navigate(tempMsgPathWithExtension);
                        }
                    }
                    else if (blnHideDetailPreferences)
                    {
                        htmlSourceBox.Visible = false;

                        HtmlBuilder taskDynamicInfoList = new HtmlBuilder(GetCellText(gridRow, 1));
                        taskDynamicInfoList.AddMultilineField(StringTable.aeE(), GetCellText(gridRow, 2)); // Ops. Due Date
                        HtmlBuilder.SetDocument(previewBrowser, taskDynamicInfoList.Render());
                    }
                    else
                    {
                        // The contact card reads grid cells by position, so it depends on the
                        // column order set by MakeContactDatatable. Cell 2 is labelled acL and
                        // cell 3 is labelled ack, which matches those columns. Cells 6 and 11 are
                        // shown as multiline fields, and cell 10 is listed before cell 9.
                        htmlSourceBox.Visible = false;

                        HtmlBuilder contactDynamicInfoList = new HtmlBuilder(GetCellText(gridRow, 1));
                        contactDynamicInfoList.AddField(StringTable.acL(), GetCellText(gridRow, 2));
                        contactDynamicInfoList.AddField(StringTable.ack(), GetCellText(gridRow, 3));
                        contactDynamicInfoList.AddField(StringTable.aee(), GetCellText(gridRow, 4));
                        contactDynamicInfoList.AddField(StringTable.aeF(), GetCellText(gridRow, 5));
                        contactDynamicInfoList.AddField(StringTable.aef(), GetCellText(gridRow, 7));
                        contactDynamicInfoList.AddField(StringTable.aeG(), GetCellText(gridRow, 8));
                        contactDynamicInfoList.AddField(StringTable.aeg(), GetCellText(gridRow, 10));
                        contactDynamicInfoList.AddField(StringTable.aeH(), GetCellText(gridRow, 9));
                        contactDynamicInfoList.AddMultilineField(StringTable.aeh(), GetCellText(gridRow, 6));
                        contactDynamicInfoList.AddMultilineField(StringTable.aeI(), GetCellText(gridRow, 11));
                        HtmlBuilder.SetDocument(previewBrowser, contactDynamicInfoList.Render());
                    }
                }
                catch { }

                // if Mail List
                try
                {
                    // Attachment names fall back from LongFileName to FileName to DisplayName.
                    // Each attachment has its own try block, so one bad attachment is written to
                    // the console and the loop moves on to the next.
                    if (!currentFolder.ToLower().EndsWith(StringTable.CP()) && selectedFolderIndex != 2 && mapitask == null)
                    {
                        // Clear items
                        itemList.Items.Clear();

                        foreach (MapiAttachment attachment in mapimail.Attachments)
                        {
                            try
                            {
                                string attachmentFileName = null;
                                string attachmentExtension = null;
                                string attachmentMimeType = null;
                                byte[] attachmentPreview = null;

                                try { attachmentFileName = attachment.LongFileName; } catch { }

                                if (string.IsNullOrEmpty(attachmentFileName))
                                {
                                    try { attachmentFileName = attachment.FileName; } catch { }
                                }

                                if (string.IsNullOrEmpty(attachmentFileName))
                                {
                                    try { attachmentFileName = attachment.DisplayName; } catch { }
                                }

                                // When the name has no extension, the Extension and MimeTag values
                                // are collected. Only if neither yields an extension are the first
                                // bytes copied for BuildAttachmentFileName to inspect.
                                if (!HasExtension(attachmentFileName))
                                {
                                    try { attachmentExtension = attachment.Extension; } catch { }
                                    try { attachmentMimeType = attachment.MimeTag; } catch { }

                                    if (NormalizeExtension(attachmentExtension).Length == 0 &&
                                        ExtFromMimeType(attachmentMimeType).Length == 0)
                                    {
                                        try
                                        {
                                            byte[] attachmentData = attachment.BinaryData;
                                            if (attachmentData != null && attachmentData.Length > 0)
                                            {
                                                // The preview is capped at 512 bytes. A 2000-byte
                                                // attachment gives 512 bytes, and a 100-byte
                                                // attachment gives all 100.
                                                int previewLength = attachmentData.Length < 512 ? attachmentData.Length : 512;
                                                attachmentPreview = new byte[previewLength];
                                                Buffer.BlockCopy(attachmentData, 0, attachmentPreview, 0, previewLength);
                                            }
                                        }
                                        catch { }
                                    }
                                }

                                itemList.Items.Add(BuildAttachmentFileName(attachmentFileName, attachmentExtension, attachmentMimeType, attachmentPreview));
                            }
                            catch (Exception exAttachment)
                            {
                                Console.WriteLine(exAttachment.Message);
                            }
                        }

                        UpdateItemListVisibility();
                    }
                }
                catch { }

                return;
            }
            catch { return; }
            finally
            {
                DisposeQuietly(mapimail);
                DisposeQuietly(mail);
                DisposeQuietly(mapicontact);
                DisposeQuietly(mapicalendar);
            }
        }

        private void MarkLabelDirty(ref System.Windows.Forms.Label LblStyle)
        {
        }
        #endregion // </For>

        #region " ShowDataAccordingFolderType "
        /// <summary>
        /// Appointments
        /// </summary>
        public void ShowCalendar()
        {
            // Sets up the calendar layout with three columns. The acK column is also the one
            // ShowMessageDetails reads the received date from.
            try
            {
                if (!gridTasks.Columns.Contains(StringTable.acj())) gridTasks.Columns.Add(StringTable.acj(), StringTable.acj());
                if (!gridTasks.Columns.Contains(StringTable.acK())) gridTasks.Columns.Add(StringTable.acK(), StringTable.acK());
                if (!gridTasks.Columns.Contains(StringTable.Cg())) gridTasks.Columns.Add(StringTable.Cg(), StringTable.Cg());
                FormTheme.FitGridColumns(gridTasks);
            }
            catch
            {
            }
        }


        /// <summary>
        /// Emails are show here. But printed for Mail, Inbox, etc.
        /// </summary>
        public void ShowInboxData()
        {
            try
            {
                // The first column, acp, has an empty header. PaintFlagCell draws the paperclip
                // icon in it instead of text.
                if (!gridTasks.Columns.Contains(StringTable.acp())) gridTasks.Columns.Add(StringTable.acp(), string.Empty);
                if (!gridTasks.Columns.Contains(StringTable.acj())) gridTasks.Columns.Add(StringTable.acj(), StringTable.acj());
                if (!gridTasks.Columns.Contains(StringTable.Cq())) gridTasks.Columns.Add(StringTable.Cq(), StringTable.Cq());
                if (!gridTasks.Columns.Contains(StringTable.acK())) gridTasks.Columns.Add(StringTable.acK(), StringTable.acK());
                if (!gridTasks.Columns.Contains(StringTable.Cg())) gridTasks.Columns.Add(StringTable.Cg(), StringTable.Cg());
                FormTheme.FitGridColumns(gridTasks);

                // Removing the handler before adding it keeps a single subscription when this
                // method runs again. Removing a delegate that was never added does nothing.
                gridTasks.CellPainting -= new DataGridViewCellPaintingEventHandler(PaintFlagCell);
                gridTasks.CellPainting += new DataGridViewCellPaintingEventHandler(PaintFlagCell);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Custom painting for the acp column only. The header cell, and any cell whose trimmed
        /// value is non-empty, get a paperclip; other cells get their background only. Setting
        /// Handled stops the grid from also drawing the cell's text.
        /// </summary>
        private void PaintFlagCell(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex < 0) return;
                if (gridTasks.Columns[e.ColumnIndex].Name != StringTable.acp()) return;

                bool isHeaderCell = e.RowIndex < 0;
                bool hasAttachment = false;
                if (!isHeaderCell)
                {
                    object oVal = e.Value;
                    hasAttachment = (oVal == null ? string.Empty : oVal.ToString().Trim()).Length > 0;
                }

                e.PaintBackground(e.CellBounds, true);

                if (isHeaderCell || hasAttachment)
                {
                    Color clipColor = isHeaderCell ? FormTheme.SecondaryTextColor : FormTheme.SecondaryTextColor;
                    DrawFlagIcon(e.Graphics, e.CellBounds, clipColor);
                }

                e.Handled = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Draws a paperclip icon centred in the given bounds.
        /// </summary>
        private static void DrawFlagIcon(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, System.Drawing.Color clipColor)
        {
            // The icon size is the cell height minus 6, clamped to between 12 and 20. A 22-pixel
            // row gives a size of 16, a width of 7.36 and a hook of 3.68; a 40-pixel row is capped
            // at 20.
            try
            {
                int size = bounds.Height - 6;
                if (size < 12) size = 12;
                if (size > 20) size = 20;

                float width = size * 0.46f;
                float hook = width / 2f;

                // Saving and restoring the graphics state keeps the translation, the rotation and
                // the anti-aliasing from affecting the rest of the grid's painting.
                System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
                try
                {
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    // The origin moves to the center of the cell and the axes rotate by 32
                    // degrees, so the path below is drawn centered on the origin and tilted.
                    graphics.TranslateTransform(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
                    graphics.RotateTransform(-32f);

                    float left = -width / 2f;
                    float top = -size / 2f;

                    using (System.Drawing.Pen clipPen = new System.Drawing.Pen(clipColor, 1.35f))
                    {
                        clipPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                        clipPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                        clipPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

                        using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
                        {
                            // The path runs down the left side, turns through a bottom
                            // half-circle, climbs the right side, turns through a smaller top arc
                            // 0.78 wide, and finishes with an inner line that drops to 0.66 of the
                            // height.
                            path.AddLine(left, top + hook, left, top + size - hook);
                            path.AddArc(left, top + size - width, width, width, 180f, -180f);
                            path.AddLine(left + width, top + size - hook, left + width, top + hook);
                            path.AddArc(left + width * 0.22f, top, width * 0.78f, width * 0.78f, 0f, -180f);
                            path.AddLine(left + width * 0.22f, top + width * 0.39f, left + width * 0.22f, top + size * 0.66f);
                            graphics.DrawPath(clipPen, path);
                        }
                    }
                }
                finally
                {
                    graphics.Restore(state);
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Create new Datatable For display Tasks of tasks from PST File
        /// </summary>
        public void ShowTasks()
        {
            // Sets up the task layout: the shared first column acj, the acq column, and the shared
            // last column Cg.
            try
            {
                if (!gridTasks.Columns.Contains(StringTable.acj())) gridTasks.Columns.Add(StringTable.acj(), StringTable.acj());
                if (!gridTasks.Columns.Contains(StringTable.acq())) gridTasks.Columns.Add(StringTable.acq(), StringTable.acq());
                if (!gridTasks.Columns.Contains(StringTable.Cg())) gridTasks.Columns.Add(StringTable.Cg(), StringTable.Cg());
                FormTheme.FitGridColumns(gridTasks);
            }
            catch
            {
            }
        }
        #endregion // </ShowDataAccordingFolderType>


        #region " Events "



        /// <summary>
        /// Resizes the main controls by how far the form's width differs from the formWidth
        /// baseline. The fields errorCount, contactCount, noteCount and attachmentCount hold
        /// baseline widths or positions here. With a baseline of 1000 and a form 1200 wide, each
        /// width grows by 200 and searchBox moves 200 to the right.
        /// </summary>
        private void LayoutControls(object sender, EventArgs e)
        {
            // The Form's width has changed.
            int Difference = this.Width - formWidth;
            if (Difference != 0)
            {
                gridTasks.Width = gridWidth + Difference;
                headerPanel.Width = errorCount + Difference;
                previewBrowser.Width = browserWidth + Difference;
                itemList.Width = contactCount + Difference;
                mainTabs.Width = noteCount + Difference;
                searchBox.Location = new Point(attachmentCount + Difference, searchBox.Location.Y);
            }
            else
            {
                gridTasks.Width = gridWidth;
                headerPanel.Width = errorCount;
                previewBrowser.Width = browserWidth;
                itemList.Width = contactCount;
                mainTabs.Width = noteCount;
                searchBox.Location = new Point(attachmentCount, searchBox.Location.Y);
            }
        }


        /// <summary>
        /// Pre-order walk that returns the FullPath of each checked node with a non-null Tag. The
        /// tags are appended to the ref list in the same order, so the two lists line up by index.
        /// A node named CachedString3189 is skipped together with its whole subtree, while the
        /// children of an unchecked node are still visited.
        /// </summary>
        private System.Collections.Generic.List<string> CollectCheckedPaths(
            System.Windows.Forms.TreeNodeCollection nodes,
            ref System.Collections.Generic.List<string> tags)
        {
            System.Collections.Generic.List<string> paths = new System.Collections.Generic.List<string>();
            if (nodes != null)
            {
                foreach (System.Windows.Forms.TreeNode node in nodes)
                {
                    if (node.Name == StringTable.CachedString3189()) continue;
                    if (node.Checked && node.Tag != null)
                    {
                        paths.Add(node.FullPath);
                        tags.Add(node.Tag.ToString());
                    }
                    paths.AddRange(CollectCheckedPaths(node.Nodes, ref tags));
                }
            }
            return paths;
        }
        #endregion // </Events>

        private void HandleTreeAfterCheck(object sender, TreeViewEventArgs e)
        {
            // hasErrors serves as a re-entrancy flag here. While propagation is changing child
            // nodes, their own AfterCheck events return at once, and a single refresh runs after
            // the outer propagation finishes.
            if (hasErrors) return;
            if (e.Node == null) return;

            // Only nodes that have children trigger propagation. A leaf change goes straight to
            // the selection refresh.
            if (e.Node.Nodes.Count > 0)
            {
                hasErrors = true;
                try
                {
                    if (e.Node.Checked)
                        PropagateCheckState(e.Node);
                    else
                        PropagateCheckAll(e.Node);
                }
                finally
                {
                    // The flag is reset in finally, so an exception during propagation cannot
                    // leave later check events ignored.
                    hasErrors = false;
                }
            }

            RefreshSelectionState();
        }

        private void AddSelectAllCheckBox()
        {
            try
            {
                // The checkbox is created only once; later calls return while includeAllCheckBox
                // is set.
                if (includeAllCheckBox != null)
                {
                    return;
                }

                if (treeViewLeftMenu == null || treeViewLeftMenu.Parent == null) return;

                Control menuContainer = treeViewLeftMenu.Parent;
                CheckBox option = new CheckBox();
                option.Name = StringTable.aeJ();
                option.Text = StringTable.aej();
                // The checkbox starts checked, which matches the default in SyncCheckedWithParent
                // when no checkbox exists.
                option.Checked = true;
                option.AutoSize = false;
                option.Height = 26;
                option.Padding = new Padding(8, 0, 0, 0);
                option.Dock = DockStyle.Top;
                try
                {
                    option.Font = treeViewLeftMenu.Font;
                    option.BackColor = menuContainer.BackColor;
                }
                catch { }

                try
                {
                    ToolTip toolTip = new ToolTip();
                    toolTip.AutoPopDelay = 20000;
                    toolTip.InitialDelay = 400;
                    toolTip.ReshowDelay = 100;
                    toolTip.SetToolTip(
                        option,
                        StringTable.aeK() +
                        StringTable.aek() +
                        StringTable.aeL() +
                        StringTable.ael() +
                        StringTable.aeM() +
                        StringTable.aem());
                    // The tooltip is kept in errorToolTip, so it stays referenced for as long as
                    // the form holds that field.
                    errorToolTip = toolTip;
                }
                catch { }

                option.CheckedChanged += OnSelectAllChanged;
                menuContainer.Controls.Add(option);
                includeAllCheckBox = option;

                // WinForms docks controls in reverse z-order. Sending the search panel to the back
                // docks it first, at the outer edge, and the new checkbox docks below it.
                for (int i = 0; i < menuContainer.Controls.Count; i++)
                {
                    if (menuContainer.Controls[i] is TreeSearchPanel)
                    {
                        menuContainer.Controls[i].SendToBack();
                        break;
                    }
                }

                // Bringing the tree to the front makes it dock last, so it takes the space left
                // after the docked panel and checkbox.
                treeViewLeftMenu.BringToFront();
            }
            catch
            {
            }
        }

        private void OnSelectAllChanged(object sender, EventArgs e)
        {
            try
            {
                if (treeViewLeftMenu == null) return;
                // Changing the select-all option re-applies the child rule across the whole tree,
                // then refreshes the checked count and the label.
                ApplyCheckStateToNodes(treeViewLeftMenu.Nodes);
                RefreshSelectionState();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Pre-order walk that applies SyncCheckedWithParent to every node at every depth. A null
        /// entry is skipped, but its children are not reached.
        /// </summary>
        private void ApplyCheckStateToNodes(TreeNodeCollection nodes)
        {
            try
            {
                if (nodes == null) return;

                for (int i = 0; i < nodes.Count; i++)
                {
                    TreeNode node = nodes[i];
                    if (node == null) continue;

                    SyncCheckedWithParent(node);
                    ApplyCheckStateToNodes(node.Nodes);
                }
            }
            catch
            {
            }
        }

        private void SyncCheckedWithParent(TreeNode folderNode)
        {
            try
            {
                // Nodes without children are skipped, since they have no child whose Tag could
                // match.
                if (folderNode == null || folderNode.Nodes.Count == 0) return;

                // Without the select-all checkbox, the rule acts as if it were checked, so the
                // child simply follows its parent.
                bool shouldCheckChildFolder = includeAllCheckBox == null || includeAllCheckBox.Checked;
                for (int i = 0; i < folderNode.Nodes.Count; i++)
                {
                    TreeNode childNode = folderNode.Nodes[i];
                    // Only the first child whose Tag equals ur, ignoring case, is handled; the
                    // loop stops there whether or not it changed anything. That child ends up
                    // checked only when the select-all option and the parent are both checked. An
                    // unchecked parent always leaves it unchecked.
                    if (childNode != null && childNode.Tag != null && string.Equals(childNode.Tag.ToString(), StringTable.ur(), StringComparison.OrdinalIgnoreCase))
                    {
                        bool desiredChildChecked = shouldCheckChildFolder && folderNode.Checked;
                        if (childNode.Checked == desiredChildChecked)
                        {
                            break;
                        }

                        // The flag is set so that HandleTreeAfterCheck ignores the AfterCheck
                        // event raised by this change and does not propagate from it.
                        hasErrors = true;
                        try
                        {
                            childNode.Checked = desiredChildChecked;
                            break;
                        }
                        finally
                        {
                            hasErrors = false;
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }

    #endregion // </Namespace>
}
