/*
 * Tests opening, creating, closing and switching databases from the main form, together with the
 * path kept in the registry and the Recent Files menu. Filled and Older build SQLite files through
 * Sql, which opens its own connection for each call, and Filled is shared with the bookmark and
 * search tests. The tests then read the tree through Root, the stored path through Setting and the
 * recent slots through Recent. Dialog, file and message answers are registered with Driver before
 * the action that shows them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Microsoft.Win32;
using Mono.Data.Sqlite;
using Xunit;

namespace CodeKeeper.NET.Tests
{
	public class DatabaseTests
	{
		/// <summary>
		/// A database with the category Snippets (1) holding Hello (2) and Loop (3), the category
		/// Other (4) holding Echo (5), and the bookmarks Zeta mark (7, on Loop) and Alpha mark (8,
		/// on an item that is gone).
		/// </summary>
		internal static string Filled()
		{
			string database = Driver.NewDatabase();
			// Categories have parentid 0, readonly 1 and langdb 'none', and items point at their
			// category with 'na'. The notes are RTF text, which the search tests read, and
			// bookmark 8 points at codeid 99, which matches no row.
			Sql(database, "INSERT INTO codeitems (id,name,code,notes,parentid,readonly,langdb) VALUES " +
				"(1,'Snippets','','',0,1,'none'), (2,'Hello','Console.WriteLine(\"hello world\");','{\\rtf1 greets the user}',1,0,'na'), " +
				"(3,'Loop','for (;;) sleep();','{\\rtf1 counts to ten}',1,0,'na'), (4,'Other','','',0,1,'none'), (5,'Echo','say hello twice','',4,0,'na');" +
				"INSERT INTO bookmarks (id,name,descr,codeid) VALUES (7,'Zeta mark','the loop',3), (8,'Alpha mark','gone',99);");
			return database;
		}

		/// <summary>
		/// A database made before codeitems had the langdb and author columns.
		/// </summary>
		private static string Older()
		{
			string database = Driver.NewDatabase("Old.mdb");
			// The table is dropped and made again without langdb and author, with readonly
			// declared BOOLEAN; the bookmark gets no explicit id.
			Sql(database, "DROP TABLE codeitems; CREATE TABLE codeitems (id INTEGER NOT NULL PRIMARY KEY, name TEXT NOT NULL DEFAULT '', " +
				"code TEXT NOT NULL DEFAULT '', notes TEXT NOT NULL DEFAULT '', parentid INTEGER NOT NULL DEFAULT 0, readonly BOOLEAN NOT NULL DEFAULT false);" +
				"INSERT INTO codeitems VALUES (1,'Old category','','',0,1), (2,'Old snippet','select 1;','',1,0);" +
				"INSERT INTO bookmarks (name,descr,codeid) VALUES ('Old mark','from before',2);");
			return database;
		}

		internal static object Sql(string database, string sql)
		{
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + database))
			{
				connection.Open();
				using (SqliteCommand command = new SqliteCommand(sql, connection))
				{
					// ExecuteScalar returns the first column of the first row, so a count comes
					// back as a long (0L) and a concatenation as a string.
					return command.ExecuteScalar();
				}
			}
		}

		internal static TreeNode Root(MainForm form)
		{
			// Nodes[0] is the database node, whose text is the file name; the categories lie under
			// it.
			return Driver.Get<TreeView>(form, "treeViewCode").Nodes[0];
		}

		private static object Setting(string name)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Driver.Key))
			{
				return key.GetValue(name);
			}
		}

		/// <summary>
		/// The paths the Recent Files menu shows, in slot order.
		/// </summary>
		private static List<string> Recent(MainForm form)
		{
			List<string> shown = new List<string>();
			// Slots iRf1 to iRf5 are read in order and hidden ones are left out, so the list can
			// hold fewer than five paths.
			for (int i = 1; i <= 5; i++)
			{
				BaseItem item = Driver.Get<DotNetBarManager>(form, "dotNetBarManager").Bars["MainMenu"].GetItem("iRf" + i);
				if (item.Visible)
				{
					shown.Add(item.Text);
				}
			}
			return shown;
		}

		private static void Open(MainForm form, string database)
		{
			// The file answer is registered before the Open click that shows the file dialog.
			Driver.AnswerFile(database);
			Driver.Click(form, "iOpenDB");
		}

		[Fact]
		public void StartOnAnOlderDatabaseAddsItsMissingColumnsAndShowsItsContents()
		{
			MainForm form = Driver.Start(Older());
			try
			{
				TreeNode category = Root(form).Nodes[0];
				Assert.Equal("Old.mdb", Root(form).Text);
				Assert.Equal("Old category", category.Text);
				// yes/no comes back as Boolean: the category is read-only.
				Assert.True(((TreeNodeItem)category.Tag).ReadOnly);
				Assert.Equal("Old snippet", category.Nodes[0].Text);
				Assert.Equal("Old mark", Driver.Get<ListView>(form, "listView2").Items[0].Text);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void NewDatabaseCopiesTheEmptyTemplateOpensItAndRemembersIt()
		{
			MainForm form = Driver.Start(Filled());
			try
			{
				// An item of the old database is selected first, so the new category later shows
				// that it goes under the new root and not under that selection.
				Driver.Get<TreeView>(form, "treeViewCode").SelectedNode = Root(form).Nodes[0].Nodes[0];
				string created = Path.Combine(Driver.Folder, Guid.NewGuid().ToString("N") + ".mdb");
				Driver.AnswerFile(created);
				Driver.Click(form, "iCreateDB");
				Driver.AssertAnswered();

				Assert.Equal(0L, Sql(created, "SELECT count(*) FROM codeitems"));
				Assert.Equal(Path.GetFileName(created), Root(form).Text);
				Assert.Empty(Root(form).Nodes);
				Assert.Empty(Driver.Get<ListView>(form, "listView2").Items);
				Assert.Equal(created, Setting("dbPath"));
				// Only the new file is listed, and dbPath in the registry now names it.
				Assert.Equal(new[] { created }, Recent(form));

				// A new category goes to the top of the new database, not under the item selected before.
				Driver.Answer<CategoryForm>(dialog =>
				{
					Driver.Get<TextBox>(dialog, "txtName").Text = "Fresh";
					Driver.Get<Button>(dialog, "btnOK").PerformClick();
				});
				Driver.Click(form, "iNewCategory");
				Driver.AssertAnswered();
				Assert.Equal("Fresh", Root(form).Nodes[0].Text);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void OpenDatabaseReplacesTreeAndBookmarks()
		{
			MainForm form = Driver.Start(Filled());
			try
			{
				string other = Driver.NewDatabase("Other.mdb");
				Sql(other, "INSERT INTO codeitems (id,name,code,notes,parentid,readonly,langdb) VALUES (1,'Other category','','',0,1,'none');" +
					"INSERT INTO bookmarks (name,descr,codeid) VALUES ('Other mark','',1);");
				Open(form, other);
				Driver.AssertAnswered();

				Assert.Equal("Other.mdb", Root(form).Text);
				Assert.Equal("Other category", Root(form).Nodes[0].Text);
				ListView bookmarks = Driver.Get<ListView>(form, "listView2");
				Assert.Single(bookmarks.Items);
				Assert.Equal("Other mark", bookmarks.Items[0].Text);
				Assert.Equal(other, Setting("dbPath"));
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void RecentFilesKeepTheLastFiveHideMissingOnesAndOpenOnClick()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			List<string> opened = new List<string>();
			try
			{
				for (int i = 1; i <= 6; i++)
				{
					opened.Add(Driver.NewDatabase("Db" + i + ".mdb"));
					Open(form, opened[i - 1]);
				}
				// A path already listed takes no slot.
				Open(form, opened[3]);
				Driver.AssertAnswered();
				// The expected order fits Db1 to Db5 filling slots 1 to 5 and Db6 then taking slot
				// 1 from Db1; reopening Db4 left it unchanged.
				Assert.Equal(new[] { opened[5], opened[1], opened[2], opened[3], opened[4] }, Recent(form));

				// Slot 3 holds Db3, so clicking it opens that file.
				Driver.Click(form, "iRf3");
				Assert.Equal("Db3.mdb", Root(form).Text);
			}
			finally
			{
				Driver.Exit(form);
			}

			// The form has exited before Db5 is deleted; on the next start its slot 5 is hidden,
			// leaving four paths.
			File.Delete(opened[4]);
			form = Driver.Start(opened[1], false);
			try
			{
				Assert.Equal(new[] { opened[5], opened[1], opened[2], opened[3] }, Recent(form));
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void CloseDatabaseClearsTheTreeThenGoesOnToOpen()
		{
			MainForm form = Driver.Start(Filled());
			try
			{
				string other = Driver.NewDatabase("Other.mdb");
				int nodesWhenAsked = -1;
				Driver.Answer<Form>(box =>
				{
					// The count is read while the question box is open, so 0 shows the tree was
					// cleared before the question; answering No leads on to the Open file dialog.
					nodesWhenAsked = Driver.Get<TreeView>(form, "treeViewCode").Nodes.Count;
					box.DialogResult = DialogResult.No;
				});
				Driver.AnswerFile(other);
				Driver.Click(form, "iCloseDB");
				Driver.AssertAnswered();

				Assert.Equal(0, nodesWhenAsked);
				Assert.Equal("Other.mdb", Root(form).Text);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void AFileThatIsNotADatabaseShowsTheErrorAndCloseGoesOnToNew()
		{
			// NewDatabase is called only for its folder; the broken file is written beside it.
			string broken = Path.Combine(Path.GetDirectoryName(Driver.NewDatabase()), "Broken.mdb");
			File.WriteAllText(broken, "not a database");
			List<string> texts = new List<string>();
			// The message appears during start, so its answer is registered before Driver.Start.
			Driver.AnswerMessage(DialogResult.OK, texts);
			MainForm form = Driver.Start(broken);
			try
			{
				Driver.AssertAnswered();
				Assert.Equal("Could not open connection for:\r\n" + broken, texts[0]);

				string created = Path.Combine(Driver.Folder, "Created.mdb");
				// Answering Yes here leads on to creating a new database at the path given,
				// instead of opening one.
				Driver.AnswerMessage(DialogResult.Yes);
				Driver.AnswerFile(created);
				Driver.Click(form, "iCloseDB");
				Driver.AssertAnswered();
				Assert.Equal("Created.mdb", Root(form).Text);
			}
			finally
			{
				Driver.Exit(form);
			}
		}
	}
}
