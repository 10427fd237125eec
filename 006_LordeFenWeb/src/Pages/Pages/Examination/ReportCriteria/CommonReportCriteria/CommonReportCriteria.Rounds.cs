namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel
    {
        /// <summary>
        /// The rounds of one setup group at one location, as BindRound gives them.
        /// </summary>
        public Task<List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> GetRoundList(short etype, short storeLocationId, short setupGroupTypeId)
        {
            return BindRound(etype.ToString(), storeLocationId.ToString(), setupGroupTypeId.ToString());
        }
    }
}
