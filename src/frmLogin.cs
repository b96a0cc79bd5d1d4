using System;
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
		private System.Windows.Forms.TableLayoutPanel tblLogin;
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

		private void btnLogin_Click(object sender, EventArgs e)
		{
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
			this.tblLogin = new System.Windows.Forms.TableLayoutPanel();
			this.lblUserName = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.chkRemember = new System.Windows.Forms.CheckBox();
			this.btnLogin = new System.Windows.Forms.Button();
			this.tblLogin.SuspendLayout();
			this.SuspendLayout();
			// 
			// tblLogin
			// 
			this.tblLogin.AutoSize = true;
			this.tblLogin.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tblLogin.ColumnCount = 2;
			this.tblLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblLogin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tblLogin.Controls.Add(this.lblUserName, 0, 0);
			this.tblLogin.Controls.Add(this.txtUserName, 1, 0);
			this.tblLogin.Controls.Add(this.lblPassword, 0, 1);
			this.tblLogin.Controls.Add(this.txtPassword, 1, 1);
			this.tblLogin.Controls.Add(this.chkRemember, 1, 2);
			this.tblLogin.Controls.Add(this.btnLogin, 1, 3);
			this.tblLogin.Location = new System.Drawing.Point(20, 20);
			this.tblLogin.Name = "tblLogin";
			this.tblLogin.RowCount = 4;
			this.tblLogin.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tblLogin.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tblLogin.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tblLogin.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tblLogin.Size = new System.Drawing.Size(280, 120);
			this.tblLogin.TabIndex = 0;
			// 
			// lblUserName
			// 
			this.lblUserName.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblUserName.AutoSize = true;
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.TabIndex = 0;
			this.lblUserName.Text = "User Name";
			// 
			// txtUserName
			// 
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(180, 20);
			this.txtUserName.TabIndex = 1;
			// 
			// lblPassword
			// 
			this.lblPassword.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblPassword.AutoSize = true;
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.TabIndex = 2;
			this.lblPassword.Text = "Password";
			// 
			// txtPassword
			// 
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(180, 20);
			this.txtPassword.TabIndex = 3;
			// 
			// chkRemember
			// 
			this.chkRemember.AutoSize = true;
			this.chkRemember.Name = "chkRemember";
			this.chkRemember.TabIndex = 4;
			this.chkRemember.Text = "Remember me";
			this.chkRemember.UseVisualStyleBackColor = true;
			// 
			// btnLogin
			// 
			this.btnLogin.Name = "btnLogin";
			this.btnLogin.Size = new System.Drawing.Size(75, 26);
			this.btnLogin.TabIndex = 5;
			this.btnLogin.Text = "Login";
			this.btnLogin.UseVisualStyleBackColor = true;
			this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
			// 
			// frmLogin
			// 
			this.AcceptButton = this.btnLogin;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(544, 300);
			this.Controls.Add(this.tblLogin);
			this.Name = "frmLogin";
			this.Text = "Login";
			this.tblLogin.ResumeLayout(false);
			this.tblLogin.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
