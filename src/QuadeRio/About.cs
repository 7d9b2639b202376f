using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using App.Icons;
using App.Strings;

namespace QuadeRio
{
    public class About : Form
    {
        private const string    csSupportUrl   = "https://www.vendor.example";
        private const string    csGuideUrl     = "https://www.vendor.example/lotus-notes/migrator/guide.html";
        private const string    csSupportEmail = "support@vendor.example";

        private const int       csWidth      = 500;

        private static readonly Color  csHeaderColor = Color.DodgerBlue;
        private static readonly Color  csPageColor   = Color.White;
        private static readonly Color  csValueColor  = Color.FromArgb( 96, 104, 112 );
        private static readonly Color  csLabelColor  = Color.FromArgb( 28,  34,  40 );

        private readonly IContainer  components;
        private readonly string      csApplicationName;

        private Panel    pnlHeader;
        private Label    lblTitle;
        private Label    lblSubtitle;
        private Panel    pnlPage;
        private Button   btnCopy;
        private Button   btnOk;
        private Label    lblCopyright;

        /// <summary>
        /// Running vertical position inside pnlPage, in pixels. It is reset to 18 in
        /// InitializeComponent and advanced 24 per row and 38 per section.
        /// </summary>
        private int    csY;

        public About()
            : this( null )
        {
        }

        public About( string strApplicationTitle )
        {
            csApplicationName = GetApplicationName( strApplicationTitle );
            InitializeComponent();
        }

        /// <summary>
        /// Returns the trimmed text between the first '(' and the last ')' when that text is
        /// non-empty, otherwise the whole trimmed title. For "Tool (Name)", nOpen is 5 and nClose
        /// is 10, giving Substring(6, 4) = "Name". "Tool ()" fails nClose &gt; nOpen + 1 and is
        /// returned as is. Null, empty and failing input yield the fallback string.
        /// </summary>
        private static string GetApplicationName( string czTitle )
        {
            try
            {
                if ( string.IsNullOrEmpty( czTitle ) ) return StringTable.aar();

                int nOpen  = czTitle.IndexOf( '(' );
                int nClose = czTitle.LastIndexOf( ')' );
                if ( nOpen >= 0 && nClose > nOpen + 1 ) return czTitle.Substring( nOpen + 1, nClose - nOpen - 1 ).Trim();
                return czTitle.Trim();
            }
            catch { return StringTable.aar(); }
        }

        /// <summary>
        /// Prefers the executing assembly's file version resource, falls back to its assembly
        /// version when that is empty, and returns a fallback string on any failure.
        /// </summary>
        private static string GetVersion()
        {
            try
            {
                Assembly    asm  = Assembly.GetExecutingAssembly();
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo( asm.Location );
                if ( !string.IsNullOrEmpty( fvi.FileVersion ) ) return fvi.FileVersion;
                return asm.GetName().Version.ToString();
            }
            catch { return StringTable.ua(); }
        }

        private static string GetCopyrightYear()
        {
            int nYear = DateTime.Now.Year;
            if ( nYear < 2025 ) nYear = 2025;
            return StringTable.aaS() + nYear.ToString();
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null ) components.Dispose();
            base.Dispose( disposing );
        }

        private Label CreateCaptionLabel( string czText, int nX, int nY )
        {
            return new Label()
            {
                AutoSize  = true,
                Font      = new Font( StringTable.aAS(), 9F, FontStyle.Regular, GraphicsUnit.Point, 0 ),
                ForeColor = csValueColor,
                Location  = new Point( nX, nY ),
                Text      = czText
            };
        }

        /// <summary>
        /// Value labels wrap at 300 pixels, so a long value can outgrow its 24-pixel row;
        /// InitializeComponent compensates only on the validator row.
        /// </summary>
        private Label CreateValueLabel( string czText, int nX, int nY, bool bBold )
        {
            return new Label()
            {
                AutoSize  = true,
                Font      = new Font( StringTable.aAS(), 9F, bBold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point, 0 ),
                ForeColor = csLabelColor,
                Location  = new Point( nX, nY ),
                Text      = czText,
                MaximumSize = new Size( 300, 0 )
            };
        }

