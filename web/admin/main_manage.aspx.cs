/*
 * Lists news newest first in GridView1. Deleting a row reads its id from DataKeys, sends a DELETE
 * through access.GDS and rebinds. Paging sets the new index and then rebinds, because the grid is
 * given fresh data on each bind.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class admin_main_manage : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            login.pd();
            bind1();
        }

    }

    private void bind1()
    {
        string sql = "select id,title,data from news order by id desc";
        GridView1.DataSource = access.GDS(sql);
        GridView1.DataBind();
    }
    protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        // The cast assumes the grid's data key holds an int id column.
        int id = (int)GridView1.DataKeys[e.RowIndex].Value;
        Response.Write(id);
        string sql = "DELETE FROM news where id=" + id;
        access.GDS(sql);
        bind1();
    }
    protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        GridView1.PageIndex = e.NewPageIndex;
        bind1();
    }
}
