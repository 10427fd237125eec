/*
 * Exposes authenticated JSON endpoints for one organization's criteria groups: a cached dropdown
 * list, a paged employee search, adding entries to a freeze list, and sending a templated email or
 * SMS to selected employees. Every action reads its own input, mostly by deserializing the raw
 * request body, calls a data or alert helper that is built fresh from the organization's
 * connection string, and serializes the result to JSON before passing it through
 * Common.EncryptAPIData_unicode. Errors are logged with Serilog and turned into a generic failure
 * reply (or null for the search) instead of being rethrown.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.ClinicalInformation;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using LordeFen.Portal.Portal.Entity;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Requires a JWT bearer token, and routes each action by its method name, so a call looks like
    /// api/v1.0/CriteriaGroupSearch/SendMail.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 5, 4)]
    public class CriteriaGroupSearchController : ControllerBase
    {
        /// <summary>
        /// Passed as the form type when an email log entry is written for each custom email.
        /// </summary>
        private const int EmailLogFormType = 9;
        /// <summary>
        /// Passed as the form type to both SMS send calls.
        /// </summary>
        private const int SmsFormType = 29;

        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IConfiguration _Configuration;
        private readonly IOptions<LordeFen.Core.AppSettings> appSettingsProperties;
        private readonly ICache Cache;
        private readonly IOptions<LordeFen.Core.AppSettings> options;
        /// <summary>
        /// Two IOptions&lt;AppSettings&gt; parameters are injected and kept in separate fields; the
        /// email sender built per message uses appSettingsProperties, while _sendAlertRecipient
        /// uses options.
        /// </summary>
        public CriteriaGroupSearchController(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IOptions<LordeFen.Core.AppSettings> _appSettingsProperties, IOptions<LordeFen.Core.AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration Configuration, ICache cache)
        {
            this._Configuration = Configuration;
            // Chooses the database for the whole request: the signed-in user's OrgId wins, and the
            // OrgId header is used only when there is no session profile; int.Parse throws if that
            // header is absent or not numeric, so the controller cannot be constructed.
            this.strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), this._Configuration);
            this.appSettingsProperties = _appSettingsProperties;
            this.Cache = cache;
            this.options = options;
        }

        /// <summary>
        /// Each of these properties builds a new helper on every access, so repeated uses within
        /// one action get separate instances over the same connection string.
        /// </summary>
        public CriteriaGroupSearchDB criteriaGroupSearchService => new CriteriaGroupSearchDB(strConnectionString);
        public CriteriaGroupDB criteriaGroupDB => new CriteriaGroupDB(strConnectionString, appSettingsProperties);
        public LordeFen.Web.Pages.Pages.Common.CommonFunction _CommonFunction => new CommonFunction(strConnectionString, _Configuration);
        public AlertNotification SMSHelperObject => new AlertNotification(strConnectionString, _Configuration, appSettingsProperties);
        public SendAlertRecipient _sendAlertRecipient => new SendAlertRecipient(strConnectionString, options);

        [HttpPost]
        public async Task<CommonDataOut> CriteriaGroupDropDown()
        {
            try
            {
                // The cache key holds the organization id, so each organization gets its own
                // cached dropdown list; the database is queried only when the factory delegate
                // runs.
                var FacilityDropDownNg = await Cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_CriteriaGroupDropDownNg", async () =>
                {
                    return await criteriaGroupSearchService.CriteriaGroupDropDown();

                });
                var List = FacilityDropDownNg;
                return new CommonDataOut()
                {
                    Data = List.Count > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List)) : null,
                    StatusCode = List.Count > 0 ? 1 : 0,
                    StatusMessage = List.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        /// <summary>
        /// Serves both a grid request, when AjaxPostModel is present, and a plain filtered search,
        /// when it is not; on any exception it logs and returns null.
        /// </summary>
        public async Task<object> SearchList()
        {
            try
            {
                CriteriaGroup CriteriaGroupObject;
                using (StreamReader sr = new StreamReader(Request.Body))//Get the body value here
                {
                    string json = await sr.ReadToEndAsync();
                    CriteriaGroupObject = JsonConvert.DeserializeObject<CriteriaGroup>(json);
                }
                if (CriteriaGroupObject.AjaxPostModel != null)
                {
                    // Only the first sort entry is used; if order is empty the indexing throws,
                    // and the caller receives null.
                    string Direction = CriteriaGroupObject.AjaxPostModel.order[0].dir;
                    string ColumnName = CriteriaGroupObject.AjaxPostModel.columns[CriteriaGroupObject.AjaxPostModel.order[0].column].name;
                    // The sort column is copied only when both the direction and the column name
                    // are present; otherwise SortColumnName keeps whatever value the body
                    // supplied.
                    if (Direction != null && ColumnName != null)
                    {
                        CriteriaGroupObject.SortColumnName = Convert.ToString(ColumnName);
                    }

                    // Only the exact text "asc" sets ascending; "desc" or any other value leaves
                    // IsAscendingOrder at its deserialized value.
                    if (Direction == "asc")
                    {
                        CriteriaGroupObject.IsAscendingOrder = true;
                    }

                    CriteriaGroupObject.PageSize = Convert.ToInt32(CriteriaGroupObject.AjaxPostModel.length);

                    // Turns the row offset into a 1-based page number: start 0 gives page 1, and
                    // start 20 with length 10 gives 20/10+1 = 3.
                    if (CriteriaGroupObject.AjaxPostModel.start == 0)
                    {
                        CriteriaGroupObject.PageNumber = 1;
                    }
                    else
                    {
                        CriteriaGroupObject.PageNumber = Convert.ToInt32((CriteriaGroupObject.AjaxPostModel.start / CriteriaGroupObject.AjaxPostModel.length) + 1);
                    }
                    CriteriaGroupObject.GlobalSearch = CriteriaGroupObject.AjaxPostModel.search.value;

                }
                else
                {
                    CriteriaGroupObject.GlobalSearch = CriteriaGroupObject.GlobalSearch;
                }
                var List = await criteriaGroupDB.BindCriteriaGroupEmployeeData(CriteriaGroupObject);
                // The total count is taken from the first row's RecordCount, so every row is
                // expected to carry the total; a null or empty list gives 0.
                long recordCount = List != null && List.FirstOrDefault() != null ? List.FirstOrDefault().RecordCount : 0;

                if (CriteriaGroupObject.AjaxPostModel != null)
                {
                    // The grid reply echoes draw so the client can match it to its request, and
                    // reports the same count as both total and filtered, using DataTables
                    // server-side field names.
                    return new
                    {
                        draw = CriteriaGroupObject.AjaxPostModel.draw,
                        recordsTotal = recordCount,
                        recordsFiltered = recordCount,
                        data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List))
                    };
                }
                else
                {
                    // Without grid paging, only the encrypted data is returned, with no counts.
                    return new
                    {
                        data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(List))
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }
        [HttpPost]

        public async Task<CommonDataOut> AddToFreezeList()
        {
            try
            {
                CriteriaGroup CriteriaGroupObject;
                int freezeResult = 0;
                using (StreamReader sr = new StreamReader(Request.Body))//Get the body value here
                {
                    string json = await sr.ReadToEndAsync();
                    CriteriaGroupObject = JsonConvert.DeserializeObject<CriteriaGroup>(json);
                }
                // A positive result is reported as success; zero or a negative value yields
                // StatusCode 0 with the same serialized result in Data.
                int result = await criteriaGroupSearchService.AddToFreezeList(CriteriaGroupObject);
                freezeResult = result;
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(freezeResult)),
                    StatusCode = freezeResult > 0 ? 1 : 0,
                    StatusMessage = freezeResult > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> SendMail()
        {
            // This instance only carries the provider ids chosen below, and is separate from the
            // request body held in criteria.
            CriteriaGroup CriteriaGroupObject = new CriteriaGroup();
            CriteriaGroup criteria;
            Common _Commonobj = new Common(this.strConnectionString, null);
            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    criteria = JsonConvert.DeserializeObject<CriteriaGroup>(body);
                };

                // Maps the configured email provider to the id pair used to look up mail settings:
                // "smtp" gives 1, "mailjet" gives 2, "mailkit smtp" gives 4, "microsoft graph api"
                // gives 5, and any other text gives 3. The match is exact and case-sensitive.
                if (ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() != null)
                {
                    if (ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() == "smtp")
                    {
                        CriteriaGroupObject.Id = 1;
                        CriteriaGroupObject.MainTypeId = 1;
                    }
                    else if (ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() == "mailjet")
                    {
                        CriteriaGroupObject.MainTypeId = 2;
                        CriteriaGroupObject.Id = 2;
                    }
                    else if (ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() == "mailkit smtp")
                    {
                        CriteriaGroupObject.MainTypeId = 4;
                        CriteriaGroupObject.Id = 4;

                    }
                    else if (ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider").ToString() == "microsoft graph api")
                    {
                        CriteriaGroupObject.MainTypeId = 5;
                        CriteriaGroupObject.Id = 5;

                    }
                    else
                    {
                        CriteriaGroupObject.MainTypeId = 3;
                        CriteriaGroupObject.Id = 3;

                    }

                }
                else
                {
                    CriteriaGroupObject.Id = 1;
                    CriteriaGroupObject.MainTypeId = 1;
                }


                // These collect comma-terminated lists for the reply: sent entries hold employee
                // ids and unsent entries hold employee codes; for example codes A1 and B2 without
                // an email give "A1,B2,".
                string sentEmployeeId = "";
                string notsentEmployeeId = "";
                                    // When ismail is true the email branch always returns, so the
                                    // SMS loop below only runs for requests that are not marked as
                                    // mail.
                                    if (criteria.ismail == true)
                {
                    int Id = CriteriaGroupObject.Id;
                    int MainTypeId = CriteriaGroupObject.MainTypeId;
                    int OrgId = SecuritySession.UserProfile.OrgId;
                    long UserId = SecuritySession.UserProfile.UserId;
                    // Loads the organization's mail settings for the chosen provider; if
                    // Common.CheckDsIsNull rejects the result, no email is sent, the sent list
                    // stays empty, and the reply for a non-empty selection is "Please try
                    // again!!!".
                    DataSet ds = await _Commonobj.GetMailConfiguration(SecuritySession.UserProfile.OrgId.ToString(), MainTypeId, Id);
                    if (Common.CheckDsIsNull(ds))
                    {
                        // Settings come from the first row only; a non-numeric SMTPPort or an
                        // EnableSSL value that is not boolean text throws, and the request falls
                        // through to the generic failure reply.
                        int SMTPPort = int.Parse(ds.Tables[0].Rows[0]["SMTPPort"].ToString());
                        string FromMail = ds.Tables[0].Rows[0]["FromMail"].ToString();
                        string SendPassword = ds.Tables[0].Rows[0]["SendPassword"].ToString();
                        string SendUserName = ds.Tables[0].Rows[0]["SendUserName"].ToString();
                        string SMTPServer = ds.Tables[0].Rows[0]["SMTPServer"].ToString();
                        string APIKey = ds.Tables[0].Rows[0]["APIKey"].ToString();
                        string SecretKey = ds.Tables[0].Rows[0]["SecretKey"].ToString();
                        bool IsEnable = Convert.ToBoolean(ds.Tables[0].Rows[0]["EnableSSL"].ToString());
                        foreach (CriteriaGroup.smsDetaile sms in criteria.smsdetails)
                        {
                            string CompanyEmail = "";
                            string Code = "";
                            string Name = "";
                            string Message = "";

                            long EmployeeId = sms.EmployeeId;
                            if (!string.IsNullOrEmpty(sms.Email))
                            {
                                CompanyEmail = sms.Email;
                            }
                            if (!string.IsNullOrEmpty(sms.Code))
                            {
                                Code = sms.Code;
                            }
                            if (!string.IsNullOrEmpty(sms.Name))
                            {
                                Name = sms.Name;
                            }

                            // Fills the template placeholders per employee; [LastDate] is the due
                            // date minus 20 days, so a due date on the 30th of a month prints a
                            // last date on the 10th of the same month, both as dd/MM/yyyy.
                            Message = criteria.Message;
                            Message = Message.Replace("[Code]", Code);
                            Message = Message.Replace("[Name]", Name);
                            Message = Message.Replace("[DueDate]", sms.DueDate.ToString("dd/MM/yyyy"));
                            Message = Message.Replace("[LastDate]", (Convert.ToDateTime(sms.DueDate).AddDays(-20)).ToString("dd/MM/yyyy"));

                            string Subject = criteria.Subject;
                            // Employees with no email are only recorded as not sent; every other
                            // employee gets a send and a log entry.
                            if (CompanyEmail != string.Empty)
                            {
                                var NotificationServiceClient = new SendAlertRecipient(strConnectionString, appSettingsProperties);
                                // The send and the log write are started without being awaited, so
                                // the employee counts as sent when the work is queued, not when it
                                // is delivered, and their exceptions never reach the catch below.
                                // Message and CompanyEmail are declared inside the loop body, so
                                // each task captures that employee's own values.
                                _ = Task.Factory.StartNew(() => NotificationServiceClient.SendExternalEmail(CriteriaGroupObject.Id, CompanyEmail, FromMail, criteria.Subject, Message, "", "", "", APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, true, IsEnable, SendUserName));
                                _ = Task.Factory.StartNew(() => _sendAlertRecipient.CreateEmailLogs(
                                    CompanyEmail, Message, Subject, "Custom", EmailLogFormType,
                                OrgId, UserId, 0, 0));
                                sentEmployeeId = sentEmployeeId + (EmployeeId + ",");
                            }
                            else
                            {
                                notsentEmployeeId = notsentEmployeeId + (sms.Code + ",");
                            }
                        }
                    }

                    string Msg = "";
                    // Reply precedence: an empty selection comes first, then any employee without
                    // an email, and only then success or retry; StatusCode is 1 in all three
                    // cases, and the text goes in both Data and StatusMessage.
                    if (criteria.smsdetails.Count == 0)
                    {
                        Msg = "Please Select Employee Checkbox";
                    }
                    else if (!string.IsNullOrEmpty(notsentEmployeeId))
                    {
                        Msg = "EmailId not exists for following employee  " + notsentEmployeeId + "";
                    }
                    else
                    {
                        Msg = !string.IsNullOrEmpty(sentEmployeeId) ? "Email Send Successfully" : "Please try again!!!";
                    }
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Msg)),
                        StatusCode = 1,
                        StatusMessage = Msg
                    };
                }





                // A null smsdetails list throws here and ends in the generic failure reply.
                foreach (CriteriaGroup.smsDetaile sms in criteria.smsdetails)
                {
                    long EmployeeId = sms.EmployeeId;
                    string MobileNo = sms.MobileNo;
                    string Code = sms.Code;
                    string Name = sms.Name;
                    string Message = criteria.Message;

                    // Only [Code] and [Name] are replaced for SMS; the date placeholders stay as
                    // written.
                    Message = Message.Replace("[Code]", Code);
                    Message = Message.Replace("[Name]", Name);
                    string Subject = criteria.Subject;

                    // Each employee gets its own one-row table with MobileNo, MsgText and Subject
                    // columns, wrapped in a DataSet, because both SMS senders take a DataSet.
                    DataTable dt = new DataTable();
                    dt.Columns.Add("MobileNo", typeof(string));
                    dt.Columns.Add("MsgText", typeof(string));
                    dt.Columns.Add("Subject", typeof(string));

                    dt.Rows.Add(MobileNo, Message, Subject);
                    DataSet dtt = new DataSet();
                    dtt.Tables.Add(dt);
                    StatusInfo status = new StatusInfo();
                    if (MobileNo != "")
                    {
                        // Alert.IsSMSInOtherLanguage selects which sender is used; its value must
                        // convert to a boolean or the request falls through to the generic failure
                        // reply.
                        if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Alert.IsSMSInOtherLanguage")))
                        {
                            status = await SMSHelperObject.SendSMSToOtherLanguage(dtt, "Custom", SmsFormType, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                        }
                        else
                        {
                            status = await SMSHelperObject.SendSMS(dtt, "Custom", SmsFormType, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                        }

                        // The employee is added to the sent list once the awaited send returns;
                        // the returned status is not consulted for this.
                        sentEmployeeId = sentEmployeeId + (EmployeeId + ",");
                    }
                    else
                    {
                        notsentEmployeeId = notsentEmployeeId + (Code + ",");
                    }
                }

                {
                    // Same reply rules as the email branch, with SMS wording.
                    string Msg = "";
                    if (criteria.smsdetails.Count == 0)
                    {
                        Msg = "Please Select Employee Checkbox";
                    }
                    else if (!string.IsNullOrEmpty(notsentEmployeeId))
                    {
                        Msg = "MobileNo not exists for following employee  " + notsentEmployeeId + "";
                    }
                    else
                    {
                        Msg = !string.IsNullOrEmpty(sentEmployeeId) ? "SMS Send Successfully" : "Please try again!!!";
                    }
                    return new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Msg)),
                        StatusCode = 1,
                        StatusMessage = Msg
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
