/*
 * Loading and teardown for the Wizard form. On load, settings are read from a registry subkey
 * whose name is built by XOR-ing bytes with 10. Those values set the demo, access and print flags,
 * can start an external program on first run, and pick the window title. Control widths are then
 * recorded before the theme and layout steps run. A click in the task grid turns that row's number
 * into a page index and a folderIds entry, and the details are shown on the UI thread. Dispose
 * drops toolstrip images and cached bitmaps.
 */
using App.Icons;
using App.Strings;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace QuadeRio
{
	public partial class Wizard : Form
	{
		/// <summary>
		/// The target column is found by scanning for a Name equal to StringTable.acj(). If there
		/// is no such column, the row is out of range, or the cell is null or not an integer,
		/// nothing happens, and any exception is swallowed.
		/// </summary>
		private void OnPageCellClick(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				int columnCount = gridTasks.ColumnCount;
				int columnIndex = -1;
				columnIndex = 0;
				while (columnIndex < columnCount)
				{
					if (gridTasks.Columns[columnIndex].Name == StringTable.acj())
					{
						break;
					}
					columnIndex++;
				}
				// The loop leaves columnIndex equal to columnCount only when no column matched.
				bool flag = columnIndex >= columnCount;
				if (!flag)
				{
					bool flag2 = e.RowIndex < 0 || e.RowIndex >= gridTasks.Rows.Count;
					if (!flag2)
					{
						object value = gridTasks.Rows[e.RowIndex].Cells[columnIndex].Value;
						bool flag3 = value == null;
						if (!flag3)
						{
							bool flag4 = !int.TryParse(value.ToString(), out int num);
							if (!flag4)
							{
								// The cell holds a 1-based number. For example, "3" becomes index
								// 2, and folderIds[2] minus 1 is passed on. Values of 0 or less,
								// or past folderIds.Count, are ignored.
								bool flag5 = num - 1 < 0;
								if (!flag5)
								{
									num--;
									bool flag6 = num >= folderIds.Count;
									if (!flag6)
									{
										int msgNo = folderIds[num];
										msgNo--;
										SelectPageOnUiThread(num, msgNo, e.RowIndex);
									}
								}
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// When pageLabel needs marshalling, this method calls itself again through Invoke, so
		/// ShowMessageDetails always runs on the thread that owns the controls. Invoke blocks until
		/// that call ends, and errors are swallowed.
		/// </summary>
		private void SelectPageOnUiThread(int pageIndex, int messageNumber, int rowIndex)
		{
			try
			{
				bool invokeRequired = pageLabel.InvokeRequired;
				if (invokeRequired)
				{
					PageRefreshHandler value = SelectPageOnUiThread;
					object[] args = new object[]
					{
						pageIndex,
						messageNumber,
						rowIndex
					};
					Invoke(value, args);
				}
				else
				{
					ShowMessageDetails(pageIndex, messageNumber, rowIndex);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Each cleanup step has its own try, so a failure in one still lets the next run.
		/// base.Dispose runs whether or not disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			bool flag = disposing;
			if (flag)
			{
				try
				{
					bool flag2 = toolStrip != null;
					if (flag2)
					{
						foreach (ToolStripItem toolStripItem in toolStrip.Items)
						{
							// Images are detached first, so no item keeps a reference to an image
							// that the cache steps below may dispose.
							toolStripItem.BackgroundImage = null;
							toolStripItem.Image = null;
						}
					}
				}
				catch
				{
				}
				try
				{
					IconRenderer.ClearCache();
				}
				catch
				{
				}
				try
				{
					foreach (Bitmap bitmap in iconCache.Values)
					{
						bool flag3 = bitmap != null;
						if (flag3)
						{
							bitmap.Dispose();
						}
					}
					// The dictionary is emptied after disposal, so it never holds disposed
					// bitmaps.
					iconCache.Clear();
				}
				catch
				{
				}
				bool flag4 = components != null;
				if (flag4)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// LoadSettings2 runs first because it sets the flags and the title. Widths are stored
		/// before ApplyTheme and ScaleFonts can change them. Any exception skips all the steps
		/// after it.
		/// </summary>
		private void OnWizardLoad(object sender, EventArgs e)
		{
			try
			{
				LoadSettings2();
				ApplyLicense();
				treeViewLeftMenu.Nodes.Clear();
				gridWidth = gridTasks.Width;
				errorCount = headerPanel.Width;
				browserWidth = previewBrowser.Width;
				contactCount = itemList.Width;
				noteCount = mainTabs.Width;
				formWidth = Width;
				FormTheme.ApplyTheme(this);
				FormTheme.ScaleFonts(this, 1f);
				FormTheme.FixLabelSizes(this);
				AddSelectAllCheckBox();
				LoadSettings();
				RefreshLayout();
				CompleteLoad();
				// The chained assignment gives retryCount and attachmentCount the same X position,
				// measured after layout.
				retryCount = (attachmentCount = searchBox.Location.X);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Last step of loading, once the theme has added the search panel: the tree panel is
		/// widened for it, and the attachment list and the convert item get their empty state.
		/// </summary>
		private void CompleteLoad()
		{
			EnsureLeftPanelWidth();
			UpdateItemListVisibility();
			RefreshSelectionState();
		}

		/// <summary>
		/// All three flags start true and stay that way unless the registry supplies a non-empty
		/// value. A value counts only when it is not null and differs from StringTable.Eb(). The
		/// method always returns true.
		/// </summary>
		private bool LoadSettings2()
		{
			demoMode = true;
			allowAccess = true;
			allowPrint = true;
			string clientID = string.Empty;
			string clientSecret = string.Empty;
			string s = StringTable.aAM();
			// The subkey name comes from aAM()'s UTF-8 bytes, each XOR-ed with 10 by GetBytes. The
			// result is decoded back to text, prefixed with aDN(), and kept in lastError.
			byte[] bytes = Encoding.UTF8.GetBytes(s);
			byte[] bytes2 = GetBytes(bytes, 10);
			lastError = Encoding.UTF8.GetString(bytes2);
			lastError = StringTable.aDN() + lastError;
			try
			{
				// OpenSubKey returns null when the key is absent. In that case every read is
				// skipped and the demo flags remain.
				RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(lastError);
				bool flag = registryKey != null;
				if (flag)
				{
					try
					{
						object value = registryKey.GetValue(StringTable.aDn());
						bool flag2 = value != null && value.ToString() != StringTable.Eb();
						if (flag2)
						{
							appFolder = value.ToString();
						}
					}
					catch
					{
					}
					try
					{
						object value = registryKey.GetValue(StringTable.aDO());
						bool flag3 = value != null && value.ToString() != StringTable.Eb();
						if (flag3)
						{
							clientID = value.ToString();
							// The value read as clientID also becomes exportFolder.
							exportFolder = clientID;
						}
					}
					catch
					{
					}
					try
					{
						object value = registryKey.GetValue(StringTable.aDo());
						bool flag4 = value != null && value.ToString() != StringTable.Eb();
						if (flag4)
						{
							clientSecret = value.ToString();
						}
					}
					catch
					{
					}
					try
					{
						object value = registryKey.GetValue(StringTable.aDP());
						bool flag5 = value != null && value.ToString() != StringTable.Eb();
						if (flag5)
						{
							outputFolder = value.ToString();
							// A missing output folder is created. If creation fails, the error is
							// swallowed and the path is kept anyway.
							bool flag6 = !Directory.Exists(outputFolder);
							if (flag6)
							{
								Directory.CreateDirectory(outputFolder);
							}
						}
					}
					catch
					{
					}
					try
					{
						// An empty outputFolder falls back to appFolder.
						bool flag7 = outputFolder.Length == 0;
						if (flag7)
						{
							outputFolder = appFolder;
						}
					}
					catch
					{
					}
					// The value already read as clientSecret decides whether demo mode ends. When
					// it is present, all flags drop to false, and the level value raises them: aDQ
					// leaves access off, aDq turns access on, aDR turns on access and print. A
					// missing or unknown level leaves both off.
					object value2 = registryKey.GetValue(StringTable.aDo());
					bool flag8 = value2 != null && value2.ToString() != StringTable.Eb();
					if (flag8)
					{
						demoMode = false;
						allowAccess = false;
						allowPrint = false;
						value2 = registryKey.GetValue(StringTable.aDp());
						bool flag9 = value2 != null && value2.ToString() != StringTable.Eb();
						if (flag9)
						{
							string accessLevel = string.Empty;
							accessLevel = value2.ToString();
							bool flag10 = accessLevel == StringTable.aDQ();
							if (flag10)
							{
								allowAccess = false;
							}
							else
							{
								bool flag11 = accessLevel == StringTable.aDq();
								if (flag11)
								{
									allowAccess = true;
								}
								else
								{
									bool flag12 = accessLevel == StringTable.aDR();
									if (flag12)
									{
										allowAccess = true;
										allowPrint = true;
									}
								}
							}
							// Only on first run, the program at appFolder + BQ() + aAs() is
							// started with clientID and clientSecret among its arguments. Only the
							// leading argument depends on externalLaunched. WaitForExit blocks the
							// calling thread until that program ends.
							bool flag13 = isFirstRun;
							if (flag13)
							{
								try
								{
									string path = appFolder + StringTable.BQ() + StringTable.aAs();
									Process process = new Process();
									process.StartInfo.FileName = path;
									bool flag14 = externalLaunched;
									if (flag14)
									{
										process.StartInfo.Arguments = string.Concat(new string[]
										{
											StringTable.aCr(),
											StringTable.aP(),
											clientID,
											StringTable.aP(),
											clientSecret,
											StringTable.aP(),
											StringTable.Mi()
										});
									}
									else
									{
										process.StartInfo.Arguments = string.Concat(new string[]
										{
											StringTable.aDr(),
											StringTable.aP(),
											clientID,
											StringTable.aP(),
											clientSecret,
											StringTable.aP(),
											StringTable.Mi()
										});
									}
									process.Start();
									process.WaitForExit();
									int exitCode = process.ExitCode;
									bool flag15 = externalLaunched;
									if (flag15)
									{
										// Exit codes 0 and 6 keep the flags read above. Any other
										// code restores the demo flags, and codes 1 to 5 each show
										// their own message. Codes outside these show nothing.
										if (exitCode == 0 || exitCode == 6)
										{
											MessageBox.Show(this, StringTable.aDu(), messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
										}
										else
										{
											demoMode = true;
											allowAccess = true;
											allowPrint = true;
											switch (exitCode)
											{
											case 1:
												MessageBox.Show(this, StringTable.aDS(), messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
												break;
											case 2:
												MessageBox.Show(this, StringTable.aDs(), messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
												break;
											case 3:
												MessageBox.Show(this, StringTable.aDT(), messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
												break;
											case 4:
												MessageBox.Show(this, StringTable.aDt(), messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
												break;
											case 5:
												MessageBox.Show(this, StringTable.aDU(), messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
												break;
											}
										}
									}
									else
									{
										// Without externalLaunched, only exit code 0 keeps the
										// flags, and no message is shown.
										bool flag16 = exitCode != 0;
										if (flag16)
										{
											demoMode = true;
											allowAccess = true;
											allowPrint = true;
										}
									}
								}
								catch
								{
									// If the program cannot start or anything else throws, the
									// demo flags are restored and aDV() is shown.
									demoMode = true;
									allowAccess = true;
									allowPrint = true;
									MessageBox.Show(this, StringTable.aDV(), messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
			// The message boxes above used messageCaption's earlier value, because it is assigned
			// only here. The title suffix follows the flags: uD() in demo mode, otherwise aDv()
			// for both flags, aDW() for access only, and aDw() for neither.
			bool flag17 = demoMode;
			if (flag17)
			{
				messageCaption = StringTable.CachedString958();
				applicationTitle = AppInfo.GetVersionTag() + StringTable.uD();
			}
			else
			{
				messageCaption = StringTable.CachedString958();
				bool flag18 = allowAccess && allowPrint;
				if (flag18)
				{
					applicationTitle = AppInfo.GetVersionTag() + StringTable.aDv();
				}
				else
				{
					bool flag19 = allowAccess;
					if (flag19)
					{
						applicationTitle = AppInfo.GetVersionTag() + StringTable.aDW();
					}
					else
					{
						applicationTitle = AppInfo.GetVersionTag() + StringTable.aDw();
					}
				}
				refreshLabel.Enabled = false;
			}
			Text = applicationTitle;
			return true;
		}

		/// <summary>
		/// Each byte is XOR-ed with iValue into a new array of the same length. For example, 0x41 ^
		/// 10 = 0x4B. Applying the same value twice restores the input, and an empty input returns
		/// an empty array. Convert.ToByte throws if iValue makes a result exceed 255.
		/// </summary>
		public byte[] GetBytes(byte[] szData, int iValue)
		{
			byte[] array = new byte[szData.Length];
			for (int i = 0; i < szData.Length; i++)
			{
				array[i] = Convert.ToByte(szData[i] ^ iValue);
			}
			return array;
		}
	}
}
