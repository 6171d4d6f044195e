/*
 * Builds three small forms for the editor in code: a line prompt that checks its input before it
 * closes, a find and replace window that passes each button press to an EditControl and reports
 * the outcome, and a preview window that lays out page bitmaps it then owns. Callers read
 * GoToDialog.Line only after the dialog returns OK. FindDialog is set up through Prepare before it
 * is shown. Disposing the preview disposes every bitmap in the list it was given.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Elnovik.Windows.Forms.Edit
{
	/// <summary>Asks for a line number between 1 and the line count; other input is refused.</summary>
	internal sealed class GoToDialog : Form
	{
		/// <summary>
		/// Starts with the current line, so pressing Enter accepts it unchanged if it is in range.
		/// </summary>
		private readonly TextBox txtLine;
		/// <summary>
		/// The upper bound used both for the check and for the label text.
		/// </summary>
		private readonly int lineCount;

		public GoToDialog(int currentLine, int lineCount)
		{
			this.lineCount = lineCount;
			Label lblLine = new Label();
			lblLine.Text = "Line number (1 - " + lineCount + "):";
			lblLine.Location = new Point(10, 12);
			lblLine.AutoSize = true;
			this.txtLine = new TextBox();
			this.txtLine.Name = "txtLine";
			this.txtLine.Location = new Point(10, 32);
			this.txtLine.Width = 230;
			this.txtLine.Text = currentLine.ToString();
			// The OK button has no DialogResult of its own, so a click closes the form only when
			// btnOK_Click sets one after the input passes the check; invalid text leaves the
			// dialog open.
			Button btnOK = new Button();
			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Location = new Point(84, 64);
			btnOK.Click += new EventHandler(this.btnOK_Click);
			Button btnCancel = new Button();
			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(165, 64);
			// Cancel closes through its own DialogResult with no check, and Line keeps its default
			// of 0.
			btnCancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { lblLine, this.txtLine, btnOK, btnCancel });
			// Enter and Escape map to these buttons, so Enter also runs the validation.
			this.AcceptButton = btnOK;
			this.CancelButton = btnCancel;
			this.Text = "Go To Line";
			this.ClientSize = new Size(250, 98);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>The chosen 1-based line.</summary>
		public int Line { get; private set; }

		private void btnOK_Click(object sender, EventArgs e)
		{
			int line;
			// Trim allows surrounding spaces; parse failures (empty, non-numeric, beyond int
			// range) and values outside 1..lineCount all take the warning path. With 40 lines,
			// "41" and "0" are refused and " 7 " gives 7.
			if (!int.TryParse(this.txtLine.Text.Trim(), out line) || line < 1 || line > this.lineCount)
			{
				MessageBox.Show(this, "Enter a line number between 1 and " + this.lineCount + ".", "Go To Line", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Focuses and selects the text so the user can retype at once.
				this.txtLine.Focus();
				this.txtLine.SelectAll();
				return;
			}
			this.Line = line;
			// Setting DialogResult on a form shown with ShowDialog hides it and returns OK to the
			// caller.
			this.DialogResult = DialogResult.OK;
		}
	}

	/// <summary>The modeless find (and replace) dialog of an EditControl.</summary>
	internal sealed class FindDialog : Form
	{
		/// <summary>
		/// All search and replace work runs on this control; the dialog only passes it the search
		/// text, the replacement and the case flag.
		/// </summary>
		private readonly EditControl editor;
		private readonly TextBox txtFind;
		private readonly TextBox txtReplace;
		private readonly Label lblReplace;
		private readonly CheckBox chkMatchCase;
		private readonly Button btnReplace;
		private readonly Button btnReplaceAll;

		public FindDialog(EditControl editor)
		{
			this.editor = editor;
			Label lblFind = new Label();
			lblFind.Text = "Find what:";
			lblFind.Location = new Point(10, 14);
			lblFind.AutoSize = true;
			this.txtFind = new TextBox();
			this.txtFind.Name = "txtFind";
			this.txtFind.Location = new Point(95, 10);
			this.txtFind.Width = 200;
			this.lblReplace = new Label();
			this.lblReplace.Text = "Replace with:";
			this.lblReplace.Location = new Point(10, 44);
			this.lblReplace.AutoSize = true;
			this.txtReplace = new TextBox();
			this.txtReplace.Name = "txtReplace";
			this.txtReplace.Location = new Point(95, 40);
			this.txtReplace.Width = 200;
			this.chkMatchCase = new CheckBox();
			this.chkMatchCase.Name = "chkMatchCase";
			this.chkMatchCase.Text = "Match case";
			this.chkMatchCase.Location = new Point(10, 74);
			this.chkMatchCase.AutoSize = true;
			// Each handler reads the boxes at click time, so edits made while the window is open
			// apply to the next press.
			Button btnFindNext = this.MakeButton("btnFindNext", "Find Next", 10);
			btnFindNext.Click += delegate { this.Report(this.editor.FindNext(this.txtFind.Text, this.chkMatchCase.Checked)); };
			this.btnReplace = this.MakeButton("btnReplace", "Replace", 40);
			// FindNext and ReplaceNext return whether a match was found, and Report turns false
			// into a message.
			this.btnReplace.Click += delegate { this.Report(this.editor.ReplaceNext(this.txtFind.Text, this.txtReplace.Text, this.chkMatchCase.Checked)); };
			this.btnReplaceAll = this.MakeButton("btnReplaceAll", "Replace All", 70);
			this.btnReplaceAll.Click += delegate
			{
				// ReplaceAll returns a count instead, which is shown even when it is zero.
				int count = this.editor.ReplaceAll(this.txtFind.Text, this.txtReplace.Text, this.chkMatchCase.Checked);
				MessageBox.Show(this, count + " occurrence(s) replaced.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			};
			Button btnClose = this.MakeButton("btnClose", "Close", 100);
			btnClose.Click += delegate { this.Close(); };
			// The buttons are absent here because MakeButton already added each one to Controls.
			this.Controls.AddRange(new Control[] { lblFind, this.txtFind, this.lblReplace, this.txtReplace, this.chkMatchCase });
			this.AcceptButton = btnFindNext;
			this.CancelButton = btnClose;
			this.ClientSize = new Size(400, 132);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>Shows or hides the replace part and takes the text to look for.</summary>
		public void Prepare(bool replace, string what)
		{
			// The title also serves as the caption of the message boxes shown by Report and
			// Replace All.
			this.Text = replace ? "Replace" : "Find";
			this.lblReplace.Visible = replace;
			this.txtReplace.Visible = replace;
			this.btnReplace.Visible = replace;
			this.btnReplaceAll.Visible = replace;
			// A null what keeps the previous search text.
			if (what != null)
			{
				this.txtFind.Text = what;
			}
			this.txtFind.Focus();
			this.txtFind.SelectAll();
		}

		private Button MakeButton(string name, string caption, int top)
		{
			Button button = new Button();
			button.Name = name;
			button.Text = caption;
			// All buttons share one column at x 310; the callers space their tops 30 pixels apart.
			button.Location = new Point(310, top);
			button.Width = 80;
			this.Controls.Add(button);
			return button;
		}

		private void Report(bool found)
		{
			if (!found)
			{
				MessageBox.Show(this, "Cannot find \"" + this.txtFind.Text + "\".", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
	}

	/// <summary>Shows rendered pages one under the other, for print preview without a printer.</summary>
	internal sealed class PagePreviewForm : Form
	{
		/// <summary>
		/// The form owns these bitmaps: Dispose releases each one, so the caller must not use them
		/// afterwards.
		/// </summary>
		private readonly List<Bitmap> pages;

		public PagePreviewForm(List<Bitmap> pages)
		{
			this.pages = pages;
			Panel panel = new Panel();
			panel.Name = "pnlPages";
			panel.Dock = DockStyle.Fill;
			panel.AutoScroll = true;
			panel.BackColor = SystemColors.AppWorkspace;
			int top = 10;
			foreach (Bitmap page in pages)
			{
				PictureBox box = new PictureBox();
				box.Image = page;
				box.SizeMode = PictureBoxSizeMode.Zoom;
				box.BorderStyle = BorderStyle.FixedSingle;
				// Each page is shown at half its pixel size and scaled by Zoom; an 850 x 1100
				// bitmap gets a 425 x 550 box. Boxes stack down the panel with 10 pixels between
				// them, and AutoScroll adds a scrollbar once they pass the window height.
				box.Bounds = new Rectangle(10, top, page.Width / 2, page.Height / 2);
				panel.Controls.Add(box);
				top += box.Height + 10;
			}
			// A 1 x 1 button placed outside the client area exists only to be the CancelButton, so
			// Escape closes the preview.
			Button btnClose = new Button();
			btnClose.DialogResult = DialogResult.Cancel;
			btnClose.Size = new Size(1, 1);
			btnClose.Location = new Point(-10, -10);
			this.Controls.Add(panel);
			this.Controls.Add(btnClose);
			this.CancelButton = btnClose;
			this.Text = "Print Preview (" + pages.Count + (pages.Count == 1 ? " page)" : " pages)");
			this.ClientSize = new Size(470, 600);
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (Bitmap page in this.pages)
				{
					page.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
