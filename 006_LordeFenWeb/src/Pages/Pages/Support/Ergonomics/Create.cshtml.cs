/*
 * Backs the page for recording an ergonomics assessment: the constructor resolves the connection
 * strings, the screen title and the create permission, and OnGet loads the gender dropdown.
 * Requests to the JSON handlers fill the other-type dropdown and look up an employee by code and
 * source type, which fills the employee fields on the form. A save arrives as a JSON body at
 * OnPostErgonomicsEntryAddOrUpdate. That handler stamps the entry with session values and passes
 * it through ErgonomicsEntryAddOrUpdate to the data layer. It then turns the returned status
 * dictionary into a JSON success or failure message. Data access objects are built fresh on each
 * property read, from the connection strings the page holds.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Support.ErgonomicsBE;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.Support.ErgonomicsDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;



namespace LordeFen.Web.Pages.Pages.Support.Ergonomics
{
    public class CreateModel : MasterPageModel
    {

        /// <summary>
        /// Set in the constructor from configuration rather than from the injected options, and
        /// used to build every data access object below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;


        public string ScreenName { get; set; }
        /// <summary>
        /// Filled once per request in the constructor; the save handler refuses to save while it is
        /// false, which is also the case when the permission lookup threw.
        /// </summary>
        public bool AllowCreate { get; set; }





        [BindProperty]
        public int RecordId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }


        [BindProperty]
        public long EmployeeId { get; set; }

        [BindProperty]
        public string EmployeeCode { get; set; }

        [BindProperty]
        public string EmployeeName { get; set; }

        /// <summary>
        /// Holds the chosen source type; only the text OTHER, compared case-insensitively, changes
        /// the employee search in GetEmployeeName.
        /// </summary>
        [BindProperty]
        public string SourceTypeCheckBoxList { get; set; }

        [BindProperty]
        public int Step1Value { get; set; }

        [BindProperty]
        public int Step2Value { get; set; }

        [BindProperty]
        public int Step3Value { get; set; }

        [BindProperty]
        public int Step4Value { get; set; }

        [BindProperty]
        public int Step5Value { get; set; }

        [BindProperty]
        public int Step6Value { get; set; }

        [BindProperty]
        public int Step7Value { get; set; }

        [BindProperty]
        public int Step8Value { get; set; }

        [BindProperty]
        public int Step9Value { get; set; }

        [BindProperty]
        public int Step10Value { get; set; }

        [BindProperty]
        public int Step11Value { get; set; }
        [BindProperty]
        public int Step12Value { get; set; }
        [BindProperty]
        public int Step13Value { get; set; }
        [BindProperty]
        public int Step14Value { get; set; }
        [BindProperty]
        public int Step15Value { get; set; }

        [BindProperty]
        public int TotalArmAndWristScore { get; set; }

        [BindProperty]
        public int TotalNeckTrunkAndLegScore { get; set; }
        [BindProperty]
        public int FinalRULAScore { get; set; }

        [BindProperty]
        public string Line { get; set; }


        [BindProperty]
        public List<SelectListItem> GenderList { get; set; }

        /// <summary>
        /// Each read builds a new ErgonomicsEntryDB, so no instance is shared between calls, even
        /// within one request.
        /// </summary>
        public ErgonomicsEntryDB _ergonomicsEntryDB
        {
            get
            {
                return new ErgonomicsEntryDB(strConnectionString);
            }
        }


        private EmployeeSearchDB EmployeeSearchServiceObject
        {
            get
            {
                return new EmployeeSearchDB(strConnectionString);
            }
        }


        /// <summary>
        /// Any failure here is logged and swallowed, so the page is still constructed. If the title
        /// or connection lookup throws, GetPermission is skipped and AllowCreate stays false, which
        /// blocks saving.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {


            try
            {
                strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle((int)SupportScreenId.Ergonomics.ErgonomicsEntry, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }


        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Ergonomics.ErgonomicsEntry, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Errors are only logged, so on failure the page renders with GenderList null.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                RecordId = 0;
                GenderList = await _ergonomicsEntryDB.GetGenderDropdown(); //Function for Gender dropdown binding
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }


        /// <summary>
        /// Unlike the other handlers this has no catch, so a data layer failure propagates out of
        /// the handler instead of returning JSON.
        /// </summary>
        public async Task<JsonResult> OnGetOtherTypeDropdown()
        {           
            var  gvOtherTypeList = await _ergonomicsEntryDB.GetOtherTypeDropdown();
            return new JsonResult(gvOtherTypeList);
        }


        /// <summary>
        /// Wraps GetEmployeeName so the client receives one employee object as JSON, never a list.
        /// </summary>
        public async Task<IActionResult> OnGetEmployeeName(string EmployeeName, string SourceTypeCheckBoxList)
        {
            var gvEmployeeSearch = await GetEmployeeName(EmployeeName,SourceTypeCheckBoxList);
            return new JsonResult(gvEmployeeSearch);
        }



        /// <summary>
        /// Builds a search from the typed code, the session's organisation and location, and a
        /// source type. It then copies the first match's code, name, id, gender and age back into
        /// the same object it returns. With no match the object carries only the search values. Any
        /// exception, such as a null source type text reaching ToUpper, is logged, and the object
        /// is returned as filled so far.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeName(string PatientName, string SourceTypeCheckBoxList)
        {
            List<EmployeeSearch> EmployeeSearchList = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                if (PatientName != null || PatientName != string.Empty)
                {
                    EmployeeSearchData.EmployeeCode = PatientName.ToString();
                }
                // Organisation and location always come from the session, never from the request.
                EmployeeSearchData.OrgId = SecuritySession.UserProfile.OrgId;
                EmployeeSearchData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                // Case-insensitive: other or Other selects 1009; every other value, including an
                // empty string, selects 95.
                if (SourceTypeCheckBoxList.ToUpper() == "OTHER")
                {
                    EmployeeSearchData.ParticipantSourceTypeId = 1009;
                }
                else
                {
                    EmployeeSearchData.ParticipantSourceTypeId = 95;
                }
                var gvEmployeeSearch = await EmployeeSearchServiceObject.GetEmployeeDetails(EmployeeSearchData);
                EmployeeSearchList = gvEmployeeSearch;
                // Only the first row is used when several employees match.
                if (EmployeeSearchList != null && EmployeeSearchList.Count > 0)
                {
                    EmployeeSearchData.EmployeeCode = EmployeeSearchList[0].EmployeeCode;
                    EmployeeSearchData.EmployeeName = EmployeeSearchList[0].EmployeeName;
                    EmployeeSearchData.EmployeeId = EmployeeSearchList[0].Id;
                    EmployeeSearchData.GenderId = EmployeeSearchList[0].GenderId;
                    EmployeeSearchData.Age = EmployeeSearchList[0].Age;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }

        /// <summary>
        /// The permission check runs before validation, so a user without permission gets
        /// Permission denied even for an invalid body.
        /// </summary>
        public async Task<IActionResult> OnPostErgonomicsEntryAddOrUpdate([FromBody]ErgonomicsEntry ergonomicsEntry)
        {
            if (!AllowCreate)
            {
                return new JsonResult(new { success = false, Message = "Permission denied." });
            }

            if (!ModelState.IsValid)
            {
                string Message = "Please fill all required fields.";
                return new JsonResult(new { success = false, Message });
            }
            try
            {

                // Id is forced to 0, and the organisation, date, user and location come from the
                // session and the server clock, overriding whatever the client sent for them.
                ergonomicsEntry.Id = 0;
                ergonomicsEntry.OrgId = (short)LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                ergonomicsEntry.RecordDate = DateTime.Now;
                ergonomicsEntry.CreatedUserId = SecuritySession.UserProfile.UserId;
                ergonomicsEntry.LocationId = SecuritySession.UserProfile.LocationId;
                var gvModel = await ErgonomicsEntryAddOrUpdate(ergonomicsEntry);
                // Reads the dictionary's Id. A value of 1 returns success with the message and the
                // IsUpdate text as modelId, and also stores the message in TempData for the next
                // request. A value of 2 returns the failure message. A value of 0, produced when
                // the data layer throws, matches neither and ends at the unknown-error response
                // below.
                if (gvModel != null)
                {
                    if (gvModel["Id"] == "1")
                    {
                        var Mesg = gvModel["Tempvalue"].ToString();
                        TempData["Message"] = Mesg;

                        return new JsonResult(new { success = true, Mesg, modelId = gvModel["IsUpdate"] });
                    }
                    else if (gvModel["Id"] == "2")
                    {

                        var Mesg = gvModel["Tempvalue"].ToString();

                        return new JsonResult(new { success = false, Message = Mesg });
                    }

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, Message = "An error occurred while saving the Report." });
            }

            return new JsonResult(new { success = false, Message = "Unknown error occurred." });

        }


        /// <summary>
        /// Translates the integer from the data layer into a status dictionary. Id is 1 for
        /// success, 2 for a known failure and 0 for an exception; Tempvalue carries the message,
        /// and IsUpdate is present only on success. IsUpdate starts at 0 as a local, so a positive
        /// response takes the COM_0101 branch. Example: -102 gives Id 2 with Record Already Exists,
        /// which the post handler returns as its message.
        /// </summary>
        public async Task<IDictionary<string, string>> ErgonomicsEntryAddOrUpdate(ErgonomicsEntry ergonomicsEntry)
        {
            int IsUpdate = 0;
            try
            {
                int Response = await _ergonomicsEntryDB.ErgonomicsEntryAddOrUpdate(ergonomicsEntry);

                if (Response > 0)
                {
                    if (IsUpdate == 0)
                    {
                        return new Dictionary<string, string>
                { { "Id", "1" }, { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101") }, { "IsUpdate", "false" } };
                    }
                    else
                    {
                        return new Dictionary<string, string>
                 { { "Id", "1" }, { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0102") }, { "IsUpdate", "false" } };
                    }

                }
                else if (Response == -101)
                {
                    return new Dictionary<string, string>
                { { "Id", "2" }, { "Tempvalue", "Error in Creation " } };
                }
                else if (Response == -102)
                {
                    return new Dictionary<string, string>
                { { "Id", "2" }, { "Tempvalue", "Record Already Exists " } };
                }
                else
                {
                    if (IsUpdate == 0)
                    {
                        return new Dictionary<string, string>
                { { "Id", "2" }, { "Tempvalue", "Error in Creation" } };
                    }
                    else
                    {
                        return new Dictionary<string, string>
                { { "Id", "2" }, { "Tempvalue", "Error in Updation" } };
                    }

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new Dictionary<string, string>
                { { "Id", "0" }, { "Tempvalue", "Error occurred while processing" } };
            }
        }

    }
}
