/*
 * Serves a page for viewing and editing an employee's family members, keeping a working copy of
 * the list in session under "FamilyDetailList" between requests. OnGet decodes the employee id,
 * fills the drop-downs and the header, and loads the list from the database unless a redirect with
 * flag 1 asks it to reuse the session copy. OnPostAdd and OnPostDelete change that copy: rows
 * already saved are matched by familyId, unsaved ones by TempId, and both handlers redirect back
 * with flag 1. OnPost writes the whole copy to the database through Savefamily, then reloads it
 * from there.
 */
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.FamilyDetails
{
    using static LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeAllDetail.IndexModel;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.Data.SqlClient;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using LordeFen.Core;
    using LordeFen.Core.Business.Hrm.EmployeeBE;
    using LordeFen.Core.Common;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
    using LordeFen.Infrastructure.Helper;
    using LordeFen.SessionHelper;
    using Serilog;
    
    
    /// <summary>
    /// Razor Pages builds a new page model for each request, so the constructor sets the connection
    /// string, screen title and permission flags before any handler runs.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        
        /// <summary>
        /// Holds the connection settings read from configuration in the constructor; DBObject and
        /// clConnObj build their data-access objects from it on every access.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        
        /// <summary>
        /// Gets EmployeeDetails
        /// </summary>
        public EmployeeDetailsDB DBObject
        {
            // Each read creates a fresh EmployeeDetailsDB, so no database object is shared between
            // calls within a handler.
            get
            {
                return new EmployeeDetailsDB(strConnectionString);
            }
        }
        
        public string ScreenName { get; set; }

        /// <summary>
        /// Permission flags filled by GetPermission; the page reads them, and OnPostDelete also
        /// checks AllowDelete before removing a saved row.
        /// </summary>
        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        public bool AllowCreate { get; set; }

        public bool AllowRead { get; set; }

        /// <summary>
        /// Option lists filled by LoadDropDown. Every handler reloads them, because OnPostAdd turns
        /// the posted ids back into display text by looking them up in these lists.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> Gender { get; set; }
        
        [BindProperty]
        public List<SelectListItem> BloodGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> Relation { get; set; }

        /// <summary>
        /// Ids posted from the form for the member being added or edited; OnPostAdd copies them
        /// onto the row and looks up the matching text.
        /// </summary>
        [BindProperty]
        public int RelationId { get; set; }

        [BindProperty]
        public int BloodGroupId { get; set; }

        [BindProperty]
        public int GenderId { get; set; }

        /// <summary>
        /// Identifies a row that exists only in the session list and has no database id yet; zero
        /// means none. OnPostAdd uses it to find the row to edit and sets it to the next free
        /// number when adding.
        /// </summary>
        [BindProperty]
        public int TempoId { get; set; }

        [BindProperty]
        public string CodeT { get; set; }

        [BindProperty]
        public string Age { get; set; }

        /// <summary>
        /// Both ids are decoded from the same empid in OnGet. The post handlers use hmEmployeeId
        /// for redirects and new rows, and OnPostAdd and OnPostDelete copy it into hfEmployeeId,
        /// which the loading and saving methods read.
        /// </summary>
        [BindProperty]
        public long hfEmployeeId { get; set; }

        [BindProperty]
        public long hmEmployeeId { get; set; }

        /// <summary>
        /// Database id of the saved family row being edited or deleted; zero marks an add or an
        /// unsaved row.
        /// </summary>
        [BindProperty]
        public long EmployeeFamilyId { get; set; }

        [BindProperty]
        public string NameT { get; set; }

        [BindProperty]
        public string Name { get; set; }

        /// <summary>
        /// Date of birth as posted text; CalculateAge and Savefamily parse it with
        /// Convert.ToDateTime.
        /// </summary>
        [BindProperty]
        public string DOB { get; set; }

        [BindProperty]
        public bool IsObsoleteMedicalRecord { get; set; }

        [BindProperty]
        public bool InActive { get; set; }

        [BindProperty]
        public int Indexid { get; set; }

        /// <summary>
        /// Employee's own age in whole years, set by OnPostAdd and compared against the member's
        /// age.
        /// </summary>
        [BindProperty]
        public string EmpAge { get; set; }

        /// <summary>
        /// Working list shown on the page; between requests it travels through session under
        /// "FamilyDetailList" rather than through form fields.
        /// </summary>
        [BindProperty]
        public List<GetFamilyList> FamilyList { get; set; }
        /// <summary>
        /// Encoded employee id exactly as received in the query string.
        /// </summary>
        [BindProperty]
        public string EncodehfEmployeeId { get; set; }

        public string EncodedEmployeeId { get; set; }

        [BindProperty]
        public bool IsHierarchyVisible { get; set; }

        /// <summary>
        /// The injected options go to the base class, while this class keeps the value that
        /// getconnectionstring derives from configuration.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = this.getconnectionstring(configuration);
            this.ScreenName = this.SetScreenTitle(HRScreenId.EmployeeManagement.FamilyDetails, this.strConnectionString);
            this.GetPermission();
        }

        /// <summary>
        /// Like DBObject, builds a new clConn on each access, so LoadDropDown creates several
        /// instances in one call.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(this.strConnectionString);
            }
        }

        /// <summary>
        /// Create, update and delete rights come from the family-details task, while read rights
        /// come from the personal-details task.
        /// </summary>
        private void GetPermission()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.FamilyDetails, PermissionType.Create);
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.FamilyDetails, PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.FamilyDetails, PermissionType.Delete);
            this.AllowRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeePersonalDetails, PermissionType.Read);
            // A null setting converts to false; text other than true or false makes
            // Convert.ToBoolean throw, which fails page construction.
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Employee.ManageHierarchyVisible")) == true)
            {
                this.IsHierarchyVisible = true;
            }
            else
            {
                this.IsHierarchyVisible = false;
            }

        }

        /// <summary>
        /// empid is the encoded employee id; flag 1 marks a return from one of this page's post
        /// handlers.
        /// </summary>
        public async Task OnGet(string empid, int? flag)
        {
            this.EncodehfEmployeeId = empid;
            // The decoded value must parse as a long, or Convert.ToInt64 throws and the request
            // fails.
            this.hfEmployeeId = Convert.ToInt64(Core.Common.Common.Decode(empid));
            this.hmEmployeeId = Convert.ToInt64(Core.Common.Common.Decode(empid));
            await this.LoadDropDown();
            await this.GetEmpDetailDataLis();


            // With flag 1 and a non-empty session copy, unsaved adds and edits are kept; an empty
            // or missing copy falls back to the database, as does a plain visit without the flag.
            if (flag == 1 && HttpContext.Session.GetComplexData<List<GetFamilyList>>("FamilyDetailList") != null && HttpContext.Session.GetComplexData<List<GetFamilyList>>("FamilyDetailList").Count > 0)
            {
                this.FamilyList = HttpContext.Session.GetComplexData<List<GetFamilyList>>("FamilyDetailList");
            }
            else
            {
                this.FamilyList = await this.GetFamilyDetailDataLis();
            }

            // The list is written back even when it came from the database, so later post handlers
            // find a session copy to work on.
            HttpContext.Session.SetComplexData("FamilyDetailList", this.FamilyList);
        }

        /// <summary>
        /// Fills the header code and full name; nothing happens when the employee id is zero or
        /// less.
        /// </summary>
        private async Task GetEmpDetailDataLis()
        {
            if (this.hfEmployeeId > 0)
            {
                EmployeeDetails EmployeeData = null;
                // A "SearchAll" session value of "EmployeeSearchAll" passes 0 as the location; any
                // other value passes the user's own location.
                if (HttpContext.Session.GetString("SearchAll") != null && HttpContext.Session.GetString("SearchAll") == "EmployeeSearchAll")
                {
                    EmployeeData = await this.DBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, this.hfEmployeeId, string.Empty, 0);
                }
                else
                {
                    EmployeeData = await this.DBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, this.hfEmployeeId, string.Empty, SecuritySession.UserProfile.LocationId);
                }

                this.CodeT = EmployeeData.Code;
                // The parts are joined with single spaces, so an empty middle name leaves two
                // spaces between first and last name.
                this.NameT = EmployeeData.FirstName + ' ' + EmployeeData.MiddleName + ' ' + EmployeeData.LastName;
            }
        }
        /// <summary>
        /// Maps the database rows to GetFamilyList items. Any exception is logged and the list
        /// built so far, empty in that case, is returned, so callers never get null.
        /// </summary>
        private async Task<List<GetFamilyList>>GetFamilyDetailDataLis()
        {
            List<GetFamilyList> FamilyLists = new List<GetFamilyList>();
            try
            {
                if (this.hfEmployeeId > 0)
                {
                    List<EmployeeFamilyDetails> EmployeeFamilyData = await this.DBObject.GetEmployeeFamilyDetailsDataList(SecuritySession.UserProfile.OrgId, this.hfEmployeeId);
                    if (EmployeeFamilyData != null && EmployeeFamilyData.Count > 0)
                    {
                        // TempId isn't set here, so rows from the database are matched by familyId
                        // in the edit and delete handlers.
                        FamilyLists = EmployeeFamilyData.Select(m => new GetFamilyList
                        {
                            Relation = m.Relationship,
                            RelationId = m.RelationshipId,
                            Name = m.Name,
                            BloodGroup = m.BloodGroup,
                            Age = m.Age,
                            EmployeeId = m.EmployeeId,
                            BloodGroupId = m.BloodGroupId,
                            DOB = m.DateOfBirth == DateTime.MinValue ? null : m.DateOfBirth.ToString("dd/MM/yyyy"),
                            Gender = m.Gender,
                            GenderId = m.GenderId,
                            InActive = m.IsActive,
                            IsObsolete = m.IsObsoleteMedicalRecord,
                            familyId = m.Id
                        }).ToList();

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return FamilyLists;
        }
        /// <summary>
        /// Load Drop-downs
        /// </summary>
        public async Task LoadDropDown()
        {
            try
            {
                bool arg = false;
                // Runs one text query with two parameters and reads three result tables in the
                // order relation, blood group, gender.
                string spQuery = SelectQueries.GetEmployeeMasterDropDownList;
                DataSet DS = await this.clConnObj.getDataSetAsync(spQuery, CommandType.Text, new SqlParameter[]
                {
                    this.clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, arg.ToString()),
                    this.clConnObj.GetSqlParam("@rId", SqlDbType.Int, 1.ToString()),
                });
                // On an exception the error is logged and the lists keep whatever they held
                // before.
                if (DS != null && DS.Tables.Count > 0)
                {
                    this.Relation = DatasetTolist(DS.Tables[0]);
                    this.BloodGroup = DatasetTolist(DS.Tables[1]);
                    this.Gender = DatasetTolist(DS.Tables[2]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Turns a table with "Value" and "Text" columns into select items. A null or empty table
        /// yields null, not an empty list, and a missing column is logged and also yields null.
        /// </summary>
        public List<SelectListItem> DatasetTolist(DataTable dt)
        {
            List<SelectListItem> objStudentdetails = null;
            try
            {
                if (dt != null)
                {

                    if (dt.Rows.Count > 0)
                    {
                        objStudentdetails = dt.AsEnumerable().Select(r => new SelectListItem
                        {
                            Value = r["Value"].ToString(),
                            Text = r["Text"].ToString(),

                        }).ToList();
                    }

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return objStudentdetails;
        }

        /// <summary>
        /// Saves the session copy of the list, then refills the header; unlike the other handlers
        /// it renders the page directly instead of redirecting.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            await this.LoadDropDown();
            // The posted FamilyList is replaced by the session copy when one exists, so the save
            // writes what the add and delete handlers built.
            if (this.HttpContext.Session.GetComplexData<List<GetFamilyList>>("FamilyDetailList") != null)
            {
                this.FamilyList  = this.HttpContext.Session.GetComplexData<List<GetFamilyList>>("FamilyDetailList");
            }

           // Savefamily reads hfEmployeeId as it was bound from the form.
           await this.Savefamily();
           await this.GetEmpDetailDataLis();

           return this.Page();
        }

        /// <summary>
        /// Adds or edits a single member in the session list without touching the database. There
        /// are three paths: a set EmployeeFamilyId edits a saved row, a set TempoId edits an
        /// unsaved row, and neither adds a new row. Every path, including the catch, ends in a
        /// redirect to OnGet with flag 1, so the page shows the session copy.
        /// </summary>
        public async Task<ActionResult> OnPostAdd()
        {

            try
            {
                await this.LoadDropDown();
                EmployeeDetails EmployeeData = null;
                // The audit entry is written only on the path that filters by the user's location;
                // the search-all path fetches the employee without one.
                if (HttpContext.Session.GetString("SearchAll") != null && HttpContext.Session.GetString("SearchAll") == "EmployeeSearchAll")
                {
                    EmployeeData = await this.DBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, this.hmEmployeeId, string.Empty, 0);
                }
                else
                {
                    EmployeeData = await this.DBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, this.hmEmployeeId, string.Empty, SecuritySession.UserProfile.LocationId);
                    // A zero EmployeeFamilyId logs the action as an add, otherwise as an update.
                    if (this.EmployeeFamilyId == 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(
                       SecuritySession.UserProfile.OrgId,
                       SecuritySession.UserProfile.UserId,
                       SecuritySession.UserProfile.SessionId.ToString(),
                       (long)TaskId.EmployeeManagement.FamilyDetails,
                       "Family Add",
                       0,
                       "",
                       3,
                       2023,
                       false,
                       false,
                       null);
                    }
                    else
                    {
                        await AuditHelper.CreateAuditActivityLog(
                                               SecuritySession.UserProfile.OrgId,
                                               SecuritySession.UserProfile.UserId,
                                               SecuritySession.UserProfile.SessionId.ToString(),
                                               (long)TaskId.EmployeeManagement.FamilyDetails,
                                               "Family update",
                                               0,
                                               "",
                                               3,
                                               2023,
                                               false,
                                               false,
                                               null);

                    }
                    }

                // The employee's birth date is turned into text and parsed back in CalculateAge,
                // which yields whole years or null.
                this.EmpAge = this.CalculateAge(EmployeeData.DateOfBirth.ToString("dd/MM/yyyy"));
                List<GetFamilyList> sessionFamilyList = this.HttpContext.Session.GetComplexData<List<GetFamilyList>>("FamilyDetailList");

                // A missing session copy sends control to the last branch, which adds to the bound
                // FamilyList instead.
                if (sessionFamilyList != null)
                {
                    // A saved id takes priority: when EmployeeFamilyId is non-zero, TempoId is
                    // ignored.
                    if (this.EmployeeFamilyId != 0 || this.TempoId > 0)
                    {
                        if (this.EmployeeFamilyId == 0)
                        {
                            // Rows are matched by TempId; a TempoId with no match changes nothing,
                            // and the list is stored back unchanged.
                            foreach (GetFamilyList rec1 in sessionFamilyList.Where(m => m.TempId == this.TempoId))
                            {
                                rec1.BloodGroupId = this.BloodGroupId;
                                rec1.GenderId = this.GenderId;
                                rec1.RelationId = this.RelationId;
                                // Display text is looked up from the reloaded drop-downs by id; an
                                // id not in the list leaves the text null.
                                rec1.Relation = this.Relation.Where(m => m.Value == this.RelationId.ToString()).Select(m => m.Text).FirstOrDefault();
                                rec1.BloodGroup = this.BloodGroup.Where(m => m.Value == this.BloodGroupId.ToString()).Select(m => m.Text).FirstOrDefault();
                                rec1.Gender = this.Gender.Where(m => m.Value == this.GenderId.ToString()).Select(m => m.Text).FirstOrDefault();
                                rec1.Name = this.Name;
                                rec1.DOB = this.DOB;
                                rec1.InActive = this.InActive;
                                rec1.IsObsolete = this.IsObsoleteMedicalRecord;
                                rec1.EmployeeId = this.hmEmployeeId;
                                rec1.Age = this.CalculateAge(this.DOB);
                                this.TempoId = 0;
                                // For relation ids 2 and 3 the member's age must not be below the
                                // employee's. Example: employee age 40 and member age 35 give 40 >
                                // 35, so the error is set and the handler redirects before the
                                // list is written back to session.
                                if (rec1.RelationId == 2 || rec1.RelationId == 3)
                                {
                                    if (rec1.Age != "" && rec1.Age != null)
                                    {
                                        // Convert.ToInt16 turns a null EmpAge into 0, so without
                                        // an employee age the check never fires.
                                        if (Convert.ToInt16(rec1.Age) > 0 && Convert.ToInt16(this.EmpAge) > Convert.ToInt16(rec1.Age))
                                        {
                                            TempData["ErrorMessage"] = "Employee age is greater than " + rec1.Relation + " age";
                                            TempData["flag"] = "true";
                                            return this.RedirectToPage("./Index", "", new { empid = Core.Common.Common.Encode(this.hmEmployeeId.ToString()), flag = 1 });
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Saved rows are matched by familyId; the copied fields and the age
                            // check are the same as for unsaved rows.
                            foreach (GetFamilyList rec1 in sessionFamilyList.Where(m => m.familyId == this.EmployeeFamilyId))
                            {
                                rec1.BloodGroupId = this.BloodGroupId;
                                rec1.GenderId = this.GenderId;
                                rec1.RelationId = this.RelationId;
                                rec1.Relation = this.Relation.Where(m => m.Value == this.RelationId.ToString()).Select(m => m.Text).FirstOrDefault();
                                rec1.BloodGroup = this.BloodGroup.Where(m => m.Value == this.BloodGroupId.ToString()).Select(m => m.Text).FirstOrDefault();
                                rec1.Gender = this.Gender.Where(m => m.Value == this.GenderId.ToString()).Select(m => m.Text).FirstOrDefault();
                                rec1.Name = this.Name;
                                rec1.DOB = this.DOB;
                                rec1.InActive = this.InActive;
                                rec1.IsObsolete = this.IsObsoleteMedicalRecord;
                                rec1.EmployeeId = this.hmEmployeeId;
                                rec1.Age = this.CalculateAge(this.DOB);
                                if (rec1.RelationId == 2 || rec1.RelationId == 3)
                                {
                                    if (rec1.Age != "" && rec1.Age != null)
                                    {
                                        if (Convert.ToInt16(rec1.Age) > 0 && Convert.ToInt16(this.EmpAge) > Convert.ToInt16(rec1.Age))
                                        {
                                            TempData["ErrorMessage"] = "Employee age is greater than " + rec1.Relation + " age";
                                            TempData["flag"] = "true";
                                            return this.RedirectToPage("./Index", "", new { empid = Core.Common.Common.Encode(this.hmEmployeeId.ToString()), flag = 1 });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // New row: it is built from the posted fields, checked, then given the
                        // next TempId.
                        GetFamilyList obj = new GetFamilyList();
                        obj.BloodGroupId = this.BloodGroupId;
                        obj.GenderId = this.GenderId;
                        obj.RelationId = this.RelationId;
                        obj.Relation = this.Relation.Where(m => m.Value == this.RelationId.ToString()).Select(m => m.Text).FirstOrDefault();
                        obj.BloodGroup = this.BloodGroup.Where(m => m.Value == this.BloodGroupId.ToString()).Select(m => m.Text).FirstOrDefault();
                        obj.Gender = this.Gender.Where(m => m.Value == this.GenderId.ToString()).Select(m => m.Text).FirstOrDefault();
                        obj.Name = this.Name;
                        obj.DOB = this.DOB;
                        obj.InActive = this.InActive;
                        obj.IsObsolete = this.IsObsoleteMedicalRecord;
                        obj.EmployeeId = this.hmEmployeeId;
                        obj.Age = this.CalculateAge(this.DOB);
                        if (obj.RelationId == 2 || obj.RelationId == 3)
                        {
                            // The same age check as the edit paths, combined into one condition;
                            // && stops before Convert.ToInt16 sees an empty or null age.
                            if (obj.Age != "" && obj.Age != null && Convert.ToInt16(obj.Age) > 0 && Convert.ToInt16(this.EmpAge) > Convert.ToInt16(obj.Age))
                            {
                                TempData["ErrorMessage"] = "Employee age is greater than " + obj.Relation + " age";
                                TempData["flag"] = "true";
                                return this.RedirectToPage("./Index", "", new { empid = Core.Common.Common.Encode(this.hmEmployeeId.ToString()), flag = 1 });
                            }
                        }

                        if (sessionFamilyList.Count > 0)
                        {
                            // Picks the row with the highest TempId. Example: TempIds 0, 2 and 5
                            // give 5, so the new row gets 6.
                            GetFamilyList maxpeople = sessionFamilyList.Aggregate((art1, art2) => (art1.TempId > art2.TempId) ? art1 : art2);
                            this.TempoId = maxpeople.TempId + 1;
                        }
                        else
                        {
                            // The list is empty here, so Count + 1 is 1.
                            this.TempoId = sessionFamilyList.Count + 1;
                        }

                        obj.TempId = this.TempoId;
                        sessionFamilyList.Add(obj);
                    }

                    this.FamilyList = sessionFamilyList;
                }
                else
                {
                    // With no session copy the row goes into the bound FamilyList; the age check
                    // here omits the test that the member's age is above zero.
                    GetFamilyList obj2 = new GetFamilyList();
                    obj2.BloodGroupId = this.BloodGroupId;
                    obj2.GenderId = this.GenderId;
                    obj2.RelationId = this.RelationId;
                    obj2.Relation = this.Relation.Where(m => m.Value == this.RelationId.ToString()).Select(m => m.Text).FirstOrDefault();
                    obj2.BloodGroup = this.BloodGroup.Where(m => m.Value == this.BloodGroupId.ToString()).Select(m => m.Text).FirstOrDefault();
                    obj2.Gender = this.Gender.Where(m => m.Value == this.GenderId.ToString()).Select(m => m.Text).FirstOrDefault();
                    obj2.Name = this.Name;
                    obj2.DOB = this.DOB;
                    obj2.InActive = this.InActive;
                    obj2.IsObsolete = this.IsObsoleteMedicalRecord;
                    obj2.EmployeeId = this.hmEmployeeId;
                    obj2.Age = this.CalculateAge(this.DOB);
                    if (obj2.RelationId == 2 || obj2.RelationId == 3)
                    {
                        if (obj2.Age != "" && obj2.Age != null)
                        {
                            if (Convert.ToInt16(this.EmpAge) > Convert.ToInt16(obj2.Age))
                            {
                                TempData["ErrorMessage"] = "Employee age is Greater then" + obj2.Relation + "age";
                                TempData["flag"] = "true";
                                return this.RedirectToPage("./Index", "", new { empid = Core.Common.Common.Encode(this.hmEmployeeId.ToString()), flag = 1 });
                            }
                        }
                    }


                    FamilyList.Add(obj2);
                }

                // Copies the decoded id into hfEmployeeId before the list is stored; after the
                // redirect, OnGet sets both ids again from empid.
                this.hfEmployeeId = this.hmEmployeeId;
                // Storing the list is what keeps the add or edit until OnPost saves it to the
                // database.
                this.HttpContext.Session.SetComplexData("FamilyDetailList", this.FamilyList);
                TempData["flag"] = "true";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return this.RedirectToPage("./Index", "", new {empid= Core.Common.Common.Encode(this.hmEmployeeId.ToString()), flag = 1});
        }

        /// <summary>
        /// Returns completed years as text, or null when the result is zero or the date lies in the
        /// future. Only year and month are compared, not the day: birth month 8 and current month 3
        /// with a year gap of 34 give 34*12 - 5 = 403 months, and 403 / 12 = 33.
        /// </summary>
        private string CalculateAge(string Dob)
        {
            var curremtDate = DateTime.Now;
            var birthdate = DateTime.Now;
            int MonthDiff = 0;
            int totalMonths = 0;
            int years = 0;
            // Convert.ToDateTime parses with the current culture, so text such as dd/MM/yyyy reads
            // day-first only where that culture does.
            if (Convert.ToDateTime(Dob) <= birthdate && Dob != null)
            {
                int yearday = (curremtDate.Year - Convert.ToDateTime(Dob).Year);
                MonthDiff = (curremtDate.Month - Convert.ToDateTime(Dob).Month);
                totalMonths = (yearday * 12) + MonthDiff;
            }
            else
            {
                totalMonths = 0;
            }
            years = totalMonths / 12; // get years
            string empage = null;
            // Zero years becomes null rather than "0", which the age checks treat as no age.
            if (years == 0)
            {
                empage = null;
            }
            else
            {
                empage = years.ToString();
            }


            return empage;
        }

        /// <summary>
        /// Sends every row in FamilyList to CreateEmployeeFamilyDetails in one call, with familyId
        /// as each row's Id, so saved rows carry their database id and unsaved rows carry the
        /// familyId they were built with. The outcome is reported only through TempData.
        /// </summary>
        public async Task Savefamily()
        {
            try
            {
                if (this.FamilyList != null && this.FamilyList.Count > 0)
                {
                    if (this.hfEmployeeId > 0)
                    {
                        // Convert.ToDateTime throws on a DOB it can't parse; the exception lands
                        // in the catch and nothing is saved.
                        List<EmployeeFamilyDetails> empdlist = FamilyList.Select(m => new EmployeeFamilyDetails
                        {
                            Relationship = m.Relation,
                            RelationshipId = m.RelationId,
                            Name = m.Name,
                            BloodGroup = m.BloodGroup,
                            Age = m.Age,
                            EmployeeId = m.EmployeeId,
                            BloodGroupId = m.BloodGroupId,
                            DateOfBirth = Convert.ToDateTime(m.DOB),
                            Gender = m.Gender,
                            GenderId = m.GenderId,
                            IsActive = m.InActive,
                            IsObsoleteMedicalRecord = m.IsObsolete,
                            Id = m.familyId,
                            CreatedUserId = SecuritySession.UserProfile.UserId,
                        }).ToList();

                        long result = 0;
                        long familyId = await this.DBObject.CreateEmployeeFamilyDetails(SecuritySession.UserProfile.OrgId, this.hfEmployeeId, empdlist);
                        result = familyId;
                        // The session copy is dropped whatever the result; only a positive result
                        // refills it.
                        this.HttpContext.Session.Remove("FamilyDetailList");
                        if (result > 0)
                        {
                            // Reloading from the database replaces the session rows with saved
                            // ones, which carry familyId and no TempId.
                            this.FamilyList = await this.GetFamilyDetailDataLis();
                            this.HttpContext.Session.SetComplexData("FamilyDetailList", this.FamilyList);
                            this.TempData["Message"] = "Saved SuccessFully";
                            // The audit entry is skipped when the user profile has no session id.
                            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                            {
                                await AuditHelper.CreateAuditActivityLog(
                                    SecuritySession.UserProfile.OrgId,
                                    SecuritySession.UserProfile.UserId,
                                    SecuritySession.UserProfile.SessionId,
                                    20035,
                                    "Save",
                                    0,
                                    "",
                                    3,
                                    2023,
                                    false,
                                    false,
                                    null);
                            }
                        }
                        else
                        {
                            this.TempData["ErrorMessage"] = "Error In Updating Employee Master Information.";
                        }
                    }
                    else
                    {
                        this.TempData["ErrorMessage"] = "No Record For Save";
                    }
                }
                else
                {
                    this.TempData["ErrorMessage"] = "No record found";
                }
            }
            catch (Exception ex)
            {
                this.TempData["ErrorMessage"] = "Error In Updating Employee Master Information.";
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// familyemp is the database id of the row to delete, or zero or less for an unsaved row
        /// picked by the posted TempoId. Saved rows pass the AllowDelete check and the database,
        /// while unsaved rows are only removed from the session copy. Every path, including a
        /// failure, redirects with flag 1.
        /// </summary>
        public async Task<ActionResult> OnPostDelete(long familyemp)
        {
            try
            {
                 // hfEmployeeId takes the posted hmEmployeeId, as in OnPostAdd.
                 this.hfEmployeeId = this.hmEmployeeId;
                await this.LoadDropDown();
                int result = 0;
                this.EmployeeFamilyId = familyemp;

                if (this.HttpContext.Session.GetComplexData<List<GetFamilyList>>("FamilyDetailList") != null)
                {
                    this.FamilyList = this.HttpContext.Session.GetComplexData<List<GetFamilyList>>("FamilyDetailList");
                }

                if (this.EmployeeFamilyId > 0)
                {
                    if (!this.AllowDelete)
                    {
                        TempData["ErrorMessage"] = "You do not have permission to delete";
                        return this.RedirectToPage("./Index", "", new { empid = Core.Common.Common.Encode(this.hmEmployeeId.ToString()), flag = 1 });
                    }

                    result = await this.DBObject.EmployeeFamilyDetailRemove(this.EmployeeFamilyId, SecuritySession.UserProfile.OrgId);
                    // The session copy is pruned only after the database reports 1; if the row
                    // isn't in the copy, the list is left alone.
                    if (result == 1)
                    {
                        if (this.FamilyList != null && this.FamilyList.Count > 0 && this.FamilyList.Any(e => e.familyId == this.EmployeeFamilyId))
                        {
                            GetFamilyList item = this.FamilyList.AsEnumerable().FirstOrDefault(e => e.familyId == this.EmployeeFamilyId);
                            this.FamilyList.Remove(item);
                            this.HttpContext.Session.SetComplexData("FamilyDetailList", this.FamilyList);
                        }
                    }

                    // Known results: -101 and -1 set an error, and 1 sets success and writes an
                    // audit entry. Any other value sets no message.
                    switch (result)
                    {
                        case -101:
                            {
                                TempData["ErrorMessage"] = "Error in Deletion";
                                break;
                            }

                        case -1:
                            {
                                TempData["ErrorMessage"] = "Referred record cannot be deleted";
                                break;
                            }

                        case 1:
                            {
                                TempData["Message"] = "Deleted Successfully";
                                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                                {
                                    await AuditHelper.CreateAuditActivityLog(
                                        SecuritySession.UserProfile.OrgId,
                                        SecuritySession.UserProfile.UserId,
                                        SecuritySession.UserProfile.SessionId,
                                        20035,
                                        "Delete",
                                        0,
                                        this.Name,
                                        3,
                                        2023,
                                        false,
                                        false,
                                        null);
                                }

                                break;
                            }
                    }
                }
                else
                {
                    // TempoId comes from the form binding, not from familyemp; if no row has that
                    // TempId, the handler reports a deletion error.
                    if (familyemp <= 0 && this.FamilyList != null && this.FamilyList.Count > 0 && this.FamilyList.Any(e => e.TempId == this.TempoId))
                    {
                        GetFamilyList item = this.FamilyList.AsEnumerable().FirstOrDefault(e => e.TempId == this.TempoId);
                        this.FamilyList.Remove(item);
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(
                                SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId,
                                20035,
                                "Delete",
                                0,
                                this.Name,
                                3,
                                2023,
                                false,
                                false,
                                null);
                        }

                        this.HttpContext.Session.SetComplexData("FamilyDetailList", this.FamilyList);
                        TempData["Message"] = "Deleted Successfully";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Deletion";
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error in loading";
                Log.Error(ex, ex.Message);
            }

            return this.RedirectToPage("./Index", "", new { empid = Core.Common.Common.Encode(this.hmEmployeeId.ToString()), flag = 1 });
        }
    }
}
