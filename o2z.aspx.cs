/*
 * Checks the signed-in member's pipe-delimited record: levels below 60 get an empty response, 60
 * and above get nothing further, and any failure writes the sign-in prompt.
 */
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

    string memberLevel = StringHelper.DecodeText("MAA=");
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Field 2 of the record is the level; a missing field or non-numeric value throws into
            // the catch.
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];
            if (Convert.ToInt32(signedInLevel) < 60)
            {
                Response.Write(""); return;
            }
        }
        catch
        {
            // Unlike the level check, this branch has no return, but nothing follows it anyway.
            string loginPage = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(loginPage);
        }
    }
}
