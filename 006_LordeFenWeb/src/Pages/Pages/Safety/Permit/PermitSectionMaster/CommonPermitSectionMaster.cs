/*
 * Turns the integer status returned by the permit section database call into a two-entry
 * dictionary that the Create and Update page models read. Key "Id" is "1" on success and "2" on
 * failure, and key "Tempvalue" carries the message those pages place in TempData. Successful
 * creates and updates also write an audit activity entry before returning. Each calling page
 * builds a new instance from the connection-string options it holds.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Safety.PermitDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitSectionMaster
{
    public class CommonPermitSectionMaster
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString = null;

        public CommonPermitSectionMaster(IOptions<Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A new database helper is built on every access, so each call gets its own instance over
        /// the same connection options.
        /// </summary>
        PermitSectionMasterDB CountryDBObject => new PermitSectionMasterDB(strConnectionString);

        public async Task<IDictionary<string, string>> CreateOrUpdatePermit(LordeFen.Core.Business.Safety.PermitBE.PermitSectionMaster MasterData, int OrgId, int StoreLocationId)
        {
            Int32 returnStatus = 0;
            // The status decides the result. -11 means an existing row was updated, and any
            // positive value means a row was created. -103, -102 and -101 report a duplicate code,
            // name or order index, and every other value, zero included, ends in the
            // required-field message.
            returnStatus = await CountryDBObject.CreateUpdatePermit(OrgId, StoreLocationId, MasterData);

            if (returnStatus == -11)
            {
                // The update audit takes the organisation from the OrgId argument, while the
                // create audit below reads it from the session; the pages here pass the session
                // value for both.
                await AuditHelper.CreateAuditActivityLog(OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SafetyScreenId.Permit.PermitSectionMaster, "Update", 0, "Code- " + MasterData.Code, (int)BaseFrameworkBE.RefFormOperationP4Elements.Safety, 2023, false, false, null);

                return new Dictionary<string, string>()
                {
                    { "Id", "1" },
                    { "Tempvalue", "Successfully Updated " }
                };
            }
            else if (returnStatus > 0)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SafetyScreenId.Permit.PermitSectionMaster, "Create", 0, MasterData.Code, (int)BaseFrameworkBE.RefFormOperationP4Elements.Safety, 2023, false, false, null);

                return new Dictionary<string, string>()
                {
                    { "Id", "1" },
                    { "Tempvalue", "Successfully Created " }
                };
            }
            else if (returnStatus == -103)
            {
                return new Dictionary<string, string>()
                {
                    { "Id", "2" },
                    { "Tempvalue", "Code Already Exists " }
                };
            }
            else if (returnStatus == -102)
            {
                return new Dictionary<string, string>()
                {
                    { "Id", "2" },
                    { "Tempvalue", "Name Already Exists " }
                };
            }
            else if (returnStatus == -101)
            {
                return new Dictionary<string, string>()
                {
                    { "Id", "2" },
                    { "Tempvalue", "Order Index Already Exists " }
                };
            }
            else
            {
                return new Dictionary<string, string>()
                {
                    { "Id", "2" },
                    { "Tempvalue", "Please Fill all Required Field" }
                };
            }
        }
    }
}
