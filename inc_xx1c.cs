/*
 * Handles one posted form submission and answers with a delimited text reply rather than a
 * rendered page. Page_Load reads the signed-in member, compares the referrer and current URL
 * hosts, checks the posted and query values, and enforces a ten-second gap between posts through
 * the "gif" cookie. If the shared status still holds the proceed value, it calls GetCartTotal and
 * CheckShop (shop requests only), then CollectFields, then SaveRecord. SaveRecord writes the XML
 * record, its listing and index entries, and for shop requests the cart items through
 * WriteCartItems and WriteCartItem. Every step reports failure by changing status and appending a
 * message to output, so the order of calls decides which later steps run.
 */
using System;
using FileStore;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

public class inc_xx1c : System.Web.UI.Page
{
    /// <summary>
    /// Shared pass/fail flag for the whole request: Page_Load replaces it with the posted "n"
    /// value, and each later stage runs only while it still equals the constant compared in
    /// Page_Load; every check that fails assigns a different constant.
    /// </summary>
    private string status = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// Per-type field counts filled by CollectFields; SaveRecord writes each count next to the
    /// matching value and ID lists, so a count must stay in step with its lists.
    /// </summary>
    private int textFieldCount = 0;
    private int areaFieldCount = 0;
    private int nameFieldCount = 0;
    private int listFieldCount = 0;
    private int optionFieldCount = 0;
    /// <summary>
    /// Value lists built by CollectFields; each entry is preceded by the separator, so a list with
    /// n entries splits into n + 1 parts with an empty part first.
    /// </summary>
    private string textValues = "";
    private string areaValues = "";
    private string nameValues = "";
    private string listValues = "";
    private string optionValues = "";
    /// <summary>
    /// ID lists in the same leading-separator form as the value lists, which is why CollectFields
    /// reads entry i at split index i + 1.
    /// </summary>
    private string textFieldIds = "";
    private string areaFieldIds = "";
    private string nameFieldIds = "";
    private string listFieldIds = "";
    private string optionFieldIds = "";
    /// <summary>
    /// Only text fields keep formats and labels; the format decides link handling and the label is
    /// used in required-field messages.
    /// </summary>
    private string textFieldFormats = "";
    private string textFieldLabels = "";
    /// <summary>
    /// Accumulated reply text; any method may append a message, and Page_Load writes it out once at
    /// the end.
    /// </summary>
    private string output = "";
    private string tagText = "";
    private string extraText = "";
    /// <summary>
    /// Holds the raw member string until the split succeeds, then the third '|' part; SaveRecord
    /// uses it for the review-mode checks.
    /// </summary>
    private string memberLevel = "";
    private string memberId = "";
    private string requestClass = "";
    /// <summary>
    /// Posted "n" value; it also becomes status, so it decides whether the request gets past the
    /// first gate.
    /// </summary>
    private string formValue = "";
    private string formCategory = "";
    private string formSubCategory = "";
    private string indexPrefix = "";
    /// <summary>
    /// Record ID, set from RequestStamp after the random suffix is added; it names the record
    /// folder and file and is the key in every index entry.
    /// </summary>
    private string recordId = "";
    private string recordTitle = "";
    private string targetFolder = "";
    private string indexSuffix = "";
    /// <summary>
    /// Starts as formName plus a separator and is extended from the page ID segments; WriteCartItem
    /// overwrites it, so SaveRecord must finish its own listing writes before cart items are
    /// written.
    /// </summary>
    private string categoryPath = "";
    /// <summary>
    /// Page ID with a default value; only the parts after its first '_' are used.
    /// </summary>
    private string pageId = StringHelper.DecodeText("MAA=");
    private string formName = "";
    /// <summary>
    /// Module mode read for formName; ClearParentCaches walks parent folders only when it equals
    /// one specific constant.
    /// </summary>
    private string folderMode = StringHelper.DecodeText("MQA=");
    /// <summary>
    /// Time-based ID built in the constructor and extended with a random suffix in Page_Load; it
    /// serves as the record ID, the base of cart item IDs and the order number shown to the user.
    /// </summary>
    public string RequestStamp;
    /// <summary>
    /// Parallel link lists built by CollectFields; each entry ends with the separator, and
    /// SaveRecord reads them position by position, so entry i of each list belongs to the same
    /// link.
    /// </summary>
    private string linkFolders = "";
    private string linkValues = "";
    private string linkFlags = "";
    /// <summary>
    /// Parallel link lists for one cart item, in the same trailing-separator form as the record
    /// link lists and consumed by WriteCartItem.
    /// </summary>
    private string itemFolders = "";
    private string itemValues = "";
    private string itemFlags = "";
    /// <summary>
    /// Comma list of required field IDs posted as "m"; CollectFields rewrites and wraps it before
    /// each lookup.
    /// </summary>
    private string requiredFields = "";
    /// <summary>
    /// Shop name from the query string; when it is non-empty the request also runs the cart and
    /// shop-configuration steps.
    /// </summary>
    private string shopKey = "";
    /// <summary>
    /// Cart total text from GetCartTotal; it replaces the "%cz%" token in text fields and is shown
    /// in the order summary.
    /// </summary>
    private string cartTotal = "";
    /// <summary>
    /// Extra keys the form must define, checked by RequireFormField when the shop checks pass.
    /// </summary>
    private string requiredKey1 = "";
    private string requiredKey2 = "";
    private string requiredKey3 = "";
    protected HtmlForm form1;

