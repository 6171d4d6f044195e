using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO.IsolatedStorage;
using Microsoft.Win32;

namespace CodeKeeper.NET
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// While a drag passes over the tree, this scrolls near the edges and highlights the node
		/// under the cursor, remembering it in m_HighlightNode so the previous highlight can be undone.
		/// </summary>
		private void	tvwCategory_DragOver(object sender, DragEventArgs e)
		{
			// Compute drag position
			Point formP = treeViewCode.PointToClient(new Point(e.X,e.Y));
 
			// Get drop node
			TreeNode	dropNode = this.treeViewCode.GetNodeAt(formP);
			if (dropNode != null)
			{
				// Within 23 pixels of the bottom edge the next visible node is brought into view,
				// so holding the cursor there keeps scrolling down.
				if (formP.Y >= this.treeViewCode.Height - 23) 
				{        
					if (dropNode.NextVisibleNode != null)
						dropNode.NextVisibleNode.EnsureVisible();
				}
				else 
				{
					// Within 15 pixels of the top edge the previous visible node is brought into
					// view, scrolling upward.
					if (formP.Y <= 15)
					{
						if (dropNode.PrevVisibleNode != null)
							dropNode.PrevVisibleNode.EnsureVisible();
					}
				}
				// When the drop is not allowed, the last highlighted node goes back to the tree's
				// own colours, but m_HighlightNode keeps pointing at it.
				if (e.Effect == DragDropEffects.None)
				{
					if (m_HighlightNode != null)
					{
						m_HighlightNode.BackColor = treeViewCode.BackColor;
						m_HighlightNode.ForeColor = treeViewCode.ForeColor;
					}
				}
				else
				{
					// Colours change only when the cursor reaches a different node, so repeated
					// DragOver events on one node cost nothing.
					if (dropNode != m_HighlightNode)
					{
						if (m_HighlightNode != null)
						{
							m_HighlightNode.BackColor = treeViewCode.BackColor;
							m_HighlightNode.ForeColor = treeViewCode.ForeColor;
						}
						m_HighlightNode = dropNode;
						m_HighlightNode.BackColor = Color.Cyan;
						m_HighlightNode.ForeColor = Color.Black;
					}
				}
			}
		}


		/// <summary>
		/// Chooses the move from the ReadOnly flags and ParentID values of the dragged and target
		/// nodes; only the first matching branch runs, so the order of the tests matters. ReadOnly
		/// true is treated as a category and false as an item.
		/// </summary>
		private void	tvwCategory_DragDrop(object sender, DragEventArgs e)
		{
			Point formP = treeViewCode.PointToClient(new Point(e.X,e.Y));
			TreeNode dropNode = this.treeViewCode.GetNodeAt(formP);
			// Only a TreeNode payload is handled; drops of any other data are ignored.
			if(dropNode != null && e.Data.GetDataPresent(typeof(TreeNode)))
			{
				TreeNode dragNode = (TreeNode) e.Data.GetData(typeof(TreeNode));
				TreeNodeItem tni_drag = (TreeNodeItem)dragNode.Tag;
				TreeNodeItem tni_drop = (TreeNodeItem)dropNode.Tag;
				// Null when the drop node is at the top level; branches that name tni_dropParent
				// rely on the drop node having a parent.
				TreeNodeItem tni_dropParent = dropNode.Parent != null ? (TreeNodeItem)dropNode.Parent.Tag : null;
				try
				{
					// A ParentID of -1 on the drop node marks the root and 0 marks the top level;
					// the name test stops a category being dropped onto one with the same name.
					if(tni_drop.ReadOnly == true && tni_drag.ReadOnly == true && tni_drop.ParentID != -1 && tni_drop.Name != tni_drag.Name)
					{
						// When m_ConfirmTreeDrag is set, every move first asks the user to confirm; otherwise it
						// runs at once.
						if(m_ConfirmTreeDrag)
						{
							DialogResult result = MessageBox.Show(this, "Are you sure you want to move this category and all its items to " + tni_drop.Name + "?","Move Category", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
							if(result == DialogResult.OK)
								MoveNodeAsCategory(tni_drop, tni_drag, dropNode, dragNode);
						}
						else
							MoveNodeAsCategory(tni_drop, tni_drag, dropNode, dragNode);
					}
					//Move item to category (unlocked category)
					else if(tni_drop.ReadOnly == false && tni_drag.ReadOnly == false && tni_drop.ParentID !=-1 && tni_drop.ParentID != 0 && tni_drag.ParentID != -1)
					{
						if(m_ConfirmTreeDrag)
						{
							DialogResult result = MessageBox.Show(this, "Are you sure you want to move this item to " + tni_dropParent.Name + "?","Move Item", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
							if(result == DialogResult.OK)
								MoveNode(tni_dropParent, tni_drag, dropNode, dragNode);
						}
						else
							MoveNode(tni_dropParent, tni_drag, dropNode, dragNode);
					}
					//Move item to root (unlocked item)
					else if(tni_drop.ReadOnly == false && tni_drag.ReadOnly == false && tni_drop.ParentID == 0 && tni_drag.ParentID != -1)
					{
						if(m_ConfirmTreeDrag)
						{
							DialogResult result = MessageBox.Show(this, "Are you sure you want to move this item to " + tni_drop.Name + "?","Move Item", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
							if(result == DialogResult.OK)
								MoveNode(tni_drop, tni_drag, dropNode, dragNode);
						}
						else
							MoveNode(tni_drop, tni_drag, dropNode, dragNode);
										
					}
					//Move locked category to another locked category (and its items)
					else if(tni_drop.ReadOnly == false && tni_drag.ReadOnly == true && tni_drop.ParentID == 0 && tni_drop.Name != tni_drag.Name)
					{
						if(m_ConfirmTreeDrag)
						{
							DialogResult result = MessageBox.Show(this, "Are you sure you want to move this category and all its items to " + tni_drop.Name + "?","Move Category", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
							if(result == DialogResult.OK)
								MoveNodeAsCategory(tni_drop, tni_drag, dropNode, dragNode);
						}
						else
							MoveNodeAsCategory(tni_drop, tni_drag, dropNode, dragNode);
										
					}
						//Move locked category into locked one  (and its items)
					else if(tni_drop.ReadOnly == false && tni_drag.ReadOnly == true && tni_drop.ParentID != -1)
					{
						if(m_ConfirmTreeDrag)
						{
							DialogResult result = MessageBox.Show(this, "Are you sure you want to move this category and all its items to " + tni_dropParent.Name + "?","Move Category", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
							if(result == DialogResult.OK)
								MoveNodeAsCategory(tni_dropParent, tni_drag, dropNode, dragNode);
						}
						else
							MoveNodeAsCategory(tni_dropParent, tni_drag, dropNode, dragNode);
									
					}
					//Move an item (unlocked) to root 
					else if(tni_drop.ReadOnly == true && tni_drag.ReadOnly == false && tni_drop.ParentID != -1 && tni_drag.ParentID != 0 && tni_drag.ParentID != -1)
					{
						if(m_ConfirmTreeDrag)
						{
							DialogResult result = MessageBox.Show(this, "Are you sure you want to move this item to " + tni_drop.Name + "?","Move Item", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
							if(result == DialogResult.OK)
								MoveNode(tni_drop, tni_drag, dropNode, dragNode);
						}
						else
							MoveNode(tni_drop, tni_drag, dropNode, dragNode);
					}
					//Move an item (unlocked) into the category (unlocked)
					else if(tni_drop.ReadOnly == true && tni_drag.ReadOnly == false && tni_drop.ParentID != -1 &&   tni_drag.ParentID == 0)
					{
						if(m_ConfirmTreeDrag)
						{
							DialogResult result = MessageBox.Show(this, "Are you sure you want to move this item to " + tni_drop.Name + "?","Move Item", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
							if(result == DialogResult.OK)
								MoveNode(tni_drop, tni_drag, dropNode, dragNode);
						}
						else
							MoveNode(tni_drop, tni_drag, dropNode, dragNode);
					}
					//Move locked category to root
					else if(tni_drop.ParentID == -1 && tni_drag.ReadOnly == true)
					{
						if(m_ConfirmTreeDrag)
						{
							DialogResult result = MessageBox.Show(this, "Are you sure you want to move this category and all its items to root?","Move Category", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
							if(result == DialogResult.OK)
								MoveNodeToRoot(tni_drag, dropNode, dragNode);
						}
						else
							MoveNodeToRoot(tni_drag, dropNode, dragNode);
					}
					//Move an item to root
					else if(tni_drop.ParentID == -1 && tni_drag.ReadOnly == false)
						MessageBox.Show(this, "You can move only categories to root!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch
				{
					MessageBox.Show(this, "Cannot save to database. Database error!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// A right click gives focus back to txtFloat, so a context menu acts on that control.
		/// </summary>
		private void	MaintainFocus(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
				txtFloat.Focus();
		}

		private void	MaintainFocusOutput(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
				txtNotes.Focus();
		}

		/// <summary>
		/// A right click selects the node under the cursor first, so a context menu acts on the
		/// clicked node instead of the previous selection.
		/// </summary>
		private void	MaintainFocusTreeview(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				//This code select the item that has been right clicked

                TreeNode tn;
				tn = this.treeViewCode.GetNodeAt(e.X, e.Y);

				if (tn != null) 
				{
                    this.treeViewCode.SelectedNode = tn;
				}

			}
		}

		/// <summary>
		/// One-shot: the timer stops on its first tick, and the body does work only when m_ResetCode has
		/// been set.
		/// </summary>
		private void timer_Tick(object sender, System.EventArgs e)
		{
			timer.Stop();
			if(m_ResetCode == true)
			{
				m_ResetCode = false;
				// Toggling twice leaves txtFloatSplitter in the same state while forcing it to lay out again.
				if(txtFloatSplitter.IsCollapsed == true)
				{
					txtFloatSplitter.ToggleState();
					txtFloatSplitter.ToggleState();
				}
				if(m_SplitterOpen == true)
				{
					txtFloatSplitter.ToggleState();
					m_SplitterOpen = false;
				}
				// m_RTFText is loaded as RTF; if that fails it is shown as plain text.
				try
				{
					txtFloat.Load(m_RTFText, TXTextControl.StringStreamType.RichTextFormat);
				}
				catch
				{
					txtFloat.Text = m_RTFText;
				}
			}
		}

		/// <summary>
		/// Sorts ListView rows by the text in one column, using culture-sensitive string
		/// comparison.
		/// </summary>
		public class ListViewComparer : IComparer
		{
			public enum EnumSortOrder:int
			{
				Ascending=0,
				Descending=1
			}

			public EnumSortOrder SortOrder;
			public int SortColumn;

			public ListViewComparer(int WhichSortColumn, EnumSortOrder WhichOrder)
			{
				SortColumn = WhichSortColumn;
				SortOrder = WhichOrder;
			}

			public int Compare(object item1, object item2)
			{
				string string1, string2;
				ListViewItem Listitem1 = (ListViewItem)item1;
				ListViewItem Listitem2 = (ListViewItem)item2;
				if (SortColumn == 0)
				{
					string1 = Listitem1.Text;
					string2 = Listitem2.Text;
				}
				else
				{
					// SortColumn must be below the SubItems count of both items, or the indexer
					// throws.
					string1 = Listitem1.SubItems[SortColumn].Text;
					string2 = Listitem2.SubItems[SortColumn].Text;
				}
 
				// Descending order simply flips the sign of the comparison; equal strings give 0
				// in either order.
				if (String.Compare(string1, string2) == 0)
				{
					return 0;
				}
 
				if (String.Compare(string1, string2) > 0)
				{
					if (SortOrder == EnumSortOrder.Ascending)
						return 1;
					else
						return -1;
				}
 
				if (String.Compare(string1, string2) < 0)
				{
					if (SortOrder == EnumSortOrder.Descending)
						return 1;
					else
						return -1;
				}
				return 0;
			}
		}
	}
}
