/*
 * Handles a posted admin request that either deletes listed folders or files, or creates a folder
 * under the site, and answers with one text reply. Page_Load checks the signed-in member's level.
 * It then reads the posted action, the path list and two query values. Whenever input or
 * permission is missing, it sets the action back to its initial decoded value and appends a
 * message to reply. Delete actions pass each path entry to DeleteFolder, and create actions call
 * CreateFolder; all of them share the page fields as state.
 */
using System;
using FileStore;
using System.Web;
using System.IO;

public partial class admin2_o5c : System.Web.UI.Page
{
    /// <summary>
    /// The method falls back to this same initial decoded value whenever a check fails, so the
    /// branches that match other action codes are then skipped.
    /// </summary>
    String action = StringHelper.DecodeText("MAA=");
    String rs_str = "";
    String reply = "";
    String html1 = "";
    String memberLevel = "";
    String memberId = "";
    String postedAction = "";
    String parentFolder = "";
    String kind = "";
    String paths = "";
    String folderName = "";



    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // CurrentMember returns a pipe-delimited id, name and level. A missing segment or a
            // non-numeric level throws, and the catch below writes a sign-in prompt instead.
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
            // Members below level 60 get an immediate response and no further processing.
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

        try
        {
            // If a request value is absent, the indexer returns null and ToString throws, which is
            // caught below.
            postedAction = Request[StringHelper.DecodeText("")].ToString().Trim();
            paths = Request[StringHelper.DecodeText("")].ToString().Trim();
            paths = paths.Trim();
            action = postedAction;
        }
        catch
        {
            action = StringHelper.DecodeText("MAA=");
            reply += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA==");
        }
        if (Request.QueryString[StringHelper.DecodeText("")] != null)
        {
            // parentFolder is HTML-encoded here and URL-decoded only later, in the create branch.
            parentFolder = GjService.GJ_Helper.EncodeHtml(Request.QueryString[StringHelper.DecodeText("")].ToString());
        }
        else
        {
            action = StringHelper.DecodeText("MAA=");
            reply += StringHelper.DecodeText("");
        }
        if (Request.QueryString[StringHelper.DecodeText("")] != null)
        {
            kind = GjService.GJ_Helper.EncodeHtml(Request.QueryString[StringHelper.DecodeText("")].ToString());
        }
        else
        {
            action = StringHelper.DecodeText("MAA=");
            reply += StringHelper.DecodeText("");
        }
        // For any of these five action codes, an empty path list cancels the action.
        if (action == StringHelper.DecodeText("MQA=") || action == StringHelper.DecodeText("MgA=") || action == StringHelper.DecodeText("MwA=") || action == StringHelper.DecodeText("NgA=") || action == StringHelper.DecodeText("NwA="))
        {
            if (paths == "")
            {
                action = StringHelper.DecodeText("MAA=");
                reply += StringHelper.DecodeText("DQAKAPeLSFEJkOligYnNZFxPhHb5W2GMAjA=");
            }
        }
        if (postedAction == "")
        {
            action = StringHelper.DecodeText("MAA=");
            reply += StringHelper.DecodeText("");
        }
        if (action == StringHelper.DecodeText("MQA="))
        {
            // ModulePermission must return the decoded success code for level 3 on this module;
            // otherwise the delete is cancelled.
            if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText("bQBiAA=="), 3) != StringHelper.DecodeText("MQA="))
            {
                action = StringHelper.DecodeText("MAA=");
                reply += StringHelper.DecodeText("");
            }
            if (action == StringHelper.DecodeText("MQA="))
            {
                paths = paths.Trim();
                // paths holds space-separated parent|name entries. For example, "a|x b|y" calls
                // DeleteFolder("a","x") and then DeleteFolder("b","y"). Empty pieces from doubled
                // spaces have no pipe and are skipped.
                int pathCount = paths.Split(' ').Length;
                for (int k = 0; k < pathCount; k++)
                {
                    string entry = paths.Split(' ')[k];
                    if (entry.IndexOf('|') == -1) continue;
                    string parent = entry.Split('|')[0];
                    string name = entry.Split('|')[1];

                    DeleteFolder(parent, name);
                }

            }



        }


        // Both codes read the folder name, but only the first goes on to create a folder.
        if ((action == StringHelper.DecodeText("NAA=") || action == StringHelper.DecodeText("NQA=")))
        {
            try
            {
                folderName = Request[StringHelper.DecodeText("VABlAHgAdABCAG8AeAAxAA==")].ToString().Trim();
            }
            catch
            {
                action = StringHelper.DecodeText("MAA=");
                reply += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA==");
            }
            if (folderName == "")
            {
                action = StringHelper.DecodeText("MAA=");
                reply += StringHelper.DecodeText("");
            }
            if (action == StringHelper.DecodeText("NAA="))
            {
                if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText("bQBiAA=="), 3) != StringHelper.DecodeText("MQA="))
                {
                    action = StringHelper.DecodeText("MAA=");
                    reply += StringHelper.DecodeText("DQAKALFiSWsM/6hgU19NUuBlIWp/Z+5POWVDZ1CWDP/3i+5POWWoYIR2Q2dQlg5UjVHViwIw");
                }

                if (action == StringHelper.DecodeText("NAA="))
                {
                    // Decoding happens only after the permission check, just before the value
                    // becomes part of a path.
                    parentFolder = UrlTextCodec.UrlDecodeText(parentFolder);
                    CreateFolder();
                }

            }
        }

        html1 = html1.Replace(StringHelper.DecodeText("fAA="), StringHelper.DecodeText("IAA="));
        html1 = html1.Trim();
        html1 = html1.Replace(StringHelper.DecodeText("IAA="), StringHelper.DecodeText("fAA="));

        // The reply is laid out as messages, separator, html1, separator, final action code,
        // separator, rs_str, so the caller can split it on the separator.
        reply = reply + StringHelper.DecodeText("PQA9AA==") + html1 + StringHelper.DecodeText("PQA9AA==") + action + StringHelper.DecodeText("PQA9AA==") + rs_str;

        Response.Write(reply);
    }
    /// <summary>
    /// Maps parentFolder/folderName to a physical path and records one of three outcomes in reply:
    /// already exists, created, or failed.
    /// </summary>
    private void CreateFolder()
    {
        string state = StringHelper.DecodeText("MAA=");
        String path = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("fgAvAA==") + parentFolder + StringHelper.DecodeText("LwA=") + folderName + StringHelper.DecodeText("LwA="));
        if ((System.IO.Directory.Exists(path)))
        {
            state = StringHelper.DecodeText("MQA=");
        }

        if (state == StringHelper.DecodeText("MQA="))
        {
            reply += StringHelper.DecodeText("MQA=");
        }
        else
        {
            // Creation exceptions are swallowed, so state keeps its initial value and the failure
            // message is appended.
            try
            {
                System.IO.Directory.CreateDirectory(path);
                state = StringHelper.DecodeText("MgA=");
            }
            catch
            {
            }
        }


        if (state == StringHelper.DecodeText("MgA="))
        {
            reply += StringHelper.DecodeText("DQAKABBin1KeWKBS");
        }
        else
        {
            reply += StringHelper.DecodeText("DQAKAJ5YoFIxWSWN");
        }
    }
    /// <summary>
    /// Both paths pass through GetFullPath, so ".." segments are resolved before comparison. The
    /// root gets a trailing separator, and the target must be strictly longer and start with it,
    /// compared case-insensitively. With root C:\site\, C:\site\a passes, while C:\site (the root
    /// itself) and C:\siteX fail.
    /// </summary>
    private static bool IsInsideAppRoot(string fullPath)
    {
        string root = Path.GetFullPath(HttpRuntime.AppDomainAppPath);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }
        string target = Path.GetFullPath(fullPath);
        return target.Length > root.Length && target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Handles one entry: it URL-decodes the name and, when kind equals a second code, prefixes a
    /// decoded relative segment. It acts only if the mapped path stays inside the application root.
    /// Kind equal to the first code deletes a directory tree; any other kind deletes a file.
    /// </summary>
    private void DeleteFolder(String parent, String path)
    {

        path = UrlTextCodec.UrlDecodeText(path);
        if (kind == StringHelper.DecodeText("MgA="))
        {
            path = StringHelper.DecodeText("LgAuAC8A") + path;
        }
        String state = StringHelper.DecodeText("MAA=");
        bool mapped = false;

        // If MapPath throws on a bad virtual path, mapped stays false, so nothing is deleted and
        // only the failure text is appended.
        try
        {
            path = Server.MapPath(path);
            mapped = IsInsideAppRoot(path);
        }
        catch { }
        if (!mapped)
        {
        }
        else if (kind == StringHelper.DecodeText("MQA="))
        {

            // A missing directory is not an error here; state simply keeps its initial value and
            // the failure text follows.
            if ((System.IO.Directory.Exists(path)))
            {
                DirectoryInfo di = new DirectoryInfo(path);
                di.Delete(true);
                state = StringHelper.DecodeText("MQA=");

            }
        }
        else
        {
            // File.Delete does not throw for a missing file, so this branch reports success even
            // when nothing was there.
            File.Delete(path);
            state = StringHelper.DecodeText("MQA=");
        }

        if (state == StringHelper.DecodeText("MQA="))
        {
            reply = reply + parent + StringHelper.DecodeText("8l0QYp9SIFJklgIwDQAKAA==");
            // Each successful parent is prepended, so html1 lists the parents in reverse order of
            // deletion.
            html1 = parent + StringHelper.DecodeText("fAA=") + html1;
        }
        else
        {
            reply = reply + parent + StringHelper.DecodeText("");
        }
    }
}
