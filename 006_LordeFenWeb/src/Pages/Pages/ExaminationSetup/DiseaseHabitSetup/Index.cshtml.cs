/*
 * Serves a Razor page for keeping per-organisation diagnosis and recommendation remarks for the
 * items of a chosen source type. The constructor runs on every request and sets up the connection,
 * screen title, create permission and department group list. OnPost either saves the posted
 * HabitDisease rows, one stored-procedure call per row, or just reloads them. The save and reload
 * routes finish in SearchClick, which refills habitDiseases from the list procedure for the bound
 * SourceTypeId. OnPostExportEvent reuses SearchClick to build a four-column table and returns it
 * as a spreadsheet download, and both saves and exports write an audit entry.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Web.Pages.Pages.Examination;
using System.Data;
using Path = System.IO.Path;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.DiseaseHabitSetup
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by the value from getconnectionstring; clConnObj and
        /// commonFunction build a new helper from it on each access.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }

        /// <summary>
        /// Bound from the posted form, so it is only set on POST handlers, and each of them acts
        /// only when it is positive.
        /// </summary>
        [BindProperty]
        public int SourceTypeId { get; set; }
        /// <summary>
        /// Filled by GetPermissions during construction, so it already reflects the current user's
        /// Create permission before any handler runs.
        /// </summary>
        public bool AllowUpdate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        /// <summary>
        /// Holds the posted grid rows on save, then is replaced by SearchClick with the rows stored
        /// in the database.
        /// </summary>
        [BindProperty]
        public List<HabitDisease> habitDiseases { get; set; }
        public IConfiguration Configuration { get; }

         public IStringLocalizer<SharedResources> _localizer { get; set; }

        /// <summary>
        /// Each read creates a fresh CommonFunction from the current connection options and
        /// configuration.
        /// </summary>
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }

        }
        /// <summary>
        /// Any exception here is logged and swallowed, so a failing step leaves the remaining
        /// properties at their defaults, for example AllowUpdate stays false.
        /// </summary>
        public IndexModel(IStringLocalizer<SharedResources> localizer,
             IOptions<ConnectionStrings> _strConnectionString,
             IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.DiseaseHabitSetup, strConnectionString);
                GetPermissions();
                // Blocks on the asynchronous call through Result, because a constructor cannot
                // await.
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Only resolves a localized string; the grid stays empty until a POST supplies a
        /// SourceTypeId.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                string message = _localizer["Test"];
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// A new connection helper is created on every access, so each stored-procedure call below
        /// uses its own instance.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Uses the Create permission of this screen's task to gate saving.
        /// </summary>
        public void GetPermissions()
        {
            AllowUpdate = SecurityHelper.IsTaskPermissionAllowed(
                                BaseFrameworkBE.TaskId.ExaminationSetup.DiseaseHabitSetup,
                                BaseFrameworkBE.PermissionType.Create);
        }
        /// <summary>
        /// Checks run in this order: Save button, permission, source type, rows; a post without
        /// Save but with a source type only reloads the grid.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // A key named Save in the posted form marks the save submit, as opposed to a plain
                // reload post.
                if (Request.Form["Save"].Count > 0)
                {
                    if (!AllowUpdate)
                    {
                        TempData["ErrorMessage"] = "You do not have permission to save";
                    }
                    else if (SourceTypeId > 0)
                    {
                        if (habitDiseases != null && habitDiseases.Count > 0)
                        {
                            string result = "";
                            // Each row is saved by a separate procedure call, carrying its own Id
                            // and SourceId with the session's organisation and the shared
                            // SourceTypeId.
                            for (int i = 0; i < habitDiseases.Count; i++)
                            {
                                string proc = "[sExamination].[pDiseaseHabitSetupAdd]";
                                string tmpUserId = await clConnObj.ExecuteSQLScalarAsync(proc, CommandType.StoredProcedure,
                                new SqlParameter[] {
                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, habitDiseases[i].Id),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.Int,habitDiseases[i].SourceId),
                                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.BigInt, SourceTypeId),
                                        clConnObj.GetSqlParam("@rDiagnosisRemark", SqlDbType.NVarChar, habitDiseases[i].DiagnosisRemark),
                                        clConnObj.GetSqlParam("@rRecommendationRemark", SqlDbType.NVarChar, habitDiseases[i].RecommendationRemark)
                                            });
                                // Overwritten on every pass, so only the last row's returned
                                // scalar decides the audit entry and message; with returns "5",
                                // "7", "0" the result is "0" and no success message is set.
                                result = tmpUserId;
                            }
                            // A non-numeric scalar makes Convert.ToInt32 throw, which the outer
                            // catch turns into the loading error message.
                            if (Convert.ToInt32(result) > 0)
                            {
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                                   SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.TaskId.ExaminationSetup.DiseaseHabitSetup, "Save",
                                   SourceTypeId, "SourceTypeId: " + SourceTypeId.ToString(),
                                    (int)BaseFrameworkBE.PermissionType.Create, 2023, false, false);

                                TempData["Message"] = "Saved Successfully";
                            }
                            // Reloads from the database so the page shows stored values rather
                            // than what was posted.
                            await SearchClick();
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Select SourceType";
                    }

                }
                else if (SourceTypeId > 0)
                {
                    await SearchClick();
                }
                else
                {
                    // With neither Save nor a source type there is nothing to show, so the browser
                    // is sent back to the GET handler.
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                // Every failure still renders the page, with the error text placed in TempData.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        /// <summary>
        /// Queries the list procedure for the session organisation and bound SourceTypeId, stores
        /// the rows in habitDiseases and returns a copy of that list.
        /// </summary>
        private async Task<List<HabitDisease>> SearchClick()
        {
            try
            {
                // Clearing first means the posted rows are not shown again if the query below
                // fails.
                if (habitDiseases != null)
                {
                    habitDiseases.Clear();
                }
                string proc = "sExamination.pDiseaseHabitSetupListGet";
                IEnumerable<HabitDisease> sourceIDColl = await clConnObj.ExecuteSQLAsync<HabitDisease>(proc, CommandType.StoredProcedure,
                new SqlParameter[] {
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SourceTypeId)});

                habitDiseases = sourceIDColl.ToList();
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return habitDiseases.ToList();
        }
        /// <summary>
        /// Exports the current source type's rows; a missing source type, an empty result or any
        /// error ends in a redirect to the index page.
        /// </summary>
        public async Task<IActionResult> OnPostExportEvent()
        {
            try
            {
                if (SourceTypeId > 0)
                {
                    var resultList = await SearchClick();

                    List<HabitDisease> list = resultList;
                    DataTable dataTable = new DataTable();
                    dataTable.Columns.Add("SrNo", typeof(string));
                    dataTable.Columns.Add("Name", typeof(string));
                    dataTable.Columns.Add("Diagnosis Remark", typeof(string));
                    dataTable.Columns.Add("Recommendation Remark", typeof(string));
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Serial numbers are 1-based positions in the result, so the third row
                        // gets "3"; the Name column is filled from Title and null remarks become
                        // empty strings.
                        string SrNo = (i + 1).ToString();
                        string Title = list[i].Title ?? string.Empty;
                        string DiagnosisRemark = list[i].DiagnosisRemark ?? string.Empty;
                        string RecommendationRemark = list[i].RecommendationRemark ?? string.Empty;
                        dataTable.Rows.Add(SrNo, Title, DiagnosisRemark, RecommendationRemark);
                    }
                    DataSet dataSet = new DataSet();
                    dataSet.Tables.Add(dataTable);


                    // An empty result skips the download and falls through to the final redirect.
                    if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                    {
                        try
                        {
                            var quotationBC = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dataSet);
                            if (LordeFen.Core.Common.Common.CheckNullString(quotationBC) != "" && quotationBC.Length != 0)
                            {
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                                    SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.TaskId.ExaminationSetup.DiseaseHabitSetup, "Export",
                                    0, "Export",
                                    (int)BaseFrameworkBE.PermissionType.Create, 2023, false, false);
                                return File(quotationBC, "application/text", "Disease_Habit_Setup_List.xls");
                            }
                            else
                                return File(quotationBC, "application/text", "Disease_Habit_Setup_List.xls");
                        }
                        catch (Exception ex)
                        {
                            Serilog.Log.Error(ex, ex.Message);
                            // A failure while building the file sends the user back to the index
                            // page instead of returning a partial download.
                            return RedirectToPage("./Index");
                        }
                    }
                }
                else
                {
                    // Shown when no source type was posted.
                    TempData["ErrorMessage"] = "Atleast one record should be there";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index");
        }
    }
    /// <summary>
    /// Row shape shared by the list procedure's results and the posted grid: saving sends Id,
    /// SourceId and both remarks, and exporting reads Title and both remarks.
    /// </summary>
    public class HabitDisease
    {
        public int Id { get; set; }
        public int SourceId { get; set; }
        public int SourceTypeId { get; set; }
        public string DiagnosisRemark { get; set; }
        public string RecommendationRemark { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public int OrgId { get; set; }
    }

}
