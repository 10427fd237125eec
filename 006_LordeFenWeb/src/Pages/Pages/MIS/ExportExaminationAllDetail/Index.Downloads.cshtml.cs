/*
 * Serves the download buttons and field-list requests of the examination export page. Each POST
 * handler checks the round and examination-type selections posted to the page and calls
 * GetExaminationAllData to fill the shared ExaminationSearchObject. It then either runs a stored
 * procedure and turns the scalar string it returns into an .xls file, or hands the search object
 * to CommonExportController.InitiateExcelExportAsync. Failures come back as a JSON Response with
 * false and a message, so the same handler can answer with either a file or JSON. The Ajax part
 * loads selectable column lists and the user's saved column string, and two helpers preset the
 * location selections from the session profile.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Hubs;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Web.Controllers;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail
{
    public partial class IndexModel : MasterPageModel
    {
        #region Component Properties

        /// <summary>
        /// GetExaminationAllData fills this object and every export handler reads it to build its
        /// stored procedure parameters or pass it to the export controller, so a handler must make
        /// that call before using it.
        /// </summary>
        private LordeFen.Core.Business.ClinicalInformationBE.Examination ExaminationSearchObject = new();

        #endregion

        #region Button Events (PostBack)

        /// <summary>
        /// Validates the selection and runs pExportAllExaminationsCounselling_Export, then serves
        /// its scalar result as an .xls file. When there is no data or an error occurs, it returns
        /// a JSON Response with false and a message instead.
        /// </summary>
        public async Task<IActionResult> OnPostExportExaminationDownload()
        {
            // Stays empty only on paths that return early; every path that reaches the final
            // return has set it to "No Record Found" or to the error text.
            string response = "";
            try
            {
                if (ddlExaminationtypeId <= 0)
                {
                    // Each guard returns JSON with false and a message for the user, before any
                    // database work is done.
                    return new JsonResult(new Response<bool, string>(false, "Select Examination Type"));
                }
                // Examination type 1 needs a round group or an employee code. For example, type 1
                // with round group 0 and a blank Code is rejected here, while type 1 with only
                // Code filled passes.
                if (ddlExaminationtypeId == 1 && ddlRoundGroupId <= 0 && string.IsNullOrWhiteSpace(Code))
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round Group or Code"));
                }
                // Every other type needs a round: type 2 with ddlRoundId 0 stops here, and type 1
                // skips this check.
                if (ddlRoundId <= 0 && ddlExaminationtypeId != 1)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round"));
                }


                // The parameter list below reads ExaminationSearchObject, so this call has to come
                // first.
                GetExaminationAllData();

                // The procedure returns one string for the whole export. Filter ids are sent from
                // their ToString values. The dates are formatted as MM/dd/yyyy, which drops any
                // time part before the DateTime parameter is built.
                string Data = await clConnObj.ExecuteSQLScalarAsync(
                    "[sExamination].[pExportAllExaminationsCounselling_Export]",
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationSearchObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExaminationSearchObject.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ExaminationSearchObject.MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, ExaminationSearchObject.SetupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, ExaminationSearchObject.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExaminationSearchObject.SectorId.ToString()),
                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExaminationSearchObject.VerticalId.ToString()),
                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExaminationSearchObject.CompanyGroupId.ToString()),
                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExaminationSearchObject.CompanyId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeGroupId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeSubTypeId.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ExaminationSearchObject.FromDate.ToString("MM/dd/yyyy")),
                        clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime, ExaminationSearchObject.ToDate.ToString("MM/dd/yyyy")),
                        clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar, ExaminationSearchObject.EmployeeCode.ToString()),
                        clConnObj.GetSqlParam("@rLocation",SqlDbType.NVarChar, ExaminationSearchObject.Location.ToString()),
                    });

                // When the helper reports the result as null or empty, control falls through to
                // "No Record Found".
                if (!LordeFen.Core.Common.Common.CheckNullOrEmptyString(Data))
                {
                    //Audit Trail
                    if (SecuritySession.UserProfile.UserId > 0)
                    {
                        // Logged only for a positive user id. The audit entry is written before
                        // the conversion, so if the conversion below throws, the export is already
                        // logged while the caller receives the error JSON.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                            SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.ExportExaminationAllData, "Export Examination Counselling Details", 0,
                            "", (int)EventType.EXPORT, Const.APP_OccupationalProduct);
                    }
                    // Converts the procedure's string into spreadsheet bytes, which are served
                    // with the legacy Excel MIME type and an .xls extension.
                    byte[] objFile = ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(Data);
                    // The file name carries the local server time to the second, with hours in
                    // 12-hour hh form.
                    return File(objFile, "application/vnd.ms-excel", "ExaminationCounsellingALLDATA-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");

                }
                response = "No Record Found";
            }
            catch (Exception ex)
            {
                // Any exception is logged with its details, and the caller sees only the generic
                // message, not the exception text.
                Log.Error(ex, ex.Message);
                response = "Error on loading data";
            }
            return new JsonResult(new Response<bool, string>(false, response));
        }



        /// <summary>
        /// Runs the same validation as OnPostExportExaminationDownload. Instead of building the
        /// file here, it passes the filled search object, org id and current screen id to
        /// CommonExportController.InitiateExcelExportAsync.
        /// </summary>
        public async Task<IActionResult> OnPostExportExaminationDownload1()
        {
            string response = "";
            try
            {
                if (ddlExaminationtypeId <= 0)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Examination Type"));
                }
                if (ddlExaminationtypeId == 1 && ddlRoundGroupId <= 0 && string.IsNullOrWhiteSpace(Code))
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round Group or Code"));
                }
                if (ddlRoundId <= 0 && ddlExaminationtypeId != 1)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round"));
                }



                GetExaminationAllData();

                // The controller is created with new from the page's connection string, settings,
                // hub context, configuration and HttpContext.
                CommonExportController controller = new CommonExportController(strConnectionString, appSetting, hubContext, configuration, Context);

                // data holds the returned value and is not read further. The JSON below reports
                // success whenever no exception has been caught by that point.
                var data = controller.InitiateExcelExportAsync(ExaminationSearchObject, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.CurrentScreenId, "Export Examination Download");

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                response = "Error on loading data";
            }
            // An empty response means nothing was caught, which gives true with an empty message.
            return new JsonResult(new Response<bool, string>(response == "" ? true : false, response));
        }
        /// <summary>
        /// Exports employees for the selected filters through
        /// pExportCalterioMissingExaminations_Export. Unlike the examination handlers, it has no
        /// examination-type check, requires a location, sends no date parameters and writes no
        /// audit entry.
        /// </summary>
        public async Task<IActionResult> OnPostExportEmployeeDownload()
        {
            string response = "";
            try
            {
                // With no type check, type 0 skips this guard and is then held to the round
                // requirement below.
                if (ddlExaminationtypeId == 1 && ddlRoundGroupId <= 0 && string.IsNullOrWhiteSpace(Code))
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round Group or Code"));
                }

                if (ddlRoundId < 1 && ddlExaminationtypeId != 1)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round"));
                }

                // A location id below 1 stops the export here, including the 0 that
                // CheckLocationId sets when there is no session profile.
                if (ddlLocationId < 1)
                {
                    return new JsonResult(new Response<bool, string>(false, "Please Select Location Or Sub Business"));
                }

                GetExaminationAllData();

                // Uses the same filter parameters as the counselling export, minus the two dates.
                string Data = await clConnObj.ExecuteSQLScalarAsync(
                "[sExamination].[pExportCalterioMissingExaminations_Export]",
                CommandType.StoredProcedure,
                new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExaminationSearchObject.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ExaminationSearchObject.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, ExaminationSearchObject.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, ExaminationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExaminationSearchObject.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExaminationSearchObject.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExaminationSearchObject.CompanyGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExaminationSearchObject.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeGroupId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeSubTypeId.ToString()),
                    clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar, ExaminationSearchObject.EmployeeCode.ToString()),
                    clConnObj.GetSqlParam("@rLocation",SqlDbType.NVarChar, ExaminationSearchObject.Location.ToString()),
                });

                if (!LordeFen.Core.Common.Common.CheckNullOrEmptyString(Data))
                {
                    // The conversion has its own catch, so a result string that cannot be
                    // converted yields the error message through the final return; both catches
                    // log the same way.
                    try
                    {
                        byte[] objFile = ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(Data);
                        // The file name is stamped with local server time in the same form as the
                        // other downloads.
                        return File(objFile, "application/vnd.ms-excel", "MissingEmployee-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, ex.Message);
                        response = "Error on loading data";
                    }
                }
                else
                {
                    response = "No Record Found";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                response = "Error on loading data";
            }
            return new JsonResult(new Response<bool, string>(false, response));
        }

        /// <summary>
        /// Applies the same checks as OnPostExportEmployeeDownload, then makes the same
        /// CommonExportController call as OnPostExportExaminationDownload1, with the title "Export
        /// Missing Employee".
        /// </summary>
        public async Task<IActionResult> OnPostExportEmployeeDownload1()
        {
            string response = "";
            try
            {
                if (ddlExaminationtypeId == 1 && ddlRoundGroupId < 1 && string.IsNullOrWhiteSpace(Code))
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round Group or Code"));
                }

                if (ddlRoundId < 1 && ddlExaminationtypeId != 1)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round"));
                }

                if (ddlLocationId < 1)
                {
                    return new JsonResult(new Response<bool, string>(false, "Please Select Location Or Sub Business"));
                }

                GetExaminationAllData();

                CommonExportController controller = new CommonExportController(strConnectionString, appSetting, hubContext, configuration, Context);

                var data = controller.InitiateExcelExportAsync(ExaminationSearchObject, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.CurrentScreenId, "Export Missing Employee");

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                response = "Error on loading data";
            }
            return new JsonResult(new Response<bool, string>(response == "" ? true : false, response));
        }


        /// <summary>
        /// Exports examinations through pExportCalterioExaminations_Export. It adds an optional
        /// examination id range and optional dates to the usual filters; the dates are sent as
        /// VarChar and the id bounds as BigInt.
        /// </summary>
        public async Task<IActionResult> OnPostExportCalterioDownload()
        {
            string response = "";
            try
            {
                if (ddlExaminationtypeId <= 0)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Examination Type"));
                }
                if (ddlExaminationtypeId == 1 && ddlRoundGroupId <= 0 && string.IsNullOrWhiteSpace(Code))
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round Group or Code"));
                }

                if (ddlRoundId < 1 && ddlExaminationtypeId != 1)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round"));
                }
                // This also applies to type 1. For example, type 1 with round group 3, round 0 and
                // an empty RoundGroupWiseLocationId passes the checks above but is rejected here.
                if (ddlRoundId <= 0 && RoundGroupWiseLocationId.Length == 0)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round or Round Group Wise Location"));
                }

                GetExaminationAllData();


                // A missing or empty bound becomes "0", so a blank field still gives the BigInt
                // parameter a numeric string. For example, FromExaminationID "120" with a null
                // ToExaminationID sends 120 and 0.
                string _fromexaminationID = string.Empty;
                string _toexaminationID = string.Empty;
                if(Convert.ToString(FromExaminationID) != "" && FromExaminationID != null)
                {
                    _fromexaminationID = FromExaminationID;
                }
                else
                {
                    _fromexaminationID = "0";
                }

                if(Convert.ToString(ToExaminationID) != "" && ToExaminationID != null)
                {
                    _toexaminationID = ToExaminationID;
                }
                else
                {
                    _toexaminationID = "0";
                }

                // The page's FromDate or ToDate equal to 1900-01-01 means no date was chosen. For
                // that side, the search object's Fromdate or Todate (the members sent below) is
                // cleared.
                if (FromDate == Convert.ToDateTime("1900-01-01"))
                {
                    ExaminationSearchObject.Fromdate = null;
                }
                if (ToDate == Convert.ToDateTime("1900-01-01"))
                {
                    ExaminationSearchObject.Todate = null;
                }

                // Unlike the counselling export, the dates are taken from Fromdate and Todate and
                // sent through plain ToString as VarChar, with no fixed format. The examination id
                // bounds fill the @rFromLocationid and @rToLocationid parameters.
                string Data = await clConnObj.ExecuteSQLScalarAsync(
                    "[sExamination].[pExportCalterioExaminations_Export]",
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationSearchObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExaminationSearchObject.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ExaminationSearchObject.MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, ExaminationSearchObject.SetupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, ExaminationSearchObject.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExaminationSearchObject.SectorId.ToString()),
                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExaminationSearchObject.VerticalId.ToString()),
                        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExaminationSearchObject.CompanyGroupId.ToString()),
                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExaminationSearchObject.CompanyId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeGroupId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeSubTypeId.ToString()),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, ExaminationSearchObject.Fromdate.ToString()),
                        clConnObj.GetSqlParam("@rTodate", SqlDbType.VarChar, ExaminationSearchObject.Todate.ToString()),
                        clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar, ExaminationSearchObject.EmployeeCode.ToString()),
                        clConnObj.GetSqlParam("@rLocation",SqlDbType.NVarChar, ExaminationSearchObject.Location.ToString()),
                         clConnObj.GetSqlParam("@rFromLocationid",SqlDbType.BigInt, _fromexaminationID),
                         clConnObj.GetSqlParam("@rToLocationid",SqlDbType.BigInt, _toexaminationID),
                    });

                if (!LordeFen.Core.Common.Common.CheckNullOrEmptyString(Data))
                {
                    //Audit Trail
                    if (SecuritySession.UserProfile.UserId != 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                            SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.ExportExaminationAllData, "Export Calterio", 0,
                            "", (int)EventType.EXPORT, Const.APP_OccupationalProduct);
                    }
                    byte[] objFile = ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(Data);
                    // Named ExaminationALLDATA, unlike the counselling file, so the two downloads
                    // can be told apart.
                    return File(objFile, "application/vnd.ms-excel", "ExaminationALLDATA-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");

                }
                response = "No Record Found";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                response = "Error on loading data";
            }
            return new JsonResult(new Response<bool, string>(false, response));
        }

        #endregion

        #region Button Events (Ajax)
        /// <summary>
        /// Returns the column list as JSON for the client's field dropdown. The 0 fallback covers
        /// exceptions that escape BindFeildList, which catches its own errors.
        /// </summary>
        public async Task<JsonResult> OnGetFeildListChange(string ColumnTypeId)
        {
            try
            {
                var FeildLists = await BindFeildList(ColumnTypeId);
                return new JsonResult(FeildLists);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }

        /// <summary>
        /// Loads the selectable columns for a column type with the mr.aqot.s command text, passing
        /// IsObsolete as the string "False".
        /// </summary>
        public async Task<List<SelectListItem>> BindFeildList(string ColumnTypeId)
        {
            try
            {
                // Single quotes are removed before the value is sent. A null ColumnTypeId throws
                // here and ends in the catch, which returns FeildList.
                ColumnTypeId = ColumnTypeId.Replace("'", "");
                var columnData = await clConnObj.ExecuteSQLAsync<SelectListItem>(mr.aqot.s, CommandType.Text, new SqlParameter[]
                     {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar, false.ToString()),
                        clConnObj.GetSqlParam("@rColumnType", SqlDbType.NVarChar, ColumnTypeId.ToString())
                    });
                
                // Only the display Text StoreLocationName is shown as SubLocation; Value and all
                // other items are left unchanged.
                var columList = columnData.Select(item =>
                {
                    if (item.Text == "StoreLocationName")
                    {
                        item.Text = "SubLocation";
                    }
                    return item;
                }).ToList();
                
                return columList.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // On any error, the page's FeildList is returned, and this method does not change it.
            return FeildList;
        }

        /// <summary>
        /// Reads the current user's saved column string with the mr.aujd.s command text, keyed by
        /// session user id and org id.
        /// </summary>
        public async Task<string> GetSaveColumnName()
        {
            var Data = string.Empty;
            try
            {
                Data = await clConnObj.ExecuteSQLScalarAsync(mr.aujd.s, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // An empty result and a caught error both come back as null, so callers should test
            // for null rather than for an empty string.
            return string.IsNullOrEmpty(Data) ? null : Data;
        }
        #endregion

        #region Common Methods
        /// <summary>
        /// The list argument is not used. The selection comes from the session profile and falls
        /// back to 0 when there is no profile; the method completes synchronously.
        /// </summary>
        public Task CheckStoreLocationId(List<SelectListItem> ddlStoreLocationList)
        {
            this.ddlStoreLocationId = SecuritySession.UserProfile?.StoreLocationId ?? 0;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Works like CheckStoreLocationId but for the location selection; the 0 fallback fails the
        /// ddlLocationId &lt; 1 check in the employee exports.
        /// </summary>
        public Task CheckLocationId(List<SelectListItem> ddlLocationList)
        {
            this.ddlLocationId = SecuritySession.UserProfile?.LocationId ?? 0;
            return Task.CompletedTask;
        }
        #endregion
    }
}
