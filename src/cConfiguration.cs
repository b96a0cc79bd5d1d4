/*
 * Holds the application's persisted settings as static properties shared across the application
 * and converts them to and from XML-style text. Clear sets the defaults. ToXML writes window
 * layout, credentials and import options as three groups under one Settings root. FromXML calls
 * Clear and then reads each value back by element name. cGlobal reads and updates the layout, site
 * and credential values and calls cUtilities.Save after changing them.
 */
namespace ValsaTro
{
    public static class cConfiguration
    {
        // Form Coordinates

        public static int MainForm_Top { get; set; }
        /// <summary>
        /// cGlobal.LoadFormLocationAndSize treats -1 in these layout values as keep the form's
        /// current value; Clear never sets -1.
        /// </summary>
        public static int MainForm_Left { get; set; }
        public static int MainForm_Height { get; set; }
        public static int MainForm_Width { get; set; }
        public static int Control_Scale { get; set; }
        public static int Font_Size { get; set; }

        public static string SlimCD_Gateway_Username { get; set; }
        public static string SlimCD_Gateway_Password { get; set; }
        public static bool SlimCD_Remember_Credentials { get; set; }
        /// <summary>
        /// Kept as a string; cGlobal.SaveFormLocationAndSize copies the main form's selected site
        /// into it and saves whenever the two differ.
        /// </summary>
        public static string SlimCD_Current_Site_Id { get; set; }

        /// <summary>
        /// Clear, ToXML and FromXML never touch this flag, so it keeps whatever was last assigned.
        /// </summary>
        public static bool SlimCD_Debug { get; set; }
        public static string SlimCD_Trans_URL { get; set; }
        public static string SlimCD_Stats_URL { get; set; }

        /// <summary>
        /// ToXML does not write these and FromXML does not read them, so after FromXML they hold
        /// Clear's values. cGlobal builds its proxy from them: with proxy_preconfig it uses the
        /// system proxy, with port 0 it parses proxy_ip as a whole URI, and otherwise it builds an
        /// http URI from proxy_ip as host and proxy_port.
        /// </summary>
        public static string proxy_ip { get; set; }
        public static int proxy_port { get; set; }
        public static string proxy_username { get; set; }
        public static string proxy_password { get; set; }
        public static bool proxy_preconfig { get; set; }

        public static string AutoScan { get; set; }
        public static string ReqPath { get; set; }
        public static string ReportOption { get; set; }
        public static string OutputFormat { get; set; }
        public static string DecimalOption { get; set; }
        public static string StoredGateID { get; set; }
        public static string StoredStartDate { get; set; }
        public static string TransactionDelay { get; set; }

        /// <summary>
        /// Sets the defaults used before a load and as the starting point of FromXML; the numeric
        /// ones match the fallbacks FromXML passes to safe_str_to_int.
        /// </summary>
        public static void Clear()
        {
            // Default form coordinates
            MainForm_Top = 0;
            MainForm_Left = 0;
            MainForm_Height = 600;
            MainForm_Width = 800;
            Control_Scale = 3;
            Font_Size = 8;

            SlimCD_Gateway_Username = "";
            SlimCD_Gateway_Password = "";
            SlimCD_Remember_Credentials = false;
            SlimCD_Current_Site_Id = "0";

            SlimCD_Trans_URL = "https://trans.slimcd.com";
            SlimCD_Stats_URL = "https://stats.slimcd.com";

            proxy_ip = "";
            proxy_port = 0;
            proxy_username = "";
            proxy_password = "";
            proxy_preconfig = false;

            AutoScan = "0";
            ReqPath = "";
            ReportOption = "1";
            OutputFormat = "3";
            DecimalOption = "1";
            StoredGateID = "0";
            StoredStartDate = "";

            TransactionDelay = "0";
        }

