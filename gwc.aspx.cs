/*
 * Handles one posted cart action per request. It reads an action code and an item index from the
 * form, and it refuses the request when the referring domain differs from the page's own domain or
 * a required field is missing. It then runs whichever branch matches the action. Cart state lives
 * in browser cookies accessed through GJ_cook: each cart field has its own cookie, with subkeys
 * suffixed by a slot index, and one counter subkey bounds the slot loops and is stepped on each
 * add. EnsureCartCookies creates missing cookies, SaveCartItem writes a new slot for an add, and
 * BuildCartList fills an HTML row template from the stored slots. Branches report back through the
 * shared reply, ah and bsq fields, which the end of Page_Load joins and writes to the response.
 */
using System;
using FileStore;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Profile;
using GjService;

public partial class admin2_gwc : System.Web.UI.Page
{
    /// <summary>
    /// Starts as the encoded literal that every rejection path below writes back into command. No
    /// branch in Page_Load tests for this literal, so it acts as the cancelled-action value.
    /// </summary>
    string command = StringHelper.DecodeText("MAA=");
    string template = "";
    /// <summary>
    /// Messages gathered during validation and in the branches; this becomes the first part of the
    /// response.
    /// </summary>
    string reply = "";
    /// <summary>
    /// Collects the item index sent back as the second response part. It is built by prepending, so
    /// the newest value comes first, and one path prepends an encoded literal instead.
    /// </summary>
    string ah = "";
    /// <summary>
    /// Third response part: either the totals string built by the cart branches or the rendered
    /// template plus totals from BuildCartList.
    /// </summary>
    string bsq = "";
    string plid = "";
    string xz = "";

    /// <summary>
    /// mc through xt hold the posted item fields for the add action and are URL-encoded before
    /// SaveCartItem stores them. bz, dh, dz, lb and sl start at the encoded default literal rather
    /// than empty.
    /// </summary>
    string mc = "";
    string sx = "";
    string bz = StringHelper.DecodeText("MAA=");
    string dh = StringHelper.DecodeText("MAA=");
    string dz = StringHelper.DecodeText("MAA=");
    string lb = StringHelper.DecodeText("MAA=");
    string sl = StringHelper.DecodeText("MAA=");
    string xt = "";


    /// <summary>
    /// Validates first, then tests command against each action literal in separate ifs. A branch
    /// that resets command therefore stops later branches from matching. The combined response is
    /// written at the end in every case.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        #region 对象解码

        // Request.Form gives null for an absent field, so ToString throws and the catch covers a
        // missing xz or plid. command takes xz only when both reads succeed.
        try
        {
            xz = Request.Form["xz"].ToString();
            plid = Request.Form["plid"].ToString();
            plid = plid.Trim();

            command = xz;
        }
        catch
        {
            command = StringHelper.DecodeText("MAA=");
            // The message is appended, not assigned, so several failures accumulate in reply.
            reply += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA==");
        }

        string referrerDomain = KeyProvider.Referrer();
        // The page URL is URL-decoded before its domain is taken; the referrer value is not.
        string pageDomain = UrlTextCodec.UrlDecodeText(KeyProvider.CurrentUrl());

        // A GetDomain failure is swallowed. If the second call throws, the check below compares a
        // reduced referrer with the raw page URL.
        try
        {
            referrerDomain = ConfigUtils.GetDomain(referrerDomain);
            pageDomain = ConfigUtils.GetDomain(pageDomain);

        }
        catch
        {

        }

        // Refuses the action when the two domains differ as strings. reply gets the reason and the
        // rest of Page_Load still runs with the reset command.
        if (referrerDomain != pageDomain)
        {
            command = StringHelper.DecodeText("MAA=");
            reply += "请求来路与运维授权域名不符！";
        }

        // These action literals need an item index, so each is refused when the trimmed plid is
        // empty. Actions outside this list skip the check.
        if (command == StringHelper.DecodeText("NQA5AA==") || command == StringHelper.DecodeText("MQA=") || command == StringHelper.DecodeText("NQA=") || command == StringHelper.DecodeText("OAA=") || command == StringHelper.DecodeText("OQA=") || command == StringHelper.DecodeText("NgA=") || command == StringHelper.DecodeText("NwA=") || command == StringHelper.DecodeText("MgAwAA==") || command == StringHelper.DecodeText("MgAxAA==") || command == StringHelper.DecodeText("MwAwAA==") || command == StringHelper.DecodeText("MwAxAA==") || command == StringHelper.DecodeText("NAAwAA==") || command == StringHelper.DecodeText("NAAxAA==") || command == StringHelper.DecodeText("NQAxAA==") || command == StringHelper.DecodeText("NQAyAA=="))
        {
            if (plid == "")
            {
                command = StringHelper.DecodeText("MAA=");
                reply += StringHelper.DecodeText("DQAKAPeLSFEJkOligYnNZFxPhHb5W2GMAjA=");
            }

        }

        // Catches a missing xz on its own, since the field default is empty. When the form read
        // failed, both messages end up in reply.
        if (xz == "")
        {
            command = StringHelper.DecodeText("MAA=");
            reply += "指令丢失！";
        }

        #endregion


        // This action only ensures the cart cookies exist and clears idlb, then falls through to
        // the standard response.
        if (command == StringHelper.DecodeText("NQA5ADEA"))
        {

            EnsureCartCookies();

        }


