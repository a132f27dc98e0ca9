/*
 * Resolves values from comma-separated lists stored in XML files, rewrites status fields in one
 * record's XML file, and writes or deletes generated HTML files. Every path comes from
 * HttpContext.Current.Server.MapPath, so each method needs a live request. ResolveValue reads a
 * list of folders, then searches each folder's paired key and code lists. UpdateRecord rewrites
 * three fields of a record in place and can pass a marker value on to LinkMarkup.SaveEntries. The
 * three methods that change files each test the mapped target with IsWithinBase before touching
 * the disk.
 */
using System;
using System.Web;
using System.IO;
using System.Text;
using FileStore;

namespace FileStore
{
    public class PageStore
    {
        /// <summary>
        /// Returns the code paired with subKey inside the entry whose code equals type, passed
        /// through UrlTextCodec.UrlDecodeText. It returns an empty string when the folder list file
        /// is missing or no pair matches. Keys and codes are parallel comma lists: item z of one
        /// pairs with item z of the other. The code list therefore needs at least as many items as
        /// the key list, or the indexer throws.
        /// </summary>
        public static string ResolveValue(string type, string subKey)
        {
            string folderList = "";
            string listPath = HttpContext.Current.Server.MapPath(StringDecoder.q(""));
            if (File.Exists(listPath))
            {
                folderList = ConfigUtils.ReadXmlValue(listPath, StringDecoder.q(""), StringDecoder.q(""));
                int folderCount = folderList.Split(',').Length;
                string found = "";
                // Every folder and every key is scanned even after a match. A later match
                // overwrites found, so the last match in list order is the one returned.
                for (int j = 0; j < folderCount; j++)
                {
                    string folder = folderList.Split(',')[j];
                    // Empty items, such as those produced by a leading or trailing comma, are
                    // skipped.
                    if (folder != "")
                    {
                        string folderFile = HttpContext.Current.Server.MapPath(StringDecoder.q("") + folder + StringDecoder.q("LwA=") + folder + StringDecoder.q(""));
                        string keys = ConfigUtils.ReadXmlValue(folderFile, StringDecoder.q(""), StringDecoder.q("awBqAGkAZAA="));
                        string codes = ConfigUtils.ReadXmlValue(folderFile, StringDecoder.q(""), StringDecoder.q(""));
                        int keyCount = keys.Split(',').Length;
                        for (int z = 0; z < keyCount; z++)
                        {
                            string key = keys.Split(',')[z];
                            string code = codes.Split(',')[z];
                            if (key == StringDecoder.q("") & code == type)
                            {
                                string subKeys = ConfigUtils.ReadXmlValue(folderFile, StringDecoder.q(""), StringDecoder.q("awBqAGkAZAA="));
                                string subCodes = ConfigUtils.ReadXmlValue(folderFile, StringDecoder.q(""), StringDecoder.q(""));
                                if (subKey == StringDecoder.q(""))
                                {
                                    subKeys = ConfigUtils.ReadXmlValue(folderFile, StringDecoder.q(""), StringDecoder.q("awBqAGkAZAA="));
                                    subCodes = ConfigUtils.ReadXmlValue(folderFile, StringDecoder.q(""), StringDecoder.q(""));
                                }
                                int subKeyCount = subKeys.Split(',').Length;
                                // This break ends only the sub-key loop; the outer loops keep
                                // going.
                                for (int m = 0; m < subKeyCount; m++)
                                {
                                    string candidate = subKeys.Split(',')[m];
                                    string subCode = subCodes.Split(',')[m];
                                    if (candidate == subKey)
                                    {
                                        found = subCode;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // folderList still holds the raw folder list at this point. It is cleared here so
                // that text is not returned when nothing matched.
                if (found == "")
                {
                    folderList = "";
                }
                else
                {
                    folderList = UrlTextCodec.UrlDecodeText(found);
                }
            }
            return folderList;
        }

        //修改订单状态
        public static void UpdateRecord(string type, string moduleName, string id, string paymentStatus, string orderStatus, string gh)
        {
            // Positions of the three status fields in the record's name list. They stay 0 until
            // matched, which is why the write below waits until all three are found.
            int paymentIndex = 0; int orderIndex = 0; int typeIndex = 0;
            string found = StringDecoder.q("MAA=");
            string recordPath = HttpContext.Current.Server.MapPath(StringDecoder.q("") + moduleName + StringDecoder.q("LwA=") + moduleName + StringDecoder.q("LwA=") + id + StringDecoder.q("LwA=") + id + StringDecoder.q(""));
            string[] values;
            // Refuses any mapped path outside the base directory, so moduleName or id containing
            // relative segments cannot reach other files.
            if (!IsWithinBase(recordPath, HttpContext.Current.Server.MapPath(StringDecoder.q(""))))
            {
                return;
            }
            if (File.Exists(recordPath))
            {
                string names = ConfigUtils.ReadXmlValue(recordPath, StringDecoder.q(""), StringDecoder.q("awBqAGkAZAA="));
                string valueList = ConfigUtils.ReadXmlValue(recordPath, StringDecoder.q(""), StringDecoder.q(""));
                values = valueList.Split(',');
                // Names and values are parallel lists, and valueList is indexed with the same j,
                // so it needs at least fieldCount items.
                int fieldCount = names.Split(',').Length;
                int matched = 0;
                for (int j = 0; j < fieldCount; j++)
                {
                    string name = names.Split(',')[j];
                    string value = valueList.Split(',')[j];
                    // matched counts hits, not distinct fields, so a name listed twice also adds
                    // to it; each later hit also moves that field's index.
                    if (name == StringDecoder.q("")) { paymentIndex = j; matched++; }
                    if (name == StringDecoder.q("")) { orderIndex = j; matched++; }
                    if (name == StringDecoder.q("")) { typeIndex = j; matched++; }

                }
                if (matched == 3) { found = StringDecoder.q("MQA="); }
                if (found == StringDecoder.q("MQA="))
                {
                    values[paymentIndex] = paymentStatus;
                    values[orderIndex] = orderStatus;
                    values[typeIndex] = type;
                    valueList = "";
                    // Rebuilds the list from the first fieldCount values and appends the separator
                    // after each one. The result always ends with a separator, and any values past
                    // fieldCount are dropped.
                    for (int j = 0; j < fieldCount; j++)
                    {
                        valueList = valueList + values[j] + StringDecoder.q("LAA=");
                    }
                    // When gh is given, a fixed marker in the rebuilt list is replaced by gh
                    // between separators. The same gh is also recorded through
                    // LinkMarkup.SaveEntries together with id and moduleName.
                    if (gh != "")
                    {
                        valueList = valueList.Replace(StringDecoder.q("LAAqZ3t2RpYsAA=="), StringDecoder.q("LAA=") + gh + StringDecoder.q("LAA="));
                        LinkMarkup.SaveEntries(StringDecoder.q("MAA="), id, moduleName, gh, "", StringDecoder.q("MQA="), StringDecoder.q("MAA="));
                    }
                    // This is the only write that stores the change. If the file lacks any of the
                    // three names, nothing is written.
                    ConfigUtils.UpdateXmlNode(recordPath, StringDecoder.q(""), StringDecoder.q(""), valueList);
                }
            }
        }

        //生成静态
        public static void WriteHtmlFile(string html, string name)
        {
            string virtualPath = StringDecoder.q("") + name + StringDecoder.q("");
            string target = HttpContext.Current.Server.MapPath(virtualPath);
            // A target outside the base directory throws ArgumentException instead of writing.
            if (!IsWithinBase(target, HttpContext.Current.Server.MapPath(StringDecoder.q(""))))
            {
                throw new ArgumentException("name");
            }
            // append is false, so an existing file is overwritten with UTF-8 text.
            StreamWriter writer = new StreamWriter(target, false, Encoding.UTF8);
            writer.Write(html);
            writer.Close();
            writer.Dispose();
        }

        //删除静态
        public static void DeleteHtmlFile(string name)
        {
            string virtualPath = StringDecoder.q("") + name + StringDecoder.q("");
            // Every exception is swallowed, including a mapping failure or a missing file. A
            // target outside the base is skipped without notice. Callers therefore cannot tell
            // whether anything was deleted.
            try
            {
                string target = HttpContext.Current.Server.MapPath(virtualPath);
                if (IsWithinBase(target, HttpContext.Current.Server.MapPath(StringDecoder.q(""))))
                {
                    File.Delete(target);
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns true when path, once made absolute, starts with the directory part of basePath
        /// plus a separator, compared ignoring case. GetDirectoryName drops the last segment, so a
        /// full base of C:\site\data\page.xml gives the root C:\site\data\. The added separator
        /// keeps C:\site\database\x from passing. For a drive root GetDirectoryName returns null,
        /// and the base itself is used.
        /// </summary>
        private static bool IsWithinBase(string path, string basePath)
        {
            string fullBase = Path.GetFullPath(basePath);
            string root = Path.GetDirectoryName(fullBase) ?? fullBase;
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
