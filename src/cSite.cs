/*
 * Holds one site's record as public fields: client, site and price ids, merchant and routing
 * strings, address and contact details, and surcharge and level-3 flags. The constructor calls
 * Clear, so a new instance starts with zeros, empty strings and false flags rather than nulls.
 * Clear can also be called later to reset the object for reuse. ToString builds a one-line summary
 * from the ids, names, business type and site type.
 */
namespace ValsaTro
{
    public class cSite
    {

        #region "data"

        public int clientid;
        public int siteid;
        public int priceid;
        public string merchantid;
        public string businesstype;
        public string creditroute;
        public string checkroute;
        public string giftroute;
        public string cardtypes;
        public string checkmask;
        public string clientname;
        public string sitename;
        public string dba;
        public string address;
        public string address2;
        public string city;
        public string state;
        public string zip;
        public string country;
        public string phone;
        public string email;
        public bool surcharge_active;
        public string surcharge_percent;
        public bool force_surcharge;
        public bool skip_surcharge_binlookup;
        public string sitetype;
        public bool level3indicator;

        #endregion

        public cSite() { Clear(); }

        public void Clear()
        {
            clientid = 0;
            siteid = 0;
            priceid = 0;
            merchantid = "";
            businesstype = "";
            creditroute = "";
            checkroute = "";
            giftroute = "";
            cardtypes = "";
            checkmask = "";
            clientname = "";
            sitename = "";
            dba = "";
            address = "";
            address2 = "";
            city = "";
            state = "";
            zip = "";
            country = "";
            phone = "";
            email = "";
            surcharge_active = false;
            // The surcharge percent is held as text and reset to an empty string, and no parsing
            // happens in this class.
            surcharge_percent = "";
            force_surcharge = false;
            // This is the only field that Clear resets to a non-empty value, so a cleared site
            // reports its site type as "S".
            sitetype = "S";
            level3indicator = false;
            skip_surcharge_binlookup = false;
        }

        public override string ToString()
        {
            // For example, siteid 5, sitename "Main", clientid 2, clientname "North" and otherwise
            // cleared fields give "(site#5:Main client#2:North price#0 bizType: siteType:S)".
            return "(site#" + siteid.ToString() + ":" + sitename + " client#" + clientid.ToString() + ":" + clientname 
                + " price#" + priceid.ToString() + " bizType:" + businesstype + " siteType:"+sitetype+")";
        }

    }
}
