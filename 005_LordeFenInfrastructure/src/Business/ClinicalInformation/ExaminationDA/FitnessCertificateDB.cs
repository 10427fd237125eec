/*
 * Creates, deletes and lists fitness records and fitness, medical and activity certificates
 * through stored procedures in the sExamination schema. Dates are passed through
 * Common.ConvertDateToString before they are sent. Ids and numbers are sent as strings through
 * clConn.GetSqlParam. Each create method reads a single scalar from its procedure. CreateFitness
 * and DeleteFitness return that scalar as it is, with 0 on failure, while the three certificate
 * creators turn any value that is not positive into -1. Exceptions are logged through Serilog and
 * never rethrown.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class FitnessCertificateDB
    {
        #region Private Variables

        /// <summary>
        /// The connection-string options, read each time a new clConn is built.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public FitnessCertificateDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        #endregion

        #region ReusableObjects
        /// <summary>
        /// Each access constructs a fresh clConn from the connection-string options.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        #endregion

        #region Methods
        /// <summary>  
        /// Description          : To Create FitnessData.
        /// </summary>  
        public async Task<long> CreateFitness(FitnessCertificate FitnessData)
        {
            // The default of 0 is what the caller receives if the call fails or the scalar is
            // empty.
            long Result = 0;
             // CreateFitness calls pFitnessCertificateAdd, while CreateFitnessCertificate calls
             // pFitnessAdd; keep this pairing in mind when changing either one.
             string _FitnessAdd = "sExamination.pFitnessCertificateAdd";

            try
            {
                // This record carries both EmployeeId and SourceId, plus the IsFit flag. Both the
                // created and updated user ids are sent, and the procedure is left to choose
                // between them.
                String _Result = await clConnObj.ExecuteSQLScalarAsync(_FitnessAdd, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, FitnessData.Id.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, FitnessData.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, FitnessData.SourceTypeId.ToString()),
                            clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt, FitnessData.SourceId.ToString()),
                            clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt,FitnessData.EmployeeId.ToString()),
                            clConnObj.GetSqlParam("@rIssueDate", System.Data.SqlDbType.DateTime, Common.ConvertDateToString(FitnessData.IssueDate)),
                            clConnObj.GetSqlParam("@rDoctorEmployeeId", System.Data.SqlDbType.BigInt,FitnessData.DoctorEmployeeId.ToString()),
                            clConnObj.GetSqlParam("@rResumeDutyFrom", System.Data.SqlDbType.DateTime, Common.ConvertDateToString(FitnessData.ResumeDutyFrom)),  
                            clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar,FitnessData.Remark),
                            clConnObj.GetSqlParam("@rIsFit", System.Data.SqlDbType.Bit, FitnessData.IsFit.ToString ()),
                            clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt,FitnessData.CreatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rUpdatedUserID", System.Data.SqlDbType.BigInt,FitnessData.UpdatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,FitnessData.StoreLocationId.ToString()));

                // A null scalar converts to 0. A non-numeric result throws and is logged, and
                // Result stays 0.
                Result = Convert.ToInt64(_Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Unlike the certificate creators below, this returns the raw scalar, so callers must
            // treat 0 or a negative value as failure themselves.
            return Result;
        }
        


        public async Task<long> CreateFitnessCertificate(FitnessCertificate FitnessData)
        {
            long Result = 0;
            // This name has no brackets, which SQL Server accepts the same as
            // [sExamination].[pFitnessAdd].
            string _FitnessCertificateAdd = "sExamination.pFitnessAdd";
            try
            {
                // @rEmployeeId is filled from SourceId, not from EmployeeId. The three dates are
                // sent as SqlDbType.Date, so any time of day is not sent.
                String _Result = await clConnObj.ExecuteSQLScalarAsync(_FitnessCertificateAdd, CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, FitnessData.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, FitnessData.StoreLocationId.ToString()),
                          clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, FitnessData.SourceTypeId.ToString()),
                          clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, FitnessData.Id.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, FitnessData.SourceId.ToString()),
                          clConnObj.GetSqlParam("@rInjuryDate", System.Data.SqlDbType.Date, Common.ConvertDateToString(FitnessData.InjuryDate)),
                          clConnObj.GetSqlParam("@rLightDutyDate", System.Data.SqlDbType.Date, Common.ConvertDateToString(FitnessData.ResumeLightDutyFrom)),
                          clConnObj.GetSqlParam("@rResumeDutyDate", System.Data.SqlDbType.Date, Common.ConvertDateToString(FitnessData.ResumeDutyFrom)),
                          clConnObj.GetSqlParam("@rDoctorEmployeeId", System.Data.SqlDbType.BigInt, FitnessData.DoctorEmployeeId.ToString()),
                          clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, FitnessData.Remark),
                          clConnObj.GetSqlParam("@rInjuryDetail", System.Data.SqlDbType.NVarChar, FitnessData.InjuryDetail),
                          clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, FitnessData.CreatedUserId.ToString()),
                          clConnObj.GetSqlParam("@rUpdatedUserId", System.Data.SqlDbType.BigInt, FitnessData.UpdatedUserId.ToString()));

                // A null scalar converts to 0, which the check below maps to -1.
                Result = Convert.ToInt64(_Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // For example, a scalar of 15 returns 15, while 0, a negative value or an exception
            // returns -1.
            if (Result > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>  
        /// Description          : To Create Medical Certificate Data.
        /// </summary>  
        public async Task<long> CreateMedicalCertificate(int OrgId, int StoreLocationId, List<FitnessCertificate> MedicalListData, FitnessCertificate MedicalData)
        {
            // OrgId and StoreLocationId come from the method arguments, not from MedicalData.
            long Result = 0;
            string _MedicalCertificateAdd = "[sExamination].[pOPDMedicalCertificateAdd]";
            try
            {
                // @rEmployeeId is again taken from SourceId. The illness period runs from
                // SufferingDate to ToDate, and both are sent as Date with the resume-duty date.
                String _Result = await clConnObj.ExecuteSQLScalarAsync(_MedicalCertificateAdd, CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()),
                          clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, StoreLocationId.ToString()),
                          clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, MedicalData.SourceTypeId.ToString()),
                          clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, MedicalData.Id.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, MedicalData.SourceId.ToString()),
                          clConnObj.GetSqlParam("@rSufferingDate", System.Data.SqlDbType.Date, Common.ConvertDateToString(MedicalData.SufferingDate)),
                          clConnObj.GetSqlParam("@rSufferingToDate", System.Data.SqlDbType.Date, Common.ConvertDateToString(MedicalData.ToDate)),
                          clConnObj.GetSqlParam("@rResumeDutyDate", System.Data.SqlDbType.Date, Common.ConvertDateToString(MedicalData.ResumeDutyFrom)),
                          clConnObj.GetSqlParam("@rDoctorEmployeeId", System.Data.SqlDbType.BigInt, MedicalData.DoctorEmployeeId.ToString()),
                          clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, MedicalData.Remark),
                          clConnObj.GetSqlParam("@rIllnessDetail", System.Data.SqlDbType.NVarChar, MedicalData.IllnessDetail),
                          clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, MedicalData.CreatedUserId.ToString()),
                          clConnObj.GetSqlParam("@rUpdatedUserId", System.Data.SqlDbType.BigInt, MedicalData.UpdatedUserId.ToString()));

                // A null scalar converts to 0; a value that is not a number throws and is logged.
                Result = Convert.ToInt64(_Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Any result that is not positive, including one from a failed call, is reported as
            // -1.
            if (Result > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }
        }


        /// <summary>  
        /// Description          : To Create Activity Certificate Data.
        /// </summary>  
        public async Task<long> CreateActivityCertificate(int OrgId, int StoreLocationId, List<FitnessCertificate> MedicalListData, FitnessCertificate MedicalData)
        {
            // This has the same return convention as CreateMedicalCertificate: the scalar if
            // positive, otherwise -1.
            long Result = 0;
            string _ActivityCertificateAdd = "[sExamination].[pOPDActivityCertificateAdd]";
            try
            {
                // This certificate sends no dates. Activity and FatherName go as NVarChar text,
                // and @rEmployeeId is taken from SourceId.
                String _Result = await clConnObj.ExecuteSQLScalarAsync(_ActivityCertificateAdd, CommandType.StoredProcedure,
                          clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId.ToString()),
                          clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, StoreLocationId.ToString()),
                          clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, MedicalData.SourceTypeId.ToString()),
                          clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, MedicalData.Id.ToString()),
                          clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, MedicalData.SourceId.ToString()),
                          clConnObj.GetSqlParam("@rActivity", System.Data.SqlDbType.NVarChar, MedicalData.Activity),
                          clConnObj.GetSqlParam("@rFatherName", System.Data.SqlDbType.NVarChar, MedicalData.FatherName),
                          clConnObj.GetSqlParam("@rDoctorEmployeeId", System.Data.SqlDbType.BigInt, MedicalData.DoctorEmployeeId.ToString()),
                          clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, MedicalData.Remark),                         
                          clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, MedicalData.CreatedUserId.ToString()),
                          clConnObj.GetSqlParam("@rUpdatedUserId", System.Data.SqlDbType.BigInt, MedicalData.UpdatedUserId.ToString()));

                Result = Convert.ToInt64(_Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Both 0 and any negative value become -1, so the caller cannot tell them apart.
            if (Result > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }
        }


        public async Task<long> DeleteFitness(FitnessCertificate FitnessData)
        {
            string _FitnessCertificateRemove = null;
            // Stays 0 if the call throws or the scalar is null, and 0 is returned as it is.
            long ReturnCode = 0;
            _FitnessCertificateRemove = "[sExamination].[pFitnessCertificateRemove]";
            try
            {
                // The row to remove is picked by both the record Id and its SourceId.
                string _Result = await clConnObj.ExecuteSQLScalarAsync(_FitnessCertificateRemove, CommandType.StoredProcedure,
                                     clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, FitnessData.Id.ToString()),
                                     clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt,FitnessData.SourceId.ToString()));
                // The procedure's scalar is passed back unchanged, with no -1 mapping.
                ReturnCode = Convert.ToInt64(_Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return ReturnCode;
        }

        /// <summary>  
        /// Description          : To get  Fitness Certificate List..
        /// </summary>  
        public async Task<List<FitnessCertificate>> GetFitnessCertificateList(FitnessCertificate FitnessCertificateObject)
        {
            string _FitnessCertificateGet = null;
            // Starts empty so a failed query returns an empty list, never null.
            List<FitnessCertificate> FitnessCertificateList = new List<FitnessCertificate>();
            _FitnessCertificateGet = "sExamination.pFitnessCertificateGet";
            try
            {
                // Seven filters are sent: Id, SourceId, EmployeeCode, a converted date range, and
                // both the record's and the employee's store location ids.
                IEnumerable<FitnessCertificate> FitnessList = await clConnObj.ExecuteSQLAsync<FitnessCertificate>(_FitnessCertificateGet, CommandType.StoredProcedure,
                                                                     clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, FitnessCertificateObject.Id.ToString()),
                                                                      clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.BigInt, FitnessCertificateObject.SourceId.ToString()),
                                                                     clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.NVarChar, FitnessCertificateObject.EmployeeCode),  
                                                                     clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.DateTime, Common.ConvertDateToString(FitnessCertificateObject.FromDate)),
                                                                     clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.DateTime, Common.ConvertDateToString(FitnessCertificateObject.ToDate)),
                                                                     clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, FitnessCertificateObject.StoreLocationId.ToString()),
                                                                     clConnObj.GetSqlParam("@rEmployeeStoreLocationId", System.Data.SqlDbType.Int, FitnessCertificateObject.EmployeeStoreLocationId.ToString()));

                // The rows are materialised into a List before they are returned.
                FitnessCertificateList = FitnessList.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return FitnessCertificateList;
        }

        #endregion
    }
}
