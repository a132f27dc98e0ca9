/*
 * Handles one posted request for a signed-in member and answers it with a single plain-text reply.
 * Page_Load reads the member, the query string and the posted fields, then takes an operation code
 * from the posted "remoteaddr" field into zzjg. A chain of separate if checks, not else-if, runs
 * the matching step: paying an order, reading or updating the profile, signing in, clearing state,
 * creating an account or the KaigJiab removal. Each step writes into the shared string fields, and
 * any step can change zzjg, which steers the checks after it. Member data is kept in files at
 * public/{shard}/{id}/{id}/index.ini for shards 1..sjms, and each helper uses the first shard
 * where that file exists. The reply joins xx, fhxx, zzjg and gsxx.
 */
using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using GjService;
using System.IO;
using System.Text;

public partial class inc_mzlc : System.Web.UI.Page
{
    /// <summary>
    /// Operation code for this request. Every failure path sets it back to this same decoded
    /// default, so a later branch sees a failed request as that default and not as its own code.
    /// </summary>
    string zzjg = StringHelper.DecodeText("MAA=");
    /// <summary>
    /// Set to a second decoded value only after the member string parses. The ym/ip branch uses it
    /// to choose between the two query values.
    /// </summary>
    string bd = StringHelper.DecodeText("MAA=");
    //公共数据字段
    string xx = "", fhxx = "", gsxx = "";
    /// <summary>
    /// memberLevel first holds the raw pipe-separated member string, then only its third part.
    /// memberId stays empty when no member could be parsed.
    /// </summary>
    string memberLevel = "", memberId = "";
    /// <summary>
    /// Both come from the posted form. bh is also copied into zzjg as the operation code.
    /// </summary>
    string id = "", bh = "";
    /// <summary>
    /// The branches reuse these fields. Sign-in treats zh and mm as credentials, account creation
    /// treats zh, mm, ajm and js as four form fields, and the profile paths treat them as profile
    /// values.
    /// </summary>
    string zh = "", mm = "", ajm = "", js = "", yx = "";
    /// <summary>
    /// Profile values zl6..zl17 are read and written. zl18..zl21 are only read, by ReadProfile.
    /// </summary>
    string zl6 = "", zl7 = "", zl8 = "", zl9 = "", zl10 = "", zl11 = "", zl12 = "", zl13 = "", zl14 = "", zl15 = "", zl16 = "", zl17 = "";
    string zl18 = "", zl19 = "", zl20 = "", zl21 = "";
    /// <summary>
    /// Number of shard folders. It stays 1 when FileDatabase.ShardCount throws.
    /// </summary>
    int sjms = 1;
    /// <summary>
    /// Optional query-string values. Each one stays empty when its key is absent.
    /// </summary>
    string ym = ""; string ip = ""; string czxt = "";

