using System;
using System.Text;
using Common;

namespace TagInfo
{
	/// <summary>
	/// Both tags of a file; the ID3v2 value wins where it is not empty.
	/// </summary>
	public class Id3Combined
	{
		public string Title = "";
		public string Artist = "";
		public string Album = "";
		public string Year = "";
		public string TrackString = "";
		public string Genre = "";
		public string Comment = "";

		public int Track { get { return Utils.TryParse0(TrackString); } }

		public static bool IsId3FileFormat(string ext)
		{
			return Utils.StrEqual(ext, "mp3");
		}

		public void Read(string file)
		{
			Id3v2 v2 = new Id3v2();
			v2.Read(file);
			Id3v1 v1 = new Id3v1();
			v1.Read(file);

			Title = Pick(v2.Title, v1.Title);
			Artist = Pick(v2.Artist, v1.Artist);
			Album = Pick(v2.Album, v1.Album);
			Year = Pick(v2.Year, v1.Year);
			TrackString = Pick(v2.TrackString, (v1.Track == 0) ? "" : v1.Track.ToString());
			Genre = Pick(v2.Genre, v1.Genre);
			Comment = Pick(v2.Comment, v1.Comment);
		}

		private static string Pick(string v2, string v1)
		{
			return (v2 != "") ? v2 : v1;
		}

		/// <summary>
		/// Makes each text fit in a file name: \ / : * ? " &lt; &gt; | and control characters
		/// become '_'.
		/// </summary>
		public void ReplaceInvalidChars()
		{
			Title = Fit(Title);
			Artist = Fit(Artist);
			Album = Fit(Album);
			Year = Fit(Year);
			TrackString = Fit(TrackString);
			Genre = Fit(Genre);
			Comment = Fit(Comment);
		}

		private static string Fit(string str)
		{
			StringBuilder sb = new StringBuilder(str);
			for (int i = 0; i < sb.Length; i++)
			{
				if (Char.IsControl(sb[i]) || "\\/:*?\"<>|".IndexOf(sb[i]) != -1) sb[i] = '_';
			}
			return sb.ToString();
		}
	}
}
