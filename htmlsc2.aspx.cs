/*
 * Takes category folders, level lists and model ids from the query string and runs in one of three
 * modes. In mode "1", create walks the category tree and writes one record per category into an
 * index.aspx file. In mode "2", set by an act value, the first record of that file is read, its
 * template page is written to disk, and the record is removed once the pages run out. Each step
 * ends with a pagesign HTML comment carrying the folder and page size. Without the required
 * values, the collected alert messages are written instead.
 */
using System;
using FileStore;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;
public partial class admin2_htmlsc2 : System.Web.UI.Page
{
    /// <summary>
    /// Entry count taken from the category XML list, minus two; stays 0 when that file is missing.
    /// </summary>
    int tln = 0;
    string classstr = "";
    string folder = "";
    string id = "";
    string lmid = "0";
    string mode = "1";
    int pageSize = 5;
    int PageIndex = 1;
    string member = "0";
    string out1 = "";
    string output = "";
    string pagePath = "";
    /// <summary>
    /// Only set when tln is positive, so otherwise it stays 0 and any PageIndex of 1 or more counts
    /// as past the end.
    /// </summary>
    int pagecount = 0;
    string oldtext = "";
    string relpath = "";
    string newtext1 = "";
    string memberId = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            member = GjService.GJ_Helper.CurrentMember();
            string signedInId = member.Split('|')[0];
            string signedInName = member.Split('|')[1];
            string signedInLevel = member.Split('|')[2];
            memberId = signedInId;
            if (Convert.ToInt32(signedInLevel) < 60)
            {
                HttpContext.Current.Response.Write("");
                return;
            }
        }
        catch
        {
            string errstr = GjService.GJ_Helper.SignInPrompt("3");
            HttpContext.Current.Response.Write(errstr);
            return;
        }

        if (GjService.GJ_Helper.ModulePermission(memberId, "html", 1) != "1")
        {
            HttpContext.Current.Response.Write("");
            return;
        }     

        // A PageIndex that does not parse falls back to 1; zero or negative values are kept as
        // parsed.
        if (Request.QueryString["PageIndex"] != null)
        {
            string PageIndex1 = Request.QueryString["PageIndex"].ToString();
            if (!int.TryParse(PageIndex1, out PageIndex))
            {
                PageIndex = 1;
            }
        } 

        if (Request.QueryString["pageSize"] != null)
        {
            string PageIndex1 = Request.QueryString["pageSize"].ToString();
            // A pageSize below 1 is reset to 5, which keeps the page-count division in WritePage
            // from dividing by zero.
            if (!int.TryParse(PageIndex1, out pageSize) || pageSize < 1)
            {
                pageSize = 5;
            }
        }

        #region 获取从上一步回传过来的4种参数        
        // Each of the three required values, when missing, sets mode to "0" and appends a message
        // to output, which the last branch writes back.
        if (Request.QueryString[StringHelper.DecodeText("eQB5AA==")] != null)
        {
            classstr = Request.QueryString[StringHelper.DecodeText("eQB5AA==")].ToString();
        }
        else
        {
            mode = "0";
            output = output + StringHelper.DecodeText("SHIsZypnCZDpYg==");
        }

        if (Request.QueryString[StringHelper.DecodeText("bQBrAHMAeQA=")] != null)
        {
            folder = Request.QueryString[StringHelper.DecodeText("bQBrAHMAeQA=")].ToString();
        }
        else
        {
            mode = "0";
            output = output + "<script>alert('没有分类栏目可更新！');location.href='admin2.aspx?table=cf_html1'</script>";
        }

        if (Request.QueryString["id"] != null)
        {
            id = Request.QueryString["id"].ToString();
        }
        else
        {
            mode = "0";
            output = output + "<script>alert('没有分类栏目可更新！');location.href='admin2.aspx?table=cf_html1'</script>";
        }

        // This check runs after the required ones, so an act value switches to mode "2" even when
        // a required value was missing.
        if (Request.QueryString["act"] != null)
        {
            pagePath = Request.QueryString["act"].ToString();
            mode = "2";
        }
        #endregion

        //一键生成所有分类
        if (mode == "1")
        {
            // The lists are joined and their commas stripped to form the folder that holds
            // index.aspx; for example folder "news", classstr "1" and id "3" give "news13".
            pagePath = folder + classstr + id;
            pagePath = pagePath.Replace(",", "");
            //删除原首页
            string p1 = ".aspx";
            string indexFile = Server.MapPath("~/"+ pagePath +"/index"+ p1 +"");
            if (System.IO.File.Exists(indexFile))
            {
                // Deleting first matters because AppendAllText below adds to an existing file
                // instead of replacing it.
                System.IO.File.Delete(indexFile);
            }

            string[] folders = folder.Split(','); //栏目ID数组
            int folderCount = folders.Length;
            string[] modelIds = id.Split(',');  //模型ID数组
            int modelCount = modelIds.Length;
            string[] levels = classstr.Split(',');  //栏目级数数组
            int levelCount = levels.Length;
            string created = "";
            // Every non-empty level is combined with every non-empty model id and every folder, so
            // create runs levels × models × folders times, always starting from lmid "0" as the
            // root.
            for (int i = 0; i < levelCount; i++)
            {
                if (levels[i] != "")
                {
                    for (int j = 0; j < modelCount; j++)
                    {
                        string modelId = modelIds[j];
                        if (modelId != "")
                        {
                            for (int y = 0; y < folderCount; y++)
                            {
                                relpath = folders[y] + "/";
                                created = create(relpath, lmid, levels[i], modelId);
                                if (created != "")
                                {
                                    // Each non-empty result gets the decoded separator appended;
                                    // the doubled separators this produces are collapsed after the
                                    // loops.
                                    output = output + created + StringHelper.DecodeText("PABiAHIAPgA=");
                                }
                            }
                        }
                    }
                }
            }
            output = output.Replace(StringHelper.DecodeText("PABiAHIAPgA8AGIAcgA+AA=="), StringHelper.DecodeText("PABiAHIAPgA="));
            // The collected records become the new index.aspx, which mode "2" reads one record at
            // a time.
            System.IO.File.AppendAllText(indexFile, output, System.Text.Encoding.UTF8);

            // Unlike the pagesign written by WritePage, this one carries no page index.
            HttpContext.Current.Response.Write("<!-- pagesign=generhtml|" + pagePath + "|" + pageSize + "| -->");
        }
        //处理每页的数据
        else if (mode == "2")
        {
            string p1 = Server.MapPath("~/" + pagePath + "/index.aspx");
            System.IO.FileInfo file = new System.IO.FileInfo(p1);
            long size = 0;
            try
            {
                // A missing file makes Length throw; size then stays 0 and the else branch calls
                // File.Delete, which does not fail for an absent file.
                size = file.Length;
            }
            catch { }
            // Only a file longer than 18 bytes is processed; a shorter one is removed and the
            // decoded message is written instead.
            if (size > 18)
            {
                RegeneratePage(p1);
            }
            else
            {
                System.IO.File.Delete(p1);
                Response.Write(StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AJwBiAGwAdQBlACcAPgAEWQZ0jFsQYjwAZgBvAG4AdAA+ACAAPABhACAAaAByAGUAZgA9ACcAbwA2AC4AYQBzAHAAeAAnACAAcwB0AHkAbABlAD0AJwBjAG8AbABvAHIAOgByAGUAZAA7AGYAbwBuAHQALQBzAGkAegBlADoAMQAyAHAAeAA7ACcAIAB0AGEAcgBnAGUAdAA9ACcAXwBwAGEAcgBlAG4AdAAnAD4ASABUAE0ATABPbciJPAAvAGEAPgA="));
            }
        }
        else
        {
            HttpContext.Current.Response.Write(output);
            //如果没有获取到classstr文件夹 id或pagesize直接返回

            return;
        }
    }

    #region 按页开始...
    /// <summary>
    /// 处理分页
    /// </summary>
    private void RegeneratePage(string p1)
    {
        // Reads the index file written in mode "1", takes its first record and hands it to
        // WritePage or WriteWithoutTemplate; if the file cannot be opened, a message with the path
        // is written and nothing else happens.
        System.IO.StreamReader reader;
        try
        {
            reader = new System.IO.StreamReader(p1, System.Text.Encoding.Default);
        }
        catch
        {
            Response.Write("?:" + p1 + "</font>");
        return;
        }
        oldtext = reader.ReadToEnd();

        reader.Close();
        reader.Dispose();

        //获取先旧数据
        newtext1 = oldtext.Split('<')[0];
        // newtext1 is the text before the first '<', taken as the first record, and x11 is its
        // first comma field. Each txt value is the text after a key marker up to the next comma,
        // while txt4 runs to the record's end. A missing marker makes Split('|')[1] throw, and
        // nothing here catches it.
        string x11 = newtext1.Split(',')[0];
        string txt1 = newtext1.Replace(StringHelper.DecodeText("eQB5AD0A"), "|").Split('|')[1].Split(',')[0];
        string txt2 = newtext1.Replace("nxa=", "|").Split('|')[1].Split(',')[0];
        string txt3 = newtext1.Replace("page=", "|").Split('|')[1].Split(',')[0];
        string txt4 = newtext1.Replace(StringHelper.DecodeText("YwBtAGwAPQA="), "|").Split('|')[1];
        // mbid is the part of txt4 before its first '/'.
        string mbid = txt4.Split('/')[0];
        string ver = HtmlBuilder.TemplateDetails(mbid);//获取版本号
        // TemplateDetails returns a '|'-separated string. Field 4 is checked when txt2 is "1",
        // otherwise field 1. A "0" there sends the record to WriteWithoutTemplate; otherwise
        // WritePage gets type "5" or "2" respectively.
        if (txt2 == "1")
        {
            if (ver.Split('|')[4] == "0") //没插标签时
            {
                WriteWithoutTemplate();
            }
            else
            {
                WritePage(mbid, "5", txt1, txt4, x11, txt2, txt3);
            }
        }
        else
        {
            if (ver.Split('|')[1] == "0") //没插标签时
            {
                WriteWithoutTemplate();
            }
            else
            {
                WritePage(mbid, "2", txt1, txt4, x11, txt2, txt3);
            }
        }
    }

    /// <summary>
    /// Overwrites index.aspx without the first record and its following separator, so each call
    /// consumes one record, then writes the pagesign comment without a page index.
    /// </summary>
    private void WriteWithoutTemplate()
    {
        string newname = Server.MapPath("~/" + pagePath + "/index.aspx");
        string a = oldtext.Replace(newtext1 + StringHelper.DecodeText("PABiAHIAPgA="), "");
        System.IO.File.WriteAllText(newname, a, System.Text.Encoding.UTF8);
        
        HttpContext.Current.Response.Write("<!-- pagesign=generhtml|" + pagePath + "|" + pageSize + "| -->");
    }
    #endregion
    #region 按模块开始...
    /// <summary>
    /// Recursively lists child categories. path is extended with the segments of classid after the
    /// first '_', so classid "0_5_7" on "news/" gives "news/5/7/". The classid value is then read
    /// from that folder. Each of the first 50 non-empty entries is recursed into first and then
    /// added as one HTML-encoded record, and all results are concatenated into one string.
    /// </summary>
    private string create(string path, string classid, string classlevel, string ctname)
    {
        //判断是否有参数 重新切割，然后再合并
        string[] b = classid.Split('_');
        int bx = b.Length;
        string atxt;
        if (bx > 1)
        {
            atxt = "";
            for (int i = 1; i < bx; i++)
            {
                atxt = atxt + classid.Split('_')[i] + "/";
            }
            path = path + atxt; //形成路径 如/news/2011/11?id=9a8b6s/
        }

        string via = "";
        int y = 1;
        string m1 = Server.MapPath("~/" + path + "/");
        string txt2 = ConfigUtils.ReadXmlValue(m1, "<classid>", "");
        string[] c = txt2.Split(',');
        int cx = c.Length;
        y = cx;
        // Only the first 50 entries are visited.
        if (y > 50)
        {
            y = 50;
        }
        for (int i = 0; i < y; i++)
        {
            string a1 = txt2.Split(',')[i];
            if (a1 != "")
            {
                string a2 = classid + "_" + a1;
                string a3 = create(path, a2, classlevel, ctname);
                if (a3 != "")
                {
                    via = via + a3;
                }
                via = via + HttpUtility.HtmlEncode(a1) + StringHelper.DecodeText("LABzAGMAPQA=") + HttpUtility.HtmlEncode(classid) + StringHelper.DecodeText("LAB5AHkAPQA=") + HttpUtility.HtmlEncode(classlevel) + StringHelper.DecodeText("LABzAGoAPQA=") + HttpUtility.HtmlEncode(ctname) + ",ysj=" + HttpUtility.HtmlEncode(path) + StringHelper.DecodeText("PABiAHIAPgA=");//每次生成完毕打入标签到txt，更改页数和连接
            }
        }

        // Splitting on '/' detects a single-segment path: "news/" gives ["news",""], which adds a
        // record for the top folder itself, while "news/5/" gives d[1] "5" and skips it. A path
        // with no '/' would make d[1] throw, so callers pass paths ending in '/'.
        string files = path.Replace("/", "~");
        string[] d = files.Split('~');
        if (d[1] == "" && d[0] != "")
        {
            via = via + HttpUtility.HtmlEncode(d[0]) + StringHelper.DecodeText("LABzAGMAPQAsAHkAeQA9AA==") + HttpUtility.HtmlEncode(classlevel) + StringHelper.DecodeText("LABzAGoAPQA=") + HttpUtility.HtmlEncode(ctname) + ",ysj=" + HttpUtility.HtmlEncode(path) + StringHelper.DecodeText("PABiAHIAPgA=");
        }

        return via;
    }
    //生成分页静态
    private void WritePage(string mbid, string type, string yy, string ysj, string yearname, string sc, string aaa)
    {
        // j1 locates the XML list: mbid/yy_sc when aaa is empty, otherwise ysj plus yearname and
        // '/', then a decoded prefix and yy_sc.
        string j1;
        if (aaa == "")
        {
            j1 = mbid + "/" + yy + "_" + sc;
        }
        else
        {
            string j0 = ysj + yearname + "/";
            j1 = j0 + StringHelper.DecodeText("eAB4AA==") + yy + "_" + sc;
        }

        string j5 = System.Web.HttpContext.Current.Server.MapPath("~/" + j1 + ".xml");
        string list = "";
        if (System.IO.File.Exists(j5))
        {
            list = ConfigUtils.ReadXmlValue(j5, "<classid>", "");
            list = list.Replace(StringHelper.DecodeText("LAAsAA=="), ",");
            // Two split pieces are not counted; for example 12 pieces give tln 10, which with
            // pageSize 5 makes 2 pages, while a tln of 11 makes 3.
            tln = list.Split(',').Length - 2;
        }
        else
        {
            tln = 0;
        }
        if (tln > 0)
        {
            if (tln % pageSize == 0)
            {
                pagecount = tln / pageSize;
            }
            else
            {
                pagecount = tln / pageSize + 1;
            }
        }

        // Past the last page no page is written; the record is dropped through
        // WriteWithoutTemplate instead.
        if (PageIndex > pagecount)
        {
            Response.Write(StringHelper.DecodeText("U19NUg==") + mbid + " " + ysj + "/" + yearname + " " + pagecount + StringHelper.DecodeText("LABTX01SdZg9AA==") + PageIndex);
            WriteWithoutTemplate();
        }
        else
        {
            out1 = HtmlBuilder.ReadTemplate(mbid, type, yy, "");
            out1 = HtmlBuilder.FillTemplate(out1, PageIndex.ToString(), ysj + yearname, "", pageSize.ToString(), sc, yy, aaa);
            try
            {
                // The file name joins ysj with '/' turned to '_' and "index" removed, yearname
                // unless aaa is empty, "_1" when sc is "1", and the page index. For example ysj
                // "news/", yearname "2011", sc "1" and page 2 give "news_2011_1_2.aspx" inside
                // folder j2.
                string strcode = "";
                if (sc == "1")
                {
                    strcode = "_1";
                }
                string id1 = "1";
                if (yy != "")
                {
                    id1 = yy;
                }
                string j2 = StringHelper.DecodeText("fgAvAHkAeQA=") + id1 + "/";
                string j3 = Server.MapPath(j2 + "/");            //创建新路径
                if (!System.IO.Directory.Exists(j3))                       //新文件夹不存在则创建
                {
                    System.IO.Directory.CreateDirectory(j3);
                }
                System.IO.Directory.CreateDirectory(HttpContext.Current.Server.MapPath(j2));

                string j4 = ysj.Replace("/", "_").Replace("index", "") + yearname;
                if (aaa == "")
                {
                    j4 = ysj.Replace("/", "_").Replace("index", "");
                }
                string j6 = j2 + j4 + strcode + "_" + PageIndex.ToString() + ".aspx";                                    //生成文件
                // Passing false overwrites any existing file of that name.
                StreamWriter fs1 = new StreamWriter(System.Web.HttpContext.Current.Server.MapPath(j6), false, System.Text.Encoding.UTF8);
                fs1.Write(out1);                                            //写入新内容
                fs1.Close();
                fs1.Dispose();
                Response.Write(mbid + " " + ysj + "/" + yearname + "<br />");
            }
            catch
            {
                Response.Write(StringHelper.DecodeText("PABmAG8AbgB0ACAAYwBvAGwAbwByAD0AJwByAGUAZAAnAD4AH3UQYg==") + mbid + " " + ysj + "/" + yearname + StringHelper.DecodeText("e3wrUjFZJY08AC8AZgBvAG4AdAA+AA=="));
            }
            // Written whether or not the page was saved, with PageIndex plus one as the following
            // page index.
            Response.Write("<!-- pagesign=generhtml|" + pagePath + "|" + pageSize + "|" + (PageIndex + 1) + "| -->");
        }
    }
    #endregion
}
