/*
 * Every test begins with the private Start helper, which creates the database, adds Rows and sets
 * the static db field that Sql reads, so that field is shared by all tests in the class. Node
 * searches the tree by text, Select changes the selection and pumps messages so the form's
 * selection handlers run, and OK and Drag post a click or pass drag events the way the program
 * would receive them. Results are read back both from the database through Sql and from the tree
 * and screen controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Elnovik.Windows.Forms.Edit;
using Xunit;

namespace CodeKeeper.NET.Tests
{
	/// <summary>
	/// Categories and items in the tree: browse, new, edit, delete, move, drag and drop, history.
	/// Each test fills a fresh database (ids: 1 category A, 2 category B, 3 item X in A, 4 item Y
	/// in B, 5 category C in A) and uses the program through its menus, dialogs and tree events.
	/// </summary>
	public class TreeTests
	{
		/// <summary>
		/// In these rows parentid 0 means top level; categories carry readonly 1 and langdb none,
		/// items readonly 0 and a syntax setting name. A and X have RTF notes, Y plain text.
		/// </summary>
		private const string Rows = "INSERT INTO codeitems (id,name,code,notes,parentid,readonly,langdb,author) VALUES " +
			@"(1,'A','','{\rtf1\ansi cat \b notes\b0}',0,1,'none',''),(2,'B','','',0,1,'none','')," +
			@"(3,'X','class X {}','{\rtf1\ansi rich \i notes\i0}',1,0,'CSharpIni','')," +
			"(4,'Y','select 1','plain notes',2,0,'PLSQLIni',''),(5,'C','','',1,1,'none','');";

		private static string db;

		/// <summary>
		/// With no setting, the first start is returned. Otherwise the form is exited so
		/// Settings.xml exists, the text is replaced, and the program starts again with false to
		/// read it.
		/// </summary>
		private static MainForm Start(string sql = "", string setting = null, string value = null)
		{
			db = Driver.NewDatabase();
			Sql(Rows + sql);
			MainForm form = Driver.Start(db);
			if (setting == null)
			{
				return form;
			}
			Driver.Exit(form);
			string file = Path.Combine(Application.StartupPath, "Settings.xml");
			// Replace works on plain text, so a setting string not found in the file leaves it
			// unchanged.
			File.WriteAllText(file, File.ReadAllText(file).Replace(setting, value));
			return Driver.Start(db, false);
		}

		private static string Sql(string sql)
		{
			return Convert.ToString(DatabaseTests.Sql(db, sql));
		}

		/// <summary>
		/// Searches depth first, checking a node before its children, and returns the first match
		/// in tree order, or null when no node has the text.
		/// </summary>
		private static TreeNode Node(MainForm form, string text, TreeNodeCollection nodes = null)
		{
			foreach (TreeNode node in nodes ?? Tree(form).Nodes)
			{
				TreeNode found = node.Text == text ? node : Node(form, text, node.Nodes);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		private static TreeView Tree(MainForm form)
		{
			return Driver.Get<TreeView>(form, "treeViewCode");
		}

		private static string Selected(MainForm form)
		{
			return Tree(form).SelectedNode.Text;
		}

		private static void Select(MainForm form, string text)
		{
			Tree(form).SelectedNode = Node(form, text);
			// Pumping messages lets the form handle the new selection before the test reads the
			// screen.
			Application.DoEvents();
		}

		private static string Text(Form form, string control)
		{
			// Text is trimmed so trailing line breaks from rich text controls do not matter.
			return Driver.Get<Control>(form, control).Text.Trim();
		}

		private static void Set(Form form, string control, string text)
		{
			Driver.Get<Control>(form, control).Text = text;
		}

		// Clicks OK after the answering tick, so a message box it opens can be answered too.
		private static void OK(Form dialog)
		{
			dialog.BeginInvoke((Action)Driver.Get<Button>(dialog, "btnOK").PerformClick);
		}

		// Passes a drag of one node over (or onto) another to the tree's own drag handlers.
		private static void Drag(MainForm form, string drag, string drop, string handler = "tvwCategory_DragDrop")
		{
			// Expanding all makes every node visible, so the drop node has real bounds.
			TreeView tree = Tree(form);
			tree.ExpandAll();
			Application.DoEvents();
			Rectangle bounds = Node(form, drop).Bounds;
			// The point is 2 pixels into the drop node at its vertical middle, turned into screen
			// coordinates as DragEventArgs carries them.
			Point p = tree.PointToScreen(new Point(bounds.X + 2, bounds.Y + bounds.Height / 2));
			// The dragged node travels in a DataObject, the default handler being the drop and
			// tvwCategory_DragOver the hover.
			Driver.Call(form, handler, tree, new DragEventArgs(new DataObject(Node(form, drag)), 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move));
			Application.DoEvents();
		}

		[Fact]
		public void SelectingANodeShowsItsCodeNotesPathAndTitle()
		{
			// Syntax coloring is switched on through the settings file so the editor's coloring
			// and setting file can be checked.
			MainForm form = Start("", "<SyntaxColoring state=\"false\"", "<SyntaxColoring state=\"true\"");
			try
			{
				EditControl code = Driver.Get<EditControl>(form, "txtCode");
				Select(form, "X");
				Assert.Equal("class X {}", code.Text);
				Assert.True(code.SyntaxColoringEnabled);
				Assert.Equal(EditControl.CSharpIni, code.SettingFile);
				// The RTF notes of X show as their plain text, rich notes.
				Assert.Equal("rich notes", Text(form, "txtFloat"));
				// The full path joins root, category and item with backslashes.
				Assert.Equal(@"Snippets.mdb\A\X", Driver.FindItem(form, "sbFullPath").Text);
				Assert.Equal("X", Text(form, "lblTitle"));
				Driver.Click(form, "iNotes");
				Assert.Equal("rich notes", Text(form, "txtNotes"));

				Select(form, "Y");
				Assert.Equal(EditControl.PLSQLIni, code.SettingFile);
				Assert.Equal("plain notes", Text(form, "txtFloat"));
				Driver.Click(form, "iNotes");
				Assert.Equal("plain notes", Text(form, "txtNotes"));

				Select(form, "A");
				Assert.Equal("", code.Text);
				Assert.Equal("cat notes", Text(form, "txtFloat"));
				Select(form, "Snippets.mdb");
				Assert.Equal("Snippets.mdb", Text(form, "lblTitle"));

				Rectangle bounds = Node(form, "Y").Bounds;
				// A right click through this handler selects the node under the mouse.
				Driver.Call(form, "MaintainFocusTreeview", Tree(form), new MouseEventArgs(MouseButtons.Right, 1, bounds.X + 2, bounds.Y + 2, 0));
				Assert.Equal("Y", Selected(form));
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void NewCategoryGoesBesideTheSelectedItemAndAnEmptyNameIsRefused()
		{
			MainForm form = Start();
			try
			{
				List<string> texts = new List<string>();
				Select(form, "X");
				// The first answer clicks OK with an empty name, which is refused with a message,
				// and the second fills the dialog.
				Driver.Answer<CategoryForm>(OK);
				Driver.AnswerMessage(DialogResult.OK, texts);
				Driver.Answer<CategoryForm>(dialog => { Set(dialog, "txtName", "N"); Set(dialog, "txtNotes", "new notes"); OK(dialog); });
				Driver.Click(form, "cmtNewCategory");
				Driver.AssertAnswered();

				Assert.Equal(new[] { "Please enter name of new category" }, texts);
				// With item X selected, the new category gets X's parent A, id 1, and the category
				// values readonly 1 and langdb none.
				Assert.Equal("1 1 none", Sql("SELECT parentid||' '||readonly||' '||langdb FROM codeitems WHERE name='N'"));
				Assert.Contains("new notes", Sql("SELECT notes FROM codeitems WHERE name='N'"));
				Assert.Equal("N", Selected(form));
				Assert.Equal("A", Tree(form).SelectedNode.Parent.Text);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void NewItemIsStoredUnderTheChosenCategoryWithTheUserAsAuthor()
		{
			// The empty user name in the settings file is replaced so the new item's author can be
			// checked.
			MainForm form = Start("", "<Name />", "<Name>Tester</Name>");
			try
			{
				List<string> texts = new List<string>();
				Select(form, "B");
				Driver.Answer<ItemForm>(OK);
				Driver.AnswerMessage(DialogResult.OK, texts);
				// Clearing the category choice gives the second refusal; index 0 later picks
				// category A, as parentid 1 shows.
				Driver.Answer<ItemForm>(dialog => { Set(dialog, "txtName", "N"); Driver.Get<ComboBox>(dialog, "cboCategory").SelectedIndex = -1; OK(dialog); });
				Driver.AnswerMessage(DialogResult.OK, texts);
				Driver.Answer<ItemForm>(dialog => { Driver.Get<ComboBox>(dialog, "cboCategory").SelectedIndex = 0; Set(dialog, "txtCode", "int n;"); OK(dialog); });
				Driver.Click(form, "iNewItem");
				Driver.AssertAnswered();

				Assert.Equal(new[] { "Please enter name of new item", "Please chose category from list" }, texts);
				Assert.Equal("int n; 1 0 na Tester", Sql("SELECT code||' '||parentid||' '||readonly||' '||langdb||' '||author FROM codeitems WHERE name='N'"));
				Assert.Equal("N", Selected(form));
				Assert.Equal("int n;", Text(form, "txtCode"));
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void EditOpensTheStoredValuesAndUpdatesDatabaseTreeAndScreen()
		{
			MainForm form = Start();
			try
			{
				string shown = null;
				Select(form, "X");
				Driver.Answer<ItemForm>(dialog =>
				{
					// The dialog must open with the stored name and code of X.
					shown = Text(dialog, "txtName") + " " + Text(dialog, "txtCode");
					Set(dialog, "txtName", "X2");
					Set(dialog, "txtCode", "class X2 {}");
					Set(dialog, "txtNotes", "new notes");
					OK(dialog);
				});
				Driver.Click(form, "iEditCategoryItem");
				Assert.Equal("X class X {}", shown);
				Assert.Equal("X2 class X2 {}", Sql("SELECT name||' '||code FROM codeitems WHERE id=3"));
				Assert.Equal("X2", Selected(form));
				Assert.Equal("class X2 {}", Text(form, "txtCode"));
				Assert.Equal("new notes", Text(form, "txtFloat"));
				Driver.Click(form, "iNotes");
				Assert.Equal("new notes", Text(form, "txtNotes"));

				Select(form, "A");
				Driver.Answer<CategoryForm>(dialog => { shown = Text(dialog, "txtName") + " " + Text(dialog, "txtNotes"); Set(dialog, "txtName", "A2"); OK(dialog); });
				Driver.Click(form, "cmtEdit");
				Driver.AssertAnswered();
				Assert.Equal("A cat notes", shown);
				Assert.Equal("A2", Sql("SELECT name FROM codeitems WHERE id=1"));
				Assert.Equal("A2", Selected(form));
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void DeleteAsksThenTakesAnItemsBookmarksAndACategorysItems()
		{
			// Bookmarks m1 and m2 belong to item X, id 3, and m3 to Y, id 4.
			MainForm form = Start("INSERT INTO bookmarks (name,descr,codeid) VALUES ('m1','',3),('m2','',3),('m3','',4);");
			try
			{
				ListView bookmarks = Driver.Get<ListView>(form, "listView2");
				Select(form, "X");
				// Cancelling the confirmation leaves X in the tree.
				Driver.AnswerMessage(DialogResult.Cancel);
				Driver.Click(form, "iDeleteCategoryItem");
				Assert.NotNull(Node(form, "X"));

				Driver.AnswerMessage(DialogResult.OK);
				Driver.Click(form, "iDeleteCategoryItem");
				// Deleting X also removes its two bookmarks, so only m3 remains in the database
				// and the list.
				Assert.Null(Node(form, "X"));
				Assert.Equal("1", Sql("SELECT count(*) FROM bookmarks"));
				Assert.Equal("m3", ((ListViewItem)Assert.Single(bookmarks.Items)).Text);

				Select(form, "C");
				Driver.AnswerMessage(DialogResult.OK);
				Driver.Click(form, "cmtDelete");
				Driver.AssertAnswered();
				Assert.Null(Node(form, "C"));
				// Of five rows, X and the empty category C are gone, leaving three.
				Assert.Equal("3", Sql("SELECT count(*) FROM codeitems"));
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void MoveTakesAnItemToAnotherCategoryAndACategoryToTheRoot()
		{
			MainForm form = Start();
			try
			{
				Select(form, "X");
				// Index 1 picks category B, id 2, as the new parent.
				Driver.Answer<MoveItem>(dialog => { Driver.Get<ComboBox>(dialog, "cboCategory").SelectedIndex = 1; OK(dialog); });
				Driver.Click(form, "iMoveItem");
				Assert.Equal("2", Sql("SELECT parentid FROM codeitems WHERE id=3"));
				Assert.Equal("B", Node(form, "X").Parent.Text);

				// A top-level category preselects no category: OK alone moves nothing.
				Select(form, "B");
				Driver.Answer<MoveItem>(OK);
				Driver.Click(form, "cmtMove");
				Select(form, "C");
				// The root box moves C, which was under A, to the top level.
				Driver.Answer<MoveItem>(dialog => { Driver.Get<CheckBox>(dialog, "cbToRoot").Checked = true; OK(dialog); });
				Driver.Click(form, "cmtMove");
				Driver.AssertAnswered();
				// B is still at the top level and C has joined it, so both parents read 0.
				Assert.Equal("0 0", Sql("SELECT group_concat(parentid,' ') FROM codeitems WHERE id IN (2,5)"));
				Assert.Equal("Snippets.mdb", Node(form, "C").Parent.Text);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void DragAndDropMovesByEachBranchAfterTheConfirmation()
		{
			MainForm form = Start("", "<TreeDrag state=\"false\"", "<TreeDrag state=\"true\"");
			try
			{
				// Hovering over Y marks it cyan as the drop target.
				Drag(form, "X", "Y", "tvwCategory_DragOver");
				Assert.Equal(Color.Cyan, Node(form, "Y").BackColor);

				List<string> texts = new List<string>();
				Driver.AnswerMessage(DialogResult.Cancel, texts);
				Drag(form, "X", "Y");
				Assert.Equal("1", Sql("SELECT parentid FROM codeitems WHERE id=3"));
				Driver.AnswerMessage(DialogResult.OK, texts);
				// Dropping X on item Y after the confirmation moves it into Y's category B.
				Drag(form, "X", "Y");
				Assert.Equal("2", Sql("SELECT parentid FROM codeitems WHERE id=3"));
				Driver.AnswerMessage(DialogResult.OK, texts);
				// Dropping onto a category moves the item straight into it.
				Drag(form, "X", "A");
				Assert.Equal("1", Sql("SELECT parentid FROM codeitems WHERE id=3"));
				Driver.AnswerMessage(DialogResult.OK, texts);
				Drag(form, "C", "B");
				Assert.Equal("2", Sql("SELECT parentid FROM codeitems WHERE id=5"));
				Driver.AnswerMessage(DialogResult.OK, texts);
				// Dropping a category on the root node moves it to the top level.
				Drag(form, "C", "Snippets.mdb");
				Assert.Equal("0", Sql("SELECT parentid FROM codeitems WHERE id=5"));
				Driver.AnswerMessage(DialogResult.OK, texts);
				Drag(form, "X", "Snippets.mdb");
				Driver.AssertAnswered();
				Assert.Equal("1", Sql("SELECT parentid FROM codeitems WHERE id=3"));
				// Dropping an item on the root is refused; the five earlier drops each asked once,
				// so this message is the sixth text.
				Assert.Equal("You can move only categories to root!", texts[5]);
				Assert.Equal("Snippets.mdb", Node(form, "C").Parent.Text);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void BackAndForwardWalkTheHistoryAcrossTreeReloadsAndNodesExpand()
		{
			MainForm form = Start();
			try
			{
				Select(form, "X");
				Select(form, "Y");
				Driver.Answer<CategoryForm>(dialog => { Set(dialog, "txtName", "N"); OK(dialog); });
				Driver.Click(form, "iNewCategory");
				Driver.AssertAnswered();
				// The new category reloaded the tree, yet the history still leads back to Y and X.
				Driver.Click(form, "iBack");
				Assert.Equal("Y", Selected(form));
				Driver.Click(form, "iBack");
				Assert.Equal("X", Selected(form));
				Driver.Click(form, "iForward");
				Assert.Equal("Y", Selected(form));
				Driver.Click(form, "iBack");
				// Selecting A after going back drops the later entries, so Forward stays on A and
				// Back returns to X.
				Select(form, "A");
				Driver.Click(form, "iForward");
				Assert.Equal("A", Selected(form));
				Driver.Click(form, "iBack");
				Assert.Equal("X", Selected(form));

				Driver.Click(form, "iCollapseAll");
				// Collapsing all keeps the root open and closes the categories under it.
				Assert.True(Tree(form).Nodes[0].IsExpanded && !Node(form, "A").IsExpanded);
				Driver.Click(form, "iExpandAll");
				Assert.True(Node(form, "A").IsExpanded && Node(form, "B").IsExpanded);
				Select(form, "B");
				Driver.Click(form, "cmtCollapse");
				Assert.True(Node(form, "A").IsExpanded && !Node(form, "B").IsExpanded);
				Driver.Click(form, "cmtExpand");
				Assert.True(Node(form, "B").IsExpanded);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void DatabaseErrorsShowTheMessageAndLeaveTheTree()
		{
			MainForm form = Start();
			try
			{
				foreach (string change in new[] { "INSERT", "UPDATE", "DELETE" })
				{
					// Each trigger aborts every insert, update or delete on codeitems, so every
					// change the program tries fails.
					Sql("CREATE TRIGGER no" + change + " BEFORE " + change + " ON codeitems BEGIN SELECT RAISE(ABORT, 'locked'); END;");
				}
				List<string> texts = new List<string>();
				Select(form, "X");
				Driver.Answer<CategoryForm>(dialog => { Set(dialog, "txtName", "N"); OK(dialog); });
				Driver.AnswerMessage(DialogResult.OK, texts);
				Driver.Click(form, "iNewCategory");
				Driver.Answer<ItemForm>(dialog => { Set(dialog, "txtName", "N"); OK(dialog); });
				Driver.AnswerMessage(DialogResult.OK, texts);
				Driver.Click(form, "iEditCategoryItem");
				// The first answer confirms the delete and the second takes its error message.
				Driver.AnswerMessage(DialogResult.OK);
				Driver.AnswerMessage(DialogResult.OK, texts);
				Driver.Click(form, "iDeleteCategoryItem");
				Driver.Answer<MoveItem>(dialog => { Driver.Get<ComboBox>(dialog, "cboCategory").SelectedIndex = 1; OK(dialog); });
				Driver.AnswerMessage(DialogResult.OK, texts);
				Driver.Click(form, "iMoveItem");
				Driver.AnswerMessage(DialogResult.OK, texts);
				Drag(form, "X", "B");
				Driver.Answer<ItemForm>(dialog => { Set(dialog, "txtName", "N"); OK(dialog); });
				Driver.AnswerMessage(DialogResult.OK, texts);
				Driver.Click(form, "iNewItem");
				Driver.AssertAnswered();

				// Six messages start with Cannot, one for each failed new category, edit, delete,
				// move, drag and new item.
				Assert.Equal(6, texts.FindAll(text => text.StartsWith("Cannot ")).Count);
				Assert.Equal("A", Node(form, "X").Parent.Text);
				// GetNodeCount(true) counts every node including the root, so minus 1 leaves the
				// five seeded rows.
				Assert.Equal(5, Tree(form).GetNodeCount(true) - 1);
			}
			finally
			{
				Driver.Exit(form);
			}
		}
	}
}
