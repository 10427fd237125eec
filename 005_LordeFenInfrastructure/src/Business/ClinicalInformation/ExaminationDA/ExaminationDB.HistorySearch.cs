/*
 * Runs examination searches as SQL Server stored procedures in the sExamination schema and returns
 * each result as a DataSet, in unpaged and paged forms and against a live and an archive
 * procedure. Every method turns the fields of a search object into a fixed list of named
 * parameters through clConnObj.GetSqlParam, then passes them with the procedure name to
 * clConnObj.getDataSetAsync. Optional filters are sent as an empty string rather than left out:
 * numeric ids that are not positive, string ids that are null or empty, null from/to dates, and
 * joining dates that match a fixed exclusion string. The first three methods read an Examination
 * with numeric ids, and the last two read an ExaminationCustomSearch whose ids are strings. No
 * method rethrows: a failure is logged through Serilog and the caller gets back an empty DataSet.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

public partial class ExaminationDB
{
    public async Task<DataSet> GetCommonExaminationHistoryListDS(
        Examination examinationSearchObject)
    {
        // Starts as an empty DataSet so that, if the call below throws, the method still returns a
        // non-null result, one with no tables.
        var ExaminationListObject = new DataSet();
        // The same procedure that GetCommonExaminationHistoryListDSCustomSearch calls, but with a
        // different parameter list: this one sends @rFlag, @rPageSize and @rContractorId, while
        // the custom search sends none of them and gives the page size as @lPageSize.
        var DAMethodName = "[sExamination].[pExaminationCustomSearchListGet]";

        // Every parameter expression is evaluated inside this try. A failure in Convert.ToDateTime
        // or while building a parameter is therefore caught and logged in the same way as a
        // database error.
        try
        {
            // From and to dates become yyyy/MM/dd text when present and an empty string when null,
            // even though their parameter type is DateTime. The joining date is sent as text
            // unless its formatted value matches either of the two fixed strings it is compared
            // with, the first being the date of a default DateTime. The nested conditional tests
            // that one first, then the second, and sends an empty string on either match.
            ExaminationListObject = await clConnObj.getDataSetAsync(DAMethodName, CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, examinationSearchObject.Flag.ToString()),
            clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, examinationSearchObject.PageIndex.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
            clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.VarChar,
                examinationSearchObject.DepartmentId > 0 ? examinationSearchObject.DepartmentId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
            clConnObj.GetSqlParam("@rSetupId", SqlDbType.VarChar,
                examinationSearchObject.SetupId > 0 ? examinationSearchObject.SetupId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
            clConnObj.GetSqlParam("@rDesignationId", SqlDbType.VarChar,
                examinationSearchObject.DesignationId > 0 ? examinationSearchObject.DesignationId.ToString() : ""),
            clConnObj.GetSqlParam("@rStatusId", SqlDbType.VarChar,
                examinationSearchObject.StatusId > 0 ? examinationSearchObject.StatusId.ToString() : ""),
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rFromdate", SqlDbType.DateTime,
            examinationSearchObject.Fromdate != null ? Convert.ToDateTime(examinationSearchObject.Fromdate).ToString("yyyy/MM/dd") : string.Empty),
            clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime,
                examinationSearchObject.Todate != null ? Convert.ToDateTime(examinationSearchObject.Todate).ToString("yyyy/MM/dd") : string.Empty),
            clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, examinationSearchObject.HealthIndicatorId.ToString()),
            clConnObj.GetSqlParam("@rTag", SqlDbType.Int, examinationSearchObject.Tag.ToString()),
            clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar,
                examinationSearchObject.CompanyId > 0 ? examinationSearchObject.CompanyId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, examinationSearchObject.EmployeeTypeGroupId),
            clConnObj.GetSqlParam("@rDOJ", SqlDbType.VarChar,
            examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") != "0001/01/01" ? examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") != "1900/01/01" ? examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") : string.Empty : string.Empty),
            clConnObj.GetSqlParam("@rPageSize", SqlDbType.Int, examinationSearchObject.PageSize),
             clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, examinationSearchObject.ContractorId)
             );

        }
        catch (Exception toDayVmsException)
        {
            // The exception is logged with its own message and not rethrown. Callers see only the
            // empty DataSet and must check its Tables.Count to notice the failure.
            Log.Error(toDayVmsException, toDayVmsException.Message);
        }

        // On success this is whatever getDataSetAsync returned; on failure it is the empty DataSet
        // created above.
        return ExaminationListObject;
    }

    public async Task<DataSet> GetCommonExaminationHistoryListDSWithPagination(
    Examination examinationSearchObject)
    {

        // Left as the return value when the procedure call fails.
        var ExaminationListObject = new DataSet();
        // The paged procedure, which GetCommonExaminationHistoryListDSCustomSearchWithPagination
        // also calls with string-typed ids and extra parameters.
        var DAMethodName = "[sExamination].[pExaminationCustomSearchListGetWithPagination]";

        // @rPageIndex and @PageNumber are filled from two separate fields of the search object;
        // nothing here derives one from the other.
        try
        {
            ExaminationListObject = await clConnObj.getDataSetAsync(DAMethodName, CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, examinationSearchObject.Flag.ToString()),
            clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, examinationSearchObject.PageIndex.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
            clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.VarChar,
                examinationSearchObject.DepartmentId > 0 ? examinationSearchObject.DepartmentId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
            clConnObj.GetSqlParam("@rSetupId", SqlDbType.VarChar,
                examinationSearchObject.SetupId > 0 ? examinationSearchObject.SetupId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
            clConnObj.GetSqlParam("@rDesignationId", SqlDbType.VarChar,
                examinationSearchObject.DesignationId > 0 ? examinationSearchObject.DesignationId.ToString() : ""),
            clConnObj.GetSqlParam("@rStatusId", SqlDbType.VarChar,
                examinationSearchObject.StatusId > 0 ? examinationSearchObject.StatusId.ToString() : ""),
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rFromdate", SqlDbType.DateTime,
            examinationSearchObject.Fromdate != null ? Convert.ToDateTime(examinationSearchObject.Fromdate).ToString("yyyy/MM/dd") : string.Empty),
            clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime,
                examinationSearchObject.Todate != null ? Convert.ToDateTime(examinationSearchObject.Todate).ToString("yyyy/MM/dd") : string.Empty),
            clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, examinationSearchObject.HealthIndicatorId.ToString()),
            clConnObj.GetSqlParam("@rTag", SqlDbType.Int, examinationSearchObject.Tag.ToString()),
            clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar,
                examinationSearchObject.CompanyId > 0 ? examinationSearchObject.CompanyId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, examinationSearchObject.EmployeeTypeGroupId),
            clConnObj.GetSqlParam("@rDOJ", SqlDbType.VarChar,
            examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") != "0001/01/01" ? examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") != "1900/01/01" ? examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") : string.Empty : string.Empty),
            clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, examinationSearchObject.SortColumnName),
            clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, examinationSearchObject.IsAscendingOrder ? "1" : "0"),
            clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, examinationSearchObject.PageNumber.ToString()),
            clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, examinationSearchObject.PageSize.ToString()),
            clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, examinationSearchObject.GlobalSearch),
            clConnObj.GetSqlParam("@rDoctorId", SqlDbType.VarChar,
                examinationSearchObject.DoctorEmployeeId > 0 ? examinationSearchObject.DoctorEmployeeId.ToString() : "")
            );
        }
        catch (Exception toDayVmsException)
        {
            // Same handling as the unpaged search: logged, not rethrown, and the empty DataSet
            // returned.
            Log.Error(toDayVmsException, toDayVmsException.Message);
        }
        return ExaminationListObject;
    }

    /// <summary>
    /// Paged search against the archive procedure, built from an Examination with exactly the
    /// parameter list of GetCommonExaminationHistoryListDSWithPagination. The two lists have to
    /// change together if both searches are to accept the same filters.
    /// </summary>
    public async Task<DataSet> GetArchiveSearchListWithPagination(
    Examination examinationSearchObject)
    {

        // Returned unchanged, with no tables, if the archive call throws.
        var ExaminationListObject = new DataSet();
        // Only the procedure name differs from the live paged search. An empty string is
        // still sent when DoctorEmployeeId is not positive.
        var DAMethodName = "[sExamination].[pExaminationArchiveSearchListGetWithPagination]";

        // As in the live version, @rDOJ is declared VarChar, while @rFromdate and @rTodate are
        // declared DateTime and are also given yyyy/MM/dd text or an empty string.
        try
        {
            ExaminationListObject = await clConnObj.getDataSetAsync(DAMethodName, CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, examinationSearchObject.Flag.ToString()),
            clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, examinationSearchObject.PageIndex.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
            clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.VarChar,
                examinationSearchObject.DepartmentId > 0 ? examinationSearchObject.DepartmentId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
            clConnObj.GetSqlParam("@rSetupId", SqlDbType.VarChar,
                examinationSearchObject.SetupId > 0 ? examinationSearchObject.SetupId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
            clConnObj.GetSqlParam("@rDesignationId", SqlDbType.VarChar,
                examinationSearchObject.DesignationId > 0 ? examinationSearchObject.DesignationId.ToString() : ""),
            clConnObj.GetSqlParam("@rStatusId", SqlDbType.VarChar,
                examinationSearchObject.StatusId > 0 ? examinationSearchObject.StatusId.ToString() : ""),
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rFromdate", SqlDbType.DateTime,
            examinationSearchObject.Fromdate != null ? Convert.ToDateTime(examinationSearchObject.Fromdate).ToString("yyyy/MM/dd") : string.Empty),
            clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime,
                examinationSearchObject.Todate != null ? Convert.ToDateTime(examinationSearchObject.Todate).ToString("yyyy/MM/dd") : string.Empty),
            clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, examinationSearchObject.HealthIndicatorId.ToString()),
            clConnObj.GetSqlParam("@rTag", SqlDbType.Int, examinationSearchObject.Tag.ToString()),
            clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar,
                examinationSearchObject.CompanyId > 0 ? examinationSearchObject.CompanyId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, examinationSearchObject.EmployeeTypeGroupId),
            clConnObj.GetSqlParam("@rDOJ", SqlDbType.VarChar,
            examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") != "0001/01/01" ? examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") != "1900/01/01" ? examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") : string.Empty : string.Empty),
            clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, examinationSearchObject.SortColumnName),
            clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, examinationSearchObject.IsAscendingOrder ? "1" : "0"),
            clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, examinationSearchObject.PageNumber.ToString()),
            clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, examinationSearchObject.PageSize.ToString()),
            clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, examinationSearchObject.GlobalSearch),
            clConnObj.GetSqlParam("@rDoctorId", SqlDbType.VarChar,
                examinationSearchObject.DoctorEmployeeId > 0 ? examinationSearchObject.DoctorEmployeeId.ToString() : "")
            );
        }
        catch (Exception toDayVmsException)
        {
            // Logged and swallowed like the other searches, so the empty DataSet below is what a
            // failed archive search returns.
            Log.Error(toDayVmsException, toDayVmsException.Message);
        }
        return ExaminationListObject;
    }

    /// <summary>
    /// Unpaged search from an ExaminationCustomSearch, whose DepartmentId, SetupId, DesignationId,
    /// StatusId, CompanyId and EmployeeTypeGroupId are strings. Each string id is passed on as it
    /// is unless it is null or empty, in which case an empty string is sent. string.IsNullOrEmpty
    /// does not treat whitespace as empty, so " " reaches the procedure unchanged. The .ToString()
    /// calls on these strings return the same text.
    /// </summary>
    public async Task<DataSet> GetCommonExaminationHistoryListDSCustomSearch(
        ExaminationCustomSearch examinationSearchObject)
     {
        // Stays the returned empty DataSet if anything below throws.
        var ExaminationListObject = new DataSet();
        // Shared with GetCommonExaminationHistoryListDS. This call sends no @rFlag or
        // @rContractorId, and it gives the page size as @lPageSize instead of @rPageSize.
        var DAMethodName = "[sExamination].[pExaminationCustomSearchListGet]";

        // Dates are handled as in the Examination-based searches: null from/to dates become an
        // empty string, and a joining date matching either fixed string becomes an empty string.
        try
        {
            // PageIndex, OrgId, MainTypeId, StoreLocationId, HealthIndicatorId, Tag and
            // EmployeeStoreLocationId go out through ToString with the Int type and no empty-value
            // check, unlike the string ids around them.
            ExaminationListObject = await clConnObj.getDataSetAsync(DAMethodName, CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, examinationSearchObject.PageIndex.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
            clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.VarChar,
                !string.IsNullOrEmpty(examinationSearchObject.DepartmentId) ? examinationSearchObject.DepartmentId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
            clConnObj.GetSqlParam("@rSetupId", SqlDbType.VarChar,
                !string.IsNullOrEmpty(examinationSearchObject.SetupId) ? examinationSearchObject.SetupId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
            clConnObj.GetSqlParam("@rDesignationId", SqlDbType.VarChar,
                !string.IsNullOrEmpty(examinationSearchObject.DesignationId) ? examinationSearchObject.DesignationId.ToString() : ""),
            clConnObj.GetSqlParam("@rStatusId", SqlDbType.VarChar,
                !string.IsNullOrEmpty(examinationSearchObject.StatusId) ? examinationSearchObject.StatusId.ToString() : ""),
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rFromdate", SqlDbType.DateTime,
            examinationSearchObject.Fromdate != null ? Convert.ToDateTime(examinationSearchObject.Fromdate).ToString("yyyy/MM/dd") : string.Empty),
            clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime,
                examinationSearchObject.Todate != null ? Convert.ToDateTime(examinationSearchObject.Todate).ToString("yyyy/MM/dd") : string.Empty),
            clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, examinationSearchObject.HealthIndicatorId.ToString()),
            clConnObj.GetSqlParam("@rTag", SqlDbType.Int, examinationSearchObject.Tag.ToString()),
            clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar,
                !string.IsNullOrEmpty(examinationSearchObject.CompanyId) ? examinationSearchObject.CompanyId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.VarChar,
                !string.IsNullOrEmpty(examinationSearchObject.EmployeeTypeGroupId) ? examinationSearchObject.EmployeeTypeGroupId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@lPageSize", SqlDbType.Int,examinationSearchObject.PageSize.ToString()),
            clConnObj.GetSqlParam("@rDOJ", SqlDbType.VarChar,
            examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") != "0001/01/01" ? examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") != "1900/01/01" ? examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") : string.Empty : string.Empty)
            );
        }
        catch (Exception clClnException)
        {
            // Logged and swallowed; the caller receives the empty DataSet.
            Log.Error(clClnException, clClnException.Message);
        }

        return ExaminationListObject;
    }

    public async Task<DataSet> GetCommonExaminationHistoryListDSCustomSearchWithPagination(
    ExaminationCustomSearch examinationSearchObject)
    {

        // Returned as is, with no tables, when the call throws.
        var ExaminationListObject = new DataSet();
        // Same procedure as GetCommonExaminationHistoryListDSWithPagination. That method sends
        // @rFlag but not @lPageSize or @rContractorId, and it uses numeric ids.
        var DAMethodName = "[sExamination].[pExaminationCustomSearchListGetWithPagination]";

        // IsAscendingOrder maps to "1" or "0". SortColumnName and GlobalSearch are passed as
        // given, with no empty-string substitution, unlike the id filters.
        try
        {
            // Like the unpaged custom search, this one sends EmployeeTypeGroupId as VarChar,
            // with an empty string when it is unset. It also sends both @lPageSize and @PageSize
            // from the same PageSize value, so a single setting drives both parameters.
            ExaminationListObject = await clConnObj.getDataSetAsync(DAMethodName, CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, examinationSearchObject.PageIndex.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
            clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.VarChar,
                !string.IsNullOrEmpty(examinationSearchObject.DepartmentId) ? examinationSearchObject.DepartmentId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
            clConnObj.GetSqlParam("@rSetupId", SqlDbType.VarChar,
                !string.IsNullOrEmpty(examinationSearchObject.SetupId) ? examinationSearchObject.SetupId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
            clConnObj.GetSqlParam("@rDesignationId", SqlDbType.VarChar,
                !string.IsNullOrEmpty(examinationSearchObject.DesignationId) ? examinationSearchObject.DesignationId.ToString() : ""),
            clConnObj.GetSqlParam("@rStatusId", SqlDbType.VarChar,
                !string.IsNullOrEmpty(examinationSearchObject.StatusId) ? examinationSearchObject.StatusId.ToString() : ""),
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rFromdate", SqlDbType.DateTime,
            examinationSearchObject.Fromdate != null ? Convert.ToDateTime(examinationSearchObject.Fromdate).ToString("yyyy/MM/dd") : string.Empty),
            clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime,
                examinationSearchObject.Todate != null ? Convert.ToDateTime(examinationSearchObject.Todate).ToString("yyyy/MM/dd") : string.Empty),
            clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, examinationSearchObject.HealthIndicatorId.ToString()),
            clConnObj.GetSqlParam("@rTag", SqlDbType.Int, examinationSearchObject.Tag.ToString()),
            clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar,
                !string.IsNullOrEmpty(examinationSearchObject.CompanyId) ? examinationSearchObject.CompanyId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.VarChar,
                !string.IsNullOrEmpty(examinationSearchObject.EmployeeTypeGroupId) ? examinationSearchObject.EmployeeTypeGroupId.ToString() : string.Empty),
            clConnObj.GetSqlParam("@lPageSize", SqlDbType.Int, examinationSearchObject.PageSize.ToString()),
            clConnObj.GetSqlParam("@rDOJ", SqlDbType.VarChar,
            examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") != "0001/01/01" ? examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") != "1900/01/01" ? examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") : string.Empty : string.Empty),
            clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, examinationSearchObject.SortColumnName),
            clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, examinationSearchObject.IsAscendingOrder ? "1" : "0"),
            clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, examinationSearchObject.PageNumber.ToString()),
            clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, examinationSearchObject.PageSize.ToString()),
            clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, examinationSearchObject.GlobalSearch),
            clConnObj.GetSqlParam("@rDoctorId", SqlDbType.NVarChar,
                !string.IsNullOrEmpty(examinationSearchObject.DoctorEmployeeId) ? examinationSearchObject.DoctorEmployeeId.ToString() : ""),
            clConnObj.GetSqlParam("@rContractorId", SqlDbType.VarChar,
                !string.IsNullOrEmpty(examinationSearchObject.ContractorId) ? examinationSearchObject.ContractorId.ToString() : string.Empty)
            );


        }
        catch (Exception clClnException)
        {
            // As in the other four searches, the exception ends here after logging and is not
            // passed to the caller.
            Log.Error(clClnException, clClnException.Message);
        }

        // A successful call returns the DataSet from getDataSetAsync; a failed one returns the
        // empty DataSet from the start of the method.
        return ExaminationListObject;
    }
}
