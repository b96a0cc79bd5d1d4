namespace ValsaTro
{
    public partial class frmMain
    {
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Panel pnlSwish;
        private System.Windows.Forms.PictureBox btnExit;
        private System.Windows.Forms.PictureBox btnMaximize;
        private System.Windows.Forms.PictureBox btnMinimize;
        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ContextMenuStrip mnuSettings;
        public System.Windows.Forms.Panel pnlWorkspace;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.PictureBox picIcon;
        private System.Windows.Forms.Panel pnlSites;
        private System.Windows.Forms.ToolStripSeparator mnSettingsDivider;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        public System.Windows.Forms.Panel pnlMenu;
        public System.Windows.Forms.Label lblProgramVersion;
        public System.Windows.Forms.Label lblProgramTitle;
        private System.Windows.Forms.Button btnLogout;
        private System.Windows.Forms.Button btnOptions;
        private System.Windows.Forms.ContextMenuStrip mnuSites;
        private System.Windows.Forms.Label lblSiteDropDown;
        public System.Windows.Forms.Label lblSiteID;
        private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem returnsToolStripMenuItem;

        /// <summary>  
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.pnlTitle = new System.Windows.Forms.Panel();
            this.lblProgramVersion = new System.Windows.Forms.Label();
            this.lblProgramTitle = new System.Windows.Forms.Label();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.pnlSwish = new System.Windows.Forms.Panel();
            this.lblSiteDropDown = new System.Windows.Forms.Label();
            this.mnuSites = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.lblSiteID = new System.Windows.Forms.Label();
            this.btnExit = new System.Windows.Forms.PictureBox();
            this.btnMaximize = new System.Windows.Forms.PictureBox();
            this.btnMinimize = new System.Windows.Forms.PictureBox();
            this.mnuSettings = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnSettingsDivider = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlMenu = new System.Windows.Forms.Panel();
            this.pnlSites = new System.Windows.Forms.Panel();
            this.btnOptions = new System.Windows.Forms.Button();
            this.btnLogout = new System.Windows.Forms.Button();
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.returnsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlWorkspace = new System.Windows.Forms.Panel();
            this.pnlTitle.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.pnlSwish.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMaximize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMinimize)).BeginInit();
            this.mnuSettings.SuspendLayout();
            this.pnlMenu.SuspendLayout();
            this.pnlSites.SuspendLayout();
            this.mnuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTitle
            // 
            this.pnlTitle.Controls.Add(this.lblProgramVersion);
            this.pnlTitle.Controls.Add(this.lblProgramTitle);
            this.pnlTitle.Controls.Add(this.pnlHeader);
            this.pnlTitle.Controls.Add(this.pnlSwish);
            this.pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new System.Drawing.Size(794, 60);
            this.pnlTitle.TabIndex = 0;
            // 
            // lblProgramVersion
            // 
            this.lblProgramVersion.AutoSize = true;
            this.lblProgramVersion.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProgramVersion.Location = new System.Drawing.Point(67, 35);
            this.lblProgramVersion.Name = "lblProgramVersion";
            this.lblProgramVersion.Size = new System.Drawing.Size(64, 13);
            this.lblProgramVersion.TabIndex = 8;
            this.lblProgramVersion.Text = "Version 1.0";
            // 
            // lblProgramTitle
            // 
            this.lblProgramTitle.AutoSize = true;
            this.lblProgramTitle.Font = new System.Drawing.Font("Segoe UI", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProgramTitle.Location = new System.Drawing.Point(63, 3);
            this.lblProgramTitle.Name = "lblProgramTitle";
            this.lblProgramTitle.Size = new System.Drawing.Size(161, 30);
            this.lblProgramTitle.TabIndex = 7;
            this.lblProgramTitle.Text = "Program Name";
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = System.Drawing.Color.Transparent;
            this.pnlHeader.Controls.Add(this.picIcon);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(61, 60);
            this.pnlHeader.TabIndex = 0;
            // 
            // picIcon
            // 
            this.picIcon.Dock = System.Windows.Forms.DockStyle.Left;
            this.picIcon.Image = global::ValsaTro.Properties.Resources.slimcd_logo;
            this.picIcon.Location = new System.Drawing.Point(0, 0);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(60, 60);
            this.picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picIcon.TabIndex = 5;
            this.picIcon.TabStop = false;
            this.picIcon.DoubleClick += new System.EventHandler(this.picIcon_DoubleClick);
            // 
            // pnlSwish
            // 
            this.pnlSwish.BackgroundImage = global::ValsaTro.Properties.Resources.swish;
            this.pnlSwish.Controls.Add(this.lblSiteDropDown);
            this.pnlSwish.Controls.Add(this.lblSiteID);
            this.pnlSwish.Controls.Add(this.btnExit);
            this.pnlSwish.Controls.Add(this.btnMaximize);
            this.pnlSwish.Controls.Add(this.btnMinimize);
            this.pnlSwish.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlSwish.Location = new System.Drawing.Point(454, 0);
            this.pnlSwish.Margin = new System.Windows.Forms.Padding(0);
            this.pnlSwish.Name = "pnlSwish";
            this.pnlSwish.Size = new System.Drawing.Size(340, 60);
            this.pnlSwish.TabIndex = 5;
            // 
            // lblSiteDropDown
            // 
            this.lblSiteDropDown.BackColor = System.Drawing.Color.Transparent;
            this.lblSiteDropDown.ContextMenuStrip = this.mnuSites;
            this.lblSiteDropDown.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSiteDropDown.Image = global::ValsaTro.Properties.Resources.dropdown;
            this.lblSiteDropDown.Location = new System.Drawing.Point(319, 32);
            this.lblSiteDropDown.Margin = new System.Windows.Forms.Padding(3);
            this.lblSiteDropDown.Name = "lblSiteDropDown";
            this.lblSiteDropDown.Size = new System.Drawing.Size(17, 18);
            this.lblSiteDropDown.TabIndex = 7;
            this.lblSiteDropDown.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSiteDropDown.Visible = false;
            this.lblSiteDropDown.Click += new System.EventHandler(this.lblSiteDropDown_Click);
            // 
            // mnuSites
            // 
            this.mnuSites.Name = "mnuSites";
            this.mnuSites.Size = new System.Drawing.Size(61, 4);
            // 
            // lblSiteID
            // 
            this.lblSiteID.BackColor = System.Drawing.Color.Transparent;
            this.lblSiteID.ContextMenuStrip = this.mnuSites;
            this.lblSiteID.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSiteID.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSiteID.Location = new System.Drawing.Point(37, 32);
            this.lblSiteID.Margin = new System.Windows.Forms.Padding(3);
            this.lblSiteID.Name = "lblSiteID";
            this.lblSiteID.Size = new System.Drawing.Size(279, 18);
            this.lblSiteID.TabIndex = 6;
            this.lblSiteID.Text = "Select Site";
            this.lblSiteID.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblSiteID.Visible = false;
            this.lblSiteID.Click += new System.EventHandler(this.lblSiteID_Click);
            // 
            // btnExit
            // 
            this.btnExit.BackColor = System.Drawing.Color.Transparent;
            this.btnExit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnExit.Image = global::ValsaTro.Properties.Resources.exit;
            this.btnExit.Location = new System.Drawing.Point(318, 0);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(22, 22);
            this.btnExit.TabIndex = 5;
            this.btnExit.TabStop = false;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnMaximize
            // 
            this.btnMaximize.BackColor = System.Drawing.Color.Transparent;
            this.btnMaximize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnMaximize.Image = global::ValsaTro.Properties.Resources.maximize1;
            this.btnMaximize.Location = new System.Drawing.Point(297, 0);
            this.btnMaximize.Name = "btnMaximize";
            this.btnMaximize.Size = new System.Drawing.Size(22, 22);
            this.btnMaximize.TabIndex = 4;
            this.btnMaximize.TabStop = false;
            this.btnMaximize.Click += new System.EventHandler(this.btnMaximize_Click);
            // 
            // btnMinimize
            // 
            this.btnMinimize.BackColor = System.Drawing.Color.Transparent;
            this.btnMinimize.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnMinimize.Image = global::ValsaTro.Properties.Resources.minimize1;
            this.btnMinimize.Location = new System.Drawing.Point(276, 0);
            this.btnMinimize.Name = "btnMinimize";
            this.btnMinimize.Size = new System.Drawing.Size(22, 22);
            this.btnMinimize.TabIndex = 3;
            this.btnMinimize.TabStop = false;
            this.btnMinimize.Click += new System.EventHandler(this.btnMinimize_Click);
            // 
            // mnuSettings
            // 
            this.mnuSettings.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem,
            this.mnSettingsDivider,
            this.aboutToolStripMenuItem});
            this.mnuSettings.Name = "mnuSettings";
            this.mnuSettings.Size = new System.Drawing.Size(117, 54);
            this.mnuSettings.Text = "Settings";
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.optionsToolStripMenuItem.Text = "Settings";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // mnSettingsDivider
            // 
            this.mnSettingsDivider.Name = "mnSettingsDivider";
            this.mnSettingsDivider.Size = new System.Drawing.Size(113, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // pnlMenu
            // 
            this.pnlMenu.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlMenu.Controls.Add(this.pnlSites);
            this.pnlMenu.Controls.Add(this.mnuMain);
            this.pnlMenu.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlMenu.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlMenu.Location = new System.Drawing.Point(0, 60);
            this.pnlMenu.Name = "pnlMenu";
            this.pnlMenu.Size = new System.Drawing.Size(794, 33);
            this.pnlMenu.TabIndex = 2;
            // 
            // pnlSites
            // 
            this.pnlSites.Controls.Add(this.btnOptions);
            this.pnlSites.Controls.Add(this.btnLogout);
            this.pnlSites.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlSites.Location = new System.Drawing.Point(628, 0);
            this.pnlSites.Name = "pnlSites";
            this.pnlSites.Size = new System.Drawing.Size(166, 33);
            this.pnlSites.TabIndex = 3;
            // 
            // btnOptions
            // 
            this.btnOptions.ContextMenuStrip = this.mnuSettings;
            this.btnOptions.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOptions.Image = global::ValsaTro.Properties.Resources.settings;
            this.btnOptions.Location = new System.Drawing.Point(3, 3);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(80, 27);
            this.btnOptions.TabIndex = 0;
            this.btnOptions.Text = "&Options";
            this.btnOptions.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOptions.UseVisualStyleBackColor = true;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnLogout
            // 
            this.btnLogout.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLogout.Image = global::ValsaTro.Properties.Resources.logout;
            this.btnLogout.Location = new System.Drawing.Point(83, 3);
            this.btnLogout.Name = "btnLogout";
            this.btnLogout.Size = new System.Drawing.Size(80, 27);
            this.btnLogout.TabIndex = 1;
            this.btnLogout.Text = "Logout";
            this.btnLogout.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnLogout.UseVisualStyleBackColor = true;
            this.btnLogout.Click += new System.EventHandler(this.btnLogout_Click);
            // 
            // mnuMain
            // 
            this.mnuMain.BackColor = System.Drawing.Color.WhiteSmoke;
            this.mnuMain.Dock = System.Windows.Forms.DockStyle.None;
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importToolStripMenuItem,
            this.returnsToolStripMenuItem});
            this.mnuMain.Location = new System.Drawing.Point(4, 5);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Size = new System.Drawing.Size(122, 24);
            this.mnuMain.TabIndex = 2;
            this.mnuMain.Text = "menuStrip1";
            this.mnuMain.Visible = false;
            // 
            // importToolStripMenuItem
            // 
            this.importToolStripMenuItem.Name = "importToolStripMenuItem";
            this.importToolStripMenuItem.Size = new System.Drawing.Size(55, 20);
            this.importToolStripMenuItem.Text = "Import";
            this.importToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
            // 
            // returnsToolStripMenuItem
            // 
            this.returnsToolStripMenuItem.Name = "returnsToolStripMenuItem";
            this.returnsToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.returnsToolStripMenuItem.Text = "Returns";
            this.returnsToolStripMenuItem.Click += new System.EventHandler(this.returnsToolStripMenuItem_Click);
            // 
            // pnlWorkspace
            // 
            this.pnlWorkspace.BackColor = System.Drawing.Color.Transparent;
            this.pnlWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWorkspace.Location = new System.Drawing.Point(0, 93);
            this.pnlWorkspace.Name = "pnlWorkspace";
            this.pnlWorkspace.Size = new System.Drawing.Size(794, 501);
            this.pnlWorkspace.TabIndex = 0;
            // 
            // frmMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(794, 594);
            this.ControlBox = false;
            this.Controls.Add(this.pnlWorkspace);
            this.Controls.Add(this.pnlMenu);
            this.Controls.Add(this.pnlTitle);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1920, 1200);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(310, 300);
            this.Name = "frmMain";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "SlimCD ACH Batch";
            this.Activated += new System.EventHandler(this.frmMain_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Resize += new System.EventHandler(this.frmMain_Resize);
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.pnlHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.pnlSwish.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMaximize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMinimize)).EndInit();
            this.mnuSettings.ResumeLayout(false);
            this.pnlMenu.ResumeLayout(false);
            this.pnlMenu.PerformLayout();
            this.pnlSites.ResumeLayout(false);
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
