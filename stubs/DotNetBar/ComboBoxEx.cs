// Stand-in for the DevComponents DotNetBar library: DevComponents.Editors.ComboBoxEx, a plain
// WinForms ComboBox that keeps the DotNetBar look settings as state.

using System.Windows.Forms;

namespace DevComponents.Editors
{
	public class ComboBoxEx : ComboBox
	{
		private int dropDownHeight;

		public bool DefaultStyle { get; set; }

		public bool DisableInternalDrawing { get; set; }

		public ImageList Images { get; set; }

		public DevComponents.DotNetBar.eDotNetBarStyle Style { get; set; }

		public bool ThemeAware { get; set; }

		/// <summary>
		/// 0 means "the default height" (Mono's ComboBox throws for values below 1), so only
		/// positive values reach the base control.
		/// </summary>
		public new int DropDownHeight
		{
			get { return this.dropDownHeight > 0 ? base.DropDownHeight : 0; }
			set
			{
				this.dropDownHeight = value;
				if (value > 0)
				{
					base.DropDownHeight = value;
				}
			}
		}
	}
}
