namespace CodeKeeper.NET
{
public partial class MainForm : System.Windows.Forms.Form
{
    /// <summary>
    /// Collapses or expands all node of the specified TreeView.
    /// </summary>
    /// <param name="myTreeview">The specified TreeView.</param>
    /// <param name="Expand">If true, the expand all nodes; if false,the collapse all nodes.</param>
    public void ExpandNodes( System.Windows.Forms.TreeView myTreeview, bool Expand )
    {
        // SuspendLayout and ResumeLayout bracket the change so the tree relayouts once instead of
        // once per node.
        myTreeview.SuspendLayout();
        if ( Expand == true )
        {
            myTreeview.ExpandAll();
        }
        else
        {
            // Collapsing also folds the first root, so it is reopened afterwards; this always uses
            // m_TreeView, not the tree passed in, and a tree with no nodes throws here.
            myTreeview.CollapseAll();
            this.m_TreeView.Nodes[0].Expand();
        }
        myTreeview.ResumeLayout();
    }

    /// <summary>
    /// Collapses or expands the Node.
    /// </summary>
    /// <param name="myTreeview">The specified TreeView.</param>
    /// <param name="Expand">If true, the expands a node; if false, the collapses a node.</param>
    private void ex_SelectedNodes( System.Windows.Forms.TreeView myTreeview, bool Expand )
    {
        myTreeview.SuspendLayout();
        if ( Expand == true )
        {
            // SelectedNode can be null when nothing is selected, in which case this call throws.
            myTreeview.SelectedNode.Expand();
        }
        else
        {
            myTreeview.SelectedNode.Collapse();
        }
        myTreeview.ResumeLayout();
    }

    /// <summary>
    /// Saves the Settings to the Database.
    /// </summary>
    private void SaveSettings()
    {
        // Splitter
        try
        {
            #region Code
            // A collapsed splitter is stored as 0, and Form1_Load reads 0 as "collapse the
            // splitter" rather than as a width, so a real width of 0 cannot be told apart from
            // collapsed.
            if ( this.m_MainSplitter.IsCollapsed == true )
            {
                this.m_RegKeyCUSoftware = this.m_RegKeyCU.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
                this.m_RegKeyCUSoftware.SetValue( "Splitter", 0 );
                this.m_RegKeyCUSoftware.Close();
            }
            else
            {
                this.m_RegKeyCUSoftware = this.m_RegKeyCU.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
                // The tree's width is the splitter position; Form1_Load restores it by setting the
                // tree's Size with this width and a height of 0.
                int x = this.m_TreeView.Size.Width;
                this.m_RegKeyCUSoftware.SetValue( "Splitter", x );
                this.m_RegKeyCUSoftware.Close();
            }
            #endregion
        }
        catch
        {
            // Nothing
        }
        // FloatSplitter
        try
        {
            // Same rule as the main splitter: 0 means collapsed, any other value is the float
            // panel's height.
            if ( this.m_FloatSplitter.IsCollapsed == true )
            {
                this.m_RegKeyCUSoftware = this.m_RegKeyCU.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
                this.m_RegKeyCUSoftware.SetValue( "FloatSplitter", 0 );
                this.m_RegKeyCUSoftware.Close();
            }
            else
            {
                this.m_RegKeyCUSoftware = this.m_RegKeyCU.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
                int x = this.m_FloatPanel.Size.Height;
                this.m_RegKeyCUSoftware.SetValue( "FloatSplitter", x );
                this.m_RegKeyCUSoftware.Close();
            }
        }
        catch
        {
            // Nothing
        }
        // Layout
        try
        {
            // The layout file sits beside the executable, so saving fails when the startup folder
            // is not writable; only this step tells the user about a failure.
            string layoutfile = System.Windows.Forms.Application.StartupPath + "\\MainLayout.xml";
            m_DotNetBarManager.SaveLayout( layoutfile );
        }
        catch
        {
            System.Windows.Forms.MessageBox.Show( "Could not save MainLayout.xml file", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop );
        }
        // CodeID
        try
        {
            // With no selected node, or a node whose Tag is not a TreeNodeItem, this throws and
            // the catch leaves the previous CodeID in the registry.
            this.m_RegKeyCUSoftware = this.m_RegKeyCU.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
            System.Windows.Forms.TreeNode oSelectedNode = this.m_TreeView.SelectedNode;
            TreeNodeItem oTreeNodeItem = (TreeNodeItem)oSelectedNode.Tag;
            int iCodeID = oTreeNodeItem.ID;
            this.m_RegKeyCUSoftware.SetValue( "CodeID", iCodeID );
            this.m_RegKeyCUSoftware.Close();
        }
        catch
        {
            // Nothing
        }
        // CodeSize
        try
        {
            this.m_RegKeyCUSoftware = this.m_RegKeyCU.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
            // Each width is saved in its own try block, so one missing list or column does not
            // stop the remaining settings from being written.
            this.m_RegKeyCUSoftware.SetValue( "CodeSize", this.m_lvCode.Columns[0].Width );
            this.m_RegKeyCUSoftware.Close();
        }
        catch
        {
            // Nothing
        }
        // BookmarkSize
        try
        {
            this.m_RegKeyCUSoftware = this.m_RegKeyCU.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
            this.m_RegKeyCUSoftware.SetValue( "BookmarkSize", this.m_lvBookmarks.Columns[0].Width );
            this.m_RegKeyCUSoftware.Close();
        }
        catch
        {
            // Nothing
        }
        // DescriptionSize
        try
        {
            this.m_RegKeyCUSoftware = this.m_RegKeyCU.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
            // DescriptionSize is the second column of the bookmark list, not a column of a
            // separate list.
            this.m_RegKeyCUSoftware.SetValue( "DescriptionSize", this.m_lvBookmarks.Columns[1].Width );
            this.m_RegKeyCUSoftware.Close();
        }
        catch
        {
            // Nothing
        }
    }

