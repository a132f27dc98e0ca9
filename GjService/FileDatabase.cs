/*
 * Keeps member relations, recent-activity lists, messages and counters as small XML files under
 * App_Data, one file per list and member. It also counts the shard folders under inc/public. A
 * relation list holds ids between commas, so membership is a substring test for ,id, and updates
 * remove the id and then prepend it again. ListFile creates a missing file before any read or
 * write, so a query on an unknown member gives the negative flag instead of failing. Relations are
 * directional: Follow(a, b) puts a in b's list, and the Is... methods read that list back with
 * their arguments in different orders.
 */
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
        public static int ShardCount()
        {
            // Counts consecutive shard folders from 2 upward and returns at least 1. Folder 1 is
            // assumed to exist, and a gap ends the count: with 1, 2, 3 and 5 present, the result
            // is 3.
            int n = 1;
            while (Directory.Exists(HttpContext.Current.Server.MapPath("~/inc/public/" + (n + 1)))) n++;
            return n;
        }

        // 列表文件 App_Data/{list}/{member}.xml，内容为 ,a,b,
        static string ListFile(string list, string member)
        {
            // A member name containing a slash, backslash or dot is mapped to "_" so the path
            // stays inside the list folder. All such names then share one file.
            if (member.IndexOfAny(new char[] { '/', '\\', '.' }) >= 0) member = "_";
            string file = HttpContext.Current.Server.MapPath("~/App_Data/" + list + "/" + member + ".xml");
            if (!File.Exists(file))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                // A new file starts with a single comma, so the ,id, test also works for the first
                // entry added.
                File.WriteAllText(file, "<lb>,</lb>");
            }
            return file;
        }

        static string IsInList(string list, string member, string id)
        {
            return ConfigUtils.ReadXmlValue(ListFile(list, member), "lb", "").Contains("," + id + ",") ? StringHelper.DecodeText("MQA=") : StringHelper.DecodeText("MAA=");
        }

        static void SetInList(string list, string member, string id, bool add)
        {
            string file = ListFile(list, member);
            // Removes every ,id, before the optional prepend, so adding an existing id moves it to
            // the front instead of duplicating it. Example: ,a,b, with c added becomes ,c,a,b,,
            // and removing b then gives ,c,a,.
            string entries = ConfigUtils.ReadXmlValue(file, "lb", "").Replace("," + id + ",", ",");
            if (add) entries = "," + id + entries;
            ConfigUtils.UpdateXmlNode(file, "lb", "", entries);
        }

        /// <summary>b 关注了 a</summary>
        public static string IsFollowedBy(string a, string b) { return IsInList("gz", b, a); }
        /// <summary>a 是 b 的粉丝</summary>
        public static string IsFollowerOf(string a, string b) { return IsInList("gz", a, b); }
        /// <summary>互相关注即联系人</summary>
        public static string IsContact(string a, string b)
        {
            // Contact means both directions hold: a is in b's follow list and b is in a's.
            return IsFollowedBy(a, b) == StringHelper.DecodeText("MQA=") && IsFollowerOf(a, b) == StringHelper.DecodeText("MQA=") ? StringHelper.DecodeText("MQA=") : StringHelper.DecodeText("MAA=");
        }
        /// <summary>a 在 b 的黑名单中</summary>
        public static string IsBlacklisted(string a, string b) { return IsInList("hmd", b, a); }
        /// <summary>a 在全站黑名单中</summary>
        public static string IsBlacklisted(string a) { return IsInList("hmd", "", a); }

        public static void Follow(string a, string b) { SetInList("gz", b, a, true); }
        public static void Unfollow(string a, string b) { SetInList("gz", b, a, false); }
        /// <summary>
        /// Blacklisting a in b's list also removes b from a's follow list.
        /// </summary>
        public static void AddToBlacklist(string a, string b) { SetInList("hmd", b, a, true); Unfollow(b, a); }
        public static void RemoveFromBlacklist(string a, string b) { SetInList("hmd", b, a, false); }
        /// <summary>
        /// Removes only a from b's follow list, which is enough to end the mutual contact.
        /// </summary>
        public static void RemoveContact(string a, string b) { Unfollow(a, b); }

        /// <summary>最近登录、最近活动、最新注册</summary>
        public static void AddRecentSignIn(string member) { SetInList("zj", "dl", member, true); }
        /// <summary>
        /// These recent lists grow without limit, newest first, with each member at most once.
        /// </summary>
        public static void AddRecentActivity(string member) { SetInList("zj", "hd", member, true); }
        public static void AddRecentRegistration(string member) { SetInList("zj", "reg", member, true); }

        /// <summary>
        /// 给会员发站内消息
        /// </summary>
        public static void SendMessage(string member, string message)
        {
            string file = ListFile("xx", member);
            // Each message is inserted as an xx node under lb in the member's own message file,
            // which is created on demand like the relation lists.
            ConfigUtils.InsertXmlNode(file, "lb", "xx", "", message);
        }

        // 计数 App_Data/js/{list}.xml 中 <js id="...">n</js>
        static int Count(string list, string id)
        {
            int n = 0;
            // Reads the js node whose id attribute matches. Quotes are stripped from the id to
            // keep it from closing the quoted XPath value. A missing or non-numeric node counts as
            // 0. Nothing in this class writes these counts.
            int.TryParse(ConfigUtils.ReadXmlValue(ListFile("js", list), "lb/js[@id='" + id.Replace("'", "") + "']", ""), out n);
            return n;
        }

        /// <summary>回复数</summary>
        public static int ReplyCount(string id, string page) { return Count("pl", id + "_" + page); }
        /// <summary>未读数</summary>
        public static int UnreadReplyCount(string board, string section, string member) { return Count("wd", board + "_" + section + "_" + member); }
        /// <summary>
        /// Unread keys join the board, an optional section and the member with underscores; for
        /// example, board 5 and member tom give 5_tom.
        /// </summary>
        public static int UnreadChatCount(string board, string member) { return Count("wd", board + "_" + member); }

        /// <summary>
        /// 时间显示
        /// </summary>
        public static string FormatTime(string time)
        {
            DateTime t;
            // Input that cannot be parsed is returned unchanged.
            return DateTime.TryParse(time, out t) ? t.ToString("yyyy-MM-dd HH:mm") : time;
        }
    }
}
