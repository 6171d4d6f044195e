/*
 * Tests the main form's export and import commands end to end. Each test seeds a fresh copy of the
 * database template with SQL and starts the form on it through Driver. It then queues answers for
 * the choosers, file dialogs and message boxes before clicking the command, and checks the XML
 * files written or the rows read back with plain SQL. Answers are queued before each click because
 * the command opens its dialog inside the click. AssertAnswered runs inside try, so a dialog that
 * never opened fails the test. Exit runs in finally, so no form is left open for the next test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Mono.Data.Sqlite;
using Xunit;

namespace CodeKeeper.NET.Tests
{
	public class ImportExportTests
	{
		// Two categories and three items, two of them with the same name, one with no author.
		private const string Items = "INSERT INTO codeitems (id,name,code,notes,parentid,readonly,langdb,author) VALUES" +
			" (1,'Algorithms','','',0,1,'none','')," +
			" (2,'Quick sort','int p = a[hi]; // <swap> & \"done\"\nreturn p;','Average n log n',1,0,'CSharpIni','ann')," +
			" (3,'Web','','',0,1,'none','')," +
			" (4,'Quick sort','function qs(a) {}','JS version',3,0,'JScriptIni','bob')," +
			" (5,'Read/Write?','File.ReadAllText(p);','plain',1,0,'na',NULL)";

		// codeitems as Jet leaves an older table once the program has added the author column:
		// the rows already there have no author (NULL).
		private static string Database(string sql)
		{
			// Each call copies the template into its own new folder, so no two tests share a
			// database file.
			string path = Driver.NewDatabase();
			// The statements run as one command before the inserts in sql. ADD COLUMN puts author
			// at the end of the table, so the inserts must name their columns, as Items does.
			Rows(path, "ALTER TABLE codeitems DROP COLUMN author; ALTER TABLE codeitems ADD COLUMN author TEXT;" + sql);
			return path;
		}

		// Runs the SQL on the file and gives back the rows as "a|b|...".
		private static List<string> Rows(string path, string sql)
		{
			List<string> rows = new List<string>();
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + path))
			{
				conn.Open();
				using (SqliteDataReader reader = new SqliteCommand(sql, conn).ExecuteReader())
				{
					while (reader.Read())
					{
						// A row becomes its values joined with "|", and a NULL gives an empty
						// field because DBNull prints as empty. Values that hold "|" themselves,
						// such as the imported "ls -la | grep x", are not escaped, so rows are
						// compared only as whole strings.
						rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetValue(i).ToString())));
					}
				}
			}
			return rows;
		}

		/// <summary>
		/// Pairs each code item (readonly=0, while categories are seeded with readonly 1) with its
		/// parent row, giving category|name|code|notes|langdb|author. ORDER BY 1,2,3 puts the two
		/// "Quick sort" items in category order, Algorithms before Web, so two databases can be
		/// compared row by row.
		/// </summary>
		private const string Exported = "SELECT b.name,a.name,a.code,a.notes,a.langdb,a.author FROM codeitems a, codeitems b WHERE a.parentid=b.id AND a.readonly=0 ORDER BY 1,2,3";

		private static string Folder()
		{
			return Directory.CreateDirectory(Path.Combine(Driver.Folder, System.Guid.NewGuid().ToString("N"))).FullName;
		}

		/// <summary>
		/// Writes one snippet in the codekeeper format with fixed name, author, code and notes. The
		/// code and notes carry "|", "&amp;&amp;" and "&lt;", so an import must undo the XML
		/// escaping. Only the category and langdb vary from test to test.
		/// </summary>
		private static string Xml(string folder, string file, string category, string langdb)
		{
			string path = Path.Combine(folder, file);
			new XElement("codekeeper", new XAttribute("name", "List files"), new XAttribute("category", category),
				new XAttribute("author", "carol"), new XAttribute("langdb", langdb),
				new XElement("code", "ls -la | grep x && echo ok"), new XElement("notes", "Lists <all> files")).Save(path);
			return path;
		}

		/// <summary>
		/// Ticks a radio button on an import or export chooser by its field name and confirms with
		/// btnOK.
		/// </summary>
		private static void Choose(Form dialog, string radio)
		{
			Driver.Get<RadioButton>(dialog, radio).Checked = true;
			Driver.Get<Button>(dialog, "btnOK").PerformClick();
		}

		[Fact]
		public void ExportToFileWritesTheSelectedItemWithItsCategoryCodeAndNotes()
		{
			string path = Path.Combine(Folder(), "item.xml");
			MainForm form = Driver.Start(Database(Items));
			try
			{
				string none = Path.Combine(Path.GetDirectoryName(path), "none.xml");
				// SelectNodeById is private and is reached by reflection; item 5 is the one seeded
				// with a NULL author.
				Driver.Call(form, "SelectNodeById", 5);
				Driver.AnswerFile(none);
				Driver.Click(form, "iExportToFile");
				// Casting a missing attribute gives null, so this checks that a NULL author is
				// written as an empty attribute rather than left out.
				Assert.Equal("", (string)XElement.Load(none).Attribute("author"));
				Driver.Call(form, "SelectNodeById", 2);
				Driver.AnswerFile(path);
				Driver.Click(form, "iExportToFile");
				Driver.AssertAnswered();
			}
			finally
			{
				Driver.Exit(form);
			}
			// The file is read after Exit, so the checks run once the form is closed.
			XElement root = XElement.Load(path);
			Assert.Equal("codekeeper", root.Name.LocalName);
			Assert.Equal(new[] { "Quick sort", "Algorithms", "ann", "CSharpIni" }, new[] { "name", "category", "author", "langdb" }.Select(a => (string)root.Attribute(a)));
			// The quotes, angle brackets, ampersand and line break of the seeded code must come
			// back unchanged.
			Assert.Equal("int p = a[hi]; // <swap> & \"done\"\nreturn p;", (string)root.Element("code"));
			Assert.Equal("Average n log n", (string)root.Element("notes"));
		}

		[Fact]
		public void ExportToFolderMakesNamesSafeAndNumbersEveryClash()
		{
			string folder = Folder();
			// Older files already hold "Quick sort.xml" and "Quick sort(1).xml", so the two
			// exported "Quick sort" items have to go to (2) and (3) without touching either file.
			File.WriteAllText(Path.Combine(folder, "Quick sort.xml"), "older");
			File.WriteAllText(Path.Combine(folder, "Quick sort(1).xml"), "older");
			MainForm form = Driver.Start(Database(Items));
			try
			{
				// Back from the tray, the next selection defers loading the notes to a timer.
				Driver.Call(form, "SelectNodeById", 2);
				form.Hide();
				Driver.Call(form, "ni_Click", null, System.EventArgs.Empty);
				Driver.AnswerFile(folder);
				Driver.Click(form, "iExportToBatch");
				Driver.AssertAnswered();
			}
			finally
			{
				Driver.Exit(form);
			}
			// Five files are expected: three exports plus the two older ones. "Read/Write?" comes
			// out as "Read Write .xml", with each unsafe character replaced by a space. Ordinal
			// order puts "(" before ".", so "Quick sort(1).xml" sorts ahead of "Quick sort.xml".
			Assert.Equal(new[] { "Quick sort(1).xml", "Quick sort(2).xml", "Quick sort(3).xml", "Quick sort.xml", "Read Write .xml" },
				Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal));
			Assert.Equal("older", File.ReadAllText(Path.Combine(folder, "Quick sort(1).xml")));
			// Which category lands in (2) and which in (3) is not fixed, so the categories are
			// sorted before the check.
			Assert.Equal(new[] { "Algorithms", "Web" }, new[] { "(2)", "(3)" }.Select(n => (string)XElement.Load(Path.Combine(folder, "Quick sort" + n + ".xml")).Attribute("category")).OrderBy(c => c));
			Assert.Equal("plain", (string)XElement.Load(Path.Combine(folder, "Read Write .xml")).Element("notes"));
		}

		[Fact]
		public void ExportChooserOffersTheFileOnlyWhileACodeItemIsSelected()
		{
			string folder = Folder();
			// The flag starts true, so the Assert.False below also proves the answer ran.
			bool fileOffered = true;
			MainForm form = Driver.Start(Database(Items));
			try
			{
				// Id 1 is a category, so the chooser is expected to disable the single-file
				// choice.
				Driver.Call(form, "SelectNodeById", 1);
				Driver.Answer<ExportForm>(dialog =>
				{
					fileOffered = Driver.Get<RadioButton>(dialog, "rbFile").Enabled;
					Choose(dialog, "rbFolder");
				});
				Driver.AnswerFile(folder);
				Driver.Click(form, "sbExport");
				Driver.AssertAnswered();
				Assert.False(fileOffered);
				// Three files means the folder export wrote every code item, including the one
				// under Web, and not only the two under the selected category.
				Assert.Equal(3, Directory.GetFiles(folder).Length);

				// Id 4 is a code item; this time the export is started from the code context menu.
				Driver.Call(form, "SelectNodeById", 4);
				Driver.Answer<ExportForm>(dialog => Choose(dialog, "rbFile"));
				Driver.AnswerFile(Path.Combine(folder, "one.xml"));
				Driver.Click(form, "cmcExportCode");
				Driver.AssertAnswered();
				Assert.Equal("JS version", (string)XElement.Load(Path.Combine(folder, "one.xml")).Element("notes"));
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void ImportFromFileMakesTheMissingCategoryAndKeepsTheFilesLanguage()
		{
			string database = Database(Items);
			string file = Xml(Folder(), "one.xml", "Scripts", "VBScriptIni");
			MainForm form = Driver.Start(database);
			try
			{
				// With an item selected, the new category goes into that item's category.
				Driver.Call(form, "SelectNodeById", 2);
				Driver.AnswerFile(file);
				Driver.AnswerMessage(DialogResult.OK);
				Driver.Click(form, "iImportFromFile");
				Driver.AssertAnswered();
				// Nodes[0] is the tree's root, and its first child holds the selected item's
				// category. The new "Scripts" node must sit under that child, with the imported
				// item beneath it.
				TreeNode category = Driver.Get<TreeView>(form, "treeViewCode").Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Scripts");
				Assert.Equal("List files", category.Nodes[0].Text);
			}
			finally
			{
				Driver.Exit(form);
			}
			// parentid 1 puts Scripts under Algorithms; readonly with langdb none marks the row as
			// a category.
			Assert.Equal(new[] { "1|True|none" }, Rows(database, "SELECT parentid,readonly,langdb FROM codeitems WHERE name='Scripts'"));
			Assert.Contains("Scripts|List files|ls -la | grep x && echo ok|Lists <all> files|VBScriptIni|carol", Rows(database, Exported));
		}

		[Fact]
		public void ImportShowsTheMessageForAFileNotInTheFormat()
		{
			string database = Database(Items);
			string folder = Folder();
			// "algorithms" differs from the existing "Algorithms" only in case, and the rows
			// checked below expect its item to join that category rather than make a new one.
			Xml(folder, "a.xml", "algorithms", "na");
			Xml(folder, "c.xml", "Shell", "CSharpIni");
			// b.xml is not well-formed XML.
			File.WriteAllText(Path.Combine(folder, "b.xml"), "not <xml");
			List<string> texts = new List<string>();
			MainForm form = Driver.Start(database);
			try
			{
				// Toolbar Import, folder: the bad file is reported and the others still come in.
				Driver.Answer<ImportForm>(dialog => Choose(dialog, "rbFolder"));
				Driver.AnswerFile(folder);
				// Only one message is answered. A second message, such as a success notice, would
				// stay open until Driver's idle timeout, and AssertAnswered would then report it
				// as unexpected.
				Driver.AnswerMessage(DialogResult.OK, texts);
				Driver.Click(form, "sbImport");
				Driver.AssertAnswered();

				// One file: the error is the only message, no success after it.
				Driver.Answer<ImportForm>(dialog => Choose(dialog, "rbFile"));
				Driver.AnswerFile(Path.Combine(folder, "b.xml"));
				Driver.AnswerMessage(DialogResult.OK, texts);
				// Two messages are queued but only the error should appear, so AssertAnswered is
				// expected to report the one left over. If nothing is reported, the ?. gives null
				// and the Equal fails.
				Driver.AnswerMessage(DialogResult.OK, texts);
				Driver.Click(form, "sbImport");
				Assert.Equal("1 dialog(s) did not open", Record.Exception(() => Driver.AssertAnswered())?.Message);
			}
			finally
			{
				Driver.Exit(form);
			}
			// Both runs give the same error text, so the distinct set has one entry while the
			// count is two.
			Assert.Equal(new[] { "Could not import data from " + Path.Combine(folder, "b.xml") }, texts.Distinct());
			Assert.Equal(2, texts.Count);
			List<string> rows = Rows(database, Exported);
			Assert.Contains("Algorithms|List files|ls -la | grep x && echo ok|Lists <all> files|na|carol", rows);
			Assert.Contains("Shell|List files|ls -la | grep x && echo ok|Lists <all> files|CSharpIni|carol", rows);
			// Shell did not exist, so it is made at the top level, with parentid 0.
			Assert.Equal(new[] { "0" }, Rows(database, "SELECT parentid FROM codeitems WHERE name='Shell'"));
		}

		[Fact]
		public void ItemsExportedToAFolderComeBackInANewDatabase()
		{
			string first = Database(Items);
			string second = Path.Combine(Folder(), "Second.mdb");
			string folder = Folder();
			MainForm form = Driver.Start(first);
			try
			{
				// The whole first database is exported to the folder.
				Driver.AnswerFile(folder);
				Driver.Click(form, "iExportToBatch");
				Driver.AnswerFile(second);
				// Creating the database is expected to switch the form to it, so the import that
				// follows fills the new file.
				Driver.Click(form, "iCreateDB");
				Driver.AnswerFile(folder);
				Driver.Click(form, "iImportFromBatch");
				Driver.AssertAnswered();
				// The tree then shows only the two categories rebuilt from the files' category
				// attributes.
				Assert.Equal(new[] { "Algorithms", "Web" }, Driver.Get<TreeView>(form, "treeViewCode").Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(n => n));
			}
			finally
			{
				Driver.Exit(form);
			}
			Assert.Equal(3, Rows(second, Exported).Count);
			// Equal lists under the same ORDER BY mean every exported field came back into the new
			// database.
			Assert.Equal(Rows(first, Exported), Rows(second, Exported));
		}
	}
}
