/*
 * Handles the create form for affiliated service records. The constructor reads the navigation id
 * from the query string, sets the screen title and resolves the create permission. OnPost then
 * turns the bound form fields into a ConnectTypeMaster and passes it to
 * ConnectTypeMasterDB.InsertAffiliatedServiceMaster for the signed-in user's organisation. The
 * status code returned by that call decides the outcome: success writes an audit entry and
 * redirects to a fresh Create page, while duplicate or failure codes put a message in TempData and
 * re-render the page.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Quartz.Impl;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.Data.SqlClient;
using static LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId;

namespace LordeFen.Web.Pages.Pages.Support.Other.AffiliatedServiceMaster
{
    public class CreateModel : MasterPageModel
    {
        public string ScreenName { get; set; }

        #region Constructors And Page Level Variable 

        /// <summary>
        /// Any exception here is only logged. Because the steps run in order, a failure in an
        /// earlier step skips the later ones; skipping GetPermission leaves AllowCreate false, so
        /// OnPost refuses to create.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                // A missing hdnNavId casts to a null string, which Convert.ToInt32 turns into 0. A
                // non-numeric value throws FormatException and goes to the catch below.
                hdnNavId = Convert.ToInt32(((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]));
                ScreenName = SetScreenTitle(SupportScreenId.Other.AffiliatedServiceMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Connection options come from getconnectionstring(configuration), not from the injected
        /// options, and every data object on this page is built from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public Nullable<int> hdnNavId { get; set; }
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public int OrgId { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public List<ConnectTypeMaster> AffiliatedServiceList { get; set; }
        [BindProperty]
        public string Message { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        /// <summary>
        /// A new ConnectTypeMasterDB is built on each access, so the insert in OnPost gets its own
        /// instance.
        /// </summary>
        public ConnectTypeMasterDB ConnectTypeObject
        {
            get { return new ConnectTypeMasterDB(strConnectionString); }
        }
        private void GetPermission()
        {
            #region "Permission Block"
            // Only the create right is looked up on this page, so AllowEdit and AllowDelete keep
            // their default of false.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Other.AffiliatedServiceMaster, PermissionType.Create);
            #endregion
        }
        #endregion
        public void OnGet()
        {
        }

        public async Task<ActionResult> OnPost()
        {
            // AllowCreate was set in the constructor, which runs before model binding fills the
            // form properties.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return Page();
            }
            try
            {
                ConnectTypeMaster ConnectTypeInfo = new ConnectTypeMaster();
                // Null form fields become empty strings so the insert always receives text; for
                // example, a blank Remark box binds as null and is sent as "".
                if (Name == null)
                {
                    Name = "";
                }
                if (Code == null)
                {
                    Code = "";
                }
                if (Remark == null)
                {
                    Remark = "";
                }
                ConnectTypeInfo.Title = Name;
                ConnectTypeInfo.Code = Code;
                ConnectTypeInfo.Remark = Remark;
                ConnectTypeInfo.IsObsolete = IsObsolete;
                
                long errorCode;
                
                // The returned status is checked below: 1 means created, 3 means duplicate code, 4
                // means duplicate name, and any other value is reported as a generic failure.
                errorCode = await ConnectTypeObject.InsertAffiliatedServiceMaster(SecuritySession.UserProfile.OrgId, ConnectTypeInfo);
                if (errorCode == 1)
                {
                    // The audit entry is written only after a successful insert. If this call
                    // throws, the record already exists, but the user sees the generic error from
                    // the catch.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.AffiliatedServiceMaster, "Create", 0, "", 3, 2023, false, false, null);
                    TempData["Message"] = "Affiliated Service Master Successfully Created";
                    // Redirecting after success carries hdnNavId forward, and a browser refresh
                    // does not post the form again. The success message reaches the next request
                    // through TempData.
                    return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                }
                else if (errorCode == 3)
                {
                    TempData["ErrorMessage"] = "Service Code Already Exists";
                }
                else if (errorCode == 4)
                {
                    TempData["ErrorMessage"] = "Service Name Already Exists";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in Creation";
                }
                // Every non-negative code that reaches this point (3, 4 or another non-negative
                // failure) clears the text inputs before the page re-renders. A duplicate-code
                // error therefore shows an empty form, while a negative code keeps what the user
                // typed.
                if (errorCode >= 0)
                    ClearUI();
            }
            catch (Exception ex)
            {
                // An exception from the insert or the audit call is logged and shown as a generic
                // message, and the bound form values are left as they are.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        private void ClearUI()
        {
            Name = "";
            Code = "";
            Remark = "";
        }
    }
}
