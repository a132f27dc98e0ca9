using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class SitePage : System.Web.UI.Page
{
    private string memberLevel = StringHelper.DecodeText("MAA=");
    protected control_dhdb Database;
    protected Label Labeljs;
    private string memberId = "";
    public string Segment1 = "";
    public string Segment2 = "";
    public string Segment3 = "";
    public string Segment4 = "";
    public string Segment5 = "";
    public string Segment6 = "";
    public string Segment7 = "";
    public string Segment8 = "";
    public string PageHeader = "";
    private int siteCount = 1;
    public string StartTime = System.DateTime.Now.ToString();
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
        catch
        {
            string sys_str = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MAA="));
            Response.Write(sys_str);
            return;
        }
        try
        {
            siteCount = GjService.FileDatabase.ShardCount();
        }
        catch
        {
        }
        LoadSegments();
    }
    private void LoadSegments()
    {
        int wzpd = 1;
        string fabd = StringHelper.DecodeText("MAA=");
        for (int i = 1; i < siteCount + 1; i++)
        {
            string file1path = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + i + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA="));
            if (System.IO.Directory.Exists(file1path))
            {
                wzpd = i;
                fabd = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        if (fabd == StringHelper.DecodeText("MQA="))
        {
            string wjl = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + wzpd + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));
            string wjdbbs = ConfigUtils.ReadXmlValue(wjl, StringHelper.DecodeText(""), StringHelper.DecodeText("egB0AA=="));
            if (wjdbbs == StringHelper.DecodeText("MQA="))
            {
                PageHeader = StringHelper.DecodeText("PABhACAAaAByAGUAZgA9ACIAcwB0AGQALgBhAHMAcAB4AD8AaQBkAD0A") + memberId + StringHelper.DecodeText("") + StartTime + StringHelper.DecodeText("") + memberId + StringHelper.DecodeText("") + StartTime + StringHelper.DecodeText("");
            }
            else
            {
                string wwq = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + wzpd + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText(""));
                string wwq1 = ConfigUtils.ReadXmlValue(wwq, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                if (wwq1 == StringHelper.DecodeText("MQA="))
                {
                    PageHeader = StringHelper.DecodeText("");
                }
                else
                {
                    PageHeader = StringHelper.DecodeText("");
                }
            }
            string deytext = "";
            for (int j = 1; j < 9; j++)
            {
                string file2path_headerjiedian = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + wzpd + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("") + j + StringHelper.DecodeText(""));
                string validate_file2path = ConfigUtils.ReadXmlValue(file2path_headerjiedian, StringHelper.DecodeText(""), StringHelper.DecodeText("egB0AA=="));
                if (validate_file2path == StringHelper.DecodeText("MQA="))
                {
                    deytext = deytext + StringHelper.DecodeText("fAA8AGEAIABoAHIAZQBmAD0AIgBzAHQAZAAuAGEAcwBwAHgAPwBnAG8AbwA9AA==") + memberId + StringHelper.DecodeText("") + j + StringHelper.DecodeText("JgBzAGoAPQA=") + StartTime + StringHelper.DecodeText("") + memberId + StringHelper.DecodeText("") + j + StringHelper.DecodeText("JgBzAGoAPQA=") + StartTime + StringHelper.DecodeText("");
                }
                else
                {
                    deytext = deytext + StringHelper.DecodeText("fAA=");
                }
            }
            Segment1 = deytext.Split('|')[1];
            Segment2 = deytext.Split('|')[2];
            Segment3 = deytext.Split('|')[3];
            Segment4 = deytext.Split('|')[4];
            Segment5 = deytext.Split('|')[5];
            Segment6 = deytext.Split('|')[6];
            Segment7 = deytext.Split('|')[7];
            Segment8 = deytext.Split('|')[8];
        }
    }
    //辅助过程-传回账号:
    public string GetSiteId()
    {
        return memberId;
    }
}
