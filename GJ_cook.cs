using System;
using System.Collections.Specialized;
using System.Web;

/// <summary>
/// 购物车 Cookie：每个 Cookie 存一组 键=值
/// </summary>
public class GJ_cook : IHttpModule
{
    // Cookie 的名、键与值中的 = & ; 等不能直接出现在 Cookie 头中：转义后写入，请求开始时还原
    static string cm(string name) { return Uri.EscapeDataString(name); }

    /// <summary>请求开始时把转义的 Cookie 还原到 Request.Cookies，页面直接读 Request.Cookies[名][键]</summary>
    public void Init(HttpApplication app)
    {
        app.BeginRequest += delegate
        {
            HttpCookieCollection r = HttpContext.Current.Request.Cookies;
            foreach (string n in r.AllKeys)
            {
                if ((n + r[n].Value).IndexOf('%') < 0) continue;
                HttpCookie k = new HttpCookie(Uri.UnescapeDataString(n));
                k.Values.Add(HttpUtility.ParseQueryString(r[n].Value));
                r.Remove(n);
                r.Set(k);
            }
        };
    }

    public void Dispose() { }

    static NameValueCollection dq(string name)
    {
        HttpContext c = HttpContext.Current;
        NameValueCollection v = c.Items["GJ_cook:" + name] as NameValueCollection;
        if (v == null)
        {
            HttpCookie k = c.Request.Cookies[name];
            v = new NameValueCollection();
            if (k != null && k.HasKeys) v.Add(k.Values);
            c.Items["GJ_cook:" + name] = v;
        }
        return v;
    }

    static void xr(string name, NameValueCollection v)
    {
        HttpCookie k = new HttpCookie(cm(name)), r = new HttpCookie(name);
        foreach (string key in v)
        {
            k.Values[cm(key)] = cm(v[key] ?? "");
            r.Values[key] = v[key];
        }
        k.Expires = DateTime.Now.AddDays(30);
        HttpContext.Current.Response.Cookies.Set(k);
        // 本次请求中页面直接读 Request.Cookies[名][键]
        HttpContext.Current.Request.Cookies.Set(r);
    }

    /// <summary>Cookie 不存在时建立</summary>
    public static void cookiedy(string name)
    {
        if (HttpContext.Current.Request.Cookies[name] == null) xr(name, dq(name));
    }

    public static void cookieadd(string name, string key, string value)
    {
        NameValueCollection v = dq(name);
        v[key] = value;
        xr(name, v);
    }

    public static void cookiemod(string name, string key, string value)
    {
        cookieadd(name, key, value);
    }

    public static void cookiedel(string name, string key)
    {
        NameValueCollection v = dq(name);
        v.Remove(key);
        xr(name, v);
    }

    /// <summary>清空整个 Cookie</summary>
    public static void cookiedel2(string name)
    {
        NameValueCollection v = dq(name);
        v.Clear();
        xr(name, v);
    }

    /// <summary>计数器：1 加一，0 减一</summary>
    public static void jsq(string name, string key, int lx)
    {
        int n = 0;
        int.TryParse(dq(name)[key], out n);
        n = lx == 1 ? n + 1 : Math.Max(0, n - 1);
        cookieadd(name, key, n.ToString());
    }

    /// <summary>第 i 项的数值</summary>
    public static string getdj_all(string name, string i)
    {
        double d;
        string s = dq(name)[name + i];
        return double.TryParse(s, out d) ? s : "0";
    }
}
