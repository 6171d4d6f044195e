/*
 * Carries out MainForm's commands on a code library kept in an OleDb database: searching, adding
 * and editing bookmarks, editing and deleting categories and code items, moving nodes by drag,
 * stepping through navigation history, changing settings and exporting. The tree nodes of
 * treeViewCode carry TreeNodeItem tags that mirror codeitems rows, listView2 rows carry
 * BookmarkItem tags and listView1 rows carry int ids. Each database action runs SQL on the shared
 * conn, treats an ExecuteNonQuery result of -1 as failure and shows a message box. After a change
 * the tree is either patched in place or rebuilt with LoadTree, and then found again by id through
 * SelectNodeById and FindNode. A ParentID of -1 marks a node that cannot be edited or deleted, and
 * a ParentID of 0 or a set ReadOnly flag makes a node be handled as a category.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Xml;

using DevComponents.DotNetBar;
using TXTextControl;

namespace CodeKeeper.NET
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Private Methods

		/// <summary>
		/// Adds a bookmark for the selected tree node from BookmarkForm's name and description, and
		/// tags the new listView2 row with a BookmarkItem that pairs the code item id with the new
		/// bookmark id. Nothing happens if no node is selected or the dialog is cancelled.
		/// </summary>
		private void AddBookmark()
		{
			TreeNode tnode=treeViewCode.SelectedNode;
			if(tnode==null) return;

			BookmarkForm f=new BookmarkForm();
			if(f.ShowDialog()==DialogResult.OK)
			{
				TreeNodeItem nItem=(TreeNodeItem)tnode.Tag;
				string name=f.BookmarkName;
				string descr=f.BookmarkDescr;
				try
				{
					// OleDb binds ? placeholders by position, not by name, so the AddWithValue
					// calls must stay in placeholder order. Null values are sent as empty strings,
					// and the code item id is written directly into the text.
					string sql="INSERT INTO bookmarks (name,descr,codeid)";
					sql+=" VALUES (";
					sql+="?,";
					sql+="?,";
					sql+= nItem.ID +")";

					OleDbCommand dbCmd=new OleDbCommand(sql,conn);
					dbCmd.Parameters.AddWithValue("name",name ?? "");
					dbCmd.Parameters.AddWithValue("descr",descr ?? "");
					int ret=dbCmd.ExecuteNonQuery();
					// A -1 result and any exception caught below show the same message, and in
					// both cases no list row is added.
					if(ret==-1)
					{
						MessageBox.Show(this,"Cannot save to database. Database error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
						return;
					}

					// insert item's name,description ib listview 
					string[] arr=new string[2];
					arr[0]=name;
					arr[1]=descr;
					ListViewItem newItem=new ListViewItem(arr);

					// insert tag value into database table so we get its identity value 
					sql="SELECT max(id) FROM bookmarks";
					DataSet ds=new DataSet();
					dbCmd.CommandText=sql;
					OleDbDataAdapter adapter=new OleDbDataAdapter(sql,conn);
					adapter.Fill(ds,"bookmarks");
					DataTable table=ds.Tables["bookmarks"];
					DataRowCollection rows=table.Rows;
					// The max(id) aggregate returns a single row, so the loop keeps that value.
					// newID stays 0 only if no row comes back, and a DBNull in the row makes the
					// cast throw into the catch.
					int newID=0;
					foreach(DataRow row in rows)
					{
						newID=(int)row[0];
					}

					newItem.Tag=new BookmarkItem( nItem.ID, newID );
					listView2.Items.Add(newItem);
				}
				catch
				{
					MessageBox.Show(this,"Cannot save to database. Database error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
					return;
				}
			}
		}

		/// <summary>
		/// Builds a query over codeitems from SearchForm's choices and fills listView1 with the
		/// names of the matches, each tagged with its int id. The variable and holds the connector
		/// for the next clause: WHERE when nothing precedes it, AND after a category filter, and OR
		/// between the code and notes tests.
		/// </summary>
		private void SearchItems()
		{
			SearchForm f=new SearchForm(m_Categories);
			if(f.ShowDialog()==DialogResult.OK)
			{
				string criteria=f.Criteria;
				TreeNodeItem category=f.Category;
				bool wholeWord=f.WholeWord;
				bool inCode=f.InCode;
				bool inNotes=f.InNotes;

				int catID=category.ID;

				string sql="SELECT id,name FROM codeitems ";
				ArrayList likeParams=new ArrayList();
				string and;
				// A category ID of 0 searches every category. Any other id limits the search to
				// rows whose parentID equals it.
				if(catID!=0)
				{
					sql += "WHERE parentID=" + catID;
					and=" AND ";
				}
				else
				{
					and=" WHERE ";	
				}
				// Whole word wraps the criteria in spaces, so "foo" becomes "% foo %". That
				// pattern only matches foo with a space on each side, so a word at the very start
				// or end of the text, or next to punctuation or a line break, is not found.
				if(wholeWord)
				{
					bool hasCodeInSql=false;
					if(inCode)
					{
						sql+=and+"(code like ? ";
						likeParams.Add("% "+ criteria +" %");
						and=" OR ";	
						hasCodeInSql=true;
					}
					if(inNotes)
					{
						sql+=and;
						if(!hasCodeInSql)
						{
							hasCodeInSql=true;
							sql+="(";
						}
						sql+="notes like ? ";
						likeParams.Add("% "+ criteria +" %");
					}
					// Example with catID 5 and both boxes ticked: WHERE parentID=5 AND (code like
					// ? OR notes like ? ) ORDER BY parentid,id. With catID 0 and only notes
					// ticked: WHERE (notes like ? ). With neither box ticked there is no text
					// test, so every item of the category is listed.
					if(hasCodeInSql)
					{
						sql+=")";
					}
				}
				else
				{
					bool hasCodeInSql=false;
					if(inCode)
					{
						sql+=and+"(code like ? ";
						likeParams.Add("%"+ criteria +"%");
						and=" OR ";	
						hasCodeInSql=true;
					}
					if(inNotes)
					{
						sql+=and;
						if(!hasCodeInSql)
						{
							hasCodeInSql=true;
							sql+="(";
						}
						sql+=" notes like ? ";
						likeParams.Add("%"+ criteria +"%");
					}
					if(hasCodeInSql)
					{
						sql+=")";
					}
				}
				sql+=" ORDER BY parentid,id";
				DataSet ds=new DataSet();
				OleDbDataAdapter adapter=new OleDbDataAdapter(sql,conn);
				// One value is added per placeholder, in placeholder order. They can all share the
				// name "criteria" because binding is positional.
				foreach(string likeParam in likeParams)
				{
					adapter.SelectCommand.Parameters.AddWithValue("criteria",likeParam);
				}
				adapter.Fill(ds,"codeitems");
				DataTable table=ds.Tables["codeitems"];
				DataRowCollection rows=table.Rows;
				// When nothing matches, listView1 keeps its earlier results.
				if(rows.Count==0)
				{
					MessageBox.Show(this,"Cannot find item with that criteria.","CodeKeeper .NET",MessageBoxButtons.OK,MessageBoxIcon.Information);
					return;
				}

				listView1.Items.Clear();

				foreach(DataRow row in rows)
				{
					int id=(int)row[0];
					string name=(string)row[1];
					string[] arr=new string[1];
					arr[0]=name;
					ListViewItem nItem=new ListViewItem(arr);
					nItem.Tag=id;
					listView1.Items.Add(nItem);	
				}

			}
		}

		/// <summary>
		/// Each tab becomes exactly four spaces whatever column it is in, so text aligned to tab
		/// stops can shift.
		/// </summary>
		private string TabsToSpaces (string text)
		{
			return text.Replace("\t","    ");
		}

		/// <summary>
		/// Steps back in the navigation history. m_FromHistory is set before changing the selection so the
		/// selection handler can tell that the change came from history.
		/// </summary>
		private void HistoryBack()
		{
			// Moves only while the counter is above zero. Example: counter 2 becomes 1 and
			// history[1] is reselected, while at 0 nothing happens.
			if(m_HistoryCounter>0)
			{
				m_HistoryCounter--;
				TreeNode tNode=(TreeNode)history[m_HistoryCounter];
				m_FromHistory=true;
				// LoadTree replaces the nodes, so the entry is found again by its id.
				SelectNodeById(((TreeNodeItem)tNode.Tag).ID);
			}
		}

		/// <summary>
		/// Mirror of HistoryBack. With three entries and counter 1, the counter becomes 2; at 2
		/// nothing happens.
		/// </summary>
		private void HistoryForward()
		{
			if(m_HistoryCounter<history.Count-1)
			{
				m_HistoryCounter++;
				TreeNode tNode=(TreeNode)history[m_HistoryCounter];
				m_FromHistory=true;
				SelectNodeById(((TreeNodeItem)tNode.Tag).ID);
			}
		}

		/// <summary>
		/// Doubles each single quote so the text can sit inside a single-quoted SQL literal: O'Neil
		/// becomes O''Neil.
		/// </summary>
		private string EscapeQuotes ( string text )
		{
			return text.Replace("'","''");
		}

		/// <summary>
		/// Gives the same result as EscapeQuotes.
		/// </summary>
		private string EscapeSqlQuotes ( string text )
		{
			return text.Replace("'","''");
		}

		// only <,>,?,|,\,/ are invalid
		private string SafeFileName ( string text )
		{
			// Each of the six characters becomes a space, so "a/b?c" becomes "a b c". Every other
			// character passes through unchanged.
			return text.Replace("<"," ").Replace(">"," ").Replace("?"," ").Replace("|"," ").Replace("\\"," ").Replace("/"," ");
		}

		/// <summary>
		/// Nodes with ParentID -1 are left alone. Categories get CategoryForm, which edits name and
		/// notes. Other nodes get ItemForm, which edits name, code, notes and language. On a
		/// successful save the node text, the editors and m_RTFText take the new values.
		/// </summary>
		private void EditSelectedNode()
		{
			TreeNode tnode=treeViewCode.SelectedNode;
			if(tnode==null) return;
			TreeNodeItem nItem=(TreeNodeItem)tnode.Tag;
			if(nItem.ParentID==-1)
			{
				return;
			}
			if(nItem.ParentID==0 || nItem.ReadOnly)
			{
				// modify the category here
				string sRtf;
				// The notes go to the dialog as RTF from txtFloat, and the dialog's notes are
				// loaded back as RTF after the save.
				txtFloat.Save(out sRtf,StringStreamType.RichTextFormat);

				CategoryForm f=new CategoryForm(tnode.Text,sRtf,m_Theme,m_ThemeAware,m_Spelling,m_SpellDictionary);
				if(f.ShowDialog()==DialogResult.OK)
				{
					string name=f.ItemName;
					string notes=f.Notes;
					nItem.Name=name;
					try
					{
						string sql="UPDATE codeitems SET name=";
						sql+="?,notes=?";
						sql+=" WHERE id=" + nItem.ID;

						OleDbCommand dbCmd=new OleDbCommand(sql,conn);
						dbCmd.Parameters.AddWithValue("name",name ?? "");
						dbCmd.Parameters.AddWithValue("notes",notes ?? "");
						int ret=dbCmd.ExecuteNonQuery();
						if(ret==-1)
						{
							MessageBox.Show(this,"Cannot save to database. Database error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
							return;
						}
						tnode.Text=name;
						txtFloat.Load(notes,StringStreamType.RichTextFormat);
						m_RTFText=notes;
					}
					catch
					{
						MessageBox.Show(this,"Cannot save to database. Database error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
						return;
					}
				}
			}
			else
			{
				// The editor's current display settings are passed to ItemForm. Only name, code,
				// notes and language are read back from the form.
				bool old_indentor=txtCode.IndicatorMarginVisible;
				bool old_line=txtCode.LineNumberMarginVisible;
				bool old_select=txtCode.SelectionMarginVisible;
				bool old_status=txtCode.StatusBarVisible;
				bool old_grid=txtCode.GridLinesVisible;
				bool old_syntax=txtCode.SyntaxColoringEnabled;
				Font old_font=txtCode.Font;
				int old_tabsize=txtCode.TabSize;
				int old_indent=txtCode.IndentSize;
				bool old_tabs=txtCode.KeepTabs;
				string old_indentType;
				// The indent type is matched by its enum name, and any value other than None or
				// Block is passed on as "Smart".
				if(txtCode.IndentType.ToString()=="None")
					old_indentType="None";
				else if(txtCode.IndentType.ToString()=="Block")
					old_indentType="Block";
				else
					old_indentType="Smart";

				// modify code item here
				string sRtf;
				txtFloat.Save(out sRtf,StringStreamType.RichTextFormat);

				// The parent node's text is passed as the category name, so a code item node is
				// expected to have a parent.
				ItemForm f=new ItemForm(m_Categories,nItem,new CodeItem(txtCode.Text,sRtf),tnode.Parent.Text,old_indentor,old_line,old_select,old_status,old_grid,m_Theme,m_ThemeAware,currentLanguage,old_font,old_tabsize,old_indent,old_tabs,old_indentType,old_syntax,m_Spelling,m_SpellDictionary);
				if(f.ShowDialog()==DialogResult.OK)
				{
					string name=f.ItemName;
					string code=f.Code;
					string notes=f.Notes;
					// currentLanguage takes the dialog's language before the write and is what
					// gets stored in langdb.
					currentLanguage=f.LangFromItemForm;
					nItem.Name=name;
					try
					{
						string sql="UPDATE codeitems SET name=";
						sql+="?,code=";
						sql+="?,notes=";
						sql+="?";
						// Saving through ItemForm always clears the row's read-only flag.
						sql+=",readonly=false";
						sql+=",langdb=?";
						sql+=" WHERE id=" + nItem.ID;

						OleDbCommand dbCmd=new OleDbCommand(sql,conn);
						dbCmd.Parameters.AddWithValue("name",name ?? "");
						dbCmd.Parameters.AddWithValue("code",code ?? "");
						dbCmd.Parameters.AddWithValue("notes",notes ?? "");
						dbCmd.Parameters.AddWithValue("langdb",currentLanguage ?? "");
						int ret=dbCmd.ExecuteNonQuery();
						if(ret==-1)
						{
							MessageBox.Show(this,"Cannot save to database. Database error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
							return;
						}
						tnode.Text=name;
						txtCode.Text=code;
						txtFloat.Load(notes,StringStreamType.RichTextFormat);
						m_RTFText=notes;
						// The new language is applied to the editor only while syntax coloring is
						// switched on.
						if(m_SyntaxColoring)
						{
							SetSyntaxLanguage(currentLanguage);
						}
					}
					catch
					{
						MessageBox.Show("Cannot save to database. Database error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
						return;
					}
				}
			} // end of if
		}

		/// <summary>
		/// Depth-first, pre-order search of tNode's subtree. It returns the first node whose
		/// TreeNodeItem ID equals id, or null. Every node visited must carry a TreeNodeItem tag for
		/// the cast to work.
		/// </summary>
		private TreeNode FindNode ( TreeNode tNode, int id )
		{
			TreeNodeItem cNode=(TreeNodeItem)tNode.Tag;
			if(cNode.ID==id)
			{
				return tNode;
			}
			foreach(TreeNode node in tNode.Nodes)
			{
				TreeNode nNode=FindNode(node,id);
				if(nNode!=null)
				{
					return nNode;
				}
			}
			return null;
		}

		/// <summary>
		/// Searches the top-level nodes in order. On a match it sets SelectedNode, which makes the
		/// tree raise its selection events, and gives the tree focus. When no match is found the
		/// selection is unchanged and false is returned.
		/// </summary>
		private bool SelectNodeById(int id)
		{
			foreach(TreeNode node in treeViewCode.Nodes)
			{
				TreeNode result=FindNode(node,id);
				if(result!=null)
				{
					treeViewCode.SelectedNode=result;
					treeViewCode.Focus();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A category delete removes its row and its child rows in one statement, then drops the
		/// node and its m_Categories entry. An item delete removes its row, its tree node, its
		/// bookmarks rows and their listView2 rows, then rebuilds the tree.
		/// </summary>
		private void DeleteSelectedNode()
		{
			TreeNode tnode=treeViewCode.SelectedNode;
			if(tnode==null) return;
			TreeNodeItem nItem=(TreeNodeItem)tnode.Tag;
			if(nItem.ParentID==-1)
			{
				return;
			}
			if(nItem.ParentID==0 || nItem.ReadOnly)
			{
				DialogResult dResult=MessageBox.Show(this,"Are you sure you want to delete this category and all its items?","Delete Category",MessageBoxButtons.OKCancel,MessageBoxIcon.Question);
				if(dResult==DialogResult.OK)
				{
					int parentID=nItem.ID;
					try
					{
						// Example: category 7 gives DELETE FROM codeitems WHERE parentID=7 OR
						// id=7, which reaches only direct children of row 7.
						string sql="DELETE FROM codeitems WHERE parentID=";
						sql+=parentID;
						sql+=" OR id=";
						sql+=parentID;
						OleDbCommand dbCmd=new OleDbCommand(sql,conn);
						int ret=dbCmd.ExecuteNonQuery();
						if(ret==-1)
						{
							MessageBox.Show(this,"Cannot delete. Database may be error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
							return;
						}
						tnode.Remove();
						// Removing the entry keeps the category list handed to SearchForm and
						// ItemForm in step with the tree.
						m_Categories.Remove(nItem);
					}
					catch
					{
						MessageBox.Show(this,"Cannot delete. Database may be error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
					}
				}
			}
			else
			{
				DialogResult dResult=MessageBox.Show(this,"Are you sure you want to delete this item?","Delete Item",MessageBoxButtons.OKCancel,MessageBoxIcon.Question);
				if(dResult==DialogResult.OK)
				{
					int id=nItem.ID;
					int parentID=nItem.ParentID;
					try
					{
						string sql="DELETE FROM codeitems WHERE id=";
						sql+=id;
						OleDbCommand dbCmd=new OleDbCommand(sql,conn);
						int ret=dbCmd.ExecuteNonQuery();
						// On a -1 result the message is shown, and control still falls through to
						// LoadTree below.
						if(ret==-1)
						{
							MessageBox.Show(this,"Cannot delete. Database may be error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
						}
						else
						{
							bool bFound=false;
							// The item node is removed from the first top-level category under m_DatabaseNode
							// whose id equals its parent id.
							for(int i=0;i<m_DatabaseNode.Nodes.Count && bFound==false;i++)
							{
								TreeNode item=m_DatabaseNode.Nodes[i];
								TreeNodeItem nTag=(TreeNodeItem)item.Tag;
								if(nTag.ID==parentID)
								{
									bFound=true;
									item.Nodes.Remove(tnode);
								}
							}
							// now delete from bookmarks
							sql="DELETE FROM bookmarks WHERE codeid=";
							sql+=id;
							dbCmd.CommandText=sql;
							ret=dbCmd.ExecuteNonQuery();
							if(ret==-1)
							{
								MessageBox.Show(this,"Cannot delete. Database may be error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
								return;
							}
							bFound=false;
							// Every bookmark row of the item goes from the list, as the SQL above deletes all of them.
							for(int i=listView2.Items.Count-1;i>=0;i--)
							{
								ListViewItem item=listView2.Items[i];
								BookmarkItem nTag=(BookmarkItem)item.Tag;
								if(nTag.ItemID==id)
								{
									listView2.Items.Remove(item);
									bFound=true;
								}
							}
						}
						// The tree is rebuilt from the database and its first root expanded, which
						// needs at least one top-level node.
						LoadTree();
						treeViewCode.Nodes[0].Expand();
					}
					catch
					{
						MessageBox.Show(this,"Cannot delete. Database may be error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Edits the first selected bookmark row. The row's two subitems seed BookmarkForm, and the
		/// new values are written to the bookmarks row with that BookmarkID.
		/// </summary>
		private void EditBookmark()
		{
			if(listView2.SelectedItems.Count==0) return;
			ListViewItem item=listView2.SelectedItems[0];
			string name=item.SubItems[0].Text;
			// SubItems[1] exists because bookmark rows are always built from two-element arrays.
			string descr=item.SubItems[1].Text;
			BookmarkForm f=new BookmarkForm(name,descr);
			if(f.ShowDialog()==DialogResult.OK)
			{
				name=f.BookmarkName;
				descr=f.BookmarkDescr;
				BookmarkItem bItem=(BookmarkItem)item.Tag;
				int id=bItem.BookmarkID;
				try
				{
					string sql="UPDATE bookmarks SET name=";
					sql+="?,descr=";
					sql+="? WHERE id=";
					sql+=id;

					OleDbCommand dbCmd=new OleDbCommand(sql,conn);
					dbCmd.Parameters.AddWithValue("name",name ?? "");
					dbCmd.Parameters.AddWithValue("descr",descr ?? "");
					int ret=dbCmd.ExecuteNonQuery();
					if(ret==-1)
					{
						MessageBox.Show(this,"Cannot save to database. Database error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
						return;
					}
					string[] arr=new string[2];
					arr[0]=name;
					arr[1]=descr;
					ListViewItem newItem=new ListViewItem(arr);
					newItem.Tag=item.Tag;
					// SelectedIndices[0] is the same row as SelectedItems[0]. Assigning through
					// the indexer replaces the row in place, so list order is kept, and the tag is
					// carried over.
					listView2.Items[listView2.SelectedIndices[0]]=newItem;
				}
				catch
				{
					MessageBox.Show(this,"Cannot save to database. Database error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
					return;
				}
			}
		}

		private void ShowAbout()
		{
			AboutForm f=new AboutForm(inRegistration);
			f.ShowDialog();
		}

		/// <summary>
		/// An OK result from the registration dialog ends the application through Application.Exit.
		/// </summary>
		private void ShowRegister()
		{
			RegisterForm f=new RegisterForm();
			if(f.ShowDialog()==DialogResult.OK)
			{
				Application.Exit();
			}
		}

		private void ShowSettings()
		{
			// These fields are refreshed from the editor so the dialog starts from its current
			// values rather than from what was last saved.
			m_TabSize=txtCode.TabSize.ToString();
			m_IndentSize=txtCode.IndentSize.ToString();
			m_EditKeepTabs=txtCode.KeepTabs;
			// Indent codes are "1" None, "2" Block and "3" Smart. Any other indent type leaves
			// m_IndentCode as it was.
			if(txtCode.IndentType.ToString()=="None")
				m_IndentCode="1";
			else if(txtCode.IndentType.ToString()=="Block")
				m_IndentCode="2";
			else if(txtCode.IndentType.ToString()=="Smart")
				m_IndentCode="3";

			SettingForm f=new SettingForm(m_UserName,m_TreeFont,m_TreeBackColor,m_TreeForeColor,m_CodeFont,m_CodeBackColor,m_CodeForeColor,m_IndicatorMargin,m_LineNumberMargin,m_SelectionMargin,m_StatusBar,m_GridLines,m_Theme,m_ThemeAware,m_TabSize,m_IndentSize,m_EditKeepTabs,m_IndentCode,m_SyntaxColoring,m_CloseOnly,m_MinimizeToTray,m_ConfirmTreeDrag,m_Spelling,m_GermanDict,m_FrenchDict,m_SpanishDict,m_SpellDictionary);
			if(f.ShowDialog()==DialogResult.OK)
			{
				// here is the new settings
				// tree font
				Font nFont=f.TreeViewFont;
				// get new font
				Font cFont=f.CodeFont;
				// tree back
				Color nBack=f.TreeViewBackground;
				// code panel back
				Color cBack=f.CodeBackground;
				// tree fore
				Color nFore=f.TreeViewForecolor;
				// code panel fore
				Color cFore=f.CodeForecolor;

				// username
				m_UserName=f.UserName;

				// set treeview
				treeViewCode.BackColor=nBack;
				treeViewCode.ForeColor=nFore;
				treeViewCode.Font=nFont;

				// set codepanel
				txtCode.BackColor=cBack;
				txtCode.ForeColor=cFore;
				// The size is truncated to a whole number, so 9.75 becomes 9.
				int size=(int)cFont.Size;
				txtCode.Font=new Font(cFont.FontFamily,size,cFont.Style);

				// margins
				txtCode.IndicatorMarginVisible=f.Indicator;
				// line margin
				txtCode.LineNumberMarginVisible=f.Line;
				// selection margin
				txtCode.SelectionMarginVisible=f.Selection;
				// statusbar
				txtCode.StatusBarVisible=f.Status;
				// grid lines
				txtCode.GridLinesVisible=f.User;

				// syntax coloring
				m_SyntaxColoring=f.Syntax;
				// When coloring is off, the language controls are disabled and the status bar
				// shows "Syn: Disabled". When it is on, the status text is not set here.
				if(!m_SyntaxColoring)
				{
					txtCode.SyntaxColoringEnabled=false;
					dotNetBarManager.Bars["StandardBar"].Items["tbLanguage"].Enabled=false;
					dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].Enabled=false;
					dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text="Syn: Disabled";
				}
				else
				{
					txtCode.SyntaxColoringEnabled=true;
					dotNetBarManager.Bars["StandardBar"].Items["tbLanguage"].Enabled=true;
					dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].Enabled=true;
				}

				// Close Button
				m_CloseOnly=f.ExitButton;
				// The flag m_CloseForm is only set to false here; turning the option off does not set it
				// back.
				if(m_CloseOnly)
				{
					m_CloseForm=false;
				}

				// Minimize to tray
				m_MinimizeToTray=f.MinimizeToTray;
				// The tray icon is shown with the option and hidden without it.
				if(m_MinimizeToTray)
				{
					notifyIcon.Visible=true;
				}
				else
				{
					notifyIcon.Visible=false;
				}

				// TabSize
				txtCode.TabSize=int.Parse(f.TabSize);
				// IndentSize
				txtCode.IndentSize=int.Parse(f.IndentSize);
				// KeepTabs
				txtCode.KeepTabs=f.Tabs;
				// The codes match those in m_IndentCode above: "1" None, "2" Block, "3" Smart; any other
				// value leaves the indent type as it was.
				if(f.Indenting=="1")
				{
					txtCode.IndentType=Elnovik.Windows.Forms.Edit.EditIndentType.None;
				}
				else if(f.Indenting=="3")
				{
					txtCode.IndentType=Elnovik.Windows.Forms.Edit.EditIndentType.Smart;
				}
				else if(f.Indenting=="2")
				{
					txtCode.IndentType=Elnovik.Windows.Forms.Edit.EditIndentType.Block;
				}

				m_ConfirmTreeDrag=f.TreeDragDrop;
				m_Spelling=f.Spelling;
				m_SpellDictionary=f.SpellDict;

				// DotNetBar Style (Office 2K3 etc.)
				if(f.dnbStyle==30)
				{
					m_Theme=30;
					SetBarStyle(eDotNetBarStyle.Office2003);
				}
				else if(f.dnbStyle==20)
				{
					m_Theme=20;
					SetBarStyle(eDotNetBarStyle.Office2000);
				}
				else if(f.dnbStyle==10)
				{
					m_Theme=10;
					SetBarStyle(eDotNetBarStyle.OfficeXP);
				}

				// DotNetBar Theme
				if(f.dnbTheme==true)
				{
					m_ThemeAware=true;
					ApplyBarTheme();
				}
				else
				{
					m_ThemeAware=false;
					ApplyBarTheme();
				}

				Refresh();
				// Settings are written last, after every field has been assigned, so the stored
				// settings match what was just applied.
				WriteXmlSettings();
				
			}
		}

		/// <summary>
		/// Deletes only the selected bookmark's row and list entry. The code item it points to is
		/// untouched.
		/// </summary>
		private void DeleteBookmark()
		{
			if(listView2.SelectedItems.Count==0) return;
			ListViewItem item=listView2.SelectedItems[0];
			BookmarkItem bItem=(BookmarkItem)item.Tag;
			DialogResult dResult=MessageBox.Show(this,"Are you sure you want to delete this bookmark?","Delete Category",MessageBoxButtons.OKCancel,MessageBoxIcon.Question);
			if(dResult==DialogResult.OK)
			{
				int id=bItem.BookmarkID;
				try
				{
					string sql="DELETE FROM bookmarks WHERE id=";
					sql+=id;
					OleDbCommand dbCmd=new OleDbCommand(sql,conn);
					int ret=dbCmd.ExecuteNonQuery();
					if(ret==-1)
					{
						MessageBox.Show(this,"Cannot delete. Database may be error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
						return;
					}
					listView2.Items.Remove(item);
				}
				catch
				{
					MessageBox.Show(this,"Cannot delete. Database may be error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
					return;
				}
			}
		}

		/// <summary>
		/// Writes the selected item to an XML file. The root element codekeeper gets name,
		/// category, author and langdb attributes, followed by code and notes elements. Those
		/// elements take the editor text, and the notes element takes txtFloat's plain text, not
		/// RTF.
		/// </summary>
		private void ExportToFile()
		{
			// save in xml format
			SaveFileDialog saveDlg=new SaveFileDialog();
			saveDlg.Title="Export Code To XML File";
			saveDlg.Filter="All Files (*.*)|*.*|XML File|*.xml";
			saveDlg.CheckPathExists=true;
			saveDlg.OverwritePrompt=true;
			saveDlg.DefaultExt="xml";
			if(saveDlg.ShowDialog()==DialogResult.OK)
			{
				string path=saveDlg.FileName;
				TreeNodeItem nItem=(TreeNodeItem)treeViewCode.SelectedNode.Tag;
				// The self-join pairs item a with its parent row b, so catname is the parent's
				// name. Example: item 12 with parentid 3 yields the name of row 3, and an item
				// with no parent row yields no row.
				string sql="SELECT a.name as name, a.author as author, a.langdb as langdb, b.name as catname FROM codeitems a, codeitems b WHERE a.id=";
				sql+=nItem.ID;
				sql+=" and a.parentid=b.id";
				OleDbDataAdapter adapter=new OleDbDataAdapter(sql,conn);
				DataSet ds=new DataSet();
				adapter.Fill(ds,"query");
				DataTable table=ds.Tables["query"];
				DataRowCollection rows=table.Rows;
				if(rows.Count==0)
				{
					return;
				}
				DataRow row;
				row=rows[0];

				// The file is opened only after the query returned a row, and FileMode.Create
				// replaces any existing file of that name.
				FileStream fs=new FileStream(path,FileMode.Create,FileAccess.Write);
				StreamWriter sw=new StreamWriter(fs);
				XmlTextWriter xWriter=new XmlTextWriter(sw);
				try
				{
					xWriter.Indentation=2;
					xWriter.Formatting=Formatting.Indented;
					xWriter.WriteStartDocument();
					xWriter.WriteStartElement("codekeeper");
					// An empty author or langdb column (DBNull) is written as an empty attribute.
					xWriter.WriteAttributeString("name",(string)row["name"]);
					xWriter.WriteAttributeString("category",(string)row["catname"]);
					xWriter.WriteAttributeString("author",row["author"].ToString());
					xWriter.WriteAttributeString("langdb",row["langdb"].ToString());
					xWriter.WriteStartElement("code");
					xWriter.WriteString(txtCode.Text);
					xWriter.WriteEndElement();
					xWriter.WriteStartElement("notes");
					xWriter.WriteString(txtFloat.Text);
					xWriter.WriteEndElement();
					xWriter.WriteEndElement();
					xWriter.WriteEndDocument();
					xWriter.Flush();
				}
				finally
				{
					// The finally block closes the writer, the stream writer and the file even if
					// a write throws.
					xWriter.Close();
					sw.Close();
					fs.Close();
				}
			}
		}

		/// <summary>
		/// Hands the chosen folder to ExportToFolder. Cancelling the dialog does nothing.
		/// </summary>
		private void ExportToBatch()
		{
			FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
			folderBrowserDialog1.ShowNewFolderButton=true;
			if(folderBrowserDialog1.ShowDialog()==DialogResult.OK)
			{
				ExportToFolder(folderBrowserDialog1.SelectedPath);
			}
		}

		private void ShowExport()
		{
			// An ExportTo value of 2 gives the single-file XML export, and any other value gives
			// the folder export.
			ExportForm f=new ExportForm(m_CodeItemSelected);
			if(f.ShowDialog()==DialogResult.OK)
			{
				int result=f.ExportTo;
				if(result==2)
				{
					ExportToFile();
					return;
				}

				ExportToBatch();
			}
		}

		private void MoveCategoryUnder ( TreeNodeItem dragging, TreeNodeItem dropped, TreeNode nDragging, TreeNode nDropped )
		{
			// The moved node is the one named dropped and is placed under dragging; this variant,
			// like MoveReadOnlyUnder, marks it read-only while MoveItemUnder clears the flag.
			string sql="UPDATE codeitems SET parentid="+dragging.ID+",readonly=true WHERE id=";
			// Example: dragging id 4 and dropped id 9 give UPDATE codeitems SET
			// parentid=4,readonly=true WHERE id=9. No exception is caught here, so a failing
			// command reaches the caller.
			sql+=dropped.ID;
			OleDbCommand dbCmd=new OleDbCommand(sql,conn);
			int ret=dbCmd.ExecuteNonQuery();
			if(ret==-1)
			{
				MessageBox.Show(this,"Cannot save to database. Database error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			// The node is removed from the tree only when the two nodes differ; LoadTree then runs and
			// SelectNodeById selects the moved id again.
			if(nDragging!=nDropped)
			{
				nDragging.Expand();
				nDropped.Remove();
			}

			LoadTree();

			SelectNodeById(dropped.ID);
		}

		/// <summary>
		/// Same steps as MoveCategoryUnder, but the row's read-only flag is cleared. The database
		/// is written first and the tree is then rebuilt from it, so the tree shows the stored
		/// parent.
		/// </summary>
		private void MoveItemUnder ( TreeNodeItem dragging, TreeNodeItem dropped, TreeNode nDragging, TreeNode nDropped )
		{
			string sql="UPDATE codeitems SET parentid="+dragging.ID+",readonly=false WHERE id=";
			sql+=dropped.ID;
			OleDbCommand dbCmd=new OleDbCommand(sql,conn);
			int ret=dbCmd.ExecuteNonQuery();
			if(ret==-1)
			{
				MessageBox.Show(this,"Cannot save to database. Database error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			if(nDragging!=nDropped)
			{
				nDragging.Expand();
				nDropped.Remove();
			}

			LoadTree();

			SelectNodeById(dropped.ID);
		}

		/// <summary>
		/// Runs the same statement and steps as MoveCategoryUnder, setting readonly=true on the
		/// moved row.
		/// </summary>
		private void MoveReadOnlyUnder ( TreeNodeItem dragging, TreeNodeItem dropped, TreeNode nDragging, TreeNode nDropped )
		{
			string sql="UPDATE codeitems SET parentid="+dragging.ID+",readonly=true WHERE id=";
			sql+=dropped.ID;
			OleDbCommand dbCmd=new OleDbCommand(sql,conn);
			int ret=dbCmd.ExecuteNonQuery();
			if(ret==-1)
			{
				MessageBox.Show(this,"Cannot save to database. Database error!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			if(nDragging!=nDropped)
			{
				nDragging.Expand();
				nDropped.Remove();
			}

			LoadTree();

			SelectNodeById(dropped.ID);
		}
		#endregion
	}
}
