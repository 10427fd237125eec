/*
 * Creates one employee feedback entry through a single stored procedure whose name is held in a
 * constant. The request supplies the provider, patient source, remark and an XML payload, and the
 * organisation is taken from SecuritySession.UserProfile.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class FeedbackDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _pEmployeeFeedbackCreate = "[sSupport].[pEmployeeFeedbackCreate]";

        public FeedbackDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn on every read, including once for each GetSqlParam call.
        /// </summary>
        private clConn clConnObj => new(strConnectionString);

        public async Task<DataSet> CreateEmployeeFeedback(FeedbackRequest request)
        {
            DataSet ds = new DataSet();
            try
            {
                // Numeric ids are sent as their ToString text and strXML as it stands. A failure
                // is logged and the empty DataSet built above is returned, so callers must check
                // for tables before reading the result.
                ds = await clConnObj.getDataSetAsync(_pEmployeeFeedbackCreate, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rProviderId", SqlDbType.BigInt, request.ProviderId.ToString()),
                    clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.SmallInt, request.PatientSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rPatientSourceId", SqlDbType.BigInt, request.PatientSourceId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, request.Remark),
                    clConnObj.GetSqlParam("@rstrXML", SqlDbType.NVarChar, request.strXML),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
    }
}
