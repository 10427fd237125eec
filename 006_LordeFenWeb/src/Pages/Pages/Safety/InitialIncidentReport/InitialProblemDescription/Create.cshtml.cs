/*
 * Records an initial problem description for the incident held in the incident-log session. GET
 * confirms that the session is active, redirecting to the incident log list if not, and loads the
 * incident number for display. Both POST handlers build an InitialProblemDescription from the
 * bound form fields and pass it to ProblemDescriptionAddUpdate, along with the org, user and store
 * location from the security session. The number that comes back picks the TempData message and
 * decides whether the page redirects back to Create. AllowCreate is worked out in the constructor
 * from the D2 discipline's create permission, and OnPost reads it before saving.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using static LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialIncidentLogEnums;
using MHA = LordeFen.Core;
using IHTM = LordeFen.Infrastructure.Helper;
using InitialINC = LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using Initial= LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using InitialProblemDA= LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using CO = LordeFen.Core.Common;
using IB = LordeFen.Infrastructure.Helper;
using IGLICID = LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.IncidentTeamFormation;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.InitialProblemDescription
{
    using InitialProblemDescription = LordeFen.Core.Business.Safety.InitialIncidentReportBE.InitialProblemDescription;

    public class CreateModel : PageModel
    {

        public string Name { set; get; }
        [BindProperty]
        public string IncidentTime { set; get; }
        [BindProperty]
        public string IncidentNo { set; get; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int Id { set; get; }
        [BindProperty]
        public int ProblemDescriptionId { set; get; }
        [BindProperty]
        public DateTime CreatedDateTime { set; get; }
        [BindProperty]
        public int IncidentId { set; get; }
        [BindProperty]
        public int TypeId { set; get; }
        [BindProperty]
        public string IncidentLocation { get; set; }
        [BindProperty]
        public string ScreenName { set; get; }
        [BindProperty]
        public string FileName { set; get; }
        [BindProperty]
        public string IncidentName { set; get; }
        /// <summary>
        /// The value is kept as a string; the dd/MM/yyyy format applies only when the field is
        /// rendered for editing.
        /// </summary>
        [Required, BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public string FromDate { get; set; }

        [BindProperty]
        public string Location { set; get; }
        /// <summary>
        /// Filled by GetPermission while the model is being constructed; OnPost redirects without
        /// saving when it is false.
        /// </summary>
        [BindProperty]
        public bool AllowCreate { get; set; }
        [BindProperty]
        public DateTime CreatedUserId { set; get; }
        [BindProperty]
        public string Who { set; get; }
        [BindProperty]
        public string ProblemDescription { get; set; }
        [BindProperty]
        public int UpdateUserId { set; get; }
        [BindProperty]
        public string ProblemCause { get; set; }
        [BindProperty]
        public string How { set; get; }

        public IOptions<MHA.ConnectionStrings> strConnectionString { get; set; }




        /// <summary>
        /// strConnectionString must be assigned before GetPermission runs, because the
        /// InitialIncidentLog property builds its data-access object from it.
        /// </summary>
        public CreateModel(IOptions<MHA.ConnectionStrings> _strConnectionString,IConfiguration configuration,IHttpContextAccessor httpContextAccessor)
        {
            ScreenName = "Problem Description";
            strConnectionString = _strConnectionString;
            GetPermission();
          
        }

       
        /// <summary>
        /// Asks the incident log data layer whether the session's access type grants Create on
        /// discipline D2.
        /// </summary>
        public void GetPermission()
        {
            AllowCreate = InitialIncidentLog.GetDesciplinePermission(Disciplines.D2, PermissionType.Create, SessionHelper.InitialIncidentLogSession.IncidentLog_AccessType);
          
        }
        /// <summary>
        /// Every read builds a new data-access object over the same connection strings, so no state
        /// is carried from one call to the next.
        /// </summary>
        public InitialProblemDA.InitialProblemDescriptionDB IntialProblemDescriptionObject
        {

            get { return new InitialProblemDA.InitialProblemDescriptionDB(strConnectionString); }
        }
        public Initial.InitialIncidentLogDB InitialIncidentLog
        {
            get { return new Initial.InitialIncidentLogDB(strConnectionString); }
        }
        public CO.clConn clOnnObj
        {
            get { return new CO.clConn(strConnectionString); }
        }
        public IConfiguration Configuration { get; }
        /// <summary>
        /// A failure while loading the incident number is logged and the page still renders,
        /// leaving IncidentNo unset.
        /// </summary>
        public async Task<IActionResult> OnGetAsync()
        {
           
            try
            {
                if (!InitialIncidentLog.CheckIfIncidentLogSessionActive())
                {
                    return RedirectToPage("/Pages/Safety/InitialIncidentReport/IncidentLog/Index");
                }

                // The incident comes from the session, not from the request; the lookup below is
                // scoped to the user's org.
                IncidentId = SessionHelper.InitialIncidentLogSession.IncidentLog_Id;
                IGLICID.CommonIncidentTeamFormation igLIObj = new IGLICID.CommonIncidentTeamFormation(strConnectionString);
                IncidentNo = await igLIObj.LoadIncidentNo(IncidentId, SessionHelper.SecuritySession.UserProfile.OrgId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }

        public async Task<IActionResult> OnPost()

        {
            try
            {
                // Without create permission nothing is saved and the user is sent back to an empty
                // Create page.
                if (!AllowCreate)
                {
                    return RedirectToPage("./Create");
                }
                // Null text fields become empty strings so the data layer always receives non-null
                // text; Id is not set here.
                InitialProblemDescription InitialProblemDescription = new InitialProblemDescription
                {
                    IncidentTime = IncidentTime ?? "",
                    IncidentId = IncidentId,
                    IncidentLocation = IncidentLocation ?? "",
                    ProblemDescription = ProblemDescription ?? "",
                    ProblemCause = ProblemCause ?? "",
                    Who = Who ?? "", 
                    IsObsolete = IsObsolete,
                };

                // Positive result means created; -1 means failure, and the page re-renders with
                // the posted values; any other value, such as 0 or -2, is reported as an update.
                var IintialProblemDescriptionObject = await IntialProblemDescriptionObject.ProblemDescriptionAddUpdate(InitialProblemDescription, SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.StoreLocationId);

                if (IintialProblemDescriptionObject > 0)
                {
                    // TempData survives the redirect, so the message appears on the next GET of
                    // Create.
                    TempData["Message"] = "Problem Description Created successsfully";
                    return RedirectToPage("./Create");
                }
                else if (IintialProblemDescriptionObject == -1)
                {
                    TempData["ErrorMessage"] = "Error occcured";
                }
                else
                {
                    TempData["Message"] = "Updated Successfully";
                    return RedirectToPage("./Create");
                }
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();

        }


        /// <summary>
        /// Saves a file-linked entry through the same add-update routine, widening the int-bound Id
        /// and ProblemDescriptionId to long; the result is handled exactly as in OnPost.
        /// </summary>
        public async Task<IActionResult> OnPostInsertFile()
        {
            try
            {
                InitialProblemDescription InitialProblemDescription = new InitialProblemDescription
                {
                    Id = (long)Id,
                    ProblemDescriptionId = (long)ProblemDescriptionId,
                    FileName = FileName ?? "",
                    TypeId = TypeId,
                    ProblemCause = ProblemCause ?? "",
                    IsObsolete = IsObsolete,
                };


                var IintialProblemDescriptionObject = await IntialProblemDescriptionObject.ProblemDescriptionAddUpdate(InitialProblemDescription, SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.StoreLocationId);

                if (IintialProblemDescriptionObject > 0)
                {
                    TempData["Message"] = "Problem Description Created successsfully";
                    return RedirectToPage("./Create");
                }
                else if (IintialProblemDescriptionObject == -1)
                {
                    TempData["ErrorMessage"] = "Error occcured";
                }
                else
                {
                    TempData["Message"] = "Updated Successfully";
                    return RedirectToPage("./Create");
                }
            }
            catch(Exception ex)
            {
                // An exception is logged and the page re-renders with no TempData message set.
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();

        }
    }
}
