// Controls of main_manage.aspx that its code uses.
public partial class admin_main_manage
{
    protected global::System.Web.UI.WebControls.GridView GridView1;
}
