/*
 * A rename panel that inserts fixed text at the start, the end or a chosen column of each name.
 * The position list is filled on Load. Any edit raises PreviewChanged, and Rename passes the
 * current control values to the renamer's InsertText.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WinRenamer
{
	public class PanelInsert : UserControl, IRenamePanel
	{
		private System.Windows.Forms.ComboBox cbPositionType;
		private System.Windows.Forms.TextBox tbText;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.NumericUpDown udColumn;
		private System.Windows.Forms.Label label2;
	
		//Required designer variable.
		private System.ComponentModel.IContainer components;

		public PanelInsert()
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
				if (components != null) 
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
			this.cbPositionType = new System.Windows.Forms.ComboBox();
			this.tbText = new System.Windows.Forms.TextBox();
			this.udColumn = new System.Windows.Forms.NumericUpDown();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.label2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.udColumn)).BeginInit();
			this.SuspendLayout();
			// 
			// cbPositionType
			// 
			this.cbPositionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbPositionType.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cbPositionType.Location = new System.Drawing.Point(151, 3);
			this.cbPositionType.Name = "cbPositionType";
			this.cbPositionType.Size = new System.Drawing.Size(76, 21);
			this.cbPositionType.TabIndex = 1;
			this.toolTip1.SetToolTip(this.cbPositionType, "Insert position.");
			this.cbPositionType.SelectedIndexChanged += new System.EventHandler(this.cbPositionType_SelectedIndexChanged);
			// 
			// tbText
			// 
			this.tbText.Location = new System.Drawing.Point(42, 3);
			this.tbText.Name = "tbText";
			this.tbText.Size = new System.Drawing.Size(103, 20);
			this.tbText.TabIndex = 0;
			this.toolTip1.SetToolTip(this.tbText, "Text to insert.");
			this.tbText.TextChanged += new System.EventHandler(this.generic_Changed);
			// 
			// udColumn
			// 
			this.udColumn.Location = new System.Drawing.Point(233, 4);
			this.udColumn.Maximum = new System.Decimal(new int[] {
																	 500,
																	 0,
																	 0,
																	 0});
			this.udColumn.Name = "udColumn";
			this.udColumn.Size = new System.Drawing.Size(40, 20);
			this.udColumn.TabIndex = 6;
			this.udColumn.Visible = false;
			this.udColumn.ValueChanged += new System.EventHandler(this.generic_Changed);
			this.udColumn.Validated += new System.EventHandler(this.UpDown_Validated);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(3, 6);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(33, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Insert";
			// 
			// PanelInsert
			// 
			this.Controls.Add(this.cbPositionType);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tbText);
			this.Controls.Add(this.udColumn);
			this.Name = "PanelInsert";
			this.Size = new System.Drawing.Size(280, 28);
			this.Load += new System.EventHandler(this.RenamePanelInsert_Load);
			((System.ComponentModel.ISupportInitialize)(this.udColumn)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Returns -1 when the text is not a number, so a real input of -1 looks the same as a
		/// failure.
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
			// SelectedValue holds a RenameType only after Load has filled the combo box.
			LorreTor.RenameType pos = (LorreTor.RenameType)cbPositionType.SelectedValue;
			// The column is passed for every position type, and the up-down keeps it between 0 and
			// 500.
			int column = Convert.ToInt32(udColumn.Value);

			renamer.InsertText(isExtIncluded, tbText.Text, pos, column);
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
			tbText.Clear();
			// Setting the index can raise SelectedIndexChanged, which sets the column's visibility
			// and raises a preview.
			cbPositionType.SelectedIndex = 0;
			udColumn.Value = 0;
		}

		private void generic_Changed(object sender, System.EventArgs e)
		{
			OnPreviewChanged();
		}

		private void cbPositionType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			LorreTor.RenameType pos = (LorreTor.RenameType)cbPositionType.SelectedValue;
            
			// Position values other than Start, End and Column leave the column control as it was.
			if (pos == LorreTor.RenameType.Start || pos == LorreTor.RenameType.End)
			{
				udColumn.Hide();
			}
			else if (pos == LorreTor.RenameType.Column)
			{
				udColumn.Show();
			}
			OnPreviewChanged();
		}

		private void RenamePanelInsert_Load(object sender, System.EventArgs e)
		{
			ComboItemLists.FillComboBox(cbPositionType, ComboItemLists.InsertList);	
		}

		private void UpDown_Validated(object sender, System.EventArgs e)
		{
		}
	}
}
