/*
 * Imports a batch of contract employees from an uploaded spreadsheet, and stores
 * per-store-location default selections used by that import. OnGet fills the dropdown lists and
 * then applies the saved defaults, which are kept as a semicolon-separated Key=Value string that
 * OnPostByDefault writes back. OnPostValidate reads and deletes the upload through getFileData,
 * then checks the required selections, the required columns and each row before calling
 * LoadDataFromExcel. LoadDataFromExcel optionally checks the codes for conflicts and passes the
 * sheet to GetEmployeesDatas. GetEmployeesDatas resolves titles to ids, collects line-numbered
 * errors in ValidateEmp, and saves through ImportEmployeeDB only when no error was recorded for
 * any row. Most post handlers reload the dropdown lists before rendering the page again.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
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
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Text;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportAllContractEmployees;
using ImportEmployees = LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees;

public partial class IndexModel : MasterPageModel
{
    public bool AllowEdit;
    public bool AllowCreate;
    /// <summary>
    /// Counts the rows GetEmployeesDatas has turned into import records during this request. It
    /// starts at zero because Razor Pages builds a new page model for each request. listrecord
    /// compares it with the sheet's row count.
    /// </summary>
    private int RecordNo;
    /// <summary>
    /// Replaced in the constructor by the options built from configuration. Every connection-backed
    /// property below reads this field, so it must be set before any of them is used.
    /// </summary>
    private IOptions<ConnectionStrings> strConnectionString;
    /// <summary>
    /// Supplies WebRootPath, under which getFileData looks for the uploaded sheet.
    /// </summary>
    private IWebHostEnvironment Env;
    private IHttpContextAccessor context;

    public string ScreenName { set; get; }
    /// <summary>
    /// Chooses the import route in LoadDataFromExcel. A value of 0 or 1 runs the employee-code
    /// conflict check first, and any other value imports directly. A value that is not posted binds
    /// as 0.
    /// </summary>
    [BindProperty] public int _Id { set; get; }
    [BindProperty] public string Code { set; get; }
    /// <summary>
    /// Holds every row message ValidateForGrid built, joined with no separator between rows. Only
    /// its emptiness is tested, in OnPostValidate, to decide whether the import may continue.
    /// </summary>
    public string ValidateGridmsg { set; get; }
    /// <summary>
    /// Collects import errors. LoadDataFromExcel overwrites it with the column checks, and
    /// GetEmployeesDatas then appends one ' Line No  n ...' entry for each problem it finds.
    /// Records are saved only while it stays empty, and its text is copied into TempData for
    /// display.
    /// </summary>
    public string ValidateEmp { set; get; }
    [BindProperty] public long UserId { get; set; }
    [BindProperty] public bool Permission { get; set; }
    /// <summary>
    /// Rows that failed ValidateForGrid, each holding its raw cell text and its newline-joined
    /// messages, for the page to list.
    /// </summary>
    [BindProperty] public List<GetEmployeeList> Validationlist { get; set; }
    /// <summary>
    /// The parsed upload. Handlers set it to null when validation or the import fails, so a
    /// rejected sheet is dropped rather than carried into the rendered page.
    /// </summary>
    [BindProperty] public DataSet dtExcelData { get; set; }
    /// <summary>
    /// Summary text set after a successful save, giving the sheet's row count and RecordNo.
    /// </summary>
    [BindProperty] public string listrecord { get; set; }
    [BindProperty] public string ValidateTemplate { get; set; }
    [BindProperty] public List<SelectListItem> TargetGroupList { set; get; }
    /// <summary>
    /// Each selected id below binds as 0 when nothing is picked, and the handlers treat 0 as a
    /// missing selection.
    /// </summary>
    [BindProperty] public int TargetGroupId { set; get; }
    [BindProperty] public List<SelectListItem> CompanyList { set; get; }
    [BindProperty] public int CompanyId { set; get; }
    [BindProperty] public List<SelectListItem> ProcessTypeList { set; get; }
    [BindProperty] public int ProcessTypeId { set; get; }
    [BindProperty] public List<SelectListItem> EmpGroupList { set; get; }
    /// <summary>
    /// EmpGroupId is the selection from EmpGroupList, the first dropdown table, and is saved under
    /// the key EmployeeGroupId. It is not the same value as the EmployeeGroupId property below,
    /// which is the employee type group.
    /// </summary>
    [BindProperty] public int EmpGroupId { set; get; }
    [BindProperty] public List<SelectListItem> DepartmentList { set; get; }
    [BindProperty] public int DepartmentId { set; get; }
    [BindProperty] public List<SelectListItem> DesigntionList { set; get; }
    [BindProperty] public int DesigntionId { set; get; }
    /// <summary>
    /// Filled from the second dropdown table. Its selection is EmployeeGroupId, which drives the
    /// EmployeeType list, and EmployeeTypeId in turn drives the EmployeeSubType list.
    /// </summary>
    [BindProperty] public List<SelectListItem> EmployeeTypeGroup { set; get; }
    [BindProperty] public List<SelectListItem> EmployeeType { set; get; }
    [BindProperty] public List<SelectListItem> EmployeeSubType { set; get; }
    [BindProperty] public List<SelectListItem> GradeList { set; get; }
    [BindProperty] public int GradeId { get; set; }
    [BindProperty] public List<SelectListItem> LegalEntityList { get; set; }
    [BindProperty] public int LegalEntityId { get; set; }
    /// <summary>
    /// Selected employee type group, saved under the key EmployeetypeGroupId. It is distinct from
    /// EmpGroupId despite the similar name.
    /// </summary>
    [BindProperty] public int EmployeeGroupId { get; set; }
    [BindProperty] public int EmployeeTypeId { get; set; }
    [BindProperty] public int EmployeeSubTypeId { get; set; }
    /// <summary>
    /// The base receives the injected connection options, while this class uses the options built
    /// from configuration for all of its own queries.
    /// </summary>
    public IndexModel(IWebHostEnvironment _environment,
        IOptions<ConnectionStrings> _strConnectionString,
        IHttpContextAccessor httpContextAccessor,
        Microsoft.Extensions.Configuration.IConfiguration configuration)
        : base(httpContextAccessor, _strConnectionString)
    {
        try
        {
            strConnectionString = getconnectionstring(configuration);
            // The screen title is looked up by the screen id for the contract-location import,
            // using the configuration-derived connection.
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportAllLocationContract, strConnectionString);
            context = httpContextAccessor;
            Env = _environment;
            GetPermission();
        }
        catch (Exception ex)
        {
            // A failure is logged and swallowed, so the instance can still be built with
            // ScreenName, Env or the connection options left unset.
            Serilog.Log.Error(ex, ex.Message);
        }
    }

    /// <summary>
    /// Each read of this property constructs a new clConn, so a statement that uses clConnObj twice
    /// builds two helpers. The three database properties and ImportService below work the same way.
    /// </summary>
    private clConn clConnObj
    {
        get { return new clConn(strConnectionString); }
    }
    private OrganizationDepartmentMasterDB dbObject
    {
        get { return new OrganizationDepartmentMasterDB(strConnectionString); }
    }
    private EmployeeDesignationDB EDObject
    {
        get { return new EmployeeDesignationDB(strConnectionString); }
    }
    private EmployeeDetailsDB GradeObject
    {
        get { return new EmployeeDetailsDB(strConnectionString); }
    }
    private ImportEmployeeDB ImportService => new(strConnectionString);

    private void GetPermission()
    {
    }

    /// <summary>
    /// LoadDropDown must run first, because SetDefultvalue only sets selected ids and the cascaded
    /// type lists, not the base lists.
    /// </summary>
    public async Task OnGet()
    {
        await LoadDropDown();
        await SetDefultvalue();
    }
    /// <summary>
    /// Loads the defaults saved for the user's store location and sets the matching selected ids.
    /// For example, 'EmployeetypeGroupId=3;EmployeetypeId=7;' splits on ';' into two pairs and a
    /// trailing empty piece. The pairs set EmployeeGroupId to 3 and EmployeeTypeId to 7 and load
    /// their cascaded lists, and the empty piece matches no key.
    /// </summary>
    public async Task SetDefultvalue()
    {
        string sqSelect;
        // Reads only non-obsolete settings of the current store location. A null setting comes
        // back as an empty string through isnull.
        sqSelect = "select distinct isnull(ELSCommanString,'') as ELSCommanString from sIp.tStoreLocationSetting where IsObsolete=@rIsObsolete and StoreLocationId=@rStoreLocationId";
        List<SqlParameter> lstsupportid = new List<SqlParameter>();
        lstsupportid.Add(clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
        lstsupportid.Add(clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
        DataSet ds = await clConnObj.getDataSetAsync(sqSelect, CommandType.Text, lstsupportid.ToArray());
        // With no rows, the selections keep their bound or default values.
        if (ds.Tables[0] != null)
        {
            DataTable dt = new DataTable();
            dt = ds.Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first row's value is used, even though the query is distinct and could
                // return several.
                string strrawvalue = dt.Rows[0][0].ToString();
                string[] NewComman1 = strrawvalue.Split(';');
                for (int i = 0; i <= NewComman1.Length - 1; i++)
                {
                    string HederString = "";
                    string Valuestring = "";
                    // A piece with no '=' gives a one-element array, so reading index 1 throws.
                    // The catch below then leaves Valuestring empty.
                    string[] NewComman2 = NewComman1[i].Split('=');
                    if (NewComman2[0].ToString() != "")
                    {
                        HederString = NewComman2[0].ToString();
                    }
                    try
                    {
                        if (NewComman2[1].ToString() != "")
                        {
                            Valuestring = NewComman2[1].ToString();
                        }
                    }
                    catch { }
                    // Keys are compared exactly, including case and spelling, and must match what
                    // OnPostByDefault writes, such as EmployeeCompnayId and EmployeelegalEntityId.
                    // A matched key with an empty or non-numeric value makes int.Parse throw, and
                    // nothing in this method catches it.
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
                    if (HederString == "EmployeetypeGroupId")
                    {
                        // Loading the types here lets the page show the saved type group's types
                        // immediately. FillEmployeeType also assigns EmployeeType itself, so the
                        // assignment stores the same list.
                        EmployeeGroupId = int.Parse(Valuestring);
                        EmployeeType = await FillEmployeeType(EmployeeGroupId);
                    }
                    if (HederString == "EmployeetypeId")
                    {
                        EmployeeTypeId = int.Parse(Valuestring);
                        // The same applies to the saved employee type: its sub types are loaded so
                        // the saved sub type can be shown as selected.
                        EmployeeSubType = await FillEmployeeSubType(EmployeeTypeId);

                    }
                    if (HederString == "EmployeeSubtypeId")
                    {
                        EmployeeSubTypeId = int.Parse(Valuestring);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Fills the nine base dropdown lists from one stored procedure call. The cascaded type and sub
    /// type lists are not filled here and are loaded on demand.
    /// </summary>
    public async Task LoadDropDown()
    {
        try
        {
            DataSet dsCommonDrop;
            // The procedure is expected to return nine tables with Id and Title columns, in the
            // fixed order read below. Only non-obsolete rows for the user's organisation are
            // requested.
            dsCommonDrop = await clConnObj.getDataSetAsync("sCommon.pLoadDropDownData", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            // Only a table count above zero is checked. If fewer than nine tables come back, the
            // index error is caught below, and the lists already assigned are kept.
            if (dsCommonDrop != null && dsCommonDrop.Tables.Count > 0)
            {
                EmpGroupList = DatasetTolist(dsCommonDrop.Tables[0]);
                EmployeeTypeGroup = DatasetTolist(dsCommonDrop.Tables[1]);

                CompanyList = DatasetTolist(dsCommonDrop.Tables[2]);
                DepartmentList = DatasetTolist(dsCommonDrop.Tables[3]);
                TargetGroupList = DatasetTolist(dsCommonDrop.Tables[4]);
                ProcessTypeList = DatasetTolist(dsCommonDrop.Tables[5]);
                DesigntionList = DatasetTolist(dsCommonDrop.Tables[6]);
                GradeList = DatasetTolist(dsCommonDrop.Tables[7]);
                LegalEntityList = DatasetTolist(dsCommonDrop.Tables[8]);
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
    }

    /// <summary>
    /// Maps each row's Id column to Value and its Title column to Text. It returns null rather than
    /// an empty list when the table is null or has no rows, or when a row lacks either column.
    /// </summary>
    public List<SelectListItem> DatasetTolist(DataTable dt)
    {
        List<SelectListItem> items = null;
        try
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                items = dt.AsEnumerable().Select(r => new SelectListItem
                {
                    Value = r["Id"].ToString(),
                    Text = r["Title"].ToString(),
                }).ToList();
            }
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        return items;
    }

    /// <summary>
    /// Named GET handler that returns the employee types of the given type group as JSON. On an
    /// error it returns an empty JSON string instead of a list.
    /// </summary>
    public async Task<JsonResult> OnGetEmployeeTypeGroup(int empgrouptypeId)
    {
        try
        {
            var GetEmpTypeLst = await FillEmployeeType(empgrouptypeId);
            return new JsonResult(GetEmpTypeLst);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }
    /// <summary>
    /// Loads the employee types of one type group for the user's organisation. The list is stored
    /// on EmployeeType and also returned.
    /// </summary>
    public async Task<List<SelectListItem>> FillEmployeeType(int empgrouptypeId)
    {
        bool isObsolete = false;
        try
        {
            // The command text comes from mrVersion. It takes the obsolete flag, the type group id
            // and the organisation id as parameters, and its results arrive as SelectListItem
            // objects.
            string strSql = mrVersion("Umrk");
            IEnumerable<SelectListItem> listlabel = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                clConnObj.GetSqlParam("@EmpGroupTypeId", SqlDbType.Int, empgrouptypeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            EmployeeType = listlabel.ToList();
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        // After a failure, this returns whatever EmployeeType held before the call.
        return EmployeeType;
    }
    /// <summary>
    /// Named GET handler that returns the sub types of the given employee type as JSON, or an empty
    /// JSON string on error.
    /// </summary>
    public async Task<JsonResult> OnGetEmployeeType(int emptype)
    {
        try
        {
            var GetEmpSubTypeLst = await FillEmployeeSubType(emptype);
            return new JsonResult(GetEmpSubTypeLst);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }
    /// <summary>
    /// Loads the sub types of one employee type, storing them on EmployeeSubType as well as
    /// returning them.
    /// </summary>
    public async Task<List<SelectListItem>> FillEmployeeSubType(int emptype)
    {
        try
        {
            bool isObsolete = false;
            string strSql = mrVersion("Umqb"); 
            // The parameters are the obsolete flag, the employee type id and the organisation id.
            IEnumerable<SelectListItem> listlabel = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()), clConnObj.GetSqlParam("@EmpTypeId", SqlDbType.Int, emptype.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            EmployeeSubType = listlabel.ToList();
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        // After a failure, this returns whatever EmployeeSubType held before the call.
        return EmployeeSubType;
    }

    /// <summary>
    /// Saves the current selections as the store location's default string, which SetDefultvalue
    /// reads back on the next GET.
    /// </summary>
    public async Task<ActionResult> OnPostByDefault()
    {
        try
        {
            // Six selections are required to save. Department, designation, company, legal entity
            // and grade are optional and are saved as 0 when not selected, and SetDefultvalue
            // later reads them back as 0.
            if (EmployeeTypeId > 0 && EmployeeSubTypeId > 0 && TargetGroupId > 0 && ProcessTypeId > 0 && EmpGroupId > 0 && EmployeeGroupId > 0)
            {
                // Builds the pairs in a fixed order, each ending in ';'. With type group 2, type
                // 5, sub type 9, target group 1, employee group 4, process type 3 and nothing else
                // chosen, the result is
                // EmployeetypeGroupId=2;EmployeetypeId=5;EmployeeSubtypeId=9;EmployeeTargetGrpId=1;EmployeeGroupId=4;EmployeeDesignationId=0;EmployeeCompnayId=0;EmployeelegalEntityId=0;EmployeeProcesstypeId=3;EmployeeDepartmentId=0;EmployeeGradeId=0;
                string CommanString = "";
                if (CommanString != "")
                {
                    CommanString = CommanString + "EmployeetypeGroupId=" + EmployeeGroupId.ToString() + ";";
                }
                else
                {
                    CommanString = "EmployeetypeGroupId=" + EmployeeGroupId.ToString() + ";";
                }
                if (CommanString != "")
                {
                    CommanString = CommanString + "EmployeetypeId=" + EmployeeTypeId.ToString() + ";";
                }
                else
                {
                    CommanString = "EmployeetypeId=" + EmployeeTypeId.ToString() + ";";
                }
                if (CommanString != "")
                {
                    CommanString = CommanString + "EmployeeSubtypeId=" + EmployeeSubTypeId.ToString() + ";";
                }
                else
                {
                    CommanString = "EmployeeSubtypeId=" + EmployeeSubTypeId.ToString() + ";";
                }
                if (CommanString != "")
                {
                    CommanString = CommanString + "EmployeeTargetGrpId=" + TargetGroupId.ToString() + ";";
                }
                else
                {
                    CommanString = "EmployeeTargetGrpId=" + TargetGroupId.ToString() + ";";
                }
                if (CommanString != "")
                {
                    // EmpGroupId is written under the key EmployeeGroupId, matching the branch in
                    // SetDefultvalue that assigns EmpGroupId.
                    CommanString = CommanString + "EmployeeGroupId=" + EmpGroupId.ToString() + ";";
                }
                else
                {
                    CommanString = "EmployeeGroupId=" + EmpGroupId.ToString() + ";";
                }
                if (CommanString != "")
                {
                    CommanString = CommanString + "EmployeeDesignationId=" + DesigntionId.ToString() + ";";
                }
                else
                {
                    CommanString = "EmployeeDesignationId=" + DesigntionId.ToString() + ";";
                }
                if (CommanString != "")
                {
                    CommanString = CommanString + "EmployeeCompnayId=" + CompanyId.ToString() + ";";
                }
                else
                {
                    CommanString = "EmployeeCompnayId=" + CompanyId.ToString() + ";";
                }
                if (CommanString != "")
                {
                    CommanString = CommanString + "EmployeelegalEntityId=" + LegalEntityId.ToString() + ";";
                }
                else
                {
                    CommanString = "EmployeelegalEntityId=" + LegalEntityId.ToString() + ";";
                }
                if (CommanString != "")
                {
                    CommanString = CommanString + "EmployeeProcesstypeId=" + ProcessTypeId.ToString() + ";";
                }
                else
                {
                    CommanString = "EmployeeProcesstypeId=" + ProcessTypeId.ToString() + ";";
                }
                if (CommanString != "")
                {
                    CommanString = CommanString + "EmployeeDepartmentId=" + DepartmentId.ToString() + ";";
                }
                else
                {
                    CommanString = "EmployeeDepartmentId=" + DepartmentId.ToString() + ";";
                }
                if (CommanString != "")
                {
                    CommanString = CommanString + "EmployeeGradeId=" + GradeId.ToString() + ";";
                }
                else
                {
                    CommanString = "EmployeeGradeId=" + GradeId.ToString() + ";";
                }
                // Saved against the user's store location, the same key SetDefultvalue reads by.
                // This call runs synchronously and is not awaited.
                clConnObj.ExecuteNonQuerySQL("[sIp].[pStoreLocationSettingAdd]",
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rCommanString", SqlDbType.VarChar, CommanString)
            );
                TempData["Message"] = "Set Default Value Successful";
                // The redirect makes the next GET reload the lists and the saved defaults, and the
                // TempData message survives the redirect.
                return RedirectToPage("./Index");
            }
            else
            {
                // The lists are reloaded so the form shows its options again, including the
                // cascaded type lists for the posted ids.
                await LoadDropDown();
                EmployeeType = await FillEmployeeType(EmployeeGroupId);
                EmployeeSubType = await FillEmployeeSubType(EmployeeTypeId);
                // Only the first missing selection is reported, checked in this order.
                if (EmployeeGroupId == 0)
                {
                    TempData["ErrorMessage"] = "Please select Employee Type Group";
                    return Page();
                }
                else if (EmployeeTypeId == 0)
                {
                    TempData["ErrorMessage"] = "Please select Employee Type";
                    return Page();
                }
                else if (EmployeeSubTypeId == 0)
                {
                    TempData["ErrorMessage"] = "Please select Employee Sub Type";
                    return Page();
                }
                else if (TargetGroupId == 0)
                {
                    TempData["ErrorMessage"] = "Please select Target Group";
                    return Page();
                }
                else if (ProcessTypeId == 0)
                {
                    TempData["ErrorMessage"] = "Please select Process Type";
                    return Page();
                }
                else if (EmpGroupId == 0)
                {
                    TempData["ErrorMessage"] = "Please select Employee Group";
                    return Page();
                }
                else if (DepartmentId == 0)
                {
                    TempData["ErrorMessage"] = "Please select Department";
                    return Page();
                }
                else if (DesigntionId == 0)
                {
                    TempData["ErrorMessage"] = "Please select Designation";
                    return Page();
                }
                else if (GradeId <= 0)
                {
                    TempData["ErrorMessage"] = "Please select Grade";
                    return Page();
                }
            }
        }
        catch (Exception ex)
        {
            // On an exception, the user stays on the page with a generic message, and the lists
            // are not reloaded on this path.
            TempData["ErrorMessage"] = "Error on Loading";
            Serilog.Log.Error(ex, ex.Message);
        }
        return Page();
    }
    /// <summary>
    /// Downloads the organisation's departments as a one-sheet file of names and department groups,
    /// built from a DataTable through ExportToExcelCommon.
    /// </summary>
    public async Task<ActionResult> OnPostExportDepartment()
    {
        try
        {
            string FileName = string.Empty;
            FileName = "OrganizationDepartmentMaster.xls";
            StringBuilder sb = new StringBuilder();
            // The '*' code and title, with IsWildCardSearch set and group 0, form the query passed
            // to GetOrganizationDepartmentInfo for the user's organisation.
            OrganizationDepartmentMaster objduration = new OrganizationDepartmentMaster();
            objduration.Code = "*";
            objduration.Title = "*";
            objduration.OrgId = SecuritySession.UserProfile.OrgId;
            objduration.DepartmentGroupId = 0;
            objduration.IsWildCardSearch = true;
            List<OrganizationDepartmentMaster> lstUserOrg = await dbObject.GetOrganizationDepartmentInfo(objduration);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            // The sheet has two columns, Name and Department Group. Each 'Â' character in either
            // value becomes a space. A null Title or DepartmentGroup makes Replace throw, which
            // the catch reports as 'Error on loading data'.
            dt.Columns.Add("Name");
            dt.Columns.Add("Department Group");
            foreach (var item in lstUserOrg)
            {
                dt.Rows.Add(item.Title.Replace("Â", " "), item.DepartmentGroup.Replace("Â", " "));
            }
            ds.Tables.Add(dt);
            // ds is never null here, so the row count alone decides between returning the file and
            // showing 'No Records Found'.
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                //Write Excel from DataSet
                var data = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                // The bytes are sent with the content type application/text under an .xls file
                // name.
                return File(
                    data,
                    "application/text",
                    FileName);
            }
            else
            {
                TempData["ErrorMessage"] = "No Records Found";
            }
        }
        catch (Exception ex)
        {
            TempData["ErrorMessage"] = "Error on loading data";
            Serilog.Log.Error(ex, ex.Message);
        }
        // Reached when there are no rows or an error occurred. The lists and the cascaded type
        // lists for the posted ids are reloaded so the form renders with its selections.
        await LoadDropDown();
        EmployeeType = await FillEmployeeType(EmployeeGroupId);
        EmployeeSubType = await FillEmployeeSubType(EmployeeTypeId);
        return Page();
    }

    /// <summary>
    /// Same flow as the department export, producing a single Title column of designations.
    /// </summary>
    public async Task<ActionResult> OnPostExportDesignation()
    {
        try
        {
            string FileName = string.Empty;
            FileName = "DesignationMaster.xls";
            StringBuilder sb = new StringBuilder();
            // The organisation id is passed with the same '*' title and code arguments and zeros
            // used by this designation lookup.
            List<EmployeeDesignation> lstUserOrg = await EDObject.GetEmployeeDesignationMasterDetails(SecuritySession.UserProfile.OrgId, 0, "*", "*", 0);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            dt.Columns.Add("Title");
            foreach (var item in lstUserOrg)
            {
                dt.Rows.Add(item.Title);
            }
            ds.Tables.Add(dt);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                //Write Excel from DataSet
                var data = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                return File(
                    data,
                    "application/text",
                    FileName);
            }
            else
            {
                TempData["ErrorMessage"] = "No Records Found";
            }
        }
        catch (Exception ex)
        {
            TempData["ErrorMessage"] = "Error on loading data";
            Serilog.Log.Error(ex, ex.Message);
        }
        await LoadDropDown();
        EmployeeType = await FillEmployeeType(EmployeeGroupId);
        EmployeeSubType = await FillEmployeeSubType(EmployeeTypeId);
        return Page();
    }
    /// <summary>
    /// Same flow again for the organisation's grades, producing a single Title column.
    /// </summary>
    public async Task<ActionResult> OnPostExportGrade()
    {
        try
        {
            string FileName = string.Empty;
            FileName = "GradeMaster.xls";
            StringBuilder sb = new StringBuilder();
            // '*' title and code with the user's organisation id form the query passed to
            // GetGradeMasterListDetaile.
            GradeMaster objduration = new GradeMaster();
            objduration.Title = "*";
            objduration.Code = "*";
            objduration.OrgId = SecuritySession.UserProfile.OrgId;
            List<GradeMaster> lstUserOrg = await GradeObject.GetGradeMasterListDetaile(objduration);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            dt.Columns.Add("Title");
            foreach (var item in lstUserOrg)
            {
                dt.Rows.Add(item.Title);
            }
            ds.Tables.Add(dt);
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                //Write Excel from DataSet
                var data = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                return File(
                    data,
                    "application/text",
                    FileName);
            }
            else
            {
                TempData["ErrorMessage"] = "No Records Found";
            }
        }
        catch (Exception ex)
        {
            TempData["ErrorMessage"] = "Error on loading data";
            Serilog.Log.Error(ex, ex.Message);
        }
        await LoadDropDown();
        EmployeeType = await FillEmployeeType(EmployeeGroupId);
        EmployeeSubType = await FillEmployeeSubType(EmployeeTypeId);
        return Page();
    }
    /// <summary>
    /// Reads the uploaded sheet from Content/&lt;OrgId&gt;/&lt;session FileName&gt; under the web
    /// root into dtExcelData, then deletes the file so each upload is read once. Returns false with
    /// a message when the session has no file name or the file is gone.
    /// </summary>
    public bool getFileData()
    {
        if (HttpContext.Session.GetString("FileName") != null)
        {
            // The path is the web root, then Content, the organisation id, and the file name held
            // in session under FileName.
            string _File = Env.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + HttpContext.Session.GetString("FileName");
            if (System.IO.File.Exists(_File))
            {
                if (_File != null)
                {
                    DataTable dtExcelDataConverter = new DataTable();
                    dtExcelData = ExportToExcelCommon.ReadExcelDataSet(_File);
                    // The file is deleted right after reading. A second Validate post with the
                    // same session name finds no file and gets 'Please upload file'.
                    System.IO.File.Delete(_File);
                }
            }
            else
            {
                TempData["ErrorMessage"] = "Please upload file";
                return false;
            }
        }
        else
        {
            TempData["ErrorMessage"] = "Please import a file first";
            return false;
        }
        return true;
    }
    /// <summary>
    /// Entry point for an import. It reloads the lists first because every outcome renders this
    /// page. It then consumes the upload, checks the required selections, runs the column checks,
    /// the per-row grid checks and the 200-row limit, and only then calls LoadDataFromExcel.
    /// </summary>
    public async Task<ActionResult> OnPostValidate()
    {
        try
        {
            await LoadDropDown();
            EmployeeType = await FillEmployeeType(EmployeeGroupId);
            EmployeeSubType = await FillEmployeeSubType(EmployeeTypeId);
            // The file is read and deleted before the selections are checked. A missing selection
            // therefore also discards the upload, and the user must upload the file again.
            if (getFileData())
            {
                if (EmployeeTypeId == 0 || EmployeeSubTypeId == 0 || TargetGroupId == 0 || ProcessTypeId == 0 || EmpGroupId == 0 || EmployeeGroupId == 0)
                {
                    // The parsed sheet is dropped, and only the first missing selection is
                    // reported.
                    dtExcelData = null;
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
                    else if (EmployeeSubTypeId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Employee Sub Type";
                        return Page();
                    }
                    else if (TargetGroupId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Target Group";
                        return Page();
                    }
                    else if (ProcessTypeId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Process Type";
                        return Page();
                    }
                    else if (EmpGroupId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Employee Group";
                        return Page();
                    }
                    else if (DepartmentId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Department";
                        return Page();
                    }
                    else if (DesigntionId == 0)
                    {
                        TempData["ErrorMessage"] = "Please select Designation";
                        return Page();
                    }
                    else if (GradeId <= 0)
                    {
                        TempData["ErrorMessage"] = "Please select Grade";
                        return Page();
                    }
                }
                else
                {
                    DataSet ds = dtExcelData;
                    DataTable dt = ds.Tables[0];
                    if (dt != null)
                    {
                        DataSet dsField;
                        // Loads the field definitions for the functionality name Importcontracter.
                        // ValidateImportFields reads the first column of each row as a sheet
                        // column name, and reads its IsRequired value.
                        dsField = await clConnObj.getDataSetAsync(mrVersion("Uri"), CommandType.Text, clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "Importcontracter"));
                        DataSet ds1 = new DataSet();
                        // This result is replaced by the ValidateImportFields call a few lines
                        // below.
                        string stringErrors = ValidateImportFields(dsField, ds);
                        if (ds.Tables.Count > 0)
                        {
                            stringErrors = ValidateImportFields(dsField, dtExcelData);
                            // Column errors and the file-level checks from
                            // ExportToExcelCommon.ValidateImportFile are joined. ValidateForGrid
                            // reads its six columns by name, so a sheet missing one of them throws
                            // into the catch below.
                            stringErrors += ExportToExcelCommon.ValidateImportFile(dt);
                            ValidateForGrid(dt);
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "No Data Found Please Upload file";
                            return Page();
                        }
                        // Column-level errors take priority over row-level ones. Any text here
                        // stops the import and becomes the error message.
                        if (stringErrors != "")
                        {
                            TempData["ErrorMessage"] = stringErrors;
                            dtExcelData = null;
                            return Page();
                        }
                        else
                        {
                            if (dt.Rows.Count > 0)
                            {
                                // The limit is inclusive: 200 rows go on, and 201 are refused.
                                if (dt.Rows.Count > 200)
                                {
                                    TempData["ErrorMessage"] = "Please Upload only 200 Records.";
                                    return Page();
                                }
                                else if (ValidateGridmsg != "")
                                {
                                    dtExcelData = null;
                                    return Page();
                                }
                                else
                                {
                                    dtExcelData = ds;
                                    // Every check has passed, so the import itself runs.
                                    await LoadDataFromExcel();
                                }
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "No Record Found.";
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception, including a missing column read by ValidateForGrid, ends in a generic
            // message.
            Serilog.Log.Error(ex, ex.Message);
            TempData["ErrorMessage"] = "Error on Loading Data";
        }
        return Page();
    }
    /// <summary>
    /// Checks each row on its own and adds one GetEmployeeList entry for every row with at least
    /// one problem. A cell counts as blank only when its text is exactly empty or a single space.
    /// The code may have at most 40 characters and the first name at most 200, both measured after
    /// trimming. Both dates must parse exactly as dd/MM/yyyy, so a day or month without a leading
    /// zero fails. Gender and status only need to be non-blank.
    /// </summary>
    public void ValidateForGrid(DataTable dt)
    {
        List<GetEmployeeList> studentList = new List<GetEmployeeList>();
        ValidateGridmsg = "";
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            string msg = "";
            // A cell holding two spaces is not blank by this test, and its trimmed length is 0, so
            // it passes.
            if (dt.Rows[i]["Employee Code"].ToString() != "" && dt.Rows[i]["Employee Code"].ToString() != " ")
            {
                if (dt.Rows[i]["Employee Code"].ToString().Trim().Length > 40)
                {
                    msg = "You cannot Enter Employee code More then 40 character..";
                }
            }
            else if (msg != "")
            {
                msg = msg + Environment.NewLine + "Employee code Cannot be blank";
            }
            else
            {
                msg = "Employee code Cannot be blank";
            }
            if (dt.Rows[i]["FirstName"].ToString() != "" && dt.Rows[i]["FirstName"].ToString() != " ")
            {
                if (dt.Rows[i]["FirstName"].ToString().Trim().Length > 200)
                {
                    if (msg != "")
                    {
                        msg = msg + Environment.NewLine + "You cannot Enter First Name More then 200 character..";
                    }
                    else
                    {
                        msg = "You cannot Enter First Name More then 200 character..";
                    }
                }
            }
            else if (msg != "")
            {
                msg = msg + Environment.NewLine + "First Name Cannot be blank";
            }
            else
            {
                msg = "First Name Cannot be blank";
            }
            if (dt.Rows[i]["DateOfBirth"].ToString() != "" && dt.Rows[i]["DateOfBirth"].ToString() != " ")
            {

                DateTime outputDate;
                // ParseExact with InvariantCulture and no styles also rejects surrounding spaces
                // and any time part.
                bool success = DateTime.TryParseExact(dt.Rows[i]["DateOfBirth"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out outputDate);
                if (!success)
                {
                    if (msg != "")
                    {
                        msg = msg + Environment.NewLine + "Date Of Birth Not valid Formate";
                    }
                    else
                    {
                        msg = "Date Of Birth Not valid Formate";
                    }
                }
            }
            else if (msg != "")
            {
                msg = msg + Environment.NewLine + "Date Of Birth Cannot be blank";
            }
            else
            {
                msg = "Date Of Birth Cannot be blank";
            }
            if (dt.Rows[i]["DateOfJoining"].ToString() != "" && dt.Rows[i]["DateOfJoining"].ToString() != " ")
            {
                DateTime outputDate;
                bool success = DateTime.TryParseExact(dt.Rows[i]["DateOfJoining"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out outputDate);
                if (!success)
                {
                    if (msg != "")
                    {
                        msg = msg + Environment.NewLine + "Date Of Joining Not valid Formate";
                    }
                    else
                    {
                        msg = "Date Of Joining Not valid Formate";
                    }
                }
            }
            else if (msg != "")
            {
                msg = msg + Environment.NewLine + "Date Of Joining Cannot be blank";
            }
            else
            {
                msg = "Date Of Joining Cannot be blank";
            }
            // Gender and status are checked only for presence here. Status is matched against the
            // lookup later, in GetEmployeesDatas.
            if (dt.Rows[i]["Gender"].ToString() == "" || dt.Rows[i]["Gender"].ToString() == " ")
            {
                if (msg != "")
                {
                    msg = msg + Environment.NewLine + "Gender Cannot be blank";
                }
                else
                {
                    msg = "Gender Cannot be blank";
                }
            }
            if (dt.Rows[i]["Status"].ToString() == "" || dt.Rows[i]["Status"].ToString() == " ")
            {
                
                if (msg != "")
                {
                    msg = msg + Environment.NewLine + "Status Cannot be blank";
                }
                else
                {
                    msg = "Status Cannot be blank";
                }
            }
            // The raw cell text is kept so the user sees exactly what was uploaded next to the
            // messages.
            if (msg != "")
            {
                GetEmployeeList st = new GetEmployeeList();
                st.EmployeeCode = dt.Rows[i]["Employee Code"].ToString();
                st.FirstName = dt.Rows[i]["FirstName"].ToString();
                st.Status = dt.Rows[i]["Status"].ToString();
                st.DOJ = dt.Rows[i]["DateOfJoining"].ToString();
                st.Gender = dt.Rows[i]["Gender"].ToString();
                st.DOB = dt.Rows[i]["DateOfBirth"].ToString();
                st.ErrorMessage = msg;

                studentList.Add(st);
            }
            // Appended for every row, empty or not, so ValidateGridmsg is empty only when every
            // row passed.
            ValidateGridmsg += msg;
        }
        // Replaced on each call, so only the rows of the latest sheet are listed.
        Validationlist = studentList;
    }
    /// <summary>
    /// Re-checks the row limit and the required columns against the same field definitions, then
    /// routes by _Id. ValidateEmp is reset here by assignment, so any earlier text in this request
    /// is discarded.
    /// </summary>
    public async Task LoadDataFromExcel()
    {
        ImportEmployees objImport = new ImportEmployees();
        List<ImportEmployees> objEmp = new List<ImportEmployees>();
        DataTable dt = new DataTable();
        dt = dtExcelData.Tables[0];
        // Same inclusive limit as OnPostValidate: more than 200 rows stop here with an error.
        if (dtExcelData.Tables[0].Rows.Count > 200)
        {
            TempData["ErrorMessage"] = "You can not import more then 200  data";
            return;
        }
        if (dt.Rows.Count > 0)
        {
            DataSet dsField;
            dsField = await clConnObj.getDataSetAsync(mrVersion("Uri"), CommandType.Text, clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "Importcontracter"));
            ValidateEmp = ValidateImportFields(dsField, dtExcelData);
            // Adds the file-level checks on the first table to the column errors, exactly as
            // OnPostValidate does.
            ValidateEmp += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
            if (ValidateEmp != "")
            {
                TempData["ErrorMessage"] = ValidateEmp;
                dtExcelData = null;
                return;
            }
            else if (ValidateEmp == "")
            {
                
                // CheckEmployeeAvaliblity calls GetEmployeesDatas itself when its check passes, so
                // this route returns here.
                if (_Id == 1 || _Id == 0)
                {
                    await CheckEmployeeAvaliblity(dtExcelData);
                    return;
                }
            }
            if (ValidateEmp == "")
                {
                // Reached when _Id is neither 0 nor 1, importing without the code conflict check.
                await GetEmployeesDatas(dtExcelData);
                return;
            }
            TempData["ErrorMessage"] = ValidateEmp;
        }
    }
    /// <summary>
    /// Sends every non-blank employee code to sHrm.pImportEmployeesValidate as an XML list and
    /// imports only if the procedure reports nothing. Rows with a blank code are left out, but Id
    /// stays the zero-based row index. For example, codes E1, blank and E3 give
    /// &lt;Table&gt;&lt;ImportEmployee Id = '0' Code = 'E1' /&gt;&lt;ImportEmployee Id = '2' Code =
    /// 'E3' /&gt;&lt;/Table&gt;.
    /// </summary>
    public async Task CheckEmployeeAvaliblity(DataSet objDs)
    {
        XMLConversion xmlObj = new XMLConversion();
        string UserId = SecuritySession.UserProfile.UserId.ToString();
        StringBuilder sXMLValueString = new StringBuilder();
        string tableName = "ImportEmployee";
        sXMLValueString.Append("<Table>");
        for (int iterator = 0; iterator <= objDs.Tables[0].Rows.Count - 1; iterator++)
        {
            if (objDs.Tables[0].Rows[iterator]["Employee Code"].ToString() != "" && objDs.Tables[0].Rows[iterator]["Employee Code"].ToString().Length > 0)
            {
                sXMLValueString.Append("<" + tableName + " ");
                sXMLValueString.Append("Id = '" + iterator.ToString() + "' ");
                // Each code passes through xmlObj.ReplaceXMLSymbols before it is placed inside the
                // single-quoted attribute.
                sXMLValueString.Append("Code = '" + xmlObj.ReplaceXMLSymbols(objDs.Tables[0].Rows[iterator]["Employee Code"].ToString()) + "' ");
                sXMLValueString.Append("/>");
            }
        }
        sXMLValueString.Append("</Table>");
        string strXML = sXMLValueString.ToString();
        string ValidatedEmployeeAvaliblity = "";
        if (strXML.ToString() != "" && strXML.ToString() != null)
        {
            // The procedure's answer is the first cell of its first table. An empty result table
            // and an empty cell both mean that no conflict was found.
            DataSet savevalidate = await clConnObj.getDataSetAsync("[sHrm].[pImportEmployeesValidate]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rXml", SqlDbType.VarChar, strXML.ToString()));
            if (savevalidate.Tables[0].Rows.Count > 0)
            {
                // '<br/>' separators in the answer are turned into newlines.
                ValidatedEmployeeAvaliblity = savevalidate.Tables[0].Rows[0][0].ToString().Replace("<br/>", Environment.NewLine);
            }
            if (ValidatedEmployeeAvaliblity != "")
            {
                // A reported conflict drops the sheet and shows the procedure's text as the error.
                dtExcelData = null;
                TempData["ErrorMessage"] = ValidatedEmployeeAvaliblity;
            }
            else if (ValidateEmp == "")
            {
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
    /// Turns each sheet row into an ImportEmployees record. Free-text fields are cleaned, and
    /// titles in Location, Department, Grade and Designation are resolved to ids. Page selections
    /// fill the fields the sheet does not carry, and the resolved ids are written back into extra
    /// columns on the sheet. Problems are appended to ValidateEmp with the sheet line number, and
    /// nothing is saved unless no row recorded a problem.
    /// </summary>
    public async Task GetEmployeesDatas(DataSet objDs)
    {
        try
        {
            // The page now refers to the same DataSet, so the id columns added below are visible
            // through dtExcelData as well.
            dtExcelData = objDs;
            ImportEmployees objImport = new ImportEmployees();
            List<ImportEmployees> objEmp = new List<ImportEmployees>();
            DataSet dsColorVison = new DataSet();
            dsColorVison = await clConnObj.getDataSetAsync("[sExamination].[pColorVisionGet]", CommandType.StoredProcedure);
            DataSet WorkLocation = new DataSet();
            WorkLocation = await clConnObj.getDataSetAsync("[sCommon].[pWorkLocationGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
            DataSet Location = new DataSet();
            // Loads the organisation's locations. The sheet's Location cell is matched against
            // this table's Title, and column 0 of a match is taken as the id.
            Location = await clConnObj.getDataSetAsync("[sCommon].[pLocationGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
            int i, AddCount = 1, slrno;
            // All fourteen id columns are added together, and their presence is judged by GradeId
            // alone. The sheet must therefore either lack GradeId or already have all fourteen.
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
            }
            // Declared once for the whole loop, so its value carries from one row to the next; see
            // the status check below.
            string StatusId = "";
            bool isObsolete = false;
            string strSqlDropDown;
            string strSql;
            // One batch of three queries: two fragments from mrVersion and a grade query. The
            // results are used by position: table 0 is searched for department titles, table 1 for
            // designation titles, and table 2, the organisation's grades, for grade titles. Column
            // 0 of a match is the id.
            strSqlDropDown = mrVersion("Ujwy");
            strSql = strSqlDropDown;
            strSql += mrVersion("Ujwf");
            strSql += " select id,Title from sHrm.tGradeMaster where IsObsolete=@rIsObsolete and OrgId=@rOrgId";
            DataSet ds = await clConnObj.getDataSetAsync(strSql, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            // The loop stops, rather than skips, at the first row whose code, first name and birth
            // date are all blank. With rows 1 to 5 filled, row 6 blank and row 7 filled, only five
            // records are built. RecordNo ends at 5, and listrecord reports 7 rows and 5 imported.
            for (i = 0; i <= objDs.Tables[0].Rows.Count - 1; i++)
            {
                if(string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["Employee Code"].ToString().Trim()) && string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["FirstName"].ToString().Trim()) && string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["DateOfBirth"].ToString().Trim()))
                {
                    break;
                }
                // AddCount is incremented before any message is built, so the first data row is
                // reported as Line No 2, which matches a sheet whose first line is the header.
                slrno = AddCount;
                AddCount = AddCount + 1;
                RecordNo = RecordNo + 1;
                objImport = new ImportEmployees();
                // Each record is stamped with the session's organisation and user before any field
                // is read.
                objImport.OrgId = SecuritySession.UserProfile.OrgId;
                objImport.CreatedUserId = SecuritySession.UserProfile.UserId;
                // Every id column starts at 0 for the row, so a failed lookup leaves 0 rather than
                // an empty DBNull cell.
                objDs.Tables[0].Rows[i]["GradeId"] = 0;
                objDs.Tables[0].Rows[i]["EMployeeGroupId"] = 0;
                objDs.Tables[0].Rows[i]["EmployeeTypeId"] = 0;
                objDs.Tables[0].Rows[i]["EmpSubTypeId"] = 0;
                objDs.Tables[0].Rows[i]["CompanyId"] = 0;
                objDs.Tables[0].Rows[i]["DepartmentId"] = 0;
                objDs.Tables[0].Rows[i]["DesignationId"] = 0;
                objDs.Tables[0].Rows[i]["TargetGroupId"] = 0;
                objDs.Tables[0].Rows[i]["EmpGroupId"] = 0;
                objDs.Tables[0].Rows[i]["LocationID"] = 0;
                objDs.Tables[0].Rows[i]["ProcessTypeId"] = 0;
                objDs.Tables[0].Rows[i]["ColorVisionId"] = 0;
                objDs.Tables[0].Rows[i]["WorkLocationId"] = 0;
                objDs.Tables[0].Rows[i]["LegalEntityId"] = 0;
                // An empty cell read from the sheet is DBNull, not null, so this reads an empty
                // string whenever the column exists.
                if (objDs.Tables[0].Columns.Contains("IdentificationMark1") && objDs.Tables[0].Rows[i]["IdentificationMark1"] != null)
                {
                    objImport.IdentificationMark1 = objDs.Tables[0].Rows[i]["IdentificationMark1"].ToString();
                }
                //*****************Location**********************
                if (objDs.Tables[0].Columns.Contains("Location"))
                {
                    if (objDs.Tables[0].Rows[i]["Location"].ToString() != string.Empty)
                    {
                        // DataTable.Select takes a filter expression, so the title goes inside
                        // single quotes with embedded quotes doubled ('O''Neil'). Non-breaking
                        // spaces, literal or written as &#160;, become plain spaces first.
                        DataRow[] drLocation = Location.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Location"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ")) + "'");
                        if (drLocation.Length > 0)
                        {
                            // The matched title is compared with the cleaned cell, ignoring case.
                            // Select already matches without regard to case, because a DataTable's
                            // CaseSensitive defaults to false. On a match, the id is written to
                            // the row's LocationID column, which DataTable finds despite the
                            // different casing of the name.
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Location"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ")).ToUpper() != (drLocation[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                // Some messages always begin with a newline, while others start
                                // ValidateEmp without one when it is empty. Either way, entries
                                // are separated by newlines and each names the sheet line.
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Location is not proper.";
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["LocationId"] = drLocation[0].ItemArray[0];
                                // objImport.LocationId set here is replaced by the session
                                // location at the end of the row. The row's LocationID is likewise
                                // replaced a few fields below.
                                objImport.LocationId = int.Parse(drLocation[0].ItemArray[0].ToString());
                                objImport.Location = ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Location"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " "));
                            }
                        }
                        else
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Location is not proper.";
                        }
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Location should not be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + AddCount.ToString() + "  Location should not be blank.";
                    }
                }
                //***code*******
                if (objDs.Tables[0].Rows[i]["Employee Code"].ToString() != "" && objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 0)
                {
                    if (objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 40)
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " You cannot Enter Employee code More then 40 character.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + AddCount.ToString() + " You cannot Enter Employee code More then 40 character.";
                        }
                    }
                    else
                    {
                        objImport.EmpCode = objDs.Tables[0].Rows[i]["Employee Code"].ToString().Replace("'", "");
                    }
                }
                else if (ValidateEmp != null && ValidateEmp != "")
                {
                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Employee code Cannot be blank.";
                }
                else
                {
                    ValidateEmp = " Line No  " + AddCount.ToString() + " Employee code Cannot be blank.";
                }
                //***************FirstName*****************
                if (objDs.Tables[0].Rows[i]["FirstName"].ToString() != "" && objDs.Tables[0].Rows[i]["FirstName"].ToString().Length > 0)
                {
                    // The 200-character limit is measured on the raw text before any cleaning or
                    // encoding.
                    if (objDs.Tables[0].Rows[i]["FirstName"].ToString().Length > 200)
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " You cannot Enter First Name More then 200 character.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + AddCount.ToString() + " You cannot Enter First Name More then 200 character.";
                        }
                    }
                    else
                    {
                        // "&amp;" is removed first so ReplaceSpecialChar does not turn it into
                        // "#amp;amp;". For example "A&amp;B" is stored as "AB".
                        objImport.FirstName = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["FirstName"].ToString().Replace("&amp;", ""));
                    }
                }
                else if (ValidateEmp != null && ValidateEmp != "")
                {
                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " First Name Cannot be blank.";
                }
                else
                {
                    ValidateEmp = " Line No  " + AddCount.ToString() + "  First Name Cannot be blank.";
                }
                //*************MiddleName***************
                if (objDs.Tables[0].Columns.Contains("MiddleName"))
                {
                    if (objDs.Tables[0].Rows[i]["MiddleName"].ToString() != "" && objDs.Tables[0].Rows[i]["MiddleName"].ToString().Length > 0)
                    {
                        objImport.MiddleName = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["MiddleName"].ToString().Replace("&amp;", ""));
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
                //*******************LastName*********************
                if (objDs.Tables[0].Columns.Contains("LastName"))
                {
                    if (objDs.Tables[0].Rows[i]["LastName"].ToString() != "" && objDs.Tables[0].Rows[i]["LastName"].ToString().Length > 0)
                    {
                        if (objDs.Tables[0].Rows[i]["LastName"].ToString().Length > 200)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " You cannot Enter Last Name More then 200 character.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + AddCount.ToString() + " You cannot Enter Last Name More then 200 character.";
                            }
                        }
                        else
                        {
                            objImport.LastName = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["LastName"].ToString().Replace("&amp;", ""));
                        }
                    }
                    else
                    {
                        objImport.LastName = " ";
                    }
                }
                else
                {
                    objImport.LastName = "";
                }
                //******************DOB********************
                if (objDs.Tables[0].Columns.Contains("DateOfBirth"))
                {
                    try
                    {
                        if (objDs.Tables[0].Rows[i]["DateOfBirth"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfBirth"].ToString() != null && objDs.Tables[0].Rows[i]["DateOfBirth"].ToString().Length > 0)
                        {
                            objImport.DateOfBirth = objDs.Tables[0].Rows[i]["DateOfBirth"].ToString();
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Date Of Birth  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + AddCount.ToString() + " Date Of Birth Cannot be blank.";
                        }
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Date Of Birth Cannot be Proper.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + AddCount.ToString() + " Date Of Birth Cannot be Proper.";
                        }
                    }
                }
                //*************DOJ***************
                if (objDs.Tables[0].Columns.Contains("DateOfBirth"))
                {
                    try
                    {
                        // Like the birth date, the joining date is stored as its raw text once it
                        // is non-blank.
                        if (objDs.Tables[0].Rows[i]["DateOfJoining"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfJoining"].ToString() != null && objDs.Tables[0].Rows[i]["DateOfJoining"].ToString().Length > 0)
                        {
                            objImport.DateOfJoining = objDs.Tables[0].Rows[i]["DateOfJoining"].ToString();
                        }
                        else if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Date Of Joining  Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + AddCount.ToString() + " Date Of Joining Cannot be blank.";
                        }
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Date Of Joining  is not Proper.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + AddCount.ToString() + " Date Of Joining is not Proper.";
                        }
                    }
                }
                //********************Gender********************
                if (objDs.Tables[0].Columns.Contains("Gender"))
                {
                    // Gender loses its apostrophes and any '&amp;', and is stored without further
                    // checks.
                    if (objDs.Tables[0].Rows[i]["Gender"].ToString() != "" && objDs.Tables[0].Rows[i]["Gender"].ToString().Length > 0)
                    {
                        objImport.Gender = objDs.Tables[0].Rows[i]["Gender"].ToString().Replace("'", "").Replace("&amp;", "");
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Gender  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + AddCount.ToString() + " Gender Cannot be blank.";
                    }
                }
                //***********************EmployeeTypeGroup***************************
                if (EmployeeGroupId > 0)
                {
                    objImport.EmpTypeGroup = EmployeeTypeGroup.Where(m=>m.Value== EmployeeGroupId.ToString()).Select(c => c.Text).FirstOrDefault();
                    objDs.Tables[0].Rows[i]["EMployeeGroupId"] = EmployeeGroupId;
                }
                else if (ValidateEmp != null && ValidateEmp != "")
                {
                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Employee Type Group  Cannot be blank.";
                }
                else
                {
                    ValidateEmp = " Line No  " + AddCount.ToString() + " Employee Type Group Cannot be blank.";
                }
                //***********************EmployeeType************************
                if (EmployeeTypeId > 0)
                {
                    objImport.EmpType = EmployeeType.Where(m => m.Value == EmployeeTypeId.ToString()).Select(c => c.Text).FirstOrDefault();
                    objDs.Tables[0].Rows[i]["EmployeeTypeId"] = EmployeeTypeId;
                }
                else if (ValidateEmp != null && ValidateEmp != "")
                {
                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Employee Type  Cannot be blank.";
                }
                else
                {
                    ValidateEmp = " Line No  " + AddCount.ToString() + " Employee Type Cannot be blank.";
                }
                //***********************EmployeeSubType**********************
                if (EmployeeSubTypeId > 0)
                {
                    objImport.EmpSubType = EmployeeSubType.Where(m => m.Value == EmployeeSubTypeId.ToString()).Select(c => c.Text).FirstOrDefault();
                    objDs.Tables[0].Rows[i]["EmpSubTypeId"] = EmployeeSubTypeId;
                }
                else if (ValidateEmp != null && ValidateEmp != "")
                {
                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Employee Sub Type  Cannot be blank.";
                }
                else
                {
                    ValidateEmp = " Line No  " + AddCount.ToString() + " Employee Sub Type Cannot be blank.";
                }
                //***************Company*******************
                if (CompanyId > 0)
                {
                    objImport.Company = ReplaceSpecialChar(CompanyList.Where(m => m.Value == CompanyId.ToString()).Select(c => c.Text).FirstOrDefault());
                    objDs.Tables[0].Rows[i]["CompanyId"] = CompanyId;
                }
                else
                {
                    objImport.Company = "";
                }
                //*************LegalEntity***************
                if (LegalEntityId > 0)
                {
                    objImport.LegalEntity = ReplaceSpecialChar(LegalEntityList.Where(m => m.Value == LegalEntityId.ToString()).Select(c => c.Text).FirstOrDefault());
                    objDs.Tables[0].Rows[i]["LegalEntityId"] = LegalEntityId;
                }
                else
                {
                    objImport.LegalEntity = "";
                }
                //**************Department****************
                if (objDs.Tables[0].Columns.Contains("Department"))
                {
                    if (objDs.Tables[0].Rows[i]["Department"].ToString() != "" && objDs.Tables[0].Rows[i]["Department"].ToString().Length > 0)
                    {
                        DataRow[] drdepartment = ds.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Department"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ") + "'");
                        string departmentid = "";
                        if (ds.Tables[0] != null)
                        {
                            ds.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Department"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ") + "'");
                        }
                        else
                        {
                            departmentid = "";
                        }
                        try
                        {
                            // The id comes from this lookup, after ReplaceReverseSpecialChar1
                            // decodes entities in the cell; for example, a cell 'R&amp;D' is
                            // searched as 'R&D'. No match makes [0] throw, and the catch turns
                            // that into an empty id.
                            departmentid = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Department"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ")) + "'")[0].ItemArray[0].ToString();
                        }
                        catch { departmentid = ""; }
                        // An id of '0' also counts as not found.
                        if (departmentid == "0" || departmentid == "")
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Department  Cannot be Found.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + AddCount.ToString() + " Department  Cannot be Found.";
                            }
                        }
                        else
                        {
                            // The stored text is the decoded cell, not the matched title, so its
                            // spelling and case come from the sheet.
                            objImport.Department = ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Department"].ToString().Replace("&amp;", "&").Replace("amp;", ""));
                            objDs.Tables[0].Rows[i]["DepartmentId"] = departmentid;
                        }
                    }
                    else if (DepartmentId > 0)
                    {
                        // The fallback stores the page's list text for the selected department, or
                        // null if the id is not in the reloaded list.
                        objImport.Department = DepartmentList.Where(m => m.Value == DepartmentId.ToString()).Select(c => c.Text).FirstOrDefault();
                        objDs.Tables[0].Rows[i]["DepartmentId"] = DepartmentId;                        
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Department  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + AddCount.ToString() + " Department Cannot be blank.";
                    }
                }
                else if (DepartmentId > 0)
                {
                    objImport.Department = DepartmentList.Where(m => m.Value == DepartmentId.ToString()).Select(c => c.Text).FirstOrDefault();
                    objDs.Tables[0].Rows[i]["DepartmentId"] = DepartmentId; 
                }
                else if (ValidateEmp != null && ValidateEmp != "")
                {
                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Department  Cannot be blank.";
                }
                else
                {
                    ValidateEmp = " Line No  " + AddCount.ToString() + " Department Cannot be blank.";
                }
                //****************Grade***********************
                if (objDs.Tables[0].Columns.Contains("Grade"))
                {
                    if (objDs.Tables[0].Rows[i]["Grade"].ToString() != "" && objDs.Tables[0].Rows[i]["Grade"].ToString().Length > 0)
                    {
                        DataRow[] drGradeId = ds.Tables[2].Select("Title = '" + objDs.Tables[0].Rows[i]["Grade"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ").Replace("&amp;", "&").Replace("amp;", "").Replace("&quot;", "\"") + "'");
                        // Inside this block, the local string GradeId hides the page's GradeId
                        // property. The else-if branches below are outside the block and read the
                        // property.
                        string GradeId = "";
                        if (ds.Tables[2] != null)
                        {
                            ds.Tables[2].Select("Title = '" + objDs.Tables[0].Rows[i]["Grade"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ").Replace("$amp;", "&").Replace("amp;", "").Replace("&quot;", "\"") + "'");
                        }
                        else
                        {
                            GradeId = "";
                        }
                        try
                        {
                            // Column 0 of the first matching grade row is the id. No match throws
                            // into the catch, which leaves the id empty.
                            GradeId = ds.Tables[2].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Grade"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ")) + "'")[0].ItemArray[0].ToString();
                        }
                        catch { GradeId = ""; }

                        if (GradeId == "0" || GradeId == "")
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Grade  Cannot be Found.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + AddCount.ToString() + " Grade Cannot be Found.";
                            }
                        }
                        else
                        {
                            objImport.Grade = ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Grade"].ToString().Replace("&amp;", "&").Replace("amp;", ""));
                            objDs.Tables[0].Rows[i]["GradeId"] = GradeId;
                        }
                    }
                    else if (GradeId > 0)
                    {
                        objImport.Grade = GradeList.Where(m => m.Value == GradeId.ToString()).Select(c => c.Text).FirstOrDefault();
                        objDs.Tables[0].Rows[i]["GradeId"] = GradeId;
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Grade  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + AddCount.ToString() + " Grade Cannot be blank.";
                    }
                }
                else if (GradeId > 0)
                {
                    objImport.Grade = GradeList.Where(m => m.Value == GradeId.ToString()).Select(c => c.Text).FirstOrDefault();
                    objDs.Tables[0].Rows[i]["GradeId"] = GradeId;
                }
                else if (ValidateEmp != null && ValidateEmp != "")
                {
                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Grade  Cannot be blank.";
                }
                else
                {
                    ValidateEmp = " Line No  " + AddCount.ToString() + " Grade Cannot be blank.";
                }
                //**********************Designation******************
                if (objDs.Tables[0].Columns.Contains("Designation"))
                {
                    if (objDs.Tables[0].Rows[i]["Designation"].ToString() != "" && objDs.Tables[0].Rows[i]["Designation"].ToString().Length > 0)
                    {
                        DataRow[] drdesignationId = ds.Tables[1].Select("Title = '" + objDs.Tables[0].Rows[i]["Designation"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ") + "'");
                        string designationId = "";
                        if (ds.Tables[1] != null)
                        {
                            ds.Tables[1].Select("Title = '" + objDs.Tables[0].Rows[i]["Designation"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ") + "'");
                        }
                        else
                        {
                            designationId = "";
                        }
                        try
                        {
                            // The cell is decoded by ReplaceReverseSpecialChar1 before the search,
                            // as for departments.
                            designationId = ds.Tables[1].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Designation"].ToString().Trim().Replace("'", "''").Replace("&#160;", " ").Replace("\u00A0", " ")) + "'")[0].ItemArray[0].ToString();
                        }
                        catch { designationId = ""; }
                        if (designationId == "0" || designationId == "")
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Designation  Cannot be Found.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + AddCount.ToString() + " Designation  Cannot be Found.";
                            }
                        }
                        else
                        {
                            objImport.Designation = ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Designation"].ToString().Replace("&amp;", "&").Replace("amp;", ""));
                            objDs.Tables[0].Rows[i]["DesignationId"] = designationId;
                        }
                    }
                    else if (DesigntionId > 0)
                    {
                        objImport.Designation = DesigntionList.Where(m => m.Value == DesigntionId.ToString()).Select(c => c.Text).FirstOrDefault();
                        objDs.Tables[0].Rows[i]["DesignationId"] = DesigntionId;
                    }
                    else if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Designation  Cannot be blank.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + AddCount.ToString() + " Designation Cannot be blank.";
                    }
                }
                else if (DesigntionId > 0)
                {
                    objImport.Designation = DesigntionList.Where(m => m.Value == DesigntionId.ToString()).Select(c => c.Text).FirstOrDefault();
                    objDs.Tables[0].Rows[i]["DesignationId"] = DesigntionId;
                }
                else if (ValidateEmp != null && ValidateEmp != "")
                {
                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Designation  Cannot be blank.";
                }
                else
                {
                    ValidateEmp = " Line No  " + AddCount.ToString() + " Designation Cannot be blank.";
                }
                //*********************TargetGroup*****************
                if (TargetGroupId > 0)
                {
                    objImport.TargetGroup = TargetGroupList.Where(m => m.Value == TargetGroupId.ToString()).Select(c => c.Text).FirstOrDefault();
                    objDs.Tables[0].Rows[i]["TargetGroupId"] = TargetGroupId;
                }
                else if (ValidateEmp != null && ValidateEmp != "")
                {
                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Target Group  Cannot be blank.";
                }
                else
                {
                    ValidateEmp = " Line No  " + AddCount.ToString() + " Target Group Cannot be blank.";
                }
                //************ProcessType****************
                if (ProcessTypeId > 0)
                {
                    objImport.ProcessType = ProcessTypeList.Where(m => m.Value == ProcessTypeId.ToString()).Select(c => c.Text).FirstOrDefault();
                    objDs.Tables[0].Rows[i]["ProcessTypeId"] = ProcessTypeId;
                }
                else if (ValidateEmp != null && ValidateEmp != "")
                {
                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Process Type  Cannot be blank.";
                }
                else
                {
                    ValidateEmp = " Line No  " + AddCount.ToString() + " Process Type Cannot be blank.";
                }
                //*************EmpGroup***********************
                if (EmpGroupId > 0)
                {
                    objImport.EmpGroup = EmpGroupList.Where(m => m.Value == EmpGroupId.ToString()).Select(c => c.Text).FirstOrDefault();
                    objDs.Tables[0].Rows[i]["EmpGroupId"] = EmpGroupId;
                }
                else if (ValidateEmp != null && ValidateEmp != "")
                {
                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Employee Group  Cannot be blank.";
                }
                else
                {
                    ValidateEmp = " Line No  " + AddCount.ToString() + " Employee Group Cannot be blank.";
                }
                //**************EmpGroupCode*********************
                objImport.EmpGroupCode = null;
                //************LocationID*****************
                objDs.Tables[0].Rows[i]["LocationID"] = SecuritySession.UserProfile.LocationId;
                //************BloodGroup**********************
                if (objDs.Tables[0].Columns.Contains("BloodGroup"))
                {
                    objImport.BloodGroup = objDs.Tables[0].Rows[i]["BloodGroup"].ToString().Replace("'", "");
                }
                else
                {
                    objImport.BloodGroup = "";
                }
                //*********Address1****************
                if (objDs.Tables[0].Columns.Contains("Address1"))
                {
                    // Address, city, state and country lose apostrophes and '&amp;', and are then
                    // encoded. For example, "Rose's & Co" is stored as "Roses #amp; Co".
                    objImport.Address1 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address1"].ToString().Replace("'", "").Replace("&amp;", ""));
                }
                else
                {
                    objImport.Address1 = "";
                }
                //*****************Address2******************
                if (objDs.Tables[0].Columns.Contains("Address2"))
                {
                    objImport.Address2 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address2"].ToString().Replace("'", "").Replace("&amp;", ""));
                }
                else
                {
                    objImport.Address2 = "";
                }
                //**************Address3*****************
                if (objDs.Tables[0].Columns.Contains("Address3"))
                {
                    objImport.Address3 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address3"].ToString().Replace("'", "").Replace("&amp;", ""));
                }
                else
                {
                    objImport.Address3 = "";
                }
                //*************City*******************
                if (objDs.Tables[0].Columns.Contains("City"))
                {
                    objImport.City = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["City"].ToString().Replace("'", "").Replace("&amp;", ""));
                }
                else
                {
                    objImport.City = "";
                }
                //***************State***********************
                if (objDs.Tables[0].Columns.Contains("State"))
                {
                    objImport.State = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["State"].ToString().Replace("'", "").Replace("&amp;", ""));
                }
                else
                {
                    objImport.State = "";
                }
                //***************Country**********************
                if (objDs.Tables[0].Columns.Contains("Country"))
                {
                    objImport.Country = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Country"].ToString().Replace("'", "").Replace("&amp;", ""));
                }
                else
                {
                    objImport.Country = "";
                }
                //******************Mobileno**************************
                if (objDs.Tables[0].Columns.Contains("MobileNo"))
                {
                    // Mobile number, email, company phone and extension lose apostrophes and
                    // '&amp;', but are not encoded.
                    objImport.MobileNo = objDs.Tables[0].Rows[i]["MobileNo"].ToString().Replace("'", "").Replace("&amp;", "");
                }
                else
                {
                    objImport.MobileNo = "";
                }
                //***********************Email**********************
                if (objDs.Tables[0].Columns.Contains("Email"))
                {
                    objImport.Email = objDs.Tables[0].Rows[i]["Email"].ToString().Replace("'", "").Replace("&amp;", "");
                }
                else
                {
                    objImport.Email = "";
                }
                //*****************CompanyPhone******************
                if (objDs.Tables[0].Columns.Contains("CompanyPhone"))
                {
                    objImport.CompanyPhone = objDs.Tables[0].Rows[i]["CompanyPhone"].ToString().Replace("'", "").Replace("&amp;", "");
                }
                else
                {
                    objImport.CompanyPhone = "";
                }
                //***************Extention**********************
                if (objDs.Tables[0].Columns.Contains("Extention"))
                {
                    objImport.Extension = objDs.Tables[0].Rows[i]["Extention"].ToString().Replace("'", "").Replace("&amp;", "");
                }
                else
                {
                    objImport.Extension = "";
                }
                //***************Status************
                if (objDs.Tables[0].Rows[i]["Status"].ToString() != "" && objDs.Tables[0].Rows[i]["Status"].ToString().Length > 0)
                {
                    int iStatusType = 4;
                    string strSqlstatus;
                    strSqlstatus = mrVersion("Ujwp");
                    DataSet ds2 = await clConnObj.getDataSetAsync(strSqlstatus, CommandType.Text, clConnObj.GetSqlParam("@rstatustypeid", SqlDbType.Int, iStatusType.ToString()),
                                                                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, objDs.Tables[0].Rows[i]["Status"].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''")));
                    if (ds2.Tables[0] != null)
                    {
                        ds2.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Status"].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'");
                    }
                    else
                    {
                        StatusId = "";
                    }
                    try
                    {
                        StatusId = ds2.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Status"].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                    }
                    catch { StatusId = ""; }
                }
                // StatusId is assigned only when the cell is non-blank. For a blank cell it still
                // holds the previous row's id, or an empty string on the first row. An empty id or
                // '0' is reported as not found.
                if (StatusId == "0" || StatusId == "")
                {
                    if (ValidateEmp != null && ValidateEmp != "")
                    {
                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Status Not Found.";
                    }
                    else
                    {
                        ValidateEmp = " Line No  " + AddCount.ToString() + " Status Not Found.";
                    }
                }
                // A blank Status leaves objImport.Status null, which selects the last leaving-date
                // branch below.
                if (objDs.Tables[0].Rows[i]["Status"].ToString() != "" && objDs.Tables[0].Rows[i]["Status"].ToString().Length > 0)
                {
                    objImport.Status = objDs.Tables[0].Rows[i]["Status"].ToString().Replace("'", "").Replace("&amp;", "");
                }
                else if (ValidateEmp != null && ValidateEmp != "")
                {
                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Status  Cannot be blank.";
                }
                else
                {
                    ValidateEmp = " Line No  " + AddCount.ToString() + " Status Cannot be blank.";
                }
                // The comparison ignores case, so Left or left also mark the employee as having
                // left. In that case a leaving date is required; it must parse exactly as
                // dd/MM/yyyy, is stored as dd-MMM-yyyy, and may not be later than today.
                string LEFT = "LEFT";
                if (objImport.Status != null)
                {
                    if (LEFT.ToUpper() == objImport.Status.ToUpper())
                    {
                        try
                        {
                            if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString().Length > 0)
                            {
                                DateTime outputLeavingDate;
                                bool success = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out outputLeavingDate);
                                if (success)
                                {
                                    // ToString with no provider uses the current culture, so the
                                    // month abbreviation follows the server's culture.
                                    objImport.DateOfLeaving = outputLeavingDate.ToString("dd-MMM-yyyy");
                                }
                                else if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Date Of Leaving is not in correct format.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + AddCount.ToString() + " Date Of Leaving is not in correct format";
                                }
                            }
                            else if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Date Of Leaving  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + AddCount.ToString() + " Date Of Leaving Cannot be blank.";
                            }
                            // A parsed leaving date later than today adds 'Invalid Date of
                            // Leaving.'. DateTime.Today is the server's local date.
                            if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "" && DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime leavingDateChecked) && leavingDateChecked > DateTime.Today)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Invalid Date of Leaving.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + AddCount.ToString() + " Invalid Date of Leaving.";
                                }
                            }
                        }
                        catch
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Date Of Leaving  is not Proper.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + AddCount.ToString() + " Date Of Leaving is not Proper.";
                            }
                        }
                        if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "" && DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime leavingDateLimit) && leavingDateLimit > DateTime.Today)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Invalid Date of Leaving.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + AddCount.ToString() + " Invalid Date of Leaving.";
                            }
                        }
                    }
                    else
                    {
                        // Any other status makes the leaving date optional. A blank cell stores an
                        // empty string; otherwise the same format rule and not-after-today rule
                        // apply.
                        try
                        {
                            if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                            {
                                DateTime outputLeavingDate;
                                bool success = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out outputLeavingDate);
                                if (success)
                                {
                                    objImport.DateOfLeaving = outputLeavingDate.ToString("dd-MMM-yyyy");
                                }
                                else if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Date Of Leaving is not in correct format.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + AddCount.ToString() + " Date Of Leaving is not in correct format";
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
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Date Of Leaving  is not Proper.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + AddCount.ToString() + " Date Of Leaving is not Proper.";
                            }
                        }
                        if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "" && DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime leavingDateOther) && leavingDateOther > DateTime.Today)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Invalid Date of Leaving.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + AddCount.ToString() + " Invalid Date of Leaving.";
                            }
                        }
                    }
                }
                else
                {
                    // With a blank status, the leaving date is handled as for a status other than
                    // LEFT.
                    try
                    {
                        if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                        {
                            DateTime outputLeavingDate;

                            bool success = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out outputLeavingDate);
                            if (success)
                            {
                                objImport.DateOfLeaving = outputLeavingDate.ToString("dd-MMM-yyyy");
                            }
                            else if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Date Of Leaving is not in correct format.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + AddCount.ToString() + " Date Of Leaving is not in correct format";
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
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Date Of Leaving  is not Proper.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + AddCount.ToString() + " Date Of Leaving is not Proper.";
                        }
                    }
                    if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "" && DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime leavingDateNoStatus) && leavingDateNoStatus > DateTime.Today)
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Invalid Date of Leaving.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + AddCount.ToString() + " Invalid Date of Leaving.";
                        }
                    }
                }
                //******************ContractValidUpto***********
                if (objDs.Tables[0].Columns.Contains("ContractValidUpto"))
                {
                    // Contract validity is optional. A filled cell must parse as dd/MM/yyyy and is
                    // stored as dd-MMM-yyyy, with no comparison against today.
                    try
                    {
                        if (objDs.Tables[0].Rows[i]["ContractValidUpto"].ToString() != "")
                        {
                            DateTime ContractdateValid;

                            bool success = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["ContractValidUpto"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out ContractdateValid);
                            if (success)
                            {
                                objImport.ContractValidUpto = ContractdateValid.ToString("dd-MMM-yyyy");
                            }
                            else if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + " Date Of Leaving is not in correct format.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + AddCount.ToString() + " Contractor Valid Upto is not in correct format";
                            }
                        }
                        else
                        {
                            objImport.ContractValidUpto = "";
                        }
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + AddCount.ToString() + "Date Contract Valid Upto is not Proper.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + AddCount.ToString() + " Date Contract Valid Upto  is not Proper.";
                        }
                    }
                }
                else
                {
                    objImport.ContractValidUpto = "";
                }

                //******************ReasonForLeaving**********************
                if (objDs.Tables[0].Columns.Contains("ReasonOfLeaving"))
                {
                    objImport.Reason = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["ReasonOfLeaving"].ToString().Replace("'", ""));
                }
                else
                {
                    objImport.Reason = "";
                }
                //*******************Contractor******************
                if (objDs.Tables[0].Columns.Contains("Contractor"))
                {
                    // Contractor has "amp;" and quotes removed and then entities turned back into
                    // characters, so "R&amp;D" is stored as "R&D".
                    objImport.Contractor = ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Contractor"].ToString().Replace("amp;", "").Replace("'", ""));
                }
                else
                {
                    objImport.Contractor = "";
                }
                // Every record gets reference 0 and the session location, whatever the Location
                // column resolved to.
                objImport.ImportReferenceId = 0;
                objImport.LocationId = SecuritySession.UserProfile.LocationId;
                // The record is added even when this row recorded errors; those errors block the
                // save below.
                objEmp.Add(objImport);
            }
            // Saving waits until all rows are processed. Any text in ValidateEmp, from any row,
            // blocks the entire batch.
            if (objEmp.Count > 0)
            {
                if (ValidateEmp == "")
                {
                    // All records are passed to ImportEmployeesAdd in a single call.
                    await ImportService.ImportEmployeesAdd(objEmp);
                    // The summary shows the sheet's row count and RecordNo. The two differ when a
                    // fully blank row stopped the loop early.
                    if (Convert.ToInt32(dtExcelData.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                    {
                        listrecord = "Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count + "   ,  Total No Records Import : " + RecordNo.ToString();
                    }
                    else
                    {
                        listrecord = "Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count + "  ,  Total No Records Import : " + RecordNo.ToString();
                    }
                    // An audit activity is logged only when the session has a non-zero user id.
                    if (SecuritySession.UserProfile.UserId != 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20435, "Import", 0, "", 3, 2023, false, false, null);
                    }
                    TempData["Message"] = "Imported Successfully";
                }
                else
                {
                    // On validation failure, the sheet is dropped and the collected line messages
                    // become the error message.
                    dtExcelData = null;
                    objImport.Validate = ValidateEmp;
                    TempData["ErrorMessage"] = ValidateEmp;
                }
            }
        }
        catch (Exception ex)
        {
            // An exception drops the sheet, shows the exception message to the user and is logged.
            dtExcelData = null;
            TempData["ErrorMessage"] = "Error on Import Employee Error is : " + ex.Message;
            Serilog.Log.Error(ex, ex.Message);
        }

    }
    /// <summary>
    /// Encodes five characters as '#'-prefixed tokens. '&amp;' is replaced first, and no token
    /// contains a character replaced later, so each character is encoded once. For example, 'Tom
    /// &amp; &lt;Jr&gt;' becomes 'Tom #amp; #lt;Jr#gt;'. A null argument throws
    /// NullReferenceException.
    /// </summary>
    private string ReplaceSpecialChar(string str)
    {
        str = str.Replace("&", "#amp;");
        str = str.Replace(">", "#gt;");
        str = str.Replace("\"", "#quot;");
        str = str.Replace("<", "#lt;");
        str = str.Replace("'", "#39;");
        return str;
    }
    public static string ReplaceReverseSpecialChar1(string str)
    {
        // The replacements run in this order so "&amp;" becomes "&" before the last step strips
        // any leftover "amp;". For example "R&amp;amp;D" becomes "R&amp;D" and then "R&D". This
        // does not undo the "#amp;" style tokens that ReplaceSpecialChar writes.
        str = str.Replace("&amp;", "&");
        str = str.Replace("&gt;", ">");
        str = str.Replace("&quot;", "\"");
        str = str.Replace("&lt;", "<");
        str = str.Replace("&39;", "'");
        str = str.Replace("amp;", "");
        return str;
    }
    /// <summary>
    /// Checks that every required column named by the field definitions is present on the sheet,
    /// returning HTML list items joined into one string, or empty text when nothing is missing.
    /// Department, Designation and Grade are excused when their page selection is non-zero. For
    /// example, if FirstName and Grade are both required and absent and GradeId is 5, the result is
    /// only '&lt;li&gt;FirstName Column must be required !&lt;/li&gt;&lt;br /&gt;'.
    /// </summary>
    private string ValidateImportFields(DataSet dtdbtable, DataSet ds)
    {
        string error = "";
        for (int k = 0; k <= dtdbtable.Tables[0].Rows.Count - 1; k++)
        {
            // Only definitions whose IsRequired text is exactly '1' are checked. Any other value,
            // including an empty cell, makes the column optional.
            if (dtdbtable.Tables[0].Rows[k]["IsRequired"].ToString() == "1")
            {
                // The column name is the definition row's first column, matched against the
                // columns of the sheet's first table.
                if (!ds.Tables[0].Columns.Contains(dtdbtable.Tables[0].Rows[k][0].ToString()))
                {
                    if (dtdbtable.Tables[0].Rows[k][0].ToString() == "Department" || dtdbtable.Tables[0].Rows[k][0].ToString() == "Designation" || dtdbtable.Tables[0].Rows[k][0].ToString() == "Grade")
                    {
                        if (dtdbtable.Tables[0].Rows[k][0].ToString() == "Department")
                        {
                            if (DepartmentId == 0)
                            {
                                error = error + "<li>Department cannot be blank !</li><br />";
                            }
                        }
                        if (dtdbtable.Tables[0].Rows[k][0].ToString() == "Designation")
                        {
                            if (DesigntionId == 0)
                            {
                                error = error + "<li>Designation cannot be blank !</li><br />";
                            }
                        }
                        if (dtdbtable.Tables[0].Rows[k][0].ToString() == "Grade")
                        {
                            if (GradeId == 0)
                            {
                                error = error + "<li>Grade cannot be blank !</li><br />";
                            }
                        }
                    }
                    else
                    {
                        // Any other missing required column is always an error, whatever the page
                        // selections are.
                        error = error + "<li>" + dtdbtable.Tables[0].Rows[k][0]?.ToString() + " Column must be required !</li><br />";
                    }
                }
            }
        }
        return error;
    }

    /// <summary>
    /// Display row for ValidateForGrid, holding the raw cell text of one failing sheet line and its
    /// newline-joined messages.
    /// </summary>
    public class GetEmployeeList
    {
        public string? EmployeeCode { get; set; }
        public string? FirstName { get; set; }
        public string? DOB { get; set; }
        public string? DOJ { get; set; }
        public string? Gender { get; set; }
        public string? Status { get; set; }
        public string? ErrorMessage { get; set; }
    }


}
