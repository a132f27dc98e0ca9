/*
 * Writes a script block into Labeljs for the signed-in member, built around a value read from that
 * member's own config file. Page_Load writes a sign-in prompt and stops when no usable member
 * string is available. On the first, non-postback request it reads the shard count and calls
 * WriteScript with the member id. WriteScript probes shards 1 to shardCount and uses the first
 * config file it finds.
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
using System.IO;
using GjService;

public class ScriptPage : System.Web.UI.Page, IRequiresSessionState
{
    protected control_dhdb DbPanel;

    protected System.Web.UI.WebControls.Label Labeljs;
    private string memberLevel = StringHelper.DecodeText("MAA=");
    private string memberId = "";
    private int shardCount = 1;
    /// <summary>
    /// Overwritten only when WriteScript finds the config file; otherwise it keeps this initial
    /// marker and is not used.
    /// </summary>
    private string version = StringHelper.DecodeText("MAA=");
    public ScriptPage()
    {
    }
   
    protected void Page_Load(object sender, System.EventArgs e)
    {
        try
        {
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
            // Reached when CurrentMember throws or its string has fewer than three '|' parts; the
            // prompt is written to the response and loading stops here.
            string strxerr = GJ_Helper.SignInPrompt(StringHelper.DecodeText("MAA="));
            Response.Write(strxerr);
            return;
        }
      
        // Postbacks skip the lookup, so Labeljs then keeps whatever its view state restores.
        if (!this.Page.IsPostBack)
        {
            try
            {
                shardCount = FileDatabase.ShardCount();
            }
            catch
            {

            }
            WriteScript(memberId);
        }
    }
    private void WriteScript(string id)
    {
        string strhtml = "";
        string found = StringHelper.DecodeText("MAA=");
        // With shardCount 2, shards 1 and 2 are probed and the first existing config wins; found
        // tells the branch below whether version was read.
        for (int i = 1; i < shardCount + 1; i++)
        {
            string configPath = Server.MapPath(StringHelper.DecodeText("") + i + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText(""));
            if (File.Exists(configPath))
            {
                version = ConfigUtils.ReadXmlValue(configPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                found = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        if (found == StringHelper.DecodeText("MQA="))
        {
            strhtml = strhtml + StringHelper.DecodeText("");
            strhtml = strhtml + StringHelper.DecodeText("") + version + StringHelper.DecodeText("JwApAHsAZQAuAGMAaABlAGMAawBlAGQAPQB0AHIAdQBlADsAfQB9AA==");
            Labeljs.Text = StringHelper.DecodeText("PABzAGMAcgBpAHAAdAAgAGwAYQBuAGcAdQBhAGcAZQA9ACIASgBhAHYAYQBTAGMAcgBpAHAAdAAiACAAdAB5AHAAZQA9ACIAdABlAHgAdAAvAEoAYQB2AGEAUwBjAHIAaQBwAHQAIgA+AA==") + strhtml + StringHelper.DecodeText("PAAvAHMAYwByAGkAcAB0AD4A");
        }
        else
        {
            Labeljs.Text = StringHelper.DecodeText("");
        }
    }
   
    /// <summary>
    /// Returns the member id captured in Page_Load; it is empty before Page_Load has run.
    /// </summary>
    public string GetPageId()
    {
        string pageId = memberId;
        return pageId;
    }
}
