/*
 * Lists version type records, filtered by code, title and document type. On GET it loads the
 * document type dropdown and the unfiltered list. On POST, GetVersionTypeMassterDetails reads the
 * bound filter fields, sends them to the Get stored procedure and stores the matching rows in
 * versionTypeMasterEntities for the page. The dropdown comes from VersionTypeMasterCommon and the
 * list from a fresh clConn; errors are logged and leave empty lists.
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
using LordeFen.SessionHelper;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.VersionTypeMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;

        [BindProperty]
        public string ScreenName { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDocumentTypeMaster { get; set; }

        [BindProperty]
        public bool AllowCreate { get; set; }

        [BindProperty]
        public bool AllowDelete { get; set; }

        [BindProperty]
        public string DocumentType { get; set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        public int DocumentTypeId { get; set; }

        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ddlDocumentType { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        public List<VersionTypeEntity> versionTypeMasterEntities { get; set; }

        /// <summary>
        /// hdnNavId is read first here, so if that read throws, the connection options, screen
        /// title and permission steps are all skipped.
        /// </summary>
        public IndexModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SupportScreenId.DocumentManagement.VersionTypeMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        #region Common
        public VersionTypeMasterCommon _Common
        {
            get
            {
                return new VersionTypeMasterCommon(strConnectionString);
            }
        }
        /// <summary>
        /// Each access creates a new clConn built from the current connection options.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #endregion

        /// <summary>
        /// Sets only AllowCreate; a lookup error is logged and the flag keeps its previous value.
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
        /// <summary>
        /// On first load no filter is bound, because bound properties are not filled on GET. The
        /// list query therefore runs with an empty code and title and a document type of 0.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlDocumentType = await _Common.LoadDocumentTypeDropDown();
                versionTypeMasterEntities = await GetVersionTypeMassterDetails();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Uses the posted Code, Title and DocumentTypeId as filters. It fills
        /// ddlDocumentTypeMaster, which is a separate property from the ddlDocumentType refreshed
        /// inside GetVersionTypeMassterDetails, so both hold options after a post.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                
                    versionTypeMasterEntities = await GetVersionTypeMassterDetails();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            ddlDocumentTypeMaster = await _Common.LoadDocumentTypeDropDown();
            return Page();
        }
        /// <summary>
        /// A null code or title is sent as an empty string. DocumentTypeId is sent only when it is
        /// positive and as 0 otherwise, so -3 is sent as 0. On error it logs and returns an empty
        /// list. It also refreshes ddlDocumentType as a side effect.
        /// </summary>
        public async Task<List<VersionTypeEntity>> GetVersionTypeMassterDetails()
        {
            List<VersionTypeEntity> versiontypemasterentity = new();
            try
            {
                var result = await clConnObj
                  .ExecuteSQLAsync<VersionTypeEntity>("[sSupport].[pVersionTypeMasterGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar,Code??""),
                    clConnObj.GetSqlParam("@rTitle",System.Data.SqlDbType.NVarChar , Title??""),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.BigInt , SecuritySession.UserProfile.StoreLocationId.ToString()),
                    DocumentTypeId > 0  ? clConnObj.GetSqlParam("@rDocumentTypeId", System.Data.SqlDbType.Int, DocumentTypeId.ToString()) : clConnObj.GetSqlParam("@rDocumentTypeId", System.Data.SqlDbType.Int, 0)
                );
                versiontypemasterentity = result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            ddlDocumentType = await _Common.LoadDocumentTypeDropDown();
            return versiontypemasterentity;
        }




    }
}
