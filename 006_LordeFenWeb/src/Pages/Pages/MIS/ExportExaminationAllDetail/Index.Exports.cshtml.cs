/*
 * Turns the filter selections of an examination export page, plus the signed-in user's session
 * profile, into one shared search object, then builds spreadsheet exports from it. Three handlers
 * call stored procedures and convert the single returned value into an .xls download. One handler
 * reads the same kind of text through the examination data object. Two handlers hand the search
 * object to a common export controller and answer with JSON. Each handler calls
 * GetExaminationAllData before reading ExaminationSearchObject, because that method is what fills
 * it. Page handlers usually refill the dropdowns and redisplay the page with a TempData message,
 * while JSON handlers return the message in a Response.
 */
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Hubs;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Fills ExaminationSearchObject from the page's bound selections and the session profile,
        /// and returns nothing, so callers read the outcome from that shared object. Each numeric
        /// dropdown is copied only when it is greater than zero and is otherwise stored as 0, so a
        /// selection of -1 ends up the same as no selection. StatusId, FromExaminationID,
        /// ToExaminationID, Fromdate and Todate are not set here, which is why the handlers set
        /// them themselves.
        /// </summary>
        public void GetExaminationAllData()
        {
            try
            {
                // OrgId is assigned first, so it is in place even if a later step throws.
                ExaminationSearchObject.OrgId = SecuritySession.UserProfile.OrgId;
                string locationList = string.Empty;
                // One integer slot for each round-group-wise location id.
                int[] locationinttype = new int[RoundGroupWiseLocationId.Length];

                for (int i = 0; i < RoundGroupWiseLocationId.Length; i++)
                {
                    // Each entry is parsed from its string form. An entry that is not a whole
                    // number makes int.Parse throw, and the catch below ends the filling at that
                    // point.
                    locationinttype[i] = int.Parse(RoundGroupWiseLocationId[i].ToString());
                }

                // Joins the parsed ids with commas; for example, entries "12" and "7" give "12,7",
                // and an empty array gives an empty string.
                locationList = string.Join(",", locationinttype.Select(p => p.ToString()).ToArray());


                // A chosen single location is appended to the round-group list. With the list
                // "12,7" and ddlLocationId 5 the result is "12,7,5"; with an empty list it is just
                // "5".
                if (ddlLocationId > 0)
                {
                    if (locationList != string.Empty)
                    {
                        locationList = locationList + "," + Convert.ToString(ddlLocationId);
                    }
                    else
                    {
                        locationList = Convert.ToString(ddlLocationId);
                    }
                }

                // Location is the comma-separated string that the stored-procedure exports send as
                // @rLocation.
                ExaminationSearchObject.Location = locationList;

                if (ddlStoreLocationId > 0)
                {
                    ExaminationSearchObject.StoreLocationId = ddlStoreLocationId;
                }
                else { ExaminationSearchObject.StoreLocationId = 0; }

                if (ddlBusinessId > 0)
                {
                    ExaminationSearchObject.SectorId = ddlBusinessId;
                }
                else { ExaminationSearchObject.SectorId = 0; }

                ExaminationSearchObject.IsBusinessWise = IsBussinessWise;

                if (ddlVerticalId > 0)
                {
                    ExaminationSearchObject.VerticalId = ddlVerticalId;
                }
                else { ExaminationSearchObject.VerticalId = 0; }

                if (ddlCompnyGroupId > 0)
                {
                    ExaminationSearchObject.CompanyGroupId = ddlCompnyGroupId;
                }
                else { ExaminationSearchObject.CompanyGroupId = 0; }

                if (ddlCompanyId > 0)
                {
                    ExaminationSearchObject.CompanyId = ddlCompanyId;
                }
                else { ExaminationSearchObject.CompanyId = 0; }

                if (ddlExaminationtypeId > 0)
                {
                    ExaminationSearchObject.MainTypeId = ddlExaminationtypeId;
                }
                else { ExaminationSearchObject.MainTypeId = 0; }

                if (ddlRoundId > 0)
                {
                    ExaminationSearchObject.SetupId = ddlRoundId;
                }
                else { ExaminationSearchObject.SetupId = 0; }

                if (ddlRoundGroupId > 0)
                {
                    ExaminationSearchObject.SetupGroupId = ddlRoundGroupId;
                }
                else { ExaminationSearchObject.SetupGroupId = 0; }

                if (ddlEmployeeTypeGroupId > 0)
                {
                    ExaminationSearchObject.EmployeeTypeGroupId = ddlEmployeeTypeGroupId;
                }
                else { ExaminationSearchObject.EmployeeTypeGroupId = 0; }

                if (ddlEmployeeTypeId > 0)
                {
                    ExaminationSearchObject.EmployeeTypeId = ddlEmployeeTypeId;
                }
                else { ExaminationSearchObject.EmployeeTypeId = 0; }

                if (ddlEmployeeSubTypeId > 0)
                {
                    ExaminationSearchObject.EmployeeSubTypeId = ddlEmployeeSubTypeId;
                }
                else { ExaminationSearchObject.EmployeeSubTypeId = 0; }

                // The same ddlLocationId feeds both this single LocationId and, above, the tail of
                // the Location list.
                if (ddlLocationId > 0)
                {
                    ExaminationSearchObject.LocationId = ddlLocationId;
                }
                else
                {
                    ExaminationSearchObject.LocationId = 0;
                }

                if (ddlContractorId > 0)
                {
                    ExaminationSearchObject.ContractorId = ddlContractorId;
                }
                else { ExaminationSearchObject.ContractorId = 0; }

                if (ddlTargetGroupId > 0)
                {
                    ExaminationSearchObject.TargetGroupId = ddlTargetGroupId;
                }
                else { ExaminationSearchObject.TargetGroupId = 0; }

                // A null or empty test-parameter selection becomes an empty column name, so
                // ColumnName is never left null by this step.
                if (CheckedTestParameter != "" && CheckedTestParameter != null)
                {
                    ExaminationSearchObject.ColumnName = CheckedTestParameter;
                }
                else { ExaminationSearchObject.ColumnName = ""; }

                // A missing from or to date is replaced by 1900-01-01 rather than left null; the
                // counselling export later sends that value formatted as 01/01/1900.
                ExaminationSearchObject.FromDate = FromDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(FromDate);
                ExaminationSearchObject.ToDate = ToDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(ToDate);

                // Null and empty codes both become "", so the exports that call
                // EmployeeCode.ToString() have a string to work on.
                ExaminationSearchObject.EmployeeCode = Code == null || Code == "" ? "" : Code;
                // The user id and participant source type come from the session profile, not from
                // the form.
                ExaminationSearchObject.UserId = SecuritySession.UserProfile.UserId;
                ExaminationSearchObject.ParticipantSourceTypeId = SecuritySession.UserProfile.UserSourceTypeId;
            }

            catch (Exception ex)
            {
                // A failure is only logged and noted in TempData; nothing is rethrown, so the
                // caller carries on with whatever the search object held at that moment.
                Log.Error(ex, ex.Message); // Serilog logging
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Exports counselling details with no selection checks. It fills the search object, calls
        /// the counselling export procedure and returns an .xls file when the procedure gives back
        /// a non-empty value.
        /// </summary>
        public async Task<IActionResult> OnPostExportExamination()
        {

            try
            {
                // Must run before the call below, because every parameter except OrgId is read
                // from the search object it fills.
                GetExaminationAllData();

                // Every value is passed as a string alongside its SQL type. The dates go as
                // MM/dd/yyyy text built from FromDate and ToDate, which GetExaminationAllData sets
                // to 1900-01-01 when no date was chosen.
                var queryResult = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pExportAllExaminationsCounselling_Export]", CommandType.StoredProcedure
                   , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                   , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationSearchObject.StoreLocationId.ToString())
                   , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExaminationSearchObject.LocationId.ToString())
                    , clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ExaminationSearchObject.MainTypeId.ToString())
                   , clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, ExaminationSearchObject.SetupGroupId.ToString())
                   , clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, ExaminationSearchObject.SetupId.ToString())
                   , clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExaminationSearchObject.SectorId.ToString())
                   , clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExaminationSearchObject.VerticalId.ToString())
                   , clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExaminationSearchObject.CompanyGroupId.ToString())

                    , clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExaminationSearchObject.CompanyId.ToString())
                   , clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeGroupId.ToString())
                   , clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeId.ToString())
                   , clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeSubTypeId.ToString())
                   , clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ExaminationSearchObject.FromDate.ToString("MM/dd/yyyy"))
                     , clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime, ExaminationSearchObject.ToDate.ToString("MM/dd/yyyy"))
                      , clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ExaminationSearchObject.EmployeeCode.ToString())
                      , clConnObj.GetSqlParam("@rLocation", SqlDbType.NVarChar, ExaminationSearchObject.Location.ToString())
                       );

                var ResponseResult = queryResult;
                // When the returned value is null or empty, no audit entry or file is produced,
                // and the user sees "No Record Found" on the reloaded page.
                if (!LordeFen.Core.Common.Common.CheckNullOrEmptyString(ResponseResult))
                {
                    //AuditHelper
                    if (SecuritySession.UserProfile.UserId > 0)
                    {
                        // The audit entry is written only for a positive user id, and before the
                        // file is built, so a later conversion failure still leaves the audit
                        // record.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId
                       , (int)AuditStatus.ExportExamination, "Export Examination Counselling Details"
                       , 0, "", (int)AuditSubModuleType.Examination, (int)AuditModuleType.WPMFieldExamination
                       );

                    }


                    // The returned text goes to the shared converter, and its byte output becomes
                    // the downloaded file.
                    var bytedata = ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(ResponseResult);

                    // The name carries the current time in 12-hour hh form, so 14:05:09 appears as
                    // 02_05_09; the file is sent as application/vnd.ms-excel.
                    return File(bytedata, "application/vnd.ms-excel", "ExaminationCounsellingALLDATA-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                }
                else
                {
                    TempData["InfoMessage"] = "No Record Found";
                }
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message); // Serilog logging
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // The no-record path and the error path both end here, refilling the dropdowns before
            // the page is redisplayed.
            await LoadDropDowns();
            return Page();
        }

        /// <summary>
        /// Calterio export. The checks run in this order: examination type, then round group or
        /// code for the field type, then round for the other types, then round or round-group
        /// locations.
        /// </summary>
        public async Task<IActionResult> OnPostExportCalterio()
        {
            try
            {

                // The examination type is required; without it the page comes back with a
                // validation message.
                if (ddlExaminationtypeId <= 0)
                {
                    TempData["ValidationMessage"] = "Select Examination Type";
                    await LoadDropDowns();
                    return Page();
                }

                // For the field type, a round group or an employee code can stand in for a round.
                if (ddlExaminationtypeId == (int)MainType.field)
                {
                    if (ddlRoundGroupId <= 0 && string.IsNullOrWhiteSpace(Code))
                    {
                        TempData["ValidationMessage"] = "Select Round Group or Code";
                        await LoadDropDowns();
                        return Page();
                    }
                }
                // A non-field type without a round gets a JSON response instead of the page,
                // unlike the other checks in this handler.
                if (ddlRoundId <= 0 && ddlExaminationtypeId != (int)MainType.field)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round"));
                }

                // The previous check has already returned for non-field types without a round, so
                // this one can only fire for the field type when it has neither a round nor
                // round-group-wise locations.
                if (ddlRoundId <= 0 && RoundGroupWiseLocationId.Length == 0)
                {
                    TempData["ValidationMessage"] = "Select Round or Round Group Wise Location";
                    await LoadDropDowns();
                    return Page();
                }

                // Reached only after all four checks pass, so the search object is filled only for
                // requests that go on to query.
                GetExaminationAllData();

                // Empty or missing examination ids become "0". A value such as "150" passes
                // through as text into the BigInt @rFromLocationid and @rToLocationid parameters.
                string FromID = string.Empty;
                string ToID = string.Empty;
                if (Convert.ToString(FromExaminationID) != "" && FromExaminationID != null)
                {
                    FromID = FromExaminationID;
                }
                else
                {
                    FromID = "0";
                }
                if (Convert.ToString(ToExaminationID) != "" && ToExaminationID != null)
                {
                    ToID = ToExaminationID;

                }
                else
                {
                    ToID = "0";
                }
                // A from or to date equal to 1900-01-01 clears the Fromdate and Todate members,
                // which are the ones this procedure reads; the counselling export reads FromDate
                // and ToDate instead.
                if (FromDate == Convert.ToDateTime("1900-01-01"))
                {
                    ExaminationSearchObject.Fromdate = null;
                }

                if (ToDate == Convert.ToDateTime("1900-01-01"))
                {
                    ExaminationSearchObject.Todate = null;
                }
                // Sends the same filters as the counselling export plus the two id bounds; the
                // dates go through Fromdate and Todate in their default ToString form.
                var queryResult = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pExportCalterioExaminations_Export]", CommandType.StoredProcedure
                   , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                   , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationSearchObject.StoreLocationId.ToString())
                   , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExaminationSearchObject.LocationId.ToString())
                    , clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ExaminationSearchObject.MainTypeId.ToString())
                   , clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, ExaminationSearchObject.SetupGroupId.ToString())
                   , clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, ExaminationSearchObject.SetupId.ToString())
                   , clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExaminationSearchObject.SectorId.ToString())
                   , clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExaminationSearchObject.VerticalId.ToString())
                   , clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExaminationSearchObject.CompanyGroupId.ToString())

                    , clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExaminationSearchObject.CompanyId.ToString())
                   , clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeGroupId.ToString())
                   , clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeId.ToString())
                   , clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeSubTypeId.ToString())
                   , clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ExaminationSearchObject.Fromdate.ToString())
                     , clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime, ExaminationSearchObject.Todate.ToString())
                      , clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ExaminationSearchObject.EmployeeCode.ToString())
                      , clConnObj.GetSqlParam("@rLocation", SqlDbType.NVarChar, ExaminationSearchObject.Location.ToString())
                      , clConnObj.GetSqlParam("@rFromLocationid", SqlDbType.BigInt, FromID)
                       , clConnObj.GetSqlParam("@rToLocationid", SqlDbType.BigInt, ToID)
                       );

                var ResponseResult = queryResult;
                // Applies the same empty-result rule as the counselling export.
                if (!LordeFen.Core.Common.Common.CheckNullOrEmptyString(ResponseResult))
                {
                    //AuditHelper
                    if (SecuritySession.UserProfile.UserId != 0)
                    {
                        // The audit check here is a non-zero user id, whereas the counselling
                        // export requires a positive one.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId
                       , (int)AuditStatus.ExportExamination, "Export Calterio"
                       , 0, "", (int)AuditSubModuleType.Examination, (int)AuditModuleType.WPMFieldExamination
                       );

                    }


                    var bytedata = ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(ResponseResult);

                    // The file name prefix ExaminationALLDATA is shared with the direct download
                    // handler.
                    return File(bytedata, "application/vnd.ms-excel", "ExaminationALLDATA-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                }
                else
                {
                    
                    TempData["InfoMessage"] = "No Record Found";
                    
                }
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message); // Serilog logging
                TempData["ErrorMessage"] = "Error on loading data";
            }
            await LoadDropDowns();
            return Page();
        }

        /// <summary>
        /// Exports the missing-employee list. It does not require an examination type but does
        /// require a single location, writes no audit entry and sends no date parameters to its
        /// procedure.
        /// </summary>
        public async Task<IActionResult> OnPostExportEmployee()
        {
            try
            {
                if (ddlExaminationtypeId == (int)MainType.field)
                {
                    if (ddlRoundGroupId < 1 && string.IsNullOrWhiteSpace(Code))
                    {
                        TempData["ValidationMessage"] = "Select Round Group or Code";
                        await LoadDropDowns();
                        return Page();
                    }
                }
                if (ddlRoundId <= 0 && ddlExaminationtypeId != (int)MainType.field)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round"));
                }

                // ddlLocationId must be at least 1; GetExaminationAllData then also appends it to
                // the Location list.
                if (ddlLocationId < 1)
                {
                    TempData["ValidationMessage"] = "Please Select Location Or Sub Business";
                    await LoadDropDowns();
                    return Page();
                }

                // Runs only after the round-group, round and location checks pass.
                GetExaminationAllData();

                // Fetch query result from the database
                var queryResult = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pExportCalterioMissingExaminations_Export]"
                    , CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationSearchObject.StoreLocationId.ToString())
                    , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExaminationSearchObject.LocationId.ToString())
                    , clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ExaminationSearchObject.MainTypeId.ToString())
                    , clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, ExaminationSearchObject.SetupGroupId.ToString())
                    , clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, ExaminationSearchObject.SetupId.ToString())
                    , clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExaminationSearchObject.SectorId.ToString())
                    , clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExaminationSearchObject.VerticalId.ToString())
                    , clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExaminationSearchObject.CompanyGroupId.ToString())
                    , clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExaminationSearchObject.CompanyId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeGroupId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeTypeId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExaminationSearchObject.EmployeeSubTypeId.ToString())
                    , clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ExaminationSearchObject.EmployeeCode.ToString())
                    , clConnObj.GetSqlParam("@rLocation", SqlDbType.NVarChar, ExaminationSearchObject.Location.ToString())
                    );

                var ResponseResult = queryResult;
                if (!LordeFen.Core.Common.Common.CheckNullOrEmptyString(ResponseResult))
                {
                    // A conversion failure is caught here, logged and noted in TempData, and
                    // control falls through to the dropdown reload at the end, as with the outer
                    // catch.
                    try
                    {
                        var bytedata = ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(ResponseResult);
                        return File(bytedata, "application/vnd.ms-excel", "MissingEmployee-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                    }

                    catch (Exception ex)
                    {
                        Log.Error(ex, ex.Message); // Serilog logging
                        TempData["ErrorMessage"] = "Error on loading data";
                    }
                }
                else
                {
                    
                    // The message appears on the page redisplayed after the dropdown reload below.
                    TempData["InfoMessage"] = "No Record Found";
                    
                }
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message); // Serilog logging
                TempData["ErrorMessage"] = "Error on loading data";
            }
            await LoadDropDowns();
            return Page();
        }


        /// <summary>
        /// Direct download for callers that expect JSON on failure. It checks the examination type,
        /// the round group or code for the field type, and the round for the other types. It reads
        /// the export text through the examination data object rather than calling a procedure from
        /// this page, and returns either the .xls file or a Response with false and a message.
        /// </summary>
        public async Task<IActionResult> OnPostExportDownload()
        {
            // Stays empty only on the file path; every path that reaches the JSON at the end
            // assigns it.
            string ErrorMessage = "";
            try
            {
                if (ddlExaminationtypeId <= 0)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Examination Type"));
                }


                if (ddlExaminationtypeId == (int)MainType.field)
                {

                    if (ddlRoundGroupId <= 0 && string.IsNullOrWhiteSpace(Code))
                    {
                        return new JsonResult(new Response<bool, string>(false, "Select Round Group or Code"));
                    }
                }
                if (ddlRoundId <= 0 && ddlExaminationtypeId != (int)MainType.field)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round"));
                }
                GetExaminationAllData();
                string data = string.Empty;
                // The whole search object is passed, so the filters set by GetExaminationAllData
                // decide what the data object returns.
                data = await _ExaminationDB.GetExaminationAllDataExport(ExaminationSearchObject);
                if (!LordeFen.Core.Common.Common.CheckNullOrEmptyString(data))
                {
                    //AuditHelper
                    if (SecuritySession.UserProfile.UserId > 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId
                        , (int)AuditStatus.ExportExamination, "Export"
                        , 0, "", (int)AuditSubModuleType.Examination, (int)AuditModuleType.WPMFieldExamination
                        );
                    }

                    var bytedata = ExportToExcelCommon.GetByteData_FromDataSet_ForExportFromString(data);
                    return File(bytedata, "application/vnd.ms-excel", "ExaminationALLDATA-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                }
                else
                {
                    ErrorMessage = "No Record Found";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message); // Serilog logging
                ErrorMessage = "Error on loading data";
            }
            // The success flag is false on this path, because a successful export has already
            // returned the file.
            Response<bool, string> hx = new Response<bool, string>(false, ErrorMessage);
            return new JsonResult(hx);
        }


        /// <summary>
        /// Starts a background Excel export and answers at once with JSON. Only the two background
        /// handlers in this file set StatusId on the search object.
        /// </summary>
        public async Task<JsonResult> OnPostExportToExcel([FromBody] object str)
        {
            string ErrorMessage = "";
            try
            {
                if (ddlExaminationtypeId <= 0)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Examination Type"));
                }


                if (ddlExaminationtypeId == (int)MainType.field)
                {

                    if (ddlRoundGroupId <= 0 && string.IsNullOrWhiteSpace(Code))
                    {
                        return new JsonResult(new Response<bool, string>(false, "Select Round Group or Code"));
                    }
                }
                if (ddlRoundId <= 0 && ddlExaminationtypeId != (int)MainType.field)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round"));
                }

                // StatusId is set before GetExaminationAllData, which does not assign it, so the
                // value survives into the search object.
                if (ddlStatusId > 0)
                {
                    ExaminationSearchObject.StatusId = ddlStatusId;
                }
                else { ExaminationSearchObject.StatusId = 0; }

                GetExaminationAllData();
                // A new controller is built for each request from this page's connection string,
                // settings, hub context, configuration and context objects.
                CommonExportController objCont = new CommonExportController(strConnectionString, appSetting, hubContext, configuration, Context);
                // The label "Export" names this job; the Calterio variant passes the same kind of
                // search object under "Export Calterio".
                var result = objCont.InitiateExcelExportAsync(ExaminationSearchObject, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.CurrentScreenId, "Export");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message); // Serilog logging
                ErrorMessage = "Error on loading data";
            }

            // The flag is true exactly when no exception reached the catch; the result of
            // InitiateExcelExportAsync is not inspected, so the flag says nothing about how the
            // started export ends.
            Response<bool, string> hx = new Response<bool, string>(ErrorMessage == "" ? true : false, ErrorMessage);
            return new JsonResult(hx);
        }


        /// <summary>
        /// Background version of the Calterio export. Unlike the direct version, it does not
        /// require round-group locations when no round is chosen.
        /// </summary>
        public async Task<JsonResult> OnPostCalterioExport([FromBody] object str)
        {
            // Stays empty on success; the catch sets it, and the final Response turns it into a
            // false flag.
            string ErrorMessage = "";
            try
            {
                if (ddlExaminationtypeId <= 0)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Examination Type"));
                }


                if (ddlExaminationtypeId == (int)MainType.field)
                {

                    if (ddlRoundGroupId <= 0 && string.IsNullOrWhiteSpace(Code))
                    {
                        return new JsonResult(new Response<bool, string>(false, "Select Round Group or Code"));
                    }
                }
                if (ddlRoundId < 1 && ddlExaminationtypeId != (int)MainType.field)
                {
                    return new JsonResult(new Response<bool, string>(false, "Select Round"));
                }

                GetExaminationAllData();

                // Here the examination ids travel inside the search object, with empty values
                // becoming "0", rather than as separate procedure parameters as in the direct
                // Calterio export.
                if (Convert.ToString(FromExaminationID) != "" && FromExaminationID != null)
                {
                    ExaminationSearchObject.FromExaminationID = FromExaminationID;

                }
                else
                {
                    ExaminationSearchObject.FromExaminationID = "0";
                }
                if (Convert.ToString(ToExaminationID) != "" && ToExaminationID != null)
                {
                    ExaminationSearchObject.ToExaminationID = ToExaminationID;

                }
                else
                {
                    ExaminationSearchObject.ToExaminationID = "0";
                }
                // Dates equal to 1900-01-01 clear Fromdate and Todate, just as the direct Calterio
                // export does.
                if (FromDate == Convert.ToDateTime("1900-01-01"))
                {
                    ExaminationSearchObject.Fromdate = null;
                }

                if (ToDate == Convert.ToDateTime("1900-01-01"))
                {
                    ExaminationSearchObject.Todate = null;
                }

                // StatusId is set after GetExaminationAllData here, while the general background
                // export sets it before; both orders give the same value, because that method
                // leaves StatusId alone.
                if (ddlStatusId > 0)
                {
                    ExaminationSearchObject.StatusId = ddlStatusId;
                }
                else { ExaminationSearchObject.StatusId = 0; }

                // Built the same way as in the general background export; only the job label
                // passed below differs.
                CommonExportController objCont = new CommonExportController(strConnectionString, appSetting, hubContext, configuration, Context);
                // The label "Export Calterio" is what separates this job from the general
                // background export.
                var result = objCont.InitiateExcelExportAsync(ExaminationSearchObject, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.CurrentScreenId, "Export Calterio");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message); // Serilog logging
                ErrorMessage = "Error on loading data";
            }
            // Follows the same success rule as the general background export: true only when the
            // catch was not reached.
            Response<bool, string> hx = new Response<bool, string>(ErrorMessage == "" ? true : false, ErrorMessage);
            return new JsonResult(hx);
        }


    }
}
