/*
 * Renders one page of an item as HTML into Label1, for a request whose query string names both the
 * item and a page number. Page_Load first records the signed-in member's id and level and the
 * shard count. It then passes the item id and a normalized page number to ShowPage. ShowPage finds
 * the first shard folder that holds the item's config file and reads the page file from that same
 * shard. From the page's flag and the member's level it either builds the markup or falls back to
 * fixed text. IsItemName must accept the id before any shard is searched.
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

public class ReportPage : System.Web.UI.Page, IRequiresSessionState
{
    protected control_dhzj ZjPanel;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.TextBox TextBox1;
    protected control_dhdb DbPanel;
 
  
    protected System.Web.UI.WebControls.Label Labeljs;
    /// <summary>
    /// Briefly holds the whole CurrentMember result, then only its third '|'-separated part;
    /// ShowPage compares this level against a fixed value to force rendering.
    /// </summary>
    private string memberLevel = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// First '|'-separated part of the member string; it stays empty when that string cannot be
    /// split into three parts.
    /// </summary>
    private string memberId = "";
    /// <summary>
    /// Number of shard folders ShowPage probes, numbered 1 to shardCount inclusive; it stays 1 when
    /// FileDatabase.ShardCount throws, so then only shard 1 is searched.
    /// </summary>
    private int shardCount = 1;
    /// <summary>
    /// Raw query-string values, kept as sent; ItemId is passed to ShowPage as is, while the page
    /// number passed on is re-formatted from the parsed integer.
    /// </summary>
    public string PageNumberText = "";
    public string ItemId = "";
    public ReportPage()
    {
    }
    protected void Page_Load(object sender, System.EventArgs e)
    {
        try
        {
            memberLevel = GJ_Helper.CurrentMember();


            // If the member string has fewer than three parts, indexing throws before memberId and
            // memberLevel are reassigned, and the empty catch leaves memberLevel holding the
            // unsplit string and memberId empty.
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
        try
        {
            shardCount = FileDatabase.ShardCount();
        }
        catch
        {

        }
     

        // Both parameters must be present; if either is missing, nothing is looked up and only
        // Labeljs is set.
        if (Request.QueryString[StringHelper.DecodeText("")] != null && Request.QueryString[StringHelper.DecodeText("eABoAA==")] != null)
        {
            ItemId = Request.QueryString[StringHelper.DecodeText("")].ToString();
            PageNumberText = Request.QueryString[StringHelper.DecodeText("eABoAA==")].ToString();

            int pageNumber=1;
            // TryParse writes 0 on failure, hence the reset; " 12 " parses to 12 and is passed on
            // as "12", while "0" or "-3" parse successfully and go through unchanged.
            if (Int32.TryParse(PageNumberText, out pageNumber) == false)
            {
                pageNumber = 1;
            } 
            ShowPage(ItemId,pageNumber.ToString());
        }
        else
        {
            Labeljs.Text =StringHelper.DecodeText("");
        }
    }
    /// <summary>
    /// found and num carry the result of the shard search into the page-file step, and cjddss, read
    /// from the page file, decides whether sf is built at all.
    /// </summary>
    private void ShowPage(string itemId, string pageNumber)
    {
        string found = StringHelper.DecodeText("MAA=");
        int num=1;
        string sf = "";


        string itemTitle = itemId;
        // Keeps its default marker unless a found item config overwrites it; it is only consulted
        // when the image config test below does not match.
        string fdb_fscj = StringHelper.DecodeText("MQA=");
        int i = 1;
        // IsItemName depends only on itemId, so a rejected id skips the loop entirely and found
        // keeps its initial marker; with shardCount 3 the probes are shards 1, 2 and 3, stopping
        // at the first config file that exists.
        for (; IsItemName(itemId) && i < shardCount + 1; i++)
        {
            string configPath = Server.MapPath(StringHelper.DecodeText("") + i + StringHelper.DecodeText("LwA=") + itemId + StringHelper.DecodeText("LwA=") + itemId + StringHelper.DecodeText(""));
            if (File.Exists(configPath))
            {

                // The first existing config supplies the URL-decoded title and the fdb_fscj
                // setting, and num remembers the shard so the page file is read from the same one.
                itemTitle = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(configPath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
                fdb_fscj = ConfigUtils.ReadXmlValue(configPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                found = StringHelper.DecodeText("MQA=");
                num = i;
                break;
            }
        }
        // An empty title read from the config falls back to the raw id.
        if (itemTitle == "")
        {
            itemTitle = itemId;
        }
        string title = "";
        string nrdate = "";
        string cjddss = StringHelper.DecodeText("MAA=");
        if (found == StringHelper.DecodeText("MQA="))
        {
            // Reached only after a shard hit, so itemId has passed IsItemName; pageNumber is the
            // decimal text of an int produced in Page_Load.
            string pagePath = Server.MapPath(StringHelper.DecodeText("") + num + StringHelper.DecodeText("LwA=") + itemId + StringHelper.DecodeText("") + pageNumber + StringHelper.DecodeText(""));
            // A missing page file leaves title and nrdate empty and cjddss at its initial marker,
            // which is the value the render test below looks for, so the markup is still built,
            // only without page data.
            if (File.Exists(pagePath))
            {
                title = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(pagePath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
                cjddss = ConfigUtils.ReadXmlValue(pagePath, StringHelper.DecodeText(""), StringHelper.DecodeText("egB0AA=="));
               

                nrdate = ConfigUtils.ReadXmlValue(pagePath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                try
                {
                    // Round-trips the stored date through DateTime in the server's current
                    // culture; an unparsable or empty value becomes an empty string instead of
                    // failing the page.
                    nrdate = Convert.ToDateTime(nrdate).ToString();
                }
                catch
                {
                    nrdate = "";
                }
             }
            // Members at this particular level get cjddss set to the rendering marker, so the
            // page's own flag never hides the content from them.
            if(memberLevel==StringHelper.DecodeText("OQA5AA==")){
                cjddss = StringHelper.DecodeText("MAA=");
            }
            string userstr = "";

            // This config sits in the item's folder in the shard found above; when its value
            // matches the marker, userstr embeds the item id and date, otherwise fdb_fscj from the
            // item config picks one of two fixed fragments.
            string imgConfigPath = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + num + StringHelper.DecodeText("LwA=") + itemId + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));
            string fbs_xtsm = ConfigUtils.ReadXmlValue(imgConfigPath,StringHelper.DecodeText(""),StringHelper.DecodeText("egB0AA=="));
            if (fbs_xtsm == StringHelper.DecodeText("MQA="))
            {
                userstr = StringHelper.DecodeText("") + itemId + StringHelper.DecodeText("") + nrdate + StringHelper.DecodeText("IgAgAHcAaQBkAHQAaAA9ACIANAA1AHAAeAAiACAAaABlAGkAZwBoAHQAPQAiADQANQBwAHgAIgAvAD4A");
            }
            else
            {
                if (fdb_fscj == StringHelper.DecodeText("MQA="))
                {
                    userstr = StringHelper.DecodeText("");
                }
                else
                {
                    userstr = StringHelper.DecodeText("");
                }
            }
            // sf is built only when cjddss holds the rendering marker; any other value leaves sf
            // empty and sets Labeljs instead.
            if (cjddss == StringHelper.DecodeText("MAA="))
            {
                sf = sf + StringHelper.DecodeText("PABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AbAB4AHIAMgAiACAAbwBuAE0AbwB1AHMAZQBPAHYAZQByAD0AIgBnAGoAcwBqAGIAagAoACcA") + nrdate + StringHelper.DecodeText("") + itemId + StringHelper.DecodeText("") + itemId + StringHelper.DecodeText("") + itemId + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAIgA+AA==");
                sf = sf + StringHelper.DecodeText("");
              
                // The item id, item title, formatted date and userstr are concatenated straight
                // into the markup, as title is further down.
                sf = sf + StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAZgBsAG8AYQB0ADoAbABlAGYAdAA7ACIAPgA8AGEAIABoAHIAZQBmAD0AIgBsAHkAYgAyAC4AYQBzAHAAeAA/AGkAZAA9AA==") + itemId + StringHelper.DecodeText("IgA+AA==") + itemTitle + StringHelper.DecodeText("") + itemId + StringHelper.DecodeText("IgA+AA==") + FileDatabase.FormatTime(nrdate) + StringHelper.DecodeText("PAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AYwBsAHIAIgA+ADwALwBkAGkAdgA+AA==") +StringHelper.DecodeText("") + itemId + StringHelper.DecodeText("IgA+AA==") + userstr + StringHelper.DecodeText("");
               
                sf = sf +StringHelper.DecodeText("");
                sf = sf +StringHelper.DecodeText("");
                sf = sf +StringHelper.DecodeText("");
                sf = sf +StringHelper.DecodeText("");
                sf = sf + StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAYgBhAGMAawBnAHIAbwB1AG4AZAA6AHUAcgBsACgAaQBtAGcALwBsAHQAMQAuAGcAaQBmACkAIABuAG8ALQByAGUAcABlAGEAdAA7AGYAbABvAGEAdAA6AGwAZQBmAHQAOwAiAD4A");
               
                sf = sf + StringHelper.DecodeText("");
                sf = sf +StringHelper.DecodeText("");
                sf = sf + StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAYgBhAGMAawBnAHIAbwB1AG4AZAA6AHUAcgBsACgAaQBtAGcALwBsAHQANAAuAGcAaQBmACkAIABuAG8ALQByAGUAcABlAGEAdAAgAGIAbwB0AHQAbwBtACAAbABlAGYAdAA7AGYAbABvAGEAdAA6AGwAZQBmAHQAOwAiAD4A");
          
                sf = sf + StringHelper.DecodeText("");
             
                sf = sf + StringHelper.DecodeText("PAB0AGEAYgBsAGUAPgA8AHQAcgA+ADwAdABkACAAdwBpAGQAdABoAD0AIgAyADgAcAB4ACIAPgA8AC8AdABkAD4APAB0AGQAPgA=") + StringHelper.DecodeText("") + itemId + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAbQBhAHIAZwBpAG4ALQByAGkAZwBoAHQAOgA1AHAAeAA7AG0AYQByAGcAaQBuAC0AbABlAGYAdAA6ADAAcAB4ADsAZABpAHMAcABsAGEAeQA6AGIAbABvAGMAawA7AGYAbABvAGEAdAA6AGwAZQBmAHQAOwBiAG8AcgBkAGUAcgA6ADAAcAB4ACAAZABhAHMAaABlAGQAIAAjADAAMAAwADAAZgBmADsAZgBvAG4AdAAtAHMAaQB6AGUAOgAxADQAcAB4ADsAbABpAG4AZQAtAGgAZQBpAGcAaAB0ADoAMgAxAHAAeAA7AHcAaABpAHQAZQAtAHMAcABhAGMAZQA6AG4AbwByAG0AYQBsADsAdwBvAHIAZAAtAHcAcgBhAHAAOgBiAHIAZQBhAGsALQB3AG8AcgBkADsAdwBvAHIAZAAtAGIAcgBlAGEAawA6AGIAcgBlAGEAawAtAGEAbABsADsAIgA+AA==") + title + StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAYwBvAGwAbwByADoAVwBoAGkAdABlADsAIgA+AC4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4A");
              
                sf = sf + StringHelper.DecodeText("PAAvAHQAZAA+ADwAdABkACAAdwBpAGQAdABoAD0AIgA3AHAAeAAiAD4APAAvAHQAZAA+ADwALwB0AHIAPgA8AHQAcgA+ADwAdABkAD4APAAvAHQAZAA+ADwAdABkAD4APAAvAHQAZAA+ADwAdABkAD4APAAvAHQAZAA+ADwALwB0AHIAPgA8AC8AdABhAGIAbABlAD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4APAAvAGQAaQB2AD4AIAA8AC8AZABpAHYAPgA=");
                sf = sf + StringHelper.DecodeText("PAAvAGQAaQB2AD4APABkAGkAdgAgAGMAbABhAHMAcwA9ACIAZwBqAF8AYwBsAHIAIgA+ADwALwBkAGkAdgA+ADwAZABpAHYAIABzAHQAeQBsAGUAPQAiAHcAaQBkAHQAaAA6ADMAMQAwAHAAeAA7ACAAbQBhAHIAZwBpAG4ALQB0AG8AcAA6ADUAcAB4ADsAbQBhAHIAZwBpAG4ALQBiAG8AdAB0AG8AbQA6ADEAMABwAHgAOwBtAGEAcgBnAGkAbgAtAHIAaQBnAGgAdAA6AGEAdQB0AG8AOwBtAGEAcgBnAGkAbgAtAGwAZQBmAHQAOgBhAHUAdABvADsAYgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQA6ADEAcAB4ACAAZABhAHMAaABlAGQAIAAjADAAMAAwADAAZgBmADsAbABpAG4AZQAtAGgAZQBpAGcAaAB0ADoAMgAxAHAAeAA7ACIAIAA+AA==");
              
                sf = sf +StringHelper.DecodeText("");
                sf = sf +StringHelper.DecodeText("");
            }
            else
            {
                Labeljs.Text = StringHelper.DecodeText("");
            }
        }
       
        // sf is blank when the item was found in no shard or when the page flag blocked rendering;
        // either way Label1 gets the fixed fallback markup.
        if (sf.Trim() != "")
        {
            Label1.Text = sf;
        }
        else
        {
            Label1.Text = StringHelper.DecodeText("PABkAGkAdgAgAHMAdAB5AGwAZQA9ACIAbQBhAHIAZwBpAG4ALQB0AG8AcAA6ADMAMABwAHgAOwBtAGEAcgBnAGkAbgAtAGIAbwB0AHQAbwBtADoAMwAwAHAAeAA7AHQAZQB4AHQALQBhAGwAaQBnAG4AOgBjAGUAbgB0AGUAcgA7AGMAbwBsAG8AcgA6AGIAbAB1AGUAOwAiAD4AgmbgZXBlbmMM//eLDXoOVL+L7pU8AC8AZABpAHYAPgA=");
        }
    }
    /// <summary>
    /// Accepts a name only if it is non-empty, does not consist solely of whitespace and dots (so
    /// "." and " .. " fail), and contains no character from Path.GetInvalidFileNameChars, which
    /// includes path separators such as '/', so the id stays a single path segment.
    /// </summary>
    private static bool IsItemName(string name)
    {
        return !string.IsNullOrEmpty(name)
            && name.Trim().Trim('.').Length > 0
            && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }
}
