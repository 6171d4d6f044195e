/*
 * Tests the rich-text notes of category and item dialogs and of the main form: formatting buttons,
 * bullets, undo, paste, find, page setup, printing and Save As. It also checks that notes saved to
 * the database come back the same. Formatting is checked two ways: as the control's saved RTF, and
 * as the font of single characters read from the RichTextBox the control holds as its first child.
 * Buttons on the notes bar are found by their tooltip. The selection positions used below count
 * each line break as one character. Most tests write notes inside the answer to a New Category or
 * New Item dialog, so their checks run while that dialog is open.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using StringStreamType = TXTextControl.StringStreamType;
using TextControl = TXTextControl.TextControl;
using Xunit;

namespace CodeKeeper.NET.Tests
{
	public class NotesTests
	{
		/// <summary>
		/// Dialogs and the main form's notes tab use txtNotes; the panel shown under the code on
		/// the main form is txtFloat.
		/// </summary>
		private static TextControl Notes(Form form, string field = "txtNotes")
		{
			return Driver.Get<TextControl>(form, field);
		}

		private static string Rtf(TextControl tx)
		{
			string rtf;
			// The RTF of the whole control is what the round-trip tests compare.
			tx.Save(out rtf, StringStreamType.RichTextFormat);
			return rtf;
		}

		private static void Select(TextControl tx, int start, int length)
		{
			tx.Selection.Start = start;
			tx.Selection.Length = length;
		}

		private static RichTextBox Box(TextControl tx)
		{
			return (RichTextBox)tx.Controls[0];
		}

		/// <summary>
		/// Selects the one character at position, so it moves the selection; callers read fonts
		/// only after their own edits are done.
		/// </summary>
		private static Font FontAt(TextControl tx, int position)
		{
			Select(tx, position, 1);
			return Box(tx).SelectionFont;
		}

		/// <summary>The item of the notes' button bar that has that tooltip.</summary>
		private static ToolStripItem BarItem(Form dialog, string tooltip)
		{
			// The notes bar's ToolStrip is the first child of tblNotes. Buttons are matched on
			// ToolTipText, and a missing one throws.
			foreach (ToolStripItem item in ((ToolStrip)Driver.Get<Control>(dialog, "tblNotes").Controls[0]).Items)
			{
				if (item.ToolTipText == tooltip)
					return item;
			}
			throw new ArgumentException("no button " + tooltip);
		}

		private static void Press(Form dialog, string tooltip)
		{
			BarItem(dialog, tooltip).PerformClick();
		}

		/// <summary>Adds a category through File > New Category, its notes written by fill.</summary>
		private static void NewCategory(MainForm form, string name, Action<CategoryForm, TextControl> fill)
		{
			// fill runs after the name is set and before OK, so what it writes is saved with the
			// category.
			Driver.Answer<CategoryForm>(dialog =>
			{
				Driver.Get<TextBox>(dialog, "txtName").Text = name;
				fill(dialog, Notes(dialog));
				Driver.Get<Button>(dialog, "btnOK").PerformClick();
			});
			Driver.Click(form, "iNewCategory");
			Driver.AssertAnswered();
		}

		[Fact]
		public void ItemNotesComeBackWithTheirFormattingWhenTheItemIsEditedAgain()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				NewCategory(form, "Loops", (dialog, tx) => { });
				string saved = null;
				Driver.Answer<ItemForm>(dialog =>
				{
					Driver.Get<TextBox>(dialog, "txtName").Text = "For";
					TextControl tx = Notes(dialog);
					tx.Selection.Text = "Title\r\nfirst\r\nsecond\r\nend";
					// "Title" is 0 to 4 and its break is 5, so Select(0, 5) takes the title.
					// "first" starts at 6, and 12 characters (5 + 1 + 6) reach the end of
					// "second".
					Select(tx, 0, 5);
					Press(dialog, "Bold");
					Press(dialog, "AlignCenter");
					((ToolStripComboBox)BarItem(dialog, "FontSize")).SelectedItem = "16";
					Select(tx, 6, 12);
					Driver.Click(dialog, "iBullets");
					Press(dialog, "Italic");
					saved = Rtf(tx);
					Driver.Get<Button>(dialog, "btnOK").PerformClick();
				});
				Driver.Click(form, "iNewItem");
				Driver.AssertAnswered();

				TreeView tree = Driver.Get<TreeView>(form, "treeViewCode");
				// Root, then the category Loops, then its item For.
				tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];
				Driver.Answer<ItemForm>(dialog =>
				{
					TextControl tx = Notes(dialog);
					// The RTF after saving and reopening must equal the RTF taken just before OK.
					Assert.Equal(saved, Rtf(tx));
					Assert.Equal("Title\r\n\u2022 first\r\n\u2022 second\r\nend", tx.Text);
					// The bullet now at 6 must not be bold.
					Assert.True(FontAt(tx, 0).Bold && FontAt(tx, 0).SizeInPoints == 16 && !FontAt(tx, 6).Bold);
					// With the bullets, "• first" starts at 6, so its 'f' is at 8, the 'd' of
					// "second" is at 21, and the 'e' of "end" is at 23, which must stay upright.
					Assert.True(FontAt(tx, 8).Italic && FontAt(tx, 21).Italic && !FontAt(tx, 23).Italic);
					Select(tx, 0, 0);
					// A caret at 0 reads the title's paragraph, which must be centred.
					Assert.Equal(HorizontalAlignment.Center, Box(tx).SelectionAlignment);
					dialog.Close();
				});
				Driver.Click(form, "iEditCategoryItem");
				Driver.AssertAnswered();
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void SizeBoldAndItalicOnASelectionAreStoredTogether()
		{
			string database = Driver.NewDatabase();
			MainForm form = Driver.Start(database);
			try
			{
				NewCategory(form, "Styles", (dialog, tx) => { });
				Driver.Answer<ItemForm>(dialog =>
				{
					Driver.Get<TextBox>(dialog, "txtName").Text = "Styled";
					Driver.Get<TabControl>(dialog, "tabControl1").SelectedIndex = 1;
					TextControl tx = Notes(dialog);
					tx.Selection.Text = "plain bold next";
					// In "plain bold next", Select(6, 5) takes "bold " with its space, and "next"
					// runs from 11 to 14.
					Select(tx, 6, 5);
					Press(dialog, "Bold");
					// A word chosen with a double-click after a click (Select(0, 0)): Mono's box then
					// reads the selection's font as that of the bold text before it.
					Select(tx, 0, 0);
					// Character 12 is inside "next"; two press-release pairs at that point select
					// the word.
					Point at = Box(tx).GetPositionFromCharIndex(12);
					foreach (string handler in new[] { "OnMouseDown", "OnMouseUp", "OnMouseDown", "OnMouseUp" })
					{
						typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
							.Invoke(Box(tx), new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X + 1, at.Y + 2, 0) });
					}
					Assert.Equal("next", tx.Selection.Text);
					((ToolStripComboBox)BarItem(dialog, "FontSize")).SelectedItem = "16";
					Press(dialog, "Bold");
					Press(dialog, "Italic");
					// Bold is pressed while the box reports the bold text before the selection,
					// yet the button must end up checked for "next".
					Assert.True(((ToolStripButton)BarItem(dialog, "Bold")).Checked);
					Driver.Get<Button>(dialog, "btnOK").PerformClick();
				});
				Driver.Click(form, "iNewItem");
				Driver.AssertAnswered();
				// RTF's \fs counts half-points, so fs32 stores "next" at 16 points, bold and
				// italic, right after the bold upright "bold ".
				Assert.Contains(@"\fs20\b\i0\ul0\strike0\cf1 bold \f0\fs32\b\i\ul0\strike0\cf1 next}", (string)DatabaseTests.Sql(database, "SELECT notes FROM codeitems WHERE name = 'Styled'"));
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void CategoryNotesShowUnderTheCodeAndComeBackTheSameWhenEditedAgain()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				string saved = null;
				NewCategory(form, "Notes", (dialog, tx) =>
				{
					tx.Selection.Text = "plain italic under";
					// In "plain italic under", "italic" is 6 to 11 and "under" is 13 to 17, so 18
					// is the end of the text.
					Select(tx, 6, 6);
					Press(dialog, "Italic");
					Select(tx, 13, 5);
					Press(dialog, "Underline");
					tx.Selection.Start = 18;
					tx.Selection.Text = "!";
					// Undo removes the typed "!", so the saved notes differ from the text only in
					// formatting.
					Driver.Click(dialog, "iUndo");
					saved = Rtf(tx);
				});
				TextControl panel = Notes(form, "txtFloat");
				// After OK the category is selected and its notes appear in txtFloat; the space at
				// 5 must stay upright.
				Assert.Equal("plain italic under", panel.Text);
				Assert.True(FontAt(panel, 6).Italic && !FontAt(panel, 5).Italic && FontAt(panel, 13).Underline);

				Driver.Answer<CategoryForm>(dialog =>
				{
					Assert.Equal(saved, Rtf(Notes(dialog)));
					dialog.Close();
				});
				Driver.Click(form, "iEditCategoryItem");
				Driver.AssertAnswered();
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void PastedLinesKeepTheirParagraphsAndFormatting()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				NewCategory(form, "Paste", (dialog, tx) =>
				{
					tx.Selection.Text = "bold\r\nnext";
					Select(tx, 0, 4);
					Press(dialog, "Bold");
					Driver.Click(dialog, "cmnSelectAll");
					Driver.Click(dialog, "cmnCopy");
					// Copy took all of "bold\nnext". Pasting at 2 splits "bold", and the typed "!"
					// lands after the pasted text, giving "bo" + "bold\nnext" + "!" + "ld\nnext".
					Select(tx, 2, 0);
					Driver.Click(dialog, "cmnPaste");
					tx.Selection.Text = "!";
					Assert.Equal("bobold\r\nnext!ld\r\nnext", tx.Text);
					// Position 2 is the pasted bold 'b', 7 the pasted 'n' of "next", and 12 the
					// 'l' left over from the original bold word.
					Assert.True(FontAt(tx, 2).Bold && !FontAt(tx, 7).Bold && FontAt(tx, 12).Bold);
				});
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void PlainTextNotesShowOnTheNotesTabAndCopyFromItsMenu()
		{
			string database = Driver.NewDatabase();
			using (Mono.Data.Sqlite.SqliteConnection db = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + database))
			{
				db.Open();
				Mono.Data.Sqlite.SqliteCommand insert = db.CreateCommand();
				// The notes are plain text with braces, not RTF, written straight into the table,
				// so the control must show them as text.
				insert.CommandText = "INSERT INTO codeitems (id, name, notes, readonly, langdb) VALUES (1, 'Imported', 'plain {notes}\r\nline two', 1, 'none')";
				insert.ExecuteNonQuery();
			}
			MainForm form = Driver.Start(database);
			try
			{
				TreeView tree = Driver.Get<TreeView>(form, "treeViewCode");
				tree.SelectedNode = tree.Nodes[0].Nodes[0];
				Assert.Equal("plain {notes}\r\nline two", Notes(form, "txtFloat").Text);
				Driver.Click(form, "iNotes");
				Assert.Equal("plain {notes}\r\nline two", Notes(form).Text);
				Driver.Click(form, "cmnSelectAll");
				Driver.Click(form, "cmnCopy");
				Assert.Equal("plain {notes}\r\nline two", Clipboard.GetText());
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void PrintHoldsEveryLineOfNotesLongerThanAPage()
		{
			// Makes seventy-five lines, "note1y" to "note75y", and adds sixty words to the tenth
			// line so that it has to wrap.
			string[] lines = new string[75];
			for (int i = 0; i < lines.Length; i++)
			{
				lines[i] = "note" + (i + 1) + "y";
			}
			for (int word = 1; word <= 60; word++)
			{
				lines[9] += " word" + word + "y";
			}
			string database = Driver.NewDatabase();
			DatabaseTests.Sql(database, "INSERT INTO codeitems (id, name, notes, readonly, langdb) VALUES (1, 'Long', '" + string.Join("\r\n", lines) + "', 1, 'none')");
			MainForm form = Driver.Start(database);
			try
			{
				TreeView tree = Driver.Get<TreeView>(form, "treeViewCode");
				tree.SelectedNode = tree.Nodes[0].Nodes[0];
				Driver.Click(form, "iNotes");
				// PrintToPdf answers the print dialog and returns the text of the PDF the job
				// produces.
				string printed = Driver.PrintToPdf(() => Driver.Click(form, "iPrint"));
				Driver.AssertAnswered();
				foreach (Match word in Regex.Matches(string.Join(" ", lines), @"\w+"))
				{
					// Each word printed exactly once means no line is dropped or repeated across
					// the page break.
					Assert.Single(Regex.Matches(printed, @"\b" + word.Value + @"\b"));
				}
				// The long line is wrapped at the right margin.
				Assert.Matches(new Regex(@"^word\d+y", RegexOptions.Multiline), printed);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void FindSelectsTheNextMatchAndStartsAgainAtTheTop()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				NewCategory(form, "Find", (dialog, tx) =>
				{
					tx.Selection.Text = "Alpha beta\r\nalpha";
					Select(tx, 0, 0);
					Driver.Click(dialog, "iFind");
					Form find = null;
					// The find dialog is looked up among the open forms by type name, because
					// iFind returns with it still open.
					foreach (Form open in Application.OpenForms)
					{
						if (open.GetType().Name == "FindDialog")
							find = open;
					}
					Driver.Get<TextBox>(find, "txtFind").Text = "alpha";
					Button next = Driver.Get<Button>(find, "btnFindNext");
					next.PerformClick();
					Assert.Equal(0, tx.Selection.Start);
					next.PerformClick();
					// The second Find Next goes on from the first match to "alpha" at 11: "Alpha
					// beta" is 10 characters plus one break.
					Assert.Equal(11, tx.Selection.Start);
					Assert.Equal(5, tx.Selection.Length);
					Driver.Get<CheckBox>(find, "chkMatchCase").Checked = true;
					next.PerformClick();
					// With Match Case on, the search passes the end, starts again at the top,
					// skips "Alpha" and finds 11 again.
					Assert.Equal(11, tx.Selection.Start);
					find.Close();
				});
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void PageSetupOnTheNotesTabAppliesTheChosenMarginsAndOrientation()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				NewCategory(form, "Pages", (dialog, tx) => tx.Selection.Text = "page text");
				Driver.Click(form, "iNotes");
				string shown = null, inch = null;
				int top = 0;
				Driver.Answer<Form>(dialog =>
				{
					// Answer<Form> matches any visible dialog; the page setup dialog object is
					// read from that form's owner field.
					PageSetupDialog setup = Driver.Get<PageSetupDialog>(dialog, "owner");
					shown = Driver.Get<Control>(setup, "textbox_top").Text;
					inch = Driver.Call(setup, "ToLocalizedLength", 100).ToString();
					// shown is the top margin as displayed, and top is what that displayed text
					// converts back to. The check below therefore allows for rounding in the
					// dialog's units.
					top = (int)Driver.Call(setup, "FromLocalizedLength", double.Parse(inch));
					Driver.Get<RadioButton>(setup, "radio_landscape").Checked = true;
					Driver.Get<Control>(setup, "textbox_left").Text = Driver.Call(setup, "ToLocalizedLength", 157).ToString();
					Driver.Get<Button>(setup, "button_ok").PerformClick();
				});
				Driver.Click(form, "iPageSetup");
				Driver.AssertAnswered();
				TextControl tx = Notes(form);
				Assert.Equal(inch, shown);
				// Landscape puts the longer side first: 1100 wide, 850 high.
				Assert.Equal(new Size(1100, 850), tx.PageSize);
				// The left margin was entered as 157 in the dialog's units and must come back as
				// 157; the other three keep the starting margin.
				Assert.Equal(new[] { 157, top, top, top },
					new[] { tx.PageMargins.Left, tx.PageMargins.Top, tx.PageMargins.Right, tx.PageMargins.Bottom });

				int width = 0;
				Driver.Answer<Form>(preview =>
				{
					// The preview's first image is the page, so it must be as wide as the
					// landscape page.
					width = ((PictureBox)preview.Controls[0].Controls[0]).Image.Width;
					preview.Close();
				});
				Driver.Click(form, "iPrintPreview");
				Driver.AssertAnswered();
				Assert.Equal(1100, width);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void SaveAsOnTheNotesTabWritesTheNotesAsRtf()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				NewCategory(form, "Saved", (dialog, tx) => tx.Selection.Text = "keep {this}");
				Driver.Click(form, "iNotes");
				string path = Path.Combine(Driver.Folder, Guid.NewGuid().ToString("N") + ".rtf");
				Driver.AnswerFile(path);
				Driver.Click(form, "iSaveAs");
				Driver.AssertAnswered();
				RichTextBox box = new RichTextBox();
				// Loading the file into a new RichTextBox shows it is RTF, with the braces escaped
				// on writing and restored on reading.
				box.Rtf = File.ReadAllText(path);
				Assert.Equal("keep {this}", box.Text);
			}
			finally
			{
				Driver.Exit(form);
			}
		}
	}
}
