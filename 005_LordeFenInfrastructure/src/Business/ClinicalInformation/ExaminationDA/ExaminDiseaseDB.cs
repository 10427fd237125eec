/*
 * Saves and reads examination disease records through stored procedures in the sExamination
 * schema. A save writes one header row with pExaminDiseaseAdd, then writes one detail row per
 * disease with pExaminDiseaseDetailAdd, keyed by the id the header call returned. Reads return the
 * header for a source and organisation, or the detail rows for a source, organisation and source
 * type. Every method catches its own exceptions, logs them through Serilog and returns a fallback
 * value instead of throwing.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Extensions.Options;
using System.Threading.Tasks;
using LordeFen.Core;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class ExaminDiseaseDB
    {
        #region Private Variables

        private readonly IOptions<ConnectionStrings> strConnectionString;

        public ExaminDiseaseDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSetting)
        {
            this.strConnectionString = _strConnectionString;
        }
        #endregion

        #region ReusableObjects
        /// <summary>
        /// Each read builds a new clConn from the stored connection-string options, so no
        /// connection helper is kept between calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Method Name     : CreateExaminDisease
        /// Description     : To Create examine Disease.
        /// </summary>
        public async Task<long> CreateExaminDisease(Disease ExaminDiseaseData, List<Disease> ExaminDiseaseList)
        {
            // The header id decides success; the detail status only matters when there are detail
            // rows to write.
            string _ExaminDiseaseAdd = string.Empty;
            long Result = 0;
            long ExaminDiseaseDetailStatusCode = 0;
            _ExaminDiseaseAdd = "[sExamination].[pExaminDiseaseAdd]";

            try
            {
                String _Result = await clConnObj.ExecuteSQLScalarAsync(_ExaminDiseaseAdd, CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ExaminDiseaseData.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, ExaminDiseaseData.Id.ToString()),
                          clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt, ExaminDiseaseData.SourceId.ToString()),
                          clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, ExaminDiseaseData.SourceTypeId.ToString()),
                          clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, ExaminDiseaseData.IsObsolete.ToString()),
                          clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, ExaminDiseaseData.Remark));
                // A numeric scalar becomes the new header id, and a null result converts to 0.
                // Text that is not a number throws FormatException, which the catch below logs.
                Result = Convert.ToInt64(_Result);
                // Detail rows are written only after the header returns a positive id, because
                // each detail row is stored under that id.
                if (Result > 0 && ExaminDiseaseList.Count > 0)
                {
                    long stsCode = await CreateExaminDiseaseDetail(ExaminDiseaseList, Result);
                    ExaminDiseaseDetailStatusCode = stsCode;
                }
                else
                {
                    // With no detail rows, or no valid header id, the status is set to 1 so that
                    // the header id alone decides the result.
                    ExaminDiseaseDetailStatusCode = 1;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // For example, header 42 with an empty list gives status 1 and returns 42. Header 42
            // with two rows, where the last detail call returns 0, returns -1. A header result of
            // 0 returns -1 in either case.
            if (Result > 0 && ExaminDiseaseDetailStatusCode > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }
        }




        /// <summary>
        /// Method Name     :CreateExaminDiseaseDetail
        /// Description     : To Create Diagnosis Disease.
        /// </summary>
        public async Task<long> CreateExaminDiseaseDetail(List<Disease> ExaminDiseaseList, long ExaminDiseaseId)
        {
            // Each loop pass overwrites Result, so the caller only sees the last row's scalar. An
            // empty list returns 0.
            long Result = 0;
            string _ExaminDiseaseDetailAdd = "[sExamination].[pExaminDiseaseDetailAdd]";

            try
            {
                // An exception stops the loop. Rows already written stay written, and Result keeps
                // the value from the last row that succeeded, or 0 if none did.
                foreach (Disease item in ExaminDiseaseList)
                {
                    String _Result = await clConnObj.ExecuteSQLScalarAsync(_ExaminDiseaseDetailAdd, CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, item.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rExaminDiseaseId", System.Data.SqlDbType.BigInt, ExaminDiseaseId.ToString()),
                              clConnObj.GetSqlParam("@rExaminDiseaseDetailId", System.Data.SqlDbType.BigInt, item.DetailId.ToString()),
                              clConnObj.GetSqlParam("@rDiseaseId", System.Data.SqlDbType.BigInt,item.DiseaseId.ToString()),
                              clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.BigInt, item.IsObsolete.ToString()),
                              clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, item.CreatedUserId.ToString()),
                              clConnObj.GetSqlParam("@rDieseaseRemark", System.Data.SqlDbType.NVarChar, item.DieseaseRemark));
                    Result = Convert.ToInt64(_Result);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Result;
        }
             

        public async Task<Disease> GetExaminDisease(Disease ExaminDiseaseDataObject)
        {
            string _ExaminDiseaseAdd = "[sExamination].[pExaminDiseaseGet]";
            Disease ExaminDiseaseData = null;

            try
            {
                // The map pairs the column name ExaminDiseaseId with the Disease property Id and
                // is passed to customMapper.
                var map = new Dictionary<string, string>();
                map.Add("ExaminDiseaseId", "Id");
                clConnObj.customMapper<Disease>(map);
                IEnumerable<Disease> _ExaminDisease = await clConnObj.ExecuteSQLAsync<Disease>(_ExaminDiseaseAdd, CommandType.StoredProcedure,
                                                             clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt, ExaminDiseaseDataObject.SourceId.ToString()),
                                                             clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ExaminDiseaseDataObject.OrgId.ToString()));
                // Only the first row is used. The result is null when the procedure returns no
                // rows or the call fails.
                ExaminDiseaseData = _ExaminDisease.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExaminDiseaseData;
        }

        public async Task<List<Disease>> GetExaminDiseaseDetails(Disease ExaminDiseaseDataobject)
        {
            string _ExaminDiseaseDetail = null;
            // The list starts empty, so a failed call returns an empty list rather than null.
            List<Disease> ExaminDiseaseDataList = new List<Disease>();
            _ExaminDiseaseDetail = "[sExamination].[pExaminDiseaseDetailGet]";

            try
            {
                // Four name pairs are registered here, against one in GetExaminDisease, to match
                // the detail procedure's columns.
                var map = new Dictionary<string, string>();
                map.Add("ExaminDiseaseId", "Id");
                map.Add("ExaminDiseaseDetailId", "DetailId");
                map.Add("Disease", "DiseaseType");
                map.Add("DetailRemark", "DieseaseRemark");
                clConnObj.customMapper<Disease>(map);
                IEnumerable<Disease> examinDiseaseData = await clConnObj.ExecuteSQLAsync<Disease>(_ExaminDiseaseDetail, CommandType.StoredProcedure,
                                                               clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt, ExaminDiseaseDataobject.SourceId.ToString()),
                                                               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ExaminDiseaseDataobject.OrgId.ToString()),
                                                               clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, ExaminDiseaseDataobject.SourceTypeId.ToString()));
                ExaminDiseaseDataList = examinDiseaseData.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ExaminDiseaseDataList;
        }
        #endregion
    }
}
