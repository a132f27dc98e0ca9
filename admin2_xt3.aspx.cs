/*
 * Serves an admin settings page that only members with a high enough level and module permission
 * may view, filling its form from an XML settings file. Page_Load reads the signed-in member
 * string, splits it on '|' into id, name and level, and stops early if the level is under 60 or
 * the permission check fails. Any exception while reading or parsing the member falls back to a
 * sign-in prompt. Only when both checks pass does LoadSettings copy stored values into ten text
 * boxes and emit a script that sets the page's select fields.
 */
using System;
using FileStore;


public partial class admin2_xt3 : System.Web.UI.Page
{
    /// <summary>
    /// Overwritten in Page_Load before any use, first with the whole member string and then with
    /// only its level part.
    /// </summary>
    string memberLevel = StringHelper.DecodeText("MAA=");

    string memberId = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            memberLevel = GjService.GJ_Helper.CurrentMember(); 

            // Expects at least three '|'-separated parts, so "12|name|80" gives id "12" and level
            // "80". Fewer parts throw IndexOutOfRangeException, which the catch turns into the
            // sign-in prompt.
            var signedInId = memberLevel.Split('|')[0];var signedInName = memberLevel.Split('|')[1];
            var signedInLevel = memberLevel.Split('|')[2];

            memberId = signedInId; memberLevel = signedInLevel;

