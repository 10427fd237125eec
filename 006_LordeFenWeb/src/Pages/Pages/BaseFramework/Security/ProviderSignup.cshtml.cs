/*
 * Serves a provider member sign-up page for the default org. GET decodes the ProviderId query
 * value, checks the provider is valid, and fills ProviderName. If a member record already exists
 * for that provider, it confirms the group setup and redirects to login. It also shows the
 * database version number. The SignUp POST handler reads a ProviderMemberMaster from the JSON
 * body, checks the provider again, forces the default org, applies the strong-password rule when
 * configuration enables it, saves the member, and returns a JSON status. Failures in GET are
 * reported through Message.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public class ProviderSignupModel : PageModel
    {
        /// <summary>
        /// Holds the outcome text for GET; it stays empty when the provider loads without problems.
        /// </summary>
        public string Message { get; private set; } = "";
        private IOptions<ConnectionStrings> _strConnectionString;
        public IOptions<AppSettings> _appSettings;
        private readonly IConfiguration _configuration;
        [BindProperty]
        public string FullName { get; set; }
        [BindProperty]
        public string UserName { get; set; }

        [BindProperty]
        public string ProviderName { get; set; }

        [BindProperty]
        public int ProviderId { get; set; }

        [BindProperty]
        public string UserPassword { get; set; }

        [BindProperty]
        public string ConfirmUserPassword { get; set; }

        [BindProperty]
        public string MobileNumber { get; set; }

        [BindProperty]
        public string EmailId { get; set; }

        [BindProperty]
        public int DefaultOrgId { get; set; }

        [BindProperty]
        public int OrgId { get; set; }

        public string VersionNo { get; set; }
        internal string hashedPassword = string.Empty;
        public ProviderSignupModel(IOptions<ConnectionStrings> strConnectionString, IOptions<AppSettings> appSettings, IConfiguration configuration)
        {
            _strConnectionString = strConnectionString;
            _appSettings = appSettings;
            _configuration = configuration;
        }
        /// <summary>
        /// Each of these properties returns a new instance on every access.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        private ProviderMasterDB providerMasterDB
        {
            get
            {
                return new ProviderMasterDB(_strConnectionString);
            }
        }
        private ProviderMemberMasterDB providerMemberMasterDB
        {
            get
            {
                return new ProviderMemberMasterDB(_strConnectionString, _configuration);
            }
        }

        public async Task OnGet()
        {
            try
            {
                // Convert.ToInt16 throws for values outside the Int16 range, and the catch then
                // sets "Error on loading data".
                DefaultOrgId = Convert.ToInt16(Startup.DefaultOrgId);

                string versionnosql = "Select VersionNumber from sSystem.tDatabaseInfo";
                DataSet ds = await clConnObj.getDataSetAsync(versionnosql, CommandType.Text);

                // The version is read from the first row of the first table only when
                // CheckDsIsNull returns true for the DataSet.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    VersionNo = ds.Tables[0].Rows[0]["VersionNumber"].ToString();
                }
                // The label is set only when a version was read.
                if (VersionNo != null)
                    ViewData["VersionLabel"] = " | Version Number : " + VersionNo;

                // The query value is passed through Common.Decode and must parse as an int:
                // decoded "12" gives ProviderId 12, while decoded "abc" sets "Invalid Provider.".
                string queryString = HttpContext.Request.Query["ProviderId"].ToString();

                if (!string.IsNullOrEmpty(queryString))
                {
                    string decodedId = LordeFen.Core.Common.Common.Decode(queryString);
                    bool isConvert = int.TryParse(decodedId, out int value);
                    if (!isConvert)
                    {
                        Message = "Invalid Provider.";
                        return;
                    }
                    ProviderId = value;
                    var provider = await providerMasterDB.GetValidProvider(ProviderId, DefaultOrgId);
                    if (provider == null)
                    {
                        Message = "Provider not exists.";
                        return;
                    }
                    // A provider with Id 0 or below ends here with no message and no ProviderName.
                    if (provider != null && provider.Id > 0)
                    {
                        // Looks up a non-obsolete member for this provider in the default org.
                        ProviderMemberMaster filter = new ProviderMemberMaster()
                        {
                            ProviderId = ProviderId,
                            IsObsolete = false,
                            OrgId = Convert.ToInt16(DefaultOrgId)
                        };
                        ProviderName = provider.Title;
                        var providerExists = await providerMemberMasterDB.GetProviderMemberById(filter);
                        // An existing member triggers the group-wise setup confirmation and a
                        // redirect to login. Otherwise the sign-up form renders with ProviderName
                        // filled.
                        if (providerExists != null)
                        {
                            await providerMemberMasterDB.ConfirmProviderSetupGroupWise(ProviderId, DefaultOrgId);
                            var loginUrl = string.Concat($"{HttpContext.Request.Scheme}://{HttpContext.Request.Host}{HttpContext.Request.PathBase}", "/Pages/BaseFramework/Security/Login");
                            Response.Redirect(loginUrl);
                        }
                    }
                }
                else
                {
                    Message = "Url is not valid.";
                }
            }
            catch (Exception ex)
            {
                Message = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Reads the raw request body rather than the bound properties, so fields such as FullName
        /// and UserPassword are not used here.
        /// </summary>
        public async Task<JsonResult> OnPostSignUp()
        {
            CommonDataOut objResult = new CommonDataOut();
            DefaultOrgId = Convert.ToInt16(Startup.DefaultOrgId);
            try
            {
                ProviderMemberMaster Provider = new ProviderMemberMaster();
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    // An empty body deserializes to null, and the next line then throws into the
                    // catch, giving the generic error reply.
                    Provider = JsonConvert.DeserializeObject<ProviderMemberMaster>(body.ToString());
                }
                // The provider id comes from the client, so it is validated again against the
                // default org.
                var provider = await providerMasterDB.GetValidProvider(Convert.ToInt32(Provider.ProviderId), DefaultOrgId);
                if (provider == null || provider.Id <= 0)
                {
                    Message = "Invalid Provider.";
                    return new JsonResult(new { retStatus = "0", retMessage = Message });
                }
                // Any OrgId sent in the body is replaced with the default org.
                Provider.OrgId = Convert.ToInt16(DefaultOrgId);
                // A null Password throws here and ends in the generic error reply.
                if (!string.IsNullOrEmpty(Provider.Password.ToString()))
                {
                    Helper VarHelper = new Helper(_strConnectionString);
                    // The setting is read for the default org and user 0; a value that is not
                    // boolean text throws into the catch.
                    if (bool.Parse(VarHelper.GetUserConfigurationValueDirect(DefaultOrgId, Convert.ToInt64(0), "Security.IsEnableStrongPassword", 0)))
                    {
                        if (!ValidatePassword(Provider.Password))
                        {
                            Message = Resource.PasswordRegularExpression;
                            return new JsonResult(new { retStatus = "0", retMessage = Message });
                        }
                        
                    }
                }
                objResult =  await providerMemberMasterDB.SaveProviderMember(Provider);
                
                // retUserName comes from the UserName property, not from the deserialized body.
                return new JsonResult(new { retStatus = objResult.StatusCode, retMessage = objResult.StatusMessage, retUserName = UserName, retOrgId = DefaultOrgId });
            }
            catch (Exception ex)
            {
                Message = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only after an exception. Here retStatus is the number 0, while the
            // invalid-provider path sends the string "0".
            return new JsonResult(new { retStatus = 0, retMessage = "Some Error Occured, Please try Again", retUserName = UserName, retOrgId = DefaultOrgId });
        }

        /// <summary>
        /// The pattern requires a total length of 8 to 15, a lowercase letter, an uppercase letter,
        /// one of $@!%*?&amp;#, and a digit or non-word character; the first character may not be
        /// '.'. For example, "Abcdefg$" passes, while "abcdefg$" fails for lack of an uppercase
        /// letter.
        /// </summary>
        private bool ValidatePassword(string password)
        {
            string NewPassword = password;
            var hasMiniMaxChars = new Regex(@"(?=^.{8,15}$)((?=.*\d)|(?=.*\W+))(?![.\n])(?=.*[$@$!%*?&#])(?=.*[A-Z])(?=.*[a-z]).*$");
            if (!hasMiniMaxChars.IsMatch(NewPassword)) { return false; }
            else { return true; }
        }
    }
}
