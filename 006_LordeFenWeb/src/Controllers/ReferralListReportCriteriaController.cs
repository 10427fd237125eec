/*
 * Serves the referral-list report criteria screen: two actions supply the clinic and type
 * drop-down lists, and a third renders the report for criteria posted as a ReferralListEntities
 * JSON body. ProcessRequest takes those criteria, has GetReportDetail and GetParameters describe
 * the stored procedure call, and renders it twice through CommonFunction, once as PDF and once for
 * screen. stringbuilder turns the chosen criteria into two HTML header columns that travel as
 * procedure parameters. The connection string is picked per organisation in the constructor, and
 * responses that carry data hold it as encrypted JSON.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;


namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Each action is reached at api/v{version}/ReferralListReportCriteria/{action name} and needs
    /// a bearer token under the scheme named here.
    /// </summary>
    [ApiVersion("1.0")]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ReferralListReportCriteriaController : ControllerBase

    {

        private readonly Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> strConnectionString;
        public readonly IConfiguration _Configuration;
        public ReferralListReportCriteriaController(Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> _strConnectionString,
            Microsoft.Extensions.Options.IOptions<Core.AppSettings> _appSettingsProperties, IHttpContextAccessor context, IConfiguration configuration)
        {
            _Configuration = configuration;
            // The session OrgId is used first, else the OrgId header; with neither, or with a
            // non-numeric header, int.Parse throws while the controller is being built.
            strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);

        }


        /// <summary>
        /// A new clConn is built on every read; LoadClinicDropDown reads it four times, once for
        /// the call and once per parameter.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// New on every read, so the two renders in ProcessRequest each use their own
        /// CommonFunction instance.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, _Configuration);
            }
        }

        /// <summary>
        /// Renders the report for the posted criteria and returns both renderings together;
        /// failures reach the catch and produce StatusCode 0 with null Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetReferralListData()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            Dictionary<string, object> data = new Dictionary<string, object>();
            try
            {
                string body;
                ReferralListEntities referralListEntities;
                Core.Framework.BaseFrameworkBE.ReportDetail ReportDetailData = new Core.Framework.BaseFrameworkBE.ReportDetail();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    string requestData = body;
                    // The JSON must match ReferralListEntities; the fields read later are
                    // ClinicId, ClinicName, FromDate, ToDate, TypeId and TypeName.
                    referralListEntities = JsonConvert.DeserializeObject<ReferralListEntities>(requestData);
                }

                // ProcessRequest logs its own failures and rethrows them, so a failed render ends
                // in the catch below. An empty body deserialises to null and fails inside
                // ProcessRequest in the same way.
                var dataIn = await ProcessRequest(referralListEntities);
                data = dataIn;
                commonDataOutObj.Data = data.ToString();
                // The dictionary from ProcessRequest, with keys "PDFFormat" and "ScreenFormat", is
                // serialised as one JSON object and then encrypted, so the client decrypts once
                // and reads both formats; StatusCode is 1 whenever neither render threw.
                return new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = null,
                StatusCode = 0,
                StatusMessage = "Please Try Again"
            };

        }
        /// <summary>
        /// Returns the clinic list as encrypted JSON. LoadClinicDropDown logs its own errors and
        /// returns an empty list, so a database failure looks the same as having no clinics:
        /// StatusCode 0, "No record found!!!", and Data holding the encryption of "[]".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetClinincDropdownList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<SelectListItem> listItem = new List<SelectListItem>();
            try
            {
                Core.Framework.BaseFrameworkBE.ReportDetail ReportDetailData = new Core.Framework.BaseFrameworkBE.ReportDetail();
                listItem = await LoadClinicDropDown();
                if (listItem.Count > 0)
                {
                    commonDataOutObj.Data = JsonConvert.SerializeObject(listItem);
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.StatusMessage = "1";
                }
                else
                {
                    commonDataOutObj.StatusMessage = "No Record Found";
                    commonDataOutObj.StatusMessage = "0";
                }
                return new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(listItem)),
                    StatusCode = listItem.Count > 0 ? 1 : 0,
                    StatusMessage = listItem.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                commonDataOutObj.StatusMessage = "Error In Loading";
                commonDataOutObj.StatusMessage = "-1";
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Returns the fixed type list in the same encrypted form as the clinic list; with its
        /// three entries the count test gives StatusCode 1 and "Success".
        /// </summary>
        [HttpPost]
        public CommonDataOut GetTypeDropdownList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<SelectListItem> listItem = new List<SelectListItem>();
            try
            {
                Core.Framework.BaseFrameworkBE.ReportDetail ReportDetailData = new Core.Framework.BaseFrameworkBE.ReportDetail();
                listItem = LoadTypeOfDropDown();
                if (listItem.Count > 0)
                {
                    commonDataOutObj.Data = JsonConvert.SerializeObject(listItem);
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.StatusMessage = "1";
                }
                else
                {
                    commonDataOutObj.StatusMessage = "No Record Found";
                    commonDataOutObj.StatusMessage = "0";
                }
                return new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(listItem)),
                    StatusCode = listItem.Count > 0 ? 1 : 0,
                    StatusMessage = listItem.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                commonDataOutObj.StatusMessage = "Error In Loading";
                commonDataOutObj.StatusMessage = "-1";
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Runs the query text with the not-obsolete flag set to "False" and the session user's
        /// OrgId and LocationId, mapping each row straight onto SelectListItem. On error the list
        /// stays the empty one created here, never null.
        /// </summary>
        private async Task<List<SelectListItem>> LoadClinicDropDown()
        {
            List<SelectListItem> listItem = new List<SelectListItem>();
            try
            {
                string query = mr.autt.s;
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString())
                   , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                       , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.LocationId.ToString()));
                listItem = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return listItem;
        }

        private List<SelectListItem> LoadTypeOfDropDown()
        {
            List<SelectListItem> listItem = new List<SelectListItem>();
            try
            {
                SelectListItem type = new SelectListItem("-ALL-", "0");
                listItem.Add(type);
                type = new SelectListItem("Examination", "1");
                listItem.Add(type);
                type = new SelectListItem("OPD", "2");
                listItem.Add(type);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return listItem;
        }
        /// <summary>
        /// Two ReportDetail objects are built because each render needs its own ViewMode, so the
        /// same criteria are rendered twice per request. Work stops at the first failed render,
        /// which is logged and rethrown to the caller.
        /// </summary>
        private async Task<Dictionary<string, object>> ProcessRequest(ReferralListEntities referralListEntities)
        {
            Dictionary<string, object> Result = new Dictionary<string, object>();
            Core.Framework.BaseFrameworkBE.ReportDetail ReportDetailData = new Core.Framework.BaseFrameworkBE.ReportDetail();
            Core.Framework.BaseFrameworkBE.ReportDetail ReportDetailData2 = new Core.Framework.BaseFrameworkBE.ReportDetail();
            try
            {
                // Each call builds its own parameter list and stored procedure entry, so the two
                // ReportDetail objects share no lists.
                GetReportDetail(ReportDetailData, referralListEntities);
                GetReportDetail(ReportDetailData2, referralListEntities);

                // GetReportDetail does not set ViewMode, so it is set here after both objects are
                // filled; ReportType stays PDF on both.
                ReportDetailData.ViewMode = "PDF";
                ReportDetailData2.ViewMode = "Screen";


                // The renders run one after another, and the second starts only when the first has
                // finished. The id 1171 matches the one GetReportDetail writes into each object,
                // and the two keys are the names GetReferralListData hands to the client.
                Result["PDFFormat"] = await commonFunction.GetReportDetail(ReportDetailData, 1171);
                Result["ScreenFormat"] = await commonFunction.GetReportDetail(ReportDetailData2, 1171);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Result;
        }
        /// <summary>
        /// Builds the same description ReferralListController builds for this report, but from the
        /// entity: id 1171, and one stored procedure with result table pRptReferralList. It also
        /// sets the ReferralList dataset type and name, portrait layout, and the printing user and
        /// store location from the session profile.
        /// </summary>
        private void GetReportDetail(Core.Framework.BaseFrameworkBE.ReportDetail reportDetailData, ReferralListEntities referralListEntities)
        {
            reportDetailData.Id = 1171;
            reportDetailData.SProc = new List<Core.Framework.BaseFrameworkBE.ReportSProc>();
            Core.Framework.BaseFrameworkBE.ReportSProc objSProc = new Core.Framework.BaseFrameworkBE.ReportSProc();
            reportDetailData.DataSetName = typeof(Report.Datasets.ClinicalInformation.Examination.ReferralList).Name;

            objSProc.Name = "[sExamination].[pRptReferralList]";
            objSProc.TableName = "pRptReferralList";
            objSProc.Parameters = GetParameters(referralListEntities);
            reportDetailData.SProc.Add(objSProc);
            reportDetailData.DataSetType = typeof(Report.Datasets.ClinicalInformation.Examination.ReferralList);
            reportDetailData.ReportType = Core.Framework.BaseFrameworkBE.ReportType.PDF;
            reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SessionHelper.SecuritySession.UserProfile.UserId;
            reportDetailData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
        }
        /// <summary>
        /// Parameter order matches the other controller: clinic, organisation, location, optional
        /// dates, type, then the two header blocks. Clinic and type ids of 0 or less are sent as 0,
        /// e.g. -2 becomes 0 and 5 stays 5, and organisation and location come only from the
        /// session.
        /// </summary>
        private List<Core.Framework.BaseFrameworkBE.ReportParameter> GetParameters(ReferralListEntities referralListEntities)
        {
            List<Core.Framework.BaseFrameworkBE.ReportParameter> _listReportParam = new List<Core.Framework.BaseFrameworkBE.ReportParameter>();
            Core.Framework.BaseFrameworkBE.ReportParameter reportParam = null;
            reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
            reportParam.Name = "@rClinicId";
            reportParam.Value = referralListEntities.ClinicId > 0 ? referralListEntities.ClinicId : 0;
            reportParam.Type = DbType.Int32;
            _listReportParam.Add(reportParam);

            reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
            reportParam.Name = "@rOrgId";
            reportParam.Value = SessionHelper.SecuritySession.UserProfile.OrgId;
            reportParam.Type = DbType.Int32;
            _listReportParam.Add(reportParam);

            reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
            reportParam.Name = "@rLocationId";
            reportParam.Value = SessionHelper.SecuritySession.UserProfile.LocationId;
            reportParam.Type = DbType.Int32;
            _listReportParam.Add(reportParam);

            // Convert.ToString returns empty text for null, so a null date leaves the parameter
            // out; a present date is sent as the entity value typed DbType.DateTime rather than as
            // text.
            if (!string.IsNullOrEmpty(Convert.ToString(referralListEntities.FromDate)))
            {
                reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
                reportParam.Name = "@rFromDate";
                reportParam.Value = referralListEntities.FromDate;
                reportParam.Type = DbType.DateTime;
                _listReportParam.Add(reportParam);
            }
            if (!string.IsNullOrEmpty(Convert.ToString(referralListEntities.ToDate)))
            {
                reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
                reportParam.Name = "@rToDate";
                reportParam.Value = referralListEntities.ToDate;
                reportParam.Type = DbType.DateTime;
                _listReportParam.Add(reportParam);
            }
            reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
            reportParam.Name = "@rMaintypeId";
            reportParam.Value = referralListEntities.TypeId > 0 ? referralListEntities.TypeId : 0;
            reportParam.Type = DbType.Int32;
            _listReportParam.Add(reportParam);

            // stringbuilder sets both builders before it returns, so each header parameter holds
            // that column's HTML, or "" when the column received nothing.
            stringbuilder(referralListEntities, out StringBuilder builderLeft, out StringBuilder builderRight);
            reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
            reportParam.Name = "@rBuilder1";
            reportParam.Value = builderLeft != null ? builderLeft.ToString() : "";
            reportParam.Type = DbType.String;
            _listReportParam.Add(reportParam);

            reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
            reportParam.Name = "@rBuilder2";
            reportParam.Value = builderRight != null ? builderRight.ToString() : "";
            reportParam.Type = DbType.String;
            _listReportParam.Add(reportParam);
            return _listReportParam;
        }

        /// <summary>
        /// Splits the present criteria between two HTML columns in the order from date, to date,
        /// clinic, type. The 1st and 3rd go to builder1 and the 2nd and 4th to builder2, so with
        /// only a to date and a clinic the date goes left and the clinic right. Dates print with
        /// the pattern dd/MM/yyyy, where '/' becomes the current culture's date separator. Clinic
        /// and type print as their HTML-encoded names instead of ids.
        /// </summary>
        private void stringbuilder(ReferralListEntities referralListEntities, out StringBuilder _builder1, out StringBuilder _builder2)
        {
            int iCount = 0;
            StringBuilder builder1 = new StringBuilder();
            StringBuilder builder2 = new StringBuilder();


            if (!string.IsNullOrEmpty(referralListEntities.FromDate.ToString()))
            {
                iCount++;
                if (iCount % 2 != 0)
                    builder1.Append("<b>From Date : </b>" + Convert.ToDateTime(referralListEntities.FromDate).ToString("dd/MM/yyyy") + "<br>");
                else
                    builder2.Append("<b>From Date : </b>" + Convert.ToDateTime(referralListEntities.FromDate).ToString("dd/MM/yyyy") + "<br>");
            }
            if (!string.IsNullOrEmpty(referralListEntities.ToDate.ToString()))
            {
                iCount++;
                if (iCount % 2 != 0)
                    builder1.Append("<b>To Date : </b>" + Convert.ToDateTime(referralListEntities.ToDate).ToString("dd/MM/yyyy") + "<br>");
                else
                    builder2.Append("<b>To Date : </b>" + Convert.ToDateTime(referralListEntities.ToDate).ToString("dd/MM/yyyy") + "<br>");
            }
            // The name comes from the client alongside the id and is shown only when ClinicId is
            // above 0, so a name sent with id 0 does not appear.
            if (referralListEntities.ClinicId > 0)
            {
                iCount++;
                if (iCount % 2 != 0)
                    builder1.Append("<b>Clinic : </b>" + System.Net.WebUtility.HtmlEncode(referralListEntities.ClinicName) + "<br>");
                else
                    builder2.Append("<b>Clinic : </b>" + System.Net.WebUtility.HtmlEncode(referralListEntities.ClinicName) + "<br>");
            }
            if (referralListEntities.TypeId > 0)
            {
                iCount++;
                if (iCount % 2 != 0)
                    builder1.Append("<b>Type Of : </b>" + System.Net.WebUtility.HtmlEncode(referralListEntities.TypeName) + "<br>");
                else
                    builder2.Append("<b>Type Of : </b>" + System.Net.WebUtility.HtmlEncode(referralListEntities.TypeName) + "<br>");
            }
            // The outputs are set only at the end, so if Convert.ToDateTime throws on a date it
            // cannot read, the exception leaves without them and reaches ProcessRequest, which
            // logs and rethrows it.
            _builder1 = builder1;
            _builder2 = builder2;
        }
    }
}
