/*
 * Edits one news row chosen by the id query value. The first load checks the id, loads the row
 * into the form and preselects its category through Dro. Button1 writes the fields back with an
 * UPDATE keyed on the same query id. Button2 uploads an image the same way the add page does, and
 * also shows the file's details in Label1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class admin_update_news : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            login.pd();
            int newsId;
            // A missing or non-numeric id sends the user back to the list. Parsing into an int
            // means only digits reach the SELECT.
            if (Request.QueryString["id"] == null || !int.TryParse(Request.QueryString["id"], out newsId))
            {
                Response.Write("<script>alert('ID传输错误！');location.href='main_manage.aspx';</script>");
                return;
            }

            // The id is rebuilt from the parsed int, so a query value of 007 selects id 7.
            string id = newsId.ToString();
            string sql = "select * from news where id=" + id;

            DataSet ds = access.GDS(sql);
            if (ds.Tables[0].Rows.Count == 0)
            {
                Response.Write("<script>alert('ID传输错误！');location.href='main_manage.aspx';</script>");
                return;
            }

            TextBox1.Text = ds.Tables[0].Rows[0]["title"].ToString();
            TextBox2.Text = ds.Tables[0].Rows[0]["oSource"].ToString();
            TextBox3.Text = ds.Tables[0].Rows[0]["oAuthor"].ToString();
            // An empty picurl shows the placeholder image and clears TextBox4, so saving writes an
            // empty picurl again unless a new image is uploaded.
            if (string.IsNullOrEmpty(ds.Tables[0].Rows[0]["picurl"].ToString()))
            {
                Image1.ImageUrl = "/news/images/nonebig.gif";
                TextBox4.Text = null;
            }
            else
            {
                Image1.ImageUrl = ds.Tables[0].Rows[0]["picurl"].ToString();
                TextBox4.Text = ds.Tables[0].Rows[0]["picurl"].ToString();
            }
            FreeTextBox1.Text = ds.Tables[0].Rows[0]["contents"].ToString();
            // The stored classid is passed to Dro so the saved category is selected once the list
            // is bound.
            string Str = ds.Tables[0].Rows[0]["classid"].ToString();
            Dro(Str);


        }

    }

    /// <summary>
    /// Binds every category in ascending id order and then selects the item whose value matches Str
    /// exactly as a string. If no item matches, nothing is selected and the first category stays
    /// the default.
    /// </summary>
    public void Dro(string Str)
    {

        string sql = "select * from type order by id";
        DataSet ds = access.GDS(sql);
        DropDownList1.DataSource = ds.Tables[0].DefaultView;
        DropDownList1.DataTextField = "class_name";
        DropDownList1.DataValueField = "id";
        DropDownList1.DataBind();
        ListItem item = DropDownList1.Items.FindByValue(Str);
        if (item != null)
        {
            item.Selected = true;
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
                string oSource = TextBox2.Text;
                string oAuthor = TextBox3.Text;
                string contents = FreeTextBox1.Text;
      
                // The id is parsed again from the query string inside the try, so a missing or
                // changed id lands in the catch and shows the failure message. The data column is
                // not touched, so the row keeps its original timestamp.
                string sql = "update news set "+ "classid='" + sqlStr(classid) + "',title='" + sqlStr(title) + "',contents='" + sqlStr(contents) + "',oSource='"+ sqlStr(oSource) + "',oAuthor='" + sqlStr(oAuthor) +"',picurl='"+sqlStr(picurl)+"' where id= "+int.Parse(Request.QueryString["id"])+"";
                access.Dsql(sql);

            }

            catch
            {
                Label1.Text = "<div class=\"boxdiv\">提交失败！</div>";
                return;
            }
            // On success an alert script runs, then the browser is sent back to the list.
            Response.Write("<script>alert('修改成功！');location.href='main_manage.aspx';</script>");

        }

    }
    protected void Button2_Click(object sender, EventArgs e)
    {

        if (FileUpload1.HasFile)//判断是否包含文件
        {

            try
            {
                string str = System.IO.Path.GetExtension(FileUpload1.FileName).ToLower();//获取扩展名并转小写

                string filename = DateTime.Now.ToString("yyyyMMddHHmmss") + str;//根据日期时间生成文件名

                if (str == ".jpg" || str == ".bmp" || str == ".png" || str == ".gif")//判断是否是指定的图片类型
                {

                    FileUpload1.SaveAs(Server.MapPath("~/Upload") + "\\" + filename); //上传图片
                   //存放到跟目录的upload文件夹
                    Label1.Text = "客户端路径：" + FileUpload1.PostedFile.FileName + "<br>文件名：" + System.IO.Path.GetFileName(FileUpload1.FileName) + "<br>文件扩展名：" + System.IO.Path.GetExtension(FileUpload1.FileName) + "<br>文件大小：" + (FileUpload1.PostedFile.ContentLength / 1024) + " KB<br>文件MIME类型：" + FileUpload1.PostedFile.ContentType + "<br>保存路径：" + Server.MapPath("~/Upload") + "\\" + filename;
                    TextBox4.Text = "Upload/" + filename;//把文件地址传到窗体显示
                    Image1.ImageUrl = "~/Upload/" + filename;//在图片控件中显示
                    //这上面实现了显示要修改的图片
                    FreeTextBox1.Text = "<img src='/news/Upload/" + filename + "'>" + FreeTextBox1.Text;//复制上传的图片到文本框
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
    /// Escapes text for display. The &amp; is replaced first so the entities added later are not
    /// escaped again, for example a&lt;b becomes a&amp;ltb. Single quotes and semicolons are
    /// removed, newlines become &lt;br /&gt; tags and spaces become &amp;nbsp.
    /// </summary>
    public static string repHtml(string strContent)
    {
        strContent = strContent.Replace("&", "&amp");
        strContent = strContent.Replace("'", "");
        strContent = strContent.Replace("<", "&lt");
        strContent = strContent.Replace(">", "&gt");
        strContent = strContent.Replace("chr(60)", "&lt");
        strContent = strContent.Replace("chr(37)", "&gt");
        strContent = strContent.Replace("\"", "&quot");
        strContent = strContent.Replace(";", "");
        strContent = strContent.Replace("\n", "<br />");
        strContent = strContent.Replace(" ", "&nbsp");
        return strContent;
    }

    /// <summary>
    /// Null becomes an empty string and each single quote is doubled, the same way the add page
    /// does it.
    /// </summary>
    private static string sqlStr(string str)
    {
        if (str == null)
            return "";
        return str.Replace("'", "''");
    }
}
