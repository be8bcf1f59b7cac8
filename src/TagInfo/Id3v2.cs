using System;
using System.Collections;
using System.IO;
using System.Text;
using Common;

namespace TagInfo
{
	// http://www.id3.org/id3v2.4.0-structure.txt
	public class Id3v2
	{
		/// <summary>
		/// Indexed by a text frame's first byte, 0 to 3.
		/// </summary>
		static Encoding[] EncodingList = {
											 Encoding.GetEncoding(28591), //ISO-8859-1
											 Encoding.Unicode,
											 Encoding.BigEndianUnicode,
											 Encoding.UTF8
										 };

		public string File;
		public bool HasTag;
		public byte Flags;
		public uint Size;
		public byte Version;
		public byte Revision;

		public enum FlagType : byte {
										Unsynchronisation    = 0x80,
										ExtendedHeaderPresent= 0x40,
										ExperimentalIndicator= 0x20,
										FooterPresent        = 0x10,
										/// <summary>
										/// These reuse the header flag bit values but describe the
										/// extended header's own flags byte, not Flags.
										/// </summary>
										ExtTagIsUpdate       = 0x80,
										ExtCrcPresent        = 0x40,
										ExtRestrictions       = 0x20,
									};
		// Songs Info
		public string Title;
		public string Artist;
		public string Album;
		public string Year;
		public string Comment;
		public string Genre;
		public string TrackString;
		public string TotalTracks;
		/// <summary>
		/// The cast to byte keeps only the low 8 bits, so 300 reads as 44.
		/// </summary>
		public byte Track {get { return (byte)Utils.TryParse0(TrackString); }}

		// Extended Header
		public uint ExtHeaderSize;
		// Frames
		const int ID3_HEADER_SIZE = 10;
		public Hashtable framesHash;

		public bool IsFlagSet(FlagType flag)
		{
			return (this.Flags & (byte)flag) > 0;
		}

		public Id3v2()
		{
			File = "";
			HasTag = false;
			Flags = 0;
			Size = 0;
			Version = 0;
			Revision = 0;
			Title = "";
			Artist = "";
			Album = "";
			Year = "";
			Comment = "";
			Genre = "";
			TrackString = "";
			TotalTracks = "";
			ExtHeaderSize = 0;
			framesHash = new Hashtable();
		}

		/// <summary>
		/// Each byte adds its low 7 bits, most significant first. For example, bytes 00 00 02 01
		/// give 2*128+1 = 257. Four bytes hold at most 28 bits.
		/// </summary>
		public static uint DecodeSyncSafeNumber(byte[] bytes)
		{
			uint x = 0;
			foreach (byte b in bytes)
			{
				x = (x << 7) | (uint)(b & 0x7F);
			}
			return x;
		}

		private string GetTextFrameInfo(string frameName)
		{
			if (framesHash.Contains(frameName))
			{
				byte[] data = ((Id3v2Frame)framesHash[frameName]).Data;
				if (data == null || data.Length == 0) return "";
				byte encoding = data[0]; // Encoding of the text frames

				// Encoding bytes above 3 yield an empty string.
				if (encoding <= 3)
				{
					// A comment frame (COM, COMM) has its text after the language and the description.
					int start = frameName.StartsWith("COM") ? CommentTextStart(data, encoding) : 1;
					string rawStr = EncodingList[encoding].GetString(data, start, data.Length-start);

					rawStr = rawStr.Trim('\uFFFE','\uFEFF','\0');

					return rawStr.Trim();
				}
			}
			return "";
		}

		/// <summary>
		/// Skips a comment frame's encoding byte, 3-byte language and description, which ends
		/// with a zero (two zero bytes in UTF-16).
		/// </summary>
		private static int CommentTextStart(byte[] data, byte encoding)
		{
			int width = (encoding == 1 || encoding == 2) ? 2 : 1;
			int pos = 4;
			while (pos + width <= data.Length && (data[pos] != 0 || data[pos + width - 1] != 0))
				pos += width;
			return Math.Min(pos + width, data.Length);
		}

