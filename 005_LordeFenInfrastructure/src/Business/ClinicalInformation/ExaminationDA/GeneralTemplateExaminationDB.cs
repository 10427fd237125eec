/*
 * Loads general examination template data by calling pBindGeneralTemplatesNg. Organization,
 * source, template, gender and age come from a GeneralTemplateExamination, and the process, setup,
 * flag, default-flag and target-group ids are passed separately. Every result set the procedure
 * returns comes back together in one DataSet.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{


    public class GeneralTemplateExaminationDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public GeneralTemplateExaminationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        private clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// If the call throws, the error is logged and the DataSet created up front is returned
        /// with no tables, so callers should check Tables.Count before indexing into it.
        /// </summary>
        public async Task<System.Data.DataSet> BindGeneralTemplates(GeneralTemplateExamination obj, int processid, int setupid, int flg, int flgdefault, int TargetGroupId)
        {
            System.Data.DataSet Ds = new System.Data.DataSet();

            try
            {
                Ds = await clConnObj.getDataSetAsync(
                    "[sExamination].[pBindGeneralTemplatesNg]",
                    System.Data.CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, obj.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, obj.SourceTypeId.ToString()),
                            clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt, obj.SourceId.ToString()),
                            clConnObj.GetSqlParam("@rGeneralTemplateId", System.Data.SqlDbType.Int, obj.GeneralTemplateId.ToString()),
                            clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, obj.GenderId.ToString()),
                            clConnObj.GetSqlParam("@rAge", System.Data.SqlDbType.Int, obj.Age.ToString()),
                            clConnObj.GetSqlParam("@rProcessid", System.Data.SqlDbType.Int, processid.ToString()),
                            clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, setupid.ToString()),
                            clConnObj.GetSqlParam("@rFlag", System.Data.SqlDbType.Int, flg.ToString()),
                            clConnObj.GetSqlParam("@rFlagDefault", System.Data.SqlDbType.Int, flgdefault.ToString()),
                            clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, TargetGroupId.ToString()),
                    });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Ds;
        }
    }
}