        #region 读取模板

        // Template action: cookies are ensured first, then the mb query-string value, with the
        // encoded literal removed, is rendered by BuildCartList. The result comes back through
        // bsq.
        if (command == StringHelper.DecodeText("NQA5ADIA"))
        {

            EnsureCartCookies();

            // Without mb, command is reset and a message appended, so BuildCartList is not called.
            if (Request.QueryString["mb"] != null)
            {
                template = Request.QueryString["mb"].ToString();
                template = template.Replace(StringHelper.DecodeText("fAA="), "");
                BuildCartList(template);
            }
            else
            {
                command = StringHelper.DecodeText("MAA=");

                reply += StringHelper.DecodeText("DQAKALFiSWsM/z5mOnlwZW5jhHZoAHQAbQBsACpnvotufxZivotufwln74sCMA==");
            }
        }

        #endregion


        // Puts the HTML-encoded item index in front of whatever messages reply already holds.
        if (command == StringHelper.DecodeText("NQAxAA=="))
        {
            reply = HttpUtility.HtmlEncode(plid) + reply + StringHelper.DecodeText("");
        }


        #region 添加购物车
        // Add action: each field is read on its own, so every missing one adds its own message and
        // resets command.
        if (command == StringHelper.DecodeText("NQAyAA=="))
        {


            try
            {
                mc = Request.Form["mc"].ToString();
            }
            catch
            {
                command = StringHelper.DecodeText("MAA=");
                reply += "mc获取失败";
            }



            try
            {
                sx = Request.Form["sx"].ToString();
            }
            catch
            {
                command = StringHelper.DecodeText("MAA=");
                reply += "sx获取失败";
            }




            try
            {
                bz = Request.Form["bz"].ToString();
            }
            catch
            {
                command = StringHelper.DecodeText("MAA=");
                reply += "bz获取失败";
            }


            try
            {
                dh = Request.Form["dh"].ToString();
            }
            catch
            {
                command = StringHelper.DecodeText("MAA=");
                reply += StringHelper.DecodeText("DQAKAHWYYpctTqFsCWe+i25/SQBEAA5OTgBhAG0AZQAvZhwgcwBwAF8AagBnADEAHSCEdmiIVVNDUSB9AjA=");
            }

            try
            {
                dz = Request.Form["dz"].ToString();
            }
            catch
            {
                command = StringHelper.DecodeText("MAA=");
                reply += StringHelper.DecodeText("DQAKAHWYYpctTqFsCWe+i25/SQBEAA5OTgBhAG0AZQAvZhwgcwBwAF8AagBnADIAHSCEdmiIVVNDUSB9AjA=");
            }

            try
            {
                lb = Request.Form["lb"].ToString();
            }
            catch
            {
                command = StringHelper.DecodeText("MAA=");
                reply += "lb获取失败";
            }



            try
            {
                sl = Request.Form["sl"].ToString();
            }
            catch
            {
                command = StringHelper.DecodeText("MAA=");
                reply += "sl获取失败";
            }


            try
            {
                xt = Request.Form[StringHelper.DecodeText("cwBwAF8AeAB0AA==")].ToString();
            }
            catch
            {
                command = StringHelper.DecodeText("MAA=");
                reply += StringHelper.DecodeText("DQAKAHWYYpctTqFsCWe+i25/SQBEAA5OTgBhAG0AZQAvZhwgcwBwAF8AeAB0AB0ghHZoiFVTQ1EgfQIw");
            }




            // Every field is URL-encoded before storage, including those still at their defaults
            // after a failed read. BuildCartList decodes them again when rendering.
            mc = Server.UrlEncode(mc);
            sx = Server.UrlEncode(sx);
            bz = Server.UrlEncode(bz);
            dh = Server.UrlEncode(dh);
            dz = Server.UrlEncode(dz);
            lb = Server.UrlEncode(lb);
            sl = Server.UrlEncode(sl);
            xt = Server.UrlEncode(xt);



            // Re-tests command because any failed read above reset it, and that skips the cookie
            // write.
            if (command == StringHelper.DecodeText("NQAyAA=="))//添加商品购物车
            {


                #region 开始进行cookie添加

                // Writes the posted fields into the next slot before the totals are computed.
                SaveCartItem();

                //获取cookielb购物车参数的所有参数开始
                int qtyb = 0;
                // The counter subkey bounds the slot loop. Convert.ToInt32 gives 0 for null, and a
                // non-numeric value throws into the empty catch, so in both cases qtyb stays 0 and
                // nothing is summed.
                string qtybx = Request.Cookies[StringHelper.DecodeText("QwBqAHMA")][StringHelper.DecodeText("QwBqAHMAMAA=")];


                try
                {
                    qtyb = Convert.ToInt32(qtybx);
                }
                catch
                {
                }
                //获取cookielb购物车参数的所有参数结束

                double shuliang = 0;
                double heji = 0;
                double jinqian = 0;

                // jinqian holds the value for the current item alone, read by plid, while the loop
                // totals every slot.
                jinqian = Convert.ToDouble(GJ_cook.ReadNumber(StringHelper.DecodeText("QwBxAHQAeQA="), plid));

                // Walks slots 0 to qtyb-1. A slot counts only when its idlb subkey is neither
                // empty nor null. Example: qtyb 3 with slot 1 empty sums slots 0 and 2 only.
                for (int i = 0; i < qtyb; i++)
                {
                    if (Request.Cookies["idlb"]["idlb" + i] != "" & Request.Cookies["idlb"]["idlb" + i] != null)
                    {
                        shuliang += Convert.ToDouble(GJ_cook.ReadNumber(StringHelper.DecodeText("QwBxAHQAeQA="), i.ToString()));
                        heji += Convert.ToDouble(GJ_cook.ReadNumber(StringHelper.DecodeText("Qwk4aHIAawB5AA=="), i.ToString()));
                    }

                }

                // Puts the item index in front of ah, followed by the encoded separator.
                ah = plid + StringHelper.DecodeText("fAA=") + ah;
                // bsq is the quantity total, the second total and the current item's value joined
                // by the encoded separator. string.Concat formats each double with its default
                // ToString.
                object[] objArray = new object[5];
                objArray[0] = shuliang;
                objArray[1] = StringHelper.DecodeText("fAA=");
                objArray[2] = heji;
                objArray[3] = StringHelper.DecodeText("fAA=");
                objArray[4] = jinqian;
                bsq = string.Concat(objArray);
                #endregion



                // Overwrites reply, dropping earlier messages, and shows sx decoded from its URL
                // form and HTML-encoded.
                reply = StringHelper.DecodeText("EGKfUgZcHCA=") + HttpUtility.HtmlEncode(UrlTextCodec.UrlDecodeText(sx)) + StringHelper.DecodeText("");
                reply += StringHelper.DecodeText("DQAKADwAYgByAC8APgBJexpPAJeBiQZcLY1pcmaPLU6EdkZVwVTQY6RODP+5Zf2AjFsQYqhghHZGVcFUhHaiiy2NAjA=");

            }





        }
        #endregion


