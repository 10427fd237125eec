/*
 * Fetches health-checkup tracking rows and the doctor-team list from stored procedures. Tracking
 * filters come from an AHCTrackingRequest, and the organisation id comes from the session profile.
 * Each call builds a fresh clConn through the clConnObj property. GetAHCTrackingData returns null
 * on failure, whereas GetAllAHCDoctorTeam returns an empty DataSet.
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
    public class AHCTrackingDB
    {
        #region Variable And Constructor

        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        private readonly IConfiguration configuration;
        public AHCTrackingDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.options = options;
            this.configuration = configuration;
        }
        #endregion

        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Runs the tracking procedure with the request's filters, passing an explicit size for
        /// each parameter. A null Code or ProviderAppointmentNo makes ToString throw inside the
        /// try. That exception is logged and the method returns null, so callers must check for
        /// null.
        /// </summary>
        public async Task<DataSet> GetAHCTrackingData(AHCTrackingRequest request)
        {
            DataSet dataset;
            try
            {
                 dataset = await clConnObj.getDataSetAsync("[sExamination].[pAHCTrackingGet]",
                    CommandType.StoredProcedure, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, 300, request.Code.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, 4, request.SetupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4, request.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 4, request.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, 4, request.DoctorId.ToString()),
                        clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, 4, request.HealthIndicatorId.ToString()),
                        clConnObj.GetSqlParam("@rProviderId", SqlDbType.Int, 4, request.ProviderId.ToString()),
                        clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, 4, request.StatusId.ToString()),
                        clConnObj.GetSqlParam("@rProviderAppointmentNo", SqlDbType.NVarChar, request.ProviderAppointmentNo.ToString().Length, request.ProviderAppointmentNo.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())
                    }
                );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }

            return dataset;
        }

        /// <summary>
        /// Calls the doctor-team procedure with no parameters. On an exception it logs and returns
        /// an empty DataSet.
        /// </summary>
        public async Task<DataSet> GetAllAHCDoctorTeam()
        {
            DataSet ds = new DataSet();
            string cSQL = "[sSupport].[pGetAllAHCDoctorTeam]";


            try
            {
                ds = await clConnObj.getDataSetAsync(cSQL, CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

    }
}
