using System;
using System.IO;
using System.Web;
using FileStore;

namespace GjService
{
    /// <summary>
    /// 会员数据：分表、关系、动态、消息与计数
    /// </summary>
    public class FileDatabase
    {
        /// <summary>
        /// 分表数（inc/public/1..N，inc/mzlc.aspx 的 public/ 目录）
        /// </summary>
        public static int mlgs()
        {
            int n = 1;
            while (Directory.Exists(HttpContext.Current.Server.MapPath("~/inc/public/" + (n + 1)))) n++;
            return n;
        }

        // 列表文件 App_Data/{lx}/{yh}.xml，内容为 ,a,b,
        static string lbwj(string lx, string yh)
        {
            if (yh.IndexOfAny(new char[] { '/', '\\', '.' }) >= 0) yh = "_";
            string wj = HttpContext.Current.Server.MapPath("~/App_Data/" + lx + "/" + yh + ".xml");
            if (!File.Exists(wj))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(wj));
                File.WriteAllText(wj, "<lb>,</lb>");
            }
            return wj;
        }

        static string pdlb(string lx, string yh, string id)
        {
            return ConfigUtils.ReadXmlValue(lbwj(lx, yh), "lb", "").Contains("," + id + ",") ? StringHelper.DecodeText("MQA=") : StringHelper.DecodeText("MAA=");
        }

        static void sclb(string lx, string yh, string id, bool tj)
        {
            string wj = lbwj(lx, yh);
            string ll = ConfigUtils.ReadXmlValue(wj, "lb", "").Replace("," + id + ",", ",");
            if (tj) ll = "," + id + ll;
            ConfigUtils.UpdateXmlNode(wj, "lb", "", ll);
        }

        /// <summary>b 关注了 a</summary>
        public static string pdgz(string a, string b) { return pdlb("gz", b, a); }
        /// <summary>a 是 b 的粉丝</summary>
        public static string pdfs(string a, string b) { return pdlb("gz", a, b); }
        /// <summary>互相关注即联系人</summary>
        public static string pdlxr(string a, string b)
        {
            return pdgz(a, b) == StringHelper.DecodeText("MQA=") && pdfs(a, b) == StringHelper.DecodeText("MQA=") ? StringHelper.DecodeText("MQA=") : StringHelper.DecodeText("MAA=");
        }
        /// <summary>a 在 b 的黑名单中</summary>
        public static string pdhmd(string a, string b) { return pdlb("hmd", b, a); }
        /// <summary>a 在全站黑名单中</summary>
        public static string pdhmd(string a) { return pdlb("hmd", "", a); }

        public static void szgz(string a, string b) { sclb("gz", b, a, true); }
        public static void szgzf(string a, string b) { sclb("gz", b, a, false); }
        public static void szzjhmd(string a, string b) { sclb("hmd", b, a, true); szgzf(b, a); }
        public static void szzjhmdf(string a, string b) { sclb("hmd", b, a, false); }
        public static void szlxrf(string a, string b) { szgzf(a, b); }

        /// <summary>最近登录、最近活动、最新注册</summary>
        public static void szzjdl(string yh) { sclb("zj", "dl", yh, true); }
        public static void szzjhd(string yh) { sclb("zj", "hd", yh, true); }
        public static void szreg(string yh) { sclb("zj", "reg", yh, true); }

        /// <summary>
        /// 给会员发站内消息
        /// </summary>
        public static void sendxx(string yh, string xx)
        {
            string wj = lbwj("xx", yh);
            ConfigUtils.InsertXmlNode(wj, "lb", "xx", "", xx);
        }

        // 计数 App_Data/js/{lx}.xml 中 <js id="...">n</js>
        static int js(string lx, string id)
        {
            int n = 0;
            int.TryParse(ConfigUtils.ReadXmlValue(lbwj("js", lx), "lb/js[@id='" + id.Replace("'", "") + "']", ""), out n);
            return n;
        }

        /// <summary>回复数</summary>
        public static int getplsm(string id, string ym) { return js("pl", id + "_" + ym); }
        /// <summary>未读数</summary>
        public static int getplsmwd(string bd, string lb, string yh) { return js("wd", bd + "_" + lb + "_" + yh); }
        public static int getltsmwd(string bd, string yh) { return js("wd", bd + "_" + yh); }

        /// <summary>
        /// 时间显示
        /// </summary>
        public static string gjsjbj(string sj)
        {
            DateTime t;
            return DateTime.TryParse(sj, out t) ? t.ToString("yyyy-MM-dd HH:mm") : sj;
        }
    }
}
