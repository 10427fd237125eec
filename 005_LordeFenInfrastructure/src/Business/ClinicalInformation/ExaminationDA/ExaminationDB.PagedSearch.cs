/*
 * Runs examination searches, an export, an OPD report and a round drop-down lookup against SQL
 * Server through clConnObj, mostly by calling stored procedures. Each method copies fields of a
 * search object into typed SQL parameters, most of them passed as strings. Results come back as
 * mapped row objects, a scalar string or a DataSet. Failure handling differs by method: the paged
 * examination search returns an empty list, the export returns an empty string, and the OPD
 * history search and OPD report return null. The round lookup has no try block, so its exceptions
 * reach the caller. The OPD history search and the OPD report send the same OPDCustomSearch filter
 * set, so a filter added to one usually needs adding to the other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.Extensions.Options;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
	public partial class ExaminationDB
	{
		/// <summary>
		/// Sends the full examination filter set to a paging stored procedure and returns the rows
		/// it reads as ExaminationResultData. Sorting, paging and the free-text GlobalSearch are
		/// all sent as parameters, so ordering and page slicing are left to the procedure. Both
		/// PageIndex and PageNumber are sent. Callers always get a list, never null.
		/// </summary>
		public async Task<List<Core.Business.ClinicalInformationBE.ExaminationResultData>> SearchAllExaminationDatasALLWithPagination(Core.Business.ClinicalInformationBE.Examination SearchExaminationDataAll)
		{
			// Starts as an empty list, so a result is defined even if the call below never assigns
			// it.
			var results = new List<Core.Business.ClinicalInformationBE.ExaminationResultData>();
			// The procedure name is a fixed schema-qualified literal, and every value reaches the
			// database only as a parameter.
			var __sSql = $"[sExamination].[pGetSearchAllExaminationDatasAllWithPagination]";
			try
			{
				// Numeric filters are turned into text with ToString before being handed to
				// GetSqlParam with their SQL type. FromDate and ToDate are sent as NVarChar using
				// their default ToString, so the text follows the current culture.
				// @rStoreLocationId is filled from LocationId and @rLocationId from LocationsId.
				// IsAscendingOrder becomes "1" or "0" for the Bit parameter. ToList materializes
				// the rows before the method returns.
				results = (await clConnObj.ExecuteSQLAsync<Core.Business.ClinicalInformationBE.ExaminationResultData>(__sSql, CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, SearchExaminationDataAll.PageIndex.ToString()),
					clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, SearchExaminationDataAll.MainTypeId.ToString()),
					clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, SearchExaminationDataAll.RoundGroupId.ToString()),
					clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, SearchExaminationDataAll.RoundId.ToString()),
					clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, SearchExaminationDataAll.SectorId.ToString()),
					clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, SearchExaminationDataAll.VerticalId.ToString()),
					clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, SearchExaminationDataAll.CompanyGroupId.ToString()),
					clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, SearchExaminationDataAll.CompanyId.ToString()),
					clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, SearchExaminationDataAll.DepartmentGroupId.ToString()),
					clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, SearchExaminationDataAll.DepartmentId.ToString()),
					clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, SearchExaminationDataAll.DesignationId.ToString()),
					clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SearchExaminationDataAll.OrgId.ToString()),
					clConnObj.GetSqlParam("@rEmpCode", SqlDbType.NVarChar, SearchExaminationDataAll.EmpCode),
					clConnObj.GetSqlParam("@rEmpFirstName", SqlDbType.NVarChar, SearchExaminationDataAll.EmpFirstName),
					clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, SearchExaminationDataAll.FromDate.ToString()),
					clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, SearchExaminationDataAll.ToDate.ToString()),
					clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, SearchExaminationDataAll.FunctionId.ToString()),
					clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, SearchExaminationDataAll.GradeId.ToString()),
					clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, SearchExaminationDataAll.GenderId.ToString()),
					clConnObj.GetSqlParam("@rMedicalId", SqlDbType.Int, SearchExaminationDataAll.MedicalId.ToString()),
					clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, SearchExaminationDataAll.StatusId.ToString()),
					clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SearchExaminationDataAll.LocationId.ToString()),
					clConnObj.GetSqlParam("@rEmpTypeGroupId", SqlDbType.Int, SearchExaminationDataAll.EmpTypeGroupId.ToString()),
					clConnObj.GetSqlParam("@rEmpTypeId", SqlDbType.Int, SearchExaminationDataAll.EmpTypeId.ToString()),
					clConnObj.GetSqlParam("@rEmpSubTypeId", SqlDbType.Int, SearchExaminationDataAll.EmpSubTypeId.ToString()),
					clConnObj.GetSqlParam("@rLocationMainGroup", SqlDbType.Int, SearchExaminationDataAll.LocationMaingroup.ToString()),
					clConnObj.GetSqlParam("@rLocationSubGroup", SqlDbType.Int, SearchExaminationDataAll.LocationSubgroup.ToString()),
					clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SearchExaminationDataAll.LocationsId.ToString()),
					clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, SearchExaminationDataAll.ContractorId.ToString()),
					clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, SearchExaminationDataAll.SortColumnName),
					clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, (SearchExaminationDataAll.IsAscendingOrder ? "1" : "0")),
					clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, SearchExaminationDataAll.PageNumber.ToString()),
					clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, SearchExaminationDataAll.PageSize.ToString()),
					clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, SearchExaminationDataAll.GlobalSearch)
					)).ToList();
			}
			catch (Exception ex)
			{
				// Any failure, including one raised while the parameter arguments are built, is
				// logged with its message and the stack trace carried by the exception.
				Log.Error(ex, ex.Message);
				// Resets to a new empty list, so a failed search looks the same to callers as a
				// search with no matches.
				results = new List<Core.Business.ClinicalInformationBE.ExaminationResultData>();
			}
			// Always non-null: either the mapped rows or an empty list.
			return results;

		}

		/// <summary>
		/// Runs the export procedure with the examination filters and returns the single scalar
		/// value it produces, which is treated as a file path. The procedure does the export
		/// itself; this method only passes filters and relays the returned string.
		/// </summary>
		public async Task<string> GetExaminationAllDataExport(Examination ExamData)
		{
			// Stays "" unless the scalar call succeeds, so an empty string is how callers see a
			// failed export.
			string FilePath = "";
			var __sSql = string.Empty;
			// The empty initializer above is replaced right away; only this name is ever used.
			__sSql = $"[sExamination].[pExportAllExaminations_Export]";
			try
			{
				// Unlike the paged search, the dates are formatted explicitly as year, two-digit
				// month and two-digit day separated by slashes before being sent as DateTime
				// parameters. EmployeeCode and Location have ToString called on them while the
				// arguments are built, inside the try block. The set of location and type filters
				// differs from the paged search; it uses SetupGroupId, SetupId and the
				// EmployeeType* properties.
				FilePath = await clConnObj.ExecuteSQLScalarAsync(__sSql, CommandType.StoredProcedure,
				clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExamData.OrgId.ToString()),
				clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExamData.StoreLocationId.ToString()),
				clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, ExamData.LocationId.ToString()),
				clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ExamData.MainTypeId.ToString()),
				clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, ExamData.SetupGroupId.ToString()),
				clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, ExamData.SetupId.ToString()),
				clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ExamData.SectorId.ToString()),
				clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ExamData.VerticalId.ToString()),
				clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, ExamData.CompanyGroupId.ToString()),
				clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ExamData.CompanyId.ToString()),
				clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, ExamData.EmployeeTypeGroupId.ToString()),
				clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ExamData.EmployeeTypeId.ToString()),
				clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ExamData.EmployeeSubTypeId.ToString()),
				clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ExamData.FromDate.ToString("yyyy/MM/dd")),
				clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime, ExamData.ToDate.ToString("yyyy/MM/dd")),
				clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ExamData.EmployeeCode.ToString()),
				clConnObj.GetSqlParam("@rLocation", SqlDbType.NVarChar, ExamData.Location.ToString()),
				clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, ExamData.ContractorId.ToString())
				);
			}
			catch (Exception ex)
			{
				// The error is only logged. FilePath keeps its initial "" and is returned below.
				Log.Error(ex, ex.Message);
			}
			// Either the procedure's scalar result or "" after a logged failure.
			return FilePath;
		}

		/// <summary>
		/// Runs the paged OPD history search and maps its rows into Examination objects through a
		/// custom column-name mapping. Unlike the paged examination search, it returns null rather
		/// than an empty list when there are no rows or when an error occurs, so callers must check
		/// for null.
		/// </summary>
		public async Task<List<Examination>> GetOPDSearchHistoryCustomListWithPagination(OPDCustomSearch examinationSearchObject)
		{
			// Initialized empty so that a failed query falls through to the Count check below and
			// returns null.
			List<Examination> ExaminationListObject = new List<Examination>();
			// The procedure name is written without brackets; it is still schema-qualified.
			var __sSql = $"sExamination.pCustomOPDHistoryListGetWithPagination";
			try
			{

				// Pairs result column names with Examination property names for the mapper.
				// DepartmentName and OrganizationDepartment both pair with "Department". Any new
				// renamed column in the procedure's output needs an entry here.
				Dictionary<string, string> _customDictionary = new Dictionary<string, string>
				{
					{ "ExaminationId", "Id"},
					{ "StatusName", "Status"},
					{ "DepartmentName", "Department"},
					{ "EmployeeDesignation", "Designation"},
					{ "OrganizationDepartment", "Department"},
					{ "StoreLocationName", "StoreLocation"},
					{ "RelationName", "Relation"},
					{ "ProcessTypeId", "ProcessId"},
					{ "OtherGenderId", "GenderId"},
				};

				// Registers the mapping for Examination on clConnObj immediately before the query
				// that reads Examination rows.
				clConnObj.customMapper<Examination>(_customDictionary);
				// The string-typed ID filters are passed through when non-empty and replaced by
				// string.Empty when null or empty, so the procedure gets an empty string rather
				// than a null value. Those filters are VarChar, while the numeric ones are Int and
				// EmployeeId is BigInt. Dates use the same slash-separated year/month/day format
				// as the export. The three stock item and sublocation parameters at the end are
				// sent as given, without the empty-string substitution.
				var _ExaminationResult = await clConnObj.ExecuteSQLAsync<Examination>(__sSql, CommandType.StoredProcedure,
				clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
				clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.DepartmentId) ? examinationSearchObject.DepartmentId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
				clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
				clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
				clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
				clConnObj.GetSqlParam("@rDoctor", SqlDbType.NVarChar, examinationSearchObject.DoctorName),
				clConnObj.GetSqlParam("@rDesignationId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.DesignationId) ? examinationSearchObject.DesignationId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
				clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, examinationSearchObject.ParticipantSourceTypeId.ToString()),
				clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
				clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, examinationSearchObject.FromDate.ToString("yyyy/MM/dd")),
				clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, examinationSearchObject.ToDate.ToString("yyyy/MM/dd")),
				clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
				clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.CauseId) ? examinationSearchObject.CauseId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rBusinessId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.BusinessId) ? examinationSearchObject.BusinessId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rSubBusinessId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.SubBusinessId) ? examinationSearchObject.SubBusinessId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.CompanyGroupId) ? examinationSearchObject.CompanyGroupId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.FunctionId) ? examinationSearchObject.FunctionId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.DepartmentGroupId) ? examinationSearchObject.DepartmentGroupId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.GradeId) ? examinationSearchObject.GradeId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.JobTitleId) ? examinationSearchObject.JobTitleId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.EmployeeTypeId) ? examinationSearchObject.EmployeeTypeId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.CompanyId) ? examinationSearchObject.CompanyId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rContractorId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.ContractorId) ? examinationSearchObject.ContractorId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rNationalId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.NationalId) ? examinationSearchObject.NationalId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rDiseaseSystemId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.DiseaseSystemId) ? examinationSearchObject.DiseaseSystemId.ToString() : string.Empty)),
				clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, examinationSearchObject.GenderId.ToString()),
				clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, examinationSearchObject.EmployeeId.ToString()),
				clConnObj.GetSqlParam("@rOPDNo", SqlDbType.NVarChar, examinationSearchObject.ExaminationNumber),
				clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, examinationSearchObject.SortColumnName),
				clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, (examinationSearchObject.IsAscendingOrder ? "1" : "0")),
				clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, examinationSearchObject.PageNumber.ToString()),
				clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, examinationSearchObject.PageSize.ToString()),
				clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, examinationSearchObject.GlobalSearch),
				clConnObj.GetSqlParam("@StockItemCode", SqlDbType.NVarChar, examinationSearchObject.StockItemCode),
				clConnObj.GetSqlParam("@StockItemName", SqlDbType.NVarChar, examinationSearchObject.StockItemName),
				clConnObj.GetSqlParam("@rSublocationIds", SqlDbType.NVarChar, examinationSearchObject.SublocationIds)

				);
				// Materializes the mapped rows so the Count check below works on a list.
				ExaminationListObject = _ExaminationResult.ToList();
			}
			catch (Exception ex)
			{
				// The failure is logged and ExaminationListObject stays empty, which leads to the
				// null return below.
				Log.Error(ex, ex.Message);
			}
			// A list with no rows is reported as null. A search that matches nothing therefore
			// looks the same to callers as a failed one.
			if (ExaminationListObject.Count <= 0)
			{
				return null;
			}
			return ExaminationListObject;
		}

    /// <summary>
    /// Builds an OPD report as a DataSet from the same filters as the history search. In place of
    /// paging, sorting and GlobalSearch it sends column-selection values, the report id and title,
    /// and the current user's id. It uses the long-running data set call, with the timeout taken
    /// from appSetting.Value.LongCommandTimeOut.
    /// </summary>
    public async Task<DataSet> GetOPDGenerateReport(OPDCustomSearch examinationSearchObject)
    {
      var __sSql = $"sExamination.pOPDCustomSearchGenerateReport";
      try
      {
        // The argument list repeats the history search's filters in the same order and with the
        // same empty-string substitution. ReportName and ColumnName have ToString called on them
        // while the arguments are built, inside the try block. @rCreatedUserId is taken from
        // SecuritySession.UserProfile.UserId, so a user profile must be available when this runs.
        // StockItemName is not sent here.
        return await clConnObj.getLongDataSetAsync(__sSql, CommandType.StoredProcedure, appSetting.Value.LongCommandTimeOut,
        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.DepartmentId) ? examinationSearchObject.DepartmentId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
        clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
        clConnObj.GetSqlParam("@rDoctor", SqlDbType.NVarChar, examinationSearchObject.DoctorName),
        clConnObj.GetSqlParam("@rDesignationId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.DesignationId) ? examinationSearchObject.DesignationId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examinationSearchObject.StatusId.ToString()),
        clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, examinationSearchObject.ParticipantSourceTypeId.ToString()),
        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
        clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, examinationSearchObject.FromDate.ToString("yyyy/MM/dd")),
        clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, examinationSearchObject.ToDate.ToString("yyyy/MM/dd")),
        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
        clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.CauseId) ? examinationSearchObject.CauseId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rBusinessId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.BusinessId) ? examinationSearchObject.BusinessId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rSubBusinessId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.SubBusinessId) ? examinationSearchObject.SubBusinessId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.CompanyGroupId) ? examinationSearchObject.CompanyGroupId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.FunctionId) ? examinationSearchObject.FunctionId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.DepartmentGroupId) ? examinationSearchObject.DepartmentGroupId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.GradeId) ? examinationSearchObject.GradeId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.JobTitleId) ? examinationSearchObject.JobTitleId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.EmployeeTypeId) ? examinationSearchObject.EmployeeTypeId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.CompanyId) ? examinationSearchObject.CompanyId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rContractorId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.ContractorId) ? examinationSearchObject.ContractorId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rNationalId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.NationalId) ? examinationSearchObject.NationalId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rDiseaseSystemId", SqlDbType.VarChar, (!string.IsNullOrEmpty(examinationSearchObject.DiseaseSystemId) ? examinationSearchObject.DiseaseSystemId.ToString() : string.Empty)),
        clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, examinationSearchObject.GenderId.ToString()),
        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, examinationSearchObject.EmployeeId.ToString()),
        clConnObj.GetSqlParam("@rOPDNo", SqlDbType.NVarChar, examinationSearchObject.ExaminationNumber),
        clConnObj.GetSqlParam("@rColumnIds", SqlDbType.NVarChar, examinationSearchObject.ColumnIds),
        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, examinationSearchObject.OPDCustomSearchId.ToString()),
        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, examinationSearchObject.ReportName.ToString()),
        clConnObj.GetSqlParam("@rColumnName", SqlDbType.NVarChar, examinationSearchObject.ColumnName.ToString()),
        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
        clConnObj.GetSqlParam("@StockItemCode", SqlDbType.NVarChar, examinationSearchObject.StockItemCode),
        clConnObj.GetSqlParam("@rStaticBlankColumnId", SqlDbType.NVarChar, examinationSearchObject.StaticBlankColumnId),
        clConnObj.GetSqlParam("@rAdditionalFieldColumnId", SqlDbType.NVarChar, examinationSearchObject.AdditionalFieldColumnId),
        clConnObj.GetSqlParam("@rSublocationIds", SqlDbType.NVarChar, examinationSearchObject.SublocationIds)
        );
      }
      catch (Exception ex)
      {
        // Any failure, including one raised while the arguments are built, is logged here.
        Log.Error(ex, ex.Message);
        // Null is the only failure signal callers receive from this method.
        return null;
      }
    }

    /// <summary>
    /// Returns the open, non-obsolete rounds of one setup group as Id/Title pairs, newest
    /// RoundNumber first. The store-location filter depends on ExaminationType. When
    /// SetupGroupTypeId is zero or negative it returns an empty list without touching the database.
    /// </summary>
    public async Task<List<CommonIDTitle<int,string>>> LoadRoundDropDownListsBySetupGroupId(int StoreLocationId, int SetupGroupTypeId,int ExaminationType)
		{
			List<CommonIDTitle<int, string>> commonIDTitleLists = new List<CommonIDTitle<int, string>>();
			// This first instance is replaced for every row inside the loop below and is never
			// added to the list itself.
			CommonIDTitle<int, string> commonIDTitleObject = new CommonIDTitle<int, string>();
			if (SetupGroupTypeId > 0)
			{
      
				DataTable dt;
                // The ORDER BY clause is appended to the end of the WHERE condition, so it lands
                // after the last predicate in the final query text.
                var wSort = "order by RoundNumber desc";
                // Only fixed text is interpolated into the SQL. Every value is bound through a
                // named parameter.
                var wCond = $"IsObsolete = @rIsObsolete AND IsClosed = @rIsClosed AND OrgId = @rOrgId and SetupGroupId=@rSetupGroupId {wSort}";
				// Reads from vExtSetupMaster with NOLOCK. The view is expected to supply the Id,
				// Title, StoreLocationId and SetupGroupId columns that the filtering and mapping
				// below read.
				var sSQLText = $"select Id,Title,StoreLocationId,SetupGroupId from sExamination.vExtSetupMaster WITH (NOLOCK) where {wCond}";

				// IsObsolete and IsClosed are both bound to false.ToString(), which gives "False",
				// with Bit type. OrgId comes from the session profile, not from the arguments, and
				// is sent as SmallInt.
				DataSet ds = await clConnObj.getDataSetAsync(sSQLText, CommandType.Text,
					clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
					clConnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, false.ToString()),
					clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
					clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, SetupGroupTypeId.ToString())
				);
				// Rows are processed only when Common.CheckDsIsNull returns true. Otherwise the
				// list stays empty.
				if (Common.CheckDsIsNull(ds))
				{
					// Any ExaminationType other than 2 narrows the rows to one store location.
					// Type 2 keeps rounds from every store location in the group.
					if (ExaminationType != 2)
					{
						// SetupGroupId is matched again even though the SQL already filtered on
						// it. A StoreLocationId of 0 means the session's store location is used.
						// For example, with StoreLocationId 0 and a session store location of 7,
						// only rows whose StoreLocationId is 7 are kept. Where preserves the
						// RoundNumber descending order.
						var myEnumerableRow = ds.Tables[0].AsEnumerable().Where(r => r.Field<int>("SetupGroupId") == Convert.ToInt32(SetupGroupTypeId) && r.Field<int>("StoreLocationId") == (StoreLocationId == 0 ? int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString()) : StoreLocationId));
						var myRows = myEnumerableRow.ToList();

						// CopyToDataTable throws on an empty sequence, so when no row matches,
						// Clone supplies an empty table with the same columns instead.
						dt = myRows.Any() ? myRows.CopyToDataTable() : ds.Tables[0].Clone();
					}
					else
					{
						// Uses the query's table as it is, with every store location and the
						// original order.
						dt = ds.Tables[0];
					}
					// A table with no rows leaves the result list empty.
					if (dt.Rows.Count > 0)
					{
						foreach (DataRow dr in dt.Rows)
						{
              // A new object for each row keeps every list entry distinct. Reusing one instance
              // would leave every entry pointing at the last row's values.
              commonIDTitleObject = new CommonIDTitle<int, string>();
							// Id goes through a string and Convert.ToInt32, so a value that is not
							// numeric would throw here, outside any try block.
							commonIDTitleObject.Id = Convert.ToInt32(dr["Id"].ToString());
							commonIDTitleObject.Title = dr["Title"].ToString();
							commonIDTitleLists.Add(commonIDTitleObject);

						}
					}
				}
			}
			// Empty when the setup group id is not positive, when CheckDsIsNull returns false, or
			// when no row passes the store-location filter.
			return commonIDTitleLists;
		}
	}
}
