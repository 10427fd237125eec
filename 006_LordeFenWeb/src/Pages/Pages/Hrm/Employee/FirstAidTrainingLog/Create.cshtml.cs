/*
 * Backs the page that records one first-aid training date for a batch of employees. A GET sets the
 * date to now, and an AJAX handler looks up a single employee by code and returns the result as
 * JSON. A post either reloads the employee list, filtered by EmployeeCode and MultiCode, or, when
 * the Save button was pressed, checks the date, joins the ids of the ticked employees and passes
 * them to CommonFirstAidTrainingLog to insert. Each data call goes through a new
 * CommonFirstAidTrainingLog built on the connection string read from configuration.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using System.Data;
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

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.FirstAidTrainingLog
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Connection settings read from configuration in the constructor; each helper on this page
        /// is built from this field, not from the injected options passed to the base class.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        [BindProperty]
        public long EmployeeId { get; set; }

        [BindProperty]
        public string? EmployeeCode { get; set; }

        [BindProperty]
        public string? EmployeeName {  get; set; }

        [BindProperty]
        public string? MultiCode { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime FirstAidTrainingDate { get; set; }

        /// <summary>
        /// Rows shown with checkboxes; model binding fills EmployeeId and IsChecked back from the
        /// posted form, and OnPost reads only the ticked rows.
        /// </summary>
        [BindProperty]
        public List<CommonFirstAidTrainingLog.FirstAidTrainingLog> EmployeeList { get; set; }

        /// <summary>
        /// Errors while reading the connection string or the screen title are logged and swallowed,
        /// so the page still constructs, with ScreenName or the connection field possibly left
        /// null.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.FirstAidTrainingLog, strConnectionString);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Returns a new helper on every access, so nothing is cached between calls.
        /// </summary>
        public CommonFirstAidTrainingLog CommonFirstAidTraining
        {
            get
            {
                return new CommonFirstAidTrainingLog(strConnectionString);
            }
        }

        public void OnGet()
        {
            FirstAidTrainingDate = DateTime.Now;
        }
        /// <summary>
        /// JSON handler for an employee-code lookup: returns the employee's details, or 0 when no
        /// code is sent or the lookup throws; the helper returns null on its own errors, and that
        /// is serialized as null rather than 0.
        /// </summary>
        public async Task<JsonResult> OnGetEmpCodeChange(string EmpCode)
        {
            try
            {
                if (EmpCode != null)
                {
                    var item = await CommonFirstAidTraining.GetEmployeeDetails(EmpCode);
                    return new JsonResult(item);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return new JsonResult(0);
        }
        public async Task<IActionResult> OnPost()
        {
            // Only a submit carrying the Save button saves; any other post skips to the end and
            // just reloads the employee list with the current filters.
            if (Request.Form["Save"].Count > 0)
            {
                // Each early return reloads the list first, because the page is redrawn from fresh
                // rows rather than from the posted ones.
                if (!ModelState.IsValid)
                {
                    TempData["ErrorMessage"] = "Please Select First Aid Training Date";
                    await GetEmployeeData();
                    return Page();
                }
                if (FirstAidTrainingDate > DateTime.Now)
                {
                    TempData["ErrorMessage"] = "Training Date should not be in Future Date.";
                    await GetEmployeeData();
                    return Page();
                }

                try
                {
                    CommonFirstAidTrainingLog.FirstAidTrainingLog FirstAidTrainingLogRecord = new CommonFirstAidTrainingLog.FirstAidTrainingLog();
                    if (ModelState.IsValid)
                    {

                        // Comma-joined ids of the ticked rows: rows with ids 5 and 9 ticked give
                        // "5,9"; no ticks give an empty string, which leads to the select-employee
                        // message below.
                        string empId = string.Join(',', EmployeeList.Where(x => x.IsChecked).Select(x => x.EmployeeId).ToList());
                        empId = LordeFen.Core.Common.Common.CheckNullString(empId) != "" ? empId : "";
                        if (LordeFen.Core.Common.Common.CheckNullString(empId) != "")
                        {
                            IDictionary<string, string>? DictionaryList = null;
                            DictionaryList = await CommonFirstAidTraining.CreateFirstAidTrainingLog(FirstAidTrainingDate, empId);
                            if (DictionaryList != null)
                            {
                                // Id "1" means the insert reported success, and the message
                                // reaches Index through TempData across the redirect; Id "2" keeps
                                // the user on this page with the error.
                                if (DictionaryList["Id"].ToString() == "1")
                                {
                                    TempData["Message"] = DictionaryList["Tempvalue"].ToString();
                                    return RedirectToPage("./Index");
                                }
                                else if (DictionaryList["Id"].ToString() == "2")
                                {
                                    TempData["ErrorMessage"] = DictionaryList["Tempvalue"].ToString();
                                }
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Please Select Employee From List";
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    TempData["ErrorMessage"] = "Error On Creation";
                }
            }
            // Reached after a failed save, a non-Save post or a caught exception; the list is
            // rebuilt so the page can be shown again.
            await GetEmployeeData();
            return Page();
        }

        /// <summary>
        /// Failures are logged and flagged in TempData; when the helper catches its own error it
        /// returns null, and EmployeeList becomes null.
        /// </summary>
        private async Task GetEmployeeData()
        {
            try
            {
                EmployeeList = await CommonFirstAidTraining.GetEmployeeList(EmployeeCode, MultiCode);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
    }
}
