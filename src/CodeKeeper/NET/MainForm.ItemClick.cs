/*
 * Dispatches every DotNetBar menu, toolbar and context-menu click on the main form by item name,
 * and holds the helpers those handlers call. Tree moves rewrite a codeitems row's parentid and
 * readonly columns over the shared OleDb connection conn. After a successful write they rebuild
 * the TreeView with LoadTree and reselect the moved row with SelectNodeById, so the tree shown is
 * whatever the database now holds. Creating or opening a database replaces conn and stores the
 * path under the settings subkey of rk. Each then runs AddRecentFile, LoadRecentFiles and
 * LoadFiles in that order; AddRecentFile keeps five recent-file slots in the registry, filled
 * round robin.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using DevComponents.DotNetBar;

namespace CodeKeeper.NET
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Sets the parent of the row whose id is destNo.ID to sourceNo.ID and clears its readonly
		/// flag, then rebuilds the tree; for example sourceNo.ID 3 and destNo.ID 7 build "UPDATE
		/// codeitems SET parentid=3,readonly=false WHERE id=7". The IDs are concatenated straight
		/// into the SQL text, so they are written as their integer string form.
		/// </summary>
		private void MoveNode(TreeNodeItem sourceNo, TreeNodeItem destNo, System.Windows.Forms.TreeNode sourceNode, System.Windows.Forms.TreeNode destNode)
		{
			string sql = "UPDATE codeitems SET parentid=";
			sql += sourceNo.ID+",readonly=false WHERE id=";
			sql += destNo.ID;
			System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(sql, conn);
			// ExecuteNonQuery returns the affected row count; only -1 is treated as failure, so an
			// id that matches no row gives 0 and still goes on to the reload. Exceptions from the
			// command are not caught here and reach the caller.
			int result = command.ExecuteNonQuery();
			if (result == -1) 
			{
				MessageBox.Show(this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// The node being re-parented (destNode) is detached and the source expanded only when
			// the two are different nodes; when they are the same node it is left in place.
			if (sourceNode != destNode)
			{
				sourceNode.Expand();
				destNode.Remove();
			}
			// The tree is rebuilt before SelectNodeById is called, so SelectNodeById always works against the refreshed
			// nodes for the moved ID.
			LoadTree();
			SelectNodeById(destNo.ID);
		}


		/// <summary>
		/// Same as MoveNode, except the moved row keeps readonly=true; the two must stay identical apart
		/// from that flag value.
		/// </summary>
		private void MoveNodeAsCategory(TreeNodeItem sourceNo, TreeNodeItem destNo, System.Windows.Forms.TreeNode sourceNode, System.Windows.Forms.TreeNode destNode)
		{
			string sql = "UPDATE codeitems SET parentid=";
			// Concatenating an int with a string yields text, so sourceNo.ID 3 and destNo.ID 7
			// give "parentid=3,readonly=true WHERE id=7".
			sql += sourceNo.ID+",readonly=true WHERE id=";
			sql += destNo.ID;
			System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(sql, conn);
			int result = command.ExecuteNonQuery();
			if (result == -1) 
			{
				MessageBox.Show(this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if (sourceNode != destNode)
			{
				sourceNode.Expand();
				destNode.Remove();
			}
			LoadTree();
			SelectNodeById(destNo.ID);
		}

		/// <summary>
		/// Moves sourceNo's row to the root (parentid 0) and marks it readonly; unlike MoveNode and MoveNodeAsCategory,
		/// the row updated is sourceNo itself, and SelectNodeById receives sourceNo.ID.
		/// </summary>
		private void MoveNodeToRoot(TreeNodeItem sourceNo, System.Windows.Forms.TreeNode sourceNode, System.Windows.Forms.TreeNode destNode)
		{
			string sql = "UPDATE codeitems SET parentid=";
			// 0 plus the string literal is string concatenation, not arithmetic, so for
			// sourceNo.ID 12 the full command is "UPDATE codeitems SET parentid=0,readonly=true
			// WHERE id=12".
			sql += 0+",readonly=true WHERE id=";
			sql += sourceNo.ID;
			System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(sql, conn);
			int result = command.ExecuteNonQuery();
			if (result == -1) 
			{
				MessageBox.Show(this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if (sourceNode != destNode)
			{
				sourceNode.Expand();
				destNode.Remove();
			}
			LoadTree();
			SelectNodeById(sourceNo.ID);
		}

		/// <summary>
		/// The same command is reachable through several item names (main menu, toolbar and context
		/// menus), and each such case calls the same method. A command that gains a new item name
		/// needs its own case here, because unknown names fall to default and do nothing.
		/// </summary>
		private void dotNetBarManager_ItemClick(object sender, System.EventArgs e)
		{
			BaseItem item = sender as BaseItem;
			if (item == null) return;
			// Items with an empty Name and items the bar creates itself (SystemItem) are ignored
			// before the switch runs.
			if (item.Name == "" || item.SystemItem) return;
			switch (item.Name)
			{
				default:
					return;
				case "iCreateDB":
					CreateDatabase();
					break;
				case "iSaveAs":
					ShowSaveAs();
					break;
				case "iOpenDB":
					OpenDatabase();
					break;
				case "iCloseDB":
					CloseDatabase();
					break;
				case "iNewCategory":
					NewCategoryPressed();
					break;
				case "iNewItem":
					NewItemPressed();
					break;
				case "iImportFromFile":
					OpenReguralFile();
					break;
				case "iImportFromBatch":
					ImportFromFolder();
					break;
				case "iExportToFile":
					ExportToFile();
					break;
				case "iExportToBatch":
					ExportToBatch();
					break;
				case "iPageSetup":
					// Page setup is always bound to txtNotes, whichever tab is selected.
					PageSetup ps = new PageSetup();
					ps.ShowDialog(this.txtNotes);
					break;
				case "iPrintPreview":
					// Tab index 0 is the code view (txtCode) and 1 the notes view (txtNotes); any other index
					// does nothing.
					if (this.tabControl1.SelectedIndex == 0) this.txtCode.PrintPreview();
					else if (this.tabControl1.SelectedIndex == 1)
					{
						this.txtNotes.PrintPreview("CodeKeeper .NET Document");
					}
					break;
				case "iPrint":
					if (this.tabControl1.SelectedIndex == 0) this.txtCode.Print();
					else if (this.tabControl1.SelectedIndex == 1)
					{
						this.txtNotes.Print("CodeKeeper .NET Document");
					}
					break;
				case "iExit":
					// m_CloseForm is set before Close, so it is already true when the form's
					// closing events run.
					m_CloseForm = true;
					this.Close();
					break;
				case "iEditCategoryItem":
					EditSelectedNode();
					break;
				case "iDeleteCategoryItem":
					DeleteSelectedNode();
					break;
				case "iMoveItem":
					MoveSelectedNode();
					break;
				case "iNewBookmark":
					AddBookmark();
					break;
				case "iEditBookmark":
					EditBookmark();
					break;
				case "iDeleteBookmark":
					DeleteBookmark();
					break;
				case "iGoTo":
					txtCode.GoTo();
					break;
				case "iCode":
					this.tabControl1.SelectedIndex = 0;
					break;
				case "iNotes":
					this.tabControl1.SelectedIndex = 1;
					break;
				case "iSearchResults":
					// The dock bar is unpinned from auto-hide and made visible before its tab is
					// chosen, so the chosen tab is actually shown. Index 0 is used here and 1 for
					// bookmarks.
					if(this.dotNetBarManager.Bars["DockBar"].AutoHide)
					{
						this.dotNetBarManager.Bars["DockBar"].AutoHide = false;
					}
					if(!this.dotNetBarManager.Bars["DockBar"].Visible)
					{
						this.dotNetBarManager.Bars["DockBar"].Visible = true;
					}
					this.dotNetBarManager.Bars["DockBar"].SelectedDockTab = 0;
					break;
				case "iBookmarks":
					if(this.dotNetBarManager.Bars["DockBar"].AutoHide)
					{
						this.dotNetBarManager.Bars["DockBar"].AutoHide = false;
					}
					if(!this.dotNetBarManager.Bars["DockBar"].Visible)
					{
						this.dotNetBarManager.Bars["DockBar"].Visible = true;
					}
					this.dotNetBarManager.Bars["DockBar"].SelectedDockTab = 1;
					break;
				case "iExpandAll":
				{
					this.ExpandNodes(treeViewCode,true);
					break;
				}
				case "iCollapseAll":
					this.ExpandNodes(treeViewCode,false);
					break;
				case "iBack":
					HistoryBack();
					break;
				case "iForward":
					HistoryForward();
					break;
				case "iSearch":
					SearchItems();
					break;
				case "iRegExChecker":
					// Bundled tools and help are resolved against the executable's folder, while
					// the calculator and notepad come from the system directory.
					StartProcess(Application.StartupPath+"\\RegexChecker.NET.exe");
					break;
				case "iSettings":
					ShowSettings();
					break;
				case "iCalculator":
					StartProcess(System.Environment.SystemDirectory+"\\calc.exe");
					break;
				case "iNotepad":
					StartProcess(System.Environment.SystemDirectory+"\\notepad.exe");
					break;
				case "iHelp":
					StartProcess(Application.StartupPath+"\\Help File.chm");
					break;
				case "iRegister":
					ShowRegister();
					break;
				case "iAbout":
					ShowAbout();
					break;
				case "iCheckUpate":
					UpdateForm uf = new UpdateForm();
					uf.ShowDialog();
					break;
				case "iVisitWebsite":
					// StartProcess hands URL and mailto strings to the shell, which opens them
					// with the registered handler.
					StartProcess("http://www.product.example/news.htm");
					break;
				case "iSendSupport":
					// The support mail subject carries the version, with "-RE" appended when inRegistration is
					// false.
					string ver = "v"+this.Version.Major+"."+this.Version.Minor+"."+this.Version.Build;
					if (this.inRegistration) StartProcess("mailto:support@vendor.example?subject=CodeKeeper.NET-"+ver);
					else StartProcess("mailto:support@vendor.example?subject=CodeKeeper.NET-"+ver+"-RE");
					break;
				case "iPurchase":
					StartProcess("http://www.vendor.example/purchase.htm");
					break;
				case "sbCreateDB":
					CreateDatabase();
					break;
				case "sbSaveAs":
					ShowSaveAs();
					break;
				case "sbOpenDB":
					OpenDatabase();
					break;
				case "sbCloseDB":
					CloseDatabase();
					break;
				case "sbNewCategory":
					NewCategoryPressed();
					break;
				case "sbNewItem":
					NewItemPressed();
					break;
				case "sbEditCategoryItem":
					EditSelectedNode();
					break;
				case "sbDeleteCategoryItem":
					DeleteSelectedNode();
					break;
				case "sbImport":
					// The toolbar import and export buttons call OpenFilePressed and ShowExport.
					// These are not the methods behind the menu's file and batch import and export
					// items.
					OpenFilePressed();
					break;
				case "sbExport":
					ShowExport();
					break;
				case "sbBack":
					HistoryBack();
					break;
				case "sbForward":
					HistoryForward();
					break;
				case "sbExpandAll":
					this.ExpandNodes(treeViewCode,true);
					break;
				case "sbCollapseAll":
					this.ExpandNodes(treeViewCode,false);
					break;
				case "sbNewBookmark":
					AddBookmark();
					break;
				case "sbEditBookmark":
					EditBookmark();
					break;
				case "sbDeleteBookmark":
					DeleteBookmark();
					break;
				case "sbCalculator":
					StartProcess(System.Environment.SystemDirectory+"\\calc.exe");
					break;
				case "sbNotepad":
					StartProcess(System.Environment.SystemDirectory+"\\notepad.exe");
					break;
				case "sbSearch":
					SearchItems();
					break;
				case "sbExit":
					m_CloseForm = true;
					this.Close();
					break;
				case "tbsCSharp":
					// Each language button passes a fixed key to SetSyntaxLanguage; SQL maps to
					// "PLSQLIni".
					SetSyntaxLanguage("CSharpIni");
					break;
				case "tbsVBNET":
					SetSyntaxLanguage("VBIni");
					break;
				case "tbsCPP":
					SetSyntaxLanguage("CPPIni");
					break;
				case "tbsMFC":
					SetSyntaxLanguage("MFCIni");
					break;
				case "tbsSQL":
					SetSyntaxLanguage("PLSQLIni");
					break;
				case "tbsVBScript":
					SetSyntaxLanguage("VBScriptIni");
					break;
				case "tbsJScript":
					SetSyntaxLanguage("JScriptIni");
					break;
				case "tbsPHP":
					SetSyntaxLanguage("PHPIni");
					break;
				case "tbsIDL":
					SetSyntaxLanguage("IDLIni");
					break;
				case "tbsJava":
					SetSyntaxLanguage("JavaIni");
					break;
				case "tbsHTML":
					SetSyntaxLanguage("HTMLIni");
					break;
				case "tbsXML":
					SetSyntaxLanguage("XMLIni");
					break;
				case "cmtNewCategory":
					NewCategoryPressed();
					break;
				case "cmtNewItem":
					NewItemPressed();
					break;
				case "cmtEdit":
					EditSelectedNode();
					break;
				case "cmtMove":
					MoveSelectedNode();
					break;
				case "cmtDelete":
					DeleteSelectedNode();
					break;
				case "cmtExpand":
					this.ExpandSelectedNode(treeViewCode,true);
					break;
				case "cmtCollapse":
					this.ExpandSelectedNode(treeViewCode,false);
					break;
				case "cmcCopy":
					// Passing true as the second argument leaves the copied text on the clipboard
					// after the application exits.
					Clipboard.SetDataObject(this.txtCode.SelectedText, true);
					break;
				case "cmcSelectAll":
					txtCode.SelectAll();
					// After a select-all there is always a selection, so the Copy entry of the
					// code context menu is enabled here.
					this.dotNetBarManager.ContextMenus["ContextMenuCode"].SubItems["cmcCopy"].Enabled = true;
					break;
				case "cmcGoTo":
					txtCode.GoTo();
					break;
				case "cmcExportCode":
					ShowExport();
					break;
				case "cmnCopy":
					// On tab 0 this context menu copies from txtFloat, not txtCode; on tab 1 it
					// copies from txtNotes; any other index does nothing.
					if (this.tabControl1.SelectedIndex == 0) this.txtFloat.Copy();
					else if (this.tabControl1.SelectedIndex == 1) this.txtNotes.Copy();
					break;
				case "cmnSelectAll":
					if (this.tabControl1.SelectedIndex == 0) this.txtFloat.SelectAll();
					else if (this.tabControl1.SelectedIndex == 1) this.txtNotes.SelectAll();
					break;
				case "cmbEditBookmark":
					EditBookmark();
					break;
				case "cmbDeleteBookmark":
					DeleteBookmark();
					break;
				// Each recent-file item carries its full database path as its Text, which is what
				// OpenConnection receives.
				case "iRf1":
					OpenConnection(this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf1").Text);
					break;
				case "iRf2":
					OpenConnection(this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf2").Text);
					break;
				case "iRf3":
					OpenConnection(this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf3").Text);
					break;
				case "iRf4":
					OpenConnection(this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf4").Text);
					break;
				case "iRf5":
					OpenConnection(this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf5").Text);
					break;
			}
		}

		public Version Version {
			get {
				FileVersionInfo ver = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
				return new Version(ver.FileMajorPart, ver.FileMinorPart, ver.FileBuildPart);
			}
		}

		/// <summary>
		/// Moves the selected tree node to a new parent chosen in the MoveItem dialog. Nodes with
		/// ParentID -1 are never moved. A node with ParentID 0 or ReadOnly set is handled as a
		/// category: it can go to the root or under another category, and it is always stored as
		/// readonly=true. Any other node is an item and only its parentid changes. In each branch,
		/// the row is updated first, the node is then moved in memory, and the tree is rebuilt and
		/// the node reselected by ID. Database errors and exceptions are reported in a message box.
		/// </summary>
		private void MoveSelectedNode()
		{
			TreeNode theNode = this.treeViewCode.SelectedNode;
			if (theNode==null) return;
			// The cast requires every tree node's Tag to hold a TreeNodeItem; any other Tag throws
			// InvalidCastException here.
			TreeNodeItem tn = (TreeNodeItem)theNode.Tag;
			if (tn.ParentID == -1) return;
			if (tn.ParentID == 0 || tn.ReadOnly)
			{       
				// The last argument, true, opens the dialog in category mode; the current parent's
				// text is passed to it as the present location.
				MoveItem mit = new MoveItem(this.m_Categories, tn, theNode.Parent.Text, true);
				if (mit.ShowDialog() == DialogResult.OK)
				{
					if (mit.RootOrNot == 1)
					{
						// ParentID is changed in memory before the write runs, so it keeps the new
						// value even if the update then fails.
						tn.ParentID = 0;
						try
						{
							string sql = "UPDATE codeitems SET parentid=";
							// For tn.ID 9 this builds "UPDATE codeitems SET
							// parentid=0,readonly=true WHERE id=9".
							sql += "0,readonly=true WHERE id=";
							sql += tn.ID;
							System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(sql, conn);
							int result = command.ExecuteNonQuery();
							if (result == -1) 
							{
								MessageBox.Show(this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							}
							else
							{
								theNode.Parent.Nodes.Remove(theNode);
								// Only the top-level nodes of m_DatabaseNode are scanned for the target ID; a
								// category nested deeper will not receive the moved node, although
								// the database row is still updated.
								for (int i = 0; i < this.m_DatabaseNode.Nodes.Count; i++)
								{
									TreeNode tnode = this.m_DatabaseNode.Nodes[i];
									TreeNodeItem ni = (TreeNodeItem)tnode.Tag;
									if (ni.ID == 0)
									{
										tnode.Nodes.Add(theNode);
									}
								}
								// Nodes[0].Expand needs the rebuilt tree to have at least one root
								// node.
								this.LoadTree();
								this.treeViewCode.Nodes[0].Expand();
								this.SelectNodeById(tn.ID);
							}
						}
						catch
						{
							MessageBox.Show(this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					}
					else
					{
						TreeNodeItem cat = mit.Category;
						// A top-level category preselects no category; OK without one moves nothing.
						if (cat == null) return;
						// The target may be neither the category itself nor the one it is in
						// already; another category of the same name is a valid target.
						if (tn.ID == cat.ID || tn.ParentID == cat.ID)
						{
							MessageBox.Show("Could not move to the same category", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
						// With cat.ID 4 and tn.ID 9, the command becomes "UPDATE codeitems SET
						// parentid=4,readonly=true WHERE id=9".
						tn.ParentID = cat.ID;
						try
						{
							string sql = "UPDATE codeitems SET parentid=";
							sql += cat.ID+",readonly=true WHERE id=";
							sql += tn.ID;
							System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(sql, conn);
							int result = command.ExecuteNonQuery();
							if (result == -1) 
							{
								MessageBox.Show(this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							}
							else
							{
								theNode.Parent.Nodes.Remove(theNode);

								for (int i = 0; i < this.m_DatabaseNode.Nodes.Count; i++)
								{
									TreeNode tnode = this.m_DatabaseNode.Nodes[i];
									TreeNodeItem ni = (TreeNodeItem)tnode.Tag;
									if (ni.ID == cat.ID)
									{
										tnode.Nodes.Add(theNode);
									}
								}
								this.LoadTree();
								this.treeViewCode.Nodes[0].Expand();
								this.SelectNodeById(tn.ID);
							}
						}
						catch
						{
							MessageBox.Show(this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					}
				}
			}
			else
			{     
				// The last argument, false, opens the dialog in item mode, where the root choice
				// is not used.
				MoveItem mit = new MoveItem(this.m_Categories, tn, theNode.Parent.Text, false);
				if (mit.ShowDialog() == DialogResult.OK)
				{
					TreeNodeItem cat = mit.Category;
					tn.ParentID = cat.ID;
					try
					{
						string sql = "UPDATE codeitems SET parentid=";
						// This branch leaves the readonly column untouched; cat.ID 4 and tn.ID 9
						// give "UPDATE codeitems SET parentid=4 WHERE id=9".
						sql += cat.ID+" WHERE id=";
						sql += tn.ID;
						System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(sql, conn);
						int result = command.ExecuteNonQuery();
						if (result == -1) 
						{
							MessageBox.Show(this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
						else
						{
							theNode.Parent.Nodes.Remove(theNode);
							// As in the category branch, only the top-level nodes under
							// m_DatabaseNode are searched for the target category.
							for (int i = 0; i < this.m_DatabaseNode.Nodes.Count; i++)
							{
								TreeNode tnode = this.m_DatabaseNode.Nodes[i];
								TreeNodeItem ni = (TreeNodeItem)tnode.Tag;
								if (ni.ID == cat.ID)
								{
									tnode.Nodes.Add(theNode);
								}
							}
							this.LoadTree();
							this.treeViewCode.Nodes[0].Expand();
							this.SelectNodeById(tn.ID);
						}
					}
					catch
					{
						MessageBox.Show(this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
		}



		/// <summary>
		/// Any exception from Process.Start, such as a missing file or no registered handler, is
		/// caught and reported along with the path that failed.
		/// </summary>
		private void StartProcess(string path)
		{
			try
			{
				Process.Start(path);
			}
			catch
			{
				MessageBox.Show("Could not load:\r\n"+path, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}


		private void SetBarStyle(eDotNetBarStyle style)
		{
			// Changing the manager's Style restyles every bar it owns at once.
			this.dotNetBarManager.Style = style;
		}
		
		/// <summary>
		/// DotNetBar theming follows the m_ThemeAware setting only while a system theme is active; otherwise
		/// every bar is forced to non-themed. Each bar has to recalculate its layout for the change
		/// to show.
		/// </summary>
		private void ApplyBarTheme()
		{
			if (this.dotNetBarManager.IsThemeActive)
			{
				foreach (DevComponents.DotNetBar.Bar bar in this.dotNetBarManager.Bars)
				{
					bar.ThemeAware = this.m_ThemeAware;
					bar.RecalcLayout();
				}
				// Refresh runs once, after every bar has recalculated its layout.
				this.Refresh();

			}
			else
			{
				foreach (DevComponents.DotNetBar.Bar bar in this.dotNetBarManager.Bars)
				{
					bar.ThemeAware = false;
					bar.RecalcLayout();
				}
				this.Refresh();
			}
		}

		/// <summary>
		/// Creates a new database by copying the empty template from the Resources folder to the
		/// path the user picks, then opening the copy as conn. If the template is missing, an error
		/// is shown and nothing else happens. Any exception outside the inner try, such as a failed
		/// copy, is swallowed with no message.
		/// </summary>
		private void CreateDatabase()
		{
			try
			{
				if (File.Exists(Application.StartupPath+"\\Resources\\ClearDatabase.mdb"))
				{
					SaveFileDialog saveDlg = new System.Windows.Forms.SaveFileDialog();
					saveDlg.Title = "Create New Database";
					saveDlg.Filter = "Microsoft Access Database(*.mdb)|*.mdb|All Files (*.*)|*.*";
					saveDlg.CheckPathExists = true;
					saveDlg.OverwritePrompt = true;
					saveDlg.DefaultExt = "mdb";
					if (saveDlg.ShowDialog() == DialogResult.OK)
					{
						// conn is closed before the copy, so the template can overwrite the
						// currently open file if the user picks it and confirms the overwrite
						// prompt.
						if (this.conn != null)
							this.conn.Close();
						FileInfo template = new FileInfo(Application.StartupPath+"\\Resources\\ClearDatabase.mdb");
						// The second argument, true, lets CopyTo replace an existing file at the
						// chosen path.
						template.CopyTo(saveDlg.FileName, true);
						string path = saveDlg.FileName;
						try
						{
							// The path goes straight into the connection string, so a path
							// containing ';' would split it. An error after the copy is reported,
							// and conn stays closed if the open fails.
							string connString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+path+";Persist Security Info=False;";
							System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection(connString);
							connection.Open();
							this.conn = connection;
							// The chosen path is stored as dbPath under the program's settings
							// subkey of rk, which is created if it does not exist yet.
							this.rGPD = this.rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
							this.rGPD.SetValue("dbPath", path);
							this.rGPD.Close();
							// Only the file name is kept, so a path like C:\Data\code.mdb is
							// stored as code.mdb.
							this.m_DataBaseFileName = Path.GetFileName(saveDlg.FileName);
							// AddRecentFile compares the path with the recent-file menu texts as
							// they are now, before LoadRecentFiles runs after it.
							this.AddRecentFile(saveDlg.FileName);
							this.LoadRecentFiles();
							this.LoadFiles();
						}
						catch
						{
							MessageBox.Show("Could not open connection for:\r\n" + path, "Database Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
				else
				{
					MessageBox.Show("Could not find file:"+Application.StartupPath+"\\Resources\\ClearDatabase.mdb", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
			catch{}
		}

		/// <summary>
		/// On a failed open the old connection stays assigned and the error is reported; on success
		/// the old connection is closed.
		/// </summary>
		private void OpenDatabase()
		{
			OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
			ofd.Title = "Open Database";
			ofd.CheckPathExists = true;
			ofd.Filter = "Microsoft Access Database(*.mdb)|*.mdb|All Files (*.*)|*.*";
			if (ofd.ShowDialog() == DialogResult.OK)
			{
				string path = ofd.FileName;
				try
				{
					string connString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+path+";Persist Security Info=False;";
					System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection(connString);
					// The new connection is opened before the old one is touched, so a file that
					// cannot be opened leaves the current database in use.
					connection.Open();
					if (this.conn != null)
						this.conn.Close();
					this.conn = connection;
					this.rGPD = this.rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					this.rGPD.SetValue("dbPath", path);
					this.rGPD.Close();
					this.m_DataBaseFileName = Path.GetFileName(ofd.FileName);
					this.AddRecentFile(ofd.FileName);
					this.LoadRecentFiles();
					this.LoadFiles();
					// conn has already been replaced at this point, so an exception from here on,
					// such as from LoadFiles or an empty tree, is still reported as a connection
					// failure.
					this.treeViewCode.Nodes[0].Expand();
				}
				catch
				{
					MessageBox.Show("Could not open connection for:\r\n" + path, "Database Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// The user is always sent on to create or open a database; cancelling either dialog leaves
		/// conn closed and the tree empty.
		/// </summary>
		private void CloseDatabase()
		{
			if (this.conn != null)
				this.conn.Close();
			// conn is closed but stays assigned; CreateDatabase and OpenDatabase both call Close
			// on it again before replacing it.
			this.treeViewCode.Nodes.Clear();
			this.txtCode.Clear();
			this.txtFloat.Clear();
			DialogResult dgr = MessageBox.Show("Do you want to create new database?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (dgr == DialogResult.Yes) CreateDatabase();
			else OpenDatabase();
		}


		/// <summary>
		/// Records path in one of five registry slots, db1 to db5, used round robin. LastDB holds
		/// the number of the next slot to write; for example, when LastDB is 3 the path goes to db3
		/// and LastDB becomes 4. After db5 it wraps back to 1. A path equal to the Text of any of
		/// the five recent-file menu items is not written, and this comparison is ordinal and
		/// case-sensitive. Only one slot is written per call.
		/// </summary>
		private void AddRecentFile(string path)
		{
			string lastDB = "1";
			try
			{
				this.rGPS = this.rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
				// LastDB is written as an integer and compared as text, so the stored value 2
				// reads back as "2". If the key cannot be opened, the exception is caught and
				// lastDB stays "1", so slot db1 is used.
				lastDB = this.rGPS.GetValue("LastDB", "1").ToString();
				rGPS.Close();
			}
			catch
			{
			}
			if (lastDB == "1")
			{
				if (path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf1").Text 
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf2").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf3").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf4").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf5").Text)
				{
					this.rGPD = this.rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					this.rGPD.SetValue("db1", path);
					this.rGPD.SetValue("LastDB", 2);
					this.rGPD.Close();
				}
			}
			else if (lastDB == "2")
			{
				if (path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf1").Text 
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf2").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf3").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf4").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf5").Text)
				{
					this.rGPD = this.rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					this.rGPD.SetValue("db2", path);
					this.rGPD.SetValue("LastDB", 3);
					this.rGPD.Close();
				}
			}
			else if (lastDB == "3")
			{
				if (path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf1").Text 
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf2").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf3").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf4").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf5").Text)
				{
					this.rGPD = this.rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					this.rGPD.SetValue("db3", path);
					this.rGPD.SetValue("LastDB", 4);
					this.rGPD.Close();
				}
			}
			else if (lastDB == "4")
			{
				if (path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf1").Text 
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf2").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf3").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf4").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf5").Text)
				{
					this.rGPD = this.rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					this.rGPD.SetValue("db4", path);
					this.rGPD.SetValue("LastDB", 5);
					this.rGPD.Close();
				}
			}
			else
			{
				// This branch handles "5" and any other unrecognised LastDB value: it writes db5
				// and resets LastDB to 1.
				if (path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf1").Text 
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf2").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf3").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf4").Text
					&& path != this.dotNetBarManager.Bars["MainMenu"].GetItem("iRf5").Text)
				{
					this.rGPD = this.rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					this.rGPD.SetValue("db5", path);
					this.rGPD.SetValue("LastDB", 1);
					this.rGPD.Close();
				}
			}
		}



	}
}
