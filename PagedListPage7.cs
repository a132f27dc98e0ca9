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
    string listMode = StringHelper.DecodeText("MQA=");
    int pageSize = 12;
    int currentPage = 1;
    string memberLevel = "";
    string memberId = "";
    int tableCount = 1;
    string relation = StringHelper.DecodeText("MAA=");

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
        }
        catch { ; }

        string spath = System.Web.HttpContext.Current.Server.MapPath("~/gj_zz/");
        string iCount15 = ConfigUtils.ReadXmlValue(spath, "zzxdyrs", "");
        if (iCount15 != StringHelper.DecodeText("MQA="))
        {
            Response.Write(StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAbQBhAHIAZwBpAG4ALQB0AG8AcAA6ADMAMABwAHgAOwBtAGEAcgBnAGkAbgAtAGIAbwB0AHQAbwBtADoAMwAwAHAAeAA7AHQAZQB4AHQALQBhAGwAaQBnAG4AOgBjAGUAbgB0AGUAcgA7AGMAbwBsAG8AcgA6AGIAbAB1AGUAOwAiAD4AsWJJawz/SoApWZ9S/YAqZy9UKHU8AC8AZABpAHYAPgA="));
            return;
        }

        if (Request.QueryString[""] != null)
        {
            string pagestr = Request.QueryString[""].ToString();
            if (!int.TryParse(pagestr, out currentPage) || currentPage < 1)
                currentPage = 1;
        }

        try
        {
            tableCount = GjService.FileDatabase.ShardCount();
        }
        catch { }
        if (memberLevel == "")
        {
            listMode = StringHelper.DecodeText("MAA=");
            Response.Write("\r\n");
        }
        if (listMode == StringHelper.DecodeText("MQA="))
        {

            string fjset = StringHelper.DecodeText("MAA=");
            int fcpwz = 1;
            for (int i = 1; i < tableCount + 1; i++)
            {
                //判断分表
                string spath2 = System.Web.HttpContext.Current.Server.MapPath("~/fdb/" + i + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA=") + memberId);
                if (File.Exists(spath2))
                {
                    fcpwz = i;
                    fjset = StringHelper.DecodeText("MQA=");
                    break;
                }

            }
            if (fjset == StringHelper.DecodeText("MQA="))
            {
                string spathfcp = "~/fdb/" + fcpwz + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwBmAHMA");
                ShowList(spathfcp);
            }
        }
    }

    void ShowList(string listPath)
    {
        string path = System.Web.HttpContext.Current.Server.MapPath(listPath + ".xml");
        string str = "";
        string iCount3 = ConfigUtils.ReadXmlValue(path, "zzxdyrs", "");
        string[] arryContent = iCount3.Split(',');
        totalCount = arryContent.Length;
        int BeginPoin = 0;
        int EndPoin = 0;

        BeginPoin = pageSize * (currentPage - 1);
        EndPoin = pageSize * currentPage;
        if (EndPoin > totalCount) EndPoin = totalCount;
        for (int hId = BeginPoin; hId < EndPoin; hId++)
        {
            string item = BuildItem(iCount3.Split(',')[hId]);
            if (item != "")
                str += item;
        }
        //Call the BuildPagers Function
        string Pagination = (BuildPagers(totalCount, currentPage, "", pageSize));
        str += Pagination;
        if (str != "")
            Response.Write(str);
        else
            Response.Write(StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAbQBhAHIAZwBpAG4ALQB0AG8AcAA6ADMAMABwAHgAOwBtAGEAcgBnAGkAbgAtAGIAbwB0AHQAbwBtADoAMwAwAHAAeAA7AHQAZQB4AHQALQBhAGwAaQBnAG4AOgBjAGUAbgB0AGUAcgA7AGMAbwBsAG8AcgA6AGIAbAB1AGUAOwAiAD4Agmb2ZaFsCWcrUrpOc1HobKhgDP88AGIAcgAvAD4APABiAHIALwA+AKhg71PlToCQ94srUrpOc1HobKhgDP88AGIAcgAvAD4APABiAHIALwA+ABZiGlkwUn9eOlcbkBuQDP+pi/RmGlm6TtFTsHOoYDwALwBkAGkAdgA+AA=="));
    }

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
        relation = GetRelation(id_);
        string resultStr = "";

        for (int iii = 1; iii < tableCount + 1; iii++)
        {

            //判断分表
            string spath2 = System.Web.HttpContext.Current.Server.MapPath("~/fdb/" + iii + StringHelper.DecodeText("LwA=") + id_ + StringHelper.DecodeText("LwA=") + id_);
            if (File.Exists(spath2))
            {
                string hidden = ConfigUtils.ReadXmlValue(spath2, "cznr", "hmd");
                if (hidden != StringHelper.DecodeText("MQA="))
                {
                    //写名字
                    string Name1 = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(spath2, "cznr", "trueName"));
                    Name1 = Name1 == "" ? id_ : Name1;

                    string sexColor = ConfigUtils.ReadXmlValue(spath2, "cznr", "sex");
                    string sexFlag = sexColor;
                    string zdylj = ConfigUtils.ReadXmlValue(spath2, "cznr", "sm");
                    string visibility = ConfigUtils.ReadXmlValue(spath2, "cznr", StringHelper.DecodeText("cQB4AA=="));
                    if (sexColor == StringHelper.DecodeText("MAA="))
                        sexColor = StringHelper.DecodeText("cgBlAGQA");
                    else
                        sexColor = StringHelper.DecodeText("YgBsAHUAZQA=");

                    if (zdylj.Trim() != "")
                    {
                        zdylj = StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AIgA=") + sexColor + StringHelper.DecodeText("IgA+AA==") + HttpUtility.HtmlEncode(zdylj) + "</font>";
                    }
                    if (visibility == StringHelper.DecodeText("MQA="))
                    {
                        if (relation != StringHelper.DecodeText("MwA="))
                            zdylj = "";
                    }
                    else if (visibility == StringHelper.DecodeText("MgA="))
                        zdylj = "";

                    //正文
                    string sID = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(spath2, "cznr", "cznr"));
                    string visibility1 = ConfigUtils.ReadXmlValue(spath2, "cznr", StringHelper.DecodeText("cQB4AA=="));

                    if (visibility1 == StringHelper.DecodeText("MQA="))
                    {
                        if (relation != StringHelper.DecodeText("MwA="))
                            sID = "";
                    }
                    else if (visibility1 == StringHelper.DecodeText("MgA="))
                        sID = "";

                    string sign = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(spath2, "cznr", "qm"));

                    //写时间
                    string sjInfo = ConfigUtils.ReadXmlValue(spath2, "cznr", "cztime");
                    DateTime dt = new DateTime();
                    try
                    {
                        dt = Convert.ToDateTime(sjInfo);
                        sjInfo = dt.ToString();
                    }
                    catch { sjInfo = ""; }

                    //写图片
                    string str1 = "";
                    string spathtx = System.Web.HttpContext.Current.Server.MapPath("~/fdb/" + iii + StringHelper.DecodeText("LwA=") + id_ + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));
                    string fbzt = ConfigUtils.ReadXmlValue(spathtx, "cznr", StringHelper.DecodeText("egB0AA=="));
                    if (fbzt == StringHelper.DecodeText("MQA="))
                    {
                        str1 = "<img  src=\"" + id_ + "/" + sjInfo + "\"  border=\"0\" width=\"35\" height=\"35\">";
                    }
                    else
                    {
                        if (sexFlag == StringHelper.DecodeText("MQA="))
                        {
                            str1 = "<img src=\"images/user.jpg\" border=\"0\" width=\"35\" height=\"35\">";
                        }
                        else
                        {
                            str1 = "<img  src=\"images/user1.jpg\"  border=\"0\" width=\"35\" height=\"35\">";
                        }
                    }

                    //最终赋值
                    resultStr += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgAgAG8AbgBNAG8AdQBzAGUATwB2AGUAcgA9ACIAZwBqAHMAagBiAGoAKAAnAA==")
                                    + sjInfo + "','" + id_ + "','" + id_
                                    + StringHelper.DecodeText("JwApADsAIgAgAG8AbgBNAG8AdQBzAGUATwB1AHQAPQAiAHMAYgB5AGsAKAAnAGQAaQB2AA==")
                                    + id_ + "','" + id_ + "','" + id_
                                    + StringHelper.DecodeText("JwApACIAIABpAGQAPQAiAGQAaQB2AA==") + id_
                                    + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAYwB1AHIAcwBvAHIAOgBwAG8AaQBuAHQAZQByADsAIgA+AA==");
                    resultStr += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADEAIgA+AA==") + str1 + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                    resultStr += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==");
                    resultStr += "<div class=\"gj_lxr_l2_h1_l2\">" + Name1
                                    + StringHelper.DecodeText("PAAvAGQAaQB2AD4APABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAXwBoADEAXwBsADIAIgAgAGkAZAA9ACIAcwBqAA==")
                                    + id_ + StringHelper.DecodeText("IgA+AA==") + GjService.FileDatabase.FormatTime(sjInfo)
                                    + StringHelper.DecodeText("PAAvAGQAaQB2AD4APAAvAGQAaQB2AD4A");
                    resultStr += "";
                    resultStr += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAXwBoADIAIgA+AA==") + zdylj + StringHelper.DecodeText("IAA=") + sID + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                    resultStr += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAXwBoADMAIgA+AA==") + sign + StringHelper.DecodeText("PAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AYwBsAHIAIgA+ADwALwBkAGkAdgA+AA==");

                    break;
                }
            }
        }
        return resultStr;
    }


    public string BuildPagers(int r, int CurrentPage, string show, int PageItem)
    {
        int TotalPage = (int)Math.Ceiling((((double)r) / ((double)PageItem)));
        string str = "";
        if (CurrentPage < TotalPage)
        {
            str = "<a onclick=\"xdy(" + (CurrentPage) + ")\" href=\"javascript:;\" id=\"cp" + (CurrentPage + 1) + "p" + (CurrentPage) + "\">≥</a>";
        }
        return str;
    }
}
