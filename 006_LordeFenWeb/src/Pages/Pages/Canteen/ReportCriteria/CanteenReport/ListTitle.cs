/*
 * Pairs an id with its title, both held as strings.
 */
namespace LordeFen.Web.Pages.Pages.Canteen.ReportCriteria.CanteenReport
{
    public class ListTitle
    {
        public string Id { get; set; }
        public string Title { get; set; }
    }
}
