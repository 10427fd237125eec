/*
 * Reads provider dashboard figures for an organisation and setup group. One method returns a
 * single count record. The other returns a breakdown list whose grouping procedure is chosen by a
 * flag. The count reader returns the first row, or a blank object after an error. The breakdown
 * reader wraps its rows in a SectorList whose status code and message separate success, no data
 * and failure.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class ProviderDashboardDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public ProviderDashboardDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSetting)
        {
            strConnectionString = _strConnectionString;
        }

        private clConn clConnObj => new(strConnectionString);

        /// <summary>
        /// Returns the first row from pProviderCheckupCountGet. OrgId is sent as NVarChar text
        /// here.
        /// </summary>
        public async Task<ProviderDashboardCount> ProviderDashboardGet(int OrgId, int SetupGroupId)
        {
            ProviderDashboardCount PrescriptionListObj = new ProviderDashboardCount();
            try
            {
                string storedProc = "[sSupport].[pProviderCheckupCountGet]";

                
                var OutcomeListObj = await clConnObj.ExecuteSQLAsync<ProviderDashboardCount>(storedProc, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, OrgId.ToString()),
                            clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, SetupGroupId.ToString()));
                // FirstOrDefault replaces the pre-built object, so a result with no rows gives the
                // type's default. Only an exception leaves the blank instance from the top in
                // place.
                PrescriptionListObj = OutcomeListObj.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PrescriptionListObj;
        }

        public async Task<SectorList> GetSectorwiseHealthIndexList(ProviderSectorIn HealthIndexSectorInObj, int flag)
        {
            var RoundListObj = new SectorList();
            List<ProviderSectorOut> HealthIndexSectorOutLst = new List<ProviderSectorOut>();
            string storedProc = "";
            if(flag == 1)
            {
                storedProc = "[sSupport].[pEmployeeCountSectorGet]";
            }
            else if (flag == 2)
            {
                storedProc = "[sSupport].[pProviderDashboardVerticalGet]";
            }
            else if(flag == 3)
            {
                storedProc = "[sSupport].[pProviderDashboardLocationGet]";
            }
            else if(flag == 4)
            {
                storedProc = "[sSupport].[pProviderDashboardEmployeeWiseGet]";
            }
            try
            {
                var RoundListResult = await clConnObj.ExecuteSQLAsync<ProviderSectorOut>(storedProc, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexSectorInObj.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, HealthIndexSectorInObj.SetupGroupId.ToString()),
                            clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, HealthIndexSectorInObj.SectorId.ToString()),
                            clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, HealthIndexSectorInObj.VerticalId.ToString()),
                            clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, HealthIndexSectorInObj.CompanyGroupId.ToString()),
                            clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, HealthIndexSectorInObj.CompanyId.ToString()),
                            clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, HealthIndexSectorInObj.GradeId.ToString()),
                            clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, HealthIndexSectorInObj.FunctionId.ToString()),
                            clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, HealthIndexSectorInObj.Flag.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, HealthIndexSectorInObj.StoreLocationId.ToString()));

                HealthIndexSectorOutLst = RoundListResult.ToList();
                // Success is recorded here before the row count is checked below, so it may still
                // be overwritten.
                RoundListObj.StatusCode = 1;
                RoundListObj.StatusMessage = "Success";
                RoundListObj.ProviderSectorOut = HealthIndexSectorOutLst;
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);

                // -1 marks a failure. ProviderSectorOut is not assigned on this path, so it keeps
                // the SectorList default.
                RoundListObj.StatusCode = -1;
                RoundListObj.StatusMessage = "Request failure, please contact to system administrator.";

                return RoundListObj;
            }
            // Example: with zero rows the call succeeds, StatusCode moves from 1 to 3 with "No
            // Record Found", and ProviderSectorOut still holds the empty list. With five rows it
            // stays 1 with "Success".
            if (HealthIndexSectorOutLst.Count <= 0)
            {
                RoundListObj.StatusCode = 3;
                RoundListObj.StatusMessage = "No Record Found";
                return RoundListObj;
            }
            return RoundListObj;
        }
    }
    
}
