/*
 * Deletes a single record through the stored procedure sCommon.pRecordRemoveWithMessage and
 * reports the status row it returns, and separately checks whether a record is still referenced.
 * The two shorter DeleteRecord overloads fill a DeleteInfo and pass it to the full overload,
 * leaving the field name and, in one case, the procedure name empty. Each read of clConnObj builds
 * a new clConn from the stored options.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Serilog;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;

public class DeleteHelper
{
    private readonly IOptions<ConnectionStrings> strConnectionString;

    public DeleteHelper(IOptions<ConnectionStrings> _strConnectionString)
    {
        strConnectionString = _strConnectionString;
    }

    public clConn clConnObj
    {
        get
        {
            var clConnObj = new clConn(strConnectionString);
            return clConnObj;
        }
    }

    /// <summary>
    /// Passes the table, record Id, org, field name, raise-error flag and procedure name as
    /// text-valued SQL parameters, and hands the name pairs below to customMapper. It returns the
    /// first row mapped to DeleteInfo. It returns null when the procedure yields no row or when an
    /// exception is caught and logged.
    /// </summary>
    public async Task<DeleteInfo> DeleteRecord(DeleteInfo deleteData)
    {
        DeleteInfo statusInfo = null;
        try
        {
            var fields = new Dictionary<string, string>
            {
                { "Result", "StatusId" },
                { "ResultText", "StatusText" }
            };

            clConnObj.customMapper<DeleteInfo>(fields);
            var dtResult = await clConnObj.ExecuteSQLAsync<DeleteInfo>(
                "sCommon.pRecordRemoveWithMessage",
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, deleteData.DeleteTableName),
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, deleteData.Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, deleteData.OrgId.ToString()),
                clConnObj.GetSqlParam("@rFieldName", SqlDbType.NVarChar, deleteData.DeleteFieldIdName),
                clConnObj.GetSqlParam("@rRaiseError", SqlDbType.NVarChar, deleteData.IsRaiseError.ToString()),
                clConnObj.GetSqlParam("@rDeleteSp", SqlDbType.NVarChar, deleteData.DeleteSPName));

            statusInfo = dtResult.FirstOrDefault();
        }
        catch (Exception Ex)
        {
            Log.Error(Ex, Ex.Message);
        }

        return statusInfo;
    }

    /// <summary>
    /// Sends empty strings for the delete procedure and field names. IsRaiseError keeps whatever
    /// new DeleteInfo() sets.
    /// </summary>
    public async Task<DeleteInfo> DeleteRecord(int orgId, long recordId, string tableName)
    {
        var deleteData = new DeleteInfo();
        deleteData.OrgId = orgId;
        deleteData.Id = recordId;
        deleteData.DeleteTableName = tableName;
        deleteData.DeleteSPName = string.Empty;
        deleteData.DeleteFieldIdName = string.Empty;

        return await DeleteRecord(deleteData);
    }

    /// <summary>
    /// Same as the overload above, but the caller names the delete procedure; the field name is
    /// still sent empty.
    /// </summary>
    public async Task<DeleteInfo> DeleteRecord(int orgId, long recordId, string tableName, string deletesp)
    {
        var deleteData = new DeleteInfo();
        deleteData.OrgId = orgId;
        deleteData.Id = recordId;
        deleteData.DeleteTableName = tableName;
        deleteData.DeleteSPName = deletesp;
        deleteData.DeleteFieldIdName = string.Empty;

        return await DeleteRecord(deleteData);
    }
    
    /// <summary>
    /// Asks CommonUtilityDB whether this record Id in the table given by TableEnum.sLordeFen_Daily
    /// is referenced, with screen names requested. long.Parse runs outside any try, so an Id that
    /// is not a whole number throws FormatException to the caller.
    /// </summary>
    public async Task<bool> IsReffered(int orgId, string Id)
    {
        var objComm = new CommonUtilityDB(strConnectionString);
        var objCommonData = new CommonUtility();
        objCommonData.TableEnumValue = TableEnum.sLordeFen_Daily;

        objCommonData.IsScreenNameReturn = true;
        objCommonData.OrgId = orgId;
        objCommonData.TableRowId = long.Parse(Id);

        return await  objComm.CheckForReferalIntigrity(objCommonData);
    }
}
