/*
 * Drives the main form's export controls. Picking a plan or an output mode rearranges which inputs
 * are shown and seeds a default output path. The browse handler replaces that path with a new
 * dated folder or a chosen file, and the start handlers check the sources and path before
 * launching one background worker thread chosen by planCode and saveMode. These handlers share
 * form fields rather than parameters: planCode is listComboBox's position, saveMode chooses
 * between folder output (StringTable.YN()) and single-file output (StringTable.LoadText614()), and
 * notesTextBox carries the output path the start handlers require. Account-based plans are checked
 * by ValidateRowsAndProceed, which starts their workers itself.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using App.Strings;

namespace QuadeRio
{
    public partial class frmMainControl : Form
    {
        /// <summary>
        /// Start-button handler for the single-source screen. While a run is active it pauses the
        /// run and asks whether to stop instead of starting anything. Otherwise it requires at
        /// least one entry in srcMboxFiles and a non-blank output path, then picks a worker from
        /// saveMode and planCode. Any exception, including one from StartImport or from starting
        /// the thread, is caught and shown in full through ex.ToString().
        /// </summary>
        private void StartExport(object sender, EventArgs e)
        {
            try
            {
                // This method writes the same text to the start control when it launches a worker,
                // so a match means a run is under way and the press is treated as a stop request.
                if (startPictureBox.Text == StringTable.wR())
                {
                    // The run is paused before the modal question so it does not advance while the
                    // user decides; SetPaused(false) below resumes it whichever answer is given.
                    this.SetPaused(true);
                    string text = StringTable.YP();
                    MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                    // Yes sets the cancelled flag; No writes false explicitly rather than leaving
                    // the flag as it was.
                    if (MessageBox.Show(text, strMessageBoxCaption, buttons, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        this.SetCancelled(true);
                    }
                    else
                    {
                        this.SetCancelled(false);
                    }
                    this.SetPaused(false);
                    return;
                }
                else
                {
                    // With no source files the user is warned and no control is changed.
                    if (srcMboxFiles.Count == 0)
                    {
                        string text2 = StringTable.Yp();
                        MessageBoxButtons buttons2 = MessageBoxButtons.OK;
                        MessageBox.Show(text2, strMessageBoxCaption, buttons2, MessageBoxIcon.Exclamation);
                        return;
                    }
                    // A path made only of whitespace counts as blank and falls through to the
                    // warning at the end. BrowseOutputPath clears this box before opening its
                    // dialog, so cancelling that dialog leaves the path blank and lands there.
                    if (!(notesTextBox.Text.Trim() == string.Empty))
                    {
                        if (saveMode == StringTable.YN() || saveMode == StringTable.LoadText614()) StartImport();   // opens the run's report and hands the files to the tracker
                        // For folder output the worker depends on planCode: for example, plans 6
                        // and 7 both run checkExportnsf, and plans 2 and 3 both run
                        // exportMailboxFolders. Plan 12 is mapped only in StartBatchExport.
                        if (saveMode == StringTable.YN())
                        {
                            if (planCode == 2 || planCode == 3)
                            {
                                workerThread = new System.Threading.Thread(exportMailboxFolders);
                            }
                            else if (planCode == 1)
                            {
                                workerThread = new System.Threading.Thread(checkExportNotes);
                            }
                            else if (planCode == 4)
                            {
                                workerThread = new System.Threading.Thread(checkExportOutlook);
                            }
                            else if (planCode == 5)
                            {
                                workerThread = new System.Threading.Thread(checkExportddb);
                            }
                            else if (planCode == 6 || planCode == 7)
                            {
                                workerThread = new System.Threading.Thread(checkExportnsf);
                            }
                            else if (planCode == 8)
                            {
                                workerThread = new System.Threading.Thread(mbox_msg);
                            }
                            else if (planCode == 9)
                            {
                                workerThread = new System.Threading.Thread(mbox_thunderbird);
                            }
                            else if (planCode == 10)
                            {
                                workerThread = new System.Threading.Thread(mbox_pst);
                            }
                            else if (planCode == 11)
                            {
                                workerThread = new System.Threading.Thread(mbox_mbox);
                            }
                            // The path, browse button, format list and plan list are locked, so
                            // the inputs of the running worker cannot be changed mid-run. The
                            // start control takes the text checked at the top of this method,
                            // which routes the next press to the stop prompt.
                            if (workerThread != null)
                            {
                                startPictureBox.Text = StringTable.wR();
                                notesTextBox.Enabled = false;
                                browseButton.Enabled = false;
                                formatComboBox.Enabled = false;
                                listComboBox.Enabled = false;
                            }
                            workerThread.Start();
                            return;
                        }
                        // Single-file output always runs exportToFile, whatever planCode is. It
                        // also locks the sub-option checkbox and list that plan 0 shows.
                        if (saveMode == StringTable.LoadText614())
                        {
                            workerThread = new System.Threading.Thread(exportToFile);
                            if (workerThread != null)
                            {
                                startPictureBox.Text = StringTable.wR();
                                notesTextBox.Enabled = false;
                                browseButton.Enabled = false;
                                formatComboBox.Enabled = false;
                                listComboBox.Enabled = false;
                                enableSubOptionCheckBox.Enabled = false;
                                subOptionComboBox.Enabled = false;
                            }
                            workerThread.Start();
                            return;
                        }
                    }
                    else
                    {
                        // Reached only when the output path is blank; no worker is created.
                        string text3 = StringTable.YQ();
                        MessageBoxButtons buttons3 = MessageBoxButtons.OK;
                        MessageBox.Show(text3, strMessageBoxCaption, buttons3, MessageBoxIcon.Exclamation);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Browse handler that replaces the output path. In folder or single mode, and for every
        /// plan other than 0, it asks for a parent folder and creates a subfolder named with
        /// StringTable.YO() plus the current time formatted by StringTable.LoadText615(), so each
        /// browse yields a distinct folder. Plan 0 asks for a file through the save dialog instead.
        /// saveMode is set to match the kind of path chosen, and StartExport and StartBatchExport
        /// read it to pick their worker.
        /// </summary>
        private void BrowseOutputPath(object sender, EventArgs e)
        {
            if (folderModeRadioButton.Checked || singleModeRadioButton.Checked)
            {
                // The old path is cleared first, so cancelling the dialog leaves notesTextBox
                // empty and the start handlers refuse to run until a path is chosen.
                notesTextBox.Text = string.Empty;
                folderBrowserDialog.SelectedPath = string.Empty;
                if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                string text = DateTime.Now.ToString(StringTable.LoadText615());
                string text2 = folderBrowserDialog.SelectedPath;
                // For example, choosing C:\Out with timestamp T gives C:\Out + StringTable.YO() +
                // T. The folder is created here, not by the worker.
                text2 = text2 + StringTable.YO() + text;
                // Plan 22 creates an empty file at the dated path, disposing File.Create's stream
                // at once so no handle stays open. It then creates a directory at that path plus
                // StringTable.oS() and shows that directory as the path. Unlike the other branch,
                // it leaves saveMode as it was.
                if (planCode == 22)
                {
                    profileFile = text2;
                    File.Create(profileFile).Dispose();
                    profileFile = text2 + StringTable.oS();
                    Directory.CreateDirectory(profileFile);
                    notesTextBox.Text = profileFile;
                }
                else
                {
                    Directory.CreateDirectory(text2);
                    notesTextBox.Text = text2;
                    saveMode = StringTable.YN();
                }
                // Only plan 22 records the chosen path in profilePath; every other plan returns
                // with profilePath unchanged.
                if (planCode != 22)
                {
                    return;
                }
                profilePath = notesTextBox.Text;
                return;
            }
            // Outside folder and single mode, any plan other than 0 gets the same dated folder,
            // without the plan 22 special case.
            if (planCode != 0)
            {
                notesTextBox.Text = string.Empty;
                folderBrowserDialog.SelectedPath = string.Empty;
                if (folderBrowserDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                string text3 = DateTime.Now.ToString(StringTable.LoadText615());
                string text4 = folderBrowserDialog.SelectedPath;
                text4 = text4 + StringTable.YO() + text3;
                Directory.CreateDirectory(text4);
                notesTextBox.Text = text4;
                saveMode = StringTable.YN();
                return;
            }
            // Plan 0 writes to one file: a suggested name is built first, and the save dialog
            // decides the final path.
            if (planCode == 0)
            {
                string text5 = string.Empty;
                string text6 = DateTime.Now.ToString(StringTable.LoadText615());
                // With exactly one source, the suggestion is the timestamp, then
                // StringTable.LoadText583(), then the source's file name without its last four
                // characters; for example, C:\mail\inbox.mbx contributes inbox. A source path with
                // no backslash leaves the suggestion empty. With zero sources or several, only the
                // timestamp is suggested.
                if (srcMboxFiles.Count == 1)
                {
                    string text7 = string.Empty;
                    int num = srcMboxFiles[0].ToString().LastIndexOf('\\');
                    if (num != -1)
                    {
                        text7 = srcMboxFiles[0].ToString().Substring(num + 1);
                        text7 = text7.Substring(0, text7.Length - 4);
                        text5 = text6 + StringTable.LoadText583() + text7;
                        saveFileDialog.FileName = text5;
                    }
                }
                else
                {
                    text5 = text6;
                    saveFileDialog.FileName = text5;
                }
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The chosen file's folder becomes the dialog's InitialDirectory, so the next
                    // browse opens there.
                    int num2 = saveFileDialog.FileName.ToString().LastIndexOf('\\');
                    if (num2 != -1)
                    {
                        string initialDirectory = saveFileDialog.FileName.Substring(0, num2);
                        saveFileDialog.InitialDirectory = initialDirectory;
                    }
                    notesTextBox.Text = saveFileDialog.FileName;
                    // FileName is set back to the suggestion so the next browse offers a fresh
                    // name rather than the file just picked, and saveMode switches to single-file
                    // output.
                    saveFileDialog.FileName = text5;
                    saveMode = StringTable.LoadText614();
                }
            }
        }
        
        /// <summary>
        /// Start handler for the batch screen. It repeats StartExport's stop prompt and its checks
        /// for sources and path. Folder and single mode take priority over planCode and always run
        /// exportMailboxFolders. The output directory is created here if it is missing, plan 12
        /// maps to tbirdMbox_mbox, and the three mode radio buttons are locked along with the other
        /// inputs.
        /// </summary>
        private void StartBatchExport(object sender, EventArgs e)
        {
            try
            {
                if (startPictureBox.Text == StringTable.wR())
                {
                    this.SetPaused(true);
                    string text = StringTable.YP();
                    MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                    if (MessageBox.Show(text, strMessageBoxCaption, buttons, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        this.SetCancelled(true);
                    }
                    else
                    {
                        this.SetCancelled(false);
                    }
                    this.SetPaused(false);
                    return;
                }
                else
                {
                    // The empty-source warning here uses StringTable.yf(), not the text
                    // StartExport shows.
                    if (srcMboxFiles.Count == 0)
                    {
                        string text2 = StringTable.yf();
                        MessageBoxButtons buttons2 = MessageBoxButtons.OK;
                        MessageBox.Show(text2, strMessageBoxCaption, buttons2, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (!(notesTextBox.Text.Trim() == string.Empty))
                    {
                        // Every route below starts a worker, so the run's report is opened first, as in StartExport.
                        if (folderModeRadioButton.Checked || singleModeRadioButton.Checked || saveMode == StringTable.YN() || saveMode == StringTable.LoadText614()) StartImport();
                        if (folderModeRadioButton.Checked || singleModeRadioButton.Checked)
                        {
                            // ShowFolderModeOptions and ShowSingleModeOptions only propose a path
                            // and never create it, so the directory is created here before the
                            // worker runs. Directory.CreateDirectory also creates any missing
                            // parent folders.
                            if (!Directory.Exists(notesTextBox.Text))
                            {
                                Directory.CreateDirectory(notesTextBox.Text);
                            }
                            workerThread = new System.Threading.Thread(exportMailboxFolders);
                            if (workerThread != null)
                            {
                                startPictureBox.Text = StringTable.wR();
                                browseButton.Enabled = false;
                                fileSaveModeRadioButton.Enabled = false;
                                folderModeRadioButton.Enabled = false;
                                singleModeRadioButton.Enabled = false;
                                formatComboBox.Enabled = false;
                                listComboBox.Enabled = false;
                            }
                            workerThread.Start();
                            return;
                        }
                        
                        // Folder output for the remaining plans: the same planCode mapping as
                        // StartExport, plus plan 12, with the directory created first if missing.
                        if (saveMode == StringTable.YN())
                        {
                            if (!Directory.Exists(notesTextBox.Text))
                            {
                                Directory.CreateDirectory(notesTextBox.Text);
                            }
                            if (planCode == 2 || planCode == 3)
                            {
                                workerThread = new System.Threading.Thread(exportMailboxFolders);
                            }
                            else if (planCode == 1)
                            {
                                workerThread = new System.Threading.Thread(checkExportNotes);
                            }
                            else if (planCode == 4)
                            {
                                workerThread = new System.Threading.Thread(checkExportOutlook);
                            }
                            else if (planCode == 5)
                            {
                                workerThread = new System.Threading.Thread(checkExportddb);
                            }
                            else if (planCode == 6 || planCode == 7)
                            {
                                workerThread = new System.Threading.Thread(checkExportnsf);
                            }
                            else if (planCode == 8)
                            {
                                workerThread = new System.Threading.Thread(mbox_msg);
                            }
                            else if (planCode == 9)
                            {
                                workerThread = new System.Threading.Thread(mbox_thunderbird);
                            }
                            else if (planCode == 10)
                            {
                                workerThread = new System.Threading.Thread(mbox_pst);
                            }
                            else if (planCode == 11)
                            {
                                workerThread = new System.Threading.Thread(mbox_mbox);
                            }
                            else if (planCode == 12)
                            {
                                workerThread = new System.Threading.Thread(tbirdMbox_mbox);
                            }
                            if (workerThread != null)
                            {
                                startPictureBox.Text = StringTable.wR();
                                browseButton.Enabled = false;
                                fileSaveModeRadioButton.Enabled = false;
                                folderModeRadioButton.Enabled = false;
                                singleModeRadioButton.Enabled = false;
                                formatComboBox.Enabled = false;
                                listComboBox.Enabled = false;
                            }
                            workerThread.Start();
                            return;
                        }
                        // Single-file output runs exportToFile and locks the mode, format, plan
                        // and sub-option controls.
                        if (saveMode == StringTable.LoadText614())
                        {
                            workerThread = new System.Threading.Thread(exportToFile);
                            if (workerThread != null)
                            {
                                startPictureBox.Text = StringTable.wR();
                                fileSaveModeRadioButton.Enabled = false;
                                folderModeRadioButton.Enabled = false;
                                singleModeRadioButton.Enabled = false;
                                formatComboBox.Enabled = false;
                                listComboBox.Enabled = false;
                                enableSubOptionCheckBox.Enabled = false;
                                subOptionComboBox.Enabled = false;
                            }
                            workerThread.Start();
                            return;
                        }
                    }
                    else
                    {
                        // With a blank output path the user is warned and nothing starts.
                        string text3 = StringTable.YQ();
                        MessageBoxButtons buttons3 = MessageBoxButtons.OK;
                        MessageBox.Show(text3, strMessageBoxCaption, buttons3, MessageBoxIcon.Exclamation);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), strMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Runs the program at the path StringTable.Yq() with reportArguments, but only when that
        /// file exists; otherwise nothing happens and no message is shown. WaitForExit blocks the
        /// UI thread until that program closes, and only then is refreshReport called.
        /// </summary>
        private void OpenOutputFile(object sender, EventArgs e)
        {
            if (System.IO.File.Exists(StringTable.Yq()))
            {
                System.Diagnostics.Process.Start(StringTable.Yq(), reportArguments).WaitForExit();
                refreshReport();
            }
        }
        
        /// <summary>
        /// Cancel-button handler that runs the same pause, yes/no question and SetCancelled step as
        /// the start handlers. When the start control's text differs from StringTable.wR(), no run
        /// is active and it does nothing.
        /// </summary>
        private void ConfirmCancel(object sender, EventArgs e)
        {
            if (startPictureBox.Text == StringTable.wR())
            {
                this.SetPaused(true);
                string text = StringTable.YP();
                MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                if (MessageBox.Show(text, strMessageBoxCaption, buttons, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    this.SetCancelled(true);
                }
                else
                {
                    this.SetCancelled(false);
                }
                this.SetPaused(false);
            }
        }

        private void RememberSelectedFormat(object sender, EventArgs e)
        {
            // Keeps the format choice in selectedFormatIndex; the value is -1 when nothing is
            // selected and is stored as is.
            selectedFormatIndex = formatComboBox.SelectedIndex;
        }
        
        /// <summary>
        /// Rebuilds the form for the plan picked in listComboBox. planCode is simply the list
        /// position, so reordering the list's items changes which branch every handler here takes.
        /// Every optional control is first hidden or reset, then one of three layouts is applied:
        /// plan 0 for a single output file, plans 26 to 36 for account sign-in, and all other plans
        /// for an output folder. loadLanguage runs at the end, but the early returns in the plan 22
        /// branch skip it.
        /// </summary>
        private void OnModeChanged(object sender, EventArgs e)
        {
            planCode = listComboBox.SelectedIndex;
            // Each selection starts from a blank slate, so no control from the previous plan stays
            // visible. The mailboxes tab is removed here, and nothing in this method adds it back.
            startPictureBox.Text = StringTable.ED();
            hostLabel.Visible = false;
            hostTextBox.Visible = false;
            portLabel.Visible = false;
            portTextBox.Visible = false;
            hintLabel.Visible = false;
            AdminModeCheckBox.Visible = false;
            notesTextBox.Text = StringTable.Eb();
            browseButton.Enabled = true;
            filterPanel.Visible = false;
            passwordLabel.Text = StringTable.LoadText428();
            PasswordTextBox.UseSystemPasswordChar = true;
            credentialsCheckBox.Visible = false;
            credentialsCheckBox.Checked = false;
            browseButton.Enabled = true;
            filterPanel.Visible = false;
            bah.Visible = false;
            secondaryRadioButton.Visible = false;
            providerHelpLabel.Visible = false;
            noticeLabel.Visible = false;
            noticeLabel.Text = StringTable.rr();
            providerHelpLabel.Text = StringTable.rR();
            mainTabControl.TabPages.Remove(mailboxesTabPage);
            // Plan 0 gets the same single-file layout as SetupFileSaveMode: the desktop becomes
            // the save dialog's folder, saveMode becomes single-file output, and a file name is
            // suggested.
            if (planCode == 0)
            {
                outputPathLabel.Visible = true;
                notesTextBox.Visible = true;
                browseButton.Visible = true;
                emailLabel.Visible = false;
                EmailTextBox.Visible = false;
                passwordLabel.Visible = false;
                PasswordTextBox.Visible = false;
                hostLabel.Visible = false;
                portLabel.Visible = false;
                hostTextBox.Visible = false;
                portTextBox.Visible = false;
                enableSubOptionCheckBox.Visible = true;
                subOptionComboBox.Visible = true;
                formatComboBox.Enabled = false;
                formatComboBox.Visible = false;
                formatLabel.Visible = false;
                notesTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveFileDialog.InitialDirectory = notesTextBox.Text;
                saveMode = StringTable.LoadText614();
                string text = DateTime.Now.ToString(StringTable.LoadText615());
                // With exactly one source, the path shown is Desktop + StringTable.BQ() +
                // timestamp + StringTable.LoadText583() + the source name without its last four
                // characters + StringTable.LoadText616(). Otherwise it is Desktop +
                // StringTable.BQ() + timestamp + StringTable.LoadText616().
                if (srcMboxFiles.Count == 1)
                {
                    string text2 = string.Empty;
                    int num = srcMboxFiles[0].ToString().LastIndexOf('\\');
                    if (num != -1)
                    {
                        text2 = srcMboxFiles[0].ToString().Substring(num + 1);
                        text2 = text2.Substring(0, text2.Length - 4);
                        string str = text + StringTable.LoadText583() + text2;
                        saveFileDialog.FileName = str;
                        notesTextBox.Text = notesTextBox.Text + StringTable.BQ() + str + StringTable.LoadText616();
                    }
                    
                }
                else
                {
                    string str2 = string.Empty + text;
                    saveFileDialog.FileName = str2;
                    notesTextBox.Text = saveFileDialog.InitialDirectory + StringTable.BQ() + str2 + StringTable.LoadText616();
                }
                descriptionLabel.Visible = true;
            }
            else
            {
                enableSubOptionCheckBox.Visible = false;
                subOptionComboBox.Visible = false;
                descriptionLabel.Visible = false;
                // Plans 26 to 36 sign in to an account. All of them show the filter panel and the
                // sub-option list, with the list enabled only while enableSubOptionCheckBox is
                // ticked; each plan then adjusts labels and extra controls.
                if (planCode == 26 || planCode == 27 || planCode == 28 || planCode == 29 || planCode == 30 || planCode == 31 || planCode == 32 || planCode == 33 || planCode == 34 || planCode == 35 || planCode == 36)
                {
                    filterPanel.Visible = true;
                    enableSubOptionCheckBox.Visible = true;
                    subOptionComboBox.Visible = true;
                    enableSubOptionCheckBox.Enabled = true;
                    if (enableSubOptionCheckBox.Checked)
                    {
                        subOptionComboBox.Enabled = true;
                    }
                    else
                    {
                        subOptionComboBox.Enabled = false;
                    }
                    // Plans 26 and 32 follow the same steps and differ only in their label and
                    // notice texts. When admin mode is off, they show and tick credentialsCheckBox
                    // and show the help and notice labels.
                    if (planCode == 26)
                    {
                        if (AdminModeCheckBox == null || !AdminModeCheckBox.Checked)
                        {
                            credentialsCheckBox.Visible = true;
                            credentialsCheckBox.Checked = true;
                            providerHelpLabel.Visible = true;
                            noticeLabel.Visible = true;
                        }
                        emailLabel.Text = StringTable.LoadText429();
                        AdminModeCheckBox.Visible = true;
                        hintLabel.Visible = true;
                        hintLabel.Text = StringTable.YR();
                        // With admin mode ticked, the start control shows StringTable.Ym() instead
                        // of the StringTable.ED() set at the top; ResetAfterCompletion also sets
                        // Ym().
                        if (AdminModeCheckBox.Checked)
                        {
                            startPictureBox.Text = StringTable.Ym();
                        }
                        filterPanel.Visible = true;
                        enableSubOptionCheckBox.Visible = true;
                        subOptionComboBox.Visible = true;
                        enableSubOptionCheckBox.Enabled = true;
                        if (enableSubOptionCheckBox.Checked)
                        {
                            subOptionComboBox.Enabled = true;
                        }
                        else
                        {
                            subOptionComboBox.Enabled = false;
                        }
                        // With admin mode off, credentialsCheckBox was set checked just above, so this
                        // branch always runs in that case.
                        if (credentialsCheckBox.Checked && !AdminModeCheckBox.Checked)
                        {
                            passwordLabel.Visible = false;
                            PasswordTextBox.Visible = false;
                            noticeLabel.Visible = false;
                            providerHelpLabel.Visible = false;
                        }
                        // Without OAuth only the link is shown again, with new text.
                        // The info label gets new text but stays hidden.
                        if (!IsOAuthMode() && !AdminModeCheckBox.Checked)
                        {
                            noticeLabel.Text = StringTable.Yr();
                            providerHelpLabel.Visible = true;
                            providerHelpLabel.Text = StringTable.YS();
                        }
                    }
                    else if (planCode == 27)
                    {
                        // Plan 27 only relabels the email field and shows the filter panel; the
                        // password box is hidden for it in the shared block below.
                        emailLabel.Text = StringTable.Ys();
                        filterPanel.Visible = true;
                    }
                    else if (planCode == 28)
                    {
                        // Plan 28 shows the help and notice labels with its own notice text and
                        // offers neither credentials nor admin options.
                        providerHelpLabel.Visible = true;
                        noticeLabel.Visible = true;
                        noticeLabel.Text = StringTable.YT();
                        providerHelpLabel.Text = StringTable.YS();
                        emailLabel.Text = StringTable.Yt();
                    }
                    else if (planCode == 29)
                    {
                        // These captions are set while the tab is detached from mainTabControl,
                        // since it was removed at the top of this method.
                        mailboxesTabPage.Text = StringTable.TP();
                        mailboxesGroupBox.Text = StringTable.Ts();
                        emailLabel.Text = StringTable.YU();
                        filterPanel.Visible = true;
                        enableSubOptionCheckBox.Visible = true;
                        subOptionComboBox.Visible = true;
                        enableSubOptionCheckBox.Enabled = true;
                        if (enableSubOptionCheckBox.Checked)
                        {
                            subOptionComboBox.Enabled = true;
                        }
                        else
                        {
                            subOptionComboBox.Enabled = false;
                        }
                        AdminModeCheckBox.Visible = true;
                        hintLabel.Visible = true;
                        hintLabel.Text = StringTable.Yu();
                        if (AdminModeCheckBox.Checked)
                        {
                            startPictureBox.Text = StringTable.Ym();
                        }
                        // Plan 29 shows the bah and secondaryRadioButton pair, defaulting to bah,
                        // only while optionCheckBox is unticked; plans 30 and 31 always show the
                        // pair.
                        if (!optionCheckBox.Checked)
                        {
                            bah.Visible = true;
                            secondaryRadioButton.Visible = true;
                            bah.Checked = true;
                            secondaryRadioButton.Checked = false;
                        }
                    }
                    else if (planCode == 30)
                    {
                        mailboxesTabPage.Text = StringTable.TP();
                        mailboxesGroupBox.Text = StringTable.Ts();
                        emailLabel.Text = StringTable.YV();
                        filterPanel.Visible = true;
                        enableSubOptionCheckBox.Visible = true;
                        subOptionComboBox.Visible = true;
                        enableSubOptionCheckBox.Enabled = true;
                        if (enableSubOptionCheckBox.Checked)
                        {
                            subOptionComboBox.Enabled = true;
                        }
                        else
                        {
                            subOptionComboBox.Enabled = false;
                        }
                        AdminModeCheckBox.Visible = true;
                        hintLabel.Visible = true;
                        hintLabel.Text = StringTable.Sg();
                        if (AdminModeCheckBox.Checked)
                        {
                            startPictureBox.Text = StringTable.Ym();
                        }
                        bah.Visible = true;
                        secondaryRadioButton.Visible = true;
                        bah.Checked = true;
                        secondaryRadioButton.Checked = false;
                    }
                    else if (planCode == 31)
                    {
                        mailboxesTabPage.Text = StringTable.TP();
                        mailboxesGroupBox.Text = StringTable.Ts();
                        emailLabel.Text = StringTable.Yv();
                        filterPanel.Visible = true;
                        enableSubOptionCheckBox.Visible = true;
                        subOptionComboBox.Visible = true;
                        enableSubOptionCheckBox.Enabled = true;
                        if (enableSubOptionCheckBox.Checked)
                        {
                            subOptionComboBox.Enabled = true;
                        }
                        else
                        {
                            subOptionComboBox.Enabled = false;
                        }
                        AdminModeCheckBox.Visible = true;
                        hintLabel.Visible = true;
                        hintLabel.Text = StringTable.Sg();
                        if (AdminModeCheckBox.Checked)
                        {
                             startPictureBox.Text = StringTable.Ym();
                        }
                        bah.Visible = true;
                        secondaryRadioButton.Visible = true;
                        bah.Checked = true;
                        secondaryRadioButton.Checked = false;
                    }
                    else if (planCode == 32)
                    {
                        if (AdminModeCheckBox == null || !AdminModeCheckBox.Checked)
                        {
                            credentialsCheckBox.Visible = true;
                            credentialsCheckBox.Checked = true;
                            providerHelpLabel.Visible = true;
                            noticeLabel.Visible = true;
                        }
                        emailLabel.Text = StringTable.LoadText430();
                        AdminModeCheckBox.Visible = true;
                        hintLabel.Visible = true;
                        hintLabel.Text = StringTable.YR();
                        if (AdminModeCheckBox.Checked)
                        {
                            startPictureBox.Text = StringTable.Ym();
                        }
                        filterPanel.Visible = true;
                        enableSubOptionCheckBox.Visible = true;
                        subOptionComboBox.Visible = true;
                        enableSubOptionCheckBox.Enabled = true;
                        if (enableSubOptionCheckBox.Checked)
                        {
                            subOptionComboBox.Enabled = true;
                        }
                        else
                        {
                            subOptionComboBox.Enabled = false;
                        }
                        if (credentialsCheckBox.Checked && !AdminModeCheckBox.Checked)
                        {
                            passwordLabel.Visible = false;
                            PasswordTextBox.Visible = false;
                            noticeLabel.Visible = false;
                            providerHelpLabel.Visible = false;
                        }
                        if (!IsOAuthMode() && !AdminModeCheckBox.Checked)
                        {
                            noticeLabel.Text = StringTable.YW();
                            providerHelpLabel.Visible = true;
                            providerHelpLabel.Text = StringTable.YS();
                        }
                    }
                    else if (planCode == 33)
                    {
                        // Plans 33 and 34 only relabel the email field; host, port and filter stay
                        // hidden for them.
                        emailLabel.Text = StringTable.Yw();
                    }
                    else if (planCode == 34)
                    {
                        emailLabel.Text = StringTable.YX();
                    }
                    else if (planCode == 36)
                    {
                        emailLabel.Text = StringTable.Yx();
                        filterPanel.Visible = true;
                        enableSubOptionCheckBox.Visible = true;
                        subOptionComboBox.Visible = true;
                        enableSubOptionCheckBox.Enabled = true;
                        if (enableSubOptionCheckBox.Checked)
                        {
                            subOptionComboBox.Enabled = true;
                        }
                        else
                        {
                            subOptionComboBox.Enabled = false;
                        }
                    }
                    else if (planCode == 35)
                    {
                        emailLabel.Text = StringTable.YY();
                        filterPanel.Visible = true;
                        enableSubOptionCheckBox.Visible = true;
                        subOptionComboBox.Visible = true;
                        enableSubOptionCheckBox.Enabled = true;
                        if (enableSubOptionCheckBox.Checked)
                        {
                            subOptionComboBox.Enabled = true;
                        }
                        else
                        {
                            subOptionComboBox.Enabled = false;
                        }
                    }
                    // Shared tail for plans 26 to 36: the output path, browse and format controls
                    // are hidden, saveMode becomes folder output, and the email field is shown.
                    saveMode = StringTable.YN();
                    formatComboBox.Enabled = false;
                    formatComboBox.Visible = false;
                    formatLabel.Visible = false;
                    outputPathLabel.Visible = false;
                    notesTextBox.Visible = false;
                    browseButton.Visible = false;
                    emailLabel.Visible = true;
                    EmailTextBox.Visible = true;
                    // This runs after the plan blocks: the password box is shown unless OAuth signs
                    // in (plans 26 and 32 with the credentials box ticked). Plans 27 and 29 never
                    // show it.
                    if (planCode == 27 || planCode == 29)
                    {
                        passwordLabel.Visible = false;
                        PasswordTextBox.Visible = false;
                    }
                    else if(!IsOAuthMode())
                    {
                        passwordLabel.Visible = true;
                        PasswordTextBox.Visible = true;
                    }
                    // notesTextBox is hidden for these plans but still receives a timestamp, so it
                    // is never blank.
                    string text3 = DateTime.Now.ToString(StringTable.LoadText615());
                    notesTextBox.Text = text3;
                    // Plans 30 and 31 show only the host field, plans 35 and 36 show host and
                    // port, and every other account plan hides both. Plans 29, 30 and 31 also
                    // enable the admin checkbox.
                    if (planCode == 29)
                    {
                        AdminModeCheckBox.Enabled = true;
                    }
                    else if (planCode == 30 || planCode == 31)
                    {
                        hostLabel.Visible = true;
                        hostLabel.Text = StringTable.Yy();
                        hostTextBox.Visible = true;
                        portLabel.Visible = false;
                        portTextBox.Visible = false;
                        AdminModeCheckBox.Enabled = true;
                    }
                    else if (planCode == 35)
                    {
                        hostLabel.Visible = true;
                        hostLabel.Text = StringTable.YZ();
                        portLabel.Visible = true;
                        hostTextBox.Visible = true;
                        portTextBox.Visible = true;
                    }
                    else if (planCode == 36)
                    {
                        hostLabel.Visible = true;
                        hostLabel.Text = StringTable.Yz();
                        portLabel.Visible = true;
                        hostTextBox.Visible = true;
                        portTextBox.Visible = true;
                        // Plan 36 fills defaults without overwriting what the user typed: the host
                        // becomes StringTable.yA() when blank, and the port becomes 1143 when
                        // blank or equal to StringTable.ry(). Any exception here is swallowed, so
                        // the layout still completes.
                        try
                        {
                            if (hostTextBox.Text.Trim().Length == 0)
                            {
                                hostTextBox.Text = StringTable.yA();
                            }
                            string text4 = portTextBox.Text.Trim();
                            if (text4.Length == 0 || text4 == StringTable.ry())
                            {
                                portTextBox.Text = 1143.ToString();
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        hostLabel.Visible = false;
                        portLabel.Visible = false;
                        hostTextBox.Visible = false;
                        portTextBox.Visible = false;
                    }
                }
                else
                {
                    // All remaining plans write to an output folder: the path, browse button and
                    // format list are shown, and every sign-in field is hidden.
                    formatComboBox.Enabled = true;
                    formatComboBox.Visible = true;
                    formatLabel.Visible = true;
                    outputPathLabel.Visible = true;
                    notesTextBox.Visible = true;
                    browseButton.Visible = true;
                    emailLabel.Visible = false;
                    EmailTextBox.Visible = false;
                    passwordLabel.Visible = false;
                    PasswordTextBox.Visible = false;
                    hostLabel.Visible = false;
                    portLabel.Visible = false;
                    hostTextBox.Visible = false;
                    portTextBox.Visible = false;
                    if (planCode == 22)
                    {
                        // Plan 22 looks for a profile under the roaming application-data folder
                        // plus StringTable.ya(). If that folder is missing, the user is warned and
                        // the method returns with profileFound false, skipping loadLanguage.
                        profileFound = false;
                        formatComboBox.Enabled = false;
                        formatComboBox.Visible = false;
                        formatLabel.Visible = false;
                        string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                        path += StringTable.ya();
                        if (!Directory.Exists(path))
                        {
                            string text5 = StringTable.yB();
                            MessageBoxButtons buttons6 = MessageBoxButtons.OK;
                            MessageBox.Show(text5, strMessageBoxCaption, buttons6, MessageBoxIcon.Exclamation);
                            return;
                        }
                        // The second line of the file at roaming AppData + StringTable.yb() names
                        // a preferred folder, after every StringTable.yC() is replaced by
                        // StringTable.Eb(). A missing or unreadable file, or one with fewer than
                        // two lines, leaves the name empty, so the search below falls back to
                        // scanning.
                        string text6 = string.Empty;
                        try
                        {
                            using (StreamReader streamReader = new StreamReader(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + StringTable.yb()))
                            {
                                streamReader.ReadLine();
                                text6 = streamReader.ReadLine() ?? string.Empty;
                                text6 = text6.Replace(StringTable.yC(), StringTable.Eb());
                            }
                        }
                        catch
                        {
                        }
                        saveMode = StringTable.YN();
                        DirectoryInfo directoryInfo = new DirectoryInfo(path);
                        string text7 = string.Empty;
                        // The named folder is used only when the name is non-empty and the folder
                        // exists. Otherwise the first subdirectory, in the order
                        // EnumerateDirectories yields them, whose name ends with StringTable.yc()
                        // is taken.
                        if (Directory.Exists(path + StringTable.BQ() + text6) && text6.Length > 0)
                        {
                            text7 = path + StringTable.BQ() + text6;
                        }
                        else
                        {
                            foreach (DirectoryInfo directoryInfo2 in directoryInfo.EnumerateDirectories())
                            {
                                if (directoryInfo2.Name.EndsWith(StringTable.yc()))
                                {
                                    text7 = directoryInfo2.FullName;
                                    break;
                                }
                            }
                        }
                        // A folder that is found gets StringTable.yD() appended and becomes both
                        // profilePath and the shown path. If none is found, the user is warned and
                        // the method returns without calling loadLanguage.
                        if (text7.Length > 0)
                        {
                            profileFound = true;
                            text7 += StringTable.yD();
                            profilePath = text7;
                            notesTextBox.Text = profilePath;
                        }
                        else
                        {
                            string text8 = StringTable.yd();
                            MessageBoxButtons buttons7 = MessageBoxButtons.OK;
                            MessageBox.Show(text8, strMessageBoxCaption, buttons7, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }
                    else if (planCode == 23)
                    {
                        // Plan 23 checks local application data plus StringTable.yE(), then that
                        // path plus StringTable.yD(). saveMode is set only when the first folder
                        // exists, and profileFound, profilePath and the shown path only when both
                        // exist. Otherwise the path keeps the StringTable.Eb() text set at the top
                        // and no message is shown.
                        profileFound = false;
                        formatComboBox.Enabled = false;
                        formatComboBox.Visible = false;
                        formatLabel.Visible = false;
                        string text9 = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        text9 += StringTable.yE();
                        if (Directory.Exists(text9))
                        {
                            saveMode = StringTable.YN();
                            text9 += StringTable.yD();
                            if (Directory.Exists(text9))
                            {
                                profileFound = true;
                                profilePath = text9;
                                notesTextBox.Text = profilePath;
                            }
                        }
                    }
                    else
                    {
                        // Plans 5, 12, 20, 24 and 25 hide the format list; the others show it.
                        if (planCode == 5 || planCode == 12 || planCode == 20 || planCode == 22 || planCode == 23 || planCode == 24 || planCode == 25)
                        {
                            formatComboBox.Enabled = false;
                            formatComboBox.Visible = false;
                            formatLabel.Visible = false;
                        }
                        else
                        {
                            formatComboBox.Enabled = true;
                            formatComboBox.Visible = true;
                            formatLabel.Visible = true;
                        }
                        string str2 = DateTime.Now.ToString(StringTable.LoadText615());
                        string path2 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                        // The default output folder is on the desktop and is not created here.
                        // Plan 24 gets StringTable.ye() + timestamp + StringTable.yF(), and other
                        // plans get StringTable.YO() + timestamp, the same dated form
                        // BrowseOutputPath builds.
                        if (planCode == 24)
                        {
                            path2 = path2 + StringTable.ye() + str2 + StringTable.yF();
                        }
                        else
                        {
                            path2 = path2 + StringTable.YO() + str2;
                        }
                        notesTextBox.Text = path2;
                        saveMode = StringTable.YN();
                    }
                }
            }
            // Texts for the new layout are reloaded last; a failure in loadLanguage is ignored, so
            // switching plans never throws from here.
            try
            {
                loadLanguage();
            }
            catch
            {
            }
        }

        private void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void ShowRowContextMenu(object sender, DataGridViewCellEventArgs e)
        {
            // Only clicks on the third column (index 2) of a data row open the menu; header clicks
            // give RowIndex -1 and are ignored. The row index is kept in the menu's Tag for
            // whatever handles its items.
            if (e.RowIndex >= 0 && e.ColumnIndex == 2)
            {
                rowContextMenu.Tag = e.RowIndex;
                rowContextMenu.Show(Cursor.Position);
            }
        }

        /// <summary>
        /// Switches to single-file output. The plan list is shown and reset to its first entry, the
        /// option list is hidden, and the plan 0 layout from OnModeChanged is applied. The save
        /// dialog's filter is set from StringTable.rm() through FileHelpers.SetFilter, and
        /// refreshLanguage runs last so the newly shown controls get their texts.
        /// </summary>
        private void SetupFileSaveMode(object sender, EventArgs e)
        {
            listComboBox.Visible = true;
            listComboBox.Enabled = true;
            optionComboBox.Visible = false;
            listComboBox.SelectedIndex = 0;
            mainTabControl.TabPages.Remove(mailboxesTabPage);
            outputPathLabel.Visible = true;
            notesTextBox.Visible = true;
            browseButton.Visible = true;
            emailLabel.Visible = false;
            EmailTextBox.Visible = false;
            passwordLabel.Visible = false;
            PasswordTextBox.Visible = false;
            hostLabel.Visible = false;
            portLabel.Visible = false;
            hostTextBox.Visible = false;
            portTextBox.Visible = false;
            enableSubOptionCheckBox.Visible = true;
            subOptionComboBox.Visible = true;
            formatComboBox.Enabled = false;
            formatComboBox.Visible = false;
            formatLabel.Visible = false;
            notesTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            saveFileDialog.InitialDirectory = notesTextBox.Text;
            saveMode = StringTable.LoadText614();
            FileHelpers.SetFilter(saveFileDialog, StringTable.rm());
            string text = DateTime.Now.ToString(StringTable.LoadText615());
            // The file name is suggested as in OnModeChanged. If the only source path has no
            // backslash, the dialog's name is left unchanged and the path box keeps the plain
            // desktop folder.
            if (srcMboxFiles.Count == 1)
            {
                string text2 = string.Empty;
                int num = srcMboxFiles[0].ToString().LastIndexOf('\\');
                if (num != -1)
                {
                    text2 = srcMboxFiles[0].ToString().Substring(num + 1);
                    text2 = text2.Substring(0, text2.Length - 4);
                    string str = text + StringTable.LoadText583() + text2;
                    saveFileDialog.FileName = str;
                    notesTextBox.Text = notesTextBox.Text + StringTable.BQ() + str + StringTable.LoadText616();
                }
            }
            else
            {
                string str2 = string.Empty + text;
                saveFileDialog.FileName = str2;
                notesTextBox.Text = saveFileDialog.InitialDirectory + StringTable.BQ() + str2 + StringTable.LoadText616();
            }
            descriptionLabel.Visible = true;
            refreshLanguage();
        }

        /// <summary>
        /// Folder mode hides the plan list and every sign-in and format control. It fills
        /// optionComboBox with five fixed entries, selects the first, and proposes Desktop +
        /// StringTable.YO() + timestamp as the output folder without creating it; StartBatchExport
        /// creates it if it is still missing when the run starts.
        /// </summary>
        private void ShowFolderModeOptions(object sender, EventArgs e)
        {
            mainTabControl.TabPages.Remove(mailboxesTabPage);
            startPictureBox.Text = StringTable.ED();
            hintLabel.Visible = false;
            AdminModeCheckBox.Visible = false;
            listComboBox.Visible = false;
            hostLabel.Visible = false;
            portLabel.Visible = false;
            hostTextBox.Visible = false;
            portTextBox.Visible = false;
            outputPathLabel.Visible = true;
            notesTextBox.Visible = true;
            browseButton.Visible = true;
            emailLabel.Visible = false;
            EmailTextBox.Visible = false;
            passwordLabel.Visible = false;
            PasswordTextBox.Visible = false;
            enableSubOptionCheckBox.Visible = false;
            subOptionComboBox.Visible = false;
            descriptionLabel.Visible = false;
            formatComboBox.Enabled = false;
            formatComboBox.Visible = false;
            formatLabel.Visible = false;
            optionComboBox.Visible = true;
            optionComboBox.Items.Clear();
            optionComboBox.Items.Add(StringTable.yG());
            optionComboBox.Items.Add(StringTable.yg());
            optionComboBox.Items.Add(StringTable.yH());
            optionComboBox.Items.Add(StringTable.yh());
            optionComboBox.Items.Add(StringTable.yI());
            optionComboBox.SelectedIndex = 0;
            string text = DateTime.Now.ToString(StringTable.LoadText615());
            string text2 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            text2 = text2 + StringTable.YO() + text;
            notesTextBox.Text = text2;
            saveMode = StringTable.YN();
            refreshLanguage();
        }

        /// <summary>
        /// Single mode uses the same layout as folder mode, except that optionComboBox holds the
        /// single entry StringTable.yi(), which is selected at once.
        /// </summary>
        private void ShowSingleModeOptions(object sender, EventArgs e)
        {
            mainTabControl.TabPages.Remove(mailboxesTabPage);
            startPictureBox.Text = StringTable.ED();
            hintLabel.Visible = false;
            AdminModeCheckBox.Visible = false;
            listComboBox.Visible = false;
            hostLabel.Visible = false;
            portLabel.Visible = false;
            hostTextBox.Visible = false;
            portTextBox.Visible = false;
            outputPathLabel.Visible = true;
            notesTextBox.Visible = true;
            browseButton.Visible = true;
            emailLabel.Visible = false;
            EmailTextBox.Visible = false;
            passwordLabel.Visible = false;
            PasswordTextBox.Visible = false;
            enableSubOptionCheckBox.Visible = false;
            subOptionComboBox.Visible = false;
            descriptionLabel.Visible = false;
            formatComboBox.Enabled = false;
            formatComboBox.Visible = false;
            formatLabel.Visible = false;
            optionComboBox.Items.Clear();
            optionComboBox.Items.Add(StringTable.yi());
            optionComboBox.SelectedIndex = 0;
            optionComboBox.Visible = true;
            string text = DateTime.Now.ToString(StringTable.LoadText615());
            string text2 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            text2 = text2 + StringTable.YO() + text;
            notesTextBox.Text = text2;
            saveMode = StringTable.YN();
            refreshLanguage();
        }

        private void RememberSelectedOption(object sender, EventArgs e)
        {
            // Stores optionComboBox's position in selectedOptionIndex; the value is -1 when
            // nothing is selected.
            selectedOptionIndex = optionComboBox.SelectedIndex;
        }
        
        private void SyncCheckedEnabled(object sender, EventArgs e)
        {
            // The sub-option list is usable only while its checkbox is ticked, the same rule
            // OnModeChanged applies when a plan is picked.
            if (enableSubOptionCheckBox.Checked)
            {
                subOptionComboBox.Enabled = true;
                return;
            }
            subOptionComboBox.Enabled = false;
        }
        
        private void RememberSelectedSubOption(object sender, EventArgs e)
        {
            // Stores the sub-option position in layoutIndex; the value is -1 when nothing is
            // selected.
            layoutIndex = subOptionComboBox.SelectedIndex;
        }
        
        /// <summary>
        /// Checks the mailboxes grid before an account-based run. Each row's second cell is read as
        /// an address, cut down as described below, and added to userAddresses. Rows whose value
        /// IsBlankValue accepts are collected for a warning under the text of their first cell. The
        /// run starts only when at least one row is non-blank and no row was collected; which
        /// worker then starts depends on planCode.
        /// </summary>
        private void ValidateRowsAndProceed(object sender, EventArgs e)
        {
            bool flag = true;
            List<string> list = new List<string>();
            // userAddresses is rebuilt on every press, so addresses from an earlier check never
            // carry over.
            userAddresses.Clear();
            foreach (DataGridViewRow dataGridViewRow in mailboxesGrid.Rows)
            {
                try
                {
                    // A row whose second cell has no value throws on ToString and is skipped by
                    // the outer catch. Such a row adds nothing to userAddresses, does not clear
                    // flag and is not named in the warning.
                    string text = dataGridViewRow.Cells[1].Value.ToString();
                    try
                    {
                        // When StringTable.di() occurs, the characters from the start through
                        // index num are removed; for example, a match at index 4 removes the first
                        // 5 characters. Then every StringTable.LoadText585() and StringTable.Cu()
                        // is replaced by StringTable.Eb(). Without a match, the value is kept as
                        // read.
                        int num = text.IndexOf(StringTable.di(), 0);
                        if (num != -1)
                        {
                            text = text.Remove(0, num + 1);
                            text = text.Replace(StringTable.LoadText585(), StringTable.Eb());
                            text = text.Replace(StringTable.Cu(), StringTable.Eb());
                        }
                    }
                    catch
                    {
                    }
                    // The address is stored before the blank test, so blank entries end up in
                    // userAddresses too.
                    userAddresses.Add(text);
                    // flag starts true and becomes false only once some row is non-blank, so an
                    // empty grid also leaves it true. A blank row is named by its first cell, or
                    // by StringTable.yJ() when that cell is null.
                    if (!IsBlankValue(text))
                    {
                        flag = false;
                    }
                    else
                    {
                        try
                        {
                            list.Add(dataGridViewRow.Cells[0].Value == null ? StringTable.yJ() : dataGridViewRow.Cells[0].Value.ToString());
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }
            // Either no usable row exists, giving message StringTable.yj(), or some rows are
            // blank; in both cases the warning is shown and nothing starts.
            if (flag || list.Count > 0)
            {
                string text2;
                if (flag)
                {
                    text2 = StringTable.yj();
                }
                else
                {
                    // Names are joined with StringTable.dg(). A joined string over 300 characters
                    // is cut to its first 300 and StringTable.aK() is appended. One name is
                    // introduced by StringTable.yk(), several by the count followed by
                    // StringTable.yK(); for example, three blank rows give "3" + yK().
                    string text3 = string.Join(StringTable.dg(), list.ToArray());
                    if (text3.Length > 300)
                    {
                        text3 = text3.Substring(0, 300) + StringTable.aK();
                    }
                    text2 = ((list.Count == 1) ? StringTable.yk() : (list.Count.ToString() + StringTable.yK())) + StringTable.yL() + text3 + StringTable.yl() + StringTable.yM();
                }
                MessageBoxButtons buttons = MessageBoxButtons.OK;
                MessageBox.Show(text2, strMessageBoxCaption, buttons, MessageBoxIcon.Exclamation);
                return;
            }
            // From here the check has passed: the next button is disabled and the first tab is
            // selected before the plan-specific start.
            nextButton.Enabled = false;
            mainTabControl.SelectedIndex = 0;
            // Plan 29 goes to ldapMigration, and plans 30 and 31 go straight to StartWorkerThread.
            // All other plans start only when CanConnect returns true, and this method shows no
            // message when it returns false.
            if (planCode == 29)
            {
                ldapMigration();
                return;
            }
            if (planCode == 30 || planCode == 31)
            {
                StartWorkerThread();
                return;
            }
            if (CanConnect())
            {
                try
                {
                    // Before the worker starts, the cancelled flag is cleared, StartImport is
                    // called, the running state is set and the progress bar is refreshed. A
                    // failure in these steps is swallowed, and StartFolderWorkerThread still runs.
                    this.SetCancelled(false);
                    StartImport();
                    this.SetRunning(true);
                    RefreshProgressBar();
                }
                catch
                {
                }
                StartFolderWorkerThread();
            }
        }
        
        private void ResetAfterCompletion(object sender, EventArgs e)
        {
            // Returns the form to the sign-in layout after a run: the first tab is selected,
            // status controls are hidden, saveMode is set to folder output, the format and path
            // controls are hidden, and the email field is shown. The password field stays hidden
            // for plan 29, matching OnModeChanged. All sign-in inputs are re-enabled, and the
            // start control is set to StringTable.Ym() and enabled.
            mainTabControl.SelectedIndex = 0;
            hiddenPictureBox.Visible = false;
            statusLabel.Visible = false;
            statusLabel.Text = StringTable.Eb();
            saveMode = StringTable.YN();
            formatComboBox.Enabled = false;
            formatComboBox.Enabled = false;
            formatComboBox.Visible = false;
            formatLabel.Visible = false;
            hiddenGroupBox.Visible = false;
            notesTextBox.Visible = false;
            browseButton.Visible = false;
            emailLabel.Visible = true;
            EmailTextBox.Visible = true;
            if (planCode == 29)
            {
                passwordLabel.Visible = false;
                PasswordTextBox.Visible = false;
            }
            else
            {
                passwordLabel.Visible = true;
                PasswordTextBox.Visible = true;
            }
            EmailTextBox.Enabled = true;
            PasswordTextBox.Enabled = true;
            hostTextBox.Enabled = true;
            portTextBox.Enabled = true;
            startPictureBox.Text = StringTable.Ym();
            startPictureBox.Enabled = true;
        }

        private void OpenLink(object sender, EventArgs e)
        {
            // Hands StringTable.ym() to Process.Start unchanged.
            System.Diagnostics.Process.Start(StringTable.ym());
        }
        
        private void OnIgnoredEvent(object sender, EventArgs e)
        {
        }
    }
}
