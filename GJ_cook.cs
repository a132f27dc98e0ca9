/*
 * Stores small key/value sets in browser cookies, escaping names, keys and values on the way out
 * and restoring them when each request starts. As an HTTP module, Init hooks BeginRequest so pages
 * can read Request.Cookies[name][key] as usual. The static helpers all go through Read, which
 * caches one NameValueCollection per cookie name in HttpContext.Items. The helpers that change
 * values then call Write, which sends the escaped cookie and puts an unescaped copy back into
 * Request.Cookies. The cached collection is the same object that gets edited and written, so
 * several changes in one request build on each other.
 */
using System;
using System.Collections.Specialized;
using System.Web;

/// <summary>
/// 购物车 Cookie：每个 Cookie 存一组 键=值
/// </summary>
public class GJ_cook : IHttpModule
{
    // Cookie 的名、键与值中的 = & ; 等不能直接出现在 Cookie 头中：转义后写入，请求开始时还原
    static string Escape(string name) { return Uri.EscapeDataString(name); }

    /// <summary>请求开始时把转义的 Cookie 还原到 Request.Cookies，页面直接读 Request.Cookies[名][键]</summary>
    public void Init(HttpApplication app)
    {
        app.BeginRequest += delegate
        {
            HttpCookieCollection cookies = HttpContext.Current.Request.Cookies;
            foreach (string n in cookies.AllKeys)
            {
                // Cookies with no '%' in the name or value were never escaped and are left as
                // ASP.NET parsed them. AllKeys hands back an array, so removing and setting
                // entries inside the loop does not disturb the iteration.
                if ((n + cookies[n].Value).IndexOf('%') < 0) continue;
                HttpCookie cookie = new HttpCookie(Uri.UnescapeDataString(n));
                // ParseQueryString splits the stored k=v&k=v text and decodes each escaped part.
                cookie.Values.Add(HttpUtility.ParseQueryString(cookies[n].Value));
                cookies.Remove(n);
                cookies.Set(cookie);
            }
        };
    }

    public void Dispose() { }

    static NameValueCollection Read(string name)
    {
        HttpContext context = HttpContext.Current;
        // The cache key is prefixed to keep it apart from other Items entries of the same name.
        NameValueCollection values = context.Items["GJ_cook:" + name] as NameValueCollection;
        if (values == null)
        {
            HttpCookie cookie = context.Request.Cookies[name];
            values = new NameValueCollection();
            // A missing cookie, or one holding only a single unnamed value, starts as an empty
            // collection.
            if (cookie != null && cookie.HasKeys) values.Add(cookie.Values);
            context.Items["GJ_cook:" + name] = values;
        }
        return values;
    }

    static void Write(string name, NameValueCollection values)
    {
        HttpCookie sent = new HttpCookie(Escape(name)), restored = new HttpCookie(name);
        foreach (string key in values)
        {
            // A null value is sent as an empty string, while the restored copy keeps the original
            // value.
            sent.Values[Escape(key)] = Escape(values[key] ?? "");
            restored.Values[key] = values[key];
        }
        // Every write resets the expiry to 30 days from now, so a cookie lasts as long as it keeps
        // being changed.
        sent.Expires = DateTime.Now.AddDays(30);
        HttpContext.Current.Response.Cookies.Set(sent);
        // 本次请求中页面直接读 Request.Cookies[名][键]
        HttpContext.Current.Request.Cookies.Set(restored);
    }

    /// <summary>Cookie 不存在时建立</summary>
    public static void EnsureCookie(string name)
    {
        // Writes only when the request carries no cookie of that name; Read then supplies the
        // cached or empty collection.
        if (HttpContext.Current.Request.Cookies[name] == null) Write(name, Read(name));
    }

    public static void AddValue(string name, string key, string value)
    {
        NameValueCollection values = Read(name);
        values[key] = value;
        Write(name, values);
    }

    public static void ChangeValue(string name, string key, string value)
    {
        // Setting a key replaces any earlier value, so changing and adding behave the same.
        AddValue(name, key, value);
    }

    public static void RemoveValue(string name, string key)
    {
        NameValueCollection values = Read(name);
        values.Remove(key);
        Write(name, values);
    }

    /// <summary>清空整个 Cookie</summary>
    public static void ClearCookie(string name)
    {
        NameValueCollection values = Read(name);
        values.Clear();
        Write(name, values);
    }

    /// <summary>计数器：1 加一，0 减一</summary>
    public static void StepCounter(string name, string key, int lx)
    {
        int n = 0;
        int.TryParse(Read(name)[key], out n);
        // Any lx other than 1 decrements, but never below zero. A missing or non-numeric value
        // counts as 0. For example, "3" with lx 0 gives 2, and "0" stays 0.
        n = lx == 1 ? n + 1 : Math.Max(0, n - 1);
        AddValue(name, key, n.ToString());
    }

    /// <summary>第 i 项的数值</summary>
    public static string ReadNumber(string name, string i)
    {
        double d;
        // The key is the cookie name followed by i: name cart with i 2 reads key cart2. Numeric
        // values come back exactly as stored; missing or non-numeric ones come back as "0".
        string s = Read(name)[name + i];
        return double.TryParse(s, out d) ? s : "0";
    }
}
