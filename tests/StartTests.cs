using System.Windows.Forms;
using Xunit;

namespace ValsaTro.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_embeds_the_login_screen_and_shows_the_product_name_and_version()
        {
            App.Settings();
            frmMain main = App.Start();
            Assert.Equal("ValsaTro", main.lblProgramTitle.Text);
            Assert.Equal("1.0", main.lblProgramVersion.Text);
            Assert.False(main.pnlMenu.Visible);
            App.Close(main);
        }
    }
}
