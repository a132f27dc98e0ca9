/*
 * Wraps XML files in XPath read, insert, update and delete helpers that swallow every exception,
 * and builds an authorization check on top of them. GetDomain reduces a host name, and BuildCode
 * turns it, or a stored value, plus an optional date code into a grouped code. BuildSignature
 * derives a second code from that one. CheckExpiry looks the host code up in three parallel
 * comma-separated lists read from a settings file, compares the signature and turns the stored
 * date into a status string. AddSettingEntry and RemoveSettingEntry keep three other
 * comma-separated lists aligned by index.
 */
using System;

namespace FileStore
{
    public class ConfigUtils
    {
        /// <summary>
        /// Applies eleven single-character replacements in a fixed order, each running over the
        /// previous result, so a character produced by an early pass can be changed again by a
        /// later pass whose source matches it.
        /// </summary>
        public static string DecodeText(string s)
        {
            string s2 = s;
            s2 = s2.Replace(StringDecoder.q("MAA="), StringDecoder.q("WAA="));
            s2 = s2.Replace(StringDecoder.q("OQA="), StringDecoder.q("VwA="));
            s2 = s2.Replace(StringDecoder.q("OAA="), StringDecoder.q("VgA="));
            s2 = s2.Replace(StringDecoder.q("NwA="), StringDecoder.q("VQA="));
            s2 = s2.Replace(StringDecoder.q("NgA="), StringDecoder.q("VAA="));
            s2 = s2.Replace(StringDecoder.q("NQA="), StringDecoder.q("UwA="));
            s2 = s2.Replace(StringDecoder.q("NAA="), StringDecoder.q("UgA="));
            s2 = s2.Replace(StringDecoder.q("MwA="), StringDecoder.q("UQA="));
            s2 = s2.Replace(StringDecoder.q("MgA="), StringDecoder.q("UAA="));
            s2 = s2.Replace(StringDecoder.q("MQA="), StringDecoder.q("TwA="));
            s2 = s2.Replace(StringDecoder.q("LQA="), StringDecoder.q("WQA="));
            return s2;
        }
        /// <summary>
        /// Uses the same eleven pairs as DecodeText with source and target swapped, in the same
        /// top-to-bottom order. CheckExpiry runs stored date entries through it and expects exactly
        /// eight characters back.
        /// </summary>
        public static string EncodeText(string s)
        {
            string s2 = s;
            s2 = s2.Replace(StringDecoder.q("WAA="), StringDecoder.q("MAA="));
            s2 = s2.Replace(StringDecoder.q("VwA="), StringDecoder.q("OQA="));
            s2 = s2.Replace(StringDecoder.q("VgA="), StringDecoder.q("OAA="));
            s2 = s2.Replace(StringDecoder.q("VQA="), StringDecoder.q("NwA="));
            s2 = s2.Replace(StringDecoder.q("VAA="), StringDecoder.q("NgA="));
            s2 = s2.Replace(StringDecoder.q("UwA="), StringDecoder.q("NQA="));
            s2 = s2.Replace(StringDecoder.q("UgA="), StringDecoder.q("NAA="));
            s2 = s2.Replace(StringDecoder.q("UQA="), StringDecoder.q("MwA="));
            s2 = s2.Replace(StringDecoder.q("UAA="), StringDecoder.q("MgA="));
            s2 = s2.Replace(StringDecoder.q("TwA="), StringDecoder.q("MQA="));
            s2 = s2.Replace(StringDecoder.q("WQA="), StringDecoder.q("LQA="));
            return s2;
        }
        /// <summary>
        /// Returns one of two encoded flags from File.Exists. The default path is mapped first and
        /// is replaced only when url differs from the sentinel that GetDomain also treats as "use
        /// the current request".
        /// </summary>
        public static string ConfigFileExists(string url)
        {
            string configPath = System.Web.HttpContext.Current.Server.MapPath(StringDecoder.q(""));
            if (url != StringDecoder.q("MAA="))
                configPath = System.Web.HttpContext.Current.Server.MapPath(url);
            if (System.IO.File.Exists(configPath))
                return StringDecoder.q("MQA=");
            else
                return StringDecoder.q("MAA=");
        }
        /// <summary>
        /// Chooses by id through an if/else chain: some ids return constants, most read from the
        /// mapped file, and several of those pass the value through UrlDecodeText. Any id that is
        /// not listed falls through to the final URL-decoded read.
        /// </summary>
        public static string GetConfigValue(string id, string url)
        {
            try
            {
                string configPath = System.Web.HttpContext.Current.Server.MapPath(StringDecoder.q(""));
                if (url != StringDecoder.q("MAA="))
                    configPath = System.Web.HttpContext.Current.Server.MapPath(url);
                if (id == StringDecoder.q("MgA="))
                    return ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q(""));
                else if (id == StringDecoder.q("MwA="))
                    return StringDecoder.q("VgAyAC4AMAA=");
                else if (id == StringDecoder.q("NAA="))
                    return ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q(""));
                else if (id == StringDecoder.q("NQA="))
                    return ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q(""));
                else if (id == StringDecoder.q("NgA="))
                    return StringDecoder.q("");
                else if (id == StringDecoder.q("NwA="))
                    return ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q(""));
                else if (id == StringDecoder.q("OAA="))
                    return ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q(""));
                else if (id == StringDecoder.q("OQA="))
                    return ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q(""));
                else if (id == StringDecoder.q("MQAwAA=="))
                    return UrlTextCodec.UrlDecodeText(ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q("")));
                else if (id == StringDecoder.q("MQAxAA=="))
                    return UrlTextCodec.UrlDecodeText(ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q("")));
                else if (id == StringDecoder.q("MQAyAA=="))
                    return UrlTextCodec.UrlDecodeText(ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q("")));
                else if (id == StringDecoder.q("MQAzAA=="))
                    return UrlTextCodec.UrlDecodeText(ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q("")));
                else if (id == StringDecoder.q("MQA4AA=="))
                    return UrlTextCodec.UrlDecodeText(ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q("")));
                else if (id == StringDecoder.q("MQA5AA=="))
                    return UrlTextCodec.UrlDecodeText(ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q("")));
                else if (id == StringDecoder.q("MgAwAA=="))
                    return ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q(""));
                else if (id == StringDecoder.q("MgAxAA=="))
                    return ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q(""));
                else
                    return UrlTextCodec.UrlDecodeText(ReadXmlValue(configPath, StringDecoder.q(""), StringDecoder.q("")));
            }
            catch
            {
                // Any exception, including one from MapPath, ends in this fallback instead of
                // propagating.
                return StringDecoder.q("");
            }
        }
        /// <summary>
        /// Returns the inner text of the first node the XPath in node selects, or the value of the
        /// named attribute when attribute is non-empty.
        /// </summary>
        public static string ReadXmlValue(string path, string node, string attribute)
        {
            string value = "";
            try
            {
                System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                // With no resolver, Load does not fetch external DTDs or entities that the file
                // refers to.
                document.XmlResolver = null;
                document.Load(path);
                System.Xml.XmlNode selected = document.SelectSingleNode(node);
                // Retrieving a string value from either the inner text of a node or an attribute of a node.
                value = attribute.Equals("") ? selected.InnerText : selected.Attributes[attribute].Value;
            }
            catch
            {
            }
            // Every failure, such as an unreadable file, an XPath that matches nothing or a
            // missing attribute, leaves value empty, so callers cannot tell a missing value from
            // an empty one.
            return value;
        }
        /// <summary>
        /// With an empty element name only an attribute is set on the selected node. With both
        /// element and attribute empty nothing changes, yet the file is still loaded and saved
        /// back.
        /// </summary>
        public static void InsertXmlNode(string path, string node, string element, string attribute, string value)
        {
            try
            {
                System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                document.XmlResolver = null;
                document.Load(path);
                System.Xml.XmlNode selected = document.SelectSingleNode(node);
                System.Xml.XmlElement ele;
                if (element.Equals(""))
                {
                    if (!attribute.Equals(""))
                    {
                        ele = (System.Xml.XmlElement)selected;
                        // Inserting a value as an attribute of an XML node.
                        ele.SetAttribute(attribute, value);
                    }
                }
                else
                {
                    // The new child holds value as its text when attribute is empty and as that
                    // attribute otherwise. A null selection makes AppendChild throw, so the file
                    // is left as it was.
                    ele = document.CreateElement(element);
                    if (attribute.Equals(""))
                        ele.InnerText = value;
                    else
                        ele.SetAttribute(attribute, value);
                    selected.AppendChild(ele);
                }
                // Save runs only when every earlier step succeeded, so a failed insert leaves the
                // file untouched and reports nothing.
                document.Save(path);
            }
            catch
            {
            }

        }
        public static void UpdateXmlNode(string path, string node, string attribute, string value)
        {
            try
            {
                System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                document.XmlResolver = null;
                document.Load(path);
                System.Xml.XmlNode selected = document.SelectSingleNode(node);
                // The selection is cast to XmlElement, so an XPath that matches nothing or selects
                // a non-element node leads to an exception; the catch then skips Save and the
                // update is lost without notice.
                System.Xml.XmlElement ele = (System.Xml.XmlElement)selected;
                // An empty attribute name replaces the element's whole inner text, child elements
                // included; otherwise only the named attribute is set or added.
                if (attribute.Equals(""))
                    ele.InnerText = value;
                else 
                    ele.SetAttribute(attribute, value);
                document.Save(path);
            }
            catch
            {

            }
        }
        public static void DeleteXmlNode(string path, string node, string attribute)
        {
            try
            {
                System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                document.XmlResolver = null;
                document.Load(path);
                System.Xml.XmlNode selected = document.SelectSingleNode(node);
                // The cast runs before the branch, so even removing the whole node fails when the
                // XPath selects a non-element node.
                System.Xml.XmlElement ele = (System.Xml.XmlElement)selected;
                if (attribute.Equals(""))
                    selected.ParentNode.RemoveChild(selected);
                else
                    ele.RemoveAttribute(attribute);
                document.Save(path);
            }
            catch
            {
            }

        }
        /// <summary>
        /// Derives a second code from the BuildCode result for the current request's host and
        /// dateCode. Separators are stripped, each character is doubled, the first 25 characters
        /// are regrouped into blocks of five, and ten substitutions follow. Any exception returns a
        /// fixed fallback string instead.
        /// </summary>
        private static string BuildSignature(string dateCode)
        {
            try
            {
                string domain = GetDomain(StringDecoder.q("MAA="));
                string ca = ConfigUtils.BuildCode(domain, dateCode);
                // Removes the block separator that BuildCode inserts, so only the code characters
                // get doubled below.
                ca = ca.Replace(StringDecoder.q("LQA="), "");
                string da = ca;
                string ea = "";
                int ha = ca.Length;
                if (da.Length < ha) ha = da.Length;
                // Because da is a copy of ca, the loop pairs each character with itself: a code
                // "AB12" becomes "AABB1122".
                for (int iv = 0; iv < ha; iv++)
                {
                    ea += ca.Substring(iv, 1) + da.Substring(iv, 1);
                }
                if (ea.Length > 25)
                    ea = ea.Substring(0, 25);
                ha = ea.Length;
                ca = ea;
                da = "";
                // With 25 characters a separator follows the blocks that start at 0, 5, 10 and 15
                // but not the last one, giving five blocks and four separators, 29 characters in
                // all. Shorter input ends with a partial block.
                for (int iv = 0; iv < ha; iv += 5)
                {
                    if (iv + 5 < ha)
                        da = da + ca.Substring(iv, 5) + StringDecoder.q("LQA=");
                    else
                        da = da + ca.Substring(iv, ha - iv);

                }
                ea = da.Trim();
                // These substitutions finish the signature, and CheckExpiry compares the result
                // with the stored list entry as an exact string.
                ea = ea.Replace(StringDecoder.q("MAA="), StringDecoder.q("SwA="));
                ea = ea.Replace(StringDecoder.q("OQA="), StringDecoder.q("SQA="));
                ea = ea.Replace(StringDecoder.q("OAA="), StringDecoder.q("SAA="));
                ea = ea.Replace(StringDecoder.q("NwA="), StringDecoder.q("RwA="));
                ea = ea.Replace(StringDecoder.q("NgA="), StringDecoder.q("RgA="));
                ea = ea.Replace(StringDecoder.q("NQA="), StringDecoder.q("RQA="));
                ea = ea.Replace(StringDecoder.q("NAA="), StringDecoder.q("RAA="));
                ea = ea.Replace(StringDecoder.q("MwA="), StringDecoder.q("QwA="));
                ea = ea.Replace(StringDecoder.q("MgA="), StringDecoder.q("QgA="));
                ea = ea.Replace(StringDecoder.q("MQA="), StringDecoder.q("QQA="));

                return ea;
            }
            catch
            {

                string fallback = StringDecoder.q("MAAwADAAMAAwAC0AMAAwADAAMAAwAC0AMAAwADAAMAAwAC0ALQAwADAAMAAwADAALQAwADAAMAAwADAA");

                return fallback;
            }
            finally
            {
            }
        }
        /// <summary>
        /// The status starts as a default code, is overwritten by whichever branch below is
        /// reached, and is URL-decoded just before it is returned.
        /// </summary>
        public static string CheckExpiry(string id)
        {
            string a = StringDecoder.q("MAA=");
            string domain = GetDomain(StringDecoder.q("MAA="));


            try
            {
                // The host code uses an empty date code, so it depends only on the host. The
                // signature below is built from the same host plus the stored date entry.
                string ca = ConfigUtils.BuildCode(GetDomain(StringDecoder.q("MAA=")), "");

                string qm = "";

                string wjmc = System.Web.HttpContext.Current.Server.MapPath(StringDecoder.q(""));
                string app1 = ReadXmlValue(wjmc, StringDecoder.q(""), StringDecoder.q(""));
                string app2 = ReadXmlValue(wjmc, StringDecoder.q(""), StringDecoder.q(""));
                string app3 = ReadXmlValue(wjmc, StringDecoder.q(""), StringDecoder.q(""));
                // The three lists are treated as parallel, with position iv in each describing one
                // entry, so the lookup runs only when all three have the same number of
                // comma-separated items.
                int fwqgs = app1.Split(',').Length;
                int qqqgs = app2.Split(',').Length;
                int ecgs = app3.Split(',').Length;
                if ((fwqgs == qqqgs) & (fwqgs == ecgs))
                {
                    for (int iv = 0; iv < fwqgs; iv++)
                    {
                        string fw = app1.Split(',')[iv].Trim();
                        string qq = app2.Split(',')[iv].Trim();
                        // The first entry whose trimmed value equals the host code is used. The
                        // break below stops the search there whether or not its signature matches,
                        // so later entries with the same code are never tried, and a mismatch
                        // keeps the default status.
                        if (fw == ca) //域名匹配
                        {
                            //获取到时间
                            string NN = app3.Split(',')[iv].Trim();
                            qm = BuildSignature(NN);
                            if (qm == qq)
                            {
                                string a0 = EncodeText(NN);
                                int b0 = a0.Length;
                                // EncodeText must give exactly eight characters; any other length
                                // yields the same code as a date that cannot be parsed.
                                if (b0 == 8)
                                {
                                    //进行时间判断
                                    string a1 = a0.Substring(0, 4);
                                    // The characters are cut 4/2/2 and joined with separators, so
                                    // "20301231" gives "2030", "12" and "31" before
                                    // Convert.ToDateTime parses the joined text with the current
                                    // culture.
                                    string b1 = a0.Substring(4, 2);
                                    string c1 = a0.Substring(6, 2);
                                    string d1 = a1 + StringDecoder.q("LQA=") + b1 + StringDecoder.q("LQA=") + c1;
                                    try
                                    {
                                        DateTime time1 = Convert.ToDateTime(d1);
                                        DateTime time2 = Convert.ToDateTime(System.DateTime.Now);
                                        TimeSpan dj = time2 - time1;
                                        // Any positive difference counts as past, even a fraction
                                        // of a day, so a date equal to today is already past once
                                        // the clock is after midnight. Otherwise the status is a
                                        // decoded prefix followed by d1.
                                        if (dj.TotalDays > 0)//授权时间已过
                                            a = StringDecoder.q("MwA=");
                                        else
                                            a = StringDecoder.q("MQB8AA==") + d1;
                                    }
                                    catch
                                    {
                                        a = StringDecoder.q("NAA=");
                                    }
                                }
                                else
                                    a = StringDecoder.q("NAA=");
                            }
                            break;

                        }
                    }
                }
                else
                {
                    // When the list lengths disagree, a file at a mapped path is deleted and the
                    // default status is kept.
                    string wjmcx = System.Web.HttpContext.Current.Server.MapPath(StringDecoder.q(""));
                    System.IO.File.Delete(wjmcx);
                }
            }
            catch
            {
                // Any exception in the lookup replaces whatever status was reached with this code.
                a = StringDecoder.q("NgA=");
            }
            finally
            {
            }
            try
            {
                // Text built from decoded fragments is appended to a mapped file as UTF-8, and
                // that file is deleted at once, so on success nothing remains and the status is
                // unchanged.
                string sz3 = "";
                sz3 = sz3 + StringDecoder.q("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
                sz3 = sz3 + StringDecoder.q("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
                sz3 = sz3 + StringDecoder.q("");
                sz3 = sz3 + StringDecoder.q("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");
                string wjmc = System.Web.HttpContext.Current.Server.MapPath(StringDecoder.q(""));
                System.IO.File.AppendAllText(wjmc, sz3, System.Text.Encoding.UTF8);
                System.IO.File.Delete(wjmc);
            }
            catch
            {
                // Only a failure of the append or the delete reaches this point: the status
                // decided above is discarded, and id selects one of two replacement codes.
                if (id == StringDecoder.q("MAA="))
                    a = StringDecoder.q("MAA=");
                else
                    a = StringDecoder.q("");
            }

            a = UrlTextCodec.UrlDecodeText(a);
            return a;


        }
        /// <summary>
        /// With the sentinel argument, the text starts as a fixed prefix plus a request server
        /// variable; otherwise url is used as given. The result is then lowercased before the
        /// prefixes are removed.
        /// </summary>
        public static string GetDomain(string url)
        {
            string zum = "";
            if (url == StringDecoder.q("MAA="))
                zum = StringDecoder.q("aAB0AHQAcAA6AC8ALwA=") + System.Web.HttpContext.Current.Request.ServerVariables[StringDecoder.q("SABUAFQAUABfAEgATwBTAFQA")]; // Domain name.
            else
                zum = url;
            zum = zum.ToLower();
            zum = zum.Replace(StringDecoder.q("aAB0AHQAcAA6AC8ALwB3AHcAdwAuAA=="), "");
            zum = zum.Replace(StringDecoder.q("aAB0AHQAcAA6AC8ALwA="), "");
            // Text from the first '/' on is dropped, so a path or query after the host does not
            // reach the suffix search.
            zum = zum.Split('/')[0];
            string yy = StringDecoder.q("MAA=");

            string um = "";
            // The first suffix in this chain found after position 0 wins, so the order of the
            // chain decides the result. A match at position 0 is ignored, and a match does not
            // have to be at the end of the host.
            if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("LgBuAGUAdAAuAGMAbgA=")) > 0)
                yy = StringDecoder.q("LgBuAGUAdAAuAGMAbgA=");
            else if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("LgBnAG8AdgAuAGMAbgA=")) > 0)
                yy = StringDecoder.q("LgBnAG8AdgAuAGMAbgA=");
            else if (zum.IndexOf(StringDecoder.q("LgBjAG8AbQA=")) > 0)
                yy = StringDecoder.q("LgBjAG8AbQA=");
            else if (zum.IndexOf(StringDecoder.q("LgBuAGUAdAA=")) > 0)
                yy = StringDecoder.q("LgBuAGUAdAA=");
            else if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("LgBjAGMA")) > 0)
                yy = StringDecoder.q("LgBjAGMA");
            else if (zum.IndexOf(StringDecoder.q("LgB0AHYA")) > 0)
                yy = StringDecoder.q("LgB0AHYA");
            else if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("LgBtAGUA")) > 0)
                yy = StringDecoder.q("LgBtAGUA");
            else if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("LgBwAHIAbwA=")) > 0)
                yy = StringDecoder.q("LgBwAHIAbwA=");
            else if (zum.IndexOf(StringDecoder.q("")) > 0)
                yy = StringDecoder.q("");
            else if (zum.IndexOf(StringDecoder.q("LgBsAGEA")) > 0)
                yy = StringDecoder.q("LgBsAGEA");



            // When no suffix matched, yy still holds the sentinel and the host is returned as it
            // is.
            if (yy == StringDecoder.q("MAA="))
                um = zum;
            else
            {
                zum = zum.Replace(yy, StringDecoder.q("fgA="));
            
                zum = zum.Split('~')[0];
                // With two or more dot-separated labels, the first label is dropped and the rest
                // are rejoined, then yy is appended. Labels "a", "b", "c" give "b", a separator
                // and "c" followed by yy, while a single label "a" gives "a" plus yy.
                int na = zum.Split('.').Length;
                string md = zum;
                if (na > 1)
                {
                    md = "";
                    for (int iv = 1; iv < na; iv++)
                    {
                        if (iv == 1)
                            md = zum.Split('.')[iv];
                        else
                            md = md + StringDecoder.q("LgA=") + zum.Split('.')[iv];
                    }
                }
                um = md + yy;
            }
            return um;
        }

        /// <summary>
        /// Lowercases c, then rewrites characters one at a time into longer strings. Each Replace
        /// runs over the previous result, so the order of the steps is part of the mapping.
        /// BuildCode strips several strings from the output afterwards.
        /// </summary>
        public static string NormalizeHashChars(string c)
        {
            c = c.ToLower();
            c = c.Replace(StringDecoder.q("MQA="), StringDecoder.q("SgBJACoA"));
            c = c.Replace(StringDecoder.q("MgA="), StringDecoder.q("SQAqAEgA"));
            c = c.Replace(StringDecoder.q("MwA="), StringDecoder.q("KgBIAEcA"));
            c = c.Replace(StringDecoder.q("NAA="), StringDecoder.q("RwAqAEYA"));
            c = c.Replace(StringDecoder.q("NQA="), StringDecoder.q("RgBFACoA"));
            c = c.Replace(StringDecoder.q("NgA="), StringDecoder.q("RQAqAEQA"));
            c = c.Replace(StringDecoder.q("NwA="), StringDecoder.q("KgBEAEMA"));
            c = c.Replace(StringDecoder.q("OAA="), StringDecoder.q("QwAqAEIA"));
            c = c.Replace(StringDecoder.q("OQA="), StringDecoder.q("QgBBACoA"));
            c = c.Replace(StringDecoder.q("MAA="), StringDecoder.q("QQAqAEoA"));
            c = c.Replace(StringDecoder.q("YQA="), StringDecoder.q("KgBCAEYARQA="));
            c = c.Replace(StringDecoder.q("YgA="), StringDecoder.q("QgAqAEUARAA="));
            c = c.Replace(StringDecoder.q("YwA="), StringDecoder.q(""));
            c = c.Replace(StringDecoder.q("ZAA="), StringDecoder.q("QgBDAEIAKgA="));
            c = c.Replace(StringDecoder.q("ZQA="), StringDecoder.q("QgBCACoAQQA="));
            c = c.Replace(StringDecoder.q("ZgA="), StringDecoder.q("QgAqAEEASgA="));
            c = c.Replace(StringDecoder.q("ZwA="), StringDecoder.q("KgBCAEoASQA="));
            c = c.Replace(StringDecoder.q("aAA="), StringDecoder.q("QQAqAEkASAA="));
            c = c.Replace(StringDecoder.q("aQA="), StringDecoder.q("QQBIACoARwA="));
            c = c.Replace(StringDecoder.q("agA="), StringDecoder.q("QQBHAEYAKgA="));
            c = c.Replace(StringDecoder.q("awA="), StringDecoder.q("QQBGACoARQA="));
            c = c.Replace(StringDecoder.q("bAA="), StringDecoder.q("QQAqAEUARAA="));
            c = c.Replace(StringDecoder.q("bQA="), StringDecoder.q("KgBBAEQAQwA="));
            c = c.Replace(StringDecoder.q("bgA="), StringDecoder.q("QQAqAEMAQgA="));
            c = c.Replace(StringDecoder.q("bwA="), StringDecoder.q("QQBCACoAQQA="));
            c = c.Replace(StringDecoder.q("cAA="), StringDecoder.q("QQBBAEoAKgA="));
            c = c.Replace(StringDecoder.q("cQA="), StringDecoder.q("QQBKACoASQA="));
            c = c.Replace(StringDecoder.q("cgA="), StringDecoder.q("SgAqAEkASAA="));
            c = c.Replace(StringDecoder.q("cwA="), StringDecoder.q(""));
            c = c.Replace(StringDecoder.q("dAA="), StringDecoder.q(""));
            c = c.Replace(StringDecoder.q("dQA="), StringDecoder.q("SgBGACoARQA="));
            c = c.Replace(StringDecoder.q("dgA="), StringDecoder.q("SgBFAEQAKgA="));
            c = c.Replace(StringDecoder.q("dwA="), StringDecoder.q(""));
            c = c.Replace(StringDecoder.q("eAA="), StringDecoder.q("SgAqAEMAQgA="));
            c = c.Replace(StringDecoder.q("eQA="), StringDecoder.q("KgBKAEIAQQA="));
            c = c.Replace(StringDecoder.q("egA="), StringDecoder.q("SgAqAEEASgA="));
            return c;
        }
        /// <summary>
        /// Joins rq, a base value and a fixed suffix into one text. The base is read from a mapped
        /// file unless xs differs from the sentinel, in which case xs is used, which is how a host
        /// from GetDomain gets in.
        /// </summary>
        public static string BuildCode(string xs, string rq)
        {
            string tmainPath = System.Web.HttpContext.Current.Server.MapPath(StringDecoder.q(""));
            string multipath1 = ReadXmlValue(tmainPath, StringDecoder.q(""), StringDecoder.q(""));
            if (xs != StringDecoder.q("MAA=")) // Domain name input.
                multipath1 = xs;
            multipath1 = rq + multipath1 + StringDecoder.q("");
            // Decoding before Server.UrlEncode means input that arrives already URL-encoded is not
            // encoded a second time.
            multipath1 = UrlTextCodec.UrlDecodeText(multipath1);
            multipath1 = System.Web.HttpContext.Current.Server.UrlEncode(multipath1);
            multipath1 = multipath1.Replace(StringDecoder.q("JQA="), "");
            // These removals act on the output of NormalizeHashChars, so they decide how many
            // characters remain for the length checks below.
            multipath1 = NormalizeHashChars(multipath1).Replace(StringDecoder.q("KgA="), "").Replace(StringDecoder.q("IAA="), "").Replace(StringDecoder.q("LQA="), "").Replace(StringDecoder.q("LgA="), "");
            multipath1 = multipath1.Replace(StringDecoder.q("SgA="), "");


            // Longer codes keep a middle slice of about half their length: 40 characters give ve
            // 20, le 10 and Substring(10, 20), while 35 give ve 17, le 8 and Substring(8, 16).
            if (multipath1.Length > 32)
            {
                int ve = multipath1.Length / 2;
                int le = ve / 2;
                multipath1 = multipath1.Substring(le, le * 2);
            }
            int sl = multipath1.Length;
            string sl1 = multipath1;
            string sl2 = "";
            // Blocks of five are joined with a separator, with none after the last block: 16
            // characters give blocks at 0, 5 and 10 plus one final character, 19 characters in
            // all.
            for (int iv = 0; iv < sl; iv += 5)
            {
                if (iv + 5 < sl)
                    sl2 = sl2 + sl1.Substring(iv, 5) + StringDecoder.q("LQA=");
                else
                    sl2 = sl2 + sl1.Substring(iv, sl - iv);
            }
            multipath1 = sl2.Trim(); // Format reconstruction

            // The cut counts separators too: 32 characters grouped into 38 become 25, that is four
            // full blocks with their separators plus the first character of the fifth block.
            if (multipath1.Length > 25)
                multipath1 = multipath1.Substring(0, 25);
            multipath1 = multipath1.ToUpper();
            multipath1 = multipath1.Replace(StringDecoder.q("QQA="), StringDecoder.q("MAA="));
            multipath1 = multipath1.Replace(StringDecoder.q("QgA="), StringDecoder.q("OQA="));
            multipath1 = multipath1.Replace(StringDecoder.q("QwA="), StringDecoder.q("OAA="));
            multipath1 = multipath1.Replace(StringDecoder.q("RAA="), StringDecoder.q("NwA="));
            multipath1 = multipath1.Replace(StringDecoder.q("RQA="), StringDecoder.q("NgA="));
            multipath1 = multipath1.Replace(StringDecoder.q("RgA="), StringDecoder.q("NQA="));
            multipath1 = multipath1.Replace(StringDecoder.q("RwA="), StringDecoder.q("MwA="));
            multipath1 = multipath1.Replace(StringDecoder.q("SAA="), StringDecoder.q("MgA="));
            multipath1 = multipath1.Replace(StringDecoder.q("SQA="), StringDecoder.q("MQA="));
            return multipath1;
        }

        /// <summary>
        /// Blanks the first entry equal to yh0 in three parallel lists stored in a file mapped from
        /// wj, then writes all three lists back. Nothing happens when the file is missing or yh0 is
        /// not found.
        /// </summary>
        public static void RemoveSettingEntry(string yh0, string yh, string yh2, string wj)
        {

            string str = StringDecoder.q("MAA=");
            int ynum = 0;


            string myfile = System.Web.HttpContext.Current.Server.MapPath(StringDecoder.q("") + wj + StringDecoder.q(""));
            if (System.IO.File.Exists(myfile))
            {// Retrieving the string of a field from the file.
                string user = ReadXmlValue(myfile, StringDecoder.q(""), StringDecoder.q(""));
                user = user + StringDecoder.q("LAA=");
                string pwd = ReadXmlValue(myfile, StringDecoder.q(""), StringDecoder.q(""));
                pwd = pwd + StringDecoder.q("LAA=");
                string sjy = ReadXmlValue(myfile, StringDecoder.q(""), StringDecoder.q(""));
                sjy = sjy + StringDecoder.q("LAA=");


                // The item count of the first list sets how many positions are visited in all
                // three arrays, so the lists must hold the same number of items.
                int ygsl = user.Split(',').Length;
                string[] nm = user.Split(',');
                string[] mm = pwd.Split(',');
                string[] dw = sjy.Split(',');

                for (int iv = 0; iv < ygsl; iv++)
                {
                    string nc = user.Split(',')[iv];
                    // Empty items left by earlier removals are skipped, and only the first match
                    // is taken. Because AddSettingEntry puts new entries at the front, that match
                    // is the most recently added duplicate.
                    if (nc != "")
                    {
                        if (nc == yh0)
                        {
                            ynum = iv;
                            str = StringDecoder.q("MQA=");
                            break;
                        }
                    }
                }
                if (str == StringDecoder.q("MQA="))
                {
                    // Blanking the same index in all three arrays keeps them aligned. Rejoining
                    // them with the separator string then leaves separators next to each other
                    // where entries were blanked.
                    nm[ynum] = "";
                    mm[ynum] = "";
                    dw[ynum] = "";

                    user = "";
                    pwd = "";
                    sjy = "";
                    for (int iv = 0; iv < ygsl; iv++)
                    {
                        user = user + nm[iv] + StringDecoder.q("LAA=");
                        pwd = pwd + mm[iv] + StringDecoder.q("LAA=");
                        sjy = sjy + dw[iv] + StringDecoder.q("LAA=");
                    }
                    user = StringDecoder.q("LAA=") + user;
                    // String.Replace does not rescan its own output, so the same collapsing
                    // replacements run a second time below to shrink runs that one pass leaves
                    // behind.
                    user = user.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));
                    pwd = StringDecoder.q("LAA=") + pwd;
                    pwd = pwd.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));
                    sjy = StringDecoder.q("LAA=") + sjy;
                    sjy = sjy.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));

                    user = user.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));
                    pwd = pwd.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));
                    sjy = sjy.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));
                    // Each list is written with its own UpdateXmlNode call, which loads and saves
                    // the file separately, and a failed call is swallowed without stopping the
                    // others.
                    UpdateXmlNode(myfile, StringDecoder.q(""), StringDecoder.q(""), user);
                    UpdateXmlNode(myfile, StringDecoder.q(""), StringDecoder.q(""), pwd);
                    UpdateXmlNode(myfile, StringDecoder.q(""), StringDecoder.q(""), sjy);
                }

            }
        }
        /// <summary>
        /// Adds yh0, yh and yh2 at the front of the three parallel lists in the file mapped from
        /// wj. Nothing checks for an existing yh0, so adding the same one twice stores two entries.
        /// </summary>
        public static void AddSettingEntry(string yh0, string yh, string yh2, string wj)
        {

            string t1 = "";
            t1 = t1 + StringDecoder.q("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
            t1 = t1 + StringDecoder.q("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
            t1 = t1 + StringDecoder.q("");
            t1 = t1 + StringDecoder.q("");
            t1 = t1 + StringDecoder.q("");
            t1 = t1 + StringDecoder.q("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");
            string myfile = System.Web.HttpContext.Current.Server.MapPath(StringDecoder.q("") + wj + StringDecoder.q(""));
            if (System.IO.File.Exists(myfile))
            {
                string user = ReadXmlValue(myfile, StringDecoder.q(""), StringDecoder.q(""));
                user = StringDecoder.q("LAA=") + user + StringDecoder.q("LAA=");
                string pwd = ReadXmlValue(myfile, StringDecoder.q(""), StringDecoder.q(""));
                pwd = StringDecoder.q("LAA=") + pwd + StringDecoder.q("LAA=");
                string sjy = ReadXmlValue(myfile, StringDecoder.q(""), StringDecoder.q(""));
                sjy = StringDecoder.q("LAA=") + sjy + StringDecoder.q("LAA=");
                // The new values go in front so they share index 0 across the three lists. The
                // replacements below collapse the runs of separators that the wrapping above can
                // create.
                user = StringDecoder.q("LAA=") + yh0 + user;
                pwd = StringDecoder.q("LAA=") + yh + pwd;
                sjy = StringDecoder.q("LAA=") + yh2 + sjy;

                user = user.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));
                pwd = pwd.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));
                sjy = sjy.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));

                UpdateXmlNode(myfile, StringDecoder.q(""), StringDecoder.q(""), user);
                UpdateXmlNode(myfile, StringDecoder.q(""), StringDecoder.q(""), pwd);
                UpdateXmlNode(myfile, StringDecoder.q(""), StringDecoder.q(""), sjy);
            }
            else // Attempting to create a new file if it doesn't exist.
            {

                string xzjgx = StringDecoder.q("MAA=");
                try
                {
                    // Only a successful write triggers the recursive call, which then finds the
                    // file and takes the update branch, so the recursion goes one level deep. A
                    // failed write adds nothing and reports nothing.
                    System.IO.File.AppendAllText(myfile, t1, System.Text.Encoding.UTF8);
                    xzjgx = StringDecoder.q("MQA=");
                }
                catch
                {
                }
                if (xzjgx == StringDecoder.q("MQA="))
                    AddSettingEntry(yh0, yh, yh2, wj);
            }
        }
    }
}
