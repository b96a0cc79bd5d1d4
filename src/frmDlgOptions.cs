/*
 * Fills the controls from cConfiguration each time the screen is embedded and writes the edited
 * values back to it only when OK is pressed, so Cancel needs no undo. List boxes are matched by
 * code, not by index, through Select_Value going in and Selected_Value coming out. Text boxes are
 * trimmed but their contents are otherwise stored as typed. OnFontChange relies on StackRows from
 * the base class to lay out the rows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValsaTro
{
	/// <summary>
	/// Settings screen for the Import settings that frmImport reads from cConfiguration. The lists
	/// hold cComboboxItem pairs; the Value (a code) is what is stored. OK saves the settings file
	/// and goes back, Cancel goes back without saving. lblFontSmaller and lblFontLarger are wired
	/// by name in frmEmbeddableForm.Initialize_Form_Resizing_Controls.
	/// </summary>
	public class frmDlgOptions : frmEmbeddableForm
	{
		private System.ComponentModel.IContainer components = null;
		public System.Windows.Forms.Label lblFontSmaller;
		public System.Windows.Forms.Label lblFontLarger;
		private System.Windows.Forms.Label lblAutoScan;
		public System.Windows.Forms.ComboBox cmbAutoScan;
		private System.Windows.Forms.Label lblReqPath;
		public System.Windows.Forms.TextBox txtReqPath;
		private System.Windows.Forms.Label lblReportOption;
		public System.Windows.Forms.ComboBox cmbReportOption;
		private System.Windows.Forms.Label lblOutputFormat;
		public System.Windows.Forms.ComboBox cmbOutputFormat;
		private System.Windows.Forms.Label lblDecimalOption;
		public System.Windows.Forms.ComboBox cmbDecimalOption;
		private System.Windows.Forms.Label lblTransactionDelay;
		public System.Windows.Forms.TextBox txtTransactionDelay;
		public System.Windows.Forms.Button btnOK;
		public System.Windows.Forms.Button btnCancel;

		public frmDlgOptions(cGlobal global)
		{
			InitializeComponent();
			Global = global;
			Initialize_Form_Resizing_Controls(this.Controls);
		}

		public override void OnEmbed()
		{
			Select_Value(cmbAutoScan, cConfiguration.AutoScan);
			txtReqPath.Text = cConfiguration.ReqPath;
			Select_Value(cmbReportOption, cConfiguration.ReportOption);
			Select_Value(cmbOutputFormat, cConfiguration.OutputFormat);
			Select_Value(cmbDecimalOption, cConfiguration.DecimalOption);
			txtTransactionDelay.Text = cConfiguration.TransactionDelay;
		}

		// Called after every font size change (each embed included): the rows are stacked again
		// so that the grown or shrunk controls do not overlap. Labels take the left column, the
		// boxes line up beside the widest label, and OK and Cancel sit under the boxes.
		public override void OnFontChange()
		{
			// Rows start 6 pixels below the A+ label so they never slide under the font buttons,
			// and the returned y is treated as the bottom of the last row.
			int y = StackRows(new Label[] { lblAutoScan, lblReqPath, lblReportOption, lblOutputFormat, lblDecimalOption, lblTransactionDelay },
				new Control[] { cmbAutoScan, txtReqPath, cmbReportOption, cmbOutputFormat, cmbDecimalOption, txtTransactionDelay },
				lblFontLarger.Bottom + 6);
			btnOK.Location = new Point(cmbAutoScan.Left, y + 6);
			btnCancel.Location = new Point(btnOK.Right + 6, btnOK.Top);

			// The folder box keeps its width in characters; keep it inside the screen.
			txtReqPath.Width = Math.Max(60, Math.Min(txtReqPath.Width, ClientSize.Width - txtReqPath.Left - 20));
		}

		// Selects the item whose Value equals the stored code; an unknown code selects nothing.
		private void Select_Value(ComboBox cmb, string value)
		{
			// Clearing first means a code found in no item leaves the list blank instead of
			// keeping whatever was selected on an earlier embed.
			cmb.SelectedIndex = -1;
			for (int i = 0; i < cmb.Items.Count; i++)
			{
				// Every item must be a cComboboxItem, or this cast throws. The match is an exact
				// string comparison, so " 1" does not match "1".
				if (((cComboboxItem)cmb.Items[i]).Value == value)
				{
					cmb.SelectedIndex = i;
					break;
				}
			}
		}

		// The selected item's code, or the current setting when nothing is selected.
		private string Selected_Value(ComboBox cmb, string current)
		{
			cComboboxItem item = cmb.SelectedItem as cComboboxItem;
			// Falling back to the current value keeps a blank list from overwriting the setting
			// with null.
			return (item == null) ? current : item.Value;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// Because blank lists fall back, a stored code with no matching item survives OK
			// unchanged. For example, AutoScan "2" shows blank and is written back as "2".
			cConfiguration.AutoScan = Selected_Value(cmbAutoScan, cConfiguration.AutoScan);
			cConfiguration.ReqPath = txtReqPath.Text.Trim();
			cConfiguration.ReportOption = Selected_Value(cmbReportOption, cConfiguration.ReportOption);
			cConfiguration.OutputFormat = Selected_Value(cmbOutputFormat, cConfiguration.OutputFormat);
			cConfiguration.DecimalOption = Selected_Value(cmbDecimalOption, cConfiguration.DecimalOption);
			// The delay is saved as trimmed text without being checked as a number.
			cConfiguration.TransactionDelay = txtTransactionDelay.Text.Trim();
			// An empty path means the default settings file in the user's application data folder.
			// If the save throws, the screen does not change.
			cUtilities.Save("");

			Global.ShowForm(Global.Previous_Embedded_Form_Name);
		}

		private void btnCancel_Click(object sender, EventArgs e)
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
			this.lblFontSmaller = new System.Windows.Forms.Label();
			this.lblFontLarger = new System.Windows.Forms.Label();
			this.lblAutoScan = new System.Windows.Forms.Label();
			this.cmbAutoScan = new System.Windows.Forms.ComboBox();
			this.lblReqPath = new System.Windows.Forms.Label();
			this.txtReqPath = new System.Windows.Forms.TextBox();
			this.lblReportOption = new System.Windows.Forms.Label();
			this.cmbReportOption = new System.Windows.Forms.ComboBox();
			this.lblOutputFormat = new System.Windows.Forms.Label();
			this.cmbOutputFormat = new System.Windows.Forms.ComboBox();
			this.lblDecimalOption = new System.Windows.Forms.Label();
			this.cmbDecimalOption = new System.Windows.Forms.ComboBox();
			this.lblTransactionDelay = new System.Windows.Forms.Label();
			this.txtTransactionDelay = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblFontSmaller
			// 
			this.lblFontSmaller.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblFontSmaller.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblFontSmaller.Location = new System.Drawing.Point(476, 4);
			this.lblFontSmaller.Name = "lblFontSmaller";
			this.lblFontSmaller.Size = new System.Drawing.Size(30, 20);
			this.lblFontSmaller.TabIndex = 14;
			this.lblFontSmaller.Text = "A-";
			this.lblFontSmaller.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblFontLarger
			// 
			this.lblFontLarger.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblFontLarger.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblFontLarger.Location = new System.Drawing.Point(508, 4);
			this.lblFontLarger.Name = "lblFontLarger";
			this.lblFontLarger.Size = new System.Drawing.Size(30, 20);
			this.lblFontLarger.TabIndex = 15;
			this.lblFontLarger.Text = "A+";
			this.lblFontLarger.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblAutoScan
			// 
			this.lblAutoScan.AutoSize = true;
			this.lblAutoScan.Location = new System.Drawing.Point(20, 34);
			this.lblAutoScan.Name = "lblAutoScan";
			this.lblAutoScan.TabIndex = 0;
			this.lblAutoScan.Text = "Folder scan";
			// 
			// cmbAutoScan
			// 
			this.cmbAutoScan.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAutoScan.Items.AddRange(new object[] {
            new cComboboxItem("No - process files by hand", "0"),
            new cComboboxItem("Yes - scan the request folder", "1")});
			this.cmbAutoScan.Location = new System.Drawing.Point(210, 30);
			this.cmbAutoScan.Name = "cmbAutoScan";
			this.cmbAutoScan.Size = new System.Drawing.Size(260, 21);
			this.cmbAutoScan.TabIndex = 1;
			// 
			// lblReqPath
			// 
			this.lblReqPath.AutoSize = true;
			this.lblReqPath.Location = new System.Drawing.Point(20, 61);
			this.lblReqPath.Name = "lblReqPath";
			this.lblReqPath.TabIndex = 2;
			this.lblReqPath.Text = "Request folder";
			// 
			// txtReqPath
			// 
			this.txtReqPath.Location = new System.Drawing.Point(210, 57);
			this.txtReqPath.Name = "txtReqPath";
			this.txtReqPath.Size = new System.Drawing.Size(260, 20);
			this.txtReqPath.TabIndex = 3;
			// 
			// lblReportOption
			// 
			this.lblReportOption.AutoSize = true;
			this.lblReportOption.Location = new System.Drawing.Point(20, 88);
			this.lblReportOption.Name = "lblReportOption";
			this.lblReportOption.TabIndex = 4;
			this.lblReportOption.Text = "Report";
			// 
			// cmbReportOption
			// 
			this.cmbReportOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbReportOption.Items.AddRange(new object[] {
            new cComboboxItem("No report", "0"),
            new cComboboxItem("Write report", "1")});
			this.cmbReportOption.Location = new System.Drawing.Point(210, 84);
			this.cmbReportOption.Name = "cmbReportOption";
			this.cmbReportOption.Size = new System.Drawing.Size(260, 21);
			this.cmbReportOption.TabIndex = 5;
			// 
			// lblOutputFormat
			// 
			this.lblOutputFormat.AutoSize = true;
			this.lblOutputFormat.Location = new System.Drawing.Point(20, 115);
			this.lblOutputFormat.Name = "lblOutputFormat";
			this.lblOutputFormat.TabIndex = 6;
			this.lblOutputFormat.Text = "Answer file";
			// 
			// cmbOutputFormat
			// 
			this.cmbOutputFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOutputFormat.Items.AddRange(new object[] {
            new cComboboxItem("No answer file", "0"),
            new cComboboxItem("Pipe-delimited answer file", "1")});
			this.cmbOutputFormat.Location = new System.Drawing.Point(210, 111);
			this.cmbOutputFormat.Name = "cmbOutputFormat";
			this.cmbOutputFormat.Size = new System.Drawing.Size(260, 21);
			this.cmbOutputFormat.TabIndex = 7;
			// 
			// lblDecimalOption
			// 
			this.lblDecimalOption.AutoSize = true;
			this.lblDecimalOption.Location = new System.Drawing.Point(20, 142);
			this.lblDecimalOption.Name = "lblDecimalOption";
			this.lblDecimalOption.TabIndex = 8;
			this.lblDecimalOption.Text = "Amounts";
			// 
			// cmbDecimalOption
			// 
			this.cmbDecimalOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDecimalOption.Items.AddRange(new object[] {
            new cComboboxItem("Amounts in cents (no decimal point)", "0"),
            new cComboboxItem("Amounts with decimal point", "1")});
			this.cmbDecimalOption.Location = new System.Drawing.Point(210, 138);
			this.cmbDecimalOption.Name = "cmbDecimalOption";
			this.cmbDecimalOption.Size = new System.Drawing.Size(260, 21);
			this.cmbDecimalOption.TabIndex = 9;
			// 
			// lblTransactionDelay
			// 
			this.lblTransactionDelay.AutoSize = true;
			this.lblTransactionDelay.Location = new System.Drawing.Point(20, 169);
			this.lblTransactionDelay.Name = "lblTransactionDelay";
			this.lblTransactionDelay.TabIndex = 10;
			this.lblTransactionDelay.Text = "Delay between records (seconds)";
			// 
			// txtTransactionDelay
			// 
			this.txtTransactionDelay.Location = new System.Drawing.Point(210, 165);
			this.txtTransactionDelay.Name = "txtTransactionDelay";
			this.txtTransactionDelay.Size = new System.Drawing.Size(60, 20);
			this.txtTransactionDelay.TabIndex = 11;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(210, 198);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 26);
			this.btnOK.TabIndex = 12;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(291, 198);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 26);
			this.btnCancel.TabIndex = 13;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// frmDlgOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(544, 300);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtTransactionDelay);
			this.Controls.Add(this.lblTransactionDelay);
			this.Controls.Add(this.cmbDecimalOption);
			this.Controls.Add(this.lblDecimalOption);
			this.Controls.Add(this.cmbOutputFormat);
			this.Controls.Add(this.lblOutputFormat);
			this.Controls.Add(this.cmbReportOption);
			this.Controls.Add(this.lblReportOption);
			this.Controls.Add(this.txtReqPath);
			this.Controls.Add(this.lblReqPath);
			this.Controls.Add(this.cmbAutoScan);
			this.Controls.Add(this.lblAutoScan);
			this.Controls.Add(this.lblFontLarger);
			this.Controls.Add(this.lblFontSmaller);
			this.Name = "frmDlgOptions";
			this.Text = "Settings";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
