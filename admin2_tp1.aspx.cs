/*
 * Renders an administrator page that shows a paged HTML table of entries in Label1. Page_Load
 * checks the signed-in member's level, sets folderCount and reads the requested page number, then
 * calls ShowList, which reads a comma-separated id list from an XML file and passes each non-empty
 * id on the page to BuildRow. BuildRow and BuildPicture each probe numbered folders from 1 to
 * folderCount and use the first one that holds the id. All markup is built by string concatenation
 * from DecodeText and LookupText pieces, and LookupText maps an index onto UnpackText, which
 * slices and shifts one packed constant.
 */
using System;
using FileStore;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using GjService;
using System.IO;

public partial class admin2_tp1 : System.Web.UI.Page
{
    /// <summary>
    /// Rows per page, used by ShowList to turn currentPage into a slice of the id list.
    /// </summary>
    int pageSize = 20;
    /// <summary>
    /// Set from the query string in Page_Load and read by ShowList, so Page_Load must run before
    /// ShowList.
    /// </summary>
    int currentPage = 1;
    /// <summary>
    /// First holds the whole member record from GJ_Helper.CurrentMember, then is overwritten with
    /// only the level part.
    /// </summary>
    string memberLevel = StringHelper.DecodeText("MAA=");

    /// <summary>
    /// Number of numbered folders that BuildRow and BuildPicture probe. It stays 1 if
    /// FileDatabase.ShardCount throws.
    /// </summary>
    int folderCount = 1;

