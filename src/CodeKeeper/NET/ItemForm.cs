/*
 * Provides the dialog for creating or editing one stored item, which holds a name, a category,
 * source code in a syntax-coloured editor and rich-text notes. Each of the two constructors fills
 * the fields and the controls, and ItemForm_OnLoad then applies the settings that need the bar
 * manager, such as the language, the style, the saved layout, the notes content and spell
 * checking. Every menu, toolbar and context-menu click goes through dnb_OnItemClick, which calls a
 * helper that acts on the code editor when tab 0 is selected and on the notes control when tab 1
 * is selected. fm_StateButtons and dnb_OnPopupShowing recompute which items are enabled or checked
 * for the active tab. When OK passes validation, the notes are serialised into strNotes, and the
 * caller reads ItemName, Category, Code and Notes after the dialog returns DialogResult.OK.
 */
using System;
using TXTextControl;
using Elnovik.Windows.Forms.Edit;
using System.Windows.Forms;

namespace CodeKeeper.NET {
    /// <summary>
    /// The caller reads the results through the getters only after DialogResult is OK. Settings
    /// passed to a constructor are kept in fields, and ItemForm_OnLoad applies them to the bar
    /// items, because this class first looks those items up by name from the Load handler.
    /// </summary>
    public class ItemForm : System.Windows.Forms.Form {
        /// <summary>
        /// Owns the main menu, the toolbars and both context menus. Every item is looked up by
        /// string, as bar name then item name, so renaming an item in the bar definition silently
        /// breaks the lookups throughout this class.
        /// </summary>
        private DevComponents.DotNetBar.DotNetBarManager dnbItem;
        private DevComponents.DotNetBar.DockSite barLeftDockSite;
        private DevComponents.DotNetBar.DockSite barRightDockSite;
        private DevComponents.DotNetBar.DockSite barTopDockSite;
        private DevComponents.DotNetBar.DockSite barBottomDockSite;
        /// <summary>
        /// Shared by the bar manager and by the tab control, whose pages pick their icons from it
        /// by index.
        /// </summary>
        private System.Windows.Forms.ImageList dnbItemImgList;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel btnPanel;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageCode;
        private Elnovik.Windows.Forms.Edit.EditControl txtCode;
        private System.Windows.Forms.TabPage tabPageNotes;
        /// <summary>
        /// Holds the syntax setting key, for example "CSharpIni", not a display name.
        /// txtCodeLanguage overwrites it whenever a language is applied, so after the dialog closes
        /// it holds the last language chosen.
        /// </summary>
        public string LangFromItemForm;
        /// <summary>
        /// Copied from the constructor. doChangesTheme uses it only while the bar manager reports
        /// an active theme; otherwise bars are forced to be non-themed.
        /// </summary>
        private bool themeAware = false;
        /// <summary>
        /// ItemForm_OnLoad maps 30, 20 and 10 to bar styles. Any other value keeps the Office2003
        /// style that the designer sets.
        /// </summary>
        private int barStyle = 30;
        private Elnovik.Splitter.CollapsibleSplitter itemFormCS;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblCategory;
        /// <summary>
        /// Raised only by the bar manager's DefinitionLoaded event. The CanUndo, CanRedo and
        /// CanPaste handlers check it so that they touch StandardBar items only after that event
        /// has fired.
        /// </summary>
        private bool definitionLoaded = false;
        private DevComponents.DotNetBar.ButtonItem buttonItem1;
        private System.Windows.Forms.Panel pnNotesToolbar;
        private Elnovik.Spell.RSTextControl txtNotes;
        private TXTextControl.ButtonBar tblNotes;
        /// <summary>
        /// Notes as an RTF string. In edit mode it first holds the incoming notes, which
        /// ItemForm_OnLoad loads into txtNotes. btnOK_Click replaces it with the control's current
        /// RTF. For a new item it stays null until OK succeeds.
        /// </summary>
        private string strNotes;
        /// <summary>
        /// Defaults to on. The constructors overwrite it, and ItemForm_OnLoad uses it to choose
        /// between applying a language and disabling the language button.
        /// </summary>
        private bool syntaxColoring = true;
        private TXTextControl.RulerBar notesRulerBar;
        private TXTextControl.StatusBar notesStatusBar;
		private System.Windows.Forms.ColorDialog colorDialog;
		/// <summary>
		/// Only the edit constructor sets this. It decides whether ItemForm_OnLoad loads strNotes
		/// into the notes control.
		/// </summary>
		private bool editMode = false;
		private DevComponents.Editors.ComboBoxEx cboCategory;
		private System.Windows.Forms.Label lblCount;
		private Keyoti.RapidSpell.RapidSpellDialog rapidSpellDialog;
		/// <summary>
		/// Created here rather than in InitializeComponent, so it is not part of the components
		/// container. ItemForm_OnLoad attaches it to txtNotes.
		/// </summary>
		private Keyoti.RapidSpell.RapidSpellAsYouType rapidSpellAsYouType = new Keyoti.RapidSpell.RapidSpellAsYouType();
		/// <summary>
		/// Set when a header or footer of the notes document becomes active and cleared when it is
		/// deactivated. fm_SwitchBetwHeadersFooters reads its Type to choose the counterpart to
		/// activate.
		/// </summary>
		private TXTextControl.HeaderFooter currentHeaderFooter;
		private bool spellAsYouType = false;
		/// <summary>
		/// In ItemForm_OnLoad, 2, 3 and 4 select the German, French and Spanish dictionary files.
		/// Any other value, including the default 1, leaves the checkers' language settings
		/// untouched.
		/// </summary>
		private int spellDictionary = 1;

