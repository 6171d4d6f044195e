/*
 * Edits the horizontal and vertical scaling of the TextImage passed in through Image, as whole
 * percentages from 1 to 1000. Load copies the image's scalings into the boxes, clamped to that
 * range, and disables every control, OK included, when Image is null. While Keep proportions is
 * ticked, each change of the width is copied into the height. OK writes both boxes back as
 * integers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CodeKeeper.NET
{
	/// <summary>
	/// Shows and changes the size (as horizontal and vertical scaling in percent) of the selected
	/// image. Without an image the values cannot be changed. OK applies them, Cancel nothing.
	/// </summary>
	public class frmImage : System.Windows.Forms.Form
	{
		public TXTextControl.TextControl tx;
		/// <summary>
		/// Assigned by the caller before the form is shown; null disables editing.
		/// </summary>
		public TXTextControl.TextImage Image;
		private System.Windows.Forms.Label lblWidth;
		private System.Windows.Forms.Label lblHeight;
		private System.Windows.Forms.NumericUpDown nudWidth;
		private System.Windows.Forms.NumericUpDown nudHeight;
		private System.Windows.Forms.CheckBox chkProportional;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmImage()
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
			this.lblWidth = new System.Windows.Forms.Label();
			this.lblHeight = new System.Windows.Forms.Label();
			this.nudWidth = new System.Windows.Forms.NumericUpDown();
			this.nudHeight = new System.Windows.Forms.NumericUpDown();
			this.chkProportional = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nudWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudHeight)).BeginInit();
			this.SuspendLayout();
			// 
			// lblWidth
			// 
			this.lblWidth.Location = new System.Drawing.Point(8, 12);
			this.lblWidth.Name = "lblWidth";
			this.lblWidth.Size = new System.Drawing.Size(120, 16);
			this.lblWidth.TabIndex = 0;
			this.lblWidth.Text = "Width scaling (%):";
			// 
			// nudWidth
			// 
			this.nudWidth.Location = new System.Drawing.Point(136, 8);
			this.nudWidth.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.nudWidth.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.nudWidth.Name = "nudWidth";
			this.nudWidth.Size = new System.Drawing.Size(64, 20);
			this.nudWidth.TabIndex = 1;
			this.nudWidth.Value = new decimal(new int[] {100, 0, 0, 0});
			this.nudWidth.ValueChanged += new System.EventHandler(this.nudWidth_ValueChanged);
			// 
			// lblHeight
			// 
			this.lblHeight.Location = new System.Drawing.Point(8, 40);
			this.lblHeight.Name = "lblHeight";
			this.lblHeight.Size = new System.Drawing.Size(120, 16);
			this.lblHeight.TabIndex = 2;
			this.lblHeight.Text = "Height scaling (%):";
			// 
			// nudHeight
			// 
			this.nudHeight.Location = new System.Drawing.Point(136, 36);
			this.nudHeight.Maximum = new decimal(new int[] {1000, 0, 0, 0});
			this.nudHeight.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.nudHeight.Name = "nudHeight";
			this.nudHeight.Size = new System.Drawing.Size(64, 20);
			this.nudHeight.TabIndex = 3;
			this.nudHeight.Value = new decimal(new int[] {100, 0, 0, 0});
			// 
			// chkProportional
			// 
			this.chkProportional.Checked = true;
			this.chkProportional.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkProportional.Location = new System.Drawing.Point(8, 64);
			this.chkProportional.Name = "chkProportional";
			this.chkProportional.Size = new System.Drawing.Size(192, 20);
			this.chkProportional.TabIndex = 4;
			this.chkProportional.Text = "Keep proportions";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(216, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(216, 36);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			// 
			// frmImage
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(300, 94);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblWidth,
																		  this.nudWidth,
																		  this.lblHeight,
																		  this.nudHeight,
																		  this.chkProportional,
																		  this.btnOK,
																		  this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmImage";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Image";
			this.Load += new System.EventHandler(this.frmImage_Load);
			((System.ComponentModel.ISupportInitialize)(this.nudWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudHeight)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void frmImage_Load(object sender, System.EventArgs e)
		{
			bool hasImage = Image != null;
			nudWidth.Enabled = nudHeight.Enabled = chkProportional.Enabled = btnOK.Enabled = hasImage;
			if (hasImage)
			{
				// Proportions start ticked only when both scalings are equal, such as 150 and 150.
				chkProportional.Checked = Image.HorizontalScaling == Image.VerticalScaling;
				// Width is set before height because setting it fires nudWidth_ValueChanged, which
				// may copy it into the height; the next line then restores the image's own
				// vertical value. A scaling of 1500 shows as 1000, and 0 shows as 1.
				nudWidth.Value = Math.Max(nudWidth.Minimum, Math.Min(nudWidth.Maximum, Image.HorizontalScaling));
				nudHeight.Value = Math.Max(nudHeight.Minimum, Math.Min(nudHeight.Maximum, Image.VerticalScaling));
			}
		}

		/// <summary>
		/// Only the width box has this handler, so changing the height alone does not change the
		/// width.
		/// </summary>
		private void nudWidth_ValueChanged(object sender, System.EventArgs e)
		{
			if (chkProportional.Checked)
				nudHeight.Value = nudWidth.Value;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (Image != null)
			{
				// The boxes have no decimal places, so these casts lose nothing.
				Image.HorizontalScaling = (int)nudWidth.Value;
				Image.VerticalScaling = (int)nudHeight.Value;
			}
		}
	}
}