        private LinkLabel CreateLinkLabel( string czText, int nX, int nY, LinkLabelLinkClickedEventHandler hHandler )
        {
            LinkLabel llblLink = new LinkLabel()
            {
                AutoSize       = true,
                Font           = new Font( StringTable.aAS(), 9F, FontStyle.Regular, GraphicsUnit.Point, 0 ),
                LinkColor      = Color.FromArgb( 0, 102, 184 ),
                ActiveLinkColor= Color.FromArgb( 0, 82, 155 ),
                VisitedLinkColor= Color.FromArgb( 0, 102, 184 ),
                Location       = new Point( nX, nY ),
                Text           = czText
            };
            llblLink.LinkClicked += hHandler;
            return llblLink;
        }

        /// <summary>
        /// The value control's location is overwritten here, so the 0, 0 that callers pass is
        /// ignored.
        /// </summary>
        private void AddRow( string czLabel, Control cValueControl )
        {
            pnlPage.Controls.Add( CreateCaptionLabel( czLabel, 24, csY ) );
            cValueControl.Location = new Point( 126, csY );
            pnlPage.Controls.Add( cValueControl );
            csY += 24;
        }

        /// <summary>
        /// Adds 10 pixels of space, a bold uppercase title, and a 2-pixel rule 16 pixels lower with
        /// 24-pixel side margins, advancing csY by 38 in total.
        /// </summary>
        private void AddSection( string czTitle )
        {
            csY += 10;

            Label   lblSection = new Label();
            lblSection.AutoSize  = true;
            lblSection.Font      = new Font( StringTable.aAS(), 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0 );
            lblSection.ForeColor = csValueColor;
            lblSection.Location  = new Point( 24, csY );
            lblSection.Text      = czTitle.ToUpper();
            pnlPage.Controls.Add( lblSection );

            csY += 20;

            Label   lblLine = new Label();
            lblLine.BorderStyle  = BorderStyle.Fixed3D;
            lblLine.Location     = new Point( 24, csY - 4 );
            lblLine.Size         = new Size( csWidth - 48, 2 );
            pnlPage.Controls.Add( lblLine );

            csY += 8;
        }

