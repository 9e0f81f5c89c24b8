/*
 * Shows a fixed-size About dialog with the program's name, the version string passed in and
 * whether the copy is registered. OK is both the accept and the cancel button, so Enter or Esc
 * closes the dialog with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QueryMaker
{
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblRegistered;
		private System.Windows.Forms.Button btnOK;

		public About(string sVersion, bool bRegistered)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			lblVersion.Text = "Version " + sVersion;
			lblRegistered.Text = "Unregistered";
			if (bRegistered)
			{
				lblRegistered.Text = "Registered";
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblRegistered = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.lblName.Location = new System.Drawing.Point(8, 8);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(224, 24);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "Query Maker";
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(8, 40);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(224, 16);
			this.lblVersion.TabIndex = 1;
			this.lblVersion.Text = "Version";
			// 
			// lblRegistered
			// 
			this.lblRegistered.Location = new System.Drawing.Point(8, 60);
			this.lblRegistered.Name = "lblRegistered";
			this.lblRegistered.Size = new System.Drawing.Size(224, 16);
			this.lblRegistered.TabIndex = 2;
			this.lblRegistered.Text = "Unregistered";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(157, 88);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			// 
			// About
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(240, 121);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblRegistered);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About Query Maker";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
