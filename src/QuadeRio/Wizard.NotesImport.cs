/*
 * Reads every document of one Lotus Notes view, named by currentFolder in the database opened
 * here, and turns each into a wizard row and usually an export file in a temporary folder that is
 * emptied first. The branch is picked by selectedFolderIndex or by how the folder name ends. Tasks
 * become in-memory MapiTask objects. Calendar entries are saved as ICS, read back and filtered for
 * duplicates. Contacts go through vCard, and mail is rebuilt into a MailMessage from Notes items,
 * MIME parts or a DXL export. All branches share one navigator loop, the SerialNo counter and the
 * folderPaths and folderIds lists, and end with the same progress and task-row calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Domino;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Xml;
using Aspose.Email;
using Aspose.Email.Calendar;
using Aspose.Email.Mapi;
using Aspose.Email.Mime;
using App.Icons;
using App.Strings;

//---------------------------------------------------------------------------------------------
#pragma warning disable CA1416
namespace QuadeRio
{
    public partial class Wizard
    {
		#region --- Functionality ---
		/// <summary>
		/// ProcessNo is only used at the end, where it is compared with progressValue to decide
		/// whether the Notes references are released and the progress display is hidden. Almost
		/// every step sits in its own silent try, so a failing item, document or branch never stops
		/// the method. The outer catch repeats FinishProgress, so progress is finished on both the
		/// normal path and the exception path.
		/// </summary>
		private void ImportNotesDocuments(int ProcessNo)
		{
			try
			{
				// Declared for the whole method but only set in the mail branch, where it turns a
				// null subject into an empty string for the grid row.
				string ShownSubject;
				// SerialNo numbers the rows shown. It starts at 0 and each branch raises it only
				// when a row is actually produced; the calendar branch takes the increment back
				// for duplicates. So rows are numbered 1, 2, 3 without gaps, while export file
				// names are built from the value before the increment.
				int SerialNo;
				// Becomes true after the first row is shown, so SelectPageOnUiThread(0, 0, 0) runs
				// once per import rather than once per document.
				bool FirstTime;
				
				// Frees the tasks held from an earlier run before the list is cleared. Clearing
				// alone would drop the references without calling DisposeQuietly on them.
				for (int m = 0; m < mapiTasks.Count; m++)
					DisposeQuietly(mapiTasks[m]);
				mapiTasks.Clear();
				// These resets keep state from an earlier import out of this one.
				// pendingDuplicates is the list the calendar branch searches, so leftover entries
				// would mark matching appointments of this run as duplicates and hide them.
				isExporting = false;
				pendingDuplicates.Clear();
				iTotalCalendars = 0;

				SerialNo = 0;
				FirstTime = false;

				// Called with null and 0 here; the matching call with null and -1 comes at the
				// end, but only when ProcessNo equals progressValue.
				AddTaskRow(null, 0);
				try
				{
					// FixLotusDir reports success through its bool result; the out message is not
					// read here, and the log only records which outcome occurred.
					String strErrMsg;
                    if (MailboxValidator.FixLotusDir(out strErrMsg))
					{
						FileLogger.WriteLine(StringTable.acv());
						// A new NotesSession is created on every call. It is stored in
						// notesSession only after GetDatabase returns a database, and the mail
						// branch later relies on that field for ConvertMime, CreateStream and
						// CreateDXLExporter.
						NotesSession session = new NotesSession();
						session.Initialize(StringTable.Eb());
						// GetDatabase is called with defaultFolder as the path and false as the
						// last argument. A null result leaves dbLOTUS and notesSession as they
						// were; if dbLOTUS is null, the GetView call in the chosen branch throws
						// into that branch's silent catch and nothing is imported.
						NotesDatabase database = session.GetDatabase(StringTable.Eb(), defaultFolder, false);
						if (database != null)
						{
							try
							{
								// Open is tried only when the database reports it is not open. A
								// failure here is ignored and the database is still stored, so a
								// failed open shows up later as a failing GetView rather than
								// here.
								if (database.IsOpen == false)
									database.Open();
							}
							catch
                            {
                            }
							notesSession = session;
							dbLOTUS = database;
							FileLogger.WriteLine(StringTable.acW());
						}
						else
							FileLogger.WriteLine(StringTable.acw());
					}
					else
						FileLogger.WriteLine(StringTable.acX());
				}
				catch (Exception ex)
				{
					// Setup failures are logged with exception type and message but do not stop
					// the method; the branches below still run against whatever dbLOTUS holds.
					FileLogger.WriteLine(StringTable.acx() + ex.GetType().Name + StringTable.Ce() + ex.Message);
				}

				// The branches are checked in this order: index 18, then the calendar test, then
				// the contacts test, then mail for everything else. The name tests lower-case
				// currentFolder first, so a folder whose name ends like a calendar goes to the
				// calendar branch even if the index points elsewhere, while index 18 takes
				// precedence over every name test.
				if (selectedFolderIndex == 18)
				{
					#region -- Tasks --
					try
					{
						string TmpDir = tempFolder;
						// The export folder is rebuilt empty on every run: an existing one is
						// deleted with all contents and recreated. Errors, for example a file
						// still held open inside, are swallowed, so later writes may land in a
						// folder that still holds earlier files.
						string PATH_CALENDAR = TmpDir + StringTable.od();
						try
						{
							if (!Directory.Exists(PATH_CALENDAR))
								Directory.CreateDirectory(PATH_CALENDAR);
							else
							{
								Directory.Delete(PATH_CALENDAR, true);
								Directory.CreateDirectory(PATH_CALENDAR);
							}
						}
						catch
						{
						}

						// A subfolder below the export folder is reset the same way, deleted
						// recursively when present and then recreated, with errors ignored.
						string PATH_ICS = PATH_CALENDAR + StringTable.oE();
						try
						{
							if (!Directory.Exists(PATH_ICS))
								Directory.CreateDirectory(PATH_ICS);
							else
							{
								Directory.Delete(PATH_ICS, true);
								Directory.CreateDirectory(PATH_ICS);
							}
						}
						catch
						{
						}

						try
						{
							// The cursor object carries the view and the current entry so the
							// lambdas handed to LogInvocation below can read them; the navigator
							// stays a local variable.
							var calendarCursor = new CalendarViewCursor();
							// currentFolder is trimmed before the lookup. A null view is logged
							// and leaves both the navigator and the first entry null, so the loop
							// below never starts.
							calendarCursor.view = dbLOTUS.GetView(currentFolder.Trim());
							FileLogger.WriteLine(StringTable.acY() + currentFolder.Trim() + StringTable.acy() + (calendarCursor.view == null ? StringTable.acz() : StringTable.acZ()));
							// CreateViewNav(0) gives the navigator walked with GetFirstDocument
							// and GetNextDocument, so documents are visited in the view's order.
							var calendarNav = calendarCursor.view == null ? null : calendarCursor.view.CreateViewNav(0);
							calendarCursor.entry = calendarNav == null ? null : calendarNav.GetFirstDocument();
							// MakeLotusTask receives the folder name and the view, even when the
							// view is null, before any document is read.
							MakeLotusTask(currentFolder, calendarCursor.view);
							// The entry count is taken through a lambda passed to LogInvocation
							// rather than computed here; with a null view only a fixed message is
							// logged.
							if (calendarCursor.view == null)
								FileLogger.WriteLine(StringTable.aDA());
							else
								FileLogger.LogInvocation(StringTable.aDa(), () => calendarCursor.GetEntryCount());
							// Logs whether the navigator and the first entry exist, choosing one
							// of two fixed strings for each.
							FileLogger.WriteLine(StringTable.aDB() + (calendarNav == null ? StringTable.oa() : StringTable.acZ()) + StringTable.aDb() + (calendarCursor.entry == null ? StringTable.oa() : StringTable.acZ()));
							FileLogger.LogInvocation(StringTable.aDC(), () => calendarCursor.GetCurrentEntryState());
							// The loop starts only if the first entry has a document with non-zero
							// Size. An empty first document causes the whole view to be skipped,
							// not only that entry.
							if (calendarCursor.entry != null && calendarCursor.entry.Document != null && calendarCursor.entry.Document.Size != 0)
							{
								while (calendarCursor.entry != null)
								{
									// Progress is reported before the cancel check, so the entry
									// where cancelling stops still advances progress once; rows
									// already shown stay in place.
									Progress();
									if (cancelRequested)
										break;
									
									try
									{
										// ExportTo is built from SerialNo before it is
										// incremented, so the first task gets a name built from 0
										// and appears as serial 1. This branch writes no file to
										// that path; the path is only recorded in folderPaths next
										// to the serial.
										string ExportTo = PATH_CALENDAR + StringTable.ow() + SerialNo.ToString() + StringTable.LoadText526();
										NotesDocument Document = calendarCursor.entry.Document;
										String subject = string.Empty;
										String beginText = string.Empty;
										String endText = string.Empty;
										String body = string.Empty;
										try
										{
											// Each item is read in its own try, so a missing or
											// unreadable item leaves only its string empty.
											// Subject and body are trimmed; the two date texts are
											// kept as read.
											NotesItem NotesItemSubject = Document.GetFirstItem(StringTable.Cg());
											if (NotesItemSubject != null && NotesItemSubject.Text != null)
												subject = NotesItemSubject.Text.ToString().Trim();
										}
										catch
										{
										}
										try
										{
											NotesItem NotesItemBeginDT = Document.GetFirstItem(StringTable.bq());
											if ((NotesItemBeginDT != null) && (NotesItemBeginDT.Text != null))
												beginText = NotesItemBeginDT.Text;
										}
										catch
										{
										}
										try
										{
											NotesItem NotesItemEndDT = Document.GetFirstItem(StringTable.Po());
											if ((NotesItemEndDT != null) && (NotesItemEndDT.Text != null))
												endText = NotesItemEndDT.Text;
										}
										catch
										{
										}
										try
										{
											NotesItem NotesItemContent = Document.GetFirstItem(StringTable.bV());
											if (NotesItemContent != null && NotesItemContent.Text != null)
												body = NotesItemContent.Text.ToString().Trim();
										}
										catch
										{
										}

										// Dates that fail to parse stay DateTime.MinValue instead
										// of dropping the task, so an undated task still gets a
										// row. Convert.ToDateTime parses with the current culture,
										// so the same text can give a different date or fail on
										// another machine.
										DateTime StartAt = DateTime.MinValue;
										DateTime EndAt = DateTime.MinValue;
										try
										{
											StartAt = Convert.ToDateTime(beginText);
										}
										catch
										{
										}
										try
										{
											EndAt = Convert.ToDateTime(endText);
										}
										catch
										{
										}
										// The task is built from subject, body, start and end in
										// that order and kept in mapiTasks; the loop at the top of
										// the method disposes these objects on the next run.
										MapiTask task = new MapiTask(subject, body, StartAt, EndAt);
										try
										{
											mapiTasks.Add(task);
										}
										catch
										{
										}
										try
										{
											// SerialNo is raised inside the try, so if building or
											// showing the row throws after this point, the number
											// is used up and the next task's row skips it.
											SerialNo++;
											// SenderName also receives the task subject. Start and
											// due dates go through FormatDate even when they are
											// still DateTime.MinValue.
											CalendarClass item = new CalendarClass
											{
												SenderName = task.Subject,
												Serial = SerialNo.ToString(),
												Subject = task.Subject,
												StartingDate = FormatDate(task.StartDate),
												EndingDate = FormatDate(task.DueDate)
											};
											// Phase4Timer brackets only the UI update, and
											// PerfTimers.Tick follows every shown row; the same
											// pattern appears in all branches.
											PerfTimers.Phase4Timer.Start();
											ShowCalendarItem(item, SerialNo);
											PerfTimers.Phase4Timer.Stop();
											PerfTimers.Tick();
											// The path and the serial are appended in the same
											// step, so index i in folderPaths and in folderIds
											// refers to the same row.
											folderPaths.Add(ExportTo);
											folderIds.Add(SerialNo);
											if (!FirstTime)
											{
												SelectPageOnUiThread(0, 0, 0);
												FirstTime = true;
											}
										}
										catch
										{
										}
									}
									catch
									{
									}

									try
									{
										// Moving on is kept apart from processing, so a document
										// that failed still leads to the next one. If
										// GetNextDocument itself throws, the entry becomes null
										// and the loop ends.
										calendarCursor.entry = calendarNav.GetNextDocument(calendarCursor.entry);
									}
									catch
									{
										calendarCursor.entry = null;
									}
								}
							}
							// Setting the navigator to null only drops the local reference; the
							// view gets Clear() before its reference is dropped too.
							if (calendarNav != null)
								calendarNav = null;
							if (calendarCursor.view != null)
							{
								calendarCursor.view.Clear();
								calendarCursor.view = null;
							}
						}
						catch
						{
						}
					}
					catch
					{
					}
					#endregion
				}
				else if (currentFolder.ToLower().EndsWith(StringTable.CP()) || selectedFolderIndex == 2)
				{
					#region -- Calendar --
                    // The calendar branch resets the export folder and its subfolder like the task
                    // branch; here each appointment is written as an ICS file directly into the
                    // export folder.
                    try
                    {
                        string TmpDir = tempFolder;
                        string PATH_CALENDAR = TmpDir + StringTable.od();
                        try
                        {
                            if (!Directory.Exists(PATH_CALENDAR))
                                Directory.CreateDirectory(PATH_CALENDAR);
                            else
                            {
                                Directory.Delete(PATH_CALENDAR, true);
                                Directory.CreateDirectory(PATH_CALENDAR);
                            }
                        }
                        catch
                        {
                        }

                        string PATH_ICS = PATH_CALENDAR + StringTable.oE();
                        try
                        {
                            if (!Directory.Exists(PATH_ICS))
                                Directory.CreateDirectory(PATH_ICS);
                            else
                            {
                                Directory.Delete(PATH_ICS, true);
                                Directory.CreateDirectory(PATH_ICS);
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            // Same cursor, navigator, MakeLotusTask and logging steps as the task
                            // branch, applied to the same trimmed folder name.
                            var appointmentCursor = new AppointmentViewCursor();
                            appointmentCursor.view = dbLOTUS.GetView(currentFolder.Trim());
                            FileLogger.WriteLine(StringTable.acY() + currentFolder.Trim() + StringTable.acy() + (appointmentCursor.view == null ? StringTable.acz() : StringTable.acZ()));
                            var appointmentNav = appointmentCursor.view == null ? null : appointmentCursor.view.CreateViewNav(0);
                            appointmentCursor.entry = appointmentNav == null ? null : appointmentNav.GetFirstDocument();
                            MakeLotusTask(currentFolder, appointmentCursor.view);
                            if (appointmentCursor.view == null)
                                FileLogger.WriteLine(StringTable.aDA());
                            else
                                FileLogger.LogInvocation(StringTable.aDa(), () => appointmentCursor.GetEntryCount());
                            FileLogger.WriteLine(StringTable.aDB() + (appointmentNav == null ? StringTable.oa() : StringTable.acZ()) + StringTable.aDb() + (appointmentCursor.entry == null ? StringTable.oa() : StringTable.acZ()));
                            FileLogger.LogInvocation(StringTable.aDC(), () => appointmentCursor.GetCurrentEntryState());
                            // As before, an empty or missing first document skips the whole view.
                            if (appointmentCursor.entry != null && appointmentCursor.entry.Document != null && appointmentCursor.entry.Document.Size != 0)
                            {
                                while (appointmentCursor.entry != null)
                                {
                                    Progress();
                                    if (cancelRequested)
                                        break;
										
									try
									{
										// The file name uses SerialNo before the increment and
										// StringTable.bv() as its ending. Because a duplicate
										// takes its increment back, the next document gets the
										// same name and overwrites the duplicate's file.
										string ExportTo = PATH_CALENDAR + StringTable.ow() + SerialNo.ToString() + StringTable.bv();

										NotesDocument Document = appointmentCursor.entry.Document;
										String subject = string.Empty;
										String beginText = string.Empty;
										String endText = string.Empty;
										String body = string.Empty;
										String location = string.Empty;
                                        try
										{
											// Items are read as in the task branch, but start and
											// end come from other item names and a location item
											// is added. Every read failure leaves its string
											// empty.
											NotesItem NotesItemSubject = Document.GetFirstItem(StringTable.Cg());
											if (NotesItemSubject != null && NotesItemSubject.Text != null)
												subject = NotesItemSubject.Text.ToString().Trim();
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemBeginDT = Document.GetFirstItem(StringTable.aDc());
											if ((NotesItemBeginDT != null) && (NotesItemBeginDT.Text != null))
												beginText = NotesItemBeginDT.Text;
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemEndDT = Document.GetFirstItem(StringTable.aDD());
											if ((NotesItemEndDT != null) && (NotesItemEndDT.Text != null))
												endText = NotesItemEndDT.Text;
										}
										catch
										{
										}
										try
										{
											NotesItem NotesItemPlace = Document.GetFirstItem(StringTable.bU());
											if (NotesItemPlace != null && NotesItemPlace.Text != null)
												location = NotesItemPlace.Text.ToString().Trim();
										}
										catch
										{
										}
										try
										{
											NotesItem NotesItemContent = Document.GetFirstItem(StringTable.bV());
											if (NotesItemContent != null && NotesItemContent.Text != null)
												body = NotesItemContent.Text.ToString().Trim();
										}
										catch
										{
										}

										// attendees stays empty; the appointment is created with
										// the location, the parsed times, no organizer (null) and
										// this empty collection.
										MailAddressCollection attendees = new MailAddressCollection();
										int Ind;
										int Ind1;
										string startText = string.Empty;
										string finishText = string.Empty;
										// Both texts are cut at StringTable.LoadText579(), but
										// only when the start text contains it. Example: the
										// separator at index 10 of the start text makes startText
										// its first 10 characters, and the end text is cut at its
										// own first separator. If the end text lacks it,
										// Substring(0, -1) throws and the whole document is
										// skipped by the outer catch.
										Ind = beginText.IndexOf(StringTable.LoadText579(), 0);
										Ind1 = endText.IndexOf(StringTable.LoadText579(), 0);
										if (Ind == -1)
										{
											startText = beginText;
											finishText = endText;
										}
										else
										{
											startText = beginText.Substring(0, Ind);
											beginText = beginText.Remove(0, Ind + 1);
											finishText = endText.Substring(0, Ind1);
											endText = endText.Remove(0, Ind1 + 1);
										}

										// Unlike the task branch, a parse failure here throws to
										// the outer catch, so an entry with empty or unreadable
										// times gets no file and no row.
										var appointment = new Appointment(location, Convert.ToDateTime(startText), Convert.ToDateTime(finishText), (MailAddress)null, attendees);
										try
										{
											appointment.Summary = subject;
										}
										catch
										{ }
										try
										{
											appointment.Description = body;
										}
										catch
										{ }
										try
										{
                                            // The appointment is saved as ICS and then read back
                                            // with Appointment.Load, so the row shows the values
                                            // as they come back from the file, including the
                                            // organizer.
                                            PerfTimers.Phase3Timer.Start();
                                            appointment.Save(ExportTo, AppointmentSaveFormat.Ics);
                                            PerfTimers.Phase3Timer.Stop();
										}
										catch
										{
										}
										// A save that failed and left no file produces no row and
										// no serial.
										if (File.Exists(ExportTo) == true)
										{
											Appointment loaded = Appointment.Load(ExportTo);
											if (loaded != null)
											{
												// SerialNo is raised before the duplicate check and
												// lowered again for a duplicate, keeping serials
												// contiguous. Example: rows 1 and 2 are shown; a
												// third entry matching row 2 moves SerialNo to 3 and
												// back to 2, and the next distinct entry becomes row
												// 3.
												SerialNo++;
												CalendarClass item = new CalendarClass
												{
													SenderName = FormatAddress(loaded.Organizer),
													Serial = SerialNo.ToString(),
													Subject = loaded.Summary,
													StartingDate = FormatDate(loaded.StartDate),
													EndingDate = FormatDate(loaded.EndDate)
												};

												// An entry counts as a duplicate when an earlier
												// entry of this run has exactly the same Summary,
												// StartDate and EndDate. The scan runs through the
												// whole list even after a match, and a failure
												// during the scan leaves CalIsDupl as found so far.
												bool CalIsDupl = false;
												try
												{
													foreach (CheckCalendarDuplicate aDupl in pendingDuplicates)
														if (aDupl.strSubject == loaded.Summary && aDupl.dtStartDate == loaded.StartDate && aDupl.dtEndDate == loaded.EndDate)
															CalIsDupl = true;
                                                }
                                                catch
                                                { }
                                                if (CalIsDupl == false)
                                                {
                                                    // Only distinct entries are recorded, and the list
                                                    // is cleared at the start of the method, so
                                                    // duplicates are found within one import only.
                                                    CheckCalendarDuplicate oCal = new CheckCalendarDuplicate();
                                                    oCal.strSubject = loaded.Summary;
                                                    oCal.dtStartDate = loaded.StartDate;
                                                    oCal.dtEndDate = loaded.EndDate;
                                                    pendingDuplicates.AddLast(oCal);
                                                    PerfTimers.Phase4Timer.Start();
                                                    ShowCalendarItem(item, SerialNo);
                                                    PerfTimers.Phase4Timer.Stop();
                                                    PerfTimers.Tick();
                                                    folderPaths.Add(ExportTo);
                                                    folderIds.Add(SerialNo);
                                                    if (!FirstTime) { SelectPageOnUiThread(0, 0, 0); FirstTime = true; }
                                                }
                                                else
                                                    SerialNo--;
                                            }
										}
									}
									catch
									{
									}

									try
									{
										// Advancing follows the same rule as in the task branch: a
										// throwing GetNextDocument ends the loop.
										appointmentCursor.entry = appointmentNav.GetNextDocument(appointmentCursor.entry);
									}
									catch
									{
										appointmentCursor.entry = null;
									}
								}
							}
							if (appointmentNav != null)
								appointmentNav = null;
							// The view is cleared and released as in the task branch.
							if (appointmentCursor.view != null)
							{
								appointmentCursor.view.Clear();
								appointmentCursor.view = null;
							}
                        }
                        catch
                        {
                        }
                    }
                    catch
                    {
                    }
                    #endregion
                }
				else if (currentFolder.ToLower().EndsWith(StringTable.CachedString928()) || currentFolder.ToLower().EndsWith(StringTable.oi()) || currentFolder.ToLower().EndsWith(StringTable.oI()) || selectedFolderIndex == 3)
				{
					#region -- Contacts --
					// The contacts branch resets the export folder and its subfolder the same way;
					// each contact is written as a vCard directly into the export folder.
					try
					{
						string TmpDir = tempFolder;
						string PATH_CONTACT = TmpDir + StringTable.od();
						try
						{
							if (!Directory.Exists(PATH_CONTACT))
								Directory.CreateDirectory(PATH_CONTACT);
							else
							{
								Directory.Delete(PATH_CONTACT, true);
								Directory.CreateDirectory(PATH_CONTACT);
							}
						}
						catch
						{
						}

						string PATH_VCF = PATH_CONTACT + StringTable.oE();

						try
						{
							if (!Directory.Exists(PATH_VCF))
								Directory.CreateDirectory(PATH_VCF);
							else
							{
								Directory.Delete(PATH_VCF, true);
								Directory.CreateDirectory(PATH_VCF);
							}
						}
						catch
						{
						}

						try
						{
							// Same cursor, navigator, MakeLotusTask and logging steps as the other
							// branches.
							var contactCursor = new ContactViewCursor();
							contactCursor.view = dbLOTUS.GetView(currentFolder.Trim());
							FileLogger.WriteLine(StringTable.acY() + currentFolder.Trim() + StringTable.acy() + (contactCursor.view == null ? StringTable.acz() : StringTable.acZ()));
							var contactNav = contactCursor.view == null ? null : contactCursor.view.CreateViewNav(0);
							contactCursor.entry = contactNav == null ? null : contactNav.GetFirstDocument();
							MakeLotusTask(currentFolder, contactCursor.view);
							if (contactCursor.view == null)
								FileLogger.WriteLine(StringTable.aDA());
							else
								FileLogger.LogInvocation(StringTable.aDa(), () => contactCursor.GetEntryCount());
							FileLogger.WriteLine(StringTable.aDB() + (contactNav == null ? StringTable.oa() : StringTable.acZ()) + StringTable.aDb() + (contactCursor.entry == null ? StringTable.oa() : StringTable.acZ()));
							FileLogger.LogInvocation(StringTable.aDC(), () => contactCursor.GetCurrentEntryState());
							if (contactCursor.entry != null && contactCursor.entry.Document != null && contactCursor.entry.Document.Size != 0)
							{
								while (contactCursor.entry != null)
								{
									Progress();
									if (cancelRequested)
										break;
									
									try
									{
										// The file name is built from the export folder,
										// StringTable.ow(), SerialNo before the increment and
										// StringTable.Cb().
										string ExportTo = PATH_CONTACT + StringTable.ow() + SerialNo.ToString() + StringTable.Cb();
										NotesDocument Document = contactCursor.entry.Document;
										// A fresh MapiContact is filled one field at a time, each
										// field in its own try, so one failing item does not stop
										// the others.
										MapiContact con = new MapiContact();
										try
										{
                                            // Given name and surname are read first because the
                                            // display-name fallback just below depends on them.
                                            NotesItem NotesItemGName1 = Document.GetFirstItem(StringTable.bW());
											if ((NotesItemGName1 != null) && (NotesItemGName1.Text != null))
												con.NameInfo.GivenName = NotesItemGName1.Text;
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemSName = Document.GetFirstItem(StringTable.bw());
											if ((NotesItemSName != null) && (NotesItemSName.Text != null))
												con.NameInfo.Surname = NotesItemSName.Text;
										}
										catch
										{
										}
										try
										{
											// When the display-name item exists it is used as is.
											// Otherwise the name is built from given name and
											// surname joined by StringTable.aP(): given "Ann" and
											// surname "Lee" give "Ann" + aP() + "Lee", only "Lee"
											// gives "Lee", and neither gives an empty display
											// name.
											NotesItem NotesItemDName = Document.GetFirstItem(StringTable.oX());
											if ((NotesItemDName != null) && (NotesItemDName.Text != null))
												con.NameInfo.DisplayName = NotesItemDName.Text;
											else
											{
												string FirstOrGivenName = con.NameInfo.GivenName;
												string LastOrSurname = con.NameInfo.Surname;
												string DisplayName = string.Empty;
												if (!string.IsNullOrEmpty(FirstOrGivenName))
													DisplayName = FirstOrGivenName;
												if (!string.IsNullOrEmpty(LastOrSurname))
												{
													if (DisplayName.Length > 0)
														DisplayName += StringTable.aP();
													DisplayName += LastOrSurname;
												}
												con.NameInfo.DisplayName = DisplayName;
											}
										}
										catch
										{
										}
										try
										{
                                            // Mobile phone, email and city are copied untrimmed;
                                            // most later items are trimmed before assignment.
                                            NotesItem NotesItemMCell = Document.GetFirstItem(StringTable.CA());
											if ((NotesItemMCell != null) && (NotesItemMCell.Text != null))
												con.Telephones.MobileTelephoneNumber = NotesItemMCell.Text;
										}
										catch
										{
										}
										try
										{
											// This city, and the country, postal code, state,
											// street and address read further down, all fill the
											// contact's WorkAddress.
											NotesItem NotesItemHCity = Document.GetFirstItem(StringTable.ox());
											if ((NotesItemHCity != null) && (NotesItemHCity.Text != null))
												con.PhysicalAddresses.WorkAddress.City = NotesItemHCity.Text;
										}
										catch
										{
										}
										try
										{
											NotesItem NotesItemInternetAddress = Document.GetFirstItem(StringTable.bX());
											if ((NotesItemInternetAddress != null) && (NotesItemInternetAddress.Text != null))
												con.ElectronicAddresses.Email1 = NotesItemInternetAddress.Text;
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemBJb = Document.GetFirstItem(StringTable.CB());
											if ((NotesItemBJb != null) && (NotesItemBJb.Text != null))
												con.ProfessionalInfo.Title = NotesItemBJb.Text;
										}
										catch
										{
										}
										try
										{
											// Two items feed ProfessionalInfo.Title; when both
											// exist, this later one's value is the one kept.
											NotesItem NotesItemPJJ = Document.GetFirstItem(StringTable.oY());
											if ((NotesItemPJJ != null) && (NotesItemPJJ.Text != null))
												con.ProfessionalInfo.Title = NotesItemPJJ.Text;
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemBCP = Document.GetFirstItem(StringTable.Ca());
											if ((NotesItemBCP != null) && (NotesItemBCP.Text != null))
												con.ProfessionalInfo.CompanyName = NotesItemBCP.Text;
										}
										catch
										{
										}
										try
										{
											NotesItem NotesItemHome_country = Document.GetFirstItem(StringTable.oy());
											if ((NotesItemHome_country != null) && (NotesItemHome_country.Text != null))
												con.PhysicalAddresses.WorkAddress.Country = NotesItemHome_country.Text;
										}
										catch
										{
										}
										try
										{
											NotesItem NotesItemHZIP = Document.GetFirstItem(StringTable.oZ());
                                            if ((NotesItemHZIP != null) && (NotesItemHZIP.Text != null))
												con.PhysicalAddresses.WorkAddress.PostalCode = NotesItemHZIP.Text.Trim();
										}
										catch
										{
										}
										try
										{
											NotesItem NotesItemHState = Document.GetFirstItem(StringTable.oz());
											if ((NotesItemHState != null) && (NotesItemHState.Text != null))
												con.PhysicalAddresses.WorkAddress.StateOrProvince = NotesItemHState.Text.Trim();
										}
										catch
										{
										}
										try
										{
											NotesItem NotesItemOfficeStreetAddresss = Document.GetFirstItem(StringTable.PA());
											if ((NotesItemOfficeStreetAddresss != null) && (NotesItemOfficeStreetAddresss.Text != null))
												con.PhysicalAddresses.WorkAddress.Street = NotesItemOfficeStreetAddresss.Text.Trim();
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemHStreet = Document.GetFirstItem(StringTable.Pa());
											if ((NotesItemHStreet != null) && (NotesItemHStreet.Text != null))
												con.PhysicalAddresses.WorkAddress.Address = NotesItemHStreet.Text.Trim();
										}
										catch
										{
										}
										try
										{
											NotesItem NotesItemBFaxP = Document.GetFirstItem(StringTable.PB());
											if ((NotesItemBFaxP != null) && (NotesItemBFaxP.Text != null))
												con.ElectronicAddresses.BusinessFax.FaxNumber = NotesItemBFaxP.Text.Trim();
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemBPohne = Document.GetFirstItem(StringTable.bZ());
											if ((NotesItemBPohne != null) && (NotesItemBPohne.Text != null))
												con.Telephones.BusinessTelephoneNumber = NotesItemBPohne.Text.Trim();
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemDDVD = Document.GetFirstItem(StringTable.Pb());
											if ((NotesItemDDVD != null) && (NotesItemDDVD.Text != null))
												con.ProfessionalInfo.DepartmentName = NotesItemDDVD.Text.Trim();
										}
										catch
										{
										}
										try
										{
                                            // The items from here fill HomeAddress (city, country,
                                            // postal code, state, street), the home fax, the home
                                            // phone and the personal home page, all trimmed.
                                            NotesItem NotesItemHCity1 = Document.GetFirstItem(StringTable.PC());
											if ((NotesItemHCity1 != null) && (NotesItemHCity1.Text != null))
												con.PhysicalAddresses.HomeAddress.City = NotesItemHCity1.Text.Trim();
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemHcountry = Document.GetFirstItem(StringTable.Pc());
											if ((NotesItemHcountry != null) && (NotesItemHcountry.Text != null))
												con.PhysicalAddresses.HomeAddress.Country = NotesItemHcountry.Text.Trim();
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemHPLZ = Document.GetFirstItem(StringTable.PD());
											if ((NotesItemHPLZ != null) && (NotesItemHPLZ.Text != null))
												con.PhysicalAddresses.HomeAddress.PostalCode = NotesItemHPLZ.Text.Trim();
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemHState1 = Document.GetFirstItem(StringTable.Pd());
											if ((NotesItemHState1 != null) && (NotesItemHState1.Text != null))
												con.PhysicalAddresses.HomeAddress.StateOrProvince = NotesItemHState1.Text.Trim();
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemHStrasse = Document.GetFirstItem(StringTable.PE());
											if ((NotesItemHStrasse != null) && (NotesItemHStrasse.Text != null))
												con.PhysicalAddresses.HomeAddress.Street = NotesItemHStrasse.Text.Trim();
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemHFaxP = Document.GetFirstItem(StringTable.Pe());
											if ((NotesItemHFaxP != null) && (NotesItemHFaxP.Text != null))
												con.ElectronicAddresses.HomeFax.FaxNumber = NotesItemHFaxP.Text.Trim();
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemHPohne = Document.GetFirstItem(StringTable.bz());
											if ((NotesItemHPohne != null) && (NotesItemHPohne.Text != null))
												con.Telephones.HomeTelephoneNumber = NotesItemHPohne.Text.Trim();
										}
										catch
										{
										}
										try
										{
                                            NotesItem NotesItemPName = Document.GetFirstItem(StringTable.PF());
											if ((NotesItemPName != null) && (NotesItemPName.Text != null))
												con.PersonalInfo.PersonalHomePage = NotesItemPName.Text.Trim();
										}
										catch
										{
										}

										try
										{
											// The contact is saved as a vCard and read back with
											// MapiContact.FromVCard in UTF-8, so the row reflects
											// what the file holds rather than the object built
											// above. A failed save normally leaves no file, so no
											// row follows.
											PerfTimers.Phase3Timer.Start();
											con.Save(ExportTo, ContactSaveFormat.VCard);
											PerfTimers.Phase3Timer.Stop();
										}
										catch
										{
										}
										if (File.Exists(ExportTo) == true)
										{
											ContactsClass item = new ContactsClass();
											// SerialNo is raised before the read-back, so if
											// FromVCard or a later step throws, the number is used
											// up and the next contact's row skips it.
											SerialNo++;
											PerfTimers.Phase5Timer.Start();
											MapiContact loaded = MapiContact.FromVCard(ExportTo, Encoding.UTF8);
											PerfTimers.Phase5Timer.Stop();
											// The null-conditional reads give null when NameInfo
											// or ProfessionalInfo is missing; such nulls are
											// replaced by the placeholder further down.
											string fullName = loaded.NameInfo?.DisplayName;
											string StrCompany = loaded.ProfessionalInfo?.CompanyName;
											string StrEmail = string.Empty;
											string Email1 = string.Empty;
											string Email2 = string.Empty;
											string Email3 = string.Empty;

											// Each of the three addresses is fetched in its own
											// try; a throw or a null result counts as empty in the
											// combination below.
											try
											{
												Email1 = GetEmailAddress(loaded, 1);
											}
											catch
											{
											}

											try
											{
												Email2 = GetEmailAddress(loaded, 2);
											}
											catch
											{
											}

											try
											{
												Email3 = GetEmailAddress(loaded, 3);
											}
											catch
											{
											}

											if (Email1 == null)
												Email1 = string.Empty;
											if (Email2 == null)
												Email2 = string.Empty;
											if (Email3 == null)
												Email3 = string.Empty;

											// The present addresses are joined in slot order.
											// StringTable.aDd() goes between the first two present
											// ones, and when all three exist StringTable.aDE()
											// goes before the third. Example: only slots 1 and 3
											// present gives address 1 + aDd() + address 3. The
											// addresses are fetched from the contact again for the
											// join.
											if ((Email1 != string.Empty) && (Email2 != string.Empty) && (Email3 != string.Empty))
												StrEmail = GetEmailAddress(loaded, 1) + StringTable.aDd() + GetEmailAddress(loaded, 2) + StringTable.aDE() + GetEmailAddress(loaded, 3);
											else if ((Email1 != string.Empty) && (Email2 != string.Empty) && (Email3 == string.Empty))
												StrEmail = GetEmailAddress(loaded, 1) + StringTable.aDd() + GetEmailAddress(loaded, 2);
											else if ((Email1 != string.Empty) && (Email2 == string.Empty) && (Email3 != string.Empty))
												StrEmail = GetEmailAddress(loaded, 1) + StringTable.aDd() + GetEmailAddress(loaded, 3);
											else if ((Email1 == string.Empty) && (Email2 != string.Empty) && (Email3 != string.Empty))
												StrEmail = GetEmailAddress(loaded, 2) + StringTable.aDd() + GetEmailAddress(loaded, 3);
											else if ((Email1 != string.Empty) && (Email2 == string.Empty) && (Email3 == string.Empty))
												StrEmail = GetEmailAddress(loaded, 1);
											else if ((Email1 == string.Empty) && (Email2 != string.Empty) && (Email3 == string.Empty))
												StrEmail = GetEmailAddress(loaded, 2);
											else if ((Email1 == string.Empty) && (Email2 == string.Empty) && (Email3 != string.Empty))
												StrEmail = GetEmailAddress(loaded, 3);
											else if ((Email1 == string.Empty) && (Email2 == string.Empty) && (Email3 == string.Empty))
												StrEmail = string.Empty;

											// Content receives GetHomePage's result and later
											// fills WebPageAddress, while WebPage receives
											// GetPhysicalAddress(loaded, false) and later fills
											// BusinessAddress.
											string JobTitle = string.Empty;
											string Content = string.Empty;
											string WebPage = string.Empty;
											string Home1 = string.Empty;
											string Home2 = string.Empty;

											try
											{
												JobTitle = GetJobTitle(loaded);
											}
											catch
											{
											}

											try
											{
												Content = GetHomePage(loaded);
											}
											catch
											{
											}

											try
											{
												WebPage = GetPhysicalAddress(loaded, false);
											}
											catch
											{
											}

											try
											{
												// Phones 1 and 2 form PhNo, which becomes the row's
												// business phone; when both exist they are joined
												// with StringTable.aDe(). Nulls are turned into
												// empty strings just below so the comparisons work.
												Home1 = Convert.ToString(GetPhoneNumber(loaded, 1));
											}
											catch
											{
											}

											try
											{
												Home2 = Convert.ToString(GetPhoneNumber(loaded, 2));
											}
											catch
											{
											}

											string PhNo = string.Empty;

											if (Home1 == null)
												Home1 = string.Empty;
											if (Home2 == null)
												Home2 = string.Empty;

											if ((Home1 != string.Empty) && (Home2 != string.Empty))
												PhNo = Convert.ToString(GetPhoneNumber(loaded, 1)) + StringTable.aDe() + GetPhoneNumber(loaded, 2);
											else if ((Home1 != string.Empty) && (Home2 == string.Empty))
												PhNo = Convert.ToString(GetPhoneNumber(loaded, 1));
											else if ((Home1 == string.Empty) && (Home2 != string.Empty))
												PhNo = Convert.ToString(GetPhoneNumber(loaded, 2));

											// Phones 3 and 4 are combined the same way into
											// homePhone. Phone 5 is the mobile number, the fax
											// comes from GetFaxNumber and the home address from
											// GetPhysicalAddress(loaded, true).
											string Phone1 = string.Empty;
											string Phone2 = string.Empty;

											try
											{
												Phone1 = GetPhoneNumber(loaded, 3);
											}
											catch
											{
											}

											try
											{
												Phone2 = GetPhoneNumber(loaded, 4);
											}
											catch
											{
											}

											if (Phone1 == null)
												Phone1 = string.Empty;
											if (Phone2 == null)
												Phone2 = string.Empty;

											string homePhone = string.Empty;

											if ((Phone1 != string.Empty) && (Phone2 != string.Empty))
												homePhone = Convert.ToString(GetPhoneNumber(loaded, 3)) + StringTable.aDe() + Convert.ToString(GetPhoneNumber(loaded, 4));
											else if ((Phone1 != string.Empty) && (Phone2 == string.Empty))
												homePhone = Convert.ToString(GetPhoneNumber(loaded, 3));
											else if ((Phone1 == string.Empty) && (Phone2 != string.Empty))
												homePhone = Convert.ToString(GetPhoneNumber(loaded, 4));

											string businessFax = string.Empty;
											string mobilePhone = string.Empty;
											string homeAddress = string.Empty;

											try
											{
												businessFax = GetFaxNumber(loaded);
											}
											catch
											{

											}
											try
											{
												mobilePhone = GetPhoneNumber(loaded, 5);
											}
											catch
											{
											}
											try
											{
												homeAddress = GetPhysicalAddress(loaded, true);
											}
											catch
											{

											}

											// Every null or blank display value is replaced by
											// StringTable.Eb(), so the row never receives null and
											// fullName and StrCompany can be trimmed below without
											// a null check.
											if (fullName == null || fullName.Trim() == string.Empty)
												fullName = StringTable.Eb();
											if (StrCompany == null || StrCompany.Trim() == string.Empty)
												StrCompany = StringTable.Eb();
											if (StrEmail == null || StrEmail.Trim() == string.Empty)
												StrEmail = StringTable.Eb();
											if (JobTitle == null || JobTitle.Trim() == string.Empty)
												JobTitle = StringTable.Eb();
											if (StrEmail == null || StrEmail.Trim() == string.Empty)
												StrEmail = StringTable.Eb();
												
											if (WebPage == null || WebPage.Trim() == string.Empty)
												WebPage = StringTable.Eb();
											if (Content == null || Content.Trim() == string.Empty)
												Content = StringTable.Eb();
											if (PhNo == null || PhNo.Trim() == string.Empty)
												PhNo = StringTable.Eb();
											if (homePhone == null || homePhone.Trim() == string.Empty)
												homePhone = StringTable.Eb();
											if (businessFax == null || businessFax.Trim() == string.Empty)
												businessFax = StringTable.Eb();
											if (mobilePhone == null || mobilePhone.Trim() == string.Empty)
												mobilePhone = StringTable.Eb();
											if (homeAddress == null || homeAddress.Trim() == string.Empty)
												homeAddress = StringTable.Eb();

											// SNo is the incremented serial, so a row's number is
											// one more than the number in its vCard file name: row
											// 1 reads the file built from 0.
											item.SNo = SerialNo.ToString();
											item.FullName = fullName.Trim();
											item.Company = StrCompany.Trim();
											item.Email = StrEmail;
											item.JobTitle = JobTitle;
											item.WebPageAddress = Content;
											item.BusinessAddress = WebPage;
											item.BusinessPhoneNo = PhNo;
											item.HomePhoneNo = homePhone;
											item.BusinessFaxNo = businessFax;
											item.BusinessFaxNo = businessFax;
											item.MobilePhoneNo = mobilePhone;
											item.HomeAddress = homeAddress;
											PerfTimers.Phase4Timer.Start();
											ShowContactItem(item, SerialNo);
											PerfTimers.Phase4Timer.Stop();
											PerfTimers.Tick();
											// As in the other branches, the path and the serial
											// are appended together, so folderPaths[i] and
											// folderIds[i] describe the same row.
											folderPaths.Add(ExportTo);
											folderIds.Add(SerialNo);
											if (!FirstTime) { SelectPageOnUiThread(0, 0, 0); FirstTime = true; }
										}
									}
									catch
									{
									}

									try
									{
										contactCursor.entry = contactNav.GetNextDocument(contactCursor.entry);
									}
									catch
									{
										contactCursor.entry = null;
									}
								}
							}
							if (contactNav != null)
								contactNav = null;
							if (contactCursor.view != null)
							{
								contactCursor.view.Clear();
								contactCursor.view = null;
							}
						}
						catch
						{
						}
					}
					catch
					{
					}
					#endregion
				}
				else
				{
					#region -- Mail --
					// The mail branch resets the export folder and an attachment subfolder below
					// it; attachment files are written into that subfolder before being added to
					// the message.
					try
					{
						string TmpDir = tempFolder;
						string PATH_EMAIL = TmpDir + StringTable.od();
						try
						{
							if (!Directory.Exists(PATH_EMAIL))
								Directory.CreateDirectory(PATH_EMAIL);
							else
							{
								Directory.Delete(PATH_EMAIL, true);
								Directory.CreateDirectory(PATH_EMAIL);
							}
						}
						catch
						{
						}

						string PATH_EMAIL_ATT = PATH_EMAIL + StringTable.oE();

						try
						{
							if (!Directory.Exists(PATH_EMAIL_ATT))
								Directory.CreateDirectory(PATH_EMAIL_ATT);
							else
							{
								Directory.Delete(PATH_EMAIL_ATT, true);
								Directory.CreateDirectory(PATH_EMAIL_ATT);
							}
						}
						catch
						{
						}

						try
						{
							// Same cursor, navigator, MakeLotusTask and logging steps as the other
							// branches.
							var mailCursor = new MailViewCursor();
							mailCursor.view = dbLOTUS.GetView(currentFolder.Trim());
							FileLogger.WriteLine(StringTable.acY() + currentFolder.Trim() + StringTable.acy() + (mailCursor.view == null ? StringTable.acz() : StringTable.acZ()));
							var mailNav = mailCursor.view == null ? null : mailCursor.view.CreateViewNav(0);
							mailCursor.entry = mailNav == null ? null : mailNav.GetFirstDocument();
							MakeLotusTask(currentFolder, mailCursor.view);
							if (mailCursor.view == null)
								FileLogger.WriteLine(StringTable.aDA());
							else
								FileLogger.LogInvocation(StringTable.aDa(), () => mailCursor.GetEntryCount());
							FileLogger.WriteLine(StringTable.aDB() + (mailNav == null ? StringTable.oa() : StringTable.acZ()) + StringTable.aDb() + (mailCursor.entry == null ? StringTable.oa() : StringTable.acZ()));
							FileLogger.LogInvocation(StringTable.aDC(), () => mailCursor.GetCurrentEntryState());
							// iErrCounter counts every entry visited, since it is raised at the
							// top of each pass whatever happens. It limits save logging to the
							// first five entries and is logged at the end next to the serial
							// count.
							int iErrCounter = 0;
							if (mailCursor.entry != null && mailCursor.entry.Document != null && mailCursor.entry.Document.Size != 0)
							{
								while (mailCursor.entry != null)
								{
									iErrCounter++;

									Progress();
									if (cancelRequested)
										break;

                                    // Declared outside the try so both the normal path and the
                                    // catch can dispose the message.
                                    MailMessage TempMailMessage = null;
                                    try
                                    {
                                        // The file name uses SerialNo before the increment and
                                        // StringTable.Ci() as its ending. SerialNo rises only
                                        // after a successful save, so an entry that fails leaves
                                        // its file name to the next entry.
                                        string ExportTo = PATH_EMAIL + StringTable.ow() + SerialNo.ToString() + StringTable.Ci();
                                        NotesDocument Document = mailCursor.entry.Document;
                                        String subject = string.Empty;
                                        String sendTo = string.Empty;
                                        String from = string.Empty;
                                        String copyTo = string.Empty;
                                        String blindCopyTo = string.Empty;
                                        String onBehalfOf = string.Empty;
                                        String plainBody = string.Empty;
                                        String postedDate = string.Empty;
                                        String htmlBody = string.Empty;
                                        bool isMime = false;
                                        try
                                        {
                                            // CheckDocumentFlags decides whether the body is read
                                            // as MIME below. If it throws, isMime stays false and
                                            // the body is built by the DXL path instead.
                                            isMime = CheckDocumentFlags(Document);
                                        }
                                        catch
                                        { }
                                        TempMailMessage = new MailMessage();
                                        // contentTexts, boundaries and mimeHeaders are fields
                                        // shared with GetMultipartMime. They are cleared for every
                                        // entry so inline parts of an earlier message are not
                                        // attached to this one.
                                        contentTexts.Clear();
                                        boundaries.Clear();
                                        mimeHeaders.Clear();
                                        List<string> attachmentNames;
                                        try
                                        {
                                            NotesItem NotesItemSubject = Document.GetFirstItem(StringTable.Cg());
                                            if (NotesItemSubject != null && NotesItemSubject.Text != null)
                                                subject = NotesItemSubject.Text.ToString().Trim();
                                        }
                                        catch
                                        { }
                                        try
                                        {
                                            // The To list is resolved in up to three steps. The
                                            // first item's text is used unless it starts with
                                            // StringTable.bp(); then a second item is tried; if
                                            // its text also starts with bp(), a third item is
                                            // looked up and its text is used when that item
                                            // exists.
                                            NotesItem NotesItemSendTo = Document.GetFirstItem(StringTable.pB());
                                            if (NotesItemSendTo != null && NotesItemSendTo.Text != null)
                                                sendTo = NotesItemSendTo.Text.ToString().Trim();
                                            if (sendTo.IndexOf(StringTable.bp(), 0) == 0)
                                            {
                                                try
                                                {
                                                    NotesItemSendTo = Document.GetFirstItem(StringTable.pb());
                                                    if (NotesItemSendTo != null && NotesItemSendTo.Text != null)
                                                        sendTo = NotesItemSendTo.Text.ToString().Trim();
                                                }
                                                catch
                                                { }
                                                if (sendTo.IndexOf(StringTable.bp(), 0) == 0)
                                                {
                                                    try
                                                    {
                                                        NotesItemSendTo = Document.GetFirstItem(StringTable.pC());
                                                        if (NotesItemSendTo == null)
                                                        {
                                                            // Only when the third item is missing is the text
                                                            // rebuilt: PageCache.RewriteSources runs first, then
                                                            // the string is split at each ';'. Example: "a;b;c"
                                                            // is handled as "a", "b" and "c" and joined again
                                                            // with StringTable.LoadText579() between them. A
                                                            // text without ';' passes through once as a single
                                                            // part.
                                                            sendTo = PageCache.RewriteSources(sendTo);
                                                            string part = StringTable.Eb();
                                                            string joined = StringTable.Eb();
                                                            bool done = false;
                                                            do
                                                            {
                                                                int sepIndex = sendTo.IndexOf(';');
                                                                if (sepIndex == -1)
                                                                {
                                                                    part = sendTo;
                                                                    done = true;
                                                                }
                                                                else
                                                                {
                                                                    part = sendTo.Substring(0, sepIndex);
                                                                    sendTo = sendTo.Substring(sepIndex + 1);
                                                                }
                                                                // Each part loses every occurrence of bp(). Parts
                                                                // containing '@' get two further replacements; parts
                                                                // without '@' are cut at their first
                                                                // StringTable.aDf() when it is present.
                                                                part = part.Replace(StringTable.bp(), StringTable.Eb());
                                                                if (part.IndexOf('@') != -1)
                                                                {
                                                                    part = part.Replace(StringTable.aDF(), StringTable.LoadText589());
                                                                    part = part.Replace(StringTable.aBK(), StringTable.Eb());
                                                                }
                                                                else
                                                                {
                                                                    int cutIndex = part.IndexOf(StringTable.aDf());
                                                                    if (cutIndex != -1)
                                                                        part = part.Substring(0, cutIndex);
                                                                }
                                                                // The separator is added only once something has
                                                                // been collected, so the result never starts with
                                                                // one. An empty first part adds nothing, while an
                                                                // empty later part still adds a separator.
                                                                if (joined.Length > 0)
                                                                    joined += StringTable.LoadText579();
                                                                joined += part;
                                                            }
                                                            while (!done);
                                                            sendTo = joined;
                                                        }
                                                        else if (NotesItemSendTo.Text != null)
                                                            sendTo = NotesItemSendTo.Text.ToString().Trim();
                                                    }
                                                    catch
                                                    { }
                                                }
                                            }
                                        }
                                        catch
                                        { }
                                        try
                                        {
                                            // The CC list follows the same three-step lookup and
                                            // split-and-rebuild as the To list, with its own item
                                            // names.
                                            NotesItem NotesItemCopyTo = Document.GetFirstItem(StringTable.pc());
                                            if (NotesItemCopyTo != null && NotesItemCopyTo.Text != null)
                                                copyTo = NotesItemCopyTo.Text.ToString().Trim();
                                            if (copyTo.IndexOf(StringTable.bp(), 0) == 0)
                                            {
                                                try
                                                {
                                                    NotesItemCopyTo = Document.GetFirstItem(StringTable.pD());
                                                    if (NotesItemCopyTo == null)
                                                    {
                                                        copyTo = PageCache.RewriteSources(copyTo);
                                                        string part = StringTable.Eb();
                                                        string joined = StringTable.Eb();
                                                        bool done = false;
                                                        do
                                                        {
                                                            int sepIndex = copyTo.IndexOf(';');
                                                            if (sepIndex == -1)
                                                            {
                                                                part = copyTo;
                                                                done = true;
                                                            }
                                                            else
                                                            {
                                                                part = copyTo.Substring(0, sepIndex);
                                                                copyTo = copyTo.Substring(sepIndex + 1);
                                                            }
                                                            part = part.Replace(StringTable.bp(), StringTable.Eb());
                                                            if (part.IndexOf('@') != -1)
                                                            {
                                                                part = part.Replace(StringTable.aDF(), StringTable.LoadText589());
                                                                part = part.Replace(StringTable.aBK(), StringTable.Eb());
                                                            }
                                                            else
                                                            {
                                                                int cutIndex = part.IndexOf(StringTable.aDf());
                                                                if (cutIndex != -1)
                                                                    part = part.Substring(0, cutIndex);
                                                            }
                                                            if (joined.Length > 0)
                                                                joined += StringTable.LoadText579();
                                                            joined += part;
                                                        }
                                                        while (!done);
                                                        copyTo = joined;
                                                    }
                                                    else if (NotesItemCopyTo.Text != null)
                                                        copyTo = NotesItemCopyTo.Text.ToString().Trim();
                                                }
                                                catch
                                                { }
                                            }
                                        }
                                        catch
                                        { }
                                        try
                                        {
                                            // The BCC list follows the same pattern, but every
                                            // part is cut at StringTable.aDf() whether or not it
                                            // contains '@', and no '@' replacements are made.
                                            NotesItem NotesItemBlindCopyTo = Document.GetFirstItem(StringTable.pd());
                                            if (NotesItemBlindCopyTo != null && NotesItemBlindCopyTo.Text != null)
                                                blindCopyTo = NotesItemBlindCopyTo.Text.ToString().Trim();
                                            if (blindCopyTo.IndexOf(StringTable.bp(), 0) == 0)
                                            {
                                                try
                                                {
                                                    NotesItemBlindCopyTo = Document.GetFirstItem(StringTable.pE());
                                                    if (NotesItemBlindCopyTo == null)
                                                    {
                                                        blindCopyTo = PageCache.RewriteSources(blindCopyTo);
                                                        string part = StringTable.Eb();
                                                        string joined = StringTable.Eb();
                                                        bool done = false;
                                                        do
                                                        {
                                                            int sepIndex = blindCopyTo.IndexOf(';');
                                                            if (sepIndex == -1)
                                                            {
                                                                part = blindCopyTo;
                                                                done = true;
                                                            }
                                                            else
                                                            {
                                                                part = blindCopyTo.Substring(0, sepIndex);
                                                                blindCopyTo = blindCopyTo.Substring(sepIndex + 1);
                                                            }
                                                            part = part.Replace(StringTable.bp(), StringTable.Eb());
                                                            int cutIndex = part.IndexOf(StringTable.aDf());
                                                            if (cutIndex != -1)
                                                                part = part.Substring(0, cutIndex);
                                                            if (joined.Length > 0)
                                                                joined += StringTable.LoadText579();
                                                            joined += part;
                                                        }
                                                        while (!done);
                                                        blindCopyTo = joined;
                                                    }
                                                    else if (NotesItemBlindCopyTo.Text != null)
                                                        blindCopyTo = NotesItemBlindCopyTo.Text.ToString().Trim();
                                                }
                                                catch
                                                { }
                                            }
                                        }
                                        catch
                                        { }
                                        try
                                        {
                                            // The sender tries up to three items like the
                                            // recipients, and the third is the same item the To
                                            // list uses. Unlike the recipient lists, the rewrite
                                            // and cut below run whenever the first text started
                                            // with bp(), not only when an item is missing.
                                            NotesItem NotesItemFrom = Document.GetFirstItem(StringTable.Cq());
                                            if (NotesItemFrom != null && NotesItemFrom.Text != null)
                                                from = NotesItemFrom.Text.ToString().Trim();
                                            if (from.IndexOf(StringTable.bp(), 0) == 0)
                                            {
                                                try
                                                {
                                                    NotesItemFrom = Document.GetFirstItem(StringTable.pe());
                                                    if (NotesItemFrom != null && NotesItemFrom.Text != null)
                                                        from = NotesItemFrom.Text.ToString().Trim();
                                                }
                                                catch
                                                {
                                                }
                                                if (from.IndexOf(StringTable.bp(), 0) == 0)
                                                {
                                                    try
                                                    {
                                                        NotesItemFrom = Document.GetFirstItem(StringTable.pC());
                                                        if (NotesItemFrom != null && NotesItemFrom.Text != null)
                                                            from = NotesItemFrom.Text.ToString().Trim();
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                from = PageCache.RewriteSources(from);
                                                try
                                                {
                                                    // If bp() is still found, the text is kept from
                                                    // three characters past where it starts, and then
                                                    // cut at the first StringTable.LoadText589().
                                                    // Example: a match at index 2 keeps the text from
                                                    // index 5 on; a LoadText589() found at index 7 of
                                                    // that remainder keeps its first 7 characters.
                                                    int indd01 = from.IndexOf(StringTable.bp());
                                                    if (indd01 >= 0)
                                                    {
                                                        from = from.Substring(indd01 + 3);
                                                        int indd02 = from.IndexOf(StringTable.LoadText589());
                                                        if (indd02 >= 0)
                                                            from = from.Substring(0, indd02);
                                                    }
                                                }
                                                catch
                                                { }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        try
                                        {
                                            // The on-behalf-of text is taken untrimmed. It becomes
                                            // Sender below, and a value MailAddress rejects is
                                            // dropped by that assignment's catch.
                                            NotesItem NotesItemSendOnBehalfOf = Document.GetFirstItem(StringTable.pF());
                                            if (NotesItemSendOnBehalfOf != null && NotesItemSendOnBehalfOf.Text != null)
                                            {
                                                onBehalfOf = NotesItemSendOnBehalfOf.Text;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        // These locals get their values only inside the DXL image
                                        // loops below.
                                        bool onlyWrapped;
                                        string contentId, imageTag;
                                        LinkedResource linkedImage;
                                        AlternateView imageView;
                                        try
                                        {
                                            // The body is read here only for MIME documents. For
                                            // other documents htmlBody stays empty, which sends
                                            // them to the DXL path below.
                                            NotesItem NotesItem_Body = Document.GetFirstItem(StringTable.bV());
                                            if (NotesItem_Body != null)
                                            {
                                                if (isMime)
                                                {
                                                    // When the item is not a MIME part, the first value
                                                    // of the item is taken as HTML and its newlines are
                                                    // replaced with StringTable.pf(); an empty value
                                                    // array leaves htmlBody empty.
                                                    if (NotesItem_Body.type != IT_TYPE.MIME_PART)
                                                    {
                                                        Array vals = Document.GetItemValue(StringTable.bV()) as Array;
                                                        if (vals != null && vals.Length > 0)
                                                        {
                                                            object v = vals.GetValue(0);
                                                            if (v != null)
                                                            {
                                                                htmlBody = v.ToString();
                                                                htmlBody = htmlBody.Replace(System.Environment.NewLine, StringTable.pf());
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // With ConvertMime off, Notes does not convert the
                                                        // MIME content, and GetMultipartMime returns the
                                                        // assembled text. Text without StringTable.pG() is
                                                        // used as is; otherwise ExtractHtml is run and its
                                                        // result is used only if it is non-empty.
                                                        notesSession.ConvertMime = false;
                                                        notesSession.CreateStream();
                                                        NotesMIMEEntity mimeEntity = NotesItem_Body.GetMIMEEntity();
                                                        contentTexts.Clear();
                                                        boundaries.Clear();
                                                        mimeHeaders.Clear();
                                                        string strMultipartMime = GetMultipartMime(mimeEntity);
                                                        if (!strMultipartMime.Contains(StringTable.pG()))
                                                            htmlBody = strMultipartMime;
                                                        else
                                                        {
                                                            // extractedHtml is the field ExtractHtml writes to;
                                                            // clearing it first keeps an earlier message's HTML
                                                            // from being used when extraction finds nothing.
                                                            extractedHtml = string.Empty;
                                                            ExtractHtml(strMultipartMime);
                                                            if (extractedHtml.Length > 0)
                                                                htmlBody = extractedHtml;
                                                        }
                                                        htmlBody = htmlBody.Replace(System.Environment.NewLine, StringTable.pf());
                                                    }
                                                }
                                            }
                                            // These three replacements and NormalizeText run for
                                            // every message, including one whose htmlBody is still
                                            // empty.
                                            htmlBody = htmlBody.Replace(StringTable.pg(), StringTable.mV());
                                            htmlBody = htmlBody.Replace(StringTable.pH(), StringTable.mV());
                                            htmlBody = htmlBody.Replace(StringTable.ph(), StringTable.mV());
                                            NormalizeText(ref htmlBody);

                                            // When GetMultipartMime recorded boundaries, each one
                                            // is paired by position with contentTexts and
                                            // mimeHeaders: entry i's base64 text becomes a
                                            // LinkedResource typed by mimeHeaders[i], with the
                                            // boundary minus StringTable.mT() as ContentId. The
                                            // loop stops at the shortest list, and a part that is
                                            // not valid base64 is skipped but still advances the
                                            // index.
                                            if (boundaries.Count > 0)
                                            {
                                                // htmlView, imageBytes, imageStream and imgLink are
                                                // fields, not locals, and are reassigned for each
                                                // message.
                                                htmlView = AlternateView.CreateAlternateViewFromString(htmlBody, null, StringTable.pI());
                                                int iC = 0;
                                                foreach (string cID in boundaries)
                                                {
                                                    if (iC >= contentTexts.Count || iC >= mimeHeaders.Count)
                                                    { break; }
                                                    try
                                                    {
                                                        imageBytes = Convert.FromBase64String(contentTexts[iC]);
                                                        imageStream = new MemoryStream(imageBytes);
                                                        imgLink = new LinkedResource(imageStream, mimeHeaders[iC]);
                                                        imgLink.ContentId = cID.Replace(StringTable.mT(), StringTable.Eb());
                                                        TempMailMessage.LinkedResources.Add(imgLink);
                                                    }
                                                    catch
                                                    { }
                                                    iC++;
                                                }
                                                // The view is added after the loop; the resources
                                                // were added to the message's LinkedResources rather
                                                // than to htmlView.
                                                TempMailMessage.AlternateViews.Add(htmlView);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        // The image locals are reset for every message before the
                                        // DXL path.
                                        onlyWrapped = false;
                                        contentId = string.Empty;
                                        imageTag = string.Empty;
                                        // The DXL path runs only when no HTML came from MIME and
                                        // rebuilds the body from the document's DXL export. Any
                                        // exception inside it goes to the catch at its end, which
                                        // falls back to a plain-text body.
                                        if (htmlBody == string.Empty)
                                        {
                                            string dxlBody = string.Empty;
                                            try
                                            {
                                                PerfTimers.Phase6Timer.Start();
                                                PerfTimers.PassCount++;
                                                // plainBody is trimmed and one replacement applied;
                                                // this plainText is overwritten later from dxlBody.
                                                string plainText = plainBody.Trim().Replace(StringTable.LoadText568(), StringTable.Oj());
                                                NotesDXLExporter DXL = notesSession.CreateDXLExporter();
                                                // ConvertNotesbitmapsToGIF asks the exporter to emit
                                                // Notes bitmaps as GIF data, which the image loops
                                                // below turn into linked resources.
                                                DXL.ConvertNotesbitmapsToGIF = true;
                                                PerfTimers.Phase7Timer.Start();
                                                string dxlText = DXL.Export(Document);
                                                PerfTimers.Phase7Timer.Stop();
                                                // A regex pattern from StringTable.pi() and one
                                                // literal string are stripped from the DXL before it
                                                // is parsed.
                                                dxlText = new Regex(StringTable.pi()).Replace(dxlText, string.Empty).Trim();
                                                dxlText = dxlText.Replace(StringTable.pJ(), string.Empty).Trim();
                                                XmlDocument XMLDoc = new XmlDocument();
                                                XMLDoc.LoadXml(dxlText);
                                                // Among the nodes selected by StringTable.pj(), the
                                                // first whose attribute read with StringTable.OF()
                                                // equals the body item's name is taken, and its
                                                // inner XML becomes dxlBody. With no match dxlBody
                                                // stays empty, the LoadXml below throws into the
                                                // inner catch, and the checks after it work on the
                                                // empty body.
                                                foreach (XmlNode BodyNode in XMLDoc.SelectNodes(StringTable.pj()))
                                                    if (XmlAttributeReader.GetAttributeFirstChildText(BodyNode, StringTable.OF()) == StringTable.bV())
                                                    {
                                                        BodyNode.Normalize();
                                                        dxlBody = BodyNode.InnerXml;
                                                        break;
                                                    }
                                                try
                                                {
                                                    XmlDocument XDoc01 = new XmlDocument();
                                                    XDoc01.LoadXml(dxlBody);
                                                    try
                                                    {
                                                        // onlyWrapped is true when removing pK(), the text
                                                        // between pK() and pk(), and pk() leaves nothing,
                                                        // meaning the body is one wrapped block. A failing
                                                        // ExtractBetween counts as false.
                                                        if (dxlBody.Replace(StringTable.pK() + ExtractBetween(dxlBody, StringTable.pK(), StringTable.pk()) + StringTable.pk(), string.Empty) == string.Empty)
                                                            onlyWrapped = true;
                                                    }
                                                    catch
                                                    {
                                                        onlyWrapped = false;
                                                    }
                                                    XmlNodeList XRList = XDoc01.SelectNodes(StringTable.pL());
                                                    // BodyRootNode is the first node matching
                                                    // StringTable.pL(), or null when there is none;
                                                    // GetNodes receives it either way.
                                                    XmlNode BodyRootNode = (XRList == null || XRList.Count == 0) ? null : XRList[0];
                                                    try
                                                    {
                                                        // Three node kinds become inline images: each node's
                                                        // base64 text becomes a LinkedResource with a new
                                                        // GUID ContentId and content type pM(), the node's
                                                        // XML in dxlBody is replaced by an image tag using
                                                        // that id, and an alternate view of the current
                                                        // dxlBody with that single resource is added. A body
                                                        // with three images therefore adds three views.
                                                        XmlNodeList imageNodes = GetNodes(BodyRootNode, StringTable.pl());
                                                        foreach (XmlNode myNode in imageNodes)
                                                        {
                                                            try
                                                            {
                                                                byte[] imageData = Convert.FromBase64String(myNode.InnerText.Trim());
                                                                contentId = Guid.NewGuid().ToString();
                                                                LinkedResource resource = new LinkedResource(new MemoryStream(imageData), StringTable.pM());
                                                                resource.ContentId = contentId;
                                                                resource.TransferEncoding = TransferEncoding.Base64;
                                                                linkedImage = resource;
                                                                imageTag = StringTable.pm() + contentId + StringTable.pN();
                                                                string NewBody = myNode.OuterXml;
                                                                dxlBody = dxlBody.Replace(NewBody, imageTag);
                                                                imageView = AlternateView.CreateAlternateViewFromString(dxlBody, null, StringTable.pI());
                                                                imageView.LinkedResources.Add(linkedImage);
                                                                TempMailMessage.AlternateViews.Add(imageView);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    try
                                                    {
                                                        XmlNodeList imageNodes = GetNodes(BodyRootNode, StringTable.pn());
                                                        foreach (XmlNode myNode in imageNodes)
                                                        {
                                                            try
                                                            {
                                                                byte[] imageData = Convert.FromBase64String(myNode.InnerText.Trim());
                                                                contentId = Guid.NewGuid().ToString();
                                                                LinkedResource resource = new LinkedResource(new MemoryStream(imageData), StringTable.pM());
                                                                resource.ContentId = contentId;
                                                                resource.TransferEncoding = TransferEncoding.Base64;
                                                                linkedImage = resource;
                                                                // This kind and the next build their tag from pO()
                                                                // and po(); the first kind uses pm() and pN().
                                                                imageTag = StringTable.pO() + contentId + StringTable.po();
                                                                string NewBody = myNode.OuterXml;
                                                                dxlBody = dxlBody.Replace(NewBody, imageTag);
                                                                imageView = AlternateView.CreateAlternateViewFromString(dxlBody, null, StringTable.pI());
                                                                imageView.LinkedResources.Add(linkedImage);
                                                                TempMailMessage.AlternateViews.Add(imageView);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    try
                                                    {
                                                        XmlNodeList imageNodes = GetNodes(BodyRootNode, StringTable.pP());
                                                        foreach (XmlNode myNode in imageNodes)
                                                        {
                                                            try
                                                            {
                                                                byte[] imageData = Convert.FromBase64String(myNode.InnerText.Trim());
                                                                contentId = Guid.NewGuid().ToString();
                                                                LinkedResource resource = new LinkedResource(new MemoryStream(imageData), StringTable.pM());
                                                                resource.ContentId = contentId;
                                                                resource.TransferEncoding = TransferEncoding.Base64;
                                                                linkedImage = resource;
                                                                imageTag = StringTable.pO() + contentId + StringTable.po();
                                                                string NewBody = myNode.OuterXml;
                                                                dxlBody = dxlBody.Replace(NewBody, imageTag);
                                                                imageView = AlternateView.CreateAlternateViewFromString(dxlBody, null, StringTable.pI());
                                                                imageView.LinkedResources.Add(linkedImage);
                                                                TempMailMessage.AlternateViews.Add(imageView);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    try
                                                    {
                                                        // Run nodes become styled spans: BuildStyledSpan
                                                        // gives the style part, each run's XML is queued
                                                        // with its replacement, and one ReplaceFrmt call
                                                        // after the loop applies them all to dxlBody.
                                                        List<string[]> EmbedList01 = new List<string[]>();
                                                        XmlNodeList runNodes = GetNodes(BodyRootNode, StringTable.pp());
                                                        foreach (XmlNode myNode in runNodes)
                                                        {
                                                            try
                                                            {
                                                                string styledSpan = BuildStyledSpan(myNode);
                                                                string[] strI001 = { StringTable.pQ(), styledSpan, StringTable.MP(), myNode.InnerXml, StringTable.pq() };
                                                                string MyStr = string.Concat(strI001);
                                                                EmbedList01.Add(new string[] { myNode.OuterXml, MyStr });
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                        dxlBody = ReplaceFrmt(dxlBody, EmbedList01);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    // dxlBody is parsed again after the span rewrite so
                                                    // the selections below see the new markup. If it is
                                                    // no longer well-formed, LoadXml throws and the
                                                    // remaining rewrites in this block are skipped.
                                                    XmlDocument XDoc02 = new XmlDocument();
                                                    XDoc02.LoadXml(dxlBody);
                                                    XmlNode rootNode = XDoc02.DocumentElement;
                                                    try
                                                    {
                                                        List<string[]> EmbedList01 = new List<string[]>();
                                                        // Nodes from pR(), and from pS() below, are each
                                                        // replaced by their inner XML wrapped in pr() and
                                                        // dS().
                                                        XmlNodeList nodes = rootNode.SelectNodes(StringTable.pR());
                                                        foreach (XmlNode myNode in nodes)
                                                        {
                                                            try
                                                            {
                                                                EmbedList01.Add(new string[] { myNode.OuterXml, StringTable.pr() + myNode.InnerXml + StringTable.dS() });
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                        dxlBody = ReplaceFrmt(dxlBody, EmbedList01);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    try
                                                    {
                                                        List<string[]> EmbedList01 = new List<string[]>();
                                                        XmlNodeList nodes = rootNode.SelectNodes(StringTable.pS());
                                                        foreach (XmlNode myNode in nodes)
                                                        {
                                                            try
                                                            {
                                                                EmbedList01.Add(new string[] { myNode.OuterXml, StringTable.pr() + myNode.InnerXml + StringTable.dS() });
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                        dxlBody = ReplaceFrmt(dxlBody, EmbedList01);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    try
                                                    {
                                                        List<string[]> EmbedList01 = new List<string[]>();
                                                        XmlNodeList nodes = rootNode.SelectNodes(StringTable.ps());
                                                        foreach (XmlNode myNode in nodes)
                                                        {
                                                            try
                                                            {
                                                                // Nodes from ps() are rebuilt from pT(), the node's
                                                                // pt() attribute value, pU(), the node's inner text
                                                                // and pu(), joined in that order.
                                                                string[] strI001 = { StringTable.pT(), XmlAttributeReader.GetAttributeValue(myNode, StringTable.pt()), StringTable.pU(), myNode.InnerText, StringTable.pu() };
                                                                EmbedList01.Add(new string[] { myNode.OuterXml, string.Concat(strI001) });
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                        dxlBody = ReplaceFrmt(dxlBody, EmbedList01);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    try
                                                    {
                                                        List<string[]> EmbedList01 = new List<string[]>();
                                                        // Nodes from pV(), and from pv() below, are removed
                                                        // by replacing their XML with an empty string.
                                                        XmlNodeList nodes = rootNode.SelectNodes(StringTable.pV());
                                                        foreach (XmlNode myNode in nodes)
                                                        {
                                                            try
                                                            {
                                                                EmbedList01.Add(new string[] { myNode.OuterXml, string.Empty });
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                        dxlBody = ReplaceFrmt(dxlBody, EmbedList01);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    try
                                                    {
                                                        List<string[]> EmbedList01 = new List<string[]>();
                                                        XmlNodeList nodes = rootNode.SelectNodes(StringTable.pv());
                                                        foreach (XmlNode myNode in nodes)
                                                        {
                                                            try
                                                            {
                                                                EmbedList01.Add(new string[] { myNode.OuterXml, string.Empty });
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                        dxlBody = ReplaceFrmt(dxlBody, EmbedList01);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                // After one more replacement, occurrences of
                                                // StringTable.aDG() are counted case-insensitively,
                                                // resuming 11 characters after each hit and stopping
                                                // at 5000; the count decides whether the DXL markup
                                                // is kept.
                                                dxlBody = dxlBody.Replace(StringTable.pW(), StringTable.Eb());
                                                int tagCount = 0;
                                                try
                                                {
                                                    int tagIndex = dxlBody.IndexOf(StringTable.aDG(), StringComparison.OrdinalIgnoreCase);
                                                    while (tagIndex >= 0 && tagCount < 5000)
                                                    {
                                                        tagCount++;
                                                        tagIndex = dxlBody.IndexOf(StringTable.aDG(), tagIndex + 11, StringComparison.OrdinalIgnoreCase);
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                // The DXL markup is dropped for the body item's
                                                // plain text when the body was one wrapped block,
                                                // when eight or more aDG() tags were counted, or
                                                // when pK() still appears anywhere. Example: 7 tags
                                                // and no pK() keeps the DXL; 8 tags switch to the
                                                // fallback.
                                                bool useFallback = onlyWrapped || tagCount >= 8;
                                                if (useFallback == false)
                                                {
                                                    try
                                                    {
                                                        useFallback = dxlBody.IndexOf(StringTable.pK(), StringComparison.OrdinalIgnoreCase) >= 0;
                                                    }
                                                    catch
                                                    { }
                                                }
                                                if (useFallback)
                                                {
                                                    string strTxtBDY = string.Empty;
                                                    try
                                                    {
                                                        NotesItem NotesItemReqd = Document.GetFirstItem(StringTable.bV());
                                                        if (NotesItemReqd != null && NotesItemReqd.Text != null)
                                                            strTxtBDY = NotesItemReqd.Text.Trim();
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    // SkipCount records each fallback. The item text
                                                    // goes through five chained replacements in order,
                                                    // and an empty item text leaves dxlBody empty.
                                                    PerfTimers.SkipCount++;
                                                    if (strTxtBDY.Length > 0)
                                                        dxlBody = strTxtBDY.Replace(StringTable.CachedString1182(), StringTable.aCE()).Replace(StringTable.Mn(), StringTable.RG()).Replace(StringTable.MP(), StringTable.Rg()).Replace(StringTable.LoadText568(), StringTable.Oj()).Replace(StringTable.LoadText547(), StringTable.Oj());
                                                    else
                                                        dxlBody = string.Empty;
                                                }
                                                // plainText is derived from dxlBody (trimmed, two
                                                // replacements) and getString turns it into the
                                                // markup parsed in the passes below.
                                                plainText = dxlBody.Trim().Replace(StringTable.LoadText568(), StringTable.Oj()).Replace(StringTable.pX(), StringTable.Oj());
                                                dxlBody = getString(plainText);
                                                try
                                                {
                                                    XmlDocument X001 = new XmlDocument();
                                                    X001.LoadXml(dxlBody);
                                                    // Each of the next four passes parses dxlBody again
                                                    // and rewrites its nodes by replacing their OuterXml
                                                    // text; a parse failure skips only that pass, and
                                                    // nodes with blank text are removed.
                                                    foreach (XmlNode myNode in X001.DocumentElement.SelectNodes(StringTable.px()))
                                                    {
                                                        try
                                                        {
                                                            try
                                                            {

                                                                // Non-blank nodes become py() + inner XML + pZ(),
                                                                // or, when the pY() attribute has a value, pz() +
                                                                // that value + QA() + inner XML + pZ(). Replacing by
                                                                // OuterXml changes every identical copy of the node
                                                                // at once.
                                                                if (myNode.InnerText.Trim() != string.Empty)
                                                                {
                                                                    string X001BgColor = string.Empty;
                                                                    try
                                                                    {
                                                                        X001BgColor = XmlAttributeReader.GetAttributeValue(myNode, StringTable.pY());
                                                                    }
                                                                    catch
                                                                    {
                                                                    }
                                                                    if (X001BgColor == string.Empty)
                                                                        dxlBody = dxlBody.Replace(myNode.OuterXml, StringTable.py() + myNode.InnerXml.Trim() + StringTable.pZ());
                                                                    else
                                                                    {
                                                                        string X002OutterXml = myNode.OuterXml;
                                                                        string[] strI001 = { StringTable.pz(), X001BgColor, StringTable.QA(), myNode.InnerXml.Trim(), StringTable.pZ() };
                                                                        dxlBody = dxlBody.Replace(X002OutterXml, string.Concat(strI001));
                                                                    }
                                                                }
                                                                else
                                                                    dxlBody = dxlBody.Replace(myNode.OuterXml, string.Empty);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    XmlDocument X002 = new XmlDocument();
                                                    X002.LoadXml(dxlBody);
                                                    foreach (XmlNode myNode in X002.DocumentElement.SelectNodes(StringTable.Qa()))
                                                    {
                                                        try
                                                        {
                                                            try
                                                            {
                                                                // Nodes from Qa() are wrapped in QB() and Qb() with
                                                                // trimmed inner XML; the next two passes wrap QC()
                                                                // nodes in Qc() and QD(), and Qd() nodes in QE() and
                                                                // Qe() without trimming.
                                                                dxlBody = myNode.InnerText.Trim() != string.Empty ? dxlBody.Replace(myNode.OuterXml, StringTable.QB() + myNode.InnerXml.Trim() + StringTable.Qb()) : dxlBody.Replace(myNode.OuterXml, string.Empty);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    XmlDocument X003 = new XmlDocument();
                                                    X003.LoadXml(dxlBody);
                                                    foreach (XmlNode myNode in X003.DocumentElement.SelectNodes(StringTable.QC()))
                                                    {
                                                        try
                                                        {
                                                            try
                                                            {
                                                                dxlBody = myNode.InnerText.Trim() != string.Empty ? dxlBody.Replace(myNode.OuterXml, StringTable.Qc() + myNode.InnerXml.Trim() + StringTable.QD()) : dxlBody.Replace(myNode.OuterXml, string.Empty);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    XmlDocument X004 = new XmlDocument();
                                                    X004.LoadXml(dxlBody);
                                                    foreach (XmlNode myNode in X004.DocumentElement.SelectNodes(StringTable.Qd()))
                                                    {
                                                        try
                                                        {
                                                            try
                                                            {
                                                                dxlBody = myNode.InnerText.Trim() != string.Empty ? dxlBody.Replace(myNode.OuterXml, StringTable.QE() + myNode.InnerXml + StringTable.Qe()) : dxlBody.Replace(myNode.OuterXml, string.Empty);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    // Four fixed replacements finish the markup before
                                                    // it becomes the HTML body.
                                                    dxlBody = dxlBody.Replace(StringTable.QF(), StringTable.Qf());
                                                    dxlBody = dxlBody.Replace(StringTable.QG(), StringTable.Qg());
                                                    dxlBody = dxlBody.Replace(StringTable.QH(), StringTable.Qh());
                                                    dxlBody = dxlBody.Replace(StringTable.QI(), StringTable.Qi());
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    // On this path htmlBody and plainBody are empty, so
                                                    // the assignments further down do not replace this
                                                    // HTML; only the header block is put in front of it.
                                                    TempMailMessage.SetHtmlBody(dxlBody, true);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            catch
                                            {
                                                try
                                                {
                                                    // If anything in the DXL path throws, the text of
                                                    // item QJ() becomes a plain, non-HTML body; if that
                                                    // item is missing, dxlBody as it stood at the
                                                    // failure is used.
                                                    NotesItem NotesItemFallback = Document.GetFirstItem(StringTable.QJ());
                                                    if (NotesItemFallback != null && NotesItemFallback.Text != null)
                                                        dxlBody = NotesItemFallback.Text;
                                                    try
                                                    {
                                                        TempMailMessage.Body = dxlBody;
                                                        TempMailMessage.IsBodyHtml = false;
                                                    }
                                                    catch
                                                    { }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                        try
                                        {
                                            // postedDate comes from GetFirstFieldValue and is used
                                            // twice: parsed for the message date and passed to
                                            // NormalizeDate for the row.
                                            postedDate = GetFirstFieldValue(Document);
                                        }
                                        catch
                                        { }
                                        PerfTimers.Phase2Timer.Start();
                                        // GetEmbeddedNames runs outside any inner try, so a
                                        // failure here ends this message early: it is disposed in
                                        // the catch and gets no row.
                                        attachmentNames = NotesDocumentHelper.GetEmbeddedNames(notesSession, Document);
                                        PerfTimers.Phase2Timer.Stop();
                                        try
                                        {
                                            TempMailMessage.BodyEncoding = System.Text.Encoding.UTF8;
                                        }
                                        catch
                                        {
                                        }
                                        try
                                        {
                                            // Each header assignment sits in its own try, so a
                                            // value the library rejects leaves only that field
                                            // unset.
                                            TempMailMessage.From = new MailAddress(from, true);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        try
                                        {
                                            TempMailMessage.To = sendTo;
                                        }
                                        catch
                                        {
                                        }
                                        try
                                        {
                                            TempMailMessage.CC = copyTo;
                                        }
                                        catch
                                        {
                                        }
                                        try
                                        {
                                            TempMailMessage.Bcc = blindCopyTo;
                                        }
                                        catch
                                        { }
                                        try
                                        {
                                            TempMailMessage.Sender = new MailAddress(onBehalfOf);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        try
                                        {
                                            TempMailMessage.Subject = subject;
                                        }
                                        catch
                                        { }
                                        try
                                        {
                                            // HTML from the MIME path, when present, becomes the
                                            // HTML body here and replaces anything set before;
                                            // otherwise the plain body is used when it has text.
                                            if (htmlBody.Length > 0)
                                                TempMailMessage.HtmlBody = htmlBody;
                                            else if (plainBody.Length > 0)
                                                TempMailMessage.Body = plainBody;
                                        }
                                        catch
                                        {
                                        }
                                        try
                                        {
                                            // BuildHeaderHtml gives a block placed in front of the
                                            // body. When the message has no HTML body, its plain
                                            // body is HTML-encoded and wrapped in aDg(), aDH(),
                                            // aDh() and dS(), so both can form one HTML body.
                                            string strBPost = BuildHeaderHtml(Document);
                                            if (strBPost.Length > 0)
                                            {
                                                string stbHTML = string.Empty;
                                                try
                                                {
                                                    stbHTML = TempMailMessage.HtmlBody;
                                                }
                                                catch
                                                {
                                                }
                                                if (string.IsNullOrEmpty(stbHTML))
                                                {
                                                    try
                                                    {
                                                        string stbTEXT = TempMailMessage.Body;
                                                        if (!string.IsNullOrEmpty(stbTEXT) && stbTEXT.Trim().Length > 0)
                                                            stbHTML = StringTable.aDg() + StringTable.aDH() + StringTable.aDh() + HtmlEncode(stbTEXT) + StringTable.dS();
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                TempMailMessage.SetHtmlBody(strBPost + stbHTML, true);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        try
                                        {
                                            // A date that fails to parse leaves Date unassigned
                                            // here; the row still gets the normalized text.
                                            TempMailMessage.Date = Convert.ToDateTime(postedDate);
                                        }
                                        catch
                                        { }
                                        // Each embedded name maps to a file in the attachment
                                        // folder. A missing file is first created with the text
                                        // StringTable.aDI(); an existing one is attached as it is.
                                        for (int mj = 0; mj < attachmentNames.Count; mj++)
                                        {
                                            try
                                            {
                                                string TEMP_FilePath = attachmentNames[mj];
                                                string TxtFileName = PATH_EMAIL_ATT + StringTable.BQ() + TEMP_FilePath;
                                                // The full path of each name must start with the
                                                // attachment folder plus a trailing separator,
                                                // compared case-insensitively, so a name like
                                                // "..\x.txt" that resolves outside is skipped. The
                                                // trailing separator also stops a sibling folder
                                                // whose name starts with the same text from passing.
                                                string AttBaseFull = Path.GetFullPath(PATH_EMAIL_ATT).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                                                if (!Path.GetFullPath(TxtFileName).StartsWith(AttBaseFull, StringComparison.OrdinalIgnoreCase))
                                                    continue;
                                                if (!File.Exists(TxtFileName))
                                                {
                                                    // OpenOrCreate creates the file, and the writer is
                                                    // closed before Attachment opens it.
                                                    StreamWriter SW = new StreamWriter(new FileStream(TxtFileName, FileMode.OpenOrCreate, FileAccess.Write));
                                                    SW.Write(StringTable.aDI());
                                                    SW.Close();
                                                }
                                                if (File.Exists(TxtFileName))
                                                    TempMailMessage.Attachments.Add(new Attachment(TxtFileName));
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        bool saved = false;
                                        try
                                        {
                                            // An earlier file with this name is deleted first,
                                            // since names repeat after an entry that failed to
                                            // save.
                                            if (File.Exists(ExportTo))
                                                File.Delete(ExportTo);
                                        }
                                        catch
                                        {
                                        }
                                        try
                                        {
                                            PerfTimers.Phase3Timer.Start();
                                            TempMailMessage.Save(ExportTo);
                                            PerfTimers.Phase3Timer.Stop();
                                            saved = true;
                                        }
                                        catch (Exception saveEx)
                                        {
                                            // Only the first five entries log save failures and
                                            // outcomes; from the sixth entry on iErrCounter
                                            // exceeds 5 and nothing is written here.
                                            if (iErrCounter <= 5)
                                                FileLogger.WriteLine(StringTable.aDi() + saveEx.GetType().Name + StringTable.Ce() + saveEx.Message);
                                        }
                                        if (iErrCounter <= 5)
                                            FileLogger.WriteLine(StringTable.aDJ() + iErrCounter.ToString() + StringTable.aDj() + subject + StringTable.aDK() + (saved ? StringTable.BU() : StringTable.aDk()));
                                        if (saved)
                                        {
                                            // The attachment column shows one of two strings
                                            // depending on whether any embedded names were found,
                                            // not on whether each file was attached.
                                            string AttCap = attachmentNames.Count > 0 ? StringTable.aCr() : StringTable.SI();
                                            // The serial rises only for saved messages, so mail
                                            // rows are numbered without gaps.
                                            SerialNo++;
                                            ShownSubject = subject == null ? string.Empty : subject;
                                            InBoxClass item = new InBoxClass
                                            {
                                                Att = AttCap,
                                                Serial = SerialNo.ToString(),
                                                Subject = ShownSubject,
                                                From = GetCommonName(GetDisplayName(from)),
                                                FromFull = GetDisplayName(from),
                                                Date = NormalizeDate(postedDate)
                                            };

                                            PerfTimers.Phase4Timer.Start();
                                            ShowInboxItem(item, SerialNo);
                                            PerfTimers.Phase4Timer.Stop();
                                            PerfTimers.Tick();
                                            folderPaths.Add(ExportTo);
                                            folderIds.Add(SerialNo);
                                            if (!FirstTime) { SelectPageOnUiThread(0, 0, 0); FirstTime = true; }
                                        }
                                        // The message is disposed after every entry, here and in
                                        // the catch, before the next document is read.
                                        DisposeQuietly(TempMailMessage);
                                        TempMailMessage = null;
                                    }
                                    catch
                                    {
                                        DisposeQuietly(TempMailMessage);
                                        TempMailMessage = null;
                                    }

                                    try
                                    {
                                        // Advancing follows the same rule as the other branches: a
                                        // throwing GetNextDocument ends the loop.
                                        mailCursor.entry = mailNav.GetNextDocument(mailCursor.entry);
                                    }
                                    catch
                                    {
                                        mailCursor.entry = null;
                                    }
                                }
                            }
                            else
                                FileLogger.WriteLine(StringTable.aDL());
                            // Logs entries visited next to rows shown; the difference counts
                            // entries that gave no row, including one where cancelling stopped the
                            // loop.
                            FileLogger.WriteLine(StringTable.aDl() + iErrCounter.ToString() + StringTable.aDM() + SerialNo.ToString());
                            if (mailNav != null)
                                mailNav = null;
                            if (mailCursor.view != null)
                            {
                                mailCursor.view.Clear();
                                mailCursor.view = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures outside the per-entry try, such as in GetView or navigator
                            // creation, are logged here; per-entry failures are not.
                            FileLogger.WriteLine(StringTable.aDm() + ex.GetType().Name + StringTable.Ce() + ex.Message);
                        }
                    }
                    catch
                    {
                    }
					#endregion
				}

				// FinishProgress runs after whichever branch ran, also when it was cancelled.
				FinishProgress();

				// Only when ProcessNo equals progressValue are dbLOTUS and notesSession released
				// and the progress display hidden; otherwise both stay set for later use.
				if (ProcessNo == progressValue)
				{
					// Setting the fields to null only drops the references; nothing here closes
					// the database or the session.
					if (dbLOTUS != null)
						dbLOTUS = null;
					if (notesSession != null)
						notesSession = null;
					
					HideProgress();
					AddTaskRow(null, -1);
				}
			}
			catch
			{
				// The exception path repeats FinishProgress and the closing calls but leaves
				// dbLOTUS and notesSession set.
				FinishProgress();

				if (ProcessNo == progressValue)
				{
					HideProgress();
					AddTaskRow(null, -1);
				}
			}
        }
        #endregion
    }
}
#pragma warning restore CA1416
