/*
 * Handles one admin request and answers with plain text. It first checks that the signed-in
 * member's level is at least 60, then reads an action code and a parameter from the request and
 * runs the matching branch. A branch either sets flags in a folder's XML config, applies delete,
 * enable or state changes to a space-separated list of account IDs, or creates or updates one
 * account from posted form fields. Each branch searches storage roots 1 to rootCount for the first
 * root that holds its target, and most of them check candidate paths with IsInsideRoot. The
 * handlers share state through fields: they append to message, prepend IDs to handledIds, and on
 * failure reset action to its initial code, which blocks later steps.
 */
using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


public partial class admin2_tp1c : System.Web.UI.Page
{
    /// <summary>
    /// Current action code. It starts at the same decoded code that the failure paths write back,
    /// and the final response echoes it, so the reply shows whether the request fell back to that
    /// code.
    /// </summary>
    private string action = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// Collects all response text from Page_Load and the handlers; it is written out once, at the
    /// end of Page_Load.
    /// </summary>
    private string message = "";
    /// <summary>
    /// IDs that a handler processed successfully. Each ID is prepended together with a separator,
    /// so the newest ID comes first.
    /// </summary>
    private string handledIds = "";
    /// <summary>
    /// Folder name joined with file kind, set only when a config branch succeeds; it is sent as the
    /// last field of the response.
    /// </summary>
    private string target = "";
    /// <summary>
    /// Holds the whole member string from CurrentMember at first, then is overwritten with the
    /// third '|' field of that string, which is read as the level.
    /// </summary>
    private string memberLevel = "";
    /// <summary>
    /// First '|' field of the member string. DeleteAccount and one branch of SetState refuse to act
    /// on an id equal to this.
    /// </summary>
    private string memberId = "";
    /// <summary>
    /// Trimmed request parameter. The config branches read it as a 'folder|kind' pair; the list
    /// actions read it as account IDs separated by spaces.
    /// </summary>
    private string parameter = "";
    /// <summary>
    /// The action exactly as the client sent it. Unlike action it is never reset, so the create and
    /// update validation can still tell which of the two was asked for.
    /// </summary>
    string requestedAction = "";
    /// <summary>
    /// These fields hold the form values for the create and update actions; CreateAccount and
    /// UpdateAccount read them from the fields rather than taking parameters.
    /// </summary>
    string userName = "";
    string title = "";
    string option1 = "";
    string option2 = "";
    string option3 = "";
    string amount1 = "";
    string amount2 = "";
    string password = "";

