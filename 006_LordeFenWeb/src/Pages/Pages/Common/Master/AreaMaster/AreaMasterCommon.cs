/*
 * Supplies the area master pages with dropdown lists and one save routine for areas. Each Load
 * method runs a fixed SQL text through a freshly built clConn with the same two parameters: an
 * obsolete flag held at false, and the signed-in user's organisation id from SecuritySession. The
 * rows come back as SelectListItem lists. CreateOrUpdateArea picks update or insert by the
 * record's Id and writes an audit entry only when the data layer returns zero or more. It reports
 * the outcome as a small string dictionary, which CreateModel and UpdateModel read through its
 * "Id" and "Tempvalue" keys.
 */
#region NameSpaces
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
#endregion
namespace LordeFen.Web.Pages.Pages.Common.Master.AreaMaster
{
    public class AreaMasterCommon
    {
        #region Public Variables

        /// <summary>
        /// Connection options passed to every clConn and AreaMasterDB this class builds; being
        /// readonly, it is set once in the constructor and never reassigned.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public AreaMasterCommon(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Initialize Common Class
        /// </summary>
        public clConn clConnObj
        {
            // Each read builds a new clConn, so within one Load call ExecuteSQLAsync and each
            // GetSqlParam run on separate instances; nothing is cached between calls.
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Like clConnObj, this returns a new AreaMasterDB on every read, built from the same
        /// connection options.
        /// </summary>
        public AreaMasterDB AreaDBObject
        {
            get
            {
                return new AreaMasterDB(strConnectionString);
            }
        }

#endregion

        public async Task<List<SelectListItem>> LoadCountry(int includeId)
        {
            bool IncludeInActive = false;
            var x = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL.LoadCountryDropDownSql, CommandType.Text, new[]
         {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(IncludeInActive)),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(SecuritySession.UserProfile.OrgId))
            });
            return x.ToList();
        }

        /// <summary>
        /// Follows the same pattern as LoadCountry with the state dropdown SQL; no country filter
        /// is applied, so all states the query returns for the organisation are listed.
        /// </summary>
        public async Task<List<SelectListItem>> LoadStates(int includeId)
        {
            bool IncludeInActive = false;
            var x = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL.LoadStateDropDownSql, CommandType.Text, new[]
         {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(IncludeInActive)),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(SecuritySession.UserProfile.OrgId))
            });
            return x.ToList();
        }
        /// <summary>
        /// The query text is built by appending the country id and an ordering clause to
        /// LoadStateByCountryDropDownSql, so that SQL must end where a number can follow; for
        /// CountryId 5 the text ends in "5 order by Title". The obsolete flag and organisation id
        /// still go in as parameters.
        /// </summary>
        public async Task<List<SelectListItem>> LoadStatesByCountyId(int CountryId)
        {
            bool IncludeInActive = false;
            var x = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL.LoadStateByCountryDropDownSql + CountryId + " order by Title", CommandType.Text, new[]
         {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(IncludeInActive)),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(SecuritySession.UserProfile.OrgId))
            });
            return x.ToList();
        }
        /// <summary>
        /// Same construction as LoadStatesByCountyId: for StateId 12 the city SQL ends in "12 order
        /// by Title", with the same two parameters bound.
        /// </summary>
        public async Task<List<SelectListItem>> LoadCitiesByStateId(int StateId)
        {
            bool IncludeInActive = false;
            var x = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL.LoadCityByStateDropDownSql + StateId + " order by Title" , CommandType.Text, new[]
         {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(IncludeInActive)),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(SecuritySession.UserProfile.OrgId))
            });
            return x.ToList();
        }
        /// <summary>
        /// Loads the unfiltered city dropdown, which the Index page uses as its search filter, with
        /// the same two parameters as the other loaders.
        /// </summary>
        public async Task<List<SelectListItem>> LoadCity(int includeId)
        {
            bool IncludeInActive = false;
            var x = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL.LoadCityDropDownSql, CommandType.Text, new[]
         {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Convert.ToString(IncludeInActive)),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Convert.ToString(SecuritySession.UserProfile.OrgId))
            });
            return x.ToList();
        }
        /// <summary>
        /// Turns the numeric result from AreaMasterDB into a status map. "Id" set to "1" means
        /// success and "2" means failure, and "Tempvalue" carries the text shown to the user. A
        /// positive Id selects ModifyArea; zero or below selects CreateArea.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateArea(LordeFen.Core.Application.MasterBE.AreaMaster AreaMasterData)
        {
           
            long outIdentity = 0;
            if (AreaMasterData.Id > 0)
            {
                outIdentity = await AreaDBObject.ModifyArea(AreaMasterData, Convert.ToInt32(SecuritySession.UserProfile.UserId));

                // Any result of zero or more counts as success; only then is the update logged to
                // the audit trail under the area title.
                if ((long)outIdentity >= 0)
                {

                    //Auditlog for Updates
                    await AuditHelper.CreateAuditActivityLog(Convert.ToInt32(SecuritySession.UserProfile.OrgId), Convert.ToInt32(SecuritySession.UserProfile.UserId),
                        SecuritySession.UserProfile.SessionId, Convert.ToInt16(CommonScreenId.Master.AreaMaster), "Update", 0,
                     AreaMasterData.Title, 3, 2023,
                     false, false, null);

                   


                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Area Successfully Updated " } };
                }
                else
                {
                    // A result of -102 is reported as a duplicate name; every other negative value
                    // gets the generic update error.
                    if (((long)outIdentity) == -102)
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
                    else
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Updation" } };
                }
            }
            else
            {
                // The organisation id is taken from the session here and not from the AreaMaster
                // object, so callers creating an area need not set OrgId.
                var t = await AreaDBObject.CreateArea(Convert.ToInt32(SecuritySession.UserProfile.OrgId), AreaMasterData, Convert.ToInt32(SecuritySession.UserProfile.UserId));
                outIdentity = t;
                if ((long)outIdentity >= 0)
                {
                    //Auditlog
                    await AuditHelper.CreateAuditActivityLog(Convert.ToInt32(SecuritySession.UserProfile.OrgId), Convert.ToInt32(SecuritySession.UserProfile.UserId),
                        SecuritySession.UserProfile.SessionId, Convert.ToInt16(CommonScreenId.Master.AreaMaster), "Create", 0,
                     AreaMasterData.Title, 3, 2023,
                     false, false, null);

                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Area Successfully Created " } };
                }
                else
                {
                    // Uses the same negative-value mapping as the update branch, with a creation
                    // message for the generic case.
                    if (((long)outIdentity) == -102)
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
                    else
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Creation" } };
                }
                
            }
        }

        

    }
}