        public static string ToXML()
        {
            string xml = "";

            // Write out Form settings
            string FORM = "";
            FORM += "\r\n" + cUtilities.xml("Top", MainForm_Top.ToString(), 2, 0);
            FORM += "\r\n" + cUtilities.xml("Left", MainForm_Left.ToString(), 2, 0);
            FORM += "\r\n" + cUtilities.xml("Height", MainForm_Height.ToString(), 2, 0);
            FORM += "\r\n" + cUtilities.xml("Width", MainForm_Width.ToString(), 2, 0);
            FORM += "\r\n" + cUtilities.xml("Scale", Control_Scale.ToString(), 2, 0);
            FORM += "\r\n" + cUtilities.xml("FontSize", Font_Size.ToString(), 2, 0);
            FORM += "\r\n";

            string USER = "\r\n";
            // Credentials are stored only when remembered, and then only after cUtilities.Encrypt;
            // otherwise empty Username and Password elements are written so the group keeps the
            // same shape.
            if (SlimCD_Remember_Credentials)
            {
                USER += cUtilities.xml("Username", cUtilities.Encrypt(SlimCD_Gateway_Username), 2, 0) + "\r\n";
                USER += cUtilities.xml("Password", cUtilities.Encrypt(SlimCD_Gateway_Password), 2, 0) + "\r\n";
            }
            else
            {
                USER += cUtilities.xml("Username", "", 2, 0) + "\r\n";
                USER += cUtilities.xml("Password", "", 2, 0) + "\r\n";
            }
            // Written as Y or N; FromXML treats only an exact Y as true.
            USER += cUtilities.xml("Remember", SlimCD_Remember_Credentials ? "Y" : "N", 2, 0) + "\r\n";
            USER += cUtilities.xml("SiteID", SlimCD_Current_Site_Id ?? "", 2, 0) + "\r\n";

            // The two gateway URLs and TransactionDelay are stored in this Import group; FromXML
            // passes XMLExtract only the element name, never the group.
            string IMPORT = "\r\n"
                + cUtilities.xml("AutoScan", AutoScan, 2, 0) + "\r\n"
                + cUtilities.xml("ReqPath", ReqPath, 2, 0) + "\r\n"
                + cUtilities.xml("ReportOption", ReportOption, 2, 0) + "\r\n"
                + cUtilities.xml("OutputFormat", OutputFormat, 2, 0) + "\r\n"
                + cUtilities.xml("DecimalOption", DecimalOption, 2, 0) + "\r\n"
                + cUtilities.xml("StoredGateID", StoredGateID, 2, 0) + "\r\n"
                + cUtilities.xml("StoredStartDate", StoredStartDate, 2, 0) + "\r\n"
                + cUtilities.xml("SlimCD_Trans_URL", SlimCD_Trans_URL, 2, 0) + "\r\n"
                + cUtilities.xml("SlimCD_Stats_URL", SlimCD_Stats_URL, 2, 0) + "\r\n"
                + cUtilities.xml("TransactionDelay", TransactionDelay, 2, 0) + "\r\n";

            // The three groups are nested one level inside the Settings root added next, in the
            // order Form, SlimCD, Import.
            xml = cUtilities.xml("Form", FORM, 1, 1) + "\r\n"
                + cUtilities.xml("SlimCD", USER, 1, 1) + "\r\n"
                + cUtilities.xml("Import", IMPORT, 1, 1) + "\r\n"
                ;
            xml = cUtilities.xml("Settings", "\r\n" + xml, 0, 0);

            return xml;
        }

        public static void FromXML(string xml)
        {
            // Clear runs first so that settings FromXML does not read, such as the proxy fields,
            // start from their defaults rather than from an earlier load.
            Clear();

            // Extract Form settings
            MainForm_Top = cUtilities.safe_str_to_int(cUtilities.XMLExtract(xml, "Top", ""), 0);
            // The fallback numbers passed to safe_str_to_int are the same as Clear's defaults: 0,
            // 0, 600, 800, 3 and 8.
            MainForm_Left = cUtilities.safe_str_to_int(cUtilities.XMLExtract(xml, "Left", ""), 0);
            MainForm_Height = cUtilities.safe_str_to_int(cUtilities.XMLExtract(xml, "Height", ""), 600);
            MainForm_Width = cUtilities.safe_str_to_int(cUtilities.XMLExtract(xml, "Width", ""), 800);
            Control_Scale = cUtilities.safe_str_to_int(cUtilities.XMLExtract(xml, "Scale", ""), 3);
            Font_Size = cUtilities.safe_str_to_int(cUtilities.XMLExtract(xml, "FontSize", ""), 8);

            SlimCD_Gateway_Password = cUtilities.Decrypt(cUtilities.XMLExtract(xml, "Password", ""));
            // Remember falls back to N, and any value other than Y, including a lower-case y,
            // leaves credentials not remembered and the username empty.
            SlimCD_Remember_Credentials = (cUtilities.XMLExtract(xml, "Remember", "N") == "Y");
            if (SlimCD_Remember_Credentials)
                SlimCD_Gateway_Username = cUtilities.Decrypt(cUtilities.XMLExtract(xml, "Username", ""));
            else
                SlimCD_Gateway_Username = "";

            SlimCD_Current_Site_Id = cUtilities.XMLExtract(xml, "SiteID", "0");

            // The import options get an empty fallback, not Clear's defaults such as "1" for
            // ReportOption.
            AutoScan = cUtilities.XMLExtract(xml, "AutoScan", "");
            ReqPath = cUtilities.XMLExtract(xml, "ReqPath", "");
            ReportOption = cUtilities.XMLExtract(xml, "ReportOption", "");
            OutputFormat = cUtilities.XMLExtract(xml, "OutputFormat", "");
            DecimalOption = cUtilities.XMLExtract(xml, "DecimalOption", "");
            StoredGateID = cUtilities.XMLExtract(xml, "StoredGateID", "");
            StoredStartDate = cUtilities.XMLExtract(xml, "StoredStartDate", "");

            // The gateway URLs fall back to the same values Clear sets.
            SlimCD_Trans_URL = cUtilities.XMLExtract(xml, "SlimCD_Trans_URL", "https://trans.slimcd.com");
            SlimCD_Stats_URL = cUtilities.XMLExtract(xml, "SlimCD_Stats_URL", "https://stats.slimcd.com");
            TransactionDelay = cUtilities.XMLExtract(xml, "TransactionDelay", "");
        }
    }
}
