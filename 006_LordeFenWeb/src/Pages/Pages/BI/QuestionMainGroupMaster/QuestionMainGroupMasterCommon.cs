/*
 * Holds the data work shared by the Create and Update pages. BindDropdownListQuestionMainGroup
 * reads active groups of the session's organisation as dropdown items. CreateOrUpdateMainGroup
 * saves a group through QuestionDB, writes an audit entry and clears a cache key on success. It
 * turns the numeric result into a small dictionary that the pages copy into TempData. Both methods
 * take the organisation and user from SecuritySession, so they need a signed-in session.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.BI.QuestionMainGroupMaster
{
    using QuestionMainGroupMaster = LordeFen.Core.Framework.BIBE.QuestionMainGroupMaster;

    public class QuestionMainGroupMasterCommon
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Used only to remove the "LoadQuestionMainGroupDropDowns" entry after a successful save.
        /// </summary>
        private readonly IAppCache cache = new CachingService();

        public QuestionMainGroupMasterCommon(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public QuestionDB _QuestionDB
        {
            get
            {
                return new QuestionDB(strConnectionString);
            }
        }

        /// <summary>
        /// Returns rows in Title order, with the Id as text in Value and the Title in Text. An
        /// organisation with no active groups gives an empty list.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropdownListQuestionMainGroup()
        {
            bool IsObsolete = false;
            // The CAST turns the numeric Id into the string that SelectListItem.Value holds. Rows
            // marked obsolete and rows of other organisations are filtered out.
            string qryStr = @"select CAST(Id AS varchar(20)) as Value
,Title as Text,IsObsolete from sBi.tQuestionMainGroupMaster
where IsObsolete=@rIsObsolete AND OrgId=@rOrgId
Order by Title";
            // Both parameters are passed as text: the flag as false, and the OrgId taken from the
            // session.
            var _Questionnaire = await clConnObj.ExecuteSQLAsync<SelectListItem>(qryStr, CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
               );
            return _Questionnaire.ToList();
        }

        /// <summary>
        /// Every path returns a dictionary unless a call throws. "Id" is "1" for success or "2" for
        /// failure, and "Tempvalue" holds the message shown to the user.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateMainGroup(QuestionMainGroupMaster QuestionMainGroupMasterDetail)
        {
            long returnValue = 0;
            QuestionDB auQSDB = new QuestionDB(strConnectionString);

            // An Id above 0 takes the update path and 0 takes the create path. Both call the same
            // CreateQuestionMainGroupMaster, and only the audit action label and the messages
            // differ.
            if (QuestionMainGroupMasterDetail.Id > 0)
            {
                returnValue = await auQSDB.CreateQuestionMainGroupMaster(QuestionMainGroupMasterDetail);
                // Any result of zero or more counts as success and is audited as "Update" for the
                // session's user, organisation and session.
                if (returnValue >= 0)
                {

                    await AuditHelper.CreateAuditActivityLog(
                   SecuritySession.UserProfile.OrgId,
                   SecuritySession.UserProfile.UserId,
                   SecuritySession.UserProfile.SessionId,
                      (int)BIScreenId.QuestionmainGroupMaster,
                      "Update",
                   0,
                   "",
                   3,
                   2023,
                   false,
                   false, null);

                    // Cleared only after a successful write, so a later read under this key does
                    // not serve stale groups.
                    cache.Remove("LoadQuestionMainGroupDropDowns");
                    return new Dictionary<string, string>
                   {
                       { "Id",  "1" },
                       { "Tempvalue"," Successfully Updated " }
                   };
                }
                else if (returnValue == -102)
                {
                    {
                        // A result of -102 from the data layer is reported as a duplicate name.
                        return new Dictionary<string, string>
                        {
                            { "Id",  "2" },
                            { "Tempvalue","Name Already Exists " }
                        };
                    }
                }
                else
                {
                    // Any other negative result is reported as a general update failure.
                    return new Dictionary<string, string>
                   {
                       { "Id",  "2" },
                       { "Tempvalue","Error in Updation" }
                   };
                }
            }

            else
            {
                // Create path, reached when the Id is 0 or less. Its result codes are read the
                // same way as in the update branch.
                returnValue = await auQSDB.CreateQuestionMainGroupMaster(QuestionMainGroupMasterDetail);
                if (returnValue >= 0)
                {

                    await AuditHelper.CreateAuditActivityLog(
                   SecuritySession.UserProfile.OrgId,
                   SecuritySession.UserProfile.UserId,
                   SecuritySession.UserProfile.SessionId,
                      (int)BIScreenId.QuestionmainGroupMaster,
                      "Create",
                   0,
                   "",
                   3,
                   2023,
                   false,
                   false, null);

                    cache.Remove("LoadQuestionMainGroupDropDowns");

                    return new Dictionary<string, string>
                   {
                       { "Id",  "1" },
                       { "Tempvalue","Successfully Created " }
                   };
                }
                else if (returnValue == -102)
                {
                    {
                        return new Dictionary<string, string>
                        {
                            { "Id",  "2" },
                            { "Tempvalue","Name Already Exists " }
                        };
                    }
                }
                else
                {
                    return new Dictionary<string, string>
                   {
                       { "Id",  "2" },
                       { "Tempvalue","Error in Creation" }
                   };
                }
            }
        }
    }
}
