/*
 * Backs an employee search page: it filters employees by code, name, surname and a set of
 * organisation ids, and returns the matches either in the rendered page or as paged JSON for a
 * data table. The constructor runs on every request. It resolves the connection string, sets the
 * screen title and the create permission, and fills the fixed option lists. GET and POST then fill
 * the business, vertical, company group and company cascade from the bound ids. POST also runs the
 * search into _ListEmployeeSearch. The JSON handlers serve cascade options and data-table pages.
 * All of them build the same filter entity from the bound properties.
 */
using System.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeSearchAll
{

    public class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Holds the value from getconnectionstring(configuration), not the injected options, which
        /// go only to the base class. The three helper properties below and the title lookup read
        /// it, so it must be set first in the constructor.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Code, Name and Surname go into each search, with null replaced by an empty string.
        /// </summary>
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Name { get; set; }
        [BindProperty]
        public string Surname { get; set; }
        [BindProperty]
        public string Contractor { get; set; }
        /// <summary>
        /// The id filters default to 0 when not posted. Both search builders turn any value of zero
        /// or less into 0.
        /// </summary>
        [BindProperty]
        public int ContractorId { get; set; }
        [BindProperty]
        public int EmployeeId { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }
        [BindProperty]
        public int StatusId { get; set; }
        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public int TargetGroupId { get; set; }
        [BindProperty]
        public int LegalEntityId { get; set; }
        [BindProperty]
        public int CompanyGroupId { get; set; }
        [BindProperty]
        public int VerticalId { get; set; }
        [BindProperty]
        public int BusinessId { get; set; }
        [BindProperty]
        public int LocationId { get; set; }
        /// <summary>
        /// Each list is rebuilt during the request by BindDropDownList or the cascade handlers.
        /// None of them relies on posted option values.
        /// </summary>
        [BindProperty]
        public List<SelectListItem>? ddlEmployee { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlCompany { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlStatus { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlDepartment { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlTargetGroup { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlLegalEntity { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlCompanyGroup { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlVertical { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlBusiness { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlLocation { get; set; }
        /// <summary>
        /// Search rows for the rendered page. The list stays null when the search fails or returns
        /// null.
        /// </summary>
        public List<EmployeeSearchResultData>? _ListEmployeeSearch { get; set; }

        /// <summary>
        /// Each access creates a new instance from strConnectionString, so the ExecuteSQLAsync and
        /// GetSqlParam calls in one statement act on separate objects.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);
        public EmployeeDetailsDB EmployeeDetailsDBObj => new EmployeeDetailsDB(strConnectionString);
        public EmployeeSearchAllCommon _Common => new EmployeeSearchAllCommon(strConnectionString);



        /// <summary>
        /// The order matters: the connection string must exist before SetScreenTitle and
        /// BindDropDownList use it. An exception is logged and swallowed, so the remaining steps
        /// are skipped and their properties keep their defaults.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = (SetScreenTitle(HRScreenId.EmployeeManagement.EmployeeSearchAll, strConnectionString));
                GetPermission();
                BindDropDownList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Fills eight lists without a parent id. Vertical and company group are absent here
        /// because they depend on a selected parent. ddlCompany set here is replaced later by
        /// OnGetCompanyGroup.
        /// </summary>
        public void BindDropDownList()
        {
            ddlEmployee = _Common.BindEmployeeTypeDropDownList();
            ddlCompany = _Common.BindCompanyDropDownList();
            ddlDepartment = _Common.BindDepartmentDropDownList();
            ddlLegalEntity = _Common.BindLegalEntityDropDownList();
            ddlStatus = _Common.BindStatusDropDownList();
            ddlTargetGroup = _Common.BindTargetGroupDropDownList();
            ddlLocation = _Common.BindLocationDropDownList();
            ddlBusiness = _Common.BindBusinessDropDownList();
        }

        /// <summary>
        /// Returns the vertical options for a business id as JSON. It also stores them in
        /// ddlVertical, so OnGet and OnPost can call it to prepare the rendered page.
        /// </summary>
        public async Task<JsonResult> OnGetBusiness(int BusinessId)
        {
            ddlVertical = await _Common.BindVerticalDropDownList(BusinessId);
            return new JsonResult(ddlVertical);
        }

        public async Task<JsonResult> OnGetVertical(int VerticalId)
        {
            // Second link of the cascade: company groups for the chosen vertical.
            ddlCompanyGroup = await _Common.BindCompanyGroupDropDownList(VerticalId);
            return new JsonResult(ddlCompanyGroup);
        }

        public async Task<JsonResult> OnGetCompanyGroup(int CompanyGroupId)
        {
            // Replaces the unfiltered company list from BindDropDownList with the companies of the
            // given group.
            ddlCompany = await _Common.BindCompanyDropDownList(CompanyGroupId);
            return new JsonResult(ddlCompany);
        }

        /// <summary>
        /// Sets only AllowCreate from the task permission check. If the check throws, the error is
        /// logged and AllowCreate stays false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeSearchAll, PermissionType.Create);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// [BindProperty] without SupportsGet does not bind on GET, so each cascade call here
        /// receives the default 0.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await OnGetBusiness(BusinessId);
                await OnGetVertical(VerticalId);
                await OnGetCompanyGroup(CompanyGroupId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// POST binds the filter fields first. The cascade reruns with the posted ids so the
        /// dependent lists match the user's choices on the re-rendered page, and then the search
        /// runs. Any error is logged and the page is still returned.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                BindDropDownList();
                await OnGetBusiness(BusinessId);
                await OnGetVertical(VerticalId);
                await OnGetCompanyGroup(CompanyGroupId);
                await GetEmployeeSearchData();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// Reads the JSON body through a dynamic JObject. Parsing happens before the try block, so
        /// a body that is not a JSON object throws out of the handler instead of returning the
        /// empty result.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] object Obj)
        {
            dynamic objRequest = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                // Only a positive Business value queries companies. Anything else answers with an
                // empty JSON string.
                if (objRequest.Business > 0)
                {
                    // Both parameters are passed as strings: false.ToString() yields "False", and
                    // the business id is sent as @rSectorId.
                    var x = await clConnObj.ExecuteSQLAsync<SelectListItem>("Select_Company", CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, objRequest.Business.ToString()));
                    return new JsonResult(x);
                }
                else
                {
                    // An empty string is returned in place of a list, so the client gets a string
                    // rather than an array.
                    return new JsonResult("");
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] object Obj)
        {
            dynamic objRequest = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                if (objRequest.Vertical > 0)
                {
                    var x = await clConnObj.ExecuteSQLAsync<SelectListItem>("Select_CompanyGroup", CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, objRequest.Vertical.ToString()));
                    return new JsonResult(x);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] object Obj)
        {
            dynamic objRequest = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            try
            {
                if (objRequest.CompanyGroup > 0)
                {
                    var x = await clConnObj.ExecuteSQLAsync<SelectListItem>("Select_Company", CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, objRequest.CompanyGroup.ToString()));
                    return new JsonResult(x);
                }
                else
                {
                    return new JsonResult("");
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Builds the filter entity from the session and the bound fields, then loads the full
        /// result into _ListEmployeeSearch for the rendered table.
        /// </summary>
        private async Task GetEmployeeSearchData()
        {
            try
            {
                EmployeeSearchResultData objEmployeeMasterEntity = new EmployeeSearchResultData();
                // Org id always comes from the signed-in user's session profile, not from the
                // form.
                objEmployeeMasterEntity.OrgId = SecuritySession.UserProfile.OrgId;
                objEmployeeMasterEntity.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                objEmployeeMasterEntity.Code = Code ?? "";
                objEmployeeMasterEntity.Name = Name ?? "";
                objEmployeeMasterEntity.SurName = Surname ?? "";
                // Each id filter copies positive values and uses 0 otherwise. For example,
                // ContractorId -3 is sent as 0.
                if (ContractorId > 0)
                {
                    objEmployeeMasterEntity.ContractorId = ContractorId;
                }
                else
                {
                    objEmployeeMasterEntity.ContractorId = 0;
                }

                // The bound EmployeeId is the employee type selection and fills EmployeeTypeId.
                if (EmployeeId > 0)
                {
                    objEmployeeMasterEntity.EmployeeTypeId = EmployeeId;
                }
                else
                {
                    objEmployeeMasterEntity.EmployeeTypeId = 0;
                }

                if (CompanyId > 0)
                {
                    objEmployeeMasterEntity.CompanyId = CompanyId;
                }
                else
                {
                    objEmployeeMasterEntity.CompanyId = 0;
                }

                if (LegalEntityId > 0)
                {
                    objEmployeeMasterEntity.LegalEntityId = LegalEntityId;
                }
                else
                {
                    objEmployeeMasterEntity.LegalEntityId = 0;
                }

                if (StatusId > 0)
                {
                    objEmployeeMasterEntity.StatusId = StatusId;
                }
                else
                {
                    objEmployeeMasterEntity.StatusId = 0;
                }

                if (DepartmentId > 0)
                {
                    objEmployeeMasterEntity.DepartmentId = DepartmentId;
                }
                else
                {
                    objEmployeeMasterEntity.DepartmentId = 0;
                }

                // This overwrites the session location set above. With a session location of 5 and
                // LocationId 0, the search is sent with EmployeeLocationId 0.
                if (LocationId > 0)
                {
                    objEmployeeMasterEntity.EmployeeLocationId = LocationId;
                }
                else
                {
                    objEmployeeMasterEntity.EmployeeLocationId = 0;
                }

                if (TargetGroupId > 0)
                {
                    objEmployeeMasterEntity.TargetGroupId = TargetGroupId;
                }
                else
                {
                    objEmployeeMasterEntity.TargetGroupId = 0;
                }


                if (CompanyGroupId > 0)
                {
                    objEmployeeMasterEntity.companygroupid = CompanyGroupId;
                }
                else
                {
                    objEmployeeMasterEntity.companygroupid = 0;
                }

                if (VerticalId > 0)
                {
                    objEmployeeMasterEntity.verticalid = VerticalId;
                }
                else
                {
                    objEmployeeMasterEntity.verticalid = 0;
                }

                if (BusinessId > 0)
                {
                    objEmployeeMasterEntity.businessid = BusinessId;
                }
                else
                {
                    objEmployeeMasterEntity.businessid = 0;
                }

                // A null result leaves the previous list untouched. An exception sets a TempData
                // error message for the next request that reads it.
                var x = await EmployeeDetailsDBObj.GetEmployeeSearchResultDataListAll(objEmployeeMasterEntity);
                if (x != null)
                {
                    _ListEmployeeSearch = x;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Answers the data-table Ajax call. Paging, sorting and global search come from
        /// AjaxPostModel. The other filters come from the bound page properties, which override the
        /// same fields bound into objEmployeeMasterEntity.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlEmployeeSearchData(EmployeeSearchResultData objEmployeeMasterEntity, DataTableAjaxPostModel AjaxPostModel)
        {
            try
            {
                List<EmployeeSearchResultData>? x;
                //Employee List
                if (AjaxPostModel != null)
                {
                    // Only the first sort entry is used, and its column index selects the column
                    // name. An empty order list throws here and the catch returns an empty string.
                    string sortOrder = AjaxPostModel.order[0].dir;
                    string sortColumnName = AjaxPostModel.columns[AjaxPostModel.order[0].column].name;

                    if (sortOrder != null && sortColumnName != null)
                        objEmployeeMasterEntity.SortColumnName = Convert.ToString(sortColumnName);
                    // IsAscendingOrder is set only for "asc". For any other direction it keeps
                    // whatever value binding gave it.
                    if (sortOrder == "asc")
                        objEmployeeMasterEntity.IsAscendingOrder = true;
                    objEmployeeMasterEntity.PageSize = Convert.ToInt32(AjaxPostModel.length);

                    // Converts the data-table offset into a 1-based page number. For example,
                    // start 20 with length 10 gives (20 / 10) + 1 = 3.
                    if (AjaxPostModel.start == 0)
                        objEmployeeMasterEntity.PageNumber = 1;
                    else
                        objEmployeeMasterEntity.PageNumber = Convert.ToInt32((AjaxPostModel.start / AjaxPostModel.length) + 1);

                    objEmployeeMasterEntity.GlobalSearch = AjaxPostModel.search.value;
                }

                // Filter mapping mirrors GetEmployeeSearchData: session org and location first,
                // then the page properties, with non-positive ids sent as 0.
                objEmployeeMasterEntity.OrgId = SecuritySession.UserProfile.OrgId;
                objEmployeeMasterEntity.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                objEmployeeMasterEntity.Code = Code ?? "";
                objEmployeeMasterEntity.Name = Name ?? "";
                objEmployeeMasterEntity.SurName = Surname ?? "";
                if (ContractorId > 0)
                {
                    objEmployeeMasterEntity.ContractorId = ContractorId;
                }
                else
                {
                    objEmployeeMasterEntity.ContractorId = 0;
                }

                if (EmployeeId > 0)
                {
                    objEmployeeMasterEntity.EmployeeTypeId = EmployeeId;
                }
                else
                {
                    objEmployeeMasterEntity.EmployeeTypeId = 0;
                }

                if (CompanyId > 0)
                {
                    objEmployeeMasterEntity.CompanyId = CompanyId;
                }
                else
                {
                    objEmployeeMasterEntity.CompanyId = 0;
                }

                if (LegalEntityId > 0)
                {
                    objEmployeeMasterEntity.LegalEntityId = LegalEntityId;
                }
                else
                {
                    objEmployeeMasterEntity.LegalEntityId = 0;
                }

                if (StatusId > 0)
                {
                    objEmployeeMasterEntity.StatusId = StatusId;
                }
                else
                {
                    objEmployeeMasterEntity.StatusId = 0;
                }

                if (DepartmentId > 0)
                {
                    objEmployeeMasterEntity.DepartmentId = DepartmentId;
                }
                else
                {
                    objEmployeeMasterEntity.DepartmentId = 0;
                }

                // As in GetEmployeeSearchData, a LocationId of 0 replaces the session location
                // with 0.
                if (LocationId > 0)
                {
                    objEmployeeMasterEntity.EmployeeLocationId = LocationId;
                }
                else
                {
                    objEmployeeMasterEntity.EmployeeLocationId = 0;
                }

                if (TargetGroupId > 0)
                {
                    objEmployeeMasterEntity.TargetGroupId = TargetGroupId;
                }
                else
                {
                    objEmployeeMasterEntity.TargetGroupId = 0;
                }

                if (CompanyGroupId > 0)
                {
                    objEmployeeMasterEntity.companygroupid = CompanyGroupId;
                }
                else
                {
                    objEmployeeMasterEntity.companygroupid = 0;
                }

                if (VerticalId > 0)
                {
                    objEmployeeMasterEntity.verticalid = VerticalId;
                }
                else
                {
                    objEmployeeMasterEntity.verticalid = 0;
                }

                if (BusinessId > 0)
                {
                    objEmployeeMasterEntity.businessid = BusinessId;
                }
                else
                {
                    objEmployeeMasterEntity.businessid = 0;
                }
                // Loads the requested page through the same data call as the full search, now
                // carrying the paging and sort fields.
                x = await EmployeeDetailsDBObj.GetEmployeeSearchResultDataListAll(objEmployeeMasterEntity);

                if (x != null)
                {
                    _ListEmployeeSearch = x;
                }
                #region pagination
                // The total row count is read from the first row's RecordCount, and an empty page
                // gives 0. A null result makes FirstOrDefault throw, which leads to the
                // empty-string response.
                var count = x.FirstOrDefault() != null ? x.FirstOrDefault().RecordCount : 0;
                // draw is echoed so the data table can match this response to its request. The
                // same count is reported as both filtered and total, since no separate unfiltered
                // total is fetched.
                var jsonData = new
                {
                    draw = AjaxPostModel.draw,
                    recordsFiltered = count,
                    recordsTotal = count,
                    data = x
                };
                return new JsonResult(jsonData);
                #endregion

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the client receives an empty JSON string instead of the paging
                // object, and the error is logged.
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult("");
            }

        }
    }
}
