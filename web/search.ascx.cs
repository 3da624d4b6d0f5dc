/*
 * Lets a user pick a type and enter text, then redirects both to query.aspx. On first load,
 * DropDownList1 lists the type table's class_name values with ID as each item's value.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public class search : System.Web.UI.UserControl
{
    protected TextBox TextBox1;
    protected DropDownList DropDownList1;
    protected Button Button1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding only on first load keeps the user's selection through the Button1 postback,
        // because rebinding would replace the items.
        if (!IsPostBack)
        {
            using (SqlConnection myConn = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]))
            {
                myConn.Open();
                string sql = "select * from type order by id desc";
                SqlDataAdapter sda = new SqlDataAdapter(sql, myConn);
                DataSet ds = new DataSet();
                sda.Fill(ds, "type");
                DropDownList1.DataSource = ds.Tables[0].DefaultView;
                DropDownList1.DataTextField = "class_name";
                DropDownList1.DataValueField = "ID";
                DropDownList1.DataBind();
                myConn.Close(); 
            }
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        // The text is URL-encoded so characters such as & or spaces stay inside the nid value.
        Response.Redirect("query.aspx?id=" + DropDownList1.SelectedItem.Value + "&nid=" + HttpUtility.UrlEncode(TextBox1.Text) + "");
    }
}
