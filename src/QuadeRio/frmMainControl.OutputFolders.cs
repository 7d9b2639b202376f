using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Graph.Models;
using App.Strings;


namespace QuadeRio
{
    public partial class frmMainControl : Form
    {

        private CheckBox AdminModeCheckBox;

        /// <summary>
        /// ThreadStatic gives every thread its own cache, which starts as null on each thread. Ids
        /// created on one thread are never reused by another, and the dictionary has to be created
        /// lazily where it is written.
        /// </summary>
        [ThreadStatic]
        private static Dictionary<string, string> FolderIdCache;

        /// <summary>
        /// Records the id created or found for a path. An empty path or id is ignored, a repeated
        /// key overwrites the earlier id, and any failure is swallowed so caching never stops a
        /// folder create.
        /// </summary>
        private static void CacheFolderId(string scope, string path, string folderId)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(folderId)) return;
                if (FolderIdCache == null) FolderIdCache = new Dictionary<string, string>(StringComparer.Ordinal);
                // The key joins scope and path with a separator. Ordinal comparison gives paths
                // that differ only in letter case separate entries.
                FolderIdCache[scope + StringTable.np() + path] = folderId;
            }
            catch { }
        }

        /// <summary>
        /// Builds the cumulative path used as the cache key, so equal names under different parents
        /// get different keys. An empty base yields the name alone, with no leading separator. A
        /// null name counts as empty.
        /// </summary>
        private static string JoinPath(string basePath, string name)
        {
            if (string.IsNullOrEmpty(basePath)) return name ?? string.Empty;
            return basePath + StringTable.LoadText589() + (name ?? string.Empty);
        }

        /// <summary>
        /// Walks dir one separator-delimited segment at a time. Each folder is created under the id
        /// of the one before it, the first under the mailbox root, and the id of the last level is
        /// returned. Returns string.Empty when a level can't be created or found, or when anything
        /// else throws, including a null dir.
        /// </summary>
        public string CreateFolderOut(string dir, string strReportPath, string id, string strUserEmailAdd)
        {
            int separatorIndex = 0;
            string remainingPath = dir;
            string folderName = StringTable.Eb();
            string folderId = StringTable.Eb();
            string folderPath = string.Empty;
            // The scope combines mailbox id, user address and admin mode, so a cached id is reused
            // only for the same mailbox reached the same way. A null id or address counts as
            // empty. This line is outside the try, so an exception here reaches the caller.
            string cacheScope = ((id ?? string.Empty) + StringTable.MR() + (strUserEmailAdd ?? string.Empty) + StringTable.MR() + (AdminModeCheckBox.Checked ? StringTable.nq() : StringTable.nQ()));
            try
            {
                while (separatorIndex != -1)
                {
                    // Each pass finds the next separator. -1 means remainingPath is the last
                    // segment, and that branch always ends the loop through break or return.
                    separatorIndex = remainingPath.IndexOf(StringTable.LoadText589());
                    if (separatorIndex != -1)
                    {
                        string segment = remainingPath.Substring(0, separatorIndex);
                        // An empty folderName marks the top level. That folder is posted to the
                        // root MailFolders collection instead of a parent's ChildFolders.
                        if (folderName.Length <= 0)
                        {
                            folderName = segment;
                            folderPath = JoinPath(folderPath, folderName);
                            string cachedId = GetCachedFolderId(cacheScope, folderPath);
                            if (cachedId.Length > 0) folderId = cachedId;
                            else
                            {
                                MailFolder newFolder = new MailFolder
                                {
                                    DisplayName = folderName,
                                    IsHidden = false
                                };
                                try
                                {
                                    MailFolder createdFolder = null;
                                    try
                                    {
                                        if (AdminModeCheckBox.Checked)
                                            createdFolder = Constants.graphClientTarget.Users[id].MailFolders
                                                .PostAsync(newFolder).GetAwaiter().GetResult();
                                        else
                                            createdFolder = Constants.graphClientTarget.Me.MailFolders
                                                .PostAsync(newFolder).GetAwaiter().GetResult();
                                    }
                                    catch (Exception ex)
                                    {
                                        // GetAwaiter().GetResult() rethrows the original
                                        // exception, not an AggregateException. string.Format uses
                                        // ex.ToString(), so the marker checks below search the
                                        // type name, message and stack trace text together.
                                        string error = string.Format(Constants.ErrorTextFormat, ex);
                                        WriteReport(StringTable.aP() + error + StringTable.nE(), strReportPath);

                                        // This is checked before the refresh markers, so an error
                                        // text matching both takes the lookup path and gets no
                                        // token refresh. The top-level lookup passes
                                        // StringTable.Eb() as parent; the child branches pass the
                                        // parent's folderId.
                                        if (error.IndexOf(StringTable.nn()) != -1)
                                        {
                                            MailFolder existingFolder = FindFolderOut(folderName, StringTable.Eb(), strReportPath, id, strUserEmailAdd);
                                            if (existingFolder != null) createdFolder = existingFolder;
                                        }
                                        else if (error.IndexOf(StringTable.ne(), 0) != -1 || error.IndexOf(StringTable.nF(), 0) != -1 || error.IndexOf(StringTable.nf(), 0) != -1 || error.IndexOf(StringTable.nG(), 0) != -1 || error.IndexOf(StringTable.ng(), 0) != -1 || error.IndexOf(StringTable.nH(), 0) != -1 || error.IndexOf(StringTable.nh(), 0) != -1)
                                        {
                                            // Only one refresh and one retry happen per level. If
                                            // the retry also throws it is only reported,
                                            // createdFolder stays null, and the method returns
                                            // string.Empty below.
                                            bool refreshed = AdminModeCheckBox.Checked ? RefreshAdminTargetTok() : RefreshOTar(strUserEmailAdd);
                                            if (!refreshed)
                                            {
                                                WriteReport(StringTable.nk(), strReportPath);
                                                // This break leaves the while loop, not just the
                                                // catch, so the string.Empty return below is
                                                // skipped. The method returns folderId as it stands:
                                                // the previous level's id, or its starting value at
                                                // the first level. Nothing is cached for this level.
                                                break;
                                            }
                                            try
                                            {
                                                if (AdminModeCheckBox.Checked)
                                                    createdFolder = Constants.graphClientTarget.Users[id].MailFolders
                                                    .PostAsync(newFolder).GetAwaiter().GetResult();
                                                else
                                                    createdFolder = Constants.graphClientTarget.Me.MailFolders
                                                    .PostAsync(newFolder).GetAwaiter().GetResult();
                                            }
                                            catch (Exception retryEx)
                                            {
                                                string retryError = string.Format(Constants.ErrorTextFormat, retryEx);
                                                WriteReport(StringTable.aP() + retryError + StringTable.ni(), strReportPath);
                                            }
                                        }
                                    }
                                    // A null here means neither the create, the lookup nor the
                                    // retry produced a folder. The whole path is abandoned and
                                    // this level is not cached.
                                    if (createdFolder != null) folderId = createdFolder.Id;
                                    else return string.Empty;
                                }
                                catch (Exception createEx)
                                {
                                    // Reached when something other than the first post throws
                                    // inside this try, such as FindFolderOut, a token refresh or a
                                    // WriteReport call in the inner catch. It uses a different
                                    // format string from the inner catch.
                                    string createError = string.Format(StringTable.nM(), createEx);
                                    WriteReport(StringTable.aP() + createError + StringTable.nR(), strReportPath);

                                    if (createError.Contains(StringTable.nn()))
                                    {
                                        // A failed GetFolderID is swallowed and folderId keeps its
                                        // previous value.
                                        try { folderId = GetFolderID(folderName, folderId, strReportPath, id); } catch { }
                                    }
                                }
                                // This runs however the create ended, including after the catch
                                // above, so whatever folderId holds here is stored for folderPath.
                                // When GetFolderID was not called or threw, that is still the
                                // previous level's id.
                                CacheFolderId(cacheScope, folderPath, folderId);
                            }
                        }
                        else
                        {
                            folderName = segment;
                            folderPath = JoinPath(folderPath, folderName);
                            string cachedId = GetCachedFolderId(cacheScope, folderPath);
                            if (cachedId.Length > 0) folderId = cachedId;
                            else
                            {
                                MailFolder newFolder = new MailFolder
                                {
                                    DisplayName = folderName,
                                    IsHidden = false
                                };
                                try
                                {
                                    MailFolder createdFolder = null;
                                    try
                                    {
                                        // folderId holds the parent level's id here, set on the
                                        // previous pass from the cache, a create or a lookup.
                                        if (AdminModeCheckBox.Checked)
                                            createdFolder = Constants.graphClientTarget.Users[id].MailFolders[folderId]
                                                .ChildFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                        else
                                            createdFolder = Constants.graphClientTarget.Me.MailFolders[folderId]
                                                .ChildFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                    }
                                    catch (Exception ex)
                                    {
                                        string error = string.Format(Constants.ErrorTextFormat, ex);
                                        WriteReport(StringTable.aP() + error + StringTable.nE(), strReportPath);

                                        if (error.IndexOf(StringTable.nn()) != -1)
                                        {
                                            MailFolder existingFolder = FindFolderOut(folderName, folderId, strReportPath, id, strUserEmailAdd);
                                            if (existingFolder != null) createdFolder = existingFolder;
                                        }
                                        else if (error.IndexOf(StringTable.ne(), 0) != -1 || error.IndexOf(StringTable.nF(), 0) != -1 || error.IndexOf(StringTable.nf(), 0) != -1 || error.IndexOf(StringTable.nG(), 0) != -1 || error.IndexOf(StringTable.ng(), 0) != -1 || error.IndexOf(StringTable.nH(), 0) != -1 || error.IndexOf(StringTable.nh(), 0) != -1)
                                        {
                                            bool refreshed = AdminModeCheckBox.Checked ? RefreshAdminTargetTok() : RefreshOTar(strUserEmailAdd);
                                            if (!refreshed)
                                            {
                                                WriteReport(StringTable.nr(), strReportPath);
                                                break;
                                            }
                                            try
                                            {
                                                if (AdminModeCheckBox.Checked)
                                                    createdFolder = Constants.graphClientTarget.Users[id].MailFolders[folderId]
                                                    .ChildFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                                else
                                                    createdFolder = Constants.graphClientTarget.Me.MailFolders[folderId]
                                                    .ChildFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                            }
                                            catch (Exception retryEx)
                                            {
                                                string retryError = string.Format(Constants.ErrorTextFormat, retryEx);
                                                WriteReport(StringTable.aP() + retryError + StringTable.ni(), strReportPath);
                                            }
                                        }
                                    }
                                    if (createdFolder != null) folderId = createdFolder.Id;
                                    else return string.Empty;
                                }
                                catch (Exception createEx)
                                {
                                    string createError = string.Format(StringTable.nM(), createEx);
                                    WriteReport(StringTable.aP() + createError + StringTable.nS(), strReportPath);

                                    if (createError.Contains(StringTable.nn()))
                                    {
                                        try { folderId = GetFolderID(folderName, folderId, strReportPath, id); } catch { }
                                    }
                                }
                                CacheFolderId(cacheScope, folderPath, folderId);
                            }
                        }
                        // Removing separatorIndex + 1 characters drops the segment and exactly one
                        // separator character, so this walk expects a one-character separator. For
                        // an 8-character segment found at index 8, Remove(0, 9) leaves the text
                        // starting at the next segment.
                        remainingPath = remainingPath.Remove(0, separatorIndex + 1);
                    }
                    else
                    {
                        if (folderName.Length <= 0)
                        {
                            folderName = remainingPath;
                            folderPath = JoinPath(folderPath, folderName);
                            string cachedId = GetCachedFolderId(cacheScope, folderPath);
                            // On the last segment, a cache hit ends the walk at once with that id.
                            if (cachedId.Length > 0)
                            {
                                folderId = cachedId;
                                break;
                            }

                            MailFolder newFolder = new MailFolder
                            {
                                DisplayName = folderName,
                                IsHidden = false
                            };
                            try
                            {
                                MailFolder createdFolder = null;
                                try
                                {
                                    if (AdminModeCheckBox.Checked)
                                        createdFolder = Constants.graphClientTarget.Users[id].MailFolders
                                            .PostAsync(newFolder).GetAwaiter().GetResult();
                                    else
                                        createdFolder = Constants.graphClientTarget.Me.MailFolders
                                            .PostAsync(newFolder).GetAwaiter().GetResult();
                                }
                                catch (Exception ex)
                                {
                                    string error = string.Format(Constants.ErrorTextFormat, ex);
                                    WriteReport(StringTable.aP() + error + StringTable.nE(), strReportPath);

                                    if (error.IndexOf(StringTable.nn()) != -1)
                                    {
                                        MailFolder existingFolder = FindFolderOut(folderName, StringTable.Eb(), strReportPath, id, strUserEmailAdd);
                                        if (existingFolder != null) createdFolder = existingFolder;
                                    }
                                    else if (error.IndexOf(StringTable.ne(), 0) != -1 || error.IndexOf(StringTable.nF(), 0) != -1 || error.IndexOf(StringTable.nf(), 0) != -1 || error.IndexOf(StringTable.nG(), 0) != -1 || error.IndexOf(StringTable.ng(), 0) != -1 || error.IndexOf(StringTable.nH(), 0) != -1 || error.IndexOf(StringTable.nh(), 0) != -1)
                                    {
                                        bool refreshed = AdminModeCheckBox.Checked ? RefreshAdminTargetTok() : RefreshOTar(strUserEmailAdd);
                                        if (!refreshed)
                                        {
                                            WriteReport(StringTable.ns(), strReportPath);
                                            break;
                                        }
                                        try
                                        {
                                            if (AdminModeCheckBox.Checked)
                                                createdFolder = Constants.graphClientTarget.Users[id].MailFolders
                                                .PostAsync(newFolder).GetAwaiter().GetResult();
                                            else
                                                createdFolder = Constants.graphClientTarget.Me.MailFolders
                                                .PostAsync(newFolder).GetAwaiter().GetResult();
                                        }
                                        catch (Exception retryEx)
                                        {
                                            string retryError = string.Format(Constants.ErrorTextFormat, retryEx);
                                            WriteReport(StringTable.aP() + retryError + StringTable.ni(), strReportPath);
                                        }
                                    }
                                }
                                if (createdFolder != null) folderId = createdFolder.Id;
                                else return string.Empty;
                            }
                            catch (Exception createEx)
                            {
                                string createError = string.Format(StringTable.nM(), createEx);
                                WriteReport(StringTable.aP() + createError + StringTable.nT(), strReportPath);

                                if (createError.Contains(StringTable.nn()))
                                {
                                    try { folderId = GetFolderID(folderName, folderId, strReportPath, id); } catch { }
                                }
                            }
                            CacheFolderId(cacheScope, folderPath, folderId);
                            // The last segment is done, whether it was created, found or left at a
                            // fallback id.
                            break;
                        }
                        else
                        {
                            folderName = remainingPath;
                            folderPath = JoinPath(folderPath, folderName);
                            string cachedId = GetCachedFolderId(cacheScope, folderPath);
                            if (cachedId.Length > 0)
                            {
                                folderId = cachedId;
                                break;
                            }
                            MailFolder newFolder = new MailFolder
                            {
                                DisplayName = folderName,
                                IsHidden = false
                            };
                            try
                            {
                                MailFolder createdFolder = null;
                                try
                                {
                                    if (AdminModeCheckBox.Checked)
                                        createdFolder = Constants.graphClientTarget.Users[id].MailFolders[folderId]
                                            .ChildFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                    else
                                        createdFolder = Constants.graphClientTarget.Me.MailFolders[folderId]
                                            .ChildFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                }
                                catch (Exception ex)
                                {
                                    string error = string.Format(Constants.ErrorTextFormat, ex);
                                    WriteReport(StringTable.aP() + error + StringTable.nE(), strReportPath);

                                    if (error.IndexOf(StringTable.nn()) != -1)
                                    {
                                        MailFolder existingFolder = FindFolderOut(folderName, folderId, strReportPath, id, strUserEmailAdd);
                                        if (existingFolder != null) createdFolder = existingFolder;
                                    }
                                    else if (error.IndexOf(StringTable.ne(), 0) != -1 || error.IndexOf(StringTable.nF(), 0) != -1 || error.IndexOf(StringTable.nf(), 0) != -1 || error.IndexOf(StringTable.nG(), 0) != -1 || error.IndexOf(StringTable.ng(), 0) != -1 || error.IndexOf(StringTable.nH(), 0) != -1 || error.IndexOf(StringTable.nh(), 0) != -1)
                                    {
                                        bool refreshed = AdminModeCheckBox.Checked ? RefreshAdminTargetTok() : RefreshOTar(strUserEmailAdd);
                                        if (!refreshed)
                                        {
                                            WriteReport(StringTable.nt(), strReportPath);
                                            break;
                                        }
                                        try
                                        {
                                            if (AdminModeCheckBox.Checked)
                                                createdFolder = Constants.graphClientTarget.Users[id].MailFolders[folderId]
                                                .ChildFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                            else
                                                createdFolder = Constants.graphClientTarget.Me.MailFolders[folderId]
                                                .ChildFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                        }
                                        catch (Exception retryEx)
                                        {
                                            string retryError = string.Format(Constants.ErrorTextFormat, retryEx);
                                            WriteReport(StringTable.aP() + retryError + StringTable.ni(), strReportPath);
                                        }
                                    }
                                }
                                if (createdFolder != null) folderId = createdFolder.Id;
                                else return string.Empty;
                            }
                            catch (Exception createEx)
                            {
                                string createError = string.Format(StringTable.nM(), createEx);
                                WriteReport(StringTable.aP() + createError + StringTable.nU(), strReportPath);

                                if (createError.Contains(StringTable.nn()))
                                {
                                    try { folderId = GetFolderID(folderName, folderId, strReportPath, id); } catch { }
                                }
                            }
                            CacheFolderId(cacheScope, folderPath, folderId);
                            break;
                        }
                    }
                }
            }
            catch (Exception outerEx)
            {
                // Any other failure, including a null dir at IndexOf, abandons the whole path with
                // string.Empty.
                string outerError = string.Format(StringTable.nM(), outerEx);
                WriteReport(StringTable.aP() + outerError + StringTable.nu(), strReportPath);
                return string.Empty;
            }
            // Reached after a cache hit or a create on the last segment, or after a break
            // following a failed token refresh.
            return folderId;
        }
    }
}
