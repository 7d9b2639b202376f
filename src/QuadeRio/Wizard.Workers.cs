/*
 * Builds the wizard's left-hand tree of source files, logs details of the Notes session and
 * database, and provides a worker queue that copies mail items in parallel. FillTree runs on a
 * background thread through OnDoWork. It either walks a folder with ScanDirectory or lists the
 * files picked in openFileDialog. Each node is created by Add1 on the UI thread, and the new node
 * is read back from the shared node field right after the synchronous Invoke. The small nested
 * context classes wrap a session, view or entry so FileLogger.LogInvocation can call their getters
 * as Func<object> delegates. ConcurrentMailCopyQueue stands apart from the form: producers call
 * Enqueue, worker threads run the upload delegate per item, and CompleteAndWait closes adding and
 * joins the workers.
 */
using App.Icons;
using App.Strings;
using Aspose.Email.Mapi;
using Domino;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Style = System.Drawing.FontStyle;

namespace QuadeRio;

public partial class Wizard : Form
{
	/// <summary>
	/// Plain holder for the subject and the start and end times of a calendar entry; until set, the
	/// fields are null and DateTime.MinValue.
	/// </summary>
	public class CheckCalendarDuplicate
	{
		public string strSubject;

		public DateTime dtStartDate;

		public DateTime dtEndDate;

		public CheckCalendarDuplicate()
		{
		}
	}

	/// <summary>
	/// Pairs a Notes view with its current entry so their state can be logged through delegates.
	/// GetEntryCount needs view to be set. GetCurrentEntryState returns one of two StringTable
	/// values, depending on whether the entry and its document are both present.
	/// </summary>
	private sealed class CalendarViewCursor
	{
		public NotesView view;

		public NotesViewEntry entry;

		internal object GetEntryCount()
		{
			return view.EntryCount;
		}

		internal object GetCurrentEntryState()
		{
			if (entry != null && entry.Document != null)
			{
				return StringTable.acZ();
			}
			return StringTable.oa();
		}
	}

	/// <summary>
	/// Same shape and behaviour as CalendarViewCursor, kept for the appointment view.
	/// </summary>
	private sealed class AppointmentViewCursor
	{
		public NotesView view;

		public NotesViewEntry entry;

		internal object GetEntryCount()
		{
			return view.EntryCount;
		}

		internal object GetCurrentEntryState()
		{
			if (entry != null && entry.Document != null)
			{
				return StringTable.acZ();
			}
			return StringTable.oa();
		}
	}

	/// <summary>
	/// Same shape and behaviour as CalendarViewCursor, kept for the contact view.
	/// </summary>
	private sealed class ContactViewCursor
	{
		public NotesView view;

		public NotesViewEntry entry;

		internal object GetEntryCount()
		{
			return view.EntryCount;
		}

		internal object GetCurrentEntryState()
		{
			if (entry != null && entry.Document != null)
			{
				return StringTable.acZ();
			}
			return StringTable.oa();
		}
	}

	/// <summary>
	/// Same shape and behaviour as CalendarViewCursor, kept for the mail view.
	/// </summary>
	private sealed class MailViewCursor
	{
		public NotesView view;

		public NotesViewEntry entry;

		internal object GetEntryCount()
		{
			return view.EntryCount;
		}

		internal object GetCurrentEntryState()
		{
			if (entry != null && entry.Document != null)
			{
				return StringTable.acZ();
			}
			return StringTable.oa();
		}
	}

	/// <summary>
	/// Captures a session, a page index and the owning form. The getters can then be logged as
	/// Func&lt;object&gt;, and ImportNotesDocuments can run as a parameterless call with the
	/// captured index.
	/// </summary>
	private sealed class SessionInfoContext
	{
		public NotesSession session;

		public int pageIndex;

		public Wizard owner;

		internal object GetNotesVersion()
		{
			return session.NotesVersion;
		}

		internal object GetPlatform()
		{
			return session.Platform;
		}

		internal object GetCommonUserName()
		{
			return session.CommonUserName;
		}

		internal void InvokeOwnerAction()
		{
			owner.ImportNotesDocuments(pageIndex);
		}
	}

