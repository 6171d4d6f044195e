// Stand-in for the DevComponents DotNetBar library: DotNetBarManager reads the form's bar
// definition (an XML file compiled into the form's assembly under the name DefinitionName) and
// builds plain WinForms menus, toolbars, a status strip, a dock panel with tabs and context menus
// from it in the form's dock sites.
//
// Definition format:
//   <DotNetBar>
//     <Bar Name=".." Text=".." Type="Menu|Toolbar|Status|Dock" Dock="Top|Bottom|Left|Right" [Size="150"] [Visible="false"]>
//       <Button Name=".." Text=".." [Tooltip=".."] [Shortcut="Ctrl+O"] [BeginGroup="true"]
//               [Enabled="false"] [Visible="false"] [Checked="true"]> sub-items (a popup) </Button>
//       <Label Name=".." Text=".." [Spring="true"] />
//       <DockContainer Name=".." Text=".." />      (a tab of a Dock bar)
//       <Ref Name=".." />                          (shows an item defined earlier here as well)
//     </Bar>
//     <ContextMenu Name=".."> items </ContextMenu>
//   </DotNetBar>

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace DevComponents.DotNetBar
{
	public class DotNetBarManager : Component
	{
		private Form parentForm;
		private eDotNetBarStyle style = eDotNetBarStyle.Office2003;
		private BarCollection bars;
		private ContextMenuCollection contextMenus;
		private bool built;
		private ContextMenuStrip barsMenu;
		private readonly Dictionary<Control, string> contextMenuRequests = new Dictionary<Control, string>();

		public DotNetBarManager(IContainer container)
		{
			if (container != null)
			{
				container.Add(this);
			}
			this.AutoDispatchShortcuts = new ShortcutsCollection();
		}

		/// <summary>Raised with the clicked BaseItem as sender.</summary>
		public event EventHandler ItemClick;

		/// <summary>Raised before a menu, a submenu or a context menu opens (sender: its item).</summary>
		public event EventHandler PopupShowing;

		/// <summary>Raised once per DockContainerItem (the sender), which the handler fills.</summary>
		public event EventHandler ContainerLoadControl;

		/// <summary>Raised once the bars are built.</summary>
		public event EventHandler DefinitionLoaded;

		public bool AllowUserBarCustomize { get; set; }

		public ShortcutsCollection AutoDispatchShortcuts { get; private set; }

		public DockSite TopDockSite { get; set; }

		public DockSite BottomDockSite { get; set; }

		public DockSite LeftDockSite { get; set; }

		public DockSite RightDockSite { get; set; }

		/// <summary>The manifest resource name of the definition; it is read on first use.</summary>
		public string DefinitionName { get; set; }

		public ImageList Images { get; set; }

		/// <summary>The bars are built when this form loads, before the form's own Load handlers.</summary>
		public Form ParentForm
		{
			get { return this.parentForm; }
			set
			{
				if (this.parentForm != null)
				{
					this.parentForm.Load -= this.ParentForm_Load;
				}
				this.parentForm = value;
				if (value != null)
				{
					value.Load += this.ParentForm_Load;
				}
			}
		}

		public eDotNetBarStyle Style
		{
			get { return this.style; }
			set { this.style = value; this.ApplyStyle(); }
		}

		/// <summary>No system theme is drawn by the stand-in.</summary>
		public bool IsThemeActive
		{
			get { return false; }
		}

		public BarCollection Bars
		{
			get { this.EnsureLoaded(); return this.bars; }
		}

		public ContextMenuCollection ContextMenus
		{
			get { this.EnsureLoaded(); return this.contextMenus; }
		}

		/// <summary>Searches every bar (then the context menus); null when not found.</summary>
		public BaseItem GetItem(string name)
		{
			this.EnsureLoaded();
			foreach (Bar bar in this.bars.List)
			{
				BaseItem item = bar.GetItem(name);
				if (item != null)
				{
					return item;
				}
			}
			foreach (BaseItem menu in this.contextMenus.Menus)
			{
				BaseItem item = menu.SubItems.FindDeep(name);
				if (item != null)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>Gives the control the named context menu, now or when the menus are built.</summary>
		public void SetContextMenuEx(Control control, string name)
		{
			this.contextMenuRequests[control] = name;
			if (this.built)
			{
				this.AttachContextMenu(control, name);
			}
		}

		/// <summary>Writes which bars are shown (and the dock bars' state) to an XML file.</summary>
		public void SaveLayout(string path)
		{
			this.EnsureLoaded();
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("DotNetBarLayout");
			doc.AppendChild(root);
			foreach (Bar bar in this.bars.List)
			{
				XmlElement element = doc.CreateElement("Bar");
				element.SetAttribute("Name", bar.Name);
				element.SetAttribute("Visible", bar.Visible ? "true" : "false");
				if (bar.Type == "Dock")
				{
					element.SetAttribute("AutoHide", bar.AutoHide ? "true" : "false");
					element.SetAttribute("SelectedDockTab", bar.SelectedDockTab.ToString());
				}
				root.AppendChild(element);
			}
			doc.Save(path);
		}

		/// <summary>Reads a file written by SaveLayout; throws when the file is missing or bad.</summary>
		public void LoadLayout(string path)
		{
			this.EnsureLoaded();
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				Bar bar = element == null ? null : this.bars.List.Find(b => b.Name == element.GetAttribute("Name"));
				if (bar == null)
				{
					continue;
				}
				bar.Visible = element.GetAttribute("Visible") != "false";
				bar.AutoHide = element.GetAttribute("AutoHide") == "true";
				int tab;
				if (int.TryParse(element.GetAttribute("SelectedDockTab"), out tab))
				{
					bar.SelectedDockTab = tab;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.contextMenus != null)
			{
				foreach (ContextMenuItem menu in this.contextMenus.Menus)
				{
					if (menu.Strip != null)
					{
						menu.Strip.Dispose();
					}
				}
				if (this.barsMenu != null)
				{
					this.barsMenu.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Reading the definition

		/// <summary>Reads the definition into bars and items (no UI) the first time it is needed.</summary>
		private void EnsureLoaded()
		{
			if (this.bars != null)
			{
				return;
			}
			Assembly assembly = this.parentForm != null ? this.parentForm.GetType().Assembly : Assembly.GetEntryAssembly();
			XmlDocument doc = new XmlDocument();
			using (Stream stream = this.DefinitionName == null ? null : assembly.GetManifestResourceStream(this.DefinitionName))
			{
				if (stream == null)
				{
					throw new InvalidOperationException("Bar definition '" + this.DefinitionName + "' is not a resource of " + assembly.GetName().Name);
				}
				doc.Load(stream);
			}
			this.bars = new BarCollection();
			this.contextMenus = new ContextMenuCollection();
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element == null)
				{
					continue;
				}
				if (element.Name == "Bar")
				{
					Bar bar = new Bar();
					bar.Manager = this;
					bar.Name = element.GetAttribute("Name");
					bar.Text = element.GetAttribute("Text");
					bar.Type = element.GetAttribute("Type");
					bar.Dock = element.GetAttribute("Dock");
					int.TryParse(element.GetAttribute("Size"), out bar.Size);
					bar.Visible = element.GetAttribute("Visible") != "false";
					this.bars.List.Add(bar);
					this.ReadItems(element, bar.Items);
				}
				else if (element.Name == "ContextMenu")
				{
					ContextMenuItem menu = new ContextMenuItem();
					menu.Name = element.GetAttribute("Name");
					this.contextMenus.Menus.Add(menu);
					this.ReadItems(element, menu.SubItems);
				}
			}
		}

		private void ReadItems(XmlElement parent, BarItemCollection into)
		{
			foreach (XmlNode node in parent.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element == null)
				{
					continue;
				}
				BaseItem item;
				switch (element.Name)
				{
					case "Button":
						item = new ButtonItem();
						((ButtonItem)item).Checked = element.GetAttribute("Checked") == "true";
						break;
					case "Label":
						item = new BaseItem();
						item.IsLabel = true;
						break;
					case "DockContainer":
						item = new DockContainerItem();
						break;
					case "Ref":
						item = this.GetItem(element.GetAttribute("Name"));
						if (item == null)
						{
							throw new InvalidOperationException("Bar definition: Ref to an unknown item " + element.GetAttribute("Name"));
						}
						into.Add(item);
						continue;
					default:
						throw new InvalidOperationException("Bar definition: unknown element " + element.Name);
				}
				item.Name = element.GetAttribute("Name");
				item.Text = element.GetAttribute("Text");
				item.Tooltip = element.GetAttribute("Tooltip");
				item.Enabled = element.GetAttribute("Enabled") != "false";
				item.Visible = element.GetAttribute("Visible") != "false";
				item.BeginGroup = element.GetAttribute("BeginGroup") == "true";
				item.Spring = element.GetAttribute("Spring") == "true";
				item.Shortcut = ParseKeys(element.GetAttribute("Shortcut"));
				this.ReadItems(element, item.SubItems);
				into.Add(item);
			}
		}

		/// <summary>"Ctrl+Shift+N", "F1", "Alt+Left" to Keys.</summary>
		private static Keys ParseKeys(string text)
		{
			Keys keys = Keys.None;
			if (string.IsNullOrEmpty(text))
			{
				return keys;
			}
			foreach (string part in text.Split('+'))
			{
				switch (part)
				{
					case "Ctrl": keys |= Keys.Control; break;
					case "Shift": keys |= Keys.Shift; break;
					case "Alt": keys |= Keys.Alt; break;
					default: keys |= (Keys)Enum.Parse(typeof(Keys), part, true); break;
				}
			}
			return keys;
		}

		#endregion

		#region Building the UI

		private void ParentForm_Load(object sender, EventArgs e)
		{
			if (this.built)
			{
				return;
			}
			this.EnsureLoaded();
			this.built = true;
			this.parentForm.SuspendLayout();

			// A right-click menu on the bars and dock sites lists the bars with check marks.
			this.barsMenu = new ContextMenuStrip();
			foreach (Bar bar in this.bars.List)
			{
				ToolStripMenuItem toggle = new ToolStripMenuItem(string.IsNullOrEmpty(bar.Text) ? bar.Name : bar.Text);
				toggle.Tag = bar;
				toggle.Click += delegate(object s, EventArgs a) { Bar b = (Bar)((ToolStripItem)s).Tag; b.Visible = !b.Visible; };
				this.barsMenu.Items.Add(toggle);
			}
			this.barsMenu.Opening += delegate
			{
				foreach (ToolStripMenuItem toggle in this.barsMenu.Items)
				{
					toggle.Checked = ((Bar)toggle.Tag).Visible;
				}
			};

			foreach (Bar bar in this.bars.List)
			{
				this.BuildBar(bar);
			}
			// Within a site the bars stack in definition order (top to bottom, left to right); the
			// last control added is docked first, so they are added in reverse.
			for (int i = this.bars.List.Count - 1; i >= 0; i--)
			{
				Bar bar = this.bars.List[i];
				DockSite site = this.SiteOf(bar);
				if (site == null)
				{
					continue;
				}
				// A status bar sits at the bottom of its site (Mono springs status labels only there).
				bar.View.Dock = site == this.LeftDockSite || site == this.RightDockSite ? DockStyle.Left
					: bar.Type == "Status" ? DockStyle.Bottom : DockStyle.Top;
				site.Controls.Add(bar.View);
				site.ContextMenuStrip = this.barsMenu;
				if (bar.View is MenuStrip && this.parentForm.MainMenuStrip == null)
				{
					this.parentForm.MainMenuStrip = (MenuStrip)bar.View;
				}
			}

			foreach (ContextMenuItem menu in this.contextMenus.Menus)
			{
				ContextMenuItem current = menu;
				menu.Strip = new ContextMenuStrip();
				this.BuildItems(menu.SubItems, menu.Strip.Items, "Menu");
				menu.Strip.Opening += delegate(object s, CancelEventArgs a)
				{
					this.OnPopupShowing(current);
					// A disabled context menu does not open.
					if (!current.Enabled)
					{
						a.Cancel = true;
					}
				};
				menu.Apply();
			}
			foreach (KeyValuePair<Control, string> request in this.contextMenuRequests)
			{
				this.AttachContextMenu(request.Key, request.Value);
			}

			this.ApplyStyle();
			this.FitSites();
			this.parentForm.ResumeLayout(true);

			foreach (Bar bar in this.bars.List)
			{
				foreach (BaseItem item in bar.Items)
				{
					if (item is DockContainerItem && this.ContainerLoadControl != null)
					{
						this.ContainerLoadControl(item, EventArgs.Empty);
					}
				}
			}
			if (this.DefinitionLoaded != null)
			{
				this.DefinitionLoaded(this, EventArgs.Empty);
			}
		}

		private void BuildBar(Bar bar)
		{
			if (bar.Type == "Dock")
			{
				this.BuildDockBar(bar);
				return;
			}
			ToolStrip strip;
			if (bar.Type == "Menu")
			{
				strip = new MenuStrip();
				this.BuildItems(bar.Items, strip.Items, "Menu");
			}
			else if (bar.Type == "Status")
			{
				strip = new StatusStrip();
				((StatusStrip)strip).SizingGrip = false;
				this.BuildItems(bar.Items, strip.Items, "Status");
			}
			else
			{
				strip = new BarStrip();
				strip.GripStyle = ToolStripGripStyle.Hidden;
				this.BuildItems(bar.Items, strip.Items, "Toolbar");
			}
			strip.Name = bar.Name;
			strip.ContextMenuStrip = this.barsMenu;
			strip.Visible = bar.Visible;
			strip.SizeChanged += delegate { this.FitSites(); };
			bar.View = strip;
		}

		/// <summary>A panel with a caption, a close button and a tab per DockContainerItem.</summary>
		private void BuildDockBar(Bar bar)
		{
			Panel panel = new Panel();
			panel.Name = bar.Name;
			panel.Height = bar.Size > 0 ? bar.Size : 150;
			panel.Width = bar.Size > 0 ? bar.Size : 150;
			Panel header = new Panel();
			header.Dock = DockStyle.Top;
			header.Height = 24;
			Label caption = new Label();
			caption.Dock = DockStyle.Fill;
			caption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			caption.Text = bar.Text;
			Button close = new Button();
			close.Dock = DockStyle.Right;
			close.Width = 24;
			close.Text = "x";
			close.Click += delegate { bar.Visible = false; };
			header.Controls.Add(caption);
			header.Controls.Add(close);
			header.ContextMenuStrip = this.barsMenu;

			TabControl tabs = new TabControl();
			tabs.Dock = DockStyle.Fill;
			tabs.Alignment = TabAlignment.Bottom;
			foreach (BaseItem item in bar.Items)
			{
				DockContainerItem container = item as DockContainerItem;
				if (container != null)
				{
					container.Page = new TabPage(container.Text);
					tabs.TabPages.Add(container.Page);
					container.Apply();
				}
			}
			tabs.SelectedIndexChanged += delegate
			{
				bar.SelectedDockTab = tabs.SelectedIndex;
				caption.Text = tabs.SelectedTab != null ? tabs.SelectedTab.Text : bar.Text;
			};
			panel.Controls.Add(tabs);
			panel.Controls.Add(header);
			panel.Visible = bar.Visible;
			bar.Tabs = tabs;
			bar.View = panel;
			bar.SelectedDockTab = bar.SelectedDockTab;
			if (tabs.SelectedTab != null)
			{
				caption.Text = tabs.SelectedTab.Text;
			}
		}

		/// <summary>Builds views for items: kind is Menu (menu items), Toolbar or Status.</summary>
		private void BuildItems(BarItemCollection items, ToolStripItemCollection into, string kind)
		{
			foreach (BaseItem item in items)
			{
				if (item.BeginGroup && into.Count > 0)
				{
					into.Add(new ToolStripSeparator());
				}
				ToolStripItem view;
				if (kind == "Status")
				{
					ToolStripStatusLabel label = new ToolStripStatusLabel();
					label.Spring = item.Spring;
					label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
					view = label;
				}
				else if (item.IsLabel)
				{
					view = new ToolStripLabel();
				}
				else if (kind == "Toolbar" && item.SubItems.Count == 0)
				{
					view = new ToolStripButton();
				}
				else if (kind == "Toolbar")
				{
					ToolStripDropDownButton dropDown = new ToolStripDropDownButton();
					this.BuildItems(item.SubItems, dropDown.DropDownItems, "Menu");
					this.HookPopup(dropDown, item);
					view = dropDown;
				}
				else
				{
					ToolStripMenuItem menuItem = new ToolStripMenuItem();
					if (item.Shortcut != Keys.None)
					{
						menuItem.ShortcutKeys = item.Shortcut;
					}
					if (item.SubItems.Count > 0)
					{
						this.BuildItems(item.SubItems, menuItem.DropDownItems, "Menu");
						this.HookPopup(menuItem, item);
					}
					view = menuItem;
				}
				view.Name = item.Name;
				view.Tag = item;
				if (item.SubItems.Count == 0 && !item.IsLabel)
				{
					view.Click += this.View_Click;
				}
				item.Views.Add(view);
				into.Add(view);
				item.Apply();
			}
		}

		private void HookPopup(ToolStripDropDownItem view, BaseItem item)
		{
			view.DropDownOpening += delegate { this.OnPopupShowing(item); };
		}

		private void View_Click(object sender, EventArgs e)
		{
			// Mono leaves a toolbar's overflow open while the clicked command runs (and its dialogs).
			ToolStripItem top = (ToolStripItem)sender;
			while (top.Owner is ToolStripDropDown && ((ToolStripDropDown)top.Owner).OwnerItem != null)
			{
				top = ((ToolStripDropDown)top.Owner).OwnerItem;
			}
			if (top.IsOnOverflow)
			{
				top.Owner.OverflowButton.HideDropDown();
			}
			BaseItem item = ((ToolStripItem)sender).Tag as BaseItem;
			if (item != null && this.ItemClick != null)
			{
				this.ItemClick(item, EventArgs.Empty);
			}
		}

		private void OnPopupShowing(BaseItem item)
		{
			if (this.PopupShowing != null)
			{
				this.PopupShowing(item, EventArgs.Empty);
			}
		}

		private void AttachContextMenu(Control control, string name)
		{
			foreach (ContextMenuItem menu in this.contextMenus.Menus)
			{
				if (menu.Name == name)
				{
					control.ContextMenuStrip = menu.Strip;
					return;
				}
			}
			control.ContextMenuStrip = null;
		}

		private DockSite SiteOf(Bar bar)
		{
			switch (bar.Dock)
			{
				case "Bottom": return this.BottomDockSite;
				case "Left": return this.LeftDockSite;
				case "Right": return this.RightDockSite;
				default: return this.TopDockSite;
			}
		}

		/// <summary>Sizes each dock site to the bars shown in it.</summary>
		internal void FitSites()
		{
			if (!this.built)
			{
				return;
			}
			foreach (DockSite site in new DockSite[] { this.TopDockSite, this.BottomDockSite, this.LeftDockSite, this.RightDockSite })
			{
				if (site == null || site.IsDisposed)
				{
					continue;
				}
				bool vertical = site == this.LeftDockSite || site == this.RightDockSite;
				int size = 0;
				foreach (Bar bar in this.bars.List)
				{
					if (bar.Visible && bar.View != null && this.SiteOf(bar) == site)
					{
						size += vertical ? bar.View.Width : bar.View.Height;
					}
				}
				if (vertical)
				{
					site.Width = size;
				}
				else
				{
					site.Height = size;
				}
			}
		}

		/// <summary>Office 2000 draws the bars the system way, the other styles the professional way.</summary>
		private void ApplyStyle()
		{
			if (!this.built)
			{
				return;
			}
			ToolStripRenderMode mode = this.style == eDotNetBarStyle.Office2000 ? ToolStripRenderMode.System : ToolStripRenderMode.Professional;
			foreach (Bar bar in this.bars.List)
			{
				ToolStrip strip = bar.View as ToolStrip;
				if (strip != null)
				{
					strip.RenderMode = mode;
				}
			}
		}

		#endregion
	}

	/// <summary>A toolbar laid out twice: Mono puts an item coming back from the overflow in place only on the second pass.</summary>
	internal class BarStrip : ToolStrip
	{
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			base.OnLayout(e);
		}
	}
}