        private void InitializeComponent()
        {
            ComponentResourceManager    resources = new ComponentResourceManager( typeof( About ) );
            SuspendLayout();

            pnlHeader = new Panel();
            pnlHeader.BackColor = csHeaderColor;
            pnlHeader.Location  = new Point( 0, 0 );
            pnlHeader.Size      = new Size( csWidth, 74 );

            lblTitle = new Label();
            lblTitle.AutoSize    = true;
            lblTitle.BackColor   = Color.Transparent;
            lblTitle.Font        = new Font( StringTable.aAS(), 20F, FontStyle.Bold, GraphicsUnit.Point, 0 );
            lblTitle.ForeColor   = Color.White;
            lblTitle.Location    = new Point( 20, 10 );
            lblTitle.Text        = StringTable.CachedString958();

            lblSubtitle = new Label();
            lblSubtitle.AutoSize  = true;
            lblSubtitle.BackColor = Color.Transparent;
            lblSubtitle.Font      = new Font( StringTable.aAS(), 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0 );
            lblSubtitle.ForeColor = Color.FromArgb( 222, 240, 255 );
            lblSubtitle.Location  = new Point( 23, 46 );
            lblSubtitle.Text      = StringTable.aas();

            pnlHeader.Controls.Add( lblTitle );
            pnlHeader.Controls.Add( lblSubtitle );

            pnlPage = new Panel();
            pnlPage.BackColor = csPageColor;

            csY = 18;

            AddRow( StringTable.aaT(), CreateValueLabel( GetVersion(), 0, 0, true ) );
            AddRow( StringTable.aat(), CreateValueLabel( csApplicationName, 0, 0, true ) );

            AddSection( StringTable.aaU() );

            AddRow( StringTable.aau(), CreateLinkLabel( StringTable.UW(), 0, 0, Help_Click ) );
            AddRow( StringTable.Uw(), CreateLinkLabel( StringTable.TY(), 0, 0, Support_Click ) );
            AddRow( StringTable.Uv(), CreateLinkLabel( StringTable.aaV(), 0, 0, Website_Click ) );

            AddSection( StringTable.aav() );

            AddRow( StringTable.LoadText590(), CreateLinkLabel( StringTable.aaW(), 0, 0, Log_Click ) );
            AddRow( StringTable.UU(), CreateLinkLabel( StringTable.aaw(), 0, 0, CrashReports_Click ) );

            AddSection( StringTable.aaX() );

            AddRow( StringTable.aax(), CreateValueLabel( Environment.Is64BitOperatingSystem ? StringTable.ue() : StringTable.uE(), 0, 0, false ) );
            AddRow( StringTable.aaY(), CreateValueLabel( Environment.Is64BitProcess ? StringTable.ue() : StringTable.uE(), 0, 0, false ) );
            AddRow( StringTable.aay(), CreateValueLabel( Environment.Version.ToString(), 0, 0, false ) );

            Label   lblSystemInfo = CreateValueLabel( GetValidatorInfo(), 0, 0, false );

            AddRow( StringTable.aaZ(), lblSystemInfo );

            if ( lblSystemInfo.Height > 18 )
            {
                csY += lblSystemInfo.Height - 18;
            }

            lblCopyright          = new Label();
            lblCopyright.AutoSize = true;
            lblCopyright.Font     = new Font( StringTable.aAS(), 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0 );
            lblCopyright.ForeColor= csValueColor;
            lblCopyright.Text     = StringTable.aaz() + GetCopyrightYear() + StringTable.UY();

            btnCopy          = new Button();
            btnCopy.Font     = new Font( StringTable.aAS(), 9F, FontStyle.Regular, GraphicsUnit.Point, 0 );
            btnCopy.Size     = new Size( 112, 28 );
            btnCopy.Text     = StringTable.aBA();
            btnCopy.UseVisualStyleBackColor = true;
            btnCopy.Click    += btnCopy_Click;

            btnOk          = new Button();
            btnOk.Font     = new Font( StringTable.aAS(), 9F, FontStyle.Regular, GraphicsUnit.Point, 0 );
            btnOk.Size     = new Size( 88, 28 );
            btnOk.Text     = StringTable.aBa();
            btnOk.DialogResult = DialogResult.OK;
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click    += btnOk_Click;

            int nFooterTopPage   = csY;
            int nFooterBarHeight = 44;
            int nPageHeight      = nFooterTopPage + 12;

            int nFooterTopAbsolute = pnlHeader.Height + nPageHeight + 8;

            pnlPage.Location = new Point( 0, pnlHeader.Height );
            pnlPage.Size     = new Size( csWidth, nPageHeight );

            AutoScaleMode    = AutoScaleMode.None;
            BackColor        = csPageColor;
            ClientSize       = new Size( csWidth, pnlHeader.Height + nPageHeight + nFooterBarHeight );

            Controls.Add( pnlHeader );
            Controls.Add( pnlPage );
            Controls.Add( lblCopyright );
            Controls.Add( btnCopy );
            Controls.Add( btnOk );

            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox     = false;
            MinimizeBox     = false;
            Name            = StringTable.TU();
            ShowInTaskbar   = false;
            StartPosition   = FormStartPosition.CenterParent;
            Text            = StringTable.aBB() + StringTable.CachedString958();
            AcceptButton    = btnOk;
            CancelButton    = btnOk;

            try
            {
                Icon         = (Icon)resources.GetObject( StringTable.BD() );
            }
            catch
            {
                // Rendering the dialog should not depend on icon resource availability.
            }

            lblCopyright.Location = new Point( 24, nFooterTopAbsolute + ( 28 - lblCopyright.Height ) / 2 );
            btnOk.Location        = new Point( ClientSize.Width - 24 - btnOk.Width,   nFooterTopAbsolute );
            btnCopy.Location      = new Point( btnOk.Left - 8 - btnCopy.Width,        nFooterTopAbsolute );

            ResumeLayout( false );
            PerformLayout();
        }

