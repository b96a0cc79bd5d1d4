using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValsaTro
{
	/// <summary>
	/// About screen: the program's name, version and description, and OK to go back to the
	/// screen it was opened from.
	/// </summary>
	public class frmAbout : frmEmbeddableForm
	{
		private System.ComponentModel.IContainer components = null;
		public System.Windows.Forms.Label lblProgramName;
		public System.Windows.Forms.Label lblProgramVersion;
		public System.Windows.Forms.Label lblProgramDescription;
		public System.Windows.Forms.Button btnOK;

		public frmAbout(cGlobal global)
		{
			InitializeComponent();
			Global = global;
			Initialize_Form_Resizing_Controls(this.Controls);
		}

		public override void OnEmbed()
		{
			lblProgramName.Text = Global.ProgramName;
			lblProgramVersion.Text = Global.ProgramVersion;
			lblProgramDescription.Text = Global.ProgramDescription;
		}

		// Called after every font size change (each embed included): the button follows the
		// bottom of the text above it, whose height changes with the font.
		public override void OnFontChange()
		{
			btnOK.Location = new Point(lblProgramDescription.Left, lblProgramDescription.Bottom + 12);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			Global.ShowForm(Global.Previous_Embedded_Form_Name);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblProgramName = new System.Windows.Forms.Label();
			this.lblProgramVersion = new System.Windows.Forms.Label();
			this.lblProgramDescription = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblProgramName
			// 
			this.lblProgramName.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblProgramName.Location = new System.Drawing.Point(20, 20);
			this.lblProgramName.Name = "lblProgramName";
			this.lblProgramName.Size = new System.Drawing.Size(504, 26);
			this.lblProgramName.TabIndex = 0;
			this.lblProgramName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblProgramVersion
			// 
			this.lblProgramVersion.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblProgramVersion.Location = new System.Drawing.Point(20, 46);
			this.lblProgramVersion.Name = "lblProgramVersion";
			this.lblProgramVersion.Size = new System.Drawing.Size(504, 26);
			this.lblProgramVersion.TabIndex = 1;
			this.lblProgramVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblProgramDescription
			// 
			this.lblProgramDescription.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblProgramDescription.Location = new System.Drawing.Point(20, 72);
			this.lblProgramDescription.Name = "lblProgramDescription";
			this.lblProgramDescription.Size = new System.Drawing.Size(504, 26);
			this.lblProgramDescription.TabIndex = 2;
			this.lblProgramDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(20, 110);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 26);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// frmAbout
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(544, 300);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblProgramDescription);
			this.Controls.Add(this.lblProgramVersion);
			this.Controls.Add(this.lblProgramName);
			this.Name = "frmAbout";
			this.Padding = new System.Windows.Forms.Padding(20);
			this.Text = "About";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
