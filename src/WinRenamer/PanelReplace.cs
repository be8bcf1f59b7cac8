/*
 * Collects a search text, a replacement text, which occurrence to replace and a case-sensitivity
 * flag, and hands them unchanged to FileRenamer.ReplaceText for each item. All four input controls
 * share one handler, so any edit raises PreviewChanged and the host reruns its preview. The
 * occurrence drop-down is filled from ComboItemLists.ReplaceList on Load, and Rename reads its
 * SelectedValue, so the fill must have run before any Rename call.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WinRenamer
{
	/// <summary>
	/// Summary description for RenamePanelReplace.
	/// </summary>
	public class PanelReplace : System.Windows.Forms.UserControl, IRenamePanel
	{
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.CheckBox cbCaseSensitive;
		private System.Windows.Forms.TextBox tbReplace;
		private System.Windows.Forms.TextBox tbSearch;
		private System.Windows.Forms.ComboBox cbReplaceType;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label label2;
		private System.ComponentModel.IContainer components;

		public PanelReplace()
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
			this.cbCaseSensitive = new System.Windows.Forms.CheckBox();
			this.cbReplaceType = new System.Windows.Forms.ComboBox();
			this.tbReplace = new System.Windows.Forms.TextBox();
			this.tbSearch = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cbCaseSensitive
			// 
			this.cbCaseSensitive.AutoSize = true;
			this.cbCaseSensitive.Location = new System.Drawing.Point(184, 32);
			this.cbCaseSensitive.Name = "cbCaseSensitive";
			this.cbCaseSensitive.Size = new System.Drawing.Size(93, 17);
			this.cbCaseSensitive.TabIndex = 3;
			this.cbCaseSensitive.Text = "case sensitive";
			this.toolTip1.SetToolTip(this.cbCaseSensitive, "String search is case sensitive.");
			this.cbCaseSensitive.CheckedChanged += new System.EventHandler(this.generic_Changed);
			// 
			// cbReplaceType
			// 
			this.cbReplaceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbReplaceType.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cbReplaceType.Location = new System.Drawing.Point(56, 4);
			this.cbReplaceType.Name = "cbReplaceType";
			this.cbReplaceType.Size = new System.Drawing.Size(45, 21);
			this.cbReplaceType.TabIndex = 0;
			this.toolTip1.SetToolTip(this.cbReplaceType, "Which occurrence of text to replace.");
			this.cbReplaceType.SelectedIndexChanged += new System.EventHandler(this.generic_Changed);
			// 
			// tbReplace
			// 
			this.tbReplace.Location = new System.Drawing.Point(56, 29);
			this.tbReplace.Name = "tbReplace";
			this.tbReplace.Size = new System.Drawing.Size(122, 20);
			this.tbReplace.TabIndex = 2;
			this.toolTip1.SetToolTip(this.tbReplace, "Replace with this text.");
			this.tbReplace.TextChanged += new System.EventHandler(this.generic_Changed);
			// 
			// tbSearch
			// 
			this.tbSearch.Location = new System.Drawing.Point(107, 4);
			this.tbSearch.Name = "tbSearch";
			this.tbSearch.Size = new System.Drawing.Size(122, 20);
			this.tbSearch.TabIndex = 1;
			this.toolTip1.SetToolTip(this.tbSearch, "Text to search.");
			this.tbSearch.TextChanged += new System.EventHandler(this.generic_Changed);
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(24, 33);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(26, 13);
			this.label13.TabIndex = 0;
			this.label13.Text = "with";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(3, 7);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(47, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Replace";
			// 
			// PanelReplace
			// 
			this.Controls.Add(this.cbCaseSensitive);
			this.Controls.Add(this.tbReplace);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cbReplaceType);
			this.Controls.Add(this.label13);
			this.Controls.Add(this.tbSearch);
			this.Name = "PanelReplace";
			this.Size = new System.Drawing.Size(280, 53);
			this.Load += new System.EventHandler(this.RenamePanelReplace_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private string Replace(string str, int start, int count, string replace)
		{
			return String.Format("{0}{1}{2}", str.Substring(0, start), replace, str.Substring(start + count));
		}

		/// <summary>
		/// Replaces search text with replacement text.
		/// </summary>
		public void Rename(LorreTor.FileRenamer renamer, int index, bool isExtIncluded)
		{
			// There is no index-0 skip as in the other panels, so ReplaceText is called for every
			// item, even with an empty search box. If nothing is selected, SelectedValue is null
			// and the cast to the enum throws.
			LorreTor.RenameType type = (LorreTor.RenameType)this.cbReplaceType.SelectedValue;
			renamer.ReplaceText(isExtIncluded, type, this.tbSearch.Text, this.tbReplace.Text, this.cbCaseSensitive.Checked);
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

        /// <summary>
        /// Each assignment that actually changes a control raises generic_Changed. A reset can
        /// therefore raise PreviewChanged up to four times, each one rerunning the host's whole
        /// preview.
        /// </summary>
        public void Reset()
        {
            this.cbReplaceType.SelectedIndex = 0;
            this.tbSearch.Clear();
            this.tbReplace.Clear();
            this.cbCaseSensitive.Checked = false;
        }

		#region Event Handlers

		/// <summary>
		/// This handler is wired to the check box, the drop-down and both text boxes in
		/// InitializeComponent.
		/// </summary>
		private void generic_Changed(object sender, EventArgs e)
		{
			OnPreviewChanged();
		}

		private void RenamePanelReplace_Load(object sender, System.EventArgs e)
		{
			// Unlike PanelExtension, this passes the shared ReplaceList array itself rather than a
			// copy.
			WinRenamer.ComboItemLists.FillComboBox(this.cbReplaceType, WinRenamer.ComboItemLists.ReplaceList);
		}

		#endregion
	}
}
