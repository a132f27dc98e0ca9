using System;
using System.IO;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using LitJson;

namespace FileStore
{
    /// <summary>
    /// 字符编码类
    /// </summary>
    ///
    public class UrlTextCodec
    {
        /// <summary>
        /// 解码
        /// </summary>
        public static string UrlDecodeText(string g)
        {
            string temp = g.Replace(StringDecoder.q("fgA="), StringDecoder.q("JQA="));
            g = HttpContext.Current.Server.UrlDecode(temp);
            return g;
        }

        /// <summary>
        /// 隐藏域编码
        /// </summary>
        public static string UrlEncodeText(string s)
        {
            string ret = "";
            ret = HttpContext.Current.Server.UrlEncode(s);
            ret = ret.Replace(StringDecoder.q("JQA="), StringDecoder.q("fgA="));
            return ret;
        }

        /// <summary>
        /// 字符替换算法1
        /// </summary>
        public static string NormalizeLowerCode(string s)
        {
            s = s.ToLower();
            s = s.Replace(StringDecoder.q("MQA="), StringDecoder.q("MAA5ACoA"));
            s = s.Replace(StringDecoder.q("MgA="), StringDecoder.q("OQAqADgA"));
            s = s.Replace(StringDecoder.q("MwA="), StringDecoder.q(""));
            s = s.Replace(StringDecoder.q("NAA="), StringDecoder.q("NwAqADYA"));
            s = s.Replace(StringDecoder.q("NQA="), StringDecoder.q(""));
            s = s.Replace(StringDecoder.q("NgA="), StringDecoder.q("NQAqADQA"));
            s = s.Replace(StringDecoder.q("NwA="), StringDecoder.q("KgA0ADMA"));
            s = s.Replace(StringDecoder.q("OAA="), StringDecoder.q("MwAqADIA"));
            s = s.Replace(StringDecoder.q("OQA="), StringDecoder.q("MgAxACoA"));
            s = s.Replace(StringDecoder.q("MAA="), StringDecoder.q("MQAqADAA"));
            s = s.Replace(StringDecoder.q("YQA="), StringDecoder.q("KgAyADYANQA="));
            s = s.Replace(StringDecoder.q("YgA="), StringDecoder.q("MgAqADUANAA="));
            s = s.Replace(StringDecoder.q("YwA="), StringDecoder.q(""));
            s = s.Replace(StringDecoder.q("ZAA="), StringDecoder.q("MgAzADIAKgA="));
            s = s.Replace(StringDecoder.q("ZQA="), StringDecoder.q("MgAyACoAMQA="));
            s = s.Replace(StringDecoder.q("ZgA="), StringDecoder.q("MgAqADEAMAA="));
            s = s.Replace(StringDecoder.q("ZwA="), StringDecoder.q("KgAyADAAOQA="));
            s = s.Replace(StringDecoder.q("aAA="), StringDecoder.q("MQAqADkAOAA="));
            s = s.Replace(StringDecoder.q("aQA="), StringDecoder.q("MQA4ACoANwA="));
            s = s.Replace(StringDecoder.q("agA="), StringDecoder.q("MQA3ADYAKgA="));
            s = s.Replace(StringDecoder.q("awA="), StringDecoder.q("MQA2ACoANQA="));
            s = s.Replace(StringDecoder.q("bAA="), StringDecoder.q("MQAqADUANAA="));
            s = s.Replace(StringDecoder.q("bQA="), StringDecoder.q("KgAxADQAMwA="));
            s = s.Replace(StringDecoder.q("bgA="), StringDecoder.q("MQAqADMAMgA="));
            s = s.Replace(StringDecoder.q("bwA="), StringDecoder.q("MQAyACoAMQA="));
            s = s.Replace(StringDecoder.q("cAA="), StringDecoder.q("MQAxADAAKgA="));
            s = s.Replace(StringDecoder.q("cQA="), StringDecoder.q("MQAwACoAOQA="));
            s = s.Replace(StringDecoder.q("cgA="), StringDecoder.q("MAAqADkAOAA="));
            s = s.Replace(StringDecoder.q("cwA="), StringDecoder.q(""));
            s = s.Replace(StringDecoder.q("dAA="), StringDecoder.q(""));
            s = s.Replace(StringDecoder.q("dQA="), StringDecoder.q("MAA2ACoANQA="));
            s = s.Replace(StringDecoder.q("dgA="), StringDecoder.q("MAA1ADQAKgA="));
            s = s.Replace(StringDecoder.q("dwA="), StringDecoder.q("MAA0ACoAMwA="));
            s = s.Replace(StringDecoder.q("eAA="), StringDecoder.q("MAAqADMAMgA="));
            s = s.Replace(StringDecoder.q("eQA="), StringDecoder.q("KgAwADIAMQA="));
            s = s.Replace(StringDecoder.q("egA="), StringDecoder.q("MAAqADEAMAA="));
            return s;
        }

