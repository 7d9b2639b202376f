using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using Aspose.Email.Mapi;
using App.Strings;

namespace QuadeRio
{
	public partial class Wizard : Form
	{
		#region EventHandlers3
		private void EnableColumnSorting()
		{
			try
			{
				if (gridTasks == null || gridTasks.Columns.Count == 0) return;
				foreach (DataGridViewColumn col in gridTasks.Columns)
				{
					try { col.SortMode = DataGridViewColumnSortMode.Automatic; } catch { }
				}
				// (Re)attach SortCompare so the handler is registered only once
				gridTasks.SortCompare -= new DataGridViewSortCompareEventHandler(CompareCells);
				gridTasks.SortCompare += new DataGridViewSortCompareEventHandler(CompareCells);
			}
			catch { }
		}

		private void CompareCells(object sender, DataGridViewSortCompareEventArgs e)
		{
			try
			{
				String v1 = e.CellValue1 == null ? String.Empty : e.CellValue1.ToString();
				String v2 = e.CellValue2 == null ? String.Empty : e.CellValue2.ToString();

				String col = e.Column.Name;
				// Numeric compare for Item (Serial) (COL_SL)
				if (col == StringTable.COL_SL())
				{
					int i1, i2;
					// If either value is not an integer, the serial column falls through to the
					// text compare.
					if (Int32.TryParse(v1, out i1) && Int32.TryParse(v2, out i2))
					{
						e.SortResult = i1.CompareTo(i2);
						e.Handled = true;
						return;
					}
				}
				// Date compare for Date (COL_DT)
				else if (col == StringTable.COL_DT())
				{
					DateTime d1, d2;
					Boolean ok1 = DateTime.TryParse(v1, out d1);
					Boolean ok2 = DateTime.TryParse(v2, out d2);
					if (ok1 && ok2)
					{
						e.SortResult = d1.CompareTo(d2);
						e.Handled = true;
						return;
					}
					else if (ok1 != ok2)
					{
						// empty/invalid goes last
						e.SortResult = ok1 ? -1 : 1;
						e.Handled = true;
						return;
					}
				}

				// Fallback: case-insensitive string compare
				e.SortResult = String.Compare(v1, v2, StringComparison.CurrentCultureIgnoreCase);
				e.Handled = true;
			}
			catch { }
		}

		private void AddTaskRow(TasksClass ldsInfoClass, int intResult)
		{
			try
			{
				// Worker threads call this; the call is marshalled to the UI thread with Invoke,
				// which blocks until the row is added.
				if (gridTasks.InvokeRequired == false)
				{
					// intResult is a status code: 0 means no match, 1 means no entries, -1 means
					// finished, -2 clears the text, and any other value is shown as a running
					// count. The row, if given, is added whatever the code is.
					if (intResult == 0) searchBox.Text = StringTable.MSG_NO_MATCHING_ENTRIES_FOUND();
					else if (intResult == 1) searchBox.Text = StringTable.MSG_NO_ENTRIES_FOUND();
					else if (intResult == -1)
					{
						// Finished
						if (gridTasks.Rows.Count > 0) searchBox.Text = gridTasks.Rows.Count.ToString() + StringTable.TASKS();
						else searchBox.Text = String.Empty;
						EnableColumnSorting();
					}
					else if (intResult == -2) searchBox.Text = String.Empty;
					else searchBox.Text = intResult.ToString() + StringTable.TASKS();

					if ((ldsInfoClass != null) == true)
					{
						gridTasks.Rows.Add();
						int intTotalRows = gridTasks.Rows.Count;
						gridTasks.Rows[intTotalRows - 1].Cells[StringTable.COL_SL()].Value = ldsInfoClass.Serial;
						gridTasks.Rows[intTotalRows - 1].Cells[StringTable.COL_FM()].Value = ldsInfoClass.SenderName;
						gridTasks.Rows[intTotalRows - 1].Cells[StringTable.COL_SJ()].Value = ldsInfoClass.Subject;
					}
				}
				else
				{
					TaskItemHandler objInvokeUpdate = new TaskItemHandler(AddTaskRow);
					object[] objPara = { ldsInfoClass, intResult };
					this.Invoke(objInvokeUpdate, objPara);
				}
			}
			catch
			{
			}
		}

