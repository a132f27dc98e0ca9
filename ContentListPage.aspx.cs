using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class ContentListPage : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    string memberLevel = StringHelper.DecodeText("MAA=");
    string memberId = "";
    string hb = "";//目录
    string directory = "";//目录
    int recordCount = 1;
    //记录每页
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
            if (System.Convert.ToInt32(signedInLevel) < 60)
            {
                Response.Write("");
                return;
            }
        }
        catch
        {
            string r = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(r);
            return;
        }
        if (Request.QueryString[""] != null)
        {
            hb = Request.QueryString[""].ToString();
            hb = GjService.GJ_Helper.EncodeHtml(hb);
            directory = hb + "0";
        }
        else
        {
            Response.Write("");
            return;
        }
        LoadList();
    }
    private void LoadList()
    {
        string path=Server.MapPath("/bbs/txt/" + directory + "/213.txt");
        if (!IsUnderBase(path))
        {
            Label1.Text = "";
            return;
        }
        //读取记录总数
        string jl=ConfigUtils.ReadXmlValue(path, "sj", "jl");
        recordCount = jl.Split(',').Length;
        if (recordCount > 50) { recordCount = 50; }
        string ljz = "";
        for (int i = 0; i < recordCount; i++)
        {
            string gid = jl.Split(',')[i] ;
            if (gid != "")
            {
                string s = BuildItem(gid, i);
                if (s != "")
                {
                    ljz = ljz + s;
                }
            }
        }
        if (ljz == "")
        {
            Label1.Text = "";
        }
        else
        {  Label1.Text = ljz;
        }
    }
    private bool IsUnderBase(string path)
    {
        string root = System.IO.Path.GetFullPath(Server.MapPath("/bbs/txt/"));
        if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
        {
            root += System.IO.Path.DirectorySeparatorChar;
        }
        string full = System.IO.Path.GetFullPath(path);
        return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
    private string BuildItem(string gid,int i)
    {
        string ljz = "";
        string jl=StringHelper.DecodeText("MAA=");
        string shuj = Server.MapPath("/bbs/txt/" + directory + "/" + gid + StringHelper.DecodeText("LwA=") + gid + ".txt");
        if (IsUnderBase(shuj) && System.IO.File.Exists(shuj))
        {
            jl = StringHelper.DecodeText("MQA=");
        }
        if(jl==StringHelper.DecodeText("MQA="))
        {
            string cs = "";
            string nr = "";
            cs = gid;
            nr = ConfigUtils.ReadXmlValue(shuj, "sj", "jl");
            ljz = ljz + "<div style='line-height: 160%; background:url(img/bg/liu2.jpg);'> " + cs + StringHelper.DecodeText("IgA+AA==");
            if (i == recordCount - 3)
            {
                ljz = ljz + cs + StringHelper.DecodeText("YQAiACAAcwB0AHkAbABlAD0AIgBjAHUAcgBzAG8AcgA6AHAAbwBpAG4AdABlAHIAOwAiACAAbwBuAGMAbABpAGMAawA9ACIAYwBoAGUAYwBrAGYAbwByAG0AKAAnAA==") + cs + "','" + hb + "','" + cs + "','" + cs + "','" + UrlTextCodec.UrlDecodeText(nr) + "','" + cs + StringHelper.DecodeText("YQAnACkAOwAiACAAIABzAHQAeQBsAGUAPQAiAGMAdQByAHMAbwByADoAaABhAG4AZAA7AGIAYQBjAGsAZwByAG8AdQBuAGQAOgB1AHIAbAAoAGkAbQBnAC8AcwB4AC4AZwBpAGYAKQAgAG4AbwAtAHIAZQBwAGUAYQB0ADsAIgA+ACAADf88AGkAbQBnACAAcwByAGMAPQAnAGkAbQBnAC8AdABiAC4AZwBpAGYAJwAgAGIAbwByAGQAZQByAD0AMAA+ACAA") + UrlTextCodec.UrlDecodeText(nr) + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                ljz = ljz + " <a href='" + cs + "'>回复</a> ";
            }
            else
            {
                ljz = ljz + cs + StringHelper.DecodeText("YQAiACAAcwB0AHkAbABlAD0AIgBjAHUAcgBzAG8AcgA6AHAAbwBpAG4AdABlAHIAOwAiACAAbwBuAGMAbABpAGMAawA9ACIAYwBoAGUAYwBrAGYAbwByAG0AKAAnAA==") + cs + "','" + hb + "','" + cs + "','" + cs + "','" + UrlTextCodec.UrlDecodeText(nr) + "','" + cs + StringHelper.DecodeText("YQAnACkAOwAiACAAIABzAHQAeQBsAGUAPQAiAGMAdQByAHMAbwByADoAaABhAG4AZAA7AGIAYQBjAGsAZwByAG8AdQBuAGQAOgB1AHIAbAAoAGkAbQBnAC8AcwB4AC4AZwBpAGYAKQAgAHIAZQBwAGUAYQB0AC0AeQA7ACIAPgAgAA3/PABpAG0AZwAgAHMAcgBjAD0AJwBpAG0AZwAvAHQAYgAuAGcAaQBmACcAIABiAG8AcgBkAGUAcgA9ADAAPgAgAA==") + UrlTextCodec.UrlDecodeText(nr) + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                ljz = ljz + " <a href='" + cs + "'>回复</a> ";
            }
            ljz += StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
        }
        return ljz;
    }
}
