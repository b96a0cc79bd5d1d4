using System;
using System.Windows.Forms;

namespace ValsaTro
{
	/// <summary>
	/// Home screen, reached by double-clicking the logo; it shows the program's name.
	/// </summary>
	public class frmHome : frmEmbeddableForm
	{
		private System.ComponentModel.IContainer components = null;
		public System.Windows.Forms.Label lblProgramName;

		public frmHome(cGlobal global)
		{
			InitializeComponent();
			Global = global;
			Initialize_Form_Resizing_Controls(this.Controls);
		}

		public override void OnEmbed()
		{
			lblProgramName.Text = Global.ProgramName;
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
			this.SuspendLayout();
			// 
			// lblProgramName
			// 
			this.lblProgramName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblProgramName.Location = new System.Drawing.Point(0, 0);
			this.lblProgramName.Name = "lblProgramName";
			this.lblProgramName.Size = new System.Drawing.Size(544, 300);
			this.lblProgramName.TabIndex = 0;
			this.lblProgramName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// frmHome
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(544, 300);
			this.Controls.Add(this.lblProgramName);
			this.Name = "frmHome";
			this.Text = "Home";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
