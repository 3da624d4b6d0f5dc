// Stand-in for the FreeTextBox HTML editor control, which no package registry here serves (stubs/):
// a multi-line text box in which the admin edits the article's HTML.
using System.Web.UI.WebControls;

namespace FreeTextBoxControls
{
    public class FreeTextBox : TextBox
    {
        public FreeTextBox()
        {
            TextMode = TextBoxMode.MultiLine;
        }
    }
}
