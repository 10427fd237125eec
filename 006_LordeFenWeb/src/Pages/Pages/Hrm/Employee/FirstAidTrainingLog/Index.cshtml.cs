/*
 * Backs the page that lists recorded first-aid training logs, filtered by a From/To date range and
 * a MultiCode string. The constructor resolves the connection string and screen title, and checks
 * whether the user may create entries. A GET sets both dates to now and loads the logs, while a
 * POST reruns the same query with the dates and codes the user submitted and redraws the page.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;
using LordeFen.Infrastructure.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using static System.Net.Mime.MediaTypeNames;
using LordeFen.Web.Pages;
using Serilog;
using System.ComponentModel.DataAnnotations;
using static LordeFen.Web.Pages.Pages.Hrm.Employee.FirstAidTrainingLog.CommonFirstAidTrainingLog;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.FirstAidTrainingLog
{
    public class IndexModel : MasterPageModel
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Controls whether the create option is offered; stays false if the permission check
        /// throws.
        /// </summary>
        public bool AllowCreate { get; set; } = false;

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public string? MultiCode { get; set; }

        /// <summary>
        /// Not bound: it is filled from the database on each GET and POST.
        /// </summary>
        public List<CommonFirstAidTrainingLog.FirstAidTrainingLog> FirstAidTrainingLogList { get; set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.FirstAidTrainingLog, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// New helper on each access, as on the Create page.
        /// </summary>
        public CommonFirstAidTrainingLog commonFirstAidTraining
        {
            get
            {
                return new CommonFirstAidTrainingLog(strConnectionString);
            }
        }
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.FirstAidTrainingLog, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public async Task OnGet()
        {
            try
            {
                FromDate = DateTime.Now;
                ToDate = DateTime.Now;
                await GetFirstAidTrainingLog();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetFirstAidTrainingLog();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        /// <summary>
        /// A null result means the helper's call failed, and the list is then left as it was, which
        /// on a new request is null.
        /// </summary>
        private async Task GetFirstAidTrainingLog()
        {
            try
            {
                var List = await commonFirstAidTraining.GetFirstAidTrainingLogData(FromDate, ToDate, MultiCode);
                if (List != null)
                {
                    FirstAidTrainingLogList = List;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
    }
}