		private void ShowAbout(object sender, EventArgs e)
		{
			try
			{
				using (var objAboutBox = new About(applicationTitle))
				{
					objAboutBox.ShowDialog(this);
				}
			}
			catch
			{
			}
		}
		#endregion

		#region Other Methods
		public void Add1(TreeNode treeNodes, String strSource, int iImage, int yImage)
		{
			progressLabel.Text = strSource + StringTable.IS_BEING_CONVERTED();
			App.Icons.FileLogger.WriteLine(StringTable.BEGINNING() + strSource + StringTable.C_46());

			if (treeViewLeftMenu.Nodes.Count == 0)
			{
				// The first node added becomes the selected root, and treeNodes is ignored for it.
				node = treeViewLeftMenu.Nodes.Add(strSource, strSource, iImage, yImage);
				node.Tag = strSource;
				treeViewLeftMenu.SelectedNode = treeViewLeftMenu.Nodes[0];
				treeViewLeftMenu.Focus();
			}
			else
			{
				String strTemp = strSource;
				String strResult = String.Empty;

				try
				{
					// A source that starts with C_47 and has a ')' is shown without its first two
					// characters and without the ')'. For example, for C_47 of two characters,
					// "xy(abc)def" is shown as "(abcdef"? No: Substring(2, iIndex-2) keeps the
					// characters from index 2 up to the ')', then the text after ')' is added. The
					// Tag keeps the full original string.
					if (strTemp.IndexOf(StringTable.C_47(), 0) == 0)
					{
						int iIndex = strTemp.IndexOf(')', 1);
						if (iIndex != -1)
						{
							strResult = strTemp.Substring(2, iIndex - 2);
							String strSubFolder = strTemp.Substring(iIndex + 1, strTemp.Length - iIndex - 1);
							strResult = strResult + strSubFolder;
						}
					}
				}
				catch
				{
				}

				TreeNodeCollection eNodes = null;

				if (treeNodes == null) eNodes = treeViewLeftMenu.Nodes;
				else eNodes = treeNodes.Nodes;

				if (strResult.Length > 0) node = eNodes.Add(strResult, strResult, iImage, yImage);
				else node = eNodes.Add(strSource, strSource, iImage, yImage);

				node.Tag = strTemp;
			}
			try
			{
				// Parents that still hold a placeholder child are left collapsed, since their
				// children are loaded later.
				if (treeNodes != null && HasPlaceholderChild(treeNodes) == false) treeNodes.Expand();
			}
			catch
			{
			}
		}

		#endregion

		#region Routines initiated by the user
		private void BrowseFiles(object sender, EventArgs e)
		{
			try
			{
				folderInfos.Clear();
				bannerBox.Visible = false;
				if (openFileDialog.ShowDialog() != DialogResult.Cancel)
				{
					optionsGroup.Visible = true;
					SetStatusText(StringTable.BEGINNING() + openFileDialog.FileNames.Length.ToString() + StringTable.C_110());
					searchBox.Text = StringTable.Processing();
					isComplete = true;
					bannerBox.Visible = false;
					treeViewLeftMenu.Nodes.Clear();
					browseButton.Visible = true;
					scanWorker.RunWorkerAsync();
				}
			}
			catch
			{
				optionsGroup.Visible = false;
			}
		}
		#endregion

		#region OnFormClosing

