using System;
using System.Web;
using FileStore;
using LitJson;
public class LinkMarkup//关联词条处理
{
    public static void SaveEntries(string p,string id, string mk,string dfid,string dfmk,string y,string sb )
    {
        if ((p == StringCodec.q("MAA=")))
        {
            PageFileStore.CreateOrAppendEntry(id, StringCodec.q("ZwBqAHUAcwBlAHIAMQAvAA==")+dfid+StringCodec.q("LwA=")+ mk + StringCodec.q(""));
            PageFileStore.CreateOrAppendEntry(mk, StringCodec.q("ZwBqAHUAcwBlAHIAMQAvAA==") + dfid + StringCodec.q("")); 
     }
        else if ((p == StringCodec.q("MgA=")))
        {
            PageFileStore.CreateOrAppendEntry(id, StringCodec.q("ZwBqAHUAcwBlAHIAMQAvAA==") + dfid + StringCodec.q("LwA=") + mk + StringCodec.q(""));
            PageFileStore.CreateOrAppendEntry(mk, StringCodec.q("ZwBqAHUAcwBlAHIAMQAvAA==") + dfid + StringCodec.q(""));
        }
        else
        {
            FileStore.PageFileStore.CreateOrAppendEntry(id, dfmk + StringCodec.q("LwA=") + dfmk + StringCodec.q("LwA=") + dfid + StringCodec.q("LwA=") + mk + StringCodec.q(""));
            FileStore.PageFileStore.CreateOrAppendEntry(mk,dfmk + StringCodec.q("LwA=") + dfmk + StringCodec.q("LwA=") + dfid + StringCodec.q(""));
        }
    }
    public static string BuildMarkupList(string lx,string mk,string fyid)//获取关联词条
    {
        string zfc = "";
        int a = 1;
        string xmlfile = System.Web.HttpContext.Current.Server.MapPath(StringCodec.q("")+ mk + StringCodec.q("LwA=") + mk + StringCodec.q("LwA=") + fyid+ StringCodec.q(""));
        if((lx==StringCodec.q("MAA=")))
        {
            xmlfile = System.Web.HttpContext.Current.Server.MapPath(StringCodec.q("") + fyid + StringCodec.q(""));
        }
        else if ((lx == StringCodec.q("MgA=")))
        {
            xmlfile = System.Web.HttpContext.Current.Server.MapPath(StringCodec.q("") + fyid + StringCodec.q(""));
        }
        string val = ConfigUtils.ReadXmlValue(xmlfile, StringCodec.q(""), StringCodec.q(""));
        val = val.Replace(StringCodec.q("LAAsAA=="), StringCodec.q("LAA="));
        a =val.Split(',').Length;//获取有多少条纪录
        for (int i = 1; i <= a; i++)
        {
            try
            {
                string c = val.Split(',')[i];
                if (c!="")
                {
                    string NrNrs = BuildEntryLink(lx,c,mk, fyid);
                    if (NrNrs!="")
                    {
                        zfc += NrNrs;
                    }
                }
            }
            catch
            {

            }

         }
       return zfc;
    }


   private static string BuildEntryLink(string a,string b, string c,string d)
        {
            //生成一个TAG链接  
           string KKK = "";
        KKK = StringCodec.q("PABhACAAaAByAGUAZgA9ACIAeAB4ADEALgBhAHMAcAB4AD8AbQBrAD0A") + b + StringCodec.q("") + c + StringCodec.q("") + d + StringCodec.q("") + a + StringCodec.q("IgA+AA==") + FileStore.PageFileStore.ReadWrappedFile(b) + StringCodec.q("PAAvAGEAPgA8AGIAcgAvAD4A");
            return KKK;
        }

}
