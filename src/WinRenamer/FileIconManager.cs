/*
 * Supplies ImageList indexes for the small shell icons of folders, drives and files. Each icon is
 * added once and its index is cached by name. The constructor appends a generic folder icon and a
 * generic file icon. Later lookups by extension or drive string ask the shell only when the cache
 * has no match, then append the new icon and record its index.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace WinRenamer
{
	public class FileIconManager	{
		public ImageList List;
		public int GenericIconIndexForParent;
		public int GenericIconIndexForFolder;
		public int GenericIconIndexForFile;

		/// <summary>
		/// Pairs of name and image index, searched in order with a case-insensitive compare, so
		/// ".MP3" and ".mp3" share one image.
		/// </summary>
		private ArrayList NameIndexList = new ArrayList();

		private class NameIndexPair
		{
			public string Name;
			public int    Index;
			public NameIndexPair(string name, int index)
			{
				Name = name;
				Index = index;
			}
		}

		public FileIconManager(ImageList list, int parentIconIndex)
		{
			List = list;

			this.GenericIconIndexForParent = parentIconIndex;

			// Any folder path serves here, since with the directory attribute set the shell gives
			// the generic folder icon.
			Icon icon = GetSystemIcon(Path.GetTempPath(), true);
			List.Images.Add(icon);
			Win32.DestroyIcon(icon.Handle);
			GenericIconIndexForFolder = List.Images.Count - 1;

			// An empty path with normal attributes gives the icon of a file of no known type, used
			// for names without an extension.
			icon = GetSystemIcon("", false);
			List.Images.Add(icon);
			Win32.DestroyIcon(icon.Handle);
			GenericIconIndexForFile = List.Images.Count - 1;
		}

		/// <summary>
		/// The drive string goes through the same cache as extensions and is handed to the shell as
		/// the path.
		/// </summary>
		public int IconIndexForDrive(string drive) {return IconIndexForExtension(drive);}
		public int IconIndexForFolder() {return this.GenericIconIndexForFolder;}
		public int IconIndexForFile(string file)
		{
			string ext = Path.GetExtension(file);
			if (ext == "")	return this.GenericIconIndexForFile;

			return IconIndexForExtension(ext);
		}

		private int IconIndexForExtension(string ext)
		{
			int index;

			index = SearchInNameIndexList(ext);
			if( index == -1)
			{
				Icon icon = GetSystemIcon(ext, false);
				List.Images.Add(icon);
				Win32.DestroyIcon(icon.Handle);
				index = List.Images.Count - 1 ;
				NameIndexList.Add(new NameIndexPair(ext, index));
			}
			return index;
		}

		private int SearchInNameIndexList(string ext)
		{
			int count = this.NameIndexList.Count;
			for (int i=0; i<count; i++)
			{
				NameIndexPair nip = (NameIndexPair)NameIndexList[i];
				if (string.Compare(nip.Name, ext, true) == 0)
				{
					// A match at position 2 or later swaps with the entry before it, so
					// often-requested names drift toward the front; for example a match at 5 moves
					// to 4, while matches at 0 and 1 stay put.
					if (i > 1)
					{
						this.NameIndexList[i] = this.NameIndexList[i-1];
						this.NameIndexList[i-1] = nip;
					}
					
					return nip.Index;
				}
			}

			return -1;
		}

		// The icon wraps the shell's handle, which its caller destroys once the image list
		// holds a copy.
		static private Icon GetSystemIcon(string path, bool isDirectory)
		{
			Win32.SHFILEINFO  shfi = new Win32.SHFILEINFO();
			const UInt32 FILE_ATTRIBUTE_DIRECTORY = 0x10;
			const UInt32 FILE_ATTRIBUTE_NORMAL = 0x80;
			const UInt32 SHGFI_ICON = 0x100;
			const UInt32 SHGFI_SMALLICON = 0x1;    // 'Small icon
			const UInt32 SHGFI_USEFILEATTRIBUTES = 0x10;
			UInt32 attributes = FILE_ATTRIBUTE_NORMAL;
			// SHGFI_USEFILEATTRIBUTES makes the shell judge by the given name and attributes
			// instead of reading the file, so the path need not exist.
			UInt32 flags = SHGFI_ICON | SHGFI_SMALLICON | SHGFI_USEFILEATTRIBUTES;

			if (isDirectory) attributes = FILE_ATTRIBUTE_DIRECTORY;

			Win32.SHGetFileInfo(path, attributes, ref shfi, (uint)Marshal.SizeOf(shfi), flags);

			return Icon.FromHandle(shfi.hIcon);
		}
	}
}