    /// <summary>
    /// Refreshes the SaveAs Menu.
    /// </summary>
    private void RefreshSaveAsMenu()
    {
        // Tab 0 holds the colored code and tab 1 the RTF notes; Save As on tab 0 is only enabled
        // for an editable code node (m_NewModified), while tab 1 can always be saved.
        if ( this.m_TabControl.SelectedIndex == 0 )
        {
            if ( this.m_NewModified == false )
            {
                this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Enabled = false;
            }
            else
            {
                this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Enabled = true;
            }
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Text = "Save Colored As...";
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Tooltip = "Save Colored As...";
        }
        else if ( this.m_TabControl.SelectedIndex == 1 )
        {
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Enabled = true;
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Text = "Save As...";
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Tooltip = "Save As...";
        }

        // A bookmark needs a code item, so it is never enabled on the root node, and elsewhere
        // only for editable code nodes.
        if ( this.m_RootNode == true )
        {
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem( "sbNewBookmark" ).Enabled = false;
        }
        else
        {
            if ( this.m_NewModified == true )
            {
                this.m_DotNetBarManager.Bars["StandardBar"].GetItem( "sbNewBookmark" ).Enabled = true;
            }
            else
            {
                this.m_DotNetBarManager.Bars["StandardBar"].GetItem( "sbNewBookmark" ).Enabled = false;
            }
        }

        // Edit and delete act on exactly one bookmark; the list has MultiSelect off, but nothing
        // selected must also disable them.
        if ( this.m_lvBookmarks.SelectedItems.Count == 1 )
        {
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbEditBookmark").Enabled = true;
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbDeleteBookmark").Enabled = true;
        }
        else
        {
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbEditBookmark").Enabled = false;
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbDeleteBookmark").Enabled = false;
        }
    }

    /// <summary>
    /// Adds a new Bookmark
    /// </summary>
    private void AddBookmark()
    {
        // if no Languages -> Add Category or Code or Object
        if ( this.m_Languages.Count == 0 )
        {
            // "NoneCategory" is passed on when no node is selected or when the selected node gives
            // no name to use.
            string sLanguageName = "NoneCategory";
            // Check if Parent is None-Category
            if ( this.m_NodeSelected == true )
            {
                System.Windows.Forms.TreeNode oSelectedNode = this.m_TreeView.SelectedNode;
                TreeNodeItem oTreeNodeItem = (TreeNodeItem)oSelectedNode.Tag;
                // If write in root
                if ( oTreeNodeItem.LanguageState == "none" || oTreeNodeItem.ReadOnly == true )
                {
                    sLanguageName = oTreeNodeItem.Name;
                }
                else
                {
                    // If write in the modified others
                    if ( oTreeNodeItem.ParentID != 0 && oTreeNodeItem.ReadOnly == false && oTreeNodeItem.ParentID != -1 )
                    {
                        TreeNodeItem oParentTreeNodeItem = (TreeNodeItem)oSelectedNode.Parent.Tag;
                        sLanguageName = oParentTreeNodeItem.Name;
                    }
                }
            }
            CategoryForm oCategoryForm = new CategoryForm( this.m_Theme, this.m_AddAsChildren, sLanguageName, this.m_SpellLanguage, this.m_DefaultLanguage );
            if ( oCategoryForm.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
                string sItemName = oCategoryForm.ItemName;
                string sNotes = oCategoryForm.Notes;
                // A null result from InsertListItem is treated as a database failure; the
                // languages are reloaded either way.
                if ( this.InsertListItem( sItemName, sNotes ) == null )
                {
                    System.Windows.Forms.MessageBox.Show( this, "Cannot save to database. Database error!", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop );
                }
                // Refresh choosen Language
                this.LoadLanguages();
            }
        }
        else
        {
            // Refresh choosen Language
            this.LoadLanguages();
        }
    }

    /// <summary>
    /// Shows the Save As Dialog to save the current Node as file on the disk.
    /// </summary>
    private void ShowSaveAs()
    {
        //Colored
        if ( this.m_TabControl.SelectedIndex == 0 )
        {
            this.m_Colored.SaveAs();
        }
        //RTF
        else if ( this.m_TabControl.SelectedIndex == 1 )
        {
            // The RTF tab is saved with the control's own margins and page size so the file keeps
            // the on-screen page layout.
            TXTextControl.SaveSettings oSaveSettings = new TXTextControl.SaveSettings();
            oSaveSettings.PageMargins = this.m_RTF.PageMargins;
            oSaveSettings.PageSize = this.m_RTF.PageSize;
            this.m_RTF.Save( TXTextControl.StreamType.All, oSaveSettings);
        }
    }

