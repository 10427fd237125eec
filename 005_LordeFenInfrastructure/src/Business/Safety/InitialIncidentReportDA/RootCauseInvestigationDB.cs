/*
 * Reads, saves and deletes the root-cause investigation rows of an incident through stored
 * procedures in the sSafety schema. Each method takes the organisation (and, for saves, the user)
 * from the session profile, falling back to the caller's arguments when no profile exists. The
 * organisation is sent as a SmallInt. Unlike the responsible-action class, every method logs and
 * then rethrows exceptions, so callers see the failure. The list read is keyed by incident, while
 * the detail read and the delete use the row's own Id.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA
{
    public class RootCauseInvestigationDB
    {
        /// <summary>
        /// Public; clConnObj builds a new clConn from it on every access.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionString { get; }

        public RootCauseInvestigationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }


        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public async Task<List<RootCauseInvestigation>> RootCauseInvestigationGet(RootCauseInvestigation rootCauseInvestigation, int? cOrgId)
        {
            List<RootCauseInvestigation> Data = new List<RootCauseInvestigation>();
            string sp = "sSafety.pIncidentRootCauseInvestigationGet";
            try
            {
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;


                Data = (await clConnObj.ExecuteSQLAsync<RootCauseInvestigation>(sp,
                    CommandType.StoredProcedure, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,rootCauseInvestigation.IncidentId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,OrgId.ToString()),
                })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown after logging so the caller's own error handling still runs.
                throw;
            }
            return Data;
        }

        /// <summary>
        /// Uses the row Id rather than IncidentId. FirstOrDefault replaces the placeholder created
        /// first, so when no row matches the result is the default value, not an empty object.
        /// </summary>
        public async Task<RootCauseInvestigation> RootCauseInvestigationDetailGet(RootCauseInvestigation rootCauseInvestigation, int? cOrgId)
        {
            RootCauseInvestigation Data = new RootCauseInvestigation();
            string sp = "sSafety.pIncidentRootCauseInvestigationDetailGet";
            try
            {
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                Data = (await clConnObj.ExecuteSQLAsync<RootCauseInvestigation>(sp,
                    CommandType.StoredProcedure, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,rootCauseInvestigation.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,OrgId.ToString()),
                })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Data;
        }

        /// <summary>
        /// Makes one procedure call per item, in list order, each with a new clConn. Result is
        /// overwritten on every pass, so the method returns the last item's scalar, and an empty
        /// list returns 0. An exception stops the loop after the earlier items have already been
        /// sent.
        /// </summary>
        public async Task<int> RootCauseInvestigationAdd(List<RootCauseInvestigation> rootCauseInvestigations, int? cOrgId, long? cUserId)
        {
            int Result = 0;
            string sp = "sSafety.pIncidentRootCauseInvestigationAdd";

            try
            {
                // Resolved once before the loop and shared by every item.
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;

                foreach (var rootCauseInvestigation in rootCauseInvestigations)
                {
                    // Null text fields are sent as empty strings. Convert.ToInt32 turns a null
                    // scalar into 0 and throws FormatException on non-numeric text; the catch logs
                    // and rethrows that.
                    Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sp,
                    CommandType.StoredProcedure, new SqlParameter[]
                    {

                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,rootCauseInvestigation.Id.ToString()),
                        clConnObj.GetSqlParam("@rIncidentId",SqlDbType.Int,rootCauseInvestigation.IncidentId.ToString()),
                        clConnObj.GetSqlParam("@rProbableCause",SqlDbType.NVarChar,rootCauseInvestigation.ProbableCause??""),
                        clConnObj.GetSqlParam("@rHowOccurred",SqlDbType.NVarChar,rootCauseInvestigation.HowOccurred??""),
                        clConnObj.GetSqlParam("@rHowNotIdentified",SqlDbType.NVarChar,rootCauseInvestigation.HowNotIdentified??""),
                        clConnObj.GetSqlParam("@rOrderIndex",SqlDbType.Int,rootCauseInvestigation.OrderIndex.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,rootCauseInvestigation.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,rootCauseInvestigation.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,UserId.ToString()),


                    }));
                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }

        /// <summary>
        /// Returns the procedure's scalar as an int. The resolved organisation id is sent along
        /// with the row Id.
        /// </summary>
        public async Task<int> RootCauseInvestigationDelete(int ID, int? cOrgId)
        {
            int Result = 0;
            string sp = "sSafety.pIncidentRootCauseInvestigationDelete";
            try
            {
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sp,
                CommandType.StoredProcedure, new SqlParameter[]
                {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,ID.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,OrgId.ToString()),

                }));


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }
    }
}
