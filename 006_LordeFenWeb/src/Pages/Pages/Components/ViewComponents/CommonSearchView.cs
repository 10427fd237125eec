using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Components.ViewComponents
{
    public class CommonSearchViewModel
    {
        public int moduleId { get; set; }
        public int CompanyId { get; set; }
        public string? label { get; set; }
        public List<SelectListItem> SearchList { get; set; } = new List<SelectListItem>();
    }

    /// <summary>
    /// The common search of the injury-listing and incident-log screens (modelCommonSearch). It shows the
    /// list that its label names, read with the screens' CommonFunction look-up: "Contractor List" the
    /// organisation's contractors. Without a label it holds only the ids its caller passes.
    /// </summary>
    public class CommonSearchView : ViewComponent
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public CommonSearchView(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            this.strConnectionString = strConnectionString;
            this.configuration = configuration;
        }

        public async Task<IViewComponentResult> InvokeAsync(int moduleId, int CompanyId, string? label)
        {
            CommonSearchViewModel objCommonSearchViewModel = new CommonSearchViewModel();
            objCommonSearchViewModel.moduleId = moduleId;
            objCommonSearchViewModel.CompanyId = CompanyId;
            objCommonSearchViewModel.label = label;
            if (label == "Contractor List")
            {
                try
                {
                    objCommonSearchViewModel.SearchList = await new CommonFunction(strConnectionString, configuration).LoadDropDownsContractor();
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                }
            }
            return View("CommonSearchView", objCommonSearchViewModel);
        }
    }
}
