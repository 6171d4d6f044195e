/*
 * Defines a tree-node data holder and a dialog that checks for a newer program version.
 * TreeNodeItem stores an id, a parent id, a name, a read-only flag and a language state, and
 * displays as its name. When UpdateForm loads, it subscribes to the three events of its
 * WebVersionCheck. It then builds the current version string from the assembly file version and
 * calls Check with an XML address and that string. The event handlers write status text into the
 * read-only rich text box. The download button is enabled only when an update arrives with a
 * non-empty address, and the click handler checks that stored address before starting a browser.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Elnovik.Update;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CodeKeeper.NET

{
/// <summary>
/// Links to its parent only through the integer ParentID, not through an object reference.
/// </summary>
public class TreeNodeItem
{
	private int iID;
	private string strName;
	private int iParentID;

	private bool bReadOnly;
	private string strLanguageState;

	/// <summary>
	/// LanguageState is left null here and ReadOnly starts false.
	/// </summary>
	public TreeNodeItem(int iID, string strName, int iParentID)
	{
		this.iID = iID;
		this.strName = strName;
		this.iParentID = iParentID;
		bReadOnly = false;
	}

	public TreeNodeItem(int iID, string strName, int iParentID, bool bReadOnly, string strLangDB)
	{
		this.iID = iID;
		this.strName = strName;
		this.iParentID = iParentID;
		this.bReadOnly = bReadOnly;
		this.strLanguageState = strLangDB;
	}

	public int ID
	{
		get
		{
			return iID;
		}

		set
		{
			iID = value;
		}
	}

	public string Name
	{
		get
		{
			return strName;
		}
		set
		{
			strName = value;
		}
	}

	public int ParentID
	{
		get
		{
			return iParentID;
		}

		set
		{
			iParentID = value;
		}
	}

	public bool ReadOnly
	{
		get
		{
			return bReadOnly;
		}

		set
		{
			bReadOnly = value;
		}
	}

	public string LanguageState
	{
		get
		{
			return strLanguageState;
		}

		set
		{
			strLanguageState = value;
		}
	}

	/// <summary>
	/// Returning the name lets list and tree controls that display items through ToString show it
	/// directly.
	/// </summary>
	public override string ToString()
	{
		return strName;
	}
}
}

namespace CodeKeeper.NET
{
	
	public class UpdateForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		
		private System.Windows.Forms.Label lbNV;
		private System.Windows.Forms.Button btnDownloadProgram;
		private System.Windows.Forms.RichTextBox rtbUpdates;
		private System.ComponentModel.IContainer components = null;

		private WebVersionCheck versionCheck = new WebVersionCheck();
		/// <summary>
		/// Set only in OnUpdateAvailable when the address is non-empty, and read by
		/// btnDownloadProgram_Click.
		/// </summary>
		private string downloadURL;


		public UpdateForm()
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
			this.lbNV = new System.Windows.Forms.Label();
			this.btnDownloadProgram = new System.Windows.Forms.Button();
			this.rtbUpdates = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// lbNV
			// 
			this.lbNV.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbNV.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lbNV.Location = new System.Drawing.Point(16, 16);
			this.lbNV.Name = "lbNV";
			this.lbNV.Size = new System.Drawing.Size(272, 23);
			this.lbNV.TabIndex = 0;
			this.lbNV.Text = "Checking for a program update...";
			this.lbNV.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnDownloadProgram
			// 
			this.btnDownloadProgram.Enabled = false;
			this.btnDownloadProgram.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDownloadProgram.Location = new System.Drawing.Point(296, 16);
			this.btnDownloadProgram.Name = "btnDownloadProgram";
			this.btnDownloadProgram.Size = new System.Drawing.Size(96, 23);
			this.btnDownloadProgram.TabIndex = 2;
			this.btnDownloadProgram.Text = "Download";
			this.btnDownloadProgram.Click += new System.EventHandler(this.btnDownloadProgram_Click);
			// 
			// rtbUpdates
			// 
			this.rtbUpdates.Location = new System.Drawing.Point(8, 48);
			this.rtbUpdates.Name = "rtbUpdates";
			this.rtbUpdates.ReadOnly = true;
			this.rtbUpdates.Size = new System.Drawing.Size(384, 256);
			this.rtbUpdates.TabIndex = 4;
			this.rtbUpdates.Text = "";
			// 
			// UpdateForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(402, 312);
			this.Controls.Add(this.rtbUpdates);
			this.Controls.Add(this.btnDownloadProgram);
			this.Controls.Add(this.lbNV);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "UpdateForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Checking for Updates";
			this.Load += new System.EventHandler(this.UpdateForm_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region Web Update Checking
		/// Handles an error raised by the version check
		private void OnVersionCheckError(Exception ex)
		{
			// Replaces any progress text with a single error line and turns the download button
			// off.
			this.rtbUpdates.Clear();
			this.rtbUpdates.AppendText("Error in download. Try again later.\r\n");
			this.btnDownloadProgram.Enabled = false;
		}

		/// Handles an available update -> shows the list of changes and enables the download button when a download address is given
		private void OnUpdateAvailable(string newVersion, string downloadURL, string installerBugFix, string changes)
		{
			// An empty address means there is no direct download, so only a message is shown and
			// the button stays disabled.
			if(downloadURL.Length>0)
			{
				string message = "\r\nA new version is available: "+newVersion+".\r\nChanges in new version:\r\n"+changes+"\r\n";
				this.rtbUpdates.AppendText(message);
				this.downloadURL=downloadURL;
				this.btnDownloadProgram.Enabled=true;
			}
			else
			{
				string message = "\r\nA new version is available: "+newVersion+"\r\nVisit http://www.product-site.example for more information";
				this.rtbUpdates.AppendText(message);
				this.btnDownloadProgram.Enabled=false;
			}
		}
	
		/// Handles no update being available -> tells the user the version is current
		private void OnUpdateUnavailable()
		{
			this.rtbUpdates.AppendText("\r\nUpdate is not available. You have the most up to date version.");
			this.btnDownloadProgram.Enabled=false;
		}

		/// The current program version, taken from the file version
		public Version Version
		{
			get
			{
				FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
				return new Version(versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart);
			}
		}

		/// Download button on click -> open web browser 
		private void btnDownloadProgram_Click(object sender, System.EventArgs e)
		{
			Uri downloadUri;
			// Accepts only absolute http or https addresses; a null or relative address fails
			// TryCreate and shows the error instead.
			if(!Uri.TryCreate(this.downloadURL, UriKind.Absolute, out downloadUri) || (downloadUri.Scheme != Uri.UriSchemeHttp && downloadUri.Scheme != Uri.UriSchemeHttps))
			{
				MessageBox.Show("The download address is not valid.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			try
			{
				// Any exception thrown while starting the process is caught below and reported as
				// a message box.
				System.Diagnostics.Process.Start("IExplore.exe", downloadUri.AbsoluteUri);
			}
			catch
			{
				MessageBox.Show("Could not load Internet Explorer.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion
		
		/// UpdateForm load -> initialize requests
		private void UpdateForm_Load(object sender, System.EventArgs e)
		{
			//Hook into the events
			versionCheck.ExceptionOccurredEvent+= new WebVersionCheck.ExceptionOccurred(OnVersionCheckError);
			versionCheck.UpdateAvailableEvent+= new WebVersionCheck.UpdateAvailable(OnUpdateAvailable);
			versionCheck.UpdateUnavailableEvent+= new WebVersionCheck.UpdateUnavailable(OnUpdateUnavailable);
			// The handlers are attached before Check is called, so results raised during the check
			// reach them.
			this.rtbUpdates.AppendText("Checking for a new version of program...\r\n");

			//VersionCheck.xml web site
			string xmlFile="https://www.vendor-updates.example/update.xml";

			//Current program version number
			string programVersion = Version.Major.ToString() + "." + Version.Minor.ToString() + "." + Version.Build.ToString();
			this.rtbUpdates.AppendText("Connecting to the server...\r\n");
			//Check Web Method
			versionCheck.Check(xmlFile, programVersion);
		}
	}
}
