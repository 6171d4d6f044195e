/*
 * Saves display settings to an XML file, builds the category tree, loads one code item, creates
 * categories and items in the OleDb database, and imports a single item from an XML file. Every
 * insert takes its ID from m_MaxID, which is incremented first. After the insert the tree is
 * either rebuilt with LoadTree and the new row selected with SelectNodeById, or, for an import,
 * the new node is added under its category found with FindNode. Where a new category goes depends
 * on m_NodeSelected and on the TreeNodeItem stored in the selected node's Tag. The methods share
 * the form fields conn, currentLanguage, m_Categories and the settings flags.
 */
#region "Using"
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Data.OleDb;
using System.Resources;
#endregion

namespace CodeKeeper.NET
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Copies the current look and behaviour of the tree view and code editor into the m_
        /// fields, then writes those fields to Settings.xml in the startup folder, together with
        /// the user name, window, theme, spelling and tab settings. The copy step comes first so
        /// the file matches what the controls show now, not values stored earlier. FileMode.Create
        /// replaces any existing file. The XML tree is Settings &gt; Name, Tree, Code, Panel,
        /// Style, Tabs, and whatever reads the file must use these exact element and attribute
        /// names.
        /// </summary>
        private void WriteXmlSettings()
        {
            //font of tree view
            m_TreeFont = treeViewCode.Font;
            //background color of tree view
            m_TreeBackColor = treeViewCode.BackColor;
            //foreground color of tree view
            m_TreeForeColor = treeViewCode.ForeColor;
            //font of code editor
            m_CodeFont = txtCode.Font;
            //background color of code editor
            m_CodeBackColor = txtCode.BackColor;
            //foreground color of code editor
            m_CodeForeColor = txtCode.ForeColor;
            //state of indicator margin
            m_IndicatorMargin = txtCode.IndicatorMarginVisible;
            //state of line numbers margin
            m_LineNumberMargin = txtCode.LineNumberMarginVisible;
            //state of selection margin
            m_SelectionMargin = txtCode.SelectionMarginVisible;
            //status of the statusbar in the code editor
            m_StatusBar = txtCode.StatusBarVisible;
            //state to display the grid lines
            m_GridLines = txtCode.GridLinesVisible;
            //state of syntaxcoloring
            m_SyntaxColoring = txtCode.SyntaxColoringEnabled;
            // Tab and indent values are read straight from the editor and written to the Tabs
            // section without being kept in fields.
            int tabSize = txtCode.TabSize;
            int intent = txtCode.IndentSize;
            bool keepTabs = txtCode.KeepTabs;
            // Indenting is saved as a number: None becomes 1, Block 2 and Smart 3. An IndentType
            // whose name matches none of these keeps the starting value 2, the same as Block.
            int intentting = 2;
            if (txtCode.IndentType.ToString() == "None")
            {
                intentting = 1;
            }
            else if (txtCode.IndentType.ToString() == "Block")
            {
                intentting = 2;
            }
            else if (txtCode.IndentType.ToString() == "Smart")
            {
                intentting = 3;
            }

            // The file always sits beside the executable, and this FileStream throws if that
            // folder cannot be written. No handler here catches that, so the exception reaches the
            // caller.
            string path1 = Application.StartupPath + @"\Settings.xml";
            FileStream fs1 = new FileStream(path1, FileMode.Create, FileAccess.Write);
            StreamWriter sw1 = new StreamWriter(fs1);
            // The XmlTextWriter sits on the StreamWriter, which sits on the FileStream, and all
            // XML goes through writer1.
            XmlTextWriter writer1 = new XmlTextWriter(sw1);
            // The two-space indentation only takes effect because Formatting is set to Indented on
            // the next line.
            writer1.Indentation = 2;
            writer1.Formatting = Formatting.Indented;
            writer1.WriteStartDocument();
            // Settings is the root element. It stays open until the WriteEndElement near the end
            // of the method, and every section below is nested inside it.
            writer1.WriteStartElement("Settings");
            // Write user name
            writer1.WriteStartElement("Name");
            // WriteString escapes characters such as < and & in the user name, so the XML stays
            // well formed.
            writer1.WriteString(m_UserName);
            writer1.WriteEndElement();
            // Write elements for treeview
            writer1.WriteStartElement("Tree");
            // The font family name is the Font element's text, while the size and style flags are
            // its attributes.
            writer1.WriteStartElement("Font");
            // XmlConvert writes text that does not depend on culture: a 9.75-point font becomes
            // "9.75" and the bool flags become "true" or "false", so the file reads back the same
            // in any locale.
            writer1.WriteAttributeString("size", XmlConvert.ToString(m_TreeFont.Size));
            writer1.WriteAttributeString("bold", XmlConvert.ToString(m_TreeFont.Bold));
            writer1.WriteAttributeString("italic", XmlConvert.ToString(m_TreeFont.Italic));
            writer1.WriteAttributeString("strikeout", XmlConvert.ToString(m_TreeFont.Strikeout));
            writer1.WriteAttributeString("underline", XmlConvert.ToString(m_TreeFont.Underline));
            writer1.WriteString(m_TreeFont.Name);
            writer1.WriteEndElement();
            writer1.WriteStartElement("BackgroundColor");
            // Each colour is split into its alpha, red, green and blue bytes, each from 0 to 255.
            // For example, opaque white is written as a="255" r="255" g="255" b="255".
            writer1.WriteAttributeString("a", XmlConvert.ToString(m_TreeBackColor.A));
            writer1.WriteAttributeString("r", XmlConvert.ToString(m_TreeBackColor.R));
            writer1.WriteAttributeString("g", XmlConvert.ToString(m_TreeBackColor.G));
            writer1.WriteAttributeString("b", XmlConvert.ToString(m_TreeBackColor.B));
            writer1.WriteEndElement();
            writer1.WriteStartElement("ForeColor");
            writer1.WriteAttributeString("a", XmlConvert.ToString(m_TreeForeColor.A));
            writer1.WriteAttributeString("r", XmlConvert.ToString(m_TreeForeColor.R));
            writer1.WriteAttributeString("g", XmlConvert.ToString(m_TreeForeColor.G));
            writer1.WriteAttributeString("b", XmlConvert.ToString(m_TreeForeColor.B));
            writer1.WriteEndElement();
            // Closes the Tree section. Each WriteStartElement needs its own WriteEndElement,
            // closed in reverse order.
            writer1.WriteEndElement();
            // Write elements for code editor
            writer1.WriteStartElement("Code");
            // The Code section repeats the Tree layout for the editor's font, background and
            // foreground colours.
            writer1.WriteStartElement("Font");
            writer1.WriteAttributeString("size", XmlConvert.ToString(m_CodeFont.Size));
            writer1.WriteAttributeString("bold", XmlConvert.ToString(m_CodeFont.Bold));
            writer1.WriteAttributeString("italic", XmlConvert.ToString(m_CodeFont.Italic));
            writer1.WriteAttributeString("strikeout", XmlConvert.ToString(m_CodeFont.Strikeout));
            writer1.WriteAttributeString("underline", XmlConvert.ToString(m_CodeFont.Underline));
            writer1.WriteString(m_CodeFont.Name);
            writer1.WriteEndElement();
            writer1.WriteStartElement("BackgroundColor");
            writer1.WriteAttributeString("a", XmlConvert.ToString(m_CodeBackColor.A));
            writer1.WriteAttributeString("r", XmlConvert.ToString(m_CodeBackColor.R));
            writer1.WriteAttributeString("g", XmlConvert.ToString(m_CodeBackColor.G));
            writer1.WriteAttributeString("b", XmlConvert.ToString(m_CodeBackColor.B));
            writer1.WriteEndElement();
            writer1.WriteStartElement("ForeColor");
            writer1.WriteAttributeString("a", XmlConvert.ToString(m_CodeForeColor.A));
            writer1.WriteAttributeString("r", XmlConvert.ToString(m_CodeForeColor.R));
            writer1.WriteAttributeString("g", XmlConvert.ToString(m_CodeForeColor.G));
            writer1.WriteAttributeString("b", XmlConvert.ToString(m_CodeForeColor.B));
            writer1.WriteEndElement();
            writer1.WriteEndElement();
            // Write elements for panels
            writer1.WriteStartElement("Panel");
            // The Panel section collects on/off flags, each stored as a state attribute holding
            // true or false.
            writer1.WriteStartElement("IndicatorMargin");
            writer1.WriteAttributeString("state", XmlConvert.ToString(m_IndicatorMargin));
            writer1.WriteEndElement();
            writer1.WriteStartElement("LineNumber");
            writer1.WriteAttributeString("state", XmlConvert.ToString(m_LineNumberMargin));
            writer1.WriteEndElement();
            writer1.WriteStartElement("SelectionMargin");
            writer1.WriteAttributeString("state", XmlConvert.ToString(m_SelectionMargin));
            writer1.WriteEndElement();
            writer1.WriteStartElement("StatusBar");
            writer1.WriteAttributeString("state", XmlConvert.ToString(m_StatusBar));
            writer1.WriteEndElement();
            // The UserMargin element holds the grid-lines flag (m_GridLines), not a margin state. Any code
            // that reads this file must map it back the same way.
            writer1.WriteStartElement("UserMargin");
            writer1.WriteAttributeString("state", XmlConvert.ToString(m_GridLines));
            writer1.WriteEndElement();
            writer1.WriteStartElement("SyntaxColoring");
            writer1.WriteAttributeString("state", XmlConvert.ToString(m_SyntaxColoring));
            writer1.WriteEndElement();
            // The Minimize element holds m_CloseOnly, so a reader of this file must map it back to
            // that field.
            writer1.WriteStartElement("Minimize");
            writer1.WriteAttributeString("state", XmlConvert.ToString(m_CloseOnly));
            writer1.WriteEndElement();
            writer1.WriteStartElement("MinimizeToTray");
            writer1.WriteAttributeString("state", XmlConvert.ToString(m_MinimizeToTray));
            writer1.WriteEndElement();
            writer1.WriteStartElement("TreeDrag");
            writer1.WriteAttributeString("state", XmlConvert.ToString(m_ConfirmTreeDrag));
            writer1.WriteEndElement();
            writer1.WriteStartElement("Spelling");
            writer1.WriteAttributeString("state", XmlConvert.ToString(m_Spelling));
            writer1.WriteEndElement();
            writer1.WriteStartElement("SpellDict");
            writer1.WriteAttributeString("state", XmlConvert.ToString(m_SpellDictionary));
            writer1.WriteEndElement();
            writer1.WriteEndElement();
            // Write elements for window and controls
            writer1.WriteStartElement("Style");
            // Skin and ThemeSupport store m_Theme and m_ThemeAware, the same values this form
            // passes on to its dialogs.
            writer1.WriteStartElement("Skin");
            writer1.WriteAttributeString("state", XmlConvert.ToString(m_Theme));
            writer1.WriteEndElement();
            writer1.WriteStartElement("ThemeSupport");
            writer1.WriteAttributeString("state", XmlConvert.ToString(m_ThemeAware));
            writer1.WriteEndElement();
            writer1.WriteEndElement();
            // Write elements for tabs
            writer1.WriteStartElement("Tabs");
            // TabSize and IndentSize are integers in a value attribute, KeepTabs is a bool in a
            // state attribute, and Indenting is the 1 to 3 code worked out above.
            writer1.WriteStartElement("TabSize");
            writer1.WriteAttributeString("value", XmlConvert.ToString(tabSize));
            writer1.WriteEndElement();
            writer1.WriteStartElement("IndentSize");
            writer1.WriteAttributeString("value", XmlConvert.ToString(intent));
            writer1.WriteEndElement();
            writer1.WriteStartElement("KeepTabs");
            writer1.WriteAttributeString("state", XmlConvert.ToString(keepTabs));
            writer1.WriteEndElement();
            writer1.WriteStartElement("Indenting");
            writer1.WriteAttributeString("value", XmlConvert.ToString(intentting));
            writer1.WriteEndElement();
            writer1.WriteEndElement();


            // Closes the Settings root; WriteEndDocument then closes anything still left open.
            writer1.WriteEndElement();
            writer1.WriteEndDocument();
            fs1.Flush();
            sw1.Flush();
            // Closing the XmlTextWriter flushes its output and also closes the StreamWriter and
            // FileStream beneath it, which releases Settings.xml.
            writer1.Close();
        }

        /// <summary>
        /// Builds the subtree under node depth first from allValues, a table keyed by parent ID
        /// whose values are ArrayLists of TreeNodeItem children. Each child is added to node, and
        /// the method then recurses with that child's ID as the next key. A key with no entry gives
        /// null and ends that branch, so leaf items add nothing. Example: allValues[0] = [A (ID 5)]
        /// and allValues[5] = [B (ID 9)] turn a call with key 0 into node &gt; A &gt; B.
        /// </summary>
        private void AddChildNodes(Hashtable allValues, int key, TreeNode node)
        {
            ArrayList al = (ArrayList)allValues[key];

            if (al != null)
            {
                for (int i = 0; i < al.Count; i++)
                {
                    TreeNodeItem item = (TreeNodeItem)al[i];
                    // Top-level categories (ParentID 0) and read-only items get image 1 in both
                    // normal and selected state. All other items get image 2, and image 3 when
                    // selected.
                    if (item.ParentID == 0 || item.ReadOnly)
                    {
                        TreeNode child = new TreeNode(item.ToString(), 1, 1);
                        child.Tag = item;
                        node.Nodes.Add(child);
                        // node.Nodes[i] is the child just added only while node had no children
                        // before this call. That holds for every recursive call, since each child
                        // node is newly created.
                        AddChildNodes(allValues, item.ID, node.Nodes[i]);
                    }
                    else
                    {
                        TreeNode child = new TreeNode(item.ToString(), 2, 3);
                        child.Tag = item;
                        node.Nodes.Add(child);
                        AddChildNodes(allValues, item.ID, node.Nodes[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the code, notes and language of the row with the given ID and returns them as a
        /// CodeItem, or null when no row has that ID. On this path it also stores the language in
        /// currentLanguage. It then turns the language toolbar button, the View &gt; Language menu
        /// entry and editor syntax colouring on or off according to m_SyntaxColoring. Any exception
        /// on this path leads to the catch block.
        /// </summary>
        private CodeItem ReadData(int whichId)
        {
            // The integer ID is joined into the SQL text; as an int it can only hold digits and a
            // minus sign.
            string queryString = "SELECT code,notes,langdb FROM codeitems WHERE id=" + whichId;
            CodeItem codeItem;
            // get data from database
            try
            {
                OleDbDataAdapter dataAdapter = new OleDbDataAdapter(queryString, conn);
                DataSet dataSet = new DataSet();
                // Fill names the result table codeitems so the next line can fetch it by that
                // name.
                dataAdapter.Fill(dataSet, "codeitems");
                DataTable dt = dataSet.Tables["codeitems"];
                DataRowCollection dr = dt.Rows;
                //checks if empty, maybe name was changed or item deleted
                if (dr.Count == 0)
                {
                    return null;
                }
                // Only the first row is used if several rows match.
                DataRow row = dr[0];
                // The casts need string values. A NULL column arrives as DBNull, which cannot be
                // cast to string, so it throws and sends control to the catch block.
                codeItem = new CodeItem((string)row[0], (string)row[1], (string)row[2]);
                // currentLanguage keeps the item's language, which later inserts and SetSyntaxLanguage use.
                currentLanguage = codeItem.LangDB;
                // look if syntaxcoloring is enabled
                if (m_SyntaxColoring)
                {
                    // The names looked up here (StandardBar, tbLanguage, MainMenu, mmView,
                    // mmLanguage) must match the names given to the DotNetBar items.
                    dotNetBarManager.Bars["StandardBar"].Items["tbLanguage"].Enabled = true;
                    dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].Enabled = true;
                    txtCode.SyntaxColoringEnabled = true;
                    // Colouring is switched on before SetSyntaxLanguage gets the language just
                    // read.
                    SetSyntaxLanguage(currentLanguage);
                }
                else
                {
                    dotNetBarManager.Bars["StandardBar"].Items["tbLanguage"].Enabled = false;
                    dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].Enabled = false;
                    txtCode.SyntaxColoringEnabled = false;
                }
            }
            catch
            {
                // If the first attempt fails, for example because the table has no langdb column,
                // this query reads only code and notes. It has no try block of its own, so a
                // failure here goes to the caller. This path does not set currentLanguage or the
                // toolbar and menu state itself.
                string queryString1 = "SELECT code,notes FROM codeitems WHERE id=" + whichId;
                // get data from database
                OleDbDataAdapter dataAdapter = new OleDbDataAdapter(queryString1, conn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet, "codeitems");
                DataTable dt = dataSet.Tables["codeitems"];
                DataRowCollection dr = dt.Rows;
                //checks if empty, maybe name was changed or item deleted
                if (dr.Count == 0)
                {
                    return null;
                }
                DataRow row = dr[0];
                // The two-argument CodeItem gets no language from the database.
                codeItem = new CodeItem((string)row[0], (string)row[1]);
            }
            return codeItem;
        }

        /// <summary>
        /// Creates a category row with the name in text and the notes in code, places it according
        /// to the selected tree node, rebuilds the tree and selects the new node. Returns the new
        /// TreeNodeItem, or null if the insert throws or reports -1. Every branch writes an empty
        /// literal for code, true for readonly and 'none' for langdb. Read-only items are what the
        /// tests in this file treat as categories.
        /// </summary>
        private TreeNodeItem InsertDataInSelectedNode(String text, String code)
        {
            // When m_NodeSelected is false the selection is ignored and the category is always created at the
            // top level.
            if (m_NodeSelected)
            {
                TreeNode newNode;
                TreeNodeItem item;
                TreeNode nd = treeViewCode.SelectedNode;
                // When m_NodeSelected is true, a selected node whose Tag is a TreeNodeItem is
                // required. With no selected node this line throws, and it lies outside the try
                // blocks below.
                TreeNodeItem currentNodeItem = (TreeNodeItem)nd.Tag;
                // look if item is on first level or readonly
                if (currentNodeItem.LanguageState == "none" || currentNodeItem.ReadOnly)
                {
                    // The selected node is a category or read-only, so the new category is nested
                    // under it, with the selected item's ID as parentid.
                    newNode = new TreeNode(text, 1, 1);
                    // m_MaxID is increased before the insert and is not rolled back on failure. This
                    // means an ID is never handed out twice, but gaps can appear.
                    m_MaxID++;
                    item = new TreeNodeItem(m_MaxID, text, currentNodeItem.ID);
                    newNode.Tag = item;
                    try
                    {
                        // The statement uses OleDb's positional ? placeholders, so the parameters
                        // must be added in the order of the ? marks, name first and then notes;
                        // their @ names are not matched. Example: with m_MaxID at 41 and a
                        // selected category with ID 7, the text becomes INSERT ... VALUES
                        // (42,?,'',?,true,'none',7), where '' is the empty code column.
                        string sqlInsert = "INSERT INTO codeitems (id,name,code,notes,readonly,langdb,parentid)";
                        sqlInsert = sqlInsert + " VALUES (";
                        sqlInsert = sqlInsert + item.ID + ",";
                        sqlInsert = sqlInsert + "?,'";
                        sqlInsert = sqlInsert + "',";
                        sqlInsert = sqlInsert + "?,";
                        sqlInsert = sqlInsert + "true,";
                        sqlInsert = sqlInsert + "'none',";
                        sqlInsert = sqlInsert + currentNodeItem.ID + ")";

                        OleDbCommand dbCommand = new OleDbCommand(sqlInsert, conn);
                        dbCommand.Parameters.AddWithValue("@name", item.Name ?? "");
                        dbCommand.Parameters.AddWithValue("@notes", code ?? "");
                        // execute the insert command
                        int retVal = dbCommand.ExecuteNonQuery();

                        // ExecuteNonQuery returns the number of rows affected; this check treats
                        // -1 as a failure.
                        if (retVal == -1)
                        {
                            return null;
                        }

                        // The new node is not added by hand. LoadTree rebuilds the tree from the
                        // database, and SelectNodeById then finds the row by its new ID.
                        LoadTree();
                        // select the inserted record
                        SelectNodeById(item.ID);
                    }
                    catch
                    {
                        // Any exception from the insert, the reload or the selection becomes a
                        // null result, which the caller reports.
                        return null;
                    }
                    return item;
                }
                else if (currentNodeItem.ParentID != 0 &&
                      currentNodeItem.ReadOnly == false &&
                      currentNodeItem.ParentID != -1)
                {
                    // The selected node is an ordinary item inside a category, so the new category
                    // goes beside it, under the item's parent node.
                    TreeNodeItem currentParentNodeItem = (TreeNodeItem)nd.Parent.Tag;
                    newNode = new TreeNode(text, 1, 1);
                    m_MaxID++;
                    item = new TreeNodeItem(m_MaxID, text, currentNodeItem.ID);
                    newNode.Tag = item;
                    try
                    {
                        string sqlInsert = "INSERT INTO codeitems (id,name,code,notes,readonly,langdb,parentid)";
                        sqlInsert = sqlInsert + " VALUES (";
                        sqlInsert = sqlInsert + item.ID + ",";
                        sqlInsert = sqlInsert + "?,'";
                        sqlInsert = sqlInsert + "',";
                        sqlInsert = sqlInsert + "?,";
                        sqlInsert = sqlInsert + "true,";
                        sqlInsert = sqlInsert + "'none',";
                        // The row gets the parent's ID as parentid, so after LoadTree the new
                        // category appears under the selected item's parent.
                        sqlInsert = sqlInsert + currentParentNodeItem.ID + ")";

                        OleDbCommand dbCommand = new OleDbCommand(sqlInsert, conn);
                        dbCommand.Parameters.AddWithValue("@name", item.Name ?? "");
                        dbCommand.Parameters.AddWithValue("@notes", code ?? "");
                        // execute the insert command
                        int retVal = dbCommand.ExecuteNonQuery();

                        if (retVal == -1)
                        {
                            return null;
                        }
                        LoadTree();
                        // select the inserted record
                        SelectNodeById(item.ID);
                    }
                    catch
                    {
                        return null;
                    }
                    return item;
                }
                else
                {
                    // All remaining cases, such as a ParentID of -1, create the category at the
                    // top level with parentid 0.
                    newNode = new TreeNode(text, 1, 1);
                    m_MaxID++;
                    item = new TreeNodeItem(m_MaxID, text, currentNodeItem.ID);
                    newNode.Tag = item;
                    try
                    {
                        string sqlInsert = "INSERT INTO codeitems (id,name,code,notes,readonly,langdb,parentid)";
                        sqlInsert = sqlInsert + " VALUES (";
                        sqlInsert = sqlInsert + item.ID + ",";
                        sqlInsert = sqlInsert + "?,'";
                        sqlInsert = sqlInsert + "',";
                        sqlInsert = sqlInsert + "?,";
                        sqlInsert = sqlInsert + "true,";
                        sqlInsert = sqlInsert + "'none',";
                        sqlInsert = sqlInsert + 0 + ")";

                        OleDbCommand dbCommand = new OleDbCommand(sqlInsert, conn);
                        dbCommand.Parameters.AddWithValue("@name", item.Name ?? "");
                        dbCommand.Parameters.AddWithValue("@notes", code ?? "");
                        // execute the insert command
                        int retVal = dbCommand.ExecuteNonQuery();

                        if (retVal == -1)
                        {
                            return null;
                        }
                        LoadTree();
                        // select the inserted record
                        SelectNodeById(item.ID);
                    }
                    catch
                    {
                        return null;
                    }
                    return item;
                }
            }
            else
            {
                // With nothing selected, the category is created at the top level using the same
                // insert as CreateCategory.
                TreeNode newNode = new TreeNode(text, 1, 1);
                m_MaxID++;
                TreeNodeItem item = new TreeNodeItem(m_MaxID, text, 0);
                newNode.Tag = item;
                try
                {
                    string sqlInsert = "INSERT INTO codeitems (id,name,code,notes,readonly,langdb,parentid)";
                    sqlInsert = sqlInsert + " VALUES (";
                    sqlInsert = sqlInsert + item.ID + ",";
                    sqlInsert = sqlInsert + "?,'";
                    sqlInsert = sqlInsert + "',";
                    sqlInsert = sqlInsert + "?,";
                    sqlInsert = sqlInsert + "true,";
                    sqlInsert = sqlInsert + "'none',";
                    sqlInsert = sqlInsert + 0 + ")";

                    OleDbCommand dbCommand = new OleDbCommand(sqlInsert, conn);
                    dbCommand.Parameters.AddWithValue("@name", item.Name ?? "");
                    dbCommand.Parameters.AddWithValue("@notes", code ?? "");
                    // execute the insert command
                    int retVal = dbCommand.ExecuteNonQuery();

                    if (retVal == -1)
                    {
                        return null;
                    }
                    LoadTree();
                    // select the inserted record
                    SelectNodeById(item.ID);
                }
                catch
                {
                    return null;
                }
                return item;
            }
        }

        /// <summary>
        /// Creates a top-level category (parentid 0) whatever is selected, with the same insert,
        /// reload and select steps as InsertDataInSelectedNode. Returns the new item, or null on
        /// failure.
        /// </summary>
        private TreeNodeItem CreateCategory(String text, String notes)
        {
            TreeNode newNode = new TreeNode(text, 1, 1);
            m_MaxID++;
            TreeNodeItem item = new TreeNodeItem(m_MaxID, text, 0);
            newNode.Tag = item;

            try
            {
                string sqlInsert = "INSERT INTO codeitems (id,name,code,notes,readonly,langdb,parentid)";
                sqlInsert = sqlInsert + " VALUES (";
                sqlInsert = sqlInsert + item.ID + ",";
                sqlInsert = sqlInsert + "?,'";
                sqlInsert = sqlInsert + "',";
                sqlInsert = sqlInsert + "?,";
                sqlInsert = sqlInsert + "true,";
                sqlInsert = sqlInsert + "'none',";
                sqlInsert = sqlInsert + 0 + ")";

                OleDbCommand dbCommand = new OleDbCommand(sqlInsert, conn);
                dbCommand.Parameters.AddWithValue("@name", item.Name ?? "");
                dbCommand.Parameters.AddWithValue("@notes", notes ?? "");
                // execute the insert command
                int retVal = dbCommand.ExecuteNonQuery();

                if (retVal == -1)
                {
                    return null;
                }
                LoadTree();
                // select the inserted record
                SelectNodeById(item.ID);
            }
    		catch
			{
				return null;
			}
            return item;
        }

        /// <summary>
        /// Opens the category dialog with a suggested category name taken from the selection. It
        /// then inserts the entered name and notes through InsertDataInSelectedNode, which works
        /// out the parent again from the same selection. A null result is reported with an error
        /// box.
        /// </summary>
        private void NewCategoryPressed()
        {
            // This name is kept when nothing is selected, or when the selected node fits neither
            // test below.
            string categoryName = "NoneCategory";
            if (m_NodeSelected)
            {
                TreeNode currentNode = treeViewCode.SelectedNode;
                TreeNodeItem currentNodeItem = (TreeNodeItem)currentNode.Tag;
                // look if item is on first level or readonly
                if (currentNodeItem.LanguageState == "none" || currentNodeItem.ReadOnly)
                {
                    // A selected category suggests its own name.
                    categoryName = currentNodeItem.Name;
                }
                else if (currentNodeItem.ParentID != 0 &&
                    currentNodeItem.ReadOnly == false &&
                    currentNodeItem.ParentID != -1)
                {
                    // A selected item suggests the name of its parent category.
                    TreeNodeItem currentParentNodeItem = (TreeNodeItem)currentNode.Parent.Tag;
                    categoryName = currentParentNodeItem.Name;
                }
            }
            // m_Theme, m_ThemeAware, m_Spelling and m_SpellDictionary pass the skin, theme and spelling settings through to the dialog.
            CategoryForm dlg = new CategoryForm(m_Theme, m_ThemeAware, categoryName, m_Spelling, m_SpellDictionary);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                String newCategoryName = dlg.ItemName;
                String newCategoryNotes = dlg.Notes;

                // Check if the insertion was successful
                if (InsertDataInSelectedNode(newCategoryName, newCategoryNotes) == null)
				{
					MessageBox.Show(this, "Cannot save to database. Database error!", "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
            }
        }

        /// <summary>
        /// Opens the item dialog filled in with the editor's current margins, font, tab and indent
        /// settings and the category of the selection. It then inserts the new code item under the
        /// category chosen in the dialog. After a successful insert it rebuilds the tree, applies
        /// the chosen language when colouring is on, and selects the new item. Database failures
        /// show the same error box whether they return -1 or throw.
        /// </summary>
        private void NewItemPressed()
        {
            //get the current setttings
            bool oldIndicatorMarginValue = txtCode.IndicatorMarginVisible;
            bool oldLineNumberMarginValue = txtCode.LineNumberMarginVisible;
            bool oldSelectionMarginValue = txtCode.SelectionMarginVisible;
            bool oldStatusbarValue = txtCode.StatusBarVisible;
            bool oldgridlinesValue = txtCode.GridLinesVisible;
            Font oldfont = txtCode.Font;
            // Stays empty when the lookup below throws, for example when no node is selected and
            // SelectedNode is null; the empty catch swallows that exception.
            string oldCategory = "";
            try
            {
                TreeNode currentNode = treeViewCode.SelectedNode;
                TreeNodeItem currentNodeItem = (TreeNodeItem)currentNode.Tag;
                // look if item is on first level or readonly
                if (currentNodeItem.ParentID == 0 || currentNodeItem.ReadOnly == true)
                {
                    // A category or read-only item is itself the suggested category.
                    oldCategory = treeViewCode.SelectedNode.Text;
                }
                else if (currentNodeItem.ParentID == 0 || currentNodeItem.ReadOnly == true || currentNodeItem.ID == 0)
                {
                    // The first test already took ParentID 0 and read-only items, so this branch
                    // is reached only for an item whose ID is 0.
                    oldCategory = "NoneItem";
                }
                else
                {
                    // An ordinary item suggests its parent node's text.
                    oldCategory = treeViewCode.SelectedNode.Parent.Text;
                }
            }
            catch
            {
            }
            int oldTabSize = txtCode.TabSize;
            int oldIntent = txtCode.IndentSize;
            bool oldKeepTabs = txtCode.KeepTabs;
            string oldIntentting;
            // The indent type goes to the dialog as text, and any name other than None or Block is
            // passed as Smart.
            if (txtCode.IndentType.ToString() == "None")
            {
                oldIntentting = "None";
            }
            else if (txtCode.IndentType.ToString() == "Block")
            {
                oldIntentting = "Block";
            }
            else
            {
                oldIntentting = "Smart";
            }

            // The arguments are positional, so their order must match the ItemForm constructor.
            // The dialog also gets m_Categories for its category choice and currentLanguage as the
            // starting language.
            ItemForm dlg = new ItemForm(m_Categories, oldIndicatorMarginValue,
                                        oldLineNumberMarginValue, oldSelectionMarginValue,
                                        oldStatusbarValue, oldgridlinesValue, oldCategory, m_Theme, m_ThemeAware,
                                        currentLanguage, oldfont, oldTabSize, oldIntent,
                                        oldKeepTabs, oldIntentting, m_NewItemFromClipboard, m_SyntaxColoring,
                                        m_Spelling, m_SpellDictionary);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
				// m_NewItemFromClipboard is cleared once the dialog is confirmed.
				m_NewItemFromClipboard = false;
                // take the entered values
                string itemName = dlg.ItemName;
                string code = dlg.Code;
                string notes = dlg.Notes;
                // The dialog's "none" is stored as "na", both in currentLanguage and in the langdb
                // column.
                if (dlg.LangFromItemForm == "none")
                {
                    currentLanguage = "na";
                }
                else
                {
                    currentLanguage = dlg.LangFromItemForm;
                }
                // The parent ID of the new row comes from the category chosen in the dialog, not
                // from the tree selection.
                TreeNodeItem cat = dlg.Category;

                // Add the node to the DB
                TreeNode newNode = new TreeNode(itemName, 2, 3);
                m_MaxID++;
                TreeNodeItem item = new TreeNodeItem(m_MaxID, itemName, cat.ID);
                newNode.Tag = item;

                try
                {
                    // The column order is id, name, code, notes, readonly, langdb, author,
                    // parentid. The five ? marks map in order to name, code, notes, langdb and
                    // author, while id, readonly false and parentid are written as literals. For
                    // example, ID 43 in category 7 gives VALUES (43,?,?,?,false,?,?,7).
                    string sqlInsert = "INSERT INTO codeitems (id,name,code,notes,readonly,langdb,author,parentid)";
                    sqlInsert = sqlInsert + " VALUES (";
                    sqlInsert = sqlInsert + item.ID + ",";
                    sqlInsert = sqlInsert + "?,";
                    sqlInsert = sqlInsert + "?,";
                    sqlInsert = sqlInsert + "?,";
                    sqlInsert = sqlInsert + "false,";
                    sqlInsert = sqlInsert + "?,";
                    sqlInsert = sqlInsert + "?,";
                    sqlInsert = sqlInsert + cat.ID + ")";

                    OleDbCommand dbCommand = new OleDbCommand(sqlInsert, conn);
                    dbCommand.Parameters.AddWithValue("@name", item.Name ?? "");
                    dbCommand.Parameters.AddWithValue("@code", code ?? "");
                    dbCommand.Parameters.AddWithValue("@notes", notes ?? "");
                    dbCommand.Parameters.AddWithValue("@langdb", currentLanguage ?? "");
                    // The author column takes m_UserName, the same name WriteXmlSettings saves.
                    dbCommand.Parameters.AddWithValue("@author", m_UserName ?? "");
                    // execute the insert command
                    int retVal = dbCommand.ExecuteNonQuery();

                    if (retVal == -1)
                    {
                        MessageBox.Show(this, "Cannot save to database. Database error!", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // LoadTree rebuilds the tree first, so that SelectNodeById below can find the
                    // new row.
                    LoadTree();
                    // Syntaxcoloring if enabled
                    if (m_SyntaxColoring)
                    {
                        SetSyntaxLanguage(currentLanguage);
                    }
                    // select the inserted record
                    SelectNodeById(item.ID);
                }
                catch (Exception)
                {
                    MessageBox.Show(this, "Cannot save to database. Database error!", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Returns the first entry of categoryArray whose name equals itemName, ignoring case, or
        /// null when none does; for example "CSharp" matches a category named "csharp". Both
        /// strings are lower-cased using the current culture, and a null itemName or a null Name
        /// throws.
        /// </summary>
        private TreeNodeItem FindExistingCategory(ArrayList categoryArray, string itemName)
        {
            // Find the appropriate category from the existing categories
            for (int j = 0; j < categoryArray.Count; j++)
            {
                TreeNodeItem itemToCompare = (TreeNodeItem)categoryArray[j];
                if (itemToCompare.Name.ToLower() == itemName.ToLower())
                {
                    return itemToCompare;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Asks through ImportForm where to import from, then hands off to the single-file import
        /// or the folder import.
        /// </summary>
        private void OpenFilePressed()
        {
            ImportForm importDlg = new ImportForm();
			if (importDlg.ShowDialog() == DialogResult.OK)
			{
				// ImportFrom 1 imports from a plain XML file. Every other value imports every file
				// in a folder.
				int importFrom = importDlg.ImportFrom;
				if (importFrom == 1)
				{
					OpenReguralFile();
				}
				else
				{
					ImportFromFolder();
				}
			}
        }

        /// <summary>
        /// Imports one code item from an XML file the user picks. It reads the name, category,
        /// author and language attributes of the codekeeper element and the text of the code and
        /// notes elements. It then finds or creates the category, inserts the item under it and
        /// adds the item's node to the tree. Database errors and file or XML errors show separate
        /// messages, and the success message appears only after every step has finished.
        /// </summary>
        private void OpenReguralFile()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.CheckPathExists = true;
            // The first filter, All Files, is selected by default, so a file with any extension
            // can be opened.
            dlg.Filter = "All Files (*.*)|*.*|XML File|*.xml";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                XmlTextReader textReader = null;
                try
                {
                    // Opening or parsing the file can throw; both cases are handled by the outer
                    // catch, whose message names the file.
                    FileStream fs = new FileStream(dlg.FileName, FileMode.Open, FileAccess.Read);
                    StreamReader sw = new StreamReader(fs);

                    sw.BaseStream.Seek(0, SeekOrigin.Begin);
                    textReader = new XmlTextReader(sw);
                    // With no resolver, the reader does not load external DTDs or entities named
                    // in the file.
                    textReader.XmlResolver = null;

                    // Each field starts empty and keeps the last value read, so if an element
                    // occurs twice the later one wins, and a missing element leaves its field
                    // empty.
                    string category = "";
                    string author = "";
                    string name = "";
                    string code = "";
                    string notes = "";
                    string langDb = "";

                    //read xml file
                    while (textReader.Read())
                    {
                        XmlNodeType nType = textReader.NodeType;

                        if (nType == XmlNodeType.Element)
                        {
                            if (textReader.Name == "code")
                            {
                                // Moves to the node right after the start tag and takes its value,
                                // so the code must be the element's first content, as plain text
                                // or a CDATA section. The checks that follow then see that content
                                // node, whose empty name matches none of them.
                                textReader.Read();
                                code = textReader.Value;
                            }
                            if (textReader.Name == "notes")
                            {
                                textReader.Read();
                                notes = textReader.Value;
                            }
                            if (textReader.Name == "codekeeper")
                            {
                                // GetAttribute returns null for a missing attribute. A null
                                // category then makes FindExistingCategory throw, which ends in
                                // the import error message.
                                name = textReader.GetAttribute("name");
                                category = textReader.GetAttribute("category");
                                author = textReader.GetAttribute("author");
                                langDb = textReader.GetAttribute("langdb");
                            }
                        }
                    }

                    // check if category exists
                    TreeNodeItem categoryItem = FindExistingCategory(m_Categories, category);
                    // An unknown category is created through InsertDataInSelectedNode, so it is
                    // placed according to the current tree selection, and that call also reloads
                    // the tree.
                    if (categoryItem == null)
                    {
                        // create category and get object
                        categoryItem = InsertDataInSelectedNode(category, "");
                        if (categoryItem == null)
                        {
                            MessageBox.Show(this, "Cannot save to database. Database error!", "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }

                    // Add the node to the DB
                    TreeNode newNode = new TreeNode(name, 2, 3);
                    m_MaxID++;
                    // The item's parent is the category that was found or just created.
                    TreeNodeItem item = new TreeNodeItem(m_MaxID, name, categoryItem.ID);
                    newNode.Tag = item;
                    try
                    {
                        // This insert lists parentid before readonly. The literals follow that
                        // column order, and the parameters name, code, notes, langdb and author
                        // fill the ? marks in order.
                        string sqlInsert = "INSERT INTO codeitems (id,name,code,notes,parentid,readonly,langdb,author)";
                        sqlInsert = sqlInsert + " VALUES (";
                        sqlInsert = sqlInsert + item.ID + ",";
                        sqlInsert = sqlInsert + "?,";
                        sqlInsert = sqlInsert + "?,";
                        sqlInsert = sqlInsert + "?,";
                        sqlInsert = sqlInsert + categoryItem.ID + ",";
                        sqlInsert = sqlInsert + "false,";
                        sqlInsert = sqlInsert + "?,";
                        sqlInsert = sqlInsert + "?)";

                        OleDbCommand dbCommand = new OleDbCommand(sqlInsert, conn);
                        dbCommand.Parameters.AddWithValue("@name", item.Name ?? "");
                        dbCommand.Parameters.AddWithValue("@code", code ?? "");
                        dbCommand.Parameters.AddWithValue("@notes", notes ?? "");
                        dbCommand.Parameters.AddWithValue("@langdb", langDb ?? "");
                        dbCommand.Parameters.AddWithValue("@author", author ?? "");
                        // execute the insert command
                        int retVal = dbCommand.ExecuteNonQuery();

                        if (retVal == -1)
                        {
                            MessageBox.Show(this, "Cannot save to database. Database error!", "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        else
                        {
                            // add to tree, also under a category inside another one
                            TreeNode nodeX = FindNode(m_DatabaseNode, categoryItem.ID);
                            // The tree is not rebuilt here. The node is added under the category
                            // node found from m_DatabaseNode, and if none is found the item is
                            // stored in the database without a node being added now.
                            if (nodeX != null)
                            {
                                nodeX.Nodes.Add(newNode);
                            }
                        }
                    }
                    catch
                    {
                        MessageBox.Show(this, "Cannot save to database. Database error!", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // The inner catch covers only the insert and the tree update, so it shows
                        // the database error rather than the import error.
                        return;
                    }
                }
                catch
                {
                    MessageBox.Show("Could not import data from " + dlg.FileName, "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                finally
                {
                    // The finally block runs on every path, including the returns above, so the
                    // reader is closed whenever it was created.
                    if (textReader != null)
                    {
                        textReader.Close();
                    }
                }
                // Reached only when no catch block has returned.
                MessageBox.Show("Imported successfully!", "Imported",
                       MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
