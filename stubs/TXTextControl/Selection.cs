// Stand-in for the TX Text Control library (TXTextControl): the selection and its list format.
// Lists are kept in the text itself, since Mono's RichTextBox has no bullets: a list paragraph
// starts with one tab per level below the first and a marker ("• ", "1. ", "a. ", "IV. ", ...).
using System;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

namespace TXTextControl
{
	/// <summary>The current selection (or input position) of a TextControl.</summary>
	public class Selection
	{
		private TextControl owner;

		internal Selection(TextControl owner)
		{
			this.owner = owner;
		}

		/// <summary>The selected text, with CR LF line ends; setting it replaces the selection.</summary>
		public string Text
		{
			get { return TextControl.ToCrLf(this.owner.Box.SelectedText); }
			set { this.owner.Change(delegate { this.owner.Box.SelectedText = TextControl.FromCrLf(value); }); }
		}

		/// <summary>Start of the selection; a line end counts as one character.</summary>
		public int Start
		{
			get { return this.owner.Box.SelectionStart; }
			set { this.owner.Box.SelectionStart = value; }
		}

		public int Length
		{
			get { return this.owner.Box.SelectionLength; }
			set { TextControl.SelectRange(this.owner.Box, this.owner.Box.SelectionStart, value); }
		}

		public Color ForeColor
		{
			get { return this.owner.Box.SelectionColor; }
			set { this.owner.Change(delegate { this.owner.Box.SelectionColor = value; }); }
		}

		public Color TextBackColor
		{
			get { return this.owner.Box.SelectionBackColor; }
			set { this.owner.Change(delegate { this.owner.Box.SelectionBackColor = value; }); }
		}

		public ListFormat ListFormat
		{
			get { return new ListFormat(this.owner); }
		}

		/// <summary>Asks for a file and inserts it at the input position.</summary>
		public void Load(StreamType streamType, LoadSettings settings)
		{
			this.owner.LoadFile(false);
		}
	}

	/// <summary>List attributes of the selected paragraphs.</summary>
	public class ListFormat
	{
		/// <summary>Leading tabs (group 1) and list marker (group 2) of a paragraph.</summary>
		internal static readonly Regex Prefix = new Regex(@"^(\t*)(\u2022 |(?:\d+|[A-Za-z]|[IVXLCDM]+|[ivxlcdm]+)\. )?");
		private const string Bullet = "\u2022 ";
		private TextControl owner;

		internal ListFormat(TextControl owner)
		{
			this.owner = owner;
		}

		private Match Current
		{
			get { return Prefix.Match(this.owner.CurrentParagraph()); }
		}

		public ListType Type
		{
			get
			{
				Match m = this.Current;
				if (!m.Groups[2].Success)
					return ListType.NoList;
				return m.Groups[2].Value == Bullet ? ListType.Bulleted : ListType.Numbered;
			}
			set
			{
				this.owner.EditParagraphs(delegate(int index, Match m)
				{
					return m.Groups[1].Value + Marker(value, this.owner.ListNumberFormat, index + 1);
				});
			}
		}

		/// <summary>Numbering of numbered lists; setting it renumbers a numbered selection.</summary>
		public NumberFormat NumberFormat
		{
			get { return this.owner.ListNumberFormat; }
			set
			{
				this.owner.ListNumberFormat = value;
				if (this.Type == ListType.Numbered)
					this.Type = ListType.Numbered;
			}
		}

		/// <summary>List level, 1 to 10: one more than the paragraph's leading tabs.</summary>
		public int Level
		{
			get { return this.Current.Groups[1].Length + 1; }
			set
			{
				int tabs = Math.Max(0, Math.Min(9, value - 1));
				this.owner.EditParagraphs(delegate(int index, Match m)
				{
					return new string('\t', tabs) + m.Groups[2].Value;
				});
			}
		}

		/// <summary>Kept as a value only (hundredths of an inch is not applied to the text).</summary>
		public int LeftIndent
		{
			get { return this.owner.ListLeftIndent; }
			set { this.owner.ListLeftIndent = value; }
		}

		public int HangingIndent
		{
			get { return this.owner.ListHangingIndent; }
		}

		private static string Marker(ListType type, NumberFormat format, int number)
		{
			if (type == ListType.NoList)
				return "";
			if (type == ListType.Bulleted)
				return Bullet;
			switch (format)
			{
				case NumberFormat.CapitalLetters: return Letter(number) + ". ";
				case NumberFormat.Letters: return Letter(number).ToLowerInvariant() + ". ";
				case NumberFormat.CapitalRomanNumbers: return Roman(number) + ". ";
				case NumberFormat.RomanNumbers: return Roman(number).ToLowerInvariant() + ". ";
				default: return number + ". ";
			}
		}

		private static string Letter(int number)
		{
			return ((char)('A' + (number - 1) % 26)).ToString();
		}

		private static string Roman(int number)
		{
			int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
			string[] digits = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < values.Length; i++)
			{
				for (; number >= values[i]; number -= values[i])
					sb.Append(digits[i]);
			}
			return sb.ToString();
		}
	}
}
