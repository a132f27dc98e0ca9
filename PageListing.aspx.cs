using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using GjService;


public partial class PageListing : System.Web.UI.Page
{
    private int exNum;
    private int pageSize = 12;        //页显示的记录数
    private int CurrentPage = 1;      //页码
    private string memberLevel = StringHelper.DecodeText("MAA=");
    private string memberId = "";
    private int GetPass = 1;
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            memberLevel = GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
        }
        catch
        {
            String t = GJ_Helper.SignInPrompt(StringHelper.DecodeText("MAA="));
            Response.Write(t);
            return;
        }
        string path = System.Web.HttpContext.Current.Server.MapPath("");

        string ody = ConfigUtils.ReadXmlValue(path, "", "");
        if (ody != StringHelper.DecodeText("MQA="))
        {
            Response.Write(StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAbQBhAHIAZwBpAG4ALQB0AG8AcAA6ADMAMABwAHgAOwBtAGEAcgBnAGkAbgAtAGIAbwB0AHQAbwBtADoAMwAwAHAAeAA7AHQAZQB4AHQALQBhAGwAaQBnAG4AOgBjAGUAbgB0AGUAcgA7AGMAbwBsAG8AcgA6AGIAbAB1AGUAOwAiAD4AsWJJawz/SoApWZ9S/YAqZy9UKHU8AC8AZABpAHYAPgA="));
            return;
        }

        if(Request.QueryString[""] != null)
        {
            string s = Request.QueryString[""].ToString();
            if (!int.TryParse(s, out CurrentPage) || CurrentPage < 1)
            {
                CurrentPage = 1;
            }
        }

        try
        {
            GetPass = FileDatabase.ShardCount();
        }
        catch
        {
            
        }
        string path3 = StringHelper.DecodeText("MAA=");
        int rr = 1;
        for (int t = 1; t < GetPass + 1; t++)
        {
            string path1 = System.Web.HttpContext.Current.Server.MapPath("" + t + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA=") + memberId + "");
            if(System.IO.File.Exists(path1))
            {
                rr = t;
                path3 = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        if (path3 == StringHelper.DecodeText("MQA="))
        {
            string path2 = "" + rr + StringHelper.DecodeText("LwA=") + memberId + "/";
            ShowList(path2);
        }
    }

    private void ShowList(string listPath)
    {
        string listFile = System.Web.HttpContext.Current.Server.MapPath("" + listPath +"");
        string text = "";

        //判断配置文件记录数
        string entries = ConfigUtils.ReadXmlValue(listFile, "", "");
        string[] entryList = entries.Split(',');
        int count = entryList.Length;
        exNum = count;


        //数据起始键值设置
        int i, k = 0;
        i = pageSize * (CurrentPage - 1);
        k = pageSize * CurrentPage;
        if (k > exNum) { k = exNum; }
        for (int j = i; j < k; j++)
        {
            string[] entryParts = entries.Split(',');
            string entryHtml = BuildEntry(entryParts[j]);
            if (entryHtml != "")
            {
                text += entryHtml;
            }
        }

        //显示翻页
        string pager = BuildPagers(exNum, CurrentPage, "", pageSize);
        text += pager;


        if(text != "")
        {
           Response.Write(text);
        }
        else
        {
            Response.Write(StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAbQBhAHIAZwBpAG4ALQB0AG8AcAA6ADMAMABwAHgAOwBtAGEAcgBnAGkAbgAtAGIAbwB0AHQAbwBtADoAMwAwAHAAeAA7AHQAZQB4AHQALQBhAGwAaQBnAG4AOgBjAGUAbgB0AGUAcgA7AGMAbwBsAG8AcgA6AGIAbAB1AGUAOwAiAD4AgmbgZXBlbmMM//eLDXoOVL+L7pU8AC8AZABpAHYAPgA="));
        }
    }

    //内容获取呈现出来
    private string BuildEntry(string nn)
    {
        //键值分割数据
        string n = nn;
        string t = StringHelper.DecodeText("MQA=");
        try
        {
            n = nn.Split('|')[0];
            t = nn.Split('|')[1];
        }
        catch
        {
            
        }
        string entryText = "";
        string cont = "";
        string pr = "";
        string nm = "";
        string cont1 = "";
        string n1 = n;
        if (t == StringHelper.DecodeText("MQA="))
        {
            entryText = ReadContentType1(n);
            cont = entryText.Split('|')[0];
            pr = entryText.Split('|')[1];
            nm = entryText.Split('|')[2];
            if (nm != StringHelper.DecodeText("LQAxAA=="))
            {
                nm = "<font color='blue'>[" + nm + "]</font>";
            }
            else
            {
                nm = StringHelper.DecodeText("WwA8AGYAbwBuAHQAIABjAG8AbABvAHIAPQAnAGIAbAB1AGUAJwA+APJd+4v5W92LPAAvAGYAbwBuAHQAPgBdAA==");
            }

            //拼装连接数据
            cont1 = "" + n;
            n1 = n + StringHelper.DecodeText("YQA=");
            cont1 = "<a href=\"" + cont1 + "\" target=\"_blank\">" + n1 + StringHelper.DecodeText("JwApAA==");
        }
        else if (t == StringHelper.DecodeText("MgA="))
        {
            entryText = ReadContentType2(n);
            cont = entryText.Split('|')[0];
            pr = entryText.Split('|')[1];
            nm = entryText.Split('|')[2];
            string title1 = entryText.Split('|')[3];
            if (nm != StringHelper.DecodeText("LQAxAA=="))
            {
                nm = "<font color='blue'>[" + nm + "]</font>";
            }
            else
            {
                nm = StringHelper.DecodeText("WwA8AGYAbwBuAHQAIABjAG8AbABvAHIAPQAnAGIAbAB1AGUAJwA+APJd+4veVg1ZPAAvAGYAbwBuAHQAPgBdAA==");
            }
            //拼装连接数据
            cont1 = StringHelper.DecodeText("bAB5AGIAaABmAC4AYQBzAHAAeAA/AGkAZAA9AA==") + memberId + "" + title1;
            n1 = n + StringHelper.DecodeText("YgA=");
            cont1 = "<a href=\"" + cont1 + "\" target=\"_blank\">" + n1 + StringHelper.DecodeText("JwApAA==");
        }
        else if (t == StringHelper.DecodeText("MwA="))
        {
            entryText = ReadContentType3(n);
            cont = entryText.Split('|')[0];
            pr = entryText.Split('|')[1];
            nm = entryText.Split('|')[2];
            string title1 = entryText.Split('|')[3];
            if (nm != StringHelper.DecodeText("LQAxAA=="))
            {
                nm = "<font color='blue'>[" + nm + "]</font>";
            }
            else
            {
                nm = StringHelper.DecodeText("WwA8AGYAbwBuAHQAIABjAG8AbABvAHIAPQAnAGIAbAB1AGUAJwA+APJd+4s8AC8AZgBvAG4AdAA+AF0A");
            }
            //拼装连接数据
            n1 = n + StringHelper.DecodeText("YwA=");
            cont1 = StringHelper.DecodeText("eABzACgAJwA8AGYAbwBuAHQAIABjAG8AbABvAHIAPQBnAHIAZQBlAG4APgBbACAA+3zffohtb2AgAF0APAAvAGYAbwBuAHQAPgA8AGIAcgA+AA==") + cont + "" + n + StringHelper.DecodeText("fAA=") + t + StringHelper.DecodeText("fAA=") + title1 + "";
        }

        string text = "";

        //读取子栏目名称
        bool isProduct = t == StringHelper.DecodeText("MwA=");
        string dir = isProduct ? memberId : n;
        for (int i = 1; i < GetPass + 1; i++)
        {
            System.Web.HttpServerUtility server4 = System.Web.HttpContext.Current.Server;
            string path2 = server4.MapPath("" + i + StringHelper.DecodeText("LwA=") + dir + StringHelper.DecodeText("LwA=") + dir + "");
            if (System.IO.File.Exists(path2))
            {
                string displayName = "";
                string avatarHtml = "";
                if (!isProduct)
                {
                    string fallbackName = n;
                    displayName = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(path2, "", ""));
                    displayName = (displayName == "") ? fallbackName : displayName;
                    string parent = ConfigUtils.ReadXmlValue(path2, "", "");
                    string imageConfig = System.Web.HttpContext.Current.Server.MapPath("" + i + StringHelper.DecodeText("LwA=") + n + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));
                    string imageState = ConfigUtils.ReadXmlValue(imageConfig, "", StringHelper.DecodeText("egB0AA=="));
                    if (imageState == StringHelper.DecodeText("MQA="))
                    {
                        avatarHtml = "" + n + "" + pr + StringHelper.DecodeText("IgAgAHcAaQBkAHQAaAA9ACIANAA1AHAAeAAiACAAaABlAGkAZwBoAHQAPQAiADQANQBwAHgAIgAvAD4A");
                    }
                    else
                    {
                        if (parent == StringHelper.DecodeText("MQA="))
                        {
                            avatarHtml = "";
                        }
                        else
                        {
                            avatarHtml = "";
                        }
                    }
                }

                text = text + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAIgAgAG8AbgBNAG8AdQBzAGUATwB2AGUAcgA9ACIAZwBqAHMAagBiAGoAKAAnAA==") + pr + "" + n1 + "" + n1 + StringHelper.DecodeText("JwApADsAIgAgAG8AbgBNAG8AdQBzAGUATwB1AHQAPQAiAHMAYgB5AGsAKAAnAGQAaQB2AA==") + n1 + "" + cont1 + StringHelper.DecodeText("IgAgAGkAZAA9ACIAZABpAHYA") + n1 + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAYwB1AHIAcwBvAHIAOgBwAG8AaQBuAHQAZQByADsAIgA+AA==");
                text = text + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADEAIgA+AA==") + avatarHtml + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                text += StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAIgA+AA==");
                text = text + "" + displayName + StringHelper.DecodeText("PAAvAGQAaQB2AD4APABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAXwBoADEAXwBsADIAIgAgAGkAZAA9ACIAcwBqAA==") + n1 + StringHelper.DecodeText("IgA+AA==") + FileDatabase.FormatTime(pr) + StringHelper.DecodeText("PAAvAGQAaQB2AD4APAAvAGQAaQB2AD4A");
                text = text + "" + nm + StringHelper.DecodeText("IAA=") + cont + StringHelper.DecodeText("PAAvAGQAaQB2AD4APABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAXwBsADIAXwBoADEAXwBsADIAIgAgAD4APABhACAAaAByAGUAZgA9ACIAagBhAHYAYQBzAGMAcgBpAHAAdAA6ADsAIgAgAG8AbgBjAGwAaQBjAGsAPQAiAGoAcwBzAGMAKAAnAHMAYwB0AGoAMAAxACcALAAnAA==") + n + StringHelper.DecodeText("fAA=") + t + StringHelper.DecodeText("fAA=") + n1 + "";
                text += StringHelper.DecodeText("PAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AYwBsAHIAIgA+ADwALwBkAGkAdgA+AA==");
                break;
            }
        }
        return text;

    }

    private string ReadContentType1(string nn)
    {     
        //定义返回变量
        string tt = StringHelper.DecodeText("MAA=");
        int unreadCount = 0;
        int lb = 1;
        int position = 0;
        int exp = 1;
        string entryText = StringHelper.DecodeText("fAB8AC0AMQA=");
        string con1 = "";
        string cont0 = "";

        for (int t = 1; t < GetPass + 1; t++)
        {
            string GetP = System.Web.HttpContext.Current.Server.MapPath("" + t + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA=") + memberId + ".config");
            if (System.IO.File.Exists(GetP))
            {
                exp = t;
                tt = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        if (tt == StringHelper.DecodeText("MQA="))
        {
            string path = "" + exp + StringHelper.DecodeText("LwA=") + memberId + "/" + nn + "_JL.config";
            string GetP = System.Web.HttpContext.Current.Server.MapPath("" + path + "");
            if (System.IO.File.Exists(GetP))
            {
                string hg = ConfigUtils.ReadXmlValue(GetP, "", "");
                string pos = hg.Split(',').Length > 1 ? hg.Split(',')[1] : "|";
                if (!int.TryParse(pos.Split('|')[0], out lb))
                {
                    lb = 1;
                }
                if (!int.TryParse(pos.Split('|')[1], out position))
                {
                    position = 0;
                }
            }
            string path1 = Server.MapPath("" + exp + StringHelper.DecodeText("LwA=") + memberId + "/data/data10_" + nn + StringHelper.DecodeText("LwA=") + lb + StringHelper.DecodeText("LwA=") + lb + "/Digest.asp");
            if (System.IO.File.Exists(path1))
            {
                int row = position + 1;
                string owner = ConfigUtils.ReadXmlValue(path1, "" + row + "", StringHelper.DecodeText("egBoAA=="));
                if (owner != memberId)
                {
                    con1 = ConfigUtils.ReadXmlValue(path1, "" + row + "", "");
                    cont0 = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(path1, "" + row + "", ""));
                    unreadCount = FileDatabase.UnreadChatCount(memberId, nn);
                }
            }
        }
        if (unreadCount != 0)
        {
            entryText = cont0 + StringHelper.DecodeText("fAA=") + con1 + StringHelper.DecodeText("fAA=") + unreadCount.ToString();
        }
        else
        {
            entryText = cont0 + StringHelper.DecodeText("fAA=") + con1 + StringHelper.DecodeText("fAAtADEA");
        }
        return entryText;
    }

    private string ReadContentType2(string nn)
    {
        //定义返回变量
        string tt = StringHelper.DecodeText("MAA=");
        int unreadCount = 0;
        int lb = 1;
        int position = 0;
        int exp = 1;
        string entryText = StringHelper.DecodeText("fAB8AC0AMQB8ADEA");
        string con1 = "";
        string cont0 = "";
        string cat = StringHelper.DecodeText("MQA=");

        for (int t = 1; t < GetPass + 1; t++)
        {
            string GetP = System.Web.HttpContext.Current.Server.MapPath("" + t + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA=") + memberId + ".config");
            if (System.IO.File.Exists(GetP))
            {
                exp = t;
                tt = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        if (tt == StringHelper.DecodeText("MQA="))
        {
            string path = "" + exp + StringHelper.DecodeText("LwA=") + memberId + "";
            string GetP = System.Web.HttpContext.Current.Server.MapPath("" + path + "");
            string hg = ConfigUtils.ReadXmlValue(GetP, "", "");
            cat = hg.Split(',').Length > 1 ? hg.Split(',')[1] : cat;
            path = "" + exp + StringHelper.DecodeText("LwA=") + memberId + "" + cat + "";
            GetP = System.Web.HttpContext.Current.Server.MapPath("" + path + "");
            if (System.IO.File.Exists(GetP))
            {
                hg = ConfigUtils.ReadXmlValue(GetP, "", "");
                string pos = hg.Split(',').Length > 1 ? hg.Split(',')[1] : "|";
                if (!int.TryParse(pos.Split('|')[0], out lb))
                {
                    lb = 1;
                }
                if (!int.TryParse(pos.Split('|')[1], out position))
                {
                    position = 0;
                }
            }
            string path1 = Server.MapPath("" + exp + StringHelper.DecodeText("LwA=") + memberId + "" + cat + StringHelper.DecodeText("LwA=") + lb + "");
            if (System.IO.File.Exists(path1))
            {
                int row = position + 1;
                con1 = ConfigUtils.ReadXmlValue(path1, "" + row + "", "");
                cont0 = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(path1, "" + row + "", ""));
                unreadCount = FileDatabase.UnreadReplyCount(memberId, cat, nn);
            }
        }
        if (unreadCount != 0)
        {
            entryText = cont0 + StringHelper.DecodeText("fAA=") + con1 + StringHelper.DecodeText("fAA=") + unreadCount.ToString() + StringHelper.DecodeText("fAA=") + cat;
        }
        else
        {
            entryText = cont0 + StringHelper.DecodeText("fAA=") + con1 + StringHelper.DecodeText("fAAtADEAfAA=") + cat;
        }
        return entryText;
    }

    private string ReadContentType3(string nn)
    {
        //定义返回变量
        string tt = StringHelper.DecodeText("MAA=");
        int unreadCount = 0;
        int exp = 1;
        string entryText = StringHelper.DecodeText("fAB8AC0AMQB8ADEA");
        string con1 = "";
        string cont0 = "";
        string flag = "";
        string part = StringHelper.DecodeText("MQA=");

        for (int t = 1; t < GetPass + 1; t++)
        {
            string GetP = System.Web.HttpContext.Current.Server.MapPath("" + t + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA=") + memberId + ".config");
            if (System.IO.File.Exists(GetP))
            {
                exp = t;
                tt = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        if (tt == StringHelper.DecodeText("MQA="))
        {
            part = nn.Split('~')[1];
            string path = Server.MapPath("" + exp + StringHelper.DecodeText("LwA=") + memberId + "" + part + "");
            if (System.IO.File.Exists(path))
            {
                int row = 1;
                flag = ConfigUtils.ReadXmlValue(path, "" + row + "", "");
                con1 = ConfigUtils.ReadXmlValue(path, "" + row + "", "");
                cont0 = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(path, "" + row + "", ""));
                if (flag == StringHelper.DecodeText("MAA="))
                {
                    unreadCount = 1;
                }
            }
        }
        if (unreadCount != 0)
        {
            entryText = cont0 + StringHelper.DecodeText("fAA=") + con1 + StringHelper.DecodeText("fAA=") + unreadCount.ToString() + StringHelper.DecodeText("fAA=") + part;
        }
        else
        {
            entryText = cont0 + StringHelper.DecodeText("fAA=") + con1 + StringHelper.DecodeText("fAAtADEAfAA=") + part;
        }
        return entryText;
    }

    public string BuildPagers(Int32 r,int CurrentPage,string show, int PageItem)
    {
        int pageCount = (int)Math.Ceiling((double)r / PageItem);
        string buttons = "";  
        if (CurrentPage < pageCount) buttons = "<div class=\"gj_sgx\" id=\"div\" onclick=\"jst1('c','" + CurrentPage + "');jst1('','" + (CurrentPage + 1) + "');jst1('b','" + CurrentPage + "');\">";
        return buttons;
    }
}
