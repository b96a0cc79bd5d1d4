/*
 * Provides a base Form whose subclasses can rescale fonts and control sizes at run time, plus the
 * entry point that opens the main form only when no other instance is running. Scaling starts in
 * Resize_Form_Controls, which is reached from the font labels that
 * Initialize_Form_Resizing_Controls wires up. It stops pnlWorkSpace from redrawing, then walks the
 * control tree in Change_Font_Sizes, applying a per-type Scale_A_ method to each control whose
 * upper-cased name is not in non_resizing_controls. It then re-centres the names in
 * centered_controls and resumes drawing. The shared state is cConfiguration.Font_Size, the two
 * name lists, the measured character cell in CurrentFontWidth/CurrentFontHeight, and a nesting
 * counter, so only the outermost freeze suspends and resumes redrawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ValsaTro
{
    /// <summary>
    /// Signature of the single callback held in _onsitechanged, which OnSiteChanged invokes with
    /// the site identifier.
    /// </summary>
    public delegate void dlgOnSiteChanged(string SiteId);

    /// <summary>
    /// Every lookup in the name lists upper-cases the control name first, so entries added to
    /// non_resizing_controls or centered_controls must be upper case to ever match.
    /// </summary>
    public class frmEmbeddableForm : Form
    {
        /// <summary>
        /// Win32 message that turns painting of a window off (wParam false) or back on (wParam
        /// true); it is sent through SendMessage below.
        /// </summary>
        private const int WM_SETREDRAW = 0xB;
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int  SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);
        public cGlobal Global = null;
        public bool AutoScaleFonts = false;
        /// <summary>
        /// Upper-cased names of controls that Change_Font_Sizes leaves at their current font and
        /// size; the constructor seeds it and DisableResizing extends it.
        /// </summary>
        public List<string> non_resizing_controls = null;
        /// <summary>
        /// Upper-cased names that Center_Controls centres horizontally in their parent; it starts
        /// empty, so nothing is centred until entries are added.
        /// </summary>
        public List<string> centered_controls = null;
        public dlgOnSiteChanged _onsitechanged = null;

        /// <summary>
        /// Width of "_" and height of "|" in the label font measured by the latest resize pass;
        /// both stay zero until a pass finds a Label.
        /// </summary>
        public int CurrentFontWidth = 0;
        public int CurrentFontHeight = 0;

        /// <summary>
        /// Count of pushFreezeLayout calls not yet matched by popFreezeLayout; pnlWorkSpace is kept
        /// from redrawing only while this is above zero.
        /// </summary>
        private int freezeLayoutDepth = 0;

        private System.ComponentModel.IContainer components = null;

        public frmEmbeddableForm()
        {
            InitializeComponent();

            non_resizing_controls = new List<string>();
            centered_controls = new List<string>();

            // The font-size labels and the outer panels are excluded from scaling from the start,
            // so a resize pass never changes the controls that trigger it.
            non_resizing_controls.Add("LBLFONTSMALLER");
            non_resizing_controls.Add("LBLFONTLARGER");
            non_resizing_controls.Add("PNLWORKSPACE");
            non_resizing_controls.Add("PNLCONTROLS");
            non_resizing_controls.Add("LBLFORMNAME");
        }

        /// <summary>
        /// Makes every TextBox on the form, at any depth, select all its text when it gets focus.
        /// </summary>
        public void Install_SelectAll_Handlers()
        {
            Install_SelectAll_Control_Handlers(this);
        }

        public void Install_SelectAll_Control_Handlers(Control parent)
        {
            foreach(Control ctrl in parent.Controls)
            {
                // Removing the handler before adding it means a repeat call, for example after
                // controls are added, leaves one subscription per TextBox instead of doubling it.
                if(ctrl is TextBox)
                {
                    (ctrl as TextBox).GotFocus -= new EventHandler(SelectAllOnFocus_for_Textbox);
                    (ctrl as TextBox).GotFocus += new EventHandler(SelectAllOnFocus_for_Textbox);
                }
                else
                {
                    // Only non-TextBox controls are searched further for nested text boxes.
                    if (ctrl.HasChildren)
                    {
                        Install_SelectAll_Control_Handlers(ctrl);
                    }
                }
            }
        }
        /// <summary>
        /// Adds the name of every control under parent, at any depth, to non_resizing_controls, so
        /// later font passes skip them. pnlTitle and lblTitle are the exceptions and stay scalable;
        /// names already listed are not added again.
        /// </summary>
        public void DisableResizing(Control parent)
        {
            foreach(Control ctrl in parent.Controls)
            {
                if(non_resizing_controls.Contains(ctrl.Name.ToUpper()) == false)
                {
                    if ((ctrl.Name.ToUpper() != "PNLTITLE") && (ctrl.Name.ToUpper() != "LBLTITLE"))
                    {
                        non_resizing_controls.Add(ctrl.Name.ToUpper());
                    }
                }
                if(ctrl.HasChildren)
                {
                    DisableResizing(ctrl);
                }
            }
        }

        /// <summary>
        /// The cast holds because this handler is only ever attached to TextBox controls.
        /// </summary>
        private void SelectAllOnFocus_for_Textbox(object sender, EventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        public virtual void BeforeEmbed() { }
        public virtual void OnEmbed() { }
        public virtual void AfterEmbed() { }
        public virtual bool OnUnEmbed(string next_embedded_formname) { return true; }
        /// <summary>
        /// Change_Font_Sizes calls these two only on the main-form pass: OnBeforeFontChange before
        /// any control is scaled, and OnFontChange after CurrentFontWidth/CurrentFontHeight are
        /// updated.
        /// </summary>
        public virtual void OnFontChange() { }
        public virtual void OnBeforeFontChange() { }

        /// <summary>
        /// Hooks the font-size labels anywhere in the tree to Make_Fonts_Smaller and
        /// Make_Fonts_Larger; the -= before += keeps one handler per label if this runs more than
        /// once.
        /// </summary>
        public void Initialize_Form_Resizing_Controls(Control.ControlCollection controls)
        {
            foreach (Control ctrl in controls)
            {
                if (ctrl.Name.ToUpper() == "LBLFONTSMALLER")
                {
                    ctrl.Click -= new EventHandler(Make_Fonts_Smaller);
                    ctrl.Click += new EventHandler(Make_Fonts_Smaller);
                }
                if (ctrl.Name.ToUpper() == "LBLFONTLARGER")
                {
                    ctrl.Click -= new EventHandler(Make_Fonts_Larger);
                    ctrl.Click += new EventHandler(Make_Fonts_Larger);
                }

                if (ctrl.HasChildren == true)
                {
                    Initialize_Form_Resizing_Controls(ctrl.Controls);
                }
            }
        }

        /// <summary>
        /// Stacks rows from y down: each label (null for none) at the left margin, each control beside
        /// the widest label, both centred on the row. Returns the y below the last row.
        /// </summary>
        protected int StackRows(Label[] labels, Control[] boxes, int y)
        {
            int x = 0;
            foreach (Label lbl in labels)
            {
                if (lbl != null)
                {
                    x = Math.Max(x, lbl.PreferredWidth);
                }
            }
            x += 20 + 10;   // left margin, then a gap after the widest label

            // labels is indexed by box position, so it needs at least as many entries as boxes.
            // Example: a box 20 high beside a label 13 high makes a 20-pixel row, with the label
            // at y+3, the box at y, and the next row at y+26.
            for (int i = 0; i < boxes.Length; i++)
            {
                int height = boxes[i].Height;
                if (labels[i] != null)
                {
                    height = Math.Max(height, labels[i].Height);
                    labels[i].Location = new Point(20, y + (height - labels[i].Height) / 2);
                }
                boxes[i].Location = new Point(x, y + (height - boxes[i].Height) / 2);
                y += height + 6;
            }
            return y;
        }

        public void WriteLeft(DrawItemEventArgs e, System.Drawing.Font font, System.Drawing.Brush pencolor, string text, int x, int y)
        {
            e.Graphics.DrawString(text, font, pencolor, x, y);
        }

        /// <summary>
        /// Treats x as the right edge: it subtracts the measured text width, truncated to an int,
        /// and draws from there, so x=200 with text 37.6 wide draws at 163.
        /// </summary>
        public void WriteRight(DrawItemEventArgs e, System.Drawing.Font font, System.Drawing.Brush pencolor, string text, int x, int y)
        {
            System.Drawing.SizeF text_size = e.Graphics.MeasureString(text, font);
            int newx = x - (int)text_size.Width;
            WriteLeft(e, font, pencolor, text, newx, y);
        }

        /// <summary>
        /// Only Left changes. Integer division rounds an odd leftover down, so a gap of 101 places
        /// the control 50 pixels in.
        /// </summary>
        public void Center_Control(Control control)
        {
            control.Left = (control.Parent.Width - control.Width) / 2;
        }

        /// <summary>
        /// Recurses into every container, so a listed name is centred at any depth, each control
        /// within its own parent.
        /// </summary>
        public void Center_Controls(Control.ControlCollection controls)
        {
            foreach (Control ctrl in controls)
            {
                if (centered_controls.Contains(ctrl.Name.ToUpper()))
                {
                    Center_Control(ctrl);
                }
                if(ctrl.HasChildren)
                {
                    Center_Controls(ctrl.Controls);
                }
            }
        }

        /// <summary>
        /// The float size in this Font constructor is in points, and family and style are kept from
        /// the control's current font.
        /// </summary>
        public System.Drawing.Font Change_Font_Size(Control ctrl, int new_size)
        {
            return new System.Drawing.Font(ctrl.Font.FontFamily, new_size, ctrl.Font.Style);
        }

        public System.Drawing.Font Change_Form_Font_Size(float  new_size)
        {
            return new System.Drawing.Font(Font.FontFamily, new_size, Font.Style);
        }

        public void Change_Font_Sizes(Control.ControlCollection controls, int new_size, bool is_main_form=false)
        {
            Label last_label = null; // to hold the last label we find for calculating form font width and height

            if (is_main_form)
            {
                OnBeforeFontChange();
            }
            foreach (Control ctrl in controls)
            {
                if (ctrl.HasChildren == true)
                {
                    // Nested calls leave is_main_form false, so the before/after hooks fire once
                    // per pass and not once per container; children are scaled before their
                    // container is examined.
                    Change_Font_Sizes(ctrl.Controls, new_size);
                }
                if (ctrl is Label)
                {
                    last_label = (Label)ctrl;

                    // Each type branch repeats the name check, so a listed control keeps its font
                    // whatever its type.
                    if (non_resizing_controls.Contains(ctrl.Name.ToUpper()) == false)
                    {
                        Scale_A_Label(ctrl as Label, new_size);
                    }
                }
                if (ctrl is Button)
                {
                    if (non_resizing_controls.Contains(ctrl.Name.ToUpper()) == false)
                    {
                        Scale_A_Button(ctrl as Button, new_size);
                    }
                }
                if (ctrl is TextBox)
                {
                    if (non_resizing_controls.Contains(ctrl.Name.ToUpper()) == false)
                    {
                        Scale_A_TextBox(ctrl as TextBox, new_size);
                    }
                }
                if (ctrl is DateTimePicker)
                {
                    if (non_resizing_controls.Contains(ctrl.Name.ToUpper()) == false)
                    {
                        Scale_A_DateTimePicker(ctrl as DateTimePicker, new_size);
                    }
                }
                if (ctrl is ComboBox)
                {
                    if (non_resizing_controls.Contains(ctrl.Name.ToUpper()) == false)
                    {
                        Scale_A_ComboBox(ctrl as ComboBox, new_size);
                    }
                }
                if (ctrl is ListBox)
                {
                    if (non_resizing_controls.Contains(ctrl.Name.ToUpper()) == false)
                    {
                        Scale_A_ListBox(ctrl as ListBox, new_size);
                    }
                }
                if (ctrl is CheckBox)
                {
                    if (non_resizing_controls.Contains(ctrl.Name.ToUpper()) == false)
                    {
                        Scale_A_CheckBox(ctrl as CheckBox, new_size);
                    }
                }
                if (ctrl is RadioButton)
                {
                    if (non_resizing_controls.Contains(ctrl.Name.ToUpper()) == false)
                    {
                        Scale_A_RadioButton(ctrl as RadioButton, new_size);
                    }
                }

                if(ctrl is DataGridView)
                {
                    if (non_resizing_controls.Contains(ctrl.Name.ToUpper()) == false)
                    {
                        Scale_A_DataGridView(ctrl as DataGridView, new_size);
                    }
                }
            }

            // determine our fonts width and height
            if (last_label != null)
            {
                // last_label is the last Label met at this level only, after its own font was set,
                // so the cell size reflects the latest scaled label. Levels without a label leave
                // the previous values untouched; since nested calls run first, the outermost level
                // with a label wins.
                CurrentFontWidth = last_label.CreateGraphics().MeasureString("_", last_label.Font).ToSize().Width;
                CurrentFontHeight = last_label.CreateGraphics().MeasureString("|", last_label.Font).ToSize().Height;
            }

            if (is_main_form)
            {
                OnFontChange();
            }
        }

        /// <summary>
        /// Only the height changes; the width stays as laid out. "_" width and "|" height serve as
        /// one character cell here and in the other Scale_A_ methods.
        /// </summary>
        public void Scale_A_Label(Label lbl, int new_size)
        {
            lbl.Font = Change_Font_Size(lbl, new_size);
            Size size = lbl.CreateGraphics().MeasureString(lbl.Text, lbl.Font).ToSize();
            int width = lbl.CreateGraphics().MeasureString("_", lbl.Font).ToSize().Width;
            int height = lbl.CreateGraphics().MeasureString("|", lbl.Font).ToSize().Height;
            // test to see if our string is going to fit on a line
            if (size.Width > this.Width - (width * 4))
            {
                // The fit test uses the form's width, but the line count divides by the label's
                // own width less four cells, clamped to 1 to avoid a zero or negative divisor.
                // Example: text 500 wide, label 200, cell 10 gives divisor 160, 4 lines and a
                // height of 5 cells.
                int divisor = lbl.Width - (width * 4);
                if (divisor <= 0) divisor = 1;
                int lines = (size.Width / divisor) + 1;
                lbl.Height = (height * lines) + height;
            }
            else
            {
                // Text that fits gets two cells of height.
                lbl.Height = height * 2;
            }
        }
        /// <summary>
        /// Two cells high and the text width plus four cells wide, so text 60 wide with a cell of 8
        /// gives a button 92 wide.
        /// </summary>
        public void Scale_A_Button(Button btn, int new_size)
        {
            btn.Font = Change_Font_Size(btn, new_size);
            Size size = btn.CreateGraphics().MeasureString(btn.Text, btn.Font).ToSize();
            int width = btn.CreateGraphics().MeasureString("_", btn.Font).ToSize().Width;
            int height = btn.CreateGraphics().MeasureString("|", btn.Font).ToSize().Height;

            btn.Height = height * 2;
            btn.Width = size.Width + (width * 4);
        }
        /// <summary>
        /// Two cells high and the text width plus three cells wide.
        /// </summary>
        private void Scale_A_CheckBox(CheckBox chk, int new_size)
        {
            chk.Font = Change_Font_Size(chk, new_size);
            Size size = chk.CreateGraphics().MeasureString(chk.Text, chk.Font).ToSize();
            int width = chk.CreateGraphics().MeasureString("_", chk.Font).ToSize().Width;
            int height = chk.CreateGraphics().MeasureString("|", chk.Font).ToSize().Height;

            chk.Height = height * 2;
            chk.Width = size.Width + (width * 3);
        }

        private void Scale_A_RadioButton(RadioButton rdb, int new_size)
        {
            rdb.Font = Change_Font_Size(rdb, new_size);
            Size size = rdb.CreateGraphics().MeasureString(rdb.Text, rdb.Font).ToSize();

            int width = rdb.CreateGraphics().MeasureString("_", rdb.Font).ToSize().Width;
            int height = rdb.CreateGraphics().MeasureString("|", rdb.Font).ToSize().Height;
            rdb.Height = height * 2;
            rdb.Width = size.Width + (width * 3);
        }
        private void Scale_A_ListBox(ListBox lbx, int new_size)
        {
            lbx.Font = Change_Font_Size(lbx, new_size);
        }
        /// <summary>
        /// Sized to the widest of the current text and every item's string, plus four cells.
        /// </summary>
        private void Scale_A_ComboBox(ComboBox cmb, int new_size)
        {
            cmb.Font = Change_Font_Size(cmb, new_size);
            Size size = cmb.CreateGraphics().MeasureString(cmb.Text, cmb.Font).ToSize();
            int width = cmb.CreateGraphics().MeasureString("_", cmb.Font).ToSize().Width;
            int height = cmb.CreateGraphics().MeasureString("|", cmb.Font).ToSize().Height;
            foreach(var item in cmb.Items)
            {
                int new_width = cmb.CreateGraphics().MeasureString(item.ToString(), cmb.Font).ToSize().Width;
                if(new_width > size.Width)
                {
                    size.Width = new_width;
                }
            }
            cmb.Height = height * 2;
            cmb.Width = size.Width + (width * 4);
        }

        private void Scale_A_DateTimePicker(DateTimePicker dtp, int new_size)
        {
            dtp.Font = Change_Font_Size(dtp, new_size);
            Size size = dtp.CreateGraphics().MeasureString(dtp.Text, dtp.Font).ToSize();
            int width = dtp.CreateGraphics().MeasureString("_", dtp.Font).ToSize().Width;
            int height = dtp.CreateGraphics().MeasureString("|", dtp.Font).ToSize().Height;
            dtp.Height = height * 2;
            // Width is always twelve "_" cells, whatever date is shown.
            dtp.Width = width * 12;
        }
        private void Scale_A_TextBox(TextBox txt, int new_size)
        {
            int _initial_width = txt.CreateGraphics().MeasureString("_", txt.Font).ToSize().Width;
            int _initial_height = txt.CreateGraphics().MeasureString("|", txt.Font).ToSize().Height;
            // Ratios are taken with the old font before it changes, so the box keeps the same
            // number of character cells: rows from Height and columns from Width.
            float _height_multiplier = (float)txt.Height / _initial_height;
            float _width_multiplier = (float)txt.Width / _initial_width;

            txt.Font = Change_Font_Size(txt, new_size);
            int width = txt.CreateGraphics().MeasureString("_", txt.Font).ToSize().Width;
            int height = txt.CreateGraphics().MeasureString("|", txt.Font).ToSize().Height;
            // Example: a 100x20 box with an old cell of 5x10 holds 20 columns and 2 rows; a new
            // cell of 7x14 makes it 140x28.
            txt.Height = (int)(_height_multiplier * height);
            txt.Width = (int)(_width_multiplier * width);
            // test to see if our string is going to fit on a line
            if (txt.Width > this.Width - (width * 4))
            {
                // Capped at the form width less four cells, the same margin Scale_A_Label tests
                // against.
                txt.Width = this.Width - (width * 4);
            }
        }

        /// <summary>
        /// Fits the panel height to children that are undocked or docked top or bottom. min_top
        /// starts at half the panel height, so only children above the middle lower it. Example: a
        /// panel 100 high with children spanning 30 to 80 gets padding 20 and a height of 130.
        /// </summary>
        private void Scale_A_Panel(Panel pnl)
        {
            const int minimum_top_padding = 10; // pixels
            int min_top = pnl.Height / 2;
            int max_bottom = 0;
            int additional_padding = 0;

            foreach (Control ctrl in pnl.Controls)
            {
                if (ctrl.Dock != DockStyle.None && ctrl.Dock != DockStyle.Top && ctrl.Dock != DockStyle.Bottom)
                {
                    continue;
                }
                if (ctrl.Top < min_top)
                {
                    min_top = ctrl.Top;
                }
                if ((ctrl.Top + ctrl.Height) > max_bottom)
                {
                    max_bottom = ctrl.Top + ctrl.Height;
                }
            }

            if (min_top > 0)
            {
                additional_padding = min_top - minimum_top_padding;
            }

            pnl.Height = max_bottom + min_top + additional_padding;
        }

        private void Scale_A_DataGridView(DataGridView dgv, int new_size)
        {
            dgv.Font = Change_Font_Size(dgv, new_size);
        }

        /// <summary>
        /// Takes the size from cConfiguration.Font_Size and runs the main-form pass, then
        /// re-centres. The finally pops the freeze even if scaling throws, so pnlWorkSpace is not
        /// left unpainted.
        /// </summary>
        public void Resize_Form_Controls(bool from_resize = false)
        {
            //disable updates to main pnl
            pushFreezeLayout();
            try
            {
                Change_Font_Sizes(Controls, cConfiguration.Font_Size, true);

                Center_Controls(Controls);
            } finally
            {
                popFreezeLayout();
            }
        }
        public void Make_Fonts_Larger(object sender, EventArgs e)
        {
            // Adds 2 only while below 22, so from an even size it stops at 22, while 21 would
            // become 23. The form is rescaled even when the size did not change.
            if (cConfiguration.Font_Size < 22)
            {
                cConfiguration.Font_Size += 2;
            }
            Cursor = Cursors.WaitCursor;
            Resize_Form_Controls();
            Cursor = Cursors.Default;
        }
        public void Make_Fonts_Smaller(object sender, EventArgs e)
        {
            // Subtracts 2 only while above 6, so from an even size it stops at 6, while 7 would
            // become 5.
            if (cConfiguration.Font_Size > 6)
            {
                cConfiguration.Font_Size -= 2;
            }
            Cursor = Cursors.WaitCursor;
            Resize_Form_Controls();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Six cells wide and 1.8 cells high, truncated, so a cell of 8x15 gives 48x27.
        /// </summary>
        public void fix_buttonsize(Button btn, Size charsize)
        {
            btn.Width = charsize.Width * 6;
            btn.Height = (int)(charsize.Height * 1.8);
        }

        public virtual void OnMinimize()
        {

        }
        public virtual void OnNormalize()
        {

        }
        public virtual void OnMaximize()
        {

        }
        /// <summary>
        /// Does nothing when no callback is set.
        /// </summary>
        public void OnSiteChanged(string SiteId)
        {
            if (_onsitechanged != null)
            {
                _onsitechanged(SiteId);
            }
        }

        /// <summary>
        /// Reading parent.Handle creates the window handle if it does not exist yet.
        /// </summary>
        public static void SuspendDrawing(Control parent)
        {
            SendMessage(parent.Handle, WM_SETREDRAW, false, 0);
        }

        public static void ResumeDrawing(Control parent)
        {
            SendMessage(parent.Handle, WM_SETREDRAW, true, 0);
            // Refresh is needed because nothing was painted while redrawing was off.
            parent.Refresh();
        }

        public void pushFreezeLayout()
        {
            /*
             * master nested layout freezer, don't freeze any sub layouts
             */
            if (freezeLayoutDepth == 0)
            {
                // ContainsKey matches by name among the form's direct children only, so a
                // pnlWorkSpace nested deeper is not frozen.
                bool has_main_workspace = Controls.ContainsKey("pnlWorkSpace");
                if(has_main_workspace)
                {
                    frmEmbeddableForm.SuspendDrawing(Controls["pnlWorkSpace"]);
                }
            }
            freezeLayoutDepth++;
        }

        public void popFreezeLayout()
        {
            /*
             * see notes in pushFreezeLayout
             */
            freezeLayoutDepth = (freezeLayoutDepth > 0) ? freezeLayoutDepth - 1 : 0;
            // The clamp stops an unmatched pop from driving the count negative, which would make
            // the next push skip the suspend.
            if (freezeLayoutDepth == 0)
            {
                bool has_main_workspace = Controls.ContainsKey("pnlWorkSpace");
                if (has_main_workspace)
                {
                    frmEmbeddableForm.ResumeDrawing(Controls["pnlWorkSpace"]);
                }
                
            }
        }
        protected override void Dispose(bool disposing)
        {
            // components is only created in InitializeComponent, and it is disposed only on an
            // explicit dispose, not from the finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Font-based auto scaling is set here, separately from the run-time scaling above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "frmEmbeddableForm";
        }
    }

    static class Program
    {
        /// <summary>
        /// Windows Forms needs the UI thread in a single-threaded COM apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The using block disposes the single-instance guard when the main form's message loop
            // returns.
            using (cSingleInstance instance = new cSingleInstance("ValsaTro"))
            {
                // A second launch calls cSingleInstance.ShowOtherInstance and exits without
                // opening a form.
                if (!instance.IsSingleInstance)
                {
                    cSingleInstance.ShowOtherInstance();
                    return;
                }
                // Passes the command-line arguments to the main form and blocks until it closes.
                Application.Run(new frmMain(args));
            }
        }
    }
}
