/*
 * Reads examination fitness reference lists and fitness history reports from SQL Server. The two
 * list methods run fixed selects over master tables and return Id/Title pairs for non-obsolete
 * rows. The three report methods copy fields from a filter object into parameters for a stored
 * procedure and return whatever DataSet it yields. Each method works through a freshly built
 * clConn, logs any exception through Serilog and returns its starting empty result instead of
 * throwing, so callers cannot tell a failure from a query that matched nothing.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Data;
using Microsoft.Data.SqlClient;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class ExaminationFitnessHistoryDB
    {
        /// <summary>
        /// Connection settings kept for the life of the object; they are the only state the class
        /// holds, and every query is built from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ExaminationFitnessHistoryDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read builds a new clConn from the stored settings, so the parameter helpers and the
        /// execute call in one method may each work on a different instance; nothing is cached
        /// between calls.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Returns non-obsolete fit/unfit statuses as Id/Title pairs; the starting empty list is
        /// what the caller gets if the query or the cast throws.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> GetFitUnfitList()
        {
            List<CommonIDTitle<int, string>> statusFitnessList = new List<CommonIDTitle<int, string>>();
            try
            {
                string text = "select Id,Title from sExamination.tFitUnfitMaster where IsObsolete = 0";
                // The cast needs the executor's result to be a List at runtime; any other sequence
                // type makes it throw, and the catch then leaves the empty list in place.
                statusFitnessList = (List<CommonIDTitle<int, string>>)
                (await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(text, CommandType.Text, Array.Empty<SqlParameter>()));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return statusFitnessList;
        }
        /// <summary>
        /// Same shape as GetFitUnfitList but over the unfit action master, again filtered to
        /// IsObsolete = 0.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> GetUnfitActionList()
        {
            List<CommonIDTitle<int, string>> statusFitnessList = new List<CommonIDTitle<int, string>>();
            try
            {
                string text = "select Id,Title from sExamination.tUnfitActionMaster where IsObsolete = 0";
                statusFitnessList = (List<CommonIDTitle<int, string>>)
                (await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(text, CommandType.Text, Array.Empty<SqlParameter>()));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return statusFitnessList;
        }


        /// <summary>
        /// Runs the fitness log procedure with the caller's filter and returns its DataSet; on
        /// error an empty DataSet with no tables comes back, so callers reading Tables[0] must
        /// check the count.
        /// </summary>
        public async Task<System.Data.DataSet> GetFitnessLog(ExaminationFitnessHistory fitnessHistory)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                string reString = "[sExamination].[pFitnessLogGet]";
                // RoundId is sent as @rSetupId. Dates go as year/month/day text, so any time of
                // day is dropped: a ToDate carrying an afternoon time is sent as the bare day.
                // FitUnfitIds is bound as NVarChar text, while UnfitActionId is bound as Int.
                SqlParameter[] parameter = new SqlParameter[] {clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, fitnessHistory.OrgId.ToString()),
                                                               clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, fitnessHistory.RoundId.ToString()),
                                                               clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, fitnessHistory.FromDate.ToString("yyyy/MM/dd")),
                                                               clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, fitnessHistory.ToDate.ToString("yyyy/MM/dd")),
                                                               clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, fitnessHistory.EmployeeCode),
                                                               clConnObj.GetSqlParam("@rFitUnfitId", SqlDbType.NVarChar, fitnessHistory.FitUnfitIds),
                                                               clConnObj.GetSqlParam("@rUnfitActionId", SqlDbType.Int, fitnessHistory.UnfitActionId),
                                                               clConnObj.GetSqlParam("@rIsUnderObservation", SqlDbType.Bit, fitnessHistory.IsUnderobservation.ToString()),
                                                               };

                ds = await clConnObj.getDataSetAsync(reString, CommandType.StoredProcedure, parameter);

            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return ds;
        }

        /// <summary>
        /// OPD counterpart of GetFitnessLog: it filters by visit purpose, OPD number, a referenced
        /// OPD id and a Type value instead of round, unfit action and observation flag, with the
        /// same date formatting and the same empty-DataSet fallback.
        /// </summary>
        public async Task<System.Data.DataSet> GetOPDFitnessHistoryLog(OPDFitnessHistory fitnessHistory)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                string reString = "[sExamination].[pOPDFitnessHistory]";
                SqlParameter[] parameter = new SqlParameter[] {clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, fitnessHistory.OrgId.ToString()),
                                                               clConnObj.GetSqlParam("@rVisitPurposeId", SqlDbType.Int, fitnessHistory.VisitPurposeId.ToString()),
                                                               clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, fitnessHistory.FromDate.ToString("yyyy/MM/dd")),
                                                               clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, fitnessHistory.ToDate.ToString("yyyy/MM/dd")),
                                                               clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, fitnessHistory.EmployeeCode),
                                                               clConnObj.GetSqlParam("@rFitUnfitId", SqlDbType.NVarChar, fitnessHistory.FitUnfitIds),
                                                               clConnObj.GetSqlParam("@rOPDNumber", SqlDbType.NVarChar, fitnessHistory.OPDNumber),
                                                                 clConnObj.GetSqlParam("@rReferenceOPDId", SqlDbType.BigInt, fitnessHistory.ReferenceOPDId.ToString()),
                                                               clConnObj.GetSqlParam("@rType", SqlDbType.SmallInt, fitnessHistory.Type.ToString())
                                                               };


                ds = await clConnObj.getDataSetAsync(reString, CommandType.StoredProcedure, parameter);

            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return ds;
        }

        /// <summary>
        /// Narrows the fitness log to one examination of one employee; only OrgId, EmployeeCode and
        /// ExaminationId are read from the filter object, so its date and status fields have no
        /// effect here.
        /// </summary>
        public async Task<System.Data.DataSet> GetFitnessLogListByExaminationId(ExaminationFitnessHistory fitnessHistory)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                string reString = "[sExamination].[pFitnessLogGetByExaminationId]";
                SqlParameter[] parameter = new SqlParameter[] {
                                                                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, fitnessHistory.OrgId.ToString()),
                                                                  clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, fitnessHistory.EmployeeCode),
                                                                  clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, fitnessHistory.ExaminationId.ToString()),
                };

                ds = await clConnObj.getDataSetAsync(reString, CommandType.StoredProcedure, parameter);

            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return ds;
        }
    }
}
