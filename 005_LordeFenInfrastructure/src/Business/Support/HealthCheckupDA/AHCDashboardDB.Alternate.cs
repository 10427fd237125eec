/*
 * Runs stored procedures for a health-checkup dashboard and returns their results as DataSets:
 * round lists, summary counts and employee lists. Each method builds a SqlParameter array through
 * the clConn helper, passing every number as a string with an Int type, then awaits
 * getDataSetAsync. Failure handling differs between methods. BindRounds and getListAHCEmployee log
 * the error and return an empty DataSet, while LoadSearchCount logs it and rethrows. The only
 * state shared between calls is the injected options.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class AHCDashboardDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        private readonly IConfiguration configuration;

        public AHCDashboardDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IConfiguration configuration)
        {
            this.strConnectionString = _strConnectionString;
            this.options = options;
            this.configuration = configuration;
        }

        /// <summary>
        /// Each read constructs a fresh clConn from the connection-string options. Every
        /// GetSqlParam call and the execute call below therefore use separate instances, and no
        /// connection or state carries over between them.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        public async Task<DataSet> BindRounds(int maintype, int orgid, int StoreLocationId, int rgroup, long UserId)
        {
            // Starts as an empty DataSet so that a caller receives an empty set rather than null
            // when the procedure call throws.
            DataSet ds = new DataSet();
            string _spName = "sExamination.pExaminationRoundsGetByIdNg";
            try
            {
                ds = await clConnObj.getDataSetAsync(_spName, CommandType.StoredProcedure, new[]
                   {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()),
                     clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, maintype.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rrgroup", SqlDbType.Int, rgroup.ToString()),
                });
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so execution falls through and returns
                // the empty DataSet created above.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        public async Task<DataSet> LoadSearchCount(AHCDashboard aHCDashboard)
        {
            DataSet ds = new DataSet();
            try
            {
                SqlParameter[] parameter = new[]{

                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  aHCDashboard.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int,  aHCDashboard.RoundGroupId.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,  aHCDashboard.SubLocationId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int,  aHCDashboard.RoundId.ToString()),
                  clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int,  aHCDashboard.BusinessId.ToString()),
                   clConnObj.GetSqlParam("@rUserId", SqlDbType.Int,  aHCDashboard.UserId.ToString()),
            };

                DataSet data = await clConnObj.getDataSetAsync("[sExamination].[pAHCDashBoardCountGet]",
                       CommandType.StoredProcedure, parameter);
                // Each table is renamed with a Dashboard_ prefix, so a table named Table1 comes
                // back as Dashboard_Table1. It is added as a Copy because a DataTable that already
                // belongs to one DataSet cannot be added to another; adding the original would
                // throw.
                foreach (DataTable table in data.Tables)
                {
                    table.TableName = "Dashboard_" + table.TableName;
                    ds.Tables.Add(table.Copy());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike the other two methods, this one rethrows, so the partially filled ds is
                // never returned.
                throw;
            }
            return ds;
        }

        public async Task<DataSet> getListAHCEmployee(AHCDashboard aHCDashboard)
        {
            DataSet ds = new DataSet();
            try
            {
                SqlParameter[] parameter = new[]{

                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, aHCDashboard.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int,  aHCDashboard.RoundGroupId.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, aHCDashboard.SubLocationId.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, aHCDashboard.RoundId.ToString()),
                  clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int,  aHCDashboard.BusinessId.ToString()),
                   clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, aHCDashboard.UserId.ToString()),
                   clConnObj.GetSqlParam("@IsFlag", SqlDbType.Int, aHCDashboard.IsFlag.ToString()),
            };

                // Uses the same filters as LoadSearchCount plus @IsFlag. The resulting DataSet is
                // returned as it is, without renaming its tables.
                ds = (await clConnObj.getDataSetAsync("[sExamination].[pAHCDashBoardEmployeeGet]",
                       CommandType.StoredProcedure, parameter));
            }
            catch (Exception ex)
            {
                // Logs and swallows the error; if the call itself threw, ds is still the empty
                // DataSet.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }



    }
}
