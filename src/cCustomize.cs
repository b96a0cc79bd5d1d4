/*
 * Sets the program's name, version and description on the shared cGlobal, registers each
 * embeddable form type under an upper-case key, refreshes the main window title, and names the
 * start and home forms.
 */
using System;
using System.Windows.Forms;

namespace ValsaTro
{
    public class cCustomize
    {
        private cGlobal Global = null;

        public cCustomize(cGlobal global)
        {
            Global = global;

            // Customize the System
            Global.ProgramName = "Program Name";
            Global.ProgramVersion = "Version 1.0";
            Global.ProgramDescription = "Program Description";

            // Replace Sample Forms with Customized Forms
            Global.Available_Forms.Add("FRMABOUT", typeof(frmAbout));
            Global.Available_Forms.Add("FRMLOGIN", typeof(frmLogin));
            Global.Available_Forms.Add("FRMPLEASEWAIT", typeof(frmPleaseWait));
            Global.Available_Forms.Add("FRMHOME", typeof(frmHome));
            Global.Available_Forms.Add("FRMIMPORT", typeof(frmImport));
            Global.Available_Forms.Add("FRMDLGOPTIONS", typeof(frmDlgOptions));
            Global.Available_Forms.Add("FRMRETURNS", typeof(frmReturns));

            // Perform some small customizations based on the above settings
            Global.MainForm.UpdateTitle(Global);

            Global.FirstForm = "FRMLOGIN";
            Global.HomeForm = "FRMHOME";
        }

        private void perform_close_app(object sender, EventArgs e)
        {
            Application.Exit();
        }
    }
}
