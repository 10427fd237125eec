/*
 * Supplies the bio-medical waste screens with two database-backed operations. One returns the
 * active waste entries for the user's location, sorted and shaped as drop-down items. The other
 * hands a record to BioMedicalWasteDB, writes an audit entry on success and turns the numeric
 * result into a small status dictionary. Both read the current user's location and organisation
 * from SecuritySession, so they need a signed-in profile to be present.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Support.Other.BioMedicalWaste
{
    public class BioMedcialWasteCommon
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public BioMedcialWasteCommon(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read builds a fresh clConn from the stored connection options, so no connection
        /// object is shared between calls.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj { get { return new clConn(strConnectionString); } }
        private BioMedicalWasteDB BioMedicalWasteServiceClient { get { return new BioMedicalWasteDB(strConnectionString); } }
        public async Task<List<SelectListItem>> BindDropDownList()
        {
            bool obsolete = false;
            // Name and Id are aliased as Text and Value to match the SelectListItem property
            // names. Because obsolete is false, only entries not marked obsolete are listed.
            string sqlDepts = "SELECT Name AS Text, Id AS Value  FROM [ORG].[mBioMedicalWaste] WHERE (Obsolete = @rObsolete) and (SubLocationId = @rLocationId) ORDER BY Text asc";

            IEnumerable<SelectListItem> selectList =
                await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlDepts, CommandType.Text
                    , clConnObj.GetSqlParam("@rObsolete", SqlDbType.Bit, obsolete.ToString()),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()));
            return selectList.ToList();
        }


        public async Task<IDictionary<string, string>> CreateOrUpdateBioMedicalWastedata(LordeFen.Core.Business.Support.OtherBE.BioMedicalWaste BioMedicalWastedata)
        {
            // A positive Id selects the update path, and an Id of zero or less falls through to
            // creation. Both paths call CreateBioMedicalWaste with the same arguments and differ
            // only in the audit action and the messages returned.
            if (BioMedicalWastedata.Id > 0)
            {
                long result = await BioMedicalWasteServiceClient.CreateBioMedicalWaste(SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, BioMedicalWastedata);
                // Any result of zero or more counts as success. A result of -102 gives the
                // duplicate-name message, and any other negative value gives a generic error.
                // Callers read "Id" as "1" for success and "2" for failure.
                if (result >= 0)
                {
                    // The audit entry is written only after a successful save, so duplicate or
                    // failed saves leave no activity log.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Other.BioMedicalWaste, "Update", 0, "", 3, 2023, false,false);
                    return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", " Successfully Updated " } };
                }
                else if (result == -102)
                {
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
                }
                else
                {
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Updation" } };
                }
            }


            // This is reached only when Id is 0 or less, for example a new record that still has
            // Id 0.
            long id = await BioMedicalWasteServiceClient.CreateBioMedicalWaste(SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, BioMedicalWastedata);
            if (id >= 0)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Other.BioMedicalWaste, "Create", 0, "", 3, 2023, false,false);

                return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Successfully Created " } };
            }
            else if (id == -102)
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
