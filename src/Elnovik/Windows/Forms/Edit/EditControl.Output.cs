using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace Elnovik.Windows.Forms.Edit
{
	/// <summary>
	/// The editor's dialogs (go to, find and replace, insert file, save as) and its output: the
	/// coloured code as RTF, as HTML and on the printer.
	/// </summary>
	public partial class EditControl
	{
		/// <summary>Asks for a line number (1 to the line count) and moves the caret there.</summary>
		public void GoTo()
		{
			using (GoToDialog dialog = new GoToDialog(this.CurrentLine, this.lineStarts.Length))
			{
				if (dialog.ShowDialog(this.FindForm()) == DialogResult.OK)
				{
					this.GoToLine(dialog.Line);
					this.box.Focus();
				}
			}
		}

		/// <summary>Shows the find dialog, with the replace part when replace is true.</summary>
		public void FindAndReplace(bool replace)
		{
			if (this.findDialog == null || this.findDialog.IsDisposed)
			{
				this.findDialog = new FindDialog(this);
			}
			string selected = this.SelectedText;
			this.findDialog.Prepare(replace, selected.Length > 0 && selected.IndexOf('\n') < 0 ? selected : null);
			if (!this.findDialog.Visible)
			{
				Form owner = this.FindForm();
				if (owner != null)
				{
					this.findDialog.Show(owner);
				}
				else
				{
					this.findDialog.Show();
				}
			}
			this.findDialog.Activate();
		}

		/// <summary>Asks for a file and inserts its text at the caret.</summary>
		public void InsertFile()
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Title = "Insert File";
				dialog.Filter = "All Files (*.*)|*.*";
				if (ShowCommonDialog(dialog, this.FindForm()) != DialogResult.OK)
				{
					return;
				}
				try
				{
					string s = this.TextEncoding != null ? File.ReadAllText(dialog.FileName, this.TextEncoding) : File.ReadAllText(dialog.FileName);
					this.ReplaceSelection(Normalize(s));
				}
				catch (Exception ex)
				{
					MessageBox.Show(this.FindForm(), ex.Message, "Insert File", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>Saves the code with its colours as RTF or HTML, as the chosen file type says.</summary>
		public void SaveAs()
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Title = "Save As";
				dialog.Filter = "Rich Text Format (*.rtf)|*.rtf|HTML Document (*.html)|*.html";
				dialog.DefaultExt = "rtf";
				dialog.AddExtension = true;
				if (ShowCommonDialog(dialog, this.FindForm()) != DialogResult.OK)
				{
					return;
				}
				try
				{
					string ext = Path.GetExtension(dialog.FileName).ToLowerInvariant();
					if (ext == ".html" || ext == ".htm" || (ext != ".rtf" && dialog.FilterIndex == 2))
					{
						Encoding encoding = this.TextEncoding ?? new UTF8Encoding(false);
						File.WriteAllText(dialog.FileName, this.BuildHtml(Path.GetFileNameWithoutExtension(dialog.FileName), encoding), encoding);
					}
					else
					{
						File.WriteAllText(dialog.FileName, this.BuildRtf(), Encoding.ASCII);
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(this.FindForm(), ex.Message, "Save As", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		public void Print()
		{
			using (PrintDocument document = this.CreatePrintDocument())
			using (PrintDialog dialog = new PrintDialog())
			{
				dialog.Document = document;
				dialog.UseEXDialog = true;
				try
				{
					if (ShowCommonDialog(dialog, this.FindForm()) == DialogResult.OK)
					{
						document.Print();
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(this.FindForm(), ex.Message, "Print", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		public void PrintPreview()
		{
			if (PrinterSettings.InstalledPrinters.Count == 0)
			{
				using (PagePreviewForm preview = new PagePreviewForm(this.RenderPages()))
				{
					preview.ShowDialog(this.FindForm());
				}
				return;
			}
			using (PrintDocument document = this.CreatePrintDocument())
			using (PrintPreviewDialog dialog = new PrintPreviewDialog())
			{
				dialog.Document = document;
				dialog.Size = new Size(800, 600);
				try
				{
					dialog.ShowDialog(this.FindForm());
				}
				catch (Exception ex)
				{
					MessageBox.Show(this.FindForm(), ex.Message, "Print Preview", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private static DialogResult ShowCommonDialog(CommonDialog dialog, Form owner)
		{
			return owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
		}

		#region Find and replace (used by FindDialog)

		/// <summary>Selects the next match after the selection, wrapping to the start; false when there is none.</summary>
		internal bool FindNext(string what, bool matchCase)
		{
			what = Normalize(what ?? "");
			if (what.Length == 0)
			{
				return false;
			}
			StringComparison comparison = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			int from = Math.Min(this.box.SelectionStart + this.SelLength(), this.text.Length);
			int at = this.text.IndexOf(what, from, comparison);
			if (at < 0)
			{
				at = this.text.IndexOf(what, 0, comparison);
			}
			if (at < 0)
			{
				return false;
			}
			this.SelectRange(at, what.Length);
			this.box.ScrollToCaret();
			return true;
		}

		/// <summary>Replaces the selection when it is a match, then finds the next one.</summary>
		internal bool ReplaceNext(string what, string with, bool matchCase)
		{
			what = Normalize(what ?? "");
			StringComparison comparison = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			if (what.Length > 0 && this.SelLength() == what.Length
				&& string.Compare(this.text, this.box.SelectionStart, what, 0, what.Length, comparison) == 0)
			{
				this.ReplaceSelection(Normalize(with ?? ""));
			}
			return this.FindNext(what, matchCase);
		}

		/// <summary>Replaces every match as one undo step and returns how many there were.</summary>
		internal int ReplaceAll(string what, string with, bool matchCase)
		{
			what = Normalize(what ?? "");
			with = Normalize(with ?? "");
			if (what.Length == 0 || this.box.ReadOnly)
			{
				return 0;
			}
			StringComparison comparison = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			StringBuilder sb = new StringBuilder();
			int first = -1;
			int end = 0;
			int count = 0;
			for (int at = this.text.IndexOf(what, 0, comparison); at >= 0; at = this.text.IndexOf(what, end, comparison))
			{
				if (first < 0)
				{
					first = at;
				}
				else
				{
					sb.Append(this.text, end, at - end);
				}
				sb.Append(with);
				end = at + what.Length;
				count++;
			}
			if (count > 0)
			{
				this.ReplaceRange(first, end - first, sb.ToString());
			}
			return count;
		}

		#endregion

		#region Output

		/// <summary>A line cut into (text, colour) pieces.</summary>
		private List<KeyValuePair<string, Color>> Segments(int line, Color plain)
		{
			List<KeyValuePair<string, Color>> list = new List<KeyValuePair<string, Color>>();
			int start = this.lineStarts[line];
			int length = this.LineLength(line);
			int pos = 0;
			foreach (Token t in this.lineTokens[line])
			{
				if (t.Start > pos)
				{
					list.Add(new KeyValuePair<string, Color>(this.text.Substring(start + pos, t.Start - pos), plain));
				}
				list.Add(new KeyValuePair<string, Color>(this.text.Substring(start + t.Start, t.Length), this.ColorOf(t.Kind)));
				pos = t.Start + t.Length;
			}
			if (pos < length)
			{
				list.Add(new KeyValuePair<string, Color>(this.text.Substring(start + pos, length - pos), plain));
			}
			return list;
		}

		/// <summary>The text with its font and colours as RTF; the box shows it, SaveAs writes it.</summary>
		private string BuildRtf()
		{
			Color[] colors = { this.ForeColor, KeywordColor, CommentColor, StringColor };
			StringBuilder sb = new StringBuilder();
			sb.Append(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fmodern ").Append(this.FontName()).Append(";}}{\\colortbl ;");
			foreach (Color c in colors)
			{
				sb.Append("\\red").Append(c.R).Append("\\green").Append(c.G).Append("\\blue").Append(c.B).Append(';');
			}
			sb.Append("}\\f0\\fs").Append((int)Math.Round(this.Font.SizeInPoints * 2));
			sb.Append(this.Font.Bold ? "\\b" : "").Append(this.Font.Italic ? "\\i" : "").Append(' ');
			for (int line = 0; line < this.lineStarts.Length; line++)
			{
				int current = -1;
				foreach (KeyValuePair<string, Color> segment in this.Segments(line, this.ForeColor))
				{
					int index = Array.IndexOf(colors, segment.Value) + 1;
					if (index != current)
					{
						sb.Append("\\cf").Append(index).Append(' ');
						current = index;
					}
					foreach (char ch in segment.Key)
					{
						if (ch == '\\' || ch == '{' || ch == '}')
						{
							sb.Append('\\').Append(ch);
						}
						else if (ch == '\t')
						{
							sb.Append("\\tab ");
						}
						else if (ch > 127)
						{
							sb.Append("\\u").Append((short)ch).Append('?');
						}
						else
						{
							sb.Append(ch);
						}
					}
				}
				if (line + 1 < this.lineStarts.Length)
				{
					sb.Append("\\par\n");
				}
			}
			sb.Append('}');
			return sb.ToString();
		}

		/// <summary>The font name as asked for (Mono's Font.Name gives the substitute it found).</summary>
		private string FontName()
		{
			return string.IsNullOrEmpty(this.Font.OriginalFontName) ? this.Font.Name : this.Font.OriginalFontName;
		}

		private static string HtmlColor(Color c)
		{
			return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
		}

		private string BuildHtml(string title, Encoding encoding)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<!DOCTYPE html>\n<html>\n<head>\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=").Append(encoding.WebName).Append("\">\n");
			sb.Append("<title>").Append(WebUtility.HtmlEncode(title)).Append("</title>\n</head>\n");
			sb.Append("<body style=\"background-color:").Append(HtmlColor(this.BackColor)).Append("\">\n");
			sb.Append("<pre style=\"font-family:'").Append(this.FontName()).Append("', monospace; font-size:").Append(this.Font.SizeInPoints.ToString(System.Globalization.CultureInfo.InvariantCulture));
			sb.Append("pt; color:").Append(HtmlColor(this.ForeColor)).Append("; tab-size:").Append(this.tabSize).Append("\">");
			for (int line = 0; line < this.lineStarts.Length; line++)
			{
				foreach (KeyValuePair<string, Color> segment in this.Segments(line, this.ForeColor))
				{
					if (segment.Value == this.ForeColor)
					{
						sb.Append(WebUtility.HtmlEncode(segment.Key));
					}
					else
					{
						sb.Append("<span style=\"color:").Append(HtmlColor(segment.Value)).Append("\">").Append(WebUtility.HtmlEncode(segment.Key)).Append("</span>");
					}
				}
				if (line + 1 < this.lineStarts.Length)
				{
					sb.Append('\n');
				}
			}
			sb.Append("</pre>\n</body>\n</html>\n");
			return sb.ToString();
		}

		/// <summary>Prints the code in the editor's font, coloured, tabs expanded, long lines cut at the margin.</summary>
		private PrintDocument CreatePrintDocument()
		{
			PrintDocument document = new PrintDocument();
			document.DocumentName = "Code";
			int next = 0;
			document.BeginPrint += delegate { next = 0; };
			document.PrintPage += delegate(object sender, PrintPageEventArgs e)
			{
				e.HasMorePages = this.DrawPage(e.Graphics, e.MarginBounds, ref next, PrintScale(document));
			};
			return document;
		}

		/// <summary>
		/// Mono's printer graphics measures and clips in hundredths of an inch, as the margins are
		/// given, but draws in points, so drawing is scaled by 72/100 there once the clip is set.
		/// A preview draws as it measures.
		/// </summary>
		private static float PrintScale(PrintDocument document)
		{
			return Type.GetType("Mono.Runtime") != null && !document.PrintController.IsPreview ? 0.72f : 1f;
		}

		/// <summary>
		/// The pages as 850 x 1100 bitmaps at 100 dpi (a Letter page, 1 inch margins), for the
		/// preview on a machine without a printer, where the printing classes refuse to preview.
		/// </summary>
		private List<Bitmap> RenderPages()
		{
			List<Bitmap> pages = new List<Bitmap>();
			int next = 0;
			bool more = true;
			while (more)
			{
				Bitmap page = new Bitmap(850, 1100);
				page.SetResolution(100, 100);
				using (Graphics g = Graphics.FromImage(page))
				{
					g.Clear(Color.White);
					more = this.DrawPage(g, new RectangleF(100, 100, 650, 900), ref next, 1f);
				}
				pages.Add(page);
			}
			return pages;
		}

		/// <summary>Draws the lines from next on that fit the area, scaled by scale after the area is
		/// clipped; true while lines remain.</summary>
		private bool DrawPage(Graphics g, RectangleF area, ref int next, float scale)
		{
			float lh = this.Font.GetHeight(g);
			float y = area.Top;
			int printed = 0;
			using (StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone())
			{
				format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
				g.SetClip(area);
				g.ScaleTransform(scale, scale);
				while (next < this.lineStarts.Length && (printed == 0 || y + lh <= area.Bottom))
				{
					float x = area.Left;
					int column = 0;
					foreach (KeyValuePair<string, Color> segment in this.Segments(next, Color.Black))
					{
						StringBuilder sb = new StringBuilder();
						foreach (char ch in segment.Key)
						{
							if (ch == '\t')
							{
								int n = this.tabSize - column % this.tabSize;
								sb.Append(' ', n);
								column += n;
							}
							else
							{
								sb.Append(ch);
								column++;
							}
						}
						string s = sb.ToString();
						using (Brush brush = new SolidBrush(segment.Value))
						{
							g.DrawString(s, this.Font, brush, x, y, format);
						}
						x += g.MeasureString(s, this.Font, PointF.Empty, format).Width;
					}
					y += lh;
					next++;
					printed++;
				}
				g.ResetClip();
				g.ResetTransform();
			}
			return next < this.lineStarts.Length;
		}

		#endregion
	}
}
