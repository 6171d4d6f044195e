// Stand-in for the DevComponents DotNetBar library: the enumerations the program names.

namespace DevComponents.DotNetBar
{
	/// <summary>Look of the bars; the stand-in maps it to a ToolStrip render mode.</summary>
	public enum eDotNetBarStyle
	{
		Office2000,
		OfficeXP,
		Office2003
	}

	/// <summary>Shortcuts the manager dispatches on its own (kept as state).</summary>
	public enum eShortcut
	{
		None,
		Ins,
		Del,
		F1,
		CtrlA,
		CtrlC,
		CtrlV,
		CtrlX,
		CtrlZ
	}

	/// <summary>Parts of the colour scheme a style colour can follow.</summary>
	public enum eColorSchemePart
	{
		None,
		PanelBackground,
		PanelBackground2,
		PanelBorder,
		PanelText
	}

	public enum eBorderType
	{
		None,
		SingleLine
	}

	public enum eBackgroundImagePosition
	{
		Stretch,
		Center
	}
}
