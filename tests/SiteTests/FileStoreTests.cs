/*
 * Checks ConfigUtils against a temporary XML file. It updates an attribute and a node's text,
 * inserts a child node with an attribute, reads each value back, and expects "" for a node that
 * does not exist.
 */
using System.IO;
using FileStore;
using Xunit;

public class FileStoreTests
{
    [Fact]
    public void XmlValueIsInsertedUpdatedAndReadBack()
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "<root><site name=\"a\">x</site></root>");
        ConfigUtils.UpdateXmlNode(path, "root/site", "name", "b");
        ConfigUtils.UpdateXmlNode(path, "root/site", "", "y");
        ConfigUtils.InsertXmlNode(path, "root", "user", "id", "7");
        Assert.Equal("b", ConfigUtils.ReadXmlValue(path, "root/site", "name"));
        Assert.Equal("y", ConfigUtils.ReadXmlValue(path, "root/site", ""));
        Assert.Equal("7", ConfigUtils.ReadXmlValue(path, "root/user", "id"));
        Assert.Equal("", ConfigUtils.ReadXmlValue(path, "root/none", ""));
        File.Delete(path);
    }
}
