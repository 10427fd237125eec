/*
 * Runs one stored procedure that imports a consultation. It passes the consultation text along
 * with the creating user, organisation, user source and store location, and hands back the
 * procedure's scalar reply as a string.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

public class ImportConsultationDB
{
    private readonly IOptions<ConnectionStrings> strConnectionString;

    public ImportConsultationDB(IOptions<ConnectionStrings> _strConnectionString)
    {
        strConnectionString = _strConnectionString;
    }

    /// <summary>
    /// Each access builds a new clConn from the injected connection strings, so the execution and
    /// each of its parameters use separate instances.
    /// </summary>
    private clConn clConnObj => new(strConnectionString);

    public async Task<string> ImportConsultation(string strConsultation, long UserId, int OrgId, int StoreLocationId, long UserSourceId)
    {
        string ErrMessage = string.Empty;
        try
        {
            ErrMessage = await clConnObj.ExecuteSQLScalarAsync("sExamination.pImportConsultation", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rstrConsultation", SqlDbType.VarChar, strConsultation),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserSourceId", SqlDbType.BigInt, UserSourceId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()));
        }
        catch (Exception ex)
        {
            // Any failure is logged and swallowed, and the caller gets the empty string set above,
            // which is the same reply as a blank result.
            Log.Error(ex, ex.Message);
        }
        return ErrMessage;
    }
}
