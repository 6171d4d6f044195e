using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace CodeKeeper.NET.Tests
{
	public class SpellTests
	{
		/// <summary>
		/// Types the notes in the new-category dialog, clicks its Spell button, lets check answer
		/// the spell-check dialog and returns the notes the category dialog holds afterwards.
		/// </summary>
		private static string CheckNotes(string notes, System.Action check)
		{
			string result = null;
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				Driver.Answer<CategoryForm>(dialog =>
				{
					Driver.Get<Control>(dialog, "txtNotes").Text = notes;
					// The click opens a modal dialog, so it runs after this answer returns.
					dialog.BeginInvoke(new MethodInvoker(() => Driver.Click(dialog, "sbSpell")));
				});
				check();
				Driver.Answer<CategoryForm>(dialog =>
				{
					result = Driver.Get<Control>(dialog, "txtNotes").Text;
					dialog.Close();
				});
				Driver.Click(form, "iNewCategory");
				Driver.AssertAnswered();
			}
			finally
			{
				Driver.Exit(form);
			}
			return result;
		}

		[Fact]
		public void SpellDialogFindsAndChangesAMisspeltWordInTheNotes()
		{
			string word = null;
			List<string> messages = new List<string>();
			string notes = CheckNotes("This is a tset of the notes.", () =>
			{
				Driver.Answer("SpellCheckForm", check =>
				{
					word = check.Controls.Find("txtWord", true)[0].Text;
					check.Controls.Find("txtChangeTo", true)[0].Text = "test";
					((Button)check.Controls.Find("btnChange", true)[0]).PerformClick();
				});
				Driver.AnswerMessage(DialogResult.OK, messages);
			});
			Assert.Equal("tset", word);
			Assert.Equal("This is a test of the notes.", notes);
			Assert.Contains("complete", messages[0]);
		}

		[Fact]
		public void CorrectNotesFinishWithoutAFinding()
		{
			List<string> messages = new List<string>();
			string notes = CheckNotes("All of these words are spelled right.", () => Driver.AnswerMessage(DialogResult.OK, messages));
			Assert.Contains("complete", messages[0]);
			Assert.Equal("All of these words are spelled right.", notes);
		}
	}
}
