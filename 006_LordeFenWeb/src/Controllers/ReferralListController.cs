/*
 * Serves the referral-list report over a versioned API that needs a bearer token: one action
 * returns the clinic drop-down list and another renders the report. The connection string is
 * picked from the session user's organisation, or the OrgId header, and the clConn and
 * CommonFunction helpers are rebuilt from it on every use. The report path reads its criteria from
 * a JSON body and has GetReportDetail and GetParameters describe the stored procedure call with
 * two HTML header blocks. It then chooses PDF or screen view from a user setting and passes the
 * result to CommonFunction for rendering.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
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
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;


namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ReferralListController : ControllerBase
    {
        /// <summary>
        /// Chosen once per controller instance from the caller's organisation, so both helper
        /// properties below build on the same connection settings for the whole request.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> strConnectionString;
        public readonly IConfiguration _Configuration;
        public ReferralListController(Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration Configuration)
        {
            _Configuration = Configuration;
            // The organisation id comes from the session profile when there is one; otherwise the
            // OrgId request header is parsed, and a request with neither, or with a non-numeric
            // header, makes int.Parse throw before any action runs.
            strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }

        /// <summary>
        /// Every read builds a new clConn; GetClinicDropDowns reads it four times, once for the
        /// query call and once for each of its three parameters.
        /// </summary>
        public Core.Common.clConn clOnnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }

        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, _Configuration);
            }
        }

        /// <summary>
        /// Loads clinic rows through GetClinicDropDowns and returns them as encrypted JSON. If that
        /// helper fails it returns null, obj.Count then throws, and the catch turns the call into
        /// the "Please try again" response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetClinicDropDown()
        {
            try
            {
                List<DDlRoundDropDownList> obj = await GetClinicDropDowns();
                // With three clinics, Data is the encrypted JSON array, StatusCode 1 and
                // "Success"; with none, Data is null, StatusCode 0 and "No record found!!!".
                return new CommonDataOut { Data = obj.Count > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(obj)) : null, StatusCode = obj.Count > 0 ? 1 : 0, StatusMessage = obj.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Renders the referral-list report for one set of criteria: the values bound from the
        /// query string are replaced by those in the JSON body, GetReportDetail describes the
        /// request, and CommonFunction returns the formatted result as a string.
        /// </summary>
        [HttpGet]
        public async Task<CommonDataOut> GetReportData([FromQuery]int ClinicDropDown, string FromDate, string ToDate, int TypeDropDown)
        {
            try
            {
				
				string body;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
					body = await sr.ReadToEndAsync();
					string requestData = body;
					// The body must be a JSON object of string values holding all four keys; a
					// missing key makes the indexer throw, which ends in the catch below.
					var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestData);

					 // Convert.ToInt32 gives 0 for a null value and throws on text that is not a
					 // whole number; 0 later means no clinic or type filter.
					 ClinicDropDown = Convert.ToInt32(data["ClinicDropDown"]);
					 FromDate = data["FromDate"];
                     ToDate = data["ToDate"];
                     TypeDropDown = Convert.ToInt32(data["TypeDropDown"]);
                }

                Core.Framework.BaseFrameworkBE.ReportDetail objInvoceData = new Core.Framework.BaseFrameworkBE.ReportDetail();
                GetReportDetail(objInvoceData, ClinicDropDown, FromDate, ToDate, TypeDropDown);

                // The user setting decides the view: "True" selects PDF and "False" selects
                // Screen, while a value Convert.ToBoolean cannot read throws and the request ends
                // with "Please try again".
                bool isScreen = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (isScreen)
                {
                    objInvoceData.ViewMode = "PDF";
                }
                else
                {
                    objInvoceData.ViewMode = "Screen";
                }
                var objFormatData = await commonFunction.GetReportDetail(objInvoceData, objInvoceData.Id);
                var encrypted_data = objFormatData;

                // The result text is tested against "null" and "0": for "0", Data still carries
                // the JSON string "\"0\"" while StatusCode is 0; for "null", Data is null and
                // StatusCode is 1. Unlike GetClinicDropDown, this Data is serialised but not
                // passed to EncryptAPIData_unicode.
                return new CommonDataOut
                {
                    Data = encrypted_data != "null" ? JsonConvert.SerializeObject(encrypted_data) : null,
                    StatusCode = encrypted_data != "0" ? 1 : 0,
                    StatusMessage = encrypted_data != "0" ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Runs the query text with three parameters: the not-obsolete flag as "False", plus the
        /// session user's OrgId and LocationId as decimal strings. Each row maps to
        /// DDlRoundDropDownList. On any error it logs and returns null rather than an empty list,
        /// which GetClinicDropDown meets through its catch.
        /// </summary>
        private async Task<List<DDlRoundDropDownList>> GetClinicDropDowns()
        {
            try
            {
                string query = mr.avcp.s;

                var result = await clOnnObj.ExecuteSQLAsync<DDlRoundDropDownList>(query, CommandType.Text, clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString())
                    , clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                         , clOnnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.LocationId.ToString()));
                return result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Describes the report for CommonFunction: id 1171, which GetReportData passes back as the
        /// report id, and one stored procedure whose result table is named pRptReferralList. It
        /// also sets the ReferralList dataset type and name, portrait layout, and the printing user
        /// and store location from the session. ReportType is PDF here; the PDF or screen choice
        /// travels separately in ViewMode, which the caller sets afterwards.
        /// </summary>
        private void GetReportDetail(Core.Framework.BaseFrameworkBE.ReportDetail reportDetailData, int ClinicDropDown, string FromDate, string ToDate, int TypeDropDown)
        {
            reportDetailData.Id = 1171;
            reportDetailData.SProc = new List<Core.Framework.BaseFrameworkBE.ReportSProc>();
            Core.Framework.BaseFrameworkBE.ReportSProc objSProc = new Core.Framework.BaseFrameworkBE.ReportSProc();
            reportDetailData.DataSetName = typeof(Report.Datasets.ClinicalInformation.Examination.ReferralList).Name;
            objSProc.Name = "[sExamination].[pRptReferralList]";
            objSProc.TableName = "pRptReferralList";
            objSProc.Parameters = GetParameters(ClinicDropDown, FromDate, ToDate, TypeDropDown);
            reportDetailData.SProc.Add(objSProc);
            reportDetailData.DataSetType = typeof(Report.Datasets.ClinicalInformation.Examination.ReferralList);
            reportDetailData.ReportType = Core.Framework.BaseFrameworkBE.ReportType.PDF;
            reportDetailData.ReportOrientation = Core.Framework.BaseFrameworkBE.ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SessionHelper.SecuritySession.UserProfile.UserId;
            reportDetailData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
        }
        /// <summary>
        /// Builds the procedure parameters in a fixed order: clinic, organisation, location, the
        /// two optional dates, type, then the two HTML header blocks; organisation and location
        /// come only from the session profile.
        /// </summary>
        private List<Core.Framework.BaseFrameworkBE.ReportParameter> GetParameters(int ClinicDropDown, string FromDate, string ToDate, int TypeDropDown)
        {
            List<Core.Framework.BaseFrameworkBE.ReportParameter> _listReportParam = new List<Core.Framework.BaseFrameworkBE.ReportParameter>();
            Core.Framework.BaseFrameworkBE.ReportParameter reportParam = null;

            reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
            reportParam.Name = "@rClinicId";
            // A value of 0 or below is sent as 0, e.g. -4 becomes 0 and 7 stays 7, the same value
            // sent when no clinic is chosen.
            if (ClinicDropDown > 0)
            {
                reportParam.Value = ClinicDropDown;
            }
            else
            {
                reportParam.Value = 0;
            }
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

            // A null or empty date leaves the parameter out of the list altogether; a present one
            // is passed as the raw request text, typed DbType.Date.
            if (!string.IsNullOrEmpty(FromDate))
            {
                reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
                reportParam.Name = "@rFromDate";
                reportParam.Value = FromDate;
                reportParam.Type = DbType.Date;
                _listReportParam.Add(reportParam);
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
                reportParam.Name = "@rToDate";
                reportParam.Value = ToDate;
                reportParam.Type = DbType.Date;
                _listReportParam.Add(reportParam);
            }
            reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
            reportParam.Name = "@rMaintypeId";
            if (TypeDropDown > 0)
            {
                reportParam.Value = TypeDropDown;
            }
            else
            {
                reportParam.Value = 0;
            }
            reportParam.Type = DbType.Int32;
            _listReportParam.Add(reportParam);
            StringBuilder builder1;
            StringBuilder builder2;
            stringbuilder(ClinicDropDown, FromDate, ToDate, TypeDropDown, out builder1, out builder2);
            reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
            reportParam.Name = "@rBuilder1";
            reportParam.Value = (builder1 != null ? builder1.ToString() : "");
            reportParam.Type = DbType.String;
            _listReportParam.Add(reportParam);

            reportParam = new Core.Framework.BaseFrameworkBE.ReportParameter();
            reportParam.Name = "@rBuilder2";
            reportParam.Value = (builder2 != null ? builder2.ToString() : "");
            reportParam.Type = DbType.String;
            _listReportParam.Add(reportParam);

            return _listReportParam;

        }
        /// <summary>
        /// Lays out the present criteria as two HTML columns in the order from date, to date,
        /// clinic, type, placing the 1st and 3rd in builder1 and the 2nd and 4th in builder2. With
        /// only a to date and a type, the to date is count 1 and goes left, the type is count 2 and
        /// goes right. Dates are HTML-encoded as given; clinic and type print as numeric ids.
        /// </summary>
        private void stringbuilder(int ClinicDropDown, string FromDate, string ToDate, int TypeDropDown, out StringBuilder builder1, out StringBuilder builder2)
        {
            builder1 = new StringBuilder();
            builder2 = new StringBuilder();
            int iCount = 0;

            if (!string.IsNullOrEmpty(FromDate))
            {
                iCount++;
                if (iCount % 2 != 0)
                    builder1.Append("<b>From Date : </b>" + System.Net.WebUtility.HtmlEncode(FromDate) + "<br>");
                else
                    builder2.Append("<b>From Date : </b>" + System.Net.WebUtility.HtmlEncode(FromDate) + "<br>");
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                iCount++;
                if (iCount % 2 != 0)
                    builder1.Append("<b>To Date : </b>" + System.Net.WebUtility.HtmlEncode(ToDate) + "<br>");
                else
                    builder2.Append("<b>To Date : </b>" + System.Net.WebUtility.HtmlEncode(ToDate) + "<br>");
            }

            if (ClinicDropDown > 0)
            {
                iCount++;
                if (iCount % 2 != 0)
                    builder1.Append("<b>Clinic : </b>" + ClinicDropDown.ToString() + "<br>");
                else
                    builder2.Append("<b>Clinic : </b>" + ClinicDropDown.ToString() + "<br>");
            }
            if (TypeDropDown > 0)
            {
                iCount++;
                if (iCount % 2 != 0)
                    builder1.Append("<b>Type Of : </b>" + TypeDropDown.ToString() + "<br>");
                else
                    builder2.Append("<b>Type Of : </b>" + TypeDropDown.ToString() + "<br>");
            }
        }

    }

}
