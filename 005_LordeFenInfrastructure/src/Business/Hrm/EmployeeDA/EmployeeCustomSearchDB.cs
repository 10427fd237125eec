/*
 * Runs employee searches, column lookups and report exports against SQL Server stored procedures
 * and returns their rows or scalar results. Each public method builds a parameter array from an
 * EmployeeCustomSearch object, or from none, and sends it through a fresh clConn to one procedure.
 * Each method catches every exception, logs it through Serilog and returns an empty result in its
 * place. The methods share no state except the injected connection options, so they can be called
 * in any order. The export method is the only one that changes what the database returns: it
 * rewrites one word in the returned string.
 */
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Serilog;
using System.Data;
using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class EmployeeCustomSearchDB
    {
        /// <summary>
        /// Injected connection-string options; the class only stores them and hands them to each
        /// new clConn.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public EmployeeCustomSearchDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Expression-bodied property, so every access constructs a new clConn. Within one method,
        /// each GetSqlParam call and the execute call therefore run on separate instances, and no
        /// connection object outlives a call.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        //SPROCS
        #region Custom Search
        public async Task<List<EmployeeCustomSearch>> GetEmployeeCustomSearchList(EmployeeCustomSearch EmployeeCustomSearchObject)
        {
            // Starts as an empty list so that a failed call returns an empty list rather than
            // null.
            List<EmployeeCustomSearch> EmployeeCustomSearchList = new();
            var QpName = "sHrm.pEmployeeCustomSearchGet";
            try
            {
                // Every value is passed to GetSqlParam as a string and paired with the SqlDbType
                // named beside it. The ascending flag becomes "1" or "0", and dates use
                // yyyy-MM-dd, so 5 March 1990 is sent as "1990-03-05". A null UIDNumber is sent as
                // "". The user id comes from the current SessionHelper security session rather
                // than from the search object, so the same filters can return different rows for
                // different signed-in users.
                IEnumerable<EmployeeCustomSearch?> EmployeeCustomSearchDataSet = await clConnObj.ExecuteSQLAsync<EmployeeCustomSearch>(QpName, CommandType.StoredProcedure, new[]
                    {
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, EmployeeCustomSearchObject.Code.ToString()),
                        clConnObj.GetSqlParam("@rFirstName", SqlDbType.NVarChar, EmployeeCustomSearchObject.FirstName.ToString()),
                        clConnObj.GetSqlParam("@rLastName", SqlDbType.NVarChar, EmployeeCustomSearchObject.LastName.ToString()),
                        clConnObj.GetSqlParam("@rContractorId", SqlDbType.NVarChar, EmployeeCustomSearchObject.ContractorId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.NVarChar, EmployeeCustomSearchObject.EmployeeTypeId.ToString()),
                        clConnObj.GetSqlParam("@rStatusId", SqlDbType.NVarChar, EmployeeCustomSearchObject.StatusId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeLocationId",SqlDbType.Int, EmployeeCustomSearchObject.EmployeeLocationId.ToString()),
                        clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.NVarChar, EmployeeCustomSearchObject.OrganizationDepartmentId.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.NVarChar, EmployeeCustomSearchObject.DepartmentGroupId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.NVarChar, EmployeeCustomSearchObject.EmployeeCompanyId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeCompanyGroupId", SqlDbType.NVarChar, EmployeeCustomSearchObject.EmployeeCompanyGroupId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeJobTitleId", SqlDbType.NVarChar, EmployeeCustomSearchObject.EmployeeJobTitleId.ToString()),
                        clConnObj.GetSqlParam("@rReligionId", SqlDbType.NVarChar, EmployeeCustomSearchObject.ReligionId.ToString()),
                        clConnObj.GetSqlParam("@rMaritalStatusId", SqlDbType.NVarChar, EmployeeCustomSearchObject.MaritalStatusId.ToString()),
                        clConnObj.GetSqlParam("@rQualificationId", SqlDbType.NVarChar, EmployeeCustomSearchObject.QualificationId.ToString()),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.NVarChar, EmployeeCustomSearchObject.GenderId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeDesignationId", SqlDbType.NVarChar, EmployeeCustomSearchObject.EmployeeDesignationId.ToString()),
                        clConnObj.GetSqlParam("@rBloodGroupId", SqlDbType.NVarChar, EmployeeCustomSearchObject.BloodGroupId.ToString()),
                        clConnObj.GetSqlParam("@rMedicalCoverageId", SqlDbType.NVarChar, EmployeeCustomSearchObject.MedicalCoverageId.ToString()),
                        clConnObj.GetSqlParam("@rDOBFromDate", SqlDbType.Date, EmployeeCustomSearchObject.DOBFromDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rDOBToDate", SqlDbType.Date, EmployeeCustomSearchObject.DOBToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rDOJFromDate", SqlDbType.Date, EmployeeCustomSearchObject.DOJFromDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rDOJToDate", SqlDbType.Date, EmployeeCustomSearchObject.DOJToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EmployeeCustomSearchObject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId",SqlDbType.Int, EmployeeCustomSearchObject.EmployeeStoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rUIDNumber", SqlDbType.NVarChar, EmployeeCustomSearchObject.UIDNumber ?? ""),
                        clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, EmployeeCustomSearchObject.TargetGroupId.ToString()),
                        clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, EmployeeCustomSearchObject.SortColumnName),
                        clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, EmployeeCustomSearchObject.IsAscendingOrder ? "1" : "0"),
                        clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, EmployeeCustomSearchObject.PageNumber.ToString()),
                        clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, EmployeeCustomSearchObject.PageSize.ToString()),
                        clConnObj.GetSqlParam("@rNationalityId", SqlDbType.NVarChar, EmployeeCustomSearchObject.NationalityId.ToString()),
                        clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, EmployeeCustomSearchObject.GlobalSearch),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                    }
                );
                // Materializes the rows into a list before the method returns.
                EmployeeCustomSearchList = EmployeeCustomSearchDataSet.ToList();
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so a caller cannot tell a failed query
                // from a search with no matches.
                Log.Error(ex, ex.Message);
            }
            return EmployeeCustomSearchList;
        }

        /// <summary>
        /// Takes no input and returns whatever rows sHrm.pEmployeeColumnNameGet yields, mapped onto
        /// EmployeeCustomSearch objects.
        /// </summary>
        public async Task<List<EmployeeCustomSearch>> GetEmployeeColumnNameList()
        {
            List<EmployeeCustomSearch> EmployeeCustomSearchList = new();
            var QpName = "sHrm.pEmployeeColumnNameGet";

            try
            {
                // Passes an empty parameter array because the procedure is called with no
                // arguments.
                IEnumerable<EmployeeCustomSearch?> EmployeeCustomSearchDataSet = await clConnObj.ExecuteSQLAsync<EmployeeCustomSearch>(QpName, CommandType.StoredProcedure, Array.Empty<SqlParameter>());
                EmployeeCustomSearchList = EmployeeCustomSearchDataSet.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeCustomSearchList;
        }

        public async Task<string> GetEmployeeGenerateReportList(EmployeeCustomSearch EmployeeCustomSearchObject)
        {
            // Stays String.Empty if the call throws. The later Regex.Replace then runs on an empty
            // string, and the method returns "".
            String ExportUrl = String.Empty;
            var QpName = "sHrm.pEmployeeGenerateReport_Export";

            var result = String.Empty;

            try
            {
                // Unlike the search method, this sends ColumnName, Id, Title, IsCommon and
                // CreatedUserId. It does not send paging, sorting, the global search text, the
                // department group, UIDNumber, the target group or the session user id. Most
                // string fields are passed as they are, not through ToString. The procedure's
                // single scalar result is taken as a string.
                ExportUrl = await clConnObj.ExecuteSQLScalarAsync(QpName, CommandType.StoredProcedure, new[]
                   {
                        clConnObj.GetSqlParam("@rColumnName", SqlDbType.NVarChar, EmployeeCustomSearchObject.ColumnName),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, EmployeeCustomSearchObject.Code),
                        clConnObj.GetSqlParam("@rFirstName", SqlDbType.NVarChar, EmployeeCustomSearchObject.FirstName),
                        clConnObj.GetSqlParam("@rLastName", SqlDbType.NVarChar, EmployeeCustomSearchObject.LastName),
                        clConnObj.GetSqlParam("@rContractorId", SqlDbType.NVarChar, EmployeeCustomSearchObject.ContractorId),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.NVarChar, EmployeeCustomSearchObject.EmployeeTypeId),
                        clConnObj.GetSqlParam("@rStatusId", SqlDbType.NVarChar, EmployeeCustomSearchObject.StatusId),
                        clConnObj.GetSqlParam("@rEmployeeLocationId",SqlDbType.Int, EmployeeCustomSearchObject.EmployeeLocationId),
                        clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.NVarChar, EmployeeCustomSearchObject.OrganizationDepartmentId),
                        clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.NVarChar, EmployeeCustomSearchObject.EmployeeCompanyId),
                        clConnObj.GetSqlParam("@rEmployeeCompanyGroupId", SqlDbType.NVarChar, EmployeeCustomSearchObject.EmployeeCompanyGroupId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeJobTitleId", SqlDbType.NVarChar, EmployeeCustomSearchObject.EmployeeJobTitleId),
                        clConnObj.GetSqlParam("@rReligionId", SqlDbType.NVarChar, EmployeeCustomSearchObject.ReligionId),
                        clConnObj.GetSqlParam("@rMaritalStatusId", SqlDbType.NVarChar, EmployeeCustomSearchObject.MaritalStatusId),
                        clConnObj.GetSqlParam("@rQualificationId", SqlDbType.NVarChar, EmployeeCustomSearchObject.QualificationId),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.NVarChar, EmployeeCustomSearchObject.GenderId),
                        clConnObj.GetSqlParam("@rEmployeeDesignationId", SqlDbType.NVarChar, EmployeeCustomSearchObject.EmployeeDesignationId),
                        clConnObj.GetSqlParam("@rBloodGroupId", SqlDbType.NVarChar, EmployeeCustomSearchObject.BloodGroupId),
                        clConnObj.GetSqlParam("@rMedicalCoverageId", SqlDbType.NVarChar, EmployeeCustomSearchObject.MedicalCoverageId),
                        clConnObj.GetSqlParam("@rDOBFromDate", SqlDbType.Date, EmployeeCustomSearchObject.DOBFromDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rDOBToDate", SqlDbType.Date, EmployeeCustomSearchObject.DOBToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rDOJFromDate", SqlDbType.Date, EmployeeCustomSearchObject.DOJFromDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rDOJToDate", SqlDbType.Date, EmployeeCustomSearchObject.DOJToDate.ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EmployeeCustomSearchObject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmployeeCustomSearchObject.Id.ToString()),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, EmployeeCustomSearchObject.Title),
                        clConnObj.GetSqlParam("@rIsCommon", SqlDbType.Bit, EmployeeCustomSearchObject.IsCommon.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, EmployeeCustomSearchObject.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rNationalityId", SqlDbType.NVarChar, EmployeeCustomSearchObject.NationalityId),
                    }
                );
            }
            catch (Exception ex)
            {
                // On failure the error is logged, and ExportUrl keeps its empty default.
                Log.Error(ex, ex.Message);
            }

            // The scalar call may yield null. Skipping the replace in that case leaves result as
            // String.Empty, so this method's callers never receive null.
            if (ExportUrl != null)
            {
                // Replaces the whole word Vertical, in any letter case, with Sub Business. For
                // example, "Employee vertical list" becomes "Employee Sub Business list". Because
                // \b marks word boundaries and the underscore counts as a word character,
                // "Verticals" and "Vertical_Report" are left unchanged.
                result = Regex.Replace(ExportUrl, @"\bVertical\b", "Sub Business", RegexOptions.IgnoreCase);
            }

            return result;
        }

        /// <summary>
        /// Returns rows from sHrm.pEmployeeCustomReportListGet. The only filters sent are the
        /// search object's CreatedUserId and OrgId.
        /// </summary>
        public async Task<List<EmployeeCustomSearch>> GetEmployeeCustomReportList(EmployeeCustomSearch EmployeeCustomSearchObject)
        {
            List<EmployeeCustomSearch> EmployeeCustomSearchList = new();
            var QpName = "sHrm.pEmployeeCustomReportListGet";
            try
            {
                IEnumerable<EmployeeCustomSearch?> EmployeeCustomSearchDataSet = await clConnObj.ExecuteSQLAsync<EmployeeCustomSearch>(QpName, CommandType.StoredProcedure, new[]
                    {
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, EmployeeCustomSearchObject.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EmployeeCustomSearchObject.OrgId.ToString()),
                    }
                );
                // Materializes the result. If the call fails, this line is skipped and the list
                // stays empty.
                EmployeeCustomSearchList = EmployeeCustomSearchDataSet.ToList();
            }
            catch (Exception ex)
            {
                // Logged and swallowed like the other methods, so an empty list can mean either an
                // error or no rows.
                Log.Error(ex, ex.Message);
            }
            return EmployeeCustomSearchList;
        }
        #endregion
    }
}
