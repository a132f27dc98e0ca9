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
    public static string dl(string yh, string mm)
    {
        string wj = GJ_Helper.yhwj(yh);
        if (wj == "") return StringHelper.DecodeText("NAA=");
        if (ConfigUtils.ReadXmlValue(wj, "user", "mm") != GJ_Helper.md5(mm)) return StringHelper.DecodeText("MwA=");
        HttpContext.Current.Session["gj_yh"] = yh;
        // 退出登录时 inc_mzlc 清空此 Cookie
        GJ_cook.cookieadd(StringHelper.DecodeText("QwBvAG8AawBiAA=="), "yh", yh);
        int dj = 0;
        int.TryParse(ConfigUtils.ReadXmlValue(wj, "user", "dj"), out dj);
        return dj >= 60 ? StringHelper.DecodeText("MgA=") : StringHelper.DecodeText("MQA=");
    }
}

/// <summary>
/// 来路与本站地址
/// </summary>
public class KeyProvider
{
    public static string getll()
    {
        Uri ll = HttpContext.Current.Request.UrlReferrer;
        return ll == null ? "" : ll.ToString();
    }

    public static string getym()
    {
        return UrlTextCodec.UrlEncodeText(HttpContext.Current.Request.Url.ToString());
    }
}
