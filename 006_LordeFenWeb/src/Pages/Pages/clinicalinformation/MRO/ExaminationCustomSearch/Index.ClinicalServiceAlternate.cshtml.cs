using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Localization;
using LordeFen.Application.CustomModels;
using LordeFen.Application.Services;
using LordeFen.Infrastructure.TenantDataContext;
using LordeFen.SessionHelper;
using LordeFen.Web.Resources.Resourcefiles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch
{
    /// <summary>
    /// Page for the custom examination search grid and its per-row filter edits.
    /// </summary>
    public class IndexModel : PageModel
    {
        private readonly IStringLocalizer<ClinicalResource> localizer;
        private readonly TenantConfigDbContext context;
        private readonly IClinicalService _clinicalService;
        private readonly IMasterService _masterService;

        // List to hold the custom search data.
        public List<CustomSearchModel> CustomSearchData { get; set; }

        // List to hold the search column names (e.g. "FILTER1", ... "FILTER5")
        public List<string> SearchColumnNames { get; set; } = new List<string>();


        // Dropdown options for the filter columns and conditions.
        public List<ColumnFilterModel> FilterColumnOptions { get; set; }
        public List<ConditionModel> FilterConditionOptions { get; set; }

        public IndexModel(TenantConfigDbContext context, IStringLocalizer<ClinicalResource> localizer, IClinicalService clinicalService, IMasterService masterService)
        {
            this.context = context;
            this.localizer = localizer;
            _clinicalService = clinicalService;
            _masterService = masterService;
        }

        /// <summary>
        /// Every post handler redirects here, so the rows and all dropdown lists are rebuilt after
        /// each change. No step is awaited, so this runs synchronously.
        /// </summary>
        public async Task<IActionResult> OnGetAsync()
        {
            // Retrieve custom search data via the service method.
            CustomSearchData = _clinicalService.ExecuteCustomExpressionSearch();

            SearchColumnNames = _clinicalService.GetCustomSearchColumns();

            // Load the dynamic dropdown options from the service.
            FilterColumnOptions = _clinicalService.GetColumnName();
            FilterConditionOptions = _clinicalService.GetConditionName();

            return Page();
        }


        // Handler to update the column name (FILTER1-FILTER5) for a given row.
        // Expects form fields: RowNumber, FilterNumber, and SearchColumnsName
        public async Task<IActionResult> OnPostUpdateColumnNameAsync()
        {
            // If RowNumber or FilterNumber is missing or not an integer, nothing is updated and
            // the page still reloads.
            if (int.TryParse(Request.Form["RowNumber"], out var rowNumber)
                && int.TryParse(Request.Form["FilterNumber"], out var filterNumber))
            {
                // Unlike the result and condition handlers, a blank column name is passed on as it
                // is, not turned into null.
                var newColumnName = Request.Form["SearchColumnsName"];
                await _clinicalService.UpdateCustomSearchColumnNameAsync(rowNumber, filterNumber, newColumnName);
            }
            return RedirectToPage(); // Reloads the updated page.
        }

        // Handler to update the value (for a specific filter) for a given row.
        // Expects form fields: RowNumber, FilterNumber, and FilterValue
        public async Task<IActionResult> OnPostUpdateValueAsync()
        {
            if (int.TryParse(Request.Form["RowNumber"], out var rowNumber)
                && int.TryParse(Request.Form["FilterNumber"], out var filterNumber))
            {
                var filterValue = Request.Form["FilterValue"];
                await _clinicalService.UpdateCustomSearchValueAsync(rowNumber, filterNumber, filterValue);
            }
            // Redirecting to GET means a browser refresh reloads the page instead of posting
            // again.
            return RedirectToPage();
        }

        /// <summary>
        /// Arguments come from model binding, so a missing or non-numeric rowNumber or filterNumber
        /// arrives as 0 and the update still runs.
        /// </summary>
        public async Task<IActionResult> OnPostUpdateResultAsync(int rowNumber, int filterNumber, string result)
        {
            // Convert empty string to null.
            result = string.IsNullOrWhiteSpace(result) ? null : result;
            // A whitespace-only result is passed on as null too, so a blank choice clears it.
            await _clinicalService.UpdateCustomSearchResultAsync(rowNumber, filterNumber, result);

            // Reload the current page.
            return RedirectToPage();
        }
        public async Task<IActionResult> OnPostUpdateConditionAsync(int rowNumber, int filterNumber, string condition)
        {
            // Convert empty string to null.
            condition = string.IsNullOrWhiteSpace(condition) ? null : condition;
            await _clinicalService.UpdateCustomSearchConditionAsync(rowNumber, filterNumber, condition);
            return RedirectToPage();
        }
    }
}
