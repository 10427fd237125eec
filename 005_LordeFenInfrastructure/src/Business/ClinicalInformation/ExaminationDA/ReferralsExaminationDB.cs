/*
 * Saves a referral and its requested tests through two stored procedures in the sExamination
 * schema. CreateReferrals writes the referral header first. Only when that call returns a positive
 * id does it call CreateReferralTest, which writes one row per list item tagged with that id.
 * Every parameter is sent as NVarChar text, and both methods log any exception and rethrow it to
 * the caller.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using ClinicalInformationBE = LordeFen.Core.Business.ClinicalInformationBE;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
   public class ReferralsExaminationDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ReferralsExaminationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on each access from the stored connection strings.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get { return new Core.Common.clConn(strConnectionString); }
        }
        public async Task<long > CreateReferrals(int OrgId, int StoreLocationId, List<Referral> ReferralListData, Referral ReferralData)
        {
            long Result = 0;
            try
            {
                // The scalar returned by pReferralsAdd is taken as the referral id that the test
                // rows are linked to; ReferralData.SourceId is sent as @rEmployeeId.
                var x = await clConnObj.ExecuteSQLScalarAsync("sExamination.pReferralsAdd", CommandType.StoredProcedure, new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar,OrgId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar,StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rId", SqlDbType.NVarChar,ReferralData.Id.ToString()),
                     clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.NVarChar,ReferralData.SourceId.ToString()),
                     clConnObj.GetSqlParam("@rReferToClinicId", SqlDbType.NVarChar,ReferralData.ReferToClinicId),
                     clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar,ReferralData.Remark),
                     clConnObj.GetSqlParam("@rContactPerson", SqlDbType.NVarChar,ReferralData.ContactPerson),
                     clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.NVarChar,ReferralData.CreatedUserId.ToString()),
                     clConnObj.GetSqlParam("@rHistoryOf",SqlDbType.NVarChar,ReferralData.HistoryOf),
                     clConnObj.GetSqlParam("@rTreatmentDetail",SqlDbType.NVarChar,ReferralData.TreatmentDetail),
                     clConnObj.GetSqlParam("@rDiagnosis",SqlDbType.NVarChar,ReferralData.Diagnosis),

                });
                // Convert.ToInt64 turns a null scalar into 0, which skips the test inserts below
                // and makes the method return 0.
                Result = Convert.ToInt64(x);
                if (Result>0)
                {
                  // The value returned from the test inserts is not used, and CreateReferrals
                  // returns the referral id itself. Example: if the header call yields 57, each
                  // test row is sent with @rReferralId "57".
                  var res=await CreateReferralTest(OrgId,ReferralListData,Result);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged here and then rethrown, so it still reaches the caller.
                Serilog.Log.Error(ex, ex.Message);
                Result = 0;
                throw;
            }
            return Result;
        }
        /// <summary>
        /// Returns the scalar from the last test inserted, or 0 when the list is null or empty;
        /// each item's result overwrites the one before it.
        /// </summary>
        private async Task<long> CreateReferralTest(int orgId, List<Referral> ReferralListData, long result)
        {
            long Data = 0;
            try
            {
                if (ReferralListData!=null)
                {
                    foreach(var item in ReferralListData)
                    {
                        // Each item is a separate procedure call carrying its own IsObsolete,
                        // TestId, remark and ReferralTestId, all tied to the same referral id and
                        // organisation.
                        Data = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync("sExamination.pReferralsTestAdd", CommandType.StoredProcedure, new SqlParameter[]
                        {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.NVarChar,item.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rReferralId", SqlDbType.NVarChar,result.ToString()),
                        clConnObj.GetSqlParam("@rTestId", SqlDbType.NVarChar,item.TestId.ToString()),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar,item.TestRemark.ToString()),
                        clConnObj.GetSqlParam("@rReferralTestId", SqlDbType.NVarChar,item.ReferralTestId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.NVarChar,orgId)

                        }));
                    }                   
                }                          
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Data = 0;
                throw;
            }
            return Data;
        }
    }
    }
