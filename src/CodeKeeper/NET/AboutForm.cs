/*
 * Builds a fixed-size dialog showing the product name, the version read from this assembly and a
 * registration line picked by the caller. OK is both the accept and the cancel button, so Enter
 * and Escape each close it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CodeKeeper.NET
{
	/// <summary>
	/// Shows the program's name, its version and whether it is registered.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblProduct;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblRegistration;
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AboutForm(bool isRegistered)
		{
			InitializeComponent();
			Version version = typeof(AboutForm).Assembly.GetName().Version;
			lblVersion.Text = "Version " + version.Major + "." + version.Minor + "." + version.Build;
			// The flag only picks one of two fixed texts and is not kept.
			if(isRegistered)
				lblRegistration.Text = "Registered version";
			else
				lblRegistration.Text = "Evaluation version (unregistered)";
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
			this.lblProduct = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblRegistration = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblProduct
			// 
			this.lblProduct.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
			this.lblProduct.Location = new System.Drawing.Point(16, 16);
			this.lblProduct.Name = "lblProduct";
			this.lblProduct.Size = new System.Drawing.Size(264, 28);
			this.lblProduct.TabIndex = 0;
			this.lblProduct.Text = "CodeKeeper .NET";
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(16, 52);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(264, 20);
			this.lblVersion.TabIndex = 1;
			// 
			// lblRegistration
			// 
			this.lblRegistration.Location = new System.Drawing.Point(16, 76);
			this.lblRegistration.Name = "lblRegistration";
			this.lblRegistration.Size = new System.Drawing.Size(264, 20);
			this.lblRegistration.TabIndex = 2;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(112, 108);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(296, 144);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblProduct,
																		  this.lblVersion,
																		  this.lblRegistration,
																		  this.btnOK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About CodeKeeper .NET";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
