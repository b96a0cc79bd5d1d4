/*
 * Static helpers that open a modal frmDialog, choose which of its three buttons (btnYes, btnOk,
 * btnNo) are visible and what they say, and turn the DialogResult into a bool, nothing, or a
 * choice index. Each helper builds the form from the caller's message, title, size and font, shows
 * it with ShowDialog, and disposes it through a using block. Each button has a fixed DialogResult
 * set in the form's designer code, so the visible button the user presses decides the result.
 * Choice and ChoiceWithGrid return -1 for a rejected list or an unmapped result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ValsaTro
{
    public static class FlatDialog
    {
        public static bool Confirmation(string message, string title = "", int height = 0, int width = 0, double fontsize = 0)
        {
            DialogResult result = DialogResult.Cancel;

            cUtilities.Log("Flat Dialog Confirmation (" + title + ") " + message);
            using (frmDialog frm = new frmDialog(message, title, height, width, fontsize))
            {
                // Hiding OK leaves only Yes and No, so the form's Escape handling clicks No and
                // Escape returns false.
                frm.btnOk.Visible = false;

                result = frm.ShowDialog();
                if (result == DialogResult.Yes)
                {
                    cUtilities.Log("Confirmed");
                }
                else cUtilities.Log("Not Confirmed");
            }
            // True only for DialogResult.Yes; No, or any other way the modal loop ends, gives
            // false.
            return (result == DialogResult.Yes);
        }
        public static void Announcement(string message, string title = "", int height = 0, int width = 0, double fontsize = 0)
        {
            cUtilities.Log("Flat Dialog Announcement (" + title + ") " + message);
            using (frmDialog frm = new frmDialog(message, title, height, width, fontsize))
            {
                // With Yes and No hidden, OK is the only visible button, and the form's key
                // handler sends both Escape and Return to it.
                frm.btnYes.Visible = false;
                frm.btnNo.Visible = false;
                frm.ShowDialog();
            }
        }
        public static void MultiLineMessageText(string message, string title = "", int height = 0, int width = 0, double fontsize = 0)
        {
            cUtilities.Log("Flat Dialog Announcement (" + title + ") " + message);
            // The label gets an empty string and the text goes to the scrolling, non-wrapping
            // Courier New text box, so line breaks and column alignment in message are kept.
            using (frmDialog frm = new frmDialog("", title, height, width, fontsize))
            {
                frm.btnYes.Visible = false;
                frm.btnNo.Visible = false;
                frm.btnOk.Visible = true;
                frm.tbMultiLineMessage.Text = message;
                frm.tbMultiLineMessage.Visible = true;
                frm.ShowDialog();
            }
        }
        public static int Choice(string message, List<string> choices, string title = "", int height = 0, int width = 0, double fontsize = 0)
        {
            // A null list, or a count outside 1 to 3, skips the dialog, shows a "Programming
            // Error" announcement instead and returns -1.
            if (choices != null)
            {
                if (choices.Count > 0 && choices.Count < 4)
                {
                    cUtilities.Log("Flat Dialog Choice (" + title + ") " + message);
                    using (frmDialog frm = new frmDialog(message, title, height, width, fontsize))
                    {
                        switch (choices.Count)
                        {
                            // With one label only OK is shown, carrying that label, and the method
                            // returns 0 whatever result the dialog closes with.
                            case 1:
                                cUtilities.Log(choices[0] + " chosen");
                                frm.btnYes.Visible = false;
                                frm.btnNo.Visible = false;
                                frm.btnOk.Text = choices[0];
                                frm.ShowDialog();
                                return 0;

                            // Two labels go on Yes (left) and No (right) with OK hidden; Yes maps
                            // to 0 and any other result, No included, maps to 1.
                            case 2:
                                frm.btnOk.Visible = false;
                                frm.btnYes.Text = choices[0];
                                frm.btnNo.Text = choices[1];
                                DialogResult result2 = frm.ShowDialog();
                                if (result2.Equals(DialogResult.Yes))
                                {
                                    cUtilities.Log(choices[0] + " chosen");
                                }
                                else cUtilities.Log(choices[1] + " chosen");
                                return (result2.Equals(DialogResult.Yes) ? 0 : 1);

                            // Three labels fill the buttons left to right: Yes at x=2, OK at x=122
                            // and No at x=242, so the returned index matches the label's position
                            // in choices. Pressing the middle button gives DialogResult.OK and
                            // returns 1.
                            case 3:
                                frm.btnYes.Text = choices[0];
                                frm.btnOk.Text = choices[1];
                                frm.btnNo.Text = choices[2];
                                switch (frm.ShowDialog())
                                {
                                    case DialogResult.Yes:
                                        cUtilities.Log(choices[0] + " chosen");
                                        return 0;

                                    case DialogResult.OK:
                                        cUtilities.Log(choices[1] + " chosen");
                                        return 1;

                                    case DialogResult.No:
                                        cUtilities.Log(choices[2] + " chosen");
                                        return 2;

                                    default:
                                        return -1;
                                }

                            default:
                                return -1;
                        }
                    }
                }
                else
                {
                    Announcement("Choice() must be provided 1 to 3 options in its choices parameter", "Programming Error");
                    return -1;
                }
            }
            else
            {
                Announcement("Choice() must be provided an options list as its choices parameter", "Programming Error");
                return -1;
            }
        }
        /// <summary>
        /// Uses the same button-to-index mapping as the three-choice case of Choice, plus an
        /// optional name/value table; with fewer choices the buttons past the last are hidden.
        /// Nothing is logged here.
        /// </summary>
        public static int ChoiceWithGrid(string message, List<string> choices, Dictionary<string, string> gridfields, string title = "", int height = 0, int width = 0, double fontsize = 0)
        {
            if (choices != null)
            {
                if (choices.Count > 0 && choices.Count < 4)
                {
                    using (frmDialog frm = new frmDialog(message, title, height, width, fontsize))
                    {
                        // The grid is filled only for a non-null, non-empty dictionary; otherwise
                        // it stays hidden and the label keeps filling the message area.
                        if (gridfields != null)
                        {
                            if (gridfields.Count > 0)
                            {
                                // Rows.Add with cell values works only on an unbound DataGridView.
                                // Each entry becomes one row, with the key in Name and the value
                                // in Value, in the dictionary's enumeration order.
                                frm.dgvDetails.DataSource = null;
                                foreach (KeyValuePair<string, string> entry in gridfields)
                                {
                                    frm.dgvDetails.Rows.Add(entry.Key, entry.Value);
                                }
                                // The label shrinks to a 30-pixel strip at the top, and the grid,
                                // switched to Fill, takes the space between it and the button
                                // panel.
                                frm.lblMessage.Dock = DockStyle.Top;
                                frm.lblMessage.Height = 30;
                                frm.dgvDetails.Dock = DockStyle.Fill;
                                frm.dgvDetails.Visible = true;
                            }
                        }
                        frm.btnYes.Text = choices[0];
                        // ElementAtOrDefault gives null past the end of the list, so unused
                        // buttons get null text and are hidden on the following line.
                        frm.btnOk.Text = choices.ElementAtOrDefault(1);
                        frm.btnOk.Visible = choices.Count > 1;
                        frm.btnNo.Text = choices.ElementAtOrDefault(2);
                        frm.btnNo.Visible = choices.Count > 2;
                        // Escape presses the rightmost visible button, so with one label it clicks
                        // Yes and returns 0, and with two it clicks OK and returns 1.
                        switch (frm.ShowDialog())
                        {
                            case DialogResult.Yes:
                                return 0;

                            case DialogResult.OK:
                                return 1;

                            case DialogResult.No:
                                return 2;

                            default:
                                return -1;
                        }
                    }
                }
                else
                {
                    Announcement("Choice() must be provided 1 to 3 options in its choices parameter", "Programming Error");
                    return -1;
                }
            }
            else
            {
                Announcement("Choice() must be provided an options list as its choices parameter", "Programming Error");
                return -1;
            }
        }
    }
}
