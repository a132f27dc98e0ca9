/*
 * Helpers for the signed-in member, permissions and request details. Member data is read from
 * index.ini files spread over the shard folders of inc/public. CurrentMember checks the session id
 * against a login cookie and MemberFile, and ModulePermission reads flags from the same member
 * file. The remaining helpers build markup, hash text, log money records and rewrite one entry of
 * a comma list file.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using FileStore;

namespace GjService
{
    /// <summary>
    /// 登录、权限与请求助手
    /// </summary>
    public class GJ_Helper
    {
        /// <summary>
        /// 会员资料文件（各分表中查找，inc/mzlc.aspx 的 public/ 目录）
        /// </summary>
        public static string MemberFile(string member)
        {
            if (member == null || member == "" || member.IndexOfAny(new char[] { '/', '\\', '.' }) >= 0) return "";
            // ShardCount is evaluated again on each pass and checks the disk every time. The first
            // shard holding the member's file wins.
            for (int i = 1; i < FileDatabase.ShardCount() + 1; i++)
            {
                string path = HttpContext.Current.Server.MapPath("~/inc/public/" + i + StringHelper.DecodeText("LwA=") + member + StringHelper.DecodeText("LwA=") + member + "/index.ini");
                if (File.Exists(path)) return path;
            }
            return "";
        }

        /// <summary>
        /// 当前登录会员：编号|名称|等级（登录 Cookie 仍是同一会员时）
        /// </summary>
        public static string CurrentMember()
        {
            string member = HttpContext.Current.Session == null ? "" : Convert.ToString(HttpContext.Current.Session["gj_yh"]);
            string file = MemberFile(member);
            HttpCookie cookie = HttpContext.Current.Request.Cookies[StringHelper.DecodeText("QwBvAG8AawBiAA==")];
            // An empty string means not signed in: there is no session member, no member file, no
            // login cookie, or the cookie's yh key names someone else.
            if (file == "" || cookie == null || cookie["yh"] != member) return "";
            string level = ConfigUtils.ReadXmlValue(file, "user", "dj");
            // Returns id|name|level, with the level defaulting to 0. Callers split on | and index
            // all three parts, which throws on the empty result.
            return member + "|" + ConfigUtils.ReadXmlValue(file, "user", "mc") + "|" + (level == "" ? "0" : level);
        }

        /// <summary>
        /// 未登录时的提示
        /// </summary>
        public static string SignInPrompt(string type)
        {
            // Only type is attribute-encoded; the link target is the absolute path of the sign-in
            // page.
            return "<div class=\"dll\" data-lx=\"" + HttpUtility.HtmlAttributeEncode(type) + "\"><a href=\"" + VirtualPathUtility.ToAbsolute("~/inc/mzlc.aspx") + "\">login</a></div>";
        }

        /// <summary>
        /// 会员某模块的权限标记
        /// </summary>
        public static string ModulePermission(string member, string module, int type)
        {
            string file = MemberFile(member);
            if (file == "") return "0";
            // Looks up a qx node by its module and type attributes. Quotes are removed from module
            // to keep the XPath literal closed. A missing member or flag yields 0.
            string flag = ConfigUtils.ReadXmlValue(file, "user/qx[@mk='" + module.Replace("'", "") + "'][@lx='" + type + "']", "");
            return flag == "" ? "0" : flag;
        }

        /// <summary>
        /// 地址参数分隔符号
        /// </summary>
        public static string QuerySeparator()
        {
            // Lets callers append a parameter to the current URL: ? when the URL has no query, &
            // otherwise.
            return HttpContext.Current.Request.Url.Query == "" ? "?" : "&";
        }

        public static string EncodeHtml(string s)
        {
            // The extra replace turns any single quote left in the encoded text into &#39;.
            return HttpUtility.HtmlEncode(s).Replace("'", "&#39;");
        }

        public static string md5(string s)
        {
            byte[] b = System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s));
            // Returns the 32-character lowercase hex form of the MD5 of the text's UTF-8 bytes.
            return BitConverter.ToString(b).Replace("-", "").ToLower();
        }

        public static string IPAddress
        {
            get { return HttpContext.Current.Request.UserHostAddress; }
        }

        /// <summary>
        /// 资金流水记录
        /// </summary>
        public static void LogTransaction(string amount, string type, string member, string item, string operatorName)
        {
            // Keeps one log file per member, created with an empty cwls root when missing. Each
            // entry is time|amount|type|item|operator; the member itself is not written into the
            // line.
            string file = HttpContext.Current.Server.MapPath("~/App_Data/cwls/" + member + ".xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            if (!File.Exists(file)) File.WriteAllText(file, "<cwls></cwls>");
            ConfigUtils.InsertXmlNode(file, "cwls", "ls", "", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "|" + amount + "|" + type + "|" + item + "|" + operatorName);
        }

        /// <summary>
        /// 把列表中的编号换成标记
        /// </summary>
        public static void ReplaceListEntry(string id, string mark, string file)
        {
            string listPath = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + file + StringHelper.DecodeText(""));
            if (File.Exists(listPath))
            {
                // Wrapping the list in separators lets the first and last entries match ,id, too.
                // Example: a,b,c with id b and mark x becomes ,a,x,c, and then a,x,c after
                // trimming.
                string list = "," + ConfigUtils.ReadXmlValue(listPath, StringHelper.DecodeText(""), StringHelper.DecodeText("")) + ",";
                list = list.Replace("," + id + ",", "," + mark + ",").Trim(',');
                ConfigUtils.UpdateXmlNode(listPath, StringHelper.DecodeText(""), StringHelper.DecodeText(""), list);
            }
        }
    }
}
