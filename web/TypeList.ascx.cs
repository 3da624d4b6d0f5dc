/*
 * Loads every row of the type table through access.GDS into Repeater1, binding only on the first
 * request so postbacks skip the query.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class TypeList : System.Web.UI.UserControl
{
    protected Repeater Repeater1;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            bind1();
        }
    }
    private void bind1()
    {
        string sql = "select * from type";
        Repeater1.DataSource = access.GDS(sql).Tables[0].DefaultView;
        Repeater1.DataBind();
    }
}
