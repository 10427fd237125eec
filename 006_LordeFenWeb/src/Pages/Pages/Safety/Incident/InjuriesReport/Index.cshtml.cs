/*
 * Serves a Razor page that produces injury reports and spreadsheet exports from incident data,
 * filtered by location, date range, employee, designation, department, body part, employee type,
 * company and visit purpose. OnGet fills the filter lists from master tables of the signed-in
 * user's organisation and picks a default date range. OnGetProcessRequest passes its arguments
 * through GetReportDetail and GetParameters into a ReportDetail, which CommonFunction renders to a
 * string returned as JSON, and then writes an audit entry. OnPostExport and OnPostExportNew first
 * run ValidationExport, which reloads every list so the page can be redrawn, then call a stored
 * procedure with the posted filters and send back either an HTML table as an .xls download or a
 * ClosedXML workbook. The database helpers are rebuilt on each property read from the connection
 * string set in the constructor, and SecuritySession supplies the organisation, location and user
 * IDs that scope the queries.
 */
using ClosedXML.Excel;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Safety.Incident.InjuriesReport;
using LordeFen.Web.Resources.Resourcefiles;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static LordeFen.Web.Pages.Pages.Safety.Incident.InjuriesReport.IndexModel;


namespace LordeFen.Web.Pages.Pages.Safety.Incident.InjuriesReport
{
    /// <summary>
    /// Bound properties carry the filter form into the POST handlers. Each ddl list must be
    /// refilled before the page is rendered again, because a select element posts only its selected
    /// value and not the list behind it. For every ID filter, 0 or a negative value means no filter
    /// and is sent on as 0.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by getconnectionstring(configuration). clConnObj,
        /// commonFunction, SecurityServiceClient and _EmployeeSearchViewDB all build their objects
        /// from this field, so they depend on that assignment having run.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        /// <summary>
        /// Title text for the page header, looked up once per request from the injuries-report
        /// screen ID.
        /// </summary>
        public string ScreenName { get; set; }

