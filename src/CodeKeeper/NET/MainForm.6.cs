using System;
using System.Windows.Forms;
using System.Data;
using DevComponents.DotNetBar;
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
					// A missing key, a missing value or a failed open throws inside the try, and
					// the path then stays empty, so that menu item is hidden.
					RegKeyLoadDB = RegKeyRecent.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					DBPath1 = RegKeyLoadDB.GetValue("db1").ToString();
					RegKeyLoadDB.Close();
					// A path whose file no longer exists is treated as empty, so a deleted or
					// moved database never appears in the menu.
					if(!File.Exists(DBPath1))
					{
						DBPath1 = "";
					}
				} catch {
				}
				try {
					RegKeyLoadDB = RegKeyRecent.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					DBPath2 = RegKeyLoadDB.GetValue("db2").ToString();
					RegKeyLoadDB.Close();
					if(!File.Exists(DBPath2))
					{
						DBPath2 = "";
					}
				} catch {
				}
				try {
					RegKeyLoadDB = RegKeyRecent.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					DBPath3 = RegKeyLoadDB.GetValue("db3").ToString();
					RegKeyLoadDB.Close();
					if(!File.Exists(DBPath3))
					{
						DBPath3 = "";
					}
				} catch {
				}
				try {
					RegKeyLoadDB = RegKeyRecent.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					DBPath4 = RegKeyLoadDB.GetValue("db4").ToString();
					RegKeyLoadDB.Close();
					if(!File.Exists(DBPath4))
					{
						DBPath4 = "";
					}
				} catch {
				}
				try {
					RegKeyLoadDB = RegKeyRecent.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					DBPath5 = RegKeyLoadDB.GetValue("db5").ToString();
					RegKeyLoadDB.Close();
					if(!File.Exists(DBPath5))
					{
						DBPath5 = "";
					}
				} catch {
				}
				
				// A path equal to any of the other four is hidden in every slot that holds it, so
				// a duplicated entry shows nowhere, not just once. For example, db1 and db3 both
				// "C:\a.mdb" hides iRf1 and iRf3.
				if(DBPath1 != "" && DBPath1 != DBPath2 && DBPath1 != DBPath3 && DBPath1 != DBPath4 && DBPath1 != DBPath5)
				{
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf1").Visible = true;
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf1").Text = DBPath1;
				}
				else
				{
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf1").Visible = false;
				}
					
			
				if(DBPath2 != "" && DBPath2 != DBPath1 && DBPath2 != DBPath3 && DBPath2 != DBPath4 && DBPath2 != DBPath5)
				{
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf2").Visible = true;
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf2").Text = DBPath2;
				}
				else
				{
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf2").Visible = false;
				}
			
			
				if(DBPath3 != "" && DBPath3 != DBPath1 && DBPath3 != DBPath2 && DBPath3 != DBPath4 && DBPath3 != DBPath5)
				{
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf3").Visible = true;
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf3").Text = DBPath3;
				}
				else
				{
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf3").Visible = false;
				}
			
			
				if(DBPath4 != "" && DBPath4 != DBPath1 && DBPath4 != DBPath2 && DBPath4 != DBPath3 && DBPath4 != DBPath5)
				{
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf4").Visible = true;
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf4").Text = DBPath4;
				}
				else
				{
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf4").Visible = false;
				}
			
			
				if(DBPath5 != "" && DBPath5 != DBPath1 && DBPath5 != DBPath2 && DBPath5 != DBPath3 && DBPath5 != DBPath4)
				{
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf5").Visible = true;
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf5").Text = DBPath5;
				}
				else
				{
					dotNetBarManager1.Bars["MainMenu"].GetItem("iRf5").Visible = false;
				}
				
				// The submenu is enabled only when at least one item was made visible above, which
				// is why this check must run after all five.
				if(!dotNetBarManager1.Bars["MainMenu"].GetItem("iRf1").Visible && !dotNetBarManager1.Bars["MainMenu"].GetItem("iRf2").Visible && !dotNetBarManager1.Bars["MainMenu"].GetItem("iRf3").Visible && !dotNetBarManager1.Bars["MainMenu"].GetItem("iRf4").Visible && !dotNetBarManager1.Bars["MainMenu"].GetItem("iRf5").Visible)
				{
					dotNetBarManager1.Bars["MainMenu"].GetItem("smRecentFiles").Enabled = false;
				}
				else
				{
					dotNetBarManager1.Bars["MainMenu"].GetItem("smRecentFiles").Enabled = true;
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
						// any earlier connection in dbConn.
						dbConn = DBConn;

						// The path is stored only after a successful open, so an unreadable file
						// is never recorded.
						RegKeyAddDB = RegKeyRecent.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
						RegKeyAddDB.SetValue("dbPath", DBLoc);
						RegKeyAddDB.Close();

						dbFileName = Path.GetFileName(DBLoc);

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
		#endregion
	}
}
