/*
 * Sign-in screen shown in the main window's workspace. Each embed fills the boxes from the
 * remembered settings or empties them. The Login button passes both boxes and the remember flag to
 * cGlobal.Login, which picks the next screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValsaTro
{
	/// <summary>
	/// Sign-in screen. Login hands the typed credentials to cGlobal.Login, which shows FRMIMPORT
	/// on success and the error screen otherwise. Remembered credentials are filled in each time
	/// the screen is shown.
	/// </summary>
	public class frmLogin : frmEmbeddableForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblUserName;
		public System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.Label lblPassword;
		public System.Windows.Forms.TextBox txtPassword;
		public System.Windows.Forms.CheckBox chkRemember;
		public System.Windows.Forms.Button btnLogin;

		public frmLogin(cGlobal global)
		{
			InitializeComponent();
			Global = global;
			Initialize_Form_Resizing_Controls(this.Controls);
		}

		/// <summary>
		/// Both branches set all three controls, so text typed before the screen was last left
		/// never survives a new embed unless it was remembered.
		/// </summary>
		public override void OnEmbed()
		{
			if (cConfiguration.SlimCD_Remember_Credentials)
			{
				txtUserName.Text = cConfiguration.SlimCD_Gateway_Username;
				txtPassword.Text = cConfiguration.SlimCD_Gateway_Password;
				chkRemember.Checked = true;
			}
			else
			{
				txtUserName.Text = "";
				txtPassword.Text = "";
				chkRemember.Checked = false;
			}
		}

		// Called after every font size change (each embed included): the rows are stacked again
		// so that the grown or shrunk controls do not overlap.
		public override void OnFontChange()
		{
			// The arrays are paired by index, one entry per row. The two nulls give the check box
			// and the button rows with no label beside them.
			StackRows(new Label[] { lblUserName, lblPassword, null, null },
				new Control[] { txtUserName, txtPassword, chkRemember, btnLogin }, 20);
		}

		private void btnLogin_Click(object sender, EventArgs e)
		{
			// The remember flag goes with the credentials, so cGlobal.Login decides whether they
			// are stored or forgotten.
			Global.Login(txtUserName.Text, txtPassword.Text, chkRemember.Checked);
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
			this.lblUserName = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.chkRemember = new System.Windows.Forms.CheckBox();
			this.btnLogin = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblUserName
			// 
			this.lblUserName.AutoSize = true;
			this.lblUserName.Location = new System.Drawing.Point(20, 23);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(60, 13);
			this.lblUserName.TabIndex = 0;
			this.lblUserName.Text = "User Name";
			// 
			// txtUserName
			// 
			this.txtUserName.Location = new System.Drawing.Point(100, 20);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(180, 20);
			this.txtUserName.TabIndex = 1;
			// 
			// lblPassword
			// 
			this.lblPassword.AutoSize = true;
			this.lblPassword.Location = new System.Drawing.Point(20, 49);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(53, 13);
			this.lblPassword.TabIndex = 2;
			this.lblPassword.Text = "Password";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(100, 46);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(180, 20);
			this.txtPassword.TabIndex = 3;
			// 
			// chkRemember
			// 
			this.chkRemember.AutoSize = true;
			this.chkRemember.Location = new System.Drawing.Point(100, 72);
			this.chkRemember.Name = "chkRemember";
			this.chkRemember.Size = new System.Drawing.Size(94, 17);
			this.chkRemember.TabIndex = 4;
			this.chkRemember.Text = "Remember me";
			this.chkRemember.UseVisualStyleBackColor = true;
			// 
			// btnLogin
			// 
			this.btnLogin.Location = new System.Drawing.Point(100, 96);
			this.btnLogin.Name = "btnLogin";
			this.btnLogin.Size = new System.Drawing.Size(75, 26);
			this.btnLogin.TabIndex = 5;
			this.btnLogin.Text = "Login";
			this.btnLogin.UseVisualStyleBackColor = true;
			this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
			// 
			// frmLogin
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(544, 300);
			this.Controls.Add(this.btnLogin);
			this.Controls.Add(this.chkRemember);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtUserName);
			this.Controls.Add(this.lblUserName);
			this.Name = "frmLogin";
			this.Text = "Login";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
