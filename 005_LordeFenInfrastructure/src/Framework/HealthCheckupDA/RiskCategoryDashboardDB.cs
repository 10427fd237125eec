/*
 * Loads risk-category dashboard data for health checkups as DataSets from two sExamination stored
 * procedures. Both methods filter by values on a RiskCategoryDashboard object, and on any
 * exception log it and return an empty DataSet instead of throwing.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Framework.HealthCheckupDA
{
    public class RiskCategoryDashboardDB

    {



        private readonly IOptions<ConnectionStrings> strConnectionString;

        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }

        }
        public RiskCategoryDashboardDB(IOptions<ConnectionStrings> strConnectionString)
        {

            this.strConnectionString = strConnectionString;

        }


        /// <summary>
        /// Sends five filters, org, employee code, sector, vertical and location, each converted
        /// with ToString.
        /// </summary>
        public async Task<DataSet> RiskCategoryDashboardDataGet(RiskCategoryDashboard riskCategoryDashboardIn)

        {
            DataSet ds = new DataSet();

            try
            {
                // Parameter values are built inside the try, so an exception from evaluating them,
                // such as ToString on a null member, is caught and logged like a query failure.
                ds = await clConnObj.getDataSetAsync("[sExamination].[pRiskCategoryDashboardDataGet]", System.Data.CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, riskCategoryDashboardIn.OrgId.ToString())
                , clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.NVarChar, riskCategoryDashboardIn.EmployeeCode.ToString())
                , clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, riskCategoryDashboardIn.SectorId.ToString())
                , clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, riskCategoryDashboardIn.VerticalId.ToString())
                , clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, riskCategoryDashboardIn.LocationId.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Callers get an empty DataSet with no tables when the call failed.
            return ds;
        }


        /// <summary>
        /// Uses only OrgId and SectorId; the employee code, vertical and location on the argument
        /// are ignored here.
        /// </summary>
        public async Task<DataSet> RiskCategoryHighRiskEmployeeGet(RiskCategoryDashboard riskCategoryDashboardIn)

        {
            DataSet ds = new DataSet();

            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pRiskCategoryHighRiskEmployeeGet]", System.Data.CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, riskCategoryDashboardIn.OrgId.ToString())
                , clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, riskCategoryDashboardIn.SectorId.ToString()));
              
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ds;
        }
    }

}
