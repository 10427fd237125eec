/*
 * Backs the page that adds a new prefix record. The constructor loads the screen title, the create
 * permission, the functionality dropdown and the navigation id. OnPost turns the bound form fields
 * into a PrefixMaster and checks the lengths. It also checks that no prefix of the same
 * functionality already starts on that date, then creates the record and writes an audit entry.
 * Two GET handlers answer the page's scripts with JSON: one gives the maximum number length for a
 * functionality, the other the id of a prefix with the same name. PrefixMasterDB,
 * PrefixMasterCommon and clConn are built fresh from the connection settings on every use.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Mvc;

using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Common.Master.PrefixMaster
{
    using Common = LordeFen.Core.Common;
    using PrefixMaster = LordeFen.Core.Application.MasterBE.PrefixMaster;

    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Connection settings taken from getconnectionstring rather than the injected options;
        /// _Common and clConnObj are built from this field, so the constructor assigns it before
        /// reading either of them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        /// <summary>
        /// Set once in the constructor from the create permission; stays false if the permission
        /// lookup throws.
        /// </summary>
        public bool AllowCreate { get; set; }

        [Required]
        [BindProperty]
        public string PrefixName { get; set; }

        [Required]
        [BindProperty]
        public int PrefixFunctionalityId { get; set; }

        [Required]
        [BindProperty]
        public List<SelectListItem> ddlPrefixFunctionality { get; set; }

        /// <summary>
        /// Kept as a string and parsed with int.Parse in OnPost; non-numeric text throws there,
        /// ends in the catch, and the form is shown again.
        /// </summary>
        [Required]
        [BindProperty]
        public string PrefixSepcifiedLength { get; set; }

        /// <summary>
        /// Not required; OnGetPrifixMaxLength also writes this property and returns its value as
        /// JSON, and OnPost reads it through CheckNullInt before comparing lengths.
        /// </summary>
        [BindProperty]
        public string MaxPrefixLength { get; set; }

        /// <summary>
        /// Nullable so a new form starts empty (the constructor sets it to null); Required rejects
        /// a post without a date, and the display format shows day/month/year.
        /// </summary>
        [Required]
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? PrefixEffectiveDate { get; set; }

        [Required]
        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public List<PrefixMaster> _PrefixDataList { get; set; }

        /// <summary>
        /// Read from the hdnNavId query value in the constructor and passed on every redirect so
        /// the target page receives the same value.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Each read builds a new clConn from the stored settings, so no connection object is
        /// shared between calls.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                clConn clConnObj = new clConn(strConnectionString);
                return clConnObj;
            }
        }

        public PrefixMasterCommon _Common
        {
            get
            {
                return new PrefixMasterCommon(strConnectionString);
            }
        }

        /// <summary>
        /// If any step throws, it is logged and the model is still built; the steps after it do not
        /// run and their properties keep their defaults.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                this.ScreenName = this.SetScreenTitle(CommonScreenId.Master.PrefixMaster, strConnectionString);
                GetPermission();
                ddlPrefixFunctionality = _Common.BindDropDownList();
                PrefixEffectiveDate = null;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.PrefixMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public void OnGet()
        {
        }

        public async Task<IActionResult> OnPost()
        {
            // The dropdown options are rebuilt before each Page() redisplay so the rendered select
            // has its items; the message reaches the view through TempData.
            if (!ModelState.IsValid)

            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";

                this.ddlPrefixFunctionality = _Common.BindDropDownList();
                return Page();
            }
            try
            {
                int IsUpdate = 0;
                PrefixMaster PrefixMasterInfo = new PrefixMaster();
                if (ModelState.IsValid)
                {
                    // OrgId goes through short.Parse, so an org id outside the 16-bit range throws
                    // and ends in the catch below.
                    PrefixMasterInfo.OrgId = (int)(short.Parse(SecuritySession.UserProfile.OrgId.ToString()));

                    PrefixMasterInfo.Prefix = PrefixName;
                    PrefixMasterInfo.PrefixFunctionalityId = PrefixFunctionalityId;
                    PrefixMasterInfo.SpecifiedPrefixLength = int.Parse(PrefixSepcifiedLength);
                    PrefixMasterInfo.EffectiveDate = Convert.ToDateTime(PrefixEffectiveDate);
                    PrefixMasterInfo.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    PrefixMasterInfo.CreatedBy = (SecuritySession.UserProfile.UserId);
                    PrefixMasterInfo.UpdatedBy = (SecuritySession.UserProfile.UserId);
                    PrefixMasterInfo.MaxPrefixLength = LordeFen.Core.Common.Common.CheckNullInt(MaxPrefixLength);
                    PrefixMasterInfo.IsObsolete = IsObsolete;
                    // Example: a functionality with maximum length 6 and a specified length of 8
                    // is rejected with a message naming 6; equal values pass.
                    if (PrefixMasterInfo.MaxPrefixLength < PrefixMasterInfo.SpecifiedPrefixLength)
                    {
                        TempData["ErrorMessage"] = "Prefix Max Length Should be Less then or Equal to " + PrefixMasterInfo.MaxPrefixLength;

                        this.ddlPrefixFunctionality = _Common.BindDropDownList();
                        return Page();
                    }
                    bool bIsSuccess = false;
                    PrefixMasterDB MasterServiceClient = new PrefixMasterDB(strConnectionString);
                    // PrefixMasterInfo.Id is not assigned in this method, so it stays 0 and the
                    // create path runs: the date check first, then CreatePrefix.
                    if (PrefixMasterInfo.Id == 0)
                    {
                        bool IsSuccess = false;

                        // ISvalidPrefixDate returns false only when a prefix of the same
                        // functionality already has the same calendar day as its effective date.
                        IsSuccess = await _Common.ISvalidPrefixDate(PrefixMasterInfo);

                        if (IsSuccess == false)
                        {
                            TempData["ErrorMessage"] = "Prefix for the selected Effective Date Already Exists";

                            this.ddlPrefixFunctionality = _Common.BindDropDownList();
                            return Page();
                        }
                        bIsSuccess = await MasterServiceClient.CreatePrefix(PrefixMasterInfo);
                    }

                    if (bIsSuccess)
                    {
                        // The audit entry is written only after a successful create, with the
                        // action "Create" and the entered prefix name.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.PrefixMaster, "Create", 0, "Prifix-" + PrefixName);

                        if (IsUpdate == 0)
                        {
                            TempData["Message"] = "Created SuccessFully";
                            // Redirecting after success shows the TempData message on a fresh
                            // Create page, and a browser refresh does not post the form again.
                            return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                            return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                        }
                    }
                    else
                    {
                        if (IsUpdate == 0)
                        {
                            TempData["ErrorMessage"] = "Error On Creation";
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error On Updation";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; execution falls through and redisplays the form with
                // whatever message was set before the throw.
                Serilog.Log.Error(ex, ex.Message);
            }

            this.ddlPrefixFunctionality = _Common.BindDropDownList();
            return Page();
        }

        /// <summary>
        /// GET handler for the page's scripts; returns the maximum length for the chosen
        /// functionality as JSON, or an empty string if the lookup failed.
        /// </summary>
        public async Task<JsonResult> OnGetPrifixMaxLength(int PrifixId)
        {
            MaxPrefixLength = await LoadMaxLengthByPrifixFunctionality(PrifixId);
            return new JsonResult(MaxPrefixLength);
        }

        /// <summary>
        /// Reads NumberMaxLength for one functionality id as a scalar string; any exception is
        /// swallowed and returns an empty string.
        /// </summary>
        public async Task<string> LoadMaxLengthByPrifixFunctionality(int PrifixId)
        {
            try
            {
                bool rIsObsolete = false;

                string strQuery = "select NumberMaxLength from sCommon.tPrefixFunctionality  where Id=@rId";
                string MaxLength = await clConnObj.ExecuteSQLScalarAsync(strQuery, System.Data.CommandType.Text,
                           clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, PrifixId.ToString()),
                           clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, rIsObsolete.ToString()),
                           clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                return MaxLength;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Reports whether a prefix name is already taken. It loads the org and store's prefixes
        /// with no name filter and functionality 0. Names are compared case-insensitively after
        /// trimming the input but not the stored name, so input " abc " matches stored "ABC".
        /// Returns the matching record's id, or the string "0" when there is no match or anything
        /// throws, a null name included.
        /// </summary>
        public async Task<IActionResult> OnGetPrifixNameCheckinList(string PrefixName)
        {
            try
            {
                PrefixMasterDB PrefixServiceClient = new PrefixMasterDB(strConnectionString);
                PrefixMaster _PrefixMaster = new PrefixMaster();
                _PrefixMaster.OrgId = (int)(short.Parse(SecuritySession.UserProfile.OrgId.ToString()));

                _PrefixDataList = await PrefixServiceClient.GetAvailablePrefix(0, "", _PrefixMaster.PrefixFunctionalityId, true, _PrefixMaster.OrgId, SecuritySession.UserProfile.StoreLocationId);
                _PrefixMaster = _PrefixDataList.FirstOrDefault(e => e.Prefix.ToUpper() == PrefixName.Trim().ToUpper());
                if (_PrefixMaster == null)
                {
                    return new JsonResult("0");
                }
                else
                {
                    return new JsonResult(_PrefixMaster.Id);
                }
            }
            catch
            {
                return new JsonResult("0");
            }
        }
    }
}
