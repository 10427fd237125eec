/*
 * Backs the vendor category create page and holds the shared data helper that the Index and Update
 * pages also use. CommonVendorCategoryMaster wraps three stored procedures for listing, adding and
 * modifying. It converts their numeric results into a two-entry dictionary: an "Id" status of "1"
 * for success or "2" for failure, and a "TempData" message. CreateModel reads the navigation id
 * and the create permission in its constructor. It posts a new Code and Title through the helper
 * and exposes a GET handler that looks up an existing code and returns its encoded id as JSON.
 */
using Microsoft.Extensions.Options;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Common;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Framework.DatabaseBE;
using static System.Net.WebRequestMethods;

using System.Data;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.VendorCategoryMaster
{
    /// <summary>
    /// Stateless apart from the injected connection options; every database call builds its own
    /// connection object from them, and the organisation and user ids are read from SecuritySession
    /// at call time.
    /// </summary>
    public class CommonVendorCategoryMaster
    {
        /// <summary>
        /// The Get procedure serves both listing with filters and loading a single record by id;
        /// Add and Modify each return a status code in the first cell of their first result table.
        /// </summary>
        private const string _GetVendorCategoryMasterList = "sProcurement.pVendorCategoryMasterGet";
        private const string _InsertVendorCategoryMaste = "sProcurement.pVendorCategoryMasterAdd";
        private const string _UpdateVendorCategoryMaste = "sProcurement.pVendorCategoryMasterModify";


        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public CommonVendorCategoryMaster(IOptions<Core.ConnectionStrings> _strConnectionString)
        {
            try
            {
                strConnectionString = _strConnectionString;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Expression-bodied, so each access constructs a new clConn; every GetSqlParam call and
        /// the execute call below get separate instances built from the same options.
        /// </summary>
        Core.Common.clConn clConnObj => new Core.Common.clConn(strConnectionString);

        /// <summary>
        /// Null Code and Title are sent as empty strings, and IsWildCardSearch is sent as its
        /// string form ("True"/"False") for the bit parameter; OrgId always comes from the session,
        /// not from the argument.
        /// </summary>
        public async Task<List<Vendor>> GetVendorMasterList(Vendor vendorEntities)
        {
            List<Vendor> vendors = new List<Vendor>();
            try
            {
                var type = await clConnObj.ExecuteSQLAsync<Vendor>(_GetVendorCategoryMasterList, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, vendorEntities.Id),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                     clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, vendorEntities.Code ?? ""),
                     clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, vendorEntities.Title ?? ""),
                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, vendorEntities.IsWildCardSearch.ToString())


                    );
                // The explicit cast throws if the returned object is not a List<Vendor>; that
                // exception, like any database error, is logged and the empty list created above
                // is returned instead.
                vendors = (List<Vendor>)type;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return vendors;
        }

        /// <summary>
        /// Only inserts when Id is 0; a caller passing a non-zero Id gets no database call, Result
        /// stays 0 and the "Error in Creating Data" outcome is returned.
        /// </summary>
        public async Task<Dictionary<string, string>> InsertVendroCategoryMaster(Vendor vendorEntities)
        {
            int Result = 0;
            try
            {
                if (vendorEntities.Id == 0)
                {
                    DataSet ds = await clConnObj.getDataSetAsync(_InsertVendorCategoryMaste, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, vendorEntities.Code),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, vendorEntities.Title),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, vendorEntities.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, (int)SecuritySession.UserProfile.UserId));
                    // If the procedure returns no table or no rows, the indexer throws, the catch
                    // logs it and Result stays 0, which maps to the generic error outcome.
                    Result = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);


            }
            // Status mapping: 1 means created, -100 means the procedure rejected a duplicate, and
            // anything else (including 0 after an exception) is a general failure; both failures
            // carry status "2".
            if (Result == 1)
            {
                // The audit entry is written only when the session has a SessionId, so a
                // successful insert without one still reports success but leaves no audit record.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(MaterialManagementScreenId.Procurement.VendorCategoryMaster), "Create", Convert.ToInt32(vendorEntities.Id), " Code-" + vendorEntities.Code + " Title-" + vendorEntities.Title, 3, 2023, false, false, null);

                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
            else if (Result == -100)
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            }
            else
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Creating Data" } };

            }
        }

        public async Task<Dictionary<string, string>> UpdateVendroMaster(Vendor vendorEntities)
        {
            int Result = 0;
            try
            {
                if (vendorEntities.Id > 0)
                {
                    DataSet ds = await clConnObj.getDataSetAsync(_UpdateVendorCategoryMaste, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, vendorEntities.Id),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, vendorEntities.Code),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, vendorEntities.Title),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, vendorEntities.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, (int)SecuritySession.UserProfile.UserId));
                    Result = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            // Rechecking Id > 0 here keeps the success branch from firing unless the update call
            // actually ran.
            if (Result == 1 && vendorEntities.Id > 0)
            { 
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 194, "Update", Convert.ToInt32(vendorEntities.Id), "Id-" + vendorEntities.Id.ToString() + " Code-" + vendorEntities.Code + " Title-" + vendorEntities.Title, 3, 2023, false, false, null);

                return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            }
            else if (Result == -100)
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Name Already Exsists" } };
            }
            else
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Updating Data" } };

            }
        }
    }
    /// <summary>
    /// Create page: Code and Title are required and model-bound on POST; AllowCreate and ScreenName
    /// are filled in the constructor for the view to use.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }

        [BindProperty]
        public int Id { get; set; }

        public List<Vendor> _PrefixDataList { get; set; }
        /// <summary>
        /// Order matters: the connection string is resolved first because SetScreenTitle and the
        /// helper need it. If reading hdnNavId from the query throws (e.g. a non-numeric value),
        /// the catch skips GetPermission, so hdnNavId stays null and AllowCreate stays false.
        /// </summary>
        public CreateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(MaterialManagementScreenId.Procurement.VendorCategoryMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// A new helper is created on each access, each using the connection string resolved in the
        /// constructor.
        /// </summary>
        CommonVendorCategoryMaster _Common => new CommonVendorCategoryMaster(strConnectionString);

        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Procurement.VendorCategoryMaster, PermissionType.Create);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }



        }

        /// <summary>
        /// Pre-fills the Code field from the query string so the form can open with a code already
        /// entered.
        /// </summary>
        public void OnGet(string Code)
        {
            this.Code = Code;
        }



        /// <summary>
        /// Validation runs before the try, so a missing Code or Title redisplays the form with a
        /// message and never reaches the database.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required Fields";
                return Page();
            }

            try
            {


                if (ModelState.IsValid)
                {
                    // Id is not set, so the helper's Id == 0 check decides that this is an insert.
                    Vendor VendorCategory = new Vendor();
                    VendorCategory.Code = Code;
                    VendorCategory.Title = Title;


                    Dictionary<string, string> dict = await _Common.InsertVendroCategoryMaster(VendorCategory);
                    if (dict["Id"] == "1")
                    {
                        TempData["Message"] = dict["TempData"];
                        // On success the message goes into TempData and the browser is redirected
                        // to a fresh Create page, carrying hdnNavId so navigation state survives
                        // the redirect.
                        return RedirectToPage("./Create", new { hdnNavId });
                    }
                    else if (dict["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = dict["TempData"];
                    }
                    else
                    {
                        TempData["ErrorMessage"] = dict["TempData"];
                    }
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Failures and exceptions fall through to here, redisplaying the posted form with any
            // error set above.
            return Page();


        }

        /// <summary>
        /// Called by the page as a GET handler to test whether a code already exists. It returns an
        /// empty JSON string when no match is found, when VendorCode is null, or on any error. On a
        /// match it returns the encoded id.
        /// </summary>
        public async Task<IActionResult> OnGetVendorCodeCheckinList(string VendorCode)
        {
            try
            {

                Vendor VendorCategory = new Vendor();
                VendorCategory.Id = 0;
                // The list is filtered by the page's Code and Title properties rather than by
                // VendorCode; [BindProperty] does not bind on GET by default, so these are
                // normally null and become empty strings.
                VendorCategory.Code = Code ?? "";
                VendorCategory.Title = Title ?? "";
                VendorCategory.IsWildCardSearch = true;
                _PrefixDataList = await _Common.GetVendorMasterList(VendorCategory);
                // Matching is done in memory and is exact against the trimmed, upper-cased
                // argument; for example, " ab1 " matches a row whose Code is "AB1" but not one
                // stored as "ab1".
                VendorCategory = _PrefixDataList.FirstOrDefault(e => e.Code == VendorCode.Trim().ToUpper());
                if (VendorCategory == null)
                {
                    return new JsonResult("");


                }
                else
                {
                    // The id is encoded with the same Encode helper that the Update page's OnGet
                    // reverses with Decode.
                    return new JsonResult(LordeFen.Core.Common.Common.Encode(VendorCategory.Id.ToString()));

                }
            }
            catch
            {
                return new JsonResult("");
            }

        }

    }
}
