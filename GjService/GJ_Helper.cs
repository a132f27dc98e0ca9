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
        public static string yhwj(string yh)
        {
            if (yh == null || yh == "" || yh.IndexOfAny(new char[] { '/', '\\', '.' }) >= 0) return "";
            for (int i = 1; i < FileDatabase.mlgs() + 1; i++)
            {
                string htm = HttpContext.Current.Server.MapPath("~/inc/public/" + i + StringHelper.DecodeText("LwA=") + yh + StringHelper.DecodeText("LwA=") + yh + "/index.ini");
                if (File.Exists(htm)) return htm;
            }
            return "";
        }

        /// <summary>
        /// 当前登录会员：编号|名称|等级（登录 Cookie 仍是同一会员时）
        /// </summary>
        public static string getgj()
        {
            string yh = HttpContext.Current.Session == null ? "" : Convert.ToString(HttpContext.Current.Session["gj_yh"]);
            string wj = yhwj(yh);
            HttpCookie k = HttpContext.Current.Request.Cookies[StringHelper.DecodeText("QwBvAG8AawBiAA==")];
            if (wj == "" || k == null || k["yh"] != yh) return "";
            string dj = ConfigUtils.ReadXmlValue(wj, "user", "dj");
            return yh + "|" + ConfigUtils.ReadXmlValue(wj, "user", "mc") + "|" + (dj == "" ? "0" : dj);
        }

        /// <summary>
        /// 未登录时的提示
        /// </summary>
        public static string dll(string lx)
        {
            return "<div class=\"dll\" data-lx=\"" + HttpUtility.HtmlAttributeEncode(lx) + "\"><a href=\"" + VirtualPathUtility.ToAbsolute("~/inc/mzlc.aspx") + "\">login</a></div>";
        }

        /// <summary>
        /// 会员某模块的权限标记
        /// </summary>
        public static string getlmqx(string yh, string mk, int lx)
        {
            string wj = yhwj(yh);
            if (wj == "") return "0";
            string qx = ConfigUtils.ReadXmlValue(wj, "user/qx[@mk='" + mk.Replace("'", "") + "'][@lx='" + lx + "']", "");
            return qx == "" ? "0" : qx;
        }

        /// <summary>
        /// 地址参数分隔符号
        /// </summary>
        public static string fh()
        {
            return HttpContext.Current.Request.Url.Query == "" ? "?" : "&";
        }

        public static string FunStr(string s)
        {
            return HttpUtility.HtmlEncode(s).Replace("'", "&#39;");
        }

        public static string md5(string s)
        {
            byte[] b = System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s));
            return BitConverter.ToString(b).Replace("-", "").ToLower();
        }

        public static string IPAddress
        {
            get { return HttpContext.Current.Request.UserHostAddress; }
        }

        /// <summary>
        /// 资金流水记录
        /// </summary>
        public static void cwls(string je, string lx, string yh, string xm, string czr)
        {
            string wj = HttpContext.Current.Server.MapPath("~/App_Data/cwls/" + yh + ".xml");
            Directory.CreateDirectory(Path.GetDirectoryName(wj));
            if (!File.Exists(wj)) File.WriteAllText(wj, "<cwls></cwls>");
            ConfigUtils.InsertXmlNode(wj, "cwls", "ls", "", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "|" + je + "|" + lx + "|" + xm + "|" + czr);
        }

        /// <summary>
        /// 把列表中的编号换成标记
        /// </summary>
        public static void szsc_d(string id, string bj, string wj)
        {
            string cli = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("") + wj + StringHelper.DecodeText(""));
            if (File.Exists(cli))
            {
                string ll = "," + ConfigUtils.ReadXmlValue(cli, StringHelper.DecodeText(""), StringHelper.DecodeText("")) + ",";
                ll = ll.Replace("," + id + ",", "," + bj + ",").Trim(',');
                ConfigUtils.UpdateXmlNode(cli, StringHelper.DecodeText(""), StringHelper.DecodeText(""), ll);
            }
        }
    }
}