        /// <summary>
        /// Exceptions from MailboxValidator.A() become a fallback string, so the dialog and the
        /// clipboard summary still build.
        /// </summary>
        private static string GetValidatorInfo()
        {
            try { return MailboxValidator.A(); }
            catch { return StringTable.aBb(); }
        }

        /// <summary>
        /// The summary also includes the data and root folder paths and the current time. On
        /// success the button is relabelled and disabled, so it copies once per dialog. On failure
        /// an information box is shown, and a failure of that box is ignored too.
        /// </summary>
        private void btnCopy_Click( object sender, EventArgs e )
        {
            try
            {
                System.Text.StringBuilder    czSummary = new System.Text.StringBuilder();
                czSummary.AppendLine( StringTable.CachedString958() );
                czSummary.AppendLine( StringTable.aBC() + GetVersion() );
                czSummary.AppendLine( StringTable.aBc() + csApplicationName );
                czSummary.AppendLine( StringTable.aBD() + ( Environment.Is64BitOperatingSystem ? StringTable.ue() : StringTable.uE() ) );
                czSummary.AppendLine( StringTable.aBd() + ( Environment.Is64BitProcess ? StringTable.ue() : StringTable.uE() ) );
                czSummary.AppendLine( StringTable.aBE() + Environment.Version.ToString() );
                czSummary.AppendLine( StringTable.aBe() + GetValidatorInfo() );
                czSummary.AppendLine( StringTable.aBF() + StoragePaths.GetDataFolder() );
                czSummary.AppendLine( StringTable.aBf() + StoragePaths.GetRootPath() );
                czSummary.AppendLine( StringTable.aBG() + DateTime.Now.ToString( StringTable.aBg() ) );

                Clipboard.SetText( czSummary.ToString() );

                btnCopy.Text  = StringTable.aBH();
                btnCopy.Enabled = false;
            }
            catch
            {
                try { MessageBox.Show( this, StringTable.aBh(), StringTable.CachedString958(), MessageBoxButtons.OK, MessageBoxIcon.Information ); }
                catch { }
            }
        }

        private void btnOk_Click( object sender, EventArgs e )
        {
            try { Close(); }
            catch { }
        }

        private void Help_Click( object sender, LinkLabelLinkClickedEventArgs e )
        {
            OpenTarget( StringTable.aBI() );
        }

        /// <summary>
        /// The root folder is opened only if the path is non-empty and exists; otherwise an
        /// information message is shown.
        /// </summary>
        private void CrashReports_Click( object sender, LinkLabelLinkClickedEventArgs e )
        {
            try
            {
                string strFolder = StoragePaths.GetRootPath();
                if ( !string.IsNullOrEmpty( strFolder ) && Directory.Exists( strFolder ) )
                {
                    OpenTarget( strFolder );
                    return;
                }

                MessageBox.Show( this, StringTable.ug(), StringTable.CachedString958(), MessageBoxButtons.OK, MessageBoxIcon.Information );
            }
            catch { }
        }

        private void Support_Click( object sender, LinkLabelLinkClickedEventArgs e )
        {
            OpenTarget( StringTable.aBi() + StringTable.TY() );
        }

        private void Website_Click( object sender, LinkLabelLinkClickedEventArgs e )
        {
            OpenTarget( StringTable.ym() );
        }

        private void Log_Click( object sender, LinkLabelLinkClickedEventArgs e )
        {
            try { Wizard.ShowFolderStatus( this ); }
            catch { }
        }

        /// <summary>
        /// If starting the target fails, its text is shown in a message box so the user can open it
        /// by hand.
        /// </summary>
        private void OpenTarget( string strTarget )
        {
            try
            {
                Process.Start( strTarget );
            }
            catch
            {
                try { MessageBox.Show( this, StringTable.aBJ() + Environment.NewLine + Environment.NewLine + strTarget, StringTable.CachedString958(), MessageBoxButtons.OK, MessageBoxIcon.Information ); }
                catch { }
            }
        }
    }
}
