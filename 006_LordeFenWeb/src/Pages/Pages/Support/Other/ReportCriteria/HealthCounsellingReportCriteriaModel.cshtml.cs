/*
 * Serves the criteria page for a health counselling report. On GET it fills the report, view-mode,
 * doctor and counselling-type dropdowns. The ProcessRequest handler turns the chosen filters into
 * a ReportDetail, which CommonFunction.GetReportDetail runs and returns as JSON. GetReportDetail
 * names the stored procedure and data set, while GetParameters builds its parameters, mapping
 * missing ids to 0 and leaving out empty dates. stringbuilder writes the chosen filters as HTML
 * lines, alternating between two StringBuilder fields, and reads display names from DoctorList and
 * HealthConnectTypeList, so those lists must be filled first.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.Other.ReportCriteria
{
    public class HealthCounsellingReportCriteriaModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring rather than from the injected options,
        /// and shared by every helper the properties below create.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IConfiguration Configuration { get; }
        public string ScreenName { get; set; }
        /// <summary>
        /// Filled once in the constructor by GetPermission from the Create, Update and Delete
        /// permissions of the health counselling report task.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }


        [BindProperty]
        public int ReportId { get; set; }

        [BindProperty]
        public int ViewMode { get; set; }


        [BindProperty]
        public List<SelectListItem> DoctorList { get; set; }

        [BindProperty]
        public long DoctorId { get; set; }

        [BindProperty]
        public List<SelectListItem> HealthConnectTypeList { get; set; }

        [BindProperty]
        public long HealthConnectTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReport { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlReportViewMode { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        /// <summary>
        /// hi gives the length that stringjoin pads against, and my receives the padded text it
        /// builds.
        /// </summary>
        private string hi;
        private string my;

        [BindProperty]
        public bool IsDetail { get; set; }
        /// <summary>
        /// Each read builds a new clConn, so two uses in one method work on separate objects.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        public SecurityDB SecurityService
        {
            get
            {
                return new SecurityDB(strConnectionString);
            }
        }
        private readonly StringBuilder builder1 = new StringBuilder();
        private readonly StringBuilder builder2 = new StringBuilder();
        /// <summary>
        /// Static, so each page construction replaces the accessor seen by every instance of this
        /// class.
        /// </summary>
        public static IHttpContextAccessor httpContextAccessor;

        public HealthCounsellingReportCriteriaModel(Microsoft.AspNetCore.Http.IHttpContextAccessor _httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) :
            base(_httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            httpContextAccessor = _httpContextAccessor;
            ScreenName = SetScreenTitle(SupportScreenId.Other.HealthCounsellingReport, _strConnectionString);
            GetPermission();
            Configuration = configuration;
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.HealthCounsellingReport, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.HealthCounsellingReport, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.HealthCounsellingReport, PermissionType.Delete);
        }


        /// <summary>
        /// Preselects the first report whose Id parses above zero, so the dropdown starts on a real
        /// report and not on a placeholder entry.
        /// </summary>
        public async Task OnGet()
        {
            ddlReport = LoadReportDropDown();
            foreach (var item in ddlReport)
            {
                if (Convert.ToInt32(item.Value) > 0)
                {
                    item.Selected = true;
                    break;
                }
            }
            ddlReportViewMode = LoadReportViewModeDropDownList();
            await FillDoctor();
            await FillHealthConnectType();

        }

        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();
            return staticDataHelper.FillReportViewModeDropDownList();
        }
        /// <summary>
        /// On any exception the error is logged and an empty list is returned, so the page still
        /// renders with no report choices.
        /// </summary>
        private List<SelectListItem> LoadReportDropDown()
        {
            List<SelectListItem> items = new List<SelectListItem>();
            try
            {
                // Reports are filtered by the current user and by the "other" support report menu,
                // so users see only the reports listed for them under that menu.
                List<ReportDetail> data = SecurityService.GetReportDropDownData(SecuritySession.UserProfile.UserId, (Int32)ReportMenuItemId.Support.SupportReport_Other);
                var ddlReport = data.ConvertAll(a =>
                {
                    return new SelectListItem()
                    {
                        Text = a.Name.ToString(),
                        Value = a.Id.ToString(),
                        Selected = false
                    };
                });
                return ddlReport;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return items;
        }
        /// <summary>
        /// Runs the text command with the org, a false obsolete flag and the org's doctor job title
        /// id, and stores the rows it returns as DoctorList.
        /// </summary>
        private async Task FillDoctor()
        {
            string cmdText = mr.aurs.s;
            bool IsObsolete = false;
            var crsValues = await clConnObj.ExecuteSQLAsync<SelectListItem>(cmdText, CommandType.Text,
                                                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                                                                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                                                                            clConnObj.GetSqlParam("@rEmployeeJobTitleId", SqlDbType.Int, IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)OrgEntityType.Doctor).ToString()));
            var itm = crsValues.ToList();
            DoctorList = itm;
        }
        private async Task FillHealthConnectType()
        {
            HealthConnectTypeList = await commonFunction.LoadHealthConnectTypeDropDown();
        }
  
        /// <summary>
        /// Both lists are refilled before the parameters are built, because stringbuilder looks up
        /// the chosen doctor and type names in them and would find nothing on this request
        /// otherwise.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate, string ToDate, long DoctorId, int ReportId, string ViewMode, long HCTypeId, bool isDetail)
        {
            await FillDoctor();
            await FillHealthConnectType();

            ReportDetail reportDetailData = new ReportDetail();

            GetReportDetail(FromDate, ToDate, DoctorId, ReportId,ViewMode,HCTypeId,isDetail, reportDetailData);
            // Set after GetReportDetail so that the view mode from the request is carried in the
            // detail that CommonFunction.GetReportDetail receives.
            reportDetailData.ViewMode = ViewMode;
            var data = await commonFunction.GetReportDetail(reportDetailData,ReportId);
            var Temp = data;
            JsonResult result = new JsonResult(Temp);
            return result;
        }
        private void GetReportDetail(string FromDate, string ToDate, long DoctorId, int ReportId, string ViewMode,long HCTypeId, bool isDetail, ReportDetail reportDetailData)
        {
            reportDetailData.Id = ReportId;

            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc reportSP = new ReportSProc();
            // The stored procedure, data set and parameters are added only for this report id; any
            // other id leaves SProc empty and sets only the common fields below.
            if (ReportId == 10113)
            {
                    reportSP.Name = "[sSupport].[pRptHealthCounselling]";
                    reportDetailData.DataSetName = "HealthCounselling";
                    reportSP.TableName = "pRptHealthCounselling";
                    reportSP.Parameters = GetParameters(FromDate, ToDate, DoctorId, ReportId,ViewMode,HCTypeId, isDetail);
                    reportDetailData.SProc.Add(reportSP);
                    reportDetailData.DataSetType = typeof(global::LordeFen.Report.Datasets.Support.HealthCounselling);
            }
            // These header fields are always set from the session, whatever the report id.
            reportDetailData.ReportType = ReportType.Support;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            reportDetailData.OrgId = SecuritySession.UserProfile.OrgId;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
        }
        private List<ReportParameter> GetParameters(string FromDate, string ToDate, long DoctorId, int ReportId, string ViewMode, long HCTypeId, bool isDetail)
        {
            // Parameters are built in a fixed order: store location, the optional dates, doctor,
            // counselling type, detail flag, then the two header texts.
            List<ReportParameter> parameters = new List<ReportParameter>();
            ReportParameter sd = null;

            sd = new ReportParameter();
            sd.Name = "@rStoreLocationId";
            sd.Value = SecuritySession.UserProfile.StoreLocationId;
            sd.Type = DbType.Int32;
            parameters.Add(sd);

            // An empty or null date adds no parameter at all, so that bound is left out of the
            // call.
            if (FromDate != null && FromDate != "")
            {
                sd = new ReportParameter();
                sd.Name = "@rFromDate";
                // The posted text is parsed with Convert.ToDateTime, which follows the current
                // culture, and is reformatted as year/month/day; for example 05/03/2024 under a
                // day-first culture becomes 2024/03/05.
                sd.Value = Convert.ToDateTime(FromDate).ToString("yyyy/MM/dd");
                sd.Type = DbType.Date;
                parameters.Add(sd);
            }
            if (ToDate != null && ToDate != "")
            {
                sd = new ReportParameter();
                sd.Name = "@rToDate";
                sd.Value = Convert.ToDateTime(ToDate).ToString("yyyy/MM/dd");
                sd.Type = DbType.Date;
                parameters.Add(sd);
            }

            sd = new ReportParameter();
            sd.Name = "@rDoctorId";

            // Any id of zero or below, such as an unselected dropdown, is sent as 0.
            if (DoctorId <= 0)
            {
                sd.Value = 0;
            }
            else
            {
                sd.Value = DoctorId;
            }
            sd.Type = DbType.String;
            parameters.Add(sd);

            sd = new ReportParameter();
            sd.Name = "@rHealthCounsellingTypeId";

            if (HCTypeId <= 0)
            {
                sd.Value = 0;
            }
            else
            {
                sd.Value = HCTypeId;
            }
            sd.Type = DbType.String;
            parameters.Add(sd);

            sd = new ReportParameter();
            sd.Name = "@rIsDetail";
            sd.Value = isDetail;
            sd.Type = DbType.Boolean;
            parameters.Add(sd);

            // Must run before the two parameters below, since it is the call that fills builder1
            // and builder2.
            StringBuilder b = stringbuilder(DoctorId, HCTypeId,FromDate, ToDate);

            sd = new ReportParameter();
            sd.Name = "@rBuilder1";
            sd.Value = builder1.ToString();
            sd.Type = DbType.String;
            parameters.Add(sd);

            sd = new ReportParameter();
            sd.Name = "@rBuilder2";
            sd.Value = builder2.ToString();
            sd.Type = DbType.String;
            parameters.Add(sd);
            return parameters;
        }
        /// <summary>
        /// Appends one space for each value from hi.Length up to 63 inclusive; with hi.Length of 10
        /// that is 54 spaces, and with a length over 63 it appends none. The builder's whole text
        /// is then stored in my.
        /// </summary>
        private void stringjoin(StringBuilder Builder)
        {
            int max = 63;
            int hlength = hi.Length;
            for (int i = hlength; i <= max; i++)
            {
                Builder.Append(" ");
            }
            my = Builder.ToString();
        }
        private StringBuilder stringbuilder(long DoctorId, long HCTypeId,string FromDate, string ToDate)
                {
                    // Each header line raises count, and odd counts go to builder1 while even
                    // counts go to builder2. With a doctor, no type and both dates, Location gets
                    // 1 and goes to builder1, Doctor 2 to builder2, From Date 3 to builder1 and To
                    // Date 4 to builder2.
                    int count = 0;
            count = count + 1;
                    if (count % 2 != 0)
                    {
                        builder1.Append("<b>Location : </b>" + SecuritySession.UserProfile.StoreLocationName + "<br>");
                    }
                    else
                    {
                        builder2.Append("<b>Location : </b>" + SecuritySession.UserProfile.StoreLocationName + "<br>");
                    }


                    if (DoctorId > 0)
                        {
                count = count + 1;
                // Matches the id against the dropdown values as text; if nothing matches,
                // FirstOrDefault gives null and the line shows only the label.
                IEnumerable<string> selectedText = DoctorList
                                           .Where(m => m.Value == DoctorId.ToString())
                                           .Select(m => m.Text);

                                        if (count % 2 != 0)
                                {
                                 builder1.Append("<b>Doctor : </b>" + selectedText.FirstOrDefault() + "<br>");
                                 }
                                 else
                                 {
                                 builder2.Append("<b>Doctor : </b>" + selectedText.FirstOrDefault() + "<br>");
                                 }
                        }
                 if (HCTypeId > 0)
                 {
                     IEnumerable<string> selectedText = HealthConnectTypeList
                                                .Where(m => m.Value == HCTypeId.ToString())
                                                .Select(m => m.Text);
                     count = count + 1;
                     if (count % 2 != 0)
                     {
                         builder1.Append("<b>Health Counselling Type : </b>" + selectedText.FirstOrDefault() + "<br>");
                     }
                     else
                     {
                         builder2.Append("<b>Health Counselling Type : </b>" + selectedText.FirstOrDefault() + "<br>");
                     }
                 }
                 // The dates are printed as the caller sent them, not in the year/month/day form
                 // used for the query parameters.
                 if (FromDate != null && FromDate != "")
                 {
                     count = count + 1;
                     if (count % 2 != 0)
                     {
                         builder1.Append("<b>From Date : </b>" + FromDate + "<br>");
                     }
                     else
                     {
                         builder2.Append("<b>From Date : </b>" + FromDate + "<br>");
                     }
                 }

                 if (ToDate != null && ToDate != "")
                 {
                     count = count + 1;
                     if (count % 2 != 0)
                     {
                         builder1.Append("<b>To Date : </b>" + ToDate + "<br>");
                     }
                     else
                     {
                         builder2.Append("<b>To Date : </b>" + ToDate + "<br>");
                     }
                 }
                    // Returns builder1, which GetParameters does not read; the header text reaches
                    // the report through the two fields themselves.
                    return builder1;
             }
    }
}
