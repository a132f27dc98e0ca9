using System;
using System.Web;
using System.IO;
using System.Text;
using FileStore;

namespace FileStore
{
    public class PageStore
    {
        public static string ResolveValue(string lx, string cs)
        {
            string back = "";
            string strDir = "";
            string Mpath = HttpContext.Current.Server.MapPath(StringDecoder.q(""));
            if (File.Exists(Mpath))
            {
                strDir = ConfigUtils.ReadXmlValue(Mpath, StringDecoder.q(""), StringDecoder.q(""));
                int i = strDir.Split(',').Length;
                string _code = "";
                for (int j = 0; j < i; j++)
                {
                    string dirname = strDir.Split(',')[j];
                    if (dirname != "")
                    {
                        string xpath = HttpContext.Current.Server.MapPath(StringDecoder.q("") + dirname + StringDecoder.q("LwA=") + dirname + StringDecoder.q(""));
                        string kdmk = null; string kdcode = null;
                        kdmk = ConfigUtils.ReadXmlValue(xpath, StringDecoder.q(""), StringDecoder.q("awBqAGkAZAA="));
                        kdcode = ConfigUtils.ReadXmlValue(xpath, StringDecoder.q(""), StringDecoder.q(""));
                        int cc = kdmk.Split(',').Length;
                        for (int z = 0; z < cc; z++)
                        {
                            string kd_mk = kdmk.Split(',')[z];
                            string kd_code = kdcode.Split(',')[z];
                            if (kd_mk == StringDecoder.q("") & kd_code == lx)
                            {
                                string kdlmk = ConfigUtils.ReadXmlValue(xpath, StringDecoder.q(""), StringDecoder.q("awBqAGkAZAA="));
                                string kdlcode = ConfigUtils.ReadXmlValue(xpath, StringDecoder.q(""), StringDecoder.q(""));
                                if (cs == StringDecoder.q(""))
                                {
                                    kdlmk = ConfigUtils.ReadXmlValue(xpath, StringDecoder.q(""), StringDecoder.q("awBqAGkAZAA="));
                                    kdlcode = ConfigUtils.ReadXmlValue(xpath, StringDecoder.q(""), StringDecoder.q(""));
                                }
                                int cch = kdlmk.Split(',').Length;
                                for (int m = 0; m < cch; m++)
                                {
                                    string kdl_code = kdlmk.Split(',')[m];
                                    string k_code = kdlcode.Split(',')[m];
                                    if (kdl_code == cs)
                                    {
                                        _code = k_code;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                if (_code == "")
                {
                    strDir = "";
                }
                else
                {
                    strDir = UrlTextCodec.UrlDecodeText(_code);
                }
            }
            return strDir;
        }

        //修改订单状态
        public static void UpdateRecord(string lx, string mk, string id, string zfzt, string ddzt, string gh)
        {
            int u_zfzt = 0; int u_ddzt = 0; int _lx = 0;
            string zhuangtai = StringDecoder.q("MAA=");
            string Mpath = HttpContext.Current.Server.MapPath(StringDecoder.q("") + mk + StringDecoder.q("LwA=") + mk + StringDecoder.q("LwA=") + id + StringDecoder.q("LwA=") + id + StringDecoder.q(""));
            string[] strnum;
            if (!IsWithinBase(Mpath, HttpContext.Current.Server.MapPath(StringDecoder.q(""))))
            {
                return;
            }
            if (File.Exists(Mpath))
            {
                string info = ConfigUtils.ReadXmlValue(Mpath, StringDecoder.q(""), StringDecoder.q("awBqAGkAZAA="));
                string info2 = ConfigUtils.ReadXmlValue(Mpath, StringDecoder.q(""), StringDecoder.q(""));
                strnum = info2.Split(',');
                int num = info.Split(',').Length;
                int nums = 0;
                for (int j = 0; j < num; j++)
                {
                    string name = info.Split(',')[j];
                    string sum = info2.Split(',')[j];
                    if (name == StringDecoder.q("")) { u_zfzt = j; nums++; }
                    if (name == StringDecoder.q("")) { u_ddzt = j; nums++; }
                    if (name == StringDecoder.q("")) { _lx = j; nums++; }

                }
                if (nums == 3) { zhuangtai = StringDecoder.q("MQA="); }
                if (zhuangtai == StringDecoder.q("MQA="))
                {
                    strnum[u_zfzt] = zfzt;
                    strnum[u_ddzt] = ddzt;
                    strnum[_lx] = lx;
                    info2 = "";
                    for (int j = 0; j < num; j++)
                    {
                        info2 = info2 + strnum[j] + StringDecoder.q("LAA=");
                    }
                    if (gh != "")
                    {
                        info2 = info2.Replace(StringDecoder.q("LAAqZ3t2RpYsAA=="), StringDecoder.q("LAA=") + gh + StringDecoder.q("LAA="));
                        LinkMarkup.SaveEntries(StringDecoder.q("MAA="), id, mk, gh, "", StringDecoder.q("MQA="), StringDecoder.q("MAA="));
                    }
                    ConfigUtils.UpdateXmlNode(Mpath, StringDecoder.q(""), StringDecoder.q(""), info2);
                }
            }
        }

        //生成静态
        public static void WriteHtmlFile(string s, string p0)
        {
            string p = StringDecoder.q("") + p0 + StringDecoder.q("");
            string target = HttpContext.Current.Server.MapPath(p);
            if (!IsWithinBase(target, HttpContext.Current.Server.MapPath(StringDecoder.q(""))))
            {
                throw new ArgumentException("p0");
            }
            StreamWriter sw = new StreamWriter(target, false, Encoding.UTF8);
            sw.Write(s);
            sw.Close();
            sw.Dispose();
        }

        //删除静态
        public static void htmldel(string p0)
        {
            string p = StringDecoder.q("") + p0 + StringDecoder.q("");
            try
            {
                string target = HttpContext.Current.Server.MapPath(p);
                if (IsWithinBase(target, HttpContext.Current.Server.MapPath(StringDecoder.q(""))))
                {
                    File.Delete(target);
                }
            }
            catch { }
        }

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