    /// <summary>
    /// Opens the selected Tree Node
    /// </summary>
    private void tv_DoubleClick( object sender, System.Windows.Forms.TreeViewEventArgs e )
    {
        this.m_NodeSelected = true;
        System.Windows.Forms.TreeNode oSelectedNode = this.m_TreeView.SelectedNode;
        TreeNodeItem oSelectedTreeNodeItem = (TreeNodeItem)oSelectedNode.Tag;
        // open selectednode data
        CodeItem oCodeItem = this.SelectListItem( oSelectedTreeNodeItem.ID );

        // Create History
        if ( this.m_TabKey == false )
        {
            this.m_HistoryCounter++;
            this.m_HistoryArray.Add( oSelectedNode );
        }
        this.m_TabKey = false;
        // isRootNode
        if ( oSelectedTreeNodeItem.ParentID == -1 )
        {
            this.m_RootNode = true;
            this.m_TabControl.SelectedIndex = 0;
            // Colored Text
            this.m_Colored.Clear();
            // Notes
            if ( this.m_ResetCode == false )
            {
                this.m_NotesText.Text = "";
            }
        }
        else
        {
            this.m_RootNode = false;
        }
        /* No Parent (Root) or readonly or not initialized node (Form load)*/
        if ( oSelectedTreeNodeItem.ParentID == 0 || oSelectedTreeNodeItem.ReadOnly == true || oSelectedTreeNodeItem.ID == 0 )
        {
            this.m_NewModified = false;
            //ColoredText
            this.m_TabControl.SelectedIndex = 0;
            this.m_Colored.Clear();
            if ( oCodeItem != null )
            {
                // Notes that start with the RTF header are loaded as rich text; if loading throws,
                // the raw text is shown instead so the notes still appear.
                if ( oCodeItem.Notes.StartsWith( @"{\rtf" ) == true )
                {
                    try
                    {
                        // The float splitter is opened first so the notes are visible, and
                        // m_SplitterOpen records that it was opened here.
                        if ( this.m_ResetCode == false )
                        {
                            // If collapsed, open splitter
                            if ( this.m_FloatSplitter.IsCollapsed == true ) 
                            {
                                this.m_FloatSplitter.ToggleState();
                                this.m_SplitterOpen = true;
                            }
                            this.m_NotesText.Load( oCodeItem.Notes, TXTextControl.StringStreamType.RichTextFormat );
                        }
                        else
                        {
                            // While m_ResetCode is set, loading is handed to m_Timer instead of
                            // being done here.
                            this.m_Timer.Start();
                        }
                        // m_RTFText is kept on every path because tc_SelectedIndexChanged fills
                        // the RTF tab from it later.
                        this.m_RTFText = oCodeItem.Notes;
                    }
                    catch
                    {
                        if ( this.m_ResetCode == false )
                        {
                            // If collapsed, open splitter
                            if ( this.m_FloatSplitter.IsCollapsed == true ) 
                            {
                                this.m_FloatSplitter.ToggleState();
                                this.m_SplitterOpen = true;
                            }
                            this.m_NotesText.Text = oCodeItem.Notes;
                        }
                        else
                        {
                            this.m_Timer.Start();
                        }
                        this.m_RTFText = oCodeItem.Notes;
                    }
                }
                else
                {
                    // If collapsed, open splitter
                    if ( this.m_ResetCode == false )
                    {
                        if ( this.m_FloatSplitter.IsCollapsed == true ) 
                        {
                            this.m_FloatSplitter.ToggleState();
                            this.m_SplitterOpen = true;
                        }
                        this.m_NotesText.Text = oCodeItem.Notes;
                    }
                    else
                    {
                        this.m_Timer.Start();
                    }
                    this.m_RTFText = oCodeItem.Notes;
                }
                this.m_DotNetBarManager.Bars["StatusBar"].Items["sbFullPath"].Text = oSelectedNode.FullPath;
                this.m_TitlePanel.Text = oSelectedTreeNodeItem.Name;
            }
            else
            {               
                // Without a stored item, the title shows the database file name instead of the
                // node's name.
                this.m_TitlePanel.Text = this.m_DataBaseFileName;
            }
        }
        else
        {
            this.m_NewModified = true;
            this.m_TabControl.SelectedIndex = 0;
            if ( oCodeItem != null )
            {
                // Code is stored in encrypted form and decrypted only for display.
                this.m_Colored.Text = this.DecryptString( oCodeItem.Code );
                if ( oCodeItem.Notes.StartsWith( @"{\rtf" ) == true )
                {
                    try
                    {
                        if ( this.m_ResetCode == false )
                        {
                            // If collapsed, open splitter
                            if ( this.m_FloatSplitter.IsCollapsed == true ) 
                            {
                                this.m_FloatSplitter.ToggleState();
                                this.m_SplitterOpen = true;
                            }
                            this.m_NotesText.Load( oCodeItem.Notes, TXTextControl.StringStreamType.RichTextFormat );
                        }
                        else
                        {
                            this.m_Timer.Start();
                        }
                        this.m_RTFText = oCodeItem.Notes;
                    }
                    catch
                    {
                        if ( this.m_ResetCode == false )
                        {
                            // If collapsed, open splitter
                            if ( this.m_FloatSplitter.IsCollapsed == true ) 
                            {
                                this.m_FloatSplitter.ToggleState();
                                this.m_SplitterOpen = true;
                            }
                            this.m_NotesText.Text = oCodeItem.Notes;
                        }
                        else
                        {
                            this.m_Timer.Start();
                        }
                        this.m_RTFText = oCodeItem.Notes;
                    }
                }
                else
                {
                    // If collapsed, open splitter
                    if ( this.m_ResetCode == false )
                    {
                        if ( this.m_FloatSplitter.IsCollapsed == true ) 
                        {
                            this.m_FloatSplitter.ToggleState();
                            this.m_SplitterOpen = true;
                        }
                        this.m_NotesText.Text = oCodeItem.Notes;
                    }
                    else
                    {
                        this.m_Timer.Start();
                    }
                    this.m_RTFText = oCodeItem.Notes;
                }
                // The editor is scrolled to the first line so a newly opened snippet starts at the
                // top.
                this.m_Colored.GoToLine( 1 );
                this.m_DotNetBarManager.Bars["StatusBar"].Items["sbFullPath"].Text = oSelectedNode.FullPath;
                this.m_TitlePanel.Text = oSelectedTreeNodeItem.Name;
            }
            else
            {
                this.m_TitlePanel.Text = this.m_DataBaseFileName;
            }
        }
        // Menu state depends on m_RootNode and m_NewModified, which were both set above, so it is
        // refreshed last.
        this.RefreshSaveAsMenu();
    }

