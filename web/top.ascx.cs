// Code of the site's header control top.ascx, held by every front page as Top1.
public class top : System.Web.UI.UserControl
{
}
