/*
 * Builds per-member link text for a page from files stored on disk. Page_Load reads the signed-in
 * member as a pipe-delimited record and keeps its id and level; if that fails it writes a sign-in
 * prompt and stops. It then asks for a shard count, and LoadSegments looks for the member's folder
 * in shards 1 to that count. From XML values in that folder it fills PageHeader and the eight
 * public Segment fields, each stamped with StartTime.
 */
using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class SitePage : System.Web.UI.Page
{
    /// <summary>
    /// Starts as a decoded default, then holds the whole member record, and finally only its third
    /// field.
    /// </summary>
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
    /// <summary>
    /// Defaults to 1, so if ShardCount throws, LoadSegments still checks shard 1.
    /// </summary>
    private int siteCount = 1;
    /// <summary>
    /// Captured once when the page object is built, so every link generated in one request carries
    /// the same value.
    /// </summary>
    public string StartTime = System.DateTime.Now.ToString();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Any failure here, including a record with fewer than three pipe-separated fields, counts
        // as not signed in: the prompt is written and segments are never loaded.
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
            string prompt = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MAA="));
            Response.Write(prompt);
            return;
        }
        try
        {
            // A failure is swallowed and leaves siteCount at its default.
            siteCount = GjService.FileDatabase.ShardCount();
        }
        catch
        {
        }
        LoadSegments();
    }
    private void LoadSegments()
    {
        int shard = 1;
        string found = StringHelper.DecodeText("MAA=");
        // Checks shards 1 to siteCount inclusive and keeps the first one holding the member's
        // folder; for example, with siteCount 3 and folders in shards 2 and 3, shard 2 is used.
        for (int i = 1; i < siteCount + 1; i++)
        {
            string memberFolder = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + i + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA="));
            if (System.IO.Directory.Exists(memberFolder))
            {
                shard = i;
                found = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        // If no shard holds the folder, found keeps its initial value and the header and all
        // segments stay empty strings.
        if (found == StringHelper.DecodeText("MQA="))
        {
            string stateFile = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + shard + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));
            string state = ConfigUtils.ReadXmlValue(stateFile, StringHelper.DecodeText(""), StringHelper.DecodeText("egB0AA=="));
            if (state == StringHelper.DecodeText("MQA="))
            {
                PageHeader = StringHelper.DecodeText("PABhACAAaAByAGUAZgA9ACIAcwB0AGQALgBhAHMAcAB4AD8AaQBkAD0A") + memberId + StringHelper.DecodeText("") + StartTime + StringHelper.DecodeText("") + memberId + StringHelper.DecodeText("") + StartTime + StringHelper.DecodeText("");
            }
            else
            {
                // When the first state value does not match, a second XML file under the member
                // folder decides which header is used.
                string configFile = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + shard + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText(""));
                string enabled = ConfigUtils.ReadXmlValue(configFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                if (enabled == StringHelper.DecodeText("MQA="))
                {
                    PageHeader = StringHelper.DecodeText("");
                }
                else
                {
                    PageHeader = StringHelper.DecodeText("");
                }
            }
            string segments = "";
            // Runs j from 1 to 8, reading one file per segment and appending either a link
            // fragment or a bare fragment to segments.
            for (int j = 1; j < 9; j++)
            {
                string segmentFile = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + shard + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("") + j + StringHelper.DecodeText(""));
                string segmentState = ConfigUtils.ReadXmlValue(segmentFile, StringHelper.DecodeText(""), StringHelper.DecodeText("egB0AA=="));
                if (segmentState == StringHelper.DecodeText("MQA="))
                {
                    segments = segments + StringHelper.DecodeText("fAA8AGEAIABoAHIAZQBmAD0AIgBzAHQAZAAuAGEAcwBwAHgAPwBnAG8AbwA9AA==") + memberId + StringHelper.DecodeText("") + j + StringHelper.DecodeText("JgBzAGoAPQA=") + StartTime + StringHelper.DecodeText("") + memberId + StringHelper.DecodeText("") + j + StringHelper.DecodeText("JgBzAGoAPQA=") + StartTime + StringHelper.DecodeText("");
                }
                else
                {
                    segments = segments + StringHelper.DecodeText("fAA=");
                }
            }
            // Reading indexes 1 to 8 requires the combined string to split into at least nine
            // pieces; otherwise the indexing throws, and nothing in LoadSegments catches it.
            Segment1 = segments.Split('|')[1];
            Segment2 = segments.Split('|')[2];
            Segment3 = segments.Split('|')[3];
            Segment4 = segments.Split('|')[4];
            Segment5 = segments.Split('|')[5];
            Segment6 = segments.Split('|')[6];
            Segment7 = segments.Split('|')[7];
            Segment8 = segments.Split('|')[8];
        }
    }
    //辅助过程-传回账号:
    public string GetSiteId()
    {
        // Gives the id stored by Page_Load, which stays empty if sign-in failed.
        return memberId;
    }
}
