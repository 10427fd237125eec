/*
 * Backs a Razor page that gathers filter choices for a report on archived cases. OnGet fills each
 * drop-down from one of four sources: a stored procedure, inline SQL against master tables scoped
 * to the signed-in user's organisation and location, a static helper, or the shared CommonFunction
 * loaders. It then sets both dates to today. The bound properties carry the user's choices back on
 * post, and OnPostProcessRequest reads an Operation field from a JSON body. GetReportDetail turns
 * a ReportDetail's criteria into SQL text: join text onto employee tables with conditions
 * appended, WHERE fragments, inner joins for tag and case filters, and a comma-separated list of
 * the filter-group numbers applied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ArchivedCaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Connection settings that getconnectionstring builds from configuration in the
        /// constructor; the injected options go only to the base class. Every clConn,
        /// CommonFunction and StockTransferRequestDB this page creates is built from this value, so
        /// if getconnectionstring throws, they all receive null.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Page title, looked up once in the constructor from the archived-case-report screen id;
        /// stays null if that lookup or the settings lookup throws.
        /// </summary>
        public string ScreenName { get; set; }

        /// <summary>
        /// Id of the chosen report; ddlReport holds the reports the pReportGet procedure returns
        /// for the signed-in user.
        /// </summary>
        [BindProperty]
        public int Report { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }

        /// <summary>
        /// Chosen view mode; in GetReportDetail the ReportDetail value 2 adds a monitoring-only
        /// test, 3 a secret-only test, and any other value none.
        /// </summary>
        [BindProperty]
        public int ViewMode { get; set; }
        /// <summary>
        /// Filled from StaticDataHelper rather than the database, so it needs no connection.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        /// <summary>
        /// Chosen participant kind; its list is the fixed three entries from
        /// LoadParticipantDropDown.
        /// </summary>
        [BindProperty]
        public int ParticipantType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlParticipantType { get; set; }

        /// <summary>
        /// Chosen visit purpose; LoadVisitPurposeDropDown limits the list to the same four
        /// purpose-type ids that GetReportDetail's CASE expression maps to case-state tests.
        /// </summary>
        [BindProperty]
        public int VisitPurpose { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVisitPurpose { get; set; }

        /// <summary>
        /// Other-type choice; GetReportDetail matches it with LIKE against vW.OtherTypeCode rather
        /// than comparing ids.
        /// </summary>
        [BindProperty]
		public int OtherType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlOtherType { get; set; }

        /// <summary>
        /// Chosen company; this and the organisational lists below are filled in OnGet by
        /// CommonFunction loaders.
        /// </summary>
        [BindProperty]
        public int Company { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }


        [BindProperty]
        public int EmployeeGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeGroup { get; set; }


        [BindProperty]
        public int Contractor { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlContractor { get; set; }


        [BindProperty]
        public int EmployeeTypeGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeTypeGroup { get; set; }

        [BindProperty]
        public int EmployeeType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeType { get; set; }

        [BindProperty]
        public int EmployeeSubType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlEmployeeSubType { get; set; }


        [BindProperty]
        public int Function { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFunction { get; set; }


        [BindProperty]
        public int DepartmentGroup { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartmentGroup { get; set; }


        [BindProperty]
        public int Department { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }

        [BindProperty]
        public int Grade { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGrade { get; set; }


        [BindProperty]
        public int Designation { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDesignation { get; set; }


        [BindProperty]
        public int JobTitle { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlJobTitle { get; set; }


        [BindProperty]
        public int hdnDepartment { get; set; }

        /// <summary>
        /// Hidden-field copy of the participant kind; GetReportDetail compares the ReportDetail
        /// property of this name with 95, 1001 and 1009, the values LoadParticipantDropDown gives
        /// Employee, Dependent and Other.
        /// </summary>
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        /// <summary>
        /// Hidden-field employee id; in GetReportDetail a non-empty value becomes an exact
        /// bis.EmployeeId match after passing through SqlNumber.
        /// </summary>
        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }


        /// <summary>
        /// Free-text code; GetReportDetail uses it only when the participant kind is 95, as a
        /// contains match.
        /// </summary>
        [BindProperty]
        public string EmployeeCode { get; set; }
        /// <summary>
        /// Age bounds are kept as text; GetReportDetail converts them with SqlNumber, so text that
        /// is not a whole number becomes 0.
        /// </summary>
        [BindProperty]
        public string AgeFrom { get; set; }
        [BindProperty]
        public string AgeTo { get; set; }

        [BindProperty]
        public int Gender { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }

        [BindProperty]
        public int FurtherAction { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFurtherAction { get; set; }

        /// <summary>
        /// Start of the range, shown and edited as day/month/year; OnGet sets it to today and
        /// GetReportDetail widens it to 00:00:00 of that day.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        /// <summary>
        /// End of the range; GetReportDetail extends it to 23:59:59, so a range whose two dates
        /// match covers that whole day.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public string ItemCode { get; set; }

        [BindProperty]
        public string ItemName { get; set; }

        /// <summary>
        /// Tag type id held as a string; GetReportDetail runs it through SqlNumber before placing
        /// it in the tag join.
        /// </summary>
        [BindProperty]
        public string TagBox { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTagBox { get; set; }

        /// <summary>
        /// Case filter id; the list holds only filters attached to the archived-case object code.
        /// </summary>
        [BindProperty]
        public int Filter { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFilter { get; set; }

        [BindProperty]
        public int Status { get; set; }

        /// <summary>
        /// Checkbox state as text; GetReportDetail acts only on the exact string "true", so "True"
        /// or "on" do not switch detail mode on.
        /// </summary>
        [BindProperty]
        public string DetailCheckBox { get; set; }

        [BindProperty]
        public string DrugCheckBox { get; set; }


        

        /// <summary>
        /// Assigned in the constructor after the title lookup; commonFunction passes it to every
        /// CommonFunction it creates.
        /// </summary>
        public IConfiguration Configuration { get; }



        /// <summary>
        /// Each read builds a new clConn from strConnectionString; no instance is kept between
        /// reads, even two reads in the same method.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }        

        /// <summary>
        /// Expression-bodied, so every access creates a new CommonFunction and each loader call in
        /// OnGet works on its own instance.
        /// </summary>
        private CommonFunction commonFunction => new CommonFunction(strConnectionString,Configuration);
        public StockTransferRequestDB stockTransferRequestDB => new StockTransferRequestDB(strConnectionString);

        /// <summary>
        /// Resolves the page's connection settings, title and configuration in that order. Any
        /// exception is logged and swallowed, so the page is still created with whichever fields
        /// were set before the failure.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString,Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
				strConnectionString = getconnectionstring(configuration);
				// The title lookup needs the connection settings, so it must run after they are
				// assigned.
				this.ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.ArchivedCaseReport, strConnectionString);
                // Set last, so it stays null if either call above throws.
                Configuration = configuration; 
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
        }
        }

        readonly System.Text.StringBuilder builder1 = new System.Text.StringBuilder();
        readonly System.Text.StringBuilder builder2 = new System.Text.StringBuilder();

        /// <summary>
        /// Doubles each single quote so text can sit inside a quoted SQL literal, for example it's
        /// becomes it''s; null comes back unchanged.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Renders any value as a whole number for SQL text by turning it into a string and parsing
        /// it as a long. "42" gives "42", " 7 " gives "7" and "-3" gives "-3". Null, "", "12a",
        /// "4.5" or a number past the long range all give "0".
        /// </summary>
        private static string SqlNumber(object value)
        {
            return long.TryParse(Convert.ToString(value), out long number) ? number.ToString() : "0";
        }

        /// <summary>
        /// Fetches the reports the user may run in one report group. The procedure's ReportId and
        /// ReportTitle columns are mapped onto SelectListItem Value and Text. Any failure is
        /// logged, and the list returned is then empty.
        /// </summary>
        public async Task<List<SelectListItem>> GetReportDropDownData(long UserId,int ReportGroupId)
        {
            List<SelectListItem> items = new List<SelectListItem>();
            Dictionary<string, string> map = new Dictionary<string, string>();
            try
            {
                map.Add("ReportId", "Value");
                map.Add("ReportTitle", "Text");

                // clConnObj builds a new clConn on each read, so the instance given this mapping
                // and the one running the procedure below are separate objects.
                clConnObj.customMapper<SelectListItem>(map);
                items = (await clConnObj.ExecuteSQLAsync<SelectListItem>("[sSecurity].[pReportGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, UserId.ToString()),
                    clConnObj.GetSqlParam("@rReportGroupId", SqlDbType.Int, ReportGroupId.ToString())
                    )).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return items;
        }

        /// <summary>
        /// Returns the fixed view-mode options from StaticDataHelper; no database call is made.
        /// </summary>
        List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper clStaticData = new StaticDataHelper();
            return clStaticData.FillReportViewModeDropDownList();
        }

        public async Task<List<SelectListItem>> LoadVisitPurposeDropDown()
        {
            // The four purpose ids are written into the query text, so no other purpose type can
            // appear in the list.
            string sql = "SELECT EmployeePurposeTypeId As Value\r\n\t\t\t\t\t,PurposeCode As Text From bMasters.EmployeePurposeTypeMaster  Where\r\n\t\t\t\t\t\t(@rIsObsolete IS NULL OR IsObsolete = @rIsObsolete)\r\n\t\t\t\t\t\t\tAND (@rOrgId IS NULL OR OrgId = @rOrgId)\r\n\t\t\t\t\t\t\t AND (@rLocationId IS NULL OR LocationId = @rLocationId) " +
                " AND EmployeePurposeTypeId In (117,118,119,116) ORDER BY PurposeCode";
            var lst = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()))).ToList();
            return lst;
        }

        /// <summary>
        /// Same pattern as the visit-purpose query, but scoped only by organisation, not location,
        /// and with no fixed id list.
        /// </summary>
        public async Task<List<SelectListItem>> LoadOtherTypeDropDown()
        {
            string sql = "SELECT OtherTypeId As Value\r\n\t\t\t\t\t,OtherTypeCode As Text From bMasters.EmployeeOtherTypeMaster  Where\r\n\t\t\t\t\t\t(@rIsObsolete IS NULL OR IsObsolete = @rIsObsolete)\r\n\t\t\t\t\t\t\tAND (@rOrgId IS NULL OR OrgId = @rOrgId) ORDER BY OtherTypeCode";
            var lst = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            return lst;
        }

        /// <summary>
        /// Returns case filters whose object id equals the code id found in Setting.vGetCode for
        /// CASEARCHIVED under CASEFILTEROBJECTAVAILABLE. If that lookup finds no row, the
        /// comparison is with NULL and no filters return; if it finds several, SQL Server rejects
        /// the scalar subquery. Rows come back unordered.
        /// </summary>
        public async Task<List<SelectListItem>> LoadFilterDropDown()
        {
            string sql = "SELECT CaseFilterId As Value\r\n\t\t\t\t\t,CaseFilterName As Text From bMasters.CaseFilter  Where\r\n\t\t\t\t\t\t(@rIsObsolete IS NULL OR IsObsolete = @rIsObsolete)\r\n\t\t\t\t\t\t\tAND (@rOrgId IS NULL OR OrgId = @rOrgId) AND CaseFilterObjectId = (" +
                            "Select CodeId From Setting.vGetCode Where CodeName ='CASEARCHIVED' And GroupName='CASEFILTEROBJECTAVAILABLE')";
            var lst = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            return lst;
        }

        /// <summary>
        /// Further-action types for the user's organisation and location, sorted by code, built the
        /// same way as the other master-table lists.
        /// </summary>
        public async Task<List<SelectListItem>> LoadFurtherActionDropDown()
        {
            string sql = "SELECT FurtherActionTypeId As Value\r\n\t\t\t\t\t,FurtherActionTypeCode As Text From bMasters.FurtherActionTypeMaster  Where\r\n\t\t\t\t\t\t(@rIsObsolete IS NULL OR IsObsolete = @rIsObsolete)\r\n\t\t\t\t\t\t\tAND (@rOrgId IS NULL OR OrgId = @rOrgId) AND (@rLocationId IS NULL OR LocationId = @rLocationId) ORDER BY FurtherActionTypeCode";
            var lst = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()))).ToList();
            return lst;
        }

        /// <summary>
        /// Tag types for the organisation and location whose ObjectId equals the CASEARCHIVED code
        /// id under the tagobjectavailable group. The same zero-or-many subquery rules as in
        /// LoadFilterDropDown apply, and results are sorted by code.
        /// </summary>
        public async Task<List<SelectListItem>> LoadTagBoxData()
        {
            string sql = "SELECT TagTypeId As Value\r\n\t\t\t\t\t,TagTypeCode As Text From bMasters.TagTypeMaster  Where\r\n\t\t\t\t\t\t(@rIsObsolete IS NULL OR IsObsolete = @rIsObsolete)\r\n\t\t\t\t\t\t\tAND (@rOrgId IS NULL OR OrgId = @rOrgId) AND\r\n\t\t\t\t\t\t\t(@rLocationId IS NULL OR LocationId = @rLocationId) AND ObjectId = (" +
                            "Select CodeId From Setting.vGetCode Where CodeName ='CASEARCHIVED' And GroupName='tagobjectavailable') ORDER BY TagTypeCode";
            var lst = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()))).ToList();
            return lst;
        }


        /// <summary>
        /// Builds the participant list without the database: Employee, Dependent and Other with
        /// values 95, 1001 and 1009. GetReportDetail keys its joins and conditions on these same
        /// three strings, so changing a value here means changing it there too.
        /// </summary>
        public List<SelectListItem> LoadParticipantDropDown()
        {
            List<SelectListItem> lst = new List<SelectListItem>();
            try
            {
                SelectListItem _EmployeeList;
                _EmployeeList = new SelectListItem();
                _EmployeeList.Value = "95";
                _EmployeeList.Text = "Employee";
                lst.Add(_EmployeeList);

                _EmployeeList = new SelectListItem();
                _EmployeeList.Value = "1001";
                _EmployeeList.Text = "Dependent";
                lst.Add(_EmployeeList);

                _EmployeeList = new SelectListItem();
                _EmployeeList.Value = "1009";
                _EmployeeList.Text = "Other";
                lst.Add(_EmployeeList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return lst;
        }

        /// <summary>
        /// Fills every drop-down in sequence, awaiting each before the next, then sets both dates
        /// to today. One try block covers all of it: the first loader that throws stops the rest,
        /// leaving later lists null and the dates unset, and the error is only logged.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlReport = await GetReportDropDownData(SecuritySession.UserProfile.UserId,39);
                ddlReportViewMode = LoadReportViewModeDropDownList();
                ddlParticipantType = LoadParticipantDropDown();
                ddlVisitPurpose = await LoadVisitPurposeDropDown();
                ddlFilter = await LoadFilterDropDown();
                ddlOtherType = await LoadOtherTypeDropDown();
                ddlTagBox = await LoadTagBoxData();
                ddlFurtherAction = await LoadFurtherActionDropDown();
                ddlEmployeeTypeGroup = await commonFunction.LoadDropDownsEmployeeTypeGroupMaster();
                ddlEmployeeSubType = await commonFunction.LoadDropDownsEmployeeSubTypeMaster();
                ddlFunction = await commonFunction.LoadDropDownsFunction();
                ddlDepartmentGroup = await commonFunction.LoadDropDownsDepartmentGroupMaster();
                ddlDesignation = await commonFunction.LoadDropDownsEmployeeDesignationMaster();
                ddlJobTitle = await commonFunction.LoadDropDownsEmployeeJobTitleMaster();
                ddlCompany = await commonFunction.LoadDropDownsEmployeeCompanyMaster();
                ddlEmployeeGroup = await commonFunction.LoadDropDownsEmployeeGroupMaster();

                ddlContractor = await commonFunction.LoadDropDownsContractor();
                ddlGender = await commonFunction.LoadDropDownsGenderMaster();
                ddlGrade = await commonFunction.LoadDropDownsGradeMaster();
                ddlEmployeeType = await commonFunction.LoadDropDownsEmployeeTypeMaster();
                FromDate = DateTime.Today;
                ToDate = DateTime.Today;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Reads the Operation member of the posted JSON through dynamic binding and switches on
        /// its text. Whatever the operation, the response is an empty JSON object.
        /// </summary>
        public async Task<JsonResult> OnPostProcessRequest([FromBody] object fromdata)
        {

            dynamic res = fromdata as dynamic;
            string sj = ((dynamic)res).Operation.ToString();
            switch (sj)
            {
                case "PrintReport":
                    

                    break;


            }
            return new JsonResult(new
            {

            });

        }
        public async Task GetReportDetail(ReportDetail reportDetailData, object CaseArchive)
        {
            // Join text: EmployeeMaster EM on bis.EmployeeId, EmployeeChargeMaster ChM on the
            // employee, and the EmployeeMovement EMove row whose period contains @rCurrentDate. A
            // missing ClosedDate falls back to ProposedClosedDate, then to 9999-12-31 as an open
            // end. Conditions appended later follow the EMove ON clause, so they become part of
            // that join's condition.
            string filterReportTables = "";
            #region Arugment for Report

            List<SelectListItem> lstItem1 = new List<SelectListItem>();
            List<SelectListItem> lstItem2 = new List<SelectListItem>();
            // visitPattern gathers the participant-kind and employee-code conditions,
            // visitPattern1 the reference-employee match and visitPattern2 the view-mode flag.
            string visitPattern = "";
            string visitPattern1 = "";
            string visitPattern2 = "";

            // wherePattern holds the visit-purpose CASE test, visitDate the creation-date range,
            // compareFinalCheckupDate an extra select column and wherepattern1 the other-type
            // match.
            string wherePattern = "";
            string visitDate = "";
            string compareFinalCheckupDate = "";
            string wherepattern1 = "";
            // Starts at group 1 and gains the number of each criterion applied; for example,
            // Company, Grade and a tag give "1,2,10,16,17".
            string filterGroup = "1";
            // Inner-join text limiting cases to a chosen tag type or case filter; stays empty when
            // none is chosen.
            string whereTagBox = "";
            string whereFilter = "";


            // A null participant kind skips this block, leaving filterReportTables empty unless a
            // later criterion sets it. A kind other than -1 adds a positivity test on the matching
            // bis id column, but a value outside 95, 1001 and 1009 adds nothing and sets no join
            // text. -1 or empty adds no condition but still sets the join text.
            if (reportDetailData.hdnParticipantSourceTypeId != null)
            {
                if (!string.IsNullOrEmpty(reportDetailData.hdnParticipantSourceTypeId.ToString())
                    && reportDetailData.hdnParticipantSourceTypeId.ToString() != "-1")
                {
                    if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95")
                    {
                        // Employee rows need a positive bis.EmployeeId; all three kinds set
                        // equivalent join text.
                        visitPattern += " AND bis.EmployeeId >0 ";
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t               ON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tleft OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31'))";
                    }
                    else if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001")
                    {
                        // Dependent rows are picked by a positive bis.DependentId, while the joins
                        // still go through bis.EmployeeId.
                        visitPattern += " AND bis.DependentId >0 ";
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31'))";
                    }
                    else if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                    {
                        // Other rows are picked by a positive bis.OtherProfileId.
                        visitPattern += " AND bis.OtherProfileId >0 ";
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31'))";
                    }

                }
                else
                {
                    visitPattern += " ";
                    filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t               ON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tleft OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31'))";
                }
            }

            // A non-empty reference id becomes an exact bis.EmployeeId match, and SqlNumber turns
            // non-numeric text into 0, so "E12" gives "= 0". Null skips the block and empty adds
            // only a space.
            if (reportDetailData.hdnReferenceEmployeeId != null)
            {
                if (!string.IsNullOrEmpty(reportDetailData.hdnReferenceEmployeeId.ToString()))
                {
                    visitPattern1 += " AND bis.EmployeeId = " + SqlNumber(reportDetailData.hdnReferenceEmployeeId) + " ";
                }
                else
                {
                    visitPattern1 += " ";
                }
            }

            // Only 2 and 3 add a flag test; any other view mode leaves visitPattern2 empty.
            if (!string.IsNullOrEmpty(reportDetailData.ViewMode.ToString()))
            {
                if (reportDetailData.ViewMode.ToString() == "2")
                {
                    visitPattern2 += " AND bis.UseForMonitoring = 1 ";
                }
                else if (reportDetailData.ViewMode.ToString() == "3")
                {
                    visitPattern2 += " AND bis.IsSecret = 1 ";
                }
            }



            // Both dates are needed; with either one missing, no date condition is built. The
            // range runs from 00:00:00 on FromDate to 23:59:59 on ToDate, written as yyyy-MM-dd
            // text and tested against an unqualified CreatedDate column.
            if (reportDetailData.FromDate != null && reportDetailData.ToDate != null)
            {
                string strStart = (Convert.ToDateTime(reportDetailData.FromDate)).ToString("yyyy-MM-dd") + " 00:00:00";
                string strEnd = (Convert.ToDateTime(reportDetailData.ToDate)).ToString("yyyy-MM-dd") + " 23:59:59";

                visitDate = " And ([CreatedDate] BETWEEN '" + strStart + "' AND '" + strEnd + "') ";
            }

            // A chosen purpose adds a lastview column holding each case's highest ConsultationId,
            // plus a CASE test. A branch applies only if the chosen id equals both its literal and
            // the row's bis.EmployeePurposeTypeId: 117 needs LC.LongDescription 'Active', 118
            // needs LC.ConsultationId equal to vW.lastview, 119 a description starting 'Follow
            // UP', 116 'CLOSED'. Choosing 118 for a row whose purpose is 117 reaches ELSE 1=1, so
            // that row passes.
            if (reportDetailData.VisitPurpose != null)
            {
                if (!string.IsNullOrEmpty(reportDetailData.VisitPurpose.ToString()) && reportDetailData.VisitPurpose.ToString() != "-1")
                {
                    compareFinalCheckupDate = ",(SELECT MAX(ConsultationId)\r\n\t\t\t\t\t\t\t\t\t\tFROM bClinical.Consultation SEV\r\n\t\t\t\t\t\t\t\t\t\tWHERE SEV.SourceId = C.CaseId)lastview ";
                    wherePattern += " and (Case WHEN (" + reportDetailData.VisitPurpose + " =  117 and bis.EmployeePurposeTypeId =" + reportDetailData.VisitPurpose
                        + ") THEN LC.LongDescription = 'Active' WHEN (" + reportDetailData.VisitPurpose + " =  118 and bis.EmployeePurposeTypeId =" + reportDetailData.VisitPurpose
                        + ") THEN  LC.ConsultationId = vW.lastview WHEN (" + reportDetailData.VisitPurpose + " =  119 and bis.EmployeePurposeTypeId =" + reportDetailData.VisitPurpose
                        + ") THEN LC.LongDescription LIKE 'Follow UP%' WHEN (" + reportDetailData.VisitPurpose + " =  116 and bis.EmployeePurposeTypeId =" + reportDetailData.VisitPurpose
                        + ") THEN LC.LongDescription = 'CLOSED' ELSE 1=1 END)";
                }
                else
                {
                    // With -1, every reachable branch demands an 'Active' description. The first
                    // branch takes rows whose purpose is -1 and the third takes all others. The
                    // second can never match, because -1 != -1 is false.
                    wherePattern += " and (Case WHEN (" + reportDetailData.VisitPurpose + " = -1 and bis.EmployeePurposeTypeId =" + reportDetailData.VisitPurpose +
                        ") THEN LC.LongDescription = 'Active' WHEN (" + reportDetailData.VisitPurpose + "!= -1 and bis.EmployeePurposeTypeId !=" + reportDetailData.VisitPurpose +
                        ") THEN LC.LongDescription = 'Active' WHEN (" + reportDetailData.VisitPurpose + " = -1 and bis.EmployeePurposeTypeId !=" + reportDetailData.VisitPurpose +
                        ") THEN LC.LongDescription = 'Active' ELSE 1=1 END)";
                }

            }

            // A chosen other type is matched with LIKE '%value%' against vW.OtherTypeCode, so it
            // is compared as text; -1 or empty adds the neutral 1=1, and null leaves wherepattern1
            // empty.
            if (reportDetailData.OtherType != null)
            {
                if (!string.IsNullOrEmpty(reportDetailData.OtherType.ToString()) && reportDetailData.OtherType.ToString() != "-1")
                {
                    wherepattern1 += " and vW.OtherTypeCode like '%" + reportDetailData.OtherType + "%'";
                }
                else
                {
                    wherepattern1 += " and 1=1";
                }
            }

            #region Company
            // Each organisational block below has the same shape: it is skipped on empty or -1,
            // and otherwise adds its group number and one condition. For the three known
            // participant kinds the condition is appended to the join text already built. For any
            // other kind, filterReportTables is first reset to the bare join text and the
            // condition appended to that.
            if (!string.IsNullOrEmpty(reportDetailData.Company.ToString()))
            {
                if (reportDetailData.Company.ToString() != "-1")
                {
                    filterGroup += ",2";
                    if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                    {
                        // Company is tested on the current movement row, as group 2.
                        filterReportTables += " AND EMove.CompanyId = " + reportDetailData.Company + " ";
                    }
                    else
                    {
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
                        filterReportTables += " AND EMove.CompanyId = " + reportDetailData.Company + " ";
                    }

                }
            }
            #endregion

            #region EmployeeGroup
            if (!string.IsNullOrEmpty(reportDetailData.EmployeeGroup.ToString()))
            {
                if (reportDetailData.EmployeeGroup.ToString() != "-1")
                {
                    filterGroup += ",3";
                    if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                    {
                        filterReportTables += " AND EMove.EmployeeGroupId = " + reportDetailData.EmployeeGroup + " ";
                    }
                    else
                    {
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31'))";
                        filterReportTables += " AND EMove.EmployeeGroupId = " + reportDetailData.EmployeeGroup + " ";
                    }

                }
            }
            #endregion

            #region Contractor
            if (!string.IsNullOrEmpty(reportDetailData.Contractor.ToString()))
            {
                if (reportDetailData.Contractor.ToString() != "-1")
                {
                    filterGroup += ",4";
                    if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                    {
                        // Contractor is read from the employee master row, not the movement row.
                        filterReportTables += " AND EM.EmployeeContractorId = " + reportDetailData.Contractor + " ";
                    }
                    else
                    {
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
                        filterReportTables += " AND EM.EmployeeContractorId = " + reportDetailData.Contractor + " ";
                    }

                }
            }
            #endregion

            #region EmployeeTypeGroup
            if (!string.IsNullOrEmpty(reportDetailData.EmployeeTypeGroup.ToString()))
            {
                if (reportDetailData.EmployeeTypeGroup.ToString() != "-1")
                {
                    filterGroup += ",5";
                    if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                    {
                        // Type group, type and sub-type, groups 5 to 7, are read from the
                        // EmployeeChargeMaster row.
                        filterReportTables += " AND ChM.EmployeeTypeGroupId = " + reportDetailData.EmployeeTypeGroup + " ";
                    }
                    else
                    {
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
                        filterReportTables += " AND ChM.EmployeeTypeGroupId = " + reportDetailData.EmployeeTypeGroup + " ";
                    }

                }
            }
            #endregion

            #region EmployeeType
            if (!string.IsNullOrEmpty(reportDetailData.EmployeeType.ToString()))
            {
                if (reportDetailData.EmployeeType.ToString() != "-1")
                {
                    filterGroup += ",6";
                    if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                    {
                        filterReportTables += " AND ChM.EmployeeTypeId = " + reportDetailData.EmployeeType + " ";
                    }
                    else
                    {
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
                        filterReportTables += " AND ChM.EmployeeTypeId = " + reportDetailData.EmployeeType + " ";
                    }

                }
            }
            #endregion

            #region EmployeeSubType
            if (!string.IsNullOrEmpty(reportDetailData.EmployeeSubType.ToString()))
            {
                if (reportDetailData.EmployeeSubType.ToString() != "-1")
                {
                    filterGroup += ",7";
                    if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                    {
                        filterReportTables += " AND ChM.EmployeeTypeSubId = " + reportDetailData.EmployeeSubType + " ";
                    }
                    else
                    {
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
                        filterReportTables += " AND ChM.EmployeeTypeSubId = " + reportDetailData.EmployeeSubType + " ";
                    }

                }
            }
            #endregion

            #region EmployeeCode
            // The employee code applies only to participant kind 95. It is trimmed, has its quotes
            // doubled by SqlLiteral and is wrapped in % for a contains match, so " 12 " becomes
            // LIKE '%12%'. It goes to visitPattern, not the join text, and adds no filter-group
            // number.
            if (!string.IsNullOrEmpty(reportDetailData.EmployeeCode))
            {
                if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95")
                {
                    visitPattern += " AND EM.EmployeeCode LIKE '%" + SqlLiteral(reportDetailData.EmployeeCode.Trim()) + "%' ";
                }
                else
                {
                    visitPattern += " ";
                }
            }
            #endregion

            #region Department
            // Department and department group both test the current movement row, as groups 8 and
            // 9.
            if (!string.IsNullOrEmpty(reportDetailData.Department.ToString()))
            {
                if (reportDetailData.Department.ToString() != "-1")
                {
                    filterGroup += ",8";
                    if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                    {
                        filterReportTables += " AND EMove.DepartmentId = " + reportDetailData.Department + " ";
                    }
                    else
                    {
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
                        filterReportTables += " AND EMove.DepartmentId = " + reportDetailData.Department + " ";
                    }

                }
            }
            #endregion

            #region DepartmentGroup
            if (!string.IsNullOrEmpty(reportDetailData.DepartmentGroup.ToString()))
            {
                if (reportDetailData.DepartmentGroup.ToString() != "-1")
                {
                    filterGroup += ",9";
                    if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                    {
                        filterReportTables += " AND EMove.DepartmentGroupId = " + reportDetailData.DepartmentGroup + " ";
                    }
                    else
                    {
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
                        filterReportTables += " AND EMove.DepartmentGroupId = " + reportDetailData.DepartmentGroup + " ";
                    }
                }
            }
            #endregion

            #region Grade
            // Grade, designation and job title also test EMove, as groups 10, 11 and 12.
            if (!string.IsNullOrEmpty(reportDetailData.Grade.ToString()))
            {
                if (reportDetailData.Grade.ToString() != "-1")
                {
                    filterGroup += ",10";
                    if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                    {
                        filterReportTables += " AND EMove.EmployeeGradeId = " + reportDetailData.Grade + " ";
                    }
                    else
                    {
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
                        filterReportTables += " AND EMove.EmployeeGradeId = " + reportDetailData.Grade + " ";
                    }

                }
            }
            #endregion

            #region Designation
            if (!string.IsNullOrEmpty(reportDetailData.Designation.ToString()))
            {
                if (reportDetailData.Designation.ToString() != "-1")
                {
                    filterGroup += ",11";
                    if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                    {
                        filterReportTables += " AND EMove.EmployeeDesignationId = " + reportDetailData.Designation + " ";
                    }
                    else
                    {
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
                        filterReportTables += " AND EMove.EmployeeDesignationId = " + reportDetailData.Designation + " ";
                    }

                }
            }
            #endregion

            #region JobTitle
            if (!string.IsNullOrEmpty(reportDetailData.JobTitle.ToString()))
            {
                if (reportDetailData.JobTitle.ToString() != "-1")
                {
                    filterGroup += ",12";
                    if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                    {
                        filterReportTables += " AND EMove.JobTitleId = " + reportDetailData.JobTitle + " ";
                    }
                    else
                    {
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
                        filterReportTables += " AND EMove.JobTitleId = " + reportDetailData.JobTitle + " ";
                    }

                }
            }
            #endregion

            #region Gender
            if (!string.IsNullOrEmpty(reportDetailData.Gender.ToString()))
            {
                if (reportDetailData.Gender.ToString() != "-1")
                {
                    filterGroup += ",13";
                    if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                    {
                        // Gender is tested on the employee master row, as group 13.
                        filterReportTables += " AND EM.GenderId = " + reportDetailData.Gender + " ";
                    }
                    else
                    {
                        filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
                        filterReportTables += " AND EM.GenderId = " + reportDetailData.Gender + " ";
                    }

                }
            }
            #endregion

            #region AgeFrom
            // Any non-empty AgeFrom applies, with no -1 check. The age is GetAge of @rCurrentDate
            // and EM.DOB, and SqlNumber turns text such as "abc" into 0, giving ">= 0".
            if (!string.IsNullOrEmpty(reportDetailData.AgeFrom))
            {
                filterGroup += ",14";
                if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                {
                    filterReportTables += " AND  GetAge(@rCurrentDate, EM.DOB) >= " + SqlNumber(!string.IsNullOrEmpty(reportDetailData.AgeFrom) ? reportDetailData.AgeFrom : "0") + " ";
                }
                else
                {
                    filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
                    filterReportTables += " AND  GetAge(@rCurrentDate, EM.DOB) >= " + SqlNumber(!string.IsNullOrEmpty(reportDetailData.AgeFrom) ? reportDetailData.AgeFrom : "0") + " ";
                }
            }
            #endregion

            #region AgeTo
            // AgeTo mirrors AgeFrom with <=: "65" gives "<= 65" and "x" gives "<= 0".
            if (!string.IsNullOrEmpty(reportDetailData.AgeTo))
            {
                filterGroup += ",15";
                if (reportDetailData.hdnParticipantSourceTypeId.ToString() == "95" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1001" || reportDetailData.hdnParticipantSourceTypeId.ToString() == "1009")
                {
                    filterReportTables += " AND GetAge(@rCurrentDate, EM.DOB) <= " + SqlNumber(!string.IsNullOrEmpty(reportDetailData.AgeTo) ? reportDetailData.AgeTo : "0") + " ";
                }
                else
                {
                    filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
                    filterReportTables += " AND GetAge(@rCurrentDate, EM.DOB) <= " + SqlNumber(!string.IsNullOrEmpty(reportDetailData.AgeTo) ? reportDetailData.AgeTo : "0") + " ";
                }
            }
            #endregion

            #region TagBox
            // A chosen tag adds groups 16 and 17 and an inner join, aliased vt, to cases carrying
            // that tag type, read with NOLOCK hints. The tag id passes through SqlNumber, so
            // non-numeric text becomes 0.
            if (!string.IsNullOrEmpty(reportDetailData.TagBox.ToString()))
            {
                if (reportDetailData.TagBox.ToString() != "-1")
                {
                    filterGroup += ",16,17";
                    whereTagBox = @" Inner join (SELECT EMT.CaseId, emTagType.TagTypeId
							From bClinical.CaseTagMaster emTagType (nolock)
								INNER JOIN bMasters.TagTypeMaster emTT (nolock)
									ON emTT.TagTypeId = emTagType.TagTypeId
								INNER JOIN bClinical.[Case] EMT (nolock)
									ON emTagType.CaseId = EMT.CaseId
							Where emTagType.TagTypeId = " + SqlNumber(reportDetailData.TagBox) + ") vt on C.CaseId = vt.CaseId";
                }
            }
            #endregion

            #region Filter

            // A chosen case filter adds groups 18 and 19 and an inner join, aliased vt1, to cases
            // assigned that filter; its value goes into the text exactly as ToString renders it.
            if (!string.IsNullOrEmpty(reportDetailData.Filter.ToString()))
            {
                if (reportDetailData.Filter.ToString() != "-1")
                {
                    filterGroup += ",18,19";
                    whereFilter = @" Inner join (SELECT EMT.CaseId, emTagType.CaseFilterId
							From bClinical.CaseFilterMaster emTagType 
								INNER JOIN bMasters.CaseFilter emTT 
									ON emTT.CaseFilterId = emTagType.CaseFilterId
								INNER JOIN bClinical.[Case] EMT 
									ON emTagType.CaseId = EMT.CaseId
							Where emTagType.CaseFilterId = " + reportDetailData.Filter.ToString() + ") vt1 on vt1.CaseId = C.CaseId";
                }
            }
            #endregion

            #region Detail
            // Only the exact text "true" turns detail mode on. It replaces filterReportTables with
            // the bare join text, so no condition appended by the blocks above remains there. The
            // other fragments and filterGroup keep what they gathered.
            if (reportDetailData.DetailCheckBox == "true")
            {
                filterReportTables = " LEFT OUTER JOIN bEmployee.EmployeeMaster EM\r\n\t\t\t\t\t\t\t\t\t\tON\t\t\tEM.EmployeeId = bis.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeChargeMaster ChM\r\n\t\t\t\t\t\t\t\t\t\t\t\tON ChM.EmployeeId = EM.EmployeeId\r\n\t\t\t\t\t\t\t\t\t\t\t\tLEFT OUTER JOIN bEmployee.EmployeeMovement EMove\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\ton EMove.EmployeeId = EM.EmployeeId AND @rCurrentDate between EMove.StartDate and Ifnull(EMove.ClosedDate,Ifnull(EMove.ProposedClosedDate, '9999-12-31')) ";
            }
            else
            {
                // Otherwise filterReportTables keeps whatever the earlier blocks built, which may
                // be empty.
                filterReportTables += "";
            }
            #endregion

            #endregion
        }
    }
}
