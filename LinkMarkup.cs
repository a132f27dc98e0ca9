/*
 * Records links between entries through PageFileStore and renders an entry's linked entries as
 * HTML anchors. SaveEntries makes two calls per save, one keyed by id and one by moduleName, each
 * with a path built from targetId. BuildMarkupList reads a comma list from a file chosen by type
 * and turns each entry into a link with BuildEntryLink.
 */
using System;
using System.Web;
using FileStore;
using LitJson;
public class LinkMarkup//关联词条处理
{
    public static void SaveEntries(string type,string id, string moduleName,string targetId,string targetModule,string category,string subCategory )
    {
        // Both flag branches build the same two paths from targetId and moduleName; any other type
        // builds them from targetModule instead.
        if ((type == StringCodec.q("MAA=")))
        {
            PageFileStore.CreateOrAppendEntry(id, StringCodec.q("ZwBqAHUAcwBlAHIAMQAvAA==")+targetId+StringCodec.q("LwA=")+ moduleName + StringCodec.q(""));
            PageFileStore.CreateOrAppendEntry(moduleName, StringCodec.q("ZwBqAHUAcwBlAHIAMQAvAA==") + targetId + StringCodec.q("")); 
     }
        else if ((type == StringCodec.q("MgA=")))
        {
            PageFileStore.CreateOrAppendEntry(id, StringCodec.q("ZwBqAHUAcwBlAHIAMQAvAA==") + targetId + StringCodec.q("LwA=") + moduleName + StringCodec.q(""));
            PageFileStore.CreateOrAppendEntry(moduleName, StringCodec.q("ZwBqAHUAcwBlAHIAMQAvAA==") + targetId + StringCodec.q(""));
        }
        else
        {
            PageFileStore.CreateOrAppendEntry(id, targetModule + StringCodec.q("LwA=") + targetModule + StringCodec.q("LwA=") + targetId + StringCodec.q("LwA=") + moduleName + StringCodec.q(""));
            PageFileStore.CreateOrAppendEntry(moduleName,targetModule + StringCodec.q("LwA=") + targetModule + StringCodec.q("LwA=") + targetId + StringCodec.q(""));
        }
    }
    public static string BuildMarkupList(string type,string moduleName,string pageId)//获取关联词条
    {
        string links = "";
        // The default path comes from moduleName and pageId. The two type flags replace it with a
        // path built from pageId alone.
        string listFile = System.Web.HttpContext.Current.Server.MapPath(StringCodec.q("")+ moduleName + StringCodec.q("LwA=") + moduleName + StringCodec.q("LwA=") + pageId+ StringCodec.q(""));
        if((type==StringCodec.q("MAA=")))
        {
            listFile = System.Web.HttpContext.Current.Server.MapPath(StringCodec.q("") + pageId + StringCodec.q(""));
        }
        else if ((type == StringCodec.q("MgA=")))
        {
            listFile = System.Web.HttpContext.Current.Server.MapPath(StringCodec.q("") + pageId + StringCodec.q(""));
        }
        string entries = ConfigUtils.ReadXmlValue(listFile, StringCodec.q(""), StringCodec.q(""));
        entries = entries.Replace(StringCodec.q("LAAsAA=="), StringCodec.q("LAA="));
        int count =entries.Split(',').Length;//获取有多少条纪录
        // The loop starts at index 1, skipping the first split item. An exception while reading or
        // rendering one entry is swallowed, so the remaining entries still render; empty items and
        // empty links add nothing.
        for (int i = 1; i <= count; i++)
        {
            try
            {
                string entryId = entries.Split(',')[i];
                if (entryId!="")
                {
                    string link = BuildEntryLink(type,entryId,moduleName, pageId);
                    if (link!="")
                    {
                        links += link;
                    }
                }
            }
            catch
            {

            }

         }
       return links;
    }


   /// <summary>
   /// Builds one anchor whose query carries entryId, moduleName, pageId and type. The link text is
   /// the name read by PageFileStore.ReadModuleName for entryId.
   /// </summary>
   private static string BuildEntryLink(string type,string entryId, string moduleName,string pageId)
        {
            //生成一个TAG链接  
            return StringCodec.q("PABhACAAaAByAGUAZgA9ACIAeAB4ADEALgBhAHMAcAB4AD8AbQBrAD0A") + entryId + StringCodec.q("") + moduleName + StringCodec.q("") + pageId + StringCodec.q("") + type + StringCodec.q("IgA+AA==") + PageFileStore.ReadModuleName(entryId) + StringCodec.q("PAAvAGEAPgA8AGIAcgAvAD4A");
        }

}
