using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace LorreTor
{
	// Main rename class.
	// One instance per file/directory to rename.
	// Holds old and new name for a file/directory.
	// Class methods perform the renaming.
    public class FileRenamer
    {
		static Random m_Rand = new Random();
		public FileName OldName;   // Original file name
		public FileName NewName;   // Modified file name
		
		public TagInfo.Id3Combined id3Tag = null;  // Id3 info stored in file (if it exists).

		public string StatusMessage; // Message to describe status.
		public StatusLevelType StatusLevel; // Status Level
		
		public FileRenamer(string path, string name, bool isDir=false)
		{
			OldName = new FileName(path, name, isDir);
			NewName = new FileName(OldName);
			SetStatus(StatusLevelType.None, "No Change");
		}
		
		// Reset (undo changes) to the new name.
		public void Reset()
		{
			NewName = new FileName(OldName);
			SetStatus(StatusLevelType.None, "No Change");
		}
		
		// Convert status level to status color that can be displayed.
		public Color StatusColor
		{
			get
			{
				switch(StatusLevel)
				{
					case StatusLevelType.None:      return Color.Black;
					case StatusLevelType.Success:   return Color.Black;
					case StatusLevelType.Error:     return Color.Red;
					case StatusLevelType.Warning:   return Color.Orange;
					case StatusLevelType.PreviewOk: return Color.Green;
					default:                        return Color.Black;
				}
			}
		}

		// Update status (level and message).
		private void SetStatus(StatusLevelType level, string message)
		{
			StatusLevel = level;
			StatusMessage = message;
		}
		
		// compute status or validity of new name
		// Various combinations are examined to try for insalid name.
		// status is then set to indicate invalid and kind of error, or valid.
		// Valid is when name is different, and valid for windows xp name.
		// Note that one more check occurs in StatusMessage value PreviewOk (preview errors)
		// or Success (Save name results).
		private void RecomputeStatus()
		{
			if (NewName.Name.Length == 0) 
			{
				SetStatus(StatusLevelType.Error, "Empty Name");
				return;
			}

			// A full path of 260 characters or more is rejected before the rename is tried. The
			// check uses the whole path, not just the name.
			if (NewName.FullName.Length >= 260 /* FullName.Length > WIN_MAX_PATH */)
			{
				SetStatus(StatusLevelType.Error, "Name Too Long");
				return;
			}

			// Check for invalid chars
			// \  /  :  ?  *  "  <  > |
			if (NewName.Name.IndexOfAny(Path.GetInvalidPathChars()) != -1
				|| NewName.Name.IndexOfAny(new char[] {'\\', '/', ':', '?', '*'}) != -1)
			{
				SetStatus(StatusLevelType.Error, "Invalid Characters");
				return;
			}

			// The extension comparison ignores case, so "jpg" becoming "JPG" is not flagged. A
			// warning here returns early, so a changed extension skips the no-change check.
			if (NewName.Ext.ToLower() != OldName.Ext.ToLower())
			{
				// Warning, extension changed.
				SetStatus(StatusLevelType.Warning, "Extension Changed");
				return;
			}

			// This comparison is case sensitive, so a change of case alone still counts as a
			// change and gives PreviewOk.
			if (OldName.Name == NewName.Name)
			{
				SetStatus(StatusLevelType.None, "No Change");
				return;
			}
						
			SetStatus(StatusLevelType.PreviewOk, "Preview Ok");
		}
	
		// Common rename helper method
		public static void RenameHelper(string from, string to)
		{
			// Files are moved directly, even when only the case changes. Any other path is treated
			// as a directory.
			if (File.Exists(from)) 
			{
				File.Move(from, to);
			}
			else if(from.ToLower() == to.ToLower()) 
			{
				// Special rule for directories -- can't rename from doo to Doo

				// Create random directory
				string rand = to + "_";
				while (Directory.Exists(rand)) rand += "_";

				// Renaming straight to a name that differs only in case is done through a
				// temporary directory, to + "_" with more underscores until no directory of that
				// name exists. For example "doo" goes to "Doo_" and then to "Doo".
				Directory.Move(from, rand);
				Directory.Move(rand, to);
			}
			else 
			{
				Directory.Move(from, to);
			}
		}
	
		// Perform the actual renaming.
		// Attempt the rename, and catch common errors and set appropriate status, since this
		// is actual error and not a preview.
		public bool DoRename()
		{
			// Nothing to do?
			if (StatusLevel != StatusLevelType.PreviewOk && StatusLevel != StatusLevelType.Warning)
				return false;

			try
			{	    
				// Attempt the rename.
				RenameHelper(OldName.FullName, NewName.FullName);
		    
				// Update name to reflect rename attempt results
				OldName = new FileName(NewName);
				SetStatus(StatusLevelType.Success, "Success");

				// Rename succeeded
				return true;
			}
			catch(PathTooLongException)
			{
				SetStatus(StatusLevelType.Error, "Name Too Long");
			}
			catch(FileNotFoundException)
			{
				SetStatus(StatusLevelType.Error, "Cannot Find File");
			}
			catch(DirectoryNotFoundException)
			{
				SetStatus(StatusLevelType.Error, "Cannot Find File");
			}
			catch(Exception)
			{
				SetStatus(StatusLevelType.Error, "Error");
			}
		
			// Rename failed
			return false;
		}
		
		// Common rename functions
		
		// Replace new name with another name.
		public void ChangeNameTo(string name)
		{
			NewName.Name = name;
			RecomputeStatus();
		}

		// Set new extension to given extention/string.
		public void ExtensionChangeTo(string ext)
		{
			NewName.Ext = ext;
			RecomputeStatus();
		}

		// Change the case of the extension only.
		public void ExtensionCaseChange(RenameType type)
		{
			NewName.Ext = ChangeCaseOfString(NewName.Ext, type);
			RecomputeStatus();
		}

		// Convert underscores, periods, hyphens or %20 to spaces, and/or spaces to
		// underscores, periods or hyphens.
		public void SpaceConvert(bool isExtIncluded, bool fromUscore, bool fromPeriod, bool fromHypen, bool fromP20, bool toUscore, bool toPeriod, bool toHypen)
		{
			// Get name
			string str = NewName.GetName(isExtIncluded);

			// Return if empty string
			if (str.Length == 0)
				return;

			if (fromUscore) str = str.Replace('_', ' ');
			if (fromPeriod) str = str.Replace('.', ' ');
			if (fromHypen) str = str.Replace('-', ' ');
			if (fromP20) str = str.Replace("%20", " ");

			if (toUscore) str = str.Replace(' ', '_');
			if (toPeriod) str = str.Replace(' ', '.');
			if (toHypen) str = str.Replace(' ', '-');

			// Update name with modified value.
			NewName.SetName(str, isExtIncluded);
			RecomputeStatus();
		}

		// Put a space on each side of every hyphen.
		public void SpaceAroundHyphens(bool isExtIncluded)
		{
			// Get name
			string str = NewName.GetName(isExtIncluded);

			// Return if empty string
			if (str.Length == 0)
				return;

			str = str.Replace("-", " - ");

			// Update name with modified value.
			NewName.SetName(str, isExtIncluded);
			RecomputeStatus();
		}

		// Insert spaces between digits and letters, and between words written together
		// (ex: "MyFile12" becomes "My File 12").
		public void SplitWords(bool isExtIncluded)
		{
			// Get name
			string str = NewName.GetName(isExtIncluded);

			// Return if empty string
			if (str.Length == 0)
				return;

			StringBuilder sbStr = new StringBuilder();
			// Loop through all chars
			for (int charCount=0; charCount < str.Length; charCount++)
			{
				// Digit followed by letter
				if (charCount > 0 && Char.IsDigit(str[charCount-1]) && Char.IsLetter(str[charCount]))
				{
					sbStr.Append(' ');
				}

				// A digit followed by a letter already got a space above. These else-if branches
				// add at most one more space before each character.
				if (charCount > 0 && Char.IsLetter(str[charCount-1]) && Char.IsDigit(str[charCount]))
				{
					// Letter followed by digit
					sbStr.Append(' ');
				}
				else if (charCount > 0 && Char.IsLower(str[charCount-1]) && Char.IsUpper(str[charCount]))
				{
					// Lower case followed by upper case
					sbStr.Append(' ');
				}
				else if (charCount > 0 && charCount < str.Length-1 && Char.IsUpper(str[charCount-1])
				         && Char.IsUpper(str[charCount]) && Char.IsLower(str[charCount+1]))
				{
					// Upper case starting a new word after an upper case run
					sbStr.Append(' ');
				}

				sbStr.Append(str[charCount]);
			}
			str = sbStr.ToString();

			// Update name with modified value.
			NewName.SetName(str, isExtIncluded);
			RecomputeStatus();
		}

		// Remove double spaces, and/or spaces at end or start.
		public void DeleteExtraSpaces(bool isExtIncluded, bool all, bool end, bool start)
		{
			// Get name
			string str = NewName.GetName(isExtIncluded);

			// Return if empty string
			if (str.Length == 0)
				return;

			// Doubled spaces are collapsed repeatedly until no pair is left, so runs of any length
			// become a single space.
			if (all)
			{
				while (str.IndexOf("  ") != -1) str = str.Replace("  ", " ");
				str = str.Trim();
			}

			if (end) str = str.TrimEnd();
			if (start) str = str.TrimStart();

			// Update name with modified value.
			NewName.SetName(str, isExtIncluded);
			RecomputeStatus();
		}
	
		// Common implementation to change the case of a string.
		private static string ChangeCaseOfString(string str, RenameType type)
		{
			if (str.Length == 0) return str;
			
			switch (type)
			{
				case RenameType.Upper:
					str = str.ToUpper();
					break;
					
				case RenameType.Lower:
					str = str.ToLower();
					break;
					
				case RenameType.Sentence:
				{
					StringBuilder from = new StringBuilder(str);
					bool upper = true;
					// Loop through all chars
					for (int charCount=0; charCount < from.Length; charCount++)
					{
						// Upper case 1st printable
						if (upper && Char.IsLetterOrDigit(from[charCount]))
						{
							from[charCount] = Char.ToUpper(from[charCount]);
							upper = false;
						}
							// Rest to lower case
						else if (!upper)
						{
							from[charCount] = Char.ToLower(from[charCount]);
						}
					}
					str = from.ToString();
				}
				break;

				case RenameType.Word:
				{
					StringBuilder from = new StringBuilder(str);
					// Loop through all chars
					for (int charCount=0; charCount < from.Length; charCount++)
					{
						// Upper case 1st Char
						if (charCount == 0)
						{
							from[charCount] = Char.ToUpper(from[charCount]);
						}
							// Lower case 
						else if (Char.IsLetterOrDigit(from[charCount-1]))
						{
							from[charCount] = Char.ToLower(from[charCount]);
						}
						else
						{
							bool isTick = false;
							// A letter right after an apostrophe that follows a letter or digit
							// stays lowercase, so "don't" does not become "Don'T".
							if (charCount > 1 && Char.IsLetterOrDigit(from[charCount-2]))
							{
								if (from[charCount-1] == '\'' || from[charCount-1] == '`' || from[charCount-1] == '\u2019')
								{
									isTick = true;
								}
							}
							
							if (isTick)
							{
								// Ex: ain't, don't, won't, aren't, wasn't, doesn't, haven't, hasn't, isn't
								from[charCount] = Char.ToLower(from[charCount]);
							}
							else
							{
								// Upper case
								from[charCount] = Char.ToUpper(from[charCount]);
							}
						}
					}
					
					str = from.ToString();
				}
				break;

				case RenameType.Toggle:
				{
					StringBuilder sbStr = new StringBuilder(str);
					// Loop through all chars in string
					for (int charCount=0; charCount < sbStr.Length; charCount++)
					{
						if (Char.IsUpper(sbStr[charCount]))
						{
							sbStr[charCount] = Char.ToLower(sbStr[charCount]);
						}
						else if (Char.IsLower(sbStr[charCount]))
						{
							sbStr[charCount] = Char.ToUpper(sbStr[charCount]);
						}
					}
					
					str = sbStr.ToString();
				}
				break;

				case RenameType.Random:
				{
					StringBuilder sbStr = new StringBuilder(str);
					// Loop through all chars in string
					for (int charCount=0; charCount < sbStr.Length; charCount++)
					{
						// Each letter's case is chosen at random from a shared generator, so the
						// result differs from run to run.
						if (Char.IsLetter(sbStr[charCount]) && m_Rand.Next(2) == 0)
						{
							sbStr[charCount] = Char.ToLower(sbStr[charCount]);
						}
						else if (Char.IsLetter(sbStr[charCount]))
						{
							sbStr[charCount] = Char.ToUpper(sbStr[charCount]);
						}
					}
					
					str = sbStr.ToString();
				}
				break;
			}
			
			return str;
		}
		
		// Change name's case (has to be the name part only, excluding extention
		public void CaseChange(bool isExtIncluded, RenameType type)
		{
			// Get name
			string str = NewName.GetName(isExtIncluded);
			
			str = ChangeCaseOfString(str, type);
			
			// Update name with modified value.
			NewName.SetName(str, isExtIncluded);
			RecomputeStatus();
		}
		
		// 
        // True/False:  1st word set to upper case
        // True/False:  Last word set to upper case
        // True/False:  1st word after ':' or '-' set to upper case
		// List:        Special words
		private static string[] specialWords = null;

		public static void ResetSpecialWords()
		{
			specialWords = null;
		}

		public static string[] DefaultSpecialWords = new string[] {
			"I", "a", "an", "as", "if", "and", "or", "not", "but", "as", "at", "by",
			"for", "of", "in", "on", "to", "from", "into", "onto", "with",
			"USA", "UK", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X",
			"XI", "XII", "XIII", "XIV", "XV", "XVI", "XVII", "XVIII", "XIX", "XX"
		};
		
		public static string[] SpecialWords
		{
			// When no list has been loaded or set, the built-in default list is used.
			get { return (specialWords == null) ? DefaultSpecialWords : specialWords; }
			set { specialWords = value; }
		}
		
		public static bool ReadSpecialWords(string file)
		{
			ArrayList al = new ArrayList();
			
			try 
			{
				StreamReader myReader = new StreamReader(file);
				string line = null;
	    
				while (myReader.Peek() >= 0) 
				{
					// Lines are trimmed and blank lines dropped. Any read error leaves the current
					// list unchanged and returns false.
					line = myReader.ReadLine().Trim();
					if (line.Length > 0) 
					{
						al.Add(line);
					}
				}
			
				myReader.Close();
			}
			catch (Exception)
			{
				// Error, so exit method.
				return false;
			}
			
			string[] sl = new string[al.Count];
			al.CopyTo(sl, 0);

			SpecialWords = sl;
			return true;
		} //end of readspecial
		
		public static bool WriteSpecialWords(string file)
		{
			try 
			{
				// When no custom list is set, the file is deleted, so the next read falls back to
				// the defaults.
				if (specialWords == null)
				{
					File.Delete(file);
				}
				else
				{
					StreamWriter writer = new StreamWriter(file);
					foreach (String line in SpecialWords)
					{
						writer.WriteLine(line);
					}
					writer.Close();
				}
			}
			catch (Exception)
			{
				return false;
			}
			
			return true;
		} //end of writespecial

		// Case change based on a dictionary of words.
		// When dictionary word is found, it is changed to case that is add dictionary.
		// If 1stWord option is selected the dictionary of special words is ignored for the 1st word.
		public void CaseDictionary(bool isExtIncluded, bool skip1stWord)
		{
			// Get name
			string str = NewName.GetName(isExtIncluded);

			if (str.Length == 0)
			    return;
			
			// Split into into words.
            string[] words = str.Split(new char[] {' '});

            // Change each word
            int x=0;
            bool isFirst = true;
            for (x=0; x < words.Length; x++)
            {
            	bool wasFirst = isFirst;
            	if (words[x].Length > 0)
            	{
            		// The next word is treated as a first word when this word ends in something
            		// other than a letter, such as ':' or '-'. Empty words from doubled spaces
            		// leave the state unchanged.
            		isFirst = !Char.IsLetter(words[x][words[x].Length-1]);
            	}

            	// With skip1stWord set, the first word and any word after one ending in a
            	// non-letter keep their case.
            	if (skip1stWord && wasFirst)
            	{
            		continue;
            	}

            	foreach(string r in SpecialWords)
            	{
            		// The comparison ignores case, and the matched word takes the dictionary's
            		// spelling. For example "usa" becomes "USA".
            		if (String.Compare(words[x], r, true) == 0)
            		{
            			words[x] = r;
            		}
            	}
            }
			
			// Concatenate back into name.
			StringBuilder sbStr = new StringBuilder();
						
			// Split always returns at least one element, so words[0] exists. Joining with single
			// spaces restores the original spacing, empty words included.
			sbStr.Append(words[0]);
			for (x=1; x < words.Length; x++)
			{
				sbStr.Append(' ');
	            sbStr.Append(words[x]);
			}
			str = sbStr.ToString();
			
			// Update name with modified value.
			NewName.SetName(str, isExtIncluded);
			RecomputeStatus();
		}

		// Insert text into a file/directory name
		public void InsertText(bool isExtIncluded, string text, RenameType type, int column)
		{
			// Get name
			string str = NewName.GetName(isExtIncluded);

			if (type == RenameType.Start)
				column = 0; // At start
			else if (type == RenameType.End)
				column = str.Length; // At end
			
			// Insert the text
			if (column >= 0 && column <= str.Length)
			{
				str = String.Format("{0}{1}{2}", str.Substring(0, column),
											text,
											str.Substring(column));
			}
			
			// Update name with modified value.
			NewName.SetName(str, isExtIncluded);
			RecomputeStatus();
		}

		// Delete letters from a file/directory name a certain number of chars.
		public void DeleteCountedLetters(bool isExtIncluded, int count, RenameType type, int column)
		{
			// Get name
			string str = NewName.GetName(isExtIncluded);

			if (str.Length == 0)
				return; // Empty string -- invalid
			
			if (count <= 0)
				return;
			
			// Calculates start (from where to delete).
			if (type == RenameType.Start)
				column = 0; // At start
			else if (type == RenameType.End)
			{
				// For End, the delete starts count characters from the end, or at 0 when count is
				// longer than the name.
				column = str.Length-count; // At end
				if (column < 0) column = 0;
			}
			
			// Do the delete for the specified range (column, which will be the
			// starting column, and count is the # of chars to delete starting from column).
			if (column >= 0 && column < str.Length)
			{
				if ((column + count) >= str.Length)
				{
					// Cut off at end
					str = str.Substring(0, column);
				}
				else
				{
					str = String.Format("{0}{1}", str.Substring(0, column),
	                                               str.Substring(column+count));
	            }
			}
			
			// Update name with modified value.
			NewName.SetName(str, isExtIncluded);
			RecomputeStatus();
		}
		
		// This routine does actual deletion between to chars.
		private string DeleteTextBetweenTwoChars(string str, char char1, char char2)
		{
			// Contains location of char1 that were matched by a char2 -- so char2
			// should not affect a char1 that has been already taken care of.
			Stack<int> stkRemove = new Stack<int>();
			
			StringBuilder sbStr = new StringBuilder(str);
			for(int x=0; x < sbStr.Length; x++)
			{
				if (sbStr[x] == char1)
				{
					// Remember position of char1 in string
					stkRemove.Push(x);
				}
				else if (sbStr[x] == char2 && stkRemove.Count > 0)
				{
					// char2 found with at least one char1 found earlier, so delete between.
										
					int start = stkRemove.Pop();
					sbStr.Remove(start, x-start+1);
					// After removing a pair, scanning resumes at the removal point, because the
					// characters after it have shifted left. The stack lets inner pairs go first:
					// "a(b(c)d)e" gives "ae".
					x=start-1;
				}
			}
			
			return sbStr.ToString();
		}
		
		// Delete text between paretheses, square brakcets or curly brackets.
		public void DeleteTextBetween(bool isExtIncluded, bool paren, bool square, bool curly)
		{
			// Get name
			string str = NewName.GetName(isExtIncluded);

			// Return if empty string
			if (str.Length == 0)
			    return;
			
			if (paren) str = DeleteTextBetweenTwoChars(str, '(', ')');
			if (square) str = DeleteTextBetweenTwoChars(str, '[', ']');
			if (curly) str = DeleteTextBetweenTwoChars(str, '{', '}');
			
			// Update name with modified value.
			NewName.SetName(str, isExtIncluded);
			RecomputeStatus();
		}
		
		//
		// Text
		// Replacements
		// Match  Case / First / Seconde / Third / Last / All
		//
		// Note that never more than one replacement per instance is done, since the
		// new string could contain the replace match, and to search again would have
		// to continue from the first replace match (replacements after that point)
		// since that's our logic.
		// The instance will be matched, if user desires by the next replacement (if they
		// are the same).
		// In this way the user can update all instances of a word that occurs more than once
		// in the same file, by replacing it several times.
		private static string Replace(string str, int start, int count, string replace)
		{
			return String.Format("{0}{1}{2}",
	                str.Substring(0, start),  // b4 replace
			        replace,                  // replace
			        str.Substring(start+count)); // after replace
		}
		
		public void ReplaceText(bool isExtIncluded, RenameType type, string search, string replace, bool caseSensitive)
		{
			// Get name
			string str = NewName.GetName(isExtIncluded);

			// Return if empty string
			if (str.Length == 0)
			    return;
			    
		    if (search.Length == 0)
		    	return;
			
		    // Make lower case for find purposes (if not case sensitive)
			string find = str;
			if (!caseSensitive)
			{
				find = find.ToLower();
				search = search.ToLower();
			}
			
			// Last index
			int last = -1;
		    int index = 0;
		    
		    // 1st search operation
		    int charCount = find.IndexOf(search);
		    
		    while (charCount != -1)
		    {
		    	last = charCount;
		    	++index;
		    	
		    	if (type == RenameType.All)
		    	{
		    		// Replace all
		    		str = Replace(str, charCount, search.Length, replace);
		    		find = str;
					if (!caseSensitive)
					{
						find = find.ToLower();
					}
					
					// Advance charCount to chars after the replace
					charCount += replace.Length;
		    	}
		    	else if (type == RenameType.First)
		    	{
		    		// Replace first -- do just 1 then exit
		    		str = Replace(str, charCount, search.Length, replace);
		    		break;
		    	}
		    	else if (type == RenameType.Second && index == 2)
		    	{
		    		// Replace seconde -- do just 1 then exit
		    		str = Replace(str, charCount, search.Length, replace);
		    		break;
		    	}
		    	else if (type == RenameType.Third && index == 3)
		    	{
		    		// Replace third -- do just 1 then exit
		    		str = Replace(str, charCount, search.Length, replace);
		    		break;
		    	}
		    	else
		    	{
		    		// Not 1st or last -- continue looking for 2nd/3rd and last
		    		charCount += search.Length;
		    	}
		    	
		    	charCount = find.IndexOf(search, charCount);
		    }
		    
		    // Last uses the position of the final match found by the loop. For the other types the
		    // loop breaks early, so last is never used.
		    if (type == RenameType.Last && last != -1)
		    {
		    	// Replace last
		        str = Replace(str, last, search.Length, replace);
		    }
			
			// Update name with modified value.
			NewName.SetName(str, isExtIncluded);
			RecomputeStatus();
		}
		
		// Splits string into groups of digits, and grp of letter/not digits.
		private string[] SplitForNumbers(string str)
		{
			if (str.Length <= 0) 
				return new string[0];
				
		    if (str.Length == 1)
		    	return new string[] {str};
			
			int j = 0;
			ArrayList positions=new ArrayList();
			
			// Determine is 1st char is digit
			bool firstIsNumber = Char.IsDigit(str[0]);
			bool nextIsNumber = false;
			
			// Loop through each char based on group
			for(j=1; j < str.Length; j++)
			{
				nextIsNumber = Char.IsDigit(str[j]);
				// A new group starts at each switch between digit and non-digit. For example
				// "ab12c" splits at positions 2 and 4, giving "ab", "12", "c".
				if (nextIsNumber != firstIsNumber)
				{
					// Adding new position of group
					positions.Add(j);
					
					// Determine next group type.
					firstIsNumber = nextIsNumber;
				}
			}
			
			// Split into use of position
			string[] split = new string[positions.Count+1];
			int a=0;
			
			for (j = 0; j < positions.Count; j++)
			{
				split[j] = str.Substring(a, (int)positions[j] - a);
				a = (int)positions[j];
			}
			split[positions.Count] = str.Substring(a);
			
			return split;
		}
		
		// Resize string of DIGITS to a fixed number of digits
		private string ResizeDigits(string str, int count)
		{
			// A count of 0 removes all leading zeros, so "000" becomes an empty string.
			if (count > str.Length)
			{
				// Need to add 0's at start (remove for padding)
				str = str.PadLeft(count, '0');
			}
			else if (count < str.Length)
			{
				// Need to cut 0's or just cut -- remove digits to fit max count
				str = str.TrimStart(new char[] {'0'});
				// Leading zeros are removed first, then the result is padded back to count. Digits
				// are never cut: "0005" with count 2 gives "05", and "12345" with count 2 stays
				// "12345".
				str = str.PadLeft(count, '0');
			}
			return str;
		}

		// Perform auto number add renaming.
		public void AutoNumberAdd(
			bool isExtIncluded,
			RenameType type,
			int digitCount, 
			string text1,
			string text2, 
			int startWith, 
			int incrementBy,
			int index)
		{
			// Get name
			string str = NewName.GetName(isExtIncluded);
			
			//  RenameType
			// NoOldName, Start, End
			if (digitCount > 0 && digitCount < 100 && startWith >= 0 && incrementBy > 0)
			{
				// Determine actual number
				string num = (startWith + (index*incrementBy)).ToString();
				
				// Number string must appear to look right...
				// Adding 0's at start to make the # of digits right.
				num = ResizeDigits(num, digitCount);
				
				// Update ONLY the name part (leave extension).
				if (type == RenameType.NoOldName) 
					str = string.Format("{1}{2}{3}", str, text1, num, text2);
				else if (type == RenameType.End) 
					str = string.Format("{0}{1}{2}{3}", str, text1, num, text2); 
				else if (type == RenameType.Start) 
					str = string.Format ("{1}{2}{3}{0}", str, text1, num, text2);
			}
			
			// Update name with modified value.
			NewName.SetName(str, isExtIncluded);
			RecomputeStatus();
		}
		
		// Perform the autonumber extend operation.
		// RenameType:
		// All -- changes ALL groups of #'s
		// First -- changes the FIRST number group in the string
		// Second -- changes the SECOND number group in the string
		// Third
		// Last

		//		digitCount from 0-100
		public void AutoNumberExtend(bool isExtIncluded, RenameType type, int digitCount)
		{
			// Get name
			string str = NewName.GetName(isExtIncluded);
			
			// Return if empty string
			if (str.Length == 0)
			    return;
			
			// The accepted range is 0 to 100 inclusive, and this error replaces any earlier
			// status.
			if (digitCount < 0 || digitCount > 100)
			{
				SetStatus(StatusLevelType.Error,
					      string.Format("Digit count ({0}) cannot be greater than 100. ",
					                    digitCount));
				return; // Error, so exit method.
			}
			
		    // Splits string into groups of digits, and grp of letter/not digits.
			string[] split = SplitForNumbers(str);

			// Process by rename type.
			int lastnum = -1;
			int index = 0;
			
			for (int j = 0; j < split.Length; j++)
			{
				// Is it "numberic", ie consists only of digits.
				if (Char.IsDigit(split[j][0]))
				{
					lastnum = j;
					index++;
					
					if (type == RenameType.All)
					{
						// all digits fixed
						split[j] = ResizeDigits(split[j], digitCount);
					}
					else if (type == RenameType.First)
					{
						// all digits fixed
						split[j] = ResizeDigits(split[j], digitCount);
						break;
					}
					else if (type == RenameType.Second)
					{
						if (index == 2)
						{
							// all digits fixed
							split[j] = ResizeDigits(split[j], digitCount);
							break;
						}
					}
					else if (type == RenameType.Third)
					{
						if (index == 3)
						{
							// all digits fixed
							split[j] = ResizeDigits(split[j], digitCount);
							break;
						}
					}
				}
			}
			// The loop never breaks for Last, so lastnum ends on the final digit group.
			if (type == RenameType.Last && lastnum != -1)
			{
				// Change the last # group to fixed size
				split[lastnum] = ResizeDigits(split[lastnum], digitCount);
			}

			// Rejoin the string	
			StringBuilder sbStr = new StringBuilder();
			foreach (string s in split)
			{
				sbStr.Append(s);
			}
			str = sbStr.ToString();
			
			// Update name with modified value.
			NewName.SetName(str, isExtIncluded);
			RecomputeStatus();
		}
		
		public TagInfo.Id3Combined GetId3Tag()
		{
			// The tag is read from the old path once and then cached. Later calls reuse it, even
			// after a rename.
			if (id3Tag == null)
			{
				id3Tag = new TagInfo.Id3Combined();
				id3Tag.Read(OldName.FullName);
				id3Tag.ReplaceInvalidChars();
			}
			
			return id3Tag;
		}
		
		// Id3 stuff...
		public void Mp3Common(RenameType type, bool skipIfEmpty)
		{
			if (!TagInfo.Id3Combined.IsId3FileFormat(OldName.Ext))
			{
				SetStatus(StatusLevelType.None, "Not Id3 File");
				return;
			}
			
			// Operation is not set -- just exit.
			if (type == RenameType.None)
			    return;
			
			// Read tag from file
			id3Tag = GetId3Tag();
			
			bool someEmpty = false;
			
			if (type == RenameType.TrTi)
			{
				// Track - Title
				if (id3Tag.Track == 0 || id3Tag.Title == "") someEmpty = true;

				NewName.NameWoutExt = String.Format("{0} {1}",
				                               ResizeDigits(id3Tag.TrackString, 2),
				                               id3Tag.Title);
			}
			else if (type == RenameType.ArTi)
			{
				// Artist - Title
				if (id3Tag.Artist == "" || id3Tag.Title == "") someEmpty = true;
				
				NewName.NameWoutExt = String.Format("{0} - {1}",
				                                id3Tag.Artist,
				                                id3Tag.Title);
			}
			else if (type == RenameType.ArAlTi)
			{
				// Artist - Album - Title
				if (id3Tag.Artist == "" || id3Tag.Album == "" || id3Tag.Title == "") 
					someEmpty = true;
				
				NewName.NameWoutExt = String.Format("{0} - {1} - {2}", 
				                                id3Tag.Artist, 
				                                id3Tag.Album, 
				                                id3Tag.Title);
			}
			else if (type == RenameType.Title)
			{
				// Title
				if (id3Tag.Title == "") someEmpty = true;
				
				NewName.NameWoutExt = id3Tag.Title;
			}
			else if (type == RenameType.TrAlTiYe)
			{
				// Track - Album - Title - Year
				if (id3Tag.Track == 0 || id3Tag.Album == "" || id3Tag.Title == "" || id3Tag.Year == "") 
					someEmpty = true;
					
				NewName.NameWoutExt = string.Format ("{0} - {1} - {2} - {3}",
				                               ResizeDigits(id3Tag.TrackString, 2),
				                               id3Tag.Album,
				                               id3Tag.Title,
				                               id3Tag.Year);
			}
			else if (type == RenameType.TrArAlTi)
			{ 
				// Track - Artist - Album - Title
				if (id3Tag.Track == 0 || id3Tag.Artist == "" || 
				    id3Tag.Album == "" || id3Tag.Title == "") 
					someEmpty = true;
				
				NewName.NameWoutExt = String.Format("{0} - {1} - {2} - {3}",
				                               ResizeDigits(id3Tag.TrackString, 2),
				                               id3Tag.Artist,
				                               id3Tag.Album,
				                               id3Tag.Title);
			}
			else if (type == RenameType.TrArTi)
			{
				// Track - Artist - Title
				if (id3Tag.Track == 0 || id3Tag.Artist == "" || id3Tag.Title == "") 
				    someEmpty = true;
				
				NewName.NameWoutExt = String.Format("{0} - {1} - {2}",
				                            ResizeDigits(id3Tag.TrackString, 2),
				                            id3Tag.Artist,
				                            id3Tag.Title);
			}
			else if (type == RenameType.TrTiYe)
			{
				// Track - Title - Year
				if (id3Tag.Track == 0 || id3Tag.Title == "" || id3Tag.Year == "") 
				    someEmpty = true;
				
				NewName.NameWoutExt = String.Format("{0} - {1} ({2})",
				                                     ResizeDigits(id3Tag.TrackString, 2),
				                                     id3Tag.Title,
				                                     id3Tag.Year);
			}
			else
			{
				// Error, so exit method.
				return;
			}
			
			// With skipIfEmpty, missing tags block the rename with an error. Otherwise the name is
			// still built and checked, and a name that passes is flagged with a warning, which
			// DoRename still renames.
			if (someEmpty) 
			{
				if (skipIfEmpty)
				{
					SetStatus(StatusLevelType.Error, "Empty Tags"); 
			    	return;
			    }
			}
			
			RecomputeStatus();
			if (someEmpty && StatusLevel != StatusLevelType.Error) SetStatus(StatusLevelType.Warning, "Empty Tags"); 
		}
		
		private bool Mp3AddTag(string textBefore, 
		                       RenameType type, 
		                       string textAfter, 
		                       TagInfo.Id3Combined id3Tag, 
		                       string oldName, 
		                       ref string newName)
		{
			string tag = "";
			
			switch (type)
			{
				case RenameType.Title:   
					tag = id3Tag.Title;   
					break;
				
				case RenameType.Artist:  
					tag = id3Tag.Artist;  
					break;
				
				case RenameType.Album:   
					tag = id3Tag.Album;   
					break;
				
				case RenameType.Year:    
					tag = id3Tag.Year;    
					break;
				
				case RenameType.Track:   
					// Resize number if needed
					tag = ResizeDigits(id3Tag.TrackString, 2);
					break;
				
				case RenameType.Genre:   
					tag = id3Tag.Genre;   
					break;
				
				case RenameType.Comment: 
					tag = id3Tag.Comment; 
					break;

				case RenameType.OldName: 
					tag = oldName; 
					break;

				case RenameType.None: 
					// Nothing added, so can't be empty.
					newName = textBefore;
					return true;

				default:  
					// Only tag types and OldName are accepted here. Any other RenameType throws.
					throw new Exception("Unexpected RenameType value.");
			}
			
			// Tag found is empty, so can't add it
			if (tag == "" && type != RenameType.OldName)
				return false;
			
			// Everything added properly
			newName = String.Format("{0}{1}{2}", textBefore, tag, textAfter);
			
			return true;
		}
		
		public void Mp3FreeStyle(string seperator0, 
		                         RenameType type1, 
		                         string seperator1, 
		                         RenameType type2, 
		                         string seperator2, 
		                         RenameType type3, 
		                         string seperator3, 
		                         bool skipIfEmpty)
		{
			// Operation is not set -- just exit.
			if (type1 == RenameType.None)
			    return;
			
			// Read tag from file
			id3Tag = GetId3Tag();
			
			bool someEmpty = false;
			
			string oldName = OldName.NameWoutExt;
			string newName = seperator0;
			
			// Process 1st Tag Selected
			if (!Mp3AddTag(newName, type1, seperator1, id3Tag, oldName, ref newName))
			    someEmpty = true;

			if (type2 != RenameType.None)
			{
				// Process 2nd Tag Selected (if not None)
				if (!Mp3AddTag(newName, type2, seperator2, id3Tag, oldName, ref newName))
				    someEmpty = true;

				if (type3 != RenameType.None)
				{
					// Process 3rd Tag Selected (if not None)
					if (!Mp3AddTag(newName, type3, seperator3, id3Tag, oldName, ref newName))
					    someEmpty = true;
				}
			}
			
			NewName.NameWoutExt = newName;
			
			// Some tags weren't present -- so no renaming
			if (someEmpty) 
			{
				if (skipIfEmpty)
				{
					SetStatus(StatusLevelType.Error, "Empty Tags"); 
			    	return;
			    }
			}
			
			RecomputeStatus();
			if (someEmpty && StatusLevel != StatusLevelType.Error) SetStatus(StatusLevelType.Warning, "Empty Tags"); 
		}
	} // end of FileRenamer class

} // end of namespace