    private int rootCount = 1;
    /// <summary>
    /// Runs the request in a fixed order: access check, read inputs, validate, dispatch on action,
    /// and finally write the message with the handled IDs, the final action and the target.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // The member string must hold at least three '|' fields. A shorter string, a
            // non-numeric level, or any exception from the helper lands in the sign-in prompt
            // below.
            memberLevel = GjService.GJ_Helper.CurrentMember();
			memberId = memberLevel.Split('|')[0];
			memberLevel = memberLevel.Split('|')[2];
			// A level below 60 gets a fixed reply and nothing else runs. For example, a member
			// string 'abc|x|59' stops here, while 'abc|x|60' passes.
			if (Convert.ToInt32(memberLevel) < 60) { Response.Write(StringHelper.DecodeText("")); return; }
        }
		catch
        {
			// Any failure in the access check ends the request with the sign-in prompt text
			// instead of an action reply.
			string errorText = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
			Response.Write( errorText);
            return;
		}	

        // If the shard count fails, the error is ignored and the single default root is kept.
        try { rootCount = GjService.FileDatabase.ShardCount (); } catch { }
        try
        {
            // Request returns null for a missing key, so ToString throws and the catch resets
            // action. Both values therefore have to be present in the request.
            requestedAction = Request[StringHelper.DecodeText("")].ToString().Trim();
            parameter = Request[StringHelper.DecodeText("")].ToString().Trim();
            parameter = parameter.Trim();
            action = requestedAction;
        }
        catch
        {
            // A missing input leaves the request running with the default code and this message
            // appended.
            action = StringHelper.DecodeText("MAA=");
            message = message + StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA==");
        }
        // These five codes are the ones the ID-list branches below handle. With an empty parameter
        // they are set back to the default code, so no handler runs with nothing to act on.
        if (action == StringHelper.DecodeText("MQA=") || action == StringHelper.DecodeText("MgA=") || action == StringHelper.DecodeText("MwA=") || action == StringHelper.DecodeText("NgA=") || action == StringHelper.DecodeText("NwA="))
        {
            if (parameter == "") { action = StringHelper.DecodeText("MAA="); message = message + StringHelper.DecodeText("DQAKAPeLSFEJkOligYnNZFxPhHb5W2GMAjA="); }
        }
        // An empty requested action also falls back to the default code and appends a message.
        if (requestedAction == "") { action = StringHelper.DecodeText("MAA="); message = message + StringHelper.DecodeText(""); }


        // Config branch. The parameter must contain a '|', because index 1 of the split is read
        // with no guard and throws when the split returns only one element.
        if (action == StringHelper.DecodeText("dABwADAAMQA="))
        {
            int rootIndex = 1;
            string folderName = parameter.Split(new char[] {'|'})[0];
            string fileKind = parameter.Split(new char[] {'|'})[1];
            string found = StringHelper.DecodeText("MAA=");


            for (int I = 1; I < (rootCount+1); I++)
            {
                string path = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + folderName + StringHelper.DecodeText("LwA="));
                if (System.IO.Directory.Exists(path) && IsInsideRoot(I, path) && IsInsideRoot(I, Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + folderName + StringHelper.DecodeText("") + fileKind + StringHelper.DecodeText(""))))
                {
                    rootIndex = I;
                    found = StringHelper.DecodeText("MQA=");
                    break;
                }
            }
            if (found == StringHelper.DecodeText("MQA="))
            {
                string configPath = Server.MapPath(StringHelper.DecodeText("") + rootIndex + StringHelper.DecodeText("LwA=") + folderName + StringHelper.DecodeText("") + fileKind + StringHelper.DecodeText(""));
                // For this one file kind, the kind-named file is not used; the path is replaced by
                // a fixed config file under the same folder.
                if (fileKind == StringHelper.DecodeText("dAB4AA=="))
                {
                    configPath = Server.MapPath(StringHelper.DecodeText("") + rootIndex + StringHelper.DecodeText("LwA=") + folderName + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));
                }
                

                // Writes this branch's flag value to the chosen config file through three
                // UpdateXmlNode calls. The next config branch repeats the same lookup and writes a
                // different value with the same second-argument literal.
                ConfigUtils.UpdateXmlNode(configPath, StringHelper.DecodeText(""), StringHelper.DecodeText("cQB4AA=="), StringHelper.DecodeText("MQA="));
                ConfigUtils.UpdateXmlNode(configPath, StringHelper.DecodeText(""), StringHelper.DecodeText("cQB4AA=="), StringHelper.DecodeText("MQA="));
                ConfigUtils.UpdateXmlNode(configPath, StringHelper.DecodeText(""), StringHelper.DecodeText("cQB4AA=="), StringHelper.DecodeText("MQA="));
                // On success the parameter is echoed in the message, and target is set so the
                // response reports which folder and kind were changed.
                message = message + parameter + StringHelper.DecodeText("DQAKAP5WR3JPXD2FAjA=");
                target = folderName + fileKind;
            }
            else
            {
                // No root matched, so action returns to the default code and the response shows
                // the change was not applied.
                action = StringHelper.DecodeText("MAA=");
                message = message + StringHelper.DecodeText("DQAKAM1kXE8xWSWN");
            }
        }

        // Same root search and config-file choice as the branch above. It writes a different value
        // through the same second-argument literal.
        if (action == StringHelper.DecodeText(""))
        {
            int rootIndex = 1;
            string folderName = parameter.Split(new char[] { '|' })[0];
            string fileKind = parameter.Split(new char[] { '|' })[1];
            string found = StringHelper.DecodeText("MAA=");
            for (int I = 1; I < (rootCount + 1); I++)
            {
                string path = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + folderName + StringHelper.DecodeText("LwA="));
                if (System.IO.Directory.Exists(path) && IsInsideRoot(I, path) && IsInsideRoot(I, Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + folderName + StringHelper.DecodeText("") + fileKind + StringHelper.DecodeText(""))))
                {
                    rootIndex = I;
                    found = StringHelper.DecodeText("MQA=");
                    break;
                }
            }
            if (found == StringHelper.DecodeText("MQA="))
            {
                string configPath = Server.MapPath(StringHelper.DecodeText("") + rootIndex + StringHelper.DecodeText("LwA=") + folderName + StringHelper.DecodeText("") + fileKind + StringHelper.DecodeText(""));
                if (fileKind == StringHelper.DecodeText("dAB4AA=="))
                {
                    configPath = Server.MapPath(StringHelper.DecodeText("") + rootIndex + StringHelper.DecodeText("LwA=") + folderName + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));
                }


                ConfigUtils.UpdateXmlNode(configPath, StringHelper.DecodeText(""), StringHelper.DecodeText("cQB4AA=="), StringHelper.DecodeText("MAA="));
                ConfigUtils.UpdateXmlNode(configPath, StringHelper.DecodeText(""), StringHelper.DecodeText("cQB4AA=="), StringHelper.DecodeText("MAA="));
                ConfigUtils.UpdateXmlNode(configPath, StringHelper.DecodeText(""), StringHelper.DecodeText("cQB4AA=="), StringHelper.DecodeText("MAA="));
                message = message + parameter + StringHelper.DecodeText("DQAKAP5WR3I+Zjp5AjA=");
                target = folderName + fileKind;
                
            }
            else
            {
                action = StringHelper.DecodeText("MAA=");
                message = message + StringHelper.DecodeText("DQAKAM1kXE8xWSWN");
            }
        }

        // Third config branch. It uses the same root search and config-file choice as the two
        // branches above.
        if (action == StringHelper.DecodeText(""))
        {
            int rootIndex = 1;
            string folderName = parameter.Split(new char[] { '|' })[0];
            string fileKind = parameter.Split(new char[] { '|' })[1];
            string found = StringHelper.DecodeText("MAA=");
            for (int I = 1; I < (rootCount + 1); I++)
            {
                string path = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + folderName + StringHelper.DecodeText("LwA="));
                if (System.IO.Directory.Exists(path) && IsInsideRoot(I, path) && IsInsideRoot(I, Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + folderName + StringHelper.DecodeText("") + fileKind + StringHelper.DecodeText(""))))
                {
                    rootIndex = I;
                    found = StringHelper.DecodeText("MQA=");
                    break;
                }
            }
            if (found == StringHelper.DecodeText("MQA="))
            {
                string configPath = Server.MapPath(StringHelper.DecodeText("") + rootIndex + StringHelper.DecodeText("LwA=") + folderName + StringHelper.DecodeText("") + fileKind + StringHelper.DecodeText(""));
                if (fileKind == StringHelper.DecodeText("dAB4AA=="))
                {
                    configPath = Server.MapPath(StringHelper.DecodeText("") + rootIndex + StringHelper.DecodeText("LwA=") + folderName + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));
                }


                ConfigUtils.UpdateXmlNode(configPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""), "");
                ConfigUtils.UpdateXmlNode(configPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""), "");
                ConfigUtils.UpdateXmlNode(configPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""), "");
                message = message + parameter + StringHelper.DecodeText("");
                target = folderName + fileKind;
            }
            else
            {
                action = StringHelper.DecodeText("MAA=");
                message = message + StringHelper.DecodeText("DQAKAM1kXE8xWSWN");
            }
        }
        // Delete action. The IDs are separated by spaces, and empty items from repeated spaces are
        // skipped. Example: 'a  b' splits into 'a', '', 'b', so DeleteAccount runs only for a and
        // b.
        if (action == StringHelper.DecodeText("MQA="))
        {
            parameter = parameter.Trim();
            int count = parameter.Split(new char[] { (char)0x20 }).Length;
            for (int I = 0; I < count; I++)
            {
                // The split is recomputed on every pass. The count taken from the first split
                // keeps the index in range because parameter does not change inside the loop.
                string item = parameter.Split(new char[] { (char)0x20 })[I];
                if (item != "") { DeleteAccount(item); }
            }
        }
        // Enable lists are split the same way but without the empty-item filter, so repeated
        // spaces pass an empty ID to SetEnabled.
        if (action == StringHelper.DecodeText("MgA="))
        {
            int count = parameter.Split(new char[] { (char)0x20 }).Length;
            for (int I = 0; I < count; I++)
            {
                string item = parameter.Split(new char[] { (char)0x20 })[I];
                SetEnabled(item, StringHelper.DecodeText("MQA="));

            }
        }
        if (action == StringHelper.DecodeText("MwA="))
        {
            int count = parameter.Split(new char[] { (char)0x20 }).Length;
            for (int I = 0; I < count; I++)
            {
                string item = parameter.Split(new char[] { (char)0x20 })[I];
                SetEnabled(item, StringHelper.DecodeText("MAA="));

            }
        }

        // State lists are split the same way. Each item goes to SetState with one of SetState's
        // two state codes.
        if (action == StringHelper.DecodeText("NgA="))
        {
            int count = parameter.Split(new char[] { (char)0x20 }).Length;
            for (int I = 0; I < count; I++)
            {
                string item = parameter.Split(new char[] { (char)0x20 })[I];
                SetState(item, StringHelper.DecodeText("MAA="));
            }
        }
        if (action == StringHelper.DecodeText("NwA="))
        {
            int count = parameter.Split(new char[] { (char)0x20 }).Length;
            for (int I = 0; I < count; I++)
            {
                string item = parameter.Split(new char[] { (char)0x20 })[I];
                SetState(item, StringHelper.DecodeText("MQA="));
            }
        }
        // Create and update read eight form fields. A missing field throws and the catch resets
        // action, but fields read before the throw keep their values and the checks below still
        // run.
        if (action == StringHelper.DecodeText("NAA=") || action == StringHelper.DecodeText("NQA="))
        {
            try 
            {
                userName = Request[StringHelper.DecodeText("VABlAHgAdABCAG8AeAAxAA==")].ToString().Trim();
                title = Request[StringHelper.DecodeText("VABlAHgAdABCAG8AeAAyAA==")].ToString().Trim();
                option1 = Request[StringHelper.DecodeText("RAByAG8AcABEAG8AdwBuAEwAaQBzAHQAMQA=")].ToString();
                option2 = Request[StringHelper.DecodeText("RAByAG8AcABEAG8AdwBuAEwAaQBzAHQAMgA=")].ToString();
                option3 = Request[StringHelper.DecodeText("RAByAG8AcABEAG8AdwBuAEwAaQBzAHQAMwA=")].ToString();
                amount1 = Request[StringHelper.DecodeText("VABlAHgAdABCAG8AeAAzAA==")].ToString().Trim();
                amount2 = Request[StringHelper.DecodeText("VABlAHgAdABCAG8AeAA0AA==")].ToString().Trim();
                password = Request[StringHelper.DecodeText("VAGrNKhYkDBACG5TwWN0ZS==")].ToString().Trim();
            }
            catch { action = StringHelper.DecodeText("MAA="); message = message + StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA=="); }

            // Each failed check resets action and appends its own message. The checks do not stop
            // early, so one response can list several problems.
            if (title == "") { action = StringHelper.DecodeText("MAA="); message = message + StringHelper.DecodeText(""); }


            // Both amounts must pass IsNumeric for either create or update.
            if (!InputValidator.IsNumeric(amount1)) { action = StringHelper.DecodeText("MAA="); message = message + StringHelper.DecodeText(""); }
            if (!InputValidator.IsNumeric(amount2)) { action = StringHelper.DecodeText("MAA="); message = message + StringHelper.DecodeText(""); }

            // These checks compare requestedAction, which keeps the value the client sent even
            // after action was reset above. The create-only rules therefore apply whatever
            // happened earlier.
            if (requestedAction == StringHelper.DecodeText("NAA="))
            {
                // Creation needs a non-empty user name that ValidateUserName accepts. A non-empty
                // return from the validator is itself the message that gets appended.
                if (userName == "") { action = StringHelper.DecodeText("MAA="); message = message + StringHelper.DecodeText("DQAKAPeLk49lUSh1N2INVAIw"); }
                else if (InputValidator.ValidateUserName(userName) != "") { action = StringHelper.DecodeText("MAA="); message = message + InputValidator.ValidateUserName(userName); }

                // Creation requires a password. Update, below, only validates a password when one
                // is given, so leaving it blank keeps the stored one.
                if (password == "") { action = StringHelper.DecodeText("MAA="); message = message + StringHelper.DecodeText(""); }
                else if (InputValidator.ValidatePassword(password) != "") { action = StringHelper.DecodeText("MAA="); message = message + InputValidator.ValidatePassword(password); }
            }
            if (requestedAction == StringHelper.DecodeText("NQA="))
            {
                if (password != "")
                {
                    if (InputValidator.ValidatePassword(password) != "") { action = StringHelper.DecodeText("MAA="); message = message + InputValidator.ValidatePassword(password); }
                }
            }
            // action still equals the requested code only if every check above passed, so these
            // calls run only on input that passed all checks.
            if (action == StringHelper.DecodeText("NAA=")) { CreateAccount(); }
            if (action == StringHelper.DecodeText("NQA=")) { UpdateAccount(); }
        }
        // Each handler leaves a separator after the last ID it prepended. Swapping separators for
        // the other token, trimming, and swapping back changes only the ends of the list;
        // separators between IDs come back as they were.
        handledIds = handledIds.Replace(StringHelper.DecodeText("fAA="), StringHelper.DecodeText("IAA="));
        handledIds = handledIds.Trim();
        handledIds = handledIds.Replace(StringHelper.DecodeText("IAA="), StringHelper.DecodeText("fAA="));
        // Response layout: the collected messages, then the handled IDs, the final action and the
        // target, each preceded by the same delimiter. The target stays empty unless a config
        // branch succeeded.
        message = message + StringHelper.DecodeText("PQA9AA==") + handledIds + StringHelper.DecodeText("PQA9AA==") + action + StringHelper.DecodeText("PQA9AA==") + target;
        Response.ContentType = "text/plain";
        Response.Write(message);

    }
    /// <summary>
    /// Writes one of two state codes to the account file for id in the first root where that file
    /// exists inside the root. On success the id is prepended to handledIds; otherwise a not-found
    /// text is appended.
    /// </summary>
    private void SetState(string id, string state)
    {
        string done = StringHelper.DecodeText("MAA=");
        // In this branch the signed-in member may target their own account; the other branch
        // refuses that.
        if (state == StringHelper.DecodeText("MQA="))
        {
            for (int I = 1; I < (rootCount + 1); I++)
            {
                string path = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("") );
                if (IsInsideRoot(I, path) && System.IO.File.Exists(path))
                {
                    ConfigUtils.UpdateXmlNode(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""), StringHelper.DecodeText("MAA="));
                    done = StringHelper.DecodeText("MQA=");
                    break;
                }
            }
            if (done == StringHelper.DecodeText("MQA=")) { message = message + id + StringHelper.DecodeText(""); handledIds = id + StringHelper.DecodeText("fAA=") + handledIds; }
            else { message = message + StringHelper.DecodeText(""); }
        }
        else
        {
            // The signed-in member cannot apply this state to their own account; the call only
            // adds a message.
            if (memberId == id) { message = message + id + StringHelper.DecodeText(""); }
            else
            {
                for (int I = 1; I < (rootCount + 1); I++)
                {
                    string path = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText(""));
                    if (IsInsideRoot(I, path) && System.IO.File.Exists(path))
                    {
                        ConfigUtils.UpdateXmlNode(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""), StringHelper.DecodeText("LQAxAA=="));
                        done = StringHelper.DecodeText("MQA=");
                        break;
                    }
                }
                if (done == StringHelper.DecodeText("MQA=")) { message = message + id + StringHelper.DecodeText(""); handledIds = id + StringHelper.DecodeText("fAA=") + handledIds; }
                else { message = message + StringHelper.DecodeText(""); }
            }
        }
    }
    /// <summary>
    /// Rewrites the form values into the existing account file for userName, in the first root that
    /// holds the file inside that root. No file is created when none is found; a not-found text is
    /// appended instead.
    /// </summary>
    private void UpdateAccount()
    {
        // The title is URL-encoded, and then one decoded token in it is swapped for another before
        // it is stored.
        title = Server.UrlEncode(title);
        title = title.Replace(StringHelper.DecodeText("JQA="), StringHelper.DecodeText("fgA="));
        string done = StringHelper.DecodeText("MAA=");
        for (int I = 1; I < (rootCount + 1); I++)
        {
            string path = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + userName + StringHelper.DecodeText("LwA=") + userName + StringHelper.DecodeText(""));
            if (IsInsideRoot(I, path) && System.IO.File.Exists(path))
            {
                ConfigUtils.UpdateXmlNode(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""), title);
                ConfigUtils.UpdateXmlNode(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""), option1);
                ConfigUtils.UpdateXmlNode(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""), option2);
                ConfigUtils.UpdateXmlNode(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""), option3);
                ConfigUtils.UpdateXmlNode(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""), amount1);
                ConfigUtils.UpdateXmlNode(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""), amount2);
                // A blank password leaves the stored value unchanged. A given one is hashed with
                // the md5 helper, and the password field is overwritten with the hash before it is
                // written.
                if (password != "") { password = GjService.GJ_Helper.md5(password); ConfigUtils.UpdateXmlNode(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""), password); }
                done = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        // The success message ends with amount1 as stored.
        if (done == StringHelper.DecodeText("MQA=")) { message = message + StringHelper.DecodeText("DQAKAO5POWUQYp9S") + amount1; }
        else { message = message + StringHelper.DecodeText(""); }
    }
    /// <summary>
    /// Creates a new account file from the form fields unless one for userName already exists in
    /// any root. The file text is assembled from fixed fragments with the user values inserted.
    /// </summary>
    private void CreateAccount()
    {
        title = Server.UrlEncode(title);
        title = title.Replace(StringHelper.DecodeText("JQA="), StringHelper.DecodeText("fgA="));
        // From here on the password field holds only the hash, and that hash is what gets written.
        password = GjService.GJ_Helper.md5(password);

        DateTime DateTime_Now = System.DateTime.Now;
        // DateTime.ToString uses the server's current culture, so the format of the stored
        // creation time depends on that culture.
        string createdAt = DateTime_Now.ToString();
        string IPAddress = GjService.GJ_Helper.IPAddress;

        string done = StringHelper.DecodeText("MAA=");
        // Checks every root for an existing file. Any hit stops creation and appends a message, so
        // a user name can exist only once across all roots.
        for (int I = 1; I < (rootCount + 1); I++)
        {
            string path = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + userName + StringHelper.DecodeText("LwA=") + userName + StringHelper.DecodeText(""));
            if (System.IO.File.Exists(path))
            {
                done = StringHelper.DecodeText("MQA=");
                break;
            }
        }
        if (done == StringHelper.DecodeText("MQA="))
        {
            message = message + StringHelper.DecodeText("");
        }
        else
        {
            // The file text is built by concatenation in this exact order. Fixed fragments are
            // combined with the user name, hashed password, options, amounts, creation time and
            // address at fixed positions.
            string xml = "";
            xml = xml + StringHelper.DecodeText("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
            xml = xml + StringHelper.DecodeText("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
            xml = xml + StringHelper.DecodeText("") + userName + StringHelper.DecodeText("IgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("") + password + StringHelper.DecodeText("IgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("");
            xml = xml + StringHelper.DecodeText("") + option2 + StringHelper.DecodeText("IgAgAHEAeAA9ACIAMAAiAC8APgANAAoA");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANQAiACAAdgBhAGwAdQBlAD0AIgAwACIAIABxAHgAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANgAiACAAdgBhAGwAdQBlAD0AIgAiACAAcQB4AD0AIgAwACIAIAAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAOAAiACAAdgBhAGwAdQBlAD0AIgAiACAAcQB4AD0AIgAwACIAIAAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAwACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAxACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAyACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAzACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA0ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA1ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA2ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA3ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA4ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA5ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAwACIAIAB2AGEAbAB1AGUAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAxACIAIAB2AGEAbAB1AGUAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAyACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAzACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA0ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA1ACIAIAB2AGEAbAB1AGUAPQAiADEAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA2ACIAIAB2AGEAbAB1AGUAPQAiAA==") + createdAt + StringHelper.DecodeText("IgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA3ACIAIAB2AGEAbAB1AGUAPQAiAA==") + IPAddress + StringHelper.DecodeText("IgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA4ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA5ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwAwACIAIAB2AGEAbAB1AGUAPQAiAA==") + option2 + StringHelper.DecodeText("IgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwAxACIAIAB2AGEAbAB1AGUAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwAyACIAIAB2AGEAbAB1AGUAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwAzACIAIAB2AGEAbAB1AGUAPQAiAA==") + amount2 + StringHelper.DecodeText("IgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA0ACIAIAB2AGEAbAB1AGUAPQAiAA==") + option3 + StringHelper.DecodeText("IgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA1ACIAIAB2AGEAbAB1AGUAPQAiAA==") + amount1 + StringHelper.DecodeText("IgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA2ACIAIAB2AGEAbAB1AGUAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA3ACIAIAB2AGEAbAB1AGUAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA4ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA5ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAwACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAxACIAIAB2AGEAbAB1AGUAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAyACIAIAB2AGEAbAB1AGUAPQAiADAAIgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAzACIAIAB2AGEAbAB1AGUAPQAiAA==") + option1 + StringHelper.DecodeText("IgAzLP9ONvUTCNvQ");
            xml = xml + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAA0ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
            xml = xml + StringHelper.DecodeText("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");
            // Walks the roots from 1, creating the user's folder where it is missing, and writes
            // the file to the first root where the file is absent. After the check above that is
            // root 1, unless the file appeared in the meantime. With rootCount 0 or less, nothing
            // is written and no message is added.
            for (int I = 1; I < (rootCount + 1); I++)
            {
                string path = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + userName + StringHelper.DecodeText("LwA="));
                if (System.IO.Directory.Exists(path))
                {

                }
                else
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                
                path = Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + userName + StringHelper.DecodeText("LwA=") + userName + StringHelper.DecodeText(""));
                if (System.IO.File.Exists(path))
                {
                
                }
                else
                {
                    // The file is absent at this point, so AppendAllText creates it and writes the
                    // whole text as UTF-8; the loop then stops.
                    System.IO.File.AppendAllText(path, xml, System.Text.Encoding.UTF8);
                    message = message + StringHelper.DecodeText("DQAKABBin1KeWKBS");
                    break;
                }

            }

        }
    }
    /// <summary>
    /// Removes the account's whole folder in the first root where it exists inside that root, then
    /// calls PageFileStore.RemoveFileEntry for the id. The signed-in member's own id is refused.
    /// </summary>
    private void DeleteAccount(string id)
    {
        string done = StringHelper.DecodeText("MAA=");
        if (memberId == id) { message = message + id + StringHelper.DecodeText(""); }
        else
        {
            for (int I = 1; I < (rootCount + 1); I++)
            {
                string path = Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText(""));
                if (IsInsideRoot(I, path) && System.IO.Directory.Exists(path))
                {
                    System.IO.DirectoryInfo directory = new System.IO.DirectoryInfo(path);
                    // The recursive delete removes the folder and everything in it. An exception
                    // here is not caught and propagates out of Page_Load.
                    directory.Delete(true);
                    done = StringHelper.DecodeText("MQA=");
                    break;
                }
            }
            // RemoveFileEntry runs only after a folder was actually deleted, and only then is the
            // id recorded as handled.
            if (done == StringHelper.DecodeText("MQA=")) { PageFileStore.RemoveFileEntry(id, StringHelper.DecodeText("")); message = message + id + StringHelper.DecodeText("8l0QYp9SIFJklgIwDQAKAA=="); handledIds = id + StringHelper.DecodeText("fAA=") + handledIds; }
            else { message = message + id + StringHelper.DecodeText(""); }
        }
    }
    /// <summary>
    /// Returns true only when path resolves to something strictly below the folder of root
    /// rootIndex, comparing full paths case-insensitively. GetFullPath collapses '..', and the
    /// added trailing separator stops a sibling with a longer name from matching. Example, for a
    /// root resolving to C:\web\r1\: C:\web\r1\a passes, while C:\web\r1 itself, C:\web\r10\a and
    /// C:\web\r1\..\r2\a all fail.
    /// </summary>
    private bool IsInsideRoot(int rootIndex, string path)
    {
        string root = System.IO.Path.GetFullPath(Server.MapPath(StringHelper.DecodeText("") + rootIndex + StringHelper.DecodeText("LwA=")));
        if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) { root = root + System.IO.Path.DirectorySeparatorChar; }
        string full = System.IO.Path.GetFullPath(path);
        return full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Writes one of two enable codes to the account file for id, in the first root where the file
    /// exists inside that root. Unlike DeleteAccount and SetState, neither branch checks whether
    /// the id is the signed-in member's own.
    /// </summary>
    private void SetEnabled(string id, string state)
    {
        string done = StringHelper.DecodeText("MAA=");
        // The two branches differ only in the value written. Each reports a found id by prepending
        // it to handledIds and appends a not-found text otherwise.
        if (state == StringHelper.DecodeText("MQA="))
        {
            for (int I = 1; I < (rootCount + 1); I++)
            {
                string path = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText(""));
                if (IsInsideRoot(I, path) && System.IO.File.Exists(path))
                {
                    ConfigUtils.UpdateXmlNode(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""), StringHelper.DecodeText("MQA="));
                    done = StringHelper.DecodeText("MQA=");
                    break;
                }
            }
            if (done == StringHelper.DecodeText("MQA=")) { message = message + id + StringHelper.DecodeText(""); handledIds = id + StringHelper.DecodeText("fAA=") + handledIds; }
            else { message = message + StringHelper.DecodeText(""); }
        }
        else
        {
            for (int I = 1; I < (rootCount + 1); I++)
            {
                string path = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + I + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText("LwA=") + id + StringHelper.DecodeText(""));
                if (IsInsideRoot(I, path) && System.IO.File.Exists(path))
                {
                    ConfigUtils.UpdateXmlNode(path, StringHelper.DecodeText(""), StringHelper.DecodeText(""), StringHelper.DecodeText("MAA="));
                    done = StringHelper.DecodeText("MQA=");
                    break;
                }
            }
            if (done == StringHelper.DecodeText("MQA=")) { message = message + id + StringHelper.DecodeText(""); handledIds = id + StringHelper.DecodeText("fAA=") + handledIds; }
            else { message = message + StringHelper.DecodeText(""); }
        }

    }
}
