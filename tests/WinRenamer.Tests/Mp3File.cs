using System.Collections.Generic;
using System.IO;
using System.Text;

namespace WinRenamer.Tests
{
	// Writes a small MP3 file with an ID3v2 tag of the given version, its frames in the given
	// text encoding (their text holding the bytes as ISO-8859-1 characters) and, if given, an ID3v1 tag.
	static class Mp3File
	{
		public static string Write(string path, byte version, string[,] frames, byte[] v1 = null, byte encoding = 0)
		{
			List<byte> body = new List<byte>();
			for (int i = 0; i < frames.GetLength(0); i++)
			{
				byte[] text = Encoding.GetEncoding(28591).GetBytes(frames[i, 1]);
				int size = text.Length + 1;
				body.AddRange(Encoding.ASCII.GetBytes(frames[i, 0]));
				if (version == 2) body.AddRange(new byte[] { 0, (byte)(size >> 8), (byte)size });
				else if (version == 3) body.AddRange(new byte[] { 0, 0, (byte)(size >> 8), (byte)size, 0, 0 });
				else body.AddRange(new byte[] { 0, 0, (byte)(size >> 7), (byte)(size & 0x7F), 0, 0 });
				body.Add(encoding);
				body.AddRange(text);
			}
			body.AddRange(new byte[16]); // Padding
			List<byte> file = new List<byte>(Encoding.ASCII.GetBytes("ID3"));
			file.AddRange(new byte[] { version, 0, 0, 0, 0, (byte)(body.Count >> 7), (byte)(body.Count & 0x7F) });
			file.AddRange(body);
			file.AddRange(new byte[] { 0xFF, 0xFB, 0x90, 0x00 }); // Audio
			if (v1 != null) file.AddRange(v1);
			File.WriteAllBytes(path, file.ToArray());
			return path;
		}

		public static byte[] V1(string title, string artist, string album, string year, byte track, byte genre)
		{
			byte[] tag = new byte[128];
			Encoding.ASCII.GetBytes("TAG").CopyTo(tag, 0);
			Encoding.ASCII.GetBytes(title).CopyTo(tag, 3);
			Encoding.ASCII.GetBytes(artist).CopyTo(tag, 33);
			Encoding.ASCII.GetBytes(album).CopyTo(tag, 63);
			Encoding.ASCII.GetBytes(year).CopyTo(tag, 93);
			tag[126] = track;
			tag[127] = genre;
			return tag;
		}
	}
}
