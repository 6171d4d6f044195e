using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Elnovik.FormState
{
	/// <summary>
	/// Keeps a form's position, size and window state in HKEY_CURRENT_USER\RegistryPath: they are
	/// restored when the form loads and saved when it really closes (FormClosed, so a Closing
	/// handler that cancels to minimize saves nothing). A maximized or minimized form saves the
	/// bounds it had in the normal state.
	/// </summary>
	public class FormState
	{
		private Form parent;
		private Rectangle normalBounds;
		private FormWindowState lastState = FormWindowState.Normal;
		private bool loaded;

		public FormState()
		{
		}

		/// <summary>
		/// The form whose state is kept.
		/// </summary>
		public Form Parent
		{
			get { return this.parent; }
			set
			{
				if (this.parent != null)
				{
					this.parent.Load -= this.OnLoad;
					this.parent.Resize -= this.OnChange;
					this.parent.Move -= this.OnChange;
					this.parent.FormClosed -= this.OnClosed;
				}
				this.parent = value;
				if (this.parent != null)
				{
					this.parent.Load += this.OnLoad;
					this.parent.Resize += this.OnChange;
					this.parent.Move += this.OnChange;
					this.parent.FormClosed += this.OnClosed;
				}
			}
		}

		/// <summary>
		/// The key under HKEY_CURRENT_USER, e.g. "Software\Company\Program".
		/// </summary>
		public string RegistryPath { get; set; }

		private void OnLoad(object sender, EventArgs e)
		{
			this.normalBounds = this.parent.Bounds;
			try
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(this.RegistryPath))
				{
					if (key != null && key.GetValue("WindowWidth") != null)
					{
						Rectangle bounds = new Rectangle((int)key.GetValue("WindowLeft"), (int)key.GetValue("WindowTop"),
							(int)key.GetValue("WindowWidth"), (int)key.GetValue("WindowHeight"));
						// A position off every screen (a screen was removed) keeps only the size.
						bool onScreen = false;
						foreach (Screen screen in Screen.AllScreens)
						{
							onScreen |= screen.WorkingArea.IntersectsWith(bounds);
						}
						if (onScreen)
						{
							this.parent.StartPosition = FormStartPosition.Manual;
							this.parent.Bounds = bounds;
						}
						else
						{
							this.parent.Size = bounds.Size;
						}
						this.normalBounds = this.parent.Bounds;
						if ((string)key.GetValue("WindowState") == FormWindowState.Maximized.ToString())
						{
							this.parent.WindowState = FormWindowState.Maximized;
						}
					}
				}
			}
			catch (Exception)
			{
				// Unreadable values leave the designer's bounds.
			}
			this.loaded = true;
		}

		private void OnChange(object sender, EventArgs e)
		{
			if (!this.loaded)
			{
				return;
			}
			if (this.parent.WindowState == FormWindowState.Normal)
			{
				this.normalBounds = this.parent.Bounds;
			}
			if (this.parent.WindowState != FormWindowState.Minimized)
			{
				this.lastState = this.parent.WindowState;
			}
		}

		private void OnClosed(object sender, FormClosedEventArgs e)
		{
			if (!this.loaded)
			{
				return;
			}
			this.OnChange(sender, e);
			try
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(this.RegistryPath))
				{
					key.SetValue("WindowLeft", this.normalBounds.Left);
					key.SetValue("WindowTop", this.normalBounds.Top);
					key.SetValue("WindowWidth", this.normalBounds.Width);
					key.SetValue("WindowHeight", this.normalBounds.Height);
					// A minimized form comes back in the state it had before.
					key.SetValue("WindowState", this.lastState.ToString());
				}
			}
			catch (Exception)
			{
				// A registry that cannot be written keeps the last saved state.
			}
		}
	}
}
