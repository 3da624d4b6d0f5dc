/*
 * Starts the site once for the "site" collection and gives its tests two ways in: Site runs
 * start.sh with NEWS_DB set to a new SQLite file in the temp folder, waits until index.aspx
 * answers, and its static helpers write to that same file; Browser plays a visitor over HTTP.
 * Dispose stops the site and deletes the file.
 */
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

// Starts the site with start.sh, as the README does, on a fresh database, and stops it after.
public class Site : IDisposable
{
    public static readonly string Db = Path.Combine(Path.GetTempPath(), $"news-{Guid.NewGuid():N}.db");
    readonly Process process;

    public Site()
    {
        using var http = new HttpClient();
        // A site already answering at Root would take the tests' requests without using this
        // database.
        if (Answers(http)) throw new InvalidOperationException("another site already answers on " + Browser.Root);
        var repo = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(repo, "start.sh"))) repo = Path.GetDirectoryName(repo)!;
        process = Process.Start(new ProcessStartInfo("bash", [Path.Combine(repo, "start.sh")]) { Environment = { ["NEWS_DB"] = Db } })!;
        // Polls once a second, giving up after 300 failed tries or once start.sh has exited.
        for (int second = 0; !Answers(http); second++)
        {
            if (second == 300 || process.HasExited) throw new InvalidOperationException("the site did not start");
            Thread.Sleep(1000);
        }
    }

    static bool Answers(HttpClient http)
    {
        // A failed connection reaches here as an AggregateException from .Result; an error status
        // also counts as not answering.
        try { return http.GetAsync(Browser.Root + "index.aspx").Result.IsSuccessStatusCode; }
        catch (AggregateException) { return false; }
    }

    public void Dispose()
    {
        // entireProcessTree also stops what start.sh started, not only bash.
        process.Kill(entireProcessTree: true);
        process.WaitForExit();
        File.Delete(Db);
    }

    // Runs SQL on the site's database, with @p0, @p1… bound to the values; returns the first value.
    public static long Exec(string sql, params object[] values)
    {
        using var connection = new SqliteConnection("Data Source=" + Db);
        connection.Open();
        var command = new SqliteCommand(sql, connection);
        for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
        // A statement that yields no row gives null, which Convert.ToInt64 turns into 0, so Exec
        // also runs DDL such as triggers.
        return Convert.ToInt64(command.ExecuteScalar());
    }

    /// <summary>
    /// Both statements run on one connection, so last_insert_rowid() is this insert's id.
    /// </summary>
    public static long AddCategory(string name) =>
        Exec("insert into type (class_name) values (@p0); select last_insert_rowid()", name);

    public static long AddNews(long type, string title, string contents = "text") =>
        Exec("insert into news (classid, title, contents, oSource, oAuthor, picurl, data) values (@p0, @p1, @p2, 'source', 'author', '', '2026-12-01'); select last_insert_rowid()", type, title, contents);
}

/// <summary>
/// Test classes marked [Collection("site")] share one Site, made before their first test and
/// disposed after their last, and xUnit runs them one at a time.
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

// Uses the site as a browser does: keeps the session cookie, and posts a page's form back with
// all its fields, hidden ones included, changed where the test says.
public class Browser
{
    public const string Root = "http://127.0.0.1:8080/news/";
    /// <summary>
    /// The default handler keeps cookies, which carries the session from one request to the next.
    /// </summary>
    readonly HttpClient http = new() { BaseAddress = new Uri(Root) };
    public Uri Url = new(Root);
    public string Html = "";

    public async Task<string> Get(string path) => await Read(await http.GetAsync(path));

    public async Task<string> Post(Dictionary<string, string> changes, (string Name, string File, byte[] Data)? upload = null)
    {
        // Changes replace or add fields; the rest keep their values from the page.
        var fields = Fields();
        foreach (var change in changes) fields[change.Key] = change.Value;
        HttpContent content = new FormUrlEncodedContent(fields);
        if (upload is var (name, file, data))
        {
            var form = new MultipartFormDataContent();
            foreach (var field in fields) form.Add(new StringContent(field.Value), field.Key);
            form.Add(new ByteArrayContent(data), name, file);
            content = form;
        }
        // With no form found the action is empty and the post goes back to Url.
        var action = WebUtility.HtmlDecode(Regex.Match(Html, "<form [^>]*action=\"([^\"]*)\"").Groups[1].Value);
        return await Read(await http.PostAsync(new Uri(Url, action), content));
    }

    async Task<string> Read(HttpResponseMessage response)
    {
        // RequestMessage is the request after any redirects, so Url ends where the browser landed.
        Url = response.RequestMessage!.RequestUri!;
        return Html = await response.Content.ReadAsStringAsync();
    }

    Dictionary<string, string> Fields()
    {
        var fields = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
        {
            // Only hidden and text inputs are kept, so a button is sent only when a change names
            // it, as with a click.
            var a = Regex.Matches(input.Value, "(\\w+)=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            if (a.GetValueOrDefault("type") is "hidden" or "text") fields[a["name"]] = a.GetValueOrDefault("value", "");
        }
        // The optional newline after the opening tag is dropped from the value.
        foreach (Match area in Regex.Matches(Html, "<textarea [^>]*name=\"([^\"]*)\"[^>]*>\r?\n?(.*?)</textarea>", RegexOptions.Singleline))
            fields[area.Groups[1].Value] = WebUtility.HtmlDecode(area.Groups[2].Value);
        foreach (Match select in Regex.Matches(Html, "<select [^>]*name=\"([^\"]*)\".*?</select>", RegexOptions.Singleline))
        {
            // A select posts its selected option, or else its first.
            var option = Regex.Match(select.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            if (!option.Success) option = Regex.Match(select.Value, "<option value=\"([^\"]*)\"");
            if (option.Success) fields[select.Groups[1].Value] = WebUtility.HtmlDecode(option.Groups[1].Value);
        }
        return fields;
    }
}
