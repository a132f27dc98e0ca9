using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class ConfigPage : System.Web.UI.Page
{
    private string configValue = StringHelper.DecodeText("MAA=");
    protected control_dhdb Database;
    private string siteId = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            configValue = GjService.GJ_Helper.CurrentMember();
            string gjtype = configValue.Split('|')[0].ToString();
            string gjid = configValue.Split('|')[1].ToString();
            string gjvalue4 = configValue.Split('|')[2].ToString();
            siteId = gjtype;
            configValue = gjvalue4;
        }
        catch
        {
            string sys_str = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MAA="));
            Response.Write(sys_str);
        }
    }
}