        #region 删除单条指定购物车商品

        // Delete action: removes the plid-suffixed subkey from eight field cookies and steps
        // another counter with 0, the argument the decrease path also uses. The slot-count subkey
        // read below is not lowered here.
        if (command == StringHelper.DecodeText("NQAzAA=="))
        {
            GJ_cook.RemoveValue(StringHelper.DecodeText("QwBqAHMA"), StringHelper.DecodeText("QwBqAHMAMAA=") + plid);
            GJ_cook.RemoveValue(StringHelper.DecodeText("QwBtAGMA"), StringHelper.DecodeText("QwBtAGMA") + plid);
            GJ_cook.RemoveValue(StringHelper.DecodeText("QwBqAGYA"), StringHelper.DecodeText("QwBqAGYA") + plid);
            GJ_cook.RemoveValue(StringHelper.DecodeText("Qwk4dABuAA=="), StringHelper.DecodeText("Qwk4dABuAA==") + plid);
            GJ_cook.RemoveValue(StringHelper.DecodeText("QwBnAHEA"), StringHelper.DecodeText("QwBnAHEA") + plid);
            GJ_cook.RemoveValue(StringHelper.DecodeText("QwBkAGQA"), StringHelper.DecodeText("QwBkAGQA") + plid);
            GJ_cook.RemoveValue(StringHelper.DecodeText("QwBxAHQAeQA="), StringHelper.DecodeText("QwBxAHQAeQA=") + plid);
            GJ_cook.RemoveValue(StringHelper.DecodeText("QwB4AHQA"), StringHelper.DecodeText("QwB4AHQA") + plid);
            GJ_cook.StepCounter(StringHelper.DecodeText("Qwk5AGoAbQA="), StringHelper.DecodeText("Qwk5AGoAbQA="), 0);

            // Same totals recomputation as the add path. It is repeated inline in each branch, so
            // a change to the totals format must be made in every copy.
            int qtyb = 0;
            string qtybx = Request.Cookies[StringHelper.DecodeText("QwBqAHMA")][StringHelper.DecodeText("QwBqAHMAMAA=")];
            try
            {
                qtyb = Convert.ToInt32(qtybx);
            }
            catch
            {
            }

            double shuliang = 0;
            double heji = 0;
            double jinqian = 0;

            jinqian = Convert.ToDouble(GJ_cook.ReadNumber(StringHelper.DecodeText("QwBxAHQAeQA="), plid));

            for (int i = 0; i < qtyb; i++)
            {
                if (Request.Cookies["idlb"]["idlb" + i] != "" & Request.Cookies["idlb"]["idlb" + i] != null)
                {
                    shuliang += Convert.ToDouble(GJ_cook.ReadNumber(StringHelper.DecodeText("QwBxAHQAeQA="), i.ToString()));
                    heji += Convert.ToDouble(GJ_cook.ReadNumber(StringHelper.DecodeText("Qwk4aHIAawB5AA=="), i.ToString()));
                }
            }

            // Appends the HTML-encoded index and a confirmation literal after any earlier
            // messages.
            reply = reply + HttpUtility.HtmlEncode(plid) + StringHelper.DecodeText("8l0QYp9SIFJklgIwDQAKAA==");
            ah = plid + StringHelper.DecodeText("fAA=") + ah;
            object[] objArray = new object[5];
            objArray[0] = shuliang;
            objArray[1] = StringHelper.DecodeText("fAA=");
            objArray[2] = heji;
            objArray[3] = StringHelper.DecodeText("fAA=");
            objArray[4] = jinqian;
            bsq = string.Concat(objArray);
        }

