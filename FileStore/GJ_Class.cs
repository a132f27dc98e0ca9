/*
 * Static helpers for an ASP.NET site: text codecs that wrap the server URL encoder or apply fixed
 * chains of substring replacements, routines that read and rewrite delimited lists stored inside
 * XML files under the application root, and simple input checks. Each file routine builds a
 * virtual path from the caller's name and maps it through HttpContext.Current.Server.MapPath. It
 * touches the file only when IsInsideBase confirms that the resolved path lies under the mapped
 * root. List contents are read and written through ConfigUtils.ReadXmlValue and UpdateXmlNode, so
 * every file and codec call needs an active request context.
 */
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
        public static string UrlDecodeText(string text)
        {
            // Swaps one substring for another before URL-decoding, which undoes the swap
            // UrlEncodeText makes after encoding; the two methods must keep the same pair of
            // strings. A null text throws before decoding starts.
            return HttpContext.Current.Server.UrlDecode(text.Replace(StringDecoder.q("fgA="), StringDecoder.q("JQA=")));
        }

        /// <summary>
        /// 隐藏域编码
        /// </summary>
        public static string UrlEncodeText(string s)
        {
            string ret = HttpContext.Current.Server.UrlEncode(s);
            // Runs after encoding so the swap acts on the encoded output; UrlDecodeText reverses
            // it before decoding.
            ret = ret.Replace(StringDecoder.q("JQA="), StringDecoder.q("fgA="));
            return ret;
        }

        /// <summary>
        /// 字符替换算法1
        /// </summary>
        public static string NormalizeLowerCode(string s)
        {
            // Lowercasing first means the table below only needs lowercase keys. The replacements
            // run in sequence, so a later step also rewrites characters that an earlier step
            // produced, and reordering the lines changes the output.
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
            // Uppercasing first lets the table use only uppercase keys. Several keys share the
            // same replacement, so the result cannot be mapped back to the input, and because
            // steps run in order, reordering them can change the output.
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
        /// <param name="moduleName">模块名</param>
        public static string ReadModuleName(string moduleName)
        {
            // Stays empty when the module file is missing or resolves outside the application
            // root.
            string ret = "";
            // moduleName is placed twice into the virtual path unchecked; IsInsideBase on the next
            // line is what stops a name containing parent-folder segments from reaching files
            // outside the root.
            string moduleFile = HttpContext.Current.Server.MapPath(StringDecoder.q("") + moduleName + StringDecoder.q("LwA=") + moduleName + StringDecoder.q(""));
            if (IsInsideBase(moduleFile) && File.Exists(moduleFile))
            {
                // The stored value is URL-decoded with UrlDecodeText and then wrapped between two
                // fixed marker strings.
                ret = StringDecoder.q("HCA=") + UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(moduleFile, StringDecoder.q(""), StringDecoder.q(""))) + StringDecoder.q("HSA=");
            }

            return ret;
        }

        /// <summary>
        /// 读取模块的值
        /// </summary>
        /// <param name="moduleName">模块名</param>
        public static string ReadModuleValue(string moduleName)
        {
            // The default value is returned unchanged when the module file is absent or outside
            // the root.
            string ret = StringDecoder.q("MQA=");
            string moduleFile = HttpContext.Current.Server.MapPath(StringDecoder.q("") + moduleName + StringDecoder.q("LwA=") + moduleName + StringDecoder.q(""));
            if (IsInsideBase(moduleFile) && File.Exists(moduleFile))
            {
                ret = ConfigUtils.ReadXmlValue(moduleFile, StringDecoder.q(""), StringDecoder.q(""));
            }

            return ret;
        }

        /// <summary>
        /// 从列表中移除
        /// </summary>
        public static void RemoveFileEntry(string value, string listName)
        {
            // The list file name comes from the caller and is only used after the root check
            // below.
            string listPath = HttpContext.Current.Server.MapPath(StringDecoder.q("") + listName + StringDecoder.q(""));
            if (IsInsideBase(listPath) && File.Exists(listPath))
            {
                string list = ConfigUtils.ReadXmlValue(listPath, StringDecoder.q(""), StringDecoder.q(""));
                // Appending a trailing delimiter means the last entry is also followed by one, so
                // the replacement below matches whole delimited entries rather than substrings of
                // longer entries.
                list += StringDecoder.q("LAA=");
                // String.Replace removes every non-overlapping delimited occurrence of value, not
                // just the first.
                list = list.Replace(StringDecoder.q("LAA=") + value + StringDecoder.q("LAA="), StringDecoder.q("LAA="));
                // Cleans up the separators left next to each other where an entry was cut out,
                // before writing the list back.
                list = list.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));
                ConfigUtils.UpdateXmlNode(listPath, StringDecoder.q(""), StringDecoder.q(""), list);
            }
        }

        /// <summary>
        /// 添加到列表最前
        /// </summary>
        public static void CreateOrAppendEntry(string value, string listName)
        {
            // These pieces form the initial contents written when the list file does not exist
            // yet.
            string emptyList = "";
            emptyList += StringDecoder.q("PAA/AHgAbQBsACAAdgBlAHIAcwBpAG8AbgA9ACIAMQAuADAAIgAgAGUAbgBjAG8AZABpAG4AZwA9ACIAdQB0AGYALQA4ACIAPwA+AA0ACgA=");
            emptyList += StringDecoder.q("PABhAHAAcABTAGUAdAB0AGkAbgBnAHMAPgANAAoA");
            emptyList += StringDecoder.q("");
            emptyList += StringDecoder.q("PAAvAGEAcABwAFMAZQB0AHQAaQBuAGcAcwA+AA0ACgA=");
            string listPath = HttpContext.Current.Server.MapPath(StringDecoder.q("") + listName + StringDecoder.q(""));
            // A path outside the root ends the call silently, with no file created or changed.
            if (!IsInsideBase(listPath))
            {
                return;
            }

            if (File.Exists(listPath))
            {
                string list = ConfigUtils.ReadXmlValue(listPath, StringDecoder.q(""), StringDecoder.q(""));
                list += StringDecoder.q("LAA=");
                // Caps the list: past 49000 split parts, the last real entry is dropped before the
                // new value is added. Because the list now ends with a delimiter, Split leaves an
                // empty element at Length - 1, so Length - 2 is the last real entry, e.g. parts
                // "", "a", "b", "c", "" give Length 5 and index 3, which is "c".
                if (list.Split(',').Length > 49000)
                {
                    string last = list.Split(',')[list.Split(',').Length - 2];
                    list = list.Replace(StringDecoder.q("LAA=") + last + StringDecoder.q("LAA="), StringDecoder.q("LAA="));
                    // Any existing copy of value is removed before it is prepended, so adding an
                    // existing value moves it to the front instead of duplicating it.
                    list = list.Replace(StringDecoder.q("LAA=") + value + StringDecoder.q("LAA="), StringDecoder.q("LAA="));
                    list = StringDecoder.q("LAA=") + value + list;
                }
                else
                {
                    list = list.Replace(StringDecoder.q("LAA=") + value + StringDecoder.q("LAA="), StringDecoder.q("LAA="));
                    list = StringDecoder.q("LAA=") + value + list;
                }

                // Merges separators that become adjacent after the removals, then saves the list
                // back into the same XML node it was read from.
                list = list.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));
                ConfigUtils.UpdateXmlNode(listPath, StringDecoder.q(""), StringDecoder.q(""), list);
            }
            else
            {
                // The flag records whether the empty file was written; an exception from
                // AppendAllText is swallowed and leaves the flag at its first value, so nothing is
                // added.
                string created = StringDecoder.q("MAA=");
                try
                {
                    File.AppendAllText(listPath, emptyList, Encoding.UTF8);
                    created = StringDecoder.q("MQA=");
                }
                catch
                {
                }

                if (created == StringDecoder.q("MQA="))
                {
                    // The recursive call now finds the file and takes the update branch above,
                    // adding value as the first entry.
                    CreateOrAppendEntry(value, listName);
                }
            }
        }

        /// <summary>
        /// 执行排序
        /// </summary>
        /// <param name="value">要移动的值</param>
        /// <param name="listName">列表文件名</param>
        /// <param name="direction">回发的的正倒序标志</param>
        /// <param name="steps">回发的的移动的位数</param>
        public static void MoveFileEntry(string value, string listName, string direction, int steps)
        {
            string listPath = HttpContext.Current.Server.MapPath(StringDecoder.q("") + listName + StringDecoder.q(""));
            if (IsInsideBase(listPath) && File.Exists(listPath))
            {
                // position stays -1 unless value is found; target is the index value will end up
                // at.
                int position = -1, target = 0;
                string list = ConfigUtils.ReadXmlValue(listPath, StringDecoder.q(""), StringDecoder.q(""));
                list += StringDecoder.q("LAA=");
                // count includes the empty parts produced by the leading and trailing delimiters,
                // so indexes 0 and count - 1 are normally empty slots.
                int count = list.Split(',').Length;
                string[] entries = list.Split(',');
                // Finds the first index holding value, skipping empty parts.
                for (int i = 0; i < count; i++)
                {
                    string entry = list.Split(',')[i];
                    if (entry != "")
                    {
                        if (entry == value)
                        {
                            position = i;
                            break;
                        }
                    }
                }

                // A value not present in the list leaves the file untouched.
                if (position < 0)
                {
                    return;
                }

                // One direction flag moves value toward the start; any other value of direction
                // moves it toward the end. Example: parts "", "a", "b", "c", "" with value "c"
                // (position 3) and steps 1 give target 2; entries[3] becomes "b" and entries[2]
                // becomes "c", giving "", "a", "c", "b", "".
                if (direction == StringDecoder.q("MQA="))
                {
                    target = position - steps;
                    // Clamping to 0 lets value move into the leading empty slot, so a large step
                    // count puts it first.
                    if (target < 0)
                    {
                        target = 0;
                    }

                    // Each entry between target and the old position shifts one place toward the
                    // end, reading from a fresh split of the unchanged list so earlier writes to
                    // entries do not cascade.
                    for (int i = position; i > target; i--)
                    {
                        entries[i] = list.Split(',')[i - 1];
                    }

                    entries[target] = value;
                }
                else
                {
                    target = position + steps;
                    // Clamping to count - 1 lets value move into the trailing empty slot, so a
                    // large step count puts it last.
                    if (target >= count)
                    {
                        target = count - 1;
                    }

                    // Mirrors the other branch: entries between the old position and target shift
                    // one place toward the start.
                    for (int i = position; i < target; i++)
                    {
                        entries[i] = list.Split(',')[i + 1];
                    }

                    entries[target] = value;
                }

                // Rebuilds the list with a leading delimiter and a delimiter after every entry,
                // then merges the separators that empty slots leave next to each other.
                list = StringDecoder.q("LAA=");
                for (int i = 0; i < count; i++)
                {
                    list = list + entries[i] + StringDecoder.q("LAA=");
                }

                list = list.Replace(StringDecoder.q("LAAsAA=="), StringDecoder.q("LAA="));
                ConfigUtils.UpdateXmlNode(listPath, StringDecoder.q(""), StringDecoder.q(""), list);
            }
        }

        /// <summary>
        /// Resolves both the site root and the candidate to full paths, which normalizes
        /// parent-folder segments, and accepts the candidate only if it starts with the root,
        /// ignoring case.
        /// </summary>
        private static bool IsInsideBase(string path)
        {
            string root = Path.GetFullPath(HttpContext.Current.Server.MapPath(StringDecoder.q("")));
            // Ending the root with a separator stops a sibling folder from passing the check, e.g.
            // C:\site2\x would otherwise start with C:\site.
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
        public static string ValidateUserName(string name)
        {
            // The removed substring does not count toward the length limit or the character check
            // below.
            name = name.Replace(StringDecoder.q("XwA="), "");
            string ret = "";
            // Accepted lengths are 5 through 17 inclusive; an empty result means the name passed.
            if (name.Length < 5 || name.Length > 17)
            {
                ret = StringDecoder.q("PABiAHIAPgAQXvdTMXU2AC0AMQA2ACpOV1sme8R+EGICMA==");
            }

            // This check runs after the length check, so its message replaces the length message
            // when both fail.
            if (!IsValidString(name))
            {
                ret = StringDecoder.q("");
            }

            return ret;
        }

        /// <summary>
        /// 验证密码
        /// </summary>
        public static string ValidatePassword(string password)
        {
            string ret = "";
            // Only the length is checked, with the same 5 to 17 range as user names; the content
            // is not checked.
            if (password.Length < 5 || password.Length > 17)
            {
                ret = StringDecoder.q("PABiAHIAPgDGWwF4MXU2AC0AMQA2ACpOV1sme8R+EGICMA==");
            }

            return ret;
        }

        /// <summary>
        /// 验证电话
        /// </summary>
        public static bool IsPhoneNumber(string str)
        {
            // The removed substring is ignored before matching, and a new Regex is built on every
            // call.
            str = str.Replace(StringDecoder.q("LQA="), "");
            Regex re = new Regex(StringDecoder.q(""));
            return re.IsMatch(str);
        }

        /// <summary>
        /// 是否合法邮件
        /// </summary>
        public static bool IsValidEmail(string strIn)
        {
            // A null strIn makes Regex.IsMatch throw rather than return false.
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
            // The static Regex.IsMatch reuses the framework's cache of parsed patterns, unlike
            // IsPhoneNumber and IsNumeric, which build a new Regex on each call.
            return Regex.IsMatch(strIn, StringDecoder.q("XgBbAEEALQBaAGEALQB6ADAALQA5AF0AKwAkAA=="));
        }
    }
}
