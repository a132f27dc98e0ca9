/*
 * Handles one posted form as an action dispatcher. Page_Load reads the posted uname into gongneng
 * and a second field into csmc, and looks up the signed-in member. It then runs each action block
 * whose decoded constant matches gongneng, so normally only one block acts. Blocks read or change
 * member data through GjService.FileDatabase, ConfigUtils and PageFileStore, or probe per-member
 * files across shards numbered 1 to shardCount. A failed check sets gongneng to a shared reset
 * constant, which later blocks do not match, and adds a message to upload_reback. The page ends by
 * writing upload_reback, guid1, gongneng and upload_ysl as plain text.
 */
using System;
using FileStore;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

/// <summary>
/// The page keeps all request state in instance fields, so the helper methods depend on Page_Load
/// having filled csmc, caysk, qqqshuj, logo_csmc, currentMemberId, memberLevel and shardCount
/// before it calls them.
/// </summary>
public class SettingsPage2 : System.Web.UI.Page
{
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// gongneng selects the action. It starts at the reset constant and takes the posted uname
    /// value. Every failure path sets it back to that constant so that later blocks do not match
    /// it, and it is echoed as the second field of the response.
    /// </summary>
    private string gongneng = StringHelper.DecodeText("MAA=");

    /// <summary>
    /// upload_reback collects every message written during the request, in the order the blocks
    /// run. It becomes the first part of the response body.
    /// </summary>
    private string upload_reback = "";

    /// <summary>
    /// guid1 is read only in the final step of Page_Load, where it is normalised and echoed as the
    /// second response field.
    /// </summary>
    private string guid1 = "";

    /// <summary>
    /// upload_ysl carries the result data, which is the last response field. Depending on the
    /// action it holds a split-off payload field, a relation label, a redirect target or a
    /// concatenation of path segments.
    /// </summary>
    private string upload_ysl = "";

    /// <summary>
    /// memberLevel first holds the whole pipe-separated string from CurrentMember and is then cut
    /// down to its third field. DeleteEntry and DeleteSubEntry compare it with a decoded constant
    /// to grant removal rights beyond ownership.
    /// </summary>
    private string memberLevel = "";

    /// <summary>
    /// currentMemberId is the first field of the member string. It stays empty when the lookup
    /// throws, and it is used as a folder and file name in every per-member path below.
    /// </summary>
    private string currentMemberId = "";

    /// <summary>
    /// logo_csmc is the fifth payload field of the sub-entry removal action. A member whose id
    /// equals it may also remove the sub-entry.
    /// </summary>
    private string logo_csmc = "";

    /// <summary>
    /// csmc is the trimmed second posted field. Several actions treat it as a '|' separated payload
    /// and overwrite it with one or two of its own fields.
    /// </summary>
    private string csmc = "";

    private string uname = "";

    /// <summary>
    /// caysk and qqqshuj are the third and fourth fields of the sub-entry removal payload. Both
    /// become path segments or lookup keys in DeleteSubEntry.
    /// </summary>
    private string caysk = "";

    private string qqqshuj = "";

    /// <summary>
    /// rytm_yhm and rytm_mm hold posted credentials or registration fields. In the registration
    /// block rytm_mm is the value passed to ValidateUserName, and it becomes the new account's
    /// folder and file name.
    /// </summary>
    private string rytm_yhm = "";

    private string rytm_mm = "";

    /// <summary>
    /// rytm_mm1, mmbao2 and yzzhaq start at the reset constant and are read only by the
    /// registration and setting blocks. rytm_mm1 is validated as a password and later replaced by
    /// its md5 hash in Register.
    /// </summary>
    private string rytm_mm1 = StringHelper.DecodeText("MAA=");

    private string mmbao2 = StringHelper.DecodeText("MAA=");

    private string yzzhaq = StringHelper.DecodeText("MAA=");

    /// <summary>
    /// shardCount keeps its default of 1 when ShardCount throws, so every shard loop then probes
    /// only shard 1.
    /// </summary>
    private int shardCount = 1;

    /// <summary>
    /// Page_Load runs the whole request. It reads input, resolves the member, applies the reset
    /// checks, runs each block that matches gongneng, then writes the combined response. The blocks
    /// run in a fixed order, and any block that resets gongneng stops all later blocks from
    /// matching.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Request.Form returns null for a missing key, so calling ToString on it throws. The catch
        // turns a missing uname or second field into a reset plus a message.
        try
        {
            uname = Request.Form["uname"].ToString();

            csmc = Request.Form[StringHelper.DecodeText("")].ToString();

            csmc = csmc.Trim();

            // The action code is the posted uname value itself, so a request picks its action by
            // sending that code as uname.
            gongneng = uname;
        }
        catch
        {
            // A reset here leaves uname and csmc at whatever was read before the throw, which may
            // still be empty.
            gongneng = StringHelper.DecodeText("MAA=");
            upload_reback += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA==");
        }

        string memberId;

        string memberName;

        try
        {
            // CurrentMember is expected to return at least three '|' separated fields. For "a|b|c"
            // the id is a, the name is b and memberLevel becomes c. Fewer fields throw
            // IndexOutOfRangeException, which the catch below handles.
            memberLevel = GjService.GJ_Helper.CurrentMember();

            memberId = memberLevel.Split('|')[0];
            memberName = memberLevel.Split('|')[1];
            memberLevel = memberLevel.Split('|')[2];

            // currentMemberId is assigned only after all three splits succeed. A failed lookup
            // therefore leaves it empty instead of half-set.
            currentMemberId = memberId;
        }
        catch
        {
            // When the member cannot be resolved, only the action codes listed here are reset.
            // Other actions carry on with an empty currentMemberId.
            if (gongneng == StringHelper.DecodeText("MAAxADEA") || gongneng == StringHelper.DecodeText("MAAxADIA") || gongneng == StringHelper.DecodeText("MAAxADMA") || gongneng == StringHelper.DecodeText("MAAxADQA") || gongneng == StringHelper.DecodeText("MAAxADUA") || gongneng == StringHelper.DecodeText("eAB0AHAAMAAxAA==") || gongneng == StringHelper.DecodeText("eAB0AHAAMAAyAA==") || gongneng == StringHelper.DecodeText("cwBjAHQAagAwADEA") || gongneng == StringHelper.DecodeText("bAB5AGIAMAAxAA==") || gongneng == StringHelper.DecodeText("bAB5AGIAMAAyAA==") || gongneng == StringHelper.DecodeText(""))
            {
                gongneng = StringHelper.DecodeText("MAA=");
                upload_reback += StringHelper.DecodeText("egBhAGkAYwBoAHUAYQBuAHoAaAB1AGEAbgBnAGYAYQBpAGMAYQBuAPllOU5ZgXYlTkdijVyijX6BdiVOR2KNA0dgiTEHE0+bTlxOD/OssHuvUScwGN1ziXZrAxNJxoNOcE5fkALmY3hpPE5UYWIkMB8hUAmS9XbTMD8LIGlieYpQ3B9COWhcT4-YfItjc3ieV28mYJuEdgMvWD6JW2bVegQh+ZNlowaW5pfxMFJleLhjDj/ahF54E49pGzokdAoiUGCMIDo5WOOTcFNW");
            }
        }

