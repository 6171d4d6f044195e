/*
 * Tests that the menu, toolbar, dock and context-menu items of the main form and of its item and
 * category dialogs reach their handlers. They also check that enabled, checked and visible states
 * follow the selection, the caret, the tab and a restart. Each test starts the form on a fresh
 * database, queues answers for the dialogs a click opens, and exits in finally. NewCategory adds a
 * category through the real dialog. The PopUp helpers open and close a menu so that any refresh
 * tied to its opening runs before an item's state is read.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Xunit;

namespace CodeKeeper.NET.Tests
{
	public class MenuTests
	{
		[Fact]
		public void MenuToolbarAndDockItemsReachTheDispatcher()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				Driver.Click(form, "iNotes");
				// iNotes is expected to switch the main tab control to its second page.
				Assert.Equal(1, Driver.Get<TabControl>(form, "tabControl1").SelectedIndex);
				// The shorter "Save As..." brings items back from the toolbar's overflow; none may
				// be drawn over another.
				List<Rectangle> placed = new List<Rectangle>();
				// Items in the overflow are skipped. Each shown item's bounds are checked against
				// those already placed, so an overlap between any two items fails the test.
				foreach (ToolStripItem item in Driver.FindItem(form, "sbNewItem").Owner.Items)
				{
					if (item.Available && item.Placement == ToolStripItemPlacement.Main)
					{
						Assert.DoesNotContain(placed, r => r.IntersectsWith(item.Bounds));
						placed.Add(item.Bounds);
					}
				}

				Bar dock = Driver.Get<DotNetBarManager>(form, "dotNetBarManager").Bars["DockBar"];
				// The dock bar is hidden first, so iBookmarks has to bring it back.
				dock.Visible = false;
				Driver.Click(form, "iBookmarks");
				Assert.True(dock.Visible);
				ListView bookmarks = Driver.Get<ListView>(form, "listView2");
				Assert.True(bookmarks.Visible && bookmarks.Parent is TabPage);
				// The bookmarks list's own tab page must be the selected one.
				Assert.Equal(bookmarks.Parent, ((TabControl)bookmarks.Parent.Parent).SelectedTab);

				// Both dialogs are closed at once; AssertAnswered then shows that each one opened.
				Driver.Answer<CategoryForm>(dialog => dialog.Close());
				Driver.Click(form, "iNewCategory");
				Driver.Answer<ItemForm>(dialog => dialog.Close());
				Driver.Click(form, "sbNewItem");
				Driver.AssertAnswered();
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void TreeContextMenuActsOnTheRightClickedNode()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				NewCategory(form, "Algorithms");
				TreeView tree = Driver.Get<TreeView>(form, "treeViewCode");
				TreeNode root = tree.Nodes[0];
				Assert.Equal("Algorithms", tree.SelectedNode.Text);

				Rectangle bounds = root.Bounds;
				// A right-button press on the root node, made through the tree's protected
				// OnMouseDown, points the context menu at the root even though Algorithms is the
				// selected node.
				Driver.Call(tree, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, bounds.X + 2, bounds.Y + 2, 0));
				// The root holds Algorithms as a child, so collapse and expand flip its
				// IsExpanded.
				Driver.Click(form, "cmtCollapse");
				Assert.False(root.IsExpanded);
				Driver.Click(form, "cmtExpand");
				Assert.True(root.IsExpanded);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void PopupRefreshesWhatTheSelectionAllows()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				// With an empty database Move Item is expected to be disabled, and enabled once a
				// category is added and selected. Edit is opened each time because the state is
				// read after that menu has opened.
				Assert.False(PopUp(form, "mmEdit", "iMoveItem").Enabled);
				NewCategory(form, "Algorithms");
				Assert.True(PopUp(form, "mmEdit", "iMoveItem").Enabled);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void StatusBarShowsThePathAndTheOneCheckedLanguage()
		{
			MainForm form = Driver.Start(Driver.NewDatabase("Snippets.mdb"));
			try
			{
				NewCategory(form, "Algorithms");
				// The status path is the database file name followed by the selected category,
				// joined by a backslash.
				Assert.Equal(@"Snippets.mdb\Algorithms", Driver.FindItem(form, "sbFullPath").Text);

				// Java and then C# are clicked; the language items act as one choice, so only C#
				// stays checked and the status bar names it.
				Driver.Click(form, "tbsJava");
				Driver.Click(form, "tbsCSharp");
				Assert.Equal("Syn: C#", Driver.FindItem(form, "sbLanguage").Text);
				List<string> checkedItems = new List<string>();
				foreach (ToolStripMenuItem language in ((ToolStripMenuItem)Driver.FindItem(form, "mmLanguage")).DropDownItems)
				{
					if (language.Checked)
					{
						checkedItems.Add(language.Name);
					}
				}
				Assert.Equal(new[] { "tbsCSharp" }, checkedItems);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void DialogItemsReachTheirDispatcherAndFollowTheCaretAndTab()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				// Each flag starts opposite to its expected value, so the asserts also prove that
				// the answers ran.
				bool copyBefore = true, copyAfter = false;
				Driver.Answer<CategoryForm>(dialog =>
				{
					Control notes = Driver.Get<Control>(dialog, "txtNotes");
					notes.Text = "sorting";
					// Copy is expected to be disabled with nothing selected, and enabled after
					// Select All from the same context menu.
					copyBefore = PopUp(dialog, notes, "cmnCopy").Enabled;
					Driver.Click(dialog, "cmnSelectAll");
					copyAfter = PopUp(dialog, notes, "cmnCopy").Enabled;
					dialog.Close();
				});
				Driver.Click(form, "iNewCategory");

				string selected = null;
				bool commentOnCode = false, commentOnNotes = true;
				Driver.Answer<ItemForm>(dialog =>
				{
					Elnovik.Windows.Forms.Edit.EditControl code = Driver.Get<Elnovik.Windows.Forms.Edit.EditControl>(dialog, "txtCode");
					code.Text = "int x;";
					Driver.Click(dialog, "cmcSelectAll");
					selected = code.SelectedText;
					// teComment is expected to be enabled while the code tab is shown and disabled
					// on the notes tab, index 1.
					commentOnCode = Driver.FindItem(dialog, "teComment").Enabled;
					Driver.Get<TabControl>(dialog, "tabControl1").SelectedIndex = 1;
					commentOnNotes = Driver.FindItem(dialog, "teComment").Enabled;
					dialog.Close();
				});
				Driver.Click(form, "iNewItem");
				Driver.AssertAnswered();

				Assert.False(copyBefore);
				Assert.True(copyAfter);
				Assert.Equal("int x;", selected);
				Assert.True(commentOnCode);
				Assert.False(commentOnNotes);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void HiddenToolbarsStayHiddenAtTheNextStart()
		{
			string database = Driver.NewDatabase();
			MainForm form = Driver.Start(database);
			// This first session runs outside try. Hiding the main StandardBar and the category
			// dialog's TableBar must be stored when the dialog closes and the form exits.
			Driver.Get<DotNetBarManager>(form, "dotNetBarManager").Bars["StandardBar"].Visible = false;
			Driver.Answer<CategoryForm>(dialog =>
			{
				Driver.Get<DotNetBarManager>(dialog, "dnbCategory").Bars["TableBar"].Visible = false;
				dialog.Close();
			});
			Driver.Click(form, "iNewCategory");
			Driver.Exit(form);

			// fresh false keeps the registry key and the layout files the first session wrote.
			form = Driver.Start(database, false);
			try
			{
				Assert.False(Driver.Get<DotNetBarManager>(form, "dotNetBarManager").Bars["StandardBar"].Visible);
				// The ToolStrip holding sbNewItem must be hidden along with its bar.
				Assert.False(Driver.FindItem(form, "sbNewItem").Owner.Visible);
				bool tableBar = true;
				Driver.Answer<CategoryForm>(dialog =>
				{
					tableBar = Driver.FindItem(dialog, "tbInsertTable").Owner.Visible;
					dialog.Close();
				});
				Driver.Click(form, "iNewCategory");
				Driver.AssertAnswered();
				Assert.False(tableBar);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		/// <summary>
		/// Creates a category in the selected node through File > New Category.
		/// </summary>
		private static void NewCategory(MainForm form, string name)
		{
			// The answer is queued before the click; AssertAnswered fails the test if no category
			// dialog opened.
			Driver.Answer<CategoryForm>(dialog =>
			{
				Driver.Get<TextBox>(dialog, "txtName").Text = name;
				Driver.Get<Button>(dialog, "btnOK").PerformClick();
			});
			Driver.Click(form, "iNewCategory");
			Driver.AssertAnswered();
		}

		/// <summary>
		/// Opens the menu of that name and closes it again; hands on the named item.
		/// </summary>
		private static ToolStripItem PopUp(Form form, string menu, string name)
		{
			ToolStripMenuItem popup = (ToolStripMenuItem)Driver.FindItem(form, menu);
			// ShowDropDown raises the menu's opening, and DoEvents lets its handlers run before
			// the menu closes and the item is read.
			popup.ShowDropDown();
			Application.DoEvents();
			popup.HideDropDown();
			return Driver.FindItem(form, name);
		}

		/// <summary>
		/// Opens the control's context menu and closes it again; hands on the named item.
		/// </summary>
		private static ToolStripItem PopUp(Form form, Control control, string name)
		{
			// Works the same way for a context menu, shown at the control's top-left corner.
			control.ContextMenuStrip.Show(control, Point.Empty);
			Application.DoEvents();
			control.ContextMenuStrip.Close();
			return Driver.FindItem(form, name);
		}
	}
}
