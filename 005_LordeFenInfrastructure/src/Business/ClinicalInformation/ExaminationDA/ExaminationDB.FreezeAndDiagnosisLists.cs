/*
 * Each method here runs one stored procedure in the sExamination schema and returns examination
 * rows to the caller. They share one shape: register a column-to-property mapping through
 * customMapper on the shared clConnObj field (the analytics count method skips this step), build
 * an SqlParameter array from the search object, run the procedure, and convert the result.
 * Numbers, flags and dates are turned into strings before they go to GetSqlParam. Failures are
 * caught and logged with Serilog rather than rethrown. Most list methods return null when there
 * are no rows or the query fails, while GetNewlyDiagnosedList returns a possibly empty list and
 * the DataSet method returns a possibly empty DataSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Core.Business.ClinicalInformationBE;
using System.Data;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        /// <summary>
        /// Returns one page of periodic examination freeze history rows, filtered, sorted and paged
        /// by the search object. The result is null both when the procedure returns no rows and
        /// when it throws, so callers must check for null before they read it.
        /// </summary>
        public async Task<List<LordeFen.Core.Business.ClinicalInformationBE.Examination>> GetPeriodicExaminationFreezeHistoryAllDataList(LordeFen.Core.Business.ClinicalInformationBE.Examination examinationSearchObject)
        {
            // Starts as an empty list, so if the query throws, the Count check below sees zero and
            // the method returns null instead of a partly built list.
            List<LordeFen.Core.Business.ClinicalInformationBE.Examination> ExaminationListObject = new List<LordeFen.Core.Business.ClinicalInformationBE.Examination>();
            // Two-part bracketed name of the procedure; it runs as CommandType.StoredProcedure,
            // not as inline SQL text.
            string LsSql = "[sExamination].[pPeriodicExaminationFreezeHistoryAllDataListGet]";

            try
            {
                // Apply custom mapping for this specific method
                var mappings = new Dictionary<string, string>
                {
                    { "EmployeeId", "ParticipantSourceId" },
                    { "EmployeeCode", "ParticipantCode" },
                    { "EmployeeName", "ParticipantName" },
                    { "OrganizationDepartmentId", "DepartmentId" },
                    { "OrganizationDepartment", "Department" },
                    { "EmployeeDesignationId", "DesignationId" },
                    { "EmployeeDesignation", "Designation" },
                    { "StatusName", "Status" },
                    { "ProcessTypeId", "ProcessId" },
                    { "LastExaminationDate", "Recommendation" }
                };

                //param
                clConnObj.customMapper<LordeFen.Core.Business.ClinicalInformationBE.Examination>(mappings);
                // Every value is passed as a string and GetSqlParam converts it to the stated
                // SqlDbType. DepartmentId goes out as NVarChar here, while the diagnosis methods
                // send it as Int. IsAscendingOrder becomes "1" or "0" for the Bit parameter. The
                // user id comes from SecuritySession, not from the search object, so this call
                // depends on a populated session profile.
                var getparam = new SqlParameter[]
                {
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.NVarChar, examinationSearchObject.DepartmentId.ToString()),
                   clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                   clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                   clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                   clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, examinationSearchObject.DesignationId.ToString()),
                   clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, examinationSearchObject.LocationId.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, examinationSearchObject.SetupGroupId.ToString()),
                   clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, examinationSearchObject.SectorId.ToString()),
                   clConnObj.GetSqlParam("@rVerticalId", SqlDbType.BigInt, examinationSearchObject.VerticalId.ToString()),
                   clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, examinationSearchObject.TargetGroupId.ToString()),
                   clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, examinationSearchObject.SortColumnName),
                   clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, examinationSearchObject.IsAscendingOrder ? "1" : "0"),
                   clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, examinationSearchObject.PageNumber.ToString()),
                   clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, examinationSearchObject.PageSize.ToString()),
                   clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, examinationSearchObject.GlobalSearch),
                   clConnObj.GetSqlParam("@FromValue", SqlDbType.NVarChar, examinationSearchObject.fromvalue),
                   clConnObj.GetSqlParam("@ToValue", SqlDbType.NVarChar, examinationSearchObject.tovalue),
                   clConnObj.GetSqlParam("@rUserId", SqlDbType.NVarChar, SecuritySession.UserProfile.UserId.ToString()),
                  
                };
                // Runs the procedure and maps each row to an Examination, using the column names
                // registered just above. For example, an EmployeeCode column fills
                // ParticipantCode.
                var result = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.ClinicalInformationBE.Examination>(LsSql, CommandType.StoredProcedure, getparam);
                // Materialises the rows so the Count test below works on a concrete list.
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller cannot tell a failed query
                // from an empty result; both end as null.
                Log.Error(ex, ex.Message);
            }
            // An empty list is turned into null, which keeps "no rows" the same as the failure
            // path.
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            else
            {
                return null;
            }
        }  
        /// <summary>
        /// Runs the DataSet version of the freeze query with the same filter, sort and paging
        /// parameters as the history list, and returns the raw DataSet, which may hold one or more
        /// tables. It does not return null on failure, but an empty DataSet.
        /// </summary>
        public async Task<System.Data.DataSet> GetPeriodicExaminationFreezeAllDataset(LordeFen.Core.Business.ClinicalInformationBE.Examination examinationSearchObject)
        {
            // Created up front so that a failed query still returns an empty DataSet with no
            // tables rather than null.
            DataSet ExaminationListObject = new DataSet();
            string LsSql = "[sExamination].[pPeriodicExaminationFreezeAllDataDSGet]";

            try
            {

                // Apply custom mapping for this specific method
                var mappings = new Dictionary<string, string>
                {
                    { "EmployeeId", "ParticipantSourceId" },
                    { "EmployeeCode", "ParticipantCode" },
                    { "EmployeeName", "ParticipantName" },
                    { "OrganizationDepartmentId", "DepartmentId" },
                    { "OrganizationDepartment", "Department" },
                    { "EmployeeDesignationId", "DesignationId" },
                    { "EmployeeDesignation", "Designation" },
                    { "StatusName", "Status" },
                    { "ProcessTypeId", "ProcessId" },
                    { "LastExaminationDate", "Recommendation" }
                };

                //param
                clConnObj.customMapper<LordeFen.Core.Business.ClinicalInformationBE.Examination>(mappings);
                // This parameter list matches the one in
                // GetPeriodicExaminationFreezeHistoryAllDataList, with one exception: @rUserId is
                // read from examinationSearchObject.UserId, not from SecuritySession. The caller
                // must therefore set UserId on the search object.
                var getparam = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.NVarChar, examinationSearchObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                    clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                    clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, examinationSearchObject.DesignationId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, examinationSearchObject.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, examinationSearchObject.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, examinationSearchObject.SectorId.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.BigInt, examinationSearchObject.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, examinationSearchObject.TargetGroupId.ToString()),
                    clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, examinationSearchObject.SortColumnName),
                    clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, examinationSearchObject.IsAscendingOrder ? "1" : "0"),
                    clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, examinationSearchObject.PageNumber.ToString()),
                    clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, examinationSearchObject.PageSize.ToString()),
                    clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, examinationSearchObject.GlobalSearch),
                    clConnObj.GetSqlParam("@FromValue", SqlDbType.NVarChar, examinationSearchObject.fromvalue),
                    clConnObj.GetSqlParam("@ToValue", SqlDbType.NVarChar, examinationSearchObject.tovalue),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.NVarChar, examinationSearchObject.UserId.ToString()),

                };
                // getDataSetAsync replaces the empty DataSet only when it completes. If it throws,
                // the initial empty DataSet stays.
                ExaminationListObject = await clConnObj.getDataSetAsync(LsSql, CommandType.StoredProcedure, getparam);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The caller gets back either the procedure's DataSet or the empty one created above.
            return ExaminationListObject;


        }
        /// <summary>
        /// Fetches freeze analytics count rows for the filters given. It takes no paging, sort,
        /// search or range values, but adds a company filter.
        /// </summary>
        public async Task<List<LordeFen.Core.Business.ClinicalInformationBE.Examination>> GetPeriodicFreezeAnalyticsCountGet(LordeFen.Core.Business.ClinicalInformationBE.Examination examinationSearchObject)
        {
            // An empty start list makes a thrown query end in the null return below.
            List<LordeFen.Core.Business.ClinicalInformationBE.Examination> ExaminationListObject = new List<LordeFen.Core.Business.ClinicalInformationBE.Examination>();
            string LsSql = "[sExamination].[pPeriodicFreezeAnalyticsGet]";

            // Unlike the other methods here, this one registers no column mapping before running
            // its query.
            try
            {
                //param
                var getparam = new SqlParameter[]
                {
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.NVarChar, examinationSearchObject.Department),
                   clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                   clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                   clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                   clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, examinationSearchObject.DesignationId.ToString()),
                   clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                   clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                   clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, examinationSearchObject.SetupGroupId.ToString()),
                   clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, examinationSearchObject.SectorId.ToString()),
                   clConnObj.GetSqlParam("@rVerticalId", SqlDbType.BigInt, examinationSearchObject.VerticalId.ToString()),
                   clConnObj.GetSqlParam("@rCompanyId", SqlDbType.BigInt, examinationSearchObject.CompanyId.ToString()),
                   clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, examinationSearchObject.TargetGroupId.ToString()),
                   clConnObj.GetSqlParam("@rUserId", SqlDbType.NVarChar, SecuritySession.UserProfile.UserId.ToString())
                };
                // Returns whatever rows the procedure produces, mapped to Examination.
                var result = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.ClinicalInformationBE.Examination>(LsSql, CommandType.StoredProcedure, getparam);
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Zero rows, or a failure logged above, gives null.
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Returns diagnosis rows for update, filtered by the search object plus an optional value
        /// range. fv and tv are the range bounds as text. An empty string leaves that bound out.
        /// </summary>
        public async Task<List<LordeFen.Core.Business.ClinicalInformationBE.Examination>> GetDiagnosisUpdateList(LordeFen.Core.Business.ClinicalInformationBE.Examination examinationSearchObject, string fv, string tv)
        {
            List<LordeFen.Core.Business.ClinicalInformationBE.Examination> ExaminationListObject = new List<LordeFen.Core.Business.ClinicalInformationBE.Examination>();
            // The procedure name is written without brackets here; it works the same way, because
            // neither part needs quoting.
            string LsSql = "sExamination.pDiagnosisUpdateGet";

            // The mapping renames DiagnosisId to Id and rowid to CauseId, and expects the source
            // column IsNewDiabetic for the NewDiabatic property.
            try
            {
                // ExaminationId fills ParentExaminationId and StatusName fills Status, as in
                // GetNewlyDiagnosedList.
                var mappings = new Dictionary<string, string>
                {
                    { "DiagnosisId", "Id" },
                    { "OrganizationDepartmentId", "DepartmentId" },
                    { "DiagnosisRemark", "Diagnosis" },
                    { "RecommendationEnglish", "Recommendation" },
                    { "ExaminationId", "ParentExaminationId" },
                    { "StatusName", "Status" },
                    { "rowid", "CauseId" },
                    { "IsNewDiabetic", "NewDiabatic" },
                    { "IsNewHyperTension", "NewHyperTension" }
                };

                //param
                clConnObj.customMapper<LordeFen.Core.Business.ClinicalInformationBE.Examination>(mappings);
                // The dates go through DateTime ToString, so their text follows the current
                // culture before GetSqlParam parses it, whereas GetNewlyDiagnosedList uses
                // Common.ConvertDateToString. The Test value travels as @rDisplayRecord. When fv
                // or tv equals string.Empty, that array slot holds null instead of a parameter. A
                // null fv or tv passes the empty check, and ToString then throws; the catch logs
                // this and the method returns null.
                var getparam = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                    clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                    clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, examinationSearchObject.DesignationId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, examinationSearchObject.Fromdate.ToString()),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, examinationSearchObject.Todate.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, examinationSearchObject.TargetGroupId.ToString()),
                    clConnObj.GetSqlParam("@rDisplayRecord", SqlDbType.Int, examinationSearchObject.Test.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, examinationSearchObject.DepartmentGroupId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, examinationSearchObject.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, examinationSearchObject.CompanyId.ToString()),
                    fv != string.Empty ? clConnObj.GetSqlParam("@rFromValue", SqlDbType.Int, fv.ToString()) : null,
                    tv != string.Empty ? clConnObj.GetSqlParam("@rToValue", SqlDbType.Int, tv.ToString()) : null
                };
                // Runs with whichever range parameters were actually created above.
                var result = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.ClinicalInformationBE.Examination>(LsSql, CommandType.StoredProcedure, getparam);
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // As in the other list methods, zero rows or a caught exception leads to null.
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Returns newly diagnosed examination rows, which can also be narrowed by the NewDiabatic
        /// and NewHyperTension flags. Unlike its siblings, it returns an empty list rather than
        /// null when there are no rows or the query fails.
        /// </summary>
        public async Task<List<LordeFen.Core.Business.ClinicalInformationBE.Examination>> GetNewlyDiagnosedList(LordeFen.Core.Business.ClinicalInformationBE.Examination examinationSearchObject, string fv, string tv)
        {
            List<LordeFen.Core.Business.ClinicalInformationBE.Examination> ExaminationListObject = new List<LordeFen.Core.Business.ClinicalInformationBE.Examination>();
            // The mapping below expects the source column IsNewDiabatic, while
            // GetDiagnosisUpdateList maps IsNewDiabetic; both fill NewDiabatic. It also maps
            // TotalRecord to TotalCount, so the caller can read the full row count from the
            // returned rows.
            string LsSql = "sExamination.pNewlyDiagnosedGet";

            try
            {
                // Apply custom mapping for this specific method
                var mappings = new Dictionary<string, string>
                {
                    { "DiagnosisId", "Id" },
                    { "OrganizationDepartmentId", "DepartmentId" },
                    { "DiagnosisRemark", "Diagnosis" },
                    { "RecommendationEnglish", "Recommendation" },
                    { "ExaminationId", "ParentExaminationId" },
                    { "StatusName", "Status" },
                    { "rowid", "CauseId" },
                    { "TotalRecord", "TotalCount" },
                    { "IsNewDiabatic", "NewDiabatic" },
                    { "IsNewHyperTension", "NewHyperTension" }
                };

                //param
                clConnObj.customMapper<LordeFen.Core.Business.ClinicalInformationBE.Examination>(mappings);
                // Dates are formatted with Common.ConvertDateToString, not plain ToString. The
                // range parameters are always added, unlike in GetDiagnosisUpdateList: a null fv
                // or tv passes null as the value, and an empty string is passed as it is. The two
                // flags are sent as their ToString text for Bit parameters.
                var getparam = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                    clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                    clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, examinationSearchObject.DesignationId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, examinationSearchObject.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rFromdate", SqlDbType.DateTime, Common.ConvertDateToString(examinationSearchObject.Fromdate)),
                    clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime, Common.ConvertDateToString(examinationSearchObject.Todate)),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, examinationSearchObject.TargetGroupId.ToString()),
                    clConnObj.GetSqlParam("@rDisplayRecord", SqlDbType.Int, examinationSearchObject.Test),
                    clConnObj.GetSqlParam("@rFromValue", SqlDbType.Int, fv==null?null:fv.ToString()),
                    clConnObj.GetSqlParam("@rToValue", SqlDbType.Int, tv==null?null:tv.ToString()),
                    clConnObj.GetSqlParam("@rNewDiabatic", SqlDbType.Bit, examinationSearchObject.NewDiabatic.ToString()),
                    clConnObj.GetSqlParam("@rNewHyperTension", SqlDbType.Bit, examinationSearchObject.NewHyperTension.ToString())
                };
                // The mapped rows replace the empty starting list only when the call succeeds.
                var result = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.ClinicalInformationBE.Examination>(LsSql, CommandType.StoredProcedure, getparam);
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // There is no null conversion here, so a caller sees the same empty list for "no
            // matches" and for a logged failure.
            return ExaminationListObject;
        }
        /// <summary>
        /// Returns an examination history list for one main type, filtered by health indicator,
        /// tag, dates, location and company. The result is null when there are no rows or the query
        /// fails.
        /// </summary>
        public async Task<List<LordeFen.Core.Business.ClinicalInformationBE.Examination>> GetCommonExaminationHistoryList(Examination examinationSearchObject)
        {
            List<LordeFen.Core.Business.ClinicalInformationBE.Examination> ExaminationListObject = new List<LordeFen.Core.Business.ClinicalInformationBE.Examination>();
            string LsSql = "sExamination.pCommonExaminationHistoryListGet";

            try
            {
                // Maps ExaminationId to Id, so Id holds the examination key in these rows. Also
                // maps MobileNumber to MobileNo and DepartmentName to Department.
                var mappings = new Dictionary<string, string>
                {
                    { "ExaminationId", "Id" },
                    { "StatusName", "Status" },
                    { "DepartmentName", "Department" },
                    { "EmployeeDesignation", "Designation" },
                    { "ProcessTypeId", "ProcessId" },
                    { "MobileNumber", "MobileNo" },
                };

                //param
                clConnObj.customMapper<LordeFen.Core.Business.ClinicalInformationBE.Examination>(mappings);
                // The dates are formatted with DateTime ToString, as in GetDiagnosisUpdateList.
                // MainTypeId, HealthIndicatorId and Tag are the filters that set this query apart
                // from the other lists.
                var getparam = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                    clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                    clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, examinationSearchObject.DesignationId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFromdate", SqlDbType.DateTime, examinationSearchObject.Fromdate.ToString()),
                    clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime, examinationSearchObject.Todate.ToString()),
                    clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, examinationSearchObject.HealthIndicatorId.ToString()),
                    clConnObj.GetSqlParam("@rTag", SqlDbType.Int, examinationSearchObject.Tag.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, examinationSearchObject.CompanyId.ToString()),
                };
                // The rows are mapped to Examination with the names registered above.
                var result = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.ClinicalInformationBE.Examination>(LsSql, CommandType.StoredProcedure, getparam);
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // An empty result, or a failure logged in the catch, returns null.
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Looks up transfer round rows for one employee code within an org, setup and store
        /// location. It returns null when nothing matches.
        /// </summary>
        public async Task<List<Examination>> GetTransferEmployeeDataList(Examination examinationSearchObject)
        {
            List<LordeFen.Core.Business.ClinicalInformationBE.Examination> ExaminationListObject = new List<LordeFen.Core.Business.ClinicalInformationBE.Examination>();
            // Only four filters go to this procedure, far fewer than the other queries in this
            // class.
            string LsSql = "[sExamination].[pTransferEmployeeRoundGet]";

            try
            {
                // Apply custom mapping for this specific method
                var mappings = new Dictionary<string, string>
                {
                    { "ExaminationId", "Id" },
                    { "DepartmentName", "Department" }
                };

                //param
                clConnObj.customMapper<LordeFen.Core.Business.ClinicalInformationBE.Examination>(mappings);
                // @rCode is filled from EmployeeCode, not from ParticipantCode as in the other
                // methods. The caller must set EmployeeCode for the lookup to match.
                var getparam = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.EmployeeCode)

                };
                var result = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.ClinicalInformationBE.Examination>(LsSql, CommandType.StoredProcedure, getparam);
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Null signals either no transfer rows or a logged exception; callers must handle both
            // cases the same way.
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            else
            {
                return null;
            }
        }       

    }

}
