// Stand-in for the TX Text Control library (TXTextControl): the word processor control, a
// container holding a RichTextBox. Text, selection, RTF save/load, clipboard, undo/redo, character
// formatting, alignment, lists, find/replace and printing work on the inner box. Tables, images,
// headers/footers, PDF export and view modes are not rebuilt (see Document.cs).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TXTextControl
{
	public class TextControl : Control
	{
		internal static readonly string[] StyleNames = { "Normal", "Heading 1", "Heading 2", "Heading 3" };
		private RichTextBox box;
		private Selection selection;
		private TableCollection tables;
		private ImageCollection images = new ImageCollection();
		private HeaderFooterCollection headersAndFooters = new HeaderFooterCollection();
		private Size pageSize = new Size(850, 1100);
		private PageMargins pageMargins = new PageMargins(100, 100, 100, 100);
		private ButtonBar buttonBar;
		private RulerBar rulerBar;
		private StatusBar statusBar;
		private ViewMode viewMode = ViewMode.Normal;
		private FindDialog findDialog;
		private int updating;
		private List<Snapshot> undoSteps = new List<Snapshot>();
		private List<Snapshot> redoSteps = new List<Snapshot>();
		private Snapshot current;
		private bool typing;
		private DateTime lastTyping;
		internal NumberFormat ListNumberFormat = NumberFormat.ArabicNumbers;
		internal int ListLeftIndent;
		internal int ListHangingIndent = 360;

		public TextControl()
		{
			this.box = new InnerBox(this);
			this.box.Dock = DockStyle.Fill;
			this.box.HideSelection = false;
			this.box.SelectionChanged += delegate { this.OnInputPositionChanged(); };
			this.box.TextChanged += delegate
			{
				if (this.updating == 0)
					this.Record(true);
			};
			this.box.GotFocus += delegate(object sender, EventArgs e) { base.OnGotFocus(e); };
			this.box.LostFocus += delegate(object sender, EventArgs e) { base.OnLostFocus(e); };
			this.box.MouseDown += delegate(object sender, MouseEventArgs e) { this.OnMouseDown(this.Translate(e)); };
			this.box.MouseUp += delegate(object sender, MouseEventArgs e) { this.OnMouseUp(this.Translate(e)); };
			this.selection = new Selection(this);
			this.tables = new TableCollection(this);
			this.Controls.Add(this.box);
			this.BackColor = SystemColors.Window;
			this.current = this.TakeSnapshot();
		}

		/// <summary>The inner box; the undo and clipboard keys go to the control's own methods.</summary>
		private class InnerBox : RichTextBox
		{
			private TextControl owner;

			public InnerBox(TextControl owner)
			{
				this.owner = owner;
			}

			/// <summary>After each paint (WM_PAINT) the spell checker's marks are drawn over the text.</summary>
			protected override void WndProc(ref Message m)
			{
				base.WndProc(ref m);
				if (m.Msg == 0x000F && this.owner.PaintOver != null)
				{
					using (Graphics g = this.CreateGraphics())
						this.owner.PaintOver(this, new PaintEventArgs(g, this.ClientRectangle));
				}
			}

			protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
			{
				if (keyData == (Keys.Control | Keys.Z))
					this.owner.Undo();
				else if (keyData == (Keys.Control | Keys.Y))
					this.owner.Redo();
				else if (keyData == (Keys.Control | Keys.C))
					this.owner.Copy();
				else if (keyData == (Keys.Control | Keys.X))
					this.owner.Cut();
				else if (keyData == (Keys.Control | Keys.V))
					this.owner.Paste();
				else
					return base.ProcessCmdKey(ref msg, keyData);
				return true;
			}
		}

		internal RichTextBox Box
		{
			get { return this.box; }
		}

		/// <summary>Draws over the inner box after it has painted itself (RapidSpell's as-you-type marks).</summary>
		internal PaintEventHandler PaintOver;

		#region Events
#pragma warning disable 67
		/// <summary>Raised when a header or footer is activated; the stand-in has none.</summary>
		public event HeaderFooterEventHandler HeaderFooterActivated;
		public event HeaderFooterEventHandler HeaderFooterDeactivated;
#pragma warning restore 67
		/// <summary>Raised when the input position or selection changes.</summary>
		public event EventHandler InputPositionChanged;

		private void OnInputPositionChanged()
		{
			if (this.updating > 0)
				return;
			if (this.statusBar != null)
				this.statusBar.Invalidate();
			if (this.buttonBar != null)
				this.buttonBar.UpdateState();
			if (this.InputPositionChanged != null)
				this.InputPositionChanged(this, EventArgs.Empty);
		}

		private MouseEventArgs Translate(MouseEventArgs e)
		{
			return new MouseEventArgs(e.Button, e.Clicks, e.X + this.box.Left, e.Y + this.box.Top, e.Delta);
		}

		/// <summary>Focus always goes on to the inner box, which raises this control's GotFocus.</summary>
		protected override void OnGotFocus(EventArgs e)
		{
			this.box.Focus();
		}

		protected override void OnLostFocus(EventArgs e)
		{
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			this.box.Font = this.Font;
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			this.box.BackColor = this.BackColor;
		}

		protected override void OnContextMenuStripChanged(EventArgs e)
		{
			base.OnContextMenuStripChanged(e);
			this.box.ContextMenuStrip = this.ContextMenuStrip;
		}

		protected override void OnContextMenuChanged(EventArgs e)
		{
			base.OnContextMenuChanged(e);
			this.box.ContextMenu = this.ContextMenu;
		}
		#endregion

		#region Focus, text and state
		public new bool Focus()
		{
			return this.box.Focus();
		}

		public override bool Focused
		{
			get { return this.box.Focused || base.Focused; }
		}

		/// <summary>The text with CR LF line ends.</summary>
		public override string Text
		{
			get { return this.box == null ? base.Text : ToCrLf(this.box.Text); }
			set
			{
				if (this.box == null)
					base.Text = value;
				else
				{
					this.updating++;
					this.box.Text = FromCrLf(value);
					this.updating--;
					this.ResetUndo();
				}
			}
		}

		public Selection Selection
		{
			get { return this.selection; }
		}

		public bool HideSelection
		{
			get { return this.box.HideSelection; }
			set { this.box.HideSelection = value; }
		}

		public EditMode EditMode
		{
			get { return this.box.ReadOnly ? EditMode.ReadOnly : EditMode.Edit; }
			set
			{
				this.box.ReadOnly = value == EditMode.ReadOnly;
				this.box.BackColor = this.BackColor;
			}
		}

		/// <summary>Kept as state: the stand-in always shows the text as a continuous page.</summary>
		public ViewMode ViewMode
		{
			get { return this.viewMode; }
			set { this.viewMode = value; }
		}

		/// <summary>Zoom in percent, shown on the bars (Mono's box draws the text unzoomed).</summary>
		public int ZoomFactor
		{
			get { return (int)Math.Round(this.box.ZoomFactor * 100); }
			set
			{
				this.box.ZoomFactor = value / 100f;
				this.OnInputPositionChanged();
			}
		}

		/// <summary>Page size in hundredths of an inch (US Letter by default).</summary>
		public Size PageSize
		{
			get { return this.pageSize; }
			set { this.pageSize = value; }
		}

		/// <summary>Page margins in hundredths of an inch.</summary>
		public PageMargins PageMargins
		{
			get { return this.pageMargins; }
			set { this.pageMargins = value; }
		}

		public RulerBar RulerBar
		{
			get { return this.rulerBar; }
			set { this.rulerBar = value; }
		}

		public ButtonBar ButtonBar
		{
			get { return this.buttonBar; }
			set
			{
				this.buttonBar = value;
				if (value != null)
					value.Bind(this);
			}
		}

		public StatusBar StatusBar
		{
			get { return this.statusBar; }
			set
			{
				this.statusBar = value;
				if (value != null)
					value.Bind(this);
			}
		}

		public TableCollection Tables { get { return this.tables; } }
		public ImageCollection Images { get { return this.images; } }
		public HeaderFooterCollection HeadersAndFooters { get { return this.headersAndFooters; } }

		public bool CanCopy { get { return this.box.SelectionLength > 0; } }
		public bool CanUndo { get { return this.undoSteps.Count > 0; } }
		public bool CanRedo { get { return this.redoSteps.Count > 0; } }

		public bool CanPaste
		{
			get
			{
				if (this.box.ReadOnly)
					return false;
				try
				{
					return Clipboard.ContainsText() || Clipboard.ContainsData(DataFormats.Rtf);
				}
				catch (Exception)
				{
					return false;
				}
			}
		}
		#endregion

		#region Undo
		/// <summary>The content (as RTF) and selection at one step of the undo history.</summary>
		private class Snapshot
		{
			public string Rtf;
			public int Start, Length;
		}

		private Snapshot TakeSnapshot()
		{
			Snapshot snapshot = new Snapshot();
			snapshot.Rtf = this.GetRtf();
			snapshot.Start = this.box.SelectionStart;
			snapshot.Length = this.box.SelectionLength;
			return snapshot;
		}

		/// <summary>
		/// Runs a change of the text or its formatting as one undo step. Mono's own undo of
		/// programmatic changes damages the text, so the control keeps its own history.
		/// </summary>
		internal void Change(Action action)
		{
			this.updating++;
			try
			{
				action();
			}
			finally
			{
				this.updating--;
				if (this.updating == 0)
				{
					this.Record(false);
					this.OnInputPositionChanged();
				}
			}
		}

		/// <summary>Adds the state before a change to the history; typing within two seconds of the
		/// last typed change joins that step.</summary>
		private void Record(bool typed)
		{
			Snapshot now = this.TakeSnapshot();
			if (now.Rtf == this.current.Rtf)
				return;
			if (!typed || !this.typing || DateTime.Now - this.lastTyping > TimeSpan.FromSeconds(2))
			{
				this.undoSteps.Add(this.current);
				if (this.undoSteps.Count > 100)
					this.undoSteps.RemoveAt(0);
			}
			this.redoSteps.Clear();
			this.typing = typed;
			this.lastTyping = DateTime.Now;
			this.current = now;
		}

		private void ResetUndo()
		{
			this.undoSteps.Clear();
			this.redoSteps.Clear();
			this.typing = false;
			this.current = this.TakeSnapshot();
		}

		private void Restore(List<Snapshot> from, List<Snapshot> to)
		{
			if (from.Count == 0)
				return;
			Snapshot step = from[from.Count - 1];
			from.RemoveAt(from.Count - 1);
			to.Add(this.current);
			this.updating++;
			this.box.Rtf = step.Rtf;
			SelectRange(this.box, step.Start, step.Length);
			this.updating--;
			this.current = step;
			this.typing = false;
			this.OnInputPositionChanged();
		}

		public void Undo()
		{
			this.Restore(this.undoSteps, this.redoSteps);
		}

		public void Redo()
		{
			this.Restore(this.redoSteps, this.undoSteps);
		}
		#endregion

		#region Editing
		/// <summary>Puts the selection on the clipboard as RTF (written here, see GetRtf) and text.</summary>
		public void Copy()
		{
			if (this.box.SelectionLength == 0)
				return;
			DataObject data = new DataObject();
			try
			{
				data.SetData(DataFormats.Rtf, this.WriteRtf(this.box.SelectionStart, this.box.SelectionStart + this.box.SelectionLength));
			}
			catch (Exception)
			{
			}
			data.SetData(DataFormats.UnicodeText, ToCrLf(this.box.SelectedText));
			Clipboard.SetDataObject(data, true);
		}

		public void Cut()
		{
			if (this.box.ReadOnly || this.box.SelectionLength == 0)
				return;
			this.Copy();
			this.Change(delegate { this.box.SelectedText = ""; });
		}

		public void Paste()
		{
			if (this.box.ReadOnly)
				return;
			IDataObject data = Clipboard.GetDataObject();
			if (data == null)
				return;
			this.Change(delegate
			{
				if (data.GetDataPresent(DataFormats.Rtf))
					this.InsertRtf((string)data.GetData(DataFormats.Rtf));
				else if (data.GetDataPresent(DataFormats.UnicodeText))
					this.box.SelectedText = FromCrLf((string)data.GetData(DataFormats.UnicodeText));
				else if (data.GetDataPresent(DataFormats.Text))
					this.box.SelectedText = FromCrLf((string)data.GetData(DataFormats.Text));
			});
		}
		/// <summary>
		/// Puts RTF in place of the selection, the input position after it. Mono's SelectedRtf
		/// moves a closing paragraph end past the rest of the line (at the end of the text it
		/// leaves the line unsplit), so the RTF is read into a box of its own and its text and
		/// formatting are copied over.
		/// </summary>
		private void InsertRtf(string rtf)
		{
			using (RichTextBox from = new RichTextBox())
			{
				from.Rtf = rtf;
				string text = from.Text;
				int at = this.box.SelectionStart;
				this.box.SelectedText = text;
				for (int i = 0, end; i < text.Length; i = end)
				{
					SelectRange(from, i, 1);
					Font font = from.SelectionFont;
					Color color = from.SelectionColor;
					for (end = i + 1; end < text.Length; end++)
					{
						SelectRange(from, end, 1);
						if (!object.Equals(from.SelectionFont, font) || from.SelectionColor != color)
							break;
					}
					SelectRange(this.box, at + i, end - i);
					this.box.SelectionFont = font;
					this.box.SelectionColor = color;
				}
				for (int p = 0; p < text.Length; p = text.IndexOf('\n', p) + 1)
				{
					SelectRange(from, p, 0);
					SelectRange(this.box, at + p, 0);
					this.box.SelectionAlignment = from.SelectionAlignment;
					if (text.IndexOf('\n', p) < 0)
						break;
				}
				SelectRange(this.box, at + text.Length, 0);
			}
		}

		public void SelectAll() { this.box.SelectAll(); }

		/// <summary>
		/// Deletes the selection. A read-only control (a viewer, which cannot be edited) is
		/// emptied instead, as the program's viewers expect.
		/// </summary>
		public void Clear()
		{
			if (this.box.ReadOnly)
				this.Text = "";
			else if (this.box.SelectionLength > 0)
				this.Change(delegate { this.box.SelectedText = ""; });
		}

		public void Find()
		{
			this.ShowFindDialog(false);
		}

		public void Replace()
		{
			this.ShowFindDialog(true);
		}

		private void ShowFindDialog(bool replace)
		{
			if (this.findDialog == null || this.findDialog.IsDisposed)
				this.findDialog = new FindDialog(this);
			this.findDialog.ReplaceMode = replace && !this.box.ReadOnly;
			if (!this.findDialog.Visible)
				this.findDialog.Show(this.FindForm());
			this.findDialog.Activate();
		}

		/// <summary>Selects the next match after the selection, wrapping at the end.</summary>
		internal bool FindNext(string what, bool matchCase)
		{
			if (string.IsNullOrEmpty(what))
				return false;
			string text = this.box.Text;
			what = FromCrLf(what);
			StringComparison cmp = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			int from = Math.Min(text.Length, this.box.SelectionStart + this.box.SelectionLength);
			int at = text.IndexOf(what, from, cmp);
			if (at < 0)
				at = text.IndexOf(what, 0, cmp);
			if (at < 0)
				return false;
			SelectRange(this.box, at, what.Length);
			this.box.ScrollToCaret();
			return true;
		}

		/// <summary>Replaces the selection if it is a match, then finds the next match.</summary>
		internal bool ReplaceNext(string what, string with, bool matchCase)
		{
			StringComparison cmp = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			if (!string.IsNullOrEmpty(what) && string.Equals(this.box.SelectedText, FromCrLf(what), cmp))
				this.Change(delegate { this.box.SelectedText = FromCrLf(with); });
			return this.FindNext(what, matchCase);
		}

		internal int ReplaceAll(string what, string with, bool matchCase)
		{
			if (string.IsNullOrEmpty(what))
				return 0;
			what = FromCrLf(what);
			with = FromCrLf(with);
			StringComparison cmp = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			int count = 0;
			this.Change(delegate
			{
				for (int at = this.box.Text.IndexOf(what, 0, cmp); at >= 0; count++)
				{
					SelectRange(this.box, at, what.Length);
					this.box.SelectedText = with;
					at = this.box.Text.IndexOf(what, at + with.Length, cmp);
				}
			});
			return count;
		}
		#endregion

		#region Formatting
		/// <summary>
		/// Changes the font of the selection run by run, read character by character, so that each
		/// keeps what the change leaves alone (Mono's box gives no reliable font for a selection).
		/// </summary>
		internal void ChangeFont(Converter<Font, Font> change)
		{
			this.Change(delegate { this.ChangeRuns(change); });
		}

		private void ChangeRuns(Converter<Font, Font> change)
		{
			if (this.box.SelectionLength == 0)
			{
				this.box.SelectionFont = change(this.box.SelectionFont ?? this.Font);
				return;
			}
			int start = this.box.SelectionStart, end = start + this.box.SelectionLength;
			List<KeyValuePair<int, Font>> runs = new List<KeyValuePair<int, Font>>();
			for (int i = start; i < end; i++)
			{
				SelectRange(this.box, i, 1);
				Font f = this.box.SelectionFont ?? this.Font;
				if (runs.Count == 0 || !runs[runs.Count - 1].Value.Equals(f))
					runs.Add(new KeyValuePair<int, Font>(i, f));
			}
			for (int r = 0; r < runs.Count; r++)
			{
				int runEnd = r + 1 < runs.Count ? runs[r + 1].Key : end;
				SelectRange(this.box, runs[r].Key, runEnd - runs[r].Key);
				this.box.SelectionFont = change(runs[r].Value);
			}
			SelectRange(this.box, start, end - start);
		}

		/// <summary>
		/// Mono's box reads the font of a selection from a length it keeps only for a selection
		/// made in code (-1 for one made with the mouse or the keys, which gives the font of the
		/// text before the selection).
		/// </summary>
		private static readonly FieldInfo monoSelectionLength = typeof(TextBoxBase).GetField("selection_length",
			BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// The font at the start of the selection, or at the input position. With Mono's kept
		/// length at 1 the box reads the selection's first character, and the selection stays as
		/// the user made it.
		/// </summary>
		internal Font StartFont()
		{
			if (this.box.SelectionLength == 0 || monoSelectionLength == null)
				return this.box.SelectionFont ?? this.Font;
			object kept = monoSelectionLength.GetValue(this.box);
			monoSelectionLength.SetValue(this.box, 1);
			try
			{
				return this.box.SelectionFont ?? this.Font;
			}
			finally
			{
				monoSelectionLength.SetValue(this.box, kept);
			}
		}

		/// <summary>Switches a style (bold, italic, ...) on, or off when the selection starts with it.</summary>
		internal void ToggleStyle(FontStyle style)
		{
			bool on = (this.StartFont().Style & style) == 0;
			this.ChangeFont(delegate(Font f) { return new Font(f, on ? f.Style | style : f.Style & ~style); });
		}

		internal void ApplyStyle(int index)
		{
			if (index <= 0)
				this.ChangeFont(delegate(Font f) { return this.Font; });
			else
				this.ChangeFont(delegate(Font f) { return new Font(this.Font.FontFamily, 18 - 2 * index, FontStyle.Bold); });
		}

		internal HorizontalAlignment Alignment
		{
			get { return this.box.SelectionAlignment; }
			set { this.Change(delegate { this.box.SelectionAlignment = value; }); }
		}

		public void FontDialog()
		{
			using (FontDialog dlg = new FontDialog())
			{
				dlg.Font = this.StartFont();
				dlg.ShowColor = true;
				dlg.Color = this.box.SelectionColor;
				if (dlg.ShowDialog(this.FindForm()) == DialogResult.OK)
				{
					this.Change(delegate
					{
						this.box.SelectionFont = dlg.Font;
						this.box.SelectionColor = dlg.Color;
					});
				}
			}
		}

		public void ParagraphFormatDialog()
		{
			string[] names = { "Left", "Center", "Right" };
			HorizontalAlignment[] values = { HorizontalAlignment.Left, HorizontalAlignment.Center, HorizontalAlignment.Right };
			int chosen = ChoiceDialog.Choose(this, "Paragraph alignment", names, Array.IndexOf(values, this.Alignment));
			if (chosen >= 0)
				this.Alignment = values[chosen];
		}

		/// <summary>Tab stops are fixed in the stand-in.</summary>
		public void TabDialog()
		{
			MessageBox.Show("Tab positions cannot be changed in this editor.", "Tabs",
				MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public void ListFormatDialog()
		{
			string[] names = { "No list", "Bullets", "1. 2. 3.", "A. B. C.", "a. b. c.", "I. II. III.", "i. ii. iii." };
			ListFormat list = this.Selection.ListFormat;
			int current = list.Type == ListType.NoList ? 0 : list.Type == ListType.Bulleted ? 1 : 2 + (int)list.NumberFormat;
			int chosen = ChoiceDialog.Choose(this, "Bullets and numbering", names, current);
			if (chosen < 0)
				return;
			if (chosen >= 2)
				this.ListNumberFormat = (NumberFormat)(chosen - 2);
			list.Type = chosen == 0 ? ListType.NoList : chosen == 1 ? ListType.Bulleted : ListType.Numbered;
		}

		public void FormattingStylesDialog()
		{
			int chosen = ChoiceDialog.Choose(this, "Formatting styles", StyleNames, 0);
			if (chosen >= 0)
				this.ApplyStyle(chosen);
		}

		/// <summary>Only acts inside a table, and the stand-in keeps no tables.</summary>
		public void TableFormatDialog()
		{
		}

		/// <summary>The text of the paragraph at the start of the selection.</summary>
		internal string CurrentParagraph()
		{
			string text = this.box.Text;
			int start = ParagraphStart(text, this.box.SelectionStart);
			int end = text.IndexOf('\n', start);
			return end < 0 ? text.Substring(start) : text.Substring(start, end - start);
		}

		private static int ParagraphStart(string text, int position)
		{
			position = Math.Min(position, text.Length);
			return position == 0 ? 0 : text.LastIndexOf('\n', position - 1) + 1;
		}

		/// <summary>
		/// Replaces the leading tabs and list marker (ListFormat.Prefix) of each paragraph the
		/// selection touches with what newPrefix returns for (index in the selection, old prefix).
		/// </summary>
		internal void EditParagraphs(Func<int, Match, string> newPrefix)
		{
			string text = this.box.Text;
			int start = this.box.SelectionStart, end = start + this.box.SelectionLength;
			List<int> starts = new List<int>();
			starts.Add(ParagraphStart(text, start));
			for (int nl = text.IndexOf('\n', starts[0]); nl >= 0 && nl + 1 < end; nl = text.IndexOf('\n', nl + 1))
				starts.Add(nl + 1);
			string[] prefixes = new string[starts.Count];
			int[] oldLengths = new int[starts.Count];
			for (int k = 0; k < starts.Count; k++)
			{
				int e = text.IndexOf('\n', starts[k]);
				Match m = ListFormat.Prefix.Match(e < 0 ? text.Substring(starts[k]) : text.Substring(starts[k], e - starts[k]));
				prefixes[k] = newPrefix(k, m);
				oldLengths[k] = m.Length;
			}
			this.Change(delegate
			{
				int delta = 0;
				for (int k = starts.Count - 1; k >= 0; k--)
				{
					SelectRange(this.box, starts[k], oldLengths[k]);
					this.box.SelectedText = prefixes[k];
					delta += prefixes[k].Length - oldLengths[k];
				}
				int newStart = Math.Max(starts[0], start + prefixes[0].Length - oldLengths[0]);
				SelectRange(this.box, newStart, Math.Max(0, end + delta - newStart));
			});
		}

		/// <summary>Indents (delta 1) or outdents (delta -1) the selected paragraphs by a tab.</summary>
		internal void ShiftParagraphs(int delta)
		{
			this.EditParagraphs(delegate(int index, Match m)
			{
				int tabs = Math.Max(0, m.Groups[1].Length + delta);
				return new string('\t', tabs) + m.Groups[2].Value;
			});
		}
		#endregion

		#region Load and save
		/// <summary>Loads RTF (both stream types are RTF here); text that is not RTF throws.</summary>
		public void Load(string text, StringStreamType stringStreamType)
		{
			if (text == null || !text.TrimStart().StartsWith("{\\rtf"))
				throw new ArgumentException("The text is not in Rich Text Format.");
			this.updating++;
			this.box.Rtf = text;
			this.updating--;
			this.ResetUndo();
			this.OnInputPositionChanged();
		}

		public void Save(out string text, StringStreamType stringStreamType)
		{
			text = this.GetRtf();
		}

		public void Save(StreamType streamType)
		{
			this.Save(streamType, new SaveSettings());
		}

		/// <summary>Asks for a file name and saves the text as RTF.</summary>
		public void Save(StreamType streamType, SaveSettings settings)
		{
			if (streamType == StreamType.AdobePDF)
			{
				MessageBox.Show("Export to PDF is not available in this editor.", "Export",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				dlg.Filter = "Rich Text Format (*.rtf)|*.rtf|All files (*.*)|*.*";
				dlg.DefaultExt = "rtf";
				if (dlg.ShowDialog(this.FindForm()) == DialogResult.OK)
					File.WriteAllText(dlg.FileName, this.GetRtf(), Encoding.ASCII);
			}
		}

		/// <summary>Asks for an RTF or text file and inserts it at the input position or, with
		/// replace, in place of the whole text.</summary>
		internal void LoadFile(bool replace)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "Rich Text Format (*.rtf)|*.rtf|Text files (*.txt)|*.txt|All files (*.*)|*.*";
				if (dlg.ShowDialog(this.FindForm()) != DialogResult.OK)
					return;
				string content = File.ReadAllText(dlg.FileName, Encoding.Default);
				this.Change(delegate
				{
					if (replace)
						this.box.Clear();
					if (content.TrimStart().StartsWith("{\\rtf"))
						this.InsertRtf(content);
					else
						this.box.SelectedText = FromCrLf(content);
				});
			}
		}

		internal void NewDocument()
		{
			this.Change(this.box.Clear);
		}

		/// <summary>
		/// The text as RTF. Mono's own RTF writer loses paragraph alignment, writes characters
		/// above 255 as a broken \' escape and misses escapes of '{', '}' and '\' in runs that need
		/// more than one, so the RTF is written here from the runs of Mono's text document (read
		/// through reflection); box.Rtf is the fallback where that document is not found.
		/// </summary>
		private string GetRtf()
		{
			try
			{
				return this.WriteRtf(0, int.MaxValue);
			}
			catch (Exception)
			{
				return this.box.Rtf;
			}
		}

		/// <summary>RTF of the characters from index from up to (not including) index to.</summary>
		private string WriteRtf(int from, int to)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			object document = typeof(TextBoxBase).GetField("document", all).GetValue(this.box);
			Type documentType = document.GetType();
			int lineCount = (int)documentType.GetProperty("Lines", all).GetValue(document, null);
			MethodInfo getLine = documentType.GetMethod("GetLine", all, null, new Type[] { typeof(int) }, null);
			List<string> fonts = new List<string>();
			fonts.Add(this.box.Font.Name);
			List<Color> colors = new List<Color>();
			StringBuilder body = new StringBuilder();
			string state = null, paragraph = null;
			int offset = 0;
			for (int n = 1; n <= lineCount; n++)
			{
				object line = getLine.Invoke(document, new object[] { n });
				Type lineType = line.GetType();
				string text = lineType.GetField("text", all).GetValue(line).ToString();
				if (n == 1 || paragraph == null)
				{
					HorizontalAlignment a = (HorizontalAlignment)lineType.GetField("alignment", all).GetValue(line);
					paragraph = a == HorizontalAlignment.Center ? "\\pard\\qc " : a == HorizontalAlignment.Right ? "\\pard\\qr " : "\\pard\\ql ";
				}
				for (object tag = lineType.GetField("tags", all).GetValue(line); tag != null; )
				{
					Type tagType = tag.GetType();
					int start = (int)tagType.GetProperty("Start", all).GetValue(tag, null) - 1;
					int end = Math.Min(start + (int)tagType.GetProperty("Length", all).GetValue(tag, null), text.Length);
					Font font = (Font)tagType.GetProperty("Font", all).GetValue(tag, null);
					Color color = (Color)tagType.GetProperty("Color", all).GetValue(tag, null);
					string format = null;
					for (int k = Math.Max(start, from - offset); k < end && offset + k < to; k++)
					{
						char c = text[k];
						if (c == '\r' || c == '\n')
							continue;
						if (format == null)
						{
							if (!fonts.Contains(font.Name))
								fonts.Add(font.Name);
							Color rgb = Color.FromArgb(color.R, color.G, color.B);
							if (!colors.Contains(rgb))
								colors.Add(rgb);
							format = "\\f" + fonts.IndexOf(font.Name) + "\\fs" + (int)Math.Round(font.SizeInPoints * 2)
								+ (font.Bold ? "\\b" : "\\b0") + (font.Italic ? "\\i" : "\\i0")
								+ (font.Underline ? "\\ul" : "\\ul0") + (font.Strikeout ? "\\strike" : "\\strike0")
								+ "\\cf" + (colors.IndexOf(rgb) + 1) + " ";
						}
						if (paragraph.Length > 0)
							body.Append(paragraph);
						paragraph = "";
						if (format != state)
							body.Append(format);
						state = format;
						if (c == '\\' || c == '{' || c == '}')
							body.Append('\\').Append(c);
						else if (c == '\t')
							body.Append("\\tab ");
						else if (c > 255)
							body.Append("\\u").Append((short)c).Append('?');
						else if (c > 127)
							body.Append("\\'").Append(((int)c).ToString("x2"));
						else
							body.Append(c);
					}
					tag = tagType.GetProperty("Next", all).GetValue(tag, null);
				}
				string ending = lineType.GetField("ending", all).GetValue(line).ToString();
				int endAt = offset + text.TrimEnd('\r', '\n').Length;
				if (ending != "Wrap" && ending != "None" && endAt >= from && endAt < to)
					body.Append(paragraph).Append("\\par\r\n");
				if (ending != "Wrap")
					paragraph = null;
				offset += text.Length;
			}
			StringBuilder rtf = new StringBuilder("{\\rtf1\\ansi\\ansicpg1252\\deff0\\uc1\r\n{\\fonttbl");
			for (int i = 0; i < fonts.Count; i++)
				rtf.Append("{\\f").Append(i).Append("\\fnil ").Append(fonts[i]).Append(";}");
			rtf.Append("}\r\n{\\colortbl ;");
			foreach (Color c in colors)
				rtf.Append("\\red").Append(c.R).Append("\\green").Append(c.G).Append("\\blue").Append(c.B).Append(';');
			return rtf.Append("}\r\n").Append(body).Append("}\r\n").ToString();
		}

		/// <summary>
		/// Selects length characters from start. Mono's box counts no character for the line ends
		/// inside the length it is given, so they are taken off; a selection that would end just
		/// after a line end ends before it.
		/// </summary>
		internal static void SelectRange(RichTextBox box, int start, int length)
		{
			string text = box.Text;
			start = Math.Max(0, Math.Min(start, text.Length));
			length = Math.Max(0, Math.Min(length, text.Length - start));
			int ends = 0;
			for (int i = start; i < start + length; i++)
			{
				if (text[i] == '\n')
					ends++;
			}
			box.Select(start, length - ends);
		}

		internal static string ToCrLf(string s)
		{
			return s == null ? "" : FromCrLf(s).Replace("\n", "\r\n");
		}

		internal static string FromCrLf(string s)
		{
			return s == null ? "" : s.Replace("\r\n", "\n").Replace('\r', '\n');
		}
		#endregion

		#region Printing
		/// <summary>Shows the print dialog and prints the text.</summary>
		public void Print(string docName)
		{
			if (!new PrinterSettings().IsValid)
			{
				MessageBox.Show("No printer is installed.", docName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			using (PrintDocument doc = new PrintDocument())
			using (PrintDialog dlg = new PrintDialog())
			{
				doc.DocumentName = docName;
				doc.DefaultPageSettings.PaperSize = new PaperSize("Custom", this.pageSize.Width, this.pageSize.Height);
				doc.DefaultPageSettings.Margins = new Margins(this.pageMargins.Left, this.pageMargins.Right,
					this.pageMargins.Top, this.pageMargins.Bottom);
				Printout text = new Printout(this);
				int printed = 0;
				doc.BeginPrint += delegate { printed = 0; };
				doc.PrintPage += delegate(object sender, PrintPageEventArgs e)
				{
					// Mono's printer graphics measures in hundredths of an inch, as the margins are
					// given, but draws in points, and keeps its transform from page to page.
					if (Type.GetType("Mono.Runtime") != null && !doc.PrintController.IsPreview)
						e.Graphics.ScaleTransform(0.72f, 0.72f);
					e.HasMorePages = PrintPage(e.Graphics, e.MarginBounds, text, ref printed);
					e.Graphics.ResetTransform();
				};
				dlg.Document = doc;
				try
				{
					if (dlg.ShowDialog(this.FindForm()) == DialogResult.OK)
						doc.Print();
				}
				catch (Exception ex)
				{
					MessageBox.Show("The document could not be printed.\r\n\r\n" + ex.Message, docName);
				}
			}
		}

		/// <summary>
		/// Shows the pages in a preview window. The pages are drawn into bitmaps here, since Mono's
		/// print preview refuses to work without an installed printer.
		/// </summary>
		public void PrintPreview(string docName)
		{
			List<Image> pages = new List<Image>();
			Rectangle bounds = new Rectangle(this.pageMargins.Left, this.pageMargins.Top,
				this.pageSize.Width - this.pageMargins.Left - this.pageMargins.Right,
				this.pageSize.Height - this.pageMargins.Top - this.pageMargins.Bottom);
			Printout text = new Printout(this);
			int printed = 0;
			bool more = true;
			while (more)
			{
				Bitmap page = new Bitmap(this.pageSize.Width, this.pageSize.Height);
				page.SetResolution(100, 100);
				using (Graphics g = Graphics.FromImage(page))
				{
					g.Clear(Color.White);
					more = PrintPage(g, bounds, text, ref printed);
				}
				pages.Add(page);
			}
			using (PreviewForm form = new PreviewForm(docName, pages))
				form.ShowDialog(this.FindForm());
		}

		/// <summary>The text with the font, colour and alignment of each character, taken when
		/// printing starts.</summary>
		private class Printout
		{
			public string Text;
			public Font[] Fonts;
			public Color[] Colors;
			public HorizontalAlignment[] Alignments;

			public Printout(TextControl tx)
			{
				RichTextBox box = tx.box;
				this.Text = box.Text;
				this.Fonts = new Font[this.Text.Length];
				this.Colors = new Color[this.Text.Length];
				this.Alignments = new HorizontalAlignment[this.Text.Length];
				int start = box.SelectionStart, length = box.SelectionLength;
				tx.updating++;
				try
				{
					for (int i = 0; i < this.Text.Length; i++)
					{
						box.Select(i, this.Text[i] == '\n' ? 0 : 1);
						this.Fonts[i] = box.SelectionFont ?? tx.Font;
						this.Colors[i] = box.SelectionColor;
						this.Alignments[i] = box.SelectionAlignment;
					}
					SelectRange(box, start, length);
				}
				finally
				{
					tx.updating--;
				}
			}
		}

		/// <summary>Prints the text from position printed on in its fonts, colours and alignment,
		/// breaking lines at spaces to the bounds; returns whether text is left for another page.</summary>
		private static bool PrintPage(Graphics g, Rectangle bounds, Printout p, ref int printed)
		{
			string text = p.Text;
			float y = bounds.Top;
			using (StringFormat format = new StringFormat(StringFormat.GenericTypographic))
			{
				format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				while (printed < text.Length)
				{
					int end = text.IndexOf('\n', printed);
					if (end < 0)
						end = text.Length;
					float[] widths = new float[end - printed];
					int fit = printed, space = -1;
					for (float width = 0; fit < end; fit++)
					{
						float w = text[fit] == '\t' ? 50 : g.MeasureString(text[fit].ToString(), p.Fonts[fit], PointF.Empty, format).Width;
						if (width + w > bounds.Width && fit > printed)
							break;
						widths[fit - printed] = w;
						width += w;
						if (text[fit] == ' ')
							space = fit;
					}
					if (fit < end && space >= printed)
						fit = space + 1;
					float lineWidth = 0, ascent = 0, height = 0;
					for (int k = printed; k < Math.Max(fit, printed + 1); k++)
					{
						Font f = p.Fonts[k];
						lineWidth += k < fit ? widths[k - printed] : 0;
						height = Math.Max(height, f.GetHeight(g));
						ascent = Math.Max(ascent, Ascent(g, f));
					}
					if (y + height > bounds.Bottom && y > bounds.Top)
						return true;
					HorizontalAlignment align = p.Alignments[printed];
					float x = bounds.Left + (align == HorizontalAlignment.Center ? (bounds.Width - lineWidth) / 2
						: align == HorizontalAlignment.Right ? bounds.Width - lineWidth : 0);
					for (int k = printed, r; k < fit; k = r)
					{
						float pieceWidth = widths[k - printed];
						for (r = k + 1; r < fit && text[k] != '\t' && text[r] != '\t' && p.Fonts[r].Equals(p.Fonts[k]) && p.Colors[r] == p.Colors[k]; r++)
							pieceWidth += widths[r - printed];
						using (Brush brush = new SolidBrush(p.Colors[k]))
							g.DrawString(text[k] == '\t' ? "" : text.Substring(k, r - k), p.Fonts[k], brush, x, y + ascent - Ascent(g, p.Fonts[k]), format);
						x += pieceWidth;
					}
					y += height;
					printed = fit < end ? fit : end + 1;
				}
			}
			return false;
		}

		private static float Ascent(Graphics g, Font f)
		{
			return f.GetHeight(g) * f.FontFamily.GetCellAscent(f.Style) / f.FontFamily.GetLineSpacing(f.Style);
		}
		#endregion
	}
}
