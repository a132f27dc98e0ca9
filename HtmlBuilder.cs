using System;
using System.IO;
using System.Web;
using FileStore;

/// <summary>
/// 模板读取、替换与静态页生成
/// </summary>
public class HtmlBuilder
{
    // 模板编号与类型不能含路径分隔符或 ..
    static string mbwj(string mbid, string wj)
    {
        string s = mbid + "|" + wj;
        if (s.IndexOfAny(new char[] { '/', '\\' }) >= 0 || s.Contains("..")) return "";
        return HttpContext.Current.Server.MapPath("~/mb/" + mbid + "/" + wj);
    }

    /// <summary>
    /// 读取模板 mb/{模板}/{类型}.htm
    /// </summary>
    public static string dqmb(string mbid, string lx, string yy, string bj)
    {
        string wj = mbwj(mbid, lx) + ".htm";
        return File.Exists(wj) ? File.ReadAllText(wj) : "";
    }

    /// <summary>
    /// 替换模板标签
    /// </summary>
    public static string mbth(string mb, string ym, string lj, string gjz, string ms, string sc, string yy, string id)
    {
        return mb.Replace("{page}", ym).Replace("{path}", lj).Replace("{key}", gjz).Replace("{pagesize}", ms)
            .Replace("{sc}", sc).Replace("{yy}", yy).Replace("{id}", id);
    }

    /// <summary>
    /// 生成首页静态文件
    /// </summary>
    public static void htmlscsy(string html)
    {
        PageStore.WriteHtmlFile(html, "~/index.html");
    }

    /// <summary>
    /// 模板状态 mb/{模板}/mb.txt：以 | 分隔
    /// </summary>
    public static string mbzt(string mbid)
    {
        string wj = mbwj(mbid, "mb.txt");
        return wj != "" && File.Exists(wj) ? File.ReadAllText(wj).Trim() : "0|0|0|0|0";
    }

    /// <summary>
    /// 模板中 开始标记 与 结束标记 之间的一段
    /// </summary>
    public static string getgj(string mb, string ks, string js)
    {
        int a = mb.IndexOf(ks);
        if (a < 0) return "";
        a += ks.Length;
        int b = mb.IndexOf(js, a);
        return b < 0 ? mb.Substring(a) : mb.Substring(a, b - a);
    }
}
