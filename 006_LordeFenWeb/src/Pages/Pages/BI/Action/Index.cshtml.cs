/*
 * Serves a page for listing, adding and deleting actions tied to an audit or to one of its
 * findings, and offers JSON handlers for an employee lookup, a single-action fetch and a report
 * request. OnGet fills the action-type and action-status option lists, loads the audit header,
 * then the action rows, and also the finding header when a finding id is supplied. GetAuditDetail
 * runs before GetActionDetails so that AuditType is already set when it is passed to the action
 * query. Posts bind the form fields into the properties, and SaveAction builds an action entity
 * from them. Both post handlers redirect back to the page with the audit id and number, so
 * messages set in TempData appear on the next GET. Each data-access helper property builds a new
 * object from the connection string resolved in the constructor.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BI.Action
{
    /// <summary>
    /// The base class gets the injected options and context accessor, while this class keeps its
    /// own connection string from configuration.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set from configuration in the constructor, not from the injected options, and every
        /// helper below is built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        /// <summary>
        /// These flags are filled once by GetPermission in the constructor and are not bound from
        /// the form.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        /// <summary>
        /// AuditId and Number are posted back with the form so that both post handlers can redirect
        /// to the same audit.
        /// </summary>
        [BindProperty]
        public long AuditId { get; set; }
        [BindProperty]
        public string Number { get; set; }

        /// <summary>
        /// Set to true only by GetFindingDetails, which means OnGet received a nonzero fid.
        /// </summary>
        [BindProperty]
        public bool isFinding { get; set; }
        /// <summary>
        /// When this is nonzero, SaveAction attaches the action to the finding instead of to the
        /// audit.
        /// </summary>
        [BindProperty]
        public long FindingId { get; set; }
        [BindProperty]
        public string FNumber { get; set; }
        /// <summary>
        /// Builds a new AuditDA on every access, so no instance is shared between calls.
        /// </summary>
        private AuditDA AuditDBObject => new AuditDA(strConnectionString);
        /// <summary>
        /// SaveAction copies this into the entity Id, and OnPostDelete passes it as the record to
        /// delete.
        /// </summary>
        [BindProperty]
        public long ActionId { get; set; }
        [BindProperty]
        public string AcNumber { get; set; }

        [BindProperty]
        public string AuditType { get; set; }
        [BindProperty]
        public string FAuditType { get; set; }
        /// <summary>
        /// Filled by GetFindingDetails in dd/MM/yyyy form.
        /// </summary>
        [BindProperty]
        public string FDate { get; set; }
        [BindProperty]
        public int ActionTypeId { get; set; }
        /// <summary>
        /// The option lists are loaded only in OnGet, and after a post they are refilled by the GET
        /// that follows the redirect.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ActionType { get; set; }

        [BindProperty]
        public int ActionStatusId { get; set; }
        [BindProperty]
        public List<SelectListItem> ActionStatus { get; set; }

        /// <summary>
        /// Both date strings are parsed in SaveAction, first as exact dd/MM/yyyy in the invariant
        /// culture, then through Convert.ToDateTime in the current culture if the exact parse
        /// fails.
        /// </summary>
        [BindProperty]
        public string ActionDate { get; set; }
        [BindProperty]
        public string ActionDueDate { get; set; }
        /// <summary>
        /// SaveAction reads this with Convert.ToInt64, so null becomes 0 and a non-numeric value
        /// throws, which OnPost then catches.
        /// </summary>
        [BindProperty]
        public string EmpId { get; set; }
        [BindProperty]
        public string EmpCode { get; set; }
        [BindProperty]
        public string EmpName { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        /// <summary>
        /// Holds one row per action returned by GetActionDetails.
        /// </summary>
        [BindProperty]
        public List<GetSelectList> SubLocationList { get; set; }

        /// <summary>
        /// A flat row shape for the action list, with dates already formatted as strings and an
        /// empty string for an unset date.
        /// </summary>
        public class GetSelectList
        {
            public long ActionId { get; set; }
            public long? EmployeeId { get; set; }
            public string Number { get; set; }
            public string ActionDate { get; set; }
            public string ActionDueDate { get; set; }
            public string Remark { get; set; }
            public string ActionType { get; set; }
            public string EmpCode { get; set; }
            public string EmpName { get; set; }
            public int ActionTypeId { get; set; }
            public string ActionStatus { get; set; }
            public int ActionStatusId { get; set; }
            /// <summary>
            /// DocumentSourceId and DocumentSourceTypeId record which audit or finding row the
            /// action belongs to.
            /// </summary>
            public long DocumentSourceId { get; set; }
            public string FNumber { get; set; }
            public string ANumber { get; set; }
            public long DocumentSourceTypeId { get; set; }
        }

        /// <summary>
        /// The steps run in order: the connection string must exist before SetScreenTitle uses it.
        /// Any exception is only logged, so later steps are skipped; for example, Configuration
        /// stays unassigned if an earlier step throws.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BIScreenId.Action, strConnectionString);
                GetPermission();
                Configuration = configuration;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds a new clConn on every access.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        public IConfiguration Configuration { get; }

        private CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);
        /// <summary>
        /// Checks three permission types against the same task id for the current session user.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.Action, PermissionType.Update);
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.Action, PermissionType.Create);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.Action, PermissionType.Delete);
        }

        /// <summary>
        /// The first exception stops the remaining loads, and only a generic error message is
        /// placed in TempData. The isView flag is passed straight to the action query.
        /// </summary>
        public async Task OnGet(long auditId, string number, long fid, bool isView)
        {
            try
            {
                await FillActionType();
                await FillActionStatus();
                await GetAuditDetail(auditId, number);
                await GetActionDetails(auditId, number, fid, isView);
                // The finding header is loaded only when a finding id came with the request.
                if (fid != 0)
                {
                    await GetFindingDetails(fid, auditId);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }
        }
        /// <summary>
        /// Runs the text query held in mr.autb.s with the obsolete flag set to false and the user's
        /// org id, and maps the rows directly to SelectListItem.
        /// </summary>
        public async Task FillActionType()
        {
            bool RIsObsolete = false;
            var qry = mr.autb.s;
            List<SelectListItem> dataACTType = (await clConnObj.ExecuteSQLAsync<SelectListItem>(qry, CommandType.Text,
            new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, RIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            })).ToList();

            ActionType = dataACTType;
        }

        /// <summary>
        /// Follows the same pattern as FillActionType, but uses the query in mr.auta.s and fills
        /// ActionStatus.
        /// </summary>
        public async Task FillActionStatus()
        {
            bool RIsObsolete = false;
            var qry = mr.auta.s;
            List<SelectListItem> dataACTType = (await clConnObj.ExecuteSQLAsync<SelectListItem>(qry, CommandType.Text,
            new SqlParameter[]
            {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, RIsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            })).ToList();

            ActionStatus = dataACTType;
        }
        /// <summary>
        /// Looks up the finding with an empty number string and the audit id, then copies its
        /// header fields and sets isFinding.
        /// </summary>
        public async Task GetFindingDetails(long fid, long auditId)
        {
            AuditId = auditId;
            LordeFen.Core.Framework.BIBE.Finding ft = await AuditDBObject.GetFinding(fid, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, "", AuditId);
            FNumber = ft.Number;
            FindingId = fid;
            FDate = ft.FindingDate.ToString("dd/MM/yyyy");
            FAuditType = ft.FindingType;
            isFinding = true;
        }

        /// <summary>
        /// Converts typeid with Convert.ToInt32. On any exception it logs and returns the empty
        /// Action created at the start, so the caller gets an object with default values instead of
        /// an error.
        /// </summary>
        public async Task<JsonResult> OnGetFinding(string acnum, long sourceid, string typeid)
        {
            Core.Framework.BIBE.Action ft = new Core.Framework.BIBE.Action();
            try
            {
                ft = await AuditDBObject.GetAction(ActionId, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, acnum, sourceid, Convert.ToInt32(typeid));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(ft);
        }

        /// <summary>
        /// Sets AuditType, which GetActionDetails reads next. Number is taken from the argument,
        /// not from the loaded audit.
        /// </summary>
        public async Task GetAuditDetail(long _AuditId, string AuditNumber)
        {
            AuditId = _AuditId;
            LordeFen.Core.Framework.BIBE.Audit aud = await AuditDBObject.GetAudit(_AuditId, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, AuditNumber);
            Number = AuditNumber;
            AuditType = aud.AuditType;
        }
        /// <summary>
        /// The lookup id is fid when it is nonzero and the audit id otherwise, but the source type
        /// passed is always the audit type. For example, auditId 42 with fid 0 queries id 42, while
        /// fid 7 queries id 7.
        /// </summary>
        public async Task GetActionDetails(long auditId, string number, long fid, bool isView)
        {
            Core.Framework.BIBE.Action objSearch = new Core.Framework.BIBE.Action();
            long id = 0;
            AuditId = auditId;
            Number = number;
            int sourceId = (int)LordeFen.Core.Framework.DatabaseBE.SourceTypeMasterEnums.sBi_tAudit;
            bool _isView = isView;
            objSearch.OrgId = SecuritySession.UserProfile.OrgId;
            if (fid != 0)
            {
                id = fid;
            }
            else
            {
                id = AuditId;
            }
            List<Core.Framework.BIBE.Action> objSearchResult = await AuditDBObject.GetActionDetail(id, sourceId, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, _isView, number, AuditType);
            // A default DateTime formats as 01/01/0001, so that exact string is turned into an
            // empty string and unset dates show blank.
            SubLocationList = objSearchResult.Select(m => new GetSelectList
            {
                ActionId = m.Id,
                Number = m.Number,
                ActionDueDate = (m.ActionDueDate.ToString("dd/MM/yyyy") == "01/01/0001") ? string.Empty : m.ActionDueDate.ToString("dd/MM/yyyy"),
                Remark = m.ActionDetail,
                ActionType = m.ActionType,
                ActionTypeId = Convert.ToInt32(m.ActionTypeId),
                ActionStatus = m.ActionStatus,
                ActionStatusId = Convert.ToInt32(m.ActionStatusId),
                ActionDate = (m.ActionDate.ToString("dd/MM/yyyy") == "01/01/0001") ? string.Empty : m.ActionDate.ToString("dd/MM/yyyy"),
                EmpCode = Convert.ToString(m.AssignedToEmployeeCode),
                EmployeeId = m.AssignedToEmployeeId,
                EmpName = Convert.ToString(m.AssignedToEmployeeName),
                DocumentSourceId = m.DocumentSourceId,
                FNumber = m.FindingNumber,
                DocumentSourceTypeId = m.DocumentSourceTypeId,
                ANumber = m.AuditNumber
            }).ToList();
        }
        /// <summary>
        /// Success and failure both redirect to the same audit; SaveAction's own success or error
        /// message reaches the next page through TempData.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await SaveAction();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
                return RedirectToPage("./index", "", new { auditId = AuditId, number = Number });
            }
            return RedirectToPage("./index", "", new { auditId = AuditId, number = Number });
        }

        /// <summary>
        /// Result 0 sets an error message. Result 1 writes the activity log and a success message,
        /// and -101 reports that the record is still referenced. Any other result sets no message,
        /// and an exception is only logged before the redirect.
        /// </summary>
        public async Task<ActionResult> OnPostDelete(string AcNumber)
        {
            long result = 0;
            try
            {
                // Despite its name, this holds the bound ActionId.
                long currModifiedDateVal = ActionId;
                CommonUtilityDB ObjCommonUtilityDB = new CommonUtilityDB(strConnectionString);
                result = await ObjCommonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, currModifiedDateVal, "sBi.tAction");
                switch (result)
                {
                    case 0:
                        {
                            TempData["ErrorMessage"] = "Error on loading data";
                            break;
                        }
                    case 1:
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9124, "Delete", 0, AcNumber);
                            TempData["Message"] = "Record Deleted";
                            break;
                        }
                    case -101:
                        {
                            TempData["ErrorMessage"] = "Reffered value cannot be deleted";
                            break;
                        }

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index", "", new { auditId = AuditId, number = Number });
        }
        /// <summary>
        /// Remark.Trim throws when Remark is null, and OnPost catches that. A CreateAction result
        /// greater than zero counts as success, and that value is written to the activity log as
        /// text.
        /// </summary>
        public async Task SaveAction()
        {
            long ret = 0;
            Core.Framework.BIBE.Action NewAction = new Core.Framework.BIBE.Action();

            NewAction.OrgId = SecuritySession.UserProfile.OrgId;
            NewAction.Id = ActionId;
            NewAction.Number = AcNumber;
            // A nonzero FindingId makes the finding the document source; otherwise the audit is
            // used.
            if (FindingId != 0)
            {
                NewAction.DocumentSourceTypeId = (int)LordeFen.Core.Framework.DatabaseBE.SourceTypeMasterEnums.sBi_tFinding;
                NewAction.DocumentSourceId = FindingId;
            }
            else
            {
                NewAction.DocumentSourceTypeId = (int)LordeFen.Core.Framework.DatabaseBE.SourceTypeMasterEnums.sBi_tAudit;
                NewAction.DocumentSourceId = AuditId;
            }
            // For example, a date typed with dashes instead of slashes fails the exact parse and
            // falls back to Convert.ToDateTime, which throws if it cannot read it.
            NewAction.ActionDueDate = DateTime.TryParseExact(this.ActionDueDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var actionDueDate) ? actionDueDate : Convert.ToDateTime(this.ActionDueDate);
            NewAction.ActionDate = DateTime.TryParseExact(this.ActionDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var actionDate) ? actionDate : Convert.ToDateTime(this.ActionDate);
            NewAction.ActionDetail = Remark.Trim();
            NewAction.ActionTypeId = ActionTypeId;
            NewAction.ActionStatusId = ActionStatusId;
            NewAction.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            NewAction.CreatedUserId = SecuritySession.UserProfile.UserId;
            NewAction.AssignedToEmployeeCode = EmpCode;
            NewAction.AssignedToEmployeeName = EmpName;
            NewAction.AssignedToEmployeeId = Convert.ToInt64(EmpId);

            ret = await AuditDBObject.CreateAction(NewAction);
            if (ret > 0)
            {
                TempData["Message"] = "Saved Successfully";
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.BI.Action, "Save", 0, ret.ToString(), 3, 2023);
            }
            else
            {
                TempData["ErrorMessage"] = "Error in Creation";
            }
        }

        /// <summary>
        /// Searches employees by code only, with the name, mobile and birth date filters empty and
        /// the id filters at zero, limited to the user's location, org and store. It returns the
        /// first row, or null when there are no rows or an exception occurs.
        /// </summary>
        public async Task<JsonResult> OnGetChangeCode(string Code)
        {
            try
            {
                var qry = "[sCommon].[pEmployeeSearchGet]";
                GetEmployee empResult = (await clConnObj.ExecuteSQLAsync<GetEmployee>(qry, CommandType.StoredProcedure,
                new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, Code),
                     clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, string.Empty),
                    clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, string.Empty),
                    clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, string.Empty),
                    clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, string.Empty),
                    clConnObj.GetSqlParam("@rDOB", SqlDbType.DateTime, string.Empty),
                    clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, "0"),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, "0"),
                })).FirstOrDefault();
                return new JsonResult(empResult);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                return new JsonResult(null);
            }
        }
        /// <summary>
        /// The report Id is fixed to the action report inside GetReportDetail, while the ReportId
        /// argument goes separately to CommonFunction.GetReportDetail. The view mode is PDF or
        /// Screen depending on the user setting, and the resulting string is returned as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int ReportId, string Number, string AuditType, long AuditId)
        {
            ReportDetail reportDetailData = new ReportDetail();
            GetReportDetail(reportDetailData, Number, AuditType, AuditId);
            bool isShowReportInPdf = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (isShowReportInPdf) { reportDetailData.ViewMode = "PDF"; } else { reportDetailData.ViewMode = "Screen"; }
            string result = await commonFunction.GetReportDetail(reportDetailData, ReportId);

            return new JsonResult(result);
        }

        /// <summary>
        /// Fills the passed object in place with one stored procedure. If an exception occurs it is
        /// logged and the object is left partly filled.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, string Number, string AuditType, long AuditId)
        {
            try
            {
                reportDetailData.Id = (int)ReportId.BIActionReport;
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc sproc = new ReportSProc();
                sproc.Name = "sBi.pActionDetailGet";
                sproc.TableName = "pActionDetailGet";
                reportDetailData.DataSetName = "Action";
                sproc.Parameters = GetParameters(Number, AuditType, AuditId);
                reportDetailData.SProc.Add(sproc);
                // Sets the typed dataset class that the report data is loaded into.
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.BI.Action);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        /// <summary>
        /// Builds seven parameters in a fixed order. The source type is always the audit type,
        /// IsView is always false, and the ids are declared as DbType.String.
        /// </summary>
        private List<ReportParameter> GetParameters(string Number, string AuditType, long AuditId)
        {
            List<ReportParameter> reportParameters = new List<ReportParameter>();
            ReportParameter param = null;

            param = new ReportParameter();
            param.Name = "@rDocumentSourceId";
            param.Value = AuditId;
            param.Type = DbType.String;
            reportParameters.Add(param);

            param = new ReportParameter();
            param.Name = "@rDocumentSourceTypeId";
            param.Value = (int)LordeFen.Core.Framework.DatabaseBE.SourceTypeMasterEnums.sBi_tAudit;
            param.Type = DbType.Int32;
            reportParameters.Add(param);

            param = new ReportParameter();
            param.Name = "@rOrgId";
            param.Value = SecuritySession.UserProfile.OrgId;
            param.Type = DbType.String;
            reportParameters.Add(param);

            param = new ReportParameter();
            param.Name = "@rStoreLocationId";
            param.Value = SecuritySession.UserProfile.StoreLocationId;
            param.Type = DbType.String;
            reportParameters.Add(param);

            param = new ReportParameter();
            param.Name = "@rAuditNumber";
            param.Value = Number;
            param.Type = DbType.String;
            reportParameters.Add(param);

            param = new ReportParameter();
            param.Name = "@rAuditType";
            param.Value = AuditType;
            param.Type = DbType.String;
            reportParameters.Add(param);

            param = new ReportParameter();
            param.Name = "@rIsView";
            param.Value = false;
            param.Type = DbType.Boolean;
            reportParameters.Add(param);

            return reportParameters;
        }

        /// <summary>
        /// Receives the first row of the employee search, keeping only the id and name.
        /// </summary>
        public class GetEmployee
        {
            public long EmployeeId { get; set; }
            public string EmployeeName { get; set; }
        }

    }

}
