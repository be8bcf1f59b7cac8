/*
 * Declares P/Invoke signatures for the shell's SHGetFileInfo, which fills an SHFILEINFO with a
 * file's icon handle and names, and for DestroyIcon, which frees such a handle.
 */
using System;
using System.Runtime.InteropServices;

namespace WinRenamer
{
	/// <summary>
	/// Windows shell and icon calls.
	/// </summary>
	public class Win32
	{
		/// <summary>
		/// Uses the same CharSet as the SHGetFileInfo import, so the fixed string buffers match the
		/// character width of the call.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

		[DllImport("user32.dll")]
		public static extern bool DestroyIcon(IntPtr hIcon);
	}
}
