using System;
using System.IO;

namespace Common
{
	/// <summary>
	/// Shareware trial usage.
	/// </summary>
	public class SharewareTrial
	{
		/// <summary>
		/// The trial record uses the same text for user and key. IsTrial requires both to match.
		/// </summary>
		private const string TRIAL_USER = "Evaluation Copy";
        private const string TRIAL_KEY = "Evaluation Copy";
        
        private int m_daysTotal = 0;
		private int m_nagInterval = 0;
		private int m_usageCount = 0;
		private string m_usageCountFile = "";


        /// <summary>
        /// Create trial.
        /// </summary>
        /// <param name="daysTotal">Trial usage limit in days</param>
        /// <param name="nagInterval">nag if usage interval is not zero</param>
        /// <param name="usageCountFile">file that keeps the usage count</param>
        public SharewareTrial(int daysTotal, int nagInterval, string usageCountFile)
		{
			m_daysTotal = daysTotal;
			m_nagInterval = nagInterval;
			m_usageCountFile = usageCountFile;
			m_usageCount = 0;
			// The count file is read only when nagging is on. Otherwise the count starts at 0.
			if (nagInterval > 0)
			{
				ReadUsageCount();
			}
		}

        /// <summary>
        /// Trial usage in days.
        /// </summary>
        public int DaysTotal
        {
            get { return m_daysTotal; }
        }

		/// <summary>
		/// Days elapsed since last registration.
		/// </summary>
		public int DaysElapsed(SharewareRegistration reg)
		{
			return reg.DaysElapsed;
		}

		/// <summary>
		/// Days left from trial usage.
		/// </summary>
		public int DaysLeft(SharewareRegistration reg)
		{
			int elapsed = reg.DaysElapsed;
			int left = m_daysTotal - elapsed;
			// A registration date in the future (negative elapsed) also gives 0. For example, 30
			// total and 12 elapsed give 18 left, while 40 elapsed gives 0.
			if (elapsed < 0 || left < 0)
			{
				return 0;
			}
			else
			{
				return left;
			}
		}

		/// <summary>
		/// Interval to nag.
		/// </summary>
		public int NagInterval
		{
			get
			{
				return m_nagInterval;
			}
		}

		/// <summary>
		/// Number of time that shareware is started.
		/// </summary>
		public int UsageCount
		{
			get
			{
				return m_usageCount;
			}
		}

		private void ReadUsageCount()
		{
			try
			{
				// A missing or unreadable file is swallowed by the catch, and the count stays 0.
				using (StreamReader reader = new StreamReader(m_usageCountFile))
				{
					string str = reader.ReadLine();
					// An empty file leaves the count at 0.
					if (str == null)
					{
						return;
					}
					m_usageCount = Utils.TryParse0(str);
				}
			}
			catch (Exception)
			{
			}
		}

		private void WriteUsageCount()
		{
			try
			{
				// false overwrites the file, so it only ever holds the latest count.
				StreamWriter writer = new StreamWriter(m_usageCountFile, false);
				writer.WriteLine(m_usageCount.ToString());
				writer.Close();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Increment usage count by one
		/// </summary>
		/// <returns>True if current count matches the interval</returns>
		public bool IncrementUsageCount()
		{
			// The count rises in memory even when it is not saved.
			m_usageCount++;
			if (m_nagInterval > 0)
			{
				WriteUsageCount();
			}
			// With an interval of 5, counts 1, 6 and 11 return true, so the first launch nags.
			return (m_nagInterval > 0 && (m_usageCount % m_nagInterval) == 1);
		}

		/// <summary>
		/// Generates trial key.
		/// </summary>
		/// <returns></returns>
		public SharewareRegistration GenerateTrialKey()
		{
			return new SharewareRegistration(TRIAL_USER, TRIAL_KEY);
		}

		/// <summary>
		/// Returns true if registration is a trial key.
		/// </summary>
		public bool IsTrial(SharewareRegistration reg)
		{
			return (reg.User == TRIAL_USER && reg.Key == TRIAL_KEY);
		}
	}
}