    public inc_xx1c()
    {
        // Converting the time to text and back drops the sub-second part, so the stamp holds only
        // what ToString prints.
        DateTime now = DateTime.Now;
        now = Convert.ToDateTime(now.ToString());
        // Removing three separator characters leaves a compact stamp made mostly of the date and
        // time digits; its exact layout depends on the current culture's date format.
        RequestStamp = now.ToString().Replace(StringHelper.DecodeText("LQA="), "").Replace(StringHelper.DecodeText("IAA="), "").Replace(StringHelper.DecodeText("OgA="), "");
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        //当前登录会员
        try
        {
            // CurrentMember returns a '|'-separated string: part 0 is the member ID and part 2 the
            // level. If there are fewer than three parts the exception is swallowed, memberId
            // stays empty and memberLevel keeps the whole unsplit string.
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
        }
        catch
        {
        }
        //当前登录会员获取完成
        string localKey = KeyProvider.Referrer();
        // The current URL is URL-decoded before its host is taken, while the referrer is used as
        // it is.
        string domainKey = UrlTextCodec.UrlDecodeText(KeyProvider.CurrentUrl());
        try
        {
            // If either host lookup throws, the exception is swallowed and the comparison below
            // uses whatever values were assigned before the failure.
            localKey = ConfigUtils.GetDomain(localKey);
            domainKey = ConfigUtils.GetDomain(domainKey);
        }
        catch { }
        // When the referrer host differs from this page's host, status is set to the failure
        // constant and no message is added.
        if (localKey != domainKey)
        {
            status = StringHelper.DecodeText("MAA=");
            output += "";
        }

        try
        {
            // A missing field makes the indexer return null, so ToString throws and the catch
            // records the failure; the same pattern is used for every required value below.
            formValue = (Request.Form["n"]).ToString();
            // The posted value becomes status directly, so only a client that posts the expected
            // value in "n" reaches the save path.
            status = formValue;
        }
        catch
        {
            status = StringHelper.DecodeText("MAA=");
            output += StringHelper.DecodeText("DQAKADwAYgByAC8APgB1mGKXLU6hbAlnvotuf0kARAAOTk4AYQBtAGUAL2YcIGgAaQBkAF8AYwB6AB0ghHZoiFVTQ1EgfQIw");
        }
        try
        {
            // A missing "m" field fails the request; an empty one only means that no text field is
            // treated as required.
            requiredFields = (Request.Form["m"]).ToString();
        }
        catch
        {
            status = StringHelper.DecodeText("MAA=");
            output += StringHelper.DecodeText("DQAKADwAYgByAC8APgB1mGKXLU6hbAlnvotuf8Vfa1h5mBwgaABpAGQAXwBiAHQAHSAM/8Vfa1h5mN1PWFuEdi9mHCANTv2AOk56eoR2aIhVU0NRIH2EdkkARAAdIAz/SQBEAPSVKHUXkPdT+HbejwIw");
        }
        DateTime cr = Convert.ToDateTime(DateTime.Now);
        // First visit: create the "gif" cookie holding the current time. SaveRecord refreshes it
        // after each successful write.
        if (Request.Cookies["gif"] == null)
        {
            GJ_cook.EnsureCookie("gif");
            GJ_cook.AddValue("gif", "gif0", cr.ToString());
            GJ_cook.ChangeValue("gif", "gif0", cr.ToString());
        }
        else
        {
            // A stored time that cannot be parsed throws here, because this line is outside any
            // try block.
            DateTime old = Convert.ToDateTime(Request.Cookies["gif"]["gif0"]);
            TimeSpan gtt = cr - old;
            // A post within ten seconds of the last successful save fails. The check needs a
            // strictly positive gap, so a stored time equal to or later than now is let through;
            // both comparisons are evaluated because '&' does not short-circuit.
            if (gtt.TotalSeconds < 10 & gtt.TotalSeconds > 0)
            {
                status = StringHelper.DecodeText("MAA=");
                output += StringHelper.DecodeText("qGDyXc9+0GOkThBin1IM//eLDXoOVI1R1Ys=");
            }
        }

        if (Request.QueryString[StringHelper.DecodeText("cwBwAG0AawA=")] != null)
        {
            shopKey = Request.QueryString[StringHelper.DecodeText("cwBwAG0AawA=")].ToString();
            // The shop key later becomes a folder and file name in mapped paths, so it must pass
            // the same folder-name test as the other path parts.
            if (!IsFolderName(shopKey))
            {
                status = StringHelper.DecodeText("MAA=");
                output += "&{$write_wrong0|html_zz.xml}";
            }
        }

        try
        {
            // Request[...] searches the query string, form, cookies and server variables in turn,
            // so "clas" may come from any of them.
            requestClass = (Request["clas"]).ToString();
        }
        catch
        {
            status = StringHelper.DecodeText("MAA=");
            output += StringHelper.DecodeText("DQAKADwAYgByAC8APgB1mGKXLU6hbAlnvotuf0kARAAOTk4AYQBtAGUAL2YcIGgAaQBkAF8AeAB6AB0ghHZoiFVTQ1EgfQIw");
        }

        try
        {
            // formName names the form's settings file and becomes the first segment of
            // categoryPath.
            formName = (Request["class"]).ToString();
        }
        catch
        {
            status = StringHelper.DecodeText("MAA=");
            output += StringHelper.DecodeText("DQAKADwAYgByAC8APgB1mGKXLU6hbAlnvotuf0kARAAOTk4AYQBtAGUAL2YcIEgAaQBkAG0AawAdIIR2aIhVU0NRIH0CMA==");
        }

        // A null or invalid form name sets the failure status, but the module lookup and path
        // build below still run with that value.
        if (!IsFolderName(formName))
        {
            status = StringHelper.DecodeText("MAA=");
            output += "&{$write_wrong0|html_zz.xml}";
        }
        folderMode = PageFileStore.ReadModuleValue(formName);
        categoryPath = formName + "/";
        try
        {
            pageId = (Request[StringHelper.DecodeText("SABpAGQAcwBjAA==")]).ToString();
        }
        catch
        {
            status = StringHelper.DecodeText("MAA=");
            output += StringHelper.DecodeText("DQAKADwAYgByAC8APgB1mGKXLU6hbAlnvotuf0kARAAOTk4AYQBtAGUAL2YcIEgAaQBkAHMAYwAdIIR2aIhVU0NRIH0CMA==");
        }
        // Each part after the first '_' is added as a path segment. For example "p_x_y" splits
        // into p, x and y, and adds x, a separator, y and a separator to categoryPath; an ID with
        // no '_' adds nothing.
        string[] pageParts = pageId.Split('_');
        if (pageParts.Length > 1)
        {
            string subPath = "";
            for (int i = 1; i < pageParts.Length; i++)
            {
                subPath += pageParts[i] + StringHelper.DecodeText("LwA=");
            }
            categoryPath += subPath;
        }

        //空检测
        if (formValue == "")
        {
            status = StringHelper.DecodeText("MAA=");
            output += "&{$empty0|html_zz.xml}";
        }
        // Main gate: nothing is collected or written unless every check so far has left status at
        // the proceed constant.
        if (status == StringHelper.DecodeText("NAA="))
        {
            // The random suffix makes two posts within the same second less likely to get the same
            // record ID.
            RequestStamp += GenerateRandomSuffix();
            recordId = RequestStamp;
            if (shopKey != "")
            {
                // The cart total is computed before CheckShop and CollectFields because text
                // fields may use it through the "%cz%" token.
                cartTotal = GetCartTotal();
                CheckShop(shopKey);
            }
            // Fields are collected only if the shop checks passed, and CollectFields can change
            // status again before SaveRecord is considered.
            if (status == StringHelper.DecodeText("NAA="))
            {
                CollectFields();
            }

            //开始提交的留言数据
            try
            {
                formCategory = (Request.Form["form"]).ToString();
            }
            catch
            {
                status = StringHelper.DecodeText("MAA=");
                output += "&{$empty0|html_zz.xml}";
            }
            try
            {
                formSubCategory = (Request.Form["cfx"]).ToString();
            }
            catch
            {
                status = StringHelper.DecodeText("MAA=");
                output += StringHelper.DecodeText("DQAKAHWYYpctTqFsCWe+i25/SQBEAA5OTgBhAG0AZQAvZhwgSABpAGQAXwBzAGIAHSCEdmiIVVNDUSB9AjA=");
            }
            // Unlike the fields above, "manage" is read without ToString, so a missing value is
            // null and is rejected by IsFolderName rather than by a catch.
            targetFolder = Request.Form["manage"];
            // The record ID, target folder, category and subcategory all become parts of file
            // paths or index names, so each must pass validation before SaveRecord runs.
            if (InputValidator.IsValidString(recordId) == false || !IsFolderName(targetFolder) || !IsFolderName(formCategory) || !IsFolderName(formSubCategory))
            {
                status = StringHelper.DecodeText("MAA=");
                output += "&{$write_wrong0|html_zz.xml}";
            }
            if (status == StringHelper.DecodeText("NAA="))
            {
                SaveRecord();
            }
        }

        // Swapping characters before Trim and swapping back afterwards lets Trim strip the first
        // character only where it sits at either end of the tag text.
        tagText = tagText.Replace(StringHelper.DecodeText("fAA="), StringHelper.DecodeText("IAA="));
        tagText = tagText.Trim();
        tagText = tagText.Replace(StringHelper.DecodeText("IAA="), StringHelper.DecodeText("fAA="));
        // The reply is output, tagText, status and extraText joined by the same delimiter, so the
        // client can split it into four parts and read the status from the third.
        output = output + StringHelper.DecodeText("PQA9AA==") + tagText + StringHelper.DecodeText("PQA9AA==") + status + StringHelper.DecodeText("PQA9AA==") + extraText;
        Response.Write(output);
    }

