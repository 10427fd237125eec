/*
 * Razor page handlers for sending one custom message to chosen employees by SMS, email or both,
 * scoped to the signed-in user's organisation. OnGet fills two dropdowns from a two-table query.
 * The page then calls two JSON handlers: one loads the chosen custom template, the other lists
 * employees for a department. OnPostSendClicked turns the selected employee IDs and message into a
 * contact query. It passes the resulting DataSet to the email sender and then the SMS sender, and
 * returns their statuses as a JSON list. Every handler reads the organisation from
 * SecuritySession, and the send handler also needs the session key "Alert" to be "True".
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Component.Alert.AlertScheduler;
using LordeFen.Infrastructure.Component.AlertDA;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using static LordeFen.Infrastructure.Component.Alert.AlertScheduler.SendAlertRequest;

namespace LordeFen.Web.Pages.Pages.Components.Alert
{
    public class SMSToAllModel : MasterPageModel
    {
        public Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionStrings;
        private readonly IConfiguration configuration;
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> appSettings;

        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowCreate { get; set; }

        public bool AllowDelete { get; set; }

        [BindProperty]
        public bool IsSMS { get; set; }
        
        [BindProperty]
        public bool IsEmail { get; set; }

        [BindProperty]
        public string MessageBody { get; set; }
        
        [BindProperty]
        public string SubjectBody { get; set; }

        [BindProperty]
        public string Message { get; private set; } = "";

        [BindProperty]
        public string ErrorMessage { get; private set; } = "";

        [BindProperty]
        public string NoOfChar { get; set; }

        [BindProperty]
        public string NoOfMsg { get; set; }

        [BindProperty]
        public string MandatoryTextSpan { get; set; }

        [BindProperty]
        public int ddlDepartmentId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDepartmentList { get; set; }

        [BindProperty]
        public int ddlCustomEventId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlCustomEventList { get; set; }

        public SMSToAllModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> _appSettings) : base(httpContextAccessor, _strConnectionString)
        {
            // The title is looked up with the SMSToAll screen id before the options are stored, so
            // it uses the constructor argument rather than the field.
            ScreenName = SetScreenTitle(ComponentsScreenId.Alert.SMSToAll, _strConnectionString);
            strConnectionStrings = _strConnectionString;
            this.configuration = configuration;
            appSettings = _appSettings;            
            GetPermission();
        }

        /// <summary>
        /// Each read builds a new clConn from the stored connection options; LoadDropDown reads it
        /// three times and so creates three instances.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionStrings); }
        }


        /// <summary>
        /// Like the other helper properties below, this builds a fresh object on every access, so
        /// nothing is shared between calls or requests.
        /// </summary>
        public LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification SMSHelperObject
        {
            get { return new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification( strConnectionStrings, configuration, appSettings); }
        }

        public LordeFen.Infrastructure.Component.Alert.AlertScheduler.SendAlertRequest EmailHelperObject
        {
            get { return new LordeFen.Infrastructure.Component.Alert.AlertScheduler.SendAlertRequest(strConnectionStrings, appSettings); }
        }

        public LordeFen.Infrastructure.Component.AlertDA.CustomTemplateMasterDB _CustomTemplateMasterDB
        {
            get { return new CustomTemplateMasterDB(strConnectionStrings); }
        }

        public LordeFen.Infrastructure.Component.AlertDA.AlertDB _alertDB
        {
            get { return new AlertDB(strConnectionStrings); }
        }

        private void GetPermission()
        {
        }

        public async Task OnGet()
        {
            // Both counters start as the text "0" because they are bound as strings, not numbers.
            this.NoOfChar = "0";
            this.NoOfMsg = "0";

            await LoadDropDown();

        }

        public async Task LoadDropDown()
        {
            // The query text is two fragments joined and run as plain command text; the batch must
            // return two result sets, each with "Value" and "Text" columns.
            string strSP1 = mr.aupn.s;

            strSP1 += mr.aqox.s;

            // @rIsObsolete is passed as false and @rOrgId as the session organisation, so both
            // lists are limited to that organisation.
            DataSet dsDept = await clConnObj.getDataSetAsync(strSP1, CommandType.Text,
              new Microsoft.Data.SqlClient.SqlParameter[] {
                 clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,1,Boolean.FalseString),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,4,SecuritySession.UserProfile.OrgId.ToString())});

            List<SelectListItem> items = new List<SelectListItem>();
            // The first result table feeds the custom event dropdown; swapping the order of the
            // result sets would swap the two lists.
            for (int i = 0; i < dsDept.Tables[0].Rows.Count; i++)
            {
                items.Add(new SelectListItem { Value = dsDept.Tables[0].Rows[i]["Value"].ToString(), Text = dsDept.Tables[0].Rows[i]["Text"].ToString() });
            }
            ddlCustomEventList = items;

            List<SelectListItem> items1 = new List<SelectListItem>();
            // The second result table feeds the department dropdown, one SelectListItem per row.
            for (int i = 0; i < dsDept.Tables[1].Rows.Count; i++)
            {
                items1.Add(new SelectListItem { Value = dsDept.Tables[1].Rows[i]["Value"].ToString(), Text = dsDept.Tables[1].Rows[i]["Text"].ToString() });
            }
            ddlDepartmentList = items1;
        }

        public async Task<JsonResult> OnPostChangeddlCustomEvent([FromBody] object Obj)
        {
            // The body is parsed before the try block, so malformed JSON is not caught and logged
            // by the handler below.
            var jObject = JObject.Parse(Obj.ToString());

            try
            {
                var CustomTemplateMaster = new LordeFen.Core.Components.AlertBE.CustomTemplateMaster();

                // CustomEventId must be an integer string; int.Parse throws on anything else,
                // which the catch turns into an empty JSON string.
                CustomTemplateMaster.Id = int.Parse(jObject["CustomEventId"].ToString());
                CustomTemplateMaster.OrgId = int.Parse(SecuritySession.UserProfile.OrgId.ToString());
                // IsSearch is false, so the template lookup is by Id within the organisation.
                CustomTemplateMaster.IsSearch = false;

                List<LordeFen.Core.Components.AlertBE.CustomTemplateMaster> ddlCustomEventList = await this._CustomTemplateMasterDB.GetCustomTemplateList(CustomTemplateMaster);

                // A null or empty list returns the JSON string "" rather than an empty array, and
                // the client must handle both shapes.
                if (ddlCustomEventList != null && ddlCustomEventList.Count > 0)
                {
                    return new JsonResult(ddlCustomEventList);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }


        public async Task<JsonResult> OnPostChangeddlDepartment([FromBody] object Obj)
        {
            var jObject = JObject.Parse(Obj.ToString());

            try
            {
                var EmployeeDetail = new EmployeeDetail();

                // A department id of 0 or less leaves DepartmentId at its default, while any
                // positive id is copied across.
                if (Convert.ToInt32(jObject["ddlDepartmentId"].ToString()) > 0) { EmployeeDetail.DepartmentId = Convert.ToInt32(jObject["ddlDepartmentId"].ToString()); }


                EmployeeDetail.OrgId = int.Parse(SecuritySession.UserProfile.OrgId.ToString());
                // Both organisation and location come from the session profile, so the employee
                // list is scoped to the user's location too.
                EmployeeDetail.LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString());

                List<EmployeeDetail> lstData = await this._alertDB.GetEmployeeDetailList(EmployeeDetail);

                if (lstData != null && lstData.Count > 0)
                {
                    return new JsonResult(lstData);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// The request fields are read before the try block, so a missing key or a non-numeric
        /// ddlDepartmentId throws instead of reaching the catch.
        /// </summary>
        public async Task<IActionResult> OnPostSendClicked([FromBody] object Obj)
        {
            var jObject = JObject.Parse(Obj.ToString());
            string SelectedEmployeeIDs = (jObject["SelectedEmployeeId"].ToString());

            int ddlDepartmentId = Convert.ToInt32(jObject["ddlDepartmentId"].ToString());

            string SMSCheckBox = (jObject["SMSCheckBox"].ToString());

            string EmailCheckBox = (jObject["EmailCheckBox"].ToString());

            string strMassageText = (jObject["MassageText"].ToString());

            string strSubjText = (jObject["SubjectText"].ToString());

            string strSP1 = "";
            DataSet ds = new DataSet();
            DataSet ds1 = new DataSet();
            List<StatusInfo> StatusInfoDataList = new List<StatusInfo>();
            StatusInfo StatusInfoData = new StatusInfo();
            StatusInfo StatusInfoDataEmail = new StatusInfo();
            StatusInfo StatusInfoData3 = new StatusInfo();
            try
            {
                // Sending needs the session value "Alert" to be exactly "True"; any other value,
                // or none, returns an empty JSON string.
                string ExportData = HttpContext.Session.GetString("Alert");
                if (ExportData == "True")
                {
                    if (!string.IsNullOrEmpty(SelectedEmployeeIDs))
                    {
                        // Every character except digits and commas is removed, e.g. "12, 15;x"
                        // becomes "12,15", and this list is spliced into the query before a
                        // closing parenthesis.
                        string strEmployeeIDs = Regex.Replace(SelectedEmployeeIDs, "[^0-9,]", "");
                        // A department id of 0 uses its own query fragments; any other id uses a
                        // third fragment, and the id itself is not added to the query text.
                        if (ddlDepartmentId == 0)
                        {
                            if (SMSCheckBox == "SMS" && EmailCheckBox == "Email")
                            {
                                // The message has newlines turned into "<br />" before quotes are
                                // doubled, e.g. "It's\nok" becomes "It''s<br />ok", so the text
                                // stays inside the N'...' literal. With both channels chosen, a
                                // row is kept if it has a mobile of 10 or more characters or a
                                // non-blank company email.
                                strSP1 = "Select MobileNumber AS MobileNo,N'" + strMassageText.Replace("\n", "<br />").Replace("'", "''").ToString() + "' AS MsgText,N'" + strSubjText.Replace("'", "''").ToString() + mr.aqxe.s + strEmployeeIDs + ") and (len(MobileNumber) >= 10 or ISNULL(CompanyEmail,'') <> '')";
                            }
                            else if (SMSCheckBox == "SMS")
                            {
                                // SMS only keeps rows whose mobile number has at least 10
                                // characters.
                                strSP1 = "Select MobileNumber AS MobileNo,N'" + strMassageText.Replace("\n", "<br />").Replace("'", "''").ToString() + "' AS MsgText,N'" + strSubjText.Replace("'", "''").ToString() + mr.aqxf.s + strEmployeeIDs + ") and len(MobileNumber) >= 10";
                            }
                            else if (EmailCheckBox == "Email")
                            {
                                // Email only keeps rows with a non-blank company email.
                                strSP1 = "Select MobileNumber AS MobileNo,N'" + strMassageText.Replace("\n", "<br />").Replace("'", "''").ToString() + "' AS MsgText,N'" + strSubjText.Replace("'", "''").ToString() + mr.aqxf.s + strEmployeeIDs + ") and ISNULL(CompanyEmail,'') <> ''";
                            }
                        }
                        else
                        {
                            if (SMSCheckBox == "SMS" && EmailCheckBox == "Email")
                            {
                                strSP1 = "Select MobileNumber AS MobileNo,N'" + strMassageText.Replace("\n", "<br />").Replace("'", "''").ToString() + "' AS MsgText,N'" + strSubjText.Replace("'", "''").ToString() + mr.aqxg.s + strEmployeeIDs + ") and (len(MobileNumber) >= 10 or ISNULL(CompanyEmail,'') <> '')";
                            }
                            else if (SMSCheckBox == "SMS")
                            {
                                strSP1 = "Select MobileNumber AS MobileNo,N'" + strMassageText.Replace("\n", "<br />").Replace("'", "''").ToString() + "' AS MsgText,N'" + strSubjText.Replace("'", "''").ToString() + mr.aqxg.s + strEmployeeIDs + ") and len(MobileNumber) >= 10";
                            }
                            else if (EmailCheckBox == "Email")
                            {
                                strSP1 = "Select MobileNumber AS MobileNo,N'" + strMassageText.Replace("\n", "<br />").Replace("'", "''").ToString() + "' AS MsgText,N'" + strSubjText.Replace("'", "''").ToString() + mr.aqxg.s + strEmployeeIDs + ") and ISNULL(CompanyEmail,'') <> ''";
                            }
                        }
                        // The query result replaces the empty ds; when no employees are selected,
                        // ds keeps no tables.
                        DataSet dsResult = await _alertDB.GetContactNoList(strSP1);
                        ds = dsResult;
                    }

                    // ds1 starts empty, so this merge only copies in the contact tables when the
                    // query returned some.
                    if (ds1 != null && ds1.Tables.Count > 0 || ds != null && ds.Tables.Count > 0)
                    {
                        ds1.Merge(ds);
                    }

                    if (ds1 != null && ds1.Tables.Count > 0)
                    {

                        // Email is sent before SMS, so the returned list holds the email status
                        // first; both senders get the same merged DataSet with template type
                        // "Custom" and id 29.
                        if (EmailCheckBox == "Email")
                        {
                           StatusInfo StatusInfoEmail = await EmailHelperObject.SendEmail(ds1, "Custom", 29); 

                            StatusInfoDataEmail = StatusInfoEmail;
                            StatusInfoDataList.Add(StatusInfoDataEmail);
                        }
                            

                        if (SMSCheckBox == "SMS")
                        {
                           // Only the SMS sender also receives the organisation and user id from
                           // the session.
                           StatusInfo StatusInfoSMS = await  SMSHelperObject.SendSMS(ds1, "Custom", 29, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                            
                            StatusInfoData = StatusInfoSMS;
                            StatusInfoDataList.Add(StatusInfoData);
                        }

                        if (SelectedEmployeeIDs == "")
                        {
                            StatusInfoData3.StatusId = -11;
                            StatusInfoData3.StatusText = "Atleast one record should be checked";
                            StatusInfoDataList.Add(StatusInfoData3);
                        }

                        // The client gets one StatusInfo per channel actually sent, in the order
                        // added.
                        return new JsonResult(StatusInfoDataList);

                    }
                    else
                    {
                        // Status -111 means no channel was chosen and -11 means no contact rows
                        // were available, e.g. no employee was checked.
                        if (SMSCheckBox != "SMS" && EmailCheckBox != "Email")
                        {
                            StatusInfoData3.StatusId = -111;
                            StatusInfoData3.StatusText = "Please Select SMS or Email";
                            StatusInfoDataList.Add(StatusInfoData3);
                            return new JsonResult(StatusInfoDataList);
                        }
                        else 
                        {

                            StatusInfoData3.StatusId = -11;
                            StatusInfoData3.StatusText = "Atleast one record should be checked";
                            StatusInfoDataList.Add(StatusInfoData3);
                            return new JsonResult(StatusInfoDataList);

                        } 
                    }

                }
                else
                {
                    return new JsonResult("");
                }

            }
            catch (Exception ex)
            {
                // Any failure after the request fields are read is logged and answered with the
                // same empty JSON string as a denied request.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }

    }
}
