/*
 * Checks a licence key typed by the user against the drive serial number given to the constructor.
 * When the key matches, it saves the key and closes with DialogResult.OK; Cancel closes without
 * saving, and Registered tells the caller which of the two happened.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using HTTPQuery;

namespace QueryMaker
{
	public class Register : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbDriveSN;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbKey;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Button btnRegister;
		private System.Windows.Forms.Button btnCancel;

		private string m_sDriveSN = "";
		/// <summary>
		/// Starts false and becomes true only when btnRegister_Click accepts a key.
		/// </summary>
		private bool m_bRegistered = false;

		public Register(string sDriveSN)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_sDriveSN = sDriveSN;
			tbDriveSN.Text = sDriveSN;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.tbDriveSN = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tbKey = new System.Windows.Forms.TextBox();
			this.lblStatus = new System.Windows.Forms.Label();
			this.btnRegister = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Drive Serial Number";
			// 
			// tbDriveSN
			// 
			this.tbDriveSN.Location = new System.Drawing.Point(8, 24);
			this.tbDriveSN.Name = "tbDriveSN";
			this.tbDriveSN.ReadOnly = true;
			this.tbDriveSN.Size = new System.Drawing.Size(320, 20);
			this.tbDriveSN.TabIndex = 1;
			this.tbDriveSN.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(200, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Licence Key";
			// 
			// tbKey
			// 
			this.tbKey.Location = new System.Drawing.Point(8, 64);
			this.tbKey.Name = "tbKey";
			this.tbKey.Size = new System.Drawing.Size(320, 20);
			this.tbKey.TabIndex = 3;
			this.tbKey.Text = "";
			// 
			// lblStatus
			// 
			this.lblStatus.ForeColor = System.Drawing.Color.Red;
			this.lblStatus.Location = new System.Drawing.Point(8, 92);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(320, 16);
			this.lblStatus.TabIndex = 4;
			this.lblStatus.Text = "";
			// 
			// btnRegister
			// 
			this.btnRegister.Location = new System.Drawing.Point(172, 116);
			this.btnRegister.Name = "btnRegister";
			this.btnRegister.TabIndex = 5;
			this.btnRegister.Text = "&Register";
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(253, 116);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			// 
			// Register
			// 
			this.AcceptButton = this.btnRegister;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(336, 149);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnRegister);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.tbKey);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tbDriveSN);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Register";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Register Query Maker";
			this.ResumeLayout(false);

		}
		#endregion

		public bool Registered
		{
			get{return m_bRegistered;}
		}

		private void btnRegister_Click(object sender, System.EventArgs e)
		{
			string sKey = tbKey.Text.Trim();

			// *** Accept only a key that MainDlg_Load reads as this machine's licence
			try
			{
				Cryptor crypt = new Cryptor();
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				// The key must decrypt to XML whose root is HttpQueryLic, with a drivesn attribute
				// equal to this machine's serial once both are trimmed; a key that fails to
				// decrypt or parse throws, which leaves the flag as it was.
				doc.LoadXml(crypt.DecryptMessage(sKey, ""));
				XmlAttribute oDriveSN = doc.DocumentElement.Attributes["drivesn"];
				m_bRegistered = (doc.DocumentElement.Name == "HttpQueryLic") && (oDriveSN != null)
					&& (oDriveSN.Value.Trim() == m_sDriveSN.Trim());
			}
			catch
			{
			}

			if (!m_bRegistered)
			{
				lblStatus.Text = "This licence key is not valid.";
				return;
			}

			StreamWriter file = File.CreateText("QueryMaker.lic");
			file.Write(sKey);
			file.Close();
			this.DialogResult = DialogResult.OK;
		}
	}
}
