/*
 * Renders one page of a signed-in member's list of other members as HTML. Each listed member's
 * name, avatar, time and texts are shown according to that member's visibility settings. Page_Load
 * finds the current member, checks a site switch, reads the page number, finds which fdb shard
 * holds the member's folder, and calls ShowList. ShowList slices the comma list for the page;
 * BuildItem renders each id after GetRelation sets the shared relation field that its visibility
 * checks read. BuildPagers produces at most a single next link.
 */
using System;
using FileStore;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using GjService;
using System.IO;

public class PagedListPage7 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    int totalCount;
    /// <summary>
    /// Starts at the flag that allows listing and is switched away in Page_Load when nobody is
    /// signed in.
    /// </summary>
    string listMode = StringHelper.DecodeText("MQA=");
    /// <summary>
    /// Items per page, used both for slicing in ShowList and by BuildPagers.
    /// </summary>
    int pageSize = 12;
    int currentPage = 1;
    string memberLevel = "";
    string memberId = "";
    /// <summary>
    /// Number of fdb shards to scan; it stays 1 unless ShardCount succeeds.
    /// </summary>
    int tableCount = 1;
    /// <summary>
    /// Set by GetRelation for the id being rendered and read by BuildItem's visibility checks, so
    /// it must be set before those checks run.
    /// </summary>
    string relation = StringHelper.DecodeText("MAA=");

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // When CurrentMember returns an empty string, the indexing throws. memberLevel is
            // already empty by then, and the check below uses that to spot a visitor.
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
        }
        catch { ; }

        string spath = System.Web.HttpContext.Current.Server.MapPath("~/gj_zz/");
        string enabled = ConfigUtils.ReadXmlValue(spath, "zzxdyrs", "");
        // Any value other than the enabling flag, including a missing one, writes a fixed notice
        // and ends the load.
        if (enabled != StringHelper.DecodeText("MQA="))
        {
            Response.Write(StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAbQBhAHIAZwBpAG4ALQB0AG8AcAA6ADMAMABwAHgAOwBtAGEAcgBnAGkAbgAtAGIAbwB0AHQAbwBtADoAMwAwAHAAeAA7AHQAZQB4AHQALQBhAGwAaQBnAG4AOgBjAGUAbgB0AGUAcgA7AGMAbwBsAG8AcgA6AGIAbAB1AGUAOwAiAD4AsWJJawz/SoApWZ9S/YAqZy9UKHU8AC8AZABpAHYAPgA="));
            return;
        }

        if (Request.QueryString[""] != null)
        {
            string pagestr = Request.QueryString[""].ToString();
            // A non-numeric value, or one below 1, falls back to page 1.
            if (!int.TryParse(pagestr, out currentPage) || currentPage < 1)
                currentPage = 1;
        }

        try
        {
            // On failure tableCount keeps 1, so only the first shard is scanned.
            tableCount = GjService.FileDatabase.ShardCount();
        }
        catch { }
        // memberLevel is empty only when nobody is signed in, because CurrentMember defaults the
        // level to 0. In that case the list is skipped.
        if (memberLevel == "")
        {
            listMode = StringHelper.DecodeText("MAA=");
            Response.Write("\r\n");
        }
        if (listMode == StringHelper.DecodeText("MQA="))
        {

            string found = StringHelper.DecodeText("MAA=");
            int memberShard = 1;
            // The first shard that contains the member's folder is used. If none does, nothing is
            // written.
            for (int i = 1; i < tableCount + 1; i++)
            {
                //判断分表
                string memberFile = System.Web.HttpContext.Current.Server.MapPath("~/fdb/" + i + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA=") + memberId);
                if (File.Exists(memberFile))
                {
                    memberShard = i;
                    found = StringHelper.DecodeText("MQA=");
                    break;
                }

            }
            if (found == StringHelper.DecodeText("MQA="))
            {
                // ShowList adds .xml to this path to get the list file.
                string spathfcp = "~/fdb/" + memberShard + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwBmAHMA");
                ShowList(spathfcp);
            }
        }
    }

    void ShowList(string listPath)
    {
        string path = System.Web.HttpContext.Current.Server.MapPath(listPath + ".xml");
        string str = "";
        string entries = ConfigUtils.ReadXmlValue(path, "zzxdyrs", "");
        string[] arryContent = entries.Split(',');
        // totalCount counts split items, including empty ones from a leading or trailing comma.
        // Those count toward paging, and BuildItem receives them as empty ids.
        totalCount = arryContent.Length;
        int BeginPoin = 0;
        int EndPoin = 0;

        // Example: 30 items at 12 per page, page 3, gives indices 24 to 29. A page past the end
        // gives a start at or beyond the end, so no items render.
        BeginPoin = pageSize * (currentPage - 1);
        EndPoin = pageSize * currentPage;
        if (EndPoin > totalCount) EndPoin = totalCount;
        for (int index = BeginPoin; index < EndPoin; index++)
        {
            string item = BuildItem(entries.Split(',')[index]);
            if (item != "")
                str += item;
        }
        //Call the BuildPagers Function
        string Pagination = (BuildPagers(totalCount, currentPage, "", pageSize));
        // The pager markup is appended after the items.
        str += Pagination;
        // When no item rendered and there is no pager link, a fixed notice is written instead.
        if (str != "")
            Response.Write(str);
        else
            Response.Write(StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAbQBhAHIAZwBpAG4ALQB0AG8AcAA6ADMAMABwAHgAOwBtAGEAcgBnAGkAbgAtAGIAbwB0AHQAbwBtADoAMwAwAHAAeAA7AHQAZQB4AHQALQBhAGwAaQBnAG4AOgBjAGUAbgB0AGUAcgA7AGMAbwBsAG8AcgA6AGIAbAB1AGUAOwAiAD4Agmb2ZaFsCWcrUrpOc1HobKhgDP88AGIAcgAvAD4APABiAHIALwA+AKhg71PlToCQ94srUrpOc1HobKhgDP88AGIAcgAvAD4APABiAHIALwA+ABZiGlkwUn9eOlcbkBuQDP+pi/RmGlm6TtFTsHOoYDwALwBkAGkAdgA+AA=="));
    }

    /// <summary>
    /// Returns one relation flag, with mutual contact checked first, then follower, then
    /// followed-by, then blacklisted, then self. Each check runs only when no earlier one matched;
    /// if none match, the initial flag is returned. A member who is both followed and blacklisted
    /// therefore counts as followed.
    /// </summary>
    string GetRelation(string id_)
    {
        string rel = StringHelper.DecodeText("MAA=");
        string found = StringHelper.DecodeText("MAA=");
        if (GjService.FileDatabase.IsContact(id_, memberId) == StringHelper.DecodeText("MQA="))
        {
            rel = StringHelper.DecodeText("MwA=");
            found = StringHelper.DecodeText("MQA=");
        }
        if (found == StringHelper.DecodeText("MAA="))
        {
            if (GjService.FileDatabase.IsFollowerOf(id_, memberId) == StringHelper.DecodeText("MQA="))
            {
                rel = StringHelper.DecodeText("MgA=");
                found = StringHelper.DecodeText("MQA=");
            }
        }
        if (found == StringHelper.DecodeText("MAA="))
        {
            if (GjService.FileDatabase.IsFollowedBy(id_, memberId) == StringHelper.DecodeText("MQA="))
            {
                rel = StringHelper.DecodeText("MQA=");
                found = StringHelper.DecodeText("MQA=");
            }
        }
        if (found == StringHelper.DecodeText("MAA="))
        {
            if (GjService.FileDatabase.IsBlacklisted(id_, memberId) == StringHelper.DecodeText("MQA="))
            {
                rel = StringHelper.DecodeText("LQAxAA==");
                found = StringHelper.DecodeText("MQA=");
            }
        }
        if (found == StringHelper.DecodeText("MAA="))
        {
            if (memberId == id_)
            {
                rel = StringHelper.DecodeText("OQA=");
                found = StringHelper.DecodeText("MQA=");
            }
        }
        return rel;
    }

    string BuildItem(string id_)
    {
        // relation is set here, for this id, before the visibility checks below read it.
        relation = GetRelation(id_);
        string resultStr = "";

        // Only the first shard holding the id's folder is rendered. An id found in no shard yields
        // an empty string.
        for (int shard = 1; shard < tableCount + 1; shard++)
        {

            //判断分表
            string memberFile = System.Web.HttpContext.Current.Server.MapPath("~/fdb/" + shard + StringHelper.DecodeText("LwA=") + id_ + StringHelper.DecodeText("LwA=") + id_);
            if (File.Exists(memberFile))
            {
                string hidden = ConfigUtils.ReadXmlValue(memberFile, "cznr", "hmd");
                // Members whose hmd value equals the hiding flag are left out entirely.
                if (hidden != StringHelper.DecodeText("MQA="))
                {
                    //写名字
                    string Name1 = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(memberFile, "cznr", "trueName"));
                    // Falls back to the id when no name is stored.
                    Name1 = Name1 == "" ? id_ : Name1;

                    string sexColor = ConfigUtils.ReadXmlValue(memberFile, "cznr", "sex");
                    // sexFlag keeps the raw value for choosing the avatar, while sexColor becomes
                    // a colour name for the signature.
                    string sexFlag = sexColor;
                    string signature = ConfigUtils.ReadXmlValue(memberFile, "cznr", "sm");
                    string visibility = ConfigUtils.ReadXmlValue(memberFile, "cznr", StringHelper.DecodeText("cQB4AA=="));
                    if (sexColor == StringHelper.DecodeText("MAA="))
                        sexColor = StringHelper.DecodeText("cgBlAGQA");
                    else
                        sexColor = StringHelper.DecodeText("YgBsAHUAZQA=");

                    if (signature.Trim() != "")
                    {
                        // Only the signature text is HTML-encoded; it is wrapped in a font tag
                        // using the colour chosen above.
                        signature = StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AIgA=") + sexColor + StringHelper.DecodeText("IgA+AA==") + HttpUtility.HtmlEncode(signature) + "</font>";
                    }
                    // One visibility value hides the signature from everyone except mutual
                    // contacts; another hides it from all. Any other value shows it.
                    if (visibility == StringHelper.DecodeText("MQA="))
                    {
                        if (relation != StringHelper.DecodeText("MwA="))
                            signature = "";
                    }
                    else if (visibility == StringHelper.DecodeText("MgA="))
                        signature = "";

                    //正文
                    string displayName = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(memberFile, "cznr", "cznr"));
                    // The same setting is read again, so the body text follows the same visibility
                    // rule as the signature.
                    string visibility1 = ConfigUtils.ReadXmlValue(memberFile, "cznr", StringHelper.DecodeText("cQB4AA=="));

                    if (visibility1 == StringHelper.DecodeText("MQA="))
                    {
                        if (relation != StringHelper.DecodeText("MwA="))
                            displayName = "";
                    }
                    else if (visibility1 == StringHelper.DecodeText("MgA="))
                        displayName = "";

                    string sign = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(memberFile, "cznr", "qm"));

                    //写时间
                    string timeText = ConfigUtils.ReadXmlValue(memberFile, "cznr", "cztime");
                    DateTime dt = new DateTime();
                    try
                    {
                        // A parsed time is reformatted with the server's current culture. A value
                        // that is missing or cannot be parsed becomes empty, and that empty value
                        // also ends up in the avatar path below.
                        dt = Convert.ToDateTime(timeText);
                        timeText = dt.ToString();
                    }
                    catch { timeText = ""; }

                    //写图片
                    string avatarHtml = "";
                    // The avatar state is read from a config file in the member's img folder. When
                    // the flag is set, the image path is the id followed by timeText; otherwise a
                    // default image is chosen by sexFlag.
                    string avatarConfig = System.Web.HttpContext.Current.Server.MapPath("~/fdb/" + shard + StringHelper.DecodeText("LwA=") + id_ + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));
                    string avatarState = ConfigUtils.ReadXmlValue(avatarConfig, "cznr", StringHelper.DecodeText("egB0AA=="));
                    if (avatarState == StringHelper.DecodeText("MQA="))
                    {
                        avatarHtml = "<img  src=\"" + id_ + "/" + timeText + "\"  border=\"0\" width=\"35\" height=\"35\">";
                    }
                    else
                    {
                        if (sexFlag == StringHelper.DecodeText("MQA="))
                        {
                            avatarHtml = "<img src=\"images/user.jpg\" border=\"0\" width=\"35\" height=\"35\">";
                        }
                        else
                        {
                            avatarHtml = "<img  src=\"images/user1.jpg\"  border=\"0\" width=\"35\" height=\"35\">";
                        }
                    }

                    //最终赋值
                    resultStr += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgAgAG8AbgBNAG8AdQBzAGUATwB2AGUAcgA9ACIAZwBqAHMAagBiAGoAKAAnAA==")
                                    + timeText + "','" + id_ + "','" + id_
                                    + StringHelper.DecodeText("JwApADsAIgAgAG8AbgBNAG8AdQBzAGUATwB1AHQAPQAiAHMAYgB5AGsAKAAnAGQAaQB2AA==")
                                    + id_ + "','" + id_ + "','" + id_
                                    + StringHelper.DecodeText("JwApACIAIABpAGQAPQAiAGQAaQB2AA==") + id_
                                    + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAYwB1AHIAcwBvAHIAOgBwAG8AaQBuAHQAZQByADsAIgA+AA==");
                    // The outer div opened just above carries hover handlers that receive timeText
                    // and the id. This and the following appends add the avatar column, the name
                    // with formatted time, the signature with body text, and the sign, then close
                    // the item.
                    resultStr += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADEAIgA+AA==") + avatarHtml + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                    resultStr += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==");
                    resultStr += "<div class=\"gj_lxr_l2_h1_l2\">" + Name1
                                    + StringHelper.DecodeText("PAAvAGQAaQB2AD4APABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAXwBoADEAXwBsADIAIgAgAGkAZAA9ACIAcwBqAA==")
                                    + id_ + StringHelper.DecodeText("IgA+AA==") + GjService.FileDatabase.FormatTime(timeText)
                                    + StringHelper.DecodeText("PAAvAGQAaQB2AD4APAAvAGQAaQB2AD4A");
                    resultStr += "";
                    resultStr += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAXwBoADIAIgA+AA==") + signature + StringHelper.DecodeText("IAA=") + displayName + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                    resultStr += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAXwBoADMAIgA+AA==") + sign + StringHelper.DecodeText("PAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AYwBsAHIAIgA+ADwALwBkAGkAdgA+AA==");

                    // Stops after the first shard with this id, so an id present in several shards
                    // is rendered once.
                    break;
                }
            }
        }
        return resultStr;
    }


    /// <summary>
    /// Returns only a next link, shown while CurrentPage is below the page count. For example, 30
    /// items at 12 per page give 3 pages, so pages 1 and 2 get a link and page 3 gets an empty
    /// string. The onclick passes the current page number, and the element id encodes both the next
    /// and the current page.
    /// </summary>
    public string BuildPagers(int r, int CurrentPage, string show, int PageItem)
    {
        int TotalPage = (int)Math.Ceiling((double)r / PageItem);
        string str = "";
        if (CurrentPage < TotalPage)
        {
            str = "<a onclick=\"xdy(" + (CurrentPage) + ")\" href=\"javascript:;\" id=\"cp" + (CurrentPage + 1) + "p" + (CurrentPage) + "\">≥</a>";
        }
        return str;
    }
}
