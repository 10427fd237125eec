/*
 * Lists assets as check rows for the user's organisation and today's date, and records an asset
 * check for every row the user ticks. The constructor sets up the connection settings, screen
 * title, create permission and status drop-down before any handler runs, and later members rely on
 * strConnectionString being set there. A GET loads rows through the list procedure. A POST
 * validates the ticked rows, fetches a new number for each one, inserts each through the add
 * procedure, then redirects back so the page reloads. Messages reach the next request through
 * TempData under the keys Message and ErrorMessage.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using System.Data;
using Microsoft.Data.SqlClient;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Common.Master.AssetCheck
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Holds the result of getconnectionstring, not the injected options passed to the base
        /// class; every clConn instance and the screen title lookup use this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        /// <summary>
        /// Date stamped on every inserted check, shown as day/month/year; it is reset to today
        /// whenever rows are loaded, so a posted date reaches the insert but not the reload after
        /// an error.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? CheckedDate { get; set; }

        /// <summary>
        /// Status options for each row's drop-down; rebuilt by BindDropDownList before each Page()
        /// return so the rendered list comes from the database rather than the posted form.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }

        /// <summary>
        /// Rows shown on GET and posted back on save; IsCheck marks the rows to insert, and each of
        /// those must carry a CheckStatusId.
        /// </summary>
        [BindProperty]
        public List<AssetCheck> _listAssetCheckObj { get; set; }

        #region Constructor
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any failure here is logged and swallowed, so the steps after it are skipped; for
            // example, if SetScreenTitle throws, AllowCreate stays false and ddlStatus stays null.
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BaseFrameworkBE.FinancialManagementScreenId.AssetManagement.AssetCheck, strConnectionString);

                GetPermission();
                // Runs on every request because a page model is constructed per request, and
                // BindDropDownList blocks on a database call.
                this.ddlStatus = BindDropDownList();
                CheckedDate = DateTime.Today;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Builds a new clConn on every read, so each GetSqlParam and Execute call below works on
        /// its own instance made from the same connection settings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(this.strConnectionString);
            }
        }

        #region GetPermission
        /// <summary>
        /// Sets only AllowCreate, from SecurityHelper, for the asset check task and the Create
        /// permission.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.AssetManagement.AssetCheck, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// GetAssetCheckData catches its own errors, so this catch only sees failures raised
        /// outside it.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetAssetCheckData();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        private async Task GetAssetCheckData()
        {
            try
            {
                // Cleared first so that if the query fails, the page shows no rows rather than
                // earlier or posted ones.
                _listAssetCheckObj = null;
                // The list query always uses today, so any date the user chose is dropped whenever
                // rows are reloaded.
                CheckedDate = DateTime.Today;
                string _spAssetCheck = "[sAssetManagement].[pAssetCheckListGet]";
                // Org and user ids come from the session profile; the date goes through
                // ConvertDateToString as text for a DateTime parameter.
                var _assetCheckObj = await clConnObj.ExecuteSQLAsync<AssetCheck>(_spAssetCheck, CommandType.StoredProcedure, new SqlParameter[] {
                                clConnObj.GetSqlParam("@rOrgId" ,SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rUserId" ,SqlDbType.SmallInt, SecuritySession.UserProfile.UserId.ToString()),                               
                                clConnObj.GetSqlParam("@rCheckedDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(this.CheckedDate)),                               
                     });
                _listAssetCheckObj = _assetCheckObj.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        public async Task<IActionResult> OnPost()
        {
            // Returns early on invalid model state; ddlStatus is rebuilt because the page needs
            // the full option list to render again.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlStatus = BindDropDownList();
                return Page();
            } 

            try
            {
                if (ModelState.IsValid)
                {
                    // Counts ticked rows; for example, three rows with only the first and last
                    // ticked gives 2, while 0 stops the save with a message.
                    int _RecordCount = 0;

                    if (_listAssetCheckObj != null && _listAssetCheckObj.Count > 0)
                    {
                        for (int i = 0; i < _listAssetCheckObj.Count; i++)
                        {
                            if (_listAssetCheckObj[i].IsCheck == true)
                            {
                                _RecordCount = _RecordCount + 1;
                            }
                        }
                    }
                    if (LordeFen.Core.Common.Common.CheckNullInt(_RecordCount) == 0)
                    {
                        TempData["ErrorMessage"] = "Please Select Record";
                        ddlStatus = BindDropDownList();
                        return Page();
                    }

                    // Rejects the whole save before any insert if a ticked row has a status that
                    // CheckNullInt turns into 0, so nothing is written in that case.
                    if (_listAssetCheckObj != null && _listAssetCheckObj.Count > 0)
                    {
                        for (int i = 0; i < _listAssetCheckObj.Count; i++)
                        {
                            if (_listAssetCheckObj[i].IsCheck == true && LordeFen.Core.Common.Common.CheckNullInt(_listAssetCheckObj[i].CheckStatusId) == 0)
                            {
                                TempData["ErrorMessage"] = "Please Select Status";
                                ddlStatus = BindDropDownList();
                                return Page();
                            }
                        }
                    }


                    // Holds only the scalar from the latest insert; with rows 0 and 2 ticked it
                    // ends as row 2's result, and that value alone picks the success or error
                    // message.
                    dynamic result = null;
                    if (_listAssetCheckObj != null && _listAssetCheckObj.Count > 0)
                    {
                        for (int i = 0; i < _listAssetCheckObj.Count; i++)
                        {
                            if (_listAssetCheckObj[i].IsCheck == true)
                            {
                                // A number is fetched for each ticked row just before its insert;
                                // if GetNumber fails, it returns an empty string and that is what
                                // is sent as @rNumber.
                                string _number = await GetNumber();
                                string _spAddAssetCheck = "[sAssetManagement].[pAssetCheckAdd]";
                                // @rId is 0 for a new record; ids held as strings on the row go
                                // through CheckNullString before filling Int parameters, and
                                // @rOrgId and @rCreatedUserId come from the session.
                                result = await clConnObj.ExecuteSQLScalarAsync(_spAddAssetCheck, CommandType.StoredProcedure, new SqlParameter[]{
                                     clConnObj.GetSqlParam("@rId" ,SqlDbType.Int, 0),
                                     clConnObj.GetSqlParam("@rNumber" ,SqlDbType.NVarChar, LordeFen.Core.Common.Common.CheckNullString(_number)),
                                     clConnObj.GetSqlParam("@rAssetId" ,SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullString(this._listAssetCheckObj[i].AssetId)),
                                     clConnObj.GetSqlParam("@rCheckStatusId" ,SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullString(this._listAssetCheckObj[i].CheckStatusId)),
                                     clConnObj.GetSqlParam("@rOrgId" ,SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                     clConnObj.GetSqlParam("@rStoreLocationId" ,SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullString(this._listAssetCheckObj[i].StoreLocationId)),
                                     clConnObj.GetSqlParam("@rRemark" ,SqlDbType.NVarChar, LordeFen.Core.Common.Common.CheckNullString(this._listAssetCheckObj[i].Remark)),
                                     clConnObj.GetSqlParam("@rCheckedDate" ,SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(this.CheckedDate)),
                                     clConnObj.GetSqlParam("@rCreatedUserId" , SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                       });
                            }
                        }
                    }
                    // Success means CheckNullInt of the last returned scalar is above 0.
                    if (LordeFen.Core.Common.Common.CheckNullInt(result) > 0)
                    {
                        TempData["Message"] = "Save Successfully";
                        // The audit entry records the checked date as yyyy/MM/dd; a null
                        // CheckedDate boxes to null, which Convert.ToDateTime turns into
                        // DateTime.MinValue.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.FinancialManagementScreenId.AssetManagement.AssetCheck, "Create", 0, "CheckedDate-" + Convert.ToDateTime(CheckedDate).ToString("yyyy/MM/dd"));

                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error In Saving";
                    }
                    ddlStatus = BindDropDownList();
                    // The redirect makes the browser issue a fresh GET that reloads the rows;
                    // TempData carries the message across to that request.
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error In Saving";
                ddlStatus = BindDropDownList();
                // Reloads fresh rows after a failure, which also replaces the posted ticks and
                // resets CheckedDate to today.
                await GetAssetCheckData();
            }
            // Reached only after the catch block, since every path through the try block returns.
            return Page();
        }

        public List<SelectListItem> BindDropDownList()
        {
            bool IsObslStatus = false;
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(Statement.sBindAssetManagementList, CommandType.Text, new SqlParameter[] {
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObslStatus.ToString()),
                   clConnObj.GetSqlParam("@rId", SqlDbType.Int,  ((int)BaseFrameworkBE.AssetListType.Status).ToString()),
                });
            return result.Result.ToList();
        }

        /// <summary>
        /// Asks the database for the next number for the session's organisation and store location,
        /// not the row's store location; any exception yields an empty string.
        /// </summary>
        public async Task<string> GetNumber()
        {
            try
            {
                string _st = Statement.sNumberingSelectNo;
                string result = await clConnObj.ExecuteSQLScalarAsync(_st, System.Data.CommandType.Text, new SqlParameter[]
                {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int ,SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                });
                return result;
            }
            catch
            {
                return "";
            }
        }
    }
    /// <summary>
    /// Row model for the check grid, used both for query results and for posted rows; ids are kept
    /// as strings and converted only when parameters are built.
    /// </summary>
    public class AssetCheck
    {
        private bool _IsCheck;
        private string _AssetId;
        private string _Location;
        private string _AssetCode;
        private string _AssetName;
        private string _SubLocation;
        private DateTime _CheckedLastDate;
        private string _CheckList;
        private string _CheckStatusId;
        private string _Remark;
        private string _StoreLocationId;
        /// <summary>
        /// Tick box state; only rows set to true are counted, validated and inserted.
        /// </summary>
        public bool IsCheck
        {
            get
            {
                return _IsCheck;
            }
            set
            {
                _IsCheck = value;
            }
        }
        public string AssetId
        {
            get
            {
                return _AssetId;
            }
            set
            {
                _AssetId = value;
            }
        }
        public string Location
        {
            get
            {
                return _Location;
            }
            set
            {
                _Location = value;
            }
        }
        public string AssetCode
        {
            get
            {
                return _AssetCode;
            }
            set
            {
                _AssetCode = value;
            }
        }
        public string AssetName
        {
            get
            {
                return _AssetName;
            }
            set
            {
                _AssetName = value;
            }
        }
        public string SubLocation
        {
            get
            {
                return _SubLocation;
            }
            set
            {
                _SubLocation = value;
            }
        }

        /// <summary>
        /// Non-nullable, so a row with no value assigned holds DateTime.MinValue.
        /// </summary>
        public DateTime CheckedLastDate
        {
            get
            {
                return _CheckedLastDate;
            }
            set
            {
                _CheckedLastDate = value;
            }
        }
        public string CheckList
        {
            get
            {
                return _CheckList;
            }
            set
            {
                _CheckList = value;
            }
        }
        /// <summary>
        /// Held as text; OnPost treats a value that CheckNullInt turns into 0 as no status chosen.
        /// </summary>
        public string CheckStatusId
        {
            get
            {
                return _CheckStatusId;
            }
            set
            {
                _CheckStatusId = value;
            }
        }
        public string Remark
        {
            get
            {
                return _Remark;
            }
            set
            {
                _Remark = value;
            }
        }
        public string StoreLocationId
        {
            get
            {
                return _StoreLocationId;
            }
            set
            {
                _StoreLocationId = value;
            }
        }
    }
}
