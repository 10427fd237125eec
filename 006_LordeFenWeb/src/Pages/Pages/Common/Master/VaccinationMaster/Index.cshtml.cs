/*
 * Lists the vaccine master rows for the signed-in user's organisation and saves edits to the whole
 * list in one post. The constructor gets the connection string, the hdnNavId query value, the
 * screen title and the create permission. OnGet fills the list through a stored procedure. OnPost
 * sends each posted row to a save procedure one at a time, audits each row that succeeds and
 * gathers per-row messages into TempData. It then reloads the list from the database and
 * re-renders the page.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Common.Master.VaccinationMaster
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Holds the value from getconnectionstring(configuration), not the injected options; the
        /// injected options only go to the base constructor.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Filled from the database on GET and bound from the posted form on POST, so OnPost works
        /// on whatever rows the form sent back.
        /// </summary>
        [BindProperty]
        public List<VaccinationMaster> _listVaccinationMasterObj { get; set; }

        /// <summary>
        /// Each read builds a new clConn, so every query and every loop pass in OnPost gets its own
        /// helper.
        /// </summary>
        public Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }
        
        /// <summary>
        /// Any exception here is logged and swallowed, so the page still builds with whatever was
        /// set before the failure (for example ScreenName left null).
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
           : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must run first: SetScreenTitle on the next lines and every later query use this
                // connection string.
                strConnectionString = getconnectionstring(configuration);
                hdnNavId =Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle((int)SupportScreenId.Vaccination.VaccinationMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                // AllowCreate stays false if the check throws, so a failure hides create actions
                // rather than showing them.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.VaccinationMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task OnGet()
        {
            try
            {
                // On failure the list stays null and an error message is put in TempData for the
                // view.
                await GetVaccinationMasterData();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

        }

        private async Task GetVaccinationMasterData()
        {
            try
            {
                var sprocName = "[sSupport].[pVaccineMasterGet]";
                // Rows are limited to the session's OrgId, sent as SmallInt.
                var qresult = await clConnObj.ExecuteSQLAsync<VaccinationMaster>(sprocName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
                _listVaccinationMasterObj = qresult.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Saves each posted row separately, so earlier rows stay saved even if a later row fails.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // Collects one line per row that the procedure rejects with -11, each ending in
                // "</br>" so the view can show them as separate lines.
                string rerived = string.Empty;
                if (_listVaccinationMasterObj != null && _listVaccinationMasterObj.Count > 0)
                {
                    for (int i = 0; i < _listVaccinationMasterObj.Count; i++)
                    {
                        var sprocName = "[sSupport].[pVaccineMasterAdd]";
                        // OrgId and user id come from the session, not from the form; only Id,
                        // Frequency and IsObsolete come from the posted row.
                        string queryResult = await clConnObj.ExecuteSQLScalarAsync(sprocName, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, Core.Common.Common.CheckNullString(_listVaccinationMasterObj[i].Id)),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rFrequency", SqlDbType.Int, Core.Common.Common.CheckNullString(_listVaccinationMasterObj[i].Frequency)),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Core.Common.Common.CheckNullString(_listVaccinationMasterObj[i].IsObsolete)),
                            clConnObj.GetSqlParam("@ruserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                        // An empty or null scalar result counts as a save error for that row.
                        if (!string.IsNullOrEmpty(queryResult))
                        {
                            // Result sorting, for example "4" gives success plus an audit entry,
                            // "-11" adds a line naming the row's Code, and "0" or any other value
                            // sets "Error In Saving".
                            if (Core.Common.Common.CheckNullInt(queryResult) > 0)
                            {
                                // Message and ErrorMessage are separate keys, so one post can show
                                // both a success and an error.
                                TempData["Message"] = "Save Successfully";
                                await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Vaccination.VaccinationMaster, "Create", 0, "Id-" + _listVaccinationMasterObj[i].Id.ToString() + ",Frequency-" + _listVaccinationMasterObj[i].Frequency, 3, 2023, false, false);
                            }
                            else if (Core.Common.Common.CheckNullInt(queryResult) == -11)
                            {
                                rerived = rerived + "referred can not updated for - " + _listVaccinationMasterObj[i].Code.ToString() + "</br>";
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "Error In Saving";
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error In Saving";
                        }

                    }
                }
                // The gathered -11 lines replace any "Error In Saving" set in the loop.
                if (!string.IsNullOrEmpty(rerived))
                {
                    TempData["ErrorMessage"] = rerived;
                }
                // Reloads so the re-rendered page shows what the database now holds.
                await GetVaccinationMasterData();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error In Saving";
                // Reload also on failure, so the page does not render with only the posted rows.
                await GetVaccinationMasterData();
            }
            return Page();
        }
    }

    /// <summary>
    /// Row shape used both as the procedure result type and as the posted form item.
    /// </summary>
    public class VaccinationMaster
    {
        private int _Id;
        private string _Code;
        private string _Title;
        private string _Frequency;
        private bool _IsObsolete;

        public int Id { get => _Id; set => _Id = value; }
        public string Code { get => _Code; set => _Code = value; }
        public string Title { get => _Title; set => _Title = value; }
        public string Frequency { get => _Frequency; set => _Frequency = value; }
        public bool IsObsolete { get => _IsObsolete; set => _IsObsolete = value; }
    }
}
