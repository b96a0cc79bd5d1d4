using System;
using System.Windows.Forms;

namespace ValsaTro
{
	/// <summary>
	/// Shown in the workspace while another screen is being built on the background worker. It
	/// is created once by cGlobal and kept; its name keeps the menu hidden while it shows.
	/// </summary>
	public class frmPleaseWait : frmEmbeddableForm
	{
		private System.ComponentModel.IContainer components = null;
		public System.Windows.Forms.Label lblPleaseWait;

		public frmPleaseWait(cGlobal global)
		{
			InitializeComponent();
			Global = global;
			Initialize_Form_Resizing_Controls(this.Controls);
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
			this.lblPleaseWait = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblPleaseWait
			// 
			this.lblPleaseWait.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblPleaseWait.Location = new System.Drawing.Point(0, 0);
			this.lblPleaseWait.Name = "lblPleaseWait";
			this.lblPleaseWait.Size = new System.Drawing.Size(544, 300);
			this.lblPleaseWait.TabIndex = 0;
			this.lblPleaseWait.Text = "Please wait...";
			this.lblPleaseWait.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// frmPleaseWait
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(544, 300);
			this.Controls.Add(this.lblPleaseWait);
			this.Name = "frmPleaseWait";
			this.Text = "Please Wait";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
