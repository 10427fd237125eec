/*
 * Refreshes an organisation's stored licence and reminder settings from the licence service, then
 * decides whether service should stop for it. fnAutoStopService reads the brand licence number
 * from BrandConfiguration.xml under the web root. It asks the CRM controller for today's licence
 * details and writes the first returned row into the org group setting through a stored procedure.
 * It then reads the settings back and hands them to IsAutoStopServiceCheck, which compares the
 * decrypted stop and payment due dates with today; any exception during the refresh returns false
 * without that check. Each helper property builds a new object on every access.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.MyDashboardDA;
using LordeFen.Web.Controllers;
using Serilog;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace LordeFen.Web
{
    public class AutoStopServiceClient
    {
        /// <summary>
        /// Web root is the base of the brand configuration path read in fnAutoStopService.
        /// </summary>
        public IWebHostEnvironment _environment;
        IOptions<ConnectionStrings> strConnectionString;
        readonly IConfiguration configuration;
        public IOptions<AppSettings> _appSettings;
        public AutoStopServiceClient(
           IOptions<ConnectionStrings> _strConnectionString,
           IConfiguration iConfig,
           IWebHostEnvironment env,
           IOptions<AppSettings> appSettings
           )
        {
            strConnectionString = _strConnectionString;
            configuration = iConfig;
            _environment = env;
            _appSettings = appSettings;

        }

        /// <summary>
        /// The getter returns a new clConn on every read and the setter discards its value, so
        /// ExecuteNonQuerySQLAsync and each GetSqlParam call in its argument list each use a
        /// separate instance.
        /// </summary>
        public clConn clOnnObj { get => new(strConnectionString); set { } }

        /// <summary>
        /// New controller per access, built from the same configuration and connection strings.
        /// </summary>
        private CRMWebAPIController objCRMSyncWebService => new(configuration, strConnectionString);

        /// <summary>
        /// Also rebuilt on each access; fnAutoStopService uses it once, in its finally block.
        /// </summary>
        public MyDashboardDB MyDashboardDBObject => new(strConnectionString, configuration, _appSettings);

        /// <summary>
        /// Returns true only when the settings read back for OrgId make IsAutoStopServiceCheck
        /// true.
        /// </summary>
        public async Task<bool> fnAutoStopService(int? OrgId)
        {
            DataSet? ds = new();
            try
            {
                Log.Error("Service Started");
                var doc = XDocument.Load(_environment.WebRootPath + "/ContentTemplates/Brand/BrandConfiguration.xml");
                // Maps each item's key attribute to its value attribute. Two items with the same
                // key, or an item with no key attribute, make ToDictionary throw, and the catch
                // turns that into false.
                var dict = doc.Descendants("item").ToDictionary(p => (string)p.Attribute("key"), p => (string)p.Attribute("value"));
                // Stays empty when there is no BrandLicenseNo item; the lookup is still made with
                // the empty number.
                string licenseNo = "";

                if (dict.ContainsKey("BrandLicenseNo"))
                {
                    licenseNo = dict["BrandLicenseNo"];
                }

                // The '/' in the pattern is replaced by the current culture's date separator.
                string currentDate = DateTime.Today.ToString("yyyy/MM/dd");

                DataSet? DsLicence = await objCRMSyncWebService.GetLicenseDetailsAsync(licenseNo, currentDate);

                // The first row of the first table is read only when CheckDsIsNull returns true;
                // otherwise nothing is written and the stored settings are just read back.
                if (DsLicence.CheckDsIsNull())
                {
                    var ServiceReminderMessage = DsLicence.Tables[0].Rows[0]["ServiceStopRemark"].ToString();
                    var IsServiceReminderPopup = DsLicence.Tables[0].Rows[0]["IsStopServiceReminder"].ToString();
                    var PaymnentReminderMessage = DsLicence.Tables[0].Rows[0]["PaymentReminderRemark"].ToString();
                    var IsPaymentReminderPopup = DsLicence.Tables[0].Rows[0]["IsPaymentReminder"].ToString();
                    var IsAutoStopServiceEnabled = DsLicence.Tables[0].Rows[0]["IsAutoStopService"].ToString();

                    // Each encrypted date is decrypted, parsed with the current culture, rewritten
                    // as yyyy-MM-dd and encrypted again, the form IsAutoStopServiceCheck later
                    // decrypts and parses. An unparseable value throws, so the method returns
                    // false.
                    var ServiceStopDate = Convert.ToDateTime(DsLicence.Tables[0].Rows[0]["ServiceStopDate"].ToString().DecryptString()).ToString("yyyy-MM-dd").EncryptString();
                    var PaymentDueDate = Convert.ToDateTime(DsLicence.Tables[0].Rows[0]["PaymentDueDate"].ToString().DecryptString()).ToString("yyyy-MM-dd").EncryptString();

                    string query = "[sSetup].[pInsertUpdateOrgGroupSetting]";
                    await clOnnObj.ExecuteNonQuerySQLAsync(query, new SqlParameter[] {
                                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),

                                    clOnnObj.GetSqlParam("@rPaymentDueDate", SqlDbType.NVarChar, PaymentDueDate),
                                    clOnnObj.GetSqlParam("@rIsPaymentReminder", SqlDbType.NVarChar, IsPaymentReminderPopup),
                                    clOnnObj.GetSqlParam("@rPaymentReminderRemark", SqlDbType.NVarChar, PaymnentReminderMessage),

                                    clOnnObj.GetSqlParam("@rIsStopServiceReminder", SqlDbType.NVarChar, IsServiceReminderPopup),
                                    clOnnObj.GetSqlParam("@rServiceStopRemark", SqlDbType.NVarChar, ServiceReminderMessage),
                                    clOnnObj.GetSqlParam("@rServiceStopDate", SqlDbType.NVarChar, ServiceStopDate),
                                    clOnnObj.GetSqlParam("@rIsAutoStopService", SqlDbType.NVarChar, IsAutoStopServiceEnabled),
                            });
                }

            }
            catch (Exception)
            {
                // The finally block still fetches the settings before this false is returned, but
                // they are not evaluated.
                return false;
            }
            finally
            {
                // Convert.ToInt32 turns a null OrgId into 0. An exception thrown here leaves the
                // method, replacing either return value.
                DataSet DsOrgGroupSetting = await MyDashboardDBObject.GetOrgGroupSettings(Convert.ToInt32(OrgId), false);
                ds = DsOrgGroupSetting;
            }
            if (this.IsAutoStopServiceCheck(ds))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the stop date is today or earlier with IsAutoStopService true, or the payment
        /// due date is before today with IsPaymentReminder true; either alone is enough. Example:
        /// due date yesterday with reminder "True" gives true even with IsAutoStopService "False";
        /// due date today gives false.
        /// </summary>
        public bool IsAutoStopServiceCheck(DataSet ds)
        {
            bool isAutoStopService = false;
            try
            {
                if (ds.CheckDsIsNull())
                {
                    var IsPaymentReminderPopup = ds.Tables[0].Rows[0]["IsPaymentReminder"].ToString().DecryptString();

                    var IsAutoStopServiceEnabled = ds.Tables[0].Rows[0]["IsAutoStopService"].ToString().DecryptString();

                    var ServiceStopDate = ds.Tables[0].Rows[0]["ServiceStopDate"].ToString().DecryptString();
                    var PaymentDueDate = ds.Tables[0].Rows[0]["PaymentDueDate"].ToString().DecryptString();

                    // An empty decrypted stop date skips this check.
                    if (!String.IsNullOrEmpty(ServiceStopDate))
                    {
                        if (Convert.ToDateTime(ServiceStopDate).Date <= DateTime.Now.Date && !string.IsNullOrEmpty(IsAutoStopServiceEnabled))
                        {
                            // Boolean.Parse accepts only true or false, in any case; a value such
                            // as 1 throws and lands in the empty catch.
                            bool IsStopService = Boolean.Parse(IsAutoStopServiceEnabled);
                            if (IsStopService)
                            {
                                isAutoStopService = true;
                            }
                        }
                    }

                    if (!String.IsNullOrEmpty(PaymentDueDate))
                    {
                        // Strict comparison, unlike the stop date check: a due date of today does
                        // not count yet.
                        if (Convert.ToDateTime(PaymentDueDate).Date < DateTime.Now.Date && !string.IsNullOrEmpty(IsPaymentReminderPopup))
                        {

                            bool IsPaymentReminder = Boolean.Parse(IsPaymentReminderPopup);
                            if (IsPaymentReminder)
                            {
                                isAutoStopService = true;
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
            // An exception leaves the flag as already set, so a passed stop-date check still
            // yields true if the payment check then throws.
            return isAutoStopService;
        }
    }

   
}
