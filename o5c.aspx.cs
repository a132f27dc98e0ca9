using System;
using FileStore;
using System.Web;
using System.IO;

public partial class admin2_o5c : System.Web.UI.Page
{
    String gjok = StringHelper.DecodeText("MAA=");
    String rs_str = "";
    String HTMLOUT = "";
    String html1 = "";
    String memberLevel = "";
    String memberId = "";
    String gjhm = "";
    String lb_temp = "";
    String lb = "";
    String path_all = "";
    String szbm = "";



    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            memberLevel = GjService.GJ_Helper.CurrentMember();
            string signedInId = memberLevel.Split('|')[0];
            string signedInName = memberLevel.Split('|')[1];
            string signedInLevel = memberLevel.Split('|')[2];
            memberId = signedInId;
            memberLevel = signedInLevel;
            if (Convert.ToInt32(signedInLevel) < 60)
            {

                Response.Write(StringHelper.DecodeText(""));
                return;
            }
        }
        catch
        {
            string asp = GjService.GJ_Helper.SignInPrompt(StringHelper.DecodeText("MwA="));
            Response.Write(asp);
            return;
        }

        try
        {
            gjhm = Request[StringHelper.DecodeText("")].ToString().Trim();
            path_all = Request[StringHelper.DecodeText("")].ToString().Trim();
            path_all = path_all.Trim();
            gjok = gjhm;
        }
        catch
        {
            gjok = StringHelper.DecodeText("MAA=");
            HTMLOUT += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA==");
        }
        if (Request.QueryString[StringHelper.DecodeText("")] != null)
        {
            lb_temp = GjService.GJ_Helper.EncodeHtml(Request.QueryString[StringHelper.DecodeText("")].ToString());
        }
        else
        {
            gjok = StringHelper.DecodeText("MAA=");
            HTMLOUT += StringHelper.DecodeText("");
        }
        if (Request.QueryString[StringHelper.DecodeText("")] != null)
        {
            lb = GjService.GJ_Helper.EncodeHtml(Request.QueryString[StringHelper.DecodeText("")].ToString());
        }
        else
        {
            gjok = StringHelper.DecodeText("MAA=");
            HTMLOUT += StringHelper.DecodeText("");
        }
        if (gjok == StringHelper.DecodeText("MQA=") || gjok == StringHelper.DecodeText("MgA=") || gjok == StringHelper.DecodeText("MwA=") || gjok == StringHelper.DecodeText("NgA=") || gjok == StringHelper.DecodeText("NwA="))
        {
            if (path_all == "")
            {
                gjok = StringHelper.DecodeText("MAA=");
                HTMLOUT += StringHelper.DecodeText("DQAKAPeLSFEJkOligYnNZFxPhHb5W2GMAjA=");
            }
        }
        if (gjhm == "")
        {
            gjok = StringHelper.DecodeText("MAA=");
            HTMLOUT += StringHelper.DecodeText("");
        }
        if (gjok == StringHelper.DecodeText("MQA="))
        {
            if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText("bQBiAA=="), 3) != StringHelper.DecodeText("MQA="))
            {
                gjok = StringHelper.DecodeText("MAA=");
                HTMLOUT += StringHelper.DecodeText("");
            }
            if (gjok == StringHelper.DecodeText("MQA="))
            {
                path_all = path_all.Trim();
                int my_array = path_all.Split(' ').Length;
                for (int k = 0; k < my_array; k++)
                {
                    string page_str = path_all.Split(' ')[k];
                    if (page_str.IndexOf('|') == -1) continue;
                    string tmp_wh = page_str.Split('|')[0];
                    string zl = page_str.Split('|')[1];

                    DeleteFolder(tmp_wh, zl);
                }

            }



        }


        if ((gjok == StringHelper.DecodeText("NAA=") || gjok == StringHelper.DecodeText("NQA=")))
        {
            try
            {
                szbm = Request[StringHelper.DecodeText("VABlAHgAdABCAG8AeAAxAA==")].ToString().Trim();
            }
            catch
            {
                gjok = StringHelper.DecodeText("MAA=");
                HTMLOUT += StringHelper.DecodeText("DQAKAB1Sy1kWUzFZJY0CMA==");
            }
            if (szbm == "")
            {
                gjok = StringHelper.DecodeText("MAA=");
                HTMLOUT += StringHelper.DecodeText("");
            }
            if (gjok == StringHelper.DecodeText("NAA="))
            {
                if (GjService.GJ_Helper.ModulePermission(memberId, StringHelper.DecodeText("bQBiAA=="), 3) != StringHelper.DecodeText("MQA="))
                {
                    gjok = StringHelper.DecodeText("MAA=");
                    HTMLOUT += StringHelper.DecodeText("DQAKALFiSWsM/6hgU19NUuBlIWp/Z+5POWVDZ1CWDP/3i+5POWWoYIR2Q2dQlg5UjVHViwIw");
                }

                if (gjok == StringHelper.DecodeText("NAA="))
                {
                    lb_temp = UrlTextCodec.UrlDecodeText(lb_temp);
                    CreateFolder();
                }

            }
        }

        html1 = html1.Replace(StringHelper.DecodeText("fAA="), StringHelper.DecodeText("IAA="));
        html1 = html1.Trim();
        html1 = html1.Replace(StringHelper.DecodeText("IAA="), StringHelper.DecodeText("fAA="));

        HTMLOUT = HTMLOUT + StringHelper.DecodeText("PQA9AA==") + html1 + StringHelper.DecodeText("PQA9AA==") + gjok + StringHelper.DecodeText("PQA9AA==") + rs_str;

        Response.Write(HTMLOUT);
    }
    private void CreateFolder()
    {
        string state = StringHelper.DecodeText("MAA=");
        String path = HttpContext.Current.Server.MapPath(StringHelper.DecodeText("fgAvAA==") + lb_temp + StringHelper.DecodeText("LwA=") + szbm + StringHelper.DecodeText("LwA="));
        if ((System.IO.Directory.Exists(path)))
        {
            state = StringHelper.DecodeText("MQA=");
        }

        if (state == StringHelper.DecodeText("MQA="))
        {
            HTMLOUT += StringHelper.DecodeText("MQA=");
        }
        else
        {
            try
            {
                System.IO.Directory.CreateDirectory(path);
                state = StringHelper.DecodeText("MgA=");
            }
            catch
            {
            }
        }


        if (state == StringHelper.DecodeText("MgA="))
        {
            HTMLOUT += StringHelper.DecodeText("DQAKABBin1KeWKBS");
        }
        else
        {
            HTMLOUT += StringHelper.DecodeText("DQAKAJ5YoFIxWSWN");
        }
    }
    private static bool IsInsideAppRoot(string fullPath)
    {
        string root = Path.GetFullPath(HttpRuntime.AppDomainAppPath);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }
        string target = Path.GetFullPath(fullPath);
        return target.Length > root.Length && target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
    private void DeleteFolder(String path_field, String path_name)
    {

        path_name = UrlTextCodec.UrlDecodeText(path_name);
        if (lb == StringHelper.DecodeText("MgA="))
        {
            path_name = StringHelper.DecodeText("LgAuAC8A") + path_name;
        }
        String state = StringHelper.DecodeText("MAA=");
        bool mapped = false;

        try
        {
            path_name = Server.MapPath(path_name);
            mapped = IsInsideAppRoot(path_name);
        }
        catch { }
        if (!mapped)
        {
        }
        else if (lb == StringHelper.DecodeText("MQA="))
        {

            if ((System.IO.Directory.Exists(path_name)))
            {
                DirectoryInfo di = new DirectoryInfo(path_name);
                di.Delete(true);
                state = StringHelper.DecodeText("MQA=");

            }
        }
        else
        {
            File.Delete(path_name);
            state = StringHelper.DecodeText("MQA=");
        }

        if (state == StringHelper.DecodeText("MQA="))
        {
            HTMLOUT = HTMLOUT + path_field + StringHelper.DecodeText("8l0QYp9SIFJklgIwDQAKAA==");
            html1 = path_field + StringHelper.DecodeText("fAA=") + html1;
        }
        else
        {
            HTMLOUT = HTMLOUT + path_field + StringHelper.DecodeText("");
        }
    }
}
