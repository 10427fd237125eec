/*
 * Razor Page model that lists, saves and deletes the findings of one audit and builds a report
 * request for them. OnGet fills the finding type and severity dropdowns, then reads the audit,
 * then its findings. That order matters because GetFindingDetails passes the AuditType that
 * GetAuditDetail sets. On post, form values bind into the properties, SaveFindings or the delete
 * handler acts on them, and both redirect back with the audit id and number so OnGet reloads the
 * list. The data access helpers are built fresh on each property read from the connection string
 * the constructor resolves.
 */
#region Namespaces

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Quartz;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

#endregion Namespaces

namespace LordeFen.Web.Pages.Pages.BI.Finding
{
    /// <summary>
    /// Page model for the finding screen; the base MasterPageModel receives the injected options,
    /// while this class keeps its own resolved connection string.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        #region Private Variables

        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options; every helper below is built from this value.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        /// <summary>
        /// Filled once per request by GetPermission in the constructor, from the current user's
        /// Update, Delete and Create rights on the finding task.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        /// <summary>
        /// BindProperty without SupportsGet binds only on POST, so on GET these values come from
        /// OnGet's own assignments.
        /// </summary>
        [BindProperty]
        public long AuditId { get; set; }
        [BindProperty]
        public string Number { get; set; }
        [BindProperty]
        public long FindingId { get; set; }
        /// <summary>
        /// The finding's own number, sent as the entity's Number in SaveFindings; Number above
        /// holds the audit number used for redirects.
        /// </summary>
        [BindProperty]
        public string FNumber { get; set; }
        [BindProperty]
        public string AuditType { get; set; }
        [BindProperty]
        public int FindingTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> FindingType { get; set; }
        [BindProperty]
        public int SeverityId { get; set; }
        [BindProperty]
        public List<SelectListItem> Severity { get; set; }
        /// <summary>
        /// Kept as text; GetFindingDetails writes it as dd/MM/yyyy and SaveFindings parses the same
        /// pattern first.
        /// </summary>
        [BindProperty]
        public string FindingDate { get; set; }
        [BindProperty]
        public string Remark { get; set; }


        /// <summary>
        /// Holds the audit's finding rows built by GetFindingDetails.
        /// </summary>
        [BindProperty]
        public List<GetSelectList> SubLocationList { get; set; }


        #endregion Private Variables

        #region Objects

        /// <summary>
        /// Returns a new AuditDA on every read, so each call below uses its own instance.
        /// </summary>
        private AuditDA AuditDBObject
        {
            get
            {
                return new AuditDA(strConnectionString);
            }
        }

        public IConfiguration Configuration { get; }

        private LordeFen.Web.Pages.Pages.Common.CommonFunction commonFunction
        {
            get
            {
                return new LordeFen.Web.Pages.Pages.Common.CommonFunction(strConnectionString, Configuration);
            }
        }
        #endregion Objects

