/*
 * Fills the controls of four tabs from the constructor's arguments, lets the user change them and
 * hands the results back through read-only properties. Fonts are held in two fields and colours on
 * the two sample labels, both updated by the shared font and colour handlers. The bar style lives
 * in dnbStyle, which cboStyle's change handler derives from the list index, and spellDicts maps
 * each offered dictionary's list position to its code. OK validates the tab and indent sizes
 * before closing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CodeKeeper.NET
{
	/// <summary>
	/// Shows the current settings and hands the chosen ones back. Fonts and colours are picked with
	/// the standard dialogs; nothing is applied here, the caller reads the results after OK.
	/// </summary>
	public class SettingForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabSettings;
		private System.Windows.Forms.TabPage tabGeneral;
		private System.Windows.Forms.TabPage tabTree;
		private System.Windows.Forms.TabPage tabCode;
		private System.Windows.Forms.TabPage tabSpelling;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.CheckBox cbExitButton;
		private System.Windows.Forms.CheckBox cbMinimizeToTray;
		private System.Windows.Forms.CheckBox cbTreeDragDrop;
		private System.Windows.Forms.Label lblStyle;
		private System.Windows.Forms.ComboBox cboStyle;
		private System.Windows.Forms.CheckBox cbTheme;
		private System.Windows.Forms.Button btnTreeFont;
		private System.Windows.Forms.Button btnTreeBack;
		private System.Windows.Forms.Button btnTreeFore;
		private System.Windows.Forms.Label lblTreeSample;
		private System.Windows.Forms.Button btnCodeFont;
		private System.Windows.Forms.Button btnCodeBack;
		private System.Windows.Forms.Button btnCodeFore;
		private System.Windows.Forms.Label lblCodeSample;
		private System.Windows.Forms.CheckBox cbIndicator;
		private System.Windows.Forms.CheckBox cbLine;
		private System.Windows.Forms.CheckBox cbSelection;
		private System.Windows.Forms.CheckBox cbStatus;
		private System.Windows.Forms.CheckBox cbUser;
		private System.Windows.Forms.CheckBox cbSyntax;
		private System.Windows.Forms.Label lblTabSize;
		private System.Windows.Forms.TextBox txtTabSize;
		private System.Windows.Forms.Label lblIndentSize;
		private System.Windows.Forms.TextBox txtIndentSize;
		private System.Windows.Forms.CheckBox cbTabs;
		private System.Windows.Forms.Label lblIndenting;
		private System.Windows.Forms.ComboBox cboIndenting;
		private System.Windows.Forms.CheckBox cbSpelling;
		private System.Windows.Forms.Label lblSpellDict;
		private System.Windows.Forms.ComboBox cboSpellDict;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.FontDialog fontDialog;
		private System.Windows.Forms.ColorDialog colorDialog;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Hold the tree and code fonts; btnFont_Click replaces a field and its sample label's font
		/// together, and the Font properties return the fields.
		/// </summary>
		private Font treeFont;
		private Font codeFont;
		/// <summary>
		/// Bar style: 30 Office2003, 20 Office2000, 10 OfficeXP.
		/// </summary>
		public int dnbStyle;
		/// <summary>
		/// Written only in btnOK_Click, so it mirrors cbTheme only after a successful OK; until
		/// then it stays false even when theme was passed as true.
		/// </summary>
		public bool dnbTheme;
		/// <summary>
		/// The dictionary code of each entry in cboSpellDict: 1 English, 2 German, 3 French, 4 Spanish.
		/// </summary>
		private System.Collections.ArrayList spellDicts = new System.Collections.ArrayList();

		public SettingForm(string userName, Font treeViewFont, Color treeViewBackground, Color treeViewForecolor,
			Font codeFont, Color codeBackground, Color codeForecolor, bool indicator, bool line, bool selection,
			bool status, bool user, int style, bool theme, string tabSize, string indentSize, bool tabs,
			string indenting, bool syntax, bool exitButton, bool minimizeToTray, bool treeDragDrop, bool spelling,
			bool germanDict, bool frenchDict, bool spanishDict, int spellDict)
		{
			InitializeComponent();
			txtUserName.Text = userName;
			// The passed Font objects are stored by reference and shared with the sample labels.
			this.treeFont = treeViewFont;
			lblTreeSample.Font = treeViewFont;
			lblTreeSample.BackColor = treeViewBackground;
			lblTreeSample.ForeColor = treeViewForecolor;
			this.codeFont = codeFont;
			lblCodeSample.Font = codeFont;
			lblCodeSample.BackColor = codeBackground;
			lblCodeSample.ForeColor = codeForecolor;
			cbIndicator.Checked = indicator;
			cbLine.Checked = line;
			cbSelection.Checked = selection;
			cbStatus.Checked = status;
			cbUser.Checked = user;
			// A style the list does not know keeps its value and leaves the list unselected.
			dnbStyle = style;
			// Setting SelectedIndex raises cboStyle_SelectedIndexChanged, which recomputes
			// dnbStyle; for 30, 20 and 10 it gives back the same value.
			if(style == 30)
				cboStyle.SelectedIndex = 0;
			else if(style == 20)
				cboStyle.SelectedIndex = 1;
			else if(style == 10)
				cboStyle.SelectedIndex = 2;
			cbTheme.Checked = theme;
			txtTabSize.Text = tabSize;
			txtIndentSize.Text = indentSize;
			cbTabs.Checked = tabs;
			// Only "1" to "3" select an entry, e.g. "2" gives index 1, Block; any other text, null
			// included, leaves the list unselected.
			if(indenting == "1" || indenting == "2" || indenting == "3")
				cboIndenting.SelectedIndex = int.Parse(indenting) - 1;
			cbSyntax.Checked = syntax;
			cbExitButton.Checked = exitButton;
			cbMinimizeToTray.Checked = minimizeToTray;
			cbTreeDragDrop.Checked = treeDragDrop;
			cbSpelling.Checked = spelling;
			// Only the dictionaries whose file exists are offered; English is always there.
			AddSpellDict("English", 1, true, spellDict);
			AddSpellDict("German", 2, germanDict, spellDict);
			AddSpellDict("French", 3, frenchDict, spellDict);
			AddSpellDict("Spanish", 4, spanishDict, spellDict);
			// If the requested code was not added, e.g. 3 while French is unavailable, the first
			// entry, always English, is selected instead.
			if(cboSpellDict.SelectedIndex == -1)
				cboSpellDict.SelectedIndex = 0;
		}

		/// <summary>
		/// Adds to spellDicts and to the list in step, so list position i has its code at
		/// spellDicts[i], which SpellDict relies on. A skipped language shifts the later ones up:
		/// without German, French is at index 1 with code 3.
		/// </summary>
		private void AddSpellDict(string name, int code, bool available, int selected)
		{
			if(!available)
				return;
			spellDicts.Add(code);
			cboSpellDict.Items.Add(name);
			if(code == selected)
				cboSpellDict.SelectedIndex = cboSpellDict.Items.Count - 1;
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
			this.tabSettings = new System.Windows.Forms.TabControl();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.tabTree = new System.Windows.Forms.TabPage();
			this.tabCode = new System.Windows.Forms.TabPage();
			this.tabSpelling = new System.Windows.Forms.TabPage();
			this.lblUserName = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.cbExitButton = new System.Windows.Forms.CheckBox();
			this.cbMinimizeToTray = new System.Windows.Forms.CheckBox();
			this.cbTreeDragDrop = new System.Windows.Forms.CheckBox();
			this.lblStyle = new System.Windows.Forms.Label();
			this.cboStyle = new System.Windows.Forms.ComboBox();
			this.cbTheme = new System.Windows.Forms.CheckBox();
			this.btnTreeFont = new System.Windows.Forms.Button();
			this.btnTreeBack = new System.Windows.Forms.Button();
			this.btnTreeFore = new System.Windows.Forms.Button();
			this.lblTreeSample = new System.Windows.Forms.Label();
			this.btnCodeFont = new System.Windows.Forms.Button();
			this.btnCodeBack = new System.Windows.Forms.Button();
			this.btnCodeFore = new System.Windows.Forms.Button();
			this.lblCodeSample = new System.Windows.Forms.Label();
			this.cbIndicator = new System.Windows.Forms.CheckBox();
			this.cbLine = new System.Windows.Forms.CheckBox();
			this.cbSelection = new System.Windows.Forms.CheckBox();
			this.cbStatus = new System.Windows.Forms.CheckBox();
			this.cbUser = new System.Windows.Forms.CheckBox();
			this.cbSyntax = new System.Windows.Forms.CheckBox();
			this.lblTabSize = new System.Windows.Forms.Label();
			this.txtTabSize = new System.Windows.Forms.TextBox();
			this.lblIndentSize = new System.Windows.Forms.Label();
			this.txtIndentSize = new System.Windows.Forms.TextBox();
			this.cbTabs = new System.Windows.Forms.CheckBox();
			this.lblIndenting = new System.Windows.Forms.Label();
			this.cboIndenting = new System.Windows.Forms.ComboBox();
			this.cbSpelling = new System.Windows.Forms.CheckBox();
			this.lblSpellDict = new System.Windows.Forms.Label();
			this.cboSpellDict = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.fontDialog = new System.Windows.Forms.FontDialog();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.tabSettings.SuspendLayout();
			this.tabGeneral.SuspendLayout();
			this.tabTree.SuspendLayout();
			this.tabCode.SuspendLayout();
			this.tabSpelling.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabSettings
			// 
			this.tabSettings.Controls.Add(this.tabGeneral);
			this.tabSettings.Controls.Add(this.tabTree);
			this.tabSettings.Controls.Add(this.tabCode);
			this.tabSettings.Controls.Add(this.tabSpelling);
			this.tabSettings.Location = new System.Drawing.Point(8, 8);
			this.tabSettings.Name = "tabSettings";
			this.tabSettings.SelectedIndex = 0;
			this.tabSettings.Size = new System.Drawing.Size(384, 264);
			this.tabSettings.TabIndex = 0;
			// 
			// tabGeneral
			// 
			this.tabGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.lblUserName,
																					 this.txtUserName,
																					 this.cbExitButton,
																					 this.cbMinimizeToTray,
																					 this.cbTreeDragDrop,
																					 this.lblStyle,
																					 this.cboStyle,
																					 this.cbTheme});
			this.tabGeneral.Name = "tabGeneral";
			this.tabGeneral.Text = "General";
			// 
			// lblUserName
			// 
			this.lblUserName.Location = new System.Drawing.Point(8, 12);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(112, 20);
			this.lblUserName.Text = "User name";
			// 
			// txtUserName
			// 
			this.txtUserName.Location = new System.Drawing.Point(128, 12);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(232, 20);
			this.txtUserName.TabIndex = 0;
			// 
			// cbExitButton
			// 
			this.cbExitButton.Location = new System.Drawing.Point(8, 44);
			this.cbExitButton.Name = "cbExitButton";
			this.cbExitButton.Size = new System.Drawing.Size(352, 20);
			this.cbExitButton.TabIndex = 1;
			this.cbExitButton.Text = "Close button minimizes the window";
			// 
			// cbMinimizeToTray
			// 
			this.cbMinimizeToTray.Location = new System.Drawing.Point(8, 68);
			this.cbMinimizeToTray.Name = "cbMinimizeToTray";
			this.cbMinimizeToTray.Size = new System.Drawing.Size(352, 20);
			this.cbMinimizeToTray.TabIndex = 2;
			this.cbMinimizeToTray.Text = "Minimize to tray";
			// 
			// cbTreeDragDrop
			// 
			this.cbTreeDragDrop.Location = new System.Drawing.Point(8, 92);
			this.cbTreeDragDrop.Name = "cbTreeDragDrop";
			this.cbTreeDragDrop.Size = new System.Drawing.Size(352, 20);
			this.cbTreeDragDrop.TabIndex = 3;
			this.cbTreeDragDrop.Text = "Confirm drag and drop in the tree";
			// 
			// lblStyle
			// 
			this.lblStyle.Location = new System.Drawing.Point(8, 124);
			this.lblStyle.Name = "lblStyle";
			this.lblStyle.Size = new System.Drawing.Size(112, 20);
			this.lblStyle.Text = "Bar style";
			// 
			// cboStyle
			// 
			this.cboStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboStyle.Items.AddRange(new object[] {
														  "Office 2003",
														  "Office 2000",
														  "Office XP"});
			this.cboStyle.Location = new System.Drawing.Point(128, 124);
			this.cboStyle.Name = "cboStyle";
			this.cboStyle.Size = new System.Drawing.Size(160, 21);
			this.cboStyle.TabIndex = 4;
			this.cboStyle.SelectedIndexChanged += new System.EventHandler(this.cboStyle_SelectedIndexChanged);
			// 
			// cbTheme
			// 
			this.cbTheme.Location = new System.Drawing.Point(8, 156);
			this.cbTheme.Name = "cbTheme";
			this.cbTheme.Size = new System.Drawing.Size(352, 20);
			this.cbTheme.TabIndex = 5;
			this.cbTheme.Text = "Use the system theme";
			// 
			// tabTree
			// 
			this.tabTree.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.btnTreeFont,
																				  this.btnTreeBack,
																				  this.btnTreeFore,
																				  this.lblTreeSample});
			this.tabTree.Name = "tabTree";
			this.tabTree.Text = "Tree";
			// 
			// btnTreeFont
			// 
			this.btnTreeFont.Location = new System.Drawing.Point(8, 12);
			this.btnTreeFont.Name = "btnTreeFont";
			this.btnTreeFont.Size = new System.Drawing.Size(112, 24);
			this.btnTreeFont.TabIndex = 0;
			this.btnTreeFont.Text = "Font...";
			this.btnTreeFont.Click += new System.EventHandler(this.btnFont_Click);
			// 
			// btnTreeBack
			// 
			this.btnTreeBack.Location = new System.Drawing.Point(128, 12);
			this.btnTreeBack.Name = "btnTreeBack";
			this.btnTreeBack.Size = new System.Drawing.Size(112, 24);
			this.btnTreeBack.TabIndex = 1;
			this.btnTreeBack.Text = "Background...";
			this.btnTreeBack.Click += new System.EventHandler(this.btnColor_Click);
			// 
			// btnTreeFore
			// 
			this.btnTreeFore.Location = new System.Drawing.Point(248, 12);
			this.btnTreeFore.Name = "btnTreeFore";
			this.btnTreeFore.Size = new System.Drawing.Size(112, 24);
			this.btnTreeFore.TabIndex = 2;
			this.btnTreeFore.Text = "Text colour...";
			this.btnTreeFore.Click += new System.EventHandler(this.btnColor_Click);
			// 
			// lblTreeSample
			// 
			this.lblTreeSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTreeSample.Location = new System.Drawing.Point(8, 48);
			this.lblTreeSample.Name = "lblTreeSample";
			this.lblTreeSample.Size = new System.Drawing.Size(352, 64);
			this.lblTreeSample.Text = "Category";
			// 
			// tabCode
			// 
			this.tabCode.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.btnCodeFont,
																				  this.btnCodeBack,
																				  this.btnCodeFore,
																				  this.lblCodeSample,
																				  this.cbIndicator,
																				  this.cbLine,
																				  this.cbSelection,
																				  this.cbStatus,
																				  this.cbUser,
																				  this.cbSyntax,
																				  this.lblTabSize,
																				  this.txtTabSize,
																				  this.lblIndentSize,
																				  this.txtIndentSize,
																				  this.cbTabs,
																				  this.lblIndenting,
																				  this.cboIndenting});
			this.tabCode.Name = "tabCode";
			this.tabCode.Text = "Code Editor";
			// 
			// btnCodeFont
			// 
			this.btnCodeFont.Location = new System.Drawing.Point(8, 8);
			this.btnCodeFont.Name = "btnCodeFont";
			this.btnCodeFont.Size = new System.Drawing.Size(112, 24);
			this.btnCodeFont.TabIndex = 0;
			this.btnCodeFont.Text = "Font...";
			this.btnCodeFont.Click += new System.EventHandler(this.btnFont_Click);
			// 
			// btnCodeBack
			// 
			this.btnCodeBack.Location = new System.Drawing.Point(128, 8);
			this.btnCodeBack.Name = "btnCodeBack";
			this.btnCodeBack.Size = new System.Drawing.Size(112, 24);
			this.btnCodeBack.TabIndex = 1;
			this.btnCodeBack.Text = "Background...";
			this.btnCodeBack.Click += new System.EventHandler(this.btnColor_Click);
			// 
			// btnCodeFore
			// 
			this.btnCodeFore.Location = new System.Drawing.Point(248, 8);
			this.btnCodeFore.Name = "btnCodeFore";
			this.btnCodeFore.Size = new System.Drawing.Size(112, 24);
			this.btnCodeFore.TabIndex = 2;
			this.btnCodeFore.Text = "Text colour...";
			this.btnCodeFore.Click += new System.EventHandler(this.btnColor_Click);
			// 
			// lblCodeSample
			// 
			this.lblCodeSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblCodeSample.Location = new System.Drawing.Point(8, 36);
			this.lblCodeSample.Name = "lblCodeSample";
			this.lblCodeSample.Size = new System.Drawing.Size(352, 32);
			this.lblCodeSample.Text = "int i = 0;";
			// 
			// cbIndicator
			// 
			this.cbIndicator.Location = new System.Drawing.Point(8, 72);
			this.cbIndicator.Name = "cbIndicator";
			this.cbIndicator.Size = new System.Drawing.Size(176, 20);
			this.cbIndicator.TabIndex = 3;
			this.cbIndicator.Text = "Indicator margin";
			// 
			// cbLine
			// 
			this.cbLine.Location = new System.Drawing.Point(184, 72);
			this.cbLine.Name = "cbLine";
			this.cbLine.Size = new System.Drawing.Size(176, 20);
			this.cbLine.TabIndex = 4;
			this.cbLine.Text = "Line numbers";
			// 
			// cbSelection
			// 
			this.cbSelection.Location = new System.Drawing.Point(8, 94);
			this.cbSelection.Name = "cbSelection";
			this.cbSelection.Size = new System.Drawing.Size(176, 20);
			this.cbSelection.TabIndex = 5;
			this.cbSelection.Text = "Selection margin";
			// 
			// cbStatus
			// 
			this.cbStatus.Location = new System.Drawing.Point(184, 94);
			this.cbStatus.Name = "cbStatus";
			this.cbStatus.Size = new System.Drawing.Size(176, 20);
			this.cbStatus.TabIndex = 6;
			this.cbStatus.Text = "Status bar";
			// 
			// cbUser
			// 
			this.cbUser.Location = new System.Drawing.Point(8, 116);
			this.cbUser.Name = "cbUser";
			this.cbUser.Size = new System.Drawing.Size(176, 20);
			this.cbUser.TabIndex = 7;
			this.cbUser.Text = "Grid lines";
			// 
			// cbSyntax
			// 
			this.cbSyntax.Location = new System.Drawing.Point(184, 116);
			this.cbSyntax.Name = "cbSyntax";
			this.cbSyntax.Size = new System.Drawing.Size(176, 20);
			this.cbSyntax.TabIndex = 8;
			this.cbSyntax.Text = "Syntax colouring";
			// 
			// lblTabSize
			// 
			this.lblTabSize.Location = new System.Drawing.Point(8, 144);
			this.lblTabSize.Name = "lblTabSize";
			this.lblTabSize.Size = new System.Drawing.Size(80, 20);
			this.lblTabSize.Text = "Tab size";
			// 
			// txtTabSize
			// 
			this.txtTabSize.Location = new System.Drawing.Point(96, 144);
			this.txtTabSize.Name = "txtTabSize";
			this.txtTabSize.Size = new System.Drawing.Size(48, 20);
			this.txtTabSize.TabIndex = 9;
			// 
			// lblIndentSize
			// 
			this.lblIndentSize.Location = new System.Drawing.Point(184, 144);
			this.lblIndentSize.Name = "lblIndentSize";
			this.lblIndentSize.Size = new System.Drawing.Size(80, 20);
			this.lblIndentSize.Text = "Indent size";
			// 
			// txtIndentSize
			// 
			this.txtIndentSize.Location = new System.Drawing.Point(272, 144);
			this.txtIndentSize.Name = "txtIndentSize";
			this.txtIndentSize.Size = new System.Drawing.Size(48, 20);
			this.txtIndentSize.TabIndex = 10;
			// 
			// cbTabs
			// 
			this.cbTabs.Location = new System.Drawing.Point(8, 172);
			this.cbTabs.Name = "cbTabs";
			this.cbTabs.Size = new System.Drawing.Size(176, 20);
			this.cbTabs.TabIndex = 11;
			this.cbTabs.Text = "Keep tabs";
			// 
			// lblIndenting
			// 
			this.lblIndenting.Location = new System.Drawing.Point(8, 200);
			this.lblIndenting.Name = "lblIndenting";
			this.lblIndenting.Size = new System.Drawing.Size(80, 20);
			this.lblIndenting.Text = "Indenting";
			// 
			// cboIndenting
			// 
			this.cboIndenting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboIndenting.Items.AddRange(new object[] {
															  "None",
															  "Block",
															  "Smart"});
			this.cboIndenting.Location = new System.Drawing.Point(96, 200);
			this.cboIndenting.Name = "cboIndenting";
			this.cboIndenting.Size = new System.Drawing.Size(120, 21);
			this.cboIndenting.TabIndex = 12;
			// 
			// tabSpelling
			// 
			this.tabSpelling.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.cbSpelling,
																					  this.lblSpellDict,
																					  this.cboSpellDict});
			this.tabSpelling.Name = "tabSpelling";
			this.tabSpelling.Text = "Spelling";
			// 
			// cbSpelling
			// 
			this.cbSpelling.Location = new System.Drawing.Point(8, 12);
			this.cbSpelling.Name = "cbSpelling";
			this.cbSpelling.Size = new System.Drawing.Size(352, 20);
			this.cbSpelling.TabIndex = 0;
			this.cbSpelling.Text = "Check spelling as you type";
			// 
			// lblSpellDict
			// 
			this.lblSpellDict.Location = new System.Drawing.Point(8, 44);
			this.lblSpellDict.Name = "lblSpellDict";
			this.lblSpellDict.Size = new System.Drawing.Size(80, 20);
			this.lblSpellDict.Text = "Dictionary";
			// 
			// cboSpellDict
			// 
			this.cboSpellDict.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSpellDict.Location = new System.Drawing.Point(96, 44);
			this.cboSpellDict.Name = "cboSpellDict";
			this.cboSpellDict.Size = new System.Drawing.Size(160, 21);
			this.cboSpellDict.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(224, 280);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(312, 280);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// SettingForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(400, 312);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tabSettings,
																		  this.btnOK,
																		  this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Settings";
			this.tabSettings.ResumeLayout(false);
			this.tabGeneral.ResumeLayout(false);
			this.tabTree.ResumeLayout(false);
			this.tabCode.ResumeLayout(false);
			this.tabSpelling.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void cboStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Maps index 0, 1, 2 to 30, 20, 10, e.g. Office XP at index 2 gives 30 - 2 * 10 = 10.
			dnbStyle = 30 - cboStyle.SelectedIndex * 10;
		}

		/// <summary>
		/// The tree and code font buttons share this handler; the sample label shows the result.
		/// </summary>
		private void btnFont_Click(object sender, System.EventArgs e)
		{
			// Any sender other than btnTreeFont is treated as the code font button.
			Label sample = sender == btnTreeFont ? lblTreeSample : lblCodeSample;
			// The dialog opens on the current sample font; if it is cancelled, neither the label
			// nor the field changes.
			fontDialog.Font = sample.Font;
			if(fontDialog.ShowDialog(this) == DialogResult.OK)
			{
				sample.Font = fontDialog.Font;
				if(sender == btnTreeFont)
					treeFont = fontDialog.Font;
				else
					codeFont = fontDialog.Font;
			}
		}

		/// <summary>
		/// The four colour buttons share this handler; background and text colour are kept on the
		/// sample labels.
		/// </summary>
		private void btnColor_Click(object sender, System.EventArgs e)
		{
			// Buttons are told apart by reference: the two tree buttons pick the tree sample, any
			// other sender the code sample, and back is true only for the two Background buttons.
			Label sample = (sender == btnTreeBack || sender == btnTreeFore) ? lblTreeSample : lblCodeSample;
			bool back = sender == btnTreeBack || sender == btnCodeBack;
			colorDialog.Color = back ? sample.BackColor : sample.ForeColor;
			if(colorDialog.ShowDialog(this) == DialogResult.OK)
			{
				if(back)
					sample.BackColor = colorDialog.Color;
				else
					sample.ForeColor = colorDialog.Color;
			}
		}

		/// <summary>
		/// The caller parses the tab and indent sizes with int.Parse, so only whole numbers from 1
		/// up are accepted.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			int size;
			// One variable receives both parses, each checked before the next overwrites it; "4"
			// passes, while "0", "-2", "4.5" or an empty box keep the dialog open.
			if(!int.TryParse(txtTabSize.Text, out size) || size < 1 || !int.TryParse(txtIndentSize.Text, out size) || size < 1)
			{
				MessageBox.Show(this, "Tab size and indent size must be whole numbers", "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
				// Both size boxes sit on the Code Editor tab, so it is brought to the front for
				// the user to correct them.
				tabSettings.SelectedTab = tabCode;
				return;
			}
			dnbTheme = cbTheme.Checked;
			// btnOK has no DialogResult of its own, so this assignment is what closes the modal
			// form.
			DialogResult = DialogResult.OK;
		}

		public string UserName { get{return txtUserName.Text;} }
		/// <summary>
		/// Returns the font last picked in the dialog, or the one passed to the constructor if none
		/// was.
		/// </summary>
		public Font TreeViewFont { get{return treeFont;} }
		/// <summary>
		/// Colours are read back from the sample labels, which btnColor_Click keeps current.
		/// </summary>
		public Color TreeViewBackground { get{return lblTreeSample.BackColor;} }
		public Color TreeViewForecolor { get{return lblTreeSample.ForeColor;} }
		public Font CodeFont { get{return codeFont;} }
		public Color CodeBackground { get{return lblCodeSample.BackColor;} }
		public Color CodeForecolor { get{return lblCodeSample.ForeColor;} }
		public bool Indicator { get{return cbIndicator.Checked;} }
		public bool Line { get{return cbLine.Checked;} }
		public bool Selection { get{return cbSelection.Checked;} }
		public bool Status { get{return cbStatus.Checked;} }
		public bool User { get{return cbUser.Checked;} }
		/// <summary>
		/// Returned as typed text, which btnOK_Click has checked only when OK was used.
		/// </summary>
		public string TabSize { get{return txtTabSize.Text;} }
		public string IndentSize { get{return txtIndentSize.Text;} }
		public bool Tabs { get{return cbTabs.Checked;} }
		/// <summary>
		/// "1" None, "2" Block, "3" Smart; null when nothing is chosen.
		/// </summary>
		public string Indenting { get{return cboIndenting.SelectedIndex == -1 ? null : (cboIndenting.SelectedIndex + 1).ToString();} }
		public bool Syntax { get{return cbSyntax.Checked;} }
		public bool ExitButton { get{return cbExitButton.Checked;} }
		public bool MinimizeToTray { get{return cbMinimizeToTray.Checked;} }
		public bool TreeDragDrop { get{return cbTreeDragDrop.Checked;} }
		public bool Spelling { get{return cbSpelling.Checked;} }
		/// <summary>
		/// The constructor always leaves an entry selected and a drop-down list cannot be cleared
		/// by the user, so the index is valid here.
		/// </summary>
		public int SpellDict { get{return (int)spellDicts[cboSpellDict.SelectedIndex];} }
	}
}
