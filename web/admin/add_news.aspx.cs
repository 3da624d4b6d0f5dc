/*
 * Runs an admin page that adds one news row. The first load fills the category list from the type
 * table. Button2 saves an uploaded image under a timestamped name in the Upload folder, puts its
 * path in TextBox4 and adds an img tag to the start of the editor text. Button1 builds an INSERT
 * from the form fields, doubles single quotes with sqlStr, and goes to main_manage.aspx on
 * success. An image has to be uploaded before saving if the row is to carry a picurl.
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

public partial class admin_add_news : System.Web.UI.Page
{

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            login.pd();
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["ConnectionString"]))
            {
                conn.Open();
                // Descending id order lists the newest category first, so it is the one selected
                // by default.
                string sql = "select * from type order by id desc";
                SqlDataAdapter adap = new SqlDataAdapter(sql, conn);

                DataSet ds = new DataSet();
                adap.Fill(ds, "type");
                // The list shows class_name but holds ID as each item's value, and
                // DropDownList.Text returns the selected value, so Button1 stores the category ID
                // in classid.
                DropDownList1.DataSource = ds.Tables[0].DefaultView;
                DropDownList1.DataTextField = "class_name";
                DropDownList1.DataValueField = "ID";
                DropDownList1.DataBind();
                conn.Close();
            }
        }

    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        if (this.Page.IsValid)
        {
            try
            {
                string picurl = TextBox4.Text;
                string classid = DropDownList1.Text;
                string title = TextBox1.Text;
                string oAuthor = TextBox3.Text;
                string oSource = TextBox2.Text;
                string contents = FreeTextBox1.Text;


                // The data column gets DateTime.Now as text in the server culture's default
                // format. Quotes are doubled first, so a title of Tom's is written as 'Tom''s'.
                string sql = "insert into news (classid,title,contents,oSource,oAuthor,picurl,data)" + "values('" + sqlStr(classid) + "','" + sqlStr(title) + "','" + sqlStr(contents) + "','" + sqlStr(oSource) + "','" + sqlStr(oAuthor) + "','" + sqlStr(picurl) + "','" + DateTime.Now + "')";
                access.Dsql(sql);

            }
            catch
            {
                // Any failure while building or running the statement shows this message and
                // returns, so the form fields keep what was typed.
                Label1.Text = "<div class=\"boxdiv\">提交失败！</div>";
                return;
            }
            Label1.Text = "<div class=\"boxdiv\">提交成功！</div>";
            TextBox4.Text = null;
            TextBox1.Text = null;
            TextBox2.Text = null;
            TextBox3.Text = null;
            FreeTextBox1.Text = null;
            Image1.ImageUrl = "~/images/nonebig.gif";
            Response.Redirect("main_manage.aspx");
        }
    }
    protected void Button2_Click(object sender, EventArgs e)
    {

        if (FileUpload1.HasFile)//判断是否包含文件
        {
            try
            {

                string str = System.IO.Path.GetExtension(FileUpload1.FileName).ToLower();//获取扩展名并转小写
                // The name has one-second resolution, so it is fourteen digits followed by the
                // extension, such as .png.
                string filename = DateTime.Now.ToString("yyyyMMddHHmmss") + str;//根据日期时间生成文件名

                // The extension was lowercased, so .JPG passes, while .jpeg and every other
                // extension fall to the error message.
                if (str == ".jpg" || str == ".bmp" || str == ".png" || str == ".gif")//判断是否是指定的图片类型
                {
                    FileUpload1.SaveAs(Server.MapPath("~/Upload") + "\\" + filename); //上传图片
                    TextBox4.Text = "Upload/" + filename;
                    Image1.ImageUrl = "~/Upload/" + filename;
                    // The tag uses the fixed path /news/Upload/, while TextBox4 keeps the relative
                    // Upload/ path that becomes picurl.
                    FreeTextBox1.Text = "<img src='/news/Upload/" + filename + "'>" + FreeTextBox1.Text;
                }
                else
                    Label1.Text = "不是图像文件！";//如果不是图片类型就提示
            }
            catch (Exception ex)
            {
                Label1.Text = "发生错误：" + ex.Message;//错误提示
            }
        }
        else
        {
            Response.Write("<script>alert('请先选择要上传的文件！');</script>");
        }
    }

    /// <summary>
    /// Returns an empty string for null and doubles every single quote, so O'Neil becomes O''Neil
    /// inside a quoted SQL literal.
    /// </summary>
    private static string sqlStr(string str)
    {
        if (str == null)
            return "";
        return str.Replace("'", "''");
    }
}
