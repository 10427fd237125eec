/*
 * Backs a Razor page where a user sets alert recipients for one event at a time. On GET it moves
 * any flash messages from TempData into its properties and fills the manager-type and event
 * dropdowns. A save post sends the chosen event's emails, mobiles, employee codes and manager
 * types to a stored procedure. It reads the first result cell to choose the create or update
 * message, writes an audit entry and redirects so that the next GET shows the message. A JSON post
 * handler returns the stored recipients for an event. Both database handlers use store location 0
 * for events 48, 54 and 121, and the user's store location for every other event.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Components.Alert
{
    public class MySettingModel : MasterPageModel
    {
        /// <summary>
        /// Connection settings kept from the constructor; clConnObj builds a new clConn from them
        /// each time it is read.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionStrings;

        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowCreate { get; set; }

        public bool AllowDelete { get; set; }

        [BindProperty]
        public string ddlEventTitle { get; set; }

        [BindProperty]

        [Required]
        public int ddlEvent { get; set; }

        [BindProperty]
        [Required]
        public List<SelectListItem> ddlEventList { get; set; }

        [BindProperty] public string EmailIds { get; set; }

        [BindProperty] public string MobileIds { get; set; }

        [BindProperty] public string EmployeeCodes { get; set; }

        [BindProperty] public string IsSave { get; set; }

        [BindProperty] public int[] ManagerType { get; set; }

        [BindProperty] public List<SelectListItem> _ManagerTypeList { get; set; }



        [BindProperty]
        public string Message { get; private set; } = "";

        [BindProperty]
        public string ErrorMessage { get; private set; } = "";

        public clConn clConnObj { get { return new clConn(strConnectionStrings); } }


        /// <summary>
        /// Runs on every request before any handler, so ScreenName and AllowCreate are set before
        /// OnGet or a post runs.
        /// </summary>
        public MySettingModel(IOptions<ConnectionStrings> _strConnectionString,
                    IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle((int)BaseFrameworkBE.ComponentsScreenId.Alert.MySetting, _strConnectionString);
            strConnectionStrings = _strConnectionString;
            GetPermission();

        }


        /// <summary>
        /// Sets AllowCreate from the Create permission on the alert setting task.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Alert.MySetting, BaseFrameworkBE.PermissionType.Create);
        }
        public async Task OnGet()
        {
            // Each TempData value is read and then nulled, so a message left before a redirect is
            // shown once.
            if (TempData["Message"] != null)
            {
                Message = TempData["Message"].ToString();
                TempData["Message"] = null;
            }
            if (TempData["ErrorMessage"] != null)
            {
                ErrorMessage = TempData["ErrorMessage"].ToString();
                TempData["ErrorMessage"] = null;
            }

            // The dropdown sources are queried again on every render.
            _ManagerTypeList = await BindDropDownListManagerType();
            await LoadDropDownList();

        }
        public async Task<IActionResult> OnPostSaveData()
        {

            // If validation fails, or the event id is not positive, nothing is saved and control
            // falls to the reload at the end, which redisplays the page.
            if (ModelState.IsValid)
            {

                try
                {
                    var EventId = ddlEvent;
                    var StoreLocationId = 0;

                    // These titles are used only in the audit description. For any other event,
                    // ddlEventTitle keeps the value that was posted.
                    if (ddlEvent == 29) { ddlEventTitle = "Fitness Alert"; }
                    if (ddlEvent == 27) { ddlEventTitle = "Injury Alert"; }
                    if (ddlEvent == 28) { ddlEventTitle = "PME Scheduling"; }
                    // Events 48, 54 and 121 are stored under store location 0. The same rule in
                    // OnPostDetailDate means the reads find these saved rows.
                    if (ddlEvent == 48 || ddlEvent == 54 || ddlEvent == 121)
                        StoreLocationId = 0;
                    else
                        StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    if (EventId > 0)

                    {
                        // Null text fields are sent as empty strings. ManagerType is joined with
                        // commas, so [3, 5] becomes "3,5".
                        DataSet ResultSet = await clConnObj.getDataSetAsync("[sAlert].[pAssociateRecipientSEttingAdd]", CommandType.StoredProcedure,
                             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId),
                             clConnObj.GetSqlParam("@rEventId", SqlDbType.SmallInt, ddlEvent),
                             clConnObj.GetSqlParam("@rEmailIds", SqlDbType.NVarChar, EmailIds == null ? "" : EmailIds),
                             clConnObj.GetSqlParam("@rMobileIds", SqlDbType.NVarChar, MobileIds == null ? "" : MobileIds),
                             clConnObj.GetSqlParam("@rManagerTypeIds", SqlDbType.NVarChar, ManagerType == null ? "" : string.Join(",", ManagerType)),
                             clConnObj.GetSqlParam("@rEmployeeCodes", SqlDbType.NVarChar, EmployeeCodes == null ? "" : EmployeeCodes)
                             );

                        // The first cell of the first row of the first table decides the outcome:
                        // "1" means created and "11" means updated. Any other value, or no rows,
                        // falls to the error branch.
                        if (ResultSet != null && ResultSet.Tables[0] != null && ResultSet.Tables[0].Rows.Count > 0 && ResultSet.Tables[0].Rows[0][0].ToString() == "1")
                        {
                            TempData["Message"] = "Created Successfully";

                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId,
                                (int)BaseFrameworkBE.ComponentsScreenId.Alert.MySetting,
                                 "Save",
                                 0,
                                 "Event - " + ddlEventTitle,
                                 (int)BaseFrameworkBE.AuditLogStatus.Success,
                                 2023
                                );
                            // Redirecting rather than rendering lets OnGet pick up the TempData
                            // message, and a browser refresh does not repost the form.
                            return RedirectToPage("./MySetting");
                        }
                        else if (ResultSet != null && ResultSet.Tables[0] != null && ResultSet.Tables[0].Rows.Count > 0 && ResultSet.Tables[0].Rows[0][0].ToString() == "11")
                        {
                            TempData["Message"] = "Updated Successfully";

                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId,
                                (int)BaseFrameworkBE.ComponentsScreenId.Alert.MySetting,
                                 "Update",
                                 0, "Event - " + ddlEventTitle,
                                 (int)BaseFrameworkBE.AuditLogStatus.Success,
                                 2023
                                );
                            return RedirectToPage("./MySetting");
                        }

                        else
                            ErrorMessage = "Error in Saving Data";

                        _ManagerTypeList = await BindDropDownListManagerType();
                        await LoadDropDownList();
                        return Page();
                    }

                }
                catch (Exception ex)
                {
                    // The error text goes into TempData, so it is shown by a later request that
                    // reads TempData. This response itself falls through to the reload below and
                    // renders the page.
                    Log.Error(ex, ex.Message);
                    TempData["ErrorMessage"] = "Error In Saving";
                }

            }
            _ManagerTypeList = await BindDropDownListManagerType();
            await LoadDropDownList();

            return Page();
        }

        /// <summary>
        /// Called with a JSON body that carries ddlEvent. Returns the recipient rows saved for that
        /// event so the page can fill its fields.
        /// </summary>
        public async Task<JsonResult> OnPostDetailDate([FromBody] object Obj)
        {
            try
            {
                // The bound object is turned back into text and parsed as a JObject so that
                // ddlEvent can be read dynamically.
                dynamic jsonBody = JObject.Parse(Obj.ToString());
                var loc = (jsonBody.ddlEvent == 48 || jsonBody.ddlEvent == 54 || jsonBody.ddlEvent == 121) ? 0 : SecuritySession.UserProfile.StoreLocationId;

                DataSet dataSet = await clConnObj.getDataSetAsync("[sAlert].[pAssociateRecipientGet]", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rEventId", SqlDbType.SmallInt, jsonBody.ddlEvent.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, loc)
                     );


                // Only the first table of the procedure's result is sent, converted into a JSON
                // array.
                return new JsonResult(clConnObj.DataTableToJSONArray(dataSet.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure the response is a JSON empty string instead of an array, so the
                // caller has to handle both shapes.
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Lists active, non-obsolete person categories for the user's organisation, sorted by
        /// name. The code is the item value and the name is its text. The selected values post back
        /// into ManagerType.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListManagerType()
        {
            var _IsObsolete = false;
            // The flag and the org id are passed as parameters, not joined into the SQL text.
            return ((await clConnObj.ExecuteSQLAsync<SelectListItem>(@"Select PersonCategoryCode as Value,PersonCategory as Text  from sOrg.PersonCategory where Isobsolete=@rIsObsolete
and Isactive=1 and OrgId=@rOrgId Order by PersonCategory ", CommandType.Text,
          clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, _IsObsolete.ToString()),
          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
          ))).ToList();

        }
        private async Task LoadDropDownList()
        {
            try
            {
                var _IsObsolete = false;
                // Reads the non-obsolete ConfigureComponent rows with Id 27. Title becomes the
                // item text and ParameterName becomes the value that the save handler receives as
                // ddlEvent.
                DataSet dataSet = await clConnObj.getDataSetAsync(@"select Title Text,ParameterName as value 
from sAlert.ConfigureComponent where  Id=@rid and Isobsolete=@rIsObsolete", CommandType.Text,
                     clConnObj.GetSqlParam("@rid", SqlDbType.Int, 27.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, _IsObsolete.ToString())
                    );

                List<SelectListItem> box = new List<SelectListItem>();

                for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                {
                    // The "Value" lookup still finds the column aliased "value", because DataTable
                    // column-name lookups ignore case when the name is unambiguous.
                    box.Add(new SelectListItem { Value = dataSet.Tables[0].Rows[i]["Value"].ToString(), Text = dataSet.Tables[0].Rows[i]["Text"].ToString() });

                }
                ddlEventList = box;
            }
            catch (Exception ex)
            {
                // On failure the error is only logged, and ddlEventList keeps whatever it held
                // before.
                Log.Error(ex, ex.Message);

            }


        }



    }
}