	/// <summary>
	/// Captures a folder and a recursion flag so owner.ShowMessage can be started as a
	/// parameterless call.
	/// </summary>
	private sealed class ScanContext
	{
		public Wizard owner;

		public string folderPath;

		public bool isRecursive;

		internal void RunScan()
		{
			owner.ShowMessage(folderPath, isRecursive);
		}
	}

	/// <summary>
	/// Wraps a session so its version, platform and user name can be handed to
	/// FileLogger.LogInvocation as delegates.
	/// </summary>
	private sealed class SessionContext
	{
		public NotesSession session;

		internal object GetNotesVersion()
		{
			return session.NotesVersion;
		}

		internal object GetPlatform()
		{
			return session.Platform;
		}

		internal object GetCommonUserName()
		{
			return session.CommonUserName;
		}
	}

	/// <summary>
	/// Runs OpenDatabase for one path and tree node. Any exception is stored in error rather than
	/// thrown, so the caller can check error once the call returns.
	/// </summary>
	private sealed class FileLoadContext
	{
		public Wizard owner;

		public TreeNode node;

		public string path;

		public Exception error;

		internal void SetNodeTextSafely()
		{
			try
			{
				owner.OpenDatabase(path, node);
			}
			catch (Exception ex)
			{
				error = ex;
			}
		}
	}

	/// <summary>
	/// Same shape as CalendarViewCursor; ReadViewLabel uses it to log the view it opens.
	/// </summary>
	private sealed class ViewEntryContextE
	{
		public NotesView view;

		public NotesViewEntry entry;

		internal object GetEntryCount()
		{
			return view.EntryCount;
		}

		internal object GetCurrentEntryState()
		{
			if (entry != null && entry.Document != null)
			{
				return StringTable.acZ();
			}
			return StringTable.oa();
		}
	}

	/// <summary>
	/// Same three session getters as SessionContext; FillTree uses it to log the session it
	/// creates.
	/// </summary>
	private sealed class SessionInfoHolder
	{
		public NotesSession session;

		internal object GetNotesVersion()
		{
			return session.NotesVersion;
		}

		internal object GetPlatform()
		{
			return session.Platform;
		}

		internal object GetCommonUserName()
		{
			return session.CommonUserName;
		}
	}

	/// <summary>
	/// Signature matches Add1, so Add1 can be passed to Control.Invoke with a parent node, a label
	/// and a pair of image indices.
	/// </summary>
	public delegate void Add(TreeNode treeNodes, string strSource, int iImage, int yImage);

	private delegate void CalendarItemHandler(CalendarClass calendarItem, int calendarFlag);

	private delegate void CountChangedHandler(int count);

	private delegate void InBoxItemHandler(InBoxClass mailItem, int mailFlag);

	private delegate void PageRefreshHandler(int first, int second, int third);

	private delegate void FinishLoadDelegate();

	public delegate void _FillTree();

	private delegate void ProgressChangedHandler(int value);

	private delegate void ContactItemHandler(ContactsClass contactItem, int contactFlag);

	private delegate void NodeTextHandler(TreeNode sourceNode, string strSource);

	private delegate void TaskItemHandler(TasksClass taskItem, int taskFlag);

	private delegate void CompletedHandler();

	internal static string extractedHtml = string.Empty;

	internal static List<string> contentTexts = new List<string>();

	internal static List<string> boundaries = new List<string>();

	internal static List<string> mimeHeaders = new List<string>();

	public static byte[] imageBytes;

	public static Stream imageStream;

	private static readonly XmlNodeList configNodes = new XmlDocument().SelectNodes(StringTable.CachedString3269());

	private static readonly Color headerColor = Color.FromArgb(44, 92, 132);

