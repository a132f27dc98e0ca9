/*
 * Resolves the signed-in member on page load, keeping the id and level from the pipe-delimited
 * record. If reading or splitting the record fails, it writes a sign-in prompt. The page does
 * nothing else with the stored values.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class ConfigPage : System.Web.UI.Page
{
    private string memberLevel = StringHelper.DecodeText("MAA=");
    protected control_dhdb Database;
    private string memberId = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // The record must have at least three pipe-separated fields, or the indexing throws
            // and the prompt is written.
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
        }
        catch
        {
            string prompt = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MAA="));
            Response.Write(prompt);
        }
    }
}
