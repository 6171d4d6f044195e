/*
 * Drives the main form through its bookmark list and its Tools > Search dialog on the database
 * DatabaseTests.Filled builds, checking list rows, toolbar states, messages and the stored
 * bookmark rows. Small helpers select a tree node by item ID, pick and double-click list rows, and
 * fill the bookmark and search dialogs. Each dialog or message answer is registered with Driver
 * before the click that shows it. Each test exits the form in a finally block, so a failed
 * assertion still closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Xunit;

namespace CodeKeeper.NET.Tests
{
	/// <summary>
	/// Bookmarks and search on DatabaseTests.Filled(): Snippets (1) holds Hello (2) and Loop (3),
	/// Other (4) holds Echo (5); the bookmarks are Zeta mark (7, on Loop) and Alpha mark (8, on an
	/// item that is gone).
	/// </summary>
	public class BookmarkSearchTests
	{
		/// <summary>
		/// Looks two levels down from the root node, first at the categories and then at their
		/// items, comparing each node's TreeNodeItem ID; e.g. id 3 matches Loop under Snippets. An
		/// id that matches nothing leaves the selection as it was. DoEvents lets queued messages
		/// run before the caller checks the toolbar or the editor.
		/// </summary>
		private static void Select(MainForm form, int id)
		{
			TreeView tree = Driver.Get<TreeView>(form, "treeViewCode");
			foreach (TreeNode category in tree.Nodes[0].Nodes)
			{
				if (((TreeNodeItem)category.Tag).ID == id)
				{
					tree.SelectedNode = category;
				}
				foreach (TreeNode node in category.Nodes)
				{
					if (((TreeNodeItem)node.Tag).ID == id)
					{
						tree.SelectedNode = node;
					}
				}
			}
			Application.DoEvents();
		}

		/// <summary>
		/// Shows the Bookmarks tab, as the user does before using the list.
		/// </summary>
		private static ListView Bookmarks(MainForm form)
		{
			Driver.Click(form, "iBookmarks");
			return Driver.Get<ListView>(form, "listView2");
		}

		private static string Selected(MainForm form)
		{
			return Driver.Get<TreeView>(form, "treeViewCode").SelectedNode.Text;
		}

		private static BaseItem Toolbar(MainForm form, string name)
		{
			// Items are looked up by name in the "StandardBar" bar of the DotNetBar manager; the
			// tests read their Enabled state after each selection.
			return Driver.Get<DotNetBarManager>(form, "dotNetBarManager").Bars["StandardBar"].GetItem(name);
		}

		private static List<string> Texts(ListView list)
		{
			List<string> texts = new List<string>();
			foreach (ListViewItem item in list.Items)
			{
				texts.Add(item.Text);
			}
			return texts;
		}

		private static void Pick(ListView list, int index)
		{
			// DoEvents lets the handlers of the selection change run before the caller reads
			// toolbar states.
			list.Items[index].Selected = true;
			Application.DoEvents();
		}

		private static void DoubleClick(ListView list)
		{
			// Calling OnDoubleClick raises the list's DoubleClick event as a real double-click
			// would, acting on the row Pick selected.
			Driver.Call(list, "OnDoubleClick", EventArgs.Empty);
			Application.DoEvents();
		}

		private static void Fill(BookmarkForm dialog, string name, string descr)
		{
			Driver.Get<TextBox>(dialog, "txtName").Text = name;
			Driver.Get<TextBox>(dialog, "txtDescr").Text = descr;
			// Both boxes are filled before OK is pressed, so the dialog closes with the new name
			// and description.
			Driver.Get<Button>(dialog, "btnOK").PerformClick();
		}

		/// <summary>
		/// Searches through Tools > Search and returns the rows of the Search Results list; the
		/// text of a message the search shows goes to messages.
		/// </summary>
		private static List<string> Search(MainForm form, string criteria, string category, bool wholeWord, bool inCode, bool inNotes, List<string> messages = null)
		{
			Driver.Answer<SearchForm>(dialog =>
			{
				Driver.Get<TextBox>(dialog, "txtCriteria").Text = criteria;
				ComboBox categories = Driver.Get<ComboBox>(dialog, "cboCategory");
				// FindStringExact gives -1 for a category name that is not in the list, which
				// clears the selection rather than picking one.
				categories.SelectedIndex = categories.FindStringExact(category);
				Driver.Get<CheckBox>(dialog, "cbWholeWord").Checked = wholeWord;
				Driver.Get<CheckBox>(dialog, "cbInCode").Checked = inCode;
				Driver.Get<CheckBox>(dialog, "cbInNotes").Checked = inNotes;
				Driver.Get<Button>(dialog, "btnOK").PerformClick();
			});
			// The next message box is answered with OK only when a list is passed, and its text
			// goes to that list; searches that expect results register nothing.
			if (messages != null)
			{
				Driver.AnswerMessage(DialogResult.OK, messages);
			}
			Driver.Click(form, "iSearch");
			// The Search Results list is read even when nothing matched, so in that case the rows
			// of an earlier search come back.
			return Texts(Driver.Get<ListView>(form, "listView1"));
		}

		[Fact]
		public void NewBookmarkIsOfferedOnACodeItemAndStoredForIt()
		{
			string database = DatabaseTests.Filled();
			MainForm form = Driver.Start(database);
			try
			{
				// Node 1 is the Snippets category and node 2 the Hello item: New Bookmark is
				// disabled on a category and enabled on an item.
				Select(form, 1);
				Assert.False(Toolbar(form, "sbNewBookmark").Enabled);
				Select(form, 2);
				Assert.True(Toolbar(form, "sbNewBookmark").Enabled);

				Driver.Answer<BookmarkForm>(dialog => Fill(dialog, "Greeting", "says hello"));
				Driver.Click(form, "iNewBookmark");
				Driver.AssertAnswered();

				// The new row is at index 2, after Zeta mark and Alpha mark, which were already
				// listed.
				ListViewItem row = Driver.Get<ListView>(form, "listView2").Items[2];
				Assert.Equal("Greeting", row.Text);
				Assert.Equal("says hello", row.SubItems[1].Text);
				// The ? parameters bind in order, and max(id) reads as Int32: the row knows its id.
				Assert.Equal("Greeting|says hello|2", DatabaseTests.Sql(database, "SELECT name || '|' || descr || '|' || codeid FROM bookmarks WHERE id = 9"));
				// The Filled database's highest bookmark id is 8, so the new one gets 9; ItemID 2
				// is the Hello item selected above.
				Assert.Equal(9, ((BookmarkItem)row.Tag).BookmarkID);
				Assert.Equal(2, ((BookmarkItem)row.Tag).ItemID);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void EditBookmarkShowsItsTextsAndUpdatesRowAndDatabase()
		{
			string database = DatabaseTests.Filled();
			MainForm form = Driver.Start(database);
			try
			{
				ListView list = Bookmarks(form);
				// Edit Bookmark stays disabled until a row is picked; row 0 is Zeta mark (id 7).
				Assert.False(Toolbar(form, "sbEditBookmark").Enabled);
				Pick(list, 0);
				Assert.True(Toolbar(form, "sbEditBookmark").Enabled);

				string shown = null;
				Driver.Answer<BookmarkForm>(dialog =>
				{
					// The dialog is expected to open with the row's current name and description,
					// captured here before Fill overwrites them.
					shown = dialog.BookmarkName + "|" + dialog.BookmarkDescr;
					Fill(dialog, "Endless", "runs forever");
				});
				Driver.Click(form, "cmbEditBookmark");
				Driver.AssertAnswered();

				Assert.Equal("Zeta mark|the loop", shown);
				Assert.Equal("Endless", list.Items[0].Text);
				Assert.Equal("runs forever", list.Items[0].SubItems[1].Text);
				Assert.Equal("Endless|runs forever", DatabaseTests.Sql(database, "SELECT name || '|' || descr FROM bookmarks WHERE id = 7"));
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void DeleteBookmarkAsksFirstThenRemovesIt()
		{
			string database = DatabaseTests.Filled();
			MainForm form = Driver.Start(database);
			try
			{
				ListView list = Bookmarks(form);
				Pick(list, 0);
				Assert.True(Toolbar(form, "sbDeleteBookmark").Enabled);
				List<string> texts = new List<string>();
				// The first prompt, raised from the menu item, is cancelled and its text kept; the
				// row count staying at 2 shows nothing was removed.
				Driver.AnswerMessage(DialogResult.Cancel, texts);
				Driver.Click(form, "iDeleteBookmark");
				Assert.Equal(2, list.Items.Count);

				// The second delete comes from the toolbar button and is confirmed with OK, so
				// both the menu item and the button are covered.
				Driver.AnswerMessage(DialogResult.OK);
				Driver.Click(form, "sbDeleteBookmark");
				Driver.AssertAnswered();

				Assert.Equal("Are you sure you want to delete this bookmark?", texts[0]);
				Assert.Equal(new[] { "Alpha mark" }, Texts(list));
				// group_concat over the remaining ids gives "8": only Alpha mark's row is left in
				// the table.
				Assert.Equal("8", DatabaseTests.Sql(database, "SELECT group_concat(id) FROM bookmarks"));
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void DoubleClickingABookmarkSelectsItsItemOrSaysItIsGone()
		{
			MainForm form = Driver.Start(DatabaseTests.Filled());
			try
			{
				ListView list = Bookmarks(form);
				Pick(list, 0);
				// Zeta mark points at codeid 3, so double-clicking it selects Loop in the tree.
				DoubleClick(list);
				Assert.Equal("Loop", Selected(form));

				List<string> texts = new List<string>();
				Driver.AnswerMessage(DialogResult.OK, texts);
				// Alpha mark points at codeid 99, which no tree node holds, so a message is shown
				// instead of a selection.
				Pick(list, 1);
				DoubleClick(list);
				Driver.AssertAnswered();
				Assert.Equal("Bookmark is not exists.", texts[0]);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void SearchListsTheMatchesAndDoubleClickingOneSelectsIt()
		{
			MainForm form = Driver.Start(DatabaseTests.Filled());
			try
			{
				// Searching code only, "hello" occurs in the code of Hello and of Echo, so both
				// rows are listed, in that order.
				Assert.Equal(new[] { "Hello", "Echo" }, Search(form, "hello", "All Categories", false, true, false));
				ListView results = Driver.Get<ListView>(form, "listView1");
				Pick(results, 1);
				DoubleClick(results);
				Assert.Equal("Echo", Selected(form));
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void SearchKeepsToTheCategoryWholeWordsAndNotesAndKeepsOldResultsOnNoMatch()
		{
			MainForm form = Driver.Start(DatabaseTests.Filled());
			try
			{
				// Echo lies under Other, so limiting the search to Snippets leaves only Hello.
				Assert.Equal(new[] { "Hello" }, Search(form, "hello", "Snippets", false, true, false));
				// Whole word means spaces around it: "hello in quotes does not count.
				Assert.Equal(new[] { "Echo" }, Search(form, "hello", "All Categories", true, true, false));
				// "ee" is in the notes of Hello and the code of Loop.
				Assert.Equal(new[] { "Hello" }, Search(form, "ee", "All Categories", false, false, true));
				// With code and notes both ticked, Hello matches through "greets" in its notes and
				// Loop through "sleep" in its code.
				Assert.Equal(new[] { "Hello", "Loop" }, Search(form, "ee", "Snippets", false, true, true));

				List<string> texts = new List<string>();
				// With no match the message is shown, and the Hello and Loop rows of the previous
				// "ee" search stay in the list.
				Assert.Equal(new[] { "Hello", "Loop" }, Search(form, "nowhere", "All Categories", false, true, true, texts));
				Driver.AssertAnswered();
				Assert.Equal("Cannot find item with that criteria.", texts[0]);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void ClickingAColumnHeaderSortsEitherList()
		{
			MainForm form = Driver.Start(DatabaseTests.Filled());
			try
			{
				ListView bookmarks = Bookmarks(form);
				// Clicking column 0 puts the bookmark list, shown as Zeta mark then Alpha mark,
				// into ascending name order.
				Driver.Call(bookmarks, "OnColumnClick", new ColumnClickEventArgs(0));
				Assert.Equal(new[] { "Alpha mark", "Zeta mark" }, Texts(bookmarks));

				Search(form, "hello", "All Categories", false, true, false);
				ListView results = Driver.Get<ListView>(form, "listView1");
				// The Search Results list sorts the same way: Hello, Echo becomes Echo, Hello.
				Driver.Call(results, "OnColumnClick", new ColumnClickEventArgs(0));
				Assert.Equal(new[] { "Echo", "Hello" }, Texts(results));
			}
			finally
			{
				Driver.Exit(form);
			}
		}
	}
}
