/*
 * Tests FileRenamer's rename operations, checking the previewed NewName and the StatusLevel or
 * StatusMessage each step leaves. Each test builds renamers through R on a fresh temporary folder
 * and calls one or more operations, each acting on the new name the previous step left. Only the
 * disk, folder and MP3 tests create real files, the MP3 ones through Mp3File. Parallel test runs
 * are off for the assembly, so the static special-word list that one test changes is not shared
 * with another test running at the same time.
 */
using System;
using System.IO;
using LorreTor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WinRenamer.Tests
{
	public class EngineTests : IDisposable
	{
		/// <summary>
		/// Each test instance gets its own random folder, which Dispose deletes along with its
		/// contents.
		/// </summary>
		string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

		public void Dispose() { Directory.Delete(dir, true); }

		/// <summary>
		/// The named file need not exist. Most tests only preview names and never create the file.
		/// </summary>
		FileRenamer R(string name) { return new FileRenamer(dir, name); }

		[Fact]
		public void InsertAtColumn()
		{
			FileRenamer r = R("abc.txt");
			// With false the extension is left alone. Column 1 inserts after the first character,
			// so "abc" becomes "a" + "X" + "bc".
			r.InsertText(false, "X", RenameType.Column, 1);
			Assert.Equal("aXbc.txt", r.NewName.Name);
			Assert.Equal(StatusLevelType.PreviewOk, r.StatusLevel);
		}

		[Fact]
		public void ReplaceSecondLastAndAll()
		{
			FileRenamer r = R("banana.txt");
			// The last argument false lets "AN" match "an". In "banana" the matches start at 1 and
			// 3, and the second becomes "_", giving "ban_a".
			r.ReplaceText(false, RenameType.Second, "AN", "_", false);
			Assert.Equal("ban_a.txt", r.NewName.Name);
			r = R("banana.txt");
			// The last "a" is at index 5, so only it becomes "o".
			r.ReplaceText(false, RenameType.Last, "a", "o", true);
			Assert.Equal("banano.txt", r.NewName.Name);
			r = R("banana.txt");
			// Both matches, at 1 and 3, become "anan". Replaced text is not searched again, so the
			// result is "b" + "anan" + "anan" + "a".
			r.ReplaceText(false, RenameType.All, "an", "anan", true);
			Assert.Equal("banananana.txt", r.NewName.Name);
		}

		[Fact]
		public void ExtensionAndItsCase()
		{
			FileRenamer r = R("a.txt");
			r.ExtensionChangeTo("jpg");
			// The case change acts on the extension that ExtensionChangeTo just set, so "txt"
			// becomes "jpg" and then "JPG".
			r.ExtensionCaseChange(RenameType.Upper);
			Assert.Equal("a.JPG", r.NewName.Name);
			Assert.Equal("Extension Changed", r.StatusMessage);
		}

		[Fact]
		public void AddAndAdjustNumbers()
		{
			FileRenamer r = R("a.txt");
			// Expects "020": three digits between "[" and "]", placed before the old name.
			r.AutoNumberAdd(false, RenameType.Start, 3, "[", "]", 10, 5, 2);
			Assert.Equal("[020]a.txt", r.NewName.Name);
			r = R("a.txt");
			// With true and NoOldName, the whole name, extension included, is replaced by the bare
			// number.
			r.AutoNumberAdd(true, RenameType.NoOldName, 1, "", "", 7, 1, 0);
			Assert.Equal("7", r.NewName.Name);
			r = R("a0005b7c123.txt");
			// Every digit run is brought to two digits. "0005" loses leading zeros to become "05",
			// "7" gains one to become "07", and "123" keeps its three digits.
			r.AutoNumberExtend(false, RenameType.All, 2);
			Assert.Equal("a05b07c123.txt", r.NewName.Name);
			r = R("cd1 track7.txt");
			// Last changes only the final digit run, "7" to "007", and leaves "cd1" as it is.
			r.AutoNumberExtend(false, RenameType.Last, 3);
			Assert.Equal("cd1 track007.txt", r.NewName.Name);
		}

		[Fact]
		public void Mp3CommonAndCustomNames()
		{
			// The v2.3 frames give title, artist and track. Album, year and genre 17 come only
			// from the v1 tag.
			Mp3File.Write(Path.Combine(dir, "song.mp3"), 3,
				new string[,] { { "TIT2", "Live?" }, { "TPE1", "AC/DC" }, { "TRCK", "3/12" } },
				Mp3File.V1("v1 title", "v1 artist", "Album", "2001", 0, 17));
			FileRenamer r = R("song.mp3");
			r.Mp3Common(RenameType.TrArAlTi, true);
			// The track "3/12" becomes "03". The "/" in AC/DC and the "?" in Live? become "_", and
			// the album is filled from v1.
			Assert.Equal("03 - AC_DC - Album - Live_.mp3", r.NewName.Name);
			Assert.Equal(StatusLevelType.PreviewOk, r.StatusLevel);
			r.Reset();
			// Text and tags alternate: year 2001 and genre 17 ("Rock") come from v1, and OldName
			// inserts the old name without its extension.
			r.Mp3FreeStyle("(", RenameType.Year, ") ", RenameType.Genre, " ", RenameType.OldName, "!", true);
			Assert.Equal("(2001) Rock song!.mp3", r.NewName.Name);
			// This file has no v1 tag and no album, which TrTiYe doesn't need, so it still
			// previews fine.
			Mp3File.Write(Path.Combine(dir, "noalbum.mp3"), 3, new string[,] { { "TIT2", "Title" }, { "TRCK", "3" }, { "TYER", "2001" } });
			r = R("noalbum.mp3");
			r.Mp3Common(RenameType.TrTiYe, true);
			Assert.Equal("03 - Title (2001).mp3", r.NewName.Name);
			Assert.Equal(StatusLevelType.PreviewOk, r.StatusLevel);
		}

		[Fact]
		public void Mp3EmptyTagsAndOtherFiles()
		{
			Mp3File.Write(Path.Combine(dir, "song.mp3"), 3, new string[,] { { "TIT2", "Title" } });
			FileRenamer r = R("song.mp3");
			// No artist exists in either tag, so ArTi ends in an Error.
			r.Mp3Common(RenameType.ArTi, true);
			Assert.Equal(StatusLevelType.Error, r.StatusLevel);
			Assert.Equal("Empty Tags", r.StatusMessage);
			// A missing Album in free style gives only a Warning and leaves its place empty, so
			// the name becomes "Title" + " ".
			r.Mp3FreeStyle("", RenameType.Title, " ", RenameType.Album, "", RenameType.None, "", false);
			Assert.Equal(StatusLevelType.Warning, r.StatusLevel);
			Assert.Equal("Title .mp3", r.NewName.Name);
			// Only the extension is checked, so a .wav name is refused even though no such file
			// exists.
			r = R("song.wav");
			r.Mp3Common(RenameType.Title, true);
			Assert.Equal("Not Id3 File", r.StatusMessage);
		}

		[Fact]
		public void CaseChanges()
		{
			FileRenamer r = R("don't stop-me now.txt");
			// Word case capitalizes after spaces and hyphens but not after an apostrophe.
			r.CaseChange(false, RenameType.Word);
			Assert.Equal("Don't Stop-Me Now.txt", r.NewName.Name);
			r = R("hELLO wORLD.txt");
			// With the extension included, Sentence still leaves "txt" lowercase and lowers every
			// letter after the first.
			r.CaseChange(true, RenameType.Sentence);
			Assert.Equal("Hello world.txt", r.NewName.Name);
			r = R("aB.txt");
			r.CaseChange(false, RenameType.Toggle);
			Assert.Equal("Ab.txt", r.NewName.Name);
		}

		[Fact]
		public void SpaceConversion()
		{
			FileRenamer r = R("a_b.c%20d.txt");
			r.SpaceConvert(false, true, true, false, true, false, false, true);
			Assert.Equal("a-b-c-d.txt", r.NewName.Name);
			r.SpaceAroundHyphens(false);
			Assert.Equal("a - b - c - d.txt", r.NewName.Name);
		}

		[Fact]
		public void SplitWords()
		{
			FileRenamer r = R("MyHTMLFile2go.txt");
			r.SplitWords(false);
			Assert.Equal("My HTML File 2 go.txt", r.NewName.Name);
		}

		[Fact]
		public void ExtraSpaces()
		{
			FileRenamer r = R("  a   b  .txt");
			r.DeleteExtraSpaces(false, true, false, false);
			Assert.Equal("a b.txt", r.NewName.Name);
			r = R(" a b .txt");
			r.DeleteExtraSpaces(false, false, false, true);
			Assert.Equal("a b .txt", r.NewName.Name);
		}

		[Fact]
		public void SpecialWordDictionary()
		{
			string file = Path.Combine(dir, "words.txt");
			// The lines carry surrounding spaces and include a blank line, to show what reading
			// keeps.
			File.WriteAllText(file, " USA \nof\n\nDVD\n");
			try
			{
				Assert.False(FileRenamer.ReadSpecialWords(Path.Combine(dir, "missing.txt")));
				Assert.True(FileRenamer.ReadSpecialWords(file));
				FileRenamer r = R("of mice: of usa dvd and.txt");
				// Listed words take their dictionary spelling whatever their case, so "usa"
				// becomes "USA" and "dvd" becomes "DVD". Words not in the list, such as "mice:"
				// and "and", stay as they are.
				r.CaseDictionary(false, true);
				Assert.Equal("of mice: of USA DVD and.txt", r.NewName.Name);
				Assert.True(FileRenamer.WriteSpecialWords(file));
				// Writing saves the words trimmed and drops the blank line.
				Assert.Equal(new[] { "USA", "of", "DVD" }, File.ReadAllLines(file));
			}
			finally
			{
				// Run in finally so the shared static list returns to the defaults even when an
				// assert fails.
				FileRenamer.ResetSpecialWords();
			}
			// With only the defaults in use, writing deletes the file and still returns true.
			Assert.True(FileRenamer.WriteSpecialWords(file));
			Assert.False(File.Exists(file));
			Assert.Same(FileRenamer.DefaultSpecialWords, FileRenamer.SpecialWords);
		}

		[Fact]
		public void CountedAndBracketedDeletes()
		{
			FileRenamer r = R("abcdef.txt");
			r.DeleteCountedLetters(false, 2, RenameType.End, 0);
			Assert.Equal("abcd.txt", r.NewName.Name);
			// Column 1 removes two letters after the first one, so "abcd" becomes "a" + "d".
			r.DeleteCountedLetters(false, 2, RenameType.Column, 1);
			Assert.Equal("ad.txt", r.NewName.Name);
			r = R("a(b(c)d)e [x]{y}.txt");
			// A nested "(b(c)d)" goes as one span, and "[x]" goes too. "{y}" stays because its
			// flag is false.
			r.DeleteTextBetween(false, true, true, false);
			Assert.Equal("ae {y}.txt", r.NewName.Name);
		}

		[Fact]
		public void RenameOnDisk()
		{
			File.WriteAllText(Path.Combine(dir, "a.txt"), "");
			FileRenamer r = R("a.txt");
			r.ChangeNameTo("b.txt");
			Assert.True(r.DoRename());
			Assert.True(File.Exists(Path.Combine(dir, "b.txt")));
			Assert.Equal("Success", r.StatusMessage);
			// After a successful rename, OldName holds the new name, so a later rename starts from
			// it.
			Assert.Equal("b.txt", r.OldName.Name);
		}

		[Fact]
		public void Statuses()
		{
			// Each pair is a new name and the status it should give for "a.txt". A change of case
			// alone counts as a change.
			string[,] cases = {
				{ "", "Empty Name" }, { new string('a', 300) + ".txt", "Name Too Long" },
				{ "a.doc", "Extension Changed" }, { "a:b.txt", "Invalid Characters" },
				{ "a.txt", "No Change" }, { "A.TXT", "Preview Ok" } };
			for (int i = 0; i < cases.GetLength(0); i++)
			{
				FileRenamer r = R("a.txt");
				r.ChangeNameTo(cases[i, 0]);
				Assert.Equal(cases[i, 1], r.StatusMessage);
				// For the first five cases DoRename must return false. For "A.TXT" the result
				// isn't checked, since a.txt is never created on disk.
				Assert.False(r.DoRename() && i < 5);
			}
		}

		[Fact]
		public void RenameOfAFileThatIsGone()
		{
			FileRenamer r = R("gone.txt");
			r.ChangeNameTo("b.txt");
			Assert.False(r.DoRename());
			// The file was never created, so the rename fails with this status.
			Assert.Equal("Cannot Find File", r.StatusMessage);
		}

		[Fact]
		public void FolderRenamedByCaseAlone()
		{
			Directory.CreateDirectory(Path.Combine(dir, "doo"));
			// The true marks a directory, so "Doo.x" is one whole name with no extension.
			FileRenamer r = new FileRenamer(dir, "doo", true);
			r.ChangeNameTo("Doo.x");
			Assert.Equal("Preview Ok", r.StatusMessage);
			r.ChangeNameTo("Doo");
			// A rename that only changes case must still succeed, and the folder listing must then
			// show "Doo".
			Assert.True(r.DoRename());
			Assert.Equal(new[] { "Doo" }, Array.ConvertAll(Directory.GetDirectories(dir), Path.GetFileName));
		}
	}
}
