/*
 * Tells card swipes apart from typing by watching keystrokes on a form's controls. MagSwipeTest
 * starts a capture on a start key, swallows each following key into MagStripe and resets
 * TickCount. The 100 ms timer counts ticks and ends the capture once TickMax ticks pass with no
 * key. IsValid then checks the result: a valid one goes to OnSwipeComplete, and anything else is
 * typed back into the focused box. The KeyPress and Forms timer events that share this state are
 * both raised on the UI thread.
 */
using System;
using System.Windows.Forms;

namespace ValsaTro
{
    /// <summary>
    /// Called with a finished swipe; cMagStripeCapture calls it only for a stripe that IsValid
    /// accepted.
    /// </summary>
    public delegate void delSwipeComplete(MagStripeCaptured evt);
    public class MagStripeCaptured : EventArgs
    {
        public bool Encrypted;
        public bool Valid;
        public string MagStripe;

        public MagStripeCaptured(bool encrypted = false, bool valid = false, string magstripe = "")
        {
            Clear();
            Encrypted = encrypted;
            Valid = valid;
            MagStripe = magstripe;
        }

        public void Clear()
        {
            Encrypted = false;
            Valid = false;
            MagStripe = "";
        }
    }

    public class cMagStripeCapture
    {
        public Form HostPage;
        public Timer EndOfSwipeTimer;
        public int TickCount = 0;
        /// <summary>
        /// Number of silent 100 ms ticks that ends a capture; cGlobal passes 5, which gives about
        /// half a second.
        /// </summary>
        public int TickMax = 10;
        public string MagStripe = "";        // store the magnetic card scan
        public char TrackType = 'N';         // N=none, C=clear, E=encrypted
        /// <summary>
        /// Last key seen by any hooked control; an encrypted start needs this to be '0' when '2'
        /// arrives.
        /// </summary>
        public char Previous_Character = ' ';
        public char Previous_Previous_Character = ' ';
        public bool Capturing = false;
        public delSwipeComplete OnSwipeComplete = null;

        /// <summary>
        /// Only controls already on host_page are hooked here; controls added later need their own
        /// Initialize_MagSwipe_Watchers call, as cGlobal makes for each form it builds.
        /// </summary>
        public cMagStripeCapture(Form host_page, int tenths_of_a_second = 10, delSwipeComplete on_swipe_complete = null)
        {
            HostPage = host_page;

            EndOfSwipeTimer = new Timer();
            EndOfSwipeTimer.Interval = 100;                // 100 milliseconds = 1/10 second
            EndOfSwipeTimer.Enabled = false;
            EndOfSwipeTimer.Tick += new System.EventHandler(ten_times_per_second);

            TickMax = tenths_of_a_second;

            OnSwipeComplete = on_swipe_complete;

            Initialize_MagSwipe_Watchers(host_page);
        }

        // CLEAR THE CAPTURE OBJECT
        public void Clear()
        {
            MagStripe = "";
            TrackType = 'N';
            EndOfSwipeTimer.Enabled = false;
            Capturing = false;
            TickCount = 0;
            Previous_Character = ' ';
        }

        // 10 TIMES PER SECOND EVENT HANDLER ... USED FOR SEPARATING TElECOMMUNICATION STYLE SYSTEM DATA FROM HUMAN SCANS
        public void ten_times_per_second(Object sender, EventArgs e)
        {
            // Each keystroke during a capture sets TickCount back to 0, so it reaches TickMax only
            // after that many ticks pass without a key.
            TickCount++;

            if (TickCount >= TickMax)
            {
                EndOfSwipeTimer.Enabled = false;
                // The event is built before Clear, which empties MagStripe and ends the capture.
                MagStripeCaptured evt = new MagStripeCaptured(TrackType == 'E', IsValid(MagStripe, TrackType), MagStripe);
                Clear();

                // Swallowed keys that do not form a valid stripe are returned to the user: typing
                // "%a" and pausing gives an invalid 'C' capture, so "%a" is inserted at the caret
                // of the focused box.
                if (OnSwipeComplete != null)
                {
                    if (evt.Valid)
                    {
                        OnSwipeComplete(evt);
                    }
                    else
                    {
                        Give_Back_Text(evt.MagStripe);
                    }
                }
                else
                {
                    Give_Back_Text(evt.MagStripe);
                }
            }
        }

        // Find the focused control, if any
        public Control FindFocusedControl(Control parent_ctrl)
        {
            // Searches depth first: controls with children are searched but not tested themselves,
            // and the first focused leaf found is returned, or null if none is focused.
            foreach (Control c in parent_ctrl.Controls)
            {
                if (c.HasChildren)
                {
                    Control temp = FindFocusedControl(c);
                    if (temp != null)
                    {
                        return temp;
                    }
                }
                else
                {
                    if (c.Focused)
                    {
                        return c;
                    }
                }
            }

            return null;
        }

        // Return a string of captured text
        public void Give_Back_Text(string s)
        {
            // The text is dropped when focus is not on a TextBox or an editable ComboBox.
            Control ctrl = FindFocusedControl(HostPage);

            if (ctrl is TextBox)
            {
                TextBox txt = (TextBox)ctrl;

                // Replaces the selected text, or goes in at the caret when nothing is selected
                if (txt.SelectionLength > 0)
                {
                    int pos = txt.SelectionStart + s.Length;
                    txt.SelectedText = s;
                    txt.SelectionStart = pos;
                }
                else
                {
                    // pos is computed before the edit; for example, text "ab" with the caret at 1
                    // and s "%x" becomes "a%xb" with the caret at 3.
                    int pos = txt.SelectionStart + s.Length;
                    txt.Text = txt.Text.Insert(txt.SelectionStart, s);
                    txt.SelectionStart = pos;
                }
            }
            else if ((ctrl is ComboBox) && (((ComboBox)ctrl).DropDownStyle != ComboBoxStyle.DropDownList))
            {
                ComboBox combo = (ComboBox)ctrl;

                // Replaces the selected text, or goes in at the caret when nothing is selected
                if (combo.SelectionLength > 0)
                {
                    int pos = combo.SelectionStart + s.Length;
                    combo.SelectedText = s;
                    combo.SelectionStart = pos;
                }
                else
                {
                    int pos = combo.SelectionStart + s.Length;
                    combo.Text = combo.Text.Insert(combo.SelectionStart, s);
                    combo.SelectionStart = pos;
                }
            }
        }

