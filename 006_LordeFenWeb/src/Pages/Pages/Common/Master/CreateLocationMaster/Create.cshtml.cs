/*
 * Handles adding a location record for the signed-in user's organization. It also provides a
 * helper class that the create and update pages share for dropdown data and the licence flag. For
 * each request the constructor decides whether the user may create (AllowCreate) and whether the
 * location limit should block saving (IsLicencedLocation). The GET handler fills the country list
 * and may show a limit warning, and the State handler returns a country's states as JSON. On POST
 * the page rechecks the limit when blocking is on, builds a LocationMaster from the bound fields,
 * and turns the numeric result of CreateLocationMaster into a message plus either a redirect or a
 * redisplay.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.CreateLocationMaster
{
    using Common = LordeFen.Core.Common.Common;

    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Every database call in this page uses the connection settings read from
                // configuration here; the injected options are only passed to the base class.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = "Create Location Master";
                // GetPermission has to run here, before any handler, because OnPost tests
                // AllowCreate first and nothing else ever sets it to true.
                GetPermission();
                // The licence flag and the limit result are combined below. IsLicencedLocation
                // ends true only when the system configuration flag is true and
                // CheckLocationMasterLimit returns "-104". For example, a true flag with any other
                // result gives false, so OnPost skips its own limit check.
                IsLicencedLocation = _CreateLocationMasterCommon.GetLicensedLocation().Result;
                LocationMasterDB LocationMasterServiceClient = new LocationMasterDB(strConnectionString);
                var Result = LocationMasterServiceClient.CheckLocationMasterLimit(SecuritySession.UserProfile.OrgId).Result;
                if (Result == "-104" && IsLicencedLocation == true)
                {
                    IsLicencedLocation = true;
                }
                else
                {
                    IsLicencedLocation = false;
                }

            }
            catch (Exception ex)
            {
                // Properties set before the failing step keep their values; later ones stay at
                // their defaults, so IsLicencedLocation remains false.
                Log.Error(ex, ex.Message);
            }
        }


        private void GetPermission()
        {
            try
            {
                // Only user id 1 with the display title SysSuperAdmin is ever checked for create
                // permission; every other user keeps AllowCreate false and gets the permission
                // error on POST.
                if (SecuritySession.UserProfile.UserId == 1 && SecuritySession.UserProfile.DisplayTitle == "SysSuperAdmin")
                {
                    AllowCreate = SecurityHelper.IsTaskPermissionAllowed(true, PermissionType.Create);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; } = false;

        [BindProperty]
        public string DisplayTitle { get; set; }

        [Required]
        [BindProperty]
        public string Code { get; set; }
        [Required]
        [BindProperty]
        public string Name { get; set; }

        [Required]
        [BindProperty]
        public int Id { get; set; }
        /// <summary>
        /// Each access returns a new helper built from the current connection settings, so nothing
        /// is cached between the constructor and the handlers.
        /// </summary>
        public CreateLocationMasterCommon _CreateLocationMasterCommon
        {
            get
            {
                return new CreateLocationMasterCommon(strConnectionString);
            }
        }

        [Required]
        [BindProperty]
        public int StateId { get; set; }
        [Required]
        [BindProperty]
        public List<SelectListItem> StateList { get; set; }

        [Required]
        [BindProperty]
        public int CountryId { get; set; }
        [Required]
        [BindProperty]
        public List<SelectListItem> CountryList { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        /// <summary>
        /// The constructor sets this value, but it is also a bound property, so a value posted with
        /// the form replaces it before OnPost reads it.
        /// </summary>
        [BindProperty]
        public bool IsLicencedLocation { get; set; } = false;
        public async Task OnGetAsync()
        {
            try
            {
                // Both the organization id and the session's DisplayTitle must be non-empty;
                // otherwise nothing loads and only the configuration error is shown.
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    DisplayTitle = LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle").ToString());
                    CountryList = await _CreateLocationMasterCommon.LoadCountry();

                    LocationMasterDB LocationMasterServiceClient = new LocationMasterDB(strConnectionString);
                    var Result = await LocationMasterServiceClient.CheckLocationMasterLimit(SecuritySession.UserProfile.OrgId);
                    // The null test stops this generic warning from replacing one already carried
                    // over in TempData, such as the warning OnPost sets before redirecting after a
                    // -104 result.
                    if (Result == "-104" && TempData["WarningMessage"] == null)
                    {
                        TempData["WarningTitle"] = "Warning !";
                        TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Please configure organization";
                }
            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// A GET with handler=State reaches this named handler. It returns the states as JSON so
        /// the state dropdown can be refilled when the country changes, without rendering the page.
        /// </summary>
        public async Task<JsonResult> OnGetState(int countryId)
        {
            StateList = await _CreateLocationMasterCommon.LoadStatesByCountyId(countryId);
            return new JsonResult(StateList);
        }
        public async Task<IActionResult> OnPost()
        {
            // The constructor computes AllowCreate again for this request, so a user without
            // permission is stopped here before validation or any database work.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return Page();
            }
            try
            {
                if (ModelState.IsValid)
                {
                    // When the constructor found the licence flag on and the limit reached, the
                    // limit is queried again here. A "-104" answer stops the insert and redisplays
                    // the form with the warning and a reloaded country list.
                    if (IsLicencedLocation == true)
                    {
                        LocationMasterDB LocationMasterServiceClient = new LocationMasterDB(strConnectionString);
                        var Result = await LocationMasterServiceClient.CheckLocationMasterLimit(SecuritySession.UserProfile.OrgId);
                        if (Result == "-104")
                        {
                            TempData["WarningTitle"] = "Warning !";
                            TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                        CountryList = await _CreateLocationMasterCommon.LoadCountry();
                        return Page();
                        }

                    }
                    if (ModelState.IsValid)
                    {
                        // The new record gets Id 0, the session user as both creating and updating
                        // user, and IsActiveHealth always true.
                        LordeFen.Core.Application.MasterBE.LocationMaster LocationMaster_Obj = new LordeFen.Core.Application.MasterBE.LocationMaster();
                        LocationMaster_Obj.Code = LordeFen.Core.Common.Common.CheckNullString(Code);
                        LocationMaster_Obj.Title = LordeFen.Core.Common.Common.CheckNullString(Name);
                        LocationMaster_Obj.IsActiveHealth = true;
                        LocationMaster_Obj.IsObsolete = IsObsolete;
                        LocationMaster_Obj.CreatedUserId = SecuritySession.UserProfile.UserId;
                        LocationMaster_Obj.UpdatedUserId = SecuritySession.UserProfile.UserId;
                        LocationMaster_Obj.CountryId = LordeFen.Core.Common.Common.CheckNullInt(CountryId);
                        LocationMaster_Obj.StateId = LordeFen.Core.Common.Common.CheckNullInt(StateId);
                        // Int16.Parse throws for an organization id above 32767, which ends in the
                        // catch with the creation error message.
                        LocationMaster_Obj.OrgId = Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());
                        LocationMaster_Obj.Id = 0;
                        LocationMasterDB LocationMasterServiceClient = new LocationMasterDB(strConnectionString);
                        int result = await LocationMasterServiceClient.CreateLocationMaster(LocationMaster_Obj);
                        // Result codes: 1 and -104 both redirect to a fresh Create page, with -104
                        // adding a limit warning under a success title. -100 and -103 mean a
                        // duplicate name and -102 a duplicate code; these and any other code fall
                        // through to redisplay the form.
                        if (result == 1)
                        {
                            TempData["Message"] = "Created SuccessFully";
                            return RedirectToPage("./Create");
                        }
                        else if (result == -100 || result == -103)
                        {
                            TempData["ErrorMessage"] = "Name already exist";
                         }
                        else if (result == -102)
                        {
                            TempData["ErrorMessage"] = "Code Already Exists";
                        }
                        else if (result == -104)
                        {
                            TempData["WarningTitle"] = "Created SuccessFully !";
                            TempData["WarningMessage"] = "Your extra location limit has been exceeded please contact your Administrator";
                            return RedirectToPage("./Create");
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error On Creation";
                        }
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Please Fill all Required Field";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }
            // Every path that redisplays the form reaches this point, so the country dropdown is
            // rebuilt before the page renders again.
            CountryList = await _CreateLocationMasterCommon.LoadCountry();
            return Page();
        }
    }

    /// <summary>
    /// Holds only the connection settings, and opens a new clConn or SecurityDB on each property
    /// access, so calls share no connection object.
    /// </summary>
    public class CreateLocationMasterCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CreateLocationMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public SecurityDB SecurityServiceClient
        {
            get
            {
                return new SecurityDB(strConnectionString);
            }
        }

        public async Task<List<SelectListItem>> LoadCountry()
        {
            bool IsObsolete = false;
            var query = MasterConstants.GetCountry;
            var CountryList = await clConnObj.ExecuteSQLAsync<SelectListItem>(query.ToString(), CommandType.Text, new SqlParameter[]
                       {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),

                       });
            return CountryList.ToList();
        }

        public async Task<List<SelectListItem>> LoadStatesByCountyId(int CountryId)
        {
            bool IsObsolete = false;
            // The country id is appended to the constant query text, followed by an ordering
            // clause. For example, countryId 5 gives the constant text plus "5 order by Title".
            // The parameters match LoadCountry.
            var query = MasterConstants.GetStatesByCountyId + CountryId + " order by Title";
            var Liststates = await clConnObj.ExecuteSQLAsync<SelectListItem>(query.ToString(), CommandType.Text, new SqlParameter[]
                       {
                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),

                       });
            return Liststates.ToList();
        }
        /// <summary>
        /// Returns the IsLicencedLocation column from the first row of the first table in the
        /// organization's system configuration. If CheckDsIsNull reports false, the result stays
        /// false. Convert.ToBoolean accepts only text such as "True" or "False", so a value like
        /// "1" throws, is logged, and also yields false.
        /// </summary>
        public async Task<bool> GetLicensedLocation()
        {
            bool IsLicencedLocation = false;
            try
            {
                DataSet dsSystem = await SecurityServiceClient.GetSystemConfiguration(LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId));
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsSystem))
                {
                    IsLicencedLocation = Convert.ToBoolean(dsSystem.Tables[0].Rows[0]["IsLicencedLocation"].ToString());
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return IsLicencedLocation;
        }
    }
}
