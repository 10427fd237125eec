/*
 * Loads and saves configuration settings for the signed-in user at four scopes: user,
 * organization, sub-location and location. The constructor fills a set of read/edit permission
 * flags once per request, and every later handler checks them before it reads or writes a scope.
 * OnGet and OnPost both end in BindData, which fills one list per readable scope from a stored
 * procedure. OnPost saves a whole scope's list, while OnPostUpdateConfig saves one item from an
 * AJAX call after an optional validation lookup. Two GET handlers return dropdown and sub-location
 * rows as JSON.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Configuration
{
    /// <summary>
    /// Page model for the configuration screen; it inherits the connection setup, screen title
    /// lookup and getconnectionstring from MasterPageModel.
    /// </summary>
    public class ConfigurationModel : MasterPageModel
    {

        public string ScreenName { get; set; }
        #region ReadModel
        /// <summary>
        /// These flags start false and are set only by GetPermission, so if the constructor throws
        /// before that call, every scope stays unreadable and uneditable for the request.
        /// </summary>
        public bool _UserReadPermission = false;
        public bool _UserEditPermission = false;
       
        public bool _OrganizationReadPermission = false;
        public bool _OrganizationEditPermission = false;
        public bool _LocationReadPermission = false;
        public bool _LocationEditPermission = false;
        /// <summary>
        /// This is the sub-location read flag; BindData checks it before loading
        /// SubLocationConfigList.
        /// </summary>
        public bool _SubLocationPermission = false;
        public bool _SubLocationEditPermission = false;
        #endregion
        /// <summary>
        /// Holds the options returned by getconnectionstring(configuration), and every clConn is
        /// built from these; the injected options parameter goes only to the base class and
        /// SetScreenTitle.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Bound from the posted form; OnPost treats 0 (nothing posted) as 4.
        /// </summary>
        [BindProperty] public int levelId { get; set; }

        /// <summary>
        /// Bound lists come back from the form in row order; OnPost walks them by index and sends
        /// each row's ItemValue, ConfigurationLevelId and ID to UpdateConfiguration.
        /// </summary>
        [BindProperty]
        public List<GetConfigList> OrgConfigList { get; set; }


        [BindProperty]
        public List<GetConfigList> SubLocationConfigList { get; set; }

        [BindProperty]
        public List<GetConfigList> UserConfigList { get; set; }

        [BindProperty]
        public List<GetConfigList> LocationConfigList { get; set; }

        public List<Sublocation> SubLocationList { get; set; }


        /// <summary>
        /// Any exception here is logged and swallowed, so the page is still built with the
        /// defaults: no title and all permissions false.
        /// </summary>
        public ConfigurationModel(IOptions<ConnectionStrings> _strConnectionString,IConfiguration configuration,IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseframeworkScreenId.Configuration.Configuration, _strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each access builds a new clConn, so one statement that reads this property several times
        /// creates several instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// The Configuration task controls the user scope, and the three named tasks control
        /// organization, location and sub-location; each scope has separate read and update checks.
        /// </summary>
        private void GetPermission()
        {
            _UserReadPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Configuration.Configuration, PermissionType.Read);
            _UserEditPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Configuration.Configuration, PermissionType.Update);

            _OrganizationReadPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrganizationConfiguration, PermissionType.Read);
            _OrganizationEditPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrganizationConfiguration, PermissionType.Update);
            _LocationReadPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.LocationConfiguration, PermissionType.Read);
            _LocationEditPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.LocationConfiguration, PermissionType.Update);
            _SubLocationPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.SubLocationConfiguration, PermissionType.Read);
            _SubLocationEditPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.SubLocationConfiguration, PermissionType.Update);
        }

        /// <summary>
        /// Exceptions from loading are logged only, and the page renders with whatever lists are
        /// still set.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await BindData();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Saves only the one scope picked by levelId, and only when the matching edit flag is
        /// true; there is no location branch here. If no branch matches, nothing is saved and no
        /// message is set. The lists are rebound afterwards in either case.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // In OnPostUpdateConfig, 4 is the value handled as the user scope, so a missing
                // level falls through to the user-save path when ConfigurationLevelMaster.User has
                // that value.
                if (levelId == 0)
                {
                    levelId = 4;
                }
                int srcType;  
                long srcTypeid;
                if (levelId ==(int)ConfigurationLevelMaster.User && _UserEditPermission)
                {
                    srcType = (int)PossibleTask.User;
                    srcTypeid = SecuritySession.UserProfile.UserId;

                    // If the form posted no list and the property is null, Count throws; the catch
                    // below then reports "Error on Save".
                    if (UserConfigList.Count > 0)
                    {
                        for (int i = 0; i < UserConfigList.Count; i++)
                        {
                            // Each row's own ConfigurationLevelId is stored instead of levelId,
                            // and apply-to-all is always false for bulk saves.
                            UpdateConfiguration(UserConfigList[i].ItemValue, UserConfigList[i].ConfigurationLevelId, UserConfigList[i].ID, srcType, srcTypeid,false);
                        }
                    }
                    TempData["Message"] = "Saved Successfully";
                    // The audit entry records only a fixed scope label, not the saved values,
                    // unlike the per-item audit in OnPostUpdateConfig.
                    AuditHelper.CreateAuditActivityLogsync(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (long)BaseframeworkScreenId.Configuration.Configuration, "Save", 0, "User Configuration", (long)CommonBE.AuditType.Compliance);

                }
                else if (levelId == (int)ConfigurationLevelMaster.SubLocation && _SubLocationEditPermission)
                {
                    srcType = (int)PossibleTask.Sublocation;

                    // The sub-location scope is keyed by the session's StoreLocationId, both here
                    // and in BindData.
                    srcTypeid = SecuritySession.UserProfile.StoreLocationId;

                    if (SubLocationConfigList.Count > 0)
                    {
                        for (int i = 0; i < SubLocationConfigList.Count; ++i)
                        {                            
                            UpdateConfiguration(SubLocationConfigList[i].ItemValue, SubLocationConfigList[i].ConfigurationLevelId, SubLocationConfigList[i].ID, srcType, srcTypeid, false);
                        }
                    }
                    TempData["Message"] = "Saved Successfully";
                    AuditHelper.CreateAuditActivityLogsync(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (long)BaseframeworkScreenId.Configuration.Configuration, "Save", 0, "SubLocation Configuration", (long)CommonBE.AuditType.Compliance);

                }
                else if (levelId == (int)ConfigurationLevelMaster.Organization && _OrganizationEditPermission)
                {
                    srcType = (int)PossibleTask.Organization;
                    srcTypeid = SecuritySession.UserProfile.OrgId;
                  
                    if (OrgConfigList.Count > 0)
                    {
                        for (int i = 0; i < OrgConfigList.Count; i++)
                        {                            
                            UpdateConfiguration(OrgConfigList[i].ItemValue, OrgConfigList[i].ConfigurationLevelId, OrgConfigList[i].ID, srcType, srcTypeid, false);
                        }
                    }
                    TempData["Message"] = "Saved Successfully";
                    AuditHelper.CreateAuditActivityLogsync(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (long)BaseframeworkScreenId.Configuration.Configuration, "Save", 0, "Organization Configuration", (long)CommonBE.AuditType.Compliance);
                }
            }
            catch (Exception ex)
            {
                // BindData and Page() sit outside this try, so an exception while rebinding after
                // a failed save is not caught here.
                TempData["ErrorMessage"] = "Error on Save";
                Log.Error(ex, ex.Message);
            }
            await BindData();
            return Page();
        }

        /// <summary>
        /// Each list is loaded only when its read flag is set. Otherwise it keeps its prior value:
        /// null on GET, or the posted rows on POST. Each source id comes from the session profile,
        /// which is UserId, OrgId, StoreLocationId or LocationId.
        /// </summary>
        private async Task BindData()
        {
            int srcType;
            long srcTypeid;
            if(_UserReadPermission)
            {
                srcType = (int)PossibleTask.User;
                srcTypeid = SecuritySession.UserProfile.UserId;

                UserConfigList = await GetConfigurationMaster((int)ConfigurationLevelMaster.User, srcTypeid, srcType);
            }

            if (_OrganizationReadPermission)
            {
                srcType = (int)PossibleTask.Organization;
                srcTypeid = SecuritySession.UserProfile.OrgId;
                OrgConfigList = await GetConfigurationMaster((int)ConfigurationLevelMaster.Organization, srcTypeid, srcType);
            }

            if (_SubLocationPermission)
            {
                srcType = (int)PossibleTask.Sublocation;
                srcTypeid = SecuritySession.UserProfile.StoreLocationId;
                SubLocationConfigList = await GetConfigurationMaster((int)ConfigurationLevelMaster.SubLocation, srcTypeid, srcType);
            }

            if (_LocationReadPermission)
            {
                srcType = (int)PossibleTask.Location;
                srcTypeid = SecuritySession.UserProfile.LocationId;
                
                LocationConfigList = await GetConfigurationMaster((int)ConfigurationLevelMaster.Location, srcTypeid, srcType);
            }

        }

        public async Task<List<GetConfigList>> GetConfigurationMaster(int ConfigurationLevelId, long SourceId, int SourceTypeId)
        { 
            var objGetConfig = (await clConnObj.ExecuteSQLAsync<GetConfigList>("[sConfig].[pConfigurationMasterGet]", CommandType.StoredProcedure, new SqlParameter[] {
                              clConnObj.GetSqlParam("@rConfigurationLevelId", SqlDbType.Int, ConfigurationLevelId.ToString()),
                              clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SourceTypeId.ToString()),
                              clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()),
            })).ToList();

            return objGetConfig;

        }
        /// <summary>
        /// Razor Pages handler reached as handler=CustomDrp. It runs the text query qCFSqlDrpValid
        /// for one configuration id with the obsolete flag false and returns the rows as
        /// SelectListItem JSON.
        /// </summary>
        public async Task<JsonResult> OnGetCustomDrp(int configId)
        {
            bool isObsolete = false;

            string stringselect = AppSqlHelper.qCFSqlDrpValid;

            var objrole = (await clConnObj.ExecuteSQLAsync<SelectListItem>(stringselect, CommandType.Text, new SqlParameter[] {
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, isObsolete.ToString()),
                     clConnObj.GetSqlParam("@rConfigurationId", SqlDbType.Int, configId.ToString()),
            })).ToList();
            return new JsonResult(objrole);
        }

        /// <summary>
        /// Runs the query held in q_Compliance_GetAllVideoFileMasterData for the given
        /// configuration id and returns the rows as Sublocation JSON.
        /// </summary>
        public async Task<JsonResult> OnGetSublocationsValue(int ConfigId)
        {
           
            string stringselect = AppSqlHelper.q_Compliance_GetAllVideoFileMasterData;

            var objrole = (await clConnObj.ExecuteSQLAsync<Sublocation>(stringselect, CommandType.Text, new SqlParameter[] {
                     clConnObj.GetSqlParam("@rConfigurationId", SqlDbType.Int, ConfigId.ToString()),
            })).ToList();
            return new JsonResult(objrole);
        }

        /// <summary>
        /// Saves one item. Literal levels 1 to 4 map to organization, location, sub-location and
        /// user, each with its own edit flag, and only sub-location passes isapply through. The
        /// result is JSON 1 even when validation fails or no level matches; 0 is returned only when
        /// an exception occurs.
        /// </summary>
        public async Task<JsonResult> OnPostUpdateConfig(string ItemVal, int LevelId, int configId,bool isapply,int ValId)
        {
            try
            {
                // For any valId other than 24, this returns true with no database call.
                bool isvalExpr = await GetExpression(ValId);
                if(isvalExpr)
                {
                    int srcType;
                    long srcTypeid;
                    if (LevelId == 1 && _OrganizationEditPermission)
                    {
                        srcType = (int)PossibleTask.Organization;
                        srcTypeid = SecuritySession.UserProfile.OrgId;
                        UpdateConfiguration(ItemVal, LevelId, configId, srcType, srcTypeid, false);
                        // The audit text joins value, level and config id; for example ItemVal
                        // "5", level 1 and config 12 give "Val-5,LevelId-1,configId-12".
                        AuditHelper.CreateAuditActivityLogsync(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (long)BaseframeworkScreenId.Configuration.Configuration, "Update", 0, "Val-" + ItemVal + ",LevelId-" + LevelId + ",configId-" + configId + "", (long)CommonBE.AuditType.Compliance);
                    }
                    else if (LevelId == 2 && _LocationEditPermission)
                    {
                        srcType = (int)PossibleTask.Location;
                        srcTypeid = SecuritySession.UserProfile.LocationId;
                        UpdateConfiguration(ItemVal, LevelId, configId, srcType, srcTypeid, false);
                        AuditHelper.CreateAuditActivityLogsync(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (long)BaseframeworkScreenId.Configuration.Configuration, "Update", 0, "Val-" + ItemVal + ",LevelId-" + LevelId + ",configId-" + configId + "", (long)CommonBE.AuditType.Compliance);
                    }
                    else if (LevelId == 3 && _SubLocationEditPermission)
                    {

                        srcType = (int)PossibleTask.Sublocation;
                        srcTypeid = SecuritySession.UserProfile.StoreLocationId;
                        UpdateConfiguration(ItemVal, LevelId, configId, srcType, srcTypeid, isapply);
                        AuditHelper.CreateAuditActivityLogsync(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (long)BaseframeworkScreenId.Configuration.Configuration, "Update", 0, "Val-" + ItemVal + ",LevelId-" + LevelId + ",configId-" + configId + "", (long)CommonBE.AuditType.Compliance);

                    }
                    else if (LevelId == 4 && _UserEditPermission)
                    {
                        srcType = (int)PossibleTask.User;
                        srcTypeid = SecuritySession.UserProfile.UserId;

                        UpdateConfiguration(ItemVal, LevelId, configId, srcType, srcTypeid, false);
                        AuditHelper.CreateAuditActivityLogsync(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (long)BaseframeworkScreenId.Configuration.Configuration, "Update", 0, "Val-" + ItemVal + ",LevelId-" + LevelId + ",configId-" + configId + "", (long)CommonBE.AuditType.Compliance);
                    }
                }
              
               
                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }

           

        }

        /// <summary>
        /// Writes one setting synchronously through pConfigurationSetupAdd. OrgId and the creating
        /// user always come from the session, whatever the scope, and isapply is sent as its bool
        /// text for the Bit parameter.
        /// </summary>
        public void UpdateConfiguration(string ItemVal, int LevelId, int configId, int SourceTypeId, long SourceId,bool isapply)
        {
            clConnObj.ExecuteNonQuerySQL("[sConfig].[pConfigurationSetupAdd]", new SqlParameter[] {
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rConfigurationId", SqlDbType.Int, configId.ToString()),
                            clConnObj.GetSqlParam("@rItemValue", SqlDbType.VarChar, ItemVal),
                            clConnObj.GetSqlParam("@rConfigLevelId", SqlDbType.Int, LevelId.ToString()),
                            clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SourceTypeId.ToString()),
                             clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()),
                             clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                             clConnObj.GetSqlParam("@rIsApplyAll", SqlDbType.Bit, isapply.ToString()),
            });
        }

        /// <summary>
        /// For valId 24 only, fetches a scalar from pValidationExprGet and returns false only when
        /// it equals "0"; any other result, including null, returns true.
        /// </summary>
        public async Task<bool> GetExpression(int valId)
        {
            if (valId == 24)
            {
                var val = await clConnObj.ExecuteSQLScalarAsync("sCommon.pValidationExprGet", CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, valId.ToString()),
                    });

                string _getexpr = val;
                if (_getexpr != "0")
                {

                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Row shape returned by pConfigurationMasterGet and bound back from the form; ID is the
        /// configuration id passed on save.
        /// </summary>
        public class GetConfigList
        {
            public int ID { get; set; }
            public string Title { get; set; }
            public string ItemKey { get; set; }
            public string ItemValue { get; set; }
            public string Defaultvalue { get; set; }
            public string VDescription { get; set; }
            public int ValidationType { get; set; }
            public int ConfigurationLevelId { get; set; }
        }

        /// <summary>
        /// Row shape for OnGetSublocationsValue results, returned to the client as JSON.
        /// </summary>
        public class Sublocation
        {
            public string ItemKey { get; set; }
            public string Module { get; set; }
            public string Value { get; set; }
            public string SubLocation { get; set; }
            public string Description { get; set; }
        }
    }
}
