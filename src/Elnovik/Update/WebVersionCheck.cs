using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Elnovik.Update
{
	/// <summary>
	/// Asks an update server whether a newer version exists. Check fetches an XML file such as
	/// <code>
	/// &lt;update&gt;
	///   &lt;version&gt;1.1.0&lt;/version&gt;
	///   &lt;downloadUrl&gt;http://...&lt;/downloadUrl&gt;
	///   &lt;installerBugFix&gt;...&lt;/installerBugFix&gt;
	///   &lt;changes&gt;&lt;change&gt;...&lt;/change&gt;...&lt;/changes&gt;
	/// &lt;/update&gt;
	/// </code>
	/// and raises exactly one of its three events on the thread that called Check.
	/// </summary>
	public class WebVersionCheck
	{
		public delegate void ExceptionOccurred(Exception ex);
		public delegate void UpdateAvailable(string newVersion, string downloadURL, string installerBugFix, string changes);
		public delegate void UpdateUnavailable();

		public event ExceptionOccurred ExceptionOccurredEvent;
		public event UpdateAvailable UpdateAvailableEvent;
		public event UpdateUnavailable UpdateUnavailableEvent;

		private const int TimeoutMilliseconds = 15000;

		public WebVersionCheck()
		{
		}

		/// <summary>
		/// Compares the version in the XML at xmlUrl with programVersion ("1.0.0"). With a
		/// synchronization context (a form's thread) the download runs in the background and the
		/// event is posted back to that thread; without one, Check returns after the event.
		/// </summary>
		public void Check(string xmlUrl, string programVersion)
		{
			SynchronizationContext context = SynchronizationContext.Current;
			if (context == null)
			{
				this.Run(xmlUrl, programVersion)();
				return;
			}
			ThreadPool.QueueUserWorkItem(delegate
			{
				Action raise = this.Run(xmlUrl, programVersion);
				context.Post(delegate { raise(); }, null);
			});
		}

		/// <summary>
		/// Downloads and compares; returns the raising of the one event that fits.
		/// </summary>
		private Action Run(string xmlUrl, string programVersion)
		{
			try
			{
				XmlDocument document = new XmlDocument();
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(xmlUrl);
				request.Timeout = TimeoutMilliseconds;
				request.ReadWriteTimeout = TimeoutMilliseconds;
				using (WebResponse response = request.GetResponse())
				using (Stream stream = response.GetResponseStream())
				{
					document.Load(stream);
				}

				XmlElement root = document.DocumentElement;
				string newVersion = Text(root, "version");
				if (CompareVersions(newVersion, programVersion) <= 0)
				{
					return delegate { Raise(this.UpdateUnavailableEvent); };
				}
				string downloadUrl = Text(root, "downloadUrl");
				string bugFix = Text(root, "installerBugFix");
				string changes = "";
				foreach (XmlNode change in root.SelectNodes("changes/change"))
				{
					changes += (changes.Length > 0 ? "\r\n" : "") + "- " + change.InnerText.Trim();
				}
				return delegate { Raise(this.UpdateAvailableEvent, newVersion, downloadUrl, bugFix, changes); };
			}
			catch (Exception ex)
			{
				return delegate { Raise(this.ExceptionOccurredEvent, ex); };
			}
		}

		private static string Text(XmlElement root, string name)
		{
			XmlNode node = root.SelectSingleNode(name);
			return node == null ? "" : node.InnerText.Trim();
		}

		/// <summary>
		/// Compares dotted version numbers part by part; missing parts count as 0.
		/// </summary>
		private static int CompareVersions(string a, string b)
		{
			string[] left = a.Split('.');
			string[] right = b.Split('.');
			for (int i = 0; i < Math.Max(left.Length, right.Length); i++)
			{
				int x = i < left.Length ? int.Parse(left[i].Trim()) : 0;
				int y = i < right.Length ? int.Parse(right[i].Trim()) : 0;
				if (x != y)
				{
					return x.CompareTo(y);
				}
			}
			return 0;
		}

		/// <summary>
		/// Calls the handlers, skipping those on a form that has been closed meanwhile.
		/// </summary>
		private static void Raise(Delegate handlers, params object[] args)
		{
			if (handlers == null)
			{
				return;
			}
			foreach (Delegate handler in handlers.GetInvocationList())
			{
				Control control = handler.Target as Control;
				if (control == null || !control.IsDisposed)
				{
					handler.DynamicInvoke(args);
				}
			}
		}
	}
}
