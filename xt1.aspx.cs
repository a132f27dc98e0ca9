/*
 * Serves an admin settings page and a script-callable lookup of stored settings. Page_Load first
 * signs the member in and checks their level and module permission. If any check fails it writes a
 * message and stops. Otherwise it fills the drop-down on the first request and then calls
 * LoadSettings on every request, which fills the boxes from config keys and from values in an XML
 * file. GetSettingValue picks an XML file path, then returns one value chosen by the id argument,
 * URL-decoding some of them, and returns a fixed string on any exception.
 */
using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class admin2_xt1 : System.Web.UI.Page
    {
        /// <summary>
        /// ASP.NET fills these fields from the page markup by matching control IDs, so renaming one
        /// needs the same change in the .aspx file.
        /// </summary>
        protected Label Label1;
        protected TextBox FirstSettingBox;
        protected TextBox SecondSettingBox;
        protected TextBox SixthSettingBox;
        protected TextBox TextBox1;
        protected TextBox TextBox2;
        protected TextBox TextBox3;
        protected TextBox TextBox4;
        protected TextBox TextBox5;
        protected TextBox TextBox6;
        protected DropDownList DropDownList1;
        protected TextBox TextBox7;
        protected TextBox SeventhSettingBox;
        protected TextBox ThirdSettingBox;
        protected HtmlForm form1;

        /// <summary>
        /// memberLevel first holds a decoded default. Page_Load overwrites it with the whole member
        /// string and then with only its level part, while memberId stays empty until sign-in
        /// succeeds.
        /// </summary>
        string memberLevel = StringHelper.DecodeText("MAA=");
         string memberId = "";
         /// <summary>
         /// The order is sign-in, then the level check, then the module permission check, then
         /// loading data. Each failed check writes its message and returns before any control is
         /// filled.
         /// </summary>
         protected void Page_Load(object sender, EventArgs e)
         {
             //权限验证
             try
             {
                 // CurrentMember must return at least three '|'-separated fields: id, name and
                 // level. For example "7|admin|80" gives id "7" and level "80", which passes the
                 // check because 80 is not below 60.
                 memberLevel = GjService.GJ_Helper.CurrentMember();
                 // Fewer than three fields throws IndexOutOfRangeException here, and a level that
                 // is not a number throws FormatException at Convert.ToInt32. Both are handled by
                 // the catch below.
                 string signedInId = memberLevel.Split('|')[0];
                 string signedInName = memberLevel.Split('|')[1];
                 string signedInLevel = memberLevel.Split('|')[2];
                 memberId = signedInId;
                 memberLevel = signedInLevel;
                 // A level below 60 writes the decoded message and skips the permission check, the
                 // list fill and LoadSettings.
                 if (Convert.ToInt32(signedInLevel) < 60) { Response.Write(StringHelper.DecodeText("5a2V5Lq05LiN5LqG77yb5o6I5p2D77yB")); return; }
             }
             catch
             {
                 // The untyped catch handles any failure in the lookup or the parsing above and
                 // writes the sign-in prompt that SignInPrompt builds.
                 string errmsg = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));//报错
                 Response.Write(errmsg);
                 return;
             }
             //结束
             if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText("5qih5Z2X6K6+572u"), 1) != StringHelper.DecodeText("MQA=")) { Response.Write(StringHelper.DecodeText("5a2V5Lq05LiN5LqG77yb5o6I5p2D77yB")); return; }
           // Items are added only on the first request because view state brings them back on
           // postbacks. Adding them every time would duplicate them.
           if (!this.Page.IsPostBack)
           { FillCategoryList(); }
           // This runs on every request, including postbacks, after both checks have passed.
           LoadSettings();
         }
         private void FillCategoryList()
         {
             // Each item takes its display text and its value from decoded strings. LoadSettings
             // later selects one of them by value.
             DropDownList1.Items.Add(new ListItem(StringHelper.DecodeText("DU4vVCh1"), StringHelper.DecodeText("MAA=")));
             DropDownList1.Items.Add(new ListItem(StringHelper.DecodeText("L1QodQ=="), StringHelper.DecodeText("MQA=")));

             DropDownList1.Dispose();
         }

        // 数据提取函数
        private void LoadSettings()
         {
            
             // GetConfigValue is given a key and a fallback. These four boxes come from the config
             // store, not from the XML file.
             FirstSettingBox.Text = ConfigUtils.GetConfigValue(StringHelper.DecodeText("MQAwAA=="), StringHelper.DecodeText(""));
             ThirdSettingBox.Text = ConfigUtils.GetConfigValue(StringHelper.DecodeText("MQA="), StringHelper.DecodeText(""));
             SixthSettingBox.Text = ConfigUtils.GetConfigValue(StringHelper.DecodeText("MQAzAA=="), StringHelper.DecodeText(""));
             SeventhSettingBox.Text = ConfigUtils.GetConfigValue(StringHelper.DecodeText("MQA5AA=="), StringHelper.DecodeText(""));
             // MapPath turns the virtual path into a physical file path, which every ReadXmlValue
             // call below reuses.
             string xmlpath = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText(""));//目标文件
             // Each XML value is URL-decoded before it is shown. The drop-down line is the one
             // exception and uses the raw value.
             TextBox1.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(xmlpath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
             TextBox2.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(xmlpath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
             TextBox3.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(xmlpath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
             TextBox4.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(xmlpath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
             TextBox5.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(xmlpath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
             TextBox6.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(xmlpath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
             TextBox7.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(xmlpath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));
             // Setting Text on a DropDownList selects the item whose value equals the string, so
             // the stored value must match one of the values added in FillCategoryList.
             DropDownList1.Text = ConfigUtils.ReadXmlValue(xmlpath, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
             SecondSettingBox.Text = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(xmlpath,StringHelper.DecodeText(""), StringHelper.DecodeText("")));
         }

         /// <summary>
         /// Returns the result of QuerySeparator unchanged.
         /// </summary>
         public string GetHelperHash()
         {
             return GjService.GJ_Helper.QuerySeparator();
         }
         /// <summary>
         /// The attributes expose this method to client script. Its result is either one stored
         /// value, a fixed string, or the fallback from the catch.
         /// </summary>
         [System.Web.Services.WebMethod, System.Web.Script.Services.ScriptMethod]
         public string GetSettingValue(string id, string url) //返回界面数据
         {
             try
             {
                 // dzs holds the physical path of the XML file to read. Both branches of the
                 // existence test set it, so it is never left empty before the id dispatch.
                 string dzs = "";
                 if (ConfigUtils.ConfigFileExists(StringHelper.DecodeText("")) == StringHelper.DecodeText("MQA="))
                 { dzs = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("")); }
                 else
                 { dzs = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("")); }
                 // A url other than the decoded default replaces the chosen file with
                 // MapPath(url), so the caller decides which file is read.
                 if (url != StringHelper.DecodeText("MAA=")) { dzs = System.Web.HttpContext.Current.Server.MapPath(url); }
                 // The ids are compared in order and the first match wins. Any id that matches
                 // none falls through to the final else, which reads a value and URL-decodes it.
                 if (id == StringHelper.DecodeText("MgA="))
                 {
                     return ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                 }
                 else if (id == StringHelper.DecodeText("MwA="))
                 {
                     // This id returns a fixed decoded string without touching any file.
                     string result = StringHelper.DecodeText("VgAxAC4AMAA=");
                     return result;
                 }
                 else if (id == StringHelper.DecodeText("NAA="))
                 {
                     return ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                 }
                 else if (id == StringHelper.DecodeText("NQA="))
                 {
                     return ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                 }
                 else if (id == StringHelper.DecodeText("NgA="))
                 {
                     // Like the branch above, this id returns a decoded constant and does no file
                     // read.
                     string result = StringHelper.DecodeText("");
                     return result;

                 }
                 else if (id == StringHelper.DecodeText("NwA="))
                 {
                     return ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));

                 }
                 else if (id == StringHelper.DecodeText("OAA="))
                 {
                     return ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));

                 }
                 else if (id == StringHelper.DecodeText("OQA="))
                 {
                     return ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));

                 }
                 else if (id == StringHelper.DecodeText("MQAwAA=="))
                 {
                     // This branch and the next five URL-decode the stored value before returning
                     // it. The branches for the ids that follow them return the raw value, so new
                     // entries must match how their values were written.
                     string value = ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                     value = UrlTextCodec.UrlDecodeText(value);
                     return value;
                 }
                 else if (id == StringHelper.DecodeText("MQAxAA=="))
                 {
                     string value = ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                     value = UrlTextCodec.UrlDecodeText(value);
                     return value;
                 }
                 else if (id == StringHelper.DecodeText("MQAyAA=="))
                 {
                     string value = ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                     value = UrlTextCodec.UrlDecodeText(value);
                     return value;
                 }
                 else if (id == StringHelper.DecodeText("MQAzAA=="))
                 {
                     string value = ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                     value = UrlTextCodec.UrlDecodeText(value);
                     return value;
                 }
                 else if (id == StringHelper.DecodeText("MQA4AA=="))
                 {
                     string value = ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                     value = UrlTextCodec.UrlDecodeText(value);
                     return value;
                 }
                 else if (id == StringHelper.DecodeText("MQA5AA=="))
                 {
                     string value = ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                     value = UrlTextCodec.UrlDecodeText(value);
                     return value;
                 }
                 else if (id == StringHelper.DecodeText("MgAwAA=="))
                 {
                     // Raw value, not URL-decoded.
                     string value = ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                     return value;
                 }
                 else if (id == StringHelper.DecodeText("MgAxAA=="))
                 {
                     string value = ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                     return value;
                 }
                 else if (id == StringHelper.DecodeText("MwAxAA=="))
                 {
                     string value = ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                     return value;
                 }
                 else if (id == StringHelper.DecodeText("MwAyAA=="))
                 {
                     // Unlike its neighbours, this id is URL-decoded.
                     string value = ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                     value = UrlTextCodec.UrlDecodeText(value);
                     return value;
                 }
                 else if (id == StringHelper.DecodeText("MwAzAA=="))
                 {
                     string value = ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                     return value;
                 }
                 else
                 {
                     // The fallback for unknown ids reads a value and URL-decodes it, so an
                     // unknown id still returns data rather than an error.
                     string value = ConfigUtils.ReadXmlValue(dzs, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
                     value = UrlTextCodec.UrlDecodeText(value);
                     return value;
                 }
             }
             catch
             {
                 // Any exception, such as a missing file or a url that MapPath rejects, returns
                 // this decoded string. A caller cannot tell that failure apart from a stored
                 // value equal to it.
                 return StringHelper.DecodeText("");
             }
             finally
             {

             }
         }
    }