        /// <summary>
        /// The encrypted start is two keys. The first was already typed into the box, so it is
        /// removed if it sits just before the caret, and the caret stays where it was.
        /// </summary>
        private void Remove_Most_Recent_Zero()
        {
            Control ctrl = FindFocusedControl(HostPage);

            if (ctrl is TextBox)
            {
                TextBox txt = (TextBox)ctrl;

                string temp = txt.Text;
                // The guard keeps Substring from reading before the start; for example, text "120"
                // with the caret at 3 becomes "12" with the caret at 2.
                if (txt.SelectionStart > 0)
                {
                    if (temp.Substring(txt.SelectionStart - 1, 1) == "0")
                    {
                        int caret = txt.SelectionStart - 1;
                        temp = temp.Remove(txt.SelectionStart - 1, 1);
                        txt.Text = temp;
                        // Setting Text moves the caret to the start; it goes back where the zero was.
                        txt.SelectionStart = caret;
                    }
                }
            }
            else if ((ctrl is ComboBox) && (((ComboBox)ctrl).DropDownStyle != ComboBoxStyle.DropDownList))
            {
                ComboBox combo = (ComboBox)ctrl;

                string temp = combo.Text;
                if (combo.SelectionStart > 0)
                {
                    if (temp.Substring(combo.SelectionStart - 1, 1) == "0")
                    {
                        int caret = combo.SelectionStart - 1;
                        temp = temp.Remove(combo.SelectionStart - 1, 1);
                        combo.Text = temp;
                        // Setting Text moves the caret to the start; it goes back where the zero was.
                        combo.SelectionStart = caret;
                    }
                }
            }
        }

        public int count_char(char ch, string s)
        {
            int count = 0;

            foreach (char t in s)
            {
                if (t == ch)
                {
                    count++;
                }
            }

            return count;
        }

        // Determine if the mag stripe is formatted correctly
        public bool IsValid(string magstripe, char tracktype)
        {
            switch (tracktype)
            {
                case 'E':
                    return magstripe.StartsWith("02") && magstripe.EndsWith("03");
                case 'C':
                    {
                        // Starts counted are ';' and '%', and ends are '?', all on the untrimmed
                        // text.
                        int starts_count = count_char(';', magstripe) + count_char('%', magstripe);
                        int ends_count = count_char('?', magstripe);
                        // Needs a ';' start, or a '%' start with a '?' end, after trimming, plus
                        // as many starts as ends: "%B1?;2?" has two of each and passes, while ";1"
                        // has one start, no end, and fails.
                        return ((magstripe.Trim().StartsWith(";") || (magstripe.Trim().StartsWith("%") && magstripe.Trim().EndsWith("?")))
                            && (starts_count == ends_count));
                    }
                default:
                    return false;
            }
        }

        // Initializes all char watchers on a given control
        public void Initialize_MagSwipe_Watchers(Control parent_ctrl)
        {
            // Only the children are hooked, not parent_ctrl itself; calling this again on a hooked
            // control adds a second handler, so each key would be appended twice.
            if (parent_ctrl.HasChildren)
            {
                foreach (Control c in parent_ctrl.Controls)
                {
                    c.KeyPress += new KeyPressEventHandler(MagSwipeTest);
                    if (c.HasChildren)
                    {
                        Initialize_MagSwipe_Watchers(c);
                    }
                }
            }
        }

        public void MagSwipeTest(object sender, KeyPressEventArgs e)
        {
            // During a capture every key, including control characters, is appended and marked
            // handled so it never reaches the control.
            if (Capturing)
            {
                MagStripe += e.KeyChar.ToString();
                TickCount = 0;
                e.Handled = true;
            }
            else
            {
                // Start keys are ';' or '%' for a clear track, or '2' right after '0' for an
                // encrypted one.
                if ((e.KeyChar == ';') || (e.KeyChar == '%') || ((e.KeyChar == '2') && (Previous_Character == '0')))
                {
                    Capturing = true;
                    e.Handled = true;

                    // ficc cards start with 0x30327B (02;) .. 0x30323B is 02+semicolon
                    // 0x7E25423F is (~%B?)		// 0x254042 is (%B)
                    // 0x7E23423F is (~#B?)		// 0x234042 is (#B)

                    if (e.KeyChar == '2')
                    {
                        // MagStripe is seeded with "02" because the '0' arrived before capturing
                        // began and was never appended.
                        TrackType = 'E';
                        MagStripe = "02";
                        Remove_Most_Recent_Zero();
                    }
                    else
                    {
                        TrackType = 'C';
                        MagStripe = e.KeyChar.ToString();
                    }

                    TickCount = 0;
                    EndOfSwipeTimer.Enabled = true;
                }
            }

            // Updated for every key, captured or not, so a hand-typed "02" also starts an
            // encrypted capture; if that capture proves invalid, Give_Back_Text returns "02..."
            // and the removed zero comes back.
            Previous_Character = e.KeyChar;
            return;
        }
    }
}