    /// <summary>
    /// Does all the work in a fixed order: identify the member, read the inputs, check the
    /// referrer, dispatch on zzjg, then write the reply.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // The member string must have at least three pipe-separated parts. With fewer, the
            // indexing throws before memberId is assigned, so memberId stays empty and bd falls
            // back to the default. For example "42|name|3" gives memberId "42" and memberLevel
            // "3".
            memberLevel = GJ_Helper.CurrentMember(); string signedInId = memberLevel.Split('|')[0]; string signedInName = memberLevel.Split('|')[1]; string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel; bd = StringHelper.DecodeText("MQA=");
        }
        catch
        {
            bd = StringHelper.DecodeText("MAA=");
        }
        // Each query value is copied only when its key is present, because ToString on a missing
        // key would throw.
        if (Request.QueryString[StringHelper.DecodeText("aAA=")] != null) { ym = Request.QueryString[StringHelper.DecodeText("aAA=")].ToString(); }
        if (Request.QueryString[StringHelper.DecodeText("aAAyAA==")] != null) { ip = Request.QueryString[StringHelper.DecodeText("aAAyAA==")].ToString(); }
        if (Request.QueryString[StringHelper.DecodeText("cwB5AA==")] != null) { czxt = Request.QueryString[StringHelper.DecodeText("cwB5AA==")].ToString(); }
        try
        {
            // The empty catch keeps the default of one shard.
            sjms = FileDatabase.ShardCount();
        }
        catch
        {
        }
        //接受参数 begin
        try
        {
            bh = Request.Form["remoteaddr"].ToString(); id = Request.Form["gjym"].ToString();
            zzjg = bh;
        }
        catch
        {
            zzjg = StringHelper.DecodeText("MAA=");
            xx += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA==");
        }
        // Reduces both the referrer and the current URL to their domains, and compares the raw
        // values if GetDomain throws. When the two differ, zzjg is set to the failure code, so
        // none of the operation branches below run.
        string referrerDomain = KeyProvider.Referrer();
        string pageDomain = UrlTextCodec.UrlDecodeText(KeyProvider.CurrentUrl());
        try
        {
            referrerDomain = ConfigUtils.GetDomain(referrerDomain);
            pageDomain = ConfigUtils.GetDomain(pageDomain);
        }
        catch
        {
        }
        if (referrerDomain != pageDomain)
        {
            zzjg = StringHelper.DecodeText("MAA=");
            xx += "";
        }
        // The cookie is cleared on every request, before any operation runs.
        GJ_cook.ClearCookie("cookie_msg");
        //接受参数  end


        if (zzjg == StringHelper.DecodeText("egBmAA=="))
        {
            // id is expected as "folder|orderId". For example "abc|7" gives "abc" and "7". With no
            // pipe, mm2 is empty, and IsPathSegment in PayOrder then rejects it.
            string ozhmm = id;
            string[] zhmm2 = ozhmm.Split('|'); string zh2 = zhmm2[0];
            string mm2 = zhmm2.Length > 1 ? zhmm2[1] : "";


            string ykt = "";
            try
            {
                // The "yktk" value comes from any request collection and must be non-empty and
                // contain a comma. Only the text before the first comma is kept as the amount, so
                // "12.5,x" gives "12.5". A missing key throws in ToString and is handled by the
                // catch.
                ykt = Request["yktk"].ToString().Trim();
                if (ykt == "")
                {
                    zzjg = StringHelper.DecodeText("MAA=");
                    xx += StringHelper.DecodeText("DQAKAPuL1lOEdi9l2E73TjxoDU5ja254DP/3i8Bo5WcvZdhOdZhily9mJlRNkW5/Y2tueAIwZQByAHIAMQA=");
                }
                else
                {
                    if (ykt.IndexOf(StringHelper.DecodeText("LAA=")) != -1)
                    {
                        string y = ykt;
                        ykt = y.Split(',')[0];
                    }
                    else
                    {
                        zzjg = StringHelper.DecodeText("MAA=");
                        xx += StringHelper.DecodeText("DQAKAPuL1lOEdi9l2E73TjxoDU5ja254DP/3i8Bo5WcvZdhOdZhily9mJlRNkW5/Y2tueAIwZQByAHIAMgA=");
                    }
                }
            }
            catch
            {
                zzjg = StringHelper.DecodeText("MAA="); xx += "";
            }
            // Payment goes ahead only when the amount checks passed and a member is signed in.
            if (zzjg == StringHelper.DecodeText("egBmAA=="))
            {
                if (memberId == "")
                {
                    zzjg = StringHelper.DecodeText("MAA="); xx += "";
                }
                else
                {

                    // zh2 is the order folder, mm2 the order id and ykt the amount string, which
                    // PayOrder parses itself.
                    PayOrder(zh2, mm2, ykt);
                }
            }
        }
        // A signed-in member gets ym with a decoded placeholder replaced by memberId. Anyone else
        // gets the raw ip query value.
        if (zzjg == StringHelper.DecodeText("OQAwADkA"))
        {
            if (bd == StringHelper.DecodeText("MQA="))
            {
                gsxx = ym.Replace(StringHelper.DecodeText("WwAtACQAeQBoAG0AJAAtAF0A"), memberId);
            }
            else
            {
                gsxx = ip;
            }
        }

        // Reading the profile needs a member id, because the file path is built from it.
        if (zzjg == StringHelper.DecodeText("OQAxADIAMwA="))
        {
            if (memberId != "")
            {
                ReadProfile();
            }
            else
            {
                gsxx = "";
            }
        }



        if (zzjg == StringHelper.DecodeText("OQAwADkAMQA="))//重新登录
        {
            // Both form fields "a" and "b" must be present. This branch has no try, so a missing
            // field throws out of Page_Load.
            zh = Request.Form["a"].ToString();
            mm = Request.Form["b"].ToString();
            // SignIn returns a code string. Two codes record the recent sign-in and put a target
            // address into gsxx; the other codes only add messages or set gsxx to "0".
            string tj = CredentialChecker.SignIn(zh, mm);

            if (tj == StringHelper.DecodeText("MQA="))
            {
                xx += "";
                FileDatabase.AddRecentSignIn(zh);
                string zhihuidengluym = "";

                // The target is the posted id unless id equals the decoded default, in which case
                // a fixed encoded page is used.
                if (id != StringHelper.DecodeText("MAA="))
                {
                    zhihuidengluym = id;
                }
                else
                {
                    zhihuidengluym = StringHelper.DecodeText("aQBuAGQAZQB4AC4AaAB0AG0AbAA/AHoAeAA9ADEA");
                }
                gsxx = zhihuidengluym;
            }
            else if (tj == StringHelper.DecodeText("MgA="))
            {
                // The target is built from a configuration value placed between two encoded path
                // pieces.
                string bad = ConfigUtils.GetConfigValue(StringHelper.DecodeText("OAA="), StringHelper.DecodeText("MAA="));
                bad = StringHelper.DecodeText("LgAuAC8A") + bad + StringHelper.DecodeText("LwBEAGUAZgBhAHUAbAB0AC4AYQBzAHAAeAA/AHoAeAA9ADEA");
                xx += "";
                FileDatabase.AddRecentSignIn(zh);
                gsxx = bad;
            }
            else if (tj == StringHelper.DecodeText("MwA="))
            {
                xx += StringHelper.DecodeText("sWJJawz/+3zffipnuIvvU39PKHUCMA0ACgA=");

                // This outcome returns "0" as the payload instead of an address.
                string yu = "0";
                gsxx = yu;
            }
            else if (tj == StringHelper.DecodeText("NAA="))
            {
                xx += "";
            }
            else if (tj == StringHelper.DecodeText("NAAyAA=="))
            {
                xx += StringHelper.DecodeText("EF73UxZixlsBeAln74sB/w0ACgA=");
            }
            else if (tj == StringHelper.DecodeText("NQA="))
            {
                xx += StringHelper.DecodeText("EF73UxZixlsBePeLa1iZUYxbdGUB/w0ACgA=");
            }
            else
            {
                xx += "";
            }

        }
        // Compares with the literal "0". A non-empty "sy" query value (czxt) then blanks zzjg, so
        // the reply carries an empty code instead.
        if (zzjg == "0")
        {
            if (czxt != "")
            {
                zzjg = "";
            }
            GJ_cook.ClearCookie("cookie_msg");
            GJ_cook.ClearCookie(StringHelper.DecodeText("QwBvAG8AawBiAA=="));
            // Scans shards from 1 and updates a node in the first member file found, then stops.
            int i = 1;
            for (; i < sjms + 1; i++)
            {
                string htm = System.Web.HttpContext.Current.Server.MapPath("public/" + i + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA=") + memberId + "/index.ini");
                if (File.Exists(htm))
                {
                    ConfigUtils.UpdateXmlNode(htm, "", StringHelper.DecodeText("agBtAGYA"), ""); break;
                }
            }
            // Errors while clearing these two cookies are ignored, so the closing message is still
            // added.
            try
            {
                GJ_cook.ClearCookie(StringHelper.DecodeText("QwBkAGQA"));
                GJ_cook.ClearCookie(StringHelper.DecodeText("QwBkAHMA"));
            }
            catch
            { }

            xx += StringHelper.DecodeText("e3b6URBin1INAAoA");


        }

        //新账户  begin//
        if (zzjg == "zh")
        {
            // The four fields are read without try, so a missing one throws. Each check below sets
            // the failure code but does not return, which lets every failing check add its own
            // message.
            zh = Request.Form[StringHelper.DecodeText("egBjADEA")].ToString(); mm = Request.Form[StringHelper.DecodeText("egBjADIA")].ToString();
            ajm = Request.Form[StringHelper.DecodeText("egBjADMA")].ToString();
            js = Request.Form[StringHelper.DecodeText("egBjADQA")].ToString();

            // zh must pass the email check, mm the user-name check and ajm the password check.
            // ValidateUserName and ValidatePassword return "" on success.
            if (InputValidator.IsValidEmail(zh) == false)
            {
                xx += StringHelper.DecodeText("PABiAHIAPgD3i8Bo5WeukLF7L2YmVGNrbngCMA=="); zzjg = StringHelper.DecodeText("MAA=");
            }

            string da3 = InputValidator.ValidateUserName(mm);
            if (da3 != "")
            {
                xx += da3; zzjg = StringHelper.DecodeText("MAA=");
            }

            string da4 = InputValidator.ValidatePassword(ajm);
            if (da4 != "")
            {
                xx += da4; zzjg = StringHelper.DecodeText("MAA=");
            }

            // The length range is inclusive: 5 and 17 pass, while 4 and 18 fail.
            if (js.Length < 5 || js.Length > 17)
            { xx += ""; zzjg = StringHelper.DecodeText("MAA="); }

            // js must equal ajm exactly, so it acts as a second copy of the password field.
            if (ajm != js)
            { xx += ""; zzjg = StringHelper.DecodeText("MAA="); }

            // CreateAccount runs only if no check above set the failure code.
            if (zzjg == "zh")
            {
                CreateAccount();
            }
        }
        //新账户  end//

        //开关补 begin//
        if (zzjg == StringHelper.DecodeText("MQA="))
        {
            // id holds space-separated entries, each "a|b|c". For example "x|y|1 z|w|0" makes two
            // KaigJiab calls. An entry with fewer than three pipe parts throws.
            id = id.Trim(); string y = id;
            int jl = y.Split(' ').Length;
            for (int j = 0; j < jl; j++)
            {
                // The split is repeated on every pass but gives the same array each time.
                string aya = id; string[] bob = aya.Split(' ');
                string gjkg = bob[j];
                string gnkg = gjkg.Split('|')[0];
                string gsuuid = gjkg.Split('|')[1];
                string gsmm = gjkg.Split('|')[2];

                KaigJiab(gnkg, gsuuid, gsmm);
            }
        }
        //开关补  end//

        if (bh == "")
        {
            // Comes after the branches above, so an empty bh only changes the final code and the
            // branches below it.
            zzjg = StringHelper.DecodeText("MAA=");
            xx += "";
        }

        if (zzjg == StringHelper.DecodeText("NAA="))
        {
            // This code is turned into the failure code with a message, and no other work is done
            // for it.
            zzjg = StringHelper.DecodeText("MAA=");
            xx += StringHelper.DecodeText("DQAKAO5POWX+VkdyAjA=");
        }

        //修改资料
        if (zzjg == StringHelper.DecodeText("NQA="))
        {
            // Each profile field is read from any request collection. A missing key becomes "".
            try { zh = Request["zz_a"].ToString().Trim(); } catch { zh = ""; }
            try { mm = Request["zz_b"].ToString().Trim(); } catch { mm = ""; }
            try { ajm = Request["zz_c"].ToString().Trim(); } catch { ajm = ""; }
            try { js = Request["zz_d"].ToString().Trim(); } catch { js = ""; }
            try
            {
                // The email is checked only when the key exists. A missing key throws in ToString
                // and leaves yx empty without a message.
                yx = Request["zz_e"].ToString().Trim();
                if (InputValidator.IsValidEmail(yx) == false)
                {
                    xx += StringHelper.DecodeText("PABiAHIAPgD3i8Bo5WeukLF7L2YmVGNrbngCMA==");
                    zzjg = StringHelper.DecodeText("MAA=");
                }
            }
            catch { yx = ""; }
            try { zl6 = Request["zz_f"].ToString().Trim(); } catch { zl6 = ""; }
            try { zl7 = Request["zz_g"].ToString().Trim(); } catch { zl7 = ""; }
            try { zl8 = Request["zz_h"].ToString().Trim(); } catch { zl8 = ""; }
            try { zl9 = Request["zz_i"].ToString().Trim(); } catch { zl9 = ""; }
            try { zl10 = Request["zz_j"].ToString().Trim(); } catch { zl10 = ""; }
            try { zl11 = Request["zz_k"].ToString().Trim(); } catch { zl11 = ""; }
            try { zl12 = Request["zz_l"].ToString().Trim(); } catch { zl12 = ""; }
            try { zl13 = Request["zz_m"].ToString().Trim(); } catch { zl13 = ""; }
            try { zl14 = Request["zz_n"].ToString().Trim(); } catch { zl14 = ""; }
            try { zl15 = Request["zz_o"].ToString().Trim(); } catch { zl15 = ""; }
            try { zl16 = Request["zz_p"].ToString().Trim(); } catch { zl16 = ""; }
            try { zl17 = Request["zz_q"].ToString().Trim(); } catch { zl17 = ""; }

            try
            {
                // Every field is cleaned. The catch runs only if CleanField itself throws, and
                // then the update is marked as failed.
                zh = CleanField(zh);
                mm = CleanField(mm);
                ajm = CleanField(ajm);
                js = CleanField(js);
                yx = CleanField(yx);
                zl6 = CleanField(zl6);
                zl7 = CleanField(zl7);
                zl8 = CleanField(zl8);
                zl9 = CleanField(zl9);
                zl10 = CleanField(zl10);
                zl11 = CleanField(zl11);
                zl12 = CleanField(zl12);
                zl13 = CleanField(zl13);
                zl14 = CleanField(zl14);
                zl15 = CleanField(zl15);
                zl16 = CleanField(zl16);
                zl17 = CleanField(zl17);
                // Lowercases zl8, removes an encoded prefix wherever it appears, then adds it once
                // at the front. Resubmitting a value that already has the prefix therefore does
                // not stack it.
                if (zl8 != "")
                {
                    zl8 = CleanField(zl8);
                    zl8 = zl8.ToLower();
                    zl8 = zl8.Replace(StringHelper.DecodeText("aAB0AHQAcAA6AC8ALwA="), "");
                    zl8 = StringHelper.DecodeText("aAB0AHQAcAA6AC8ALwA=") + zl8;
                }
            }
            catch
            {
                zzjg = StringHelper.DecodeText("MAA=");
                xx += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA==");
            }

            // When bh matches this code, a non-empty zh must also pass the password check.
            // ValidatePassword returns "" on success, otherwise its message is appended.
            if (bh == StringHelper.DecodeText("NQA="))
            {
                if (zh != "")
                {
                    if (InputValidator.ValidatePassword(zh) != "")
                    {
                        zzjg = StringHelper.DecodeText("MAA=");
                        xx += InputValidator.ValidatePassword(zh);
                    }
                }
            }
        }

        if (zzjg == StringHelper.DecodeText("NQA="))
        {
            // Reached only when every read and check above kept the code unchanged.
            UpdateProfile();
        }

        // Swaps one decoded character for another, trims the ends, then swaps back. Only the ends
        // of the text are affected.
        fhxx = fhxx.Replace(StringHelper.DecodeText("fAA="), StringHelper.DecodeText("IAA="));
        fhxx = fhxx.Trim();
        fhxx = fhxx.Replace(StringHelper.DecodeText("IAA="), StringHelper.DecodeText("fAA="));
        // The reply is xx, fhxx, zzjg and gsxx, each joined by the same decoded separator. The
        // caller has to split on it in that order.
        xx = xx + StringHelper.DecodeText("PQA9AA==") + fhxx + StringHelper.DecodeText("PQA9AA==") + zzjg + StringHelper.DecodeText("PQA9AA==") + gsxx;
        Response.ContentType = "text/plain";
        Response.Write(xx);
    }
