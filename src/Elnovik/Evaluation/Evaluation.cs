using System;
using System.Globalization;

namespace Elnovik.Evaluation
{
	/// <summary>
	/// A trial period of daysSelect days counted from dateInstall.
	/// </summary>
	public class Evaluation
	{
		/// <summary>
		/// The length of the trial in days.
		/// </summary>
		public int daysSelect;

		/// <summary>
		/// The install date as DateTime.ToShortDateString() wrote it (current culture; the
		/// invariant culture is tried too).
		/// </summary>
		public string dateInstall;

		/// <summary>
		/// "ON" while the program runs as a trial, "OFF" once it is registered.
		/// </summary>
		public string evaluationVersion;

		/// <summary>
		/// True while fewer than daysSelect days have passed since dateInstall. A date that cannot
		/// be read, or one after today, counts as expired.
		/// </summary>
		public bool expireStatus
		{
			get { return this.daysRemaining > 0; }
		}

		/// <summary>
		/// The days left of the trial, 0 when it is over or the install date is after today,
		/// never more than daysSelect.
		/// </summary>
		public int daysRemaining
		{
			get
			{
				DateTime installed;
				if (!DateTime.TryParse(this.dateInstall, CultureInfo.CurrentCulture, DateTimeStyles.None, out installed)
					&& !DateTime.TryParse(this.dateInstall, CultureInfo.InvariantCulture, DateTimeStyles.None, out installed))
				{
					return 0;
				}
				int passed = (DateTime.Today - installed.Date).Days;
				if (passed < 0)
				{
					return 0;
				}
				return Math.Max(0, this.daysSelect - passed);
			}
		}
	}
}