		/// <summary>
		/// Constructor for editing an existing item. It takes the name from tni, the code and notes
		/// from ci, preselects and locks the category named strCategory, and copies the code
		/// editor's display options from the caller. The notes are only stored here; the rich-text
		/// control receives them later in ItemForm_OnLoad.
		/// </summary>
		public ItemForm(System.Collections.ArrayList arrCategory, TreeNodeItem tni, CodeItem ci, string strCategory, bool cbIndicatorMarginED, bool cbLineNumberED, bool cbSelectionMarginED, bool cbStatusBarED, bool cbUserMarginED, int StyleIF, bool ThemeIF, string LangForItemForm, System.Drawing.Font FontFromMainForm, int TabSizeFromMainForm, int IndentSizeFromMainForm, bool KeepTabsFromMainForm, string IndentTypeFromMainForm, bool mfIsSyntaxON, bool SpellIF, int ifSpellDict) {
			InitializeComponent();
            // The combo is filled in arrCategory order, so combo index i is the same item as
            // arrCategory[i]. The search below relies on this.
            cboCategory.Items.AddRange(arrCategory.ToArray());
			bool found = false;
			// Linear search by Name that stops at the first match. For example, strCategory "SQL"
			// at arrCategory[2] gives SelectedIndex 2. Every element must be a TreeNodeItem, or
			// the cast throws. If nothing matches, no index is assigned here.
			for (int i=0; i < arrCategory.Count && !found; i++) {
				if (((TreeNodeItem) arrCategory[i]).Name == strCategory) {
					found = true;
					cboCategory.SelectedIndex = i;
				}
			}
			// The category cannot be changed while editing, so the Category getter returns the
			// item preselected above.
			cboCategory.Enabled = false;
			txtName.Text = tni.Name;
			// The code text goes in before any language is applied. The syntax setting file and
			// colouring are set later in ItemForm_OnLoad.
			txtCode.Text = ci.Code;
			// Kept as the raw RTF string rather than loaded now. ItemForm_OnLoad loads it after
			// the bars, tabs and layout are set up.
			strNotes = ci.Notes;
			// This flag makes ItemForm_OnLoad load strNotes into txtNotes. The new-item
			// constructor never sets it.
			editMode = true;
			this.Text = "Edit Item";
			themeAware = ThemeIF;
			barStyle = StyleIF;
			LangFromItemForm = LangForItemForm;
			syntaxColoring = mfIsSyntaxON;
			txtCode.Font = FontFromMainForm;
			// The five margin and bar visibility flags come straight from the caller's editor
			// options. The user-margin flag drives the grid lines.
			txtCode.IndicatorMarginVisible = cbIndicatorMarginED;
			txtCode.LineNumberMarginVisible = cbLineNumberED;
			txtCode.SelectionMarginVisible = cbSelectionMarginED;
			txtCode.StatusBarVisible = cbStatusBarED;
			txtCode.GridLinesVisible = cbUserMarginED;
			txtCode.TabSize = TabSizeFromMainForm;
			txtCode.IndentSize = IndentSizeFromMainForm;
			txtCode.KeepTabs = KeepTabsFromMainForm;
			// Exact, case-sensitive comparison. Any other value, including null, leaves the
			// editor's current indent type unchanged.
			if(IndentTypeFromMainForm == "None") {
				txtCode.IndentType = EditIndentType.None;
			} else if(IndentTypeFromMainForm == "Block") {
				txtCode.IndentType = EditIndentType.Block;
			} else if(IndentTypeFromMainForm == "Smart") {
				txtCode.IndentType = EditIndentType.Smart;
			}

			// Only stored here. ItemForm_OnLoad configures the as-you-type checker and the dialog
			// checker from these two values.
			spellAsYouType = SpellIF;
			spellDictionary = ifSpellDict;

        }
		/// <summary>
		/// Constructor for a new item. cbSelIndIT names the category to preselect and to show in
		/// the title, and the value "NoneItem" stands for no preselected category. When newitem is
		/// true, the clipboard is pasted into the code editor.
		/// </summary>
		public ItemForm(System.Collections.ArrayList arrCategory, bool cbIndicatorMarginIT, bool cbLineNumberIT, bool cbSelectionMarginIT, bool cbStatusBarIT, bool cbUserMarginIT, string cbSelIndIT, int StyleIE, bool ThemeIE, string LangForItemForm, System.Drawing.Font FontFromMainForm, int TabSizeFromMainForm, int IndentSizeFromMainForm, bool KeepTabsFromMainForm, string IndentTypeFromMainForm, bool newitem, bool mfIsSyntaxON, bool SpellIF, int ifSpellDict) {
			InitializeComponent();
			cboCategory.Items.AddRange(arrCategory.ToArray());
			// Here the selection goes through the combo's Text rather than an index, as in the
			// edit constructor, so it depends on the items' display text. If no category ends up
			// selected, btnOK_Click refuses to close.
			cboCategory.Text = cbSelIndIT;
			// Starts as false again. Only the bar manager's DefinitionLoaded event sets it to
			// true.
			definitionLoaded = false;
			// For example, cbSelIndIT "Utilities" gives the title: New Item in "Utilities".
			if (cbSelIndIT == "NoneItem") {
				this.Text = "New Item";
			} else {
				this.Text = "New Item in \"" + cbSelIndIT + "\"";
			}
			themeAware = ThemeIE;
			barStyle = StyleIE;
			LangFromItemForm = LangForItemForm;
			syntaxColoring = mfIsSyntaxON;
			txtCode.Font = FontFromMainForm;
			txtCode.LineNumberMarginVisible = cbLineNumberIT;
			txtCode.IndicatorMarginVisible = cbIndicatorMarginIT;
			txtCode.SelectionMarginVisible = cbSelectionMarginIT;
			txtCode.StatusBarVisible = cbStatusBarIT;
			txtCode.GridLinesVisible = cbUserMarginIT;
			txtCode.TabSize = TabSizeFromMainForm;
			txtCode.IndentSize = IndentSizeFromMainForm;
			txtCode.KeepTabs = KeepTabsFromMainForm;
			// The paste runs after the font, tab and indent size are set but before the indent
			// type is chosen below.
			if (newitem) {
				txtCode.Paste();
			}
			if(IndentTypeFromMainForm == "None") {
				txtCode.IndentType = EditIndentType.None;
			} else if(IndentTypeFromMainForm == "Block") {
				txtCode.IndentType = EditIndentType.Block;
			} else if(IndentTypeFromMainForm == "Smart") {
				txtCode.IndentType = EditIndentType.Smart;
			}

			// Applied in ItemForm_OnLoad, as in the edit constructor.
			spellAsYouType = SpellIF;
			spellDictionary = ifSpellDict;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Disposes managed components only for an explicit Dispose call, not during
			// finalisation. The container holds the image list and the bar manager, which the
			// designer code creates with this.components.
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			// Always reached, whatever the value of disposing, so the base form releases its own
			// resources.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ItemForm));
            this.dnbItemImgList = new System.Windows.Forms.ImageList(this.components);
            this.dnbItem = new DevComponents.DotNetBar.DotNetBarManager(this.components);
            this.barBottomDockSite = new DevComponents.DotNetBar.DockSite();
            this.barLeftDockSite = new DevComponents.DotNetBar.DockSite();
            this.barRightDockSite = new DevComponents.DotNetBar.DockSite();
            this.barTopDockSite = new DevComponents.DotNetBar.DockSite();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageCode = new System.Windows.Forms.TabPage();
            this.txtCode = new Elnovik.Windows.Forms.Edit.EditControl();
            this.tabPageNotes = new System.Windows.Forms.TabPage();
            this.txtNotes = new Elnovik.Spell.RSTextControl();
            this.notesStatusBar = new TXTextControl.StatusBar();
            this.notesRulerBar = new TXTextControl.RulerBar();
            this.pnNotesToolbar = new System.Windows.Forms.Panel();
            this.tblNotes = new TXTextControl.ButtonBar();
            this.btnPanel = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.itemFormCS = new Elnovik.Splitter.CollapsibleSplitter();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblCount = new System.Windows.Forms.Label();
            this.cboCategory = new DevComponents.Editors.ComboBoxEx();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.lblCategory = new System.Windows.Forms.Label();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.rapidSpellDialog = new Keyoti.RapidSpell.RapidSpellDialog();
            this.tabControl1.SuspendLayout();
            this.tabPageCode.SuspendLayout();
            this.tabPageNotes.SuspendLayout();
            this.pnNotesToolbar.SuspendLayout();
            this.btnPanel.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dnbItemImgList
            // 
            this.dnbItemImgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.dnbItemImgList.ImageSize = new System.Drawing.Size(16, 16);
            this.dnbItemImgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("dnbItemImgList.ImageStream")));
            this.dnbItemImgList.TransparentColor = System.Drawing.Color.Fuchsia;
            // 
            // dnbItem
            // 
            this.dnbItem.AllowUserBarCustomize = false;
            this.dnbItem.BottomDockSite = this.barBottomDockSite;
            this.dnbItem.DefinitionName = "ItemForm.dnbItem.xml";
            this.dnbItem.Images = this.dnbItemImgList;
            this.dnbItem.LeftDockSite = this.barLeftDockSite;
            this.dnbItem.ParentForm = this;
            this.dnbItem.RightDockSite = this.barRightDockSite;
            this.dnbItem.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
            this.dnbItem.TopDockSite = this.barTopDockSite;
            this.dnbItem.ItemClick += new System.EventHandler(this.dnb_OnItemClick);
            this.dnbItem.DefinitionLoaded += new System.EventHandler(this.dnbItem_OnDefinitionLoaded);
            this.dnbItem.PopupShowing += new System.EventHandler(this.dnb_OnPopupShowing);
            // 
            // barBottomDockSite
            // 
            this.barBottomDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barBottomDockSite.BackgroundImageAlpha = ((byte)(255));
            this.barBottomDockSite.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barBottomDockSite.Location = new System.Drawing.Point(0, 670);
            this.barBottomDockSite.Name = "barBottomDockSite";
            this.barBottomDockSite.Size = new System.Drawing.Size(840, 0);
            this.barBottomDockSite.TabIndex = 17;
            this.barBottomDockSite.TabStop = false;
            // 
            // barLeftDockSite
            // 
            this.barLeftDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barLeftDockSite.BackgroundImageAlpha = ((byte)(255));
            this.barLeftDockSite.Dock = System.Windows.Forms.DockStyle.Left;
            this.barLeftDockSite.Location = new System.Drawing.Point(0, 126);
            this.barLeftDockSite.Name = "barLeftDockSite";
            this.barLeftDockSite.Size = new System.Drawing.Size(0, 544);
            this.barLeftDockSite.TabIndex = 14;
            this.barLeftDockSite.TabStop = false;
            // 
            // barRightDockSite
            // 
            this.barRightDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barRightDockSite.BackgroundImageAlpha = ((byte)(255));
            this.barRightDockSite.Dock = System.Windows.Forms.DockStyle.Right;
            this.barRightDockSite.Location = new System.Drawing.Point(840, 126);
            this.barRightDockSite.Name = "barRightDockSite";
            this.barRightDockSite.Size = new System.Drawing.Size(0, 544);
            this.barRightDockSite.TabIndex = 15;
            this.barRightDockSite.TabStop = false;
            // 
            // barTopDockSite
            // 
            this.barTopDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barTopDockSite.BackgroundImageAlpha = ((byte)(255));
            this.barTopDockSite.Dock = System.Windows.Forms.DockStyle.Top;
            this.barTopDockSite.Location = new System.Drawing.Point(0, 0);
            this.barTopDockSite.Name = "barTopDockSite";
            this.barTopDockSite.Size = new System.Drawing.Size(840, 126);
            this.barTopDockSite.TabIndex = 16;
            this.barTopDockSite.TabStop = false;
            // 
            // tabControl1
            // 
            this.dnbItem.SetContextMenuEx(this.tabControl1, "contextMenuNotes");
            this.tabControl1.Controls.Add(this.tabPageCode);
            this.tabControl1.Controls.Add(this.tabPageNotes);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.ImageList = this.dnbItemImgList;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(840, 424);
            this.tabControl1.TabIndex = 10;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_OnSelectedIndexChanged);
            // 
            // tabPageCode
            // 
            this.tabPageCode.Controls.Add(this.txtCode);
            this.tabPageCode.ImageIndex = 28;
            this.tabPageCode.Location = new System.Drawing.Point(4, 23);
            this.tabPageCode.Name = "tabPageCode";
            this.tabPageCode.Size = new System.Drawing.Size(832, 397);
            this.tabPageCode.TabIndex = 0;
            this.tabPageCode.Text = "Code";
            // 
            // txtCode
            // 
            this.txtCode.ContextChoiceChar = new char[] {
        '.'};
            this.dnbItem.SetContextMenuEx(this.txtCode, "contextMenuCode");
            this.txtCode.ContextMenuVisible = false;
            this.txtCode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtCode.IndicatorMarginVisible = false;
            this.txtCode.Location = new System.Drawing.Point(0, 0);
            this.txtCode.Name = "txtCode";
            this.txtCode.RightMarginLineColumn = 80;
            this.txtCode.SelectionMarginVisible = true;
            this.txtCode.Size = new System.Drawing.Size(832, 397);
            this.txtCode.StartWithNewFile = true;
            this.txtCode.StatusBarVisible = false;
            this.txtCode.SyntaxColoringEnabled = false;
            this.txtCode.TabIndex = 0;
            this.txtCode.TextEncoding = ((System.Text.Encoding)(resources.GetObject("txtCode.TextEncoding")));
            this.txtCode.ViewportFirstLine = 0;
            this.txtCode.CanRedoChanged += new System.EventHandler(this.txtCode_CanRedoChanged);
            this.txtCode.CanUndoChanged += new System.EventHandler(this.txtCode_CanUndoChanged);
            this.txtCode.CanPasteChanged += new System.EventHandler(this.txtCode_CanPasteChanged);
            // 
            // tabPageNotes
            // 
            this.tabPageNotes.Controls.Add(this.txtNotes);
            this.tabPageNotes.Controls.Add(this.notesStatusBar);
            this.tabPageNotes.Controls.Add(this.notesRulerBar);
            this.tabPageNotes.Controls.Add(this.pnNotesToolbar);
            this.tabPageNotes.ImageIndex = 3;
            this.tabPageNotes.Location = new System.Drawing.Point(4, 23);
            this.tabPageNotes.Name = "tabPageNotes";
            this.tabPageNotes.Size = new System.Drawing.Size(832, 397);
            this.tabPageNotes.TabIndex = 1;
            this.tabPageNotes.Text = "Notes";
            this.tabPageNotes.Visible = false;
            // 
            // txtNotes
            // 
            this.dnbItem.SetContextMenuEx(this.txtNotes, "contextMenuNotes");
            this.txtNotes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtNotes.Font = new System.Drawing.Font("Arial", 10F);
            this.txtNotes.Location = new System.Drawing.Point(0, 55);
            this.txtNotes.Name = "txtNotes";
            this.txtNotes.Size = new System.Drawing.Size(832, 319);
            this.txtNotes.TabIndex = 2;
            this.txtNotes.ViewMode = TXTextControl.ViewMode.Normal;
            this.txtNotes.HeaderFooterActivated += new TXTextControl.HeaderFooterEventHandler(this.txtNote_HeaderFooterActivated);
            this.txtNotes.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtNotes_MouseDown);
            this.txtNotes.HeaderFooterDeactivated += new TXTextControl.HeaderFooterEventHandler(this.txtNote_HeaderFooterDeactivated);
            this.txtNotes.InputPositionChanged += new System.EventHandler(this.txtNotes_InputPositionChanged);
            // 
            // notesStatusBar
            // 
            this.notesStatusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.notesStatusBar.Location = new System.Drawing.Point(0, 374);
            this.notesStatusBar.Name = "NotesStatusBar";
            this.notesStatusBar.Size = new System.Drawing.Size(832, 23);
            this.notesStatusBar.TabIndex = 4;
            this.notesStatusBar.TabStop = false;
            // 
            // notesRulerBar
            // 
            this.notesRulerBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.notesRulerBar.Location = new System.Drawing.Point(0, 32);
            this.notesRulerBar.Name = "NotesRulerBar";
            this.notesRulerBar.Size = new System.Drawing.Size(832, 23);
            this.notesRulerBar.TabIndex = 3;
            this.notesRulerBar.TabStop = false;
            // 
            // pnNotesToolbar
            // 
            this.pnNotesToolbar.Controls.Add(this.tblNotes);
            this.pnNotesToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnNotesToolbar.Location = new System.Drawing.Point(0, 0);
            this.pnNotesToolbar.Name = "pnNotesToolbar";
            this.pnNotesToolbar.Size = new System.Drawing.Size(832, 32);
            this.pnNotesToolbar.TabIndex = 1;
            // 
            // tblNotes
            // 
            this.tblNotes.ButtonOffsets = new int[] {
        0,
        0,
        0,
        0,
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
            this.tblNotes.ButtonPositions = new TXTextControl.Button[] {
        TXTextControl.Button.StyleName,
        TXTextControl.Button.FontName,
        TXTextControl.Button.FontSize,
        TXTextControl.Button.Bold,
        TXTextControl.Button.Italic,
        TXTextControl.Button.Underline,
        TXTextControl.Button.AlignLeft,
        TXTextControl.Button.AlignCenter,
        TXTextControl.Button.AlignRight,
        TXTextControl.Button.AlignJustify,
        TXTextControl.Button.NumberedList,
        TXTextControl.Button.BulletedList,
        TXTextControl.Button.Zoom,
        TXTextControl.Button.TextColor,
        TXTextControl.Button.IncreaseIndent,
        TXTextControl.Button.LineSpacing,
        TXTextControl.Button.DecreaseIndent,
        TXTextControl.Button.ParagraphFrame,
        TXTextControl.Button.None,
        TXTextControl.Button.None};
            this.tblNotes.ButtonSeparators = new bool[] {
        false,
        false,
        false,
        false,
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
            this.tblNotes.Dock = System.Windows.Forms.DockStyle.Top;
            this.tblNotes.Location = new System.Drawing.Point(0, 0);
            this.tblNotes.Name = "tblNotes";
            this.tblNotes.Size = new System.Drawing.Size(832, 23);
            this.tblNotes.TabIndex = 0;
            this.tblNotes.TabStop = false;
            // 
            // btnPanel
            // 
            this.btnPanel.Controls.Add(this.btnCancel);
            this.btnPanel.Controls.Add(this.btnOK);
            this.btnPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnPanel.Location = new System.Drawing.Point(0, 630);
            this.btnPanel.Name = "btnPanel";
            this.btnPanel.Size = new System.Drawing.Size(840, 40);
            this.btnPanel.TabIndex = 18;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(431, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.Location = new System.Drawing.Point(335, 8);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // mainPanel
            // 
            this.mainPanel.Controls.Add(this.tabControl1);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 206);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(840, 424);
            this.mainPanel.TabIndex = 19;
            // 
            // itemFormCS
            // 
            this.itemFormCS.AnimationDelay = 20;
            this.itemFormCS.AnimationStep = 20;
            this.itemFormCS.BackColor = System.Drawing.SystemColors.Control;
            this.itemFormCS.BorderStyle3D = System.Windows.Forms.Border3DStyle.RaisedInner;
            this.itemFormCS.ControlToHide = this.panel1;
            this.itemFormCS.Dock = System.Windows.Forms.DockStyle.Top;
            this.itemFormCS.ExpandParentForm = false;
            this.itemFormCS.Location = new System.Drawing.Point(0, 198);
            this.itemFormCS.MinExtra = 600;
            this.itemFormCS.MinSize = 72;
            this.itemFormCS.Name = "ItemFormCS";
            this.itemFormCS.TabIndex = 20;
            this.itemFormCS.TabStop = false;
            this.itemFormCS.UseAnimations = false;
            this.itemFormCS.VisualStyle = Elnovik.Splitter.VisualStyles.Mozilla;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblCount);
            this.panel1.Controls.Add(this.cboCategory);
            this.panel1.Controls.Add(this.txtName);
            this.panel1.Controls.Add(this.lblName);
            this.panel1.Controls.Add(this.lblCategory);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 126);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(840, 72);
            this.panel1.TabIndex = 21;
            // 
            // lblCount
            // 
            this.lblCount.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblCount.ForeColor = System.Drawing.Color.Red;
            this.lblCount.Location = new System.Drawing.Point(584, 8);
            this.lblCount.Name = "CountLabel";
            this.lblCount.Size = new System.Drawing.Size(80, 20);
            this.lblCount.TabIndex = 9;
            this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCount.Visible = false;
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
            this.cboCategory.Size = new System.Drawing.Size(456, 21);
            this.cboCategory.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
            this.cboCategory.TabIndex = 8;
            this.cboCategory.ThemeAware = false;
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(120, 8);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(456, 20);
            this.txtName.TabIndex = 7;
            this.txtName.Text = "";
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            this.txtName.GotFocus += new System.EventHandler(this.txtName_GotFocus);
            this.txtName.LostFocus += new System.EventHandler(this.txtName_LostFocus);
            // 
            // lblName
            // 
            this.lblName.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblName.Location = new System.Drawing.Point(8, 8);
            this.lblName.Name = "lblName";
            this.lblName.TabIndex = 6;
            this.lblName.Text = "Name (max 50)";
            // 
            // lblCategory
            // 
            this.lblCategory.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblCategory.Location = new System.Drawing.Point(8, 40);
            this.lblCategory.Name = "txtCategory";
            this.lblCategory.TabIndex = 4;
            this.lblCategory.Text = "Category";
            // 
            // buttonItem1
            // 
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Text = "New Button";
            // 
            // rapidSpellDialog
            // 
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
            // ItemForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(840, 670);
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.itemFormCS);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnPanel);
            this.Controls.Add(this.barLeftDockSite);
            this.Controls.Add(this.barRightDockSite);
            this.Controls.Add(this.barTopDockSite);
            this.Controls.Add(this.barBottomDockSite);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ItemForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Item";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmItem_Closing);
            this.Load += new System.EventHandler(this.ItemForm_OnLoad);
            this.tabControl1.ResumeLayout(false);
            this.tabPageCode.ResumeLayout(false);
            this.tabPageNotes.ResumeLayout(false);
            this.pnNotesToolbar.ResumeLayout(false);
            this.btnPanel.ResumeLayout(false);
            this.mainPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region Getters
		/// <summary>
		/// Returns the name box's raw text, untrimmed. btnOK_Click has checked it for a blank value
		/// and for at most 50 characters only when DialogResult is OK.
		/// </summary>
		public string ItemName {
			get {
				return txtName.Text;
			}
		}
		
		/// <summary>
		/// Returns the selected category as a TreeNodeItem, or null when nothing is selected.
		/// </summary>
		public TreeNodeItem Category {
			get {
				return (TreeNodeItem) cboCategory.SelectedItem;
			}
		}
		
		/// <summary>
		/// Returns the editor's current text, whether or not the dialog was confirmed.
		/// </summary>
		public string Code {
			get {
				return txtCode.Text;
			}
		} 
		
		/// <summary>
		/// Returns strNotes, which only btnOK_Click refreshes. After Cancel it still holds the
		/// edit-mode input, or null for a new item.
		/// </summary>
		public string Notes {
			get {
				return strNotes;
			}
		}
		#endregion

        /// <summary>
        /// Changes the look of all bars at once. ItemForm_OnLoad calls it with the style chosen
        /// from barStyle.
        /// </summary>
        private void doChangesStyle(DevComponents.DotNetBar.eDotNetBarStyle style) {
                dnbItem.Style = style;
        }
        /// <summary>
        /// When a theme is active, each bar follows themeAware; otherwise each bar is forced to be
        /// non-themed. Each bar recalculates its layout, and one Refresh then repaints the form.
        /// </summary>
        private void doChangesTheme() {
                if(dnbItem.IsThemeActive) {
                        foreach(DevComponents.DotNetBar.Bar bar in dnbItem.Bars) {
                                bar.ThemeAware = themeAware;
                                bar.RecalcLayout();
                        }
                        this.Refresh();
                }
                else {
                        foreach(DevComponents.DotNetBar.Bar bar in dnbItem.Bars) {
                                bar.ThemeAware = false;
                                bar.RecalcLayout();
                        }
                        this.Refresh();
                }
        }
        /// <summary>
        /// Runs on every close, whether through OK, Cancel or the window button. It writes the bar
        /// layout next to the executable, where ItemForm_OnLoad reads it the next time. A failed
        /// write only shows a message and leaves e.Cancel unchanged, so the form still closes.
        /// </summary>
        private void frmItem_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
                try {
                        string sPath = System.Windows.Forms.Application.StartupPath + "\\ItemLayout.xml";
                        dnbItem.SaveLayout(sPath);
                }
                catch {
                        System.Windows.Forms.MessageBox.Show("Could not save ItemLayout.xml file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
        }
		/// <summary>
		/// The count is refreshed on every change but is shown only past the limit. For example, 51
		/// characters shows "51" in red, and deleting one character hides it again.
		/// </summary>
		private void txtName_TextChanged(object sender, System.EventArgs e) {
			lblCount.Text = txtName.Text.Length.ToString();
			if (txtName.Text.Length > 50) {
				lblCount.Visible = true;
			} else {
				lblCount.Visible = false;
			}
		}
		/// <summary>
		/// While the name box has focus, only Redo is disabled. Undo, cut, copy and paste are
		/// instead routed to txtName by the fm_ helpers, which check txtName.Focused.
		/// </summary>
		private void txtName_GotFocus(object sender, System.EventArgs e) {
			if (txtName.Focused) {
				dnbItem.Bars["StandardBar"].GetItem("sbRedo").Enabled = false;
			}
		}
		/// <summary>
		/// Restores Redo from the editor on the active tab once focus has left the name box.
		/// </summary>
		private void txtName_LostFocus(object sender, System.EventArgs e) {
			if (!txtName.Focused) {
				if(tabControl1.SelectedIndex == 0) {
					dnbItem.Bars["StandardBar"].GetItem("sbRedo").Enabled = txtCode.CanRedo;
				}
				else if(tabControl1.SelectedIndex == 1) {
					dnbItem.Bars["StandardBar"].GetItem("sbRedo").Enabled = txtNotes.CanRedo;
				}
			}
		}
		/// <summary>
		/// Checks run in order: a blank name after trimming, then the untrimmed length over 50,
		/// then a missing category. For example, "   " fails the first check. A name of 51
		/// characters fails the second check, and focus stays where it is. btnOK has no
		/// DialogResult in the designer, so each early return keeps the dialog open.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e) {
			if(txtName.Text.Trim() == "") {
				System.Windows.Forms.MessageBox.Show(this, "Please enter name of new item", "CodeKeeper .NET", MessageBoxButtons.OK, MessageBoxIcon.Information);
				txtName.Focus();
				return;
			} else if (txtName.Text.Length > 50) {
				System.Windows.Forms.MessageBox.Show(this, "Please enter name of new category not more than 50 characters", "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			else if(cboCategory.SelectedIndex == -1) {
				System.Windows.Forms.MessageBox.Show(this, "Please chose category from list", "CodeKeeper .NET", MessageBoxButtons.OK, MessageBoxIcon.Information);
				cboCategory.Focus();
				return;
			} 
			// The notes are serialised whichever tab is showing, so the Notes getter always
			// reflects the control's content after OK.
			txtNotes.Save(out strNotes, TXTextControl.StringStreamType.RichTextFormat);
			// Setting DialogResult on a modal form closes it, and this raises frmItem_Closing.
			DialogResult = DialogResult.OK;
		}
		/// <summary>
		/// The single click handler for every bar item, dispatching on the item's Name. Menu and
		/// toolbar twins call the same helper, for example both sbCut and iCut call fm_Cut, so they
		/// behave alike. A name not listed falls to default and does nothing, as does a sender that
		/// is not a bar item.
		/// </summary>
		private void dnb_OnItemClick(object sender, System.EventArgs e) {
			DevComponents.DotNetBar.BaseItem item = sender as DevComponents.DotNetBar.BaseItem;
			if(item == null)
				return;
			switch(item.Name) {
				case "sbSaveAs":
					fm_SaveAs();
					break;
				case "sbSpell":
					// The dialog checker's target is fixed to txtNotes in the designer, so it
					// checks the notes even if called from the code tab. fm_StateButtons disables
					// this button on tab 0.
					rapidSpellDialog.Check();
					break;
				case "sbCut":
					fm_Cut();
					break;
				case "sbCopy":
					fm_Copy();
					break;
				case "sbPaste":
					fm_Paste();
					break;
				case "sbInsertFile":
					fm_InsertFile();
					break;
				case "sbImageAsCharacter":
					AddImg();
					break;
				case "sbDateTime":
                	TimeDate();
					break;
				case "sbFind":
					fm_Find();
					break;
				case "sbReplace":
					fm_Replace();
					break;
				case "sbGoTo":
					fm_GoTo();
					break;
				case "sbUndo":
					fm_Undo();
					break;
				case "sbRedo":
					fm_Redo();
					break;
				case "sbPrintPreview":
					fm_PrintPreview();
					break;
				case "sbPageSetup":
					PageSetup();
					break;
				case "sbPrint":
					fm_Print();
					break;
				case "teComment":
					tt_CommentSelection();
					break;
				case "teUnComment":
					tt_UncommentSelection();
					break;
				case "teBookmark":
					tt_ToggleBookmark();
					break;
				case "teNextBookmark":
					tt_NextBookmark();
					break;
				case "tePreviousBookmark":
					tt_PreviousBookmark();
					break;
				case "teClearBookmark":
					tt_ClearBookmarks();
					break;
				case "teIncreaseIndent":
					tt_IncreaseLineIndent();
					break;
				case "teDecreaseIndent":
					tt_DecreaseLineIndent();
					break;
				case "teWhiteSpace":
					tt_ShowWhiteSpace();
					break;
				case "teDelHorWS":
					tt_DelHorWS();
					break;
				case "teLowercase":
					tt_Lowercase();
					break;
				case "teUppercase":
					tt_Uppercase();
					break;
				case "teTabify":
					tt_Tabify();
					break;
				case "teUnTabify":
					tt_UnTabify();
					break;
				case "teBrackets":
					tt_Brackets();
					break;
				case "teParenthesens":
					tt_Parenthesens();
					break;
				case "teQuotations":
					tt_Quotations();
					break;
				case "tbInsertTable":
					TextTable();
					break;
				case "tbInsertColumnLeft":
					tbl_InsertColumnLeft();
					break;
				case "tbInsertColumnRight":
					tbl_InsertColumnRight();
					break;
				case "tbInsertRowAbove":
					tbl_InsertRowAbove();
					break;
				case "tbInsertRowBelow":
					tbl_InsertRowBelow();
					break;
				case "tbDeleteColumn":
					tbl_DeleteColumn();
					break;
				case "tbDeleteRows":
					tbl_DeleteRows();
					break;
				case "fbExportPDF":
					fm_ExportToPDF();
					break;
				case "fbViewHeadersFooters":
					fm_ViewHeadersFooters();
					break;
				case "fbSwitchHeaderFooter":
					fm_SwitchBetwHeadersFooters();
					break;
				case "fbFormatHeadersFooters":
					FormatHeadersFooters();
					break;
				case "fbStyles":
					fm_Styles();
					break;
				case "fbTextColor":
					fm_TextColor();
					break;
				case "iSaveAs":
					fm_SaveAs();
					break;
				case "iSpell":
					rapidSpellDialog.Check();
					break;
				case "iExportToPDF":
					fm_ExportToPDF();
					break;
				case "iPageSetup":
					PageSetup();
					break;
				case "iPrintPreview":
					fm_PrintPreview();
					break;
				case "iPrint":
					fm_Print();
					break;
				case "iUndo":
					fm_Undo();
					break;
				case "iRedo":
					fm_Redo();
					break;
				case "iCut":
					fm_Cut();
					break;
				case "iCopy":
					fm_Copy();
					break;
				case "iPaste":
					fm_Paste();
					break;
				case "iDelete":
					fm_Delete();
					break;
				case "iSelectAll":
					fm_SelectAll();
					break;
				case "iFind":
					fm_Find();
					break;
				case "iReplace":
					fm_Replace();
					break;
				case "iGoTo":
					fm_GoTo();
					break;
				case "iNormal":
					fm_ViewNormal();
					break;
				case "iPageLayout":
					fm_ViewPageLayout();
					break;
				case "iViewHeadersFooters":
					fm_ViewHeadersFooters();
					break;
				case "iSwitchBetweenHeaderFooter":
					fm_SwitchBetwHeadersFooters();
					break;
				// The zoom items set the factor directly. dnb_OnPopupShowing later checks
				// whichever item matches the current ZoomFactor.
				case "i25prc":
					txtNotes.ZoomFactor = 25;
					break;
				case "i50prc":
					txtNotes.ZoomFactor = 50;
					break;
				case "i75prc":
					txtNotes.ZoomFactor = 75;
					break;
				case "i100prc":
					txtNotes.ZoomFactor = 100;
					break;
				case "i150prc":
					txtNotes.ZoomFactor = 150;
					break;
				case "i200prc":
					txtNotes.ZoomFactor = 200;
					break;
				case "i300prc":
					txtNotes.ZoomFactor = 300;
					break;
				case "iInsertFile":
					fm_InsertFile();
					break;
				case "iDateTime":
					TimeDate();
					break;
				case "iImageAsCharacter":
					AddImg();
					break;
				case "iCharacter":
					txtNotes.FontDialog();
					break;
				case "iParagraph":
					txtNotes.ParagraphFormatDialog();
					break;
				case "iTabs":
					txtNotes.TabDialog();
					break;
				case "iAttributes":
					txtNotes.ListFormatDialog();
					break;
				// Moves one list level deeper and widens the left indent by one hanging indent.
				// For example, a left indent of 360 with a hanging indent of 360 becomes 720. The
				// menu item is enabled only inside a list below level 10.
				case "iIncreaseLevel":
					txtNotes.Selection.ListFormat.Level += 1;
					txtNotes.Selection.ListFormat.LeftIndent += txtNotes.Selection.ListFormat.HangingIndent;
					break;
				// Reverses iIncreaseLevel step for step. It is enabled only inside a list above
				// level 1, so the level does not go below 1 from this menu.
				case "iDecreaseLevel":
					txtNotes.Selection.ListFormat.Level -= 1;
					txtNotes.Selection.ListFormat.LeftIndent -= txtNotes.Selection.ListFormat.HangingIndent;
					break;
				// Each numbering item switches the selection to a numbered list and sets the
				// numbering format. iBullets only changes the type.
				case "i123":
					txtNotes.Selection.ListFormat.Type = TXTextControl.ListType.Numbered;
					txtNotes.Selection.ListFormat.NumberFormat = TXTextControl.NumberFormat.ArabicNumbers;
					break;
				case "iABCb":
					txtNotes.Selection.ListFormat.Type = TXTextControl.ListType.Numbered;
					txtNotes.Selection.ListFormat.NumberFormat = TXTextControl.NumberFormat.CapitalLetters;
					break;
				case "iABCs":
					txtNotes.Selection.ListFormat.Type = TXTextControl.ListType.Numbered;
					txtNotes.Selection.ListFormat.NumberFormat = TXTextControl.NumberFormat.Letters;
					break;
				case "iRomeB":
					txtNotes.Selection.ListFormat.Type = TXTextControl.ListType.Numbered;
					txtNotes.Selection.ListFormat.NumberFormat = TXTextControl.NumberFormat.CapitalRomanNumbers;
					break;
				case "iRomeS":
					txtNotes.Selection.ListFormat.Type = TXTextControl.ListType.Numbered;
					txtNotes.Selection.ListFormat.NumberFormat = TXTextControl.NumberFormat.RomanNumbers;
					break;
				case "iBullets":
					txtNotes.Selection.ListFormat.Type = TXTextControl.ListType.Bulleted;
					break;
				case "iStyles":
					fm_Styles();
					break;
				case "iFormatHeadersFooters":
					FormatHeadersFooters();
					break;
				case "iTextColor":
					fm_TextColor();
					break;
				case "iTextBackgroundColor":
					// The shared colour dialog opens with the last colour picked by any colour
					// command. Cancel leaves the text untouched.
					if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
						txtNotes.Selection.TextBackColor = colorDialog.Color;
					}
					break;
				case "iDocumentBackgroundColor":
					// Changes the whole notes control's background, not only the selection.
					if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
						txtNotes.BackColor = colorDialog.Color;
					}
					break;
				// Opens the image dialog for the image at the current position and disposes it
				// after it closes. The menu item is enabled only when such an image exists.
				case "iImage":
					frmImage f = new frmImage();
					f.tx = txtNotes;
					f.Image = txtNotes.Images.GetItem();
					f.ShowDialog();
					f.Dispose();
					break;
				case "iInsertTable":
					TextTable();
					break;
				case "iInsertColumnLeft":
					tbl_InsertColumnLeft();
					break;
				case "iInsertColumnRight":
					tbl_InsertColumnRight();
					break;
				case "iInsertRowAbove":
					tbl_InsertRowAbove();
					break;
				case "iInsertRowBelow":
					tbl_InsertRowBelow();
					break;
				case "iDeleteTable":
					txtNotes.Tables.Remove();
					break;
				case "iDeleteColumn":
					tbl_DeleteColumn();
					break;
				case "iDeleteRows":
					tbl_DeleteRows();
					break;
				// These three select commands act on the table at the current position.
				// dnb_OnPopupShowing disables each one when no table, row or cell is found there.
				case "iSelectTable":
					TXTextControl.Table table = txtNotes.Tables.GetItem();
					table.Select();
					break;
				case "iSelectRow":
					TXTextControl.TableRow row = txtNotes.Tables.GetItem().Rows.GetItem();
					row.Select();
					break;
				case "iSelectCell":
					TXTextControl.TableCell cell = txtNotes.Tables.GetItem().Cells.GetItem();
					cell.Select();
					break;
				// Flips the grid-line display for all tables in the notes. The menu check mark is
				// synced from this value when the menu opens.
				case "iGridLines":
					txtNotes.Tables.GridLines = !txtNotes.Tables.GridLines;
					break;
				case "iProperties":
					txtNotes.TableFormatDialog();
					break;
				// The cmc items act on txtCode without checking the active tab. The designer
				// attaches that context menu only to txtCode.
				case "cmcUndo":
					txtCode.Undo();
					break;
				case "cmcRedo":
					txtCode.Redo();
					break;
				case "cmcCut":
					// Cut and Copy run only with a selection, so an empty selection leaves the
					// clipboard unchanged.
					if(txtCode.HasSelection)
						txtCode.Cut();
					break;
				case "cmcCopy":
					if(txtCode.HasSelection)
						txtCode.Copy();
					break;
				case "cmcPaste":
					txtCode.Paste();
					break;
				case "cmcDelete":
					// Deletes the editor's current selection range.
					if(txtCode.SelectionLength >= 0)
						txtCode.Delete(txtCode.SelectionLocationRange);
					break;
				case "cmcSelectAll":
					txtCode.SelectAll();
					break;
				// The cmn items act on txtNotes without checking the tab. The designer attaches
				// that context menu to txtNotes and to the tab control.
				case "cmnUndo":
					txtNotes.Undo();
					break;
				case "cmnRedo":
					txtNotes.Redo();
					break;
				case "cmnCut":
					txtNotes.Cut();
					break;
				case "cmnCopy":
					txtNotes.Copy();
					break;
				case "cmnPaste":
					txtNotes.Paste();
					break;
				case "cmnDelete":
					txtNotes.Clear();
					break;
				case "cmnSelectAll":
					txtNotes.SelectAll();
					break;
				// Each language item passes a setting key to txtCodeLanguage. That method stores
				// the key in LangFromItemForm and updates the language button and its check marks.
				case "tbsCSharp":
					txtCodeLanguage("CSharpIni");
					break;
				case "tbsVBNET":
					txtCodeLanguage("VBIni");
					break;
				case "tbsCPP":
					txtCodeLanguage("CPPIni");
					break;
				case "tbsMFC":
					txtCodeLanguage("MFCIni");
					break;
				case "tbsSQL":
					// The SQL item maps to the PL/SQL setting file.
					txtCodeLanguage("PLSQLIni");
					break;
				case "tbsVBScript":
					txtCodeLanguage("VBScriptIni");
					break;
				case "tbsJScript":
					txtCodeLanguage("JScriptIni");
					break;
				case "tbsPHP":
					txtCodeLanguage("PHPIni");
					break;
				case "tbsIDL":
					txtCodeLanguage("IDLIni");
					break;
				case "tbsJava":
					txtCodeLanguage("JavaIni");
					break;
				case "tbsHTML":
					txtCodeLanguage("HTMLIni");
					break;
				case "tbsXML":
					txtCodeLanguage("XMLIni");
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// Puts strBefore at start and strAfter at end as one composite undo action, so a single
		/// Undo removes both. It does nothing off the code tab or when start is not a valid
		/// position.
		/// </summary>
		private void Wrap(string strBefore, string strAfter, EditLocation start, EditLocation end) {
			if(tabControl1.SelectedIndex == 0 && txtCode.IsValidLineChar(start)) {
				txtCode.BeginLogCompositeAction(EditActionType.Insert);
				EditLocationRange range = txtCode.Insert(start, strBefore);
				// The first insert shifts every later position on that line, so end must be moved.
				// For example, if "abc" fills columns 5 to 7 with the end at 8, inserting "(" at 5
				// moves the end to 9, and ")" lands right after "c".
				EditLocation newEnd = txtCode.UpdateFromInsertion(end, range);
				txtCode.Insert(newEnd, strAfter);
				txtCode.EndLogCompositeAction();
				// Clears the selection, which would otherwise still describe the positions from
				// before the inserts.
				txtCode.UnSelect();
			}
		}
		/// <summary>
		/// Disables the header and footer commands in both the Format menu and the format bar and
		/// forgets the active header or footer. This keeps fm_SwitchBetwHeadersFooters from acting
		/// without one.
		/// </summary>
		private void txtNote_HeaderFooterDeactivated(object sender, TXTextControl.HeaderFooterEventArgs e) {
			dnbItem.Bars["TopMainMenu"].Items["mmFormat"].SubItems["iFormatHeadersFooters"].Enabled = false;
			dnbItem.Bars["TopMainMenu"].Items["mmFormat"].SubItems["iSwitchBetweenHeaderFooter"].Enabled = false;
			dnbItem.Bars["FormatBar"].Items["cbHeadersFooters"].SubItems["fbFormatHeadersFooters"].Enabled = false;
			dnbItem.Bars["FormatBar"].Items["cbHeadersFooters"].SubItems["fbSwitchHeaderFooter"].Enabled = false;
			currentHeaderFooter = null;
		}
		/// <summary>
		/// Enables the same four commands and records which header or footer is active, so that
		/// switching can pick its counterpart.
		/// </summary>
		private void txtNote_HeaderFooterActivated(object sender, TXTextControl.HeaderFooterEventArgs e) {
			dnbItem.Bars["TopMainMenu"].Items["mmFormat"].SubItems["iFormatHeadersFooters"].Enabled = true;
			dnbItem.Bars["TopMainMenu"].Items["mmFormat"].SubItems["iSwitchBetweenHeaderFooter"].Enabled = true;
			dnbItem.Bars["FormatBar"].Items["cbHeadersFooters"].SubItems["fbFormatHeadersFooters"].Enabled = true;
			dnbItem.Bars["FormatBar"].Items["cbHeadersFooters"].SubItems["fbSwitchHeaderFooter"].Enabled = true;
			currentHeaderFooter = e.HeaderFooter;
		}
		/// <summary>
		/// When the name box has focus it always wins, on either tab. On the code tab, cut happens
		/// only with a selection; on the notes tab, cut is called unconditionally.
		/// </summary>
		private void fm_Cut() {
			if(tabControl1.SelectedIndex == 0) {
				if (txtName.Focused) {
					txtName.Cut();
				}
				else if(txtCode.HasSelection) {
					txtCode.Cut();
				}
			}
			else if(tabControl1.SelectedIndex == 1) {
				if (txtName.Focused) {
					txtName.Cut();
				}
				else {
					txtNotes.Cut();
				}
			}
		}
		/// <summary>
		/// Follows the same routing as fm_Cut: the name box first, then the editor of the active
		/// tab.
		/// </summary>
		private void fm_Copy() {
			if(tabControl1.SelectedIndex == 0) {
				if (txtName.Focused) {
					txtName.Copy();
				}
				else if(txtCode.HasSelection) {
					txtCode.Copy();
				}
			}
			else if(tabControl1.SelectedIndex == 1) {
				if (txtName.Focused) {
					txtName.Copy();
				}
				else {
					txtNotes.Copy();
				}		
			}
		}
		/// <summary>
		/// Pastes into the name box if it has focus, otherwise into the active tab's editor. No
		/// selection is needed.
		/// </summary>
		private void fm_Paste() {
			if(tabControl1.SelectedIndex == 0) {
				if (txtName.Focused) {
					txtName.Paste();
				}
				else {
					txtCode.Paste();
				}
			}
			else if(tabControl1.SelectedIndex == 1) {
				if (txtName.Focused) {
					txtName.Paste();
				}
				else {
					txtNotes.Paste();
				}
			}
		}
		/// <summary>
		/// On the code tab, the editor inserts a file only while it reports Updateable. On the
		/// notes tab, content is loaded at the selection with default LoadSettings, and
		/// StreamType.All allows any supported format.
		/// </summary>
		private void fm_InsertFile() {
			if(tabControl1.SelectedIndex == 0) {
				if(txtCode.Updateable) {
					txtCode.InsertFile();
				}
			}
			else if(tabControl1.SelectedIndex == 1) {
				LoadSettings s = new LoadSettings();
				txtNotes.Selection.Load(StreamType.All, s);
			}		
		}
		private void fm_Find() {
			if(tabControl1.SelectedIndex == 0) {
				// false opens the editor's dialog for searching only; fm_Replace passes true for
				// replacing.
				txtCode.FindAndReplace(false);
			}
			else if(tabControl1.SelectedIndex == 1) {
				txtNotes.Find();
			}
		}
		private void fm_Replace() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.FindAndReplace(true);
			}
			else if(tabControl1.SelectedIndex == 1) {
				txtNotes.Replace();
			}
		}
		/// <summary>
		/// Available on the code tab only. fm_StateButtons and the popup handler disable Go To on
		/// the notes tab.
		/// </summary>
		private void fm_GoTo() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.GoTo();
			}
		}
		/// <summary>
		/// Follows the same focus routing as fm_Cut. Undo in the name box applies to that box
		/// alone.
		/// </summary>
		private void fm_Undo() {
			if(tabControl1.SelectedIndex == 0) {
				if (txtName.Focused) {
					txtName.Undo();
				}
				else {
					txtCode.Undo();
				}
			}
			else if(tabControl1.SelectedIndex == 1) {
				if (txtName.Focused) {
					txtName.Undo();
				}
				else {
					txtNotes.Undo();
				}
			}
		}
		/// <summary>
		/// Unlike Undo, this has no name-box branch. txtName_GotFocus disables the Redo button
		/// while the name box has focus.
		/// </summary>
		private void fm_Redo() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.Redo();
			}
			else if(tabControl1.SelectedIndex == 1) {
				txtNotes.Redo();
			}
		}
		/// <summary>
		/// The tt_ helpers act only on the code tab. On the notes tab fm_StateButtons also disables
		/// their buttons, so the tab check is a second guard.
		/// </summary>
		private void tt_IncreaseLineIndent() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.IncreaseLineIndent();
			}
		}
		private void tt_DecreaseLineIndent() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.DecreaseLineIndent();
			}
		}
		private void tt_ShowWhiteSpace() {
			if(tabControl1.SelectedIndex == 0) {
				// Toggles whether whitespace is shown. The state is not stored anywhere else, so
				// it resets when the dialog reopens.
				txtCode.WhiteSpaceVisible = !txtCode.WhiteSpaceVisible;
			}
		}
		private void tt_CommentSelection() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.CommentSelection();
			}
		}
		private void tt_UncommentSelection() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.UncommentSelection();
			}
		}
		/// <summary>
		/// The bookmark commands work only inside txtCode and are not saved with the item.
		/// </summary>
		private void tt_ToggleBookmark() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.ToggleBookmark();
			}
		}
		private void tt_NextBookmark() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.NextBookmark();
			}
		}
		private void tt_PreviousBookmark() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.PreviousBookmark();
			}
		}
		private void tt_ClearBookmarks() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.ClearBookmarks();
			}
		}
		/// <summary>
		/// Case changes need a selection; with none, nothing happens. ChangeCase takes false for
		/// lowercase and true for uppercase.
		/// </summary>
		private void tt_Lowercase() {
			if(tabControl1.SelectedIndex == 0 && txtCode.HasSelection) {
				txtCode.ChangeCase(txtCode.SelectionLocationRange, false);
			}
		}
		private void tt_Uppercase() {
			if(tabControl1.SelectedIndex == 0 && txtCode.HasSelection) {
				txtCode.ChangeCase(txtCode.SelectionLocationRange, true);
			}
		}
		/// <summary>
		/// Works only on the selected range. Without a selection, the command does nothing.
		/// </summary>
		private void tt_DelHorWS() {
			if(tabControl1.SelectedIndex == 0 && txtCode.HasSelection) {
				txtCode.DeleteHorizontalWhiteSpace(txtCode.SelectionLocationRange);
			}
		}
		/// <summary>
		/// Tabify and Untabify also require a selection and use the editor's current tab size and
		/// KeepTabs settings.
		/// </summary>
		private void tt_Tabify() {
			if(tabControl1.SelectedIndex == 0 && txtCode.HasSelection) {
				txtCode.TabifySelection();
			}
		}
		private void tt_UnTabify() {
			if(tabControl1.SelectedIndex == 0 && txtCode.HasSelection) {
				txtCode.UntabifySelection();
			}
		}
		/// <summary>
		/// Inserts the date and time into the code editor only. On the notes tab the command is
		/// disabled and does nothing.
		/// </summary>
		private void TimeDate() {
			if(tabControl1.SelectedIndex == 0) {
                txtCode.TimeDate();
            }
        }
		/// <summary>
		/// With a selection, wraps the selection. Without one, wraps the whole current line from
		/// column 1 to one past its last character. For example, the line "x = 1" has length 5, so
		/// the end is column 6, and the result is "[x = 1]".
		/// </summary>
		private void tt_Brackets() {
			if(tabControl1.SelectedIndex == 0) {
                if(txtCode.HasSelection) {
                    Wrap("[", "]", txtCode.SelectionLocationRange.Start, txtCode.SelectionLocationRange.End);
                }
				else {
                    Wrap("[", "]", new EditLocation(txtCode.CurrentLine, 1),  new EditLocation(txtCode.CurrentLine, txtCode.GetLineLengthPlusOne(txtCode.CurrentLine)));
                }
			}
		}
		/// <summary>
		/// Same selection and whole-line rule as tt_Brackets, with parentheses.
		/// </summary>
		private void tt_Parenthesens() {
			if(tabControl1.SelectedIndex == 0) {
                if(txtCode.HasSelection) {
                    Wrap("(", ")", txtCode.SelectionLocationRange.Start, txtCode.SelectionLocationRange.End);
                }
				else {
                    Wrap("(", ")", new EditLocation(txtCode.CurrentLine, 1),  new EditLocation(txtCode.CurrentLine, txtCode.GetLineLengthPlusOne(txtCode.CurrentLine)));
                }
            }
		}
		/// <summary>
		/// Same selection and whole-line rule as tt_Brackets, with a double quote on each side.
		/// </summary>
		private void tt_Quotations() {
			if(tabControl1.SelectedIndex == 0) {
				if(txtCode.HasSelection) {
                    Wrap("\"", "\"", txtCode.SelectionLocationRange.Start, txtCode.SelectionLocationRange.End);
                }
				else {
                    Wrap("\"", "\"", new EditLocation(txtCode.CurrentLine, 1),  new EditLocation(txtCode.CurrentLine, txtCode.GetLineLengthPlusOne(txtCode.CurrentLine)));
                }
            }
		}
        /// <summary>
        /// The notes control receives a document title for the preview; the code editor uses its
        /// own default.
        /// </summary>
        private void fm_PrintPreview() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.PrintPreview();
				return;
			}
			else if(tabControl1.SelectedIndex == 1) {
				txtNotes.PrintPreview("CodeKeeper .NET Document");
				return;
			}
        }
		/// <summary>
		/// Prints the editor of the active tab. The notes print with the same document title as the
		/// preview.
		/// </summary>
		private void fm_Print() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.Print();
				return;
			}
			else if(tabControl1.SelectedIndex == 1) {
				txtNotes.Print("CodeKeeper .NET Document");
				return;
			}
		}
        /// <summary>
        /// The code tab saves the coloured code through the editor, and the notes tab saves in any
        /// format with the current page size and margins.
        /// </summary>
        private void fm_SaveAs() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.SaveAs();
				return;
			}
            else if(tabControl1.SelectedIndex == 1) {
				SaveSettings s = new SaveSettings();
				s.PageMargins = txtNotes.PageMargins;
				s.PageSize = txtNotes.PageSize;
                txtNotes.Save(StreamType.All, s);
            }
        }
		/// <summary>
		/// Notes only. The code tab disables the PDF command and sends nothing.
		/// </summary>
		private void fm_ExportToPDF() {
			if(tabControl1.SelectedIndex == 1) {
				txtNotes.Save(StreamType.AdobePDF);
			}
		}
		/// <summary>
		/// Opens the page setup dialog for txtNotes. Nothing happens on the code tab.
		/// </summary>
		private void PageSetup() {
			if(tabControl1.SelectedIndex == 1) {
				PageSetup dlg = new PageSetup();
				dlg.ShowDialog(txtNotes);
			}
		}
		/// <summary>
		/// On the code tab, deletes the selection range. On the notes tab, Clear removes the
		/// selected content.
		/// </summary>
		private void fm_Delete() {
			if(tabControl1.SelectedIndex == 0) {
				if (txtCode.SelectionLength >= 0) {
					txtCode.Delete(txtCode.SelectionLocationRange);
				} else {
					return;
				}
			}
			else if(tabControl1.SelectedIndex == 1) {
				txtNotes.Clear();
			}
		}
		private void fm_SelectAll() {
			if(tabControl1.SelectedIndex == 0) {
				txtCode.SelectAll();
			}
			else if(tabControl1.SelectedIndex == 1) {
				txtNotes.SelectAll();
			}
		}
		/// <summary>
		/// Keeps the Normal and Page Layout menu checks mutually exclusive before switching the
		/// notes view.
		/// </summary>
		private void fm_ViewNormal() {
			if(tabControl1.SelectedIndex == 1) {
				((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmView"].SubItems["iNormal"]).Checked = true;
				((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmView"].SubItems["iPageLayout"]).Checked = false;
				txtNotes.ViewMode = ViewMode.Normal;
			}
		}
		/// <summary>
		/// Page view is what dnb_OnPopupShowing and fm_StateButtons require before enabling the
		/// header and footer view commands.
		/// </summary>
		private void fm_ViewPageLayout() {
			if(tabControl1.SelectedIndex == 1) {
				((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmView"].SubItems["iNormal"]).Checked = false;
				((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmView"].SubItems["iPageLayout"]).Checked = true;
				txtNotes.ViewMode = ViewMode.PageView;
			}
		}
		/// <summary>
		/// Creates every header and footer type if the document has none, turns on a different
		/// first page, and activates the first-page header, falling back to the plain header. Any
		/// exception is swallowed, so a failure gives the user no message.
		/// </summary>
		private void fm_ViewHeadersFooters() {
			if(tabControl1.SelectedIndex == 1) {
				try {
					if(txtNotes.HeadersAndFooters.Count == 0) {
						txtNotes.HeadersAndFooters.Add(TXTextControl.HeaderFooterType.All);
					}
					txtNotes.HeadersAndFooters.Styles = TXTextControl.HeaderFooterStyles.DifferentFirstPage;
					TXTextControl.HeaderFooter h = txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageHeader);
					if (h == null) {
						h = txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header);
					}
					if (h != null) {
						h.Activate();
					}
				} catch {
				}
			}
		}
		/// <summary>
		/// Swaps to the counterpart of the active area: header with footer, and first-page header
		/// with first-page footer. Nothing happens when no header or footer is active.
		/// </summary>
		private void fm_SwitchBetwHeadersFooters() {
			if(tabControl1.SelectedIndex == 1 && currentHeaderFooter != null) {
				if(currentHeaderFooter.Type == TXTextControl.HeaderFooterType.Header) {
					txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer).Activate();
				}
				else if(currentHeaderFooter.Type == TXTextControl.HeaderFooterType.Footer) {
					txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header).Activate();
				}
				else if(currentHeaderFooter.Type == TXTextControl.HeaderFooterType.FirstPageHeader) {
					txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageFooter).Activate();
				}
				else if(currentHeaderFooter.Type == TXTextControl.HeaderFooterType.FirstPageFooter) {
					txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageHeader).Activate();
				}
			}
		}
		/// <summary>
		/// Adds an image to the notes; on the code tab this does nothing.
		/// </summary>
		private void AddImg() {
			if(tabControl1.SelectedIndex == 1) {
				txtNotes.Images.Add();
			}
		}
		private void fm_Styles() {
			if(tabControl1.SelectedIndex == 1) {
				txtNotes.FormattingStylesDialog();
			}
		}
		/// <summary>
		/// Opens the header and footer settings dialog for the notes. Any exception is reported in
		/// a message box instead of escaping the click handler.
		/// </summary>
		private void FormatHeadersFooters() {
			if(tabControl1.SelectedIndex == 1) {
				try {
					frmHeaderSettings f = new frmHeaderSettings();
					f.tx = txtNotes;
					f.ShowDialog();
					f.Dispose();
				} catch (Exception e) {
					MessageBox.Show(e.Message, "CodeKeeper .NET");
				}
			}
		}
		/// <summary>
		/// The same shared colour dialog as the background commands, applied to the selection's
		/// text colour.
		/// </summary>
		private void fm_TextColor() {
			if(tabControl1.SelectedIndex == 1) {
				if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
					txtNotes.Selection.ForeColor = colorDialog.Color;
				}
			}
		}
     /// <summary>
     /// Opens the insert-table dialog for the notes and disposes it after it closes.
     /// </summary>
     private void TextTable() {
			if(tabControl1.SelectedIndex == 1) {
				frmInsertTable f = new frmInsertTable();
				f.tx = txtNotes;
				f.ShowDialog();
				f.Dispose();
			}
        }
		/// <summary>
		/// The column and row commands act on the table at the current position. fm_StateButtons
		/// and the popup handler disable them when no table is found there.
		/// </summary>
		private void tbl_InsertColumnLeft() {
			if(tabControl1.SelectedIndex == 1) {
				txtNotes.Tables.GetItem().Columns.Add(TXTextControl.TableAddPosition.Before);
			}
		}
        private void tbl_InsertColumnRight() {
			if(tabControl1.SelectedIndex == 1) {
				txtNotes.Tables.GetItem().Columns.Add(TXTextControl.TableAddPosition.After);
			}
		}
        private void tbl_InsertRowAbove() {
			if(tabControl1.SelectedIndex == 1) {
				// Inserts one row above the current row; fm_InsertRowBelow inserts one below it.
				txtNotes.Tables.GetItem().Rows.Add(TXTextControl.TableAddPosition.Before, 1);
			}
        }
        private void tbl_InsertRowBelow() {
			if(tabControl1.SelectedIndex == 1) {
				txtNotes.Tables.GetItem().Rows.Add(TXTextControl.TableAddPosition.After, 1);
			}
		}
        /// <summary>
        /// Removes the current column or rows of the table at the current position, only on the
        /// notes tab.
        /// </summary>
        private void tbl_DeleteColumn() {
			if(tabControl1.SelectedIndex == 1) {
				txtNotes.Tables.GetItem().Columns.Remove();
			}
        }
        private void tbl_DeleteRows() {
			if(tabControl1.SelectedIndex == 1) {
				txtNotes.Tables.GetItem().Rows.Remove();
			}
        }
		/// <summary>
		/// Order matters: the notes bars are attached, the language is applied, the style and theme
		/// are set, and the saved layout is loaded. The tabs are then cycled to refresh state, the
		/// notes are loaded in edit mode, and the buttons and spell checking are set last.
		/// </summary>
		private void ItemForm_OnLoad(object sender, System.EventArgs e) {
			// Connects the designer's ruler, button bar and status bar to the notes control so
			// that they follow its selection.
			txtNotes.RulerBar = notesRulerBar;
			txtNotes.ButtonBar = tblNotes;
			txtNotes.StatusBar = notesStatusBar;
			// With colouring off, the language button reads "Disabled" and cannot be used.
			// LangFromItemForm keeps the key that was passed in.
			if (syntaxColoring == false)
			{
				txtCode.SyntaxColoringEnabled = false;
				dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "Disabled";
				dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "Disabled";
				dnbItem.Bars["StandardBar"].Items["tbLanguage"].Enabled = false;
			}
			else 
			{
				txtCode.SyntaxColoringEnabled = true;
				dnbItem.Bars["StandardBar"].Items["tbLanguage"].Enabled = true;
				// A key that matches none of the known languages makes txtCodeLanguage turn
				// colouring off and show "N/A".
				txtCodeLanguage(LangFromItemForm);
			}
			try
			{
				// 30 gives Office2003, 20 gives Office2000 and 10 gives OfficeXP; other values
				// keep the designer style. The theme is applied after the style in every case, and
				// exceptions from both steps are swallowed.
				switch (barStyle)
				{
					case 30:
						barStyle = 30;
						doChangesStyle(DevComponents.DotNetBar.eDotNetBarStyle.Office2003);
						break;
					case 20:
						barStyle = 20;
						doChangesStyle(DevComponents.DotNetBar.eDotNetBarStyle.Office2000);
						break;
					case 10:
						barStyle = 10;
						doChangesStyle(DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP);
						break;
					default:
						break;
				}
				doChangesTheme();
			}
			catch {}

			// Reads the layout that frmItem_Closing saves. A missing or unreadable file, for
			// example before the first close has written it, is ignored and the designer layout
			// stays.
			try {
				string sPath = System.Windows.Forms.Application.StartupPath + "\\ItemLayout.xml";
				dnbItem.LoadLayout(sPath);
			}
			catch {};
			// Selecting the notes tab and then the code tab raises SelectedIndexChanged twice, so
			// fm_StateButtons runs once for each tab; the notes pass also focuses txtNotes. The
			// dialog then opens on the code tab.
			tabControl1.SelectedIndex = 1;
			tabControl1.SelectedIndex = 0;

			if (editMode) {
				// Edit mode only. A new item starts with empty notes, and strNotes stays null
				// until OK.
				txtNotes.Load(strNotes, TXTextControl.StringStreamType.RichTextFormat);
			}

			// Runs again after the notes are loaded, so the undo and table button states reflect
			// the loaded content.
			fm_StateButtons();
			// The adapter is attached whether or not checking as you type is enabled; the
			// CheckAsYouType flag below decides whether it runs.
			rapidSpellAsYouType.TextComponent = new Keyoti.RapidSpell.TXTextControlAdapter(txtNotes);

			if (spellAsYouType) {
				// 2, 3 and 4 choose German, French or Spanish files, parsers and interface
				// language, and only German checks compound words. Other values leave the current
				// settings and only switch checking on.
				switch (spellDictionary) {
					case 2:
						rapidSpellAsYouType.DictFilePath = "de-german-v2.dict";
						rapidSpellAsYouType.LanguageParser = Keyoti.RapidSpell.LanguageType.GERMAN;
						rapidSpellAsYouType.GUILanguage = Keyoti.RapidSpell.LanguageType.GERMAN;
						rapidSpellAsYouType.CheckCompoundWords = true;
						break;
					case 3:
						rapidSpellAsYouType.DictFilePath = "fr-french-v2.dict";
						rapidSpellAsYouType.LanguageParser = Keyoti.RapidSpell.LanguageType.FRENCH;
						rapidSpellAsYouType.GUILanguage = Keyoti.RapidSpell.LanguageType.FRENCH;
						rapidSpellAsYouType.CheckCompoundWords = false;
						break;
					case 4:
						rapidSpellAsYouType.DictFilePath = "es-spanish-v2.dict";
						rapidSpellAsYouType.LanguageParser = Keyoti.RapidSpell.LanguageType.SPANISH;
						rapidSpellAsYouType.GUILanguage = Keyoti.RapidSpell.LanguageType.SPANISH;
						rapidSpellAsYouType.CheckCompoundWords = false;
						break;
					default:
						break;
				}
				rapidSpellAsYouType.CheckAsYouType = true;
			} else {
				rapidSpellAsYouType.CheckAsYouType = false;
			}

			// The dialog checker gets the same dictionary choice even when checking as you type is
			// off. Other values keep the English settings from the designer.
			if (spellDictionary == 2) {
				rapidSpellDialog.DictFilePath = "de-german-v2.dict";
				rapidSpellDialog.LanguageParser = Keyoti.RapidSpell.LanguageType.GERMAN;
				rapidSpellDialog.GUILanguage = Keyoti.RapidSpell.LanguageType.GERMAN;
				rapidSpellDialog.CheckCompoundWords = true;
			} else if (spellDictionary == 3) {
				rapidSpellDialog.DictFilePath = "fr-french-v2.dict";
				rapidSpellDialog.LanguageParser = Keyoti.RapidSpell.LanguageType.FRENCH;
				rapidSpellDialog.GUILanguage = Keyoti.RapidSpell.LanguageType.FRENCH;
				rapidSpellDialog.CheckCompoundWords = false;
			} else if (spellDictionary == 4) {
				rapidSpellDialog.DictFilePath = "es-spanish-v2.dict";
				rapidSpellDialog.LanguageParser = Keyoti.RapidSpell.LanguageType.SPANISH;
				rapidSpellDialog.GUILanguage = Keyoti.RapidSpell.LanguageType.SPANISH;
				rapidSpellDialog.CheckCompoundWords = false;
			}
		}
        /// <summary>
        /// Stores the key, then either selects the matching setting file and label or, for an
        /// unknown key, turns colouring off and shows "N/A". Known keys leave SyntaxColoringEnabled
        /// as it is. The empty catch hides any failed item lookup, which can leave the label and
        /// check marks partly updated.
        /// </summary>
        private void txtCodeLanguage(String strLang) {
			LangFromItemForm = strLang;
			try
			{
				// Each branch checks exactly one of the twelve language items and clears the other
				// eleven. For example, "JavaIni" checks only tbsJava.
				if (LangFromItemForm == "CSharpIni")
				{
					txtCode.SettingFile = EditControl.CSharpIni;
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "C#";
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "C#";
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCSharp"]).Checked = true;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBNET"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCPP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsMFC"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsSQL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsPHP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsIDL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJava"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsHTML"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsXML"]).Checked = false;
				}
				else if (LangFromItemForm == "VBIni")
				{
					txtCode.SettingFile = EditControl.VBIni;
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "VB.NET";
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "VB.NET";
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCSharp"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBNET"]).Checked = true;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCPP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsMFC"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsSQL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsPHP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsIDL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJava"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsHTML"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsXML"]).Checked = false;
				}
				else if (LangFromItemForm == "CPPIni")
				{
					txtCode.SettingFile = EditControl.CPPIni;
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "C/C++";
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "C/C++";
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCSharp"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBNET"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCPP"]).Checked = true;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsMFC"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsSQL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsPHP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsIDL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJava"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsHTML"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsXML"]).Checked = false;
				}
				else if (LangFromItemForm == "MFCIni")
				{
					txtCode.SettingFile = EditControl.MFCIni;
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "MFC";
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "MFC";
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCSharp"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBNET"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCPP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsMFC"]).Checked = true;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsSQL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsPHP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsIDL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJava"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsHTML"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsXML"]).Checked = false;
				}
				else if (LangFromItemForm == "PLSQLIni")
				{
					// The PL/SQL key checks the item named tbsSQL, so the key and the item name
					// differ here.
					txtCode.SettingFile = EditControl.PLSQLIni;
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "PL/SQL";
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "PL/SQL";
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCSharp"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBNET"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCPP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsMFC"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsSQL"]).Checked = true;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsPHP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsIDL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJava"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsHTML"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsXML"]).Checked = false;
				}
				else if (LangFromItemForm == "VBScriptIni")
				{
					txtCode.SettingFile = EditControl.VBScriptIni;
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "VBScript";
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "VBScript";
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCSharp"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBNET"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCPP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsMFC"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsSQL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBScript"]).Checked = true;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsPHP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsIDL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJava"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsHTML"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsXML"]).Checked = false;
				}
				else if (LangFromItemForm == "JScriptIni")
				{
					txtCode.SettingFile = EditControl.JScriptIni;
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "JScript";
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "JScript";
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCSharp"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBNET"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCPP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsMFC"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsSQL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJScript"]).Checked = true;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsPHP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsIDL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJava"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsHTML"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsXML"]).Checked = false;
				}
				else if (LangFromItemForm == "PHPIni")
				{
					txtCode.SettingFile = EditControl.PHPIni;
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "PHP";
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "PHP";
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCSharp"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBNET"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCPP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsMFC"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsSQL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsPHP"]).Checked = true;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsIDL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJava"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsHTML"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsXML"]).Checked = false;
				}
				else if (LangFromItemForm == "IDLIni")
				{
					txtCode.SettingFile = EditControl.IDLIni;
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "IDL";
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "IDL";
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCSharp"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBNET"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCPP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsMFC"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsSQL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsPHP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsIDL"]).Checked = true;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJava"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsHTML"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsXML"]).Checked = false;
				}
				else if (LangFromItemForm == "JavaIni")
				{
					txtCode.SettingFile = EditControl.JavaIni;
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "Java";
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "Java";
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCSharp"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBNET"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCPP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsMFC"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsSQL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsPHP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsIDL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJava"]).Checked = true;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsHTML"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsXML"]).Checked = false;
				}
				else if (LangFromItemForm == "HTMLIni")
				{
					txtCode.SettingFile = EditControl.HTMLIni;
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "HTML";
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "HTML";
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCSharp"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBNET"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCPP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsMFC"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsSQL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsPHP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsIDL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJava"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsHTML"]).Checked = true;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsXML"]).Checked = false;
				}
				else if (LangFromItemForm == "XMLIni")
				{
					txtCode.SettingFile = EditControl.XMLIni;
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "XML";
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "XML";
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCSharp"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBNET"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCPP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsMFC"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsSQL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsPHP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsIDL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJava"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsHTML"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsXML"]).Checked = true;
				}
				else
				{
					// No language matched, so colouring is switched off and all twelve language
					// items end up unchecked.
					txtCode.SyntaxColoringEnabled = false;
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Text = "N/A";
					dnbItem.Bars["StandardBar"].Items["tbLanguage"].Tooltip = "N/A";
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCSharp"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBNET"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsCPP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsMFC"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsSQL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsVBScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJScript"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsPHP"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsIDL"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsJava"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsHTML"]).Checked = false;
					((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["StandardBar"].Items["tbLanguage"].SubItems["tbsXML"]).Checked = false;
				}
			}
			catch {}
		}
		/// <summary>
		/// Once raised, the flag stays set for the life of the form; it is never cleared.
		/// </summary>
		private void dnbItem_OnDefinitionLoaded(object sender, System.EventArgs e) {
			definitionLoaded = true;
		}

		/// <summary>
		/// Each tab switch recomputes the toolbar state for the newly active editor.
		/// </summary>
		private void tabControl1_OnSelectedIndexChanged(object sender, System.EventArgs e) {
			fm_StateButtons();
		}
		/// <summary>
		/// Runs on every caret move in the notes, so the table, copy and undo buttons follow the
		/// current position.
		/// </summary>
		void txtNotes_InputPositionChanged(object sender, System.EventArgs e)
		{
			fm_StateButtons();
		}

		#region Editor CanUndo - Redo - Paste Eventhandlers
		/// <summary>
		/// Although subscribed only to txtCode, it sets Undo from whichever editor is on the active
		/// tab. Changes in the notes reach the buttons through fm_StateButtons instead.
		/// </summary>
		private void txtCode_CanUndoChanged(object sender, System.EventArgs e) {
			if(definitionLoaded) {
				if(tabControl1.SelectedIndex == 0) {
					dnbItem.Bars["StandardBar"].GetItem("sbUndo").Enabled = txtCode.CanUndo;
				}
				else if(tabControl1.SelectedIndex == 1) {
					dnbItem.Bars["StandardBar"].GetItem("sbUndo").Enabled = txtNotes.CanUndo;
				}
			}
		}
		/// <summary>
		/// Same pattern as the Undo handler, for Redo. While the name box has focus,
		/// txtName_GotFocus overrides this.
		/// </summary>
		private void txtCode_CanRedoChanged(object sender, System.EventArgs e) {
			if(definitionLoaded) {
				if(tabControl1.SelectedIndex == 0) {
					dnbItem.Bars["StandardBar"].GetItem("sbRedo").Enabled = txtCode.CanRedo;
				}
				else if(tabControl1.SelectedIndex == 1) {
					dnbItem.Bars["StandardBar"].GetItem("sbRedo").Enabled = txtNotes.CanRedo;
				}
			}
		}
		/// <summary>
		/// Same pattern for Paste, and it runs only after the bar definition has loaded.
		/// </summary>
		private void txtCode_CanPasteChanged(object sender, System.EventArgs e) {
			if(definitionLoaded) {
				if(tabControl1.SelectedIndex == 0) {
					dnbItem.Bars["StandardBar"].GetItem("sbPaste").Enabled = txtCode.CanPaste;
				}
				else if(tabControl1.SelectedIndex == 1) {
					dnbItem.Bars["StandardBar"].GetItem("sbPaste").Enabled = txtNotes.CanPaste;
				}
			}
		}
		#endregion
        /// <summary>
        /// Runs whenever any popup opens, and recomputes the main menu and the matching context
        /// menu for the active tab. On the code tab, rich-text-only commands are disabled and Save
        /// As reads "Save Colored As...". On the notes tab they are enabled with state from the
        /// notes control.
        /// </summary>
        void dnb_OnPopupShowing(object sender, System.EventArgs e) {
            if(tabControl1.SelectedIndex == 0) {
                dnbItem.Bars["TopMainMenu"].GetItem("iExportToPDF").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iPageSetup").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iNormal").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iPageLayout").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iViewHeadersFooters").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iSwitchBetweenHeaderFooter").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("smZoom").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iImageAsCharacter").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iCharacter").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iParagraph").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iTabs").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("smBulletsNumbering").Enabled = false; 
                dnbItem.Bars["TopMainMenu"].GetItem("iStyles").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iFormatHeadersFooters").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iTextColor").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iTextBackgroundColor").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iDocumentBackgroundColor").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iImage").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("smInsert").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("smDelete").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("smSelect").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iGridLines").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iProperties").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iDateTime").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iGoTo").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iSpell").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iSaveAs").Text = "Save Colored As...";
                dnbItem.Bars["TopMainMenu"].GetItem("iSaveAs").Tooltip = "Save Colored As...";
                // The code context menu enables Cut, Copy, Delete and Select All whenever the
                // editor has any text, even with nothing selected. The cmc handlers check for a
                // selection where they need one.
                dnbItem.ContextMenus["contextMenuCode"].SubItems["cmcSelectAll"].Enabled = txtCode.HasContent;
                dnbItem.ContextMenus["contextMenuCode"].SubItems["cmcCut"].Enabled = txtCode.HasContent;
                dnbItem.ContextMenus["contextMenuCode"].SubItems["cmcCopy"].Enabled = txtCode.HasContent;
                dnbItem.ContextMenus["contextMenuCode"].SubItems["cmcDelete"].Enabled = txtCode.HasContent;
                dnbItem.ContextMenus["contextMenuCode"].SubItems["cmcPaste"].Enabled = txtCode.CanPaste;
                dnbItem.ContextMenus["contextMenuCode"].SubItems["cmcUndo"].Enabled = txtCode.CanUndo;
                dnbItem.ContextMenus["contextMenuCode"].SubItems["cmcRedo"].Enabled = txtCode.CanRedo;
			} else if (tabControl1.SelectedIndex == 1) {
                dnbItem.Bars["TopMainMenu"].GetItem("iExportToPDF").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iPageSetup").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iNormal").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iPageLayout").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("smZoom").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iImageAsCharacter").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iCharacter").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iParagraph").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iTabs").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("smBulletsNumbering").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iStyles").Enabled = true;
				dnbItem.Bars["TopMainMenu"].GetItem("iTextColor").Enabled = true;
				dnbItem.Bars["TopMainMenu"].GetItem("iTextBackgroundColor").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iDocumentBackgroundColor").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("smInsert").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("smDelete").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("smSelect").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iGridLines").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iDateTime").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iGoTo").Enabled = false;
                dnbItem.Bars["TopMainMenu"].GetItem("iSpell").Enabled = true;
                dnbItem.Bars["TopMainMenu"].GetItem("iSaveAs").Text = "Save As...";
                dnbItem.Bars["TopMainMenu"].GetItem("iSaveAs").Tooltip = "Save As...";
                // The notes context menu follows the control's own abilities, and Delete stays
                // enabled at all times.
                dnbItem.ContextMenus["contextMenuNotes"].SubItems["cmnSelectAll"].Enabled = txtNotes.CanSelect;
                dnbItem.ContextMenus["contextMenuNotes"].SubItems["cmnCut"].Enabled = txtNotes.CanCopy;
                dnbItem.ContextMenus["contextMenuNotes"].SubItems["cmnCopy"].Enabled = txtNotes.CanCopy;
                dnbItem.ContextMenus["contextMenuNotes"].SubItems["cmnDelete"].Enabled = true;
                dnbItem.ContextMenus["contextMenuNotes"].SubItems["cmnPaste"].Enabled = txtNotes.CanPaste;
                dnbItem.ContextMenus["contextMenuNotes"].SubItems["cmnUndo"].Enabled = txtNotes.CanUndo;
				dnbItem.ContextMenus["contextMenuNotes"].SubItems["cmnRedo"].Enabled = txtNotes.CanRedo;

                // The header and footer view command needs page view; in normal view it stays
                // disabled.
                dnbItem.Bars["TopMainMenu"].GetItem("iViewHeadersFooters").Enabled = txtNotes.ViewMode == ViewMode.PageView;
				((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i25prc"]).Checked = txtNotes.ZoomFactor == 25;
				((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i50prc"]).Checked = txtNotes.ZoomFactor == 50;
				((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i75prc"]).Checked = txtNotes.ZoomFactor == 75;
				((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i100prc"]).Checked = txtNotes.ZoomFactor == 100;
				((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i150prc"]).Checked = txtNotes.ZoomFactor == 150;
				((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i200prc"]).Checked = txtNotes.ZoomFactor == 200;
				((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmView"].SubItems["smZoom"].SubItems["i300prc"]).Checked = txtNotes.ZoomFactor == 300;
				
                // Increase is allowed inside a list below level 10, and Decrease above level 1.
                // For example, level 1 of a bulleted list enables only Increase, and outside a
                // list both are disabled.
                dnbItem.Bars["TopMainMenu"].Items["mmFormat"].SubItems["smBulletsNumbering"].SubItems["iIncreaseLevel"].Enabled = (txtNotes.Selection.ListFormat.Type != ListType.NoList) && (txtNotes.Selection.ListFormat.Level < 10);
                dnbItem.Bars["TopMainMenu"].Items["mmFormat"].SubItems["smBulletsNumbering"].SubItems["iDecreaseLevel"].Enabled = (txtNotes.Selection.ListFormat.Type != ListType.NoList) && (txtNotes.Selection.ListFormat.Level > 1);

                // Properties, Insert Table and the grid-line check depend on the table at the
                // current position.
                dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["iProperties"].Enabled =  txtNotes.Tables.GetItem() != null;
                ((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["iGridLines"]).Checked = txtNotes.Tables.GridLines;
                dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertTable"].Enabled = txtNotes.Tables.CanAdd;
				// The current table is fetched once and reused for all insert, delete and select
				// items below. It is null when the position is not inside a table.
				TXTextControl.Table t = txtNotes.Tables.GetItem();
				if(t == null) {
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertColumnLeft"].Enabled = false;
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertColumnRight"].Enabled = false;
				} else {
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertColumnLeft"].Enabled = t.Columns.CanAdd;
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertColumnRight"].Enabled = t.Columns.CanAdd;
				}
				if(t == null) {
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertRowAbove"].Enabled = false;
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertRowBelow"].Enabled = false;
				} else {
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertRowAbove"].Enabled = t.Rows.CanAdd;
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smInsert"].SubItems["iInsertRowBelow"].Enabled = t.Rows.CanAdd;
				}
				if(t == null) {
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smDelete"].SubItems["iDeleteTable"].Enabled = false;
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smDelete"].SubItems["iDeleteColumn"].Enabled = false;
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smDelete"].SubItems["iDeleteRows"].Enabled = false;
				} else {
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smDelete"].SubItems["iDeleteTable"].Enabled = t.Columns.CanRemove;
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smDelete"].SubItems["iDeleteColumn"].Enabled = t.Columns.CanRemove;
					dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smDelete"].SubItems["iDeleteRows"].Enabled = t.Rows.CanRemove;
				}
				// The row and cell are looked up only inside a table and stay null otherwise,
				// which disables Select Row and Select Cell.
				TXTextControl.TableRow row = null;
				TXTextControl.TableCell cell = null;
				if(t != null) {
					row = t.Rows.GetItem();
					cell = t.Cells.GetItem();
				}
                dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smSelect"].SubItems["iSelectTable"].Enabled = t != null;
                dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smSelect"].SubItems["iSelectRow"].Enabled = row != null;
                dnbItem.Bars["TopMainMenu"].Items["mmTable"].SubItems["smSelect"].SubItems["iSelectCell"].Enabled = cell != null;
                ((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmView"].SubItems["iNormal"]).Checked = txtNotes.ViewMode == ViewMode.Normal;
                ((DevComponents.DotNetBar.ButtonItem)dnbItem.Bars["TopMainMenu"].Items["mmView"].SubItems["iPageLayout"]).Checked = txtNotes.ViewMode == ViewMode.PageView;
                // The image properties item needs an image at the current position.
                dnbItem.Bars["TopMainMenu"].Items["mmFormat"].SubItems["iImage"].Enabled = txtNotes.Images.GetItem() != null;
				// Enabled when a plain header or footer exists. First-page headers and footers are
				// not checked here.
				dnbItem.Bars["TopMainMenu"].Items["mmFormat"].SubItems["iFormatHeadersFooters"].Enabled = (txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header) != null || txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer) != null) ? true : false; 
			}
        }
        /// <summary>
        /// Toolbar counterpart of dnb_OnPopupShowing. It runs at load, on every tab change and on
        /// every caret move in the notes, and it enables the bar items for the active tab while
        /// disabling those of the other tab.
        /// </summary>
        private void fm_StateButtons() {
			if(tabControl1.SelectedIndex == 0) {
				// On the code tab, Save As stores the coloured code through the editor, and the
				// label says so.
				dnbItem.Bars["StandardBar"].GetItem("sbSaveAs").Text = "Save Colored As...";
				dnbItem.Bars["StandardBar"].GetItem("sbSaveAs").Tooltip = "Save Colored As...";
				// Cut and Copy follow whether the editor has any text rather than whether there is
				// a selection.
				dnbItem.Bars["StandardBar"].GetItem("sbCut").Enabled = txtCode.HasContent;
				dnbItem.Bars["StandardBar"].GetItem("sbCopy").Enabled = txtCode.HasContent;
				dnbItem.Bars["StandardBar"].GetItem("sbPaste").Enabled = txtCode.CanPaste;
				dnbItem.Bars["StandardBar"].GetItem("sbUndo").Enabled = txtCode.CanUndo;
				dnbItem.Bars["StandardBar"].GetItem("sbRedo").Enabled = txtCode.CanRedo;
				dnbItem.Bars["StandardBar"].GetItem("sbImageAsCharacter").Enabled = false;
				dnbItem.Bars["StandardBar"].GetItem("sbDateTime").Enabled = true;
				dnbItem.Bars["StandardBar"].GetItem("sbSpell").Enabled = false;
				dnbItem.Bars["StandardBar"].GetItem("sbGoTo").Enabled = true;
				dnbItem.Bars["StandardBar"].GetItem("sbPageSetup").Enabled = false;
				// Every text-editing command on the code bar is enabled on this tab, whatever the
				// selection. The tt_ helpers that need a selection check for it themselves.
				dnbItem.Bars["TextBar"].GetItem("teComment").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teUnComment").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teBookmark").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teNextBookmark").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("tePreviousBookmark").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teClearBookmark").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teIncreaseIndent").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teDecreaseIndent").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teWhiteSpace").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teLowercase").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teUppercase").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teDelHorWS").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teTabify").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teUnTabify").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teBrackets").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teParenthesens").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teQuotations").Enabled = true;
				// Table and format commands apply only to the notes, so all of them are disabled
				// here.
				dnbItem.Bars["TableBar"].GetItem("tbInsertTable").Enabled = false;
				dnbItem.Bars["TableBar"].GetItem("cbInsertColumn").Enabled = false;
				dnbItem.Bars["TableBar"].GetItem("cbInsertRow").Enabled = false;
				dnbItem.Bars["TableBar"].GetItem("tbDeleteColumn").Enabled = false;
				dnbItem.Bars["TableBar"].GetItem("tbDeleteRows").Enabled = false;
				dnbItem.Bars["FormatBar"].GetItem("fbExportPDF").Enabled = false;
				dnbItem.Bars["FormatBar"].GetItem("cbHeadersFooters").Enabled = false;
				dnbItem.Bars["FormatBar"].GetItem("fbStyles").Enabled = false;
				dnbItem.Bars["FormatBar"].GetItem("fbTextColor").Enabled = false;
			}
			else if(tabControl1.SelectedIndex == 1) {
				// Focus moves to the notes every time this branch runs, including the calls from
				// InputPositionChanged while the user types there.
				txtNotes.Focus();
				dnbItem.Bars["StandardBar"].GetItem("sbSaveAs").Text = "Save As...";
				dnbItem.Bars["StandardBar"].GetItem("sbSaveAs").Tooltip = "Save As...";
				// Cut stays enabled even without a selection, while Copy follows the control's
				// CanCopy.
				dnbItem.Bars["StandardBar"].GetItem("sbCut").Enabled = true;
				dnbItem.Bars["StandardBar"].GetItem("sbCopy").Enabled = txtNotes.CanCopy;
				dnbItem.Bars["StandardBar"].GetItem("sbPaste").Enabled = txtNotes.CanPaste;
				dnbItem.Bars["StandardBar"].GetItem("sbUndo").Enabled = txtNotes.CanUndo;
				dnbItem.Bars["StandardBar"].GetItem("sbRedo").Enabled = txtNotes.CanRedo;
				dnbItem.Bars["StandardBar"].GetItem("sbImageAsCharacter").Enabled = true;
				dnbItem.Bars["StandardBar"].GetItem("sbDateTime").Enabled = false;
				dnbItem.Bars["StandardBar"].GetItem("sbSpell").Enabled = true;
				dnbItem.Bars["StandardBar"].GetItem("sbGoTo").Enabled = false;
				dnbItem.Bars["StandardBar"].GetItem("sbPageSetup").Enabled = true;
				dnbItem.Bars["TextBar"].GetItem("teComment").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teUnComment").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teBookmark").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teNextBookmark").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("tePreviousBookmark").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teClearBookmark").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teIncreaseIndent").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teDecreaseIndent").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teWhiteSpace").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teLowercase").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teUppercase").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teDelHorWS").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teTabify").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teUnTabify").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teBrackets").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teParenthesens").Enabled = false;
				dnbItem.Bars["TextBar"].GetItem("teQuotations").Enabled = false;
				// Table buttons depend on the table at the current position, with everything
				// except Insert Table disabled outside a table.
				dnbItem.Bars["TableBar"].GetItem("tbInsertTable").Enabled = txtNotes.Tables.CanAdd;
				TXTextControl.Table t = txtNotes.Tables.GetItem();
				if(t == null) {
					dnbItem.Bars["TableBar"].GetItem("cbInsertColumn").Enabled = false;
				} else {
					dnbItem.Bars["TableBar"].GetItem("cbInsertColumn").Enabled = t.Columns.CanAdd;
				}
				if(t == null) {
					dnbItem.Bars["TableBar"].GetItem("cbInsertRow").Enabled = false;
				} else {
					dnbItem.Bars["TableBar"].GetItem("cbInsertRow").Enabled = t.Rows.CanAdd;
				}
				if(t == null) {
					dnbItem.Bars["TableBar"].GetItem("tbDeleteColumn").Enabled = false;
				} else {
					dnbItem.Bars["TableBar"].GetItem("tbDeleteColumn").Enabled = t.Columns.CanRemove;
				}
				if(t == null) {
					dnbItem.Bars["TableBar"].GetItem("tbDeleteRows").Enabled = false;
				} else {
					dnbItem.Bars["TableBar"].GetItem("tbDeleteRows").Enabled = t.Rows.CanRemove;
				}
				if(t == null) {
					dnbItem.Bars["TableBar"].GetItem("tbDeleteColumn").Enabled = false;
				} else {
					dnbItem.Bars["TableBar"].GetItem("tbDeleteColumn").Enabled = t.Columns.CanRemove;
				}
				if(t == null) {
					dnbItem.Bars["TableBar"].GetItem("tbDeleteRows").Enabled = false;
				} else {
					dnbItem.Bars["TableBar"].GetItem("tbDeleteRows").Enabled = t.Rows.CanRemove;
				}
				dnbItem.Bars["FormatBar"].GetItem("fbExportPDF").Enabled = true;
				dnbItem.Bars["FormatBar"].GetItem("cbHeadersFooters").Enabled = true;
				// As in the Format menu, viewing headers and footers needs page view, and
				// formatting them needs a plain header or footer.
				dnbItem.Bars["FormatBar"].GetItem("fbViewHeadersFooters").Enabled = txtNotes.ViewMode == ViewMode.PageView;
				dnbItem.Bars["FormatBar"].GetItem("fbFormatHeadersFooters").Enabled = (txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header) != null || txtNotes.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer) != null) ? true : false; 
				dnbItem.Bars["FormatBar"].GetItem("fbStyles").Enabled = true;
				dnbItem.Bars["FormatBar"].GetItem("fbTextColor").Enabled = true;
			}
        }
		/// <summary>
		/// A right-click moves focus to txtNotes before its context menu opens, so the
		/// txtName.Focused checks in the fm_ helpers no longer send commands to the name box.
		/// </summary>
		private void txtNotes_MouseDown(object sender, MouseEventArgs e) {
			if(e.Button == MouseButtons.Right) {
				txtNotes.Focus();
			}
		}
	}
}
