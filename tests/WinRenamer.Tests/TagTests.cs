/*
 * Tests the ID3 readers on files that Mp3File writes, or on hand-built byte arrays: ID3v2 frames
 * in versions 2.2, 2.3 and 2.4, comment frames in two encodings, frames cut short, and the ID3v1
 * track and genre as merged by Id3Combined. Each test reuses one temporary file, and Dispose
 * deletes it.
 */
using System;
using System.IO;
using System.Text;
using TagInfo;
using Xunit;

namespace WinRenamer.Tests
{
	public class TagTests : IDisposable
	{
		/// <summary>
		/// GetTempFileName creates an empty file, which each test overwrites.
		/// </summary>
		string file = Path.GetTempFileName();

		public void Dispose() { File.Delete(file); }

		[Fact]
		public void Id3v22Frames()
		{
			Mp3File.Write(file, 2, new string[,] { { "TT2", "Title" }, { "TP1", "Artist" }, { "TCO", "Jazz" } });
			Id3v2 tag = new Id3v2();
			tag.Read(file);
			Assert.Equal("Title", tag.Title);
			Assert.Equal("Artist", tag.Artist);
			Assert.Equal("Jazz", tag.Genre);
			// Reading again with the same object replaces Title with the new file's value.
			Mp3File.Write(file, 2, new string[,] { { "TT2", "Other" } });
			tag.Read(file);
			Assert.Equal("Other", tag.Title);
		}

		[Fact]
		public void Id3v24SyncSafeFramesGenreCodeAndTrackOfTotal()
		{
			// A 200-character title makes a frame size of 201, which is past 127, so the v2.4
			// sync-safe size needs two 7-bit bytes.
			string title = new string('t', 200);
			// "(17)" is a v1 genre code in brackets, and "3/12" holds a track and a total.
			Mp3File.Write(file, 4, new string[,] { { "TIT2", title }, { "TCON", "(17)" }, { "TRCK", "3/12" } });
			Id3v2 tag = new Id3v2();
			tag.Read(file);
			Assert.Equal(title, tag.Title);
			Assert.Equal("Rock", tag.Genre);
			Assert.Equal("3", tag.TrackString);
			Assert.Equal("12", tag.TotalTracks);
		}

		[Fact]
		public void CommentIsTheTextAfterLanguageAndDescription()
		{
			// Builds a byte-order mark plus UTF-16 little-endian bytes, carried as ISO-8859-1
			// characters so that Mp3File writes them unchanged.
			Func<string, string> utf16 = s => Encoding.GetEncoding(28591).GetString(Encoding.Unicode.GetBytes("\uFEFF" + s));
			// COMM data is a 3-byte language, a description ending in a zero byte, and then the
			// comment text.
			Mp3File.Write(file, 3, new string[,] { { "COMM", "engAbout\0Great tune" } });
			Id3v2 tag = new Id3v2();
			tag.Read(file);
			Assert.Equal("Great tune", tag.Comment);
			// Encoding byte 1 is UTF-16, where the description ends in two zero bytes.
			Mp3File.Write(file, 3, new string[,] { { "COMM", "eng" + utf16("About") + "\0\0" + utf16("Great tune") } }, null, 1);
			tag = new Id3v2();
			tag.Read(file);
			Assert.Equal("Great tune", tag.Comment);
		}

		[Fact]
		public void FrameThatCannotBeWholeEndsTheReading()
		{
			// The TIT2 size is 256 (0,0,1,0), more than the 10 bytes left in the file, so the
			// frame is read as padding. The tag is still found, but it has no title.
			File.WriteAllBytes(file, new byte[] { (byte)'I', (byte)'D', (byte)'3', 3, 0, 0, 0, 0, 0, 20,
				(byte)'T', (byte)'I', (byte)'T', (byte)'2', 0, 0, 1, 0, 0, 0, 0, (byte)'a', 0, 0, 0, 0, 0, 0, 0, 0 });
			Id3v2 tag = new Id3v2();
			tag.Read(file);
			Assert.True(tag.HasTag);
			Assert.Equal("", tag.Title);
			// A last frame that ends where the tag does, with no padding, is the last one read.
			File.WriteAllBytes(file, new byte[] { (byte)'I', (byte)'D', (byte)'3', 3, 0, 0, 0, 0, 0, 12,
				(byte)'T', (byte)'I', (byte)'T', (byte)'2', 0, 0, 0, 2, 0, 0, 0, (byte)'a', 0xFF, 0xFB, 0x90, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
			tag = new Id3v2();
			tag.Read(file);
			Assert.Equal("a", tag.Title);
			// Reading stops at the tag size, so the audio bytes 0xFF 0xFB after it are not taken
			// as a second frame.
			Assert.Single(tag.framesHash);
		}

		[Fact]
		public void Id3v1TrackAndGenre()
		{
			// Byte 125 stays zero and byte 126 is 7, so the v1.1 track is read. Genre 200 is past
			// the table and gives "".
			File.WriteAllBytes(file, Mp3File.V1("T", "A", "B", "1999", 7, 200));
			Id3Combined tag = new Id3Combined();
			tag.Read(file);
			Assert.Equal("T", tag.Title);
			Assert.Equal(7, tag.Track);
			Assert.Equal("", tag.Genre);
			// The extension check is expected to ignore case.
			Assert.True(Id3Combined.IsId3FileFormat("MP3"));
		}
	}
}
