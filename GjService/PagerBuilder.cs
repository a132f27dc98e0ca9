/*
 * Builds an HTML pager with one link per page, from first up to the last page, and shows the
 * current page as plain text.
 */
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
        public static string BuildPagers(int total, int page, int first, string url, int pageSize)
        {
            // Ceiling division: 25 items at 10 per page gives 3 pages. A non-positive pageSize
            // counts as a single page, and a single page or none yields no pager.
            int pageCount = pageSize > 0 ? (total + pageSize - 1) / pageSize : 1;
            if (pageCount <= 1) return "";
            StringBuilder html = new StringBuilder("<div class=\"pager\">");
            for (int i = first; i <= pageCount; i++)
            {
                if (i == page) html.Append("<span>" + i + "</span> ");
                else html.Append("<a href=\"" + url + i + "\">" + i + "</a> ");
            }
            return html.Append("</div>").ToString();
        }
    }
}
