/*
 * Builds one page of a listing as HTML and writes it straight to the response. Page_Load splits
 * the signed-in member string, checks a visibility flag in an XML file, reads the page number from
 * the query string and the shard count, then calls ShowContent. ShowContent splits a
 * comma-separated entry list, takes the slice for the current page, renders each entry through
 * BuildItem and appends links from BuildPagers. The fields memberId, memberLevel, currentPage and
 * shardCount are set in Page_Load and only read afterwards, so Page_Load has to run before the
 * other methods.
 */
using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Profile;

public class PagedContentPage : System.Web.UI.Page
{
    #region Int变量名
    /// <summary>
    /// Set in ShowContent to the number of comma-separated entries, which is at least 1 because
    /// Split always returns at least one element.
    /// </summary>
    int itemCount;
    /// <summary>
    /// Entries per page; with 12, page 3 covers entry indexes 24 to 35.
    /// </summary>
    int ContentPage = 12;
    /// <summary>
    /// One-based page number; it stays 1 when the query value is missing, not a number or below 1.
    /// </summary>
    int currentPage = 1;
    /// <summary>
    /// How many numbered folders BuildItem searches, from 1 up to this value; the default of 1
    /// still gives one folder to search if ShardCount throws.
    /// </summary>
    int shardCount = 1;
    #endregion
    /// <summary>
    /// Holds the whole member string first and then only its level part, which BuildItem compares
    /// against a decoded constant.
    /// </summary>
    string memberLevel = "0";
    string memberId = "";
    /// <summary>
    /// 页面加载(此加载方式是System.Web.UI.Page默认的加载模式)
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // A member string such as "7|name|2" gives memberId "7" and memberLevel "2"; if the call
        // throws or returns fewer than three parts, the empty catch leaves memberId as "", and
        // memberLevel may keep the whole unsplit string.
        try
        {
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string[] memberParts = memberLevel.Split('|');
            string signedInId = memberParts[0];
            string signedInName = memberParts[1];
            string signedInLevel = memberParts[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
        }
        catch
        { }
        string data = System.Web.HttpContext.Current.Server.MapPath(""); //xml文件路径
        // Any value other than "1", including an empty one, writes a decoded message and skips the
        // listing and the pager.
        string visibleFlag = ConfigUtils.ReadXmlValue(data, "", "xszt");
        if (visibleFlag != "1")  //xml文件检测
        {
            Response.Write(StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAbQBhAHIAZwBpAG4ALQB0AG8AcAA6ADMAMABwAHgAOwBtAGEAcgBnAGkAbgAtAGIAbwB0AHQAbwBtADoAMwAwAHAAeAA7AHQAZQB4AHQALQBhAGwAaQBnAG4AOgBjAGUAbgB0AGUAcgA7AGMAbwBsAG8AcgA6AGIAbAB1AGUAOwAiAD4AsWJJawz/SoApWZ9S/YAqZy9UKHU8AC8AZABpAHYAPgA="));
        }
        else
        {
            #region 计算页码
            if (Request.QueryString[""] != null)
            {
                string pageText = Request.QueryString[""].ToString();
                // TryParse sets currentPage to 0 when it fails, so both "abc" and "-2" end up as
                // page 1.
                if (!int.TryParse(pageText, out currentPage) || currentPage < 1)
                {
                    currentPage = 1;
                }
            }
            #endregion
            #region  计算目录站内数
            try
            {
                // If this throws, shardCount keeps its last value, which is 1 on a fresh page.
                shardCount = GjService.FileDatabase.ShardCount();
            }
            catch
            { }
            #endregion
            // The name is empty, so ShowContent maps the same path as the visibility check.
            string name = "";
            ShowContent(name);
        }
    }
    /// <summary>
    /// 展示网站内容
    /// </summary>
    private void ShowContent(string name)
    {

        string data = System.Web.HttpContext.Current.Server.MapPath("" + name + ""); //xml文件路径 
        string sb = "";
        string entryList = ConfigUtils.ReadXmlValue(data, "", "");
        string[] entries = entryList.Split(',');
        itemCount = entries.Length;

        int start = 0;  //开始的条数
        int end = 0;  //结束的条数
        // With currentPage 2 and 20 entries: start is 12 and end is 24, clamped to 20, so indexes
        // 12 to 19 are rendered; on a page past the end, start is at least end and the loop does
        // not run.
        start = ContentPage * (currentPage - 1);//开始的条数
        end = ContentPage * currentPage;//结束的条数
        if (end > itemCount)
        {
            end = itemCount;//防止结束的条数超标
        }
        for (int i = start; i < end; i++)//取目录表里当前页的数据
        {
            string item = BuildItem(entries[i]);
            // BuildItem returns an empty string for an entry that is hidden, not found or has no
            // matching page file, so that entry adds nothing to the page.
            if (item != "")
            {
                sb += item;
            }
        }
        // The pager is appended even when no entry produced HTML, so the fallback message below
        // appears only when both the entries and the pager are empty.
        string pager = BuildPagers(itemCount, currentPage, "", ContentPage);
        sb += pager;

        if (sb != "")
        {
            Response.Write(sb);
        }
        else
        {
            Response.Write(StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAbQBhAHIAZwBpAG4ALQB0AG8AcAA6ADMAMABwAHgAOwBtAGEAcgBnAGkAbgAtAGIAbwB0AHQAbwBtADoAMwAwAHAAeAA7AHQAZQB4AHQALQBhAGwAaQBnAG4AOgBjAGUAbgB0AGUAcgA7AGMAbwBsAG8AcgA6AGIAbAB1AGUAOwAiAD4AgmbgZXBlbmMM//eLDXoOVL+L7pU8AC8AZABpAHYAPgA="));
        }
    }
    /// <summary>
    /// 构造每条帖子的html代码
    /// </summary>
    /// <param name="sid">文件夹名字</param>
    /// <returns></returns>
    private string BuildItem(string sid)
    {
        // state starts at "1" and is not reset between folders, so once one folder's record sets
        // it to "0", later folders stay hidden unless the owner or level check sets it back.
        string state = "1";
        string sb = "";
        string hasReply = "0";
        for (int i = 1; i < shardCount + 1; i++)
        {
            string recordFile = System.Web.HttpContext.Current.Server.MapPath("" + i + "/" + sid + "/" + sid + "");
            if (System.IO.File.Exists(recordFile))
            {
                // A value of "1" hides the entry from other members.
                string blacklisted = ConfigUtils.ReadXmlValue(recordFile, "", "hmd");
                if (blacklisted == "1")
                {
                    state = "0";
                }
                // The owner (memberId equal to the entry id) and members whose level equals the
                // decoded constant see the entry even when it is flagged.
                if (memberId == sid || memberLevel == StringHelper.DecodeText("OQA5AA=="))
                {
                    state = "1";
                }
                if (state == "1")
                {
                    #region    帖子内容
                    string title = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(recordFile, "", ""));

                    // An empty title falls back to the entry id, and it is HTML-encoded before it
                    // is placed in the markup.
                    title = HttpUtility.HtmlEncode(title == "" ? sid : title);
                    string tag = ConfigUtils.ReadXmlValue(recordFile, "", "");

                    string aid = "" + i + "" + "/" + sid + "";
                    string pageData = ConfigUtils.ReadXmlValue(System.Web.HttpContext.Current.Server.MapPath("" + aid + ""), "", "");
                    string pageAid = "";
                    try
                    {
                        // Takes the second comma-separated field as the page id, so "a, b7 ,c"
                        // gives "b7"; with fewer than two fields the index throws and pageAid
                        // stays "".
                        pageAid = pageData.Split(',')[1].Trim();
                    }
                    catch
                    { }
                    string pageState = "0";
                    string tier = "";
                    string lastReplyTime = "";  //最后回复时间
                    string pageFile = System.Web.HttpContext.Current.Server.MapPath("" + i + "" + "/" + sid + "/" + pageAid + "");
                    // Only when this page file exists are its state, tier and time read and
                    // hasReply set, and markup is appended only after that.
                    if (System.IO.File.Exists(pageFile))
                    {
                        pageState = ConfigUtils.ReadXmlValue(pageFile, "", StringHelper.DecodeText("egB0AA=="));
                        tier = HttpUtility.HtmlEncode(UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(pageFile, "", "")));
                        lastReplyTime = ConfigUtils.ReadXmlValue(pageFile, "", "");
                        hasReply = "1";
                    }
                    try
                    {
                        // An empty or unparsable time throws inside Convert.ToDateTime and is
                        // replaced by "".
                        lastReplyTime = Convert.ToDateTime(lastReplyTime).ToString();  //最后回复时间
                    }
                    catch
                    {
                        lastReplyTime = "";
                    }

                    // The owner gets this base link, members with the decoded level get a longer
                    // variant, and every other member gets an empty string.
                    string deleteLink = "" + sid + StringHelper.DecodeText("fAA=") + pageAid + "";
                    if (memberId != sid)
                    {
                        if (memberLevel == StringHelper.DecodeText("OQA5AA=="))
                        {
                            deleteLink = "" + sid + StringHelper.DecodeText("fAA=") + pageAid + StringHelper.DecodeText("JwApADsAfQAiAD4Ae1+VXiBSZJY8AC8AYQA+AA==");
                        }
                        else
                        {
                            deleteLink = "";
                        }
                    }
                    int replyCount = GjService.FileDatabase.ReplyCount(sid, pageAid.ToString());
                    string replyText = replyCount.ToString();
                    // A positive count is shown with a decoded suffix, while zero is replaced by a
                    // separate decoded text.
                    if (replyCount > 0)
                    {
                        replyText = replyText + StringHelper.DecodeText("YWfeVg1Z");
                    }
                    else
                    {
                        replyText = StringHelper.DecodeText("3lYNWWRrWXUAig==");
                    }
                    string avatarHtml = "";
                    string avatarFile = System.Web.HttpContext.Current.Server.MapPath("" + i + "" + "/" + sid + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));
                    string IsAdel = ConfigUtils.ReadXmlValue(avatarFile, "", StringHelper.DecodeText("egB0AA=="));
                    // Only a flag of "1" puts the entry id and the reply time into avatarHtml;
                    // both other branches leave it empty.
                    if (IsAdel == "1")
                    {
                        avatarHtml = "" + sid + "" + lastReplyTime + StringHelper.DecodeText("IgAgAHcAaQBkAHQAaAA9ACIANAA1AHAAeAAiACAAaABlAGkAZwBoAHQAPQAiADQANQBwAHgAIgAvAD4A");
                    }
                    else
                    {
                        if (tag == "1")
                        {
                            avatarHtml = "";
                        }
                        else
                        {
                            avatarHtml = "";
                        }
                    }

                    if (hasReply == "1")
                    {
                        // Markup is added only when the page file was found and its state is "0";
                        // any other state leaves sb empty for this entry.
                        if (pageState == "0")
                        {
                            sb += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgAgAG8AbgBNAG8AdQBzAGUATwB2AGUAcgA9ACIAZwBqAHMAagBiAGoAKAAnAA==") + lastReplyTime + "" + sid + pageAid + "" + sid + pageAid + "" + sid + pageAid + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAIgA+AA==");
                            sb += "";
                            sb += StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAZgBsAG8AYQB0ADoAbABlAGYAdAA7ACIAPgA8AGEAIABoAHIAZQBmAD0AIgBsAHkAYgAyAC4AYQBzAHAAeAA/AGkAZAA9AA==") + sid + StringHelper.DecodeText("IgA+AA==") + title + "" + sid + pageAid + StringHelper.DecodeText("IgA+AA==") + GjService.FileDatabase.FormatTime(lastReplyTime) + StringHelper.DecodeText("PAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AYwBsAHIAIgA+ADwALwBkAGkAdgA+AA==");
                            sb += "" + sid + StringHelper.DecodeText("IgA+AA==") + avatarHtml + "";
                            sb += "" + "" + "" + "";
                            sb += StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAYgBhAGMAawBnAHIAbwB1AG4AZAA6AHUAcgBsACgAaQBtAGcALwBsAHQAMQAuAGcAaQBmACkAIABuAG8ALQByAGUAcABlAGEAdAA7AGYAbABvAGEAdAA6AGwAZQBmAHQAOwAiAD4A");
                            sb += "" + "";
                            sb += StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAYgBhAGMAawBnAHIAbwB1AG4AZAA6AHUAcgBsACgAaQBtAGcALwBsAHQANAAuAGcAaQBmACkAIABuAG8ALQByAGUAcABlAGEAdAAgAGIAbwB0AHQAbwBtACAAbABlAGYAdAA7AGYAbABvAGEAdAA6AGwAZQBmAHQAOwAiAD4A");
                            sb += "";
                            sb += StringHelper.DecodeText("PAB0AGEAYgBsAGUAPgA8AHQAcgA+ADwAdABkACAAdwBpAGQAdABoAD0AIgAyADgAcAB4ACIAPgA8AC8AdABkAD4APAB0AGQAPgA=");
                            sb += StringHelper.DecodeText("PABkAGkAdgAgAGkAZAA9ACIAaABoAA==") + sid + pageAid + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAbQBhAHIAZwBpAG4ALQByAGkAZwBoAHQAOgA1AHAAeAA7AG0AYQByAGcAaQBuAC0AbABlAGYAdAA6ADAAcAB4ADsAZABpAHMAcABsAGEAeQA6AGIAbABvAGMAawA7AGYAbABvAGEAdAA6AGwAZQBmAHQAOwBiAG8AcgBkAGUAcgA6ADAAcAB4ACAAZABhAHMAaABlAGQAIAAjADAAMAAwADAAZgBmADsAZgBvAG4AdAAtAHMAaQB6AGUAOgAxADQAcAB4ADsAbABpAG4AZQAtAGgAZQBpAGcAaAB0ADoAMgAxAHAAeAA7AHcAaABpAHQAZQAtAHMAcABhAGMAZQA6AG4AbwByAG0AYQBsADsAdwBvAHIAZAAtAHcAcgBhAHAAOgBiAHIAZQBhAGsALQB3AG8AcgBkADsAdwBvAHIAZAAtAGIAcgBlAGEAawA6AGIAcgBlAGEAawAtAGEAbABsADsAIgA+AA==");
                            sb += StringHelper.DecodeText("PABhACAAaAByAGUAZgA9ACIAbAB5AGIAaABmAC4AYQBzAHAAeAA/AGkAZAA9AA==") + sid + "" + pageAid + "" + tier + StringHelper.DecodeText("PAAvAGEAPgA8AGQAaQB2ACAAcwB0AHkAbABlAD0AIgBjAG8AbABvAHIAOgBXAGgAaQB0AGUAOwAiAD4ALgA8AC8AZABpAHYAPgA8AC8AZABpAHYAPgA=");
                            sb += StringHelper.DecodeText("PAAvAHQAZAA+ADwAdABkACAAdwBpAGQAdABoAD0AIgA3AHAAeAAiAD4APAAvAHQAZAA+ADwALwB0AHIAPgA8AHQAcgA+ADwAdABkAD4APAAvAHQAZAA+ADwAdABkAD4APAAvAHQAZAA+ADwAdABkAD4APAAvAHQAZAA+ADwALwB0AHIAPgA8AC8AdABhAGIAbABlAD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4AIAA8AC8AZABpAHYAPgA=");
                            sb += "";
                            sb += StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAZgBsAG8AYQB0ADoAbABlAGYAdAA7ACIAPgA8AGEAIABoAHIAZQBmAD0AIgBsAHkAYgBoAGYALgBhAHMAcAB4AD8AaQBkAD0A") + sid + "" + pageAid + StringHelper.DecodeText("IgA+AA==") + replyText + StringHelper.DecodeText("PAAvAGEAPgA8AC8AZABpAHYAPgA=");
                            sb += "" + deleteLink + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                            sb += "";
                        }
                    }
                                           
                    #endregion
                    // Stops at the first folder where the entry was shown; folders where it was
                    // hidden let the loop go on to the next folder.
                    break;
                }

            }
        }
        // Returns "" when no folder holds the record or every folder hid it.
        return sb;
    }
    #region 页面分页
    /// <summary>
    ///页面总数分页显示模块
    /// </summary>
    /// <param name="itemscount">总数量</param>
    /// <param name="CurrentPage">当前第几页</param>
    /// <param name="show">显示方式</param>
    /// <param name="PageItem">每页显示的数量</param>
    /// <returns>带链接的代码</returns>
    public string BuildPagers(int itemscount, int CurrentPage, string show, int PageItem)
    {
        
        //分页计算，总数除以每页显示量，C# Math.Ceiling 向大的方向取值
        //C# Math.Round 四舍五入,Math.Floor向下方向取值
        int PageCount = (int)Math.Ceiling((double)itemscount / PageItem);
        // PageCount rounds up, so 25 items at 12 per page gives 3 pages; links are built only
        // while CurrentPage is below PageCount, so the last page, any page past it and an empty
        // list all return "".
        string text = "";
        if (CurrentPage < PageCount)
        {
            text = "<div class=\"gj_fg\"><a href='?page=1'>首页</a><a href='?page=" + (CurrentPage + 1) + "'>下页</a>" +
                    "<a href='?page=" + PageCount + "'>尾页</a></div>";
        }
        return text;
    }
    #endregion

}
