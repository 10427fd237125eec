/*
 * Fetches health-indicator data for a portal by running stored procedures in the sExamination
 * schema and wrapping the returned rows in response objects. Each list method converts the filter
 * values on its input object to strings, passes them with SQL types to the clConn helper, runs one
 * procedure, and then sets a status code: 1 with the rows, 3 when no rows come back, or -1 after
 * logging an exception. Between calls the class keeps nothing except the connection options it
 * stores, and every database call builds its helper from those options. The configuration lookup
 * at the end differs: it returns a bare list, and a failure shows only in the log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core;
using LordeFen.Portal.Portal.Entity;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text.Json;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Framework.UtilityBE;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Instances hold only the connection options, so each result depends on the database call made
    /// inside the method that returns it.
    /// </summary>
    public class HealthIndicatorService
    {
        /// <summary>
        /// Kept so that each read of clConnObj can build a helper from the same connection
        /// settings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public HealthIndicatorService(IOptions<ConnectionStrings> _strConnectionString)
        {
            // The options are stored unchanged; nothing is resolved or opened until a query method
            // reads clConnObj.
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read of this property builds a new clConn. Within one method, the GetSqlParam calls
        /// and the ExecuteSQLAsync call each read it, so they work on separate instances that share
        /// the same options.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        #region Health Indicator

        #region GetSectorwiseHealthIndicatorList
        /// <summary>
        /// GetSectorwiseHealthIndicatorList
        /// </summary>
        public async Task<HealthIndexTrendList> GetSectorwiseHealthIndicatorList(HealthIndexTrendIn HealtIndexTrendInObj)
        {
            // The response object returned on every path; its status code and message are set
            // below depending on how the query ends.
            HealthIndexTrendList RoundListObj = new HealthIndexTrendList();
            // Starts as an empty list rather than null and is replaced by the query result, so the
            // Count check after the try block reads the rows actually returned.
            List<HealthIndexTrendOut> HealthIndexTrendOutList = new List<HealthIndexTrendOut>();
            try {
                // Although it shares its name with the overload below, this overload takes
                // HealthIndexTrendIn and calls the index graph procedure, filtered only by
                // organisation and employee.
                string strSql = "[sExamination].[pMobHealthIndexGraphGet]";

                // Each input value goes through ToString and is sent with the SQL type given
                // beside it. For example, OrgId 12 becomes "12" typed as Int. ToList materialises
                // the rows so that Count can be read afterwards.
                HealthIndexTrendOutList = (await clConnObj.ExecuteSQLAsync<HealthIndexTrendOut>(strSql, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgID", SqlDbType.Int, (HealtIndexTrendInObj.OrgId).ToString()),
                clConnObj.GetSqlParam("@rEmployeeID", SqlDbType.BigInt, (HealtIndexTrendInObj.EmployeeId).ToString())
                )).ToList();
                // Success is set before the empty check, which may overwrite it with 3.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndexTrendOut = HealthIndexTrendOutList;
            } catch (Exception ex) {
                // The exception is logged with its message, and the caller gets only a generic
                // text. On this path the row list is never attached to the response.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
             }

            // A list count cannot be negative, so this branch is the zero-row case. With 0 rows
            // the response carries code 3 and the empty list attached above. With 4 rows it keeps
            // code 1 and all four rows.
            if (HealthIndexTrendOutList.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            // Both this return and the one above hand back the same object; only the status fields
            // differ.
            return RoundListObj;
        }
        #endregion GetSectorwiseHealthIndicatorList

        #region GetSectorwiseHealthIndicatorList
        /// <summary>
        /// GetSectorwiseHealthIndicatorList
        /// </summary>
        public async Task<HealthIndicatorSectorList> GetSectorwiseHealthIndicatorList(HealthIndicatorSectorIn HealthIndicatorSectorInObj)
        {
            HealthIndicatorSectorList RoundListObj = new HealthIndicatorSectorList();
            List<HealthIndicatorSectorOut> HealthIndicatorSectorOutList = new List<HealthIndicatorSectorOut>();
            try {
                // This procedure takes the full filter set: organisation, setup group, sector,
                // vertical, company group, company, grade, function, store location, employee type
                // group and the current flag.
                string strSql = "[sExamination].[pMobHealthIndicatorSectorGet]";

                // The organisational identifiers are sent as VarChar, while org, employee type
                // group and current flag are sent as Int. If any property here is a null reference
                // type, ToString throws inside the try block and the method returns -1.
                HealthIndicatorSectorOutList = (await clConnObj.ExecuteSQLAsync<HealthIndicatorSectorOut>(strSql, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (HealthIndicatorSectorInObj.OrgId).ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, (HealthIndicatorSectorInObj.SetupGroupId).ToString()),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, (HealthIndicatorSectorInObj.SectorId).ToString()),
                clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, (HealthIndicatorSectorInObj.VerticalId).ToString()),
                clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, (HealthIndicatorSectorInObj.CompanyGroupId).ToString()),
                clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, (HealthIndicatorSectorInObj.CompanyId).ToString()),
                clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, (HealthIndicatorSectorInObj.GradeId).ToString()),
                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, (HealthIndicatorSectorInObj.FunctionId).ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, (HealthIndicatorSectorInObj.StoreLocationId).ToString()),
                clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.Int, (HealthIndicatorSectorInObj.EmployeeTypeGroupId).ToString()),
                clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.Int, (HealthIndicatorSectorInObj.IsCurrent).ToString())
                )).ToList();
                // Code 1 holds only when at least one row came back; the check below replaces it
                // otherwise.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndicatorSectorOut = HealthIndicatorSectorOutList;
            } catch (Exception ex) {
                // The same failure handling as the trend overload: the full exception goes to the
                // log and a generic message goes into the response.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
             }

            // An empty sector result is reported as code 3, not as an error.
            if (HealthIndicatorSectorOutList.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
        #endregion GetSectorwiseHealthIndicatorList

        #region GetVerticalwiseHealthIndicatorList
        /// <summary>
        /// GetVerticalwiseHealthIndicatorList
        /// </summary>
        public async Task<HealthIndicatorVerticalList> GetVerticalwiseHealthIndicatorList(HealthIndicatorVerticalIn HealthIndicatorVerticalInObj)
        {
            HealthIndicatorVerticalList RoundListObj = new HealthIndicatorVerticalList();
            List<HealthIndicatorVerticalOut> HealthIndicatorVerticalOutList = new List<HealthIndicatorVerticalOut>();
            try {
                // The parameter list matches the sector query exactly; only the procedure and the
                // row type differ.
                string strSql = "[sExamination].[pMobHealthIndicatorVerticalGet]";

                // The values are converted and typed the same way as in the sector query, so a
                // caller can reuse one set of filter values across both.
                HealthIndicatorVerticalOutList = (await clConnObj.ExecuteSQLAsync<HealthIndicatorVerticalOut>(strSql, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (HealthIndicatorVerticalInObj.OrgId).ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, (HealthIndicatorVerticalInObj.SetupGroupId).ToString()),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, (HealthIndicatorVerticalInObj.SectorId).ToString()),
                clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, (HealthIndicatorVerticalInObj.VerticalId).ToString()),
                clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, (HealthIndicatorVerticalInObj.CompanyGroupId).ToString()),
                clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, (HealthIndicatorVerticalInObj.CompanyId).ToString()),
                clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, (HealthIndicatorVerticalInObj.GradeId).ToString()),
                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, (HealthIndicatorVerticalInObj.FunctionId).ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, (HealthIndicatorVerticalInObj.StoreLocationId).ToString()),
                clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.Int, (HealthIndicatorVerticalInObj.EmployeeTypeGroupId).ToString()),
                clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.Int, (HealthIndicatorVerticalInObj.IsCurrent).ToString())
                )).ToList();
                // Set first, and replaced by 3 below when no vertical rows come back.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndicatorVerticalOut = HealthIndicatorVerticalOutList;
            } catch (Exception ex) {
                // Any failure while building parameters or running the query ends here with code
                // -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
             }

            // The zero-row case again, detected after the try block so that it cannot be confused
            // with a failure.
            if (HealthIndicatorVerticalOutList.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
        #endregion GetVerticalwiseHealthIndicatorList

        #region GetLocationwiseHealthIndicatorList
        /// <summary>
        /// GetLocationwiseHealthIndicatorList
        /// </summary>
        public async Task<HealthIndicatorLocationList> GetLocationwiseHealthIndicatorList(HealthIndicatorLocationIn HealthIndicatorLocationInObj)
        {
            HealthIndicatorLocationList RoundListObj = new HealthIndicatorLocationList();
            List<HealthIndicatorLocationOut> HealthIndicatorLocationOutList = new List<HealthIndicatorLocationOut>();
            try {
                // This location query adds @rFlag to the sector filter set, passed last as an Int.
                string strSql = "[sExamination].[pMobHealthIndicatorLocationGet]";

                // Flag goes through ToString like the other filters, so its value reaches the
                // procedure as text typed Int.
                HealthIndicatorLocationOutList = (await clConnObj.ExecuteSQLAsync<HealthIndicatorLocationOut>(strSql, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (HealthIndicatorLocationInObj.OrgId).ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, (HealthIndicatorLocationInObj.SetupGroupId).ToString()),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, (HealthIndicatorLocationInObj.SectorId).ToString()),
                clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, (HealthIndicatorLocationInObj.VerticalId).ToString()),
                clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, (HealthIndicatorLocationInObj.CompanyGroupId).ToString()),
                clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, (HealthIndicatorLocationInObj.CompanyId).ToString()),
                clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, (HealthIndicatorLocationInObj.GradeId).ToString()),
                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, (HealthIndicatorLocationInObj.FunctionId).ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, (HealthIndicatorLocationInObj.StoreLocationId).ToString()),
                clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.Int, (HealthIndicatorLocationInObj.EmployeeTypeGroupId).ToString()),
                clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.Int, (HealthIndicatorLocationInObj.IsCurrent).ToString()),
                clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, (HealthIndicatorLocationInObj.Flag).ToString())
                )).ToList();
                // Success is set here, and the empty check below may still downgrade it to 3.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndicatorLocationOut = HealthIndicatorLocationOutList;
            } catch (Exception ex) {
                // Logged and reported as -1; the location list is not attached on this path.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
             }

            // With no location rows, the response carries code 3.
            if (HealthIndicatorLocationOutList.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
        #endregion GetLocationwiseHealthIndicatorList

        #region GetEmployeewiseHealthIndicatorList
        /// <summary>
        /// GetEmployeewiseHealthIndicatorList
        /// </summary>
        public async Task<HealthIndicatorEmployeeList> GetEmployeewiseHealthIndicatorList(HealthIndicatorEmployeeIn HealthIndicatorEmployeeInObj)
        {
            HealthIndicatorEmployeeList RoundListObj = new HealthIndicatorEmployeeList();
            List<HealthIndicatorEmployeeOut> HealthIndicatorEmployeeOutList = new List<HealthIndicatorEmployeeOut>();
            try {
                string strSql = "[sExamination].[pMobHealthIndicatorEmployeeGet]";
                // This name table pairs tid with Id and HealthIndex with Percentage. It exists
                // only for the employee query; no other method here builds one.
                var customMapping = new Dictionary<string, string>
                {
                    { "tid", "Id" },
                    { "HealthIndex", "Percentage" }

                };
                // The table is handed to the helper for HealthIndicatorEmployeeOut before the
                // query runs, through its own read of clConnObj.
                clConnObj.customMapper<HealthIndicatorEmployeeOut>(customMapping);

                // Here @rFlag comes before @rEmployeeTypeGroupid, unlike the location query where
                // it is last. Each parameter still carries its own name.
                HealthIndicatorEmployeeOutList = (await clConnObj.ExecuteSQLAsync<HealthIndicatorEmployeeOut>(strSql, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (HealthIndicatorEmployeeInObj.OrgId).ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, (HealthIndicatorEmployeeInObj.SetupGroupId).ToString()),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, (HealthIndicatorEmployeeInObj.SectorId).ToString()),
                clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, (HealthIndicatorEmployeeInObj.VerticalId).ToString()),
                clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, (HealthIndicatorEmployeeInObj.CompanyGroupId).ToString()),
                clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, (HealthIndicatorEmployeeInObj.CompanyId).ToString()),
                clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, (HealthIndicatorEmployeeInObj.GradeId).ToString()),
                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, (HealthIndicatorEmployeeInObj.FunctionId).ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, (HealthIndicatorEmployeeInObj.StoreLocationId).ToString()),
                clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, (HealthIndicatorEmployeeInObj.Flag).ToString()),
                clConnObj.GetSqlParam("@rEmployeeTypeGroupid", SqlDbType.Int, (HealthIndicatorEmployeeInObj.EmployeeTypeGroupId).ToString()),
                clConnObj.GetSqlParam("@rIsCurrent", SqlDbType.Int, (HealthIndicatorEmployeeInObj.IsCurrent).ToString())
                )).ToList();
                // Code 1 requires at least one employee row, as checked below.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.HealthIndicatorEmployeeOut = HealthIndicatorEmployeeOutList;
            } catch (Exception ex) {
                // A failure in the mapping step or the query both end here with code -1.
                Log.Error(ex, ex.Message);
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return RoundListObj;
             }

            // With no employee rows, the response carries code 3 and an empty list.
            if (HealthIndicatorEmployeeOutList.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
        #endregion GetEmployeewiseHealthIndicatorList

        #region BindIndicatorConfigurationDetails
        /// <summary>
        /// BindIndicatorConfigurationDetails
        /// </summary>
        public async Task<List<IndicatorConfiguration>> BindIndicatorConfigurationDetails()
        {
            // Starts empty, so the caller gets an empty list rather than null when the query
            // fails.
            List<IndicatorConfiguration> CommonMasterDataList = new List<IndicatorConfiguration>();
            try
            {
                // No filter parameters are sent; the procedure is called as it stands.
                string strSql = "[sExamination].[pBindIndicatorConfigurationDetails]";
                // ToList turns the rows into the list returned to the caller.
                CommonMasterDataList = (await clConnObj.ExecuteSQLAsync<IndicatorConfiguration>(strSql, CommandType.StoredProcedure)).ToList();
           }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            // Unlike the other methods, this one has no status code. An empty list can mean either
            // no rows or a logged failure, and only the log tells the two apart.
            return CommonMasterDataList;
        }
        #endregion BindIndicatorConfigurationDetails

        #endregion Health Indicator
    }
}
