/*
 * Sends batches of ACH check transactions from pipe-separated request files to a payment gateway,
 * one HTTP POST per record. It then writes a fixed-width run report and, if configured, an answer
 * file with one result row per record. A batch comes from one of two places: a file picked with
 * Open File and run with Process Batch, or a folder that Timer1 polls for .REQ files while
 * AutoScan is "1". ProcessData splits the text held in the shared Data field into lines and maps
 * each line into a SLIMCD_ACHInput. PostSlimCDACHData posts the record, and
 * parse_results_batchformat turns the reply into a SLIMCD_ACHOutput that ProcessData tallies and
 * writes out. Data must be loaded before ProcessData runs, and slimcd_batch supplies credentials
 * and the active site, which a record's SiteID can switch.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Web;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Text;
using System.Text.RegularExpressions;

namespace ValsaTro
{
	/// <summary>
	/// All batch state lives in instance fields and in slimcd_batch, so one run at a time uses it.
	/// Timer1_Tick's guard on the Stop button keeps folder passes from starting inside each other.
	/// </summary>
	public class frmImport : frmEmbeddableForm
    {
		/// <summary>
		/// Copy of cConfiguration.AutoScan, re-read on load and on each embed; "1" means folder
		/// scanning. btnOpenFile_Click sets it to "0", so opening a file by hand puts the form in
		/// manual mode until the setting is read again.
		/// </summary>
		private string autoscan;

		#region  Windows Form Designer generated code 

		/// <summary>
		/// The Load handler is only wired here and runs later, by which time Global is set; every
		/// post reads its proxy through Global.getProxy().
		/// </summary>
		public frmImport(cGlobal global)
        {

			//This call is required by the Windows Form Designer.
			InitializeComponent();
			Load += new EventHandler(frmImport_Load);

			//Add any initialization after the InitializeComponent() call
			Global = global;
			Initialize_Form_Resizing_Controls(this.Controls);
		}

		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
        {
			if (disposing) {
				if (!(components == null)) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}





		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components = null;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
        private StatusStrip sbStatusBar;
		private ToolStripStatusLabel toolStripStatusLabel1;
		private Timer Timer1;
        private Panel panel1;
		public Label lblStatus;
		private Panel panel2;
		public Button btnOpenFile;
		private Panel panel3;
		private TextBox REQ;
		private Panel panel4;
		public Button btnProcessBatch;
		public Button btnStopScan;
		#endregion 

		#region " vars "

		/// <summary>
		/// Full text of the batch being run. ProcessData splits this field, not the file named by
		/// its argument, so btnOpenFile_Click or ProcessFile must fill it first.
		/// </summary>
		string Data = "";
		/// <summary>
		/// Path picked in the open dialog. Process Batch passes it to ProcessData to name the
		/// report and answer files, then offers to delete it.
		/// </summary>
		string Filename = "";
		/// <summary>
		/// Status letter of the current record. It is shared by the parse methods and ProcessData,
		/// which copies it from OutputRecord.approved for each record.
		/// </summary>
		string approved = "";
		/// <summary>
		/// AVS, cvv2reply, authcode and SlimID are reply values reset and filled by parse_results.
		/// ProcessData reuses authcode and SlimID for each record's report row.
		/// </summary>
		string AVS = "";
		string cvv2reply = "";
		string authcode = "";
		string SlimID = "";
		/// <summary>
		/// Set true when ProcessData starts and false when it ends; the record loop checks it after
		/// each DoEvents and leaves early once it is false.
		/// </summary>
		bool AmRunning = false;
		/// <summary>
		/// Used only while building the S and SL answer rows, where the reason is moved out of
		/// authcode and back again.
		/// </summary>
		string errmsg = "";

		#endregion

		private void SetButtons()
        {
			// An autoscan value of "1" starts the folder timer and shows only the Stop button, with
			// Process Batch enabled for Begin Scanning after a stop. Otherwise the timer stops and
			// Process Batch reads "Process Batch" and stays disabled until a file is opened.
			if (autoscan == "1") {
				btnStopScan.Visible = true;
				btnProcessBatch.Visible = false;
				btnProcessBatch.Enabled = true;
				Timer1.Enabled = true;
			} else {
				btnStopScan.Visible = false;
				btnProcessBatch.Visible = true;
				btnProcessBatch.Enabled = false;
				btnProcessBatch.Text = "Process Batch";
				Timer1.Enabled = false;
			}
		}

		/// <summary>
		/// Clears the text box and status and re-applies the AutoScan setting, so with "1" the
		/// timer starts as soon as the form loads.
		/// </summary>
		private void frmImport_Load(System.Object sender, System.EventArgs e)
        {
			autoscan = cConfiguration.AutoScan;
			REQ.Text = "";
			lblStatus.Text = "";
			SetButtons();
		}

		/// <summary>
		/// Same reset as frmImport_Load for when the form is embedded; a changed AutoScan setting
		/// takes effect here, and any earlier manual-mode switch is undone.
		/// </summary>
		public override void OnEmbed()
        {
			autoscan = cConfiguration.AutoScan;
			REQ.Text = "";
			lblStatus.Text = "";
			SetButtons();
		}

        private void btnOpenFile_Click(System.Object sender, System.EventArgs e)
        {
			// The using block disposes the dialog whether or not a file is chosen.
			using (OpenFileDialog openFileDialog1 = new OpenFileDialog()) {
				openFileDialog1.Filter = ".REQ Files (*.REQ)|*.REQ;*.CSV|All Files (*.*)|*.*";
				// FilterIndex counts from 1, so 2 preselects All Files (*.*) rather than the
				// .REQ/.CSV entry.
				openFileDialog1.FilterIndex = 2;
				openFileDialog1.RestoreDirectory = true;

				if (openFileDialog1.ShowDialog() == DialogResult.OK) {
					string fname = openFileDialog1.FileName;
					this.Text = "SLIM Batch - " + fname;
					lblStatus.Text = fname;
					// If the read fails, ReadFileText shows a message and returns "", and Process
					// Batch is still enabled; running it posts nothing because the split drops
					// empty text.
					Data = ReadFileText(fname);
					Filename = fname;
					REQ.Text = Data;
					toolStripStatusLabel1.Text = "File " + fname + " Loaded!";
					// Invoke from the UI thread runs the delegate at once. Forcing autoscan to "0"
					// turns the timer off and shows Process Batch, which then has to be enabled
					// explicitly because SetButtons leaves it disabled in manual mode.
					this.Invoke((MethodInvoker)(()=>{
						autoscan = "0";
						SetButtons();
						btnProcessBatch.Enabled = true;
					}));
				}
			}
		}

		private void exitToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
			Application.Exit();
		}

		/// <summary>
		/// Reads the whole file as UTF-8. Any exception shows the path in a message box and yields
		/// "", which ProcessFile treats as nothing to process.
		/// </summary>
		private string ReadFileText(string filename)
        {
			string filetext = "";

			try {
				filetext = File.ReadAllText(filename, System.Text.Encoding.UTF8);
			} catch  {
				MessageBox.Show("Can't open file: " + filename);
			}

			return filetext;
		}

		/// <summary>
		/// Builds a URL-encoded card request from slimcd_batch's credentials and the arguments,
		/// waits TransactionDelay seconds, posts it to the card terminal page and returns the reply
		/// text, patched as noted below.
		/// </summary>
		private string SlimCDPost(string transtype, string clerk, string invoice, string card, string expdate, string amount, string zip, string address, string authcode, string trackdata, string cvv2)
        {
			string sData = "";

			sData = "transtype=" + transtype.ToUpper();
			sData = sData + "&username=" + HttpUtility.UrlEncode(slimcd_batch.UserName);
			sData = sData + "&clientid=" + HttpUtility.UrlEncode(slimcd_batch.ClientID);
			sData = sData + "&siteid=" + HttpUtility.UrlEncode(slimcd_batch.SiteID);
			sData = sData + "&priceid=" + HttpUtility.UrlEncode(slimcd_batch.PriceID);
			sData = sData + "&password=" + HttpUtility.UrlEncode(slimcd_batch.Password);
			sData += "&product=SLIMCD_ACH";
			sData += "&version=1.0";
			sData = sData + "&address=" + HttpUtility.UrlEncode(address);
			sData = sData + "&zip=" + HttpUtility.UrlEncode(zip);
			// A card value starting with T in either case is sent as a gateway id without the T,
			// so "T12345" sends gateid=12345; any other value goes as cardnumber.
			if (slimcd_batch.VB6Left(card, 1).ToUpper() == "T") {
				sData = sData + "&gateid=" + HttpUtility.UrlEncode(slimcd_batch.VB6Right(card, card.Length - 1));
			} else {
				sData = sData + "&cardnumber=" + HttpUtility.UrlEncode(card);
			}

			// expdate is read as MMYY: the first two characters give the month and the last two
			// the year, and a part equal to "00" is left out. So "0300" sends expmonth=03 and no
			// expyear; under four characters neither is sent.
			if (expdate.Length >= 4 && slimcd_batch.VB6Left(expdate, 2) != "00") {
				sData = sData + "&expmonth=" + HttpUtility.UrlEncode(slimcd_batch.VB6Left(expdate, 2));
			}
			if (expdate.Length >= 4 && slimcd_batch.VB6Right(expdate, 2) != "00") {
				sData = sData + "&expyear=" + HttpUtility.UrlEncode(slimcd_batch.VB6Right(expdate, 2));
			}
			sData = sData + "&amount=" + HttpUtility.UrlEncode(amount);
			sData = sData + "&client_transref=" + HttpUtility.UrlEncode(invoice);
			sData = sData + "&authcode=" + HttpUtility.UrlEncode(authcode);
			sData = sData + "&allow_duplicates=yes";
			sData = sData + "&blind_credit=yes";
			sData = sData + "&extra_credit=yes";
			sData = sData + "&trackdata=" + HttpUtility.UrlEncode(trackdata);
			// A non-empty clerk adds a second username pair after the configured one.
			if (clerk != "")
            {
				sData = sData + "&username=" + HttpUtility.UrlEncode(clerk);
			}

			string callURL = cConfiguration.SlimCD_Trans_URL + "/soft/cd_terminal_v2.asp";

			// Convert.ToInt32 throws on a non-numeric TransactionDelay. The wait is in whole
			// seconds, e.g. 2 pauses 2000 ms before the post, and 0 posts at once.
			int tdelay = Convert.ToInt32(cConfiguration.TransactionDelay);

			System.Threading.Thread.Sleep(tdelay * 1000);

			SlimCD.HttpPostReply rp = SlimCD.Utility.HttpPost(callURL, sData, 60, Global.getProxy(), false);

			string result = rp.recvdata;

			// blind credit returns the wrong start character, this hack corrects it sothe parse doesn't need to be modified for rare situation
			if (slimcd_batch.VB6Left(result, 2) == "\"B")
            {
                result = "\"Y" + slimcd_batch.VB6Right(result, result.Length - 2);
            }


			return result;
		}

		/// <summary>
		/// Splits a card reply into the shared approved, SlimID, AVS, cvv2reply and authcode fields
		/// and returns a short quoted summary. The status letter is the character after the reply's
		/// opening quote.
		/// </summary>
		private string parse_results(string sResponse)
        {
			/*
				"Response,BlindCredit,GateID,Cost,PriceAdjust"
				
				BlindCredit returns "AVS:CVV" which have to be split out..
			*/

			string retval = "";
			string[] sResults = null;
			string sTemp = "";
			int i = 0;
			string credit_error = "";
			string[] sCredit_Error = null;

			approved = slimcd_batch.VB6Mid(sResponse, 2, 1);

			SlimID = "0";
			AVS = "";
			cvv2reply = "";
			authcode = "";

			credit_error = "UNKNOWN";

			// Splits only on commas followed by an even number of quote characters up to the end
			// of the text, that is, commas outside quoted fields, so "A,B" in quotes stays one
			// element.
			Regex csvParser = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");
			sResults = csvParser.Split(sResponse);

			for (int sr = 0; sr < sResults.Length; sr++)
            {
				// Each element loses its leading spaces and quotes and its trailing quotes, so the
				// first element no longer starts with a quote.
				sResults[sr] = sResults[sr].TrimStart(new char[] { ' ', '"' });
				sResults[sr] = sResults[sr].TrimEnd(new char[] { '"' });
			}

			// Fewer than three elements means no gateway id column. The status becomes U and the
			// reply is returned whole, with SlimID left at "0".
			if (sResults.Length < 3)
            {
				approved = "U";
				return sResponse;
			}

			SlimID = sResults[2];

			// A gateway id of -1 is stored as 0, here and in parse_results_batchformat.
			if (SlimID == "-1") SlimID = "0";

			if (approved == "Y" || approved == "B")
            {
				// After the first two characters, field 0 ends with the AVS and CVV2 letters. For
				// "123456YM": cvv2reply "M", AVS "Y", authcode "123456", and the result is
				// "Y123456Y" in quotes.
				sTemp = slimcd_batch.VB6Mid(sResults[0], 3);
				i = sTemp.Length;
				cvv2reply = slimcd_batch.VB6Right(sTemp, 1);
				AVS = slimcd_batch.VB6Mid(sTemp, i - 1, 1);
				authcode = slimcd_batch.VB6Left(sTemp, i - 2);
				retval = "\"Y" + authcode + AVS + "\"";
			}
            else if (approved == "N")
            {
				// An empty reason becomes DECLINED. A reason with exactly one colon splits into
				// authcode, AVS and cvv2reply: "DECLINED:NM" gives DECLINED, N and M. With more
				// colons the whole text stays as authcode.
				credit_error = slimcd_batch.VB6Mid(sResults[0], 3);
				if (credit_error == "")
                {
					credit_error = "DECLINED";
				}
				AVS = "";
				cvv2reply = "";
				authcode = credit_error;
				if (credit_error.IndexOf(":") > -1)
                {
					sCredit_Error = credit_error.Split(new char[] { ':' });
					if (sCredit_Error.Length == 2)
                    {
						authcode = sCredit_Error[0];
						AVS = slimcd_batch.VB6Mid(sCredit_Error[1], 1, 1);
						cvv2reply = slimcd_batch.VB6Mid(sCredit_Error[1], 2, 1);
					}
				}

				retval = "\"N" + authcode + AVS + "\"";
			}
            else if (approved == "E")
            {
				// AVS is still empty from the reset above, so the summary is N followed by the
				// error text.
				credit_error = slimcd_batch.VB6Mid(sResults[0], 3);
				authcode = credit_error;
				retval = "\"N" + authcode + AVS + "\"";
			}
            else
            {
				// Any other status letter keeps the whole reply as both authcode and the result.
				authcode = sResponse;
				retval = sResponse;
			}

			return retval;
		}

		/// <summary>
		/// One request record. ProcessData fills the fields from pipe-separated positions 0 to 30
		/// in the order they are declared, and clears every field before each line, so fields
		/// missing at the end of a line post as empty values.
		/// </summary>
		private class SLIMCD_ACHInput
        {
			public string recordid              = "";
			public string SiteID                = "";
			public string first_name            = "";
			public string last_name             = "";
			public string address               = "";
			public string city                  = "";
			public string state                 = "";
			public string zip                   = "";
			public string country               = "";
			public string phone                 = "";
			public string email                 = "";
			public string username              = "";
			public string client_transref       = "";
			public string seccode               = "";
			public string transtype             = "";
			public string amount                = "";
			public string gateid                = "";
			public string processortoken        = "";
			public string routingnumber         = "";
			public string accountnumber         = "";
			public string checknumber           = "";
			public string checktype             = "";
			public string dateofbirth           = "";
			public string ssn                   = "";
			public string dlnumber              = "";
			public string dlstate               = "";
			public string po                    = "";
			public string salestax              = "";
			public string salestaxtype          = "";
			public string recurring             = "";
			public string use_pooled            = "";
		}

		/// <summary>
		/// One answer row. recordid and client_transref are copied from the request and the rest
		/// come from parse_results_batchformat; the E answer layout writes them as eight
		/// pipe-separated fields in this order.
		/// </summary>
		private class SLIMCD_ACHOutput
        {
			public string recordid              = "";
			public string gateid                = "";
			public string last4                 = "";
			public string approved              = "";
			public string authcode              = "";
			public string declinereason         = "";
			public string client_transref       = "";
			public string processortoken        = "";
		}

		/// <summary>
		/// Posts one check record to the check terminal page and fills OutputRecord from the reply.
		/// It returns the raw reply, which ProcessData appends to the text box. Every mapped field
		/// is sent, empty ones as empty values; recordid and recurring are not sent.
		/// </summary>
		private string PostSlimCDACHData(SLIMCD_ACHInput InputRecord, SLIMCD_ACHOutput OutputRecord)
        {
			string sData = "";

			sData = "transtype=" + InputRecord.transtype.ToUpper();
			sData = sData + "&checks=yes";
			sData = sData + "&username=" + HttpUtility.UrlEncode(slimcd_batch.UserName);
			sData = sData + "&clientid=" + HttpUtility.UrlEncode(slimcd_batch.ClientID);
			sData = sData + "&siteid=" + HttpUtility.UrlEncode(slimcd_batch.SiteID);
			sData = sData + "&priceid=" + HttpUtility.UrlEncode(slimcd_batch.PriceID);
			sData = sData + "&password=" + HttpUtility.UrlEncode(slimcd_batch.Password);
			sData += "&product=SLIMCD";
			sData += "&version=1.0";
			sData = sData + "&first_name=" + HttpUtility.UrlEncode(InputRecord.first_name);
			sData = sData + "&last_name=" + HttpUtility.UrlEncode(InputRecord.last_name);
			sData = sData + "&address=" + HttpUtility.UrlEncode(InputRecord.address);
			sData = sData + "&city=" + HttpUtility.UrlEncode(InputRecord.city);
			sData = sData + "&state=" + HttpUtility.UrlEncode(InputRecord.state);
			sData = sData + "&zip=" + HttpUtility.UrlEncode(InputRecord.zip);
			sData = sData + "&country=" + HttpUtility.UrlEncode(InputRecord.country);
			sData = sData + "&phone=" + HttpUtility.UrlEncode(InputRecord.phone);
			sData = sData + "&email=" + HttpUtility.UrlEncode(InputRecord.email);
			sData = sData + "&gateid=" + HttpUtility.UrlEncode(InputRecord.gateid);
			sData = sData + "&amount=" + HttpUtility.UrlEncode(InputRecord.amount);
			sData = sData + "&client_transref=" + HttpUtility.UrlEncode(InputRecord.client_transref);
			sData = sData + "&seccode=" + HttpUtility.UrlEncode(InputRecord.seccode);
			sData = sData + "&routno=" + HttpUtility.UrlEncode(InputRecord.routingnumber);
			sData = sData + "&accountno=" + HttpUtility.UrlEncode(InputRecord.accountnumber);
			sData = sData + "&checkno=" + HttpUtility.UrlEncode(InputRecord.checknumber);
			sData = sData + "&checktype=" + HttpUtility.UrlEncode(InputRecord.checktype);
			sData = sData + "&birthdate=" + HttpUtility.UrlEncode(InputRecord.dateofbirth);
			sData = sData + "&driverlic=" + HttpUtility.UrlEncode(InputRecord.dlnumber);
			sData = sData + "&statecode=" + HttpUtility.UrlEncode(InputRecord.dlstate);
			sData = sData + "&ssn=" + HttpUtility.UrlEncode(InputRecord.ssn);
			sData = sData + "&allow_duplicates=yes";
			sData = sData + "&blind_credit=yes";
			sData = sData + "&extra_credit=yes";
			sData = sData + "&processortoken=" + HttpUtility.UrlEncode(InputRecord.processortoken);
			sData = sData + "&po=" + HttpUtility.UrlEncode(InputRecord.po);
			sData = sData + "&salestax=" + HttpUtility.UrlEncode(InputRecord.salestax);
			sData = sData + "&salestaxtype=" + HttpUtility.UrlEncode(InputRecord.salestaxtype);
			sData = sData + "&use_pooled=" + HttpUtility.UrlEncode(InputRecord.use_pooled);
			sData = sData + "&username=" + HttpUtility.UrlEncode(InputRecord.username);

			// The same whole-second pause as SlimCDPost comes before every record, so 500 records
			// with a delay of 1 spend at least 500 seconds waiting.
			int tdelay = Convert.ToInt32(cConfiguration.TransactionDelay);

			System.Threading.Thread.Sleep(tdelay * 1000);

			string callURL = cConfiguration.SlimCD_Trans_URL + "/soft/check_terminal.asp";
			SlimCD.HttpPostReply rp = SlimCD.Utility.HttpPost(callURL, sData, 60, Global.getProxy(), false);

			string sResponse = rp.recvdata;

			// Copied in before parsing, because parse_results_batchformat resets only the reply
			// fields and leaves these two as they are.
			OutputRecord.recordid = InputRecord.recordid;
			OutputRecord.client_transref = InputRecord.client_transref;

			parse_results_batchformat(sResponse, OutputRecord);
			return sResponse;
		}

		/// <summary>
		/// Fills OutputRecord from a check reply and returns Y, N, E or the raw reply. The reply
		/// fields are reset first, so a short or unreadable reply leaves nothing from the previous
		/// record; it also clears the shared authcode field.
		/// </summary>
		private string parse_results_batchformat(string sResponse, SLIMCD_ACHOutput OutputRecord)
        {
			string[] sResults = null;
			string sTemp = "";
			int i = 0;
			string[] sCredit_Error = null;
			string sResult = "";
			string sAuthText = "";
			string retval = "";

			// last4 is cleared here as well, so after any posted record it holds only what field 7
			// of the reply carries.
			OutputRecord.gateid =         "0";
			OutputRecord.last4 =          "";
			OutputRecord.approved =       "";
			OutputRecord.authcode =       "";
			OutputRecord.declinereason =  "";
			OutputRecord.processortoken = "";

			// Status letter taken from the raw reply before it is split, the character after the
			// opening quote.
			sResult = slimcd_batch.VB6Mid(sResponse, 2, 1);

			const string patternCSVSplit = ",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))";

			Regex csvParser = new Regex(patternCSVSplit);
			sResults = csvParser.Split(sResponse);

			for (int sr = 0; sr < sResults.Length; sr++)
            {
				sResults[sr] = sResults[sr].TrimStart(new char[] { ' ', '"' });
				sResults[sr] = sResults[sr].TrimEnd(new char[] { '"' });
			}

			authcode = "";
			sTemp = "";

			// Under three fields the row gets approved U and reason UNKNOWN, gateid stays 0, and
			// the raw reply is returned.
			if (sResults.Length < 3)
            {
				OutputRecord.approved = "U";
				sResult = "U";

				OutputRecord.declinereason = "UNKNOWN";
				sTemp = "UNKNOWN";

				return sResponse;
			}

			OutputRecord.gateid = sResults[2];
			if (OutputRecord.gateid == "-1") OutputRecord.gateid = "0";

			// Field 7 gives last4 and field 11 the processor token, each only when the reply is
			// long enough; a 9-field reply sets last4 but no token.
			if (sResults.Length > 7)
            {
				OutputRecord.last4 = sResults[7];
			}
			if (sResults.Length > 11)
            {
				OutputRecord.processortoken = sResults[11];
			}

			// B is stored as Y. The auth code is field 0 after its status letter with the last two
			// characters dropped, so "Y123456NM" gives 123456.
			if (sResult == "Y" || sResult == "B")
            {
				OutputRecord.approved = "Y";
				sAuthText = slimcd_batch.VB6Mid(sResults[0], 2);
				i = sAuthText.Length;
				OutputRecord.authcode = slimcd_batch.VB6Left(sAuthText, i - 2);
				retval = "Y";
			}
            else if (sResult == "N")
            {
				// An empty reason becomes DECLINED, and with exactly one colon only the part
				// before it is kept, so "DECLINED:NM" gives DECLINED. The shared AVS and cvv2reply
				// are cleared as well.
				OutputRecord.approved = "N";
				sTemp = sResults[0];
				sTemp = slimcd_batch.VB6Mid(sTemp, 2);
				if (sTemp == "")
                {
					sTemp = "DECLINED";
				}
				AVS = "";
				cvv2reply = "";

				OutputRecord.declinereason = sTemp;
				if (sTemp.IndexOf(":") > -1)
                {
					sCredit_Error = sTemp.Split(new char[] { ':' } );
					if (sCredit_Error.Length == 2)
                    {
						OutputRecord.declinereason = sCredit_Error[0];
					}
				}
				retval = "N";
			}
            else if (sResult == "E")
            {
				// The reason is field 0 after its status letter; authcode stays empty.
				OutputRecord.approved = "E";
				sTemp = sResults[0];
				sTemp = slimcd_batch.VB6Mid(sTemp, 2);

				OutputRecord.declinereason = sTemp;
				retval = "E";
			}
            else
            {
				// An unknown status letter is stored as an error, with the whole reply as the
				// reason and as the return value.
				OutputRecord.approved = "E";

				OutputRecord.declinereason = sResponse;
				retval = sResponse;
			}

			return retval;
		}

		/// <summary>
		/// Maps a card-type display name to a one-letter code by exact, case-sensitive match; any
		/// other name, null included, gives "?".
		/// </summary>
		private string get_cardletter(string cardname)
        {
			string res = "";

			switch (cardname)
            {
				case "American Express":
					res = "A";
					break;
				case "Visa":
					res = "V";
					break;
				case "MasterCard":
					res = "M";
					break;
				case "Discover":
					res = "D";
					break;
				case "Diners":
					res = "C";
					break;
				case "PIN Debit":
					res = "B";
					break;
				case "EBT":
					res = "T";
					break;
				case "Electronic Check":
					res = "Y";
					break;
				case "Paper Check":
					res = "X";
					break;
				case "Gift Card":
					res = "G";
					break;
				default:
					res = "?";
					break;
			}
			return res;
		}

		/// <summary>
		/// Posts the credentials with an empty BatchNumber to the CloseBatch web-service method and
		/// returns the reply unparsed. Unlike the record posts, it has no TransactionDelay pause.
		/// </summary>
		private string SlimCDCloseBatch()
        {
			string sData = "";

			sData = sData + "UserName=" + HttpUtility.UrlEncode(slimcd_batch.UserName);
			sData = sData + "&ClientID=" + HttpUtility.UrlEncode(slimcd_batch.ClientID);
			sData = sData + "&Password=" + HttpUtility.UrlEncode(slimcd_batch.Password);
			sData = sData + "&SiteID=" + HttpUtility.UrlEncode(slimcd_batch.SiteID);
			sData = sData + "&BatchNumber=";

			string callURL = cConfiguration.SlimCD_Trans_URL + "/wswebservices/transact.asmx/CloseBatch";

			SlimCD.HttpPostReply rp = SlimCD.Utility.HttpPost(callURL, sData, 60, Global.getProxy(), false);

			string result = rp.recvdata;

			return result;
		}

		private string twozeros(string str)
        {
			// Pads to two digits: "7" gives "07" and "12" stays; longer input keeps only its last
			// two characters, so "123" gives "23".
			return slimcd_batch.VB6Right("00" + str, 2);
		}

		/// <summary>
		/// Masks an account number for the report, keeping the last four characters: "123456789"
		/// gives "XXXXX6789", with at most 26 X's. Exactly four characters get ten X's in front.
		/// Values starting with T (gateway ids built in ProcessData) and values under four
		/// characters are shown as they are, and empty stays empty.
		/// </summary>
		private string accountxx(string number)
        {
			if (number == "") return "";

			string rtnval = "";
			if (slimcd_batch.VB6Left(number, 1).ToUpper() == "T")
            {
				rtnval = number;
			}
            else
            {
				int nLen = 0;
				nLen = number.Length;
				if (nLen > 4)
                {
					rtnval = (slimcd_batch.VB6Left("XXXXXXXXXXXXXXXXXXXXXXXXXX", nLen - 4)
						+ slimcd_batch.VB6Right(number, 4));
				}
                else if (nLen == 4)
                {
					rtnval = "XXXXXXXXXX" + number;
				}
                else
                {
					rtnval = number;
				}
			}

			return rtnval;
		}

		/// <summary>
		/// Builds one pipe-separated report row whose column widths (10, 6, 10, 8, 14, 9, 20) match
		/// titleline and dashes in ProcessData. Padding never cuts, so a longer value widens its
		/// column; only recordid and the masked account are trimmed, to their last 10 and 14
		/// characters. Amount is right-aligned, the others left-aligned.
		/// </summary>
		private string format_report(string recordid, string invoice, string transtype, string amount, string accountnumber, string SlimID, string authcode)
		{
			string formatted = "";

			formatted = "";
			formatted += "|";
			formatted += slimcd_batch.VB6Right(recordid, 10).PadRight(10);
			formatted += "|";
			formatted += transtype.PadRight(6);
			formatted += "|";
			formatted += invoice.PadRight(10);
			formatted += "|";
			formatted += amount.PadLeft(8);
			formatted += "|";
			formatted += slimcd_batch.VB6Right(accountxx(accountnumber), 14).PadRight(14);
			formatted += "|";
			formatted += SlimID.PadRight(9);
			formatted += "|";
			formatted += authcode.PadRight(20);
			formatted += "|";

			return formatted;
		}

		/// <summary>
		/// Returns bare names, not paths, of the folder's .REQ files, or null for an empty path.
		/// GetFiles throws if the folder does not exist.
		/// </summary>
		private string[] ListReqFiles(string path)
        {
			if (path == "") return null;

			List<string> fileNames = new List<string>();
			DirectoryInfo dir = new DirectoryInfo(path);
			// The .REQ extension is matched in any case, as Windows does on its own.
			FileInfo[] fileInfo = dir.GetFiles();
			foreach (FileInfo fi in fileInfo)
            {
				if (fi.Extension.ToUpper() == ".REQ") fileNames.Add(fi.Name);
			}

			return fileNames.ToArray();
		}

		/// <summary>
		/// The path with its file name upper-cased and its folder as it is, which on a
		/// case-sensitive file system is the folder the file came from.
		/// </summary>
		private string UpperName(string path)
        {
			return Path.Combine(Path.GetDirectoryName(path), Path.GetFileName(path).ToUpper());
		}

		/// <summary>
		/// Used before each File.Move and on cleanup; File.Move fails when its destination already
		/// exists.
		/// </summary>
		private void DeleteFile(string filename)
        {
			if (File.Exists(filename))
            {
				File.Delete(filename);
			}
		}

		/// <summary>
		/// One scan pass. Each listed file is held, run and removed in turn by ProcessFile, in the
		/// order the listing returns; files that arrive during the pass wait for the next tick.
		/// </summary>
		private void auto_scan(string path)
        {
			string[] sFilenames = null;

			sFilenames = ListReqFiles(path);

			if (sFilenames != null)
            {
				for (int iCtr = 0; iCtr < sFilenames.Length; iCtr++)
                {
					ProcessFile(Path.Combine(path, sFilenames[iCtr]));
				}
			}
		}

		private void ProcessFile(string filename)
        {
			string heldfile = "";

			// The file name is upper-cased before the extension is swapped, so every file written
			// from it has an upper-case name; the folder is kept as it is.
			heldfile = UpperName(filename).Replace(".REQ", ".HLD");

			// A .HLD left from an earlier pass is removed so the move below cannot fail on it.
			DeleteFile(heldfile);

			// The rename takes the file out of the .REQ listing before the slow posting starts, so
			// a later pass cannot pick it up again. For example, in\batch.req is held as
			// in\BATCH.HLD.
			File.Move(filename, heldfile);

			Data = ReadFileText(heldfile);
			REQ.Text = "Reading: " + filename;

			if (Data != "")
            {
				// The .REQ name is passed so the outputs are named after it. The mode is
				// ReportOption itself, not doubled as on the manual path, so a ReportOption of 1
				// writes a report without opening it.
				ProcessData(filename, Convert.ToInt32(cConfiguration.ReportOption));
			}

			// The held copy is removed once ProcessData returns, even when it had no text, so the
			// request file does not stay in the folder.
			DeleteFile(heldfile);

            lblStatus.Text = "Please Select File/Open";
        }

		/// <summary>
		/// Only the timer stops; a pass already running finishes first. In scan mode Process Batch
		/// becomes Begin Scanning, and clicking it starts the timer again.
		/// </summary>
		private void btnStopScan_Click(System.Object sender, System.EventArgs e)
        {
			Timer1.Enabled = false;
			if (autoscan == "1")
            {
				btnProcessBatch.Text = "Begin Scanning";
			}
            else
            {
				btnProcessBatch.Text = "Process Batch";
			}
			btnStopScan.Visible = false;
			btnProcessBatch.Visible = true;
		}

		private void btnProcessBatch_Click(System.Object sender, System.EventArgs e)
        {
			// In scan mode the button only restarts the timer; no file is run directly.
			if (autoscan == "1")
            {
				btnStopScan.Visible = true;
				btnProcessBatch.Visible = false;
				Timer1.Enabled = true;
			}
            else
		{
				// A SiteID of "0" in slimcd_batch stops a manual run before anything is posted.
				if (slimcd_batch.SiteID.Equals("0"))
        {
				FlatDialog.Announcement("Please select a Site ID to use", "Error", 0, 0, 0);
			}
            else
            {
				btnProcessBatch.Visible = false;
				// Manual runs double ReportOption, so any positive setting gives a mode above 1
				// and the report opens when done; 0 gives no report.
				ProcessData(Filename, Convert.ToInt32(cConfiguration.ReportOption) * 2);
                // Deleting the source is offered only after the whole run. Process Batch stays
                // hidden until SetButtons runs again on the next open or embed.
                if (MessageBox.Show("Delete \"" + Filename + "\"?", "Delete \"" + Filename + "\"?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    DeleteFile(Filename);

                }
                lblStatus.Text = "Please Select File/Open";
            }
		}
		}

		/// <summary>
		/// The Stop button is disabled while a scan pass runs, so a pass finishes all listed files
		/// before the user can stop the timer. A tick that comes meanwhile (ProcessData's DoEvents
		/// lets one through) is skipped, so passes never nest.
		/// </summary>
		private void Timer1_Tick(System.Object sender, System.EventArgs e)
        {
			if (!btnStopScan.Enabled) return;
			btnStopScan.Enabled = false;
			auto_scan(cConfiguration.ReqPath);
			btnStopScan.Enabled = true;
		}

		/// <summary>
		/// Runs every line of the shared Data text. Each line is mapped to an input record, posted
		/// or refused for an unknown site, tallied, and written to the text box, the run log and
		/// the answer file. A mode of 0 writes no report, above 0 writes a .RPT, and above 1 also
		/// opens it. The Filename argument only names the output files.
		/// </summary>
		private void ProcessData(string Filename, int mode)
        {
			var data = "";
			var fld = "";
			var amount = "";
			var accountnumber = "";
			var address = "";
			var zip = "";
			string[] lines = null;
			string[] flds = null;
			string line = "";
			int charge_cnt = 0;
			int i = 0;
			string transtype = "";
			string out1 = "";
			string out2 = "";
			string out3 = "";
			string reportbody = "";
			string reportbody_decline = "";
			string reportbodyfile = "";
			var total = 0.0;
			var credits_total = 0.0;
			var credit_cnt = 0;
			var invoice = "";
			double sales_approved_total = 0.0;
			double credits_approved_total = 0.0;
			int sales_approved_cnt = 0;
			int credits_approved_cnt = 0;
			double sales_declined_total = 0.0;
			double credits_declined_total = 0.0;
			int sales_declined_cnt = 0;
			int credits_declined_cnt = 0;

			double sales_attempted_total = 0.0;
			int sales_attempted_cnt = 0;

			double other_total = 0.0;
			int other_cnt = 0;

			int pos = 0;
			int len = 0;
			string errors = "";
			string c = "";
			int ptr = 0;
			string clerk = "";
			string answerlayout = "";
			string answerfile = "";
			string answerfile_tmp = "";
			string temp = "";
			DateTime dt = default(DateTime);
			string curdate = "";
			string curtime = "";
			string year = "";
			string month = "";
			string day = "";
			string hour = "";
			string minute = "";
			string second = "";

			SLIMCD_ACHInput InputRecord = new SLIMCD_ACHInput();
			SLIMCD_ACHOutput OutputRecord = new SLIMCD_ACHOutput();
			int x = 0;

			// OutputFormat "0" writes no answer file and "1" the pipe layout E. Any other value
			// stops before any file is touched.
			switch (cConfiguration.OutputFormat)
            {
				case "0":
					answerlayout = "";
					break;
				case "1":
					answerlayout = "E";
					break;
				default:
					MessageBox.Show("Please select an output option.");
					return;
			}

			Cursor.Current = Cursors.WaitCursor;
			AmRunning = true;
			REQ.Text = "";
			// Splitting on CRLF with empty entries dropped skips blank lines entirely; a file with
			// only LF line ends arrives as a single line.
			lines = Data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
			reportbody = "";

			reportbody_decline = "";
			reportbody = "";
			// The report is named after the source: in\batch.req gives in\BATCH.RPT. A name
			// without .REQ gets .RPT appended, so data.csv gives DATA.CSV.RPT.
			reportbodyfile = UpperName(Filename).Replace(".REQ", ".RPT");
			if (reportbodyfile.ToUpper().IndexOf(".RPT") < 0) reportbodyfile = reportbodyfile + ".RPT";
			// The old report is deleted even when mode is 0, so no report from an earlier run is
			// left behind.
			DeleteFile(reportbodyfile);

			StreamWriter reportStream = null;
			StreamWriter answerStream = null;
			if (mode > 0)
            {
				reportStream = new StreamWriter(reportbodyfile);
				if (reportStream == null)
                {
					mode = 0;
				}
                else
                {
					reportStream.WriteLine("");
					reportStream.WriteLine("Batch Processing Report for: " + Filename);
					reportStream.WriteLine("Formatted for Landscape printing");
					reportStream.WriteLine("");
					reportStream.WriteLine("** Run Log for Each Transaction **");
				}
			}

			// The .ANS path is derived the same way. Answer rows go to a .ZZZ file that replaces
			// the .ANS only at the end, so the .ANS never holds a partial run; with no answer
			// file, any older .ANS is removed instead.
			answerfile = UpperName(Filename).Replace(".REQ", ".ANS");
			if (answerfile.ToUpper().IndexOf(".ANS") < 0) answerfile = answerfile + ".ANS";
			answerfile_tmp = UpperName(answerfile).Replace(".ANS", ".ZZZ");
			if (answerlayout != "")
            {
				answerStream = new StreamWriter(answerfile_tmp);
			}
            else
            {
				DeleteFile(answerfile);
			}

			string dashes = "";
			string titleline = "";

			titleline = "";
			titleline += "|";
			titleline += "RecordID".PadLeft(10);
			titleline += "|";
			titleline += "Trans".PadLeft(6);
			titleline += "|";
			titleline += "Invoice".PadLeft(10);
			titleline += "|";
			titleline += "Amount".PadLeft(8);
			titleline += "|";
			titleline += "Account Number".PadLeft(14);
			titleline += "|";
			titleline += "SlimID".PadLeft(9);
			titleline += "|";
			titleline += "AuthCode/Reason".PadLeft(20);
			titleline += "|";

			dashes = "";
			dashes += "|";
			dashes += "----------";
			dashes += "|";
			dashes += "------";
			dashes += "|";
			dashes += "----------";
			dashes += "|";
			dashes += "--------";
			dashes += "|";
			dashes += "--------------";
			dashes += "|";
			dashes += "---------";
			dashes += "|";
			dashes += "--------------------";
			dashes += "|";
			// The run log puts a three-character Y/N column in front of the header used by both
			// listings.
			if (mode > 0)
            {
				reportStream.WriteLine("|---" + dashes);
				reportStream.WriteLine("|Y/N" + titleline);
				reportStream.WriteLine("|---" + dashes);
			}

			sales_attempted_total = 0.0;
			credits_total = 0.0;
			sales_attempted_cnt = 0;
			credit_cnt = 0;

			sales_approved_total = 0.0;
			credits_approved_total = 0.0;
			sales_approved_cnt = 0;
			credits_approved_cnt = 0;

			sales_declined_total = 0.0;
			credits_declined_total = 0.0;
			sales_declined_cnt = 0;
			credits_declined_cnt = 0;

			other_total = 0.0;
			other_cnt = 0;

			int loopCount = lines.Length;
			int showStatusLevel = -1;

			// Status updates thin out on big files: every line under 100 lines, every 10th under
			// 1000, every 20th under 10000, otherwise every 100th.
			if (loopCount < 100) showStatusLevel = 1;
				else if (loopCount < 1000) showStatusLevel = 10;
				else if (loopCount < 10000) showStatusLevel = 20;
				else showStatusLevel = 100;

			charge_cnt = 0;

			for (int n = 0; n < loopCount; n++) {
				line = lines[n];
				len = lines[n].Length;

				// With 250 lines the label changes at n = 0, 10, 20 and so on up to 240, and shows
				// n + 1.
				if (showStatusLevel == 1 || n % showStatusLevel == 0) {
					lblStatus.Text = "Processing " + (n + 1) + " of " + loopCount;
				}

				if (len > 0) {
					if (answerlayout == "B" || answerlayout == "L")
                    {
					answerStream.WriteLine(lines[n]);
				}

					if (answerlayout == "L" || answerlayout == "S" || answerlayout == "SL")
                    {
						dt = System.DateTime.Now;
						year = dt.Year.ToString();
						month = dt.Month.ToString();
						day = dt.Day.ToString();
						hour = dt.Hour.ToString();
						minute = dt.Minute.ToString();
						second = dt.Second.ToString();
						curdate = year + "-" + twozeros(month) + "-" + twozeros(day);
						curtime = twozeros(hour) + ":" + twozeros(minute) + ":" + twozeros(second);
					}

					// With no answer file ("0") the records are still read in the E layout.
					if (answerlayout == "E" || answerlayout == "")
                    {
						// A pipe split has no quoting, so a field cannot contain |. A line with
						// fewer fields leaves the rest empty through the reset below, and any
						// fields past position 30 are ignored.
						flds = lines[n].Split(new char[] { '|' });
					}
                    else
                    {
						// Quoted CSV is walked one character at a time into a fixed array of 30
						// slots; fields past the 30th are dropped. An unquoted line is split on
						// commas instead.
						if (lines[n].IndexOf("\"") > -1)
                        {
							pos = 1;
							flds = new string[30];
							for (i = 0; i < flds.Length; i++)
                            {
								flds[i] = "";
							}
							i = 0;
							while (i < flds.Length && pos < lines[n].Length)
                            {
								c = slimcd_batch.VB6Mid(lines[n], pos, 1);
								if (c == "\"")
                                {
									c = "\"";
									pos++;
									x = 0;
								}
                                else
                                {
									c = ",";
									x = 1;
								}
								ptr = pos;
								while (pos < lines[n].Length && slimcd_batch.VB6Mid(lines[n], pos, 1) != c)
                                {
									pos++;
								}
								if (pos > ptr)
                                {
									if (pos == lines[n].Length)
                                    {
										fld = slimcd_batch.VB6Mid(lines[n], ptr, pos - ptr + x);
									}
                                    else
                                    {
										fld = slimcd_batch.VB6Mid(lines[n], ptr, pos - ptr);
									}
								}
                                else
                                {
									fld = "";
								}
								flds[i] = fld;
								i++;
								pos++;
								if (c == "\"" && slimcd_batch.VB6Mid(lines[n], pos, 1) == ",") pos++;
							}
						}
                        else
                        {
							flds = lines[n].Split(new char[] { ',' });
						}
					}

					// Cleared for each line so a record that fails or is refused cannot show the
					// previous line's values.
					clerk = "";
					invoice = "";
					accountnumber = "";
					amount = "";
					address = "";
					zip = "";
					if (answerlayout == "E" || answerlayout == "")
                    {
						ptr = flds.Length;

						InputRecord.recordid            = "";
						InputRecord.SiteID              = "";
						InputRecord.first_name          = "";
						InputRecord.last_name           = "";
						InputRecord.address             = "";
						InputRecord.city                = "";
						InputRecord.state               = "";
						InputRecord.zip                 = "";
						InputRecord.country             = "";
						InputRecord.phone               = "";
						InputRecord.email               = "";
						InputRecord.username            = "";
						InputRecord.client_transref     = "";
						InputRecord.seccode             = "";
						InputRecord.transtype           = "";
						InputRecord.amount              = "";
						InputRecord.gateid              = "";
						InputRecord.processortoken      = "";
						InputRecord.routingnumber       = "";
						InputRecord.accountnumber       = "";
						InputRecord.checknumber         = "";
						InputRecord.checktype           = "";
						InputRecord.dateofbirth         = "";
						InputRecord.ssn                 = "";
						InputRecord.dlnumber            = "";
						InputRecord.dlstate             = "";
						InputRecord.po                  = "";
						InputRecord.salestax            = "";
						InputRecord.salestaxtype        = "";
						InputRecord.recurring           = "";
						InputRecord.use_pooled          = "";

						for (i = 0; i < flds.Length; i++)
                        {
							if (flds != null)
                            {
								temp = flds[i];
							}
							switch (i)
                            {
								case 0:
									InputRecord.recordid = temp;
									break;
								case 1:
									InputRecord.SiteID = temp;
									break;
								case 2:
									InputRecord.first_name = temp;
									break;
								case 3:
									InputRecord.last_name = temp;
									break;
								case 4:
									InputRecord.address = temp;
									break;
								case 5:
									InputRecord.city = temp;
									break;
								case 6:
									InputRecord.state = temp;
									break;
								case 7:
									InputRecord.zip = temp;
									break;
								case 8:
									InputRecord.country = temp;
									break;
								case 9:
									InputRecord.phone = temp;
									break;
								case 10:
									InputRecord.email = temp;
									break;
								case 11:
									InputRecord.username = temp;
									break;
								case 12:
									InputRecord.client_transref = temp;
									break;
								case 13:
									InputRecord.seccode = temp;
									break;
								case 14:
									// The type is upper-cased, so sale and SALE count the same in
									// the totals.
									InputRecord.transtype = temp.ToUpper();
									break;
								case 15:
									// DecimalOption "0" reads an amount with no point as cents:
									// "1234" gives "12.34", and short values are padded first, so
									// "5" becomes "0005" and then "00.05". Any other option reads
									// it as whole units: "1234" gives "1234.00". An amount that
									// already has a point is kept as given.
									InputRecord.amount = temp;
									if (cConfiguration.DecimalOption == "0")
                                    {
                                        string strTemp = temp;
                                        if (strTemp.IndexOf(".") == -1)
										{
											if (!(strTemp.Length > 2))
                                            {
                                                strTemp = "000" + strTemp;
                                            }
											InputRecord.amount = slimcd_batch.VB6Left(strTemp, strTemp.Length - 2) + "." + slimcd_batch.VB6Right(strTemp, 2);
                                        }
									}
                                    else
                                    {
										string strTemp = temp;
										if (strTemp.IndexOf(".") == -1)
                                        {
											InputRecord.amount = strTemp + ".00";
										}
                                    }
									InputRecord.amount = string.Format(string.Format("{0:0.00}", InputRecord.amount));
									break;
								case 16:
									InputRecord.gateid = temp;
									break;
								case 17:
									InputRecord.processortoken = temp;
									break;
								case 18:
									InputRecord.routingnumber = temp;
									break;
								case 19:
									InputRecord.accountnumber = temp;
									break;
								case 20:
									InputRecord.checknumber = temp;
									break;
								case 21:
									InputRecord.checktype = temp;
									break;
								case 22:
									InputRecord.dateofbirth = temp;
									break;
								case 23:
									InputRecord.ssn = temp;
									break;
								case 24:
									InputRecord.dlnumber = temp;
									break;
								case 25:
									InputRecord.dlstate = temp;
									break;
								case 26:
									InputRecord.po = temp;
									break;
								case 27:
									// Sales tax follows the same rules as amount, except that an
									// empty value stays empty.
									InputRecord.salestax = temp;
									if (temp != "")
                                    {
										if (cConfiguration.DecimalOption == "0")
                                        {
											var strTemp = temp;
											if (strTemp.IndexOf(".") == -1)
                                            {
												if (!(strTemp.Length > 2))
                                                {
                                                    strTemp = "000" + strTemp;
                                                }
												InputRecord.salestax = slimcd_batch.VB6Left(strTemp, strTemp.Length - 2) + "." + slimcd_batch.VB6Right(strTemp, 2);
                                            }
                                        }
                                        else
                                        {
											var strTemp = temp;
											if (strTemp.IndexOf(".") == -1)
											{
												InputRecord.salestax = strTemp + ".00";
                                            }
                                        }
                                    }
									InputRecord.salestax = string.Format(string.Format("{0:0.00}", InputRecord.salestax));
									break;
								case 28:
									InputRecord.salestaxtype = temp;
									break;
								case 29:
									InputRecord.recurring = temp;
									break;
								case 30:
									InputRecord.use_pooled = temp;
									break;
							} // switch (i)
						} // for (i = 0; i < flds.Length; i++)

						transtype = InputRecord.transtype;
						// LOAD always posts 0.00, whatever amount the file holds.
						if (transtype == "LOAD")
                        {
							InputRecord.amount = "0.00";
						}

						OutputRecord.recordid           = InputRecord.recordid;
						OutputRecord.gateid             = "0";
						// Until a reply arrives, last4 holds the last four characters of the
						// account number. A reply with enough fields overwrites it.
						OutputRecord.last4              = slimcd_batch.VB6Right(InputRecord.accountnumber, 4);
						OutputRecord.approved           = "U";
						OutputRecord.authcode           = "";
						OutputRecord.declinereason      = "";
						OutputRecord.client_transref    = InputRecord.client_transref;
						OutputRecord.processortoken     = "";

						if (transtype != "")
                        {
							int siteid_found = 0;
							// A SiteID other than the current one is looked up in siteid_list. On
							// a match, slimcd_batch's SiteID and PriceID switch to it and stay
							// switched for later records and after the run.
							if (InputRecord.SiteID == slimcd_batch.SiteID)
                            {
								siteid_found = 1;
							}
                            else
                            {
								for (i = 0; i < slimcd_batch.siteid_list.Count; i++)
                                {
									if (InputRecord.SiteID == slimcd_batch.siteid_list[i])
                                    {
										slimcd_batch.SiteID = InputRecord.SiteID;
										slimcd_batch.PriceID = slimcd_batch.priceid_list[i];
										siteid_found = 1;
										break;
									}
								}
							}
							// No post is made for an unknown site. The record counts as error E
							// with fixed text in out1, and the message box appears only when
							// autoscan is "0", so an unattended scan does not stop on it.
							if (siteid_found == 0)
                            {
								OutputRecord.approved = "E";
								OutputRecord.declinereason = "SiteID not found";
								out1 = "\"E*SITE_NOT_FOUND\",\"XXX\",\"0\",\"0\"";
								if (autoscan == "0")
                                {
									MessageBox.Show("Site not found:" + InputRecord.SiteID);
								}
							}
                            else
                            {
								out1 = PostSlimCDACHData(InputRecord, OutputRecord);
							}
							// One of Y, N, E or U; a B reply has already become Y.
							approved = OutputRecord.approved;
							invoice = InputRecord.client_transref;
							amount = InputRecord.amount;
							accountnumber = InputRecord.accountnumber;
							// With no account number, the gateway id is shown as T plus the id,
							// which accountxx leaves unmasked.
							if (accountnumber == "" && InputRecord.gateid != "")
                            {
								accountnumber = "T" + InputRecord.gateid;
							}
							clerk = InputRecord.username;
							address = InputRecord.address;
							zip = InputRecord.address;
							SlimID = OutputRecord.gateid;
							authcode = OutputRecord.authcode;
							// For any record that is not approved, the authcode column shows the
							// decline or error reason.
							if (approved != "Y")
                            {
								authcode = OutputRecord.declinereason;
							}
						}
					}

					// An empty transtype falls to the else branch and is logged as an unsupported
					// type.
					if (transtype != "")
                    {
						string reportaccount = "";
						if (answerlayout == "Y" || answerlayout == "B")
                        {
							answerStream.WriteLine(out2);
						}
                        else if (answerlayout == "L")
                        {
							answerStream.WriteLine("\"" + curdate + "\",\"" + curtime + "\"," + out2);
						}
                        else if (answerlayout == "S" || answerlayout == "SL")
                        {
							if (approved == "Y" || approved == "B")
                            {
								errmsg = "";
							}
                            else
                            {
								errmsg = authcode;
								authcode = "";
							}

							if (answerlayout == "S")
                            {
								answerStream.WriteLine(lines[n] + ",\"" + SlimID + "\",\"" + approved + "\",\"" + authcode + "\",\"" + errmsg + "\",\"" + AVS + "\",\"" + cvv2reply + "\"");
							}
                            else if (answerlayout == "SL")
                            {

								answerStream.WriteLine(lines[n] + ",\"" + SlimID + "\",\"" + approved + "\",\"" + authcode + "\",\"" + errmsg + "\",\"" + AVS + "\",\"" + cvv2reply + "\",\"" + curdate + "\",\"" + curtime + "\"");
							}


							if (approved != "Y" && approved != "B")
                            {
								authcode = errmsg;
								errmsg = "";
							}

						}
                        else if (answerlayout == "E")
                        {
							// Pipes are removed from the free-text fields so every row keeps
							// exactly eight fields, e.g. 12|34567|6789|Y|123456||INV1|.
							answerStream.WriteLine(
								OutputRecord.recordid +
								"|" +
								OutputRecord.gateid +
								"|" +
								OutputRecord.last4 +
								"|" +
								OutputRecord.approved +
								"|" +
								OutputRecord.authcode.Replace("|", "") +
								"|" +
								OutputRecord.declinereason.Replace("|", "") +
								"|" +
								OutputRecord.client_transref.Replace("|", "") +
								"|" +
								OutputRecord.processortoken.Replace("|", "")
							);
						}

						if (approved == "Y" || approved == "B")
                        {
							charge_cnt++;
						}
						// The input account number is preferred, then the reply's last4, then the
						// T-prefixed gateway id; format_report masks whichever is used.
						reportaccount = InputRecord.accountnumber;
						if (string.IsNullOrEmpty(reportaccount))
                        {
							reportaccount = OutputRecord.last4;
							if (reportaccount == "")
                            {
								reportaccount = accountnumber;
							}
                        }

						out3 = format_report(InputRecord.recordid, InputRecord.client_transref, transtype, amount, reportaccount, SlimID, authcode);

						// SALE, OFFLINE, FORCE and OFFLINEFORCE count as sales, CREDIT and VOID as
						// refunds, and anything else as other. Only a status of Y counts as
						// approved, so U and E fall into the declined totals.
						if (transtype.ToUpper() == "SALE" || transtype.ToUpper() == "OFFLINE" || transtype.ToUpper() == "FORCE" || transtype.ToUpper() == "OFFLINEFORCE")
                        {
							// The 0 prefix gives SafeDouble "0" for an empty amount and "012.34"
							// for "12.34", which is the same value.
							sales_attempted_total += slimcd_batch.SafeDouble("0" + amount);
							sales_attempted_cnt++;
							if (approved == "Y")
                            {
								sales_approved_total += slimcd_batch.SafeDouble("0" + amount);
								sales_approved_cnt++;
								total += slimcd_batch.SafeDouble("0" + amount);
							}
                            else
                            {
								sales_declined_total += slimcd_batch.SafeDouble("0" + amount);
								sales_declined_cnt++;
							}
						}
                        else if (transtype.ToUpper() == "CREDIT" || transtype.ToUpper() == "VOID")
                        {
							credits_total += slimcd_batch.SafeDouble("0" + amount);
							credit_cnt++;
							if (approved == "Y")
                            {
								credits_approved_total += slimcd_batch.SafeDouble("0" + amount);
								credits_approved_cnt++;
							}
                            else
                            {
								credits_declined_total += slimcd_batch.SafeDouble("0" + amount);
								credits_declined_cnt++;
							}
						}
                        else
                        {
							other_total += slimcd_batch.SafeDouble("0" + amount);
							other_cnt++;
						}
						// Each record adds its line and the raw reply to the text box. Past 65535
						// characters only the last 65535 are kept, so the oldest records scroll
						// out.
						data = REQ.Text + line + "\r\n" + out1 + "\r\n";

						if (data.Length > 65535)
                        {
							REQ.Text = slimcd_batch.VB6Right(data, 65535);
						}
                        else
                        {
							REQ.Text = data;
						}
						REQ.SelectAll();

						// Approved rows and all others are held apart for the two listings at the
						// end, while the run log gets every row in input order.
						if (approved == "Y")
                        {
							if (reportbody != "") reportbody += "\r\n";
							reportbody += out3;
						}
                        else
						{
							if (reportbody_decline != "") reportbody_decline += "\r\n";
							reportbody_decline += out3;
						}
						if (mode > 0)
                        {
							reportStream.WriteLine("| " + approved + " " + out3);
						}
					} // if transcode <> ""
					else
                {
						// The line number in errors counts from 1 over the non-empty lines, since
						// blank lines were dropped by the split.
						if (autoscan == "0")
                        {
							MessageBox.Show("Unsupported transaction type:" + transtype);
						}
						if (answerlayout == "Y" || answerlayout == "B")
                        {
							answerStream.WriteLine("\"N\"");
						}
                        else if (answerlayout == "L")
                        {
							answerStream.WriteLine("\"" + curdate + "\",\"" + curtime + "\",\"N\"");
						}
                        else if (answerlayout == "S")
                        {
							answerStream.WriteLine(lines[n] + ",\"" + 0.ToString() + "\",\"N\",\"\",\"" + "Unsupported transaction type:" + transtype + "\",\"", (object)"\"\"");
						}
                        else if (answerlayout == "SL")
                        {
							answerStream.WriteLine(lines[n] + ",\"" + 0.ToString() + "\",\"N\",\"\",\"" + "Unsupported transaction type:" + transtype + "\",\"\",\"\",\"" + curdate + "\",\"" + curtime + "\"");
						}
						if (errors != "") errors += "\r\n";
						errors = errors + "Unsupported transaction, line " + (n + 1).ToString() + ", type:" + transtype;
						if (mode > 0)
                        {
							reportStream.WriteLine("| E " + format_report(InputRecord.recordid, InputRecord.client_transref, transtype, amount, InputRecord.accountnumber, SlimID, "Error: Unsupported"));
						}
					}
				} // if len>0

                // DoEvents after each line keeps the form responsive during the waits between
                // posts and lets clicks and timer ticks run; Timer1_Tick skips any tick while the
                // Stop button is disabled.
                if (AmRunning)
                {
					Application.DoEvents();
                }
                else
                {
					break;
                }

				continue;
            }

			lblStatus.Text = "Done!   -  " + loopCount.ToString() + " records processed.";
            AmRunning = false;
			// The temporary file is closed first, then the old .ANS is deleted so File.Move can
			// put the new one in its place.
			if (answerlayout != "")
            {
				answerStream.Close();
				DeleteFile(answerfile);
				File.Move(answerfile_tmp, answerfile);
            }
			// After the run log come the errors (if any), the declined listing, the approved
			// listing and the totals.
			if (mode > 0)
            {
				reportStream.WriteLine("|---" + dashes);
				if (errors != "")
                {
					reportStream.WriteLine("");
					reportStream.WriteLine("");
					reportStream.WriteLine("** Error Information **");
					reportStream.WriteLine(errors);
				}
				reportStream.WriteLine("");
				reportStream.WriteLine("");
				reportStream.WriteLine("** Declined Listing **");
				reportStream.WriteLine(dashes);
				reportStream.WriteLine(titleline);
				reportStream.WriteLine(dashes);
				if (reportbody_decline != "")
                {
					reportStream.WriteLine(reportbody_decline);
				}
				reportStream.WriteLine(dashes);
				reportStream.WriteLine("");
				
				reportStream.WriteLine("");
				reportStream.WriteLine("** Approved Listing **");
				reportStream.WriteLine(dashes);
				reportStream.WriteLine(titleline);
				reportStream.WriteLine(dashes);
				if (reportbody != "")
                {
					reportStream.WriteLine(reportbody);
				}
				reportStream.WriteLine(dashes);
				reportStream.WriteLine("");
				reportStream.WriteLine("");				
				
				reportStream.WriteLine("** Processing Totals **");
				
				reportStream.WriteLine("");
				reportStream.WriteLine("  Total Attempted Sales: " + sales_attempted_cnt.ToString().PadLeft(5) + "  For: " + sales_attempted_total.ToString("C"));
				reportStream.WriteLine("Total Attempted Refunds: " + credit_cnt.ToString().PadLeft(5) + "  For: " + credits_total.ToString("C"));
				reportStream.WriteLine("");
				reportStream.WriteLine("         Approved Sales: " + sales_approved_cnt.ToString().PadLeft(5) + "  For: " + sales_approved_total.ToString("C"));
				reportStream.WriteLine("       Approved Refunds: " + credits_approved_cnt.ToString().PadLeft(5) + "  For: " + credits_approved_total.ToString("C"));
				// Net Approved subtracts approved refunds from approved sales: 3 sales for 100 and
				// 1 refund for 20 show 4 for 80, in the current culture's currency format.
				reportStream.WriteLine("           Net Approved: " + (sales_approved_cnt + credits_approved_cnt).ToString().PadLeft(5) + "  For: " + (sales_approved_total - credits_approved_total).ToString("C"));
				reportStream.WriteLine("");
				reportStream.WriteLine("         Declined Sales: " + sales_declined_cnt.ToString().PadLeft(5) + "  For: " + sales_declined_total.ToString("C"));
				reportStream.WriteLine("       Declined Refunds: " + credits_declined_cnt.ToString().PadLeft(5) + "  For: " + credits_declined_total.ToString("C"));
				reportStream.WriteLine("");
				reportStream.WriteLine("     Other Transactions: " + other_cnt.ToString().PadLeft(5) + "  For: " + other_total.ToString("C"));
				reportStream.WriteLine("");

				// The writer is closed before the report is opened, so the whole file is on disk.
				reportStream.Close();
				errors = "notepad " + reportbodyfile;
				if (mode > 1)
                {
					// Only modes above 1 open the report in notepad.exe; the manual path doubles
					// ReportOption to reach this.
					System.Diagnostics.Process.Start("notepad.exe", reportbodyfile);
				}
			}
            REQ.Enabled = true;
			Cursor.Current = Cursors.Default;
		}



#region "Windows Designer Generated Code"

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.sbStatusBar = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.Timer1 = new System.Windows.Forms.Timer(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnProcessBatch = new System.Windows.Forms.Button();
            this.btnStopScan = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnOpenFile = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.REQ = new System.Windows.Forms.TextBox();
            this.sbStatusBar.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // sbStatusBar
            // 
            this.sbStatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolStripStatusLabel1 });
            this.sbStatusBar.Location = new System.Drawing.Point(0, 491);
            this.sbStatusBar.Name = "sbStatusBar";
            this.sbStatusBar.Size = new System.Drawing.Size(544, 22);
            this.sbStatusBar.TabIndex = 0;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
            // 
            // Timer1
            // 
            this.Timer1.Interval = 3000;
            this.Timer1.Tick += new System.EventHandler(this.Timer1_Tick);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.lblStatus);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 451);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(544, 40);
            this.panel1.TabIndex = 7;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnProcessBatch);
            this.panel4.Controls.Add(this.btnStopScan);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel4.Location = new System.Drawing.Point(422, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(122, 40);
            this.panel4.TabIndex = 8;
            // 
            // btnProcessBatch
            // 
            this.btnProcessBatch.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnProcessBatch.Location = new System.Drawing.Point(8, 7);
            this.btnProcessBatch.Name = "btnProcessBatch";
            this.btnProcessBatch.Size = new System.Drawing.Size(87, 23);
            this.btnProcessBatch.TabIndex = 8;
            this.btnProcessBatch.Text = "Process Batch";
            this.btnProcessBatch.UseVisualStyleBackColor = true;
            this.btnProcessBatch.Click += new System.EventHandler(this.btnProcessBatch_Click);
            //     
            // btnStopScan
            //
            this.btnStopScan.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnStopScan.Location = new System.Drawing.Point(7, 7);
            this.btnStopScan.Name = "btnStopScan";
            this.btnStopScan.Size = new System.Drawing.Size(87, 23);
            this.btnStopScan.TabIndex = 7;
            this.btnStopScan.Text = "&Stop Scanning";
            this.btnStopScan.UseVisualStyleBackColor = true;
            this.btnStopScan.Click += new System.EventHandler(this.btnStopScan_Click);
            // 
            // lblStatus
            //
            this.lblStatus.Location = new System.Drawing.Point(11, 7);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(405, 21);
            this.lblStatus.TabIndex = 7;
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnOpenFile);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(544, 37);
            this.panel2.TabIndex = 8;
            // 
            // btnOpenFile
            // 
            this.btnOpenFile.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnOpenFile.Location = new System.Drawing.Point(8, 8);
            this.btnOpenFile.Name = "btnOpenFile";
            this.btnOpenFile.Size = new System.Drawing.Size(87, 23);
            this.btnOpenFile.TabIndex = 7;
            this.btnOpenFile.Text = "&Open File";
            this.btnOpenFile.UseVisualStyleBackColor = true;
            this.btnOpenFile.Click += new System.EventHandler(this.btnOpenFile_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.REQ);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 37);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(8);
            this.panel3.Size = new System.Drawing.Size(544, 414);
            this.panel3.TabIndex = 9;
            // 
            // REQ
            // 
            this.REQ.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.REQ.Dock = System.Windows.Forms.DockStyle.Fill;
            this.REQ.Location = new System.Drawing.Point(8, 8);
            this.REQ.Margin = new System.Windows.Forms.Padding(8);
            this.REQ.Multiline = true;
            this.REQ.Name = "REQ";
            this.REQ.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.REQ.Size = new System.Drawing.Size(528, 398);
            this.REQ.TabIndex = 3;
            // 
            // frmImport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(544, 513);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.sbStatusBar);
            this.Name = "frmImport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SLIM CD ACH Batch Processing";
            this.sbStatusBar.ResumeLayout(false);
            this.sbStatusBar.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
