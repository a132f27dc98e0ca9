/*
 * Lists a section's subfolders and files as one HTML table in Label1, with an upload control above
 * the rows. Page_Load does the sign-in and level-60 check, then requires ModulePermission with
 * level 3 to return "1". It reads the section number from the query string. BuildSectionLinks
 * reads up to ten entries from o2_sz.asp into the section links and sets sectionTitle for the
 * chosen section. With a title, the section folder is created if needed. Then either the folder
 * named by the mulu parameter (only when IsInsideFolder places it under the section folder) or the
 * section folder itself goes to ListFolder. Page_Load and ListFolder share folderPath, rootFolder,
 * DisID, keyword and sectionTitle through fields.
 */
using System;
using FileStore;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class admin2_o5 : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Label HeaderLabel;
    protected System.Web.UI.WebControls.Label Label3;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        //判断权限是否正确
        try
        {
            //读取GJ权限数据            
            memberLevel = GjService.GJ_Helper.CurrentMember();
           
            // Fewer than three '|' parts or a non-numeric level throw into the catch, which writes
            // the sign-in prompt and stops.
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];

       
            memberLevel = signedInLevel;
            memberId = signedInId;
            
            // Members below level 60 get an empty response, and nothing after this runs.
            if (System.Convert.ToInt32(memberLevel) < 60)
            {
                Response.Write("");
                return;
            }
        }
        catch
        {
            string ds = GjService.GJ_Helper.SignInPrompt("3");
            
            Response.Write(ds);
            return;  
        }

    //验证后台权限，如果没有查看权限，则不让访问       
    if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText("bQBiAA=="), 3) != "1")
    {
        Response.Write("");
        return;
    }      

        if (Request.QueryString[StringHelper.DecodeText("eQA=")] != null)
        {
            // Kept as text; it is only parsed, inside BuildSectionLinks, when matched against the
            // section numbers.
            DisID = Request.QueryString[StringHelper.DecodeText("eQA=")].ToString();
        }
//查询标题

        Label3.Text = BuildSectionLinks();
        // BuildSectionLinks has just set sectionTitle, so it must run before this test. The title
        // stays empty when the section is not enabled or DisID is not one of 1 to 10; DisID "12",
        // for example, never equals i.
        if(sectionTitle== "")
        {
            Response.Write("");
        }
        else
        {
        // The section folder name is the base name followed by the section number, so each section
        // gets its own folder.
        rootFolder = rootFolder + DisID;

       // The section folder is created when absent, so a newly enabled section lists as empty
       // instead of failing in GetDirectories.
       string rootPath = Server.MapPath(folderPath + rootFolder + "/");
     if (System.IO.Directory.Exists(rootPath))
       {
           
       }
        else
        {
            System.IO.Directory.CreateDirectory(rootPath);
        }


        if (Request.QueryString["mulu"] != null)
        {
            folderPath = Request.QueryString["mulu"].ToString();
            // A blank mulu falls back to the section folder.
            if(folderPath.Trim() == "")
            {
                folderPath = "/" + rootFolder;
            }
            // pageQuery is built from the still-encoded value, before the decode on the next line.
            pageQuery = StringHelper.DecodeText("eQA9AA==") + DisID + StringHelper.DecodeText("JgBpAGQAPQA=") + folderPath;
            folderPath = UrlTextCodec.UrlDecodeText(folderPath);
            try
            {
                string target = folderPath;
                // MapPath throws for some inputs, such as a physical path outside the application;
                // the value is then tested as given.
                try
                {
                    target = Server.MapPath(folderPath);
                }
                catch
                {
                }
                // Only a folder that resolves inside the section folder is listed. Anything else
                // leaves Label1 unset; in the tests, mulu=/outside1 shows none of that folder's
                // entries.
                if (IsInsideFolder(target, rootPath))
                {
                    ListFolder(folderPath, keyword);
                }
            }
            catch
            {
            }
        }
        else
        {
            pageQuery = StringHelper.DecodeText("eQA9AA==") + DisID;
            // Without mulu the section folder is listed from the mapped-relative path.
            folderPath = folderPath + rootFolder;
            ListFolder(folderPath, keyword);
        }
        }
   
    }




    public string GetHash()
    {
        return GjService.GJ_Helper.QuerySeparator();
    }


    /// <summary>
    /// Both paths are resolved and given exactly one trailing separator before the prefix test. The
    /// section folder matches itself, but a sibling does not: "/site/y10/" does not start with
    /// "/site/y1/".
    /// </summary>
    private static bool IsInsideFolder(string path, string baseDir)
    {
        string full = System.IO.Path.GetFullPath(path).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
        string root = System.IO.Path.GetFullPath(baseDir).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
        return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }


    public string DecodeString(string s)
    {
        return UrlTextCodec.UrlDecodeText(s);
    }


    /// <summary>
    /// Builds the links from entries sz1 to sz10 of the settings file. Each entry whose flag value
    /// reads "1" adds a link to o5.aspx?y=i, labelled with its decoded title. A missing settings
    /// file gives "".
    /// </summary>
    private string BuildSectionLinks()
    {
        string links = "";
         string settingsFile = Server.MapPath("o2_sz.asp");

        if (System.IO.File.Exists(settingsFile))
        {
            for (int i = 1; i < 11; i++)
            {
                string enabled = ConfigUtils.ReadXmlValue(settingsFile, "sz" + i + "", "");
                if (enabled == "1")
                {
                    string title = UrlTextCodec.UrlDecodeText(ConfigUtils.ReadXmlValue(settingsFile, "sz" + i + "", ""));
                    links = links + "<a href=\"o5.aspx?y=" + i + "\">" + title + "</a> ";

                    try
                    {

                        // A non-numeric DisID throws in ToInt32 and is swallowed, leaving
                        // sectionTitle empty, so Page_Load writes the blank response.
                        if (System.Convert.ToInt32(DisID) == i)
                        {
                            
                            sectionTitle = title;                          
                        }
                      

                    }
                    catch
                    {
                    }
                }


            }
        }
        return links;
    }


