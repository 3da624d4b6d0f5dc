using System;
using System.Web.UI.WebControls;

// The admin login page, login.aspx: the caller of login.lo.
public class admin_login : System.Web.UI.Page
{
    protected TextBox TextBox1;
    protected TextBox TextBox2;
    protected TextBox TextBox3;
    protected Label Label1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // A new code when the page is first shown; the session keeps it for the postback.
        if (!IsPostBack)
        {
            Session["code"] = new Random().Next(1000, 10000).ToString();
            Label1.Text = Session["code"].ToString();
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        login.lo(TextBox1.Text, TextBox2.Text, TextBox3.Text, (string)Session["code"]);
    }
}