		private void ConfirmClose(object sender, FormClosingEventArgs e)
		{
			String strQuestion = StringTable.MSG_ARE_YOU_SURE_EXIT();
			MessageBoxButtons objMessageButton = MessageBoxButtons.YesNo;

			if (MessageBox.Show(strQuestion, messageCaption, objMessageButton, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				try
				{
					Directory.Delete(tempFolder, true);
				}
				catch
				{
				}
				// The process is killed after the temp folder is deleted, so no other closing
				// handlers or cleanup run.
				Process.GetCurrentProcess().Kill();
			}
			else
			{
				// Cancelling keeps the form open when the user answers No.
				e.Cancel = true;
			}
		}

		#endregion OnFormClosing

		#region Imported Functions

		private void OpenHomePage(object sender, EventArgs e)
		{
			Process.Start(StringTable.HOME_PAGE_URL());
		}

		private void RunInstaller(object sender, EventArgs e)
		{
			try
			{
				String strEdmimportPath = appFolder + StringTable.C_30958() + StringTable.edmimport();
				// A copy in the working directory is tried before the one under appFolder. The
				// call blocks the UI thread until the tool exits, then settings are reloaded.
				if (File.Exists(StringTable.edmimport()))
				{
					externalLaunched = true;
					Process objProcess = Process.Start(StringTable.edmimport(), lastError);
					objProcess.WaitForExit();
					LoadSettings2();
				}
				else if (File.Exists(strEdmimportPath))
				{
					externalLaunched = true;
					Process objProcess = Process.Start(strEdmimportPath, lastError);
					objProcess.WaitForExit();
					LoadSettings2();
				}
			}
			catch
			{
			}
		}

		private void OnPlaceholderClick(object sender, EventArgs e)
		{

		}

		private void HideProgress()
		{
			try
			{
				if (gridTasks.InvokeRequired == false)
				{
					browseButton.Visible = false;
					cancelRequested = false;
					optionsGroup.Visible = false;
				}
				else
				{
					CompletedHandler objInvokeUpdate = new CompletedHandler(HideProgress);
					object[] objPara =
					{};
					this.Invoke(objInvokeUpdate, objPara);
				}
			}
			catch
			{
			}
		}

		#endregion

		internal void UpdateSummary(object sender, EventArgs e)
		{
			int intCntExpand = 0;
			int intCntCollapse = 0;

			CountExpandedNodes(treeViewLeftMenu.Nodes, ref intCntExpand, ref intCntCollapse);

			try
			{
				// The summary is written only when at least one folder is still collapsed;
				// otherwise searchBox keeps its old text.
				if (intCntCollapse > 0)
				{
					String strExpandedString = intCntExpand > 0 ? StringTable.EXPANDED_FOLDERS() + intCntExpand.ToString() + StringTable.C_6169() : String.Empty;
					strExpandedString = strExpandedString + intCntCollapse.ToString() + (intCntCollapse == 1 ? StringTable.FOLDER() : StringTable.FOLDERS()) + StringTable.C_3440();
					searchBox.Text = strExpandedString;
				}
			}
			catch
			{
			}
		}

		private void ExpandAllNodes(TreeNodeCollection objNodes)
		{
			int intCntExpand = 0;
			int intCntCollapse = 0;

			CountExpandedNodes(objNodes, ref intCntExpand, ref intCntCollapse);
		}

		/// <summary>
		/// This expands every node that has no placeholder and counts it, then recurses into it;
		/// nodes with a placeholder are only counted as collapsed and are not walked. So
		/// ExpandAllNodes expands as a side effect of counting.
		/// </summary>
		private void CountExpandedNodes(TreeNodeCollection objNodes, ref int intCntExpand, ref int intCntCollapse)
		{
			if (objNodes == null) return;

			foreach (TreeNode objNode in objNodes)
			{
				if (HasPlaceholderChild(objNode)) intCntCollapse += 1;
				else
				{
					try
					{
						objNode.Expand();
						intCntExpand += 1;
					}
					catch
					{
					}
					CountExpandedNodes(objNode.Nodes, ref intCntExpand, ref intCntCollapse);
				}
			}
		}

		private void FinishLoading()
		{
			try
			{
				if (gridTasks.InvokeRequired == false) //Does not need to invoke
				{
					browseButton.Visible = false;
					cancelRequested = false;
					optionsGroup.Visible = false;

					// The tree is sorted before the first root is taken, so defaultFolder is the
					// first root in sorted order.
					treeViewLeftMenu.Sort();
					if (treeViewLeftMenu.Nodes.Count > 0)
					{
						defaultFolder = treeViewLeftMenu.Nodes[0].FullPath;
						ExpandAllNodes(treeViewLeftMenu.Nodes);
						treeViewLeftMenu.SelectedNode = treeViewLeftMenu.Nodes[0];
						treeViewLeftMenu.Focus();
						hasSelectedFile = true;
					}
					else
					{
						defaultFolder = defaultTitle;
						ExpandAllNodes(treeViewLeftMenu.Nodes);
						treeViewLeftMenu.Focus();
						hasSelectedFile = true;
					}

					RefreshView();
					RefreshSelectionState();
				}
				else
				{
					FinishLoadDelegate objInvokeUpdate = new FinishLoadDelegate(FinishLoading);
					object[] objPara =
					{};
					this.Invoke(objInvokeUpdate, objPara);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// After the tree is filled, the count box tells how many folders still wait to be opened.
		/// </summary>
		private void RefreshView()
		{
			UpdateSummary(this, EventArgs.Empty);
		}

		private int ParseSettingsFile(String strFile, ref String strBody)
		{
			int intResult = 0;

			try
			{
				if (File.Exists(strFile) == true)
				{
					byte[] bySourceArray;
					bySourceArray = File.ReadAllBytes(strFile);

					String strEntireContents = Encoding.UTF8.GetString(bySourceArray);

					try
					{
						// The result is the integer after the CachedString847 marker. If the
						// marker is absent or the value is not numeric, the catch leaves 0.
						String[] strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strEntireContents, StringTable.CachedString847());
						if (strArrSplitArray.Length > 0)
						{
							strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strArrSplitArray[1], StringTable.LoadText582());
							if (strArrSplitArray.Length > 1)
							{
								strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strArrSplitArray[1], StringTable.C_70());
								if (strArrSplitArray.Length > 0) intResult = Convert.ToInt32(strArrSplitArray[0]);
							}
						}
					}
					catch
					{
					}

					try
					{
						String[] strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strEntireContents, StringTable.CachedString850());
						if (strArrSplitArray.Length > 0)
						{
							strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strArrSplitArray[1], StringTable.LoadText582());
							if (strArrSplitArray.Length > 1)
							{
								strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strArrSplitArray[1], StringTable.C_70());
								if (strArrSplitArray.Length > 0)
								{
									String strLast = String.Empty;
									String strFirst = strArrSplitArray[0];

									int intTotalLength = strArrSplitArray.Length - 1;
									if (intTotalLength > 1) strLast = strArrSplitArray[intTotalLength];
									else strLast = strArrSplitArray[0];

									// This if has no braces and controls only the next if/else.
									// Quote stripping runs only when the first piece starts and
									// the last piece ends with a quote.
									if (strFirst[0] == '"' && strLast[strLast.Length - 1] == '"') // '"'

										if (intTotalLength == 1)
										{
											strFirst = strFirst.Remove(0, 1);
											strFirst = strFirst.Remove(strFirst.Length - 1, 1);
										}

										else
										{
											String strConcat = String.Empty;
											// When the quoted value spans several split pieces
											// they are joined without the C_70 separator, and the
											// first piece loses its leading quote. The last piece
											// (at intTotalLength) is never added, and only one
											// trailing character is removed from the joined text.
											for (int intCount = 0; intCount < intTotalLength; intCount++)
											{
												strConcat += strArrSplitArray[intCount];

												if (intCount == 0) strConcat = strFirst.Remove(0, 1);
											}
											strConcat = strConcat.Remove(strConcat.Length - 1, 1);

											strFirst = strConcat;
										}
									if (strFirst.Length > 0)
									{
										// One leading and one trailing slash are dropped, so
										// "/Inbox/" becomes "Inbox". strBody is left unchanged
										// when nothing is found.
										if (strFirst[0] == '/') strFirst = strFirst.Remove(0, 1);
										if (strFirst[strFirst.Length - 1] == '/') strFirst = strFirst.Remove(strFirst.Length - 1, 1);
										strBody = strFirst;
									}
								}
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
			return intResult;
		}

		private int ParseTaskFile(String strXmlFile, ref String strRemote, ref String strFromRest, ref String strToRest)
		{
			try
			{
				if (File.Exists(strXmlFile) == true)
				{
					byte[] bySourceArray;
					bySourceArray = File.ReadAllBytes(strXmlFile);

					String strEntireContents = Encoding.UTF8.GetString(bySourceArray);
					// The file type is the text between the first LoadText582 and the first C_70
					// after the CachedString847 marker. Regex.Split always returns at least one
					// element, so when the marker is absent the real guard is the exception on
					// index [1], which the outer catch turns into 0.
					String[] strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strEntireContents, StringTable.CachedString847());
					if (strArrSplitArray.Length > 0)
					{
						strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strArrSplitArray[1], StringTable.LoadText582());
						if (strArrSplitArray.Length > 1)
						{
							strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strArrSplitArray[1], StringTable.C_70());
							if (strArrSplitArray.Length > 0)
							{
								if (strArrSplitArray[0] == StringTable.CachedString848())
								{
									String strLookFor = String.Empty;

									// The loop order maps the three markers to strRemote,
									// strFromRest and strToRest in turn. A marker that is missing
									// leaves only one split part, so [1] throws and the later
									// fields are not filled.
									for (int intLoop = 0; intLoop < 3; intLoop++)
									{
										if (intLoop == 0) strLookFor = StringTable.CachedString849();
										else if (intLoop == 1) strLookFor = StringTable.CachedString850();
										else if (intLoop == 2) strLookFor = StringTable.CachedString851();

										strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strEntireContents, strLookFor);
										if (strArrSplitArray.Length > 0)
										{
											strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strArrSplitArray[1], StringTable.LoadText582());
											if (strArrSplitArray.Length > 1)
											{
												strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strArrSplitArray[1], StringTable.C_70());
												if (strArrSplitArray.Length > 0)
												{
													String strConstructedTemporary = strArrSplitArray[0];
													if (strConstructedTemporary[0] == '"' && strConstructedTemporary[strConstructedTemporary.Length - 1] == '"') // '"'
													{
														strConstructedTemporary = strConstructedTemporary.Remove(0, 1);
														strConstructedTemporary = strConstructedTemporary.Remove(strConstructedTemporary.Length - 1, 1);
													}

													if (intLoop == 0) strRemote = strConstructedTemporary;
													else if (intLoop == 1) strFromRest = strConstructedTemporary;
													else if (intLoop == 2) strToRest = strConstructedTemporary;
												}
											}
										}
									}
									return 8;
								}

								if (strArrSplitArray[0] == StringTable.CachedString852())
								{
									String strLookFor = String.Empty;

									for (int intLoop = 0; intLoop < 1; intLoop++)
									{
										if (intLoop == 0) strLookFor = StringTable.CachedString849();

										strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strEntireContents, strLookFor);
										if (strArrSplitArray.Length > 0)
										{
											strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strArrSplitArray[1], StringTable.LoadText582());
											if (strArrSplitArray.Length > 1)
											{
												strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strArrSplitArray[1], StringTable.C_70());
												if (strArrSplitArray.Length > 0)
												{
													String strConstructedTemporary = strArrSplitArray[0];
													if (strConstructedTemporary[0] == '"' && strConstructedTemporary[strConstructedTemporary.Length - 1] == '"') // '"'
													{
														strConstructedTemporary = strConstructedTemporary.Remove(0, 1);
														strConstructedTemporary = strConstructedTemporary.Remove(strConstructedTemporary.Length - 1, 1);
													}

													if (intLoop == 0) strRemote = strConstructedTemporary;
												}
											}
										}
									}

									// Both dates are cut as the 8 characters that start 16
									// characters past the marker, so the marker must be followed
									// by at least 24 characters or Substring throws and the whole
									// parse returns 0.
									int intPos = strEntireContents.IndexOf(StringTable.CachedString854(), 0);
									if (intPos != -1) strFromRest = strEntireContents.Substring(intPos + 16, 8);

									intPos = strEntireContents.IndexOf(StringTable.CachedString855(), 0);
									if (intPos != -1) strToRest = strEntireContents.Substring(intPos + 16, 8);

									strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strEntireContents, StringTable.CachedString856());

