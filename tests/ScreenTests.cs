/*
 * Opens screens from the main window's menu and logo, either by App.Call on a private handler name
 * or by clicking a control, then waits with App.WaitFor for the screen that should follow. Each
 * test starts with App.Settings and App.SignIn. The Options tests read the settings file back with
 * cUtilities.XMLExtract and check how the Import screen and cConfiguration.Font_Size follow the
 * saved choices.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ValsaTro.Tests
{
    /// <summary>About, Home and Options as the main window opens them.</summary>
    public class ScreenTests
    {
        [Fact]
        public void About_shows_the_version_and_OK_goes_back_to_the_screen_it_came_from()
        {
            App.Settings();
            frmMain main = App.SignIn();
            // About is asked for while Returns is still being built (its completion not yet run).
            main.Global.ShowForm("FRMRETURNS");
            // Thread.Sleep blocks the UI thread without pumping messages, so any queued completion
            // for the Returns form cannot run during the pause.
            System.Threading.Thread.Sleep(1500);
            App.Call(main, "aboutToolStripMenuItem_Click", null, EventArgs.Empty);
            frmAbout about = App.WaitFor<frmAbout>(main);
            // Returns stays registered in Instantiated_Forms, showing that opening About did not
            // discard it.
            Assert.True(main.Global.Instantiated_Forms.ContainsKey("FRMRETURNS"));
            Assert.Equal("ValsaTro", about.lblProgramName.Text);
            Assert.Equal("1.0", about.lblProgramVersion.Text);

            about.btnOK.PerformClick();
            // OK leads back to Import, the screen shown after sign-in.
            App.WaitFor<frmImport>(main);
            App.Close(main);
        }

        [Fact]
        public void A_double_click_on_the_logo_opens_home_from_import_but_not_from_login()
        {
            App.Settings();
            frmMain main = App.SignIn();
            App.Call(main, "picIcon_DoubleClick", null, EventArgs.Empty);
            App.WaitFor<frmHome>(main);

            App.Call(main, "btnLogout_Click", null, EventArgs.Empty);
            App.WaitFor<frmLogin>(main);
            App.Call(main, "picIcon_DoubleClick", null, EventArgs.Empty);
            // A condition that never holds makes App.Pump run the loop for the full 500 ms, which
            // gives the double-click time to switch screens if it were going to.
            App.Pump(() => false, 500);
            Assert.IsType<frmLogin>(App.Screen(main));
            App.Close(main);
        }

        /// <summary>
        /// Internal so other test classes can open Options the same way, through the menu handler,
        /// and then wait for the dialog.
        /// </summary>
        internal static frmDlgOptions Options(frmMain main)
        {
            App.Call(main, "optionsToolStripMenuItem_Click", null, EventArgs.Empty);
            return App.WaitFor<frmDlgOptions>(main);
        }

        [Fact]
        public void Saved_options_are_in_the_settings_file_and_the_import_screen_follows_them()
        {
            App.Settings();
            string folder = Directory.CreateDirectory(Path.Combine(App.Work, "scan-" + Guid.NewGuid().ToString("N"))).FullName;
            frmMain main = App.SignIn();

            frmDlgOptions options = Options(main);
            // Index 1 turns automatic scanning on. The file then holds 1, and Import shows Stop
            // Scan and hides Process Batch; index 0 reverses both.
            options.cmbAutoScan.SelectedIndex = 1;
            options.txtReqPath.Text = folder;
            options.txtTransactionDelay.Text = "2";
            options.btnOK.PerformClick();
            frmImport import = App.WaitFor<frmImport>(main);
            string file = File.ReadAllText(App.SettingsFile);
            Assert.Equal("1", cUtilities.XMLExtract(file, "AutoScan", null));
            Assert.Equal(folder, cUtilities.XMLExtract(file, "ReqPath", null));
            Assert.Equal("2", cUtilities.XMLExtract(file, "TransactionDelay", null));
            Assert.True(import.btnStopScan.Visible);
            Assert.False(import.btnProcessBatch.Visible);

            options = Options(main);
            options.cmbAutoScan.SelectedIndex = 0;
            options.btnOK.PerformClick();
            App.WaitFor<frmImport>(main);
            Assert.Equal("0", cUtilities.XMLExtract(File.ReadAllText(App.SettingsFile), "AutoScan", null));
            Assert.False(import.btnStopScan.Visible);
            Assert.True(import.btnProcessBatch.Visible);
            // Turning scanning off must also stop Timer1 on the Import screen, not only swap the
            // buttons.
            Assert.False(((Timer)App.Get(import, "Timer1")).Enabled, "the folder timer still runs");
            App.Close(main);
        }

        [Fact]
        public void Font_labels_step_the_size_by_2_within_6_to_22_and_rescale_the_screen()
        {
            // The callback sets 20 before the settings are written, so Options opens with a
            // 20-point font.
            App.Settings(() => cConfiguration.Font_Size = 20);
            frmMain main = App.SignIn();
            frmDlgOptions options = Options(main);
            Assert.Equal(20f, options.btnOK.Font.Size);

            // OnClick is the protected raiser of Click. One step from 20 reaches the upper limit
            // of 22, and a second click leaves the size at 22.
            App.Call(options.lblFontLarger, "OnClick", EventArgs.Empty);
            Assert.Equal(22, cConfiguration.Font_Size);
            Assert.Equal(22f, options.btnOK.Font.Size);
            App.Call(options.lblFontLarger, "OnClick", EventArgs.Empty);
            Assert.Equal(22, cConfiguration.Font_Size);

            // Setting 8 directly tests the lower end: one step down gives 6, and a further step
            // stays at 6.
            cConfiguration.Font_Size = 8;
            App.Call(options.lblFontSmaller, "OnClick", EventArgs.Empty);
            Assert.Equal(6, cConfiguration.Font_Size);
            Assert.Equal(6f, options.btnOK.Font.Size);
            App.Call(options.lblFontSmaller, "OnClick", EventArgs.Empty);
            Assert.Equal(6, cConfiguration.Font_Size);
            App.Close(main);
        }
    }
}
