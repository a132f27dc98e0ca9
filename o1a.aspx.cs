/*
 * Shows an admin edit form for an item with a title, a note, a rank list, ten option lists and a
 * hidden value. Page_Load does the sign-in and level-60 check and the module-permission check with
 * level 1. On the first request it fills every list. When the query string names an item, it reads
 * PageToken through PageFileStore and loads the item's XML file through LoadItem. Without an item
 * it sets the status text and Label1 for a new entry. LoadItem writes a script carrying the note
 * into Label1 only when the file exists.
 */
using System;
using FileStore;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using GjService;

/// <summary>
/// IRequiresSessionState gives this page read and write access to session state.
/// </summary>
public class admin2_o1a : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected HiddenField HiddenXmlValue;
    protected Label StatusLabel;
    protected TextBox TitleTextBox;
    protected DropDownList DropDownList1;
    protected TextBox NoteTextBox;
    protected DropDownList RankSelect;
    protected DropDownList DropDownList9;
    protected DropDownList DropDownList8;
    protected DropDownList DropDownList2;
    protected DropDownList DropDownList3;
    protected DropDownList DropDownList4;
    protected DropDownList DropDownList5;
    protected DropDownList DropDownList6;
    protected DropDownList DropDownList7;
    protected DropDownList DropDownList10;
    protected Label Label1;
    protected HtmlForm form1;

    string memberLevel = "";
    string memberId = "";
    /// <summary>
    /// Starts at an encoded default and is replaced by ReadModuleValue when an item is loaded on
    /// the first request.
    /// </summary>
    public string PageToken = StringHelper.DecodeText("MQA=");
    protected DefaultProfile Profile
    {
        get
        {
            // Casts the request's profile; a profile of another type makes this cast throw.
            return (DefaultProfile)this.Context.Profile;
        }
    }
    protected HttpApplication ApplicationInstance
    {
        get
        {
            return base.Context.ApplicationInstance;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // A missing member, fewer than three '|' parts or a non-numeric level throw into the
            // catch, which writes the sign-in prompt.
            string member = GJ_Helper.CurrentMember();
            string signedInId = member.Split('|')[0];
            string signedInName = member.Split('|')[1];
            string signedInLevel = member.Split('|')[2];

            memberId = signedInId;
            memberLevel = signedInLevel;
            // A member at level 59 is refused here; 60 and above continue.
            if (Convert.ToInt32(signedInLevel) < 60)
            {
                Response.Write(StringHelper.DecodeText(""));
                return;
            }

        }
        catch
        {

            string prompt = GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(prompt);
            return;
        }
        if (GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText(""), 1) != StringHelper.DecodeText("MQA="))
        {
            Response.Write(StringHelper.DecodeText(""));
            return;
        }
        // Lists are filled only on the first request, because view state restores them on postback
        // and refilling would duplicate items. This must happen before LoadItem sets their Text.
        if (!this.Page.IsPostBack)
        {
            FillDropDownList1();
            FillDropDownList2();
            FillDropDownList3();
            FillDropDownList4();
            FillDropDownList5();
            FillDropDownList6();
            FillDropDownList7();
            FillDropDownList8();
            FillDropDownList9();
            FillDropDownList10();
            FillRankSelect();

        }




        // Unlike the sibling edit page, the id is HTML-encoded but not trimmed.
        if (Request.QueryString[StringHelper.DecodeText("")] != null)
        {
            string itemId = GJ_Helper.EncodeHtml(Request.QueryString[StringHelper.DecodeText("")].ToString());

            if (!this.Page.IsPostBack)
            {
                // PageToken and LoadItem both use the same encoded id.
                PageToken = PageFileStore.ReadModuleValue(itemId);
                LoadItem(itemId);
            }
            StatusLabel.Text = StringHelper.DecodeText("");
        }
        else
        {
            StatusLabel.Text = StringHelper.DecodeText("+22gUiFqV1c=");
            Label1.Text = StringHelper.DecodeText("1");
        }

    }
    /// <summary>
    /// Each Fill method adds fixed encoded text/value pairs. The values are what LoadItem's stored
    /// values must equal for a selection to work.
    /// </summary>
    private void FillDropDownList1()
    {
        DropDownList1.Items.Add(new ListItem(StringHelper.DecodeText("L1QodQ=="), StringHelper.DecodeText("MQA=")));
        DropDownList1.Items.Add(new ListItem(StringHelper.DecodeText("gmYNTi9UKHU="), StringHelper.DecodeText("MAA=")));

        DropDownList1.Dispose();
    }
    /// <summary>
    /// Three options with values in rising order.
    /// </summary>
    private void FillRankSelect()
    {
        RankSelect.Items.Add(new ListItem(StringHelper.DecodeText("TVLwU3WYYpdwZW5j"), StringHelper.DecodeText("MQA=")));
        RankSelect.Items.Add(new ListItem(StringHelper.DecodeText(""), StringHelper.DecodeText("MgA=")));
        RankSelect.Items.Add(new ListItem(StringHelper.DecodeText(""), StringHelper.DecodeText("MwA=")));
        RankSelect.Dispose();
    }
    private void FillDropDownList9()
    {

        DropDownList9.Items.Add(new ListItem(StringHelper.DecodeText(""), StringHelper.DecodeText("MAA=")));
        DropDownList9.Items.Add(new ListItem(StringHelper.DecodeText(""), StringHelper.DecodeText("MQA=")));
        DropDownList9.Dispose();
    }
    private void FillDropDownList2()
    {
        DropDownList2.Items.Add(new ListItem(StringHelper.DecodeText("L1QodQ=="), StringHelper.DecodeText("MQA=")));
        DropDownList2.Items.Add(new ListItem(StringHelper.DecodeText("DU4vVCh1"), StringHelper.DecodeText("MAA=")));

        DropDownList2.Dispose();
    }
    private void FillDropDownList3()
    {
        DropDownList3.Items.Add(new ListItem(StringHelper.DecodeText("DU4vVCh1"), StringHelper.DecodeText("MAA=")));
        DropDownList3.Items.Add(new ListItem(StringHelper.DecodeText("L1QodQ=="), StringHelper.DecodeText("MQA=")));

        DropDownList3.Dispose();
    }
    private void FillDropDownList4()
    {
        DropDownList4.Items.Add(new ListItem(StringHelper.DecodeText("DU4vVCh1"), StringHelper.DecodeText("MAA=")));
        DropDownList4.Items.Add(new ListItem(StringHelper.DecodeText("L1QodQ=="), StringHelper.DecodeText("MQA=")));

        DropDownList4.Dispose();
    }
    private void FillDropDownList5()
    {
        DropDownList5.Items.Add(new ListItem(StringHelper.DecodeText("DU4vVCh1"), StringHelper.DecodeText("MAA=")));
        DropDownList5.Items.Add(new ListItem(StringHelper.DecodeText("L1QodQ=="), StringHelper.DecodeText("MQA=")));

        DropDownList5.Dispose();
    }
    private void FillDropDownList6()
    {
        DropDownList6.Items.Add(new ListItem(StringHelper.DecodeText("DU4vVCh1"), StringHelper.DecodeText("MAA=")));
        DropDownList6.Items.Add(new ListItem(StringHelper.DecodeText("L1QodQ=="), StringHelper.DecodeText("MQA=")));

        DropDownList6.Dispose();
    }
    private void FillDropDownList7()
    {
        DropDownList7.Items.Add(new ListItem(StringHelper.DecodeText("DU4vVCh1"), StringHelper.DecodeText("MAA=")));
        DropDownList7.Items.Add(new ListItem(StringHelper.DecodeText("L1QodQ=="), StringHelper.DecodeText("MQA=")));

        DropDownList7.Dispose();
    }
    private void FillDropDownList8()
    {


        // Unlike the two-option lists, this one has three options.
        DropDownList8.Items.Add(new ListItem(StringHelper.DecodeText("KmfobIxRKHU3Yl9O71PRUwNe"), StringHelper.DecodeText("MAA=")));
        DropDownList8.Items.Add(new ListItem(StringHelper.DecodeText("6lMJZ+hsjFEodTdi71PRUwNe"), StringHelper.DecodeText("MQA=")));
        DropDownList8.Items.Add(new ListItem(StringHelper.DecodeText("6lMJZ01S8FNGVTdiLwCbT5ReRlUvANiap34odTdiLwChewZ0WFTvU9FTA14="), StringHelper.DecodeText("MgA=")));

        DropDownList8.Dispose();
    }
    private void FillDropDownList10()
    {

        DropDownList10.Items.Add(new ListItem(StringHelper.DecodeText("DU4vVCh1"), StringHelper.DecodeText("MAA=")));
        DropDownList10.Items.Add(new ListItem(StringHelper.DecodeText("L1QodQ=="), StringHelper.DecodeText("MQA=")));

        DropDownList10.Dispose();
    }

    /// <summary>
    /// Loads one item's stored fields into the form. The id appears twice in the path, between
    /// encoded parts. A missing file leaves every control at its default and puts the other encoded
    /// text in Label1.
    /// </summary>
    private void LoadItem(string itemId)
    {


        string script = "";
        string loaded = StringHelper.DecodeText("MAA=");

        string itemFile = Server.MapPath(StringHelper.DecodeText("T0RVJjhCLw==") + itemId + StringHelper.DecodeText("LwA=") + itemId + StringHelper.DecodeText("Pl9cTg=="));
        if (System.IO.File.Exists(itemFile))
        {
            // Only the title is stored URL-encoded and decoded here; the note and the list values
            // are used as read.
            TitleTextBox.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
            string note = ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            NoteTextBox.Text = note;
            // Setting Text on a list selects the item with that value. A stored value that is not
            // among the items the Fill methods added makes this assignment throw.
            RankSelect.Text = ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            DropDownList1.Text = ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            DropDownList2.Text = ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            DropDownList3.Text = ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            DropDownList4.Text = ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            DropDownList5.Text = ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            DropDownList6.Text = ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            DropDownList7.Text = ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            DropDownList8.Text = ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            DropDownList9.Text = ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            DropDownList10.Text = ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            // The hidden field carries the stored value to the client unchanged.
            HiddenXmlValue.Value = ConfigUtils.ReadXmlValue(itemFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            loaded = StringHelper.DecodeText("MQA=");
            // The note is escaped with JavaScriptStringEncode because it is placed inside a script
            // string literal.
            script = StringHelper.DecodeText("") + HttpUtility.JavaScriptStringEncode(note) + StringHelper.DecodeText("JwA7AA==");
        }

        if (loaded == StringHelper.DecodeText("MQA="))
        {
            Label1.Text = StringHelper.DecodeText("") + script + StringHelper.DecodeText("PAAvAHMAYwByAGkAcAB0AD4A");
        }
        else
        {
            Label1.Text = StringHelper.DecodeText("");
        }



    }
    public string GetHelperToken()
    {
        return GJ_Helper.QuerySeparator();
    }
}
