/*
 * Handles admin sign-in and page guarding through the current HTTP session. lo compares the
 * submitted code with the expected one, then looks up the admin row by name and password through
 * access.GDS. A match stores its id in Session["uid"] and redirects by script to add_news.aspx. pd
 * checks that key and ends the response when it is missing.
 */
using System.Data;
using System.Data.SqlClient;

using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
public class login
{
	public login()
	{
	}
    public static void lo(string usn, string pwd,string check,string yanzheng)
    {
        // The comparison is ordinal and case-sensitive. A mismatch writes an alert and skips the
        // database query.
        if (check != yanzheng)
        {
          System.Web.HttpContext.Current.Response.Write("<script>alert('验证码不对！');</script>");
          return;
        }

        string sql = "select id from admin where admin=@admin and password=@password";
        // Null inputs become empty strings so that each parameter carries a value. Tables[0] holds
        // the query's single result set.
        DataTable admin =access.GDS(sql,
            new SqlParameter("@admin", usn ?? string.Empty),
            new SqlParameter("@password", pwd ?? string.Empty)).Tables[0];
        if (admin.Rows.Count > 0)
        {
            // If several rows match, only the first row's id is kept.
            System.Web.HttpContext.Current.Session["uid"] = admin.Rows[0]["id"];
            System.Web.HttpContext.Current.Response.Write("<script>location.href='add_news.aspx'; alert('登陆成功!');</script>");
        }
        else
        {
            System.Web.HttpContext.Current.Response.Write("<script>alert('对不起，你输入有误!');</script>");
        }

    }
    public static void pd()
    {
        if (System.Web.HttpContext.Current.Session["uid"] == null)
        {
            System.Web.HttpContext.Current.Response.Write("<script>alert('对不起,你还没有登陆!'); this.location.href='login.aspx';</script>");
            // End stops the rest of the page from running, so a visitor without a session only
            // receives the redirect script.
            System.Web.HttpContext.Current.Response.End();
        }



    }

}
