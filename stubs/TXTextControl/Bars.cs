// Stand-in for the TX Text Control library (TXTextControl): the ButtonBar, RulerBar and StatusBar
// controls that a TextControl binds through its ButtonBar, RulerBar and StatusBar properties.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TXTextControl
{
	/// <summary>A toolbar with the buttons of ButtonPositions, acting on the bound TextControl.</summary>
	public class ButtonBar : Control
	{
		private ToolStrip strip = new ToolStrip();
		private TextControl textControl;
		private Button[] buttonPositions = new Button[0];
		private int[] buttonOffsets = new int[0];
		private bool[] buttonSeparators = new bool[0];
		private bool updating;

		public ButtonBar()
		{
			this.strip.Dock = DockStyle.Fill;
			this.strip.GripStyle = ToolStripGripStyle.Hidden;
			this.strip.RenderMode = ToolStripRenderMode.System;
			this.Controls.Add(this.strip);
		}

		/// <summary>Extra space in pixels before each button.</summary>
		public int[] ButtonOffsets
		{
			get { return this.buttonOffsets; }
			set { this.buttonOffsets = value ?? new int[0]; this.Build(); }
		}

		public Button[] ButtonPositions
		{
			get { return this.buttonPositions; }
			set { this.buttonPositions = value ?? new Button[0]; this.Build(); }
		}

		/// <summary>Whether a separator stands before each button.</summary>
		public bool[] ButtonSeparators
		{
			get { return this.buttonSeparators; }
			set { this.buttonSeparators = value ?? new bool[0]; this.Build(); }
		}

		internal void Bind(TextControl textControl)
		{
			this.textControl = textControl;
			this.UpdateState();
		}

		private void Build()
		{
			this.strip.Items.Clear();
			for (int i = 0; i < this.buttonPositions.Length; i++)
			{
				Button button = this.buttonPositions[i];
				if (button == Button.None)
					continue;
				if (i < this.buttonSeparators.Length && this.buttonSeparators[i] && this.strip.Items.Count > 0)
					this.strip.Items.Add(new ToolStripSeparator());
				ToolStripItem item = CreateItem(button);
				if (i < this.buttonOffsets.Length)
					item.Margin = new Padding(item.Margin.Left + this.buttonOffsets[i], item.Margin.Top, item.Margin.Right, item.Margin.Bottom);
				item.Tag = button;
				this.strip.Items.Add(item);
			}
			this.UpdateState();
		}

		private ToolStripItem CreateItem(Button button)
		{
			switch (button)
			{
				case Button.StyleName:
					return this.CreateCombo(button, 90, TextControl.StyleNames);
				case Button.FontName:
					string[] names = Array.ConvertAll(FontFamily.Families, delegate(FontFamily f) { return f.Name; });
					return this.CreateCombo(button, 130, names);
				case Button.FontSize:
					return this.CreateCombo(button, 45, new string[] { "8", "9", "10", "11", "12", "14", "16", "18", "20", "24", "28", "36", "48", "72" });
				case Button.Zoom:
					return this.CreateCombo(button, 60, new string[] { "25%", "50%", "75%", "100%", "150%", "200%", "300%" });
			}
			ToolStripButton item = new ToolStripButton();
			item.ToolTipText = button.ToString();
			item.Click += delegate { this.Act(button); };
			FontStyle style = FontStyle.Regular;
			switch (button)
			{
				case Button.Bold: item.Text = "B"; style = FontStyle.Bold; break;
				case Button.Italic: item.Text = "I"; style = FontStyle.Italic; break;
				case Button.Underline: item.Text = "U"; style = FontStyle.Underline; break;
				case Button.Strikethrough: item.Text = "S"; style = FontStyle.Strikeout; break;
				case Button.NumberedList: item.Text = "1."; break;
				case Button.BulletList: item.Text = "\u2022"; break;
				case Button.TextColor: item.Text = "A"; item.ForeColor = Color.Red; break;
				case Button.IncreaseIndent: item.Text = "Indent"; break;
				case Button.DecreaseIndent: item.Text = "Outdent"; break;
				case Button.LineSpacing: item.Text = "Spacing"; break;
				case Button.ParagraphFrame: item.Text = "Frame"; break;
				case Button.AlignLeft:
				case Button.AlignCenter:
				case Button.AlignRight:
				case Button.AlignBlock:
					item.Image = AlignGlyph(button);
					item.DisplayStyle = ToolStripItemDisplayStyle.Image;
					break;
				default: item.Text = button.ToString(); break;
			}
			item.Font = new Font(this.strip.Font, style);
			return item;
		}

		private ToolStripComboBox CreateCombo(Button button, int width, string[] items)
		{
			ToolStripComboBox combo = new ToolStripComboBox();
			combo.ToolTipText = button.ToString();
			combo.AutoSize = false;
			combo.Width = width;
			combo.Items.AddRange(items);
			if (button == Button.StyleName)
				combo.DropDownStyle = ComboBoxStyle.DropDownList;
			combo.SelectedIndexChanged += delegate { this.ComboChanged(combo, button); };
			combo.KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Enter)
					this.ComboChanged(combo, button);
			};
			return combo;
		}

		/// <summary>Four lines aligned as the button's alignment, on a 16 x 16 glyph.</summary>
		private static Bitmap AlignGlyph(Button button)
		{
			Bitmap bmp = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				int[] widths = { 14, 9, 14, 9 };
				for (int l = 0; l < 4; l++)
				{
					int w = button == Button.AlignBlock ? 14 : widths[l];
					int x = button == Button.AlignRight ? 15 - w : button == Button.AlignCenter ? (16 - w) / 2 : 1;
					g.DrawLine(Pens.Black, x, 2 + 4 * l, x + w - 1, 2 + 4 * l);
				}
			}
			return bmp;
		}

		private void ComboChanged(ToolStripComboBox combo, Button button)
		{
			TextControl tx = this.textControl;
			if (this.updating || tx == null)
				return;
			string value = combo.Text.TrimEnd('%');
			float number;
			bool isNumber = float.TryParse(value, out number) && number > 0;
			switch (button)
			{
				case Button.StyleName:
					tx.ApplyStyle(combo.SelectedIndex);
					break;
				case Button.FontName:
					if (value.Length > 0)
						tx.ChangeFont(delegate(Font f) { return new Font(value, f.Size, f.Style); });
					break;
				case Button.FontSize:
					if (isNumber)
						tx.ChangeFont(delegate(Font f) { return new Font(f.FontFamily, number, f.Style); });
					break;
				case Button.Zoom:
					if (isNumber)
						tx.ZoomFactor = (int)number;
					break;
			}
			tx.Focus();
		}

		private void Act(Button button)
		{
			TextControl tx = this.textControl;
			if (tx == null)
				return;
			ListFormat list = tx.Selection.ListFormat;
			switch (button)
			{
				case Button.New: tx.NewDocument(); break;
				case Button.Open: tx.LoadFile(true); break;
				case Button.Save:
					SaveSettings settings = new SaveSettings();
					settings.PageMargins = tx.PageMargins;
					settings.PageSize = tx.PageSize;
					tx.Save(StreamType.All, settings);
					break;
				case Button.Cut: tx.Cut(); break;
				case Button.Copy: tx.Copy(); break;
				case Button.Paste: tx.Paste(); break;
				case Button.Undo: tx.Undo(); break;
				case Button.Redo: tx.Redo(); break;
				case Button.Bold: tx.ToggleStyle(FontStyle.Bold); break;
				case Button.Italic: tx.ToggleStyle(FontStyle.Italic); break;
				case Button.Underline: tx.ToggleStyle(FontStyle.Underline); break;
				case Button.Strikethrough: tx.ToggleStyle(FontStyle.Strikeout); break;
				case Button.NumberedList: list.Type = list.Type == ListType.Numbered ? ListType.NoList : ListType.Numbered; break;
				case Button.BulletList: list.Type = list.Type == ListType.Bulleted ? ListType.NoList : ListType.Bulleted; break;
				case Button.AlignLeft:
				// The block button sets left alignment in this stub, unlike TX Text Control, which
				// justifies the selected paragraphs.
				case Button.AlignBlock: tx.Alignment = HorizontalAlignment.Left; break;
				case Button.AlignCenter: tx.Alignment = HorizontalAlignment.Center; break;
				case Button.AlignRight: tx.Alignment = HorizontalAlignment.Right; break;
				case Button.IncreaseIndent: tx.ShiftParagraphs(1); break;
				case Button.DecreaseIndent: tx.ShiftParagraphs(-1); break;
				case Button.LineSpacing:
				case Button.ParagraphFrame: tx.ParagraphFormatDialog(); break;
				case Button.TextColor:
					using (ColorDialog dlg = new ColorDialog())
					{
						dlg.Color = tx.Selection.ForeColor;
						if (dlg.ShowDialog(this.FindForm()) == DialogResult.OK)
							tx.Selection.ForeColor = dlg.Color;
					}
					break;
			}
			tx.Focus();
			this.UpdateState();
		}

		/// <summary>Shows the formatting at the input position on the buttons and lists.</summary>
		internal void UpdateState()
		{
			TextControl tx = this.textControl;
			if (tx == null)
				return;
			Font font = null;
			try
			{
				font = tx.StartFont();
			}
			catch (NullReferenceException)
			{
				// Mono's box reads a selection end it has not yet moved while it splits a line for
				// Enter; the state is shown again at the next input position change.
			}
			HorizontalAlignment align = tx.Alignment;
			ListType listType = tx.Selection.ListFormat.Type;
			this.updating = true;
			foreach (ToolStripItem item in this.strip.Items)
			{
				ToolStripButton b = item as ToolStripButton;
				ToolStripComboBox combo = item as ToolStripComboBox;
				if (!(item.Tag is Button))
					continue;
				switch ((Button)item.Tag)
				{
					case Button.Bold: b.Checked = font != null && font.Bold; break;
					case Button.Italic: b.Checked = font != null && font.Italic; break;
					case Button.Underline: b.Checked = font != null && font.Underline; break;
					case Button.Strikethrough: b.Checked = font != null && font.Strikeout; break;
					// Block alignment is never shown as checked here, because this stub keeps no
					// justified alignment; in TX Text Control the block button is checked for
					// justified paragraphs.
					case Button.AlignLeft: b.Checked = align == HorizontalAlignment.Left; break;
					case Button.AlignCenter: b.Checked = align == HorizontalAlignment.Center; break;
					case Button.AlignRight: b.Checked = align == HorizontalAlignment.Right; break;
					case Button.NumberedList: b.Checked = listType == ListType.Numbered; break;
					case Button.BulletList: b.Checked = listType == ListType.Bulleted; break;
					case Button.FontName: combo.Text = font == null ? "" : font.Name; break;
					case Button.FontSize: combo.Text = font == null ? "" : font.SizeInPoints.ToString("0.#"); break;
					case Button.Zoom: combo.Text = tx.ZoomFactor + "%"; break;
				}
			}
			this.updating = false;
		}
	}

	/// <summary>A ruler strip marked in inches.</summary>
	public class RulerBar : Control
	{
		public RulerBar()
		{
			this.SetStyle(ControlStyles.Selectable, false);
			this.BackColor = SystemColors.Window;
		}

		/// <summary>
		/// This stub's ruler only draws inch ticks, is bound to no TextControl and takes no mouse
		/// input, unlike TX Text Control's RulerBar, which shows the paragraph indents and tab
		/// stops and lets the user drag them.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			float dpi = e.Graphics.DpiX;
			for (int i = 1; i * dpi / 8 < this.Width; i++)
			{
				float x = i * dpi / 8;
				int h = i % 8 == 0 ? 0 : i % 4 == 0 ? this.Height / 3 : i % 2 == 0 ? this.Height / 2 : this.Height * 2 / 3;
				if (i % 8 == 0)
					e.Graphics.DrawString((i / 8).ToString(), this.Font, SystemBrushes.ControlText, x - 4, 2);
				else
					e.Graphics.DrawLine(SystemPens.ControlText, x, h, x, this.Height - 3);
			}
			e.Graphics.DrawLine(SystemPens.ControlDark, 0, this.Height - 1, this.Width, this.Height - 1);
		}
	}

	/// <summary>A status line showing the line and column of the input position.</summary>
	public class StatusBar : Control
	{
		private TextControl textControl;

		public StatusBar()
		{
			this.SetStyle(ControlStyles.Selectable, false);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
		}

		internal void Bind(TextControl textControl)
		{
			this.textControl = textControl;
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, this.Width, 0);
			if (this.textControl == null)
				return;
			string text = this.textControl.Box.Text;
			int position = Math.Min(this.textControl.Box.SelectionStart, text.Length);
			int line = 1;
			for (int i = text.IndexOf('\n'); i >= 0 && i < position; i = text.IndexOf('\n', i + 1))
				line++;
			int column = position - (position == 0 ? 0 : text.LastIndexOf('\n', position - 1) + 1) + 1;
			string status = "Line " + line + "    Column " + column + "    " + this.textControl.ZoomFactor + "%";
			TextRenderer.DrawText(e.Graphics, status, this.Font, new Rectangle(4, 1, this.Width - 8, this.Height - 1),
				SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
		}
	}
}
