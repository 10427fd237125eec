/*
 * Runs three stored procedures that report periodic examination counts and wraps each result in an
 * ExaminationSummaryList carrying a status code and message. Each method builds clConn instances
 * through the clConnObj property and binds filter fields from one ExaminationSummaryIn object as
 * SQL parameters. It then turns the returned rows into a list. Status codes follow one scheme: 1
 * for success, -1 when an exception was logged, and 3 when the location-wise or employee-wise
 * query returned no rows. The class holds no state beyond the injected connection-string options,
 * so its methods can be called in any order.
 */
#region Namespace

using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;

#endregion Namespace

namespace LordeFen.Portal.Portal.Service
{
    public class ExaminationSummaryService
    {
        /// <summary>
        /// Connection-string options from dependency injection. This is the only field, and it is
        /// handed to every clConn the class creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public ExaminationSummaryService(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read constructs a new clConn from the stored options. Nothing is cached, so every
        /// clConnObj use inside a method works on a separate instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Location-wise counts from pMobPeriodicExaminationAllDetail. The results are filtered by
        /// organisation, user and round group, plus the string sector, vertical, company group,
        /// company, grade, function and store-location filters, and end up in
        /// ExaminationSummaryLocationOut.
        /// </summary>
        public async Task<ExaminationSummaryList> GetLocationWiseExaminationCountList(ExaminationSummaryIn ExaminationSummaryInObj)
        {
            ExaminationSummaryList ExaminationSummaryListObj = new ExaminationSummaryList();
            List<ExaminationSummaryOut> ExaminationSummaryOutList = new List<ExaminationSummaryOut>();
            string sqlSelect = "[sExamination].[pMobPeriodicExaminationAllDetail]";
            try
            {
                // Pairs result column names, several of them containing spaces, with the
                // ExaminationSummaryOut property names they feed. For example, the column
                // "Absolute Pending Based on Freeze" pairs with AbsolutePendingBasedonFreeze.
                var customMappings = new Dictionary<string, string>
                {
                    { "ID", "Id" },
                    { "Location Employee", "LocationEmployee" },
                    { "Freezed Employee", "FreezedEmployee" },
                    { "Examined Employee", "ExaminedEmployee" },
                    { "Absolute Pending Based on Freeze", "AbsolutePendingBasedonFreeze" }
                };
                // Hands the pairs to clConn's customMapper for ExaminationSummaryOut ahead of the
                // query call.
                clConnObj.customMapper<ExaminationSummaryOut>(customMappings);
                // Numeric ids are turned into strings with ToString before GetSqlParam binds them
                // under the given SqlDbType; string filters are passed unchanged. The
                // store-location filter here uses the string strStoreLocationId, not the numeric
                // StoreLocationId.
                ExaminationSummaryOutList = (await clConnObj.ExecuteSQLAsync<ExaminationSummaryOut>(sqlSelect, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationSummaryInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, ExaminationSummaryInObj.UserId.ToString()),
                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.BigInt, ExaminationSummaryInObj.RoundGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, ExaminationSummaryInObj.SectorId),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, ExaminationSummaryInObj.VerticalId),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, ExaminationSummaryInObj.CompanyGroupId),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, ExaminationSummaryInObj.CompanyId),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, ExaminationSummaryInObj.GradeId),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, ExaminationSummaryInObj.FunctionId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, ExaminationSummaryInObj.strStoreLocationId)
                })).ToList();
                // These lines are reached only after the list has been assigned. An exception
                // anywhere in the query skips straight to the catch block, so no success status is
                // left behind.
                ExaminationSummaryListObj.StatusCode = 1;
                ExaminationSummaryListObj.StatusMessage = "Success";
                ExaminationSummaryListObj.ExaminationSummaryLocationOut = ExaminationSummaryOutList;
            }
            catch (Exception ex)
            {
                // Logs through Serilog and returns at once with StatusCode -1, without setting
                // ExaminationSummaryLocationOut.
                Serilog.Log.Error(ex, ex.Message);
                ExaminationSummaryListObj.StatusCode = -1;
                ExaminationSummaryListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return ExaminationSummaryListObj;
            }
            // Runs only after a successful query. With 0 rows the success status is overwritten
            // with 3 and "No Record Found", and the empty list stays attached; with 5 rows the
            // status stays 1.
            if (ExaminationSummaryOutList.Count <= 0)
            {
                ExaminationSummaryListObj.StatusCode = 3;
                ExaminationSummaryListObj.StatusMessage = "No Record Found";
                return ExaminationSummaryListObj;
            }
            return ExaminationSummaryListObj;
        }
        /// <summary>
        /// Employee-wise list from pMobExaminationSummaryEmployeeList, returned in
        /// ExaminationSummaryEmployeeOut. Compared with the location-wise call, it also sends
        /// numeric StoreLocationId, TypeId and StateID as BigInt, and it registers no custom column
        /// mapping.
        /// </summary>
        public async Task<ExaminationSummaryList> GetEmployeeWiseExaminationCountList(ExaminationSummaryIn ExaminationSummaryInObj)
        {
            ExaminationSummaryList ExaminationSummaryListObj = new ExaminationSummaryList();
            List<ExaminationSummaryEmpListOut> ExaminationSummaryEmployeeOutList = new List<ExaminationSummaryEmpListOut>();
            string sqlSelect = "[sExamination].[pMobExaminationSummaryEmployeeList]";
            try
            {
                // Both forms of the store location are sent: @rstoreLocationId carries the numeric
                // id as BigInt and @rstrStoreLocationId carries the string form.
                ExaminationSummaryEmployeeOutList = (await clConnObj.ExecuteSQLAsync<ExaminationSummaryEmpListOut>(sqlSelect, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationSummaryInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, ExaminationSummaryInObj.UserId.ToString()),
                    clConnObj.GetSqlParam("@rstoreLocationId", SqlDbType.BigInt, ExaminationSummaryInObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.BigInt, ExaminationSummaryInObj.RoundGroupId.ToString()),
                    clConnObj.GetSqlParam("@rTypeId", SqlDbType.BigInt, ExaminationSummaryInObj.TypeId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, ExaminationSummaryInObj.SectorId),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, ExaminationSummaryInObj.VerticalId),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, ExaminationSummaryInObj.CompanyGroupId),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, ExaminationSummaryInObj.CompanyId),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, ExaminationSummaryInObj.GradeId),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, ExaminationSummaryInObj.FunctionId),
                    clConnObj.GetSqlParam("@rstrStoreLocationId", SqlDbType.VarChar, ExaminationSummaryInObj.strStoreLocationId),
                    clConnObj.GetSqlParam("@rStateID", SqlDbType.BigInt, ExaminationSummaryInObj.StateID.ToString())
                })).ToList();

                ExaminationSummaryListObj.StatusCode = 1;
                ExaminationSummaryListObj.StatusMessage = "Success";
                ExaminationSummaryListObj.ExaminationSummaryEmployeeOut = ExaminationSummaryEmployeeOutList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                ExaminationSummaryListObj.StatusCode = -1;
                ExaminationSummaryListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return ExaminationSummaryListObj;
            }
            // Same empty check as the location-wise method. No rows turns the success status into
            // 3 "No Record Found" before returning.
            if (ExaminationSummaryEmployeeOutList.Count <= 0)
            {
                ExaminationSummaryListObj.StatusCode = 3;
                ExaminationSummaryListObj.StatusMessage = "No Record Found";
                return ExaminationSummaryListObj;
            }

            return ExaminationSummaryListObj;
        }

        /// <summary>
        /// Type-wise counts from pMobPeriodicExaminationDataGet, using the same column renames and
        /// the same output property as the location-wise method. It adds StateId as VarChar and
        /// FilterTypeId as Int to the parameters.
        /// </summary>
        public async Task<ExaminationSummaryList> GetTypeWiseExaminationCountList(ExaminationSummaryIn ExaminationSummaryInObj)
        {
            ExaminationSummaryList ExaminationSummaryListObj = new ExaminationSummaryList();
            List<ExaminationSummaryOut> ExaminationSummaryOutList = new List<ExaminationSummaryOut>();
            string sqlSelect = "[sExamination].[pMobPeriodicExaminationDataGet]";
            try
            {
                var customMappings = new Dictionary<string, string>
                {
                    { "ID", "Id" },
                    { "Location Employee", "LocationEmployee" },
                    { "Freezed Employee", "FreezedEmployee" },
                    { "Examined Employee", "ExaminedEmployee" },
                    { "Absolute Pending Based on Freeze", "AbsolutePendingBasedonFreeze" }
                };
                clConnObj.customMapper<ExaminationSummaryOut>(customMappings);
                ExaminationSummaryOutList = (await clConnObj.ExecuteSQLAsync<ExaminationSummaryOut>(sqlSelect, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationSummaryInObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, ExaminationSummaryInObj.UserId.ToString()),
                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.BigInt, ExaminationSummaryInObj.RoundGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, ExaminationSummaryInObj.SectorId),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, ExaminationSummaryInObj.VerticalId),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, ExaminationSummaryInObj.CompanyGroupId),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, ExaminationSummaryInObj.CompanyId),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, ExaminationSummaryInObj.GradeId),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, ExaminationSummaryInObj.FunctionId),
                    clConnObj.GetSqlParam("@rStateID", SqlDbType.VarChar, ExaminationSummaryInObj.StateId),
                    clConnObj.GetSqlParam("@rFilterTypeId", SqlDbType.Int, ExaminationSummaryInObj.FilterTypeId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, ExaminationSummaryInObj.strStoreLocationId)
                })).ToList();
                ExaminationSummaryListObj.StatusCode = 1;
                ExaminationSummaryListObj.StatusMessage = "Success";
                ExaminationSummaryListObj.ExaminationSummaryLocationOut = ExaminationSummaryOutList;
            }
            catch (Exception ex)
            {
                // The catch block here does not return early. The exception path and the success
                // path both fall through to the single return below.
                Serilog.Log.Error(ex, ex.Message);
                ExaminationSummaryListObj.StatusCode = -1;
                ExaminationSummaryListObj.StatusMessage = "Request failure, please contact to system administrator.";
            }
            // This method has no empty-result branch. A query returning no rows still ends with
            // StatusCode 1 and an empty list, and only an exception changes the status, to -1.
            return ExaminationSummaryListObj;
        }
    }
}
