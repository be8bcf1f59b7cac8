/*
 * Supplies the extension options for renaming: a text box for a new extension and a drop-down for
 * extension case, filled on Load from a copy of ComboItemLists.CaseList. Editing either control
 * raises PreviewChanged so the host recomputes its preview. The host then calls Rename for each
 * item, which asks the renamer to change the extension, change its case, or both.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WinRenamer
{
	/// <summary>
	/// Summary description for RenamePanelExtension.
	/// </summary>
	public class PanelExtension : System.Windows.Forms.UserControl, IRenamePanel
	{
		private System.Windows.Forms.TextBox tbNewExtension;
		private ToolTip toolTip1;
		private System.Windows.Forms.ComboBox cbCase;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components;

		public PanelExtension()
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
			this.tbNewExtension = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.cbCase = new System.Windows.Forms.ComboBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// tbNewExtension
			// 
			this.tbNewExtension.Location = new System.Drawing.Point(87, 3);
			this.tbNewExtension.Name = "tbNewExtension";
			this.tbNewExtension.Size = new System.Drawing.Size(96, 20);
			this.tbNewExtension.TabIndex = 0;
			this.toolTip1.SetToolTip(this.tbNewExtension, "Change file extension to.");
			this.tbNewExtension.TextChanged += new System.EventHandler(this.tbNewExtension_TextChanged);
			// 
			// cbCase
			// 
			this.cbCase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCase.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cbCase.Location = new System.Drawing.Point(87, 29);
			this.cbCase.Name = "cbCase";
			this.cbCase.Size = new System.Drawing.Size(96, 21);
			this.cbCase.TabIndex = 0;
			this.toolTip1.SetToolTip(this.cbCase, "Change file extension case.");
			this.cbCase.SelectedIndexChanged += new System.EventHandler(this.cbCase_SelectedIndexChanged);
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(3, 6);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(78, 13);
			this.label10.TabIndex = 1;
			this.label10.Text = "New Extension";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Extension Case";
			// 
			// PanelExtension
			// 
			this.Controls.Add(this.cbCase);
			this.Controls.Add(this.tbNewExtension);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label10);
			this.Name = "PanelExtension";
			this.Size = new System.Drawing.Size(280, 55);
			this.Load += new System.EventHandler(this.RenamePanelExtension_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// The index and isExtIncluded arguments are not used here. The extension change is
		/// requested before the case change, and an empty text box skips it.
		/// </summary>
		public void Rename(LorreTor.FileRenamer renamer, int index, bool isExtIncluded)
		{
			if (this.tbNewExtension.Text.Length > 0)
			{
				renamer.ExtensionChangeTo(this.tbNewExtension.Text);
			}
			if (this.cbCase.SelectedIndex != 0)
			{
				// Index 0 of the case list is skipped as "no change". Any other entry's value must
				// be a LorreTor.RenameType, or the cast throws.
				LorreTor.RenameType type = (LorreTor.RenameType)this.cbCase.SelectedValue;
				renamer.ExtensionCaseChange(type);
			}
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
			if (this.PreviewChanged != null)
			{
				PreviewChanged(this, EventArgs.Empty);
			}
		}

        /// <summary>
        /// Reset panel contents.
        /// </summary>
        public void Reset()
        {
            tbNewExtension.Clear();
            // Clear raises TextChanged only when the box had text, and this assignment raises
            // SelectedIndexChanged only when the index changes, so a reset can fire PreviewChanged
            // twice. It needs Load to have filled the list first, since index 0 on an empty combo
            // throws.
            cbCase.SelectedIndex = 0;
        }

        #region Event Handlers

        private void cbCase_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.OnPreviewChanged();
		}

		private void cbExtIsName_CheckedChanged(object sender, EventArgs e)
		{

		}

		private void tbNewExtension_TextChanged(object sender, EventArgs e)
		{
			this.OnPreviewChanged();
		}

		private void RenamePanelExtension_Load(object sender, System.EventArgs e)
		{
			// Array.Clone gives this combo its own array, but it holds the same ComboItem objects
			// as the shared CaseList.
			WinRenamer.ComboItemLists.FillComboBox(this.cbCase, WinRenamer.ComboItemLists.CaseList.Clone() as ComboItem[]);
		}

		#endregion

	}
}
