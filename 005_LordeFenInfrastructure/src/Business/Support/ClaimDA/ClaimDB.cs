/*
 * Writes and reads insurance claim rows through stored procedures in the sSupport schema. Both
 * methods build a SqlParameter array from a Claim object, passing every value to GetSqlParam as a
 * string, and run it on a clConn built from the injected connection strings. CreateClaim adds the
 * user, organisation and store location from the session, logs any exception and returns a Result.
 * GetClaimList filters by id, organisation, claim, policy and employee fields, and logs and then
 * rethrows any exception.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.Support.ClaimBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.ClaimDA
{
    public class ClaimDB
    {
        /// <summary>
        /// Connection settings kept from construction; clConnObj builds each clConn from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ClaimDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on every read rather than caching one.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Sends a claim to sSupport.pClaimAdd and returns the first Result row that the procedure
        /// yields. The created and updated user, organisation and store location values are read
        /// from SecuritySession.UserProfile rather than from ClaimData.
        /// </summary>
        public async Task<Result> CreateClaim(Claim ClaimData)
        {
            // If the call throws, this freshly created Result is what the caller gets back.
            Result ResultData = new();
            List<Result> resultList = new List<Result>();
            try
            {
                string procedureName = "sSupport.pClaimAdd";

                // Pairs the column names Result and Number with the Result properties Code and
                // DocumentNumber for mapping.
                clConnObj.customMapper<LordeFen.Core.Application.MasterBE.Result>(new Dictionary<string, string>
                {
                    { "Result", "Code" },
                    { "Number", "DocumentNumber" }
                });

                // Dates are formatted as yyyy-MM-dd, so any time of day is dropped: a FromDate at
                // 14:30 is sent as just its day, and the same applies to RecordDate even though
                // its parameter is DateTime. A null ClaimNumber or Remark is sent as an empty
                // string.
                resultList = (await clConnObj.ExecuteSQLAsync<Result>(procedureName,
                        CommandType.StoredProcedure,
                        new SqlParameter[] {
                            clConnObj.GetSqlParam("@rId",SqlDbType.Int,ClaimData.Id.ToString()),
                            clConnObj.GetSqlParam("@rClaimNumber",SqlDbType.NVarChar,ClaimData.ClaimNumber??""),
                            clConnObj.GetSqlParam("@rPolicyId",SqlDbType.Int,ClaimData.PolicyId.ToString()),
                            clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,ClaimData.ParticipantSourceId.ToString()),
                            clConnObj.GetSqlParam("@rParticipantSourceTypeId",SqlDbType.SmallInt,ClaimData.ParticipantSourceTypeId.ToString()),
                            clConnObj.GetSqlParam("@rClaimTypeId",SqlDbType.TinyInt,ClaimData.ClaimTypeId.ToString()),
                            clConnObj.GetSqlParam("@rClaimStatusId",SqlDbType.TinyInt,ClaimData.ClaimStatusId.ToString()),
                            clConnObj.GetSqlParam("@rCareTypeId",SqlDbType.TinyInt,ClaimData.CareTypeId.ToString()),
                            clConnObj.GetSqlParam("@rTreatmentTypeId",SqlDbType.TinyInt,ClaimData.TreatmentTypeId.ToString()),
                            clConnObj.GetSqlParam("@rHospitalId",SqlDbType.Int,ClaimData.HospitalId.ToString()),
                            clConnObj.GetSqlParam("@rAilmentId",SqlDbType.Int,ClaimData.AilmentId.ToString()),
                            clConnObj.GetSqlParam("@rFromDate",SqlDbType.Date,ClaimData.FromDate.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rToDate",SqlDbType.Date,ClaimData.ToDate.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rClaimAmount",SqlDbType.Decimal,ClaimData.ClaimAmount.ToString()),
                            clConnObj.GetSqlParam("@rApprovedAmount",SqlDbType.Decimal,ClaimData.ApprovedAmount.ToString()),
                            clConnObj.GetSqlParam("@rPaidAmount",SqlDbType.Decimal,ClaimData.PaidAmount.ToString()),
                            clConnObj.GetSqlParam("@rRemark",SqlDbType.NVarChar,ClaimData.Remark??""),
                            clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                            clConnObj.GetSqlParam("@rUpdatedUserId",SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                            clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,ClaimData.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rRecordDate",SqlDbType.DateTime ,ClaimData.RecordDate.ToString("yyyy-MM-dd")),
                            clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                        })).ToList();
                // FirstOrDefault leaves ResultData null when the procedure returns no rows.
                ResultData = resultList.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers get the empty Result instead of
                // an exception.
                Log.Error(ex, ex.Message);
            }
            return ResultData;
        }

        /// <summary>
        /// Reads claims from sSupport.pClaimGet, filtered by Id, OrgId, claim number, policy
        /// number, employee code and employee store location. Unlike in CreateClaim, null text
        /// values are passed on as they are and are not replaced with empty strings.
        /// </summary>
        public async Task<List<Claim>>GetClaimList(Claim ClaimData)
        {
            List<Claim> ClaimInfo = new List<Claim>();
            string procedureName = "sSupport.pClaimGet";
            try
            {
                ClaimInfo = (await clConnObj.ExecuteSQLAsync<Claim>(procedureName,
                        CommandType.StoredProcedure,
                        new SqlParameter[] {
                       clConnObj.GetSqlParam("@rId",SqlDbType.Int, ClaimData.Id.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ClaimData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rClaimNumber",SqlDbType.NVarChar, ClaimData.ClaimNumber),
                        clConnObj.GetSqlParam("@rPolicyNumber", SqlDbType.NVarChar, ClaimData.PolicyNumber),
                        clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, ClaimData.EmployeeCode),
                        clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, ClaimData.EmployeeStoreLocationId.ToString())
                }
            )).ToList();
            }
            catch (Exception ex)
            {
                // throw; rethrows the exception with its original stack trace, so the caller must
                // handle the failure.
                Log.Error(ex, ex.Message);
                throw;
            }
            return ClaimInfo;
        }
    }
}
