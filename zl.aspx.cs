/*
 * Renders the detail view of one entry chosen by a query-string id, after working out who the
 * viewer is and how they relate to that entry. Page_Load parses the current member from
 * GjService.GJ_Helper.CurrentMember, decides whether the entry may be shown, then calls
 * GetRelation, BuildContactScript and ShowDetails in that order, because the later two read the
 * relationType field it sets. ShowDetails probes numbered shard folders for the entry's data file,
 * bumps a visit counter under a static lock, and appends HTML sections to the public str field,
 * hiding some of them according to a visibility value and the relation. GetImageText and
 * GetImagePaths repeat the shard probe on their own, and IsEntryName screens the id before any of
 * them builds a server path from it. GetTitleOrUrl and GetRequestedId return what the load left in
 * the shared fields.
 */
using System;
using FileStore;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;

using GjService;

public partial class PageLoader : System.Web.UI.Page
{
    /// <summary>
    /// Casts Context.Profile to DefaultProfile; the cast throws InvalidCastException if the
    /// configured profile object is of another type.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    /// <summary>
    /// Returns the HttpApplication instance that Context holds for the current request.
    /// </summary>
    protected System.Web.HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// First holds the whole CurrentMember string, then only its third '|' field; stays "" when no
    /// member could be read, and BuildContactScript tests exactly that.
    /// </summary>
    string memberLevel = "";
    /// <summary>
    /// The viewer's account id (first '|' field of the member string), compared with the requested
    /// id to detect the owner; "" when no member was parsed.
    /// </summary>
    string ownerId = "";
    /// <summary>
    /// The id taken from the query string; Page_Load resets it to "" when access is denied, so
    /// GetRequestedId and GetTitleOrUrl then return "".
    /// </summary>
    string requestedId = "";
    /// <summary>
    /// Number of shard folders to probe, numbered 1 to folderCount; if ShardCount fails it stays 1
    /// and only folder 1 is searched.
    /// </summary>
    int folderCount = 1;
    /// <summary>
    /// URL-decoded title read from the entry's data file; GetTitleOrUrl falls back to requestedId
    /// while this is "".
    /// </summary>
    string gj_mc_bt = "";

    /// <summary>
    /// Relation code between viewer and entry; starts at the same DecodeText("MAA=") token that
    /// GetRelation returns when none of its checks match.
    /// </summary>
    string relationType = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// Accumulates the detail HTML across all sections in ShowDetails; it is never reset, but the
    /// shard loop breaks after its first hit, so sections are appended once per request.
    /// </summary>
    public string str = "";
    /// <summary>
    /// Raw visit-count text last read from the data file inside the lock.
    /// </summary>
    String countText = "";
    /// <summary>
    /// Set by ShowDetails from the show flag in the entry's text config file.
    /// </summary>
    public string ContentText = "";
    /// <summary>
    /// Holds the fragment string GetImagePaths returns; "" means no image slot is flagged.
    /// </summary>
    public string Subfolder = "";
    /// <summary>
    /// Fixed when the page object is constructed, which ASP.NET does once per request.
    /// </summary>
    public string LoadTime = DateTime.Now.ToString();
    /// <summary>
    /// Site name read from configuration and appended to the page title after the separator token.
    /// </summary>
    string dzmc = "";



