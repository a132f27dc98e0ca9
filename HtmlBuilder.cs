/*
 * Reads templates and their status text from mb/{template}/, fills placeholder tags, and writes
 * the generated home page through PageStore.WriteHtmlFile. TemplateFile builds every template path
 * used here.
 */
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
    static string TemplateFile(string templateId, string file)
    {
        string s = templateId + "|" + file;
        // If either part contains a slash, a backslash or .., an empty path is returned instead.
        if (s.IndexOfAny(new char[] { '/', '\\' }) >= 0 || s.Contains("..")) return "";
        return HttpContext.Current.Server.MapPath("~/mb/" + templateId + "/" + file);
    }

    /// <summary>
    /// 读取模板 mb/{模板}/{类型}.htm
    /// </summary>
    public static string ReadTemplate(string templateId, string type, string yy, string bj)
    {
        string file = TemplateFile(templateId, type) + ".htm";
        return File.Exists(file) ? File.ReadAllText(file) : "";
    }

    /// <summary>
    /// 替换模板标签
    /// </summary>
    public static string FillTemplate(string template, string page, string path, string keyword, string pageSize, string sc, string yy, string id)
    {
        // The replacements run in this order, each on the text left by the one before. A value
        // that contains a later tag, such as page holding {id}, is replaced too.
        return template.Replace("{page}", page).Replace("{path}", path).Replace("{key}", keyword).Replace("{pagesize}", pageSize)
            .Replace("{sc}", sc).Replace("{yy}", yy).Replace("{id}", id);
    }

    /// <summary>
    /// 生成首页静态文件
    /// </summary>
    public static void WriteHomePage(string html)
    {
        PageStore.WriteHtmlFile(html, "~/index.html");
    }

    /// <summary>
    /// 模板状态 mb/{模板}/mb.txt：以 | 分隔
    /// </summary>
    public static string TemplateDetails(string templateId)
    {
        string file = TemplateFile(templateId, "mb.txt");
        // A missing or rejected template reports five zero fields.
        return file != "" && File.Exists(file) ? File.ReadAllText(file).Trim() : "0|0|0|0|0";
    }

    /// <summary>
    /// 模板中 开始标记 与 结束标记 之间的一段
    /// </summary>
    public static string Between(string template, string startMark, string endMark)
    {
        // Example: Between("a[x]b", "[", "]") returns x. A missing end mark returns everything
        // after the start mark; a missing start mark returns an empty string.
        int start = template.IndexOf(startMark);
        if (start < 0) return "";
        start += startMark.Length;
        int end = template.IndexOf(endMark, start);
        return end < 0 ? template.Substring(start) : template.Substring(start, end - start);
    }
}
