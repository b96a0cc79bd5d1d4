// Stand-in for the payment gateway's client library, written from the program's calls; not the real library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;

namespace SlimCD
{
    /// <summary>Only the type of a field in the program; it has no members.</summary>
    public class SlimCD { }

    public class HttpPostReply
    {
        public string recvdata = "";
    }

    public static class Utility
    {
        /// <summary>Form POST (application/x-www-form-urlencoded). Any failure gives recvdata "".
        /// A null proxy means a direct connection. The last argument is accepted and ignored.</summary>
        public static HttpPostReply HttpPost(string url, string data, int timeout_seconds, IWebProxy proxy, bool flag)
        {
            HttpPostReply reply = new HttpPostReply();
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                req.Proxy = proxy;
                int ms = timeout_seconds > 0 ? timeout_seconds * 1000 : 60000;
                req.Timeout = ms;
                req.ReadWriteTimeout = ms;
                byte[] body = Encoding.UTF8.GetBytes(data ?? "");
                req.ContentLength = body.Length;
                using (Stream s = req.GetRequestStream()) s.Write(body, 0, body.Length);
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                using (StreamReader r = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                    reply.recvdata = r.ReadToEnd() ?? "";
            }
            catch
            {
                reply.recvdata = "";
            }
            return reply;
        }
    }

    public class Login
    {
        public bool UsePreconfigProxy;
        public IWebProxy Proxy;
        private readonly string trans_url;

        // Both sign-in calls go to trans_url, where the program sends everything else; stats_url is unused.
        public Login(string trans_url, string stats_url)
        {
            this.trans_url = (trans_url ?? "").TrimEnd('/');
        }

        public class GetUserSettingsRequest { public string username = "", password = ""; }
        public class GetUserClientSiteRequest { public string username = "", password = ""; }

        public class GetUserSettingsReply
        {
            public string response = "", description = "", usertype = "", usertypeid = "";
            public bool allowsale, allowauth, allowforce, allowvoid, allowcredit, seeallsites, viewotherusers, export, hardware;
            public int defaultsiteid;
            public string cc_email = "", messageline1 = "", messageline2 = "", messageline3 = "", messageline4 = "", messageline5 = "";
        }

        public class GetUserClientSiteReply
        {
            public string response = "", description = "";
            public List<Site> sites = new List<Site>();
        }

        public class Site
        {
            public int clientid, siteid, priceid;
            public string merchantid = "", businesstype = "", creditroute = "", checkroute = "", giftroute = "", cardtypes = "",
                checkmask = "", clientname = "", sitename = "", dba = "", address = "", address2 = "", city = "", state = "",
                zip = "", country = "", phone = "", email = "", surcharge_percentage = "";
            public bool force_surcharge, skip_surcharge_binlookup, level3indicator;
        }

        public GetUserSettingsReply GetUserSettings(GetUserSettingsRequest req, int timeout_seconds)
        {
            GetUserSettingsReply r = new GetUserSettingsReply();
            XmlElement d = Call("GetUserSettings", req.username, req.password, timeout_seconds, out r.response, out r.description);
            if (d == null) return r;
            r.usertype = Str(d, "usertype"); r.usertypeid = Str(d, "usertypeid");
            r.allowsale = Bool(d, "allowsale"); r.allowauth = Bool(d, "allowauth"); r.allowforce = Bool(d, "allowforce");
            r.allowvoid = Bool(d, "allowvoid"); r.allowcredit = Bool(d, "allowcredit"); r.seeallsites = Bool(d, "seeallsites");
            r.viewotherusers = Bool(d, "viewotherusers"); r.export = Bool(d, "export"); r.hardware = Bool(d, "hardware");
            r.defaultsiteid = Int(d, "defaultsiteid"); r.cc_email = Str(d, "cc_email");
            r.messageline1 = Str(d, "messageline1"); r.messageline2 = Str(d, "messageline2"); r.messageline3 = Str(d, "messageline3");
            r.messageline4 = Str(d, "messageline4"); r.messageline5 = Str(d, "messageline5");
            return r;
        }

        public GetUserClientSiteReply GetUserClientSite(GetUserClientSiteRequest req, int timeout_seconds)
        {
            GetUserClientSiteReply r = new GetUserClientSiteReply();
            XmlElement d = Call("GetUserClientSite", req.username, req.password, timeout_seconds, out r.response, out r.description);
            if (d == null) return r;
            foreach (XmlNode n in d.SelectNodes("site"))
            {
                XmlElement e = (XmlElement)n;
                r.sites.Add(new Site
                {
                    clientid = Int(e, "clientid"), siteid = Int(e, "siteid"), priceid = Int(e, "priceid"),
                    merchantid = Str(e, "merchantid"), businesstype = Str(e, "businesstype"), creditroute = Str(e, "creditroute"),
                    checkroute = Str(e, "checkroute"), giftroute = Str(e, "giftroute"), cardtypes = Str(e, "cardtypes"),
                    checkmask = Str(e, "checkmask"), clientname = Str(e, "clientname"), sitename = Str(e, "sitename"),
                    dba = Str(e, "dba"), address = Str(e, "address"), address2 = Str(e, "address2"), city = Str(e, "city"),
                    state = Str(e, "state"), zip = Str(e, "zip"), country = Str(e, "country"), phone = Str(e, "phone"),
                    email = Str(e, "email"), surcharge_percentage = Str(e, "surcharge_percentage"),
                    force_surcharge = Bool(e, "force_surcharge"), skip_surcharge_binlookup = Bool(e, "skip_surcharge_binlookup"),
                    level3indicator = Bool(e, "level3indicator")
                });
            }
            return r;
        }

        // Posts UserName/Password to the sign-in service. Returns /reply/datablock when the response is Success, else null
        // with response "Error" or the gateway's own word, and a description.
        private XmlElement Call(string method, string user, string pass, int timeout, out string response, out string description)
        {
            response = "Error";
            description = "";
            string data = "UserName=" + HttpUtility.UrlEncode(user ?? "") + "&Password=" + HttpUtility.UrlEncode(pass ?? "");
            string text = Utility.HttpPost(trans_url + "/wswebservices/login.asmx/" + method, data, timeout, Proxy, false).recvdata;
            if (text == "") { description = "No reply from the gateway."; return null; }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try { doc.LoadXml(text); }
            catch { description = "The gateway's reply is not XML."; return null; }
            XmlNode resp = doc.SelectSingleNode("/reply/response");
            if (resp == null) { description = "The gateway's reply has no response."; return null; }
            response = resp.InnerText.Trim();
            description = Str(doc.DocumentElement, "description");
            XmlElement block = doc.SelectSingleNode("/reply/datablock") as XmlElement;
            if (!response.Equals("Success", StringComparison.OrdinalIgnoreCase)) return null;
            return block ?? doc.CreateElement("datablock");
        }

        private static string Str(XmlElement e, string name)
        {
            XmlNode n = e.SelectSingleNode(name);
            return n == null ? "" : n.InnerText.Trim();
        }

        private static bool Bool(XmlElement e, string name)
        {
            string v = Str(e, name).ToLowerInvariant();
            return v == "true" || v == "1" || v == "y" || v == "yes";
        }

        private static int Int(XmlElement e, string name)
        {
            int v;
            return int.TryParse(Str(e, name), out v) ? v : 0;
        }
    }
}
