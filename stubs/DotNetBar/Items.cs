// Stand-in for the DevComponents DotNetBar library: the items of bars and context menus. Each
// item keeps its state (Text, Tooltip, Enabled, Visible, Checked) and shows it on the WinForms
// ToolStrip items the manager built for it, so state set before the bars exist still shows.

using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	/// <summary>An item of a bar, a popup or a context menu.</summary>
	public class BaseItem
	{
		private string text = "";
		private string tooltip = "";
		private bool enabled = true;
		private bool visible = true;

		/// <summary>The ToolStrip items showing this item (more than one when a definition reuses it).</summary>
		internal readonly List<ToolStripItem> Views = new List<ToolStripItem>();
		internal bool BeginGroup;
		internal bool IsLabel;
		internal bool Spring;
		internal Keys Shortcut;

		public BaseItem()
		{
			this.SubItems = new BarItemCollection();
		}

		public string Name { get; set; }

		/// <summary>Items the library adds itself; the stand-in adds none.</summary>
		public bool SystemItem
		{
			get { return false; }
		}

		/// <summary>The direct children (the items of this item's popup).</summary>
		public BarItemCollection SubItems { get; private set; }

		public string Text
		{
			get { return this.text; }
			set { this.text = value ?? ""; this.Apply(); }
		}

		public string Tooltip
		{
			get { return this.tooltip; }
			set { this.tooltip = value ?? ""; this.Apply(); }
		}

		public bool Enabled
		{
			get { return this.enabled; }
			set { this.enabled = value; this.Apply(); }
		}

		public bool Visible
		{
			get { return this.visible; }
			set { this.visible = value; this.Apply(); }
		}

		/// <summary>Shows the state on the views.</summary>
		internal virtual void Apply()
		{
			foreach (ToolStripItem view in this.Views)
			{
				view.Text = this.text;
				if (!(view is ToolStripMenuItem))
				{
					view.ToolTipText = this.tooltip.Length > 0 ? this.tooltip : this.text.Replace("&", "");
				}
				view.Enabled = this.enabled;
				view.Visible = this.visible;
			}
		}
	}

	/// <summary>A clickable item (menu command, toolbar button) that can show a check mark.</summary>
	public class ButtonItem : BaseItem
	{
		private bool isChecked;

		public bool Checked
		{
			get { return this.isChecked; }
			set { this.isChecked = value; this.Apply(); }
		}

		internal override void Apply()
		{
			base.Apply();
			foreach (ToolStripItem view in this.Views)
			{
				ToolStripMenuItem menuItem = view as ToolStripMenuItem;
				if (menuItem != null)
				{
					menuItem.Checked = this.isChecked;
				}
				ToolStripButton button = view as ToolStripButton;
				if (button != null)
				{
					button.Checked = this.isChecked;
				}
			}
		}
	}

	/// <summary>A tab of a dock bar; its Control fills the tab.</summary>
	public class DockContainerItem : BaseItem
	{
		private Control control;
		internal TabPage Page;

		public Control Control
		{
			get { return this.control; }
			set { this.control = value; this.Apply(); }
		}

		internal override void Apply()
		{
			if (this.Page == null)
			{
				return;
			}
			this.Page.Text = this.Text;
			if (this.control != null && this.control.Parent != this.Page)
			{
				this.Page.Controls.Clear();
				this.control.Dock = DockStyle.Fill;
				this.Page.Controls.Add(this.control);
			}
		}
	}

	/// <summary>A context menu of the definition; its SubItems are the menu's items.</summary>
	internal class ContextMenuItem : BaseItem
	{
		internal ContextMenuStrip Strip;

		internal override void Apply()
		{
			if (this.Strip != null)
			{
				this.Strip.Enabled = this.Enabled;
			}
		}
	}

	/// <summary>Items by name (direct children only).</summary>
	public class BarItemCollection : IEnumerable
	{
		private readonly List<BaseItem> items = new List<BaseItem>();

		public int Count
		{
			get { return this.items.Count; }
		}

		public BaseItem this[string name]
		{
			get
			{
				BaseItem item = this.Find(name);
				if (item == null)
				{
					throw new KeyNotFoundException("DotNetBar item not found: " + name);
				}
				return item;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		internal void Add(BaseItem item)
		{
			this.items.Add(item);
		}

		internal BaseItem Find(string name)
		{
			foreach (BaseItem item in this.items)
			{
				if (item.Name == name)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>Searches these items and everything below them.</summary>
		internal BaseItem FindDeep(string name)
		{
			foreach (BaseItem item in this.items)
			{
				if (item.Name == name)
				{
					return item;
				}
				BaseItem found = item.SubItems.FindDeep(name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}

	/// <summary>The manager's context menus by name.</summary>
	public class ContextMenuCollection
	{
		internal readonly List<BaseItem> Menus = new List<BaseItem>();

		public BaseItem this[string name]
		{
			get
			{
				foreach (BaseItem menu in this.Menus)
				{
					if (menu.Name == name)
					{
						return menu;
					}
				}
				throw new KeyNotFoundException("DotNetBar context menu not found: " + name);
			}
		}
	}

	/// <summary>The shortcuts the manager dispatches itself (kept as state).</summary>
	public class ShortcutsCollection
	{
		private readonly List<eShortcut> shortcuts = new List<eShortcut>();

		public void Add(eShortcut shortcut)
		{
			this.shortcuts.Add(shortcut);
		}
	}
}
