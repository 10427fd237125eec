/*
 * Hands an import sheet's location rows, as XML text, to sCommon.pImportLocation for one
 * organisation and creating user. It answers the first cell of the first returned row as an int.
 */
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;

public class ImportLocationDB
{
    private readonly IOptions<ConnectionStrings> strConnectionString;
    private clConn clConnObj => new clConn(strConnectionString);

    public ImportLocationDB(IOptions<ConnectionStrings> strConnectionString)
    {
        this.strConnectionString = strConnectionString;
    }

    public async Task<int> ImportLocation(int orgId, long userId, string xmlString)
    {
        var result = 0;
        try
        {
            var ds = await clConnObj.getDataSetAsync("sCommon.pImportLocation", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clConnObj.GetSqlParam("@rXmldoc", SqlDbType.NVarChar, xmlString),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, userId.ToString()));
            // No table, no row or any exception leaves the answer at 0. A first cell of 3 gives 3,
            // and a null cell makes Convert throw, which also ends as 0.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                result = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }

        return result;
    }
}
