/*
 * Builds and drives the wizard's folder tree: OpenDatabase opens a Domino database through a
 * NotesSession, turns its views into tree nodes with AddPathToTree, and then UpdateEntryCounts
 * appends each tagged view's entry count to the node text. Nodes that hold a single placeholder
 * child have their file loaded on demand by LoadNodeFile on a background thread.
 * PrepareAndProcessNodes does the same for every checked node, and shares the progress fields
 * minCount, maxCount and isLoggingEnabled with LoadNodeFile. OnLaunchClick turns the checked paths
 * into unique source files and user names, then shows frmMainControl modally while files and a
 * folder under tempFolder are moved aside and restored afterwards. The flags cancelRequested,
 * isProcessingNode and isWaitingForSearch, and the field node that Add1 sets, are shared between
 * these methods.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Security;
using System.Net.Http;
using System.Security.Principal;
using System.Reflection;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows.Forms;
using Domino;
using System.Runtime;
using System.Dynamic;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
    public partial class Wizard : System.Windows.Forms.Form
    {
        //===============================================================================================================
        private bool IsSkippedNode(TreeNode treeNode)
        {
            // A node is skipped only when the include-all box exists and is unchecked, and the
            // node's tag text equals StringTable.GetText2167() ignoring case. Any exception during
            // the test yields false, so the node is then treated as not skipped.
            try
            {
                // A missing check box counts as include-all. OnLaunchClick reads it the same way
                // when it sets blIncludeAllDocuments, so nothing is skipped in that case.
                if (includeAllCheckBox == null || includeAllCheckBox.Checked) return false;
                // Untagged nodes, and the null node, are never skipped.
                if (treeNode == null || treeNode.Tag == null) return false;
                return string.Equals(treeNode.Tag.ToString(), StringTable.GetText2167(), StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }
        //===============================================================================================================
        private void PropagateCheckState(TreeNode parent)
        {
            // Walks the subtree depth first and copies the parent's Checked value down. A skipped
            // child keeps its own state, and its whole subtree is left alone, because the
            // recursion only continues through children that are not skipped.
            foreach (TreeNode child in parent.Nodes)
            {
                if (!IsSkippedNode(child))
                {
                    child.Checked = parent.Checked;
                    PropagateCheckState(child);
                }
            }
        }
        //===============================================================================================================
        private void PropagateCheckAll(TreeNode parent)
        {
            // Same walk as PropagateCheckState but with no skip test, so every descendant ends up
            // with the parent's Checked value.
            foreach (TreeNode child in parent.Nodes)
            {
                child.Checked = parent.Checked;
                PropagateCheckAll(child);
            }
        }
        //===============================================================================================================
        private void StopSearchAndReset(object sender, TreeViewEventArgs e)
        {
            // Any exception, whether from the wait, the clearing or OpenSelectedItem, is swallowed
            // so that the tree event handler never throws.
            try
            {
                // Application.DoEvents below can raise this event again while the wait is running.
                // The flag makes those nested calls return at once.
                if (isWaitingForSearch) return;

                try
                {
                    AddTaskRow(null, -2);

                    if (searchThread != null && searchThread.IsAlive)
                    {
                        // Asks the running search to stop. ContainsMailboxFile, for example,
                        // checks this flag on every file and folder it visits.
                        cancelRequested = true;
                        isWaitingForSearch = true;
                        try
                        {
                            // Polls for at most 5000 ms in 25 ms steps, which is 200 rounds.
                            // Messages are pumped each round so the form keeps repainting. The
                            // finally block clears isWaitingForSearch even if pumping throws.
                            for (int i = 0; searchThread.IsAlive && i < 5000; i += 25)
                            {
                                Application.DoEvents();
                                Thread.Sleep(25);
                            }
                        }
                        finally { isWaitingForSearch = false; }
                    }

                    // If the thread is still alive after the wait, the handler returns without
                    // clearing the lists and without opening the item. cancelRequested then stays
                    // true.
                    if (searchThread != null && searchThread.IsAlive)
                        return;

                    // The flag is cleared before the next search, so a new search is not stopped
                    // by the old request. The collected folder paths and ids are dropped as well.
                    cancelRequested = false;
                    folderPaths.Clear();
                    folderIds.Clear();
                }
                catch { isWaitingForSearch = false; }

                // Runs whenever the search is gone, including after an exception in the block
                // above, because that catch only resets the wait flag.
                OpenSelectedItem();
            }
            catch { }
        }
        //===============================================================================================================
        private void HandleNoOpLoad(object sender, EventArgs e)
        {

        }
        //===============================================================================================================
        private void OnPaintNoOp(object sender, PaintEventArgs e)
        {
        }
        //===============================================================================================================
        private void OnConfirmCancelClick(object sender, EventArgs e)
        {
            // Answering No explicitly sets cancelRequested to false, so it also withdraws a cancel
            // request made earlier.
            string strMessageText = StringTable.CachedString2526();
            MessageBoxButtons messageBoxButtons = MessageBoxButtons.YesNo;
            if (MessageBox.Show(strMessageText, messageCaption, messageBoxButtons, MessageBoxIcon.Question) == DialogResult.Yes) cancelRequested = true; else cancelRequested = false;
            return;
        }
        //===============================================================================================================
        private void OnLaunchClick(object sender, EventArgs e)
        {
            // There is nothing to convert until a scan or database load has filled the tree.
            if (treeViewLeftMenu.Nodes.Count == 0)
            {
                string strMessageText = StringTable.CachedString3198();
                MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK;

                MessageBox.Show(strMessageText, messageCaption, messageBoxButtons, MessageBoxIcon.Warning);
                return;
            }

            // Launching is refused while the background search thread still runs, because the tree
            // may still be changing.
            if (searchThread != null && searchThread.IsAlive)
            {
                string strMessageText  = StringTable.CachedString3199();
                MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK;

                MessageBox.Show(strMessageText, messageCaption, messageBoxButtons, MessageBoxIcon.Error);                
                return;
            }
            List<string> FoldersTags = new List<string>();
            // CollectCheckedPaths fills FoldersTags alongside the returned list. The loop below
            // pairs the two lists by index, and an index missing from pathsSelected only raises an
            // exception that the per-item catch absorbs.
            List<string> pathsSelected = CollectCheckedPaths(treeViewLeftMenu.Nodes, ref FoldersTags);

            if (pathsSelected.Count == 0)
            {
                string strMessageText = StringTable.CachedString3200();
                MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK;

                MessageBox.Show(strMessageText, messageCaption, messageBoxButtons, MessageBoxIcon.Warning);
                return;
            }

            // Rebuilds each selected path from its tag, keeping the part of the tree path that
            // comes before the tag's first folder name. An empty tag, or a first folder name not
            // found in the path, leaves the path unchanged.
            for (int i = 0; i < FoldersTags.Count; i++)
            {
                try
                {
                    // Equal entries need no rebuilding.
                    if (pathsSelected[i] == FoldersTags[i])
                        continue; // don't correct the path if it is correct

                    if (FoldersTags[i].Length > 0)
                    {
                        // divide the FoldersTags
                        string firstFolderName = string.Empty;
                        string tag = FoldersTags[i];
                        // Only the first segment of the tag is used to find the cut point. For the
                        // tag "Inbox\Sub" that segment is "Inbox".
                        int indexSlash = tag.IndexOf('\\');
                        if (indexSlash != -1)
                            firstFolderName = tag.Substring(0, indexSlash);
                        else
                            firstFolderName = tag;

                        // Segment pathsSelected into two parts: One part cleaned(treeview) and  one dirty that we will fix it from the tag
                        string dirPathInTreeview = pathsSelected[i];
                        // The cut is made at the first occurrence of the name. For the path
                        // "C:\m\a.nsf\Inbox 3\Sub" and the tag "Inbox\Sub", the prefix
                        // "C:\m\a.nsf\" is kept and the result is "C:\m\a.nsf\Inbox\Sub". A name
                        // that also appears earlier in the path cuts at that earlier place.
                        indexSlash = dirPathInTreeview.IndexOf(firstFolderName);
                        if (indexSlash != -1)
                        {
                            string stringBeingCleaned = dirPathInTreeview.Substring(0, indexSlash);
                            pathsSelected[i] = stringBeingCleaned + FoldersTags[i];
                        }
                    }
                }
                catch { }
            }

            // The stopwatch covers only the construction of frmMainControl, and that time is
            // logged.
            Stopwatch stopWatch = Stopwatch.StartNew();
            frmMainControl mainControl = new frmMainControl();
            FileLogger.WriteLine(StringTable.CachedString3201() + stopWatch.ElapsedMilliseconds.ToString() + StringTable.LoadText609());

            // Every setting is handed over before ShowDialog, because the dialog runs modally and
            // this method does not touch it again until it closes.
            mainControl.ListSelectedPath = pathsSelected;
            mainControl.ListSelectedTags = FoldersTags;
            mainControl.blIncludeAllDocuments = includeAllCheckBox == null || includeAllCheckBox.Checked;
            mainControl.blProfessionalEd = allowAccess;
            mainControl.blEnterpriseEd = allowPrint;
            mainControl.blDemo = demoMode;
            mainControl.strApplicationTitle = applicationTitle;
            mainControl.strInstallationPath = appFolder;
            mainControl.blOnlineActivation = isFirstRun;
            mainControl.strMessageBoxCaption = messageCaption;
            // defaultTitle holds the folder chosen in OnScanClick.
            mainControl.strSourceDirectory = defaultTitle;
            mainControl.strLogDirectoryPath = strLogDirectoryPath;
            mainControl.strTemporaryPath = tempFolder;
            mainControl.strRegisteredEmailAddress = exportFolder;

            // find the source files of the selected paths and collect the unique ones
            for (int f = 0; f < mainControl.ListSelectedPath.Count; f++)
            {
                // Each path is shortened one trailing segment at a time until it names an existing
                // file. For "C:\m\a.nsf\Inbox\Sub", the tries are "...\Sub", then "...\Inbox",
                // then "C:\m\a.nsf", which exists and becomes the source file. A path with no file
                // anywhere along it adds nothing.
                string dirName = mainControl.ListSelectedPath[f];
                bool bContinue = true;
                bool fileFound = false;

                while (bContinue)
                {
                    if (File.Exists(dirName))
                    {
                        fileFound = true;
                        break;
                    }
                    else
                    {
                        // move to the previous folder
                        int slashindex = dirName.LastIndexOf(Path.DirectorySeparatorChar);
                        // Once no separator is left and no file was found, the search for this
                        // entry ends with fileFound still false.
                        if (slashindex == -1)
                        {
                            bContinue = false;
                            break;
                        }
                        else
                        {
                            dirName = dirName.Substring(0, slashindex);
                        }
                    }
                }

                if (fileFound) // add unique entry
                {
                    bool found = false;
                    // The duplicate test is an exact, case-sensitive comparison of each stored
                    // entry's ToString().
                    for (int i = 0; i < mainControl.srcMboxFiles.Count; i++)
                        if (dirName == mainControl.srcMboxFiles[i].ToString())
                        {
                            found = true;
                            break;
                        }
                    if (found == false)
                        mainControl.srcMboxFiles.Add(dirName);

                    // collect the MDaemon user names
                    try
                    {
                        string lastWord = string.Empty;
                        // The user name is the file name after the last path separator. A name is not
                        // added when it starts with one already in the list (ordinal,
                        // case-insensitive).
                        int slashindex = dirName.LastIndexOf(Path.DirectorySeparatorChar);
                        if (slashindex != -1)
                        {
                            lastWord = dirName.Substring(slashindex + 1);

                            found = false;
                            for (int i = 0; i < mainControl.MdaemonUsers.Count; i++)
                            {
                                try
                                {
                                    // With "jo" already listed, "joan.nsf" is dropped because "jo"
                                    // is its prefix, while "ann.nsf" is added. An entry longer
                                    // than lastWord cannot match.
                                    if (lastWord.IndexOf(mainControl.MdaemonUsers[i], 0, lastWord.Length,
                                        StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                catch { }
                            }
                            if (found == false)
                                mainControl.MdaemonUsers.Add(lastWord);
                        }
                    }
                    catch { }
                }
            }

            // back up the tool files
            try
            {
                // Before the dialog runs, each of the two files is copied to its backup name with
                // overwrite. The paths come from plain concatenation onto tempFolder. A missing
                // file is skipped, and any I/O error is ignored.
                string strWT_configfile = tempFolder;
                strWT_configfile += StringTable.CachedString3202();
                strWT_configfile += StringTable.CachedString211();

                string strWT_configfile_backup = tempFolder;
                strWT_configfile_backup += StringTable.CachedString3203();
                strWT_configfile_backup += StringTable.CachedString211();

                if (File.Exists(strWT_configfile))
                {
                    File.Copy(strWT_configfile, strWT_configfile_backup, true);
                }
            }
            catch { }

            try
            {
                string strWT_configfile = tempFolder;
                strWT_configfile += StringTable.CachedString3204();
                strWT_configfile += StringTable.CachedString199();

                string strWT_configfile_backup = tempFolder;
                strWT_configfile_backup += StringTable.CachedString3205();
                strWT_configfile_backup += StringTable.CachedString199();

                if (File.Exists(strWT_configfile))
                {
                    File.Copy(strWT_configfile, strWT_configfile_backup, true);
                }
            }
            catch { }

            // move the folder aside
            string strWT_folder = tempFolder;
            strWT_folder += StringTable.GetString1515();

            string strWT_folder_backup = tempFolder;
            strWT_folder_backup += StringTable.CachedString3206();

            try
            {
                if (Directory.Exists(strWT_folder))
                {
                    if (Directory.Exists(strWT_folder_backup))
                        Directory.Delete(strWT_folder_backup, true);

                    Directory.Move(strWT_folder, strWT_folder_backup);
                }
            }
            catch { }

            mainControl.Owner = this;
            // ShowDialog blocks until the main control closes, so every restore step below runs
            // only after the run has finished.
            mainControl.ShowDialog(this);


            // restore the tool files
            try
            {
                // The backup is copied back over the original with overwrite. The backup file
                // itself stays where it is.
                string strWT_configfile = tempFolder;
                strWT_configfile += StringTable.CachedString3202();
                strWT_configfile += StringTable.CachedString211();

                string strWT_configfile_backup = tempFolder;
                strWT_configfile_backup += StringTable.CachedString3203();
                strWT_configfile_backup += StringTable.CachedString211();

                if (File.Exists(strWT_configfile_backup))
                {
                    File.Copy(strWT_configfile_backup, strWT_configfile, true);
                }
            }
            catch { }

            try
            {
                string strWT_configfile = tempFolder;
                strWT_configfile += StringTable.CachedString3204();
                strWT_configfile += StringTable.CachedString199();

                string strWT_configfile_backup = tempFolder;
                strWT_configfile_backup += StringTable.CachedString3205();
                strWT_configfile_backup += StringTable.CachedString199(); 

                if (File.Exists(strWT_configfile_backup))
                {
                    File.Copy(strWT_configfile_backup, strWT_configfile, true);
                }
            }
            catch { }

            // restore the folder
            try
            {
                // The backup folder is moved back to the original path. If the run has created a
                // new folder there, the move throws and the catch block copies the files instead.
                if (Directory.Exists(strWT_folder_backup))
                {
                    Directory.Move(strWT_folder_backup, strWT_folder);
                }
            }
            catch
            {
                // if the move fails (destination folder exists), copy the files to the destination folder
                if (Directory.Exists(strWT_folder_backup))
                {
                    // Only the backup folder's top-level files are copied, replacing same-named
                    // files in the destination. Subfolders are not copied, the backup folder stays
                    // in place, and any exception thrown here is not caught.
                    foreach (string strSrcFile in Directory.GetFiles(strWT_folder_backup))
                    {
                        string strFile = Path.GetFileName(strSrcFile);
                        string strDestFile = Path.Combine(strWT_folder, strFile);
                        File.Copy(strSrcFile, strDestFile, true);
                    }
                }
            }
        }
        //===============================================================================================================
        private void OnNoOpClick(object sender, EventArgs e)
        {
        }
        //===============================================================================================================
        private void OnScanClick(object sender, EventArgs e)
        {
            // Any failure hides the options group again.
            try
            {
                // Results of an earlier scan are cleared before anything else.
                folderInfos.Clear();
                bannerBox.Visible = false;

                // An empty or null result means the picker was dismissed, and nothing else
                // happens.
                string fileName = FolderPicker.PickFolder(this, StringTable.CachedString3207(), null);
                if (!string.IsNullOrEmpty(fileName))
                {
                    // CANCEL aborts; YES = recursive scan; NO = current folder only
                    DialogResult scanChoice = MessageBox.Show(this, StringTable.CachedString3208() + Environment.NewLine + Environment.NewLine + StringTable.CachedString3209(), messageCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    // Cancel aborts the scan. No makes the scan cover only the chosen folder.
                    if (scanChoice == DialogResult.Cancel) return;
                    isRecursive = scanChoice == DialogResult.Yes;

                    // The busy check comes after the question, so a second scan cannot start while
                    // the worker is running.
                    if (scanWorker.IsBusy)
                    {
                        MessageBox.Show(this, StringTable.CachedString3210(), messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    optionsGroup.Visible = true;
                    SetStatusText(isRecursive ? StringTable.CachedString3212() : StringTable.CachedString3211());

                    searchBox.Text = StringTable.CachedString3213();
                    isComplete = false;
                    bannerBox.Visible = false;

                    // reset old nodes
                    treeViewLeftMenu.Nodes.Clear();

                    // defaultTitle and isRecursive are set before RunWorkerAsync, so both are in
                    // place by the time the worker starts. defaultTitle is later handed over as
                    // strSourceDirectory.
                    defaultTitle = fileName;
                    browseButton.Visible = true;
                    scanWorker.RunWorkerAsync();

                }
            }
            catch { optionsGroup.Visible = false; }
        }
        //===============================================================================================================
        private void AddPathToTree(string path, System.Windows.Forms.TreeNode treeNode, string folderPath, bool isLotusFolder, string fullPath)
        {
            // Inserts one backslash-separated path, one segment per tree level, reusing a child
            // whose name matches. For "A\B\C" under a root, it finds or adds A, recurses with
            // "B\C", and then with "C". Exceptions are swallowed, so a bad path simply stops the
            // insertion.
            try
            {
                string name = string.Empty;
                bool folderValid = true;

                // restart the depth count at the start of a new path
                try
                {
                    // OpenDatabase puts the GetText2276 prefix in front of nested folder names.
                    // Seeing that prefix resets the depth counter, so the path's first segment
                    // counts as 1.
                    if (path.IndexOf(StringTable.GetText2276(), 0) == 0) duplicateCount = 0;
                }
                catch { }

                // Get the first section path until "\"
                int slashIndex = path.IndexOf('\\', 0);
                // folderValid is true while more segments follow the current one, and false for
                // the last segment.
                if (slashIndex != -1)
                {
                    duplicateCount++;
                    folderValid = true;
                    name = path.Substring(0, slashIndex);
                }
                else
                {
                    duplicateCount++;
                    folderValid = false;
                    name = path;
                }

                // A segment equal to StringTable.ShortText() ends the insertion without adding a
                // node.
                if (name == StringTable.ShortText()) return;

                // We have isolated the iterated folder path so now pick the picture and add or find the node
                string strFolderName = name;
                // The icon defaults to index 6. The lowered, trimmed name is checked for
                // substrings in a fixed order and the first match wins. folderPath is the type tag
                // passed in by OpenDatabase, and it can force icons 3, 2 or 18 by itself.
                int pictureKindIndex = 6;
                if (strFolderName != null)
                {
                    string strFolderNameLower = strFolderName.ToLower().Trim();
                    if (strFolderNameLower.Contains(StringTable.GetString1383()) || strFolderNameLower.Contains(StringTable.GetString1524()) || strFolderNameLower.Contains(StringTable.GetString1525()) || strFolderNameLower.Contains(StringTable.CachedString928()) || folderPath == StringTable.GetString1479()) pictureKindIndex = 3;
                    else if (strFolderNameLower.Contains(StringTable.CachedString238()) || folderPath == StringTable.GetString1478()) pictureKindIndex = 2;
                    else if (strFolderNameLower.Contains(StringTable.CachedString923())) pictureKindIndex = 4;
                    else if (strFolderNameLower.Contains(StringTable.CachedString926())) pictureKindIndex = 5;
                    else if (strFolderNameLower.Contains(StringTable.CachedString924())) pictureKindIndex = 8;
                    else if (strFolderNameLower.Contains(StringTable.CachedString927()) || strFolderNameLower.Contains(StringTable.CachedString933())) pictureKindIndex = 17;
                    else if (strFolderNameLower.Contains(StringTable.CachedString932())) pictureKindIndex = 13;
                    else if (strFolderNameLower.Contains(StringTable.CachedString930()) || folderPath == StringTable.GetString1481()) pictureKindIndex = 18;
                }

                TreeNode treeNodeIter = null;
                string strNodeText = string.Empty;
                bool exists = false;
                int indexViewTemp = 0;

                // Both names are compared with the part from the last CachedString381 onward cut
                // off, ignoring case. UpdateEntryCounts appends CachedString381, the count and
                // CachedString249 to node text, so a counted node still matches its bare name.
                // When the separator is absent, Substring(0, -1) throws and the catch keeps the
                // full text.
                for (int i = 0; i < treeNode.Nodes.Count; i++)
                {
                    strNodeText = treeNode.Nodes[i].Text;
                    string treeNodeStripped = string.Empty;
                    try { treeNodeStripped = strNodeText.Substring(0, strNodeText.LastIndexOf(StringTable.CachedString381())); }
                    catch { treeNodeStripped = strNodeText; }

                    string strFolderNameStripped = string.Empty;
                    try { strFolderNameStripped = strFolderName.Substring(0, strFolderName.LastIndexOf(StringTable.CachedString381())); }
                    catch { strFolderNameStripped = strFolderName; }

                    if (string.Compare(treeNodeStripped, strFolderNameStripped, true) == 0)
                    {
                        indexViewTemp = i;
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                {
                    // Invoke runs Add1 on the UI thread and waits for it. The new node is
                    // therefore already in the field node when the next line reads it.
                    treeViewLeftMenu.Invoke(new Add(Add1), treeNode, strFolderName, pictureKindIndex, pictureKindIndex);
                    treeNodeIter = node; // set by Add1

                    // For folder entries, the first segment and every segment with more to follow
                    // get an empty tag, and only a later final segment gets fullPath. Non-folder
                    // entries always get fullPath. CollectTaggedNodes later passes over nodes with
                    // empty tags.
                    if (isLotusFolder)
                    {
                        if (duplicateCount == 1) treeNodeIter.Tag = string.Empty;
                        else if (folderValid) treeNodeIter.Tag = string.Empty;
                        else node.Tag = fullPath;
                    }
                    else node.Tag = fullPath;
                }
                else
                {
                    TreeNode n = treeNode.Nodes[indexViewTemp]; // Replace with the existing equal node
                    treeNodeIter = n; // Make it the iterated node for deeper recursion
                    // An existing node reached as the final segment takes the name and full path
                    // only if it has no tag yet. For example, "A" was created untagged while
                    // adding "A\B", and it becomes a real view node when the view "A" itself
                    // arrives later.
                    if (!folderValid) // Finally: Set the tag for this folder
                    {
                        if (n.Tag == null || n.Tag.ToString().Length == 0)
                        {
                            SetNodeText(n, strFolderName);
                            n.Tag = fullPath;
                        }
                    }
                }

                // Recurse i.e. next level deeper until the end
                if (folderValid)
                {
                    // Removes the consumed segment and its backslash. A trailing backslash leaves
                    // an empty path, and the recursion stops there.
                    path = path.Remove(0, slashIndex + 1);
                    if (path.Length > 0)
                    {
                        AddPathToTree(path, treeNodeIter, folderPath, isLotusFolder, fullPath);
                        return;
                    }
                }
            }
            catch { }
        }
        //===============================================================================================================
        private bool ContainsMailboxFile(string path, bool bRecurisveSearch)
        {
            // Looks for a file whose lowercased name ends with StringTable.LoadText444(). The
            // folder's own files are checked first, and only then its subfolders, depth first. An
            // enumeration error, such as denied access, ends that level quietly and falls through.
            try
            {
                foreach (string file in Directory.EnumerateFiles(path))
                {
                    // A cancel request returns false, so it looks the same as finding nothing.
                    if (cancelRequested) return false; // stop if cancel is pressed
                    if (file.ToLower().EndsWith(StringTable.LoadText444())) return true;
                }
            }
            catch { }
            // Without recursion, only the folder's own files count.
            if (!bRecurisveSearch) return false; // check subdirs?

            try
            {
                foreach (string dir in Directory.EnumerateDirectories(path))
                {
                    if (cancelRequested) return false; // stop if cancel is pressed

                    // skip reparse points (avoids symlink/junction loops)
                    try { if ((new DirectoryInfo(dir).Attributes & FileAttributes.ReparsePoint) != 0) continue; }
                    catch { continue; }
                    // The first hit in any subfolder ends the whole search with true.
                    if (ContainsMailboxFile(dir, true)) return true;
                }
            }
            catch { }
            return false;
        }
        //===============================================================================================================
        private void UpdateEntryCounts(TreeNode nodeParent)
        {
            try
            {
                // Counts need an open database. dbLOTUS is set by OpenDatabase, and the method
                // returns here when that failed.
                if (nodeParent == null || dbLOTUS == null) return;

                List<TreeNode> nodesList = new List<TreeNode>();
                List<string> pathNamesList = new List<string>();
                // The two lists stay in step: index i in both refers to the same node and its tag,
                // and the tag is used as the view name below.
                CollectTaggedNodes(nodeParent, nodesList, pathNamesList);
                if (nodesList.Count == 0) return;

                FileLogger.WriteLine(StringTable.CachedString3214() + nodesList.Count.ToString() + StringTable.CachedString3215());

                for (int i = 0; i < nodesList.Count; i++)
                {
                    // Cancel is checked between views. Returning here skips the closing log line,
                    // and nodes already updated keep their counts.
                    if (cancelRequested)
                    {
                        FileLogger.WriteLine(StringTable.CachedString3216());
                        return;
                    }

                    try
                    {
                        // A view the database cannot find is skipped, and its node keeps its plain
                        // text.
                        NotesView ndView = dbLOTUS.GetView(pathNamesList[i]);
                        if (ndView == null)
                        {
                            continue;
                        }

                        int unreadCounts;
                        // The value appended is the view's EntryCount, even though the variable is
                        // named unreadCounts.
                        using (FileLogger.BeginScope(StringTable.CachedString3217() + pathNamesList[i])) { unreadCounts = ndView.EntryCount; }
                        string strNodeText = nodesList[i].Text;
                        // Text that already ends with CachedString249 and holds CachedString381
                        // after position 0 is taken as counted already. This stops a second call
                        // from appending a second count.
                        if ((strNodeText.EndsWith(StringTable.CachedString249())) && (strNodeText.LastIndexOf(StringTable.CachedString381()) > 0)) continue;
                        SetNodeText(nodesList[i], strNodeText + StringTable.CachedString381() + unreadCounts.ToString() + StringTable.CachedString249());
                    }
                    catch { }
                }
                FileLogger.WriteLine(StringTable.CachedString3218());

            }
            catch { }
        }
        //===============================================================================================================
        static private void CollectTaggedNodes(TreeNode rootNode, List<TreeNode> nodesList, List<string> pathNamesList)
        {

            // find the nodes with tags 
            try
            {
                // Visits the subtree in pre-order and leaves out the root itself. Nodes with an
                // empty or null tag are not listed, but their children are still visited.
                if (rootNode == null) return;
                for (int i = 0; i < rootNode.Nodes.Count; i++)
                {
                    TreeNode node = rootNode.Nodes[i];

                    try
                    {
                        string tag = node.Tag == null ? string.Empty : node.Tag.ToString();
                        if (tag.Length > 0)
                        {
                            nodesList.Add(node);
                            pathNamesList.Add(tag);
                        }
                    }
                    catch { }

                    CollectTaggedNodes(node, nodesList, pathNamesList);
                }
            }
            catch { }

        }
        //===============================================================================================================

        static bool IsSpecialViewName(string path)
        {

            // Only an exact, case-sensitive match with GetText2280 counts. OpenDatabase uses this
            // to force a read of that view's first document.
            if (string.IsNullOrEmpty(path)) return false;
            if (path == StringTable.GetText2280()) return true;
            return false;

        }
        //===============================================================================================================
        static string GetFileFormatName(int picRef)
        {
            // Maps seven FileFormat values to display text for the log. Any other value gets the
            // default text.
            switch (picRef)
            {
                case 20: return StringTable.CachedString3219();
                case 41: return StringTable.CachedString3220();
                case 43: return StringTable.CachedString3221();
                case 48: return StringTable.CachedString3222();
                case 51: return StringTable.CachedString3223();
                case 52: return StringTable.CachedString3224();
                case 53: return StringTable.CachedString3225();
                default:
                    return StringTable.CachedString3226();
            }
        }
        //===============================================================================================================
        private void ShowMessage(string strMessage, bool blExit)
        {
            // The message text is carried in s.folderPath and the blExit flag in s.isRecursive.
            ScanContext s = new ScanContext();
            s.owner = this;
            s.folderPath = strMessage;
            s.isRecursive = blExit;

            try
            {
                // Off the UI thread, the work is passed to s.RunScan through a blocking Invoke,
                // and this call then returns.
                if (InvokeRequired) { Invoke(new System.Windows.Forms.MethodInvoker(s.RunScan)); return; }
                TopMostMessageBox.Show(s.folderPath, messageCaption, MessageBoxButtons.OK);
                // A true flag also hides the progress display after the user closes the box.
                if (s.isRecursive) HideProgress();
            }
            catch { }
        }
        //===============================================================================================================
        private void OpenDatabase(string strPath, TreeNode nodeP)
        {

            // Without a path or a parent node to attach views to, nothing is opened.
            if (string.IsNullOrEmpty(strPath)) return;
            if (nodeP == null) return;

            try
            {
                SessionContext status = new SessionContext();
                status.session = null;
                string errorOut;
                try
                {
                    // A failed validation shows its own error text and stops before any session is
                    // created.
                    if (!MailboxValidator.Validate(out errorOut))
                    {
                        ShowMessage(errorOut, true);
                        return;
                    }


                    FileLogger.InitializeLogFile(strLogDirectoryPath);
                    FileLogger.WriteLine(StringTable.CachedString3227());
                    // The session is created and initialised before the database is requested. Any
                    // exception in this block is replaced by one fixed message, shown with blExit
                    // true.
                    status.session = new Domino.NotesSessionClass();
                    FileLogger.WriteLine(StringTable.CachedString3156());
                    status.session.Initialize(StringTable.CachedString419());
                    FileLogger.WriteLine(StringTable.CachedString3157());
                    FileLogger.LogInvocation(StringTable.GetString1503(), status.GetNotesVersion);
                    FileLogger.LogInvocation(StringTable.CachedString3158(), status.GetPlatform);
                    FileLogger.LogInvocation(StringTable.GetString1504(), status.GetCommonUserName);
                }
                catch
                {
                    errorOut = StringTable.CachedString3228();
                    ShowMessage(errorOut, true);
                    return;
                }


                try
                {
                    FileLogger.WriteLine(StringTable.CachedString3229() + strPath);
                    using (FileLogger.BeginScope(StringTable.CachedString3230()))
                    { dbLOTUS = status.session.GetDatabase(StringTable.CachedString419(), strPath, false); }
                    FileLogger.WriteLine(StringTable.CachedString3160() + (dbLOTUS == null ? StringTable.CachedString3162() : StringTable.CachedString3161()));
                    FileLogger.LogInvocation(StringTable.CachedString3163(), GetDatabaseOpenFlag);

                    try
                    {
                        if (dbLOTUS != null && !dbLOTUS.IsOpen)
                        {
                            // If the first Open throws, the reason is logged and dbLOTUS is
                            // cleared, so nothing further is done with this database.
                            using (FileLogger.BeginScope(StringTable.CachedString3231())) { dbLOTUS.Open(); } // open the notes database
                        }
                    }
                    catch (Exception exOpen)
                    {
                        FileLogger.WriteLine(StringTable.CachedString3166() + exOpen.GetType().Name + StringTable.CachedString217() + exOpen.Message);
                        dbLOTUS = null;
                    }

                    // A second Open is tried only when the database object survived the first
                    // attempt but still reports that it is not open. A failure here also clears
                    // dbLOTUS.
                    try { if (dbLOTUS != null && !dbLOTUS.IsOpen) dbLOTUS.Open(); }
                    catch
                    {
                        dbLOTUS = null;
                    }
                }
                catch
                {
                    string exampleErrorLotus0 = StringTable.CachedString3232() + Path.GetFileName(strPath) + StringTable.ShortText() + Environment.NewLine + Environment.NewLine + StringTable.CachedString3233() + Environment.NewLine + StringTable.CachedString3234() + Environment.NewLine + StringTable.CachedString3235() + Environment.NewLine + StringTable.CachedString3236() + Environment.NewLine + StringTable.CachedString3237() + Environment.NewLine + StringTable.CachedString3238() + Environment.NewLine + StringTable.CachedString3239() + Environment.NewLine + Environment.NewLine + StringTable.CachedString3240() + Environment.NewLine + FileLogger.ResolveLogPath();
                    ShowMessage(exampleErrorLotus0, false);
                    return;
                }

                // A null database at this point adds nothing to the tree and shows no further
                // message.
                if (dbLOTUS != null)
                {
                    bool unreadFlag = false;
                    bool addedFoldersFlag = false;

                    // At most two passes are made. The second runs only when the first added
                    // nothing, and it sets unreadFlag, which makes every view's first document be
                    // read and lets views tagged GetString1479 in.
                    for (int countPasses = 0; countPasses < 2; countPasses++)
                    {
                        if (addedFoldersFlag) break;
                        if (countPasses == 1) unreadFlag = true;

                        // databaseFileName is refreshed on each pass.
                        databaseFileName = dbLOTUS.FileName;
                        FileLogger.WriteLine(StringTable.CachedString3241());
                        FileLogger.LogInvocation(StringTable.GetString1510(), GetDatabaseOpenStatus);
                        FileLogger.LogInvocation(StringTable.GetString1511(), GetFileName);
                        FileLogger.LogInvocation(StringTable.CachedString3242(), GetFilePath);
                        FileLogger.LogInvocation(StringTable.CachedString3243(), GetServerName);
                        FileLogger.LogInvocation(StringTable.GetString1512(), GetTitle);
                        try
                        {
                            int dbFormat = dbLOTUS.FileFormat;
                            FileLogger.WriteLine(StringTable.CachedString3244() + dbFormat.ToString() + StringTable.GetText2403() + GetFileFormatName(dbFormat) + StringTable.CachedString249());
                        }
                        catch (Exception excForFormat)
                        {
                            FileLogger.WriteLine(StringTable.CachedString3245() + excForFormat.Message);
                        }

                        FileLogger.WriteLine(StringTable.CachedString3246());
                        object[] views = ViewCollector.GetViews(dbLOTUS);
                        FileLogger.WriteLine(StringTable.CachedString3247() + (views == null ? StringTable.CachedString3249() : views.Length.ToString() + StringTable.CachedString3248()));
                        FileLogger.WriteLine(StringTable.CachedString3250());

                        // A null view list is treated as empty, so the pass adds nothing.
                        if (views == null) views = new object[0];
                        for (int i = 0; i < views.Length; i++)
                        {
                            NotesView ndView = null;

                            try
                            {
                                // An entry that is not a NotesView becomes null and is skipped by
                                // the check below.
                                ndView = views[i] as Domino.NotesView;
                            }
                            catch { continue; }
                            try
                            {
                                if (ndView != null)
                                {
                                    string didSTag = string.Empty;

                                    // By De Morgan this is unreadFlag || IsFolder ||
                                    // IsSpecialViewName. In the first pass, a non-folder view is
                                    // therefore read only when it has the special name.
                                    bool readFirstDocument = !(!unreadFlag && !ndView.IsFolder) || IsSpecialViewName(ndView.Name);
                                    try
                                    {
                                        NotesDocument doc = null;
                                        if (!readFirstDocument)
                                            FileLogger.WriteLine(StringTable.CachedString3251() + ndView.Name + StringTable.CachedString3252());
                                        else
                                        {
                                            using (FileLogger.BeginScope(StringTable.CachedString3253() + ndView.Name + StringTable.CachedString3254())) { doc = ndView.GetFirstDocument(); }

                                        }
                                        if (doc != null)
                                        {
                                            try
                                            {
                                                // The trimmed text of the item named CachedString220
                                                // becomes the type tag. The two type values
                                                // GetString1478 and GetString1479 are kept only when
                                                // ReadViewLabel for this view name gives back the
                                                // same value, and are cleared otherwise.
                                                NotesItem firstItem = doc.GetFirstItem(StringTable.CachedString220());
                                                if (firstItem != null && firstItem.Text != null) didSTag = firstItem.Text.ToString().Trim();
                                                // keep the type only if the view label confirms it
                                                if (didSTag == StringTable.GetString1478())
                                                {
                                                    string parent_FTfind = string.Empty;
                                                    ReadViewLabel(ndView.Name, ref parent_FTfind);
                                                    if (parent_FTfind != StringTable.GetString1478()) didSTag = string.Empty;
                                                }
                                                else
                                                    if (didSTag == StringTable.GetString1479())
                                                {
                                                    string parent_CaFind = string.Empty;
                                                    ReadViewLabel(ndView.Name, ref parent_CaFind);
                                                    if (parent_CaFind != StringTable.GetString1479()) didSTag = string.Empty;
                                                }
                                            }
                                            catch { }
                                        }
                                    }
                                    catch { }

                                    // A default view, or one of the views named
                                    // GetText2271/2272/2273, is added under its own name. A folder
                                    // named GetText2274 is added with the tag CachedString419.
                                    if (ndView.IsFolder)
                                    {
                                        bool deepFlagIsChanged = false;
                                        bool changedDeepFlag = false;
                                        string root = string.Empty;
                                        if (ndView.IsDefaultView || ndView.Name == StringTable.GetText2271() ||
                                            ndView.Name == StringTable.GetText2272() || ndView.Name == StringTable.GetText2273())
                                        {
                                            if (ndView.Name == StringTable.GetText2274()) didSTag = StringTable.CachedString419();
                                            root = ndView.Name;
                                            changedDeepFlag = true;
                                        }
                                        else
                                                if (ndView.Name == StringTable.GetText2274())
                                        {
                                            didSTag = StringTable.CachedString419();
                                            root = ndView.Name;
                                            changedDeepFlag = true;
                                        }
                                        else
                                        {
                                            // Any other folder gets the GetText2276 prefix. A name
                                            // starting with GetText2275 is left out, and the rest
                                            // are added as folder entries, with deepFlagIsChanged
                                            // passed as isLotusFolder.
                                            root = StringTable.GetText2276() + ndView.Name;
                                            if (ndView.Name.IndexOf(StringTable.GetText2275(), 0) == 0)
                                                changedDeepFlag = false;
                                            else
                                            {
                                                changedDeepFlag = true;
                                                deepFlagIsChanged = true;
                                            }
                                        }
                                        if (changedDeepFlag)
                                        {
                                            // Setting this flag before adding means any added
                                            // folder stops the second pass.
                                            addedFoldersFlag = true;
                                            AddPathToTree(root, nodeP, didSTag, deepFlagIsChanged, ndView.Name);

                                        }
                                    }
                                    else
                                if (ndView.Name == StringTable.GetText2277())
                                    {
                                        // Non-folder views are added only for a fixed set of
                                        // names. Each is added as a single entry with the view
                                        // name as its tag, and isLotusFolder is false.
                                        string root = ndView.Name;
                                        AddPathToTree(root, nodeP, didSTag, false, ndView.Name);
                                        addedFoldersFlag = true;
                                    }
                                    else
                                if (ndView.Name == StringTable.GetText2167())
                                    {
                                        string root = ndView.Name;
                                        AddPathToTree(root, nodeP, didSTag, false, ndView.Name);
                                        addedFoldersFlag = true;
                                    }
                                    else
                                if (ndView.Name == StringTable.GetText2271())
                                    {
                                        string root = ndView.Name;
                                        AddPathToTree(root, nodeP, didSTag, false, ndView.Name);
                                        addedFoldersFlag = true;
                                    }
                                    else
                                if (ndView.Name == StringTable.GetText2272())
                                    {
                                        string root = ndView.Name;
                                        AddPathToTree(root, nodeP, didSTag, false, ndView.Name);
                                        addedFoldersFlag = true;
                                    }
                                    else
                                if (ndView.Name == StringTable.GetText2273())
                                    {
                                        string root = ndView.Name;
                                        AddPathToTree(root, nodeP, didSTag, false, ndView.Name);
                                        addedFoldersFlag = true;
                                    }
                                    else
                                if (ndView.Name == StringTable.GetText2278() || (unreadFlag == true && didSTag == StringTable.GetString1479()))
                                    {
                                        string root = ndView.Name;
                                        AddPathToTree(root, nodeP, didSTag, false, ndView.Name);
                                        addedFoldersFlag = true;
                                    }
                                    else
                                if (ndView.Name == StringTable.GetText2279())
                                    {
                                        string root = ndView.Name;
                                        AddPathToTree(root, nodeP, didSTag, false, ndView.Name);
                                        addedFoldersFlag = true;
                                    }
                                    else
                                if (ndView.Name == StringTable.GetText2280() && didSTag == StringTable.GetString1481())
                                    {
                                        string root = ndView.Name;
                                        AddPathToTree(root, nodeP, didSTag, false, ndView.Name);
                                        addedFoldersFlag = true;
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    // Counts are added once, after all passes, and cover every tagged node under
                    // nodeP.
                    UpdateEntryCounts(nodeP);

                }
            }
            catch { }
        }
        //===============================================================================================================
        static bool HasPlaceholderChild(TreeNode node)
        {
            // True only when the node has exactly one child and that child's Name equals
            // CachedString3189. LoadNodeFile and the batch walkers use this to find nodes whose
            // file is not loaded yet.
            if ((node != null) && (node.Nodes.Count == 1))
                return (node.Nodes[0].Name == StringTable.CachedString3189());
            else return false;
        }
        //===============================================================================================================
        static string ResolveNodePath(TreeNode node)
        {
            // Only nodes still holding their placeholder are resolved. For every other node the
            // result is null.
            if (!HasPlaceholderChild(node)) return null;

            try
            {
                List<string> paths = new List<string>();
                // Each level contributes its Tag, or its Text when the tag is null, collected from
                // the node up to the root.
                for (TreeNode i = node; i != null; i = i.Parent) paths.Add(i.Tag == null ? i.Text : i.Tag.ToString());
                string path = string.Empty;
                // The path is built from the root down, with CachedString136 between levels. The
                // first prefix that names an existing file wins. Example: root "C:\m", then
                // "a.nsf", then "Inbox" returns "C:\m" + CachedString136 + "a.nsf" if that file
                // exists.
                for (int i = paths.Count - 1; i >= 0; i--)
                {
                    path += paths[i];
                    if (File.Exists(path)) return path;
                    if (i != 0) path += StringTable.CachedString136();
                }
            }
            catch { }
            return null;
        }
        //===============================================================================================================
        private void LoadNodeFile(TreeNode nodeExpand)
        {
            FileLoadContext e = new FileLoadContext();
            e.owner = this;
            e.node = nodeExpand;

            // DoEvents below can raise another check or expand while a load runs. This guard drops
            // such nested requests instead of queuing them.
            if (isProcessingNode) return; // busy

            try
            {
                e.path = ResolveNodePath(e.node);
                if (string.IsNullOrEmpty(e.path) || !File.Exists(e.path)) return;
                // The busy flag is set only after a real file path is found. The outer finally
                // clears it on every path out of the try.
                isProcessingNode = true; // begin loading

                // Add1 overwrites the field node during tree building. It is saved here and put
                // back in the finally block once the load is over.
                TreeNode treeViewSave = node;
                System.Windows.Forms.Cursor treeViewCursor = Cursor;

                try
                {
                    Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    optionsGroup.Visible = true;
                    string s;
                    // In a batch the status counts up. For the third of five nodes, minCount is 2,
                    // so the text shows 3 and 5 with the file name.
                    if ((isLoggingEnabled == true) && (maxCount > 0))
                        s = StringTable.CachedString3255() + (minCount + 1).ToString() + StringTable.CachedString59() + maxCount.ToString() + StringTable.CachedString217() + System.IO.Path.GetFileName(e.path);
                    else s = StringTable.CachedString3256() + System.IO.Path.GetFileName(e.path) + StringTable.CachedString3257();
                    SetStatusText(s);
                    progressLabel.Text = s + StringTable.CachedString3258();
                    optionsGroup.Refresh();
                    progressLabel.Refresh();
                }
                catch { }

                // The placeholder child is removed before the loader runs, so HasPlaceholderChild
                // is false for this node from now on.
                e.node.Nodes.Clear();
                e.error = null;
                // e.SetNodeTextSafely does the load on a background thread and reports a failure
                // through e.error, which is logged after the thread ends.
                Thread thread = new Thread(e.SetNodeTextSafely);              // load the file on a separate thread
                thread.IsBackground = true;
                thread.Name = StringTable.CachedString3259();
                // The apartment state has to be set before Start. A failure to set it is ignored.
                try { thread.SetApartmentState(ApartmentState.MTA); } catch { }
                bool isEnabled = true;
                try
                {
                    isEnabled = treeViewLeftMenu.Enabled;
                    // The tree is disabled while messages are pumped, so the user cannot check or
                    // expand nodes mid-load. Its previous Enabled value is restored in the finally
                    // block.
                    treeViewLeftMenu.Enabled = false;
                }
                catch { }
                try
                {
                    FileLogger.WriteLine(StringTable.CachedString3260() + System.IO.Path.GetFileName(e.path) + StringTable.CachedString3261());
                    thread.Start();
                    // Waits with no time limit, in 50 ms joins, pumping messages in between so the
                    // form keeps repainting.
                    for (; thread.IsAlive; thread.Join(50)) System.Windows.Forms.Application.DoEvents();
                    if (e.error != null) FileLogger.WriteLine(StringTable.CachedString3262() + e.error.GetType().Name + StringTable.CachedString217() + e.error.Message);

                }
                finally
                {
                    try { treeViewLeftMenu.Enabled = isEnabled; } catch { }
                    node = treeViewSave;
                    try
                    {
                        // minCount counts every finished load, including a failed one, and drives
                        // the batch progress text. A single load, with no scan running, clears the
                        // status and hides the options group.
                        minCount++;
                        if ((isLoggingEnabled == false) && (scanWorker == null || !scanWorker.IsBusy))
                        {
                            Reset();
                            optionsGroup.Visible = false;
                            progressLabel.Text = string.Empty;
                        }
                        Cursor = treeViewCursor;
                    }
                    catch { }
                }




                // A checked node passes its state to the children that were just loaded. hasErrors
                // is true only while that propagation runs, and it is reset even if propagation
                // throws.
                if (e.node.Checked)
                {
                    hasErrors = true;
                    try { PropagateCheckState(e.node); } finally { hasErrors = false; }
                }
                SyncCheckedWithParent(e.node);

            }
            catch { }
            finally { isProcessingNode = false; } // finish loading
        }
        //===============================================================================================================
        private void SetStatusText(string text)
        {
            try
            {
                // Called from worker threads too. Off the UI thread it re-enters itself through
                // Invoke, and Refresh repaints at once because the UI thread may be busy in a
                // pumping loop.
                if (statusLabel == null) return;
                if (statusLabel.InvokeRequired) { statusLabel.Invoke(new Action<string>(SetStatusText), text); return; }
                statusLabel.Text = text;
                statusLabel.Refresh();
            }
            catch { }
        }
        //===============================================================================================================
        // Clears the status line once a single load is over.
        private void Reset() => SetStatusText(string.Empty);
        //===============================================================================================================
        private void PrepareAndProcessNodes(TreeNodeCollection childrenThisNode)
        {
            // Waits for a single load already running, pumping messages every 50 ms. The counter
            // steps by 50 up to 240000, so the limit is 4800 rounds, about four minutes. After
            // that the batch starts anyway, and LoadNodeFile returns at once while the busy flag
            // stays set.
            for (int wait = 0; isProcessingNode && wait < 4800 * 50; wait += 50) { System.Windows.Forms.Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            // maxCount is counted first, so the progress text has a total. isLoggingEnabled
            // switches LoadNodeFile to batch progress, and the finally block turns it back off.
            maxCount = CountCheckedNodes(childrenThisNode); // set how many nodes will be loaded
            minCount = 0;
            isLoggingEnabled = true;
            try { ProcessCheckedNodes(childrenThisNode); }
            finally { isLoggingEnabled = false; }
        }

        // Count the checked nodes whose file is not loaded yet
        private int CountCheckedNodes(TreeNodeCollection childrenThisNode)
        {
            // Uses the same test and walk as ProcessCheckedNodes, so the total matches the loads
            // that walk starts from these nodes.
            if (childrenThisNode == null) return 0;
            int total = 0;
            foreach (TreeNode childNode in childrenThisNode)
            {
                if (childNode.Checked == true) if (HasPlaceholderChild(childNode) == true) total++;
                total += CountCheckedNodes(childNode.Nodes);
            }
            return total;
        }
        //===============================================================================================================

        // Load the checked nodes whose file is not loaded yet
        private void ProcessCheckedNodes(TreeNodeCollection nodes)
        {
            // Loads each checked placeholder node before walking into its children. Children the
            // load just added are therefore visited as well.
            if (nodes == null) return;
            foreach (TreeNode childNode in nodes)
            {
                if (childNode.Checked == true) if (HasPlaceholderChild(childNode) == true) LoadNodeFile(childNode);
                ProcessCheckedNodes(childNode.Nodes);
            }
        }
        //===============================================================================================================
        private void OnTreeViewBeforeCheck(object sender, TreeViewCancelEventArgs e) => LoadNodeFile(e.Node);
    }
}