    /// <summary>
    /// Runs the whole request: member parsing first, then the access decision, then rendering;
    /// nothing is rendered here when the query parameter is absent.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Reads the site name with the DecodeText("MAA=") token as the fallback value.
        dzmc = ConfigUtils.GetConfigValue(StringHelper.DecodeText("MQAwAA=="), StringHelper.DecodeText("MAA="));
        string htdz = StringHelper.DecodeText("MAA=");
        // htdz keeps its default token unless the mapped config file exists and yields a value.
        string configPath = Server.MapPath(StringHelper.DecodeText(""));
        if (File.Exists(configPath))
        {
            htdz = ConfigUtils.ReadXmlValue(configPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
        }
        if (htdz == StringHelper.DecodeText("MAA="))
        {
            dzmc += "";
        }

        // Expects the member string in the form id|name|level, e.g. "42|name|5" gives ownerId "42"
        // and memberLevel "5"; any failure is swallowed, and with fewer than three fields
        // memberLevel keeps the whole unsplit string.
        try
        {
            memberLevel = GjService.GJ_Helper.CurrentMember();

            string[] memberParts = memberLevel.Split('|');
            string accountId = memberParts[0];
            string accountName = memberParts[1];
            string accountLevel = memberParts[2];
            ownerId = accountId;
            memberLevel = accountLevel;
            // Recorded only when the member string split into at least three fields, since a
            // failure above skips this call.
            GjService.FileDatabase.AddRecentActivity(ownerId);
        }
        catch
        {
        }

        // Rendering happens only when the query parameter exists; otherwise Label1 and Labeljs
        // keep whatever the markup gave them.
        if (Request.QueryString[""] != null)
        {
            requestedId = Request.QueryString[""].ToString();
            // Access starts granted, a blacklist hit revokes it, and the owner check or the
            // DecodeText("OQA5AA==") member level grants it again; because the override comes
            // second it wins over the blacklist.
            string allowed = StringHelper.DecodeText("MQA=");
            if (GjService.FileDatabase.IsBlacklisted(requestedId) == StringHelper.DecodeText("MQA="))
            {
                allowed = StringHelper.DecodeText("MAA=");
            }
            if (ownerId == requestedId || memberLevel == StringHelper.DecodeText("OQA5AA=="))
            {
                allowed = StringHelper.DecodeText("MQA=");

            }
            if (allowed == StringHelper.DecodeText("MQA="))
            {
                try
                {
                    // On failure folderCount stays 1, so ShowDetails and the image lookups search
                    // folder 1 only.
                    folderCount = GjService.FileDatabase.ShardCount();

                }
                catch
                {

                }
                // GetRelation must run before the next two calls, since BuildContactScript
                // branches on relationType and ShowDetails uses it for visibility and for
                // GetFontMarkup.
                relationType = GetRelation(requestedId);
                BuildContactScript();
                ShowDetails(requestedId);
            }
            else
            {
                // Denied branch: writes a fixed panel into Label1 with the same prefix and suffix
                // tokens BuildContactScript uses, so the page shape stays the same while
                // ShowDetails never runs.
                string blockedText = StringHelper.DecodeText("");
                string blockedHtml = "";
                blockedHtml += StringHelper.DecodeText("<div class=\"gj_lxr\">");
                blockedHtml += StringHelper.DecodeText("<div class=\"gj_lxr_ico\"></div>");
                blockedHtml += StringHelper.DecodeText("<div class=\"gj_lxr_title\"></div>");
                blockedHtml += StringHelper.DecodeText("<div class=\"gj_lxr_dh\"><a href=\"\"></a></div>");
                blockedHtml += StringHelper.DecodeText("<div class=\"gj_lxr_dz\"></div>");
                blockedHtml += StringHelper.DecodeText("<div class=\"gj_lxr_xq\"></div>");
                blockedHtml = blockedHtml + blockedText + StringHelper.DecodeText("JwA7AA==");
                Label1.Text = StringHelper.DecodeText("PABzAGMAcgBpAHAAdAA+AA==") + blockedHtml + StringHelper.DecodeText("PAAvAHMAYwByAGkAcAB0AD4A");
                // Clearing both fields makes GetTitleOrUrl and GetRequestedId return "" for a
                // denied request.
                gj_mc_bt = "";
                requestedId = "";
            }
        }


    }

