/*
 * Serves the accommodation search page by returning its default view.
 */
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Controllers
{
    public class AccommodationSearchController : Controller
    {
        public IActionResult Index()
        {
            return View();
        }
    }
}
