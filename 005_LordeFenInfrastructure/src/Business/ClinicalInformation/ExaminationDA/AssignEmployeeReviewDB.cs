/*
 * Fetches review rows for employee assignments by calling one stored procedure through a freshly
 * built clConn and mapping the result to AssignEmployeeReview objects. The organisation comes from
 * the session user profile and the other filters from the argument, and any failure is logged and
 * turned into an empty list.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class AssignEmployeeReviewDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public AssignEmployeeReviewDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn from the stored options on every read; no instance is kept between
        /// calls.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                clConn clConnObj = new clConn(strConnectionString);
                return clConnObj;
            }
        }
        /// <summary>
        /// Binds the session org plus the argument's round group, employee code, name and status to
        /// the review procedure; every value except OrgId is converted with ToString before
        /// binding.
        /// </summary>
        public async Task<List<AssignEmployeeReview>> GetAssignEmployeeReviewList(AssignEmployeeReview assignEmployeeReview)
        {
            List<AssignEmployeeReview> AssignEmployeeReviewList = new List<AssignEmployeeReview>();
            string query = "[sSupport].[pAssignEmployeeReviewListGet]";
            try
            {

                var requestOut = await clConnObj.ExecuteSQLAsync<AssignEmployeeReview>(query, System.Data.CommandType.StoredProcedure, new SqlParameter[]
                 {
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, assignEmployeeReview.PatientSourceId.ToString()),
                        clConnObj.GetSqlParam("@rRoundGroupId", System.Data.SqlDbType.BigInt, assignEmployeeReview.RoundGroupId.ToString()),
                       clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.NVarChar, assignEmployeeReview.EmployeeCode.ToString()),
                       clConnObj.GetSqlParam("@rEmployeeName", System.Data.SqlDbType.NVarChar, assignEmployeeReview.EmployeeName.ToString()),
                       clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, assignEmployeeReview.StatusId.ToString())
                 });

                AssignEmployeeReviewList = requestOut.ToList();

            }
            catch (Exception ex)
            {
                // Logged and swallowed, so an error and an empty result look the same to callers.
                Log.Error(ex, ex.Message);

            }

            return AssignEmployeeReviewList;
        }



    }
}
