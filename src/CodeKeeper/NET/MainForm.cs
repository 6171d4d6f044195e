/*
 * Builds the main window: a tree of items on the left, a tabbed Code and Notes area with a
 * collapsible lower text pane on the right, toolbars and menus run by a bar manager, and a tray
 * icon with its own menu. Main runs the form and shows as an error box any exception that escapes
 * the run. Dispose releases the designer components and closes the database connection if one
 * exists. isEvaluationVersion reads or seeds an install date and a registration string under one
 * per-user registry key, checks the registration with KeyGen, and sets the window title and the
 * inRegistration and isFlagTrue flags from the result.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Text;
using Microsoft.Win32;
using System.Security.Cryptography;
using Elnovik.Evaluation;
using Elnovik.Crypt;
using Elnovik.Key;
using Elnovik.Splitter;
using DevComponents.DotNetBar;

namespace CodeKeeper.NET
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		private DevComponents.DotNetBar.DotNetBarManager dotNetBarManager;
		private DevComponents.DotNetBar.DockSite barTopDockSite;
		private DevComponents.DotNetBar.DockSite barLeftDockSite;
		private DevComponents.DotNetBar.DockSite barRightDockSite;
		private System.Windows.Forms.ImageList imgListToolBar16;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Dispose closes this connection, and checks for null first because it may never have been
		/// opened.
		/// </summary>
		private OleDbConnection conn;
		private ArrayList history = new ArrayList();
		private ArrayList favorites = new ArrayList();
		private TreeNode currentNode;
		private System.Drawing.Font fontNormal;
		private System.Drawing.Font fontSearch;
		
		private Color colorSaveSnapShotText;
		private Color colorLiteGray;
		private Color colorLightGreen;
		private Color colorDarkGreen;
		private DevComponents.DotNetBar.DockSite barBottomDockSite;
		private System.Windows.Forms.ImageList imageListTreeView;

		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ListView listView2;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;

		/// <summary>
		/// Created fresh by isEvaluationVersion, which sets its day count, install date and
		/// evaluationVersion, and reads expireStatus and daysRemaining from it.
		/// </summary>
		private Evaluation evaluation;
		private KeyGen keyGen;
		/// <summary>
		/// Checked by keyGen.ValidateKey; it is read from the registry, or set to a fixed string
		/// when the Registration value can't be read.
		/// </summary>
		private string license;

		private System.Windows.Forms.TreeView treeViewCode;
		private System.Windows.Forms.Panel panelCN;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageCode;
		private System.Windows.Forms.TabPage tabPageNotes;
		private Elnovik.Splitter.CollapsibleSplitter collapsibleSplitterTree;
		private Elnovik.FormState.FormState formState1;
		private int selectNumber = -1;
		private int count = 0;
		private bool isTemplate = false;
		private string moduleName = "CodeKeeper .NET";
		private bool willOverwrite = true;
		private bool moveRemarks = false;
		private int remarksYCoordinate = 30;
		private bool isReplace = false;
		private bool isReplaceAll = false;
		private bool isFindNext = false;
		private bool isModified;
		private bool isDragging;
		private bool isLoading;
		private int replaceNumber = -1;
		private string mvoNode;
		private string vbLibrary = "CSharpIni";
		private string csLibrary = "CodeKeeper .NET Library";
		private int floatTextBoxMinHeight = 250;
		private int floatTextBoxOffset = 132;
		private int floatTextBoxMaxHeight = 472;
		private bool isSymbol = false;
		private bool isComma = false;
		/// <summary>
		/// rGPS is opened read-only for reads and rGPD is created or opened writable for writes;
		/// each is closed right after its one value is handled.
		/// </summary>
		private RegistryKey rk = Registry.CurrentUser;
		private RegistryKey rGPS;
		private RegistryKey rGPD;
		private bool noneNode = false;
		private bool noReplace = false;
		/// <summary>
		/// isEvaluationVersion sets this true only when the license validates, and false otherwise.
		/// </summary>
		private bool inRegistration = false;
		/// <summary>
		/// After an invalid license, this is true while the evaluation has not expired and false
		/// once it has; a valid license leaves it at its initial true.
		/// </summary>
		private bool isFlagTrue = true;
		private bool btnFavoriteUp = false;
		private bool btnFavoriteDown = false;
		private bool btnFavoriteDelete = false;
		private bool isFirstLoad = true;
		private bool foundInCode = false;
		private bool foundInNotes = false;
		private bool foundInFloat = false;
		private int currentPage = 1;
		private bool showFloat = true;
		private bool isSearchActive = false;
		private bool isClosing = false;
		private string replaceText;
		private string sourceText;

		private System.Windows.Forms.Panel txtCodePanel;
		private CollapsibleSplitter txtFloatSplitter;
		private System.Windows.Forms.Panel txtFloatPanel;
		private Elnovik.Windows.Forms.Edit.EditControl txtCode;
		private TXTextControl.TextControl txtNotes;
		private TXTextControl.TextControl txtFloat;
		private string position;
		private TreeNode node;
		private System.Windows.Forms.Timer timer;
		private PanelEx lblTitle;
		private PanelEx panelEx2;

		// Categories: the rows with parentid 0 or readonly, filled by LoadTree.
		private ArrayList m_Categories;
		// The root node, named after the database file.
		private TreeNode m_DatabaseNode;
		// The highest id in codeitems; new rows take the next one.
		private int m_MaxID = -1;
		private int m_HistoryCounter = -1;
		private bool m_FromHistory;
		private string m_DataBaseFileName;
		private string currentLanguage;
		// Settings.xml: user name, tree and code fonts and colours, the editor's margin flags.
		private string m_UserName;
		private Font m_TreeFont;
		private Font m_CodeFont;
		private Color m_TreeBackColor;
		private Color m_TreeForeColor;
		private Color m_CodeBackColor;
		private Color m_CodeForeColor;
		private bool m_IndicatorMargin;
		private bool m_LineNumberMargin;
		private bool m_SelectionMargin;
		private bool m_StatusBar;
		private bool m_GridLines;
		private bool m_SyntaxColoring;
		// Tab size, indent size and indent code ("1" None, "2" Block, "3" Smart) for SettingForm.
		private string m_TabSize;
		private string m_IndentSize;
		private string m_IndentCode;
		private bool m_EditKeepTabs;
		private int m_EditIndentType;
		private bool m_ThemeAware;
		private int m_Theme = 30;
		private bool m_Spelling;
		private int m_SpellDictionary = 1;
		private bool m_GermanDict;
		private bool m_FrenchDict;
		private bool m_SpanishDict;
		// Ask before a drag and drop move in the tree.
		private bool m_ConfirmTreeDrag;
		private bool m_CloseOnly;
		private bool m_MinimizeToTray;
		private bool m_CloseForm;
		private bool m_NodeSelected;
		private bool m_NewItemFromClipboard;
		private bool m_CodeItemSelected;
		private bool m_RootNodeSelected;
		private bool m_ResetCode;
		private bool m_SplitterOpen;
		private string m_RTFText = "";
		private TreeNode m_HighlightNode;
		private int m_CodeSize = 300;
		private int m_BookmarkNameSize = 150;
		private int m_BookmarkDescriptionSize = 300;

		/// <summary>
		/// The Windows Forms UI thread, with its clipboard and drag and drop, needs a
		/// single-threaded apartment.
		/// </summary>
		[STAThread]
		private static void Main() 
		{
			// An exception that propagates out of Application.Run, such as one thrown while the
			// form is built, is shown once and Main then returns, ending the program.
			try
			{
				Application.Run(new MainForm());
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "CodeKeeper .NET", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		public MainForm() 
		{
			// Loading is left to MainForm_Load, which InitializeComponent hooks to the Load event.
			InitializeComponent(); 
		}

		protected override void Dispose(bool disposing) 
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// The connection is closed only on explicit disposal, not from the finalizer path.
				if (conn != null)
					conn.Close();
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code

		/// <summary>
		/// Layout is suspended while docking, sizes, resource images and handlers are set. Docked
		/// controls are laid out from the last added to the first, so the dock sites claim the
		/// edges before the tree, its splitter and the fill panel.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.dotNetBarManager = new DevComponents.DotNetBar.DotNetBarManager(this.components);
			this.barBottomDockSite = new DevComponents.DotNetBar.DockSite();
			this.imgListToolBar16 = new System.Windows.Forms.ImageList(this.components);
			this.barLeftDockSite = new DevComponents.DotNetBar.DockSite();
			this.barRightDockSite = new DevComponents.DotNetBar.DockSite();
			this.barTopDockSite = new DevComponents.DotNetBar.DockSite();
			this.treeViewCode = new System.Windows.Forms.TreeView();
			this.imageListTreeView = new System.Windows.Forms.ImageList(this.components);
			this.txtCode = new Elnovik.Windows.Forms.Edit.EditControl();
			this.txtNotes = new TXTextControl.TextControl();
			this.txtFloat = new TXTextControl.TextControl();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.panelCN = new System.Windows.Forms.Panel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageCode = new System.Windows.Forms.TabPage();
			this.txtCodePanel = new System.Windows.Forms.Panel();
			this.txtFloatSplitter = new Elnovik.Splitter.CollapsibleSplitter();
			this.txtFloatPanel = new System.Windows.Forms.Panel();
			this.tabPageNotes = new System.Windows.Forms.TabPage();
			this.lblTitle = new DevComponents.DotNetBar.PanelEx();
			this.panelEx2 = new DevComponents.DotNetBar.PanelEx();
			this.collapsibleSplitterTree = new Elnovik.Splitter.CollapsibleSplitter();
			this.formState1 = new Elnovik.FormState.FormState();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.panelCN.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPageCode.SuspendLayout();
			this.txtCodePanel.SuspendLayout();
			this.txtFloatPanel.SuspendLayout();
			this.tabPageNotes.SuspendLayout();
			this.lblTitle.SuspendLayout();
			this.SuspendLayout();
			// 
			// dotNetBarManager
			// 
			this.dotNetBarManager.AllowUserBarCustomize = false;
			this.dotNetBarManager.BottomDockSite = this.barBottomDockSite;
			this.dotNetBarManager.DefinitionName = "MainForm.dnb.xml";
			this.dotNetBarManager.Images = this.imgListToolBar16;
			this.dotNetBarManager.LeftDockSite = this.barLeftDockSite;
			this.dotNetBarManager.ParentForm = this;
			this.dotNetBarManager.RightDockSite = this.barRightDockSite;
			this.dotNetBarManager.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2003;
			this.dotNetBarManager.TopDockSite = this.barTopDockSite;
			this.dotNetBarManager.ContainerLoadControl += new System.EventHandler(this.dotNetBarManager_ContainerLoadControl);
			this.dotNetBarManager.ItemClick += new System.EventHandler(this.dotNetBarManager_ItemClick);
			this.dotNetBarManager.PopupShowing += new System.EventHandler(this.Status_Update);
			// 
			// barBottomDockSite
			// 
			this.barBottomDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barBottomDockSite.BackgroundImageAlpha = ((System.Byte)(255));
			this.barBottomDockSite.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barBottomDockSite.Location = new System.Drawing.Point(0, 581);
			this.barBottomDockSite.Name = "DockBarSite";
			this.barBottomDockSite.Size = new System.Drawing.Size(784, 81);
			this.barBottomDockSite.TabIndex = 3;
			this.barBottomDockSite.TabStop = false;
			// 
			// imgListToolBar16
			// 
			this.imgListToolBar16.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imgListToolBar16.ImageSize = new System.Drawing.Size(16, 16);
			this.imgListToolBar16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListToolBar16.ImageStream")));
			this.imgListToolBar16.TransparentColor = System.Drawing.Color.Fuchsia;
			// 
			// barLeftDockSite
			// 
			this.barLeftDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barLeftDockSite.BackgroundImageAlpha = ((System.Byte)(255));
			this.barLeftDockSite.Dock = System.Windows.Forms.DockStyle.Left;
			this.barLeftDockSite.Location = new System.Drawing.Point(0, 48);
			this.barLeftDockSite.Name = "barLeftDockSite";
			this.barLeftDockSite.Size = new System.Drawing.Size(0, 533);
			this.barLeftDockSite.TabIndex = 0;
			this.barLeftDockSite.TabStop = false;
			// 
			// barRightDockSite
			// 
			this.barRightDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barRightDockSite.BackgroundImageAlpha = ((System.Byte)(255));
			this.barRightDockSite.Dock = System.Windows.Forms.DockStyle.Right;
			this.barRightDockSite.Location = new System.Drawing.Point(784, 48);
			this.barRightDockSite.Name = "barRightDockSite";
			this.barRightDockSite.Size = new System.Drawing.Size(0, 533);
			this.barRightDockSite.TabIndex = 1;
			this.barRightDockSite.TabStop = false;
			// 
			// barTopDockSite
			// 
			this.barTopDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.barTopDockSite.BackgroundImageAlpha = ((System.Byte)(255));
			this.barTopDockSite.Dock = System.Windows.Forms.DockStyle.Top;
			this.barTopDockSite.Location = new System.Drawing.Point(0, 0);
			this.barTopDockSite.Name = "barTopDockSite";
			this.barTopDockSite.Size = new System.Drawing.Size(784, 48);
			this.barTopDockSite.TabIndex = 2;
			this.barTopDockSite.TabStop = false;
			// 
			// treeViewCode
			// 
			this.treeViewCode.AllowDrop = true;
			this.dotNetBarManager.SetContextMenuEx(this.treeViewCode, "ContextMenuTree");
			this.treeViewCode.Dock = System.Windows.Forms.DockStyle.Left;
			this.treeViewCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.treeViewCode.ImageList = this.imageListTreeView;
			this.treeViewCode.Location = new System.Drawing.Point(0, 48);
			this.treeViewCode.Name = "treeViewCode";
			this.treeViewCode.SelectedImageIndex = 1;
			this.treeViewCode.Size = new System.Drawing.Size(184, 533);
			this.treeViewCode.TabIndex = 11;
			this.treeViewCode.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MaintainFocusTreeview);
			this.treeViewCode.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewCode_AfterSelect);
			this.treeViewCode.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewCode_DragEnter);
			this.treeViewCode.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tv_ItemDrag);
			this.treeViewCode.DragOver += new System.Windows.Forms.DragEventHandler(this.tvwCategory_DragOver);
			this.treeViewCode.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvwCategory_DragDrop);
			// 
			// imageListTreeView
			// 
			this.imageListTreeView.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListTreeView.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListTreeView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTreeView.ImageStream")));
			this.imageListTreeView.TransparentColor = System.Drawing.Color.Fuchsia;
			// 
			// txtCode
			// 
			this.txtCode.ContextChoiceChar = new char[] {
															'.'};
			this.dotNetBarManager.SetContextMenuEx(this.txtCode, "ContextMenuCode");
			this.txtCode.ContextMenuVisible = false;
			this.txtCode.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtCode.Font = new System.Drawing.Font("Courier New", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.txtCode.IndicatorMarginVisible = false;
			this.txtCode.Location = new System.Drawing.Point(0, 0);
			this.txtCode.Name = "txtCode";
			this.txtCode.ReadOnly = true;
			this.txtCode.RightMarginLineColumn = 80;
			this.txtCode.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.txtCode.SelectionMarginVisible = true;
			this.txtCode.Size = new System.Drawing.Size(584, 330);
			this.txtCode.StatusBarVisible = false;
			this.txtCode.SyntaxColoringEnabled = false;
			this.txtCode.TabIndex = 3;
			this.txtCode.TextEncoding = ((System.Text.Encoding)(resources.GetObject("txtCode.TextEncoding")));
			// 
			// txtNotes
			// 
			this.dotNetBarManager.SetContextMenuEx(this.txtNotes, "ContextMenuNotes");
			this.txtNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtNotes.EditMode = TXTextControl.EditMode.ReadOnly;
			this.txtNotes.Font = new System.Drawing.Font("Arial", 10f);
			this.txtNotes.Location = new System.Drawing.Point(0, 0);
			this.txtNotes.Name = "txtNotes";
			this.txtNotes.Size = new System.Drawing.Size(589, 603);
			this.txtNotes.TabIndex = 0;
			this.txtNotes.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MaintainFocusOutput);
			// 
			// txtFloat
			// 
			this.dotNetBarManager.SetContextMenuEx(this.txtFloat, "ContextMenuNotes");
			this.txtFloat.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtFloat.EditMode = TXTextControl.EditMode.ReadOnly;
			this.txtFloat.Font = new System.Drawing.Font("Arial", 10f);
			this.txtFloat.Location = new System.Drawing.Point(0, 0);
			this.txtFloat.Name = "txtFloat";
			this.txtFloat.Size = new System.Drawing.Size(584, 136);
			this.txtFloat.TabIndex = 0;
			this.txtFloat.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MaintainFocus);
			// 
			// notifyIcon
			// 
			this.notifyIcon.ContextMenu = this.contextMenu1;
			this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
			this.notifyIcon.Text = "CodeKeeper .NET";
			this.notifyIcon.DoubleClick += new System.EventHandler(this.ni_Open);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItem1,
																						 this.menuItem2,
																						 this.menuItem3,
																						 this.menuItem4});
			// 
			// menuItem1
			// 
			this.menuItem1.Enabled = false;
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "Open CodeKeeper .NET";
			this.menuItem1.Click += new System.EventHandler(this.ni_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "Visit CodeKeeper .NET Website";
			this.menuItem2.Click += new System.EventHandler(this.ni_Visit);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 2;
			this.menuItem3.Text = "-";
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 3;
			this.menuItem4.Text = "Exit";
			this.menuItem4.Click += new System.EventHandler(this.ni_Exit);
			// 
			// panelCN
			// 
			this.panelCN.Controls.Add(this.tabControl1);
			this.panelCN.Controls.Add(this.lblTitle);
			this.panelCN.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelCN.Location = new System.Drawing.Point(192, 48);
			this.panelCN.Name = "panelCN";
			this.panelCN.Size = new System.Drawing.Size(592, 533);
			this.panelCN.TabIndex = 13;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPageCode);
			this.tabControl1.Controls.Add(this.tabPageNotes);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.ImageList = this.imageListTreeView;
			this.tabControl1.Location = new System.Drawing.Point(0, 32);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(592, 501);
			this.tabControl1.TabIndex = 14;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tc_SelectedIndexChanged);
			// 
			// tabPageCode
			// 
			this.tabPageCode.Controls.Add(this.txtCodePanel);
			this.tabPageCode.Controls.Add(this.txtFloatSplitter);
			this.tabPageCode.Controls.Add(this.txtFloatPanel);
			this.tabPageCode.ImageIndex = 3;
			this.tabPageCode.Location = new System.Drawing.Point(4, 23);
			this.tabPageCode.Name = "tabPageCode";
			this.tabPageCode.Size = new System.Drawing.Size(584, 474);
			this.tabPageCode.TabIndex = 0;
			this.tabPageCode.Text = "Code";
			// 
			// txtCodePanel
			// 
			this.txtCodePanel.Controls.Add(this.txtCode);
			this.txtCodePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtCodePanel.Location = new System.Drawing.Point(0, 0);
			this.txtCodePanel.Name = "txtCodePanel";
			this.txtCodePanel.Size = new System.Drawing.Size(584, 330);
			this.txtCodePanel.TabIndex = 4;
			// 
			// txtFloatSplitter
			// 
			this.txtFloatSplitter.AnimationDelay = 20;
			this.txtFloatSplitter.AnimationStep = 20;
			this.txtFloatSplitter.BorderStyle3D = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.txtFloatSplitter.ControlToHide = this.txtFloatPanel;
			this.txtFloatSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.txtFloatSplitter.ExpandParentForm = false;
			this.txtFloatSplitter.Location = new System.Drawing.Point(0, 330);
			this.txtFloatSplitter.Name = "txtFloatSplitter";
			this.txtFloatSplitter.TabIndex = 3;
			this.txtFloatSplitter.TabStop = false;
			this.txtFloatSplitter.UseAnimations = false;
			this.txtFloatSplitter.VisualStyle = Elnovik.Splitter.VisualStyles.Mozilla;
			// 
			// txtFloatPanel
			// 
			this.txtFloatPanel.Controls.Add(this.txtFloat);
			this.txtFloatPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.txtFloatPanel.Location = new System.Drawing.Point(0, 338);
			this.txtFloatPanel.Name = "txtFloatPanel";
			this.txtFloatPanel.Size = new System.Drawing.Size(584, 136);
			this.txtFloatPanel.TabIndex = 2;
			// 
			// tabPageNotes
			// 
			this.tabPageNotes.Controls.Add(this.txtNotes);
			this.tabPageNotes.ImageIndex = 4;
			this.tabPageNotes.Location = new System.Drawing.Point(4, 23);
			this.tabPageNotes.Name = "tabPageNotes";
			this.tabPageNotes.Size = new System.Drawing.Size(589, 603);
			this.tabPageNotes.TabIndex = 1;
			this.tabPageNotes.Text = "Notes";
			this.tabPageNotes.Visible = false;
			// 
			// lblTitle
			// 
			this.lblTitle.Controls.Add(this.panelEx2);
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblTitle.Font = new System.Drawing.Font("Arial", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(592, 32);
			this.lblTitle.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((System.Byte)(89)), ((System.Byte)(135)), ((System.Byte)(214)));
			this.lblTitle.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
			this.lblTitle.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.lblTitle.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.lblTitle.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.lblTitle.Style.GradientAngle = 90;
			this.lblTitle.Style.MarginLeft = 4;
			this.lblTitle.TabIndex = 15;
			this.lblTitle.Text = "CodeKeeper .NET";
			// 
			// panelEx2
			// 
			this.panelEx2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.panelEx2.Location = new System.Drawing.Point(568, 8);
			this.panelEx2.Name = "panelEx2";
			this.panelEx2.Size = new System.Drawing.Size(16, 16);
			this.panelEx2.Style.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelEx2.Style.BackgroundImage")));
			this.panelEx2.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Center;
			this.panelEx2.StyleMouseDown.Alignment = System.Drawing.StringAlignment.Center;
			this.panelEx2.StyleMouseDown.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelEx2.StyleMouseDown.BackgroundImage")));
			this.panelEx2.StyleMouseOver.Alignment = System.Drawing.StringAlignment.Center;
			this.panelEx2.TabIndex = 2;
			// 
			// collapsibleSplitterTree
			// 
			this.collapsibleSplitterTree.AnimationDelay = 20;
			this.collapsibleSplitterTree.AnimationStep = 20;
			this.collapsibleSplitterTree.BorderStyle3D = System.Windows.Forms.Border3DStyle.RaisedInner;
			this.collapsibleSplitterTree.ControlToHide = this.treeViewCode;
			this.collapsibleSplitterTree.ExpandParentForm = false;
			this.collapsibleSplitterTree.Location = new System.Drawing.Point(184, 48);
			this.collapsibleSplitterTree.Name = "collapsibleSplitterTree";
			this.collapsibleSplitterTree.TabIndex = 14;
			this.collapsibleSplitterTree.TabStop = false;
			this.collapsibleSplitterTree.UseAnimations = false;
			this.collapsibleSplitterTree.VisualStyle = Elnovik.Splitter.VisualStyles.Mozilla;
			// 
			// formState1
			// 
			this.formState1.Parent = this;
			this.formState1.RegistryPath = "Software\\Elnovik.com\\CodeKeeper.NET";
			// 
			// timer
			// 
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(784, 662);
			this.Controls.Add(this.panelCN);
			this.Controls.Add(this.collapsibleSplitterTree);
			this.Controls.Add(this.treeViewCode);
			this.Controls.Add(this.barLeftDockSite);
			this.Controls.Add(this.barRightDockSite);
			this.Controls.Add(this.barTopDockSite);
			this.Controls.Add(this.barBottomDockSite);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(700, 600);
			this.Name = "MainForm";
			this.Text = "CodeKeeper .NET";
			this.Resize += new System.EventHandler(this.MainForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.panelCN.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabPageCode.ResumeLayout(false);
			this.txtCodePanel.ResumeLayout(false);
			this.txtFloatPanel.ResumeLayout(false);
			this.tabPageNotes.ResumeLayout(false);
			this.lblTitle.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Decides between the evaluation and the registered state from the current user's registry
		/// key, and shows that state in the window title.
		/// </summary>
		private void isEvaluationVersion() 
		{
			// When the OS version's minor number is 1, both registry values are written and read
			// through Rijndael encryption; the else branch takes the same steps with plain
			// strings.
			if(Environment.OSVersion.Version.Minor == 1) 
			{
				Encryption.CryptoProvider provider = Encryption.CryptoProvider.Rijndael;
				Encryption eriv = new Encryption("ENCRYPTION_KEY_PLACEHOLDER", provider);
				this.evaluation = new Evaluation();
				this.evaluation.daysSelect = 30;

				//Evaluation
				try
				{
					// A missing key or value makes the chained call throw, as does a value that
					// fails to decrypt; the catch then writes today's date, encrypted, and uses it
					// as the install date.
					rGPS = rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					this.evaluation.dateInstall = eriv.Decrypt(rGPS.GetValue("DateInstall").ToString());
					rGPS.Close();
				}
				catch
				{
					rGPD = rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					string date = DateTime.Today.ToShortDateString();
					rGPD.SetValue("DateInstall", eriv.Encrypt(date));
					this.evaluation.dateInstall = date;
					rGPD.Close();
				}
				this.evaluation.evaluationVersion = "ON";
				bool flag = false;
				// The code below treats true as a running trial, which picks the DAY(S) REMAINING
				// title, and false as an expired one.
				flag = this.evaluation.expireStatus;

				//Registration
				this.keyGen = new KeyGen(215914037);
				// If the Registration value is missing or unreadable, the catch stores the text
				// Not Registered and falls back to a fixed license string, which ValidateKey
				// checks like any other.
				try
				{
					rGPS = rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					string regGet = eriv.Decrypt(rGPS.GetValue("Registration").ToString());
					license = regGet;
					rGPS.Close();
				}		
				catch
				{
					rGPD = rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					string text = "Not Registered";
					rGPD.SetValue("Registration", eriv.Encrypt(text));
					rGPD.Close();
					license = "1564-7894-1679-5675";
				}
				// A valid license turns evaluation off, marks the form registered and shows only
				// the version in the title. It then returns before the inRegistration reset at the
				// end.
				if(this.keyGen.ValidateKey(license) == true) 
				{
					this.evaluation.evaluationVersion = "OFF";
					this.inRegistration = true;
					this.Text = "CodeKeeper .NET v" + Version.Major.ToString() + "." + Version.Minor.ToString();
					return;
				}
				else 
				{
					if(flag == true) 
					{
						this.Text = "CodeKeeper .NET v" + Version.Major.ToString() + "." + Version.Minor.ToString()+ " - " + evaluation.daysRemaining.ToString() + " DAY(S) REMAINING";
						this.isFlagTrue = true;
					}
					else if(flag == false) 
					{
						this.Text = "CodeKeeper .NET v" + Version.Major.ToString() + "." + Version.Minor.ToString()+ " UNREGISTERED VERSION";
						this.isFlagTrue = false;
					}
				}
				// This line is reached only when the license did not validate.
				this.inRegistration = false;
			}
			else 
			{
				// Same flow as the branch above, except that DateInstall and Registration are read
				// and written as plain strings.
				this.evaluation = new Evaluation();
				//the number of days you want to run the software
				this.evaluation.daysSelect = 30;
				//evaluation version information is stored in registry
				//Evaluation
				try
				{
					//check to see if the software was installed
					rGPS = rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					//get the date out
					this.evaluation.dateInstall = rGPS.GetValue("DateInstall").ToString();
					rGPS.Close();
				}
				catch
				{
					//the software was not installed, so we set the date here
					rGPD = rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					string date =DateTime.Today.ToShortDateString();
					rGPD.SetValue("DateInstall", date);
					this.evaluation.dateInstall = date;
					rGPD.Close();
				}
				this.evaluation.evaluationVersion = "ON";
				//this returns whether the expiration time in the registry is up
				bool flag = false;
				flag = this.evaluation.expireStatus;

				//Registration
				this.keyGen = new KeyGen(215914037);
				try
				{
					rGPS = rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					string regGet = rGPS.GetValue("Registration").ToString();
					license = regGet;
					rGPS.Close();
				}		
				catch
				{
					rGPD = rk.CreateSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
					string text = "Not Registered";
					rGPD.SetValue("Registration", text);
					rGPD.Close();
					license = "1564-7894-1679-5675";
				}
				//use keygen class to validate serial number
				if(this.keyGen.ValidateKey(license) == true) 
				{
					this.inRegistration = true;
					this.evaluation.evaluationVersion = "OFF";
					this.Text = "CodeKeeper .NET v" + Version.Major.ToString() + "." + Version.Minor.ToString();
					return;
				}
				else 
				{
					//The registration is not ok so we will check to see if they are still in Evaluation
					if(flag == true) 
					{
						this.Text = "CodeKeeper .NET v" + Version.Major.ToString() + "." + Version.Minor.ToString()+ " - " + evaluation.daysRemaining.ToString() + " DAY(S) REMAINING";
						this.isFlagTrue = true;
					}
					else if(flag == false) 
					{
						//EVALUATION PERIOD IS OVER!
						this.Text = "CodeKeeper .NET v" + Version.Major.ToString() + "." + Version.Minor.ToString()+ " UNREGISTERED VERSION";
						this.isFlagTrue = false;
					}
				}
				// Only an invalid license gets here; the valid path returned earlier.
				this.inRegistration = false;
			}

		}
	}
}
