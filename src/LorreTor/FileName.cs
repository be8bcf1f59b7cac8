using System;

namespace LorreTor
{
	// Name of a file or directory, split into name without extension and extension.
	// Ext holds no dot; a directory's whole name is its name, with no extension.
	public class FileName
	{
		public string Path;        // Folder that holds the file/directory
		public string NameWoutExt; // Name without extension
		public string Ext;         // Extension, without dot
		private bool m_isDir;

		public FileName(string path, string name, bool isDir)
		{
			Path = path;
			m_isDir = isDir;
			Name = name;
		}

		public FileName(FileName from)
		{
			Path = from.Path;
			NameWoutExt = from.NameWoutExt;
			Ext = from.Ext;
			m_isDir = from.m_isDir;
		}

		// Name with extension.
		public string Name
		{
			get { return (Ext.Length == 0) ? NameWoutExt : NameWoutExt + "." + Ext; }
			set
			{
				int dot = value.LastIndexOf('.');
				if (m_isDir || dot == -1)
				{
					NameWoutExt = value;
					Ext = "";
				}
				else
				{
					NameWoutExt = value.Substring(0, dot);
					Ext = value.Substring(dot + 1);
				}
			}
		}

		public string FullName
		{
			get { return System.IO.Path.Combine(Path, Name); }
		}

		public string GetName(bool isExtIncluded)
		{
			return isExtIncluded ? Name : NameWoutExt;
		}

		public void SetName(string name, bool isExtIncluded)
		{
			if (isExtIncluded) Name = name;
			else NameWoutExt = name;
		}
	}

	public enum StatusLevelType { None, Success, Error, Warning, PreviewOk }

	public enum RenameType
	{
		None, Start, End, Column, NoOldName, First, Second, Third, Last, All,
		Upper, Lower, Sentence, Word, Toggle, Random,
		TrTi, ArTi, ArAlTi, Title, TrAlTiYe, TrArAlTi, TrArTi, TrTiYe,
		Artist, Album, Year, Track, Genre, Comment, OldName
	}
}
