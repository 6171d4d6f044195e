using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elnovik.Splitter
{
	/// <summary>
	/// How the collapsible splitter draws its grip.
	/// </summary>
	public enum VisualStyles
	{
		/// <summary>A raised grip with a row of dots and an arrow at each end.</summary>
		Mozilla
	}

	/// <summary>
	/// A splitter that hides and shows ControlToHide when its grip (the middle part) is clicked
	/// or ToggleState() is called. Dragging elsewhere resizes as a Splitter does, while expanded.
	/// </summary>
	public class CollapsibleSplitter : System.Windows.Forms.Splitter
	{
		private const int GripLength = 115;

		private Control controlToHide;
		private bool collapsed;
		private bool hot;
		private bool dragging;

		public CollapsibleSplitter()
		{
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			this.BorderStyle3D = Border3DStyle.RaisedInner;
			this.VisualStyle = VisualStyles.Mozilla;
			// Wide enough to show the grip.
			this.Size = new Size(8, 8);
		}

		public int AnimationDelay { get; set; }

		public int AnimationStep { get; set; }

		/// <summary>
		/// The border drawn around the grip.
		/// </summary>
		public Border3DStyle BorderStyle3D { get; set; }

		public bool ExpandParentForm { get; set; }

		public bool UseAnimations { get; set; }

		public VisualStyles VisualStyle { get; set; }

		/// <summary>
		/// The control (docked at the same side, just before the splitter) that collapsing hides.
		/// </summary>
		public Control ControlToHide
		{
			get { return this.controlToHide; }
			set
			{
				this.controlToHide = value;
				this.collapsed = false;
				this.Invalidate();
			}
		}

		public bool IsCollapsed
		{
			get { return this.collapsed; }
		}

		/// <summary>
		/// Hides ControlToHide when it is shown, and shows it when it is hidden.
		/// </summary>
		public void ToggleState()
		{
			if (this.controlToHide == null)
			{
				return;
			}
			this.collapsed = !this.collapsed;
			this.controlToHide.Visible = !this.collapsed;
			this.Cursor = this.collapsed ? Cursors.Default : this.SplitCursor;
			this.Invalidate();
		}

		private bool Vertical
		{
			get { return this.Dock == DockStyle.Left || this.Dock == DockStyle.Right; }
		}

		private Cursor SplitCursor
		{
			get { return this.Vertical ? Cursors.VSplit : Cursors.HSplit; }
		}

		/// <summary>
		/// The middle part of the splitter that toggles it.
		/// </summary>
		private Rectangle GripBounds
		{
			get
			{
				if (this.Vertical)
				{
					int length = Math.Min(GripLength, this.Height);
					return new Rectangle(0, (this.Height - length) / 2, this.Width, length);
				}
				else
				{
					int length = Math.Min(GripLength, this.Width);
					return new Rectangle((this.Width - length) / 2, 0, length, this.Height);
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.dragging = false;
			if (this.controlToHide != null && e.Button == MouseButtons.Left && this.GripBounds.Contains(e.Location))
			{
				this.ToggleState();
			}
			else if (!this.collapsed)
			{
				this.dragging = true;
				base.OnMouseDown(e);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Only a drag that started outside the grip may move the splitter.
			if (this.dragging)
			{
				this.dragging = false;
				base.OnMouseUp(e);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			bool overGrip = this.controlToHide != null && this.GripBounds.Contains(e.Location);
			if (overGrip != this.hot)
			{
				this.hot = overGrip;
				this.Invalidate();
			}
			if (e.Button == MouseButtons.None)
			{
				this.Cursor = overGrip ? Cursors.Hand : (this.collapsed ? Cursors.Default : this.SplitCursor);
			}
			if (this.dragging || e.Button == MouseButtons.None)
			{
				base.OnMouseMove(e);
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			this.hot = false;
			this.Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (this.controlToHide == null)
			{
				return;
			}
			Graphics g = e.Graphics;
			Rectangle grip = this.GripBounds;
			using (Brush back = new SolidBrush(this.hot ? ControlPaint.Light(this.BackColor) : this.BackColor))
			{
				g.FillRectangle(back, grip);
			}
			ControlPaint.DrawBorder3D(g, grip, this.BorderStyle3D);

			// The arrows point the way the hidden side moves: towards it to collapse, away to expand.
			bool towardsStart = (this.Dock == DockStyle.Left || this.Dock == DockStyle.Top) != this.collapsed;
			int thickness = this.Vertical ? grip.Width : grip.Height;
			int size = Math.Max(2, Math.Min(4, thickness / 2));
			int middle = thickness / 2;
			using (Brush dark = new SolidBrush(ControlPaint.Dark(this.BackColor)))
			{
				// Dots along the grip, between the arrows.
				for (int pos = 12; pos < GripLength - 12 && pos < (this.Vertical ? grip.Height : grip.Width) - 12; pos += 3)
				{
					Rectangle dot = this.Vertical ? new Rectangle(grip.X + middle - 1, grip.Y + pos, 2, 2) : new Rectangle(grip.X + pos, grip.Y + middle - 1, 2, 2);
					g.FillRectangle(dark, dot);
				}
				foreach (int pos in new int[] { 5, (this.Vertical ? grip.Height : grip.Width) - 5 })
				{
					Point tip;
					Point[] arrow;
					int sign = towardsStart ? -1 : 1;
					if (this.Vertical)
					{
						tip = new Point(grip.X + middle + sign * size / 2, grip.Y + pos);
						arrow = new Point[] { tip, new Point(tip.X - sign * size, tip.Y - size), new Point(tip.X - sign * size, tip.Y + size) };
					}
					else
					{
						tip = new Point(grip.X + pos, grip.Y + middle + sign * size / 2);
						arrow = new Point[] { tip, new Point(tip.X - size, tip.Y - sign * size), new Point(tip.X + size, tip.Y - sign * size) };
					}
					g.FillPolygon(dark, arrow);
				}
			}
		}
	}
}
