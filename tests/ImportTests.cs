/*
 * Drives the import screen end to end against the local gateway server. Each test builds
 * pipe-delimited records with Rec and hands them to frmImport, either by clicking its buttons or
 * by calling its private members through reflection. It then checks the .ANS and .RPT files
 * written beside the input, the message boxes shown, and the transactions the gateway recorded. A
 * record is matched to its gateway transaction by a unique client_transref from Ref, looked up
 * with Posted. Each test runs App.Settings, App.SignIn and App.WaitFor<frmImport> in that order
 * and ends with App.Close. slimcd_batch.SiteID and the cConfiguration values are static, so what
 * one step sets is seen by the form in the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ValsaTro.Tests
{
    public class ImportTests
    {
        // One pipe-delimited record: 0 recordid, 1 site, 11 clerk, 12 client_transref, 13 seccode,
        // 14 type, 15 amount, 18 routing number, 19 account number, 20 check number.
        static string Rec(string id, string site, string type, string amount, string reference)
        {
            // Twenty-one empty fields, so every index up to 20 exists. The fixed routing number
            // 123456780 passes the gateway's ABA check: 1·3+2·7+3·1+4·3+5·7+6·1+7·3+8·7+0·1 = 150,
            // and 150 is divisible by 10. The account 000123456789 has twelve digits and last four
            // 6789.
            string[] f = Enumerable.Repeat("", 21).ToArray();
            f[0] = id; f[1] = site; f[2] = "Pat"; f[3] = "Doe"; f[11] = "clerk1"; f[12] = reference;
            f[13] = "PPD"; f[14] = type; f[15] = amount; f[18] = "123456780"; f[19] = "000123456789"; f[20] = "1001";
            return string.Join("|", f);
        }

        /// <summary>
        /// A fresh reference for each record, so the SingleOrDefault in Posted finds at most one
        /// match; two transactions with the same reference would make it throw.
        /// </summary>
        static string Ref() { return "J" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper(); }

        static string NewDir()
        {
            // A new folder for each call, so the .ANS, .RPT and .REQ files of different runs never
            // share a directory.
            string dir = Path.Combine(App.Work, "IMP" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper());
            Directory.CreateDirectory(dir);
            return dir;
        }

        static global::Gateway.Transaction Posted(string reference)
        {
            // Null when the record never reached the gateway, as for a site that is not listed.
            return App.Gateway.Transactions.SingleOrDefault(t => t.clienttransref == reference);
        }

        // The file choice the Open File click makes. Mono's Open dialog, driven from a test,
        // hangs on its Open button when it starts in a busy shared folder (its last folder is
        // kept in ~/.mono), so the chosen file is set as the click's handler sets it, and the
        // handler's switch to manual mode is run.
        static void OpenFile(frmImport frm, string file)
        {
            Set(frm, "Data", App.Call(frm, "ReadFileText", file));
            Set(frm, "Filename", file);
            Set(frm, "autoscan", "0");
            App.Call(frm, "SetButtons");
            frm.btnProcessBatch.Enabled = true;
        }

        static void Set(frmImport frm, string field, object value)
        {
            // GetField gives null for a name that does not exist, so renaming one of these private
            // fields in frmImport makes this line throw a NullReferenceException.
            typeof(frmImport).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(frm, value);
        }

        // Runs ProcessData without report (mode 0) on the records, answering any message box;
        // returns the .ANS lines, or null when there is no .ANS file.
        static string[] Process(frmImport frm, params string[] records)
        {
            // ChangeExtension keeps the folder, so the answer file looked for below is RULES.ANS
            // beside this file.
            string file = Path.Combine(NewDir(), "RULES.REQ");
            string data = string.Join("\r\n", records) + "\r\n";
            File.WriteAllText(file, data);
            Set(frm, "Data", data);
            App.Dialogs(() => App.Call(frm, "ProcessData", file, 0));
            string ans = Path.ChangeExtension(file, ".ANS");
            // Returning null, rather than an empty array, lets a caller assert that no answer file
            // was written at all.
            return File.Exists(ans) ? File.ReadAllLines(ans) : null;
        }

        static string Between(string text, string from, string to)
        {
            // Uses the first occurrence of each marker. The result starts at from and stops just
            // before to, and the assert fails unless both are found with from first.
            int a = text.IndexOf(from), b = text.IndexOf(to);
            Assert.True(a >= 0 && b > a, from + " before " + to);
            return text.Substring(a, b - a);
        }

        [Fact]
        public void Batch_by_hand_answers_each_record_writes_the_report_and_offers_to_delete()
        {
            App.Settings();
            frmMain main = App.SignIn();
            frmImport frm = App.WaitFor<frmImport>(main);
            // The default sign-in leaves site 2001 chosen.
            Assert.Equal("2001", slimcd_batch.SiteID);
            string[] r = { Ref(), Ref(), Ref(), Ref(), Ref() };
            string file = Path.Combine(NewDir(), "BATCH.REQ");
            File.WriteAllText(file, string.Join("\r\n",
                Rec("1", "2001", "SALE", "25.00", r[0]),           // approved
                Rec("2", "2001", "SALE", "12000.00", r[1]),        // over the limit: DECLINED:XX
                Rec("3", "2999", "SALE", "5.00", r[2]),            // unknown site
                Rec("4", "2003", "SALE", "5.00", r[3]),            // last listed site
                Rec("5", "2001", "", "5.00", r[4])) + "\r\n");     // no type
            OpenFile(frm, file);

            List<string> status = new List<string>();
            // The handler runs once per dialog. It records the status label at that moment and
            // answers Yes, and the Yes to the delete prompt is what removes the input file.
            List<string> texts = App.Dialogs(() => frm.btnProcessBatch.PerformClick(), f =>
            {
                status.Add(frm.lblStatus.Text);
                f.DialogResult = DialogResult.Yes;
            });

            // The report opens in the notepad stand-in without throwing, then the delete prompt comes.
            Assert.Equal(new[] { "Site not found:2999", "Unsupported transaction type:", "Delete \"" + file + "\"?" }, texts);
            // One status is captured per dialog in the same order. "Processing 3 of 5" is shown at
            // the site-not-found box, "Processing 5 of 5" at the unsupported-type box, and "Done!"
            // at the delete prompt.
            Assert.Equal(new[] { "Processing 3 of 5", "Processing 5 of 5", "Done!   -  5 records processed." }, status);
            Assert.False(File.Exists(file));
            Assert.Contains("E*SITE_NOT_FOUND", ((TextBox)App.Get(frm, "REQ")).Text);

            string[][] ans = File.ReadAllLines(Path.ChangeExtension(file, ".ANS")).Select(l => l.Split('|')).ToArray();
            // Record 5, which has no type, gets no answer line, so four lines remain.
            Assert.Equal(4, ans.Length);
            Assert.All(ans, a => Assert.Equal(8, a.Length));
            // The answer fields are record id, gateid, last four, result, authcode, decline
            // reason, reference and token. The authcode is the gateway's YA00000XX code without
            // its leading Y and trailing XX.
            Assert.Equal(new[] { "1", Posted(r[0]).gateid.ToString(), "6789", "Y", "A" + (Posted(r[0]).gateid % 100000).ToString("D5"), "", r[0], Posted(r[0]).token }, ans[0]);
            // The gateway gives declines a gateid too, and the decline reason is expected as plain
            // DECLINED rather than DECLINED:XX.
            Assert.Equal(new[] { "2", Posted(r[1]).gateid.ToString(), "6789", "N", "", "DECLINED", r[1], "" }, ans[1]);
            // Record 3 was never posted, so its gateid is 0 and its result is E.
            Assert.Equal(new[] { "3", "0", "6789", "E", "", "SiteID not found", r[2], "" }, ans[2]);
            // Record 4 is approved under site 2003 although site 2001 was chosen at sign-in.
            Assert.Equal(new[] { "4", "Y", r[3] }, new[] { ans[3][0], ans[3][3], ans[3][6] });

            string rpt = File.ReadAllText(Path.ChangeExtension(file, ".RPT"));
            string log = Between(rpt, "** Run Log for Each Transaction **", "** Error Information **");
            Assert.All(r.Take(4), x => Assert.Contains(x, log));
            Assert.Contains("Unsupported transaction, line 5, type:", rpt);
            string declined = Between(rpt, "** Declined Listing **", "** Approved Listing **");
            string approved = Between(rpt, "** Approved Listing **", "** Processing Totals **");
            // The unknown-site record is listed with the declines.
            Assert.True(declined.Contains(r[1]) && declined.Contains(r[2]) && !declined.Contains(r[0]) && !declined.Contains(r[3]));
            Assert.True(approved.Contains(r[0]) && approved.Contains(r[3]) && !approved.Contains(r[1]) && !approved.Contains(r[2]));
            // Four attempted sales: records 1 and 4 approved, records 2 and 3 declined; record 5
            // is not counted.
            Assert.Contains("Total Attempted Sales:     4", rpt);
            Assert.Contains("Approved Sales:     2", rpt);
            Assert.Contains("Declined Sales:     2", rpt);
            App.Close(main);
        }

        [Fact]
        public void Folder_scan_answers_and_removes_each_REQ_file_until_stopped()
        {
            string dir = NewDir();
            string[] r = { Ref(), Ref(), Ref() };
            // Five records at a second each: a file takes longer than the 3 s timer.
            Func<string, string> five = first => string.Join("\r\n", Enumerable.Range(1, 5).Select(n => Rec(n.ToString(), "2001", "SALE", "10.00", n == 1 ? first : Ref()))) + "\r\n";
            File.WriteAllText(Path.Combine(dir, "A.REQ"), five(r[0]));
            // A lower-case name checks that .req is matched regardless of case. On a
            // case-sensitive file system, done("B") still expects the report to be named B.RPT.
            File.WriteAllText(Path.Combine(dir, "b.req"), five(r[1]));
            // Scanning is switched on in Options over a manual session.
            App.Settings();
            frmMain main = App.SignIn();
            frmDlgOptions options = ScreenTests.Options(main);
            options.cmbAutoScan.SelectedIndex = 1;
            options.txtReqPath.Text = dir;
            options.txtTransactionDelay.Text = "1";
            options.btnOK.PerformClick();
            frmImport frm = App.WaitFor<frmImport>(main);
            // A file counts as done when its report exists and no .REQ in either case and no .HLD
            // remains.
            Func<string, bool> done = name => File.Exists(Path.Combine(dir, name + ".RPT")) && !File.Exists(Path.Combine(dir, name + ".REQ"))
                && !File.Exists(Path.Combine(dir, name.ToLower() + ".req")) && !File.Exists(Path.Combine(dir, name + ".HLD"));

            // Windows delivers the scan timer's tick again inside ProcessData's DoEvents, which
            // Mono holds back for the same timer: one such tick is sent by hand during the pass.
            Timer again = new Timer { Interval = 5000 };
            again.Tick += (s, e) => { again.Stop(); App.Call(frm, "Timer1_Tick", frm, EventArgs.Empty); };
            again.Start();
            // No message box may appear while scanning, and both files must be finished within 30
            // s.
            Assert.Empty(App.Dialogs(() => App.Pump(() => done("A") && done("B"), 30000)));
            again.Dispose();
            foreach (string[] x in new[] { new[] { "A", r[0] }, new[] { "B", r[1] } })
            {
                Assert.True(done(x[0]), x[0]);
                string[] ans = File.ReadAllLines(Path.Combine(dir, x[0] + ".ANS"));
                Assert.Equal(new[] { "1", x[1] }, new[] { ans[0].Split('|')[0], ans[0].Split('|')[6] });
                // Field 3 of each answer line is the result.
                Assert.Equal(new[] { "Y", "Y", "Y", "Y", "Y" }, ans.Select(l => l.Split('|')[3]));   // each file whole: passes do not nest
                Assert.Contains(x[1], Between(File.ReadAllText(Path.Combine(dir, x[0] + ".RPT")), "** Approved Listing **", "** Processing Totals **"));
            }

            // Stop Scanning leaves a new file alone; Begin Scanning picks it up.
            frm.btnStopScan.PerformClick();
            Assert.Equal("Begin Scanning", frm.btnProcessBatch.Text);
            File.WriteAllText(Path.Combine(dir, "C.REQ"), Rec("1", "2001", "SALE", "12.00", r[2]) + "\r\n");
            // Pumps for 4 s, longer than the 3 s scan timer, so a scan still running would have
            // taken C.REQ.
            App.Pump(() => false, 4000);
            Assert.True(File.Exists(Path.Combine(dir, "C.REQ")));
            Assert.True(frm.btnProcessBatch.Enabled, "Begin Scanning is disabled");
            frm.btnProcessBatch.PerformClick();
            App.Dialogs(() => App.Pump(() => done("C"), 8000));
            Assert.True(done("C"));

            // Opening a file by hand after a stop goes back to manual mode and its button text.
            frm.btnStopScan.PerformClick();
            // Any file serves here; OpenFile sets autoscan to "0".
            OpenFile(frm, Path.Combine(dir, "C.ANS"));
            Assert.Equal("Process Batch", frm.btnProcessBatch.Text);
            App.Close(main);
        }

        [Fact]
        public void Process_Batch_refuses_without_a_site_or_an_output_option()
        {
            App.Settings();
            frmMain main = App.SignIn("nosite", "nosite123");   // default site -1: "None" is chosen
            frmImport frm = App.WaitFor<frmImport>(main);
            string file = Path.Combine(NewDir(), "NOPE.REQ");
            File.WriteAllText(file, Rec("1", "3001", "SALE", "5.00", Ref()) + "\r\n");
            OpenFile(frm, file);
            // This is the only dialog, so nothing is processed or deleted without a site.
            Assert.Equal(new[] { "Please select a Site ID to use" }, App.Dialogs(() => frm.btnProcessBatch.PerformClick()));

            ((ContextMenuStrip)App.Get(main, "mnuSites")).Items["Harbor Shop"].PerformClick();
            Assert.Equal("3001", slimcd_batch.SiteID);
            // With OutputFormat "2" the test expects the output-option message, then the delete
            // prompt, which is answered No.
            cConfiguration.OutputFormat = "2";
            List<string> texts = App.Dialogs(() => frm.btnProcessBatch.PerformClick(), f => f.DialogResult = DialogResult.No);
            Assert.Equal(new[] { "Please select an output option.", "Delete \"" + file + "\"?" }, texts);
            // Only the input remains: no .ANS or .RPT was written, and the No kept the file.
            Assert.Equal(new[] { "NOPE.REQ" }, Directory.GetFiles(Path.GetDirectoryName(file)).Select(Path.GetFileName));
            App.Close(main);
        }

        [Fact]
        public void Reply_parsing_fills_the_answer_record()
        {
            App.Settings();
            frmMain main = App.SignIn();
            frmImport frm = App.WaitFor<frmImport>(main);
            // One instance is reused for every parse. Since the later expectations have empty
            // fields that an earlier reply had filled, this also checks that each parse clears
            // what the previous one set.
            object o = Activator.CreateInstance(typeof(frmImport).GetNestedType("SLIMCD_ACHOutput", BindingFlags.NonPublic), true);
            Func<string, string> parse = reply =>
            {
                string ret = (string)App.Call(frm, "parse_results_batchformat", reply, o);
                // Joined as: return value, approved, gateid, last4, authcode, declinereason,
                // processortoken.
                return string.Join("|", new[] { ret }.Concat(new[] { "approved", "gateid", "last4", "authcode", "declinereason", "processortoken" }.Select(n => (string)App.Get(o, n))));
            };

            // "YA00007XX" yields authcode A00007, and the last four and token are taken from
            // fields 7 and 11.
            Assert.Equal("Y|Y|100007|6789|A00007||PTK1", parse("\"YA00007XX\",\"SALE\",\"100007\",\"25.00\",\"2001\",\"R\",\"1001\",\"6789\",\"123456780\",\"2026-01-01 10:00:00\",\"ACH\",\"PTK1\""));
            Assert.Equal("N|N|100008|6789||DECLINED|", parse("\"NDECLINED:XX\",\"SALE\",\"100008\",\"12000.00\",\"2001\",\"R\",\"1001\",\"6789\",\"123456780\",\"2026-01-01 10:00:00\",\"ACH\",\"\""));
            // A three-field reply has no field 7, so last4 stays empty, while the reason after N
            // is kept as it is.
            Assert.Equal("N|N|100009|||INVALID ROUTING NUMBER|", parse("\"NINVALID ROUTING NUMBER\",\"SALE\",\"100009\""));
            // A bare N gets the reason DECLINED.
            Assert.Equal("N|N|5|||DECLINED|", parse("\"N\",\"SALE\",\"5\""));
            // The -1 gateid of an error reply becomes 0.
            Assert.Equal("E|E|0|||INVALID SITEID|", parse("\"EINVALID SITEID\",\"\",\"-1\",\"\",\"\",\"\",\"\",\"\",\"\",\"\",\"\",\"\""));
            // With fewer than three fields the result is U with reason UNKNOWN, gateid 0, and the
            // raw reply as the return value.
            Assert.Equal("\"YA1XX\",\"SALE\"|U|0|||UNKNOWN|", parse("\"YA1XX\",\"SALE\""));
            Assert.Equal("|U|0|||UNKNOWN|", parse(""));   // no reply at all
            App.Close(main);
        }

        [Fact]
        public void Amounts_follow_DecimalOption_and_LOAD_is_sent_at_zero()
        {
            // With DecimalOption "0", amounts without a point are read as cents.
            App.Settings(() => cConfiguration.DecimalOption = "0");
            frmMain main = App.SignIn();
            frmImport frm = App.WaitFor<frmImport>(main);
            string[] r = { Ref(), Ref(), Ref(), Ref(), Ref(), Ref() };
            Process(frm, Rec("1", "2001", "SALE", "1234", r[0]), Rec("2", "2001", "SALE", "5", r[1]), Rec("3", "2001", "SALE", "7.5", r[2]));
            cConfiguration.DecimalOption = "1";
            string[] ans = Process(frm, Rec("4", "2001", "SALE", "12", r[3]), Rec("5", "2001", "SALE", "3.25", r[4]), Rec("6", "2001", "LOAD", "50", r[5]));

            // Traced: 1234 → 12.34, 5 → 00.05, 7.5 unchanged; then with option "1", 12 → 12.00,
            // 3.25 unchanged, and LOAD 50 → 0.00.
            Assert.Equal(new[] { "12.34", "00.05", "7.5", "12.00", "3.25", "0.00" }, r.Select(x => Posted(x).amount));
            // ans[2] is record 6, the LOAD, from the second batch.
            Assert.Equal("Y", ans[2].Split('|')[3]);   // the gateway takes LOAD only at 0.00
            App.Close(main);
        }

        [Fact]
        public void Records_are_posted_under_their_site_when_it_is_listed()
        {
            App.Settings();
            frmMain main = App.SignIn();
            frmImport frm = App.WaitFor<frmImport>(main);
            string[] r = { Ref(), Ref(), Ref(), Ref() };
            string[] ans = Process(frm, Rec("1", "2001", "SALE", "1.00", r[0]), Rec("2", "2002", "SALE", "1.00", r[1]),
                Rec("3", "2003", "SALE", "1.00", r[2]), Rec("4", "2999", "SALE", "1.00", r[3]));

            // Each record is posted under its own site, not the one chosen at sign-in.
            Assert.Equal(new[] { 2001, 2002, 2003 }, r.Take(3).Select(x => Posted(x).siteid));
            // The unlisted site 2999 never reaches the gateway.
            Assert.Null(Posted(r[3]));
            Assert.Equal(new[] { "Y", "Y", "Y", "E" }, ans.Select(l => l.Split('|')[3]));
            Assert.Equal("SiteID not found", ans[3].Split('|')[5]);
            Assert.Equal(new[] { "2003", "76" }, new[] { slimcd_batch.SiteID, slimcd_batch.PriceID });   // the last match stays chosen

            // With no answer file the records are still posted.
            cConfiguration.OutputFormat = "0";
            string r5 = Ref();
            // Null means no .ANS file, yet Posted below still finds the record.
            Assert.Null(Process(frm, Rec("5", "2001", "SALE", "1.00", r5)));
            Assert.Equal(2001, Posted(r5).siteid);
            App.Close(main);
        }
    }
}
