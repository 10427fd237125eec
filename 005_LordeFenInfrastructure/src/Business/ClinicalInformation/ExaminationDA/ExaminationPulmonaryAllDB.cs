/*
 * Checks and saves pulmonary test results for an examination. SavePulmonaryResults first looks up
 * any pulmonary row already tied to the examination and stamps its Id, or 0, onto the model. It
 * then hands the model to ExaminationDiagnosisDB.CreatePulmonary and writes result text and flags
 * against the Id that call returns. Errors in any step are logged and reported as a 0 return
 * rather than thrown.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class ExaminationPulmonaryAllDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Only the connection settings are kept; the clConn helpers and the ExaminationDiagnosisDB
        /// instance are built from them.
        /// </summary>
        public ExaminationPulmonaryAllDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IConfiguration configuration)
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
        /// <summary>
        /// Returns the DataSet of the procedure that reports pulmonary status for one examination,
        /// or an empty DataSet after logging an error.
        /// </summary>
        public async Task<System.Data.DataSet> GetSettingForPulmonary(long examinationId)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                string reString = "[sExamination].[pGetPulmonaryisdoneornot]";
                SqlParameter[] parameter = new SqlParameter[] {
                      clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString())
                };
                ds = await clConnObj.getDataSetAsync(reString, CommandType.StoredProcedure, parameter);
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return ds;
        }
        public async Task<int> SavePulmonaryResults(Pulmonary pulmonary)
        {
            int Result = 0;
            try
            {
                // Yields the existing tPulmonary Id for the source examination, or 0 when none
                // exists: no row gives "0" and so Id 0, while a row with Id 42 gives 42.
                string strsql = "declare @id bigint if exists( select isnull(Id,0) from sExamination.tPulmonary where SourceId = @rExamId ) begin select @id = isnull(Id,0) from sExamination.tPulmonary where SourceId = @rExamId end else begin select @id = 0 end select @id as Id";

                long Id = long.Parse(await clConnObj.ExecuteSQLScalarAsync(strsql, CommandType.Text, clConnObj.GetSqlParam("@rExamId", SqlDbType.BigInt, pulmonary.SourceId.ToString())));

                pulmonary.Id = Id;

                var examinationdiagnosisDB = new ExaminationDiagnosisDB(strConnectionString);
                long lastInserteId = await examinationdiagnosisDB.CreatePulmonary(pulmonary);
                // A null result or intensity becomes an empty string and a null IsDoneManually
                // becomes false, so the procedure never receives nulls for these three values.
                clConnObj.ExecuteNonQuerySQL("sExamination.pUpdatePulmonaryResult",
                                             clConnObj.GetSqlParam("@rPulmonaryID", SqlDbType.BigInt, lastInserteId.ToString()),
                                             clConnObj.GetSqlParam("@rPulmonaryres", SqlDbType.VarChar, 500, pulmonary.Result == null ? "" : pulmonary.Result),
                                             clConnObj.GetSqlParam("@rPulmonaryintensity", SqlDbType.VarChar, 500, pulmonary.PulmonaryIntensity == null ? "" : pulmonary.PulmonaryIntensity),
                                             clConnObj.GetSqlParam("@rIsDoneManually", SqlDbType.Bit, pulmonary.IsDoneManually == null ? "false" : pulmonary.IsDoneManually.ToString()));
                // Reached only after lookup, create and update all complete without an exception;
                // 1 means success, and the initial 0 means a step threw.
                Result = 1;
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }

            return Result;
        }
    }
}
