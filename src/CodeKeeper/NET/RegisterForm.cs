/*
 * Registration dialog: the user types a key and presses Validate. An accepted key is thanked,
 * written to the current user's registry, and the form closes with DialogResult OK. A rejected key
 * shows an error and leaves the form open for another try. Failures while writing to the registry
 * are swallowed, so the dialog still returns OK when nothing was stored.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace CodeKeeper.NET
{
	/// <summary>
	/// Summary description for RegisterForm.
	/// </summary>
	public class RegisterForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Created once in the constructor and used on every Validate click.
		/// </summary>
		private Elnovik.Key.KeyGen		kg;
		private System.Windows.Forms.TextBox textBoxReg;
		private System.Windows.Forms.Button button1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RegisterForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			kg = new Elnovik.Key.KeyGen(215914037);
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
			this.textBoxReg = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBoxReg
			// 
			this.textBoxReg.Location = new System.Drawing.Point(8, 8);
			this.textBoxReg.Name = "textBoxReg";
			this.textBoxReg.Size = new System.Drawing.Size(280, 20);
			this.textBoxReg.TabIndex = 0;
			this.textBoxReg.Text = "";
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(109, 40);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 24);
			this.button1.TabIndex = 1;
			this.button1.Text = "Validate";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// RegisterForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(298, 72);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.button1,
																		  this.textBoxReg});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegisterForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Registration";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// A valid key is stored under HKCU\Software\Elnovik.com\CodeKeeper.NET as "Registration".
		/// When the OS minor version is 1 it is stored TripleDES-encrypted; otherwise as plain
		/// text.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			// Only the minor number is checked, so versions 5.1 and 6.1 both take the encrypted
			// branch, while 6.0 or 10.0 take the plain one.
			if(System.Environment.OSVersion.Version.Minor == 1)
			{
				Elnovik.Crypt.Encryption.CryptoProvider	cp = Elnovik.Crypt.Encryption.CryptoProvider.TripleDES; 
				Elnovik.Crypt.Encryption enc = new Elnovik.Crypt.Encryption("ENCRYPTION_KEY_PLACEHOLDER",cp); 
 
				if(kg.ValidateKey(textBoxReg.Text))
				{
					MessageBox.Show("Thank you for the registration!","Registration complete",MessageBoxButtons.OK, MessageBoxIcon.Information);
					try
					{
                        RegistryKey RK = Registry.CurrentUser;
						// If the subkey does not exist, OpenSubKey returns null. SetValue then
						// throws, the empty catch hides it, nothing is stored and Close is
						// skipped.
						RegistryKey SRK = RK.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET", true);
						string encryptedString = enc.Encrypt(textBoxReg.Text, "ENCRYPTION_KEY_PLACEHOLDER");
						SRK.SetValue("Registration",encryptedString);
						SRK.Close();
					}
					catch
					{
					}
					// Setting DialogResult on a modal form closes it once the thank-you message
					// has been dismissed.
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					MessageBox.Show("The key you enter is INVALID!","Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					// DialogResult stays unset, so the form remains open.
					return;
				}

			}
			else
			{
				if(kg.ValidateKey(textBoxReg.Text))
				{
					MessageBox.Show("Thank you for the registration!","CodeKeeper .NET",MessageBoxButtons.OK, MessageBoxIcon.Information);
					try
					{
						RegistryKey RK = Registry.CurrentUser;
						RegistryKey SRK = RK.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET", true);
						// In this branch the key text is stored unchanged, despite the variable's
						// name.
						string encryptedString = textBoxReg.Text;
						SRK.SetValue("Registration",encryptedString);
						SRK.Close();
					}
					catch
					{
					}
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					MessageBox.Show("The key you enter is INVALID!","Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}

		}
	}
}
