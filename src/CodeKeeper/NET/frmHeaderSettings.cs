/*
 * Edits the header and footer distances and the first-page style of the TextControl in tx. Load
 * reads the current Header and Footer items, enables a distance box only for an item that exists,
 * and shows each stored distance in inches. The OK handler reads the same items again and writes
 * the boxes back as whole hundredths of an inch. The handlers share only tx and the controls, so
 * tx must be set before the form loads.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CodeKeeper.NET
{
	/// <summary>
	/// Shows and changes the distance of the header and the footer from the page border (in
	/// inches) and whether the first page has its own header and footer. A distance can be
	/// changed only for a header or footer that exists. OK applies the values, Cancel nothing.
	/// </summary>
	public class frmHeaderSettings : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by the caller before the form is shown; both handlers use it without a null check.
		/// </summary>
		public TXTextControl.TextControl tx;
		private System.Windows.Forms.Label lblHeader;
		private System.Windows.Forms.Label lblFooter;
		private System.Windows.Forms.NumericUpDown nudHeader;
		private System.Windows.Forms.NumericUpDown nudFooter;
		private System.Windows.Forms.CheckBox chkFirstPage;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmHeaderSettings()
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
			this.lblHeader = new System.Windows.Forms.Label();
			this.lblFooter = new System.Windows.Forms.Label();
			this.nudHeader = new System.Windows.Forms.NumericUpDown();
			this.nudFooter = new System.Windows.Forms.NumericUpDown();
			this.chkFirstPage = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nudHeader)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudFooter)).BeginInit();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.Location = new System.Drawing.Point(8, 12);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(160, 16);
			this.lblHeader.TabIndex = 0;
			this.lblHeader.Text = "Header from top edge (in):";
			// 
			// nudHeader
			// 
			this.nudHeader.DecimalPlaces = 2;
			this.nudHeader.Increment = new decimal(new int[] {10, 0, 0, 131072});
			this.nudHeader.Location = new System.Drawing.Point(176, 8);
			this.nudHeader.Maximum = new decimal(new int[] {5, 0, 0, 0});
			this.nudHeader.Name = "nudHeader";
			this.nudHeader.Size = new System.Drawing.Size(64, 20);
			this.nudHeader.TabIndex = 1;
			// 
			// lblFooter
			// 
			this.lblFooter.Location = new System.Drawing.Point(8, 40);
			this.lblFooter.Name = "lblFooter";
			this.lblFooter.Size = new System.Drawing.Size(160, 16);
			this.lblFooter.TabIndex = 2;
			this.lblFooter.Text = "Footer from bottom edge (in):";
			// 
			// nudFooter
			// 
			this.nudFooter.DecimalPlaces = 2;
			this.nudFooter.Increment = new decimal(new int[] {10, 0, 0, 131072});
			this.nudFooter.Location = new System.Drawing.Point(176, 36);
			this.nudFooter.Maximum = new decimal(new int[] {5, 0, 0, 0});
			this.nudFooter.Name = "nudFooter";
			this.nudFooter.Size = new System.Drawing.Size(64, 20);
			this.nudFooter.TabIndex = 3;
			// 
			// chkFirstPage
			// 
			this.chkFirstPage.Location = new System.Drawing.Point(8, 64);
			this.chkFirstPage.Name = "chkFirstPage";
			this.chkFirstPage.Size = new System.Drawing.Size(232, 20);
			this.chkFirstPage.TabIndex = 4;
			this.chkFirstPage.Text = "Different first page";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(256, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(256, 36);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			// 
			// frmHeaderSettings
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(340, 94);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblHeader,
																		  this.nudHeader,
																		  this.lblFooter,
																		  this.nudFooter,
																		  this.chkFirstPage,
																		  this.btnOK,
																		  this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmHeaderSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Headers and Footers";
			this.Load += new System.EventHandler(this.frmHeaderSettings_Load);
			((System.ComponentModel.ISupportInitialize)(this.nudHeader)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudFooter)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>Distances are kept in hundredths of an inch and shown in inches.</summary>
		private void frmHeaderSettings_Load(object sender, System.EventArgs e)
		{
			TXTextControl.HeaderFooter header = tx.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header);
			TXTextControl.HeaderFooter footer = tx.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer);
			// A missing header or footer leaves its box disabled at its default value, and OK
			// skips that item too.
			nudHeader.Enabled = header != null;
			nudFooter.Enabled = footer != null;
			// Dividing by 100m keeps the value decimal: a distance of 75 shows as 0.75, and 720
			// would give 7.2, which Math.Min caps at the box maximum of 5.
			if (header != null)
				nudHeader.Value = Math.Min(nudHeader.Maximum, header.Distance / 100m);
			if (footer != null)
				nudFooter.Value = Math.Min(nudFooter.Maximum, footer.Distance / 100m);
			// The box is ticked only when Styles equals DifferentFirstPage exactly.
			chkFirstPage.Checked = tx.HeadersAndFooters.Styles == TXTextControl.HeaderFooterStyles.DifferentFirstPage;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The items are fetched again rather than kept from Load, so OK writes to whichever
			// header and footer exist when it is clicked.
			TXTextControl.HeaderFooter header = tx.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header);
			TXTextControl.HeaderFooter footer = tx.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer);
			if (header != null)
				header.Distance = (int)(nudHeader.Value * 100);
			if (footer != null)
				footer.Distance = (int)(nudFooter.Value * 100);
			// Styles is always overwritten, with Normal when the box is clear, so any other
			// previous value is replaced.
			tx.HeadersAndFooters.Styles = chkFirstPage.Checked ? TXTextControl.HeaderFooterStyles.DifferentFirstPage
				: TXTextControl.HeaderFooterStyles.Normal;
		}
	}
}
