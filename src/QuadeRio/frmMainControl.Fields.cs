using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Microsoft.Identity.Client;

namespace QuadeRio
{
    /// <summary>
    /// State of the conversion window: what the main window hands over before ShowDialog, the
    /// run state of the workers and the account sign-in, and the controls the code builds at run
    /// time. The controls of the designer are declared in frmMainControl.Designer.cs.
    /// </summary>
    public partial class frmMainControl : Form
    {
        /// <summary>
        /// Builds the window. The main window fills the selection fields before ShowDialog, so the
        /// pages are laid out in OnFormLoad rather than here.
        /// </summary>
        public frmMainControl()
        {
            InitializeComponent();
            mainTabControl.SelectedIndexChanged += new EventHandler(OnTabSelectedChanged);
            FormClosing += new FormClosingEventHandler(ConfirmClose);
        }

        // ----- Set by the main window before ShowDialog -----
        internal List<string> ListSelectedPath = new List<string>();
        internal List<string> ListSelectedTags = new List<string>();
        /// <summary>Source files of the selected folders, each once (paths as objects, read with ToString()).</summary>
        internal ArrayList srcMboxFiles = new ArrayList();
        /// <summary>User names taken from the source file names, for the users grid.</summary>
        internal List<string> MdaemonUsers = new List<string>();
        internal bool blIncludeAllDocuments;
        internal bool blProfessionalEd;
        internal bool blEnterpriseEd;
        internal bool blDemo;
        internal bool blOnlineActivation;
        internal string strApplicationTitle = string.Empty;
        internal string strInstallationPath = string.Empty;
        internal string strMessageBoxCaption = string.Empty;
        internal string strSourceDirectory = string.Empty;
        internal string strLogDirectoryPath = string.Empty;
        internal string strTemporaryPath = string.Empty;
        internal string strRegisteredEmailAddress = string.Empty;
        internal string strPlanId = string.Empty;
        internal string strCloneMode = string.Empty;
        internal string strActivationMode = string.Empty;
        internal string strLicenseKey = string.Empty;

        // ----- Choice of target, format and mode -----
        /// <summary>Index of the selected target in listComboBox; every plan test reads it.</summary>
        internal int planCode;
        /// <summary>Output route: StringTable.YN() for a folder, LoadText614() for a single file.</summary>
        internal string saveMode = string.Empty;
        internal string outputKind = string.Empty;
        internal string outputPath = string.Empty;
        internal int selectedFormatIndex;
        internal int selectedOptionIndex;
        internal int layoutIndex;
        internal string profileFile = string.Empty;
        internal string profilePath = string.Empty;
        internal bool profileFound;
        internal string reportArguments = string.Empty;

        // ----- Workers and locks -----
        internal Thread workerThread;
        private Thread testThread;
        private readonly object syncRoot = new object();
        private readonly object syncLock = new object();
        private readonly object secretRefreshLock = new object();
        private readonly object aux = new object();
        private readonly SemaphoreSlim bie = new SemaphoreSlim(1, 1);
        private List<string> selectedPaths = new List<string>();
        internal bool isRunning;
        internal bool abortRequested;
        private bool closeConfirmed;
        private object pendingItem;
        internal List<MapiTask> parsedTasks = new List<MapiTask>();
        private IncrementalStore activeStore;
        private IncrementalStore fallbackStore;

        // ----- Counters of a run -----
        internal int infoCount, skippedCount, errorCount, noticeCount, failedCount, invalidCount, savedCount, activityCount;
        internal int duplicateNoticeCount, skipNoticeCount, fallbackCount, checkCounter;
        private int savedCount2, logLineCount, prunePending;
        private string reportName = string.Empty, reportTag = string.Empty, currentFolder = string.Empty;
        private int currentFolderIndex;
        internal string firstSubject = string.Empty;
        internal bool compactRequested;
        private long maxManagedBytes;
        private bool memoryLimitSet, layoutBusy;
        /// <summary>Memory guard shared by all workers: the id of the thread holding the turn, and its counters.</summary>
        private static int memoryOwnerThread, waitCount, warnGuard, warningStreak, rejectedEntries;
        private static long lastManagedBytes, maxPrivateBytes;
        private static bool lowMemoryMode;
        private int limitMb, secondLimitMb;
        private string watchedPath = string.Empty, lastTargetPath = string.Empty;

