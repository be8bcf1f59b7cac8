/*
 * Starts the program only after a trial check, then shows a folder's subfolders and files with the
 * name each would get from the rename panels. Main builds a registry-backed store and a 30-day
 * trial that nags every 5 launches, counting launches in a text file under the user's application
 * data folder. CheckTrial either seeds a trial registration on first use or reads the stored one,
 * then decides whether the window may open. MainForm runs the panels in a fixed order over every
 * item whenever any panel raises PreviewChanged. It then uses DupeFileList, a sorted list of
 * current names searched by binary search, to flag new names that collide with another item's
 * current name.
 */
using Microsoft.Win32;

using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using Common;

namespace WinRenamer
{
	/// <summary>
	/// Holds two independent steps, adding an automatic number and padding an existing number to a
	/// digit count. Index 0 in either drop-down turns its step off.
	/// </summary>
	public class PanelNumbers : System.Windows.Forms.UserControl, IRenamePanel
	{
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.ComboBox cbAutoFormat;
		private System.Windows.Forms.TextBox tbText1;
		private System.Windows.Forms.TextBox tbText2;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ComboBox cbFixDigitOccurrence;
		private System.Windows.Forms.NumericUpDown udAutoDigitCount;
		private System.Windows.Forms.NumericUpDown udStartWith;
		private System.Windows.Forms.NumericUpDown udIncrementBy;
		private System.Windows.Forms.NumericUpDown udFixDigitCount;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components;

