/*
 * Borderless modal form for the FlatDialog helpers, with a header strip, a message area that holds
 * a label, a name/value grid or a multi-line text box, and a centred row of three buttons that
 * close the form. Callers set button visibility and text on the public fields before ShowDialog,
 * and the key handler uses that visibility to decide what Escape and Return press.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ValsaTro
{
    public class frmDialog : WhiteMetroForm
    {
        private System.Windows.Forms.Label lblFooter;
        private System.Windows.Forms.Panel pnlSwish;
        private System.Windows.Forms.PictureBox imgSwish;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlBar;
        private System.Windows.Forms.Panel pnlDialog;
        private System.Windows.Forms.Panel pnlChoices;
        private System.Windows.Forms.Panel pnlControls;
        public System.Windows.Forms.Button btnNo;
        public System.Windows.Forms.Button btnOk;
        public System.Windows.Forms.Button btnYes;
        public DataGridView dgvDetails;
        public System.Windows.Forms.Label lblMessage;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colValue;
        public TextBox tbMultiLineMessage;

        private System.ComponentModel.IContainer components = null;

        public frmDialog(string message, string title = "", int height = 0, int width = 0, double fontsize = 0)
            : base(true)
        {
            // This must run first, because every later step touches controls it creates, and the
            // text-box scan would find nothing before it.
            InitializeComponent();
            Form_Movement_Handle(pnlSwish);
            Form_Movement_Handle(pnlBar);
            Form_Movement_Handle(lblTitle);
            Form_Movement_Handle(imgSwish);
            this.Shown += new EventHandler(FrmDialog_Shown);
            Install_SelectAll_Handlers();

            // KeyPreview lets the form see Escape and Return before the focused control does.
            // Removing the handler before adding it keeps exactly one subscription.
            KeyPreview = true;
            KeyDown -= frmDialog_KeyDown;
            KeyDown += frmDialog_KeyDown;

            if (string.IsNullOrWhiteSpace(title))
                lblTitle.Text = "TaldeTo for PC";
            else lblTitle.Text = title;

            lblMessage.Text = message;
            // A zero or negative size keeps the designer's 444 by 264 client area.
            if (height > 0)
                this.Height = height;
            if (width > 0)
                this.Width = width;

            if (fontsize > 0)
            {
                this.Font = new System.Drawing.Font(this.Font.FontFamily, (float)fontsize);
                lblMessage.Font = this.Font;
            }
            else
            {
                // The configured size is scaled down: 20 becomes 13 (×0.65), 12 becomes 10.8
                // (×0.9), and anything below 12 stays as it is.
                float fontsizeNew = cConfiguration.Font_Size;
                if (fontsizeNew >= 18)
                {
                    fontsizeNew = fontsizeNew * 0.65f;
                }
                else if (fontsizeNew >= 12)
                {
                    fontsizeNew = fontsizeNew * 0.9f;
                }
                this.Font = new System.Drawing.Font(this.Font.FontFamily, fontsizeNew);
                // lblMessage has its own designer font, so it only follows this.Font when it is
                // assigned, here and in the branch above.
                lblMessage.Font = this.Font;
            }
        }

        private void FrmDialog_Shown(object sender, EventArgs e)
        {
        }

        private void frmDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Escape))
            {
                // Escape presses the rightmost visible button: No, then OK, then Yes.
                if (btnNo.Visible)
                    btnNo.PerformClick();
                else if (btnOk.Visible)
                    btnOk.PerformClick();
                else btnYes.PerformClick();
            }
            if (e.KeyCode.Equals(Keys.Return))
            {
                // With no button focused, Return presses Yes if visible, else OK, else No; with a
                // button focused, it presses that button.
                if (!btnYes.Focused && !btnOk.Focused && !btnNo.Focused)
                    if (btnYes.Visible)
                        btnYes.PerformClick();
                    else if (btnOk.Visible)
                    btnOk.PerformClick();
                else
                    btnNo.PerformClick();
                else if (btnNo.Focused)
                    btnNo.PerformClick();
                else if (btnOk.Focused)
                    btnOk.PerformClick();
                else
                    btnYes.PerformClick();
            }
        }

        public void Install_SelectAll_Handlers()
        {
            Install_SelectAll_Control_Handlers(this);
        }

        public void Install_SelectAll_Control_Handlers(Control parent)
        {
            // Text boxes get the handler and are not searched further, while other containers are
            // recursed into. The -= before += keeps one subscription if the scan runs again.
            foreach (Control ctrl in parent.Controls)
            {
                if (ctrl is TextBox)
                {
                    (ctrl as TextBox).GotFocus -= SelectAllOnFocus_for_Textbox;
                    (ctrl as TextBox).GotFocus += SelectAllOnFocus_for_Textbox;
                }
                else
                if (ctrl.HasChildren)
                {
                    Install_SelectAll_Control_Handlers(ctrl);
                }
            }
        }

        private void SelectAllOnFocus_for_Textbox(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            tb.SelectAll();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docking goes in reverse order of Controls.Add, so footer (20) and header (43 + 10) leave
        /// 264 − 73 = 191 pixels for pnlDialog. Padding and the 50-pixel button row leave a 424 by
        /// 131 message area. The unanchored pnlControls stays centred at (424 − 364) / 2 = 30.
        /// </summary>
        private void InitializeComponent()
        {
            lblFooter = new System.Windows.Forms.Label();
            pnlSwish = new System.Windows.Forms.Panel();
            lblTitle = new System.Windows.Forms.Label();
            imgSwish = new System.Windows.Forms.PictureBox();
            pnlBar = new System.Windows.Forms.Panel();
            pnlDialog = new System.Windows.Forms.Panel();
            tbMultiLineMessage = new System.Windows.Forms.TextBox();
            dgvDetails = new System.Windows.Forms.DataGridView();
            colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            lblMessage = new System.Windows.Forms.Label();
            pnlChoices = new System.Windows.Forms.Panel();
            pnlControls = new System.Windows.Forms.Panel();
            btnNo = new System.Windows.Forms.Button();
            btnOk = new System.Windows.Forms.Button();
            btnYes = new System.Windows.Forms.Button();
            pnlSwish.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(imgSwish)).BeginInit();
            pnlDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dgvDetails)).BeginInit();
            pnlChoices.SuspendLayout();
            pnlControls.SuspendLayout();
            SuspendLayout();
            //
            // lblFooter
            //
            lblFooter.BackColor = System.Drawing.Color.FromArgb(((int)((byte)203)), ((int)((byte)231)), ((int)((byte)248)));
            lblFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            lblFooter.Font = new System.Drawing.Font("Segoe UI", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblFooter.Location = new System.Drawing.Point(0, 244);
            lblFooter.Name = "lblFooter";
            lblFooter.Padding = new System.Windows.Forms.Padding(5);
            lblFooter.Size = new System.Drawing.Size(444, 20);
            lblFooter.TabIndex = 0;
            //
            // pnlSwish
            //
            pnlSwish.BackColor = System.Drawing.Color.White;
            pnlSwish.Controls.Add(lblTitle);
            pnlSwish.Controls.Add(imgSwish);
            pnlSwish.Dock = System.Windows.Forms.DockStyle.Top;
            pnlSwish.Location = new System.Drawing.Point(0, 0);
            pnlSwish.Name = "pnlSwish";
            pnlSwish.Size = new System.Drawing.Size(444, 43);
            pnlSwish.TabIndex = 2;
            //
            // lblTitle
            //
            lblTitle.AutoSize = true;
            lblTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblTitle.Location = new System.Drawing.Point(3, 3);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new System.Drawing.Size(44, 21);
            lblTitle.TabIndex = 1;
            lblTitle.Text = "Title";
            //
            // imgSwish
            //
            imgSwish.Dock = System.Windows.Forms.DockStyle.Right;
            imgSwish.Image = global::ValsaTro.Properties.Resources.swish1;
            imgSwish.Location = new System.Drawing.Point(222, 0);
            imgSwish.Name = "imgSwish";
            imgSwish.Size = new System.Drawing.Size(222, 43);
            imgSwish.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            imgSwish.TabIndex = 0;
            imgSwish.TabStop = false;
            //
            // pnlBar
            //
            pnlBar.Dock = System.Windows.Forms.DockStyle.Top;
            pnlBar.Location = new System.Drawing.Point(0, 43);
            pnlBar.Name = "pnlBar";
            pnlBar.Size = new System.Drawing.Size(444, 10);
            pnlBar.TabIndex = 3;
            //
            // pnlDialog
            //
            pnlDialog.BackColor = System.Drawing.Color.White;
            pnlDialog.Controls.Add(tbMultiLineMessage);
            pnlDialog.Controls.Add(dgvDetails);
            pnlDialog.Controls.Add(lblMessage);
            pnlDialog.Controls.Add(pnlChoices);
            pnlDialog.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlDialog.Location = new System.Drawing.Point(0, 53);
            pnlDialog.Name = "pnlDialog";
            pnlDialog.Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
            pnlDialog.Size = new System.Drawing.Size(444, 191);
            pnlDialog.TabIndex = 4;
            //
            // tbMultiLineMessage
            //
            tbMultiLineMessage.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            tbMultiLineMessage.Location = new System.Drawing.Point(10, 7);
            tbMultiLineMessage.Multiline = true;
            tbMultiLineMessage.Name = "tbMultiLineMessage";
            tbMultiLineMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            tbMultiLineMessage.Size = new System.Drawing.Size(424, 134);
            tbMultiLineMessage.TabIndex = 41;
            tbMultiLineMessage.Visible = false;
            tbMultiLineMessage.WordWrap = false;
            //
            // dgvDetails
            //
            dgvDetails.AllowUserToAddRows = false;
            dgvDetails.AllowUserToDeleteRows = false;
            dgvDetails.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dgvDetails.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            dgvDetails.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvDetails.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
        colName,
        colValue});
            dgvDetails.Dock = System.Windows.Forms.DockStyle.Bottom;
            dgvDetails.Location = new System.Drawing.Point(10, 10);
            dgvDetails.MultiSelect = false;
            dgvDetails.Name = "dgvDetails";
            dgvDetails.ReadOnly = true;
            dgvDetails.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dgvDetails.RowHeadersVisible = false;
            dgvDetails.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgvDetails.Size = new System.Drawing.Size(424, 131);
            dgvDetails.TabIndex = 40;
            dgvDetails.Visible = false;
            //
            // colName
            //
            colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            colName.HeaderText = "Name";
            colName.Name = "colName";
            colName.ReadOnly = true;
            colName.Width = 60;
            //
            // colValue
            //
            colValue.HeaderText = "Value";
            colValue.Name = "colValue";
            colValue.ReadOnly = true;
            colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            // lblMessage
            //
            lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblMessage.Location = new System.Drawing.Point(10, 10);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(424, 131);
            lblMessage.TabIndex = 5;
            lblMessage.Text = "Message";
            lblMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // pnlChoices
            //
            pnlChoices.Controls.Add(pnlControls);
            pnlChoices.Dock = System.Windows.Forms.DockStyle.Bottom;
            pnlChoices.Location = new System.Drawing.Point(10, 141);
            pnlChoices.Name = "pnlChoices";
            pnlChoices.Size = new System.Drawing.Size(424, 50);
            pnlChoices.TabIndex = 3;
            //
            // pnlControls
            //
            pnlControls.Anchor = System.Windows.Forms.AnchorStyles.None;
            pnlControls.Controls.Add(btnNo);
            pnlControls.Controls.Add(btnOk);
            pnlControls.Controls.Add(btnYes);
            pnlControls.Location = new System.Drawing.Point(30, 8);
            pnlControls.Name = "pnlControls";
            pnlControls.Size = new System.Drawing.Size(364, 34);
            pnlControls.TabIndex = 1;
            //
            // btnNo
            //
            btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            btnNo.Location = new System.Drawing.Point(242, 2);
            btnNo.Name = "btnNo";
            btnNo.Size = new System.Drawing.Size(120, 30);
            btnNo.TabIndex = 5;
            btnNo.Text = "No";
            btnNo.UseVisualStyleBackColor = true;
            //
            // btnOk
            //
            btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOk.Location = new System.Drawing.Point(122, 2);
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(120, 30);
            btnOk.TabIndex = 4;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;
            //
            // btnYes
            //
            btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            btnYes.Location = new System.Drawing.Point(2, 2);
            btnYes.Name = "btnYes";
            btnYes.Size = new System.Drawing.Size(120, 30);
            btnYes.TabIndex = 3;
            btnYes.Text = "Yes";
            btnYes.UseVisualStyleBackColor = true;
            //
            // frmDialog
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(444, 264);
            Controls.Add(pnlDialog);
            Controls.Add(pnlBar);
            Controls.Add(pnlSwish);
            Controls.Add(lblFooter);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "frmDialog";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            pnlSwish.ResumeLayout(false);
            pnlSwish.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(imgSwish)).EndInit();
            pnlDialog.ResumeLayout(false);
            pnlDialog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(dgvDetails)).EndInit();
            pnlChoices.ResumeLayout(false);
            pnlControls.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
