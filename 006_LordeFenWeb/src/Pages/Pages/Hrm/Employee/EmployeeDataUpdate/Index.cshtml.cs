/*
 * Serves a Razor Pages screen where the user picks a category and subcategory of employee data,
 * with company, department, department-group, type, status and location lists, plus paging and
 * range values bound from the posted form. The constructor resolves the connection settings,
 * screen title and update permission, then fills the dropdown lists. OnGet fills them again and
 * records the user's location. Most lists come in pairs: a Bind* method returns a
 * List<SelectListItem> for server rendering, and an OnGet* handler returns the same rows as JSON
 * for page scripts. Most queries are limited to the signed-in user's organization, which is read
 * from SecuritySession.
 */
#nullable disable
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using System.Text.Json;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeDataUpdate
{

    [RequestFormLimits(ValueCountLimit = 10000)]
    public partial class IndexModel : MasterPageModel
    {
        private readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment Env;
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options. Every clConn and EmployeeUpdateDB this page creates reads it, so it
        /// must be set before any query runs.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Set once in the constructor from the Update permission check for this task. It has no
        /// BindProperty, so posted form data cannot change it.
        /// </summary>
        public bool AllowUpdate { get; set; }
        public string ScreenName { get; set; }

        [BindProperty] public string Code { get; set; }

        /// <summary>
        /// SupportsGet lets this bind on GET requests too, so the subcategory JSON handler can read
        /// it from the query string. The other BindProperty members bind only on non-GET requests.
        /// </summary>
        [BindProperty(SupportsGet = true)] public int CategoryId { get; set; }
        [BindProperty] public string CategoryText { get; set; }
        [BindProperty] public List<SelectListItem> ddlCategory { get; set; }

        /// <summary>
        /// SubCategoryText, not this id, is the key LoadGridDropDownList looks up in its query map.
        /// </summary>
        [BindProperty] public int SubCategoryId { get; set; }
        [BindProperty] public string SubCategoryText { get; set; }

        [BindProperty] public long PageNumber { get; set; }
        /// <summary>
        /// Nullable, so an empty form field binds as null instead of adding a model-state error the
        /// way an empty value for a non-nullable long would.
        /// </summary>
        [BindProperty] public long? FromValue { get; set; }
        [BindProperty] public long? ToValue { get; set; }
        [BindProperty] public short DisplayRecord { get; set; }
        [BindProperty] public List<SelectListItem> ddlSubCategory { get; set; }

        [BindProperty] public int CompanyId { get; set; }
        [BindProperty] public List<SelectListItem> ddlCompany { get; set; }

        [BindProperty] public int DepartmentGroupId { get; set; }
        [BindProperty] public List<SelectListItem> ddlDepartmentGroup { get; set; }

        [BindProperty] public int DepartmentId { get; set; }
        [BindProperty] public List<SelectListItem> ddlDepartment { get; set; }

        [BindProperty] public int TypeId { get; set; }
        [BindProperty] public List<SelectListItem> ddlType { get; set; }

        [BindProperty] public int StatusId { get; set; }
        [BindProperty] public List<SelectListItem> ddlStatus { get; set; }

        [BindProperty] public int LocationId { get; set; }
        [BindProperty] public List<SelectListItem> ddlLocation { get; set; }

        [BindProperty] public bool IsBlankEmployeeData { get; set; }

        [BindProperty] public int GridId { get; set; }
        [BindProperty] public List<SelectListItem> ddlGrid { get; set; }
        /// <summary>
        /// Posted grid rows. The class-level RequestFormLimits raises the form value count cap from
        /// the framework default of 1024 to 10000, so a large list of rows can bind.
        /// </summary>
        [BindProperty] public List<EmployeeData> _lstEmployeeDetails { get; set; }

        /// <summary>
        /// Returns a new EmployeeUpdateDB on each call, built from the current strConnectionString.
        /// Callers share no instance.
        /// </summary>
        public EmployeeUpdateDB EmployeeDataUpdateService()
        {
            return new EmployeeUpdateDB(strConnectionString);
        }
        [BindProperty] public int IdLocation { get; set; }
        /// <summary>
        /// The order matters. strConnectionString is assigned first because SetScreenTitle and
        /// every query behind BindDropDownList depend on it. The base class still receives the
        /// injected options value, not the one read from configuration.
        /// </summary>
        public IndexModel(Microsoft.AspNetCore.Hosting.IWebHostEnvironment _environment, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            Env = _environment;
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.EmployeeDataUpdate, strConnectionString);
            AllowUpdate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeDataUpdate, PermissionType.Update);
            // Property binding happens after construction, so CategoryId is still 0 here, and
            // BindSubcategoryDropDownList queries with the name of EmployeeParam value 0. A model
            // is constructed for every request, so these queries run before any handler, the JSON
            // handlers included.
            BindDropDownList();
        }

        #region " Database Save Operation"
        /// <summary>
        /// Creates a new clConn on every read. In the Bind methods, the ExecuteSQLAsync call and
        /// each GetSqlParam call each work on their own instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        #endregion " Database Save Operation"

        #region " Page Load Events "
        /// <summary>
        /// Runs after binding, so the second BindDropDownList call sees a CategoryId supplied in
        /// the query string, and the subcategory list matches it. IdLocation is taken from the
        /// session profile, not from the request.
        /// </summary>
        public void OnGet()
        {
            BindDropDownList();
            IdLocation = SecuritySession.UserProfile.LocationId;
        }

        /// <summary>
        /// Fills eight lists in this order. ddlGrid is not assigned here, and neither are the
        /// selected-id properties.
        /// </summary>
        public void BindDropDownList()
        {
            ddlDepartment = BindOrganizationDepartmentDropDownList();
            ddlType = BindEmployeeTypeDropDownList();
            ddlStatus = BindStatusDropDownList();
            ddlLocation = BindLocationDropDownList();
            ddlDepartmentGroup = BindDepartmentGroupDropDownList();
            ddlCompany = BindEmployeeCompanyDropDownList();
            ddlCategory = BindEmployeeDataTypeDropDownList();
            ddlSubCategory = BindSubcategoryDropDownList();
        }

        public List<SelectListItem> BindOrganizationDepartmentDropDownList()
        {
            var rIsObsolete = false;
            string sQuery = SingletonSQL.OrganizationDepartmentSQL.ToString();
            var lstddlOrganizationDepartment = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,"4"),
            }).Result;
            return lstddlOrganizationDepartment.ToList();
        }

        /// <summary>
        /// JSON twin of BindOrganizationDepartmentDropDownList. It runs the same query with the
        /// same parameters, and the client receives the rows in the order the SQL returns them.
        /// </summary>
        public JsonResult OnGetBindOrganizationDepartmentDropDownList()
        {
            var rIsObsolete = false;
            string sQuery = SingletonSQL.OrganizationDepartmentSQL.ToString();
            var lstddlOrganizationDepartment = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,"4"),
            }).Result;
            return new JsonResult(lstddlOrganizationDepartment);
        }

        /// <summary>
        /// Same three-parameter pattern, run against the employee type query. The local variable
        /// name is reused from the department method, but the rows are employee types.
        /// </summary>
        public List<SelectListItem> BindEmployeeTypeDropDownList()
        {
            var rIsObsolete = false;
            string sQuery = SingletonSQL.EmployeeTypeSQL.ToString();
            var lstddlOrganizationDepartment = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,"4"),
            }).Result;
            return lstddlOrganizationDepartment.ToList();
        }

        /// <summary>
        /// JSON twin of BindEmployeeTypeDropDownList, used when the page reloads the type list
        /// without a full postback.
        /// </summary>
        public JsonResult OnGetBindEmployeeTypeDropDownList()
        {
            var rIsObsolete = false;
            string sQuery = SingletonSQL.EmployeeTypeSQL.ToString();
            var lstddlOrganizationDepartment = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,"4"),
            }).Result;
            return new JsonResult(lstddlOrganizationDepartment);
        }

        public List<SelectListItem> BindStatusDropDownList()
        {
            var rIsObsolete = false;
            string sQuery = SingletonSQL.StatusSQL.ToString();
            var lstddlOrganizationDepartment = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,"4"),
            }).Result;
            return lstddlOrganizationDepartment.ToList();
        }

        /// <summary>
        /// JSON twin of BindStatusDropDownList.
        /// </summary>
        public JsonResult OnGetBindStatusDropDownList()
        {
            var rIsObsolete = false;
            string sQuery = SingletonSQL.StatusSQL.ToString();
            var lstddlOrganizationDepartment = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,"4"),
            }).Result;
            return new JsonResult(lstddlOrganizationDepartment);
        }

        /// <summary>
        /// Same pattern, run against the location query. It is not narrowed to the session
        /// LocationId; only the department group list uses that.
        /// </summary>
        public List<SelectListItem> BindLocationDropDownList()
        {
            var rIsObsolete = false;
            string sQuery = SingletonSQL.LocationSQL.ToString();
            var lstddlOrganizationDepartment = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,"4"),
            }).Result;
            return lstddlOrganizationDepartment.ToList();
        }

        /// <summary>
        /// JSON twin of BindLocationDropDownList.
        /// </summary>
        public JsonResult OnGetBindLocationDropDownList()
        {
            var rIsObsolete = false;
            string sQuery = SingletonSQL.LocationSQL.ToString();
            var lstddlOrganizationDepartment = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,"4"),
            }).Result;
            return new JsonResult(lstddlOrganizationDepartment);
        }

        /// <summary>
        /// The configuration value must parse as "True" or "False" in any letter case. Any other
        /// text makes bool.Parse throw a FormatException, and a null value throws an
        /// ArgumentNullException, so the whole page fails to construct.
        /// </summary>
        public List<SelectListItem> BindDepartmentGroupDropDownList()
        {
            bool departmentGroup = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
            var rIsObsolete = false;
            string sQuery = "";
            if (departmentGroup == true)
            {
                // In location-wise mode, the session LocationId is appended as text, followed by a
                // fixed filter and sort. For LocationId 7, the query is the base text, then "7",
                // then " WHERE IsObsolete=0 AND OrgId=@rOrgId order by title". The obsolete check
                // is written into the text here, although @rIsObsolete is still sent.
                sQuery = SingletonSQL.GetDepartmentGroupIdWiseSQL.ToString() + SecuritySession.UserProfile.LocationId + " WHERE IsObsolete=0 AND OrgId=@rOrgId order by title";
            }
            else
            {
                sQuery = SingletonSQL.DepartmentGroupSQL.ToString();
            }
            var lstddlDepartmentGroup = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,"4"),
            }).Result;
            return lstddlDepartmentGroup.ToList();
        }

        /// <summary>
        /// JSON twin of BindDepartmentGroupDropDownList. It reads the same configuration setting,
        /// so it carries the same parse failure cases and the same location-wise text building.
        /// </summary>
        public JsonResult OnGetBindDepartmentGroupDropDownList()
        {
            bool departmentGroup = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise"));
            var rIsObsolete = false;
            string sQuery = "";
            if (departmentGroup == true)
            {
                sQuery = SingletonSQL.GetDepartmentGroupIdWiseSQL.ToString() + SecuritySession.UserProfile.LocationId + " WHERE IsObsolete=0 AND OrgId=@rOrgId order by title";
            }
            else
            {
                sQuery = SingletonSQL.DepartmentGroupSQL.ToString();
            }
            var lstddlDepartmentGroup = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,"4"),
            }).Result;
            return new JsonResult(lstddlDepartmentGroup);
        }

        /// <summary>
        /// Same three-parameter pattern, run against the employee company query.
        /// </summary>
        public List<SelectListItem> BindEmployeeCompanyDropDownList()
        {
            var rIsObsolete = false;
            string sQuery = SingletonSQL.EmployeeCompanySQL.ToString();
            var lstddlOrganizationDepartment = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,"4"),
            }).Result;
            return lstddlOrganizationDepartment.ToList();
        }

        /// <summary>
        /// JSON twin of BindEmployeeCompanyDropDownList.
        /// </summary>
        public JsonResult OnGetBindEmployeeCompanyDropDownList()
        {
            var rIsObsolete = false;
            string sQuery = SingletonSQL.EmployeeCompanySQL.ToString();
            var lstddlOrganizationDepartment = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, rIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatusTypeId",SqlDbType.Int,"4"),
            }).Result;
            return new JsonResult(lstddlOrganizationDepartment);
        }
        /// <summary>
        /// Builds the category list in code, not from the database. Each item's Text is the
        /// EmployeeParam member name and its Value is that member's integer. That integer later
        /// binds back into CategoryId, and both the subcategory lookup and LoadGridDropDownList
        /// read it.
        /// </summary>
        public List<SelectListItem> BindEmployeeDataTypeDropDownList()
        {
            var ddlEmployeeDataTypeList = new List<SelectListItem>();
            ddlEmployeeDataTypeList.Add(new SelectListItem() { Text = EmployeeParam.EmployeeCommunications.ToString(), Value = ((int)EmployeeParam.EmployeeCommunications).ToString() });
            ddlEmployeeDataTypeList.Add(new SelectListItem() { Text = EmployeeParam.EmployeeMaster.ToString(), Value = ((int)(EmployeeParam.EmployeeMaster)).ToString() });
            ddlEmployeeDataTypeList.Add(new SelectListItem() { Text = EmployeeParam.EmployeeJobDetail.ToString(), Value = ((int)(EmployeeParam.EmployeeJobDetail)).ToString() });
            ddlEmployeeDataTypeList.Add(new SelectListItem() { Text = EmployeeParam.EmployeePersonalDetail.ToString(), Value = ((int)(EmployeeParam.EmployeePersonalDetail)).ToString() });
            return ddlEmployeeDataTypeList;
        }

        /// <summary>
        /// JSON twin of BindEmployeeDataTypeDropDownList. It returns the same four items in the
        /// same order.
        /// </summary>
        public JsonResult OnGetBindEmployeeDataTypeDropDownList()
        {
            var ddlEmployeeDataTypeList = new List<SelectListItem>();
            ddlEmployeeDataTypeList.Add(new SelectListItem() { Text = EmployeeParam.EmployeeCommunications.ToString(), Value = ((int)EmployeeParam.EmployeeCommunications).ToString() });
            ddlEmployeeDataTypeList.Add(new SelectListItem() { Text = EmployeeParam.EmployeeMaster.ToString(), Value = ((int)(EmployeeParam.EmployeeMaster)).ToString() });
            ddlEmployeeDataTypeList.Add(new SelectListItem() { Text = EmployeeParam.EmployeeJobDetail.ToString(), Value = ((int)(EmployeeParam.EmployeeJobDetail)).ToString() });
            ddlEmployeeDataTypeList.Add(new SelectListItem() { Text = EmployeeParam.EmployeePersonalDetail.ToString(), Value = ((int)(EmployeeParam.EmployeePersonalDetail)).ToString() });
            return new JsonResult(ddlEmployeeDataTypeList);
        }

        /// <summary>
        /// Turns CategoryId into a picklist name by casting it to EmployeeParam and calling
        /// ToString. An integer that matches no member becomes its digits as text, so the query
        /// looks up that digit string as a name and returns whatever rows match it.
        /// </summary>
        public List<SelectListItem> BindSubcategoryDropDownList()
        {
            EmployeeParam method = (EmployeeParam)CategoryId;
            string GetEnumStringValue = method.ToString();
            string sQuery = LordeFen.Infrastructure.Business.Hrm.EmployeeDA.SingletonSQL.GetPickListValuesSQL.ToString();
            var lstddlsubcategory = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, "0"),
                clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar, GetEnumStringValue),
            }).Result;
            return lstddlsubcategory.ToList();
        }

        /// <summary>
        /// JSON twin of BindSubcategoryDropDownList. Because CategoryId supports GET binding, a
        /// request carrying CategoryId in the query string gets that category's subcategories.
        /// </summary>
        public JsonResult OnGetBindSubcategoryDropDownList()
        {
            EmployeeParam method = (EmployeeParam)CategoryId;
            string GetEnumStringValue = method.ToString();
            string sQuery = LordeFen.Infrastructure.Business.Hrm.EmployeeDA.SingletonSQL.GetPickListValuesSQL.ToString();
            var lstddlsubcategory = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, "0"),
                clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar, GetEnumStringValue),
            }).Result;
            return new JsonResult(lstddlsubcategory);
        }

        public JsonResult OnGetDepartmentGroupChange(string DepartmentGroupId)
        {
            try
            {
                DepartmentGroupId = DepartmentGroupId.Replace("'", "");
                var rIsObsolete = false;
                string sQuery = LordeFen.Infrastructure.Business.Hrm.EmployeeDA.SingletonSQL.GetDepartmentGroupChangeSQL.ToString();
                var lstddlDepartmentGroup = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
                {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.NVarChar, ""+rIsObsolete.ToString()+""),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rDepartmentGroupIds",SqlDbType.NVarChar, ""+DepartmentGroupId.ToString()+""),
                }).Result;
                return new JsonResult(lstddlDepartmentGroup);
            }
            catch (Exception ex)
            {
                // Any failure, including a null DepartmentGroupId reaching Replace, is logged, and
                // the handler returns JSON 0 instead of an array. Page scripts must therefore tell
                // a number apart from a list.
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);

        }

        private async Task<List<SelectListItem>> LoadGridDropDownList()
        {
            List<SelectListItem> Items = new List<SelectListItem>();
            var sqlQueryMap = new Dictionary<string, string>
            {
                {"Gender", SingletonSQL.GenderSQL.ToString()},
                {"Religion", SingletonSQL.ReligionSQL.ToString()},
                {"MaritalStatus", SingletonSQL.MaritalStatusConfigurationSQL.ToString()},
                {"BloodGroup", SingletonSQL.BloodGroupSQL.ToString() },
                {"Nationality", SingletonSQL.EmployeeNationalitySQL.ToString()},
                {"Qualification", SingletonSQL.EmployeeQualificationSQL.ToString()},
                {"EmployeeGroup", SingletonSQL.EmployeeGroupSQL.ToString() },
                {"OrganizationDepartment", SingletonSQL.OrganizationDepartmentSQL.ToString() },
                {"EmployeeDesignation", SingletonSQL.EmployeeDesignationSQL.ToString()},
                {"ReportingMangerEmployee", SingletonSQL.ReportingManagerEmployeeListSQL.ToString() },
                {"EmployeeType", SingletonSQL.EmployeeTypeSQL.ToString() },
                {"JobTitle", SingletonSQL.EmployeeJobTitleSQL.ToString() },
                {"MedicalCoverage", SingletonSQL.EmployeeMedicalCoverageSQL.ToString()},
                {"Skill", "SELECT Id AS Value, Title AS Text FROM sHrm.tSkillMaster WHERE IsObsolete = @rIsObsolete ORDER BY Id" },
                {"EmployeeCompany", SingletonSQL.EmployeeCompanySQL.ToString()},
                {"DesignatedPosition", SingletonSQL.DesignatedPositionSQL.ToString()},
                {"LegalEntity", SingletonSQL.EmployeeLegalEntitySQL.ToString()},
                {"ProcessType", SingletonSQL.ProcessTypeSQL.ToString() },
                {"Grade", SingletonSQL.EmployeeGradeSQL.ToString()},
                {"EmployeeSubType", SingletonSQL.EmployeeSubTypeSQL.ToString()},
                {"WorkLocation", SingletonSQL.EmployeeWorkLocationSQL.ToString()}
            };

            if (CategoryId >= 1 && CategoryId <= 4)
            {
                // Throws ArgumentNullException if SubCategoryText is null, but only when
                // CategoryId is already in range.
                if (sqlQueryMap.TryGetValue(SubCategoryText, out var sQuery))
                {
                    var sqlParameters = new List<SqlParameter>
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                    };

                    // Only the mapped queries whose text mentions @rOrgId get that parameter. The
                    // others, such as the inline Skill query, receive just @rIsObsolete.
                    if (sQuery.Contains("@rOrgId"))
                    {
                        sqlParameters.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                    }
                    var resultData = await clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, sqlParameters.ToArray());
                    return resultData.ToList();
                }
            }
            return new List<SelectListItem>();
        }

        /// <summary>
        /// Converts any object to text and parses it with NumberStyles.Any under the invariant
        /// culture. So "1,234.5", " 3e2 " and "(12)" count as numeric, while null becomes an empty
        /// string and returns false.
        /// </summary>
        public bool IsNumeric(object Expression)
        {
            double retNum;
            bool isNum = Double.TryParse(Convert.ToString(Expression), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out retNum);
            return isNum;
        }

        public JsonResult OnGetCategoryChange(string CategoryName)
        {
            try
            {
                CategoryName = CategoryName.Replace("'", "");
                string sQuery = SingletonSQL.GetPickListValuesSQL.ToString();
                var lstddlsubcategory = clConnObj.ExecuteSQLAsync<SelectListItem>(sQuery, CommandType.Text, new SqlParameter[]
                {
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, "0"),
                clConnObj.GetSqlParam("@rName",SqlDbType.NVarChar, ""+CategoryName.ToString()+""),
                }).Result;
                return new JsonResult(lstddlsubcategory);
            }
            catch (Exception ex)
            {
                // Logs the full exception text. The handler then returns JSON 1, not the 0 that
                // OnGetDepartmentGroupChange returns, so callers of each handler must check for
                // their own failure value.
                Log.Error(ex.ToString());
            }
            return new JsonResult(1);

        }

        #endregion " Page Load Events "
    }
}
