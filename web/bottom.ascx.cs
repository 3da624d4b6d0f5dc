// Code of the site's footer control bottom.ascx, held by every front page as bottom.
public class bottom : System.Web.UI.UserControl
{
}
