/*
 * Turns a language setting name into colouring rules and scans text with those rules into keyword,
 * comment and string tokens for syntax highlighting. FromSetting picks one of the built-in rule
 * sets from a setting path. Scan walks the text once from left to right, trying block comments
 * first, then markup tags, line comments, quoted strings, words and numbers, and adds tokens in
 * ascending order without overlap. Text that matches none of these, including words that are not
 * keywords, gets no token, so uncoloured text is simply the gaps between tokens. The comment
 * marker properties expose the same rules for commenting out selections.
 */
using System;
using System.Collections.Generic;

namespace Elnovik.Windows.Forms.Edit
{
	internal enum TokenKind
	{
		Keyword,
		Comment,
		String
	}

	internal struct Token
	{
		/// <summary>
		/// An offset into the scanned text; Scan moves strictly forward, so each token starts at or
		/// after the end of the one before it.
		/// </summary>
		public int Start;
		public int Length;
		public TokenKind Kind;

		public Token(int start, int length, TokenKind kind)
		{
			this.Start = start;
			this.Length = length;
			this.Kind = kind;
		}
	}

	/// <summary>
	/// The colouring rules of one language setting: keywords, comment markers and string
	/// delimiters, or, for HTML and XML, tags, attribute strings and &lt;!-- --&gt; comments.
	/// </summary>
	internal sealed class SyntaxLanguage
	{
		/// <summary>
		/// The C++ list extends this one by concatenation, and the MFC list extends the C++ list in
		/// turn; a single space separates the parts.
		/// </summary>
		private const string CKeywords = "auto break case char const continue default do double else enum extern float for goto if int long register return short signed sizeof static struct switch typedef union unsigned void volatile while";
		private const string CppKeywords = CKeywords + " asm bool catch class const_cast delete dynamic_cast explicit export false friend inline mutable namespace new operator private protected public reinterpret_cast static_cast template this throw true try typeid typename using virtual wchar_t #include #define #undef #if #ifdef #ifndef #else #elif #endif #pragma #error #line";

		/// <summary>
		/// Holds each space-separated word. The comparer chosen in the constructor makes lookups
		/// ignore case for VB, PL/SQL, VBScript and PHP.
		/// </summary>
		private readonly HashSet<string> keywords;
		/// <summary>
		/// All markers that start a line comment: PHP has two and markup has none.
		/// </summary>
		private readonly string[] lineComments;
		private readonly string blockStart;
		private readonly string blockEnd;
		/// <summary>
		/// Each character here opens a string that ends at the same character.
		/// </summary>
		private readonly string quotes;
		/// <summary>
		/// '\0' means there is no escape character, which switches ScanString to reading a doubled
		/// quote as one quote.
		/// </summary>
		private readonly char escape;
		private readonly bool markup;

