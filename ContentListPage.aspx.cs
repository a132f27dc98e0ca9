/*
 * Builds an HTML list of up to 50 entries of one board, shown only to members whose level is at
 * least 60. Page_Load reads the signed-in member and the board parameter, sets the memberId,
 * boardId and directory fields, then calls LoadList. LoadList reads a comma-separated id list from
 * the board's index file and calls BuildItem once per id. BuildItem returns markup for a record,
 * or an empty string when its file is absent. IsUnderBase checks every mapped path, and the joined
 * markup goes into Label1.
 */
using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class ContentListPage : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    string memberLevel = StringHelper.DecodeText("MAA=");
    string memberId = "";
    string boardId = "";//目录
    string directory = "";//目录
    /// <summary>
    /// Set by LoadList before its loop; BuildItem reads it to choose the alternate markup branch.
    /// </summary>
    int recordCount = 1;
    //记录每页
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // The member string is split on '|' into id, name and level; fewer than three parts,
            // or a level that is not an integer, throws and falls to the catch, which writes a
            // sign-in prompt.
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
            // Members below level 60 stop here and get no list.
            if (System.Convert.ToInt32(signedInLevel) < 60)
            {
                Response.Write("");
                return;
            }
        }
        catch
        {
            string prompt = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(prompt);
            return;
        }
        if (Request.QueryString[""] != null)
        {
            boardId = Request.QueryString[""].ToString();
            boardId = GjService.GJ_Helper.EncodeHtml(boardId);
            // The board's folder under /bbs/txt/ is the board value with "0" appended, e.g. board
            // "12" gives folder "120".
            directory = boardId + "0";
        }
        else
        {
            Response.Write("");
            return;
        }
        LoadList();
    }
    private void LoadList()
    {
        string path=Server.MapPath("/bbs/txt/" + directory + "/213.txt");
        // The index file is read only when its mapped path stays inside /bbs/txt/.
        if (!IsUnderBase(path))
        {
            Label1.Text = "";
            return;
        }
        //读取记录总数
        string records=ConfigUtils.ReadXmlValue(path, "sj", "jl");
        // Example: "a,,b" gives 3 entries, and the empty middle one is skipped below; longer lists
        // are cut to their first 50.
        recordCount = records.Split(',').Length;
        if (recordCount > 50) { recordCount = 50; }
        string html = "";
        for (int i = 0; i < recordCount; i++)
        {
            string recordId = records.Split(',')[i] ;
            if (recordId != "")
            {
                string item = BuildItem(recordId, i);
                if (item != "")
                {
                    html = html + item;
                }
            }
        }
        // When no record produced markup, the label is set to a fixed text instead of the joined
        // items.
        if (html == "")
        {
            Label1.Text = "";
        }
        else
        {  Label1.Text = html;
        }
    }
    private bool IsUnderBase(string path)
    {
        // GetFullPath resolves any ".." segments, so the prefix test compares real locations; the
        // added trailing separator keeps a sibling folder such as "txt2" from passing as "txt".
        string root = System.IO.Path.GetFullPath(Server.MapPath("/bbs/txt/"));
        if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
        {
            root += System.IO.Path.DirectorySeparatorChar;
        }
        string full = System.IO.Path.GetFullPath(path);
        // Case is ignored in the comparison.
        return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
    private string BuildItem(string recordId,int index)
    {
        string html = "";
        string found=StringHelper.DecodeText("MAA=");
        string recordFile = Server.MapPath("/bbs/txt/" + directory + "/" + recordId + StringHelper.DecodeText("LwA=") + recordId + ".txt");
        // found keeps its initial marker unless the file exists inside the base folder, and in
        // that case the method returns an empty string, which LoadList skips.
        if (IsUnderBase(recordFile) && System.IO.File.Exists(recordFile))
        {
            found = StringHelper.DecodeText("MQA=");
        }
        if(found==StringHelper.DecodeText("MQA="))
        {
            string content = ConfigUtils.ReadXmlValue(recordFile, "sj", "jl");
            html = html + "<div style='line-height: 160%; background:url(img/bg/liu2.jpg);'> " + recordId + StringHelper.DecodeText("IgA+AA==");
            // The item at position recordCount - 3 uses a different markup string; e.g. with 10
            // items that is index 7. Both branches insert the URL-decoded content twice and a link
            // to the record id.
            if (index == recordCount - 3)
            {
                html = html + recordId + StringHelper.DecodeText("YQAiACAAcwB0AHkAbABlAD0AIgBjAHUAcgBzAG8AcgA6AHAAbwBpAG4AdABlAHIAOwAiACAAbwBuAGMAbABpAGMAawA9ACIAYwBoAGUAYwBrAGYAbwByAG0AKAAnAA==") + recordId + "','" + boardId + "','" + recordId + "','" + recordId + "','" + UrlTextCodec.UrlDecodeText(content) + "','" + recordId + StringHelper.DecodeText("YQAnACkAOwAiACAAIABzAHQAeQBsAGUAPQAiAGMAdQByAHMAbwByADoAaABhAG4AZAA7AGIAYQBjAGsAZwByAG8AdQBuAGQAOgB1AHIAbAAoAGkAbQBnAC8AcwB4AC4AZwBpAGYAKQAgAG4AbwAtAHIAZQBwAGUAYQB0ADsAIgA+ACAADf88AGkAbQBnACAAcwByAGMAPQAnAGkAbQBnAC8AdABiAC4AZwBpAGYAJwAgAGIAbwByAGQAZQByAD0AMAA+ACAA") + UrlTextCodec.UrlDecodeText(content) + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                html = html + " <a href='" + recordId + "'>回复</a> ";
            }
            else
            {
                html = html + recordId + StringHelper.DecodeText("YQAiACAAcwB0AHkAbABlAD0AIgBjAHUAcgBzAG8AcgA6AHAAbwBpAG4AdABlAHIAOwAiACAAbwBuAGMAbABpAGMAawA9ACIAYwBoAGUAYwBrAGYAbwByAG0AKAAnAA==") + recordId + "','" + boardId + "','" + recordId + "','" + recordId + "','" + UrlTextCodec.UrlDecodeText(content) + "','" + recordId + StringHelper.DecodeText("YQAnACkAOwAiACAAIABzAHQAeQBsAGUAPQAiAGMAdQByAHMAbwByADoAaABhAG4AZAA7AGIAYQBjAGsAZwByAG8AdQBuAGQAOgB1AHIAbAAoAGkAbQBnAC8AcwB4AC4AZwBpAGYAKQAgAHIAZQBwAGUAYQB0AC0AeQA7ACIAPgAgAA3/PABpAG0AZwAgAHMAcgBjAD0AJwBpAG0AZwAvAHQAYgAuAGcAaQBmACcAIABiAG8AcgBkAGUAcgA9ADAAPgAgAA==") + UrlTextCodec.UrlDecodeText(content) + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                html = html + " <a href='" + recordId + "'>回复</a> ";
            }
            // The same closing string ends every item, whichever branch built it.
            html += StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
        }
        return html;
    }
}
