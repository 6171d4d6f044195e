/*
 * Gathers the search text, a category and three match flags in a modal dialog and exposes them as
 * properties for the caller to read after OK. The category list is the caller's list behind one
 * extra leading entry, which starts selected. Search closes the dialog only when the text is not
 * blank.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace CodeKeeper.NET
{
	/// <summary>
	/// Asks what to search for and where. The first category entry has ID 0, which the caller
	/// reads as "all categories".
	/// </summary>
	public class SearchForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblCriteria;
		private System.Windows.Forms.TextBox txtCriteria;
		private System.Windows.Forms.Label lblCategory;
		private System.Windows.Forms.ComboBox cboCategory;
		private System.Windows.Forms.CheckBox cbWholeWord;
		private System.Windows.Forms.CheckBox cbInCode;
		private System.Windows.Forms.CheckBox cbInNotes;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// arrCategory must hold only TreeNodeItem objects, because Category casts the selected
		/// entry to that type.
		/// </summary>
		public SearchForm(ArrayList arrCategory)
		{
			InitializeComponent();
			cboCategory.Items.Add(new TreeNodeItem(0, "All Categories", -1));
			cboCategory.Items.AddRange(arrCategory.ToArray());
			// Starting at index 0 gives Category a value even if the user never opens the list,
			// which as a drop-down list cannot be typed into.
			cboCategory.SelectedIndex = 0;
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
			this.lblCriteria = new System.Windows.Forms.Label();
			this.txtCriteria = new System.Windows.Forms.TextBox();
			this.lblCategory = new System.Windows.Forms.Label();
			this.cboCategory = new System.Windows.Forms.ComboBox();
			this.cbWholeWord = new System.Windows.Forms.CheckBox();
			this.cbInCode = new System.Windows.Forms.CheckBox();
			this.cbInNotes = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblCriteria
			// 
			this.lblCriteria.Location = new System.Drawing.Point(8, 8);
			this.lblCriteria.Name = "lblCriteria";
			this.lblCriteria.Size = new System.Drawing.Size(80, 20);
			this.lblCriteria.TabIndex = 0;
			this.lblCriteria.Text = "Find what";
			// 
			// txtCriteria
			// 
			this.txtCriteria.Location = new System.Drawing.Point(96, 8);
			this.txtCriteria.Name = "txtCriteria";
			this.txtCriteria.Size = new System.Drawing.Size(232, 20);
			this.txtCriteria.TabIndex = 1;
			// 
			// lblCategory
			// 
			this.lblCategory.Location = new System.Drawing.Point(8, 40);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(80, 20);
			this.lblCategory.TabIndex = 2;
			this.lblCategory.Text = "Category";
			// 
			// cboCategory
			// 
			this.cboCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCategory.Location = new System.Drawing.Point(96, 40);
			this.cboCategory.Name = "cboCategory";
			this.cboCategory.Size = new System.Drawing.Size(232, 21);
			this.cboCategory.TabIndex = 3;
			// 
			// cbWholeWord
			// 
			this.cbWholeWord.Location = new System.Drawing.Point(8, 72);
			this.cbWholeWord.Name = "cbWholeWord";
			this.cbWholeWord.Size = new System.Drawing.Size(104, 20);
			this.cbWholeWord.TabIndex = 4;
			this.cbWholeWord.Text = "Whole word";
			// 
			// cbInCode
			// 
			this.cbInCode.Checked = true;
			this.cbInCode.Location = new System.Drawing.Point(120, 72);
			this.cbInCode.Name = "cbInCode";
			this.cbInCode.Size = new System.Drawing.Size(96, 20);
			this.cbInCode.TabIndex = 5;
			this.cbInCode.Text = "In code";
			// 
			// cbInNotes
			// 
			this.cbInNotes.Location = new System.Drawing.Point(224, 72);
			this.cbInNotes.Name = "cbInNotes";
			this.cbInNotes.Size = new System.Drawing.Size(104, 20);
			this.cbInNotes.TabIndex = 6;
			this.cbInNotes.Text = "In notes";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(88, 104);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 7;
			this.btnOK.Text = "Search";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(176, 104);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			// 
			// SearchForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(338, 136);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblCriteria,
																		  this.txtCriteria,
																		  this.lblCategory,
																		  this.cboCategory,
																		  this.cbWholeWord,
																		  this.cbInCode,
																		  this.cbInNotes,
																		  this.btnOK,
																		  this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "SearchForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Search";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Only blank text is refused; the criteria are returned untrimmed, and In code and In
			// notes may both be left unchecked.
			if(txtCriteria.Text.Trim() == "")
			{
				MessageBox.Show(this, "Please enter the text to search for", "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
				txtCriteria.Focus();
				return;
			}
			// Search has no DialogResult of its own, so this assignment is what closes the form.
			DialogResult = DialogResult.OK;
		}

		public string Criteria
		{
			get{return txtCriteria.Text;}
		}

		public TreeNodeItem Category
		{
			get{return (TreeNodeItem)cboCategory.SelectedItem;}
		}

		public bool WholeWord
		{
			get{return cbWholeWord.Checked;}
		}

		public bool InCode
		{
			get{return cbInCode.Checked;}
		}

		public bool InNotes
		{
			get{return cbInNotes.Checked;}
		}
	}
}
