using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class admin2_o2z : System.Web.UI.Page
{
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    string userInfo = StringHelper.DecodeText("MAA=");
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            userInfo = GjService.GJ_Helper.CurrentMember();
            string userid = userInfo.Split('|')[0].ToString();
            string qxzw = userInfo.Split('|')[1].ToString();
            string level = userInfo.Split('|')[2].ToString();
            if (Convert.ToInt32(level) < 60)
            {
                Response.Write(""); return;
            }
        }
        catch
        {
            string loginPage = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(loginPage);
        }
    }
}
