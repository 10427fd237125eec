/*
 * Code-behind for the company master list and edit Razor Pages. IndexModel builds a search filter
 * from the code and name fields, scoped to the session's OrgId for every user except UserId 1, and
 * loads the matching rows through CompanyMasterDB.GetCompanyInfo. UpdateModel loads one company by
 * id into its bound properties on GET. On POST it copies those properties back into a
 * CompanyInfoDetail, saves it through two insert/update calls, writes an audit entry and evicts a
 * cached dropdown key. Both models build their connection settings from configuration in the
 * constructor and read hdnNavId from the query string there. UpdateModel fills its two alignment
 * dropdowns through CommonCompanyMaster.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.CompanyMaster
{
    /// <summary>
    /// Holds the connection options for the alignment dropdown query that UpdateModel uses.
    /// </summary>
    public class CommonCompanyMaster
    {
        public readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public CommonCompanyMaster(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read creates a new clConn, so BindDropDownList creates one instance for the query
        /// call and another for building the parameter.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj => new LordeFen.Core.Common.clConn(strConnectionString);

        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> BindDropDownList()
        {
            // The SQL text is looked up by the module file name plus this method's name, so
            // renaming BindDropDownList or moving it to another module changes the key that
            // GetSQLString receives.
            var sql = LordeFen.Infrastructure.Helper.GenericSqlHelper.GetSQLString(MethodBase.GetCurrentMethod().Module.Name, MethodBase.GetCurrentMethod().Name);
            // @rIsObsolete is typed as Bit but passed as the string form of false.
            var bindDropDownList = clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(sql, CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()) });
            // Reading .Result blocks the calling thread until the query task finishes; callers,
            // including UpdateModel's constructor, run synchronously.
            return bindDropDownList.Result.ToList();
        }
    }
}
namespace LordeFen.Web.Pages.Pages.Common.Master.CompanyMaster
{
    /// <summary>
    /// Company list page; both handlers run the same filtered query and render the grid from
    /// companyInfoDetailsList.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public string Message { get; private set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string ErrorMessage { get; private set; }
        [BindProperty]
        public int CompanyId { get; set; }

        [BindProperty]
        public string SearchCode { get; set; }

        [BindProperty]
        public string SearchName { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Name { get; set; }
     
        [BindProperty]
        public List<LordeFen.Core.Application.MasterBE.CompanyInfoDetail> companyInfoDetailsList { get; set; }
                        
        /// <summary>
        /// Each access builds a new CompanyMasterDB from the connection settings that are current
        /// at that moment.
        /// </summary>
        public LordeFen.Infrastructure.Application.MasterBL.CompanyMasterDB _commonCompanyMaster => new LordeFen.Infrastructure.Application.MasterBL.CompanyMasterDB(strConnectionString);

        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {

            // The injected options go to the base class, but this class's own queries use the
            // settings rebuilt from configuration.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master_Company_List, strConnectionString);
            // Query["hdnNavId"] converts through its string form, so a missing key yields 0 rather
            // than null, and a non-numeric value throws FormatException while the page model is
            // being constructed.
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            // Permissions are resolved once, at construction, before any handler runs.
            GetPermission();
        }

        private void GetPermission()
        {
            // Only Create is checked here, so AllowCreate is the only permission this page
            // exposes.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Company_List, PermissionType.Create);
        }
        /// <summary>
        /// BindProperty does not bind on GET unless SupportsGet is set, so SearchCode and
        /// SearchName are null here and only the OrgId scoping narrows the first load.
        /// </summary>
        public async Task<IActionResult> OnGet()
        {
            try
            {
                LordeFen.Core.Application.MasterBE.CompanyInfoDetail companyInfoDetail = new LordeFen.Core.Application.MasterBE.CompanyInfoDetail();
                companyInfoDetail.Code = SearchCode;
                companyInfoDetail.Name = SearchName;
                // UserId 1 leaves OrgId at its default; every other user is limited to the OrgId
                // from their session profile.
                if (SecuritySession.UserProfile.UserId != 1)
                {
                    companyInfoDetail.OrgId = SecuritySession.UserProfile.OrgId;
                }
                var IsObsoleteCondition = true;
                companyInfoDetailsList = await _commonCompanyMaster.GetCompanyInfo(companyInfoDetail, IsObsoleteCondition);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();

        }
        /// <summary>
        /// On POST the search fields are bound from the form, so the same query is filtered by the
        /// entered code and name.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                LordeFen.Core.Application.MasterBE.CompanyInfoDetail companyInfoDetail = new LordeFen.Core.Application.MasterBE.CompanyInfoDetail();
                companyInfoDetail.Code = SearchCode;
                companyInfoDetail.Name = SearchName;
                if (SecuritySession.UserProfile.UserId != 1)
                {
                    companyInfoDetail.OrgId = SecuritySession.UserProfile.OrgId;
                }
                var IsObsoleteCondition = true;
                companyInfoDetailsList = await _commonCompanyMaster.GetCompanyInfo(companyInfoDetail, IsObsoleteCondition);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
    }
}
namespace LordeFen.Web.Pages.Pages.Common.Master.CompanyMaster
{
    /// <summary>
    /// Edit page for one company: GET fills the form from the stored row, POST writes it back.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {

        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public string Message { get; private set; }
        [BindProperty]
        public string ErrorMessage { get; private set; }
        [BindProperty]
        public int CompanyId { get; set; }

        [BindProperty]
        public string SearchCode { get; set; }

        [BindProperty]
        public string SearchName { get; set; }

        [Required]
        [BindProperty]
        public string Code { get; set; }
        [Required]
        [BindProperty]
        public string Name { get; set; }

        /// <summary>
        /// CompanyNo holds the id received on GET and is sent back as OrgId on POST.
        /// </summary>
        [Required]
        [BindProperty]
        public int CompanyNo { get; set; }
        [BindProperty]
        public string ParentCompanyName { get; set; }
        [BindProperty]
        public string StreetOne { get; set; }

        [BindProperty]
        public string StreetThree { get; set; }

        [BindProperty]
        public string StreetTwo { get; set; }

        [BindProperty]
        public string StreetFour { get; set; }

        [BindProperty]
        public string CityName { get; set; }

        [BindProperty]
        public string CountryName { get; set; }

        [BindProperty]
        public string StateName { get; set; }

        [BindProperty]
        public string ZipCode { get; set; }

        [BindProperty]
        public string HomePage { get; set; }

        [BindProperty]
        public string PhoneNo { get; set; }

        [BindProperty]
        public string FaxNo { get; set; }

        [BindProperty]
        public string SmallAddress1 { get; set; }

        [BindProperty]
        public string SmallAddress2 { get; set; }

        [BindProperty]
        public int CompanyNameAlignment { get; set; }

        [BindProperty]
        public int CompanyAddressAlignment { get; set; }

        [BindProperty]
        public bool ShowCompanyName { get; set; }

        [BindProperty]
        public bool ShowCompanyAddress { get; set; }

        [BindProperty]
        public string RegistrationNumber { get; set; }
        [BindProperty]
        public string LicenceNumber { get; set; }
        [BindProperty]
        public string EsicNumber { get; set; }
        [BindProperty]
        public string EsicAddress1 { get; set; }
        [BindProperty]
        public string EsicAddress2 { get; set; }
        [BindProperty]
        public string NatureOfIndustry { get; set; }
        [BindProperty]
        public string ByProduct { get; set; }
        [BindProperty]
        public string DangerousOperation { get; set; }
        [BindProperty]
        public string NatureOfTest { get; set; }
        [BindProperty]
        public string RawMaterialUsed { get; set; }
        [BindProperty]
        public string HazardousProcess { get; set; }
        [BindProperty]
        public string Cmo { get; set; }
        [BindProperty]
        public string NicNumber { get; set; }


        /// <summary>
        /// Holds the rows returned by the GET lookup; the form fields are copied out of it.
        /// </summary>
        [BindProperty]
        public List<LordeFen.Core.Application.MasterBE.CompanyInfoDetail> companyInfoDetailsList { get; set; }

        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> AlignmentListName { get; set; }

        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> AlignmentListAddress { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        public LordeFen.Core.Common.clConn clConnObj => new LordeFen.Core.Common.clConn(strConnectionString);
        public LordeFen.Infrastructure.Application.MasterBL.CompanyMasterDB _commonCompanyMaster => new LordeFen.Infrastructure.Application.MasterBL.CompanyMasterDB(strConnectionString);
       
        /// <summary>
        /// Each access creates a new helper, so each BindDropDownList call below runs its own
        /// query.
        /// </summary>
        public CommonCompanyMaster _Common => new CommonCompanyMaster(strConnectionString);

        /// <summary>
        /// Construction runs the dropdown query twice, and the handlers run it twice more after
        /// their work.
        /// </summary>
        public UpdateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master_Company_List, strConnectionString);
            GetPermissions();
            // The name and address dropdowns get separate lists because each call returns its own
            // instance, even though both use the same query.
            AlignmentListName = _Common.BindDropDownList();
            AlignmentListAddress = _Common.BindDropDownList();

            // Same conversion as the list page: a missing hdnNavId becomes 0.
            this.hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        }

        /// <summary>
        /// Only Update is evaluated, so AllowCreate and AllowDelete keep their default of false.
        /// </summary>
        private void GetPermissions()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Company_List, PermissionType.Update);
        }
        /// <summary>
        /// id comes from the route or query string. It is passed as the record Id filter and also
        /// kept in CompanyId, which later posts back as the record to update.
        /// </summary>
        public async Task<IActionResult> OnGet(int id)
        {
            try
            {
                LordeFen.Core.Application.MasterBE.CompanyInfoDetail companyInfoDetail = new LordeFen.Core.Application.MasterBE.CompanyInfoDetail();
                companyInfoDetail.Id = id;
                if (SecuritySession.UserProfile.UserId != 1)
                {
                    companyInfoDetail.OrgId = SecuritySession.UserProfile.OrgId;
                }
                this.CompanyId = id;
                companyInfoDetailsList = await _commonCompanyMaster.GetCompanyInfo(companyInfoDetail, IsObsoleteCondition: true);
                foreach (var i in companyInfoDetailsList)
                {
                    // CompanyNo is 0 on GET because it is not bound. With id 7 and two rows, the
                    // first pass skips this branch and sets CompanyNo to 7, and the second pass
                    // sets CompanyId to 7. CompanyId therefore ends as id either way.
                    if (CompanyNo > 0)
                    {
                        this.CompanyId = CompanyNo;
                    }
                    // With several rows, each pass overwrites the form fields, so the last row's
                    // values are the ones shown.
                    Code = i.Code;
                    Name = i.Name;
                    CompanyNo = id;
                    ParentCompanyName = i.ParentCompanyName;
                    StreetOne = i.StreetOne;
                    StreetTwo = i.StreetTwo;
                    StreetThree = i.StreetThree;
                    StreetFour = i.StreetFour;
                    CityName = i.CityName;
                    StateName = i.StateName;
                    CountryName = i.CountryName;
                    ZipCode = i.ZipCode;
                    HomePage = i.HomePage;
                    PhoneNo = i.PhoneNo;
                    FaxNo = i.FaxNo;
                    SmallAddress1 = i.SmallAddress1;
                    SmallAddress2 = i.SmallAddress2;
                    ShowCompanyAddress = i.IsShowCompanyAddress;
                    ShowCompanyName = i.IsShowCompanyName;
                    CompanyNameAlignment = i.CompanyNameAlignment;
                    CompanyAddressAlignment = i.CompanyAddressAlignment;
                    RegistrationNumber = i.RegistrationNumber;
                    LicenceNumber = i.LicenceNumber;
                    EsicNumber = i.EsicNumber;
                    EsicAddress1 = i.EsicAddress1;
                    EsicAddress2 = i.EsicAddress2;
                    NatureOfIndustry = i.NatureOfIndustry;
                    ByProduct = i.ByProduct;
                    DangerousOperation = i.DangerousOperation;
                    NatureOfTest = i.NatureOfTest;
                    // The entity spells this member RowMaterialUsed; the page property is
                    // RawMaterialUsed.
                    RawMaterialUsed = i.RowMaterialUsed;
                    HazardousProcess = i.HazardousProcess;
                    Cmo = i.Cmo;
                    NicNumber = i.NicNumber;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The dropdowns are rebuilt after the try block, so they are filled even when the load
            // failed.
            AlignmentListName = _Common.BindDropDownList();
            AlignmentListAddress = _Common.BindDropDownList();
            return Page();
        }
        /// <summary>
        /// A Task-returning handler with no result makes Razor Pages render this page, so Message
        /// and ErrorMessage are shown on the same form.
        /// </summary>
        public async Task OnPost()
        {
            // AllowEdit was set in the constructor. Returning here skips the save and the dropdown
            // rebuild below, leaving the lists the constructor loaded.
            if (!AllowEdit)
            {
                ErrorMessage = "You do not have permission to update";
                return;
            }
            try
            {
                var cache = new LazyCache.CachingService();
                LordeFen.Core.Application.MasterBE.CompanyInfoDetail commonMaster = new LordeFen.Core.Application.MasterBE.CompanyInfoDetail();
                // CompanyId is posted back from the form and identifies the row to update. It is
                // also copied to HiddenFieldId.
                commonMaster.Id = this.CompanyId;
                commonMaster.Code = Code;
                commonMaster.HiddenFieldId = this.CompanyId;
                commonMaster.Name = Name;
                // CompanyNo is stored as OrgId, so the value loaded on GET, the route id, is what
                // is saved here.
                commonMaster.OrgId = Convert.ToInt32(CompanyNo);
                commonMaster.ParentCompanyName = ParentCompanyName;
                commonMaster.StreetOne = StreetOne;
                commonMaster.StreetTwo = StreetTwo;
                commonMaster.StreetThree = StreetThree;
                commonMaster.StreetFour = StreetFour;
                commonMaster.CityName = CityName;
                commonMaster.StateName = StateName;
                commonMaster.CountryName = CountryName;
                commonMaster.ZipCode = ZipCode;
                commonMaster.HomePage = HomePage;
                commonMaster.PhoneNo = PhoneNo;
                commonMaster.FaxNo = FaxNo;
                commonMaster.SmallAddress1 = SmallAddress1;
                commonMaster.SmallAddress2 = SmallAddress2;
                commonMaster.IsShowCompanyAddress = this.ShowCompanyAddress;
                commonMaster.IsShowCompanyName = this.ShowCompanyName;
                commonMaster.CompanyAddressAlignment = CompanyAddressAlignment;
                commonMaster.CompanyNameAlignment = CompanyNameAlignment;
                commonMaster.RegistrationNumber = RegistrationNumber;
                commonMaster.LicenceNumber = LicenceNumber;
                commonMaster.EsicNumber = EsicNumber;
                commonMaster.EsicAddress1 = EsicAddress1;
                commonMaster.EsicAddress2 = EsicAddress2;
                commonMaster.NatureOfIndustry = NatureOfIndustry;
                commonMaster.ByProduct = ByProduct;
                commonMaster.DangerousOperation = DangerousOperation;
                commonMaster.NatureOfTest = NatureOfTest;
                commonMaster.RowMaterialUsed = RawMaterialUsed;
                commonMaster.HazardousProcess = HazardousProcess;
                commonMaster.Cmo = Cmo;
                commonMaster.NicNumber = NicNumber;
                // Both save calls run in sequence; only the first call's return value decides
                // whether the update counts as successful.
                var Result = await _commonCompanyMaster.InsertUpdateCompanyInfo(commonMaster);
                var UpdateResult = await _commonCompanyMaster.InsertUpdateCompanyInfoDetail(commonMaster);
                if (Result > 0)
                {
                    // Records the update against the session's org, user and session, with "Name-"
                    // followed by the posted name as detail; for example, Name "X" gives "Name-X".
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                           LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, 5001, "Update", RecordSourceId: 0, RecordDetail: "Name-" + this.Name, OSType: 3, SourceTypeId: 2023, _IsEnable: false, isMobile: false, ScreenDetails: null);

                    // The evicted key is OrgId, LocationId and a fixed suffix joined with
                    // underscores; for example, OrgId 3 and LocationId 5 give
                    // "3_5_LoadDropDownsEmployeeCompanyMaster". A stale employee company dropdown
                    // is then reloaded on its next read.
                    cache.Remove(SecuritySession.UserProfile.OrgId + "_" + SecuritySession.UserProfile.LocationId + "_LoadDropDownsEmployeeCompanyMaster");
                    // When Result is positive but Id is 0, no message is set and the alignment
                    // values are not reassigned.
                    if (commonMaster.Id > 0)
                    {
                        Message = "Updated SuccessFully";
                        CompanyAddressAlignment = commonMaster.CompanyAddressAlignment;
                        CompanyNameAlignment = commonMaster.CompanyNameAlignment;
                    }
                }
                else
                {
                    // Reached when the first save returns zero or a negative count.
                    ErrorMessage = "Error On Updation";
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            // The alignment lists are requeried here because the posted form supplies only the
            // selected values, not the option lists.
            AlignmentListName = _Common.BindDropDownList();
            AlignmentListAddress = _Common.BindDropDownList();

           
        }
    }
}
