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
		/// Sets destNo's row to sit under sourceNo and clears its readonly flag; the names are
		/// swapped relative to the SQL, so sourceNo is the new parent and destNo is the row being
		/// moved. Both IDs are concatenated directly into the statement text.
		/// </summary>
		private void nk(TreeNodeItem sourceNo, TreeNodeItem destNo, System.Windows.Forms.TreeNode sourceNode, System.Windows.Forms.TreeNode destNode)
		{
			string sql = "UPDATE codeitems SET parentid=";
			sql += sourceNo.ID+",readonly=false WHERE id=";
			sql += destNo.ID;
			System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(sql, conn);
			int result = command.ExecuteNonQuery();
			// ExecuteNonQuery returns -1 only for statements that affect no row count; an UPDATE
			// that matches nothing returns 0, which is treated here as success and still reaches
			// the tree refresh below.
			if (result == -1) 
			{
				MessageBox.Show(this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// When source and destination are the same node, nothing is detached, so the node is
			// not removed from the tree it was just made a child of.
			if (sourceNode != destNode)
			{
				sourceNode.Expand();
				destNode.Remove();
			}
			// The tree is rebuilt before ua is called, so ua always works against the refreshed
			// nodes for the moved ID.
			LoadTree();
			ua(destNo.ID);
		}


		/// <summary>
		/// Same as nk, except the moved row keeps readonly=true; the two must stay identical apart
		/// from that flag value.
		/// </summary>
		private void nv(TreeNodeItem sourceNo, TreeNodeItem destNo, System.Windows.Forms.TreeNode sourceNode, System.Windows.Forms.TreeNode destNode)
		{
			string sql = "UPDATE codeitems SET parentid=";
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
			ua(destNo.ID);
		}

		/// <summary>
		/// Moves sourceNo's row to the root (parentid 0) and marks it readonly; unlike nk and nv,
		/// the row updated is sourceNo itself, and ua receives sourceNo.ID.
		/// </summary>
		private void mt(TreeNodeItem sourceNo, System.Windows.Forms.TreeNode sourceNode, System.Windows.Forms.TreeNode destNode)
		{
			string sql = "UPDATE codeitems SET parentid=";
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
			ua(sourceNo.ID);
		}

		/// <summary>
		/// Single click handler shared by menu, toolbar and context-menu items; it dispatches on
		/// the item Name, so renaming an item in the designer silently disconnects it. Items with
		/// an empty name or SystemItem set are ignored, as is any unlisted name.
		/// </summary>
		private void nw(object sender, System.EventArgs e)
		{
			BaseItem tv = sender as BaseItem;
			if (tv == null) return;
			if (tv.Name == "" || tv.SystemItem) return;
			switch (tv.Name)
			{
				default:
					return;
				case "iCreateDB":
					nz();
					break;
				case "iSaveAs":
					ShowSaveAs();
					break;
				case "iOpenDB":
					oa();
					break;
				case "iCloseDB":
					ob();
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
					ns();
					break;
				case "iExportToBatch":
					nt();
					break;
				case "iPageSetup":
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
					// The flag is set before Close so the closing logic can tell an explicit exit
					// from other ways the form closes.
					m_CloseForm = true;
					this.Close();
					break;
				case "iEditCategoryItem":
					nl();
					break;
				case "iDeleteCategoryItem":
					nm();
					break;
				case "iMoveItem":
					nx();
					break;
				case "iNewBookmark":
					ng();
					break;
				case "iEditBookmark":
					nn();
					break;
				case "iDeleteBookmark":
					nr();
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
					// The dock bar is forced out of auto-hide and made visible before the tab is
					// chosen, otherwise switching tabs would not show the panel. Tab 0 holds
					// search results, tab 1 bookmarks.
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
					ni();
					break;
				case "iForward":
					nj();
					break;
				case "iSearch":
					nh();
					break;
				case "iRegExChecker":
					ub(Application.StartupPath+"\\RegexChecker.NET.exe");
					break;
				case "iSettings":
					nq();
					break;
				case "iCalculator":
					ub(System.Environment.SystemDirectory+"\\calc.exe");
					break;
				case "iNotepad":
					ub(System.Environment.SystemDirectory+"\\notepad.exe");
					break;
				case "iHelp":
					ub(Application.StartupPath+"\\Help File.chm");
					break;
				case "iRegister":
					np();
					break;
				case "iAbout":
					no();
					break;
				case "iCheckUpate":
					UpdateForm uf = new UpdateForm();
					uf.ShowDialog();
					break;
				case "iVisitWebsite":
					ub("http://www.product.example/news.htm");
					break;
				case "iSendSupport":
					// The support mail subject carries the version, with "-RE" appended when inRegistration is
					// false.
					string ver = "v"+this.Version.Major+"."+this.Version.Minor+"."+this.Version.Build;
					if (this.inRegistration) ub("mailto:support@vendor.example?subject=CodeKeeper.NET-"+ver);
					else ub("mailto:support@vendor.example?subject=CodeKeeper.NET-"+ver+"-RE");
					break;
				case "iPurchase":
					ub("http://www.vendor.example/purchase.htm");
					break;
				case "sbCreateDB":
					nz();
					break;
				case "sbSaveAs":
					ShowSaveAs();
					break;
				case "sbOpenDB":
					oa();
					break;
				case "sbCloseDB":
					ob();
					break;
				case "sbNewCategory":
					NewCategoryPressed();
					break;
				case "sbNewItem":
					NewItemPressed();
					break;
				case "sbEditCategoryItem":
					nl();
					break;
				case "sbDeleteCategoryItem":
					nm();
					break;
				case "sbImport":
					OpenFilePressed();
					break;
				case "sbExport":
					nu();
					break;
				case "sbBack":
					ni();
					break;
				case "sbForward":
					nj();
					break;
				case "sbExpandAll":
					this.ExpandNodes(treeViewCode,true);
					break;
				case "sbCollapseAll":
					this.ExpandNodes(treeViewCode,false);
					break;
				case "sbNewBookmark":
					ng();
					break;
				case "sbEditBookmark":
					nn();
					break;
				case "sbDeleteBookmark":
					nr();
					break;
				case "sbCalculator":
					ub(System.Environment.SystemDirectory+"\\calc.exe");
					break;
				case "sbNotepad":
					ub(System.Environment.SystemDirectory+"\\notepad.exe");
					break;
				case "sbSearch":
					nh();
					break;
				case "sbExit":
					m_CloseForm = true;
					this.Close();
					break;
				case "tbsCSharp":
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
					nl();
					break;
				case "cmtMove":
					nx();
					break;
				case "cmtDelete":
					nm();
					break;
				case "cmtExpand":
					this.ex_SelectedNodes(treeViewCode,true);
					break;
				case "cmtCollapse":
					this.ex_SelectedNodes(treeViewCode,false);
					break;
				case "cmcCopy":
					Clipboard.SetDataObject(this.txtCode.SelectedText, true);
					break;
				case "cmcSelectAll":
					txtCode.SelectAll();
					// SelectAll does not raise the selection event that normally enables Copy, so
					// Copy is enabled by hand here.
					this.dotNetBarManager.ContextMenus["ContextMenuCode"].SubItems["cmcCopy"].Enabled = true;
					break;
				case "cmcGoTo":
					txtCode.GoTo();
					break;
				case "cmcExportCode":
					nu();
					break;
				case "cmnCopy":
					if (this.tabControl1.SelectedIndex == 0) this.txtFloat.Copy();
					else if (this.tabControl1.SelectedIndex == 1) this.txtNotes.Copy();
					break;
				case "cmnSelectAll":
					if (this.tabControl1.SelectedIndex == 0) this.txtFloat.SelectAll();
					else if (this.tabControl1.SelectedIndex == 1) this.txtNotes.SelectAll();
					break;
				case "cmbEditBookmark":
					nn();
					break;
				case "cmbDeleteBookmark":
					nr();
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
		/// Moves the selected item to another category or to the root. A ParentID of -1 is left
		/// alone, and the root-capable dialog is offered only for items already at root level or
		/// marked readonly.
		/// </summary>
		private void nx()
		{
			TreeNode theNode = this.treeViewCode.SelectedNode;
			if (theNode==null) return;
			TreeNodeItem tn = (TreeNodeItem)theNode.Tag;
			// Nodes whose ParentID is -1 cannot be moved.
			if (tn.ParentID == -1) return;
			if (tn.ParentID == 0 || tn.ReadOnly)
			{       
				// theNode.Parent is used unchecked, so the selected node is expected to always
				// have a parent here.
				MoveItem mit = new MoveItem(this.m_Languages, tn, theNode.Parent.Text, true);
				if (mit.ShowDialog() == DialogResult.OK)
				{
					if (mit.RootOrNot == 1)
					{
						// The in-memory ParentID is changed before the database write, so it stays
						// changed even if the UPDATE fails.
						tn.ParentID = 0;
						try
						{
							string sql = "UPDATE codeitems SET parentid=";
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
								// Only the top-level nodes of jq are scanned for the target ID; a
								// category nested deeper will not receive the moved node, although
								// the database row is still updated.
								for (int i = 0; i < this.jq.Nodes.Count; i++)
								{
									TreeNode tnode = this.jq.Nodes[i];
									TreeNodeItem ni = (TreeNodeItem)tnode.Tag;
									if (ni.ID == 0)
									{
										tnode.Nodes.Add((TreeNode)theNode);
									}
								}
								this.LoadTree();
								this.treeViewCode.Nodes[0].Expand();
								this.ua(tn.ID);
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

								for (int i = 0; i < this.jq.Nodes.Count; i++)
								{
									TreeNode tnode = this.jq.Nodes[i];
									TreeNodeItem ni = (TreeNodeItem)tnode.Tag;
									if (ni.ID == cat.ID)
									{
										tnode.Nodes.Add((TreeNode)theNode);
									}
								}
								this.LoadTree();
								this.treeViewCode.Nodes[0].Expand();
								this.ua(tn.ID);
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
				MoveItem mit = new MoveItem(this.m_Languages, tn, theNode.Parent.Text, false);
				if (mit.ShowDialog() == DialogResult.OK)
				{
					TreeNodeItem cat = mit.Category;
					tn.ParentID = cat.ID;
					try
					{
						string sql = "UPDATE codeitems SET parentid=";
						// Items that are not root-level and not readonly keep their readonly
						// value; only parentid changes.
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
							for (int i = 0; i < this.jq.Nodes.Count; i++)
							{
								TreeNode tnode = this.jq.Nodes[i];
								TreeNodeItem ni = (TreeNodeItem)tnode.Tag;
								if (ni.ID == cat.ID)
								{
									tnode.Nodes.Add((TreeNode)theNode);
								}
							}
							this.LoadTree();
							this.treeViewCode.Nodes[0].Expand();
							this.ua(tn.ID);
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
		/// Opens a file, program, URL or mailto link with the shell's default handler; any failure
		/// is reported with the path instead of thrown.
		/// </summary>
		private void ub(string path)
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


		private void mt(eDotNetBarStyle style)
		{
			this.dotNetBarManager.Style = style;
		}
		
		/// <summary>
		/// DotNetBar theming follows the m_AddAsChildren setting only while a system theme is active; otherwise
		/// every bar is forced to non-themed. Each bar has to recalculate its layout for the change
		/// to show.
		/// </summary>
		private void ny()
		{
			if (this.dotNetBarManager.IsThemeActive)
			{
				foreach (DevComponents.DotNetBar.Bar tn in this.dotNetBarManager.Bars)
				{
					tn.ThemeAware = this.m_AddAsChildren;
					tn.RecalcLayout();
				}
				this.Refresh();

			}
			else
			{
				foreach (DevComponents.DotNetBar.Bar tn in this.dotNetBarManager.Bars)
				{
					tn.ThemeAware = false;
					tn.RecalcLayout();
				}
				this.Refresh();
			}
		}

		/// <summary>
		/// A new database is a copy of the bundled empty template, so the template must exist
		/// beside the executable. The current connection is closed before the copy, because the
		/// chosen file may be the open database and is overwritten.
		/// </summary>
		private void nz()
		{
			try
			{
				if (File.Exists(Application.StartupPath+"\\Resources\\ClearDatabase.mdb"))
				{
					SaveFileDialog tn = new System.Windows.Forms.SaveFileDialog();
					tn.Title = "Create New Database";
					tn.Filter = "Microsoft Access Database(*.mdb)|*.mdb|All Files (*.*)|*.*";
					tn.CheckPathExists = true;
					tn.OverwritePrompt = true;
					tn.DefaultExt = "mdb";
					if (tn.ShowDialog() == DialogResult.OK)
					{
						if (this.conn != null)
							this.conn.Close();
						FileInfo fti = new FileInfo(Application.StartupPath+"\\Resources\\ClearDatabase.mdb");
						fti.CopyTo(tn.FileName, true);
						string path = tn.FileName;
						try
						{
							// The path goes straight into the connection string, so a path
							// containing ';' would split it. An error after the copy is reported,
							// and conn stays closed if the open fails.
							string conn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+path+";Persist Security Info=False;";
							System.Data.OleDb.OleDbConnection t1 = new System.Data.OleDb.OleDbConnection(conn);
							t1.Open();
							this.conn = t1;
							// dbPath remembers the last database so it can be reopened on the next
							// start.
							this.rGPD = this.rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
							this.rGPD.SetValue("dbPath", path);
							this.rGPD.Close();
							this.m_DataBaseFileName = Path.GetFileName(tn.FileName);
							this.AddRecentFile(tn.FileName);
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
		private void oa()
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
					string conn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+path+";Persist Security Info=False;";
					System.Data.OleDb.OleDbConnection t1 = new System.Data.OleDb.OleDbConnection(conn);
					t1.Open();
					if (this.conn != null)
						this.conn.Close();
					this.conn = t1;
					this.rGPD = this.rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					this.rGPD.SetValue("dbPath", path);
					this.rGPD.Close();
					this.m_DataBaseFileName = Path.GetFileName(ofd.FileName);
					this.AddRecentFile(ofd.FileName);
					this.LoadRecentFiles();
					this.LoadFiles();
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
		private void ob()
		{
			if (this.conn != null)
				this.conn.Close();
			this.treeViewCode.Nodes.Clear();
			this.txtCode.Clear();
			this.txtFloat.Clear();
			DialogResult dgr = MessageBox.Show("Do you want to create new database?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (dgr == DialogResult.Yes) nz();
			else oa();
		}


		/// <summary>
		/// LastDB is a rotating slot pointer 1–5 naming the next dbN value to write. It defaults to
		/// "1" when the key or value is missing, and any unknown value falls to slot 5. After slot
		/// 5 it wraps to 1, so the sixth new path overwrites db1. A path already shown in a
		/// recent-file item is skipped and the pointer does not advance.
		/// </summary>
		private void AddRecentFile(string path)
		{
			string lRU = "1";
			try
			{
				this.rGPS = this.rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
				lRU = this.rGPS.GetValue("LastDB", "1").ToString();
				rGPS.Close();
			}
			catch
			{
			}
			if (lRU == "1")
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
			else if (lRU == "2")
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
			else if (lRU == "3")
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
			else if (lRU == "4")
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
