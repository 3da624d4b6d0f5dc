/*
 * ASP.NET Web Forms news pages: a home page, a search page, a per-class listing and a
 * single-article view. Each reads rows through access.GDS into data-bound controls on first load
 * only. The two listing pages share one paging pattern: a PagedDataSource over the whole table
 * view, page size 5, the page taken from the Page query value, and first, previous, next and last
 * hyperlinks rebuilt to carry the same id (and keyword) forward. Article links use
 * NewsShow.aspx?id=, the same form news_show's neighbour links use; news_show counts each view in
 * hklick, and news ranks its popular list by that counter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

/// <summary>
/// Home page: fills three DataLists on first load and offers newsindex to build per-class headline
/// lists.
/// </summary>
public class _Default : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {

    protected top Top1;

    protected System.Web.UI.WebControls.DataList DataList2;

    protected System.Web.UI.WebControls.DataList DataList3;

    protected System.Web.UI.WebControls.DataList DataList1;

    protected bottom bottom;

    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e) {
        if (!IsPostBack) {
            string strz = "select TOP 9 * from type  order by id desc";
            DataSet dsType = access.GDS(strz);
            DataList2.DataSource = dsType;
            DataList2.DataBind();
            // The links table is split on txt_or_logo: rows with 0 go to DataList3 and rows with 1
            // go to DataList1, newest id first in each.
            strz = "select  * from links where txt_or_logo=0 order by id desc";
            DataSet dsTextLinks = access.GDS(strz);
            DataList3.DataSource = dsTextLinks;
            DataList3.DataBind();
            strz = "select  * from links where txt_or_logo=1 order by id desc";
            DataSet dsLogoLinks = access.GDS(strz);
            DataList1.DataSource = dsLogoLinks;
            DataList1.DataBind();
        }
    }

    /// <summary>
    /// Returns the ten newest news rows of class id as &lt;li&gt; items linking to
    /// NewsShow.aspx?id=. If the class has no rows the loop never runs and the result is null, not
    /// an empty string.
    /// </summary>
    public string newsindex(int id) {
        string htmlstr = null;
        using (SqlConnection connection = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"])) {
            connection.Open();
            SqlCommand comm = new SqlCommand("select TOP 10 * from news where classid='" + id + "' order by id desc"
                        , connection);
            SqlDataReader reader = comm.ExecuteReader();
            while (reader.Read()) {
                // Appending to a null htmlstr works because string + treats null as empty. The
                // title is cut to 22 characters before HtmlEncode, so the limit counts raw
                // characters and no encoded entity is ever split.
                htmlstr += "<li> ● <a href=NewsShow.aspx?id=" + reader["ID"].ToString() + ">"
                            + HttpUtility.HtmlEncode(SubStr(reader["title"].ToString(), 22)) + "</a></li> \n ";
            }
            reader.Close();
            connection.Close();
        }
        return htmlstr;
    }

    /// <summary>
    /// Returns sString unchanged when it has at most nLeng characters, else its first nLeng
    /// characters plus "...". A 30-character title with nLeng 22 becomes 25 characters, while a
    /// title of exactly 22 stays as it is. A null sString throws on Length.
    /// </summary>
    public string SubStr(string sString, int nLeng) {
        if (sString.Length <= nLeng) {
            return sString;
        }
        string sNewStr = sString.Substring(0, nLeng);
        sNewStr = sNewStr + "...";
        return sNewStr;
    }
}

public class query : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {

    protected System.Web.UI.HtmlControls.HtmlHead Head1;

    protected top Top1;

    protected System.Web.UI.WebControls.GridView GridView1;

    protected System.Web.UI.WebControls.HyperLink HyperLink1;

    protected System.Web.UI.WebControls.HyperLink Hyperlink2;

    protected System.Web.UI.WebControls.HyperLink Hyperlink3;

    protected System.Web.UI.WebControls.HyperLink Hyperlink4;

    protected System.Web.UI.WebControls.Label Label1;

    protected System.Web.UI.WebControls.Label Label2;

    protected System.Web.UI.WebControls.Label Label3;

    protected search Search1;

    protected bottom bottom;

    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// An id in the query string selects the paged keyword search in bind; without one, bind1 lists
    /// every news row.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e) {
        if (!IsPostBack) {
            if (Request.QueryString["id"] != null) {
                bind();
            }
            else {
                bind1();
            }
        }
    }

    private void bind() {
        string strz;
        // A missing nid searches for the empty keyword, so like '%%' matches every row whose
        // column is non-null. Single quotes are doubled so the keyword stays inside the SQL
        // literal.
        string keyword = (Request.QueryString["nid"] ?? "").Replace("'", "''");
        // id "1" searches titles; any other value searches contents.
        if (Request.QueryString["id"] == "1") {
            strz = "SELECT * FROM news where  title like '%" + keyword + "%'  order by id desc";
        }
        else {
            strz = "SELECT * FROM news where contents like '%" + keyword + "%' order by id desc";
        }
        PagedDataSource  ObjPds = new PagedDataSource();
        ObjPds.DataSource = access.GDS(strz).Tables[0].DefaultView;
        ObjPds.AllowPaging = true;
        string RecordCount;
        string RPageCount;
        int pno;
        string EncodedKeyword;

        // DataSourceCount is the total row count regardless of PageSize. PageCount is read after
        // PageSize is set, so 12 rows give 3 pages.
        RecordCount = ObjPds.DataSourceCount.ToString();
        ObjPds.PageSize = 5;
        RPageCount = ObjPds.PageCount.ToString();
        Label2.Text = "(共" + RPageCount + "页，";
        Label3.Text = RecordCount + "条)";
        // Page is 1-based in the URL and becomes the 0-based CurrentPageIndex. A non-numeric value
        // makes Convert.ToInt32 throw.
        if (Request.QueryString["Page"] != null) {
            pno = Convert.ToInt32(Request.QueryString["Page"]);
        }
        else {
            pno = 1;
        }
        ObjPds.CurrentPageIndex = pno - 1;
        Label1.Text = "第" + pno.ToString() + "页";
        // The raw keyword, not the quote-doubled one, is URL-encoded, so each paging link repeats
        // the same search.
        EncodedKeyword = HttpUtility.UrlEncode(Request.QueryString["nid"] ?? "");
        // On the first page the previous and first links get no NavigateUrl, and on the last page
        // the next and last links get none; a single page leaves all four unset. id is re-emitted
        // through Convert.ToInt32, so only a number goes back into the link.
        if (!ObjPds.IsFirstPage) {
            Hyperlink2.NavigateUrl = Request.CurrentExecutionFilePath + "?id=" + Convert.ToInt32(Request.QueryString["id"]) + "&nid=" + EncodedKeyword + "&Page=" + Convert.ToString(pno - 1);
        }
        if (!ObjPds.IsLastPage) {
            Hyperlink3.NavigateUrl = Request.CurrentExecutionFilePath + "?id=" + Convert.ToInt32(Request.QueryString["id"]) + "&nid=" + EncodedKeyword + "&Page=" + Convert.ToString(pno + 1);
        }
        if (!ObjPds.IsFirstPage) {
            HyperLink1.NavigateUrl = Request.CurrentExecutionFilePath + "?id=" + Convert.ToInt32(Request.QueryString["id"]) + "&nid=" + EncodedKeyword + "&Page=1";
        }
        if (!ObjPds.IsLastPage) {
            Hyperlink4.NavigateUrl = Request.CurrentExecutionFilePath + "?id=" + Convert.ToInt32(Request.QueryString["id"]) + "&nid=" + EncodedKeyword + "&Page=" + RPageCount + "";
        }
        GridView1.DataSource = ObjPds;
        GridView1.DataBind();
    }

    private void bind1() {
        string Strz;
        Strz = "select * from news";
        GridView1.DataSource = access.GDS(Strz);
        GridView1.DataBind();
    }

    /// <summary>
    /// This uses GridView's own paging, which rebinds bind1's unfiltered list; the keyword search
    /// pages through the hyperlinks instead.
    /// </summary>
    protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e) {
        //GridView翻页事件
        GridView1.PageIndex = e.NewPageIndex;
        bind1();
    }
}

/// <summary>
/// Listing of one news class, paged five at a time, beside the ten most-viewed articles.
/// </summary>
public class news : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {

    protected top Top1;

    protected System.Web.UI.WebControls.Label Label4;

    protected System.Web.UI.WebControls.DataList DataList1;

    protected System.Web.UI.WebControls.HyperLink HyperLink1;

    protected System.Web.UI.WebControls.HyperLink Hyperlink2;

    protected System.Web.UI.WebControls.HyperLink Hyperlink3;

    protected System.Web.UI.WebControls.HyperLink Hyperlink4;

    protected System.Web.UI.WebControls.Label Label1;

    protected System.Web.UI.WebControls.Label Label2;

    protected System.Web.UI.WebControls.Label Label3;

    protected search Search1;

    protected System.Web.UI.WebControls.DataList DataList2;

    protected bottom bottom;

    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e) {
        // This check runs on postbacks too, so a request without id never reaches the binding; it
        // writes a script that alerts and sends the browser to index.aspx.
        if (Request.QueryString["id"] == null) {
            Response.Write("<script>alert('ID传输错误！');location.href='index.aspx';</script>");
            return;
        }
        if (!IsPostBack) {
            string idr;

            // Parsing and re-printing the id leaves only digits in the type query; non-numeric
            // input throws here.
            idr = Convert.ToInt32(Request.QueryString["id"]).ToString();
            string strz = "select * from type where id=" + idr;
            DataSet ds = access.GDS(strz);
            // An id with no matching type row gets the same alert and redirect as a missing id.
            if (ds.Tables[0].Rows.Count == 0) {
                Response.Write("<script>alert('ID传输错误！');location.href='index.aspx';</script>");
                return;
            }
            Label4.Text = HttpUtility.HtmlEncode(ds.Tables[0].Rows[0]["class_name"].ToString());
            bind1();
            bind2();
        }
    }

    /// <summary>
    /// Same paging scheme as query.bind, except the links carry only id and Page.
    /// </summary>
    private void bind1() {
        string tid;
        string strz;

        if (Request.QueryString["id"] == null) {
            strz = "select * from news";
        }
        else {
            // Request["id"] checks the query string first. Quotes are doubled and the value is
            // compared against classid as a quoted literal.
            tid = Request["id"].Replace("'", "''");
            strz = "select * from news where classid='" + tid + "' order by id desc";
        }
        PagedDataSource  ObjPds = new PagedDataSource();
        ObjPds.DataSource = access.GDS(strz).Tables[0].DefaultView;
        ObjPds.AllowPaging = true;
        string RecordCount;
        string RPageCount;
        int pno;
        RecordCount = ObjPds.DataSourceCount.ToString();
        ObjPds.PageSize = 5;
        RPageCount = ObjPds.PageCount.ToString();
        Label2.Text = "(共" + RPageCount + "页，";
        Label3.Text = RecordCount + "条)";
        if (Request.QueryString["Page"] != null) {
            pno = Convert.ToInt32(Request.QueryString["Page"]);
        }
        else {
            pno = 1;
        }
        ObjPds.CurrentPageIndex = pno - 1;
        Label1.Text = "第" + pno.ToString() + "页";
        if (!ObjPds.IsFirstPage) {
            Hyperlink2.NavigateUrl = Request.CurrentExecutionFilePath + "?id=" + Convert.ToInt32(Request.QueryString["id"]) + "&Page=" + Convert.ToString(pno - 1);
        }
        if (!ObjPds.IsLastPage) {
            Hyperlink3.NavigateUrl = Request.CurrentExecutionFilePath + "?id=" + Convert.ToInt32(Request.QueryString["id"]) + "&Page=" + Convert.ToString(pno + 1);
        }
        if (!ObjPds.IsFirstPage) {
            HyperLink1.NavigateUrl = Request.CurrentExecutionFilePath + "?id=" + Convert.ToInt32(Request.QueryString["id"]) + "&Page=1";
        }
        if (!ObjPds.IsLastPage) {
            Hyperlink4.NavigateUrl = Request.CurrentExecutionFilePath + "?id=" + Convert.ToInt32(Request.QueryString["id"]) + "&Page=" + RPageCount + "";
        }
        DataList1.DataSource = ObjPds;
        DataList1.DataBind();
    }

    /// <summary>
    /// The ten most-viewed articles overall, ranked by the hklick counter that news_show.bind2
    /// increments on each view.
    /// </summary>
    private void bind2() {
        string sqlstr = "select top 10 * from news order by hklick desc";
        DataList2.DataSource = access.GDS(sqlstr);
        DataList2.DataBind();
    }
}

/// <summary>
/// One article with its class name, previous and next links, the latest picture articles and other
/// items of its class.
/// </summary>
public class news_show : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {

    protected System.Web.UI.HtmlControls.HtmlHead Head1;

    protected top Top1;

    protected System.Web.UI.WebControls.Label Label1;

    protected System.Web.UI.WebControls.Label Label2;

    protected System.Web.UI.WebControls.Repeater Repeater1;

    protected System.Web.UI.WebControls.HyperLink HyperLink1;

    protected System.Web.UI.WebControls.HyperLink HyperLink2;

    protected search Search1;

    protected System.Web.UI.WebControls.DataList DataList4;

    protected System.Web.UI.WebControls.DataList DataList2;

    protected bottom bottom;

    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Set in Page_Load from the parsed id before bind1 and bind2 read it. Being a field, it is
    /// filled again on each first load and not kept across requests.
    /// </summary>
    private string NewsId;

    protected void Page_Load(object sender, EventArgs e) {
        if (Request.QueryString["id"] == null) {
            Response.Write("<script>alert('ID传输错误！');location.href='index.aspx';</script>");
            return;
        }
        if (!IsPostBack) {
            NewsId = Convert.ToInt32(Request.QueryString["id"]).ToString();
            string Strz10;
            Strz10 = "select * from news where id=" + NewsId;
            DataSet ds10 = access.GDS(Strz10);
            if (ds10.Tables[0].Rows.Count == 0) {
                Response.Write("<script>alert('ID传输错误！');location.href='index.aspx';</script>");
                return;
            }
            string txid;

            // The article's classid selects both the class name and the ten newest items of the
            // same class; if no type row exists, Label1 is left unset.
            txid = ds10.Tables[0].Rows[0]["classid"].ToString();
            Label2.Text = HttpUtility.HtmlEncode(ds10.Tables[0].Rows[0]["title"].ToString());
            string Strz;
            Strz = "select * from type where id=" + txid;
            DataSet ds = access.GDS(Strz);
            if (ds.Tables[0].Rows.Count > 0) {
                Label1.Text = HttpUtility.HtmlEncode(ds.Tables[0].Rows[0]["class_name"].ToString());
            }
            // bind1 renders the article and bind2 counts the view; next and Pre fill HyperLink1
            // and HyperLink2.
            bind1();
            bind2();
            next();
            Pre();
            string Strz6;
            // The six newest articles whose picurl is non-empty.
            Strz6 = "select TOP 6 * from news where picurl<>'' order by id desc";
            DataSet ds6 = access.GDS(Strz6);
            DataList4.DataSource = ds6;
            DataList4.DataBind();
            string StrzClass;
            StrzClass = "select TOP 10 * from news where classid='" + txid + "' order by id desc";
            DataSet dsClass = access.GDS(StrzClass);
            DataList2.DataSource = dsClass;
            DataList2.DataBind();
        }
    }

    private void bind1() {
        string sql = "select * from news where id = " + NewsId;
        Repeater1.DataSource = access.GDS(sql);
        Repeater1.DataBind();
    }

    private void bind2() {
        string sqlstr = "update news set hklick=hklick + 1 where id = " + NewsId;
        access.Dsql(sqlstr);
    }

    /// <summary>
    /// Links to the smallest id above the current one: with ids 3, 5 and 9 and current 5, next
    /// links to 9 and Pre to 3. Without a neighbour the text is a fixed message and NavigateUrl
    /// stays empty.
    /// </summary>
    public void next() {
        string txtid;
        txtid = Request.QueryString["id"];
        using (SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"])) {
            conn.Open();
            SqlCommand comm = new SqlCommand("select top 1 title,id from news  where id>@id order by id", conn);
            // Binds the raw query-string id as a parameter rather than NewsId.
            comm.Parameters.AddWithValue("@id", txtid);
            SqlDataReader reader = comm.ExecuteReader();
            if (reader.Read()) {
                HyperLink1.Text = HttpUtility.HtmlEncode(SubStr(reader["title"].ToString(), 20));
                HyperLink1.NavigateUrl = "NewsShow.aspx?id=" + reader["id"].ToString();
            }
            else {
                HyperLink1.Text = "没有下一篇！";
            }
            comm.Dispose();
            conn.Close();
        }
    }

    /// <summary>
    /// Works like next, but takes the largest smaller id by sorting descending.
    /// </summary>
    public void Pre() {
        string ptxtid;
        ptxtid = Request.QueryString["id"];
        using (SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"])) {
            conn.Open();
            SqlCommand comm = new SqlCommand("select top 1 title,id from news  where id<@id order by id desc", conn);
            comm.Parameters.AddWithValue("@id", ptxtid);
            SqlDataReader reader = comm.ExecuteReader();
            if (reader.Read()) {
                HyperLink2.Text = HttpUtility.HtmlEncode(SubStr(reader["title"].ToString(), 20));
                HyperLink2.NavigateUrl = "NewsShow.aspx?id=" + reader["id"].ToString();
            }
            else {
                HyperLink2.Text = "没有上一篇！";
            }
            comm.Dispose();
            conn.Close();
        }
    }

    /// <summary>
    /// Same truncation as _Default.SubStr; next and Pre call it with 20.
    /// </summary>
    public string SubStr(string sString, int nLeng) {
        if (sString.Length <= nLeng) {
            return sString;
        }
        string sNewStr = sString.Substring(0, nLeng);
        sNewStr = sNewStr + "...";
        return sNewStr;
    }
}
