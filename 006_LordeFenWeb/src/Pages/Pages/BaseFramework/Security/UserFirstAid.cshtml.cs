/*
 * Serves a page where an editor picks users through cascading dropdowns and saves their line items
 * (area, item, contact details, certification date) to the database. OnGet fills the initial
 * lists. The GET handlers and the entity POST handler return filtered lists as JSON for the
 * browser to load into dependent dropdowns. OnPostSave turns the posted JSON line items into XML
 * and hands them to one stored procedure. The constructor resolves connection strings and the edit
 * permission once per page model instance, and every other method reads both.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Security.Claims;
using System.Security.Cryptography;
using Microsoft.Data.SqlClient.DataClassification;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.StatementSQL;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class UserFirstAidModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options, and used to build both clConnObj and commonFunction.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionStrings;
        private readonly IConfiguration configuration;   

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }

        [BindProperty]
        public string? MappingXml { get; set; }

        [BindProperty]
        public string? hdnListArea { get; set; }
        [BindProperty]
        public string? MandatoryTextSpan { get; set; }
        [BindProperty]
        public string Message { get; private set; } = "";

        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        [BindProperty]
        public int ddlSourceType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSourceTypeList { get; set; }

        [BindProperty]
        public int ddlRole { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlRoleList { get; set; }

        [BindProperty]
        public int ddlUserSubLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlUserSubLocationList { get; set; }
        [BindProperty]
        [Required]
        public int ddlUserId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlUserList { get; set; }
        [BindProperty]
        [Required]
        public int ddlEntityId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEntityList { get; set; }

        [BindProperty]
        public int ddlDetailId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDetailList { get; set; }
        [BindProperty]
        public int ddlSubLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubLocationList { get; set; }

        /// <summary>
        /// Builds a new clConn on every read, so a handler that reads clConnObj several times in
        /// one statement works with several separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionStrings); }
        }
        /// <summary>
        /// Also built fresh on each read; it depends on configuration, which the constructor
        /// assigns only after SetScreenTitle has run.
        /// </summary>
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionStrings, configuration);
            }
        }
        #region "Public Methods"
        /// <summary>
        /// strConnectionStrings must be set before SetScreenTitle, because that call receives it.
        /// </summary>
        public UserFirstAidModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionStrings = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(Convert.ToInt64(BaseframeworkScreenId.Security.UserFirstAid), strConnectionStrings);
            this.configuration = configuration;
            // AllowEdit is computed here, before any handler runs, so OnPostSave can rely on it.
            GetPermission();
        }
        private void GetPermission()
        {
            // Only the Update permission on this task decides AllowEdit.
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Convert.ToInt64(TaskId.Security.UserFirstAid), PermissionType.Update);
        }
        public async Task OnGet()
        {
            await LoadDropDowns();
        }       
        /// <summary>
        /// Returns JSON false when the user lacks edit permission or the body does not deserialize
        /// into a header, and true otherwise. No try/catch here, so a failing conversion or
        /// database call surfaces as an unhandled exception, not as false.
        /// </summary>
        public async Task<IActionResult> OnPostSave([FromBody] object Obj)
        {
            bool rValue = false;
            if (!AllowEdit)
            {
                return new JsonResult(rValue);
            }
            // Starts empty, so a header with no line items still reaches the stored procedure with
            // an empty list.
            List<UserFirstAidLineItems_Type>? objUserFirstAidLineItems_Type = new List<UserFirstAidLineItems_Type>();
            UserFirstAidHeader_TypeObj objUserFirstAidObj = JsonHelper.DeserializeJsonToObject<UserFirstAidHeader_TypeObj>(Obj.ToString());
            
            if (objUserFirstAidObj != null)
            {
                // The XmlLineItem property is parsed as a JSON array of line items.
                var objUserFirstAid_TypeLineItem = JsonHelper.DeserializeJsonToList<UserFirstAidLineItems_Type>(objUserFirstAidObj.XmlLineItem);
                if (objUserFirstAid_TypeLineItem != null)
                {
                    foreach (var item in objUserFirstAid_TypeLineItem)
                    {
                        // Only the properties copied below reach the stored procedure; any other
                        // property on the posted item is dropped.
                        UserFirstAidLineItems_Type objFirstAidLineItems = new UserFirstAidLineItems_Type();
                        objFirstAidLineItems.AreaName = item.AreaName;
                        objFirstAidLineItems.AreaCheck = item.AreaCheck;
                        objFirstAidLineItems.ItemCheck = item.ItemCheck;
                        objFirstAidLineItems.FirstName = item.FirstName;
                        objFirstAidLineItems.LastName = item.LastName;
                        objFirstAidLineItems.ItemName = item.ItemName;
                        objFirstAidLineItems.ContactId = item.ContactId;
                        objFirstAidLineItems.PatId = item.PatId;
                        objFirstAidLineItems.UserId = item.UserId;
                        objFirstAidLineItems.DepartmentName = item.DepartmentName;
                        objFirstAidLineItems.PositionName = item.PositionName;
                        objFirstAidLineItems.CompanyName = item.CompanyName;
                        objFirstAidLineItems.Mobile = item.Mobile;
                        objFirstAidLineItems.Email = item.Email;
                        objFirstAidLineItems.FirstAiderResourceId = item.FirstAiderResourceId;
                        objFirstAidLineItems.FirstAidName = item.FirstAidName;
                        // Reorders a dot-separated date into dash-separated reverse order: parts
                        // a.b.c become "c-b-a". The value must have at least three dot-separated
                        // parts, or the indexing below throws. Null or empty dates leave
                        // CertificationDate unset.
                        if (item.CertificationDate != null && item.CertificationDate != string.Empty)
                        {
                            string[] setDocumentDate;
                            setDocumentDate = item.CertificationDate.Split(".");
                            objFirstAidLineItems.CertificationDate = setDocumentDate[2] + "-" + setDocumentDate[1] + "-" + setDocumentDate[0];
                        }
                        objUserFirstAidLineItems_Type.Add(objFirstAidLineItems);
                    }
                }
                List<SqlParameter> lstParam = new List<SqlParameter>();
                // The whole list goes to the procedure as one XML value; a null serialization
                // result is sent as DBNull.
                SqlParameter ParamLineItem = new SqlParameter("@rXmlFirstAid", ((object)JsonHelper.DeserializeObjectToXml(objUserFirstAidLineItems_Type)) as object ?? DBNull.Value);
                lstParam.Add(ParamLineItem);
                // The call is synchronous, and its return value is not checked, so true is
                // reported whenever it returns without throwing.
                clConnObj.UpdateOrInsertData("sp_UpsertUserFirstAid", lstParam.ToArray());

                rValue = true;
            }
            return new JsonResult(rValue);
        }

        /// <summary>
        /// Fills the lists the page shows on first load. The role and location lists come from the
        /// database; the source-type list is fixed.
        /// </summary>
        public async Task LoadDropDowns()
        {
            bool IsObsolete = false;
            // The values 1 and 95 are what the change handlers later receive as the source type
            // id.
            ddlSourceTypeList = new List<SelectListItem>
{
    new SelectListItem { Text = "Other", Value = "1" },
    new SelectListItem { Text = "Employee", Value = "95" },
};
            // Despite the variable name, this query fills the role list. It excludes obsolete rows
            // and is limited to the current user's organisation.
            var lstUser = await clConnObj.ExecuteSQLAsync<SelectListItem>(RoleListSQL.GetListSQL(), CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam(ParamType.IsObsolete, SqlDbType.Bit, IsObsolete.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
            ddlRoleList = lstUser.ToList();

            int rParentLocationId = 0; // for location list initially

            var ddlSubLocation = await commonFunction.GetLocationDropDownList(rParentLocationId);
            ddlUserSubLocationList = ddlSubLocation.ToList();
            // ToList is called twice, so the two location dropdowns get separate list instances.
            ddlSubLocationList = ddlSubLocation.ToList();
        }

        //Role Change event
        public async Task<IActionResult> OnGetChangeddlRole(int RoleId, int ddlSourceTypeId)
        {

            try
            {
                // Stays 0 when no positive source type is given. Values above the short range make
                // Convert.ToInt16 throw, and that is caught below and returned as "".
                short SourceTypeName = 0;
                if (ddlSourceTypeId > 0)
                {
                    SourceTypeName = Convert.ToInt16(ddlSourceTypeId);
                }

                // The appended text supplies two comma-separated ids, org-scoped by
                // IdHelper.GetBigIntIdForOrg from base values 1 and 2, followed by a closing
                // parenthesis. The base SQL text must therefore leave that list open. These ids
                // come from the session org, not from request input.
                var SQL = LordeFen.Core.StatementSQL.RoleListSQL.GetListSQLEmployeeLogin()

                    + IdHelper.GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, 1L) + ","
                    + IdHelper.GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, 2L) + ')'

                    + " ORDER BY U.DisplayTitle";


                // Role, source type and org are bound as parameters, not concatenated into the
                // SQL.
                var lstUser = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam(ParamType.IsObsolete, SqlDbType.Bit, "false"),
                         clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, (SourceTypeName).ToString()),
                         clConnObj.GetSqlParam("@rRoleId", SqlDbType.Int, (RoleId).ToString()) ,
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });

                return new JsonResult(lstUser);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        //UserSublocation Change event
        public async Task<IActionResult> OnGetChangeddlUserSubLocation(int UserSubLocationId, int RoleId, int SourceTypeId)
        {
            try
            {

                // The appended id list and closing parenthesis follow the same pattern as the role
                // handler, but the base text also filters by @rLocationId.
                var SQL = LordeFen.Core.StatementSQL.RoleListSQL.GetListSQLWithLocationEmployeeLogin()

                    + IdHelper.GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, 1L) + ","
                    + IdHelper.GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, 2L) + ')'

                    + " ORDER BY U.DisplayTitle";

                var lstUser = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam(ParamType.IsObsolete, SqlDbType.Bit, "false"),
                         clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, (SourceTypeId).ToString()),
                         clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, (UserSubLocationId).ToString()),
                         clConnObj.GetSqlParam("@rRoleId", SqlDbType.Int, (RoleId).ToString())  ,
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });



                return new JsonResult(lstUser);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        //Entity change event
        public async Task<IActionResult> OnPostChangeddlEntity([FromBody] object Obj)
        {
            try
            {
                // A null body makes ToString throw here; that is caught below and answered with
                // "".
                object Attributes = Obj.ToString();
                if (Attributes != null)
                {
                    UserFirstAidModelBE objUserFirstAidModelBE = JsonHelper.DeserializeJsonToObject<UserFirstAidModelBE>(Attributes.ToString());

                    if (objUserFirstAidModelBE != null)
                    {

                        // Appends the org-scoped DisplayTitle and FullNameWithTitle ids as a
                        // closing list, then sorts the rows by line item name.
                        var SQL = LordeFen.Core.StatementSQL.UserFirstAidCodeSetDetailsListSQL.GetListSQL()

                    + IdHelper.GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, (long)IdBaseValues.User_DisplayTitleId) + ","
                    + IdHelper.GetBigIntIdForOrg(SecuritySession.UserProfile.OrgId, (long)IdBaseValues.User_FullNameWithTitleId) + ")"
                    + " ORDER BY CodeConceptLineItemName";



                        var lstCodeConceptLineItem = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam(ParamType.IsObsolete, SqlDbType.Bit, "false"),
                                    clConnObj.GetSqlParam("@rUserFirstAidCodeSetId", SqlDbType.Int, (objUserFirstAidModelBE.ddlEntityId).ToString())
                                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });

                        return new JsonResult(lstCodeConceptLineItem);
                    }
                }

            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            // Reached when the body deserializes to null, so no query runs.
            return new JsonResult("");
         }
        #endregion
    }
}
