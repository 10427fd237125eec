/*
 * Reads audiometry chart data for one examination through two stored procedures that differ in the
 * type of their flag parameter. It also saves the left and right AC ratios of an audio record. The
 * chart reads log any failure and return an empty DataSet, while the save logs the failure and
 * rethrows it.
 */
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Threading.Tasks;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class ExaminationAudioAllDB
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public ExaminationAudioAllDB(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// This property is private here, and each access still creates a new clConn from the
        /// stored options.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(this.strConnectionString);
            }
        }

        public async Task<DataSet> DetailGetForChart(long examId ,int flag)
        {            
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetAudiometryCharts]", CommandType.StoredProcedure,
                                                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, examId.ToString()),
                                                clConnObj.GetSqlParam("@rflg", SqlDbType.Int, flag.ToString()));                                                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            
            return ds;
        }

        public async Task<DataSet> DetailGetForChartR(long examId, bool flag)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetAudiometryCharts_n]", CommandType.StoredProcedure,
                                                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, examId.ToString()),
                                                clConnObj.GetSqlParam("@rflg", SqlDbType.Bit, flag.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Writes both ratios for one audio record; a null ratio is stored as 0. The call is
        /// synchronous; exceptions are logged and then passed on to the caller, so a failed save
        /// is visible.
        /// </summary>
        public void SaveAudiometry(long iD ,string acRatioLeft, string acRatioRight)
        {
            try
            {
                clConnObj.ExecuteNonQuerySQL("[sExamination].[pSaveAudioRatio]", new SqlParameter[]
                 {
                     clConnObj.GetSqlParam("@rAudioId",SqlDbType.BigInt,iD.ToString()),
                     clConnObj.GetSqlParam("@rAcRatioLeft",SqlDbType.Float,acRatioLeft??"0"),
                     clConnObj.GetSqlParam("@rAcRatioRight",SqlDbType.Float,acRatioRight??"0")
                 });
                
            }
            catch (Exception ex)
            {
                 Log.Error(ex, ex.Message);
                 // A bare throw rethrows the exception with its original stack trace, which is
                 // what sets this method apart from the chart reads.
                 throw;
             }
        }
    }

}