	/// <summary>
	/// Adds matching files in folderPath under parentNode, then, when recursion is on, adds
	/// qualifying subfolders and descends into them. Any exception ends the scan silently and keeps
	/// the nodes already added.
	/// </summary>
	private void ScanDirectory(string folderPath, TreeNode parentNode)
	{
		try
		{
			string entryPath = string.Empty;
			string[] files = Directory.GetFiles(folderPath, StringTable.CachedString3263(), SearchOption.TopDirectoryOnly);
			for (int i = 0; i < files.Length; i++)
			{
				// Cancellation is checked before each file; nodes added so far stay in the tree.
				if (cancelRequested)
				{
					break;
				}
				entryPath = files[i];
				if (entryPath.ToLower().EndsWith(StringTable.LoadText444()))
				{
					// fileCount is a field shared by every recursive call, so the limits count
					// matches across the whole scan. With neither demoMode nor allowAccess set,
					// the second match shows a message and ends this call. With allowAccess but
					// not allowPrint, the 101st match does the same.
					fileCount++;
					if (!demoMode)
					{
						if (!allowAccess)
						{
							if (fileCount > 1)
							{
								TopMostMessageBox.Show(StringTable.CachedString3264(), messageCaption);
								// Returning ends only the current level; callers higher up go on
								// with their remaining subfolders.
								return;
							}
						}
						else if (!allowPrint && fileCount > 100)
						{
							TopMostMessageBox.Show(StringTable.CachedString3265(), messageCaption);
							return;
						}
					}
					string fileName = string.Empty;
					// The name is the text after the last separator, so "C:\in\a" gives "a". A
					// path with no separator leaves the name empty.
					int slashIndex = entryPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
					if (slashIndex != -1)
					{
						fileName = entryPath.Substring(slashIndex + 1);
					}
					// Add1 runs on the UI thread and leaves the new node in the field node, which
					// is read straight after the synchronous Invoke.
					treeViewLeftMenu.Invoke(new Add(Add1), new object[] { parentNode, fileName, 19, 20 });
					TreeNode fileNode = node;
					try
					{
						// The placeholder child makes the node expandable before its contents are
						// loaded.
						if (fileNode != null)
						{
							// A placeholder child makes the node expandable before its contents
							// are loaded. The tree is changed on the UI thread, as Add1 is.
							treeViewLeftMenu.Invoke(new MethodInvoker(delegate
							{
								fileNode.Nodes.Clear();
								fileNode.Nodes.Add(StringTable.CachedString3189(), StringTable.CachedString3266());
							}));
						}
					}
					catch
					{
					}
				}
			}
			// Here isRecursive is the form field, not a parameter; when it is false, subfolders
			// are ignored.
			if (!isRecursive)
			{
				return;
			}
			entryPath = string.Empty;
			foreach (string subFolder in Directory.GetDirectories(folderPath, StringTable.CachedString3263(), SearchOption.TopDirectoryOnly))
			{
				entryPath = subFolder;
				try
				{
					// Reparse points such as junctions and symbolic links are skipped, so links
					// back to an ancestor cannot cause endless recursion. If the attributes cannot
					// be read, the folder is processed anyway.
					if ((new DirectoryInfo(entryPath).Attributes & FileAttributes.ReparsePoint) != 0)
					{
						continue;
					}
				}
				catch
				{
				}
				if (cancelRequested)
				{
					break;
				}
				string folderName = string.Empty;
				int slashIndex = entryPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
				if (slashIndex != -1)
				{
					folderName = entryPath.Substring(slashIndex + 1);
				}
				// A folder gets a node, with image 6, only when ContainsMailboxFile reports true;
				// folders without one are not entered.
				if (ContainsMailboxFile(entryPath, isRecursive))
				{
					treeViewLeftMenu.Invoke(new Add(Add1), new object[] { parentNode, folderName, 6, 6 });
					TreeNode folderNode = node;
					if (isRecursive)
					{
						ScanDirectory(entryPath, folderNode);
					}
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Appends one line to a file named from _logFilePath plus a StringTable suffix, creating the
	/// file on first use. Disposing the writer closes the stream. Every error is swallowed, so
	/// logging never throws to the caller.
	/// </summary>
	private void WriteLogLine(string line)
	{
		try
		{
			FileStream stream = null;
			string logPath = _logFilePath + StringTable.CachedString3267();
			FileInfo logFile = new FileInfo(logPath);
			if (!logFile.Exists)
			{
				stream = logFile.Create();
			}
			else
			{
				stream = new FileStream(logPath, FileMode.Append);
			}
			using (StreamWriter writer = new StreamWriter(stream))
			{
				writer.WriteLine(line);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Applies the text on the UI thread; when called from another thread, it re-enters itself
	/// through the form's Invoke. EndEdit(false) first ends any label edit in progress so the edit
	/// cannot overwrite the new text.
	/// </summary>
	private void SetNodeText(TreeNode node, string text)
	{
		try
		{
			if (!treeViewLeftMenu.InvokeRequired)
			{
				node.EndEdit(false);
				node.Text = text;
			}
			else
			{
				NodeTextHandler handler = new NodeTextHandler(SetNodeText);
				object[] args = new object[] { node, text };
				Invoke(handler, args);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Opens the named view on dbLOTUS, logs whether the view, navigator and first entry exist, and
	/// then reads an item's text from the first two documents. label keeps its incoming value when
	/// the view is missing or the first document is absent or has size zero.
	/// </summary>
	private void ReadViewLabel(string viewName, ref string label)
	{
		try
		{
			ViewEntryContextE context = new ViewEntryContextE();
			context.view = dbLOTUS.GetView(viewName);
			FileLogger.WriteLine(StringTable.acY() + viewName + StringTable.acy() + (context.view == null ? StringTable.acz() : StringTable.acZ()));
			NotesViewNavigator navigator = context.view == null ? null : context.view.CreateViewNav(0);
			context.entry = navigator == null ? null : navigator.GetFirstDocument();
			if (context.view == null)
			{
				FileLogger.WriteLine(StringTable.aDA());
			}
			else
			{
				FileLogger.LogInvocation(StringTable.aDa(), new Func<object>(context.GetEntryCount));
			}
			FileLogger.WriteLine(StringTable.aDB() + (navigator == null ? StringTable.oa() : StringTable.acZ()) + StringTable.aDb() + (context.entry == null ? StringTable.oa() : StringTable.acZ()));
			FileLogger.LogInvocation(StringTable.aDC(), new Func<object>(context.GetCurrentEntryState));
			// The second document is read only when the first one passed this check.
			if (context.entry != null && context.entry.Document != null && context.entry.Document.Size != 0)
			{
				try
				{
					NotesDocument document = context.entry.Document;
					if (document != null)
					{
						NotesItem item = document.GetFirstItem(StringTable.CG());
						if (item != null && item.Text != null)
						{
							label = item.Text.ToString().Trim();
						}
					}
				}
				catch
				{
				}
				try
				{
					// A failure moving to the next document is treated as the end of the view.
					context.entry = navigator.GetNextDocument(context.entry);
				}
				catch
				{
					context.entry = null;
				}
				try
				{
					// A usable second document overwrites the label taken from the first, so with
					// two documents the label comes from the second.
					if (context.entry != null && context.entry.Document != null && context.entry.Document.Size != 0)
					{
						NotesDocument nextDocument = context.entry.Document;
						try
						{
							NotesItem nextItem = nextDocument.GetFirstItem(StringTable.CG());
							if (nextItem != null && nextItem.Text != null)
							{
								label = nextItem.Text.ToString().Trim();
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
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Empties a work folder under tempFolder, then fills the tree. When isComplete is false, it
	/// scans the defaultTitle folder. Otherwise it lists the files selected in openFileDialog under
	/// a root named after their folder. FinishLoading runs at the end of either path.
	/// </summary>
	public void FillTree()
	{
		string scanFolder = tempFolder;
		scanFolder += StringTable.od();
		try
		{
			// Deleting and then recreating the folder leaves it empty on every run; if either step
			// fails, tree building goes on anyway.
			if (!Directory.Exists(scanFolder))
			{
				Directory.CreateDirectory(scanFolder);
			}
			else
			{
				Directory.Delete(scanFolder, true);
				Directory.CreateDirectory(scanFolder);
			}
		}
		catch
		{
		}
		try
		{
			if (!isComplete)
			{
				// The counter is reset so ScanDirectory's limits start from zero; defaultTitle is
				// both the folder scanned and the root node's text.
				fileCount = 0;
				treeViewLeftMenu.Invoke(new Add(Add1), new object[] { null, defaultTitle, 0, 0 });
				TreeNode rootNode = node;
				ScanDirectory(defaultTitle, rootNode);
				FinishLoading();
			}
			else
			{
				string filePath = string.Empty;
				string[] fileNames = openFileDialog.FileNames;
				// Unlike ScanDirectory, going over a limit does not stop the run; it only caps the
				// loop. For example, 250 selected files with allowAccess set but not allowPrint
				// show the message and produce 100 file nodes.
				int fileLimit = fileNames.Length;
				if (!demoMode)
				{
					if (!allowAccess)
					{
						if (fileNames.Length > 1)
						{
							TopMostMessageBox.Show(StringTable.CachedString3264(), messageCaption);
							fileLimit = 1;
						}
					}
					else if (!allowPrint && fileNames.Length > 100)
					{
						TopMostMessageBox.Show(StringTable.CachedString3265(), messageCaption);
						fileLimit = 100;
					}
				}
				if (fileNames.Length != 0)
				{
					// If the first path has no separator, no nodes are added, but the dialog
					// fields are still updated and FinishLoading still runs.
					int slashIndex = fileNames[0].LastIndexOf(System.IO.Path.DirectorySeparatorChar);
					if (slashIndex != -1)
					{
						SessionInfoHolder sessionInfo = new SessionInfoHolder();
						defaultTitle = fileNames[0].Substring(0, slashIndex);
						treeViewLeftMenu.Invoke(new Add(Add1), new object[] { null, defaultTitle, 0, 0 });
						TreeNode rootNode = node;
						sessionInfo.session = null;
						try
						{
							string validationMessage;
							// When this check fails, the message it returns is shown, progress is
							// hidden, and the method returns before any session is created.
							if (!MailboxValidator.A(out validationMessage))
							{
								TopMostMessageBox.Show(validationMessage, messageCaption, MessageBoxButtons.OK);
								HideProgress();
								return;
							}
							FileLogger.InitializeLogFile(_logFilePath);
							FileLogger.WriteLine(StringTable.CachedString3227());
							// If creating or initialising the session fails, a message is shown
							// and the method returns; the root node already added stays in the
							// tree.
							sessionInfo.session = new NotesSessionClass();
							FileLogger.WriteLine(StringTable.aES());
							sessionInfo.session.Initialize(StringTable.Eb());
							FileLogger.WriteLine(StringTable.aEs());
							FileLogger.LogInvocation(StringTable.Ox(), new Func<object>(sessionInfo.GetNotesVersion));
							FileLogger.LogInvocation(StringTable.aET(), new Func<object>(sessionInfo.GetPlatform));
							FileLogger.LogInvocation(StringTable.OY(), new Func<object>(sessionInfo.GetCommonUserName));
						}
						catch (Exception)
						{
							TopMostMessageBox.Show(StringTable.CachedString3228(), messageCaption, MessageBoxButtons.OK);
							HideProgress();
							return;
						}
						for (int i = 0; i < fileLimit; i++)
						{
							filePath = fileNames[i];
							string fileName = string.Empty;
							int nameIndex = filePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
							if (nameIndex != -1)
							{
								fileName = filePath.Substring(nameIndex + 1);
							}
							// Only names longer than five characters that end with the StringTable
							// value are changed. Replace changes every occurrence of that value in
							// the name, not only the ending.
							if (fileName.Length > 5 && fileName.Substring(fileName.Length - 5, 5) == StringTable.nD())
							{
								fileName = fileName.Replace(StringTable.nD(), StringTable.Eb());
							}
							treeViewLeftMenu.Invoke(new Add(Add1), new object[] { rootNode, fileName, 19, 20 });
							TreeNode fileNode = node;
							try
							{
								if (fileNode != null)
								{
									treeViewLeftMenu.Invoke(new MethodInvoker(delegate
									{
										fileNode.Nodes.Clear();
										fileNode.Nodes.Add(StringTable.CachedString3189(), StringTable.CachedString3266());
									}));
								}
							}
							catch
							{
							}
						}
						// In this method the session serves only for the log lines above, and the
						// reference is cleared once the file nodes exist.
						if (sessionInfo.session != null)
						{
							sessionInfo.session = null;
						}
					}
					// The first selected file is remembered as the dialog's file name and as
					// defaultFolder.
					openFileDialog.FileName = fileNames[0];
					defaultFolder = openFileDialog.FileName;
					hasSelectedFile = true;
					FinishLoading();
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// BackgroundWorker DoWork handler. It runs off the UI thread, which is why FillTree changes
	/// the tree only through Invoke.
	/// </summary>
	private void OnDoWork(object sender, DoWorkEventArgs e)
	{
		try
		{
			FillTree();
		}
		catch
		{
		}
	}

	private void HandleNoAction(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Starts the process named by a StringTable value; if that fails, a message box is shown
	/// instead.
	/// </summary>
	private void OpenHelpLink(object sender, EventArgs e)
	{
		try
		{
			Process.Start(StringTable.ym());
		}
		catch
		{
			try
			{
				TopMostMessageBox.Show(StringTable.CachedString3268(), messageCaption, MessageBoxButtons.OK);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// These getters box dbLOTUS properties as object so they fit Func&lt;object&gt; for
	/// FileLogger.LogInvocation; dbLOTUS must be set before any is called.
	/// </summary>
	private object GetDatabaseOpenState()
	{
		return dbLOTUS.IsOpen;
	}

	private object GetDatabaseOpenFlag()
	{
		return dbLOTUS.IsOpen;
	}

	private object GetDatabaseOpenStatus()
	{
		return dbLOTUS.IsOpen;
	}

	private object GetFileName()
	{
		return dbLOTUS.FileName;
	}

	private object GetFilePath()
	{
		return dbLOTUS.FilePath;
	}

	private object GetServerName()
	{
		return dbLOTUS.Server;
	}

	private object GetTitle()
	{
		return dbLOTUS.Title;
	}
}
/// <summary>
/// Describes one copy job. The queue reads none of these fields and passes the object unchanged to
/// the upload delegate. IsRead starts as true.
/// </summary>
public class MailCopyWorkItem
{
	public long SequenceNo;
	public string SourceEmlPath;
	public string TargetFolderId;
	public string TargetUserId;
	public bool IsAdmin;
	public int MetaFolderType;
	public string SourceFolderPath;
	public bool IsRead = true;
	public object Tag;
	public string IncrKey;
	public string SourceArchive;
}

/// <summary>
/// WorkerLoop fills Item, Success and, on failure, Error with the exception message.
/// </summary>
public class MailCopyResult
{
	public MailCopyWorkItem Item;
	public bool Success;
	public string Error;
	public bool Retryable;
}

/// <summary>
/// Caller enqueues MailCopyWorkItem; multiple worker threads pull items
/// and invoke the supplied upload delegate.
/// </summary>
public class ConcurrentMailCopyQueue : IDisposable
{
	private readonly BlockingCollection<MailCopyWorkItem> _queue;
	private readonly System.Threading.Thread[] _workers;
	private readonly Action<MailCopyWorkItem> _upload;
	private readonly Action<MailCopyResult> _onResult;
	private readonly Func<bool> _pauseGate;
	/// <summary>
	/// _stop is volatile because Enqueue and every worker read it without a lock. The counters
	/// change only through Interlocked and are read with Volatile.Read.
	/// </summary>
	private volatile bool _stop = false;
	private int _succeeded = 0;
	private int _failed = 0;
	private int _enqueued = 0;

	public int Succeeded => System.Threading.Volatile.Read(ref _succeeded);
	public int Failed => System.Threading.Volatile.Read(ref _failed);
	public int Enqueued => System.Threading.Volatile.Read(ref _enqueued);
	/// <summary>
	/// Holds the worker count after the constructor's clamping.
	/// </summary>
	public int DegreeOfParallelism { get; private set; }

	/// <param name="degreeOfParallelism">Worker thread count.</param>
	/// <param name="boundedCapacity">Bounded BlockingCollection size — Enqueue blocks
	/// once this many items are pending.</param>
	/// <param name="upload">Delegate that handles one item end-to-end.</param>
	/// <param name="onResult">Optional per-item completion callback (from a worker thread).</param>
	/// <param name="pauseGate">
	/// Optional. When supplied, Enqueue polls this delegate while the result is
	/// <c>true</c> ("should pause") and only adds the item once the gate flips
	/// back to <c>false</c>. Items already being uploaded are never interrupted.
	/// Polled at 200 ms granularity.
	/// </param>
	public ConcurrentMailCopyQueue(int degreeOfParallelism, int boundedCapacity,
		Action<MailCopyWorkItem> upload, Action<MailCopyResult> onResult = null,
		System.Func<bool> pauseGate = null)
	{
		if (upload == null) throw new ArgumentNullException(@"upload");
		// Clamping: a count below one becomes one. A capacity below the count becomes twice the
		// count, so a count of 4 with capacity 3 gives 8, and a count of 0 with capacity 0 gives
		// one worker and capacity 2.
		if (degreeOfParallelism < 1) degreeOfParallelism = 1;
		if (boundedCapacity < degreeOfParallelism) boundedCapacity = degreeOfParallelism * 2;
		DegreeOfParallelism = degreeOfParallelism;

		_upload = upload;
		_onResult = onResult;
		_pauseGate = pauseGate;
		_queue = new BlockingCollection<MailCopyWorkItem>(boundedCapacity);
		_workers = new System.Threading.Thread[degreeOfParallelism];
		for (int i = 0; i < degreeOfParallelism; i++)
		{
			// Workers start at once and block in GetConsumingEnumerable until items arrive. As
			// background threads, they do not keep the process alive.
			var t = new System.Threading.Thread(WorkerLoop);
			t.IsBackground = true;
			t.Name = @"MailCopyWorker-" + i;
			_workers[i] = t;
			t.Start();
		}
	}

	public void Enqueue(MailCopyWorkItem item)
	{
		// Null items, and items offered after a stop or after adding is completed, are dropped
		// without being counted.
		if (item == null) return;
		if (_stop || _queue.IsAddingCompleted) return;
		// Cooperative pause gate: while the caller says we should pause AND
		// the queue hasn't been told to stop, hold here before adding the
		// item. This blocks the producer so no NEW items get enqueued during
		// a pause, while items already handed over to worker threads continue
		// uploading uninterrupted.
		if (_pauseGate != null)
		{
			try
			{
				while (!_stop && !_queue.IsAddingCompleted && _pauseGate())
					System.Threading.Thread.Sleep(200);
			}
			catch { /* gate is best-effort; never block enqueue forever */ }
			// A stop requested during the pause drops the waiting item.
			if (_stop || _queue.IsAddingCompleted) return;
		}
		try
		{
			// Add blocks while the bounded collection is full. _enqueued is incremented only after
			// Add succeeds.
			_queue.Add(item);
			System.Threading.Interlocked.Increment(ref _enqueued);
		}
		catch (InvalidOperationException)
		{
			// Adding was completed — toss the item; caller is already shutting down.
		}
	}

	/// <summary>
	/// Each thread consumes until adding is completed and the collection is empty. Upload
	/// exceptions become a failed result instead of ending the thread.
	/// </summary>
	private void WorkerLoop()
	{
		foreach (var item in _queue.GetConsumingEnumerable())
		{
			// After RequestStop, remaining items are still taken off the collection but skipped:
			// no upload, no count and no callback. Succeeded plus Failed can therefore end up
			// lower than Enqueued.
			if (_stop) continue;
			var r = new MailCopyResult { Item = item };
			try
			{
				_upload(item);
				r.Success = true;
				System.Threading.Interlocked.Increment(ref _succeeded);
			}
			catch (Exception ex)
			{
				r.Success = false;
				r.Error = ex.Message;
				System.Threading.Interlocked.Increment(ref _failed);
			}
			if (_onResult != null)
			{
				try { _onResult(r); } catch { /* never let callback kill the worker */ }
			}
		}
	}

	/// <summary>
	/// Only sets the flag. Uploads already running finish, and workers exit only after adding is
	/// completed.
	/// </summary>
	public void RequestStop()
	{
		_stop = true;
	}

	/// <summary>Mark producer-side done. Workers drain remaining items, then exit.</summary>
	public void CompleteAndWait()
	{
		// Join has no timeout, so this waits for every in-flight upload, including a slow one.
		try { _queue.CompleteAdding(); } catch { }
		if (_workers != null)
		{
			foreach (var w in _workers)
			{
				try { if (w != null) w.Join(); } catch { }
			}
		}
	}

	/// <summary>
	/// Closes adding if it is still open and disposes the collection without joining the workers;
	/// errors from either step are swallowed.
	/// </summary>
	public void Dispose()
	{
		try { if (!_queue.IsAddingCompleted) _queue.CompleteAdding(); } catch { }
		try { _queue.Dispose(); } catch { }
	}
}
