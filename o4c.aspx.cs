/*
 * Handles one admin request per load and answers with a single text response. Page_Load gets the
 * signed-in member from GJ_Helper.CurrentMember, stops below level 60, and then reads an action
 * code (CurrentPage) and a target (Str2) from the request. The action code picks a branch: bulk
 * delete, one of two moves through PageFileStore, or add or update of a per-record file. Any
 * failed check resets CurrentPage to the fallback code, which skips later branches. The helper
 * methods read and append to the same instance fields, so they only work after Page_Load has
 * filled them.
 */
using System;
using FileStore;
using System.IO;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.Profile;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class admin2_o4c : System.Web.UI.Page
{
    /// <summary>
    /// Starts at the same decoded code that every failed check falls back to; Page_Load overwrites
    /// it with the request value and tests it against decoded constants to choose a branch.
    /// </summary>
    private string CurrentPage = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// Collects the messages from Page_Load and the helpers; it becomes the first segment of the
    /// response.
    /// </summary>
    private string Str = "";
    /// <summary>
    /// Ids deleted during this request, each put in front with a separator after it by
    /// DeleteRecord.
    /// </summary>
    private string RemovedList = "";
    private string ExtraInfo = "";
    private string memberLevel = "";
    private string memberId = "";
    private string Str2 = "";
    private string pageText = "";
    private string selectbh = "";
    private string selectid = "";
    private string maxper = "";
    private string Str3 = "";


    protected void Page_Load(object sender, EventArgs e) {
        try {
            // CurrentMember gives a '|'-separated value read as id, name and level; fewer than
            // three parts or a non-integer level throws, and the catch sends the sign-in prompt
            // and stops.
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];

            memberId = signedInId;
            // From here on memberLevel holds only the level part, not the whole joined string.
            memberLevel = signedInLevel;
            // For example, a level of "45" ends the request here and "60" goes on.
            if (Convert.ToInt32(signedInLevel) < 60) {
                Response.Write(StringHelper.DecodeText(""));
                return;
            }
            } catch {
            string Str1 = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(Str1);
            return;
        }

        try {
            // A missing request key makes the indexer return null, so ToString throws and the
            // catch sets the fallback code with a message.
            pageText = Request[StringHelper.DecodeText("")].ToString().Trim();
            Str2 = Request[StringHelper.DecodeText("")].ToString().Trim();
            Str2 = Str2.Trim();
            CurrentPage = pageText;
        } catch {
            CurrentPage = StringHelper.DecodeText("MAA=");
            Str += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA==");
        }
        // These action codes need a non-empty target; without one they fall back before any branch
        // runs.
        if (CurrentPage == StringHelper.DecodeText("MQA=") || CurrentPage == StringHelper.DecodeText("MgA=") || CurrentPage == StringHelper.DecodeText("MwA=") || CurrentPage == StringHelper.DecodeText("NgA=") || CurrentPage == StringHelper.DecodeText("NwA=")) {
            if (Str2 == "") {
                CurrentPage = StringHelper.DecodeText("MAA=");
                Str += StringHelper.DecodeText("DQAKAPeLSFEJkOligYnNZFxPhHb5W2GMAjA=");
            }
        }
        if (pageText == "") {
            CurrentPage = StringHelper.DecodeText("MAA=");
            Str += StringHelper.DecodeText("");
        }
        if (CurrentPage == StringHelper.DecodeText("MQA=")) {
            Str2 = Str2.Trim();
            // Splits on single spaces and deletes each piece; for example "a b" calls
            // DeleteRecord("a") and then DeleteRecord("b").
            string[] Str2ss = Str2.Split(' ');
            int Str2ssLen = Str2ss.Length;
            for (int i = 0; i < Str2ssLen; i++) {
                string ss = Str2.Split(' ')[i];
                DeleteRecord(ss);
            }
        }

        if (CurrentPage == StringHelper.DecodeText("")) {
            Str2 = Str2.Trim();
            // The count is read from a key built from a decoded prefix plus the target id, so each
            // target sends its own field.
            Str3 = Request[StringHelper.DecodeText("cAB4AA==") + Str2].ToString().Trim();
            // IsNumeric is tested first so Convert.ToInt32 only sees numeric text, and then the
            // value must be at least 1.
            if (InputValidator.IsNumeric(Str3) == false) {
                CurrentPage = StringHelper.DecodeText("MAA=");
                Str += StringHelper.DecodeText("DQAKALNCAQMxKSRSww==");
            } else if (Convert.ToInt32(Str3) < 1) {
                CurrentPage = StringHelper.DecodeText("MAA=");
                Str += StringHelper.DecodeText("DQAKAPt5qFJNT3BllF4nWY5OMAA=");
            }
            // Tested again because the checks above may have reset CurrentPage.
            if (CurrentPage == StringHelper.DecodeText("")) {
                PageFileStore.MoveFileEntry(Str2, StringHelper.DecodeText(""), StringHelper.DecodeText("MQA="), Convert.ToInt32(Str3));
            }
        }

        // Works like the branch above; only the action code and the third argument to
        // MoveFileEntry differ.
        if (CurrentPage == StringHelper.DecodeText("cAB4ADIA")) {
            Str2 = Str2.Trim();
            Str3 = Request[StringHelper.DecodeText("cAB4AA==") + Str2].ToString().Trim();
            if (InputValidator.IsNumeric(Str3) == false) {
                CurrentPage = StringHelper.DecodeText("MAA=");
                Str += StringHelper.DecodeText("DQAKALNCAQMxKSRSww==");
            } else if (Convert.ToInt32(Str3) < 1) {
                CurrentPage = StringHelper.DecodeText("MAA=");
                Str += StringHelper.DecodeText("DQAKAPt5qFJNT3BllF4nWY5OMAA=");
            }
            if (CurrentPage == StringHelper.DecodeText("cAB4ADIA")) {
                PageFileStore.MoveFileEntry(Str2, StringHelper.DecodeText(""), StringHelper.DecodeText("MAA="), Convert.ToInt32(Str3));
            }
        }

        // Add and update share the reading of four fields. Each failing check only resets
        // CurrentPage, so all the checks still run and their messages pile up. The later re-tests
        // of CurrentPage then skip AddRecord or UpdateRecord.
        if (CurrentPage == StringHelper.DecodeText("NAA=") || CurrentPage == StringHelper.DecodeText("NQA=")) {
            try {
                selectbh = Request[StringHelper.DecodeText("")].ToString().Trim();
                selectid = Request[StringHelper.DecodeText("VABlAHgAdABCAG8AeAAxAA==")].ToString().Trim();
                maxper = Request[StringHelper.DecodeText("VABlAHgAdABCAG8AeAAyAA==")].ToString().Trim();
                Str3 = Request[StringHelper.DecodeText("RAByAG8AcABEAG8AdwBuAEwAaQBzAHQAMQA=")].ToString().Trim();
            } catch {
                CurrentPage = StringHelper.DecodeText("MAA=");
                Str += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA==");
            }
            if (selectbh == "") {
                CurrentPage = StringHelper.DecodeText("MAA=");
                Str += StringHelper.DecodeText("");
            }
            if (selectid == "") {
                CurrentPage = StringHelper.DecodeText("MAA=");
                Str += StringHelper.DecodeText("DQAKAPeLk49lUQdosIsNVPB5AjA=");
            }
            if (InputValidator.IsValidString(maxper) == false) {
                CurrentPage = StringHelper.DecodeText("MAA=");
                Str += StringHelper.DecodeText("");
            }
            // Both values are URL-encoded here, after they pass the non-empty checks and before
            // they are written to a record.
            selectid = UrlTextCodec.UrlEncodeText(selectid);
            selectbh = UrlTextCodec.UrlEncodeText(selectbh);
            if (CurrentPage == StringHelper.DecodeText("NAA=")) {
                AddRecord();
            }

            if (CurrentPage == StringHelper.DecodeText("NQA=")) {
                // Update also needs ModulePermission for this member, a decoded module key and
                // level 3 to return the decoded success code.
                if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText("bQBiAA=="), 3) != StringHelper.DecodeText("MQA=")) {
                    CurrentPage = StringHelper.DecodeText("MAA=");
                    Str += StringHelper.DecodeText("DQAKALFiSWsM/6hgU19NUuBlIWp/Z+5POWVDZ1CWDP/3i+5POWWoYIR2Q2dQlg5UjVHViwIw");
                }
                if (CurrentPage == StringHelper.DecodeText("NQA=")) {
                    UpdateRecord();
                }
            }
        }

        // Swaps the separator from DeleteRecord for another decoded string around Trim and then
        // swaps it back, which reshapes the ends of the list before it is sent.
        RemovedList = RemovedList.Replace(StringHelper.DecodeText("fAA="), StringHelper.DecodeText("IAA="));
        RemovedList = RemovedList.Trim();
        RemovedList = RemovedList.Replace(StringHelper.DecodeText("IAA="), StringHelper.DecodeText("fAA="));
        // Joins four segments with the same decoded delimiter: messages, removed ids, the final
        // action code and ExtraInfo. The client sees from the final code whether the action fell
        // back.
        Str = Str + StringHelper.DecodeText("PQA9AA==") + RemovedList + StringHelper.DecodeText("PQA9AA==") + CurrentPage + StringHelper.DecodeText("PQA9AA==") + ExtraInfo;
        Response.Write(Str);
    }

    /// <summary>
    /// Writes the four request values into an existing record file. It writes only when Str2 passes
    /// IsRecordName and the mapped file exists; otherwise it adds a different message.
    /// </summary>
    private void UpdateRecord() {
        string saved = StringHelper.DecodeText("MAA=");
        string recordFile = Server.MapPath(StringHelper.DecodeText("") + Str2 + StringHelper.DecodeText(""));
        if (IsRecordName(Str2) && File.Exists(recordFile)) {
            ConfigUtils.UpdateXmlNode(recordFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""), selectbh);
            ConfigUtils.UpdateXmlNode(recordFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""), selectid);
            ConfigUtils.UpdateXmlNode(recordFile, StringHelper.DecodeText(""), StringHelper.DecodeText("ZABoAA=="), maxper);
            ConfigUtils.UpdateXmlNode(recordFile, StringHelper.DecodeText(""), StringHelper.DecodeText("cQB5AA=="), Str3);
            saved = StringHelper.DecodeText("MQA=");
        }
        if (saved == StringHelper.DecodeText("MQA=")) {
            Str += StringHelper.DecodeText("DQAKAO5POWUQYp9S") + Str2;
        } else {
            Str += StringHelper.DecodeText("");
        }
    }

    /// <summary>
    /// Builds a record name from the current time and creates its file and list entry, unless the
    /// list read from listFile is already too long.
    /// </summary>
    private void AddRecord() {
        DateTime currenttime = DateTime.Now;
        // Going through string and back drops the fractions of a second, because the default
        // DateTime string has none.
        currenttime = Convert.ToDateTime(currenttime.ToString());
        // Strips three decoded characters from the time string to make the name part.
        string timestamp = currenttime.ToString().Replace(StringHelper.DecodeText("LQA="), "").Replace(StringHelper.DecodeText("IAA="), "").Replace(StringHelper.DecodeText("OgA="), "");
        string recordName = StringHelper.DecodeText("") + timestamp;
        string recordFile = Server.MapPath(StringHelper.DecodeText("") + recordName + StringHelper.DecodeText(""));
        string emptyRecord = ""; 
        // The starting content comes from four decoded pieces and is written before any node is
        // set, because UpdateXmlNode edits a file that already exists.
        emptyRecord += StringHelper.DecodeText("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
        emptyRecord += StringHelper.DecodeText("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
        emptyRecord += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAiACAAdgBhAGwAdQBlAD0AIgAiACAAbQBjAD0AIgAiACAAZABoAD0AIgAiACAAcQB5AD0AIgAiAC8APgANAAoA");
        emptyRecord += StringHelper.DecodeText("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");
        string listFile = Server.MapPath(StringHelper.DecodeText(""));
        string list = ConfigUtils.ReadXmlValue(listFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));
        // Splitting gives at least one element even for an empty list, so up to 21 parts pass; for
        // example 21 comma-separated entries are allowed and 22 are refused.
        string[] entries = list.Split(',');
        int entryCount = entries.Length;
        if (entryCount <= 21) {
            File.AppendAllText(recordFile, emptyRecord, System.Text.Encoding.UTF8);
            ConfigUtils.UpdateXmlNode(recordFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""), selectbh);
            ConfigUtils.UpdateXmlNode(recordFile, StringHelper.DecodeText(""), StringHelper.DecodeText(""), selectid);
            ConfigUtils.UpdateXmlNode(recordFile, StringHelper.DecodeText(""), StringHelper.DecodeText("ZABoAA=="), maxper);
            ConfigUtils.UpdateXmlNode(recordFile, StringHelper.DecodeText(""), StringHelper.DecodeText("cQB5AA=="), Str3);
            Str += StringHelper.DecodeText("DQAKABBin1KeWKBS");
            // The new timestamp goes into PageFileStore only after the record file has been
            // written and filled.
            PageFileStore.CreateOrAppendEntry(timestamp, StringHelper.DecodeText(""));
        } else {
            Str += StringHelper.DecodeText("");
        }
    }

    /// <summary>
    /// Refuses ids that contain any invalid file-name character, which covers path separators, as
    /// well as "." and "..". This keeps the id a single name inside the mapped folder.
    /// </summary>
    private static bool IsRecordName(string id) {
        return id.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && id != "." && id != "..";
    }

    /// <summary>
    /// Removes the PageFileStore entry first and then the file. Putting each id in front of
    /// RemovedList means that deleting "a" and then "b" lists "b" before "a".
    /// </summary>
    private void DeleteRecord(string id) {
        if (!IsRecordName(id)) {
            return;
        }
        string recordFile = Server.MapPath(StringHelper.DecodeText("") + id + StringHelper.DecodeText(""));
        PageFileStore.RemoveFileEntry(id, StringHelper.DecodeText(""));
        File.Delete(recordFile);
        Str += id + StringHelper.DecodeText("8l0QYp9SIFJklgIwDQAKAA==");
        RemovedList = id + StringHelper.DecodeText("fAA=") + RemovedList;
    }

}
