/*
 * Razor Page handlers for an ambulance asset check page: one deletes every asset record for an
 * ambulance, year and month through a stored procedure, and one builds a report request and
 * returns the rendered result. OnGetProcessRequest fills a ReportDetail through GetReportDetail.
 * It then picks a PDF or screen view mode from a user configuration value, passes the request to
 * commonFunction.GetReportDetail, writes an audit entry and returns the result as JSON.
 * GetReportDetail resolves the requested id through its report format group and attaches one
 * stored procedure and dataset type chosen by the resolved id. Organisation, location and user
 * values come from the session profile, not the request.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
using LordeFen.Report.Datasets.Support.Other;

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostDeleteAll([FromBody] object _str)
        {
            try
            {
                // A body that is not valid JSON throws here and ends in the catch block below.
                dynamic _data = JObject.Parse(_str.ToString());

                // The flag is sent as its string form, while the other body fields pass their raw
                // values. The organisation id is taken from the session rather than from the body.
                clConnObj.ExecuteNonQuerySQL("[sSupport].[pDeleteAllAmbulanceAssets]",
                                clConnObj.GetSqlParam("@rAmbulanceId", SqlDbType.Int, _data.AmbulanceId.Value),
                                clConnObj.GetSqlParam("@rYear", SqlDbType.Int, _data.Year.Value),
                                clConnObj.GetSqlParam("@rMonth", SqlDbType.Int, _data.Month.Value),
                                clConnObj.GetSqlParam("@rflag", SqlDbType.Int, _data.flag.Value.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));


                // The audit entry is written only after the delete returns without throwing. If
                // the audit call itself throws, the handler still answers 500 even though the
                // delete has already run.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9097, "Delete All Ambulance Asset", 0, "Delete All Ambulance Asset", 3, 2023, false, false, null);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Failure answers with an empty JSON string and a server error status, so the
                // caller can tell it apart from success.
                return new JsonResult("") { StatusCode = StatusCodes.Status500InternalServerError };
            }
            // Success answers with the same empty string as failure, with the default 200 status.
            return new JsonResult("");
        }


        public async Task<JsonResult> OnGetProcessRequest(int AmbulanceId, int YearId, int MonthId, string AmbulanceCode, string YearCode, string MonthCode, int ReportId, string? FromDate = null, string? ToDate =null, bool IsConfig = false)
        {
            ReportDetail ReportDetailData = new ReportDetail();
            // The request is filled before the view mode is set, and its Id may be replaced by a
            // resolved report id.
            await GetReportDetail(ReportDetailData, AmbulanceId, YearId, MonthId, AmbulanceCode, YearCode, MonthCode, ReportId, FromDate, ToDate, IsConfig);



            // If the setting is not a recognisable boolean string, the conversion throws and the
            // request fails.
            bool IsPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (IsPDF)
            {
                ReportDetailData.ViewMode = "PDF";
            }
            else
            {
                ReportDetailData.ViewMode = "Screen";
            }

            string Result = await commonFunction.GetReportDetail(ReportDetailData, ReportId);

            // The audit label depends on the requested ReportId, not on the id resolved inside
            // GetReportDetail.
            if (ReportId == 1175)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9097, "View Report", 0, "View Report", 3, 2023, false, false, null);
            }
            else
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 9097, "View Template", 0, "View Template", 3, 2023, false, false, null);
            }

            return new JsonResult(Result);
        }


        public async Task GetReportDetail(ReportDetail reportDetailData, int AmbulanceId, int YearId, int MonthId, string AmbulanceCode, string YearCode, string MonthCode, int ReportId, string FromDate, string ToDate, bool IsConfig)
        {
            reportDetailData.Id = ReportId;
            string MasterSearchFileName = "Common.GetReportFormatGroupId";
            var ds = await clConnObj.getDataSetAsync(MasterSearchFileName, CommandType.Text, clConnObj.GetSqlParam("@rReportId", SqlDbType.Int, 4, ReportId.ToString()));
            // The first row is read without a check, so an empty result or a non-numeric value
            // throws here.
            short ReportFormatGroupId = short.Parse(ds.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
            ReportFormatGroupMaster reportFormatGroupMaster = new ReportFormatGroupMaster();
            reportFormatGroupMaster.LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString());
            reportFormatGroupMaster.StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString());
            // With a group id of 0, the requested id itself is used as the group id. For example,
            // 20648 fits in a short, but an id above 32767 would overflow Convert.ToInt16.
            reportFormatGroupMaster.ReportFormatGroupId = ReportFormatGroupId > 0 ? ReportFormatGroupId : Convert.ToInt16(ReportId);
            // A positive group id is turned into a concrete report id for the user's location and
            // store location. Otherwise the requested id is kept.
            reportDetailData.Id = ReportFormatGroupId > 0 ? await commonFunction.GetReportId(reportFormatGroupMaster) : Convert.ToInt16(ReportId);
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            reportDetailData.ReportType = ReportType.Application;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            
            ReportSProc reportSProc = new ReportSProc();
            // The two checks test different ids, so at most one branch adds the single
            // reportSProc. Any other id leaves SProc empty and DataSetName and DataSetType unset.
            if (reportDetailData.Id == 1175 || reportDetailData.Id == 20648 || reportDetailData.Id == 1176)
            {
                reportDetailData.DataSetName = "AmbulanceAssetCheck";
                reportSProc.Name = "[sSupport].[pAmbulanceAssetCheckGet]";
                reportSProc.TableName = "pAmbulanceAssetCheckGet";
                reportSProc.Parameters = GetParameters(AmbulanceId, YearId, MonthId, AmbulanceCode, YearCode, MonthCode, FromDate, ToDate, IsConfig);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(AmbulanceAssetCheck);

            }

            // This branch builds the same parameters as the branch above but uses the _New
            // procedure, table name and dataset type.
            if (reportDetailData.Id == 20660)
            {
                reportDetailData.DataSetName = "AmbulanceAssetCheck_New";
                reportSProc.Name = "[sSupport].[pAmbulanceAssetCheckGet_New]";
                reportSProc.TableName = "pAmbulanceAssetCheckGet_New";
                reportSProc.Parameters = GetParameters(AmbulanceId, YearId, MonthId, AmbulanceCode, YearCode, MonthCode, FromDate, ToDate, IsConfig);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(AmbulanceAssetCheck_New);

            }
        }
    }
}