        /// <summary>
        /// Any exception is logged and not rethrown, so the page is still constructed and every
        /// step after the failing one is skipped, including the Configuration assignment.
        /// </summary>
        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.BIScreenId.Finding, strConnectionString);

                GetPermission();
                Configuration = configuration;
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.BI.Finding, (Core.Framework.BaseFrameworkBE.PermissionType.Update));
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.BI.Finding, (Core.Framework.BaseFrameworkBE.PermissionType.Create));
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.BI.Finding, (Core.Framework.BaseFrameworkBE.PermissionType.Delete));
        }
        /// <summary>
        /// Dropdowns load first, then the audit, then its findings, because GetFindingDetails reads
        /// the AuditType set by GetAuditDetail.
        /// </summary>
        public async Task OnGet(long auditId, string number)
        {

            await FillFindingType();
            await FillSeverity();
            await GetAuditDetail(auditId, number);
            await GetFindingDetails(auditId, number);
        }
        public async Task FillFindingType()
        {
            bool isObsolete = false;
            string strSQL = SQLHelper.GetSQL(SQLHelper.SQLMapper.FindingTypeDDList);
            FindingType = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text,
                                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
        }

        /// <summary>
        /// Same query pattern as FillFindingType, but for the severity dropdown.
        /// </summary>
        public async Task FillSeverity()
        {
            bool isObsolete = false;
            string strSQL = SQLHelper.GetSQL(SQLHelper.SQLMapper.GetSeverityListAll);
            Severity = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text,
                                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
        }
        /// <summary>
        /// Stores the id and number on the page and copies AuditType from the audit row, scoped by
        /// the user's store location and organisation.
        /// </summary>
        public async Task GetAuditDetail(long _AuditId, string AuditNumber)
        {
            AuditId = _AuditId;
            var data = await AuditDBObject.GetAudit(_AuditId, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, AuditNumber);
            Number = AuditNumber;
            AuditType= data.AuditType;
        }
        /// <summary>
        /// Maps each finding row into GetSelectList. The date is formatted dd/MM/yyyy, so a value
        /// on day 5 of month 3 prints as 05/03 followed by the four-digit year, the same pattern
        /// SaveFindings parses back. Type and severity ids are converted to int for the dropdown
        /// selection.
        /// </summary>
        public async Task GetFindingDetails(long auditId, string number)
        {
            AuditId = auditId;
            Number = number;

            var _SubLocationList = await AuditDBObject.GetFindingDetail(AuditId, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, number, AuditType);
            SubLocationList = _SubLocationList.Select(m => new GetSelectList
            {
                FindingId = m.Id,
                Number = m.Number,
                FindingDate = m.FindingDate.ToString("dd/MM/yyyy"),
                Remark=m.FindingDetail,
                FindingType=m.FindingType,
                FindingTypeId=Convert.ToInt32(m.FindingTypeId),
                Severity = m.Severity,
                SeverityId = Convert.ToInt32(m.SeverityId)
            }).ToList();
        }

        public async Task<JsonResult> OnGetFindingList(string number, long auditId)
        {
            try
            {
                if (number == null) { number = ""; }

                string strSQL = SQLHelper.GetSQL(SQLHelper.SQLMapper.FindingList);

                List<GetSelectList> Item = (await clConnObj.ExecuteSQLAsync<GetSelectList>(strSQL, CommandType.Text,
                                                           clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, number),
                                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                           clConnObj.GetSqlParam("@rDocumentSourceId", SqlDbType.BigInt, auditId.ToString()),
                                                           clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()))).ToList();
                                          
                return new JsonResult(Item);
            }
            catch (Exception er)
            {
                Log.Error(er, er.Message);
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Any failure in SaveFindings is logged and shown as a generic message. The redirect
        /// always runs and uses the posted AuditId and Number, so the reloaded page shows the same
        /// audit.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await SaveFindings();
            }
            catch (Exception er)
            {
                Log.Error(er, er.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }
            return RedirectToPage("./index", new { AuditId = AuditId, number = Number });
        }
        /// <summary>
        /// The record id comes from the bound FindingId, and the delete targets sBi.tFinding within
        /// the user's organisation.
        /// </summary>
        public async Task<ActionResult> OnPostDelete(string fnumber)
        {
            long result = 0;
            try
            {
                var id = FindingId;

                DeleteHelper _sqlhelper = new DeleteHelper(strConnectionString);

                var data = await _sqlhelper.DeleteRecord(SecuritySession.UserProfile.OrgId, id, "sBi.tFinding");

                result = data.StatusId;
                // Only the three listed statuses set a message; any other status redirects
                // silently.
                switch (result)
                {
                    case (int)Core.Framework.BaseFrameworkBE.DeleteStatus.Error:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    case (int)Core.Framework.BaseFrameworkBE.DeleteStatus.ReferenceExists:
                        TempData["ErrorMessage"] = data.StatusText;
                        break;
                    case (int)Core.Framework.BaseFrameworkBE.DeleteStatus.Success:
                        // The activity log entry is written only after a successful delete, with
                        // the deleted id as text.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (long)Core.Framework.BaseFrameworkBE.BIScreenId.Finding, "Delete", 0, id.ToString(), (long)Core.Framework.BaseFrameworkBE.DocumentTypeId.Finding, (long)Core.Framework.BaseFrameworkBE.TransactionTypeId.Department);
                        TempData["Message"] = "Record Deleted";
                        break;
                }
            }
            catch (Exception er)
            {
                // Exceptions are logged without setting TempData, so the user sees no message
                // before the redirect.
                Log.Error(er, er.Message);
            }
            return RedirectToPage("./Index", new { AuditId = AuditId, number = Number });
        }
        /// <summary>
        /// Builds a finding entity from the bound form fields and the session's organisation, store
        /// location and user, linked to the audit through DocumentSourceId and the audit master
        /// type.
        /// </summary>
        public async Task SaveFindings()
        {
            long result = 0;

            var searchData = new Core.Framework.BIBE.Finding();
            searchData.OrgId = SecuritySession.UserProfile.OrgId;
            searchData.Id = FindingId;
            searchData.Number = FNumber;
            searchData.DocumentSourceTypeId = (long)Core.Framework.BaseFrameworkBE.MasteTypeId.AuditTypeId;
            searchData.DocumentSourceId = AuditId;
            // Tries the exact invariant dd/MM/yyyy pattern first. If that fails,
            // Convert.ToDateTime uses the current culture: a null string gives DateTime.MinValue,
            // and unparsable text throws, which OnPost catches.
            searchData.FindingDate = DateTime.TryParseExact(FindingDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var findingDate) ? findingDate : Convert.ToDateTime(FindingDate);
            searchData.FindingDetail = Remark;
            searchData.FindingTypeId = FindingTypeId;
            searchData.SeverityId = SeverityId;
            searchData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            searchData.CreatedUserId = SecuritySession.UserProfile.UserId;

            // A result above zero counts as success; zero or a negative value sets the error
            // message instead.
            result = await AuditDBObject.CreateFinding(searchData);
            if (result > 0)
            {

                TempData["Message"] = "Saved Successfully";
                // The log records the posted FindingId, not the value returned by CreateFinding.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (long)Core.Framework.BaseFrameworkBE.BIScreenId.Finding, "Save", 0, FindingId.ToString(), (long)Core.Framework.BaseFrameworkBE.DocumentTypeId.Finding, (long)Core.Framework.BaseFrameworkBE.TransactionTypeId.Department);
            }
            else
            {
                TempData["ErrorMessage"] = "Error in Creation";
            }
        }

        #region Process Report
        /// <summary>
        /// Named GET handler that returns, as JSON, whatever path commonFunction produces for the
        /// report. The view mode comes from the user configuration key; Convert.ToBoolean accepts
        /// True or False in any case and treats null as false. This handler has no try block, so a
        /// conversion error propagates.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int ReportId, string Number, string AuditType, long AuditId)
        {
            Core.Framework.BaseFrameworkBE.ReportDetail reportRequestData = new Core.Framework.BaseFrameworkBE.ReportDetail();
            GetReportDetail(reportRequestData, Number, AuditType, AuditId);

            bool showPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (showPDF)
            {
                //Invoke Report File in PDF Mode
                reportRequestData.ViewMode = "PDF";
            }
            else
            {
                //Invoke Report File in Screen Mode
                reportRequestData.ViewMode = "Screen";
            }
            var strPath = await commonFunction.GetReportDetail(reportRequestData, ReportId);
            return new JsonResult(strPath);
        }
        /// <summary>
        /// Fills the passed object in place with a single stored procedure and its dataset name and
        /// type. On an exception the error is logged and the object is left partly filled, and
        /// OnProcessRequest still sends it on.
        /// </summary>
        private void GetReportDetail(Core.Framework.BaseFrameworkBE.ReportDetail reportDetailData, string Number, string AuditType, long AuditId)
        {
            try
            {
                reportDetailData.Id = (int)Core.Framework.BaseFrameworkBE.ReportId.FindingDetail;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

                reportDetailData.SProc = new List<Core.Framework.BaseFrameworkBE.ReportSProc>();
                Core.Framework.BaseFrameworkBE.ReportSProc storedProc = new Core.Framework.BaseFrameworkBE.ReportSProc();
                storedProc.Name = "sBi.pFindingDetailGet";
                storedProc.TableName = "pFindingDetailGet";
                reportDetailData.DataSetName = "Finding";
                storedProc.Parameters = GetParameters(Number, AuditType, AuditId);
                reportDetailData.SProc.Add(storedProc);
                reportDetailData.DataSetType = typeof(Report.Datasets.BI.Finding);
                reportDetailData.ReportType = Core.Framework.BaseFrameworkBE.ReportType.Document;
                reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            catch (Exception er)
            {
                Log.Error(er, er.Message);
            }
           }
        /// <summary>
        /// Builds five parameters in a fixed order: audit id, organisation, store location, audit
        /// number and audit type. Each is declared DbType.String, including the numeric ids, whose
        /// values are stored as their original long or int.
        /// </summary>
        private List<Core.Framework.BaseFrameworkBE.ReportParameter> GetParameters(string Number, string AuditType, long AuditId)
        {
            List<Core.Framework.BaseFrameworkBE.ReportParameter> returnValue = new List<Core.Framework.BaseFrameworkBE.ReportParameter>();
            Core.Framework.BaseFrameworkBE.ReportParameter report_datafilter = null;

            report_datafilter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            report_datafilter.Name = "@rAuditId";
            report_datafilter.Value = AuditId;
            report_datafilter.Type = System.Data.DbType.String;
            returnValue.Add(report_datafilter);

            report_datafilter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            report_datafilter.Name = "@rOrgId";
            report_datafilter.Value = SecuritySession.UserProfile.OrgId;
            report_datafilter.Type = System.Data.DbType.String;
            returnValue.Add(report_datafilter);

            report_datafilter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            report_datafilter.Name = "@rStoreLocationId";
            report_datafilter.Value = SecuritySession.UserProfile.StoreLocationId;
            report_datafilter.Type = System.Data.DbType.String;
            returnValue.Add(report_datafilter);

            report_datafilter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            report_datafilter.Name = "@rAuditNumber";
            report_datafilter.Value = Number;
            report_datafilter.Type = System.Data.DbType.String;
            returnValue.Add(report_datafilter);

            report_datafilter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            report_datafilter.Name = "@rAuditType";
            report_datafilter.Value = AuditType;
            report_datafilter.Type = System.Data.DbType.String;
            returnValue.Add(report_datafilter);

            return returnValue;
        }
        #endregion Process Report

        /// <summary>
        /// Row shape shared by the OnGet finding list and the JSON from OnGetFindingList; the date
        /// is carried as text, not as DateTime.
        /// </summary>
        public class GetSelectList
        {
            public long FindingId { get; set; }
            public string Number { get; set; }
            public string FindingDate { get; set; }
            public string Remark { get; set; }

            public string FindingType { get; set; }
            public int FindingTypeId { get; set; }
            public string Severity { get; set; }
            public int SeverityId { get; set; }
        }
    }
}