        #endregion


        #region 数量减少
        if (command == StringHelper.DecodeText("NQA0AA=="))
        {
            // qty keeps 1 only if conversion throws, while a missing subkey converts to 0. Either
            // way, a value of 1 or less blocks the decrement below.
            int qty = 1;

            // Current quantity of the plid slot, taken from its idlb subkey.
            string qtyx = Request.Cookies["idlb"]["idlb" + plid];

            #region 检测数量

            try
            {
                qty = Convert.ToInt32(qtyx);
            }
            catch
            {
            }


            #endregion


            // Refuses to go below one: nothing is changed, a message is added, and ah gets an
            // encoded prefix instead of the index.
            if (qty <= 1)
            {
                reply += "商品已在外卖！";


                ah = StringHelper.DecodeText("MAB8AA==") + ah;
            }
            else
            {
                // Steps the plid quantity with argument 0, as on the delete path, then rebuilds
                // the totals like the other branches.
                GJ_cook.StepCounter("idlb", "idlb" + plid, 0);

                //获取cookielb购物车参数的所有参数开始
                int qtyb = 0;
                string qtybx = Request.Cookies[StringHelper.DecodeText("QwBqAHMA")][StringHelper.DecodeText("QwBqAHMAMAA=")];


                try
                {
                    qtyb = Convert.ToInt32(qtybx);
                }
                catch
                {
                }
                //获取cookielb购物车参数的所有参数结束

                double shuliang = 0;
                double heji = 0;
                double jinqian = 0;


                jinqian = Convert.ToDouble(GJ_cook.ReadNumber(StringHelper.DecodeText("QwBxAHQAeQA="), plid));


                for (int i = 0; i < qtyb; i++)
                {
                    if (Request.Cookies["idlb"]["idlb" + i] != "" & Request.Cookies["idlb"]["idlb" + i] != null)
                    {
                        shuliang += Convert.ToDouble(GJ_cook.ReadNumber(StringHelper.DecodeText("QwBxAHQAeQA="), i.ToString()));
                        heji += Convert.ToDouble(GJ_cook.ReadNumber(StringHelper.DecodeText("Qwk4aHIAawB5AA=="), i.ToString()));
                    }


                }

                ah = plid + StringHelper.DecodeText("fAA=") + ah;
                object[] objArray1 = new object[5];
                objArray1[0] = shuliang;
                objArray1[1] = StringHelper.DecodeText("fAA=");
                objArray1[2] = heji;
                objArray1[3] = StringHelper.DecodeText("fAA=");
                objArray1[4] = jinqian;
                bsq = string.Concat(objArray1);
            }
        }
        #endregion

        #region 数量增加
        if (command == StringHelper.DecodeText("NQA1AA=="))
        {
            // Increase action: steps the plid's idlb quantity with 1, with no upper limit checked,
            // then rebuilds the totals.
            GJ_cook.StepCounter("idlb", "idlb" + plid, 1);


            //获取cookielb购物车参数的所有参数开始
            int qtyb = 0;
            string qtybx = Request.Cookies[StringHelper.DecodeText("QwBqAHMA")][StringHelper.DecodeText("QwBqAHMAMAA=")];
            try
            {
                qtyb = Convert.ToInt32(qtybx);
            }
            catch
            {
            }
            //获取cookielb购物车参数的所有参数结束

            double shuliang = 0;
            double heji = 0;
            double jinqian = 0;



            jinqian = Convert.ToDouble(GJ_cook.ReadNumber(StringHelper.DecodeText("QwBxAHQAeQA="), plid));


            for (int i = 0; i < qtyb; i++)
            {
                if (Request.Cookies["idlb"]["idlb" + i] != "" & Request.Cookies["idlb"]["idlb" + i] != null)
                {
                    shuliang += Convert.ToDouble(GJ_cook.ReadNumber(StringHelper.DecodeText("QwBxAHQAeQA="), i.ToString()));
                    heji += Convert.ToDouble(GJ_cook.ReadNumber(StringHelper.DecodeText("Qwk4aHIAawB5AA=="), i.ToString()));
                }
            }

            ah = plid + StringHelper.DecodeText("fAA=") + ah;
            object[] objArray2 = new object[5];
            objArray2[0] = shuliang;
            objArray2[1] = StringHelper.DecodeText("fAA=");
            objArray2[2] = heji;
            objArray2[3] = StringHelper.DecodeText("fAA=");
            objArray2[4] = jinqian;
            bsq = string.Concat(objArray2);
        }
        #endregion

        #region 清空购物车
        if (command == StringHelper.DecodeText("NQA2AA=="))
        {
            // Clear action: asks GJ_cook to clear ten cookies, idlb and from among them, then
            // appends a confirmation literal.
            GJ_cook.ClearCookie("idlb");
            GJ_cook.ClearCookie(StringHelper.DecodeText("QwBqAHMA"));
            GJ_cook.ClearCookie(StringHelper.DecodeText("Qwk2AGkAcAA="));
            GJ_cook.ClearCookie(StringHelper.DecodeText("QwBtAGMA"));
            GJ_cook.ClearCookie(StringHelper.DecodeText("QwBqAGYA"));
            GJ_cook.ClearCookie("from");
            GJ_cook.ClearCookie(StringHelper.DecodeText("Qwk5AGoAcABqALJbGQBpC4xpcmaP"));
            GJ_cook.ClearCookie(StringHelper.DecodeText("Qwk5AGoAbQA="));
            GJ_cook.ClearCookie(StringHelper.DecodeText("QwBxAHQAeQA="));
            GJ_cook.ClearCookie(StringHelper.DecodeText("QwB4AHQA"));


            reply += StringHelper.DecodeText("8l0QYp9SBW56ei2NaXJmjwIwDQAKAA==");
        }