    /// <summary>
    /// Checks that the shop's files exist and that its configuration defines the field names and
    /// values the cart process needs. Each missing item adds its own message and sets the failure
    /// status, so several problems can be reported at once.
    /// </summary>
    private void CheckShop(string shop)
    {
        // The shop configuration must exist, in a file named after the shop inside a folder of the
        // same name; without it the shop is reported as missing.
        string path = Server.MapPath(StringHelper.DecodeText("") + shop + StringHelper.DecodeText("LwA=") + shop + StringHelper.DecodeText(""));
        string fieldNames;
        if (File.Exists(path))
        {
            path = Server.MapPath(StringHelper.DecodeText("") + shop + StringHelper.DecodeText(""));
            // Two parallel comma lists are read from the shop settings: field names and their
            // values, used in matching positions by CountMatches.
            fieldNames = ConfigUtils.ReadXmlValue(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string fieldValues = ConfigUtils.ReadXmlValue(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            // The presence test is a substring search over the whole name list, not an exact match
            // on one entry.
            if (fieldNames.IndexOf(StringHelper.DecodeText("ZgBkAHMAYgAwAA==")) == -1)
            {
                status = StringHelper.DecodeText("MAA=");
                output = output + StringHelper.DecodeText("DQAKADwAYgByAC8APgAhaldX") + shop + StringHelper.DecodeText("LU4Al4GJBVMrVKdj9k5JAEQAOk5mAGQAcwBiADAAhHYcIEBiXlyii1VTHSCnY/ZOAjA=");
            }
            else if (CountMatches(fieldNames, fieldValues, StringHelper.DecodeText("ZgBkAHMAYgAwAA=="), StringHelper.DecodeText("OQAxAHwA") + formName) == 0)
            {
                status = StringHelper.DecodeText("MAA=");
                output = output + StringHelper.DecodeText("DQAKADwAYgByAC8APgAhaldX") + shop + StringHelper.DecodeText("LU6EdmYAZABzAGIAMACnY/ZOAJeBiXNRVIAhaldX") + HttpUtility.HtmlEncode(formName);
            }
            // Each RequireShopField call adds its own message when its field name is missing; none
            // of them stops the later calls.
            RequireShopField(shop, fieldNames, StringHelper.DecodeText("ZgBkAHMAYgAxAA=="), StringHelper.DecodeText("LU4Al4GJBVMrVKdj9k5JAEQAOk5mAGQAcwBiADEAhHYcIEZVwVQWf/dTHSCnY/ZOAjA="));
            RequireShopField(shop, fieldNames, StringHelper.DecodeText("ZgBkAHMAYgAyAA=="), StringHelper.DecodeText(""));
            RequireShopField(shop, fieldNames, StringHelper.DecodeText("ZgBkAHMAYgAzAA=="), StringHelper.DecodeText("LU4Al4GJBVMrVKdj9k5JAEQAOk5mAGQAcwBiADMAhHYcIEZVwVTveQZSHSCnY/ZOAjA="));
            RequireShopField(shop, fieldNames, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            RequireShopField(shop, fieldNames, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            RequireShopField(shop, fieldNames, StringHelper.DecodeText(""), StringHelper.DecodeText("LU4Al4GJBVMrVKdj9k5JAEQAOk5mAGQAcwBiADYAhHYcIEZVwVTQjzmNHSCnY/ZOAjA="));
            RequireShopField(shop, fieldNames, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            RequireShopField(shop, fieldNames, StringHelper.DecodeText(""), StringHelper.DecodeText("LU4Al4GJBVMrVKdj9k5JAEQAOk5mAGQAcwBiADgAhHYcIEZVwVQPXP5WHSCnY/ZOAjA="));
            RequireShopField(shop, fieldNames, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            if (fieldNames.IndexOf(StringHelper.DecodeText("ZgBkAHMAYgAxADAA")) == -1)
            {
                status = StringHelper.DecodeText("MAA=");
                output = output + StringHelper.DecodeText("DQAKADwAYgByAC8APgAhaldX") + shop + StringHelper.DecodeText("LU4Al4GJBVMrVKdj9k5JAEQAOk5mAGQAcwBiADEAMACEdhwgKHU3YkkARAAdIKdj9k4CMA==");
            }
            else if (CountMatches(fieldNames, fieldValues, StringHelper.DecodeText("ZgBkAHMAYgAxADAA"), StringHelper.DecodeText("OQAwAA==")) == 0)
            {
                status = StringHelper.DecodeText("MAA=");
                output = output + StringHelper.DecodeText("DQAKADwAYgByAC8APgAhaldX") + shop + StringHelper.DecodeText("");
            }
        }
        else
        {
            status = StringHelper.DecodeText("MAA=");
            output = output + StringHelper.DecodeText("") + shop + StringHelper.DecodeText("DU5YWyhXAjA=");
        }
        requiredKey1 = StringHelper.DecodeText("");
        requiredKey2 = StringHelper.DecodeText("");
        requiredKey3 = StringHelper.DecodeText("");
        // The form's own settings are checked only after every shop check has passed.
        if (status == StringHelper.DecodeText("NAA="))
        {
            path = Server.MapPath(StringHelper.DecodeText("") + formName + StringHelper.DecodeText(""));
            fieldNames = ConfigUtils.ReadXmlValue(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            RequireFormField(fieldNames, requiredKey1);
            RequireFormField(fieldNames, requiredKey2);
            RequireFormField(fieldNames, requiredKey3);
        }
    }

    /// <summary>
    /// Counts the positions where the name list has fieldName and the value list has exactly
    /// expected, skipping empty values. For example names "a,b,a", values "1,,2", fieldName "a" and
    /// expected "2" give 1. The value list must have at least as many entries as the name list, or
    /// the indexer throws.
    /// </summary>
    private int CountMatches(string fieldNames, string fieldValues, string fieldName, string expected)
    {
        // Both lists are split again on every pass, so the cost grows with the square of the list
        // length.
        int fieldCount = fieldNames.Split(',').Length;
        int matches = 0;
        for (int i = 0; i < fieldCount; i++)
        {
            string name = fieldNames.Split(',')[i];
            string value = fieldValues.Split(',')[i];
            if (value != "")
            {
                if (value == expected & name == fieldName)
                {
                    matches++;
                }
            }
        }
        return matches;
    }

    /// <summary>
    /// Adds the given message, prefixed with the shop name, and sets the failure status when
    /// fieldName does not occur anywhere in fieldNames.
    /// </summary>
    private void RequireShopField(string shop, string fieldNames, string fieldName, string message)
    {
        if (fieldNames.IndexOf(fieldName) == -1)
        {
            status = StringHelper.DecodeText("MAA=");
            output = output + StringHelper.DecodeText("DQAKADwAYgByAC8APgAhaldX") + shop + message;
        }
    }

    /// <summary>
    /// Same containment test applied to the form's field list, with the form name and the missing
    /// key in the message.
    /// </summary>
    private void RequireFormField(string fieldNames, string requiredKey)
    {
        if (fieldNames.IndexOf(requiredKey) == -1)
        {
            status = StringHelper.DecodeText("MAA=");
            output = output + StringHelper.DecodeText("DQAKADwAYgByAC8APgAhaldX") + formName + StringHelper.DecodeText("") + requiredKey + StringHelper.DecodeText("");
        }
    }

    /// <summary>
    /// Writes one cart item as its own record under the shop's folder, in the same XML layout
    /// SaveRecord uses, with one field group that holds the item details. It also records two link
    /// entries: one tied to the member and one tying the item to the form record through
    /// RequestStamp.
    /// </summary>
    private void WriteCartItem(string itemId, string code, string name, string spec, string option1, string option2, string option3, string option4, string remark, string amount)
    {
        string separator = StringHelper.DecodeText("LAA=");
        int itemCount = 0;
        string values = "";
        string fieldIds = "";
        // Fixed list of the field IDs that match the ten values added below, in the same order.
        fieldIds += StringHelper.DecodeText("LABmAGQAcwBiADEALABmAGQAcwBiADIALABmAGQAcwBiADMALABmAGQAcwBiADQALABmAGQAcwBiADUALABmAGQAcwBiADYALABmAGQAcwBiADcALABmAGQAcwBiADgALABmAGQAcwBiADkALABmAGQAcwBiADEAMAAsAGYAZABzAGIAMAA=");
        // Each cart value is URL-encoded before joining, so a comma inside a value cannot split
        // the list.
        values = values + separator + UrlTextCodec.UrlEncodeText(code)
            + separator + UrlTextCodec.UrlEncodeText(name)
            + separator + UrlTextCodec.UrlEncodeText(spec)
            + separator + UrlTextCodec.UrlEncodeText(option1)
            + separator + UrlTextCodec.UrlEncodeText(option2)
            + separator + UrlTextCodec.UrlEncodeText(option3)
            + separator + UrlTextCodec.UrlEncodeText(option4)
            + separator + UrlTextCodec.UrlEncodeText(remark)
            + separator + UrlTextCodec.UrlEncodeText(amount);
        values = values + separator + memberId;
        string folder = StringHelper.DecodeText("");
        // Each link entry is added to the folder, flag and value lists at the same moment so that
        // the three lists stay aligned by position.
        itemFolders = itemFolders + folder + separator;
        itemFlags += StringHelper.DecodeText("MAAsAA==");
        itemValues = itemValues + memberId + separator;
        string stamp = RequestStamp;
        folder = formName;
        values = values + separator + stamp;
        itemFolders = itemFolders + folder + separator;
        itemFlags += StringHelper.DecodeText("MQAsAA==");
        itemValues = itemValues + stamp + separator;
        // This assignment replaces the shared categoryPath, which is why SaveRecord finishes using
        // its own path before cart items are written.
        categoryPath = shopKey + StringHelper.DecodeText("");
        string time = DateTime.Now.ToString();
        string ip = GjService.GJ_Helper.IPAddress;
        string result = StringHelper.DecodeText("MAA=");
        string recordFile = Server.MapPath(StringHelper.DecodeText("") + shopKey + StringHelper.DecodeText("LwA=") + shopKey + StringHelper.DecodeText("LwA=") + itemId + StringHelper.DecodeText("LwA=") + itemId + StringHelper.DecodeText(""));
        // An existing item file means this ID was already written; the item is then skipped and a
        // message is added.
        if (File.Exists(recordFile))
        {
            result = StringHelper.DecodeText("MQA=");
        }
        // Removing the separators shows whether any field held real content.
        string check = values.Replace(separator, "");
        if (check == "")
        {
            result = StringHelper.DecodeText("MgA=");
        }
        // CleanText runs after the emptiness test, so removed characters cannot turn a non-empty
        // item into an empty one.
        values = CleanText(values);
        if (result == StringHelper.DecodeText("MQA="))
        {
            output += StringHelper.DecodeText("");
        }
        else
        {
            string xml = "";
            xml += StringHelper.DecodeText("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
            xml += StringHelper.DecodeText("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
            xml = xml + StringHelper.DecodeText("") + itemId + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAiACAAdgBhAGwAdQBlAD0AIgAiACAAYgB0ADIAPQAiACIAIABiAHQAMwA9ACIAIgAgAGIAdAA0AD0AIgAiACAAYgB0ADUAPQAiACIAIABiAHQANgA9ACIAIgAgAGIAdAA3AD0AIgAiACAAYgB0ADgAPQAiACIAIABiAHQAOQA9ACIAIgAgAGIAdAAxADAAPQAiACIAIAAvAD4ADQAKAA==");
            xml += StringHelper.DecodeText("");
            xml = xml + StringHelper.DecodeText("") + time + StringHelper.DecodeText("IgAgAGYAYgA9ACIA") + memberId + StringHelper.DecodeText("IgAgAGkAcAA9ACIA") + ip + StringHelper.DecodeText("IgAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("") + time + StringHelper.DecodeText("IgAgAGYAYgA9ACIA") + memberId + StringHelper.DecodeText("IgAgACAAaQBwAD0AIgA=") + ip + StringHelper.DecodeText("IgAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("") + recordTitle + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml += StringHelper.DecodeText("");
            xml += StringHelper.DecodeText("");
            xml += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAOQAiACAAdgBhAGwAdQBlAD0AIgAwACIAIAAvAD4ADQAKAA==");
            // Category and subcategory come straight from the form, so they are XML-escaped; the
            // item values were URL-encoded and cleaned earlier.
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAwACIAIAB2AGEAbAB1AGUAPQAiAA==") + System.Security.SecurityElement.Escape(formCategory) + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAxACIAIAB2AGEAbAB1AGUAPQAiAA==") + System.Security.SecurityElement.Escape(formSubCategory) + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            // itemCount stays 0 here, so the item group is written with a count of 0 even though
            // it carries ten values.
            xml = xml + StringHelper.DecodeText("") + itemCount + StringHelper.DecodeText("IgAgAHYAYQBsAHUAZQA9ACIA") + values + StringHelper.DecodeText("IgAgAGsAagBpAGQAPQAiAA==") + fieldIds + StringHelper.DecodeText("IgAvAD4ADQAKAA==");
            xml += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgB6AHcAMgAiACAAZwBzAD0AIgAiACAAdgBhAGwAdQBlAD0AIgAiACAAawBqAGkAZAA9ACIAIgAvAD4ADQAKAA==");
            xml += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgB6AHcAMwAiACAAZwBzAD0AIgAiACAAdgBhAGwAdQBlAD0AIgAiACAAawBqAGkAZAA9ACIAIgAvAD4ADQAKAA==");
            xml += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgB6AHcANAAiACAAZwBzAD0AIgAiACAAdgBhAGwAdQBlAD0AIgAiACAAawBqAGkAZAA9ACIAIgAgAC8APgANAAoA");
            xml += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgB6AHcANQAiACAAZwBzAD0AIgAiACAAdgBhAGwAdQBlAD0AIgAiACAAawBqAGkAZAA9ACIAIgAgAC8APgANAAoA");
            xml += StringHelper.DecodeText("");
            xml += StringHelper.DecodeText("");
            xml += StringHelper.DecodeText("");
            xml += StringHelper.DecodeText("");
            xml += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgB6AHcAMQAwACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
            xml += StringHelper.DecodeText("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");
            string recordFolder = Server.MapPath(StringHelper.DecodeText("") + shopKey + StringHelper.DecodeText("LwA=") + shopKey + StringHelper.DecodeText("LwA=") + itemId + StringHelper.DecodeText("LwA="));
            // Creates the item folder if needed; existence is checked again below so that an item
            // file that already exists is never appended to.
            if (Directory.Exists(recordFolder))
            {
            }
            else
            {
                Directory.CreateDirectory(recordFolder);
            }
            if (File.Exists(recordFile))
            {
            }
            else
            {
                // Wrapping each list in separators and then collapsing doubled separators gives
                // every list the same leading and trailing layout, so equal split positions line
                // up across the three lists.
                itemFolders = separator + itemFolders + separator;
                itemFolders = itemFolders.Replace(StringHelper.DecodeText("LAAsAA=="), separator);
                itemFlags = separator + itemFlags + separator;
                itemFlags = itemFlags.Replace(StringHelper.DecodeText("LAAsAA=="), separator);
                itemValues = separator + itemValues + separator;
                itemValues = itemValues.Replace(StringHelper.DecodeText("LAAsAA=="), separator);
                // This loop splits on a literal comma, so it relies on the separator constant
                // being that character.
                int linkCount = itemFolders.Split(',').Length;
                for (int i = 0; i < linkCount; i++)
                {
                    // A failure on one link entry, such as a list that is too short, is swallowed
                    // so that the remaining entries and the file write still go ahead.
                    try
                    {
                        string flag = itemFlags.Split(',')[i];
                        string linkFolder = itemFolders.Split(',')[i];
                        string linkValue = itemValues.Split(',')[i];
                        if (linkFolder != "")
                        {
                            LinkMarkup.SaveEntries(flag, itemId, shopKey, linkValue, linkFolder, formCategory, formSubCategory);
                        }
                    }
                    catch
                    {
                    }
                }
                // The item file is written only after its link entries, followed by listing
                // entries under the shop and the category path, and index updates.
                File.AppendAllText(recordFile, xml, Encoding.UTF8);
                PageFileStore.CreateOrAppendEntry(itemId, shopKey + StringHelper.DecodeText(""));
                PageFileStore.CreateOrAppendEntry(itemId, shopKey + StringHelper.DecodeText(""));
                PageFileStore.CreateOrAppendEntry(itemId, shopKey + StringHelper.DecodeText("") + formCategory + StringHelper.DecodeText("XwA=") + formSubCategory);
                PageFileStore.CreateOrAppendEntry(itemId, shopKey + StringHelper.DecodeText("") + formCategory + StringHelper.DecodeText("XwA=") + formSubCategory);
                PageFileStore.CreateOrAppendEntry(itemId, shopKey + StringHelper.DecodeText("") + formCategory + StringHelper.DecodeText("XwA="));
                PageFileStore.CreateOrAppendEntry(itemId, shopKey + StringHelper.DecodeText("") + formSubCategory);
                PageFileStore.CreateOrAppendEntry(itemId, categoryPath + StringHelper.DecodeText("eAB4AA=="));
                PageFileStore.CreateOrAppendEntry(itemId, categoryPath + StringHelper.DecodeText("eAB4AA==") + formCategory + StringHelper.DecodeText("XwA=") + formSubCategory);
                PageFileStore.CreateOrAppendEntry(itemId, categoryPath + StringHelper.DecodeText("eAB4AA==") + formCategory + StringHelper.DecodeText("XwA="));
                PageFileStore.CreateOrAppendEntry(itemId, categoryPath + StringHelper.DecodeText("") + formSubCategory);
                // Propagates the new item into the listing entries of the parent folders when the
                // module mode requires it.
                ClearParentCaches(itemId, categoryPath, formCategory, formSubCategory, StringHelper.DecodeText("MQA="), "");
                string indexValue = indexPrefix + StringHelper.DecodeText("fAA=") + indexSuffix;
                UpdateIndex(itemId, indexValue, shopKey + StringHelper.DecodeText("") + formCategory + StringHelper.DecodeText("XwA=") + formSubCategory);
                UpdateIndex(itemId, indexPrefix + StringHelper.DecodeText("fAA=") + indexSuffix, shopKey + StringHelper.DecodeText("") + formCategory + StringHelper.DecodeText("XwA="));
                UpdateIndex(itemId, indexPrefix + StringHelper.DecodeText("fAA=") + indexSuffix, shopKey + StringHelper.DecodeText("") + formSubCategory);
                UpdateIndex(itemId, indexPrefix + StringHelper.DecodeText("fAA=") + indexSuffix, shopKey + StringHelper.DecodeText(""));
            }
        }
    }

    /// <summary>
    /// Loads the form's field definitions from its settings file, sorts the fields into five types,
    /// then reads each field's posted value into that type's value list. Text fields also get
    /// required checks, placeholder replacement and optional link checks against files elsewhere.
    /// </summary>
    private void CollectFields()
    {
        string separator = StringHelper.DecodeText("LAA=");
        string settingsFile = System.Web.HttpContext.Current.Server.MapPath("{xmlu}data/guestbook/biaodan/" + formName + ".xml");
        // Four parallel comma lists are read: IDs, labels, types and formats. Each must have at
        // least as many entries as the ID list, or the indexer in the loop below throws outside
        // any try block.
        string fieldIds = ConfigUtils.ReadXmlValue(settingsFile, "ID", "ID");
        string fieldLabels = ConfigUtils.ReadXmlValue(settingsFile, "Id", "Id");
        string fieldTypes = ConfigUtils.ReadXmlValue(settingsFile, "type", "type");
        string fieldFormats = ConfigUtils.ReadXmlValue(settingsFile, "Valid", "Valid");
        // Doubled separators are collapsed so that empty gaps do not shift later positions.
        fieldIds = fieldIds.Replace(StringHelper.DecodeText("LAAsAA=="), separator);
        fieldLabels = fieldLabels.Replace(StringHelper.DecodeText("LAAsAA=="), separator);
        fieldTypes = fieldTypes.Replace(StringHelper.DecodeText("LAAsAA=="), separator);
        fieldFormats = fieldFormats.Replace(StringHelper.DecodeText("LAAsAA=="), separator);
        int fieldCount = fieldIds.Split(',').Length;
        for (int i = 0; i < fieldCount; i++)
        {
            string id = fieldIds.Split(',')[i];
            string label = fieldLabels.Split(',')[i];
            string type = fieldTypes.Split(',')[i];
            string format = fieldFormats.Split(',')[i];
            // Positions with an empty ID are skipped, so a stray trailing separator adds no field.
            if (id != "")
            {
                // Any type other than the five constants is ignored, and its field is neither read
                // nor saved.
                if (type == StringHelper.DecodeText("MQA="))
                {
                    textFieldCount++;
                    textFieldIds = textFieldIds + separator + id;
                    textFieldFormats = textFieldFormats + separator + format;
                    textFieldLabels = textFieldLabels + separator + label;
                }
                else if (type == StringHelper.DecodeText("MgA="))
                {
                    areaFieldCount++;
                    areaFieldIds = areaFieldIds + separator + id;
                }
                else if (type == StringHelper.DecodeText("MwA="))
                {
                    nameFieldCount++;
                    nameFieldIds = nameFieldIds + separator + id;
                }
                else if (type == StringHelper.DecodeText("NAA="))
                {
                    listFieldCount++;
                    listFieldIds = listFieldIds + separator + id;
                }
                else if (type == StringHelper.DecodeText("NQA="))
                {
                    optionFieldCount++;
                    optionFieldIds = optionFieldIds + separator + id;
                }
            }
        }

        string fieldId;
        for (int i = 0; i < textFieldCount; i++)
        {
            try
            {
                // Index i + 1 skips the empty part before the leading separator.
                fieldId = textFieldIds.Split(',')[i + 1];
                string format = textFieldFormats.Split(',')[i + 1];
                string label = textFieldLabels.Split(',')[i + 1];
                if (requiredFields != "")
                {
                    // The required list is rewritten and wrapped again on every pass, so it gains
                    // one more separator at each end each time; the containment test with
                    // separators on both sides still matches whole IDs only.
                    requiredFields = requiredFields.Replace(StringHelper.DecodeText("DP8="), separator);
                    requiredFields = separator + requiredFields + separator;
                    if (requiredFields.IndexOf(separator + fieldId + separator) != -1)
                    {
                        // Whitespace alone counts as empty for a required field. A missing field
                        // throws here and goes to the catch below.
                        if (Request.Form[fieldId].ToString().Trim() == "")
                        {
                            status = StringHelper.DecodeText("MAA=");
                            output = output + "&{$write_wrong_shuru0|html_zz.xml}" + UrlTextCodec.UrlDecodeText(label) + "&{$write_wrong_shuru1|html_zz.xml}";
                        }
                    }
                }
                string value = Request.Form[fieldId].ToString();
                // A placeholder token is replaced with the member ID, or with fixed text for
                // visitors who are not signed in.
                if (memberId != "")
                {
                    value = value.Replace(StringHelper.DecodeText("WwAtACQAeQBoAG0AJAAtAF0A"), memberId);
                }
                else
                {
                    value = value.Replace(StringHelper.DecodeText("WwAtACQAeQBoAG0AJAAtAF0A"), StringHelper.DecodeText("Kmd7dkaW"));
                }
                value = value.Replace(StringHelper.DecodeText("WwAtACQAcwBqACQALQBdAA=="), DateTime.Now.ToString());
                // Server-side tokens for the client IP and the cart total; the cart total is empty
                // when no shop key was given.
                value = value.Replace("%IP%", GjService.GJ_Helper.IPAddress);
                value = value.Replace("%cz%", cartTotal);
                // A format without '|' means a plain field, unless it equals the constant below,
                // in which case the raw value is also recorded as a link with an empty folder,
                // which SaveRecord's link loop skips.
                if (format.IndexOf('|') == -1)
                {
                    if (format == StringHelper.DecodeText("OQAwAA=="))
                    {
                        string linkValue = value;
                        string linkFolder = "";
                        // This value is stored raw, without CleanText or URL encoding, unlike
                        // ordinary text values.
                        textValues = textValues + separator + value;
                        linkFolders = linkFolders + linkFolder + separator;
                        linkFlags += StringHelper.DecodeText("MAAsAA==");
                        linkValues = linkValues + linkValue + separator;
                    }
                    else
                    {
                        textValues = textValues + separator + UrlTextCodec.UrlEncodeText(CleanText(value));
                    }
                }
                else
                {
                    string linkValue = value;
                    // For a format of the form "x|folder", the part after '|' names the linked
                    // folder, and the value must name an existing record in it.
                    string linkFolder = format.Split('|')[1];
                    string linkedFile = Server.MapPath("{xmlu}data/guestbook/run/" + linkFolder + StringHelper.DecodeText("LwA=") + linkFolder + StringHelper.DecodeText("LwA=") + linkValue + StringHelper.DecodeText("LwA=") + linkValue + ".xml");
                    if (File.Exists(linkedFile))
                    {
                        textValues = textValues + separator + value;
                        linkFolders = linkFolders + linkFolder + separator;
                        linkFlags += StringHelper.DecodeText("MQAsAA==");
                        linkValues = linkValues + linkValue + separator;
                    }
                    else
                    {
                        // A missing linked record adds a message naming the field and folder and
                        // sets a status that differs from the proceed value, which blocks
                        // SaveRecord.
                        output = output + StringHelper.DecodeText("") + UrlTextCodec.UrlDecodeText(label) + StringHelper.DecodeText("HCA=") + fieldId + StringHelper.DecodeText("HSAtToR2") + linkFolder + StringHelper.DecodeText("IWpXV4VRuVtJAEQADU5YWyhXG/8=");
                        status = StringHelper.DecodeText("LQAxAA==");
                    }
                }
            }
            catch
            {
                // Any exception in this field, usually a missing posted value, is reported by
                // field ID and blocks the save.
                fieldId = textFieldIds.Split(',')[i + 1];
                output = output + StringHelper.DecodeText("") + fieldId + StringHelper.DecodeText("HSCEdqdj9k4b/w==");
                status = StringHelper.DecodeText("LQAxAA==");
            }
        }

        for (int i = 0; i < areaFieldCount; i++)
        {
            try
            {
                fieldId = areaFieldIds.Split(',')[i + 1];
                // Area values are cleaned and URL-encoded in the same order as areaFieldIds.
                areaValues = areaValues + separator + UrlTextCodec.UrlEncodeText(CleanText(Request.Form[fieldId].ToString()));
            }
            catch
            {
                fieldId = areaFieldIds.Split(',')[i + 1];
                output = output + StringHelper.DecodeText("") + fieldId + StringHelper.DecodeText("HSCEdqdj9k4b/w==");
                status = StringHelper.DecodeText("LQAxAA==");
            }
        }

        for (int i = 0; i < nameFieldCount; i++)
        {
            try
            {
                fieldId = nameFieldIds.Split(',')[i + 1];
                nameValues = nameValues + separator + UrlTextCodec.UrlEncodeText(CleanText(Request.Form[StringHelper.DecodeText("") + fieldId].ToString()));
            }
            catch
            {
                fieldId = nameFieldIds.Split(',')[i + 1];
                output = output + StringHelper.DecodeText("") + fieldId + StringHelper.DecodeText("HSCEdqdj9k4b/w==");
                status = StringHelper.DecodeText("LQAxAA==");
            }
        }

        for (int i = 0; i < listFieldCount; i++)
        {
            try
            {
                fieldId = listFieldIds.Split(',')[i + 1];
                // List values are not cleaned or encoded here; SaveRecord later applies CleanText
                // to the whole list.
                listValues = listValues + separator + Request.Form[StringHelper.DecodeText("") + fieldId].ToString();
            }
            catch
            {
                fieldId = listFieldIds.Split(',')[i + 1];
                output = output + StringHelper.DecodeText("") + fieldId + StringHelper.DecodeText("HSCEdqdj9k4b/w==");
                status = StringHelper.DecodeText("LQAxAA==");
            }
        }

        for (int i = 0; i < optionFieldCount; i++)
        {
            try
            {
                fieldId = optionFieldIds.Split(',')[i + 1];
                optionValues = optionValues + separator + UrlTextCodec.UrlEncodeText(CleanText(Request.Form[fieldId].ToString()));
            }
            catch
            {
                fieldId = optionFieldIds.Split(',')[i + 1];
                output = output + StringHelper.DecodeText("") + fieldId + StringHelper.DecodeText("HSCEdqdj9k4b/w==");
                status = StringHelper.DecodeText("LQAxAA==");
            }
        }
    }

    /// <summary>
    /// Writes the collected form data as one XML record file under the target folder and its record
    /// ID, then records links, listing entries and index entries. For shop requests it then writes
    /// the cart items and the order summary. A local result code chooses between skipping a
    /// duplicate, rejecting empty input, silently stopping on a review-mode failure, or writing.
    /// </summary>
    private void SaveRecord()
    {
        string separator = StringHelper.DecodeText("LAA=");
        string time = DateTime.Now.ToString();
        string ip = GjService.GJ_Helper.IPAddress;
        string result = StringHelper.DecodeText("MAA=");
        string recordFile = Server.MapPath(StringHelper.DecodeText("") + targetFolder + StringHelper.DecodeText("LwA=") + targetFolder + StringHelper.DecodeText("LwA=") + recordId + StringHelper.DecodeText("LwA=") + recordId + StringHelper.DecodeText(""));
        // An existing record file marks the request as a duplicate; the result code then leads to
        // the "unpass" message instead of a write.
        if (File.Exists(recordFile))
        {
            result = StringHelper.DecodeText("MQA=");
        }
        string settingsFile = Server.MapPath(StringHelper.DecodeText("") + targetFolder + StringHelper.DecodeText("LwA=") + targetFolder + StringHelper.DecodeText(""));
        if (File.Exists(settingsFile))
        {
            // The target folder's "spkg" setting chooses the review mode: one mode needs a
            // signed-in member, the other needs a member level that parses as an integer of at
            // least 60.
            string reviewMode = ConfigUtils.ReadXmlValue(settingsFile, "spkg", "spkg");
            if (reviewMode == StringHelper.DecodeText("MQA="))
            {
                if (memberLevel == "")
                {
                    status = StringHelper.DecodeText("MAA=");
                    output += "<tr><td nowrap bgcolor=#333333 height=30 align=center><b><font color=#fff>{$shuju_cuowu|html_zz.xml}</font></b></td></tr>";
                    result = StringHelper.DecodeText("MwA=");
                }
            }
            else if (reviewMode == StringHelper.DecodeText("MgA="))
            {
                if (memberLevel == "")
                {
                    status = StringHelper.DecodeText("MAA=");
                    output += "<tr><td nowrap bgcolor=#333333 height=30 align=center><b><font color=#fff>{$shuju_cuowu|html_zz.xml}</font></b></td></tr>";
                    result = StringHelper.DecodeText("MwA=");
                }
                else
                {
                    int days = 0;
                    try
                    {
                        // For example a level of "75" passes, "30" is blocked, and "vip" fails to
                        // parse and is blocked in the catch. Only the parse failure also sets
                        // status.
                        days = Convert.ToInt32(memberLevel);
                        if (days < 60)
                        {
                            output += "<tr><td nowrap bgcolor=#333333 height=30 align=center><b><font color=#fff>{$shuju_cuowu|html_zz.xml}</font></b></td></tr>";
                            result = StringHelper.DecodeText("MwA=");
                        }
                    }
                    catch
                    {
                        status = StringHelper.DecodeText("MAA=");
                        output += "<tr><td nowrap bgcolor=#333333 height=30 align=center><b><font color=#fff>{$shuju_cuowu|html_zz.xml}</font></b></td></tr>";
                        result = StringHelper.DecodeText("MwA=");
                    }
                }
            }
        }
        // Joining all five value lists and removing separators tests whether any field had
        // content; only then is CleanText applied.
        string allValues = textValues + areaValues + nameValues + listValues + optionValues;
        allValues = allValues.Replace(separator, "");
        if (allValues == "")
        {
            result = StringHelper.DecodeText("MgA=");
        }
        textValues = CleanText(textValues);
        areaValues = CleanText(areaValues);
        nameValues = CleanText(nameValues);
        listValues = CleanText(listValues);
        optionValues = CleanText(optionValues);
        if (result == StringHelper.DecodeText("MQA="))
        {
            output += "&{$unpass0|html_zz.xml}";
        }
        else if (result == StringHelper.DecodeText("MgA="))
        {
            output += "&{$failed0|html_zz.xml}";
        }
        else
        {
            // A review-mode rejection returns here; its message has already been added, and status
            // changes only on some of those paths.
            if (result == StringHelper.DecodeText("MwA="))
            {
                return;
            }
            string xml = "";
            xml += StringHelper.DecodeText("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
            xml += StringHelper.DecodeText("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
            xml = xml + StringHelper.DecodeText("") + recordId + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAiACAAdgBhAGwAdQBlAD0AIgAiACAAYgB0ADIAPQAiACIAIABiAHQAMwA9ACIAIgAgAGIAdAA0AD0AIgAiACAAYgB0ADUAPQAiACIAIABiAHQANgA9ACIAIgAgAGIAdAA3AD0AIgAiACAAYgB0ADgAPQAiACIAIABiAHQAOQA9ACIAIgAgAGIAdAAxADAAPQAiACIAIAAvAD4ADQAKAA==");
            xml += StringHelper.DecodeText("");
            xml = xml + StringHelper.DecodeText("") + time + StringHelper.DecodeText("IgAgAGYAYgA9ACIA") + memberId + StringHelper.DecodeText("IgAgAGkAcAA9ACIA") + ip + StringHelper.DecodeText("IgAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("") + time + StringHelper.DecodeText("IgAgAGYAYgA9ACIA") + memberId + StringHelper.DecodeText("IgAgACAAaQBwAD0AIgA=") + ip + StringHelper.DecodeText("IgAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("") + recordTitle + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml += StringHelper.DecodeText("");
            xml += StringHelper.DecodeText("");
            xml += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAOQAiACAAdgBhAGwAdQBlAD0AIgAwACIAIAAvAD4ADQAKAA==");
            // Category values are XML-escaped because they are placed inside attributes; field
            // values rely on the cleaning and encoding done earlier.
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAwACIAIAB2AGEAbAB1AGUAPQAiAA==") + System.Security.SecurityElement.Escape(formCategory) + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAxACIAIAB2AGEAbAB1AGUAPQAiAA==") + System.Security.SecurityElement.Escape(formSubCategory) + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            // Each field type gets one element holding its count, its value list and its ID list,
            // all in the same leading-separator order.
            xml = xml + StringHelper.DecodeText("") + textFieldCount + StringHelper.DecodeText("IgAgAHYAYQBsAHUAZQA9ACIA") + textValues + StringHelper.DecodeText("IgAgAGsAagBpAGQAPQAiAA==") + textFieldIds + StringHelper.DecodeText("IgAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("") + areaFieldCount + StringHelper.DecodeText("IgAgAHYAYQBsAHUAZQA9ACIA") + areaValues + StringHelper.DecodeText("IgAgAGsAagBpAGQAPQAiAA==") + areaFieldIds + StringHelper.DecodeText("IgAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("") + nameFieldCount + StringHelper.DecodeText("IgAgAHYAYQBsAHUAZQA9ACIA") + nameValues + StringHelper.DecodeText("IgAgAGsAagBpAGQAPQAiAA==") + nameFieldIds + StringHelper.DecodeText("IgAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("") + listFieldCount + StringHelper.DecodeText("IgAgAHYAYQBsAHUAZQA9ACIA") + listValues + StringHelper.DecodeText("IgAgAGsAagBpAGQAPQAiAA==") + listFieldIds + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml = xml + StringHelper.DecodeText("") + optionFieldCount + StringHelper.DecodeText("IgAgAHYAYQBsAHUAZQA9ACIA") + optionValues + StringHelper.DecodeText("IgAgAGsAagBpAGQAPQAiAA==") + optionFieldIds + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml += StringHelper.DecodeText("");
            xml += StringHelper.DecodeText("");
            xml += StringHelper.DecodeText("");
            xml += StringHelper.DecodeText("");
            xml += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgB6AHcAMQAwACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
            xml += StringHelper.DecodeText("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");
            string recordFolder = Server.MapPath(StringHelper.DecodeText("") + targetFolder + StringHelper.DecodeText("LwA=") + targetFolder + StringHelper.DecodeText("LwA=") + recordId + StringHelper.DecodeText("LwA="));
            if (Directory.Exists(recordFolder))
            {
            }
            else
            {
                Directory.CreateDirectory(recordFolder);
            }
            // The file check is repeated after the folder is created, so an existing record is
            // never appended to.
            if (File.Exists(recordFile))
            {
            }
            else
            {
                // Same wrapping and collapsing as in WriteCartItem, so that positions line up
                // across the three link lists before they are split on a literal comma.
                linkFolders = separator + linkFolders + separator;
                linkFolders = linkFolders.Replace(StringHelper.DecodeText("LAAsAA=="), separator);
                linkFlags = separator + linkFlags + separator;
                linkFlags = linkFlags.Replace(StringHelper.DecodeText("LAAsAA=="), separator);
                linkValues = separator + linkValues + separator;
                linkValues = linkValues.Replace(StringHelper.DecodeText("LAAsAA=="), separator);
                int linkCount = linkFolders.Split(',').Length;
                for (int i = 0; i < linkCount; i++)
                {
                    try
                    {
                        string flag = linkFlags.Split(',')[i];
                        string linkFolder = linkFolders.Split(',')[i];
                        string linkValue = linkValues.Split(',')[i];
                        if (linkFolder != "")
                        {
                            // Link entries use formName as the source, while the record itself is
                            // stored under targetFolder.
                            LinkMarkup.SaveEntries(flag, recordId, formName, linkValue, linkFolder, formCategory, formSubCategory);
                        }
                    }
                    catch
                    {
                    }
                }
                File.AppendAllText(recordFile, xml, Encoding.UTF8);
                // Listing entries are added under the target folder, its category combinations and
                // the category path; ClearParentCaches then covers the parent folders.
                PageFileStore.CreateOrAppendEntry(recordId, targetFolder + StringHelper.DecodeText(""));
                PageFileStore.CreateOrAppendEntry(recordId, targetFolder + StringHelper.DecodeText(""));
                PageFileStore.CreateOrAppendEntry(recordId, targetFolder + StringHelper.DecodeText("") + formCategory + StringHelper.DecodeText("XwA=") + formSubCategory);
                PageFileStore.CreateOrAppendEntry(recordId, targetFolder + StringHelper.DecodeText("") + formCategory + StringHelper.DecodeText("XwA=") + formSubCategory);
                PageFileStore.CreateOrAppendEntry(recordId, targetFolder + StringHelper.DecodeText("") + formCategory + StringHelper.DecodeText("XwA="));
                PageFileStore.CreateOrAppendEntry(recordId, targetFolder + StringHelper.DecodeText("") + formSubCategory);
                PageFileStore.CreateOrAppendEntry(recordId, categoryPath + StringHelper.DecodeText("eAB4AA=="));
                PageFileStore.CreateOrAppendEntry(recordId, categoryPath + StringHelper.DecodeText("eAB4AA==") + formCategory + StringHelper.DecodeText("XwA=") + formSubCategory);
                PageFileStore.CreateOrAppendEntry(recordId, categoryPath + StringHelper.DecodeText("eAB4AA==") + formCategory + StringHelper.DecodeText("XwA="));
                PageFileStore.CreateOrAppendEntry(recordId, categoryPath + StringHelper.DecodeText("") + formSubCategory);
                ClearParentCaches(recordId, categoryPath, formCategory, formSubCategory, StringHelper.DecodeText("MQA="), "");
                string indexValue = indexPrefix + StringHelper.DecodeText("fAA=") + indexSuffix;
                // The same record ID is put into four indexes of decreasing detail: category with
                // subcategory, category only, subcategory only, and the whole folder.
                UpdateIndex(recordId, indexValue, targetFolder + StringHelper.DecodeText("") + formCategory + StringHelper.DecodeText("XwA=") + formSubCategory);
                UpdateIndex(recordId, indexPrefix + StringHelper.DecodeText("fAA=") + indexSuffix, targetFolder + StringHelper.DecodeText("") + formCategory + StringHelper.DecodeText("XwA="));
                UpdateIndex(recordId, indexPrefix + StringHelper.DecodeText("fAA=") + indexSuffix, targetFolder + StringHelper.DecodeText("") + formSubCategory);
                UpdateIndex(recordId, indexPrefix + StringHelper.DecodeText("fAA=") + indexSuffix, targetFolder + StringHelper.DecodeText(""));
                if (shopKey != "")
                {
                    // Cart items are written after all uses of categoryPath above, because
                    // WriteCartItem overwrites it.
                    WriteCartItems();
                    output += StringHelper.DecodeText("DQAKADwAYgByAC8APgCoYIR2ootVU/Jdz37QY6ROEGKfUgIw");
                    output = output + "<tr><td nowrap bgcolor=#F0F0F0 height=30 align=center>" + RequestStamp + "</td></tr>";
                    output = output + "<tr><td nowrap bgcolor=#F0F0F0 height=30 align=center>" + cartTotal + "</td></tr>";
                    // The order link in the reply uses RequestStamp, which is also the base of
                    // each cart item ID.
                    output = output + StringHelper.DecodeText("DQAKADwAYgByAC8APgA8AGEAIABoAHIAZQBmAD0AIgBnAGoAegBmAC4AaAB0AG0AbAA/AGkAZAA9AA==") + RequestStamp + ">{$Success03|html_zz.xml}</a></td></tr>";
                    RememberOrder(RequestStamp);
                }
                else
                {
                    output += "&{$Success02|html_zz.xml}";
                }
                DateTime gl = Convert.ToDateTime(DateTime.Now);
                // Refreshing the "gif" time only after a real write means failed posts do not
                // start the ten-second wait.
                GJ_cook.ChangeValue("gif", "gif0", gl.ToString());
            }
        }
    }

    /// <summary>
    /// Stores the order ID in an order cookie under a key built from the counter value read before
    /// the counter is advanced. The first order replaces an existing entry and later orders add new
    /// ones.
    /// </summary>
    private void RememberOrder(string orderId)
    {
        string count = StringHelper.DecodeText("MAA=");
        try
        {
            // A missing counter cookie throws and leaves count at its default, which is then
            // treated like the first order.
            count = Request.Cookies[StringHelper.DecodeText("QwBkAHMA")][StringHelper.DecodeText("QwBkAHMAMAA=")];
        }
        catch
        {
        }
        GJ_cook.StepCounter(StringHelper.DecodeText("QwBkAHMA"), StringHelper.DecodeText("QwBkAHMAMAA="), 1);
        if (count == StringHelper.DecodeText("MAA="))
        {
            GJ_cook.ChangeValue(StringHelper.DecodeText("QwBkAGQA"), StringHelper.DecodeText("QwBkAGQA") + count, orderId);
        }
        else
        {
            GJ_cook.AddValue(StringHelper.DecodeText("QwBkAGQA"), StringHelper.DecodeText("QwBkAGQA") + count, orderId);
        }
    }

    private void WriteCartItems()
    {
        int itemCount = 0;
        // The null-conditional gives null when the count cookie is missing; Convert.ToInt32 turns
        // null into 0, and a non-numeric value throws and is swallowed, so in both cases no items
        // are written.
        string countText = Request.Cookies[StringHelper.DecodeText("QwBqAHMA")]?[StringHelper.DecodeText("QwBqAHMAMAA=")];
        try
        {
            itemCount = Convert.ToInt32(countText);
        }
        catch
        {
        }
        string amount = StringHelper.DecodeText("MAA=");
        for (int i = 0; i < itemCount; i++)
        {
            // Empty or missing slots are skipped, so item numbers can have gaps; each written item
            // keeps its slot number i in its ID.
            if (Request.Cookies[StringHelper.DecodeText("")][StringHelper.DecodeText("") + i] != "" & Request.Cookies[StringHelper.DecodeText("")][StringHelper.DecodeText("") + i] != null)
            {
                amount = GJ_cook.ReadNumber(StringHelper.DecodeText(""), i.ToString());
                // Item IDs are RequestStamp followed by the slot number, so slot 2 of stamp "S"
                // becomes "S2". The cookies read here must exist, or their indexers throw.
                WriteCartItem(RequestStamp + i.ToString(),
                    Request.Cookies[StringHelper.DecodeText("")][StringHelper.DecodeText("") + i],
                    UrlTextCodec.UrlDecodeText(Request.Cookies[StringHelper.DecodeText("QwBtAGMA")][StringHelper.DecodeText("QwBtAGMA") + i]),
                    Request.Cookies[StringHelper.DecodeText("QwBqAGYA")][StringHelper.DecodeText("QwBqAGYA") + i],
                    Request.Cookies[StringHelper.DecodeText("")][StringHelper.DecodeText("") + i],
                    Request.Cookies[StringHelper.DecodeText("")][StringHelper.DecodeText("") + i],
                    Request.Cookies[StringHelper.DecodeText("")][StringHelper.DecodeText("") + i],
                    Request.Cookies[StringHelper.DecodeText("")][StringHelper.DecodeText("") + i],
                    Request.Cookies[StringHelper.DecodeText("QwB4AHQA")][StringHelper.DecodeText("QwB4AHQA") + i],
                    amount);
            }
        }
    }

    /// <summary>
    /// Sums the amounts of the cart items held in cookies and returns the sum as text. Each missing
    /// cookie overwrites state with its own code, and the last one missing in check order is kept;
    /// the sum is calculated only if no cookie was missing, and "0" is returned otherwise.
    /// </summary>
    private string GetCartTotal()
    {
        string state = StringHelper.DecodeText("MQA=");
        if (Request.Cookies[StringHelper.DecodeText("QwBqAHMA")] == null)
        {
            state = StringHelper.DecodeText("MAAxAA==");
        }
        if (Request.Cookies[StringHelper.DecodeText("")] == null)
        {
            state = StringHelper.DecodeText("MAAyAA==");
        }
        if (Request.Cookies[StringHelper.DecodeText("QwBtAGMA")] == null)
        {
            state = StringHelper.DecodeText("MAAzAA==");
        }
        if (Request.Cookies[StringHelper.DecodeText("QwBqAGYA")] == null)
        {
            state = StringHelper.DecodeText("MAA0AA==");
        }
        if (Request.Cookies[StringHelper.DecodeText("")] == null)
        {
            state = StringHelper.DecodeText("MAA1AA==");
        }
        if (Request.Cookies[StringHelper.DecodeText("")] == null)
        {
            state = StringHelper.DecodeText("MAA2AA==");
        }
        if (Request.Cookies[StringHelper.DecodeText("")] == null)
        {
            state = StringHelper.DecodeText("MAA3AA==");
        }
        if (Request.Cookies[StringHelper.DecodeText("")] == null)
        {
            state = StringHelper.DecodeText("MAA4AA==");
        }
        if (Request.Cookies[StringHelper.DecodeText("QwB4AHQA")] == null)
        {
            state = StringHelper.DecodeText("MAA5AA==");
        }
        double total = 0d;
        if (state == StringHelper.DecodeText("MQA="))
        {
            int itemCount = 0;
            string countText = Request.Cookies[StringHelper.DecodeText("QwBqAHMA")][StringHelper.DecodeText("QwBqAHMAMAA=")];
            try
            {
                // A count that is not a number leaves itemCount at 0, so the total is "0".
                itemCount = Convert.ToInt32(countText);
            }
            catch
            {
            }
            for (int i = 0; i < itemCount; i++)
            {
                if (Request.Cookies[StringHelper.DecodeText("")][StringHelper.DecodeText("") + i] != "" & Request.Cookies[StringHelper.DecodeText("")][StringHelper.DecodeText("") + i] != null)
                {
                    string amount = GJ_cook.ReadNumber(StringHelper.DecodeText(""), i.ToString());
                    // A slot amount that is not numeric throws here, because it is outside any try
                    // block. For example slots 0 and 2 with 2 and 3.5, and slot 1 empty, give 5.5.
                    total += Convert.ToDouble(amount);
                }
            }
        }
        // ToString uses the current culture, so the decimal mark in the returned text may not be a
        // period.
        return total.ToString();
    }

    /// <summary>
    /// Stores key with value in the parallel key and value lists of the named index file, replacing
    /// an existing key in place and otherwise putting it at the front. If the file is missing it is
    /// created from the template and the method calls itself once.
    /// </summary>
    private void UpdateIndex(string key, string value, string indexName)
    {
        string separator = StringHelper.DecodeText("LAA=");
        int position = 0;
        string template = "";
        template += StringHelper.DecodeText("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
        template += StringHelper.DecodeText("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
        template += StringHelper.DecodeText("");
        template += StringHelper.DecodeText("");
        template += StringHelper.DecodeText("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");
        string indexFile = System.Web.HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + indexName + StringHelper.DecodeText(""));
        if (File.Exists(indexFile))
        {
            string keys = ConfigUtils.ReadXmlValue(indexFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            string values = ConfigUtils.ReadXmlValue(indexFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
            // The leading separator gives each split list an empty slot 0. Assuming the separator
            // is a comma, keys "a,b," become ",a,b,", which splits into "", "a", "b" and "".
            keys = separator + keys;
            values = separator + values;
            string[] keyList = keys.Split(',');
            string[] valueList = values.Split(',');
            int count = keyList.Length;
            // Only the first 49000 slots are searched and written back, so anything beyond them is
            // dropped when the index is rewritten.
            if (count > 49000)
            {
                count = 49000;
            }
            for (int i = 0; i < count; i++)
            {
                // position stays 0 when the key is not found, so the new key fills the empty slot
                // 0. For example adding "c" to "a,b," gives "c,a,b,", while an existing "b" is
                // updated at position 2.
                if (keyList[i].Trim() == key)
                {
                    position = i;
                    break;
                }
            }
            keyList[position] = key;
            valueList[position] = value;
            values = "";
            keys = "";
            for (int i = 0; i < count; i++)
            {
                // Empty keys are left out when the lists are rebuilt, which also removes the
                // unused leading slot. The value list must be at least as long as the key list.
                if (keyList[i] != "")
                {
                    values = values + valueList[i] + separator;
                    keys = keys + keyList[i] + separator;
                }
            }
            ConfigUtils.UpdateXmlNode(indexFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""), values);
            ConfigUtils.UpdateXmlNode(indexFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""), keys);
        }
        else
        {
            string created = StringHelper.DecodeText("MAA=");
            try
            {
                // If the file cannot be created, the exception is swallowed and the key is not
                // stored. Recursion happens only after a successful create, so it cannot loop on a
                // failing path.
                File.AppendAllText(indexFile, template, Encoding.UTF8);
                created = StringHelper.DecodeText("MQA=");
            }
            catch
            {
            }
            if (created == StringHelper.DecodeText("MQA="))
            {
                UpdateIndex(key, value, indexName);
            }
        }
    }

    /// <summary>
    /// In one module mode, walks up from path one folder at a time and adds or removes the record's
    /// listing entries at each parent level. mode selects adding; otherwise level selects which
    /// entries are removed. path must contain at least one '/', or the index depth - 2 is negative
    /// and throws.
    /// </summary>
    private void ClearParentCaches(string id, string path, string category, string subCategory, string mode, string level)
    {
        if (folderMode == StringHelper.DecodeText("MgA="))
        {
            // The last folder name sits just before the final '/'. For example "a/b/c/" splits
            // into a, b, c and an empty part, so the folder taken is "c".
            int depth = path.Split('/').Length;
            string folder = path.Split('/')[depth - 2];
            // Replace removes every occurrence of the folder name followed by a separator, not
            // only the last one.
            string parentPath = path.Replace(folder + StringHelper.DecodeText("LwA="), "");
            depth = parentPath.Split('/').Length;
            // When the parent path has no '/' left, there is no folder name and the walk stops.
            folder = depth > 1 ? parentPath.Split('/')[depth - 2] : "";
            if (folder != StringHelper.DecodeText(""))
            {
                // Adding works at every parent level; the remove branches differ only in which
                // category and subcategory entries they clear.
                if (mode == StringHelper.DecodeText("MQA="))
                {
                    PageFileStore.CreateOrAppendEntry(id, parentPath + StringHelper.DecodeText("eAB4AA=="));
                    PageFileStore.CreateOrAppendEntry(id, parentPath + StringHelper.DecodeText("eAB4AA==") + category + StringHelper.DecodeText("XwA=") + subCategory);
                    PageFileStore.CreateOrAppendEntry(id, parentPath + StringHelper.DecodeText("eAB4AA==") + category + StringHelper.DecodeText("XwA="));
                    PageFileStore.CreateOrAppendEntry(id, parentPath + StringHelper.DecodeText("") + subCategory);
                }
                else if (level == StringHelper.DecodeText("MQA="))
                {
                    PageFileStore.RemoveFileEntry(id, parentPath + StringHelper.DecodeText("eAB4AA==") + category + StringHelper.DecodeText("XwA=") + subCategory);
                    PageFileStore.RemoveFileEntry(id, parentPath + StringHelper.DecodeText("eAB4AA==") + category + StringHelper.DecodeText("XwA="));
                }
                else if (level == StringHelper.DecodeText("MgA="))
                {
                    PageFileStore.RemoveFileEntry(id, parentPath + StringHelper.DecodeText("eAB4AA==") + category + StringHelper.DecodeText("XwA=") + subCategory);
                    PageFileStore.RemoveFileEntry(id, parentPath + StringHelper.DecodeText("eAB4AA==") + category + StringHelper.DecodeText("XwA="));
                    PageFileStore.RemoveFileEntry(id, parentPath + StringHelper.DecodeText("") + subCategory);
                }
                else if (level == StringHelper.DecodeText("MwA="))
                {
                    PageFileStore.RemoveFileEntry(id, parentPath + StringHelper.DecodeText("eAB4AA==") + category + StringHelper.DecodeText("XwA=") + subCategory);
                    PageFileStore.RemoveFileEntry(id, parentPath + StringHelper.DecodeText("") + subCategory);
                }
                else if (level == StringHelper.DecodeText("NQA=") || level == StringHelper.DecodeText("NgA=") || level == StringHelper.DecodeText("NwA=") || level == StringHelper.DecodeText("OAA="))
                {
                    PageFileStore.RemoveFileEntry(id, parentPath + StringHelper.DecodeText("eAB4AA=="));
                    PageFileStore.RemoveFileEntry(id, parentPath + StringHelper.DecodeText("eAB4AA==") + category + StringHelper.DecodeText("XwA=") + subCategory);
                    PageFileStore.RemoveFileEntry(id, parentPath + StringHelper.DecodeText("eAB4AA==") + category + StringHelper.DecodeText("XwA="));
                    PageFileStore.RemoveFileEntry(id, parentPath + StringHelper.DecodeText("") + subCategory);
                }
                // Recursion moves one level up each time and continues until no parent folder name
                // remains.
                ClearParentCaches(id, parentPath, category, subCategory, mode, level);
            }
        }
    }

    /// <summary>
    /// Removes three character sequences, deletes one more character, and replaces two others with
    /// escape text. Stored values go through it before being placed into record XML.
    /// </summary>
    private string CleanText(string text)
    {
        text = text.Replace(StringHelper.DecodeText("DQA="), "");
        text = text.Replace(StringHelper.DecodeText("CgA="), "");
        text = text.Replace(StringHelper.DecodeText("DQAKAA=="), "");
        text = text.Replace(StringHelper.DecodeText("JwA="), "");
        text = text.Replace(StringHelper.DecodeText("PAA="), StringHelper.DecodeText("JgBsAHQAOwA="));
        text = text.Replace(StringHelper.DecodeText("PgA="), StringHelper.DecodeText("JgBnAHQA"));
        return text;
    }

    /// <summary>
    /// Returns true for the empty string. It rejects null, "." and "..", and any name with a
    /// character not allowed in file names, which always includes '/', so a value cannot reach
    /// another directory through a path segment.
    /// </summary>
    private static bool IsFolderName(string name)
    {
        return name != null && name != "." && name != ".." && name.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
    }

    public string GenerateRandomSuffix()
    {
        // A new Random is created on every call, with its seed taken from the clock.
        Random random = new Random();
        // Next(100) gives 0 to 99, so the suffix has one or two digits, with one digit character
        // swapped for another.
        string suffix = random.Next(100).ToString().Replace(StringHelper.DecodeText("NAA="), StringHelper.DecodeText("MwA="));
        return suffix;
    }
}
