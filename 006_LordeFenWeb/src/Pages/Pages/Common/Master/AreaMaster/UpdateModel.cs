/*
 * Backs the page that edits or deletes one area. GET decodes the area id, loads the country list
 * and then the record, whose country and state drive loading of the matching state and city lists.
 * POST reloads the dropdowns and refuses to mark an area obsolete while it is referenced. It then
 * saves through AreaMasterCommon.CreateOrUpdateArea, redirecting to Create on success and back to
 * Update otherwise. The delete handler confirms the id belongs to the session organisation,
 * deletes through CommonUtilityDB and maps the result code to messages and an audit entry.
 * Permission flags computed in the constructor gate both POST handlers.
 */
#region Namespaces
#region General NameSpaces
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Application.MasterBE;
#endregion
#region Application Specific NameSpaces
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
#endregion
#endregion
namespace LordeFen.Web.Pages.Pages.Common.Master.AreaMaster
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Taken from configuration in the constructor and shared by every AreaMasterDB,
        /// AreaMasterCommon and CommonUtilityDB this page builds.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public AreaMasterDB AreaDBObject
        {
            get
            {
                return new AreaMasterDB(strConnectionString);
            }
        }
        public AreaMasterCommon _AreaMasterCommon
        {
            get
            {
                return new AreaMasterCommon(strConnectionString);
            }
        }
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public List<SelectListItem> StateList { get; set; }
        [BindProperty]
        public List<SelectListItem> CountryList { get; set; }
        [BindProperty]
        public List<SelectListItem> CityList { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int AreaId { get; set; }
        [BindProperty]
        public int StateId { get; set; }
        [BindProperty]
        public string State { get; set; }
        [BindProperty]
        public int CountryId { get; set; }
        [BindProperty]
        public int OrgId { get; set; }
        [BindProperty]
        public int CityId { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public string Country { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {

            // Errors are logged and swallowed. GetPermission runs before hdnNavId is parsed, so a
            // bad hdnNavId still leaves the flags set. A failure before GetPermission leaves
            // AllowEdit and AllowDelete false, and both POST handlers then return Forbid.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(CommonScreenId.Master.AreaMaster, strConnectionString);
                GetPermission();
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #region Security and Audit related
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.AreaMaster,
                PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.AreaMaster,
                PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.AreaMaster,
                PermissionType.Delete);
        }
        #endregion
        /// <summary>
        /// The id arrives encoded and is decoded first. int.Parse throws on a non-numeric result,
        /// which lands in the catch and redirects to Index with "Record Not Found". An id of zero
        /// or less skips loading and renders an empty form.
        /// </summary>
        public async Task<IActionResult> OnGet(string areaid)
        {
            try
            {
                areaid = LordeFen.Core.Common.Common.Decode(areaid);
                if (int.Parse(areaid) > 0)
                {
                    CountryList = await _AreaMasterCommon.LoadCountry(0);
                    await GetAreaDetails(Convert.ToInt32(areaid));
                }
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }
        public async Task<ActionResult> OnPost(string areaid)
        {
            // Permission is checked before any decoding or database call.
            if (!AllowEdit)
            {
                return Forbid();
            }
            try
            {
                 
                areaid = LordeFen.Core.Common.Common.Decode(areaid);
                // OnGetState and OnGetCity are called for their side effect of filling StateList
                // and CityList from the posted CountryId and StateId; their JsonResult values are
                // ignored.
                CountryList = await _AreaMasterCommon.LoadCountry(0);
                await OnGetState(CountryId);
                await OnGetCity(StateId);
                int retValue;
                retValue = await UpdateAreaMaster(areaid);
                // Only a return of 1 counts as saved and leads to the Create page; 0 falls through
                // to the redirect back to this record.
                if (retValue == 1)
                {
                    return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Redirects with the bound AreaId encoded again so the page reloads the stored record;
            // the TempData message set during the save is carried across the redirect.
            return RedirectToPage("./Update", "", new { areaid = LordeFen.Core.Common.Common.Encode(AreaId.ToString()), hdnNavId = hdnNavId });
        }
        /// <summary>
        /// Name and Id arrive encoded and are decoded first. The area must be found for the session
        /// organisation, otherwise the handler returns Forbid, so an id outside the user's
        /// organisation is refused before any delete.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Name,string Id)
        {
            if (!AllowDelete)
            {
                return Forbid();
            }
            try
            {

                Name = LordeFen.Core.Common.Common.Decode(Name);
                Id = LordeFen.Core.Common.Common.Decode(Id);
                if (await AreaDBObject.AreaExists(SecuritySession.UserProfile.OrgId, int.Parse(Id)) == null)
                {
                    return Forbid();
                }
                var comm = new CommonUtilityDB(strConnectionString);
                int retVal = 0;

                // DeleteRecord receives the table name as text and answers with a CommonErrorState
                // code.
                retVal = await comm.DeleteRecord(0, int.Parse(Id), "sCommon.tAreaMaster");
                // Only the Delete code writes the audit entry and redirects to Create; the error
                // and referred codes, and any unlisted value, fall through to the redirect back to
                // this record.
                switch (retVal)
                {
                    case (int)CommonErrorState.Error_Common: //error
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    case (int)CommonErrorState.Error_Referred: // referred
                        TempData["ErrorMessage"] = "Referred record cannot be Deleted";
                        break;
                    case (int)CommonErrorState.Delete: // delete

                        //Auditlog for Updates
                        await AuditHelper.CreateAuditActivityLog(Convert.ToInt32(SecuritySession.UserProfile.OrgId),
                            Convert.ToInt32(SecuritySession.UserProfile.UserId),
                            SecuritySession.UserProfile.SessionId, Convert.ToInt16(CommonScreenId.Master.AreaMaster),
                            "Delete", 0,
                            Name, 3, 2023,
                            false, false, null);

                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                }

            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Returns to the same record using the id encoded again for the query string.
            return RedirectToPage("./Update", "", new { areaid = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
        }
        public async Task<JsonResult> OnGetState(int countryId)
        {
            StateList = await _AreaMasterCommon.LoadStatesByCountyId(countryId);
            return new JsonResult(StateList);
        }
        public async Task<JsonResult> OnGetCity(int stateId)
        {
            CityList = await _AreaMasterCommon.LoadCitiesByStateId(stateId);
            return new JsonResult(CityList);
        }
        /// <summary>
        /// AreaExists is scoped by the session organisation, so an area from another organisation
        /// comes back null and only an error message is set. The state list is loaded from the
        /// record's CountryId and the city list from its StateId, so the dropdowns hold the options
        /// for the stored selection.
        /// </summary>
        public async Task GetAreaDetails(int areaid)
        {
            var areadata = await AreaDBObject.AreaExists(SecuritySession.UserProfile.OrgId, areaid);
            if (areadata != null)
            {
                Title = areadata.Title;
                AreaId = areadata.Id;
                CountryId = areadata.CountryId;
                StateList = await _AreaMasterCommon.LoadStatesByCountyId(CountryId);
                StateId = areadata.StateId;
                CityList = await _AreaMasterCommon.LoadCitiesByStateId(StateId);
                CityId = areadata.CityId;
                IsObsolete = areadata.IsObsolete;
                OrgId = areadata.OrgId;
            }
            else
            {
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
         
        
        /// <summary>
        /// Builds the record from the bound fields, taking Id from the decoded value and OrgId from
        /// the session. Returns 1 on success and 0 otherwise, and stores a TempData message on
        /// every path.
        /// </summary>
        private async Task<int> UpdateAreaMaster(string areaid)
        {
            var AreaMasterData = new LordeFen.Core.Application.MasterBE.AreaMaster();
            AreaMasterData.Title = Title;
            AreaMasterData.CityId = CityId;
            AreaMasterData.Id = Convert.ToInt32(areaid);
            AreaMasterData.OrgId = SecuritySession.UserProfile.OrgId;
            AreaMasterData.IsObsolete = IsObsolete;
            bool isReferedInTransaction = false;
            // Marking an area obsolete first asks IsReferedInTransaction and stops with an error
            // if the row is still referenced; clearing the flag skips this check.
            if (IsObsolete) //If user trying to set active status as "N'
            {
                isReferedInTransaction = await IsReferedInTransaction(Convert.ToInt32(AreaId));
                if (isReferedInTransaction) //If table row is used in any other screen, then user cannot make active status to 'N'
                {
                    TempData["ErrorMessage"] = "Referred record cannot be InActive";
                    return 0;
                }
            }

            IDictionary<string, string> result = null;
            result = await _AreaMasterCommon.CreateOrUpdateArea(AreaMasterData);

            // A status map with "Id" "1" returns 1 and one with "2" returns 0, each passing its
            // Tempvalue text on to TempData.
            if (result != null)
            {
                if (result["Id"].ToString() == "1")
                {
                    TempData["Message"] = result["Tempvalue"].ToString(); 
                    return 1;
                }
                if (result["Id"].ToString() == "2")
                {
                    TempData["ErrorMessage"] = result["Tempvalue"].ToString(); 
                    return 0;
                }
            }
            // Reached when the result is null or carries an Id other than "1" or "2".
            TempData["ErrorMessage"] = "Error in Updation"; 
            return 0;
        }
        /// <summary>
        /// Fills a CommonUtility request naming the area table and the row id, with
        /// IsScreenNameReturn set false, and returns whatever CheckForReferalIntigrity reports
        /// about references to that row.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB CommonUtilityDBObj = new CommonUtilityDB(strConnectionString);


            CommonUtility OU = new CommonUtility();
            OU.TableEnumValue = TableEnum.sCommonAreaMaster;
            OU.IsScreenNameReturn = false;
            OU.TableRowId = (long)Convert.ToInt32(tableRowId);
            bool ret = false;


            ret = await CommonUtilityDBObj.CheckForReferalIntigrity(OU);


            return ret;
        }
    }
}