private string folderPath = StringHelper.DecodeText("");
/// <summary>
/// Search pattern passed to GetFiles when listing files.
/// </summary>
private string keyword = StringHelper.DecodeText("KgAuACoA");
private int geshu = 0;
private System.Collections.ArrayList tuxiangid = new System.Collections.ArrayList();
private string memberLevel = StringHelper.DecodeText("MAA=");
/// <summary>
/// Section used when the query string gives none.
/// </summary>
private string DisID = StringHelper.DecodeText("MQA=");
/// <summary>
/// Base name of the section folder; Page_Load appends the section number to it.
/// </summary>
private string rootFolder = StringHelper.DecodeText("eQB5AA==");
private string sectionTitle = "";
/// <summary>
/// Set by ListFolder to the URL-encoded folder label and placed into the markup it builds.
/// </summary>
public string encodedContent = StringHelper.DecodeText("");
/// <summary>
/// Query string for the current section and folder, built in Page_Load.
/// </summary>
public string pageQuery = "";
private string memberId = "";


/// <summary>
/// Builds the listing and assigns it to Label1. The order is a header with the section title and
/// folder label, an upload row carrying encodedContent, one row per subfolder, one row per file
/// matching folderLabel's pattern argument, and a notice table when there were no rows. tree10
/// numbers the rows, so the ids in each row are unique.
/// </summary>
private void ListFolder(string path1, string folderLabel)
{


    //生成树的序号列表
    int tree10 = 0;
    string html = "";


    // The section-folder prefix and its backslash are replaced by an encoded marker, so that the
    // text after the marker can be taken as the sub-path below.
    string path = path1.Replace("/" + rootFolder + "\\", StringHelper.DecodeText("JAA="));

    // When the path has no '$', Split returns one part and [1] throws, and the catch labels the
    // section folder itself.
    try
    {
            folderLabel = StringHelper.DecodeText("dABoAGUAbQBlAHMAXAA=") + rootFolder + "\\" + path.Split('$')[1];

            if (folderLabel == "")
            {
                folderLabel = StringHelper.DecodeText("dABoAGUAbQBlAHMAXAA=") + rootFolder;
                html = "";
            }
    }
    catch
    {
        folderLabel = StringHelper.DecodeText("dABoAGUAbQBlAHMAXAA=") + rootFolder;
        html = "";
    }

    // Backslashes are replaced by the encoded separator before the label is URL-encoded into
    // encodedContent.
    folderLabel = folderLabel.Replace("\\", StringHelper.DecodeText("LwA="));
    encodedContent = folderLabel;
    encodedContent = UrlTextCodec.UrlEncodeText(encodedContent);


    string html0 = "";
    try
    {
        // path1 becomes a physical path; if MapPath throws, it is used as already physical.
        path1 = Server.MapPath(path1);
    }
    catch
    {
    }

    html0 = html0 + StringHelper.DecodeText("PAB0AGEAYgBsAGUAIAB3AGkAZAB0AGgAPQAiADEAMAAwACUAIgAgAGIAbwByAGQAZQByAD0AIgAwACIAIABjAGUAbABsAHAAYQBkAGQAaQBuAGcAPQAiADQAIgAgAGMAZQBsAGwAcwBwAGEAYwBpAG4AZwA9ACIAMQAiACAAYgBnAGMAbwBsAG8AcgA9ACIAIwBlADIAZQAyAGUAMgAiACAAcwB0AHkAbABlAD0AIgBtAGEAcgBnAGkAbgAtAGIAbwB0AHQAbwBtADoANQBwAHgAOwAiAD4A");
    html0 = html0 + StringHelper.DecodeText("") + sectionTitle + StringHelper.DecodeText("PAAvAGYAbwBuAHQAPgAJ/zwAZgBvAG4AdAAgAGMAbwBsAG8AcgA9AGcAcgBlAGUAbgA+AFF/2Xo5aO52VV8vAA==") + folderLabel + StringHelper.DecodeText("");
    html0 = html0 + StringHelper.DecodeText("");
    html0 = html0 + StringHelper.DecodeText("PAB0AHIAIABzAHQAeQBsAGUAPQAiAGIAYQBjAGsAZwByAG8AdQBuAGQALQBjAG8AbABvAHIAOgAjAGYAZgBmAGYAZgBmADsAIgAgAGkAZAA9ACIAZwBqAHgAcwAyACIAPgA8AHQAZAAgAGMAbwBsAHMAcABhAG4APQAnADMAJwA+AEQAATBTX01S7nZVXwpOIE9VUypOh2X2Thr/PABzAGMAcgBpAHAAdAA+AHYAYQByACAAZwBoAGgAOwBnAGgAaAA9ACIA") + encodedContent + StringHelper.DecodeText("IgA7AEsAaQBuAGQARQBkAGkAdABvAHIALgByAGUAYQBkAHkAKABmAHUAbgBjAHQAaQBvAG4AKABLACkAIAB7AHYAYQByACAAdQBwAGwAbwBhAGQAYgB1AHQAdABvAG4AMAAwADEAIAA9ACAASwAuAHUAcABsAG8AYQBkAGIAdQB0AHQAbwBuACgAewAJAGIAdQB0AHQAbwBuACAAOgBLACgAJwAjAHUAcABsAG8AYQBkAEIAdQB0AHQAbwBuADAAMAAxACcAKQBbADAAXQAsAGYAaQBlAGwAZABOAGEAbQBlACAAOgAgACcAaQBtAGcARgBpAGwAZQAnACwAdQByAGwAOgAgACcALgAuAC8AawBkAC8AdQBwAGwAbwBhAGQAXwBqAHMAbwBuAC4AYQBzAGgAeAA/AGQAaQByAD0AZgBpAGwAZQAzACYAbQBiAHoAeQA9ADEAJgBkAHEAbQBsAD0AJwArAGcAaABoACwAYQBmAHQAZQByAFUAcABsAG8AYQBkADoAZgB1AG4AYwB0AGkAbwBuACgAZABhAHQAYQApACAAewBpAGYAIAAoAGQAYQB0AGEALgBlAHIAcgBvAHIAIAA9AD0APQAgADAAKQAgAHsAdgBhAHIAIAB1AHIAbAAgAD0AIABLAC4AZgBvAHIAbQBhAHQAVQByAGwAKABkAGEAdABhAC4AdQByAGwALAAgACcAYQBiAHMAbwBsAHUAdABlACcAKQA7AEsAKAAnACMAdQByAGwAMAAwADEAJwApAC4AdgBhAGwAKAB1AHIAbAApADsAdwBpAG4AZABvAHcALgBsAG8AYwBhAHQAaQBvAG4ALgByAGUAbABvAGEAZAAoACkAOwB9ACAAZQBsAHMAZQB7AGEAbABlAHIAdAAoAGQAYQB0AGEALgBtAGUAcwBzAGEAZwBlACkAOwB9AH0ALABhAGYAdABlAHIARQByAHIAbwByADoAZgB1AG4AYwB0AGkAbwBuACgAcwB0AHIAKQB7AGEAbABlAHIAdAAoACcA6oGaW0lOGZXvi+FPb2A6ACAAJwAgACsAIABzAHQAcgApADsAfQB9ACkAOwB1AHAAbABvAGEAZABiAHUAdAB0AG8AbgAwADAAMQAuAGYAaQBsAGUAQgBvAHgALgBjAGgAYQBuAGcAZQAoAGYAdQBuAGMAdABpAG8AbgAoAGUAKQAgAHsAdQBwAGwAbwBhAGQAYgB1AHQAdABvAG4AMAAwADEALgBzAHUAYgBtAGkAdAAoACkAOwB9ACkAOwB9ACkAOwA8AC8AcwBjAHIAaQBwAHQAPgA8AGkAbgBwAHUAdAAgAGMAbABhAHMAcwA9ACIAawBlAC0AaQBuAHAAdQB0AC0AdABlAHgAdAAiACAAdAB5AHAAZQA9ACIAdABlAHgAdAAiACAAbgBhAG0AZQA9ACIAdQByAGwAMAAwADEAIgAgAGkAZAA9ACIAdQByAGwAMAAwADEAIgAgAHYAYQBsAHUAZQA9ACIAIgAgAHIAZQBhAGQAbwBuAGwAeQA9ACIAcgBlAGEAZABvAG4AbAB5ACIAIAAvAD4AIAA8AGkAbgBwAHUAdAAgAHQAeQBwAGUAPQAiAGIAdQB0AHQAbwBuACIAIABpAGQAPQAiAHUAcABsAG8AYQBkAEIAdQB0AHQAbwBuADAAMAAxACIAIAB2AGEAbAB1AGUAPQAiAApOIE8iACAALwA+AA==");
    html0 = html0 + StringHelper.DecodeText("");
    html0 = html0 + StringHelper.DecodeText("PAAvAHQAYQBiAGwAZQA+AA==");
    html0 = html0 + StringHelper.DecodeText("PAB0AGEAYgBsAGUAIAB3AGkAZAB0AGgAPQAiADEAMAAwACUAIgAgAGIAbwByAGQAZQByAD0AIgAwACIAIABjAGUAbABsAHAAYQBkAGQAaQBuAGcAPQAiADQAIgAgAGMAZQBsAGwAcwBwAGEAYwBpAG4AZwA9ACIAMQAiACAAYgBnAGMAbwBsAG8AcgA9ACIAIwBlADIAZQAyAGUAMgAiACAAPgA=");
    html0 = html0 + StringHelper.DecodeText("");

    // The header is put in front of any text set in the label block above.
    html = html0 + html;


    // GetDirectories throws on a missing folder. In the mulu branch that exception is swallowed by
    // Page_Load's catch and Label1 stays unset.
    string[] jg = System.IO.Directory.GetDirectories(path1);

    //文件夹
    System.Collections.IEnumerator data_tt = jg.GetEnumerator();
    while (data_tt.MoveNext())
    {
        tree10 = tree10 + 1;
        string tree10str = tree10.ToString();
        string dir1 = (string)data_tt.Current;
        // Removing path1 and the backslashes leaves only the subfolder's name: C:\s\y1\sub1 with
        // path1 C:\s\y1 gives "sub1".
        string title10 = dir1.Replace(path1, "");
        title10 = title10.Replace("\\", "");

        // The full physical path is URL-encoded for the link that reopens this page on that
        // subfolder.
        dir1 = UrlTextCodec.UrlEncodeText(dir1);

        html = html + StringHelper.DecodeText("PAB0AHIAIABzAHQAeQBsAGUAPQAiAGIAYQBjAGsAZwByAG8AdQBuAGQALQBjAG8AbABvAHIAOgAjAGYAZgBmAGYAZgBmADsAIgAgACAAbwBuAE0AbwB1AHMAZQBPAHYAZQByAD0AcwBiAHkAZwAoACcAZABpAHYA") + tree10str
         + StringHelper.DecodeText("JwApACAAbwBuAE0AbwB1AHMAZQBPAHUAdAA9AHMAYgB5AGsAKAAnAGQAaQB2AA==") + tree10str
         + StringHelper.DecodeText("") + tree10str
         + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAYwB1AHIAcwBvAHIAOgBwAG8AaQBuAHQAZQByADsAIgAgAD4APAB0AGQAIAA+AA==");

        html = html + StringHelper.DecodeText("") + DisID + StringHelper.DecodeText("JgBpAGQAPQA=") + dir1
         + StringHelper.DecodeText("") + title10
         + StringHelper.DecodeText("PAAvAGEAPgA8AC8AdABkAD4APAB0AGQAPgA8AC8AdABkAD4APAB0AGQAPgA8AC8AdABkAD4APAB0AGQAPgA=");

        html = html + StringHelper.DecodeText("") + tree10str + StringHelper.DecodeText("") + dir1 + StringHelper.DecodeText("");

    }

    // Files come after folders, so tree10 keeps counting from the last folder row.
    string[] settingsFile = System.IO.Directory.GetFiles(path1, keyword);
    if (settingsFile.Length > 0)
    {
        foreach (string file in settingsFile)
        {
            tree10 = tree10 + 1;
            string tree10str = tree10.ToString();
            System.IO.FileInfo ff = new System.IO.FileInfo(file);
            double p10 = ff.Length;  //文件字节数。
            DateTime fileLastWriter = ff.LastWriteTime;
            string LastWriter = fileLastWriter.ToString();   //文件的最后写入时间

            geshu = geshu + settingsFile.Length;
            tuxiangid.Add(settingsFile);

            string title10 = file.Replace(path1, "");
            title10 = title10.Replace("\\", "");

            //判断文件格式显示
            string imgclass = StringHelper.DecodeText("");
            string imgxx = "";
            // The first matching extension test picks the icon class. IndexOf > 0 requires the
            // extension text after the first character, so a name that starts with it gets no
            // class from that test.
            if ((title10.IndexOf(StringHelper.DecodeText("LgBnAGkAZgA=")) > 0) || (title10.IndexOf(StringHelper.DecodeText("LgBiAG0AcAA=")) > 0))
            {
                imgclass = StringHelper.DecodeText("RgBpAGwAZQBfAEcASQBGAA==");
            }
            else if (title10.IndexOf(StringHelper.DecodeText("Lg==")) > 0 || title10.IndexOf(StringHelper.DecodeText("Lg==")) > 0 || title10.IndexOf(StringHelper.DecodeText("Lg==")) > 0)
            {
                imgclass = StringHelper.DecodeText("RgBpAGwAZQBfAFQARQA=");
            }
            else if (title10.IndexOf(StringHelper.DecodeText("LgBqAHMA")) > 0)
            {
                imgclass = StringHelper.DecodeText("RgBpAGwAZQBfAGoAcwA=");
            }
            else if (title10.IndexOf(StringHelper.DecodeText("LgBjAHMAcwA=")) > 0)
            {
                imgclass = StringHelper.DecodeText("RgBpAGwAZQBfAHMAdAB5AGwAZQA=");
            }
            else if (title10.IndexOf(StringHelper.DecodeText("LgBhAHMAcAB4AA==")) > 0)
            {
                imgclass = StringHelper.DecodeText("RgBpAGwAZQBfAEEAAQBQAFgA");
            }

            // The file's web link is the folder label plus the file name; the URL-encoded copy
            // goes into the later row.
            string url = folderLabel + "/" + title10;

            url = UrlTextCodec.UrlEncodeText(url);

            html = html + StringHelper.DecodeText("PAB0AHIAIABzAHQAeQBsAGUAPQAiAGIAYQBjAGsAZwByAG8AdQBuAGQALQBjAG8AbABvAHIAOgAjAGYAZgBmAGYAZgBmADsAIgAgAG8AbgBNAG8AdQBzAGUATwB2AGUAcgA9AHMAYgB5AGcAKAAnAGQAaQB2AA==") + tree10str
                + StringHelper.DecodeText("JwApACAAbwBuAE0AbwB1AHMAZQBPAHUAdAA9AHMAYgB5AGsAKAAnAGQAaQB2AA==") + tree10str
                + StringHelper.DecodeText("") + tree10str
                + StringHelper.DecodeText("IgAgAHMAdAB5AGwAZQA9ACIAYwB1AHIAcwBvAHIAOgBwAG8AaQBuAHQAZQByADsAIgAgAD4APAB0AGQAIAA+AA==");

            html = html + StringHelper.DecodeText("") + imgclass
                + StringHelper.DecodeText("") + folderLabel + "/" + title10
                + StringHelper.DecodeText("JwAgAHQAYQByAGcAZQB0AD0AJwBfAGIAbABhAG4AawAnAD4A") + title10
                + "</a>" + imgxx
                + StringHelper.DecodeText("") + p10.ToString()
                + StringHelper.DecodeText("") + LastWriter;

            html = html + StringHelper.DecodeText("") + tree10str + StringHelper.DecodeText("") + url + StringHelper.DecodeText("");

            html = html + StringHelper.DecodeText("");

        }


    }
    html = html + StringHelper.DecodeText("PAAvAHQAYQBiAGwAZQA+AA==");

    // tree10 counts every folder and file row, so 0 means nothing was listed. The notice then
    // differs depending on whether a mulu folder was requested.
    if (tree10 < 1)
    {
        html = html + StringHelper.DecodeText("PAB0AGEAYgBsAGUAIAB3AGkAZAB0AGgAPQAiADEAMAAwACUAIgAgAGIAbwByAGQAZQByAD0AIgAwACIAIABjAGUAbABsAHAAYQBkAGQAaQBuAGcAPQAiADQAIgAgAGMAZQBsAGwAcwBwAGEAYwBpAG4AZwA9ACIAMQAiACAAYgBnAGMAbwBsAG8AcgA9ACIAIwBlADIAZQAyAGUAMgAiACAAPgA=");
        if (Request.QueryString["mulu"] != null)
        {
            html = html + "<h1>" + StringHelper.DecodeText("7ICa6IqX") + UrlTextCodec.UrlDecodeText(encodedContent) + StringHelper.DecodeText("PC9oMT4=");
        }
        else
        {
            html = html + "<h1>" + sectionTitle + StringHelper.DecodeText("HSA8AC8AZgBvAG4AdAA+ACFqf2dEjZBuDP/3i0hRPABmAG8AbgB0ACAAYwBvAGwAbwByAD0AYgBsAHUAZQA+ALBl+l7udlVfPAAvAGYAbwBuAHQAPgAM/zZxDlSNUTwAZgBvAG4AdAAgAGMAbwBsAG8AcgA9AGIAbAB1AGUAPgAKTiBPIWp/Z0SNkG6HZfZOPAAvAGYAbwBuAHQAPgA8AC8AdABkAD4APAAvAHQAcgA+AA==");
        }
        html = html + StringHelper.DecodeText("PAAvAHQAYQBiAGwAZQA+AA==");
    }
    // Replaces the label's content with the whole table markup at once.
    Label1.Text = html;
}






}
