/*
 * Imports assets from an XML string through one stored procedure and reads the first returned row
 * as a StatusInfo. Before the query runs, a name mapping is registered that pairs Result and
 * ResultDetail with StatusId and StatusText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.UtilityBE;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    public class ImportAssetDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ImportAssetDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public async Task<StatusInfo> ImportAsset(int orgId, long UserId, string XmlString)
        {
            // This empty StatusInfo is what callers get back when the call throws, since the
            // assignment below never completes.
            StatusInfo Result = new StatusInfo();
            string SPName = "sHrm.pImportAssetDB";
            try
            {
                var customParameter = new Dictionary<string, string>()
                    {
                        { "Result", "StatusId" },
                        { "ResultDetail", "StatusText" }
                    };
                clConnObj.customMapper<StatusInfo>(customParameter);
                // FirstOrDefault keeps only the first row and yields null when no rows come back.
                // Callers must therefore handle null as well as the empty StatusInfo left after an
                // error.
                Result =
                    (
                    await clConnObj.ExecuteSQLAsync<StatusInfo>(SPName, CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                 clConnObj.GetSqlParam("@rXmldoc", SqlDbType.NVarChar, XmlString),
                 clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()))
                 ).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }
    }
}
