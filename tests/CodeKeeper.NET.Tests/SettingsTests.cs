/*
 * Checks that settings chosen in the settings dialog, the window layout and the close-to-tray
 * behavior reach the running form, are written to Settings.xml beside the program and to the
 * registry key, and come back when the same database is started again. Each test changes controls
 * directly or through queued dialog answers, exits the form, starts again with false and compares.
 * SetCloseButton wraps the settings round trip used to switch the close button behavior.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Elnovik.Splitter;
using Elnovik.Windows.Forms.Edit;
using Microsoft.Win32;
using Xunit;

namespace CodeKeeper.NET.Tests
{
	public class SettingsTests
	{
		/// <summary>
		/// This file sits in the program's start folder, so every test that starts the program
		/// reads and writes the same one.
		/// </summary>
		private static readonly string SettingsFile = Path.Combine(Application.StartupPath, "Settings.xml");

		[Fact]
		public void SettingsAreAppliedWrittenAndReadBackAtTheNextStart()
		{
			string database = Driver.NewDatabase();
			MainForm form = Driver.Start(database);
			EditControl code = Driver.Get<EditControl>(form, "txtCode");
			List<string> texts = new List<string>();
			// OK is posted so that the message refusing the tab size 4.5 can be answered; a second
			// settings dialog answer then sets 8 and clicks OK directly, as no message is
			// expected.
			Driver.Answer<SettingForm>(dialog =>
			{
				Driver.Get<TextBox>(dialog, "txtUserName").Text = "Ann";
				Driver.Get<CheckBox>(dialog, "cbLine").Checked = true;
				// The sample label's back color is what becomes the editor's background.
				Driver.Get<Label>(dialog, "lblCodeSample").BackColor = Color.Yellow;
				Driver.Get<TextBox>(dialog, "txtTabSize").Text = "4.5";
				dialog.BeginInvoke((Action)(() => Driver.Get<Button>(dialog, "btnOK").PerformClick()));
			});
			Driver.AnswerMessage(DialogResult.OK, texts);
			Driver.Answer<SettingForm>(dialog =>
			{
				Driver.Get<TextBox>(dialog, "txtTabSize").Text = "8";
				Driver.Get<Button>(dialog, "btnOK").PerformClick();
			});
			Driver.Click(form, "iSettings");
			Driver.AssertAnswered();
			Assert.Contains("whole numbers", texts[0]);
			Assert.True(code.LineNumberMarginVisible);
			Assert.Equal(8, code.TabSize);
			// Colors are compared as ARGB values because a named color such as Color.Yellow is not
			// equal to an unnamed one with the same components.
			Assert.Equal(Color.Yellow.ToArgb(), code.BackColor.ToArgb());
			Assert.Contains("<Name>Ann</Name>", File.ReadAllText(SettingsFile));

			// Cancel changes nothing.
			Driver.Answer<SettingForm>(dialog =>
			{
				// Clearing the line number box and cancelling must leave the margin visible.
				Driver.Get<CheckBox>(dialog, "cbLine").Checked = false;
				Driver.Get<Button>(dialog, "btnCancel").PerformClick();
			});
			Driver.Click(form, "iSettings");
			Driver.AssertAnswered();
			Assert.True(code.LineNumberMarginVisible);
			Driver.Exit(form);

			// A fresh start must read back every value saved before the exit.
			form = Driver.Start(database, false);
			try
			{
				code = Driver.Get<EditControl>(form, "txtCode");
				Assert.True(code.LineNumberMarginVisible);
				Assert.Equal(8, code.TabSize);
				Assert.Equal(Color.Yellow.ToArgb(), code.BackColor.ToArgb());
				// The user name is only checked through the form's private field.
				Assert.Equal("Ann", Driver.Get<string>(form, "m_UserName"));
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void BrokenSettingsFileIsRewrittenFromTheCurrentLook()
		{
			string database = Driver.NewDatabase();
			// The first start writes a complete settings file, which is then cut off mid element.
			Driver.Exit(Driver.Start(database));
			File.WriteAllText(SettingsFile, "<Settings><Tree><Font size=\"x\">");
			MainForm form = Driver.Start(database, false);
			try
			{
				XmlDocument document = new XmlDocument();
				// Load succeeding shows the broken file was replaced by well-formed XML.
				document.Load(SettingsFile);
				Assert.Equal("true", document.SelectSingleNode("//KeepTabs/@state").Value);
				// The rewritten KeepTabs value matches what the editor and the form field hold.
				Assert.Equal(Driver.Get<EditControl>(form, "txtCode").KeepTabs, Driver.Get<bool>(form, "m_EditKeepTabs"));
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void LayoutSelectionAndWindowComeBackAtTheNextStart()
		{
			string database = Driver.NewDatabase();
			MainForm form = Driver.Start(database);
			// The new category becomes the selection that must come back after the restart.
			Driver.Answer<CategoryForm>(dialog =>
			{
				Driver.Get<TextBox>(dialog, "txtName").Text = "Shell";
				Driver.Get<Button>(dialog, "btnOK").PerformClick();
			});
			Driver.Click(form, "iNewCategory");
			Driver.AssertAnswered();
			// Bounds, widths and heights are changed directly on the controls, and the exit stores
			// them.
			form.Bounds = new Rectangle(40, 30, 820, 660);
			Driver.Get<TreeView>(form, "treeViewCode").Width = 250;
			Driver.Get<Panel>(form, "txtFloatPanel").Height = 170;
			Driver.Get<ListView>(form, "listView1").Columns[0].Width = 123;
			Driver.Get<ListView>(form, "listView2").Columns[1].Width = 210;
			Driver.Exit(form);

			form = Driver.Start(database, false);
			Assert.Equal(new Rectangle(40, 30, 820, 660), form.Bounds);
			Assert.Equal(250, Driver.Get<TreeView>(form, "treeViewCode").Width);
			Assert.Equal(170, Driver.Get<Panel>(form, "txtFloatPanel").Height);
			Assert.Equal(123, Driver.Get<ListView>(form, "listView1").Columns[0].Width);
			Assert.Equal(210, Driver.Get<ListView>(form, "listView2").Columns[1].Width);
			Assert.Equal("Shell", Driver.Get<TreeView>(form, "treeViewCode").SelectedNode.Text);

			// A collapsed tree is kept as collapsed.
			Driver.Get<CollapsibleSplitter>(form, "collapsibleSplitterTree").ToggleState();
			Driver.Exit(form);
			form = Driver.Start(database, false);
			try
			{
				Assert.True(Driver.Get<CollapsibleSplitter>(form, "collapsibleSplitterTree").IsCollapsed);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void CloseButtonMinimizesToTheTrayWhichBringsTheWindowBack()
		{
			MainForm form = Driver.Start(DatabaseTests.Filled());
			try
			{
				TreeView tree = Driver.Get<TreeView>(form, "treeViewCode");
				// The selected node is the item named Loop in the filled database, checked again
				// after the window comes back.
				tree.SelectedNode = DatabaseTests.Root(form).Nodes[0].Nodes[1];
				NotifyIcon tray = Driver.Get<NotifyIcon>(form, "notifyIcon");
				// Minimizing without the tray keeps the form alive, in the taskbar and without a
				// tray icon.
				SetCloseButton(form, true, false);
				form.Close();
				Application.DoEvents();
				Assert.False(form.IsDisposed);
				Assert.True(form.ShowInTaskbar);
				Assert.False(tray.Visible);

				// With the tray option the close hides the form, leaves the taskbar and shows the
				// tray icon.
				SetCloseButton(form, true, true);
				form.Close();
				Application.DoEvents();
				Assert.False(form.Visible);
				Assert.False(form.ShowInTaskbar);
				Assert.True(tray.Visible);

				// The first tray menu item brings the window back and sets the form's code reset
				// flag.
				Driver.Get<MenuItem>(form, "menuItem1").PerformClick();
				Application.DoEvents();
				Assert.True(form.Visible);
				Assert.True(Driver.Get<bool>(form, "m_ResetCode"));
				// The window comes back as it was: the item selected before is still selected and shown.
				Assert.Equal("Loop", tree.SelectedNode.Text);
				Assert.Equal("for (;;) sleep();", Driver.Get<EditControl>(form, "txtCode").Text);

				List<string> texts = new List<string>();
				Driver.AnswerMessage(DialogResult.OK, texts);
				// This tray item tries to open a web address, which fails here with a message.
				Driver.Get<MenuItem>(form, "menuItem2").PerformClick();
				Driver.AssertAnswered();
				Assert.Contains("Could not load", texts[0]);

				// The tray's Exit really closes, and the close saves the layout.
				Driver.Get<TreeView>(form, "treeViewCode").Width = 222;
				Driver.Get<MenuItem>(form, "menuItem4").PerformClick();
				Application.DoEvents();
				// Either a disposed or a hidden form counts as closed.
				Assert.True(form.IsDisposed || !form.Visible);
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Driver.Key))
				{
					Assert.Equal(222, key.GetValue("Splitter"));
				}
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		/// <summary>
		/// Opens the settings dialog through the menu, sets the two close button boxes and clicks
		/// OK directly, as no message is expected.
		/// </summary>
		private static void SetCloseButton(MainForm form, bool minimizes, bool toTray)
		{
			Driver.Answer<SettingForm>(dialog =>
			{
				Driver.Get<CheckBox>(dialog, "cbExitButton").Checked = minimizes;
				Driver.Get<CheckBox>(dialog, "cbMinimizeToTray").Checked = toTray;
				Driver.Get<Button>(dialog, "btnOK").PerformClick();
			});
			Driver.Click(form, "iSettings");
			Driver.AssertAnswered();
		}
	}
}