        /// <summary>
        /// 字符替换算法2
        /// </summary>
        public static string NormalizeUpperCode(string s)
        {
            string ret = s.ToUpper();
            ret = ret.Replace(StringDecoder.q("QQA="), StringDecoder.q("MAA="));
            ret = ret.Replace(StringDecoder.q("QgA="), StringDecoder.q("OQA="));
            ret = ret.Replace(StringDecoder.q("QwA="), StringDecoder.q("OAA="));
            ret = ret.Replace(StringDecoder.q("RAA="), StringDecoder.q("NwA="));
            ret = ret.Replace(StringDecoder.q("RQA="), StringDecoder.q("NgA="));
            ret = ret.Replace(StringDecoder.q("RgA="), StringDecoder.q("NQA="));
            ret = ret.Replace(StringDecoder.q("RwA="), StringDecoder.q("OQA="));
            ret = ret.Replace(StringDecoder.q("SAA="), StringDecoder.q("MwA="));
            ret = ret.Replace(StringDecoder.q("SQA="), StringDecoder.q("MgA="));
            ret = ret.Replace(StringDecoder.q("SgA="), StringDecoder.q("MQA="));
            ret = ret.Replace(StringDecoder.q("SwA="), StringDecoder.q("NQA="));
            ret = ret.Replace(StringDecoder.q("TAA="), StringDecoder.q("MAA="));
            ret = ret.Replace(StringDecoder.q("TQA="), StringDecoder.q("OQA="));
            ret = ret.Replace(StringDecoder.q("TgA="), StringDecoder.q("OAA="));
            ret = ret.Replace(StringDecoder.q("TwA="), StringDecoder.q("NwA="));
            ret = ret.Replace(StringDecoder.q("UAA="), StringDecoder.q("NgA="));
            ret = ret.Replace(StringDecoder.q("UQA="), StringDecoder.q("NQA="));
            ret = ret.Replace(StringDecoder.q("UgA="), StringDecoder.q("OQA="));
            ret = ret.Replace(StringDecoder.q("UwA="), StringDecoder.q("MwA="));
            ret = ret.Replace(StringDecoder.q("VAA="), StringDecoder.q("MgA="));
            ret = ret.Replace(StringDecoder.q("VQA="), StringDecoder.q("MQA="));
            ret = ret.Replace(StringDecoder.q("VgA="), StringDecoder.q("NQA="));
            ret = ret.Replace(StringDecoder.q("VwA="), StringDecoder.q("MAA="));
            ret = ret.Replace(StringDecoder.q("WAA="), StringDecoder.q("OQA="));
            ret = ret.Replace(StringDecoder.q("WQA="), StringDecoder.q("OAA="));
            ret = ret.Replace(StringDecoder.q("WgA="), StringDecoder.q("NwA="));
            return ret;
        }
    }

