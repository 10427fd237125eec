/*
 * Issues and checks a user's second login factor in one of three modes, chosen by TwoFactorType:
 * an authenticator app, a one-time code sent by SMS, or one sent by email (any other type value).
 * AuthorizeUser starts the step. For the app it returns QR setup data until the user's
 * IsAuthenticationEnabled flag is set. For SMS or email it stores a six-digit code with a
 * one-minute expiry on the user's row and sends it. ValidateTwoFactorPIN then checks what the user
 * typed, either against the authenticator secret derived from the user id or against the stored,
 * unexpired code. Each public method reports its outcome through a TwoFactorOut status instead of
 * throwing.
 */
using Google.Authenticator;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Data;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Status codes returned in TwoFactorOut: 1 means success, 2 means an unexpired code is already
    /// out, 3 means no contact was found, and -1 means a failed check or an exception.
    /// </summary>
    public class TwoFactorAuthenticationService
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _Configuration;
        public IHttpContextAccessor _context { get; set; }
        private readonly IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// Scratch values written by GenerateSetupCode and copied into the response straight after
        /// that call on the same instance.
        /// </summary>
        private string SetupCode { get; set; }
        private string BarcodeImageUrl { get; set; }

        public TwoFactorAuthenticationService(IOptions<AppSettings> _appSettingsProperties, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration Configuration)
        {
            strConnectionString = _strConnectionString;
            _context = context;
            _Configuration = Configuration;
            appSettingsProperties = _appSettingsProperties;
        }
        /// <summary>
        /// A new clConn is built from the connection strings on every read, so each query in a
        /// method gets its own object.
        /// </summary>
        public clConn clOnnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// A new AlertNotification is also built on every read, from the same options and
        /// configuration.
        /// </summary>
        public AlertNotification SMSHelperObject
        {
            get { return new AlertNotification(strConnectionString, _Configuration, appSettingsProperties); }
        }
        /// <summary>
        /// A new CriteriaGroupSearchDB is built on every read.
        /// </summary>
        public CriteriaGroupSearchDB criteriaGroupSearchService
        {
            get { return new CriteriaGroupSearchDB(strConnectionString); }
        }
        /// <summary>
        /// Begins the second-factor step for the mode in TwoFactorType. It returns setup data for
        /// the app, or sends a fresh code by SMS or email when no unexpired code is outstanding.
        /// </summary>
        public async Task<TwoFactorOut> AuthorizeUser(TwoFactor twoFactorObj)
        {
            TwoFactorOut CommonDataOutObj = new TwoFactorOut();

            Helper _objHelper = new Helper(strConnectionString);
            try
            {
                // Upper-casing makes the type match case-insensitive. A null TwoFactorType throws
                // here, and the catch turns that into status -1.
                if (twoFactorObj.TwoFactorType.ToUpper() == "AUTHENTICATOR APP")
                {
                    // isnull makes a null flag read as not enabled, so a user who never finished
                    // setup gets the QR data.
                    var strQry = "select isnull(IsAuthenticationEnabled,0) from [sSecurity].[tUser] WITH (NOLOCK) where id =" + twoFactorObj.UserId.ToString();
                    var IsAuthEnabled = bool.Parse(clOnnObj.ExecuteSQLScalarQuery(strQry).ToString());
                    // A user who has not enrolled gets the manual key and QR URL to register. An
                    // enrolled user just gets Success so the client can go on to ask for the PIN.
                    if (IsAuthEnabled == false)
                    {
                        GenerateSetupCode(twoFactorObj);
                        CommonDataOutObj.SetupCode = SetupCode;
                        CommonDataOutObj.BarcodeImageUrl = BarcodeImageUrl;
                        CommonDataOutObj.StatusMessage = "Success";
                        CommonDataOutObj.StatusCode = 1;
                    }
                    else
                    {
                        CommonDataOutObj.StatusMessage = "Success";
                        CommonDataOutObj.StatusCode = 1;
                    }
                }
                else if (twoFactorObj.TwoFactorType.ToUpper() == "SMS")
                {
                    // datediff gives the seconds left until OTPExpiryDate. With the expiry 40
                    // seconds ahead this is 40, which answers "OTP already sent" with status 2.
                    // Once the expiry has passed the value is zero or negative, and a new code is
                    // issued.
                    string expiryQry = @"select datediff(second, Getdate(), OTPExpiryDate) from ssecurity.tuser U " +
                                         " WITH (NOLOCK)where U.id = @rUserId";
                    var _expiryTimeSecond = Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync(expiryQry, System.Data.CommandType.Text,
                        new Microsoft.Data.SqlClient.SqlParameter[] { clOnnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, twoFactorObj.UserId.ToString()) }));
                    if (_expiryTimeSecond <= 0)
                    {

                        // Joins the user to its employee communication record through SourceId. No
                        // row means there is no contact to send to, which is reported as status 3.
                        var s_query = "select Id,CompanyEmail,MobileNumber from sSecurity.tuser U " +
                                      " inner join sHrm.tEmployeeCommunications E WITH (NOLOCK) on U.SourceId = E.EmployeeId where U.id =" + twoFactorObj.UserId.ToString();
                        DataSet Result = clOnnObj.pgetDataSet(s_query, Array.Empty<Microsoft.Data.SqlClient.SqlParameter>());
                        if (Result != null && Result.Tables.Count > 0 && Result.Tables[0].Rows.Count > 0)
                        {
                            // The upper bound is exclusive, so values run from 0 to 999999. D6
                            // zero-pads them, so 4217 becomes "004217" and every code has six
                            // digits.
                            var PWD = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
                            // Saves the code with an expiry one minute ahead. The expiry read
                            // above blocks a resend until it passes, and ValidateTwoFactorPIN only
                            // accepts the code while it has not passed.
                            var OTPquery = "Update [sSecurity].[tUser] set OTPExpiryDate = DateAdd(Minute,1,getdate()),TempPasswordCode = '" + PWD + "'  where id =" + twoFactorObj.UserId.ToString();
                            clOnnObj.ExecuteQuerySQL(OTPquery, Array.Empty<Microsoft.Data.SqlClient.SqlParameter>());

                            DataTable Contacts = new();
                            Contacts.Columns.Add("MobileNo", typeof(string));
                            Contacts.Columns.Add("MsgText", typeof(string));
                            Contacts.Columns.Add("Subject", typeof(string));
                            Contacts.Rows.Add(Result.Tables[0].Rows[0]["MobileNumber"].ToString(), "Your OTP for Login is :" + PWD, "LordeFen OTP");

                            DataSet lstOfContacts = new DataSet();
                            lstOfContacts.Tables.Add(Contacts);

                            SMSPredefine AlertObj = new()
                            {
                                ScriptType = "Auto",
                                MobileNo = Result.Tables[0].Rows[0]["MobileNumber"].ToString(),
                                OTP = PWD,
                                SourceEvent = "Custom"
                            };
                            // The code and expiry are already saved at this point, so a status 3
                            // result for an empty number still starts the one-minute window.
                            if (Result.Tables[0].Rows[0]["MobileNumber"].ToString() != "")
                            {
                                // The mobile number and code travel to SendAlert inside the
                                // SMSPredefine object, tagged with the mobile OTP alert id and the
                                // caller's org and user.
                                await SMSHelperObject.SendAlert((short)Alert.MobileOtpgeneration, AlertObj, twoFactorObj.OrgId, twoFactorObj.UserId);
                                CommonDataOutObj.StatusMessage = "OTP sent to your Mobile";
                                CommonDataOutObj.StatusCode = 1;
                            }
                            else
                            {
                                CommonDataOutObj.StatusMessage = "MobileNo Not Found";
                                CommonDataOutObj.StatusCode = 3;
                            }
                        }
                        else
                        {
                            CommonDataOutObj.StatusMessage = "MobileNo Not Found";
                            CommonDataOutObj.StatusCode = 3;
                        }
                    }
                    else
                    {
                        CommonDataOutObj.StatusMessage = "OTP already sent";
                        CommonDataOutObj.StatusCode = 2;

                    }
                }
                else
                {
                    // Every type other than the app and SMS lands here and is handled as email,
                    // with the same expiry check and the same code generation as the SMS branch.
                    string expiryQry = @"select datediff(second, Getdate(), OTPExpiryDate) from ssecurity.tuser U " +
                                         " WITH (NOLOCK)where U.id = @rUserId";
                    var _expiryTimeSecond = Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync(expiryQry, System.Data.CommandType.Text,
                        new Microsoft.Data.SqlClient.SqlParameter[] { clOnnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, twoFactorObj.UserId.ToString()) }));
                    if (_expiryTimeSecond <= 0)
                    {


                        var s_query = "select Id,CompanyEmail,MobileNumber from sSecurity.tuser U WITH (NOLOCK) " +
                                      "inner join sHrm.tEmployeeCommunications E WITH (NOLOCK) on U.SourceId = E.EmployeeId where U.id =" + twoFactorObj.UserId.ToString();
                        DataSet Result = clOnnObj.pgetDataSet(s_query, Array.Empty<Microsoft.Data.SqlClient.SqlParameter>());
                        if (Result != null && Result.Tables.Count > 0 && Result.Tables[0].Rows.Count > 0)
                        {
                            var PWD = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
                            var OTPquery = "Update [sSecurity].[tUser] set OTPExpiryDate = DateAdd(Minute,1,getdate()),TempPasswordCode = '" + PWD + "'  where id =" + twoFactorObj.UserId.ToString();
                            clOnnObj.ExecuteQuerySQL(OTPquery, Array.Empty<Microsoft.Data.SqlClient.SqlParameter>());
                            DataTable Contacts = new();
                            Contacts.Columns.Add("EmailId", typeof(string));
                            Contacts.Columns.Add("MsgText", typeof(string));
                            Contacts.Columns.Add("Subject", typeof(string));
                            // The single row carries the user's CompanyEmail in the EmailId
                            // column, plus the message text and subject used for the mail.
                            Contacts.Rows.Add(Result.Tables[0].Rows[0]["CompanyEmail"].ToString(), "Your OTP for Login is :" + PWD, "LordeFen OTP");

                            DataSet lstOfContacts = new DataSet();
                            lstOfContacts.Tables.Add(Contacts);

                            // The mail is sent only when Common.CheckDsIsNull returns true for
                            // this one-row set. Otherwise the reply is "EmailId Not Found" with
                            // status 3.
                            if (Common.CheckDsIsNull(lstOfContacts))
                            {
                                await SMSHelperObject.SendEmail(lstOfContacts, "Custom", (short)Alert.MobileOtpgeneration, twoFactorObj.OrgId, 1);
                                CommonDataOutObj.StatusMessage = "OTP sent to your Email Id";
                                CommonDataOutObj.StatusCode = 1;
                            }
                            else
                            {
                                CommonDataOutObj.StatusMessage = "EmailId Not Found";
                                CommonDataOutObj.StatusCode = 3;
                            }
                        }
                        else
                        {
                            CommonDataOutObj.StatusMessage = "EmailId Not Found";
                            CommonDataOutObj.StatusCode = 3;
                        }
                    }
                    else
                    {
                        CommonDataOutObj.StatusMessage = "OTP already sent";
                        CommonDataOutObj.StatusCode = 2;

                    }

                }
                return CommonDataOutObj;
            }
            catch (Exception ex)
            {
                // Database, parsing and sending errors from any branch end here. They are logged
                // with Serilog and returned as status -1 with a generic message.
                Serilog.Log.Error(ex, ex.Message);
                CommonDataOutObj.StatusCode = -1;
                CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return CommonDataOutObj;
            }

        }

        /// <summary>
        /// Builds authenticator setup data with "LordeFen" as the issuer, the username as the
        /// account and the per-user key from TwoFactorKey. That key must match the one
        /// ValidateTwoFactorPIN checks against.
        /// </summary>
        public void GenerateSetupCode(TwoFactor twoFactorObj)
        {
            var tfa = new TwoFactorAuthenticator();
            var setupInfo = tfa.GenerateSetupCode("LordeFen", twoFactorObj.Username, TwoFactorKey(twoFactorObj.UserId.ToString()), false, 3);
            SetupCode = setupInfo.ManualEntryKey;
            BarcodeImageUrl = setupInfo.QrCodeSetupImageUrl;
        }
        /// <summary>
        /// The key is deterministic: the fixed prefix joined to the user id, so user 42 gets the
        /// prefix followed by "42". Every setup and validation call for a user therefore uses the
        /// same secret, and regenerating the QR code does not break an existing enrollment.
        /// </summary>
        public string TwoFactorKey(string userid)
        {
            return "YOUR_TWO_FACTOR_SECRET_KEY" + userid;
        }

        /// <summary>
        /// Checks the code the user entered. An app PIN is checked against the per-user secret, and
        /// an SMS or email code is checked against the stored code.
        /// </summary>
        public TwoFactorOut ValidateTwoFactorPIN(TwoFactor twoFactorObj)
        {
            TwoFactorOut CommonDataOutObj = new TwoFactorOut();
            {
                try
                {
                    if (twoFactorObj.TwoFactorType.ToUpper() == "AUTHENTICATOR APP")
                    {
                        var tfa = new TwoFactorAuthenticator();
                        // The library compares InputCode with the time-based PIN derived from the
                        // same key that GenerateSetupCode used.
                        var secureInput = tfa.ValidateTwoFactorPIN(TwoFactorKey(twoFactorObj.UserId.ToString()), twoFactorObj.InputCode);
                        if (secureInput == false)
                        {
                            // On a wrong PIN the setup data is returned again, so the client can
                            // show the QR code for another attempt.
                            GenerateSetupCode(twoFactorObj);
                            CommonDataOutObj.SetupCode = SetupCode;
                            CommonDataOutObj.BarcodeImageUrl = BarcodeImageUrl;
                            CommonDataOutObj.StatusMessage = "Authentication Failed,Please Try Again";
                            CommonDataOutObj.StatusCode = -1;
                            return CommonDataOutObj;
                        }
                        // The first correct PIN marks the user as enrolled, so later AuthorizeUser
                        // calls skip the setup data.
                        var strQry = "update [sSecurity].[tUser] set IsAuthenticationEnabled = 1 where id =" + twoFactorObj.UserId.ToString();
                        clOnnObj.ExecuteSQLQuery(strQry);
                    }
                    else
                    {
                        // The query filters out a code whose OTPExpiryDate has passed. Together
                        // with the rejection of an empty result below, only the stored code within
                        // its one minute can match.
                        string strQry = "select TempPasswordCode from sSecurity.tuser U WITH (NOLOCK) where U.OTPExpiryDate > getdate() and U.id =" + twoFactorObj.UserId.ToString();
                        var result = clOnnObj.ExecuteSQLScalarQuery(strQry);
                        if (result == "" || result != twoFactorObj.InputCode)
                        {

                            CommonDataOutObj.StatusMessage = "Authorization Failed,OTP Is incorrect";
                            CommonDataOutObj.StatusCode = -1;
                            return CommonDataOutObj;
                        }

                    }
                    // Both branches reach here only after a successful match.
                    CommonDataOutObj.StatusMessage = "Success";
                    CommonDataOutObj.StatusCode = 1;
                    return CommonDataOutObj;
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                    CommonDataOutObj.StatusCode = -1;
                    CommonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                    return CommonDataOutObj;
                }
            }
        }


    }
}
