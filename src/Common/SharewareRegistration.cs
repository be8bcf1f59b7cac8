using System;

namespace Common
{
	/// <summary>
	/// Summary description for SharewareRegistration.
	/// </summary>
	public class SharewareRegistration
	{
		private string m_user = "";
		private string m_key = "";
		/// <summary>
		/// MinValue means no date, which makes DaysElapsed very large.
		/// </summary>
		private DateTime m_date = DateTime.MinValue;

		public SharewareRegistration()
		{
		}

		public SharewareRegistration(string user, string key)
		{
			m_user = user;
			m_key = key;
			// Now includes the time of day. DaysElapsed truncates toward zero, so the registration
			// day itself counts as 0.
			m_date = DateTime.Now;
		}

		public SharewareRegistration(string user, string key, DateTime date)
		{
			m_user = user;
			m_key = key;
			m_date = date;
		}

		/// <summary>
		/// Registered user name.
		/// </summary>
		public string User
		{
			get
			{
				return m_user;
			}
		}

		/// <summary>
		/// Registered key number.
		/// </summary>
		public string Key
		{
			get
			{
				return m_key;
			}
		}

		/// <summary>
		/// Registered date.
		/// </summary>
		public DateTime Date
		{
			get
			{
				return m_date;
			}
		}

		/// <summary>
		/// Elapsed days from registered date.
		/// </summary>
		public int DaysElapsed
		{
			get
			{
				// For example, a registration ten days before today gives 10, and a future date
				// gives a negative number.
				return DateTime.Today.Subtract(m_date).Days;
			}
		}
	}
}
