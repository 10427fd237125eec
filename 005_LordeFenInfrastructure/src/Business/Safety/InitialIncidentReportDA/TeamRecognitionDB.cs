/*
 * Loads and saves an incident's team-recognition and lessons-learnt text through two stored
 * procedures. Both methods take the organisation from the session profile when one exists and use
 * the caller's values otherwise, so they can run without a session; saves do the same for the user
 * and store location. Errors are logged and rethrown.
 */
using System;
using Serilog;
using System.Data;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

using LordeFen.Core.Business.Safety.InitialIncidentReportBE;

namespace LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA
{
    public class TeamRecognitionDB
    {
        public IOptions<ConnectionStrings> strConnectionString { get; }
        public TeamRecognitionDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A new clConn is built on each access, so the call and each of its parameters use
        /// separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }


        public async Task<TeamRecognitions> TeamRecognitionGet(TeamRecognitions TeamRecognition, int? cOrgId)
        {
            TeamRecognitions mEnt = new TeamRecognitions();
            string strSpName = "sSafety.pIncidentTeamRecognitionGet";

            try
            {
                // A null profile means cOrgId is used; when a profile exists, its value wins even
                // if cOrgId is given.
                int? OrgId = (SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId);
                mEnt = (await clConnObj.ExecuteSQLAsync<TeamRecognitions>(strSpName, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, TeamRecognition.IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()),
                })).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return mEnt;
        }

        /// <summary>
        /// Saves through the add procedure and returns its scalar as an int, where a null scalar
        /// converts to 0. Null text fields are sent as empty strings.
        /// </summary>
        public async Task<int> TeamRecognitionAdd(TeamRecognitions TeamRecognition, int? cOrgId, int? cStoreLocationId, long? cUserId)
        {
            int ReturnId = 0;
            string strSpName = "sSafety.pIncidentTeamRecognitionAdd";

            try
            {
                int? OrgId = (SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId);
                long? UserId = (SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId);
                // cStoreLocationId is int? but widens to long? here, and the profile's value is
                // used whenever a profile exists.
                long? StoreLocationId = (SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId);

                ReturnId = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(strSpName, CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, TeamRecognition.Id.ToString()),
                    clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int, TeamRecognition.IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rTeamRecognition", SqlDbType.NVarChar,TeamRecognition.TeamRecognition ?? ""),
                    clConnObj.GetSqlParam("@rLessonsLearnt", SqlDbType.NVarChar,TeamRecognition.LessonsLearnt ?? ""),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, TeamRecognition.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()),
                }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }

            return ReturnId;
        }
    }
}
