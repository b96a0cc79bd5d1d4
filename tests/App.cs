/*
 * Drives the real main window in tests. A static constructor points the settings folder at a
 * private temporary directory and starts one local gateway server. Settings writes the file the
 * program reads, and Start or SignIn open the window and wait on its workspace. Pump turns the
 * message loop by hand, so screen changes and background loads only progress while a test is
 * inside Pump, WaitFor or Dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValsaTro.Tests
{
    /// <summary>
    /// Runs the program's main window as Program.Main creates it, against the gateway stand-in
    /// started once on a free loopback port, with the settings file in a folder of its own.
    /// </summary>
    public static class App
    {
        public static readonly string Root = FindRoot();
        public static readonly string Work = Path.Combine(Path.GetTempPath(), "valsatro-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly Gateway.GatewayServer Gateway;
        public static string SettingsFile { get { return Path.Combine(Work, "ValsaTro", "settings.xml"); } }

        static App()
        {
            Directory.CreateDirectory(Work);
            // On Unix, .NET resolves the ApplicationData folder from XDG_CONFIG_HOME, so
            // cUtilities reads and writes under Work, which is where SettingsFile points.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Work);
            Gateway = new Gateway.GatewayServer(global::Gateway.GatewayServer.FreePort(), Path.Combine(Root, "stubs", "gateway", "example-data.xml"));
            Gateway.Start();
        }

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "ValsaTro.slnx"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        /// <summary>
        /// Writes a fresh settings file that points the program at the stand-in.
        /// </summary>
        public static void Settings(Action change = null)
        {
            // Clear runs first so that no value from an earlier test carries over. The change
            // callback runs after the defaults and before Save, so its settings end up in the
            // file.
            cConfiguration.Clear();
            cConfiguration.OutputFormat = "1";
            cConfiguration.SlimCD_Trans_URL = Gateway.Url.TrimEnd('/');
            cConfiguration.SlimCD_Stats_URL = Gateway.Url.TrimEnd('/');
            if (change != null) change();
            cUtilities.Save("");
        }

        /// <summary>
        /// Creates and shows the main window as Main does and waits for the login screen.
        /// </summary>
        public static frmMain Start()
        {
            // Installed before the window is built, so the background worker captures this context
            // and sends its completion back to this thread, where Pump's DoEvents runs it.
            if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            frmMain main = new frmMain(new string[0]);
            main.Show();
            WaitFor(main, "frmLogin");
            return main;
        }

        public static frmMain SignIn(string user = "demo", string password = "demo123", bool remember = false)
        {
            frmMain main = Start();
            frmLogin login = (frmLogin)Screen(main);
            login.txtUserName.Text = user;
            login.txtPassword.Text = password;
            login.chkRemember.Checked = remember;
            login.btnLogin.PerformClick();
            WaitFor(main, "frmImport");
            return main;
        }

        public static void Close(frmMain main)
        {
            main.Close();
            main.Dispose();
            Pump(() => false, 100);
        }

        public static frmEmbeddableForm Screen(frmMain main)
        {
            return main.pnlWorkspace.Controls.Count == 0 ? null : (frmEmbeddableForm)main.pnlWorkspace.Controls[0];
        }

        public static T WaitFor<T>(frmMain main) where T : frmEmbeddableForm
        {
            return (T)WaitFor(main, typeof(T).Name);
        }

        public static frmEmbeddableForm WaitFor(frmMain main, string name)
        {
            // Pump returns quietly at the 30 second limit. The assert then fails and names the
            // screen that is actually showing.
            Pump(() => Screen(main) != null && Screen(main).Name == name, 30000);
            Assert.Equal(name, Screen(main)?.Name);
            return Screen(main);
        }

        /// <summary>
        /// Runs the message loop until done() or the time is up.
        /// </summary>
        public static void Pump(Func<bool> done, int milliseconds = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            // done is checked before each pass, so a condition that is already true returns at
            // once without pumping.
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Answers every modal dialog that opens while action runs: answer gets the dialog and
        /// closes it. Returns the text of each dialog, a message box's message or a flat
        /// dialog's message label.
        /// </summary>
        public static List<string> Dialogs(Action action, Action<Form> answer = null)
        {
            List<string> texts = new List<string>();
            List<Form> seen = new List<Form>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            // The timer ticks on the UI thread. The modal dialog's own message loop keeps
            // dispatching those ticks while action is blocked in ShowDialog.
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // seen stops a dialog that is still open on the next tick from being recorded
                    // or answered twice.
                    if (!f.Modal || !f.Visible || seen.Contains(f)) continue;
                    seen.Add(f);
                    texts.Add(DialogText(f));
                    // Without an answer callback, a frmDialog gets OK and any other dialog gets
                    // Yes. Setting DialogResult on a modal form closes it.
                    if (answer != null) answer(f);
                    else f.DialogResult = (f is frmDialog) ? DialogResult.OK : DialogResult.Yes;
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return texts;
        }

        static string DialogText(Form f)
        {
            if (f is frmDialog) return ((frmDialog)f).lblMessage.Text;
            // Message boxes keep their message in a private msgbox_text field. A form without that
            // field reports its title instead.
            FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text == null ? f.Text : (string)text.GetValue(f);
        }

        public static object Get(object o, string field)
        {
            // Looks up instance fields only, public or not. An unknown name makes GetField return
            // null, so the call throws.
            return o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        public static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
        }
    }
}
