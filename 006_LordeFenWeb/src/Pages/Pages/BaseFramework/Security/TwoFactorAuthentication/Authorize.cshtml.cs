/*
 * Runs the one-time-code step both for signing in and for the forgot-password flow. OnGet reads an
 * optional encrypted payload holding type, resend flag, user id and org id, and stores the type
 * and user id in session. Depending on the type and the configured two-factor mode, it then checks
 * the failure count, generates and sends a code, shows the remaining lifetime of a live code, or
 * redirects to the authenticator setup page. OnPost reads type and user id back from session and
 * checks the entered code. On success it either issues a reset-password token or marks the session
 * as two-factor authenticated and redirects to a dashboard. OnPostResendOtp re-encrypts the
 * payload with the resend flag set, and SendEmail, SendSMS and GetEventTemplateData load alert
 * templates and send the forgot-password code.
 */
using Google.Authenticator;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Text;
using System.Security.Cryptography;
using System.Threading.Tasks;


using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Web.Pages.Pages.Common;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.TwoFactorAuthentication
{
	using Common = LordeFen.Core.Common;

	/// <summary>
	/// The bound properties below are both rendered by the page and posted back, but OnPost
	/// recovers type and user id from session, not from these fields.
	/// </summary>
	public class AuthorizeModel : PageModel
    {
        #region PageLoad
        /// <summary>
        /// Not readonly: OnGet may replace it with an org-specific connection, and every helper
        /// property below builds a new object from its current value on each access, so later
        /// queries in the same request use the replaced connection.
        /// </summary>
        IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Settings handed to the alert and notification clients; kept apart from Options, which
        /// only _sendAlertRecipient uses.
        /// </summary>
        private readonly IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// Supplies WebRootPath when GetBackGroundImage searches for a login background.
        /// </summary>
        public IWebHostEnvironment _environment;
        public IHttpContextAccessor _httpContextAccessor;

        [BindProperty]
        public string SetupCode { get; set; }

        /// <summary>
        /// The code typed by the user; OnPost trims it and accepts only exactly six digits.
        /// </summary>
        [BindProperty]
        public string InputCode { get; set; }

        /// <summary>
        /// Remaining code lifetime in seconds, held as text; OnGet starts it at "180" and
        /// overwrites it with the database value when one is live.
        /// </summary>
        [BindProperty]
        public string ExpirySecond { get; set; }

        [BindProperty]
        public string BarcodeImageUrl { get; set; }

        /// <summary>
        /// Org resolved by OnGet, from the payload when present and otherwise from
        /// appSettings:DefaultOrgId.
        /// </summary>
        [BindProperty]
        public int DefaultOrgId { get; set; }

        [BindProperty]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Tells the page whether to run the countdown; it is cleared on lockout, in
        /// authenticator-app mode and when contact details are missing.
        /// </summary>
        [BindProperty]
        public bool Enableexpiryseconds { get; set; }

        /// <summary>
        /// Starts true and is set to false when no mobile number, email address or template can be
        /// found to deliver a code.
        /// </summary>
        [BindProperty]
        public bool MobileEmailNotAvl { get; set; }

        /// <summary>
        /// Holds the payload user id in OnGet and the session user id in OnPost; the SMS and email
        /// branches of OnGet use a local of the same name taken from the signed-in profile instead.
        /// </summary>
        [BindProperty]
        public long UserId { get; set; }

        /// <summary>
        /// Either "ForgetPassword" or another value; any value other than "ForgetPassword" follows
        /// the sign-in path.
        /// </summary>
        [BindProperty]
        public string Type { get; set; }

		public IConfiguration Configuration { get; }

		public IOptions<AppSettings> Options { get; }

		public int OrgId { get; set; }
		/// <summary>
		/// A new clConn is created on every access, so a connection swap done earlier in OnGet is
		/// picked up by all later calls.
		/// </summary>
		private clConn clConnObj
		{
			get
			{
				return new clConn(strConnectionString);
			}
		}

		/// <summary>
		/// Used by the SMS branch of OnGet to send event 82 through SendAlert; built identically to
		/// AlertNotificationClient.
		/// </summary>
		public AlertNotification SMSHelperObject
		{
			get
			{
				return new AlertNotification(strConnectionString, Configuration, appSettingsProperties);
			}
		}

		/// <summary>
		/// Used by SendSMS to dispatch the forgot-password text message.
		/// </summary>
		private AlertNotification AlertNotificationClient
		{
			get
			{
				return new AlertNotification(strConnectionString, Configuration, appSettingsProperties);
			}
		}

		/// <summary>
		/// Used by SendEmail to read the email provider setting; OnPost declares a local of the
		/// same name.
		/// </summary>
		private Helper helperObj
		{
			get
			{
				return new Helper(strConnectionString);
			}
		}

		public CriteriaGroupSearchDB criteriaGroupSearchService
		{
			get
			{
				return new CriteriaGroupSearchDB(strConnectionString);
			}
		}

		/// <summary>
		/// In the forgot-password send path, ValidateUser returns a data set whose first row's
		/// fourth column carries the code to send.
		/// </summary>
		private CommonFunction commonFunction
		{
			get
			{
				return new CommonFunction(strConnectionString, Configuration);
			}
		}

		/// <summary>
		/// Built from Options rather than appSettingsProperties; SendEmail uses it to write the
		/// email log entry.
		/// </summary>
		public SendAlertRecipient _sendAlertRecipient
		{
			get
			{
				return new SendAlertRecipient(strConnectionString, Options);
			}
		}
		/// <summary>
		/// Keeps configuration, both option sets, the web environment and the first HTTP context
		/// accessor; the other accessor and the hosting environment parameters are accepted but not
		/// stored.
		/// </summary>
		public AuthorizeModel(IOptions<AppSettings> _appSettingsProperties,
			IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> options, IHttpContextAccessor context, IConfiguration configuration, Microsoft.AspNetCore.Hosting.IHostingEnvironment hostingEnvironment, IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment env)
		{
			Configuration = configuration;
			strConnectionString = _strConnectionString;
			appSettingsProperties = _appSettingsProperties;
			Options = options;
			_environment = env;
			_httpContextAccessor = httpContextAccessor;
		}

        /// <summary>
        /// Never throws to the caller: payload problems return 400, and any other exception is
        /// logged and the page is shown with a generic error.
        /// </summary>
        public async Task<IActionResult> OnGet(string data)
        {
            try
            {
                // Defaults used when no payload is given: empty type and user id 0 select the
                // sign-in path, and a null org falls back to the configured default org.
                string type = string.Empty;
                string IsResend = string.Empty;
                long userId = 0;
                int? orgId = null;

                // When data is empty, decryption is skipped entirely and the defaults above stand.
                if (!string.IsNullOrWhiteSpace(data))
                {
                    try
                    {
                        // The payload arrives URL-escaped; it is unescaped before decryption
                        // because OnPostResendOtp escapes it with Uri.EscapeDataString.
                        string unescapedData = Uri.UnescapeDataString(data);
                        string decryptedJson = Common.Common.DecryptAPIString_unicode(unescapedData);

                        if (string.IsNullOrWhiteSpace(decryptedJson))
                        {
                            return BadRequest();
                        }

                        // Only Type, IsResend, UserId and OrgId from the decrypted JSON are used;
                        // missing JSON fields keep their defaults.
                        var redirectData = JsonConvert.DeserializeObject<TwoFactorRedirectData>(decryptedJson);

                        if (redirectData == null)
                        {
                            return BadRequest();
                        }

                        type = redirectData.Type;
                        IsResend = redirectData.IsResend;
                        userId = redirectData.UserId;
                        orgId = redirectData.OrgId;
                    }
                    catch (Exception ex)
                    {
                        // The inner catch turns any decryption or parsing failure into 400 instead
                        // of letting the outer catch render the page.
                        Log.Error("TwoFactorAuthentication URL Decryption Error: " + ex.ToString());
                        return BadRequest();
                    }
                }

                // Runs before any branch so the background image is set on every page this handler
                // renders.
                GetBackGroundImage();

                // With an org id, the connection string is read from the key "ConnectionStrings:"
                // plus the id, for example "ConnectionStrings:7" for org 7, and replaces
                // strConnectionString for the rest of the request.
                if (orgId.HasValue)
                {
                    ConnectionStrings connectionStrings = new ConnectionStrings();
                    connectionStrings.DefaultConnection =
			this.Configuration["ConnectionStrings:" + orgId.ToString()];
                    strConnectionString = Microsoft.Extensions.Options.Options.Create(connectionStrings);
                }
                else if (!orgId.HasValue)
                {
                    // int.Parse throws if appSettings:DefaultOrgId is missing or not numeric; the
                    // outer catch then shows the generic error.
                    int defaultOrgId;
                    defaultOrgId =
			int.Parse(Configuration.GetSection("appSettings:DefaultOrgId").Value);
                    orgId = defaultOrgId;
                }

                DefaultOrgId = int.Parse(orgId.ToString());
                Type = type;
                UserId = userId;
                // OnPost depends on these two session keys; without them it treats the request as
                // a sign-in with user id 0.
                HttpContext.Session.SetString("TwoFactorType", type);
                HttpContext.Session.SetString("TwoFactorUserId", userId.ToString());

                ExpirySecond = "180";
                string ExpirySecondTemp = "";

                // The user whose code lifetime is read depends on type: the payload user for
                // forgot-password, otherwise the signed-in profile, which must exist or the call
                // throws.
                string sql = BaseFrameworkSQL.GetTwoFactorExpirySeconds;
                ExpirySecondTemp = await clConnObj.ExecuteSQLScalarAsync(
                    sql,
                    CommandType.Text,
                    new SqlParameter[]
                    {
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,
				(type == "ForgetPassword" ? userId.ToString() : SecuritySession.UserProfile.UserId.ToString()))
                    });

                Int32 expirySeconds;
                // A null or non-numeric result counts as 0. Zero or negative means no live code,
                // so the page shows "180"; for example "95" shows "95", while "-20" or null shows
                // "180".
                if (!Int32.TryParse(ExpirySecondTemp, out expirySeconds))
                {
                    expirySeconds = 0;
                }

                if (expirySeconds <= 0)
                {
                    ExpirySecond = "180";
                }
                else
                {
                    ExpirySecond = expirySeconds.ToString();
                }

                Enableexpiryseconds = true;
                MobileEmailNotAvl = true;

                // Every path in this branch returns, so the forgot-password flow never reaches the
                // two-factor mode logic below.
                if (type == "ForgetPassword")
                {
                    // Any positive count blocks the flow: the page shows the lockout message with
                    // the countdown hidden and no code is sent.
                    string sqlCount = BaseFrameworkSQL.GetForgotPasswordOtpFailedCount;
                    string countTemp = await clConnObj.ExecuteSQLScalarAsync(
                        sqlCount,
                        CommandType.Text,
                        new SqlParameter[]
                        {
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString())
                        });

                    int failedCount;
                    if (!int.TryParse(countTemp, out failedCount))
                    {
                        failedCount = 0;
                    }

                    if (failedCount > 0)
                    {
                        ErrorMessage = "Too many failed attempts. Please try again later.";
                        Enableexpiryseconds = false;
                        return Page();
                    }

                    // Only IsResend "0" can send a code. Any other value, including null when the
                    // payload lacked the field, just renders the page.
                    if (IsResend == "0")
                    {
                        // A code is generated and sent only when none is live; otherwise the
                        // remaining seconds are shown and the existing code stays valid.
                        if (expirySeconds <= 0)
                        {
                            Helper hObj = new Helper(strConnectionString);
                            // Read at org level (user id 0); the value "SMS" or "Mail" selects one
                            // channel, and anything else sends by both.
                            string alertType = hObj.GetUserConfigurationValueDirect(
				DefaultOrgId, Convert.ToInt64(0), "Security.SetLoginOTPAlertType", 0)
                                .ToString();

                            string selectQuery = BaseFrameworkSQL.GetForgotPasswordUserDetails;

                            // The query is bound to the UserId property, which was copied from the
                            // payload user id above.
                            DataSet ds = await clConnObj.getDataSetAsync(
                                selectQuery,
                                CommandType.Text,
                                new SqlParameter[]
                                {
                                    clConnObj.GetSqlParam(
				       "@rUserId", SqlDbType.BigInt, UserId.ToString()
				    )
                                });

                            // The first row is read only when CheckDsIsNull returns true; columns
                            // are taken by position as email, mobile and user name.
                            if (Common.Common.CheckDsIsNull(ds))
                            {
                                string Email = ds.Tables[0].Rows[0][0].ToString();
                                string Mobile = ds.Tables[0].Rows[0][1].ToString();
                                string UserName = ds.Tables[0].Rows[0][2].ToString();

                                // ValidateUser produces the code, which sits in the fourth column
                                // of the first row; an empty code sends nothing.
                                DataSet GenerateOTP = await commonFunction.ValidateUser(
                                    UserName, Mobile, Email, DefaultOrgId.ToString()
                                );

                                if (Common.Common.CheckDsIsNull(GenerateOTP))
                                {
                                    string Code = GenerateOTP.Tables[0].Rows[0][3].ToString();

                                    if (!string.IsNullOrWhiteSpace(Code))
                                    {
                                        // Each Task.Run over an async method is unwrapped and
                                        // awaited, so the send finishes before the next step. In
                                        // the fallback case email is sent before SMS, and return
                                        // values are ignored.
                                        if (alertType == "SMS")
                                        {
                                            await Task.Run(() => SendSMS(Code, Mobile, UserName));
                                        }
                                        else if (alertType == "Mail")
                                        {
                                            await Task.Run(() => SendEmail(Code, Email, UserName, this.UserId));
                                        }
                                        else
                                        {
                                            await Task.Run(() => SendEmail(Code, Email, UserName, this.UserId));
                                            await Task.Run(() => SendSMS(Code, Mobile, UserName));
                                        }

                                        Enableexpiryseconds = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A live code exists, so the raw database value is shown rather than
                            // the parsed number.
                            ExpirySecond = ExpirySecondTemp;
                            return Page();
                        }
                    }
                    else
                    {
                        return Page();
                    }

                    return Page();
                }

                // Read from user configuration and uppercased, so comparisons are
                // case-insensitive; a null value makes ToUpper throw, which the outer catch turns
                // into the generic error.
                string configValue =
			ConfigurationHelper.GetUserConfigurationValue(
			    "Security.SetTwoFactorAuthenticationValue"
			).ToUpper();

                // In authenticator-app mode no code is sent, so there is nothing to count down.
                if (configValue == "AUTHENTICATOR APP")
                {
                    Enableexpiryseconds = false;

                    string sqlCheck =
				"select isnull(IsAuthenticationEnabled,0) from [sSecurity].[tUser] WITH (NOLOCK) where id = @rUserId";

                    // Reads the flag for the UserId property, which holds the payload user id on
                    // this path.
                    string flag =
				await clConnObj.ExecuteSQLScalarAsync(
				    sqlCheck,
				    CommandType.Text,
				    new SqlParameter[]
				    {
					clConnObj.GetSqlParam(
					    "@rUserId", SqlDbType.BigInt, UserId.ToString()
					)
				    }
				);

                    bool isEnabled = false;
                    if (!string.IsNullOrWhiteSpace(flag))
                    {
                        // bool.TryParse accepts only "true" or "false" in any case. Any other
                        // text, null or a failed parse leaves isEnabled false and redirects to the
                        // Enable page.
                        bool.TryParse(flag.ToString(), out isEnabled);
                    }

                    if (!isEnabled)
                    {
                        return Redirect("/Pages/Baseframework/Security/TwoFactorAuthentication/Enable");
                    }

                    return Page();
                }

                // In SMS mode the user and org come from the signed-in profile, and the local
                // UserId shadows the property for the rest of this block.
                if (configValue == "SMS")
                {
                    long UserId = SecuritySession.UserProfile.UserId;
                    int Orgid = SecuritySession.UserProfile.OrgId;

                    string sqlCount = BaseFrameworkSQL.GetTwoFactorFailedCount;
                    string countTemp = await clConnObj.ExecuteSQLScalarAsync(
                        sqlCount,
                        CommandType.Text,
                        new SqlParameter[]
                        {
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString())
                        });

                    int failedCount;
                    if (!int.TryParse(countTemp, out failedCount))
                    {
                        failedCount = 0;
                    }

                    // Same lockout rule as the forgot-password path: any positive failed count
                    // blocks sending a new code.
                    if (failedCount > 0)
                    {
                        ErrorMessage = "Too many failed attempts. Please try again later.";
                        Enableexpiryseconds = false;
                        return Page();
                    }

                    // A code is generated only when none is live; otherwise the page shows the
                    // remaining seconds of the existing one.
                    if (expirySeconds <= 0)
                    {
                        string strRecordtQry = "";
                        // Source type 1 selects one contact query and any other value selects the
                        // service-user query; both must return MobileNumber, and EmployeeCode and
                        // UserName are read only when present and not DBNull.
                        if (SecuritySession.UserProfile.UserSourceTypeId == 1)
                        {
                            strRecordtQry = BaseFrameworkSQL.GetEmailAndMobileNoForPassword;
                        }
                        else
                        {
                            strRecordtQry = BaseFrameworkSQL.GetServiceUserEmailAndMobileNo;
                        }

                        DataSet dsResult = await clConnObj.getDataSetAsync(
                            strRecordtQry,
                            CommandType.Text,
                            new SqlParameter[]
                            {
                                clConnObj.GetSqlParam(
				   "@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()
				)
                            });

                        if (dsResult != null && dsResult.Tables.Count > 0 && dsResult.Tables[0].Rows.Count > 0)
                        {
                            byte[] randomNumber = new byte[4];
                            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                            {
                                rng.GetBytes(randomNumber);
                            }

                            // Four random bytes become an Int32; masking with int.MaxValue clears
                            // the sign bit to give 0 to 2147483647, and modulo 1000000 gives 0 to
                            // 999999. "D6" pads with zeros, so 4321 becomes "004321".
                            int random = BitConverter.ToInt32(randomNumber, 0) & int.MaxValue;
                            random = random % 1000000;
                            string randomSixDigit = random.ToString("D6");

                            // The code is stored before it is sent, so OnPost can verify it even
                            // if delivery fails.
                            await clConnObj.ExecuteDMLSQLAsync(
                                         BaseFrameworkSQL.OTPUpdateSQL,
                                         CommandType.Text,
                                         new SqlParameter[]
                                         {
					clConnObj.GetSqlParam(
					    "@OTP", SqlDbType.VarChar, 20, randomSixDigit
					),
					clConnObj.GetSqlParam(
					    "@UserId", SqlDbType.BigInt,
					    UserId.ToString()
					)
                                         }
                                     );

                            // Event 82 supplies the text, whose [OTP], [EmployeeCode] and
                            // [Username] placeholders are filled in; missing values become empty
                            // strings.
                            DataSet dsTemplate = await GetEventTemplateData(82);

                            string Otp = randomSixDigit;
                            string EmployeeCode =
					dsResult.Tables[0].Columns.Contains("EmployeeCode")
					&& dsResult.Tables[0].Rows[0]["EmployeeCode"] != DBNull.Value
					? dsResult.Tables[0].Rows[0]["EmployeeCode"].ToString()
					: string.Empty;

                            string Username =
					dsResult.Tables[0].Columns.Contains("UserName")
					&& dsResult.Tables[0].Rows[0]["UserName"] != DBNull.Value
					? dsResult.Tables[0].Rows[0]["UserName"].ToString()
					: string.Empty;

                            string EmailTemplate =
					dsTemplate.Tables[0].Rows[0]["Template"].ToString()
					.Replace("[OTP]", Otp)
					.Replace("[EmployeeCode]", string.IsNullOrEmpty(EmployeeCode) ? "" : EmployeeCode)
					.Replace("[Username]", string.IsNullOrEmpty(Username) ? "" : Username);

                            DataTable dtSMSInfo = new DataTable();

                            dtSMSInfo.Columns.Add("MobileNo", typeof(string));
                            dtSMSInfo.Columns.Add("MsgText", typeof(string));
                            dtSMSInfo.Columns.Add("Subject", typeof(string));

                            dtSMSInfo.Rows.Add(
                                            dsResult.Tables[0].Rows[0]["MobileNumber"].ToString(),
                                            EmailTemplate,
                                            "LordeFen OTP"
                                        );

                            DataSet dsSMSProperties = new DataSet();
                            dsSMSProperties.Tables.Add(dtSMSInfo);

                            // SendAlert receives the mobile number, user name and code through
                            // this object, together with event 82 and the session org and user.
                            SMSPredefine Predefine = new SMSPredefine();
                            Predefine.ScriptType = "Auto";
                            Predefine.MobileNo = dsResult.Tables[0].Rows[0]["MobileNumber"].ToString();
                            Predefine.Username = Username;
                            Predefine.OTP = randomSixDigit;
                            Predefine.SourceEvent = "Custom";

                            // An empty mobile number stops here with an error and the countdown
                            // hidden, even though the new code has already been stored.
                            if (dsResult.Tables[0].Rows[0]["MobileNumber"].ToString() != "")
                            {
                                await SMSHelperObject.SendAlert(82, Predefine, SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                            }
                            else
                            {
                                ErrorMessage = "MobileNo Not Found";
                                Enableexpiryseconds = false;
                                MobileEmailNotAvl = false;
                                return Page();
                            }
                        }
                        else
                        {
                            // No contact row was found for the user, so nothing was generated or
                            // sent.
                            ErrorMessage = "MobileNo Not Found";
                            Enableexpiryseconds = false;
                            MobileEmailNotAvl = false;
                            return Page();
                        }
                    }
                    else
                    {
                        // A live code already exists; the raw text from the database is shown.
                        ExpirySecond = ExpirySecondTemp;
                        return Page();
                    }

                }
				else
				{
					// Any mode other than authenticator app or SMS delivers the code by email,
					// starting with the same lockout check.
					long UserId = SecuritySession.UserProfile.UserId;
					int Orgid = SecuritySession.UserProfile.OrgId;

					string sqlCount = BaseFrameworkSQL.GetTwoFactorFailedCount;
					string countTemp = await clConnObj.ExecuteSQLScalarAsync(
						sqlCount,
						CommandType.Text,
						new SqlParameter[]
						{
							clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString())
						});

					int failedCount;
					if (!int.TryParse(countTemp, out failedCount))
					{
						failedCount = 0;
					}

					if (failedCount > 0)
					{
						ErrorMessage = "Too many failed attempts. Please try again later.";
						Enableexpiryseconds = false;
						return Page();
					}

					if (expirySeconds <= 0)
					{
						#region Authorize OTP

						// The same source-type rule as the SMS branch picks the contact query;
						// this branch additionally needs the CompanyEmail column.
						string strRecordtQry = "";
						if (SecuritySession.UserProfile.UserSourceTypeId == 1)
						{
							strRecordtQry = BaseFrameworkSQL.GetEmailAndMobileNoForPassword;
						}
						else
						{
							strRecordtQry = BaseFrameworkSQL.GetServiceUserEmailAndMobileNo;
						}

						DataSet dsResult = await clConnObj.getDataSetAsync(
							strRecordtQry,
							CommandType.Text,
							new SqlParameter[]
							{
							clConnObj.GetSqlParam(
							    "@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()
							)
							});

						if (dsResult != null && dsResult.Tables.Count > 0 && dsResult.Tables[0].Rows.Count > 0)
						{
							Common.Common _Commonobj = new Common.Common(strConnectionString);
							CriteriaGroup criteriaGroup = new CriteriaGroup();
							// The provider name maps to one number used as both Id and MainTypeId:
							// "smtp" gives 1, "mailjet" 2, "mailkit smtp" 4, "microsoft graph api"
							// 5, and any other non-null text 3. A null setting gives 1. Matching
							// is case-sensitive.
							string strEmailProvider = ConfigurationHelper.GetUserConfigurationValue("Alert.EMailProvider");

							if (strEmailProvider != null)
							{
								if (strEmailProvider == "smtp")
								{
									criteriaGroup.Id = 1;
									criteriaGroup.MainTypeId = 1;
								}
								else if (strEmailProvider == "mailjet")
								{
									criteriaGroup.MainTypeId = 2;
									criteriaGroup.Id = 2;
								}
								else if (strEmailProvider == "mailkit smtp")
								{
									criteriaGroup.MainTypeId = 4;
									criteriaGroup.Id = 4;
								}
								else if (strEmailProvider == "microsoft graph api")
								{
									criteriaGroup.MainTypeId = 5;
									criteriaGroup.Id = 5;
								}
								else
								{
									criteriaGroup.MainTypeId = 3;
									criteriaGroup.Id = 3;
								}
							}
							else
							{
								criteriaGroup.Id = 1;
								criteriaGroup.MainTypeId = 1;
							}

							// Same six-digit derivation as the SMS branch; a value of 42 becomes
							// "000042".
							byte[] randomNumber = new byte[4];
							using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
							{
								rng.GetBytes(randomNumber);
							}

							int random = BitConverter.ToInt32(randomNumber, 0) & int.MaxValue;
							random = random % 1000000;
							string randomSixDigit = random.ToString("D6");

							// The code is stored against the session user before mail settings are
							// loaded, so a later failure still leaves a valid code in place.
							await clConnObj.ExecuteDMLSQLAsync(
									 BaseFrameworkSQL.OTPUpdateSQL,
									 CommandType.Text,
									 new SqlParameter[]
									 {
							clConnObj.GetSqlParam(
							    "@OTP", SqlDbType.VarChar, 20, randomSixDigit
							),
							clConnObj.GetSqlParam(
							    "@UserId", SqlDbType.BigInt,
							    SecuritySession.UserProfile.UserId.ToString()
							)
									 }
								 );

							// Both criteriaGroup fields always hold the same number, so both
							// arguments below carry the same value.
							int MailTypeId = criteriaGroup.Id;
							int Id = criteriaGroup.MainTypeId;

							DataSet dsConfiguration =
								await _Commonobj.GetMailConfiguration(
								    SecuritySession.UserProfile.OrgId.ToString(),
								    Id,
								    MailTypeId
								);

							// Mail settings must exist for the org. SMTPPort and EnableSSL are
							// parsed strictly, and bad text throws into the outer catch.
							if (Common.Common.CheckDsIsNull(dsConfiguration))
							{
								int SMTPPort = int.Parse(
								    dsConfiguration.Tables[0].Rows[0]["SMTPPort"].ToString()
								);

								string FromMail = dsConfiguration.Tables[0].Rows[0]["FromMail"].ToString();
								string SendPassword = dsConfiguration.Tables[0].Rows[0]["SendPassword"].ToString();
								string SendUserName = dsConfiguration.Tables[0].Rows[0]["SendUserName"].ToString();
								string SMTPServer = dsConfiguration.Tables[0].Rows[0]["SMTPServer"].ToString();
								string APIKey = dsConfiguration.Tables[0].Rows[0]["APIKey"].ToString();
								string SecretKey = dsConfiguration.Tables[0].Rows[0]["SecretKey"].ToString();
								bool IsEnable = bool.Parse(
								    dsConfiguration.Tables[0].Rows[0]["EnableSSL"].ToString()
								);

								string CompanyEmail = dsResult.Tables[0].Rows[0]["CompanyEmail"].ToString();
								DataSet dsTemplate = await GetEventTemplateData(82);

								string Otp = randomSixDigit;
								string EmployeeCode =
									dsResult.Tables[0].Columns.Contains("EmployeeCode")
									&& dsResult.Tables[0].Rows[0]["EmployeeCode"] != DBNull.Value
									? dsResult.Tables[0].Rows[0]["EmployeeCode"].ToString()
									: string.Empty;

								string Username =
									dsResult.Tables[0].Columns.Contains("UserName")
									&& dsResult.Tables[0].Rows[0]["UserName"] != DBNull.Value
									? dsResult.Tables[0].Rows[0]["UserName"].ToString()
									: string.Empty;

								string EmailTemplate = "";

								// Without the event 82 template, the error is logged and the user
								// sees a generic message with the countdown hidden.
								if (dsTemplate != null && dsTemplate.Tables.Count > 0 && dsTemplate.Tables[0].Rows.Count > 0)
								{
									EmailTemplate =
										dsTemplate.Tables[0].Rows[0]["Template"].ToString()
										.Replace("[OTP]", Otp)
										.Replace("[EmployeeCode]", string.IsNullOrEmpty(EmployeeCode) ? "" : EmployeeCode)
										.Replace("[Username]", string.IsNullOrEmpty(Username) ? "" : Username);
								}
								else
								{
									Exception e = new Exception("Two Factor Authentication Event Template Missing");
									Log.Error(e, "Event Template Missing");
									ErrorMessage = "Some Error Generated";
									Enableexpiryseconds = false;
									MobileEmailNotAvl = false;
									return Page();
								}

								// A non-empty company email is required; otherwise the page
								// reports that the email was not found.
								if (CompanyEmail != string.Empty)
								{
									SendAlertRecipient NotificationServiceClient =
										new SendAlertRecipient(strConnectionString, appSettingsProperties);

									// StartNew around an async call yields a Task<Task> that is
									// never awaited, so the send runs in the background and its
									// outcome is not seen by this request.
									Task<Task> task =
										Task.Factory.StartNew(() =>
										{
											return NotificationServiceClient.SendExternalEmail(
												criteriaGroup.Id,
												CompanyEmail,
												FromMail,
												"LordeFen OTP",
												EmailTemplate,
												"",
												"",
												"",
												APIKey,
												SecretKey,
												SMTPPort,
												SMTPServer,
												SendPassword,
												true,
												IsEnable,
												SendUserName
											);
										});

									// The log entry for event 82 also runs in the background, with
									// the session org and user.
									Task<Task<DataSet>> logTask =
										Task.Factory.StartNew(() =>
										{
											return NotificationServiceClient.CreateEmailLogs(
												CompanyEmail,
												EmailTemplate,
												"LordeFen OTP",
												"Custom",
												82,
												Orgid,
												UserId,
												0,
												0
											);
										});
								}
								else
								{
									ErrorMessage = "EmailId Not Found";
									Enableexpiryseconds = false;
									MobileEmailNotAvl = false;
									return Page();
								}
							}
							else
							{
								// No mail configuration rows for the org leads to the same
								// "EmailId Not Found" message.
								ErrorMessage = "EmailId Not Found";
								Enableexpiryseconds = false;
								MobileEmailNotAvl = false;
								return Page();
							}
						}

						// Reached after sending, and also when the contact query returned no rows;
						// the lifetime is read again so the countdown matches the newly stored
						// code.
						string sqlExpirySeconds = BaseFrameworkSQL.GetTwoFactorExpirySeconds;

						string expiryResult = await clConnObj.ExecuteSQLScalarAsync(
						    sqlExpirySeconds,
						    CommandType.Text,
						    new SqlParameter[]
						    {
			clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
						    }
						);

						// The raw scalar is used here without the 180-second default.
						ExpirySecond = expiryResult;
					}
					else
					{
						ExpirySecond = expirySeconds.ToString();
						return Page();
					}

					#endregion
				}
            }
            catch (Exception ex)
            {
                // Any unexpected failure keeps the user on the page with a generic message; the
                // bound properties keep whatever values were set before the failure.
                Log.Error(ex.ToString());
                ErrorMessage = "Some Error Generated";
            }

            return Page();
        }

        /// <summary>
        /// Looks for a login background and sets ViewData["background-image"]. Failures are only
        /// logged, and in that case ViewData may be left unset.
        /// </summary>
        public void GetBackGroundImage()
        {
            try
            {
                string folderPath = _environment.WebRootPath;
                // The literal text, including "~", is appended directly to WebRootPath; if that
                // folder does not exist, the fixed default image URL is used.
                folderPath = folderPath + "~/ContentTemplates/Brand/login";
                if (Directory.Exists(folderPath))
                {
                    string[] imageFiles = Directory.GetFiles(folderPath);

                    foreach (string file in imageFiles)
                    {
                        // Only .jpg, .jpeg, .gif and .png files qualify, compared
                        // case-insensitively.
                        if (Path.GetExtension(file).ToLower() == ".jpg"
                            || Path.GetExtension(file).ToLower() == ".jpeg"
                            || Path.GetExtension(file).ToLower() == ".gif"
                            || Path.GetExtension(file).ToLower() == ".png")
                        {
                            // The first qualifying file whose name contains "loginbg", in any
                            // case, wins; the order is whatever Directory.GetFiles returns.
                            if ((Path.GetFileNameWithoutExtension(file).ToLower().Contains("loginbg")))
                            {
                                // The part after "/wwwroot" becomes a root-relative URL, with
                                // backslashes turned into slashes.
                                string url = file.Split("/wwwroot")[1].Replace("\\", "/");
                                ViewData["background-image"] = Url.Content(url);
                                return;
                            }
                        }
                    }
                }
                // Fallback when the folder is missing or holds no matching image.
                ViewData["background-image"] = Url.Content("~/ContentTemplates/Brand/login/LoginBG.jpg");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns JSON for the client: ReturnId 1 with a URL to load, or 0 with a message. The URL
        /// carries the same payload with IsResend set to "0", so the next OnGet sends a code if
        /// none is live.
        /// </summary>
        public IActionResult OnPostResendOtp(string data)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(data))
                {
                    TwoFactorRedirectData redirectData = null;

                    try
                    {
                        string unescapedData = Uri.UnescapeDataString(data);
                        string decryptedJson = Common.Common.DecryptAPIString_unicode(unescapedData);

                        if (string.IsNullOrWhiteSpace(decryptedJson))
                        {
                            // Decryption and parsing failures map to the same "Invalid request."
                            // reply with ReturnId 0.
                            return new JsonResult(new { ReturnId = 0, ReturnMessage = "Invalid request." });
                        }

                        redirectData = JsonConvert.DeserializeObject<TwoFactorRedirectData>(decryptedJson);

                        if (redirectData == null)
                        {
                            return new JsonResult(new { ReturnId = 0, ReturnMessage = "Invalid request." });
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error("OnPostResendOtp URL Decryption Error: " + ex.ToString());
                        return new JsonResult(new { ReturnId = 0, ReturnMessage = "Invalid request." });
                    }

                    // Setting "0" is what lets OnGet's forgot-password branch send a code; user,
                    // org and type are carried over unchanged.
                    redirectData.IsResend = "0";

                    string reJson = JsonConvert.SerializeObject(redirectData);
                    string reEncrypted = Common.Common.EncryptAPIData_unicode(reJson);
                    // The re-encrypted text is escaped because it goes into a query string, and
                    // OnGet unescapes it before decrypting.
                    string redirectUrl = "/Pages/Baseframework/Security/TwoFactorAuthentication/Authorize?data=" + Uri.EscapeDataString(reEncrypted);

                    return new JsonResult(new { ReturnId = 1, ReturnMessage = redirectUrl });
                }

                // With no payload, the client is sent to the bare page, which then takes the
                // sign-in path.
                return new JsonResult(new { ReturnId = 1, ReturnMessage = "/Pages/Baseframework/Security/TwoFactorAuthentication/Authorize" });
            }
            catch (Exception ex)
            {
                Log.Error("OnPostResendOtp Error: " + ex.ToString());
                return new JsonResult(new { ReturnId = 0, ReturnMessage = "Please try again." });
            }
        }

        #endregion

        /// <summary>
        /// The outcome depends on the session values written by OnGet. If they are gone, Type
        /// becomes empty and the request is handled as a sign-in check for the signed-in profile.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            GetBackGroundImage();

            string type = HttpContext.Session.GetString("TwoFactorType");
            string userId = HttpContext.Session.GetString("TwoFactorUserId");

            Type = type ?? string.Empty;

            long parsedUserId;
            // A missing, non-numeric or non-positive session value gives UserId 0, which the
            // forgot-password branch rejects.
            if (long.TryParse(userId, out parsedUserId) && parsedUserId > 0)
            {
                UserId = parsedUserId;
            }
            else
            {
                UserId = 0;
            }

            string resetToken;

            if (Type == "ForgetPassword")
            {
                try
                {
                    // DATEDIFF gives the seconds from now until OTPExpiryDate: negative once
                    // expired, and null when no expiry is set.
                    string ExpirySecondTemp =
				"select datediff(second, Getdate(), OTPExpiryDate) from ssecurity.tuser U  where U.Id = @rUserId";

                    string ExpirySeconds = await clConnObj.ExecuteSQLScalarAsync(
			ExpirySecondTemp,
			CommandType.Text,
			new SqlParameter[]
			{
				clConnObj.GetSqlParam(
				    "@rUserId", SqlDbType.BigInt, UserId.ToString()
				)
			}
                    );

                    ExpirySecond = ExpirySeconds;

                    // The expiry is read before this check, so even a rejected request shows a
                    // countdown value.
                    if (UserId <= 0)
                    {
                        ErrorMessage = "Authorization Failed";
                        return Page();
                    }

                    if (string.IsNullOrWhiteSpace(InputCode))
                    {
                        ErrorMessage = "Please enter OTP.";
                        Enableexpiryseconds = true;
                        return Page();
                    }

                    InputCode = InputCode.Trim();

                    // After trimming, the input must be exactly six digits; " 012345 " passes as
                    // "012345", while "12345" or "12a456" fails without reaching the database.
                    if (InputCode.Length != 6 || !InputCode.All(char.IsDigit))
                    {
                        ErrorMessage = "Authorization Failed, OTP Is incorrect";
                        Enableexpiryseconds = true;
                        return Page();
                    }

                    // The stored procedure decides validity and lockout and returns IsValid,
                    // IsLocked, Message and FailedAttempts; an empty result counts as a failure.
                    DataSet dsResult = await clConnObj.getDataSetAsync(
                        "[sSecurity].[pVerifyForgotPasswordOTP_New]",
                        CommandType.StoredProcedure,
                        new SqlParameter[]
                        {
			clConnObj.GetSqlParam(
			    "@rUserId", SqlDbType.BigInt, UserId.ToString()
			),
			clConnObj.GetSqlParam(
			    "@rOTP", SqlDbType.VarChar, 20, InputCode
			)
                        }
                    );

                    if (dsResult == null || dsResult.Tables.Count == 0 || dsResult.Tables[0].Rows.Count == 0)
                    {
                        ErrorMessage = "Authorization Failed";
                        return Page();
                    }

                    DataRow row = dsResult.Tables[0].Rows[0];
                    bool isValid = Convert.ToBoolean(row["IsValid"]);
                    bool isLocked = Convert.ToBoolean(row["IsLocked"]);
                    string message =
			row["Message"] == DBNull.Value ? "Authorization Failed" : row["Message"].ToString();

                    // Lockout is checked before validity, so a locked account gets the procedure's
                    // message even if the code matches.
                    if (isLocked)
                    {
                        ErrorMessage = message;
                        Enableexpiryseconds = false;
                        return Page();
                    }

                    if (!isValid)
                    {
                        int failedAttempts = 0;
                        if (row["FailedAttempts"] != DBNull.Value)
                        {
                            failedAttempts = Convert.ToInt32(row["FailedAttempts"]);
                        }

                        // The reply is held for 1 second after the first failure and 3 seconds
                        // after the second; other counts add no delay.
                        if (failedAttempts == 1)
                        {
                            await Task.Delay(1000);
                        }
                        else if (failedAttempts == 2)
                        {
                            await Task.Delay(3000);
                        }

                        ErrorMessage = message;
                        Enableexpiryseconds = true;
                        return Page();
                    }

                    // 32 random bytes give a 44-character Base64 token. Only its hash is written
                    // to the database, while the raw token travels in the redirect, so the reset
                    // page must hash what it receives to match.
                    byte[] raw = new byte[32];
                    using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                    {
                        rng.GetBytes(raw);
                    }

                    resetToken = Convert.ToBase64String(raw);
                    string tokenHash = Common.Common.EncryptToHashString(resetToken, Configuration);

                    string sqlUpdate = BaseFrameworkSQL.UpdateResetPasswordTokenAndClearOTP;

                    await clConnObj.ExecuteDMLSQLAsync(
			sqlUpdate,
			CommandType.Text,
			new SqlParameter[]
			{
				clConnObj.GetSqlParam("@TokenHash", SqlDbType.VarChar, 255, tokenHash),
				clConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, UserId.ToString())
			}
                    );

                    // Keeps the encoded request URL up to the first "/Pages", that is the scheme,
                    // host and any base path, so redirects stay under the same site root.
                    string securityScheme =
				Microsoft.AspNetCore.Http.Extensions.UriHelper
				.GetEncodedUrl(HttpContext.Request).Split("/Pages")[0];

                    // EscapeDataString is needed because Base64 can contain '+', '/' and '=',
                    // which would otherwise be altered in a query string.
                    return Redirect(
			securityScheme +
			"/Pages/Baseframework/Security/ResetPassword?Token=" +
			Uri.EscapeDataString(resetToken)
                    );
                }
                catch (Exception ex)
                {
                    Log.Error(ex.ToString());
                    ErrorMessage = "Some Error Generated";
                    return Page();
                }
            }
			else
			{
				// The sign-in path uses the signed-in profile's user id, not the session value
				// parsed above.
				MobileEmailNotAvl = true;
				long userIdLong = SecuritySession.UserProfile.UserId;

				string ExpirySecondTemp =
					BaseFrameworkSQL.GetOTPExpirySecondsOnLogin;

				// The raw scalar goes into ExpirySecond so the page can resume its countdown; it
				// is parsed separately only to decide whether a code is still live.
				ExpirySecond =
					await clConnObj.ExecuteSQLScalarAsync(
						ExpirySecondTemp,
						CommandType.Text,
						new SqlParameter[]
						{
				clConnObj.GetSqlParam(
				    "@rUserId", SqlDbType.BigInt, userIdLong.ToString()
				)
						}
					);

				int expirySecondsInt;
				if (!int.TryParse(ExpirySecond, out expirySecondsInt))
				{
					expirySecondsInt = 0;
				}

				if (userIdLong <= 0)
				{
					ErrorMessage = "Authorization Failed";
					return Page();
				}

				if (string.IsNullOrWhiteSpace(InputCode))
				{
					ErrorMessage = "Please enter OTP.";
					// When the input is empty, the countdown resumes only if the stored code is
					// still live.
					if (expirySecondsInt > 0)
					{
						Enableexpiryseconds = true;
					}
					return Page();
				}

				InputCode = InputCode.Trim();

				if (InputCode.Length != 6 || !InputCode.All(char.IsDigit))
				{
					ErrorMessage = "Authorization Failed, OTP Is incorrect";
					Enableexpiryseconds = true;
					return Page();
				}

				// Read again here, so the mode seen by OnPost must match the one OnGet used to
				// decide how the code was issued.
				string configValue = ConfigurationHelper.GetUserConfigurationValue("Security.SetTwoFactorAuthenticationValue").ToUpper();

				if (configValue == "AUTHENTICATOR APP")
				{
					AuthenticationCommon authenticationCommon = new AuthenticationCommon();
					TwoFactorAuthenticator tfa = new TwoFactorAuthenticator();

					// Checks the entered code against the user's authenticator secret from
					// TwoFactorKey; a mismatch shows a fixed message.
					bool ValidationStatus =
						tfa.ValidateTwoFactorPIN(
							authenticationCommon.TwoFactorKey(userIdLong.ToString()),
							InputCode,
							false
						);

					if (!ValidationStatus)
					{
						ErrorMessage = "Authorization Failed,Please Try Again";
						return Page();
					}

					// After a successful authenticator check, the stored login code is cleared
					// through ClearLoginOtpAfterPasswordChange.
					await clConnObj.ExecuteSQLScalarAsync(
						BaseFrameworkSQL.ClearLoginOtpAfterPasswordChange,
						CommandType.Text,
						new SqlParameter[]
						{
				clConnObj.GetSqlParam(
				    "@rUserId", SqlDbType.BigInt, userIdLong.ToString()
				)
						}
					);
				}
				else
				{
					// For SMS and email modes, the stored procedure checks the code and returns
					// the same IsValid, IsLocked, Message and FailedAttempts row as the
					// forgot-password check.
					DataSet dsOtpCheck = await clConnObj.getDataSetAsync(
						"[sSecurity].[pVerifyTwoFactorOTP_New]",
						CommandType.StoredProcedure,
						new SqlParameter[]
						{
				clConnObj.GetSqlParam(
				    "@rUserId", SqlDbType.BigInt, userIdLong.ToString()
				),
				clConnObj.GetSqlParam(
				    "@rOTP", SqlDbType.VarChar, 20, InputCode
				)
						}
					);

					if (dsOtpCheck == null || dsOtpCheck.Tables.Count == 0 || dsOtpCheck.Tables[0].Rows.Count == 0)
					{
						ErrorMessage = "Authorization Failed";
						return Page();
					}

					DataRow row = dsOtpCheck.Tables[0].Rows[0];
					bool isValid = Convert.ToBoolean(row["IsValid"]);
					bool isLocked = Convert.ToBoolean(row["IsLocked"]);
					string message =
						row["Message"] == DBNull.Value ? "Authorization Failed" : row["Message"].ToString();

					if (isLocked)
					{
						ErrorMessage = message;
						Enableexpiryseconds = false;
						return Page();
					}

					if (!isValid)
					{
						int failedAttempts = 0;
						if (row["FailedAttempts"] != DBNull.Value)
						{
							failedAttempts = Convert.ToInt32(row["FailedAttempts"]);
						}

						// Same staged delay as the forgot-password path: 1 second after the first
						// failure, 3 seconds after the second.
						if (failedAttempts == 1)
						{
							await Task.Delay(1000);
						}
						else if (failedAttempts == 2)
						{
							await Task.Delay(3000);
						}

						ErrorMessage = message;
						Enableexpiryseconds = true;
						return Page();
					}
				}

				// Set before the stored code is cleared, so the session counts as verified even if
				// the clearing update fails.
				SecuritySession.TwoFactorAuthenticated = true;

				// Clearing the expiry and stored code stops reuse of the same code, and a later
				// OnGet sees no live code.
				string sqlUpdateInactive = "UPDATE [sSecurity].[tUser] SET OTPExpiryDate = NULL,     TempPasswordCode = NULL WHERE Id = @rUserId";

				await clConnObj.ExecuteDMLSQLAsync(
					sqlUpdateInactive,
					CommandType.Text,
					new SqlParameter[]
					{
			clConnObj.GetSqlParam(
			    "@rUserId", SqlDbType.BigInt, userIdLong.ToString()
			)
					}
				);

				string securityScheme =
					Microsoft.AspNetCore.Http.Extensions.UriHelper
					.GetEncodedUrl(HttpContext.Request).Split("/Pages")[0];

				if (SecuritySession.UserProfile != null && SecuritySession.TwoFactorAuthenticated)
				{
					SecurityDB securityDB = new SecurityDB(strConnectionString);
					Helper helperObj = new Helper(strConnectionString);

					// An org-level setting converted with Convert.ToBoolean; when true,
					// non-superadmin users go to the HSE dashboard.
					bool isHseAppAccess =
						Convert.ToBoolean(
							helperObj.GetUserConfigurationValueDirect(
								SecuritySession.UserProfile.OrgId,
								     Convert.ToInt64(0),
									 "Security.HSEPortalAccess",
								     0
							)
						);

					// Order matters: SysSuperAdmin goes first, then HSE access, then the wellness
					// app (employee, coach, other), then employee portal, then the role id matched
					// for the org, and otherwise the base dashboard.
					if (SecuritySession.UserProfile.DisplayTitle == "SysSuperAdmin")
					{
						return Redirect(securityScheme + "/Pages/BaseFramework/Security/CreateCompanyMaster");
					}
					else if (isHseAppAccess)
					{
						return Redirect(securityScheme + "/main/HseDashboard");
					}
					else
					{
						bool isEmployeeUser = SecuritySession.UserProfile.IsEmployeePortal;
						bool isCoach = SecuritySession.UserProfile.IsCoachPortal;
						bool isWellnessApp = Configuration.GetValue<bool>("appSettings:IsWellness");

						string userDashboardUrl;

						if (isWellnessApp)
						{
							if (isEmployeeUser)
							{
								userDashboardUrl = "/main/wellness/MyDashboard";
							}
							else if (isCoach)
							{
								userDashboardUrl = "/main/wellness/CoachDashboard";
							}
							else
							{
								userDashboardUrl = "/main/wellness/WellnessDashboard";
							}
						}
						else if (isEmployeeUser)
						{
							userDashboardUrl = "/main/employee/Dashboard";
						}
						else if (SecuritySession.UserProfile.RoleId == (IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 24)))
						{
							userDashboardUrl = "/main/provider/hospitaldashboard";
						}
						else
						{
							userDashboardUrl = "/main/baseframework/MyDashboard";
						}

						return Redirect(securityScheme + userDashboardUrl);
					}
				}
				else
				{
					// Reached only when no profile is present; the flag is reset and the user is
					// sent to the login page.
					SecuritySession.TwoFactorAuthenticated = false;
					return Redirect(securityScheme + "/Pages/Baseframework/Security/Login");
				}
			}
        }

		#region Audit Alert SendEmail & SmS
		/// <summary>
		/// Sends the forgot-password code by email using event 47 for the configured default org.
		/// It returns 1 once the send has been started and 0 only when setup throws; delivery
		/// itself is not awaited.
		/// </summary>
		public async Task<int> SendEmail(string Code, string Email, string UserName, long userId)
        {
            (int Id, int MailTypeId) = (0, 0);
            string messageEmail = "";
            int OrgId;

            Common.Common _Commonobj = new Common.Common(strConnectionString);
            try
            {
                Id = 0;
                messageEmail = "";
                OrgId = int.Parse(
					Configuration.GetSection("appSettings:DefaultOrgId").Value
				);

                // The provider is read at org level; CheckMailConfiguration turns its name into
                // the MailTypeId and Id used to load mail settings.
                string EmailProvider = helperObj.GetUserConfigurationValueDirect(
					OrgId, Convert.ToInt64(0), "Alert.EMailProvider", 0
				).ToString();

                DataSet dsResult = await GetEventTemplateData(47);

                // Log.Error is used as a trace here and in SendSMS, so these entries appear on
                // normal runs too.
                Log.Error("Email : Provider ---- " + EmailProvider);

                DataSet dsConfiguration = new DataSet();

                if (EmailProvider != null)
                {
                    IDictionary<string, int> dicConfiguration = _Commonobj.CheckMailConfiguration(EmailProvider);
                    MailTypeId = int.Parse(dicConfiguration["MailTypeId"].ToString());
                    Id = int.Parse(dicConfiguration["Id"].ToString());

                    // Settings are loaded for Startup.DefaultOrgId; if no provider is found,
                    // dsConfiguration stays empty and no mail is sent, yet the method still
                    // returns 1.
                    dsConfiguration = await _Commonobj.GetMailConfiguration(
						Startup.DefaultOrgId.ToString(), MailTypeId, Id
					);
                }

                if (Common.Common.CheckDsIsNull(dsConfiguration))
                {
                    var SMTPPort = int.Parse(dsConfiguration.Tables[0].Rows[0]["SMTPPort"].ToString());
                    var FromMail = dsConfiguration.Tables[0].Rows[0]["FromMail"].ToString();
                    var SendPassword = dsConfiguration.Tables[0].Rows[0]["SendPassword"].ToString();
                    var SendUserName = dsConfiguration.Tables[0].Rows[0]["SendUserName"].ToString();
                    var SMTPServer = dsConfiguration.Tables[0].Rows[0]["SMTPServer"].ToString();
                    var APIKey = dsConfiguration.Tables[0].Rows[0]["APIKey"].ToString();
                    var SecretKey = dsConfiguration.Tables[0].Rows[0]["SecretKey"].ToString();
                    bool IsEnable = bool.Parse(
						dsConfiguration.Tables[0].Rows[0]["EnableSSL"].ToString()
					);

                    var Subject = "Reset Your Password";

                    // The subject comes from the template's first row, replacing the default
                    // "Reset Your Password"; an empty template set throws here and the method
                    // returns 0.
                    Subject = dsResult.Tables[0].Rows[0]["MailSubject"].ToString();

                    // Picks the template row for alert mode 1. Its second column holds the text,
                    // in which [UserName] and [OTP] are replaced; if no such row exists, the body
                    // stays empty.
                    DataRow[] drEmail = dsResult.Tables[0].Select("AlertModeId = '" + 1.ToString() + "'");
                    if (drEmail.Length != 0)
                    {
                        messageEmail =
							drEmail[0].ItemArray[1].ToString().Trim()
							.Replace("[UserName]", UserName)
							.Replace("[OTP]", Code);
                    }

                    SendAlertRecipient NotificationServiceClient = new SendAlertRecipient(strConnectionString, appSettingsProperties);

                    Log.Error("Email : Send Email fn Start ");

                    // The send and the log write below run as background tasks that are never
                    // awaited, so their failures do not reach this method's catch.
                    var EmailResult = Task.Factory.StartNew(() =>
                    {
                        return NotificationServiceClient.SendExternalEmail(
											Id,
											Email,
											FromMail,
											Subject,
											messageEmail,
											"",
											"",
											"",
											APIKey,
											SecretKey,
											SMTPPort,
											SMTPServer,
											SendPassword,
											false,
											IsEnable,
											SendUserName);
                    });


                    // Logs the email under event 47 with the default org and the given user id,
                    // through the Options-based recipient client.
                    var EmailLogsResult = Task.Factory.StartNew(() =>
                    {
                        return _sendAlertRecipient.CreateEmailLogs(
							Email, messageEmail, Subject, "Custom", 47, OrgId, userId, 0, 0
						);
                    });


                }

                Log.Error("Email : Send Email fn end");

                return 1;
            }
            catch (Exception rEx)
            {
                Log.Error("Email: Send Get Email fn Error ----" + rEx.ToString());
                return 0;
            }
        }


        /// <summary>
        /// Sends the forgot-password code by SMS using the event 47 template for alert mode 2. It
        /// returns the send's StatusId as an int, or 0 on any exception.
        /// </summary>
        public async Task<int> SendSMS(string Code, string MobileNo, string UserName)
        {
            try
            {
                Log.Error("SMS : Triggered ---- ");

                string Subject = "Reset Your Password";
                string messageEmail = "";

                DataSet dsResult = await GetEventTemplateData(47);

                // Without template rows, the subject keeps its default and the message stays
                // empty, yet the SMS is still sent.
                if (Common.Common.CheckDsIsNull(dsResult))
                {
                    Subject = dsResult.Tables[0].Rows[0]["MailSubject"].ToString();

                    DataRow[] drSMS = dsResult.Tables[0].Select("AlertModeId = '" + 2.ToString() + "'");
                    if (drSMS.Length != 0)
                    {
                        var Templatepreview = drSMS[0].ItemArray[1].ToString().Trim();

                        Log.Error("Resend OTP Original template: " + Templatepreview);

                        messageEmail =
							drSMS[0].ItemArray[1].ToString().Trim()
							.Replace("[UserName]", UserName)
							.Replace("[OTP]", Code);
                    }
                }

                // The SMS client receives a single-row table with MobileNo, an empty EmailId,
                // MsgText and Subject columns.
                DataTable dtSMSInfo = new DataTable();
                dtSMSInfo.Columns.Add("MobileNo", typeof(String));
                dtSMSInfo.Columns.Add("EmailId", typeof(String));
                dtSMSInfo.Columns.Add("MsgText", typeof(String));
                dtSMSInfo.Columns.Add("Subject", typeof(String));
                dtSMSInfo.Rows.Add(MobileNo, "", messageEmail, Subject);

                DataSet dsSMSProperties = new DataSet();
                dsSMSProperties.Tables.Add(dtSMSInfo);
                StatusInfo StatusInfo = new StatusInfo();


                Log.Error("SMS : Send SMS fn Start ");

                // Sent as a "Custom" event 47 for the default org from appSettings; int.Parse
                // throws if that setting is missing, which yields 0.
                StatusInfo StatusInfoResult =
					await AlertNotificationClient.SendSMS(
						dsSMSProperties,
						"Custom",
						47,
						int.Parse(Configuration.GetSection("appSettings:DefaultOrgId").Value),
						1
					);

                StatusInfo = StatusInfoResult;

                Log.Error("SMS : Send SMS fn end");

                return Convert.ToInt32(StatusInfo.StatusId);
            }
            catch (Exception rEx)
            {
                Log.Error("SMS: Send Get SMS fn Error ----" + rEx.ToString());
                return 0;
            }
        }


        /// <summary>
        /// Loads the auto-send alert templates for an event under the default org. A query failure
        /// is logged and an empty DataSet with no tables is returned, so callers that index
        /// Tables[0] must expect that.
        /// </summary>
        public async Task<DataSet> GetEventTemplateData(int EventId)
        {
            string strSqlCmd = "";
            DataSet ds = new DataSet();
            int OrgId;
            // Parsed outside the try, so a missing or non-numeric default org id throws to the
            // caller instead of returning an empty set.
            OrgId = int.Parse(
			    Configuration.GetSection("appSettings:DefaultOrgId").Value
			);

            try
            {
                strSqlCmd = AlertSQL.usp_GetAlertEventTemplateDetails_FetchAll_Row;
                ds =
				await clConnObj.getDataSetAsync(
					strSqlCmd,
					CommandType.Text,
					new SqlParameter[] {
						clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  OrgId.ToString()),
						clConnObj.GetSqlParam("@rEventId", SqlDbType.Int,  EventId),
						clConnObj.GetSqlParam("@rIsautosend", SqlDbType.Int, 1)
					}
				);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        #endregion
    }
}
