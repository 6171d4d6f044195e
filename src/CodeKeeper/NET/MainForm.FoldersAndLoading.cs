/*
 * Moves code items between the Access-style codeitems table, the tree view, XML files and the
 * user's settings file. LoadTree rebuilds the tree from the database and refreshes the shared
 * m_Categories list and the m_MaxID counter. ImportFromFolder depends on both values and calls
 * LoadTree again after each file it reads. ExportToFolder selects each matching tree node and then
 * saves the editor text boxes to an XML file. LoadBookmarks fills the bookmark list, and
 * LoadSettings applies Settings.xml to the tree and editor controls.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Data.OleDb;
using Environment = System.Environment;

namespace CodeKeeper.NET
{
	//Main window class
	public partial class MainForm : Form
	{
		//DataBase Export Function
		private void ExportToFolder( string folder )
		{
			// Writes one XML file into folder for each exportable code item. Category nodes,
			// read-only items and items whose LanguageState is "none" are skipped.
			try
			{
				// Each selection below must fill the editors at once, not through the timer.
				m_ResetCode = false;
				int itemId;

				// Every row id is fetched, categories included. The tree search and the checks
				// further down decide which of them produce a file.
				String idQuery = "SELECT id FROM codeitems";

				OleDbDataAdapter idAdapter = new OleDbDataAdapter( idQuery, conn );
				DataSet idSet = new DataSet();
				idAdapter.Fill(idSet, "codeitems");
				DataTable idTable = idSet.Tables["codeitems"];
				DataRowCollection idRows = idTable.Rows;

				if( idRows.Count != 0 )
				{
					foreach( DataRow idRow in idRows )
					{
						// The id column is unboxed straight to int, so it must be an integer
						// column.
						itemId = (int)idRow[0];

						// Each database id is looked up under every top-level tree node, and a
						// file is written for each node where FindNode finds it.
						foreach( TreeNode rootNode in treeViewCode.Nodes )
						{
							TreeNode itemNode = FindNode( rootNode, itemId );

							if(itemNode!=null)
							{

								// The name is built from the node's visible text, not the database
								// name, and it is passed through SafeFileName before use.
								string fileName = folder + "\\" + SafeFileName( itemNode.Text ) + ".xml";

								int fileIndex = 0;
				
								//File name contrl
								while( File.Exists( fileName ) )
								{
									// The first free name wins. If Sort.xml and Sort(1).xml
									// already exist, the loop tries Sort(1).xml and then
									// Sort(2).xml, and stops at the first one that does not exist.
									fileIndex++;
									fileName = folder + "\\" + SafeFileName( itemNode.Text ) + "(" + fileIndex + ").xml";
								}

								//Do the stuff!
								treeViewCode.SelectedNode = itemNode;
								// The tag of the newly selected node supplies the id used in the
								// detail query and the flags checked below.
								TreeNodeItem item = (TreeNodeItem)treeViewCode.SelectedNode.Tag;
								// The self-join pairs the item (a) with its parent row (b) to get
								// the category name. An item whose parentid matches no row returns
								// no rows, so no file is written for it.
								string detailQuery = "SELECT a.name as name, a.author as author, a.langdb as langdb, b.name as catname FROM codeitems a, codeitems b WHERE a.id=" + item.ID + " and a.parentid=b.id";

								OleDbDataAdapter detailAdapter = new OleDbDataAdapter( detailQuery, conn );
								DataSet detailSet = new DataSet();
								detailAdapter.Fill(detailSet, "codeitems");
								DataTable detailTable = detailSet.Tables["codeitems"];
								DataRowCollection detailRows = detailTable.Rows;

								if( detailRows.Count != 0 )
								{
									// Root-level items (ParentID 0), read-only items and items
									// with LanguageState "none" pass through without producing a
									// file.
									if( item.ParentID != 0 && item.ReadOnly == false && item.LanguageState!="none")
									{
										DataRow detailRow = detailRows[0];
										// FileMode.Create would overwrite an existing file, but
										// the name loop above has already picked a name that did
										// not exist.
										System.IO.FileStream fileStream = new FileStream( fileName, FileMode.Create, FileAccess.Write );
										System.IO.StreamWriter streamWriter = new StreamWriter( fileStream );
										System.Xml.XmlTextWriter xmlWriter = new System.Xml.XmlTextWriter( streamWriter );
										try
										{
											xmlWriter.Indentation = 2;
											xmlWriter.Formatting = System.Xml.Formatting.Indented;
										
											xmlWriter.WriteStartDocument();
											xmlWriter.WriteStartElement("codekeeper");

											// name and catname are cast directly, so a null in
											// either throws. author and langdb go through
											// ToString, which turns a database null into an empty
											// string.
											xmlWriter.WriteAttributeString("name", (string)detailRow["name"]);
											xmlWriter.WriteAttributeString("category", (string)detailRow["catname"]);
											xmlWriter.WriteAttributeString("author", detailRow["author"].ToString());
											xmlWriter.WriteAttributeString("langdb", detailRow["langdb"].ToString());

											xmlWriter.WriteStartElement("code");
											// The code and notes are taken from txtCode and
											// txtFloat as they stand after the selection above,
											// not from the query result.
											xmlWriter.WriteString(txtCode.Text);
											xmlWriter.WriteEndElement();
									
											xmlWriter.WriteStartElement("notes");
											xmlWriter.WriteString(txtFloat.Text);
											xmlWriter.WriteEndElement();

											xmlWriter.WriteEndElement();
											xmlWriter.WriteEndDocument();

											xmlWriter.Flush();
										}
										finally
										{
											// The writers are closed from the outermost wrapper
											// inward, even when writing throws.
											xmlWriter.Close();
											streamWriter.Close();
											fileStream.Close();
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
				// This catch wraps all the loops, so one failing item ends the whole export and
				// only the folder is reported.
				MessageBox.Show( "Could not export to\r\n" + folder, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		//***End Export Function***//

		//DataBase Import Function
		private void ImportFromFolder()
		{

			// ShowNewFolderButton is false because the user may only pick an existing folder to
			// read from.
			FolderBrowserDialog folderDialog = new FolderBrowserDialog();
			folderDialog.ShowNewFolderButton = false;
			if( folderDialog.ShowDialog() == DialogResult.OK )
			{ 
			// Every file in the folder is tried, whatever its extension. A file that is not valid
			// XML fails and is reported through the outer catch.
			string [] files = Directory.GetFiles(folderDialog.SelectedPath);
				
					
			foreach(string file in files)
				{		
	
					System.Xml.XmlTextReader xmlReader = null;
					
					try
					{
	
						System.IO.FileStream fileStream = new FileStream( file, FileMode.Open, FileAccess.Read );
						System.IO.StreamReader streamReader = new StreamReader( fileStream );
						streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
						xmlReader = new System.Xml.XmlTextReader( streamReader );
						// A null XmlResolver stops the reader from fetching external DTDs or
						// entities referenced by the file.
						xmlReader.XmlResolver = null;

						string category 		= "";
						string author 			= "";
						string name 			= "";
						string code 			= "";
						string notes 			= "";
						// These defaults stay in place for any element or attribute the file
						// lacks. langDb starts as "none" rather than empty.
						string langDb 			= "none";

						while ( xmlReader.Read() )
						{
						
						
							System.Xml.XmlNodeType nodeType = xmlReader.NodeType;
						
							if( nodeType == System.Xml.XmlNodeType.Element)
							{												
								// One extra Read moves onto the element's first child, and its
								// Value becomes the code. For an empty <code/> or <code></code>,
								// the next node is not text, so the value is usually empty.
								if( xmlReader.Name == "code" )
								{
									xmlReader.Read();
									code = xmlReader.Value;
								}

								if( xmlReader.Name == "notes" )
								{
									xmlReader.Read();
									notes = xmlReader.Value;
								}

								// GetAttribute returns null for a missing attribute. The ?? "" in
								// the insert below turns those nulls into empty strings.
								if( xmlReader.Name == "codekeeper" )
								{
									name = xmlReader.GetAttribute( "name" );
									category = xmlReader.GetAttribute( "category" );
									author = xmlReader.GetAttribute( "author" );
									langDb = xmlReader.GetAttribute( "langdb" );
								}
							}
						}

						// The category is matched by name against the list LoadTree built. An
						// unknown name creates a new category with an empty second argument.
						TreeNodeItem categoryItem = FindExistingCategory( m_Categories, category );
 
						if( categoryItem == null )
						{
							categoryItem = CreateCategory( category, "" );

							if( categoryItem == null )
							{
								MessageBox.Show( this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
								// break leaves the loop over files, so no later files are
								// imported. The finally block still reloads the tree.
								break;
							}
						}

						// Image indices 2 and 3 are the node's unselected and selected images.
						TreeNode itemNode = new TreeNode( name, 2, 3 );	
						// m_MaxID holds the highest id seen by LoadTree, so incrementing it gives the
						// new row's id.
						m_MaxID++;
						TreeNodeItem newItem = new TreeNodeItem( m_MaxID, name, categoryItem.ID );
						itemNode.Tag = newItem;
	
						try
						{
							// The two ids are joined in as integers. The text values are sent as
							// parameters.
							string insertQuery = "INSERT INTO codeitems (id,name,code,notes,parentid,langdb,author)";
							insertQuery += " VALUES (";
							insertQuery += newItem.ID + ",?,?,?,";
							insertQuery += categoryItem.ID + ",?,?)";
		
							OleDbCommand insertCommand = new OleDbCommand( insertQuery, conn );
							// OleDb binds the ? placeholders by position, not by name. These calls
							// must stay in the order name, code, notes, langdb, author to match
							// the column list.
							insertCommand.Parameters.AddWithValue( "name", newItem.Name ?? "" );
							insertCommand.Parameters.AddWithValue( "code", code ?? "" );
							insertCommand.Parameters.AddWithValue( "notes", notes ?? "" );
							insertCommand.Parameters.AddWithValue( "langdb", langDb ?? "" );
							insertCommand.Parameters.AddWithValue( "author", author ?? "" );
							int result = insertCommand.ExecuteNonQuery(); 
							// Only -1 is treated as failure. Any other affected-row count counts
							// as success and attaches the node.
							if( result == -1 )
							{
								MessageBox.Show( this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
							}
							else
							{
							// The new node is attached only where a direct child of m_DatabaseNode has the
							// category's id.
							for( int i = 0; i < m_DatabaseNode.Nodes.Count; i++ )
							{
								TreeNode categoryNode = m_DatabaseNode.Nodes[i];
								TreeNodeItem categoryNodeItem = (TreeNodeItem)categoryNode.Tag;

								if( categoryNodeItem.ID == categoryItem.ID )
								{
									categoryNode.Nodes.Add( itemNode );
								}
							}
							}
						}
						catch 
						{
							// Because of this inner catch, a failed insert shows the database
							// message instead of the file-import message. m_MaxID stays
							// incremented, and LoadTree never lowers it.
							MessageBox.Show( this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
						}
					}
					
					catch ( Exception )
					{
						// Reached for open or XML parse failures, or errors outside the insert
						// block. The loop then goes on to the next file.
						MessageBox.Show( "Could not import data from " + file, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
					}
	
					finally
					{
						if( xmlReader != null )
						xmlReader.Close();
						
						// The tree is reloaded after every file, whether or not the import
						// succeeded. This rebuilds m_Categories and m_MaxID for the next file's category lookup
						// and id.
						LoadTree();
		
						// Nodes[0] is the database root node that LoadTree has just added, so the
						// categories show expanded.
						treeViewCode.Nodes[0].Expand();
					}	
				}
			}
		}
		
		//End Import/Export functions********/

		//Reloads the code tree from the database
		private void LoadTree()
		{
			// Clearing the editors along with the tree means nothing is shown until a node is
			// selected again.
			treeViewCode.Nodes.Clear();
			txtCode.Clear();
			txtFloat.Clear();

			// Sorting by parentid and then id groups the siblings together, and each sibling list
			// ends up in ascending id order.
			string treeQuery = "SELECT id,name,parentid,readonly,langdb FROM codeitems ORDER BY parentid,id";

			DataSet itemSet = new DataSet();
			OleDbDataAdapter itemAdapter = new OleDbDataAdapter( treeQuery, conn );
			itemAdapter.Fill(itemSet, "codeitems");
			DataTable itemTable = itemSet.Tables["codeitems"];
			DataRowCollection itemRows = itemTable.Rows;

			// Maps each parent id to an ArrayList of its children. For rows (1,C#,0), (2,Sort,1)
			// and (3,Find,1), it holds {0:[1], 1:[2,3]}.
			Hashtable childrenByParent = new Hashtable();
			m_Categories = new ArrayList();

			foreach( DataRow itemRow in itemRows )
			{
				// The columns are unboxed directly, so a null readonly or langdb value throws here
				// and the tree is not rebuilt.
				TreeNodeItem item = new TreeNodeItem( (int)itemRow[0], (string)itemRow[1], (int)itemRow[2], (bool)itemRow[3], (string)itemRow[4] );
				int parentId = item.ParentID;

				// m_MaxID ends as the largest id in the table and is the base for new ids.
				if( item.ID > m_MaxID )
					m_MaxID = item.ID;

				// m_Categories collects root-level and read-only items; the import searches this list for
				// categories.
				if( item.ParentID == 0 || item.ReadOnly )
					m_Categories.Add( item );

				// A Hashtable indexer returns null for an absent key, so the first child of each
				// parent creates that parent's list.
				ArrayList children = (ArrayList)childrenByParent[parentId];
				if( children == null )
				{
					children = new ArrayList();
					childrenByParent.Add( parentId, children );
				}
				children.Add( item );
			}

			// The root node stands for the database file and is shown in bold.
			m_DatabaseNode = new TreeNode( m_DataBaseFileName, 0, 0 );
			m_DatabaseNode.NodeFont = new Font( treeViewCode.Font, FontStyle.Bold );
			// Giving the root id 0 lets it act as the parent for every row whose parentid is 0.
			m_DatabaseNode.Tag = new TreeNodeItem( 0, m_DataBaseFileName, -1 );
			lblTitle.Text = m_DataBaseFileName;
			// The full-path status text is cleared because the selection was lost when the tree
			// was cleared.
			dotNetBarManager.Bars["StatusBar"].Items["sbFullPath"].Text = "";
			treeViewCode.Nodes.Add( m_DatabaseNode );

			// An empty table leaves m_MaxID at -1, so it is raised to 0 and the first new id is 1.
			if( m_MaxID == -1 )
				m_MaxID = 0;

			// Starts from parent id 0 and hangs the grouped rows under the database root node.
			AddChildNodes( childrenByParent, 0, m_DatabaseNode );
		}

		//Bookmark extraction function
		//Retrieves bookmarks from database and adds them to the list
		private void LoadBookmarks()
		{
			// Bookmarks are added in ascending id order.
			string bookmarkQuery = "SELECT name,descr,codeid,id FROM bookmarks ORDER BY id";

			DataSet bookmarkSet = new DataSet();
			OleDbDataAdapter bookmarkAdapter = new OleDbDataAdapter( bookmarkQuery, conn );
			bookmarkAdapter.Fill(bookmarkSet, "bookmarks");
			DataTable bookmarkTable = bookmarkSet.Tables["bookmarks"];
			DataRowCollection bookmarkRows = bookmarkTable.Rows;

			foreach( DataRow bookmarkRow in bookmarkRows )
			{
				// The name and the description become the item's first column and its subitem. A
				// null in either column throws on the cast.
				string[] columns = { (string)bookmarkRow[0], (string)bookmarkRow[1] };
				
				ListViewItem listItem = new ListViewItem( columns );
				// The tag keeps the code item id (codeid) and the bookmark's own id, both read as
				// ints.
				listItem.Tag = new BookmarkItem( (int)bookmarkRow[2], (int)bookmarkRow[3] );
				// Rows are appended to listView2 without clearing it first.
				listView2.Items.Add(listItem);
			}
		}
		//End DB extraction*******************/


		private void LoadSettings()
		{
			// The current control values are copied first, so any setting that is missing from the
			// file, or that is never reached because parsing fails, keeps these values.
			m_TreeFont     = treeViewCode.Font;
			m_TreeBackColor     = treeViewCode.BackColor;
			m_TreeForeColor     = treeViewCode.ForeColor;
			m_CodeFont     = txtCode.Font;
			m_CodeBackColor     = txtCode.BackColor;
			m_CodeForeColor     = txtCode.ForeColor;
			m_EditKeepTabs = txtCode.KeepTabs;

			System.Xml.XmlTextReader settingsReader = null;

			try
			{

				// Settings.xml is read from the application's startup folder. If it is missing,
				// the open throws and the catch below runs.
				string settingsPath = System.Windows.Forms.Application.StartupPath + "\\Settings.xml";

				System.IO.FileStream fileStream = new FileStream( settingsPath, FileMode.Open, FileAccess.Read );
				System.IO.StreamReader streamReader = new StreamReader( fileStream );
				streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
				settingsReader = new System.Xml.XmlTextReader( streamReader );
				settingsReader.XmlResolver = null;

				string fontName = "";
				string fontSize = "10";
				double defaultSize = double.Parse( fontSize, System.Windows.Forms.InputLanguage.CurrentInputLanguage.Culture.NumberFormat );
				FontStyle fontStyle = FontStyle.Regular;
	
				string alpha = "";
				string red  = "";
				string green   = "";
				string blue  = "";
				
				// Each element is checked by name against the known settings. Unknown elements are
				// ignored.
				while ( settingsReader.Read() )
				{	
					System.Xml.XmlNodeType nodeType = settingsReader.NodeType;

					if( nodeType == System.Xml.XmlNodeType.Element )
					{		
						if( settingsReader.Name == "Name" )
						{
							// ReadElementString returns the element's text and leaves the reader
							// after its end tag.
							m_UserName = settingsReader.ReadElementString();
						}
 
						if( settingsReader.Name == "Tree" )
						{
						
							// Two Reads step over the whitespace after <Tree> onto its first
							// child. This only works when exactly one whitespace node sits in
							// between.
							settingsReader.Read();
							settingsReader.Read();

							if( settingsReader.Name == "Font" )
							{
								fontSize = settingsReader.GetAttribute( "size" );
								
								string treeFlag = settingsReader.GetAttribute( "bold" );
								fontStyle = FontStyle.Regular;
								if( treeFlag == "true" )	
									fontStyle = FontStyle.Bold;
								
								treeFlag = settingsReader.GetAttribute( "italic" );
								if( treeFlag == "true" )
									fontStyle = fontStyle | FontStyle.Italic;

								treeFlag = settingsReader.GetAttribute( "strikeout" );
								if( treeFlag == "true" )
									fontStyle = fontStyle | FontStyle.Strikeout;

								treeFlag = settingsReader.GetAttribute( "underline" );
								if( treeFlag == "true" )
									fontStyle = fontStyle | FontStyle.Underline;

								// The font name is the Font element's text. Reading it moves the
								// reader past </Font>.
								fontName = settingsReader.ReadElementString();
								// The size is parsed with the number format of the current input
								// language's culture, so the decimal separator follows that
								// culture.
								System.Drawing.Font treeFont = new Font( fontName, (float)double.Parse( fontSize, System.Windows.Forms.InputLanguage.CurrentInputLanguage.Culture.NumberFormat ), fontStyle );
								treeViewCode.Font = treeFont;
								m_TreeFont = treeFont;
								
								// From here on, the colour elements are read by position, not by
								// name. Each needs a, r, g and b attributes in the range 0–255, or
								// FromArgb or int.Parse throws and the catch runs.
								settingsReader.Read();
								alpha = settingsReader.GetAttribute( "a" );
								red  = settingsReader.GetAttribute( "r" );
								green   = settingsReader.GetAttribute( "g" );
								blue  = settingsReader.GetAttribute( "b" );
								System.Drawing.Color treeColor = Color.FromArgb( int.Parse(alpha), int.Parse(red), int.Parse(green), int.Parse(blue) );
								treeViewCode.BackColor = treeColor;
								m_TreeBackColor     = treeColor;
								
								// Two Reads skip the whitespace after the back-colour element and
								// land on the fore-colour element.
								settingsReader.Read();
								settingsReader.Read();
				
								alpha = settingsReader.GetAttribute( "a" );
								red  = settingsReader.GetAttribute( "r" );
								green   = settingsReader.GetAttribute( "g" );
								blue  = settingsReader.GetAttribute( "b" );
								treeColor = Color.FromArgb( int.Parse(alpha), int.Parse(red), int.Parse(green), int.Parse(blue) );
								treeViewCode.ForeColor = treeColor;
								m_TreeForeColor     = treeColor;
							}
						}
			
						if( settingsReader.Name == "Code" )
						{
						
							settingsReader.Read();
							settingsReader.Read();

							if( settingsReader.Name == "Font" )
							{
								fontSize = settingsReader.GetAttribute( "size" );

								string codeFlag = settingsReader.GetAttribute( "bold" );
								fontStyle = FontStyle.Regular;
								if( codeFlag == "true" )						
									fontStyle = FontStyle.Bold;
								
								codeFlag = settingsReader.GetAttribute( "italic" );
								if( codeFlag == "true" )
									fontStyle = fontStyle | FontStyle.Italic;
								
								codeFlag = settingsReader.GetAttribute( "strikeout" );
								if( codeFlag == "true" )
									fontStyle = fontStyle | FontStyle.Strikeout;
								
								codeFlag = settingsReader.GetAttribute( "underline" );
								if( codeFlag == "true" )
									fontStyle = fontStyle | FontStyle.Underline;

								fontName = settingsReader.ReadElementString();
								// Unlike the tree font, the size here is truncated to a whole
								// number, so "10.5" becomes a 10-point font.
								System.Drawing.Font codeFont = new Font( fontName, (int)float.Parse( fontSize, System.Windows.Forms.InputLanguage.CurrentInputLanguage.Culture.NumberFormat ), fontStyle );
								txtCode.Font = codeFont;
								m_CodeFont = codeFont;
								
								settingsReader.Read();
								alpha = settingsReader.GetAttribute( "a" );
								red  = settingsReader.GetAttribute( "r" );
								green   = settingsReader.GetAttribute( "g" );
								blue  = settingsReader.GetAttribute( "b" );
								System.Drawing.Color codeColor = Color.FromArgb( int.Parse(alpha), int.Parse(red), int.Parse(green), int.Parse(blue) );
								txtCode.BackColor = codeColor;
								m_CodeBackColor     = codeColor;
								
								settingsReader.Read();
								settingsReader.Read();
				
								alpha = settingsReader.GetAttribute( "a" );
								red  = settingsReader.GetAttribute( "r" );
								green   = settingsReader.GetAttribute( "g" );
								blue  = settingsReader.GetAttribute( "b" );
								codeColor = Color.FromArgb( int.Parse(alpha), int.Parse(red), int.Parse(green), int.Parse(blue) );
								txtCode.ForeColor = codeColor;
								m_CodeForeColor     = codeColor;
							}
						}

						if( settingsReader.Name == "IndicatorMargin" )
						{
							txtCode.IndicatorMarginVisible = bool.Parse( settingsReader.GetAttribute( "state" ) );
							m_IndicatorMargin = txtCode.IndicatorMarginVisible;
						}
				
						if( settingsReader.Name == "LineNumber" )
						{
							txtCode.LineNumberMarginVisible = bool.Parse( settingsReader.GetAttribute( "state" ) );
							m_LineNumberMargin = txtCode.LineNumberMarginVisible;
						}
				
						if( settingsReader.Name == "SelectionMargin" )
						{
							txtCode.SelectionMarginVisible = bool.Parse( settingsReader.GetAttribute( "state" ) );
							m_SelectionMargin = txtCode.SelectionMarginVisible;
						}
				
						if( settingsReader.Name == "StatusBar" )
						{
							txtCode.StatusBarVisible = bool.Parse( settingsReader.GetAttribute( "state" ) );
							m_StatusBar = txtCode.StatusBarVisible;
						}
				
						if( settingsReader.Name == "UserMargin" )
						{
							// The UserMargin setting controls the editor's grid lines.
							txtCode.GridLinesVisible = bool.Parse( settingsReader.GetAttribute( "state" ) );
							m_GridLines = txtCode.GridLinesVisible;
						}
				
						if( settingsReader.Name == "SyntaxColoring" )
						{
							txtCode.SyntaxColoringEnabled = bool.Parse( settingsReader.GetAttribute( "state" ));
							m_SyntaxColoring = txtCode.SyntaxColoringEnabled;
						}
				
						//Right click and Minimize Co-relations
						if( settingsReader.Name == "Minimize" )
						{
							// When state is false, m_CloseForm is left as it was.
							m_CloseOnly = bool.Parse( settingsReader.GetAttribute( "state" ));

							// Turning on Minimize forces m_CloseForm to false.
							if( m_CloseOnly==true )
								m_CloseForm = false;
						}
				
						if( settingsReader.Name == "MinimizeToTray" )
						{
							m_MinimizeToTray = bool.Parse( settingsReader.GetAttribute( "state" ));
						}
				
						if( settingsReader.Name == "TreeDrag" )
						{
							m_ConfirmTreeDrag = bool.Parse( settingsReader.GetAttribute( "state" ));
						}

						if( settingsReader.Name == "Spelling" )
						{
							m_Spelling = bool.Parse( settingsReader.GetAttribute( "state" ));
						}
				
						if( settingsReader.Name == "SpellDict" )
						{
							// The dictionary and skin settings are stored as integer codes and are
							// not applied to any control here.
							m_SpellDictionary = int.Parse( settingsReader.GetAttribute( "state" ));
						}
				
						if( settingsReader.Name == "Skin" )
						{
							m_Theme = int.Parse( settingsReader.GetAttribute( "state" ));
						}
				
						if( settingsReader.Name == "ThemeSupport" )
						{
							m_ThemeAware = bool.Parse( settingsReader.GetAttribute( "state" ));
						}
				
						if( settingsReader.Name == "TabSize" )
						{
							txtCode.TabSize = int.Parse( settingsReader.GetAttribute( "value" ));
						}
					
						if( settingsReader.Name == "IndentSize" )
						{
							txtCode.IndentSize = int.Parse( settingsReader.GetAttribute( "value" ));
						}
					
						if( settingsReader.Name == "KeepTabs" )
						{
							m_EditKeepTabs = bool.Parse( settingsReader.GetAttribute( "state" ));
						}
					
						if( settingsReader.Name == "Indenting" )
						{
							m_EditIndentType = int.Parse( settingsReader.GetAttribute( "value" ));
						}
					}
				}
			}
	
			catch
			{
				// Any parse or format error ends the reading. Settings applied before the error
				// stay in effect.
				if( settingsReader != null )
					settingsReader.Close();

				// WriteXmlSettings is called whenever reading fails, including when the file does
				// not exist.
				WriteXmlSettings();
			}

			finally
			{
				if( settingsReader != null )
					settingsReader.Close();
			}
		}			
		//End Settings Extraction Procedure
	}
}
