/*
 * Holds the main window's event handlers and the helpers they share, linking a tree of stored code
 * items, two editors and the docked bookmark and search lists. MainForm_Load reads its settings
 * from one registry key, opens the Access database through an OLE DB Jet connection, loads the
 * tree and the saved layout, and then reselects the last opened item. Selecting a tree node loads
 * its code and notes and records the node in a back/forward history. It also sets
 * m_RootNodeSelected and m_CodeItemSelected, which RefreshSaveAsMenu and Status_Update read to
 * enable toolbar and menu items. On closing, the form is either hidden to the tray or SaveSettings
 * writes back the same registry values that MainForm_Load reads, reusing rGPS for each short
 * open-write-close block.
 */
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
        // Layout is suspended around the change, so the tree lays itself out once after every node
        // has changed rather than once per node.
        myTreeview.SuspendLayout();
        if ( Expand == true )
        {
            // ExpandAll opens every level of the tree, not just the roots.
            myTreeview.ExpandAll();
        }
        else
        {
            // Collapsing also folds the first root, so it is reopened afterwards; this always uses
            // treeViewCode, not the tree passed in, and a tree with no nodes throws here.
            myTreeview.CollapseAll();
            this.treeViewCode.Nodes[0].Expand();
        }
        myTreeview.ResumeLayout();
    }

    /// <summary>
    /// Collapses or expands the Node.
    /// </summary>
    /// <param name="myTreeview">The specified TreeView.</param>
    /// <param name="Expand">If true, the expands a node; if false, the collapses a node.</param>
    private void ExpandSelectedNode( System.Windows.Forms.TreeView myTreeview, bool Expand )
    {
        // Only the selected node and its subtree are affected, so a node must be selected before
        // this is called.
        myTreeview.SuspendLayout();
        if ( Expand == true )
        {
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
            // A collapsed splitter is stored as 0, and MainForm_Load reads 0 as "collapse the
            // splitter" rather than as a width, so a real width of 0 cannot be told apart from
            // collapsed.
            if ( this.collapsibleSplitterTree.IsCollapsed == true )
            {
                // Each setting is written in its own try block, so a failure on one value does not
                // stop the rest. CreateSubKey opens the key for writing and creates it when it is
                // absent, so the first save also works when no settings exist yet.
                this.rGPS = this.rk.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
                this.rGPS.SetValue( "Splitter", 0 );
                this.rGPS.Close();
            }
            else
            {
                this.rGPS = this.rk.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
                // The tree's width is the splitter position; MainForm_Load restores it by setting the
                // tree's Size with this width and a height of 0.
                int x = this.treeViewCode.Size.Width;
                this.rGPS.SetValue( "Splitter", x );
                this.rGPS.Close();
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
            // The notes panel follows the same rule: 0 means collapsed, and any other value is the
            // panel height. For example, a 150-pixel panel is stored as 150, and MainForm_Load
            // sets the panel's Size to (0, 150).
            if ( this.txtFloatSplitter.IsCollapsed == true )
            {
                this.rGPS = this.rk.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
                this.rGPS.SetValue( "FloatSplitter", 0 );
                this.rGPS.Close();
            }
            else
            {
                this.rGPS = this.rk.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
                int x = this.txtFloatPanel.Size.Height;
                this.rGPS.SetValue( "FloatSplitter", x );
                this.rGPS.Close();
            }
        }
        catch
        {
            // Nothing
        }
        // Layout
        try
        {
            // The layout file lives next to the executable, the same path MainForm_Load passes to
            // LoadLayout. It is the only setting whose failure is reported to the user.
            string layoutfile = System.Windows.Forms.Application.StartupPath + "\\MainLayout.xml";
            dotNetBarManager.SaveLayout( layoutfile );
        }
        catch
        {
            System.Windows.Forms.MessageBox.Show( "Could not save MainLayout.xml file", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop );
        }
        // CodeID
        try
        {
            // With no selected node, or a node whose Tag is not a TreeNodeItem, this throws and
            // the catch leaves the previous CodeID in the registry and closes the key.
            this.rGPS = this.rk.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
            // The stored value is the ID of the selected node's TreeNodeItem; on the next start
            // MainForm_Load passes it to SelectNodeById to reopen the same item.
            System.Windows.Forms.TreeNode oSelectedNode = this.treeViewCode.SelectedNode;
            TreeNodeItem oTreeNodeItem = (TreeNodeItem)oSelectedNode.Tag;
            int iCodeID = oTreeNodeItem.ID;
            this.rGPS.SetValue( "CodeID", iCodeID );
            this.rGPS.Close();
        }
        catch
        {
            // The key may already have been opened before the failure, so it is closed here.
            if ( this.rGPS != null )
                this.rGPS.Close();
        }
        // CodeSize
        try
        {
            this.rGPS = this.rk.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
            // The stored widths match the columns made in dotNetBarManager_ContainerLoadControl:
            // column 0 of listView1 holds the code, and columns 0 and 1 of listView2 hold the
            // bookmark and its description. If a list or column is missing, the access throws and
            // only that value is skipped.
            this.rGPS.SetValue( "CodeSize", this.listView1.Columns[0].Width );
            this.rGPS.Close();
        }
        catch
        {
            // Nothing
        }
        // BookmarkSize
        try
        {
            this.rGPS = this.rk.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
            this.rGPS.SetValue( "BookmarkSize", this.listView2.Columns[0].Width );
            this.rGPS.Close();
        }
        catch
        {
            // Nothing
        }
        // DescriptionSize
        try
        {
            this.rGPS = this.rk.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
            this.rGPS.SetValue( "DescriptionSize", this.listView2.Columns[1].Width );
            this.rGPS.Close();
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
        // for an editable code node (m_CodeItemSelected), while tab 1 can always be saved.
        if ( this.tabControl1.SelectedIndex == 0 )
        {
            if ( this.m_CodeItemSelected == false )
            {
                this.dotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Enabled = false;
            }
            else
            {
                this.dotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Enabled = true;
            }
            // The button's caption is changed together with its enabled state, so it always names
            // what the current tab will save.
            this.dotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Text = "Save Colored As...";
            this.dotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Tooltip = "Save Colored As...";
        }
        else if ( this.tabControl1.SelectedIndex == 1 )
        {
            this.dotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Enabled = true;
            this.dotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Text = "Save As...";
            this.dotNetBarManager.Bars["StandardBar"].GetItem("sbSaveAs").Tooltip = "Save As...";
        }

        // A new bookmark needs a code item that is not the root. The root always disables the
        // button; for any other node the button follows m_CodeItemSelected.
        if ( this.m_RootNodeSelected == true )
        {
            this.dotNetBarManager.Bars["StandardBar"].GetItem( "sbNewBookmark" ).Enabled = false;
        }
        else
        {
            if ( this.m_CodeItemSelected == true )
            {
                this.dotNetBarManager.Bars["StandardBar"].GetItem( "sbNewBookmark" ).Enabled = true;
            }
            else
            {
                this.dotNetBarManager.Bars["StandardBar"].GetItem( "sbNewBookmark" ).Enabled = false;
            }
        }

        // Edit and Delete need exactly one chosen bookmark. Because listView2 is created with
        // MultiSelect off, the count is 0 or 1.
        if ( this.listView2.SelectedItems.Count == 1 )
        {
            this.dotNetBarManager.Bars["StandardBar"].GetItem("sbEditBookmark").Enabled = true;
            this.dotNetBarManager.Bars["StandardBar"].GetItem("sbDeleteBookmark").Enabled = true;
        }
        else
        {
            this.dotNetBarManager.Bars["StandardBar"].GetItem("sbEditBookmark").Enabled = false;
            this.dotNetBarManager.Bars["StandardBar"].GetItem("sbDeleteBookmark").Enabled = false;
        }
    }

    /// <summary>
    /// Adds a first category when there is none
    /// </summary>
    private void AddFirstCategory()
    {
        // if no categories -> Add Category or Code or Object
        if ( this.m_Categories.Count == 0 )
        {
            // The name passed to CategoryForm starts as "NoneCategory". It becomes the selected
            // node's own name when that node has language state "none" or is read-only. It becomes
            // the parent's name when the node is a writable child (ParentID neither 0 nor -1); for
            // example, a writable node with ParentID 5 passes its parent node's Name.
            string sLanguageName = "NoneCategory";
            // Check if Parent is None-Category
            if ( this.m_NodeSelected == true )
            {
                System.Windows.Forms.TreeNode oSelectedNode = this.treeViewCode.SelectedNode;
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
                        // A ParentID other than 0 or -1 means the node is nested, so its TreeNode
                        // has a Parent whose Tag is read here.
                        TreeNodeItem oParentTreeNodeItem = (TreeNodeItem)oSelectedNode.Parent.Tag;
                        sLanguageName = oParentTreeNodeItem.Name;
                    }
                }
            }
            // The dialog gets the current theme and spelling settings, so it matches the main
            // window.
            CategoryForm oCategoryForm = new CategoryForm( this.m_Theme, this.m_ThemeAware, sLanguageName, this.m_Spelling, this.m_SpellDictionary );
            if ( oCategoryForm.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
                string sItemName = oCategoryForm.ItemName;
                string sNotes = oCategoryForm.Notes;
                // A null result from InsertDataInSelectedNode is treated as a database failure; the
                // languages are reloaded either way.
                if ( this.InsertDataInSelectedNode( sItemName, sNotes ) == null )
                {
                    System.Windows.Forms.MessageBox.Show( this, "Cannot save to database. Database error!", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop );
                }
                // Refresh choosen Language
                this.LoadTree();
            }
        }
        else
        {
            // Refresh choosen Language
            this.LoadTree();
        }
    }

    /// <summary>
    /// Shows the Save As Dialog to save the current Node as file on the disk.
    /// </summary>
    private void ShowSaveAs()
    {
        //Colored
        if ( this.tabControl1.SelectedIndex == 0 )
        {
            // Tab 0 is saved by the code editor itself, with its coloring.
            this.txtCode.SaveAs();
        }
        //RTF
        else if ( this.tabControl1.SelectedIndex == 1 )
        {
            // The notes editor's page margins and size are copied into the save settings, so the
            // saved file keeps the notes' page layout; StreamType.All leaves every format the
            // control supports open to the user.
            TXTextControl.SaveSettings oSaveSettings = new TXTextControl.SaveSettings();
            oSaveSettings.PageMargins = this.txtNotes.PageMargins;
            oSaveSettings.PageSize = this.txtNotes.PageSize;
            this.txtNotes.Save( TXTextControl.StreamType.All, oSaveSettings);
        }
    }

    /// <summary>
    /// Opens the selected Tree Node
    /// </summary>
    private void treeViewCode_AfterSelect( object sender, System.Windows.Forms.TreeViewEventArgs e )
    {
        // m_NodeSelected stays true once any node has been opened; AddFirstCategory checks it
        // before reading SelectedNode.
        this.m_NodeSelected = true;
        System.Windows.Forms.TreeNode oSelectedNode = this.treeViewCode.SelectedNode;
        // Every tree node is expected to carry a TreeNodeItem in its Tag; its ID selects the
        // database record that ReadData returns.
        TreeNodeItem oSelectedTreeNodeItem = (TreeNodeItem)oSelectedNode.Tag;
        // open selectednode data
        CodeItem oCodeItem = this.ReadData( oSelectedTreeNodeItem.ID );

        // Create History
        if ( this.m_FromHistory == false )
        {
            // A new selection drops the entries after the current one, so Forward has nothing to walk to.
            this.history.RemoveRange( this.m_HistoryCounter + 1, this.history.Count - this.m_HistoryCounter - 1 );
            // m_HistoryCounter is the index of the current entry. For example, with history [A, B,
            // C] after going back to A (counter 0), selecting D removes 2 entries, giving [A],
            // then sets the counter to 1 and adds D, giving [A, D].
            this.m_HistoryCounter++;
            this.history.Add( oSelectedNode );
        }
        // The flag is cleared after each selection, so only the one selection caused by Back or
        // Forward skips the history.
        this.m_FromHistory = false;
        // isRootNode
        if ( oSelectedTreeNodeItem.ParentID == -1 )
        {
            // ParentID -1 marks the database's root node: the code tab is shown empty, and the
            // notes are cleared unless a tray restore is in progress.
            this.m_RootNodeSelected = true;
            this.tabControl1.SelectedIndex = 0;
            // Colored Text
            this.txtCode.Clear();
            // Notes
            if ( this.m_ResetCode == false )
            {
                this.txtFloat.Text = "";
            }
        }
        else
        {
            this.m_RootNodeSelected = false;
        }
        /* No Parent (Root) or readonly or not initialized node (Form load)*/
        if ( oSelectedTreeNodeItem.ParentID == 0 || oSelectedTreeNodeItem.ReadOnly == true || oSelectedTreeNodeItem.ID == 0 )
        {
            this.m_CodeItemSelected = false;
            //ColoredText
            this.tabControl1.SelectedIndex = 0;
            this.txtCode.Clear();
            if ( oCodeItem != null )
            {
                // Notes that start with the RTF header are loaded as rich text; if the load
                // throws, the catch shows the raw string as plain text, so the notes are never
                // left blank.
                if ( oCodeItem.Notes.StartsWith( @"{\rtf" ) == true )
                {
                    try
                    {
                        if ( this.m_ResetCode == false )
                        {
                            // If collapsed, open splitter
                            if ( this.txtFloatSplitter.IsCollapsed == true ) 
                            {
                                // The notes panel is opened when it is collapsed so the loaded
                                // notes are visible; m_SplitterOpen records that the panel was
                                // opened here.
                                this.txtFloatSplitter.ToggleState();
                                this.m_SplitterOpen = true;
                            }
                            this.txtFloat.Load( oCodeItem.Notes, TXTextControl.StringStreamType.RichTextFormat );
                        }
                        else
                        {
                            // While m_ResetCode is set, loading is handed to timer instead of
                            // being done here.
                            this.timer.Start();
                        }
                        // m_RTFText keeps the raw notes, so tc_SelectedIndexChanged can load them
                        // into txtNotes when tab 1 is shown.
                        this.m_RTFText = oCodeItem.Notes;
                    }
                    catch
                    {
                        if ( this.m_ResetCode == false )
                        {
                            // If collapsed, open splitter
                            if ( this.txtFloatSplitter.IsCollapsed == true ) 
                            {
                                this.txtFloatSplitter.ToggleState();
                                this.m_SplitterOpen = true;
                            }
                            this.txtFloat.Text = oCodeItem.Notes;
                        }
                        else
                        {
                            this.timer.Start();
                        }
                        this.m_RTFText = oCodeItem.Notes;
                    }
                }
                else
                {
                    // If collapsed, open splitter
                    if ( this.m_ResetCode == false )
                    {
                        if ( this.txtFloatSplitter.IsCollapsed == true ) 
                        {
                            this.txtFloatSplitter.ToggleState();
                            this.m_SplitterOpen = true;
                        }
                        this.txtFloat.Text = oCodeItem.Notes;
                    }
                    else
                    {
                        this.timer.Start();
                    }
                    this.m_RTFText = oCodeItem.Notes;
                }
                // The status bar shows the node's full tree path and the title shows the node's
                // name. With no record found, the title falls back to the database file name.
                this.dotNetBarManager.Bars["StatusBar"].Items["sbFullPath"].Text = oSelectedNode.FullPath;
                this.lblTitle.Text = oSelectedTreeNodeItem.Name;
            }
            else
            {               
                this.lblTitle.Text = this.m_DataBaseFileName;
            }
        }
        else
        {
            // Any node that is not a root, not read-only and already has an ID is an editable code
            // item, so both the code and the notes are loaded.
            this.m_CodeItemSelected = true;
            this.tabControl1.SelectedIndex = 0;
            if ( oCodeItem != null )
            {
                // The stored code replaces the editor's text before the notes are handled, so the
                // code editor is filled even when loading the notes fails.
                this.txtCode.Text = oCodeItem.Code;
                if ( oCodeItem.Notes.StartsWith( @"{\rtf" ) == true )
                {
                    try
                    {
                        if ( this.m_ResetCode == false )
                        {
                            // If collapsed, open splitter
                            if ( this.txtFloatSplitter.IsCollapsed == true ) 
                            {
                                this.txtFloatSplitter.ToggleState();
                                this.m_SplitterOpen = true;
                            }
                            this.txtFloat.Load( oCodeItem.Notes, TXTextControl.StringStreamType.RichTextFormat );
                        }
                        else
                        {
                            this.timer.Start();
                        }
                        this.m_RTFText = oCodeItem.Notes;
                    }
                    catch
                    {
                        if ( this.m_ResetCode == false )
                        {
                            // If collapsed, open splitter
                            if ( this.txtFloatSplitter.IsCollapsed == true ) 
                            {
                                this.txtFloatSplitter.ToggleState();
                                this.m_SplitterOpen = true;
                            }
                            this.txtFloat.Text = oCodeItem.Notes;
                        }
                        else
                        {
                            this.timer.Start();
                        }
                        this.m_RTFText = oCodeItem.Notes;
                    }
                }
                else
                {
                    // If collapsed, open splitter
                    if ( this.m_ResetCode == false )
                    {
                        if ( this.txtFloatSplitter.IsCollapsed == true ) 
                        {
                            this.txtFloatSplitter.ToggleState();
                            this.m_SplitterOpen = true;
                        }
                        this.txtFloat.Text = oCodeItem.Notes;
                    }
                    else
                    {
                        this.timer.Start();
                    }
                    this.m_RTFText = oCodeItem.Notes;
                }
                // The caret moves to the first line, so each opened item starts at its top.
                this.txtCode.GoToLine( 1 );
                this.dotNetBarManager.Bars["StatusBar"].Items["sbFullPath"].Text = oSelectedNode.FullPath;
                this.lblTitle.Text = oSelectedTreeNodeItem.Name;
            }
            else
            {
                this.lblTitle.Text = this.m_DataBaseFileName;
            }
        }
        // Menu state depends on m_RootNodeSelected and m_CodeItemSelected, which were both set above, so it is
        // refreshed last.
        this.RefreshSaveAsMenu();
    }

    /// <summary>
    /// The event when a dock container needs its control.
    /// </summary>
    private void dotNetBarManager_ContainerLoadControl( object sender, System.EventArgs e )
    {
        // Only items of the bar manager are handled; any other sender is ignored.
        DevComponents.DotNetBar.BaseItem baseItem = sender as DevComponents.DotNetBar.BaseItem;
        if ( baseItem == null )
            return;
        if ( baseItem.Name == "dbBookmark" )
        {
            DevComponents.DotNetBar.DockContainerItem oDockContainerItemBookmarks = baseItem as DevComponents.DotNetBar.DockContainerItem;
            // The list is made the first time only; later the same list, with its items and the
            // handlers attached in MainForm_Load, is re-parented into the container, as the tree is.
            if ( this.listView2 != null )
            {
                oDockContainerItemBookmarks.Control = this.listView2;
                return;
            }
            // The starting column widths come from m_BookmarkNameSize and
            // m_BookmarkDescriptionSize. MainForm_Load later overwrites them with the widths
            // SaveSettings stored.
            this.listView2 = new System.Windows.Forms.ListView();
            this.listView2.Columns.Add( "Bookmark", this.m_BookmarkNameSize, System.Windows.Forms.HorizontalAlignment.Left );
            this.listView2.Columns.Add( "Description", this.m_BookmarkDescriptionSize, System.Windows.Forms.HorizontalAlignment.Left );
            this.listView2.GridLines = true;
            this.listView2.FullRowSelect = true;
            this.listView2.View = System.Windows.Forms.View.Details;
            this.listView2.MultiSelect = false;
            // The bookmark list gets its own context menu, whose Edit and Delete entries
            // Status_Update enables only when one bookmark is chosen.
            this.dotNetBarManager.SetContextMenuEx( this.listView2, "ContextMenuBookmarks" );
            oDockContainerItemBookmarks.Control = this.listView2;
            return;
        }
        if ( baseItem.Name == "dbSearch" )
        {
            DevComponents.DotNetBar.DockContainerItem oDockContainerItemSearch = baseItem as DevComponents.DotNetBar.DockContainerItem;
            if ( this.listView1 != null )
            {
                oDockContainerItemSearch.Control = this.listView1;
                return;
            }
            // The search list has a single "Code" column. Its rows carry the found item's int ID
            // in Tag, which lvCode_OpenCode reads.
            this.listView1 = new System.Windows.Forms.ListView();
            this.listView1.Columns.Add( "Code", this.m_CodeSize, System.Windows.Forms.HorizontalAlignment.Left );
            this.listView1.TabIndex = 0;
            this.listView1.FullRowSelect = true;
            this.listView1.View = System.Windows.Forms.View.Details;
            oDockContainerItemSearch.Control = this.listView1;
            return;
        }
        if ( baseItem.Name == "dbTreeView" )
        {
            DevComponents.DotNetBar.DockContainerItem oDockContainerItemTreeView = baseItem as DevComponents.DotNetBar.DockContainerItem;
            // The tree view is never created here: the form's existing treeViewCode is always
            // placed into the container.
            oDockContainerItemTreeView.Control = this.treeViewCode;
            return;
        }
    }

    /// <summary>
    /// The event when double-clicked a list item
    /// </summary>
    private void tvlv_OpenBookmark( object sender, System.EventArgs e )
    {
        // Check if items selected
        if ( this.listView2.SelectedItems.Count == 0 )
            return;

        System.Windows.Forms.ListViewItem oListViewItem = this.listView2.SelectedItems[0];
        // The bookmark's ItemID is the tree item it points to; SelectNodeById returns false when that
        // item no longer exists.
        BookmarkItem oBookmarkItem = (BookmarkItem)oListViewItem.Tag;
        int iParentID = oBookmarkItem.ItemID;

        if ( SelectNodeById( iParentID ) == false )
        {
             // Only the first chosen bookmark is used. A bookmark whose item is gone leaves the
             // current selection unchanged and shows this message.
             System.Windows.Forms.MessageBox.Show( this, "Bookmark is not exists.");
        }
    }

    /// <summary>
    /// The event when selected index changes on lvBookmarks.
    /// </summary>
    private void tvlv_SelectedIndexChanged( object sender, System.EventArgs e )
    {
        if ( this.listView2.SelectedItems.Count == 1 )
        {
            this.dotNetBarManager.Bars["StandardBar"].GetItem("sbEditBookmark").Enabled = true;
            this.dotNetBarManager.Bars["StandardBar"].GetItem("sbDeleteBookmark").Enabled = true;
        }
        else
        {
            this.dotNetBarManager.Bars["StandardBar"].GetItem("sbEditBookmark").Enabled = false;
            this.dotNetBarManager.Bars["StandardBar"].GetItem("sbDeleteBookmark").Enabled = false;
        }
    }

    /// <summary>
    /// The event when double-clicked a found item in the lvCode
    /// </summary>
    private void lvCode_OpenCode( object sender, System.EventArgs e )
    {
        // Check if items selected
        if ( this.listView1.SelectedItems.Count == 0 )
            return;

        System.Windows.Forms.ListViewItem oListViewItem = this.listView1.SelectedItems[0];
        // The Tag must hold a boxed int; unboxing anything else throws.
        int iItemID = (int)oListViewItem.Tag;

        if ( SelectNodeById( iItemID ) == false )
        {
            System.Windows.Forms.MessageBox.Show( this, "Found code is not exists.");
        }
    }

    /// <summary>
    /// The event when a column was clicked in the lvCode
    /// </summary>
    private void lvCode_ColumnClick( object sender, System.Windows.Forms.ColumnClickEventArgs e )
    {
        // A new comparer is made on every click and is always ascending, so clicking the same
        // column again does not reverse the order. Assigning ListViewItemSorter sorts the list at
        // once.
        ListViewComparer oListViewComparer = new ListViewComparer( e.Column, ListViewComparer.EnumSortOrder.Ascending );
        this.listView1.ListViewItemSorter = oListViewComparer;
    }

    /// <summary>
    /// The event when a column was clicked in the lvBookmarks
    /// </summary>
    private void lvBookmarks_ColumnClick( object sender, System.Windows.Forms.ColumnClickEventArgs e )
    {
        // Sorts the bookmark list the same way as the search list: ascending by the clicked
        // column.
        ListViewComparer oListViewComparer = new ListViewComparer(e.Column, ListViewComparer.EnumSortOrder.Ascending);
        this.listView2.ListViewItemSorter = oListViewComparer;
    }
    
    /// <summary>
    /// The Load event.
    /// </summary>
    private void MainForm_Load( object sender, System.EventArgs e )
    {
        // Mono raises Load again when the tray shows the form after ShowInTaskbar recreated it.
        if ( this.isFirstLoad == false )
        {
            return;
        }
        this.isFirstLoad = false;
        // Runs once per form instance, before any setting or data is loaded.
        this.isEvaluationVersion();
        // load events
        this.listView2.DoubleClick += new System.EventHandler(this.tvlv_OpenBookmark);
        this.listView1.DoubleClick += new System.EventHandler(this.lvCode_OpenCode);
        this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvCode_ColumnClick);
        this.listView2.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvBookmarks_ColumnClick);
        this.listView2.SelectedIndexChanged += new System.EventHandler(this.tvlv_SelectedIndexChanged);

        // The database file next to the executable is the default, used when no path is stored.
        string sDatabasePath = System.Windows.Forms.Application.StartupPath + @"\Database.mdb";
        string connString;
        try
        {
            this.rGPS = this.rk.OpenSubKey( @"Software\Elnovik.com\CodeKeeper.NET" );
            // A missing dbPath value makes GetValue return null, so ToString throws and the catch
            // keeps the default path.
            sDatabasePath = this.rGPS.GetValue( "dbPath" ).ToString();
            this.rGPS.Close();
            this.m_DataBaseFileName = System.IO.Path.GetFileName( sDatabasePath );

        }
        catch 
        {
            // Nothing
        }

        // A stored path whose file is gone also falls back to the default file next to the
        // executable.
        if ( System.IO.File.Exists( sDatabasePath ) == false )
        {
            sDatabasePath = System.Windows.Forms.Application.StartupPath + @"\Database.mdb";
        }
        // The title bar text for nodes without a record comes from this file name.
        this.m_DataBaseFileName = System.IO.Path.GetFileName( sDatabasePath );
        try
        {
            // The Jet 4.0 provider only runs in a 32-bit process; if opening fails, conn
            // is left unset and LoadFiles below shows "Could not open connection for:".
            connString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sDatabasePath + ";Persist Security Info=False;";
            System.Data.OleDb.OleDbConnection oDbConnectionObj = new System.Data.OleDb.OleDbConnection(connString);
            // conn is assigned only after Open succeeds, so it never holds a connection that
            // failed to open.
            oDbConnectionObj.Open();
            this.conn = oDbConnectionObj;
        }
        catch 
        {
            // Nothing
        }

        // Check database ...
        this.AddLangDBColumn();
        this.AddAuthorColumn();
        try
        {
            // Any exception from LoadFiles is reported as a connection problem for the chosen
            // database path.
            this.LoadFiles();
        }
        catch
        {
            System.Windows.Forms.MessageBox.Show( "Could not open connection for:\r\n" + sDatabasePath, "Database Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
        }
        // Recent files are loaded even when the database could not be opened.
        this.LoadRecentFiles();

        // get splitter sizes
        try
        {
            this.rGPS = this.rk.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
            // SaveSettings writes an int, so the value can be cast back directly; a missing value
            // casts null and throws, which keeps the designer layout. For example, 220 sets the
            // tree's width to 220, and 0 collapses the splitter.
            int iSplitter = (int)this.rGPS.GetValue("Splitter");
            this.rGPS.Close();
            if ( iSplitter != 0 ) 
            {
                this.treeViewCode.Size = new System.Drawing.Size( iSplitter, 0 );
            }
            else
            {
                // A stored 0 means the splitter was collapsed when the form closed, so it is
                // toggled closed again.
                this.collapsibleSplitterTree.ToggleState();
            }
        }
        catch 
        {
            // Nothing
        }
        try
        {
            this.rGPS = this.rk.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
            int iFloatSplitter = (int)this.rGPS.GetValue("FloatSplitter");
            this.rGPS.Close();
            if ( iFloatSplitter != 0 ) 
            {
                // Only the height matters here: a nonzero value restores the notes panel height,
                // and 0 collapses the panel.
                this.txtFloatPanel.Size = new System.Drawing.Size( 0, iFloatSplitter );
            }
            else
            {
                this.txtFloatSplitter.ToggleState();
            }
        }
        catch 
        {
            // Nothing
        }

        // get list and column sizes
        try
        {
            this.rGPS = this.rk.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
            // Each column width is restored in its own block, so a missing value leaves only that
            // column at its default width.
            this.listView1.Columns[0].Width = (int)this.rGPS.GetValue("CodeSize");
            this.rGPS.Close();
        }
        catch 
        {
            // Nothing
        }
        try
        {
            this.rGPS = this.rk.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
            this.listView2.Columns[0].Width = (int)this.rGPS.GetValue("BookmarkSize");
            this.rGPS.Close();
        }
        catch 
        {
            // Nothing
        }
        try
        {
            this.rGPS = this.rk.OpenSubKey(@"Software\Elnovik.com\CodeKeeper.NET");
            this.listView2.Columns[1].Width = (int)this.rGPS.GetValue("DescriptionSize");
            this.rGPS.Close();
        }
        catch 
        {
            // Nothing
        }
        // Install Dir
        try
        {
            // The install folder is written on every start, whether or not it changed.
            this.rGPS = this.rk.CreateSubKey( @"Software\Elnovik.com\CodeKeeper.NET");
            string sDir = System.Windows.Forms.Application.StartupPath;
            this.rGPS.SetValue("InstallDir", sDir );
            this.rGPS.Close();
        }
        catch
        {
            // Nothing
        }
        // Load Settings
        this.LoadSettings();

        // m_MinimizeToTray set means the app lives in the tray, so the icon is shown from the start.
        if (this.m_MinimizeToTray == true)
        {
            // In tray mode the icon is shown at startup, not only after the first minimize.
            this.notifyIcon.Visible = true;
        }

        // Check Dictionaries:
        // German
        if ( System.IO.File.Exists( System.Windows.Forms.Application.StartupPath + @"\de-german-v2.dict" ) == false )
        {
            // Dictionary codes 2, 3 and 4 need their dictionary file. When the file is missing,
            // the chosen code falls back to 1; for example, a stored 3 with no French file becomes
            // 1. The flags record which files exist.
            this.m_GermanDict = false;
            if ( this.m_SpellDictionary == 2 )
                this.m_SpellDictionary = 1;
        }
        else
        {
            this.m_GermanDict = true;
        }
        // French
        if ( System.IO.File.Exists( System.Windows.Forms.Application.StartupPath + @"\fr-french-v2.dict" ) == false )
        {
            this.m_FrenchDict = false;
            if ( this.m_SpellDictionary == 3 )
                this.m_SpellDictionary = 1;
        }
        else
        {
            this.m_FrenchDict = true;
        }
        // Spanish
        if ( System.IO.File.Exists( System.Windows.Forms.Application.StartupPath + @"\es-spanish-v2.dict" ) == false )
        {
            this.m_SpanishDict = false;
            if ( this.m_SpellDictionary == 4 )
                this.m_SpellDictionary = 1;
        }
        else
        {
            this.m_SpanishDict = true;
        }

        // Check Tools
        if ( System.IO.File.Exists( System.Windows.Forms.Application.StartupPath + @"\RegexChecker.NET.exe" ) == false )
        {
            // Each tool item is enabled only when its program or help file exists, so a missing
            // file greys the item out instead of failing when it is clicked.
            this.dotNetBarManager.GetItem("iRegExChecker").Enabled = false;
        }
        else
        {
            this.dotNetBarManager.GetItem("iRegExChecker").Enabled = true;
        }
        // Calculator and Notepad are looked for in the Windows system folder, not next to the
        // executable.
        if ( System.IO.File.Exists( System.Environment.SystemDirectory + @"\calc.exe" ) == false )
        {
            this.dotNetBarManager.GetItem("iCalculator").Enabled = false;
        }
        else
        {
            this.dotNetBarManager.GetItem("iCalculator").Enabled = true;
        }
        if ( System.IO.File.Exists( System.Environment.SystemDirectory + @"\notepad.exe" ) == false )
        {
            this.dotNetBarManager.GetItem("iNotepad").Enabled = false;
        }
        else
        {
            this.dotNetBarManager.GetItem("iNotepad").Enabled = true;
        }
        if ( System.IO.File.Exists( System.Windows.Forms.Application.StartupPath + @"\Help File.chm" ) == false )
        {
            this.dotNetBarManager.GetItem("iHelp").Enabled = false;
        }
        else
        {
            this.dotNetBarManager.GetItem("iHelp").Enabled = true;
        }

        // Load theme
        try
        {
            #region Code
            // Theme codes 30, 20 and 10 select the 2003, 2000 and XP bar styles; any other value
            // keeps the bars' current style.
            if ( this.m_Theme == 30 )
            {
                this.m_Theme = 30;
                this.SetBarStyle( DevComponents.DotNetBar.eDotNetBarStyle.Office2003 );
            }
            else if ( this.m_Theme == 20 )
            {
                this.m_Theme = 20;
                this.SetBarStyle( DevComponents.DotNetBar.eDotNetBarStyle.Office2000 );
            }
            else if (this.m_Theme == 10)
            {
                this.m_Theme = 10;
                this.SetBarStyle( DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP );
            }

            // The editor settings sit in the same try block as the theme, so an exception from
            // SetBarStyle also skips them.
            this.txtCode.KeepTabs = this.m_EditKeepTabs;

            // m_EditIndentType 1, 2 and 3 map to None, Block and Smart, the codes WriteXmlSettings
            // writes; any other value leaves the editor's setting unchanged.
            if ( this.m_EditIndentType == 1 )
            {
                this.txtCode.IndentType = Elnovik.Windows.Forms.Edit.EditIndentType.None;
            }
            else if ( this.m_EditIndentType == 2 )
            {
                this.txtCode.IndentType = Elnovik.Windows.Forms.Edit.EditIndentType.Block;
            }
            else if (this.m_EditIndentType == 3)
            {
                this.txtCode.IndentType = Elnovik.Windows.Forms.Edit.EditIndentType.Smart;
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
            // A missing or unreadable layout file is ignored, and the designer layout stays.
            this.dotNetBarManager.LoadLayout(layoutfile);
        }
        catch
        {
            // Nothing
        }

        // If the loaded layout hides both the main menu and the standard bar, all three bars are
        // shown again, so the menus can still be reached.
        if ( this.dotNetBarManager.Bars["MainMenu"].Visible == false && this.dotNetBarManager.Bars["StandardBar"].Visible == false )
        {
            this.dotNetBarManager.Bars["MainMenu"].Visible = true;
            this.dotNetBarManager.Bars["StandardBar"].Visible = true;
            this.dotNetBarManager.Bars["StatusBar"].Visible = true;
        }

        // With syntax coloring off, the language chooser is disabled in both the toolbar and the
        // View menu.
        if ( this.m_SyntaxColoring == false )
        {
            this.dotNetBarManager.Bars["StandardBar"].Items["tbLanguage"].Enabled = false;
            this.dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].Enabled = false;
        }
        else
        {
            this.dotNetBarManager.Bars["StandardBar"].Items["tbLanguage"].Enabled = true;
            this.dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].Enabled = true;
        }

        // check Mainform was last selected
        try
        {
            this.rGPS = this.rk.OpenSubKey("Software\\Elnovik.com\\CodeKeeper.NET");
            int iCodeID = (int)this.rGPS.GetValue("CodeID");
            // Reselecting the last item fires treeViewCode_AfterSelect, which loads it and adds it
            // to the history. The return value is not checked, so an ID that no longer exists does
            // not reach the catch.
            this.SelectNodeById( iCodeID );
            this.rGPS.Close();
        }
        catch
        {
            if ( this.rGPS != null )
                this.rGPS.Close();
            // With no stored ID, the first root is opened and selected, which also runs
            // AfterSelect.
            if ( this.treeViewCode.Nodes.Count > 0 )
            {
                this.treeViewCode.Nodes[0].Expand();
                this.treeViewCode.SelectedNode = this.treeViewCode.Nodes[0];
            }
        }

        // Check if No store is on
        if ( System.Array.IndexOf<string>( System.Environment.GetCommandLineArgs(), "/nitem" ) > -1 )
        {
            // The "/nitem" command-line switch sets m_NewItemFromClipboard before the tree is
            // reloaded.
            this.m_NewItemFromClipboard = true;
            this.LoadTree();
        }

        // refresh saveas
        this.RefreshSaveAsMenu();

        // Show purchase page unless licensed
        if ( this.inRegistration == false && this.isFlagTrue == false )
        {
            // When neither inRegistration nor isFlagTrue is set, StartProcess opens a web page on
            // every start.
            this.StartProcess("http://www.vendor.example/purchase.htm");
        }
    }

    /// <summary>
    /// The event when form state changes.
    /// </summary>
    private void MainForm_Resize( object sender, System.EventArgs e )
    {
        // Minimizing in tray mode hides the form and removes it from the taskbar, leaving only the
        // tray icon. Otherwise the window stays on the taskbar and the icon is hidden.
        if ( this.WindowState == System.Windows.Forms.FormWindowState.Minimized )
        {
            if (this.m_MinimizeToTray == true)
            {
                this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
                this.ShowInTaskbar = false;
                this.Hide();
                this.notifyIcon.Visible = true;
                // menuItem1 is enabled while the form is hidden; ni_Click and ni_Open disable it
                // again on restore.
                this.menuItem1.Enabled = true;
            }
            else
            {
                this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
                this.ShowInTaskbar = true;
                this.notifyIcon.Visible = false;
            }
        }

    }
    
    /// <summary>
    /// The event that updates the status and menu bars
    /// </summary>
    private void Status_Update( object sender, System.EventArgs e )
    {
        // if contextmenu then set state
        if (this.tabControl1.SelectedIndex == 0)
        {
            // if text available
            if (this.txtCode.Text != "" && this.txtCode.HasContent == true)
            {
                // Select All on the code needs non-empty text, and Copy needs a selection.
                this.dotNetBarManager.ContextMenus["ContextMenuCode"].SubItems["cmcSelectAll"].Enabled = true;
            }
            else
            {
                this.dotNetBarManager.ContextMenus["ContextMenuCode"].SubItems["cmcSelectAll"].Enabled = false;
            }
            //Colored
            if (this.txtCode.SelectedText != "" )
            {
                this.dotNetBarManager.ContextMenus["ContextMenuCode"].SubItems["cmcCopy"].Enabled = true;
            }
            else
            {
                this.dotNetBarManager.ContextMenus["ContextMenuCode"].SubItems["cmcCopy"].Enabled = false;
            }
            //Notes
            if (this.txtFloat.Text != "" && this.txtFloat.Focused == true)
            {
                // On tab 0 the notes are in txtFloat, so its Select All needs focus as well as
                // text, and its Copy needs a non-empty selection that the control reports as
                // copyable.
                this.dotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnSelectAll"].Enabled = true;
            }
            else
            {
                this.dotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnSelectAll"].Enabled = false;
            }
            //Notes
            if (this.txtFloat.Selection.Length != 0 && this.txtFloat.CanCopy == true)
            {
                this.dotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnCopy"].Enabled = true;
            }
            else
            {
                this.dotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnCopy"].Enabled = false;
            }

            // file
            this.dotNetBarManager.Bars["MainMenu"].Items["mmFile"].SubItems["iPageSetup"].Enabled = false;
            // edit
            if (this.m_CodeItemSelected == true )
            {
                // Go To and the code context menu are only usable while an editable code item is
                // open.
                this.dotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iGoTo"].Enabled = true;
                this.dotNetBarManager.ContextMenus["ContextMenuCode"].Enabled = true;
            }
            else
            {
                this.dotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iGoTo"].Enabled = false;
                this.dotNetBarManager.ContextMenus["ContextMenuCode"].Enabled = false;
            }
            // savecolored
            this.dotNetBarManager.Bars["MainMenu"].GetItem("iSaveAs").Text = "Save Colored As...";
            this.dotNetBarManager.Bars["MainMenu"].GetItem("iSaveAs").Tooltip = "Save Colored As...";
        }
        else if (this.tabControl1.SelectedIndex == 1)
        {
            // if text available
            if (this.txtNotes.Text != "" && this.txtNotes.Focused == true)
            {
                // On tab 1 the same notes menu entries follow txtNotes instead of txtFloat, and
                // Page Setup is available only on this tab.
                this.dotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnSelectAll"].Enabled = true;
            }
            else
            {
                this.dotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnSelectAll"].Enabled = false;
            }
            //Notes
            if (this.txtNotes.Selection.Length != 0 && this.txtNotes.CanCopy == true)
            {
                this.dotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnCopy"].Enabled = true;
            }
            else
            {
                this.dotNetBarManager.ContextMenus["ContextMenuNotes"].SubItems["cmnCopy"].Enabled = false;
            }
            // file
            this.dotNetBarManager.Bars["MainMenu"].Items["mmFile"].SubItems["iPageSetup"].Enabled = true;
            // edit
            this.dotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iGoTo"].Enabled = false;
            // savecolored
            this.dotNetBarManager.Bars["MainMenu"].GetItem("iSaveAs").Text = "Save As...";
            this.dotNetBarManager.Bars["MainMenu"].GetItem("iSaveAs").Tooltip = "Save As...";
        }
        // if root node (has no parent) then no move
        if (this.m_RootNodeSelected == true)
        {
            // The root cannot be moved or bookmarked; any other node can be moved, and New
            // Bookmark also needs a code item, the same rule RefreshSaveAsMenu applies to the
            // toolbar.
            this.dotNetBarManager.ContextMenus["ContextMenuTree"].SubItems["cmtMove"].Enabled = false;
            this.dotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iMoveItem"].Enabled = false;
            this.dotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iNewBookmark"].Enabled = false;
        }
        else
        {
            this.dotNetBarManager.ContextMenus["ContextMenuTree"].SubItems["cmtMove"].Enabled = true;
            this.dotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iMoveItem"].Enabled = true;
            if (this.m_CodeItemSelected == true)
            {
                this.dotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iNewBookmark"].Enabled = true;
            }
            else
            {
                this.dotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iNewBookmark"].Enabled = false;
            }
        }

        // bookmark contextmenu or menu
        if (this.listView2.SelectedItems.Count == 1)
        {
            // Both the bookmark context menu and the Edit menu follow the single-bookmark rule
            // used for the toolbar.
            this.dotNetBarManager.ContextMenus["ContextMenuBookmarks"].SubItems["cmbEditBookmark"].Enabled = true;
            this.dotNetBarManager.ContextMenus["ContextMenuBookmarks"].SubItems["cmbDeleteBookmark"].Enabled = true;
            this.dotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iEditBookmark"].Enabled = true;
            this.dotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iDeleteBookmark"].Enabled = true;
        }
        else
        {
            this.dotNetBarManager.ContextMenus["ContextMenuBookmarks"].SubItems["cmbEditBookmark"].Enabled = false;
            this.dotNetBarManager.ContextMenus["ContextMenuBookmarks"].SubItems["cmbDeleteBookmark"].Enabled = false;
            this.dotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iEditBookmark"].Enabled = false;
            this.dotNetBarManager.Bars["MainMenu"].Items["mmEdit"].SubItems["iDeleteBookmark"].Enabled = false;
        }
    }

    /// <summary>
    /// The event before the application closes
    /// </summary>
    private void MainForm_Closing( object sender, System.ComponentModel.CancelEventArgs e )
    {
        // With m_CloseOnly set, closing the window hides or minimizes it instead, unless
        // m_CloseForm was set (as ni_Exit does); only then are the settings saved and the close
        // allowed.
        if( this.m_CloseOnly == true )
        {
            if ( this.m_CloseForm == true )
            {
                this.SaveSettings();
            }
            else
            {
                this.m_CloseForm = false;
                // Cancelling keeps the form alive; it is then minimized to the tray or to the
                // taskbar, as MainForm_Resize does.
                e.Cancel = true ;
                if ( this.m_MinimizeToTray == true )
                {
                    this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
                    this.ShowInTaskbar = false;
                    this.Hide();
                    this.notifyIcon.Visible = true;
                    this.menuItem1.Enabled = true;
                }
                else
                {
                    this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
                    this.ShowInTaskbar = true;
                    this.notifyIcon.Visible = false;
                }
            }
        }
        else
        {
            // Without m_CloseOnly, every close saves the settings first.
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
        // The notes are reloaded from m_RTFText each time tab 1 is shown. Text with the RTF header
        // is loaded as rich text, falling back to plain text if loading throws; any other text is
        // set as plain text.
        if ( this.tabControl1.SelectedIndex == 1 )
        {
            if ( this.m_RTFText.StartsWith( @"{\rtf" ) == true )
            {
                try
                {
                    this.txtNotes.Load( this.m_RTFText, TXTextControl.StringStreamType.RichTextFormat );
                }
                catch
                {
                    this.txtNotes.Text = this.m_RTFText;              
                }
            }
            else
            {
                this.txtNotes.Text = this.m_RTFText;        
            }
        }
    }
    
    /// <summary>
    /// The event when single clicked the notify icon
    /// </summary>
    private void ni_Click( object sender, System.EventArgs e )
    {
        // Clicking the icon restores a hidden form to normal size on the taskbar. For a visible
        // form it only clears m_ResetCode.
        if ( this.Visible == false )
        {
            // m_ResetCode set on restore makes the next node open go through timer instead of
            // loading the notes directly.
            this.m_ResetCode = true;
            this.ShowInTaskbar = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.Show();
            this.TopMost = false;
            this.menuItem1.Enabled = false;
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
        this.StartProcess("http://www.product.example");
    }

    /// <summary>
    /// The event when the exit item in context menu was clicked
    /// </summary>
    private void ni_Exit(object sender, System.EventArgs e)
    {
        // m_CloseForm is set before Close, so MainForm_Closing saves the settings and lets the
        // form close instead of hiding it.
        this.m_CloseForm = true;
        this.Close();
    }


    /// <summary>
    /// The event when double clicked notify icon
    /// </summary>
    private void ni_Open(object sender, System.EventArgs e)
    {
        // A double-click does the same as a single click: it restores a hidden form, or clears
        // m_ResetCode when the form is visible.
        if ( this.Visible == false )
        {
            this.m_ResetCode = true;
            this.ShowInTaskbar = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.Show();
            this.TopMost = false;
            this.menuItem1.Enabled = false;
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
        // DoDragDrop blocks until the drop ends, so the highlight of m_HighlightNode is reset only after
        // the drag is finished.
        this.DoDragDrop(e.Item, System.Windows.Forms.DragDropEffects.Move);
        // If a node is still highlighted when the drag ends, it gets the tree's own colors back
        // and the reference is cleared, so the next drag starts with no highlight.
        if ( this.m_HighlightNode != null )
        {
            this.m_HighlightNode.BackColor = this.treeViewCode.BackColor;
            this.m_HighlightNode.ForeColor = this.treeViewCode.ForeColor;
            this.m_HighlightNode = null;
        }
    }

    /// <summary>
    /// The event when user drags into the tree
    /// </summary>
    private void treeViewCode_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
    {
        // Any drag entering the tree is offered as a move, matching the Move effect that
        // tv_ItemDrag starts.
        e.Effect = System.Windows.Forms.DragDropEffects.Move;
    }
}
}
