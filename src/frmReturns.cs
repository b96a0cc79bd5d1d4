/*
 * Exports return transactions for a date range to a pipe-delimited text file and echoes each
 * written line in the REQ text box. The constructor fills three parallel reject-code tables. Load
 * calls ClearData, which pre-fills the dates and the starting ticket from cConfiguration. OK runs
 * ValidateFields and then Write_Returns, which posts a search to the reports web service, parses
 * the XML reply, writes one line per Transaction and shows a message. After a run the service
 * answered with Success, it stores the end date and the highest gate id seen in cConfiguration and
 * saves them, so the next ClearData starts where this run ended.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Web;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using SlimCD;

namespace ValsaTro
{
	public class frmReturns : frmEmbeddableForm
	{
		/// <summary>
		/// Parallel lookup tables: RejectCodes[i], RejectReason[i] and RejectDescription[i]
		/// describe the same code for each i from 1 to 79. Index 0 is left null in all three, and
		/// the lookup in Write_Returns starts at 1.
		/// </summary>
		private string[] RejectCodes;
		private string[] RejectReason;
		private string[] RejectDescription;
		private System.Windows.Forms.StatusStrip sbStatusBar;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.Panel panel1;
		public System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.TextBox txtOutputFileName;
		private System.Windows.Forms.Label lblFileName;
		private System.Windows.Forms.TextBox txtTicketNumber;
		private System.Windows.Forms.Label lblStartingTicket;
		private System.Windows.Forms.TextBox txtEndDate;
		private System.Windows.Forms.Label lblEndDate;
		private System.Windows.Forms.TextBox txtStartDate;
		private System.Windows.Forms.Label lblStartDate;
		private System.Windows.Forms.Panel panel4;
		/// <summary>
		/// Multiline log box that Write_Returns fills with the same lines it writes to the file,
		/// keeping at most the last 65535 characters.
		/// </summary>
		private System.Windows.Forms.TextBox REQ;

		/// <summary>
		/// Fills the three reject tables by position, so a code, its reason and its description
		/// must be added at the same index in each array.
		/// </summary>
		void InitRejects()
		{
			// The lookup loop in Write_Returns runs to RejectCodes.Length; adding a code past index
			// 79 means raising all three array sizes.
			RejectCodes = new string[80];
			RejectCodes[1] = "C01";
			RejectCodes[2] = "C02";
			RejectCodes[3] = "C03";
			RejectCodes[4] = "C05";
			RejectCodes[5] = "C06";
			RejectCodes[6] = "C07";
			RejectCodes[7] = "R01";
			RejectCodes[8] = "R02";
			RejectCodes[9] = "R03";
			RejectCodes[10] = "R04";
			RejectCodes[11] = "R05";
			RejectCodes[12] = "R06";
			RejectCodes[13] = "R07";
			RejectCodes[14] = "R08";
			RejectCodes[15] = "R09";
			RejectCodes[16] = "R10";
			RejectCodes[17] = "R11";
			RejectCodes[18] = "R12";
			RejectCodes[19] = "R13";
			RejectCodes[20] = "R14";
			RejectCodes[21] = "R15";
			RejectCodes[22] = "R16";
			RejectCodes[23] = "R17";
			RejectCodes[24] = "R18";
			RejectCodes[25] = "R19";
			RejectCodes[26] = "R20";
			RejectCodes[27] = "R21";
			RejectCodes[28] = "R22";
			RejectCodes[29] = "R23";
			RejectCodes[30] = "R24";
			RejectCodes[31] = "R25";
			RejectCodes[32] = "R26";
			RejectCodes[33] = "R27";
			RejectCodes[34] = "R28";
			RejectCodes[35] = "R29";
			RejectCodes[36] = "R30";
			RejectCodes[37] = "R31";
			RejectCodes[38] = "R32";
			RejectCodes[39] = "R33";
			RejectCodes[40] = "R34";
			RejectCodes[41] = "R35";
			RejectCodes[42] = "R36";
			RejectCodes[43] = "R37";
			RejectCodes[44] = "R38";
			RejectCodes[45] = "R39";
			RejectCodes[46] = "R40";
			RejectCodes[47] = "R41";
			RejectCodes[48] = "R42";
			RejectCodes[49] = "R43";
			RejectCodes[50] = "R44";
			RejectCodes[51] = "R45";
			RejectCodes[52] = "R46";
			RejectCodes[53] = "R47";
			RejectCodes[54] = "R50";
			RejectCodes[55] = "R51";
			RejectCodes[56] = "R52";
			RejectCodes[57] = "R53";
			RejectCodes[58] = "R61";
			RejectCodes[59] = "R62";
			RejectCodes[60] = "R63";
			RejectCodes[61] = "R64";
			RejectCodes[62] = "R65";
			RejectCodes[63] = "R66";
			RejectCodes[64] = "R67";
			RejectCodes[65] = "R68";
			RejectCodes[66] = "R69";
			RejectCodes[67] = "R70";
			RejectCodes[68] = "R71";
			RejectCodes[69] = "R72";
			RejectCodes[70] = "R73";
			RejectCodes[71] = "R74";
			RejectCodes[72] = "R75";
			RejectCodes[73] = "R76";
			RejectCodes[74] = "R80";
			RejectCodes[75] = "R81";
			RejectCodes[76] = "R82";
			RejectCodes[77] = "R83";
			RejectCodes[78] = "R84";
			RejectCodes[79] = "R99";

			RejectReason = new string[80];
			RejectReason[1] = "Update Account";
			RejectReason[2] = "Update ABA/Routing";
			RejectReason[3] = "Update ABA + Account";
			RejectReason[4] = "Update Trans. Code";
			RejectReason[5] = "Update Account + Trans. Code";
			RejectReason[6] = "Update ABA + Account + Trans. Code";
			RejectReason[7] = "Insufficient Funds (NSF)";
			RejectReason[8] = "Account Closed";
			RejectReason[9] = "No Account / Unable to Locate Account";
			RejectReason[10] = "Invalid Account Number";
			RejectReason[11] = "Unauthorized Debit to Consumer Account Using Corporate SEC Code";
			RejectReason[12] = "Returned per ODFI Request";
			RejectReason[13] = "Authorization Revoked by Customer";
			RejectReason[14] = "Payment Stopped";
			RejectReason[15] = "Uncollected Funds";
			RejectReason[16] = "Not Authorized, Not Noticed, Improper Document, or Not Accurate";
			RejectReason[17] = "Check Truncation Entry Return";
			RejectReason[18] = "Account Sold to Another DFI";
			RejectReason[19] = "Invalid Use for ACH Routing Number";
			RejectReason[20] = "Representative Payee Deceased or Unable to Continue";
			RejectReason[21] = "Beneficiary or Account Holder Deceased";
			RejectReason[22] = "Account Frozen";
			RejectReason[23] = "File Record Edit Criteria";
			RejectReason[24] = "Improper Effective Entry Date";
			RejectReason[25] = "Amount Field Error";
			RejectReason[26] = "Non-Transaction Account";
			RejectReason[27] = "Invalid Company Identification";
			RejectReason[28] = "Invalid Individual ID Number";
			RejectReason[29] = "Credit Entry Refused by Receiver";
			RejectReason[30] = "Duplicate Entry";
			RejectReason[31] = "Addenda Error";
			RejectReason[32] = "Mandatory Field Error";
			RejectReason[33] = "Trace Number Error";
			RejectReason[34] = "Routing Number Check Digit Error";
			RejectReason[35] = "Corporate Customer Advises Not Authorized";
			RejectReason[36] = "RDFI Not Participant in Check Truncation Program";
			RejectReason[37] = "Permissible Return Entry";
			RejectReason[38] = "RDFI Non-Settlement";
			RejectReason[39] = "Return of XCK Entry";
			RejectReason[40] = "Limited Participation DFI";
			RejectReason[41] = "Return of Improper Debit Entry";
			RejectReason[42] = "Return of Improper Credit Entry";
			RejectReason[43] = "Source Document Presented for Payment";
			RejectReason[44] = "Stop Payment on Source Document";
			RejectReason[45] = "Improper Source Document";
			RejectReason[46] = "Return of ENR Entry by Federal Government Agency (ENR only)";
			RejectReason[47] = "Invalid Transaction Code (ENR only)";
			RejectReason[48] = "Routing Number / Check Digit Error (ENR only)";
			RejectReason[49] = "Invalid DFI Account Number (ENR only)";
			RejectReason[50] = "Invalid Individual ID Number / Identification Number (ENR only)";
			RejectReason[51] = "Invalid Individual Name / Company Name (ENR only)";
			RejectReason[52] = "Invalid Representative Payee Indicator (ENR only)";
			RejectReason[53] = "Duplicate Enrollment (ENR only)";
			RejectReason[54] = "State Law Affecting RCK Acceptance";
			RejectReason[55] = "Ineligible, No Notice, Bad Signature,Altered, or Amount Inaccurate";
			RejectReason[56] = "Stop Payment on Item";
			RejectReason[57] = "Item and ACH Entry Presented for Payment";
			RejectReason[58] = "Misrouted Return";
			RejectReason[59] = "Incorrect Trace Number";
			RejectReason[60] = "Incorrect Dollar Amount";
			RejectReason[61] = "Incorrect Individual Identification";
			RejectReason[62] = "Incorrect Transaction Code";
			RejectReason[63] = "Incorrect Company Identification";
			RejectReason[64] = "Duplicate Return";
			RejectReason[65] = "Untimely Return";
			RejectReason[66] = "Multiple Errors";
			RejectReason[67] = "Permissible Return Entry Not Accepted";
			RejectReason[68] = "Misrouted Dishonored Return";
			RejectReason[69] = "Untimely Dishonored Return";
			RejectReason[70] = "Timely Original Return";
			RejectReason[71] = "Corrected Return";
			RejectReason[72] = "Original Return Not a Duplicate";
			RejectReason[73] = "No Errors Found";
			RejectReason[74] = "Cross-Border Payment Coding Error";
			RejectReason[75] = "Non-Participant in Cross-Border Program";
			RejectReason[76] = "Invalid Foreign Receiving DFI Identification";
			RejectReason[77] = "Foreign Receiving DFI Unable to Settle";
			RejectReason[78] = "Entry Not Processed by OGO";
			RejectReason[79] = "Check21";

			RejectDescription = new string[80];
			RejectDescription[1] = "Obsolete Account Number, please update";
			RejectDescription[2] = "Obsolete Routing/Transit Number, please update";
			RejectDescription[3] = "Obsolete Account Number AND Routing/Transit Number, please update";
			RejectDescription[4] = "Inaccurate Transaction Code, please update";
			RejectDescription[5] = "Account Number AND Transaction Code";
			RejectDescription[6] = "Account Number AND Routing/Transit Number AND Transaction Code";
			RejectDescription[7] =
				"Insufficient Funds – Available balance is not sufficient to cover the dollar amount of the debit entry";
			RejectDescription[8] = "A previously open account is now closed";
			RejectDescription[9] =
				"The account number does not correspond to the individual identified in the entry or a valid account.";
			RejectDescription[10] =
				"The account number fails the check digit validation or may contain an incorrect number of digits";
			RejectDescription[11] =
				"A business (corporate) debit entry was transmitted to a member’s consumer account, and the member had not authorized the entry";
			RejectDescription[12] = "The ODFI has requested that the RDFI return the entry";
			RejectDescription[13] =
				"Member who previously authorized recurring entry has revoked authorization with the Originator";
			RejectDescription[14] = "Member had previously requested a stop payment of a single or recurring entry";
			RejectDescription[15] =
				"Available balance is sufficient, but collected balance is not sufficient to cover the entry";
			RejectDescription[16] =
				"Customer Advises Not Authorized, Notice Not Provided, Improper Source Document, or Amount of Entry Not Accurately Obtained from Source Document";
			RejectDescription[17] = "Used when returning a check truncation entry";
			RejectDescription[18] =
				" RDFI unable to post entry destined for a bank account maintained at a branch sold to another financial institution";
			RejectDescription[19] =
				"Financial institution does not receive commercial ACH entries  (formerly: RDFI Not Qualified to Participate)";
			RejectDescription[20] =
				"Representative payee is deceased or unable to continue in that capacity, beneficiary is not deceased";
			RejectDescription[21] =
				"Beneficiary or Account Holder (Other Than a Representative Payee) Deceased - (1) the beneficiary entitled to payments is deceased or (2) the bank account holder other than a representative payee is deceased";
			RejectDescription[22] =
				"Access to account is restricted due to specific action taken by the RDFI or by legal action";
			RejectDescription[23] = " Fields rejected by RDFI processing (identified in return addenda)";
			RejectDescription[24] =
				"Entries have been presented prior to the first available processing window for the effective date.";
			RejectDescription[25] = "Improper formatting of the amount field";
			RejectDescription[26] =
				"Policies or regulations (such as Regulation D) prohibit or limit activity to the account indicated";
			RejectDescription[27] = "The company ID information not valid (normally CIE entries)";
			RejectDescription[28] = "Individual id used by receiver is incorrect (CIE entries)";
			RejectDescription[29] =
				" Receiver returned entry because minimum or exact amount not remitted, bank account is subject to litigation, or payment represents an overpayment, originator is not known to receiver or receiver has not authorized this credit entry to this bank account";
			RejectDescription[30] = "RDFI has received a duplicate entry";
			RejectDescription[31] = "Improper formatting of the addenda record information";
			RejectDescription[32] = "Improper information in one of the mandatory fields";
			RejectDescription[33] =
				"Original entry trace number is not valid for return entry; or addenda trace numbers do not correspond with entry detail record";
			RejectDescription[34] = "Check digit for the transit routing number is incorrect";
			RejectDescription[35] = "RDFI has been notified by business account holder that a specific transaction is unauthorized";
			RejectDescription[36] = "RDFI Not Participant in Check Truncation Program";
			RejectDescription[37] = "ODFI agrees to accept a return of an unauthorized corporate entry after the 24 house deadline";
			RejectDescription[38] = "RDFI is not able to settle the entry";
			RejectDescription[39] =
				"RDFI determines at its sole discretion to return an XCK entry; an XCK return entry may be initiated by midnight of the sixtieth day following the settlement date if the XCK entry";
			RejectDescription[40] = "RDFI participation has been limited by a federal or state supervisor";
			RejectDescription[41] =
				"ACH debit not permitted for use with the CIE standard entry class code (except for reversals)";
			RejectDescription[42] = "ACH credit not permitted for use";
			RejectDescription[43] = "Check used for an ARC, BOC or POP entry has also been presented for payment";
			RejectDescription[44] = "Stop payment has been placed on a check used for an ARC entry";
			RejectDescription[45] =
				"Improper Source Document / Source Document Presented for Payment RDFI determines that the source document (share draft/check) used for an ARC, BOC or POP entry is not eligible for conversion – or the share draft has already been paid as a normal check pos";
			RejectDescription[46] = "Return of ENR Entry by Federal Government Agency (ENR only)";
			RejectDescription[47] = "Invalid Transaction Code (ENR only)";
			RejectDescription[48] = "Routing Number / Check Digit Error (ENR only)";
			RejectDescription[49] = "Invalid DFI Account Number (ENR only)";
			RejectDescription[50] = "Invalid Individual ID Number / Identification Number (ENR only)";
			RejectDescription[51] = "Invalid Individual Name / Company Name (ENR only)";
			RejectDescription[52] = "Invalid Representative Payee Indicator (ENR only)";
			RejectDescription[53] = "Duplicate Enrollment (ENR only)";
			RejectDescription[54] = "State Law Affecting RCK Acceptance";
			RejectDescription[55] =
				"Item is Ineligible, Notice Not Provided, Signature Not Genuine, Item Altered, or Amount of Entry Not Accurately Obtained from Item";
			RejectDescription[56] = "Stop Payment on Item";
			RejectDescription[57] = "Item and ACH Entry Presented for Payment";
			RejectDescription[58] = "Misrouted Return";
			RejectDescription[59] = "Incorrect Trace Number";
			RejectDescription[60] = "Incorrect Dollar Amount";
			RejectDescription[61] = "Incorrect Individual Identification";
			RejectDescription[62] = "Incorrect Transaction Code";
			RejectDescription[63] = "Incorrect Company Identification";
			RejectDescription[64] = "Duplicate Return";
			RejectDescription[65] = "Untimely Return";
			RejectDescription[66] = "Multiple Errors";
			RejectDescription[67] = "Permissible Return Entry Not Accepted";
			RejectDescription[68] = "Misrouted Dishonored Return";
			RejectDescription[69] = "Untimely Dishonored Return";
			RejectDescription[70] = "Timely Original Return";
			RejectDescription[71] = "Corrected Return";
			RejectDescription[72] = "Original Return Not a Duplicate";
			RejectDescription[73] = "No Errors Found";
			RejectDescription[74] = "Cross-Border Payment Coding Error";
			RejectDescription[75] = "Non-Participant in Cross-Border Program";
			RejectDescription[76] = "Invalid Foreign Receiving DFI Identification";
			RejectDescription[77] = "Foreign Receiving DFI Unable to Settle";
			RejectDescription[78] = "Entry Not Processed by OGO";
			RejectDescription[79] = "Check21";
		}

		/// <summary>
		/// InitializeComponent must run first because Initialize_Form_Resizing_Controls walks
		/// this.Controls, which is empty until the designer code adds the panels. InitRejects must
		/// run before any Write_Returns call, which reads the tables.
		/// </summary>
		public frmReturns(cGlobal global)
		{
			InitializeComponent();
			this.Load += new System.EventHandler(this.frmReturns_Load);
			Global = global;

			Initialize_Form_Resizing_Controls(this.Controls);
			InitRejects();
		}

		/// <summary>
		/// Resets the fields and defaults each time the form loads, so values from an earlier run
		/// are not reused.
		/// </summary>
		private void frmReturns_Load(object sender, System.EventArgs e)
		{
			ClearData();
		}

		/// <summary>
		/// Lets the user pick the output path. The chosen path only goes into txtOutputFileName;
		/// nothing is created until Write_Returns opens the file.
		/// </summary>
		private void btnBrowseFiles_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog saveDialog = new SaveFileDialog())
			{
				//sets initial directory
				saveDialog.InitialDirectory = @"c:\";
				//sets filter options
				saveDialog.Filter = @"ALL FILES (*.*)|*.*|All Files (*.*)|*.*";
				// FilterIndex is 1-based, so 2 selects the second "All Files" entry of the
				// two-entry filter string.
				saveDialog.FilterIndex = 2;
				//restore directory to previous when closed
				saveDialog.RestoreDirectory = true;
				
				if (saveDialog.ShowDialog() == DialogResult.OK)
				{
					//get file path on ok
					string filePath = saveDialog.FileName;
					// An empty name leaves the text box unchanged.
					if (filePath == "")
						return;

					txtOutputFileName.Text = filePath;				
				}
			}
		}

		/// <summary>
		/// Copies of the last values submitted through OK. ClearData resets them to empty.
		/// </summary>
		public string sStartDate = "";
		public string sEndDate = "";
		public string sTicketNumber = "";
		public string sOutputFileName = "";
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Trims only the date strings; the ticket and the file name are passed as typed. The
		/// string that Write_Returns returns is not used here because Write_Returns shows its own
		/// message box.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (ValidateFields())
			{
				sStartDate = txtStartDate.Text.Trim();
				sEndDate = txtEndDate.Text.Trim();
				sTicketNumber = txtTicketNumber.Text;
				sOutputFileName = txtOutputFileName.Text;

				Write_Returns(sOutputFileName, sTicketNumber, sStartDate, sEndDate);
			}
		}

		/// <summary>
		/// Default range is the 24 hours ending now, both formatted with the current culture's
		/// DateTime.ToString. A stored start date from the last successful run replaces the
		/// "yesterday" default, but the end date is always now.
		/// </summary>
		private void ClearData()
		{
			sStartDate = "";
			sEndDate = "";
			sTicketNumber = "";
			sOutputFileName = "";

			DateTime now_date = DateTime.Now;
			DateTime yesterday = now_date.AddDays(-1);
			txtStartDate.Text = yesterday.ToString();
			txtEndDate.Text = now_date.ToString();

			string tmpStartDate = "";
			tmpStartDate = cConfiguration.StoredStartDate;
			if (tmpStartDate != "")
				txtStartDate.Text = DateTime.Parse(tmpStartDate).ToString();

			string tmpStartingTicket = "";
			tmpStartingTicket = cConfiguration.StoredGateID;
			// The starting ticket is one past the stored gate id, except when the stored value is
			// "0", which is shown as "0". The "0" prefix makes an empty stored value parse as 0.
			// For example, "41" becomes "041", which parses to 41 and is shown as "42", and ""
			// becomes "0" and is shown as "1".
			if (tmpStartingTicket != "0")
				tmpStartingTicket = (Convert.ToInt32("0" + tmpStartingTicket) + 1).ToString().Trim();
			txtTicketNumber.Text = tmpStartingTicket;

			txtOutputFileName.Text = "";
		}

		/// <summary>
		/// Checks run in order and stop at the first failure, showing one message box. A relative
		/// file name is resolved by Path.GetFullPath against the current directory before its
		/// folder is checked.
		/// </summary>
		private bool ValidateFields()
		{
			// Both date boxes must hold a date. An equal start and end is rejected as well, not
			// only a reversed range.
			DateTime start, end;
			if (!DateTime.TryParse(txtStartDate.Text, out start) || !DateTime.TryParse(txtEndDate.Text, out end))
			{
				MessageBox.Show("Start and end date must be valid dates.");
				return false;
			}
			else if (start >= end)
			{
				MessageBox.Show("Start date must be before end date.");
				return false;
			}
			else if (txtOutputFileName.Text == "")
			{
				MessageBox.Show("You must select an output file name.");
				return false;
			}
			else if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(txtOutputFileName.Text))))
			{
				MessageBox.Show("The output file's folder does not exist.");
				return false;
			}
			return true;
		}

		private void txtTicketNumber_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Drops every key outside '0'-'9', backspace included, so the ticket box can only be
			// changed by typing digits.
			if ((e.KeyChar < '0') || (e.KeyChar > '9'))
			{
				e.Handled = true;
			}                
		}

		/// <summary>
		/// Clears the entered values, then asks Global to switch back to the form shown before this
		/// one.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			ClearData();
			Global.ShowForm(Global.Previous_Embedded_Form_Name);
		}

		/// <summary>
		/// Returns a status string whose first character Write_Returns itself tests. "Y:n" means
		/// the file was written with n records. "N*text" means the service answered but returned no
		/// Transactions element or did not report Success. "E*Error Calling Web Service." means the
		/// reply was not parseable XML.
		/// </summary>
		string Write_Returns(string Filename, string gateid, string startdate, string enddate)
		{
			string result = "";
			string PostDATA = "";
			string url = "";
			string SearchXML = "";
			int MaxRecords = 0;
			int count = 0;
			string line = "";
			string sGateID = "";
			string sSiteID = "";
			string sAmount = "";
			string sLast4Acct = "";
			string sResponse = "";
			string sRejectCode = "";
			string sRejectReason = "";
			string sRejectDescription = "";
			string sTransRef = "";
			string sProcResponse = "";
			string sNewGateid = "";
			string sMaxGateid = "";

			// sMaxGateid starts at the stored gate id, so a later run only raises it and never
			// lowers it.
			sMaxGateid = cConfiguration.StoredGateID;
			MaxRecords = 1000;
			// Credentials come from slimcd_batch and every value is URL-encoded, because PostDATA
			// is sent as form-encoded name=value pairs.
			url = cConfiguration.SlimCD_Trans_URL + "/wswebservices/reports.asmx/SearchTransactions";
			PostDATA = "UserName=" + HttpUtility.UrlEncode(slimcd_batch.UserName);
			PostDATA += "&Password=" + HttpUtility.UrlEncode(slimcd_batch.Password);
			PostDATA += "&RecordCountOnly=False";
			// Asks the service for at most 1000 records in one call; this method does not page
			// past that.
			PostDATA += "&MaxRecords=" + MaxRecords;
			PostDATA += "&StartDate=" + HttpUtility.UrlEncode(startdate);
			PostDATA += "&EndDate=" + HttpUtility.UrlEncode(enddate);
			PostDATA += "&SearchXML=";
			SearchXML = "<search>";
			// The gateid filter is added only when the ticket parses above 0. The "0" prefix turns
			// an empty ticket into 0, which searches by dates and transaction type alone.
			if (Convert.ToInt32("0" + gateid) > 0)
				SearchXML += "<gateid>" + gateid + "</gateid>";
			SearchXML += "<transtype>RETURN</transtype>";
			SearchXML += "</search>";
			PostDATA += HttpUtility.UrlEncode(SearchXML);

			count = 0;
			REQ.Text = "";
			string Out = "";
			
			// The form caption and the status bar show progress while the call runs.
			this.Text = "SLIM Batch - Reading Returns";
			toolStripStatusLabel1.Text = Filename.ToUpper();
       
			// The reply body in recvdata is parsed as XML below.
			HttpPostReply reply = Utility.HttpPost(url, PostDATA, 60, Global.getProxy(), false);

			string mstr = reply.recvdata;
			XmlDocument xdoc = new XmlDocument();
			// With no resolver, LoadXml does not fetch any external resource, such as a DTD, that
			// the reply refers to.
			xdoc.XmlResolver = null;
			try
			{
				// Any parse failure, including an empty reply, is caught and turned into a null
				// document, which selects the "E*" result.
				xdoc.LoadXml(mstr);
			}
			catch
			{
				xdoc = null;
			}
			if (xdoc == null)
			    { result = "E*Error Calling Web Service."; }
		    else
			{
				// Only the exact text "Success" in /reply/response leads to the export; any other
				// text takes the "N*" branch with the service's description.
				if (xdoc.DocumentElement.SelectNodes("/reply/response")[0].InnerText == "Success")
				{
					XmlNodeList nodes = xdoc.DocumentElement.SelectNodes("/reply/datablock/Transactions");

				       // This tests for the Transactions container, not for Transaction rows. A
				       // container with no rows still creates an empty file and yields "Y:0".
				       if (nodes.Count > 0)
				       {
					       nodes = null;
					       
					       StreamWriter  objWFile;

					       // StreamWriter(path) creates the file or overwrites an existing one.
					       objWFile = new StreamWriter(Filename);

				     		nodes = xdoc.DocumentElement.SelectNodes("/reply/datablock/Transactions/Transaction");

					       foreach (XmlNode node in nodes)
					       {
						       // Each field is reset for every Transaction, so a row missing an
						       // element writes "0" or an empty field rather than the previous
						       // row's value.
						       sGateID = "0";
						       sSiteID = "0";
						       sAmount = "0";
						       sLast4Acct = "";
						       sResponse = "0";
						       sRejectCode = "";
						       sRejectReason = "";
						       sRejectDescription = "";
						       sTransRef = "";

						       // Child elements are matched by exact name; elements with other
						       // names are ignored.
						       for (int i = 0; i < node.ChildNodes.Count; i++)
						       {
							       switch (node.ChildNodes[i].Name)
							       {
								       case "gateid":
									       sGateID = node.ChildNodes[i].InnerText;
									       // Keeps the highest gate id seen, not the last one. For
									       // example, with stored "41" and a row gateid of "57",
									       // "057" parses to 57, which is greater than 41, so "57"
									       // becomes the new maximum. It is written to
									       // cConfiguration at once, and again after the loop.
									       if (Convert.ToInt32("0" + sGateID.Trim()) >
									           Convert.ToInt32("0" + sMaxGateid))
									       {
										       sMaxGateid = sGateID.Trim();
										       cConfiguration.StoredGateID = sMaxGateid;
										       sNewGateid = sMaxGateid;
									       }

									       break;

								       case "siteid":
									       sSiteID = node.ChildNodes[i].InnerText;


									       break;

								       case "amount":
									       sAmount = node.ChildNodes[i].InnerText;


									       break;

								       case "accountnumber":
									       // Only the part of the account number returned by
									       // VB6Right with a length of 4 is written to the file.
									       sLast4Acct = slimcd_batch.VB6Right(node.ChildNodes[i].InnerText.Trim(), 4);


									       break;

								       case "proc_response":
									       sProcResponse = node.ChildNodes[i].InnerText;

									       // A proc_response without ':' leaves the response as
									       // "0" and the reject fields empty for this row.
									       if (sProcResponse.IndexOf(":") > -1)
									       {
										       string[] arrFields = null;
										       // Only the first two pieces are used. For "R:R01
										       // text", the response is "R", and VB6Left with a
										       // length of 3 is applied to "R01 text" to get the
										       // code.
										       arrFields = sProcResponse.Split(':');
										       sResponse = arrFields[0];
										       sRejectCode = slimcd_batch.VB6Left(arrFields[1], 3);
										       // Linear search from index 1. A code found in no
										       // slot leaves the reason and the description empty,
										       // but the code itself is still written.
										       for (int i1 = 1; i1 < RejectCodes.Length; i1++)
										       {
											       if (sRejectCode == RejectCodes[i1])
											       {
												       sRejectReason = RejectReason[i1];
												       sRejectDescription = RejectDescription[i1];

												       break;
											       }
										       }
									       }

									       break;

								       case "clienttransref":
									       sTransRef = node.ChildNodes[i].InnerText;


									       break;
							       }
						       }


						       count = count + 1;
						       // Pipe-delimited row: running number, site id, gate id, client
						       // transaction reference, response, account tail, amount, reject
						       // code, reason, description. Field text is not escaped, so a '|'
						       // inside a value adds a column.
						       line = count.ToString() + "|" + sSiteID + "|" + sGateID + "|" + sTransRef + "|" +
						           sResponse + "|" + sLast4Acct + "|" + sAmount + "|" + sRejectCode + "|" +
						           sRejectReason + "|" + sRejectDescription;
						       Out = REQ.Text + line + "\r\n";

						       // Keeps the log box to 65535 characters by taking the text's right
						       // end through VB6Right, so the oldest lines drop off first.
						       if (Out.Length > 65535)
						       {
							       REQ.Text = slimcd_batch.VB6Right(Out, 65535);
						       }
						       else
						       {
							       REQ.Text = Out;
						       }

						       // SelectAll keeps the whole log highlighted after each row.
						       REQ.SelectAll();
						       objWFile.WriteLine(line);
					       }

					       // Closing flushes the buffered lines. The file is only complete once
					       // this line runs.
					       objWFile.Close();

					       result = "Y:" + count.ToString();
					       
					       // The new maximum gate id is saved right after the file closes, and it
					       // is saved again at the end of the method.
					       if (sNewGateid != "")
					       {
						       cConfiguration.StoredGateID = sNewGateid;
						       cUtilities.Save("");
					       }
				       }
				       else
				       {
					       // The service reported Success but returned no Transactions element.
					       // Like the "Y" case, this still advances the stored start date.
					       result = "N*No records";
				       }
				}
				else
				{
					// The service's own description text is shown to the user as the message.
					result = "N*" + xdoc.DocumentElement.SelectNodes("/reply/description")[0].InnerText;
				}
			}

			xdoc = null;

			// Only a run the service answered with Success (records or "no records") moves the
			// next start date to this run's end date; after a failed call that range is fetched
			// again.
			if (slimcd_batch.VB6Left(result, 1) == "Y" || result == "N*No records")
				cConfiguration.StoredStartDate = enddate;
			// Stores the highest gate id only when this run raised it. cUtilities.Save then writes
			// the configuration on every run, including failed ones.
			if (sNewGateid != "")
				cConfiguration.StoredGateID = sNewGateid;
			cUtilities.Save("");

			// Success shows the row count and the path; every other case shows the raw result
			// string with its "N*" or "E*" prefix.
			if (slimcd_batch.VB6Left(result, 1) == "Y")
			{

				MessageBox.Show("Success. " + count.ToString() + " record(s) written to " + Filename);
                
			}
			else
			{
				MessageBox.Show(result);
			}

			return result;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components stays null unless the designer created one, and the controls are disposed
			// by base.Dispose.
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
			this.sbStatusBar = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.lblStatus = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.txtOutputFileName = new System.Windows.Forms.TextBox();
			this.lblFileName = new System.Windows.Forms.Label();
			this.txtTicketNumber = new System.Windows.Forms.TextBox();
			this.lblStartingTicket = new System.Windows.Forms.Label();
			this.txtEndDate = new System.Windows.Forms.TextBox();
			this.lblEndDate = new System.Windows.Forms.Label();
			this.txtStartDate = new System.Windows.Forms.TextBox();
			this.lblStartDate = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.REQ = new System.Windows.Forms.TextBox();
			this.sbStatusBar.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// sbStatusBar
			// 
			this.sbStatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
			this.sbStatusBar.Location = new System.Drawing.Point(0, 558);
			this.sbStatusBar.Name = "sbStatusBar";
			this.sbStatusBar.Size = new System.Drawing.Size(601, 22);
			this.sbStatusBar.TabIndex = 13;
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lblStatus);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 523);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(601, 35);
			this.panel1.TabIndex = 14;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnCancel);
			this.panel2.Controls.Add(this.btnOK);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel2.Location = new System.Drawing.Point(407, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(194, 35);
			this.panel2.TabIndex = 0;
			// 
			// btnCancel
			// 
			this.btnCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnCancel.Location = new System.Drawing.Point(16, 6);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 12;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnOK.Location = new System.Drawing.Point(97, 6);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 11;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(8, 6);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(386, 21);
			this.lblStatus.TabIndex = 13;
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.btnBrowse);
			this.panel3.Controls.Add(this.txtOutputFileName);
			this.panel3.Controls.Add(this.lblFileName);
			this.panel3.Controls.Add(this.txtTicketNumber);
			this.panel3.Controls.Add(this.lblStartingTicket);
			this.panel3.Controls.Add(this.txtEndDate);
			this.panel3.Controls.Add(this.lblEndDate);
			this.panel3.Controls.Add(this.txtStartDate);
			this.panel3.Controls.Add(this.lblStartDate);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(601, 85);
			this.panel3.TabIndex = 15;
			// 
			// btnBrowse
			// 
			this.btnBrowse.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnBrowse.Location = new System.Drawing.Point(395, 56);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(60, 23);
			this.btnBrowse.TabIndex = 17;
			this.btnBrowse.Text = "Browse";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowseFiles_Click);
			// 
			// txtOutputFileName
			// 
			this.txtOutputFileName.Location = new System.Drawing.Point(86, 58);
			this.txtOutputFileName.Name = "txtOutputFileName";
			this.txtOutputFileName.Size = new System.Drawing.Size(303, 20);
			this.txtOutputFileName.TabIndex = 16;
			// 
			// lblFileName
			// 
			this.lblFileName.Location = new System.Drawing.Point(7, 56);
			this.lblFileName.Name = "lblFileName";
			this.lblFileName.Size = new System.Drawing.Size(76, 22);
			this.lblFileName.TabIndex = 15;
			this.lblFileName.Text = "Output File";
			this.lblFileName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtTicketNumber
			// 
			this.txtTicketNumber.Location = new System.Drawing.Point(86, 33);
			this.txtTicketNumber.Name = "txtTicketNumber";
			this.txtTicketNumber.Size = new System.Drawing.Size(100, 20);
			this.txtTicketNumber.TabIndex = 14;
			this.txtTicketNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtTicketNumber_KeyPress);
			// 
			// lblStartingTicket
			// 
			this.lblStartingTicket.Location = new System.Drawing.Point(3, 31);
			this.lblStartingTicket.Name = "lblStartingTicket";
			this.lblStartingTicket.Size = new System.Drawing.Size(80, 23);
			this.lblStartingTicket.TabIndex = 13;
			this.lblStartingTicket.Text = "Starting Ticket";
			this.lblStartingTicket.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtEndDate
			// 
			this.txtEndDate.Location = new System.Drawing.Point(238, 8);
			this.txtEndDate.Name = "txtEndDate";
			this.txtEndDate.Size = new System.Drawing.Size(60, 20);
			this.txtEndDate.TabIndex = 12;
			// 
			// lblEndDate
			// 
			this.lblEndDate.Location = new System.Drawing.Point(152, 6);
			this.lblEndDate.Name = "lblEndDate";
			this.lblEndDate.Size = new System.Drawing.Size(80, 23);
			this.lblEndDate.TabIndex = 11;
			this.lblEndDate.Text = "End Date";
			this.lblEndDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtStartDate
			// 
			this.txtStartDate.Location = new System.Drawing.Point(86, 8);
			this.txtStartDate.Name = "txtStartDate";
			this.txtStartDate.Size = new System.Drawing.Size(60, 20);
			this.txtStartDate.TabIndex = 10;
			// 
			// lblStartDate
			// 
			this.lblStartDate.Location = new System.Drawing.Point(3, 8);
			this.lblStartDate.Name = "lblStartDate";
			this.lblStartDate.Size = new System.Drawing.Size(80, 23);
			this.lblStartDate.TabIndex = 9;
			this.lblStartDate.Text = "Start Date";
			this.lblStartDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.REQ);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel4.Location = new System.Drawing.Point(0, 85);
			this.panel4.Name = "panel4";
			this.panel4.Padding = new System.Windows.Forms.Padding(8);
			this.panel4.Size = new System.Drawing.Size(601, 438);
			this.panel4.TabIndex = 16;
			// 
			// REQ
			// 
			this.REQ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.REQ.Dock = System.Windows.Forms.DockStyle.Fill;
			this.REQ.Location = new System.Drawing.Point(8, 8);
			this.REQ.Multiline = true;
			this.REQ.Name = "REQ";
			this.REQ.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.REQ.Size = new System.Drawing.Size(585, 422);
			this.REQ.TabIndex = 12;
			// 
			// frmReturns
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(601, 580);
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.sbStatusBar);
			this.Name = "frmReturns";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Process Returns";
			this.Load += new System.EventHandler(this.frmReturns_Load);
			this.sbStatusBar.ResumeLayout(false);
			this.sbStatusBar.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
    }
}