        try
        {
            // Any failure reading the shard count is ignored, and the default of 1 stays in place.
            shardCount = GjService.FileDatabase.ShardCount();
        }
        catch
        {
        }

        // The listed actions need a payload, so an empty csmc resets them with a message.
        if (gongneng == StringHelper.DecodeText("NQA5AA==") || gongneng == StringHelper.DecodeText("MQA=") || gongneng == StringHelper.DecodeText("NQA=") || gongneng == StringHelper.DecodeText("OAA=") || gongneng == StringHelper.DecodeText("OQA=") || gongneng == StringHelper.DecodeText("NgA=") || gongneng == StringHelper.DecodeText("NwA=") || gongneng == StringHelper.DecodeText("MgAwAA==") || gongneng == StringHelper.DecodeText("MgAxAA==") || gongneng == StringHelper.DecodeText("MwAwAA==") || gongneng == StringHelper.DecodeText("MwAxAA==") || gongneng == StringHelper.DecodeText("NAAwAA==") || gongneng == StringHelper.DecodeText("NAAxAA==") || gongneng == StringHelper.DecodeText("NQAxAA==") || gongneng == StringHelper.DecodeText("NQAyAA=="))
        {
            if (csmc == "")
            {
                gongneng = StringHelper.DecodeText("MAA=");
                upload_reback += StringHelper.DecodeText("DQAKAPeLSFEJkOligYnNZFxPhHb5W2GMAjA=");
            }
        }

        // An empty uname means there is no action code, so gongneng is reset even when earlier
        // checks passed.
        if (uname == "")
        {
            gongneng = StringHelper.DecodeText("MAA=");
            upload_reback += StringHelper.DecodeText("egB4AG0AbDcCCgAKKQAKAH8AUgANAAoA");
        }

        string found;

        int foundShard;

        int shard;

        string recordPath;

