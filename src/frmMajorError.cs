using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValsaTro
{
	/// <summary>
	/// Error screen. cGlobal builds it directly (it is not cached) and sets lblMessage. The menu
	/// and the logo are closed to it, so the Back to Login button is the only way back.
	/// </summary>
	public class frmMajorError : frmEmbeddableForm
	{
		private System.ComponentModel.IContainer components = null;
		public System.Windows.Forms.Label lblMessage;
		public System.Windows.Forms.Button btnBack;

		public frmMajorError(cGlobal global)
		{
			InitializeComponent();
			Global = global;
			Initialize_Form_Resizing_Controls(this.Controls);
		}

		// Called after every font size change (each embed included): the button follows the
		// bottom of the text above it, whose height changes with the font.
		public override void OnFontChange()
		{
			btnBack.Location = new Point(lblMessage.Left, lblMessage.Bottom + 12);
		}

		private void btnBack_Click(object sender, EventArgs e)
		{
			Global.ShowForm(Global.FirstForm);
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
			this.lblMessage = new System.Windows.Forms.Label();
			this.btnBack = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblMessage.Location = new System.Drawing.Point(20, 20);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(504, 40);
			this.lblMessage.TabIndex = 0;
			this.lblMessage.Text = "An error occurred.";
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnBack
			// 
			this.btnBack.Location = new System.Drawing.Point(20, 72);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(100, 26);
			this.btnBack.TabIndex = 1;
			this.btnBack.Text = "Back to Login";
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// frmMajorError
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(544, 300);
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.lblMessage);
			this.Name = "frmMajorError";
			this.Padding = new System.Windows.Forms.Padding(20);
			this.Text = "Error";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
