/*
 * Signs a member in by finding the member's file, comparing the mm attribute of its user element
 * with GJ_Helper.md5 of the password, and only on a match storing the member in the session and a
 * cookie. KeyProvider returns the request referrer, or empty text when there is none, and the
 * URL-encoded current URL.
 */
using System;
using System.Web;
using FileStore;
using GjService;

/// <summary>
/// 会员登录验证
/// </summary>
public class CredentialChecker
{
    /// <summary>
    /// 1 登录成功，2 管理员登录成功，3 密码错误，4 帐号不存在
    /// </summary>
    public static string SignIn(string member, string password)
    {
        string file = GJ_Helper.MemberFile(member);
        if (file == "") return StringHelper.DecodeText("NAA=");
        if (ConfigUtils.ReadXmlValue(file, "user", "mm") != GJ_Helper.md5(password)) return StringHelper.DecodeText("MwA=");
        HttpContext.Current.Session["gj_yh"] = member;
        // 退出登录时 inc_mzlc 清空此 Cookie
        GJ_cook.AddValue(StringHelper.DecodeText("QwBvAG8AawBiAA=="), "yh", member);
        int level = 0;
        // A missing or non-numeric level leaves level at 0, so only a level of 60 or more picks
        // the first of the two codes.
        int.TryParse(ConfigUtils.ReadXmlValue(file, "user", "dj"), out level);
        return level >= 60 ? StringHelper.DecodeText("MgA=") : StringHelper.DecodeText("MQA=");
    }
}

/// <summary>
/// 来路与本站地址
/// </summary>
public class KeyProvider
{
    public static string Referrer()
    {
        Uri referrer = HttpContext.Current.Request.UrlReferrer;
        return referrer == null ? "" : referrer.ToString();
    }

    public static string CurrentUrl()
    {
        return UrlTextCodec.UrlEncodeText(HttpContext.Current.Request.Url.ToString());
    }
}
