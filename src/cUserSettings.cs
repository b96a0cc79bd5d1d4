/*
 * Holds a user's type, permission flags, default site id, copy email and five message lines, plus
 * a small pair of menu widths. Because the constructor calls Clear, every permission starts false,
 * strings start empty and defaultsiteid starts at 0.
 */
namespace ValsaTro
{
    public class cUserSettings
    {
        #region "data"

        public string usertype;
        public string usertypeid;
        public bool allowsale;
        public bool allowauth;
        public bool allowforce;
        public bool allowvoid;
        public bool allowcredit;
        public bool seeallsites;
        public bool viewotherusers;
        public bool export;
        public bool hardware;
        public int defaultsiteid;
        public string cc_email;
        public string messageline1;
        public string messageline2;
        public string messageline3;
        public string messageline4;
        public string messageline5;

        #endregion

        public cUserSettings() { Clear(); }

        public void Clear()
        {
            usertype = "";
            usertypeid = "";
            // After Clear, every allow, visibility, export and hardware flag is false, so a
            // cleared object grants nothing until its fields are set.
            allowsale = false;
            allowauth = false;
            allowforce = false;
            allowvoid = false;
            allowcredit = false;
            seeallsites = false;
            viewotherusers = false;
            export = false;
            hardware = false;
            defaultsiteid = 0;
            cc_email = "";
            messageline1 = "";
            messageline2 = "";
            messageline3 = "";
            messageline4 = "";
            messageline5 = "";
        }


    }

    public class cMenuWidth
    {
        public int Iconic_Width = 0;
        public int Textual_Width = 0;
        /// <summary>
        /// The constructor sets only the two widths, so Utility stays 0 unless it is assigned
        /// directly.
        /// </summary>
        public int Utility = 0;

        public cMenuWidth(int iconic_width, int textual_width)
        {
            Iconic_Width = iconic_width;
            Textual_Width = textual_width;
        }
    }

    
}
