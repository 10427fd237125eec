/*
 * Loads examination template and parameter data through two stored procedures, returning the raw
 * DataSet from each. BindGeneralTemplates takes the organisation, source, gender, age, setup and
 * flag filters from the caller and fixes the template group at 1. BindParameterList uses the
 * session organisation instead, with the type fixed at 2 and the same group. Each call creates its
 * own clConn, and a failure is logged to Serilog, leaving an empty DataSet.
 */
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.SessionHelper;
using System.Data;
using System.Net.Mail;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Keeps the connection strings and app settings from the constructor; the configuration
    /// argument is not stored.
    /// </summary>
    public class ExaminationCustomAllDB
    {
        private IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// A new clConn is built on every read, so the two queries never share an instance.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        public IOptions<AppSettings> Options { get; }



        public ExaminationCustomAllDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IConfiguration configuration)
        {
            this.strConnectionString = _strConnectionString;
            this.Options = options;


        }
        #region BindGeneralTemplates
        public async Task<DataSet> BindGeneralTemplates(GeneralTemplateExamination obj)
        {
            DataSet generalTemplateExaminations = new DataSet();
            try
            {
                generalTemplateExaminations = await clConnObj.getDataSetAsync("[sExamination].[pBindGeneralTemplatesNg]", System.Data.CommandType.StoredProcedure,
                                                                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, obj.OrgId.ToString()),
                                                                   clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, obj.SourceTypeId.ToString()),
                                                                   clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt, obj.SourceId.ToString()),
                                                                   clConnObj.GetSqlParam("@rGeneralTemplateId", System.Data.SqlDbType.Int, obj.GeneralTemplateId.ToString()),
                                                                   clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, obj.GenderId.ToString()),
                                                                   clConnObj.GetSqlParam("@rAge", System.Data.SqlDbType.Int, obj.Age.ToString()),
                                                                   clConnObj.GetSqlParam("@rProcessid", System.Data.SqlDbType.Int, obj.processid.ToString()),
                                                                   clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, obj.setupid.ToString()),
                                                                   clConnObj.GetSqlParam("@rFlag", System.Data.SqlDbType.Int, obj.flg.ToString()),
                                                                   clConnObj.GetSqlParam("@rFlagDefault", System.Data.SqlDbType.Int, obj.flgdefault.ToString()),
                                                                   clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, obj.TargetGroupId.ToString()),
                                                                   clConnObj.GetSqlParam("@rGeneralTemplateGroupId", System.Data.SqlDbType.Int, 1));
            }
            catch (Exception ex)
            {
                // The error is logged, and the empty DataSet created above is returned.
                Serilog.Log.Error(ex, ex.Message);
            }
            return generalTemplateExaminations;
        }
        #endregion

        #region GetParametersScroll New
        /// <summary>
        /// Fetches parameters for a setup and target group under the session organisation, with the
        /// type fixed at 2 and the template group at "1".
        /// </summary>
        public async Task<DataSet> BindParameterList(GeneralTemplateExamination obj)
        {
            DataSet ds = new DataSet();
            try
            {
                int type = 2;
                 ds = await clConnObj.getDataSetAsync("[sExamination].[pGetParametersScrollNg_new]", CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, obj.setupid.ToString()),
                                                                   clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, obj.TargetGroupId.ToString()),
                                                                   clConnObj.GetSqlParam("@rType", System.Data.SqlDbType.Int, type.ToString()),
                                                                   clConnObj.GetSqlParam("@rGeneralTemplateGroupId", System.Data.SqlDbType.Int, "1"));
            }
            catch (Exception ex)
            {
                // The error is logged, and the empty DataSet created above is returned.
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        #endregion
    }
}
