/*
 * Drives the running program through the Driver helper to check the trial countdown, the refusal
 * of a wrong registration key, the web menu items, the external tool items, the web version check
 * and the encryption helper. Most tests start the main form on a new database, queue answers for
 * the dialogs and message boxes they expect before the click that opens them, then call
 * Driver.AssertAnswered. The form is exited in a finally block so a failed assertion does not
 * leave it open. The install date is read and written in the same current user registry key the
 * program uses, through InstallDate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Elnovik.Crypt;
using Elnovik.Update;
using Microsoft.Win32;
using Xunit;

namespace CodeKeeper.NET.Tests
{
	public class RegistrationTests
	{
		[Fact]
		public void TrialCountsDownAndAfterThirtyDaysOpensThePurchasePage()
		{
			string database = Driver.NewDatabase();
			MainForm form = Driver.Start(database);
			Assert.EndsWith(" - 30 DAY(S) REMAINING", form.Text);
			// The first start on a new database records today as the install date; passing null
			// only reads it back.
			Assert.Equal(DateTime.Today.ToShortDateString(), InstallDate(null));
			Driver.Exit(form);

			// Backdating the install by 29 days leaves one day of the 30, and every later start of
			// this database passes false.
			InstallDate(DateTime.Today.AddDays(-29));
			form = Driver.Start(database, false);
			Assert.EndsWith(" - 1 DAY(S) REMAINING", form.Text);
			Driver.Exit(form);

			// Past 30 days, and with an install date after today, the trial has run out.
			foreach (DateTime installed in new[] { DateTime.Today.AddDays(-31), DateTime.Today.AddYears(10) })
			{
				// Both a date 31 days back and one ten years ahead must end the trial.
				InstallDate(installed);
				List<string> texts = new List<string>();
				// The answer is queued before the start because the expired trial opens the
				// purchase page during start, and the failed load shows a message then.
				Driver.AnswerMessage(DialogResult.OK, texts);
				form = Driver.Start(database, false);
				try
				{
					Driver.AssertAnswered();
					Assert.EndsWith(" UNREGISTERED VERSION", form.Text);
					// The purchase address cannot be loaded here, so the program reports it in a
					// message instead of opening a page.
					Assert.Contains("Could not load:\r\nhttp://www.vendor.example/purchase.htm", texts[0]);
				}
				finally
				{
					Driver.Exit(form);
				}
			}
		}

		[Fact]
		public void RefusedKeyKeepsTheDialogOpenWithTheKey()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				List<string> texts = new List<string>();
				string kept = null;
				// The click is posted with BeginInvoke so it runs after this answer returns,
				// leaving the next queued answer free for the invalid-key message.
				Driver.Answer<RegisterForm>(dialog =>
				{
					Driver.Get<TextBox>(dialog, "textBoxReg").Text = "1564-7894-1679-5675";
					dialog.BeginInvoke((Action)(() => Driver.Get<Button>(dialog, "button1").PerformClick()));
				});
				Driver.AnswerMessage(DialogResult.OK, texts);
				// This second answer finds the register dialog shown again after the refusal and
				// reads the key it still holds.
				Driver.Answer<RegisterForm>(dialog =>
				{
					kept = Driver.Get<TextBox>(dialog, "textBoxReg").Text;
					dialog.Close();
				});
				Driver.Click(form, "iRegister");
				Driver.AssertAnswered();
				Assert.Contains("INVALID", texts[0]);
				Assert.Equal("1564-7894-1679-5675", kept);
				Assert.True(form.Visible);

				// After the refusal the About dialog still reports the evaluation state.
				Driver.Answer<AboutForm>(dialog =>
				{
					texts.Add(Driver.Get<Label>(dialog, "lblVersion").Text + "|" + Driver.Get<Label>(dialog, "lblRegistration").Text);
					dialog.Close();
				});
				Driver.Click(form, "iAbout");
				Driver.AssertAnswered();
				Assert.Equal("Version 1.0.0|Evaluation version (unregistered)", texts[1]);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void WebItemsGoThroughTheLinkCodeWhichReportsWhatCannotOpen()
		{
			MainForm form = Driver.Start(Driver.NewDatabase());
			try
			{
				List<string> texts = new List<string>();
				// Each click shows one message, so one answer is queued per item and texts ends up
				// in click order.
				foreach (string item in new[] { "iVisitWebsite", "iSendSupport", "iPurchase" })
				{
					Driver.AnswerMessage(DialogResult.OK, texts);
					Driver.Click(form, item);
				}
				Driver.AssertAnswered();
				Assert.Equal(new[]
				{
					"Could not load:\r\nhttp://www.product.example/news.htm",
					"Could not load:\r\nmailto:support@vendor.example?subject=CodeKeeper.NET-v1.0.0-RE",
					"Could not load:\r\nhttp://www.vendor.example/purchase.htm"
				}, texts);
			}
			finally
			{
				Driver.Exit(form);
			}
		}

		[Fact]
		public void ToolsAreEnabledOnlyWhenTheirProgramExistsAndStartIt()
		{
			string database = Driver.NewDatabase();
			string tool = Path.Combine(Application.StartupPath, "RegexChecker.NET.exe");
			string marker = Path.Combine(Driver.Folder, "regex-started");
			MainForm form = Driver.Start(database);
			// With no tool program beside the application, both tool items start disabled.
			Assert.False(Driver.FindItem(form, "iRegExChecker").Enabled);
			Assert.False(Driver.FindItem(form, "iCalculator").Enabled);
			Driver.Exit(form);

			// A shell script stands in as the tool program; it touches the marker file when run,
			// and chmod makes it executable, which needs a Unix-like host.
			File.WriteAllText(tool, "#!/bin/sh\ntouch '" + marker + "'\n");
			Process.Start("chmod", "+x '" + tool + "'").WaitForExit();
			form = Driver.Start(database, false);
			try
			{
				Assert.True(Driver.FindItem(form, "iRegExChecker").Enabled);
				Driver.Click(form, "iRegExChecker");
				// Waits at most 100 times 50 ms, five seconds, for the started script to create
				// the marker.
				for (int i = 0; i < 100 && !File.Exists(marker); i++)
				{
					Thread.Sleep(50);
				}
				Assert.True(File.Exists(marker));
			}
			finally
			{
				// The tool is deleted so later starts find it missing again.
				File.Delete(tool);
				Driver.Exit(form);
			}
		}

		[Fact]
		public void VersionCheckRaisesOneEventForNewerSameOrUnreachable()
		{
			// Port 0 makes the system pick a free port; the probe is stopped at once so
			// HttpListener can take that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			HttpListener server = new HttpListener();
			server.Prefixes.Add(url);
			server.Start();
			string served = null;
			// Each request gets the current value of served; stopping the listener makes
			// GetContext throw, which ends the loop.
			ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					while (true)
					{
						HttpListenerContext context = server.GetContext();
						byte[] body = Encoding.UTF8.GetBytes(served);
						context.Response.OutputStream.Write(body, 0, body.Length);
						context.Response.Close();
					}
				}
				catch (Exception)
				{
					// The listener was stopped.
				}
			});

			List<string> events = new List<string>();
			WebVersionCheck check = new WebVersionCheck();
			check.UpdateAvailableEvent += (version, download, bugFix, changes) => events.Add(version + " " + download + " " + changes);
			check.UpdateUnavailableEvent += () => events.Add("up to date");
			check.ExceptionOccurredEvent += ex => events.Add("error");

			// 1.10.0 is newer than 1.9.3 only when parts are compared as numbers, 10 against 9.
			// The changes are trimmed, prefixed with a dash and joined by CRLF, as the expected
			// event shows.
			served = "<update><version>1.10.0</version><downloadUrl>http://host/setup.exe</downloadUrl>"
				+ "<changes><change>One</change><change> Two </change></changes></update>";
			Check(check, events, url + "update.xml", "1.9.3");
			// 1.0 against 1.0.0 must count as the same version.
			served = "<update><version>1.0</version></update>";
			Check(check, events, url + "update.xml", "1.0.0");
			// With the server stopped the request fails and only the error event may follow.
			server.Stop();
			Check(check, events, url + "update.xml", "1.0.0");
			Assert.Equal(new[] { "1.10.0 http://host/setup.exe - One\r\n- Two", "up to date", "error" }, events);
		}

		[Fact]
		public void EncryptionRoundTripsWithARandomIV()
		{
			Encryption encryption = new Encryption("ENCRYPTION_KEY_PLACEHOLDER", Encryption.CryptoProvider.Rijndael);
			string first = encryption.Encrypt("12/13/2026");
			// Encrypting the same text twice gives two different results, yet each decrypts back
			// to the input.
			Assert.NotEqual(first, encryption.Encrypt("12/13/2026"));
			Assert.Equal("12/13/2026", encryption.Decrypt(first));
			// The overload taking the key also decrypts with the instance made from that key.
			Assert.Equal("Not Registered", encryption.Decrypt(encryption.Encrypt("Not Registered", "ENCRYPTION_KEY_PLACEHOLDER")));
		}

		/// <summary>
		/// Reads the install date, or writes it when a date is given, as the program does on this
		/// machine: encrypted where the OS minor version is 1 (under Mono, the kernel's), else plain.
		/// </summary>
		private static string InstallDate(DateTime? date)
		{
			Encryption encryption = Environment.OSVersion.Version.Minor == 1
				? new Encryption("ENCRYPTION_KEY_PLACEHOLDER", Encryption.CryptoProvider.Rijndael) : null;
			// CreateSubKey opens the key, or creates it when the program has not written it yet.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Driver.Key))
			{
				if (date != null)
				{
					string text = date.Value.ToShortDateString();
					// The date is stored as short date text, the same format the first test
					// compares with.
					key.SetValue("DateInstall", encryption == null ? text : encryption.Encrypt(text));
				}
				string value = (string)key.GetValue("DateInstall");
				return encryption == null ? value : encryption.Decrypt(value);
			}
		}

		/// <summary>
		/// Runs a check and waits for its event; a check made on a form's thread posts it back.
		/// </summary>
		private static void Check(WebVersionCheck check, List<string> events, string url, string version)
		{
			// A new event shows up as a growth of the list past this count.
			int before = events.Count;
			check.Check(url, version);
			// Waits at most 200 times 50 ms, ten seconds, pumping messages so an event posted back
			// to this thread can run.
			for (int i = 0; i < 200 && events.Count == before; i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			// A last pause and pump let any second event arrive before the next check, so the
			// final list shows one event per check.
			Thread.Sleep(100);
			Application.DoEvents();
		}
	}
}
