using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class SitePage : System.Web.UI.Page
{
    private string configValue = StringHelper.DecodeText("MAA=");
    protected control_dhdb Database;
    protected Label Labeljs;
    private string siteId = "";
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
            configValue = GjService.GJ_Helper.CurrentMember();
            string gjvalue1 = configValue;
            char[] separator1 = new char[1];
            separator1[0] = '|';
            string gjtype = gjvalue1.Split(separator1)[0].ToString();
            string gjvalue2 = configValue;
            char[] separator2 = new char[1];
            separator2[0] = '|';
            string gjid = gjvalue2.Split(separator2)[1].ToString();
            string gjvalue3 = configValue;
            char[] separator3 = new char[1];
            separator3[0] = '|';
            string gjvalue4 = gjvalue3.Split(separator3)[2].ToString();
            siteId = gjtype;
            configValue = gjvalue4;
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
            string file1path = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + i + StringHelper.DecodeText("LwA=") + siteId + StringHelper.DecodeText("LwA="));
            if (System.IO.Directory.Exists(file1path))
            {
                wzpd = i;
                fabd = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        if (fabd == StringHelper.DecodeText("MQA="))
        {
            string wjl = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + wzpd + StringHelper.DecodeText("LwA=") + siteId + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));
            string wjdbbs = ConfigUtils.ReadXmlValue(wjl, StringHelper.DecodeText(""), StringHelper.DecodeText("egB0AA=="));
            if (wjdbbs == StringHelper.DecodeText("MQA="))
            {
                PageHeader = StringHelper.DecodeText("PABhACAAaAByAGUAZgA9ACIAcwB0AGQALgBhAHMAcAB4AD8AaQBkAD0A") + siteId + StringHelper.DecodeText("") + StartTime + StringHelper.DecodeText("") + siteId + StringHelper.DecodeText("") + StartTime + StringHelper.DecodeText("");
            }
            else
            {
                string wwq = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + wzpd + StringHelper.DecodeText("LwA=") + siteId + StringHelper.DecodeText("LwA=") + siteId + StringHelper.DecodeText(""));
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
                string file2path_headerjiedian = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + wzpd + StringHelper.DecodeText("LwA=") + siteId + StringHelper.DecodeText("") + j + StringHelper.DecodeText(""));
                string validate_file2path = ConfigUtils.ReadXmlValue(file2path_headerjiedian, StringHelper.DecodeText(""), StringHelper.DecodeText("egB0AA=="));
                if (validate_file2path == StringHelper.DecodeText("MQA="))
                {
                    deytext = deytext + StringHelper.DecodeText("fAA8AGEAIABoAHIAZQBmAD0AIgBzAHQAZAAuAGEAcwBwAHgAPwBnAG8AbwA9AA==") + siteId + StringHelper.DecodeText("") + j + StringHelper.DecodeText("JgBzAGoAPQA=") + StartTime + StringHelper.DecodeText("") + siteId + StringHelper.DecodeText("") + j + StringHelper.DecodeText("JgBzAGoAPQA=") + StartTime + StringHelper.DecodeText("");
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
        return siteId;
    }
}
