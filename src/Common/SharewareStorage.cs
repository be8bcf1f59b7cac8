using System.Security.Cryptography;

namespace Common
{
	/// <summary>
	/// Summary description for SharewareStorage.
	/// </summary>
	public abstract class SharewareStorage
	{
		/// <summary>
		/// Subclasses set this while reading. It stays false until they do.
		/// </summary>
		protected bool m_isFirstUsage;

		/// <summary>
		/// Reads registration from persistent storage.
		/// </summary>
		/// <returns></returns>
		public abstract SharewareRegistration Read();

		/// <summary>
		/// Writes registration to persistent storage.
		/// </summary>
		public abstract bool Write(SharewareRegistration reg);

		/// <summary>
		/// Returns true if no registration existed on storage.
		/// </summary>
		/// <returns></returns>
		public bool IsFirstUsage()
		{
			return m_isFirstUsage;
		}
	}
}
