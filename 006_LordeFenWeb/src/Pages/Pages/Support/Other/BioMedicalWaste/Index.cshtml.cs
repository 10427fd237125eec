/*
 * Backs the biomedical waste listing page. GET sets the filter to the current calendar month,
 * fills the view mode and vendor lists and loads the matching records, and POST reruns the same
 * query with the posted vendor and dates. A separate GET handler, ProcessRequest, assembles a
 * ReportDetail for printing. It resolves a report layout through a report format group, picks the
 * stored procedure and dataset type for that layout, and adds the filter parameters plus two HTML
 * header fragments. It then returns CommonFunction.GetReportDetail's result as JSON. Each helper
 * property builds a new object from the connection options on every read, and errors are logged
 * rather than shown.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Support.Other.BioMedicalWaste
{
    public class IndexModel : MasterPageModel
    {
        #region Properties
        /// <summary>
        /// Options read from configuration in the constructor; every helper property below uses
        /// them instead of the injected options given to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public BioMedcialWasteCommon _common
        {
            get { return new BioMedcialWasteCommon(strConnectionString); }
        }
        private BioMedicalWasteDB BioMedicalWasteServiceClient
        {
            get { return new BioMedicalWasteDB(strConnectionString); }
        }
        /// <summary>
        /// Handed to CommonFunction together with the connection options whenever a report is
        /// built.
        /// </summary>
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString,Configuration); }
        }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public int Vendor { get; set; }
        [BindProperty]
        public string ViewMode { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlVendor { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlReportViewMode { get; set; }
        [BindProperty]
        public List<Core.Business.Support.OtherBE.BioMedicalWaste> BioMedicalWasteDataList { get; set; }
        #endregion
        #region Constructor
        /// <summary>
        /// No try block guards this constructor, so a failure while reading configuration or the
        /// screen title propagates out of it.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(SupportScreenId.Other.BioMedicalWaste, strConnectionString);
            Configuration = configuration;
            GetPermission();
        }
        /// <summary>
        /// Only AllowCreate is assigned; nothing in this class assigns AllowEdit or AllowDelete, so
        /// both stay false.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.BioMedicalWaste, PermissionType.Create);
        }
        #endregion
        #region Load
        public async Task OnGet()
        {
            try
            {
                // The default range is the whole current month, from day 1 to the day DaysInMonth
                // returns: 30 in a 30-day month, and 28 or 29 in February.
                FromDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                ToDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month));
                ddlReportViewMode = LoadReportViewModeDropDownList();
                ddlVendor = await _common.BindDropDownList();
                // Vendor is still 0 here, because bound properties are not filled on GET, so the
                // first load is not narrowed to one vendor id.
                await GetBioMedicalWaste();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        #endregion
        #region SearchClick
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetBioMedicalWaste();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // The lists are rebuilt after the query, even when it fails, so the redisplayed page
            // always has its drop-down options.
            ddlReportViewMode = LoadReportViewModeDropDownList();
            ddlVendor = await _common.BindDropDownList();
            return Page();
        }
        private List<SelectListItem> LoadReportViewModeDropDownList()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();
            return staticDataHelper.FillReportViewModeDropDownList();
        }

        /// <summary>
        /// Builds the filter entity from the bound properties and replaces BioMedicalWasteDataList
        /// with the result. On an exception it only logs, leaving the list as it was, which is null
        /// on a first request.
        /// </summary>
        private async Task GetBioMedicalWaste()
        {
            try
            {
                Core.Business.Support.OtherBE.BioMedicalWaste BioMedicalWasteReq = new Core.Business.Support.OtherBE.BioMedicalWaste();
                
                // Both branches store Vendor's value unchanged, so a 0 from an unselected list
                // reaches the query as 0.
                if (Vendor == 0)
                {
                    BioMedicalWasteReq.AgencyId = 0;
                }
                else
                {
                    BioMedicalWasteReq.AgencyId = Vendor;
                }

                // A date that is not set leaves the matching request field at the entity's
                // default.
                if (FromDate.HasValue)
                {
                    BioMedicalWasteReq.FromDate = Convert.ToDateTime(FromDate);
                }
                if (ToDate.HasValue)
                {
                    BioMedicalWasteReq.ToDate = Convert.ToDateTime(ToDate);
                }

                // The query receives the session's store location and organisation together with
                // the filter entity.
                BioMedicalWasteDataList = await BioMedicalWasteServiceClient.GetBioMedicalWaste(SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.OrgId, BioMedicalWasteReq);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
       
        #endregion
        #region PrintClick
        /// <summary>
        /// Called as the ProcessRequest GET handler with the filters as query values. Dates arrive
        /// as raw text and are only converted in GetParameters. ReportId goes only to
        /// CommonFunction.GetReportDetail; the private GetReportDetail resolves the layout from its
        /// own fixed id instead.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string FromDate,  string ToDate, int ReportId, int Vendor,string ViewMode)
        {
            ReportDetail ReportDetailData = new ReportDetail();

            // This call logs and swallows its own errors, so after a failure the partly filled
            // ReportDetailData is still passed on below.
            await GetReportDetail(ReportDetailData, FromDate, ToDate, Vendor);
            ReportDetailData.ViewMode = ViewMode;
            string Result = await commonFunction.GetReportDetail(ReportDetailData, ReportId);
            return new JsonResult(Result);
        }
        private async Task GetReportDetail(ReportDetail reportDetailData, string FromDate, string ToDate, int Vendor)
        {
            try
            {
                // The fixed id used to look up the format group; the same value is also one of the
                // layout ids matched further down.
                short rReportId = 20552;
                //Get ReportFormatGroupId;    
                string query = Resource.spGetReportFormatGroupId;
                DataSet dataset = await clConnObj.getDataSetAsync(query, CommandType.Text, clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 4, Convert.ToString(rReportId)));
                // Reads the first row of the first table. An empty result throws here, and the
                // catch logs it, leaving SProc unset, so no stored procedure entry is added.
                Int16 ReportFormatGroupId = Int16.Parse(dataset.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());

                //Get ReportId
                ReportFormatGroupMaster reportFormatGroupMaster = new ReportFormatGroupMaster();
                reportFormatGroupMaster.LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString());
                reportFormatGroupMaster.StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString());
                // A group id of 0 or less falls back to 20610 here. The branch below then uses
                // 20610 directly as the report id, without calling GetReportId.
                reportFormatGroupMaster.ReportFormatGroupId = ReportFormatGroupId > 0 ? ReportFormatGroupId : Convert.ToInt16(20610);

                if (ReportFormatGroupId > 0)
                {
                    // GetReportId receives the group id together with the session's location and
                    // store location, and its result is cast to int.
                    reportDetailData.Id = (int)await commonFunction.GetReportId(reportFormatGroupMaster);
                }
                else
                {
                    reportDetailData.Id = Convert.ToInt16(20610);
                }               
                reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();
                // The output is always a portrait PDF, printed by the session user.
                reportDetailData.ReportType = Core.Framework.BaseFrameworkBE.ReportType.PDF;
                reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;

                ReportSProc spDetail1 = new ReportSProc();
                // The resolved id selects the procedure and dataset. Ids 20552 and 20677 use
                // pBioMedicalWasteGet with the BioMedicalWaste dataset, while 20610, 20628 and
                // 20647 use pRptBioMedicalWasteGet with BioMedicalWasteDetails. So the fallback id
                // 20610 lands on the third branch. Any other id leaves the name, table and dataset
                // fields unset, but the parameters are still added.
                if (reportDetailData.Id == 20552)//list Format
                {
                    spDetail1.Name = "[sSupport].[pBioMedicalWasteGet]";
                    reportDetailData.DataSetName = "BioMedicalWaste";
                    spDetail1.TableName = "pBioMedicalWasteGet";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.Support.Other.BioMedicalWaste);

                }
                else if (reportDetailData.Id == 20677)//list Format
                {

                    spDetail1.Name = "[sSupport].[pBioMedicalWasteGet]";
                    reportDetailData.DataSetName = "BioMedicalWaste";
                    spDetail1.TableName = "pBioMedicalWasteGet";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.Support.Other.BioMedicalWaste);
                }
                else if (reportDetailData.Id == 20610)//List1
                {

                    spDetail1.Name = "[sSupport].[pRptBioMedicalWasteGet]";
                    reportDetailData.DataSetName = "BioMedicalWasteDetails";
                    spDetail1.TableName = "pRptBioMedicalWasteGet";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.Support.Other.BioMedicalWasteDetails);

                }
                else if (reportDetailData.Id == 20628)//List2
                {

                    spDetail1.Name = "[sSupport].[pRptBioMedicalWasteGet]";
                    reportDetailData.DataSetName = "BioMedicalWasteDetails";
                    spDetail1.TableName = "pRptBioMedicalWasteGet";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.Support.Other.BioMedicalWasteDetails);

                }
                else if (reportDetailData.Id == 20647)//List3
                {

                    spDetail1.Name = "[sSupport].[pRptBioMedicalWasteGet]";
                    reportDetailData.DataSetName = "BioMedicalWasteDetails";
                    spDetail1.TableName = "pRptBioMedicalWasteGet";
                    reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.Support.Other.BioMedicalWasteDetails);

                }
                
                // The same parameter list is built whichever branch was taken, so both procedures
                // receive identical parameter names.
                spDetail1.Parameters = GetParameters(FromDate, ToDate, Vendor);
               

                
                reportDetailData.SProc.Add(spDetail1);

                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private List<ReportParameter> GetParameters(string FromDate, string ToDate, int Vendor)
        {
            List<ReportParameter> parameterList = new List<ReportParameter>();
            ReportParameter? rparameter = null;
            rparameter = new ReportParameter();
            rparameter.Name = "@rId";
            rparameter.Value = "0";
            rparameter.Type = System.Data.DbType.String;
            parameterList.Add(rparameter);
            rparameter = new ReportParameter();
            rparameter.Name = "@rAgencyId";
            // A negative vendor id is sent as 0, so -1 and 0 both become 0.
            if (Vendor > 0)
            {
                rparameter.Value = Vendor;
            }
            else
            {
                rparameter.Value = 0;
            }
            rparameter.Type = System.Data.DbType.Int32;
            parameterList.Add(rparameter);
            rparameter = new ReportParameter();
            rparameter.Name = "@rStoreLocationId";
            rparameter.Value = SecuritySession.UserProfile.StoreLocationId;
            rparameter.Type = System.Data.DbType.Int32;
            parameterList.Add(rparameter);
            rparameter = new ReportParameter();
            rparameter.Name = "@rOrgId";
            rparameter.Value = SecuritySession.UserProfile.OrgId;
            rparameter.Type = System.Data.DbType.Int32;
            parameterList.Add(rparameter);
            rparameter = new ReportParameter();
            rparameter.Name = "@rFromDate";
            // A null date becomes the fixed fallback value. Any other text goes through
            // Convert.ToDateTime with the current culture, so an empty or unreadable date throws,
            // and the catch in GetReportDetail then drops the whole procedure entry.
            rparameter.Value = FromDate == null ? Convert.ToDateTime("1900/01/01") : Convert.ToDateTime(FromDate);
            rparameter.Type = System.Data.DbType.Date;
            parameterList.Add(rparameter);
            rparameter = new ReportParameter();
            rparameter.Name = "@rToDate";
            rparameter.Value = ToDate == null ? Convert.ToDateTime("1900/01/01") : Convert.ToDateTime(ToDate);
            rparameter.Type = System.Data.DbType.Date;
            parameterList.Add(rparameter);

            StringBuilder BuilderForCount1;
            StringBuilder BuilderForCount2;
            // Both header strings come from the same filter values that fed the parameters above.
            stringbuilder(Vendor, FromDate, ToDate, out BuilderForCount1, out BuilderForCount2);

            rparameter = new ReportParameter();
            rparameter.Name = "@rBuilder1";
            rparameter.Value = BuilderForCount1.ToString();
            rparameter.Type = System.Data.DbType.String;
            parameterList.Add(rparameter);

            rparameter = new ReportParameter();
            rparameter.Name = "@rBuilder2";
            rparameter.Value = BuilderForCount2.ToString();
            rparameter.Type = System.Data.DbType.String;
            parameterList.Add(rparameter);

            return parameterList;

        }

        /// <summary>
        /// Splits the filters that are present between two columns by a running count: odd
        /// positions go to builder1 and even positions to builder2. With a vendor and both dates,
        /// builder1 gets Vendor and To Date and builder2 gets From Date. Without a vendor, From
        /// Date goes to builder1 and To Date to builder2.
        /// </summary>
        private void stringbuilder(int Vendor, string FromDate, string ToDate, 
                                    out StringBuilder builder1, out StringBuilder builder2)
        {
            builder1 = new StringBuilder();
            builder2 = new StringBuilder();

            int i = 0;

            // A vendor of 0 or less is left out of the header, and so is an empty date string
            // below; the vendor shows as its numeric id, not a name.
            if (Vendor > 0)
            {
                i++;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>Vendor : </b>" + Vendor.ToString() + "<br>");
                }
                else
                {
                    builder2.Append("<b>Vendor : </b>" + Vendor.ToString() + "<br>");
                }
            }

            // Dates are written as the raw strings received, not reformatted.
            if (!string.IsNullOrEmpty(FromDate))
            {
                i++;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>From Date : </b>" + FromDate + "<br>");
                }
                else
                {
                    builder2.Append("<b>From Date : </b>" + FromDate + "<br>");
                }
            }

            if (!string.IsNullOrEmpty(ToDate))
            {
                i++;
                if (i % 2 != 0)
                {
                    builder1.Append("<b>To Date : </b>" + ToDate + "<br>");

                }
                else
                {
                    builder2.Append("<b>To Date : </b>" + ToDate + "<br>");
                }
            }
        }
        #endregion
    }
}