    /// <summary>
    /// The event when a context menu is needed.
    /// </summary>
    private void dnb_ContextMenuChecking( object sender, System.EventArgs e )
    {
        // DotNetBar raises this for its dock containers; items that are not BaseItems are ignored.
        DevComponents.DotNetBar.BaseItem baseItem = sender as DevComponents.DotNetBar.BaseItem;
        if ( baseItem == null )
            return;
        if ( baseItem.Name == "dbBookmark" )
        {
            DevComponents.DotNetBar.DockContainerItem oDockContainerItemBookmarks = baseItem as DevComponents.DotNetBar.DockContainerItem;
            // Each time the container is shown, a new bookmark list replaces the old one, so the
            // event handlers attached in Form1_Load are not on the new list and any items it held
            // are gone.
            this.m_lvBookmarks = new System.Windows.Forms.ListView();
            // Column widths come from the sizes loaded from the registry.
            this.m_lvBookmarks.Columns.Add( "Bookmark", this.m_BookmarkSize, System.Windows.Forms.HorizontalAlignment.Left );
            this.m_lvBookmarks.Columns.Add( "Description", this.m_BookmarkSize1, System.Windows.Forms.HorizontalAlignment.Left );
            this.m_lvBookmarks.GridLines = true;
            this.m_lvBookmarks.FullRowSelect = true;
            this.m_lvBookmarks.View = System.Windows.Forms.View.Details;
            this.m_lvBookmarks.MultiSelect = false;
            this.m_DotNetBarManager.SetContextMenuEx( this.m_lvBookmarks, "ContextMenuBookmarks" );
            oDockContainerItemBookmarks.Control = this.m_lvBookmarks;
            return;
        }
        if ( baseItem.Name == "dbSearch" )
        {
            DevComponents.DotNetBar.DockContainerItem oDockContainerItemSearch = baseItem as DevComponents.DotNetBar.DockContainerItem;
            this.m_lvCode = new System.Windows.Forms.ListView();
            this.m_lvCode.Columns.Add( "Code", this.m_CodeSize, System.Windows.Forms.HorizontalAlignment.Left );
            this.m_lvCode.TabIndex = 0;
            this.m_lvCode.FullRowSelect = true;
            this.m_lvCode.View = System.Windows.Forms.View.Details;
            oDockContainerItemSearch.Control = this.m_lvCode;
            return;
        }
        if ( baseItem.Name == "dbTreeView" )
        {
            DevComponents.DotNetBar.DockContainerItem oDockContainerItemTreeView = baseItem as DevComponents.DotNetBar.DockContainerItem;
            // The tree is kept as a single instance and only re-parented into the container.
            oDockContainerItemTreeView.Control = this.m_TreeView;
            return;
        }
    }

    /// <summary>
    /// The event when double-clicked a list item
    /// </summary>
    private void tvlv_OpenBookmark( object sender, System.EventArgs e )
    {
        // Check if items selected
        if ( this.m_lvBookmarks.SelectedItems.Count == 0 )
            return;

        System.Windows.Forms.ListViewItem oListViewItem = this.m_lvBookmarks.SelectedItems[0];
        // The bookmark's ItemID is the tree item it points to; TreeSelect returns false when that
        // item no longer exists.
        BookmarkItem oBookmarkItem = (BookmarkItem)oListViewItem.Tag;
        int iParentID = oBookmarkItem.ItemID;

        if ( TreeSelect( iParentID ) == false )
        {
             System.Windows.Forms.MessageBox.Show( this, "Bookmark is not exists.");
        }
    }

    /// <summary>
    /// The event when selected index changes on lvBookmarks.
    /// </summary>
    private void tvlv_SelectedIndexChanged( object sender, System.EventArgs e )
    {
        if ( this.m_lvBookmarks.SelectedItems.Count == 1 )
        {
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbEditBookmark").Enabled = true;
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbDeleteBookmark").Enabled = true;
        }
        else
        {
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbEditBookmark").Enabled = false;
            this.m_DotNetBarManager.Bars["StandardBar"].GetItem("sbDeleteBookmark").Enabled = false;
        }
    }

    /// <summary>
    /// The event when double-clicked a found item in the lvCode
    /// </summary>
    private void lvCode_OpenCode( object sender, System.EventArgs e )
    {
        // Check if items selected
        if ( this.m_lvCode.SelectedItems.Count == 0 )
            return;

        System.Windows.Forms.ListViewItem oListViewItem = this.m_lvCode.SelectedItems[0];
        // Search result Tags hold the item ID as a boxed int; any other Tag type throws on this
        // cast.
        int iItemID = (int)oListViewItem.Tag;

        if ( TreeSelect( iItemID ) == false )
        {
            System.Windows.Forms.MessageBox.Show( this, "Found code is not exists.");
        }
    }

