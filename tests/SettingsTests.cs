/*
 * Round-trips the settings file: values set in the App.Settings callback are written out,
 * cConfiguration.Clear empties memory, and cUtilities.Load reads them back. Tag reads one element
 * from the file on disk, so the assertions see what was written rather than what is held in
 * memory.
 */
using System.IO;
using Xunit;

namespace ValsaTro.Tests
{
    /// <summary>The settings file as cUtilities writes and reads it.</summary>
    public class SettingsTests
    {
        static string Tag(string tag) { return cUtilities.XMLExtract(File.ReadAllText(App.SettingsFile), tag, null); }

        [Fact]
        public void Remembered_credentials_are_stored_encrypted_and_come_back_with_the_other_settings()
        {
            App.Settings(() =>
            {
                cConfiguration.SlimCD_Gateway_Username = "demo";
                cConfiguration.SlimCD_Gateway_Password = "demo123";
                cConfiguration.SlimCD_Remember_Credentials = true;
                cConfiguration.SlimCD_Stats_URL = "http://127.0.0.1:1/stats";
                // A path with a space and an ampersand checks that characters special in XML
                // survive writing and reading.
                cConfiguration.ReqPath = "/tmp/in & out";
            });
            // The password demo123 contains demo, so this single check shows that neither the user
            // name nor the password is stored in plain text.
            Assert.DoesNotContain("demo", File.ReadAllText(App.SettingsFile));

            cConfiguration.Clear();
            // The empty argument is what these tests pass to reload from App.SettingsFile.
            cUtilities.Load("");
            Assert.Equal("demo", cConfiguration.SlimCD_Gateway_Username);
            Assert.Equal("demo123", cConfiguration.SlimCD_Gateway_Password);
            Assert.True(cConfiguration.SlimCD_Remember_Credentials);
            Assert.Equal("http://127.0.0.1:1/stats", cConfiguration.SlimCD_Stats_URL);
            Assert.Equal("/tmp/in & out", cConfiguration.ReqPath);
        }

        [Fact]
        public void Credentials_not_remembered_are_not_in_the_file_and_missing_or_bad_values_take_their_defaults()
        {
            App.Settings(() =>
            {
                cConfiguration.SlimCD_Gateway_Username = "demo";
                cConfiguration.SlimCD_Gateway_Password = "demo123";
                cConfiguration.SlimCD_Current_Site_Id = "2002";
                cConfiguration.MainForm_Height = 480;
            });
            Assert.Equal("", Tag("Username"));
            Assert.Equal("", Tag("Password"));

            string text = File.ReadAllText(App.SettingsFile);
            // Removing the SiteID element and turning Height into abc makes Load fall back to its
            // defaults: site ID 0 and height 600.
            File.WriteAllText(App.SettingsFile, text.Replace("<SiteID>2002</SiteID>", "").Replace("<Height>480<", "<Height>abc<"));
            cUtilities.Load("");
            Assert.Equal("", cConfiguration.SlimCD_Gateway_Username);
            Assert.Equal("", cConfiguration.SlimCD_Gateway_Password);
            Assert.Equal("0", cConfiguration.SlimCD_Current_Site_Id);
            Assert.Equal(600, cConfiguration.MainForm_Height);
        }

        [Fact]
        public void A_remembered_sign_in_is_saved_at_once_and_filled_in_at_the_next_start()
        {
            App.Settings();
            frmMain main = App.SignIn("demo", "demo123", remember: true);
            Assert.Equal("Y", Tag("Remember"));
            // Sign-in with remember set writes at once, and Decrypt turns the stored value back
            // into the typed password.
            Assert.Equal("demo123", cUtilities.Decrypt(Tag("Password")));
            App.Close(main);

            cConfiguration.Clear();
            // Start rather than SignIn leaves the login screen up, so its boxes show what Load
            // filled in.
            main = App.Start();
            frmLogin login = (frmLogin)App.Screen(main);
            Assert.Equal("demo", login.txtUserName.Text);
            Assert.Equal("demo123", login.txtPassword.Text);
            Assert.True(login.chkRemember.Checked);
            App.Close(main);
        }
    }
}
