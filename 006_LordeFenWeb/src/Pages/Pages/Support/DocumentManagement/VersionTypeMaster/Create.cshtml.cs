/*
 * Creates a version type record. CreateModel reads the navigation id, screen title and create
 * permission when it is constructed, and fills the document type dropdown on GET. On POST it
 * checks permission and model state, copies the bound form fields into a VersionTypeEntity and
 * passes it to VersionTypeMasterCommon.CreateOrUpdatePrintTemplate. That helper runs the add
 * stored procedure and turns its integer result into a two-entry dictionary: Id is "1" for success
 * or "2" for failure, and Tempvalue holds the message. The Index and Update pages in this
 * namespace reuse VersionTypeMasterCommon and VersionTypeEntity.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.VersionTypeMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Connection options resolved from configuration in the constructor; every _Common helper
        /// is built from this field, so it must be set before any handler runs.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;

        [BindProperty]
        public string ScreenName { get; set; }

        /// <summary>
        /// Read from the query string in the constructor and passed back on every redirect, so the
        /// target page keeps the same navigation id.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; set; }


        [BindProperty]
        public int SearchDocumentTypeId { get; set; }

        [BindProperty]
        public bool AllowCreate { get; set; }

        [BindProperty]
        public bool AllowDelete { get; set; }

        [BindProperty]
        public string DocumentType { get; set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string Remark { get; set; }

        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        public int DocumentTypeId { get; set; }

        [BindProperty]
        public int EmailTemplate { get; set; }

        /// <summary>
        /// Refilled before each Page() return in OnPost so the rendered select has its options
        /// again.
        /// </summary>
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ddlDocumentType { get; set; }
        public List<VersionTypeEntity> versionTypeMasterEntities { get; set; }
        /// <summary>
        /// Step order matters: the connection options are resolved first because SetScreenTitle and
        /// every later _Common call need them. Any exception is only logged, so the steps after a
        /// failing one are skipped and the page object is still built.
        /// </summary>
        public CreateModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString,
            Microsoft.Extensions.Configuration.IConfiguration configuration,
            Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor
            ) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(SupportScreenId.DocumentManagement.VersionTypeMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        #region Common
        /// <summary>
        /// Holds the last save result and is replaced by each call to CreateOrUpdatePrintTemplate.
        /// </summary>
        private Dictionary<string, string> keyValuePairs = new();
        /// <summary>
        /// Builds a new helper on each access, so no state is shared between calls; it relies on
        /// strConnectionString already being set.
        /// </summary>
        public VersionTypeMasterCommon _Common
        {
            get
            {
                return new VersionTypeMasterCommon(strConnectionString);
            }
        }
        #endregion

        /// <summary>
        /// Sets only AllowCreate; if the permission lookup throws, the error is logged and
        /// AllowCreate keeps whatever value it already had.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VersionTypeMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task OnGet()
        {
            ddlDocumentType = await _Common.LoadDocumentTypeDropDown();
        }

        /// <summary>
        /// Permission is checked again here because model binding runs after the constructor and
        /// AllowCreate is a bound property, so the posted form value would otherwise replace the
        /// server result.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            GetPermission();
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                ddlDocumentType = await _Common.LoadDocumentTypeDropDown();
                return Page();
            }
            // A validation failure keeps the user on the page with their input and a refilled
            // dropdown.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";

                ddlDocumentType = await _Common.LoadDocumentTypeDropDown();
                return Page();
            }
            try
            {

                if (ModelState.IsValid)
                {
                    // Code and Title go into SearchCode and SearchLocationTitle, which the save
                    // procedure sends as @rCode and @rTitle.
                    var model = new VersionTypeEntity();
                    model.DocumentTypeId = DocumentTypeId;
                    model.SearchDocumentTypeId = SearchDocumentTypeId;  
                    model.SearchCode = Code;
                    model.SearchLocationTitle = Title;
                    // A record created here is always saved as not obsolete; the string "false" is
                    // bound to a Bit parameter.
                    model.IsObsolete = "false";
                    model.Remark = Remark;
                    keyValuePairs = await _Common.CreateOrUpdatePrintTemplate(model);
                    if (keyValuePairs != null)
                    {
                        // Id "1" means saved: the message travels in TempData across a redirect to
                        // an empty Create page, so a browser refresh does not post the form again.
                        // Id "2" keeps the user here with the error.
                        if (keyValuePairs["Id"].ToString() == "1")
                        {
                            TempData["Message"] = keyValuePairs["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });

                        }
                        else if (keyValuePairs["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = keyValuePairs["Tempvalue"].ToString();

                        }
                    }

                    // Reached when the save reported failure; the form still shows the values the
                    // user typed.
                    ddlDocumentType = await _Common.LoadDocumentTypeDropDown();
                    return Page();
                }

            }
            catch (Exception ex)
            {
                // An exception during the save returns the page with a generic message, and the
                // details are logged.
                TempData["ErrorMessage"] = "Error on loading page";
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
    }

    /// <summary>
    /// Data access shared by the version type pages; it holds only the connection options passed to
    /// its constructor.
    /// </summary>
    public class VersionTypeMasterCommon
    {
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;

        public string DocumentTypeId { get; set; }

        public string Code { get; set; }
        public string Title { get; set; }


        public VersionTypeMasterCommon(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each access creates a new clConn, so every GetSqlParam call and every query in the
        /// methods below uses its own instance.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Runs a text query with three parameters: non-obsolete rows only, the signed-in user's
        /// organisation and the user's store location. Each row is mapped to a SelectListItem. On
        /// any error it logs and returns an empty list, so pages still render with no options.
        /// </summary>
        public async Task<List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> LoadDocumentTypeDropDown()
        {
            List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> dropdownModel = new();
            try
            {
                string query = mr.avbs.s;

                IEnumerable<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> dropDown = await clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(query, System.Data.CommandType.Text,
                  clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())
                );

                dropdownModel = dropDown.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return dropdownModel;
        }

        /// <summary>
        /// One stored procedure serves both insert and update, and its integer outcome code is
        /// translated into a message dictionary. The Create and Update pages read Id "1" as success
        /// and Id "2" as failure.
        /// </summary>
        public async Task<Dictionary<string, string>> CreateOrUpdatePrintTemplate(VersionTypeEntity versiontypemasterentity)
        {
            var cache = new LazyCache.CachingService();
            // Stays 0 if the entity is null, the call throws or no outcome is read, which leads to
            // the generic "Error in Saving Data" result.
            int Result = 0;
            try
            {
                if (versiontypemasterentity != null)
                {
                    
                    // @rId carries the entity's DocumentTypeId, which on the Update page is the
                    // record's own Id. The outcome code is the first column of the first row the
                    // procedure returns.
                    var ds = await clConnObj.getDataSetAsync("[sSupport].[pVersionTypeMasterAdd]", System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, versiontypemasterentity.DocumentTypeId),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, (int)LordeFen.SessionHelper.SecuritySession.UserProfile.UserId),
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, versiontypemasterentity.IsObsolete),
                        clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, versiontypemasterentity.Remark),
                        clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, versiontypemasterentity.SearchCode),
                        clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, versiontypemasterentity.SearchLocationTitle),
                        clConnObj.GetSqlParam("@rDocumentTypeId", System.Data.SqlDbType.NVarChar, versiontypemasterentity.SearchDocumentTypeId),
                         clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())
                    );
                    // Reading the first cell throws if no table or row comes back; the catch below
                    // leaves Result at 0.
                    Result = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // 11 must be tested before Result > 0 because 11 is also positive: a result of 11
            // reports an update, while 5 reports a create. -102 and -103 report a duplicate name
            // and a duplicate code, and any other value, including 0, is a generic failure.
            if (Result == 11)
            {
                await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)SupportScreenId.DocumentManagement.VersionTypeMaster, "Update", 0, "Id-" + versiontypemasterentity.DocumentTypeId.ToString() + ",Name-" + versiontypemasterentity.SearchLocationTitle, 3, 2023);
                // Clears an organisation-scoped cache key after a successful save; for org 7 the
                // key is "7_LoadDropDownsEmployeeTypeMaster".
                cache.Remove(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadDropDownsEmployeeTypeMaster");
                return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Updated SuccessFully" } };
            }
            else if (Result > 0)
            {
                await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)SupportScreenId.DocumentManagement.VersionTypeMaster, "Create", 0, "Id-" + versiontypemasterentity.DocumentTypeId.ToString() + ",Name-" + versiontypemasterentity.SearchLocationTitle, 3, 2023);
                cache.Remove(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadDropDownsEmployeeTypeMaster");
                return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Created SuccessFully" } };
            }
            else if (Result == -102)
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Name Already Exsists" } };
            }
            else if (Result == -103)
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Code Already Exists" } };
            }
            else
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Saving Data" } };
            }
        }
    }

    /// <summary>
    /// Used both as the save input and as the row type of the Index list query.
    /// </summary>
    public class VersionTypeEntity
    {
        public int Id { get; set; }
        public string Remark { get; set; }
        public string SearchCode { get; set; }
        public string SearchLocationTitle { get; set; }
        public int SearchDocumentTypeId { get; set; }
        public string IsObsolete { get; set; }
        public int EmployeeTypeId { get; set; }
        public string  Code { get; set; }
        public string FirstName { get; set; }
        public string EmployeeTypeGroupId { get; set; }
        public string  Title { get; set; }
        public string DocumentType { get; set; }
        public int DocumentTypeId { get; set; }


    }

}
