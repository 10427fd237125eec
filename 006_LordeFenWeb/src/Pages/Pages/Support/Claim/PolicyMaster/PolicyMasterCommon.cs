/*
 * Holds the shared data logic for the policy master pages. BindPolicyTypeMaster runs a
 * parameterised SQL query through clConn and returns the active policy types as dropdown items.
 * CreateOrUpdatePolicyMaster saves an entity through PolicyMasterDB.CreatePolicy and maps the
 * numeric result to a two-key dictionary ("Id" is "1" or "2", and "Tempvalue" holds the message).
 * On success it also writes an audit entry and removes the "LoadPolicyNumberSearchBox" cache
 * entry. The connection options passed to the constructor are the only state kept.
 */
using LazyCache;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ClaimBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.ClaimDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
using System.Linq;

namespace LordeFen.Web.Pages.Pages.Support.Claim.PolicyMaster
{
    public class PolicyMasterCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public PolicyMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Both helpers are created again on each access and share only the stored connection
        /// options.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);
        public PolicyMasterDB _PolicyMasterDB => new PolicyMasterDB(strConnectionString);
        public async Task<List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> BindPolicyTypeMaster()
        {
            // The flag is sent as the text of a bool with SqlDbType.Bit, so only rows whose
            // InActive column is false are returned.
            bool rIsObsolete = false;
            // The Value and Text aliases line up with the property names of SelectListItem, so
            // each row maps straight onto a dropdown item.
            string strpolicy = "select Id as Value ,Title as Text from sSupport.tPolicyTypeMaster where InActive = @rIsObsolete";
            IEnumerable<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> result;
            IEnumerable<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> listResult = await clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(strpolicy, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()));
            result = listResult;
            return result.ToList();
        }
        /// <summary>
        /// Both branches call CreatePolicy. Id &gt; 0 only decides the audit action ("Update" or
        /// "Create") and the wording of the messages. Result codes: any value of 0 or more is
        /// success, -102 is a duplicate, and anything else is a generic failure.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdatePolicyMaster(LordeFen.Core.Business.Support.ClaimBE.PolicyMaster policyMaster)
        {
            // Used only to evict the "LoadPolicyNumberSearchBox" entry, so cached readers of that
            // key reload after a change.
            IAppCache cache = new CachingService();
            long result = 0;
            if (policyMaster.Id > 0)
            {
                #region Update
                result = await _PolicyMasterDB.CreatePolicy(policyMaster);
                // For example, a result of 5 returns {"Id":"1","Tempvalue":" Successfully Updated
                // "} once the audit entry and cache eviction are done.
                if (result >= 0)
                {
                    //Insert in the Audit Activity Log
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Other.PolicyMaster, "Update", 0, "", 3, 2023);
                    cache.Remove("LoadPolicyNumberSearchBox");
                    return new Dictionary<string, string>
                    {
                        { "Id", "1" },
                        {"Tempvalue", " Successfully Updated " }
                    };
                }
                else if (result == -102)
                {
                    // Name Already Exist
                    return new Dictionary<string, string>
                    {
                        {"Id","2" },
                        {"Tempvalue","Name Already Exists "}
                    };
                }
                else
                {
                    // Any other negative result, such as -1, falls through to this generic failure
                    // message.
                    return new Dictionary<string, string>
                                {
                                   { "Id","2" },
                                   {"Tempvalue","Error in Updation"}
                                 };
                }
                #endregion
            }
            else
            {
                #region Insert
                // Reached when Id is 0 or negative, which is the case when the page posted no Id.
                result = await _PolicyMasterDB.CreatePolicy(policyMaster);
                if (result >= 0)
                {
                    //Insert in the Audit Activity Log
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Other.PolicyMaster, "Create", 0, "", 3, 2023);
                    // The cache entry is evicted only after a successful save; on failure it is
                    // left alone.
                    cache.Remove("LoadPolicyNumberSearchBox");                    
                    return new Dictionary<string, string>
                    {
                        { "Id", "1" },
                        {"Tempvalue", "Successfully Created " }
                    };
                }
                else if (result == -102)
                {
                    // Name Already Exist
                    return new Dictionary<string, string>
                    {
                        {"Id","2" },
                        {"Tempvalue","Name Already Exists "}
                    };
                }
                else
                {
                    return new Dictionary<string, string>
                                {
                                   { "Id","2" },
                                   {"Tempvalue","Error in Creation"}
                                 };
                }
                #endregion
            }
        }
    }   
}
