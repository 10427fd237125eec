/*
 * Fetches the range rows for one general template parameter by running a stored procedure keyed by
 * organisation, parameter and template ids, and maps each row to GeneralTemplateParameterRange.
 * Errors are logged and swallowed, and an empty result comes back as null rather than an empty
 * list.
 */
using System.Data.Common;
using System.Data;
using Microsoft.Data.SqlClient;
using static LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        /// <summary>
        /// Get GeneralTemplateParameter Range List
        /// </summary>
        /// <param name="OrgId"></param>
        /// <param name="GeneraltemplateParameterId"></param>
        /// <param name="GeneralTemplateId"></param>
        /// <returns></returns>
        public async Task<List<GeneralTemplateParameterRange>> GetGeneralTemplateParameterRangeListAsync(int OrgId, int GeneraltemplateParameterId, int GeneralTemplateId)
        {
            // Starts empty so that a caught exception leaves Count at zero and the method returns
            // null.
            List<GeneralTemplateParameterRange> ObjReturn = new();
            // SQL call to execute
            var strProcName = "sExamination.pGeneralTemplateParameterRangeListGet";
            try
            {
                // The three ids are sent as strings tagged SqlDbType.Int through GetSqlParam.
                var result = await clConnObj.ExecuteSQLAsync<GeneralTemplateParameterRange>(strProcName,
                                                                                            CommandType.StoredProcedure,
                                                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                                                                                            clConnObj.GetSqlParam("@rGeneraltemplateParameterId", SqlDbType.Int, GeneraltemplateParameterId.ToString()),
                                                                                            clConnObj.GetSqlParam("@rGeneralTemplateId", SqlDbType.Int, GeneralTemplateId.ToString())
                                                                                            );

                ObjReturn = result.ToList();
            }
            catch (Exception e)
            {
                // The exception is not rethrown, so callers cannot tell a failure from no rows.
                Log.Error(e, e.Message);
            }
            // Callers must null-check, since both zero rows and any error return null.
            return ObjReturn.Count > 0 ? ObjReturn : null;
        }
    }
}
