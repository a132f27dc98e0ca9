/*
 * Integration tests that send HTTP requests to the running site and write the files it reads
 * straight into Root. Member writes a user record. Client makes an HttpClient with its own cookie
 * jar. SignIn posts credentials, so later requests on that client carry the session. Each test
 * creates only the records it needs, signs in where the page requires it, and checks markup,
 * content types, cookies or files the site wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Xunit;

// Drives the running site (tests/run starts it on 127.0.0.1:$PORT from a copy of web/ in $SITE).
public class SiteTests
{
    /// <summary>
    /// PORT defaults to 8090 and SITE to /tmp/site-test-root, so both must name the same running
    /// copy for the file setup to be seen.
    /// </summary>
    static readonly string Base = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8090") + "/";
    static readonly string Root = Environment.GetEnvironmentVariable("SITE") ?? "/tmp/site-test-root";

    // A member record where inc/mzlc.aspx reads it: inc/public/1 + "LwA=" + name + "LwA=" + name + /index.ini
    static void Member(string name, string password, int level, string rights = "")
    {
        string dir = Path.Combine(Root, "inc", "public", "1LwA=" + name + "LwA=" + name);
        Directory.CreateDirectory(dir);
        // The password is stored as a lowercase hex MD5 of its UTF-8 bytes, always 32 characters.
        string md5 = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(password))).ToLower();
        // rights becomes the record's inner XML; tests pass qx elements with a module name in mk
        // and a level in lx.
        File.WriteAllText(Path.Combine(dir, "index.ini"), "<user mm=\"" + md5 + "\" dj=\"" + level + "\" mc=\"" + name + "\">" + rights + "</user>");
    }

    static HttpClient Client(CookieContainer jar = null)
    {
        // A client gets a fresh cookie jar unless one is passed, so sessions never mix between
        // clients; the cart test passes its own jar to read cookies afterwards.
        var c = new HttpClient(new HttpClientHandler { CookieContainer = jar ?? new CookieContainer() }) { BaseAddress = new Uri(Base) };
        c.DefaultRequestHeaders.Referrer = new Uri(Base);
        return c;
    }

    static HttpContent Send(HttpClient c, string page, string form)
    {
        var body = new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded");
        return c.PostAsync(page, body).Result.Content;
    }

    /// <summary>
    /// Blocks on .Result so each test runs its requests in order.
    /// </summary>
    static string Post(HttpClient c, string page, string form) { return Send(c, page, form).ReadAsStringAsync().Result; }

    static string Get(HttpClient c, string page) { return c.GetStringAsync(page).Result; }

    /// <summary>
    /// Returns only the media type, without any charset.
    /// </summary>
    static string TypeOf(HttpClient c, string page, string form) { return Send(c, page, form).Headers.ContentType.MediaType; }

    static string SignIn(HttpClient c, string name, string password)
    {
        // Name and password are sent as given, not URL-encoded, so they must not contain '&' or
        // '='.
        return Post(c, "inc/mzlc.aspx", "remoteaddr=OQAwADkAMQA%3D&gjym=MAA%3D&a=" + name + "&b=" + password);
    }

    [Fact]
    public void AdminSignsInAndOpensThePermissionsPage()
    {
        Member("adm1", "pw1", 60, "<qx mk=\"aAB0AG0AbAA=\" lx=\"1\">MQA=</qx>");
        var c = Client();
        // The dll class marker appears only while signed out, so its presence tells whether the
        // session is active.
        Assert.Contains("class=\"dll\"", Get(c, "admin2/n36.aspx"));
        SignIn(c, "adm1", "pw1");
        string page = Get(c, "admin2/n36.aspx");
        Assert.DoesNotContain("class=\"dll\"", page);
        Assert.Contains("login", page.Substring(page.IndexOf("id=\"Label2\"")));
        // Both pages must answer as text/plain to these posts.
        Assert.Equal("text/plain", TypeOf(c, "inc/mzlc.aspx", "remoteaddr=OQAwADkA&gjym=0"));
        Assert.Equal("text/plain", TypeOf(c, "admin2/tp1c.aspx", "=x"));
        // After this post the page shows the marker again, so it must leave the client signed out.
        Assert.StartsWith("e3b6URBin1INAAoA", Post(c, "inc/mzlc.aspx", "remoteaddr=0&gjym=0"));
        Assert.Contains("class=\"dll\"", Get(c, "admin2/n36.aspx"));
    }

    [Fact]
    public void SignInAndAdminPagesRefuseWhatTheyCheck()
    {
        Member("adm2", "pw2", 60);
        Member("mem2", "pw2", 10, "<qx mk=\"aAB0AG0AbAA=\" lx=\"1\">MQA=</qx>");
        var wrong = Client();
        // A wrong password gets a fixed encoded reply and leaves the client signed out.
        Assert.StartsWith("sWJJawz/", SignIn(wrong, "adm2", "bad"));
        Assert.Contains("class=\"dll\"", Get(wrong, "admin2/n36.aspx"));
        var unknown = Client();
        SignIn(unknown, "nobody", "pw2");
        Assert.Contains("class=\"dll\"", Get(unknown, "admin2/o4.aspx"));
        // adm2 has level 60 but no rights, and mem2 has rights but level 10. Both are signed in,
        // so the marker is absent, but both get an empty Label2.
        foreach (string name in new[] { "adm2", "mem2" })
        {   // no right on the module / below the admin level
            var c = Client();
            SignIn(c, name, "pw2");
            string page = Get(c, "admin2/n36.aspx");
            Assert.DoesNotContain("class=\"dll\"", page);
            Assert.Contains("<span id=\"Label2\"></span>", page);
        }
    }

    [Fact]
    public void UserListSearchButtonSendsTheKeywordOn()
    {
        Member("adm4", "pw4", 60, "<qx mk=\"dQBzAGUAcgA=\" lx=\"4\">MQA=</qx>");
        // Redirects are not followed, so the 302 and its Location header can be checked.
        var c = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(Base) };
        c.DefaultRequestHeaders.Referrer = new Uri(Base);
        SignIn(c, "adm4", "pw4");
        string page = Get(c, "admin2/yh1.aspx");
        // The view state from the GET is sent back so the postback is accepted as one.
        string state = page.Split("id=\"__VIEWSTATE\" value=\"")[1].Split('"')[0];
        var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "__VIEWSTATE", state }, { "TextBox1", "abc" }, { "Button1", "OK" } });
        var r = c.PostAsync("admin2/yh1.aspx", form).Result;
        Assert.Equal(HttpStatusCode.Found, r.StatusCode);
        Assert.EndsWith("abc", r.Headers.Location.ToString());
    }

    [Fact]
    public void FollowUnfollowAndBlacklistRules()
    {
        Member("fa", "pw", 10);
        Member("fb", "pw", 10);
        var a = Client();
        SignIn(a, "fa", "pw");
        string follows = Path.Combine(Root, "App_Data", "gz", "fa.xml");
        // Each encoded uname selects an action on the named user, and fa's follow file is checked
        // for ",fb," after each step.
        Post(a, "datapost.aspx", "uname=MAAxADEA&=fb");
        Assert.Contains(",fb,", File.ReadAllText(follows));
        Assert.Contains("YgBsAHUAZQA+", Post(a, "datapost.aspx", "uname=MAAxADUA&=fb"));
        Assert.Equal("text/plain", TypeOf(a, "datapost.aspx", "uname=MAAxADIA&=fb"));
        Assert.DoesNotContain(",fb,", File.ReadAllText(follows));
        var b = Client();
        SignIn(b, "fb", "pw");
        // After this action by fb, fa's next follow of fb must not add it; after fb's second
        // action below, it must again.
        Post(b, "datapost.aspx", "uname=MAAxADMA&=fa");
        Post(a, "datapost.aspx", "uname=MAAxADEA&=fb");
        Assert.DoesNotContain(",fb,", File.ReadAllText(follows));
        Post(b, "datapost.aspx", "uname=MAAxADQA&=fa");
        Post(a, "datapost.aspx", "uname=MAAxADEA&=fb");
        Assert.Contains(",fb,", File.ReadAllText(follows));
    }

    [Fact]
    public void CartItemsBuildUpAndAreRemovedAcrossRequests()
    {
        var jar = new CookieContainer();
        var c = Client(jar);
        Post(c, "admin2/gwc.aspx", "xz=NQA5ADEA&plid=0");
        foreach (string i in new[] { "1", "2" })   // keys come from the counter under QwBqAHMAMAA=: "" then "0"
            Assert.Contains("EGKfUgZcHCA=item" + i, Post(c, "admin2/gwc.aspx", "xz=NQAyAA%3D%3D&plid=" + i + "&mc=0&sx=item" + i + "&bz=b&dh=d&dz=z&lb=l&sl=3&cwBwAF8AeAB0AA%3D%3D=x"));
        Assert.StartsWith("08l0QYp9SIFJklgIwDQAKAA==", Post(c, "admin2/gwc.aspx", "xz=NQAzAA%3D%3D&plid=0"));
        // The cart keeps its items in cookies, so they are read from the jar instead of from the
        // response.
        string items = jar.GetCookies(new Uri(Base))["QwBtAGMA"].Value;
        Assert.Contains("QwBtAGMA=item1", items);
        Assert.DoesNotContain("item2", items);
        Assert.Contains("QwBxAHQAeQA%3D=3", jar.GetCookies(new Uri(Base))["QwBxAHQAeQA%3D"].Value);   // the posted quantity
    }

    [Fact]
    public void FolderPageListsSubFoldersOfItsSetUpFolderOnly()
    {
        Member("adm5", "pw5", 60, "<qx mk=\"bQBiAA==\" lx=\"3\">1</qx>");
        // Only section 1 is enabled. Its folder gets sub1/inner1, while outside1/inner2 lies
        // outside it; the second request must not list inner2.
        File.WriteAllText(Path.Combine(Root, "admin2", "o2_sz.asp"), "<sz1>1</sz1>");
        Directory.CreateDirectory(Path.Combine(Root, "admin2", "eQB5AA==1", "sub1", "inner1"));
        Directory.CreateDirectory(Path.Combine(Root, "outside1", "inner2"));
        var c = Client();
        SignIn(c, "adm5", "pw5");
        Assert.Contains("inner1", Get(c, "admin2/o5.aspx?eQA%3D=1&mulu=/admin2/eQB5AA%3D%3D1/sub1"));
        Assert.DoesNotContain("inner2", Get(c, "admin2/o5.aspx?eQA%3D=1&mulu=/outside1"));
    }

    [Fact]
    public void ContentListShowsItsRecordsAndSortPageAnswersWithoutParameters()
    {
        Member("adm7", "pw7", 60);
        Directory.CreateDirectory(Path.Combine(Root, "bbs", "txt", "x0"));
        File.WriteAllText(Path.Combine(Root, "bbs", "txt", "x0", "213.txt"), "<sj jl=\"r1,\"/>");
        // 213.txt names record r1, whose own file holds the text the list page must show.
        File.WriteAllText(Path.Combine(Root, "bbs", "txt", "x0", "r1LwA=r1.txt"), "<sj jl=\"hello1\"/>");
        var c = Client();
        SignIn(c, "adm7", "pw7");
        Assert.Contains("hello1", Get(c, "ContentListPage.aspx?=x"));
        // The sort page must answer 200 even without query parameters.
        Assert.Equal(HttpStatusCode.OK, c.GetAsync("admin2/o4c.aspx").Result.StatusCode);
    }

    [Fact]
    public void PagedGenerationReadsTheTemplateDetails()
    {
        Member("adm6", "pw6", 60, "<qx mk=\"html\" lx=\"1\">1</qx>");
        Directory.CreateDirectory(Path.Combine(Root, "mb", "T1"));
        File.WriteAllText(Path.Combine(Root, "mb", "T1", "mb.txt"), "0|1|0|0|0");
        Directory.CreateDirectory(Path.Combine(Root, "hs"));
        // The generation page reads this template line and must answer with text that starts with
        // the template name T1.
        File.WriteAllText(Path.Combine(Root, "hs", "index.aspx"), "a,eQB5AD0A1,nxa=0,page=1,YwBtAGwAPQA=T1/x<br>rest");
        var c = Client();
        SignIn(c, "adm6", "pw6");
        Assert.StartsWith("U19NUg==T1", Get(c, "admin2/htmlsc2.aspx?act=hs"));
    }

    [Fact]
    public void HomePageIsGeneratedFromItsTemplate()
    {
        Member("adm3", "pw3", 60, "<qx mk=\"html\" lx=\"1\">1</qx>");
        Directory.CreateDirectory(Path.Combine(Root, "mb", "0"));
        File.WriteAllText(Path.Combine(Root, "mb", "0", "0.htm"), "<p>home {page}</p>");
        // index.html is deleted first, so only a signed-in request may create it. The {page}
        // placeholder must come out empty, and a leading BOM is trimmed before comparing.
        File.Delete(Path.Combine(Root, "index.html"));
        var c = Client();
        Get(c, "admin2/htmlsc1.aspx");
        Assert.False(File.Exists(Path.Combine(Root, "index.html")));
        SignIn(c, "adm3", "pw3");
        Get(c, "admin2/htmlsc1.aspx");
        Assert.Equal("<p>home </p>", File.ReadAllText(Path.Combine(Root, "index.html")).Trim('\uFEFF'));
    }
}