        #endregion

        #region 删除下架商品
        if (command == StringHelper.DecodeText("NQA3AA=="))
        {
            // Only one cookie is cleared here; idlb and the other field cookies stay as they were.
            GJ_cook.ClearCookie(StringHelper.DecodeText("QwBqAHMA"));


            reply += "下架商品已删除！";
        }
        #endregion


        #region 最终返回

        // Trim strips whitespace only. Swapping the separator for the second literal, trimming and
        // swapping back removes separators left at either end of ah whenever that literal is
        // whitespace, while inner separators survive.
        ah = ah.Replace(StringHelper.DecodeText("fAA="), StringHelper.DecodeText("IAA="));
        ah = ah.Trim();
        ah = ah.Replace(StringHelper.DecodeText("IAA="), StringHelper.DecodeText("fAA="));

        // The response is reply, ah, command and bsq joined by an encoded delimiter. ah and
        // command are HTML-encoded here, but reply and bsq go out as built, so the client must
        // split on that delimiter in this order.
        string[] fs = new string[7];
        fs[0] = reply;
        fs[1] = StringHelper.DecodeText("PQA9AA==");
        fs[2] = HttpUtility.HtmlEncode(ah);
        fs[3] = StringHelper.DecodeText("PQA9AA==");
        fs[4] = HttpUtility.HtmlEncode(command);
        fs[5] = StringHelper.DecodeText("PQA9AA==");
        fs[6] = bsq;
        reply = string.Concat(fs);


        // Written on every request, refused ones included.
        Response.Write(reply);

