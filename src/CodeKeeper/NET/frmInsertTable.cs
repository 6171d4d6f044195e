/*
 * Inserts a table into tx. The user picks 1 to 20 columns and 1 to 100 rows, both starting at 2,
 * and OK passes them to tx.Tables.Add. Because btnOK has DialogResult OK, the form closes after
 * its click handler runs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CodeKeeper.NET
{
	/// <summary>
	/// Asks for the number of rows and columns and inserts a table of that size at the input
	/// position of tx. Cancel inserts nothing.
	/// </summary>
	public class frmInsertTable : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by the caller; when it is null, OK still closes the dialog but inserts nothing.
		/// </summary>
		public TXTextControl.TextControl tx;
		private System.Windows.Forms.Label lblColumns;
		private System.Windows.Forms.Label lblRows;
		private System.Windows.Forms.NumericUpDown nudColumns;
		private System.Windows.Forms.NumericUpDown nudRows;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmInsertTable()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.lblColumns = new System.Windows.Forms.Label();
			this.lblRows = new System.Windows.Forms.Label();
			this.nudColumns = new System.Windows.Forms.NumericUpDown();
			this.nudRows = new System.Windows.Forms.NumericUpDown();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nudColumns)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudRows)).BeginInit();
			this.SuspendLayout();
			// 
			// lblColumns
			// 
			this.lblColumns.Location = new System.Drawing.Point(8, 12);
			this.lblColumns.Name = "lblColumns";
			this.lblColumns.Size = new System.Drawing.Size(112, 16);
			this.lblColumns.TabIndex = 0;
			this.lblColumns.Text = "Number of columns:";
			// 
			// nudColumns
			// 
			this.nudColumns.Location = new System.Drawing.Point(128, 8);
			this.nudColumns.Maximum = new decimal(new int[] {20, 0, 0, 0});
			this.nudColumns.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.nudColumns.Name = "nudColumns";
			this.nudColumns.Size = new System.Drawing.Size(56, 20);
			this.nudColumns.TabIndex = 1;
			this.nudColumns.Value = new decimal(new int[] {2, 0, 0, 0});
			// 
			// lblRows
			// 
			this.lblRows.Location = new System.Drawing.Point(8, 40);
			this.lblRows.Name = "lblRows";
			this.lblRows.Size = new System.Drawing.Size(112, 16);
			this.lblRows.TabIndex = 2;
			this.lblRows.Text = "Number of rows:";
			// 
			// nudRows
			// 
			this.nudRows.Location = new System.Drawing.Point(128, 36);
			this.nudRows.Maximum = new decimal(new int[] {100, 0, 0, 0});
			this.nudRows.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.nudRows.Name = "nudRows";
			this.nudRows.Size = new System.Drawing.Size(56, 20);
			this.nudRows.TabIndex = 3;
			this.nudRows.Value = new decimal(new int[] {2, 0, 0, 0});
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(200, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(200, 36);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			// 
			// frmInsertTable
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(284, 70);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblColumns,
																		  this.nudColumns,
																		  this.lblRows,
																		  this.nudRows,
																		  this.btnOK,
																		  this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmInsertTable";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Insert Table";
			((System.ComponentModel.ISupportInitialize)(this.nudColumns)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudRows)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Rows are passed first, then columns. The boxes hold whole numbers, so the casts lose
			// nothing.
			if (tx != null)
				tx.Tables.Add((int)nudRows.Value, (int)nudColumns.Value);
		}
	}
}
