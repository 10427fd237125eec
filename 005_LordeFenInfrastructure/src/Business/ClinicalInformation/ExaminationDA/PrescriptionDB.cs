/*
 * Runs the prescription stored procedures in the sExamination and sPharmacy schemas: dispensing a
 * prescription, adding a prescription header, adding its detail lines, and checking a stock item
 * against a prescription. Each call builds its parameters with GetSqlParam, passing every value as
 * text along with an explicit SqlDbType, and awaits a clConn helper. Both create methods pick
 * their procedure from Prescription.flag: 1 selects the regular procedures and 2 the direct ones.
 * Any other flag value skips the database and returns 0. Exceptions are logged with Serilog and
 * not rethrown, so callers receive an empty DataSet or 0 instead of an error.
 */
using System;
using System.Data;
using Microsoft.Extensions.Options;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.Data.SqlClient;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class PrescriptionDB
    {
        /// <summary>
        /// Injected options holding the connection strings; every clConn built by clConnObj is
        /// created from this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public PrescriptionDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// The getter constructs a new clConn on every read, so a single method call creates
        /// several instances: one for the execute call and one for each GetSqlParam call.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public async Task<DataSet> PrescriptionDispense(int orgId , Prescription prescriptionData)
        {
            // Starting with an empty DataSet means a failed call returns an empty set rather than
            // null.
            DataSet Ds = new DataSet();
            try
            {
                // Convert.ToString turns each number into its decimal text. For example, orgId 5
                // is sent as "5" with type Int.
                Ds = await clConnObj.getDataSetAsync("sExamination.pPrescriptionDispense", CommandType.StoredProcedure
                , new SqlParameter[] {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(orgId)),
                clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, Convert.ToString(prescriptionData.PrescriptionID)),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, Convert.ToString(prescriptionData.CreatedUserId)),
                clConnObj.GetSqlParam("@rQueueTypeId", SqlDbType.Int, Convert.ToString(prescriptionData.QueueTypeId)),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex,ex.Message);
            }
            return Ds;
        }
        /// <summary>
        /// Returns the procedure's scalar result as a long. The result is 0 when flag is neither 1
        /// nor 2, or when the call or the conversion fails.
        /// </summary>
        public async Task<long> CreatePrescription(Prescription obj)
        {
            long Result = 0;

            try
            {
                if (obj.flag == 1)
                {
                    // Regular header path. @rIsDirect is fixed to "True" here, and the flag value
                    // itself is sent as @rflag, so the procedure sees 1.
                    string result = await clConnObj.ExecuteSQLScalarAsync("sExamination.pPrescriptionDataAdd", CommandType.StoredProcedure
                    , new SqlParameter[] {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, obj.PrescriptionID.ToString()),
                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, obj.SourceId.ToString()),
                clConnObj.GetSqlParam("@rSourcetypeId", SqlDbType.Int, obj.SourcetypeId.ToString()),
                clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, obj.DoctorId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, obj.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rDirectIssueCount", SqlDbType.Int, obj.DirectIssueCount.ToString()),
                clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, obj.Remark),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, obj.CreatedUserId.ToString()),
                clConnObj.GetSqlParam("@rIsDirect", SqlDbType.Bit, "True"),
                clConnObj.GetSqlParam("@rflag", SqlDbType.Int, obj.flag)});
                    // Convert.ToInt64 maps a null string to 0. Non-numeric text throws a
                    // FormatException, which is caught below and leaves Result at 0.
                    Result = Convert.ToInt64(result);
                }
                else if (obj.flag == 2)
                {
                    // Direct header path. It sends participant source fields, the issued date as
                    // text, DirectIssuedCount and StoreLocationId, and it sends no @rId, unlike
                    // the regular path.
                    string result = await clConnObj.ExecuteSQLScalarAsync("sExamination.pPrescriptionDirectDataAdd", CommandType.StoredProcedure
                    , new SqlParameter[] {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
                clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, obj.ParticipantSourceTypeId.ToString()),
                clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, obj.ParticipantSourceId.ToString()),
                clConnObj.GetSqlParam("@rDirectIssuedDate", SqlDbType.DateTime, obj.DirectIssuedDate.ToString()),
                clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, obj.DoctorId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, obj.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rDirectIssueCount", SqlDbType.Int, obj.DirectIssueCount.ToString()),
                clConnObj.GetSqlParam("@rDirectIssuedCount", SqlDbType.Int, obj.DirectIssuedCount.ToString()),
                clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, obj.Remark),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, obj.CreatedUserId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, obj.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, obj.SourceId.ToString()),});
                    Result = Convert.ToInt64(result);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex,ex.Message);
            }

            // Result changes only after a successful conversion, so any failure returns 0.
            return Result;
        }
        public async Task<long> CreatePrescriptionDetails(Prescription obj)
        {
            long Result = 0;
            try
            {
                if (obj.flag == 1)
                {
                    // Regular detail path. It sends the detail id, the dosage frequency and
                    // schedule ids, and the store and direct-issue flags. The Bit parameters
                    // receive bool text such as "True", and the remark is taken from
                    // StockItemremark rather than Remark.
                    string result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pPrescriptionDetailAdd]", CommandType.StoredProcedure
                    , new SqlParameter[] {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
                clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, obj.PrescriptionID.ToString()),
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, obj.PrescriptiondetailId.ToString()),
                clConnObj.GetSqlParam("@rDosage", SqlDbType.Decimal, obj.Dosage.ToString()),
                clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, obj.Duration.ToString()),
                clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, obj.StockItemremark),
                clConnObj.GetSqlParam("@rTotal", SqlDbType.Decimal, obj.Total.ToString()),
                clConnObj.GetSqlParam("@rStockitemId", SqlDbType.Int, obj.StockitemId.ToString()),
                clConnObj.GetSqlParam("@rInstruction", SqlDbType.NVarChar, obj.DrugInstruction.ToString()),
                clConnObj.GetSqlParam("@rIsNotInStore", SqlDbType.Bit, obj.IsNotInStore.ToString()),
                clConnObj.GetSqlParam("@rIsDirectIssue", SqlDbType.Bit, obj.IsAllowDirectIssue.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, obj.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, obj.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rDrugDosageFrequencyId", SqlDbType.Int, obj.DrugFreqId.ToString()),
                    clConnObj.GetSqlParam("@rDrugDosageScheduleId", SqlDbType.Int, obj.DrugScheduleId.ToString())
                });
                    // A null scalar becomes 0 here, the same as a failure, so 0 does not separate
                    // the two cases.
                    Result = Convert.ToInt64(result);
                }
                else if (obj.flag == 2)
                {
                    // Direct detail path. Here @rIsObsolete is filled from IsDelete, and no detail
                    // id, user id, frequency or schedule id is sent.
                    string result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pPrescriptionDirectDetailAdd]", CommandType.StoredProcedure
                    , new SqlParameter[] {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
                clConnObj.GetSqlParam("@rPrescriptionDirectId", SqlDbType.BigInt, obj.PrescriptionID.ToString()),
                clConnObj.GetSqlParam("@rDosage", SqlDbType.Decimal, obj.Dosage.ToString()),
                clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, obj.Duration.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, obj.IsDelete.ToString()),
                clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, obj.StockItemremark),
                clConnObj.GetSqlParam("@rTotal", SqlDbType.Decimal, obj.Total.ToString()),
                clConnObj.GetSqlParam("@rStockitemId", SqlDbType.Int, obj.StockitemId.ToString()),
                clConnObj.GetSqlParam("@rInstruction", SqlDbType.NVarChar, obj.DrugInstruction.ToString())
                });
                    Result = Convert.ToInt64(result);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex,ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Calls pCheckPrescriptionDetail with prescription id pid and stock item id sid, and
        /// returns the scalar as a long. A null result gives 0, and a failure also leaves 0.
        /// </summary>
        public async Task<long> CheckPrescriptionDetails(long pid, int sid)
        {
            long Result = 0;

            try
            {
                // The conversion runs inside the try, so a non-numeric scalar is caught and logged
                // as well.
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync("[sPharmacy].[pCheckPrescriptionDetail]", CommandType.StoredProcedure
                , new SqlParameter[] {
                clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, pid.ToString()),
                clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, sid.ToString())}));
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller gets the default Result
                // of 0.
                Log.Error(ex,ex.Message);
            }

            return Result;
        }
    }
}
