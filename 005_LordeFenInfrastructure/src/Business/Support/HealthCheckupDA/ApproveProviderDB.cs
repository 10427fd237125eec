/*
 * Changes a provider's status with one stored procedure and turns its scalar result into a status
 * code and a message. The user id and organisation id come from SecuritySession.UserProfile.
 * Failures never escape; they show up in the returned tuple.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class ApproveProviderDB
    {
        #region Constant
        private const string _ChangeProviderStatus = "[sSupport].[pChangeProviderStatus]";
        #endregion

        #region Variable And Constructor
        private IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Public, and builds a new clConn on every access.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public ApproveProviderDB(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }
        #endregion

        #region Change Status For Provider
        /// <summary>
        /// Sends the id, new status, remark and session ids to the procedure, then reads the scalar
        /// it returns as a long. A value of 17 gives (17, "Success"). A value of 0 or -1 gives that
        /// number with "Error in Change Status".
        /// </summary>
        public async Task<Tuple<long, string>> ChangeStatusProviderMaster(long Id, int Status, string Remark)
        {
            long StatusCode = 0;
            string Message = string.Empty;
            try
            {
                string account = await clConnObj.ExecuteSQLScalarAsync(_ChangeProviderStatus, CommandType.StoredProcedure,
                    new Microsoft.Data.SqlClient.SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,Id.ToString() ),
                        clConnObj.GetSqlParam("@rStatus",SqlDbType.Int,Status.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rRemark",SqlDbType.VarChar,Remark.ToString())
                    });
                // Convert.ToInt64 turns a null string into 0. A non-numeric string throws
                // FormatException, which the catch below handles.
                StatusCode = Convert.ToInt64(account);
                if (StatusCode > 0)
                {
                    Message = "Success";
                }
                else
                {
                    Message = "Error in Change Status";
                }
            }
            catch (Exception ex)
            {
                // StatusCode still holds 0 here, so any failure returns 0 with this administrator
                // message. A null Remark also ends up here, because Remark.ToString() throws.
                Message = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<Int64, string>(StatusCode, Message);
        }
        #endregion

    }
}