    /// <summary>
    /// Chooses the contact-panel markup by relationType, with one branch for each code GetRelation
    /// can return; any other value, including the initial DecodeText("MAA=") token, takes the final
    /// else branch.
    /// </summary>
    void BuildContactScript()
    {
        string script = "";
        if (relationType == StringHelper.DecodeText("MQA="))
        {
            script += StringHelper.DecodeText("<div class=\"gj_lxr\">");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_ico\"></div>");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_title\"></div>");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_dh\"><a href=\"\"></a></div>");
        }
        else if (relationType == StringHelper.DecodeText("MgA="))
        {
            script += StringHelper.DecodeText("<div class=\"gj_lxr_ly\" id=\"gj_lxr\">");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_ly_ly\">");
            script += StringHelper.DecodeText("<input id=\"edit1\" />");
            script += StringHelper.DecodeText("<input id=\"edit2\" />");
        }
        else if (relationType == StringHelper.DecodeText("MwA="))
        {
            script += StringHelper.DecodeText("<div class=\"gj_lxr\">");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_ico\"></div>");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_title\"></div>");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_dh\"><a href=\"\"></a></div>");
        }
        else if (relationType == StringHelper.DecodeText("LQAxAA=="))
        {
            script += StringHelper.DecodeText("<div class=\"gj_lxr\">");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_ico\"></div>");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_title\"></div>");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_dh\"><a href=\"\"></a></div>");
        }
        else if (relationType == StringHelper.DecodeText("OQA="))
        {
            script += StringHelper.DecodeText("<div class=\"gj_lxr\">");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_ico\"></div>");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_title\"></div>");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_dh\"><a href=\"\"></a></div>");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_dz\"></div>");
        }
        else
        {
            script += StringHelper.DecodeText("<div class=\"gj_lxr\">");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_ico\"></div>");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_title\"></div>");
            script += StringHelper.DecodeText("<div class=\"gj_lxr_dh\"><a href=\"\"></a></div>");
        }


        // memberLevel is "" only when CurrentMember failed outright, so this extra block with two
        // links goes only to viewers without a member record.
        if (memberLevel == "")
        {
            script += StringHelper.DecodeText("<div class=\"gj_lxr_r\">");
            script += StringHelper.DecodeText("<a href=\"\"></a><br />");
            script += StringHelper.DecodeText("<a href=\"\"></a>");
            script += StringHelper.DecodeText("</div>");
        }
        // Overwrites Label1.Text, so the last caller wins; wrapped in the same prefix and suffix
        // tokens as the denied panel.
        Label1.Text = StringHelper.DecodeText("PABzAGMAcgBpAHAAdAA+AA==") + script + StringHelper.DecodeText("PAAvAHMAYwByAGkAcAB0AD4A");
    }
    /// <summary>
    /// Tests, in fixed priority, contact, follower, followed-by, blacklist and finally same id; the
    /// found flag makes the first hit win, e.g. an id that is both contact and follower yields
    /// DecodeText("MwA="). With ownerId "" the lookups still run, using the empty owner.
    /// </summary>
    string GetRelation(string id)
    {
        string relation = StringHelper.DecodeText("MAA=");
        string found = StringHelper.DecodeText("MAA=");
        if (GjService.FileDatabase.IsContact(id, ownerId) == StringHelper.DecodeText("MQA="))
        {
            relation = StringHelper.DecodeText("MwA=");
            found = StringHelper.DecodeText("MQA=");
        }
        if (found == StringHelper.DecodeText("MAA="))
        {
            // Reached only when the contact check missed; the same gating applies to each later
            // check.
            if (GjService.FileDatabase.IsFollowerOf(id, ownerId) == StringHelper.DecodeText("MQA="))
            {
                relation = StringHelper.DecodeText("MgA=");
                found = StringHelper.DecodeText("MQA=");
            }
        }
        if (found == StringHelper.DecodeText("MAA="))
        {
            if (GjService.FileDatabase.IsFollowedBy(id, ownerId) == StringHelper.DecodeText("MQA="))
            {
                relation = StringHelper.DecodeText("MQA=");
                found = StringHelper.DecodeText("MQA=");
            }
        }
        if (found == StringHelper.DecodeText("MAA="))
        {
            // This two-argument IsBlacklisted is a per-owner lookup, unlike the one-argument call
            // in Page_Load that decides access.
            if (GjService.FileDatabase.IsBlacklisted(id, ownerId) == StringHelper.DecodeText("MQA="))
            {
                relation = StringHelper.DecodeText("LQAxAA==");
                found = StringHelper.DecodeText("MQA=");
            }
        }
        if (found == StringHelper.DecodeText("MAA="))
        {
            // Owner detection comes last, so an owner whose own id also matches one of the lookups
            // above gets that lookup's code instead.
            if (ownerId == id)
            {
                relation = StringHelper.DecodeText("OQA=");
                found = StringHelper.DecodeText("MQA=");
            }
        }


        return relation;
    }
    /// <summary>
    /// Maps relationType to the text shown in the yhgx div of ShowDetails; any code not listed
    /// keeps the DecodeText("TJYfdbpO") default.
    /// </summary>
    public string GetFontMarkup()
    {
        string markup = StringHelper.DecodeText("TJYfdbpO");
        if (relationType == StringHelper.DecodeText("MQA="))
        {
            markup = StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AIgBiAGwAdQBlACIAPgBzUehsPAAvAGYAbwBuAHQAPgA=");
        }
        else if (relationType == StringHelper.DecodeText("MgA="))
        {
            markup = StringHelper.DecodeText("");
        }
        else if (relationType == StringHelper.DecodeText("MwA="))
        {
            markup = StringHelper.DecodeText("VID7fLpO");
        }
        else if (relationType == StringHelper.DecodeText("LQAxAA=="))
        {
            markup = StringHelper.DecodeText("0Z4NVFVT");
        }
        else if (relationType == StringHelper.DecodeText("OQA="))
        {
            markup = StringHelper.DecodeText("6oHxXQ==");
        }
        return markup;
    }

    /// <summary>
    /// Finds the entry in the first shard that holds its data file, updates the visit count, builds
    /// every section into str, and writes the script block to Labeljs.
    /// </summary>
    void ShowDetails(string id)
    {
        // IsEntryName screens the id before it is put into MapPath paths; a rejected id leaves
        // Labeljs empty and renders no sections.
        if (!IsEntryName(id))
        {
            Labeljs.Text = "";
            return;
        }

        string closingScript = "";
        // Built here but emitted only if a data file is found, together with timeScript.
        closingScript = "" + id + StringHelper.DecodeText("JwA7AA==");
        string timeScript = "";
        string found = StringHelper.DecodeText("MAA=");
        // Probes folders 1 to folderCount inclusive, e.g. folderCount 3 checks /1/id/…, /2/id/…
        // and /3/id/…; the break at the end of the body stops at the first existing file.
        for (int folder = 1; folder < folderCount + 1; folder++)
        {
            string dataPath = HttpContext.Current.Server.MapPath("/" + folder + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA=") + id + "");
            if (File.Exists(dataPath))
            {
                // VisitLock is static, so the read, increment and write of the count are
                // serialized across all requests in this process; without it two concurrent views
                // could both write the same number.
                lock (VisitLock)
                {
                    countText = ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText(""), StringHelper.DecodeText("ZgB3AGMAcwA="));
                    // visits stays 1 when the stored text does not convert, so the count restarts
                    // at 1; stored "7" becomes 8.
                    int visits = 1;
                    try
                    {
                        visits = Convert.ToInt32(countText);
                        visits++;
                    }
                    catch
                    {

                    }
                    ConfigUtils.UpdateXmlNode(dataPath, StringHelper.DecodeText(""), StringHelper.DecodeText("ZgB3AGMAcwA="), visits.ToString());
                }
                // Title is URL-decoded, kept in gj_mc_bt for GetTitleOrUrl, and joined with the
                // separator token and site name for the browser title.
                gj_mc_bt = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText(""), StringHelper.DecodeText("title")));
                this.Page.Title = gj_mc_bt + StringHelper.DecodeText("IAAtACAA") + dzmc;
                string colorFlag = ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText("content"), StringHelper.DecodeText("gjwz"));
                // flagText keeps the raw flag because colorFlag is overwritten with one of two
                // colour tokens just below.
                string flagText = colorFlag;
                string noteText = ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText("content"), StringHelper.DecodeText("xsgjzt"));
                string visibility = ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText("content"), StringHelper.DecodeText("cQB4AA=="));
                if (colorFlag == StringHelper.DecodeText("MAA="))
                {
                    colorFlag = StringHelper.DecodeText("cgBlAGQA");
                }
                else
                {
                    colorFlag = StringHelper.DecodeText("YgBsAHUAZQA=");

                }

                // The note is wrapped in a font tag with the chosen colour only when it has
                // visible text.
                if (noteText.Trim() != "")
                {
                    noteText = StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AIgA=") + colorFlag + StringHelper.DecodeText("IgA+AA==") + noteText + "</font>";

                }
                // Visibility rule reused by later sections: DecodeText("MQA=") shows the text only
                // to the DecodeText("MwA=") relation (a contact hit in GetRelation),
                // DecodeText("MgA=") hides it from everyone, and any other value shows it.
                if (visibility == StringHelper.DecodeText("MQA="))
                {
                    if (relationType != StringHelper.DecodeText("MwA="))
                    {
                        noteText = "";

                    }
                }
                else if (visibility == StringHelper.DecodeText("MgA="))
                {
                    noteText = "";
                }
                // A date that fails to convert becomes "", and rawDate keeps the converted form
                // for the script call.
                string dateText = ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText(""), StringHelper.DecodeText("gzsj"));
                string rawDate;
                try
                {
                    dateText = Convert.ToDateTime(dateText).ToString();
                }
                catch
                {
                    dateText = "";
                }


                rawDate = dateText;
                // The owner gets a fixed token instead of a time; everyone else gets FormatTime's
                // text and a script call with the raw date and id appended to timeScript.
                if (ownerId == id)
                {
                    dateText = StringHelper.DecodeText("MQAGUp+UTVI=");
                }
                else
                {
                    dateText = GjService.FileDatabase.FormatTime(dateText);
                    timeScript = timeScript + StringHelper.DecodeText("ZwBqAHMAagBiAGoAKAAnAA==") + rawDate + StringHelper.DecodeText("','") + id + StringHelper.DecodeText("');");
                }

                // The show flag comes from a separate txt.config under the entry folder, not from
                // the data file.
                string textConfigPath = HttpContext.Current.Server.MapPath("/" + folder + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));

                string showFlag = ConfigUtils.ReadXmlValue(textConfigPath, StringHelper.DecodeText("main"), StringHelper.DecodeText("egB0AA=="));

                if (showFlag == StringHelper.DecodeText("MQA="))
                {
                    ContentText = StringHelper.DecodeText("PABhACAAaAByAGUAZgA9ACIAcwB0AGQALgBhAHMAcAB4AD8AaQBkAD0A") + id + StringHelper.DecodeText("") + id + StringHelper.DecodeText("") + dateText + StringHelper.DecodeText("");
                }
                else
                {
                    if (flagText == StringHelper.DecodeText("MQA="))
                    {
                        ContentText = "";
                    }
                    else
                    {
                        ContentText = "";
                    }
                }

                // GetImagePaths repeats the shard probe by itself, testing for the directory
                // rather than the data file.
                Subfolder = GetImagePaths(id);
                if (Subfolder == "")
                {
                    Label2.Text = "";
                }


                // Start of the fixed sections; str keeps growing from here until the image
                // section.
                str += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAMgAiAD4A");


                str = str + StringHelper.DecodeText("") + noteText + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                str = str + StringHelper.DecodeText("<div class=\"gj_bdl\">") + id + StringHelper.DecodeText("IgA+AA==") + dateText + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");

                str += StringHelper.DecodeText("");
                str += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgA+AA==");
                str += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADEAIgA+AEZVoVL3Uxr/PAAvAGQAaQB2AD4A");
                str = str + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==") + id + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                str += StringHelper.DecodeText("");
                str += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgA+AA==");
                str += StringHelper.DecodeText("");
                str = str + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==") + Convert.ToDateTime(ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""))).ToShortDateString() + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                str += StringHelper.DecodeText("");
                str += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgA+AA==");
                str += StringHelper.DecodeText("提问专家：<div class=\"gj_bdl\" id=\"yhgx\">");
                // GetFontMarkup turns the relation code into the text placed inside the yhgx div.
                str = str + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgAgAGkAZAA9ACIAeQBoAGcAeAAiAD4A") + GetFontMarkup() + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                str += StringHelper.DecodeText("");
                str += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgA+AA==");
                str += StringHelper.DecodeText("专家解答：<div class=\"gj_bdl\">");
                // The answer section is appended whatever its content, with no blank check and no
                // visibility rule.
                str = str + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==") + UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(dataPath, "content", "txjd")) + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                str += StringHelper.DecodeText("");

                // Each optional section follows one pattern: read and decode, blank it by the
                // visibility rule, wrap it in gj_lxr divs, and append it only if its text is
                // non-blank after trimming.
                string rootsHtml = "";
                string rootsText = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText("content"), StringHelper.DecodeText("zblsh")));
                string rootsVisibility = ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText("content"), StringHelper.DecodeText("cQB4AA=="));
                if (rootsVisibility == StringHelper.DecodeText("MQA="))
                {
                    if (relationType != StringHelper.DecodeText("MwA="))
                    {
                        rootsText = "";
                    }
                }
                else if (rootsVisibility == StringHelper.DecodeText("MgA="))
                {
                    rootsText = "";
                }

                rootsHtml += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgA+AA==");
                rootsHtml += StringHelper.DecodeText("专家根系：");
                rootsHtml = rootsHtml + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==") + rootsText + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                rootsHtml += StringHelper.DecodeText("</div>");
                if (rootsText.Trim() == "")
                {
                    rootsHtml = "";
                }
                else
                {
                    str += rootsHtml;
                }


                string sourceHtml = "";
                string sourceText = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText("content"), StringHelper.DecodeText("ziliao_laiyuan")));
                // Reads the same visibility field again, so the source section follows the same
                // rule as the note and roots sections.
                string sourceVisibility = ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText("content"), StringHelper.DecodeText("cQB4AA=="));
                if (sourceVisibility == StringHelper.DecodeText("MQA="))
                {
                    if (relationType != StringHelper.DecodeText("MwA="))
                    {
                        sourceText = "";
                    }
                }
                else if (sourceVisibility == StringHelper.DecodeText("MgA="))
                {
                    sourceText = "";
                }
                sourceHtml += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgA+AA==");

                sourceHtml += StringHelper.DecodeText("资料来源：");
                sourceHtml = sourceHtml + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==") + sourceText + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                sourceHtml += StringHelper.DecodeText("</div>");
                if (sourceText.Trim() == "")
                {
                    sourceHtml = "";
                }
                else
                {
                    str += sourceHtml;
                }



                string newsHtml = "";
                string newsText = UrlTextCodec.UrlDecodeText(
                    ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText("content"), StringHelper.DecodeText("xwly")));
                string newsVisibility = ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText("content"), StringHelper.DecodeText("cQB4AA=="));
                if (newsVisibility == StringHelper.DecodeText("MQA="))
                {
                    if (relationType != StringHelper.DecodeText("MwA="))
                    {
                        newsText = "";
                    }
                }
                else if (newsVisibility == StringHelper.DecodeText("MgA="))
                {
                    newsText = "";
                }


                newsHtml += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgA+AA==");

                newsHtml += StringHelper.DecodeText("新闻来源：");
                newsHtml = newsHtml + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==") + newsText + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                newsHtml += StringHelper.DecodeText("</div>");
                if (newsText.Trim() == "")
                {
                    newsHtml = "";
                }
                else
                {

                    str += newsHtml;

                }


                // The link text serves both as the href and as the visible anchor text, and no
                // visibility rule applies to this section.
                string linkHtml = "";
                string linkText = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText("content"), StringHelper.DecodeText("yuanwen")));

                linkHtml += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgA+AA==");
                linkHtml += StringHelper.DecodeText("链接：");
                linkHtml = linkHtml + StringHelper.DecodeText("<div class=\"gj_bdl\"><a href=\"") + linkText + StringHelper.DecodeText("IgAgAHQAYQByAGcAZQB0AD0AIgBfAGIAbABhAG4AawAiAD4A") + linkText + StringHelper.DecodeText("PAAvAGEAPgA8AC8AZABpAHYAPgA=");
                linkHtml += StringHelper.DecodeText("</div>");
                if (linkText.Trim() == "")
                {
                    linkHtml = "";
                }
                else
                {
                    str += linkHtml;
                }


                // The operator section also obeys the visibility rule before its blank check.
                string operatorHtml = "";
                string operatorText = UrlTextCodec.UrlDecodeText(
                    ConfigUtils.ReadXmlValue(
                        dataPath, StringHelper.DecodeText("content"),
                        StringHelper.DecodeText("czy")));
                string operatorVisibility = ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText("content"), StringHelper.DecodeText("cQB4AA=="));
                if (operatorVisibility == StringHelper.DecodeText("MQA="))
                {
                    if (relationType != StringHelper.DecodeText("MwA="))
                    {
                        operatorText = "";
                    }
                }
                else if (operatorVisibility == StringHelper.DecodeText("MgA="))
                {
                    operatorText = "";
                }
                operatorHtml += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgA+AA==");
                operatorHtml += StringHelper.DecodeText("操作人：");
                operatorHtml = operatorHtml + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==") + operatorText + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                operatorHtml += StringHelper.DecodeText("</div>");
                if (operatorText.Trim() == "")
                {
                    operatorHtml = "";
                }
                else
                {
                    str += operatorHtml;
                }


                string extraHtml = "";
                string extraText = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
                // Unlike the sections before it, the visibility value here is read with a
                // different element argument.
                string extraVisibility = ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText(""), StringHelper.DecodeText("cQB4AA=="));
                if (extraVisibility == StringHelper.DecodeText("MQA="))
                {
                    if (relationType != StringHelper.DecodeText("MwA="))
                    {
                        extraText = "";
                    }
                }
                else if (extraVisibility == StringHelper.DecodeText("MgA="))
                {
                    extraText = "";
                }
                extraHtml += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgA+AA==");
                extraHtml += StringHelper.DecodeText("");
                extraHtml = extraHtml + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==") + extraText + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                extraHtml += StringHelper.DecodeText("");
                if (extraText.Trim() == "")
                {
                    extraHtml = "";
                }
                else
                {
                    str += extraHtml;
                }


                // The remark and comment sections below apply no visibility rule; only the blank
                // check decides whether they are appended.
                string remarkHtml = "";
                string remarkText = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
                remarkHtml += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgA+AA==");
                remarkHtml += StringHelper.DecodeText("");
                remarkHtml = remarkHtml + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==") + remarkText + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                remarkHtml += StringHelper.DecodeText("");
                if (remarkText.Trim() == "")
                {
                    remarkHtml = "";
                }
                else
                {
                    str += remarkHtml;
                }


                string commentHtml = "";
                string commentText = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(dataPath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
                commentHtml += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgA+AA==");
                commentHtml += StringHelper.DecodeText("");
                commentHtml = commentHtml + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==") + commentText + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                commentHtml += StringHelper.DecodeText("");
                if (commentText.Trim() == "")
                {
                    commentHtml = "";
                }
                else
                {
                    str += commentHtml;
                }


                // GetImageText returns "" for any missing or unreadable image data, and that drops
                // this section.
                string imageHtml = "";
                string imageText = GetImageText(id);
                imageHtml += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgA+AA==");

                imageHtml += StringHelper.DecodeText("");

                imageHtml = imageHtml + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==") + imageText + StringHelper.DecodeText("\" target=\"_blank\">") + id + StringHelper.DecodeText("</a></div>");
                imageHtml += StringHelper.DecodeText("");
                if (imageText.Trim() == "")
                {
                    imageHtml = "";
                }
                else
                {
                    str += imageHtml;
                }

                // Marking found and breaking ends the search at the first shard that has the data
                // file.
                found = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        // Labeljs receives the time call and then the closing call inside one script block; when
        // no shard had the file it is left empty.
        if (found == StringHelper.DecodeText("MQA="))
        {
            Labeljs.Text = StringHelper.DecodeText("PABzAGMAcgBpAHAAdAAgAGwAYQBuAGcAdQBhAGcAZQA9ACIASgBhAHYAYQBTAGMAcgBpAHAAdAAiACAAdAB5AHAAZQA9ACIAdABlAHgAdAAvAEoAYQB2AGEAUwBjAHIAaQBwAHQAIgA+AA==") + timeScript + closingScript + StringHelper.DecodeText("PAAvAHMAYwByAGkAcAB0AD4A");
        }
        else
        {
            Labeljs.Text = "";
        }

    }
    /// <summary>
    /// Finds the first shard with the entry's data file, reads a comma-separated list from
    /// img/img_ak.jpg, takes its second field as a subfolder, and returns that subfolder's
    /// URL-decoded config/img_tw value; e.g. a list "a,b,c" uses "b".
    /// </summary>
    string GetImageText(string id)
    {
        string imageText = "";
        if (!IsEntryName(id))
        {
            return imageText;
        }
        string found = StringHelper.DecodeText("MAA=");
        int folderIndex = 1;
        int folder = 1;
        // Same probe as ShowDetails; folderIndex stays 1 when nothing is found, but found then
        // blocks its use.
        for (; folder < folderCount + 1; folder++)
        {
            string dataPath = HttpContext.Current.Server.MapPath("/" + folder + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA=") + id + "");
            if (File.Exists(dataPath))
            {
                folderIndex = folder;
                found = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        if (found == StringHelper.DecodeText("MQA="))
        {
            string listPath = "/" + folderIndex + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("/img/img_ak.jpg");
            string imagePath = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + listPath + StringHelper.DecodeText(""));
            string listText = ConfigUtils.ReadXmlValue(imagePath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            // A list with fewer than two fields, a failed read or a missing file ends in the
            // catch, so the caller gets "".
            try
            {
                imagePath = Server.MapPath("/" + folderIndex + StringHelper.DecodeText("LwA=") + id + "/" + listText.Split(',')[1] + StringHelper.DecodeText("/img/img_ak.jpg"));
                if (File.Exists(imagePath))
                {
                    imageText = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(imagePath, StringHelper.DecodeText("config"), StringHelper.DecodeText("img_tw")));
                }
            }
            catch
            {
            }
        }
        return imageText;
    }


    /// <summary>
    /// Finds the first shard where the directory /n/id/ exists, then checks image slots 1 to 8 and
    /// appends a fragment for each slot whose img.config flag equals DecodeText("MQA="); returns ""
    /// when none match.
    /// </summary>
    string GetImagePaths(string id)
    {
        if (!IsEntryName(id))
        {
            return "";
        }

        int folderIndex = 1;
        string found = StringHelper.DecodeText("MAA=");
        string paths = "";
        int folder = 1;
        for (; folder < folderCount + 1; folder++)
        {
            string folderPath = HttpContext.Current.Server.MapPath("/" + folder + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA="));
            if (Directory.Exists(folderPath))
            {
                folderIndex = folder;
                found = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        if (found == StringHelper.DecodeText("MQA="))
        {
            // index < 9 limits the scan to exactly eight numbered slots, img/1 to img/8.
            for (int index = 1; index < 9; index++)
            {
                string imageConfigPath = HttpContext.Current.Server.MapPath("/" + folderIndex + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("/img/") + index + StringHelper.DecodeText("/img.config"));
                string showFlag = ConfigUtils.ReadXmlValue(imageConfigPath, StringHelper.DecodeText(""), StringHelper.DecodeText("egB0AA=="));
                if (showFlag == StringHelper.DecodeText("MQA="))
                {
                    paths = paths + StringHelper.DecodeText("") + id + StringHelper.DecodeText("") + index + StringHelper.DecodeText("") + id + StringHelper.DecodeText("") + index + StringHelper.DecodeText("");

                }
            }
        }

        return paths;
    }

    /// <summary>
    /// Shared by every page instance in the process; it guards only the visit-count update in
    /// ShowDetails.
    /// </summary>
    private static readonly object VisitLock = new object();

    /// <summary>
    /// Accepts a bare file-name segment only: null, empty, "." and ".." are rejected, and so is any
    /// character from Path.GetInvalidFileNameChars, e.g. "abc" passes and "a/b" fails.
    /// </summary>
    private static bool IsEntryName(string id)
    {
        return !string.IsNullOrEmpty(id) && id != "." && id != ".."
            && id.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }

    /// <summary>
    /// Returns the decoded title if ShowDetails found one, otherwise the requested id, which is ""
    /// after a denied request.
    /// </summary>
    public string GetTitleOrUrl()
    {
        string title = gj_mc_bt == "" ? requestedId : gj_mc_bt;
        return title;

    }

    /// <summary>
    /// Returns the query-string id; "" when the parameter was absent or access was denied.
    /// </summary>
    public string GetRequestedId()
    {
        string currentId = requestedId;
        return currentId;

    }
}
