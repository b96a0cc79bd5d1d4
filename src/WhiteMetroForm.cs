using System.Drawing;
using System.Windows.Forms;

namespace ValsaTro
{
    /// <summary>
    /// Plain white window without the system title bar. Since there is no title bar to grab, the
    /// controls handed to Form_Movement_Handle let the user drag the window.
    /// </summary>
    public class WhiteMetroForm : Form
    {
        private bool dragging = false;
        private Point drag_point;       // cursor position at the last move, in screen coordinates
        private FormWindowState window_state = FormWindowState.Normal;
        private Rectangle normal_bounds;

        public WhiteMetroForm() : this(false) { }

        public WhiteMetroForm(bool hide_title)
        {
            BackColor = Color.White;
            HideTitle = hide_title;
        }

        /// <summary>
        /// True leaves the window borderless, with no system title bar; false gives it the
        /// standard sizable frame and title.
        /// </summary>
        public bool HideTitle
        {
            get { return FormBorderStyle == FormBorderStyle.None; }
            set { FormBorderStyle = value ? FormBorderStyle.None : FormBorderStyle.Sizable; }
        }

        /// <summary>
        /// Maximizing fills the working area of the screen the window is on, as a window without
        /// a title bar is kept off the task bar, and restoring puts back the bounds it had;
        /// minimizing is left to the system.
        /// </summary>
        public new FormWindowState WindowState
        {
            get { return (base.WindowState == FormWindowState.Minimized) ? FormWindowState.Minimized : window_state; }
            set
            {
                if (value == FormWindowState.Minimized)
                {
                    base.WindowState = value;
                }
                else if (value != window_state)
                {
                    if (value == FormWindowState.Maximized)
                    {
                        normal_bounds = Bounds;
                        Bounds = Screen.FromControl(this).WorkingArea;
                    }
                    else
                    {
                        Bounds = normal_bounds;
                    }
                    window_state = value;
                }
            }
        }

        public void Form_Movement_Handle(Control handle)
        {
            handle.MouseDown += new MouseEventHandler(Handle_MouseDown);
            handle.MouseMove += new MouseEventHandler(Handle_MouseMove);
            handle.MouseUp += new MouseEventHandler(Handle_MouseUp);
        }

        private void Handle_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                dragging = true;
                drag_point = Control.MousePosition;
            }
        }

        private void Handle_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragging)
            {
                Point now = Control.MousePosition;
                Location = new Point(Left + now.X - drag_point.X, Top + now.Y - drag_point.Y);
                drag_point = now;
            }
        }

        private void Handle_MouseUp(object sender, MouseEventArgs e)
        {
            dragging = false;
        }
    }
}
