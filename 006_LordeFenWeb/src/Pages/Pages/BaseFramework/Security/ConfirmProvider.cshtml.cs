/*
 * Razor page model that validates a provider confirmation link and, once the provider is
 * confirmed, sends the user on to the provider signup page. OnGet shows the database version,
 * decodes the ProviderId and CreatedDate query values, and rejects ids that are not numbers and
 * links older than a configured number of minutes. OnPost depends on ProviderIdValue being posted
 * back from the form, checks the provider with a stored procedure, and then redirects. Every
 * failure is reported through TempData["ErrorMessage"].
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using System.Data;
using Serilog;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public class ConfirmProviderModel : PageModel
    {
        /// <summary>
        /// Passed into every clConn and Helper this page creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        public string ScreenName { get; set; }
        /// <summary>
        /// Bound from the posted form only on POST, so OnPost sees the id that OnGet set only if
        /// the page's form posts it back.
        /// </summary>
        [BindProperty]
        public int ProviderIdValue { get; set; }
        [BindProperty]
        public bool IsValidProvider { get; set; }
        [BindProperty]
        public string? VersionNo { get; set; }
        /// <summary>
        /// Not bound, so it holds a value only during the GET request that set it.
        /// </summary>
        public string CreatedDateValue { get; set; }

        /// <summary>
        /// Constructor for ConfirmProviderModel.
        /// </summary>
        public ConfirmProviderModel(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IOptions<AppSettings> options)
        {
            try
            {
                appSettingsProperties = _appSettingsProperties;
                strConnectionString = _strConnectionString;
                ScreenName = "Confirm Provider";
                Configuration = configuration;
                Options = options;
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Each read builds a new clConn, so OnPost's three uses of this property create three
        /// separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public IConfiguration Configuration { get; }
        public IOptions<AppSettings> Options { get; }

        /*method: OnGet
     * This method is responsible for handling the GET request when
     * the application loads this page content.
     */
        public async Task OnGet(string ProviderId, string CreatedDate)
        {
            try
            {
                var sqlCommandText = "Select VersionNumber from sSystem.tDatabaseInfo";

                DataSet ds = (DataSet)await clConnObj.getDataSetAsync(sqlCommandText, CommandType.Text);

                // Row 0 of the first table is read only when CheckDsIsNull returns true, so
                // VersionNo stays null otherwise.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    VersionNo = ds.Tables[0].Rows[0]["VersionNumber"].ToString();
                }
                // With no version row the version label is simply left out of ViewData.
                if (VersionNo != null)
                {
                    ViewData["VersionLabel"] = " | Version Number : " + VersionNo;
                }
                // Both query values must be present, or the page shows the generic error and
                // IsValidProvider stays false.
                if (!string.IsNullOrEmpty(ProviderId) && !string.IsNullOrEmpty(CreatedDate))
                {
                    var ProviderIdString = LordeFen.Core.Common.Common.Decode(ProviderId);
                    int ProviderIdString2 = 0;
                    // A decoded id that is not an integer, such as "abc", stops processing before
                    // ProviderIdValue is set, so it keeps its default of 0.
                    bool result = Int32.TryParse(ProviderIdString, out ProviderIdString2);
                    if (result == false)
                    {
                        TempData["ErrorMessage"] = "Not a valid provider";
                        return;
                    }
                    ProviderIdValue = ProviderIdString2;

                    CreatedDateValue = LordeFen.Core.Common.Common.Decode(CreatedDate.ToString());
                    if (!string.IsNullOrEmpty(CreatedDateValue))
                    {
                        Log.Information("ConfirmProvider : Validate Request Time");
                        DateTime createdDate;
                        var parsResult = DateTime.TryParse(CreatedDateValue, out createdDate);
                        var Helper = new Helper(strConnectionString);
                        // int.Parse throws if the DefaultOrgId setting is missing or not numeric,
                        // and the outer catch then shows "Error on loading data".
                        int orgId = int.Parse(Configuration.GetSection("appSettings:DefaultOrgId").Value);
                        // The configuration value is read as a number of minutes that is added to
                        // the link's creation time.
                        int expiryTimeOfConfirmationLink = Convert.ToInt32(Helper.GetUserConfigurationValueDirect(int.Parse(orgId.ToString()), Convert.ToInt64(0), "Provider.IsextendExpiryTimeOfConfirmationLink", 0).ToString());
                        // Example: created at 10:00 with a 30 minute setting means the link
                        // expires at 10:30, so a request at 10:31 compares below zero and is
                        // rejected. If the date does not parse, this check is skipped and the
                        // provider is still marked valid.
                        if (parsResult == true && DateTime.Compare(createdDate.AddMinutes(expiryTimeOfConfirmationLink), DateTime.Now) < 0)
                        {
                            TempData["ErrorMessage"] = "This confirmation link is expired, please contact to administrator.";
                            return;
                        }
                        IsValidProvider = true;
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Not a valid provider";
                        return;
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Not a valid provider";
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
        }

        public async Task OnPost()
        {
            try
            {
                // Cleared first because the bound value posted from the form must not decide
                // validity on its own.
                IsValidProvider = false;
                // When no id was posted (value 0), the stored procedure is skipped and the generic
                // error is shown below.
                if (ProviderIdValue > 0)
                {
                    Log.Error("ConfirmProvider : Validate Provider");
                    DataSet ds = (DataSet)await clConnObj.getDataSetAsync("[sSupport].[pValidateProvider]", CommandType.StoredProcedure, new SqlParameter[] {
                     clConnObj.GetSqlParam("@rProviderId", SqlDbType.Int, 255,ProviderIdValue.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 255, Startup.DefaultOrgId)});

                    if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                    {
                        var Message = ds.Tables[0].Rows[0]["Message"].ToString();
                        var StatusCode = ds.Tables[0].Rows[0]["StatusCode"].ToString();
                        // Only status "1" confirms the provider. Any other status shows the
                        // Message returned by the procedure.
                        if (StatusCode == "1")
                        {
                            IsValidProvider = true;
                        }
                        else
                        {
                            TempData["ErrorMessage"] = Message;
                            return;
                        }
                    }
                }

                // Encode is the counterpart of the Decode used in OnGet, so the signup page
                // receives the id in the same encoded form.
                var queryParameter = "ProviderId=" + LordeFen.Core.Common.Common.Encode(ProviderIdValue.ToString());

                var returnUrl = $"{Request.Scheme}://{Request.Host}{Request.PathBase}"
            + $"/Pages/BaseFramework/Security/ProviderSignup?{queryParameter}";
                if (IsValidProvider == true)
                {
                    // The redirect keeps the scheme, host and path base of the current request.
                    Response.Redirect(returnUrl);
                }
                else
                {
                    TempData["ErrorMessage"] = "Not a valid provider";
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
        }
    }
}