        // This block looks for the member's own record file in each shard and records the first
        // shard that holds it. Only then does it split the payload and mark the named file.
        if (gongneng == StringHelper.DecodeText(""))
        {
            found = StringHelper.DecodeText("MAA=");

            foundShard = 1;

            // The bound is shardCount + 1 so that the last shard is included. With shardCount 3
            // the loop probes shards 1, 2 and 3 and stops at the first hit.
            for (shard = 1; shard < shardCount + 1; shard++)
            {
                recordPath = Server.MapPath(StringHelper.DecodeText("") + shard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText(""));

                if (System.IO.File.Exists(recordPath))
                {
                    foundShard = shard;

                    found = StringHelper.DecodeText("MQA=");

                    break;
                }
            }

            if (found == StringHelper.DecodeText("MQA="))
            {
                // csmc must hold at least three '|' fields here, or Split throws. The third field
                // goes to upload_ysl, and csmc is rebuilt from the first two joined by a decoded
                // separator.
                upload_ysl = csmc.Split('|')[2];

                csmc = csmc.Split('|')[0] + StringHelper.DecodeText("fAA=") + csmc.Split('|')[1];

                // upload_ysl becomes part of a MapPath argument. The check rejects null, "..", and
                // characters that are invalid in file names before the path is built.
                if (IsPathSegment(upload_ysl))
                {
                    recordPath = Server.MapPath(StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText("") + upload_ysl + StringHelper.DecodeText(""));

                    if (System.IO.File.Exists(recordPath))
                    {
                        ConfigUtils.UpdateXmlNode(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""), StringHelper.DecodeText("MQA="));
                    }
                }
            }
        }

        string board;

        if (gongneng == StringHelper.DecodeText("bAB5AGIAMAAxAA=="))
        {
            // csmc must hold two '|' fields here. csmc is overwritten with the second field before
            // the call because DeleteEntry reads the entry name from the csmc field, not from a
            // parameter.
            board = csmc.Split('|')[0];

            csmc = csmc.Split('|')[1];

            DeleteEntry(board);
        }

        if (gongneng == StringHelper.DecodeText("bAB5AGIAMAAyAA=="))
        {
            // csmc must hold five '|' fields. All the other fields are taken from the original
            // csmc before it is overwritten; if csmc were reassigned first, the later splits would
            // see only one field and throw.
            board = csmc.Split('|')[0];

            caysk = csmc.Split('|')[2];

            qqqshuj = csmc.Split('|')[3];

            logo_csmc = csmc.Split('|')[4];

            csmc = csmc.Split('|')[1];

            DeleteSubEntry(board);
        }

        if (gongneng == StringHelper.DecodeText("cwBjAHQAagAwADEA"))
        {
            // This uses the same shard probe as the earlier block. When the member's record is
            // found, the first two payload fields, rejoined, are removed from the list kept under
            // that shard's member folder.
            found = StringHelper.DecodeText("MAA=");

            foundShard = 1;

            for (shard = 1; shard < shardCount + 1; shard++)
            {
                recordPath = Server.MapPath(StringHelper.DecodeText("") + shard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText(""));

                if (System.IO.File.Exists(recordPath))
                {
                    foundShard = shard;

                    found = StringHelper.DecodeText("MQA=");

                    break;
                }
            }

            if (found == StringHelper.DecodeText("MQA="))
            {
                upload_ysl = csmc.Split('|')[2];

                csmc = csmc.Split('|')[0] + StringHelper.DecodeText("fAA=") + csmc.Split('|')[1];

                PageFileStore.RemoveFileEntry(csmc, StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText(""));

                upload_reback += StringHelper.DecodeText("");
            }
            else
            {
                upload_reback += StringHelper.DecodeText("");
            }
        }

        if (gongneng == StringHelper.DecodeText("eAB0AHAAMAAxAA=="))
        {
            // The two image actions share saveimg and differ only in the type code passed. csmc is
            // passed as the mode, which picks the target file.
            saveimg(StringHelper.DecodeText("dAAxAA=="), csmc);

            upload_reback += StringHelper.DecodeText("/lZHcu5POWUQYp9SDQAKAA==");
        }

        if (gongneng == StringHelper.DecodeText("eAB0AHAAMAAyAA=="))
        {
            saveimg(StringHelper.DecodeText("dAAyAA=="), csmc);

            upload_reback += StringHelper.DecodeText("/lZHcu5POWUQYp9SDQAKAA==");
        }

        if (gongneng == StringHelper.DecodeText("MAAxADEA"))
        {
            // Following yourself is refused with a message before any lookup is done.
            if (csmc == currentMemberId)
            {
                upload_reback += StringHelper.DecodeText("egBoAGkAYQBuAHoAaABpDQAKAOKxdvFTvU4pV+KxdvFT+Y1nfC1PFlIAZQBkAHUAbQDssIR/5IxTCgAAAAAKAH8A");
            }
            else
            {
                // The blacklist check passes the current member first and the target second, while
                // Follow below passes the target first. The argument order defines which side of
                // each relation is meant.
                if (GjService.FileDatabase.IsBlacklisted(currentMemberId, csmc) == StringHelper.DecodeText("MQA="))
                {
                    upload_reback += StringHelper.DecodeText("egBoAGkAYQBuAHoAaABpDQAKAOKxdvFTvU4wJFdrTI5OeE5fkEBQ/5HN4rF28VMLhjtSuVUCaApKhgeR01N/j9SO/1MsTw0ACgA=");
                }
                else
                {
                    GjService.FileDatabase.Follow(csmc, currentMemberId);
                    // The response names csmc, the followed member, followed by a decoded line
                    // ending.
                    upload_reback = upload_reback + StringHelper.DecodeText("EGKfUnNR6Gw=") + csmc + StringHelper.DecodeText("DQAKAA==");
                }
            }
        }

        if (gongneng == StringHelper.DecodeText("MAAxADIA"))
        {
            // Unfollow runs without a self or blacklist check. The target id is echoed in the
            // message.
            GjService.FileDatabase.Unfollow(csmc, currentMemberId);
            upload_reback = upload_reback + StringHelper.DecodeText("egBoAGkAYQBuAHoAaABpVf2UDQAKAOKtq1X9jeWUz2RTdl11DQAKACAA") + csmc + StringHelper.DecodeText("DQAKAA==");
        }

        if (gongneng == StringHelper.DecodeText("MAAxADMA"))
        {
            // Blacklisting yourself is refused. Otherwise the target is added with the same
            // target-first argument order that Follow uses.
            if (csmc == currentMemberId)
            {
                upload_reback += StringHelper.DecodeText("sWJJawz/6oHxXQ1O/YDJYtGe6oHxXQIwDQAKAA==");
            }
            else
            {
                GjService.FileDatabase.AddToBlacklist(csmc, currentMemberId);
                upload_reback += StringHelper.DecodeText("egBoAGkAYQBuAHoAaAB5+VHkZwoKCd17iqyH44NOg08hVy4Q9FNZXwxPoGY7cE5CKl0sVZWGe0w7kGFXIbOWclQYYSU7Zw02ENEpUnr0u46gd3aSdowKQIoyC+yOaJprRw60Y/KP");
            }
        }

        if (gongneng == StringHelper.DecodeText("MAAxADQA"))
        {
            // Removal from the blacklist and from contacts run without existence checks, and each
            // always appends its fixed message.
            GjService.FileDatabase.RemoveFromBlacklist(csmc, currentMemberId);
            upload_reback += StringHelper.DecodeText("egBoAGkAYQBuAHoAafl5+QoK5woK3XeKrIfjg04rbnlSvZyMUUUlaqZVoZNhKIM/ZRh5X2aDClNejPOKvmpFJU1KBohZUW+Z1IxrITqLYXGc/ow0VLSKLw==");
        }

        if (gongneng == StringHelper.DecodeText("MAAxADYA"))
        {
            GjService.FileDatabase.RemoveContact(csmc, currentMemberId);
            upload_reback += StringHelper.DecodeText("egBoAGkAYQBuAHoAaACIfgoA2Vuef1cKAA==");
        }

        string matched;

        string relation;

        if (gongneng == StringHelper.DecodeText("MAAxADUA"))
        {
            // relation starts with a default label. The checks run in a fixed order: contact,
            // follower, followed-by, blacklist, self. The matched flag stops later checks once one
            // hits, so the first matching relation wins.
            relation = StringHelper.DecodeText("TJYfdbpO");

            matched = StringHelper.DecodeText("MAA=");

            if (GjService.FileDatabase.IsContact(csmc, currentMemberId) == StringHelper.DecodeText("MQA="))
            {
                relation = StringHelper.DecodeText("VID7fLpO");

                matched = StringHelper.DecodeText("MQA=");
            }

            if (matched == StringHelper.DecodeText("MAA="))
            {
                if (GjService.FileDatabase.IsFollowerOf(csmc, currentMemberId) == StringHelper.DecodeText("MQA="))
                {
                    relation = StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AcgBlAGQAPgCJfB1OPAAvAGYAbwBuAHQAPgA=");

                    matched = StringHelper.DecodeText("MQA=");
                }
            }

            if (matched == StringHelper.DecodeText("MAA="))
            {
                if (GjService.FileDatabase.IsFollowedBy(csmc, currentMemberId) == StringHelper.DecodeText("MQA="))
                {
                    relation = StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AYgBsAHUAZQA+AHNR6Gw8AC8AZgBvAG4AdAA+AA==");

                    matched = StringHelper.DecodeText("MQA=");
                }
            }

            if (matched == StringHelper.DecodeText("MAA="))
            {
                if (GjService.FileDatabase.IsBlacklisted(csmc, currentMemberId) == StringHelper.DecodeText("MQA="))
                {
                    relation = StringHelper.DecodeText("0Z4NVFVT");

                    matched = StringHelper.DecodeText("MQA=");
                }
            }

            if (matched == StringHelper.DecodeText("MAA="))
            {
                // The self test comes last, so a member who also appears in one of their own
                // relation lists gets that relation's label instead.
                if (currentMemberId == csmc)
                {
                    relation = StringHelper.DecodeText("6oHxXQ==");

                    matched = StringHelper.DecodeText("MQA=");
                }
            }

            upload_reback += StringHelper.DecodeText("");

            // The chosen label is returned in upload_ysl, the last response field, not in the
            // message text.
            upload_ysl = relation;
        }

        string signInResult;

        string qqqq2;

        if (gongneng == StringHelper.DecodeText("NQA4AA=="))
        {
            try
            {
                // The credentials are first read under decoded field names. If either is missing,
                // the catch retries with literal WebForms-style control names. If those are
                // missing too, the exception is not caught.
                rytm_yhm = Request.Form[StringHelper.DecodeText("YwB0AGwAMAAwACQAQwBvAG4AdABlAG4AdABQAGwAYQBjAGUASABvAGwAZABlAHIAMQAkAHIAcgByAHIAJAB1AHMAZQByAG4AYQBtAGUA")].ToString();

                rytm_mm = Request.Form[StringHelper.DecodeText("YwB0AGwAMAAwACQAQwBvAG4AdABlAG4AdABQAGwAYQBjAGUASABvAGwAZABlAHIAMQAkAHIAcgByAHIAJABwAGEAcwBzAHcAbwByAGQA")].ToString();
            }
            catch
            {
                rytm_yhm = Request.Form["ctl00$ContentPlaceHolder1$rrr$username"].ToString();

                rytm_mm = Request.Form["ctl00$ContentPlaceHolder1$rrr$password"].ToString();
            }

            // SignIn returns a status code string, and each branch below handles one code. A code
            // that no branch lists falls through to the final else.
            signInResult = CredentialChecker.SignIn(rytm_yhm, rytm_mm);

            if (signInResult == StringHelper.DecodeText("MQA="))
            {
                upload_reback += StringHelper.DecodeText("");

                GjService.FileDatabase.AddRecentSignIn(rytm_yhm);

                qqqq2 = "";

                // The payload acts as the redirect target after sign-in unless it equals the given
                // constant, in which case a fixed target is used.
                if (csmc != StringHelper.DecodeText("MAA="))
                {
                    qqqq2 = csmc;
                }
                else
                    qqqq2 = StringHelper.DecodeText("aQBuAGQAZQB4AC4AaAB0AG0AbAA/AHoAeAA9ADEA");

                upload_ysl = qqqq2;
            }
            else if (signInResult == StringHelper.DecodeText("MgA="))
            {
                // For this status the redirect target is built from a configuration value with a
                // fixed prefix and suffix around it. The sign-in is still recorded as recent.
                qqqq2 = ConfigUtils.GetConfigValue(StringHelper.DecodeText("OAA="), StringHelper.DecodeText("MAA="));

                qqqq2 = StringHelper.DecodeText("LgAuAC8A") + qqqq2 + StringHelper.DecodeText("LwBEAGUAZgBhAHUAbAB0AC4AYQBzAHAAeAA/AHoAeAA9ADEA");

                upload_reback += StringHelper.DecodeText("");

                GjService.FileDatabase.AddRecentSignIn(rytm_yhm);

                upload_ysl = qqqq2;
            }
            else if (signInResult == StringHelper.DecodeText("MwA="))
            {
                upload_reback += StringHelper.DecodeText("sWJJawz/+3zffipnuIvvU39PKHUCMA0ACgA=");

                qqqq2 = StringHelper.DecodeText("");

                upload_ysl = qqqq2;
            }
            else if (signInResult == StringHelper.DecodeText("NAA="))
            {
                upload_reback += StringHelper.DecodeText("");
            }
            else if (signInResult == StringHelper.DecodeText("NAAyAA=="))
            {
                upload_reback += StringHelper.DecodeText("EF73UxZixlsBeAln74sB/w0ACgA=");
            }
            else if (signInResult == StringHelper.DecodeText("NQA="))
            {
                upload_reback += StringHelper.DecodeText("EF73UxZixlsBePeLa1iZUYxbdGUB/w0ACgA=");
            }
            else
            {
                upload_reback += StringHelper.DecodeText("");
            }
        }

        string validationError;

        // The registration block reads five form fields. If any of them is missing, ToString
        // throws and nothing catches it. csmc selects which checks run: single field codes
        // validate one input, and the all-fields code runs every check and then Register.
        if (gongneng == StringHelper.DecodeText("NQA5AA=="))
        {
            rytm_yhm = Request.Form["username"].ToString();

            rytm_mm = Request.Form[StringHelper.DecodeText("YwAyAA==")].ToString();

            rytm_mm1 = Request.Form[StringHelper.DecodeText("YwAzAA==")].ToString();

            mmbao2 = Request.Form[StringHelper.DecodeText("YwA0AA==")].ToString();

            yzzhaq = Request.Form["yzm"].ToString();

            if (csmc == StringHelper.DecodeText("MgA="))
            {
                // Each failing check appends its own message and resets gongneng, but the checks
                // that follow still run. The client therefore receives every error at once.
                validationError = InputValidator.ValidateUserName(rytm_mm);

                if (validationError != "")
                {
                    upload_reback += validationError;

                    gongneng = StringHelper.DecodeText("MAA=");
                }
            }

            if (csmc == StringHelper.DecodeText("MwA="))
            {
                validationError = InputValidator.ValidatePassword(rytm_mm1);

                if (validationError != "")
                {
                    upload_reback += validationError;

                    gongneng = StringHelper.DecodeText("MAA=");
                }
            }

            if (csmc == StringHelper.DecodeText("NAA="))
            {
                // The allowed length range is 5 to 17 characters inclusive. Length 4 fails, 17
                // passes and 18 fails.
                if (mmbao2.Length < 5 || mmbao2.Length > 17)
                {
                    upload_reback += StringHelper.DecodeText("egAzAOO6iK0qpA==");

                    gongneng = StringHelper.DecodeText("MAA=");
                }

                // The confirmation field must equal rytm_mm1 exactly. The comparison is ordinal
                // and case-sensitive.
                if (rytm_mm1 != mmbao2)
                {
                    upload_reback += StringHelper.DecodeText("egAzAOO6iK0qpFOouVpJUIlOog==");

                    gongneng = StringHelper.DecodeText("MAA=");
                }
            }

            if (csmc == StringHelper.DecodeText("MAA="))
            {
                // In the full check the value of the yzm field must equal a fixed constant. Any
                // other value, including an empty one, blocks registration.
                if (yzzhaq != StringHelper.DecodeText("MQA="))
                {
                    upload_reback += StringHelper.DecodeText("egB5AemBtCU7Ul2JTgINUyOTkoI/AB/hgODZW32QxVI=");

                    gongneng = StringHelper.DecodeText("MAA=");
                }

                validationError = InputValidator.ValidateUserName(rytm_mm);

                if (validationError != "")
                {
                    upload_reback += validationError;

                    gongneng = StringHelper.DecodeText("MAA=");
                }

                validationError = InputValidator.ValidatePassword(rytm_mm1);

                if (validationError != "")
                {
                    upload_reback += validationError;

                    gongneng = StringHelper.DecodeText("MAA=");
                }

                if (mmbao2.Length < 5 || mmbao2.Length > 17)
                {
                    upload_reback += StringHelper.DecodeText("egAzAOO6iK0qpA==");

                    gongneng = StringHelper.DecodeText("MAA=");
                }

                if (rytm_mm1 != mmbao2)
                {
                    upload_reback += StringHelper.DecodeText("egAzAOO6iK0qpFOouVpJUIlOog==");

                    gongneng = StringHelper.DecodeText("MAA=");
                }

                // Register runs only if no check above reset gongneng, so one failure is enough to
                // skip account creation.
                if (gongneng == StringHelper.DecodeText("NQA5AA=="))
                {
                    Register();
                }
            }
        }

        if (gongneng == StringHelper.DecodeText("NgAwAA=="))
        {
            string dongjie;

            string sjkid;

            System.DateTime bds;

            // The setting key sjkid is derived from the configured domain through BuildCode with
            // an empty second argument.
            dongjie = ConfigUtils.GetDomain(StringHelper.DecodeText("MAA="));

            sjkid = ConfigUtils.BuildCode(dongjie, "");

            // These ToString calls are not guarded, so a missing username, yzm or date field
            // throws out of Page_Load.
            rytm_yhm = Request.Form["username"].ToString().Trim();

            yzzhaq = Request.Form["yzm"].ToString();

            rytm_mm = Request.Form[StringHelper.DecodeText("ZABxAHIAcQA=")].ToString();

            if (rytm_yhm == "")
            {
                gongneng = StringHelper.DecodeText("MAA=");

                upload_reback += StringHelper.DecodeText("egB4AG0AbAA3AgoAemzE6ocRkLmRfg0ACgA=");
            }

            if (rytm_mm == "")
            {
                gongneng = StringHelper.DecodeText("MAA=");

                upload_reback += StringHelper.DecodeText("egB4AG0AbAA3AgoAALqYjDB5kYh+DQAK");
            }
            else
            {
                try
                {
                    // The parse only tests that the posted text is a date Convert.ToDateTime
                    // accepts under the current culture. bds itself is not used afterwards.
                    bds = System.Convert.ToDateTime(rytm_mm);
                }
                catch
                {
                    gongneng = StringHelper.DecodeText("MAA=");

                    upload_reback += StringHelper.DecodeText("egB4AG0AbAA3AgoAADCCMIJIF12ScjCCDQAK");
                }
            }

            // Each failed check appends a message and resets gongneng, and the checks continue.
            // The entry is written only if all of them passed.
            if (yzzhaq != StringHelper.DecodeText("MQA="))
            {
                upload_reback += StringHelper.DecodeText("egB4AG0AbAA3AgoA7It213lxrz9Rhn5PU2d/CgA=");

                gongneng = StringHelper.DecodeText("MAA=");
            }

            if (gongneng == StringHelper.DecodeText("NgAwAA=="))
            {
                // Three decoded characters are removed from the date text before
                // ConfigUtils.DecodeText turns it into the stored value.
                rytm_mm = rytm_mm.Replace(StringHelper.DecodeText("LQA="), "").Replace(StringHelper.DecodeText("IAA="), "").Replace(StringHelper.DecodeText("OgA="), "");

                rytm_mm = ConfigUtils.DecodeText(rytm_mm);

                // The entry is added first and then tested with CheckExpiry. A result containing
                // '|' keeps it; any other result removes the same entry again, with a different
                // message.
                ConfigUtils.AddSettingEntry(sjkid, rytm_yhm, rytm_mm, StringHelper.DecodeText(""));

                if (ConfigUtils.CheckExpiry(StringHelper.DecodeText("MAA=")).IndexOf('|') != -1)
                {
                    upload_reback += StringHelper.DecodeText("egB4AG0AbAA3AgoA+V7OTpdObIxOvI5TTwuOaFBPtItNcxo5NGM0C1NZbUcBgJuBtId4AHiWC1JtYG0LU1lubBBppJHmjAZXiItxmAFff1kDktuNCODXigA=");
                }
                else
                {
                    ConfigUtils.RemoveSettingEntry(sjkid, rytm_yhm, rytm_mm, StringHelper.DecodeText(""));

                    upload_reback += StringHelper.DecodeText("egB4AG0AbAA3AgoA8kgsZOdSO2suUELHUrJPvlDjl4sKACAAIJ3Mj/WTfQdTI013dlRMkU0KAA==");
                }
            }
        }

        // Trim removes only whitespace, so the swap before it and the swap back after it decide
        // which characters are stripped from the ends of guid1.
        guid1 = guid1.Replace(StringHelper.DecodeText("fAA="), StringHelper.DecodeText("IAA="));

        guid1 = guid1.Trim();

        guid1 = guid1.Replace(StringHelper.DecodeText("IAA="), StringHelper.DecodeText("fAA="));

        // The response is four parts joined by the same decoded separator: messages, guid1, action
        // code and result data. Clients split on that separator and depend on this order.
        upload_reback = upload_reback + StringHelper.DecodeText("PQA9AA==") + guid1 + StringHelper.DecodeText("PQA9AA==") + gongneng + StringHelper.DecodeText("PQA9AA==") + upload_ysl;

        Response.ContentType = "text/plain";
        Response.Write(upload_reback);
    }

    /// <summary>
    /// DeleteEntry removes entry csmc under the folder named by board. It requires that the record
    /// exists in some shard and that the caller either has the matching member level or owns the
    /// board, and it then clears the store lists and either deletes or marks the entry.
    /// </summary>
    private void DeleteEntry(string board)
    {
        string found;

        int foundShard = 1;

        string recordPath;

        found = StringHelper.DecodeText("MAA=");

        // This unsharded path is replaced inside the loop. If either name fails IsPathSegment, the
        // loop is skipped, found stays unset and nothing is removed.
        recordPath = Server.MapPath(StringHelper.DecodeText("") + board + StringHelper.DecodeText("") + csmc + StringHelper.DecodeText(""));

        int shard;

        if (IsPathSegment(board) && IsPathSegment(csmc))
        {
            for (shard = 1; shard < shardCount + 1; shard++)
            {
                recordPath = Server.MapPath(StringHelper.DecodeText("") + shard + StringHelper.DecodeText("LwA=") + board + StringHelper.DecodeText("") + csmc + StringHelper.DecodeText(""));

                if (System.IO.File.Exists(recordPath))
                {
                    foundShard = shard;

                    found = StringHelper.DecodeText("MQA=");

                    break;
                }
            }
        }

        // Both conditions must hold: the record was found, and the caller has the matching level
        // or is the board owner. Otherwise only the else message is written.
        if (found == StringHelper.DecodeText("MQA=") && (memberLevel == StringHelper.DecodeText("OQA5AA==") || currentMemberId == board))
        {
            // The entry is removed from the shard-qualified list and then appended to two other
            // lists, keyed by board and by csmc.
            PageFileStore.RemoveFileEntry(csmc, StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + board + StringHelper.DecodeText(""));

            PageFileStore.CreateOrAppendEntry(board, StringHelper.DecodeText(""));

            PageFileStore.CreateOrAppendEntry(csmc, StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + board + StringHelper.DecodeText(""));

            if (memberLevel == StringHelper.DecodeText("OQA5AA=="))
            {
                System.IO.DirectoryInfo scml = new System.IO.DirectoryInfo(Server.MapPath(StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + board + StringHelper.DecodeText("") + csmc + StringHelper.DecodeText("LwA=")));

                // Delete(true) removes the entry's folder with all its contents. It throws
                // DirectoryNotFoundException if the folder does not exist.
                scml.Delete(true);
            }
            else if (currentMemberId == board)
            {
                // Because the loop breaks on the first hit, recordPath still points at the
                // matching shard's file when the owner branch marks it.
                ConfigUtils.UpdateXmlNode(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText("egB0AA=="), StringHelper.DecodeText("MQA="));
            }

            // board and csmc are concatenated with no separator, so "ab"+"c" and "a"+"bc" give the
            // same upload_ysl.
            upload_ysl = board + csmc;

            upload_reback = upload_reback + board + StringHelper.DecodeText("");
        }
        else
        {
            upload_reback = upload_reback + board + StringHelper.DecodeText("");
        }
    }

    /// <summary>
    /// DeleteSubEntry works like DeleteEntry, one level deeper. The file is located by board, csmc
    /// and caysk, and access is also granted to the member named by logo_csmc.
    /// </summary>
    private void DeleteSubEntry(string board)
    {
        string found = StringHelper.DecodeText("MAA="), wewew;

        int foundShard = 1;

        string recordPath;

        recordPath = Server.MapPath(StringHelper.DecodeText("") + board + StringHelper.DecodeText("") + csmc + StringHelper.DecodeText("LwA=") + caysk + StringHelper.DecodeText(""));

        int shard;

        // All three names must pass IsPathSegment before any sharded path is probed. qqqshuj is
        // not checked here because it is used only as a key, not in a MapPath argument.
        if (IsPathSegment(board) && IsPathSegment(csmc) && IsPathSegment(caysk))
        {
            for (shard = 1; shard < shardCount + 1; shard++)
            {
                recordPath = Server.MapPath(StringHelper.DecodeText("") + shard + StringHelper.DecodeText("LwA=") + board + StringHelper.DecodeText("") + csmc + StringHelper.DecodeText("LwA=") + caysk + StringHelper.DecodeText(""));

                if (System.IO.File.Exists(recordPath))
                {
                    foundShard = shard;

                    found = StringHelper.DecodeText("MQA=");

                    break;
                }
            }
        }

        if (found == StringHelper.DecodeText("MQA=") && (memberLevel == StringHelper.DecodeText("OQA5AA==") || currentMemberId == board || currentMemberId == logo_csmc))
        {
            // The list entry to remove is caysk and qqqshuj joined by a decoded separator. It is
            // removed from the list under the board and csmc folders of the found shard.
            wewew = caysk + StringHelper.DecodeText("fAA=") + qqqshuj;

            PageFileStore.RemoveFileEntry(wewew, StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + board + StringHelper.DecodeText("") + csmc + StringHelper.DecodeText(""));

            if (memberLevel == StringHelper.DecodeText("OQA5AA=="))
            {
                // The level branch writes an empty value into the node selected by qqqshuj. The
                // owner and logo_csmc branches both write the same constant to it.
                ConfigUtils.UpdateXmlNode(recordPath, StringHelper.DecodeText("") + qqqshuj + StringHelper.DecodeText(""), StringHelper.DecodeText(""), "");
            }
            else if (currentMemberId == board)
            {
                ConfigUtils.UpdateXmlNode(recordPath, StringHelper.DecodeText("") + qqqshuj + StringHelper.DecodeText(""), StringHelper.DecodeText("egB0AA=="), StringHelper.DecodeText("MQA="));
            }
            else if (currentMemberId == logo_csmc)
            {
                ConfigUtils.UpdateXmlNode(recordPath, StringHelper.DecodeText("") + qqqshuj + StringHelper.DecodeText(""), StringHelper.DecodeText("egB0AA=="), StringHelper.DecodeText("MQA="));
            }

            // The four identifiers are concatenated without separators into upload_ysl.
            upload_ysl = board + csmc + caysk + qqqshuj;

            upload_reback = upload_reback + board + StringHelper.DecodeText("");
        }
        else
        {
            upload_reback = upload_reback + board + StringHelper.DecodeText("");
        }
    }

    /// <summary>
    /// IsPathSegment rejects null, any "..", and any character the platform forbids in file names,
    /// a set that includes '/'. "abc" passes, "a..b" fails, and the empty string passes.
    /// </summary>
    private static bool IsPathSegment(string name)
    {
        return name != null
            && name.IndexOf("..", StringComparison.Ordinal) < 0
            && name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
    }

    /// <summary>
    /// saveimg marks the member's record, makes sure the member folder exists, and picks a target
    /// file from ms. It writes a skeleton XML file if that file is missing, updates three nodes
    /// with the value chosen by lx, and logs recent activity.
    /// </summary>
    private void saveimg(string lx, string ms)
    {
        string qx = StringHelper.DecodeText("");

        // qx takes the value for the second type code and keeps its default for every other lx.
        if (lx == StringHelper.DecodeText("dAAyAA=="))
        {
            qx = StringHelper.DecodeText("");
        }

        int foundShard = 1;

        int shard;

        string recordPath;

        // Only the first shard holding the member record is marked. If no shard holds it,
        // foundShard stays 1 and the folder and file below are created in shard 1.
        for (shard = 1; shard < shardCount + 1; shard++)
        {
            recordPath = Server.MapPath(StringHelper.DecodeText("") + shard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText(""));

            if (System.IO.File.Exists(recordPath))
            {
                ConfigUtils.UpdateXmlNode(recordPath, StringHelper.DecodeText(""), StringHelper.DecodeText("egBsAGcAeAA="), StringHelper.DecodeText("MQA="));

                foundShard = shard;

                break;
            }
        }

        string xmlnr = "";

        // The skeleton contains only an XML declaration and the root element, with no nodes
        // between them. It is written only when the target file does not already exist.
        xmlnr += StringHelper.DecodeText("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
        xmlnr += StringHelper.DecodeText("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
        xmlnr += StringHelper.DecodeText("");
        xmlnr += StringHelper.DecodeText("");
        xmlnr += StringHelper.DecodeText("");
        xmlnr += StringHelper.DecodeText("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");

        string mulu = Server.MapPath(StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText(""));

        // The folder must exist before AppendAllText, which throws DirectoryNotFoundException when
        // the folder is missing.
        if (!System.IO.Directory.Exists(mulu))
        {
            System.IO.Directory.CreateDirectory(mulu);
        }

        string wjlj = Server.MapPath(StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText("LwBpAG0AZwAvAHQAeAAuAGMAbwBuAGYAaQBnAA=="));

        // Each listed ms code swaps the default target file for another path under the member
        // folder. An unlisted ms keeps the default.
        if (ms == StringHelper.DecodeText("MgA="))
        {
            wjlj = Server.MapPath(StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText(""));
        }
        else if (ms == StringHelper.DecodeText("MwA="))
        {
            wjlj = Server.MapPath(StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText(""));
        }
        else if (ms == StringHelper.DecodeText("NAA="))
        {
            wjlj = Server.MapPath(StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText(""));
        }
        else if (ms == StringHelper.DecodeText("NQA="))
        {
            wjlj = Server.MapPath(StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText(""));
        }
        else if (ms == StringHelper.DecodeText("NgA="))
        {
            wjlj = Server.MapPath(StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText(""));
        }
        else if (ms == StringHelper.DecodeText("NwA="))
        {
            wjlj = Server.MapPath(StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText(""));
        }
        else if (ms == StringHelper.DecodeText("OAA="))
        {
            wjlj = Server.MapPath(StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText(""));
        }
        else if (ms == StringHelper.DecodeText("OQA="))
        {
            wjlj = Server.MapPath(StringHelper.DecodeText("") + foundShard + StringHelper.DecodeText("LwA=") + currentMemberId + StringHelper.DecodeText(""));
        }

        if (!System.IO.File.Exists(wjlj))
        {
            // AppendAllText creates the file when it is missing, so an existing file is never
            // overwritten with the skeleton.
            System.IO.File.AppendAllText(wjlj, xmlnr, System.Text.Encoding.UTF8);
        }

        ConfigUtils.UpdateXmlNode(wjlj, StringHelper.DecodeText(""), StringHelper.DecodeText(""), qx);

        ConfigUtils.UpdateXmlNode(wjlj, StringHelper.DecodeText(""), StringHelper.DecodeText(""), qx);

        ConfigUtils.UpdateXmlNode(wjlj, StringHelper.DecodeText(""), StringHelper.DecodeText(""), qx);

        GjService.FileDatabase.AddRecentActivity(currentMemberId);
    }

    private void Register()
    {
        // The password field is replaced in place by its md5 hash, so only the hash reaches the
        // XML built below.
        rytm_mm1 = GjService.GJ_Helper.md5(rytm_mm1);

        System.DateTime now = System.DateTime.Now;

        // DateTime.Now.ToString uses the server's current culture, so the stored registration time
        // format depends on that setting.
        string regtime = now.ToString();

        string ip = GjService.GJ_Helper.IPAddress;

        string ipfile = Server.MapPath(StringHelper.DecodeText("") + ip + StringHelper.DecodeText(""));

        // The per-IP file holds a registration count. A count above 20 blocks registration: a
        // stored 21 blocks it and 20 still allows it. Text that does not parse counts as 1.
        if (System.IO.File.Exists(ipfile))
        {
            string cishu = ConfigUtils.ReadXmlValue(ipfile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));

            int cs = 1;

            try
            {
                cs = System.Convert.ToInt32(cishu);
            }
            catch
            {
            }

            if (cs > 20)
            {
                gongneng = StringHelper.DecodeText("MAA=");

                upload_reback += StringHelper.DecodeText("");
            }
        }

        if (gongneng == StringHelper.DecodeText("NQA5AA=="))
        {
            string found = StringHelper.DecodeText("MAA=");

            int shard;

            string recordPath;

            // The account name is looked up in every shard first, and an existing record in any
            // shard stops the registration with a message.
            for (shard = 1; shard < shardCount + 1; shard++)
            {
                recordPath = Server.MapPath(StringHelper.DecodeText("") + shard + StringHelper.DecodeText("LwA=") + rytm_mm + StringHelper.DecodeText("LwA=") + rytm_mm + StringHelper.DecodeText(""));

                if (System.IO.File.Exists(recordPath))
                {
                    found = StringHelper.DecodeText("MQA=");

                    break;
                }
            }

            if (found == StringHelper.DecodeText("MQA="))
            {
                upload_reback += StringHelper.DecodeText("");
            }
            else
            {
                string xmlnr = "";

                xmlnr += StringHelper.DecodeText("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
                xmlnr += StringHelper.DecodeText("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
                // rytm_mm and the hashed rytm_mm1 are placed into XML attribute values by plain
                // string concatenation, with no escaping.
                xmlnr = xmlnr + StringHelper.DecodeText("") + rytm_mm + StringHelper.DecodeText("IgAgAC8APgANAAoA");
                xmlnr = xmlnr + StringHelper.DecodeText("") + rytm_mm1 + StringHelper.DecodeText("IgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAiACAAdgBhAGwAdQBlAD0AIgAiACAAcQB4AD0AIgAwACIAIAAvAD4ADQAKAA==");
                xmlnr = xmlnr + StringHelper.DecodeText("") + rytm_yhm + StringHelper.DecodeText("IgAgAHEAeAA9ACIAMAAiACAALwA+AA0ACgA=");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANgAiACAAdgBhAGwAdQBlAD0AIgAiACAAcQB4AD0AIgAwACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAOAAiACAAdgBhAGwAdQBlAD0AIgAiACAAcQB4AD0AIgAwACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAwACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAxACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAyACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAzACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA0ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA1ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA2ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA3ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA4ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA5ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAwACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAxACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAyACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAzACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA0ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA1ACIAIAB2AGEAbAB1AGUAPQAiADEAIgAgAC8APgANAAoA");
                xmlnr = xmlnr + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA2ACIAIAB2AGEAbAB1AGUAPQAiAA==") + regtime + StringHelper.DecodeText("IgAgAC8APgANAAoA");
                xmlnr = xmlnr + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA3ACIAIAB2AGEAbAB1AGUAPQAiAA==") + ip + StringHelper.DecodeText("IgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA4ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA5ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwAwACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwAxACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwAyACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwAzACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA0ACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA1ACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA2ACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA3ACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA4ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA5ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAwACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAxACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAyACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAzACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAA0ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                xmlnr += StringHelper.DecodeText("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");

                // Since no shard holds the record, the first pass normally creates shard 1's
                // folder and file and breaks. Later shards are reached only if that file appears
                // in the meantime.
                for (shard = 1; shard < shardCount + 1; shard++)
                {
                    string mulu = Server.MapPath(StringHelper.DecodeText("") + shard + StringHelper.DecodeText("LwA=") + rytm_mm + StringHelper.DecodeText("LwA="));

                    if (!System.IO.Directory.Exists(mulu))
                    {
                        System.IO.Directory.CreateDirectory(mulu);
                    }

                    recordPath = Server.MapPath(StringHelper.DecodeText("") + shard + StringHelper.DecodeText("LwA=") + rytm_mm + StringHelper.DecodeText("LwA=") + rytm_mm + StringHelper.DecodeText(""));

                    if (!System.IO.File.Exists(recordPath))
                    {
                        System.IO.File.AppendAllText(recordPath, xmlnr, System.Text.Encoding.UTF8);

                        upload_reback = upload_reback + rytm_mm + StringHelper.DecodeText("");

                        GjService.FileDatabase.AddRecentRegistration(rytm_mm);

                        // The welcome text combines a configuration value with the new account
                        // name and is URL-encoded before SendMessage delivers it to that account.
                        string xiaoxi = UrlTextCodec.UrlEncodeText(StringHelper.DecodeText("") + ConfigUtils.GetConfigValue(StringHelper.DecodeText("MQAwAA=="), StringHelper.DecodeText("MAA=")) + StringHelper.DecodeText("HSCEdhBe91M=") + rytm_mm + StringHelper.DecodeText(""));

                        GjService.FileDatabase.SendMessage(rytm_mm, xiaoxi);

                        // The IP count is updated only after the record file was written, so
                        // failed registrations do not count toward the per-IP limit.
                        RecordRegistrationIp(ip);

                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// RecordRegistrationIp creates the per-IP count file if it is missing, or increments the
    /// stored count. For example, a stored "5" becomes 6.
    /// </summary>
    private void RecordRegistrationIp(string ip)
    {
        string xmlnr = "";

        xmlnr += StringHelper.DecodeText("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
        xmlnr += StringHelper.DecodeText("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
        xmlnr += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAiACAAdgBhAGwAdQBlAD0AIgAxACIAIAAvAD4ADQAKAA==");
        xmlnr += StringHelper.DecodeText("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");

        // The count folder is created if missing, because AppendAllText cannot create parent
        // folders.
        string mulu = Server.MapPath(StringHelper.DecodeText(""));

        if (!System.IO.Directory.Exists(mulu))
        {
            System.IO.Directory.CreateDirectory(mulu);
        }

        string ipfile = Server.MapPath(StringHelper.DecodeText("") + ip + StringHelper.DecodeText(""));

        if (System.IO.File.Exists(ipfile))
        {
            string cishu = ConfigUtils.ReadXmlValue(ipfile, StringHelper.DecodeText(""), StringHelper.DecodeText(""));

            int cs = 1;

            try
            {
                // If the stored text does not parse, ToInt32 throws before the increment and cs
                // stays 1. For example, "abc" is rewritten as 1, not 2.
                cs = System.Convert.ToInt32(cishu);

                cs++;
            }
            catch
            {
            }

            ConfigUtils.UpdateXmlNode(ipfile, StringHelper.DecodeText(""), StringHelper.DecodeText(""), cs.ToString());
        }
        else
        {
            // A new file gets the skeleton whose count node holds the initial value written in the
            // XML above.
            System.IO.File.AppendAllText(ipfile, xmlnr, System.Text.Encoding.UTF8);
        }
    }
}
