using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using SlimCD;

namespace ValsaTro
{
    /// <summary>
    /// Application-wide state: configuration load, the cache of embedded screens, the signed-in
    /// user's settings and sites, and card-swipe capture. A single instance is created by the main
    /// form and handed to every screen.
    /// </summary>
    public class cGlobal
    {
        // Deployment Information
        public string ProgramName;
        public string ProgramVersion;
        public string ProgramDescription;

        public cCustomize Customize;

        // Layout Changing
        public int grid_element_height;
        public int grid_font_height;
        public int grid_font_width;
        public int grid_mode;

        // Colors to use in the app
        public System.Drawing.Brush swishGrayBrush;
        public System.Drawing.Brush swishBlueBrush;
        public System.Drawing.Brush logoBlueBrush;

        public cMagStripeCapture capture;
        public string MagneticStripe;

        /// <summary>
        /// The selected site id is kept in the Tag of the main form's site label. A missing label,
        /// an empty Tag (no site chosen yet) or a non-string Tag yields "" instead of throwing.
        /// </summary>
        public string Current_Site_Id
        {
            get
            {
                try
                {
                    return (string)MainForm.lblSiteID.Tag ?? "";
                }
                catch
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Returns null when no user settings exist or the selected id is not among the loaded
        /// Sites.
        /// </summary>
        public cSite Current_Site
        {
            get
            {
                // Return the selected site
                string temp_Site_Id;
                cSite temp_site = null;

                if (UserSettings != null)
                {
                    temp_Site_Id = Current_Site_Id;
                    if (Sites.ContainsKey(temp_Site_Id))
                    {
                        temp_site = Sites[temp_Site_Id];
                    }
                }

                return temp_site;
            }
        }


        // Protected values which are only set by the opening login screen
        public bool Offer_Import_Functionality = false;


        // Background worker used to create instances of the embeddable forms
        private BackgroundWorker workerFormBuilder = new BackgroundWorker();

        // Link to the original mainform
        public frmMain MainForm = null;

        // List with types of forms that may be instantiated
        public Dictionary<string, Type> Available_Forms = new Dictionary<string, Type>();

        // List of already instantiated forms, use this over recreating the forms
        public Dictionary<string, frmEmbeddableForm> Instantiated_Forms = new Dictionary<string, frmEmbeddableForm>();

        // Name of form where program should start
        public string FirstForm = "FRMLOGIN";		// Set by the customize class

        // Name of form to put in when you click on the HOME button
        public string HomeForm = "FRMHOME";			// Set by the customize class

        // Name of form that needs to be instantiated
        public string new_Embedded_Form_Name = "";

        // Name of form that is currently being viewed in the mainform
        public string Current_Embedded_Form_Name = "";

        public string Previous_Embedded_Form_Name = "";

        public string Last_Error_Message = "";

        // Keeps track of the last control size used for the form; Saved when user closes program
        public int Current_Control_Size = 4;			// Set by the Configuration file
        public bool SalesDocumentReloadNeeded = false;
        public string LastGateID = "";
        public string LastEmailAddress = "";

        public Color swishGray = Color.FromArgb(222, 233, 241);
        public Color swishBlue = Color.FromArgb(226, 241, 252);
        public Color logoBlue = Color.FromArgb(52, 121, 174);

        public SlimCD.SlimCD slimCD = null;

        public cUserSettings UserSettings = new cUserSettings();
        public Dictionary<string, cSite> Sites = new Dictionary<string, cSite>();

        // ############ GLOBAL FUNCTIONS ############
        public cGlobal(frmMain mainform)
        {
            MainForm = mainform;

            // Load Configuration File
            cUtilities.Load("");

            // Create/Reference Customized starter forms
            Instantiated_Forms.Add("FRMPLEASEWAIT", new frmPleaseWait(this));

            // Create static callback functions for the various threads (i.e. calls the create_new_form() method)
            workerFormBuilder.DoWork += new DoWorkEventHandler(create_new_form);
            // DoWork builds the screen off the UI thread. RunWorkerCompleted is raised back on the
            // UI thread, where it is embedded.
            workerFormBuilder.RunWorkerCompleted += new RunWorkerCompletedEventHandler(show_embedded_form);

            // Create some of the splash screen colors
            swishGrayBrush = new SolidBrush(swishGray);
            swishBlueBrush = new SolidBrush(swishBlue);
            logoBlueBrush = new SolidBrush(logoBlue);

            // Customize the application
            Customize = new cCustomize(this);

            // A capture ends after 5 ticks of 100 ms with no keystroke, that is half a second.
            capture = new cMagStripeCapture(mainform, 5, mag_stripe_captured);
        }

        // Creates a typical pop-up error dialog with flat buttons
        public void PopupErrorDialog(string caption, string message)
        {
            FlatDialog.Announcement(message, caption, 0, 0, 0d);
        }

        /// <summary>
        /// Builds the proxy from settings. Preconfig takes the system proxy. An empty IP means no
        /// proxy. Port 0 means proxy_ip must already be a full URI; otherwise an http URI is built
        /// from host and port. A blank username uses default credentials. Any exception shows a
        /// dialog and returns null, which means no proxy.
        /// </summary>
        public System.Net.IWebProxy getProxy()
        {
            System.Net.IWebProxy webproxy = null;
            try
            {
                if (!cConfiguration.proxy_preconfig)
                {
                    if (!string.IsNullOrWhiteSpace(cConfiguration.proxy_ip))
                    {
                        System.Net.WebProxy proxy = new System.Net.WebProxy();
                        if (cConfiguration.proxy_port == 0)
                        {
                            proxy.Address = new Uri(cConfiguration.proxy_ip);
                        }
                        else
                        {
                            proxy.Address = new UriBuilder("http", cConfiguration.proxy_ip, cConfiguration.proxy_port).Uri;
                        }

                        if (!string.IsNullOrWhiteSpace(cConfiguration.proxy_username))
                        {
                            proxy.UseDefaultCredentials = false;
                            proxy.Credentials = new System.Net.NetworkCredential(cConfiguration.proxy_username, cConfiguration.proxy_password);
                        }
                        else
                        {
                            proxy.UseDefaultCredentials = true;
                        }

                        webproxy = proxy;
                    }
                }
                else
                {
                    webproxy = System.Net.WebRequest.GetSystemWebProxy();
                }
            }
            catch (Exception e)
            {
                PopupErrorDialog("Proxy Configuration Error",
                    "An exception occurred while setting up the proxy." + Environment.NewLine
                    + Environment.NewLine + "Exception : " + e.Message + Environment.NewLine
                    + Environment.NewLine + "Proxy Use Disabled");

                webproxy = null;
            }

            return webproxy;
        }

        /* Primary login method for the batch application.
         * Uses the username & password to fetch account
         * settings from the transaction server, populates
         * global variables, and moves application view to the
         * import form.
         */
        public void Login(string username, string password, bool save_credentials = true)
        {
            SlimCD.Login.GetUserSettingsRequest req = new SlimCD.Login.GetUserSettingsRequest();
            req.username = username;
            req.password = password;

            SlimCD.Login login = new SlimCD.Login(cConfiguration.SlimCD_Trans_URL, cConfiguration.SlimCD_Stats_URL);
            login.UsePreconfigProxy = cConfiguration.proxy_preconfig;

            // set up the proxy
            System.Net.IWebProxy webproxy = null;
            // Same rules as getProxy.
            try
            {
                if(!cConfiguration.proxy_preconfig)
                {
                    if (!string.IsNullOrWhiteSpace(cConfiguration.proxy_ip))
                    {
                        System.Net.WebProxy proxy = new System.Net.WebProxy();
                        if (cConfiguration.proxy_port == 0)
                        {
                            proxy.Address = new Uri(cConfiguration.proxy_ip);
                        }
                        else
                        {
                            proxy.Address = new UriBuilder("http", cConfiguration.proxy_ip, cConfiguration.proxy_port).Uri;
                        }

                        if (!string.IsNullOrWhiteSpace(cConfiguration.proxy_username))
                        {
                            proxy.UseDefaultCredentials = false;
                            proxy.Credentials = new System.Net.NetworkCredential(cConfiguration.proxy_username, cConfiguration.proxy_password);
                        }
                        else
                        {
                            proxy.UseDefaultCredentials = true;
                        }
                        
                        webproxy = proxy;
                    }
                }
                else
                {
                    webproxy = System.Net.WebRequest.GetSystemWebProxy();
                }
            }
            catch (Exception e)
            {
                PopupErrorDialog("Proxy Configuration Error",
                    "An exception occurred while setting up the proxy." + Environment.NewLine
                    + Environment.NewLine + "Exception : " + e.Message + Environment.NewLine
                    + Environment.NewLine + "Proxy Use Disabled");

                webproxy = null;
            }
            login.Proxy = webproxy;


            // Waits for the gateway reply with a 60 argument passed as the timeout. A response
            // other than SUCCESS (case ignored) is treated as a failed sign-in.
            SlimCD.Login.GetUserSettingsReply reply = login.GetUserSettings(req, 60);
            if (reply.response.ToUpper() == "SUCCESS")
            {
                // Save / Update user credentials to the configuration file
                cConfiguration.SlimCD_Gateway_Username = username;
                cConfiguration.SlimCD_Gateway_Password = password;
                cConfiguration.SlimCD_Remember_Credentials = save_credentials;
                cUtilities.Save("");

                slimcd_batch.UserName = username;
                slimcd_batch.Password = password;
                slimcd_batch.ClientID = reply.usertypeid;

                // Save user settings returned from the login's GetUserSettings method
                UserSettings.usertype = reply.usertype;
                UserSettings.usertypeid = reply.usertypeid;
                UserSettings.allowsale = reply.allowsale;
                UserSettings.allowauth = reply.allowauth;
                UserSettings.allowforce = reply.allowforce;
                UserSettings.allowvoid = reply.allowvoid;
                UserSettings.allowcredit = reply.allowcredit;
                UserSettings.seeallsites = reply.seeallsites;
                UserSettings.defaultsiteid = reply.defaultsiteid;
                UserSettings.viewotherusers = reply.viewotherusers;
                UserSettings.export = reply.export;
                UserSettings.hardware = reply.hardware;

                // Blank or whitespace cc_email is stored as "" so later code never sees null.
                if (!string.IsNullOrWhiteSpace(reply.cc_email))
                {
                    UserSettings.cc_email = reply.cc_email;
                }
                else
                {
                    UserSettings.cc_email = "";
                }

                UserSettings.messageline1 = reply.messageline1;
                UserSettings.messageline2 = reply.messageline2;
                UserSettings.messageline3 = reply.messageline3;
                UserSettings.messageline4 = reply.messageline4;
                UserSettings.messageline5 = reply.messageline5;

                // Create / Redirect invoked onlogin behavoirs
                MainForm.OnLogin();

                // Prep the new_embedded_form_name
                ShowForm("FRMIMPORT");
            }
            else
            {
                // Create / Redirect invoked onlogout behaviors
                MainForm.OnLogout();
                // On failure the error screen is embedded directly and bypasses the screen cache.
                frmMajorError login_fail_frm = new frmMajorError(this);
                login_fail_frm.lblMessage.Text = "Unable to log into SlimCD Gateway with the credentials you provided.";
                Embed(login_fail_frm);
            }
        }

        // loads main form location and size from the configuration file
        public void LoadFormLocationAndSize()
        {
            //Load Form Info
            Current_Control_Size = ((cConfiguration.Control_Scale == -1) ? Current_Control_Size : cConfiguration.Control_Scale);
            MainForm.Top = ((cConfiguration.MainForm_Top == -1) ? MainForm.Top : cConfiguration.MainForm_Top);
            MainForm.Left = ((cConfiguration.MainForm_Left == -1) ? MainForm.Left : cConfiguration.MainForm_Left);
            MainForm.Height = ((cConfiguration.MainForm_Height == -1) ? MainForm.Height : cConfiguration.MainForm_Height);
            MainForm.Width = ((cConfiguration.MainForm_Width == -1) ? MainForm.Width : cConfiguration.MainForm_Width);
        }

        // save form position and size to the configuration file
        public void SaveFormLocationAndSize()
        {
            // Save Form Info
            if (!(cConfiguration.Control_Scale == Current_Control_Size
                && cConfiguration.MainForm_Top == MainForm.Top
                && cConfiguration.MainForm_Left == MainForm.Left
                && cConfiguration.MainForm_Height == MainForm.Height
                && cConfiguration.MainForm_Width == MainForm.Width)
                || (cConfiguration.SlimCD_Current_Site_Id != Current_Site_Id))
            {
                cConfiguration.Control_Scale = Current_Control_Size;
                cConfiguration.MainForm_Top = MainForm.Top;
                cConfiguration.MainForm_Left = MainForm.Left;
                cConfiguration.MainForm_Height = MainForm.Height;
                cConfiguration.MainForm_Width = MainForm.Width;
                cConfiguration.SlimCD_Current_Site_Id = Current_Site_Id;
                cUtilities.Save("");
            }
        }

        // CALLBACKS
        // Creates an instance of the form indicated if it is not already there, and adds it to the list of instantiated forms
        private void create_new_form(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, for the name handed to RunWorkerAsync. The type is looked up
            // by the exact name given, which must be the upper-case key, and it must have a
            // constructor taking cGlobal.
            string name = (string)e.Argument;
            frmEmbeddableForm frm = (frmEmbeddableForm)Activator.CreateInstance(Available_Forms[name], new object[] { this });
            // Swipe watchers are attached once when the screen is created, so cached screens are
            // not hooked again.
            capture.Initialize_MagSwipe_Watchers(frm);
            // Handed back to the UI thread, which caches it under the upper-cased name, while the
            // lookup above and show_embedded_form use it as given. A lower-case name is therefore
            // found only if it is upper case already.
            e.Result = new KeyValuePair<string, frmEmbeddableForm>(name.ToUpper(), frm);
        }

        // Decides whether the form is accessible to the application / user
        private void show_embedded_form(object sender, RunWorkerCompletedEventArgs e)
        {
            // A finished build is cached here, on the UI thread. If another screen was asked for
            // while it was being built, that one is built next and shown in its place.
            if (e != null && e.Error == null)
            {
                KeyValuePair<string, frmEmbeddableForm> built = (KeyValuePair<string, frmEmbeddableForm>)e.Result;
                Instantiated_Forms.Add(built.Key, built.Value);
                if (!Instantiated_Forms.ContainsKey(new_Embedded_Form_Name))
                {
                    workerFormBuilder.RunWorkerAsync(new_Embedded_Form_Name);
                    return;
                }
            }

            // A missing key means creation failed or the name is unknown. Either way the session
            // is cleared and an error screen is shown.
            if (Instantiated_Forms.ContainsKey(new_Embedded_Form_Name))
            {
                // The main form may veto the change. In that case the current screen stays and
                // Current_Embedded_Form_Name does not change.
                if (MainForm.OnEmbeddedFormChange(Current_Embedded_Form_Name, new_Embedded_Form_Name))
                {
                    Embed(Instantiated_Forms[new_Embedded_Form_Name]);

                    // If this is a logout event, trigger any onlogout behaviors
                    if ((Current_Embedded_Form_Name != "") && (Current_Embedded_Form_Name != "FRMLOGIN") && (new_Embedded_Form_Name == "FRMLOGIN"))
                    {
                        MainForm.OnLogout();

                        // erase loaded site settings
                        UserSettings.Clear();
                        Sites.Clear();
                    }

                    Current_Embedded_Form_Name = new_Embedded_Form_Name;
                }
            }
            else
            {
                MainForm.OnLogout();

                // erase loaded site settings
                UserSettings.Clear();
                Sites.Clear();

                frmMajorError frm = new frmMajorError(this);

                // The last error message is shown only when the login screen itself could not be
                // shown.
                if ((new_Embedded_Form_Name == "FRMLOGIN") && !string.IsNullOrWhiteSpace(Last_Error_Message))
                {
                    frm.lblMessage.Text = Last_Error_Message;
                }
                else
                {
                    frm.lblMessage.Text = "The embeddable form called \"" + new_Embedded_Form_Name + "\" does not exist.";
                }

                Embed(frm);
            }
        }

        // EXTERNAL METHODS
        // Use this method to create and show a form ... if it has already been created it shows it
        public void ShowForm(string new_embedded_form_name)
        {
            // An empty or null name falls back to the login screen.
            new_Embedded_Form_Name = new_embedded_form_name;

            if (string.IsNullOrEmpty(new_Embedded_Form_Name))
            {
                new_Embedded_Form_Name = "FRMLOGIN";
            }

            // Create a new form if it does not yet exist, otherwise, show the already-created form
            if (!Instantiated_Forms.ContainsKey(new_Embedded_Form_Name))
            {
                Embed(Instantiated_Forms["FRMPLEASEWAIT"]);
                // While a build is running, a second request only changes new_Embedded_Form_Name;
                // the running build's completion starts the build for it.
                if (!workerFormBuilder.IsBusy)
                {
                    workerFormBuilder.RunWorkerAsync(new_Embedded_Form_Name);
                }
            }
            else
            {
                // A cached screen is shown synchronously through the same path as the worker's
                // completion.
                show_embedded_form(null, null);
            }
        }

        // Embeds a form as a control on the main form
        private void Embed(frmEmbeddableForm frm)
        {
            frm.TopLevel = false;
            frm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            frm.Text = "";
            frm.ShowIcon = false;
            frm.MaximizeBox = false;
            frm.MinimizeBox = false;
            frm.ControlBox = false;

            // Size the embedded form at full size
            frm.Dock = DockStyle.Fill;
            frm.Visible = true;

            // Only one screen is hosted at a time; the previous one is removed but stays in the
            // cache.
            MainForm.pnlWorkspace.Controls.Clear();
            MainForm.pnlWorkspace.Controls.Add(frm);

            // The menu is hidden for any screen whose Name contains PLEASE, ERROR or LOGIN, so
            // naming a new screen decides menu visibility.
            if (frm.Name.ToUpper().Contains("PLEASE") || frm.Name.ToUpper().Contains("ERROR") || frm.Name.ToUpper().Contains("LOGIN"))
            {
                MainForm.pnlMenu.Visible = false;
            }
            else
            {
                MainForm.pnlMenu.Visible = true;
            }

            frm.Resize_Form_Controls(false);
            frm.OnEmbed();
        }

        public void mag_stripe_captured(MagStripeCaptured evt)
        {
            // Whitespace-only swipes are ignored.
            if (evt.MagStripe.Trim().Length > 0)
            {
                MagneticStripe = evt.MagStripe.Trim();
                // The card data is kept, but only its shape is shown: every digit is masked.
                MessageBox.Show(System.Text.RegularExpressions.Regex.Replace(MagneticStripe, "[0-9]", "*"));
            }
        }
    }
}
