/*
 * Runs the MRO history-document searches through stored procedures. There is one grid query
 * filtered by department, employee, years, round, forms and round group, one delete of a stored
 * document, and one list of rounds for a round group and employee. The two reads log failures and
 * return an empty DataSet; the delete has no catch.
 */
using Microsoft.Data.SqlClient;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// The history-document lists of the MRO document search. The screen hands on values read from a
    /// posted JSON body, so the filters are taken as objects and sent in their text form.
    /// </summary>
    public partial class ExaminationDB
    {
        public async Task<DataSet> BindGridHistoryDocuments(int orgId, string searchType, object departmentId, int? employeeId,
            string currentYear, string previousYears, object roundId, List<int> formIds, object roundGroupId)
        {
            DataSet ds = new DataSet();
            try
            {
                // Convert.ToString turns a null object filter into an empty string, while the
                // nullable employee id uses ?.ToString() and passes null. formIds is joined with
                // commas, so [3, 7] is sent as "3,7" and a null list as an empty string.
                ds = await clConnObj.getDataSetAsync("sExamination.pBindGridHistoryDocuments", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rSearchType", SqlDbType.VarChar, searchType),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, Convert.ToString(departmentId)),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId?.ToString()),
                    clConnObj.GetSqlParam("@rCurrentYear", SqlDbType.VarChar, currentYear),
                    clConnObj.GetSqlParam("@rPreviousYears", SqlDbType.VarChar, previousYears),
                    clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, Convert.ToString(roundId)),
                    clConnObj.GetSqlParam("@rFormIds", SqlDbType.VarChar, string.Join(",", formIds ?? new List<int>())),
                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, Convert.ToString(roundGroupId)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        public async Task<string> DeleteDocuments(object documentId, object relativeId, string path)
        {
            // Returns the procedure's scalar as text without parsing it. Database errors are not
            // caught and reach the caller.
            return await clConnObj.ExecuteSQLScalarAsync("sExamination.pDeleteDocuments", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rDocumentId", SqlDbType.BigInt, Convert.ToString(documentId)),
                clConnObj.GetSqlParam("@rRelativeId", SqlDbType.BigInt, Convert.ToString(relativeId)),
                clConnObj.GetSqlParam("@rPath", SqlDbType.NVarChar, path));
        }

        public async Task<DataSet> BindRoundsListById(int? orgId, int? roundGroupId, int? employeeId)
        {
            DataSet ds = new DataSet();
            try
            {
                // Each nullable id is sent as null when it has no value, leaving the procedure to
                // decide what a missing filter means.
                ds = await clConnObj.getDataSetAsync("sExamination.pBindRoundsListById", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId?.ToString()),
                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, roundGroupId?.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId?.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
    }
}
