/*
 * Serves the JSON handlers behind a permission-assignment page. A chain of lookups narrows the
 * choice step by step: user type, then source, then user, then role. Each lookup returns the
 * posted SecurityBE with the next list filled in. The chosen type and role are mapped to a
 * combination id, inline for type 2 and by GetGroupTypeVersion otherwise. That id decides which
 * group-type options are offered, which permission is assigned or removed, and which stored
 * permission is read back. Most handlers require the session user's display title to be OrgAdmin
 * or SuperAdmin and answer an empty JSON string when that check or a required selection fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class AssignPermissionsModel : MasterPageModel
    {
        /// <summary>
        /// Configuration handed to every CommonFunction that the commonFunction property creates.
        /// </summary>
        public IConfiguration _configuration;
        /// <summary>
        /// Builds a new CommonFunction on every read, so nothing is kept between uses.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, _configuration);
            }
        }
        /// <summary>
        /// Filled from the posted form by [BindProperty]; the JSON handlers below return their type
        /// list in SecurityBE.cboUserTypeList instead.
        /// </summary>
        [BindProperty]
        public List<LordeFen.Core.Framework.BaseFrameworkBE.ComboBoxList> cboUserTypeList { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Returns the roles for the chosen user type, filtered by OrgName, for the session's
        /// organisation. The org and user ids sent to SQL come from the session, not from the
        /// request body.
        /// </summary>
        public async Task<JsonResult> OnPostLoadUserRoles([FromBody]SecurityBE securityBE)
        {
            try
            {
                // Only these two display titles may load roles; anyone else gets a null list and
                // "Permission Denied" rather than an empty string.
                if (SecuritySession.UserProfile.DisplayTitle == "OrgAdmin"
                    || SecuritySession.UserProfile.DisplayTitle == "SuperAdmin"
                   )
                {
                    SecurityDB dbobj = new SecurityDB(strConnectionString);
                    string Query = SecurityQueries.LoadUserRoles;
                    // The posted orgId is overwritten with the session value, so the client cannot
                    // choose another organisation here.
                    securityBE.orgId = SecuritySession.UserProfile.OrgId;
                    SqlParameter[] pParms = {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                         clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.TinyInt, securityBE.cboUserType.ToString()),
                        clConnObj.GetSqlParam("@rOrgName", System.Data.SqlDbType.VarChar, BaseAsync.StringValueEscape(securityBE.OrgName,50))
                    };
                    IList<SelectListItem> items = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, System.Data.CommandType.Text, pParms);
                    securityBE.cboUserRoleList = items.ToList();
                    // ValidateMessage sets NoRecordsFound only for the commands LoadUserTypeLists
                    // and LoadUserSourceLists, whether or not rows came back.
                    securityBE.message = ValidateMessage(securityBE);
                }
                else
                {
                    securityBE.cboUserRoleList = null;
                    securityBE.message = "Permission Denied";
                }
                // An empty result is sent as null, so the client receives the same list value
                // whether access was refused or nothing matched.
                if (securityBE.cboUserRoleList == null || securityBE.cboUserRoleList.ToList().Count <= 0)
                { securityBE.cboUserRoleList = null; }
                return new JsonResult(securityBE);
            }
            catch (Exception ex)
            { return new JsonResult(BadRequest(ex)); }
        }
        /// <summary>
        /// Fills cboUserSourceIdList for the chosen user type. Types 1 and 2 use
        /// SecurityQueries.LoadUserCompanies and type 3 uses the inline union below. Any other
        /// positive type returns the object unchanged, and a type of zero or less returns an empty
        /// string. This handler does not check the display title.
        /// </summary>
        public async Task<JsonResult> OnPostLoadUserSourceLists([FromBody]SecurityBE securityBE)
        {

            if (securityBE.cboUserType > 0)
            {
                switch (securityBE.cboUserType)
                {
                    case 1:
                    case 2:
                        string queryCompany = SecurityQueries.LoadUserCompanies;
                        SqlParameter[] pParmsCompany = {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),                        
                        clConnObj.GetSqlParam("@rSourceType", System.Data.SqlDbType.TinyInt, securityBE.cboUserType.ToString()),
                        clConnObj.GetSqlParam("@rOrgName", System.Data.SqlDbType.VarChar, BaseAsync.StringValueEscape(securityBE.OrgName,50))
                    };
                        IList<SelectListItem> items = await clConnObj.ExecuteSQLAsync<SelectListItem>(queryCompany, System.Data.CommandType.Text, pParmsCompany);
                        securityBE.cboUserSourceIdList = items.ToList();
                        // Clears the role list so the response carries no roles from an earlier
                        // selection.
                        securityBE.cboUserRoleList = null;
                        break;
                    case 3:
                        // Unions three master tables into one Value/Text list. Each part is
                        // limited to the session org, to rows whose Confidential level is at most
                        // the user's access level, and to names containing OrgName. Only the first
                        // part returns a real CompanyShortName. Because @rIsObsolete is false, the
                        // filter reduces to IsObsolete = 0, and UNION drops duplicate rows.
                        string query = @"Select HospitalId as Value,HospitalName as Text,CompanyShortName 
from Occ_hospital_Master 
where (@rIsObsolete=1 OR IsObsolete = @rIsObsolete)     and Confidential <= @rAccesslevelId 
   and OrgId = @rOrgId    and HospitalName like '%' + @rOrgName + '%'
     union
     SELECT  ClientId as Value,ClientName as text,cast('' as varchar(100)) CompanyShortName  FROM Occ_Client_Master 
WHERE  (@rIsObsolete=1 OR IsObsolete = @rIsObsolete)     and Confidential <= @rAccesslevelId 
   and OrgId = @rOrgId and ClientName like '%' + @rOrgName + '%'
     union  
SELECT KoderId as Value,UserName as text,cast('' as varchar(100)) CompanyShortName FROM dbo.Koder_Master    
WHERE (@rIsObsolete=1 OR IsObsolete = @rIsObsolete)    and Confidential <= @rAccesslevelId   
   and OrgId = @rOrgId and UserName like '%' + @rOrgName + '%'";
                        // Unlike the type 1 and 2 branch, this set adds @rAccesslevelId from the
                        // session for the Confidential filter.
                        SqlParameter[] pParms = {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),                        
                        clConnObj.GetSqlParam("@rSourceType", System.Data.SqlDbType.TinyInt, securityBE.cboUserType.ToString()),
                        clConnObj.GetSqlParam("@rAccesslevelId", System.Data.SqlDbType.TinyInt, SecuritySession.UserProfile.AccesslevelId.ToString()),
                        clConnObj.GetSqlParam("@rOrgName", System.Data.SqlDbType.VarChar, BaseAsync.StringValueEscape(securityBE.OrgName,50))
                    };
                        IList<SelectListItem> items1 = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, pParms);
                        securityBE.cboUserSourceIdList = items1.ToList();

                        break;
                }

                return new JsonResult(securityBE);
            }
            else
            {
                return new JsonResult("");
            }
        }
        public async Task<JsonResult> OnPostLoadUserIdLists([FromBody]SecurityBE securityBE)
        {

            // Needs an admin title plus a positive type and source; otherwise an empty string is
            // returned.
            if ((SecuritySession.UserProfile.DisplayTitle == "OrgAdmin"
                    || SecuritySession.UserProfile.DisplayTitle == "SuperAdmin"
                   ) && (securityBE.cboUserType > 0) && (securityBE.cboUserSourceId > 0))
            {
                switch (securityBE.cboUserType)
                {
                    case 1:
                    case 2:
                        string queryUserList = SecurityQueries.LoadUserList;
                        SqlParameter[] pParmsUser = {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, securityBE.cboUserSourceId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, securityBE.cboUserSourceId.ToString()),
                        clConnObj.GetSqlParam("@rSourceType", System.Data.SqlDbType.TinyInt, securityBE.cboUserType.ToString()),
                        clConnObj.GetSqlParam("@rCompanySourceId", System.Data.SqlDbType.Int, securityBE.cboUserSourceId.ToString()),
                        clConnObj.GetSqlParam("@rUserName", System.Data.SqlDbType.VarChar, BaseAsync.StringValueEscape(securityBE.UserName,50))
                    };
                        IList<SelectListItem> items = await clConnObj.ExecuteSQLAsync<SelectListItem>(queryUserList, System.Data.CommandType.Text, pParmsUser);
                        securityBE.cboUserIdList = items.ToList();
                        securityBE.cboUserRoleList = null;
                        break;
                    case 3:
                        string query = SecurityQueries.LoadUserList;
                        SqlParameter[] pParms = {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, securityBE.cboUserSourceId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, securityBE.cboUserSourceId.ToString()),
                        clConnObj.GetSqlParam("@rSourceType", System.Data.SqlDbType.TinyInt, securityBE.cboUserType.ToString()),
                        clConnObj.GetSqlParam("@rCompanySourceId", System.Data.SqlDbType.Int, securityBE.cboUserSourceId.ToString()),
                        clConnObj.GetSqlParam("@rUserName", System.Data.SqlDbType.VarChar, BaseAsync.StringValueEscape(securityBE.UserName,50))
                    };
                        IList<SelectListItem> items1 = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, pParms);
                        securityBE.cboUserIdList = items1.ToList();
                        break;
                }

                return new JsonResult(securityBE);
            }
            else
            {
                return new JsonResult("");
            }

        }
        /// <summary>
        /// Lists roles whose name contains RoleName for the selected user. For types 1 and 2 the
        /// selected source id is used as the org. For type 3 the session org is used. Needs an
        /// admin title and a positive type and user.
        /// </summary>
        public async Task<JsonResult> OnPostLoadUserRoleLists([FromBody]SecurityBE securityBE)
        {

            if ((SecuritySession.UserProfile.DisplayTitle == "OrgAdmin"
                    || SecuritySession.UserProfile.DisplayTitle == "SuperAdmin"
                   ) && (securityBE.cboUserType > 0) && (securityBE.cboUserId > 0))
            {
                switch (securityBE.cboUserType)
                {
                    case 1:
                    case 2:
                        // Matches non-obsolete roles of @rOrgId whose DisplayValue contains
                        // @rRoleName.
                        string queryUserRoleLis = @" 
Select RoleId  as Value, DisplayValue as Text from Occ_Role_Master 
where (@rIsObsolete=1 OR IsObsolete = @rIsObsolete)  and OrgId = @rOrgId and DisplayValue like '%' + @rRoleName + '%'";
                        SqlParameter[] pParmsUserRoleList = {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, securityBE.cboUserSourceId.ToString()),                       
                        clConnObj.GetSqlParam("@rSourceType", System.Data.SqlDbType.TinyInt, securityBE.cboUserType.ToString()),
                        clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, securityBE.cboUserSourceId.ToString()),
                        clConnObj.GetSqlParam("@rCompanySourceId", System.Data.SqlDbType.Int, securityBE.cboUserSourceId.ToString()),
                        clConnObj.GetSqlParam("@rRoleName", System.Data.SqlDbType.VarChar, BaseAsync.StringValueEscape(securityBE.RoleName,50))
                    };

                        IList<SelectListItem> items = await clConnObj.ExecuteSQLAsync<SelectListItem>(queryUserRoleLis, System.Data.CommandType.Text, pParmsUserRoleList);
                        securityBE.cboUserRoleList = items.ToList();
                        // When CallRoleVersion is set, the posted message is left untouched.
                        if (!securityBE.CallRoleVersion)
                        { securityBE.message = ValidateMessage(securityBE); }
                        break;
                    case 3:
                        string query = @"
Select RoleId  as Value, DisplayValue as Text from Occ_Role_Master 
where (@rIsObsolete=1 OR IsObsolete = @rIsObsolete)  and OrgId = @rOrgId and DisplayValue like '%' + @rRoleName + '%'";
                        SqlParameter[] pParms = {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),                       
                        clConnObj.GetSqlParam("@rSourceType", System.Data.SqlDbType.TinyInt, securityBE.cboUserType.ToString()),
                        clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, securityBE.cboUserId.ToString()),
                        clConnObj.GetSqlParam("@rCompanySourceId", System.Data.SqlDbType.Int, securityBE.cboUserSourceId.ToString()),
                        clConnObj.GetSqlParam("@rRoleName", System.Data.SqlDbType.VarChar, BaseAsync.StringValueEscape(securityBE.RoleName,50))
                    };
                        IList<SelectListItem> items1 = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text, pParms);
                        securityBE.cboUserRoleList = items1.ToList();
                        if (!securityBE.CallRoleVersion)
                        { securityBE.message = ValidateMessage(securityBE); }
                        break;
                }

                return new JsonResult(securityBE);
            }
            else
            {
                return new JsonResult("");
            }

        }
        /// <summary>
        /// Needs a positive type, user and role, but no title check. Works out the combination id
        /// and keeps the first one seen in OldValue. It then builds cboUserTypeList and Checked
        /// from that id, and adds a sub-personnel option for roles 3, 9 and 45.
        /// </summary>
        public async Task<JsonResult> OnPostLoadGroupTypeLists([FromBody]SecurityBE securityBE)
        {

            if ((securityBE.cboUserType > 0) && (securityBE.cboUserId > 0) && (securityBE.cboUserRole > 0))
            {
                int UserTypeCombinationsid;
                // Type 2 is resolved inline: role 26 gives 21, and every other role gives 3. For
                // example, role 9 yields 3 here, where GetGroupTypeVersion's type-2 branch would
                // yield 5.
                if (securityBE.cboUserType==2)
                {   if (securityBE.cboUserRole ==26)
                    {
                        UserTypeCombinationsid = 21;
                    }
                    else
                    {
                        UserTypeCombinationsid = 3;
                    }
                }
                else
                {
                    UserTypeCombinationsid = GetGroupTypeVersion(securityBE);
                }
               
                // OldValue is set only while it is still 0. If the first call gives 6 and a later
                // one gives 18, OldValue stays 6.
                securityBE.OldValue = (securityBE.OldValue == 0) ? UserTypeCombinationsid : securityBE.OldValue;
                // Ids 18, 20, 21 and 3 get a single fixed Personnel option. Ids 4 and 2 query the
                // lookup table with the id as @rIdValue. Any other id leaves cboUserTypeList and
                // Checked as posted. For example, type 1 with role 1 gives 6, which falls through
                // both groups.
                switch (UserTypeCombinationsid)
                {
                    case 18:
                    case 20:
                    case 21:
                    case 3:
                   
                        securityBE.cboUserTypeList = new List<ComboBoxList>();
                        securityBE.cboUserTypeList.Add(new ComboBoxList
                        {
                            Value = (int)Occ_UserType.CompanyPersonnels,
                            Text = "Personnel "
                        });
                        // Only id 3 starts checked, so type 2 with role 26 (id 21) shows the
                        // option unchecked.
                        securityBE.Checked = (UserTypeCombinationsid == 3) ? true : false;
                        break;
                    case 4:
                    case 2:                    
                        string querycompanygrouptype = SecurityQueries.LoadGroupTypes;
                        SqlParameter[] pParmsGroupList = {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rLookupId", System.Data.SqlDbType.Int, ((int)BaseFrameworkLookupEnum.Lookupmaster.UserType).ToString()),
                         clConnObj.GetSqlParam("@rIdValue", System.Data.SqlDbType.Int, UserTypeCombinationsid.ToString())
                    
                    };
                        IList<SelectListItem> itemszxc = await clConnObj.ExecuteSQLAsync<SelectListItem>(querycompanygrouptype, System.Data.CommandType.Text, pParmsGroupList);
                        securityBE.cboUserTypeList = itemszxc.ToList();
                        // Checked is true only when the lookup returned at least two rows.
                        securityBE.Checked = (securityBE.cboUserTypeList.Count > 1) ? true : false;
                        break;
                }
                // Reset first so that only roles 3, 9 and 45 come back with a sub-type list.
                securityBE.cboSubUserTypeList = null;
                switch (securityBE.cboUserRole)
                {
                    case 3:
                    case 9:
                    case 45:
                       

                        securityBE.cboSubUserTypeList = new List<ComboBoxList>();
                        securityBE.cboSubUserTypeList.Add(new ComboBoxList
                        {
                            Value = (int)Occ_UserType.CompanyExternalPersonnels,
                            Text = "SubPersonnel "
                        });
                        break;
                }
                return new JsonResult(securityBE);
            }
            else
            {
                return new JsonResult("");
            }

        }
        /// <summary>
        /// Maps the request's Command to an alert key. Both known commands give NoRecordsFound, and
        /// anything else, including null, gives an empty string.
        /// </summary>
        private string ValidateMessage(SecurityBE securityBE)
        {
            switch (securityBE.Command)
            {
                case "LoadUserTypeLists":
                    return MessageAlertsKeys.NoRecordsFound;
                case "LoadUserSourceLists":
                    return MessageAlertsKeys.NoRecordsFound;
            }
            return "";
        }
        /// <summary>
        /// Assigns or removes a permission for the posted OrgId and UserId, using the same
        /// combination id rule as LoadGroupTypeLists. When Checked is set, AssignSubTypeToUser also
        /// takes the sub-type and position, and four parts of its result are returned to the
        /// client. Otherwise ChangePermissionToUser runs and only a message is returned. The
        /// success text is fixed and does not depend on what the database call reports.
        /// </summary>
        public async Task<IActionResult> OnPostChangePermission([FromBody]SecurityBE securityBE)
        {
            if (SecuritySession.UserProfile.DisplayTitle == "OrgAdmin"
                    || SecuritySession.UserProfile.DisplayTitle == "SuperAdmin"
                   )
            {
                int UserTypeCombinationsid;
                string message = "";
               if (securityBE.cboUserType==2)
                {   if (securityBE.cboUserRole ==26)
                    {
                        UserTypeCombinationsid = 21;
                    }
                    else
                    {
                        UserTypeCombinationsid = 3;
                    }
                }
                else
                {
                    UserTypeCombinationsid = GetGroupTypeVersion(securityBE);
                }
                
                // A new database helper is created for each request, carrying the HTTP context
                // accessor.
                SecurityCommonFunctionsDB securityDB = new SecurityCommonFunctionsDB(strConnectionString, _httpContextAccessor);
                if (securityBE.Checked)
                {
                    var result = securityDB.AssignSubTypeToUser(securityBE.OrgId
                  , securityBE.UserId
                  , securityBE.cboUserType
                  , UserTypeCombinationsid
                  , securityBE.cboSubUserType
                  , "", securityBE.cboPosition);

                    message = "Permission Assigned Successfully";
                    
                    return new JsonResult(new
                    {
                        usertypelist = result.Item1,
                        subusertypelist = result.Item2,
                        position = result.Item3,
                        Success = message,
                        accessgroupname = result.Item4
                    });
                }
                else
                {
                    securityDB.ChangePermissionToUser(securityBE.OrgId
                 , securityBE.UserId
                 , securityBE.cboUserType
                 , UserTypeCombinationsid
                 , securityBE.cboSubUserType);
                    message = "Permission Disabled Successfully";
                    return new JsonResult(new
                    {
                        Success = message
                    });
                }


            }
            else
            {
                return new JsonResult("");
            }


        }
        /// <summary>
        /// Toggles the special-access permission. The combination id is passed as 0 and
        /// securityBE.Value is passed through. Assigning uses the CompanyExternalPersonnels
        /// sub-type, while removing passes sub-type 0. Only a message is returned either way.
        /// </summary>
        public async Task<IActionResult> OnPostChangeSpecialPermission([FromBody]SecurityBE securityBE)
        {
            if (SecuritySession.UserProfile.DisplayTitle == "OrgAdmin"
                    || SecuritySession.UserProfile.DisplayTitle == "SuperAdmin"
                   )
            {
                string message = "";

                SecurityCommonFunctionsDB securityDB = new SecurityCommonFunctionsDB(strConnectionString, _httpContextAccessor);
                if (securityBE.Checked)
                {
                    var result = securityDB.AssignSubTypeToUser(securityBE.OrgId
                  , securityBE.UserId
                  , securityBE.cboUserType
                  , 0
                  , (int)Occ_UserType.CompanyExternalPersonnels
                  , securityBE.Value);

                    message = "Permission Assigned Successfully";

                    return new JsonResult(new
                    {
                       
                        Success = message,
                        
                    });
                }
                else
                {
                    securityDB.ChangePermissionToUser(securityBE.OrgId
                 , securityBE.UserId
                 , securityBE.cboUserType
                 , 0
                 , 0
                   , securityBE.Value);
                    message = "Permission Disabled Successfully";
                    return new JsonResult(new
                    {
                        Success = message
                    });
                }


            }
            else
            {
                return new JsonResult("");
            }


        }
        /// <summary>
        /// Reads back the stored permission and special access for the selected user. Needs an
        /// admin title and a positive cboUserId. The JSON reply also echoes OldValue, the posted
        /// role list, AccessTypeName and OrgAdmin.
        /// </summary>
        public async Task<IActionResult> OnPostLoadPermissions([FromBody]SecurityBE securityBE)
        {
            if ((SecuritySession.UserProfile.DisplayTitle == "OrgAdmin"
                    || SecuritySession.UserProfile.DisplayTitle == "SuperAdmin"
                   )&& securityBE.cboUserId > 0)
            {
             
                SecurityCommonFunctionsDB securityDB = new SecurityCommonFunctionsDB(strConnectionString, _httpContextAccessor);
                // A posted UserRole of 0 is replaced by the role the database holds for cboUserId.
                if (securityBE.UserRole == 0)
                {
                    securityBE.UserRole = securityDB.GetUserRoleId(securityBE.cboUserId);
                }
                int UserTypeCombinationsid;
                // The type-2 shortcut here tests UserRole, while GetGroupTypeVersion in the else
                // branch reads cboUserRole.
                if (securityBE.cboUserType==2)
                {   if (securityBE.UserRole ==26)
                    {
                        UserTypeCombinationsid = 21;
                    }
                    else
                    {
                        UserTypeCombinationsid = 3;
                    }
                }
                else
                {
                    UserTypeCombinationsid = GetGroupTypeVersion(securityBE);
                }
              
                var result = securityDB.CheckUserPermission(securityBE.OrgId
                  , securityBE.cboUserId
                  , securityBE.cboUserType
                  , UserTypeCombinationsid
                 );             
                securityBE.Checked = result;
                // Special access is only looked up for ids 3 and 21; every other id reports false.
                if (UserTypeCombinationsid == 3 || UserTypeCombinationsid==21)
                {
                    securityBE.Value = securityDB.CheckUserPermisionOnSpecialAccess(securityBE.OrgId
                  , securityBE.cboUserId
                  , securityBE.cboUserType
                  , UserTypeCombinationsid
                 );
                }
                else { securityBE.Value = false; }

                // Because message is set to "LoadDone" just before the reply, ProceedToTrigger
                // comes out as 1 on this path.
                securityBE.message = "LoadDone";

                return new JsonResult(new
                {
                    cbotype = securityBE.OldValue,
                    ProceedToTrigger = (securityBE.message == "NotUser") ? 0 : 1,
                    LoadPermissionTrigger = securityBE.cboUserId,
                    userrolelist = securityBE.cboUserRoleList,
                    Checked = securityBE.Checked,
                    SpecialAccess = securityBE.Value,
                    Accesstypename = securityBE.AccessTypeName,
                    OrgAdmin = securityBE.OrgAdmin
                });


            }
            else
            {
                return new JsonResult("");
            }


        }
        /// <summary>
        /// Maps user type and role to a combination id, starting from 4. Type 1 gives 6 for role 1,
        /// 7 for role 26 and 5 otherwise. Type 3 gives 18 for role 4, 20 for role 38 and 3
        /// otherwise. An unknown type keeps 4; for example, type 3 with role 38 returns 20.
        /// </summary>
        private int GetGroupTypeVersion(SecurityBE securityBE)
        {
            int UserTypeCombinationsid = 4;
            switch (securityBE.cboUserType)
            {
                case 1:
                    switch (securityBE.cboUserRole)
                    {
                        case 1:
                            UserTypeCombinationsid = 6;
                            break;
                        case 26:
                            UserTypeCombinationsid = 7;
                            break;
                        default:
                            UserTypeCombinationsid = 5;
                            break;
                    }
                    break;
                case 2:
                    switch (securityBE.cboUserRole)
                    {
                        case 3:
                            UserTypeCombinationsid = 3;
                            break;
                        case 9:
                            UserTypeCombinationsid = 5;
                            break;
                        case 26:
                            UserTypeCombinationsid = 21;
                            break;
                        case 45:
                            UserTypeCombinationsid = 5;
                            break;
                        default:
                            UserTypeCombinationsid = 4;
                            break;
                    }
                    break;
                case 3:
                    switch (securityBE.cboUserRole)
                    {
                        case 4:
                            UserTypeCombinationsid = 18;
                            break;
                        case 38:
                            UserTypeCombinationsid = 20;
                            break;
                        default:
                            UserTypeCombinationsid = 3;
                            break;
                    }
                    break;
              
            }
            return UserTypeCombinationsid;
        }
    }
}
