/*
 * Drives the real WinForms panels and the main window, checking their previews and renames through
 * FileRenamer. RenameThrough shows one panel on a bare form, sets its controls and asks it to
 * rename. Open starts MainForm on a temporary folder that also holds a "sub" directory, so the
 * list always includes a folder row. Every test must assign form, because Dispose disposes it
 * before deleting the folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LorreTor;
using Xunit;

namespace WinRenamer.Tests
{
	public class WindowTests : IDisposable
	{
		string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
		Form form;

		public void Dispose()
		{
			form.Dispose();
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// Searches nested controls by name. A name that doesn't exist throws, because the found
		/// array is empty.
		/// </summary>
		T Find<T>(string name) where T : Control { return (T)form.Controls.Find(name, true)[0]; }

		// The panel shown on a form, so that its Load fills its lists.
		FileRenamer RenameThrough(Control panel, string name, Action set)
		{
			form = new Form();
			form.Controls.Add(panel);
			// Showing the form raises the panel's Load, and DoEvents runs the pending messages, so
			// the combo lists are filled before set selects items by index.
			form.Show();
			Application.DoEvents();
			set();
			FileRenamer r = new FileRenamer(dir, name);
			((IRenamePanel)panel).Rename(r, 4, false);
			return r;
		}

		[Fact]
		public void PanelInsert()
		{
			FileRenamer r = RenameThrough(new PanelInsert(), "abc.txt", () => {
				Find<TextBox>("tbText").Text = "X";
				// Index 2 in the insert list is Column.
				Find<ComboBox>("cbPositionType").SelectedIndex = 2;
				Find<NumericUpDown>("udColumn").Value = 1;
			});
			Assert.Equal("aXbc.txt", r.NewName.Name);
		}

		[Fact]
		public void PanelReplace()
		{
			FileRenamer r = RenameThrough(new PanelReplace(), "bAnana.txt", () => {
				Find<TextBox>("tbSearch").Text = "a";
				Find<TextBox>("tbReplace").Text = "o";
				// Index 4 is All. Matching is case sensitive, so only the lowercase "a" letters
				// change and "A" stays.
				Find<ComboBox>("cbReplaceType").SelectedIndex = 4;
				Find<CheckBox>("cbCaseSensitive").Checked = true;
			});
			Assert.Equal("bAnono.txt", r.NewName.Name);
		}

		[Fact]
		public void PanelExtension()
		{
			FileRenamer r = RenameThrough(new PanelExtension(), "a.txt", () => {
				Find<TextBox>("tbNewExtension").Text = "jpg";
				// Index 1 is Upper, so the new extension "jpg" shows as "JPG".
				Find<ComboBox>("cbCase").SelectedIndex = 1;
			});
			Assert.Equal("a.JPG", r.NewName.Name);
		}

		[Fact]
		public void PanelNumbers()
		{
			FileRenamer r = RenameThrough(new PanelNumbers(), "a.txt", () => {
				// Index 2 puts the number at the start. In the extend list, index 2 is First,
				// padded here to three digits.
				Find<ComboBox>("cbAutoFormat").SelectedIndex = 2;
				Find<ComboBox>("cbFixDigitOccurrence").SelectedIndex = 2;
				Find<NumericUpDown>("udFixDigitCount").Value = 3;
			});
			Assert.Equal("005a.txt", r.NewName.Name);
		}

		[Fact]
		public void PanelMp3()
		{
			Mp3File.Write(Path.Combine(dir, "s.mp3"), 3, new string[,] { { "TIT2", "Title" }, { "TPE1", "Artist" } });
			FileRenamer r = RenameThrough(new PanelMp3(), "s.mp3", () => {
				Find<RadioButton>("rbFreeStyle").Checked = true;
				// In the tag list, index 2 is Artist and index 1 is Title, joined by the separator
				// text.
				Find<ComboBox>("cbMp3Tag1").SelectedIndex = 2;
				Find<TextBox>("tbSeperator1").Text = " - ";
				Find<ComboBox>("cbMp3Tag2").SelectedIndex = 1;
			});
			Assert.Equal("Artist - Title.mp3", r.NewName.Name);
		}

		// The main window on a folder, as Program starts it.
		ListView Open(params string[] files)
		{
			foreach (string file in files) File.WriteAllText(Path.Combine(dir, file), "");
			// The directory makes every main window test also show a folder row, which the tests
			// expect first in the list.
			Directory.CreateDirectory(Path.Combine(dir, "sub"));
			form = new MainForm(dir);
			form.Show();
			Application.DoEvents();
			return Find<ListView>("listView");
		}

		static string[] Column(ListView list, int column)
		{
			string[] texts = new string[list.Items.Count];
			// By these tests, column 0 holds the old name, column 1 the new name and column 2 the
			// status.
			for (int i = 0; i < texts.Length; i++) texts[i] = list.Items[i].SubItems[column].Text;
			return texts;
		}

		[Fact]
		public void TypingIntoAPanelPreviewsEachItem()
		{
			ListView list = Open("a.txt", "b.txt");
			// Typing alone updates every row without a button. The folder gets the prefix too, and
			// the extensions are left alone.
			Find<TextBox>("tbText").Text = "X_";
			Assert.Equal(new[] { "sub", "a.txt", "b.txt" }, Column(list, 0));
			Assert.Equal(new[] { "X_sub", "X_a.txt", "X_b.txt" }, Column(list, 1));
			Assert.Equal(new[] { "Preview Ok", "Preview Ok", "Preview Ok" }, Column(list, 2));
		}

		[Fact]
		public void DuplicateIsNotRenamed()
		{
			ListView list = Open("a.txt", "b.txt");
			Find<TextBox>("tbSearch").Text = "a";
			Find<TextBox>("tbReplace").Text = "B";
			// "a.txt" would become "B.txt", which clashes with "b.txt" when case is ignored, so
			// that row is marked Duplicate and skipped.
			Assert.Equal(new[] { "No Change", "Duplicate Name", "No Change" }, Column(list, 2));
			Find<Button>("btnRename").PerformClick();
			Assert.True(File.Exists(Path.Combine(dir, "a.txt")));
		}

		[Fact]
		public void RenameRenamesOnDisk()
		{
			ListView list = Open("a.txt");
			Find<TextBox>("tbNewExtension").Text = "md";
			Find<Button>("btnRename").PerformClick();
			Assert.True(File.Exists(Path.Combine(dir, "a.md")));
			// The folder also takes the new extension, and after renaming, column 0 shows the new
			// names.
			Assert.Equal(new[] { "sub.md", "a.md" }, Column(list, 0));
			Assert.Equal(new[] { "Success", "Success" }, Column(list, 2));
		}

		[Fact]
		public void Mp3PanelDecidesNameAndStatusAfterTheOtherPanels()
		{
			Mp3File.Write(Path.Combine(dir, "a.mp3"), 3, new string[,] { { "TIT2", "Title" }, { "TPE1", "Artist" } });
			ListView list = Open("b.jpg", "notag.mp3");
			Find<ComboBox>("cbCommonMp3Tag").SelectedIndex = 2;
			Assert.Equal("Artist - Title.mp3", Column(list, 1)[1]);
			// Rows are sub, a.mp3, b.jpg and notag.mp3. The empty notag.mp3 passes the extension
			// check but has no tags.
			Assert.Equal(new[] { "Not Id3 File", "Preview Ok", "Not Id3 File", "Empty Tags" }, Column(list, 2));
			Find<Button>("btnRename").PerformClick();
			string[] names = Array.ConvertAll(Directory.GetFileSystemEntries(dir), Path.GetFileName);
			Array.Sort(names);
			// Only the row whose status was Preview Ok is renamed on disk.
			Assert.Equal(new[] { "Artist - Title.mp3", "b.jpg", "notag.mp3", "sub" }, names);
		}

		[Fact]
		public void ResetBringsThePanelsBack()
		{
			ListView list = Open("a.txt");
			Find<TextBox>("tbText").Text = "X";
			Find<ComboBox>("cbCase").SelectedIndex = 1;
			// Reset clears the panel controls and sets every new name back to the old name.
			Find<Button>("btnReset").PerformClick();
			Assert.Equal("", Find<TextBox>("tbText").Text);
			Assert.Equal(new[] { "sub", "a.txt" }, Column(list, 1));
		}
	}
}