    /// <summary>
    /// The event when a column was clicked in the lvCode
    /// </summary>
    private void lvCode_ColumnClick( object sender, System.Windows.Forms.ColumnClickEventArgs e )
    {
        // A new comparer is assigned on every click and always sorts ascending, so clicking the
        // same column again does not reverse the order.
        ListViewComparer oListViewComparer = new ListViewComparer( e.Column, ListViewComparer.EnumSortOrder.Ascending );
        this.m_lvCode.ListViewItemSorter = oListViewComparer;
    }

    /// <summary>
    /// The event when a column was clicked in the lvBookmarks
    /// </summary>
    private void lvBookmarks_ColumnClick( object sender, System.Windows.Forms.ColumnClickEventArgs e )
    {
        ListViewComparer oListViewComparer = new ListViewComparer(e.Column, ListViewComparer.EnumSortOrder.Ascending);
        this.m_lvBookmarks.ListViewItemSorter = oListViewComparer;
    }
    
    /// <summary>
    /// The Load event.
    /// </summary>
    private void Form1_Load( object sender, System.EventArgs e )
    {
        // Welcome
        this.PlayWAV();
        // load events
        this.m_lvBookmarks.DoubleClick += new System.EventHandler(this.tvlv_OpenBookmark);
        this.m_lvCode.DoubleClick += new System.EventHandler(this.lvCode_OpenCode);
        this.m_lvCode.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvCode_ColumnClick);
        this.m_lvBookmarks.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvBookmarks_ColumnClick);
        this.m_lvBookmarks.SelectedIndexChanged += new System.EventHandler(this.tvlv_SelectedIndexChanged);

        // The default database beside the executable is used when the registry has no dbPath.
        string sConnectionString = System.Windows.Forms.Application.StartupPath + @"\Database.mdb";
        string connString;
        try
        {
            this.m_RegKeyCUSoftware = this.m_RegKeyCU.OpenSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
            sConnectionString = this.m_RegKeyCUSoftware.GetValue( "dbPath" ).ToString();
            this.m_RegKeyCUSoftware.Close();
            this.m_DataBaseFileName = System.IO.Path.GetFileName( sConnectionString );

        }
        catch 
        {
            // Nothing
        }

        // A stored path that no longer exists falls back to the default file, so the title always
        // names a file that was checked for.
        if ( System.IO.File.Exists( sConnectionString ) == false )
        {
            sConnectionString = System.Windows.Forms.Application.StartupPath + @"\Database.mdb";
            this.m_DataBaseFileName = System.IO.Path.GetFileName( sConnectionString );            
        }
        try
        {
            // The Jet 4.0 provider only runs in a 32-bit process; if opening fails, m_Connection
            // is left unset and the error is not shown.
            connString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sConnectionString + ";Persist Security Info=False;";
            System.Data.OleDb.OleDbConnection oDbConnectionObj = new System.Data.OleDb.OleDbConnection(connString);
            oDbConnectionObj.Open();
            this.m_Connection = oDbConnectionObj;
        }
        catch 
        {
            // Nothing
        }

        // Check database ...
        this.AlterTable();
        this.AlterTable2();

        // get splitter sizes
        try
        {
            this.m_RegKeyCUSoftware = this.m_RegKeyCU.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
            // The value is cast to int, so a registry value stored as a string throws and the
            // saved layout is skipped.
            int iSplitter = (int)this.m_RegKeyCUSoftware.GetValue("Splitter");
            this.m_RegKeyCUSoftware.Close();
            if ( iSplitter != 0 ) 
            {
                // Only the width is used; the height of 0 is ignored by the docked tree.
                this.m_TreeView.Size = new System.Drawing.Size( iSplitter, 0 );
            }
            else
            {
                this.m_MainSplitter.ToggleState();
            }
        }
        catch 
        {
            // Nothing
        }
        try
        {
            this.m_RegKeyCUSoftware = this.m_RegKeyCU.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
            int iFloatSplitter = (int)this.m_RegKeyCUSoftware.GetValue("FloatSplitter");
            this.m_RegKeyCUSoftware.Close();
            if ( iFloatSplitter != 0 ) 
            {
                this.m_FloatPanel.Size = new System.Drawing.Size( 0, iFloatSplitter );
            }
            else
            {
                this.m_FloatSplitter.ToggleState();
            }
        }
        catch 
        {
            // Nothing
        }

        // get list and column sizes
        try
        {
            this.m_RegKeyCUSoftware = this.m_RegKeyCU.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
            this.m_lvCode.Columns[0].Width = (int)this.m_RegKeyCUSoftware.GetValue("CodeSize");
            this.m_RegKeyCUSoftware.Close();
        }
        catch 
        {
            // Nothing
        }
        try
        {
            this.m_RegKeyCUSoftware = this.m_RegKeyCU.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
            this.m_lvBookmarks.Columns[0].Width = (int)this.m_RegKeyCUSoftware.GetValue("BookmarkSize");
            this.m_RegKeyCUSoftware.Close();
        }
        catch 
        {
            // Nothing
        }
        try
        {
            this.m_RegKeyCUSoftware = this.m_RegKeyCU.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
            this.m_lvBookmarks.Columns[1].Width = (int)this.m_RegKeyCUSoftware.GetValue("DescriptionSize");
            this.m_RegKeyCUSoftware.Close();
        }
        catch 
        {
            // Nothing
        }
        // Install Dir
        try
        {
            // InstallDir is written on every start, so it follows the executable if it is moved.
            this.m_RegKeyCUSoftware = this.m_RegKeyCU.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET");
            string sDir = System.Windows.Forms.Application.StartupPath;
            this.m_RegKeyCUSoftware.SetValue("InstallDir", sDir );
            this.m_RegKeyCUSoftware.Close();
        }
        catch
        {
            // Nothing
        }
        // Load Settings
        this.LoadSettings();

