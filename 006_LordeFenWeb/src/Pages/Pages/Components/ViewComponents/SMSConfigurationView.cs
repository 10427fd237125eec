/*
 * Shows the SMS sender account and remaining SMS credit for the signed-in user's organisation.
 * InvokeAsync builds the model through AssignValueToControl. That method loads the organisation's
 * SMS settings, puts the first record's login and password into its credit-check URL template, and
 * asks GetSMSCredit for the balance. GetSMSCredit sends a GET request to that URL and reads the
 * number that follows a marker in the reply. It returns negative codes on failure, and
 * AssignValueToControl turns those codes into messages for the user.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Infrastructure.Component.AlertDA;
using LordeFen.SessionHelper;
using Serilog;
using System.Net;

namespace LordeFen.Web.Pages.Pages.Components.ViewComponents
{
    public class SMSConfigurationView : ViewComponent
    {
        #region Form variable       
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion

        #region Constructor        
        public SMSConfigurationView(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }
        #endregion      

        #region Call DataAccess
        /// <summary>
        /// Expression-bodied, so each use builds a new data-access object from the injected
        /// connection strings, and no instance is kept between calls.
        /// </summary>
        private SMSConfigurationDB _SMSConfigurationDB => new SMSConfigurationDB(strConnectionString);
        #endregion

        #region Main Method      
        public async Task<IViewComponentResult> InvokeAsync(string SMSAccount, string SMSCredit)
        {
            // The model is built only from the session's organisation and is rendered with the
            // view named SMSConfigurationView.
            var objSMSConfigurationModel = await AssignValueToControl(SecuritySession.UserProfile.OrgId);
            return View("SMSConfigurationView", objSMSConfigurationModel);
        }
        public async Task<SMSConfigurationModel> AssignValueToControl(int OrgId)
        {
            int SMSBalance = 0;
            SMSConfiguration objSMSConfiguration = new SMSConfiguration();
            SMSConfigurationModel objSMSConfigurationModel = new SMSConfigurationModel();
            objSMSConfiguration.OrgId = SecuritySession.UserProfile.OrgId;
            List<SMSConfiguration> lstSMSConfiguration = await _SMSConfigurationDB.GetSMSConfigurationList(objSMSConfiguration);
            // Only the first configuration record is used; a null or empty list, or a first record
            // with no credit URL, gives the not-configured message.
            if (lstSMSConfiguration != null && lstSMSConfiguration.Count > 0 && !string.IsNullOrEmpty(lstSMSConfiguration.FirstOrDefault().SMSCreditURL))
            {
                // The placeholders are replaced as literal text, e.g. a template ending
                // u=[LoginUser] with LoginId abc becomes u=abc.
                string SMSCreditCheckURL = lstSMSConfiguration.FirstOrDefault().SMSCreditURL.Replace("[LoginUser]", lstSMSConfiguration.FirstOrDefault().LoginId);
                SMSCreditCheckURL = SMSCreditCheckURL.Replace("[LoginPassword]", lstSMSConfiguration.FirstOrDefault().LoginPassword);
                SMSBalance = GetSMSCredit(SMSCreditCheckURL);
                // -101 means the request threw; every other value of zero or less, including -203
                // for a reply that is not a number, shows the zero-credit message.
                if (SMSBalance == -101)
                {
                    objSMSConfigurationModel.SMSCredit = "Please check your internet connection";
                }
                else if (SMSBalance <= 0)
                {
                    objSMSConfigurationModel.SMSCredit = "You have 0 SMS credit, to recharge your SMS credit please contact Northgate Support Desk";
                }
                else
                {
                    objSMSConfigurationModel.SMSCredit = SMSBalance.ToString();
                }
                // The sender id is set only when a credit URL exists, so SMSAccount stays unset in
                // the not-configured case.
                objSMSConfigurationModel.SMSAccount = lstSMSConfiguration.FirstOrDefault().LoginSenderId;
            }
            else
            {
                objSMSConfigurationModel.SMSCredit = "SMS API Not Configured";
            }
            return objSMSConfigurationModel;
        }
        /// <summary>
        /// Returns the credit count, -203 when the text after the marker is not an integer, or -101
        /// when creating, sending or reading the request throws.
        /// </summary>
        public int GetSMSCredit(string SMSCreditCheckURL)
        {
            try
            {
                HttpWebRequest WebRequestObject = (HttpWebRequest)HttpWebRequest.Create(SMSCreditCheckURL);
                WebRequestObject.Method = "get";
                WebRequestObject.ContentType = @"application/x-www-form-urlencoded";
                WebRequestObject.ContentLength = 0;
                using HttpWebResponse Response = (HttpWebResponse)WebRequestObject.GetResponse();
                using Stream ReceiveStream = Response.GetResponseStream();
                using StreamReader sr = new StreamReader(ReceiveStream);
                // A single Read of up to 256 characters is taken, so the balance must appear in
                // that first part of the reply.
                Char[] read = new Char[256];
                int count = sr.Read(read, 0, 256);
                string Out = String.Empty;

                String str = new String(read, 0, count);
                Out += str;
                // Adds the 10-character length of logonyes|| to start just after it, e.g. reply
                // logonyes||450 leaves 450 to parse.
                int _no = (Out.IndexOf("logonyes||") + 10);
                string remine_string = Out.Substring(_no);

                if (int.TryParse(remine_string, out int _creditCount))
                {
                    return _creditCount;
                }
                Log.Error("SMS credit is not numeric: " + remine_string);                
                return -203;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return -101;
            }
        }
        #endregion
    }
}
