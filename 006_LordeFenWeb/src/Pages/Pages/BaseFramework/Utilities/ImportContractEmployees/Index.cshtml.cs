/*
 * Lets a user save per-store-location default master selections, paste tab-separated employee
 * rows, check them and import them as contract employees, and download department, designation and
 * grade lists. A GET loads the dropdown lists, then applies defaults stored as a "Key=Value;"
 * string that OnPostByDefault writes. OnPostValidate turns the pasted text into a table with
 * PasteToGridView, runs header and per-row checks, and passes the set through LoadDataFromExcel
 * and CheckEmployeeAvaliblity to GetEmployeesDatas. That method maps rows into ImportEmployees
 * records, gathers every problem into ValidateEmp and saves the batch only when that text stays
 * empty; it needs the dropdown lists loaded earlier in the same request.
 */
using System.Data;
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportContractEmployees
{
    using ImportEmployees = LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees;
    /// <summary>
    /// Page model for the import screen; Razor Pages builds a new instance for each request. The id
    /// and list properties carry the current selections, and handlers that re-render the page call
    /// LoadDropDown and the two Fill methods again so the lists match the posted ids. ValidateEmp,
    /// ValidateGridmsg, dtExcelData and RecordNo are per-request working state shared by the
    /// validation and import methods, so those methods must run in the order OnPostValidate calls
    /// them.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        #region Properties
        /// <summary>
        /// Title from SetScreenTitle for the import-contract-employee screen id, set once in the
        /// constructor.
        /// </summary>
        public string ScreenName { get; set; }
        public bool AllowEdit;
        public bool AllowCreate;
        /// <summary>
        /// Count of rows turned into import records by the last pass of GetEmployeesDatas; used
        /// only to build the listrecord summary after a save.
        /// </summary>
        private int RecordNo;
        /// <summary>
        /// Filled from configuration in the constructor; every service property below builds its
        /// database object from this value, not from the options handed to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// LoadDataFromExcel sends the data through the duplicate-code check when this is 0 or 1;
        /// as an int it stays 0 unless the form posts another value, so that check is the usual
        /// path.
        /// </summary>
        [BindProperty]
        public int _Id { get; set; }

        [BindProperty]
        public string Code { get; set; }

        /// <summary>
        /// Concatenation of every row message built by ValidateForGrid; OnPostValidate only tests
        /// whether it is empty, so the text is not separated between rows.
        /// </summary>
        public string? ValidateGridmsg { get; set; }

        /// <summary>
        /// Running error text for the import: empty means no problem found, and every check appends
        /// with a newline. It starts null on each request and LoadDataFromExcel assigns it before
        /// the import methods test it, which is why those tests check both null and empty.
        /// </summary>
        public string ValidateEmp { get; set; }

        [BindProperty]
        public long UserId { get; set; }

        [BindProperty]
        public bool Permission { get; set; }

        /// <summary>
        /// Rows that failed ValidateForGrid, with their raw cell values and newline-joined
        /// messages, for the page to list.
        /// </summary>
        [BindProperty]
        public List<GetEmployeeList>? Validationlist { get; set; }

        /// <summary>
        /// The pasted data as a DataSet whose first table holds the rows; it is set to null
        /// whenever a check or the import fails.
        /// </summary>
        [BindProperty]
        public DataSet dtExcelData { get; set; }

        /// <summary>
        /// Summary text of pasted and imported row counts, set after a successful save.
        /// </summary>
        [BindProperty]
        public string? listrecord { get; set; }

        /// <summary>
        /// Raw pasted text: the first line holds the tab-separated headers and each later line one
        /// employee.
        /// </summary>
        [BindProperty]
        public string? ValidateTemplate { get; set; }

        /// <summary>
        /// Each list below is filled by LoadDropDown and pairs with the id property after it; the
        /// ids come from the form or, on a GET, from the saved defaults.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> TargetGroupList { get; set; }
        [BindProperty]
        public int TargetGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> CompanyList { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }
        [BindProperty]
        public List<SelectListItem> ProcessTypeList { get; set; }
        [BindProperty]
        public int ProcessTypeId { get; set; }
        /// <summary>
        /// Employee group list; pairs with EmpGroupId, not with EmployeeGroupId, which holds the
        /// employee type group.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> EmpGroupList { get; set; }
        [BindProperty]
        public int EmpGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> DepartmentList { get; set; }
        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public List<SelectListItem> DesigntionList { get; set; }
        [BindProperty]
        public int DesigntionId { get; set; }
        /// <summary>
        /// Employee type group list from LoadDropDown; its selected id is EmployeeGroupId.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> EmployeeTypeGroup { get; set; }
        /// <summary>
        /// Employee types for the selected type group, filled by FillEmployeeType rather than by
        /// LoadDropDown.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> EmployeeType { get; set; }
        /// <summary>
        /// Employee sub types for the selected type, filled by FillEmployeeSubType.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> EmployeeSubType { get; set; }
        [BindProperty]
        public List<SelectListItem> GradeList { get; set; }
        [BindProperty]
        public int GradeId { get; set; }
        [BindProperty]
        public List<SelectListItem> LegalEntityList { get; set; }
        [BindProperty]
        public int LegalEntityId { get; set; }
        /// <summary>
        /// Selected employee type group; FillEmployeeType uses it to load EmployeeType, and
        /// GetEmployeesDatas resolves its title through EmployeeTypeGroup.
        /// </summary>
        [BindProperty]
        public int EmployeeGroupId { get; set; }
        /// <summary>
        /// Selected employee type; drives FillEmployeeSubType and has its title resolved through
        /// EmployeeType.
        /// </summary>
        [BindProperty]
        public int EmployeeTypeId { get; set; }
        [BindProperty]
        public int EmployeeSubTypeId { get; set; }
        /// <summary>
        /// The constructor sets this true only when the configuration flag is on and the limit
        /// check returns -104. As a bound property, a value posted by the form replaces it before a
        /// POST handler runs; OnPostValidate runs its own limit check only while it is true.
        /// </summary>
        [BindProperty]
        public bool IsLicensedEmployee { get; set; }
        #endregion Properties
        #region Constructor
        /// <summary>
        /// Builds the screen title and license flag for every request. The async calls are waited
        /// on with .Result, and any exception is logged and swallowed, so the page is still built
        /// when the session or database call fails, leaving ScreenName and IsLicensedEmployee at
        /// whatever was set before the failure.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                // The service properties read strConnectionString, so it must be set before the
                // title lookup and the two license calls that follow.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportContractEmployee, strConnectionString);
                GetPermission();
                // Waits synchronously for the configuration flag; GetLicensedEmployee catches its
                // own errors and returns false, so only the limit call below can reach the catch.
                IsLicensedEmployee = GetLicensedEmployee().Result;
                // If this call throws, the assignments below are skipped and IsLicensedEmployee
                // keeps the raw configuration flag.
                int Limit = GradeObject.CheckLicencedEmployeeLimit(SessionHelper.SecuritySession.UserProfile.OrgId).Result;
                // Example: flag true and a result of -104 leaves true; flag true with any other
                // result, or flag false, gives false.
                if (Limit == -104 && IsLicensedEmployee)
                {
                    IsLicensedEmployee = true;
                }
                else
                {
                    IsLicensedEmployee = false;
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
        }
        #endregion Constructor
        #region Service Client
        /// <summary>
        /// Each read of these properties creates a new database object with the current connection
        /// string; one statement such as a getDataSetAsync call with GetSqlParam arguments
        /// therefore uses several separate instances, and none is kept between calls.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        private OrganizationDepartmentMasterDB dbObject { get { return new OrganizationDepartmentMasterDB(strConnectionString); } }
        private EmployeeDesignationDB EDObject { get { return new EmployeeDesignationDB(strConnectionString); } }
        private EmployeeDetailsDB GradeObject { get { return new EmployeeDetailsDB(strConnectionString); } }
        private ImportEmployeeDB ImportService { get { return new ImportEmployeeDB(strConnectionString); } }
        public SecurityDB SecurityServiceClient { get { return new SecurityDB(strConnectionString); } }
        #endregion Service Client
        #region Permission
        private void GetPermission()
        {

        }
        #endregion Permission
        #region Onget
        /// <summary>
        /// Loads the lists first and then applies the saved store-location defaults, which set the
        /// selected ids and fill the type and sub type lists for them.
        /// </summary>
        public async Task OnGet()
        {
            await LoadDropDown();
            await SetDefultvalue();
        }
        #endregion Onget
        #region Default value

        /// <summary>
        /// Reads the IsLicensedEmployee column from the first row of the organization's system
        /// configuration. Any failure, including a value Convert.ToBoolean cannot read, is logged
        /// and the method returns false.
        /// </summary>
        public async Task<bool> GetLicensedEmployee()
        {
            bool IsLicensedEmployee = false;
            try
            {
                DataSet dsData = await SecurityServiceClient.GetSystemConfiguration(LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId));
                // The first row is only read when CheckDsIsNull returns true for the set.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsData))
                {
                    // Convert.ToBoolean on a string accepts only "True" or "False" in any letter
                    // case, so a stored "1" throws FormatException and the method returns false.
                    IsLicensedEmployee = Convert.ToBoolean(dsData.Tables[0].Rows[0]["IsLicensedEmployee"].ToString());

                }

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return IsLicensedEmployee;
        }
        /// <summary>
        /// Reads the default string saved for the user's store location and copies each known key
        /// into its id property. The string has the shape
        /// "EmployeetypeGroupId=3;EmployeetypeId=7;...;" as OnPostByDefault writes it; unknown keys
        /// are ignored and a missing key leaves its property unchanged. Exceptions are not caught
        /// here, so they end OnGet.
        /// </summary>
        public async Task SetDefultvalue()
        {
            // spGetLocationSetting is run as command text with the store location id as its only
            // parameter.
            string sqlCommand = IpStoredProcedures.spGetLocationSetting;
            DataSet dsData = new DataSet();

            dsData = await clConnObj.getDataSetAsync(sqlCommand, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()) });
            if (dsData.Tables[0] != null)
            {
                var dt = new DataTable();
                dt = dsData.Tables[0];
                // Only the first column of the first row is read; any other rows are ignored.
                if (dt.Rows.Count > 0)
                {
                    string commanstring = dt.Rows[0][0].ToString();

                    // Example: "EmployeeGradeId=5;" splits into "EmployeeGradeId=5" and a final
                    // empty piece. The empty piece splits on '=' into one element, so reading its
                    // value throws inside the empty catch, both strings stay "", and no key
                    // matches.
                    string[] NewComman1 = commanstring.Split(';');
                    for (int i = 0; i <= NewComman1.Length - 1; i++)
                    {
                        string HederString = "";
                        string Valuestring = "";

                        // A piece such as "EmployeeGradeId=5=9" keeps only "5"; text after a
                        // second '=' is dropped.
                        string[] NewComman = NewComman1[i].Split('=');
                        if (NewComman[0].ToString() != "")
                        {
                            HederString = NewComman[0].ToString();
                        }
                        // Guards pieces that contain no '='; the value then stays "" and the key
                        // is still compared below.
                        try
                        {
                            if (NewComman[1].ToString() != "")
                            {
                                Valuestring = NewComman[1].ToString();
                            }
                        }
                        catch
                        {

                        }
                        // int.Parse runs only for a matched key. A matched key with an empty or
                        // non-numeric value throws FormatException, which nothing in this method
                        // catches. Example: "EmployeeTargetGrpId=12" sets TargetGroupId to 12.
                        if (HederString == "EmployeeTargetGrpId")
                        {
                            TargetGroupId = int.Parse(Valuestring);

                        }
                        if (HederString == "EmployeeGroupId")
                        {
                            EmpGroupId = int.Parse(Valuestring);

                        }
                        if (HederString == "EmployeeDesignationId")
                        {
                            DesigntionId = int.Parse(Valuestring);

                        }
                        if (HederString == "EmployeeCompnayId")
                        {
                            CompanyId = int.Parse(Valuestring);

                        }
                        if (HederString == "EmployeelegalEntityId")
                        {
                            LegalEntityId = int.Parse(Valuestring);

                        }
                        if (HederString == "EmployeeProcesstypeId")
                        {
                            ProcessTypeId = int.Parse(Valuestring);

                        }
                        if (HederString == "EmployeeDepartmentId")
                        {
                            DepartmentId = int.Parse(Valuestring);

                        }
                        if (HederString == "EmployeeGradeId")
                        {
                            GradeId = int.Parse(Valuestring);

                        }
                        // A type group key also loads the type list, so the type dropdown is
                        // filled for the saved group without a client request.
                        if (HederString == "EmployeetypeGroupId")
                        {
                            EmployeeGroupId = int.Parse(Valuestring);
                            // FillEmployeeType already stores its result in EmployeeType; the
                            // assignment stores the same list again.
                            EmployeeType=await FillEmployeeType(EmployeeGroupId);
                        }
                        if (HederString == "EmployeetypeId")
                        {
                            EmployeeTypeId = int.Parse(Valuestring);
                            // Likewise the saved type loads the sub type list for that type.
                            EmployeeSubType=await FillEmployeeSubType(EmployeeTypeId);
                        }
                        if (HederString == "EmployeeSubtypeId")
                        {
                            EmployeeSubTypeId = int.Parse(Valuestring);

                        }
                    }
                }
            }
        }
        #endregion Default value

        #region  DropDownList
        /// <summary>
        /// Runs one command batch that returns nine result sets and maps them by position into
        /// EmpGroupList, EmployeeTypeGroup, CompanyList, DepartmentList, TargetGroupList,
        /// ProcessTypeList, DesigntionList, GradeList and LegalEntityList. Any error is logged and
        /// not rethrown.
        /// </summary>
        public async Task LoadDropDown()
        {
            try
            {
                bool IsObsolete = false;
                string sqlCommand = "select Id,Title from sHrm.tEmployeeGroupMaster where OrgId =@rOrgId and IsObsolete=@rIsObsolete";
                // Fragments from IpStoredProcedures go into the same batch, so they share the two
                // parameters below; adding, removing or reordering any part shifts every table
                // index used further down.
                sqlCommand += IpStoredProcedures.spEmployeeTypeGroupMastersList();
                sqlCommand += " select Id,Title from sHrm.tEmployeeCompanyMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                sqlCommand += IpStoredProcedures.spOrganizationDepartmentList();
                sqlCommand += " select Id,Title from sHrm.tTargetGroupMaster  where  OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                // Unlike the other hard-coded queries, process types are filtered only by
                // IsObsolete, not by organization.
                sqlCommand += " select Id,Title from sCommon.tProcessTypeMaster where IsObsolete=@rIsObsolete ";
                sqlCommand += IpStoredProcedures.spEmployeeDesignationList();
                sqlCommand += " select Id,Title from sHrm.tGradeMaster where IsObsolete=@rIsObsolete and OrgId=@rOrgId";
                sqlCommand += IpStoredProcedures.spLegalEntityGetById();



                // IsObsolete is false, so "False" is sent for the bit parameter and only rows not
                // marked obsolete are asked for.
                var dsResult = await clConnObj.getDataSetAsync(sqlCommand, CommandType.Text, new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
                // With fewer than nine result sets the indexing below throws part-way; the catch
                // logs it, lists assigned before the failing index keep their new values and later
                // ones keep their old ones.
                if (dsResult!=null && dsResult.Tables.Count>0)
                {
                    EmpGroupList = DatasetTolist(dsResult.Tables[0]);
                    EmployeeTypeGroup = DatasetTolist(dsResult.Tables[1]);
                    CompanyList = DatasetTolist(dsResult.Tables[2]);
                    DepartmentList = DatasetTolist(dsResult.Tables[3]);
                    TargetGroupList = DatasetTolist(dsResult.Tables[4]);
                    ProcessTypeList = DatasetTolist(dsResult.Tables[5]);
                    DesigntionList = DatasetTolist(dsResult.Tables[6]);
                    GradeList = DatasetTolist(dsResult.Tables[7]);
                    LegalEntityList = DatasetTolist(dsResult.Tables[8]);
                }


            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);

            }
        }
        /// <summary>
        /// Turns a table with Id and Title columns into dropdown items, Id as the value and Title
        /// as the text. An empty or null table gives null, not an empty list, and a missing column
        /// is logged and also gives null; GetEmployeesDatas calls Where on these lists, so a null
        /// list there ends the import in its catch.
        /// </summary>
        public List<SelectListItem> DatasetTolist(DataTable dt)
        {
            List<SelectListItem> Items = null;
            try
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    Items = dt.AsEnumerable().Select(r => new SelectListItem
                    {
                        Value = r["Id"].ToString(),
                        Text = r["Title"].ToString()
                    }).ToList();


                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return Items;
        }
        /// <summary>
        /// Named page handler returning the employee types for a type group as JSON, for the page
        /// to refill its type dropdown. If an exception escapes, it returns a JSON empty string
        /// instead of a list.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeTypeGroup(int empgrouptypeId)
        {
            try
            {
                var Empsubtype = await FillEmployeeType(empgrouptypeId);
                return new JsonResult(Empsubtype);

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);

                return new JsonResult("");
            }
        }
        /// <summary>
        /// Loads employee types for the given group and the session organization, stores them in
        /// EmployeeType and returns that property. On a failure the error is logged and the
        /// previous EmployeeType value is returned, which may be null.
        /// </summary>
        public async Task<List<SelectListItem>> FillEmployeeType(int empgrouptypeId)
        {
            bool IsObsolete = false;
            try
            {
                var sqlCommand = IpStoredProcedures.spEmployeeTypeListByGroup();
                // The query text comes from IpStoredProcedures and runs as command text;
                // ExecuteSQLAsync hands the rows back as SelectListItem objects.
                var dsResult = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlCommand, CommandType.Text, new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, IsObsolete.ToString()), clConnObj.GetSqlParam("@EmpGroupTypeId",SqlDbType.Int, empgrouptypeId.ToString()),clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
                EmployeeType = dsResult.ToList();

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return EmployeeType;
        }
        /// <summary>
        /// Named page handler returning the sub types for an employee type as JSON; an escaping
        /// exception gives a JSON empty string.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeType(int emptype)
        {
            try
            {
                var Empsubtype = await FillEmployeeSubType(emptype);
                return new JsonResult(Empsubtype);
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);

                return new JsonResult("");
            }
        }
        /// <summary>
        /// Same pattern as FillEmployeeType for the sub types of one employee type: the result
        /// lands in EmployeeSubType, and a failure returns whatever that property already held.
        /// </summary>
        public async Task<List<SelectListItem>> FillEmployeeSubType(int emptype)
        {
            try
            {
                bool IsObsolete = false;
                var sqlCommand = IpStoredProcedures.spEmployeeSubTypeListByGroup();
                var dsResult = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlCommand, CommandType.Text, new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, IsObsolete.ToString()), clConnObj.GetSqlParam("@EmpTypeId",SqlDbType.Int, emptype.ToString()),clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
                EmployeeSubType = dsResult.ToList();

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return EmployeeSubType;
        }
        #endregion DropDownList

        #region Post
        /// <summary>
        /// Saves the current selections as the store location's default string and redirects to the
        /// page. EmployeeGroupId, EmployeeTypeId, EmployeeSubTypeId, TargetGroupId, ProcessTypeId
        /// and EmpGroupId must all be positive; company, legal entity, department, designation and
        /// grade are written as they are, including 0.
        /// </summary>
        public async Task<ActionResult> OnPostByDefault()
        {
            try
            {
                if (EmployeeTypeId > 0 && EmployeeSubTypeId > 0 && TargetGroupId > 0 && ProcessTypeId > 0 && EmpGroupId > 0 && EmployeeGroupId > 0)
                {

                    // The string starts empty, so the first block takes its else branch and every
                    // later block appends. Example result:
                    // "EmployeetypeGroupId=3;EmployeetypeId=7;EmployeeSubtypeId=2;EmployeeTargetGrpId=1;EmployeeGroupId=4;EmployeeDesignationId=0;..."
                    // with keys spelled exactly as SetDefultvalue compares them.
                    string commanstring = "";
                    if (commanstring != "")
                    {
                        commanstring = commanstring + "EmployeetypeGroupId=" + EmployeeGroupId.ToString() + ";";
                    }
                    else { commanstring = "EmployeetypeGroupId=" + EmployeeGroupId.ToString() + ";"; }
                    if (commanstring != "")
                    {
                        commanstring = commanstring + "EmployeetypeId=" + EmployeeTypeId.ToString() + ";";
                    }
                    else { commanstring = "EmployeetypeId=" + EmployeeTypeId.ToString() + ";"; }
                    if (commanstring != "")
                    {
                        commanstring = commanstring + "EmployeeSubtypeId=" + EmployeeSubTypeId.ToString() + ";";
                    }
                    else { commanstring = "EmployeeSubtypeId=" + EmployeeSubTypeId.ToString() + ";"; }
                    if (commanstring != "")
                    {
                        commanstring = commanstring + "EmployeeTargetGrpId=" + TargetGroupId.ToString() + ";";
                    }
                    else { commanstring = "EmployeeTargetGrpId=" + TargetGroupId.ToString() + ";"; }
                    if (commanstring != "")
                    {
                        commanstring = commanstring + "EmployeeGroupId=" + EmpGroupId.ToString() + ";";
                    }
                    else { commanstring = "EmployeeGroupId=" + EmpGroupId.ToString() + ";"; }
                    if (commanstring != "")
                    {
                        commanstring = commanstring + "EmployeeDesignationId=" + DesigntionId.ToString() + ";";
                    }
                    else { commanstring = "EmployeeDesignationId=" + DesigntionId.ToString() + ";"; }
                    if (commanstring != "")
                    {
                        commanstring = commanstring + "EmployeeCompnayId=" + CompanyId.ToString() + ";";
                    }
                    else { commanstring = "EmployeeCompnayId=" + CompanyId.ToString() + ";"; }
                    if (commanstring != "")
                    {
                        commanstring = commanstring + "EmployeelegalEntityId=" + LegalEntityId.ToString() + ";";
                    }
                    else { commanstring = "EmployeelegalEntityId=" + LegalEntityId.ToString() + ";"; }
                    if (commanstring != "")
                    {
                        commanstring = commanstring + "EmployeeProcesstypeId=" + ProcessTypeId.ToString() + ";";
                    }
                    else { commanstring = "EmployeeProcesstypeId=" + ProcessTypeId.ToString() + ";"; }
                    if (commanstring != "")
                    {
                        commanstring = commanstring + "EmployeeDepartmentId=" + DepartmentId.ToString() + ";";
                    }
                    else { commanstring = "EmployeeDepartmentId=" + DepartmentId.ToString() + ";"; }
                    if (commanstring != "")
                    {
                        commanstring = commanstring + "EmployeeGradeId=" + GradeId.ToString() + ";";
                    }
                    else { commanstring = "EmployeeGradeId=" + GradeId.ToString() + ";"; }

                    // ExecuteNonQuerySQL is called synchronously with the store location id and
                    // the whole string; SetDefultvalue reads this setting back on the next GET.
                    clConnObj.ExecuteNonQuerySQL("[sIp].[pStoreLocationSettingAdd]", new SqlParameter[] { clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()), clConnObj.GetSqlParam("@rCommanString", SqlDbType.VarChar, commanstring) });
                    // TempData keeps the message across the redirect.
                    TempData["Message"] = "Set Default Value Successful";
                    // Redirecting makes a browser refresh repeat the GET rather than the save, and
                    // the GET shows the newly saved defaults.
                    return RedirectToPage("./Index");

                }
                else
                {
                    // The page is rendered again, so the lists and the type and sub type lists are
                    // rebuilt for the posted ids before any message is chosen.
                    await LoadDropDown();
                    EmployeeType = await FillEmployeeType(EmployeeGroupId);
                    EmployeeSubType = await FillEmployeeSubType(EmployeeTypeId);
                    // Only the first failing check sets a message. This branch is entered when one
                    // of the six gate ids is not positive, so the Department, Designation and
                    // Grade checks after them are reached only when that id is negative.
                    if (EmployeeGroupId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Employee Type Group";
                        return Page();
                    }
                    if (EmployeeTypeId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Employee Type";
                        return Page();
                    }
                    if (EmployeeSubTypeId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Employee Sub Type";
                        return Page();
                    }
                    if (TargetGroupId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Target Group";
                        return Page();
                    }
                    if (ProcessTypeId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Process Type";
                        return Page();
                    }
                    if (EmpGroupId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Employee Group";
                        return Page();
                    }
                    if (DepartmentId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Department";
                        return Page();
                    }
                    if (DesigntionId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Designation";
                        return Page();
                    }
                    if (GradeId <= 0)
                    {
                        TempData["ErrorMessage"] = "Please select Grade";
                        return Page();
                    }

                }

            }
            catch (Exception ex)
            {
                // An exception anywhere above, including the save, shows a generic message and
                // falls through to re-render the page.
                TempData["ErrorMessage"] = "Error on Loading";
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        #endregion Post

        #region Upload popup data into datatable

        /// <summary>
        /// Checks and imports the pasted rows. Steps in order: reload lists, check the six
        /// selections, re-check the license limit, parse the text, check headers and file content,
        /// run per-row checks, cap at 200 rows, then hand the set to LoadDataFromExcel. Each
        /// failing step stores a message in TempData and re-renders the page; an exception anywhere
        /// shows "Error on Loading Data".
        /// </summary>
        public async Task<ActionResult> OnPostValidate()
        {
            try
            {
                // These lists must be loaded before LoadDataFromExcel runs, because
                // GetEmployeesDatas turns the selected ids into titles by searching them.
                await LoadDropDown();
                EmployeeType = await FillEmployeeType(EmployeeGroupId);
                EmployeeSubType = await FillEmployeeSubType(EmployeeTypeId);

                // A negative id passes this gate; GetEmployeesDatas then reports it as blank,
                // because its checks look for values above 0.
                if (EmployeeTypeId == 0 || EmployeeSubTypeId == 0 || TargetGroupId == 0 || ProcessTypeId == 0 || EmpGroupId == 0 || EmployeeGroupId == 0)
                {

                    if (EmployeeGroupId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Employee Type Group";
                        return Page();
                    }
                    if (EmployeeTypeId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Employee Type";
                        return Page();
                    }
                    if (EmployeeSubTypeId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Employee Sub Type";
                        return Page();
                    }
                    if (TargetGroupId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Target Group";
                        return Page();
                    }
                    if (ProcessTypeId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Process Type";
                        return Page();
                    }
                    if (EmpGroupId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Employee Group";
                        return Page();
                    }
                    if (DepartmentId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Department";
                        return Page();
                    }
                    if (DesigntionId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Designation";
                        return Page();
                    }
                    if (GradeId <= 0)
                    {
                        TempData["ErrorMessage"] = "Please select Grade";
                        return Page();
                    }
                }
                else
                {
                    // With the license flag on, a limit result of -104 stops the import before any
                    // parsing and shows the limit warning.
                    if (IsLicensedEmployee)
                    {
                        int Limit = await GradeObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId);
                        if (Limit == -104)
                        {
                            TempData["WarningTitle"] = "Warning !";
                            TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                            return Page();
                        }
                    }
                    DataSet ds = new DataSet();
                    // PasteToGridView always returns a set with one table, so dt is never null
                    // here; a null ValidateTemplate makes Split throw and ends in the outer catch.
                    ds = PasteToGridView(ValidateTemplate);
                    DataTable dt = ds.Tables[0];
                    if (dt != null)
                    {
                        string sqlCommand = IpStoredProcedures.pValidateGetFields();
                        // Fetches the field definitions registered under the functionality name
                        // "Importcontracter"; ExportToExcelCommon compares them with the pasted
                        // set.
                        DataSet dsResult = await clConnObj.getDataSetAsync(sqlCommand, CommandType.Text, new SqlParameter[]{clConnObj.GetSqlParam("@rFunctionalityName",SqlDbType.VarChar,"Importcontracter")});

                        string ValidateString = ExportToExcelCommon.ValidateImportFields(dsResult, ds);
                        if (ds.Tables.Count > 0)
                        {
                            // The header check is run again here and its result replaces the
                            // earlier one, then the file-content messages are appended.
                            ValidateString = ExportToExcelCommon.ValidateImportFields(dsResult, ds);
                            ValidateString += ExportToExcelCommon.ValidateImportFile(dt);
                            // Runs before ValidateString is tested, so Validationlist is filled
                            // even when header errors stop the request. It reads the Employee
                            // Code, FirstName, DateOfBirth, DateOfJoining, Gender and Status
                            // columns by name, so a set lacking any of them throws and ends in the
                            // outer catch.
                            ValidateForGrid(dt);





                        }
                        else
                        {
                            TempData["ErrorMessage"] = "No Data Found Please Copy  Paste Here";
                            return Page();
                        }

                        // Any header or file message stops the request before the row count and
                        // the row checks are looked at.
                        if (ValidateString != "")
                        {
                            TempData["ErrorMessage"] = ValidateString;
                            return Page();
                        }
                        if (dt.Rows.Count > 0)
                        {

                            // Example: 201 pasted data rows are rejected outright, while 200 go
                            // on; LoadDataFromExcel repeats the same cap.
                            if (dt.Rows.Count > 200)
                            {
                                TempData["ErrorMessage"] = "Please Copy and Paste only 200 Records.";
                                return Page();

                            }
                            else
                            {

                                // Any per-row message stops here; the page shows the
                                // Validationlist rows instead of a TempData message.
                                if (ValidateGridmsg != "")
                                {
                                    return Page();
                                }
                                else
                                {
                                    // Hands the parsed set to LoadDataFromExcel through
                                    // dtExcelData.
                                    dtExcelData = ds;
                                    await LoadDataFromExcel();

                                }


                            }

                        }
                        else
                        {
                            // Reached when the text has a header line but no data lines.
                            TempData["ErrorMessage"] = "No Record Found.";

                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                TempData["ErrorMessage"] = "Error on Loading Data";
            }
            return Page();
        }
        /// <summary>
        /// Checks every pasted row for required cells and date formats and builds a GetEmployeeList
        /// entry for each row with problems. Messages within a row are joined with newlines, and
        /// all row messages are appended without separators to ValidateGridmsg. The method changes
        /// no data and reads cells as strings, so DBNull cells count as blank.
        /// </summary>
        public void ValidateForGrid(DataTable dt)
        {

            List<GetEmployeeList> employeelist = new List<GetEmployeeList>();

            ValidateGridmsg = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string ValidateString = "";

                // Only "" and a single space count as blank. Two spaces pass this test, trim to
                // length 0 and are accepted, while a 45-character code is rejected because its
                // trimmed length exceeds 40.
                if (dt.Rows[i]["Employee Code"].ToString() != "" && dt.Rows[i]["Employee Code"].ToString() != " ")
                {
                    if (dt.Rows[i]["Employee Code"].ToString().Trim().Length > 40)
                    {

                        ValidateString = "You cannot Enter Employee code More then 40 character..";

                    }
                }
                else if (ValidateString != "")
                {
                    ValidateString = ValidateString + Environment.NewLine + "Employee code Cannot be blank";
                }
                else
                {
                    // The row message is still empty when the code is checked, so a blank code is
                    // always recorded through this branch.
                    ValidateString = "Employee code Cannot be blank";
                }
                if (dt.Rows[i]["FirstName"].ToString() != "" && dt.Rows[i]["FirstName"].ToString() != " ")
                {
                    if (dt.Rows[i]["FirstName"].ToString().Trim().Length > 200)
                    {

                        if (ValidateString != "")
                        {

                            ValidateString = ValidateString + Environment.NewLine + "You cannot Enter First Name More then 200 character..";

                        }
                        else
                        {
                            ValidateString = "You cannot Enter First Name More then 200 character..";
                        }
                    }

                }
                else if (ValidateString != "")

                {
                    ValidateString = ValidateString + Environment.NewLine + "First Name Cannot be blank";

                }
                else
                {
                    ValidateString = "First Name Cannot be blank";
                }
                if (dt.Rows[i]["DateOfBirth"].ToString() != "" && dt.Rows[i]["DateOfBirth"].ToString() != " ")
                {
                    DateTime s1;
                    // The exact pattern with the invariant culture needs a two-digit day and month
                    // and a four-digit year separated by '/', whatever the server culture; a
                    // single-digit day without a leading zero, or a '-' separator, fails.
                    bool flag = DateTime.TryParseExact(dt.Rows[i]["DateOfBirth"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out s1);
                    if (flag == false)
                    {

                        if (ValidateString != "")
                        {

                            ValidateString = ValidateString + Environment.NewLine + "Date Of Birth Not valid Formate";

                        }
                        else
                        {
                            ValidateString = "Date Of Birth Not valid Formate";
                        }
                    }
                }
                else if (ValidateString != "")
                {
                    ValidateString = ValidateString + Environment.NewLine + "Date Of Birth Cannot be blank";
                }
                else
                {
                    ValidateString = "Date Of Birth Cannot be blank";
                }
                if (dt.Rows[i]["DateOfJoining"].ToString() != "" && dt.Rows[i]["DateOfJoining"].ToString() != " ")
                {
                    DateTime s2;
                    bool flag = DateTime.TryParseExact(dt.Rows[i]["DateOfJoining"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out s2);
                    if (flag == false)
                    {

                        if (ValidateString != "")
                        {

                            ValidateString = ValidateString + Environment.NewLine + "Date Of Joining Not valid Formate";

                        }
                        else
                        {
                            ValidateString = "Date Of Joining Not valid Formate";
                        }
                    }
                }
                else if (ValidateString != "")
                {
                    ValidateString = ValidateString + Environment.NewLine + "Date Of Joining Cannot be blank";
                }
                else
                {
                    ValidateString = "Date Of Joining Cannot be blank";
                }
                // Gender and Status are only tested for blank here; GetEmployeesDatas later looks
                // Status up in the database.
                if (dt.Rows[i]["Gender"].ToString() == "" || dt.Rows[i]["Gender"].ToString() == " ")
                {
                    if (ValidateString != "")
                    {
                        ValidateString = ValidateString + Environment.NewLine + "Gender Cannot be blank";
                    }
                    else
                    {
                        ValidateString = "Gender Cannot be blank";
                    }
                }
                if (dt.Rows[i]["Status"].ToString() == "" || dt.Rows[i]["Status"].ToString() == " ")
                {

                    if (ValidateString != "")
                    {
                        ValidateString = ValidateString + Environment.NewLine + "Status Cannot be blank";
                    }
                    else
                    {
                        ValidateString = "Status Cannot be blank";
                    }
                }
                // A failing row keeps its raw cell text, including any carriage return left on the
                // last column, so the grid shows what was pasted.
                if (ValidateString != "")
                {
                    GetEmployeeList employee = new GetEmployeeList();
                    employee.EmployeeCode = dt.Rows[i]["Employee Code"].ToString();
                    employee.FirstName = dt.Rows[i]["FirstName"].ToString();
                    employee.Status = dt.Rows[i]["Status"].ToString();
                    employee.DOJ = dt.Rows[i]["DateOfJoining"].ToString();
                    employee.Gender = dt.Rows[i]["Gender"].ToString();
                    employee.DOB = dt.Rows[i]["DateOfBirth"].ToString();
                    employee.ErrorMessage = ValidateString;
                    employeelist.Add(employee);



                }
                // Rows without problems add an empty string, so ValidateGridmsg stays empty only
                // when every row passes.
                ValidateGridmsg += ValidateString;
            }

            Validationlist = employeelist;



        }
        /// <summary>
        /// Repeats the 200-row cap and the header and file checks on dtExcelData, then runs the
        /// duplicate-code check for _Id 0 or 1, or goes straight to GetEmployeesDatas for any other
        /// value. It writes ValidateEmp, which the later methods test, and reports problems through
        /// TempData.
        /// </summary>
        public async Task LoadDataFromExcel()
        {
            DataTable dtResult = new DataTable();
            dtResult = dtExcelData.Tables[0];
            // Returns with the message and leaves dtExcelData as it is; an empty table skips
            // everything below without any message.
            if (dtExcelData.Tables[0].Rows.Count > 200)
            {
                TempData["ErrorMessage"] = "You can not import more then 200  data";
                return;
            }


            if (dtResult.Rows.Count > 0)
            {
                string sqlCommand = IpStoredProcedures.pValidateGetFields();
                DataSet dsResult = await clConnObj.getDataSetAsync(sqlCommand, CommandType.Text, new SqlParameter[]{clConnObj.GetSqlParam("@rFunctionalityName",SqlDbType.VarChar,"Importcontracter")});
                // Resets ValidateEmp for this run; the file-content messages are appended to the
                // header messages, and only an empty total lets the import continue.
                ValidateEmp = ExportToExcelCommon.ValidateImportFields(dsResult, dtExcelData);
                ValidateEmp += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);

                if (ValidateEmp != "")
                {
                    TempData["ErrorMessage"] = ValidateEmp;

                    // Dropping the data set means a re-rendered page has no pasted rows to show.
                    dtExcelData = null;
                    return;
                }
                if (ValidateEmp == "")
                {
                    // With _Id at 0 or 1 the duplicate check decides whether GetEmployeesDatas
                    // runs, and this method returns after it; the direct call below runs only for
                    // other _Id values.
                    if (_Id == 1 || _Id == 0)
                    {
                        await CheckEmployeeAvaliblity(dtExcelData);
                        return;
                    }
                }
                if (ValidateEmp == "")
                {
                    await GetEmployeesDatas(dtExcelData);

                }
                else
                {

                    TempData["ErrorMessage"] = ValidateEmp;

                }

            }
        }

        /// <summary>
        /// Sends the pasted employee codes to the database as XML and stops the import when the
        /// procedure returns a message. The first cell of the first row is that message, with
        /// "&lt;br/&gt;" turned into newlines; an empty result lets GetEmployeesDatas run with the
        /// same set.
        /// </summary>
        public async Task CheckEmployeeAvaliblity(DataSet objDs)
        {
            XMLConversion objXml = new XMLConversion();
            StringBuilder sbr = new StringBuilder();
            string TempName = "ImportEmployee";
            sbr.Append("<Table>");
            // Rows with an empty code are skipped, so Id values, which are zero-based row indexes,
            // can have gaps. Example for two rows with codes E01 and E02: <Table><ImportEmployee
            // Id = '0' Code = 'E01' /><ImportEmployee Id = '1' Code = 'E02' /></Table>.
            for (int i = 0; i < 0 + objDs.Tables[0].Rows.Count; i++)
            {
                if (objDs.Tables[0].Rows[i]["Employee Code"].ToString() != "" && objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 0)
                {
                    sbr.Append("<" + TempName + " ");

                    sbr.Append("Id = '" + i.ToString() + "' ");
                    // The code passes through XMLConversion.ReplaceXMLSymbols before it goes
                    // inside the single-quoted attribute.
                    sbr.Append("Code = '" + objXml.ReplaceXMLSymbols(objDs.Tables[0].Rows[i]["Employee Code"].ToString()) + "' ");

                    sbr.Append("/>");
                }
            }
            sbr.Append("</Table>");

            string ValidatedEmployeeAvaliblity = "";
            // The builder always holds at least the Table tags, so this test is always true and
            // the procedure is always called.
            if (sbr.ToString() != "" && sbr.ToString() != null)
            {
                DataSet dsContactDetails;
                dsContactDetails = await clConnObj.getDataSetAsync("[sHrm].[pImportEmployeesValidate]", CommandType.StoredProcedure, new SqlParameter[]{clConnObj.GetSqlParam("@rXml",SqlDbType.VarChar, sbr.ToString())});
                // A result with no rows leaves the message empty and the import proceeds.
                if (dsContactDetails.Tables[0].Rows.Count > 0)
                {
                    ValidatedEmployeeAvaliblity = dsContactDetails.Tables[0].Rows[0][0].ToString().Replace("<br/>", Environment.NewLine);

                }
                if (ValidatedEmployeeAvaliblity != "")
                {
                    dtExcelData = null;
                    TempData["ErrorMessage"] = ValidatedEmployeeAvaliblity;

                }
                else if (ValidateEmp == "")
                {
                    // ValidateEmp is empty at this point when called from LoadDataFromExcel, so
                    // this is the normal path to the import.
                    await GetEmployeesDatas(objDs);

                }
                else
                {

                    TempData["ErrorMessage"] = ValidateEmp;
                    dtExcelData = null;
                }


            }
        }

        /// <summary>
        /// Turns each pasted row into an ImportEmployees record and saves the whole batch in one
        /// call only when no row produced a message. Per-row text comes from the cells; type group,
        /// type, sub type, target group, process type, employee group, company and legal entity
        /// come from the page selections; department, designation and grade use the cell when
        /// present and the page selection otherwise. Id columns are added to the table and filled
        /// as rows are read. Any exception clears the data set and reports its text.
        /// </summary>
        public async Task GetEmployeesDatas(DataSet objDs)
        {
            try
            {
                // objDs and dtExcelData now refer to the same DataSet, so the blank-row test
                // below, which reads dtExcelData, sees the same rows the loop writes to.
                dtExcelData = objDs;
                DataSet dssql = new DataSet();
                ImportEmployees objImport = new ImportEmployees();
                List<ImportEmployees> objEmpLicopy = new List<ImportEmployees>();

                DataSet dsColorVision = new DataSet();
                dsColorVision = await clConnObj.getDataSetAsync("[sExamination].[pColorVisionGet]", CommandType.StoredProcedure);
                DataSet wlds = new DataSet();
                wlds = await clConnObj.getDataSetAsync("[sCommon].[pWorkLocationGet]", CommandType.StoredProcedure, new SqlParameter[]{clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())});
                int i1 = 1;
                // i counts rows turned into records and is copied into RecordNo.
                int i = 0;

                // The id columns are added once; a set that already has GradeId reuses them.
                // "EMployeeGroupId" receives the type group id and "EmpGroupId" the employee group
                // id.
                if (!objDs.Tables[0].Columns.Contains("GradeId"))
                {
                    objDs.Tables[0].Columns.Add("GradeId", typeof(long));
                    objDs.Tables[0].Columns.Add("EMployeeGroupId", typeof(long));
                    objDs.Tables[0].Columns.Add("EmployeeTypeId", typeof(long));
                    objDs.Tables[0].Columns.Add("EmpSubTypeId", typeof(long));
                    objDs.Tables[0].Columns.Add("CompanyId", typeof(long));
                    objDs.Tables[0].Columns.Add("DepartmentId", typeof(long));
                    objDs.Tables[0].Columns.Add("DesignationId", typeof(long));
                    objDs.Tables[0].Columns.Add("TargetGroupId", typeof(long));
                    objDs.Tables[0].Columns.Add("EmpGroupId", typeof(long));
                    objDs.Tables[0].Columns.Add("LocationID", typeof(long));
                    objDs.Tables[0].Columns.Add("ProcessTypeId", typeof(long));
                    objDs.Tables[0].Columns.Add("ColorVisionId", typeof(long));
                    objDs.Tables[0].Columns.Add("WorkLocationId", typeof(long));
                    objDs.Tables[0].Columns.Add("LegalEntityId", typeof(long));
                    objDs.Tables[0].Columns.Add("NationalityId", typeof(long));

                }
                // Declared outside the loop, so a row with a blank Status keeps the StatusId found
                // for the previous row; the blank status is still reported further down.
                string StatusId = "";

                bool IsObsolete = false;
                // The result sets arrive in append order and are used by position: Tables[0] is
                // searched for department titles, Tables[1] for designation titles, Tables[2] for
                // grade titles and Tables[3] for nationality titles.
                string sqlCommand = IpStoredProcedures.spEmployeeStatusMasterGetByType();
                sqlCommand += IpStoredProcedures.spGradeMastersGetBy();
                sqlCommand += " select id,Title from sHrm.tGradeMaster where IsObsolete=@rIsObsolete and OrgId=@rOrgId";
                sqlCommand += " select id,Title from sHrm.tNationalityMaster where IsObsolete=@rIsObsolete and OrgId=@rOrgId";

                DataSet ds = await clConnObj.getDataSetAsync(sqlCommand, CommandType.Text, new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
                #region   Checking blank Records

                // The loop stops at the first row whose code, first name and date of birth are all
                // blank after trimming; rows after it are not read. Example: with ten data rows
                // and the eighth blank, seven records are built.
                for (int i2 = 0; i2 <= objDs.Tables[0].Rows.Count - 1; i2++)
                {
                    // Trim also removes a lone carriage return, so a blank line left by CRLF text
                    // counts as blank here.
                    if (String.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i2]["Employee Code"].ToString().Trim()) && String.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i2]["FirstName"].ToString().Trim()) && String.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i2]["DateOfBirth"].ToString().Trim()))
                    {
                        break;
                    }
                    #endregion

                    i1 = i1 + 1;
                    i = i + 1;

                    // A new record per row; it joins the batch even when the row has problems,
                    // because the batch is saved only if ValidateEmp stays empty.
                    objImport = new ImportEmployees();
                    objImport.OrgId = SecuritySession.UserProfile.OrgId;
                    objImport.CreatedUserId = SecuritySession.UserProfile.UserId;
                    // Every id column is reset to 0 for the row before any lookup writes the found
                    // id, so a row whose lookup fails keeps 0.
                    objDs.Tables[0].Rows[i2]["GradeId"] = 0;
                    objDs.Tables[0].Rows[i2]["EMployeeGroupId"] = 0;
                    objDs.Tables[0].Rows[i2]["EmployeeTypeId"] = 0;
                    objDs.Tables[0].Rows[i2]["EmpSubTypeId"] = 0;
                    objDs.Tables[0].Rows[i2]["CompanyId"] = 0;
                    objDs.Tables[0].Rows[i2]["DepartmentId"] = 0;
                    objDs.Tables[0].Rows[i2]["DesignationId"] = 0;
                    objDs.Tables[0].Rows[i2]["TargetGroupId"] = 0;
                    objDs.Tables[0].Rows[i2]["EmpGroupId"] = 0;
                    objDs.Tables[0].Rows[i2]["LocationID"] = 0;
                    objDs.Tables[0].Rows[i2]["ProcessTypeId"] = 0;
                    objDs.Tables[0].Rows[i2]["ColorVisionId"] = 0;
                    objDs.Tables[0].Rows[i2]["WorkLocationId"] = 0;
                    objDs.Tables[0].Rows[i2]["LegalEntityId"] = 0;
                    objDs.Tables[0].Rows[i2]["NationalityId"] = 0;

                    // When UID is the last pasted column its name ends in "\r", and TrimEnd drops
                    // the carriage return from the value; the UID section further down reads a
                    // column named plain "UID".
                    if (objDs.Tables[0].Columns.Contains("UID\r") && objDs.Tables[0].Rows[i2]["UID\r"] != null) { objImport.UID = objDs.Tables[0].Rows[i2]["UID\r"].ToString().TrimEnd(); }
                    objImport.WorkLocationId = 0;

                    #region Employee Code
                    if (objDs.Tables[0].Rows[i2]["Employee Code"].ToString() != "" && objDs.Tables[0].Rows[i2]["Employee Code"].ToString().Length > 0)
                    {

                        // Unlike ValidateForGrid, this length test uses the untrimmed text, so
                        // surrounding spaces count toward the 40 characters.
                        if (objDs.Tables[0].Rows[i2]["Employee Code"].ToString().Length > 40)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " You cannot Enter Employee code More then 40 character.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + i1.ToString() + " You cannot Enter Employee code More then 40 character.";
                            }

                        }
                        else
                        {
                            // Single quotes are removed, so "E'01" is stored as "E01".
                            objImport.EmpCode = objDs.Tables[0].Rows[i2]["Employee Code"].ToString().Replace("'", "");
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Employee code Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + i1.ToString() + " Employee code Cannot be blank.";
                    }
                    #endregion
                    #region FirstName
                    if (objDs.Tables[0].Rows[i2]["FirstName"].ToString() != "" && objDs.Tables[0].Rows[i2]["FirstName"].ToString().Length > 0)
                    {

                        if (objDs.Tables[0].Rows[i2]["FirstName"].ToString().Length > 200)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " You cannot Enter First Name More then 200 character.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + i1.ToString() + " You cannot Enter First Name More then 200 character.";
                            }
                        }
                        else
                        {
                            // Any "&amp;" is dropped first; ReplaceSpecialChar then re-encodes & >
                            // " < and ' into their '#' forms. The 200-character limit is checked
                            // on the raw text.
                            objImport.FirstName = ReplaceSpecialChar(objDs.Tables[0].Rows[i2]["FirstName"].ToString().Replace("&amp;", ""));
                        }

                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " First Name Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + i1.ToString() + "  First Name Cannot be blank.";
                    }

                    #endregion
                    #region Middlename
                    if (objDs.Tables[0].Columns.Contains("MiddleName"))
                    {
                        if (objDs.Tables[0].Rows[i2]["MiddleName"].ToString() != "" && objDs.Tables[0].Rows[i2]["MiddleName"].ToString().Length > 0)
                        {

                            // An absent column or empty MiddleName cell gives null rather than an
                            // empty string.
                            objImport.MiddleName = ReplaceSpecialChar(objDs.Tables[0].Rows[i2]["MiddleName"].ToString().Replace("&amp;", ""));
                        }
                        else
                        {
                            objImport.MiddleName = null;
                        }
                    }
                    else
                    {
                        objImport.MiddleName = null;
                    }
                    #endregion
                    #region LastName

                    if (objDs.Tables[0].Columns.Contains("LastName"))
                    {
                        if (objDs.Tables[0].Rows[i2]["LastName"].ToString() != "" && objDs.Tables[0].Rows[i2]["LastName"].ToString().Length > 0)
                        {

                            if (objDs.Tables[0].Rows[i2]["LastName"].ToString().Length > 200)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " You cannot Enter Last Name More then 200 character.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + i1.ToString() + " You cannot Enter Last Name More then 200 character.";
                                }
                            }
                            else
                            {
                                objImport.LastName = ReplaceSpecialChar(objDs.Tables[0].Rows[i2]["LastName"].ToString().Replace("&amp;", ""));
                            }

                        }
                        else
                        {
                            // A present but empty LastName cell gives a single space, while a
                            // missing column gives an empty string.
                            objImport.LastName = " ";
                        }
                    }
                    else
                    {
                        objImport.LastName = "";
                    }
                    #endregion
                    #region DOB

                    if (objDs.Tables[0].Columns.Contains("DateOfBirth"))
                    {
                        try
                        {
                            if (objDs.Tables[0].Rows[i2]["DateOfBirth"].ToString() != "" && objDs.Tables[0].Rows[i2]["DateOfBirth"].ToString() != null && objDs.Tables[0].Rows[i2]["DateOfBirth"].ToString().Length > 0)
                            {
                                // The date of birth is stored as the raw cell text; its dd/MM/yyyy
                                // format was checked in ValidateForGrid.
                                objImport.DateOfBirth = objDs.Tables[0].Rows[i2]["DateOfBirth"].ToString();

                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Date Of Birth  Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + i1.ToString() + " Date Of Birth Cannot be blank.";
                                }
                            }



                        }
                        catch
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Date Of Birth Cannot be Proper.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + i1.ToString() + " Date Of Birth Cannot be Proper.";
                            }

                        }
                    }

                    #endregion
                    #region DOJ
                    if (objDs.Tables[0].Columns.Contains("DateOfBirth"))
                    {
                        try
                        {
                            if (objDs.Tables[0].Rows[i2]["DateOfJoining"].ToString() != "" && objDs.Tables[0].Rows[i2]["DateOfJoining"].ToString() != null && objDs.Tables[0].Rows[i2]["DateOfJoining"].ToString().Length > 0)
                            {
                                // The date of joining is likewise stored as raw text; its format
                                // was checked earlier in ValidateForGrid.
                                objImport.DateOfJoining = objDs.Tables[0].Rows[i2]["DateOfJoining"].ToString();

                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Date Of Joining  Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + i1.ToString() + " Date Of Joining Cannot be blank.";
                                }
                            }



                        }
                        catch
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Date Of Joining  is not Proper.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + i1.ToString() + " Date Of Joining is not Proper.";
                            }

                        }
                    }
                    #endregion
                    #region Gender
                    if (objDs.Tables[0].Columns.Contains("Gender"))
                    {
                        if (objDs.Tables[0].Rows[i2]["Gender"].ToString() != "" && objDs.Tables[0].Rows[i2]["Gender"].ToString().Length > 0)
                        {

                            // Gender is passed on as written, with quotes and "&amp;" removed; no
                            // lookup is done here.
                            objImport.Gender = objDs.Tables[0].Rows[i2]["Gender"].ToString().Replace("'", "").Replace("&amp;", "");
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Gender  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + i1.ToString() + " Gender Cannot be blank.";
                        }
                    }
                    #endregion
                    #region Type Grout
                    if (EmployeeGroupId > 0)
                    {
                        // The title comes from the list loaded in this request; if the id is not
                        // in it, FirstOrDefault gives null and the id is still written to the row.
                        objImport.EmpTypeGroup = EmployeeTypeGroup.Where(m => m.Value == EmployeeGroupId.ToString()).Select(EmployeeTypeGroup => EmployeeTypeGroup.Text).FirstOrDefault();
                        objDs.Tables[0].Rows[i2]["EMployeeGroupId"] = EmployeeGroupId;
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Employee Type Group  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + i1.ToString() + " Employee Type Group Cannot be blank.";
                        }
                    }
                    #endregion
                    #region Type

                    if (EmployeeTypeId > 0)
                    {
                        // EmployeeType must have been filled for EmployeeGroupId earlier in the
                        // request, which OnPostValidate does before the import.
                        objImport.EmpType = EmployeeType.Where(m => m.Value == EmployeeTypeId.ToString()).Select(EmployeeType => EmployeeType.Text).FirstOrDefault();
                        objDs.Tables[0].Rows[i2]["EmployeeTypeId"] = EmployeeTypeId;
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Employee Type  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + i1.ToString() + " Employee Type Cannot be blank.";
                        }
                    }
                    #endregion
                    #region Sub Type
                    if (EmployeeSubTypeId > 0)
                    {

                        objImport.EmpSubType = EmployeeSubType.Where(m => m.Value == EmployeeSubTypeId.ToString()).Select(EmployeeSubType => EmployeeSubType.Text).FirstOrDefault();
                        objDs.Tables[0].Rows[i2]["EmpSubTypeId"] = EmployeeSubTypeId;
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Employee Sub Type  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + i1.ToString() + " Employee Sub Type Cannot be blank.";
                        }
                    }
                    #endregion
                    #region Location

                    // The location name and, further down, both location ids come from the session
                    // profile, not from the pasted rows.
                    objImport.Location = SessionHelper.SecuritySession.UserProfile.LocationName;

                    #endregion
                    #region Company


                    if (CompanyId > 0)
                    {
                        // Company and legal entity are optional: a zero selection gives an empty
                        // string and leaves the id column at 0.
                        objImport.Company = ReplaceSpecialChar(CompanyList.Where(m => m.Value == CompanyId.ToString()).Select(CompanyList => CompanyList.Text).FirstOrDefault());
                        objDs.Tables[0].Rows[i2]["CompanyId"] = CompanyId;
                    }

                    else
                    {
                        objImport.Company = "";
                    }
                    if (LegalEntityId > 0)
                    {
                        objImport.LegalEntity = ReplaceSpecialChar(LegalEntityList.Where(m => m.Value == LegalEntityId.ToString()).Select(LegalEntityList => LegalEntityList.Text).FirstOrDefault());
                        objDs.Tables[0].Rows[i2]["LegalEntityId"] = LegalEntityId;
                    }

                    else
                    {
                        objImport.LegalEntity = "";
                    }

                    #endregion
                    #region Department

                    // A Department cell wins over the page selection; the selection is used when
                    // the cell is blank or the column is absent, and a row with neither is
                    // reported as blank.
                    if (objDs.Tables[0].Columns.Contains("Department"))
                    {
                        if (objDs.Tables[0].Rows[i2]["Department"].ToString() != "" && objDs.Tables[0].Rows[i2]["Department"].ToString().Length > 0)
                        {

                            // Single quotes are doubled to escape them inside the Select filter
                            // string. Both "&#160;" and the U+00A0 character become plain spaces.
                            // Select compares strings case-insensitively because
                            // DataTable.CaseSensitive defaults to false. For example, "O'Brien
                            // Unit" becomes the filter Title = 'O''Brien Unit'.
                            DataRow[] foundDesignation = ds.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i2]["Department"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ") +
                            "'");
                            string depId = "";
                            if (ds.Tables[0] != null)
                            {
                                ds.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i2]["Department"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ") + "'");
                            }
                            else
                            {
                                depId = "";
                            }
                            // The filter text has quotes doubled, non-breaking spaces made plain
                            // and entities decoded by ReplaceReverseSpecialChar1; with no match,
                            // indexing the empty array throws and the catch leaves the id empty.
                            // Example: "R&amp;D" becomes the filter Title = 'R&D', and the first
                            // column of the first match is taken as the id.
                            try { depId = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i2]["Department"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ")) + "'")[0].ItemArray[0].ToString(); } catch { depId = ""; };
                            // A found id of "0" counts the same as not found.
                            if (depId == "0" || depId == "")
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Department  Cannot be Found.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + i1.ToString() + " Department  Cannot be Found.";
                                }
                            }
                            else
                            {
                                // The display text is decoded: "&amp;" becomes "&" and any stray
                                // "amp;" left over is removed.
                                objImport.Department = ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i2]["Department"].ToString().Replace("&amp;", "&").Replace("amp;", ""));
                                objDs.Tables[0].Rows[i2]["DepartmentId"] = depId;
                            }

                        }
                        else if (DepartmentId > 0)
                        {
                            // Falls back to the page's department selection, with its title taken
                            // from DepartmentList.
                            objImport.Department = DepartmentList.Where(m => m.Value == DepartmentId.ToString()).Select(DepartmentList => DepartmentList.Text).FirstOrDefault();
                            objDs.Tables[0].Rows[i2]["DepartmentId"] = DepartmentId;
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Department  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + i1.ToString() + " Department Cannot be blank.";
                            }
                        }
                    }
                    else if (DepartmentId > 0)
                    {
                        objImport.Department = DepartmentList.Where(m => m.Value == DepartmentId.ToString()).Select(DepartmentList => DepartmentList.Text).FirstOrDefault();
                        objDs.Tables[0].Rows[i2]["DepartmentId"] = DepartmentId;
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Department  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + i1.ToString() + " Department Cannot be blank.";
                        }
                    }
                    #endregion
                    #region Grade

                    // Grade follows the same cell-first, selection-second rule as Department,
                    // searching Tables[2].
                    if (objDs.Tables[0].Columns.Contains("Grade"))
                    {
                        if (objDs.Tables[0].Rows[i2]["Grade"].ToString() != "" && objDs.Tables[0].Rows[i2]["Grade"].ToString().Length > 0)
                        {

                            DataRow[] foundDesignation1 = ds.Tables[2].Select("Title = '" + objDs.Tables[0].Rows[i2]["Grade"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ").Replace("&amp;", "&").Replace("amp;", "").Replace("&quot;", "\"") +
                            "'");
                            // This local GradeId hides the GradeId property only inside this
                            // block; the sibling else-if branches below test and write the
                            // property, which holds the page selection.
                            string GradeId = "";
                            if (ds.Tables[2] != null)
                            {
                                ds.Tables[2].Select("Title = '" + objDs.Tables[0].Rows[i2]["Grade"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ").Replace("$amp;", "&").Replace("amp;", "").Replace("&quot;", "\"") + "'");
                            }
                            else
                            {
                                GradeId = "";
                            }
                            // Same lookup pattern as Department: an entity-decoded, quote-doubled
                            // title; no match or "0" gives the not-found message.
                            try { GradeId = ds.Tables[2].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i2]["Grade"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ")) + "'")[0].ItemArray[0].ToString(); } catch { GradeId = ""; };
                            if (GradeId == "0" || GradeId == "")
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Grade  Cannot be Found.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + i1.ToString() + " Grade Cannot be Found.";
                                }
                            }
                            else
                            {
                                objImport.Grade = ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i2]["Grade"].ToString().Replace("&amp;", "&").Replace("amp;", ""));
                                objDs.Tables[0].Rows[i2]["GradeId"] = GradeId;
                            }

                        }
                        else if (GradeId > 0)
                        {
                            // Uses the page's grade selection because the cell is blank.
                            objImport.Grade = GradeList.Where(m => m.Value == GradeId.ToString()).Select(GradeList => GradeList.Text).FirstOrDefault();
                            objDs.Tables[0].Rows[i2]["GradeId"] = GradeId;
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Grade  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + i1.ToString() + " Grade Cannot be blank.";
                            }
                        }
                    }
                    else if (GradeId > 0)
                    {
                        objImport.Grade = GradeList.Where(m => m.Value == GradeId.ToString()).Select(GradeList => GradeList.Text).FirstOrDefault();
                        objDs.Tables[0].Rows[i2]["GradeId"] = GradeId;
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Grade  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + i1.ToString() + " Grade Cannot be blank.";
                        }
                    }
                    #endregion
                    #region Nationality
                    // The column is read by the name ending in a carriage return, which
                    // PasteToGridView gives only when Nationality is the last header and the text
                    // has CRLF line endings; without that column the indexer throws and the outer
                    // catch reports the error. A blank cell skips nationality, since Replace("\r",
                    // "") strips the carriage return left on the last cell.
                    if (objDs.Tables[0].Rows[i2]["Nationality\r"].ToString().Replace("\r", "") != "" && objDs.Tables[0].Rows[i2]["Nationality\r"].ToString().Replace("\r", "").Length > 0)
                    {

                        DataRow[] foundNat = ds.Tables[3].Select("Title = '" + objDs.Tables[0].Rows[i2]["Nationality\r"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ").Replace("&amp;", "&").Replace("amp;", "").Replace("&quot;", "\"") +
                        "'");
                        // Only existence is checked; the NationalityId column stays 0 and the
                        // stored nationality is the raw cell text, still ending in any carriage
                        // return.
                        if (foundNat.Length > 0)
                        {
                            objImport.Nationality = objDs.Tables[0].Rows[i2]["Nationality\r"].ToString();
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Nationality  Cannot be Found.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + i1.ToString() + " Nationality Cannot be Found.";
                            }
                        }

                    }
                    #endregion
                    #region UID
                    // UID is required for every row; a value of 22 or more characters is rejected,
                    // otherwise quotes are removed and it replaces any value read earlier.
                    if (objDs.Tables[0].Rows[i2]["UID"].ToString() != "" && objDs.Tables[0].Rows[i2]["UID"].ToString().Length > 0)
                    {

                        if (objDs.Tables[0].Rows[i2]["UID"].ToString().Length > 21)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " You cannot Enter UID Number  More than 20 Digits.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + i1.ToString() + "You cannot Enter UID Number More than 20 Digits.";
                            }
                        }
                        else
                        {
                            objImport.UID = objDs.Tables[0].Rows[i2]["UID"].ToString().Replace("'", "");
                        }

                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " UID Number Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + i1.ToString() + " UID Number Cannot be blank.";
                    }
                    #endregion
                    #region Designation
                    // Designation follows the Department pattern, searching Tables[1], and falls
                    // back to the page's designation selection.
                    if (objDs.Tables[0].Columns.Contains("Designation"))
                    {
                        if (objDs.Tables[0].Rows[i2]["Designation"].ToString() != "" && objDs.Tables[0].Rows[i2]["Designation"].ToString().Length > 0)
                        {

                            DataRow[] foundDesignation = ds.Tables[1].Select("Title = '" + objDs.Tables[0].Rows[i2]["Designation"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ") +
                            "'");
                            string idDesig = "";
                            if (ds.Tables[1] != null)
                            {
                                ds.Tables[1].Select("Title = '" + objDs.Tables[0].Rows[i2]["Designation"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ") + "'");
                            }
                            else
                            {
                                idDesig = "";
                            }
                            try { idDesig = ds.Tables[1].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i2]["Designation"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ")) + "'")[0].ItemArray[0].ToString(); } catch { idDesig = ""; };
                            if (idDesig == "0" || idDesig == "")
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Designation  Cannot be Found.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + i1.ToString() + " Designation  Cannot be Found.";
                                }
                            }
                            else
                            {
                                objImport.Designation = ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i2]["Designation"].ToString().Replace("&amp;", "&").Replace("amp;", ""));
                                objDs.Tables[0].Rows[i2]["DesignationId"] = idDesig;
                            }

                        }
                        else if (DesigntionId > 0)
                        {
                            objImport.Designation = DesigntionList.Where(m => m.Value == DesigntionId.ToString()).Select(DesigntionList => DesigntionList.Text).FirstOrDefault();
                            objDs.Tables[0].Rows[i2]["DesignationId"] = DesigntionId;
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Designation  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + i1.ToString() + " Designation Cannot be blank.";
                            }
                        }
                    }
                    else if (DesigntionId > 0)
                    {
                        objImport.Designation = DesigntionList.Where(m => m.Value == DesigntionId.ToString()).Select(DesigntionList => DesigntionList.Text).FirstOrDefault();
                        objDs.Tables[0].Rows[i2]["DesignationId"] = DesigntionId;
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Designation  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + i1.ToString() + " Designation Cannot be blank.";
                        }
                    }
                    #endregion
                    #region Target Grout
                    // Target group, process type and employee group come only from the page
                    // selections and apply to every row alike.
                    if (TargetGroupId > 0)
                    {
                        objImport.TargetGroup = TargetGroupList.Where(m => m.Value == TargetGroupId.ToString()).Select(TargetGroupList => TargetGroupList.Text).FirstOrDefault();
                        objDs.Tables[0].Rows[i2]["TargetGroupId"] = TargetGroupId;
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Target Group  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + i1.ToString() + " Target Group Cannot be blank.";
                        }
                    }
                    #endregion
                    #region Process Type
                    if (ProcessTypeId > 0)
                    {

                        objImport.ProcessType = ProcessTypeList.Where(m => m.Value == ProcessTypeId.ToString()).Select(ProcessTypeList => ProcessTypeList.Text).FirstOrDefault();
                        objDs.Tables[0].Rows[i2]["ProcessTypeId"] = ProcessTypeId;
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Process Type  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + i1.ToString() + " Process Type Cannot be blank.";
                        }
                    }
                    #endregion
                    #region Employee Group

                    if (EmpGroupId > 0)
                    {
                        objImport.EmpGroup = EmpGroupList.Where(m => m.Value == EmpGroupId.ToString()).Select(EmpGroupList => EmpGroupList.Text).FirstOrDefault();
                        objDs.Tables[0].Rows[i2]["EmpGroupId"] = EmpGroupId;
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Employee Group  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + i1.ToString() + " Employee Group Cannot be blank.";
                        }
                    }
                    #endregion
                    #region EmpGroupCode 
                    // EmpGroupCode is always sent as null.
                    objImport.EmpGroupCode = null;
                    #endregion
                    #region Location Id 

                    // The session location id is written into the row's LocationID column.
                    objDs.Tables[0].Rows[i2]["LocationID"] = SecuritySession.UserProfile.LocationId;

                    #endregion
                    #region BloodGroup
                    // The optional text columns below are taken as typed with single quotes
                    // removed; a missing column gives an empty string.
                    if (objDs.Tables[0].Columns.Contains("BloodGroup"))
                    {
                        objImport.BloodGroup = objDs.Tables[0].Rows[i2]["BloodGroup"].ToString().Replace("'", "");
                    }
                    else
                    {
                        objImport.BloodGroup = "";
                    }
                    #endregion
                    #region Address1
                    if (objDs.Tables[0].Columns.Contains("Address1"))
                    {
                        // Address, city, state and country also go through ReplaceSpecialChar
                        // after "&amp;" is removed. Example: "A&B Road" is stored as "A#amp;B
                        // Road".
                        objImport.Address1 = ReplaceSpecialChar(objDs.Tables[0].Rows[i2]["Address1"].ToString().Replace("'", "").Replace("&amp;", ""));
                    }
                    else
                    {
                        objImport.Address1 = "";
                    }
                    #endregion
                    #region Address2
                    if (objDs.Tables[0].Columns.Contains("Address2"))
                    {
                        objImport.Address2 = ReplaceSpecialChar(objDs.Tables[0].Rows[i2]["Address2"].ToString().Replace("'", "").Replace("'", "").Replace("&amp;", ""));
                    }
                    else
                    {
                        objImport.Address2 = "";
                    }
                    #endregion
                    #region Address3
                    if (objDs.Tables[0].Columns.Contains("Address3"))
                    {
                        objImport.Address3 = ReplaceSpecialChar(objDs.Tables[0].Rows[i2]["Address3"].ToString().Replace("'", "").Replace("&amp;", ""));
                    }
                    else
                    {
                        objImport.Address3 = "";
                    }
                    #endregion
                    #region City
                    if (objDs.Tables[0].Columns.Contains("City"))
                    {
                        objImport.City = ReplaceSpecialChar(objDs.Tables[0].Rows[i2]["City"].ToString().Replace("'", "").Replace("&amp;", ""));
                    }
                    else
                    {
                        objImport.City = "";
                    }
                    #endregion
                    #region State
                    if (objDs.Tables[0].Columns.Contains("State"))
                    {
                        objImport.State = ReplaceSpecialChar(objDs.Tables[0].Rows[i2]["State"].ToString().Replace("'", "").Replace("&amp;", ""));
                    }
                    else
                    {
                        objImport.State = "";
                    }
                    #endregion
                    #region Country
                    if (objDs.Tables[0].Columns.Contains("Country"))
                    {
                        objImport.Country = ReplaceSpecialChar(objDs.Tables[0].Rows[i2]["Country"].ToString().Replace("'", "").Replace("&amp;", ""));
                    }
                    else
                    {
                        objImport.Country = "";
                    }
                    #endregion
                    #region MobileNo
                    if (objDs.Tables[0].Columns.Contains("MobileNo"))
                    {
                        objImport.MobileNo = objDs.Tables[0].Rows[i2]["MobileNo"].ToString().Replace("'", "").Replace("&amp;", "");
                    }
                    else
                    {
                        objImport.MobileNo = "";
                    }
                    #endregion
                    #region Email
                    if (objDs.Tables[0].Columns.Contains("Email"))
                    {
                        objImport.Email = objDs.Tables[0].Rows[i2]["Email"].ToString().Replace("'", "").Replace("&amp;", "");
                    }
                    else
                    {
                        objImport.Email = "";
                    }
                    #endregion
                    #region CompanyPhone
                    if (objDs.Tables[0].Columns.Contains("CompanyPhone"))
                    {
                        objImport.CompanyPhone = objDs.Tables[0].Rows[i2]["CompanyPhone"].ToString().Replace("'", "").Replace("&amp;", "");
                    }
                    else
                    {
                        objImport.CompanyPhone = "";
                    }
                    #endregion
                    #region Extension
                    // The column is matched under the spelling "Extention".
                    if (objDs.Tables[0].Columns.Contains("Extention"))
                    {
                        objImport.Extension = objDs.Tables[0].Rows[i2]["Extention"].ToString().Replace("'", "").Replace("&amp;", "");
                    }
                    else
                    {
                        objImport.Extension = "";
                    }
                    #endregion

                    #region STATUS
                    // Looks the status title up through spGetStatusByTitle with status type 4,
                    // then filters the result by the same title; the first column of the first
                    // match becomes StatusId.
                    if (objDs.Tables[0].Rows[i2]["Status"].ToString() != "" && objDs.Tables[0].Rows[i2]["Status"].ToString().Length > 0)
                    {
                        int StatusType = 4;
                        string sqlCommand1 = IpStoredProcedures.spGetStatusByTitle();
                        // The title is trimmed, non-breaking spaces are made plain and quotes are
                        // doubled, for the parameter and the filter alike.
                        DataSet dsResult1 = await clConnObj.getDataSetAsync(sqlCommand1, CommandType.Text, new SqlParameter[]{clConnObj.GetSqlParam("@rstatustypeid",SqlDbType.Int, StatusType.ToString()),
                        clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar, objDs.Tables[0].Rows[i2]["Status"].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''"))});
                        dssql = dsResult1;
                        if (dssql.Tables[0] != null)
                        {
                            dssql.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i2]["Status"].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'");
                        }
                        else
                        {
                            StatusId = "";
                        }

                        // No matching row makes the indexing throw, and the catch leaves StatusId
                        // empty.
                        try { StatusId = dssql.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i2]["Status"].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'")[0].ItemArray[0].ToString(); } catch { StatusId = ""; };
                    }
                    // Runs for every row; an empty or "0" StatusId gives "Status Not Found", so a
                    // blank status on the first row yields both this and the blank message.
                    if (StatusId == "0" || StatusId == "")
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Status Not Found.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + i1.ToString() + " Status Not Found.";
                        }
                    }
                    if (objDs.Tables[0].Rows[i2]["Status"].ToString() != "" && objDs.Tables[0].Rows[i2]["Status"].ToString().Length > 0)
                    {

                        // The stored status is the cell text with quotes and "&amp;" removed, not
                        // the looked-up id.
                        objImport.Status = objDs.Tables[0].Rows[i2]["Status"].ToString().Replace("'", "").Replace("&amp;", "");

                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Status  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + i1.ToString() + " Status Cannot be blank.";
                    }
                    #endregion



                    #region DOL
                    // A status of LEFT in any letter case makes the leaving date required; any
                    // other non-blank status makes it optional.
                    var strDOL = "LEFT";
                    // Status is null here only when the cell was blank, because the record is new
                    // for each row.
                    if (objImport.Status != null)
                    {
                        if (strDOL.ToUpper() == objImport.Status.ToUpper())
                        {
                            try
                            {
                                if (objDs.Tables[0].Rows[i2]["DateOfLeaving"].ToString() != "" && objDs.Tables[0].Rows[i2]["DateOfLeaving"].ToString().Length > 0)
                                {
                                    DateTime dtDol;
                                    // An exact dd/MM/yyyy value is stored; any other text is
                                    // reported as being in the wrong format.
                                    bool fgDol = DateTime.TryParseExact(objDs.Tables[0].Rows[i2]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtDol);
                                    if (fgDol == true)
                                    {
                                        // After the exact-format check, the parsed date is stored
                                        // as "dd-MMM-yyyy".
                                        // Under an English culture, 5 March 2024 becomes
                                        // "05-Mar-2024"; other cultures change the month text.
                                        objImport.DateOfLeaving = dtDol.ToString("dd-MMM-yyyy");
                                    }
                                    else if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Date Of Leaving is not in correct format.";
                                    }
                                    else
                                    {
                                        ValidateEmp = " Line No  " + i1.ToString() + " Date Of Leaving is not in correct format";

                                    }

                                }
                                else if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Date Of Leaving  Cannot be blank."; ;
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + i1.ToString() + " Date Of Leaving Cannot be blank.";
                                }
                                // ToSheetDate reads the same cell, and a leaving date after today
                                // is rejected.
                                if (objDs.Tables[0].Rows[i2]["DateOfLeaving"].ToString() != "" && ToSheetDate(objDs.Tables[0].Rows[i2]["DateOfLeaving"]) > DateTime.Today)
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Invalid Date of Leaving.";
                                    }
                                    else
                                    {
                                        ValidateEmp = " Line No  " + i1.ToString() + " Invalid Date of Leaving.";
                                    }

                                }


                            }
                            catch
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Date Of Leaving  is not Proper.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + i1.ToString() + " Date Of Leaving is not Proper.";
                                }

                            }
                            // This check sits outside the try, so a value that is not dd/MM/yyyy and
                            // that Convert.ToDateTime cannot read ends the whole import in the outer
                            // catch.
                            if (objDs.Tables[0].Rows[i2]["DateOfLeaving"].ToString() != "" && ToSheetDate(objDs.Tables[0].Rows[i2]["DateOfLeaving"]) > DateTime.Today)
                            {
                                // This repeats the future-date test, so a LEFT row with a future
                                // date gets "Invalid Date of Leaving" twice.
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Invalid Date of Leaving.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + i1.ToString() + " Invalid Date of Leaving.";
                                }
                            }

                        }



                        else
                        {
                            try
                            {
                                // For other statuses an empty cell is allowed and stored as an
                                // empty string.
                                if (objDs.Tables[0].Rows[i2]["DateOfLeaving"].ToString() != "")
                                {
                                    DateTime dtDol;
                                    bool fgDol = DateTime.TryParseExact(objDs.Tables[0].Rows[i2]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtDol);
                                    if (fgDol == true)
                                    {
                                        objImport.DateOfLeaving = dtDol.ToString("dd-MMM-yyyy");
                                    }
                                    else if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Date Of Leaving is not in correct format.";
                                    }
                                    else
                                    {
                                        ValidateEmp = " Line No  " + i1.ToString() + " Date Of Leaving is not in correct format";

                                    }


                                }
                                else
                                {
                                    objImport.DateOfLeaving = "";
                                }
                            }
                            catch
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Date Of Leaving  is not Proper.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + i1.ToString() + " Date Of Leaving is not Proper.";
                                }

                            }
                            // The same future-date test for rows with a non-LEFT status, outside
                            // the try.
                            if (objDs.Tables[0].Rows[i2]["DateOfLeaving"].ToString() != "" && ToSheetDate(objDs.Tables[0].Rows[i2]["DateOfLeaving"]) > DateTime.Today)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Invalid Date of Leaving.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + i1.ToString() + " Invalid Date of Leaving.";
                                }
                            }



                        }
                    }
                    else
                    {
                        // A row with no status gets no exact-format check on its leaving date: dd/MM/yyyy
                        // is read as such, and any other value Convert.ToDateTime can read is accepted.
                        try
                        {
                            if (objDs.Tables[0].Rows[i2]["DateOfLeaving"].ToString() != "")
                            {
                                // Stored as "dd-MMM-yyyy"; the month abbreviation follows the
                                // current culture.
                                objImport.DateOfLeaving = ToSheetDate(objDs.Tables[0].Rows[i2]["DateOfLeaving"]).ToString("dd-MMM-yyyy");

                            }
                            else
                            {
                                objImport.DateOfLeaving = "";
                            }
                        }
                        catch
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Date Of Leaving  is not Proper.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + i1.ToString() + " Date Of Leaving is not Proper.";
                            }

                        }
                        // A future leaving date is rejected for rows with no status too.
                        if (objDs.Tables[0].Rows[i2]["DateOfLeaving"].ToString() != "" && ToSheetDate(objDs.Tables[0].Rows[i2]["DateOfLeaving"]) > DateTime.Today)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + " Invalid Date of Leaving.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + i1.ToString() + " Invalid Date of Leaving.";
                            }
                        }
                    }
                    #endregion
                    #region COV 
                    // The contract date is optional: dd/MM/yyyy is read as such, and any other value
                    // as Convert.ToDateTime reads it in the current culture. It is stored as "dd-MMM-yyyy".
                    if (objDs.Tables[0].Columns.Contains("ContractValidUpto"))
                    {
                        try
                        {
                            if (objDs.Tables[0].Rows[i2]["ContractValidUpto"].ToString() != "")
                            {
                                objImport.ContractValidUpto = ToSheetDate(objDs.Tables[0].Rows[i2]["ContractValidUpto"]).ToString("dd-MMM-yyyy");

                            }
                            else
                            {
                                // An empty contract cell or a missing column gives an empty
                                // string.
                                objImport.ContractValidUpto = "";
                            }
                        }
                        catch
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + i1.ToString() + "Date Contract Valid Upto is not Proper.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + i1.ToString() + " Date Contract Valid Upto  is not Proper.";
                            }

                        }

                    }
                    else
                    {
                        objImport.ContractValidUpto = "";

                    }
                    #endregion

                    #region ReasonOfLeaving 
                    if (objDs.Tables[0].Columns.Contains("ReasonOfLeaving"))
                    {
                        // The reason is encoded with ReplaceSpecialChar after quotes are removed;
                        // "&amp;" is not stripped first, so it becomes "#amp;amp;".
                        objImport.Reason = ReplaceSpecialChar(objDs.Tables[0].Rows[i2]["ReasonOfLeaving"].ToString().Replace("'", ""));
                    }
                    else
                    {
                        objImport.Reason = "";
                    }
                    #endregion
                    #region Contractor  
                    if (objDs.Tables[0].Columns.Contains("Contractor"))
                    {
                        // Removing "amp;" turns "&amp;" into "&" before the decode. Quotes are
                        // removed.
                        objImport.Contractor = ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i2]["Contractor"].ToString().Replace("amp;", "").Replace("'", ""));
                    }
                    else
                    {
                        objImport.Contractor = "";
                    }
                    #endregion

                    #region ImportReferenceId 
                    // Every record carries ImportReferenceId 0.
                    objImport.ImportReferenceId = 0;

                    #endregion
                    #region Location Id 
                    objImport.LocationId = SecuritySession.UserProfile.LocationId; ;

                    #endregion

                    // The record joins the batch whether or not this row produced messages.
                    objEmpLicopy.Add(objImport);

                    // Updated each row, so after the loop it equals the number of records built.
                    RecordNo = i;





                }
                // An empty batch, as when the first data row is blank, ends the method with no
                // message at all.
                if (objEmpLicopy.Count > 0)
                {
                    // All or nothing: one message from any row blocks the save of every row.
                    if (ValidateEmp == "")
                    {
                        // The whole list is saved in a single ImportEmployeesAdd call.
                        await ImportService.ImportEmployeesAdd(objEmpLicopy);

                        // Both branches build the same summary apart from spacing. Example: ten
                        // pasted rows with the eighth blank give "Total Record of Rows : 10 ,
                        // Total No Records Import : 7".
                        if (Convert.ToInt32(dtExcelData.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                        {
                            listrecord = "Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count + "   ,  Total No Records Import : " + RecordNo.ToString() + "";
                        }
                        else
                        {
                            listrecord = "Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count + "  ,  Total No Records Import : " + RecordNo.ToString() + "";
                        }




                        // An audit entry with the action "Import" is written only when the session
                        // has a non-zero user id.
                        if (SecuritySession.UserProfile.UserId != 0)
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportContractEmployee, "Import", 0, "",3,2023,false,false);
                        }
                        // The limit is checked again after the save; a result of -104 keeps the
                        // saved rows but shows a warning instead of the plain success message.
                        int Limit = await GradeObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId);
                        if (Limit == -104)
                        {
                            TempData["WarningTitle"] = "Imported Successfully !";
                            TempData["WarningMessage"] = "Your extra employee limit has been exceeded please contact your Administrator";
                            return;
                        }
                        TempData["Message"] = "Imported Successfully";
                        return;

                    }
                    else
                    {
                        // The message text is shown and the data set is dropped; nothing is saved.
                        dtExcelData = null;
                        objImport.Validate = ValidateEmp;
                        TempData["ErrorMessage"] = ValidateEmp;
                    }
                }

            }
            catch (Exception ex)
            {
                // The exception text itself is shown to the user as part of the message.
                dtExcelData = null;
                TempData["ErrorMessage"] = "Error on Import Employee Error is : " + ex.Message;
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Turns pasted text into a single-table DataSet: the first line gives column names, each
        /// later non-empty line gives one row, cells split on tabs. Lines are split only on '\n',
        /// so with CRLF text the last header and the last cell of each row keep a trailing "\r".
        /// Example: "Code\tName\r\nE01\tX\r\n" gives columns "Code" and "Name\r" and one row "E01",
        /// "X\r".
        /// </summary>
        public DataSet PasteToGridView(string _str)
        {
            DataTable tmpDataTable = new DataTable();
            int rowCount = 0;
            foreach (string rows in _str.Split('\n'))
            {
                // Only the first line is used for headers; rowCount becomes 1 after it even when
                // that line is empty, which leaves the table with no columns.
                if (rowCount == 0)
                {
                    if (!string.IsNullOrEmpty(rows))
                    {
                        int cellCount = 0;
                        foreach (string cells in rows.Split('\t'))
                        {
                            // Columns.Add gives an empty header cell a default name and throws on
                            // a repeated header name.
                            tmpDataTable.Columns.Add(cells);
                            cellCount++;
                        }
                    }
                    rowCount++;
                }
            }
            int rowCount1 = 0;

            foreach (string rows in _str.Split('\n'))
            {

                // Skips the header line and empty lines; a line holding only "\r" is not empty and
                // becomes a row.
                if (rowCount1 > 0 && !string.IsNullOrEmpty(rows))
                {
                    tmpDataTable.Rows.Add();
                    int cellCount = 0;
                    foreach (string cells in rows.Split('\t'))
                    {
                        // A line with more cells than headers throws once cellCount passes the
                        // last column; a line with fewer leaves the remaining cells DBNull.
                        tmpDataTable.Rows[tmpDataTable.Rows.Count - 1][cellCount] = cells;
                        cellCount++;
                    }
                }
                rowCount1++;
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(tmpDataTable);
            return ds;
        }
        #endregion 

        #region For Export

        /// <summary>
        /// Exports the organization's departments as a file with Name and Department Group columns;
        /// "*" is passed as code and title with IsWildCardSearch set. On no rows or an error, the
        /// page is re-rendered with its lists rebuilt.
        /// </summary>
        public async Task<ActionResult> OnPostExportDepartment()
        {
            try
            {
                string FileName = string.Empty;
                FileName = "OrganizationDepartmentMaster.xls";
                OrganizationDepartmentMaster DepartmentExport = new OrganizationDepartmentMaster();
                DepartmentExport.Code = "*";
                DepartmentExport.Title = "*";
                DepartmentExport.OrgId = SecuritySession.UserProfile.OrgId;
                DepartmentExport.DepartmentGroupId = 0;
                DepartmentExport.IsWildCardSearch = true;
                List<OrganizationDepartmentMaster> lstOrgDep = await dbObject.GetOrganizationDepartmentInfo(DepartmentExport);
                DataSet ds = new DataSet();
                DataTable dtDepartmentExport = new DataTable();
                dtDepartmentExport.Columns.Add("Name");
                dtDepartmentExport.Columns.Add("Department Group");
                foreach (var mod in lstOrgDep)
                {
                    // Every "Â" character in the title and the group is turned into a space.
                    dtDepartmentExport.Rows.Add(new object[] { mod.Title.Replace("Â", " "), mod.DepartmentGroup.Replace("Â", " ") });
                }
                ds.Tables.Add(dtDepartmentExport);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    byte[] fileByteArray = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                    // The bytes from GetByteData_FromDataSet_ForExport are sent with content type
                    // "application/text" under the .xls name.
                    return File(fileByteArray, "application/text", FileName);
                }
                else
                {
                    TempData["ErrorMessage"] = "No Records Found";
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);

            }
            // Reached only when no file was returned, so the page needs its lists again.
            await LoadDropDown();
            EmployeeType = await FillEmployeeType(EmployeeGroupId);
            EmployeeSubType = await FillEmployeeSubType(EmployeeTypeId);
            return Page();
        }
        /// <summary>
        /// Exports designation titles for the organization as a one-column file, with the same
        /// fallback to re-rendering the page.
        /// </summary>
        public async Task<ActionResult> OnPostExportDesignation()
        {
            try
            {
                string FileName = string.Empty;
                FileName = "DesignationMaster.xls";
                List<EmployeeDesignation> lstDesignation = await EDObject.GetEmployeeDesignationMasterDetails(SecuritySession.UserProfile.OrgId, 0, "*", "*", 0);
                DataSet ds = new DataSet();
                DataTable dtDesignation = new DataTable();
                dtDesignation.Columns.Add("Title");
                foreach (var mod in lstDesignation)
                {
                    dtDesignation.Rows.Add(new object[] { mod.Title });
                }
                ds.Tables.Add(dtDesignation);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    byte[] fileByteArray = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                    return File(fileByteArray, "application/text", FileName);
                }
                else
                {
                    TempData["ErrorMessage"] = "No Records Found";
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);

            }
            await LoadDropDown();
            EmployeeType = await FillEmployeeType(EmployeeGroupId);
            EmployeeSubType = await FillEmployeeSubType(EmployeeTypeId);
            return Page();
        }
        /// <summary>
        /// Exports grade titles as a one-column file; the grade master is searched with "*" for
        /// title and code.
        /// </summary>
        public async Task<ActionResult> OnPostExportGrade()
        {
            try
            {
                string FileName = string.Empty;
                FileName = "GradeMaster.xls";
                GradeMaster Grademaster = new GradeMaster();
                Grademaster.Title = "*";
                Grademaster.Code = "*";
                Grademaster.OrgId = SecuritySession.UserProfile.OrgId;
                List<GradeMaster> lstGrade = await GradeObject.GetGradeMasterListDetaile(Grademaster);
                DataSet ds = new DataSet();
                DataTable dtgrade = new DataTable();
                dtgrade.Columns.Add("Title");
                foreach (var mod in lstGrade)
                {
                    dtgrade.Rows.Add(new object[] { mod.Title });
                }
                ds.Tables.Add(dtgrade);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    byte[] fileByteArray = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                    return File(fileByteArray, "application/text", FileName);
                }
                else
                {
                    TempData["ErrorMessage"] = "No Records Found";
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);

            }
            await LoadDropDown();
            EmployeeType = await FillEmployeeType(EmployeeGroupId);
            EmployeeSubType = await FillEmployeeSubType(EmployeeTypeId);
            return Page();
        }
        #endregion
        /// <summary>
        /// Encodes characters as '#' forms: &amp; first, then &gt;, ", &lt; and '. Example:
        /// "A&amp;B&lt;C" becomes "A#amp;B#lt;C". Because '&amp;' is replaced first and the
        /// replacements add no '&amp;', nothing is encoded twice.
        /// </summary>
        string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }
        /// <summary>
        /// Turns the '#' forms from ReplaceSpecialChar back into characters, so "A#amp;B#lt;C"
        /// becomes "A&amp;B&lt;C".
        /// </summary>
        string ReplaceReverseSpecialChar(string str)
        {
            str = str.Replace("#amp;", "&");
            str = str.Replace("#gt;", ">");
            str = str.Replace("#quot;", "\"");
            str = str.Replace("#lt;", "<");
            str = str.Replace("#39;", "'");
            return str;
        }
        /// <summary>
        /// Decodes '&amp;'-style entities and then deletes any "amp;" left over. Example:
        /// "R&amp;amp;amp;D" first becomes "R&amp;amp;D" and then "R&amp;D". Text holding "amp;" on
        /// its own also loses it, so "amp;X" becomes "X".
        /// </summary>
        public static string ReplaceReverseSpecialChar1(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            str = str.Replace("amp;", "");
            return str;
        }
        /// <summary>
        /// A sheet date: dd/MM/yyyy as the template writes it, whatever the server culture; any other
        /// text as Convert.ToDateTime reads it.
        /// </summary>
        private static DateTime ToSheetDate(object value)
        {
            DateTime dt;
            if (DateTime.TryParseExact(value.ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                return dt;
            }
            // Other text is read by Convert.ToDateTime in the current culture; unreadable text
            // throws FormatException, which the callers either catch or let reach the outer catch
            // of GetEmployeesDatas.
            return Convert.ToDateTime(value);
        }
        /// <summary>
        /// One failed row for the validation grid: the raw cell values and the newline-joined
        /// messages from ValidateForGrid.
        /// </summary>
        public class GetEmployeeList
        {

            public string EmployeeCode { get; set; }
            public string FirstName { get; set; }

            public string DOB { get; set; }
            public string DOJ { get; set; }
            public string Gender { get; set; }
            public string Status { get; set; }
            public string ErrorMessage { get; set; }
        }
    }
}
