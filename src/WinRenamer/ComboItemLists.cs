/*
 * Holds the fixed option lists that the rename panels show in their combo boxes, each entry
 * pairing display text with a RenameType. FillComboBox binds one array to a ComboBox, so
 * SelectedValue gives the RenameType and SelectedIndex follows the array order. The window tests
 * pick entries by index, so reordering an array changes which rename an index selects.
 */
using System;
using System.Windows.Forms;
using LorreTor;

namespace WinRenamer
{
	/// <summary>
	/// A combo box entry: the text shown and the RenameType given as SelectedValue.
	/// </summary>
	public class ComboItem
	{
		/// <summary>
		/// Both fields are set once in the constructor and exposed read-only.
		/// </summary>
		private string m_text;
		private RenameType m_value;

		public ComboItem(string text, RenameType value)
		{
			m_text = text;
			m_value = value;
		}

		/// <summary>
		/// Data binding finds these two properties by the names "Text" and "Value" given in
		/// FillComboBox. Renaming them breaks both the shown text and SelectedValue.
		/// </summary>
		public string Text { get { return m_text; } }
		public RenameType Value { get { return m_value; } }
	}

	/// <summary>
	/// The panels' combo box lists. Item 0 is None where index 0 turns a feature off.
	/// </summary>
	public class ComboItemLists
	{
		/// <summary>
		/// Has no None entry, so every index selects a position. Index 2 is Column, which the
		/// insert panel test uses with a column of 1.
		/// </summary>
		public static ComboItem[] InsertList = {
			new ComboItem("at start", RenameType.Start),
			new ComboItem("at end", RenameType.End),
			new ComboItem("at column", RenameType.Column)
		};

		/// <summary>
		/// Starts at First with no None entry. Index 4 is All, which the replace panel test picks
		/// to replace every match.
		/// </summary>
		public static ComboItem[] ReplaceList = {
			new ComboItem("1st", RenameType.First),
			new ComboItem("2nd", RenameType.Second),
			new ComboItem("3rd", RenameType.Third),
			new ComboItem("Last", RenameType.Last),
			new ComboItem("All", RenameType.All)
		};

		/// <summary>
		/// Index 2 is Start, which the numbers panel test picks to put the number before the old
		/// name.
		/// </summary>
		public static ComboItem[] AddNumberList = {
			new ComboItem("None", RenameType.None),
			new ComboItem("No old name", RenameType.NoOldName),
			new ComboItem("At start", RenameType.Start),
			new ComboItem("At end", RenameType.End)
		};

		/// <summary>
		/// Unlike ReplaceList, All comes right after None here, so index 2 means First and not
		/// Third.
		/// </summary>
		public static ComboItem[] ExtendNumberList = {
			new ComboItem("None", RenameType.None),
			new ComboItem("All", RenameType.All),
			new ComboItem("1st", RenameType.First),
			new ComboItem("2nd", RenameType.Second),
			new ComboItem("3rd", RenameType.Third),
			new ComboItem("Last", RenameType.Last)
		};

		/// <summary>
		/// Index 1 is Upper, which the extension panel test picks to turn "jpg" into "JPG".
		/// </summary>
		public static ComboItem[] CaseList = {
			new ComboItem("None", RenameType.None),
			new ComboItem("UPPER", RenameType.Upper),
			new ComboItem("lower", RenameType.Lower),
			new ComboItem("Sentence", RenameType.Sentence),
			new ComboItem("Word", RenameType.Word),
			new ComboItem("tOGGLE", RenameType.Toggle),
			new ComboItem("Random", RenameType.Random)
		};

		/// <summary>
		/// Index 2 is ArTi, which the main window test picks to get "Artist - Title".
		/// </summary>
		public static ComboItem[] Mp3CommonList = {
			new ComboItem("None", RenameType.None),
			new ComboItem("Track Title", RenameType.TrTi),
			new ComboItem("Artist - Title", RenameType.ArTi),
			new ComboItem("Artist - Album - Title", RenameType.ArAlTi),
			new ComboItem("Title", RenameType.Title),
			new ComboItem("Track - Album - Title - Year", RenameType.TrAlTiYe),
			new ComboItem("Track - Artist - Album - Title", RenameType.TrArAlTi),
			new ComboItem("Track - Artist - Title", RenameType.TrArTi),
			new ComboItem("Track - Title (Year)", RenameType.TrTiYe)
		};

		/// <summary>
		/// Index 1 is Title and index 2 is Artist, as the free-style panel test relies on.
		/// </summary>
		public static ComboItem[] Mp3TagList = {
			new ComboItem("None", RenameType.None),
			new ComboItem("Title", RenameType.Title),
			new ComboItem("Artist", RenameType.Artist),
			new ComboItem("Album", RenameType.Album),
			new ComboItem("Year", RenameType.Year),
			new ComboItem("Track", RenameType.Track),
			new ComboItem("Genre", RenameType.Genre),
			new ComboItem("Comment", RenameType.Comment),
			new ComboItem("Old Name", RenameType.OldName)
		};

		/// <summary>
		/// Binds the array as the combo's DataSource.
		/// </summary>
		public static void FillComboBox(ComboBox combo, ComboItem[] items)
		{
			// The names match ComboItem's Text and Value properties. Binding items of any other
			// type needs properties with these names.
			combo.DisplayMember = "Text";
			combo.ValueMember = "Value";
			combo.DataSource = items;
		}
	}
}
