/*
 * Server-side helpers for the incident team formation page. Each lookup runs one parameterised SQL
 * query scoped to an incident and an organisation and returns the first value found.
 * EmployeeByCode turns a typed employee code into department and company details.
 * OnPostSaveDetails takes a JSON array of three sections (header, team members, reviewers) and
 * merges it with the rows already stored so that removed rows are flagged as deleted. It then
 * passes the whole set to the database layer in one call, clears a cached entry and writes an
 * audit record. Each async method catches and logs exceptions and returns a default value instead
 * of throwing.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LazyCache;
using Newtonsoft.Json;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation
{
    public class CommonIncidentTeamFormation
    {
        /// <summary>
        /// Connection options from configuration; both properties below build fresh objects from
        /// them on every access.
        /// </summary>
        public readonly IOptions<ConnectionStrings> strConnectionString;

        public CommonIncidentTeamFormation(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns a new clConn on every read, so a single query call that also builds its
        /// parameters through this property creates several instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// A new data-access object per access; OnPostSaveDetails reads this property three times,
        /// once for each of its database calls.
        /// </summary>
        private InitialIncidentTeamFormationDB _InitialIncidentTeamFormationDB
        {
            get
            {
                return new InitialIncidentTeamFormationDB(this.strConnectionString);
            }
        }

        /// <summary>
        /// Returns an EmployeeSearch boxed as object. A null or empty code yields EmployeeId 0 and
        /// an empty code. No match yields an empty code, so the caller can treat an empty
        /// EmployeeCode as "not found". A match copies the first row's details. On an exception the
        /// error is logged and the partly filled object is still returned.
        /// </summary>
        public async Task<object> EmployeeByCode(string cFTLeaderName)
        {
            List<EmployeeSearch> EmployeeDetail = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                // Only null and empty are rejected here; a whitespace-only code still goes to the
                // search.
                if (cFTLeaderName != null && cFTLeaderName != string.Empty)
                {
                    EmployeeSearchDB _EmployeeSearchDB = new EmployeeSearchDB(strConnectionString);
                    EmployeeSearchData.EmployeeCode = cFTLeaderName.ToString();
                    // The search is restricted to the signed-in user's organisation and location.
                    // If there is no profile, the exception is logged and the object comes back
                    // with only the code set.
                    EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                    EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                    EmployeeDetail = await _EmployeeSearchDB.GetEmployeeDetails(EmployeeSearchData);
                    if (EmployeeDetail != null && EmployeeDetail.Count > 0)
                    {
                        // When several employees match, only the first row returned is used.
                        EmployeeSearchData.EmployeeName = EmployeeDetail[0].EmployeeName;
                        EmployeeSearchData.EmployeeId = EmployeeDetail[0].Id;
                        EmployeeSearchData.EmployeeCompanyId = EmployeeDetail[0].EmployeeCompanyId;
                        EmployeeSearchData.DepartmentId = EmployeeDetail[0].DepartmentId;
                        // Overwrites the location used as a search filter with the employee's own
                        // location.
                        EmployeeSearchData.EmployeeLocationId = EmployeeDetail[0].EmployeeLocationId;
                        EmployeeSearchData.DepartmentName = ReplaceSpecialChar(EmployeeDetail[0].DepartmentName);
                    }
                    else
                    {
                        // Clearing the code is the not-found signal returned to the caller.
                        EmployeeSearchData.EmployeeCode = "";
                    }

                }
                else
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                }
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return EmployeeSearchData;
        }
        /// <summary>
        /// Replaces every double quote with the literal "#quot;" and leaves all other characters as
        /// they are; for example, Ops "A" becomes Ops #quot;A#quot;.
        /// </summary>
        static string ReplaceSpecialChar(string str)
        {
            str = str.Replace("\"", "#quot;");
            return str;
        }
        /// <summary>
        /// Reads IIRNo from the non-obsolete incident log row with this Id in the organisation. It
        /// returns null when no row matches and an empty string when the query throws.
        /// </summary>
        public async Task<string> LoadIncidentNo(int IncidentId, int? cOrgId)
        {
            string IncidentNo = string.Empty;
            try
            {
                // The profile's organisation wins whenever a profile exists; cOrgId is used only
                // when the session has no profile.
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile!.OrgId;
                string strsel = "select IIRNo from sSafety.tIncidentLog where Id=@rId and OrgId=@rOrgId and IsObsolete=@rIsObsolete";
                IEnumerable<string> IncidentNo1 = await clConnObj.ExecuteSQLAsync<string>(strsel, CommandType.Text,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString())
                );
                // FirstOrDefault yields null rather than an empty string when nothing matches.
                IncidentNo = IncidentNo1.FirstOrDefault();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return IncidentNo;
        }
        /// <summary>
        /// Same filters as LoadIncidentNo, but returns the incident's ReportTypeId as a string.
        /// </summary>
        public async Task<string> LoadReportTypeId(int IncidentId, int? cOrgId)
        {
            string ReportTypeId = string.Empty;
            try
            {
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile!.OrgId;
                string strsel = "select ReportTypeId from sSafety.tIncidentLog where Id=@rId and OrgId=@rOrgId and IsObsolete=@rIsObsolete";
                IEnumerable<string> ReportTypeId1 = await clConnObj.ExecuteSQLAsync<string>(strsel, CommandType.Text,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString())
                );
                ReportTypeId = ReportTypeId1.FirstOrDefault();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return ReportTypeId;
        }

        public async Task<string> LoadReportcode(int IncidentId, int? cOrgId)
        {
            string code = string.Empty;
            try
            {
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile!.OrgId;
                // The subquery finds the incident's ReportTypeId, and the outer query reads
                // REPORTCODE from the incident type row with that Id.
                string strsel = "SELECT REPORTCODE FROM [sSafety].[tIncidentType] WHERE Id = (select ReportTypeId from sSafety.tIncidentLog where Id=@rId and OrgId=@rOrgId and IsObsolete=@rIsObsolete)";
                IEnumerable<string> reportcode = await clConnObj.ExecuteSQLAsync<string>(strsel, CommandType.Text,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString())
                );
                code = reportcode.FirstOrDefault();

            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return code;
        }

        /// <summary>
        /// Follows the same path as LoadReportcode, through the incident's ReportTypeId, but
        /// returns REPORTNAME from the incident type row.
        /// </summary>
        public async Task<string> LoadReportname(int IncidentId, int? cOrgId)
        {
            string name = string.Empty;
            try
            {
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile!.OrgId;
                string strsel = "select REPORTNAME FROM [sSafety].[tIncidentType] where Id =  (select ReportTypeId from sSafety.tIncidentLog where Id=@rId and OrgId=@rOrgId and IsObsolete=@rIsObsolete)";
                IEnumerable<string> reportname = await clConnObj.ExecuteSQLAsync<string>(strsel, CommandType.Text,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString())
                );
                name = reportname.FirstOrDefault();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return name;
        }

        /// <summary>
        /// Returns the IncidentLeaderId stored on the incident's non-obsolete team formation row,
        /// as a string, or null when there is no such row.
        /// </summary>
        public async Task<string> LoadReportnameId(int IncidentId, int? cOrgId)
        {
            string TeamMembersEmployeeId = string.Empty;
            try
            {
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile!.OrgId;
                string strsel = "select IncidentLeaderId FROM sSafety.tInitialTeamFormation where IncidentId = @rId and OrgId=@rOrgId and IsObsolete=@rIsObsolete";
                IEnumerable<string> name = await clConnObj.ExecuteSQLAsync<string>(strsel, CommandType.Text,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString())
                );
                TeamMembersEmployeeId = name.FirstOrDefault();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return TeamMembersEmployeeId;
        }

        /// <summary>
        /// Joins the team formation to its member rows and skips members flagged IsDeleted. The
        /// query has no ORDER BY, so only one unspecified member's EmployeeId is returned. The
        /// NOLOCK hints let the read go ahead without waiting on locks, so it can see uncommitted
        /// changes.
        /// </summary>
        public async Task<string> LoadTeamMembersEmployeeId(int IncidentId, int? cOrgId)
        {
            string TeamMembersEmployeeId = string.Empty;
            try
            {
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile!.OrgId;
                string strsel = "select EmployeeId FROM sSafety.tInitialTeamFormation t WITH (NOLOCK) INNER JOIN sSafety.tInitialTeamFormationDetail d WITH (NOLOCK) ON d.TeamFormationId=t.Id WHERE t.IncidentId = @rId and t.OrgId=@rOrgId and t.IsObsolete=@rIsObsolete and d.IsDeleted=@rIsDeleted";
                IEnumerable<string> EmpName = await clConnObj.ExecuteSQLAsync<string>(strsel, CommandType.Text,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rIsDeleted", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString())
                );
                TeamMembersEmployeeId = EmpName.FirstOrDefault();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return TeamMembersEmployeeId;
        }

        /// <summary>
        /// Same join as LoadTeamMembersEmployeeId, extended to the department master. It returns
        /// the Title of one non-deleted member's department.
        /// </summary>
        public async Task<string> LoadTeamMembersDepartmentName(int IncidentId, int? cOrgId)
        {
			string TeamMembersDepartmentName = string.Empty;
            try
            {
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile!.OrgId;
                string strsel = "select m.Title FROM sSafety.tInitialTeamFormation t WITH (NOLOCK) INNER JOIN sSafety.tInitialTeamFormationDetail d WITH (NOLOCK) ON d.TeamFormationId=t.Id INNER JOIN sCommon.tOrganizationDepartmentMaster m WITH (NOLOCK) ON m.Id=d.DepartmentId WHERE t.IncidentId = @rId and t.OrgId=@rOrgId and t.IsObsolete=@rIsObsolete and d.IsDeleted=@rIsDeleted";
                IEnumerable<string> depname = await clConnObj.ExecuteSQLAsync<string>(strsel, CommandType.Text,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rIsDeleted", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString())
                );
                TeamMembersDepartmentName = depname.FirstOrDefault();
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return TeamMembersDepartmentName;
        }
        /// <summary>
        /// formData must serialise to a JSON array: index 0 holds header entries, index 1 holds
        /// team members and index 2 holds reviewers. The method returns the value from
        /// InitialIncidentTeamFormationAdd, or 0 when any step throws.
        /// </summary>
        public async Task<long> OnPostSaveDetails(object formData)
        {
            // This cache instance is used only to remove one entry after a successful save.
            IAppCache cache = new CachingService();
            long Result = 0;
            long TeamFormationId = 0;
            try
            {
                // Organisation used to load the rows already stored for this formation, so they
                // can be compared with the submitted ones.
                int OrgId = SecuritySession.UserProfile.OrgId;
                // Newtonsoft returns a JToken tree here; member access and the assignments below
                // resolve at run time through dynamic binding.
                dynamic objectData = JsonConvert.DeserializeObject(formData.ToString());
                InitialIncidentTeamFormation InitialIncidentTeamFormationData = new InitialIncidentTeamFormation();
                List<InitialTeamFormationDetail> currentInitialTeamFormationDetails = new List<InitialTeamFormationDetail>();
                List<InitialTeamFormationReviewer> currentITFReviewersDetails = new List<InitialTeamFormationReviewer>();

                // Each entry overwrites the same header object, so with several entries the last
                // one wins.
                foreach (var item in objectData[0])
                {
                    // An empty HdnId leaves Id at 0, which later means a new formation; a value
                    // means an update of that formation.
                    if (!string.IsNullOrEmpty(item.HdnId.ToString()))
                    {
                        InitialIncidentTeamFormationData.Id = item.HdnId;
                    }
                    InitialIncidentTeamFormationData.IncidentId = item.IncidentId;
                    InitialIncidentTeamFormationData.TeamLeaderId = item.CFTLeaderEmployeeId;
                    InitialIncidentTeamFormationData.ExpertDetails = item.ExpertDetail;
                    InitialIncidentTeamFormationData.EscalationPoint = item.EscalationPoint;

                    InitialIncidentTeamFormationData.OrgId = SecuritySession.UserProfile.OrgId;
                    InitialIncidentTeamFormationData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    InitialIncidentTeamFormationData.IsObsolete = false;
                    InitialIncidentTeamFormationData.CreatedUserId = SecuritySession.UserProfile.UserId;
                    InitialIncidentTeamFormationData.CreatedDateTime = System.DateTime.Now;
                }
                // Runs after the header loop because it needs the Id taken from the form. It
                // fetches the stored member rows used in the removal check below.
                List<InitialTeamFormationDetail> ResultData = await _InitialIncidentTeamFormationDB.InitialTeamFormationDetailGet(InitialIncidentTeamFormationData.Id, OrgId);

                // The team leader id is kept in this local variable. It is passed to the save call
                // and is also stamped on removed reviewers.
                TeamFormationId = InitialIncidentTeamFormationData.TeamLeaderId;
                foreach (var item in objectData[1])
                {
                    InitialTeamFormationDetail ITFData = new InitialTeamFormationDetail();


                    // Members without a TeamId keep Id 0 and are treated as new rows.
                    if (!string.IsNullOrEmpty(item.TeamId.ToString()))
                    {
                        ITFData.Id = item.TeamId;
                    }
                    ITFData.TeamFormationId = 0;
                    ITFData.EmployeeId = item.TeamMembersEmployeeId;
                    ITFData.DepartmentId = item.TeamMembersDepartmentId;
                    ITFData.DepartmentName = item.TeamMembersDepartmentName;
                    ITFData.CompanyId = item.TeamMembersCompanyId;
                    ITFData.OrgId = SecuritySession.UserProfile.OrgId;
                    ITFData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    ITFData.LocationId = item.TeamMembersLocationId;
                    ITFData.IsObsolete = false;

                    ITFData.CreatedUserId = SecuritySession.UserProfile.UserId;
                    ITFData.CreatedDateTime = System.DateTime.Now;

                    // The list is created only when the first submitted member arrives.
                    if (InitialIncidentTeamFormationData.InitialTeamFormationDetailsList == null)
                    {
                        InitialIncidentTeamFormationData.InitialTeamFormationDetailsList = new List<InitialTeamFormationDetail>();
                    }
                    InitialIncidentTeamFormationData.InitialTeamFormationDetailsList.Add(ITFData);
                }

                // Finds stored members whose Id is not among the submitted non-zero Ids. For
                // example, if rows 5, 6 and 7 are stored and the form sends 5, 7 and a new row
                // with Id 0, only row 6 is selected. New rows are left out of the comparison.
                List<InitialTeamFormationDetail> CurrentTeamDetail = ResultData.Where(original =>
                        !InitialIncidentTeamFormationData.InitialTeamFormationDetailsList.Where(current => current.Id != 0).Any(current => current.Id == original.Id)
                    ).ToList();

                // Each removed member is added back as a copy flagged obsolete and deleted, so the
                // single save call carries inserts, updates and removals together.
                foreach (InitialTeamFormationDetail item in CurrentTeamDetail)
                {
                    InitialTeamFormationDetail ITFData = new InitialTeamFormationDetail();
                    if (!string.IsNullOrEmpty(item.Id.ToString()))
                    {
                        ITFData.Id = item.Id;
                    }
                    ITFData.TeamFormationId = 0;
                    ITFData.EmployeeId = item.EmployeeId;
                    ITFData.DepartmentId = item.DepartmentId;
                    ITFData.DepartmentName = item.DepartmentName;
                    ITFData.CompanyId = item.CompanyId;
                    ITFData.OrgId = SecuritySession.UserProfile.OrgId;
                    ITFData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    ITFData.LocationId = item.LocationId;
                    // Both flags are set; the member lookups above filter on IsDeleted = 0, so
                    // these rows drop out of them.
                    ITFData.IsObsolete = true;
                    ITFData.IsDeleted = true;

                    ITFData.CreatedUserId = SecuritySession.UserProfile.UserId;
                    ITFData.CreatedDateTime = System.DateTime.Now;
                    if (InitialIncidentTeamFormationData.InitialTeamFormationDetailsList == null)
                    {
                        InitialIncidentTeamFormationData.InitialTeamFormationDetailsList = new List<InitialTeamFormationDetail>();
                    }
                    InitialIncidentTeamFormationData.InitialTeamFormationDetailsList.Add(ITFData);
                }


                // Stored reviewers are loaded so they can go through the same removal check as the
                // members.
                List<InitialTeamFormationReviewer> ReviewerResultData = await _InitialIncidentTeamFormationDB.InitialTeamFormationReviewerGet(InitialIncidentTeamFormationData.Id, OrgId);

                foreach (var item in objectData[2])
                {
                    InitialTeamFormationReviewer ITFReviewerData = new InitialTeamFormationReviewer();


                    // Reviewers without a ReviewerId keep Id 0 and are treated as new.
                    if (!string.IsNullOrEmpty(item.ReviewerId.ToString()))
                    {
                        ITFReviewerData.Id = item.ReviewerId;
                    }
                    ITFReviewerData.TeamFormationId = 0;
                    ITFReviewerData.EmployeeId = item.ReviewersEmployeeId;

                    ITFReviewerData.OrgId = SecuritySession.UserProfile.OrgId;
                    ITFReviewerData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    ITFReviewerData.IsObsolete = false;

                    ITFReviewerData.CreatedUserId = SecuritySession.UserProfile.UserId;
                    ITFReviewerData.CreatedDateTime = System.DateTime.Now;

                    if (InitialIncidentTeamFormationData.InitialTeamFormationReviewerList == null)
                    {
                        InitialIncidentTeamFormationData.InitialTeamFormationReviewerList = new List<InitialTeamFormationReviewer>();
                    }
                    InitialIncidentTeamFormationData.InitialTeamFormationReviewerList.Add(ITFReviewerData);
                }

                // Same difference check as for members: stored reviewers missing from the
                // submitted non-zero Ids are treated as removed.
                List<InitialTeamFormationReviewer> CurrentTeamReviewerDetail = ReviewerResultData.Where(original =>
                       !InitialIncidentTeamFormationData.InitialTeamFormationReviewerList.Where(current => current.Id != 0).Any(current => current.Id == original.Id)
                   ).ToList();

                foreach (InitialTeamFormationReviewer item in CurrentTeamReviewerDetail)
                {
                    InitialTeamFormationReviewer ITFReviewerData = new InitialTeamFormationReviewer();
                    if (!string.IsNullOrEmpty(item.Id.ToString()))
                    {
                        ITFReviewerData.Id = item.Id;
                    }
                    // Removed reviewers get the leader id narrowed to int, while submitted
                    // reviewers keep 0. A long outside the int range wraps in an unchecked
                    // context.
                    ITFReviewerData.TeamFormationId = (int)TeamFormationId;
                    ITFReviewerData.EmployeeId = item.EmployeeId;
                    ITFReviewerData.OrgId = SecuritySession.UserProfile.OrgId;
                    ITFReviewerData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    ITFReviewerData.IsObsolete = true;
                    ITFReviewerData.IsDeleted = true;

                    ITFReviewerData.CreatedUserId = SecuritySession.UserProfile.UserId;
                    ITFReviewerData.CreatedDateTime = System.DateTime.Now;
                    if (InitialIncidentTeamFormationData.InitialTeamFormationReviewerList == null)
                    {
                        InitialIncidentTeamFormationData.InitialTeamFormationReviewerList = new List<InitialTeamFormationReviewer>();
                    }
                    InitialIncidentTeamFormationData.InitialTeamFormationReviewerList.Add(ITFReviewerData);
                }


                // One call persists the header together with both lists, including the
                // deletion-flagged copies.
                Result = await _InitialIncidentTeamFormationDB.InitialIncidentTeamFormationAdd(InitialIncidentTeamFormationData, TeamFormationId);

                // Cache clearing and auditing happen only when the profile carries a session id;
                // the save above has already run either way.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    // The key combines a fixed prefix with the organisation id (org 12 gives
                    // "GetEmployeeDrpCorrectiveActionValidation_12"). Removing it makes the next
                    // reader rebuild that entry.
                    cache.Remove("GetEmployeeDrpCorrectiveActionValidation_" + SecuritySession.UserProfile.OrgId);
                    // Id 0 means no HdnId was posted. That case logs a "Save" with the returned
                    // Result as the record id; any other case logs an "Update" with the existing
                    // Id.
                    if (InitialIncidentTeamFormationData.Id == 0)
                    {
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 20297, "Save", 0, "Id-" + Result.ToString() + ", IncidentId-" + InitialIncidentTeamFormationData.IncidentId.ToString() + "", Convert.ToInt32(ModuleEnum.SafetyModule), 2023, false, false, null);
                    }
                    else
                    {
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 20297, "Update", 0, "Id-" + InitialIncidentTeamFormationData.Id.ToString() + ", IncidentId-" + InitialIncidentTeamFormationData.IncidentId.ToString() + "", Convert.ToInt32(ModuleEnum.SafetyModule), 2023, false, false, null);
                    }
                }

                // A successful save with a Result of 0 looks the same to the caller as the failure
                // path below.
                return Result;
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                // Any failure, including a malformed JSON section or a missing profile, ends here
                // after logging and returns 0.
                return 0;
            }
        }
    }
}
