/*
 * Renders an admin page that lists member records as an HTML table written into Label1. Page_Load
 * resolves the signed-in member, writes a response and stops if the level is below 60, parsing
 * fails or the module permission check does not return the expected constant, then reads the shard
 * count. The query string chooses the path: a search key calls LoadList for one record name, a
 * filter key calls BindList with a mapped list name, and with neither the default list is bound.
 * Both list methods call BuildRow per record, and everything is appended to the shared html field,
 * so the order of appends in Page_Load decides what precedes the table.
 */
using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using GjService;

public partial class admin2_yh1 : System.Web.UI.Page
{
    /// <summary>
    /// Ids shown per page by BindList, also passed to the pager builder; page is 1-based and only
    /// replaced when the page query value parses to a positive integer.
    /// </summary>
    private int pageSize = 30;//每页显示30条
    private int page = 1;//定义当前页数的默认值
    /// <summary>
    /// Highlight switch read by wordd: the search branch sets it to one encoded value before
    /// checking TextBox1 and to another when the box has text, and wordd only highlights while it
    /// holds the first.
    /// </summary>
    private string Clx = StringHelper.DecodeText("MQA=");
    /// <summary>
    /// Search term taken from the query string or TextBox1, HTML-encoded, echoed back into
    /// TextBox1, used by LoadList as the record name and by wordd as the text to highlight.
    /// </summary>
    private string bqtz = StringHelper.DecodeText("");
    /// <summary>
    /// Rebuilt query text handed to PagerBuilder.BuildPagers so pager links carry the current
    /// search or filter to the next page.
    /// </summary>
    private string pagerUrl = StringHelper.DecodeText("");
    /// <summary>
    /// Filter key from the second query branch; Page_Load maps it to the list name passed to
    /// BindList.
    /// </summary>
    private string keyw = StringHelper.DecodeText("awA=");
    /// <summary>
    /// Holds the whole string from CurrentMember at first, then only its level part once Page_Load
    /// has split it.
    /// </summary>
    private string memberLevel = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// Number of shard folders probed by LoadList and BuildRow; stays 1 if FileDatabase.ShardCount
    /// throws, so shard 1 is still searched.
    /// </summary>
    private int shardCount = 1;
    string memberId = "";
    string html = "";
    /// <summary>
    /// Set only when neither query key is present; the check at the end of Page_Load then binds the
    /// default list.
    /// </summary>
    private string loads = StringHelper.DecodeText("MAA=");//判断是否加载记录
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // The member string is pipe-separated as id|name|level, e.g. "12|x|80" gives id 12 and
            // level 80, which passes; "12|x|50" is stopped by the level check below. A string with
            // fewer than three parts or a non-numeric level throws and lands in the catch.
            memberLevel = GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
            // Returning here ends the request with only the written text, so no table markup is
            // built.
            if (Convert.ToInt32(signedInLevel) < 60)
            {
                Response.Write(StringHelper.DecodeText(""));
                return;
            }
        }
        catch
        {
            // Reached for any exception in the block above, such as no signed-in member or a
            // malformed member string.
            string StrData2 = GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(StrData2);
            return;
        }
           

        // Runs after memberId is set by the block above; the result must equal the encoded
        // constant exactly, and any other value stops the page.
        if (GJ_Helper.ModulePermission(memberId,StringHelper.DecodeText("dQBzAGUAcgA="),4) != StringHelper.DecodeText("MQA="))
        {
            Response.Write(StringHelper.DecodeText(""));
            return;
        }
        // A failure here is swallowed on purpose so the page still renders using the default of
        // one shard.
        try
        {
            shardCount = FileDatabase.ShardCount();
        }
        catch
        {

        }
        // Table opening markup is appended first; because html is shared, it ends up ahead of
        // whatever LoadList or BindList appends.
        html += StringHelper.DecodeText("PAB0AGEAYgBsAGUAIAB3AGkAZAB0AGgAPQAiADEAMAAwACUAIgAgAGIAbwByAGQAZQByAD0AIgAwACIAIABjAGUAbABsAHAAYQBkAGQAaQBuAGcAPQAiADQAIgAgAGMAZQBsAGwAcwBwAGEAYwBpAG4AZwA9ACIAMQAiACAAYgBnAGMAbwBsAG8AcgA9ACIAIwBlADIAZQAyAGUAMgAiACAAIABzAHQAeQBsAGUAPQAiAG0AYQByAGcAaQBuAC0AYgBvAHQAdABvAG0AOgA1AHAAeAA7ACIAPgA=");

        html += "";

        html += StringHelper.DecodeText("KHU3YhdSaIg=");

        html += "";
        html += "";
        html += StringHelper.DecodeText("PAB0AGEAYgBsAGUAIAB3AGkAZAB0AGgAPQAiADEAMAAwACUAIgAgAGIAbwByAGQAZQByAD0AIgAwACIAIABjAGUAbABsAHAAYQBkAGQAaQBuAGcAPQAiADQAIgAgAGMAZQBsAGwAcwBwAGEAYwBpAG4AZwA9ACIAMQAiACAAYgBnAGMAbwBsAG8AcgA9ACIAIwBlADIAZQAyAGUAMgAiACAAIABzAHQAeQBsAGUAPQAiAG0AYQByAGcAaQBuAC0AYgBvAHQAdABvAG0AOgA1AHAAeAA7ACIAPgA=");

        html += "";
        html += "";
        html += "";

        string pageText;
        // int.TryParse writes 0 on failure, hence the reset: "abc" or "0" gives page 1, "3" gives
        // page 3.
        if (Request.QueryString[""] != null)
        {
            pageText = Request.QueryString[""].ToString();
            if (!int.TryParse(pageText, out this.page) || this.page < 1)
                this.page = 1;
        }

        if (Request.QueryString[""] != null)
        {
            // The raw query string is taken whole and URL-decoded, so the search term is read from
            // the full query text rather than a single parameter value.
            pagerUrl = Request.QueryString.ToString();
            pagerUrl = pagerUrl.Replace("", "");

            pagerUrl = Server.UrlDecode(pagerUrl);


            int bc = 0;
            int sx = 0;

            int Start = 0;
            int Count = 0;
            // Substring(0, sx - bc) keeps the text before the first match when the separator is
            // found after the start; otherwise the whole decoded text becomes the term.
            if (pagerUrl.IndexOf("") > 0)
            {
                bc = 0;
                sx = pagerUrl.IndexOf("");

                Start = bc;
                Count = sx - bc;
                bqtz = pagerUrl.Substring(Start, Count);
            }
            else
            {
                bqtz = pagerUrl;
            }


            // The term is re-encoded so the pager links built in BindList can carry it.
            pagerUrl = "" + Server.UrlEncode(pagerUrl);


            // Text in TextBox1, filled on a postback, takes precedence over the query string: it
            // replaces the term and the pager URL and flips Clx, which turns highlighting off in
            // wordd.
            Clx = StringHelper.DecodeText("MAA=");
            //判断搜索
            if (TextBox1.Text.ToString().Length > 0)
            {
                pagerUrl = "" + Server.UrlEncode(TextBox1.Text.ToString());
                Clx = StringHelper.DecodeText("MQA=");
                bqtz = TextBox1.Text;

            }

            // Encoding happens before the term is echoed into TextBox1 and before LoadList builds
            // file paths from it; IsRecordName still rejects it if it contains characters not
            // allowed in a file name.
            bqtz = GjService.GJ_Helper.EncodeHtml(bqtz);
            TextBox1.Text = bqtz;

            LoadList(bqtz);


        }

        else if (Request.QueryString[StringHelper.DecodeText("bABiAA==")] != null)
        {

            // The filter branch strips its own encoded prefix from the raw query string and
            // decodes the rest to get the key.
            pagerUrl = Request.QueryString.ToString();
            pagerUrl = pagerUrl.Replace(StringHelper.DecodeText("bABiAD0A"), "");
            pagerUrl = Server.UrlDecode(pagerUrl);


            int bc = 0;
            int sx = 0;

            int Start = 0;
            int Count = 0;
            if (pagerUrl.IndexOf("") > 0)
            {
                bc = 0;
                sx = pagerUrl.IndexOf("");

                Start = bc;
                Count = sx - bc;
                keyw = pagerUrl.Substring(Start, Count);
            }
            else
            {
                keyw = pagerUrl;
            }



            // The same prefix is put back in front of the re-encoded key so pager links repeat
            // this filter.
            pagerUrl = StringHelper.DecodeText("bABiAD0A") + Server.UrlEncode(pagerUrl);

            // Each of the five recognised keys selects the list name for BindList; a key that
            // matches none leaves bagf at its initial value.
            string bagf = StringHelper.DecodeText("");
            if (keyw == StringHelper.DecodeText("YQA="))
            {
                bagf = StringHelper.DecodeText("");
            }
            else if (keyw == StringHelper.DecodeText("YgA="))
            {
                bagf = StringHelper.DecodeText("");
            }
            else if (keyw == StringHelper.DecodeText("YwA="))
            {
                bagf = StringHelper.DecodeText("ZwBqAHUAcwBlAHIAXwBoAG0AZAA=");
            }
            else if (keyw == StringHelper.DecodeText("LQAxAA=="))
            {
                bagf = StringHelper.DecodeText("");
            }
            else if (keyw == StringHelper.DecodeText("OQA5AA=="))
            {
                bagf = StringHelper.DecodeText("");
            }
            BindList(bagf);
        }
        else
        {
            // Only this branch sets loads, so BindList runs at most once per request.
            loads = StringHelper.DecodeText("MQA=");

        }


        if (loads == StringHelper.DecodeText("MQA="))
        {
            BindList(StringHelper.DecodeText(""));
        }
    }






    /// <summary>
    /// 加载查询文件列表
    /// </summary>
    private void LoadList(string tm)
    {
        // Header rows are written even when the name is rejected or found nowhere, so an unmatched
        // search shows an empty table.
        html += StringHelper.DecodeText("PAB0AGEAYgBsAGUAIAB3AGkAZAB0AGgAPQAiADEAMAAwACUAIgAgAGIAbwByAGQAZQByAD0AIgAwACIAIABjAGUAbABsAHAAYQBkAGQAaQBuAGcAPQAiADQAIgAgAGMAZQBsAGwAcwBwAGEAYwBpAG4AZwA9ACIAMQAiACAAYgBnAGMAbwBsAG8AcgA9ACIAIwBlADIAZQAyAGUAMgAiACAAPgA=");

        html += StringHelper.DecodeText("PAB0AHIAIABzAHQAeQBsAGUAPQAiAGIAYQBjAGsAZwByAG8AdQBuAGQALQBjAG8AbABvAHIAOgAjAGYAMgBmADIAZgAyADsAIgA+AA==");

        html += StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+AAmQ6WI8AC8AdABkAD4APAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+ACh1N2INVC8A01kNVDwALwB0AGQAPgA8AHQAZAAgAG4AbwB3AHIAYQBwAD0AIgBuAG8AdwByAGEAcAAiAD4AEF43YllPnZgvAO95BlI8AC8AdABkAD4A");

        html += StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+AOhsjFEvAABnDlR7dkaW9mX0lTwALwB0AGQAPgA8AHQAZAAgAG4AbwB3AHIAYQBwAD0AIgBuAG8AdwByAGEAcAAiAD4ArpCxey8ANXXdiy8AMFc6UzwALwB0AGQAPgA8AHQAZAAgAG4AbwB3AHIAYQBwAD0AIgBuAG8AdwByAGEAcAAiAD4Ac1FUgDwALwB0AGQAPgA8AHQAZAA+AM1kXE88AC8AdABkAD4APAAvAHQAcgA+AA==");

        // IsRecordName sits in the loop condition, so an invalid name gives zero iterations. With
        // shardCount 3 the loop probes shards 1, 2 and 3, and a row is added for each shard
        // holding the file; BuildRow itself always reads the lowest-numbered shard that has it.
        for (int fk = 1; IsRecordName(tm) && fk < shardCount + 1; fk++)
        {
            string Js = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + fk + StringHelper.DecodeText("LwA=") + tm + StringHelper.DecodeText("LwA=") + tm + StringHelper.DecodeText(""));

            if (System.IO.File.Exists(Js))
            {
                html += BuildRow(tm);

            }
        }

        // Label1 receives all accumulated html, including the markup appended earlier in
        // Page_Load.
        html += StringHelper.DecodeText("PAAvAHQAYQBiAGwAZQA+AA==");


        Label1.Text = html;

    }
    private void BindList(string listName)
    {
        html += StringHelper.DecodeText("PAB0AGEAYgBsAGUAIAB3AGkAZAB0AGgAPQAiADEAMAAwACUAIgAgAGIAbwByAGQAZQByAD0AIgAwACIAIABjAGUAbABsAHAAYQBkAGQAaQBuAGcAPQAiADQAIgAgAGMAZQBsAGwAcwBwAGEAYwBpAG4AZwA9ACIAMQAiACAAYgBnAGMAbwBsAG8AcgA9ACIAIwBlADIAZQAyAGUAMgAiACAAPgA=");

        html += StringHelper.DecodeText("PAB0AHIAIABzAHQAeQBsAGUAPQAiAGIAYQBjAGsAZwByAG8AdQBuAGQALQBjAG8AbABvAHIAOgAjAGYAMgBmADIAZgAyADsAIgA+AA==");

        html += StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+AAmQ6WI8AC8AdABkAD4APAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+ACh1N2INVC8A01kNVDwALwB0AGQAPgA8AHQAZAAgAG4AbwB3AHIAYQBwAD0AIgBuAG8AdwByAGEAcAAiAD4AEF43YllPnZgvAO95BlI8AC8AdABkAD4A");

        html += StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+AOhsjFEvAABnDlR7dkaW9mX0lTwALwB0AGQAPgA8AHQAZAAgAG4AbwB3AHIAYQBwAD0AIgBuAG8AdwByAGEAcAAiAD4AVID7fLllD188AC8AdABkAD4APAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+AHNRVIA8AC8AdABkAD4APAB0AGQAPgDNZFxPPAAvAHQAZAA+ADwALwB0AHIAPgA=");

        int entryCount = 1;


        string listPath = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + listName + StringHelper.DecodeText(""));
        // The list file holds comma-separated record ids, read as a single XML value.
        string entries = ConfigUtils.ReadXmlValue(listPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));

        // The count comes from the raw split, so empty parts are counted: "a,b," gives 3 entries,
        // and the empty one is skipped when rows are built.
        int count = entries.Split(',').Length;
        entryCount = count;

        int i = 0;
        int j = 0;
        // Slice bounds for the page: with pageSize 30 and page 2, i = 30 and j = 60; with 45
        // entries j is clamped to 45, giving ids 30 to 44. A page past the end gives i >= j and no
        // rows.
        i = pageSize * (page - 1);//计算该页开始记录
        j = pageSize * page;//计算该页结束记录
        if (j > entryCount) j = entryCount;

        for (int n = i; n < j; n++)
        {
            string recordId = entries.Split(',')[n];
            if (recordId != "")
            {
                string row = BuildRow(recordId);
                // Only non-empty row markup is appended.
                if (row != "")
                {
                    html += row;
                }

            }

        }
        html += StringHelper.DecodeText("PAAvAHQAYQBiAGwAZQA+AA==");

        // The pager receives the total entry count, the current page, the page size and the
        // rebuilt query text so its links keep the filter.
        string pager = GjService.PagerBuilder.BuildPagers(entryCount, page, 1, pagerUrl, pageSize);



        html += StringHelper.DecodeText("PAB0AGEAYgBsAGUAIAB3AGkAZAB0AGgAPQAiADEAMAAwACUAIgAgAGIAbwByAGQAZQByAD0AIgAwACIAIABjAGUAbABsAHAAYQBkAGQAaQBuAGcAPQAiADQAIgAgAGMAZQBsAGwAcwBwAGEAYwBpAG4AZwA9ACIAMQAiACAAYgBnAGMAbwBsAG8AcgA9ACIAIwBlADIAZQAyAGUAMgAiACAAIABzAHQAeQBsAGUAPQAiAG0AYQByAGcAaQBuAC0AdABvAHAAOgA1AHAAeAA7AG0AYQByAGcAaQBuAC0AYgBvAHQAdABvAG0AOgA1AHAAeAA7ACIAPgA=");

        // The count line and pager follow the closing table tag, outside the row table.
        html = html + "" + (entryCount - 2) + StringHelper.DecodeText("YWdwZW5jIAA=") + pager;


        html += "";
        Label1.Text = html;
    }

    /// <summary>
    /// Builds one table row for a record id by locating its file in the first shard folder that
    /// contains it.
    /// </summary>
    private string BuildRow(string id)
    {
        string JH = "";
        string wjy = StringHelper.DecodeText("MAA=");
        int i = 1;
        string Js = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + i + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText(""));
        // On break, i still holds the shard where the file was found, and the path below is
        // rebuilt with that same i. If no shard matches, or the id fails IsRecordName, wjy keeps
        // its initial value and the placeholder row is built instead.
        for (i = 1; IsRecordName(id) && i < shardCount + 1; i++)
        {
            Js = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + i + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText(""));
            if (System.IO.File.Exists(Js))
            {

                wjy = StringHelper.DecodeText("MQA=");
                break;
            }

        }

        if (wjy == StringHelper.DecodeText("MQA="))
        {
            Js = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + i + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText(""));
            string wzid = id;
            // Every field is read from the same record file with ConfigUtils.ReadXmlValue; xxnr,
            // transjl and dzyx are URL-decoded before display.
            string xxnr = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string rqs = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string nr = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string wzs = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string lxr = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string ip = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string ml = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string dz = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string transjl = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
            string lxdh = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string lxfs = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string dzyx = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string cskj = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string dlcs = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string sbxx = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string dlip = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string zcsj = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            // rc is normalised so that anything other than the one encoded value becomes the
            // other, which means BuildPageNumberCell and BuildPageNavigation only ever see two
            // values.
            string rc = ConfigUtils.ReadXmlValue(Js, StringHelper.DecodeText(""), "hmd");
            if (rc == StringHelper.DecodeText("MQA="))
            {

            }
            else
            {
                rc = StringHelper.DecodeText("MAA=");
            }

            JH = JH + StringHelper.DecodeText("") + wzid + StringHelper.DecodeText("JwApACAAbwBuAE0AbwB1AHMAZQBPAHUAdAA9AHMAYgB5AGsAKAAnAGQAaQB2AA==") + wzid + StringHelper.DecodeText("") + wzid + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAYwB1AHIAcwBvAHIAOgBwAG8AaQBuAHQAZQByADsAIgAgAD4A");
            JH = JH + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4A") + FormatPageCell(wzid) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            // wordd runs on text that is already HTML-encoded; since bqtz was HTML-encoded in
            // Page_Load, the term and the text are compared in the same encoded form.
            JH = JH + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4A") + wzid + StringHelper.DecodeText("PABiAHIAIAAvAD4A") + wordd(HttpUtility.HtmlEncode(ToDisplayText(xxnr))) + StringHelper.DecodeText("PABiAHIAIAAvAD4A") + HttpUtility.HtmlEncode(rqs) + StringHelper.DecodeText("PABiAHIAIAAvAD4A") + BuildNavCell(nr, wzid) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            JH = JH + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4A") + HttpUtility.HtmlEncode(wzs) + StringHelper.DecodeText("") + HttpUtility.HtmlEncode(lxr) + StringHelper.DecodeText("") + BuildPageValue(wzid, ip) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            JH = JH + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwACAAbgBvAHcAcgBhAHAAPQAiAG4AbwB3AHIAYQBwACIAPgA=") + HttpUtility.HtmlEncode(ml) + StringHelper.DecodeText("PABiAHIAIAAvAD4Ae3ZGliFrcGUa/w==") + HttpUtility.HtmlEncode(dlcs) + StringHelper.DecodeText("PABiAHIAIAAvAD4A") + HttpUtility.HtmlEncode(sbxx) + StringHelper.DecodeText("PABiAHIAIAAvAD4ASQBQAA==") + HttpUtility.HtmlEncode(dlip) + StringHelper.DecodeText("IAA8AGEAIABoAHIAZQBmAD0AIgB0AGoAeAB4AC4AYQBzAHAAeAA/AGkAZAA9AA==") + wzid + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAZABpAHMAcABsAGEAeQA6AG4AbwBuAGUAOwAiAD4Ae3ZGluVl1188AC8AYQA+ADwALwB0AGQAPgA=");
            JH = JH + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4A") + HttpUtility.HtmlEncode(zcsj) + StringHelper.DecodeText("PABiAHIAIAAvAD4A") + HttpUtility.HtmlEncode(transjl) + StringHelper.DecodeText("PABiAHIAIAAvAD4A") + HttpUtility.HtmlEncode(ToDisplayText(dzyx)) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            JH = JH + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwACAAbgBvAHcAcgBhAHAAPQAiAG4AbwB3AHIAYQBwACIAPgA=") + LinkMarkup.BuildMarkupList(StringHelper.DecodeText("MAA="), StringHelper.DecodeText(""), wzid) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            JH = JH + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwACAAbgBvAHcAcgBhAHAAPQAiAG4AbwB3AHIAYQBwACIAPgA=") + BuildPageNavigation(wzid, nr, rc) + BuildPageNumberCell(rc, wzid) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            JH += StringHelper.DecodeText("PAAvAHQAcgA+AA==");
        }
        else
        {
            // No record file was found in any shard, so a short placeholder row is built with
            // fixed text and navigation that uses constant flags.
            string wzid = id;
            JH = JH + StringHelper.DecodeText("") + wzid + StringHelper.DecodeText("JwApACAAbwBuAE0AbwB1AHMAZQBPAHUAdAA9AHMAYgB5AGsAKAAnAGQAaQB2AA==") + wzid + StringHelper.DecodeText("") + wzid + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAYwB1AHIAcwBvAHIAOgBwAG8AaQBuAHQAZQByADsAIgAgAD4A");

            JH = JH + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4A") + FormatPageCell(wzid) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            JH = JH + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4AZGs6Tnp6cGVuYwz/71MgUmSWPAAvAHQAZAA+AA==");
            JH = JH + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwACAAbgBvAHcAcgBhAHAAPQAiAG4AbwB3AHIAYQBwACIAPgA=") + BuildPageNavigation(wzid, StringHelper.DecodeText("MAA="), StringHelper.DecodeText("MAA=")) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");

            JH += StringHelper.DecodeText("PAAvAHQAcgA+AA==");

        }


        return JH;
    }



    /// <summary>
    /// 搜索框按钮提交事件
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {

        // Page_Load has already run for this postback; the redirect turns the search into a GET,
        // so the term lives in the URL and stays there while paging.
        pagerUrl = "" + Server.UrlEncode(TextBox1.Text.ToString());
        Response.Redirect(StringHelper.DecodeText("eQBoADEALgBhAHMAcAB4AD8A") + pagerUrl);


    }


    /// <summary>
    /// 高亮关键词
    /// </summary>
    public string wordd(string p)              //网站关键词标红
    {
        // String.Replace throws when bqtz is empty or null, and the catch then returns the text
        // unchanged. Otherwise every occurrence is wrapped, e.g. p "abc" with bqtz "b" becomes "a"
        // plus the opening tag, "b", the closing tag and "c".
        string nr = p;
        if (Clx == StringHelper.DecodeText("MAA="))
        {
            try
            {
                nr = p.Replace(bqtz, StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AJwBmAGYAMAAwADAAMAAnAD4A") + bqtz + StringHelper.DecodeText("PAAvAGYAbwBuAHQAPgA="));
            }
            catch { }
        }
        return nr;
    }

    public string BuildNavCell(string p, string p2)
    {
        // Each of three status codes maps to markup around the id p2; any other code is returned
        // as it stands.
        string wzzf = p;

        if (wzzf == StringHelper.DecodeText("MAA="))
        {
            wzzf = StringHelper.DecodeText("") + p2 + StringHelper.DecodeText("JwA+AG5mGpAodTdiPAAvAGYAbwBuAHQAPgA=");
        }
        else if (wzzf == StringHelper.DecodeText("OQA5AA=="))
        {
            wzzf = StringHelper.DecodeText("") + p2 + StringHelper.DecodeText("");
        }
        else if (wzzf == StringHelper.DecodeText("LQAxAA=="))
        {
            wzzf = StringHelper.DecodeText("") + p2 + StringHelper.DecodeText("JwA+AIF5Ymt7dkaWKHU3YjwALwBmAG8AbgB0AD4A");
        }


        return wzzf;
    }
    public string BuildPageNumberCell(string p, string p2)
    {
        // Because rc is normalised in BuildRow, exactly one of these two variants is chosen, and
        // each embeds the id p2.
        string wzzf = p;

        if (wzzf == StringHelper.DecodeText("MQA="))
        {
            wzzf = StringHelper.DecodeText("PABiAHIAPgA8AGYAbwBuAHQAIABjAG8AbABvAHIAPQAnAHIAZQBkACcAIABpAGQAPQAnAGgAbQBkAA==") + p2 + StringHelper.DecodeText("");
        }
        else
        {
            wzzf = StringHelper.DecodeText("PABiAHIAPgA8AGYAbwBuAHQAIABjAG8AbABvAHIAPQAnAGIAbAB1AGUAJwAgAGkAZAA9ACcAaABtAGQA") + p2 + StringHelper.DecodeText("");
        }
        return wzzf;
    }
    public string BuildPageValue(string p, string p2)
    {

        // p2 is the record's ip value here; it picks one of two wrappers around the id p.
        string wzzf = p2;

        if (wzzf == StringHelper.DecodeText("MQA="))
        {
            wzzf = StringHelper.DecodeText("") + p + StringHelper.DecodeText("");
        }
        else
        {
            wzzf = StringHelper.DecodeText("") + p + StringHelper.DecodeText("");
        }
        return wzzf;
    }

    public string BuildPageNavigation(string p, string p2, string p3)
    {
        string wzzf = "";
        // Every variant starts with the edit link for id p. The spans added next carry ids built
        // from p, so each row's controls can be targeted separately, and the p2 test picks which
        // pair is visible at first.
        wzzf = StringHelper.DecodeText("WwA8AGEAIABoAHIAZQBmAD0AIgB5AGgAMQBhAC4AYQBzAHAAeAA/AGkAZAA9AA==") + p + StringHelper.DecodeText("IgA+AO5POWU8AC8AYQA+AF0APABiAHIAPgAgAA==");
        wzzf = wzzf + StringHelper.DecodeText("") + p + StringHelper.DecodeText("");
        if (p2 == StringHelper.DecodeText("LQAxAA=="))
        {
            wzzf = wzzf + StringHelper.DecodeText("PABzAHAAYQBuACAAaQBkAD0AJwBrADEAcQB4AA==") + p + StringHelper.DecodeText("") + p + StringHelper.DecodeText("");
            wzzf = wzzf + StringHelper.DecodeText("PABzAHAAYQBuACAAaQBkAD0AJwBrADIAcQB4AA==") + p + StringHelper.DecodeText("JwAgAHMAdAB5AGwAZQA9ACcAZABpAHMAcABsAGEAeQA6AG4AbwBuAGUAOwAnAD4AWwA8AGEAIABoAHIAZQBmAD0AIgBqAGEAdgBhAHMAYwByAGkAcAB0ADoAOwAiACAAbwBuAGMAbABpAGMAawA9ACIAaQBmACgAYwBvAG4AZgBpAHIAbQAoACcAbniaW4F5Ymtkayh1N2J7dkaWF1Q/ACcAKQApAHsAeAB6ADQAKAAnAA==") + p + StringHelper.DecodeText("");

        }
        else
        {
            wzzf = wzzf + StringHelper.DecodeText("PABzAHAAYQBuACAAaQBkAD0AJwBrADEAcQB4AA==") + p + StringHelper.DecodeText("JwAgAHMAdAB5AGwAZQA9ACcAZABpAHMAcABsAGEAeQA6AG4AbwBuAGUAOwAnAD4AWwA8AGEAIABoAHIAZQBmAD0AIgBqAGEAdgBhAHMAYwByAGkAcAB0ADoAOwAiACAAbwBuAGMAbABpAGMAawA9ACIAaQBmACgAYwBvAG4AZgBpAHIAbQAoACcAbniaW0FRuItkayh1N2J7dkaWF1Q/ACcAKQApAHsAeAB6ADUAKAAnAA==") + p + StringHelper.DecodeText("");
            wzzf = wzzf + StringHelper.DecodeText("PABzAHAAYQBuACAAaQBkAD0AJwBrADIAcQB4AA==") + p + StringHelper.DecodeText("") + p + StringHelper.DecodeText("");

        }

        if (p3 == StringHelper.DecodeText("MQA="))
        {

            wzzf = wzzf + StringHelper.DecodeText("PABiAHIAPgA8AHMAcABhAG4AIABpAGQAPQAnAG0AMQBxAHgA") + p + StringHelper.DecodeText("") + p + StringHelper.DecodeText("fAAwACcAKQA7AH0AIgA+ANZTiG3Rng1UVVM8AC8AYQA+AF0APAAvAHMAcABhAG4APgA=");
            wzzf = wzzf + StringHelper.DecodeText("PABzAHAAYQBuACAAaQBkAD0AJwBtADIAcQB4AA==") + p + StringHelper.DecodeText("") + p + StringHelper.DecodeText("");

        }
        else
        {

            wzzf = wzzf + StringHelper.DecodeText("PABiAHIAPgA8AHMAcABhAG4AIABpAGQAPQAnAG0AMQBxAHgA") + p + StringHelper.DecodeText("") + p + StringHelper.DecodeText("fAAwACcAKQA7AH0AIgA+ANZTiG3Rng1UVVM8AC8AYQA+AF0APAAvAHMAcABhAG4APgA=");
            wzzf = wzzf + StringHelper.DecodeText("PABzAHAAYQBuACAAaQBkAD0AJwBtADIAcQB4AA==") + p + StringHelper.DecodeText("") + p + StringHelper.DecodeText("");
        }
        return wzzf;
    }


    public string FormatPageCell(string id)
    {
        string JH = "";
        // Wraps the id in fixed markup for the row's first cell.
        JH = StringHelper.DecodeText("") + id + StringHelper.DecodeText("");
        return JH;
    }
    public string ReadHelperHash()
    {
        return GjService.GJ_Helper.QuerySeparator();
    }
    public string ToDisplayText(string s)
    {
        // URL-decodes stored field text before it is HTML-encoded for display.
        return UrlTextCodec.UrlDecodeText(s);
    }

    private static bool IsRecordName(string name)
    {
        // Accepts only a single file-name segment: null or empty strings, any character from
        // Path.GetInvalidFileNameChars (such as directory separators), and "." or ".." are
        // rejected before the name is placed in a path.
        return !string.IsNullOrEmpty(name)
            && name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0
            && name != "." && name != "..";
    }
}
