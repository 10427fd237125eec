/*
 * Runs the health indicator calculation procedure for one examination and returns its result
 * tables as a DataSet. Unlike AssignHealthPackageDB, every id comes from the Examination object,
 * with none taken from the session. Failures are logged and then rethrown, so callers see the
 * exception.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class CalculateHealthIndicatorDB
    {
        /// <summary>
        /// Connection settings given to each new clConn that clConnObj creates.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        public IOptions<AppSettings> Options { get; }
        public CalculateHealthIndicatorDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            Options = options;
        }
        /// <summary>
        /// Private, and a new clConn is created on every read, so each GetSqlParam call and the
        /// query call use separate instances.
        /// </summary>
        clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public async Task<DataSet> CalculateHealthIndicator(Examination ExaminationObj)
        {
            DataSet ds = new DataSet();

            string strSP = "[sSupport].[pCalculateHealthIndicator]";            

            try
            {
                ds = await clConnObj.getDataSetAsync(strSP, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ExaminationObj.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, ExaminationObj.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, ExaminationObj.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ExaminationObj.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, ExaminationObj.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, ExaminationObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, string.IsNullOrEmpty(ExaminationObj.ParticipantCode)? "": ExaminationObj.ParticipantCode));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // The bare throw keeps the original stack trace after logging, so a failure
                // reaches the caller instead of an empty DataSet being returned.
                throw;
            }

            return ds;
        }

    }
}
