/*
 * Wraps the database calls that the question create and list pages share. Three select-list
 * loaders run stored SQL texts from SQL.QCLSQL with a non-obsolete flag and the session
 * organisation as parameters, and the main-group loader is delegated to CommonFunction. The save
 * method sends the question to QuestionDB.CreateQuestionMaster and writes an audit entry when the
 * result is non-negative. It reduces the outcome to a dictionary whose "Id" is "1" or "2" and
 * whose "Tempvalue" holds the message text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Pages.Pages.BI.QuestionMaster
{

    /// <summary>
    /// Holds only the connection options and configuration; its helpers are built anew through the
    /// expression-bodied properties.
    /// </summary>
    public class QuestionMasterCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public QuestionMasterCommon(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.configuration = configuration;
        }
        public LordeFen.Core.Common.clConn clConnObj => new LordeFen.Core.Common.clConn(strConnectionString);

        /// <summary>
        /// Creates a new CommonFunction on each access, with the same options and configuration.
        /// </summary>
        public CommonFunction commonFunction => new CommonFunction(strConnectionString, configuration);
        public async Task<List<SelectListItem>> BindDropDownListQuestionMainGroup()
        {
            List<SelectListItem> filtertype = await commonFunction.LoadQuestionMainGroupDropDown();
            return filtertype;
        }
        public async Task<List<SelectListItem>> BindDropDownListQuestionSubGroup()
        {

            IEnumerable<SelectListItem> list;
            bool rIsObsolete = false;
            // The organisation parameter is read from SecuritySession.UserProfile at call time,
            // not passed in.
            string getQuery = SQL.QCLSQL.LoadQuestionSubGroup;
            // Both values go in as strings: "False" from bool.ToString for @rIsObsolete and the
            // organisation id as text, each with its declared SQL type.
            var resultData = await clConnObj.ExecuteSQLAsync<SelectListItem>(getQuery, System.Data.CommandType.Text, new SqlParameter[] {
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
            });
            list = resultData;
            return list.ToList();
        }
        public async Task<List<SelectListItem>> BindDropDownListQuestionAnswerType()
        {

            IEnumerable<SelectListItem> list;
            bool rIsObsolete = false;
            // Uses the same parameter pair as the sub-group loader, against the answer-type query.
            string getQuery = SQL.QCLSQL.LoadQuestionAnswerType;
            var resultData = await clConnObj.ExecuteSQLAsync<SelectListItem>(getQuery, System.Data.CommandType.Text, new SqlParameter[] {
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
            });
            list = resultData;
            return list.ToList();
        }
        public async Task<List<SelectListItem>> LoadQuestionMastergroupId(int Id)
        {

            IEnumerable<SelectListItem> list;
            bool rIsObsolete = false;
            // Appends the group id and an ordering clause directly to the shared sub-group text,
            // so for Id 7 it ends in "7 order by Title". The stored text must therefore end where
            // an integer completes it.
            string getQuery = SQL.QCLSQL.LoadQuestionSubGroup + Id.ToString() + " order by Title";

            var resultData = await clConnObj.ExecuteSQLAsync<SelectListItem>(getQuery, System.Data.CommandType.Text, new SqlParameter[] {
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
            });
            list = resultData;
            return list.ToList();
        }
        /// <summary>
        /// Both branches call CreateQuestionMaster. They differ in the audit action, "Update" when
        /// Id is above 0 and "Create" otherwise, and in the message text.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateCountry(LordeFen.Core.Framework.BIBE.QuestionMaster _QuestionMaster)
        {
            // Non-negative means success, -102 maps to the duplicate-name message, and any other
            // negative value maps to a generic error.
            long responseFromCreateCountry = 0;
            LordeFen.Infrastructure.Framework.BiDA.QuestionDB _QuestionDB = new LordeFen.Infrastructure.Framework.BiDA.QuestionDB(strConnectionString);
            if (_QuestionMaster.Id > 0)
            {
                responseFromCreateCountry = await _QuestionDB.CreateQuestionMaster(_QuestionMaster);


                if (responseFromCreateCountry >= 0)
                {
                    // Logs an audit entry with the session's organisation, user and session ids
                    // plus fixed numeric arguments.
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(
                        SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId,
                        9100,
                        "Update",
                        0,
                        "",
                        3,
                        2023
                    );
                    return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", " Successfully Updated " } };
                }
                else if (responseFromCreateCountry == -102)
                {
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
                }
                else
                {
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Updation" } };
                }
            }
            else
            {
                var value = await _QuestionDB.CreateQuestionMaster(_QuestionMaster);
                // The returned value is cast to int before the comparisons below.
                responseFromCreateCountry = (int)value;
                if (responseFromCreateCountry >= 0)
                {
                    // Same audit call as the update branch, but with the action "Create".
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(
                       SecuritySession.UserProfile.OrgId,
                       SecuritySession.UserProfile.UserId,
                       SecuritySession.UserProfile.SessionId,
                       9100,
                       "Create",
                       0,
                       "",
                       3,
                       2023
                   );
                    // Message texts keep their trailing spaces, because the create page copies
                    // Tempvalue into TempData as given.
                    return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Successfully Created " } };
                }
                else if (responseFromCreateCountry == -102)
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
}
