// Stand-in for the TX Text Control library (TXTextControl): the enumerations the program names.
// Where CategoryForm and ItemForm spell a button differently, both spellings are declared with
// the same value.
using System;

namespace TXTextControl
{
	/// <summary>Formats for Save(out string, ...) and Load(string, ...); both are RTF here.</summary>
	public enum StringStreamType
	{
		RichTextFormat,
		InternalUnicodeFormat
	}

	public enum StreamType
	{
		All,
		AdobePDF
	}

	public enum EditMode
	{
		Edit,
		ReadOnly
	}

	public enum ViewMode
	{
		Normal,
		PageView
	}

	public enum ListType
	{
		NoList,
		Bulleted,
		Numbered
	}

	public enum NumberFormat
	{
		ArabicNumbers,
		CapitalLetters,
		Letters,
		CapitalRomanNumbers,
		RomanNumbers
	}

	public enum TableAddPosition
	{
		Before,
		After
	}

	[Flags]
	public enum HeaderFooterType
	{
		Header = 1,
		Footer = 2,
		FirstPageHeader = 4,
		FirstPageFooter = 8,
		All = Header | Footer | FirstPageHeader | FirstPageFooter
	}

	public enum HeaderFooterStyles
	{
		Normal,
		DifferentFirstPage
	}

	/// <summary>The buttons a ButtonBar can show.</summary>
	public enum Button
	{
		None = 0,
		New,
		Open,
		Save,
		Cut,
		Copy,
		Paste,
		Bold,
		Italic,
		Underline,
		Strikethrough,
		NumberedList,
		BulletList,
		BulletedList = BulletList,
		Undo,
		Redo,
		AlignLeft,
		AlignCenter,
		AlignRight,
		AlignBlock,
		AlignJustify = AlignBlock,
		StyleName,
		FontName,
		FontSize,
		Zoom,
		TextColor,
		IncreaseIndent,
		DecreaseIndent,
		LineSpacing,
		ParagraphFrame
	}
}
