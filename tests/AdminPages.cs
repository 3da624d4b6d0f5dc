/*
 * Drives the admin pages through a Browser against the one site shared by the "site" collection:
 * logging in with the code read off login.aspx, then adding, uploading, paging, deleting and
 * editing news. Results are checked in the returned HTML and straight in the database through
 * Site. Each test makes its own category so its counts stay apart from other tests' rows, and
 * SQLite triggers refuse rows titled 'Refused' to reach the pages' failure paths.
 */
using System.Text.RegularExpressions;
using Xunit;

[Collection("site")]
public class AdminPages
{
    /// <summary>
    /// Button1 must be in the post for ASP.NET to raise the click that calls login.lo, since
    /// Browser never adds a button by itself.
    /// </summary>
    static Dictionary<string, string> Login(string user, string password, string code) =>
        new() { ["TextBox1"] = user, ["TextBox2"] = password, ["TextBox3"] = code, ["Button1"] = "登录" };

    /// <summary>
    /// A missing label gives an empty string, as a failed match has empty groups.
    /// </summary>
    static string Code(string html) => Regex.Match(html, "<span id=\"Label1\">(\\d+)</span>").Groups[1].Value;

    /// <summary>
    /// The first Get stores the code in the session, and the Browser's cookie carries that session
    /// into the login post and every later request.
    /// </summary>
    static async Task<Browser> LoggedIn()
    {
        var browser = new Browser();
        await browser.Post(Login("admin", "admin888", Code(await browser.Get("admin/login.aspx"))));
        return browser;
    }

    [Fact]
    public async Task LoginChecksTheCodeThenThePassword()
    {
        var browser = new Browser();
        Assert.StartsWith("<script>alert('对不起,你还没有登陆!'); this.location.href='login.aspx';</script>", await browser.Get("admin/main_manage.aspx"));
        string code = Code(await browser.Get("admin/login.aspx"));
        // The code is checked first: the right password with a wrong code gets the code alert, and
        // appending "0" to the four-digit code can never match.
        Assert.Contains("alert('验证码不对！')", await browser.Post(Login("admin", "admin888", code + "0")));
        Assert.Contains("alert('对不起，你输入有误!')", await browser.Post(Login("admin", "wrong", code)));
        Assert.Contains("location.href='add_news.aspx'", await browser.Post(Login("admin", "admin888", code)));
        Assert.Contains("name=\"TextBox1\"", await browser.Get("admin/add_news.aspx"));
    }

    [Fact]
    public async Task AddNewsNeedsATitleAndShowsEverywhere()
    {
        long type = Site.AddCategory("Added");
        var browser = await LoggedIn();
        await browser.Get("admin/add_news.aspx");
        // No title is set, so the page must stay on add_news.aspx and insert nothing in this
        // category.
        await browser.Post(new() { ["DropDownList1"] = type.ToString(), ["FreeTextBox1"] = "<b>untitled</b>", ["Button1"] = "提交" });
        Assert.EndsWith("/admin/add_news.aspx", browser.Url.ToString());
        Assert.Equal(0, Site.Exec("select count(*) from news where classid = @p0", type));
        // The trigger lasts in the shared database but touches only that title.
        Site.Exec("create trigger refuse_insert before insert on news when new.title = 'Refused' begin select raise(abort, 'refused'); end");
        Assert.Contains("提交失败！", await browser.Post(new() { ["DropDownList1"] = type.ToString(), ["TextBox1"] = "Refused", ["Button1"] = "提交" }));
        Assert.EndsWith("/admin/add_news.aspx", browser.Url.ToString());
        // A full post redirects to main_manage.aspx; the title then shows in the category list,
        // and the body and author on the article page.
        var html = await browser.Post(new() { ["DropDownList1"] = type.ToString(), ["TextBox1"] = "新闻标题", ["TextBox3"] = "Writer", ["FreeTextBox1"] = "<b>added body</b>", ["Button1"] = "提交" });
        Assert.EndsWith("/admin/main_manage.aspx", browser.Url.ToString());
        Assert.Contains(">新闻标题<", html);
        long id = Site.Exec("select id from news where classid = @p0", type);
        Assert.Contains($"<a href=\"NewsShow.aspx?id={id}\">新闻标题</a>", await browser.Get($"news.aspx?id={type}"));
        html = await browser.Get($"NewsShow.aspx?id={id}");
        Assert.Contains("<div><b>added body</b></div>", html);
        Assert.Contains("作者：Writer", html);
    }

