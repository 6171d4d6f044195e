/*
 * Shows a small modal dialog where the user picks a target category for a tree item from a
 * drop-down list, or ticks "To Root" instead. The constructor fills the list from the caller's
 * categories, preselects the one named by strCategory and shows the item's name in a disabled text
 * box. The OK and Cancel buttons set the form's DialogResult. After the dialog closes, the caller
 * reads Category and RootOrNot.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace CodeKeeper.NET
{
	/// <summary>
	/// Summary description for MoveItem.
	/// </summary>
	public class MoveItem : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panelCategory;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label txtCategory;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.CheckBox cbToRoot;
		private DevComponents.Editors.ComboBoxEx cboCategory;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// 1 while "To Root" is ticked and 0 otherwise; cbToRoot_CheckedChanged keeps it in step
		/// with the check box.
		/// </summary>
		int		rootOrNot = 0;

		public MoveItem(ArrayList arrCategory, TreeNodeItem tni, string strCategory, bool ToRootState)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The list keeps arrCategory's order, so index i in the loop below is also the list
			// index.
			cboCategory.Items.AddRange(arrCategory.ToArray());
			cbToRoot.Enabled = ToRootState;

			bool found = false;
			// Stops at the first category whose Name matches. If none matches, nothing is selected
			// and Category returns null.
			for(int i=0; i<arrCategory.Count && found == false; i++)
				if(((TreeNodeItem)arrCategory[i]).Name == strCategory)
				{
					found = true;
					cboCategory.SelectedIndex = i;
				}

			txtName.Text = tni.Name;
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelCategory = new System.Windows.Forms.Panel();
			this.cboCategory = new DevComponents.Editors.ComboBoxEx();
			this.cbToRoot = new System.Windows.Forms.CheckBox();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblName = new System.Windows.Forms.Label();
			this.txtCategory = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.panelCategory.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panelCategory.Controls.Add(this.cboCategory);
			this.panelCategory.Controls.Add(this.cbToRoot);
			this.panelCategory.Controls.Add(this.txtName);
			this.panelCategory.Controls.Add(this.lblName);
			this.panelCategory.Controls.Add(this.txtCategory);
			this.panelCategory.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelCategory.Location = new System.Drawing.Point(0, 0);
			this.panelCategory.Name = "panel1";
			this.panelCategory.Size = new System.Drawing.Size(312, 96);
			this.panelCategory.TabIndex = 13;
			// 
			// cboCategory
			// 
			this.cboCategory.DefaultStyle = false;
			this.cboCategory.DisableInternalDrawing = false;
			this.cboCategory.DropDownHeight = 0;
			this.cboCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCategory.Images = null;
			this.cboCategory.Location = new System.Drawing.Point(120, 40);
			this.cboCategory.Name = "cboCategory";
			this.cboCategory.Size = new System.Drawing.Size(184, 21);
			this.cboCategory.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
			this.cboCategory.TabIndex = 9;
			this.cboCategory.ThemeAware = false;
			// 
			// cbToRoot
			// 
			this.cbToRoot.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbToRoot.Location = new System.Drawing.Point(8, 64);
			this.cbToRoot.Name = "cbToRoot";
			this.cbToRoot.TabIndex = 8;
			this.cbToRoot.Text = "To Root";
			this.cbToRoot.CheckedChanged += new System.EventHandler(this.cbToRoot_CheckedChanged);
			// 
			// txtName
			// 
			this.txtName.Enabled = false;
			this.txtName.Location = new System.Drawing.Point(120, 8);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(184, 20);
			this.txtName.TabIndex = 7;
			this.txtName.Text = "";
			// 
			// lblName
			// 
			this.lblName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblName.Location = new System.Drawing.Point(8, 8);
			this.lblName.Name = "lblName";
			this.lblName.TabIndex = 6;
			this.lblName.Text = "Name";
			// 
			// txtCategory
			// 
			this.txtCategory.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.txtCategory.Location = new System.Drawing.Point(8, 40);
			this.txtCategory.Name = "txtCategory";
			this.txtCategory.TabIndex = 4;
			this.txtCategory.Text = "Category";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(71, 112);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 14;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(167, 112);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 15;
			this.btnCancel.Text = "Cancel";
			// 
			// MoveItem
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(312, 141);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panelCategory,
																		  this.btnOK,
																		  this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "MoveItem";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Move";
			this.panelCategory.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void cbToRoot_CheckedChanged(object sender, System.EventArgs e)
		{
			if(cbToRoot.Checked)
			{
				cboCategory.Enabled = false;
				rootOrNot = 1;
			}
			else 
			{
				cboCategory.Enabled = true;
				rootOrNot = 0;
			}
		}

		/// <summary>
		/// The value does not change when "To Root" is ticked; only RootOrNot shows that the user
		/// chose the root.
		/// </summary>
		public TreeNodeItem 	Category
		{
			get{return (TreeNodeItem)cboCategory.SelectedItem;}
		}

		public int	RootOrNot
		{
			get{return rootOrNot;}
		}
	}
}
