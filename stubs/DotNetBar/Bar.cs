// Stand-in for the DevComponents DotNetBar library: a bar (menu bar, toolbar, status bar or dock
// bar with tabs) as the manager built it from the definition, and the manager's list of bars.

using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public class Bar
	{
		private bool visible = true;
		private int selectedDockTab;

		/// <summary>Menu, Toolbar, Status or Dock (the definition's Type).</summary>
		internal string Type;
		/// <summary>Top, Bottom, Left or Right: the dock site the bar sits in.</summary>
		internal string Dock;
		/// <summary>Height (or width) of a dock bar.</summary>
		internal int Size;
		/// <summary>The control showing the bar (a ToolStrip, or a panel with tabs for a dock bar).</summary>
		internal Control View;
		internal TabControl Tabs;
		internal DotNetBarManager Manager;

		internal Bar()
		{
			this.Items = new BarItemCollection();
		}

		public string Name { get; internal set; }

		public string Text { get; internal set; }

		/// <summary>The direct children of the bar.</summary>
		public BarItemCollection Items { get; private set; }

		public bool Visible
		{
			get { return this.visible; }
			set
			{
				this.visible = value;
				if (this.View != null)
				{
					this.View.Visible = value;
					this.Manager.FitSites();
				}
			}
		}

		public bool AutoHide { get; set; }

		public bool ThemeAware { get; set; }

		/// <summary>The tab shown by a dock bar.</summary>
		public int SelectedDockTab
		{
			get { return this.selectedDockTab; }
			set
			{
				this.selectedDockTab = value;
				if (this.Tabs != null && value >= 0 && value < this.Tabs.TabCount)
				{
					this.Tabs.SelectedIndex = value;
				}
			}
		}

		/// <summary>Searches the bar's items and everything below them; null when not found.</summary>
		public BaseItem GetItem(string name)
		{
			return this.Items.FindDeep(name);
		}

		public void RecalcLayout()
		{
			if (this.View != null)
			{
				this.View.PerformLayout();
				this.Manager.FitSites();
			}
		}
	}

	/// <summary>The manager's bars, by name or in definition order.</summary>
	public class BarCollection : IEnumerable
	{
		internal readonly List<Bar> List = new List<Bar>();

		public Bar this[string name]
		{
			get
			{
				foreach (Bar bar in this.List)
				{
					if (bar.Name == name)
					{
						return bar;
					}
				}
				throw new KeyNotFoundException("DotNetBar bar not found: " + name);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return this.List.GetEnumerator();
		}
	}
}
