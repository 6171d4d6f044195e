// Stand-in for the DevComponents DotNetBar library: DockSite (a panel the manager puts its bars
// in), PanelEx (a panel that paints its Text with a style's colours) and the style helpers.

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>A panel on the form's edge; the manager docks its bars in it and sizes it to them.</summary>
	public class DockSite : Panel
	{
		public byte BackgroundImageAlpha { get; set; }
	}

	/// <summary>A colour given directly or by a part of the (Office 2003 blue) colour scheme.</summary>
	public class ColorEx
	{
		private Color color = Color.Empty;

		public Color Color
		{
			get { return this.color; }
			set { this.color = value; }
		}

		public eColorSchemePart ColorSchemePart { get; set; }

		internal Color Resolve(Color fallback)
		{
			if (!this.color.IsEmpty)
			{
				return this.color;
			}
			switch (this.ColorSchemePart)
			{
				case eColorSchemePart.PanelBackground: return Color.FromArgb(89, 135, 214);
				case eColorSchemePart.PanelBackground2: return Color.FromArgb(4, 57, 148);
				case eColorSchemePart.PanelBorder: return Color.FromArgb(0, 45, 150);
				case eColorSchemePart.PanelText: return Color.White;
			}
			return fallback;
		}
	}

	/// <summary>The look of a PanelEx.</summary>
	public class ItemStyle
	{
		public ColorEx BackColor1 { get; } = new ColorEx();
		public ColorEx BackColor2 { get; } = new ColorEx();
		public ColorEx BorderColor { get; } = new ColorEx();
		public ColorEx ForeColor { get; } = new ColorEx();
		public eBorderType Border { get; set; }
		public int GradientAngle { get; set; }
		public int MarginLeft { get; set; }
		public Image BackgroundImage { get; set; }
		public eBackgroundImagePosition BackgroundImagePosition { get; set; }
		public StringAlignment Alignment { get; set; }
	}

	/// <summary>A panel that draws a gradient, a border, a background image and its Text.</summary>
	public class PanelEx : Panel
	{
		public PanelEx()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		public ItemStyle Style { get; } = new ItemStyle();

		public ItemStyle StyleMouseDown { get; } = new ItemStyle();

		public ItemStyle StyleMouseOver { get; } = new ItemStyle();

		protected override void OnTextChanged(System.EventArgs e)
		{
			base.OnTextChanged(e);
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle r = this.ClientRectangle;
			if (r.Width <= 0 || r.Height <= 0)
			{
				return;
			}
			Color back1 = this.Style.BackColor1.Resolve(this.BackColor);
			Color back2 = this.Style.BackColor2.Resolve(back1);
			using (LinearGradientBrush brush = new LinearGradientBrush(r, back1, back2, this.Style.GradientAngle))
			{
				e.Graphics.FillRectangle(brush, r);
			}
			Image image = this.Style.BackgroundImage;
			if (image != null)
			{
				if (this.Style.BackgroundImagePosition == eBackgroundImagePosition.Center)
				{
					e.Graphics.DrawImage(image, (r.Width - image.Width) / 2, (r.Height - image.Height) / 2, image.Width, image.Height);
				}
				else
				{
					e.Graphics.DrawImage(image, r);
				}
			}
			if (!string.IsNullOrEmpty(this.Text))
			{
				Rectangle textRect = new Rectangle(r.X + this.Style.MarginLeft, r.Y, r.Width - this.Style.MarginLeft, r.Height);
				TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
				flags |= this.Style.Alignment == StringAlignment.Center ? TextFormatFlags.HorizontalCenter
					: this.Style.Alignment == StringAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.Left;
				TextRenderer.DrawText(e.Graphics, this.Text, this.Font, textRect, this.Style.ForeColor.Resolve(this.ForeColor), flags);
			}
			if (this.Style.Border == eBorderType.SingleLine)
			{
				using (Pen pen = new Pen(this.Style.BorderColor.Resolve(SystemColors.ControlDark)))
				{
					e.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
				}
			}
		}
	}
}
