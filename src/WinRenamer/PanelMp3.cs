/*
 * A rename panel that builds names from MP3 tags, either from one predefined format or from up to
 * three chosen tags joined by four free-text pieces. The tag combo boxes form a chain: a later tag
 * and its separators are enabled only when the tag before it has a nonzero selection. Rename reads
 * that enabled state to decide which tags reach the renamer. Every control change raises
 * PreviewChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WinRenamer
{
	public class PanelMp3 : UserControl, IRenamePanel
	{
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.TextBox tbSeperator1;
		private System.Windows.Forms.ComboBox cbMp3Tag1;
		private System.Windows.Forms.ComboBox cbMp3Tag2;
		private System.Windows.Forms.TextBox tbSeperator2;
		private System.Windows.Forms.TextBox tbSeperator0;
		private System.Windows.Forms.ComboBox cbMp3Tag3;
		private System.Windows.Forms.TextBox tbSeperator3;
		private System.Windows.Forms.RadioButton rbCommon;
		private System.Windows.Forms.ComboBox cbCommonMp3Tag;
		private System.Windows.Forms.RadioButton rbFreeStyle;
		private System.Windows.Forms.CheckBox cbSkipIfEmptyTag;
		
		//Required designer variable.
		private System.ComponentModel.IContainer components;

		public PanelMp3()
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

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tbSeperator1 = new System.Windows.Forms.TextBox();
			this.cbMp3Tag1 = new System.Windows.Forms.ComboBox();
			this.cbMp3Tag3 = new System.Windows.Forms.ComboBox();
			this.tbSeperator3 = new System.Windows.Forms.TextBox();
			this.tbSeperator0 = new System.Windows.Forms.TextBox();
			this.cbMp3Tag2 = new System.Windows.Forms.ComboBox();
			this.tbSeperator2 = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.cbCommonMp3Tag = new System.Windows.Forms.ComboBox();
			this.rbCommon = new System.Windows.Forms.RadioButton();
			this.rbFreeStyle = new System.Windows.Forms.RadioButton();
			this.cbSkipIfEmptyTag = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// tbSeperator1
			// 
			this.tbSeperator1.Location = new System.Drawing.Point(184, 28);
			this.tbSeperator1.Name = "tbSeperator1";
			this.tbSeperator1.Size = new System.Drawing.Size(40, 20);
			this.tbSeperator1.TabIndex = 2;
			this.toolTip1.SetToolTip(this.tbSeperator1, "Text to insert between Tag1 and Tag2.");
			this.tbSeperator1.TextChanged += new System.EventHandler(this.generic_Changed);
			// 
			// cbMp3Tag1
			// 
			this.cbMp3Tag1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMp3Tag1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cbMp3Tag1.Location = new System.Drawing.Point(106, 27);
			this.cbMp3Tag1.Name = "cbMp3Tag1";
			this.cbMp3Tag1.Size = new System.Drawing.Size(72, 21);
			this.cbMp3Tag1.TabIndex = 1;
			this.toolTip1.SetToolTip(this.cbMp3Tag1, "Tag1: First tag to use.");
			this.cbMp3Tag1.SelectedIndexChanged += new System.EventHandler(this.cbMp3TagX_SelectedIndexChanged);
			// 
			// cbMp3Tag3
			// 
			this.cbMp3Tag3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMp3Tag3.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cbMp3Tag3.Location = new System.Drawing.Point(106, 81);
			this.cbMp3Tag3.Name = "cbMp3Tag3";
			this.cbMp3Tag3.Size = new System.Drawing.Size(72, 21);
			this.cbMp3Tag3.TabIndex = 5;
			this.toolTip1.SetToolTip(this.cbMp3Tag3, "Tag3: Third tag to use.");
			this.cbMp3Tag3.SelectedIndexChanged += new System.EventHandler(this.cbMp3TagX_SelectedIndexChanged);
			// 
			// tbSeperator3
			// 
			this.tbSeperator3.Location = new System.Drawing.Point(184, 82);
			this.tbSeperator3.Name = "tbSeperator3";
			this.tbSeperator3.Size = new System.Drawing.Size(40, 20);
			this.tbSeperator3.TabIndex = 6;
			this.toolTip1.SetToolTip(this.tbSeperator3, "Text to append to end of file name.");
			this.tbSeperator3.TextChanged += new System.EventHandler(this.generic_Changed);
			// 
			// tbSeperator0
			// 
			this.tbSeperator0.Location = new System.Drawing.Point(60, 28);
			this.tbSeperator0.Name = "tbSeperator0";
			this.tbSeperator0.Size = new System.Drawing.Size(40, 20);
			this.tbSeperator0.TabIndex = 0;
			this.toolTip1.SetToolTip(this.tbSeperator0, "Text to append to the beginning of file name.");
			this.tbSeperator0.TextChanged += new System.EventHandler(this.generic_Changed);
			// 
			// cbMp3Tag2
			// 
			this.cbMp3Tag2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMp3Tag2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cbMp3Tag2.Location = new System.Drawing.Point(106, 54);
			this.cbMp3Tag2.Name = "cbMp3Tag2";
			this.cbMp3Tag2.Size = new System.Drawing.Size(72, 21);
			this.cbMp3Tag2.TabIndex = 3;
			this.toolTip1.SetToolTip(this.cbMp3Tag2, "Tag2: Second tag to use.");
			this.cbMp3Tag2.SelectedIndexChanged += new System.EventHandler(this.cbMp3TagX_SelectedIndexChanged);
			// 
			// tbSeperator2
			// 
			this.tbSeperator2.Location = new System.Drawing.Point(184, 55);
			this.tbSeperator2.Name = "tbSeperator2";
			this.tbSeperator2.Size = new System.Drawing.Size(40, 20);
			this.tbSeperator2.TabIndex = 4;
			this.toolTip1.SetToolTip(this.tbSeperator2, "Text to insert between Tag2 and Tag3.");
			this.tbSeperator2.TextChanged += new System.EventHandler(this.generic_Changed);
			// 
			// cbCommonMp3Tag
			// 
			this.cbCommonMp3Tag.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCommonMp3Tag.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cbCommonMp3Tag.Location = new System.Drawing.Point(106, 3);
			this.cbCommonMp3Tag.Name = "cbCommonMp3Tag";
			this.cbCommonMp3Tag.Size = new System.Drawing.Size(150, 21);
			this.cbCommonMp3Tag.TabIndex = 0;
			this.toolTip1.SetToolTip(this.cbCommonMp3Tag, "Common mp3 file name formats.");
			this.cbCommonMp3Tag.SelectedIndexChanged += new System.EventHandler(this.generic_Changed);
			// 
			// rbCommon
			// 
			this.rbCommon.AutoSize = true;
			this.rbCommon.Checked = true;
			this.rbCommon.ForeColor = System.Drawing.SystemColors.ControlText;
			this.rbCommon.Location = new System.Drawing.Point(3, 4);
			this.rbCommon.Name = "rbCommon";
			this.rbCommon.Size = new System.Drawing.Size(95, 17);
			this.rbCommon.TabIndex = 1;
			this.rbCommon.TabStop = true;
			this.rbCommon.Text = "Common styles";
			this.toolTip1.SetToolTip(this.rbCommon, "Rename file using one of the common mp3 file name formats.");
			this.rbCommon.UseVisualStyleBackColor = false;
			this.rbCommon.CheckedChanged += new System.EventHandler(this.radioButtonX_CheckedChanged);
			// 
			// rbFreeStyle
			// 
			this.rbFreeStyle.AutoSize = true;
			this.rbFreeStyle.ForeColor = System.Drawing.SystemColors.ControlText;
			this.rbFreeStyle.Location = new System.Drawing.Point(3, 29);
			this.rbFreeStyle.Name = "rbFreeStyle";
			this.rbFreeStyle.Size = new System.Drawing.Size(60, 17);
			this.rbFreeStyle.TabIndex = 2;
			this.rbFreeStyle.Text = "Custom";
			this.toolTip1.SetToolTip(this.rbFreeStyle, "Rename file using a combination of free form mp3 tags.");
			this.rbFreeStyle.UseVisualStyleBackColor = false;
			this.rbFreeStyle.CheckedChanged += new System.EventHandler(this.radioButtonX_CheckedChanged);
			// 
			// cbSkipIfEmptyTag
			// 
			this.cbSkipIfEmptyTag.AutoSize = true;
			this.cbSkipIfEmptyTag.Checked = true;
			this.cbSkipIfEmptyTag.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbSkipIfEmptyTag.Location = new System.Drawing.Point(3, 108);
			this.cbSkipIfEmptyTag.Name = "cbSkipIfEmptyTag";
			this.cbSkipIfEmptyTag.Size = new System.Drawing.Size(189, 17);
			this.cbSkipIfEmptyTag.TabIndex = 3;
			this.cbSkipIfEmptyTag.Tag = "";
			this.cbSkipIfEmptyTag.Text = "Skip file if necesary tags are empty";
			this.toolTip1.SetToolTip(this.cbSkipIfEmptyTag, "Do not rename file if some of the necessary tags are not present.");
			this.cbSkipIfEmptyTag.CheckedChanged += new System.EventHandler(this.generic_Changed);
			// 
			// PanelMp3
			// 
			this.Controls.Add(this.tbSeperator0);
			this.Controls.Add(this.tbSeperator3);
			this.Controls.Add(this.cbCommonMp3Tag);
			this.Controls.Add(this.cbMp3Tag3);
			this.Controls.Add(this.rbFreeStyle);
			this.Controls.Add(this.tbSeperator1);
			this.Controls.Add(this.cbMp3Tag1);
			this.Controls.Add(this.tbSeperator2);
			this.Controls.Add(this.cbMp3Tag2);
			this.Controls.Add(this.rbCommon);
			this.Controls.Add(this.cbSkipIfEmptyTag);
			this.Name = "PanelMp3";
			this.Size = new System.Drawing.Size(280, 127);
			this.Load += new System.EventHandler(this.PanelMp3_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Returns -1 when the text is not a number.
		/// </summary>
		private int TryParse(string str)
		{
			int ret = -1;
			try
			{ret = Convert.ToInt32(str);}
			catch(Exception){}
			return ret;
		}
		
		public void Rename(LorreTor.FileRenamer renamer, int index, bool isExtIncluded)
		{
			if (rbCommon.Checked)
			{
				LorreTor.RenameType tag = (LorreTor.RenameType)cbCommonMp3Tag.SelectedValue;
				// If the common format is None, this call leaves the renamer untouched.
				if (tag != LorreTor.RenameType.None)
				{
					renamer.Mp3Common(tag, cbSkipIfEmptyTag.Checked);
				}
			}
			else if (rbFreeStyle.Checked)
			{
				LorreTor.RenameType tag1 = (LorreTor.RenameType)cbMp3Tag1.SelectedValue;
				LorreTor.RenameType tag2 = LorreTor.RenameType.None;
				// A disabled tag combo is sent as None even if it still shows a selection, while
				// all four separators are sent as typed, whether enabled or not.
				if (cbMp3Tag2.Enabled)
				{
					tag2 = (LorreTor.RenameType)cbMp3Tag2.SelectedValue;
				}
				LorreTor.RenameType tag3 = LorreTor.RenameType.None;
				if (cbMp3Tag3.Enabled)
				{
					tag3 = (LorreTor.RenameType)cbMp3Tag3.SelectedValue;
				}
				renamer.Mp3FreeStyle(tbSeperator0.Text, tag1, tbSeperator1.Text, tag2, tbSeperator2.Text, tag3, tbSeperator3.Text, cbSkipIfEmptyTag.Checked);
			}		
		}

		EventHandler PreviewChangedEvent;
		public event EventHandler PreviewChanged
		{
			add    { PreviewChangedEvent   += value; }
			remove { PreviewChangedEvent   -= value; }
		}	

		public void OnPreviewChanged()
		{
			if (PreviewChangedEvent != null)
				PreviewChangedEvent(this, EventArgs.Empty);
		}

		public void Reset()
		{
			cbSkipIfEmptyTag.Checked = true;
			// Each of these assignments can raise its change handler, so one Reset can raise
			// PreviewChanged several times.
			rbCommon.Checked = true;
			cbCommonMp3Tag.SelectedIndex = 0;
			cbMp3Tag1.SelectedIndex = 0;
			cbMp3Tag2.SelectedIndex = 0;
			cbMp3Tag3.SelectedIndex = 0;
			tbSeperator0.Clear();
			tbSeperator1.Clear();
			tbSeperator2.Clear();
			tbSeperator3.Clear();
		}

		private void generic_Changed(object sender, System.EventArgs e)
		{
			OnPreviewChanged();
		}

		private void cbMp3TagX_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (cbMp3Tag1.SelectedIndex == 0)
			{
				tbSeperator0.Enabled = false;
				tbSeperator1.Enabled = false;
				cbMp3Tag2.Enabled = false;
			}
			else
			{
				tbSeperator0.Enabled = true;
				tbSeperator1.Enabled = true;
				cbMp3Tag2.Enabled = true;
			}

			// For example, with Tag1 at a nonzero index and Tag2 at index 0, separators 0 and 1
			// and Tag2 are enabled, but separator 2, Tag3 and separator 3 are disabled.
			if (!cbMp3Tag2.Enabled || cbMp3Tag2.SelectedIndex == 0)
			{
				tbSeperator2.Enabled = false;
				cbMp3Tag3.Enabled = false;
			}
			else
			{
				tbSeperator2.Enabled = true;
				cbMp3Tag3.Enabled = true;
			}

			if (!cbMp3Tag3.Enabled || cbMp3Tag3.SelectedIndex == 0)
			{
				tbSeperator3.Enabled = false;
			}
			else
			{
				tbSeperator3.Enabled = true;
			}

			OnPreviewChanged();
		}

		private void radioButtonX_CheckedChanged(object sender, System.EventArgs e)
		{
			OnPreviewChanged();
		}

		private void PanelMp3_Load(object sender, System.EventArgs e)
		{
			ComboItemLists.FillComboBox(cbCommonMp3Tag, ComboItemLists.Mp3CommonList);
			ComboItemLists.FillComboBox(cbMp3Tag1, ComboItemLists.Mp3TagList);
			// Tag2 and Tag3 each get their own array from a shallow Clone, so the three boxes do
			// not share one array, though the items in them are the same objects.
			ComboItemLists.FillComboBox(cbMp3Tag2, (ComboItem []) ComboItemLists.Mp3TagList.Clone());
			ComboItemLists.FillComboBox(cbMp3Tag3, (ComboItem []) ComboItemLists.Mp3TagList.Clone());
			cbCommonMp3Tag.MaxDropDownItems = 9;
			cbMp3Tag1.MaxDropDownItems = 9;
			cbMp3Tag2.MaxDropDownItems = 9;
			cbMp3Tag3.MaxDropDownItems = 9;

			// Called with null arguments once the lists are filled, to set the starting enabled
			// states and raise previews.
			cbMp3TagX_SelectedIndexChanged(null, null);
			radioButtonX_CheckedChanged(null, null);
		}		
	}
}
