/*
 * Code-behind for an ASP.NET error page whose load handler performs no work.
 */
namespace LordeFen.Report.Pages
{
    using System;  
    using System.Web.UI;

    public partial class ErrorPage : Page
    {  
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
