// Stand-in for the Keyoti RapidSpell library (Keyoti.RapidSpell): the text-component interface,
// the enums, the adapter for the TX text control and the dictionary shared by the dialog checker
// and the as-you-type checker. The checking itself is done by the NuGet package
// WeCantSpell.Hunspell with Debian's hunspell-en-us dictionary.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using WeCantSpell.Hunspell;

namespace Keyoti.RapidSpell
{
	/// <summary>A text component the dialog checker can read and change through its selection.</summary>
	public interface ISpellCheckableTextComponent
	{
		string SelectedText { get; set; }
		int SelectionStart { get; set; }
		int SelectionLength { get; set; }
		bool HideSelection { get; set; }
		event EventHandler GotFocus;
	}

	public enum LanguageType { ENGLISH, GERMAN, FRENCH, SPANISH }

	/// <summary>Kept as a setting only: Hunspell makes its own suggestions.</summary>
	public enum SuggestionsMethodType { HASHING_SUGGESTIONS }

	/// <summary>Lets the as-you-type checker mark the words of a TX text control.</summary>
	public class TXTextControlAdapter
	{
		internal readonly TXTextControl.TextControl TextControl;

		public TXTextControlAdapter(TXTextControl.TextControl textControl)
		{
			this.TextControl = textControl;
		}
	}

	/// <summary>
	/// A loaded dictionary. DictFilePath null or empty means Debian's en_US. Another name is looked
	/// up beside the program (unless it is a full path): where that file exists it is read as a
	/// Hunspell .dic with the .aff of the same name beside it, or, without such an .aff, as a plain
	/// word list (one word a line); where it does not exist, English is used.
	/// </summary>
	internal sealed class Speller
	{
		internal const string EnglishDic = "/usr/share/hunspell/en_US.dic";
		private static readonly Dictionary<string, Speller> loaded = new Dictionary<string, Speller>();
		/// <summary>A word: letters with apostrophes inside; runs with digits or '_' are caught whole and skipped.</summary>
		private static readonly Regex wordPattern = new Regex(@"[\p{L}\p{M}\p{Nd}_]+(?:['\u2019][\p{L}\p{M}\p{Nd}_]+)*");
		private readonly WordList words;
		private readonly Dictionary<string, bool> known = new Dictionary<string, bool>();

		private Speller(WordList words)
		{
			this.words = words;
		}

		/// <summary>The path of the dictionary a DictFilePath stands for.</summary>
		internal static string Resolve(string dictFilePath)
		{
			if (string.IsNullOrEmpty(dictFilePath))
				return EnglishDic;
			string path = Path.IsPathRooted(dictFilePath) ? dictFilePath
				: Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dictFilePath);
			return File.Exists(path) ? path : EnglishDic;
		}

		/// <summary>The dictionary for a DictFilePath, loaded once; null if it cannot be read.</summary>
		internal static Speller For(string dictFilePath)
		{
			string path = Resolve(dictFilePath);
			Speller speller;
			if (loaded.TryGetValue(path, out speller))
				return speller;
			try
			{
				string aff = Path.ChangeExtension(path, ".aff");
				if (File.Exists(aff))
					speller = new Speller(WordList.CreateFromFiles(path, aff));
				else
					speller = new Speller(WordList.CreateFromWords(File.ReadAllLines(path)
						.Select(line => line.Trim()).Where(line => line.Length > 0)));
			}
			catch (Exception)
			{
				speller = null;
			}
			loaded[path] = speller;
			return speller;
		}

		/// <summary>The next word to check at or after index from, or null.</summary>
		internal static Match NextWord(string text, int from)
		{
			for (Match m = wordPattern.Match(text, from); m.Success; m = m.NextMatch())
			{
				if (!m.Value.Any(c => char.IsDigit(c) || c == '_'))
					return m;
			}
			return null;
		}

		internal bool Check(string word)
		{
			bool ok;
			if (!this.known.TryGetValue(word, out ok))
			{
				ok = this.words.Check(word.Replace('\u2019', '\''));
				this.known[word] = ok;
			}
			return ok;
		}

		internal List<string> Suggest(string word)
		{
			return this.words.Suggest(word.Replace('\u2019', '\'')).ToList();
		}
	}
}
