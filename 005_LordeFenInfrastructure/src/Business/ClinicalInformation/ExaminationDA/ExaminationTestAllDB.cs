/*
 * Runs two stored-procedure queries for examinations and returns each result as a DataSet. Every
 * call builds a new clConn from the injected connection strings. Exceptions are logged with
 * Serilog and not rethrown, so a failed query hands the caller an empty DataSet and callers should
 * check the table count.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

public class ExaminationTestAllDB
{
    private readonly IOptions<ConnectionStrings> strConnectionString;

    public ExaminationTestAllDB(IOptions<ConnectionStrings> _strConnectionString)
    {
        strConnectionString = _strConnectionString;
    }
    /// <summary>
    /// Each reference creates a new clConn instance, so one method call here constructs several,
    /// one per use.
    /// </summary>
    private clConn clConnObj
    {
        get
        {
            return new clConn(strConnectionString);
        }
    }

    public async Task<DataSet> ExaminationPrevious(long examId, int setupId, int flag, int resFlag)
    {
        DataSet Ds = new();
        try
        {
            // Parameters are passed as strings with explicit sizes (8 for BigInt, 4 for Int), so
            // examId 42 is sent as "42".
            Ds = await clConnObj.getDataSetAsync("[sExamination].[pExaminationPreviousNextGet]", CommandType.StoredProcedure, new SqlParameter[]{
                     clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, 8, examId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, 4, setupId.ToString()),
                   clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, 4, flag.ToString()),
                   clConnObj.GetSqlParam("@rResFlag", SqlDbType.Int, 4, resFlag.ToString())
                });
        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
        }
        // If the query threw, Ds is still the empty DataSet created at the start.
        return Ds;
    }


    public async Task<DataSet> BindParameterList(int setupId, int targetGroupId, int genderId)
    {
        DataSet Ds = new();
        try
        {
            // The type parameter is fixed at 1 here, so callers cannot choose it.
            int rType = 1;
            // The organisation id comes from the current user's session profile rather than the
            // arguments, so the results depend on that session.
            Ds = await clConnObj.getDataSetAsync("[sExamination].[pGetParametersScrollNg]", CommandType.StoredProcedure, new SqlParameter[]{
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, setupId.ToString()),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, targetGroupId.ToString()),
                    clConnObj.GetSqlParam("@rType", SqlDbType.Int, rType.ToString()),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, genderId.ToString())
                });
        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
        }
        return Ds;
    }
}
