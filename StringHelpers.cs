// The hidden-string helpers that the files call: each hands its argument back unchanged.
public class StringDecoder
{
    public static string q(string s) { return s; }
}
public class StringHelper
{
    public static string DecodeText(string s) { return s; }
}
public class StringCodec
{
    public static string q(string s) { return s; }
}