        #endregion
    }






    #region 进货列表
    /// <summary>
    /// Asks GJ_cook to create each cart cookie the request lacks, then clears idlb. It is called by
    /// the cookie-setup action and before template rendering.
    /// </summary>
    void EnsureCartCookies()
    {

        #region cookie判断

        if (Request.Cookies[StringHelper.DecodeText("Qwk4axQAeQA=")] == null)
            GJ_cook.EnsureCookie(StringHelper.DecodeText("Qwk4axQAeQA="));



        if (Request.Cookies[StringHelper.DecodeText("QwBqAHMA")] == null)
            GJ_cook.EnsureCookie(StringHelper.DecodeText("QwBqAHMA"));



        if (Request.Cookies["Cjs"] == null)
            GJ_cook.EnsureCookie("Cjs");


        if (Request.Cookies[StringHelper.DecodeText("QwBtAGMA")] == null)
            GJ_cook.EnsureCookie(StringHelper.DecodeText("QwBtAGMA"));

        if (Request.Cookies[StringHelper.DecodeText("QwBqAGYA")] == null)
            GJ_cook.EnsureCookie(StringHelper.DecodeText("QwBqAGYA"));


        if (Request.Cookies["from"] == null)
            GJ_cook.EnsureCookie("from");

        if (Request.Cookies[StringHelper.DecodeText("QwBxAHQAeQA=")] == null)
            GJ_cook.EnsureCookie(StringHelper.DecodeText("QwBxAHQAeQA="));


        if (Request.Cookies[StringHelper.DecodeText("Qwk5AGoAcABqALJbGQBpC4xpcmaP")] == null)
            GJ_cook.EnsureCookie(StringHelper.DecodeText("Qwk5AGoAcABqALJbGQBpC4xpcmaP"));


        if (Request.Cookies[StringHelper.DecodeText("Qwk5AGoAbQA=")] == null)
            GJ_cook.EnsureCookie(StringHelper.DecodeText("Qwk5AGoAbQA="));


        if (Request.Cookies[StringHelper.DecodeText("QwB4AHQA")] == null)
            GJ_cook.EnsureCookie(StringHelper.DecodeText("QwB4AHQA"));

        if (Request.Cookies[StringHelper.DecodeText("QwBkAGQA")] == null)
            GJ_cook.EnsureCookie(StringHelper.DecodeText("QwBkAGQA"));

        if (Request.Cookies[StringHelper.DecodeText("QwBkAHMA")] == null)
            GJ_cook.EnsureCookie(StringHelper.DecodeText("QwBkAHMA"));


        // idlb is cleared unconditionally, unlike the cookies above, which are only created when
        // absent.
        GJ_cook.ClearCookie("idlb");

        #endregion

    }
    #endregion



    #region 添加或修改某个购物车的参数
    /// <summary>
    /// 添加或修改某个购物车的参数
    /// </summary>
    void SaveCartItem()
    {
        // Reads the current slot counter. itemIndex keeps its default literal if the cookie is
        // missing, because indexing a null cookie throws into the empty catch.
        string itemIndex = StringHelper.DecodeText("MAA=");

        try
        {
            itemIndex = Request.Cookies[StringHelper.DecodeText("QwBqAHMA")][StringHelper.DecodeText("QwBqAHMAMAA=")];

        }
        catch
        {

        }


        #region 保存历史cookie
        // Both counters are stepped after the read, so the slot written below uses the count seen
        // before this call. For example, a counter of 3 stores the item under index 3.
        GJ_cook.StepCounter(StringHelper.DecodeText("QwBqAHMA"), StringHelper.DecodeText("QwBqAHMAMAA="), 1);
        GJ_cook.StepCounter(StringHelper.DecodeText("Qwk5AGoAbQA="), StringHelper.DecodeText("Qwk5AGoAbQA="), 1);

        // When the index still equals the default literal, the fields go through ChangeValue;
        // otherwise they go through AddValue. Either way eight cookies get subkeys suffixed by
        // itemIndex.
        if (itemIndex == StringHelper.DecodeText("MAA="))
        {
            GJ_cook.ChangeValue(StringHelper.DecodeText("QwBqAHMA"), StringHelper.DecodeText("QwBqAHMAMAA=") + itemIndex, mc);
            GJ_cook.ChangeValue(StringHelper.DecodeText("QwBtAGMA"), StringHelper.DecodeText("QwBtAGMA") + itemIndex, sx);
            GJ_cook.ChangeValue(StringHelper.DecodeText("QwBqAGYA"), StringHelper.DecodeText("QwBqAGYA") + itemIndex, bz);
            GJ_cook.ChangeValue(StringHelper.DecodeText("Qwk4dABuAA=="), StringHelper.DecodeText("Qwk4dABuAA==") + itemIndex, dh);
            GJ_cook.ChangeValue(StringHelper.DecodeText("QwBnAHEA"), StringHelper.DecodeText("QwBnAHEA") + itemIndex, dz);
            GJ_cook.ChangeValue(StringHelper.DecodeText("QwBkAGQA"), StringHelper.DecodeText("QwBkAGQA") + itemIndex, lb);
            GJ_cook.ChangeValue(StringHelper.DecodeText("QwBxAHQAeQA="), StringHelper.DecodeText("QwBxAHQAeQA=") + itemIndex, sl);
            GJ_cook.ChangeValue(StringHelper.DecodeText("QwB4AHQA"), StringHelper.DecodeText("QwB4AHQA") + itemIndex, xt);
        }
        else
        {
            GJ_cook.AddValue(StringHelper.DecodeText("QwBqAHMA"), StringHelper.DecodeText("QwBqAHMAMAA=") + itemIndex, mc);
            GJ_cook.AddValue(StringHelper.DecodeText("QwBtAGMA"), StringHelper.DecodeText("QwBtAGMA") + itemIndex, sx);
            GJ_cook.AddValue(StringHelper.DecodeText("QwBqAGYA"), StringHelper.DecodeText("QwBqAGYA") + itemIndex, bz);
            GJ_cook.AddValue(StringHelper.DecodeText("Qwk4dABuAA=="), StringHelper.DecodeText("Qwk4dABuAA==") + itemIndex, dh);
            GJ_cook.AddValue(StringHelper.DecodeText("QwBnAHEA"), StringHelper.DecodeText("QwBnAHEA") + itemIndex, dz);
            GJ_cook.AddValue(StringHelper.DecodeText("QwBkAGQA"), StringHelper.DecodeText("QwBkAGQA") + itemIndex, lb);
            GJ_cook.AddValue(StringHelper.DecodeText("QwBxAHQAeQA="), StringHelper.DecodeText("QwBxAHQAeQA=") + itemIndex, sl);
            GJ_cook.AddValue(StringHelper.DecodeText("QwB4AHQA"), StringHelper.DecodeText("QwB4AHQA") + itemIndex, xt);
        }
        #endregion

    }
    #endregion
    #region 按模板生成购物车列表
    /// <summary>
    /// 按模板生成购物车列表
    /// </summary>
    /// <param name="mb">模板</param>
    void BuildCartList(string mb)
    {
        #region 获取参数

        // ks1 becomes the row template and gs1 the whole fragment it came from, so that fragment
        // in mb can later be replaced by the rendered rows.
        string ks1 = "";
        string gs1 = "";

        try
        {
            // Takes the text between the fixed start marker and an encoded end marker and keeps
            // what precedes the first '~'. It then drops 4 leading and 5 trailing characters: a
            // 20-character fragment gives Substring(4, 11). A fragment shorter than 9 characters
            // throws there, leaving ks1 and gs1 as the uncut fragment. A Between failure leaves
            // both empty.
            ks1 = HtmlBuilder.Between(mb, "wfdkdd2211", StringHelper.DecodeText("KAAvAGcAdwApAA=="));


            char[] sjdaw = { '~' };
            ks1 = ks1.Split(sjdaw)[0];
            gs1 = ks1;
            int ydawd = ks1.Length;
            ks1 = ks1.Substring(4, ydawd - 9);
        }
        catch
        {

        }


        ks1 = ks1.Replace(StringHelper.DecodeText("fAA="), "");

        #endregion

        #region 判断数据

        // ad starts at the literal that allows row rendering. Each missing cookie overwrites it
        // with its own code, so the last missing one checked wins, and any miss switches to the
        // blank-row branch.
        string ad = StringHelper.DecodeText("MQA=");

        string list = "";


        if (Request.Cookies[StringHelper.DecodeText("QwBqAHMA")] == null)
            ad = StringHelper.DecodeText("MAAxAA==");


        if (Request.Cookies[StringHelper.DecodeText("Qwk4eAB0AA==")] == null)
            ad = StringHelper.DecodeText("MAAyAA==");


        if (Request.Cookies[StringHelper.DecodeText("QwBtAGMA")] == null)
            ad = StringHelper.DecodeText("MAAzAA==");


        if (Request.Cookies[StringHelper.DecodeText("QwBqAGYA")] == null)
            ad = StringHelper.DecodeText("MAA0AA==");


        if (Request.Cookies[StringHelper.DecodeText("Qwk4dABuAA==")] == null)
            ad = StringHelper.DecodeText("MAA1AA==");


        if (Request.Cookies[StringHelper.DecodeText("QwBnAHEA")] == null)
            ad = StringHelper.DecodeText("MAA2AA==");


        if (Request.Cookies[StringHelper.DecodeText("QwBxAHQAeQA=")] == null)
            ad = StringHelper.DecodeText("MAA3AA==");


        if (Request.Cookies[StringHelper.DecodeText("QwBkAGQA")] == null)
            ad = StringHelper.DecodeText("MAA4AA==");


        if (Request.Cookies[StringHelper.DecodeText("QwB4AHQA")] == null)
            ad = StringHelper.DecodeText("MAA5AA==");

        #endregion


        // shuliang sums quantities, jinqian sums row amounts, and tiaoshu counts rendered rows.
        double shuliang = 0;
        double jinqian = 0;
        int tiaoshu = 0;
        string hang;


        if (ad == StringHelper.DecodeText("MQA="))
        {
            int ji = 0;

            try
            {
                // Slot count from the counter subkey; it stays 0 if conversion throws, so no rows
                // render.
                ji = Convert.ToInt32(Request.Cookies[StringHelper.DecodeText("QwBqAHMA")][StringHelper.DecodeText("QwBqAHMAMAA=")]);

            }
            catch
            {

            }

            // Per-row values start at an encoded filler and are overwritten for each rendered
            // slot.
            string jine = StringHelper.DecodeText("MAA=");
            string xuhao = StringHelper.DecodeText("LAA=");
            string zd1 = StringHelper.DecodeText("LAA=");
            string zd2 = StringHelper.DecodeText("LAA=");
            string zd3 = StringHelper.DecodeText("LAA=");
            string zd4 = StringHelper.DecodeText("LAA=");
            string zd5 = StringHelper.DecodeText("LAA=");
            string zd6 = StringHelper.DecodeText("LAA=");
            string zd7 = StringHelper.DecodeText("LAA=");
            string zd8 = StringHelper.DecodeText("LAA=");
            string zd9 = StringHelper.DecodeText("LAA=");
            string zd10 = StringHelper.DecodeText("LAA=");


            // Walks slots from the highest index down, so the newest item is listed first and
            // numbered 1. Example: ji 3 with slot 1 empty renders slot 2 as row 1 and slot 0 as
            // row 2, ending with tiaoshu 2.
            for (int i = ji - 1; i >= 0; i--)
            {
                #region 访问内存对象
                hang = "";
                // An empty or missing idlb subkey leaves hang empty, so that slot adds nothing to
                // list.
                if (Request.Cookies["idlb"]["idlb" + i] != "" & Request.Cookies["idlb"]["idlb" + i] != null)
                {
                    hang = ks1;


                    tiaoshu += 1;
                    jine = GJ_cook.ReadNumber(StringHelper.DecodeText("QwBkAGQA"), i.ToString());
                    shuliang += Convert.ToDouble(GJ_cook.ReadNumber(StringHelper.DecodeText("QwBxAHQAeQA="), i.ToString()));
                    jinqian += Convert.ToDouble(jine);
                    xuhao = tiaoshu.ToString();
                    // Each stored field is URL-decoded back from the form SaveCartItem wrote it
                    // in.
                    zd1 = UrlTextCodec.UrlDecodeText(Request.Cookies[StringHelper.DecodeText("QwBkAHMA")][StringHelper.DecodeText("QwBkAHMA") + i]);
                    zd2 = UrlTextCodec.UrlDecodeText(Request.Cookies[StringHelper.DecodeText("QwB4AHQA")][StringHelper.DecodeText("QwB4AHQA") + i]);
                    zd3 = UrlTextCodec.UrlDecodeText(Request.Cookies[StringHelper.DecodeText("QwBtAGMA")][StringHelper.DecodeText("QwBtAGMA") + i]);
                    zd4 = UrlTextCodec.UrlDecodeText(Request.Cookies[StringHelper.DecodeText("QwBqAGYA")][StringHelper.DecodeText("QwBqAGYA") + i]);
                    zd5 = UrlTextCodec.UrlDecodeText(Request.Cookies[StringHelper.DecodeText("Qwk4eAB0AA==")][StringHelper.DecodeText("Qwk4eAB0AA==") + i]);
                    zd6 = UrlTextCodec.UrlDecodeText(Request.Cookies[StringHelper.DecodeText("QwBxAHQAeQA=")][StringHelper.DecodeText("QwBxAHQAeQA=") + i]);
                    zd7 = UrlTextCodec.UrlDecodeText(Request.Cookies[StringHelper.DecodeText("Qwk4dABuAA==")][StringHelper.DecodeText("Qwk4dABuAA==") + i]);
                    zd8 = UrlTextCodec.UrlDecodeText(Request.Cookies[StringHelper.DecodeText("QwBnAHEA")][StringHelper.DecodeText("QwBnAHEA") + i]);
                    // zd9 and zd10 place the slot index inside fixed literal text, so the inserted
                    // markup carries this slot's number.
                    zd9 = "idlb" + i.ToString() + StringHelper.DecodeText("JwApADsAIgA+AM9RMQA8AC8AYQA+AA==");
                    zd10 = StringHelper.DecodeText("QwBxAHQAeQA2") + i.ToString() + StringHelper.DecodeText("fQApADsAIgA+AM9R");



                    // Fills the row placeholders. The serial placeholder gets the row number
                    // rather than the slot index, while another placeholder gets text built from
                    // the slot index.
                    hang = hang.Replace("Cjs☆ASP_LINE☆Cjs", xuhao);
                    hang = hang.Replace(StringHelper.DecodeText("WwAhAHMAcABfAGIAaAAhAF0A"), zd1);
                    hang = hang.Replace(StringHelper.DecodeText("WwAhAHMAcABfAHQAcAAhAF0A"), zd2);
                    hang = hang.Replace(StringHelper.DecodeText("WwAhAHMAcABfAG0AYwAhAF0A"), zd3);
                    hang = hang.Replace(StringHelper.DecodeText("Pjk3eQBqAHAAIV0="), zd4);
                    hang = hang.Replace(StringHelper.DecodeText("Cjk4dABuAF0="), zd5);
                    hang = hang.Replace(StringHelper.DecodeText("C0Y5OQBqAHAAIV0="), zd6);
                    hang = hang.Replace(StringHelper.DecodeText("Qhk5OQBqAHAAIV0="), zd7);
                    hang = hang.Replace(StringHelper.DecodeText("WwAhAHMAcABfAHMAbAAhAF0A"), zd8);
                    hang = hang.Replace(StringHelper.DecodeText("WwAhAHMAcABfAGoAMAAhAF0A"), zd9);
                    hang = hang.Replace(StringHelper.DecodeText("WwAhAHMAcABfAGoAMQAhAF0A"), zd10);
                    hang = hang.Replace(StringHelper.DecodeText("WwAhAHMAcABfAHMAYwAhAF0A"), "Cjs" + i + "☆ASP_LINE☆ASP_");
                    hang = hang.Replace(StringHelper.DecodeText("WwAhAHMAcABfAGQAcAB6AGoAIQBdAA=="), jine);
                }
                #endregion
                list += hang;
            }

            // Records the rendered row count through ChangeValue.
            GJ_cook.ChangeValue(StringHelper.DecodeText(""), StringHelper.DecodeText(""), tiaoshu.ToString());

        }
        else
        {
            #region 访问内存对象
            // When any cookie is missing, one row is emitted with its placeholders blanked, and
            // the totals stay 0.
            hang = ks1;
            hang = hang.Replace("Cjs☆ASP_LINE☆Cjs", "");
            hang = hang.Replace(StringHelper.DecodeText("WwAhAHMAcABfAGIAaAAhAF0A"), "");
            hang = hang.Replace(StringHelper.DecodeText("WwAhAHMAcABfAHQAcAAhAF0A"), "");
            hang = hang.Replace(StringHelper.DecodeText("WwAhAHMAcABfAG0AYwAhAF0A"), "");
            hang = hang.Replace(StringHelper.DecodeText("Pjk3eQBqAHAAIV0="), "");
            hang = hang.Replace(StringHelper.DecodeText("Cjk4dABuAF0="), "");
            hang = hang.Replace(StringHelper.DecodeText("C0Y5OQBqAHAAIV0="), "");
            hang = hang.Replace(StringHelper.DecodeText("WwAhAHMAcABfAHMAbAAhAF0A"), "");
            hang = hang.Replace(StringHelper.DecodeText("WwAhAHMAcABfAHMAYwAhAF0A"), "");
            hang = hang.Replace(StringHelper.DecodeText("Qhk5OQBqAHAAIV0="), "");
            hang = hang.Replace(StringHelper.DecodeText("WwAhAC0AIQBdAA=="), "");
            #endregion
            list += hang;
        }

        #region 替换关键词

        // Replaces the template fragment with the rendered rows and fills the two total
        // placeholders. An empty gs1 makes string.Replace throw ArgumentException; the catch
        // swallows it, and the totals are not filled either.
        try
        {
            mb = mb.Replace(gs1, list);
            mb = mb.Replace(StringHelper.DecodeText("Cjk3YwBxAHQAeQAhAF0A"), shuliang.ToString());
            mb = mb.Replace(StringHelper.DecodeText("WwAhAHMAcABfAHoAagBnACEAXQA="), jinqian.ToString());
        }
        catch
        {
        }

        #endregion



        // bsq is the filled template followed by the quantity total, amount total and row count,
        // each after the encoded separator. Page_Load sends it as the last response part.
        bsq = mb;
        bsq = bsq + StringHelper.DecodeText("fAA=") + shuliang.ToString() + StringHelper.DecodeText("fAA=") + jinqian.ToString() + StringHelper.DecodeText("fAA=") + tiaoshu.ToString();

    }
    #endregion
}
