/*
 * Saves a country record for the signed-in user's organisation and turns the data layer's integer
 * result into a two-entry dictionary that the Create and Update pages read. CreateOrUpdateCountry
 * updates when the entity's Id is above zero and creates otherwise. It writes an audit entry only
 * when the data call returns 1, and it maps the two duplicate codes to their own messages. Every
 * return holds an "Id" key, "1" for success or "2" for failure, plus a "Tempvalue" key with the
 * text the pages put into TempData.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.UserSecrets;
using Microsoft.AspNetCore.Http;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http.Features;
using System.Net.Http;
using Serilog;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Core.Application.MasterBE;

namespace LordeFen.Web.Pages.Pages.Common.Master.CountryMaster
{
    using CountryMaster = LordeFen.Core.Application.MasterBE.CountryMaster;

    /// <summary>
    /// All common method related to Country Master
    /// </summary>
    public class CommonCountryMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CommonCountryMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new CountryMasterDB from the stored connection options on every read, so no
        /// data-access object is kept between calls.
        /// </summary>
        private CountryMasterDB CountryDBObject
        {
            get
            {
                return new CountryMasterDB(strConnectionString);
            }
        }

        /// <summary>
        /// CreateOrUpdateCountry
        /// </summary>
        /// <param name="CountryMasterData"></param>
        /// <returns></returns>
        public async Task<IDictionary<string, string>> CreateOrUpdateCountry(CountryMaster CountryMasterData)
        {
            Int32 result = 0;
            // An Id above zero selects the update path for an existing row. Zero or a negative Id
            // creates a new one.
            if (CountryMasterData.Id > 0)
            {
                result = await CountryDBObject.UpdateCountry(SecuritySession.UserProfile.OrgId, CountryMasterData);
                if (result == 1)
                {
                    // The audit entry is written only after the update returned 1, and it uses the
                    // country title as the record label.
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 7, "Update", 0, CountryMasterData.Title, 3, 2023, false, false, null);
                    return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Country Successfully Updated " } };
                }
            }
            else
            {
                result = await CountryDBObject.CreateCountry(SecuritySession.UserProfile.OrgId, CountryMasterData);
                if (result == 1)
                {
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 7, "Create", 0, CountryMasterData.Title, 3, 2023, false, false, null);
                    return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Country Successfully Created " } };
                }
            }
            // Reached whenever the data call did not return 1. For example, a create that returns
            // -102 yields Id "2" with "Name Already Exists", and -103 reports the nationality as a
            // duplicate.
            if (result == -103)
            { return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Nationality Already Exists " } }; }
            else if (result == -102)
            { return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } }; }
            else
            {
                // Any other code gives a generic message, chosen by the same Id test used at the
                // top.
                if (CountryMasterData.Id > 0)
                { return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Updation" } }; }
                else
                { return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Creation" } }; }
            }
        }
    }
}