        /// <summary>
        /// ID of the chosen report. ValidationExport rejects 0, and GetReportDetail matches it
        /// against the values of the nested Report enum to pick the stored procedure and dataset.
        /// </summary>
        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }

        /// <summary>
        /// OnGetProcessRequest takes its view mode from the user configuration value
        /// sCommon.IsShowReportInPDF, not from this property.
        /// </summary>
        [BindProperty]
        public int ViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        [BindProperty]
        public int SubLocation { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubLocation { get; set; }

        /// <summary>
        /// Nullable so that OnGet can detect an unset value and default it. The display format
        /// shows day, month and four-digit year separated by slashes, in edit mode as well.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? FromDate { get; set; }

        /// <summary>
        /// Defaults to today in OnGet. ValidationExport refuses an export when FromDate is later
        /// than this; equal dates pass.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Exact employee code filter. A null value reaches the procedures as an empty string, and
        /// stringbuilder lists it only when it is neither null nor empty.
        /// </summary>
        [BindProperty]
        public string EmployeeCode { get; set; }

        [BindProperty]
        public string EmployeeName { get; set; }

        [BindProperty]
        public string EmployeeCodeLike { get; set; }

        /// <summary>
        /// Holds a Value from the grouped list built by LoadDropDownVisitPurposeMaster, so it can
        /// be either a code-detail ID or a case-type ID. A value of 0 or less reaches the
        /// procedures as 0.
        /// </summary>
        [BindProperty]
        public int VisitPurpose { get; set; }

        [BindProperty]
        public long EmployeeId { get; set; }

        [BindProperty]
        public int Designation { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDesignation { get; set; }

        [BindProperty]
        public int Department { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }

        [BindProperty]
        public int BodyPart { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlBodyPart { get; set; }

        /// <summary>
        /// Value 0 matches the ' Select' row that LoadDropDownEmployeeTypeMaster adds, so choosing
        /// that row means no employee-type filter.
        /// </summary>
        [BindProperty]
        public int EmployeeType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }

        /// <summary>
        /// Employee company ID. GetParameters passes it as Int32 and the export handlers send it as
        /// BigInt; both use 0 for no filter.
        /// </summary>
        [BindProperty]
        public int Company { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }

        /// <summary>
        /// Each item carries a SelectListGroup named from the query's SelectListGroupName column,
        /// which is either the code-detail group or the incident-type group.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlVisitPurpose { get; set; }
        [BindProperty]
        public string IncidentTime { get; set; }
        [BindProperty]
        public int IncidentTypeId { get; set; }
        [BindProperty]
        public bool isPendingFitness { get; set; }
        [BindProperty]
        public int ParticipantTypeId { get; set; }
        [BindProperty]
        public List<GetSelectList> IncidentList { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing> IncidentListingListObj { get; set; }
        /// <summary>
        /// Taken from the hdnNavId query-string value in the constructor. The private setter keeps
        /// it fixed for the rest of the request.
        /// </summary>
        public int? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<SafetyResource> _localizer { get; set; }
        /// <summary>
        /// Returns a new clConn on every read, so each query below works on its own clConn instance
        /// and none is shared between calls.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(this.strConnectionString); }
        }
        /// <summary>
        /// Also created on every read, with both the connection string and the configuration. It
        /// supplies the location list, report rendering and the report format lookup.
        /// </summary>
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        /// <summary>
        /// A fresh SecurityDB built from the same connection string on each access.
        /// </summary>
        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(this.strConnectionString); }
        }
        /// <summary>
        /// A per-read EmployeeSearchViewDB, used by OnGetEmployeeNameFromCode to look up employee
        /// details.
        /// </summary>
        private EmployeeSearchViewDB _EmployeeSearchViewDB
        {
            get
            { return new EmployeeSearchViewDB(this.strConnectionString); }
        }

        /// <summary>
        /// Razor page models are created per request, so the query-string read and the screen title
        /// lookup here run on every call, including the JSON handlers.
        /// </summary>
        public IndexModel(IStringLocalizer<SafetyResource> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The connection string is read from configuration here and replaces the injected
                // options for this class; the injected value is only handed to the base
                // constructor.
                strConnectionString = getconnectionstring(configuration);
                // Needs the connection string assigned on the line above, so it must stay after
                // that line.
                ScreenName = SetScreenTitle(SafetyScreenId.Incident.InjuriesReport, strConnectionString);

                Configuration = configuration;

                // Reads hdnNavId from the query string. Configuration and _localizer are assigned
                // after this, so an exception here leaves both of them null.
                this.hdnNavId = Convert.ToInt32(this._httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so that the page model is still created.
                // Whatever was assigned before the failing step keeps its value, and everything
                // after it keeps its default.
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Lists the organisation's designations for the filter. It returns only rows with
        /// IsObsolete 0 or NULL (isnull maps NULL to 0, and the bit parameter is false), with
        /// IsDeleted 0 and with the session OrgId, in Sorting order. Text is the trimmed code and
        /// name joined by a hyphen, so code ' D01' with name 'Fitter ' becomes 'D01-Fitter'.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownEmployeeDesignationMaster()
        {
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(@"  
                         SELECT [DesignationId] AS Value
                     ,ltrim(rtrim([DesignationCode])) + '-' + ltrim(rtrim([DesignationName])) as Text
                     ,Sorting
                         FROM[Hrm].vw_OrganizationDesignationMaster
                         where isnull(IsObsolete,0) =@rIsObsolete
                         and OrganizationId =@rOrgId
                         and IsDeleted=0
                         order by Sorting", System.Data.CommandType.Text
                   , clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString())
                   , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));


            // ToList copies the query result into the List type that the bound ddl properties
            // expect.
            return result.ToList();
        }
        /// <summary>
        /// Uses the same filters, trimming and ordering as the designation list, applied to the
        /// department view. The result feeds ddlDepartment in both OnGet and ValidationExport.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownOrganizationDepartmentMaster()
        {
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(@"  SELECT
                            mt.DepartmentId AS Value,
                               ltrim(rtrim(mt.DepartmentCode)) + '-' + ltrim(rtrim(mt.DepartmentName)) AS Text,
                              mt.Sorting
                              FROM    [Hrm].vw_OrganizationDepartmentMaster mt
                              where isnull(mt.IsObsolete,0) =@rIsObsolete
                         and mt.OrganizationId =@rOrgId
                         and IsDeleted=0
                              order by mt.Sorting", System.Data.CommandType.Text
                   , clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString())
                   , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));


            return result.ToList();
        }
        /// <summary>
        /// Body part entries, filtered like the other masters. Code and name are joined without
        /// trimming, so surrounding spaces stay in the text. Under SQL Server's default null
        /// handling, a NULL code or name makes the whole Text NULL.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownBodyPartMaster()
        {
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(@" SELECT BodyPartId AS Value
                      ,BodyPartCode + '-' + BodyPartName AS Text
                      ,[Sorting]
                        FROM [LordeFen].[sMst].[BodyPartMaster]
                        where  isnull(IsObsolete,0) =@rIsObsolete
                         and OrganizationId =@rOrgId
                         and IsDeleted=0
                        order by Sorting", System.Data.CommandType.Text
                   , clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString())
                   , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));


            return result.ToList();
        }
        /// <summary>
        /// Employee types plus a leading placeholder. The UNION adds a row with Value 0, Text '
        /// Select' and Sorting 0. The outer ORDER BY on Sorting puts that row ahead of every type
        /// with a larger Sorting value, and its Value 0 is what the handlers treat as no filter.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownEmployeeTypeMaster()
        {
            // EmployeeTypeCode <> '' drops blank codes. A comparison with NULL is never true, so
            // NULL codes are dropped as well. UNION, unlike UNION ALL, also removes duplicate rows
            // across both parts.
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(@" select * FROM ( SELECT EmployeeTypeId AS Value
		  ,EmployeeTypeCode + '-' + EmployeeTypeName AS Text
                      ,[Sorting] from hrm.EmployeeTypeMaster   where isnull(IsObsolete,0) =@rIsObsolete
                         and OrganizationId =@rOrgId and EmployeeTypeCode  <> ''
                         and IsDeleted=0 union
SELECT 0  AS Value  ,' Select' AS Text , 0 as [Sorting]         ) A                

           order by Sorting", System.Data.CommandType.Text
                                      , clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString())
                                      , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));


            return result.ToList();
        }
        /// <summary>
        /// Companies for the filter. Text is built from the code, ' - ', the name, a comma and the
        /// contact address. isnull turns a missing address into an empty string, so code 'C1' and
        /// name 'Main' with no address give 'C1 - Main,'.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownEmployeeCompanyMaster()
        {
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(@"SELECT EmployeeCompanyId AS value
                      ,ltrim(rtrim(EmployeeCompanyCode)) +' - '+ltrim(rtrim(EmployeeCompanyName)) + ',' + ltrim(rtrim(isnull(ContactAddress,''))) AS text
                      ,[Sorting]
                  FROM [Hrm].[EmployeeCompanyMaster]
                  where isnull(IsObsolete,0) =@rIsObsolete
                         and OrganizationId =@rOrgId
                         and IsDeleted=0
                  order by Sorting", System.Data.CommandType.Text
                   , clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString())
                   , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));


            return result.ToList();
        }
        /// <summary>
        /// Reads a DataSet so that each row's SelectListGroupName can become a SelectListGroup on
        /// its item. Any failure, including a result with no tables, is logged and an empty list is
        /// returned, so the page still renders with an empty dropdown.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownVisitPurposeMaster()
        {
            List<SelectListItem> resultList = new List<SelectListItem>();
            try
            {
                // Combines two sources. The first is code detail rows under fixed master IDs,
                // labelled with the first group name and Ids 0. The second is incident case types
                // of fixed category IDs for the user's store location, labelled with the second
                // group name and Ids 1. Both parts are limited to the session organisation and to
                // non-obsolete rows. The case-type part is read WITH (NOLOCK), so it can see
                // uncommitted rows.
                DataSet result = await clConnObj.getDataSetAsync(@"      select * from (

select  CodeDetailId AS Value,
                      CodeDetailCode + ' - ' + CodeDetailName AS Text
                      ,[Sorting],0 as Ids
                        ,'Health Looks' as SelectListGroupName
                       from [sConf].[CodeDetail]
                        WHERE CodeMasterId = 55
                        and CodeDetailMasterId=48
                        AND OrganizationId = @rOrgId
                        and isnull(IsObsolete,0) =@rIsObsolete
                        union
                        SELECT Casetypeid AS Value, lookupcode + '- ' + lookupdescription AS Text,sorting,1 as Ids
                        ,'Incident Types' as SelectListGroupName
                        FROM sconf.Casetype with (nolock)  WHERE  isnull(IsObsolete,0) =@rIsObsolete and CaseType = 'Incident'  
                        and OrganizationId=@rOrgId   and (casecategorytypeid = 51 or casecategorytypeid = 52 )
                        and StoreLocationId = @rStoreLocationId
                        order by Sorting) A"
                   , System.Data.CommandType.Text
                   , clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString())
                   , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                   , clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                // Rows are read only when the DataSet and its first table exist and the table
                // holds rows; otherwise the empty list is returned unchanged.
                if (result != null && result.Tables[0] != null && result.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dataRow in result.Tables[0].Rows)
                    {
                        // Each row becomes one item: Text and Value are copied as strings, and the
                        // group takes the row's group name.
                        SelectListItem selectListItem = new SelectListItem
                        {
                            Text = dataRow["Text"].ToString(),
                            Value = dataRow["Value"].ToString(),
                            Group = new SelectListGroup { Name = dataRow["SelectListGroupName"].ToString() }
                        };
                        resultList.Add(selectListItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return resultList;
        }
        /// <summary>
        /// Initial page load. It fills every filter list and sets the defaults for location and the
        /// date range. The POST handlers render the page without passing through here, which is why
        /// ValidationExport loads the same lists again.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                int x = 0;
                // LoadReportDropDown is synchronous and blocks on its own query, so it is called
                // without await.
                ddlReport = LoadReportDropDown();

                // The location choices come from CommonFunction. The selection is then set to the
                // user's store location, and the select renders it as selected only when that ID
                // is among the returned values.
                ddlSubLocation = await commonFunction.GetPermissionBasedLocationDropDownList(x);
                SubLocation = SecuritySession.UserProfile.StoreLocationId;

                // The loaders are awaited one after another, so the queries run in sequence, each
                // on a new clConn instance.
                ddlDesignation = await LoadDropDownEmployeeDesignationMaster();
                ddlDepartment = await LoadDropDownOrganizationDepartmentMaster();
                ddlBodyPart = await LoadDropDownBodyPartMaster();
                ddlEmployeeType = await LoadDropDownEmployeeTypeMaster();
                ddlCompany = await LoadDropDownEmployeeCompanyMaster();
                ddlVisitPurpose = await LoadDropDownVisitPurposeMaster();

                // Only dates that are still null are filled. AddMonths(-1) keeps the day of the
                // month and clamps it to the end of a shorter month. A request on the 10th
                // therefore defaults to the 10th of the previous month, and a request on the 31st
                // defaults to the last day of the previous month.
                if (this.FromDate == null)
                {
                    DateTime endOfPreviousMonth = DateTime.Today.AddMonths(-1);

                    if (endOfPreviousMonth.Month == DateTime.Today.Month)
                    {
                        endOfPreviousMonth = new DateTime(DateTime.Today.Year,
                                        DateTime.Today.Month, 1).AddDays(-1);
                    }
                    FromDate = endOfPreviousMonth;
                }
                // ToDate defaults to today at midnight, since DateTime.Today has no time part.
                if (this.ToDate == null)
                {
                    ToDate = DateTime.Today;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the page still renders. Lists loaded before the failure
                // keep their values, and later ones stay null.
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// JSON handler that turns an employee code into a name. When a row matches, it returns
        /// StatusCode 1 with that row's EmployeeName. When nothing matches, it returns StatusCode 0
        /// with empty Data and 'No record found!!!'. An exception gives StatusCode 0 with 'Please
        /// try again'.
        /// </summary>
        public async Task<IActionResult> OnGetEmployeeNameFromCode(string code)
        {
            try
            {
                EmployeeSearchViewEntitys searchViewEntity = new EmployeeSearchViewEntitys();
                // A missing code is searched as an empty string instead of null.
                searchViewEntity.EmployeeCode = code ?? "";
                // The search is limited to the user's LocationId, not the StoreLocationId used
                // elsewhere on this page.
                searchViewEntity.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                DataSet result = _EmployeeSearchViewDB.BindEmployeeCommonDetails(searchViewEntity);
                // The row count is checked separately for each of the three fields. When several
                // rows match, only the first row's name is returned.
                return new JsonResult(new CommonDataOut()
                {
                    Data = result.Tables[0].Rows.Count > 0 ? result.Tables[0].Rows[0]["EmployeeName"].ToString() : "",
                    StatusCode = result.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = result.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return new JsonResult(new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" });

        }
        /// <summary>
        /// Report choices, joined to the organisation's feature rights for one fixed object ID,
        /// non-obsolete only, in Sorting order. The method blocks on the async query with
        /// GetAwaiter().GetResult(), which lets the synchronous ValidationExport call it too. Any
        /// error is logged and an empty list is returned.
        /// </summary>
        public List<SelectListItem> LoadReportDropDown()
        {
            List<SelectListItem> returnData = new List<SelectListItem>();
            try
            {
                // This GetSqlParam overload also takes a size: 1 for the bit parameter and 4 for
                // the int parameter.
                var resultList = clConnObj.ExecuteSQLAsync<SelectListItem>(@"SELECT RMM.ReportMasterId As Value
                              , ReportMasterName As Text
                              , [Sorting]
                            FROM[Admin].[ReportMaster] RMM  INNER JOIN Admin.ModuleSubModuleFeatureRights MSFR ON RMM.ModuleId=MSFR.ModuleId
                          WHERE ISNULL(RMM.IsObsolete, 0) = @rIsObsolete
                          and MSFR.OrganizationId =@rOrgId
                          and MSFR.IsDeleted=0 and  MSFR.ObjectId =20345 
                            order by Sorting", System.Data.CommandType.Text,
                          clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, 1, false.ToString()),
                          clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())).GetAwaiter().GetResult();
                return resultList.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return returnData;
        }

        /// <summary>
        /// GET handler for viewing a report. It fills a ReportDetail from its arguments, picks the
        /// view mode from configuration, asks CommonFunction to render the report and returns the
        /// rendered string as JSON. Here the filters come from the query-string arguments, not from
        /// the bound properties that the export handlers use.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int Report, string ViewMode, string FromDate, string ToDate, int SubLocation, string EmployeeCode, string EmployeeName, string CodeLike, int Designation, int Department, int BodyPart, int EmployeeType, int Company, int VisitPurpose)
        {
            ReportDetail ReportDetailData = new ReportDetail();
            GetReportDetail(ReportDetailData, Report, FromDate, ToDate, SubLocation, EmployeeCode, EmployeeName, CodeLike, Designation, Department, BodyPart, EmployeeType, Company, VisitPurpose);
            // Convert.ToBoolean turns the user configuration value into the flag: true selects
            // PDF, and anything that converts to false selects Screen.
            var IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (IsShowReportInPDF)
            {
                ReportDetailData.ViewMode = "PDF";
            }
            else
            {
                ReportDetailData.ViewMode = "Screen";
            }
            // Rendering happens inside CommonFunction.GetReportDetail. It uses the stored
            // procedure list, dataset type and parameters that GetReportDetail in this class set
            // up.
            string Result = await commonFunction.GetReportDetail(ReportDetailData, Report);
            // The audit entry is written only after rendering returns. An exception from rendering
            // leaves the handler before this point, so no View Report entry is recorded for it.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Incident.InjuriesReport, "View Report", 0,
                               "View Report", (int)LordeFen.Core.Framework.BaseFrameworkBE.AuditActivityLogActions.View, (int)LordeFen.Core.Framework.BaseFrameworkBE.FeatureId.GridView);
            // The rendered string is wrapped in JsonResult, so the client receives it as a JSON
            // string value.
            return new JsonResult(Result);
        }
        /// <summary>
        /// Fills ReportDetailData for one of three reports, chosen by Report. Each branch sets one
        /// stored procedure, the dataset name and type, a matrix layout, the orientation, the
        /// user's store location and PrintedBy, and takes the procedure's parameters from
        /// GetParameters. When Report matches none of them, ReportDetailData keeps its constructed
        /// values and only the TempData message is set.
        /// </summary>
        private void GetReportDetail(ReportDetail ReportDetailData, int Report, string FromDate, string ToDate, int SubLocation, string EmployeeCode, string EmployeeName, string CodeLike, int Designation, int Department, int BodyPart, int EmployeeType, int Company, int VisitPurpose)
        {
            // For an int-backed enum, GetHashCode returns the underlying value, so this compares
            // Report with the number of ReportingofInjuries. The same holds for the two branches
            // below.
            if (Report > 0 && Report == ExaminationDetailCommonReportCriteria.Report.ReportingofInjuries.GetHashCode())
            {
                ReportSProc _ReportSProc;
                ReportDetailData.SProc = new List<ReportSProc>();
                ReportDetailData.Id = (int)ExaminationDetailCommonReportCriteria.Report.ReportingofInjuries;
                ReportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                ReportDetailData.DataSetName = "Injurie";
                _ReportSProc = new ReportSProc();
                // TableName is the procedure name without its schema or brackets; each branch
                // follows this pattern.
                _ReportSProc.Name = "[dbo].[prc_getInjurie]";
                _ReportSProc.TableName = "prc_getInjurie";
                _ReportSProc.Parameters = GetParameters(Report, FromDate, ToDate, SubLocation, EmployeeCode, EmployeeName, CodeLike, Designation, Department, BodyPart, EmployeeType, Company, VisitPurpose);
                ReportDetailData.SProc.Add(_ReportSProc);
                ReportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.Safety.Incident.Injurie);
                ReportDetailData.ReportType = ReportType.Matrix;
                // This report is laid out Portrait; the other two use Landscape.
                ReportDetailData.ReportOrientation = ReportOrientation.Portrait;
                ReportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            else if (Report > 0 && Report == ExaminationDetailCommonReportCriteria.Report.InjuryRegister.GetHashCode())
            {
                ReportSProc _ReportSProc;
                ReportDetailData.SProc = new List<ReportSProc>();
                // Id is set from the enum member itself, which equals Report because the branch
                // condition matched on that member.
                ReportDetailData.Id = (int)ExaminationDetailCommonReportCriteria.Report.InjuryRegister;
                ReportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                ReportDetailData.DataSetName = "InjuryRegister";
                _ReportSProc = new ReportSProc();
                _ReportSProc.Name = "[sIncident].[pRptIncidentLogGetAll]";
                _ReportSProc.TableName = "pRptIncidentLogGetAll";
                _ReportSProc.Parameters = GetParameters(Report, FromDate, ToDate, SubLocation, EmployeeCode, EmployeeName, CodeLike, Designation, Department, BodyPart, EmployeeType, Company, VisitPurpose);
                ReportDetailData.SProc.Add(_ReportSProc);
                ReportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Safety.Incident.InjuryRegister);
                ReportDetailData.ReportType = ReportType.Matrix;
                ReportDetailData.ReportOrientation = ReportOrientation.Landscape;
                ReportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }

            else if (Report > 0 && Report == ExaminationDetailCommonReportCriteria.Report.InjuryReport.GetHashCode())
            {
                ReportSProc _ReportSProc;
                ReportDetailData.SProc = new List<ReportSProc>();
                ReportDetailData.Id = (int)ExaminationDetailCommonReportCriteria.Report.InjuryReport;
                ReportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                ReportDetailData.DataSetName = "InjuryReport";
                _ReportSProc = new ReportSProc();
                _ReportSProc.Name = "[sIncident].[pRptInjuryReport]";
                _ReportSProc.TableName = "pRptInjuryReport";
                _ReportSProc.Parameters = GetParameters(Report, FromDate, ToDate, SubLocation, EmployeeCode, EmployeeName, CodeLike, Designation, Department, BodyPart, EmployeeType, Company, VisitPurpose);
                ReportDetailData.SProc.Add(_ReportSProc);
                ReportDetailData.DataSetType = typeof(LordeFen.Report.ReportDatasets.ClinicalInformation.Examination.InjuryReport);
                ReportDetailData.ReportType = ReportType.Matrix;
                ReportDetailData.ReportOrientation = ReportOrientation.Landscape;
                ReportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }

            else
            {
                // No exception is raised for an unknown report; only the message in TempData marks
                // the problem.
                TempData["ErrorMessage"] = "Please Select Report Type";
            }
        }
        /// <summary>
        /// Builds the filter summary as two columns of HTML lines. Each active filter increments i;
        /// odd counts go to builder1 and even counts to builder2, so the lines alternate between
        /// the columns in a fixed order. For example, with SubLocation 3, Department 7 and a
        /// FromDate, SubLocation is 1st and goes to builder1, Department is 2nd and goes to
        /// builder2, and FromDate is 3rd and goes to builder1. The ID filters are read from the
        /// page's bound properties; only the dates come from the arguments.
        /// </summary>
        private StringBuilder stringbuilder(string FromDate, string ToDate, out StringBuilder builder1, out StringBuilder builder2)
        {
            int i = 0;
            builder1 = new StringBuilder();
            builder2 = new StringBuilder();

            // ID filters count as active only when above 0, which matches the rule in
            // GetParameters that sends 0 for anything else.
            if (this.SubLocation > 0)
            {
                i++;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Sub Location : </b>" + this.SubLocation + "<br>");
                }
                else
                {
                    builder2.Append("<b>Sub Location : </b>" + this.SubLocation + "<br>");
                }
            }

            if (this.Designation > 0)
            {
                i++;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Designation : </b>" + this.Designation + "<br>");
                }
                else
                {
                    builder2.Append("<b>Designation : </b>" + this.Designation + "<br>");
                }
            }
            if (this.Department > 0)
            {
                i++;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Department : </b>" + this.Department + "<br>");
                }
                else
                {
                    builder2.Append("<b>Department : </b>" + this.Department + "<br>");
                }
            }
            if (this.BodyPart > 0)
            {
                i++;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Body Part : </b>" + this.BodyPart + "<br>");
                }
                else
                {
                    builder2.Append("<b>Body Part : </b>" + this.BodyPart + "<br>");
                }
            }
            if (this.EmployeeType > 0)
            {
                i++;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Employee Type : </b>" + this.EmployeeType + "<br>");
                }
                else
                {
                    builder2.Append("<b>Employee Type : </b>" + this.EmployeeType + "<br>");
                }
            }
            // A text filter counts as active when it is not null or empty. EmployeeName and the
            // code-like filter do not appear in the summary.
            if (!string.IsNullOrEmpty(this.EmployeeCode))
            {
                i++;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Employee Code : </b>" + this.EmployeeCode + "<br>");
                }
                else
                {
                    builder2.Append("<b>Employee Code : </b>" + this.EmployeeCode + "<br>");
                }
            }
            // Dates are parsed with Convert.ToDateTime and shown as day, abbreviated month name
            // and four-digit year; the month names follow the current culture.
            if (!String.IsNullOrEmpty(FromDate))
            {
                i++;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>From Date : </b>" + Convert.ToDateTime(FromDate).ToString("dd-MMM-yyyy") + "<br>");
                }
                else
                {
                    builder2.Append("<b>From Date  : </b>" + Convert.ToDateTime(FromDate).ToString("dd-MMM-yyyy") + "<br>");
                }
            }
            if (!String.IsNullOrEmpty(ToDate))
            {
                i++;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>To Date : </b>" + Convert.ToDateTime(ToDate).ToString("dd-MMM-yyyy") + "<br>");
                }
                else
                {
                    builder2.Append("<b>To Date : </b>" + Convert.ToDateTime(ToDate).ToString("dd-MMM-yyyy") + "<br>");
                }
            }
            if (this.Company > 0)
            {
                i++;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Company : </b>" + this.Company + "<br>");
                }
                else
                {
                    builder2.Append("<b>Company : </b>" + this.Company + "<br>");
                }
            }
            // The return value is the same object as builder1. GetParameters ignores it and reads
            // the two out parameters instead.
            return builder1;
        }
        private List<ReportParameter> GetParameters(int Report, string FromDate, string ToDate, int SubLocation, string EmployeeCode, string EmployeeName, string CodeLike, int Designation, int Department, int BodyPart, int EmployeeType, int Company, int VisitPurpose)
        {
            List<ReportParameter> reportParameters = new List<ReportParameter>();
            ReportParameter _ReportParameter = null;

            // Only the two out builders are used; each becomes a string parameter holding HTML
            // lines.
            StringBuilder builder = this.stringbuilder(FromDate, ToDate, out StringBuilder builder1, out StringBuilder builder2);
            _ReportParameter = new ReportParameter();
            _ReportParameter.Name = "@rBuilder1";
            _ReportParameter.Value = builder1.ToString();
            _ReportParameter.Type = System.Data.DbType.String;
            reportParameters.Add(_ReportParameter);

            _ReportParameter = new ReportParameter();
            _ReportParameter.Name = "@rBuilder2";
            _ReportParameter.Value = builder2.ToString();
            _ReportParameter.Type = System.Data.DbType.String;
            reportParameters.Add(_ReportParameter);
            // FromDate must be null or a parseable date, because Convert.ToDateTime throws
            // FormatException on an empty or malformed string. The date is reformatted as year,
            // month and day and passed under a DateTime type.
            if (FromDate != null)
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@FromDate";
                _ReportParameter.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                _ReportParameter.Type = System.Data.DbType.DateTime;
                reportParameters.Add(_ReportParameter);
            }
            else
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@FromDate";
                _ReportParameter.Value = null;
                _ReportParameter.Type = System.Data.DbType.DateTime;
                reportParameters.Add(_ReportParameter);
            }
            // Without a ToDate, the fixed literal in the else branch is passed instead, as a
            // string under a DateTime type.
            if (ToDate != null)
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@ToDate";
                _ReportParameter.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                _ReportParameter.Type = System.Data.DbType.DateTime;
                reportParameters.Add(_ReportParameter);
            }
            else
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@ToDate";
                _ReportParameter.Value = "9999 - 12 - 31 23:59:59.997";
                _ReportParameter.Type = System.Data.DbType.DateTime;
                reportParameters.Add(_ReportParameter);
            }

            // The Report value passes through unchanged as an Int64 parameter.
            _ReportParameter = new ReportParameter();
            _ReportParameter.Name = "@ReportTypeId";
            _ReportParameter.Value = Report;
            _ReportParameter.Type = System.Data.DbType.Int64;
            reportParameters.Add(_ReportParameter);

            // For each ID filter, a value above 0 is passed as it is and anything else as 0, so a
            // negative ID also becomes 0. These five IDs are typed Int64.
            if (BodyPart > 0)
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@BodyPartId";
                _ReportParameter.Value = BodyPart;
                _ReportParameter.Type = System.Data.DbType.Int64;
                reportParameters.Add(_ReportParameter);
            }
            else
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@BodyPartId";
                _ReportParameter.Value = 0;
                _ReportParameter.Type = System.Data.DbType.Int64;
                reportParameters.Add(_ReportParameter);
            }
            if (Department > 0)
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@DepartmentId";
                _ReportParameter.Value = Department;
                _ReportParameter.Type = System.Data.DbType.Int64;
                reportParameters.Add(_ReportParameter);
            }
            else
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@DepartmentId";
                _ReportParameter.Value = 0;
                _ReportParameter.Type = System.Data.DbType.Int64;
                reportParameters.Add(_ReportParameter);
            }
            if (Designation > 0)
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@DesignationId";
                _ReportParameter.Value = Designation;
                _ReportParameter.Type = System.Data.DbType.Int64;
                reportParameters.Add(_ReportParameter);
            }
            else
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@DesignationId";
                _ReportParameter.Value = 0;
                _ReportParameter.Type = System.Data.DbType.Int64;
                reportParameters.Add(_ReportParameter);
            }
            if (EmployeeType > 0)
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@EmployeeTypeId";
                _ReportParameter.Value = EmployeeType;
                _ReportParameter.Type = System.Data.DbType.Int64;
                reportParameters.Add(_ReportParameter);
            }
            else
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@EmployeeTypeId";
                _ReportParameter.Value = 0;
                _ReportParameter.Type = System.Data.DbType.Int64;
                reportParameters.Add(_ReportParameter);
            }
            if (SubLocation > 0)
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@SubLocationId";
                _ReportParameter.Value = SubLocation;
                _ReportParameter.Type = System.Data.DbType.Int64;
                reportParameters.Add(_ReportParameter);
            }
            else
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@SubLocationId";
                _ReportParameter.Value = 0;
                _ReportParameter.Type = System.Data.DbType.Int64;
                reportParameters.Add(_ReportParameter);
            }
            // Text filters are passed unchanged when not null, and null becomes an empty string.
            // No trimming is done and no wildcard is added.
            if (EmployeeCode != null)
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@EmployeeCode";
                _ReportParameter.Value = EmployeeCode;
                _ReportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(_ReportParameter);
            }
            else
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@EmployeeCode";
                _ReportParameter.Value = "";
                _ReportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(_ReportParameter);
            }
            if (EmployeeName != null)
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@EmployeeName";
                _ReportParameter.Value = EmployeeName;
                _ReportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(_ReportParameter);
            }
            else
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@EmployeeName";
                _ReportParameter.Value = "";
                _ReportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(_ReportParameter);
            }
            if (CodeLike != null)
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@CodeLike";
                _ReportParameter.Value = CodeLike;
                _ReportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(_ReportParameter);
            }
            else
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@CodeLike";
                _ReportParameter.Value = "";
                _ReportParameter.Type = System.Data.DbType.String;
                reportParameters.Add(_ReportParameter);
            }
            // Company and VisitPurpose follow the same 0 rule but are typed Int32, unlike the
            // Int64 ID filters above.
            if (Company > 0)
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@Company";
                _ReportParameter.Value = Company;
                _ReportParameter.Type = System.Data.DbType.Int32;
                reportParameters.Add(_ReportParameter);
            }
            else
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@Company";
                _ReportParameter.Value = 0;
                _ReportParameter.Type = System.Data.DbType.Int32;
                reportParameters.Add(_ReportParameter);
            }
            if (VisitPurpose > 0)
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@VisitPurpose";
                _ReportParameter.Value = VisitPurpose;
                _ReportParameter.Type = System.Data.DbType.Int32;
                reportParameters.Add(_ReportParameter);
            }
            else
            {
                _ReportParameter = new ReportParameter();
                _ReportParameter.Name = "@VisitPurpose";
                _ReportParameter.Value = 0;
                _ReportParameter.Type = System.Data.DbType.Int32;
                reportParameters.Add(_ReportParameter);
            }
            // The organisation and the user always come from the session and never from the
            // request, so a request cannot choose them.
            _ReportParameter = new ReportParameter();
            _ReportParameter.Name = "@orgid";
            _ReportParameter.Value = SecuritySession.UserProfile.OrgId;
            _ReportParameter.Type = System.Data.DbType.Int64;
            reportParameters.Add(_ReportParameter);
            _ReportParameter = new ReportParameter();
            _ReportParameter.Name = "@UserId";
            _ReportParameter.Value = SecuritySession.UserProfile.UserId;
            _ReportParameter.Type = System.Data.DbType.Int64;
            reportParameters.Add(_ReportParameter);
            return reportParameters;
        }
        /// <summary>
        /// POST handler for the injuries register export. After ValidationExport passes, it looks
        /// up a report format for a fixed report master ID, asks CommonFunction which format
        /// applies to the user's location, and then runs one of three procedures with the same
        /// parameter set. Two formats send an HTML table as an .xls file; any other format builds a
        /// styled .xlsx workbook with ClosedXML. A failed validation or a caught error returns the
        /// page, with TempData carrying the message where one was set.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            if (ValidationExport())
            {
                short ReportFormatGroupId = 0;
                // Reads the format group for the fixed report master ID from
                // admin.ReportFormatGroup; only the first row's ReportFormatGroupId is used.
                var FormatIDDs = await clConnObj.getDataSetAsync(@"  SELECT ReportFormatGroupId FROM admin.ReportFormatGroup 
                             where rIsObsolete=0 and ReportMasterId=@rReportId", System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rReportId", System.Data.SqlDbType.Int, 20561));
                // Without a row, the group ID stays 0. Int16.Parse accepts only values from -32768
                // to 32767 and throws OverflowException beyond that range.
                if (FormatIDDs != null && FormatIDDs.Tables.Count > 0 && FormatIDDs.Tables[0].Rows.Count > 0)
                    ReportFormatGroupId = Int16.Parse(FormatIDDs.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
                var ReportFormatGroupMaster = new ReportFormatGroupMaster
                {
                    LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString()),
                    StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString())
                };
                ReportFormatGroupMaster.ReportFormatGroupId = ReportFormatGroupId;
                // With a format group, the report ID comes from CommonFunction.GetReportId, using
                // the user's location and store location. Without one, the fixed default ID is
                // used, which selects the first branch below.
                int ReportFormatID = (ReportFormatGroupId > 0) ? await commonFunction.GetReportId(ReportFormatGroupMaster) : 20561;
                try
                {
                    // First format: the _new register procedure, exported as an HTML table.
                    if (ReportFormatID == 20561)
                    {
                        string sSproc = "[dbo].[prc_getInjuriesRegistered_new]";
                        // Parameters are built from the bound properties. Dates go as yyyy-MM-dd
                        // strings, so any time part is dropped. IDs above 0 are sent as strings
                        // and anything else as 0, null text becomes an empty string, and the
                        // code-like filter goes out as @CodeLike. Unlike GetParameters, there are
                        // no summary builders and no @ReportTypeId. The same list is repeated in
                        // the other two branches and in OnPostExportNew.
                        var result = await clConnObj.getDataSetAsync(sSproc, System.Data.CommandType.StoredProcedure,
                                   FromDate != null ? clConnObj.GetSqlParam("@FromDate", System.Data.SqlDbType.DateTime, Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@FromDate", System.Data.SqlDbType.DateTime, null),
                                   ToDate != null ? clConnObj.GetSqlParam("@ToDate", System.Data.SqlDbType.DateTime, Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@ToDate", System.Data.SqlDbType.DateTime, null),
                                   SubLocation > 0 ? clConnObj.GetSqlParam("@SubLocationId", System.Data.SqlDbType.BigInt, SubLocation.ToString()) : clConnObj.GetSqlParam("@SubLocationId", System.Data.SqlDbType.BigInt, 0),
                                   EmployeeCode != null ? clConnObj.GetSqlParam("@EmployeeCode", System.Data.SqlDbType.NVarChar, EmployeeCode) : clConnObj.GetSqlParam("@EmployeeCode", System.Data.SqlDbType.NVarChar, ""),
                                 EmployeeName != null ? clConnObj.GetSqlParam("@EmployeeName", System.Data.SqlDbType.NVarChar, EmployeeName) : clConnObj.GetSqlParam("@EmployeeName", System.Data.SqlDbType.NVarChar, ""),
                                 EmployeeCodeLike != null ? clConnObj.GetSqlParam("@CodeLike", System.Data.SqlDbType.NVarChar, EmployeeCodeLike) : clConnObj.GetSqlParam("@CodeLike", System.Data.SqlDbType.NVarChar, ""),
                                   Department > 0 ? clConnObj.GetSqlParam("@DepartmentId", System.Data.SqlDbType.BigInt, Department.ToString()) : clConnObj.GetSqlParam("@DepartmentId", System.Data.SqlDbType.BigInt, 0),
                                   BodyPart > 0 ? clConnObj.GetSqlParam("@BodyPartId", System.Data.SqlDbType.BigInt, BodyPart.ToString()) : clConnObj.GetSqlParam("@BodyPartId", System.Data.SqlDbType.BigInt, 0),
                                   Designation > 0 ? clConnObj.GetSqlParam("@DesignationId", System.Data.SqlDbType.BigInt, Designation.ToString()) : clConnObj.GetSqlParam("@DesignationId", System.Data.SqlDbType.BigInt, 0),
                                   EmployeeType > 0 ? clConnObj.GetSqlParam("@EmployeeTypeId", System.Data.SqlDbType.BigInt, EmployeeType.ToString()) : clConnObj.GetSqlParam("@EmployeeTypeId", System.Data.SqlDbType.BigInt, 0),
                                   VisitPurpose > 0 ? clConnObj.GetSqlParam("@VisitPurpose", System.Data.SqlDbType.Int, VisitPurpose.ToString()) : clConnObj.GetSqlParam("@VisitPurpose", System.Data.SqlDbType.Int, 0),
                                   clConnObj.GetSqlParam("@orgid", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId),
                                   clConnObj.GetSqlParam("@UserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                    Company > 0 ? clConnObj.GetSqlParam("@Company", System.Data.SqlDbType.BigInt, Company.ToString()) : clConnObj.GetSqlParam("@Company", System.Data.SqlDbType.BigInt, 0)
                                   );
                        // A true result from CheckDsIsNull leads to the export, and a false one
                        // leads to the 'No Record Found' message.
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(result))
                        {
                            try
                            {
                                // The whole DataSet is turned into one HTML table string.
                                // GetReportData_FromDataSet_ForExport also strips leading formula
                                // characters from text cells.
                                string lstrHtml = GetReportData_FromDataSet_ForExport(result);
                                // The file name carries the current time as day, month, year,
                                // hour, minute and second, with hh on the 12-hour clock. The .xls
                                // extension together with the ms-excel content type lets
                                // spreadsheet programs open the HTML.
                                string fileName = "InjuriesRegistered-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls";
                                string contentDisposition = "attachment; filename=" + fileName;
                                // Clear runs before the headers are set. The content-disposition
                                // header with attachment makes the browser download the body as a
                                // file.
                                Response.Clear();
                                Response.ContentType = "application/vnd.ms-excel";
                                Response.Headers.Add("content-disposition", contentDisposition);
                                // The HTML is written straight to the response, and CompleteAsync
                                // then finishes the response body.
                                await Response.WriteAsync(lstrHtml);
                                await Response.CompleteAsync();
                            }
                            catch (Exception ex)
                            {
                                Serilog.Log.Error(ex, ex.Message);
                                // A failure while writing is logged and reported with the same
                                // message as an empty result.
                                TempData["ErrorMessage"] = "No Record Found";
                                return Page();
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "No Record Found";
                            return Page();
                        }
                    }
                    else if (ReportFormatID == 20692)
                    {
                        // Second format: the same parameters and the same HTML export, with a
                        // different register procedure.
                        string sSproc = "[dbo].[prc_getInjuriesRegistered_NorroMex]";
                        var result = await clConnObj.getDataSetAsync(sSproc, System.Data.CommandType.StoredProcedure,
                                   FromDate != null ? clConnObj.GetSqlParam("@FromDate", System.Data.SqlDbType.DateTime, Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@FromDate", System.Data.SqlDbType.DateTime, null),
                                   ToDate != null ? clConnObj.GetSqlParam("@ToDate", System.Data.SqlDbType.DateTime, Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@ToDate", System.Data.SqlDbType.DateTime, null),
                                   SubLocation > 0 ? clConnObj.GetSqlParam("@SubLocationId", System.Data.SqlDbType.BigInt, SubLocation.ToString()) : clConnObj.GetSqlParam("@SubLocationId", System.Data.SqlDbType.BigInt, 0),
                                   EmployeeCode != null ? clConnObj.GetSqlParam("@EmployeeCode", System.Data.SqlDbType.NVarChar, EmployeeCode) : clConnObj.GetSqlParam("@EmployeeCode", System.Data.SqlDbType.NVarChar, ""),
                                 EmployeeName != null ? clConnObj.GetSqlParam("@EmployeeName", System.Data.SqlDbType.NVarChar, EmployeeName) : clConnObj.GetSqlParam("@EmployeeName", System.Data.SqlDbType.NVarChar, ""),
                                 EmployeeCodeLike != null ? clConnObj.GetSqlParam("@CodeLike", System.Data.SqlDbType.NVarChar, EmployeeCodeLike) : clConnObj.GetSqlParam("@CodeLike", System.Data.SqlDbType.NVarChar, ""),
                                   Department > 0 ? clConnObj.GetSqlParam("@DepartmentId", System.Data.SqlDbType.BigInt, Department.ToString()) : clConnObj.GetSqlParam("@DepartmentId", System.Data.SqlDbType.BigInt, 0),
                                   BodyPart > 0 ? clConnObj.GetSqlParam("@BodyPartId", System.Data.SqlDbType.BigInt, BodyPart.ToString()) : clConnObj.GetSqlParam("@BodyPartId", System.Data.SqlDbType.BigInt, 0),
                                   Designation > 0 ? clConnObj.GetSqlParam("@DesignationId", System.Data.SqlDbType.BigInt, Designation.ToString()) : clConnObj.GetSqlParam("@DesignationId", System.Data.SqlDbType.BigInt, 0),
                                   EmployeeType > 0 ? clConnObj.GetSqlParam("@EmployeeTypeId", System.Data.SqlDbType.BigInt, EmployeeType.ToString()) : clConnObj.GetSqlParam("@EmployeeTypeId", System.Data.SqlDbType.BigInt, 0),
                                   VisitPurpose > 0 ? clConnObj.GetSqlParam("@VisitPurpose", System.Data.SqlDbType.Int, VisitPurpose.ToString()) : clConnObj.GetSqlParam("@VisitPurpose", System.Data.SqlDbType.Int, 0),
                                   clConnObj.GetSqlParam("@orgid", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId),
                                   clConnObj.GetSqlParam("@UserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                    Company > 0 ? clConnObj.GetSqlParam("@Company", System.Data.SqlDbType.BigInt, Company.ToString()) : clConnObj.GetSqlParam("@Company", System.Data.SqlDbType.BigInt, 0)
                                   );
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(result))
                        {
                            try
                            {
                                string lstrHtml = GetReportData_FromDataSet_ForExport(result);
                                string fileName = "InjuriesRegistered-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls";
                                string contentDisposition = "attachment; filename=" + fileName;
                                Response.Clear();
                                Response.ContentType = "application/vnd.ms-excel";
                                Response.Headers.Add("content-disposition", contentDisposition);
                                await Response.WriteAsync(lstrHtml);
                                await Response.CompleteAsync();
                            }
                            catch (Exception ex)
                            {
                                Serilog.Log.Error(ex, ex.Message);
                                TempData["ErrorMessage"] = "No Record Found";
                                return Page();
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "No Record Found";
                            return Page();
                        }
                    }
                    else
                    {
                        // Any other format: the register is read from a third procedure and built
                        // as a real .xlsx workbook.
                        string sSproc = "[dbo].[prc_getInjuriesRegistered_Titan]";
                        var result = await clConnObj.getDataSetAsync(sSproc, System.Data.CommandType.StoredProcedure,
                                   FromDate != null ? clConnObj.GetSqlParam("@FromDate", System.Data.SqlDbType.DateTime, Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@FromDate", System.Data.SqlDbType.DateTime, null),
                                   ToDate != null ? clConnObj.GetSqlParam("@ToDate", System.Data.SqlDbType.DateTime, Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@ToDate", System.Data.SqlDbType.DateTime, null),
                                   SubLocation > 0 ? clConnObj.GetSqlParam("@SubLocationId", System.Data.SqlDbType.BigInt, SubLocation.ToString()) : clConnObj.GetSqlParam("@SubLocationId", System.Data.SqlDbType.BigInt, 0),
                                   EmployeeCode != null ? clConnObj.GetSqlParam("@EmployeeCode", System.Data.SqlDbType.NVarChar, EmployeeCode) : clConnObj.GetSqlParam("@EmployeeCode", System.Data.SqlDbType.NVarChar, ""),
                                 EmployeeName != null ? clConnObj.GetSqlParam("@EmployeeName", System.Data.SqlDbType.NVarChar, EmployeeName) : clConnObj.GetSqlParam("@EmployeeName", System.Data.SqlDbType.NVarChar, ""),
                                 EmployeeCodeLike != null ? clConnObj.GetSqlParam("@CodeLike", System.Data.SqlDbType.NVarChar, EmployeeCodeLike) : clConnObj.GetSqlParam("@CodeLike", System.Data.SqlDbType.NVarChar, ""),
                                   Department > 0 ? clConnObj.GetSqlParam("@DepartmentId", System.Data.SqlDbType.BigInt, Department.ToString()) : clConnObj.GetSqlParam("@DepartmentId", System.Data.SqlDbType.BigInt, 0),
                                   BodyPart > 0 ? clConnObj.GetSqlParam("@BodyPartId", System.Data.SqlDbType.BigInt, BodyPart.ToString()) : clConnObj.GetSqlParam("@BodyPartId", System.Data.SqlDbType.BigInt, 0),
                                   Designation > 0 ? clConnObj.GetSqlParam("@DesignationId", System.Data.SqlDbType.BigInt, Designation.ToString()) : clConnObj.GetSqlParam("@DesignationId", System.Data.SqlDbType.BigInt, 0),
                                   EmployeeType > 0 ? clConnObj.GetSqlParam("@EmployeeTypeId", System.Data.SqlDbType.BigInt, EmployeeType.ToString()) : clConnObj.GetSqlParam("@EmployeeTypeId", System.Data.SqlDbType.BigInt, 0),
                                   VisitPurpose > 0 ? clConnObj.GetSqlParam("@VisitPurpose", System.Data.SqlDbType.Int, VisitPurpose.ToString()) : clConnObj.GetSqlParam("@VisitPurpose", System.Data.SqlDbType.Int, 0),
                                   clConnObj.GetSqlParam("@orgid", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId),
                                   clConnObj.GetSqlParam("@UserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                    Company > 0 ? clConnObj.GetSqlParam("@Company", System.Data.SqlDbType.BigInt, Company.ToString()) : clConnObj.GetSqlParam("@Company", System.Data.SqlDbType.BigInt, 0)
                                   );
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(result))
                        {
                            // The workbook is disposed at the end of this using block, after its
                            // bytes have been copied out.
                            using (var workbook = new XLWorkbook())
                            {
                                // Copies the first table into a new table whose columns are all
                                // strings and named in upper case, so every cell is written as
                                // text.
                                var dataTable = result.Tables[0];
                                var newTable = new DataTable();
                                foreach (DataColumn col in dataTable.Columns)
                                {
                                    newTable.Columns.Add(col.ColumnName.ToUpper(), typeof(string));
                                }
                                foreach (DataRow dr in dataTable.Rows)
                                {
                                    var drnew = newTable.NewRow();
                                    foreach (DataColumn myColumn in newTable.Columns)
                                    {
                                        // Values are copied as strings and read by the upper-cased
                                        // name. DataTable name lookup falls back to a
                                        // case-insensitive match, so the source column is still
                                        // found. Line breaks are removed, and the leading =, -, @,
                                        // % and | are dropped so the cell is not taken as a formula.
                                        var value = dr[myColumn.ColumnName]?.ToString()?.Replace("\r\n", "") ?? "";
                                        // Numbers are left alone because double.TryParse succeeds,
                                        // so '-12.5' stays as it is. '=SUM(A1)' becomes 'SUM(A1)',
                                        // and '--x' becomes 'x', because TrimStart removes every
                                        // leading character from the set.
                                        if (value.Length > 0 && !double.TryParse(value, out _) && new[] { "=", "-", "@", "%", "|" }.Contains(value.Substring(0, 1)))
                                            value = value.TrimStart('=', '-', '@', '%', '|');
                                        drnew[myColumn.ColumnName] = value;
                                    }
                                    newTable.Rows.Add(drnew);
                                }
                                // A single sheet holds everything: rows 1 and 2 are titles, row 3
                                // holds the column names, and data starts at row 4.
                                var worksheet = workbook.Worksheets.Add("InjuriesRegistered");
                                int coloumn = newTable.Columns.Count;
                                int rows = newTable.Rows.Count;
                                // Header cells take the upper-cased column names in bold Calibri
                                // with text wrapping.
                                for (int j = 0; j < coloumn; j++)
                                {

                                    var cell = worksheet.Cell(3, j + 1);
                                    cell.Value = newTable.Columns[j].ColumnName;
                                    cell.Style.Font.FontName = "Calibri";
                                    cell.Style.Font.Bold = true;
                                    cell.Style.Alignment.WrapText = true;
                                }
                                // Data row i goes to sheet row i + 4, so the first data row lands
                                // on row 4. Cells are 11-point Calibri with text wrapping.
                                for (int i = 0; i < rows; i++)
                                {
                                    for (int j = 0; j < coloumn; j++)
                                    {
                                        var cell = worksheet.Cell(i + 4, j + 1);
                                        cell.Value = newTable.Rows[i][j]?.ToString();
                                        cell.Style.Font.FontName = "Calibri";
                                        cell.Style.Font.FontSize = 11;
                                        cell.Style.Alignment.WrapText = true;
                                    }
                                }
                                // rows + 3 covers the two title rows and the header row. With 2
                                // data rows and 13 columns, the range is A1:M5, and every cell in
                                // it gets a medium black border and no fill.
                                var alldata = worksheet.Range(1, 1, rows + 3, coloumn);
                                alldata.Style.Fill.BackgroundColor = XLColor.NoColor;
                                alldata.Style.Border.OutsideBorder = XLBorderStyleValues.Medium;
                                alldata.Style.Border.InsideBorder = XLBorderStyleValues.Medium;
                                alldata.Style.Border.OutsideBorderColor = XLColor.Black;
                                alldata.Style.Border.InsideBorderColor = XLColor.Black;
                                // The first title is merged across all columns and written in
                                // 18-point bold.
                                var heading1 = worksheet.Range(1, 1, 1, coloumn).Merge();
                                heading1.Value = "NORTHWIND INDUSTRIES PVT, PLANT UNIT-EXAMPLE";
                                heading1.Style.Font.FontSize = 18;
                                heading1.Style.Font.Bold = true;
                                // The second title is merged across all columns in the same way.
                                var heading2 = worksheet.Range(2, 1, 2, coloumn).Merge();
                                heading2.Value = "INJURY REPORT";
                                heading2.Style.Font.FontSize = 18;
                                heading2.Style.Font.Bold = true;
                                // The borders between rows 1 and 2 are removed after the grid
                                // borders were set, so the two titles read as one block. Reversing
                                // the order would bring the line back.
                                for (int i = 1; i <= coloumn; i++)
                                {
                                    worksheet.Cell(1, i)
                                             .Style.Border.BottomBorder = XLBorderStyleValues.None;
                                    worksheet.Cell(2, i)
                                             .Style.Border.TopBorder = XLBorderStyleValues.None;
                                }
                                // The titles and the header are centred both horizontally and
                                // vertically.
                                var headingrang = worksheet.Range(1, 1, 3, coloumn);
                                headingrang.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                                headingrang.Style.Alignment.SetVertical(XLAlignmentVerticalValues.Center);
                                // Row heights are in points: 20 × 1.4175 = 28.35 for each title
                                // row.
                                worksheet.Row(1).Height = 20 * 1.4175;
                                worksheet.Row(2).Height = 20 * 1.4175;
                                // All rows from the header to the last data row get 37 × 1.4175 =
                                // 52.4475 points. Row 3 is then set again to 30 × 1.4175 = 42.525.
                                // The header height must be set after the range, or the range
                                // would overwrite it.
                                worksheet.Rows(3, rows + 3).Height = 37 * 1.4175;
                                worksheet.Row(3).Height = 30 * 1.4175;
                                // Thirteen fixed widths are applied by position to columns A to M.
                                // Columns beyond the thirteenth keep the default width, and when
                                // the result has fewer columns the remaining widths still go to
                                // the empty columns.
                                double[] coloumnWidths = { 4.125, 11, 19.25, 11, 16.5, 5.5, 8.25, 12.375, 19.25, 19.25, 11.0, 11.0, 16.5 };
                                for (int i = 0; i < coloumnWidths.Length; i++)
                                {
                                    worksheet.Column(i + 1).Width = coloumnWidths[i];
                                }
                                // The workbook is saved to memory, and the stream is rewound to
                                // its start.
                                using (var stream = new MemoryStream())
                                {
                                    workbook.SaveAs(stream);
                                    stream.Seek(0, SeekOrigin.Begin);

                                    var fileName = "InjuriesReport-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xlsx";
                                    // ToArray copies the bytes, so the stream can be disposed when
                                    // the using block ends while the file result keeps its own
                                    // array.
                                    return File(stream.ToArray(),
                                                "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                                                fileName);
                                }
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "No Record Found";
                            return Page();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged, and control falls through to returning the page.
                    Serilog.Log.Error(ex, ex.Message);
                }
            }
            return Page();
        }
        /// <summary>
        /// POST handler for the hospital referral export. It validates the same way as OnPostExport
        /// and calls one procedure with the same parameter list. It then sends the result as an
        /// HTML table in an .xls download, or returns the page with 'No Record Found'. Report must
        /// be non-zero to pass ValidationExport, but its value does not choose the procedure here.
        /// </summary>
        public async Task<IActionResult> OnPostExportNew()
        {
            if (ValidationExport())
            {
                string HospitalReferralReportsproc = "[dbo].[prc_getHospitalReferral_new]";
                try
                {
                    var result = await clConnObj.getDataSetAsync(
                                   HospitalReferralReportsproc, System.Data.CommandType.StoredProcedure,
                                   FromDate != null ? clConnObj.GetSqlParam("@FromDate", System.Data.SqlDbType.DateTime, Convert.ToDateTime(FromDate).ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@FromDate", System.Data.SqlDbType.DateTime, null),
                                   ToDate != null ? clConnObj.GetSqlParam("@ToDate", System.Data.SqlDbType.DateTime, Convert.ToDateTime(ToDate).ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@ToDate", System.Data.SqlDbType.DateTime, null),
                                   SubLocation > 0 ? clConnObj.GetSqlParam("@SubLocationId", System.Data.SqlDbType.BigInt, SubLocation.ToString()) : clConnObj.GetSqlParam("@SubLocationId", System.Data.SqlDbType.BigInt, 0),
                                   EmployeeCode != null ? clConnObj.GetSqlParam("@EmployeeCode", System.Data.SqlDbType.NVarChar, EmployeeCode) : clConnObj.GetSqlParam("@EmployeeCode", System.Data.SqlDbType.NVarChar, ""),
                                 EmployeeName != null ? clConnObj.GetSqlParam("@EmployeeName", System.Data.SqlDbType.NVarChar, EmployeeName) : clConnObj.GetSqlParam("@EmployeeName", System.Data.SqlDbType.NVarChar, ""),
                                 EmployeeCodeLike != null ? clConnObj.GetSqlParam("@CodeLike", System.Data.SqlDbType.NVarChar, EmployeeCodeLike) : clConnObj.GetSqlParam("@CodeLike", System.Data.SqlDbType.NVarChar, ""),
                                   Department > 0 ? clConnObj.GetSqlParam("@DepartmentId", System.Data.SqlDbType.BigInt, Department.ToString()) : clConnObj.GetSqlParam("@DepartmentId", System.Data.SqlDbType.BigInt, 0),
                                   BodyPart > 0 ? clConnObj.GetSqlParam("@BodyPartId", System.Data.SqlDbType.BigInt, BodyPart.ToString()) : clConnObj.GetSqlParam("@BodyPartId", System.Data.SqlDbType.BigInt, 0),
                                   Designation > 0 ? clConnObj.GetSqlParam("@DesignationId", System.Data.SqlDbType.BigInt, Designation.ToString()) : clConnObj.GetSqlParam("@DesignationId", System.Data.SqlDbType.BigInt, 0),
                                   EmployeeType > 0 ? clConnObj.GetSqlParam("@EmployeeTypeId", System.Data.SqlDbType.BigInt, EmployeeType.ToString()) : clConnObj.GetSqlParam("@EmployeeTypeId", System.Data.SqlDbType.BigInt, 0),
                                   VisitPurpose > 0 ? clConnObj.GetSqlParam("@VisitPurpose", System.Data.SqlDbType.Int, VisitPurpose.ToString()) : clConnObj.GetSqlParam("@VisitPurpose", System.Data.SqlDbType.Int, 0),
                                   clConnObj.GetSqlParam("@orgid", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId),
                                   clConnObj.GetSqlParam("@UserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                    Company > 0 ? clConnObj.GetSqlParam("@Company", System.Data.SqlDbType.BigInt, Company.ToString()) : clConnObj.GetSqlParam("@Company", System.Data.SqlDbType.BigInt, 0)
                                   );
                    // Same rule as in OnPostExport: true proceeds to the export, and false reports
                    // no records.
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(result))
                    {
                        try
                        {
                            string lstrHtml = GetReportData_FromDataSet_ForExport(result);
                            // The file name uses the same timestamp pattern as the register
                            // export.
                            string fileName = "HospitalReferralReport-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls";
                            string contentDisposition = "attachment; filename=" + fileName;
                            Response.Clear();
                            Response.ContentType = "application/vnd.ms-excel";
                            Response.Headers.Add("content-disposition", contentDisposition);
                            await Response.WriteAsync(lstrHtml);
                            await Response.CompleteAsync();
                        }
                        catch (Exception ex)
                        {
                            Serilog.Log.Error(ex, ex.Message);
                            TempData["ErrorMessage"] = "No Record Found";
                            return Page();
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "No Record Found";
                        return Page();
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged, and the page is returned.
                    Serilog.Log.Error(ex, ex.Message);
                }
            }
            return Page();
        }
        /// <summary>
        /// Turns the first table of a DataSet into an HTML table string for the .xls exports. It
        /// writes a header row of column names, then one row per data row with line breaks removed
        /// from each cell. Text cells that start with =, -, @, % or | lose those leading
        /// characters, and the change is written back into the DataSet passed in. Any exception is
        /// logged and an empty string is returned, which the callers then send as the file body.
        /// </summary>
        public static string GetReportData_FromDataSet_ForExport(DataSet ds)
        {
            try
            {
                string lstrTable = "";
                // cellspacing 0, border 1 and collapsed borders give the cells a simple grid when
                // the file is opened.
                lstrTable = "<table cellspacing='0' border='1' style='border-style:solid; border-collapse:collapse;'>";

                string htmlRows = "<tr>";
                for (int col = 0; col < ds.Tables[0].Columns.Count; col++)
                {
                    if (!ds.Tables[0].Columns.ToString().ToUpper().Contains("ID"))
                    {
                        htmlRows = htmlRows.ToString() + "<th>" + Convert.ToString(ds.Tables[0].Columns[col].ColumnName) + "</th>";
                    }
                }
                htmlRows = htmlRows.ToString() + "</tr>";
                lstrTable = lstrTable + htmlRows;
                // These are the leading characters that are removed from text cells.
                var SpecialCharacters = new[] { "=", "-", "@", "%", "|" };
                for (int row = 0; row < ds.Tables[0].Rows.Count; row++)
                {
                    htmlRows = "<tr>";

                    for (int col = 0; col < ds.Tables[0].Columns.Count; col++)
                    {
                        if (!ds.Tables[0].Columns.ToString().ToUpper().Contains("ID"))
                        {
                            var columnName = ds.Tables[0].Columns[col].ColumnName;
                            var CellValue = ds.Tables[0].Rows[row][columnName].ToString();
                            // Empty cells and values that parse as a double are skipped, so '-3'
                            // keeps its sign while '-abc' becomes 'abc'.
                            if (!string.IsNullOrEmpty(CellValue) && !double.TryParse(CellValue, out _))
                            {
                                var FirstCharacter = CellValue.Substring(0, 1);
                                for (int i = 0; i < SpecialCharacters.Length; i++)
                                {
                                    if (FirstCharacter == SpecialCharacters[i])
                                    {
                                        var cellvalue = CellValue;
                                        // TrimStart takes the whole set, so a run such as '=@x'
                                        // loses both characters, not just the first. The result
                                        // replaces the value in the DataSet. The characters in the
                                        // set are distinct, so only one of them can match the
                                        // first character.
                                        cellvalue = cellvalue.TrimStart(string.Concat(SpecialCharacters).ToCharArray());
                                        ds.Tables[0].Rows[row][columnName] = cellvalue;
                                    }
                                }
                            }
                            // The cell is read again by index after the write-back, so the trimmed
                            // value is what goes into the HTML. CRLF pairs are removed, but a lone
                            // CR or LF stays.
                            htmlRows = htmlRows.ToString() + "<td>" + Convert.ToString((ds.Tables[0].Rows[row][col]).ToString().Replace("\r\n", "")) + "</td>";
                        }
                    }
                    htmlRows = htmlRows.ToString() + "</tr>";
                    // A row is appended only when CheckNullString does not return an empty string
                    // for it.
                    if (LordeFen.Core.Common.Common.CheckNullString(htmlRows) != "")
                    {
                        lstrTable = lstrTable + htmlRows;
                    }
                }
                lstrTable = lstrTable + "</table>";
                return lstrTable;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception.
            return "";

        }
        /// <summary>
        /// These values are compared with the posted Report id. OnPostExport uses 20561 and 20692
        /// as literal numbers that match InjuriesRegistered and InjuriesRegistered_NorroMex.
        /// </summary>
        private static class ExaminationDetailCommonReportCriteria
        {
            /// <summary>
            /// GetReportDetail handles ReportingofInjuries, InjuryRegister and InjuryReport. Any
            /// other value, including the remaining three members, falls to its else branch.
            /// </summary>
            public enum Report { ReportingofInjuries = 10206, InjuryRegister = 20505, InjuriesRegistered = 20561, InjuriesRegistered_NorroMex = 20692, HospitalReferralReport = 20650, InjuryReport = 20696 }
        }

        /// <summary>
        /// Prepares the page for a redisplay and checks the export request. All filter lists are
        /// reloaded first by blocking on each async loader with .Result, so they are present
        /// whichever way the method returns. The check fails when both dates are set and FromDate
        /// is later than ToDate, or when Report is 0; each failure puts a message in TempData and
        /// returns false.
        /// </summary>
        public bool ValidationExport()
        {
            // These local copies shadow the properties of the same names inside this method.
            DateTime? FromDate = this.FromDate;
            DateTime? ToDate = this.ToDate;
            int x = 0;
            this.ddlSubLocation = commonFunction.GetPermissionBasedLocationDropDownList(x).Result;

            this.ddlDesignation = LoadDropDownEmployeeDesignationMaster().Result;
            this.ddlDepartment = LoadDropDownOrganizationDepartmentMaster().Result;
            this.ddlBodyPart = LoadDropDownBodyPartMaster().Result;
            this.ddlEmployeeType = LoadDropDownEmployeeTypeMaster().Result;
            this.ddlCompany = LoadDropDownEmployeeCompanyMaster().Result;
            this.ddlVisitPurpose = LoadDropDownVisitPurposeMaster().Result;

            ddlReport = LoadReportDropDown();
            // Both dates must be present for the order check; if either is missing, the check is
            // skipped. Equal dates pass, since only a strictly later FromDate fails.
            if (FromDate != null && ToDate != null && FromDate > ToDate)
            {
                TempData["ErrorMessage"] = "From Date should be smaller than To Date";
                return false;
            }
            // Report is checked after the dates, so a request with both problems reports only the
            // date message.
            if (this.Report == 0)
            {
                TempData["ErrorMessage"] = "Please select Report";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Row shape for incident lists, with employee, incident and follow-up fields; the
        /// IncidentList property holds items of this type.
        /// </summary>
        public class GetSelectList
        {
            public long EmployeeId { get; set; }
            public string EmployeeCode { get; set; }
            public string EmployeeName { get; set; }
            public long Id { get; set; }
            public long SourceId { get; set; }
            public string IncidentTime { get; set; }
            public string Incidentdate { get; set; }
            public string IncidentPlace { get; set; }
            public string IncidentType { get; set; }
            public string FurtherAction { get; set; }
            public int FurtherActionId { get; set; }
            public int ParticipantSourceTypeId { get; set; }
            public int EmployeeCompanyId { get; set; }
        }
    }
}
