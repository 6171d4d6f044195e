/*
 * Lets the user choose between importing one XML file and a whole folder. Both buttons close the
 * dialog through their DialogResult without any check, and the caller reads ImportFrom.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CodeKeeper.NET
{
	/// <summary>
	/// Asks where to import from: 1 is one XML file, 2 every XML file in a folder.
	/// </summary>
	public class ImportForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton rbFile;
		private System.Windows.Forms.RadioButton rbFolder;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ImportForm()
		{
			InitializeComponent();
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
			this.rbFile = new System.Windows.Forms.RadioButton();
			this.rbFolder = new System.Windows.Forms.RadioButton();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// rbFile
			// 
			this.rbFile.Checked = true;
			this.rbFile.Location = new System.Drawing.Point(16, 12);
			this.rbFile.Name = "rbFile";
			this.rbFile.Size = new System.Drawing.Size(248, 20);
			this.rbFile.TabIndex = 0;
			this.rbFile.Text = "Import an item from an XML file";
			// 
			// rbFolder
			// 
			this.rbFolder.Location = new System.Drawing.Point(16, 40);
			this.rbFolder.Name = "rbFolder";
			this.rbFolder.Size = new System.Drawing.Size(248, 20);
			this.rbFolder.TabIndex = 1;
			this.rbFolder.Text = "Import all XML files in a folder";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(56, 76);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(144, 76);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// ImportForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(276, 108);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.rbFile,
																		  this.rbFolder,
																		  this.btnOK,
																		  this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ImportForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Import";
			this.ResumeLayout(false);
		}
		#endregion

		public int ImportFrom
		{
			// rbFile is checked by the designer, so an untouched dialog returns 1.
			get{return rbFile.Checked ? 1 : 2;}
		}
	}
}