    /// <summary>
    /// 模块文件类
    /// </summary>
    public class PageFileStore
    {
        /// <summary>
        /// 显示模块名称
        /// </summary>
        /// <param name="mk">模块名</param>
        public static string ReadWrappedFile(string mk)
        {
            string ret = "";
            string szmk = HttpContext.Current.Server.MapPath(StringDecoder.q("") + mk + StringDecoder.q("LwA=") + mk + StringDecoder.q(""));
            if (IsInsideBase(szmk) && File.Exists(szmk))
            {
                ret = StringDecoder.q("HCA=") + UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(szmk, StringDecoder.q(""), StringDecoder.q(""))) + StringDecoder.q("HSA=");
            }

            return ret;
        }

        /// <summary>
        /// 读取模块的值
        /// </summary>
        /// <param name="mk">模块名</param>
        public static string ReadFileContent(string mk)
        {
            string ret = StringDecoder.q("MQA=");
            string szmk = HttpContext.Current.Server.MapPath(StringDecoder.q("") + mk + StringDecoder.q("LwA=") + mk + StringDecoder.q(""));
            if (IsInsideBase(szmk) && File.Exists(szmk))
            {
                ret = ConfigUtils.ReadXmlValue(szmk, StringDecoder.q(""), StringDecoder.q(""));
            }

            return ret;
        }

