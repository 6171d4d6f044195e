// Stand-in for the Keyoti RapidSpell library (Keyoti.RapidSpell): checking as you type. While
// CheckAsYouType is on, the misspelt words of the text control are marked with a red wavy line
// painted over its inner RichTextBox after the box has drawn itself (through the stand-in
// TextControl's PaintOver hook, since Mono's text boxes raise no Paint event). The mark is not part
// of the document, so the saved text and RTF stay as they are.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Keyoti.RapidSpell
{
	public class RapidSpellAsYouType
	{
		private TXTextControlAdapter textComponent;
		private string dictFilePath;
		private bool checkAsYouType;
		private TXTextControl.TextControl control;
		private RichTextBox box;
		private Speller speller;
		/// <summary>Start and length of each marked word, as the box counts characters.</summary>
		private List<KeyValuePair<int, int>> marks = new List<KeyValuePair<int, int>>();

		public TXTextControlAdapter TextComponent
		{
			get { return this.textComponent; }
			set
			{
				this.textComponent = value;
				this.Attach();
			}
		}

		public string DictFilePath
		{
			get { return this.dictFilePath; }
			set
			{
				this.dictFilePath = value;
				this.Attach();
			}
		}

		public bool CheckAsYouType
		{
			get { return this.checkAsYouType; }
			set
			{
				this.checkAsYouType = value;
				this.Attach();
			}
		}

		/// <summary>These settings are kept only: the dictionary's affix rules decide.</summary>
		public LanguageType LanguageParser { get; set; }
		public LanguageType GUILanguage { get; set; }
		public bool CheckCompoundWords { get; set; }

		/// <summary>Starts or stops marking the text component as the settings now say.</summary>
		private void Attach()
		{
			if (this.box != null)
			{
				this.box.TextChanged -= this.box_Changed;
				this.box.SelectionChanged -= this.box_Changed;
				this.control.PaintOver -= this.box_Paint;
				this.marks.Clear();
				this.box.Invalidate();
				this.box = null;
				this.control = null;
			}
			if (!this.checkAsYouType || this.textComponent == null || this.textComponent.TextControl == null)
				return;
			this.speller = Speller.For(this.dictFilePath);
			if (this.speller == null)
				return;
			this.control = this.textComponent.TextControl;
			this.box = this.control.Box;
			this.box.TextChanged += this.box_Changed;
			this.box.SelectionChanged += this.box_Changed;
			this.control.PaintOver += this.box_Paint;
			this.Recheck();
		}

		private void box_Changed(object sender, EventArgs e)
		{
			this.Recheck();
		}

		/// <summary>
		/// Finds the misspelt words and repaints the box if they differ from the marked ones. The
		/// word that ends at the caret while the box has the focus is being typed and is left unmarked.
		/// </summary>
		private void Recheck()
		{
			string text = this.box.Text;
			int caret = this.box.Focused && this.box.SelectionLength == 0 ? this.box.SelectionStart : -1;
			List<KeyValuePair<int, int>> found = new List<KeyValuePair<int, int>>();
			for (Match m = Speller.NextWord(text, 0); m != null; m = Speller.NextWord(text, m.Index + m.Length))
			{
				if (m.Index + m.Length != caret && !this.speller.Check(m.Value))
					found.Add(new KeyValuePair<int, int>(m.Index, m.Length));
			}
			bool same = found.Count == this.marks.Count;
			for (int i = 0; same && i < found.Count; i++)
				same = found[i].Key == this.marks[i].Key && found[i].Value == this.marks[i].Value;
			this.marks = found;
			if (!same)
				this.box.Invalidate();
		}

		/// <summary>Draws a red wavy line at the foot of the line under each marked word.</summary>
		private void box_Paint(object sender, PaintEventArgs e)
		{
			string text = this.box.Text;
			using (Pen pen = new Pen(Color.Red))
			{
				foreach (KeyValuePair<int, int> mark in this.marks)
				{
					int lastChar = mark.Key + mark.Value - 1;
					if (lastChar >= text.Length)
						continue;
					Point start = this.box.GetPositionFromCharIndex(mark.Key);
					Point last = this.box.GetPositionFromCharIndex(lastChar);
					Point end = this.box.GetPositionFromCharIndex(lastChar + 1);
					int right = end.Y == last.Y && end.X > last.X ? end.X
						: last.X + TextRenderer.MeasureText(text.Substring(lastChar, 1), this.box.Font).Width;
					int next = this.box.GetFirstCharIndexFromLine(this.box.GetLineFromCharIndex(mark.Key) + 1);
					int height = next > mark.Key ? this.box.GetPositionFromCharIndex(next).Y - start.Y : 0;
					int bottom = start.Y + (height > 0 ? height : this.box.Font.Height) - 1;
					if (bottom < 0 || start.Y > this.box.ClientSize.Height)
						continue;
					List<Point> wave = new List<Point>();
					for (int x = start.X; x <= right; x += 2)
						wave.Add(new Point(x, (x - start.X) % 4 == 0 ? bottom : bottom - 2));
					if (wave.Count > 1)
						e.Graphics.DrawLines(pen, wave.ToArray());
				}
			}
		}
	}
}
