using System;
using FileStore;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using GjService;

public class KeyPage : System.Web.UI.Page, IRequiresSessionState
{
    protected control_dhdb DbPanel;
    private string gjCode = StringHelper.DecodeText("MAA=");
    private string xtid = "";
    public KeyPage()
    {
    }
    protected void Page_Load(object sender, System.EventArgs e)
    {
        try
        {
            gjCode = GJ_Helper.CurrentMember();


            string[] gjParts = gjCode.Split('|');
            string GJ = gjParts[0].ToString();
            string GJ1 = gjParts[1].ToString();
            string GJ2 = gjParts[2].ToString();
            xtid = GJ;
            gjCode = GJ2;


        }
        catch
        {

        }


    }
}
