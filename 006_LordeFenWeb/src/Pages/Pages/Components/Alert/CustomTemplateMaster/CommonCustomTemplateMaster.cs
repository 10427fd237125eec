/*
 * Maps the outcome of a single save call on a custom template record to a two-key status
 * dictionary that the create and update pages read. CreateUpdateValidation sends the record to
 * CustomTemplateMasterDB.CreateCustomTemplate. On success it writes an audit entry when a session
 * id is present. It then picks a message from the returned number and the record's Id. Key "Id"
 * holds "1" for success or "2" for failure, and key "TempData" holds the text shown to the user.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Component.AlertDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using CustomTemplateMasterBE = LordeFen.Core.Components.AlertBE.CustomTemplateMaster;

namespace LordeFen.Web.Pages.Pages.Components.Alert.CustomTemplateMaster
{
    public class CommonCustomTemplateMaster
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        #region Properties
        public CustomTemplateMasterBE customTemplateMasters = new CustomTemplateMasterBE();
        #endregion
        #region Contructor
        public CommonCustomTemplateMaster(IOptions<Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion
        #region database 
        /// <summary>
        /// A fresh CustomTemplateMasterDB is built on each access, so no data-access object is kept
        /// between calls.
        /// </summary>
        private CustomTemplateMasterDB customTemplateMasterDB
        {
            get
            {
                return new CustomTemplateMasterDB(strConnectionString);
            }
        }
        #endregion
        #region Validation
        /// <summary>
        /// The result is chosen in this order: a positive result with a positive Id is an update, a
        /// positive result with Id 0 is a create, and -100 is a duplicate name. Any other result
        /// fails, with the message picked by Id. For example, a result of 0 with Id 7 gives "Error
        /// in Updating Data", and a result of 0 with Id 0 gives "Error in Creating Data".
        /// </summary>
        public async Task<Dictionary<string, string>> CreateUpdateValidation(int OrgId, CustomTemplateMasterBE customTemplateMasterBE)
        {
            // Stays 0 if the call throws, so a failed call falls through to one of the error
            // branches rather than a success branch.
            long Result = 0;
            try
            {
                Result = await customTemplateMasterDB.CreateCustomTemplate(customTemplateMasterBE);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (Result > 0 && customTemplateMasterBE.Id > 0)
            {
                // The audit entry is written only when the session carries a non-empty session id;
                // the success message is returned either way.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ComponentsScreenId.Alert.CustomTemplateMaster, "Update", customTemplateMasterBE.Id, "Id-" + customTemplateMasterBE.Id.ToString() + " Title-" + customTemplateMasterBE.Title, (int)PermissionType.Update, 2023, false, false);
                }
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            }
            else if (Result > 0 && customTemplateMasterBE.Id == 0)
            {

                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ComponentsScreenId.Alert.CustomTemplateMaster, "Create", customTemplateMasterBE.Id, " Title-" + customTemplateMasterBE.Title, (int)PermissionType.Update, 2023, false, false);
                }
                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
            else if (Result == -100)
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            }
            else if (customTemplateMasterBE.Id == 0)
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Creating Data" } };
            }
            else
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
            }
        }
        #endregion
    }
}
