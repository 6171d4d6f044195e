using System.Windows.Forms;
using DevComponents.DotNetBar;
using Xunit;

namespace CodeKeeper.NET.Tests
{
	public class MenuTests
	{
		[Fact]
		public void MenuItemsReachTheDispatcher()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				Driver.Click(form, "iNotes");
				Assert.Equal(1, Driver.Get<TabControl>(form, "tabControl1").SelectedIndex);

				Bar dock = Driver.Get<DotNetBarManager>(form, "dotNetBarManager").Bars["DockBar"];
				dock.Visible = false;
				Driver.Click(form, "iBookmarks");
				Assert.True(dock.Visible);
				ListView bookmarks = Driver.Get<ListView>(form, "listView2");
				Assert.True(bookmarks.Visible && bookmarks.Parent is TabPage);
				Assert.Equal(bookmarks.Parent, ((TabControl)bookmarks.Parent.Parent).SelectedTab);

				Driver.Answer<CategoryForm>(dialog => dialog.Close());
				Driver.Click(form, "iNewCategory");
				Driver.AssertAnswered();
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
				ToolStripMenuItem edit = (ToolStripMenuItem)Driver.FindItem(form, "mmEdit");
				ToolStripItem move = Driver.FindItem(form, "iMoveItem");
				edit.ShowDropDown();
				Application.DoEvents();
				Assert.False(move.Enabled);
				edit.HideDropDown();
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void HiddenToolbarStaysHiddenAtTheNextStart()
		{
			string database = Driver.NewDatabase();
			MainForm form = Driver.Start(database);
			Driver.Get<DotNetBarManager>(form, "dotNetBarManager").Bars["StandardBar"].Visible = false;
			Driver.Exit(form);

			form = Driver.Start(database, false);
			try
			{
				Assert.False(Driver.Get<DotNetBarManager>(form, "dotNetBarManager").Bars["StandardBar"].Visible);
				Assert.False(Driver.FindItem(form, "sbNewItem").Owner.Visible);
			}
			finally
			{
				Driver.Exit(form);
			}
		}
	}
}
