/*
 * Starts the program without signing in and checks the login state of the main window. It also
 * creates a cSingleInstance, reached by name through reflection, and runs its finalizer on a
 * second thread to show that the call raises nothing.
 */
using System;
using System.Reflection;
using System.Threading;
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
            Assert.Null(main.Global.Current_Site);   // no site chosen yet
            App.Close(main);
        }

        [Fact]
        public void An_undisposed_single_instance_is_finalized_on_another_thread_without_throwing()
        {
            Type type = typeof(frmMain).Assembly.GetType("ValsaTro.cSingleInstance");
            // A fresh random name keeps this instance apart from any other, so IsSingleInstance is
            // expected to read true.
            object instance = Activator.CreateInstance(type, "ValsaTro.Tests." + Guid.NewGuid().ToString("N"));
            Assert.True((bool)type.GetProperty("IsSingleInstance").GetValue(instance));
            Exception thrown = null;
            Thread finalizer = new Thread(() =>
            {
                // Finalize is protected, so reflection calls it on a thread other than the one
                // that created the object; any exception is kept for the assertion.
                try { type.GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(instance, null); }
                catch (Exception e) { thrown = e; }
            });
            finalizer.Start();
            finalizer.Join();
            // Keeps the collector from running the finalizer a second time on an object whose
            // Finalize has already run.
            GC.SuppressFinalize(instance);
            Assert.Null(thrown);
        }
    }
}
