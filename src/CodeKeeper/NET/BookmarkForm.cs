/*
 * Collects a bookmark's name and description in a modal dialog. The parameterless constructor
 * leaves both boxes empty, while the two-string one fills them in and retitles the window. OK
 * closes the dialog only after the name passes a non-blank check, Cancel closes it through its own
 * DialogResult, and the caller then reads the two properties.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CodeKeeper.NET
{
	/// <summary>
	/// Asks the name and description of a new bookmark, or edits those of an existing one.
	/// </summary>
	public class BookmarkForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblDescr;
		private System.Windows.Forms.TextBox txtDescr;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public BookmarkForm()
		{
			InitializeComponent();
		}

		public BookmarkForm(string strName, string strDescr)
		{
			InitializeComponent();
			txtName.Text = strName;
			txtDescr.Text = strDescr;
			// Runs after InitializeComponent, which sets the "New Bookmark" title that this
			// replaces.
			Text = "Edit Bookmark";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblDescr = new System.Windows.Forms.Label();
			this.txtDescr = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 8);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(80, 20);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "Name";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(96, 8);
			this.txtName.MaxLength = 50;
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(248, 20);
			this.txtName.TabIndex = 1;
			// 
			// lblDescr
			// 
			this.lblDescr.Location = new System.Drawing.Point(8, 40);
			this.lblDescr.Name = "lblDescr";
			this.lblDescr.Size = new System.Drawing.Size(80, 20);
			this.lblDescr.TabIndex = 2;
			this.lblDescr.Text = "Description";
			// 
			// txtDescr
			// 
			this.txtDescr.Location = new System.Drawing.Point(96, 40);
			this.txtDescr.Multiline = true;
			this.txtDescr.Name = "txtDescr";
			this.txtDescr.Size = new System.Drawing.Size(248, 64);
			this.txtDescr.TabIndex = 3;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(96, 120);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(184, 120);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			// 
			// BookmarkForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(354, 152);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblName,
																		  this.txtName,
																		  this.lblDescr,
																		  this.txtDescr,
																		  this.btnOK,
																		  this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "BookmarkForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "New Bookmark";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The name is the first column of the bookmark list, so it may not be empty.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Trim makes a name of only spaces count as empty, yet the accepted name is returned
			// untrimmed.
			if(txtName.Text.Trim() == "")
			{
				MessageBox.Show(this, "Please enter name of bookmark", "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
				txtName.Focus();
				return;
			}
			// btnOK carries no DialogResult of its own, so this assignment is what closes the
			// modal form.
			DialogResult = DialogResult.OK;
		}

		public string BookmarkName
		{
			get{return txtName.Text;}
		}

		public string BookmarkDescr
		{
			get{return txtDescr.Text;}
		}
	}
}
