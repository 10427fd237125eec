/*
 * Reads health-checkup dashboard data by calling stored procedures and returning their raw
 * DataSets. Each method builds its SqlParameter array and runs one procedure through clConn. The
 * organisation id comes from SecuritySession.UserProfile, except in BindRounds, where the caller
 * passes it, so the session profile must be loaded before the other two methods are called. The
 * methods differ on failure: LoadSearchCount logs and rethrows, while BindRounds and
 * getListAHCEmployee log and return an empty DataSet.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class AHCDashboardDB
    {
        #region Variable And Constructor

        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        private readonly IConfiguration configuration;
        public AHCDashboardDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.options = options;
            this.configuration = configuration;
        }
        #endregion
        /// <summary>
        /// Creates a new clConn on every access, so each GetSqlParam call and each procedure call
        /// in a method uses its own instance. Nothing is shared between calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Runs the rounds procedure filtered by organisation, main type, store location and group.
        /// These four values are sent as Int parameters, converted to strings. On any exception it
        /// logs and returns the empty DataSet created at the start, so callers cannot tell a
        /// failure from an empty result.
        /// </summary>
        public async Task<DataSet> BindRounds(int maintype, int orgid, int StoreLocationId, int rgroup, long UserId)
        {
            DataSet dsSurveyData = new DataSet();
            string cSQL = "sExamination.pExaminationRoundsGetByIdNg";
            try
            {
                dsSurveyData = await clConnObj.getDataSetAsync(cSQL, CommandType.StoredProcedure,
                        new SqlParameter[]
                        {
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()),
                            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, maintype.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rrgroup", SqlDbType.Int, rgroup.ToString())
                        });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dsSurveyData;
        }

        /// <summary>
        /// Gets the dashboard counts for the session's organisation, filtered by the round group,
        /// sub-location, round, business and user on the request. Tables are renamed and copied
        /// into a new DataSet. Unlike its neighbours it rethrows after logging, so callers must
        /// handle database errors themselves.
        /// </summary>
        public async Task<DataSet> LoadSearchCount(AHCDashboard aHCDashboard)
        {
            DataSet dsCount = new DataSet();
            
            try
            {
                SqlParameter[] param = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, aHCDashboard.RoundGroupId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, aHCDashboard.SubLocationId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, aHCDashboard.RoundId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, aHCDashboard.BusinessId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, aHCDashboard.UserId.ToString())
                };
                string spName = "[sExamination].[pAHCDashBoardCountGet]";
                DataSet dsCountResponce = await clConnObj.getDataSetAsync(spName, CommandType.StoredProcedure, param);
                foreach (DataTable dt in dsCountResponce.Tables)
                {
                    // Prefixes each table name, so a table named "Table1" becomes
                    // "Dashboard_Table1".
                    dt.TableName = "Dashboard" + "_" + dt.TableName;
                    // A DataTable can belong to only one DataSet, and dt still belongs to
                    // dsCountResponce. Adding dt directly would throw, so a copy is added instead.
                    dsCount.Tables.Add(dt.Copy());
                }
            }
            catch(Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return dsCount;
        }

        /// <summary>
        /// Takes the same filters as LoadSearchCount plus IsFlag, and returns the procedure's
        /// employee rows. On any exception it logs and returns an empty DataSet.
        /// </summary>
        public async Task<DataSet> getListAHCEmployee(AHCDashboard aHCDashboard)
        {
            DataSet dsEmployee = new DataSet();
            try
            {
                SqlParameter[] param = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, aHCDashboard.RoundGroupId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, aHCDashboard.SubLocationId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, aHCDashboard.RoundId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, aHCDashboard.BusinessId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, aHCDashboard.UserId.ToString()),
                    clConnObj.GetSqlParam("@IsFlag", SqlDbType.Int, aHCDashboard.IsFlag.ToString()),
                };
                 string spName = "[sExamination].[pAHCDashBoardEmployeeGet]";
                 dsEmployee = await clConnObj.getDataSetAsync(spName, CommandType.StoredProcedure, param);
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dsEmployee;
        }



    }
}
