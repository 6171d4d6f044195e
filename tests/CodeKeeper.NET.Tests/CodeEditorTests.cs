/*
 * Checks the code editor of the main form and of the item dialog: syntax colours for a stored or
 * chosen language, the Go To dialog, copying and exporting from the context menu, saving as HTML,
 * printing, and the comment, case, tab and wrap commands. StartWithItem writes a database with one
 * category and one item straight through SQLite, optionally turns colouring on in Settings.xml and
 * restarts, then selects the item so its code shows in txtCode. Positions and colours are read
 * from the editor's inner RichTextBox named "box". Commands inside the item dialog run through
 * InItemDialog, which cancels the dialog afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Elnovik.Windows.Forms.Edit;
using Mono.Data.Sqlite;
using Xunit;

namespace CodeKeeper.NET.Tests
{
	public class CodeEditorTests
	{
		/// <summary>
		/// Starts on a database holding one item in one category and shows the item. Colouring on
		/// means Settings.xml says so at the start, as after the user ticked it in Settings.
		/// </summary>
		private static MainForm StartWithItem(string code, string language, bool colouring = true)
		{
			string database = Driver.NewDatabase();
			// The category row has parentid 0 and readonly 1, and the item points at it with
			// parentid 1; code and language go in as parameters, so quotes and line breaks in the
			// code need no escaping.
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + database))
			{
				connection.Open();
				SqliteCommand command = connection.CreateCommand();
				command.CommandText = "INSERT INTO codeitems (id,name,parentid,readonly,langdb) VALUES (1,'Cat',0,1,'none');"
					+ "INSERT INTO codeitems (id,name,code,parentid,readonly,langdb) VALUES (2,'Item',@code,1,0,@lang)";
				command.Parameters.AddWithValue("@code", code);
				command.Parameters.AddWithValue("@lang", language);
				command.ExecuteNonQuery();
			}
			MainForm form = Driver.Start(database);
			// Colouring is switched on by closing the form, rewriting the SyntaxColoring state in
			// Settings.xml from false to true, and starting again; Replace leaves the file as it
			// is if it holds no such text.
			if (colouring)
			{
				Driver.Exit(form);
				string settings = Path.Combine(Application.StartupPath, "Settings.xml");
				File.WriteAllText(settings, File.ReadAllText(settings).Replace("<SyntaxColoring state=\"false\"", "<SyntaxColoring state=\"true\""));
				form = Driver.Start(database, false);
			}
			TreeView tree = Driver.Get<TreeView>(form, "treeViewCode");
			// Root, then Cat, then Item: selecting the item node shows its code in the main
			// editor.
			tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
			Application.DoEvents();
			return form;
		}

		private static RichTextBox Box(EditControl editor)
		{
			return Driver.Get<RichTextBox>(editor, "box");
		}

		private static Color ColourOf(EditControl editor, string word)
		{
			RichTextBox box = Box(editor);
			// Line breaks are folded to "\n" so the index matches the box, which counts each break
			// as one character; e.g. in "a\r\nb" the b is found at 2, not 3. SelectionColor then
			// gives the colour of the selected run.
			box.Select(editor.Text.Replace("\r\n", "\n").IndexOf(word, StringComparison.Ordinal), word.Length);
			return box.SelectionColor;
		}

		/// <summary>Answers the editor's Go To dialog (internal to the program) with each line in turn.</summary>
		private static void AnswerGoTo(params string[] lines)
		{
			// BeginInvoke defers the typing until the dialog's message loop runs. Each line is
			// then typed and confirmed in turn, so a refused first entry is followed by the next
			// one in the same dialog.
			Driver.Answer("GoToDialog", dialog => dialog.BeginInvoke((MethodInvoker)delegate
			{
				foreach (string line in lines)
				{
					dialog.Controls["txtLine"].Text = line;
					((Button)dialog.Controls["btnOK"]).PerformClick();
				}
			}));
		}

		/// <summary>Opens the item dialog (Edit > Edit) on the shown item, acts in it and cancels it.</summary>
		private static void InItemDialog(MainForm form, Action<ItemForm, EditControl> act)
		{
			Driver.Answer<ItemForm>(delegate(ItemForm dialog)
			{
				act(dialog, Driver.Get<EditControl>(dialog, "txtCode"));
				// Setting DialogResult on the modal dialog closes it, with Cancel as its result.
				dialog.DialogResult = DialogResult.Cancel;
			});
			Driver.Click(form, "iEditCategoryItem");
			Driver.AssertAnswered();
		}

		[Fact]
		public void StoredLanguageColoursKeywordsCommentsAndStrings()
		{
			MainForm form = StartWithItem("using System; // note\nstring s = \"text\";", "CSharpIni");
			try
			{
				EditControl code = Driver.Get<EditControl>(form, "txtCode");
				// With CSharpIni, the keyword is blue, the // comment green and the string literal
				// in the colour given, while an identifier such as System keeps the editor's
				// ForeColor.
				Assert.Equal(Color.Blue.ToArgb(), ColourOf(code, "using").ToArgb());
				Assert.Equal(Color.Green.ToArgb(), ColourOf(code, "// note").ToArgb());
				Assert.Equal(Color.FromArgb(163, 21, 21).ToArgb(), ColourOf(code, "\"text\"").ToArgb());
				Assert.Equal(code.ForeColor.ToArgb(), ColourOf(code, "System").ToArgb());
				Assert.Equal("Syn: C#", Driver.FindItem(form, "sbLanguage").Text);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void LanguageMenuColoursAnItemWithoutLanguageChecksTheEntryAndShowsIt()
		{
			// Language "na" leaves the code uncoloured until an entry of the language menu is
			// chosen.
			MainForm form = StartWithItem("select x -- note", "na");
			try
			{
				EditControl code = Driver.Get<EditControl>(form, "txtCode");
				Assert.Equal(code.ForeColor.ToArgb(), ColourOf(code, "select").ToArgb());
				Assert.Equal("Syn: N/A", Driver.FindItem(form, "sbLanguage").Text);

				// Choosing the SQL entry recolours the shown code at once: select becomes a
				// keyword and "--" starts a comment.
				Driver.Click(form, "tbsSQL");
				Assert.Equal(Color.Blue.ToArgb(), ColourOf(code, "select").ToArgb());
				Assert.Equal(Color.Green.ToArgb(), ColourOf(code, "-- note").ToArgb());
				Assert.True(((ToolStripMenuItem)Driver.FindItem(form, "tbsSQL")).Checked);
				Assert.False(((ToolStripMenuItem)Driver.FindItem(form, "tbsCSharp")).Checked);
				Assert.Equal("Syn: PL/SQL", Driver.FindItem(form, "sbLanguage").Text);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void WithColouringOffTheLanguageMenusAreDisabledAndTheCodeIsPlain()
		{
			// Passing false skips the Settings.xml edit, so the editor starts with colouring off.
			MainForm form = StartWithItem("using System;", "CSharpIni", false);
			try
			{
				EditControl code = Driver.Get<EditControl>(form, "txtCode");
				Assert.Equal(code.ForeColor.ToArgb(), ColourOf(code, "using").ToArgb());
				Assert.False(Driver.FindItem(form, "mmLanguage").Enabled);
				Assert.False(Driver.FindItem(form, "tbLanguage").Enabled);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void GoToRefusesALineOutsideTheTextAndMovesToAnother()
		{
			MainForm form = StartWithItem("a\nb\nc", "CSharpIni");
			try
			{
				List<string> messages = new List<string>();
				// The text has three lines, so "4" is refused with a message naming the range 1 to
				// 3, and then "2" is accepted; CurrentLine counts from 1.
				AnswerGoTo("4", "2");
				Driver.AnswerMessage(DialogResult.OK, messages);
				Driver.Click(form, "iGoTo");
				Driver.AssertAnswered();
				Assert.Contains("between 1 and 3", messages[0]);
				Assert.Equal(2, Driver.Get<EditControl>(form, "txtCode").CurrentLine);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void CodeContextMenuCopiesSelectsAllAndExports()
		{
			MainForm form = StartWithItem("int a;\n", "CSharpIni");
			try
			{
				EditControl code = Driver.Get<EditControl>(form, "txtCode");
				// Selecting the first three characters and copying puts exactly "int" on the
				// clipboard.
				Box(code).Select(0, 3);
				Driver.Click(form, "cmcCopy");
				Assert.Equal("int", Clipboard.GetText());

				// The caret sits at the end of "int a;\n" (length 7) with nothing selected; Select
				// All then covers all 7 characters.
				Box(code).Select(7, 0);
				Driver.Click(form, "cmcSelectAll");
				Assert.Equal(7, code.SelectionLength);

				// Export Code only has to open its dialog, which is closed at once.
				Driver.Answer<ExportForm>(dialog => dialog.Close());
				Driver.Click(form, "cmcExportCode");
				Driver.AssertAnswered();
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void SaveColoredAsWritesTheCodeWithItsColours()
		{
			MainForm form = StartWithItem("int a; // b", "CSharpIni");
			try
			{
				string html = Path.Combine(Driver.Folder, Guid.NewGuid().ToString("N") + ".html");
				Driver.AnswerFile(html);
				Driver.Click(form, "iSaveAs");
				Driver.AssertAnswered();
				string saved = File.ReadAllText(html);
				// int comes out in the keyword blue and the comment in green, each in its own
				// span, while " a; " between them carries no span.
				Assert.Contains("<span style=\"color:#0000FF\">int</span> a; <span style=\"color:#008000\">// b</span>", saved);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void PrintPreviewShowsThePagesOfTheCode()
		{
			// Joining 80 null entries gives 79 line breaks, that is 80 empty lines, which are
			// expected to fill two pages.
			MainForm form = StartWithItem(string.Join("\n", new string[80]), "CSharpIni");
			try
			{
				string shown = null;
				Driver.Answer<Form>(delegate(Form dialog)
				{
					// With a printer installed the preview is the usual dialog over the document.
					PrintPreviewDialog preview = dialog as PrintPreviewDialog;
					if (preview != null)
					{
						// Printing the dialog's document through a PreviewPrintController renders
						// its pages in memory; their count goes into the title, so both kinds of
						// dialog are checked through dialog.Text.
						PreviewPrintController pages = new PreviewPrintController();
						preview.Document.PrintController = pages;
						preview.Document.Print();
						dialog.Text = pages.GetPreviewPageInfo().Length + " pages";
					}
					shown = dialog.Text;
					dialog.Close();
				});
				Driver.Click(form, "iPrintPreview");
				Driver.AssertAnswered();
				Assert.Contains("2 pages", shown);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void PrintHoldsEveryLineOfCodeLongerThanAPage()
		{
			string[] lines = new string[125];
			for (int i = 0; i < lines.Length; i++)
			{
				// Each line holds its own number, such as "int line12x = 0;", and the trailing x
				// keeps line1x from matching inside line12x.
				lines[i] = "int line" + (i + 1) + "x = 0;";
			}
			MainForm form = StartWithItem(string.Join("\n", lines), "CSharpIni");
			try
			{
				string printed = Driver.PrintToPdf(() => Driver.Click(form, "iPrint"));
				Driver.AssertAnswered();
				for (int i = 1; i <= lines.Length; i++)
				{
					// Assert.Single fails both for a line lost at a page break and for one printed
					// twice; the \b keeps a match from starting inside a longer word.
					Assert.Single(Regex.Matches(printed, @"\bline" + i + "x"));
				}
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void CommentAndUncommentFollowTheLanguage()
		{
			MainForm form = StartWithItem("int a;\n\tint b;", "CSharpIni");
			try
			{
				List<string> texts = new List<string>();
				InItemDialog(form, delegate(ItemForm dialog, EditControl code)
				{
					// With both lines selected, Comment puts // at the very start of each line,
					// before the tab of the indented one, and Uncomment removes them again.
					code.SelectAll();
					Driver.Click(dialog, "teComment");
					texts.Add(code.Text);
					Driver.Click(dialog, "teUnComment");
					texts.Add(code.Text);
					// After the dialog's language is switched to HTML, the same command wraps the
					// text in an HTML comment.
					Driver.Click(dialog, "tbsHTML");
					code.Text = "<b>";
					Driver.Click(dialog, "teComment");
					texts.Add(code.Text);
				});
				Assert.Equal(new[] { "//int a;\n//\tint b;", "int a;\n\tint b;", "<!--<b>-->" }, texts);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void CaseAndTabsChangeOnlyTheSelection()
		{
			MainForm form = StartWithItem("Foo bar", "CSharpIni");
			try
			{
				List<string> texts = new List<string>();
				InItemDialog(form, delegate(ItemForm dialog, EditControl code)
				{
					// With no selection, Uppercase leaves "Foo bar" unchanged; after the first
					// three characters are selected only "Foo" changes, and Lowercase then acts on
					// the same selection.
					Driver.Click(dialog, "teUppercase");
					texts.Add(code.Text);
					Box(code).Select(0, 3);
					Driver.Click(dialog, "teUppercase");
					texts.Add(code.Text);
					Driver.Click(dialog, "teLowercase");
					texts.Add(code.Text);

					code.Text = "      x\n  \ty";
					code.SelectAll();
					// The expected results fit a tab width of four: six spaces become a tab and
					// two spaces, and two spaces before a tab fold into that tab; UnTabify then
					// expands the tab of "\ty" into four spaces.
					Driver.Click(dialog, "teTabify");
					texts.Add(code.Text);
					Driver.Click(dialog, "teUnTabify");
					texts.Add(code.Text);
				});
				Assert.Equal(new[] { "Foo bar", "FOO bar", "foo bar", "\t  x\n\ty", "      x\n    y" }, texts);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void WrapEnclosesTheSelectionOrTheLineAndUndoesAsOneStep()
		{
			MainForm form = StartWithItem("x abc y\nz", "CSharpIni");
			try
			{
				List<string> texts = new List<string>();
				InItemDialog(form, delegate(ItemForm dialog, EditControl code)
				{
					// Characters 2 to 4 are "abc", which are wrapped in brackets; then the caret
					// at index 10 sits on "z" with nothing selected, so the whole line is wrapped.
					Box(code).Select(2, 3);
					Driver.Click(dialog, "teBrackets");
					texts.Add(code.Text);
					Box(code).Select(10, 0);
					Driver.Click(dialog, "teParenthesens");
					texts.Add(code.Text);
					// Quotations wrap "(z)" as a whole, and a single Undo removes only the quotes,
					// so each wrap is one undo step.
					Driver.Click(dialog, "teQuotations");
					texts.Add(code.Text);
					Driver.Click(dialog, "sbUndo");
					texts.Add(code.Text);
				});
				Assert.Equal(new[] { "x [abc] y\nz", "x [abc] y\n(z)", "x [abc] y\n\"(z)\"", "x [abc] y\n(z)" }, texts);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void ItemDialogGoToButtonMovesToTheLine()
		{
			MainForm form = StartWithItem("a\nb\nc", "CSharpIni");
			try
			{
				int line = 0;
				Driver.Answer<ItemForm>(delegate(ItemForm dialog)
				{
					// BeginInvoke lets the item dialog finish showing before its Go To button is
					// clicked; the Go To dialog is answered by the AnswerGoTo registered below,
					// before the item dialog opens.
					dialog.BeginInvoke((MethodInvoker)delegate
					{
						Driver.Click(dialog, "sbGoTo");
						line = Driver.Get<EditControl>(dialog, "txtCode").CurrentLine;
						dialog.DialogResult = DialogResult.Cancel;
					});
				});
				AnswerGoTo("3");
				Driver.Click(form, "iEditCategoryItem");
				Driver.AssertAnswered();
				Assert.Equal(3, line);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void ColouredRunsAfterATabStayOnTheirCharacters()
		{
			MainForm form = StartWithItem("a\tb\n\tint x;", "CSharpIni");
			try
			{
				RichTextBox box = Box(Driver.Get<EditControl>(form, "txtCode"));
				// In "a\tb\n\tint x;" the i is at index 5, the n at 6 and the x at 9, so four
				// times the width of one character must equal the distance from i to x; a coloured
				// run moved off its characters by the tab would break this.
				int width = box.GetPositionFromCharIndex(6).X - box.GetPositionFromCharIndex(5).X;
				Assert.Equal(4 * width, box.GetPositionFromCharIndex(9).X - box.GetPositionFromCharIndex(5).X);
			}
			finally
			{
				Driver.Exit(form);
			}
		}
	}
}
