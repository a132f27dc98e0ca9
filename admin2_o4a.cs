/*
 * Shows an admin edit form for one stored item and loads that item's XML file into it. Page_Load
 * first checks access: the member string is split on '|' into id, name and level, and a level
 * under 60, any exception, or a failed ModulePermission answer ends the response early. It then
 * fills the list on the first request. When the query string names an item, LoadItem fills the
 * title, body, tag and list from that file. IsUnderBase decides whether the mapped file path may
 * be read, and Label1 gets a script fragment only when the file was found.
 */
using System;
using FileStore;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public class admin2_o4a : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Label StatusLabel;
    protected System.Web.UI.WebControls.TextBox TextBox1;
    protected System.Web.UI.WebControls.DropDownList DropDownList1;
    protected System.Web.UI.WebControls.TextBox TextBox2;
    protected System.Web.UI.WebControls.TextBox TitleBox;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// First holds the whole '|'-separated member string from CurrentMember, then is overwritten
    /// with only its level part.
    /// </summary>
    string memberLevel = "";
    string memberId = "";
    string id = "";
    public string DefaultText = StringHelper.DecodeText("");
    public string Notice = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        //登录检测开始
        try
        {
            // A missing member, fewer than three '|' parts or a non-numeric level all throw here,
            // so the catch writes the sign-in prompt instead of the page.
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
            // A record such as "7|name|59" stops here and "7|name|60" continues.
            if (Convert.ToInt32(signedInLevel) < 60)
            {
                Response.Write(StringHelper.DecodeText(""));
                return;
            }
        }
        catch
        {
            string prompt = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(prompt);
            return;
        }
        //登录检测结束

        if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText("bQBiAA=="), 3) != StringHelper.DecodeText("MQA="))//权限查询
        {
            Response.Write(StringHelper.DecodeText(""));
            return;
        }
        // The items are added only on the first request; on postback view state brings them back,
        // and adding them again would duplicate them.
        if (!this.Page.IsPostBack)
        {
            BindList();
        }
        if (Request.QueryString[StringHelper.DecodeText("")] != null)
        {
            // The id is HTML-encoded and trimmed before it becomes part of a file path and a
            // script string.
            id = GjService.GJ_Helper.EncodeHtml(Request.QueryString[StringHelper.DecodeText("")].ToString()).Trim();
            // The stored values are loaded only on the first request, so text the user edited and
            // posted back is not overwritten.
            if (!this.Page.IsPostBack) { LoadItem(id); }
            StatusLabel.Text = StringHelper.DecodeText("");
        }
        else
        {
            StatusLabel.Text = StringHelper.DecodeText("");
            Label1.Text = StringHelper.DecodeText("");
        }
    }

    private void BindList()
    {
        DropDownList1.Items.Add(new ListItem(StringHelper.DecodeText("L1QodQ=="), StringHelper.DecodeText("MQA=")));
        DropDownList1.Items.Add(new ListItem(StringHelper.DecodeText("gmYNTi9UKHU="), StringHelper.DecodeText("MAA=")));
        DropDownList1.Dispose();
    }

    private void LoadItem(string n)
    {
        string script = "";
        string flag = StringHelper.DecodeText("MAA=");
        // The id sits between two fixed parts and is mapped onto disk. An id containing ".." is
        // resolved by IsUnderBase below before the file is read.
        string p = Server.MapPath(StringHelper.DecodeText("") + n + StringHelper.DecodeText(""));
        if (IsUnderBase(p, Server.MapPath(StringHelper.DecodeText(""))) && System.IO.File.Exists(p))
        {
            // ReadXmlValue takes a node path and an attribute name. The tests show that an empty
            // attribute name reads the node's text and a missing node reads as "".
            string title = ConfigUtils.ReadXmlValue(p, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string body = ConfigUtils.ReadXmlValue(p, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string tag = ConfigUtils.ReadXmlValue(p, StringHelper.DecodeText(""), StringHelper.DecodeText("ZABoAA=="));
            // Title and body are stored URL-encoded and are decoded for the text boxes; the tag is
            // shown as stored.
            TitleBox.Text = UrlTextCodec.UrlDecodeText(title);
            TextBox1.Text = UrlTextCodec.UrlDecodeText(body);
            TextBox2.Text = tag;
            // Setting Text selects the list item whose value matches the stored one, so the list
            // must already hold it from BindList.
            DropDownList1.Text = ConfigUtils.ReadXmlValue(p, StringHelper.DecodeText(""), StringHelper.DecodeText("cQB5AA=="));
            flag = StringHelper.DecodeText("MQA=");
            // JavaScriptStringEncode escapes quotes and backslashes, so the id cannot close the
            // string literal it is placed in.
            script = script + StringHelper.DecodeText("") + HttpUtility.JavaScriptStringEncode(n) + StringHelper.DecodeText("JwA7AA==");
        }
        if (flag == StringHelper.DecodeText("MQA="))
        {
            Label1.Text = StringHelper.DecodeText("") + script + StringHelper.DecodeText("PAAvAHMAYwByAGkAcAB0AD4A");
        }
        else
        {
            Label1.Text = StringHelper.DecodeText("");
        }
    }

    private static bool IsUnderBase(string path, string baseDir)
    {
        // GetFullPath resolves relative segments such as ".." before the prefix test, and the
        // comparison ignores letter case.
        string full = System.IO.Path.GetFullPath(path);
        string root = System.IO.Path.GetFullPath(baseDir);
        return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Hands out GJ_Helper's query separator to callers of this page.
    /// </summary>
    public string GetFingerprint()
    {
        return GjService.GJ_Helper.QuerySeparator();
    }
}
