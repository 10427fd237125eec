/*
 * Backs a vehicle report criteria page. A plain GET fills the report, ambulance, view-mode and
 * expense-type drop-downs and sets both dates to now. The ProcessRequest GET handler turns the
 * chosen criteria into a ReportDetail that carries one stored procedure. That procedure's name,
 * dataset and orientation depend on the selected report id, and its parameter list is built from
 * the criteria and the session's user profile. The handler passes the request to
 * CommonFunction.GetReportDetail, writes an audit entry and returns the resulting string as JSON.
 * For the maintenance report, a date-range caption is collected in the Builder1 field and sent as
 * one more parameter.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.Other.ReportCriteria.VehicleReportCriteria
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The constructor replaces this with the value from getconnectionstring, so every helper
        /// property below works from connection strings derived from configuration rather than from
        /// the injected options.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        [BindProperty]
        public int ReportNameID { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReportName { get; set; }

        /// <summary>
        /// Shown and edited as day/month/year; OnGet seeds it with the current date and time.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public int ViewMode { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        /// <summary>
        /// Ambulance and ExpenseType hold the selected drop-down ids, but the report handler
        /// receives its own copies as query arguments instead of reading these properties.
        /// </summary>
        [BindProperty]
        public int Ambulance { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlAmbulance { get; set; }

        [BindProperty]
        public bool IsDetail { get; set; }

        [BindProperty]
        public int ExpenseType { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlExpenseType { get; set; }

        public IConfiguration Configuration { get; }

        /// <summary>
        /// Each access constructs a new clConn from the current connection options.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Like the properties beneath it, this builds a new helper on every access from
        /// strConnectionString, so it depends on the constructor having assigned that field.
        /// </summary>
        CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);
        public VehicleReportCriteriaCommon _Common => new VehicleReportCriteriaCommon(strConnectionString);
        public SecurityDB SecurityServiceClient => new SecurityDB(strConnectionString);
        private readonly StringBuilder Builder1 = new StringBuilder();

        /// <summary>
        /// Any exception here is logged and swallowed, so the page object is still created,
        /// possibly with ScreenName or Configuration left unset.
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
            {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                // The title lookup uses the connection strings derived on the line above, so the
                // two assignments must stay in this order.
                ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Other.VehicleReportCriteria, strConnectionString);
                Configuration = configuration;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// An exception is logged rather than rethrown, so the page still renders with whatever
        /// lists were set before the failure.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlReportName = LoadReportDropDown();
                ddlAmbulance = await _Common.BindDropDownListVehicleReportCriteria();
                ddlReportViewMode = LoadReportViewModeDropDownList();
                ddlExpenseType = await _Common.BindDropDownListExpense();
                FromDate = DateTime.Now;
                ToDate = DateTime.Now;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #region Section for Drop-Down

        #region ReportViewMode Drop-Down
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper StaticData = new StaticDataHelper();
            return StaticData.FillReportViewModeDropDownList();
        }
        #endregion

        #region Object Drop-Down
        /// <summary>
        /// Asks the security layer for the reports tied to the signed-in user's id and the fixed
        /// value 33, then maps each one to an unselected item with Name as text and Id as value. On
        /// any failure it logs the error and returns the empty list, so the drop-down renders blank
        /// instead of breaking the page.
        /// </summary>
        public List<SelectListItem> LoadReportDropDown()
        {
            List<SelectListItem> ReferenceMasterdata = new List<SelectListItem>();
            List<ReportDetail> ReportDetaildata = new List<ReportDetail>();
            try
            {
                ReportDetaildata = SecurityServiceClient.GetReportDropDownData(LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, 33);

                //Convert It To SelectListItems
                var objDropdowdata = ReportDetaildata.ConvertAll(a =>
                {
                    return new SelectListItem()
                    {
                        Text = a.Name.ToString(),
                        Value = a.Id.ToString(),
                        Selected = false,
                    };
                });
                return objDropdowdata;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReferenceMasterdata;
        }
        #endregion

        #endregion Section for Drop-Down

        /// <summary>
        /// Runs for a GET that names the ProcessRequest handler, and its arguments come from the
        /// request rather than from the bound properties of the same names. It configures the
        /// ReportDetail, hands it with the report id to CommonFunction.GetReportDetail and wraps
        /// the returned string as JSON. The audit entry is written only after the report call
        /// completes, so an exception thrown earlier leaves no audit record.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate, string ToDate, int ReportNameID, string ViewMode, int Ambulance, int ExpenseType, bool isDetail)
        {
            ReportDetail reportDetail = new ReportDetail();
            GetReportDetail(reportDetail, Ambulance, FromDate, ToDate,  ReportNameID, ExpenseType, isDetail);
            // GetReportDetail does not touch ViewMode, so the raw request string is copied in
            // here.
            reportDetail.ViewMode = ViewMode;
            string Result = await commonFunction.GetReportDetail(reportDetail, ReportNameID);

            // Records a View Report activity for the current organisation, user and session
            // against this page's screen id; the remaining arguments are fixed values.
            await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Other.VehicleReportCriteria, "View Report", 0, "View Report", 3, 2023, false, false, null);
            return new JsonResult(Result);
        }

        private void GetReportDetail(ReportDetail reportDetailData, int Ambulance, string FromDate, string ToDate, int ReportNameID, int ExpenseType, bool isDetail)
        {
            try
            {
                reportDetailData.Id = ReportNameID;
                reportDetailData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                // The request always carries exactly one stored procedure in this list.
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc proc = new ReportSProc();

                //Vehicle List
                if (ReportNameID == (int)VehicleReportCriteria.Report.VehicleList)
                {
                    reportDetailData.DataSetName = "Vehiclelist";
                    proc.Name = "[sSupport].[pVehicleMasterGet]";
                    proc.TableName = "pvehiclemasterget";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Support.Other.Vehiclelist);
                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }
                else if (ReportNameID == (int)VehicleReportCriteria.Report.VehicleMaintenance)
                {
                    reportDetailData.DataSetName = "VehicleMaintenance";
                    proc.Name = "[sSupport].[pRptVehicleMaintenanceDetailGet]";
                    proc.TableName = "pRptVehicleMaintenanceDetailGet";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Support.Other.VehicleMaintenance);
                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }

                //Per Person Ambulance Cost
                else if (ReportNameID == (int)VehicleReportCriteria.Report.AmbulanceExpense)
                {
                    reportDetailData.DataSetName = "AmbulanceExpense";
                    proc.Name = "[sSupport].[pRptPerpersonCostGet]";
                    proc.TableName = "pRptPerpersonCostGet";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Support.Other.AmbulanceExpense);
                    reportDetailData.ReportType = ReportType.PDF;
                    reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                }

                //Ambulance Log Report
                else if (ReportNameID == (int)VehicleReportCriteria.Report.AmbulanceLog)
                {
                    reportDetailData.DataSetName = "AmbulanceLog";
                    proc.Name = "[sSupport].[pAmbulanceLogGet]";
                    proc.TableName = "pAmbulanceLogGet";
                    reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Support.Other.Ambulancelog);
                    reportDetailData.ReportType = ReportType.PDF;
                    // The ambulance log is the one report of the four laid out in landscape.
                    reportDetailData.ReportOrientation = ReportOrientation.Landscape;
                }

                // GetParameters branches on ReportNameID separately from the chain above, so
                // adding a report means updating both places.
                proc.Parameters = GetParameters(Ambulance, FromDate, ToDate, ReportNameID, ExpenseType, isDetail);
                reportDetailData.SProc.Add(proc);

                // Set to the same session user id the audit entry names.
                reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }

        private List<ReportParameter> GetParameters(int Ambulance, string FromDate, string ToDate, int ReportNameID, int ExpenseType, bool isDetail)
        {
            List<ReportParameter> Parameters = new List<ReportParameter>();
            ReportParameter parameter = null;

            parameter = new ReportParameter();
            parameter.Name = "@rOrgId";
            parameter.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            parameter.Type = DbType.Int16;
            Parameters.Add(parameter);

            // The ambulance log and the per-person ambulance cost blocks add the same four
            // arguments after the org id: store location, ambulance, from date, to date.
            if (ReportNameID == (int)VehicleReportCriteria.Report.AmbulanceLog)
            {
                //Page Name AmbulanceLogReport
                parameter = new ReportParameter();
                parameter.Name = "@rStoreLocationId";
                parameter.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                parameter.Type = DbType.Int32;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rAmbulanceId";
                // A non-positive id goes as 0; for example 0 and -1 both become 0, while 7 is sent
                // unchanged.
                if (Ambulance > 0)
                {
                    parameter.Value = Ambulance;
                }
                else
                {
                    parameter.Value = 0;
                }
                parameter.Type = DbType.Int32;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rFromDate";
                // A null or empty string skips parsing and substitutes the lower bound; a
                // non-empty string that cannot be parsed throws, which GetReportDetail logs and
                // rethrows.
                if (!string.IsNullOrEmpty(FromDate))
                {
                    parameter.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                }
                else
                {
                    parameter.Value = Convert.ToDateTime("1900/01/01");
                }
                parameter.Type = DbType.Date;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rToDate";
                if (!string.IsNullOrEmpty(ToDate))
                {
                    parameter.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                }
                else
                {
                    parameter.Value = Convert.ToDateTime("2050/01/01");
                }
                parameter.Type = DbType.Date;
                Parameters.Add(parameter);
            }

            //Page Name Ambulance Perpersoncost
            if (ReportNameID == (int)VehicleReportCriteria.Report.AmbulanceExpense)
            {
                parameter = new ReportParameter();
                parameter.Name = "@rStoreLocationId";
                parameter.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                parameter.Type = DbType.Int32;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rAmbulanceId";
                if (Ambulance > 0)
                {
                    parameter.Value = Ambulance;
                }
                else
                {
                    parameter.Value = 0;
                   
                }
                parameter.Type = DbType.Int32;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rFromDate";
                if (!string.IsNullOrEmpty(FromDate))
                {
                    parameter.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                }
                else
                {
                    parameter.Value = Convert.ToDateTime("1900/01/01");
                }
                parameter.Type = DbType.Date;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rToDate";
                if (!string.IsNullOrEmpty(ToDate))
                {
                    parameter.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                }
                else
                {
                    parameter.Value = Convert.ToDateTime("2050/01/01");
                }
                parameter.Type = DbType.Date;
                Parameters.Add(parameter);
            }

            //Vehicle List
            if (ReportNameID == (int)VehicleReportCriteria.Report.VehicleList)
            {
                parameter = new ReportParameter();
                parameter.Name = "@rStoreLocationId";
                parameter.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                parameter.Type = DbType.Int32;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rIsSearch";
                parameter.Value = 0;
                parameter.Type = DbType.Boolean;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rId";
                parameter.Type = DbType.Int32;
                Parameters.Add(parameter);
            }

            else if (ReportNameID == (int)VehicleReportCriteria.Report.VehicleMaintenance)
            {
                parameter = new ReportParameter();
                parameter.Name = "@rFromMaintenanceDate";
                if (!string.IsNullOrEmpty(FromDate))
                {
                    parameter.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                }
                else
                {
                    parameter.Value = Convert.ToDateTime("1900/01/01");
                }
                parameter.Type = DbType.Date;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rToMaintenanceDate";
                if (!string.IsNullOrEmpty(ToDate))
                {
                    parameter.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                }
                else
                {
                    parameter.Value = Convert.ToDateTime("2050/01/01");
                }
                parameter.Type = DbType.Date;
                Parameters.Add(parameter);

                //detail flag
                parameter = new ReportParameter();
                parameter.Name = "@rIsDetail";
                parameter.Value = isDetail;
                parameter.Type = DbType.Boolean;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rVehicleId";
                parameter.Value = 0;
                parameter.Type = DbType.Int32;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rStoreLocationId";
                parameter.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                parameter.Type = DbType.Int32;
                Parameters.Add(parameter);

                parameter = new ReportParameter();
                parameter.Name = "@rExpanceTypeId";
                // Same rule as the ambulance id: any value of 0 or below is sent as 0.
                if (ExpenseType > 0)
                {
                    parameter.Value = ExpenseType;
                }
                else
                {
                    parameter.Value = 0;

                }
                parameter.Type = DbType.Int32;
                Parameters.Add(parameter);
                // The dates are formatted a second time as dd/MM/yyyy for the caption, and the
                // fallback bounds go through the same formatting so stringbuilder can recognise
                // and drop them.
                string _FromDate = "";
                if (!string.IsNullOrEmpty(FromDate))
                {
                    _FromDate = Convert.ToDateTime(FromDate).ToString("dd/MM/yyyy");
                }
                else
                {
                    _FromDate = Convert.ToDateTime("1900/01/01").ToString("dd/MM/yyyy");
                }

                string _ToDate = "";
                if (!string.IsNullOrEmpty(ToDate))
                {
                    _ToDate = Convert.ToDateTime(ToDate).ToString("dd/MM/yyyy");
                }
                else
                {
                    _ToDate = Convert.ToDateTime("2050/01/01").ToString("dd/MM/yyyy");
                }

                // Must run before Builder1 is read just below, or the caption parameter would lack
                // this request's text.
                stringbuilder(_FromDate, _ToDate, ReportNameID);

                parameter = new ReportParameter();
                parameter.Name = "@rBuilder1";
                parameter.Value = Builder1.ToString();
                parameter.Type = DbType.String;
                Parameters.Add(parameter);
            }
            return Parameters;
        }
        /// <summary>
        /// Appends caption text only for the maintenance report, and only for dates that differ
        /// from the formatted fallbacks. Example, under a culture whose date separator is a slash:
        /// both dates blank produce 01/01/1900 and 01/01/2050, both match, and nothing is appended.
        /// Supplying just a from date yields "From Maintenance Date : " followed by that date and a
        /// space.
        /// </summary>
        private void stringbuilder(string FromDate,string ToDate, int ReportNameID)
        {
            if (ReportNameID == (int)VehicleReportCriteria.Report.VehicleMaintenance)
            {
                if (FromDate != null)
                {
                    if (FromDate != Convert.ToDateTime("1900/01/01").ToString("dd/MM/yyyy"))
                    {
                        Builder1.Append("From Maintenance Date : " + FromDate +" ");
                    }
                }
                if (ToDate != null)
                {
                    if (ToDate != Convert.ToDateTime("2050/01/01").ToString("dd/MM/yyyy"))
                    {
                        Builder1.Append("To Maintenance Date : " + ToDate + " "  );
                    }
                }
            }
        }
        /// <summary>
        /// These values are compared with ReportNameID, so each must equal the id posted from the
        /// report drop-down, or no branch above will match.
        /// </summary>
        private static class VehicleReportCriteria
        {
            public enum Report
            {
                VehicleList = 10140,
                VehicleMaintenance = 10141,
                AmbulanceLog = 1191,
                AmbulanceExpense = 20483,
            }
        }
    }
}
