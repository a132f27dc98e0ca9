/*
 * Handles an admin request that checks the signed-in member's level, then deletes, adds or updates
 * XML item files on the server according to the action code in the "p" request value, and writes
 * one response string. Page_Load copies the member record and request values into instance fields.
 * A series of checks can each reset status to the fallback value and append to message. It then
 * hands off to DeleteItem, AddItem or one of three Update methods. These helpers read the shared
 * fields and report back through message, deletedNames and resultLink, which Page_Load joins and
 * writes at the end.
 */
using System;
using FileStore;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class admin2_o2c : System.Web.UI.Page
{
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// status starts at the same encoded value that every failed check resets it to, so a failure
    /// leaves it there and none of the action branches below match.
    /// </summary>
    string status = StringHelper.DecodeText("MAA=");
    string message = "";
    string deletedNames = "";
    string resultLink = "";
    string memberLevel = "";
    string memberId = "";
    string target = "";
    string action = "";
    /// <summary>
    /// moduleNo and itemNo share this default and change only when the query string carries their
    /// keys.
    /// </summary>
    string moduleNo = StringHelper.DecodeText("MQA=");
    string itemNo = StringHelper.DecodeText("MQA=");
    string content = "";
    string itemName = "";

    protected void Page_Load(object sender, EventArgs e)
    {

        try
        {
            // CurrentMember returns a pipe-delimited record; field 0 becomes memberId and field 2
            // the level. Too few fields, a non-numeric level, or an exception from the helper all
            // fall into the catch, which writes the sign-in prompt and stops.
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
            // Members below level 60 get a fixed code and nothing else runs.
            if (Convert.ToInt32(signedInLevel) < 60)
            {
                Response.Write("6614"); return;
            }
        }
        catch
        {
            string loginPage = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(loginPage);
            return;
        }

        try
        {
            // If "p" or "id" is absent, the indexer yields null and ToString throws, so the catch
            // resets status and appends a message.
            action = Request["p"].ToString().Trim();
            target = Request["id"].ToString().Trim();
            target = target.Trim();
            // status starts as the raw action text; the comparisons below pick a branch by
            // matching it against encoded codes.
            status = action;
        }
        catch
        {
            status = StringHelper.DecodeText("MAA=");
            message += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA==");
        }

        if (Request.QueryString[StringHelper.DecodeText("eQA=")] != null)
        {
            // itemNo is HTML-encoded here; the Update methods later pass it to Convert.ToInt32,
            // which throws if it is not an integer.
            itemNo = GjService.GJ_Helper.EncodeHtml(Request.QueryString[StringHelper.DecodeText("eQA=")].ToString());
        }

        if (Request.QueryString[StringHelper.DecodeText("bQBiAA==")] != null)
        {
            moduleNo = GjService.GJ_Helper.EncodeHtml(Request.QueryString[StringHelper.DecodeText("bQBiAA==")].ToString());
        }
        else
        {
            status = StringHelper.DecodeText("MAA=");
            message += StringHelper.DecodeText("");
        }

        // For these five action codes an empty id is rejected.
        if (status == StringHelper.DecodeText("MQA=") || status == StringHelper.DecodeText("MgA=") || status == StringHelper.DecodeText("MwA=") || status == StringHelper.DecodeText("NgA=") || status == StringHelper.DecodeText("NwA="))
        {
            if (target == "")
            {
                status = StringHelper.DecodeText("MAA=");
                message += StringHelper.DecodeText("DQAKAPeLSFEJkOligYnNZFxPhHb5W2GMAjA=");
            }
        }

        // An empty action resets status whatever the earlier checks decided.
        if (action == "")
        {
            status = StringHelper.DecodeText("MAA=");
            message += StringHelper.DecodeText("");
        }

        if (status == StringHelper.DecodeText("MQA="))
        {
            target = target.Trim();

            // target holds space-separated entries of the form name|folder. For "a|f1 b|f2 c" this
            // calls DeleteItem("a","f1") and DeleteItem("b","f2") and skips "c". Runs of spaces
            // produce empty entries, which are skipped too.
            int count = target.Split(' ').Length;

            int i = 0;
            for (i = 0; i < count; i++)
            {
                string entry = target.Split(' ')[i];
                if (entry.IndexOf('|') == -1) continue;
                // Only the first two pipe fields are used, so "a|b|c" deletes a in folder b.
                string name = entry.Split('|')[0];
                string folder = entry.Split('|')[1];
                DeleteItem(name, folder);
            }

        }

        if (status == StringHelper.DecodeText(""))
        {
            content = Request[StringHelper.DecodeText("")].ToString().Trim();
            itemName = Request[StringHelper.DecodeText("bQBiAG0AYwA=")].ToString().Trim();
            // Both values are URL-encoded before the empty checks, so an empty input stays empty
            // and is caught.
            itemName = UrlTextCodec.UrlEncodeText(itemName);
            content = UrlTextCodec.UrlEncodeText(content);

            if (content == "")
            {
                status = StringHelper.DecodeText("MAA=");
                message += StringHelper.DecodeText("DQAKAPeLk49lUSFqf2dIAFQATQBMAONOAXgCMA==");
            }

            if (itemName == "")
            {
                status = StringHelper.DecodeText("MAA=");
                message += StringHelper.DecodeText("");
            }

            // AddItem runs only if neither empty check reset status.
            if (status == StringHelper.DecodeText(""))
            {
                AddItem();
            }
        }

        // Both codes read and check content, but only the second goes on to write.
        if (status == StringHelper.DecodeText("NAA=") || status == StringHelper.DecodeText("NQA="))
        {
            try
            {
                content = Request[StringHelper.DecodeText("")].ToString().Trim();
                content = UrlTextCodec.UrlEncodeText(content);
            }
            catch
            {
                status = StringHelper.DecodeText("MAA=");
                message += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA==");
            }

            if (content == "")
            {
                status = StringHelper.DecodeText("MAA=");
                message += StringHelper.DecodeText("DQAKAPeLk49lUSFqf2dIAFQATQBMAONOAXgCMA==");
            }

            if (status == StringHelper.DecodeText("NQA="))
            {
                // The write goes ahead only when ModulePermission for level 3 returns the expected
                // code; otherwise status is reset and an explanation is appended.
                if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText("bQBiAA=="), 3) != StringHelper.DecodeText("MQA="))
                {
                    status = StringHelper.DecodeText("MAA=");
                    message += StringHelper.DecodeText("DQAKALFiSWsM/6hgU19NUuBlIWp/Z+5POWVDZ1CWDP/3i+5POWWoYIR2Q2dQlg5UjVHViwIw");
                }

                if (status == StringHelper.DecodeText("NQA="))
                {
                    // target chooses the file: one special value means the root file, another the
                    // module-level file, and any other value a file under the target folder.
                    if (target == StringHelper.DecodeText("MAA="))
                    {
                        UpdateRootItem();
                    }
                    else
                        if (target == StringHelper.DecodeText("LQAxAA=="))
                        {
                            UpdateModuleItem();
                        }
                        else
                        {
                            UpdateTargetItem();
                        }
                }
            }
        }

        // These three steps act on the separator that DeleteItem appends after each name before
        // the list is sent.
        deletedNames = deletedNames.Replace(StringHelper.DecodeText("fAA="), StringHelper.DecodeText("IAA="));
        deletedNames = deletedNames.Trim();
        deletedNames = deletedNames.Replace(StringHelper.DecodeText("IAA="), StringHelper.DecodeText("fAA="));
        // The response is message, deleted names, final status and result link, separated by the
        // same marker so the client can split them into four parts.
        message = message + StringHelper.DecodeText("PQA9AA==") + deletedNames + StringHelper.DecodeText("PQA9AA==") + status + StringHelper.DecodeText("PQA9AA==") + resultLink;
        Response.Write(message);
    }

    private void UpdateModuleItem()
    {
        // exists records whether the file was found and written, which decides the message
        // appended below.
        string exists = "0";

        // Convert.ToInt32 normalises moduleNo, so "007" and "7" build the same path. A non-integer
        // throws FormatException, and nothing here catches it.
        string filePath = Server.MapPath(StringHelper.DecodeText("") + Convert.ToInt32(moduleNo) + StringHelper.DecodeText(""));
        if (System.IO.File.Exists(filePath))
        {
            // The node path is built from itemNo as an integer, so "03" and "3" address the same
            // node.
            ConfigUtils.UpdateXmlNode(filePath, StringHelper.DecodeText("") + Convert.ToInt32(itemNo) + StringHelper.DecodeText(""), StringHelper.DecodeText(""), content);
            exists = "1";
        }

        if (exists == "1")
        {
            message = message + StringHelper.DecodeText("DQAKAO5POWUQYp9S") + target;
        }
        else
        {
            message += StringHelper.DecodeText("");
        }
    }

    private void UpdateRootItem()
    {
        string exists = "0";

        // The root file path is fixed and uses neither moduleNo nor itemNo.
        string filePath = Server.MapPath(StringHelper.DecodeText(""));
        if (System.IO.File.Exists(filePath))
        {
            ConfigUtils.UpdateXmlNode(filePath, StringHelper.DecodeText(""), StringHelper.DecodeText(""), content);
            exists = "1";
        }

        if (exists == "1")
        {
            message = message + StringHelper.DecodeText("DQAKAO5POWUQYp9S") + target;
        }
        else
        {
            message += StringHelper.DecodeText("");
        }
    }

    private void UpdateTargetItem()
    {
        string exists = "0";

        // target is request text placed inside the path, so IsUnderBase must confirm the full path
        // stays under the base before anything is written.
        string filePath = Server.MapPath(StringHelper.DecodeText("") + target + StringHelper.DecodeText("") + Convert.ToInt32(moduleNo) + StringHelper.DecodeText(""));
        if (IsUnderBase(filePath, StringHelper.DecodeText("")) && System.IO.File.Exists(filePath))
        {
            ConfigUtils.UpdateXmlNode(filePath, StringHelper.DecodeText("") + Convert.ToInt32(itemNo) + StringHelper.DecodeText(""), StringHelper.DecodeText(""), content);
            exists = "1";
        }

        if (exists == "1")
        {
            message = message + StringHelper.DecodeText("DQAKAO5POWUQYp9S") + target;
        }
        else
        {
            message += StringHelper.DecodeText("");
        }
    }

    private void AddItem()
    {
        DateTime ClassTime = DateTime.Now;
        // The round trip through a string drops sub-second precision. ClassDate then strips every
        // occurrence of three characters from the culture-dependent text, so names are unique only
        // to the second.
        ClassTime = Convert.ToDateTime(ClassTime.ToString());
        string ClassDate = ClassTime.ToString().Replace(StringHelper.DecodeText("LQA="), "").Replace(StringHelper.DecodeText("IAA="), "").Replace(StringHelper.DecodeText("OgA="), "");

        // The default path is built first. For ordinary targets it must pass IsUnderBase; for the
        // two special targets it is replaced.
        string fileName = StringHelper.DecodeText("") + moduleNo + StringHelper.DecodeText("XwA=") + ClassDate + StringHelper.DecodeText("XwA=") + itemNo;
        string filePath = Server.MapPath(StringHelper.DecodeText("") + target + StringHelper.DecodeText("") + fileName + StringHelper.DecodeText(""));
        if (target == StringHelper.DecodeText("MAA="))
        {
            fileName = StringHelper.DecodeText("aQBuAGQAZQB4AF8A") + ClassDate;
            filePath = Server.MapPath(StringHelper.DecodeText("") + fileName + StringHelper.DecodeText(""));
        }
        else
            if (target == StringHelper.DecodeText("LQAxAA=="))
            {
                fileName = StringHelper.DecodeText("") + moduleNo + StringHelper.DecodeText("XwA=") + ClassDate + StringHelper.DecodeText("XwA=") + itemNo;
                filePath = Server.MapPath(StringHelper.DecodeText("") + fileName + StringHelper.DecodeText(""));
            }
            else
                if (!IsUnderBase(filePath, StringHelper.DecodeText("")))
                {
                    status = StringHelper.DecodeText("MAA=");
                    return;
                }

        string plyTime = "";
        // File.AppendAllText creates the file if missing, otherwise appends this XML text to what
        // is there. The UpdateXmlNode calls then set content and itemName in the file.
        plyTime += StringHelper.DecodeText("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
        plyTime += StringHelper.DecodeText("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
        plyTime = plyTime + StringHelper.DecodeText("") + itemName + StringHelper.DecodeText("IgAvAD4ADQAKAA==");
        plyTime += StringHelper.DecodeText("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");

        System.IO.File.AppendAllText(filePath, plyTime, Encoding.UTF8);
        ConfigUtils.UpdateXmlNode(filePath, StringHelper.DecodeText(""), StringHelper.DecodeText(""), content);
        ConfigUtils.UpdateXmlNode(filePath, StringHelper.DecodeText(""), StringHelper.DecodeText(""), itemName);

        message += StringHelper.DecodeText("DQAKABBin1KeWKBS");

        // The PageFileStore key matches the folder branch. DeleteItem removes entries with the
        // same keys, so the two must stay in step.
        if (target == StringHelper.DecodeText("MAA="))
        {
            PageFileStore.CreateOrAppendEntry(fileName, StringHelper.DecodeText("LwBiAGEAawA="));
        }
        else
            if (target == StringHelper.DecodeText("LQAxAA=="))
            {
                PageFileStore.CreateOrAppendEntry(fileName, StringHelper.DecodeText("") + moduleNo);
            }
            else
            {
                PageFileStore.CreateOrAppendEntry(fileName, target + StringHelper.DecodeText("") + moduleNo);
            }

        // resultLink carries target, itemNo and moduleNo back to the client.
        resultLink = StringHelper.DecodeText("") + target + StringHelper.DecodeText("JgB5AD0A") + itemNo + StringHelper.DecodeText("JgBtAGIAPQA=") + moduleNo + "";
    }

    private bool IsUnderBase(string filePath, string baseVirtualPath)
    {
        // GetFullPath resolves ".." segments. The added trailing separator stops a base like C:\a
        // from matching C:\ab. The comparison ignores case.
        string basePath = Path.GetFullPath(Server.MapPath(baseVirtualPath)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(filePath).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
    }

    private void DeleteItem(string name, string folder)
    {
        // Names containing any invalid file-name character, path separators included, are skipped
        // silently, so the name alone cannot leave its folder.
        if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
        {
            return;
        }

        string filePath = Server.MapPath(StringHelper.DecodeText("") + folder + StringHelper.DecodeText("") + name + StringHelper.DecodeText(""));

        if (folder == StringHelper.DecodeText("MAA="))
        {
            filePath = Server.MapPath(StringHelper.DecodeText("") + name + StringHelper.DecodeText(""));
            PageFileStore.RemoveFileEntry(name, StringHelper.DecodeText("LwBiAGEAawA="));
        }
        else
            if (folder == StringHelper.DecodeText("LQAxAA=="))
            {
                filePath = Server.MapPath(StringHelper.DecodeText("") + name + StringHelper.DecodeText(""));
                PageFileStore.RemoveFileEntry(name, StringHelper.DecodeText("") + moduleNo);
            }
            else
            {
                // Only the default branch checks the folder value with IsUnderBase.
                if (!IsUnderBase(filePath, StringHelper.DecodeText("")))
                {
                    return;
                }
                PageFileStore.RemoveFileEntry(name, folder + StringHelper.DecodeText("") + moduleNo);
            }

        // File.Delete raises no error for an absent file in an existing directory, so the message
        // and deletedNames still record the name.
        System.IO.File.Delete(filePath);
        message = message + name + StringHelper.DecodeText("8l0QYp9SIFJklgIwDQAKAA==");
        // Each name is prepended, so the most recently deleted comes first.
        deletedNames = name + StringHelper.DecodeText("fAA=") + deletedNames;
    }
}
