// TEMPORARY compile-level placeholder for Keyoti.RapidSpell; replaced by the real stand-in.
using System;
using System.Windows.Forms;

namespace Keyoti.RapidSpell
{
	public interface ISpellCheckableTextComponent
	{
		string SelectedText { get; set; }
		int SelectionStart { get; set; }
		int SelectionLength { get; set; }
		bool HideSelection { get; set; }
		event EventHandler GotFocus;
	}

	public enum LanguageType { English, German, French, Spanish, ENGLISH, GERMAN, FRENCH, SPANISH }

	public enum SuggestionsMethodType { HashingSuggestions, HASHING_SUGGESTIONS }

	public class TXTextControlAdapter
	{
		public TXTextControlAdapter(TXTextControl.TextControl textControl) { }
	}

	public class RapidSpellAsYouType
	{
		public TXTextControlAdapter TextComponent { get; set; }
		public string DictFilePath { get; set; }
		public LanguageType LanguageParser { get; set; }
		public LanguageType GUILanguage { get; set; }
		public bool CheckCompoundWords { get; set; }
		public bool CheckAsYouType { get; set; }
	}

	public class RapidSpellDialog
	{
		public bool CheckCompoundWords { get; set; }
		public int ConsiderationRange { get; set; }
		public string DictFilePath { get; set; }
		public LanguageType GUILanguage { get; set; }
		public bool IgnoreCapitalizedWords { get; set; }
		public bool IgnoreXML { get; set; }
		public bool IncludeUserDictionaryInSuggestions { get; set; }
		public LanguageType LanguageParser { get; set; }
		public bool LookIntoHyphenatedText { get; set; }
		public bool Modal { get; set; }
		public Form ModalOwner { get; set; }
		public bool SeparateHyphenWords { get; set; }
		public bool ShowFinishedBoxAtEnd { get; set; }
		public SuggestionsMethodType SuggestionsMethod { get; set; }
		public bool SuggestSplitWords { get; set; }
		public TextBoxBase TextBoxBaseToCheck { get; set; }
		public ISpellCheckableTextComponent ThirdPartyTextComponentToCheck { get; set; }
		public string UserDictionaryFile { get; set; }
		public void Check() { }
	}
}
