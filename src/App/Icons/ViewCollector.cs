/*
 * Builds the list of views and folders in a Notes database. It selects all view and folder notes
 * through a note collection, then reads each note's title item and keeps the text before the first
 * '|'. Each distinct title, compared case-insensitively, is opened once with GetView. The opened
 * views are returned as an object array. Errors are written to FileLogger rather than thrown, so
 * the caller gets an empty or partial array.
 */
using System;
using System.Collections.Generic;
using Domino;
using App.Strings;

namespace App.Icons
{
    /// <summary>
    /// Helper untuk enumerate view dan folder dari Notes DB.
    ///
    /// Pendekatannya:
    ///   1. Kumpulkan semua note view dan folder di DB via NotesNoteCollection.
    ///   2. Untuk setiap note, baca item judul — itu nama tampilan view.
    /// </summary>
    internal static class ViewCollector
    {
        public static object[] GetViews(NotesDatabase database)
        {
            // Every return path converts this list, so callers get an empty array rather than null
            // on early exits.
            List<object> views = new List<object>();
            if (database == null)
            {
                FileLogger.WriteLine(StringTable.ViewsDatabaseNullMessage());
                return views.ToArray();
            }

            NotesNoteCollection collection = null;
            try
            {
                // The false flag starts the collection with nothing selected, so only the views
                // and folders enabled next are included.
                collection = database.CreateNoteCollection(false);
                collection.SelectViews = true;
                collection.SelectFolders = true;
                collection.BuildCollection();
                FileLogger.WriteLine(StringTable.ViewsCollectionCountPrefix() + collection.Count + StringTable.ViewsCollectionCountSuffix());
            }
            catch (Exception ex)
            {
                FileLogger.WriteLine(StringTable.ViewsCollectionFailedPrefix() + ex.GetType().Name + StringTable.ErrorTypeSeparator() + ex.Message);
                return views.ToArray();
            }

            // Duplicate titles are skipped ignoring case, so "Main" and "main" lead to a single
            // GetView call.
            HashSet<string> seenTitles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            string noteId = null;
            try
            {
                noteId = collection.GetFirstNoteId();
            }
            catch (Exception ex)
            {
                FileLogger.WriteLine(StringTable.ViewsFirstNoteFailedPrefix() + ex.Message);
                return views.ToArray();
            }

            int processed = 0;
            // A null or empty id ends the walk, and the 100000 counter bounds it if ids keep
            // coming back.
            while (!string.IsNullOrEmpty(noteId) && processed < 100000)
            {
                processed++;
                try
                {
                    NotesDocument document = database.GetDocumentByID(noteId);
                    if (document != null)
                    {
                        string title = null;
                        try
                        {
                            // A failed item read is swallowed and leaves title null, so that note
                            // is skipped.
                            NotesItem item = document.GetFirstItem(StringTable.ViewTitleItemName());
                            if (item != null && item.Text != null)
                                title = item.Text.Trim();
                        }
                        catch { /* ignore */ }

                        if (!string.IsNullOrEmpty(title))
                        {
                            // Ambil hanya bagian pertama sebelum '|'.
                            int separatorIndex = title.IndexOf('|');
                            // "Orders|Ord" becomes "Orders", while a title starting with '|'
                            // (index 0) is kept whole.
                            if (separatorIndex > 0)
                                title = title.Substring(0, separatorIndex).Trim();

                            // Add returns false for a title already seen, so a title whose view
                            // was not found is not tried again.
                            if (title.Length > 0 && seenTitles.Add(title))
                            {
                                try
                                {
                                    NotesView view = database.GetView(title);
                                    if (view != null)
                                        views.Add(view);
                                    else
                                        FileLogger.WriteLine(StringTable.ViewNotFoundPrefix() + title);
                                }
                                catch (Exception ex)
                                {
                                    FileLogger.WriteLine(StringTable.ViewOpenFailedPrefix() + title + StringTable.LoadText555() + ex.Message);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one note is logged with its id, and the loop still moves on to
                    // the next note.
                    FileLogger.WriteLine(StringTable.ViewNoteFailedPrefix() + noteId + StringTable.ViewNoteFailedSeparator() + ex.Message);
                }

                try
                {
                    // If advancing fails, the loop stops and the views gathered so far are
                    // returned.
                    noteId = collection.GetNextNoteId(noteId);
                }
                catch
                {
                    break;
                }
            }

            FileLogger.WriteLine(StringTable.ViewsCollectedPrefix() + views.Count);
            return views.ToArray();
        }
    }
}
