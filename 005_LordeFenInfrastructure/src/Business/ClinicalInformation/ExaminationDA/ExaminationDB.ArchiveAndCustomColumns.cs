/*
 * Runs stored procedures through the shared clConnObj connection helper to read and update
 * examination data. It covers the vitals list, archived OPD history searches (a plain one and a
 * paged one with column mapping), blank-tab custom column saves and deletes, custom column
 * updates, a day-range count, an age-wise employee list, a periodic freeze log, and general
 * template parameter lists and ranges. Each method copies fields from its argument into SQL
 * parameters, mostly as text, and awaits the call. Any exception is logged with Serilog rather
 * than rethrown, so callers get a default instead: an empty DataSet, null, 0, or a status tuple.
 * The list methods return null both when no rows come back and after a failure, so callers must
 * check for null rather than for an empty list.
 */
using LazyCache;
using Microsoft.Extensions.Options;
using Microsoft.VisualBasic.FileIO;
using Microsoft.Win32;
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Business.ClinicalInformationBE;
using static LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        //Get Vitals
        public async Task<DataSet> GetVitalsAll()
        {
            // The procedure takes no parameters, so the result is the same for every caller and
            // organisation.
            string sQLCommand = "[sExamination].[pGetExaminationVitalsAll]";
            // Starts as an empty DataSet so a failed call returns zero tables instead of null.
            DataSet oVitalsList = new DataSet();
            try
            {
                // If this throws, oVitalsList keeps the empty DataSet created above.
                oVitalsList = await clConnObj.getDataSetAsync(sQLCommand, CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers cannot tell a failure from a
                // procedure that returned no tables.
                Serilog.Log.Error(ex, ex.Message);
            }
            return oVitalsList;
        }
        /// <summary>
        /// Runs the archived OPD history search with 25 filter parameters, one for each search
        /// field. It returns the mapped rows, or null when there are none or the call failed.
        /// </summary>
        public async Task<List<Examination>> GetOPDSearchHistoryArchiveList(Examination examinationSearchObject)
        {
            // Starts empty so the Count check below still works when the query throws before the
            // assignment.
            List<Examination> ExaminationListObject = new List<Examination>();
            // The name has no brackets, unlike some others in this class; both forms resolve to
            // the same schema-qualified procedure.
            string sSQLCommandText = "sExamination.pOpdHistoryArchiveList";
            try
            {
                // Numeric ids are turned into text with ToString and sent with their SQL type, so
                // the helper must parse them back. The two date filters are formatted as
                // year/month/day, which drops the time of day, so a ToDate late in the evening is
                // sent as that day's midnight. In a custom .NET format string, "/" is replaced by
                // the current culture's date separator, so the text depends on the thread's
                // culture.
                IEnumerable<Examination> result = await clConnObj.ExecuteSQLAsync<Examination>(sSQLCommandText, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                    clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                    clConnObj.GetSqlParam("@rDoctor", System.Data.SqlDbType.NVarChar, examinationSearchObject.DoctorName),
                    clConnObj.GetSqlParam("@rDesignationId", System.Data.SqlDbType.Int, examinationSearchObject.DesignationId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", System.Data.SqlDbType.Int, examinationSearchObject.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, examinationSearchObject.FromDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, examinationSearchObject.ToDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCaseCauseId", System.Data.SqlDbType.Int, examinationSearchObject.CauseId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, examinationSearchObject.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, examinationSearchObject.DepartmentGroupId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", System.Data.SqlDbType.Int, examinationSearchObject.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rJobTitleId", System.Data.SqlDbType.Int, examinationSearchObject.JobTitleId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, examinationSearchObject.EmployeeTypeId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", System.Data.SqlDbType.Int, examinationSearchObject.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rContractorId", System.Data.SqlDbType.Int, examinationSearchObject.ContractorId.ToString()),
                    clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, examinationSearchObject.GenderId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, examinationSearchObject.EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rOPDNo", System.Data.SqlDbType.NVarChar, examinationSearchObject.ExaminationNumber)
                 );
                // ToList materialises the rows before the method leaves the try block, so mapping
                // errors are caught here as well.
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {
                // Logged and swallowed; ExaminationListObject stays empty, so the method returns
                // null below.
                Serilog.Log.Error(ex, ex.Message);
            }
            // An empty result is turned into null, so an empty search and a failed search look the
            // same to the caller.
            if (ExaminationListObject.Count > 0)
                return ExaminationListObject;
            else
                return null;
        }

        /// <summary>
        /// Paged version of the archive search, driven by an OPDCustomSearch. Many filters here are
        /// strings sent as VarChar, whereas the plain search sends them as Int. The call also
        /// passes sort, page, global search, stock item and sub-location parameters. It returns
        /// null when the page has no rows or the call failed.
        /// </summary>
        public async Task<List<Examination>> GetOPDArchiveSearchHistoryCustomListWithPagination(OPDCustomSearch examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            // Separate procedure from the plain archive search; it takes paging and sorting
            // arguments that the plain one does not.
            string sSQLCommandText = "sExamination.pCustomOPDArchiveHistoryListGetWithPagination";
            try
            {
                // Mapping
                var mapper = new Dictionary<string, string>() {
                    {"ExaminationId","Id"},
                    {"StatusName","Status"},
                    {"DepartmentName","Department"},
                    {"EmployeeDesignation","Designation"},
                    {"OrganizationDepartment","Department"},
                    {"StoreLocationName","StoreLocation"},
                    {"RelationName","Relation"},
                    {"ProcessTypeId","ProcessId"},
                    {"OtherGenderId","GenderId"}
                };
                // The name pairs are registered with clConnObj for Examination before
                // ExecuteSQLAsync runs, so they are in place when rows are mapped. Two keys share
                // the value "Department", and both StatusName and ProcessTypeId entries depend on
                // these pairs being present. Any renamed column in the procedure's output needs a
                // matching entry here.
                clConnObj.customMapper<Examination>(mapper);
                // For the string filters, a null or empty value is sent as an empty string rather
                // than null. For example, a DepartmentId of null becomes "". Calling ToString on a
                // value that is already a string returns it unchanged. Fields that stay numeric
                // (SetupId, StatusId, GenderId, EmployeeId and so on) are still sent as Int or
                // BigInt text. IsAscendingOrder becomes "1" or "0" for the Bit parameter.
                // PageNumber and PageSize are passed through unchecked, so the procedure decides
                // what zero or negative values mean.
                IEnumerable<Examination> result = await clConnObj.ExecuteSQLAsync<Examination>(sSQLCommandText, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.DepartmentId) ? examinationSearchObject.DepartmentId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                    clConnObj.GetSqlParam("@rName", System.Data.SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                    clConnObj.GetSqlParam("@rDoctor", System.Data.SqlDbType.NVarChar, examinationSearchObject.DoctorName),
                    clConnObj.GetSqlParam("@rDesignationId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.DesignationId) ? examinationSearchObject.DesignationId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", System.Data.SqlDbType.Int, examinationSearchObject.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, examinationSearchObject.FromDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, examinationSearchObject.ToDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCaseCauseId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.CauseId) ? examinationSearchObject.CauseId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rBusinessId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.BusinessId) ? examinationSearchObject.BusinessId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rSubBusinessId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.SubBusinessId) ? examinationSearchObject.SubBusinessId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.CompanyGroupId) ? examinationSearchObject.CompanyGroupId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.FunctionId) ? examinationSearchObject.FunctionId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.DepartmentGroupId) ? examinationSearchObject.DepartmentGroupId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rGradeId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.GradeId) ? examinationSearchObject.GradeId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rJobTitleId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.JobTitleId) ? examinationSearchObject.JobTitleId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.EmployeeTypeId) ? examinationSearchObject.EmployeeTypeId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rCompanyId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.CompanyId) ? examinationSearchObject.CompanyId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rContractorId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.ContractorId) ? examinationSearchObject.ContractorId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rNationalId", System.Data.SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.NationalId) ? examinationSearchObject.NationalId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, examinationSearchObject.GenderId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, examinationSearchObject.EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rOPDNo", System.Data.SqlDbType.NVarChar, examinationSearchObject.ExaminationNumber),
                    clConnObj.GetSqlParam("@SortColumnName", System.Data.SqlDbType.NVarChar, examinationSearchObject.SortColumnName),
                    clConnObj.GetSqlParam("@IsAscendingOrder", System.Data.SqlDbType.Bit, examinationSearchObject.IsAscendingOrder ? "1" : "0"),
                    clConnObj.GetSqlParam("@PageNumber", System.Data.SqlDbType.Int, examinationSearchObject.PageNumber.ToString()),
                    clConnObj.GetSqlParam("@PageSize", System.Data.SqlDbType.Int, examinationSearchObject.PageSize.ToString()),
                    clConnObj.GetSqlParam("@GlobalSearch", System.Data.SqlDbType.NVarChar, examinationSearchObject.GlobalSearch),
                    clConnObj.GetSqlParam("@StockItemCode", System.Data.SqlDbType.NVarChar, examinationSearchObject.StockItemCode),
                    clConnObj.GetSqlParam("@StockItemName", System.Data.SqlDbType.NVarChar, examinationSearchObject.StockItemName),
                    clConnObj.GetSqlParam("@rSublocationIds", System.Data.SqlDbType.NVarChar, examinationSearchObject.SublocationIds)
                 );
                // The list holds only the requested page, not the total result set.
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the list stays empty and the method returns null.
                Serilog.Log.Error(ex, ex.Message);
            }
            // As in the plain search, null means either no rows on this page or a failed query.
            if (ExaminationListObject.Count > 0)
                return ExaminationListObject;
            else
                return null;
        }

        /// <summary>
        /// Adds or updates one blank-tab custom column for an organisation and returns the
        /// procedure's integer status with a message for display. The id parameter tells the
        /// procedure which row to work on; how it chooses between add and update is decided in SQL.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateAddBlankTabValue(OPDBlankTab OPDCustomSearch)
        {
            // Stays 0 if the call throws before the scalar is read, so a failure is reported as
            // status 0.
            int statusCode = 0;
            IAppCache cache = new CachingService();
            string statusMsg;
            try
            {
                // The procedure answers with a single scalar status. IsObsolete and the numeric
                // ids are sent as text with their SQL types.
                string scalar = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBlankTabAddUpdate]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, OPDCustomSearch.OPDCustomColumnsBlankID.ToString()),
                    clConnObj.GetSqlParam("@rColumnName", System.Data.SqlDbType.VarChar, OPDCustomSearch.ColumnName),
                    clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, OPDCustomSearch.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OPDCustomSearch.OrgId.ToString())
                 );
                // Convert.ToInt32 on a null string returns 0, which falls through to "Error in
                // Saving". Non-numeric text throws and reaches the catch block.
                statusCode = Convert.ToInt32(scalar);
                // Any positive value counts as success; it is passed back unchanged as the first
                // tuple item.
                if (statusCode > 0)
                {
                    statusMsg = "Success";
                }
                else if (statusCode == -101)
                {
                    statusMsg = "No record found!!!";
                }
                else if (statusCode == -102)
                {
                    statusMsg = "Code already exist";
                }
                else if (statusCode == -103)
                {
                    statusMsg = "Name already exist";
                }
                else
                {
                    statusMsg = "Error in Saving";
                }
            }
            catch (Exception ex)
            {
                // On an exception the message is replaced with this text, and the code keeps
                // whatever value it had, normally 0.
                statusMsg = "Something went wrong, Please contact to administrator";
                Serilog.Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, statusMsg);
        }

        /// <summary>
        /// Deletes a blank-tab value by id for an organisation. It returns a status code and a
        /// message in the same style as CreateorUpdateAddBlankTabValue, but knows only the -101
        /// refusal.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteAddBlankTabValue(int OPDCustomColumnsBlankID, string OrgId)
        {
            // Defaults to 0, which the caller sees when the call or the OrgId conversion fails.
            int statusCode = 0;
            // This cache instance is used only for the entry removal after the delete.
            IAppCache cache = new CachingService();
            string statusMsg;
            try
            {
                // Unlike the other calls in this class, these parameters are passed as ints rather
                // than text. Convert.ToInt32 on a null OrgId yields 0, while non-numeric text
                // throws FormatException before the procedure runs, so the catch block reports
                // failure with status 0.
                string scalar = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pAddBlankTabValueDelete]", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, OPDCustomColumnsBlankID),
                           clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, Convert.ToInt32(OrgId))
                 );
                statusCode = Convert.ToInt32(scalar);
                // A positive value is success; -101 gets its own message, and every other value is
                // reported as a delete error.
                if (statusCode > 0)
                {
                    statusMsg = "Success";
                }
                else if (statusCode == -101)
                {
                    statusMsg = "No record found!!!";
                }
                else
                {
                    statusMsg = "Error in Deleting";
                }
                // Runs after any status, success or not. The key is built from the session user's
                // OrgId, not the OrgId argument. If the session or its profile is null, the
                // exception lands in the catch block, and the status code already read stays in
                // the tuple while the message switches to the failure text.
                cache.Remove(SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_GetHiraSubClassificationList");
            }
            catch (Exception ex)
            {
                // This failure message differs in wording from the one in the add/update method,
                // so callers comparing message text must allow for both.
                statusMsg = "Request failure, please contact to system administrator.";
                Serilog.Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, statusMsg);
        }

        /// <summary>
        /// Saves the user's chosen custom column names for the examination list. It returns the
        /// DataSet the procedure produces, or an empty DataSet on failure.
        /// </summary>
        public async Task<DataSet> UpdateExaminationCustomColumns(Examination ExamData)
        {
            DataSet ds = new DataSet();
            string sQLCommand = string.Empty;
            sQLCommand = "[sExamination].[pUpdateExaminationCustomColumn]";
            try
            {
                // Uses the long-running dataset call with the configured LongCommandTimeOut
                // instead of the default timeout. If ColumnName is null, the ToString call throws
                // NullReferenceException before the query is sent; that is caught below and an
                // empty DataSet is returned.
                ds = await clConnObj.getLongDataSetAsync(sQLCommand, CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ExamData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, ExamData.UserId.ToString()),
                        clConnObj.GetSqlParam("@rColumnNames", System.Data.SqlDbType.NVarChar, ExamData.ColumnName.ToString())
                  );
            }
            catch (Exception ex)
            {
                // Logged and swallowed; ds keeps the empty DataSet, so callers must check the
                // table count.
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Same pattern as UpdateExaminationCustomColumns, but for the MIS procedure. It sends
        /// column ids instead of column names.
        /// </summary>
        public async Task<DataSet> UpdateMISExaminationCustomColumns(Examination ExamData)
        {
            DataSet ds = new DataSet();
            string sQLCommand = string.Empty;
            sQLCommand = "[sExamination].[pUpdateMISExaminationCustomColumn]";
            try
            {
                // Uses the same long timeout. A null ColumnIds fails in ToString and ends up as an
                // empty DataSet through the catch block.
                ds = await clConnObj.getLongDataSetAsync(sQLCommand, CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ExamData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, ExamData.UserId.ToString()),
                        clConnObj.GetSqlParam("@rColumnIds", System.Data.SqlDbType.NVarChar, ExamData.ColumnIds.ToString())
                  );
            }
            catch (Exception ex)
            {
                // Failure leaves ds as the empty DataSet created at the start.
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Asks the procedure for a single count about the participant, source type and day range
        /// given in the popup alert data. It returns that scalar as a long.
        /// </summary>
        public async Task<long> GetDayRangeForNoOfOPDCount(PopupAlert PopupAlertData)
        {
            // 0 is both the default and the value after any failure, so callers cannot tell a true
            // zero from an error.
            long StatusCode = 0;
            string sSQLCommandText = "[sExamination].[pGetDayRangeForNoOfOPDCount]";
            try
            {
                // ParticipantSourceId is sent as BigInt while DayRange is sent as Int.
                string scalar = await clConnObj.ExecuteSQLScalarAsync(sSQLCommandText, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParticipantSourceId", System.Data.SqlDbType.BigInt, PopupAlertData.ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", System.Data.SqlDbType.Int, PopupAlertData.ParticipantSourceTypeId.ToString()),
                     clConnObj.GetSqlParam("@rDayRange", System.Data.SqlDbType.Int, PopupAlertData.DayRange.ToString())
                 );
                // Convert.ToInt64 on a null scalar returns 0; non-numeric text throws and is
                // caught, which also leaves 0.
                StatusCode = Convert.ToInt64(scalar);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }


        /// <summary>
        /// Loads a paged list of employees filtered by location, age range and birth month. It
        /// returns null when the page is empty or the call failed.
        /// </summary>
        public async Task<List<Examination>> GetEmployeeAgeWiseList(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string sSQLCommandText = "sExamination.pLoadEmployeeAgeWiseListGet";
            try
            {
                // FromAge, ToAge and BirthMonth are passed through as given; any range checking,
                // such as a FromAge above ToAge or a month outside 1 to 12, is left to the
                // procedure. Sorting and paging follow the same convention as the custom archive
                // search, with IsAscendingOrder sent as "1" or "0".
                IEnumerable<Examination> result = await clConnObj.ExecuteSQLAsync<Examination>(sSQLCommandText, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, examinationSearchObject.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rFromAge", System.Data.SqlDbType.Int, examinationSearchObject.FromAge.ToString()),
                    clConnObj.GetSqlParam("@rToAge", System.Data.SqlDbType.Int, examinationSearchObject.ToAge.ToString()),
                    clConnObj.GetSqlParam("@rBirthMonth", System.Data.SqlDbType.Int, examinationSearchObject.BirthMonth.ToString()),
                    clConnObj.GetSqlParam("@SortColumnName", System.Data.SqlDbType.NVarChar, examinationSearchObject.SortColumnName),
                    clConnObj.GetSqlParam("@IsAscendingOrder", System.Data.SqlDbType.Bit, examinationSearchObject.IsAscendingOrder ? "1" : "0"),
                    clConnObj.GetSqlParam("@PageNumber", System.Data.SqlDbType.Int, examinationSearchObject.PageNumber.ToString()),
                    clConnObj.GetSqlParam("@PageSize", System.Data.SqlDbType.Int, examinationSearchObject.PageSize.ToString()),
                    clConnObj.GetSqlParam("@GlobalSearch", System.Data.SqlDbType.NVarChar, examinationSearchObject.GlobalSearch)
                 );
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the empty list makes the method return null.
                Serilog.Log.Error(ex, ex.Message);
            }
            if (ExaminationListObject.Count > 0)
                return ExaminationListObject;
            else
                return null;
        }

        /// <summary>
        /// Reads the freeze log for periodic examinations of one participant under a setup.
        /// </summary>
        public async Task<List<Examination>> GetPeriodicExaminationFreezeAllDataListLog(Examination examinationSearchObject)
        {
            List<Examination> ExaminationListObject = new List<Examination>();
            string sSQLCommandText = "[sExamination].[pPeriodicExaminationFreezeAllDataListGetLog]";
            try
            {
                // The @rEmployeeId parameter is filled from ParticipantSourceId, not EmployeeId,
                // and is sent as NVarChar text. The user id comes from the current session, not
                // from the search object, so this method needs a live session; a missing session
                // throws and is logged, and the method then returns null.
                IEnumerable<Examination> result = await clConnObj.ExecuteSQLAsync<Examination>(sSQLCommandText, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.NVarChar, examinationSearchObject.ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.NVarChar, SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                 );
                ExaminationListObject = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Checks emptiness the other way round from the other list methods, but behaves the
            // same: null when no rows or after a failure.
            if (ExaminationListObject.Count <= 0)
                return null;
            else
                return ExaminationListObject;
        }
        /// <summary>
        /// Returns the list-type options for one general template parameter, selected by
        /// organisation, parameter id and template id. It returns null when the procedure returns
        /// no rows or fails.
        /// </summary>
        public async Task<List<GeneralTemplateParameterList>> GetGeneralTemTemplateParameterTypeList(int OrgId, int GeneraltemplateParameterId, int GeneralTemplateId)
        {
            List<GeneralTemplateParameterList> result = new List<GeneralTemplateParameterList>();
            string sSQLCommandText = "sExamination.pGeneralTemplateParameterListTypeListGet";
            try
            {
                // The three ids are sent as Int text. A value of 0 is passed through unchanged,
                // and whether it matches anything is up to the procedure.
                IEnumerable<GeneralTemplateParameterList> ret = await clConnObj.ExecuteSQLAsync<GeneralTemplateParameterList>(sSQLCommandText, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()),
                clConnObj.GetSqlParam("@rGeneraltemplateParameterId", System.Data.SqlDbType.Int, GeneraltemplateParameterId.ToString()),
                clConnObj.GetSqlParam("@rGeneralTemplateId", System.Data.SqlDbType.Int, GeneralTemplateId.ToString())
              );
                result = ret.ToList();
            }
            catch (Exception e)
            {
                // Logged and swallowed; result stays empty, so null is returned below.
                Serilog.Log.Error(e, e.Message);
            }
            // An empty list is never returned; callers get either at least one item or null.
            if (result.Count > 0)
            {
                return result;
            }
            return null;
        }
        /// <summary>
        /// Range counterpart of GetGeneralTemTemplateParameterTypeList. It takes the same three ids
        /// but calls the range procedure and maps rows to GeneralTemplateParameterRange.
        /// </summary>
        public async Task<List<GeneralTemplateParameterRange>> GetGeneralTemTemplateParameterTypeRange(int OrgId, int GeneraltemplateParameterId, int GeneralTemplateId)
        {
            List<GeneralTemplateParameterRange> result = new List<GeneralTemplateParameterRange>();
            string sSQLCommandText = "sExamination.pGeneralTemplateParameterListTypeRangeGet";
            try
            {
                // The parameters are identical to the list-type call, so the same ids return
                // either the list options or the range rows, depending on which method is used.
                IEnumerable<GeneralTemplateParameterRange> ret = await clConnObj.ExecuteSQLAsync<GeneralTemplateParameterRange>(sSQLCommandText, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()),
                clConnObj.GetSqlParam("@rGeneraltemplateParameterId", System.Data.SqlDbType.Int, GeneraltemplateParameterId.ToString()),
                clConnObj.GetSqlParam("@rGeneralTemplateId", System.Data.SqlDbType.Int, GeneralTemplateId.ToString())
              );
                result = ret.ToList();
            }
            catch (Exception e)
            {
                // Logged and swallowed, leaving result empty.
                Serilog.Log.Error(e, e.Message);
            }
            // As with the list-type method, no rows and a failure both come back as null.
            if (result.Count > 0)
            {
                return result;
            }
            return null;
        }

    }
}
