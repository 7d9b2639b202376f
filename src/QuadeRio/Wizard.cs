/*
 * Hosts the main window of a tool that reads Domino databases and prepares mail items with
 * Aspose.Email, and holds the helpers that turn raw Domino and attachment data into display text.
 * The constructor makes a fresh timestamped temp folder, then builds and lays out the controls in
 * a fixed order. Progress calls are relayed to a ProgressPanel set through SetListener and do
 * nothing until one is set. Static helpers shorten hierarchical names, build an HTML header table
 * from a document's items, give attachments a usable file name from their extension, MIME type or
 * leading bytes, and splice head markup into saved HTML files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using App.Icons;
using App.Strings;
namespace QuadeRio
{

    public partial class Wizard : System.Windows.Forms.Form
    {

        private bool externalLaunched;

        private Domino.NotesSession notesSession;

        private bool hasSecondaryMatch;

        private bool isPaused;

        private bool isExporting;

        public Domino.NotesDatabase dbLOTUS;

        private bool allowAccess;

        private bool allowPrint;

        public static Aspose.Email.AlternateView htmlView;

        public static Aspose.Email.LinkedResource imgLink;

        private int duplicateCount;

        private bool demoMode;

        private int fileCount;

        private TreeNode calendarsNode;

        private TreeNode secondaryNode;

        public int iTotalCalendars;

        private bool isComplete;

        string defaultTitle;

		string statusText;

		private Thread searchThread;

		private Thread monitorThread;

		private bool hasSelectedFile;

		/// <summary>
		/// Volatile, so a read on any thread sees the latest write without a lock; the same holds
		/// for the other volatile flags here.
		/// </summary>
		private volatile bool cancelRequested;

		private volatile bool stopRequested;

		private volatile int progressValue;

		private ProgressPanel listener;

		private bool hasErrors;

		private Icon appIcon;

		private int gridWidth;

		private int processedItems;

		private int errorCount;

		private int browserWidth;

		private int mailCount;

		private int contactCount;

		private int taskCount;

		private int noteCount;

		private int formWidth;

		private int attachmentCount;

		private int retryCount;

		private IContainer components;

		private OpenFileDialog openFileDialog;

		private FolderBrowserDialog folderDialog;

		private System.Windows.Forms.Label statusLabel;

		private SplitContainer mainSplitter;

		public TreeView treeViewLeftMenu;

		private DataGridView gridTasks;

		private TextBox searchBox;

		private Panel headerPanel;

		private System.Windows.Forms.Label pageLabel;

		private System.Windows.Forms.Label subtitleLabel;

		private System.Windows.Forms.Label fromLabel;

		private System.Windows.Forms.Label toLabel;

		private System.Windows.Forms.Label captionLabel5;

		private System.Windows.Forms.Label captionLabel;

		private System.Windows.Forms.Label captionLabel2;

		private System.Windows.Forms.Label captionLabel1;

		private Panel contentPanel;

		private TabControl mainTabs;

		private TabPage contentTab;

		private TextBox htmlSourceBox;

		private WebBrowser previewBrowser;

		private TabPage listTab;

		private ListBox itemList;

		private TextBox filterBox;

		private ImageList iconList;

		private PictureBox logoBox;

		private GroupBox optionsGroup;

		private ProgressBar progressBar;

		private System.Windows.Forms.Label progressLabel;

		private BackgroundWorker scanWorker;

		private TextBox countTextBox;

		private ToolStrip toolStrip;

		private ToolStripLabel exportLabel;

		private ToolStripLabel importLabel;

		private ToolStripLabel calendarLabel;

		private ToolStripLabel aboutLabel;

		private ToolStripLabel clearLabel;

		private ToolStripLabel refreshLabel;

		private PictureBox bannerBox;

		private Button browseButton;

		private ToolStripLabel closeLabel;

		private FolderBrowserDialog outputDialog;

		private System.Windows.Forms.Label captionLabel4;

		private System.Windows.Forms.Label noticeValueLabel;

		private ToolTip labelToolTip;

		private Button startButton;

		private bool isCompact;

		private bool isSettingsLoaded;

		private Splitter splitter;

		private ToolStripLabel printLabel;

		private ToolTip hintToolTip;

		private CheckBox includeAllCheckBox;

		private ToolTip errorToolTip;

		private const string NotReadMarker = "__nsf_not_read__";

		private volatile bool isProcessingNode;

		private bool isLoggingEnabled;

		private int maxCount;

		private int minCount;

		/// <summary>
		/// These path strings start empty rather than null, so Length checks and concatenation on
		/// them work before anything is assigned.
		/// </summary>
		private string basedir = string.Empty;

		private string outputFolder = string.Empty;

		private string logFileName = string.Empty;

		private string _logFilePath = string.Empty;

		private string strLogDirectoryPath = string.Empty;

		private string databaseFileName = string.Empty;

		/// <summary>
		/// The node Add1 created last; Add1 runs on the UI thread through Invoke and callers read
		/// this field right after the call returns.
		/// </summary>
		private TreeNode node;

		private bool isWaitingForSearch;

		/// <summary>
		/// Every progress helper below returns quietly while no panel has been set here.
		/// </summary>
		internal void SetListener(ProgressPanel panel) => listener = panel;

		/// <summary>
		/// Shows determinate progress sized to the view's entry count, and starts the performance
		/// timers first. A null view, or a COM call on EntryCount that throws, leaves the total at
		/// 0. The outer catch swallows any failure in the panel itself.
		/// </summary>
		private void MakeLotusTask(string message, Domino.NotesView view)
		{
			try
			{
				// Returning here also skips PerfTimers.StartTimers, so timers start only when a
				// panel exists.
				if (listener == null) { return; }
				int total = 0;
				try
				{
					if (view != null) { total = view.EntryCount; }
				}
				catch
				{

				}
				PerfTimers.StartTimers();
				listener.ShowProgress(message, total);
			}
			catch
			{

			}
		}

		/// <summary>
		/// Indeterminate progress for steps whose length is unknown.
		/// </summary>
		private void StartMarquee(string message)
		{
			if (listener != null) { listener.ShowMarquee(message); }
		}

		private void UpdateProgressMessage(string message)
		{
			if (listener != null) { listener.UpdateMessage(message); }
		}

		private void Progress()
		{
			if (listener != null) { listener.Advance(); }
		}

		/// <summary>
		/// Timings are reported even when no panel is set, and before the panel is hidden.
		/// </summary>
		private void FinishProgress()
		{
			PerfTimers.ReportTimings();
			if (listener != null) { listener.HideProgress(); }
		}

        bool isFirstRun = true;

		private string exportFolder = string.Empty;

		private string tempFolder = string.Empty;

		private string workFolder = string.Empty;

		private string appFolder = string.Empty;

		/// <summary>
		/// The collections below are created inline, so code can add to them without first checking
		/// for null.
		/// </summary>
		private List<Aspose.Email.Mapi.MapiTask> mapiTasks = new List<Aspose.Email.Mapi.MapiTask>();

		private LinkedList<Wizard.CheckCalendarDuplicate> pendingDuplicates = new LinkedList<Wizard.CheckCalendarDuplicate>();

		/// <summary>
		/// Starts at -1, outside any valid list index.
		/// </summary>
		private int selectedFolderIndex = -1;

		private string currentFolder = string.Empty;

		private string applicationTitle = string.Empty;

		private string lastError = string.Empty;

		private string messageCaption = string.Empty;

		private List<string> folderNames = new List<string>();

		private List<string> folderPaths = new List<string>();

		private List<int> folderIds = new List<int>();

		private ArrayList selectedItems = new ArrayList();

		private string lastAttachment = string.Empty;

		private string defaultFolder = string.Empty;

		private volatile bool isRecursive = true;

		private List<FolderInfoClass> folderInfos = new List<FolderInfoClass>();

		/// <summary>
		/// Readonly: the dictionary object itself is never replaced, only its entries change.
		/// </summary>
		private readonly Dictionary<string, Bitmap> iconCache = new Dictionary<string, Bitmap>();

		/// <summary>
		/// Builds the per-run temp folder, points the log paths at the storage root, then builds
		/// the form.
		/// </summary>
		public Wizard()
		{
			tempFolder = Path.GetTempPath();
			try
			{
				// The timestamp makes the folder name differ between runs; its format string comes
				// from the string table.
				string stamp = DateTime.Now.ToString(StringTable.LoadText615());
				tempFolder = tempFolder + StringTable.od() + StringTable.LoadText583() + stamp;
				try
				{
					if (!Directory.Exists(tempFolder))
					{
						Directory.CreateDirectory(tempFolder);
					}
					else
					{
						// An existing folder with the same name is deleted with its contents and
						// recreated, so each run starts with an empty folder. Any IO failure is
						// swallowed, leaving the path set even if the folder does not exist.
						Directory.Delete(tempFolder, true);
						Directory.CreateDirectory(tempFolder);
					}
				}
				catch
				{

				}
				// The suffix is added only after the create/delete step, so the folder on disk is
				// made from the shorter path.
				tempFolder += StringTable.BQ();
			}
			catch
			{

			}
			// The log files, and the sign-in tokens beside them, go to the program's own folder.
			strLogDirectoryPath = _logFilePath = logFileName = StoragePaths.GetRootPath();
			// Everything after this call works on the controls InitializeComponent creates, so it
			// must come first.
			InitializeComponent();
			FormTheme.ScaleFonts(this, 1f);
			FormTheme.FixLabelSizes(this);
			AddSplitter();
			LoadSettings();
			RefreshLayout();
			AddPrintLabel();
			SetupToolStripTooltips();
			NormalizeIconSizes();
			LoadSettings2();
			// Both handlers are attached to one event and run in the order they were added,
			// OnFormClosing before ConfirmClose.
			FormClosing += new FormClosingEventHandler(OnFormClosing);
			FormClosing += new FormClosingEventHandler(ConfirmClose);
		}

		/// <summary>
		/// Shortens a hierarchical name. Input that contains none of the three table markers comes
		/// back trimmed and unchanged. Otherwise the text is split on '/': the first segment
		/// starting with the bp marker is returned without its first three characters. If no
		/// segment starts that way, the first segment is used with everything up to its first '='
		/// removed; a first segment of K=Ann yields Ann.
		/// </summary>
		private static string GetCommonName(string name)
		{
			try
			{
				if (string.IsNullOrEmpty(name)) { return string.Empty; }
				string trimmed = name.Trim();
				if (trimmed.Length == 0) { return string.Empty; }
				if (trimmed.IndexOf(StringTable.bp(), StringComparison.OrdinalIgnoreCase) < 0
					&& trimmed.IndexOf(StringTable.aBj(), StringComparison.OrdinalIgnoreCase) < 0
					&& trimmed.IndexOf(StringTable.aBK(), StringComparison.OrdinalIgnoreCase) < 0)
				{
					return trimmed;
				}
				string[] parts = trimmed.Split(new char[] { '/' });
				for (int i = 0; i < parts.Length; i++)
				{
					string part = parts[i].Trim();
					if (part.StartsWith(StringTable.bp(), StringComparison.OrdinalIgnoreCase)) { return part.Substring(3).Trim(); }
				}
				if (parts.Length != 0)
				{
					string first = parts[0].Trim();
					int eq = first.IndexOf('=');
					// The eq + 1 < Length check keeps a segment that ends in '=' from becoming
					// empty; such a segment is returned as is.
					if (eq >= 0 && eq + 1 < first.Length) { first = first.Substring(eq + 1).Trim(); }
					if (first.Length > 0) { return first; }
				}
				return trimmed;
			}
			catch
			{
				// Any failure gives back the original input, or empty for null.
				return name == null ? string.Empty : name;
			}
		}

		/// <summary>
		/// Splits on both ',' and ';', shortens each entry and joins the non-empty results with the
		/// table separator. For a;;b the empty middle entry is dropped. If every entry shortens to
		/// empty, the trimmed input is returned instead.
		/// </summary>
		private static string GetCommonNames(string names)
		{
			try
			{
				if (string.IsNullOrEmpty(names)) { return string.Empty; }
				string[] parts = names.Split(new char[] { ',', ';' });
				StringBuilder result = new StringBuilder();
				for (int i = 0; i < parts.Length; i++)
				{
					string name = GetCommonName(parts[i]);
					if (name.Length != 0)
					{
						if (result.Length > 0) { result.Append(StringTable.dg()); }
						result.Append(name);
					}
				}
				if (result.Length == 0) { return names.Trim(); }
				return result.ToString();
			}
			catch
			{
				return names == null ? string.Empty : names;
			}
		}

		/// <summary>
		/// Never returns null. A null node, a null result or an XPath error all give the shared
		/// static configNodes list.
		/// </summary>
		private static XmlNodeList GetNodes(XmlNode node, string xpath)
		{
			try
			{
				if (node == null) { return configNodes; }
				XmlNodeList nodes = node.SelectNodes(xpath);
				return nodes == null ? configNodes : nodes;
			}
			catch
			{
				return configNodes;
			}
		}

		/// <summary>
		/// Replaces at most one occurrence per pair, in list order, scanning only forward from the
		/// end of the previous match. Example: text A-B with pairs (B,2) then (A,1): B is found at
		/// index 2, so the output is A-2 and start becomes 3. The search for A begins at 3, finds
		/// nothing, and A stays. A null replacement deletes the match. Pairs shorter than two
		/// entries, or with an empty search text, are skipped.
		/// </summary>
		private static string ReplaceFrmt(string text, List<string[]> replacements)
		{
			if (string.IsNullOrEmpty(text) || replacements == null || replacements.Count == 0) { return text; }
			try
			{
				StringBuilder result = new StringBuilder(text.Length + 64);
				int start = 0;
				for (int i = 0; i < replacements.Count; i++)
				{
					string[] pair = replacements[i];
					if (pair == null || pair.Length < 2) { continue; }
					string search = pair[0];
					string replacement = pair[1];
					if (string.IsNullOrEmpty(search)) { continue; }
					int found = text.IndexOf(search, start, StringComparison.Ordinal);
					if (found >= 0)
					{
						result.Append(text, start, found - start);
						if (replacement != null) { result.Append(replacement); }
						start = found + search.Length;
					}
				}
				// Copies whatever follows the last match. When nothing matched, start is still 0
				// and the whole text is copied.
				result.Append(text, start, text.Length - start);
				return result.ToString();
			}
			catch
			{
				return text;
			}
		}

		/// <summary>
		/// Tries five item names in a fixed order and returns the first value of the first item
		/// that has a non-empty one, or empty if none does.
		/// </summary>
		private static string GetFirstFieldValue(Domino.NotesDocument document)
		{
			string[] itemNames = new string[] { StringTable.Cr(), StringTable.CS(), StringTable.bQ(), StringTable.bq(), StringTable.Po() };
			for (int i = 0; i < itemNames.Length; i++)
			{
				Domino.NotesItem item = null;
				try
				{
					item = document.GetFirstItem(itemNames[i]);
					if (item == null || item.Text == null) { continue; }
					string value = TakeFirstValue(item.Text.ToString());
					if (value.Length > 0) { return value; }
				}
				catch
				{

				}
				finally
				{
					// The finally block also runs on the continue above, so every fetched item is
					// released whichever branch is taken.
					ReleaseCom(item);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Keeps the text before the first ';', trimmed; x ; y gives x.
		/// </summary>
		private static string TakeFirstValue(string text)
		{
			try
			{
				if (string.IsNullOrEmpty(text)) { return string.Empty; }
				int sep = text.IndexOf(';');
				if (sep >= 0) { text = text.Substring(0, sep); }
				return text.Trim();
			}
			catch
			{
				return text == null ? string.Empty : text;
			}
		}

		/// <summary>
		/// Counts the ';'-separated values as separators plus one, so a;b; counts 3, trailing empty
		/// value included. Null or empty gives 0.
		/// </summary>
		private static int CountValues(string text)
		{
			try
			{
				if (string.IsNullOrEmpty(text)) { return 0; }
				int count = 1;
				for (int i = 0; i < text.Length; i++)
				{
					if (text[i] == ';') { count++; }
				}
				return count;
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Returns the item's trimmed text, or empty when the item is missing or any COM call
		/// throws. The item is released in either case.
		/// </summary>
		private static string GetItemText(Domino.NotesDocument document, string itemName)
		{
			Domino.NotesItem item = null;
			try
			{
				item = document.GetFirstItem(itemName);
				if (item == null || item.Text == null) { return string.Empty; }
				return item.Text.ToString().Trim();
			}
			catch
			{
				return string.Empty;
			}
			finally
			{
				ReleaseCom(item);
			}
		}

		/// <summary>
		/// Byte-wise search that folds only ASCII A–Z to lower case on both sides. A pattern
		/// character above 255 can never equal a byte, so it never matches. A negative start is
		/// treated as 0. Example: bytes of aBc with text bc match at position 1.
		/// </summary>
		private static int IndexOfIgnoreCase(byte[] data, string text, int start)
		{
			try
			{
				if (data == null || string.IsNullOrEmpty(text)) { return -1; }
				int length = text.Length;
				for (int pos = start < 0 ? 0 : start; pos + length <= data.Length; pos++)
				{
					int i = 0;
					for (; i < length; i++)
					{
						int b = data[pos + i];
						if (b >= 'A' && b <= 'Z') { b += 32; }
						int c = text[i];
						if (c >= 'A' && c <= 'Z') { c += 32; }
						if (b != c) { break; }
					}
					if (i == length) { return pos; }
				}
			}
			catch
			{

			}
			return -1;
		}

		/// <summary>
		/// Inserts the aBL text plus HtmlBuilder.RenderHead() into an HTML file on disk. The file
		/// is left alone when the aBk text already occurs anywhere in it, case-insensitively.
		/// Missing, empty or unreadable files, and any write error, are silently ignored.
		/// </summary>
		private static void InsertHeadMarker(string path)
		{
			try
			{
				if (string.IsNullOrEmpty(path) || !File.Exists(path)) { return; }
				byte[] data = File.ReadAllBytes(path);
				if (data == null || data.Length == 0) { return; }
				if (IndexOfIgnoreCase(data, StringTable.aBk(), 0) >= 0) { return; }
				// ASCII encoding turns any non-ASCII character in the inserted text into '?'.
				byte[] marker = Encoding.ASCII.GetBytes(StringTable.aBL() + HtmlBuilder.RenderHead());
				int insertPos = -1;
				int pos;
				// A match counts only when the byte five positions past it is '>' or whitespace;
				// other matches are skipped and the search continues one byte further on.
				for (pos = IndexOfIgnoreCase(data, StringTable.aBl(), 0); pos >= 0; pos = IndexOfIgnoreCase(data, StringTable.aBl(), pos + 1))
				{
					int afterTag = pos + 5;
					if (afterTag < data.Length)
					{
						int b = data[afterTag];
						if (b == '>' || b == ' ' || b == '\t' || b == '\r' || b == '\n')
						{
							insertPos = pos;
							break;
						}
					}
				}
				if (insertPos >= 0)
				{
					// Moves insertion to just past the next '>'. With a match at 10 and '>' at 16,
					// the markup goes in at 17. If no '>' follows, the position passes the end and
					// is clamped so the markup is appended.
					while (insertPos < data.Length && data[insertPos] != '>') { insertPos++; }
					insertPos++;
					if (insertPos > data.Length) { insertPos = data.Length; }
				}
				else
				{
					insertPos = 0;
					// Without a usable match the markup goes at the very start, after a leading EF
					// BB BF sequence when there is one.
					if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF) { insertPos = 3; }
				}
				byte[] updated = new byte[data.Length + marker.Length];
				Buffer.BlockCopy(data, 0, updated, 0, insertPos);
				Buffer.BlockCopy(marker, 0, updated, insertPos, marker.Length);
				Buffer.BlockCopy(data, insertPos, updated, insertPos + marker.Length, data.Length - insertPos);
				File.WriteAllBytes(path, updated);
			}
			catch
			{

			}
		}

		/// <summary>
		/// Looks only at the part after the last '\' or '/'. It is true when that part has a dot
		/// that is neither first nor last, followed by 1 to 8 ASCII letters or digits that include
		/// at least one letter. report.pdf is true; .cfg (dot first), v1.2 (no letter) and a.b-c
		/// (hyphen) are false.
		/// </summary>
		private static bool HasExtension(string path)
		{
			try
			{
				if (string.IsNullOrEmpty(path)) { return false; }
				string trimmed = path.Trim();
				int lastSep = trimmed.LastIndexOfAny(new char[] { '\\', '/' });
				string fileName = lastSep >= 0 ? trimmed.Substring(lastSep + 1) : trimmed;
				int lastDot = fileName.LastIndexOf('.');
				if (lastDot <= 0 || lastDot == fileName.Length - 1) { return false; }
				string ext = fileName.Substring(lastDot + 1);
				if (ext.Length > 8) { return false; }
				bool hasLetter = false;
				for (int c = 0; c < ext.Length; c++)
				{
					char ch = ext[c];
					bool isLetter = (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z');
					bool isDigit = ch >= '0' && ch <= '9';
					if (!(isLetter || isDigit)) { return false; }
					if (isLetter) { hasLetter = true; }
				}
				return hasLetter;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Lowercases the extension, strips any leading dots and accepts 1 to 8 ASCII letters or
		/// digits; unlike HasExtension, digits alone pass. Anything else gives empty. Accepted text
		/// gets the table prefix from e(), so ..PDF becomes that prefix plus pdf.
		/// </summary>
		private static string NormalizeExtension(string extension)
		{
			try
			{
				if (string.IsNullOrEmpty(extension)) { return string.Empty; }
				string ext = extension.Trim().ToLowerInvariant();
				while (ext.Length > 0 && ext[0] == '.') { ext = ext.Substring(1); }
				if (ext.Length == 0 || ext.Length > 8) { return string.Empty; }
				for (int i = 0; i < ext.Length; i++)
				{
					char ch = ext[i];
					bool isLetter = ch >= 'a' && ch <= 'z';
					bool isDigit = ch >= '0' && ch <= '9';
					if (!(isLetter || isDigit)) { return string.Empty; }
				}
				return StringTable.e() + ext;
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Lowercases the MIME type and drops any parameters after ';', then looks it up in a flat
		/// array of alternating key and result. Several keys share one result. No match gives
		/// empty.
		/// </summary>
		private static string ExtFromMimeType(string mimeType)
		{
			try
			{
				if (string.IsNullOrEmpty(mimeType)) { return string.Empty; }
				string m = mimeType.Trim().ToLowerInvariant();
				int semi = m.IndexOf(';');
				if (semi >= 0) { m = m.Substring(0, semi).Trim(); }
				string[] map = new string[]
				{
					StringTable.pI(), StringTable.Ql(),
					StringTable.aBM(), StringTable.CJ(),
					StringTable.aBm(), StringTable.bv(),
					StringTable.aBN(), StringTable.Pj(),
					StringTable.aBn(), StringTable.qb(),
					StringTable.aBO(), StringTable.QZ(),
					StringTable.aBo(), StringTable.QZ(),
					StringTable.aBP(), StringTable.Cb(),
					StringTable.aBp(), StringTable.Cb(),
					StringTable.aBQ(), StringTable.Cb(),
					StringTable.aBq(), StringTable.qb(),
					StringTable.aBR(), StringTable.aBr(),
					StringTable.aBS(), StringTable.QZ(),
					StringTable.aBs(), StringTable.Qw(),
					StringTable.aBT(), StringTable.Qz(),
					StringTable.aBt(), StringTable.aBU(),
					StringTable.aBu(), StringTable.aBV(),
					StringTable.aBv(), StringTable.LoadText526(),
					StringTable.aBW(), StringTable.aBw(),
					StringTable.aBX(), StringTable.aBx(),
					StringTable.aBY(), StringTable.aBy(),
					StringTable.aBZ(), StringTable.aBz(),
					StringTable.abA(), StringTable.aba(),
					StringTable.abB(), StringTable.qV(),
					StringTable.abb(), StringTable.qV(),
					StringTable.abC(), StringTable.abc(),
					StringTable.abD(), StringTable.abd(),
					StringTable.abE(), StringTable.abe(),
					StringTable.abF(), StringTable.abe(),
					StringTable.abf(), StringTable.abG(),
					StringTable.abg(), StringTable.Ci(),
					StringTable.pM(), StringTable.abH(),
					StringTable.abh(), StringTable.abH(),
					StringTable.abI(), StringTable.abH(),
					StringTable.abi(), StringTable.ql(),
					StringTable.abJ(), StringTable.qk(),
					StringTable.abj(), StringTable.qK(),
					StringTable.abK(), StringTable.qK(),
					StringTable.abk(), StringTable.abL(),
					StringTable.abl(), StringTable.abM(),
					StringTable.abm(), StringTable.abM(),
					StringTable.abN(), StringTable.abn(),
					StringTable.abO(), StringTable.abo(),
					StringTable.abP(), StringTable.abp(),
					StringTable.abQ(), StringTable.abq(),
					StringTable.abR(), StringTable.abq(),
					StringTable.abr(), StringTable.abS(),
					StringTable.abs(), StringTable.abT()
				};
				// Stepping by two with i + 1 < Length reads only whole key/result pairs.
				for (int i = 0; i + 1 < map.Length; i += 2)
					if (string.CompareOrdinal(m, map[i]) == 0) { return map[i + 1]; }
			}
			catch
			{

			}
			return string.Empty;
		}

		/// <summary>
		/// Picks an extension from the leading bytes. Fixed signatures are tried in order and the
		/// first that matches wins, so their order decides overlaps. Buffers shorter than two bytes
		/// give empty. Failing all binary checks, leading whitespace (and an EF BB BF prefix) is
		/// skipped and the start is compared against a few lower-case text signatures.
		/// </summary>
		private static string ExtFromMagicBytes(byte[] data)
		{
			try
			{
				if (data == null || data.Length < 2) { return string.Empty; }
				if (HasSignature(data, 0, new byte[] { 0x25, 0x50, 0x44, 0x46 })) { return StringTable.Qw(); }
				if (HasSignature(data, 0, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A })) { return StringTable.ql(); }
				if (HasSignature(data, 0, new byte[] { 0xFF, 0xD8, 0xFF })) { return StringTable.abH(); }
				if (HasSignature(data, 0, new byte[] { 0x47, 0x49, 0x46, 0x38 })) { return StringTable.qk(); }
				if (HasSignature(data, 0, new byte[] { 0x49, 0x49, 0x2A, 0x00 }) || HasSignature(data, 0, new byte[] { 0x4D, 0x4D, 0x00, 0x2A })) { return StringTable.abL(); }
				if (HasSignature(data, 0, new byte[] { 0x42, 0x4D })) { return StringTable.qK(); }
				if (HasSignature(data, 0, new byte[] { 0x00, 0x00, 0x01, 0x00 })) { return StringTable.abM(); }
				if (HasSignature(data, 0, new byte[] { 0x7B, 0x5C, 0x72, 0x74, 0x66 })) { return StringTable.QZ(); }
				if (HasSignature(data, 0, new byte[] { 0x52, 0x61, 0x72, 0x21 })) { return StringTable.abc(); }
				if (HasSignature(data, 0, new byte[] { 0x37, 0x7A, 0xBC, 0xAF, 0x27, 0x1C })) { return StringTable.abd(); }
				if (HasSignature(data, 0, new byte[] { 0x1F, 0x8B })) { return StringTable.abe(); }
				if (HasSignature(data, 0, new byte[] { 0x25, 0x21, 0x50, 0x53 })) { return StringTable.abG(); }
				if (HasSignature(data, 0, new byte[] { 0x4F, 0x67, 0x67, 0x53 })) { return StringTable.abt(); }
				if (HasSignature(data, 0, new byte[] { 0x49, 0x44, 0x33 })) { return StringTable.abp(); }
				// This four-byte container header is told apart by a second signature at offset 8.
				// When none of the three matches, checking goes on with the later signatures.
				if (HasSignature(data, 0, new byte[] { 0x52, 0x49, 0x46, 0x46 }))
				{
					if (HasSignature(data, 8, new byte[] { 0x57, 0x41, 0x56, 0x45 })) { return StringTable.abq(); }
					if (HasSignature(data, 8, new byte[] { 0x41, 0x56, 0x49, 0x20 })) { return StringTable.abT(); }
					if (HasSignature(data, 8, new byte[] { 0x57, 0x45, 0x42, 0x50 })) { return StringTable.abo(); }
				}
				// The only check at offset 4; it runs whatever the first four bytes are.
				if (HasSignature(data, 4, new byte[] { 0x66, 0x74, 0x79, 0x70 })) { return StringTable.abS(); }
				// For this header the whole buffer is searched for three marker texts, in order,
				// to choose a more specific result. With none found, the generic result qV is
				// returned.
				if (HasSignature(data, 0, new byte[] { 0x50, 0x4B, 0x03, 0x04 }))
				{
					if (IndexOfText(data, StringTable.abU()) >= 0) { return StringTable.aBw(); }
					if (IndexOfText(data, StringTable.abu()) >= 0) { return StringTable.aBx(); }
					if (IndexOfText(data, StringTable.abV()) >= 0) { return StringTable.aBy(); }
					return StringTable.qV();
				}
				int pos = 0;
				if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF) { pos = 3; }
				while (pos < data.Length && (data[pos] == ' ' || data[pos] == '\t' || data[pos] == '\r' || data[pos] == '\n')) { pos++; }
				if (HasTextSignature(data, pos, StringTable.abv()) || HasTextSignature(data, pos, StringTable.abW()) || HasTextSignature(data, pos, StringTable.aBl()) || HasTextSignature(data, pos, StringTable.abw())) { return StringTable.Ql(); }
				if (HasTextSignature(data, pos, StringTable.abX())) { return StringTable.bv(); }
				if (HasTextSignature(data, pos, StringTable.abx())) { return StringTable.Cb(); }
				if (HasTextSignature(data, pos, StringTable.abY())) { return StringTable.qb(); }
			}
			catch
			{

			}
			return string.Empty;
		}

		/// <summary>
		/// False whenever the signature would run past the end of the data, so short buffers never
		/// throw here.
		/// </summary>
		private static bool HasSignature(byte[] data, int offset, byte[] signature)
		{
			try
			{
				if (data == null || signature == null || offset < 0 || offset + signature.Length > data.Length) { return false; }
				for (int i = 0; i < signature.Length; i++)
				{
					if (data[offset + i] != signature[i]) { return false; }
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Only the data bytes are folded to lower case, so a signature matches only if it is
		/// written in lower case.
		/// </summary>
		private static bool HasTextSignature(byte[] data, int offset, string signature)
		{
			try
			{
				if (data == null || string.IsNullOrEmpty(signature) || offset < 0 || offset + signature.Length > data.Length) { return false; }
				for (int i = 0; i < signature.Length; i++)
				{
					int b = data[offset + i];
					if (b >= 'A' && b <= 'Z') { b += 32; }
					if (b != signature[i]) { return false; }
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Tries every start position in turn, so the cost grows with data length times text
		/// length.
		/// </summary>
		private static int IndexOfText(byte[] data, string text)
		{
			try
			{
				if (data == null || string.IsNullOrEmpty(text)) { return -1; }
				for (int pos = 0; pos + text.Length <= data.Length; pos++)
				{
					if (HasTextSignature(data, pos, text)) { return pos; }
				}
			}
			catch
			{

			}
			return -1;
		}

		/// <summary>
		/// Keeps a name that already has an extension. Otherwise, in order: the given extension,
		/// the MIME type lookup, the leading bytes, then the aby default. A blank name becomes the
		/// cd default first.
		/// </summary>
		private static string BuildAttachmentFileName(string name, string extension, string mimeType, byte[] data)
		{
			try
			{
				string fileName = name == null ? string.Empty : name.Trim();
				if (fileName.Length == 0) { fileName = StringTable.cd(); }
				if (HasExtension(fileName)) { return fileName; }
				string ext = NormalizeExtension(extension);
				if (ext.Length == 0) { ext = ExtFromMimeType(mimeType); }
				if (ext.Length == 0) { ext = ExtFromMagicBytes(data); }
				if (ext.Length == 0) { ext = StringTable.aby(); }
				return fileName + ext;
			}
			catch
			{
				return name == null ? StringTable.cd() : name;
			}
		}

		/// <summary>
		/// Builds label/value rows for the header table. The first start value, and the end value
		/// when it differs, form the date row. The count of ';'-separated start values, raised to
		/// minimumCount, drives the repeat row. For startText d1;d2;d3 the date row is d1, count is
		/// 3, and the repeat row gives 3 plus aCA, then aCa and the normalized d3. With one value
		/// and a non-empty last, the repeat row is aCb plus last.
		/// </summary>
		private static List<string[]> BuildHeaderFields(string startText, string endText, int minimumCount, string lastText, string detail1, string detail2, string detail3, string detail4)
		{
			List<string[]> fields = new List<string[]>();
			try
			{
				string when = NormalizeDate(TakeFirstValue(startText));
				string until = NormalizeDate(TakeFirstValue(endText));
				if (until.Length > 0 && string.CompareOrdinal(until, when) != 0) { when = when + StringTable.abZ() + until; }
				AddPair(fields, StringTable.abz(), when);
				int count = CountValues(startText);
				if (minimumCount > count) { count = minimumCount; }
				string last = lastText;
				try
				{
					int lastSep = startText == null ? -1 : startText.LastIndexOf(';');
					// A last value in startText replaces the lastText argument; text with no ';'
					// keeps the argument.
					if (lastSep >= 0 && lastSep + 1 < startText.Length) { last = NormalizeDate(startText.Substring(lastSep + 1)); }
				}
				catch
				{

				}
				if (count > 1)
				{
					string repeat = count.ToString(StringTable.CachedString976()) + StringTable.aCA();
					if (last.Length > 0) { repeat = repeat + StringTable.aCa() + last; }
					AddPair(fields, StringTable.aCB(), repeat);
				}
				else if (last.Length > 0)
				{
					AddPair(fields, StringTable.aCB(), StringTable.aCb() + last);
				}
				AddPair(fields, StringTable.aCC(), detail1);
				AddPair(fields, StringTable.aCc(), detail2);
				AddPair(fields, StringTable.aCD(), detail3);
				AddPair(fields, StringTable.aCd(), detail4);
			}
			catch
			{

			}
			return fields;
		}

		/// <summary>
		/// Blank values add no row, so callers can pass missing items without checking them.
		/// </summary>
		private static void AddPair(List<string[]> fields, string label, string value)
		{
			try
			{
				if (fields == null || string.IsNullOrEmpty(value)) { return; }
				string trimmed = value.Trim();
				if (trimmed.Length == 0) { return; }
				fields.Add(new string[] { label, trimmed });
			}
			catch
			{

			}
		}

		/// <summary>
		/// Joins the non-empty formatted addresses with the same separator GetCommonNames uses.
		/// </summary>
		private static string FormatAddressList(Aspose.Email.MailAddressCollection addresses)
		{
			try
			{
				if (addresses == null || addresses.Count == 0) { return string.Empty; }
				StringBuilder result = new StringBuilder();
				for (int i = 0; i < addresses.Count; i++)
				{
					string text = FormatAddress(addresses[i]);
					if (text.Length != 0)
					{
						if (result.Length > 0) { result.Append(StringTable.dg()); }
						result.Append(text);
					}
				}
				return result.ToString();
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Prefers the display name, shortened by GetCommonName, and falls back to the bare
		/// address.
		/// </summary>
		private static string FormatAddress(Aspose.Email.MailAddress address)
		{
			try
			{
				if (address == null) { return string.Empty; }
				string displayName = address.DisplayName == null ? string.Empty : address.DisplayName.Trim();
				if (displayName.Length > 0) { return GetCommonName(displayName); }
				return address.Address == null ? string.Empty : address.Address.Trim();
			}
			catch
			{
				return string.Empty;
			}
		}

		private static void DisposeQuietly(object value)
		{
			try
			{
				IDisposable disposable = value as IDisposable;
				if (disposable != null) { disposable.Dispose(); }
			}
			catch
			{

			}
		}

		/// <summary>
		/// Only runtime-callable wrappers are released. ReleaseComObject decrements the wrapper's
		/// reference count, so a released object must not be used afterwards.
		/// </summary>
		private static void ReleaseCom(object value)
		{
			try
			{
				if (value == null) { return; }
				if (!Marshal.IsComObject(value)) { return; }
				Marshal.ReleaseComObject(value);
			}
			catch
			{

			}
		}

		/// <summary>
		/// The four replacements run in a fixed order, and each later one also sees the text the
		/// earlier ones produced.
		/// </summary>
		private static string HtmlEncode(string text)
		{
			if (string.IsNullOrEmpty(text)) { return string.Empty; }
			return text.Replace(StringTable.CachedString1182(), StringTable.aCE()).Replace(StringTable.Mn(), StringTable.RG()).Replace(StringTable.MP(), StringTable.Rg()).Replace(StringTable.Bz(), StringTable.aCe());
		}

		/// <summary>
		/// Encodes a plain-text body for the preview and turns its line breaks into HTML breaks.
		/// </summary>
		private static string ConvertTextBodyToHtml(string text)
		{
			// Environment.NewLine is replaced before lone "\n", so a Windows CRLF becomes one
			// break, not two.
			return HtmlEncode(text).Replace(Environment.NewLine, StringTable.Oj()).Replace("\n", StringTable.Oj());
		}

		/// <summary>
		/// Label and value are both encoded; a row with an empty value is skipped.
		/// </summary>
		private static void AppendHeaderRow(StringBuilder html, string label, string value)
		{
			if (html == null || string.IsNullOrEmpty(value)) { return; }
			html.Append(StringTable.aCF());
			html.Append(StringTable.aCf());
			html.Append(HtmlEncode(label));
			html.Append(StringTable.aCG());
			html.Append(HtmlEncode(value));
			html.Append(StringTable.aCg());
		}

		/// <summary>
		/// Uses the start item (bQ) when present; otherwise two alternative date items and a name
		/// list fill the table. With none of the three, no table is produced. In the start branch
		/// the detail row comes from the first non-empty of three items, and three name lists are
		/// shortened. Any COM or formatting error gives empty.
		/// </summary>
		private static string BuildHeaderHtml(Domino.NotesDocument document)
		{
			try
			{
				if (document == null) { return string.Empty; }
				string startText = GetItemText(document, StringTable.bQ());
				string firstAltText = GetItemText(document, StringTable.bq());
				string secondAltText = GetItemText(document, StringTable.Po());
				bool hasStart = startText.Length > 0;
				bool hasAlternative = !hasStart && (firstAltText.Length > 0 || secondAltText.Length > 0);
				if (!hasStart && !hasAlternative) { return string.Empty; }
				StringBuilder html = new StringBuilder(512);
				html.Append(StringTable.aCH());
				html.Append(StringTable.aCh());
				html.Append(StringTable.aCI());
				if (hasStart)
				{
					string detail = GetItemText(document, StringTable.bU());
					if (detail.Length == 0) { detail = GetItemText(document, StringTable.bu()); }
					if (detail.Length == 0) { detail = GetItemText(document, StringTable.aCi()); }
					// A minimumCount of 0 and an empty lastText let the repeat row depend on
					// startText alone.
					List<string[]> fields = BuildHeaderFields(startText, GetItemText(document, StringTable.bT()), 0, string.Empty, detail,
						GetCommonNames(GetItemText(document, StringTable.aCJ())),
						GetCommonNames(GetItemText(document, StringTable.aCj())),
						GetCommonNames(GetItemText(document, StringTable.aCK())));
					for (int i = 0; i < fields.Count; i++)
					{
						AppendHeaderRow(html, fields[i][0], fields[i][1]);
					}
				}
				else
				{
					AppendHeaderRow(html, StringTable.aCk(), NormalizeDate(TakeFirstValue(firstAltText)));
					AppendHeaderRow(html, StringTable.aCL(), NormalizeDate(TakeFirstValue(secondAltText)));
					AppendHeaderRow(html, StringTable.aCl(), GetCommonNames(GetItemText(document, StringTable.aCM())));
				}
				html.Append(StringTable.aCm());
				return html.ToString();
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// DateTime.MinValue and MaxValue mean no date and give empty. Other values use the same
		/// aCN format as NormalizeDate, so both produce matching text.
		/// </summary>
		private static string FormatDate(DateTime value)
		{
			try
			{
				if (value == DateTime.MinValue || value == DateTime.MaxValue) { return string.Empty; }
				return value.ToString(StringTable.aCN());
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// For text with a '&lt;' that ends in the MP mark, returns the part before the last '&lt;'
		/// with one pair of surrounding Bz marks removed. If that part is empty, it returns what
		/// lies between the '&lt;' and the final character. Otherwise it returns the trimmed text
		/// with surrounding Bz marks removed.
		/// </summary>
		private static string GetDisplayName(string text)
		{
			try
			{
				if (string.IsNullOrEmpty(text)) { return string.Empty; }
				string trimmed = text.Trim();
				int open = trimmed.LastIndexOf('<');
				if (open >= 0 && trimmed.EndsWith(StringTable.MP()))
				{
					string name = trimmed.Substring(0, open).Trim();
					if (name.Length >= 2 && name.StartsWith(StringTable.Bz()) && name.EndsWith(StringTable.Bz())) { name = name.Substring(1, name.Length - 2).Trim(); }
					if (name.Length > 0) { return name; }
					return trimmed.Substring(open + 1, trimmed.Length - open - 2).Trim();
				}
				if (trimmed.Length >= 2 && trimmed.StartsWith(StringTable.Bz()) && trimmed.EndsWith(StringTable.Bz())) { trimmed = trimmed.Substring(1, trimmed.Length - 2).Trim(); }
				return trimmed;
			}
			catch
			{
				return text == null ? string.Empty : text;
			}
		}

		/// <summary>
		/// DateTime.TryParse uses the current culture. Text it cannot parse comes back trimmed,
		/// unchanged.
		/// </summary>
		private static string NormalizeDate(string text)
		{
			try
			{
				if (string.IsNullOrEmpty(text)) { return string.Empty; }
				string trimmed = text.Trim();
				if (trimmed.Length == 0) { return string.Empty; }
				DateTime parsed;
				if (DateTime.TryParse(trimmed, out parsed)) { return parsed.ToString(StringTable.aCN()); }
				return trimmed;
			}
			catch
			{
				return text == null ? string.Empty : text;
			}
		}

		/// <summary>
		/// Adds the notice caption and value labels once. Later calls return because captionLabel4
		/// is set. Font and colors are copied from existing labels, so those must exist; position
		/// and size are not set here.
		/// </summary>
		private void AddNoticeLabels()
		{
			try
			{
				if (captionLabel4 != null || contentPanel == null || captionLabel == null || subtitleLabel == null) { return; }
				System.Windows.Forms.Label noticeCaption = new System.Windows.Forms.Label();
				noticeCaption.Name = StringTable.aCn();
				noticeCaption.Text = StringTable.aCO();
				noticeCaption.Font = captionLabel.Font;
				noticeCaption.ForeColor = captionLabel.ForeColor;
				noticeCaption.BackColor = Color.Transparent;
				System.Windows.Forms.Label noticeValue = new System.Windows.Forms.Label();
				noticeValue.Name = StringTable.aCo();
				noticeValue.Text = string.Empty;
				noticeValue.Font = subtitleLabel.Font;
				noticeValue.ForeColor = subtitleLabel.ForeColor;
				noticeValue.BackColor = Color.Transparent;
				contentPanel.Controls.Add(noticeCaption);
				contentPanel.Controls.Add(noticeValue);
				captionLabel4 = noticeCaption;
				noticeValueLabel = noticeValue;
			}
			catch
			{

			}
		}

		/// <summary>
		/// Only ever widens the left panel of mainSplitter.
		/// </summary>
		private void EnsureLeftPanelWidth()
		{
			try
			{
				if (mainSplitter == null) { return; }
				float currentDpiScale = 1f;
				try
				{
					// Scale is DPI over 96; if the graphics call fails it stays 1. At 144 DPI, 330
					// becomes 495.
					using (Graphics gfx = CreateGraphics()) { currentDpiScale = (float)gfx.DpiY / 96f; }
				}
				catch
				{

				}
				int leftMinSize = (int)Math.Round((double)(330 * currentDpiScale));
				try
				{
					if (treeViewLeftMenu != null && treeViewLeftMenu.Parent != null)
					{
						// Only the first TreeSearchPanel sibling counts. Its ButtonsWidth raises
						// the minimum when larger.
						foreach (object sibling in treeViewLeftMenu.Parent.Controls)
						{
							TreeSearchPanel searchPanel = sibling as TreeSearchPanel;
							if (searchPanel != null)
							{
								if (searchPanel.ButtonsWidth > leftMinSize) { leftMinSize = searchPanel.ButtonsWidth; }
								break;
							}
						}
					}
				}
				catch
				{

				}
				if (leftMinSize <= mainSplitter.SplitterDistance) { return; }
				// Caps the width so the right panel keeps its minimum size. Width 800,
				// Panel2MinSize 300 and SplitterWidth 4 give a cap of 496.
				int maxSplitter = mainSplitter.Width - mainSplitter.Panel2MinSize - mainSplitter.SplitterWidth;
				if (leftMinSize > maxSplitter) { leftMinSize = maxSplitter; }
				// If the cap falls below the current distance, nothing changes, so the panel never
				// shrinks.
				if (leftMinSize > mainSplitter.SplitterDistance) { mainSplitter.SplitterDistance = leftMinSize; }
			}
			catch
			{

			}
		}


    }
}
