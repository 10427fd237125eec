/*
 * Loads OPD history lists from stored procedures and deletes an Ishihara chart record, all through
 * the shared clConnObj helper. The four list queries follow the same path: build a SqlParameter
 * array from the search object's filters (plus sort, page and global-search settings for the paged
 * ones), run the procedure, turn the rows into Examination objects, log any exception, and return
 * null when nothing came back. Three of them first register a column-to-property map for
 * Examination on clConnObj, so that registration has to come before ExecuteSQLAsync in each call.
 * The custom variants take OPDCustomSearch, whose text filters go as VarChar while the other
 * filters are read through the Examination type. The delete runs a scalar procedure and returns
 * its result as a number, or 0 when it is skipped or fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Serilog;
using Microsoft.AspNetCore.Http;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.Data.SqlClient;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        /// <summary>
        /// Runs the paged OPD history search with every filter from examinationSearchObject, plus
        /// the sort, page and global-search settings read through DataTableSearchModel. It returns
        /// the rows as a list, or null when the procedure gives no rows or the call throws, so
        /// callers must test for null rather than for an empty list. It is the only list query here
        /// that sends the two Vertigo filters, and unlike the other three it registers no column
        /// map on clConnObj before running.
        /// </summary>
        public async Task<List<Examination>> GetOPDSearchHistoryListWithPagination(Examination examinationSearchObject)
        {
            // Starts as an empty list so that the Count check below still works when the call
            // throws before a result is assigned; in that case the method falls through to return
            // null.
            List<Examination> ExaminationListObject = new List<Examination>();
            // Schema-qualified procedure name passed with CommandType.StoredProcedure; the
            // parameter names below have to match the ones that procedure declares.
            string SPName = "sExamination.pOPDHistoryListGetWithPagination";
            try
            {
                // Numeric filters are turned into strings with ToString and passed to GetSqlParam
                // together with the SqlDbType they should take, so every value crosses as text.
                // The dates use the "yyyy/MM/dd" custom format, which keeps only the calendar day:
                // a FromDate at 14:30 is sent as that day with no time. In .NET the "/" in that
                // format is replaced by the current culture's date separator. The sort flag sends
                // "1" only when IsAscendingOrder is exactly true, and "0" in every other case.
                IEnumerable<Examination> response = await clConnObj.ExecuteSQLAsync<Examination>(SPName, CommandType.StoredProcedure,
                new SqlParameter[]{
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int,examinationSearchObject.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,examinationSearchObject.ParticipantCode),
                    clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar,examinationSearchObject.ParticipantName),
                    clConnObj.GetSqlParam("@rDoctor", SqlDbType.NVarChar,examinationSearchObject.DoctorName),
                    clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int,examinationSearchObject.DesignationId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,examinationSearchObject.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.Int,examinationSearchObject.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,examinationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime,examinationSearchObject.FromDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime,examinationSearchObject.ToDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int,examinationSearchObject.EmployeeStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int,examinationSearchObject.CauseId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, examinationSearchObject.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, examinationSearchObject.DepartmentGroupId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, examinationSearchObject.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, examinationSearchObject.JobTitleId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, examinationSearchObject.EmployeeTypeId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, examinationSearchObject.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, examinationSearchObject.ContractorId.ToString()),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, examinationSearchObject.GenderId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, examinationSearchObject.EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rOPDNo", SqlDbType.NVarChar, examinationSearchObject.ExaminationNumber),
                    clConnObj.GetSqlParam("@rVertigoParticipantSourceTypeId", SqlDbType.Int,examinationSearchObject.VertigoParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rVertigoEmployeeId", SqlDbType.BigInt, examinationSearchObject.VertigoEmployeeId.ToString()),
                    clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, ((DataTableSearchModel)examinationSearchObject).SortColumnName),
                    clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, ((DataTableSearchModel)examinationSearchObject).IsAscendingOrder == true  ? "1" : "0"),
                    clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, ((DataTableSearchModel)examinationSearchObject).PageNumber.ToString()),
                    clConnObj.GetSqlParam("@PageSize", SqlDbType.Int,((DataTableSearchModel)examinationSearchObject).PageSize.ToString()),
                    clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar,((DataTableSearchModel)examinationSearchObject).GlobalSearch)
                });
                // ToList materializes the rows so that the count is known for the check below;
                // because this is inside the try, a null response would make ToList throw
                // ArgumentNullException, which the catch logs.
                ExaminationListObject = response.ToList();
            }
            catch (Exception ex)
            {
                // Because the exception is swallowed here, a database failure and an empty result
                // look the same to the caller: both end in null. The full exception goes to the
                // Serilog static logger.
                Log.Error(ex, ex.Message);
            }
            // Only a non-empty list is returned; zero rows are reported as null.
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            return null;
        }

        /// <summary>
        /// Uses the same filters and paging as the search above, minus the Vertigo filters, against
        /// the archive procedure. Before running, it registers a column-name map on clConnObj so
        /// that result columns whose names differ from Examination properties still land in a
        /// property. Like the others, it returns null for no rows or for a failure.
        /// </summary>
        public async Task<List<Examination>> GetOPDArchiveHistoryListWithPagination(Examination examinationSearchObject)
        {
            // Empty start so that a failure still reaches the Count check and yields null.
            List<Examination> ExaminationListObject = new List<Examination>();
            // Archive counterpart of the search procedure; the parameter list below has to match
            // its declaration.
            string SPName = "sExamination.pOPDArchiveHistoryListGetWithPagination";
            try
            {
                
                // Keys are result-set column names and values are Examination property names; for
                // example, the ExaminationId column is read into Id. Two columns, DepartmentName
                // and OrganizationDepartment, both target Department. Keys must be unique: a
                // repeated key in this initializer throws ArgumentException at run time, which the
                // catch below would log before the method returns null.
                Dictionary<string, string> analysisResToEntityMapping = new Dictionary<string, string>
                    {
                        { "ExaminationId", "Id" },
                        { "StatusName", "Status" },
                        { "DepartmentName", "Department" },
                        { "EmployeeDesignation", "Designation" },
                        { "OrganizationDepartment", "Department" },
                        { "StoreLocationName", "StoreLocation" },
                        { "RelationName", "Relation" },
                        { "ProcessTypeId", "ProcessId" },
                        { "OtherGenderId", "GenderId" },
                        
                        
                         
                    };

                // Registers the map for Examination on the shared clConnObj. It runs before
                // ExecuteSQLAsync so that the map is already in place when the rows are read.
                // Because the map is set on the helper rather than passed with the query, each of
                // the three mapping methods repeats this step on every call.
                clConnObj.customMapper<Examination>(analysisResToEntityMapping);

                // The parameters mirror the search method one for one, except that the two Vertigo
                // filters are left out; values are converted the same way, including the day-only
                // date strings and the "1"/"0" sort flag.
                IEnumerable<Examination> response = await clConnObj.ExecuteSQLAsync<Examination>(SPName, CommandType.StoredProcedure,
                new SqlParameter[]{
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, examinationSearchObject.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,examinationSearchObject.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int,examinationSearchObject.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,examinationSearchObject.ParticipantCode),
                    clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar,examinationSearchObject.ParticipantName),
                    clConnObj.GetSqlParam("@rDoctor", SqlDbType.NVarChar,examinationSearchObject.DoctorName),
                    clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int,examinationSearchObject.DesignationId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,examinationSearchObject.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.Int,examinationSearchObject.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,examinationSearchObject.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime,examinationSearchObject.FromDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime,examinationSearchObject.ToDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int,examinationSearchObject.EmployeeStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int,examinationSearchObject.CauseId.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, examinationSearchObject.FunctionId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, examinationSearchObject.DepartmentGroupId.ToString()),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, examinationSearchObject.GradeId.ToString()),
                    clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, examinationSearchObject.JobTitleId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, examinationSearchObject.EmployeeTypeId.ToString()),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, examinationSearchObject.CompanyId.ToString()),
                    clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, examinationSearchObject.ContractorId.ToString()),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, examinationSearchObject.GenderId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, examinationSearchObject.EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rOPDNo", SqlDbType.NVarChar, examinationSearchObject.ExaminationNumber),
                     clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, ((DataTableSearchModel)examinationSearchObject).SortColumnName),
                    clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, ((DataTableSearchModel)examinationSearchObject).IsAscendingOrder == true  ? "1" : "0"),
                    clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, ((DataTableSearchModel)examinationSearchObject).PageNumber.ToString()),
                    clConnObj.GetSqlParam("@PageSize", SqlDbType.Int,((DataTableSearchModel)examinationSearchObject).PageSize.ToString()),
                    clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar,((DataTableSearchModel)examinationSearchObject).GlobalSearch)
                    
                });
                // Materializes the rows so that the count check below can run.
                ExaminationListObject = response.ToList();
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so a failure returns null the same way as an empty result.
                Log.Error(ex, ex.Message);
            }
            // An archive search that matches nothing gives null, not an empty list.
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            return null;
        }

        /// <summary>
        /// Unpaged custom search that takes OPDCustomSearch. Its department, designation, cause and
        /// organizational filters are strings and are sent as VarChar. The org, setup, type,
        /// participant, doctor, date, store location, gender, employee and number filters are read
        /// by casting to Examination. It registers the same column map as the archive query and
        /// sends no sort, page or global-search parameters.
        /// </summary>
        public async Task<List<Examination>> GetOPDSearchHistoryCustomList(OPDCustomSearch examinationSearchObject)
        {
            // Empty start so that an exception still leads to the null return below.
            List<Examination> ExaminationListObject = new List<Examination>();
            // Procedure for the custom filter set without paging; its parameters include business,
            // sub-business and company-group filters that the Examination-based queries do not
            // send.
            string SPName = "sExamination.pCustomOPDHistoryListGet";
            try
            {
                // Same map as in the archive query; a change to the column mapping has to be made
                // in all three copies.
                Dictionary<string, string> analysisResToEntityMapping = new Dictionary<string, string>
                    {
                        { "ExaminationId", "Id" },
                        { "StatusName", "Status" },
                        { "DepartmentName", "Department" },
                        { "EmployeeDesignation", "Designation" },
                        { "OrganizationDepartment", "Department" },
                        { "StoreLocationName", "StoreLocation" },
                        { "RelationName", "Relation" },
                        { "ProcessTypeId", "ProcessId" },
                        { "OtherGenderId", "GenderId" },
                        
                    };

                // Has to come before the query below, as in the archive method.
                clConnObj.customMapper<Examination>(analysisResToEntityMapping);

                // Each string filter goes through the same guard: null or empty becomes
                // string.Empty and anything else is passed unchanged, so a null DepartmentId and
                // an empty one both reach the procedure as an empty VarChar. Casting to
                // Examination reads each member as that type declares it. StatusId is the one Int
                // filter read directly from OPDCustomSearch. The trailing comma after the last
                // element is allowed in a C# array initializer.
                IEnumerable<Examination> response = await clConnObj.ExecuteSQLAsync<Examination>(SPName, CommandType.StoredProcedure,
                new SqlParameter[]{
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ((Examination)examinationSearchObject).OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.DepartmentId) ? examinationSearchObject.DepartmentId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,((Examination)examinationSearchObject).SetupId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int,((Examination)examinationSearchObject).MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,((Examination)examinationSearchObject).ParticipantCode),
                    clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar,((Examination)examinationSearchObject).ParticipantName),
                    clConnObj.GetSqlParam("@rDoctor", SqlDbType.NVarChar,((Examination)examinationSearchObject).DoctorName),
                    clConnObj.GetSqlParam("@rDesignationId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.DesignationId) ? examinationSearchObject.DesignationId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,examinationSearchObject.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.Int,((Examination)examinationSearchObject).ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,((Examination)examinationSearchObject).StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime,((Examination)examinationSearchObject).FromDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime,((Examination)examinationSearchObject).ToDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int,((Examination)examinationSearchObject).EmployeeStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.VarChar,!string.IsNullOrEmpty(examinationSearchObject.CauseId) ? examinationSearchObject.CauseId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rBusinessId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.BusinessId) ? examinationSearchObject.BusinessId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rSubBusinessId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.SubBusinessId) ? examinationSearchObject.SubBusinessId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.CompanyGroupId) ? examinationSearchObject.CompanyGroupId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.FunctionId) ? examinationSearchObject.FunctionId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.DepartmentGroupId) ? examinationSearchObject.DepartmentGroupId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.GradeId) ? examinationSearchObject.GradeId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.JobTitleId) ? examinationSearchObject.JobTitleId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.EmployeeTypeId) ? examinationSearchObject.EmployeeTypeId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.CompanyId) ? examinationSearchObject.CompanyId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rContractorId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.ContractorId) ? examinationSearchObject.ContractorId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ((Examination)examinationSearchObject).GenderId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, ((Examination)examinationSearchObject).EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rOPDNo", SqlDbType.NVarChar, ((Examination)examinationSearchObject).ExaminationNumber),
                });
                // Materializes the rows for the count check.
                ExaminationListObject = response.ToList();
            }
            catch (Exception ex)
            {
                // A failure is logged here and ends in null like an empty result.
                Log.Error(ex, ex.Message);
            }
            // Zero matching rows are reported as null.
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            return null;
        }

        /// <summary>
        /// Paged form of the custom search. It handles the filters the same way as the method
        /// above, then adds the sort column, sort direction, page number, page size and global
        /// search text read through DataTableSearchModel, and calls the WithPage procedure. It
        /// returns null for no rows or for a failure.
        /// </summary>
        public async Task<List<Examination>> GetOPDSearchHistoryCustomListWithPage(OPDCustomSearch examinationSearchObject)
        {
            // Empty start so that the Count check works after an exception.
            List<Examination> ExaminationListObject = new List<Examination>();
            // Paged version of the custom procedure; it takes the custom filters plus the five
            // DataTableSearchModel parameters.
            string SPName = "sExamination.pCustomOPDHistoryListGetWithPage";
            try
            {
                // Third copy of the column map; keep it in step with the other two.
                Dictionary<string, string> analysisResToEntityMapping = new Dictionary<string, string>
                    {
                        { "ExaminationId", "Id" },
                        { "StatusName", "Status" },
                        { "DepartmentName", "Department" },
                        { "EmployeeDesignation", "Designation" },
                        { "OrganizationDepartment", "Department" },
                        { "StoreLocationName", "StoreLocation" },
                        { "RelationName", "Relation" },
                        { "ProcessTypeId", "ProcessId" },
                        { "OtherGenderId", "GenderId" },
                        
                    };

                // Registered before the query runs, as in the other mapping methods.
                clConnObj.customMapper<Examination>(analysisResToEntityMapping);

                // The filters match the unpaged custom search line for line, and the paging fields
                // come last. The object is cast both to Examination and to DataTableSearchModel,
                // so OPDCustomSearch has to be convertible to each. For example, PageNumber 2 and
                // PageSize 25 are sent as "2" and "25"; which rows those select is decided inside
                // the procedure.
                IEnumerable<Examination> response = await clConnObj.ExecuteSQLAsync<Examination>(SPName, CommandType.StoredProcedure,
                new SqlParameter[]{
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ((Examination)examinationSearchObject).OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.DepartmentId) ? examinationSearchObject.DepartmentId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,((Examination)examinationSearchObject).SetupId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int,((Examination)examinationSearchObject).MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,((Examination)examinationSearchObject).ParticipantCode),
                    clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar,((Examination)examinationSearchObject).ParticipantName),
                    clConnObj.GetSqlParam("@rDoctor", SqlDbType.NVarChar,((Examination)examinationSearchObject).DoctorName),
                    clConnObj.GetSqlParam("@rDesignationId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.DesignationId) ? examinationSearchObject.DesignationId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,examinationSearchObject.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.Int,((Examination)examinationSearchObject).ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,((Examination)examinationSearchObject).StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime,((Examination)examinationSearchObject).FromDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime,((Examination)examinationSearchObject).ToDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int,((Examination)examinationSearchObject).EmployeeStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.CauseId) ? examinationSearchObject.CauseId.ToString() : string.Empty),
                    clConnObj.GetSqlParam("@rBusinessId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.BusinessId) ? examinationSearchObject.BusinessId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rSubBusinessId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.SubBusinessId) ? examinationSearchObject.SubBusinessId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.CompanyGroupId) ? examinationSearchObject.CompanyGroupId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.FunctionId) ? examinationSearchObject.FunctionId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.DepartmentGroupId) ? examinationSearchObject.DepartmentGroupId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.GradeId) ? examinationSearchObject.GradeId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.JobTitleId) ? examinationSearchObject.JobTitleId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.EmployeeTypeId) ? examinationSearchObject.EmployeeTypeId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.CompanyId) ? examinationSearchObject.CompanyId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rContractorId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.ContractorId) ? examinationSearchObject.ContractorId.ToString(): string.Empty),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ((Examination)examinationSearchObject).GenderId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, ((Examination)examinationSearchObject).EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rOPDNo", SqlDbType.NVarChar, ((Examination)examinationSearchObject).ExaminationNumber),
                     clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, ((DataTableSearchModel)examinationSearchObject).SortColumnName),
                    clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, ((DataTableSearchModel)examinationSearchObject).IsAscendingOrder == true  ? "1" : "0"),
                    clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, ((DataTableSearchModel)examinationSearchObject).PageNumber.ToString()),
                    clConnObj.GetSqlParam("@PageSize", SqlDbType.Int,((DataTableSearchModel)examinationSearchObject).PageSize.ToString()),
                    clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar,((DataTableSearchModel)examinationSearchObject).GlobalSearch)
                });
                // Materializes the page of rows for the count check.
                ExaminationListObject = response.ToList();
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the caller sees null.
                Log.Error(ex, ex.Message);
            }
            // An empty page is reported as null, the same as a failed call.
            if (ExaminationListObject.Count > 0)
            {
                return ExaminationListObject;
            }
            return null;
        }
        /// <summary>
        /// Deletes by sourceId through a scalar procedure and returns the procedure's result as a
        /// number. A sourceId of zero or less skips the database call and returns 0, and any
        /// exception is logged and also gives 0. A result of 0 therefore covers a skipped call, a
        /// failed call, and any 0 the procedure itself returns.
        /// </summary>
        public async Task<long> DeleteIshiharaChartMaster(long sourceId)
        {
            // Default kept for the skip and failure paths.
            long Result = 0;
            try
            {
                // Only positive ids reach the database; for example, a sourceId of 0 or -1 returns
                // 0 without a call.
                if (sourceId > 0)
                {
                    // The id goes to the procedure as a BigInt parameter built from its string
                    // form; the value returned is whatever the helper yields as the procedure's
                    // scalar result.
                    object obj = await clConnObj.ExecuteSQLScalarAsync("sExamination.pIshiharaChartDelete",
                    CommandType.StoredProcedure,
                 new SqlParameter[]{
                 clConnObj.GetSqlParam("@SourceId", SqlDbType.BigInt, sourceId.ToString())});

                    // Convert.ToInt32 turns a null object into 0, while a DBNull value throws
                    // InvalidCastException, which the catch below handles, so both end as 0. The
                    // int result is widened to long on assignment.
                    Result = Convert.ToInt32(obj);

                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed; Result is still 0 because the conversion is the last step
                // in the try.
                Log.Error(ex, ex.Message);
            }
            // Returns the converted scalar, or 0 when the id was not positive or the call failed.
            return Result;
        }
    }
}
