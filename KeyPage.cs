/*
 * Page base class that reads the signed-in member on load and keeps that member's id and level for
 * the page.
 */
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
    private string memberLevel = StringHelper.DecodeText("MAA=");
    private string memberId = "";
    public KeyPage()
    {
    }
    protected void Page_Load(object sender, System.EventArgs e)
    {
        try
        {
            // CurrentMember returns an empty string when nobody is signed in. Indexing the split
            // parts then throws, and the catch leaves memberLevel empty instead of its initial
            // value, with memberId still empty.
            memberLevel = GJ_Helper.CurrentMember();


            string[] memberParts = memberLevel.Split('|');
            string signedInId = memberParts[0];
            string signedInName = memberParts[1];
            string signedInLevel = memberParts[2];
            memberId = signedInId;
            memberLevel = signedInLevel;


        }
        catch
        {

        }


    }
}
