// Stand-in for the payment gateway's HTTP services, written from the program's calls; not the real gateway.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace Gateway
{
    public static class Program
    {
        // Usage: gateway.exe PORT DATAFILE ; runs until killed.
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: gateway.exe PORT DATAFILE");
                return 2;
            }
            GatewayServer server = new GatewayServer(port, args[1]);
            server.Start();
            Console.WriteLine("gateway listening on " + server.Url);
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    /// <summary>One transaction, loaded from the data file or posted to check_terminal.</summary>
    public class Transaction
    {
        public long gateid;
        public int siteid;
        public DateTime date;
        public string transtype = "", amount = "", accountnumber = "", routno = "", proc_response = "", clienttransref = "", token = "";
    }

    /// <summary>
    /// HTTP server on http://127.0.0.1:PORT/ answering the sign-in calls, the check terminal and the
    /// transaction search. Users, sites and transactions come from one XML data file; a user's sites
    /// are the sites whose clientid equals the user's usertypeid. Requests are handled one at a time.
    /// </summary>
    public class GatewayServer
    {
        static readonly string[] TransTypes = { "SALE", "CREDIT", "VOID", "FORCE", "OFFLINE", "OFFLINEFORCE", "LOAD" };
        const decimal Limit = 9999.99m; // larger amounts are declined with "DECLINED:XX"

        readonly int port;
        readonly List<XmlElement> users = new List<XmlElement>();
        readonly List<XmlElement> sites = new List<XmlElement>();
        readonly List<Transaction> transactions = new List<Transaction>();
        long nextGateid = 100001;
        HttpListener listener;
        Thread thread;

        public GatewayServer(int port, string dataFile)
        {
            this.port = port;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(dataFile);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("user")) users.Add(e);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("site")) sites.Add(e);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("transaction"))
            {
                Transaction t = new Transaction
                {
                    gateid = long.Parse(Get(e, "gateid"), CultureInfo.InvariantCulture),
                    siteid = int.Parse(Get(e, "siteid"), CultureInfo.InvariantCulture),
                    date = DateTime.Parse(Get(e, "date"), CultureInfo.InvariantCulture),
                    transtype = Get(e, "transtype").ToUpperInvariant(), amount = Get(e, "amount"),
                    accountnumber = Get(e, "accountnumber"), proc_response = Get(e, "proc_response"),
                    clienttransref = Get(e, "clienttransref")
                };
                transactions.Add(t);
                nextGateid = Math.Max(nextGateid, t.gateid + 1);
            }
        }

        public string Url { get { return "http://127.0.0.1:" + port + "/"; } }

        /// <summary>Transactions loaded or posted so far (a copy).</summary>
        public List<Transaction> Transactions { get { lock (transactions) return transactions.ToList(); } }

        /// <summary>A loopback port that was free a moment ago.</summary>
        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "gateway" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch { }
            thread.Join(5000);
            listener = null;
        }

        void Loop()
        {
            HttpListener l = listener;
            while (l.IsListening)
            {
                HttpListenerContext c;
                try { c = l.GetContext(); } catch { break; }
                try { Handle(c); }
                catch (Exception ex) { try { Send(c, 500, "text/plain", ex.Message); } catch { } }
            }
        }

        void Handle(HttpListenerContext c)
        {
            string body;
            using (StreamReader r = new StreamReader(c.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            List<KeyValuePair<string, string>> form = ParseForm(body);
            string path = c.Request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant();
            switch (path)
            {
                case "/wswebservices/login.asmx/getusersettings": Send(c, 200, "text/xml", UserSettings(form)); break;
                case "/wswebservices/login.asmx/getuserclientsite": Send(c, 200, "text/xml", UserSites(form)); break;
                case "/soft/check_terminal.asp": Send(c, 200, "text/plain", CheckTerminal(form)); break;
                case "/wswebservices/reports.asmx/searchtransactions": Send(c, 200, "text/xml", Search(form)); break;
                default: Send(c, 404, "text/plain", "Not found: " + c.Request.Url.AbsolutePath); break;
            }
        }

        static void Send(HttpListenerContext c, int status, string type, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            c.Response.StatusCode = status;
            c.Response.ContentType = type + "; charset=utf-8";
            c.Response.ContentLength64 = b.Length;
            c.Response.OutputStream.Write(b, 0, b.Length);
            c.Response.OutputStream.Close();
        }

        // ---- sign-in ----

        string UserSettings(List<KeyValuePair<string, string>> f)
        {
            XmlElement u = Auth(First(f, "UserName"), First(f, "Password"));
            if (u == null) return Reply("Failed", "Invalid username or password.", null);
            StringBuilder sb = new StringBuilder();
            foreach (XmlElement e in u.ChildNodes.OfType<XmlElement>())
                if (e.Name != "username" && e.Name != "password") sb.Append(X(e.Name, e.InnerText.Trim()));
            return Reply("Success", "User settings found.", sb.ToString());
        }

        string UserSites(List<KeyValuePair<string, string>> f)
        {
            XmlElement u = Auth(First(f, "UserName"), First(f, "Password"));
            if (u == null) return Reply("Failed", "Invalid username or password.", null);
            StringBuilder sb = new StringBuilder();
            foreach (XmlElement s in SitesOf(u))
            {
                sb.Append("<site>");
                foreach (XmlElement e in s.ChildNodes.OfType<XmlElement>()) sb.Append(X(e.Name, e.InnerText.Trim()));
                sb.Append("</site>");
            }
            return Reply("Success", "Sites found.", sb.ToString());
        }

        // ---- check terminal ----

        // Reply: 12 quoted CSV fields. 0 result (Y+authcode+"XX", N+reason or E+reason), 1 transtype,
        // 2 gateid (-1 on E), 3 amount, 4 siteid, 5 client_transref, 6 checkno, 7 last four of the account,
        // 8 routing number, 9 date, 10 "ACH", 11 processor token (only on approvals).
        string CheckTerminal(List<KeyValuePair<string, string>> f)
        {
            XmlElement u = Auth(First(f, "username"), First(f, "password"));
            if (u == null) return Csv("EINVALID USERNAME OR PASSWORD");
            string clientid = First(f, "clientid");
            if (clientid != "" && clientid != Get(u, "usertypeid")) return Csv("EINVALID CLIENTID");
            int siteid;
            if (!int.TryParse(First(f, "siteid"), out siteid) || !SiteIds(u).Contains(siteid)) return Csv("EINVALID SITEID");

            Transaction t = new Transaction
            {
                siteid = siteid, date = DateTime.Now, transtype = First(f, "transtype").ToUpperInvariant(),
                amount = First(f, "amount"), accountnumber = First(f, "accountno"), routno = First(f, "routno"),
                clienttransref = First(f, "client_transref")
            };
            string reason = null;
            decimal amount;
            bool amountOk = decimal.TryParse(t.amount, NumberStyles.Number, CultureInfo.InvariantCulture, out amount);
            string gref = First(f, "gateid");
            Transaction orig = null;
            if (gref != "")
            {
                long g;
                List<int> mine = SiteIds(u);
                if (long.TryParse(gref, out g))
                    lock (transactions) orig = transactions.FirstOrDefault(x => x.gateid == g && mine.Contains(x.siteid));
            }
            if (t.accountnumber == "" && orig != null) t.accountnumber = orig.accountnumber;
            if (t.routno == "" && orig != null) t.routno = orig.routno;

            if (!TransTypes.Contains(t.transtype)) reason = "INVALID TRANSTYPE";
            else if (t.transtype == "LOAD" ? !(amountOk && amount == 0m) : !(amountOk && amount > 0m))
                reason = t.transtype == "LOAD" ? "AMOUNT MUST BE 0.00 FOR LOAD" : "INVALID AMOUNT";
            else if (gref != "" && orig == null) reason = "GATEID NOT FOUND";
            else if (t.accountnumber == "") reason = "MISSING ACCOUNT NUMBER";
            else if (!t.accountnumber.All(char.IsDigit) || t.accountnumber.Length < 4 || t.accountnumber.Length > 17)
                reason = "INVALID ACCOUNT NUMBER";
            else if (!AbaOk(t.routno)) reason = "INVALID ROUTING NUMBER";
            else if (amount > Limit) reason = "DECLINED:XX";

            t.gateid = nextGateid++;
            string last4 = t.accountnumber.Length >= 4 ? t.accountnumber.Substring(t.accountnumber.Length - 4) : t.accountnumber;
            string result;
            if (reason == null)
            {
                t.token = "PTK" + Fnv(t.routno + "/" + t.accountnumber);
                t.proc_response = "APPROVED";
                result = "YA" + (t.gateid % 100000).ToString("D5", CultureInfo.InvariantCulture) + "XX";
            }
            else
            {
                t.proc_response = reason.StartsWith("DECLINED") ? reason : "DECLINED " + reason;
                result = "N" + reason;
            }
            lock (transactions) transactions.Add(t);
            return Csv(result, t.transtype, t.gateid.ToString(CultureInfo.InvariantCulture), t.amount, siteid.ToString(CultureInfo.InvariantCulture),
                t.clienttransref, First(f, "checkno"), last4, t.routno, t.date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), "ACH", t.token);
        }

        // ABA routing check: nine digits, weights 3,7,1 repeated, sum divisible by 10.
        static bool AbaOk(string r)
        {
            if (r == null || r.Length != 9 || !r.All(char.IsDigit)) return false;
            int[] w = { 3, 7, 1 };
            int sum = 0;
            for (int i = 0; i < 9; i++) sum += (r[i] - '0') * w[i % 3];
            return sum % 10 == 0;
        }

        static string Fnv(string s)
        {
            uint h = 2166136261;
            foreach (char ch in s) { h ^= ch; h *= 16777619; }
            return h.ToString("X8");
        }

        static string Csv(string result, params string[] rest)
        {
            List<string> all = new List<string> { result };
            if (rest.Length == 0) all.AddRange(new[] { "", "-1", "", "", "", "", "", "", "", "", "" });
            else all.AddRange(rest);
            return string.Join(",", all.Select(v => "\"" + (v ?? "").Replace("\"", "").Replace("\r", "").Replace("\n", "") + "\""));
        }

        // ---- search ----

        string Search(List<KeyValuePair<string, string>> f)
        {
            XmlElement u = Auth(First(f, "UserName"), First(f, "Password"));
            if (u == null) return Reply("Failed", "Invalid username or password.", null);
            DateTime start, end;
            if (!DateTime.TryParse(First(f, "StartDate"), out start)) return Reply("Error", "Invalid StartDate.", null);
            if (!DateTime.TryParse(First(f, "EndDate"), out end)) return Reply("Error", "Invalid EndDate.", null);
            int max;
            if (!int.TryParse(First(f, "MaxRecords"), out max) || max <= 0) max = 1000;
            long fromGateid = 0;
            string transtype = "";
            string sx = First(f, "SearchXML");
            if (sx.Trim() != "")
            {
                XmlDocument d = new XmlDocument();
                d.XmlResolver = null;
                try { d.LoadXml(sx); } catch { return Reply("Error", "Invalid SearchXML.", null); }
                string g = Get(d.DocumentElement, "gateid");
                if (g != "" && !long.TryParse(g, out fromGateid)) return Reply("Error", "Invalid gateid in SearchXML.", null);
                transtype = Get(d.DocumentElement, "transtype").ToUpperInvariant();
            }
            List<int> mine = SiteIds(u);
            List<Transaction> found;
            lock (transactions)
                found = transactions.Where(t => mine.Contains(t.siteid) && t.date >= start && t.date <= end && t.gateid >= fromGateid
                    && (transtype == "" || t.transtype == transtype)).OrderBy(t => t.gateid).Take(max).ToList();
            if (found.Count == 0) return Reply("Success", "No transactions found.", "");
            StringBuilder sb = new StringBuilder("<Transactions>");
            foreach (Transaction t in found)
                sb.Append("<Transaction>").Append(X("gateid", t.gateid.ToString(CultureInfo.InvariantCulture)))
                  .Append(X("siteid", t.siteid.ToString(CultureInfo.InvariantCulture))).Append(X("transtype", t.transtype))
                  .Append(X("transdate", t.date.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)))
                  .Append(X("amount", t.amount)).Append(X("accountnumber", t.accountnumber))
                  .Append(X("proc_response", t.proc_response)).Append(X("clienttransref", t.clienttransref)).Append("</Transaction>");
            sb.Append("</Transactions>");
            return Reply("Success", found.Count + " transactions found.", sb.ToString());
        }

        // ---- helpers ----

        XmlElement Auth(string user, string pass)
        {
            if (user == "" || pass == "") return null;
            return users.FirstOrDefault(u => string.Equals(Get(u, "username"), user, StringComparison.OrdinalIgnoreCase) && Get(u, "password") == pass);
        }

        List<XmlElement> SitesOf(XmlElement user)
        {
            string client = Get(user, "usertypeid");
            return sites.Where(s => Get(s, "clientid") == client).ToList();
        }

        List<int> SiteIds(XmlElement user)
        {
            return SitesOf(user).Select(s => int.Parse(Get(s, "siteid"), CultureInfo.InvariantCulture)).ToList();
        }

        static string Reply(string response, string description, string datablock)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><reply>" + X("response", response) + X("description", description)
                + (datablock == null ? "" : "<datablock>" + datablock + "</datablock>") + "</reply>";
        }

        static string X(string name, string value)
        {
            return "<" + name + ">" + SecurityElement.Escape(value ?? "") + "</" + name + ">";
        }

        static string Get(XmlElement e, string name)
        {
            XmlNode n = e.SelectSingleNode(name);
            return n == null ? "" : n.InnerText.Trim();
        }

        static List<KeyValuePair<string, string>> ParseForm(string body)
        {
            List<KeyValuePair<string, string>> f = new List<KeyValuePair<string, string>>();
            foreach (string part in body.Split('&'))
            {
                if (part == "") continue;
                int eq = part.IndexOf('=');
                string k = eq < 0 ? part : part.Substring(0, eq);
                string v = eq < 0 ? "" : part.Substring(eq + 1);
                f.Add(new KeyValuePair<string, string>(HttpUtility.UrlDecode(k), HttpUtility.UrlDecode(v)));
            }
            return f;
        }

        // The first value of a form field (names compared ignoring case), or "".
        static string First(List<KeyValuePair<string, string>> f, string name)
        {
            foreach (KeyValuePair<string, string> kv in f)
                if (string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase)) return kv.Value ?? "";
            return "";
        }
    }
}
