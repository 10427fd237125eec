/*
 * Backs an employee search page. OnGetAsync loads every lookup list in one call and puts them in
 * ViewData for the first render. The many named GET handlers each return one list as JSON for the
 * page's dropdowns, and several take the selected designation id and a parent group id so the
 * client can refill dependent lists. OnPost adds the caller's session company and access type to
 * the posted search request and hands it to the employee logic with the session employee id. It
 * then either notifies the parent page with a success message or shows the returned error text as
 * an alert.
 */
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeCustomSearch
{
    using Microsoft.AspNetCore.Mvc;
    using System.Security.Claims;
    using LordeFen.Logics.Hrm;
    using LordeFen.Data.ViewModels;
    using LordeFen.API.Pages.Pages.Shared.Common;
    using LordeFen.API.Attributes;
    using Microsoft.AspNetCore.Mvc.RazorPages;
    using LordeFen.API.Configuration;
    using LordeFen.Web.Pages.Pages.Hrm.Employee.Employee_Custom_Fields;


    /// <summary>
    /// The filter is resolved from the service container, so PageSecurityFilter must be registered
    /// there. It wraps every handler of this page, including the JSON handlers below.
    /// </summary>
    [ServiceFilter(typeof(PageSecurityFilter))]
    public class IndexModel : LoginPageModel
    {
        #region Property & inject & constructor
        /// <summary>
        /// The only data source for this page; every handler reads or submits through it.
        /// </summary>
        private readonly IEmployeeLogic _employeeLogic;

        /// <summary>
        /// BindProperty binds on POST only by default, so these hidden-field values arrive only
        /// with a form post. The GET handlers below receive the same names as method parameters
        /// instead.
        /// </summary>
        [BindProperty] public string hdnDesignationId { get; set; } = string.Empty;
        [BindProperty] public string hdnCompanyGroupId { get; set; } = string.Empty;
        [BindProperty] public string hdnCompanyId { get; set; } = string.Empty;
        [BindProperty] public string hdnEmployeeTypeId { get; set; } = string.Empty;
        [BindProperty] public string hdnDepartmentGroupId { get; set; } = string.Empty;
        [BindProperty] public string hdnDepartmentId { get; set; } = string.Empty;
        [BindProperty] public string hdnNationalityId { get; set; } = string.Empty;
        [BindProperty] public string hdnKPerformanceRatingTypeId { get; set; } = string.Empty;
        [BindProperty] public string hdnKPerformanceRatingStatus { get; set; } = string.Empty;
        [BindProperty] public string hdnKRatingYear { get; set; } = string.Empty;
        [BindProperty] public string hdnSelectedFieldList { get; set; } = string.Empty;
       

        public IndexModel(IEmployeeLogic employeeLogic)
        {
            _employeeLogic = employeeLogic;
        }
        #endregion

        #region OnGet

        /// <summary>
        /// Runs for a plain GET with no handler name, even though it is synchronous. ViewData.Add
        /// throws ArgumentException on a repeated key, so a second call into the same ViewData, or
        /// a key collision below, fails the request.
        /// </summary>
        public IActionResult OnGetAsync()
        {

            // One call returns all the default lookup lists used by the initial view.
            var result = _employeeLogic.GetDefault();

            this.ViewData.Add("ListRole", result.ListRole);
            this.ViewData.Add("ListCompanyGroup", result.ListCompanyGroup);
            this.ViewData.Add("ListCompany", result.ListCompany);
            this.ViewData.Add("ListEmployeeLevel", result.ListEmployeeLevel);
            this.ViewData.Add("ListKPerformanceRatingType", result.ListKPerformanceRatingType);
            this.ViewData.Add("ListEmployeeType", result.ListEmployeeType);
            this.ViewData.Add("ListDepartmentGroup", result.ListDepartmentGroup);
            this.ViewData.Add("ListDepartment", result.ListDepartment);
            this.ViewData.Add("ListNationality", result.ListNationality);
            this.ViewData.Add("ListPayGrade", result.ListPayGrade);
            this.ViewData.Add("ListJobTitle", result.ListJobTitle);
            this.ViewData.Add("ListLocation", result.ListLocation);
            this.ViewData.Add("ListBloodGroup", result.ListBloodGroup);
            this.ViewData.Add("ListMedicalCoverage", result.ListMedicalCoverage);
            this.ViewData.Add("ListDesignation", result.ListDesignation);


            this.ViewData.Add("ListContractor", result.ListContractor);
            this.ViewData.Add("ListQualification", result.ListQualification);
            this.ViewData.Add("ListReligion", result.ListReligion);
            this.ViewData.Add("ListWorkPermitStatus", result.ListWorkPermitStatus);
            this.ViewData.Add("ListVisaStatus", result.ListVisaStatus);
            this.ViewData.Add("ListPassportStatus", result.ListPassportStatus);
            this.ViewData.Add("ListMaritalStatus", result.ListMaritalStatus);
            this.ViewData.Add("ListGender", result.ListGender);
            this.ViewData.Add("ListStatus", result.ListStatus);
            this.ViewData.Add("ListCustomfield", result.ListCustomfield);

            this.ViewData.Add("ListCustomfieldNonCustom", result.ListCustomfieldNonCustom);

            // Adds one ViewData entry per custom field, keyed by its FieldName and holding its
            // ReferencParamCategoryIDs, so the view can look each one up by name. Two fields with
            // the same name, or a name equal to one of the keys above, such as "ListGender", make
            // Add throw. A null ListCustomfield throws when the loop starts.
            foreach (var item in result.ListCustomfield)
            {
                this.ViewData.Add(item.FieldName, item.ReferencParamCategoryIDs);
            }



            // Renders the page with the ViewData built above.
            return base.Page();
        }
        #endregion


        #region OnPost
        /// <summary>
        /// The handler argument is bound from the posted form. This is a separate path from the hdn
        /// properties above.
        /// </summary>
        public ActionResult OnPost(GlobalSearchRqstViewModel2 view)
        {
            // Passed by ref so the logic can set it; this method does not read it after the call.
            GlobalSearchRqstOtherViewModel otherMstr = null;
           
            // These values come from the current session and overwrite any posted values of the
            // same names, so the request always carries the caller's own company and access type.
            view.loginCompanyID = base.CurrentSession.CompanyID;
            view.accessType = base.CurrentSession.AccessType;

            
            // An empty string means success; any other text is treated as an error message to show
            // to the user.
            String _message = _employeeLogic.ExecuteGlobalSeachRqst(view, ref otherMstr, base.CurrentSession.EmployeeID);

            // Only an exact empty string counts as success. A null message is not equal to "" and
            // so goes to the alert branch.
            if (_message == "")
            {
                // Only a true flag selects the communication wording. False, or null if the flag
                // is nullable, selects the approval-request wording.
                if (view.isSMSRqst == true)
                {
                    _message = "Communication for Approval Sent Successfully";
                }
                else
                {
                    _message = "Request for Approval Sent Successfully";
                }

                // Success goes to the parent page with the SUCCESS status instead of re-rendering
                // this page.
                return base.NotifyParent(_message, GlobalData.SUCCESS);

            }
            else
            {

                // Razor Pages only runs OnPost for POST requests. This branch therefore stores the
                // submitted model under "form" whenever the logic returns an error.
                if (Request.Method == "POST")
                {
                    this.ViewData.Add("form", view);
                }

                return Alert(_message);

            }




        }


        #endregion

        /// <summary>
        /// Called with handler=CompanyGroupList, with hdnDesignationId taken from the query string.
        /// With default ASP.NET Core JSON settings the keys serialize in camel case, for example
        /// companyGroupDescription.
        /// </summary>
        public IActionResult OnGetCompanyGroupList(string hdnDesignationId)
        {
            // The model only holds the list for the projection; none of its other members are set
            // or returned.
            DesignationModel view = new DesignationModel();

            view.ListCompanyGroup = _employeeLogic.GetCompanyGroupForSearch(hdnDesignationId);

            // The query is deferred and is enumerated only when JsonResult serializes it. A null
            // list therefore fails at that point, not here. Projecting to an anonymous type limits
            // the JSON to these three fields.
            var itemList = from s in view.ListCompanyGroup
                           select new
                           {

                               CompanyGroupDescription = s.CompanyGroupDescription,
                               CompanyGroupId = s.CompanyGroupId,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);

        }

        /// <summary>
        /// The logic call takes the designation id first and the company group id second, the
        /// reverse of this handler's parameter order. For example, group "5" with designation "2"
        /// is sent as ("2", "5").
        /// </summary>
        public IActionResult OnGetCompanyList(string hdnCompanyGroupId , string hdnDesignationId)
        {
            DesignationModel view = new DesignationModel();


            view.ListCompany = _employeeLogic.GetCompanyForSearch(hdnDesignationId, hdnCompanyGroupId);

            var itemList = from s in view.ListCompany
                           select new
                           {

                               CompanyDescription = s.CompanyDescription,
                               CompanyId = s.CompanyId,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);

        }

        /// <summary>
        /// Takes no filter, so the employee type list does not depend on earlier selections. Items
        /// use SysParamCode as the key.
        /// </summary>
        public IActionResult OnGetEmployeeTypeList()
        {

            DesignationModel view = new DesignationModel();


            view.ListEmployeeType = _employeeLogic.GetEmployeeTypeForSearch();


            var itemList = from s in view.ListEmployeeType
                           select new
                           {

                               SysParamDescription = s.SysParamDescription,
                               SysParamCode = s.SysParamCode,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);

        }

        /// <summary>
        /// Department groups are requested by designation alone. The department list below then
        /// narrows by the chosen group.
        /// </summary>
        public IActionResult OnGetDepartmentGroupList( string hdnDesignationId)
        {

            DesignationModel view = new DesignationModel();

            view.ListDepartmentGroup = _employeeLogic.GetDepartmentGroupForSearch(hdnDesignationId);

            var itemList = from s in view.ListDepartmentGroup
                           select new
                           {

                               ParamDescription = s.ParamDescription,
                               ParamID = s.ParamID,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);
        }

        /// <summary>
        /// Unlike the company handler, the logic call here takes the department group id first and
        /// the designation id second, the same order as the parameters.
        /// </summary>
        public IActionResult OnGetOrganizationDepartmentList(string hdnDepartmentGroupId, string hdnDesignationId)
        {
            DesignationModel view = new DesignationModel();


            view.ListDepartment = _employeeLogic.GetDepartmentForSearch(hdnDepartmentGroupId, hdnDesignationId);

            var itemList = from s in view.ListDepartment
                           select new
                           {

                               ParamDescription = s.ParamDescription,
                               ParamID = s.ParamID,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);
        }

     

        /// <summary>
        /// Unfiltered list; items use ParamID as the key.
        /// </summary>
        public IActionResult OnGetNationalityList()
        {

            DesignationModel view = new DesignationModel();


            view.ListNationality = _employeeLogic.GetNationalityForSearch();


            var itemList = from s in view.ListNationality
                           select new
                           {

                               ParamDescription = s.ParamDescription,
                               ParamID = s.ParamID,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);

        }

        /// <summary>
        /// Job titles depend only on the selected designation.
        /// </summary>
        public IActionResult OnGetJobTitleList( string hdnDesignationId)
        {
            DesignationModel view = new DesignationModel();


            view.ListJobTitle = _employeeLogic.GetJobTitleForSearch(hdnDesignationId);

            var itemList = from s in view.ListJobTitle
                           select new
                           {

                               ParamDescription = s.ParamDescription,
                               ParamID = s.ParamID,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);
        }



        /// <summary>
        /// Unfiltered status list keyed by SysParamCode.
        /// </summary>
        public IActionResult OnGetStatusList()
        {

            DesignationModel view = new DesignationModel();


            view.ListStatus = _employeeLogic.GetStatusForSearch();


            var itemList = from s in view.ListStatus
                           select new
                           {

                               SysParamDescription = s.SysParamDescription,
                               SysParamCode = s.SysParamCode,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);

        }
        /// <summary>
        /// Unfiltered marital status list keyed by SysParamCode.
        /// </summary>
        public IActionResult OnGetMaritalStatusList()
        {
            DesignationModel view = new DesignationModel();


            view.ListMaritalStatus = _employeeLogic.GetMaritalStatusForSearch();


            var itemList = from s in view.ListMaritalStatus
                           select new
                           {

                               SysParamDescription = s.SysParamDescription,
                               SysParamCode = s.SysParamCode,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);
        }

        /// <summary>
        /// Unfiltered qualification list keyed by SysParamCode.
        /// </summary>
        public IActionResult OnGetQualificationList()
        {
           
            DesignationModel view = new DesignationModel();


            view.ListQualification = _employeeLogic.GetQualificationForSearch();


            var itemList = from s in view.ListQualification
                           select new
                           {

                               SysParamDescription = s.SysParamDescription,
                               SysParamCode = s.SysParamCode,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);

        }
        /// <summary>
        /// Unfiltered religion list keyed by SysParamCode.
        /// </summary>
        public IActionResult OnGetReligionList()
        {
         
            DesignationModel view = new DesignationModel();


            view.ListReligion = _employeeLogic.GetReligionForSearch();


            var itemList = from s in view.ListReligion
                           select new
                           {

                               SysParamDescription = s.SysParamDescription,
                               SysParamCode = s.SysParamCode,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);

        }
        /// <summary>
        /// Unfiltered gender list keyed by SysParamCode.
        /// </summary>
        public IActionResult OnGetGenderList()
        {
            
            DesignationModel view = new DesignationModel();


            view.ListGender = _employeeLogic.GetGenderForSearch();


            var itemList = from s in view.ListGender
                           select new
                           {

                               SysParamDescription = s.SysParamDescription,
                               SysParamCode = s.SysParamCode,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);
        }
        /// <summary>
        /// The contractor dropdown is filled from GetClientForSearch and keyed by ParamID.
        /// </summary>
        public IActionResult OnGetContractorList()
        {
           
            DesignationModel view = new DesignationModel();


            view.ListContractor = _employeeLogic.GetClientForSearch();


            var itemList = from s in view.ListContractor
                           select new
                           {

                               ParamDescription = s.ParamDescription,
                               ParamID = s.ParamID,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);

        }
        /// <summary>
        /// Requesting the designation list also resets the shared CurrentPage selection, so a later
        /// request sees no designation chosen until the client picks one.
        /// </summary>
        public IActionResult OnGetDesignationList()
        {
            DesignationModel view = new DesignationModel();


            view.ListDesignation = _employeeLogic.GetDesignationForSearch();

            // "0" is the reset value written for the selected designation each time this list is
            // fetched.
            CurrentPage.SelectedDesignationId = "0";
            // This projection has no Selected field. It carries ReferencParamCategoryIDs, so the
            // client receives each designation's category references along with the list.
            var itemList = from s in view.ListDesignation
                           select new
                           {

                               ParamDescription = s.ParamDescription,
                               ParamID = s.ParamID,
                               ReferencParamCategoryIDs=s.ReferencParamCategoryIDs
                           };

            return new JsonResult(itemList);

        }

        /// <summary>
        /// Unfiltered blood group list keyed by SysParamCode.
        /// </summary>
        public IActionResult OnGetBloodGroupList()
        {
          
            DesignationModel view = new DesignationModel();


            view.ListBloodGroup = _employeeLogic.GetBloodGroupForSearch();


            var itemList = from s in view.ListBloodGroup
                           select new
                           {

                               SysParamDescription = s.SysParamDescription,
                               SysParamCode = s.SysParamCode,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);
        }

        /// <summary>
        /// Unfiltered medical coverage list keyed by SysParamCode.
        /// </summary>
        public IActionResult OnGetMedicalCoverageList()
        {
            DesignationModel view = new DesignationModel();

            view.ListMedicalCoverage = _employeeLogic.GetMedicalCoverageForSearch();

            var itemList = from s in view.ListMedicalCoverage
                           select new
                           {

                               SysParamDescription = s.SysParamDescription,
                               SysParamCode = s.SysParamCode,
                               Selected = s.Selected
                           };

            return new JsonResult(itemList);
        }
        #region OtherFilter Code
        /// <summary>
        /// Returns the other-filter options with their ParamNotes, and clears any other-filter
        /// mapping held on CurrentPage.
        /// </summary>
        public IActionResult OnGetOtherFilterList()
        {
          

            DesignationModel view = new DesignationModel();

            view.ListOtherFilter = _employeeLogic.GetOtherFilterEmployee();
            // Cleared on every fetch, so a mapping stored on CurrentPage by an earlier request
            // does not carry into the newly loaded filter list.
            CurrentPage.EmpOtherFilterMapVM = null;

            
            var itemList = from s in view.ListOtherFilter
                           select new
                           {

                               ParamDescription = s.ParamDescription,
                               ParamID = s.ParamID,
                               ParamNotes=s.ParamNotes
                           };

            return new JsonResult(itemList);

        }
        #endregion  
    }
}