		private SyntaxLanguage(string words, bool ignoreCase, string lineComments, string blockStart, string blockEnd, string quotes, char escape, bool markup)
		{
			// Empty entries are dropped, so the empty markup word list gives an empty set and
			// doubled spaces add nothing.
			this.keywords = new HashSet<string>(words.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
			this.lineComments = lineComments.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			this.blockStart = blockStart;
			this.blockEnd = blockEnd;
			this.quotes = quotes;
			this.escape = escape;
			this.markup = markup;
		}

		/// <summary>The marker CommentSelection puts before a line; null where only block comments exist.</summary>
		public string LineComment
		{
			// PHP's "// #" yields "//"; markup's empty marker list yields null.
			get { return this.lineComments.Length > 0 ? this.lineComments[0] : null; }
		}

		public string BlockStart
		{
			get { return this.blockStart; }
		}

		public string BlockEnd
		{
			get { return this.blockEnd; }
		}

		/// <summary>
		/// The rules for one of EditControl's setting names (compared by file name, ignoring case);
		/// null for an unknown setting.
		/// </summary>
		public static SyntaxLanguage FromSetting(string setting)
		{
			// Backslashes become slashes before the directory and extension are stripped, so a
			// setting such as langs\CSharp.syn maps to "csharp". A null setting becomes the empty
			// name and falls to the default case.
			string name = setting == null ? "" : System.IO.Path.GetFileNameWithoutExtension(setting.Replace('\\', '/')).ToLowerInvariant();
			switch (name)
			{
				case "csharp":
					return new SyntaxLanguage("abstract as base bool break byte case catch char checked class const continue decimal default delegate do double else enum event explicit extern false finally fixed float for foreach get goto if implicit in int interface internal is lock long namespace new null object operator out override params partial private protected public readonly ref return sbyte sealed set short sizeof stackalloc static string struct switch this throw true try typeof uint ulong unchecked unsafe ushort using value var virtual void volatile while yield #region #endregion #if #else #elif #endif #define #undef", false, "//", "/*", "*/", "\"'", '\\', false);
				case "vb":
					return new SyntaxLanguage("AddHandler AddressOf Alias And AndAlso As Boolean ByRef Byte ByVal Call Case Catch CBool CByte CChar CDate CDbl CDec Char CInt Class CLng CObj Const CShort CSng CStr CType Date Decimal Declare Default Delegate Dim DirectCast Do Double Each Else ElseIf End Enum Erase Error Event Exit False Finally For Friend Function Get GetType GoTo Handles If Implements Imports In Inherits Integer Interface Is Let Lib Like Long Loop Me Mod Module MustInherit MustOverride MyBase MyClass Namespace New Next Not Nothing NotInheritable NotOverridable Object On Option Optional Or OrElse Overloads Overridable Overrides ParamArray Preserve Private Property Protected Public RaiseEvent ReadOnly ReDim RemoveHandler Resume Return Select Set Shadows Shared Short Single Static Step Stop String Structure Sub SyncLock Then Throw To True Try TypeOf Until When While With WithEvents WriteOnly Xor #Region #End #If #Else", true, "'", null, null, "\"", '\0', false);
				case "cpp":
					return new SyntaxLanguage(CppKeywords, false, "//", "/*", "*/", "\"'", '\\', false);
				case "mfc":
					return new SyntaxLanguage(CppKeywords + " afx_msg BOOL BYTE CString CObject CWnd CDialog CView CDocument CWinApp DWORD WORD UINT TRUE FALSE NULL LPCTSTR LPTSTR WPARAM LPARAM LRESULT HWND ASSERT VERIFY TRACE _T DECLARE_MESSAGE_MAP BEGIN_MESSAGE_MAP END_MESSAGE_MAP DECLARE_DYNAMIC IMPLEMENT_DYNAMIC DECLARE_DYNCREATE IMPLEMENT_DYNCREATE DECLARE_SERIAL IMPLEMENT_SERIAL", false, "//", "/*", "*/", "\"'", '\\', false);
				case "plsql":
					return new SyntaxLanguage("all alter and as asc begin between body by case char close commit constant create cursor date declare default delete desc distinct else elsif end exception exists exit fetch for from function goto grant group having if in index insert integer into is like loop not null number of on open or order out package pragma procedure raise record replace return rollback rowtype savepoint select set table then to trigger type union update values varchar2 view when where while", true, "--", "/*", "*/", "'", '\0', false);
				case "vbscript":
					return new SyntaxLanguage("And Call Case Class Const Dim Do Each Else ElseIf Empty End Eqv Erase Error Exit Explicit False For Function Get If Imp In Is Let Loop Mod New Next Not Nothing Null On Option Or Private Property Public Randomize ReDim Resume Select Set Step Sub Then To True Until Wend While With Xor", true, "'", null, null, "\"", '\0', false);
				case "jscript":
					return new SyntaxLanguage("break case catch class const continue debugger default delete do else false finally for function if import in instanceof new null return super switch this throw true try typeof var void while with", false, "//", "/*", "*/", "\"'", '\\', false);
				case "php":
					return new SyntaxLanguage("abstract and array as break case catch class clone const continue declare default do echo else elseif empty endfor endforeach endif endswitch endwhile extends false final for foreach function global if implements include include_once interface isset list new null or print private protected public require require_once return static switch throw true try unset use var while xor", true, "// #", "/*", "*/", "\"'", '\\', false);
				case "idl":
					return new SyntaxLanguage("attribute boolean byte case char coclass const context default dispinterface double enum exception FALSE float helpstring hyper import in inout interface library long module object Object octet oneway out pointer_default propget propput ptr raises readonly ref retval sequence short string struct switch TRUE typedef union unique unsigned uuid version void wchar wstring HRESULT BSTR VARIANT", false, "//", "/*", "*/", "\"", '\\', false);
				case "java":
					return new SyntaxLanguage("abstract assert boolean break byte case catch char class const continue default do double else enum extends false final finally float for goto if implements import instanceof int interface long native new null package private protected public return short static strictfp super switch synchronized this throw throws transient true try void volatile while", false, "//", "/*", "*/", "\"'", '\\', false);
				case "html":
				case "xml":
					// The empty word list and empty line comment marker leave tag scanning as the
					// only source of keyword tokens in markup.
					return new SyntaxLanguage("", false, "", "<!--", "-->", "\"'", '\0', true);
				default:
					return null;
			}
		}

		/// <summary>Splits text (lines end in "\n") into coloured tokens, in order.</summary>
		public List<Token> Scan(string text)
		{
			List<Token> tokens = new List<Token>();
			int n = text.Length;
			int i = 0;
			while (i < n)
			{
				// Block comments are tested first, so in markup "<!--" becomes a comment before
				// the tag check sees its '<'. VB and VBScript have no block markers, which the
				// null test covers.
				if (this.blockStart != null && string.CompareOrdinal(text, i, this.blockStart, 0, this.blockStart.Length) == 0)
				{
					int end = text.IndexOf(this.blockEnd, i + this.blockStart.Length, StringComparison.Ordinal);
					end = end < 0 ? n : end + this.blockEnd.Length;
					tokens.Add(new Token(i, end - i, TokenKind.Comment));
					i = end;
				}
				else if (this.markup)
				{
					// Markup scans only tags. A '<' followed by a letter, '/', '?' or '!' starts
					// one, while any other character, including a final '<' or one before a space,
					// is skipped. Quotes outside tags are therefore not strings.
					i = text[i] == '<' && i + 1 < n && (char.IsLetter(text[i + 1]) || "/?!".IndexOf(text[i + 1]) >= 0) ? this.ScanTag(text, i, tokens) : i + 1;
				}
				else if (this.StartsLineComment(text, i))
				{
					// The comment stops before the newline, which stays uncoloured; the last line
					// may have no newline, so the comment then runs to the end.
					int end = text.IndexOf('\n', i);
					end = end < 0 ? n : end;
					tokens.Add(new Token(i, end - i, TokenKind.Comment));
					i = end;
				}
				else if (this.quotes.IndexOf(text[i]) >= 0)
				{
					int end = this.ScanString(text, i);
					tokens.Add(new Token(i, end - i, TokenKind.String));
					i = end;
				}
				else if (char.IsLetter(text[i]) || text[i] == '_' || text[i] == '#' || text[i] == '$')
				{
					int end = i + 1;
					while (end < n && (char.IsLetterOrDigit(text[end]) || text[end] == '_' || text[end] == '$'))
					{
						end++;
					}
					// Only keywords make tokens. Other words are passed over whole, so the "for"
					// inside "format" is not coloured.
					if (this.keywords.Contains(text.Substring(i, end - i)))
					{
						tokens.Add(new Token(i, end - i, TokenKind.Keyword));
					}
					i = end;
				}
				else if (char.IsDigit(text[i]))
				{
					// A number is consumed along with its letters and dots, so the letters in
					// "0x1F" or "10L" are not read as words; numbers get no token.
					while (i < n && (char.IsLetterOrDigit(text[i]) || text[i] == '.'))
					{
						i++;
					}
				}
				else
				{
					i++;
				}
			}
			return tokens;
		}

		private bool StartsLineComment(string text, int i)
		{
			// Any marker in the list counts; with no markers this always returns false.
			foreach (string marker in this.lineComments)
			{
				if (string.CompareOrdinal(text, i, marker, 0, marker.Length) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Returns the index after the string starting at i; a string ends at the end of its line.</summary>
		private int ScanString(string text, int i)
		{
			// The opening quote decides the closing one, so a ' inside a "..." string is ordinary
			// text.
			char quote = text[i];
			int j = i + 1;
			while (j < text.Length && text[j] != '\n')
			{
				if (this.escape != '\0' && text[j] == this.escape)
				{
					// An escape skips the character after it, whether a quote or a newline; after
					// a newline the string carries on into the next line. The jump can step past
					// the end, which the final Math.Min absorbs.
					j += 2;
					continue;
				}
				if (text[j] == quote)
				{
					// Without an escape character, a doubled quote stands for one quote.
					if (this.escape == '\0' && j + 1 < text.Length && text[j + 1] == quote)
					{
						j += 2;
						continue;
					}
					return j + 1;
				}
				j++;
			}
			// Reached at a newline or at the end of the text: an unclosed string stops before the
			// newline, so "abc followed by a newline gives length 4.
			return Math.Min(j, text.Length);
		}

		/// <summary>A markup tag from '&lt;' to '&gt;': the tag is a keyword token, its quoted values strings.</summary>
		private int ScanTag(string text, int i, List<Token> tokens)
		{
			// start marks the beginning of the pending keyword span and moves past each quoted
			// value, so tag text and values alternate without overlap.
			int start = i;
			int j = i + 1;
			// A '<' ends the tag without being consumed, so the next Scan step can start a new tag
			// there.
			while (j < text.Length && text[j] != '>' && text[j] != '<')
			{
				if (text[j] == '"' || text[j] == '\'')
				{
					// For <a href='x'> this gives the keyword <a href=, the string 'x' and then
					// the keyword >.
					tokens.Add(new Token(start, j - start, TokenKind.Keyword));
					// The closing quote is searched for without regard to newlines or '>', so a
					// value may span lines; an unclosed one runs to the end of the text.
					int close = text.IndexOf(text[j], j + 1);
					close = close < 0 ? text.Length : close + 1;
					tokens.Add(new Token(j, close - j, TokenKind.String));
					j = close;
					start = j;
					continue;
				}
				j++;
			}
			// The closing '>' belongs to the tag and is included in it.
			if (j < text.Length && text[j] == '>')
			{
				j++;
			}
			// Skips an empty span, as when the text ends right after a quoted value.
			if (j > start)
			{
				tokens.Add(new Token(start, j - start, TokenKind.Keyword));
			}
			return j;
		}
	}
}