    /// <summary>
    /// Runs the access check, loads folderCount and reads the page number, then renders the list.
    /// Rendering happens only when the check passes.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // The member record is expected as at least three '|'-separated parts: id, name and
            // level.
            memberLevel = GJ_Helper.CurrentMember();
            // A record with fewer than three parts throws IndexOutOfRangeException here or below.
            // A level that is not numeric makes Convert.ToInt32 throw. Both cases land in the
            // catch, which writes the sign-in prompt.
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];
            memberLevel = signedInLevel;
            // Members below level 60 get the text from LookupText(0) and no list. For example,
            // level 50 stops here and level 60 goes on.
            if (Convert.ToInt32(signedInLevel) < 60)
            {
                Response.Write(LookupText(0));
                return;
            }

        }
        catch
        {
            // Any failure while reading the member, including no signed-in member, shows the
            // sign-in prompt and ends the request.
            string prompt = GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(prompt);
            return;
        }
        try
        {
            // Errors are swallowed on purpose, so a failed count leaves folderCount at 1 and only
            // folder 1 is searched.
            folderCount = FileDatabase.ShardCount();
        }
        catch
        { }
        if (Request.QueryString[LookupText(5)] != null)
        {
            string pageText = Request.QueryString[LookupText(5)].ToString();
            // Non-numeric, zero or negative page values fall back to page 1. A page past the end
            // is kept and later yields an empty table.
            if (!int.TryParse(pageText, out currentPage) || currentPage < 1)
            {
                currentPage = 1;
            }
        }
        ShowList(currentPage);

    }
    /// <summary>
    /// Builds the table for currentPage. The start and end indexes come from the field currentPage,
    /// not from the page argument.
    /// </summary>
    void ShowList(int page)
    {
        int i = 1;
        string listName = LookupText(0);

        // The list file path is the virtual path from LookupText(6), then listName, then
        // LookupText(7), mapped to disk by Server.MapPath.
        string listFile = Server.MapPath(LookupText(6) + listName + LookupText(7));
        string entries = ConfigUtils.ReadXmlValue(listFile, LookupText(8), LookupText(0));
        // Splitting an empty value still gives one element, so entryCount is at least 1. The
        // single empty id is then skipped in the loop.
        int entryCount = entries.Split(',').Length;
        i = entryCount;
        int startIndex = 0;
        int endIndex = 0;
        // The slice is [startIndex, endIndex) with endIndex clamped to entryCount. For example,
        // page 3 with 45 ids gives start 40, end 60 clamped to 45, so ids 40 to 44 are shown. Page
        // 4 gives start 60 and end 45, so the loop body never runs.
        startIndex = pageSize * (currentPage - 1);
        endIndex = pageSize * currentPage;
        if (endIndex > i)
        {
            endIndex = i;
        }
        string html = "";
        // These appends write the table opening and the header row before the data rows.
        html += StringHelper.DecodeText("PAB0AGEAYgBsAGUAIAB3AGkAZAB0AGgAPQAiADEAMAAwACUAIgAgAGIAbwByAGQAZQByAD0AIgAwACIAIABjAGUAbABsAHAAYQBkAGQAaQBuAGcAPQAiADQAIgAgAGMAZQBsAGwAcwBwAGEAYwBpAG4AZwA9ACIAMQAiACAAYgBnAGMAbwBsAG8AcgA9ACIAIwBlADIAZQAyAGUAMgAiACAAPgA=");
        html += StringHelper.DecodeText("PAB0AHIAIABzAHQAeQBsAGUAPQAiAGIAYQBjAGsAZwByAG8AdQBuAGQALQBjAG8AbABvAHIAOgAjAGYAMgBmADIAZgAyADsAIgA+AA==");
        html += StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+ACh1N2INVC8A01kNVDwALwB0AGQAPgA8AHQAZAAgAG4AbwB3AHIAYQBwAD0AIgBuAG8AdwByAGEAcAAiAD4A/lZHcgj/PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AYgBsAHUAZQA+AE9cPYUOVIR2/lZHcsVO+3zffqF7BnRYVIxU0VMDXrpO71PlZwt3PAAvAGYAbwBuAHQAPgAJ/zwALwB0AGQAPgA=");
        html += LookupText(21);
        html += StringHelper.DecodeText("IAA8AC8AdAByAD4A");
        // Each id is looked up on its own. Ids that are empty or not found add nothing, so a page
        // can show fewer than pageSize rows.
        for (int z = startIndex; z < endIndex; z++)
        {
            string entryId = entries.Split(',')[z];
            if (entryId != "")
            {
                var row = BuildRow(entryId);
                if (row != "")
                {
                    html += row;
                }
            }
        }
        html += StringHelper.DecodeText("PAAvAHQAYQBiAGwAZQA+AA==");
        // The finished markup goes into Label1.Text as one string.
        Label1.Text = html;
    }
    /// <summary>
    /// Returns one table row for id, or an empty string when no folder from 1 to folderCount
    /// contains the record file for that id.
    /// </summary>
    string BuildRow(string id)
    {
        string row = "";
        string found = StringHelper.DecodeText("MAA=");
        int n = 1;
        string recordFile = Server.MapPath(LookupText(6) + n + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA=") + id + LookupText(7));
        // Folders are probed in ascending order and the first hit wins. If the same id exists in
        // several folders, only the lowest-numbered one is used.
        for (int i = 1; i < folderCount + 1; i++)
        {
            recordFile = Server.MapPath(LookupText(6) + i + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA=") + id + LookupText(7));
            if (File.Exists(recordFile))
            {
                n = i;
                found = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        // found is a text flag. It is set in the loop and compared with the same decoded text, so
        // both places must use the same DecodeText argument.
        if (found == StringHelper.DecodeText("MQA="))
        {
            string path = Server.MapPath(LookupText(6) + n + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA=") + id + LookupText(7));
            string title = id;
            // Three values are read from the record file. Only des goes through ProcessHelperValue
            // (URL-decoding); tp and zhao are inserted as read, and zhao is first mapped by
            // FormatStatus.
            string des = ConfigUtils.ReadXmlValue(path, LookupText(8), LookupText(12));
            string tp = ConfigUtils.ReadXmlValue(path, LookupText(8), LookupText(13));
            string zhao = ConfigUtils.ReadXmlValue(path, LookupText(8), LookupText(14));
            // The row is built from four cells: title with des and tp and the status, the picture
            // block from BuildPicture, and the WrapContent cell.
            row = row + LookupText(15) + title + StringHelper.DecodeText("JwApACAAbwBuAE0AbwB1AHMAZQBPAHUAdAA9AHMAYgB5AGsAKAAnAGQAaQB2AA==") + title + LookupText(16) + title + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAYwB1AHIAcwBvAHIAOgBwAG8AaQBuAHQAZQByADsAIgAgAD4A");
            row = row + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4A") + title + StringHelper.DecodeText("PABiAHIAIAAvAD4A") + ProcessHelperValue(des) + StringHelper.DecodeText("PABiAHIAIAAvAD4A") + tp + StringHelper.DecodeText("PABiAHIAIAAvAD4A") + FormatStatus(zhao, title) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            row = row + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4A") + BuildPicture(title) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            row = row + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwACAAbgBvAHcAcgBhAHAAPQAiAG4AbwB3AHIAYQBwACIAPgA=") + WrapContent(title) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            row += StringHelper.DecodeText("PAAvAHQAcgA+AA==");

        }
        return row;
    }
    /// <summary>
    /// Returns markup for an entry's picture settings. It is empty when no numbered folder has a
    /// directory named after title.
    /// </summary>
    string BuildPicture(string title)
    {
        int n = 1;
        string found = StringHelper.DecodeText("MAA=");
        string html = "";
        // Like BuildRow, this takes the lowest folder number whose directory for title exists.
        for (int i = 1; i < folderCount + 1; i++)
        {
            string folder = Server.MapPath(LookupText(6) + i + StringHelper.DecodeText("LwA=") + title + StringHelper.DecodeText("LwA="));
            if (Directory.Exists(folder))
            {
                n = i;
                found = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        if (found == StringHelper.DecodeText("MQA="))
        {
            html = StringHelper.DecodeText("PAB0AGEAYgBsAGUAPgA8AHQAcgA+AA==");
            string path = Server.MapPath(LookupText(6) + n + StringHelper.DecodeText("LwA=") + title + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));
            // A main config file is read first. Its block is emitted only when its value under the
            // decoded key equals the flag text.
            string state = ConfigUtils.ReadXmlValue(path, LookupText(8), StringHelper.DecodeText("egB0AA=="));
            if (state == StringHelper.DecodeText("MQA="))
            {
                string url = ConfigUtils.ReadXmlValue(path, LookupText(8), LookupText(0));
                string mr = ConfigUtils.ReadXmlValue(path, LookupText(8), StringHelper.DecodeText("cQB4AA=="));
                string img1 = "";
                string img2 = "";
                string style = "";
                // The second flag picks which of the two image toggles gets the hidden-display
                // style, and which status text is shown. Exactly one of img1 and img2 is
                // non-empty.
                if (mr == StringHelper.DecodeText("MQA="))
                {
                    img1 = StringHelper.DecodeText("ZABpAHMAcABsAGEAeQA6AG4AbwBuAGUAOwA=");
                    img2 = "";
                    style = StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AcgBlAGQAPgDyXU9cPYVka/5WPAAvAGYAbwBuAHQAPgA=");
                }
                else
                {
                    img1 = "";
                    img2 = StringHelper.DecodeText("ZABpAHMAcABsAGEAeQA6AG4AbwBuAGUAOwA=");
                    style = StringHelper.DecodeText("tnIBYGNrOF4=");
                }
                // Element ids here are built from a fixed prefix plus title, so titles must be
                // unique on the page for the client-side hooks to address the right elements.
                html = html + StringHelper.DecodeText("PAB0AGQAIABpAGQAPQAiAHMAcABwAA==") + title + StringHelper.DecodeText("dAB4ACIAPgA=");
                html = html + LookupText(34) + title + StringHelper.DecodeText("dAB4ACIAPgA=") + style + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                html = html + StringHelper.DecodeText("PABhACAAaAByAGUAZgA9ACIALgAuAC8AaABkAC8AcwB0AGQALgBhAHMAcAB4AD8AaQBkAD0A") + title + StringHelper.DecodeText("JgBkAHgAPQAxACIAIAB0AGEAcgBnAGUAdAA9ACIAXwBiAGwAYQBuAGsAIgAgAHQAaQB0AGwAZQA9ACIA") + url + LookupText(39) + title + StringHelper.DecodeText("JgBkAHgAPQAyACIAIAB3AGkAZAB0AGgAPQAiADcAMABwAHgAIgAgAGgAZQBpAGcAaAB0AD0AIgA3ADAAcAB4ACIAIABiAG8AcgBkAGUAcgA9ACIAMAAiAC8APgA8AC8AYQA+AA==");
                html = html + LookupText(41) + img1 + StringHelper.DecodeText("IgAgAGkAZAA9ACIAdABwAHAA") + title + StringHelper.DecodeText("dAB4ACIAPgA8AGEAIABoAHIAZQBmAD0AIgBqAGEAdgBhAHMAYwByAGkAcAB0ADoAOwAiACAAbwBuAGMAbABpAGMAawA9ACIAagBzAHMAYwAoACcAdABwADAAMQAnACwAJwA=") + title + LookupText(44);
                html = html + LookupText(45) + img2 + StringHelper.DecodeText("IgAgAGkAZAA9ACIAeABwAHAA") + title + StringHelper.DecodeText("dAB4ACIAPgA8AGEAIABoAHIAZQBmAD0AIgBqAGEAdgBhAHMAYwByAGkAcAB0ADoAOwAiACAAbwBuAGMAbABpAGMAawA9ACIAagBzAHMAYwAoACcAdABwADAAMgAnACwAJwA=") + title + LookupText(48);
                html = html + LookupText(10) + title + LookupText(49);
                html += StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            }
            // Eight more numbered config files, z = 1 to 8, are checked the same way. Their
            // element ids and links carry title followed by z, for example title "a" with z = 3
            // gives the suffix "a3".
            for (int z = 1; z < 9; z++)
            {
                string folder = Server.MapPath(LookupText(6) + n + StringHelper.DecodeText("LwA=") + title + LookupText(12) + z + LookupText(7));
                string meta = ConfigUtils.ReadXmlValue(folder, LookupText(8), StringHelper.DecodeText("egB0AA=="));
                if (meta == StringHelper.DecodeText("MQA="))
                {
                    string url = ConfigUtils.ReadXmlValue(folder, LookupText(8), LookupText(0));
                    string mr = ConfigUtils.ReadXmlValue(folder, LookupText(8), StringHelper.DecodeText("cQB4AA=="));
                    string img1 = "";
                    string img2 = "";
                    string style = "";
                    if (mr == StringHelper.DecodeText("MQA="))
                    {
                        img1 = StringHelper.DecodeText("ZABpAHMAcABsAGEAeQA6AG4AbwBuAGUAOwA=");
                        img2 = "";
                        style = StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AcgBlAGQAPgDyXU9cPYVka/5WPAAvAGYAbwBuAHQAPgA=");
                    }
                    else
                    {
                        img1 = "";
                        img2 = StringHelper.DecodeText("ZABpAHMAcABsAGEAeQA6AG4AbwBuAGUAOwA=");
                        style = StringHelper.DecodeText("tnIBYGNrOF4=");
                    }
                    html = html + StringHelper.DecodeText("PAB0AGQAIABpAGQAPQAiAHMAcABwAA==") + title + z + StringHelper.DecodeText("IgA+AA==");
                    html = html + LookupText(54) + title + z + StringHelper.DecodeText("IgA+AA==") + style + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
                    html = html + StringHelper.DecodeText("PABhACAAaAByAGUAZgA9ACIALgAuAC8AaABkAC8AcwB0AGQALgBhAHMAcAB4AD8AZwBvAG8APQA=") + title + LookupText(55) + z + StringHelper.DecodeText("IgAgAHQAYQByAGcAZQB0AD0AIgBfAGIAbABhAG4AawAiACAAdABpAHQAbABlAD0AIgA=") + url + LookupText(57) + title + LookupText(58) + z + LookupText(59);
                    html = html + LookupText(60) + img1 + StringHelper.DecodeText("IgAgAGkAZAA9ACIAdABwAHAA") + title + z + LookupText(61) + title + StringHelper.DecodeText("fAA=") + z + @"""";
                    html = html + LookupText(60) + img2 + StringHelper.DecodeText("IgAgAGkAZAA9ACIAeABwAHAA") + title + z + LookupText(62) + title + StringHelper.DecodeText("fAA=") + z + @"""";
                    html = html + LookupText(7) + title + StringHelper.DecodeText("fAA=") + z + LookupText(49);
                    html += StringHelper.DecodeText("PAAvAHQAZAA+AA==");
                }
            }
            // The closing piece from LookupText(19) is appended whenever a folder was found, even
            // if no config block was emitted.
            html += LookupText(19);
        }
        return html;
    }

    /// <summary>
    /// Maps status code p to markup that embeds p2 for three specific codes. Any other value,
    /// including an empty one, is returned unchanged.
    /// </summary>
    public string FormatStatus(string p, string p2)
    {
        string s = p;
        if (s == StringHelper.DecodeText("MAA="))
        {
            s = LookupText(19) + p2 + StringHelper.DecodeText("JwA+AG5mGpAodTdiPAAvAGYAbwBuAHQAPgA=");
        }
        else if (s == StringHelper.DecodeText("OQA5AA=="))
        {
            s = LookupText(19) + p2 + LookupText(0);
        }
        else if (s == StringHelper.DecodeText("LQAxAA=="))
        {
            s = LookupText(19) + p2 + StringHelper.DecodeText("JwA+AIF5Ymt7dkaWKHU3YjwALwBmAG8AbgB0AD4A");
        }
        return s;
    }

    /// <summary>
    /// Returns p placed between the pieces from LookupText(19) and LookupText(67).
    /// </summary>
    public string WrapContent(string p)
    {
        string s = @"";
        s = s + LookupText(19) + p + LookupText(67);
        return s;
    }
    /// <summary>
    /// Returns the separator text from GJ_Helper.QuerySeparator as is.
    /// </summary>
    public string GetHelperText()
    {
        return GJ_Helper.QuerySeparator();
    }
    /// <summary>
    /// URL-decodes s through UrlTextCodec so stored description text is shown in readable form.
    /// </summary>
    public string ProcessHelperValue(string s)
    {
        return UrlTextCodec.UrlDecodeText(s);
    }
    /// <summary>
    /// Maps an index to UnpackText with that same index and a per-entry shift value. Indexes
    /// outside 0 to 67 return an empty string.
    /// </summary>
    private string LookupText(int i)
    {
        switch (i)
        {
            case 0: return UnpackText(0,-1);
            case 1: return UnpackText(1,-1);
            case 2: return UnpackText(1,1);
            case 3: return UnpackText(3,81);
            case 4: return UnpackText(4,0);
            case 5: return UnpackText(5,-3);
            case 6: return UnpackText(6,-1);
            case 7: return UnpackText(7,-26);
            case 8: return UnpackText(8,-49);
            case 9: return UnpackText(9,118);
            case 10: return UnpackText(10,-24);
            case 11: return UnpackText(11,-10);
            case 12: return UnpackText(12,-228);
            case 13: return UnpackText(13,-236);
            case 14: return UnpackText(14,-123);
            case 15: return UnpackText(15,-18);
            case 16: return UnpackText(16,-159);
            case 17: return UnpackText(17,-292);
            case 18: return UnpackText(18,-298);
            case 19: return UnpackText(19,111);
            case 20: return UnpackText(20,-202);
            case 21: return UnpackText(21,-22);
            case 22: return UnpackText(22,-213);
            case 23: return UnpackText(23,-250);
            case 24: return UnpackText(24,-282);
            case 25: return UnpackText(25,-236);
            case 26: return UnpackText(26,-107);
            case 27: return UnpackText(27,123);
            case 28: return UnpackText(28,-105);
            case 29: return UnpackText(29,-733);
            case 30: return UnpackText(30,-528);
            case 31: return UnpackText(31,-540);
            case 32: return UnpackText(32,-39);
            case 33: return UnpackText(33,-177);
            case 34: return UnpackText(34,-179);
            case 35: return UnpackText(35,-171);
            case 36: return UnpackText(36,66);
            case 37: return UnpackText(37,-30);
            case 38: return UnpackText(38,-135);
            case 39: return UnpackText(39,-113);
            case 40: return UnpackText(40,-103);
            case 41: return UnpackText(41,10);
            case 42: return UnpackText(42,-187);
            case 43: return UnpackText(43,-98);
            case 44: return UnpackText(44,-107);
            case 45: return UnpackText(45,-37);
            case 46: return UnpackText(46,-103);
            case 47: return UnpackText(47,-109);
            case 48: return UnpackText(48,-88);
            case 49: return UnpackText(49,-29);
            case 50: return UnpackText(50,-20);
            case 51: return UnpackText(51,32);
            case 52: return UnpackText(52,-268);
            case 53: return UnpackText(53,-94);
            case 54: return UnpackText(54,-24);
            case 55: return UnpackText(55,-191);
            case 56: return UnpackText(56,-91);
            case 57: return UnpackText(57,-62);
            case 58: return UnpackText(58,-355);
            case 59: return UnpackText(59,-32);
            case 60: return UnpackText(60,28);
            case 61: return UnpackText(61,-204);
            case 62: return UnpackText(62,-240);
            case 63: return UnpackText(63,135);
            case 64: return UnpackText(64,-179);
            case 65: return UnpackText(65,168);
            case 66: return UnpackText(66,-21);
            case 67: return UnpackText(67,-14);
            default: return "";
        }
    }
    /// <summary>
    /// Packed source for UnpackText. Entry i covers the characters from PackedOffsets[i] up to
    /// PackedOffsets[i + 1].
    /// </summary>
    private const string PackedText = "admin_c27e2d4d53b649f1b1a070ff17a5496f.xml,mlb,index.aspx,999xp0hwqs,webdb,/,xh,url,,miaoshu,tupian,qita,logo,ico,img,_blank,tp,id,.,open,<div,\"show_main\">,<img,style=\",cursor:hand;\",\">,</div>,</,<a,href=\",..,/,database,\",asp,?,.xml,sdir,\",pageurl,pag,size=,/>,<br,/>,<!--,<!--end,<div,align=c,<tr>,<td,newrap=\",data,width=,100%,,border=,0,cellpadding=,4,cellspacing=,bgcolor=,#e2e2e2,width=,70%,valign=,bottom,height=,20,#f2f2f2,color:,</td>,>,<font,color=blue>,</font>,<div,display:none;,\">,http://,/ad/,/ad/,/h/index.aspx,\",\"lianshui<batu<zhili<|zhanzhang<5fan<zixun<|anren<blue<ruoyu<|msn<miao<mm<|:|<18|<free|<xj|qp<qp2<qp3<<的,ahead,..,.col,.html,time,.shtml,.,.,list,_,.,coloumnname,.htm,r,TEXT,htm,heihei,<td>,/thumb/,bak,fb21,htti;,<td>,display:none;,0,9,1,8,-,_,.htmli,title,name,flush,m,running,\"text-decoration:line-through\",</a>,125,-1,100,12,8,50,8,4,-1,-2,\",thumb/鐧藉簳钃濆瓧璇荤珯_";
    /// <summary>
    /// Offsets must be ascending and within PackedText's length, and there must be one more offset
    /// than the highest index used.
    /// </summary>
    private static readonly int[] PackedOffsets = {0,2,4,7,9,11,12,13,14,16,20,25,28,31,34,36,38,43,47,49,56,58,60,63,66,70,74,76,79,82,83,90,91,94,100,107,115,122,128,134,141,149,156,162,171,173,177,181,185,190,196,202,207,209,212,213,214,218,224,227,233,236,240,243,246,248,252,257,262,268,272,277,284,290,296,300,307,311,314,319,321,324,328,331,334,340,346,350,353,356,361,368,375,378,383,394,399,404,407,416,422,430,431,437,441,445,448,452,455,458,462,468,473,478,481,487};
    /// <summary>
    /// Cuts entry i out of PackedText and shifts each character by an amount that depends on its
    /// position k and on s. It throws if i + 1 is not a valid index into PackedOffsets.
    /// </summary>
    private static string UnpackText(int i, int s = 0)
    {
        // n is the shift base: s when positive, otherwise 128. So every zero or negative shift in
        // LookupText behaves the same as -1.
        int o = PackedOffsets[i], l = PackedOffsets[i + 1] - o, n = s > 0 ? s : 128;
        char[] x = PackedText.Substring(o, l).ToCharArray();
        // Position k changes the character by -(k % 4 - 1) * 2^(k % 5). For k = 0 that adds 1, k =
        // 1 adds 0, k = 2 subtracts 4, k = 3 subtracts 16 and k = 4 adds 16. Then 256 - n is added
        // and the result is masked to 0-255, so output characters never exceed code 255.
        for (int k = 0; k < l; k++) x[k] = (char)((x[k] - (k % 4 - 1) * (int)Math.Pow(2, k % 5) + 256 - n) & 255);
        return new string(x);
    }

   
}
