/*
 * Fills the SSO login page's view data. On GET it reads two configuration flags that choose
 * between SAML and OpenID Connect sign-in, then calls SetDashboardBasicDetail. That method sets a
 * database version label, calls GetBackGroundImage for the login background URL, and copies brand
 * text from an XML file under the web root into ViewData. It also stores the license number in the
 * session. Each method catches and logs its own exceptions, so a failure partway through leaves
 * the later ViewData keys unset instead of failing the request.
 */
using Dapper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Serilog;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using static Dapper.SqlMapper;
using Microsoft.AspNetCore.Hosting;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public class SSOLoginModel : PageModel
    {
        private IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public static IHttpContextAccessor _httpContextAccessor;
        public IWebHostEnvironment _environment;
        public IHttpContextAccessor _accessor;
        public IOptions<AppSettings> _appSettings;
        public SSOLoginModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration iConfig, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment env, IHttpContextAccessor accessor, IOptions<AppSettings> appSettings) {
            strConnectionString = _strConnectionString;
            _httpContextAccessor = httpContextAccessor;
            configuration = iConfig;
            _environment = env;
            _accessor = accessor;
            _appSettings = appSettings;
        }
        public bool IsSAML { get; set; }
        public bool IsOpenIdConnect { get; set; }
        public void OnGet()
        {
            // Convert.ToBoolean gives false for a missing (null) setting, but text other than
            // "true" or "false" throws here, outside any catch.
            IsSAML = Convert.ToBoolean(configuration.GetSection("appSettings:SAML").Value);
            IsOpenIdConnect = Convert.ToBoolean(configuration.GetSection("appSettings:OpenIdConnect").Value);
            SetDashboardBasicDetail(Startup.OrgId);
        }
        public void SetDashboardBasicDetail(int OrgId)
        {
            try
            {
                string _orgImagePath = "~/images/" + OrgId.ToString() + "/Other";
                DataSet dstemp = new DataSet();
                string _webQuery = "Select VersionNumber from sSystem.tDatabaseInfo";
                using (IDbConnection _IDB = new SqlConnection(strConnectionString.Value.DefaultConnection))
                {
                    if (_IDB.State == ConnectionState.Closed)
                        _IDB.Open();

                    // ExecuteScalar returns null when the table has no rows, and the ToString
                    // below then throws; the outer catch logs it and skips the background and all
                    // brand values.
                    var ScalarValue = _IDB.ExecuteScalar(_webQuery);
                    var VersionNumber = ScalarValue.ToString();
                    if (VersionNumber != null)
                    {
                        ViewData["VersionLabel"] = " | Version Number : " + VersionNumber;

                    }
                }

                // Runs after the version query, so it is reached only if that query succeeds; its
                // own try/catch keeps an image failure from stopping the brand reads below.
                GetBackGroundImage();

                XDocument doc = XDocument.Load(_environment.WebRootPath + "/ContentTemplates/Brand/BrandConfiguration.xml");
                // Maps each item's key attribute to its value attribute. A repeated key, or an
                // item with no key attribute, makes ToDictionary throw, and then no brand value is
                // set.
                var xdoc = doc.Descendants("item")
                            .ToDictionary(p => (string)p.Attribute("key"),
                            p => (string)p.Attribute("value"));
                if (xdoc.ContainsKey("BrandName"))
                {
                    string _brandName = xdoc["BrandName"];
                    ViewData["BrandName"] = _brandName;
                }

                if (xdoc.ContainsKey("BrandSupport"))
                {
                    string _brandWriteUs = xdoc["BrandSupport"];
                    ViewData["WriteToUs"] = _brandWriteUs;
                }


                if (xdoc.ContainsKey("BrandWebSite"))
                {
                    string _brandWebsite = xdoc["BrandWebSite"];
                    ViewData["BrandWebsite"] = _brandWebsite;
                }

                if (xdoc.ContainsKey("BrandContact"))
                {
                    string _brandContact = xdoc["BrandContact"];
                    ViewData["BrandContact"] = _brandContact;
                }


                // Built from whichever parts exist: "A1" and "X" give "Licenced No : A1 | Licenced
                // To : X". With only the number, the trailing " | " stays, and with neither the
                // label is empty.
                string _branLic = "";
                if (xdoc.ContainsKey("BrandLicenseNo"))
                {
                    _branLic += "Licenced No : " + xdoc["BrandLicenseNo"] + " | ";
                    // Stores the raw number without the label text, under the session key
                    // "LicenceNo".
                    _httpContextAccessor.HttpContext.Session.SetString("LicenceNo", xdoc["BrandLicenseNo"]);
                }

                if (xdoc.ContainsKey("BrandLicenseTo"))
                {
                    _branLic += "Licenced To : " + xdoc["BrandLicenseTo"];
                }
                ViewData["BrandLicense"] = _branLic;

                // Joined like the license label; with only PoweredBy present the text ends in " |
                // ".
                string _branPowered = "";
                if (xdoc.ContainsKey("PoweredBy"))
                {
                    _branPowered += "PoweredBy : " + xdoc["PoweredBy"] + " | ";
                }
                if (xdoc.ContainsKey("BrandDevelopedBy"))
                {
                    _branPowered += "Developed By : " + xdoc["BrandDevelopedBy"];
                }
                ViewData["BrandPowered"] = _branPowered;
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
            }
        }

        public void GetBackGroundImage()
        {
            try
            {
                string _path = _environment.WebRootPath;
                _path += "/ContentTemplates/Brand/login";
                if (Directory.Exists(_path))
                {
                    // These are full file paths, despite the variable name.
                    string[] extensions = Directory.GetFiles(_path);
                    foreach (string extension in extensions)
                    {
                        // The extension test ignores case, so ".JPG" and ".Png" also match.
                        if ((Path.GetExtension(extension).ToLower() == ".jpg") || (Path.GetExtension(extension).ToLower() == ".jpeg") || (Path.GetExtension(extension).ToLower() == ".gif") || (Path.GetExtension(extension).ToLower() == ".png"))
                        {
                            // The first image whose name contains "loginbg" in any case wins, in
                            // the order GetFiles returns; the return skips the default below.
                            if (Path.GetFileNameWithoutExtension(extension).ToLower().Contains("loginbg"))
                            {
                                // The text after "/wwwroot" becomes the URL:
                                // ".../wwwroot/ContentTemplates/Brand/login/LoginBG.png" gives
                                // "/ContentTemplates/Brand/login/LoginBG.png". Without that marker
                                // the index throws and no background is set.
                                string path1 = extension.Split("/wwwroot")[1].Replace("\\", "/");

                                ViewData["background-image"] = Url.Content(path1);

                                return;
                            }
                        }

                    }
                }
                // Default used when the folder is missing or no file matches.
                ViewData["background-image"] = Url.Content("~/ContentTemplates/Brand/login/LoginBG.jpg");


            }
            catch (System.Exception ex)
            {
                // If an exception is thrown before any assignment, "background-image" stays unset.
                Log.Error(ex, ex.Message);
            }
        }
    }
}
