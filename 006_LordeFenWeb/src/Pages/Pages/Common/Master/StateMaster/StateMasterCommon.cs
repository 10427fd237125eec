/*
 * Shared by the Create, Index and Update pages to load the country dropdown and to save a state.
 * CreateOrUpdateState chooses update or create from the entity's Id. It turns StateMasterDB's
 * numeric result into a two-entry dictionary: "Id" is "1" for success or "2" for failure, and
 * "Tempvalue" holds the message to show. It writes an audit entry only on success. clConnObj and
 * StateDBObject are rebuilt on every access from the stored options.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Common.Master.StateMaster
{
    public class StateMasterCommon
    {
        readonly IOptions<ConnectionStrings> strConnectionString;

        public StateMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public clConn clConnObj => new clConn(strConnectionString);

        public async Task<List<SelectListItem>> LoadCountry(int includeId)
        {
            bool IncludeObs = false;
            // Runs the country query as command text with two parameters: the obsolete filter
            // fixed to false, sent as the string "False", and the current user's OrgId.
            var getCountry = await clConnObj.ExecuteSQLAsync<SelectListItem>(StoredProcedureConstants.spGetCountry_id_text, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IncludeObs.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return getCountry.ToList();
        }

        StateMasterDB StateDBObject => new StateMasterDB(strConnectionString);
        public async Task<IDictionary<string, string>> CreateOrUpdateState(LordeFen.Core.Application.MasterBE.StateMaster StateMasterData)
        {
            long retValue = 0;
            // A positive Id means an existing record. It is modified and every outcome returns
            // inside this block, so the create call below is reached only when Id is zero or
            // negative.
            if (StateMasterData.Id > 0)
            {
                retValue = await StateDBObject.ModifyState(StateMasterData, SecuritySession.UserProfile.UserId);
                // Any non-negative result counts as success. -102 maps to a duplicate-name message
                // and every other negative value to a generic error. For example, ModifyState
                // returning -102 yields Id "2" with Tempvalue "Name Already Exists ".
                if (retValue >= 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        8, "Update", 0, StateMasterData.Title, 3, 2023, false, false, null);
                    return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "State Successfully Updated " } };
                }
                else if (retValue == -102)
                {
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
                }
                else
                {
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Updation" } };
                }
            }
            retValue = await StateDBObject.CreateState(SecuritySession.UserProfile.OrgId, StateMasterData, SecuritySession.UserProfile.UserId);
            if (retValue >= 0)
            {
                // The audit entry uses the same arguments as the update branch, except for the
                // action text "Create".
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                    8, "Create", 0, StateMasterData.Title, 3, 2023, false, false, null);
                return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "State Successfully Created " } };
            }
            else if (retValue == -102)
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
            }
            else
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Creation" } };
            }
        }
    }
}