        // m_WindowState set means the app lives in the tray, so the icon is shown from the start.
        if (this.m_WindowState == true)
        {
            this.m_NotifyIcon1.Visible = true;
        }

        // Check Dictionaries:
        // German
        if ( System.IO.File.Exists( System.Windows.Forms.Application.StartupPath + @"\de-german-v2.dict" ) == false )
        {
            this.m_GermanDict = false;
            if ( this.m_DefaultLanguage == 2 )
                this.m_DefaultLanguage = 1;
        }
        else
        {
            this.m_GermanDict = true;
        }
        // French
        if ( System.IO.File.Exists( System.Windows.Forms.Application.StartupPath + @"\fr-french-v2.dict" ) == false )
        {
            this.m_FrenchDict = false;
            if ( this.m_DefaultLanguage == 3 )
                this.m_DefaultLanguage = 1;
        }
        else
        {
            this.m_FrenchDict = true;
        }
        // Spanish
        if ( System.IO.File.Exists( System.Windows.Forms.Application.StartupPath + @"\es-spanish-v2.dict" ) == false )
        {
            this.m_SpanishDict = false;
            if ( this.m_DefaultLanguage == 4 )
                this.m_DefaultLanguage = 1;
        }
        else
        {
            this.m_SpanishDict = true;
        }

        // Check Tools
        if ( System.IO.File.Exists( System.Windows.Forms.Application.StartupPath + @"\RegexChecker.NET.exe" ) == false )
        {
            this.m_DotNetBarManager.GetItem("iRegExChecker").Enabled = false;
        }
        else
        {
            this.m_DotNetBarManager.GetItem("iRegExChecker").Enabled = true;
        }
        if ( System.IO.File.Exists( System.Environment.SystemDirectory + @"\calc.exe" ) == false )
        {
            this.m_DotNetBarManager.GetItem("iCalculator").Enabled = false;
        }
        else
        {
            this.m_DotNetBarManager.GetItem("iCalculator").Enabled = true;
        }
        if ( System.IO.File.Exists( System.Environment.SystemDirectory + @"\notepad.exe" ) == false )
        {
            this.m_DotNetBarManager.GetItem("iNotepad").Enabled = false;
        }
        else
        {
            this.m_DotNetBarManager.GetItem("iNotepad").Enabled = true;
        }
        if ( System.IO.File.Exists( System.Windows.Forms.Application.StartupPath + @"\Help File.chm" ) == false )
        {
            this.m_DotNetBarManager.GetItem("iHelp").Enabled = false;
        }
        else
        {
            this.m_DotNetBarManager.GetItem("iHelp").Enabled = true;
        }

        // Load theme
        try
        {
            #region Code
            // m_Theme 30, 20 and 10 map to the Office2003, Office2000 and OfficeXP styles; any
            // other value keeps the current style.
            if ( this.m_Theme == 30 )
            {
                this.m_Theme = 30;
                this.ChangeTheme( DevComponents.DotNetBar.eDotNetBarStyle.Office2003 );
            }
            else if ( this.m_Theme == 20 )
            {
                this.m_Theme = 20;
                this.ChangeTheme( DevComponents.DotNetBar.eDotNetBarStyle.Office2000 );
            }
            else if (this.m_Theme == 10)
            {
                this.m_Theme = 10;
                this.ChangeTheme( DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP );
            }

            SpellChecking();
            this.m_Colored.KeepTabs = this.m_EditKeepTabs;

            // m_EditIndentType 1, 2 and 3 map to Space, Tab and SpaceTab; any other value leaves
            // the editor's setting unchanged.
            if ( this.m_EditIndentType == 1 )
            {
                this.m_Colored.IndentType = Elnovik.Windows.Forms.Edit.EditIndentType.Space;
            }
            else if ( this.m_EditIndentType == 2 )
            {
                this.m_Colored.IndentType = Elnovik.Windows.Forms.Edit.EditIndentType.Tab;
            }
            else if (this.m_EditIndentType == 3)
            {
                this.m_Colored.IndentType = Elnovik.Windows.Forms.Edit.EditIndentType.SpaceTab;
            }
            #endregion
        }
        catch
        {
            // Nothing
        }

        // load layout
        string layoutfile = System.Windows.Forms.Application.StartupPath + @"\MainLayout.xml";
        try
        {
            // The saved layout is applied after the theme, so stored bar positions and visibility
            // override the defaults.
            this.m_DotNetBarManager.LoadLayout(layoutfile);
        }
        catch
        {
            // Nothing
        }

        this.OCToolbars();
        // When a layout hides both the menu and the toolbar there would be no way back to them, so
        // all three bars are shown again.
        if ( this.m_DotNetBarManager.Bars["MainMenu"].Visible == false && this.m_DotNetBarManager.Bars["StandardBar"].Visible == false )
        {
            this.m_DotNetBarManager.Bars["MainMenu"].Visible = true;
            this.m_DotNetBarManager.Bars["StandardBar"].Visible = true;
            this.m_DotNetBarManager.Bars["StatusBar"].Visible = true;
        }

