using System;
using System.Collections.Generic;
using System.Globalization;

namespace ValsaTro
{
    /// <summary>
    /// The signed-in account, the chosen site, the site lists that frmMain.Load_Sites_Menu fills,
    /// and the VB6-style string functions that the batch screens use.
    /// </summary>
    public static class slimcd_batch
    {
        public static string UserName = "";
        public static string Password = "";
        public static string ClientID = "";
        // "0" until a site is chosen.
        public static string SiteID = "0";
        public static string PriceID = "0";

        // Parallel lists: index i describes the same site in each.
        public static List<string> siteid_list = new List<string>();
        public static List<string> sitename_list = new List<string>();
        public static List<string> priceid_list = new List<string>();
        public static List<string> businesstype_list = new List<string>();

        /// <summary>
        /// The first n characters; "" when n is below 1, the whole string when n passes its end.
        /// </summary>
        public static string VB6Left(string s, int n)
        {
            s = s ?? "";
            if (n < 1) return "";
            return (n >= s.Length) ? s : s.Substring(0, n);
        }

        public static string VB6Right(string s, int n)
        {
            s = s ?? "";
            if (n < 1) return "";
            return (n >= s.Length) ? s : s.Substring(s.Length - n);
        }

        /// <summary>
        /// From the 1-based start to the end; "" when start is past the end.
        /// </summary>
        public static string VB6Mid(string s, int start)
        {
            s = s ?? "";
            return VB6Mid(s, start, s.Length);
        }

        /// <summary>
        /// length characters from the 1-based start, cut at the end of the string; "" when length
        /// is below 1 or start is past the end. A start below 1 counts from the first character.
        /// </summary>
        public static string VB6Mid(string s, int start, int length)
        {
            s = s ?? "";
            if (start < 1) start = 1;
            if (length < 1 || start > s.Length) return "";
            return s.Substring(start - 1, Math.Min(length, s.Length - start + 1));
        }

        /// <summary>
        /// 0 when s does not parse.
        /// </summary>
        public static double SafeDouble(string s)
        {
            double result;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }
    }
}
