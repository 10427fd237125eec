/*
 * Backs the edit page for an accident-with-injury record and its per-person annexure rows. A GET
 * decodes the record id, fills the shift, location and gender lists, and copies the stored record
 * into the bound properties. The main POST validates and saves those properties, then reloads them
 * from storage. JSON handlers add or remove annexure rows and return the refreshed list, which is
 * first staged in SafetySession and then copied into lstFormAccidentWithInjuryAnnexure. Other
 * handlers delete the whole record, build report requests for the form or a single annexure, and
 * fetch sub-group rows through a stored procedure, while each helper property builds a new object
 * on every read.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.ConstrainedExecution;
using System.Security.Claims;
using System.Threading.Tasks;
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.FormAccidentWithInjury
{
    using FormAccidentWithInjury = LordeFen.Core.Business.Safety.IncidentBE.FormAccidentWithInjury;

    /// <summary>
    /// Razor page model for editing one accident record. The page instance is created per request,
    /// so bound and computed properties hold only what the current request set.
    /// </summary>
    [AllowAnonymous]
    [URLDecryption]
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set from getconnectionstring in the constructor rather than from the injected options,
        /// and read by every helper property below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Computed once per request in the constructor from the screen id of this form.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Carries the record id between requests. CreateOrUpdateAccident treats a null or empty
        /// value as a new record and replaces it with the id returned by a successful save.
        /// </summary>
        [BindProperty]
        public string IdHiddenField { get; set; }
        /// <summary>
        /// These three flags are filled by GetPermission in the constructor. Only AllowDelete is
        /// checked in this class, by OnPostDelete.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowPrint { get; set; }
        /// <summary>
        /// Kept as text so an empty field binds cleanly. CreateOrUpdateAccident rejects an empty
        /// value and parses a filled one with Convert.ToDateTime under the current culture.
        /// </summary>
        [BindProperty]
        public string AccidentDate { get; set; }

        /// <summary>
        /// Stored as free text. CreateOrUpdateAccident requires it to be non-empty before it checks
        /// AccidentDate.
        /// </summary>
        [BindProperty]
        public string AccidentTime { get; set; }

        [BindProperty]
        public string CauseOfAccident { get; set; }

        [BindProperty]
        public string NatureAndExtentOfInjury { get; set; }

        [BindProperty]
        public string AccidentType { get; set; }

        /// <summary>
        /// This count and the four killed or injured counts below are bound as strings.
        /// CreateOrUpdateAccident parses each filled one and refuses any value of 10000 or more.
        /// </summary>
        [BindProperty]
        public string TotalNoOfPersonAffected { get; set; }

        [BindProperty]
        public string InsideKilled { get; set; }

        [BindProperty]
        public string InsideInjured { get; set; }

        [BindProperty]
        public string OutsideKilled { get; set; }

        [BindProperty]
        public string OutsideInjured { get; set; }

        [BindProperty]
        public string Witness1Name { get; set; }

        [BindProperty]
        public string Witness1Address { get; set; }

        [BindProperty]
        public string Witness2Name { get; set; }

        [BindProperty]
        public string Witness2Address { get; set; }

        [BindProperty]
        public string AccidentRemark { get; set; }
        [BindProperty]
        public string ActivityWhileAccident { get; set; }
        /// <summary>
        /// Saved only when IsExplosion is true, otherwise an empty string is stored in its place.
        /// </summary>
        [BindProperty]
        public string Substanceemitted { get; set; }

        /// <summary>
        /// A value of 0 or less is stored as 0. On reload, ShiftId is only overwritten when the
        /// stored shift is positive.
        /// </summary>
        [BindProperty]
        public int ShiftId { get; set; }
        /// <summary>
        /// The select lists are not rebuilt from posted data, so BindDropDownList refills them
        /// before each page render.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlShift { get; set; }

        [BindProperty]
        public int PlaceofIncidentId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlPlaceofIncident { get; set; }
        [BindProperty]
        public int GenderId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGender { get; set; }

        /// <summary>
        /// This text, rather than PlaceofIncidentId, is what CreateOrUpdateAccident stores and
        /// AssignValuesToControls reloads.
        /// </summary>
        [BindProperty]
        public string PlaceofIncident { get; set; }

        /// <summary>
        /// Also decides whether Substanceemitted is kept when saving.
        /// </summary>
        [BindProperty]
        public bool IsExplosion { get; set; }

        [BindProperty]
        public bool IsFire { get; set; }

        [BindProperty]
        public bool IsChemical { get; set; }

        /// <summary>
        /// Filled only by AvailableFormAccidentWithInjuryAnnexureDataBind, from the list staged in
        /// SafetySession. The JSON handlers return it as their result.
        /// </summary>
        [BindProperty]
        public List<FormAccidentWithInjuryAnnexure> lstFormAccidentWithInjuryAnnexure { get; set; }

        /// <summary>
        /// Initialize a new instance of <see cref="clConn"/> class.
        /// </summary>
        public clConn clConnObj
        {
            // A new instance is built on every read, so two reads in one expression give two
            // separate objects.
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Initialize a new instance of <see cref="FormAccidentWithInjuryCommon"/> class.
        /// </summary>
        public FormAccidentWithInjuryCommon FormAccidentWithInjuryCommonObj
        {
            // Builds the helper that supplies the three select lists, again as a new object on
            // each read.
            get { return new FormAccidentWithInjuryCommon(strConnectionString); }
        }

        /// <summary>
        /// Common Function Object
        /// </summary>
        /// <value>The common function.</value>
        private CommonFunction commonFunction
        {
            // Needs Configuration, which the constructor assigns last. It is only read from
            // handlers, after construction has finished.
            get { return new CommonFunction(strConnectionString, Configuration); }
        }

        /// <summary>
        /// Service client for master
        /// </summary>
        /// <value>service client</value>
        private FormAccidentWithInjuryDB MasterServiceClient
        {
            get
            {
                // This data-access object handles all create, read, update and delete calls for
                // the record and its annexure rows, and a new one is made per read.
                return new FormAccidentWithInjuryDB(strConnectionString);
            }
        }
        public readonly IConfiguration Configuration;
        /// <summary>
        /// The injected options go only to the base class. This class's own connection settings
        /// come from the configuration.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Has to run before SetScreenTitle, which takes the resolved connection settings.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)BaseFrameworkBE.SafetyScreenId.Incident.FormAccidentWithInjury, strConnectionString);
            GetPermission();
            Configuration = configuration;
        }
        private void GetPermission()
        {
            // Each flag asks the security helper about the same task id with a different
            // permission type.
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Incident.FormAccidentWithInjury, BaseFrameworkBE.PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Incident.FormAccidentWithInjury, BaseFrameworkBE.PermissionType.Delete);
            AllowPrint = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Incident.FormAccidentWithInjury, BaseFrameworkBE.PermissionType.Print);

        }
        /// <summary>
        /// To bind Drop down List
        /// </summary>
        public void BindDropDownList()
        {
            // Rebuilds all three select lists from storage through the common helper.
            ddlShift = FormAccidentWithInjuryCommonObj.BindShiftDropDownList();
            ddlPlaceofIncident = FormAccidentWithInjuryCommonObj.BindIncidentLocationDropDownList();
            ddlGender = FormAccidentWithInjuryCommonObj.BindGenderDropDownList();

        }
        /// <summary>
        /// Id arrives encoded in the URL and is decoded before use. Only a positive decoded id
        /// leads to the lists being bound and the record loaded. Otherwise the page renders with
        /// empty properties and no select lists.
        /// </summary>
        public void OnGet(string Id)
        {
            Id = LordeFen.Core.Common.Common.Decode(Id);
            if (Convert.ToInt64(Id) > 0)
            {
                BindDropDownList();
                // The condition repeats the outer test, so inside this block it always passes the
                // decoded positive id.
                AssignValuesToControls(Convert.ToInt64(Id) > 0 ? Convert.ToInt64(Id) : 0);
            }
        }

        /// <summary>
        /// Event for Page post
        /// </summary>
        /// <returns>Task action Result</returns>
        public async Task<IActionResult> OnPost()
        {
            // Any exception from the save, the audit write or the reload is logged and turned into
            // a generic ErrorMessage. The page is still rendered.
            try
            {
                // Validation failures inside this call only store ErrorMessage and return.
                // Execution then goes on to the audit entry, the success message and the reload
                // below.
                CreateOrUpdateAccident();

                // Records an update in the activity log, tagged with the current hidden id. The
                // numeric arguments are passed through unchanged.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SafetyScreenId.Incident.FormAccidentWithInjury, "Update", 0, "Id-" +IdHiddenField, 3, 2023, false, false, null);
                // Overwrites any Message that CreateOrUpdateAccident set. ErrorMessage is a
                // separate key and is left as it was.
                TempData["Message"] = "Save Successfully";
                // Reloads from storage by the hidden id. After a create, this is the new id that
                // CreateOrUpdateAccident wrote back, so the page shows the saved values.
                AssignValuesToControls(Convert.ToInt64(IdHiddenField) > 0 ? Convert.ToInt64(IdHiddenField) : 0);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Some Error Occur";
            }
            // Runs on both the success path and the error path, so the select lists exist when the
            // page renders.
            BindDropDownList();
            return Page();
        }

        /// <summary>
        /// Reads Id and FlagType from a JSON body, runs the sub-group procedure scoped to the
        /// user's organisation, and returns the first result table as JSON.
        /// </summary>
        public async Task<JsonResult> OnPostBindSubGroup([FromBody] object str)
        {
            // This empty DataSet is what the caller gets back if parsing, the query or the
            // conversion throws.
            var result = new JsonResult(new DataSet());
            try
            {
                // A missing Id or FlagType member makes the dynamic .Value access throw, and that
                // exception is logged below.
                dynamic abc = JObject.Parse(str.ToString());
                result = new JsonResult(clConnObj.DataTableToJSON((await clConnObj.getDataSetAsync("[sExamination].[pGetSubGroups]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, 4, abc.Id.Value.ToString()), clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, 4, abc.FlagType.Value.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()))).Tables[0]));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Saves one annexure row from a JSON body and returns the refreshed list for its parent
        /// record. There is no try/catch here: a missing member, a null string reaching Trim, or an
        /// unparsable number or date makes the handler throw.
        /// </summary>
        public JsonResult OnPostSelectFollwupList([FromBody] object str)
        {
            dynamic Requestdata = JObject.Parse(str.ToString());
            string AnnextureId = Requestdata.AnnextureId.Value;
            string HiddenFieldId = Requestdata.HiddenFieldId.Value;
            string Name = Requestdata.Name.Value;
            string Age = Requestdata.Age.Value;
            string Gender = Requestdata.Gender.Value;
            string Address = Requestdata.Address.Value;
            string Occupation = Requestdata.Occupation.Value;
            string NatureofJob = Requestdata.natureofJob.Value;
            string NatureAndExtantOfInjury = Requestdata.NatureandExtantOfInjury.Value;
            string InjuryTime = Requestdata.InjuryTime.Value;
            string InjuryDatestring = Requestdata.InjuryDate.Value;
            string HazardProcess = Requestdata.HazardProcess.Value;
            string DangerousOperation = Requestdata.DangerousOperation.Value;
            string Job = Requestdata.Job.Value;
            string TimeOfStartingWork = Requestdata.TimeOfStartingWork.Value;
            string TravellingType = Requestdata.TravellingType.Value;
            string EmergencyRemark = Requestdata.EmergencyRemark.Value;
            string RelatedtoBusiness = Requestdata.RelatedtoBusiness.Value;
            string TreatedDoctorName = Requestdata.TreatedDoctorName.Value;
            string DispensaryName = Requestdata.DispensaryName.Value;
            // The boolean members are cast straight from their JSON values, so they must be JSON
            // booleans.
            bool IsExplotion = Requestdata.IsExplotion.Value;
            bool IsFire = Requestdata.isFire.Value;
            bool IsChecmical = Requestdata.IsChecmical.Value;
            bool IsDisable48 = Requestdata.IsDisabled.Value;
            bool IsAttendEmergency = Requestdata.isAttendEmergency.Value;
            bool IsTravelling = Requestdata.IsTravelling.Value;
            FormAccidentWithInjuryAnnexure AnnextureObj = new FormAccidentWithInjuryAnnexure();
            long result = 0;            
            // An empty AnnextureId gives id 0, which marks the row as new.
            if (!string.IsNullOrEmpty(AnnextureId))
            {
                AnnextureObj.Id = long.Parse(AnnextureId);
            }
            else
            {
                AnnextureObj.Id = 0;
            }
            
            AnnextureObj.Name = Name.Trim();
            AnnextureObj.Age = Age.Trim();
            AnnextureObj.Address = Address.Trim();
            AnnextureObj.Occupation = Occupation.Trim();
            AnnextureObj.NatureOfJob = NatureofJob.Trim();
            AnnextureObj.NatureAndExtant = NatureAndExtantOfInjury.Trim();
            AnnextureObj.InjuryTime = InjuryTime.Trim();
            if (!string.IsNullOrEmpty(InjuryDatestring))
            {                
                // Parsed with the current culture. An empty string leaves the date null instead of
                // failing.
                AnnextureObj.InjuryDate = Convert.ToDateTime(InjuryDatestring);
            }
            else
            {
                AnnextureObj.InjuryDate = null;
            }
            AnnextureObj.HazardouProcess = HazardProcess.Trim();
            AnnextureObj.DangerousOperation = DangerousOperation.Trim();
            AnnextureObj.Job = Job.Trim();
            AnnextureObj.TimeOfStartingWork = TimeOfStartingWork.Trim();
            AnnextureObj.TravellingType = TravellingType.Trim();
            AnnextureObj.EmergecyRemark = EmergencyRemark.Trim();
            AnnextureObj.RelatedToBusiness = RelatedtoBusiness.Trim();
            AnnextureObj.TreatedDoctorName = TreatedDoctorName.Trim();
            AnnextureObj.DispensaryName = DispensaryName.Trim();
            AnnextureObj.IsExplostion = IsExplotion;
            AnnextureObj.IsFire = IsFire;
            AnnextureObj.IsChemical = IsChecmical;
            AnnextureObj.IsDisable48 = IsDisable48;
            AnnextureObj.IsAttendEmergency = IsAttendEmergency;
            AnnextureObj.IsTravelling = IsTravelling;
            AnnextureObj.CreatedUserId = SecuritySession.UserProfile.UserId;
            AnnextureObj.UpdatedUserId = SecuritySession.UserProfile.UserId;
            // Gender is optional. Empty or non-positive values become 0. For example, "2" gives
            // GenderId 2 and "0" gives 0, while non-numeric text throws from int.Parse.
            if ((!string.IsNullOrEmpty(Gender)) && (int.Parse(Gender) > 0))
            {
                AnnextureObj.GenderId = int.Parse(Gender); 
            }
            else
            {
                AnnextureObj.GenderId =0;
            }
            AnnextureObj.OrgId = SecuritySession.UserProfile.OrgId;
            AnnextureObj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // Links the row to its parent accident. When HiddenFieldId is empty,
            // AccidentWithInjuryId keeps its default value.
            if (!string.IsNullOrEmpty(HiddenFieldId))
            {
                AnnextureObj.AccidentWithInjuryId=Convert.ToInt64(HiddenFieldId);
            }            
            
            // The same save call is used whether Id is 0 or an existing row id.
            result = MasterServiceClient.CreateFormAccidentWithInjuryAnnexure(AnnextureObj);
            if (result > 0)
            {
                // On success the parent's rows are reloaded into the session and then copied into
                // the returned property. On failure the property is returned without being filled
                // by this handler.
                SafetySession.FormAccidentWithInjuryAnnexureDatalist = AnnexureLoadData(AnnextureObj.AccidentWithInjuryId);
                AvailableFormAccidentWithInjuryAnnexureDataBind();
            }
            return new JsonResult(lstFormAccidentWithInjuryAnnexure);
        }

        public JsonResult OnPostSelectAnnextureList([FromBody] object str)
        {
            dynamic Requestdata = JObject.Parse(str.ToString());
            return new JsonResult(1);
        }

        /// <summary>
        /// Create or Ipdate Accident
        /// </summary>
        private void CreateOrUpdateAccident()
        {
            // Checks run in order and stop at the first failure: time, date, then the five counts.
            // Each failure leaves only an ErrorMessage and saves nothing.
            if (string.IsNullOrEmpty(AccidentTime))
            {
                TempData["ErrorMessage"] = "Enter Accident Time";
                return;
            }
            if (string.IsNullOrEmpty(AccidentDate))
            {
                TempData["ErrorMessage"] = "Select Accident Date";
                return;
            }

            if (!string.IsNullOrEmpty(TotalNoOfPersonAffected))
            {
                // Only the upper bound is checked. For example, "9999" passes, "10000" is refused,
                // and "-5" passes. Non-numeric text makes int.Parse throw, which reaches OnPost's
                // catch.
                if (int.Parse(TotalNoOfPersonAffected) >= 10000)
                {
                    TempData["ErrorMessage"] = "Enter valid Total No of Person Affected";
                    return;
                }
            }
            if (!string.IsNullOrEmpty(InsideKilled))
            {
                if (int.Parse(InsideKilled) >= 10000)
                {
                    TempData["ErrorMessage"] = "Enter valid Inside Killed value";
                    return;
                }
            }

            if (!string.IsNullOrEmpty(InsideInjured))
            {
                if (int.Parse(InsideInjured) >= 10000)
                {
                    TempData["ErrorMessage"] = "Enter valid Inside Injured value";
                    return;
                }
            }

            if (!string.IsNullOrEmpty(OutsideKilled))
            {
                if (int.Parse(OutsideKilled) >= 10000)
                {
                    TempData["ErrorMessage"] = "Enter valid Outside Killed value";
                    return;
                }
            }

            if (!string.IsNullOrEmpty(OutsideInjured))
            {
                if (int.Parse(OutsideInjured) >= 10000)
                {
                    TempData["ErrorMessage"] = "Enter valid Outside Injured value";
                    return;
                }
            }

            // Maps the bound properties onto the business object. Counts left empty keep the
            // object's defaults instead of being parsed.
            FormAccidentWithInjury FormAccidentWithInjuryObj = new FormAccidentWithInjury();
            FormAccidentWithInjuryObj.AccidentTime = AccidentTime; 
            if (!string.IsNullOrEmpty(AccidentDate))
            {
                FormAccidentWithInjuryObj.AccidentDate = Convert.ToDateTime(AccidentDate);
            }
            FormAccidentWithInjuryObj.AccidentType = AccidentType;
            FormAccidentWithInjuryObj.Witness1Address = Witness1Address;
            FormAccidentWithInjuryObj.Witness1Name = Witness1Name;
            FormAccidentWithInjuryObj.Witness2Address = Witness2Address;
            FormAccidentWithInjuryObj.Witness2Name = Witness2Name;
            FormAccidentWithInjuryObj.CauseOfAccident = CauseOfAccident;
            FormAccidentWithInjuryObj.NatureAndExtant = NatureAndExtentOfInjury;

            if (!string.IsNullOrEmpty(TotalNoOfPersonAffected))
            {
                FormAccidentWithInjuryObj.TotalNoOfPersonAffected = Convert.ToInt32(TotalNoOfPersonAffected);
            }

            if (!string.IsNullOrEmpty(OutsideKilled))
            {
                FormAccidentWithInjuryObj.OutsideKilled = Convert.ToInt32(OutsideKilled);
            }

            if (!string.IsNullOrEmpty(OutsideInjured))
            {
                FormAccidentWithInjuryObj.OutsideInjured = Convert.ToInt32(OutsideInjured);
            }

            if (!string.IsNullOrEmpty(InsideKilled))
            {
                FormAccidentWithInjuryObj.InsideKilled = Convert.ToInt32(InsideKilled);
            }

            if (!string.IsNullOrEmpty(InsideInjured))
            {
                FormAccidentWithInjuryObj.InsideInjured = Convert.ToInt32(InsideInjured);
            }
            FormAccidentWithInjuryObj.AccidentRemark = AccidentRemark;
            FormAccidentWithInjuryObj.PlaceofIncident=PlaceofIncident;
            FormAccidentWithInjuryObj.IsChemical = IsChemical;
            FormAccidentWithInjuryObj.IsFire = IsFire;
            FormAccidentWithInjuryObj.IsExplostion = IsExplosion;
            FormAccidentWithInjuryObj.CreatedUserId = SecuritySession.UserProfile.UserId;
            FormAccidentWithInjuryObj.UpdatedUserId = SecuritySession.UserProfile.UserId;
            FormAccidentWithInjuryObj.ActivityWAccident = ActivityWhileAccident;
            // Substance text is kept only for explosions. This clears any value left in the field
            // when the box is unchecked.
            if (IsExplosion)
            {
                FormAccidentWithInjuryObj.Substanceemitted = Substanceemitted;
            }
            else
            {
                FormAccidentWithInjuryObj.Substanceemitted = string.Empty;
            }
            if (ShiftId > 0)
            {
                FormAccidentWithInjuryObj.ShiftId = ShiftId;
            }
            else
            {
                FormAccidentWithInjuryObj.ShiftId = 0;
            }            
            FormAccidentWithInjuryObj.OrgId = SecuritySession.UserProfile.OrgId;
            FormAccidentWithInjuryObj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // An empty hidden id leaves Id at its default, which sends the record down the create
            // path below.
            if (!string.IsNullOrEmpty(IdHiddenField)) 
            {
                FormAccidentWithInjuryObj.Id = Convert.ToInt64(IdHiddenField);
            }
                        
            long result = 0;
            // Id 0 means create and any other value means update. Both calls return a positive id
            // on success.
            if (FormAccidentWithInjuryObj.Id == 0)
            {
                result = MasterServiceClient.CreateFormAccidentWithInjury(FormAccidentWithInjuryObj);
            }
            else
            {
                result = MasterServiceClient.UpdateFormAccidentWithInjury(FormAccidentWithInjuryObj);
            }
            if (result > 0)
            {
                // Writing the returned id back lets OnPost reload the record, including a record
                // that was just created.
                IdHiddenField= result.ToString();
                // FormAccidentWithInjuryObj.Id still holds the id from before the save, so this
                // picks the created message or the updated message.
                if (FormAccidentWithInjuryObj.Id == 0)
                {
                    TempData["Message"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101");
                }
                else
                {
                    TempData["Message"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0102");
                }                
            }
            else
            {
                TempData["ErrorMessage"] = "Error In Creation";
            }
        }

        /// <summary>
        /// Loads one record by id into the bound properties and stages its annexure rows. When
        /// nothing matches, the fields stay as they were and the session list stays null.
        /// </summary>
        private void AssignValuesToControls(long Id)
        {
            // Clears rows left from an earlier load, so a failed lookup does not show another
            // record's annexures.
            SafetySession.FormAccidentWithInjuryAnnexureDatalist = null;
            // The date range runs from the SQL Server minimum date to DateTime.MaxValue, so the
            // date filter drops nothing and only the id decides the match. StoreLocationId is left
            // unset, so LoadData passes its default.
            FormAccidentWithInjury refenceObj = new FormAccidentWithInjury
            {
                Id = Id,
                OrgId = SecuritySession.UserProfile.OrgId,
                AccidentFromDate = DateTime.Parse(System.Data.SqlTypes.SqlDateTime.MinValue.ToString()),
                AccidentToDate = DateTime.MaxValue
            };

            var lst = LoadData(refenceObj);

            // Only the first matching row is used.
            if (lst.Count >= 1)
            {
                IdHiddenField = lst[0].Id.ToString();
                AccidentTime = lst[0].AccidentTime;
                // Formatted as a short date in the current culture, the same culture
                // CreateOrUpdateAccident parses with on the next save.
                AccidentDate = lst[0].AccidentDate.ToShortDateString();
                PlaceofIncident = lst[0].PlaceofIncident;
                AccidentRemark = lst[0].AccidentRemark;
                IsChemical = lst[0].IsChemical;
                IsExplosion = lst[0].IsExplostion;
                IsFire = lst[0].IsFire;
                if (lst[0].ShiftId > 0)
                {
                    ShiftId = lst[0].ShiftId;
                }
                AccidentType = lst[0].AccidentType;
                Witness1Address = lst[0].Witness1Address;
                Witness2Address = lst[0].Witness2Address;
                Witness1Name = lst[0].Witness1Name;
                Witness2Name = lst[0].Witness2Name;
                CauseOfAccident = lst[0].CauseOfAccident;
                NatureAndExtentOfInjury = lst[0].NatureAndExtant;
                // The counts come back as text, so the form shows the stored values, including
                // zeros.
                TotalNoOfPersonAffected = lst[0].TotalNoOfPersonAffected.ToString();
                InsideInjured = lst[0].InsideInjured.ToString();
                InsideKilled = lst[0].InsideKilled.ToString();
                OutsideInjured = lst[0].OutsideInjured.ToString();
                OutsideKilled = lst[0].OutsideKilled.ToString();
                Substanceemitted = lst[0].Substanceemitted;
                ActivityWhileAccident = lst[0].ActivityWAccident;
                SafetySession.FormAccidentWithInjuryAnnexureDatalist = AnnexureLoadData(lst[0].Id);
                AvailableFormAccidentWithInjuryAnnexureDataBind();
            }
        }      

        /// <summary>
        /// Copies the staged session list into the bound property only when it has rows. Otherwise
        /// the property keeps whatever it already held. The session list must be non-null, which
        /// holds because every caller assigns it from AnnexureLoadData first.
        /// </summary>
        private void AvailableFormAccidentWithInjuryAnnexureDataBind()
        {
            if (SafetySession.FormAccidentWithInjuryAnnexureDatalist.Count > 0)
            {
                lstFormAccidentWithInjuryAnnexure = SafetySession.FormAccidentWithInjuryAnnexureDatalist;
            }
        }

        private List<FormAccidentWithInjuryAnnexure> AnnexureLoadData(long AccidentWithInjuryId)
        {
            return MasterServiceClient.GetFormAccidentWithInjuryAnnexureRecords(AccidentWithInjuryId);
        }

        /// <summary>
        /// Uses the session's organisation id instead of the OrgId on the passed object. The id,
        /// date range and store location come from the object.
        /// </summary>
        private List<FormAccidentWithInjury> LoadData(FormAccidentWithInjury FormAccidentWithInjuryData)
        {
            return MasterServiceClient.GetFormAccidentWithInjuryRecords(FormAccidentWithInjuryData.Id, FormAccidentWithInjuryData.AccidentFromDate, FormAccidentWithInjuryData.AccidentToDate, SecuritySession.UserProfile.OrgId, FormAccidentWithInjuryData.StoreLocationId);
        }

        /// <summary>
        /// Deletes the record and its annexures, then always redirects to the Create page. Without
        /// delete permission it stops at once with an error message.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string id)
        {
            try
            {
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                    return RedirectToPage("Create");
                }
                long result = 0;
                if (!string.IsNullOrEmpty(id))
                {
                    // The id arrives encoded, like the GET id. When it is empty or not positive,
                    // no delete runs and result stays 0.
                    id = LordeFen.Core.Common.Common.Decode(id);
                    if (long.Parse(id) > 0)
                    {
                        result = MasterServiceClient.DeleteFormAccidentWithInjuryALLRecord(long.Parse(id));
                    }
                }
                // The nested checks map the result onto the shared result codes: dependency,
                // failure or success. A value matching none of them sets no message at all.
                if (result != (int)BaseFrameworkBE.ResultHandler.Dependency)
                {
                    if (result != (int)BaseFrameworkBE.ResultHandler.Fail)
                    {
                        if (result == (int)BaseFrameworkBE.ResultHandler.Success)
                        {
                            TempData["Message"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0103");
                            // After a successful delete, the staged annexure list is rebuilt for
                            // parent id 0.
                            SafetySession.FormAccidentWithInjuryAnnexureDatalist = AnnexureLoadData(0);
                            AvailableFormAccidentWithInjuryAnnexureDataBind();
                            // The audit entry is written only on success and uses the hidden id
                            // from the posted form.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SafetyScreenId.Incident.FormAccidentWithInjury, "Delete", 0, "Id-" + IdHiddenField, 3, 2023, false, false, null);
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0108");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0104");
                }
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return RedirectToPage("Create");
        }

        /// <summary>
        /// Builds the report request for the main form and always asks for PDF output.
        /// HiddenFieldId is passed to the report as given, without decoding.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string HiddenFieldId)
        {
            ReportDetail requestData = new ReportDetail();
            GetReportDetail(HiddenFieldId, requestData);
            requestData.ViewMode = "PDF";
            // The report id passed here must match the one set in GetReportDetail and
            // GetParameters. The three values are written separately, so all of them have to
            // change together.
            var json = await commonFunction.GetReportDetail(requestData, 10021);
            return new JsonResult(json);
        }

        private void GetReportDetail(string HiddenFieldId, ReportDetail reportDetailData)
        {
            // Names the main-form stored procedure, its table and its dataset type. The report id
            // here is repeated in GetParameters.
            reportDetailData.Id = 10021;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc sProcData1 = new ReportSProc();
            reportDetailData.DataSetName = "AccidentWithInjuryForm";
            sProcData1.Name = "[sExamination].[pRptAccidentWithInjuryForm]";
            sProcData1.TableName = "pRptAccidentWithInjuryForm";
            sProcData1.Parameters = GetParameters(HiddenFieldId);
            reportDetailData.SProc.Add(sProcData1);
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Safety.Incident.AccidentWithInjuryForm);
            reportDetailData.ReportType = default(BaseFrameworkBE.ReportType);
            reportDetailData.ReportOrientation = BaseFrameworkBE.ReportOrientation.Portrait;
        }
        /// <summary>
        /// Returns three parameters in this order: store location, report id and record id. All
        /// three are typed as strings, whatever their source type.
        /// </summary>
        private List<ReportParameter> GetParameters(string HiddenFieldId)
        {
            List<ReportParameter> reportParameterData = new List<ReportParameter>();
            ReportParameter reportParameterDataParameters = null;
            reportParameterDataParameters = new ReportParameter();
            reportParameterDataParameters.Name = "@rStoreLocationId";
            reportParameterDataParameters.Value = Convert.ToString(SecuritySession.UserProfile.StoreLocationId);
            reportParameterDataParameters.Type = DbType.String;
            reportParameterData.Add(reportParameterDataParameters);
            reportParameterDataParameters = new ReportParameter();
            reportParameterDataParameters.Name = "@rReportId";
            reportParameterDataParameters.Value = 10021;
            reportParameterDataParameters.Type = DbType.String;
            reportParameterData.Add(reportParameterDataParameters);

            reportParameterDataParameters = new ReportParameter();
            reportParameterDataParameters.Name = "@rId";
            reportParameterDataParameters.Value = HiddenFieldId;
            reportParameterDataParameters.Type = DbType.String;
            reportParameterData.Add(reportParameterDataParameters);

            return reportParameterData;
        }

        /// <summary>
        /// Builds the report request for one annexure row. The view mode comes from the user
        /// configuration flag, and a null value is read as false, giving Screen. Text other than
        /// true or false makes Convert.ToBoolean throw, and there is no catch here.
        /// </summary>
        public async Task<JsonResult> OnGetProcessReport(string IdAnnexure)
        {
            ReportDetail requestData = new ReportDetail();
            GetAnnexureReportDetail(IdAnnexure, requestData);
            bool isShowReportInPdf = Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (isShowReportInPdf)
            {
                requestData.ViewMode = "PDF";
            }
            else
            {
                requestData.ViewMode = "Screen";
            }
            var json = await commonFunction.GetReportDetail(requestData, 10023);
            return new JsonResult(json);
        }

        /// <summary>
        /// Same shape as GetReportDetail but aimed at the annexure procedure and dataset. This one
        /// also records the current user as PrintedBy.
        /// </summary>
        private void GetAnnexureReportDetail(string IdAnnexure, ReportDetail reportDetailData)
        {
            reportDetailData.Id = 10023;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc sProcData1 = new ReportSProc();
            sProcData1.Name = "[sExamination].[pRptAccidentWithInjuryAnnexure]";
            reportDetailData.DataSetName = "AccidentWithInjuryAnnexure";
            sProcData1.TableName = "pRptAccidentWithInjuryAnnexure";
            sProcData1.Parameters = GetAnnexureParameters(IdAnnexure);
            reportDetailData.SProc.Add(sProcData1);
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.Safety.Incident.AccidentWithInjuryAnnexure);
            reportDetailData.ReportType = default(BaseFrameworkBE.ReportType);
            reportDetailData.ReportOrientation = BaseFrameworkBE.ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }
        /// <summary>
        /// Mirrors GetParameters, with the annexure report id and the annexure row id as the last
        /// parameter.
        /// </summary>
        private List<ReportParameter> GetAnnexureParameters(string IdAnnexure)
        {
            List<ReportParameter> reportParameterData = new List<ReportParameter>();
            ReportParameter reportParameterDataParameters = null;
            reportParameterDataParameters = new ReportParameter();
            reportParameterDataParameters.Name = "@rStoreLocationId";
            reportParameterDataParameters.Value = Convert.ToString(SecuritySession.UserProfile.StoreLocationId);
            reportParameterDataParameters.Type = DbType.String;
            reportParameterData.Add(reportParameterDataParameters);
            reportParameterDataParameters = new ReportParameter();
            reportParameterDataParameters.Name = "@rReportId";
            reportParameterDataParameters.Value = 10023;
            reportParameterDataParameters.Type = DbType.String;
            reportParameterData.Add(reportParameterDataParameters);

            reportParameterDataParameters = new ReportParameter();
            reportParameterDataParameters.Name = "@rId";
            reportParameterDataParameters.Value = IdAnnexure;
            reportParameterDataParameters.Type = DbType.String;
            reportParameterData.Add(reportParameterDataParameters);

            return reportParameterData;
        }

        /// <summary>
        /// Deletes one annexure row from a JSON body and returns the parent's refreshed list.
        /// Errors are logged and the property is returned as it stands.
        /// </summary>
        public async Task<JsonResult> OnPostDeleteAnnextureData([FromBody] object str)
        {
            try
            {
                dynamic abc = JObject.Parse(str.ToString());
                long result = 0;
                string AnnexureId = abc.AnnextureId.Value;
                string HiddenFieldId = abc.IdHiddenField.Value;
                // An empty or non-positive AnnextureId skips the delete and leaves result at 0,
                // which then goes through the same result-code checks.
                if (!string.IsNullOrEmpty(AnnexureId))
                {
                    if (long.Parse(AnnexureId) > 0)
                    {
                        result = MasterServiceClient.DeleteRecord(long.Parse(AnnexureId));
                    }
                }
                if (result != (int)BaseFrameworkBE.ResultHandler.Dependency)
                {
                    if (result != (int)BaseFrameworkBE.ResultHandler.Fail)
                    {
                        if (result == (int)BaseFrameworkBE.ResultHandler.Success)
                        {
                            TempData["Message"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0103");
                            // A null IdHiddenField converts to 0, while empty text makes
                            // Convert.ToInt64 throw, which is caught below.
                            SafetySession.FormAccidentWithInjuryAnnexureDatalist = AnnexureLoadData(Convert.ToInt64(HiddenFieldId));
                            AvailableFormAccidentWithInjuryAnnexureDataBind();
                            // This audit entry carries no record id, unlike the one for a
                            // whole-record delete.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SafetyScreenId.Incident.FormAccidentWithInjury, "Delete", 0, "", 3, 2023, false, false, null);
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0108");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0104");
                }
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Holds the reloaded rows only if the successful delete left any rows behind. In every
            // other case the property is returned without being set by this handler.
            return new JsonResult(lstFormAccidentWithInjuryAnnexure);
        }
    }
}