        /// <summary>
        /// 从列表中移除
        /// </summary>
        public static void RemoveFileEntry(string yh, string wj)
        {
            string cli = HttpContext.Current.Server.MapPath(StringDecoder.q("") + wj + StringDecoder.q(""));
            if (IsInsideBase(cli) && File.Exists(cli))
            {
                string ll = ConfigUtils.ReadXmlValue(cli, StringDecoder.q(""), StringDecoder.q(""));
                ll += StringDecoder.q("LAA=");
                ll = ll.Replace(StringDecoder.q("LAA=") + yh + StringDecoder.q("LAA="), StringDecoder.q("LAA="));
                ll = ll.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));
                ConfigUtils.UpdateXmlNode(cli, StringDecoder.q(""), StringDecoder.q(""), ll);
            }
        }

        /// <summary>
        /// 添加到列表最前
        /// </summary>
        public static void CreateOrAppendEntry(string yh, string wj)
        {
            string a = "";
            a += StringDecoder.q("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
            a += StringDecoder.q("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
            a += StringDecoder.q("");
            a += StringDecoder.q("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");
            string cli = HttpContext.Current.Server.MapPath(StringDecoder.q("") + wj + StringDecoder.q(""));
            if (!IsInsideBase(cli))
            {
                return;
            }

            if (File.Exists(cli))
            {
                string ll = ConfigUtils.ReadXmlValue(cli, StringDecoder.q(""), StringDecoder.q(""));
                ll += StringDecoder.q("LAA=");
                if (ll.Split(',').Length > 49000)
                {
                    string pp = ll.Split(',')[ll.Split(',').Length - 2];
                    ll = ll.Replace(StringDecoder.q("LAA=") + pp + StringDecoder.q("LAA="), StringDecoder.q("LAA="));
                    ll = ll.Replace(StringDecoder.q("LAA=") + yh + StringDecoder.q("LAA="), StringDecoder.q("LAA="));
                    ll = StringDecoder.q("LAA=") + yh + ll;
                }
                else
                {
                    ll = ll.Replace(StringDecoder.q("LAA=") + yh + StringDecoder.q("LAA="), StringDecoder.q("LAA="));
                    ll = StringDecoder.q("LAA=") + yh + ll;
                }

                ll = ll.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));
                ConfigUtils.UpdateXmlNode(cli, StringDecoder.q(""), StringDecoder.q(""), ll);
            }
            else
            {
                string a2 = StringDecoder.q("MAA=");
                try
                {
                    File.AppendAllText(cli, a, Encoding.UTF8);
                    a2 = StringDecoder.q("MQA=");
                }
                catch
                {
                }

                if (a2 == StringDecoder.q("MQA="))
                {
                    CreateOrAppendEntry(yh, wj);
                }
            }
        }

        /// <summary>
        /// 执行排序
        /// </summary>
        /// <param name="yh">要移动的值</param>
        /// <param name="wj">列表文件名</param>
        /// <param name="fx">回发的的正倒序标志</param>
        /// <param name="ws">回发的的移动的位数</param>
        public static void MoveFileEntry(string yh, string wj, string fx, int ws)
        {
            string cli = HttpContext.Current.Server.MapPath(StringDecoder.q("") + wj + StringDecoder.q(""));
            if (IsInsideBase(cli) && File.Exists(cli))
            {
                int wz = -1, pz = 0;
                string ll = ConfigUtils.ReadXmlValue(cli, StringDecoder.q(""), StringDecoder.q(""));
                ll += StringDecoder.q("LAA=");
                int ll1 = ll.Split(',').Length;
                string[] ll2 = ll.Split(',');
                for (int i = 0; i < ll1; i++)
                {
                    string ll3 = ll.Split(',')[i];
                    if (ll3 != "")
                    {
                        if (ll3 == yh)
                        {
                            wz = i;
                            break;
                        }
                    }
                }

                if (wz < 0)
                {
                    return;
                }

                if (fx == StringDecoder.q("MQA="))
                {
                    pz = wz - ws;
                    if (pz < 0)
                    {
                        pz = 0;
                    }

                    for (int i = wz; i > pz; i--)
                    {
                        ll2[i] = ll.Split(',')[i - 1];
                    }

                    ll2[pz] = yh;
                }
                else
                {
                    pz = wz + ws;
                    if (pz >= ll1)
                    {
                        pz = ll1 - 1;
                    }

                    for (int i = wz; i < pz; i++)
                    {
                        ll2[i] = ll.Split(',')[i + 1];
                    }

                    ll2[pz] = yh;
                }

                ll = StringDecoder.q("LAA=");
                for (int i = 0; i < ll1; i++)
                {
                    ll = ll + ll2[i] + StringDecoder.q("LAA=");
                }

                ll = ll.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));
                ConfigUtils.UpdateXmlNode(cli, StringDecoder.q(""), StringDecoder.q(""), ll);
            }
        }

        private static bool IsInsideBase(string path)
        {
            string root = Path.GetFullPath(HttpContext.Current.Server.MapPath(StringDecoder.q("")));
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }

            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// 输入验证类
    /// </summary>
    public class InputValidator
    {
        /// <summary>
        /// 验证用户名
        /// </summary>
        public static string ValidateUserName(string p)
        {
            p = p.Replace(StringDecoder.q("XwA="), "");
            string ret = "";
            if (p.Length < 5 || p.Length > 17)
            {
                ret = StringDecoder.q("PABiAHIAPgAQXvdTMXU2AC0AMQA2ACpOV1sme8R+EGICMA==");
            }

            if (!IsValidString(p))
            {
                ret = StringDecoder.q("");
            }

            return ret;
        }

        /// <summary>
        /// 验证密码
        /// </summary>
        public static string ValidateLength(string p)
        {
            string ret = "";
            if (p.Length < 5 || p.Length > 17)
            {
                ret = StringDecoder.q("PABiAHIAPgDGWwF4MXU2AC0AMQA2ACpOV1sme8R+EGICMA==");
            }

            return ret;
        }

        /// <summary>
        /// 验证电话
        /// </summary>
        public static bool IsNumeric2(string str)
        {
            str = str.Replace(StringDecoder.q("LQA="), "");
            Regex re = new Regex(StringDecoder.q(""));
            return re.IsMatch(str);
        }

        /// <summary>
        /// 是否合法邮件
        /// </summary>
        public static bool IsValidEmail(string strIn)
        {
            return Regex.IsMatch(strIn, StringDecoder.q(""));
        }

        /// <summary>
        /// 验证数字
        /// </summary>
        public static bool IsNumeric(string str)
        {
            Regex re = new Regex(StringDecoder.q(""));
            return re.IsMatch(str);
        }

        /// <summary>
        /// 检测是否为合法的字符串（字母，数字，下划线）
        /// </summary>
        public static bool IsValidString(string strIn)
        {
            return Regex.IsMatch(strIn, StringDecoder.q("XgBbAEEALQBaAGEALQB6ADAALQA5AF0AKwAkAA=="));
        }
    }
}
