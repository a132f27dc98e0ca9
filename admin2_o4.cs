/*
 * Lists entries for administrators as a paged HTML table in Label1. Page_Load requires a signed-in
 * member whose level is at least 60 and who passes a module permission check, then reads the
 * 1-based page number from the query string. BindList reads a comma-split id list from an XML
 * file, slices out the ids for the current page and asks BuildRow for one table row each. BuildRow
 * reads each entry's own XML file and builds cells through FormatId, the URL-decoding DecodeText,
 * FlagText and BuildLinkHtml. The str field accumulates all markup before BindList assigns it to
 * Label1.
 */
using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

public class admin2_o4 : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.HtmlControls.HtmlGenericControl PageInfo;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    int pageSize = 20;//每页行数
    /// <summary>
    /// 1-based page index; Page_Load only ever replaces it with a parsed value of at least 1, so
    /// startIndex in BindList is never negative.
    /// </summary>
    int page = 1;
    string pagerUrl = StringHelper.DecodeText("");
    string memberLevel = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// Markup accumulator that BindList appends to step by step; it starts empty on each request
    /// because a new page object serves every request.
    /// </summary>
    string str = "";
    string memberId = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        //登录检测开始

        try
        {
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
            // A level that is not an integer makes Convert.ToInt32 throw, which lands in the catch
            // below and shows the sign-in prompt, the same as a missing or short member string;
            // levels below 60 get a fixed response instead.
            if (Convert.ToInt32(signedInLevel) < 60)
            {
                Response.Write(StringHelper.DecodeText(""));
                return;
            }
        }
        catch
        {
            string prompt = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(prompt);
            return;
        }
        //登录检测结束

        if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText(""), 4) != StringHelper.DecodeText("MQA="))//权限查询
        {
        // Any permission result other than the marker stops the page after this fixed response, so
        // BindList never runs for such members.
        Response.Write(StringHelper.DecodeText("PABzAGMAcgBpAHAAdAAgAGwAYQBuAGcAdQBhAGcAZQA9ACcASgBhAHYAYQBTAGMAcgBpAHAAdAAnAD4AYQBsAGUAcgB0ACgAJwCxYklrDP+oYFNfTVLgZWRrD2judoR25Wfii+VnC3dDZ1CWDP/3izBSHCAodTdioXsGdCAALQAgAO5POWUdIO5POWWoYIR2Q2dQlg5UjVHViwIwJwApADsAPAAvAHMAYwByAGkAcAB0AD4A"));
            return;
        }
        if (Request.QueryString[StringHelper.DecodeText("")] != null)
        {
            string pageText = Request.QueryString[StringHelper.DecodeText("")].ToString();
            // A TryParse failure and values below 1 both fall back to page 1; a page past the end
            // is kept and simply yields an empty slice.
            if(!int.TryParse(pageText,out page) || page < 1)
            {
                page = 1;
            }
        }

        BindList(StringHelper.DecodeText(""));
    }
    


    /// <summary>
    /// listName selects the XML file under the mapped path; the header cells come first, then the
    /// data rows for the current page, then the pager table.
    /// </summary>
    private void BindList(string listName)
    {
        str += StringHelper.DecodeText("PAB0AGEAYgBsAGUAIAB3AGkAZAB0AGgAPQAiADEAMAAwACUAIgAgAGIAbwByAGQAZQByAD0AIgAwACIAIABjAGUAbABsAHAAYQBkAGQAaQBuAGcAPQAiADQAIgAgAGMAZQBsAGwAcwBwAGEAYwBpAG4AZwA9ACIAMQAiACAAYgBnAGMAbwBsAG8AcgA9ACIAIwBlADIAZQAyAGUAMgAiACAAPgA=");//表格
        str += StringHelper.DecodeText("PAB0AHIAIABzAHQAeQBsAGUAPQAiAGIAYQBjAGsAZwByAG8AdQBuAGQALQBjAG8AbABvAHIAOgAjAGYAMgBmADIAZgAyADsAIgA+AA==");//标题行
        str += StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgAgAHMAdAB5AGwAZQA9ACIAdwBpAGQAdABoADoAMwAwAHAAeAA7ACIAPgAJkOliPAAvAHQAZAA+ADwAdABkACAAbgBvAHcAcgBhAHAAPQAiAG4AbwB3AHIAYQBwACIAPgAHaLCLDVTweS8A4073UzwALwB0AGQAPgA=");//表头
        str += StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+AAOMKHW5ZdVsLwAvVCh1PAAvAHQAZAA+AA==");
        str += StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+AJJjj14=");
        str += StringHelper.DecodeText("");
        int totalCount = 1;

        string listPath = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + listName + StringHelper.DecodeText(""));

        string entries = ConfigUtils.ReadXmlValue(listPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));

        // One Replace pass runs before splitting; parts that are still empty after the split are
        // skipped in the row loop but are counted in totalCount.
        entries = entries.Replace(StringHelper.DecodeText("LAAsAA=="), StringHelper.DecodeText("LAA="));

        // Counts every part, empty ones included, so an empty list string still gives 1.
        totalCount = entries.Split(',').Length;

        //获取分页数
        int startIndex = 0, endIndex = 0;
        // With pageSize 20 and 45 parts, page 2 covers indices 20 to 39, page 3 covers 40 to 44
        // once endIndex is clamped to 45, and page 4 starts at 60, past the end, so no rows are
        // added.
        startIndex = pageSize * (page - 1);
        endIndex = pageSize * page;
        if (endIndex > totalCount)
        {
            endIndex = totalCount;
        }
        for (int i = startIndex; i < endIndex; i++)
        {
            // The list is split again on each pass; the index stays below totalCount because
            // endIndex was clamped to the part count.
            string entryId = entries.Split(',')[i];
            if (entryId != "")
            {
                string row = BuildRow(entryId);
                if (row != "")
                {
                    str += row;
                }
            }
        }
        str += StringHelper.DecodeText("PAAvAHQAYQBiAGwAZQA+AA==");//表格
        string pagerStr = GjService.PagerBuilder.BuildPagers(totalCount, page, 1, pagerUrl, pageSize);
        str += StringHelper.DecodeText("PAB0AGEAYgBsAGUAIAB3AGkAZAB0AGgAPQAiADEAMAAwACUAIgAgAGIAbwByAGQAZQByAD0AIgAwACIAIABjAGUAbABsAHAAYQBkAGQAaQBuAGcAPQAiADQAIgAgAGMAZQBsAGwAcwBwAGEAYwBpAG4AZwA9ACIAMQAiACAAYgBnAGMAbwBsAG8AcgA9ACIAIwBlADIAZQAyAGUAMgAiACAAIABzAHQAeQBsAGUAPQAiAG0AYQByAGcAaQBuAC0AdABvAHAAOgA1AHAAeAA7AG0AYQByAGcAaQBuAC0AYgBvAHQAdABvAG0AOgA1AHAAeAA7ACIAPgA=");//分页表格
        // The figure printed is the part count minus 2, so 45 parts show as 43, while the pager
        // built above receives the full part count.
        str = str + StringHelper.DecodeText("") + (totalCount - 2) + StringHelper.DecodeText("YWdwZW5jIAA=") + pagerStr;
        str += StringHelper.DecodeText("");

        Label1.Text = str;
    }

    /// <summary>
    /// Builds one table row for an entry id. When the entry's XML file exists, the row shows its
    /// decoded body, tag and state; otherwise a fixed text cell takes their place. Both branches
    /// end with the same action-link cell from BuildLinkHtml.
    /// </summary>
    private string BuildRow(string id)
    {
        string row = "";
        string flag = StringHelper.DecodeText("MAA=");
        string recordFile = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + id + StringHelper.DecodeText(""));
        if (System.IO.File.Exists(recordFile))
        {
            flag = StringHelper.DecodeText("MQA=");
        }
        if (flag == StringHelper.DecodeText("MQA="))
        {
            string title = ConfigUtils.ReadXmlValue(recordFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string body = ConfigUtils.ReadXmlValue(recordFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string tag = ConfigUtils.ReadXmlValue(recordFile, StringHelper.DecodeText(""), StringHelper.DecodeText("ZABoAA=="));
            string state = ConfigUtils.ReadXmlValue(recordFile, StringHelper.DecodeText(""), StringHelper.DecodeText("cQB5AA=="));
            row = row + StringHelper.DecodeText("") + id + StringHelper.DecodeText("JwApACAAbwBuAE0AbwB1AHMAZQBPAHUAdAA9AHMAYgB5AGsAKAAnAGQAaQB2AA==") + id + StringHelper.DecodeText("") + id + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAYwB1AHIAcwBvAHIAOgBwAG8AaQBuAHQAZQByADsAIgAgAD4A");
            row = row + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4A") + FormatId(id) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            // The unqualified DecodeText binds to this class's instance method, which URL-decodes,
            // not to StringHelper.DecodeText.
            row = row + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4A") + DecodeText(body) + StringHelper.DecodeText("PABiAHIAIAAvAD4APABmAG8AbgB0ACAAYwBvAGwAbwByAD0AYgBsAHUAZQA+AA==") + tag + StringHelper.DecodeText("PAAvAGYAbwBuAHQAPgA8AC8AdABkAD4A");
            // tag appears a second time here, beside the text FlagText derives from the state
            // value.
            row = row + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwACAAbgBvAHcAcgBhAHAAPQAiAG4AbwB3AHIAYQBwACIAPgA8AGYAbwBuAHQAIABjAG8AbABvAHIAPQByAGUAZAA+AFsAJAAtAA==") + tag + StringHelper.DecodeText("LQAkAF0APAAvAGYAbwBuAHQAPgA=") + FlagText(state) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            row = row + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4APABhACAAaAByAGUAZgA9ACIAagBhAHYAYQBzAGMAcgBpAHAAdAA6ADsAIgAgAG8AbgBjAGwAaQBjAGsAPQAiAGkAZgAoAGMAbwBuAGYAaQByAG0AKAAnAG54mluSY49egF9NUvt5F1Q/ACcAKQApAHsAagBzAHMAYwAoACcAcAB4ADEAJwAsACcA") + id + StringHelper.DecodeText("JwApADsAfQAiAD4AgF9NUvt5PAAvAGEAPgAgADwAaQBuAHAAdQB0ACAAbgBhAG0AZQA9ACIAcAB4AA==") + id + StringHelper.DecodeText("IgAgAHQAeQBwAGUAPQAiAHQAZQB4AHQAIgAgAGkAZAA9ACIAcAB4AA==") + id + StringHelper.DecodeText("") + id + StringHelper.DecodeText("");
            row += StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            row = row + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwACAAbgBvAHcAcgBhAHAAPQAiAG4AbwB3AHIAYQBwACIAPgA=") + BuildLinkHtml(id) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            row += StringHelper.DecodeText("PAAvAHQAcgA+AA==");
        }
        else
        {
            row = row + StringHelper.DecodeText("") + id + StringHelper.DecodeText("JwApACAAbwBuAE0AbwB1AHMAZQBPAHUAdAA9AHMAYgB5AGsAKAAnAGQAaQB2AA==") + id + StringHelper.DecodeText("") + id + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAYwB1AHIAcwBvAHIAOgBwAG8AaQBuAHQAZQByADsAIgAgAD4A");
            row = row + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4A") + FormatId(id) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            row += StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4AenpwZW5jDP/vUyBSZJY8AC8AdABkAD4A");
            row = row + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwACAAbgBvAHcAcgBhAHAAPQAiAG4AbwB3AHIAYQBwACIAPgA=") + BuildLinkHtml(id) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            row += StringHelper.DecodeText("PAAvAHQAcgA+AA==");
        }
        return row;
    }
    /// <summary>
    /// Returns one fixed text by default and another only when n equals the marker; any other state
    /// value, null included, gets the default.
    /// </summary>
    private string FlagText(string n)
    {
        string s = StringHelper.DecodeText("");
        if (n == StringHelper.DecodeText("MQA="))
        {
            s = StringHelper.DecodeText("");
        }
        return s;
    }
    public string GetFingerprint()
    {
        return GjService.GJ_Helper.QuerySeparator();
    }
    /// <summary>
    /// Shares its name with StringHelper.DecodeText but URL-decodes through UrlTextCodec; calls
    /// inside this class that lack the StringHelper prefix reach this method.
    /// </summary>
    public string DecodeText(string s)
    {
        return UrlTextCodec.UrlDecodeText(s);
    }
    /// <summary>
    /// Builds the action-link markup for one entry id, with p concatenated into both fragments; the
    /// local str is separate from the page's str field.
    /// </summary>
    public string BuildLinkHtml(string p)
    {
        string str = "";
        str = str + StringHelper.DecodeText("") + p + StringHelper.DecodeText("IgA+AO5POWU8AC8AYQA+AF0APABiAHIAPgAgAA==");
        str = str + StringHelper.DecodeText("WwA8AGEAIABoAHIAZQBmAD0AIgBqAGEAdgBhAHMAYwByAGkAcAB0ADoAOwAiACAAbwBuAGMAbABpAGMAawA9ACIAaQBmACgAYwBvAG4AZgBpAHIAbQAoACcAbniaWyBSZJZkayFqV1cHaLCLF1Q/ACcAKQApAHsAeAB6ADIAKAAnAA==") + p + StringHelper.DecodeText("");//删除函数



        return str;

    }


    /// <summary>
    /// Wraps the id in fixed markup; the local named BuildRow is only a string and does not call
    /// the BuildRow method.
    /// </summary>
    public string FormatId(string id)
    {
        string BuildRow = StringHelper.DecodeText("") + id + StringHelper.DecodeText("");

        return BuildRow;
    }
    

}