            // A non-numeric level throws FormatException and also reaches the catch. A level of 59
            // is rejected and 60 passes.
            if (System.Convert.ToInt32(signedInLevel) < 60)
            {
                Response.Write(StringHelper.DecodeText(""));
                return;
            }
            #region gjcode
        }
        catch
        {
            // Handles any exception raised in the try block, writes the returned prompt markup and
            // ends the request handling.
            string a = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA=")); Response.Write(a); return;
        }
        #endregion
        // Reached only when the try block finished without returning, so memberId holds the parsed
        // id. LoadSettings runs only when the result equals the decoded constant exactly.
        if (GjService.GJ_Helper.ModulePermission(memberId, "808FE639CCA14162", 1) != StringHelper.DecodeText("MQA="))
        {
            Response.Write(StringHelper.DecodeText(""));
        }
        else 
        {
            LoadSettings();
        }
    }

    private void LoadSettings()
    {
        // MapPath resolves the relative path against the current request's location.
        string settingsFile = Server.MapPath("lb/Admin2_Code.xml");
        // Each Num value is read with the same second key and URL-decoded before it is shown.
        SettingBox1.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(settingsFile, "Num1", "A5956C882D5F8A2E"));
        SettingBox2.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(settingsFile, "Num2", "A5956C882D5F8A2E"));
        SettingBox3.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(settingsFile, "Num3", "A5956C882D5F8A2E"));
        SettingBox4.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(settingsFile, "Num4", "A5956C882D5F8A2E"));
        SettingBox5.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(settingsFile, "Num5", "A5956C882D5F8A2E"));
        SettingBox6.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(settingsFile, "Num6", "A5956C882D5F8A2E"));
        SettingBox7.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(settingsFile, "Num7", "A5956C882D5F8A2E"));
        SettingBox8.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(settingsFile, "Num8", "A5956C882D5F8A2E"));
        SettingBox9.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(settingsFile, "Num9", "A5956C882D5F8A2E"));
        SettingBox10.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(settingsFile, "Num10", "A5956C882D5F8A2E"));

        // The Select values are not URL-decoded and go into the script text exactly as read.
        string sz11 = ConfigUtils.ReadXmlValue(settingsFile, "Select0", "A5956C882D5F8A2E");
        string sz12 = ConfigUtils.ReadXmlValue(settingsFile, "Select1", "A5956C882D5F8A2E");

        string sz13 = ConfigUtils.ReadXmlValue(settingsFile, "Select2", "A5956C882D5F8A2E");
        string sz14 = ConfigUtils.ReadXmlValue(settingsFile, "Select3", "A5956C882D5F8A2E");
        string sz15 = ConfigUtils.ReadXmlValue(settingsFile, "Select4", "A5956C882D5F8A2E");

        string sz16 = ConfigUtils.ReadXmlValue(settingsFile, "Select5", "A5956C882D5F8A2E");
        string sz17 = ConfigUtils.ReadXmlValue(settingsFile, "Select6", "A5956C882D5F8A2E");
        string sz18 = ConfigUtils.ReadXmlValue(settingsFile, "Select7", "A5956C882D5F8A2E");
        string sz19 = ConfigUtils.ReadXmlValue(settingsFile, "Select8", "A5956C882D5F8A2E");
        string sz20 = ConfigUtils.ReadXmlValue(settingsFile, "Select9", "A5956C882D5F8A2E");

        string message = "";
        // Each statement appends one assignment for one select value, in the order Select0 to
        // Select9.
        message += "document.getElementById('" + sz11 + StringHelper.DecodeText("JwA7AA==");

        message += "document.getElementById('" + sz12 + StringHelper.DecodeText("JwA7AA==");

        message += "document.getElementById('" + sz13 + StringHelper.DecodeText("JwA7AA==");
        message += StringHelper.DecodeText("ZABvAGMAdQBtAGUAbgB0AC4AZwBlAHQARQBsAGUAbQBlAG4AdABCAHkASQBkACgAIgBTAGUAbABlAGMAdAA0ACIAKQAuAHYAYQBsAHUAZQA9ACcA") + sz14 + StringHelper.DecodeText("JwA7AA==");
        message += StringHelper.DecodeText("ZABvAGMAdQBtAGUAbgB0AC4AZwBlAHQARQBsAGUAbQBlAG4AdABCAHkASQBkACgAIgBTAGUAbABlAGMAdAA1ACIAKQAuAHYAYQBsAHUAZQA9ACcA") + sz15 + StringHelper.DecodeText("JwA7AA==");

        message += StringHelper.DecodeText("ZABvAGMAdQBtAGUAbgB0AC4AZwBlAHQARQBsAGUAbQBlAG4AdABCAHkASQBkACgAIgBTAGUAbABlAGMAdAA2ACIAKQAuAHYAYQBsAHUAZQA9ACcA") + sz16 + StringHelper.DecodeText("JwA7AA==");
        message += StringHelper.DecodeText("ZABvAGMAdQBtAGUAbgB0AC4AZwBlAHQARQBsAGUAbQBlAG4AdABCAHkASQBkACgAIgBTAGUAbABlAGMAdAA3ACIAKQAuAHYAYQBsAHUAZQA9ACcA") + sz17 + StringHelper.DecodeText("JwA7AA==");
        message += StringHelper.DecodeText("ZABvAGMAdQBtAGUAbgB0AC4AZwBlAHQARQBsAGUAbQBlAG4AdABCAHkASQBkACgAIgBTAGUAbABlAGMAdAA4ACIAKQAuAHYAYQBsAHUAZQA9ACcA") + sz18 + StringHelper.DecodeText("JwA7AA==");
        message += StringHelper.DecodeText("ZABvAGMAdQBtAGUAbgB0AC4AZwBlAHQARQBsAGUAbQBlAG4AdABCAHkASQBkACgAIgBTAGUAbABlAGMAdAA5ACIAKQAuAHYAYQBsAHUAZQA9ACcA") + sz19 + StringHelper.DecodeText("JwA7AA==");
        message += "document.getElementById('" + sz20 + StringHelper.DecodeText("JwA7AA==");
        // The text becomes a script block in the label's output, so the browser runs it when it
        // parses the page.
        ReportLabel.Text = "<script language='javascript'>" + message + StringHelper.DecodeText("PAAvAHMAYwByAGkAcAB0AD4A");

    }

    /// <summary>
    /// Passes through whatever QuerySeparator returns, freshly on each call.
    /// </summary>
    public string GetHelperToken()
    {
        return GjService.GJ_Helper.QuerySeparator();
    }
}
