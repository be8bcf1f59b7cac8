using System;

namespace Common
{
	/// <summary>
	/// Collection of useful utility methods -- helpers!
	/// </summary>
	public class Utils
	{
		public Utils()
		{
		}

		public static int TryParse(string s)
		{
			// Any parse failure, including null or overflow, returns -1, which cannot be told
			// apart from a parsed "-1".
			try { return Convert.ToInt32(s); }
			catch(Exception) {}
			return -1;
		}

		public static int TryParse0(string str)
		{
			try {return Convert.ToInt32(str);}
			catch(Exception) {}
			return 0;
		}

		public static int TryParse(string s, int min, int max) 
		{
			int num=-1;
			
			try { num = int.Parse(s); }
			catch(Exception) {}
			
			// Both a failed parse and an out-of-range value return -1.
			if (num < min || num > max) return -1;
			
			return num;
		}
		
		public static long TryParseInt64(string s, long min, long max) 
		{
			long num=-1;
			
			try { num = long.Parse(s); }
			catch(Exception) {}
			
			if (num < min || num > max) return -1;
			
			return num;
		}

		public static bool StrEqual(string s1, string s2)
		{
			return String.Compare(s1, s2, StringComparison.OrdinalIgnoreCase) == 0;			
		}
		
		// Format a byte value as a string with KB and with comma separators on the KB count.
		public static string FormatBytesInKb(long bytes)
		{
			// Integer division drops any partial KB, so 1023 bytes shows as "0 KB".
			return String.Format("{0:N0} KB", bytes/1024);
		}
		
		// Format a byte value as a string with comma separators with proper KB, MB or GB suffix.
		public static string FormatBytes(long bytes)
		{
			string[] suf = { "GB", "MB", "KB", "Bytes" }; //Longs run out around EB
			// The scan starts at 1024^3. For example 1536 bytes gives "1.5 KB". Zero or negative
			// values fall through to "0 Bytes".
			long max = (long)Math.Pow(1024, suf.Length - 1);
			
			foreach(string s in suf) 
			{ 
				if (bytes >= max) return String.Format("{0:#0.##} {1}", decimal.Divide(bytes, max), s);
				max /= 1024;
			}
			
			return "0 Bytes";
		}
	}
}
