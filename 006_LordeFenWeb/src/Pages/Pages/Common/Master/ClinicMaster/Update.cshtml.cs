/*
 * Razor Pages handler for editing one clinic record and its doctor rows, using the connection
 * string from the base class for every database helper. A GET decodes the id from the query and
 * loads the clinic into the bound model. POST saves the bound clinic, applies the posted doctor
 * JSON when the save reports "1", and puts the outcome in TempData. Other POST handlers answer
 * AJAX calls with JSON: fetching or deleting one doctor row and searching areas. Edit and delete
 * rights are read once in the constructor and checked by the handlers before any change.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Rendering;
using Serilog;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LordeFen.Web.Pages.Pages.Common.Master.ClinicMaster
{
    /// <summary>
    /// Each request gets a new instance, so AllowEdit and AllowDelete are recomputed from the
    /// current user's permissions every time.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by the value from getconnectionstring, so the injected
        /// options are only passed on to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Holds the numeric clinic id after a load, a validation or a successful save, so the page
        /// can use it when it re-renders.
        /// </summary>
        public int DoctordetailsUpdateid { get; set; }
        /// <summary>
        /// Bound on POST, so OnPost, OnPostDelete and the validation method read the submitted form
        /// values rather than anything loaded in OnGet.
        /// </summary>
        [BindProperty]
        public LordeFen.Core.Application.MasterBE.ClinicMaster ClinicMaster { get; set; }
        public UpdateModel

   (IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) :
            base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle, which needs the connection string to look up the
            // screen title.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = this.SetScreenTitle(CommonScreenId.Master.ClinicMaster, strConnectionString);
            GetPermission();
        }
        /// <summary>
        /// Each access builds a new CommonClinicMaster over the current connection string, so
        /// nothing is cached between calls.
        /// </summary>
        public CommonClinicMaster commonClinic
        {
            get
            {
                return new CommonClinicMaster(strConnectionString);
            }
        }
        public CommonUtilityDB commonUtilityDB
        {
            get
            {
                return new CommonUtilityDB(strConnectionString);
            }
        }

        /// <summary>
        /// Delete and update rights are checked separately, so a user can have one without the
        /// other.
        /// </summary>
        private void GetPermission()
        {
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.ClinicMaster, PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.ClinicMaster, PermissionType.Delete);
        }
        /// <summary>
        /// On any failure, including an id that does not decode or parse, the exception is logged,
        /// an error goes into TempData and ClinicMaster stays null.
        /// </summary>
        public async Task OnGet(string id)
        {
            try
            {
                // The id arrives encoded, matching the Encode calls used in the redirects back to
                // this page; Convert.ToInt32 throws if the decoded text is not numeric.
                id = LordeFen.Core.Common.Common.Decode(id);
                this.DoctordetailsUpdateid = Convert.ToInt32(id);
                var ClinicMasterParam = new LordeFen.Core.Application.MasterBE.ClinicMaster
                {
                    Id = Convert.ToInt32(id),
                    OrgId = SecuritySession.UserProfile.OrgId,
                    LocationId = SecuritySession.UserProfile.LocationId
                };
                // The lookup is limited to the signed-in user's organisation and location.
                this.ClinicMaster = await commonClinic.GetClinicMaster(ClinicMasterParam);

             
            }
            catch (Exception Ex)

            {
                Serilog.Log.Error(Ex, Ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
            }

        }
        /// <summary>
        /// The posted body must look like {"requestData":{"ID":...}}; a missing ID turns into an
        /// empty string and fails in Convert.ToInt32, which the catch turns into a null JSON
        /// result.
        /// </summary>
        public async Task<JsonResult> OnPostDetailDoctorById([FromBody] object obj)
        {
            JObject requestObject = JObject.Parse(obj.ToString());
            var orgId = requestObject["requestData"]?["ID"]?.ToString();
            try
            {
                // The doctor details are returned only if a clinic with this Id exists in the
                // user's organisation; otherwise the client gets null.
                if (await commonClinic.GetClinicMaster(new LordeFen.Core.Application.MasterBE.ClinicMaster { Id = Convert.ToInt32(orgId), OrgId = SecuritySession.UserProfile.OrgId }) == null) return new JsonResult(null);
                var data=await commonClinic.GetClinicDetailById(orgId) ;
                return new JsonResult(data);
                 
               
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                TempData["ErrorMessage"] = "Error in Loading Data";
                return new JsonResult(null);
            }
        }
        /// <summary>
        /// Every path except the referral redirect returns Page(), so the bound form is shown again
        /// with the TempData message.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!this.AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                return Page();
            }
            if (ModelState.IsValid)
            {

                // Also loads DoctorDetails from the posted JSON; given the code below, this method
                // never returns false.
                if (!ValidateDoctornameAndSpecDetails())
                {
                    return Page();
                }

                try
                {
                    

                    // Before a clinic is marked obsolete, its doctor-detail row is checked for
                    // references; if it is referenced, the save is skipped and the user is sent
                    // back to the page.
                    if(ClinicMaster.IsObsolete ==true)
                    {
                        var objCommonReferenceIntigrity = new CommonUtility
                        {
                            TableEnumValue = TableEnum.DoctorDetail,
                            IsScreenNameReturn = false,
                            TableRowId = Convert.ToInt32(ClinicMaster.Id)
                        };


                        var ValidateReferedIntigrity = await commonUtilityDB.CheckForReferalIntigrity(objCommonReferenceIntigrity);

                        if (ValidateReferedIntigrity == true)
                        {

                            TempData["ErrorMessage"] = "Reffered Record Cannot be Inactive";


                            return RedirectToPage("./Update", new { id = Core.Common.Common.Encode(ClinicMaster.Id.ToString()) });
                        }
                    }

                    

                    // The result is indexed by "Id" and "TempData": "1" means success and "2"
                    // means a handled failure, and each comes with a message.
                    var newlycreatedId = await commonClinic.SaveClinicMaster(ClinicMaster);

                    // The form JSON is parsed again so the doctor list passed to
                    // updateDoctorDetails reflects the posted rows; a parse error is only written
                    // to the console.
                    if (!string.IsNullOrEmpty(Request.Form["DoctorDetailsJsonUpdate"]))
                    {
                        try
                        {
                            ClinicMaster.DoctorDetails = JsonConvert.DeserializeObject<List<DoctorDetailBE>>(Request.Form["DoctorDetailsJsonUpdate"]);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("JSON Deserialization Error: " + ex.Message);
                        }
                    }


                    var id = ClinicMaster.Id.ToString();
                    // Doctor rows are written only after the clinic save reports "1"; a "2" result
                    // leaves them unchanged.
                    if (newlycreatedId != null && newlycreatedId["Id"].ToString() == "1")
                    {
                        var doctorRes = await commonClinic.updateDoctorDetails(id, ClinicMaster);
                    }



                    if (newlycreatedId != null)
                    {
                        this.DoctordetailsUpdateid = ClinicMaster.Id;

                        if (newlycreatedId["Id"].ToString() == "1")
                        {
                            TempData["Message"] = newlycreatedId["TempData"].ToString();

                        }
                        if (newlycreatedId["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = newlycreatedId["TempData"].ToString();
                        }

                    }

                }

                catch (Exception Ex)
                {
                    Serilog.Log.Error(Ex, Ex.Message);
                    TempData["ErrorMessage"] = "Error in Updating Data";
                }
            }
            return Page();

        }
        /// <summary>
        /// Nothing happens unless the bound Id is positive and the user may delete; in that case it
        /// falls through to the redirect back to Update.
        /// </summary>
        public async Task<ActionResult> OnPostDelete()
        {
            try
            {
                if (this.ClinicMaster.Id > 0 && this.AllowDelete)
                {
                    var ResValue = 0;
                     

                    // Despite its name, Id holds the organisation id, which is passed as the first
                    // argument alongside the clinic id.
                    var Id = SecuritySession.UserProfile.OrgId;
                    var Id1 = await commonClinic.DeleteClinicMaster(Id, this.ClinicMaster.Id);
                    ResValue = Id1;

                    // 1 means deleted, 0 a failed deletion and -101 a referenced record; any other
                    // value sets no message.
                    if (ResValue == 1)
                    {
                        TempData["Message"] = "Deleted Successfully";

                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId,
                                (int)CommonScreenId.Master.ClinicMaster, "Delete",
                                0, "Id - " + this.ClinicMaster.Id.ToString(),
                                3, 2023);

                        return RedirectToPage("./Create");

                    }
                    else if (ResValue == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (ResValue == -101)
                    {
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                    }
                }
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }

            // Used after a failed or refused delete and after an exception, so the user goes back
            // to the same clinic.
            return RedirectToPage("./Update", new { id = Core.Common.Common.Encode(this.ClinicMaster.Id.ToString()) });

        }
       

        /// <summary>
        /// On success the search result is returned as JSON; after an exception the handler returns
        /// Page() instead.
        /// </summary>
        public async Task<IActionResult> OnPostAreaList([FromBody] object formData)
        {
            try
            {
                // Deserialize formData to get the search parameters
                var searchParams = JsonConvert.DeserializeObject<dynamic>(formData.ToString());
                var clinicResults = await commonClinic.GetAreaList(searchParams);
                return new JsonResult(clinicResults);
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }

            return Page();
        }
        /// <summary>
        /// The body must contain deleteData.ID, and a missing or empty ID gives "Invalid ID" before
        /// the permission check.
        /// </summary>
        public async Task<JsonResult> OnPostDeleteDoctorById([FromBody] object obj)
        {
            try
            {
                JObject requestObject = JObject.Parse(obj.ToString());
                var orgId = requestObject["deleteData"]?["ID"]?.ToString();

                if (string.IsNullOrEmpty(orgId))
                {
                    return new JsonResult(new { success = false, message = "Invalid ID" });
                }

                if (!this.AllowDelete)
                {
                    return new JsonResult(new { success = false, message = "Permission Denied" });
                }

                int resultValue = await commonClinic.DeleteClinicDetailById(orgId);
                // Any positive count from the delete counts as success, for example 1 gives
                // success true and 0 gives false.
                return new JsonResult(new { success = resultValue > 0 });
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                return new JsonResult(new { success = false, message = "Error deleting doctor" });
            }
        }

        /// <summary>
        /// Sets DoctordetailsUpdateid from the bound clinic and copies the posted doctor JSON into
        /// ClinicMaster.DoctorDetails; bad JSON leaves the list as it was bound.
        /// </summary>
        public bool ValidateDoctornameAndSpecDetails()
        {
            DoctordetailsUpdateid = ClinicMaster.Id;
            if (!string.IsNullOrEmpty(Request.Form["DoctorDetailsJsonUpdate"]))
            {
                try
                {
                    ClinicMaster.DoctorDetails = JsonConvert.DeserializeObject<List<DoctorDetailBE>>(Request.Form["DoctorDetailsJsonUpdate"]);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("JSON Deserialization Error: " + ex.Message);
                }
            }

            return true;
        }

        

    }
}
