using System;
using System.Text;

namespace GjService
{
    /// <summary>
    /// 分页条
    /// </summary>
    public class PagerBuilder
    {
        /// <summary>
        /// 总数、当前页、起始页、地址（页码接在后面）、每页数
        /// </summary>
        public static string BuildPagers(int zs, int ym, int qs, string url, int ms)
        {
            int ys = ms > 0 ? (zs + ms - 1) / ms : 1;
            if (ys <= 1) return "";
            StringBuilder sb = new StringBuilder("<div class=\"pager\">");
            for (int i = qs; i <= ys; i++)
            {
                if (i == ym) sb.Append("<span>" + i + "</span> ");
                else sb.Append("<a href=\"" + url + i + "\">" + i + "</a> ");
            }
            return sb.Append("</div>").ToString();
        }
    }
}
