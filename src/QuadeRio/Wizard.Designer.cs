using System.Drawing;
using System.Windows.Forms;
using App.Strings;

namespace QuadeRio
{
	public partial class Wizard
	{
		/// <summary>
		/// Creates the main window: the tool strip on top, the folder tree on the left, and on the
		/// right the item grid above the preview pane (header rows, then the message and attachment
		/// tabs); the progress group and the status line sit at the bottom. Controls the theme or
		/// the layout code look up by name get the name they look for; texts the code sets at run
		/// time are left to it.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			openFileDialog = new OpenFileDialog();
			scanWorker = new System.ComponentModel.BackgroundWorker();
			toolStrip = new ToolStrip();
			importLabel = new ToolStripLabel();
			exportLabel = new ToolStripLabel();
			calendarLabel = new ToolStripLabel();
			aboutLabel = new ToolStripLabel();
			clearLabel = new ToolStripLabel();
			closeLabel = new ToolStripLabel();
			refreshLabel = new ToolStripLabel();
			mainSplitter = new SplitContainer();
			treeViewLeftMenu = new TreeView();
			gridTasks = new DataGridView();
			bannerBox = new PictureBox();
			headerPanel = new Panel();
			contentPanel = new Panel();
			captionLabel1 = new Label();
			captionLabel2 = new Label();
			captionLabel = new Label();
			captionLabel5 = new Label();
			toLabel = new Label();
			fromLabel = new Label();
			subtitleLabel = new Label();
			pageLabel = new Label();
			searchBox = new TextBox();
			countTextBox = new TextBox();
			mainTabs = new TabControl();
			contentTab = new TabPage();
			previewBrowser = new WebBrowser();
			htmlSourceBox = new TextBox();
			listTab = new TabPage();
			itemList = new ListBox();
			filterBox = new TextBox();
			optionsGroup = new GroupBox();
			progressLabel = new Label();
			progressBar = new ProgressBar();
			browseButton = new Button();
			statusLabel = new Label();
			toolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)mainSplitter).BeginInit();
			mainSplitter.Panel1.SuspendLayout();
			mainSplitter.Panel2.SuspendLayout();
			mainSplitter.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)gridTasks).BeginInit();
			((System.ComponentModel.ISupportInitialize)bannerBox).BeginInit();
			headerPanel.SuspendLayout();
			contentPanel.SuspendLayout();
			mainTabs.SuspendLayout();
			contentTab.SuspendLayout();
			listTab.SuspendLayout();
			optionsGroup.SuspendLayout();
			SuspendLayout();
			// 
			// openFileDialog: several databases can be added at once (FillTree reads FileNames)
			// 
			openFileDialog.Multiselect = true;
			// 
			// scanWorker
			// 
			scanWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(OnDoWork);
			// 
			// toolStrip: the theme draws the item icons, finding the items by name
			// 
			toolStrip.Name = StringTable.aEA();
			toolStrip.Dock = DockStyle.Top;
			toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip.ImageScalingSize = new Size(32, 32);
			toolStrip.Padding = new Padding(6, 4, 6, 4);
			toolStrip.Items.AddRange(new ToolStripItem[] { importLabel, exportLabel, calendarLabel, aboutLabel, clearLabel, closeLabel, refreshLabel });
			importLabel.Name = StringTable.aED();
			importLabel.Click += new System.EventHandler(OpenHomePage);
			exportLabel.Name = StringTable.aEB();
			exportLabel.Click += new System.EventHandler(BrowseFiles);
			calendarLabel.Name = StringTable.aEE();
			calendarLabel.Click += new System.EventHandler(OnScanClick);
			aboutLabel.Name = StringTable.aEG();
			aboutLabel.Click += new System.EventHandler(OnLaunchClick);
			clearLabel.Name = StringTable.aEh();
			clearLabel.Click += new System.EventHandler(ShowAbout);
			closeLabel.Name = StringTable.aEk();
			closeLabel.Click += new System.EventHandler(OpenHelpLink);
			refreshLabel.Name = StringTable.aEJ();
			refreshLabel.Click += new System.EventHandler(RunInstaller);
			foreach (ToolStripItem item in toolStrip.Items)
			{
				item.ImageScaling = ToolStripItemImageScaling.None;
				item.TextImageRelation = TextImageRelation.ImageAboveText;
				item.MouseEnter += new System.EventHandler(ApplyItemBackground);
				item.MouseLeave += new System.EventHandler(ClearItemBackground);
			}
			// 
			// mainSplitter: the tree panel keeps its width when the window is resized
			// 
			mainSplitter.Name = StringTable.aDy();
			mainSplitter.Dock = DockStyle.Fill;
			mainSplitter.FixedPanel = FixedPanel.Panel1;
			mainSplitter.Size = new Size(1180, 660);
			mainSplitter.SplitterDistance = 330;
			mainSplitter.Panel1.Controls.Add(treeViewLeftMenu);
			mainSplitter.Panel2.Controls.Add(gridTasks);
			mainSplitter.Panel2.Controls.Add(headerPanel);
			mainSplitter.Panel2.Controls.Add(bannerBox);
			// 
			// treeViewLeftMenu: ticking a database node loads it, selecting a folder lists its items
			// 
			treeViewLeftMenu.Name = StringTable.aDZ();
			treeViewLeftMenu.Dock = DockStyle.Fill;
			treeViewLeftMenu.CheckBoxes = true;
			treeViewLeftMenu.HideSelection = false;
			// Node paths are file paths up to the database node, so they use the system's separator.
			treeViewLeftMenu.PathSeparator = System.IO.Path.DirectorySeparatorChar.ToString();
			treeViewLeftMenu.BeforeCheck += new TreeViewCancelEventHandler(OnTreeViewBeforeCheck);
			treeViewLeftMenu.AfterCheck += new TreeViewEventHandler(HandleTreeAfterCheck);
			treeViewLeftMenu.AfterSelect += new TreeViewEventHandler(StopSearchAndReset);
			// 
			// gridTasks: columns are added per folder type; a click shows the item in the preview
			// 
			gridTasks.Name = StringTable.adN();
			gridTasks.Dock = DockStyle.Fill;
			gridTasks.AllowUserToAddRows = false;
			gridTasks.AllowUserToDeleteRows = false;
			gridTasks.ReadOnly = true;
			gridTasks.MultiSelect = false;
			gridTasks.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			gridTasks.RowHeadersVisible = false;
			gridTasks.CellClick += new DataGridViewCellEventHandler(OnPageCellClick);
			// 
			// bannerBox: fills the item area until the first databases are added
			// 
			bannerBox.Dock = DockStyle.Fill;
			bannerBox.SizeMode = PictureBoxSizeMode.CenterImage;
			// 
			// headerPanel: the preview pane below the grid; its height is stored in the settings
			// 
			headerPanel.Name = StringTable.adn();
			headerPanel.Dock = DockStyle.Bottom;
			headerPanel.Height = 330;
			headerPanel.Controls.Add(contentPanel);
			// 
			// contentPanel: RefreshLayout places the header rows, the count boxes and the compact
			// toggle; the tabs take the height below the rows
			// 
			contentPanel.Name = StringTable.adQ();
			contentPanel.Dock = DockStyle.Fill;
			contentPanel.Controls.Add(mainTabs);
			contentPanel.Controls.AddRange(new Control[] { captionLabel1, captionLabel2, captionLabel, captionLabel5, toLabel, fromLabel, subtitleLabel, pageLabel, searchBox, countTextBox });
			captionLabel1.Name = StringTable.adP();
			captionLabel2.Name = StringTable.adX();
			captionLabel.Name = StringTable.adr();
			captionLabel5.Name = StringTable.adO();
			toLabel.Name = StringTable.adz();
			fromLabel.Name = StringTable.adZ();
			subtitleLabel.Name = StringTable.ady();
			pageLabel.Name = StringTable.adY();
			searchBox.Name = StringTable.adR();
			searchBox.ReadOnly = true;
			searchBox.TabStop = false;
			searchBox.Width = 220;
			countTextBox.Name = StringTable.adw();
			countTextBox.ReadOnly = true;
			countTextBox.TabStop = false;
			countTextBox.Width = 220;
			// 
			// mainTabs: the message body and the attachment names
			// 
			mainTabs.Name = StringTable.ads();
			mainTabs.Dock = DockStyle.Bottom;
			mainTabs.Height = 190;
			mainTabs.Controls.Add(contentTab);
			mainTabs.Controls.Add(listTab);
			contentTab.Controls.Add(previewBrowser);
			contentTab.Controls.Add(htmlSourceBox);
			previewBrowser.Dock = DockStyle.Fill;
			previewBrowser.AllowWebBrowserDrop = false;
			htmlSourceBox.Name = StringTable.adt();
			htmlSourceBox.Dock = DockStyle.Fill;
			htmlSourceBox.Multiline = true;
			htmlSourceBox.ReadOnly = true;
			htmlSourceBox.Visible = false;
			listTab.Name = StringTable.adV();
			listTab.Text = StringTable.acp();
			listTab.Controls.Add(itemList);
			listTab.Controls.Add(filterBox);
			itemList.Name = StringTable.acp();
			itemList.Dock = DockStyle.Fill;
			filterBox.Name = StringTable.adv();
			filterBox.Dock = DockStyle.Fill;
			filterBox.Multiline = true;
			filterBox.ReadOnly = true;
			// 
			// optionsGroup: shown while databases are read; the theme moves the cancel button
			// into the progress panel above the grid
			// 
			optionsGroup.Dock = DockStyle.Bottom;
			optionsGroup.Height = 56;
			optionsGroup.Visible = false;
			optionsGroup.Controls.Add(progressLabel);
			optionsGroup.Controls.Add(progressBar);
			optionsGroup.Controls.Add(browseButton);
			progressLabel.Dock = DockStyle.Fill;
			progressLabel.TextAlign = ContentAlignment.MiddleLeft;
			progressBar.Dock = DockStyle.Right;
			progressBar.Width = 260;
			progressBar.Style = ProgressBarStyle.Marquee;
			browseButton.Name = StringTable.adq();
			browseButton.Dock = DockStyle.Right;
			browseButton.Width = 96;
			browseButton.Visible = false;
			browseButton.Click += new System.EventHandler(OnConfirmCancelClick);
			// 
			// statusLabel
			// 
			statusLabel.Name = StringTable.adL();
			statusLabel.Dock = DockStyle.Bottom;
			statusLabel.Height = 24;
			statusLabel.Padding = new Padding(8, 0, 0, 0);
			statusLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// Wizard
			// 
			ClientSize = new Size(1180, 760);
			MinimumSize = new Size(900, 600);
			StartPosition = FormStartPosition.CenterScreen;
			Controls.Add(mainSplitter);
			Controls.Add(optionsGroup);
			Controls.Add(statusLabel);
			Controls.Add(toolStrip);
			Load += new System.EventHandler(OnWizardLoad);
			Resize += new System.EventHandler(LayoutControls);
			toolStrip.ResumeLayout(false);
			toolStrip.PerformLayout();
			mainSplitter.Panel1.ResumeLayout(false);
			mainSplitter.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)mainSplitter).EndInit();
			mainSplitter.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)gridTasks).EndInit();
			((System.ComponentModel.ISupportInitialize)bannerBox).EndInit();
			headerPanel.ResumeLayout(false);
			contentPanel.ResumeLayout(false);
			contentPanel.PerformLayout();
			mainTabs.ResumeLayout(false);
			contentTab.ResumeLayout(false);
			listTab.ResumeLayout(false);
			listTab.PerformLayout();
			optionsGroup.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
