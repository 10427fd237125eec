/*
 * Exposes bearer-authenticated POST endpoints for a checklist report: three lookups that return
 * check item and check item group lists, and a print action that builds a report request and hands
 * it to the shared report renderer. Each request body is read as JSON and passed to a database
 * helper or to the report builder. The result is serialized, encrypted with
 * Common.EncryptAPIData_unicode and wrapped in a CommonDataOut with a numeric status. The
 * constructor picks the organization's connection string once per request, and every helper
 * property builds a fresh object over that string. For printing, PrintBtnClicked calls
 * GetReportPrintBtnClicked, which uses GetViewReportId and GetParametersPrintBtnClicked to fill
 * the ReportDetail before CommonFunction.GetReportDetail renders it.
 */
using System;
using System.IO;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.CheckItemGroupDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Report.Datasets.Support.Checklist;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes resolve to api/v1/CheckListReport/&lt;action name&gt;, and every action requires a
    /// Bearer-scheme token and carries the DecryptAPIRequest attribute with the arguments given
    /// here.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class CheckListReportController : ControllerBase
    {
        /// <summary>
        /// Connection settings for the caller's organization, set once in the constructor and
        /// shared by clConnObj, _CheckListReportDB and common.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString = null;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IOptions<AppSettings> options;
        /// <summary>
        /// Copied from the session profile in the constructor; they keep their default 0 when no
        /// profile is present.
        /// </summary>
        public int cOrgId;
        public int cStoreLocationId;
        public long cUserId;
        public CheckListReportController(IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> options)
        {
            _context = context;
            _Configuration = configuration;
            this.options = options;

            // When there is no session profile, the OrgId request header chooses the organization
            // database; otherwise the profile's OrgId does. A header value that is not an integer
            // makes int.Parse throw while the controller is being built.
            if (SecuritySession.UserProfile == null && _context.HttpContext.Request.Headers["OrgId"].ToString() != "")
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }

            // Filled separately from the connection choice, so a request identified only by the
            // OrgId header leaves the three ids at 0.
            if (SecuritySession.UserProfile != null)
            {
                cOrgId = SecuritySession.UserProfile.OrgId;
                cStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                cUserId = SecuritySession.UserProfile.UserId;
            }
        }
        /// <summary>
        /// Each read creates a new clConn over strConnectionString, so GetViewReportId's two uses
        /// build two separate objects and no clConn instance is reused between calls.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }

        }
        /// <summary>
        /// Like clConnObj, a new CheckListReportDB is created on every access; each lookup action
        /// uses it once.
        /// </summary>
        private CheckListReportDB _CheckListReportDB
        {
            get { return new CheckListReportDB(strConnectionString); }

        }
        /// <summary>
        /// A new CommonFunction per access, bound to the same connection string and configuration;
        /// the print path uses it for GetReportId and GetReportDetail.
        /// </summary>
        public CommonFunction common { get { return new CommonFunction(strConnectionString, _Configuration); } }

        /// <summary>
        /// Returns check items matching a CheckItemMaster filter posted as JSON; the filtering
        /// itself happens in CheckListReportDB.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemMasterList()
        {
            try
            {
                string inputJson = "";
                // The whole body is buffered as text so Newtonsoft can deserialize it into the
                // filter type.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    inputJson = await sr.ReadToEndAsync();
                }
                var CheckItemMaster = Newtonsoft.Json.JsonConvert.DeserializeObject<LordeFen.Core.Business.Support.CheckItemGroup.CheckItemMaster>(inputJson.ToString());
                List<CommonIDTitle<int, string>> data = await _CheckListReportDB.GetCheckItemMasterList(CheckItemMaster);
                // A null list and an empty list both give StatusCode 3 with Data null; only a
                // non-empty list is serialized, encrypted and returned with StatusCode 1. For
                // example, two matching items give StatusCode 1 and an encrypted JSON array of two
                // id/title pairs.
                return new CommonDataOut { Data = data != null && data.Count > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(data)) : null, StatusCode = data != null && data.Count > 0 ? 1 : 3, StatusMessage = data != null && data.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception aex)
            {
                // Any failure, including malformed JSON, is logged and falls through to the -1
                // response below.
                Log.Error(aex, aex.Message);
            }

            // Reached only after an exception, since both outcomes inside the try return earlier.
            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Same flow and filter type as GetCheckItemMasterList, but the database call restricts
        /// items by their check group.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemMasterListByCheckGroup()
        {
            try
            {
                string inputJson = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    inputJson = await sr.ReadToEndAsync();
                }
                var CheckItemMaster = Newtonsoft.Json.JsonConvert.DeserializeObject<LordeFen.Core.Business.Support.CheckItemGroup.CheckItemMaster>(inputJson.ToString());
                List<CommonIDTitle<int, string>> data = await _CheckListReportDB.GetCheckItemMasterListByCheckGroup(CheckItemMaster);
                return new CommonDataOut { Data = data != null && data.Count > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(data)) : null, StatusCode = data != null && data.Count > 0 ? 1 : 3, StatusMessage = data != null && data.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception aex)
            {
                Log.Error(aex, aex.Message);
            }

            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }

        /// <summary>
        /// Returns check item groups as SelectListItem entries for a dropdown, with the same null
        /// and empty handling and status codes 1, 3 and -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCheckItemGroupMasterList()
        {
            try
            {
                string inputJson = "";
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    inputJson = await reader.ReadToEndAsync();
                }
                var CheckItemGroupMaster = Newtonsoft.Json.JsonConvert.DeserializeObject<LordeFen.Core.Business.Support.CheckItemGroup.CheckItemGroupMaster>(inputJson.ToString());
                System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> data = await _CheckListReportDB.GetCheckItemGroupMasterList(CheckItemGroupMaster);
                return new CommonDataOut { Data = data != null && data.Count > 0 ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(data)) : null, StatusCode = data != null && data.Count > 0 ? 1 : 3, StatusMessage = data != null && data.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception aex)
            {
                Log.Error(aex, aex.Message);
            }

            return new CommonDataOut { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
        }
        /// <summary>
        /// Builds and renders the checklist report from a flat JSON object of string values,
        /// returning the rendered output encrypted with StatusCode 1, or StatusCode 0 with "Please
        /// try again" on any failure.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PrintBtnClicked()
        {
            try
            {
                Core.Framework.BaseFrameworkBE.ReportDetail ReportDetailData = new Core.Framework.BaseFrameworkBE.ReportDetail();
                string inputJson = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    inputJson = await sr.ReadToEndAsync();
                }

                // All values arrive as strings; each indexer below throws if its key is missing,
                // which sends the request to the failure response. ViewMode must be text
                // bool.Parse accepts, such as true or false, and ReportId and LocationId must
                // convert to integers.
                Dictionary<string, string> inputObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(inputJson);
                string checkpointtype = inputObject["checkpointtype"];
                string CheckItemGroupId = inputObject["CheckItemGroupId"];
                string CheckItemMasterId = (inputObject["CheckItemMasterId"]);
                string FromDate = inputObject["FromDate"];
                string ToDate = inputObject["ToDate"];
                bool viewMode = bool.Parse(inputObject["ViewMode"]);
                int ReportId = Convert.ToInt32(inputObject["ReportId"]);
                int LocationId = Convert.ToInt32(inputObject["LocationId"]);
                // LocationId is stored on ReportDetailData before the builder runs because
                // GetParametersPrintBtnClicked reads it from there for @rLocationId and
                // GetReportPrintBtnClicked copies it into the format lookup.
                ReportDetailData.LocationId = LocationId;
                // Fills SProc, Id, dataset name and type, orientation and PrintedBy on
                // ReportDetailData in place; nothing is returned.
                await GetReportPrintBtnClicked(ReportDetailData,FromDate,ToDate,checkpointtype,  CheckItemGroupId,  CheckItemMasterId, ReportId);
                bool IsPdf = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                // Set after the builder and before rendering, so GetReportDetail sees "PDF" when
                // ViewMode is true and "Screen" otherwise.
                ReportDetailData.ViewMode = viewMode ? "PDF" : "Screen";
                // The ReportId from the request is passed alongside, while ReportDetailData.Id may
                // hold a different id resolved through the format group.
                string data = await common.GetReportDetail(ReportDetailData, ReportId);
                // The returned string is JSON-serialized again, so Data decrypts to a quoted JSON
                // string rather than the raw text.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(data)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception aex)
            {
                Log.Error(aex, aex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Looks up the ReportFormatGroupId configured for a report id; returns 0 when there is no
        /// row, the value does not parse as a short, or the query fails, because each of these
        /// throws inside the try.
        /// </summary>
        public async Task<short> GetViewReportId(int ReportId)
        {
            short ReportFormatGroupId = 0;
            try
            {
                // The report id is sent as an Int SQL parameter rather than joined into the query
                // text.
                const string strQry = @"select ReportFormatGroupId from   [sysAv].[ReportConfiguration] where rReportId = @rReportId ";

                DataSet ds = await clConnObj.getDataSetAsync(strQry, CommandType.Text,
                    new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, ReportId) });
                // Only the first row is read; further rows for the same rReportId are ignored.
                ReportFormatGroupId = short.Parse(ds.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
            }
            catch (Exception aex)
            {
                Log.Error(aex, aex.Message);
            }

            return ReportFormatGroupId;
        }

        /// <summary>
        /// Fills reportDetailData for one of the known checklist layouts. A positive format group
        /// from GetViewReportId means the concrete report is resolved by CommonFunction.GetReportId
        /// from the location, the session's store location and the group; otherwise the requested
        /// ReportId is used as is. For instance, with no configured group and ReportId 20653, Id
        /// becomes 20653 and the Daily procedure is chosen.
        /// </summary>
        private async System.Threading.Tasks.Task GetReportPrintBtnClicked(LordeFen.Core.Framework.BaseFrameworkBE.ReportDetail reportDetailData,string FromDate,string ToDate, string checkpointtype, string CheckItemGroupId, string CheckItemMasterId, int ReportId)
        {
            // SProc is always replaced with a new list, so an Id matching none of the branches
            // below leaves it empty and leaves the dataset fields unset.
            reportDetailData.SProc = new System.Collections.Generic.List<Core.Framework.BaseFrameworkBE.ReportSProc>();
            LordeFen.Core.Framework.BaseFrameworkBE.ReportSProc ReportSProcData = new Core.Framework.BaseFrameworkBE.ReportSProc();
            short reportFormatGroupId = await GetViewReportId(ReportId);
            var reportFormat = new ReportFormatGroupMaster();
            reportFormat.LocationId = reportDetailData.LocationId;
            // Dereferences SecuritySession.UserProfile, as do the PrintedBy assignments, so this
            // path relies on a session profile being present.
            reportFormat.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportFormat.ReportFormatGroupId = reportFormatGroupId > 0 ? reportFormatGroupId : (short)ReportId;
            reportDetailData.Id = reportFormatGroupId > 0 ? await common.GetReportId(reportFormat) : ReportId;
            // Each branch sets the dataset name, the stored procedure and its result table name,
            // the dataset type and the orientation; only the DailyNew and PRINOTO layouts are
            // landscape. The parameter list is built the same way in every branch.
            if (reportDetailData.Id==20651)
            {
                reportDetailData.DataSetName = "CheckListReport_DailyNew";
                ReportSProcData.Name = "[sSupport].[pRptGetCheckListReport_DailyNew]";
                ReportSProcData.TableName = "pRptGetCheckListReport_DailyNew";
                ReportSProcData.Parameters = GetParametersPrintBtnClicked(FromDate,ToDate,checkpointtype,  CheckItemGroupId,  CheckItemMasterId, ReportId, reportDetailData);
                reportDetailData.SProc.Add(ReportSProcData);
                reportDetailData.DataSetType = typeof(CheckListReport_DailyNew);
                reportDetailData.ReportType = LordeFen.Core.Framework.BaseFrameworkBE.ReportType.Detail;
                reportDetailData.ReportOrientation = LordeFen.Core.Framework.BaseFrameworkBE.ReportOrientation.Landscape;
                reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            }
            else if (reportDetailData.Id==20652)
            {
                reportDetailData.DataSetName = "CheckListReport_Monthly";
                ReportSProcData.Name = "[sSupport].[pRptGetCheckListReport_Monthly]";
                ReportSProcData.TableName = "pRptGetCheckListReport_Monthly";
                ReportSProcData.Parameters = GetParametersPrintBtnClicked(FromDate, ToDate, checkpointtype, CheckItemGroupId, CheckItemMasterId, ReportId, reportDetailData);
                reportDetailData.SProc.Add(ReportSProcData);
                reportDetailData.DataSetType = typeof(CheckListReport_Monthly);
                reportDetailData.ReportType = LordeFen.Core.Framework.BaseFrameworkBE.ReportType.Detail;
                reportDetailData.ReportOrientation = LordeFen.Core.Framework.BaseFrameworkBE.ReportOrientation.Portrait;
                reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            }
            else if (reportDetailData.Id==20653)
            {
                reportDetailData.DataSetName = "CheckListReport_Daily";
                ReportSProcData.Name = "[sSupport].[pRptGetCheckListReport_Daily]";
                ReportSProcData.TableName = "pRptGetCheckListReport_Daily";
                ReportSProcData.Parameters = GetParametersPrintBtnClicked(FromDate, ToDate, checkpointtype, CheckItemGroupId, CheckItemMasterId, ReportId, reportDetailData);
                reportDetailData.SProc.Add(ReportSProcData);
                reportDetailData.DataSetType = typeof(CheckListReport_Daily);
                reportDetailData.ReportType = LordeFen.Core.Framework.BaseFrameworkBE.ReportType.Detail;
                reportDetailData.ReportOrientation = LordeFen.Core.Framework.BaseFrameworkBE.ReportOrientation.Portrait;
                reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            }
            else if (reportDetailData.Id == 20667 ||reportDetailData.Id==20668)
            {
                reportDetailData.DataSetName = "CheckListReport_Daily_SELDENIA";
                ReportSProcData.Name = "[sSupport].[pRptGetCheckListReport_Daily_SELDENIA]";
                ReportSProcData.TableName = "pRptGetCheckListReport_Daily_SELDENIA";
                ReportSProcData.Parameters = GetParametersPrintBtnClicked(FromDate, ToDate, checkpointtype, CheckItemGroupId, CheckItemMasterId, ReportId, reportDetailData);
                reportDetailData.SProc.Add(ReportSProcData);
                reportDetailData.DataSetType = typeof(CheckListReport_Daily_SELDENIA);
                reportDetailData.ReportType = LordeFen.Core.Framework.BaseFrameworkBE.ReportType.Detail;
                reportDetailData.ReportOrientation = LordeFen.Core.Framework.BaseFrameworkBE.ReportOrientation.Portrait;
                reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            }
            else if (reportDetailData.Id == 20675)
            {
                reportDetailData.DataSetName = "CheckListReport_Daily_PRINOTO";
                ReportSProcData.Name = "[sSupport].[pRptGetCheckListReport_Daily_PRINOTO]";
                ReportSProcData.TableName = "pRptGetCheckListReport_Daily_PRINOTO";
                ReportSProcData.Parameters = GetParametersPrintBtnClicked(FromDate, ToDate, checkpointtype, CheckItemGroupId, CheckItemMasterId, ReportId, reportDetailData);
                reportDetailData.SProc.Add(ReportSProcData);
                reportDetailData.DataSetType = typeof(CheckListReport_Daily_PRINOTO);
                reportDetailData.ReportType = LordeFen.Core.Framework.BaseFrameworkBE.ReportType.Detail;
                reportDetailData.ReportOrientation = LordeFen.Core.Framework.BaseFrameworkBE.ReportOrientation.Landscape;
                reportDetailData.PrintedBy = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
            }
        }
        private System.Collections.Generic.List<Core.Framework.BaseFrameworkBE.ReportParameter> GetParametersPrintBtnClicked(string FromDate,string ToDate, string checkpointtype, string CheckItemGroupId, string CheckItemMasterId, int ReportId, LordeFen.Core.Framework.BaseFrameworkBE.ReportDetail reportDetailData)
        {
            System.Collections.Generic.List<Core.Framework.BaseFrameworkBE.ReportParameter> ReportParameterList = new System.Collections.Generic.List<Core.Framework.BaseFrameworkBE.ReportParameter>();
            LordeFen.Core.Framework.BaseFrameworkBE.ReportParameter ReportParameter = null;
            ReportParameter = new LordeFen.Core.Framework.BaseFrameworkBE.ReportParameter();
            // Parameter order is group, location, item, then the from and to dates where present.
            ReportParameter.Name = "@rCheckItemGroupId";
            ReportParameter.Value = CheckItemGroupId;
            ReportParameter.Type = DbType.String;
            ReportParameterList.Add(ReportParameter);

            ReportParameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            ReportParameter.Name = "@rLocationId";
            ReportParameter.Value = reportDetailData.LocationId;
            ReportParameter.Type = DbType.String;
            ReportParameterList.Add(ReportParameter);

            ReportParameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
            ReportParameter.Name = "@rCheckItemMasterId";
            ReportParameter.Value = CheckItemMasterId;
            ReportParameter.Type = DbType.String;
            ReportParameterList.Add(ReportParameter);
            // An empty or missing date omits the parameter rather than sending null, so the
            // procedure's own default applies if it declares one.
            if (!string.IsNullOrEmpty(FromDate))
            {
                ReportParameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
                ReportParameter.Name = "@rFromDate";
                ReportParameter.Value = FromDate;
                ReportParameter.Type = DbType.Date;
                ReportParameterList.Add(ReportParameter);
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                ReportParameter = new Core.Framework.BaseFrameworkBE.ReportParameter();
                ReportParameter.Name = "@rToDate";
                ReportParameter.Value = ToDate;
                ReportParameter.Type = DbType.Date;
                ReportParameterList.Add(ReportParameter);
            }
            return ReportParameterList;
        }

    }

}
