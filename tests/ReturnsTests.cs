/*
 * Drives the Returns screen from the main window's menu and checks what its OK button does: the
 * lines written to the output file, the messages it shows, and the gate ID and start date it
 * leaves in cConfiguration and the settings file. Each test calls App.Settings and App.SignIn,
 * opens the screen with Open, sets the four boxes with Fill and clicks OK through Ok. Ok returns
 * the messages shown during the click. Each test ends with App.Close, and output files get fresh
 * names under App.Work so tests do not share a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ValsaTro.Tests
{
    public class ReturnsTests
    {
        // Opens Returns from the menu, as the user does.
        static frmReturns Open(frmMain main)
        {
            ((ToolStripMenuItem)App.Get(main, "returnsToolStripMenuItem")).PerformClick();
            // Waits for the frmReturns instance that the main window hosts instead of assuming the
            // click has already produced it.
            return App.WaitFor<frmReturns>(main);
        }

        static TextBox Box(frmReturns r, string name) { return (TextBox)App.Get(r, name); }

        /// <summary>
        /// Sets the boxes by control name in the order start, end, ticket, file, so each test can
        /// restate every input before each OK.
        /// </summary>
        static void Fill(frmReturns r, string start, string end, string ticket, string file)
        {
            Box(r, "txtStartDate").Text = start;
            Box(r, "txtEndDate").Text = end;
            Box(r, "txtTicketNumber").Text = ticket;
            Box(r, "txtOutputFileName").Text = file;
        }

        /// <summary>
        /// Clicks OK inside App.Dialogs and returns the list it gathers, which the tests compare
        /// with the exact message texts they expect.
        /// </summary>
        static List<string> Ok(frmReturns r) { return App.Dialogs(() => ((Button)App.Get(r, "btnOK")).PerformClick()); }

        /// <summary>
        /// Takes the first eight hex digits of a new GUID in "N" form, upper-cased, giving a name
        /// such as RET1A2B3C4D.TXT under App.Work.
        /// </summary>
        static string NewFile() { return Path.Combine(App.Work, "RET" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper() + ".TXT"); }

        [Fact]
        public void Returns_job_writes_each_return_and_prefills_the_next_run()
        {
            App.Settings();
            frmMain main = App.SignIn();
            frmReturns r = Open(main);
            string file = NewFile();
            // The expectations below depend on these inputs: ticket 90001 and the range 1 to 6
            // December yield four records, the last being 90004.
            Fill(r, "2026-12-01", "2026-12-06", "90001", file);

            Assert.Equal(new[] { "Success. 4 record(s) written to " + file }, Ok(r));
            // 90005 belongs to another client's site; 90003's code R98 is not in the table.
            Assert.Equal(new[]
            {
                "1|2001|90001|INV-1001|R|6789|25.00|R01|Insufficient Funds (NSF)|Insufficient Funds – Available balance is not sufficient to cover the dollar amount of the debit entry",
                "2|2002|90002|INV-1002|R|4321|140.50|R02|Account Closed|A previously open account is now closed",
                "3|2001|90003|INV-1003|R|0111|9.99|R98||",
                "4|2003|90004|INV-1004|R|1100|60.00|R03|No Account / Unable to Locate Account|The account number does not correspond to the individual identified in the entry or a valid account.",
            }, File.ReadAllLines(file));
            // The last ticket written becomes the stored gate ID, and the end date becomes the
            // stored start date, both in memory and in the settings file.
            Assert.Equal("90004", cConfiguration.StoredGateID);
            string settings = File.ReadAllText(App.SettingsFile);
            Assert.Contains("<StoredGateID>90004</StoredGateID>", settings);
            Assert.Contains("<StoredStartDate>2026-12-06</StoredStartDate>", settings);

            // Cancel goes back to Import and pre-fills the next run.
            ((Button)App.Get(r, "btnCancel")).PerformClick();
            App.WaitFor<frmImport>(main);
            // The box shows the date through DateTime.ToString under the current culture, so the
            // expected text is built the same way instead of being written out.
            string start = DateTime.Parse("2026-12-06").ToString();
            // The next ticket is one past the stored gate ID (90004 gives 90005), and the output
            // file name is cleared.
            Assert.Equal(new[] { start, "90005", "" }, new[] { Box(r, "txtStartDate").Text, Box(r, "txtTicketNumber").Text, Box(r, "txtOutputFileName").Text });
            App.Close(main);

            // So does the next start, from the settings file.
            main = App.SignIn();
            r = Open(main);
            Assert.Equal(new[] { start, "90005" }, new[] { Box(r, "txtStartDate").Text, Box(r, "txtTicketNumber").Text });
            App.Close(main);
        }

        [Fact]
        public void Returns_checks_the_ticket_keys_the_dates_and_the_output_file()
        {
            App.Settings();
            frmMain main = App.SignIn();
            frmReturns r = Open(main);

            // Keys typed into the ticket box, as the window system delivers them (WM_CHAR).
            TextBox ticket = Box(r, "txtTicketNumber");
            ticket.Text = "";
            // WndProc is protected on TextBox, so reflection reaches it to deliver raw character
            // messages that the form's key handling acts on.
            MethodInfo wndProc = typeof(TextBox).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            // Of 7, a, -, 5, space and X only the digits are kept, leaving 75.
            foreach (char c in "7a-5 X")
                wndProc.Invoke(ticket, new object[] { Message.Create(ticket.Handle, 0x0102, (IntPtr)c, IntPtr.Zero) });
            Assert.Equal("75", ticket.Text);

            string file = NewFile();
            Fill(r, "2026-12-0x", "2026-12-05", "", file);
            // Each OK below shows one validation message and writes nothing; a same-day range (5
            // to 5) fails like a reversed one, so the start must be strictly earlier.
            Assert.Equal(new[] { "Start and end date must be valid dates." }, Ok(r));
            Fill(r, "2026-12-05", "2026-12-05", "", file);
            Assert.Equal(new[] { "Start date must be before end date." }, Ok(r));
            Fill(r, "2026-12-06", "2026-12-01", "", file);
            Assert.Equal(new[] { "Start date must be before end date." }, Ok(r));
            Fill(r, "2026-12-01", "2026-12-06", "", "");
            Assert.Equal(new[] { "You must select an output file name." }, Ok(r));
            Fill(r, "2026-12-01", "2026-12-06", "", Path.Combine(App.Work, "no-such-folder", "R.TXT"));
            Assert.Equal(new[] { "The output file's folder does not exist." }, Ok(r));
            // None of the refused runs created the file or moved the gate ID from 0.
            Assert.False(File.Exists(file));
            Assert.Equal("0", cConfiguration.StoredGateID);
            App.Close(main);
        }

        [Fact]
        public void Returns_reports_no_records_and_an_unreachable_gateway_and_leaves_the_file()
        {
            App.Settings();
            frmMain main = App.SignIn();
            frmReturns r = Open(main);
            string file = NewFile();
            // The file is given content first so the test can show that neither an empty range nor
            // a failed call overwrites it.
            File.WriteAllText(file, "earlier run\r\n");

            Fill(r, "2025-01-01", "2025-01-02", "", file);
            Assert.Equal(new[] { "N*No records" }, Ok(r));

            // Points the transaction URL at a port from GatewayServer.FreePort, where the test
            // expects nothing to answer, so the call fails.
            cConfiguration.SlimCD_Trans_URL = "http://127.0.0.1:" + global::Gateway.GatewayServer.FreePort();
            Fill(r, "2026-12-01", "2026-12-06", "", file);
            Assert.Equal(new[] { "E*Error Calling Web Service." }, Ok(r));
            Assert.Equal("2025-01-02", cConfiguration.StoredStartDate);   // the failed range is fetched again next time

            Assert.Equal("earlier run\r\n", File.ReadAllText(file));
            Assert.Equal("0", cConfiguration.StoredGateID);
            App.Close(main);
        }
    }
}