        // ----- Accounts: sign-in and the mailbox lists -----
        internal IEWSClient Client;
        internal Aspose.Email.PersonalInfo.Contact[] Mailboxes;
        internal ExchangeMailboxInfo MailboxInfo;
        internal bool MailboxesLoaded;
        internal ExchangeFolderInfo targetFolderInfo;
        internal List<string> rowMailboxes = new List<string>();
        internal List<string> DisplayNames = new List<string>();
        internal List<string> MailAddresses = new List<string>();
        internal List<string> UserIds = new List<string>();
        /// <summary>Graph id of the tenant user the current file goes to (p sets it, aP reads it).</summary>
        private string graphUserId = string.Empty;
        private List<string> oauthUserList = new List<string>();
        private List<string> userAddresses = new List<string>();
        private List<string> targetAddresses = new List<string>();
        private List<string> selectedSourceNames = new List<string>();
        private List<string> selectedSourceValues = new List<string>();
        private bool multiSourceMode, multiSourceDeclined, selectAllSuppressed, usersGridHooked;
        private int pressedButtonRow = -1;
        private int splitLabelState;
        private bool mailboxChecked, mailboxCheckLocked, createdFolderLegacy;
        internal AccessParameters TenantCredentials;
        internal AccessParameters AppRegistration;
        internal IPublicClientApplication ClientApplication;
        internal OAuthNetworkCredential OAuthCredential;
        internal Task<AuthenticationResult> inAccessToken;
        internal string ClientId2 = string.Empty, accessRedirect = string.Empty, accessAuthority = string.Empty, accessUser = string.Empty, accessScope = string.Empty;
        internal string EmailDomain = string.Empty, ServiceUrl = string.Empty;
        internal string inUsername = string.Empty, inPassword = string.Empty, rememberedPrincipal = string.Empty;
        internal string strimapounterhost = string.Empty;
        internal int impimapouterport;
        internal GmailService gmailAuthorized;
        internal UserCredential gmailCredential;
        private DateTime lastSecretRefresh = DateTime.MinValue;

        // ----- IMAP upload and file output (Program.cs, frmMainControl.ImportRunners.cs) -----
        /// <summary>Per-file state of the worker loop; static so the nested workers share it.</summary>
        internal static string bij, bcx, senderName;
        internal static bool asz;
        internal static PersonalStorage aue;
        private static string bjb, bjc, bjd, bje;
        private static List<string[]> bjh = new List<string[]>();
        internal bool cancelRequested, auv, bbj;
        internal string beh = string.Empty;
        private List<string> auw = new List<string>();
        private bool ave, avf, bcw, bfg, bhf, bho, bic, bid, biq, bis;
        private string bci = string.Empty, bhs = string.Empty, bhu = string.Empty, bhx = string.Empty, bif = string.Empty, bii = string.Empty, bik = string.Empty;
        private int bfj = 1, bih, bit, bjf, bjg;
        private readonly List<Control> bht = new List<Control>();
        private readonly Dictionary<string, string> bir = new Dictionary<string, string>();
        private System.Windows.Forms.Timer bhw;

        // ----- Controls the code builds at run time (frmMainControl.OutputAndMemory.cs, frmMainControl.UsersGrid.cs, Program.cs) -----
        private Label pathLabel, pathStatusLabel, sizeLabel, limitLabel, limitUnitLabel, secondLimitLabel, secondLimitUnitLabel;
        private Label statusLabel, logPathLabel, logNoteLabel, usersSummaryLabel, footerLabel, bhz;
        private TextBox pathTextBox, logPathTextBox;
        private NumericUpDown limitNumeric, secondLimitNumeric;
        private Button openLogButton, openLinkButton, detailsButton, bia;
        private CheckBox logEnabledCheckBox, selectAllCheckBox;
        private LinkLabel bhy, big;
        private FlowLayoutPanel bib;
        /// <summary>Optional controls: the code checks each for null before use.</summary>
        private ComboBox storageModeComboBox;
        private Label storageModeLabel, memoryLimitLabel, memoryLimitUnitLabel;
        private Control memoryLimitCaption, memoryLimitInput;
        private LinkLabel baseFolderLink, storageHelpLink;

        /// <summary>A second check box whose state is read through A(CheckBox); it stays null when not placed.</summary>
        private CheckBox biv;
        private Button pathBrowseButton;
    }
}
