/*
 * Runs one stored procedure that imports first-aid data from an XML string for an organisation and
 * a creating user, and returns the first result row as a StatusInfo. Before the query,
 * customMapper receives the pairs Result–StatusId and ResultDetail–StatusText. Failures are logged
 * with Serilog and not rethrown.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.UtilityBE;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class ImportFirstAidDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ImportFirstAidDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property builds a new clConn from the stored options.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                clConn clConnObj = new clConn(strConnectionString);
                return clConnObj;
            }
        }

        /// <summary>
        /// If the call throws, the caller gets the StatusInfo constructed at the start. If the
        /// procedure returns no row, FirstOrDefault yields the default of StatusInfo.
        /// </summary>
        public async Task<StatusInfo> ImportFirstAid(int orgId,  long UserId, string XmlString,int locationId)
        {
            StatusInfo StatusInfo = new StatusInfo();
            try
            {

                var param = new Dictionary<string, string>()
                   {
                        {"Result" , "StatusId"},
                        { "ResultDetail","StatusText"}
                    };
                clConnObj.customMapper<StatusInfo>(param);

                StatusInfo = (await clConnObj.ExecuteSQLAsync<StatusInfo>("sHrm.pImportFirstAid_NEW",
                               CommandType.StoredProcedure,

                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                              clConnObj.GetSqlParam("@rXmldoc", SqlDbType.NVarChar, XmlString),
                              clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString())

                )).FirstOrDefault();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusInfo;
        }
    }
}
