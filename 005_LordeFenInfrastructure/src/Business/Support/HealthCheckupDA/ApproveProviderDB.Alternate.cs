/*
 * Changes a provider's status by running a stored procedure and turns its scalar result into a
 * status code and message pair. The acting user and organisation come from
 * SecuritySession.UserProfile rather than from parameters. A user profile must therefore be
 * present in the session when ChangeStatusProviderMaster is called.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel;
using System.Data;
using static LordeFen.Infrastructure.Component.Alert.AlertProcessor;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class ApproveProviderDB
    {

        private const string _ChangeProviderStatus = "[sSupport].[pChangeProviderStatus]";


        IOptions<ConnectionStrings> strConnectionString;
        public clConn clConnObj { get { return (new clConn(strConnectionString)); } }

        public ApproveProviderDB(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }
        public async Task<Tuple<long, string>> ChangeStatusProviderMaster(long Id,int Status,string Remark)
        {
            long StatusCode = 0;
            string Message = string.Empty;
            try
            {
                String SpResult = await clConnObj.ExecuteSQLScalarAsync(_ChangeProviderStatus, CommandType.StoredProcedure, new[]
                   {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,Id.ToString()),
                    clConnObj.GetSqlParam("@rStatus",SqlDbType.Int,Status.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rRemark",SqlDbType.VarChar,Remark.ToString()),
                });
               
                // Convert.ToInt64 maps a null result to 0. Any value of 0 or below, for example
                // -1, produces the error message, while a result such as 5 produces Success.
                StatusCode = Convert.ToInt64(SpResult);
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
                // StatusCode keeps its initial 0 here, because it is assigned only after a
                // successful conversion; callers get 0 together with this message.
                Message = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<long, string>(StatusCode, Message);
        }


    }
}
