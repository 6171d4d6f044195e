/*
 * Shows a modal dialog that creates or edits a category: a name of up to 50 characters plus
 * rich-text notes, edited in a TX Text Control editor with a ruler, status bar, button bar,
 * DotNetBar menus and toolbars, and RapidSpell spell checking. The edit constructor fills in the
 * name and the stored notes; the new constructor only sets the title. Both constructors just
 * record the toolbar style, theme and spelling settings, which CategoryForm_Load applies once the
 * editor's bars are attached. Load also loads the notes into the editor in edit mode and restores
 * the toolbar layout from CategoryLayout.xml, and Closing writes that layout back. OK validates
 * the name, serializes the editor into the notes field and closes with DialogResult.OK, after
 * which callers read ItemName and Notes. One name-based dispatcher runs every menu and toolbar
 * command, while PopupShowing and InputPositionChanged keep items enabled and checked to match the
 * caret's position.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Drawing.Printing;
using TXTextControl;
using DevComponents.DotNetBar;
using Keyoti.RapidSpell;

namespace CodeKeeper.NET
{
	/// <summary>
	/// Form to Create/Edit Category
	/// </summary>
	public class CategoryForm : System.Windows.Forms.Form
	{
		private TXTextControl.RulerBar rulerCategory;
		private TXTextControl.StatusBar statusCategory;
		private Elnovik.Spell.RSTextControl txtNotes;
		private DevComponents.DotNetBar.DotNetBarManager dnbCategory;
		private DevComponents.DotNetBar.DockSite barLeftDockSite;
		private DevComponents.DotNetBar.DockSite barRightDockSite;
		private DevComponents.DotNetBar.DockSite barTopDockSite;
		private DevComponents.DotNetBar.DockSite barBottomDockSite;
		private System.Windows.Forms.ImageList imageListCategory16x16;
		private System.Windows.Forms.ColorDialog colorDialog;
		private System.Windows.Forms.Panel NotesPanel;
		private System.Windows.Forms.Panel ButtonsPanel;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Panel ToolbarPanel;
		private TXTextControl.ButtonBar tblNotes;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblCount;
		private System.ComponentModel.IContainer components;
		private Keyoti.RapidSpell.RapidSpellDialog rapidSpellDialog;
		/// <summary>
		/// Holds the notes string given to the edit constructor, and after a successful OK the
		/// editor's content in internal Unicode format. It stays null for a new category until OK,
		/// and Cancel leaves it as it was.
		/// </summary>
		private string notes;
		/// <summary>
		/// Set only by the edit constructor; Load loads notes into the editor only when this is
		/// true, so a new category starts with an empty document.
		/// </summary>
		private bool isEdit = false;
		/// <summary>
		/// Tracks the header or footer that currently holds the caret, set and cleared by the
		/// HeaderFooterActivated and HeaderFooterDeactivated handlers; teSwitchHeaderFooter_Click
		/// uses it to pick the matching partner.
		/// </summary>
		private TXTextControl.HeaderFooter activeHeaderFooter = null;
		/// <summary>
		/// Passed to every bar's ThemeAware in doChangesTheme, but only when the manager reports an
		/// active theme; otherwise bars are forced to false.
		/// </summary>
		private bool themeAware = false;
		/// <summary>
		/// Load maps 30, 20 and 10 to the Office2003, OfficeXP and Office2000 styles; any other
		/// value keeps the Office2003 style set in InitializeComponent.
		/// </summary>
		private int toolbarStyle = 30;	// default style set
		
		public CategoryForm(string strName, string strNotes, int StyleCF, bool ThemeCF, // for Edit dialog
			bool SpellCF, int cfSpellDict)
		{
			//Required for initialize of control
			InitializeComponent();
			// These assignments come after InitializeComponent so that the title overrides the
			// "Category" it sets. The notes are only stored here and are loaded into the editor in
			// Load, after its bars are attached.
			txtName.Text = strName;
			notes = strNotes;
			Text = "Edit Category";
			isEdit = true;
			toolbarStyle = StyleCF;
			themeAware = ThemeCF;
			checkAsYouType = SpellCF;
			spellDictionary = cfSpellDict;
		}
		
		/// <summary>
		/// A ParentCategory of "NoneCategory" marks a top-level category; any other value is quoted
		/// in the title, e.g. "Scripts" gives New Category in "Scripts". Notes stays null and
		/// isEdit stays false, so Load opens an empty editor.
		/// </summary>
		public CategoryForm(int StyleCF, bool ThemeCF, string ParentCategory,	// for New dialog
			bool SpellCF, int cfSpellDict)
		{
			//Required for initialize of control
			InitializeComponent();
			if(ParentCategory == "NoneCategory")
				Text = "New Category";
			else
				Text = "New Category in \"" + ParentCategory + "\"";
			toolbarStyle = StyleCF;
			themeAware = ThemeCF;
			checkAsYouType = SpellCF;
			spellDictionary = cfSpellDict;
		}
		
		/// <summary>
		/// Cleans up used resources
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the managed teardown path disposes the container, which holds the DotNetBar
			// manager and image list created with it; base.Dispose then releases the form and its
			// child controls.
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
		/// InitializeComponent / Required method for Designer support
		/// Do not change code within method, use code editor
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CategoryForm));
			this.NotesPanel = new System.Windows.Forms.Panel();
			this.txtNotes = new Elnovik.Spell.RSTextControl();
			this.statusCategory = new TXTextControl.StatusBar();
			this.rulerCategory = new TXTextControl.RulerBar();
			this.dnbCategory = new DevComponents.DotNetBar.DotNetBarManager(this.components);
			this.barBottomDockSite = new DevComponents.DotNetBar.DockSite();
			this.imageListCategory16x16 = new System.Windows.Forms.ImageList(this.components);
			this.barLeftDockSite = new DevComponents.DotNetBar.DockSite();
			this.barRightDockSite = new DevComponents.DotNetBar.DockSite();
			this.barTopDockSite = new DevComponents.DotNetBar.DockSite();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.ButtonsPanel = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.ToolbarPanel = new System.Windows.Forms.Panel();
			this.lblCount = new System.Windows.Forms.Label();
			this.tblNotes = new TXTextControl.ButtonBar();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblName = new System.Windows.Forms.Label();
			this.rapidSpellDialog = new Keyoti.RapidSpell.RapidSpellDialog();
			this.NotesPanel.SuspendLayout();
			this.ButtonsPanel.SuspendLayout();
			this.ToolbarPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// NotesPanel
			// 
			this.NotesPanel.Controls.Add(this.txtNotes);
			this.NotesPanel.Controls.Add(this.statusCategory);
			this.NotesPanel.Controls.Add(this.rulerCategory);
			this.NotesPanel.Dock = DockStyle.Fill;
			this.NotesPanel.Location = new System.Drawing.Point(0, 168);
			this.NotesPanel.Name = "NotesPanel";
			this.NotesPanel.Size = new System.Drawing.Size(904, 422);
			this.NotesPanel.TabIndex = 15;
			// 
			// txtNotes
			// 
			this.dnbCategory.SetContextMenuEx(this.txtNotes, "contextMenuNotes");
			this.txtNotes.Dock = DockStyle.Fill;
			this.txtNotes.Font = new System.Drawing.Font("Arial", 10F);
			this.txtNotes.Location = new System.Drawing.Point(0, 23);
			this.txtNotes.Name = "txtNotes";
			this.txtNotes.Size = new System.Drawing.Size(904, 375);
			this.txtNotes.TabIndex = 2;
			this.txtNotes.HeaderFooterActivated += new TXTextControl.HeaderFooterEventHandler(this.WTFrm_Category_txtNotes_HeaderFooterActivated);
			this.txtNotes.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtNotes_MouseDown);
			this.txtNotes.HeaderFooterDeactivated += new TXTextControl.HeaderFooterEventHandler(this.WTFrm_Category_txtNotes_HeaderFooterDeactivated);
			this.txtNotes.InputPositionChanged += new EventHandler(this.WTFrm_Category_txtNotes_InputPositionChanged);
			// 
			// statusCategory
			// 
			this.statusCategory.Dock = DockStyle.Bottom;
			this.statusCategory.Location = new System.Drawing.Point(0, 398);
			this.statusCategory.Name = "statusCategory";
			this.statusCategory.Size = new System.Drawing.Size(904, 24);
			this.statusCategory.TabIndex = 1;
			this.statusCategory.TabStop = false;
			// 
			// rulerCategory
			// 
			this.rulerCategory.Dock = DockStyle.Top;
			this.rulerCategory.Location = new System.Drawing.Point(0, 0);
			this.rulerCategory.Name = "rulerCategory";
			this.rulerCategory.Size = new System.Drawing.Size(904, 23);
			this.rulerCategory.TabIndex = 0;
			this.rulerCategory.TabStop = false;
			// 
			// dnbCategory
			// 
			this.dnbCategory.AllowUserBarCustomize = false;
			this.dnbCategory.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Ins);
			this.dnbCategory.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
			this.dnbCategory.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
			this.dnbCategory.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlA);
			this.dnbCategory.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
			this.dnbCategory.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
			this.dnbCategory.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
			this.dnbCategory.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlZ);
			this.dnbCategory.BottomDockSite = this.barBottomDockSite;
			this.dnbCategory.DefinitionName = "CategoryForm.dnbCategory.xml";
			this.dnbCategory.Images = this.imageListCategory16x16;
			this.dnbCategory.LeftDockSite = this.barLeftDockSite;
			this.dnbCategory.ParentForm = this;
			this.dnbCategory.RightDockSite = this.barRightDockSite;
			this.dnbCategory.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
			this.dnbCategory.TopDockSite = this.barTopDockSite;
			this.dnbCategory.ItemClick += new System.EventHandler(this.dnbCategory_ItemClick);
			this.dnbCategory.PopupShowing += new System.EventHandler(this.dnbCategory_PopupShowing);
			// 
			// barBottomDockSite
			// 
			this.barBottomDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barBottomDockSite.BackgroundImageAlpha = ((byte)(255));
			this.barBottomDockSite.Dock = DockStyle.Bottom;
			this.barBottomDockSite.Location = new System.Drawing.Point(0, 646);
			this.barBottomDockSite.Name = "barBottomDockSite";
			this.barBottomDockSite.Size = new System.Drawing.Size(904, 0);
			this.barBottomDockSite.TabIndex = 19;
			this.barBottomDockSite.TabStop = false;
			// 
			// ImageListCategory16x16
			// 
			this.imageListCategory16x16.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListCategory16x16.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListCategory16x16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCategory16x16.ImageStream")));
			this.imageListCategory16x16.TransparentColor = System.Drawing.Color.Fuchsia;
			// 
			// barLeftDockSite
			// 
			this.barLeftDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barLeftDockSite.BackgroundImageAlpha = ((byte)(255));
			this.barLeftDockSite.Dock = DockStyle.Left;
			this.barLeftDockSite.Location = new System.Drawing.Point(0, 168);
			this.barLeftDockSite.Name = "barLeftDockSite";
			this.barLeftDockSite.Size = new System.Drawing.Size(0, 422);
			this.barLeftDockSite.TabIndex = 16;
			this.barLeftDockSite.TabStop = false;
			// 
			// barRightDockSite
			// 
			this.barRightDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barRightDockSite.BackgroundImageAlpha = ((byte)(255));
			this.barRightDockSite.Dock = DockStyle.Right;
			this.barRightDockSite.Location = new System.Drawing.Point(904, 168);
			this.barRightDockSite.Name = "barRightDockSite";
			this.barRightDockSite.Size = new System.Drawing.Size(0, 422);
			this.barRightDockSite.TabIndex = 17;
			this.barRightDockSite.TabStop = false;
			// 
			// barTopDockSite
			// 
			this.barTopDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barTopDockSite.BackgroundImageAlpha = ((byte)(255));
			this.barTopDockSite.Dock = DockStyle.Top;
			this.barTopDockSite.Location = new System.Drawing.Point(0, 0);
			this.barTopDockSite.Name = "barTopDockSite";
			this.barTopDockSite.Size = new System.Drawing.Size(904, 100);
			this.barTopDockSite.TabIndex = 18;
			this.barTopDockSite.TabStop = false;
			// 
			// ButtonsPanel
			// 
			this.ButtonsPanel.Controls.Add(this.btnCancel);
			this.ButtonsPanel.Controls.Add(this.btnOK);
			this.ButtonsPanel.Dock = DockStyle.Bottom;
			this.ButtonsPanel.Location = new System.Drawing.Point(0, 590);
			this.ButtonsPanel.Name = "ButtonsPanel";
			this.ButtonsPanel.Size = new System.Drawing.Size(904, 56);
			this.ButtonsPanel.TabIndex = 20;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(459, 17);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 14;
			this.btnCancel.Text = "Cancel";
			// 
			// btnOK
			// 
			this.btnOK.FlatStyle = FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(371, 17);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 13;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// ToolbarPanel
			// 
			this.ToolbarPanel.Controls.Add(this.lblCount);
			this.ToolbarPanel.Controls.Add(this.tblNotes);
			this.ToolbarPanel.Controls.Add(this.txtName);
			this.ToolbarPanel.Controls.Add(this.lblName);
			this.ToolbarPanel.Dock = DockStyle.Top;
			this.ToolbarPanel.Location = new System.Drawing.Point(0, 100);
			this.ToolbarPanel.Name = "ToolbarPanel";
			this.ToolbarPanel.Size = new System.Drawing.Size(904, 68);
			this.ToolbarPanel.TabIndex = 21;
			// 
			// CountLabel
			// 
			this.lblCount.FlatStyle = FlatStyle.System;
			this.lblCount.ForeColor = System.Drawing.Color.Red;
			this.lblCount.Location = new System.Drawing.Point(584, 8);
			this.lblCount.Name = "CountLabel";
			this.lblCount.Size = new System.Drawing.Size(80, 20);
			this.lblCount.TabIndex = 18;
			this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCount.Visible = false;
			// 
			// tblNotes
			// 
			this.tblNotes.ButtonOffsets = new int[] {
        0,
        0,
        0,
        10,
        0,
        0,
        10,
        0,
        0,
        0,
        10,
        0,
        10,
        10,
        0,
        0,
        0,
        0,
        0,
        0};
			TXTextControl.Button[] buttonPositions = new TXTextControl.Button[20];
			buttonPositions[0] = TXTextControl.Button.New;
			buttonPositions[1] = TXTextControl.Button.Open;
			buttonPositions[2] = TXTextControl.Button.Save;
			buttonPositions[3] = TXTextControl.Button.Cut;
			buttonPositions[4] = TXTextControl.Button.Copy;
			buttonPositions[5] = TXTextControl.Button.Paste;
			buttonPositions[6] = TXTextControl.Button.Bold;
			buttonPositions[7] = TXTextControl.Button.Italic;
			buttonPositions[8] = TXTextControl.Button.Underline;
			buttonPositions[9] = TXTextControl.Button.Strikethrough;
			buttonPositions[10] = TXTextControl.Button.NumberedList;
			buttonPositions[11] = TXTextControl.Button.BulletList;
			buttonPositions[12] = TXTextControl.Button.Undo;
			buttonPositions[13] = TXTextControl.Button.Redo;
			buttonPositions[14] = TXTextControl.Button.AlignLeft;
			buttonPositions[15] = TXTextControl.Button.AlignCenter;
			buttonPositions[16] = TXTextControl.Button.AlignRight;
			buttonPositions[17] = TXTextControl.Button.AlignBlock;
			this.tblNotes.ButtonPositions = buttonPositions;
			this.tblNotes.ButtonSeparators = new bool[] {
        false,
        false,
        false,
        true,
        false,
        false,
        true,
        false,
        false,
        false,
        true,
        false,
        true,
        true,
        false,
        false,
        false,
        false,
        false,
        false};
			this.tblNotes.Location = new System.Drawing.Point(8, 40);
			this.tblNotes.Name = "tblNotes";
			this.tblNotes.Size = new System.Drawing.Size(840, 23);
			this.tblNotes.TabIndex = 17;
			this.tblNotes.TabStop = false;
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(120, 8);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(456, 20);
			this.txtName.TabIndex = 16;
			this.txtName.Text = "";
			this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
			this.txtName.Leave += new System.EventHandler(this.txtName_Leave);
			this.txtName.Enter += new System.EventHandler(this.txtName_Enter);
			// 
			// lblName
			// 
			this.lblName.FlatStyle = FlatStyle.System;
			this.lblName.Location = new System.Drawing.Point(8, 8);
			this.lblName.Name = "lblName";
			this.lblName.TabIndex = 15;
			this.lblName.Text = "Name (max 50)";
			this.rapidSpellDialog.CheckCompoundWords = false;
			this.rapidSpellDialog.ConsiderationRange = 80;
			this.rapidSpellDialog.DictFilePath = null;
			this.rapidSpellDialog.GUILanguage = Keyoti.RapidSpell.LanguageType.ENGLISH;
			this.rapidSpellDialog.IgnoreCapitalizedWords = false;
			this.rapidSpellDialog.IgnoreXML = false;
			this.rapidSpellDialog.IncludeUserDictionaryInSuggestions = false;
			this.rapidSpellDialog.LanguageParser = Keyoti.RapidSpell.LanguageType.ENGLISH;
			this.rapidSpellDialog.LookIntoHyphenatedText = true;
			this.rapidSpellDialog.Modal = true;
			this.rapidSpellDialog.ModalOwner = null;
			this.rapidSpellDialog.SeparateHyphenWords = false;
			this.rapidSpellDialog.ShowFinishedBoxAtEnd = true;
			this.rapidSpellDialog.SuggestionsMethod = Keyoti.RapidSpell.SuggestionsMethodType.HASHING_SUGGESTIONS;
			this.rapidSpellDialog.SuggestSplitWords = true;
			this.rapidSpellDialog.TextBoxBaseToCheck = null;
			this.rapidSpellDialog.ThirdPartyTextComponentToCheck = this.txtNotes;
			this.rapidSpellDialog.UserDictionaryFile = null;
			// 
			// CategoryForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(904, 646);
			this.Controls.Add(this.barLeftDockSite);
			this.Controls.Add(this.barRightDockSite);
			this.Controls.Add(this.NotesPanel);
			this.Controls.Add(this.ToolbarPanel);
			this.Controls.Add(this.ButtonsPanel);
			this.Controls.Add(this.barTopDockSite);
			this.Controls.Add(this.barBottomDockSite);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "CategoryForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Category";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CategoryForm_Closing);
			this.Load += new System.EventHandler(this.CategoryForm_Load);
			this.NotesPanel.ResumeLayout(false);
			this.ButtonsPanel.ResumeLayout(false);
			this.ToolbarPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
#endregion
		
#region Button Click
		/// <summary>
		/// btnOK has no DialogResult of its own, so the form stays open when validation fails; only
		/// the assignment at the end closes it.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Trim makes a blank or all-space name fail, and only this case moves focus back to
			// the name box.
			if(txtName.Text.Trim() == "")
			{
				MessageBox.Show(this, "Please enter name of new category", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Information);
				txtName.Focus();
				return;
			}
			// The limit counts the untrimmed text, so spaces count: 50 characters pass, and 51
			// fail, the same threshold at which txtName_TextChanged shows the red counter.
			if(txtName.Text.Length > 50)
			{
				MessageBox.Show(this, "Please enter name of new category not more than 50 characters", "Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			// This is the only place the editor's content is written to notes, in the same
			// internal Unicode format that Load reads back in edit mode.
			this.txtNotes.Save(out this.notes, StringStreamType.InternalUnicodeFormat);
			// Setting DialogResult on a modal form closes it, which raises Closing and saves the
			// toolbar layout.
			DialogResult = DialogResult.OK;
		}
#endregion
		
#region Form Load/Close
		/// <summary>
		/// The order matters: the ruler, button bar and status bar are attached before the notes
		/// load, the style and layout are applied before toolbar states are refreshed, and spelling
		/// comes last.
		/// </summary>
		private void CategoryForm_Load(object sender, System.EventArgs e)
		{
			txtNotes.RulerBar = rulerCategory;
			txtNotes.ButtonBar = tblNotes;	// Left Up Task Bar
			txtNotes.StatusBar = statusCategory;
			txtNotes.Focus();
			if(isEdit)
			{
				// The notes must be in InternalUnicodeFormat, as produced by btnOK_Click; the new
				// dialog skips this and keeps an empty document.
				this.txtNotes.Load(this.notes, StringStreamType.InternalUnicodeFormat);
			}
			
			// Any exception from style or theme setup is swallowed, leaving the bars in the
			// Office2003 style set in InitializeComponent.
			try	// Set up style(Office2000, OfficeXP, Office2003) in toolbar
			{
				if (toolbarStyle == 30)
				{
					toolbarStyle = 30; 
					doChangesStyle(eDotNetBarStyle.Office2003);
				}
				else if (toolbarStyle == 20)
				{
					toolbarStyle = 20; 
					doChangesStyle(eDotNetBarStyle.OfficeXP);
				}
				else if (toolbarStyle == 10) 
				{
					toolbarStyle = 10; 
					doChangesStyle(eDotNetBarStyle.Office2000);
				}
				// Runs whatever toolbarStyle holds, including values that match none of the
				// branches above.
				doChangesTheme();	// Set theme into toolbar
			}
			catch { }
			// try to find the layout file and set it
			// to the DotNetBarManager object
			try 
			{
				// The layout file sits next to the executable; if it is missing or unreadable, the
				// failure is ignored and the bars keep the definition named by DefinitionName.
				string strFile = Application.StartupPath 
					+ "\\CategoryLayout.xml";
				dnbCategory.LoadLayout(strFile);
			}
			catch { }
			// Called with null arguments to set the initial enabled state of the toolbar's undo,
			// redo, table and header/footer buttons; the handler reads only txtNotes, so the nulls
			// are never used.
			WTFrm_Category_txtNotes_InputPositionChanged(null, null);
			
			// Spelling initializations
			rapidSpellAsYouType.TextComponent = new TXTextControlAdapter(txtNotes);
			// Values 2, 3 and 4 select the German, French and Spanish dictionary files by bare
			// file name; any other value, including the default 1, keeps the component's existing
			// settings. Only German turns on compound-word checking.
			if (checkAsYouType)
			{
				if (spellDictionary == 2)	// German
				{
					rapidSpellAsYouType.DictFilePath = "de-german-v2.dict";
					rapidSpellAsYouType.LanguageParser = Keyoti.RapidSpell.LanguageType.GERMAN;
					rapidSpellAsYouType.GUILanguage = Keyoti.RapidSpell.LanguageType.GERMAN;
					rapidSpellAsYouType.CheckCompoundWords = true;
					
				}
				else if (spellDictionary == 3)	// French
				{
					rapidSpellAsYouType.DictFilePath = "fr-french-v2.dict";
					rapidSpellAsYouType.LanguageParser = Keyoti.RapidSpell.LanguageType.FRENCH;
					rapidSpellAsYouType.GUILanguage = Keyoti.RapidSpell.LanguageType.FRENCH;
					rapidSpellAsYouType.CheckCompoundWords = false;
				}
				else if (spellDictionary == 4)	// Spanish
				{
					rapidSpellAsYouType.DictFilePath = "es-spanish-v2.dict";
					rapidSpellAsYouType.LanguageParser = Keyoti.RapidSpell.LanguageType.SPANISH;
					rapidSpellAsYouType.GUILanguage = Keyoti.RapidSpell.LanguageType.SPANISH;
					rapidSpellAsYouType.CheckCompoundWords = false;
				}
				rapidSpellAsYouType.CheckAsYouType = true;
			}
			else
			{
				rapidSpellAsYouType.CheckAsYouType = false;
			}
			// Spelling initializations
			if (spellDictionary == 2)	// German
			{
				rapidSpellDialog.DictFilePath = "de-german-v2.dict";
				rapidSpellDialog.LanguageParser = Keyoti.RapidSpell.LanguageType.GERMAN;
				rapidSpellDialog.GUILanguage = Keyoti.RapidSpell.LanguageType.GERMAN;
				rapidSpellDialog.CheckCompoundWords = true;
			}
			else if (spellDictionary == 3)	// French
			{
				rapidSpellDialog.DictFilePath = "fr-french-v2.dict";
				rapidSpellDialog.LanguageParser = Keyoti.RapidSpell.LanguageType.FRENCH;
				rapidSpellDialog.GUILanguage = Keyoti.RapidSpell.LanguageType.FRENCH;
				rapidSpellDialog.CheckCompoundWords = false;
			}
			else if (spellDictionary == 4)	// Spanish
			{
				rapidSpellDialog.DictFilePath = "es-spanish-v2.dict";
				rapidSpellDialog.LanguageParser = Keyoti.RapidSpell.LanguageType.SPANISH;
				rapidSpellDialog.GUILanguage = Keyoti.RapidSpell.LanguageType.SPANISH;
				rapidSpellDialog.CheckCompoundWords = false;
			}
		}
		
		/// <summary>
		/// Runs for OK, Cancel and the close box alike. A failed save shows a message but leaves
		/// e.Cancel untouched, so the form still closes.
		/// </summary>
		private void CategoryForm_Closing(object sender, CancelEventArgs e)
		{
			try
			{	// Save the toolbar layout to XML
				string strFile = Application.StartupPath 
					+ "\\CategoryLayout.xml";
				dnbCategory.SaveLayout(strFile);
			}
			catch { MessageBox.Show("Could not save CategoryLayout.xml file", "Error",
					  MessageBoxButtons.OK, MessageBoxIcon.Stop); }
		}
#endregion

#region LeftButtons, Menu, Context Menu
		/// <summary>
		/// One handler serves the toolbars, the main menu and the context menu, dispatching on the
		/// item name, so renaming an item in the layout XML silently disconnects it. Every
		/// exception is shown in an error message, so a failing command, such as a Save As that
		/// cannot write its file, is reported.
		/// </summary>
		private void dnbCategory_ItemClick(object sender, EventArgs e)
		{
			DevComponents.DotNetBar.BaseItem item = sender as DevComponents.DotNetBar.BaseItem;
			if (item == null)
				return;
			
			try
			{
				// Used only by the two insert-file commands, which load a file into the current
				// selection of the notes.
				TXTextControl.LoadSettings loadSettings = new TXTextControl.LoadSettings();
				
				switch(item.Name)
				{
					// StandardBar
					case "sbSaveAs":	iSaveAs_Click(sender, e); break;
					// Runs the modal spell dialog over txtNotes, the component it is bound to in
					// InitializeComponent.
					case "sbSpell":		rapidSpellDialog.Check(); break;
					// The toolbar and File/Edit menu cut, copy, paste and undo go through helpers
					// that act on the name box when it has focus. The context-menu versions below
					// call txtNotes directly, since that menu is attached only to the editor.
					case "sbCut":		sbCut_Click(sender, e); break;
					case "sbCopy":		sbCopy_Click(sender, e); break;
					case "sbPaste":		sbPaste_Click(sender, e); break;
					case "sbInsertFile":	txtNotes.Selection.Load(StreamType.All, loadSettings); break;
					case "sbInsertImage":	txtNotes.Images.Add(); break;
					case "sbFind":		txtNotes.Find(); break;
					case "sbReplace":	txtNotes.Replace(); break;
					case "sbUndo":		sbUndo_Click(sender, e); break;
					// Redo always acts on the editor; txtName_Enter disables the redo items while
					// the name box has focus, since a TextBox has no redo.
					case "sbRedo":		txtNotes.Redo(); break;
					case "sbPrintPreview":	txtNotes.PrintPreview("CodeKeeper .NET Document"); break;
					case "sbPageSetup":	sbPageSetup_Click(sender, e); break;
					case "sbPrint":		txtNotes.Print("CodeKeeper .NET Document"); break;
					// TableBar
					case "tbInsertTable":	tbInsertTable_Click(sender, e); break;
					case "tbInsertColumnLeft":	iInsertColumnLeft_Click(sender, e); break;
					case "tbInsertColumnRight":	iInsertColumnRight_Click(sender, e); break;
					case "tbInsertRowAbove":	iInsertRowAbove_Click(sender, e); break;
					case "tbInsertRowBelow":	iInsertRowBelow_Click(sender, e); break;
					case "tbDeleteColumn":	iDeleteColumn_Click(sender, e); break;
					case "tbDeleteRows":	iDeleteRows_Click(sender, e); break;
					// TextEditorBar
					case "teExportPDF":		iExportToPDF_Click(sender, e); break;
					case "teViewHeadersFooters":	teViewHeadersFooters_Click(sender, e); break;
					case "teSwitchHeaderFooter":	teSwitchHeaderFooter_Click(sender, e); break;
					case "teFormatHeadersFooters":	teFormatHeadersFooters_Click(sender, e); break;
					case "teStyles":	teStyles_Click(sender, e); break;
					case "teTextColor":	teTextColor_Click(sender, e); break;
					// dnbContextMenu
					case "cmnUndo":		txtNotes.Undo(); break;
					case "cmnRedo":		txtNotes.Redo(); break;
					case "cmnCut":		txtNotes.Cut(); break;
					case "cmnCopy":		txtNotes.Copy(); break;
					case "cmnPaste":	txtNotes.Paste(); break;
					case "cmnDelete":	txtNotes.Clear(); break;
					case "cmnSelectAll":	txtNotes.SelectAll(); break;
					
					// Menu
						// File
					case "iSaveAs":		iSaveAs_Click(sender, e); break;
					case "iSpell":		rapidSpellDialog.Check(); break;
					case "iExportToPDF":	iExportToPDF_Click(sender, e); break;
					case "iPageSetup":	sbPageSetup_Click(sender, e); break;
					case "iPrintPreview":	txtNotes.PrintPreview("CodeKeeper .NET Document"); break;
					case "iPrint":		txtNotes.Print("CodeKeeper .NET Document"); break;
						// Edit
					case "iUndo":		sbUndo_Click(sender, e); break;
					case "iRedo":		txtNotes.Redo(); break;
					case "iCut":		sbCut_Click(sender, e); break;
					case "iCopy":		sbCopy_Click(sender, e); break;
					case "iPaste":		sbPaste_Click(sender, e); break;
					case "iDelete":		txtNotes.Clear(); break;
					case "iSelectAll":	txtNotes.SelectAll(); break;
					case "iFind":		txtNotes.Find(); break;
					case "iReplace":	txtNotes.Replace(); break;
						// View
					case "iNormal":
						((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmView"].SubItems["iNormal"]).Checked = true;
						((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmView"].SubItems["iPageLayout"]).Checked = false;
						txtNotes.ViewMode = TXTextControl.ViewMode.Normal;
						break;
					case "iPageLayout":
						((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmView"].SubItems["iNormal"]).Checked = false;
						((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmView"].SubItems["iPageLayout"]).Checked = true;
						txtNotes.ViewMode = TXTextControl.ViewMode.PageView;
						break;
					case "iViewHeadersFooters":	teViewHeadersFooters_Click(sender, e); break;
					case "iSwitchBetweenHeaderFooter":	teSwitchHeaderFooter_Click(sender, e); break;
						// View | Zoom
					case "i25prc":		txtNotes.ZoomFactor = 25; break;
					case "i50prc":		txtNotes.ZoomFactor = 50; break;
					case "i75prc":		txtNotes.ZoomFactor = 75; break;
					case "i100prc":		txtNotes.ZoomFactor = 100; break;
					case "i150prc":		txtNotes.ZoomFactor = 150; break;
					case "i200prc":		txtNotes.ZoomFactor = 200; break;
					case "i300prc":		txtNotes.ZoomFactor = 300; break;
						// Insert
					case "iInsertFile":	txtNotes.Selection.Load(StreamType.All, loadSettings); break;
					case "iImageAsCharacter":	txtNotes.Images.Add(); break;
						// Format
					case "iCharacter":	txtNotes.FontDialog(); break;
					case "iParagraph":	txtNotes.ParagraphFormatDialog(); break;
					case "iTabs":		txtNotes.TabDialog(); break;
					case "iAttributes":	txtNotes.ListFormatDialog(); break;
						// Format - Bullets and numbering
					case "iIncreaseLevel":
						// The level and the indent move together: with a hanging indent of 360, a
						// level-2 item at left indent 720 becomes level 3 at 1080. PopupShowing
						// enables this only below level 10, and decreasing only above level 1.
						txtNotes.Selection.ListFormat.Level += 1;
						txtNotes.Selection.ListFormat.LeftIndent += txtNotes.Selection.ListFormat.HangingIndent;
						break;
					case "iDecreaseLevel":
						txtNotes.Selection.ListFormat.Level -= 1;
						txtNotes.Selection.ListFormat.LeftIndent -= txtNotes.Selection.ListFormat.HangingIndent;
						break;
					// These numbered formats all use ListType.Numbered; the visible numbering comes
					// from NumberFormat.
					case "i123":
						txtNotes.Selection.ListFormat.Type = ListType.Numbered;
						txtNotes.Selection.ListFormat.NumberFormat = NumberFormat.ArabicNumbers;
						break;
					case "iABCb":
						txtNotes.Selection.ListFormat.Type = ListType.Numbered;
						txtNotes.Selection.ListFormat.NumberFormat = NumberFormat.CapitalLetters;
						break;
					case "iABCs":
						txtNotes.Selection.ListFormat.Type = ListType.Numbered;
						txtNotes.Selection.ListFormat.NumberFormat = NumberFormat.Letters;
						break;
					case "iRomeB":
						txtNotes.Selection.ListFormat.Type = ListType.Numbered;
						txtNotes.Selection.ListFormat.NumberFormat = NumberFormat.CapitalRomanNumbers;
						break;
					case "iRomeS":
						txtNotes.Selection.ListFormat.Type = ListType.Numbered;
						txtNotes.Selection.ListFormat.NumberFormat = NumberFormat.RomanNumbers;
						break;
					case "iBullets":	txtNotes.Selection.ListFormat.Type = ListType.Bulleted; break;
						// Format
					case "iStyles":		teStyles_Click(sender, e); break;
					case "iFormatHeadersFooters":	teFormatHeadersFooters_Click(sender, e); break;
					case "iTextColor":	teTextColor_Click(sender, e); break;
					// colorDialog is shared with the text-colour commands, so it opens on the last
					// colour picked by any of them.
					case "iTextBackgroundColor":
						if (colorDialog.ShowDialog() == DialogResult.OK)
							txtNotes.Selection.TextBackColor = colorDialog.Color;
						break;
					case "iDocumentBackgroundColor":
						if (colorDialog.ShowDialog() == DialogResult.OK)
							txtNotes.BackColor = colorDialog.Color;
						break;
						// Format | Image (visible only if selected)
					case "iImage":		iImage_Click(sender, e); break;
						// Table
					case "iInsertTable":	tbInsertTable_Click(sender, e); break;
					case "iInsertColumnLeft":	iInsertColumnLeft_Click(sender, e); break;
					case "iInsertColumnRight":	iInsertColumnRight_Click(sender, e); break;
					case "iInsertRowAbove":	iInsertRowAbove_Click(sender, e); break;
					case "iInsertRowBelow":	iInsertRowBelow_Click(sender, e); break;
					// Tables.GetItem with no arguments, used here and in the select cases, refers
					// to the table at the input position. PopupShowing enables these items only
					// when that table, row or cell exists; a null here would throw and be shown by
					// the catch below.
					case "iDeleteTable":	txtNotes.Tables.Remove(); break;
					case "iDeleteColumn":	iDeleteColumn_Click(sender, e); break;
					case "iDeleteRows":		iDeleteRows_Click(sender, e); break;
					case "iSelectTable":	txtNotes.Tables.GetItem().Select(); break;
					case "iSelectRow":		txtNotes.Tables.GetItem().Rows.GetItem().Select(); break;
					case "iSelectCell":		txtNotes.Tables.GetItem().Cells.GetItem().Select(); break;
					// Toggles grid-line display for every table; PopupShowing shows the current
					// state as the item's check mark.
					case "iGridLines":		txtNotes.Tables.GridLines = !txtNotes.Tables.GridLines; break;
					case "iProperties":		txtNotes.TableFormatDialog(); break;
				}
			}
			catch (Exception ex) { MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }
		}
		
		/// <summary>
		/// Runs before any menu or context menu opens and recomputes the items' enabled and checked
		/// states from the editor's current state, since menu items are not refreshed as the caret
		/// moves.
		/// </summary>
		private void dnbCategory_PopupShowing(object sender, EventArgs e)
		{
			// Edit
			dnbCategory.ContextMenus["contextMenuNotes"].SubItems["cmnSelectAll"].Enabled = txtNotes.CanSelect;
			// Edit
			dnbCategory.ContextMenus["contextMenuNotes"].SubItems["cmnCut"].Enabled = txtNotes.CanCopy;
			dnbCategory.ContextMenus["contextMenuNotes"].SubItems["cmnCopy"].Enabled = txtNotes.CanCopy;
			// Delete stays enabled even with nothing selected.
			dnbCategory.ContextMenus["contextMenuNotes"].SubItems["cmnDelete"].Enabled = true;
			dnbCategory.ContextMenus["contextMenuNotes"].SubItems["cmnPaste"].Enabled = txtNotes.CanPaste;
			dnbCategory.ContextMenus["contextMenuNotes"].SubItems["cmnUndo"].Enabled = txtNotes.CanUndo;
			dnbCategory.ContextMenus["contextMenuNotes"].SubItems["cmnRedo"].Enabled = txtNotes.CanRedo;
			
			dnbCategory.Bars["TopMainMenu"].Items["mmEdit"].SubItems["iUndo"].Enabled = txtNotes.CanUndo;
			dnbCategory.Bars["TopMainMenu"].Items["mmEdit"].SubItems["iRedo"].Enabled = txtNotes.CanRedo;
			
			
			// check the zoom factor
			// that the user has currently set
			((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i25prc"]).Checked = 
				(txtNotes.ZoomFactor == 25);
			((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i50prc"]).Checked = 
				(txtNotes.ZoomFactor == 50);
			((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i75prc"]).Checked = 
				(txtNotes.ZoomFactor == 75);
			((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i100prc"]).Checked = 
				(txtNotes.ZoomFactor == 100);
			((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i150prc"]).Checked = 
				(txtNotes.ZoomFactor == 150);
			((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i200prc"]).Checked = 
				(txtNotes.ZoomFactor == 200);
			((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i300prc"]).Checked = 
				(txtNotes.ZoomFactor == 300);

			// Together with the line below, this keeps list levels within 1 to 10 and disables
			// both level commands outside a list.
			dnbCategory.Bars["TopMainMenu"].Items["mmFormat"].SubItems["smBulletsNumbering"].SubItems["iIncreaseLevel"].Enabled = 
				(txtNotes.Selection.ListFormat.Type != ListType.NoList) &&
				(txtNotes.Selection.ListFormat.Level < 10);
			dnbCategory.Bars["TopMainMenu"].Items["mmFormat"].SubItems["smBulletsNumbering"].SubItems["iDecreaseLevel"].Enabled = 
				(txtNotes.Selection.ListFormat.Type != ListType.NoList) &&
				(txtNotes.Selection.ListFormat.Level > 1);

			// Table Properties is available only while the caret is inside a table.
			dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["iProperties"].Enabled = (txtNotes.Tables.GetItem() != null);
	
			((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["iGridLines"]).Checked = txtNotes.Tables.GridLines;
			
			dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertTable"].Enabled = txtNotes.Tables.CanAdd;
			
			// Null when the caret is outside any table; the insert and delete items below are then
			// disabled, and inside a table they follow the table's CanAdd and CanRemove.
			TXTextControl.Table table = txtNotes.Tables.GetItem();
			
			if (table == null)
			{
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertColumnLeft"].Enabled = false;
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertColumnRight"].Enabled = false;
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertRowAbove"].Enabled = false;
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertRowBelow"].Enabled = false;
			}
			else
			{
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertColumnLeft"].Enabled = table.Columns.CanAdd;
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertColumnRight"].Enabled = table.Columns.CanAdd;
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertRowAbove"].Enabled = table.Rows.CanAdd;
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertRowBelow"].Enabled = table.Rows.CanAdd;
			}
			
			if (table == null)
			{
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smDelete"].SubItems["iDeleteTable"].Enabled = false;
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smDelete"].SubItems["iDeleteColumn"].Enabled = false;
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smDelete"].SubItems["iDeleteRows"].Enabled = false;
			}
			else
			{
				// Deleting the whole table is always allowed inside a table, unlike columns and
				// rows, which depend on CanRemove.
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smDelete"].SubItems["iDeleteTable"].Enabled = true;
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smDelete"].SubItems["iDeleteColumn"].Enabled = table.Columns.CanRemove;
				dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smDelete"].SubItems["iDeleteRows"].Enabled = table.Rows.CanRemove;
			}
		// selects
			TXTextControl.Table t = null;
			TXTextControl.TableRow tableRow = null;
			TXTextControl.TableCell tableCell = null;
			
			// The row and cell are looked up only inside a table; each select item is enabled only
			// for a part that exists at the caret.
			t = txtNotes.Tables.GetItem();
			if (t != null)
			{
				tableRow = t.Rows.GetItem();
				tableCell = t.Cells.GetItem();
			}

			dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smSelect"].SubItems["iSelectTable"].Enabled = (t != null);
			dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smSelect"].SubItems["iSelectRow"].Enabled = (tableRow != null);
			dnbCategory.Bars["TopMainMenu"].Items["mmTable"].SubItems["smSelect"].SubItems["iSelectCell"].Enabled = (tableCell != null);		

			//view property

			((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmView"].SubItems["iNormal"]).Checked = 
				(txtNotes.ViewMode == TXTextControl.ViewMode.Normal);
			((DevComponents.DotNetBar.ButtonItem)dnbCategory.Bars["TopMainMenu"].Items["mmView"].SubItems["iPageLayout"]).Checked = 
				(txtNotes.ViewMode == TXTextControl.ViewMode.PageView);

			// image property

			dnbCategory.Bars["TopMainMenu"].Items["mmFormat"].SubItems["iImage"].Enabled = 
				(txtNotes.Images.GetItem() != null);

			// header and footer

			dnbCategory.Bars["TopMainMenu"].Items["mmFormat"].SubItems["iFormatHeadersFooters"].Enabled = 
				(txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header) != null ||
				txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer) != null);
		}
#endregion
		
#region HeadersFooters
		/// <summary>
		/// Enables the format and switch items in both the main menu and the TextEditorBar, and
		/// records the active header or footer for switching.
		/// </summary>
		private void WTFrm_Category_txtNotes_HeaderFooterActivated(object sender, TXTextControl.HeaderFooterEventArgs e)
		{
			// change icons
			dnbCategory.Bars["TopMainMenu"].Items["mmFormat"].SubItems["iFormatHeadersFooters"].Enabled = true;
			dnbCategory.Bars["TopMainMenu"].Items["mmFormat"].SubItems["iSwitchBetweenHeaderFooter"].Enabled = true;
			dnbCategory.Bars["TextEditorBar"].Items["cbHeadersFooters"].SubItems["teFormatHeadersFooters"].Enabled = true;
			dnbCategory.Bars["TextEditorBar"].Items["cbHeadersFooters"].SubItems["teSwitchHeaderFooter"].Enabled = true;
			this.activeHeaderFooter = e.HeaderFooter;
		}
		
		/// <summary>
		/// Disables the same items and clears the record, so the switch command does nothing once
		/// the caret leaves a header or footer.
		/// </summary>
		private void WTFrm_Category_txtNotes_HeaderFooterDeactivated(object sender, TXTextControl.HeaderFooterEventArgs e)
		{
			// change icons
			dnbCategory.Bars["TopMainMenu"].Items["mmFormat"].SubItems["iFormatHeadersFooters"].Enabled = false;
			dnbCategory.Bars["TopMainMenu"].Items["mmFormat"].SubItems["iSwitchBetweenHeaderFooter"].Enabled = false;
			dnbCategory.Bars["TextEditorBar"].Items["cbHeadersFooters"].SubItems["teFormatHeadersFooters"].Enabled = false;
			dnbCategory.Bars["TextEditorBar"].Items["cbHeadersFooters"].SubItems["teSwitchHeaderFooter"].Enabled = false;
			this.activeHeaderFooter = null;
		}
#endregion
		
#region Toolbar methods
		/// <summary>
		/// Applies the given style as is to the manager; a style with no case below leaves
		/// dnbCategory.Style unchanged.
		/// </summary>
		private void doChangesStyle(DevComponents.DotNetBar.eDotNetBarStyle style)
		{
			switch (style)
			{
				case DevComponents.DotNetBar.eDotNetBarStyle.Office2000:
					{
						// Office 2000 Style
						this.dnbCategory.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2000;
						break;
					}
				case DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP:
					{
						// Office XP Style
						this.dnbCategory.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
						break;
					}
				case DevComponents.DotNetBar.eDotNetBarStyle.Office2003:
					{
						// Office 2003 Style
						this.dnbCategory.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
						break;
					}
			}
		}
		
		/// <summary>
		/// RecalcLayout is called on each bar so that the ThemeAware change affects its layout, and
		/// Refresh then repaints the form.
		/// </summary>
		private void doChangesTheme()
		{
			if (dnbCategory.IsThemeActive == true)
			{
				foreach (DevComponents.DotNetBar.Bar bar in dnbCategory.Bars)
				{	bar.ThemeAware = themeAware;
					// update toolbar style
					bar.RecalcLayout();
				}
				this.Refresh();
			}
			else	// OS doesn't support themes
			{
				foreach (DevComponents.DotNetBar.Bar bar in this.dnbCategory.Bars)
				{	bar.ThemeAware = false;
					bar.RecalcLayout();
				}
				this.Refresh();
			}
		}
		
		/// Inside notes
		private void WTFrm_Category_txtNotes_InputPositionChanged(object sender, EventArgs e)
		{
			// Runs on every caret move and once from Load. It does for the toolbars what
			// PopupShowing does for the menus: it sets undo/redo, table insert/delete and
			// header/footer formatting from the editor's state at the caret.
			dnbCategory.Bars["StandardBar"].Items["sbUndo"].Enabled = txtNotes.CanUndo;
			dnbCategory.Bars["StandardBar"].Items["sbRedo"].Enabled = txtNotes.CanRedo;

			// deactivate Insert buttons if they are not available
			dnbCategory.Bars["TableBar"].Items["tbInsertTable"].Enabled = txtNotes.Tables.CanAdd;

			// Null outside a table, which disables all column and row buttons; inside a table,
			// each button follows that table's CanAdd or CanRemove.
			TXTextControl.Table table = txtNotes.Tables.GetItem();
			
			if (table == null)
			{
				dnbCategory.Bars["TableBar"].Items["cbInsertColumn"].SubItems["tbInsertColumnLeft"].Enabled = false;
				dnbCategory.Bars["TableBar"].Items["cbInsertColumn"].SubItems["tbInsertColumnRight"].Enabled = false;
				dnbCategory.Bars["TableBar"].Items["cbInsertRow"].SubItems["tbInsertRowAbove"].Enabled = false;
				dnbCategory.Bars["TableBar"].Items["cbInsertRow"].SubItems["tbInsertRowBelow"].Enabled = false;
			}
			else
			{
				dnbCategory.Bars["TableBar"].Items["cbInsertColumn"].SubItems["tbInsertColumnLeft"].Enabled = table.Columns.CanAdd;
				dnbCategory.Bars["TableBar"].Items["cbInsertColumn"].SubItems["tbInsertColumnRight"].Enabled = table.Columns.CanAdd;
				dnbCategory.Bars["TableBar"].Items["cbInsertRow"].SubItems["tbInsertRowAbove"].Enabled = table.Rows.CanAdd;
				dnbCategory.Bars["TableBar"].Items["cbInsertRow"].SubItems["tbInsertRowBelow"].Enabled = table.Rows.CanAdd;
			}
			
			// deactivate Delete buttons if they are not available
			if (table == null)
			{
				dnbCategory.Bars["TableBar"].Items["tbDeleteColumn"].Enabled = false;
				dnbCategory.Bars["TableBar"].Items["tbDeleteRows"].Enabled = false;
			}
			else
			{
				dnbCategory.Bars["TableBar"].Items["tbDeleteColumn"].Enabled = table.Columns.CanRemove;
				dnbCategory.Bars["TableBar"].Items["tbDeleteRows"].Enabled = table.Rows.CanRemove;
			}
			
			// deactivate header/footer if they are not available
			dnbCategory.Bars["TextEditorBar"].Items["cbHeadersFooters"].SubItems["teFormatHeadersFooters"].Enabled = 
				(txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header) != null ||
				txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer) != null);
		}
#endregion
		
		/// <summary>NAME (MAX 50)</summary>
		public string ItemName
		{	get	{ return txtName.Text;	}
		}
		/// <summary>NOTES</summary>
		public string Notes
		{	get	{	return notes;	}
		}

#region Left Buttons + View + Options + Page Setup + Help Methods
		/// <summary>
		/// Copies the editor's page margins and size into the save settings so the written file
		/// keeps its page layout. This writes outside the dialog and does not change the notes
		/// field.
		/// </summary>
		private void iSaveAs_Click(object sender, System.EventArgs e)
		{
			TXTextControl.SaveSettings s = new TXTextControl.SaveSettings();
			s.PageMargins = this.txtNotes.PageMargins;
			s.PageSize = this.txtNotes.PageSize;
			
			this.txtNotes.Save(TXTextControl.StreamType.All, s);
		}
		
		private void sbCut_Click(object sender, System.EventArgs e)
		{
			// The name box takes priority when focused, so the same toolbar or menu command acts
			// on whichever field the user is in; copy, paste and undo below follow the same rule.
			if (txtName.Focused)
				txtName.Cut();
			else
				txtNotes.Cut();
		}

		private void sbCopy_Click(object sender, System.EventArgs e)
		{
			if (txtName.Focused)
				txtName.Copy();
			else
				txtNotes.Copy();
		}

		private void sbPaste_Click(object sender, System.EventArgs e)
		{
			if (txtName.Focused)
				txtName.Paste();
			else
				txtNotes.Paste();
		}
		
		private void sbUndo_Click(object sender, System.EventArgs e)
		{
			if (txtName.Focused)
				txtName.Undo();
			else
				txtNotes.Undo();
		}
		
		private void sbPageSetup_Click(object sender, System.EventArgs e)
		{
			PageSetup dlg = new PageSetup();
			dlg.ShowDialog(txtNotes);
		}
		
		private void tbInsertTable_Click(object sender, System.EventArgs e)
		{
			// The insert-table dialog works on the editor through its tx field and is disposed
			// right after ShowDialog, since a form shown modally is not disposed when it closes.
			frmInsertTable f = new frmInsertTable();
			f.tx = txtNotes;
			f.ShowDialog();
			f.Dispose();
		}

		private void teViewHeadersFooters_Click(object sender, System.EventArgs e)
		{
			// guarantee that the header and footer exist
			try
			{
				// All four header and footer kinds are added only when none exist, so existing
				// ones are kept. Activation then prefers the first-page header and falls back to
				// the regular one, and it raises HeaderFooterActivated. Any exception is ignored.
				if (txtNotes.HeadersAndFooters.Count == 0)
					txtNotes.HeadersAndFooters.Add(TXTextControl.HeaderFooterType.Header | TXTextControl.HeaderFooterType.FirstPageHeader
						| TXTextControl.HeaderFooterType.Footer | TXTextControl.HeaderFooterType.FirstPageFooter);

				txtNotes.HeadersAndFooters.Styles = TXTextControl.HeaderFooterStyles.Normal;
				
				TXTextControl.HeaderFooter headerFooter = txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageHeader);
				
				if(headerFooter == null)
					headerFooter = txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header);

				if(headerFooter != null)
					headerFooter.Activate();
			}
			catch { }
		}
		
		private void teSwitchHeaderFooter_Click(object sender, System.EventArgs e)
		{	// switch from header to footer and vice versa
			// Pairs Header with Footer and FirstPageHeader with FirstPageFooter; with nothing
			// active, nothing happens.
			if (this.activeHeaderFooter != null)
			{
				if (this.activeHeaderFooter.Type == TXTextControl.HeaderFooterType.Header)
				{
					txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer).Activate();
				}
				else if (this.activeHeaderFooter.Type == TXTextControl.HeaderFooterType.Footer)
				{
					txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header).Activate();
				}
				else if (this.activeHeaderFooter.Type == TXTextControl.HeaderFooterType.FirstPageHeader)
				{
					txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageFooter).Activate();
				}
				else if (this.activeHeaderFooter.Type == TXTextControl.HeaderFooterType.FirstPageFooter)
				{
					txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageHeader).Activate();
				}
			}
		}
		
		private void teFormatHeadersFooters_Click(object sender, System.EventArgs e)
		{
			try
			{	// show headers/footers settings
				// Follows the same pattern as the insert-table dialog: the editor goes in through
				// tx, and the form is disposed after its modal run; errors are swallowed.
				frmHeaderSettings frm = new frmHeaderSettings();
				
				frm.tx = txtNotes;
				frm.ShowDialog();
				frm.Dispose();
			}
			catch { }
		}

		private void iImage_Click(object sender, System.EventArgs e)
		{
			// Edits the image at the input position; PopupShowing enables the menu item only when
			// GetItem returns one.
			CodeKeeper.NET.frmImage f = new frmImage();
			f.tx = txtNotes;
			f.Image = txtNotes.Images.GetItem();
			f.ShowDialog();
			f.Dispose();
		}
		
		private void iExportToPDF_Click(object sender, System.EventArgs e)
		{
			// Exports a PDF copy of the editor's content; the notes field is not affected.
			txtNotes.Save(TXTextControl.StreamType.AdobePDF);
		}
		
		private void teTextColor_Click(object sender, System.EventArgs e)
		{
			if (colorDialog.ShowDialog() == DialogResult.OK)
				txtNotes.Selection.ForeColor = colorDialog.Color;
		}
		
		private void teStyles_Click(object sender, System.EventArgs e)
		{
			txtNotes.FormattingStylesDialog();
		}
		
		/// <summary>
		/// This helper and those below change the table at the input position. They are reached
		/// only through items enabled by PopupShowing or InputPositionChanged when that table
		/// exists and CanAdd or CanRemove allows the change.
		/// </summary>
		private void iInsertColumnLeft_Click(object sender, System.EventArgs e)
		{
			txtNotes.Tables.GetItem().Columns.Add(TXTextControl.TableAddPosition.Before);
		}
		
		private void iInsertColumnRight_Click(object sender, System.EventArgs e)
		{
			txtNotes.Tables.GetItem().Columns.Add(TXTextControl.TableAddPosition.After);
		}
		
		private void iInsertRowAbove_Click(object sender, System.EventArgs e)
		{
			// The count of 1 adds a single row at a time.
			txtNotes.Tables.GetItem().Rows.Add(TXTextControl.TableAddPosition.Before, 1);
		}
		
		private void iInsertRowBelow_Click(object sender, System.EventArgs e)
		{
			txtNotes.Tables.GetItem().Rows.Add(TXTextControl.TableAddPosition.After, 1);
		}
		
		private void iDeleteColumn_Click(object sender, System.EventArgs e)
		{
			txtNotes.Tables.GetItem().Columns.Remove();
		}
		
		private void iDeleteRows_Click(object sender, System.EventArgs e)
		{
			txtNotes.Tables.GetItem().Rows.Remove();
		}
#endregion
		
#region Misc controls + methods behind + RightClick
		private void txtNotes_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Gives the editor focus before its context menu opens, so the menu's commands and
			// PopupShowing's states refer to the notes even if the name box had focus.
			if(e.Button == MouseButtons.Right)
				this.txtNotes.Focus();
		}
		
		private void txtName_TextChanged(object sender, System.EventArgs e)
		{
			// The counter is always updated but shown only past the limit; e.g. 51 characters
			// shows a red "51", the same length btnOK_Click rejects.
			this.lblCount.Text = this.txtName.Text.Length.ToString();
			if(this.txtName.Text.Length > 50)
				this.lblCount.Visible = true;
			else
				this.lblCount.Visible = false;
		}
		
		private void txtName_Enter(object sender, System.EventArgs e)
		{
			// Redo is disabled in the toolbar, menu and context menu because every Redo command
			// goes to txtNotes, which would change the notes while the user is typing the name.
			if(this.txtName.Focused)
			{
				dnbCategory.Bars["StandardBar"].Items["sbRedo"].Enabled = false;
				dnbCategory.Bars["TopMainMenu"].Items["mmEdit"].SubItems["iRedo"].Enabled = false;
				dnbCategory.ContextMenus["contextMenuNotes"].SubItems["cmnRedo"].Enabled = false;
			}
		}
		
		private void txtName_Leave(object sender, System.EventArgs e)
		{
			// Restores the three redo items from the editor's own redo state once the name box
			// loses focus.
			if(!this.txtName.Focused)
			{
				dnbCategory.Bars["StandardBar"].Items["sbRedo"].Enabled = txtNotes.CanRedo;
				dnbCategory.Bars["TopMainMenu"].Items["mmEdit"].SubItems["iRedo"].Enabled = txtNotes.CanRedo;
				dnbCategory.ContextMenus["contextMenuNotes"].SubItems["cmnRedo"].Enabled = txtNotes.CanRedo;
			}
		}
#endregion

#region Spell
		/// <summary>
		/// Created by a field initializer, which runs before the constructor body, so it already
		/// exists when Load gives it the editor adapter.
		/// </summary>
		RapidSpellAsYouType rapidSpellAsYouType = new RapidSpellAsYouType();
		// Spell initializations
		private bool checkAsYouType = false;
		/// <summary>
		/// Together with checkAsYouType, this holds the spelling settings from the constructors: 2,
		/// 3 and 4 select German, French and Spanish in Load, and the default 1 or any other value
		/// keeps English.
		/// </summary>
		private int spellDictionary = 1;
#endregion
	}
}
