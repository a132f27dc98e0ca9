/*
 * Handles admin requests that reorder, delete, create or reconfigure model folders, each holding
 * an XML settings file named after the folder, under a root path built from basePath. Page_Load
 * checks the signed-in member's level, reads the requested action and target names, and runs
 * validation steps. A failed step resets action to its initial value and appends to message. The
 * action then selects a helper, and the helpers read the request values that Page_Load has already
 * stored in page fields. Every outcome is written back as one response string that joins message,
 * deleted names, the final action and resultTail.
 */
using System;
using FileStore;
using System.Data.OleDb;
using System.IO;
using System.Text;

public partial class admin2_xt2c : System.Web.UI.Page
{
    /// <summary>
    /// Holds the operation code that selects a branch. Each failed check assigns this same initial
    /// value back, and the final response reports whatever value action ends with.
    /// </summary>
    string action = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// Collects text from every validation step and helper, and is written to the response once, at
    /// the end of Page_Load.
    /// </summary>
    string message = "";
    /// <summary>
    /// DeleteModel prepends each folder it removes, followed by a separator literal, so the most
    /// recent deletion comes first.
    /// </summary>
    string deletedNames = "";
    /// <summary>
    /// Joined as the last segment of the response string.
    /// </summary>
    string resultTail = "";
    /// <summary>
    /// First receives the whole pipe-delimited member string, then is overwritten with only its
    /// level field.
    /// </summary>
    string memberLevel = "";
    string memberId = "";
    /// <summary>
    /// Space-separated folder names taken from the request. They are used for deletes and moves,
    /// and are appended to save messages.
    /// </summary>
    string targetNames = "";
    string requestAction = "";
    string modelName = "";
    string displayName = "";
    string attribute2 = "";
    string attribute3 = "";
    string attribute4 = "";
    string attribute5 = "";
    string attribute6 = "";
    string attribute7 = "";
    string attribute8 = "";
    string attribute9 = "";
    string attribute10 = "";
    /// <summary>
    /// Read from the form only by the create and save branch, and written only into a newly created
    /// settings file.
    /// </summary>
    string hiddenFlag = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// Position read for the two move branches. It must pass IsNumeric and be at least 1 before
    /// MoveFileEntry runs.
    /// </summary>
    string sortValue = "";
    /// <summary>
    /// Set in Page_Load from basePath, and every folder, list and settings path in the helpers is
    /// built on it, so it must be set before any helper runs.
    /// </summary>
    string modelRoot = "";
    string basePath = StringHelper.DecodeText("");
    string formSetting = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        try {
            // Splitting on '|' gives id, name and level. With fewer than three fields the indexing
            // throws, and a non-numeric level makes Convert.ToInt32 throw; both cases reach the
            // catch, which writes the sign-in prompt and stops the request.
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];string signedInName = memberLevel.Split('|')[1];string signedInLevel = memberLevel.Split('|')[2]; memberId = signedInId; memberLevel = signedInLevel;
            // Levels below 60 end the request here, so level 59 stops and level 60 continues.
            if (Convert.ToInt32(signedInLevel) < 60) {
                Response.Write(StringHelper.DecodeText(""));
                return;
            }

        }
        catch { Response.Write(GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="))); return; }

        try {
            // The Request indexer returns null for an absent key, so the ToString call throws and
            // the catch resets action and records a message.
            requestAction = Request[StringHelper.DecodeText("")].ToString().Trim();targetNames = Request[StringHelper.DecodeText("")].ToString().Trim(); action = requestAction; modelRoot = basePath + StringHelper.DecodeText("");
        } catch { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA=="); }

        // For these five action codes an empty target list cancels the action, because every one
        // of them needs at least one name.
        if (action == StringHelper.DecodeText("MQA=") || action == StringHelper.DecodeText("MgA=") || action == StringHelper.DecodeText("MwA=") || action == StringHelper.DecodeText("NgA=") || action == StringHelper.DecodeText("NwA="))
            if (targetNames == "") { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText("DQAKAPeLSFEJkOligYnNZFxPhHb5W2GMAjA="); }
        // An empty request action cancels as well, even when the earlier read succeeded.
        if (requestAction == "") { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText(""); }

        if (action == StringHelper.DecodeText("")) {
            // The position field name is a fixed prefix plus the target name, so each target posts
            // its own position value.
            targetNames = targetNames.Trim(); sortValue = Request[StringHelper.DecodeText("cAB4AA==") + targetNames].ToString().Trim();
            // Because of the else-if, Convert.ToInt32 runs only after IsNumeric passes. A value of
            // 0 cancels the move, while 3 lets it proceed.
            if (!InputValidator.IsNumeric(sortValue)) { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText(""); } else
            if (Convert.ToInt32(sortValue) < 1) { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText("DQAKAPt5qFJNT3BllF4nWY5OMAA="); }
            // MoveFileEntry receives the target name, a list path under modelRoot, a literal flag
            // and the position. The second move branch below differs only in that flag.
            if (action == StringHelper.DecodeText("")) { PageFileStore.MoveFileEntry(targetNames, modelRoot + StringHelper.DecodeText(""), StringHelper.DecodeText("MQA="), Convert.ToInt32(sortValue)); }
        }
        if (action == StringHelper.DecodeText("cAB4ADIA")) {
            targetNames = targetNames.Trim(); sortValue = Request[StringHelper.DecodeText("cAB4AA==") + targetNames].ToString().Trim();
            if (!InputValidator.IsNumeric(sortValue)) { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText(""); } else
            if (Convert.ToInt32(sortValue) < 1) { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText("DQAKAPt5qFJNT3BllF4nWY5OMAA="); }
            if (action == StringHelper.DecodeText("cAB4ADIA")) { PageFileStore.MoveFileEntry(targetNames, modelRoot + StringHelper.DecodeText(""), StringHelper.DecodeText("MAA="), Convert.ToInt32(sortValue)); }
        }
        if (action == StringHelper.DecodeText("MQA=")) {
            // The member must get one specific literal back from ModulePermission, or the delete
            // is cancelled before any folder is touched.
            if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText(""), 1) != StringHelper.DecodeText("MQA=")) { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText(""); }
            if (action == StringHelper.DecodeText("MQA=")) {
                // Names are split on single spaces and passed to DeleteModel one at a time in
                // order, so "a b" handles a, then b. The list is split again on every pass.
                targetNames = targetNames.Trim();string[] nameParts = targetNames.Split(' ');int partCount = nameParts.Length;int count = partCount;
                for (int i = 0; i < count; i++) { string name = targetNames.Split(' ')[i];DeleteModel(name); }
            }
        }

        if (action == StringHelper.DecodeText("NQA1ADUA"))
        {
            try
            {
                // All eleven values come from one try block, so a single absent key aborts the
                // whole read and reaches the catch below.
                displayName = Request[StringHelper.DecodeText("eQB5ADEA")].ToString().Trim(); attribute2 = Request[StringHelper.DecodeText("eQB5ADIA")].ToString().Trim();attribute3 = Request[StringHelper.DecodeText("eQB5ADMA")].ToString().Trim();attribute4 = Request[StringHelper.DecodeText("eQB5ADQA")].ToString().Trim();attribute5 = Request[StringHelper.DecodeText("eQB5ADUA")].ToString().Trim();attribute6 = Request[StringHelper.DecodeText("eQB5ADYA")].ToString().Trim();attribute7 = Request[StringHelper.DecodeText("")].ToString().Trim();attribute8 = Request[StringHelper.DecodeText("")].ToString().Trim();attribute9 = Request[StringHelper.DecodeText("")].ToString().Trim();attribute10 = Request[StringHelper.DecodeText("eQB5ADEAMAA=")].ToString().Trim(); formSetting = Request.Form[StringHelper.DecodeText("")].ToString().Trim();
                // An empty display name cancels the save before the permission check is reached.
                if (displayName == "") { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText("DQAKAPeLk49lUQ1U8HkCMA=="); }
                if (action == StringHelper.DecodeText("NQA1ADUA"))
                {
                    if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText(""), 1) != StringHelper.DecodeText("MQA=")) { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText(""); }
                    // SaveDefaultSettings reads the fields filled above rather than taking
                    // parameters.
                    if (action == StringHelper.DecodeText("NQA1ADUA")) { SaveDefaultSettings(); }
                }
            }
            catch { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA=="); }
        }

        if (action == StringHelper.DecodeText("NAA=") || action == StringHelper.DecodeText("NQA="))
        {
            try
            {
                // hiddenFlag is the only value here that is not trimmed.
                modelName = Request[StringHelper.DecodeText("VABlAHgAdABCAG8AeAAxAA==")].ToString().Trim();displayName = Request[StringHelper.DecodeText("VABlAHgAdABCAG8AeAAyAA==")].ToString().Trim();attribute2 = Request[StringHelper.DecodeText("eQB5ADIA")].ToString().Trim();attribute3 = Request[StringHelper.DecodeText("eQB5ADMA")].ToString().Trim();attribute4 = Request[StringHelper.DecodeText("eQB5ADQA")].ToString().Trim();attribute5 = Request[StringHelper.DecodeText("eQB5ADUA")].ToString().Trim();attribute6 = Request[StringHelper.DecodeText("eQB5ADYA")].ToString().Trim();attribute7 = Request[StringHelper.DecodeText("")].ToString().Trim();attribute8 = Request[StringHelper.DecodeText("")].ToString().Trim();attribute9 = Request[StringHelper.DecodeText("")].ToString().Trim();attribute10 = Request[StringHelper.DecodeText("eQB5ADEAMAA=")].ToString().Trim();hiddenFlag = Request.Form[StringHelper.DecodeText("SABpAGQAcwBjAA==")].ToString(); formSetting = Request.Form[StringHelper.DecodeText("")].ToString().Trim();
            }
            catch { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA=="); }
            // These checks also run after a failed read. Fields that were not reached keep their
            // empty initial values, so the checks can add further messages after the one from the
            // catch.
            if (displayName == "") { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText("DQAKAPeLk49lUQ1U8HkCMA=="); }

            if (modelName == "") { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText("DQAKAPeLk49lURZ/91MCMA=="); }
            if (modelName == StringHelper.DecodeText("")) { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText(""); }
            // The else-if means IsValidString runs only when the name is not the reserved literal.
            // Either failure cancels.
            if (modelName == StringHelper.DecodeText("eAB4AA==")) { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText(""); } else
                if (!InputValidator.IsValidString(modelName)) { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText("DQAKABZ/91OUXjpOcGVXWxZiV1vNaxZixH4IVAIw"); }
            // Creation goes straight to CreateModel once validation leaves action unchanged, while
            // saving first passes through ModulePermission below.
            if (action == StringHelper.DecodeText("NAA=")) { CreateModel(); }
            if (action == StringHelper.DecodeText("NQA="))
            {
                if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText(""), 1) != StringHelper.DecodeText("MQA=")) { action = StringHelper.DecodeText("MAA="); message += StringHelper.DecodeText(""); }
                if (action == StringHelper.DecodeText("NQA=")) { SaveModelSettings(); }
            }
        }
        // Trim acts on deletedNames while its separator is swapped for another literal, and the
        // separator is then restored. The response is built as message, deletedNames, action and
        // resultTail, with the same delimiter literal between each pair.
        deletedNames = deletedNames.Replace(StringHelper.DecodeText("fAA="), StringHelper.DecodeText("IAA=")); deletedNames = deletedNames.Trim(); deletedNames = deletedNames.Replace(StringHelper.DecodeText("IAA="), StringHelper.DecodeText("fAA=")); this.message = message + StringHelper.DecodeText("PQA9AA==") + deletedNames + StringHelper.DecodeText("PQA9AA==") + action + StringHelper.DecodeText("PQA9AA==") + resultTail;
        Response.Write(message);

    }

    /// <summary>
    /// Writes the display name, nine attributes and formSetting into one fixed settings file under
    /// basePath. It writes only when that file exists and reports the outcome through message.
    /// </summary>
    private void SaveDefaultSettings()
    {
        // The display name goes through Server.UrlEncode and then a one-literal replacement, while
        // the attributes go through UrlTextCodec. Stored values are therefore always encoded text.
        displayName = Server.UrlEncode(displayName);displayName = displayName.Replace(StringHelper.DecodeText("JQA="), StringHelper.DecodeText("fgA="));attribute2 = UrlTextCodec.UrlEncodeText(attribute2);attribute3 = UrlTextCodec.UrlEncodeText(attribute3);attribute4 = UrlTextCodec.UrlEncodeText(attribute4);attribute5 = UrlTextCodec.UrlEncodeText(attribute5);attribute6 = UrlTextCodec.UrlEncodeText(attribute6);attribute7 = UrlTextCodec.UrlEncodeText(attribute7);attribute8 = UrlTextCodec.UrlEncodeText(attribute8);attribute9 = UrlTextCodec.UrlEncodeText(attribute9);attribute10 = UrlTextCodec.UrlEncodeText(attribute10);string saved = StringHelper.DecodeText("MAA=");string settingsPath = Server.MapPath(StringHelper.DecodeText("") + basePath + StringHelper.DecodeText(""));
        // A missing file means no node is written and saved keeps its initial value, so the else
        // message is used.
        if (File.Exists(settingsPath))
        {
            ConfigUtils.UpdateXmlNode(settingsPath,StringHelper.DecodeText(""),StringHelper.DecodeText(""), displayName);ConfigUtils.UpdateXmlNode(settingsPath,StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute2);ConfigUtils.UpdateXmlNode(settingsPath,StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute3);ConfigUtils.UpdateXmlNode(settingsPath,StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute4); ConfigUtils.UpdateXmlNode(settingsPath,StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute5); ConfigUtils.UpdateXmlNode(settingsPath,StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute6); ConfigUtils.UpdateXmlNode(settingsPath,StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute7); ConfigUtils.UpdateXmlNode(settingsPath,StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute8); ConfigUtils.UpdateXmlNode(settingsPath,StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute9); ConfigUtils.UpdateXmlNode(settingsPath,StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute10);ConfigUtils.UpdateXmlNode(settingsPath,StringHelper.DecodeText(""),StringHelper.DecodeText(""), formSetting);saved = StringHelper.DecodeText("MQA=");}

        // On success targetNames is appended after the fixed text, so the message names whatever
        // list was posted.
        if (saved == StringHelper.DecodeText("MQA=")) { message = message + StringHelper.DecodeText("DQAKAO5POWUQYp9S") + targetNames; }
        else { message += StringHelper.DecodeText(""); }

    }

    /// <summary>
    /// Updates an existing model's settings file, located as a folder named modelName under
    /// modelRoot that contains a file also named after modelName.
    /// </summary>
    private void SaveModelSettings()
    {
        displayName = Server.UrlEncode(displayName);displayName = displayName.Replace(StringHelper.DecodeText("JQA="), StringHelper.DecodeText("fgA="));attribute2 = UrlTextCodec.UrlEncodeText(attribute2);attribute3 = UrlTextCodec.UrlEncodeText(attribute3);attribute4 = UrlTextCodec.UrlEncodeText(attribute4);attribute5 = UrlTextCodec.UrlEncodeText(attribute5);attribute6 = UrlTextCodec.UrlEncodeText(attribute6);attribute7 = UrlTextCodec.UrlEncodeText(attribute7);attribute8 = UrlTextCodec.UrlEncodeText(attribute8);attribute9 = UrlTextCodec.UrlEncodeText(attribute9);attribute10 = UrlTextCodec.UrlEncodeText(attribute10);string saved = StringHelper.DecodeText("MAA=");
        // The model name appears twice in the path, once as the folder and once as the file name,
        // so renaming a model means changing both.
        string settingsPath = Server.MapPath(StringHelper.DecodeText("") + modelRoot + modelName + StringHelper.DecodeText("LwA=") + modelName + StringHelper.DecodeText(""));

        if (File.Exists(settingsPath))
        {
            // The display name is written only when the value read from the file differs from that
            // literal. The other ten nodes are written in either case.
            string locked = ConfigUtils.ReadXmlValue(settingsPath, StringHelper.DecodeText(""), StringHelper.DecodeText("")); if (locked == StringHelper.DecodeText("MQA=")) { }
            else { ConfigUtils.UpdateXmlNode(settingsPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""), displayName); }
            ConfigUtils.UpdateXmlNode(settingsPath, StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute2);ConfigUtils.UpdateXmlNode(settingsPath, StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute3);ConfigUtils.UpdateXmlNode(settingsPath, StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute4); ConfigUtils.UpdateXmlNode(settingsPath, StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute5);ConfigUtils.UpdateXmlNode(settingsPath, StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute6);ConfigUtils.UpdateXmlNode(settingsPath, StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute7);ConfigUtils.UpdateXmlNode(settingsPath, StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute8);ConfigUtils.UpdateXmlNode(settingsPath, StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute9);ConfigUtils.UpdateXmlNode(settingsPath, StringHelper.DecodeText(""),StringHelper.DecodeText(""), attribute10);ConfigUtils.UpdateXmlNode(settingsPath, StringHelper.DecodeText(""),StringHelper.DecodeText(""), formSetting); saved = StringHelper.DecodeText("MQA=");}
        if (saved == StringHelper.DecodeText("MQA=")) { message = message + StringHelper.DecodeText("DQAKAO5POWUQYp9S") + targetNames; }
        else { message += StringHelper.DecodeText(""); }

    }
    /// <summary>
    /// Creates a model folder and its settings file when the file does not yet exist, then
    /// registers the name in the root list through CreateOrAppendEntry.
    /// </summary>
    private void CreateModel()
    {
        // Values are encoded before they are concatenated into attribute values, which keeps the
        // raw text separate from the XML built below.
        displayName = Server.UrlEncode(displayName);displayName = displayName.Replace(StringHelper.DecodeText("JQA="), StringHelper.DecodeText("fgA="));attribute2 = UrlTextCodec.UrlEncodeText(attribute2);attribute3 = UrlTextCodec.UrlEncodeText(attribute3);attribute4 = UrlTextCodec.UrlEncodeText(attribute4);attribute5 = UrlTextCodec.UrlEncodeText(attribute5);attribute6 = UrlTextCodec.UrlEncodeText(attribute6);attribute7 = UrlTextCodec.UrlEncodeText(attribute7);attribute8 = UrlTextCodec.UrlEncodeText(attribute8);attribute9 = UrlTextCodec.UrlEncodeText(attribute9);attribute10 = UrlTextCodec.UrlEncodeText(attribute10);string exists = StringHelper.DecodeText("MAA=");
        string settingsPath = Server.MapPath(StringHelper.DecodeText("") + modelRoot + modelName + StringHelper.DecodeText("LwA=") + modelName + StringHelper.DecodeText(""));

        if (File.Exists(settingsPath))
        {
            exists = StringHelper.DecodeText("MQA=");
        }

        // An existing settings file stops creation and leaves the folder and root list unchanged.
        if (exists == StringHelper.DecodeText("MQA=")) { message += StringHelper.DecodeText(""); }
        else
        {
            // The document is assembled line by line from fixed literals, with each encoded field
            // placed between an opening and a closing literal.
            string xml = "";
            xml += StringHelper.DecodeText("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
            xml += StringHelper.DecodeText("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
            xml = xml + StringHelper.DecodeText("") + displayName + StringHelper.DecodeText("IgAgAHMAagA9ACIA") + hiddenFlag + StringHelper.DecodeText("IgAgAHgAcwA9ACIA") + formSetting + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml = xml + StringHelper.DecodeText("") + attribute2 + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml = xml + StringHelper.DecodeText("") + attribute3 + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml = xml + StringHelper.DecodeText("") + attribute4 + StringHelper.DecodeText("IgAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("") + attribute5 + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml = xml + StringHelper.DecodeText("") + attribute6 + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml = xml + StringHelper.DecodeText("") + attribute7 + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml = xml + StringHelper.DecodeText("") + attribute8 + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml = xml + StringHelper.DecodeText("") + attribute9 + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAwACIAIAB2AGEAbAB1AGUAPQAiAA==") + attribute10 + StringHelper.DecodeText("IgAgAC8APgANAAoA");
            xml += StringHelper.DecodeText("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");
            // CreateDirectory runs only for a missing folder, so an existing folder that has no
            // settings file is reused.
            string folderPath = Server.MapPath(StringHelper.DecodeText("") + modelRoot + modelName + StringHelper.DecodeText("LwA="));if (!Directory.Exists(folderPath)) { Directory.CreateDirectory(folderPath); }
            string newSettingsPath = Server.MapPath(StringHelper.DecodeText("") + modelRoot + modelName + StringHelper.DecodeText("LwA=") + modelName + StringHelper.DecodeText(""));
            // The path is checked again just before writing. AppendAllText creates the file, and
            // only this path adds the success text and the list entry.
            if (!File.Exists(newSettingsPath))
            {
                File.AppendAllText(newSettingsPath, xml, Encoding.UTF8);
                message += StringHelper.DecodeText("DQAKABBin1KeWKBS");
                PageFileStore.CreateOrAppendEntry(modelName, modelRoot + StringHelper.DecodeText(""));
            }
        }

    }

    /// <summary>
    /// Deletes one model folder only if it has no child entries, its own list file holds no
    /// non-empty entry, it lies inside modelRoot, and its settings file is not locked. Each block
    /// records a message with the name.
    /// </summary>
    private void DeleteModel(string name)
    {
        // state starts at its initial value and changes to a different code when child names are
        // found. Only the initial value allows deletion further down.
        string state = StringHelper.DecodeText("MAA=");string childNames = CollectEntryNames(modelRoot + name + StringHelper.DecodeText("LwA="));if (childNames != "") { state = StringHelper.DecodeText("MgA="); message = message + name + StringHelper.DecodeText("PAAvAC8APgA="); }string listPath = Server.MapPath(StringHelper.DecodeText("") + modelRoot + name + StringHelper.DecodeText(""));
        if (File.Exists(listPath))
        {
            // Entries are comma-separated, and the loop stops at the first non-empty one. For
            // example, ",x" blocks deletion at the second part.
            string entries = ConfigUtils.ReadXmlValue(listPath, StringHelper.DecodeText(""), StringHelper.DecodeText("")); string[] entryParts = entries.Split(',');int entryCount = entryParts.Length;int count = entryCount;
            for (int i = 0; i < count; i++) { string entry = entries.Split(',')[i];if (entry != "") { state = StringHelper.DecodeText("MwA="); message = message + name + StringHelper.DecodeText("PAAvAC8APgA="); break; } }
        }
        string folderPath = Server.MapPath(StringHelper.DecodeText("") + modelRoot + name + StringHelper.DecodeText("LwA="));
        if (state == StringHelper.DecodeText("MAA="))
        {
            // The containment check rejects names that resolve outside modelRoot, such as paths
            // with parent-directory steps, as well as the root itself.
            if (IsInsideModelRoot(folderPath) && Directory.Exists(folderPath))
            {
                // The lock value is read from the folder's own settings file. If it matches the
                // literal, the name goes into message and the folder stays.
                string settingsPath = Server.MapPath(StringHelper.DecodeText("") + modelRoot + StringHelper.DecodeText("LwAvAA==") + name + StringHelper.DecodeText("LwA=") + name + StringHelper.DecodeText(""));string locked = ConfigUtils.ReadXmlValue(settingsPath, StringHelper.DecodeText(""), StringHelper.DecodeText("")); if (locked == StringHelper.DecodeText("MQA=")) { message = message + name + StringHelper.DecodeText("PAAvAC8APgA="); }
                else
                {
                    // Delete(true) removes the folder together with all its contents.
                    DirectoryInfo folder = new DirectoryInfo(folderPath); folder.Delete(true);state = StringHelper.DecodeText("MQA=");
                }
            }
            // Success removes the name from the root list and prepends it to deletedNames, so
            // deleting a and then b leaves b listed first.
            if (state == StringHelper.DecodeText("MQA=")) { message = message + name + StringHelper.DecodeText("8l0QYp9SIFJklgIwDQAKAA=="); PageFileStore.RemoveFileEntry(name, modelRoot + StringHelper.DecodeText("")); deletedNames = name + StringHelper.DecodeText("fAA=") + deletedNames; }
            else { message += StringHelper.DecodeText(""); }
        }
    }
    /// <summary>
    /// Returns true only when folderPath resolves strictly beneath the model root. For a root of
    /// C:\s\m\, C:\s\m\x passes, while C:\s\mx and C:\s\m itself fail.
    /// </summary>
    private bool IsInsideModelRoot(string folderPath)
    {
        // The root is normalised to exactly one trailing separator, so a sibling folder that only
        // shares the root's name as a prefix cannot match.
        string root = Path.GetFullPath(Server.MapPath(StringHelper.DecodeText("") + modelRoot)).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(folderPath);
        // The comparison ignores case, matching how Windows treats path names.
        return full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Reads the comma-separated entry list of a folder and concatenates the stored names of up to
    /// 50 entries. With 60 entries only the first 50 are examined.
    /// </summary>
    private string CollectEntryNames(string folder)
    {
        string listPath = Server.MapPath(StringHelper.DecodeText("") + folder + StringHelper.DecodeText(""));string entries = ConfigUtils.ReadXmlValue(listPath, StringHelper.DecodeText(""), StringHelper.DecodeText("")); string[] entryParts = entries.Split(',');int entryCount = entryParts.Length;int count = entryCount; if (count > 50) { count = 50; }string result = "";
        for (int i = 0; i < count; i++)
        {
            // Empty entries are skipped, and an entry whose settings file is missing contributes
            // nothing, so the result is non-empty only if some child really exists.
            string entry = entries.Split(',')[i];if (entry != "") { string entryName = ReadEntryName(entry, i, folder); if (entryName != "") { result += entryName; } }
        }
        return result;
    }
    /// <summary>
    /// Returns the decoded stored name of one entry followed by a separator literal, or an empty
    /// string when that entry's settings file is absent.
    /// </summary>
    private string ReadEntryName(string entry, int index, string folder)
    {
        string result = "";string found = StringHelper.DecodeText("MAA=");string settingsPath = Server.MapPath(StringHelper.DecodeText("") + folder + entry + StringHelper.DecodeText("LwA=") + entry + StringHelper.DecodeText(""));if (File.Exists(settingsPath)) { found = StringHelper.DecodeText("MQA="); }if (found == StringHelper.DecodeText("MQA="))
        {
            // Stored names are URL-encoded on save, so they are decoded here before being
            // returned.
            string entryName = "";entryName = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(settingsPath, StringHelper.DecodeText(""), StringHelper.DecodeText("")));result = result + entryName + StringHelper.DecodeText("LAA=");
        }return result;
    }


}