        if ( this.m_HasLanguages == false )
        {
            this.m_DotNetBarManager.Bars["StandardBar"].Items["tbLanguage"].Enabled = false;
            this.m_DotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].Enabled = false;
        }
        else
        {
            this.m_DotNetBarManager.Bars["StandardBar"].Items["tbLanguage"].Enabled = true;
            this.m_DotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].Enabled = true;
        }

        // check Mainform was last selected
        try
        {
            this.m_RegKeyCUSoftware = this.m_RegKeyCU.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
            int iCodeID = (int)this.m_RegKeyCUSoftware.GetValue("CodeID");
            // Reopening the last item runs after the layout is restored; if no CodeID is stored,
            // the root is expanded and selected instead.
            this.TreeSelect( iCodeID );
            this.m_RegKeyCUSoftware.Close();
        }
        catch
        {
            this.m_TreeView.Nodes[0].Expand();
            this.m_TreeView.SelectedNode = this.m_TreeView.Nodes[0];
        }

        // Check if No store is on
        if ( System.Array.IndexOf<string>( System.Environment.GetCommandLineArgs(), "/nitem" ) > -1 )
        {
            this.m_NoStore = true;
            this.LoadLanguages();
        }

        // refresh saveas
        this.RefreshSaveAsMenu();

        // Show purchase page unless licensed
        if ( this.m_IsLicensed == false && this.m_SkipNagScreen == false )
        {
            // The purchase page is shown last, after the form is fully set up.
            this.Purchase("http://www.vendor.example/purchase.htm");
        }
    }

    /// <summary>
    /// The event when form state changes.
    /// </summary>
    private void Form1_Resize( object sender, System.EventArgs e )
    {
        if ( this.WindowState == System.Windows.Forms.FormWindowState.Minimized )
        {
            // In tray mode a minimized window is hidden from the taskbar and shown only through
            // the tray icon.
            if (this.m_WindowState == true)
            {
                this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
                this.ShowInTaskbar = false;
                this.Hide();
                this.m_NotifyIcon1.Visible = true;
                this.m_NotifyIconMenu.Enabled = true;
            }
            else
            {
                this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
                this.ShowInTaskbar = true;
                this.m_NotifyIcon1.Visible = false;
            }
        }

    }
    
    /// <summary>
    /// The event that updates the status and menu bars
    /// </summary>
    private void Status_Update( object sender, System.EventArgs e )
    {
        // if contextmenu then set state
        if (this.m_TabControl.SelectedIndex == 0)
        {
            // if text available
            if (this.m_Colored.Text != "" || this.m_Colored.HasContent == false)
            {
                this.m_DotNetBarManager.ContextMenus["ContextMenuCode"].SubItems["cmcSelectAll"].Enabled = true;
            }
            else
            {
                this.m_DotNetBarManager.ContextMenus["ContextMenuCode"].SubItems["cmcSelectAll"].Enabled = false;
            }
            //Colored
            if (this.m_Colored.SelectedText != "" )
            {
                this.m_DotNetBarManager.ContextMenus["ContextMenuCode"].SubItems["cmcCopy"].Enabled = true;
            }
            else
            {
                this.m_DotNetBarManager.ContextMenus["ContextMenuCode"].SubItems["cmcCopy"].Enabled = false;
            }
            //Notes
            if (this.m_NotesText.Text != "" && this.m_NotesText.Focused == true)
            {
                this.m_DotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnSelectAll"].Enabled = true;
            }
            else
            {
                this.m_DotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnSelectAll"].Enabled = false;
            }
            //Notes
            if (this.m_NotesText.Selection.Length != 0 && this.m_NotesText.CanCopy == true)
            {
                this.m_DotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnCopy"].Enabled = true;
            }
            else
            {
                this.m_DotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnCopy"].Enabled = false;
            }

            // file
            this.m_DotNetBarManager.Bars["MainMenu"].Items["mmFile"].SubItems["iPageSetup"].Enabled = false;
            // edit
            if (this.m_NewModified == true )
            {
                this.m_DotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iGoTo"].Enabled = true;
                this.m_DotNetBarManager.ContextMenus["ContextMenuCode"].Enabled = true;
            }
            else
            {
                this.m_DotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iGoTo"].Enabled = false;
                this.m_DotNetBarManager.ContextMenus["ContextMenuCode"].Enabled = false;
            }
            // savecolored
            this.m_DotNetBarManager.Bars["MainMenu"].GetItem("iSaveAs").Text = "Save Colored As...";
            this.m_DotNetBarManager.Bars["MainMenu"].GetItem("iSaveAs").Tooltip = "Save Colored As...";
        }
        else if (this.m_TabControl.SelectedIndex == 1)
        {
            // if text available
            if (this.m_RTF.Text != "" && this.m_RTF.Focused == true)
            {
                this.m_DotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnSelectAll"].Enabled = true;
            }
            else
            {
                this.m_DotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnSelectAll"].Enabled = false;
            }
            //Notes
            if (this.m_RTF.Selection.Length != 0 && this.m_RTF.CanCopy == true)
            {
                this.m_DotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnCopy"].Enabled = true;
            }
            else
            {
                this.m_DotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnCopy"].Enabled = false;
            }
            // file
            this.m_DotNetBarManager.Bars["MainMenu"].Items["mmFile"].SubItems["iPageSetup"].Enabled = true;
            // edit
            this.m_DotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iGoTo"].Enabled = false;
            // savecolored
            this.m_DotNetBarManager.Bars["MainMenu"].GetItem("iSaveAs").Text = "Save As...";
            this.m_DotNetBarManager.Bars["MainMenu"].GetItem("iSaveAs").Tooltip = "Save As...";
        }
        // if root node (has no parent) then no move
        if (this.m_RootNode == true)
        {
            this.m_DotNetBarManager.ContextMenus["ContextMenuTree"].SubItems["cmtMove"].Enabled = false;
            this.m_DotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iMoveItem"].Enabled = false;
            this.m_DotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iNewBookmark"].Enabled = false;
        }
        else
        {
            this.m_DotNetBarManager.ContextMenus["ContextMenuTree"].SubItems["cmtMove"].Enabled = true;
            this.m_DotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iMoveItem"].Enabled = true;
            if (this.m_NewModified == true)
            {
                this.m_DotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iNewBookmark"].Enabled = true;
            }
            else
            {
                this.m_DotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iNewBookmark"].Enabled = false;
            }
        }

        // bookmark contextmenu or menu
        if (this.m_lvBookmarks.SelectedItems.Count == 1)
        {
            this.m_DotNetBarManager.ContextMenus["ContextMenuBookmarks"].SubItems["cmbEditBookmark"].Enabled = true;
            this.m_DotNetBarManager.ContextMenus["ContextMenuBookmarks"].SubItems["cmbDeleteBookmark"].Enabled = true;
            this.m_DotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iEditBookmark"].Enabled = true;
            this.m_DotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iDeleteBookmark"].Enabled = true;
        }
        else
        {
            this.m_DotNetBarManager.ContextMenus["ContextMenuBookmarks"].SubItems["cmbEditBookmark"].Enabled = false;
            this.m_DotNetBarManager.ContextMenus["ContextMenuBookmarks"].SubItems["cmbDeleteBookmark"].Enabled = false;
            this.m_DotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iEditBookmark"].Enabled = false;
            this.m_DotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iDeleteBookmark"].Enabled = false;
        }
    }

    /// <summary>
    /// The event before the application closes
    /// </summary>
    private void Form1_Closing( object sender, System.ComponentModel.CancelEventArgs e )
    {
        // With m_CloseOnly set, closing only minimizes unless m_CloseForm was set by the tray
        // menu's Exit; settings are saved only when the app really closes.
        if( this.m_CloseOnly == true )
        {
            if ( this.m_CloseForm == true )
            {
                this.SaveSettings();
            }
            else
            {
                this.m_CloseForm = false;
                e.Cancel = true ;
                if ( this.m_WindowState == true )
                {
                    this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
                    this.ShowInTaskbar = false;
                    this.Hide();
                    this.m_NotifyIcon1.Visible = true;
                    this.m_NotifyIconMenu.Enabled = true;
                }
                else
                {
                    this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
                    this.ShowInTaskbar = true;
                    this.m_NotifyIcon1.Visible = false;
                }
            }
        }
        else
        {
            this.SaveSettings();
        }
    }

    /// <summary>
    /// The event updates the colored text if TabControl ... 
    /// </summary>
    private void tc_SelectedIndexChanged( object sender, System.EventArgs e )
    {
        // Refresh SaveAs
        this.RefreshSaveAsMenu();
        // The RTF tab is filled from m_RTFText when it is shown, not when a node is opened; text
        // that is not valid RTF falls back to plain text.
        if ( this.m_TabControl.SelectedIndex == 1 )
        {
            if ( this.m_RTFText.StartsWith( @"{\rtf" ) == true )
            {
                try
                {
                    this.m_RTF.Load( this.m_RTFText, TXTextControl.StringStreamType.RichTextFormat );
                }
                catch
                {
                    this.m_RTF.Text = this.m_RTFText;              
                }
            }
            else
            {
                this.m_RTF.Text = this.m_RTFText;        
            }
        }
    }
    
    /// <summary>
    /// The event when single clicked the notify icon
    /// </summary>
    private void ni_Click( object sender, System.EventArgs e )
    {
        if ( this.Visible == false )
        {
            // m_ResetCode set on restore makes the next node open go through m_Timer instead of
            // loading the notes directly.
            this.m_ResetCode = true;
            this.ShowInTaskbar = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.Show();
            this.TopMost = false;
            this.m_NotifyIconMenu.Enabled = false;
        }
        else
        {
            this.m_ResetCode = false;
        }
    }

    /// <summary>
    /// The event when the visit website menu item was clicked...
    /// </summary>
    private void ni_Visit(object sender, System.EventArgs e)
    {
        System.Diagnostics.Process.Start("http://www.product.example");
    }

    /// <summary>
    /// The event when the exit item in context menu was clicked
    /// </summary>
    private void ni_Exit(object sender, System.EventArgs e)
    {
        this.m_CloseForm = true;
        this.Close();
    }


    /// <summary>
    /// The event when double clicked notify icon
    /// </summary>
    private void ni_Open(object sender, System.EventArgs e)
    {
        if ( this.Visible == false )
        {
            this.m_ResetCode = true;
            this.ShowInTaskbar = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.Show();
            this.TopMost = false;
            this.m_NotifyIconMenu.Enabled = false;
        }
        else
        {
            this.m_ResetCode = false;
        }
    }

    /// <summary>
    /// The event when user starts dragging an item in tree view
    /// </summary>
    private void tv_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
    {
        // DoDragDrop blocks until the drop ends, so the highlight of m_TmpNode is reset only after
        // the drag is finished.
        this.DoDragDrop(e.Item, System.Windows.Forms.DragDropEffects.Move);
        if ( this.m_TmpNode != null )
        {
            this.m_TmpNode.BackColor = this.m_TreeView.BackColor;
            this.m_TmpNode.ForeColor = this.m_TreeView.ForeColor;
            this.m_TmpNode = null;
        }
    }

    /// <summary>
    /// The event when user drags over some control
    /// </summary>
    private void tv_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
    {
        // Every position accepts Move; whether a drop is allowed is decided when the item is
        // dropped.
        e.Effect = System.Windows.Forms.DragDropEffects.Move;
    }
}
}