									if (strArrSplitArray.Length > 1)
									{
										Boolean blnBody = false;
										Boolean blnSubject = false;
										Boolean blnDueDate = false;
										Boolean blnDueTime = false;
										Boolean blnFlags = false;
										Boolean blnCompletedDate = false;

										String strSubject = String.Empty;
										String strBody = String.Empty;
										String strDueDate = String.Empty;
										String strCompletedDate = String.Empty;
										String strStatusTemp = String.Empty;

										strArrSplitArray = System.Text.RegularExpressions.Regex.Split(strArrSplitArray[1], StringTable.LoadText582());

										// Tokens are read from index 1 on, and each match reads
										// the token after it (and, for the two dates, possibly the
										// one after that); a marker in the last token throws, and
										// the per-token catch skips it.
										for (int intTemp = 1; intTemp < strArrSplitArray.Length; intTemp++)
										{
											try
											{
												Boolean blnOne = false;
												Boolean blnTwo = false;
												Boolean blnFour = false;

												// These flags check whether the characters at
												// positions 1, 2 and 6 of a token are digits; each
												// marker below is accepted only when the matching
												// flag is set. A token shorter than 2 characters
												// throws on the first Substring and is skipped by
												// the catch.
												if (int.TryParse(strArrSplitArray[intTemp].Substring(1, 1).Trim(), out int intNum)) blnOne = true;
												try
												{
													if (strArrSplitArray[intTemp].Length >= 2 && int.TryParse(strArrSplitArray[intTemp].Substring(2, 1).Trim(), out intNum)) blnTwo = true;
												}
												catch
												{
												}

												try
												{
													if (strArrSplitArray[intTemp].Length >= 6 && int.TryParse(strArrSplitArray[intTemp].Substring(6, 1).Trim(), out intNum)) blnFour = true;
												}
												catch
												{
												}

												// Each field is taken only once (the bln flags), so
												// the first matching token wins. The number after
												// the marker is the length of the value, and the
												// value is the start of the next token cut to that
												// length. When the length is not smaller than the
												// next token, nothing is stored.
												if (strArrSplitArray[intTemp].IndexOf(StringTable.CachedString857(), 0) == 0 && strArrSplitArray[intTemp].IndexOf(StringTable.CachedString858(), 0) != 0 && blnSubject == false)
												{
													String strConstructedTemporary = strArrSplitArray[intTemp].Replace(StringTable.CachedString857(), StringTable.BLANK());
													int intLength = 0;
													int.TryParse(strConstructedTemporary, out intLength);

													if (intLength < strArrSplitArray[intTemp + 1].Length)
													{
														strSubject = strArrSplitArray[intTemp + 1].Substring(0, intLength);
														blnSubject = true;
													}

													// The subject field is later used as the task body,
													// and the marker named by subject is only a fallback
													// title, used when strRemote is empty.
													strSubject = strSubject.Replace(StringTable.LoadText578(), Environment.NewLine);
													strSubject = strSubject.Replace(StringTable.CachedString859(), "\"");
												}

												else if (strArrSplitArray[intTemp].IndexOf(StringTable.CachedString861(), 0) == 0 & blnOne && blnBody == false)
												{
													String strConstructedTemporary = strArrSplitArray[intTemp].Replace(StringTable.CachedString861(), StringTable.BLANK());
													int intLength = 0;
													int.TryParse(strConstructedTemporary, out intLength);

													if (intLength < strArrSplitArray[intTemp + 1].Length)
													{
														strBody = strArrSplitArray[intTemp + 1].Substring(0, intLength);
														blnBody = true;
													}
												}

												else if (strArrSplitArray[intTemp].IndexOf(StringTable.CachedString862(), 0) == 0 & blnTwo && blnDueDate == false)
												{
													String strConstructedTemporary = strArrSplitArray[intTemp].Replace(StringTable.CachedString862(), StringTable.BLANK());
													int intLength = 0;
													int.TryParse(strConstructedTemporary, out intLength);

													if (intLength < strArrSplitArray[intTemp + 1].Length)
													{
														// Dates always take a fixed 8 characters, whatever
														// length the marker gives; when that length does not
														// fit in the next token, the token after it is used
														// instead.
														strDueDate = strArrSplitArray[intTemp + 1].Substring(0, 8);
														blnDueDate = true;
													}
													else
													{
														strDueDate = strArrSplitArray[intTemp + 2].Substring(0, 8);
														blnDueDate = true;
													}
												}

												else if (strArrSplitArray[intTemp].IndexOf(StringTable.CachedString863(), 0) == 0 & blnTwo && blnCompletedDate == false)
												{
													String strConstructedTemporary = strArrSplitArray[intTemp].Replace(StringTable.CachedString863(), StringTable.BLANK());
													int intLength = 0;
													int.TryParse(strConstructedTemporary, out intLength);

													if (intLength < strArrSplitArray[intTemp + 1].Length)
													{
														strCompletedDate = strArrSplitArray[intTemp + 1].Substring(0, 8);
														blnCompletedDate = true;
													}
													else
													{
														strCompletedDate = strArrSplitArray[intTemp + 2].Substring(0, 8);
														blnCompletedDate = true;
													}
												}

												else if (strArrSplitArray[intTemp].IndexOf(StringTable.CachedString867(), 0) == 0 & blnOne && blnDueTime == false)
												{
													// The marker tested is CachedString867, but
													// CachedString868 is removed before the length is
													// parsed. The value is read only to set blnDueTime
													// and is then thrown away.
													String strConstructedTemporary = strArrSplitArray[intTemp].Replace(StringTable.CachedString868(), StringTable.BLANK());
													int intLength = 0;
													int.TryParse(strConstructedTemporary, out intLength);

													if (intLength < strArrSplitArray[intTemp + 1].Length)
													{
														_ = strArrSplitArray[intTemp + 1].Substring(0, intLength);
														blnDueTime = true;
													}
												}

												else if (strArrSplitArray[intTemp].IndexOf(StringTable.CachedString869(), 0) == 0 & blnFour && blnFlags == false)
												{
													String strConstructedTemporary = strArrSplitArray[intTemp].Replace(StringTable.CachedString869(), StringTable.BLANK());
													int intLength = 0;
													int.TryParse(strConstructedTemporary, out intLength);

													if (intLength < strArrSplitArray[intTemp + 1].Length)
													{
														strStatusTemp = strArrSplitArray[intTemp + 1].Substring(0, intLength);
														blnFlags = true;
													}
												}
											}
											catch
											{
											}
										}

										String strTempSubject = strRemote;
										if (strTempSubject.Length == 0 && strBody.Length > 0) strTempSubject = strBody;
										String strDue = strFromRest;
										String strCompleted = strToRest;
										if (strFromRest.Length == 0 && strDueDate.Length > 0) strDue = strDueDate;
										if (strToRest.Length == 0 && strCompletedDate.Length > 0) strCompleted = strCompletedDate;

										// The due and completed values must be at least 8
										// characters laid out as yyyyMMdd; for "20240315" this
										// builds "2024" + SLASH + "03" + SLASH + "15" plus a
										// suffix before Convert.ToDateTime. A shorter value throws
										// and no task is added.
										String strManualDueDate = strDue.Substring(0, 4);
										strManualDueDate += StringTable.SLASH();
										strManualDueDate += strDue.Substring(4, 2);
										strManualDueDate += StringTable.SLASH();
										strManualDueDate += strDue.Substring(6, 2);
										strManualDueDate += StringTable.CachedString870();

										String strManualCompletedDate = strCompleted.Substring(0, 4) + StringTable.SLASH();
										strManualCompletedDate += strCompleted.Substring(4, 2);
										strManualCompletedDate += StringTable.SLASH();
										strManualCompletedDate += strCompleted.Substring(6, 2);
										strManualCompletedDate += StringTable.CachedString870();

										// Convert.ToDateTime reads the built text with the current
										// culture, so the slash-separated year-month-day order has
										// to be one it accepts.
										DateTime dtStartDate = Convert.ToDateTime(strManualDueDate);
										DateTime dtEndDate = Convert.ToDateTime(strManualCompletedDate);

										MapiTask objMapiTask = new MapiTask(strTempSubject, String.Empty, dtStartDate, dtEndDate);
										if (strSubject.Length > 0) objMapiTask.Body = strSubject;
										// A status text that matches none of the five known values
										// leaves the task at its default status.
										if (strStatusTemp.Length > 0)
										{
											if (strStatusTemp == StringTable.CachedString871()) objMapiTask.Status = MapiTaskStatus.InProgress;
											else if (strStatusTemp == StringTable.CachedString872()) objMapiTask.Status = MapiTaskStatus.Complete;
											else if (strStatusTemp == StringTable.CachedString873()) objMapiTask.Status = MapiTaskStatus.Waiting;
											else if (strStatusTemp == StringTable.CachedString874()) objMapiTask.Status = MapiTaskStatus.NotStarted;
											else if (strStatusTemp == StringTable.CachedString875()) objMapiTask.Status = MapiTaskStatus.Deferred;
										}

										mapiTasks.Add(objMapiTask);
									}

									else
									{
										// When the split finds no task block, the raw strFromRest
										// and strToRest are used as dates. If they were not found
										// they are still the caller's values, and an unparsable
										// value throws, so 0 is returned.
										DateTime dtStartDate = Convert.ToDateTime(strFromRest);
										DateTime dtEndDate = Convert.ToDateTime(strToRest);

										MapiTask objMapiTask = new MapiTask(strRemote, String.Empty, dtStartDate, dtEndDate);
										mapiTasks.Add(objMapiTask);
									}
									// The return codes tell the caller which layout was read: 8
									// fills the three ref strings and adds no task, and 15 adds
									// one MapiTask to mapiTasks. 0 means the file is missing, the
									// type is not known, or parsing threw.
									return 15;
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			return 0;
		}
	}
}
