using System;
using System.Windows.Forms;
using System.Data;
using System.IO;
using Microsoft.Win32;
using System.Data.OleDb;

namespace CodeKeeper.NET
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region RecentFiles
			/// <summary>
			/// Fills the five recent-file menu items iRf1..iRf5 from registry values db1..db5 and
			/// disables the Recent Files submenu when none is shown.
			/// </summary>
			private void LoadRecentFiles()
			{
				string DBPath1 = "";
				string DBPath2 = "";
				string DBPath3 = "";
				string DBPath4 = "";
				string DBPath5 = "";
				
				try {
					// A missing value reads as empty; a missing key or a failed open throws inside
					// the try, and the path then stays empty, so that menu item is hidden.
					rGPS = rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					DBPath1 = rGPS.GetValue("db1", "").ToString();
					rGPS.Close();
					// A path whose file no longer exists is treated as empty, so a deleted or
					// moved database never appears in the menu.
					if(!File.Exists(DBPath1))
					{
						DBPath1 = "";
					}
				} catch {
				}
				try {
					rGPS = rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					DBPath2 = rGPS.GetValue("db2", "").ToString();
					rGPS.Close();
					if(!File.Exists(DBPath2))
					{
						DBPath2 = "";
					}
				} catch {
				}
				try {
					rGPS = rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					DBPath3 = rGPS.GetValue("db3", "").ToString();
					rGPS.Close();
					if(!File.Exists(DBPath3))
					{
						DBPath3 = "";
					}
				} catch {
				}
				try {
					rGPS = rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					DBPath4 = rGPS.GetValue("db4", "").ToString();
					rGPS.Close();
					if(!File.Exists(DBPath4))
					{
						DBPath4 = "";
					}
				} catch {
				}
				try {
					rGPS = rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					DBPath5 = rGPS.GetValue("db5", "").ToString();
					rGPS.Close();
					if(!File.Exists(DBPath5))
					{
						DBPath5 = "";
					}
				} catch {
				}
				
				// A path equal to one in an earlier slot is hidden, so a duplicated entry shows
				// once. For example, db1 and db3 both "C:\a.mdb" shows iRf1 and hides iRf3.
				if(DBPath1 != "")
				{
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf1").Visible = true;
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf1").Text = DBPath1;
				}
				else
				{
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf1").Visible = false;
				}
					
			
				if(DBPath2 != "" && DBPath2 != DBPath1)
				{
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf2").Visible = true;
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf2").Text = DBPath2;
				}
				else
				{
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf2").Visible = false;
				}
			
			
				if(DBPath3 != "" && DBPath3 != DBPath1 && DBPath3 != DBPath2)
				{
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf3").Visible = true;
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf3").Text = DBPath3;
				}
				else
				{
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf3").Visible = false;
				}
			
			
				if(DBPath4 != "" && DBPath4 != DBPath1 && DBPath4 != DBPath2 && DBPath4 != DBPath3)
				{
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf4").Visible = true;
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf4").Text = DBPath4;
				}
				else
				{
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf4").Visible = false;
				}
			
			
				if(DBPath5 != "" && DBPath5 != DBPath1 && DBPath5 != DBPath2 && DBPath5 != DBPath3 && DBPath5 != DBPath4)
				{
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf5").Visible = true;
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf5").Text = DBPath5;
				}
				else
				{
					dotNetBarManager.Bars["MainMenu"].GetItem("iRf5").Visible = false;
				}
				
				// The submenu is enabled only when at least one item was made visible above, which
				// is why this check must run after all five.
				if(!dotNetBarManager.Bars["MainMenu"].GetItem("iRf1").Visible && !dotNetBarManager.Bars["MainMenu"].GetItem("iRf2").Visible && !dotNetBarManager.Bars["MainMenu"].GetItem("iRf3").Visible && !dotNetBarManager.Bars["MainMenu"].GetItem("iRf4").Visible && !dotNetBarManager.Bars["MainMenu"].GetItem("iRf5").Visible)
				{
					dotNetBarManager.Bars["MainMenu"].GetItem("smRecentFiles").Enabled = false;
				}
				else
				{
					dotNetBarManager.Bars["MainMenu"].GetItem("smRecentFiles").Enabled = true;
				}
			}
		#endregion
			
		#region Connection
			/// <summary>
			/// Opens the Jet database at DBLoc, makes it the form's connection, records the path as
			/// dbPath and loads its contents.
			/// </summary>
			private void OpenConnection(string DBLoc)
			{
				if(File.Exists(DBLoc))
				{
					try
					{
						String strAccessConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DBLoc + ";Persist Security Info=False;";
						OleDbConnection DBConn = new OleDbConnection(strAccessConn);
						DBConn.Open();
						// The field is assigned only after Open succeeds, so a failed open leaves
						// any earlier connection in conn; the earlier one is closed on success.
						if(conn != null)
						{
							conn.Close();
						}
						conn = DBConn;

						// The path is stored only after a successful open, so an unreadable file
						// is never recorded.
						rGPD = rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
						rGPD.SetValue("dbPath", DBLoc);
						rGPD.Close();

						m_DataBaseFileName = Path.GetFileName(DBLoc);

						LoadFiles();
					}
					catch
					{
						// Any failure in the open, the registry write or LoadFiles lands here and
						// is reported as a connection error.
						MessageBox.Show("Could not open connection for:\r\n" + DBLoc, "Database Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
				{
					MessageBox.Show("Could not find file:\r\n" + DBLoc, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			/// <summary>
			/// Shows the open database: the tree and the bookmark list are filled again. An older
			/// database opened later gets its missing columns here, as at start.
			/// </summary>
			private void LoadFiles()
			{
				AddLangDBColumn();
				AddAuthorColumn();
				listView2.Items.Clear();
				LoadTree();
				LoadBookmarks();
				// The root is selected, so a new category does not go under a node of the database
				// shown before (Mono's tree keeps reporting a removed node as selected).
				treeViewCode.SelectedNode = treeViewCode.Nodes[0];
			}

			/// <summary>
			/// Older databases lack the langdb column; their items get "na", no language. Nothing
			/// happens when the column is there or no database is open.
			/// </summary>
			private void AddLangDBColumn()
			{
				try
				{
					OleDbCommand dbCommand = new OleDbCommand("ALTER TABLE codeitems ADD COLUMN langdb TEXT(50) DEFAULT 'na'", conn);
					dbCommand.ExecuteNonQuery();
				}
				catch
				{
				}
			}

			/// <summary>
			/// Older databases lack the author column; it is added empty, as AddLangDBColumn adds langdb.
			/// </summary>
			private void AddAuthorColumn()
			{
				try
				{
					OleDbCommand dbCommand = new OleDbCommand("ALTER TABLE codeitems ADD COLUMN author TEXT(50) DEFAULT ''", conn);
					dbCommand.ExecuteNonQuery();
				}
				catch
				{
				}
			}
		#endregion
	}
}
