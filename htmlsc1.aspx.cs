/*
 * Checks that the signed-in member's level is at least 60 and that the member has the "html"
 * module permission, then builds the home page from a template and writes it out. The member
 * string is split on '|' into id, name and level. If the split or the level conversion throws, the
 * user gets the sign-in prompt. A low level, a missing permission, a successful write and a failed
 * write all send an empty response, so the client cannot tell them apart.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;

public partial class admin2_htmlsc1 : System.Web.UI.Page
{
    string member = "0";
    string out1 = "";
    string memberId = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // The member string must hold at least three '|'-separated parts with a numeric third
            // part, or the catch below handles it.
            member = GjService.GJ_Helper.CurrentMember();
            string signedInId = member.Split('|')[0];
            string signedInName = member.Split('|')[1];
            string signedInLevel = member.Split('|')[2];
            memberId = signedInId;
            if (Convert.ToInt32(signedInLevel) < 60)
            {
                HttpContext.Current.Response.Write("");
                return;
            }
        }
        catch
        {
            string errstr = GjService.GJ_Helper.SignInPrompt("3");
            HttpContext.Current.Response.Write(errstr);
            return;
        }

        if (GjService.GJ_Helper.ModulePermission(memberId, "html", 1) != "1")
        {
            HttpContext.Current.Response.Write("");
            return;
        }        
        GenerateHomePage();
    }

    private void GenerateHomePage()
    {
        out1 = HtmlBuilder.ReadTemplate("0", "0", "0", "");
        out1 = HtmlBuilder.FillTemplate(out1, "", "", "", "", "", "", "");

        try
        {
            HtmlBuilder.WriteHomePage(out1);
            HttpContext.Current.Response.Write("");
        }
        catch
        {
            HttpContext.Current.Response.Write("");
        }
    }
}
