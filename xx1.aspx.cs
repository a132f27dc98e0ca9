/*
 * Builds an admin listing page from XML files on the server, one table row per record id in a list
 * file, with paging, search filtering and filter links. Page_Load checks the signed-in member's
 * level and module permission, copies query-string values into fields, picks a view mode and
 * builds the heading and location text. LoadFieldSettings must run before RenderList, because
 * RenderList and RenderRow read the column lists it fills. RenderRow builds each row and, when a
 * record's file is gone, removes that id from several list files on disk. BuildFilterBar runs last
 * and adds section, year and sort links.
 */
using System;
using FileStore;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

/// <summary>
/// Page class whose methods share their request state through instance fields. Page_Load sets those
/// fields, and every helper reads them, so the helpers only give meaningful output after Page_Load
/// has run.
/// </summary>
public class admin2_xx1 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Set by LoadFieldSettings to the number of entries in the name list, and used only as that
    /// method's loop bound.
    /// </summary>
    private int columnCount;

    /// <summary>
    /// Receives the HTML-encoded module code in Page_Load, so the rendered form carries it back to
    /// the client.
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField hiddenCode;
    /// <summary>
    /// Receives the HTML-encoded section code in Page_Load, alongside hiddenCode.
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField Hidsc;
    /// <summary>
    /// Heading. It shows the section title, the module name, or a keyword/glid caption, depending
    /// on the branch taken in Page_Load.
    /// </summary>
    protected System.Web.UI.WebControls.Label titleLabel;
    protected System.Web.UI.WebControls.Label contentLabel;
    protected System.Web.UI.WebControls.Label summaryLabel;
    /// <summary>
    /// Location text. It shows a breadcrumb with year and sort suffixes, or the HTML-encoded search
    /// text when searchKey is set.
    /// </summary>
    protected System.Web.UI.WebControls.Label infoLabel;
    /// <summary>
    /// Receives the markup returned by BuildFilterBar at the end of Page_Load.
    /// </summary>
    protected System.Web.UI.WebControls.Label pagerLabel;
    /// <summary>
    /// Receives the full table and pager markup accumulated in tableHtml by RenderList.
    /// </summary>
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.Label sizeLabel;
    protected System.Web.UI.HtmlControls.HtmlGenericControl PageInfo;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    //选择每页分页数--默认20条
    private int PageSize = 20;

    //选择当前查看页码
    private int PageIndex = 1;
    /// <summary>
    /// Filled at the end of RenderList and passed to BuildPagers as the base URL for page links.
    /// </summary>
    private string pagerUrl = StringHelper.DecodeText("");
    /// <summary>
    /// Raw search text from the query string; a non-empty value switches Page_Load into search
    /// mode. In search mode RenderList URL-encodes this field in place before matching, so wordd
    /// called after RenderList replaces the encoded form.
    /// </summary>
    private string searchKey = "";

    /// <summary>
    /// Overwritten twice in Page_Load: first with the whole CurrentMember string, then with only
    /// its third '|'-separated part, the level.
    /// </summary>
    private string memberLevel = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// Set from the first '|'-separated part of CurrentMember and passed to the module permission
    /// check.
    /// </summary>
    private string memberId = "";
    /// <summary>
    /// Section path from the query string, with parts separated by '_'. The first part is skipped
    /// when directories are built from it, both in Page_Load and in RenderRow.
    /// </summary>
    private string sectionCode = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// Assigned in Page_Load as sectionCode with its last '_' segment stripped.
    /// </summary>
    private string parentSection = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// HTML-encoded module code. It is the base of nearly every file path and link that the page
    /// builds, and its absence stops the request.
    /// </summary>
    private string urlmk = "";
    private string urlmk_name = "";
    /// <summary>
    /// Directory prefix for the current section. It starts as urlmk plus an encoded suffix, then
    /// gains one entry per section segment after the first. BuildPath, BuildFilterBar and the list
    /// names all derive from it.
    /// </summary>
    private string upname = "";
    /// <summary>
    /// Accumulated with += by RenderList. Page_Load makes exactly one RenderList call per request,
    /// so the table is not repeated.
    /// </summary>
    private string tableHtml = "";
    /// <summary>
    /// Decides which list name Page_Load renders. The sub-section, search and keyword branches each
    /// set it to their own encoded constant; any other value falls through to the default branch.
    /// </summary>
    private string viewMode = StringHelper.DecodeText("MQA=");

    /// <summary>
    /// Numeric form of the first query value. It becomes 1 when that value is missing from parsing
    /// or unparsable, and it selects the label key read from the template file.
    /// </summary>
    private int top_num = 1;
    /// <summary>
    /// Text form of top_num, set only when the raw query value is non-blank. Empty means no such
    /// filter. It is appended to list file names and carried in every link.
    /// </summary>
    public string pageParam = "";
    /// <summary>
    /// Raw sort value from the query string. It is appended to list file names as is, and
    /// HTML-encoded wherever it goes into link markup.
    /// </summary>
    public string sortOrder = "";
    /// <summary>
    /// Module kind read through ReadModuleValue. It is compared with encoded constants to add the
    /// section column, the html column and the extra labels.
    /// </summary>
    public string listKind = StringHelper.DecodeText("MQA=");
    /// <summary>
    /// fieldTitles, fieldNames and fieldTypes are built together by LoadFieldSettings, one entry
    /// per shown column, so entries at the same index after splitting on commas belong to the same
    /// column.
    /// </summary>
    private string fieldTitles = "";
    private string fieldNames = "";
    private string fieldTypes = "";
    /// <summary>
    /// keyword and glid are copied raw from the query string. When both are non-empty they force
    /// keyword view mode, and they are HTML-encoded only where they go into markup.
    /// </summary>
    public string keyword = "";
    public string glid = "";
    /// <summary>
    /// Chooses which list file RenderList reads and which keyword lists RenderRow purges. It also
    /// picks the caption used in keyword mode.
    /// </summary>
    public string keywordType = StringHelper.DecodeText("MQA=");




    static admin2_xx1()
    {
    }
    /// <summary>
    /// Steps run in a fixed order: authentication, query parsing, module and section checks,
    /// location text, view-mode choice, field settings, list rendering, and filter bar. Each failed
    /// check writes a response and returns before anything later runs.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // CurrentMember yields a '|'-separated string: part 0 is the member id and part 2 the
        // level. A missing part or a non-numeric level throws, and the catch below then writes the
        // sign-in prompt instead.
        try
        {
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
            // Members below level 60 get an encoded response and nothing else is built.
            if (System.Convert.ToInt32(signedInLevel) < 60)
            {
                Response.Write(StringHelper.DecodeText("")); return;
            }
        }
        catch
        {
            string message = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(message); return;
        }

        // A value that fails to parse falls back to 1. For example, "abc" gives top_num 1, and
        // because the raw text is non-blank, pageParam becomes "1". A blank value also gives
        // top_num 1 but leaves pageParam empty.
        if (Request.QueryString[StringHelper.DecodeText("eQA=")] != null)
        {
            string topText = Request.QueryString[StringHelper.DecodeText("eQA=")].ToString();
            if (!int.TryParse(topText, out top_num))
            {
                top_num = 1;
            }
            if (Request.QueryString[StringHelper.DecodeText("eQA=")].Trim() != "") { pageParam = top_num.ToString(); }
        }

        if (Request.QueryString[StringHelper.DecodeText("")] != null)
        {
            keyword = Request.QueryString[StringHelper.DecodeText("")].ToString();
        }
        if (Request.QueryString[StringHelper.DecodeText("")] != null)
        {
            glid = Request.QueryString[StringHelper.DecodeText("")].ToString();
        }
        if (Request.QueryString[StringHelper.DecodeText("")] != null)
        {
            keywordType = Request.QueryString[StringHelper.DecodeText("")].ToString();
        }

        if (Request.QueryString[StringHelper.DecodeText("cwBiAA==")] != null)
        {
            sortOrder = Request.QueryString[StringHelper.DecodeText("cwBiAA==")].ToString();
        }
        if (Request.QueryString[StringHelper.DecodeText("awA=")] != null)
        {
            searchKey = Request.QueryString[StringHelper.DecodeText("awA=")].ToString();
        }
        // Page number, with a fallback of 1 when unparsable. A parsed value of zero or below is
        // kept as is and goes straight into RenderList's paging arithmetic.
        if (Request.QueryString[StringHelper.DecodeText("")] != null)
        {
            string pageText = Request.QueryString[StringHelper.DecodeText("")].ToString();
            if (!int.TryParse(pageText, out PageIndex))
            {
                PageIndex = 1;
            }
        }

        // The module code is mandatory: without it the else branch writes an encoded response and
        // stops. It is HTML-encoded before it is stored, shown or used in any path, and then it
        // supplies the module name, the listKind and the start of upname.
        if (Request.QueryString[StringHelper.DecodeText("")] != null)
        {
            urlmk = Request.QueryString[StringHelper.DecodeText("")].ToString();
            urlmk = GjService.GJ_Helper.EncodeHtml(urlmk);
            hiddenCode.Value = urlmk;

            urlmk_name = PageFileStore.ReadModuleName(urlmk);
            listKind = PageFileStore.ReadModuleValue(urlmk);
            upname = urlmk + StringHelper.DecodeText("");

            //检测栏目权限
            if (GjService.GJ_Helper.ModulePermission(memberId, urlmk, 4) != StringHelper.DecodeText("MQA=")) { Response.Write(StringHelper.DecodeText("PABzAGMAcgBpAHAAdAAgAGwAYQBuAGcAdQBhAGcAZQA9ACcASgBhAHYAYQBTAGMAcgBpAHAAdAAnAD4AYQBsAGUAcgB0ACgAJwCxYklrDP+oYFNfTVLgZWRrD2judoR25Wfii+VnC3dDZ1CWDP/3izBSHCAodTdioXsGdCAALQAgAO5POWUdIO5POWWoYIR2Q2dQlg5UjVHViwIwJwApADsAPAAvAHMAYwByAGkAcAB0AD4A")); return; }
        }
        else
        {
            Response.Write(StringHelper.DecodeText("PABzAGMAcgBpAHAAdAAgAGwAYQBuAGcAdQBhAGcAZQA9ACIASgBhAHYAYQBTAGMAcgBpAHAAdAAiAD4AYQBsAGUAcgB0ACgAIgCzjGN93WNHY/1jtVkwIgApADsAPAAvAHMAYwByAGkAcAB0AD4A")); return;
        }

        // The section code is mandatory too, and is HTML-encoded before use. Only codes with more
        // than one '_' segment extend upname, change viewMode and read the title file.
        if (Request.QueryString[StringHelper.DecodeText("")] != null)
        {
            sectionCode = Request.QueryString[StringHelper.DecodeText("")].ToString();
            sectionCode = GjService.GJ_Helper.EncodeHtml(sectionCode);
            Hidsc.Value = sectionCode;

            // For example, "a_b_c" gives aaa = 3. The loop appends "b" and "c" to upname, each
            // followed by a separator, and words1 is "c". The first segment "a" never becomes a
            // directory.
            int aaa = sectionCode.Split('_').Length;
            if (aaa > 1)
            {
                string wordssp = "";
                int ccc = 1;
                for (; ccc < aaa; ccc++)
                {
                    wordssp = wordssp + sectionCode.Split('_')[ccc] + StringHelper.DecodeText("LwA=");
                }
                upname = upname + wordssp;
                viewMode = StringHelper.DecodeText("MAA=");
                string words1 = sectionCode.Split('_')[aaa - 1];

                // string.Replace removes every occurrence of the encoded separator followed by the
                // last segment, not just the trailing one.
                parentSection = sectionCode.Replace(StringHelper.DecodeText("XwA=") + words1, "");

                string titlePath = Server.MapPath(StringHelper.DecodeText("") + upname + StringHelper.DecodeText("LwA=") + words1 + StringHelper.DecodeText(""));
                // The title is shown only when the section's title file exists; otherwise
                // titleLabel keeps whatever it had.
                if (System.IO.File.Exists(titlePath))
                {
                    titleLabel.Text = StringHelper.DecodeText("HCA=") + UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(titlePath, StringHelper.DecodeText(""), "")) + StringHelper.DecodeText("HSA=");
                }
            }
            else
            {
                titleLabel.Text = "" + urlmk_name + "";
            }
            if (listKind != StringHelper.DecodeText("MQA=")) { contentLabel.Text = StringHelper.DecodeText("") + urlmk + StringHelper.DecodeText("JgBzAGMAPQAwACIAPgD7baBS") + urlmk_name + StringHelper.DecodeText("PAAvAGEAPgA8AC8AcwBwAGEAbgA+AA=="); }
            // Only this listKind value fills sizeLabel and summaryLabel. Both carry pageParam and
            // the HTML-encoded sortOrder in their links.
            if (listKind == StringHelper.DecodeText("MgA="))
            {
                sizeLabel.Text = StringHelper.DecodeText("PABJAE0ARwAgAHMAcgBjAD0A¿i4M+FpaoP96WJpaofoOYSe6T9ZnTR2YHAnZxZ937JoEnAxaH5iFnbaYCAAdABhAHIAZwBlAHQAPQBfAGIAbABhAG4AawA+PABzAHAAYQBuAD4A") + pageParam + StringHelper.DecodeText("JgBzAGIAPQA=") + HttpUtility.HtmlEncode(sortOrder) + StringHelper.DecodeText("");
                summaryLabel.Text = StringHelper.DecodeText("") + urlmk + StringHelper.DecodeText("") + urlmk_name + StringHelper.DecodeText("PAAvAGEAPgA8AC8AcwBwAGEAbgA+AA==");
            }
        }
        else
        {
            Response.Write(StringHelper.DecodeText("")); return;
        }

        // Without search text, the location text is built from an encoded prefix, the breadcrumb,
        // an optional year label and a sort suffix. With search text, only the highlighted search
        // term is shown.
        if (searchKey == "")
        {
            string DBWebURL = StringHelper.DecodeText("CP9TX01SCZDpYhr/");
            string sPath = "";

            // Any exception from BuildPath is swallowed here and leaves sPath empty, so an encoded
            // default is shown instead. One case is a upname too short for BuildPath's indexing.
            try { sPath = BuildPath(upname); }
            catch { }
            if (sPath != "")
            {
                DBWebURL = DBWebURL + sPath;
            }
            else
            {
                DBWebURL = DBWebURL + StringHelper.DecodeText("QGIJZw==");
            }

            string TemplateDirectory = Server.MapPath(StringHelper.DecodeText(""));
            // The year label is appended only when the template file exists and pageParam is
            // non-empty. The label is read under a key built around top_num.
            if (System.IO.File.Exists(TemplateDirectory))
            {
                if (pageParam != "")
                {
                    DBWebURL = DBWebURL + StringHelper.DecodeText("DP88AGYAbwBuAHQAIABjAG8AbABvAHIAPQByAGUAZAA+AA==") + UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(TemplateDirectory, StringHelper.DecodeText("") + top_num + StringHelper.DecodeText(""), "")) + StringHelper.DecodeText("PAAvAGYAbwBuAHQAPgA=");
                }
            }

            // There are three outcomes: one suffix for each of the two recognised sort constants,
            // and a third for any other value, including an empty one.
            if (sortOrder == StringHelper.DecodeText("MQA=")) { DBWebURL = DBWebURL + StringHelper.DecodeText("DP9LYjpnCf8="); }
            else if (sortOrder == StringHelper.DecodeText("MAA=")) { DBWebURL = DBWebURL + StringHelper.DecodeText("DP81dRGBCf8="); }
            else { DBWebURL = DBWebURL + StringHelper.DecodeText("Cf8="); }
            infoLabel.Text = DBWebURL;

        }
        else
        {
            infoLabel.Text = StringHelper.DecodeText("HGQifRr/PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AcgBlAGQAPgA=") + HttpUtility.HtmlEncode(searchKey) + StringHelper.DecodeText("PAAvAGYAbwBuAHQAPgA=");
            // Search mode builds list names from urlmk rather than upname, and RenderList filters
            // ids by the search text.
            viewMode = StringHelper.DecodeText("MgA=");
        }



        // Checked after the search branch, so having both keyword and glid overrides search or
        // sub-section mode. Note that & evaluates both comparisons.
        if (keyword != "" & glid != "")
        {
            viewMode = StringHelper.DecodeText("MwA=");
        }



        // Must run before RenderList, because RenderList and RenderRow read the column lists that
        // this call fills.
        LoadFieldSettings(urlmk + StringHelper.DecodeText(""));

        // Each chain covers all four combinations of empty and non-empty pageParam and sortOrder,
        // so exactly one RenderList call happens. For example, pageParam "3" with an empty
        // sortOrder renders upname plus the list suffix, then "3", then a separator.
        if (viewMode == StringHelper.DecodeText("MAA="))
        {
            if (pageParam == "" & sortOrder == "") { RenderList(upname + StringHelper.DecodeText("eAB4AA==")); }
            else if (pageParam != "" & sortOrder == "") { RenderList(upname + StringHelper.DecodeText("eAB4AA==") + pageParam + StringHelper.DecodeText("XwA=")); }
            else if (pageParam != "" & sortOrder != "") { RenderList(upname + StringHelper.DecodeText("eAB4AA==") + pageParam + StringHelper.DecodeText("XwA=") + sortOrder); }
            else if (pageParam == "" & sortOrder != "") { RenderList(upname + StringHelper.DecodeText("eAB4AA==") + sortOrder); }
        }
        else if (viewMode == StringHelper.DecodeText("MgA="))
        {
            if (pageParam == "" & sortOrder == "") { RenderList(urlmk + StringHelper.DecodeText("eAB4AA==")); }
            else if (pageParam != "" & sortOrder == "") { RenderList(urlmk + StringHelper.DecodeText("eAB4AA==") + pageParam + StringHelper.DecodeText("XwA=")); }
            else if (pageParam != "" & sortOrder != "") { RenderList(urlmk + StringHelper.DecodeText("eAB4AA==") + pageParam + StringHelper.DecodeText("XwA=") + sortOrder); }
            else if (pageParam == "" & sortOrder != "") { RenderList(urlmk + StringHelper.DecodeText("eAB4AA==") + sortOrder); }
        }
        else if (viewMode == StringHelper.DecodeText("MwA="))
        {
            // Keyword mode reads a list path made of keyword (twice), glid and urlmk. The caption
            // then depends on keywordType.
            RenderList(keyword + StringHelper.DecodeText("LwA=") + keyword + StringHelper.DecodeText("LwA=") + glid + StringHelper.DecodeText("LwA=") + urlmk + StringHelper.DecodeText(""));

            if (keywordType == StringHelper.DecodeText("MQA="))
            {
                titleLabel.Text = PageFileStore.ReadModuleName(keyword) + StringHelper.DecodeText("") + HttpUtility.HtmlEncode(glid) + StringHelper.DecodeText("PAAvAGYAbwBuAHQAPgCEdg==") + PageFileStore.ReadModuleName(urlmk);
            }
            else
            {
                titleLabel.Text = StringHelper.DecodeText("KHU3YjwAZgBvAG4AdAAgAGMAbwBsAG8AcgA9AGIAbAB1AGUAIABzAHQAeQBsAGUAPQAnAGYAbwBuAHQALQBmAGEAbQBpAGwAeQA6AEEAcgBpAGEAbAAgAEIAYQBsAHQAaQBjADsAJwA+AA==") + HttpUtility.HtmlEncode(glid) + StringHelper.DecodeText("PAAvAGYAbwBuAHQAPgCEdg==") + PageFileStore.ReadModuleName(urlmk);
            }

        }
        else
        {
            if (pageParam == "" & sortOrder == "") { RenderList(urlmk + StringHelper.DecodeText("eAB4AA==")); }
            else if (pageParam != "" & sortOrder == "") { RenderList(urlmk + StringHelper.DecodeText("eAB4AA==") + pageParam + StringHelper.DecodeText("XwA=")); }
            else if (pageParam != "" & sortOrder != "") { RenderList(urlmk + StringHelper.DecodeText("eAB4AA==") + pageParam + StringHelper.DecodeText("XwA=") + sortOrder); }
            else if (pageParam == "" & sortOrder != "") { RenderList(urlmk + StringHelper.DecodeText("eAB4AA==") + sortOrder); }
        }
        // Built after the list. Its year, section and sort links reuse pageParam, sortOrder,
        // sectionCode and keyword.
        pagerLabel.Text = BuildFilterBar();
    }

    /// <summary>
    /// Reads the column names, titles, listed flags, shown flags and types from the settings file
    /// for fx. When the shown flags or the type list are blank, encoded defaults are written into
    /// that file on disk, so the first view of a module can change its settings.
    /// </summary>
    private void LoadFieldSettings(string fx)
    {
        string settingsFile = System.Web.HttpContext.Current.Server.MapPath("" + fx + "");
        string nameList = ConfigUtils.ReadXmlValue(settingsFile, "", "");
        string titleList = ConfigUtils.ReadXmlValue(settingsFile, "", "");
        string listedFlags = ConfigUtils.ReadXmlValue(settingsFile, "", "");
        string shownFlags = ConfigUtils.ReadXmlValue(settingsFile, "", "");

        if (shownFlags.Trim() == "")
        {
            shownFlags = StringHelper.DecodeText("LAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwAA==");
            // Each default list is written as two inserts: a node under the settings root, then
            // its value. That way the next request finds the list instead of writing it again.
            ConfigUtils.InsertXmlNode(settingsFile, StringHelper.DecodeText("LwBhAHAAcABTAGUAdAB0AGkAbgBnAHMA"), StringHelper.DecodeText("YQBkAGQA"), "", StringHelper.DecodeText("cwB6ADQA"));
            ConfigUtils.InsertXmlNode(settingsFile, StringHelper.DecodeText(""), "", "", shownFlags);
        }

        string typeList = ConfigUtils.ReadXmlValue(settingsFile, StringHelper.DecodeText(""), "");
        if (typeList.Trim() == "")
        {
            typeList = StringHelper.DecodeText("LAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwACwAMAAsADAALAAwAA==");
            ConfigUtils.InsertXmlNode(settingsFile, StringHelper.DecodeText("LwBhAHAAcABTAGUAdAB0AGkAbgBnAHMA"), StringHelper.DecodeText("YQBkAGQA"), "", StringHelper.DecodeText("cwB6ADYA"));
            ConfigUtils.InsertXmlNode(settingsFile, StringHelper.DecodeText(""), "", "", typeList);
        }

        // Every list gets the same replacement before splitting, so entries stay aligned by
        // position across all five lists.
        nameList = nameList.Replace(StringHelper.DecodeText("LAAsAA=="), StringHelper.DecodeText("LAA="));
        titleList = titleList.Replace(StringHelper.DecodeText("LAAsAA=="), StringHelper.DecodeText("LAA="));
        listedFlags = listedFlags.Replace(StringHelper.DecodeText("LAAsAA=="), StringHelper.DecodeText("LAA="));
        shownFlags = shownFlags.Replace(StringHelper.DecodeText("LAAsAA=="), StringHelper.DecodeText("LAA="));

        typeList = typeList.Replace(StringHelper.DecodeText("LAAsAA=="), StringHelper.DecodeText("LAA="));

        // The loop runs over the name list, and the other four lists are indexed at the same
        // position. Any of them with fewer entries throws IndexOutOfRangeException, which nothing
        // in Page_Load catches at this point.
        string[] names = nameList.Split(',');
        columnCount = names.Length;
        for (int index = 0; index < columnCount; index++)
        {
            string name = nameList.Split(',')[index];
            string title = titleList.Split(',')[index];
            string listed = listedFlags.Split(',')[index];
            string shown = shownFlags.Split(',')[index];
            string type = typeList.Split(',')[index];
            if (name != "")
            {
                // A column is kept only when its name is non-empty and both its listed and shown
                // flags equal the same encoded constant. Each kept entry is appended after a
                // separator, which keeps the three output lists the same length.
                if (listed == StringHelper.DecodeText("MQA=") & shown == StringHelper.DecodeText("MQA="))
                {
                    fieldTitles = fieldTitles + StringHelper.DecodeText("LAA=") + title;
                    fieldNames = fieldNames + StringHelper.DecodeText("LAA=") + name;
                    fieldTypes = fieldTypes + StringHelper.DecodeText("LAA=") + type;
                }
            }
        }
    }
    /// <summary>
    /// Builds the breadcrumb recursively from a path split on '/'. It takes the second-to-last part
    /// as the current level; for example, "m/a/b/" splits into four parts, so index 2 gives "b". It
    /// reads that level's title when its file exists, removes the level to get the parent path, and
    /// recurses. The parent's text goes first, then an encoded joiner, then the current text. Fewer
    /// than two parts makes the index negative and throws, which Page_Load catches.
    /// </summary>
    private string BuildPath(string fx)
    {
        string path = "";
        int partCount = fx.Split('/').Length;
        string lastPart = fx.Split('/')[partCount - 2];
        // Replace strips every occurrence of the separated level name, so a name that repeats
        // higher in the path is removed there as well.
        string parentPath = fx.Replace(StringHelper.DecodeText("LwA=") + lastPart + StringHelper.DecodeText("LwA="), StringHelper.DecodeText("LwA="));
        string recordFile = Server.MapPath("" + fx + lastPart + StringHelper.DecodeText(""));
        if (lastPart != StringHelper.DecodeText(""))
        {
            if (System.IO.File.Exists(recordFile)) { path = path + StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AYgBsAHUAZQA+AA==") + UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(recordFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""))) + StringHelper.DecodeText("PAAvAGYAbwBuAHQAPgA="); }
            partCount = parentPath.Split('/').Length;
            lastPart = parentPath.Split('/')[partCount - 2];
            // Recursion stops once the parent's last part equals the encoded constant compared
            // here, which bounds the depth by the number of '/' parts.
            if (lastPart != StringHelper.DecodeText(""))
            {
                path = BuildPath(parentPath) + StringHelper.DecodeText("IAA+ACAA") + path;
            }
        }
        return path;
    }

    /// <summary>
    /// Builds the filter bar in three blocks. For one listKind value it first adds section links
    /// for the grandparent, the parent and the current level, each followed by a break. Then come
    /// the year links read from the year file, and finally two sort links, all carrying the current
    /// module and section.
    /// </summary>
    private string BuildFilterBar()
    {
        string bar = "";
        if (listKind == StringHelper.DecodeText("MgA="))
        {
            bar += StringHelper.DecodeText("");
            int partCount = upname.Split('/').Length;
            string lastPart = upname.Split('/')[partCount - 2];
            // Same parent computation as in BuildPath. The grandparent block is added only when
            // the parent's last part differs from the encoded constant, and each block is added
            // only if BuildSectionLinks returned something.
            string parentPath = upname.Replace(StringHelper.DecodeText("LwA=") + lastPart + StringHelper.DecodeText("LwA="), StringHelper.DecodeText("LwA="));
            partCount = parentPath.Split('/').Length;
            lastPart = parentPath.Split('/')[partCount - 2];
            if (lastPart != StringHelper.DecodeText(""))
            {
                string topPath = parentPath.Replace(StringHelper.DecodeText("LwA=") + lastPart + StringHelper.DecodeText("LwA="), StringHelper.DecodeText("LwA="));
                string topLinks = BuildSectionLinks(topPath);
                if (topLinks != "")
                {
                    bar = bar + "" + topLinks + StringHelper.DecodeText("PABiAHIALwA+AA==");
                }
            }
            string parentLinks = BuildSectionLinks(parentPath);
            if (parentLinks != "")
            {
                bar = bar + parentLinks + StringHelper.DecodeText("PABiAHIALwA+AA==");
            }
            string ownLinks = BuildSectionLinks(upname);
            if (ownLinks != "")
            {
                bar = bar + ownLinks + StringHelper.DecodeText("PABiAHIALwA+AA==");
            }
        }
        bar += StringHelper.DecodeText("SHIsZxr/");
        string links = "";
        string yearFile = Server.MapPath(StringHelper.DecodeText(""));
        if (System.IO.File.Exists(yearFile))
        {
            // Checks exactly ten year slots, 1 to 10. A link is added only for slots whose enabled
            // value equals the encoded constant, and its label is read from the same file under a
            // second key for that year.
            for (int year = 1; year < 11; year++)
            {
                string enabled = ConfigUtils.ReadXmlValue(yearFile, StringHelper.DecodeText("") + year + StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                if (enabled == StringHelper.DecodeText("MQA="))
                {
                    links = links + StringHelper.DecodeText("") + urlmk + StringHelper.DecodeText("JgBzAGMAPQA=") + sectionCode + StringHelper.DecodeText("JgB5AD0A") + year.ToString() + StringHelper.DecodeText("JgBzAGIAPQA=") + HttpUtility.HtmlEncode(sortOrder) + StringHelper.DecodeText("")
                        + UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(yearFile, StringHelper.DecodeText("") + year + StringHelper.DecodeText(""), StringHelper.DecodeText(""))) + StringHelper.DecodeText("PAAvAGEAPgAgAA==");
                }
            }
        }
        bar = bar + links + StringHelper.DecodeText("PABiAHIALwA+AA==");
        bar += StringHelper.DecodeText("vosHWRr/");
        // The two sort links share the module, section, pageParam and HTML-encoded keyword. They
        // differ only in their trailing encoded text.
        links = StringHelper.DecodeText("") + urlmk + StringHelper.DecodeText("JgBzAGMAPQA=") + sectionCode + StringHelper.DecodeText("JgB5AD0A") + pageParam + StringHelper.DecodeText("") + HttpUtility.HtmlEncode(keyword) + StringHelper.DecodeText("JwA+ADV1EYE8AC8AYQA+ACAA");
        links = links + StringHelper.DecodeText("") + urlmk + StringHelper.DecodeText("JgBzAGMAPQA=") + sectionCode + StringHelper.DecodeText("JgB5AD0A") + pageParam + StringHelper.DecodeText("") + HttpUtility.HtmlEncode(keyword) + StringHelper.DecodeText("JwA+AEtiOmc8AC8AYQA+ACAA");
        bar = bar + links + StringHelper.DecodeText("PABiAHIALwA+AA==");
        return bar;
    }

    /// <summary>
    /// Reads the comma list of child sections for fx and turns each non-empty entry into a link
    /// through BuildSectionLink. At most 50 entries are used: a list of 73 yields links for the
    /// first 50 only.
    /// </summary>
    private string BuildSectionLinks(string fx)
    {
        string listFile = Server.MapPath(StringHelper.DecodeText("") + fx + StringHelper.DecodeText(""));
        string sections = ConfigUtils.ReadXmlValue(listFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));

        int count = sections.Split(',').Length;
        if (count > 50) { count = 50; }

        string links = "";
        for (int index = 0; index < count; index++)
        {
            string section = sections.Split(',')[index];
            if (section != "") { string link = BuildSectionLink(section, index, fx); if (link != "") { links = links + link; } }
        }
        return links;

    }
    /// <summary>
    /// Returns a link only when the section's own file exists under parent, then section, then
    /// section; otherwise it returns an empty string. The link's section value is the code read
    /// from that file, followed by a separator and the section name. Title and code are
    /// URL-decoded, while index is never read.
    /// </summary>
    private string BuildSectionLink(string section, int index, string parent)
    {
        string link = "";
        string found = StringHelper.DecodeText("MAA=");
        string sectionFile = Server.MapPath(StringHelper.DecodeText("") + parent + section + StringHelper.DecodeText("LwA=") + section + StringHelper.DecodeText(""));
        if (System.IO.File.Exists(sectionFile)) { found = StringHelper.DecodeText("MQA="); }
        if (found == StringHelper.DecodeText("MQA="))
        {
            string title = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(sectionFile, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
            string code = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(sectionFile, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
            code = code + StringHelper.DecodeText("XwA=") + section;
            link = link + StringHelper.DecodeText("") + urlmk + StringHelper.DecodeText("JgBzAGMAPQA=") + code + StringHelper.DecodeText("JgB5AD0A") + pageParam + StringHelper.DecodeText("JgBzAGIAPQA=") + HttpUtility.HtmlEncode(sortOrder) + StringHelper.DecodeText("") + title + StringHelper.DecodeText("PAAvAGEAPgAgAA==");
        }
        return link;
    }

    /// <summary>
    /// Writes the table header, reads the id list named by fx, optionally filters it by search
    /// text, renders one page of rows through RenderRow, and appends the pager. The result goes to
    /// Label1.
    /// </summary>
    private void RenderList(string fx)
    {
        tableHtml += StringHelper.DecodeText("PAB0AGEAYgBsAGUAIAB3AGkAZAB0AGgAPQAiADEAMAAwACUAIgAgAGIAbwByAGQAZQByAD0AIgAwACIAIABjAGUAbABsAHAAYQBkAGQAaQBuAGcAPQAiADQAIgAgAGMAZQBsAGwAcwBwAGEAYwBpAG4AZwA9ACIAMQAiACAAYgBnAGMAbwBsAG8AcgA9ACIAIwBlADIAZQAyAGUAMgAiACAAPgA=");
        tableHtml += StringHelper.DecodeText("PAB0AHIAIABzAHQAeQBsAGUAPQAiAGIAYQBjAGsAZwByAG8AdQBuAGQALQBjAG8AbABvAHIAOgAjAGYAMgBmADIAZgAyADsAIgA+AA==");
        tableHtml += StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+AAmQ6WI8AC8AdABkAD4A");
        if (listKind == StringHelper.DecodeText("MgA="))
        {
            tableHtml += StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+AAdomJgvAAZSe3w8AC8AdABkAD4A");
        }
        // The loop is bounded by fieldNames but reads fieldTitles. Both come from the same
        // LoadFieldSettings loop, so their lengths match, and empty titles add no header cell.
        int fieldCount = fieldNames.Split(',').Length;
        for (int i = 0; i < fieldCount; i++)
        {
            string title = fieldTitles.Split(',')[i];
            if (title != "")
            {
                tableHtml = tableHtml + StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+ACAA") + UrlTextCodec.UrlDecodeText(title) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            }
        }
        tableHtml += StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+AEhyLGcvAKFbOGgvAL6LB1kvAHNRVIA8AC8AdABkAD4APAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+AJJjj14vANFTA172ZfSVLwAodTdiSQBEAC8ASQBQADwALwB0AGQAPgA=");
        if (listKind == StringHelper.DecodeText("MgA="))
        {
            tableHtml += StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgA+AEgAdABtAGwAPAAvAHQAZAA+AA==");
        }
        tableHtml += StringHelper.DecodeText("");
        int total = 1;
        string listPath = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + fx + StringHelper.DecodeText(""));
        // This keywordType value replaces the fx-based path with one built from glid and urlmk,
        // whatever list name Page_Load passed in.
        if (keywordType == StringHelper.DecodeText("MAA="))
        {
            listPath = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + glid + StringHelper.DecodeText("LwA=") + urlmk + StringHelper.DecodeText(""));
        }
        string ids = ConfigUtils.ReadXmlValue(listPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
        ids = ids.Replace(StringHelper.DecodeText("LAAsAA=="), StringHelper.DecodeText("LAA="));
        int count = ids.Split(',').Length;
        total = count;
        // Search mode keeps an id when the URL-encoded search text occurs in the title at the same
        // position or in the id itself. The kept ids are then rewrapped, normalised and recounted.
        // The title list must have at least as many entries as the id list, or the loop throws.
        if (viewMode == StringHelper.DecodeText("MgA="))
        {
            string[] idArray = ids.Split(',');
            ids = "";
            string titles = ConfigUtils.ReadXmlValue(listPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            titles = titles.Replace(StringHelper.DecodeText("LAAsAA=="), StringHelper.DecodeText("LAA="));
            string[] titleArray = titles.Split(',');
            // Reassigns the field itself, so later readers of searchKey, such as wordd, see the
            // URL-encoded form.
            searchKey = UrlTextCodec.UrlEncodeText(searchKey);
            for (int i = 0; i < count; i++)
            {
                if (titleArray[i].IndexOf(searchKey) != -1)
                {
                    ids = ids + idArray[i] + StringHelper.DecodeText("LAA=");
                }
                else if (idArray[i].IndexOf(searchKey) != -1)
                {
                    ids = ids + idArray[i] + StringHelper.DecodeText("LAA=");
                }
            }
            ids = StringHelper.DecodeText("LAA=") + ids + StringHelper.DecodeText("LAA=");
            ids = ids.Replace(StringHelper.DecodeText("LAAsAA=="), StringHelper.DecodeText("LAA="));
            count = ids.Split(',').Length;
            total = count;
        }
        // Paging uses split positions directly, starting at first + 1, so position 0 is never
        // rendered. With PageSize 20 and PageIndex 2, first is 20 and last is 40. If total is 30,
        // last is clamped to 30 and r runs from 21 to 30.
        int first = PageSize * (PageIndex - 1);
        int last = PageSize * PageIndex;
        if (last > total)
        {
            last = total;
        }
        for (int r = first + 1; r <= last; r++)
        {
            // Each row has its own empty catch, so one failing record is skipped silently. That
            // includes the final index r == total, which is past the end of the split array when
            // last was clamped.
            try
            {
                string id = ids.Split(',')[r];
                if (id != "")
                {
                    string row = RenderRow(id);
                    if (row != "")
                    {
                        tableHtml += row;
                    }
                }
            }
            catch
            {
            }
        }
        tableHtml += StringHelper.DecodeText("PAAvAHQAYQBiAGwAZQA+AA==");
        // The count shown and paged is total minus two, floored at zero. For example, total 12
        // gives 10, and total 1 gives 0.
        count = total - 2;
        if (count < 0)
        {
            count = 0;
        }
        // Page links repeat the module, section, pageParam and sort. They also carry HTML-encoded
        // keyword, glid and keywordType, so moving between pages keeps every filter.
        pagerUrl = StringHelper.DecodeText("") + urlmk + StringHelper.DecodeText("JgBzAGMAPQA=") + sectionCode + StringHelper.DecodeText("JgB5AD0A") + pageParam + StringHelper.DecodeText("JgBzAGIAPQA=") + HttpUtility.HtmlEncode(sortOrder)
            + StringHelper.DecodeText("") + HttpUtility.HtmlEncode(keyword) + StringHelper.DecodeText("") + HttpUtility.HtmlEncode(glid) + StringHelper.DecodeText("") + HttpUtility.HtmlEncode(keywordType) + "";
        // BuildPagers receives the adjusted count, the current page, the constant 1, the base URL
        // and the page size.
        string pager = GjService.PagerBuilder.BuildPagers(count, PageIndex, 1, pagerUrl, PageSize);
        tableHtml += StringHelper.DecodeText("PAB0AGEAYgBsAGUAIAB3AGkAZAB0AGgAPQAiADEAMAAwACUAIgAgAGIAbwByAGQAZQByAD0AIgAwACIAIABjAGUAbABsAHAAYQBkAGQAaQBuAGcAPQAiADQAIgAgAGMAZQBsAGwAcwBwAGEAYwBpAG4AZwA9ACIAMQAiACAAYgBnAGMAbwBsAG8AcgA9ACIAIwBlADIAZQAyAGUAMgAiACAAIABzAHQAeQBsAGUAPQAiAG0AYQByAGcAaQBuAC0AdABvAHAAOgA1AHAAeAA7AG0AYQByAGcAaQBuAC0AYgBvAHQAdABvAG0AOgA1AHAAeAA7ACIAPgA=");
        tableHtml = tableHtml + StringHelper.DecodeText("") + count + StringHelper.DecodeText("YWdwZW5jIAA=") + pager;
        tableHtml += StringHelper.DecodeText("");
        Label1.Text = tableHtml;
    }

    /// <summary>
    /// If the record file exists, returns one table row. Otherwise it purges recordId from the
    /// module, section and keyword list files on disk and returns an empty string, which RenderList
    /// skips. Rendering a page can therefore rewrite list files.
    /// </summary>
    private string RenderRow(string recordId)
    {
        string html = "";
        string exists = StringHelper.DecodeText("MAA=");
        string recordPath = Server.MapPath(StringHelper.DecodeText("") + urlmk + StringHelper.DecodeText("LwA=") + urlmk + StringHelper.DecodeText("LwA=") + recordId + StringHelper.DecodeText("LwA=") + recordId + StringHelper.DecodeText(""));
        if (System.IO.File.Exists(recordPath))
        {
            exists = StringHelper.DecodeText("MQA=");
        }
        if (exists == StringHelper.DecodeText("MQA="))
        {
            string id = recordId;
            string title = ConfigUtils.ReadXmlValue(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string sectionValue = "";
            string sectionName = "";
            // The section info is a comma list: entry 2 is the section value and entry 0 the
            // section file. With fewer than three entries this throws, and RenderList's per-row
            // catch drops the row.
            if (listKind == StringHelper.DecodeText("MgA="))
            {
                string sectionInfo = ConfigUtils.ReadXmlValue(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                sectionValue = sectionInfo.Split(',')[2];
                string sectionFile = sectionInfo.Split(',')[0];
                string sectionDir = urlmk + StringHelper.DecodeText("");
                // The directory is built the same way as upname in Page_Load, from the section
                // value's '_' segments after the first.
                int partCount = sectionValue.Split('_').Length;
                if (partCount > 1)
                {
                    string subDirs = "";
                    for (int i = 1; i < partCount; i++)
                    {
                        subDirs = subDirs + sectionValue.Split('_')[i] + StringHelper.DecodeText("LwA=");
                    }
                    sectionDir += subDirs;
                }
                string sectionPath = Server.MapPath(StringHelper.DecodeText("") + sectionDir + sectionFile + StringHelper.DecodeText(""));
                if (System.IO.File.Exists(sectionPath))
                {
                    sectionName = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(sectionPath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
                }
                // When the section file is missing or yields nothing, the name falls back to an
                // encoded prefix plus the raw section file name.
                if (sectionName == "")
                {
                    sectionName = StringHelper.DecodeText("") + sectionFile;
                }
            }
            string status = ConfigUtils.ReadXmlValue(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string summary = ConfigUtils.ReadXmlValue(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string htmlValue = ConfigUtils.ReadXmlValue(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            htmlValue = BuildHtmlLink(htmlValue, id);
            string yearValue = ConfigUtils.ReadXmlValue(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            // The raw year and sort values are kept because the hidden inputs near the end of the
            // row need them unchanged. The displayed versions become links.
            string rawYear = yearValue;
            yearValue = BuildYearLink(yearValue);
            string sortValue = ConfigUtils.ReadXmlValue(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string rawSort = sortValue;
            sortValue = BuildSortLink(sortValue);
            title = UrlTextCodec.UrlDecodeText(title);
            // The author is read with an encoded default and then wrapped in a link whose text and
            // target both contain the raw value.
            string author = ConfigUtils.ReadXmlValue(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText("ZgBiAA=="));
            author = StringHelper.DecodeText("PABhACAAaAByAGUAZgA9ACIAeQBoADEALgBhAHMAcAB4AD8AawBlAHkAdwBvAHIAZAA9AA==") + author + StringHelper.DecodeText("IgAgAHQAYQByAGcAZQB0AD0AIgBfAGIAbABhAG4AawAiACAAPgA=") + author + StringHelper.DecodeText("PAAvAGEAPgA=");
            string extra = ConfigUtils.ReadXmlValue(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            html = html + StringHelper.DecodeText("") + id + StringHelper.DecodeText("JwApACAAbwBuAE0AbwB1AHMAZQBPAHUAdAA9AHMAYgB5AGsAKAAnAGQAaQB2AA==") + id + StringHelper.DecodeText("") + id
                + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAYwB1AHIAcwBvAHIAOgBwAG8AaQBuAHQAZQByADsAIgAgAD4A");
            html = html + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4A") + xz(id) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            if (listKind == StringHelper.DecodeText("MgA="))
            {
                html = html + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4APABmAG8AbgB0ACAAYwBvAGwAbwByAD0AYgBsAHUAZQA+AA==") + title + StringHelper.DecodeText("PAAvAGYAbwBuAHQAPgA=");
                html = html + StringHelper.DecodeText("") + urlmk + StringHelper.DecodeText("JgA=") + sectionValue + StringHelper.DecodeText("JgB5AD0A") + pageParam + StringHelper.DecodeText("JgBzAGIAPQA=") + HttpUtility.HtmlEncode(sortOrder)
                    + StringHelper.DecodeText("IgA+AA==") + sectionName + StringHelper.DecodeText("PAAvAGEAPgAgAF0A");
                html += StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            }
            // fieldList and valueList are parallel comma lists in the record. BuildFieldValue
            // finds a column's position in the first and reads the value at that position in the
            // second.
            string fieldList = ConfigUtils.ReadXmlValue(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText("awBqAGkAZAA="));
            string valueList = ConfigUtils.ReadXmlValue(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            int fieldCount = fieldNames.Split(',').Length;
            for (int i = 0; i < fieldCount; i++)
            {
                string fieldName = fieldNames.Split(',')[i];
                string fieldType = fieldTypes.Split(',')[i];
                if (fieldName != "")
                {
                    // A cell that throws, for example from a value list shorter than the field
                    // list, gets encoded placeholder markup instead of losing the whole row.
                    try
                    {
                        html = html + StringHelper.DecodeText("PAB0AGQAIABuAG8AdwByAGEAcAA9ACIAbgBvAHcAcgBhAHAAIgAgAHYAYQBsAGkAZwBuAD0AdABvAHAAPgAgAA==") + BuildFieldValue(fieldType, fieldName, fieldList, valueList) + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
                    }
                    catch
                    {
                        html += StringHelper.DecodeText("");
                    }
                }
            }
            // The status cell is built from the year link, the status div from sj, the sort link,
            // LinkMarkup's list for this id, and the id itself.
            html = html + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4A") + yearValue + StringHelper.DecodeText("IAA=") + sj(status, id) + StringHelper.DecodeText("IAA=") + sortValue + StringHelper.DecodeText("PABiAHIALwA+AA==")
                + LinkMarkup.BuildMarkupList(StringHelper.DecodeText("MQA="), urlmk, id) + StringHelper.DecodeText("PABiAHIALwA+AEkARAAa/zwAZgBvAG4AdAAgAGMAbwBsAG8AcgA9AHIAZQBkAD4A") + id + StringHelper.DecodeText("PAAvAGYAbwBuAHQAPgA8AC8AdABkAD4A");
            html = html + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4APABhACAAaAByAGUAZgA9ACIAagBhAHYAYQBzAGMAcgBpAHAAdAA6ADsAIgAgAG8AbgBjAGwAaQBjAGsAPQAiAGkAZgAoAGMAbwBuAGYAaQByAG0AKAAnAG54mluSY49egF9NUvt5F1Q/ACcAKQApAHsAagBzAHMAYwAoACcAcAB4ADEAJwAsACcA") + id
                + StringHelper.DecodeText("JwApADsAfQAiAD4AgF9NUvt5PAAvAGEAPgAgADwAaQBuAHAAdQB0ACAAbgBhAG0AZQA9ACIAcAB4AA==") + id + StringHelper.DecodeText("IgAgAHQAeQBwAGUAPQAiAHQAZQB4AHQAIgAgAGkAZAA9ACIAcAB4AA==") + id + StringHelper.DecodeText("") + id + StringHelper.DecodeText("")
                + summary + StringHelper.DecodeText("PABiAHIALwA+AA==") + author + extra + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            // The html column appears only for the same listKind that added its header in
            // RenderList, so header and row cell counts match.
            if (listKind == StringHelper.DecodeText("MgA="))
            {
                html = html + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwAD4A") + htmlValue + StringHelper.DecodeText("PAAvAHQAZAA+AA==");
            }
            // The hidden inputs per id carry the raw section value, year and sort, plus the
            // HTML-encoded keyword, glid and keywordType.
            html = html + StringHelper.DecodeText("PAB0AGQAIAB2AGEAbABpAGcAbgA9AHQAbwBwACAAbgBvAHcAcgBhAHAAPQAiAG4AbwB3AHIAYQBwACIAPgA=") + ghxs(id)
                + StringHelper.DecodeText("PABpAG4AcAB1AHQAIAB0AHkAcABlAD0AIgBoAGkAZABkAGUAbgAiACAAbgBhAG0AZQA9ACIAaABpAGQAXwBzAGMA") + id + StringHelper.DecodeText("") + id + StringHelper.DecodeText("IgAgAHYAYQBsAHUAZQA9ACIA") + sectionValue
                + StringHelper.DecodeText("") + id + StringHelper.DecodeText("IgAgAGkAZAA9ACIAaABpAGQAXwB5AA==") + id + StringHelper.DecodeText("IgAgAHYAYQBsAHUAZQA9ACIA") + rawYear
                + StringHelper.DecodeText("IgAgAC8APgA8AGkAbgBwAHUAdAAgAHQAeQBwAGUAPQAiAGgAaQBkAGQAZQBuACIAIABuAGEAbQBlAD0AIgBoAGkAZABfAHMAYgA=") + id + StringHelper.DecodeText("") + id + StringHelper.DecodeText("IgAgAHYAYQBsAHUAZQA9ACIA") + rawSort
                + StringHelper.DecodeText("") + id + StringHelper.DecodeText("") + id + StringHelper.DecodeText("IgAgAHYAYQBsAHUAZQA9ACIA") + HttpUtility.HtmlEncode(keyword)
                + StringHelper.DecodeText("") + id + StringHelper.DecodeText("") + id + StringHelper.DecodeText("IgAgAHYAYQBsAHUAZQA9ACIA") + HttpUtility.HtmlEncode(glid)
                + StringHelper.DecodeText("") + id + StringHelper.DecodeText("") + id + StringHelper.DecodeText("IgAgAHYAYQBsAHUAZQA9ACIA") + HttpUtility.HtmlEncode(keywordType) + StringHelper.DecodeText("");
            html += StringHelper.DecodeText("PAAvAHQAcgA+AA==");
        }
        else
        {
            // keywordType decides which keyword lists are purged. One value clears the glid/urlmk
            // list. Any other clears the keyword/glid/urlmk list and also removes urlmk from the
            // keyword/glid list.
            if (keywordType == StringHelper.DecodeText("MAA="))
            {
                PageFileStore.RemoveFileEntry(recordId, StringHelper.DecodeText("ZwBqAHUAcwBlAHIAMQAvAA==") + glid + StringHelper.DecodeText("LwA=") + urlmk + StringHelper.DecodeText(""));
            }
            else
            {
                PageFileStore.RemoveFileEntry(recordId, keyword + StringHelper.DecodeText("LwA=") + keyword + StringHelper.DecodeText("LwA=") + glid + StringHelper.DecodeText("LwA=") + urlmk + StringHelper.DecodeText(""));
                PageFileStore.RemoveFileEntry(urlmk, keyword + StringHelper.DecodeText("LwA=") + keyword + StringHelper.DecodeText("LwA=") + glid + StringHelper.DecodeText(""));
            }
            // The id is then removed from every module and section list name that Page_Load could
            // have rendered for the current pageParam and sortOrder. RemoveFromIndex also rewrites
            // the matching title lists.
            PageFileStore.RemoveFileEntry(recordId, urlmk + StringHelper.DecodeText(""));
            PageFileStore.RemoveFileEntry(recordId, urlmk + StringHelper.DecodeText(""));
            PageFileStore.RemoveFileEntry(recordId, urlmk + StringHelper.DecodeText("") + pageParam + StringHelper.DecodeText("XwA=") + sortOrder);
            PageFileStore.RemoveFileEntry(recordId, urlmk + StringHelper.DecodeText("") + pageParam + StringHelper.DecodeText("XwA=") + sortOrder);
            PageFileStore.RemoveFileEntry(recordId, urlmk + StringHelper.DecodeText("") + pageParam + StringHelper.DecodeText("XwA="));
            PageFileStore.RemoveFileEntry(recordId, urlmk + StringHelper.DecodeText("") + sortOrder);
            PageFileStore.RemoveFileEntry(recordId, upname + StringHelper.DecodeText("eAB4AA=="));
            PageFileStore.RemoveFileEntry(recordId, upname + StringHelper.DecodeText("eAB4AA==") + pageParam + StringHelper.DecodeText("XwA=") + sortOrder);
            PageFileStore.RemoveFileEntry(recordId, upname + StringHelper.DecodeText("eAB4AA==") + pageParam + StringHelper.DecodeText("XwA="));
            PageFileStore.RemoveFileEntry(recordId, upname + StringHelper.DecodeText("") + sortOrder);
            RemoveFromIndex(recordId, urlmk + StringHelper.DecodeText("") + pageParam + StringHelper.DecodeText("XwA=") + sortOrder);
            RemoveFromIndex(recordId, urlmk + StringHelper.DecodeText("") + pageParam + StringHelper.DecodeText("XwA="));
            RemoveFromIndex(recordId, urlmk + StringHelper.DecodeText("") + sortOrder);
            RemoveFromIndex(recordId, urlmk + StringHelper.DecodeText(""));
        }
        return html;
    }

    /// <summary>
    /// Removes one id and the title at the same position from a list file, then writes both lists
    /// back. It does nothing when the file does not exist.
    /// </summary>
    private void RemoveFromIndex(string recordId, string listName)
    {
        int position = 0;
        string listPath = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + listName + StringHelper.DecodeText(""));
        if (System.IO.File.Exists(listPath))
        {
            string ids = ConfigUtils.ReadXmlValue(listPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string titles = ConfigUtils.ReadXmlValue(listPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            // The same encoded prefix is added to both lists, so ids and titles keep matching
            // positions after splitting.
            ids = StringHelper.DecodeText("LAA=") + ids;
            titles = StringHelper.DecodeText("LAA=") + titles;
            string[] idArray = ids.Split(',');
            string[] titleArray = titles.Split(',');
            int count = ids.Split(',').Length;
            // Only the first trimmed match is used. If no id matches, position stays 0, slot 0 is
            // blanked instead, and both lists are still rewritten.
            for (int i = 0; i < count; i++)
            {
                string current = ids.Split(',')[i].Trim();
                if (current == recordId)
                {
                    position = i;
                    break;
                }
            }
            idArray[position] = "";
            titleArray[position] = "";
            titles = "";
            ids = "";
            // An entry is kept only if its id slot is non-empty, so each title is dropped together
            // with its id. The title list must have at least count entries, or this loop throws.
            for (int i = 0; i < count; i++)
            {
                if (idArray[i] != "")
                {
                    titles = titles + titleArray[i] + StringHelper.DecodeText("LAA=");
                    ids = ids + idArray[i] + StringHelper.DecodeText("LAA=");
                }
            }
            ConfigUtils.UpdateXmlNode(listPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""), titles);
            ConfigUtils.UpdateXmlNode(listPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""), ids);
        }
    }

    /// <summary>
    /// Looks up fieldName's first trimmed match in fieldList and formats the value at that position
    /// in valueList. It returns an empty string when no field matches. A values array shorter than
    /// the found position throws, which RenderRow's per-cell catch absorbs.
    /// </summary>
    private string BuildFieldValue(string fieldType, string fieldName, string fieldList, string valueList)
    {
        string result = "";
        string found = StringHelper.DecodeText("MAA=");
        int position = 0;
        string[] values = valueList.Split(',');
        int count = fieldList.Split(',').Length;
        for (int i = 0; i < count; i++)
        {
            string current = fieldList.Split(',')[i].Trim();
            if (current == fieldName)
            {
                position = i;
                found = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        if (found == StringHelper.DecodeText("MQA="))
        {
            if (fieldType.IndexOf('|') == -1)
            {
                // A type without '|' is shown as the URL-decoded value, except for one encoded
                // type constant, which wraps the value in a link.
                if (fieldType == StringHelper.DecodeText("OQAwAA=="))
                {
                    result = StringHelper.DecodeText("PABhACAAaAByAGUAZgA9ACIAeQBoADEALgBhAHMAcAB4AD8AawBlAHkAdwBvAHIAZAA9AA==") + values[position] + StringHelper.DecodeText("IgA+AA==") + UrlTextCodec.UrlDecodeText(values[position]) + StringHelper.DecodeText("PAAvAGEAPgA=");
                }
                else
                {
                    result = UrlTextCodec.UrlDecodeText(values[position]);
                }
            }
            else
            {
                // A type such as "x|news" names the linked module after the '|'. The value is used
                // as the linked record id, and the link text depends on whether that record's file
                // exists.
                string linkedModule = fieldType.Split('|')[1];
                string linkedId = values[position];
                string linkedPath = Server.MapPath(StringHelper.DecodeText("") + linkedModule + StringHelper.DecodeText("LwA=") + linkedModule + StringHelper.DecodeText("LwA=") + linkedId + StringHelper.DecodeText("LwA=") + linkedId + StringHelper.DecodeText(""));
                if (System.IO.File.Exists(linkedPath))
                {
                    result = StringHelper.DecodeText("PABhACAAaAByAGUAZgA9ACIAeAB4ADEALgBhAHMAcAB4AD8AbQBrAD0A") + linkedModule + StringHelper.DecodeText("JgBzAGMAPQAwACYAeQA9ACYAcwBiAD0AJgBrAD0A") + linkedId + StringHelper.DecodeText("IgA+AA==") + linkedId + StringHelper.DecodeText("PAAvAGEAPgA=");
                }
                else
                {
                    result = StringHelper.DecodeText("PABhACAAaAByAGUAZgA9ACIAeAB4ADEALgBhAHMAcAB4AD8AbQBrAD0A") + linkedModule + StringHelper.DecodeText("JgBzAGMAPQAwACYAeQA9ACYAcwBiAD0AJgBrAD0A") + linkedId + StringHelper.DecodeText("IgA+AHNRVIAhaldX") + linkedModule + StringHelper.DecodeText("hHY=") + linkedId + StringHelper.DecodeText("");
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Both branches build the same module, section and pageParam prefix. A blank value or the
    /// encoded constant selects the first ending; anything else selects the second.
    /// </summary>
    private string BuildSortLink(string value)
    {
        string link = "";
        if (value.Trim() == "" || value.Trim() == StringHelper.DecodeText("MAA="))
        {
            link = StringHelper.DecodeText("") + urlmk + StringHelper.DecodeText("JgBzAGMAPQA=") + sectionCode + StringHelper.DecodeText("JgB5AD0A") + pageParam + StringHelper.DecodeText("");
        }
        else
        {
            link = StringHelper.DecodeText("") + urlmk + StringHelper.DecodeText("JgBzAGMAPQA=") + sectionCode + StringHelper.DecodeText("JgB5AD0A") + pageParam + StringHelper.DecodeText("");
        }
        return link;
    }

    /// <summary>
    /// Returns an empty string unless the year file exists. Otherwise the link carries this year
    /// and the sort, and its label is read from the year file under a key built around year.
    /// </summary>
    private string BuildYearLink(string year)
    {
        string link = "";
        string yearFile = Server.MapPath(StringHelper.DecodeText(""));
        if (System.IO.File.Exists(yearFile))
        {
            link = StringHelper.DecodeText("") + urlmk + StringHelper.DecodeText("JgBzAGMAPQA=") + sectionCode + StringHelper.DecodeText("JgB5AD0A") + year + StringHelper.DecodeText("JgBzAGIAPQA=") + HttpUtility.HtmlEncode(sortOrder) + StringHelper.DecodeText("")
                + UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(yearFile, StringHelper.DecodeText("") + year + StringHelper.DecodeText(""), StringHelper.DecodeText(""))) + StringHelper.DecodeText("PAAvAGEAPgA=");
        }
        return link;
    }

    /// <summary>
    /// A blank value or the encoded constant gives only the id markup; otherwise the value is used
    /// both as the link target and as its text.
    /// </summary>
    private string BuildHtmlLink(string value, string id)
    {
        string link = "";
        if (value.Trim() == "" || value.Trim() == StringHelper.DecodeText("MAA="))
        {
            link = StringHelper.DecodeText("") + id + StringHelper.DecodeText("");
        }
        else
        {
            link = StringHelper.DecodeText("") + id + StringHelper.DecodeText("") + value + StringHelper.DecodeText("IgAgAHQAYQByAGcAZQB0AD0AIgBfAGIAbABhAG4AawAiAD4A") + value + StringHelper.DecodeText("PAAvAGEAPgA8AC8AcwBwAGEAbgA+AA==");
        }
        return link;
    }

    /// <summary>
    /// Only when searchKey is non-empty, wraps every occurrence of it in p in highlight markup. Any
    /// exception leaves p unchanged.
    /// </summary>
    public string wordd(string p)
    {//返回标签色标
        string ret = p;
        if (searchKey != "")
        {
            try { ret = p.Replace(searchKey, StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AJwBmAGYAMAAwADAAMAAnAD4A") + searchKey + StringHelper.DecodeText("PAAvAGYAbwBuAHQAPgA=")); }
            catch { }
        }
        return ret;
    }

    /// <summary>
    /// Wraps p2 in one div markup when p equals the encoded constant and in another otherwise.
    /// RenderRow passes the record's status and id.
    /// </summary>
    public string sj(string p, string p2)
    {
        string a = "";
        if (p == StringHelper.DecodeText("MQA=")) { a = StringHelper.DecodeText("PABkAGkAdgAgAGkAZAA9AHQAYwBvAGwAIABzAHQAeQBsAGUAPQAiAGQAaQBzAHAAbABhAHkAOgBuAG8AbgBlACIAPgA=")+ p2+ StringHelper.DecodeText("PAAvAGQAaQB2AD4A"); }
        else
        {
            a = StringHelper.DecodeText("BSBkAGkAdgAgAGkAZAA9AHQAYwBvAGwAIABzAHQAeQBsAGUAPQAiAGQAaQBzAHAAbABhAHkAOgBkAGIAbABvAGMAawAiAD4A") + p2 + StringHelper.DecodeText("PAAvAGQAaQB2AD4A");
        }
        return a;
    }
    /// <summary>
    /// A blank p or the encoded constant gives markup around p2 alone; any other p is also placed
    /// in the output.
    /// </summary>
    public string sj2(string p, string p2)
    {
        string a = "";
        if (p == "" || p == StringHelper.DecodeText("MAA="))
        { a = StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AcgBlAGQAIABpAGQAPQAnAGoAdAA=") + p2 + StringHelper.DecodeText(""); }
        else
        {
            a = StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AZwByAGUAZQBuACAAaQBkAD0AJwBqAHQA") + p2 + StringHelper.DecodeText("") + p + StringHelper.DecodeText("PAAvAGYAbwBuAHQAPgA=");
        }

        return a;
    }
    /// <summary>
    /// Builds the per-row action links. The label changes for one listKind value, and the second
    /// link carries pageParam, the sort and the HTML-encoded filters.
    /// </summary>
    public string ghxs(string p)
    {

        string a = "";
        string fggw = StringHelper.DecodeText("7k85ZQ==");
        if (listKind == StringHelper.DecodeText("MQA=")) { fggw = StringHelper.DecodeText("5ovFYA=="); }


        a = StringHelper.DecodeText("WwA8AGEAIABoAHIAZQBmAD0AIgB4AHgAMQBhAC4AYQBzAHAAeAA/AGkAZAA9AA==") + p + StringHelper.DecodeText("JgBzAGMAPQA=") + sectionCode + StringHelper.DecodeText("") + urlmk + StringHelper.DecodeText("IgA+AA==") + fggw + StringHelper.DecodeText("PAAvAGEAPgBdACAAPABiAHIALwA+AA==");

        a = a + StringHelper.DecodeText("BKfucIsEPABhACAAaAByAGUAZgA9ACcAeAB4ADEALgBhAHMAcAB4AD8AbQBrAD0A") + p + StringHelper.DecodeText("") + pageParam + StringHelper.DecodeText("JgBzAGIAPQA=") + HttpUtility.HtmlEncode(sortOrder) + StringHelper.DecodeText("") + HttpUtility.HtmlEncode(keyword) + StringHelper.DecodeText("") + HttpUtility.HtmlEncode(glid) + StringHelper.DecodeText("") + HttpUtility.HtmlEncode(keywordType) + StringHelper.DecodeText("Ig==");

        return a;
    }
    /// <summary>
    /// Returns the selection markup for one row, built around the record id.
    /// </summary>
    public string xz(string id)
    {
        string aaa = "";
        aaa = StringHelper.DecodeText("PABmAG8AbgB0ACAAcwBpAHoAZQA9ADIAIABpAGQAPQBzACIAPgAgADwAbABhAGIAZQBsACAAZgBvAHIAPQAi") + id + StringHelper.DecodeText("Ig== col/>");
        return aaa;
    }

    /// <summary>
    /// Returns GJ_Helper's query separator unchanged.
    /// </summary>
    public string rfh()
    {
        return GjService.GJ_Helper.QuerySeparator();
    }
    /// <summary>
    /// Returns the URL-decoded text of s.
    /// </summary>
    public string rsd(string s)
    {
        return UrlTextCodec.UrlDecodeText(s);
    }

    /// <summary>
    /// Exposes the request profile cast to DefaultProfile; the cast fails if the configured profile
    /// is of another type.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }

    }
    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }

    }
    /// <summary>
    /// Returns the HTML-encoded module code set in Page_Load, or an empty string before that.
    /// </summary>
    public string gmk()
    {
        return urlmk;
    }
    /// <summary>
    /// Returns the module name read in Page_Load.
    /// </summary>
    public string gmkm()
    {
        return urlmk_name;
    }
}
