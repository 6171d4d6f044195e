// Stand-in for the TX Text Control library (TXTextControl): the small built-in dialogs (find and
// replace, and a one-choice list used by the paragraph, list and style dialogs).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TXTextControl
{
	/// <summary>A modeless find (and replace) dialog that searches the owner's text.</summary>
	internal class FindDialog : Form
	{
		private TextControl owner;
		private TextBox txtFind = new TextBox();
		private TextBox txtReplace = new TextBox();
		private Label lblReplace = new Label();
		private CheckBox chkMatchCase = new CheckBox();
		private System.Windows.Forms.Button btnFindNext = new System.Windows.Forms.Button();
		private System.Windows.Forms.Button btnReplace = new System.Windows.Forms.Button();
		private System.Windows.Forms.Button btnReplaceAll = new System.Windows.Forms.Button();
		private System.Windows.Forms.Button btnClose = new System.Windows.Forms.Button();

		public FindDialog(TextControl owner)
		{
			this.owner = owner;
			Label lblFind = new Label();
			lblFind.Text = "Find what:";
			lblFind.SetBounds(8, 12, 80, 20);
			this.txtFind.SetBounds(90, 8, 200, 20);
			this.lblReplace.Text = "Replace with:";
			this.lblReplace.SetBounds(8, 40, 80, 20);
			this.txtReplace.SetBounds(90, 36, 200, 20);
			this.chkMatchCase.Text = "Match case";
			this.chkMatchCase.SetBounds(8, 68, 120, 20);
			this.btnFindNext.Text = "Find Next";
			this.btnFindNext.SetBounds(300, 6, 90, 24);
			this.btnFindNext.Click += new EventHandler(this.btnFindNext_Click);
			this.btnReplace.Text = "Replace";
			this.btnReplace.SetBounds(300, 34, 90, 24);
			this.btnReplace.Click += new EventHandler(this.btnReplace_Click);
			this.btnReplaceAll.Text = "Replace All";
			this.btnReplaceAll.SetBounds(300, 62, 90, 24);
			this.btnReplaceAll.Click += new EventHandler(this.btnReplaceAll_Click);
			this.btnClose.Text = "Close";
			this.btnClose.SetBounds(300, 90, 90, 24);
			this.btnClose.Click += delegate { this.Close(); };
			this.Controls.AddRange(new Control[] { lblFind, this.txtFind, this.lblReplace, this.txtReplace,
				this.chkMatchCase, this.btnFindNext, this.btnReplace, this.btnReplaceAll, this.btnClose });
			this.AcceptButton = this.btnFindNext;
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(398, 122);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
		}

		public bool ReplaceMode
		{
			set
			{
				this.Text = value ? "Replace" : "Find";
				this.lblReplace.Visible = this.txtReplace.Visible = value;
				this.btnReplace.Visible = this.btnReplaceAll.Visible = value;
			}
		}

		private void NotFound()
		{
			MessageBox.Show(this, "The search text was not found.", this.Text);
		}

		private void btnFindNext_Click(object sender, EventArgs e)
		{
			if (!this.owner.FindNext(this.txtFind.Text, this.chkMatchCase.Checked))
				this.NotFound();
		}

		private void btnReplace_Click(object sender, EventArgs e)
		{
			if (!this.owner.ReplaceNext(this.txtFind.Text, this.txtReplace.Text, this.chkMatchCase.Checked))
				this.NotFound();
		}

		private void btnReplaceAll_Click(object sender, EventArgs e)
		{
			int count = this.owner.ReplaceAll(this.txtFind.Text, this.txtReplace.Text, this.chkMatchCase.Checked);
			MessageBox.Show(this, count + " occurrence(s) replaced.", this.Text);
		}
	}

	/// <summary>A dialog that offers a list and returns the chosen index, or -1 on Cancel.</summary>
	internal static class ChoiceDialog
	{
		/// <summary>
		/// This stub reduces the paragraph, list and style dialogs to one list choice, unlike TX
		/// Text Control, whose paragraph format dialog sets indents, spacing and alignment
		/// together.
		/// </summary>
		public static int Choose(Control owner, string title, string[] items, int selected)
		{
			using (Form form = new Form())
			{
				ListBox list = new ListBox();
				list.Items.AddRange(items);
				list.SelectedIndex = selected >= 0 && selected < items.Length ? selected : 0;
				list.SetBounds(8, 8, 180, 120);
				System.Windows.Forms.Button ok = new System.Windows.Forms.Button();
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(196, 8, 75, 24);
				System.Windows.Forms.Button cancel = new System.Windows.Forms.Button();
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(196, 38, 75, 24);
				list.DoubleClick += delegate { form.DialogResult = DialogResult.OK; };
				form.Controls.AddRange(new Control[] { list, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				form.Text = title;
				form.ClientSize = new Size(279, 136);
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MaximizeBox = false;
				form.MinimizeBox = false;
				form.ShowInTaskbar = false;
				form.StartPosition = FormStartPosition.CenterParent;
				if (form.ShowDialog(owner.FindForm()) != DialogResult.OK)
					return -1;
				return list.SelectedIndex;
			}
		}
	}

	/// <summary>Shows page images one below the other, scaled to 60 %.</summary>
	internal class PreviewForm : Form
	{
		private List<Image> pages;

		public PreviewForm(string title, List<Image> pages)
		{
			this.pages = pages;
			Panel panel = new Panel();
			panel.Dock = DockStyle.Fill;
			panel.AutoScroll = true;
			panel.BackColor = SystemColors.AppWorkspace;
			int y = 10;
			foreach (Image page in pages)
			{
				PictureBox box = new PictureBox();
				box.Image = page;
				box.SizeMode = PictureBoxSizeMode.Zoom;
				box.BorderStyle = BorderStyle.FixedSingle;
				box.SetBounds(10, y, page.Width * 6 / 10, page.Height * 6 / 10);
				panel.Controls.Add(box);
				y += box.Height + 10;
			}
			System.Windows.Forms.Button close = new System.Windows.Forms.Button();
			close.Text = "Close";
			close.Dock = DockStyle.Top;
			close.DialogResult = DialogResult.Cancel;
			this.Controls.Add(panel);
			this.Controls.Add(close);
			this.CancelButton = close;
			this.Text = title + " - Print Preview (" + pages.Count + (pages.Count == 1 ? " page)" : " pages)");
			this.ClientSize = new Size(Math.Max(300, pages.Count > 0 ? pages[0].Width * 6 / 10 + 40 : 300), 600);
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (Image page in this.pages)
					page.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
