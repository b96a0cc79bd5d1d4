/*
 * Covers the main window's own buttons, card reading from keys typed into the login screen, and
 * the FlatDialog helpers. Swipe delivers WM_CHAR messages to the user name box and pumps until
 * main.Global.capture stops capturing. The tests then check the messages shown,
 * main.Global.MagneticStripe and what is left in the box. Press builds an action that answers a
 * dialog through its key handler, and App.Dialogs applies such actions to the dialog that is
 * raised.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace ValsaTro.Tests
{
    /// <summary>Window buttons, card swipe and flat dialogs.</summary>
    public class WindowTests
    {
        [Fact]
        public void Maximize_then_restore_changes_the_window_state_and_moves_the_window_buttons_down_and_back()
        {
            App.Settings();
            frmMain main = App.Start();
            // Kept so the restore step can require the exact same bounds.
            System.Drawing.Rectangle normal = main.Bounds;
            Control[] buttons = { (Control)App.Get(main, "btnMinimize"), (Control)App.Get(main, "btnMaximize"), (Control)App.Get(main, "btnExit") };

            // The handler toggles. The first call maximizes to the screen's working area and moves
            // the three buttons to top 6; the second restores the window and puts them back at 0.
            App.Call(main, "btnMaximize_Click", buttons[1], EventArgs.Empty);
            Assert.Equal(FormWindowState.Maximized, main.WindowState);
            Assert.Equal(System.Windows.Forms.Screen.FromControl(main).WorkingArea, main.Bounds);
            Assert.All(buttons, b => Assert.Equal(6, b.Top));

            App.Call(main, "btnMaximize_Click", buttons[1], EventArgs.Empty);
            Assert.Equal(FormWindowState.Normal, main.WindowState);
            Assert.Equal(normal, main.Bounds);
            Assert.All(buttons, b => Assert.Equal(0, b.Top));
            App.Close(main);
        }

        // Types keys (WM_CHAR, as the window system delivers them) into the login screen's user
        // name box, which holds text and a caret position first, through the watchers cGlobal
        // attaches to each screen, then runs the loop until the end-of-swipe ticks run out.
        static List<string> Swipe(frmMain main, string keys, string text = "", int caret = 0)
        {
            TextBox box = ((frmLogin)App.Screen(main)).txtUserName;
            main.Activate();
            box.Focus();
            // Focus may arrive only after messages are pumped, so the helper waits up to 5 seconds
            // and fails if the box still lacks it.
            App.Pump(() => box.Focused, 5000);
            Assert.True(box.Focused);
            box.Text = text;
            // Places the caret where keys not taken as a track are put back; caret 1 in ab gives
            // a02b below.
            box.Select(caret, 0);
            return App.Dialogs(() =>
            {
                foreach (char c in keys) App.Call(box, "WndProc", Message.Create(box.Handle, 0x0102, (IntPtr)c, IntPtr.Zero));
                // First waits for capture to end, then pumps another 200 ms so a message shown at
                // the end is still collected.
                App.Pump(() => !main.Global.capture.Capturing, 5000);
                App.Pump(() => false, 200);
            });
        }

        [Fact]
        public void A_swiped_track_is_captured_and_shown()
        {
            App.Settings();
            frmMain main = App.Start();
            List<string> shown = Swipe(main, ";4111111111111111=2512?");
            // Every digit is masked with an asterisk, while the ;, = and ? characters stay
            // visible.
            Assert.Equal(new[] { ";****************=****?" }, shown);   // the card data is not shown
            Assert.Equal(";4111111111111111=2512?", main.Global.MagneticStripe);
            // The swiped keys are removed from the box entirely.
            Assert.Equal("", ((frmLogin)App.Screen(main)).txtUserName.Text);
            App.Close(main);
        }

        [Fact]
        public void Keys_that_are_not_a_valid_track_are_typed_back_into_the_focused_box()
        {
            App.Settings();
            frmMain main = App.Start();
            // This sequence is not taken as a track, so no message appears, MagneticStripe stays
            // null and all seven keys end up in the box in order.
            List<string> shown = Swipe(main, "%B12;34");
            Assert.Empty(shown);
            Assert.Null(main.Global.MagneticStripe);
            Assert.Equal("%B12;34", ((frmLogin)App.Screen(main)).txtUserName.Text);

            // "0" then "2" typed fast inside the text begin an encrypted track; when it times out
            // they go back where they were typed.
            Assert.Empty(Swipe(main, "02", "ab", 1));
            Assert.Equal("a02b", ((frmLogin)App.Screen(main)).txtUserName.Text);
            App.Close(main);
        }

        static Action<Form> Press(Keys key)
        {
            // Calls the dialog's own KeyDown handler with the given key, as if the key were
            // pressed while the dialog has focus.
            return f => App.Call(f, "frmDialog_KeyDown", f, new KeyEventArgs(key));
        }

        [Fact]
        public void Confirmation_answers_no_on_escape_and_yes_on_return()
        {
            App.Settings();
            bool answer = true;
            App.Dialogs(() => answer = FlatDialog.Confirmation("Delete it?", "Confirm"), Press(Keys.Escape));
            Assert.False(answer);
            App.Dialogs(() => answer = FlatDialog.Confirmation("Delete it?", "Confirm"), Press(Keys.Return));
            Assert.True(answer);

            float size = 0;
            // Reads the message font, then sets DialogResult itself to close the announcement.
            App.Dialogs(() => FlatDialog.Announcement("Saved.", "Note", 0, 0, 20), f => { size = ((frmDialog)f).lblMessage.Font.Size; f.DialogResult = DialogResult.OK; });
            Assert.Equal(20f, size);   // a size given by the caller reaches the message
        }

        [Fact]
        public void Choice_maps_its_three_buttons_to_0_1_2_and_refuses_an_empty_list()
        {
            App.Settings();
            List<string> options = new List<string> { "Keep", "Rename", "Delete" };
            List<int> chosen = new List<int>();
            // Clicking btnYes, btnOk and btnNo in turn yields 0, 1 and 2.
            foreach (string button in new[] { "btnYes", "btnOk", "btnNo" })
                App.Dialogs(() => chosen.Add(FlatDialog.Choice("What now?", options)), f => ((Button)App.Get(f, button)).PerformClick());
            Assert.Equal(new[] { 0, 1, 2 }, chosen);

            // With two choices and a table the third button is hidden.
            bool noShown = true;
            App.Dialogs(() => chosen.Add(FlatDialog.ChoiceWithGrid("Which file?", new List<string> { "Keep", "Delete" }, new Dictionary<string, string> { { "File", "A.REQ" } })),
                f => { noShown = ((Button)App.Get(f, "btnNo")).Visible; ((Button)App.Get(f, "btnOk")).PerformClick(); });
            // chosen already holds three answers, so index 3 is the ChoiceWithGrid result, where
            // btnOk gives 1.
            Assert.Equal(1, chosen[3]);
            Assert.False(noShown);

            int none = 0;
            // An empty list returns -1 and shows one error message instead of a choice.
            List<string> shown = App.Dialogs(() => none = FlatDialog.Choice("What now?", new List<string>()));
            Assert.Equal(-1, none);
            Assert.Equal(new[] { "Choice() must be provided 1 to 3 options in its choices parameter" }, shown);
        }
    }
}
