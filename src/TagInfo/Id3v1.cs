/*
 * Reads the fixed ID3v1 block from the last 128 bytes of a file into text fields, a track number
 * and a genre name. Read opens the file only to fetch those bytes, then checks the "TAG" marker
 * and cuts title, artist, album, year and comment out at fixed offsets, each decoded by GetText.
 * GenreFromCode turns the last byte into a name from the Genres table. If the file can't be opened
 * or is too short, Read returns and leaves the object as it was.
 */
using System;
using System.IO;
using System.Text;

namespace TagInfo
{
	/// <summary>
	/// The 128-byte "TAG" block at a file's end; v1.1 keeps the track in the comment's last byte.
	/// </summary>
	public class Id3v1
	{
		/// <summary>
		/// Indexed by the genre byte. For example, code 17 counts through Blues, Classic Rock and
		/// so on to "Rock".
		/// </summary>
		static string[] Genres = {
			"Blues", "Classic Rock", "Country", "Dance", "Disco", "Funk", "Grunge", "Hip-Hop",
			"Jazz", "Metal", "New Age", "Oldies", "Other", "Pop", "R&B", "Rap", "Reggae", "Rock",
			"Techno", "Industrial", "Alternative", "Ska", "Death Metal", "Pranks", "Soundtrack",
			"Euro-Techno", "Ambient", "Trip-Hop", "Vocal", "Jazz+Funk", "Fusion", "Trance",
			"Classical", "Instrumental", "Acid", "House", "Game", "Sound Clip", "Gospel", "Noise",
			"AlternRock", "Bass", "Soul", "Punk", "Space", "Meditative", "Instrumental Pop",
			"Instrumental Rock", "Ethnic", "Gothic", "Darkwave", "Techno-Industrial", "Electronic",
			"Pop-Folk", "Eurodance", "Dream", "Southern Rock", "Comedy", "Cult", "Gangsta",
			"Top 40", "Christian Rap", "Pop/Funk", "Jungle", "Native American", "Cabaret",
			"New Wave", "Psychadelic", "Rave", "Showtunes", "Trailer", "Lo-Fi", "Tribal",
			"Acid Punk", "Acid Jazz", "Polka", "Retro", "Musical", "Rock & Roll", "Hard Rock",
			"Folk", "Folk-Rock", "National Folk", "Swing", "Fast Fusion", "Bebob", "Latin",
			"Revival", "Celtic", "Bluegrass", "Avantgarde", "Gothic Rock", "Progressive Rock",
			"Psychedelic Rock", "Symphonic Rock", "Slow Rock", "Big Band", "Chorus",
			"Easy Listening", "Acoustic", "Humour", "Speech", "Chanson", "Opera", "Chamber Music",
			"Sonata", "Symphony", "Booty Bass", "Primus", "Porn Groove", "Satire", "Slow Jam",
			"Club", "Tango", "Samba", "Folklore", "Ballad", "Power Ballad", "Rhythmic Soul",
			"Freestyle", "Duet", "Punk Rock", "Drum Solo", "A capella", "Euro-House", "Dance Hall"
		};

		/// <summary>
		/// Set only after the "TAG" marker is found. Without the marker, every text field stays "".
		/// </summary>
		public bool HasTag;
		public string Title = "";
		public string Artist = "";
		public string Album = "";
		public string Year = "";
		public string Comment = "";
		/// <summary>
		/// Stays 0 unless the comment field holds a v1.1 track byte.
		/// </summary>
		public byte Track;
		public string Genre = "";

		/// <summary>
		/// Standard genre name of a code, "" for a code without one.
		/// </summary>
		public static string GenreFromCode(byte code)
		{
			// A byte is never negative, so only the upper bound needs a check. So 17 gives "Rock",
			// but 200 lies past the table and gives "".
			return (code < Genres.Length) ? Genres[code] : "";
		}

		public void Read(string file)
		{
			byte[] tag;
			try
			{
				using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
				{
					// A file shorter than the block can't hold a tag. Returning here leaves HasTag
					// false.
					if (fs.Length < 128) return;
					// The block is always the file's last 128 bytes, so the seek is relative to
					// the end.
					fs.Seek(-128, SeekOrigin.End);
					tag = new BinaryReader(fs).ReadBytes(128);
				}
			}
			catch (Exception) {return;}

			// Without the marker, the last bytes are audio or something else, so no field is set.
			if (Encoding.ASCII.GetString(tag, 0, 3) != "TAG") return;
			HasTag = true;
			// Layout: title 3–32, artist 33–62, album 63–92, year 93–96, comment 97–126, genre
			// 127.
			Title = GetText(tag, 3, 30);
			Artist = GetText(tag, 33, 30);
			Album = GetText(tag, 63, 30);
			Year = GetText(tag, 93, 4);
			// v1.1: a zero byte before the comment's last byte makes that byte the track.
			if (tag[125] == 0 && tag[126] != 0)
			{
				Track = tag[126];
				// When byte 126 is the track and byte 125 its zero separator, only 28 bytes of
				// text remain for the comment.
				Comment = GetText(tag, 97, 28);
			}
			else
			{
				Comment = GetText(tag, 97, 30);
			}
			// A code outside the table gives "" and not an error.
			Genre = GenreFromCode(tag[127]);
		}

		private static string GetText(byte[] tag, int start, int length)
		{
			// Fields are padded with zero bytes or spaces, so both are trimmed from each end. Code
			// page 28591 maps every byte to one character, so no byte is rejected.
			return Encoding.GetEncoding(28591).GetString(tag, start, length).Trim('\0', ' ');
		}
	}
}