		public PanelNumbers()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label27 = new System.Windows.Forms.Label();
			this.tbText1 = new System.Windows.Forms.TextBox();
			this.cbAutoFormat = new System.Windows.Forms.ComboBox();
			this.cbFixDigitOccurrence = new System.Windows.Forms.ComboBox();
			this.udFixDigitCount = new System.Windows.Forms.NumericUpDown();
			this.udIncrementBy = new System.Windows.Forms.NumericUpDown();
			this.udStartWith = new System.Windows.Forms.NumericUpDown();
			this.udAutoDigitCount = new System.Windows.Forms.NumericUpDown();
			this.tbText2 = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.label6 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.udFixDigitCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udIncrementBy)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udStartWith)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udAutoDigitCount)).BeginInit();
			this.SuspendLayout();
			// 
			// label27
			// 
			this.label27.AutoSize = true;
			this.label27.Location = new System.Drawing.Point(242, 6);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(31, 13);
			this.label27.TabIndex = 0;
			this.label27.Text = "digits";
			this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbText1
			// 
			this.tbText1.Location = new System.Drawing.Point(146, 72);
			this.tbText1.Name = "tbText1";
			this.tbText1.Size = new System.Drawing.Size(44, 20);
			this.tbText1.TabIndex = 1;
			this.toolTip1.SetToolTip(this.tbText1, "Text to display before auto number.");
			this.tbText1.TextChanged += new System.EventHandler(this.generic_Changed);
			// 
			// cbAutoFormat
			// 
			this.cbAutoFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAutoFormat.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cbAutoFormat.Location = new System.Drawing.Point(82, 47);
			this.cbAutoFormat.Name = "cbAutoFormat";
			this.cbAutoFormat.Size = new System.Drawing.Size(83, 21);
			this.cbAutoFormat.TabIndex = 0;
			this.toolTip1.SetToolTip(this.cbAutoFormat, "How to insert automatic numbers.");
			this.cbAutoFormat.SelectedIndexChanged += new System.EventHandler(this.generic_Changed);
			// 
			// cbFixDigitOccurrence
			// 
			this.cbFixDigitOccurrence.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFixDigitOccurrence.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cbFixDigitOccurrence.Location = new System.Drawing.Point(82, 3);
			this.cbFixDigitOccurrence.Name = "cbFixDigitOccurrence";
			this.cbFixDigitOccurrence.Size = new System.Drawing.Size(83, 21);
			this.cbFixDigitOccurrence.TabIndex = 0;
			this.toolTip1.SetToolTip(this.cbFixDigitOccurrence, "Which existing number to modify.");
			this.cbFixDigitOccurrence.SelectedIndexChanged += new System.EventHandler(this.generic_Changed);
			// 
			// udFixDigitCount
			// 
			this.udFixDigitCount.Location = new System.Drawing.Point(208, 4);
			this.udFixDigitCount.Name = "udFixDigitCount";
			this.udFixDigitCount.Size = new System.Drawing.Size(30, 20);
			this.udFixDigitCount.TabIndex = 7;
			this.udFixDigitCount.Value = new decimal(new int[] {
																   2,
																   0,
																   0,
																   0});
			this.udFixDigitCount.ValueChanged += new System.EventHandler(this.generic_Changed);
			this.udFixDigitCount.Validated += new System.EventHandler(this.UpDown_Validated);
			// 
			// udIncrementBy
			// 
			this.udIncrementBy.Location = new System.Drawing.Point(244, 47);
			this.udIncrementBy.Maximum = new decimal(new int[] {
																   2147483647,
																   0,
																   0,
																   0});
			this.udIncrementBy.Name = "udIncrementBy";
			this.udIncrementBy.Size = new System.Drawing.Size(30, 20);
			this.udIncrementBy.TabIndex = 5;
			this.udIncrementBy.Value = new decimal(new int[] {
																 1,
																 0,
																 0,
																 0});
			this.udIncrementBy.ValueChanged += new System.EventHandler(this.generic_Changed);
			this.udIncrementBy.Validated += new System.EventHandler(this.UpDown_Validated);
			// 
			// udStartWith
			// 
			this.udStartWith.Location = new System.Drawing.Point(208, 48);
			this.udStartWith.Maximum = new decimal(new int[] {
																 2147483647,
																 0,
																 0,
																 0});
			this.udStartWith.Name = "udStartWith";
			this.udStartWith.Size = new System.Drawing.Size(30, 20);
			this.udStartWith.TabIndex = 4;
			this.udStartWith.Value = new decimal(new int[] {
															   1,
															   0,
															   0,
															   0});
			this.udStartWith.ValueChanged += new System.EventHandler(this.generic_Changed);
			this.udStartWith.Validated += new System.EventHandler(this.UpDown_Validated);
			// 
			// udAutoDigitCount
			// 
			this.udAutoDigitCount.Location = new System.Drawing.Point(171, 48);
			this.udAutoDigitCount.Name = "udAutoDigitCount";
			this.udAutoDigitCount.Size = new System.Drawing.Size(30, 20);
			this.udAutoDigitCount.TabIndex = 2;
			this.udAutoDigitCount.Value = new decimal(new int[] {
																	2,
																	0,
																	0,
																	0});
			this.udAutoDigitCount.ValueChanged += new System.EventHandler(this.generic_Changed);
			this.udAutoDigitCount.Validated += new System.EventHandler(this.UpDown_Validated);
			// 
			// tbText2
			// 
			this.tbText2.Location = new System.Drawing.Point(230, 72);
			this.tbText2.Name = "tbText2";
			this.tbText2.Size = new System.Drawing.Size(44, 20);
			this.tbText2.TabIndex = 3;
			this.toolTip1.SetToolTip(this.tbText2, "Text to display after auto number.");
			this.tbText2.TextChanged += new System.EventHandler(this.generic_Changed);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(3, 50);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(71, 13);
			this.label6.TabIndex = 0;
			this.label6.Text = "Add Numbers";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(240, 32);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(29, 13);
			this.label12.TabIndex = 0;
			this.label12.Text = "Step";
			this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(205, 32);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(29, 13);
			this.label13.TabIndex = 0;
			this.label13.Text = "Start";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(168, 32);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(33, 13);
			this.label14.TabIndex = 0;
			this.label14.Text = "Digits";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(79, 33);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(39, 13);
			this.label15.TabIndex = 0;
			this.label15.Text = "Format";
			this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(196, 75);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(28, 13);
			this.label16.TabIndex = 0;
			this.label16.Text = "after";
			this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(81, 77);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(61, 13);
			this.label17.TabIndex = 0;
			this.label17.Text = "Text before";
			this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(3, 6);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(79, 13);
			this.label7.TabIndex = 1;
			this.label7.Text = "Adjust numbers";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(185, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(16, 13);
			this.label1.TabIndex = 8;
			this.label1.Text = "to";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// PanelNumbers
			// 
			this.Controls.Add(this.cbFixDigitOccurrence);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.udIncrementBy);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.udStartWith);
			this.Controls.Add(this.cbAutoFormat);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.udAutoDigitCount);
			this.Controls.Add(this.label13);
			this.Controls.Add(this.label27);
			this.Controls.Add(this.label14);
			this.Controls.Add(this.tbText2);
			this.Controls.Add(this.udFixDigitCount);
			this.Controls.Add(this.label15);
			this.Controls.Add(this.tbText1);
			this.Controls.Add(this.label16);
			this.Controls.Add(this.label17);
			this.Name = "PanelNumbers";
			this.Size = new System.Drawing.Size(280, 97);
			this.Load += new System.EventHandler(this.PanelAuto_Load);
			((System.ComponentModel.ISupportInitialize)(this.udFixDigitCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udIncrementBy)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udStartWith)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udAutoDigitCount)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private int TryParse(string str)
		{
			int ret = -1;
			try
			{
				ret = Convert.ToInt32(str);
			}
			catch (Exception)
			{
			}
			return ret;
		}


        /// <summary>
        /// Adds automatic numbers and adjusts the digits of existing numbers.
        /// </summary>
		public void Rename(LorreTor.FileRenamer renamer, int index, bool isExtIncluded)
		{
			int numDigits = -1, start = -1, step = -1;
			// if Add Number
			if (this.cbAutoFormat.SelectedIndex > 0)
			{
				// The up-downs hold whole numbers, and Start and Step are capped at int.MaxValue,
				// so these conversions cannot overflow.
				numDigits = Convert.ToInt32(this.udAutoDigitCount.Value);
				start = Convert.ToInt32(this.udStartWith.Value);
				step = Convert.ToInt32(this.udIncrementBy.Value);
				// Digit count and step use the default minimum of 0, so a zero in either skips
				// numbering instead of passing a zero. The item's list position goes to
				// AutoNumberAdd along with start and step.
				if (numDigits > 0 && start >= 0 && step > 0)
				{
					LorreTor.RenameType type = (LorreTor.RenameType)this.cbAutoFormat.SelectedValue;
					renamer.AutoNumberAdd(isExtIncluded, type, numDigits, tbText1.Text, tbText2.Text, start, step, index);
				}
			}
			// if Fix Digit
			if (cbFixDigitOccurrence.SelectedIndex > 0)
			{
				// This step runs even when a number was just added above, and it runs after it.
				// Before Load fills the lists, SelectedIndex is -1, so neither step runs.
				numDigits = Convert.ToInt32(this.udFixDigitCount.Value);
				if (numDigits > 0)
				{
					LorreTor.RenameType type = (LorreTor.RenameType)cbFixDigitOccurrence.SelectedValue;
					renamer.AutoNumberExtend(isExtIncluded, type, numDigits);
				}
			}
		}

        public void Reset()
        {
            // These values restore the designer defaults: 2 digits, start 1, step 1, pad to 2.
            // Each value that changes raises generic_Changed, and with it a preview.
            this.cbAutoFormat.SelectedIndex = 0;
            this.udAutoDigitCount.Value = 2;
            this.tbText1.Clear();
            this.tbText2.Clear();
            this.udStartWith.Value = 1;
            this.udIncrementBy.Value = 1;
            this.cbFixDigitOccurrence.SelectedIndex = 0;
            this.udFixDigitCount.Value = 2;
        }

        /// <summary>
        /// Notify when preview changed.
        /// </summary>
        public event EventHandler PreviewChanged;

        /// <summary>
        /// Notify when preview changed.
        /// </summary>
        public void OnPreviewChanged()
        {
            if (PreviewChanged != null)
            {
                PreviewChanged(this, EventArgs.Empty);
            }
        }

        #region Event Handlers

        private void generic_Changed(object sender, EventArgs e)
        {
            OnPreviewChanged();
        }

        private void PanelAuto_Load(object sender, EventArgs e)
        {
            WinRenamer.ComboItemLists.FillComboBox(this.cbAutoFormat, WinRenamer.ComboItemLists.AddNumberList);
            WinRenamer.ComboItemLists.FillComboBox(this.cbFixDigitOccurrence, WinRenamer.ComboItemLists.ExtendNumberList);
        }

        #endregion

        #region Event Validation Handlers

        private void UpDown_Validated(object sender, EventArgs e)
        {
            decimal value = ((NumericUpDown)sender).Value;
        }

        #endregion

     
    }

    /// <summary>
    /// Duplicate check file list.  Current implementation is binary search
    /// per preview update.
    /// </summary>
    public class DupeFileList
    {
        //used for faster searching
        private ArrayList fileList = new ArrayList();

        /// <summary>
        /// Builds a sorted list of the original files in the listview.
        /// </summary>
        /// <param name="listView"></param>
        public DupeFileList(System.Windows.Forms.ListView listView)
        {
            fileList.Clear();
            foreach (System.Windows.Forms.ListViewItem item in listView.Items)
            {
                LorreTor.FileRenamer renamer = (LorreTor.FileRenamer)item.Tag;
                // Entries are keyed by each item's original path and name. Search therefore
                // answers whether a proposed name is some item's current name.
                fileList.Add(new FileItem(item, renamer.OldName.Path, renamer.OldName.Name));
            }
            // ArrayList.Sort uses FileItem.CompareTo(object), the same case-insensitive
            // path-then-file order that Search relies on. A different order here would make the
            // binary search miss entries.
            fileList.Sort();
        }

        public System.Windows.Forms.ListViewItem Search(string path, string file)
        {
            // With an empty list, end is -1, so start > end returns null at once.
            return Search(path, file, 0, fileList.Count - 1);
        }

        private System.Windows.Forms.ListViewItem Search(string path, string file, int start, int end)
        {
            if (start > end)
                return null;
            int mid = (start + end) / 2;
            // Example over five entries: start 0, end 4 gives mid 2. A negative comp means entry 2
            // sorts before the target, so the search continues in 3..4.
            int comp = ((FileItem)fileList[mid]).CompareTo(path, file);
            if (comp == 0)
            {
                return ((FileItem)fileList[mid]).Item;
            }
            else if (start == end)
                return null;
            else if (comp < 0)
            {
                return Search(path, file, mid + 1, end);
            }
            else
            {
                return Search(path, file, start, mid - 1);
            }
        }

        private class FileItem : IComparable
        {
            public System.Windows.Forms.ListViewItem Item;
            public string Path;
            public string File;

            public FileItem(System.Windows.Forms.ListViewItem item, string path, string file)
            {
                Item = item;
                Path = path;
                File = file;
            }

            public int CompareTo(string path, string file)
            {
                // Comparison ignores case in the current culture. "A.TXT" and "a.txt" match, so a
                // new name differing from another file's name only by case counts as a duplicate.
                int comp = String.Compare(Path, path, true);
                if (comp == 0)
                    comp = String.Compare(File, file, true);
                return comp;
            }

            public int CompareTo(object obj)
            {
                // The list only ever holds FileItem objects. Any other object would make f null
                // and throw on f.Path.
                FileItem f = obj as FileItem;
                return this.CompareTo(f.Path, f.File);
            }
        }

    }

    /// <summary>
    /// Starts the program behind the trial check.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WinRenamer");
            // CreateDirectory does nothing if the folder exists. The folder must exist for the
            // usage-count file to be written.
            Directory.CreateDirectory(folder);
            string message;
            // With a nag interval of 5, IncrementUsageCount returns true when the count modulo 5
            // is 1. The notice therefore appears on launches 1, 6, 11 and so on.
            bool isAllowed = CheckTrial(new RegistryStorage(@"Software\WinRenamer"),
                                        new SharewareTrial(30, 5, Path.Combine(folder, "UsageCount.txt")), out message);
            // A refusal message is shown too, before the decision not to open the window is acted
            // on.
            if (message != null)
            {
                MessageBox.Show(message, "WinRenamer");
            }
            if (isAllowed)
            {
                // The window opens on the process's current working directory.
                Application.Run(new MainForm(Directory.GetCurrentDirectory()));
            }
        }

        /// <summary>
        /// False when the window must not open. Message is what to show first, or null.
        /// </summary>
        public static bool CheckTrial(SharewareStorage storage, SharewareTrial trial, out string message)
        {
            message = null;
            // Read must run before IsFirstUsage, because RegistryStorage.Read is what sets that
            // flag.
            SharewareRegistration reg = storage.Read();
            if (storage.IsFirstUsage())
            {
                reg = trial.GenerateTrialKey();
                storage.Write(reg);
            }
            // This code has no key check, so only the trial key is accepted.
            if (!trial.IsTrial(reg) || trial.DaysLeft(reg) == 0)
            {
                // DaysLeft is 0 when the stored date is in the future or 30 or more days have
                // passed. Elapsed days count from the registration time to today's midnight.
                // Registered at 15:00 five days ago gives 4 days 9 hours, so elapsed is 4 and 26
                // days are left.
                message = "The evaluation period has ended.";
                return false;
            }
            // The usage count only rises on launches that were allowed, since a refusal has
            // already returned.
            if (trial.IncrementUsageCount())
            {
                message = String.Format("Evaluation copy: {0} days left.", trial.DaysLeft(reg));
            }
            return true;
        }
    }

    /// <summary>
    /// Keeps the registration (user, key, date) in the registry under HKEY_CURRENT_USER.
    /// </summary>
    public class RegistryStorage : SharewareStorage
    {
        private string m_keyName;

        public RegistryStorage(string keyName)
        {
            m_keyName = keyName;
        }

        public override SharewareRegistration Read()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_keyName))
            {
                // A missing key, or a key without a "Key" value, counts as first use. The empty
                // registration returned then has the MinValue date.
                m_isFirstUsage = (key == null || key.GetValue("Key") == null);
                if (m_isFirstUsage)
                {
                    return new SharewareRegistration();
                }
                // An unreadable date gives MinValue, which has no days left.
                long ticks = Utils.TryParseInt64(Convert.ToString(key.GetValue("Date")), 0, DateTime.MaxValue.Ticks);
                // Math.Max keeps a negative tick count away from the DateTime constructor, which
                // would throw on it. Convert.ToString turns a missing User or Key value into an
                // empty string.
                return new SharewareRegistration(Convert.ToString(key.GetValue("User")), Convert.ToString(key.GetValue("Key")),
                                                 new DateTime(Math.Max(ticks, 0)));
            }
        }

        public override bool Write(SharewareRegistration reg)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(m_keyName))
                {
                    key.SetValue("User", reg.User);
                    key.SetValue("Key", reg.Key);
                    // The date is stored as a tick count string, which Read parses back into the
                    // same DateTime.
                    key.SetValue("Date", reg.Date.Ticks.ToString());
                }
                return true;
            }
            catch (Exception)
            {
                // Any registry failure, such as denied access, is reported only through this false
                // result.
                return false;
            }
        }
    }

    /// <summary>
    /// Main window: the folder's files, the rename panels, the preview and the rename.
    /// </summary>
    public class MainForm : Form
    {
        private TextBox tbFolder;
        private Button btnUp;
        private ListView listView;
        private FlowLayoutPanel flowPanels;
        private CheckBox cbIncludeExt;
        private Button btnRename;
        private Button btnReset;
        private FileIconManager iconManager;
        // MP3 last: it sets the whole name, and its "Empty Tags" and "Not Id3 File" statuses
        // must not be recomputed by a later panel.
        private IRenamePanel[] panels = { new PanelReplace(), new PanelInsert(), new PanelNumbers(), new PanelExtension(), new PanelMp3() };
        private string m_folder;
        /// <summary>
        /// This flag stays false until the Shown event; Preview returns at once until then.
        /// </summary>
        private bool m_isShown = false;

        public MainForm(string folder)
        {
            InitializeComponent();
            iconManager = new FileIconManager(listView.SmallImageList, -1);
            foreach (IRenamePanel panel in panels)
            {
                flowPanels.Controls.Add((Control)panel);
                // All panels share one handler, so any edit in any panel reruns the whole preview.
                panel.PreviewChanged += new EventHandler(generic_Changed);
            }
            // These are added after the panels, so in the top-down flow they sit below all of
            // them.
            flowPanels.Controls.AddRange(new Control[] { cbIncludeExt, btnRename, btnReset });
            // Preview does nothing here because the window is not shown yet. The new-name column
            // fills in when Shown fires.
            OpenFolder(folder);
        }

        private void InitializeComponent()
        {
            this.tbFolder = new TextBox();
            this.btnUp = new Button();
            this.listView = new ListView();
            this.flowPanels = new FlowLayoutPanel();
            this.cbIncludeExt = new CheckBox();
            this.btnRename = new Button();
            this.btnReset = new Button();
            Panel top = new Panel();
            // 
            // tbFolder
            // 
            this.tbFolder.Name = "tbFolder";
            this.tbFolder.Dock = DockStyle.Fill;
            this.tbFolder.KeyDown += new KeyEventHandler(this.tbFolder_KeyDown);
            // 
            // btnUp
            // 
            this.btnUp.Name = "btnUp";
            this.btnUp.Dock = DockStyle.Right;
            this.btnUp.Width = 30;
            this.btnUp.Image = Properties.Resources.Arrow_Up;
            this.btnUp.Click += new EventHandler(this.btnUp_Click);
            top.Controls.AddRange(new Control[] { this.tbFolder, this.btnUp });
            top.Dock = DockStyle.Top;
            top.Height = 22;
            // 
            // listView
            // 
            this.listView.Name = "listView";
            this.listView.Dock = DockStyle.Fill;
            this.listView.View = View.Details;
            this.listView.FullRowSelect = true;
            this.listView.SmallImageList = new ImageList();
            this.listView.Columns.Add("Name", 200);
            this.listView.Columns.Add("New Name", 200);
            this.listView.Columns.Add("Status", 120);
            this.listView.DoubleClick += new EventHandler(this.listView_DoubleClick);
            // 
            // flowPanels
            // 
            this.flowPanels.Name = "flowPanels";
            this.flowPanels.Dock = DockStyle.Left;
            this.flowPanels.Width = 300;
            this.flowPanels.FlowDirection = FlowDirection.TopDown;
            this.flowPanels.WrapContents = false;
            this.flowPanels.AutoScroll = true;
            // 
            // cbIncludeExt
            // 
            this.cbIncludeExt.Name = "cbIncludeExt";
            this.cbIncludeExt.Text = "Include extension";
            this.cbIncludeExt.AutoSize = true;
            this.cbIncludeExt.CheckedChanged += new EventHandler(this.generic_Changed);
            // 
            // btnRename
            // 
            this.btnRename.Name = "btnRename";
            this.btnRename.Text = "Rename";
            this.btnRename.Click += new EventHandler(this.btnRename_Click);
            // 
            // btnReset
            // 
            this.btnReset.Name = "btnReset";
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new EventHandler(this.btnReset_Click);
            // 
            // MainForm
            // 
            this.Text = "WinRenamer";
            this.ClientSize = new System.Drawing.Size(860, 560);
            this.Controls.AddRange(new Control[] { this.listView, this.flowPanels, top });
            this.Shown += new EventHandler(this.MainForm_Shown);
        }

        /// <summary>
        /// Lists the subfolders and files of a folder.
        /// </summary>
        private void OpenFolder(string folder)
        {
            // For a path that does not exist, the current listing and folder stay as they were.
            if (!Directory.Exists(folder))
                return;
            m_folder = Path.GetFullPath(folder);
            tbFolder.Text = m_folder;
            listView.Items.Clear();
            string[] dirs = Directory.GetDirectories(m_folder);
            string[] files = Directory.GetFiles(m_folder);
            Array.Sort(dirs);
            Array.Sort(files);
            foreach (string dir in dirs)
                AddItem(Path.GetFileName(dir), true, iconManager.IconIndexForFolder());
            foreach (string file in files)
                AddItem(Path.GetFileName(file), false, iconManager.IconIndexForFile(file));
            Preview();
        }

        private void AddItem(string name, bool isDir, int iconIndex)
        {
            ListViewItem item = new ListViewItem(new string[] { name, "", "" }, iconIndex);
            // The FileRenamer kept in Tag carries each item's old name, new name and status across
            // Preview, ShowItem and the rename.
            item.Tag = new LorreTor.FileRenamer(m_folder, name, isDir);
            listView.Items.Add(item);
        }

        /// <summary>
        /// Each panel renames each item in list order, then new names that are another
        /// item's current name are marked as duplicates.
        /// </summary>
        private void Preview()
        {
            // Every panel's Load fills its lists before the window is shown.
            if (!m_isShown)
                return;
            for (int index = 0; index < listView.Items.Count; index++)
            {
                LorreTor.FileRenamer renamer = (LorreTor.FileRenamer)listView.Items[index].Tag;
                // Each pass resets the renamer, then applies the panels in array order to that
                // same renamer.
                renamer.Reset();
                foreach (IRenamePanel panel in panels)
                    panel.Rename(renamer, index, cbIncludeExt.Checked);
            }
            // This is built only after every item has its new name. Its keys are the current
            // names, not the new ones.
            DupeFileList dupes = new DupeFileList(listView);
            foreach (ListViewItem item in listView.Items)
            {
                LorreTor.FileRenamer renamer = (LorreTor.FileRenamer)item.Tag;
                ListViewItem other = dupes.Search(renamer.NewName.Path, renamer.NewName.Name);
                // Comparing with the item itself means an unchanged name is not flagged. Example:
                // a.txt becomes b.txt while b.txt stays b.txt; the search finds b.txt's item, so
                // a.txt is marked Duplicate Name.
                if (other != null && other != item)
                {
                    renamer.StatusLevel = LorreTor.StatusLevelType.Error;
                    renamer.StatusMessage = "Duplicate Name";
                }
                // Showing comes after the duplicate check so the status and colour include it.
                ShowItem(item);
            }
        }

        private void ShowItem(ListViewItem item)
        {
            LorreTor.FileRenamer renamer = (LorreTor.FileRenamer)item.Tag;
            item.Text = renamer.OldName.Name;
            item.SubItems[1].Text = renamer.NewName.Name;
            item.SubItems[2].Text = renamer.StatusMessage;
            item.ForeColor = renamer.StatusColor;
        }

        #region Event Handlers

        private void MainForm_Shown(object sender, EventArgs e)
        {
            m_isShown = true;
            Preview();
        }

        private void generic_Changed(object sender, EventArgs e)
        {
            Preview();
        }

        private void tbFolder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                OpenFolder(tbFolder.Text);
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            DirectoryInfo parent = Directory.GetParent(m_folder);
            if (parent != null)
                OpenFolder(parent.FullName);
        }

        private void listView_DoubleClick(object sender, EventArgs e)
        {
            // A double-click on a file passes its full path to OpenFolder. Directory.Exists is
            // false for a file, so nothing happens.
            if (listView.SelectedItems.Count == 1)
                OpenFolder(((LorreTor.FileRenamer)listView.SelectedItems[0].Tag).OldName.FullName);
        }

        private void btnRename_Click(object sender, EventArgs e)
        {
            // Each renamer performs its own rename, and its row is redrawn from the renamer's
            // state afterwards. The folder is not reread.
            foreach (ListViewItem item in listView.Items)
            {
                ((LorreTor.FileRenamer)item.Tag).DoRename();
                ShowItem(item);
            }
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            // Each panel's Reset raises PreviewChanged, so the preview is rerun, possibly several
            // times.
            foreach (IRenamePanel panel in panels)
                panel.Reset();
        }

        #endregion
    }
}
