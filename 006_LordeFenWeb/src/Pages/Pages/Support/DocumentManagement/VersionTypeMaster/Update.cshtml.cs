/*
 * Edits or deletes one version type record. OnGet decodes the record Id from the URL, loads the
 * dropdown and copies the record's columns into bound properties through AssignValuesToControls.
 * The form posts those values back either to OnPost, which checks the update permission and saves
 * through the shared CreateOrUpdatePrintTemplate, or to OnPostDelete, which checks the delete
 * permission and calls CommonUtilityDB.DeleteRecord. Outcomes travel in TempData: success
 * redirects to the Create page, and every other outcome redirects back here with the Id encoded
 * again.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.VersionTypeMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        [BindProperty]
        public bool AllowDelete { get; set; }

        [BindProperty]
        public string ScreenName { get; set; }

        [BindProperty]
        public bool AllowEdit { get; set; }

        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        public int DocumentTypeId
        {
            get; set;
        }

        /// <summary>
        /// The document type the record belongs to, loaded from the DocumentTypeId column.
        /// </summary>
        [BindProperty]
        public int SearchDocumentTypeId
        {
            get; set;
        }
     
        [BindProperty]
        public string Code
        {
            get; set;
        }

        [BindProperty]
        public string Title
        {
            get; set;
        }

        [BindProperty]
        public List<SelectListItem> ddlDocumentTypeMaster { get; set; }


        [BindProperty]
        public string SearchCode
        {
            get; set;
        }
        [BindProperty]
        public string SearchTitle
        {
            get; set;
        }

        [BindProperty]
        public string Remark
        {
            get; set;
        }

        [BindProperty]
        public int SearchEmployeeTypeId
        {
            get; set;
        }
        [BindProperty]
        public string IsObsolete
        {
            get; set;
        }

        [BindProperty]
        public int VersionTypeMasterId
        {
            get; set;
        }

        /// <summary>
        /// Holds the last save result from CreateOrUpdatePrintTemplate.
        /// </summary>
        private Dictionary<string, string> keyValuePairs = new();
        /// <summary>
        /// A CachingService created with the page and used only to drop the organisation dropdown
        /// key after a delete.
        /// </summary>
        private readonly LazyCache.IAppCache cache = new CachingService();

        public UpdateModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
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
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Each access builds a new CommonUtilityDB from the current connection options.
        /// </summary>
        CommonUtilityDB commonUtilityDB { get { return new CommonUtilityDB(strConnectionString); } }

        public VersionTypeMasterCommon _Common
        {
            get
            {
                return new VersionTypeMasterCommon(strConnectionString);
            }
        }

        /// <summary>
        /// Sets both the edit and the delete flags; if a lookup throws, the error is logged and any
        /// flag not yet set keeps its previous value.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VersionTypeMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VersionTypeMaster, PermissionType.CanDelete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The Id arrives encoded. A null Id leaves the form empty, and decoding or conversion
        /// errors are logged while the page renders without data.
        /// </summary>
        public async Task OnGet(string Id)
        {
            try
            {
                if (Id != null)
                {
                    Id = LordeFen.Core.Common.Common.Decode(Id);
                    ddlDocumentTypeMaster = await _Common.LoadDocumentTypeDropDown();
                    await AssignValuesToControls(Convert.ToInt32(Id));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Code, Title and SearchDocumentTypeId are passed as filters, but on GET they still hold
        /// unbound defaults, so the procedure receives empty strings and 0. An Id of 0 or less
        /// loads nothing. If several rows come back, the last one's values win; if none do, the
        /// properties stay at their defaults.
        /// </summary>
        public async Task AssignValuesToControls(int VersionMasterId)
        {
            try
            {
                if (VersionMasterId > 0)
                {
                    var ds = await clConnObj.getDataSetAsync("[sSupport].[pVersionTypeMasterGet]", System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, VersionMasterId),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rDocumentTypeId", System.Data.SqlDbType.Int, SearchDocumentTypeId),
                        clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar,Code??""),
                        clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar,Title??""),
                        clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId)
                    );

                    foreach (System.Data.DataRow row in ds.Tables[0].Rows)
                    {
                        DocumentTypeId = Convert.ToInt32(row["Id"]);
                        Code = row["Code"].ToString();
                        Title = row["Title"].ToString();
                        Remark = row["Remark"].ToString();
                        IsObsolete = row["IsObsolete"].ToString();
                        SearchDocumentTypeId = Convert.ToInt32 (row["DocumentTypeId"]);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Permission is checked again after binding because AllowEdit is itself a bound form
        /// value.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            GetPermission();
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to edit this record";
                // A redirect instead of Page() keeps the message in TempData and reloads the
                // record through OnGet.
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(DocumentTypeId.ToString()), hdnNavId = hdnNavId });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(DocumentTypeId.ToString()), hdnNavId = hdnNavId });
            }
            try
            {
                if (ModelState.IsValid)
                {
                    VersionTypeEntity model = new VersionTypeEntity();
                    model.DocumentTypeId = Convert.ToInt32(DocumentTypeId);
                    model.SearchDocumentTypeId = SearchDocumentTypeId;  
                    model.SearchCode = Code;
                    model.SearchLocationTitle = Title;
                    // Unlike the Create page, the posted IsObsolete value is kept, so the obsolete
                    // flag can be changed here.
                    model.IsObsolete = IsObsolete;
                    model.Remark = Remark;
                    keyValuePairs = await _Common.CreateOrUpdatePrintTemplate(model);
                    if (keyValuePairs != null)
                    {
                        // On success the user goes to the Create page. Id "2" stores the error
                        // message, which the final redirect below carries back to this page.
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
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Reached after a failure result or an exception; any ErrorMessage set above survives
            // the redirect.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(DocumentTypeId.ToString()), hdnNavId = hdnNavId });

        }
        /// <summary>
        /// Deletes the record whose Id is in the bound DocumentTypeId, after checking the delete
        /// permission again.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            GetPermission();
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete this record";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(DocumentTypeId.ToString()), hdnNavId = hdnNavId });
            }
            // With DocumentTypeId at 0, for example when no record was loaded, nothing is deleted
            // and the user is redirected back.
            if (Convert.ToInt32(DocumentTypeId) > 0)
            {
                int RetValue = 0;
                try
                {
                    // DeleteRecord receives the organisation id, the record id and the table name.
                    // A result of 1 means deleted, 0 means failed and -101 means the row is still
                    // referenced; any other value sets no message.
                    RetValue = await commonUtilityDB.DeleteRecord(Convert.ToInt32(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId), Convert.ToInt32(DocumentTypeId), "sSupport.tVersionTypeMaster");

                    if (RetValue == 1)
                    {
                        TempData["Message"] = "Deleted Successsfully";
                        // This condition is true whenever SessionId is not null, including an
                        // empty string, and in those cases the audit entry is written.
                        if (!string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId) || LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId != null)
                        {
                            await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)SupportScreenId.DocumentManagement.VersionTypeMaster, "Delete", Convert.ToInt32(DocumentTypeId), "DocumentTypeId-" + DocumentTypeId.ToString(), 3, 2023);
                        }
                        // Removes the same organisation-scoped key as a save, for example
                        // "7_LoadDropDownsEmployeeTypeMaster" for org 7.
                        cache.Remove(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadDropDownsEmployeeTypeMaster");
                        // The deleted record can no longer be loaded, so the user goes to Create
                        // instead of back to Update.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else if (RetValue == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (RetValue == -101)
                    {
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                    }


                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                }

            }
            ddlDocumentTypeMaster = await _Common.LoadDocumentTypeDropDown();

            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(DocumentTypeId.ToString()), hdnNavId = hdnNavId });


        }

    }
}
