/*
 * Signs in with different accounts and checks what the main window keeps afterwards: the user
 * settings in main.Global, the mnuSites menu, the site label, and slimcd_batch.SiteID and PriceID.
 * Sites returns the menu items in order, so SiteNames gives the display order. The accounts demo,
 * clerk and nosite each receive a different site list. The last test checks that logout undoes all
 * of it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ValsaTro.Tests
{
    /// <summary>Sign in, sites and logout against the gateway stand-in.</summary>
    public class SignInTests
    {
        static ToolStripItem[] Sites(frmMain main) { return ((ContextMenuStrip)App.Get(main, "mnuSites")).Items.Cast<ToolStripItem>().ToArray(); }
        static string[] SiteNames(frmMain main) { return Sites(main).Select(i => i.Text).ToArray(); }

        [Fact]
        public void Sign_in_stores_the_user_settings_lists_the_sites_and_shows_the_import_screen()
        {
            App.Settings();
            frmMain main = App.SignIn("demo", "demo123");
            Assert.Equal("1001", main.Global.UserSettings.usertypeid);
            Assert.True(main.Global.UserSettings.seeallsites);
            Assert.Equal("demo@example.com", main.Global.UserSettings.cc_email);
            // Three sites are listed, and the first, Main Street with tag 2001, becomes the
            // current site.
            Assert.Equal(new[] { "Main Street", "Downtown", "Mail Order" }, SiteNames(main));
            Assert.Equal("Main Street", main.lblSiteID.Text);
            Assert.Equal("2001", main.lblSiteID.Tag);
            // slimcd_batch is read through the type, so the chosen site is held outside the main
            // window as well.
            Assert.Equal("2001", slimcd_batch.SiteID);
            Assert.True(main.pnlMenu.Visible);
            App.Close(main);
        }

        [Fact]
        public void A_refused_password_shows_the_error_screen_whose_button_goes_back_to_login()
        {
            App.Settings();
            frmMain main = App.Start();
            frmLogin login = (frmLogin)App.Screen(main);
            login.txtUserName.Text = "demo";
            login.txtPassword.Text = "wrong";
            login.btnLogin.PerformClick();
            frmMajorError error = App.WaitFor<frmMajorError>(main);
            Assert.Equal("Unable to log into SlimCD Gateway with the credentials you provided.", error.lblMessage.Text);
            // The menu panel stays hidden because sign-in failed.
            Assert.False(main.pnlMenu.Visible);

            error.btnBack.PerformClick();
            App.WaitFor<frmLogin>(main);
            App.Close(main);
        }

        [Fact]
        public void A_user_limited_to_a_default_site_gets_only_that_site()
        {
            App.Settings();
            frmMain main = App.SignIn("clerk", "clerk123");
            Assert.Equal(new[] { "Downtown" }, SiteNames(main));
            Assert.Equal("2002", slimcd_batch.SiteID);
            // The price ID follows the chosen site: 75 for Downtown here, 80 for Harbor Shop
            // below.
            Assert.Equal("75", slimcd_batch.PriceID);
            App.Close(main);
        }

        [Fact]
        public void Default_site_minus_one_puts_None_first_and_choosing_it_clears_the_site()
        {
            App.Settings();
            frmMain main = App.SignIn("nosite", "nosite123");
            Assert.Equal(new[] { "None", "Harbor Shop" }, SiteNames(main));

            Sites(main)[1].PerformClick();
            Assert.Equal("3001", slimcd_batch.SiteID);
            Assert.Equal("80", slimcd_batch.PriceID);

            // Choosing None sets SiteID back to 0 instead of keeping the previous 3001.
            Sites(main)[0].PerformClick();
            Assert.Equal("None", main.lblSiteID.Text);
            Assert.Equal("0", slimcd_batch.SiteID);
            App.Close(main);
        }

        [Fact]
        public void Logout_goes_back_to_login_hides_the_menu_and_clears_sites_and_user_settings()
        {
            App.Settings();
            frmMain main = App.SignIn("demo", "demo123");
            App.Call(main, "btnLogout_Click", null, EventArgs.Empty);
            App.WaitFor<frmLogin>(main);
            Assert.False(main.pnlMenu.Visible);
            // Logout empties both the menu and Global.Sites, and resets usertypeid to an empty
            // string.
            Assert.Empty(Sites(main));
            Assert.Empty(main.Global.Sites);
            Assert.Equal("", main.Global.UserSettings.usertypeid);
            Assert.False(main.lblSiteID.Visible);
            App.Close(main);
        }
    }
}
