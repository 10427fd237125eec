/*
 * Reads and writes incident team formations, their member details, their reviewers and the
 * escalation point through stored procedures and a few inline SQL queries, all sent through a
 * clConn built from the injected connection strings. Most methods take the organisation, and the
 * creating user where one is needed, from SecuritySession.UserProfile when a session profile
 * exists, and otherwise fall back to the caller-supplied cOrgId/cUserId, so callers without a
 * session must pass them. InitialIncidentTeamFormationAdd does not save a header itself: it writes
 * detail rows, then reviewer rows, then the escalation point against a header id it is given. Most
 * methods log errors through Serilog and rethrow them. GetTeamLeaderDetail logs and swallows its
 * errors, and the inline site and employee lookups have no handler at all.
 */
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System.Data;
using Microsoft.Azure;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using Serilog;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA
{
    public class InitialIncidentTeamFormationDB
    {
        /// <summary>
        /// Kept so that clConnObj can build a clConn on demand, and so that GetTeamLeaderDetail can
        /// hand the same settings to EmployeeDetailsDB.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionString { get; }

        public InitialIncidentTeamFormationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns a new clConn on every read, so each GetSqlParam call and each execute call below
        /// works on its own instance.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        #region Team Formation

        /// <summary>
        /// Returns the single team formation for an incident. The procedure is called with the
        /// incident id, not the formation Id, plus the resolved org, and only the first row is
        /// kept.
        /// </summary>
        public async Task<InitialIncidentTeamFormation> InitialIncidentTeamFormationGet(InitialIncidentTeamFormation initialIncidentTeamFormation, int? cOrgId)
        {
            InitialIncidentTeamFormation initialIncidentTeamFormationList = new InitialIncidentTeamFormation();
            string sp = "[sSafety].[pIncidentTeamFormationGet]";
            try
            {
                // The session org takes precedence, and cOrgId is used only when no user profile
                // is present. If both are null, pOrgId.ToString() yields an empty string for
                // @rOrgId.
                int? pOrgId = null;
                if (SecuritySession.UserProfile != null) pOrgId = SecuritySession.UserProfile.OrgId;
                else pOrgId = cOrgId;

                var sqlParam = new[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, initialIncidentTeamFormation.IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, pOrgId.ToString()),
                };
                var result = await clConnObj.ExecuteSQLAsync<InitialIncidentTeamFormation>(sp, CommandType.StoredProcedure, sqlParam);
                // FirstOrDefault replaces the empty instance created above. When the procedure
                // returns no rows, the caller gets the default value instead of a blank object,
                // and any extra rows are dropped.
                initialIncidentTeamFormationList = result.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return initialIncidentTeamFormationList;
        }

        /// <summary>
        /// Calls the same procedure with the same parameters as InitialIncidentTeamFormationGet but
        /// keeps every row. The caller sees all formations returned for the incident, or an empty
        /// list.
        /// </summary>
        public async Task<List<InitialIncidentTeamFormation>> InitialIncidentTeamFormationGetonload(InitialIncidentTeamFormation initialIncidentTeamFormation, int? cOrgId)
        {
            List<InitialIncidentTeamFormation> initialIncidentTeamFormationList = new List<InitialIncidentTeamFormation>();
            string sp = "[sSafety].[pIncidentTeamFormationGet]";
            try
            {
                int? pOrgId = null;
                if (SecuritySession.UserProfile != null) pOrgId = SecuritySession.UserProfile.OrgId;
                else pOrgId = cOrgId;

                var sqlParam = new[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, initialIncidentTeamFormation.IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, pOrgId.ToString()),
                };
                var result = await clConnObj.ExecuteSQLAsync<InitialIncidentTeamFormation>(sp, CommandType.StoredProcedure, sqlParam);
                initialIncidentTeamFormationList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return initialIncidentTeamFormationList;
        }

        /// <summary>
        /// Lists the reviewers for the given Id and org, using the same session-first org fallback
        /// as the getters above.
        /// </summary>
        public async Task<List<InitialTeamFormationReviewer>> InitialTeamFormationReviewerGet(int Id, int? cOrgId)
        {
            List<InitialTeamFormationReviewer> initialTeamFormationReviewer = new List<InitialTeamFormationReviewer>();
            string sp = "[sSafety].[pTeamFormationReviewerGet]";
            try
            {
                int? pOrgId = null;
                if (SecuritySession.UserProfile != null) pOrgId = SecuritySession.UserProfile.OrgId;
                else pOrgId = cOrgId;
                
              var sqlParam = new[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, pOrgId.ToString()),
                };
                var result = await clConnObj.ExecuteSQLAsync<InitialTeamFormationReviewer>(sp, CommandType.StoredProcedure, sqlParam);
                initialTeamFormationReviewer = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return initialTeamFormationReviewer;
        }
        /// <summary>
        /// Follows the same pattern as InitialTeamFormationReviewerGet, but against the detail
        /// procedure, returning every detail row or an empty list.
        /// </summary>
        public async Task<List<InitialTeamFormationDetail>> InitialTeamFormationDetailGet(int Id, int? cOrgId)
        {
            List<InitialTeamFormationDetail> initialTeamFormationReviewer = new List<InitialTeamFormationDetail>();
            string sp = "[sSafety].[pTeamFormationDetailGet]";
            try
            {
                int? pOrgId = null;
                if (SecuritySession.UserProfile != null) pOrgId = SecuritySession.UserProfile.OrgId;
                else pOrgId = cOrgId;

                var sqlParam = new[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, pOrgId.ToString()),
                };
                var result = await clConnObj.ExecuteSQLAsync<InitialTeamFormationDetail>(sp, CommandType.StoredProcedure, sqlParam);
                initialTeamFormationReviewer = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return initialTeamFormationReviewer;
        }
        /// <summary>
        /// Writes the child rows of a team formation whose header already exists: detail rows, then
        /// reviewer rows, then the escalation point, each awaited before the next starts.
        /// TeamFormationId is both the gate and the return value. When it is 0 or negative, nothing
        /// is written and it is returned unchanged.
        /// </summary>
        public async Task<long> InitialIncidentTeamFormationAdd(InitialIncidentTeamFormation initialIncidentTeamFormation, long TeamFormationId)
        {
            long StatusCode = TeamFormationId;
            try
                {
                    // The profile is read without a null check, so this method needs a logged-in
                    // session. OrgId.Value and UserId.Value below throw InvalidOperationException
                    // if the profile holds nulls.
                    int? OrgId = SecuritySession.UserProfile.OrgId;
                    long? UserId = SecuritySession.UserProfile.UserId;
                    string EscalationPoint = initialIncidentTeamFormation.EscalationPoint;

                    if (StatusCode > 0)
                    {
                        // Null lists are replaced with empty ones, so the add loops below run zero
                        // times instead of throwing.
                        if (initialIncidentTeamFormation.InitialTeamFormationDetailsList == null)
                        {
                            initialIncidentTeamFormation.InitialTeamFormationDetailsList = new List<InitialTeamFormationDetail>();
                        }

                        if (initialIncidentTeamFormation.InitialTeamFormationReviewerList == null)
                        {
                            initialIncidentTeamFormation.InitialTeamFormationReviewerList = new List<InitialTeamFormationReviewer>();
                        }

                        // An existing formation (non-zero Id) keys the children by its own Id,
                        // while a new one uses the TeamFormationId passed in. For example, Id 7
                        // with TeamFormationId 42 writes rows under 7, and Id 0 with 42 writes
                        // them under 42; both calls return 42.
                        if (initialIncidentTeamFormation.Id != 0)
                        { 
                            await TeamFormationDetailAdd(initialIncidentTeamFormation.InitialTeamFormationDetailsList, initialIncidentTeamFormation.Id, OrgId, UserId);
                            await TeamFormationReviewerAdd(initialIncidentTeamFormation.InitialTeamFormationReviewerList, initialIncidentTeamFormation.Id, OrgId, UserId);
                            // The escalation point is keyed by incident, not by team formation,
                            // and the method takes non-nullable org and user ids, hence .Value.
                            await TeamFormationEscalationPointAdd(initialIncidentTeamFormation.IncidentId, OrgId.Value, UserId.Value, EscalationPoint);
                        }
                        else
                        {
                            await TeamFormationDetailAdd(initialIncidentTeamFormation.InitialTeamFormationDetailsList, StatusCode, OrgId, UserId);
                            await TeamFormationReviewerAdd(initialIncidentTeamFormation.InitialTeamFormationReviewerList, StatusCode, OrgId, UserId);
                            await TeamFormationEscalationPointAdd(initialIncidentTeamFormation.IncidentId, OrgId.Value, UserId.Value, EscalationPoint);
                        }
                    }
                }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return StatusCode;
        }

         
        /// <summary>
        /// Saves the formation header through pIncidentTeamFormationAdd and returns the procedure's
        /// scalar result converted to long. A null result converts to 0.
        /// </summary>
        public async Task<long> IncidentTeamFormationAdd(InitialIncidentTeamFormation initialIncidentTeamFormation, int? cOrgId, long? cUserId)
        {
            long RetResult = 0;
            string sp = "[sSafety].[pIncidentTeamFormationAdd]";
            try
            {
                int? pOrgId = null;
                long? pUserId = null;
                // The org and the creating user come together: both from the session when a
                // profile exists, otherwise both from the caller.
                if (SecuritySession.UserProfile != null)
                {
                    pOrgId = SecuritySession.UserProfile.OrgId;
                    pUserId = SecuritySession.UserProfile.UserId;
                }
                else
                {
                    pOrgId = cOrgId;
                    pUserId = cUserId;
                }

                // Null ExpertDetails and EscalationPoint are sent as empty strings rather than
                // null. Every other value is passed in its ToString() form.
                var sqlParam = new[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, initialIncidentTeamFormation.Id.ToString()),
                    clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int, initialIncidentTeamFormation.IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rTeamLeaderId", SqlDbType.BigInt, initialIncidentTeamFormation.TeamLeaderId.ToString()),
                    clConnObj.GetSqlParam("@rExpertDetails", SqlDbType.NVarChar, initialIncidentTeamFormation.ExpertDetails??""),
                    clConnObj.GetSqlParam("@rEscalationPoint", SqlDbType.NVarChar, initialIncidentTeamFormation.EscalationPoint ?? ""),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, initialIncidentTeamFormation.StoreLocationId.ToString()),

                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, initialIncidentTeamFormation.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, pOrgId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, pUserId.ToString()),
                };
                var result = await clConnObj.ExecuteSQLScalarAsync(sp, CommandType.StoredProcedure, sqlParam);
                RetResult = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return RetResult;
        }

        /// <summary>
        /// Looks up the team leader recorded for an incident and returns that employee's details.
        /// It returns a blank EmployeeDetails when the incident id is not positive, when no leader
        /// is set, or when anything fails.
        /// </summary>
        public async Task<EmployeeDetails> GetTeamLeaderDetail(int incidentId)
        {
            string strTeamLeaderId = string.Empty;
            EmployeeDetails EmployeeSearchData = new EmployeeDetails();
            try
            {

                if (incidentId > 0)
                {
                    // ISNULL turns a missing leader into 0, which the check below treats as no
                    // leader. This query reads the org from the session with no fallback, so it
                    // needs a logged-in user.
                    string strQuery = "select ISNULL(TeamLeaderId,0) as TeamLeaderId from sSafety.tIncidentTeamFormation where IncidentId=@rIncidentId and OrgId=@rOrgId";

                    var sqlParam1 = new[] {
                                        clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int,incidentId.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                     };

                    DataSet ds = await clConnObj.getDataSetAsync(strQuery, CommandType.Text, sqlParam1);
                    if (Common.CheckDsIsNull(ds))
                    {
                        // Only the first row and column are read. If several formations match the
                        // incident and org, the rest are ignored.
                        strTeamLeaderId = ds.Tables[0].Rows[0][0].ToString();
                        if (Convert.ToInt64(strTeamLeaderId) > 0)
                        {
                            // The employee lookup reuses this class's connection settings and
                            // scopes the search by the session's org and location.
                            EmployeeDetailsDB employeeDetailsDB = new EmployeeDetailsDB(strConnectionString);
                            EmployeeSearchData = await employeeDetailsDB.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, Convert.ToInt64(strTeamLeaderId),string.Empty, SecuritySession.UserProfile.LocationId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged but not rethrown, so the caller receives the blank
                // EmployeeDetails created above, just as when no leader is set.
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }

        /// <summary>
        /// Searches formations by Id, incident and team leader. Store location and org come from
        /// the session only, so this needs a logged-in user and does not read StoreLocationId from
        /// the argument.
        /// </summary>
        public async Task<List<InitialIncidentTeamFormation>> GetInitialIncidentTeamFormation(InitialIncidentTeamFormation initialIncidentTeamFormation)
        {
            var initialIncidentList = new List<InitialIncidentTeamFormation>();
            string sp = "sSafety.pGetIncidentTeamFormation";
            try
            {
                var sqlParam = new[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,initialIncidentTeamFormation.Id.ToString()),
                    clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int,initialIncidentTeamFormation.IncidentId.ToString()),
                     clConnObj.GetSqlParam("@rTeamLeaderId", SqlDbType.BigInt,initialIncidentTeamFormation.TeamLeaderId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                };

                var result = await clConnObj.ExecuteSQLAsync<InitialIncidentTeamFormation>(sp, CommandType.StoredProcedure, sqlParam);
                initialIncidentList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return initialIncidentList;
        }

        /// <summary>
        /// Sends one pTeamFormationReviewerAdd call per reviewer, in list order, all against the
        /// same TeamFormationId and the resolved org and user. The return value is the scalar of
        /// the last call, or 0 for an empty list.
        /// </summary>
        public async Task<int> TeamFormationReviewerAdd(List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialTeamFormationReviewer> initialTeamFormationReviewerList, long TeamFormationId, int? cOrgId, long? cUserId)
        {
            int res = 0;
            string sp = "sSafety.pTeamFormationReviewerAdd";
            try
            {
                int? OrgId = null;
                long? UserId = null;
                if (SecuritySession.UserProfile != null)
                {
                    OrgId = SecuritySession.UserProfile.OrgId;
                    UserId = SecuritySession.UserProfile.UserId;
                }
                else
                {
                    OrgId = cOrgId;
                    UserId = cUserId;
                }

                foreach (var item in initialTeamFormationReviewerList)
                {
                    // TeamFormationId is a long but is declared as Int for @rTeamFormationId, so
                    // the value must fit in 32 bits.
                    var sqlParam = new[] {
                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,item.Id.ToString()),
                                        clConnObj.GetSqlParam("@rTeamFormationId", SqlDbType.Int, TeamFormationId.ToString()),
                                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, item.EmployeeId.ToString()),
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, item.StoreLocationId.ToString()),                                      
                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, item.IsObsolete.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()),
                    };

                    // Calls run one after another. If one throws, the loop stops, and the
                    // reviewers before it have already been sent.
                    var result = await clConnObj.ExecuteSQLScalarAsync(sp, CommandType.StoredProcedure, sqlParam);
                    res = Convert.ToInt32(result);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return res;
        }

        /// <summary>
        /// Works like TeamFormationReviewerAdd, but for detail rows: one pTeamFormationDetailAdd
        /// call per member, carrying the employee, department and company. It returns the last
        /// call's scalar result, or 0 when the list is empty.
        /// </summary>
        public async Task<int> TeamFormationDetailAdd(List<LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialTeamFormationDetail> initialTeamFormationDetailsList, long TeamFormationId, int? cOrgId, long? cUserId)
        {
            int res = 0;
            string sp = "sSafety.pTeamFormationDetailAdd";
            try
            {
                int? OrgId = null;
                long? UserId = null;
                if (SecuritySession.UserProfile != null)
                {
                    OrgId = SecuritySession.UserProfile.OrgId;
                    UserId = SecuritySession.UserProfile.UserId;
                }
                else
                {
                    OrgId = cOrgId;
                    UserId = cUserId;
                }
                
                // Items are sent in list order with sequential awaits. An exception ends the loop
                // after the earlier items have been sent, and is then logged and rethrown.
                foreach (var item in initialTeamFormationDetailsList)
                {
                    var sqlParam = new[] {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,item.Id.ToString()),
                        clConnObj.GetSqlParam("@rTeamFormationId", SqlDbType.Int,TeamFormationId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt,item.EmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int,item.DepartmentId.ToString()),
                        clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int,item.CompanyId.ToString()),

                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, item.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, item.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()),
                    };
                    var result = await clConnObj.ExecuteSQLScalarAsync(sp, CommandType.StoredProcedure, sqlParam);
                    // Each result overwrites res, so only the last item's result reaches the
                    // caller.
                    res = Convert.ToInt32(result);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return res;
        }

        

        /// <summary>
        /// Deletes by the formation Id alone, together with the resolved org, and returns the
        /// procedure's scalar result as a long.
        /// </summary>
        public async Task<long> InitialIncidentTeamFormationDelete(InitialIncidentTeamFormation initialIncidentTeamFormation, int? cOrgId)
        {
            long RetResult = 0;
            string sp = "[sSafety].[pIncidentTeamFormationDelete]";
            try
            {
                int? pOrgId = null;
                if (SecuritySession.UserProfile != null ) pOrgId = SecuritySession.UserProfile.OrgId;
                else pOrgId = cOrgId;

                var sqlParam = new[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, initialIncidentTeamFormation.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, pOrgId.ToString()),
                     };
                var result = await clConnObj.ExecuteSQLScalarAsync(sp, CommandType.StoredProcedure, sqlParam);
                RetResult = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return RetResult;
        }

        /// <summary>
        /// Returns a site's head user as a long, or 0 when the query yields nothing. The query
        /// selects two columns, and only the scalar result is used. UserProfile is read without a
        /// check, so this requires a session.
        /// </summary>
        public async Task<long> GetIncidentLogDepartmentHead(int SiteId)
        {
            string strsql = @"SELECT HeadUserId,SupervisorId FROM sSafety.tSitemaster WHERE Id = @rSiteId ";
            var sqlParam = new[] {
                    clConnObj.GetSqlParam("@rSiteId", SqlDbType.Int, SiteId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
               };
            var result = await clConnObj.ExecuteSQLScalarAsync(strsql, CommandType.Text, sqlParam);
            // The scalar comes back as a string. Null or empty means the site was not found or had
            // no value, and 0 is returned.
            if (!string.IsNullOrEmpty(result))
            {
                return Convert.ToInt64(result);
            }
            return 0;
        }

        /// <summary>
        /// Returns the non-zero head and supervisor ids of a site, head first within each row, by
        /// mapping each row onto InitialIncidentTeamFormation. For a row with HeadUserId 15 and
        /// SupervisorId 0 the list is [15]; with 15 and 15 it is [15, 15], because duplicates are
        /// kept.
        /// </summary>
        public async Task<List<long>> GetIncidentLogsiteHeads(int SiteId)
        {
            string strsql = @"
                SELECT HeadUserId, SupervisorId 
                FROM sSafety.tSitemaster 
                WHERE Id = @rSiteId";

            // Built directly with an int value rather than through GetSqlParam, and it reads
            // nothing from the session.
            SqlParameter[] sqlParam = new[]
            {
                new SqlParameter("@rSiteId", SqlDbType.Int) { Value = SiteId }
            };

            IEnumerable<InitialIncidentTeamFormation> result = await clConnObj.ExecuteSQLAsync<InitialIncidentTeamFormation>(strsql, CommandType.Text, sqlParam);

            List<long> HeadUserId = new List<long>();

            // An unknown site id produces no rows, and the method then returns an empty list
            // rather than null.
            foreach (InitialIncidentTeamFormation item in result)
            {
                if (item.HeadUserId != 0)
                {
                    HeadUserId.Add(item.HeadUserId);
                }
                if (item.SupervisorId != 0)
                {
                    HeadUserId.Add(item.SupervisorId);
                }
            }

            return HeadUserId;
        }

        /// <summary>
        /// Returns the company id from the employee's job detail row, or 0 when there is no row or
        /// the value is null.
        /// </summary>
        public async Task<int> GetEmployeeCompanyId(long SiteHeadId)
        {
            string strSelect = "select EmployeeCompanyId from sHrm.tEmployeeJobDetail WHERE EmployeeId = @rEmployeeId";
            var sqlParam = new[] {
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, SiteHeadId.ToString()),
            };
            var result = await clConnObj.ExecuteSQLScalarAsync(strSelect, CommandType.Text, sqlParam);
            if (!string.IsNullOrEmpty(result))
            {
                return Convert.ToInt32(result);
            }
            return 0;
        }
        /// <summary>
        /// Returns the TeamFormationId of the most recently created detail row in the whole table,
        /// with no org or incident filter. It throws InvalidOperationException when there is no row
        /// or the value is not an int.
        /// </summary>
        public async Task<int> GetTeamFormationId()
        {
            try
            {
                string strSelect = "SELECT TOP 1 TeamFormationId FROM sSafety.tTeamFormationDetail ORDER BY CreatedDateTime DESC";

                var result = await clConnObj.ExecuteSQLScalarAsync(strSelect, CommandType.Text);
                // TryParse guards against null and non-numeric values. The throw below is caught,
                // logged and rethrown like any other error.
                if (result != null && int.TryParse(result.ToString(), out int TeamFormationId))
                {
                    return TeamFormationId;
                }
                else
                {
                    throw new InvalidOperationException("No valid TeamFormationId found in the database.");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Sets the escalation point of an incident from the given org and user, with no session
        /// lookup. EscalationPoint is passed unchanged, so a null value is not replaced by an empty
        /// string here.
        /// </summary>
        public async Task<int> TeamFormationEscalationPointAdd(int IncidentId, int OrgId, long UserId, string EscalationPoint)
        {
            int res = 0;
            string sp = "sSafety.pTeamFormationEscalationpointAdd";
                try
                {
                var sqlParam = new[] {
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int, IncidentId.ToString()),
                                        clConnObj.GetSqlParam("@rUpdateUserId", SqlDbType.BigInt, UserId.ToString()),
                                        clConnObj.GetSqlParam("@rEscalationPoint", SqlDbType.NVarChar, EscalationPoint),
                                     };

                    var result = await clConnObj.ExecuteSQLScalarAsync(sp, CommandType.StoredProcedure, sqlParam);
                    // The scalar result is converted to int and returned. A null result converts
                    // to 0.
                    res = Convert.ToInt32(result);                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return res;
        }

        #endregion Team Formation
    }
}