    [Fact]
    public async Task UploadSavesImagesAndRefusesOtherFiles()
    {
        var browser = await LoggedIn();
        await browser.Get("admin/add_news.aspx");
        byte[] gif = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "../../../../web/images/nonebig.gif"));
        // A post with a file goes multipart; the page answers with the saved path, Upload/ plus
        // fourteen digits and .gif, as a field value and inside an encoded img tag.
        var html = await browser.Post(new() { ["Button2"] = "上传" }, ("FileUpload1", "picture.gif", gif));
        string path = Regex.Match(html, "value=\"(Upload/\\d{14}\\.gif)\"").Groups[1].Value;
        Assert.Contains($"&lt;img src=&#39;/news/{path}&#39;&gt;", html);
        Assert.Equal(gif, await new HttpClient().GetByteArrayAsync(Browser.Root + path));
        html = await browser.Post(new() { ["Button2"] = "上传" }, ("FileUpload1", "notes.txt", "notes"u8.ToArray()));
        Assert.Contains("不是图像文件！", html);
    }

    [Fact]
    public async Task ManagePagesAndDeletes()
    {
        long type = Site.AddCategory("Managed");
        // With eleven new rows the first page shows Managed 11 but not Managed 1, and page 2
        // brings Managed 1; the closing < keeps Managed 1 from matching Managed 11.
        for (int i = 1; i <= 11; i++) Site.AddNews(type, "Managed " + i);
        var browser = await LoggedIn();
        var html = await browser.Get("admin/main_manage.aspx");
        Assert.Contains(">Managed 11<", html);
        Assert.DoesNotContain(">Managed 1<", html);
        // These fields imitate the script postback of the grid's pager link; Fields supplies the
        // hidden view state the page needs to accept it.
        html = await browser.Post(new() { ["__EVENTTARGET"] = "GridView1", ["__EVENTARGUMENT"] = "Page$2" });
        Assert.Contains(">Managed 1<", html);
        // The first page is fetched again so that Delete$0 names its top row, Managed 11.
        await browser.Get("admin/main_manage.aspx");
        html = await browser.Post(new() { ["__EVENTTARGET"] = "GridView1", ["__EVENTARGUMENT"] = "Delete$0" });
        Assert.DoesNotContain(">Managed 11<", html);
        Assert.Equal(10, Site.Exec("select count(*) from news where classid = @p0", type));
    }

    [Fact]
    public async Task UpdateNewsLoadsTheFormAndSavesIt()
    {
        long type = Site.AddCategory("Edited");
        long id = Site.AddNews(type, "Before edit");
        var browser = await LoggedIn();
        Assert.StartsWith("<script>alert('ID传输错误！');location.href='main_manage.aspx';</script>", await browser.Get("admin/update_news.aspx?id=x"));
        var html = await browser.Get($"admin/update_news.aspx?id={id}");
        Assert.Contains("value=\"Before edit\"", html);
        Assert.Contains($"<option selected=\"selected\" value=\"{type}\">Edited</option>", html);
        Site.Exec("create trigger refuse_update before update on news when new.title = 'Refused' begin select raise(abort, 'refused'); end");
        // Only the title changes; every other field goes back as loaded.
        html = await browser.Post(new() { ["TextBox1"] = "Refused", ["Button1"] = "修改" });
        Assert.Contains("提交失败！", html);
        Assert.DoesNotContain("修改成功", html);
        // The category moves to 1 while the loaded author goes back unchanged, as the final check
        // on 'author', the value AddNews stores, shows.
        html = await browser.Post(new() { ["TextBox1"] = "After edit", ["DropDownList1"] = "1", ["Button1"] = "修改" });
        Assert.Contains("alert('修改成功！')", html);
        Assert.Equal(1, Site.Exec("select count(*) from news where id = @p0 and title = 'After edit' and classid = 1 and oAuthor = 'author'", id));
    }
}