//end_page_load

    private void PayOrder(string folder, string orderId, string amount)
    {

        // The balance comes from the member's first shard file, or is 0 when there is none. For
        // example, a balance of 50 and an amount "20" leave 30 to be written back.
        double balance = ReadBalance();
        double remaining = balance;
        double price = 0;
        // An amount that does not parse becomes -1, so the price >= 0 check rejects it. The
        // balance must cover the full price.
        if (!double.TryParse(amount, out price)) { price = -1; }
        if (price >= 0 && remaining >= price)
        {
            string saved = StringHelper.DecodeText("MAA=");
            remaining = remaining - price;
            // The new balance is written to the first shard file that exists. saved records
            // whether any file was found.
            for (int i = 1; i < sjms + 1; i++)
            {
                string memberFile = Server.MapPath("public/" + i + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA=") + memberId + "/index.ini");
                if (File.Exists(memberFile))
                {
                    ConfigUtils.UpdateXmlNode(memberFile, "", "ye", remaining.ToString());
                    saved = StringHelper.DecodeText("MQA="); break;
                }
            }
            // The order is marked only after the balance was written.
            if (saved == StringHelper.DecodeText("MQA="))
            {


                int paidIndex = 0;
                int noticeIndex = 0;
                string found = StringHelper.DecodeText("MAA=");
                // The order file sits at public/folder/folder/orderId/orderId/index.ini. Both
                // parts pass IsPathSegment before the file is checked, so "." or ".." or invalid
                // file-name characters cannot become part of the path.
                string orderFile = Server.MapPath("public/" + folder + StringHelper.DecodeText("LwA=") + folder + StringHelper.DecodeText("LwA=") + orderId + StringHelper.DecodeText("LwA=") + orderId + "/index.ini");
                if (IsPathSegment(folder) && IsPathSegment(orderId) && File.Exists(orderFile))
                {
                    // The file holds two comma lists that match by position: names under one
                    // encoded key and values under "htcout".
                    string names = ConfigUtils.ReadXmlValue(orderFile, "", StringHelper.DecodeText("awBqAGkAZAA=")); string values = ConfigUtils.ReadXmlValue(orderFile, "", "htcout");
                    string[] nameList = names.Split(','); string[] valueList = values.Split(',');
                    int fieldCount = (names.Split(',')).Length;
                    // Records the positions of "zd" and "zdtx". found is set if either is present,
                    // and the file is not written when neither is present.
                    for (int j = 0; j < fieldCount; j++)
                    {
                        string name = names.Split(',')[j]; string value = values.Split(',')[j];
                        if (name == "zd") { paidIndex = j; found = StringHelper.DecodeText("MQA="); }
                        if (name == "zdtx") { noticeIndex = j; found = StringHelper.DecodeText("MQA="); }
                    }
                    if (found == StringHelper.DecodeText("MQA="))
                    {
                        // Sets the value at paidIndex to the decoded flag, then rebuilds the list
                        // with a comma after every entry, so ["a","b"] becomes "a,b,".
                        valueList[paidIndex] = StringHelper.DecodeText("MQA=");
                        values = "";
                        for (int j = 0; j < fieldCount; j++)
                        {
                            values = values + valueList[j] + StringHelper.DecodeText("LAA=");
                        }
                        // Replaces an encoded token that is wrapped in commas with memberId
                        // wrapped in commas.
                        values = values.Replace(StringHelper.DecodeText("LAAqZ3t2RpYsAA=="), StringHelper.DecodeText("LAA=") + memberId + StringHelper.DecodeText("LAA="));
                        // SaveEntries runs before the rebuilt list is written to "wdsid". Note
                        // that the values were read from "htcout" but are written to "wdsid".
                        LinkMarkup.SaveEntries(StringHelper.DecodeText("MAA="), orderId, folder, memberId, "", StringHelper.DecodeText("MQA="), StringHelper.DecodeText("MAA="));
                        ConfigUtils.UpdateXmlNode(orderFile, "", "wdsid", values);
                    }
                }

            }

            xx += "";
            // Logs the amount whenever the balance check passed, whether or not a member file was
            // found. Errors from logging are ignored.
            try { GJ_Helper.LogTransaction(amount, StringHelper.DecodeText("MAA="), memberId, "tx" + orderId, memberId); }
            catch
            {
            }
        }
        else
        {
            // Insufficient balance or an unreadable amount marks the request as failed. The
            // message contains the amount and the balance joined with no separator.
            zzjg = StringHelper.DecodeText("MAA=");
            xx += "";
            xx = xx + amount + balance + StringHelper.DecodeText("DP8=");
            xx += StringHelper.DecodeText("DQAKADwAYgByAC8APgD3izpOqGCEdhBeN2JFUTxQDP8WYn9PKHV2UYNbL2XYTrllD18CMA==");
            xx += "";
        }
    }

    /// <summary>
    /// Reads "ye" from the first shard file that exists. The result is 0 when no file exists or the
    /// stored value does not parse.
    /// </summary>
    private double ReadBalance()
    {
        double balance = 0;
        for (int shard = 1; shard < sjms + 1; shard++)
        {
            string memberFile = System.Web.HttpContext.Current.Server.MapPath("public/" + shard + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA=") + memberId + "/index.ini");
            if (File.Exists(memberFile))
            {
                string stored = ConfigUtils.ReadXmlValue(memberFile, "", "ye");
                // TryParse already leaves 0 on failure; this assignment only states it explicitly.
                if (!(double.TryParse(stored, out balance)))
                {
                    balance = 0;
                }
                break;
            }
        }
        return balance;
    }

    /// <summary>
    /// Fills the profile fields from the first shard file. Most are URL-decoded, matching
    /// UpdateProfile's encoding. xingzuo, lxdh, hunyin, nianling and the last four are read raw, as
    /// they are stored raw. With no file, the fields keep their current values.
    /// </summary>
    private void ReadProfile()
    {
        for (int zu = 1; zu < sjms + 1; zu++)
        {
            string htm = System.Web.HttpContext.Current.Server.MapPath("public/" + zu + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA=") + memberId + "/index.ini");
            if (File.Exists(htm))
            {
                mm = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(htm, "", "shz"));
                ajm = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(htm, "", "sf"));
                js = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(htm, "", "dlz"));
                yx = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(htm, "", "sheng"));
                zl6 = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(htm, "", "sex"));
                zl7 = ConfigUtils.ReadXmlValue(htm, "", "xingzuo");
                zl8 = ConfigUtils.ReadXmlValue(htm, "", "lxdh");
                zl9 = ConfigUtils.ReadXmlValue(htm, "", "hunyin");
                zl10 = ConfigUtils.ReadXmlValue(htm, "", "nianling");
                zl11 = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(htm, "", "zhiye"));
                zl12 = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(htm, "", "shengao"));
                zl13 = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(htm, "", "tizhong"));
                zl14 = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(htm, "", "zhushou"));
                zl15 = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(htm, "", "mima"));
                zl16 = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(htm, "", "xueli"));
                zl17 = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(htm, "", "aihao"));
                zl18 = ConfigUtils.ReadXmlValue(htm, "", "zcsj");
                zl19 = ConfigUtils.ReadXmlValue(htm, "", "zcip");
                zl20 = ConfigUtils.ReadXmlValue(htm, "", "dlcs");
                zl21 = ConfigUtils.ReadXmlValue(htm, "", "zt");
                break;
            }
        }
        // The payload is sixteen fields each separated by fg, then a second encoded separator,
        // then four read-only fields each followed by fg. Callers rely on this order.
        string fg = StringHelper.DecodeText("fAA=");
        gsxx = mm + fg + ajm + fg + js + fg + yx + fg + zl6 + fg + zl7 + fg + zl8 + fg + zl9 + fg + zl10 + fg
            + zl11 + fg + zl12 + fg + zl13 + fg + zl14 + fg + zl15 + fg + zl16 + fg + zl17
            + StringHelper.DecodeText("fAB8AA==") + zl18 + fg + zl19 + fg + zl20 + fg + zl21 + fg;
    }

    /// <summary>
    /// Removes four encoded sequences and replaces two others with encoded replacement text. The
    /// first removal uses the same encoded literal as ReadProfile's fg, so a cleaned field cannot
    /// add an extra field when ReadProfile later joins the values with that separator.
    /// </summary>
    private string CleanField(string text)
    {
        text = text.Replace(StringHelper.DecodeText("fAA="), "");
        text = text.Replace(StringHelper.DecodeText("DQA="), "");
        text = text.Replace(StringHelper.DecodeText("CgA="), "");
        text = text.Replace(StringHelper.DecodeText("DQAKAA=="), "");
        text = text.Replace(StringHelper.DecodeText("JwA="), "");
        text = text.Replace(StringHelper.DecodeText("PAA="), StringHelper.DecodeText("JgBsAHQAOwA="));
        text = text.Replace(StringHelper.DecodeText("PgA="), StringHelper.DecodeText("JgBnAHQA"));
        return text;
    }

    /// <summary>
    /// URL-encodes exactly the fields that ReadProfile URL-decodes. zl7..zl10 stay raw on both
    /// sides.
    /// </summary>
    private void UpdateProfile()
    {
        mm = UrlTextCodec.UrlEncodeText(mm);
        ajm = UrlTextCodec.UrlEncodeText(ajm);
        js = UrlTextCodec.UrlEncodeText(js);
        zl6 = UrlTextCodec.UrlEncodeText(zl6);
        yx = UrlTextCodec.UrlEncodeText(yx);
        zl11 = UrlTextCodec.UrlEncodeText(zl11);
        zl12 = UrlTextCodec.UrlEncodeText(zl12);
        zl13 = UrlTextCodec.UrlEncodeText(zl13);
        zl14 = UrlTextCodec.UrlEncodeText(zl14);
        zl15 = UrlTextCodec.UrlEncodeText(zl15);
        zl16 = UrlTextCodec.UrlEncodeText(zl16);
        zl17 = UrlTextCodec.UrlEncodeText(zl17);

        string jg = StringHelper.DecodeText("MAA=");
        for (int i = 1; i < sjms + 1; i++)
        {
            string htm = System.Web.HttpContext.Current.Server.MapPath("public/" + i + StringHelper.DecodeText("LwA=") + memberId + StringHelper.DecodeText("LwA=") + memberId + "/index.ini");
            if (File.Exists(htm))
            {
                // An encoded flag node is written on every update, even when all the fields are
                // empty.
                ConfigUtils.UpdateXmlNode(htm, "", StringHelper.DecodeText("egBsAGcAeAA="), StringHelper.DecodeText("MQA="));
                // Empty values are skipped, so blank form inputs keep what is already stored.
                if (mm != "") { ConfigUtils.UpdateXmlNode(htm, "", "shz", mm); }
                if (ajm != "") { ConfigUtils.UpdateXmlNode(htm, "", "sf", ajm); }
                if (js != "") { ConfigUtils.UpdateXmlNode(htm, "", "dlz", js); }
                if (yx != "") { ConfigUtils.UpdateXmlNode(htm, "", "sheng", yx); }
                if (zl6 != "") { ConfigUtils.UpdateXmlNode(htm, "", "sex", zl6); }
                if (zl7 != "") { ConfigUtils.UpdateXmlNode(htm, "", "xingzuo", zl7); }
                if (zl8 != "") { ConfigUtils.UpdateXmlNode(htm, "", "lxdh", zl8); }
                if (zl9 != "") { ConfigUtils.UpdateXmlNode(htm, "", "hunyin", zl9); }
                if (zl10 != "") { ConfigUtils.UpdateXmlNode(htm, "", "nianling", zl10); }
                if (zl11 != "") { ConfigUtils.UpdateXmlNode(htm, "", "zhiye", zl11); }
                if (zl12 != "") { ConfigUtils.UpdateXmlNode(htm, "", "shengao", zl12); }
                if (zl13 != "") { ConfigUtils.UpdateXmlNode(htm, "", "tizhong", zl13); }
                if (zl14 != "") { ConfigUtils.UpdateXmlNode(htm, "", "zhushou", zl14); }
                if (zl15 != "") { ConfigUtils.UpdateXmlNode(htm, "", "mima", zl15); }
                if (zl16 != "") { ConfigUtils.UpdateXmlNode(htm, "", "xueli", zl16); }
                if (zl17 != "") { ConfigUtils.UpdateXmlNode(htm, "", "aihao", zl17); }
                // zh is replaced by its md5 hash before it is stored under "fxm". The field itself
                // also ends up holding the hash.
                if (zh != "") { zh = GJ_Helper.md5(zh); ConfigUtils.UpdateXmlNode(htm, "", "fxm", zh); }
                jg = StringHelper.DecodeText("MQA="); break;
            }
        }
        // The success message and the recent-activity record are added only when a member file was
        // found and updated.
        if (jg == StringHelper.DecodeText("MQA="))
        {
            xx += StringHelper.DecodeText("DQAKAO5POWUQYp9S");
            FileDatabase.AddRecentActivity(memberId);
        }
        else
        {
            if (memberId == "")
            {
                xx += "";
            }
            else
            {
                xx += "";
            }

        }
    }

    /// <summary>
    /// The password is hashed before it is written into the record. An IP that already has more
    /// than 20 recorded registrations is refused: a stored count of "21" blocks, "20" passes, and
    /// an unreadable count counts as 1.
    /// </summary>
    private void CreateAccount()
    {
        ajm = GJ_Helper.md5(ajm);
        DateTime a = DateTime.Now;
        string sj = a.ToString();
        string zcip = GJ_Helper.IPAddress;
        string ipFile = Server.MapPath("ipjl/" + zcip + ".xml");
        if (File.Exists(ipFile))
        {
            string cs = ConfigUtils.ReadXmlValue(ipFile, "", "cs");
            int y = 1;
            try
            {
                y = Convert.ToInt32(cs);
            }
            catch
            {
            }
            if (y > 20)
            {
                zzjg = StringHelper.DecodeText("MAA=");
                xx += "";
            }
        }
        if (zzjg == "zh")
        {
            // mm is the account folder name. If it already exists in any shard, nothing is created
            // and no message is added.
            string cz = StringHelper.DecodeText("MAA=");
            for (int zu = 1; zu < sjms + 1; zu++)
            {
                string htms = System.Web.HttpContext.Current.Server.MapPath("public/" + zu + StringHelper.DecodeText("LwA=") + mm + StringHelper.DecodeText("LwA=") + mm + "/index.ini");
                if (File.Exists(htms))
                {
                    cz = StringHelper.DecodeText("MQA=");
                    break;
                }
            }
            if (cz == StringHelper.DecodeText("MQA="))
            {
                xx += "";
            }
            else
            {
                // Builds the new member record as text. The user name, hashed password, email,
                // registration time and IP are placed between encoded fragments.
                string dl = "";
                dl += StringHelper.DecodeText("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
                dl += StringHelper.DecodeText("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
                dl = dl + "" + mm + StringHelper.DecodeText("IgAgAC8APgANAAoA");
                dl = dl + "" + ajm + StringHelper.DecodeText("IgAgAC8APgANAAoA");
                dl += "";
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAiACAAdgBhAGwAdQBlAD0AIgAiACAAcQB4AD0AIgAwACIAIAAvAD4ADQAKAA==");
                dl = dl + "" + zh + StringHelper.DecodeText("IgAgAHEAeAA9ACIAMAAiACAALwA+AA0ACgA=");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANgAiACAAdgBhAGwAdQBlAD0AIgAiACAAcQB4AD0AIgAwACIAIAAvAD4ADQAKAA==");
                dl += "";
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAOAAiACAAdgBhAGwAdQBlAD0AIgAiACAAcQB4AD0AIgAwACIAIAAvAD4ADQAKAA==");
                dl += "";
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAwACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAxACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAyACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAzACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA0ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA1ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA2ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA3ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA4ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQA5ACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAwACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAxACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAyACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgAzACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA0ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA1ACIAIAB2AGEAbAB1AGUAPQAiADEAIgAgAC8APgANAAoA");
                dl = dl + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA2ACIAIAB2AGEAbAB1AGUAPQAiAA==") + sj + StringHelper.DecodeText("IgAgAC8APgANAAoA");
                dl = dl + StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA3ACIAIAB2AGEAbAB1AGUAPQAiAA==") + zcip + StringHelper.DecodeText("IgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA4ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMgA5ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwAwACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwAxACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwAyACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwAzACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA0ACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA1ACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA2ACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA3ACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA4ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMwA5ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAwACIAIAB2AGEAbAB1AGUAPQAiACIAIABxAHgAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAxACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAyACIAIAB2AGEAbAB1AGUAPQAiADAAIgAgAC8APgANAAoA");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAAzACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                dl += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoANAA0ACIAIAB2AGEAbAB1AGUAPQAiACIAIAAvAD4ADQAKAA==");
                dl += StringHelper.DecodeText("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");
                // Creates the folder if needed and writes into the first shard that lacks the
                // file. After the existence check above, that is normally shard 1.
                for (int zu = 1; zu < sjms + 1; zu++)
                {
                    string ml = Server.MapPath("public/" + zu + StringHelper.DecodeText("LwA=") + mm + StringHelper.DecodeText("LwA="));
                    if (!Directory.Exists(ml))
                    {
                        Directory.CreateDirectory(ml);
                    }
                    string cm = Server.MapPath("public/" + zu + StringHelper.DecodeText("LwA=") + mm + StringHelper.DecodeText("LwA=") + mm + "/index.ini");
                    if (!File.Exists(cm))
                    {
                        File.AppendAllText(cm, dl, Encoding.UTF8);
                        xx = xx + mm + "";
                        FileDatabase.AddRecentRegistration(mm);
                        // The notice is a configuration value, then encoded text, then the user
                        // name, all URL-encoded and sent to the new account.
                        string notice = UrlTextCodec.UrlEncodeText("" + ConfigUtils.GetConfigValue(StringHelper.DecodeText("MQAwAA=="), StringHelper.DecodeText("MAA=")) + StringHelper.DecodeText("HSCEdhBe91M=") + mm + "");
                        FileDatabase.SendMessage(mm, notice);
                        // Counts this registration against the IP, which feeds the limit checked
                        // at the start.
                        RecordIp(zcip);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps a per-IP counter in ipjl/{ip}.xml and creates the folder on first use. A new file is
    /// seeded with a fixed encoded template.
    /// </summary>
    private void RecordIp(string ip)
    {
        string emptyRecord = "";
        emptyRecord += StringHelper.DecodeText("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
        emptyRecord += StringHelper.DecodeText("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
        emptyRecord += StringHelper.DecodeText("PABhAGQAZAAgAGsAZQB5AD0AIgBzAHoAMQAiACAAdgBhAGwAdQBlAD0AIgAxACIAIAAvAD4ADQAKAA==");
        emptyRecord += StringHelper.DecodeText("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");
        string folder = Server.MapPath("ipjl/");
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        string file = Server.MapPath("ipjl/" + ip + ".xml");
        if (File.Exists(file))
        {
            // A readable count is incremented, so "3" becomes "4". An unreadable one throws before
            // count++ and is rewritten as 1.
            string stored = ConfigUtils.ReadXmlValue(file, "", "cs");
            int count = 1;
            try
            {
                count = Convert.ToInt32(stored);
                count++;
            }
            catch
            {
            }
            ConfigUtils.UpdateXmlNode(file, "", "cs", count.ToString());
        }
        else
        {
            File.AppendAllText(file, emptyRecord, Encoding.UTF8);
        }
    }

    /// <summary>
    /// Rejects null, "", "." and "..", and any value containing the platform's invalid file-name
    /// characters, which include the path separator. A value that passes can name only one folder
    /// level.
    /// </summary>
    private bool IsPathSegment(string s)
    {
        return s != null && s != "" && s != "." && s != ".." && s.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
    }

    private void KaigJiab(string a, string b, string e)
    {
        // p is the id that Chazhao finds for folder a. It is requested only when a and b pass
        // IsPathSegment. An empty p skips all the work.
        string p = (IsPathSegment(a) && IsPathSegment(b)) ? Chazhao(a) : "";
        if (p != "")
        {
            int s = 0;
            string cz = StringHelper.DecodeText("MAA=");
            // The record file is public/a/a/b/b/index.ini. Both a and b were checked by
            // IsPathSegment before this path is used.
            string htm = Server.MapPath("public/" + a + StringHelper.DecodeText("LwA=") + a + StringHelper.DecodeText("LwA=") + b + StringHelper.DecodeText("LwA=") + b + "/index.ini");
            if (File.Exists(htm))
            {
                cz = StringHelper.DecodeText("MQA=");
            }
            if (cz == StringHelper.DecodeText("MQA="))
            {
                string sa = ConfigUtils.ReadXmlValue(htm, "", StringHelper.DecodeText("awBqAGkAZAA="));
                string sc = ConfigUtils.ReadXmlValue(htm, "", "htcout");
                string[] sai = sa.Split(',');
                string[] sci = sc.Split(',');
                int jl = sa.Split(',').Length;
                // Finds the position of p in the name list. s stays 0 when p is absent.
                for (int j = 0; j < jl; j++)
                {
                    if (sa.Split(',')[j] == p)
                    {
                        s = j;
                        break;
                    }
                }
                // Only the current member can change the entry, and only when the value at that
                // position is their own id. The single & evaluates both sides.
                if (sci[s] == memberId & memberId != "")
                {
                    // The value is replaced with memberId plus an encoded suffix. Both lists are
                    // then rebuilt with a leading comma and a comma after each entry, so "x,y"
                    // becomes ",x,y,".
                    sci[s] = memberId + StringHelper.DecodeText("IFJkloZOZGuFUblb");
                    sa = StringHelper.DecodeText("LAA=");
                    sc = StringHelper.DecodeText("LAA=");
                    for (int j = 0; j < jl; j++)
                    {
                        sa = sa + sai[j] + StringHelper.DecodeText("LAA=");
                        sc = sc + sci[j] + StringHelper.DecodeText("LAA=");
                    }
                    ConfigUtils.UpdateXmlNode(htm, "", StringHelper.DecodeText("awBqAGkAZAA="), sa);
                    ConfigUtils.UpdateXmlNode(htm, "", "htcout", sc);
                    // After the lists are rewritten, the related file entry is removed. Four
                    // list-entry forms built from a, lx and zt are each replaced with the marked
                    // id.
                    PageFileStore.RemoveFileEntry(b, StringHelper.DecodeText("ZwBqAHUAcwBlAHIAMQAvAA==") + memberId + StringHelper.DecodeText("LwA=") + a + "");
                    string lx = StringHelper.DecodeText("MQA=");
                    string zt = StringHelper.DecodeText("MAA=");
                    string bj = memberId + UrlTextCodec.UrlEncodeText(StringHelper.DecodeText("IFJkloZOZGuFUblb"));
                    GJ_Helper.ReplaceListEntry(b, bj, a + "" + lx + StringHelper.DecodeText("XwA=") + zt);
                    GJ_Helper.ReplaceListEntry(b, bj, a + "" + lx + StringHelper.DecodeText("XwA="));
                    GJ_Helper.ReplaceListEntry(b, bj, a + "" + zt);
                    GJ_Helper.ReplaceListEntry(b, bj, a + "");
                }
                int wz = 0;
                // Runs only when e matches the decoded flag. Both cookies must exist: cm takes a
                // different code for each missing cookie, and the removal happens only when cm
                // keeps its starting value.
                if (e == StringHelper.DecodeText("MQA="))
                {
                    string cm = StringHelper.DecodeText("MQA=");
                    if (Request.Cookies[StringHelper.DecodeText("QwBkAHMA")] == null)
                    {
                        cm = StringHelper.DecodeText("MAAxAA==");
                    }
                    if (Request.Cookies[StringHelper.DecodeText("QwBkAGQA")] == null)
                    {
                        cm = StringHelper.DecodeText("MAAyAA==");
                    }
                    if (cm == StringHelper.DecodeText("MQA="))
                    {
                        int kssj = 0;
                        string kcsj = Request.Cookies[StringHelper.DecodeText("QwBkAHMA")][StringHelper.DecodeText("QwBkAHMAMAA=")];
                        try { kssj = Convert.ToInt32(kcsj); }
                        catch { }
                        // The count comes from a subkey of one cookie, and an unreadable count
                        // gives zero iterations. wz ends as the last index whose value contains b,
                        // starting from 0, and that subkey is removed.
                        for (int i = 0; i < kssj; i++)
                        {
                            string kmzl = Request.Cookies[StringHelper.DecodeText("QwBkAGQA")][StringHelper.DecodeText("QwBkAGQA") + i];
                            if (kmzl != "" & kmzl != null)
                            {
                                if (kmzl.IndexOf(b) != -1)
                                {
                                    wz = i;
                                }
                            }
                        }
                        GJ_cook.RemoveValue(StringHelper.DecodeText("QwBkAGQA"), StringHelper.DecodeText("QwBkAGQA") + wz);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads public/{a}/w/icon.w, which holds comma lists "sid" and "zt" matched by position. It
    /// returns the first sid whose zt entry equals an encoded code, or "" if none does. For
    /// example, with sid "a,b" where only the second zt entry matches, it returns "b".
    /// </summary>
    private string Chazhao(string a)
    {
        string jg = "";
        string wbmc = System.Web.HttpContext.Current.Server.MapPath("public/" + a + "/w/icon.w");
        string sid = ConfigUtils.ReadXmlValue(wbmc, "", "sid");
        string zt = ConfigUtils.ReadXmlValue(wbmc, "", "zt");
        int jl = sid.Split(',').Length;
        for (int i = 0; i < jl; i++)
        {
            string sz = sid.Split(',')[i];
            string sz2 = zt.Split(',')[i];
            if (sz2 == StringHelper.DecodeText("OQAwAA=="))
            {
                jg = sz;
                break;
            }
        }
        return jg;
    }

}
