using System;
using System.IO;
using System.Text;

namespace TagInfo
{
	/// <summary>
	/// One ID3v2 frame: v2.2 has a three-letter id and a 3-byte size; v2.3 a four-letter id,
	/// a 4-byte size and 2 flag bytes; v2.4 the same with a sync-safe size.
	/// </summary>
	public class Id3v2Frame
	{
		public string Id = "";
		public byte[] Data;
		/// <summary>
		/// A zero byte where an id starts, or a frame that can't be whole, ends the reading.
		/// </summary>
		public bool IsPadding;

		public static Id3v2Frame Read(BinaryReader br, byte version)
		{
			Id3v2Frame frame = new Id3v2Frame();
			int idLength = (version == 2) ? 3 : 4;
			int headerLength = (version == 2) ? 6 : 10;
			Stream s = br.BaseStream;

			// Too few bytes for a frame header read as padding.
			byte[] id = (s.Length - s.Position < headerLength) ? new byte[1] : br.ReadBytes(idLength);
			if (id[0] == 0)
			{
				frame.IsPadding = true;
				return frame;
			}
			frame.Id = Encoding.ASCII.GetString(id);
			byte[] size = br.ReadBytes(idLength);
			long length = 0;
			if (version == 4)
				length = Id3v2.DecodeSyncSafeNumber(size);
			else
				foreach (byte b in size) length = (length << 8) | b;
			if (version != 2) br.ReadBytes(2); // Flags

			if (length > s.Length - s.Position)
			{
				frame.IsPadding = true;
				return frame;
			}
			frame.Data = br.ReadBytes((int)length);
			return frame;
		}
	}
}
