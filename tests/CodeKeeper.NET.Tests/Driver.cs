using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The program's forms share the registry, the files beside the program and one display.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CodeKeeper.NET.Tests
{
	/// <summary>
	/// Starts the main form as Main does, on a fresh database and a fresh registry key, and drives
	/// it through its own menu items and dialogs. The test run points HOME at a temporary folder,
	/// so the registry Mono keeps under ~/.mono/registry is the run's own.
	/// </summary>
	internal static class Driver
	{
		public const string Key = @"Software\Elnovik.com\CodeKeeper.NET";
		public static readonly string Folder = Path.Combine(Path.GetTempPath(), "codekeeper-tests-" + Guid.NewGuid().ToString("N"));
		private static readonly Queue<Func<Form, bool>> answers = new Queue<Func<Form, bool>>();
		private static System.Windows.Forms.Timer timer;
		// A dialog no answer was queued for is closed after about ten seconds, so the test fails
		// instead of waiting for ever.
		private static int idleTicks;
		private static string unexpected;
		// An answer that throws inside the timer closes its dialog; AssertAnswered throws it again.
		private static Exception failure;

		/// <summary>
		/// Copies the empty database template the build makes to a new file.
		/// </summary>
		public static string NewDatabase(string name = "Snippets.mdb")
		{
			string dir = Path.Combine(Folder, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, name);
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "ClearDatabase.mdb"), path);
			return path;
		}

		/// <summary>
		/// Clears the program's registry key and the files it writes beside itself, points dbPath at
		/// the database and shows the main form.
		/// </summary>
		public static MainForm Start(string database, bool fresh = true)
		{
			if (fresh)
			{
				Registry.CurrentUser.DeleteSubKeyTree(Key, false);
				foreach (string file in new[] { "Settings.xml", "MainLayout.xml", "CategoryLayout.xml", "ItemLayout.xml" })
				{
					File.Delete(Path.Combine(Application.StartupPath, file));
				}
			}
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
			{
				key.SetValue("dbPath", database);
			}
			StartTimer();
			MainForm form = new MainForm();
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>
		/// Closes the form the way the user's File > Exit does and waits until it is gone.
		/// </summary>
		public static void Exit(MainForm form)
		{
			if (!form.IsDisposed)
			{
				Click(form, "iExit");
				form.Dispose();
			}
			Application.DoEvents();
		}

		public static T Get<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		public static object Call(object target, string method, params object[] args)
		{
			try
			{
				return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
			}
			catch (TargetInvocationException ex)
			{
				throw ex.InnerException;
			}
		}

		/// <summary>
		/// Clicks the menu, toolbar or context-menu item of that name as a user does.
		/// </summary>
		public static void Click(Form form, string name)
		{
			ToolStripItem item = FindItem(form, name);
			Assert.True(item != null, "no item " + name);
			item.PerformClick();
			Application.DoEvents();
		}

		public static ToolStripItem FindItem(Form form, string name)
		{
			List<ToolStrip> strips = new List<ToolStrip>();
			CollectStrips(form, strips);
			foreach (ToolStrip strip in strips)
			{
				ToolStripItem found = Find(strip.Items, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		private static void CollectStrips(Control control, List<ToolStrip> strips)
		{
			if (control is ToolStrip)
			{
				strips.Add((ToolStrip)control);
			}
			if (control.ContextMenuStrip != null && !strips.Contains(control.ContextMenuStrip))
			{
				strips.Add(control.ContextMenuStrip);
			}
			foreach (Control child in control.Controls)
			{
				CollectStrips(child, strips);
			}
		}

		private static ToolStripItem Find(ToolStripItemCollection items, string name)
		{
			foreach (ToolStripItem item in items)
			{
				if (item.Name == name)
				{
					return item;
				}
				ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
				if (dropDown != null)
				{
					ToolStripItem found = Find(dropDown.DropDownItems, name);
					if (found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Queues an answer for the next dialog of type T that the following action opens. Answers
		/// are given in the order they were queued.
		/// </summary>
		public static void Answer<T>(Action<T> act) where T : Form
		{
			Enqueue(delegate(Form form)
			{
				T dialog = form as T;
				if (dialog == null)
				{
					return false;
				}
				act(dialog);
				return true;
			});
		}

		/// <summary>
		/// Queues an answer for the next dialog with that Name or type name, for dialogs whose type
		/// is not public.
		/// </summary>
		public static void Answer(string name, Action<Form> act)
		{
			Enqueue(delegate(Form form)
			{
				if (form.Name != name && form.GetType().Name != name)
				{
					return false;
				}
				act(form);
				return true;
			});
		}

		/// <summary>
		/// Answers the next message box with the button of that result and hands its text on.
		/// </summary>
		public static void AnswerMessage(DialogResult result, List<string> texts = null)
		{
			Enqueue(delegate(Form form)
			{
				if (form.GetType().Name != "MessageBoxForm")
				{
					return false;
				}
				if (texts != null)
				{
					texts.Add(Get<string>(form, "msgbox_text"));
				}
				form.DialogResult = result;
				return true;
			});
		}

		/// <summary>
		/// Answers the next open, save or folder dialog with that path and OK.
		/// </summary>
		public static void AnswerFile(string path)
		{
			Enqueue(delegate(Form form)
			{
				FieldInfo owner = form.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
				if (owner == null)
				{
					return false;
				}
				object dialog = owner.GetValue(form);
				if (dialog is FileDialog)
				{
					// Mono's file dialog gives Cancel when closed from outside: type the name and press its Open/Save button.
					((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).Text = path;
					((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).PerformClick();
					return true;
				}
				else if (dialog is FolderBrowserDialog)
				{
					((FolderBrowserDialog)dialog).SelectedPath = path;
				}
				else
				{
					return false;
				}
				form.DialogResult = DialogResult.OK;
				return true;
			});
		}

		/// <summary>
		/// Answers the print dialog that the action opens with OK and returns the text of the PDF
		/// that the default printer, CUPS-PDF, writes for the job into the user's ~/PDF.
		/// </summary>
		public static string PrintToPdf(Action print)
		{
			string home = null;
			foreach (string line in File.ReadAllLines("/etc/passwd"))
			{
				string[] fields = line.Split(':');
				if (fields[0] == Environment.UserName)
				{
					home = fields[5];
				}
			}
			string folder = Path.Combine(home, "PDF");
			List<string> before = new List<string>(Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0]);
			Enqueue(delegate(Form form)
			{
				FieldInfo owner = form.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
				if (owner == null || !(owner.GetValue(form) is PrintDialog))
				{
					return false;
				}
				form.DialogResult = DialogResult.OK;
				return true;
			});
			print();
			string found = null;
			long size = -1;
			for (int wait = 0; wait < 150; wait++)
			{
				Thread.Sleep(200);
				foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0])
				{
					found = found ?? (before.Contains(file) ? null : file);
				}
				// CUPS-PDF may still be writing it: it is read once its size holds.
				long now = found == null ? -1 : new FileInfo(found).Length;
				if (now <= 0 || now != size)
				{
					size = now;
					continue;
				}
				using (Process text = Process.Start(new ProcessStartInfo("pdftotext", "\"" + found + "\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
				{
					string printed = text.StandardOutput.ReadToEnd();
					text.WaitForExit();
					if (text.ExitCode == 0)
					{
						File.Delete(found);
						return printed;
					}
				}
			}
			throw new TimeoutException("no PDF in " + folder);
		}

		private static void Enqueue(Func<Form, bool> answer)
		{
			answers.Enqueue(answer);
			StartTimer();
		}

		private static void StartTimer()
		{
			if (timer == null)
			{
				timer = new System.Windows.Forms.Timer();
				timer.Interval = 50;
				timer.Tick += Tick;
			}
			timer.Start();
		}

		private static void Tick(object sender, EventArgs e)
		{
			Form open = null;
			foreach (Form form in new List<Form>(EnumerateForms()))
			{
				if (!form.Visible || form is MainForm)
				{
					continue;
				}
				// Mono's finalizer of a dialog left undisposed lays out its owner on the finalizer
				// thread, which crashes once the owner is gone; the program never disposes its dialogs.
				form.Owner = null;
				bool answered;
				try
				{
					answered = answers.Count > 0 && answers.Peek()(form);
				}
				catch (Exception ex)
				{
					failure = ex;
					answered = true;
					form.Close();
				}
				if (answered)
				{
					answers.Dequeue();
					idleTicks = 0;
					return;
				}
				open = form;
			}
			if (open == null)
			{
				idleTicks = 0;
			}
			else if (++idleTicks > 200)
			{
				unexpected = open.Text;
				idleTicks = 0;
				open.DialogResult = DialogResult.Cancel;
				open.Close();
			}
		}

		private static IEnumerable<Form> EnumerateForms()
		{
			foreach (Form form in Application.OpenForms)
			{
				yield return form;
			}
		}

		/// <summary>
		/// Fails when a queued answer found no dialog; clears the queue for the next test.
		/// </summary>
		public static void AssertAnswered()
		{
			int left = answers.Count;
			string shown = unexpected;
			Exception thrown = failure;
			answers.Clear();
			unexpected = null;
			failure = null;
			if (thrown != null)
			{
				throw new Exception(thrown.Message, thrown);
			}
			Assert.True(left == 0, left + " dialog(s) did not open");
			Assert.True(shown == null, "unexpected dialog: " + shown);
		}
	}
}
