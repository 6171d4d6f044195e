/*
 * Starts the program on a new, empty database file and checks that the tree holds only a root node
 * named after the file, which the title label also shows.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace CodeKeeper.NET.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainWindowOpensOnAnEmptyDatabaseWithTheRootNamedAfterTheFile()
		{
			string database = Driver.NewDatabase("Snippets.mdb");
			MainForm form = Driver.Start(database);
			try
			{
				TreeView tree = Driver.Get<TreeView>(form, "treeViewCode");
				Assert.Single(tree.Nodes);
				Assert.Equal("Snippets.mdb", tree.Nodes[0].Text);
				Assert.Empty(tree.Nodes[0].Nodes);
				Assert.Equal("Snippets.mdb", Driver.Get<Control>(form, "lblTitle").Text);
			}
			finally
			{
				Driver.Exit(form);
			}
		}
	}
}
