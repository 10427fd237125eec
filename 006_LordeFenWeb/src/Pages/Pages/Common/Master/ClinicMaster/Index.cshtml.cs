/*
 * Lists clinic records for the signed-in user's organization and location, optionally filtered by
 * code and title, and exports the filtered set as a file download. OnGet and OnPost both go
 * through GetClinicMasterList, which builds the filter object that CommonClinicMaster queries.
 * OnPostExportToExcel builds the same filter but fetches a DataSet and converts it to bytes. The
 * constructor sets the screen title and the create permission flag before any handler runs.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Common.Master.ClinicMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }

        /// <summary>
        /// Bound only on POST, so on a GET both search fields are null and the lookup treats them
        /// as empty filters.
        /// </summary>
        [BindProperty]
        public string? SearchCode { get; set; }

        [BindProperty]
        public string? SearchName { get; set; }

        public List<Core.Application.MasterBE.ClinicMaster> ClinicMasterList { get; set; }
        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)CommonScreenId.Master.ClinicMaster, strConnectionString);
            GetPermission();
        }

        public CommonClinicMaster CommonClinic
        {
            get
            {
                return new CommonClinicMaster(strConnectionString);
            }
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.ClinicMaster, PermissionType.create);
        }
        public async Task OnGet()
        {
            try
            {
                ClinicMasterList = await GetClinicMasterList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Reruns the lookup with the posted search values. On failure the list stays null and the
        /// page still renders.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                ClinicMasterList = await GetClinicMasterList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }

        /// <summary>
        /// Turns null search fields into empty strings and scopes the filter to the organization
        /// and location stored in the session's user profile.
        /// </summary>
        private async Task<List<Core.Application.MasterBE.ClinicMaster>> GetClinicMasterList()
        {
            Core.Application.MasterBE.ClinicMaster ClinicMaster = new()
            {
                Code = (SearchCode == null) ? "" : SearchCode,
                Title = (SearchName == null) ? "" : SearchName,
                OrgId = SecuritySession.UserProfile.OrgId,
                LocationId = SecuritySession.UserProfile.LocationId                
            };
           
            List<Core.Application.MasterBE.ClinicMaster> ClinicMasterList = await CommonClinic.GetClinicMasterList(ClinicMaster);

            return ClinicMasterList;
        }

        public IActionResult OnPostExportToExcel()
        {
            try
            {
                // The name embeds the current time in the server's default culture format.
                string fileName = "ClinicMaster" + System.DateTime.Now.ToString() + ".xls";
                Core.Application.MasterBE.ClinicMaster ClinicMaster = new()
                {
                    Code = (SearchCode == null) ? "" : SearchCode,
                    Title = (SearchName == null) ? "" : SearchName,
                    OrgId = SecuritySession.UserProfile.OrgId,
                    LocationId = SecuritySession.UserProfile.LocationId
                };
                // Same filter as the list view, but fetched synchronously as a DataSet for the
                // export.
                DataSet dsReport = CommonClinic.GetFilteredClinicMasterList(ClinicMaster);
                byte[]? FileContent = null;
                // When this check passes, the DataSet becomes bytes sent as a download named
                // fileName with content type application/text. Otherwise a no-record message is
                // set.
                if (Core.Common.Common.CheckDsIsNull(dsReport))
                {
                    FileContent = CommonClinic.GetByteData_FromDataSet_ForExport(dsReport);
                    return File(FileContent, "application/text", fileName);

                }
                else
                {
                    TempData["ErrorMessage"] = "There is no Record";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Export To Excel";
            }
            // Messages reach the user through TempData across this redirect. The redirect runs
            // OnGet, so the search filters are not carried over and the full list reloads.
            return RedirectToPage("./Index");
        }
    }
}
