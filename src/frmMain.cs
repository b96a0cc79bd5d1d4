/*
 * Main window that hosts the embedded forms and owns the header, menu line and site picker. The
 * constructor creates the shared cGlobal around this form, and the first Activated event restores
 * the saved bounds and shows the first form. Login and logout switch the menu panel between a 33
 * px row and a 3 px strip. Every resize or maximize toggle refits the mnuMain items by choosing
 * text or icon for each. Load_Sites_Menu fetches the sites from the gateway into Global.Sites,
 * mnuSites and the parallel slimcd_batch lists, then clicks an entry so that the click handlers
 * set the current site id and the batch ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

using System.Net;

using System.Configuration;

using SlimCD;

namespace ValsaTro
{
    /// <summary>
    /// Main window of the application, sets up the other windows and
    /// provides services such as menus and site selection
    /// </summary>
    [DesignerCategory("form")]
    public partial class frmMain : WhiteMetroForm
    {
        #region Private Members

        /// <summary>
        /// Shared application state, created in the constructor with this form. Its Sites,
        /// UserSettings and embedded-form names are read here, and ShowForm is used to switch the
        /// embedded form.
        /// </summary>
        public cGlobal Global = null;
        /// <summary>
        /// Activated fires every time the window regains focus, so this flag limits the bounds
        /// restore and first-form display to the first activation.
        /// </summary>
        private bool FirstRun = true;
        /// <summary>
        /// Per-item width cache keyed by position in mnuMain.Items. Scale_Menu_Line builds it on
        /// its first call and nothing rebuilds it, so it reflects the items present at that time.
        /// </summary>
        private Dictionary<int, cMenuWidth> menu_widths = null;

        #endregion

        /// <summary>
        /// Set up the display and the windows
        /// </summary>
        public frmMain(string[] args)
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            
            // Set Global
            Global = new cGlobal(this);

            // Set subwindow passin variables
            HideTitle = true;

            // Set mouse drags
            Form_Movement_Handle(pnlTitle);
            Form_Movement_Handle(pnlHeader);
            Form_Movement_Handle(picIcon);
            Form_Movement_Handle(lblProgramTitle);
            Form_Movement_Handle(lblProgramVersion);
            Form_Movement_Handle(pnlSwish);

            // Hide menu while not logged in
            pnlMenu.Height = 3;
        }

        /// <summary>
        /// Occurs when the main form focus is obtained.
        /// </summary>
        private void frmMain_Activated(object sender, EventArgs e)
        {
            // Without this check, every refocus would reload the saved bounds and reshow the first
            // form over whatever the user had opened.
            if (FirstRun)
            {
                // Load Location and Size first
                Global.LoadFormLocationAndSize();

                // show the first form
                Global.ShowForm(Global.FirstForm);

                // Cleared only after ShowForm returns, so the restore and first form run exactly
                // once per window.
                FirstRun = false;
            }

            
        }

        /// <summary>
        /// Occurs when the main form is closing.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saving here lets LoadFormLocationAndSize restore the same bounds on the next first
            // activation.
            Global.SaveFormLocationAndSize();
        }

        /// <summary>
        /// Fired on login and changes menu items to logged in
        /// </summary>
        public void OnLogin()
        {
            // 33 matches the designer height of pnlMenu and shows the full menu row; OnLogout
            // collapses it back to 3.
            pnlMenu.Height = 33;//logout and options
            mnuMain.Visible = btnOptions.Visible = true;

            // Sites load first; Scale_Menu_Line then fits the now visible mnuMain items into
            // pnlMenu's width.
            Load_Sites_Menu("0");
            Scale_Menu_Line();
        }

        /// <summary>
        /// Called by Embedded_Form.
        /// Can cancel when the form changes.
        /// </summary>
        /// <param name="current_embedded_form">Current embedded form, as requested by it.</param>
        /// <param name="new_embedded_form">New embedded form, as requested by it.</param>
        /// <returns>True, usually, but false if form change is to be prevented.</returns>
        public bool OnEmbeddedFormChange(string current_embedded_form, string new_embedded_form)
        {
            // Returns true in every case, so no form change requested by an embedded form is
            // vetoed.
            return true;
        }

        /// <summary>
        /// Fired when logged out to change menu items to logged out.
        /// </summary>
        public void OnLogout()
        {
            // Clearing mnuSites keeps sites from the previous session out of the picker after
            // logout.
            pnlMenu.Height = 3;
            mnuSites.Items.Clear();
            mnuMain.Visible = btnOptions.Visible = false;
        }

        private void btnMinimize_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void btnMaximize_Click(object sender, EventArgs e)
        {
            // Toggles between maximized and normal. The button image shows the state a click will
            // produce next, and the caption buttons sit 6 px lower while maximized.
            if (this.WindowState == FormWindowState.Maximized)
            {
                this.WindowState = FormWindowState.Normal;
                // The window width has just changed, so the menu line is refitted to the new
                // pnlMenu width.
                Scale_Menu_Line();
                btnMaximize.Image = Properties.Resources.maximize1;
                
                btnMinimize.Top = 0;
                btnMaximize.Top = 0;
                btnExit.Top = 0;
            }
            else
            {
                this.WindowState = FormWindowState.Maximized;
                btnMaximize.Image = Properties.Resources.normal;
                Scale_Menu_Line();
                btnMinimize.Top = 6;
                btnMaximize.Top = 6;
                btnExit.Top = 6;
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Update title in case it changed
        /// </summary>
        public void UpdateTitle(cGlobal g)
        {
            // Name and version come from the file version info of the executing assembly and
            // overwrite whatever g held before being shown in the header labels.
            g.ProgramName = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;
            g.ProgramVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
            lblProgramTitle.Text = g.ProgramName;
            lblProgramVersion.Text = g.ProgramVersion;
        }

        private void JumpToPage(object sender, EventArgs e)
        {
            ToolStripItem menu_clicked = (ToolStripItem)sender;
        }

        /// <summary>
        /// Picks text-plus-icon when the form is at least minimum_width wide, otherwise icon only;
        /// for example, minimum 400 and width 500 gives ImageAndText.
        /// </summary>
        private ToolStripItemDisplayStyle SetMenuMode(int minimum_width)
        {
            if (this.Width >= minimum_width)
            {
                return ToolStripItemDisplayStyle.ImageAndText;
            }
            else
            {
                return ToolStripItemDisplayStyle.Image;
            }
        }

        private void frmMain_Resize(object sender, EventArgs e)
        {
            // Show icon for each menu item, or the name if there
            // is enough room
            if (this.Width > 560)
            {
                pnlSwish.BackgroundImage = Properties.Resources.swish;
                lblProgramVersion.Visible = true;
            }
            else
            {
                pnlSwish.BackgroundImage = null;
                lblProgramVersion.Visible = false;
            }

            if (this.Width > 300)
            {
                lblProgramTitle.Top = 3;
                lblProgramVersion.Top = 35;
            }
            else
            {
                lblProgramTitle.Top = 15;
                lblProgramVersion.Top = 47;
            }

            // Runs on every resize so that the menu mode follows the new width.
            Scale_Menu_Line();
        }

        /// <summary>
        /// Measures each item twice by switching DisplayStyle and reading Width, which the item
        /// recalculates for each style. Every item must be a ToolStripMenuItem or the foreach cast
        /// throws. Each item is left in ImageAndText mode.
        /// </summary>
        private void Calculate_Menu_Widths()
        {
            menu_widths = new Dictionary<int, cMenuWidth>();

            // Determine sizes
            int index = 0;
            foreach (ToolStripMenuItem item in mnuMain.Items)
            {
                item.DisplayStyle = ToolStripItemDisplayStyle.Image;
                int iconic_width = item.Width;
                item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                int textual_width = item.Width;
                cMenuWidth menu_width = new cMenuWidth(iconic_width, textual_width);
                menu_widths.Add(index, menu_width);
                index++;
            }
        }

        /// <summary>
        /// 166 is the designer width of pnlSites: two 80 px buttons at left 3 and 83.
        /// Scale_Menu_Line reserves this same 166 when it chooses this layout.
        /// </summary>
        private void Big_Buttons()
        {
            pnlSites.Width = 166;
            btnOptions.Width = 80;
            btnLogout.Left = 83;
            btnLogout.Width = 80;

            btnOptions.Text = "&Options";
            btnLogout.Text = "Logout";
        }
        /// <summary>
        /// Icon-only 25 px buttons shrink pnlSites to 56 px, the width Scale_Menu_Line reserves for
        /// this layout.
        /// </summary>
        private void Small_Buttons()
        {
            btnOptions.Text = "";
            btnLogout.Text = "";
            btnOptions.Width = 25;
            btnLogout.Left = 28;
            btnLogout.Width = 25;
            pnlSites.Width = 56;
        }

        /// <summary>
        /// Sums each cached Utility, the width the item would take in its currently planned mode;
        /// the shrink loop recomputes this after every change.
        /// </summary>
        private int Proposed_Menu_Width()
        {
            int iRetVal = 0;
            foreach (cMenuWidth menu_width in menu_widths.Values)
            {
                iRetVal += menu_width.Utility;
            }
            return iRetVal;
        }
        /// <summary>
        /// Three tiers. Suppose Import is 55 text/30 icon and Returns 59/30, giving 114 full text.
        /// At width 300, 114+166=280 fits, so big buttons and all text. At 200, small buttons and
        /// all text since 114+56=170&lt;200. At 150, Returns shrinks to 30 (85+56=141≤150) and
        /// Import keeps its text.
        /// </summary>
        private void Scale_Menu_Line()
        {
            int iTotalWidth = pnlMenu.Width;

            if (menu_widths == null)
            {
                Calculate_Menu_Widths();
            }

            // Check whether all text is possible
            int iFullTextWidth = 0;
            foreach (cMenuWidth menu_width in menu_widths.Values)
            {
                iFullTextWidth += menu_width.Textual_Width;
                // Resets every Utility to full text on each call, so a previous narrow layout
                // doesn't persist after the window widens.
                menu_width.Utility = menu_width.Textual_Width;
            }

            // Strict less-than: an exact fit counts as too narrow for this tier.
            if (iFullTextWidth + 166 < iTotalWidth)
            {
                Big_Buttons();
                // Display all text, because there is room
                foreach (ToolStripMenuItem item in mnuMain.Items)
                {
                    item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                }
            }
            else
            {
                Small_Buttons();

                // Not enough room for all text, check how list fits
                if (iFullTextWidth + 56 < iTotalWidth)
                {
                    foreach (ToolStripMenuItem item in mnuMain.Items)
                    {
                        item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    }
                }
                else // Mix text and no text
                {
                    // Start by shrinking the last item until it all fits
                    int iIndex = mnuMain.Items.Count;
                    // Walks backward from the last item, so the leftmost items keep their text
                    // longest. The fit is checked before each shrink, and if nothing fits every
                    // item ends up iconic.
                    while (iIndex > 0)
                    {
                        iIndex--;
                        if (Proposed_Menu_Width() + 56 > iTotalWidth)
                        {
                            // Set to iconic width
                            menu_widths[iIndex].Utility = menu_widths[iIndex].Iconic_Width;
                        }
                        else
                        {
                           // We have computed what can replace text
                           break;
                        }
                    }

                    for (iIndex = 0; iIndex < mnuMain.Items.Count; iIndex++)
                    {
                        // Mode is inferred by comparing Utility with the iconic width, so an item
                        // whose text and icon widths are equal is shown icon-only.
                        if (menu_widths[iIndex].Utility == menu_widths[iIndex].Iconic_Width)
                        {
                            mnuMain.Items[iIndex].DisplayStyle = ToolStripItemDisplayStyle.Image;
                        }
                        else
                        {
                            mnuMain.Items[iIndex].DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Records the form currently showing as the previous one before switching to the about
        /// form.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // in case invoked from form != "FRMABOUT"
            Global.Previous_Embedded_Form_Name = Global.Current_Embedded_Form_Name;
            Global.ShowForm("FRMABOUT");
        }

        /// <summary>
        /// Clears the picker, labels and the four slimcd_batch lists, then returns early if either
        /// gateway credential is blank. Otherwise it queries the gateway, filters sites by user
        /// settings, may add a None entry, and finally clicks one entry so that its handler sets
        /// the active site.
        /// </summary>
        public void Load_Sites_Menu(string defaultSiteId = "0")
        {
            // User default site id; 0 means no default and lets every site through the filter
            // below.
            var settingsDefaultSiteId = 0;
            lblSiteID.Visible = false;
            lblSiteDropDown.Visible = false;
            mnuSites.Items.Clear();
            // These four lists are kept parallel, one index per site across all of them, and
            // SiteMenuItemClicked relies on this to pair SiteID with PriceID.
            slimcd_batch.siteid_list.Clear();
            slimcd_batch.sitename_list.Clear();
            slimcd_batch.priceid_list.Clear();
            slimcd_batch.businesstype_list.Clear();

            // Returns before the try, so the site labels stay hidden and the menu stays empty.
            if (String.IsNullOrWhiteSpace(cConfiguration.SlimCD_Gateway_Username)) { return; }
            if (String.IsNullOrWhiteSpace(cConfiguration.SlimCD_Gateway_Password)) { return; }

            try
            {
                SlimCD.Login.GetUserClientSiteRequest request_info = new SlimCD.Login.GetUserClientSiteRequest();
                request_info.username = cConfiguration.SlimCD_Gateway_Username;
                request_info.password = cConfiguration.SlimCD_Gateway_Password;

                SlimCD.Login slimcd_login = new SlimCD.Login(cConfiguration.SlimCD_Trans_URL, cConfiguration.SlimCD_Stats_URL);

                // Proxy
                slimcd_login.UsePreconfigProxy = cConfiguration.proxy_preconfig;
                // Proxy choice: the system proxy when proxy_preconfig is set; an explicit WebProxy
                // when an ip is configured; otherwise null.
                IWebProxy iWebProxy = null;
                try
                {
                    if (!cConfiguration.proxy_preconfig)
                    {
                        if (!string.IsNullOrWhiteSpace(cConfiguration.proxy_ip))
                        {
                            WebProxy webProxy = new WebProxy();
                            if (cConfiguration.proxy_port == 0)
                            {
                                webProxy.Address = new Uri(cConfiguration.proxy_ip);
                            }
                            else
                            {
                                webProxy.Address = new UriBuilder("http", cConfiguration.proxy_ip, cConfiguration.proxy_port).Uri;
                            }
                            // A username switches to explicit credentials. Without one, the
                            // default credentials of the logged-on Windows user are sent.
                            if (!string.IsNullOrWhiteSpace(cConfiguration.proxy_username))
                            {
                                webProxy.UseDefaultCredentials = false;
                                webProxy.Credentials = new NetworkCredential(cConfiguration.proxy_username, cConfiguration.proxy_password);
                            }
                            else
                            {
                                webProxy.UseDefaultCredentials = true;
                            }
                            iWebProxy = webProxy;
                        }
                    }
                    else
                    {
                        // Configured under Internet Options
                        iWebProxy = WebRequest.GetSystemWebProxy();
                    }

                }
                catch (Exception ex)
                {
                    // Log but do not break
                    this.Global.PopupErrorDialog("Proxy Configuration Error", "An exception occurred while setting up the proxy." + Environment.NewLine + Environment.NewLine + "Exception : " + ex.Message + Environment.NewLine + Environment.NewLine + "Proxy Use Disabled");
                    // After the error dialog the request continues with no explicit proxy, not
                    // aborted.
                    iWebProxy = null;
                }
                slimcd_login.Proxy = iWebProxy;

                SlimCD.Login.GetUserClientSiteReply reply_info = slimcd_login.GetUserClientSite(request_info, 60);
                // Compared case-insensitively through ToUpper. On any other response Global.Sites
                // is left as it was, while the menu and batch lists stay empty from the clearing
                // above.
                if (reply_info.response.ToUpper() == "SUCCESS")
                {
                    Global.Sites.Clear();
                    foreach (SlimCD.Login.Site site in reply_info.sites)
                    {
                        cSite newSite = new cSite();
                        newSite.clientid = site.clientid;
                        newSite.siteid = site.siteid;
                        newSite.priceid = site.priceid;
                        newSite.merchantid = site.merchantid;
                        newSite.businesstype = site.businesstype;
                        newSite.creditroute = site.creditroute;
                        newSite.checkroute = site.checkroute;
                        newSite.giftroute = site.giftroute;
                        newSite.cardtypes = site.cardtypes;
                        newSite.checkmask = site.checkmask;
                        newSite.clientname = site.clientname;
                        newSite.sitename = site.sitename;
                        newSite.dba = site.dba;
                        newSite.address = site.address;
                        newSite.address2 = site.address2;
                        newSite.city = site.city;
                        newSite.state = site.state;
                        newSite.zip = site.zip;
                        newSite.country = site.country;
                        newSite.phone = site.phone;
                        newSite.email = site.email;
                        newSite.surcharge_percent = site.surcharge_percentage;
                        newSite.force_surcharge = site.force_surcharge;
                        newSite.skip_surcharge_binlookup = site.skip_surcharge_binlookup;
                        // Percent string parsed with default 0.00: "3.5" makes the surcharge
                        // active, while "", "0" or text that won't parse leave it inactive.
                        newSite.surcharge_active =  cUtilities.safe_str_to_double(newSite.surcharge_percent, 0.00) > 0.00;
                        newSite.level3indicator = site.level3indicator;

                       
                        if (Global != null)
                        {
                            if (Global.UserSettings != null)
                            {
                                settingsDefaultSiteId = Global.UserSettings.defaultsiteid;
                            }
                        }

                        // With seeallsites or no default, every site is added. Otherwise only the
                        // site whose id equals the default is added; for example, default 1234
                        // leaves just site 1234 in the picker.
                        if (Global.UserSettings.seeallsites || settingsDefaultSiteId == 0)
                        {
                            Global.Sites.Add(newSite.siteid.ToString(), newSite);

                            var newMenu = new System.Windows.Forms.ToolStripMenuItem();
                            newMenu.Text = newMenu.Name = site.sitename;
                            // The Tag carries the site id as a string, which both the click
                            // handler and the default lookup below compare against.
                            newMenu.Tag = site.siteid.ToString();
                            newMenu.Click += new System.EventHandler(this.SiteMenuItemClicked);
                            mnuSites.Items.Add(newMenu);

                            slimcd_batch.siteid_list.Add(site.siteid.ToString());
                            slimcd_batch.sitename_list.Add(site.sitename.ToString());
                            slimcd_batch.priceid_list.Add(site.priceid.ToString());
                            slimcd_batch.businesstype_list.Add(site.businesstype.ToString());
                        }
                        else
                        {
                            if (settingsDefaultSiteId == newSite.siteid)
                            {
                                Global.Sites.Add(newSite.siteid.ToString(), newSite);

                                var newMenu = new System.Windows.Forms.ToolStripMenuItem();
                                newMenu.Text = newMenu.Name = site.sitename;
                                newMenu.Tag = site.siteid.ToString();
                                newMenu.Click += new System.EventHandler(this.SiteMenuItemClicked);
                                mnuSites.Items.Add(newMenu);

                                slimcd_batch.siteid_list.Add(site.siteid.ToString());
                                slimcd_batch.sitename_list.Add(site.sitename.ToString());
                                slimcd_batch.priceid_list.Add(site.priceid.ToString());
                                slimcd_batch.businesstype_list.Add(site.businesstype.ToString());
                            }
                        }
                    }

                    if (Global != null)
                    {
                        if (Global.UserSettings != null)
                        {
                            // -1 adds a "None" entry. The ContainsKey guard checks item Names,
                            // which are the site names, so a site named "None" suppresses it.
                            if (Global.UserSettings.defaultsiteid == -1)
                            {
                                if (!mnuSites.Items.ContainsKey("None"))
                                {
                                    var newMenu = new System.Windows.Forms.ToolStripMenuItem();
                                    newMenu.Text = newMenu.Name = "None";
                                    newMenu.Tag = "0";
                                    newMenu.Click += new System.EventHandler(this.SiteMenuNoneClicked);
                                    // Inserted at index 0, so None is the entry clicked when no
                                    // current site id is set or the default isn't found.
                                    mnuSites.Items.Insert(0, newMenu);

                                    cUtilities.Log("NONE added to Sites menu");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Records and logs the message, then rethrows. The label visibility lines at the
                // end are skipped, so both labels stay hidden.
                Global.Last_Error_Message = "Unable to load Sites List.";
                cUtilities.Log(Global.Last_Error_Message);
                throw ex;
            }

            //new section needed to use user defaults if available and correct
            if (mnuSites.Items.Count > 0)
            {
                // The current site id only chooses the branch: blank clicks the first entry;
                // otherwise the entry whose Tag equals the user default is clicked, the last match
                // winning, with the first entry as fallback.
                if (String.IsNullOrWhiteSpace(cConfiguration.SlimCD_Current_Site_Id))
                {
                    // PerformClick raises Click, so SiteMenuItemClicked or SiteMenuNoneClicked
                    // sets the current site and batch ids.
                    mnuSites.Items[0].PerformClick(); // Current site id was blank, so click to guarantee activation
                }
                else
                {
                    int itemCount = mnuSites.Items.Count;
                    int defaultSiteIndex = -1;

                    for (int i = 0; i < itemCount; i++)
                    {
                        if (mnuSites.Items[i].Tag.Equals(settingsDefaultSiteId.ToString()))
                        {
                            defaultSiteIndex = i;
                        }
                    }

                    if (defaultSiteIndex > -1)
                    {
                        mnuSites.Items[defaultSiteIndex].PerformClick();
                    }
                    else
                    {
                        mnuSites.Items[0].PerformClick();
                    }
                }
            }

            // The site name shows whenever any entry exists, but the dropdown arrow only appears
            // when there is more than one to choose from.
            lblSiteID.Visible = (mnuSites.Items.Count > 0);
            lblSiteDropDown.Visible = (mnuSites.Items.Count > 1);
        }
        private void SiteMenuItemClicked(object sender, EventArgs e)
        {
            // Shows the site name and sets the current id from Tag. It then scans siteid_list for
            // that id and copies the SiteID and PriceID at the same index; if no entry matches,
            // the batch ids keep their previous values.
            lblSiteID.Text = ((ToolStripMenuItem)sender).Text;
            lblSiteID.Tag = ((ToolStripMenuItem)sender).Tag;

            cConfiguration.SlimCD_Current_Site_Id = (string)((ToolStripMenuItem)sender).Tag;

            for (int i = 0; i < slimcd_batch.siteid_list.Count; i++)
            {
                if(slimcd_batch.siteid_list[i].ToString().Equals(cConfiguration.SlimCD_Current_Site_Id))
                {
                    slimcd_batch.SiteID = slimcd_batch.siteid_list[i];
                    slimcd_batch.PriceID = slimcd_batch.priceid_list[i];
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the current site and both batch ids to "0". The current embedded form is notified
        /// through OnSiteChanged only if it has been instantiated.
        /// </summary>
        private void SiteMenuNoneClicked(object sender, EventArgs e)
        {
            lblSiteID.Text = ((ToolStripMenuItem)sender).Text;
            lblSiteID.Tag = ((ToolStripMenuItem)sender).Tag;

            cConfiguration.SlimCD_Current_Site_Id = "0";

            slimcd_batch.SiteID = "0";
            slimcd_batch.PriceID = "0";

            if (Global.Instantiated_Forms.ContainsKey(Global.Current_Embedded_Form_Name))
            {
                Global.Instantiated_Forms[Global.Current_Embedded_Form_Name].OnSiteChanged(cConfiguration.SlimCD_Current_Site_Id);
            }
        }

        private void lblSiteID_Click(object sender, EventArgs e)
        {
            // A left click opens the same context menu that a right click on the label would, at
            // the cursor position.
            lblSiteID.ContextMenuStrip.Show(Control.MousePosition);
        }

        private void lblSiteDropDown_Click(object sender, EventArgs e)
        {
            lblSiteDropDown.ContextMenuStrip.Show(Control.MousePosition);
        }


        private void btnOptions_Click(object sender, EventArgs e)
        {
            btnOptions.ContextMenuStrip.Show(Control.MousePosition);
        }

        /// <summary>
        /// Returns home only when a home form is set and the current form name contains neither
        /// LOGIN nor ERROR, case-insensitively, so neither screen can be left this way.
        /// </summary>
        private void picIcon_DoubleClick(object sender, EventArgs e)
        {
            
            // Return to Home Page
            if (Global.HomeForm != "")
            {
                if(!Global.Current_Embedded_Form_Name.ToUpper().Contains("LOGIN") && !Global.Current_Embedded_Form_Name.ToUpper().Contains("ERROR"))
                {
                    Global.Previous_Embedded_Form_Name = Global.Current_Embedded_Form_Name;
                    Global.ShowForm(Global.HomeForm);
                }
            }
        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // in case invoked from form != "FRMDLGOPTIONS"
            Global.Previous_Embedded_Form_Name = Global.Current_Embedded_Form_Name;
            Global.ShowForm("FRMDLGOPTIONS");
        }

        private void importToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // in case invoked from form != "FRMIMPORT"
            Global.Previous_Embedded_Form_Name = Global.Current_Embedded_Form_Name;
            Global.ShowForm("FRMIMPORT");
        }

        private void returnsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // in case invoked from form != "FRMRETURNS"
            Global.Previous_Embedded_Form_Name = Global.Current_Embedded_Form_Name;
            Global.ShowForm("FRMRETURNS");
        }

        /// <summary>
        /// OnLogout collapses the menu first, then settings and sites are cleared before showing
        /// the login form. The slimcd_batch lists are not cleared here but at the next
        /// Load_Sites_Menu.
        /// </summary>
        private void btnLogout_Click(object sender, EventArgs e)
        {
            OnLogout();
            Global.UserSettings.Clear();
            Global.Sites.Clear();
            lblSiteID.Visible = false;
            lblSiteDropDown.Visible = false;
            Global.ShowForm("FRMLOGIN");
        }
        
    }
}
