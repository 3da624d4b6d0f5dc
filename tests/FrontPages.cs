/*
 * Checks the public pages (home, category, article, search and query) as an anonymous Browser
 * against the shared site. Each test seeds its own category and news through Site, so its
 * assertions count only its own rows. Part cuts one control's table out of a page so an assertion
 * can be confined to that list.
 */
using System.Text.RegularExpressions;
using Xunit;

[Collection("site")]
public class FrontPages
{
    /// <summary>
    /// It runs from the id attribute to the first &lt;/table&gt; after it, across lines, and gives
    /// an empty string when the id is absent.
    /// </summary>
    static string Part(string html, string id) => Regex.Match(html, $"id=\"{id}\".*?</table>", RegexOptions.Singleline).Value;

    [Fact]
    public async Task HomePageShowsCategoriesWithHeadlinesAndLinks()
    {
        long type = Site.AddCategory("Home box");
        long id = Site.AddNews(type, "Home headline");
        // txt_or_logo 0 puts a link in the text list DataList3, and 1 in the logo list DataList1.
        Site.Exec("insert into links (name, url, logo, txt_or_logo) values ('Text link', 'http://text.example/', '', 0)");
        Site.Exec("insert into links (name, url, logo, txt_or_logo) values ('Logo link', 'http://logo.example/', 'logo.gif', 1)");
        var html = await new Browser().Get("index.aspx");
        Assert.Contains($"<a href=\"news.aspx?id={type}\">Home box</a>", Part(html, "DataList2"));
        Assert.Contains($"<a href=NewsShow.aspx?id={id}>Home headline</a>", Part(html, "DataList2"));
        Assert.Contains("<a href=\"http://text.example/\">Text link</a>", Part(html, "DataList3"));
        Assert.Contains("<a href=\"http://logo.example/\"><img src=\"logo.gif\"", Part(html, "DataList1"));
        // A category with id 1 named News must already be in the fresh database.
        Assert.Contains("<a href=\"news.aspx?id=1\">News</a>", html);
    }

    [Fact]
    public async Task CategoryPageShowsFiveNewsAPage()
    {
        long type = Site.AddCategory("Paged");
        // Seven rows at five a page: page 1 shows five and reports two pages and seven rows, page
        // 2 the two oldest, newest first.
        for (int i = 1; i <= 7; i++) Site.AddNews(type, "Paged " + i);
        var browser = new Browser();
        var html = await browser.Get($"news.aspx?id={type}");
        Assert.Contains("<span id=\"Label4\">Paged</span>", html);
        Assert.Equal(5, Regex.Matches(Part(html, "DataList1"), ">Paged \\d<").Count);
        Assert.Contains("第1页", html);
        Assert.Contains("(共2页，", html);
        Assert.Contains("7条)", html);
        Assert.Contains($"href=\"/news/news.aspx?id={type}&amp;Page=2\">下一页", html);
        html = await browser.Get($"news.aspx?id={type}&Page=2");
        Assert.Equal([">Paged 2<", ">Paged 1<"], Regex.Matches(Part(html, "DataList1"), ">Paged \\d<").Select(m => m.Value));
        Assert.Contains($"href=\"/news/news.aspx?id={type}&amp;Page=1\">上一页", html);
        // On the last page Hyperlink3 is rendered with no href.
        Assert.DoesNotContain("href=\"", Regex.Match(html, "<a id=\"Hyperlink3\".*?</a>").Value);
    }

    [Fact]
    public async Task ArticleShowsContentCountsViewsAndLinksItsNeighbours()
    {
        long type = Site.AddCategory("Articles");
        long before = Site.AddNews(type, "Before");
        // Ids rise in the order of adding, so on Middle's page HyperLink1 points to the newer
        // After and HyperLink2 to the older Before.
        long id = Site.AddNews(type, "Middle", "<p>Middle body</p>");
        long after = Site.AddNews(type, "After");
        var browser = new Browser();
        var html = await browser.Get($"NewsShow.aspx?id={id}");
        Assert.Contains("<span id=\"Label1\">Articles</span>", html);
        Assert.Contains("<div><p>Middle body</p></div>", html);
        Assert.Contains("点击：0", html);
        Assert.Contains($"<a id=\"HyperLink1\" href=\"NewsShow.aspx?id={after}\">After</a>", html);
        Assert.Contains($"<a id=\"HyperLink2\" href=\"NewsShow.aspx?id={before}\">Before</a>", html);
        Assert.Contains("点击：1", await browser.Get($"NewsShow.aspx?id={id}"));
    }

    [Fact]
    public async Task SearchFindsTitlesWithIdOneAndContentsOtherwise()
    {
        long type = Site.AddCategory("Searched");
        Site.AddNews(type, "Needle title", "plain");
        Site.AddNews(type, "Haystack", "a needle inside");
        var browser = new Browser();
        await browser.Get($"news.aspx?id={type}");
        // With the dropdown at 1 the search redirects to query.aspx with id=1 and nid, and matches
        // titles only.
        var html = await browser.Post(new() { ["Search1$TextBox1"] = "Needle", ["Search1$DropDownList1"] = "1", ["Search1$Button1"] = "搜索" });
        Assert.EndsWith("/news/query.aspx?id=1&nid=Needle", browser.Url.ToString());
        Assert.Contains(">Needle title<", html);
        Assert.DoesNotContain(">Haystack<", html);
        await browser.Get($"NewsShow.aspx?id={Site.AddNews(type, "Shown")}");
        // The article page's dropdown stays at what its form selects, so this search runs on
        // contents.
        html = await browser.Post(new() { ["Search1$TextBox1"] = "needle inside", ["Search1$Button1"] = "搜索" });
        Assert.Contains(">Haystack<", html);
        Assert.DoesNotContain(">Needle title<", html);
        // The pager keeps nid URL-encoded: C%2B%2B asked for on page 2 comes back in the page 1
        // link as C%2b%2b.
        Assert.Contains("?id=1&amp;nid=C%2b%2b&amp;Page=1\"", await browser.Get("query.aspx?id=1&nid=C%2B%2B&Page=2"));
    }

    [Fact]
    public async Task QueryWithoutIdListsAllNewsTenAPage()
    {
        long type = Site.AddCategory("Listed");
        for (int i = 1; i <= 11; i++) Site.AddNews(type, "Listed " + i);
        var browser = new Browser();
        var html = await browser.Get("query.aspx");
        Assert.Equal(10, Regex.Matches(Part(html, "GridView1"), "NewsShow.aspx").Count);
        // The last Page$n anywhere in the HTML is taken as the grid's last page, which must hold
        // Listed 11.
        string last = Regex.Matches(html, "Page\\$\\d+").Last().Value;
        html = await browser.Post(new() { ["__EVENTTARGET"] = "GridView1", ["__EVENTARGUMENT"] = last });
        Assert.Contains(">Listed 11<", html);
    }

    [Fact]
    public async Task PagesWithoutIdSendTheVisitorHome()
    {
        var browser = new Browser();
        // A missing id is answered with only an alert script that sends the visitor to index.aspx.
        Assert.StartsWith("<script>alert('ID传输错误！');location.href='index.aspx';</script>", await browser.Get("news.aspx"));
        Assert.StartsWith("<script>alert('ID传输错误！');location.href='index.aspx';</script>", await browser.Get("NewsShow.aspx"));
    }
}