		public void Read(string file)
		{
			File = file;
			BinaryReader br;
			FileStream fs;

			// If the file cannot be opened, all fields keep their previous values.
			try {fs = new FileStream(File, FileMode.Open, FileAccess.Read);}
			catch (Exception) {return;}

			br = new BinaryReader(fs);
			// Frames of a file read before are dropped.
			framesHash.Clear();

			try
			{
				ReadHeader(br);

				if (HasTag)
				{
					if (IsFlagSet(FlagType.ExtendedHeaderPresent))
						ReadExtendedHeader(br);

					ReadFrames(br);

					if (IsFlagSet(FlagType.FooterPresent))
						ReadFooter(br);
				}

				// Runs even without a tag. With no frames, every field becomes empty.
				ParseSongInfoFrames();
			}
			finally
			{
				br.Close();
			}
		}

		private void ReadHeader(BinaryReader br)
		{
			HasTag = false;

			if (br.BaseStream.Length < ID3_HEADER_SIZE)	return;
			
			if( Encoding.ASCII.GetString(br.ReadBytes(3)) != "ID3") return;
			
			Version = br.ReadByte();
			Revision = br.ReadByte();
			Flags = br.ReadByte();
			// Adding the 10-byte header makes Size the file offset where the tag ends. A tag
			// claiming more than the file holds is ignored.
			Size = Id3v2.DecodeSyncSafeNumber(br.ReadBytes(4)) + ID3_HEADER_SIZE;
			
			if( Size > (uint)br.BaseStream.Length ) return;
			
			HasTag = true;
		}

		private void ReadFrames(BinaryReader br)
		{
			do
			{
				Id3v2Frame frame = Id3v2Frame.Read(br, Version);

				if (frame.IsPadding) 
				{
					// Padding fills the rest of the tag, so reading jumps straight to its end.
					br.BaseStream.Position = Size;
					break;
				}
				
				// A repeated frame ID makes Add throw, so the first occurrence is kept.
				try 
				{	framesHash.Add(frame.Id, frame);
				}catch (Exception) {}

			} while (br.BaseStream.Position < Size);
		}

		private void ReadFooter(BinaryReader br)
		{
		}

		private void ReadExtendedHeader(BinaryReader br)
		{
			ExtHeaderSize = Id3v2.DecodeSyncSafeNumber(br.ReadBytes(4));
			br.ReadBytes(2);
			long remaining = br.BaseStream.Length - br.BaseStream.Position;
			if (remaining < 0) remaining = 0;
			// The size leaves out its own 4 bytes in v2.3 and counts them in v2.4, so what is
			// already read is taken off. The skip is capped at the bytes left, so the position
			// never passes the end of the stream.
			long skip = Math.Max(0, (long)ExtHeaderSize - (Version == 3 ? 2 : 6));
			br.BaseStream.Position += Math.Min(skip, remaining);
		}

		private void ParseSongInfoFrames()
		{
			// Version 2 tags use three-letter frame IDs.
			if (Version == 2)
			{
				Title       = GetTextFrameInfo("TT2");
				Artist      = GetTextFrameInfo("TP1");
				Album       = GetTextFrameInfo("TAL");
				Year        = GetTextFrameInfo("TYE");
				TrackString = GetTextFrameInfo("TRK");
				Genre       = GetTextFrameInfo("TCO");
				Comment     = GetTextFrameInfo("COM");
			}
			else
			{
				Title       = GetTextFrameInfo("TIT2");
				Artist      = GetTextFrameInfo("TPE1");
				Album       = GetTextFrameInfo("TALB");
				Year        = GetTextFrameInfo("TYER");
				TrackString = GetTextFrameInfo("TRCK");
				Genre       = GetTextFrameInfo("TCON");
				Comment     = GetTextFrameInfo("COMM");
			}

			// Process Genre
			// If it is a genre code, convert it into a text
			string gStr = Genre.Trim('(',')');

			int gCode = Common.Utils.TryParse(gStr);
			if (gCode >= 0 && gCode < 256)
			{
				gStr = Id3v1.GenreFromCode((byte)gCode);
				if (gStr != "") Genre = gStr;
			}

			// Track and total tracks
			string[] a = TrackString.Split('/');
			// "3/12" gives TrackString "3" and TotalTracks "12". Without a slash, TotalTracks is
			// left unchanged.
			if ( a.Length > 1)
			{
				TrackString = a[0];
				TotalTracks = a[1];
			}
		}
	}
}
