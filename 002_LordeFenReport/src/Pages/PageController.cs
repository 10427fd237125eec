/*
 * Declares a Page subclass whose constructor only calls the base Page constructor.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LordeFen.Report.Pages
{
    public class PageController : Page
    {
        public PageController() : base()
        {        }

    }
}
