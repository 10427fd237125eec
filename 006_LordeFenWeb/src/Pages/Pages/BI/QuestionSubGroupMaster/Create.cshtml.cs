/*
 * Shared helper for the question sub-group pages. It loads the main-group dropdown options and
 * saves a sub-group record. Both new and existing records go through the same database method. The
 * record's Id only decides which audit action is logged and which messages are returned. The
 * numeric result is turned into a two-entry dictionary: "Id" holds "1" for success or "2" for
 * failure, and "Tempvalue" holds the message the page shows.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.BI.QuestionSubGroupMaster
{
    using QuestionSubGroupMaster = LordeFen.Core.Framework.BIBE.QuestionSubGroupMaster;

    /// <summary>
    /// Keeps only the connection options and configuration given to its constructor. UpdateModel
    /// builds a new instance on each access.
    /// </summary>
    public class QuestionSubGroupMasterCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public QuestionSubGroupMasterCommon(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.configuration = configuration;
        }
        /// <summary>
        /// Builds a fresh clConn from the stored options on every read; nothing is cached.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// A new CommonFunction is built on every access from the same options and configuration,
        /// so each dropdown load gets its own instance.
        /// </summary>
        public CommonFunction CommonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, configuration);
            }
        }
        /// <summary>
        /// The list comes from the main-group loader, and UpdateModel stores it in
        /// ddlQuestionMainGroup. The result is declared nullable.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListQuestionSubGroup()
        {
            List<SelectListItem>? ddlQuestionSubgroup = await CommonFunction.LoadQuestionMainGroupDropDown();
            return ddlQuestionSubgroup;
        }
        /// <summary>
        /// Maps the database result to a message. Zero or more is success (Id "1"), -102 is a
        /// duplicate name and any other negative value is a generic failure (both Id "2"). For
        /// example, a result of -102 for a record with Id 5 returns Id "2" with "Name Already
        /// Exists ".
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateSubGroup(QuestionSubGroupMaster _QuestionSubGroupMaster)
        {
            long result = 0;
            QuestionDB _QuestionDB = new QuestionDB(strConnectionString);
            // A positive Id marks an existing record, so a success here is logged as an Update.
            if (_QuestionSubGroupMaster.Id > 0)
            {
                result = (int)await _QuestionDB.CreateQuestionSubGroupMaster(_QuestionSubGroupMaster);
                if (result >= 0)
                {
                    // The audit entry is written only after a successful save, using the org, user
                    // and session from the current security session.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9100, "Update", 0, "", 3, 2023, false, false);
                    return new Dictionary<string, string>
                    {
                        { "Id", "1" },
                        { "Tempvalue", " Successfully Updated " }
                    };
                }
                if (result == -102)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Name Already Exists " }
                    };
                }
                else
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Error in Updation" }
                    };
                }
            }
            else
            {
                // An Id of zero or less is a new record, so a success is logged as Create instead.
                result = await _QuestionDB.CreateQuestionSubGroupMaster(_QuestionSubGroupMaster);
                if (result >= 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9101, "Create", 0, "", 3, 2023, false, false);
                    return new Dictionary<string, string>
                    {
                        { "Id","1" },
                        { "Tempvalue", "Successfully Created " }
                    };
                }
                if (result == -102)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Name Already Exists " }
                    };
                }
                else
                {
                    return new Dictionary<string, string>
                    {
                        { "Id","2" },
                        { "Tempvalue", "Error in Creation" }
                    };
                }
            }
        }
    }
}
