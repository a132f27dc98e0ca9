/*
 * Renders an admin page that only a signed-in member with a level of 60 or more and the module
 * permission gets to see, then fills three labels with HTML built as strings. Page_Load reads the
 * member record, checks level and permission, and copies two query values into ActiveTab and
 * ViewMode before calling the builders, two of which read those fields. BuildRadioList reads up to
 * ten entries from an XML config file. BuildMenu and BuildToggle emit fixed items whose selected
 * state comes from the query values.
 */
using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using GjService;
using System.IO;

public partial class admin2_n36 : System.Web.UI.Page
{
    /// <summary>
    /// Replaced in Page_Load by the current member record; the default stays only if that call
    /// throws.
    /// </summary>
    string member = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// Set from the first '|' field of the member record and passed to the permission check.
    /// </summary>
    string memberId = "";
    /// <summary>
    /// Raw query value; when the parameter is absent it stays empty, so no menu item is selected.
    /// </summary>
    public string ActiveTab = "";
    /// <summary>
    /// Any value other than the marker, including empty, selects the first toggle item.
    /// </summary>
    public string ViewMode = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // The record is '|'-separated, with the member id in field 0 and the numeric level in
            // field 2. A null record, fewer than three fields or a non-numeric level throws, and
            // the catch writes a sign-in prompt instead of the page.
            member = GjService.GJ_Helper.CurrentMember();
            string signedInId = member.Split('|')[0];
            string signedInLevel = member.Split('|')[2];
            memberId = signedInId;
            // For example, level 59 ends the request here, while 60 goes on to the permission
            // check.
            if (Convert.ToInt32(signedInLevel) < 60)
            {
                Response.Write(StringHelper.DecodeText(""));
                return;
            }
        }
        catch
        {
            string message = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(message);
            return;
        }

        // Passes only when the helper returns exactly the marker string; any other result ends the
        // request.
        if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText("aAB0AG0AbAA="), 1) != StringHelper.DecodeText("MQA="))//权限管理
        {
            Response.Write(StringHelper.DecodeText(""));
            return;
        }

        // Both query values must be read before the builders below, because BuildMenu and
        // BuildToggle compare against these fields.
        if (Request.QueryString[StringHelper.DecodeText("bAB4AA==")] != null) { ActiveTab = Request.QueryString[StringHelper.DecodeText("bAB4AA==")].ToString(); };
        if (Request.QueryString[StringHelper.DecodeText("cwBiAA==")] != null) { ViewMode = Request.QueryString[StringHelper.DecodeText("cwBiAA==")].ToString(); };
        Label3.Text = BuildRadioList();
        Label2.Text = BuildMenu();
        Label1.Text = BuildToggle();
    }

    private string BuildToggle()
    {
        string str = "";
        // Only one of the two items gets the marker that BuildToggleItem tests for: the second
        // when ViewMode matches, otherwise the first.
        if (ViewMode == StringHelper.DecodeText("MQA="))
        {
            str = str + BuildToggleItem(StringHelper.DecodeText("MAA="), StringHelper.DecodeText("MAA=")) + StringHelper.DecodeText("NXURgQ==");
            str = str + BuildToggleItem(StringHelper.DecodeText("MQA="), StringHelper.DecodeText("MQA=")) + StringHelper.DecodeText("IAAg6atNkTqDkwlwDAAg6sNrYpaCkQpIGwAg9o/PYzcYZ0dQ");
        }
        else
        {
            str = str + BuildToggleItem(StringHelper.DecodeText("MAA="), StringHelper.DecodeText("MQA=")) + StringHelper.DecodeText("NXURgQ==");
            str = str + BuildToggleItem(StringHelper.DecodeText("MQA="), StringHelper.DecodeText("MAA=")) + StringHelper.DecodeText("IAAg6atNkTqDkwlwDAAg6sNrYpaCkQpIGwAg9o/PYzcYZ0dQ");
        }
        return str;
    }

    public string GetFingerprint()//返回符号
    {
        return GjService.GJ_Helper.QuerySeparator();
    }

    private string BuildRadioList()
    {
        int n = 0;
        string str = "";
        // If the mapped config file is missing, nothing is read and an empty string is returned.
        string path = Server.MapPath(StringHelper.DecodeText("AwBhAHAALgB4AG0AbAA="));
        if (System.IO.File.Exists(path) == true)
        {
            // Checks entry numbers 1 through 10; each key is a prefix, the number and a suffix.
            for (int i = 1; i < 11; i++)
            {
                string value = ConfigUtils.ReadXmlValue(path, StringHelper.DecodeText("AwBuAA==") + i + StringHelper.DecodeText("BgBzAQpYgoyXg1UFiA=="), StringHelper.DecodeText(""));
                if (value == StringHelper.DecodeText("MQA="))
                {
                    // n counts emitted entries, so only the first match gets the selected flag.
                    // For example, if entries 3 and 7 match, 3 is passed the marker and 7 is not,
                    // and entries that don't match emit nothing.
                    if (n == 0)
                    {
                        // The label text comes from a second read of the same key, URL-decoded and
                        // placed after a fixed separator.
                        str = str + BuildRadioInput(i.ToString(), StringHelper.DecodeText("MQA=")) + StringHelper.DecodeText("IAA=") + UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(path, StringHelper.DecodeText("AwBuAA==") + i + StringHelper.DecodeText("BgBzAQpYgoyXg1UFiA=="), StringHelper.DecodeText("")));
                        n = n + 1;
                    }
                    else
                    {
                        str = str + BuildRadioInput(i.ToString(), StringHelper.DecodeText("MAA=")) + StringHelper.DecodeText("IAA=") + UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(path, StringHelper.DecodeText("AwBuAA==") + i + StringHelper.DecodeText("BgBzAQpYgoyXg1UFiA=="), StringHelper.DecodeText("")));
                    }
                }
            }
        }
        return str;
    }


    private string BuildMenu()
    {
        string str = "";
        // Each of the four items is selected only when ActiveTab equals its own code, so at most
        // one is selected and an unknown or empty tab selects none.
        if (ActiveTab == StringHelper.DecodeText("MQA="))
        {
            str = str + BuildMenuItem(StringHelper.DecodeText("aQBuAGQAZQB4AA=="), StringHelper.DecodeText("MQA=")) + StringHelper.DecodeText("IAAh0BswEDtUONa9jaZXXndDUEEWGV7GBslxmNp3s6x2N1pybF5UgY5MLGDDbF3VXyEy");
        }
        else
        {
            str = str + BuildMenuItem(StringHelper.DecodeText("aQBuAGQAZQB4AA=="), StringHelper.DecodeText("MAA=")) + StringHelper.DecodeText("IAAh0BswEDtUONa9jaZXXndDUEEWGV7GBslxmNp3s6x2N1pybF5UgY5MLGDDbF3R");
        }
        if (ActiveTab == StringHelper.DecodeText("MgA="))
        {
            str = str + BuildMenuItem("login", StringHelper.DecodeText("MQA=")) + StringHelper.DecodeText("IAB7dkaWdZg=");
        }
        else
        {
            str = str + BuildMenuItem("login", StringHelper.DecodeText("MAA=")) + StringHelper.DecodeText("IAB7dkaWdZg=");
        }
        if (ActiveTab == StringHelper.DecodeText("MwA="))
        {
            str = str + BuildMenuItem("reg", StringHelper.DecodeText("MQA=")) + StringHelper.DecodeText("IADobIxRdZg=");
        }
        else
        {
            str = str + BuildMenuItem("reg", StringHelper.DecodeText("MAA=")) + StringHelper.DecodeText("IADobIxRdZg=");
        }
        if (ActiveTab == StringHelper.DecodeText("NAA="))
        {
            str = str + BuildMenuItem(StringHelper.DecodeText(""), StringHelper.DecodeText("MQA=")) + StringHelper.DecodeText("IAAcZCJ9dZg=");
        }
        else
        {
            str = str + BuildMenuItem(StringHelper.DecodeText(""), StringHelper.DecodeText("MAA=")) + StringHelper.DecodeText("IAAcZCJ9dZg=");
        }
        return str;
    }

    /// <summary>
    /// Joins a fixed prefix, the id and one of two suffixes. A p equal to the marker picks the
    /// first suffix; any other value, null included, picks the second.
    /// </summary>
    public string BuildMenuItem(string id, string p)//选择
    {
        string value = "";
        if (p == StringHelper.DecodeText("MQA="))
        {
            value = StringHelper.DecodeText("") + id + StringHelper.DecodeText("JwAgAGMAaABlAGMAawBlAGQAPQAiAGMAaABlAGMAawBlAGQAIgA+AA==");
        }
        else
        {
            value = StringHelper.DecodeText("") + id + StringHelper.DecodeText("ALOA15tnV9elIHiw0ImJHYx5KQ==");
        }
        return value;
    }

    /// <summary>
    /// Builds its string the same way as BuildMenuItem, for the two toggle items.
    /// </summary>
    public string BuildToggleItem(string id, string p)//选择
    {
        string value = "";
        if (p == StringHelper.DecodeText("MQA="))
        {
            value = StringHelper.DecodeText("") + id + StringHelper.DecodeText("JwAgAGMAaABlAGMAawBlAGQAPQAiAGMAaABlAGMAawBlAGQAIgA+AA==");
        }
        else
        {
            value = StringHelper.DecodeText("") + id + StringHelper.DecodeText("ALOA15tnV9elIHiw0ImJHYx5KQ==");
        }
        return value;
    }


    /// <summary>
    /// Puts the id into a radio input's value and picks the suffix from p, the same way the other
    /// item helpers do.
    /// </summary>
    public string BuildRadioInput(string id, string p)//选择
    {
        string value = "";
        if (p == StringHelper.DecodeText("MQA="))
        {
            value = StringHelper.DecodeText("PABpAG4AcAB1AHQAIAB0AHkAcABlAD0AJwByAGEAZABpAG8AJwAgAG4AYQBtAGUAPQAnAGQAeABrACcAIABpAGQAPQAnAGQAeABrACcAIAB2AGEAbAB1AGUAPQAnAA==") + id + StringHelper.DecodeText("JwAgAGMAaABlAGMAawBlAGQAPQAiAGMAaABlAGMAawBlAGQAIgA+AA==");
        }
        else
        {
            value = StringHelper.DecodeText("PABpAG4AcAB1AHQAIAB0AHkAcABlAD0AJwByAGEAZABpAG8AJwAgAG4AYQBtAGUAPQAnAGQAeABrACcAIABpAGQAPQAnAGQAeABrACcAIAB2AGEAbAB1AGUAPQAnAA==") + id + StringHelper.DecodeText("ALOA15tnV9elIHiw0ImJHYx5KQ==");
        }
        return value;
    }
}
