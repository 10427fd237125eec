/*
 * Serves the Razor page for editing one vertical-to-location link: it loads the record by its
 * decoded id through a stored procedure, saves changes, deletes it, and answers a check for an
 * existing pair. The constructor sets the connection settings, screen title, edit and delete
 * permissions and the two dropdown lists, and reads hdnNavId from the query string so that every
 * redirect can pass it back. clConnObj and _Common build a new helper from the same connection
 * settings on each access. Results reach the user through ErrorMessage when the page is
 * re-rendered, or through TempData when the handler redirects.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.VerticalWiseLocation
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from the configuration through getconnectionstring, not from the
        /// injected options that go to the base class; every helper built below uses this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #region Static
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public string ErrorMessage { get; private set; }
        [BindProperty]
        public string Message { get; private set; }
        [BindProperty]
        public int SearchVertical { get; set; } = 0;
        [BindProperty]
        public int SearchLocation { get; set; } = 0;
        [BindProperty]
        public int OrderIndex { get; set; } = 0;
        [BindProperty]
        public int VerticalId { get; set; } = 0;
        [BindProperty]
        public List<VerticalLocation> VerticalLocationList { get; set; }
        [BindProperty]
        public List<SelectListItem> SearchVerticalItems { get; set; }
        [BindProperty]
        public List<SelectListItem> SearchLocationItems { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        #endregion
        /// <summary>
        /// Each read builds a new clConn, so the stored procedure call in OnGet uses several
        /// separate instances that share only the connection settings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public CommonVerticalWiseLocation _Common
        {
            get
            {
                return new CommonVerticalWiseLocation(strConnectionString);
            }
        }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The dropdown lists are stored under the fixed keys "FillVerticalDropDown" and
            // "FillLocationDropDown". OnPost reads the same keys, and the load delegate runs only
            // when a key has no entry.
            IAppCache cache = new CachingService();
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)CommonScreenId.Master.VerticalWiseLocation, strConnectionString);
            // Sets AllowEdit and AllowDelete from the task permissions of the current user.
            GetPermission();
            SearchVerticalItems = cache.GetOrAdd("FillVerticalDropDown", () => _Common.LoadVerticalDropDownList());
            SearchLocationItems = cache.GetOrAdd("FillLocationDropDown", () => _Common.LoadLocationDropDownList());
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        }
        #region onget
        public async Task<IActionResult> OnGet(string Id)
        {
            List<VerticalLocation> verticalLocationList = new List<VerticalLocation>();
            try
            {
                // int.Parse throws when the decoded text is not a number. The catch then redirects
                // to Index with "Record Not Found", so a bad link never renders an empty form.
                Id = LordeFen.Core.Common.Common.Decode(Id);

                // An id of zero or less skips the query. The page then renders with VerticalId 0
                // and no VerticalLocationList, which makes a later post a create.
                if (int.Parse(Id) > 0)
                {
                    VerticalId = Convert.ToInt32(Id);
                    // Bound properties are not filled on a GET, so SearchVertical and
                    // SearchLocation are normally 0 here and both filters go as "0". If
                    // SearchVertical were 5, "5" would be sent instead. The organisation always
                    // comes from the session profile.
                    DataSet ds = await clConnObj.getDataSetAsync("[sCommon].[pMobVerticalLocationGet]", CommandType.StoredProcedure, new[] {
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                  SearchVertical>0? clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, SearchVertical.ToString()) : clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, "0"),
                  SearchLocation>0? clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SearchLocation.ToString()) : clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, "0"),

            });
                    // Only the first table of the result set is read. Each row becomes one
                    // VerticalLocation stamped with the session OrgId, not with a value from the
                    // row.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        verticalLocationList.Add(new VerticalLocation
                        {
                            Id = Convert.ToInt32(dr["Id"]),
                            VerticalId = Convert.ToInt32(dr["VerticalId"]),
                            VerticalName = dr["VerticalName"].ToString(),
                            LocationId = Convert.ToInt32(dr["LocationId"]),
                            LocationName = dr["LocationName"].ToString(),
                            OrderIndex = Convert.ToInt32(dr["OrderIndex"]),
                            OrgId = SecuritySession.UserProfile.OrgId
                        });



                    }

                    VerticalLocationList = verticalLocationList;
                    // With several rows, each pass overwrites the fields, so the form shows the
                    // last row's location, vertical and order index. With one row, that row fills
                    // the form.
                    foreach (VerticalLocation verticalLocation in verticalLocationList)
                    {
                        SearchLocation = verticalLocation.LocationId;
                        SearchVertical = verticalLocation.VerticalId;
                        OrderIndex = verticalLocation.OrderIndex;
                    }


                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }

            return Page();
        }
        #endregion



        #region OnPostDeleteAsync
        /// <summary>
        /// Decodes the id, deletes through the helper and turns the numeric result into a message.
        /// Only a result of 1 leaves the page for Create; every other outcome, exceptions included,
        /// redirects back to this Update page with the id encoded again.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {

            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                int result = 0;
                VerticalLocation verticalLocation = new VerticalLocation();
                result = await _Common.Delete(Convert.ToInt32(Id));

                switch (result)
                {
                    case 0:
                        ErrorMessage = "Error on loading data";
                        break;
                    case 1:
                        // VerticalId here comes from the posted form, since bound properties are
                        // filled on POST.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                             SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.VerticalWiseLocation,
                                             "Delete", 0, "VerticalId-" + VerticalId, 3, 2023);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });


                    // -101 means the record is referred to elsewhere; the message goes in TempData
                    // so the redirected Update page can show it.
                    case -101:
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                ErrorMessage = "Error on loading data";
            }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
        }
        #endregion

        #region Onpost
        /// <summary>
        /// Builds a VerticalLocation from the bound form fields and saves it. A positive VerticalId
        /// updates that record; zero or less creates one with Id 0.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            // An invalid form returns at once with the dropdowns the constructor filled, without
            // calling the database.
            if (!ModelState.IsValid)
            {
                ErrorMessage = "Please Fill all Required Field";
                return Page();
            }
            try
            {

                VerticalLocation verticalLocation = new VerticalLocation();
                if (ModelState.IsValid)
                {
                    if (VerticalId > 0)
                    {
                        verticalLocation.Id = VerticalId;

                    }
                    else
                    {
                        verticalLocation.Id = 0;
                    }
                    verticalLocation.OrgId = SecuritySession.UserProfile.OrgId;
                    verticalLocation.LocationId = SearchLocation;
                    verticalLocation.VerticalId = SearchVertical;
                    // Both creator and updater are set to the current user; the same object serves
                    // both the create and the update path.
                    verticalLocation.CreatedUserId = SecuritySession.UserProfile.UserId;
                    verticalLocation.UpdateduserId = SecuritySession.UserProfile.UserId;
                    verticalLocation.OrderIndex = OrderIndex;
                    int result = await _Common.CreateUpdate(verticalLocation);

                    // A positive result is success; it is audited and the user goes to Create with
                    // a message that depends on whether Id was 0.
                    if (result > 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                              SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.VerticalWiseLocation,
                                              "Update", 0, "VerticalId" + VerticalId, 3, 2023);
                        if (verticalLocation.Id == 0)
                        {
                            TempData["Message"] = "Created SuccessFully";
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                    }
                    else if (result == -103)
                    {
                        ErrorMessage = "Same Location Already Link With Same Vertical..";
                    }
                    else if (result == -102)
                    {
                        ErrorMessage = "Same Location Already Link With Same Vertical..";
                    }
                    else
                    {
                        // Any other result, such as 0, shows a generic failure chosen by whether
                        // this was a create or an update.
                        if (verticalLocation.Id == 0)
                            ErrorMessage = "Error On Creation";
                        else
                            ErrorMessage = "Error On Updation";
                    }
                }





            }
            catch (Exception ex)
            {
                // An exception is logged only; the page re-renders without setting an error
                // message.
                Log.Error(ex, ex.Message);
            }
            // Reloads the dropdowns under the same cache keys before the form is shown again.
            SearchVerticalItems = cache.GetOrAdd("FillVerticalDropDown", () => _Common.LoadVerticalDropDownList());
            SearchLocationItems = cache.GetOrAdd("FillLocationDropDown", () => _Common.LoadLocationDropDownList());
            return Page();
        }
        #endregion




        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.VerticalWiseLocation, (PermissionType)PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.VerticalWiseLocation, (PermissionType)PermissionType.Delete);
        }
        #region OnGetCheckLocation
        /// <summary>
        /// Handler for a GET check on whether a location is already linked to a vertical. It gives
        /// JSON "0" when matches exist, 404 Not Found when none exist, and JSON "" when the lookup
        /// throws, so a caller can tell the three cases apart.
        /// </summary>
        public async Task<IActionResult> OnGetCheckLocation(int LocationId, int VerticalId)
        {
            try
            {
                List<VerticalLocation> verticalLocations = await _Common.OnGetCheckLocation(LocationId, VerticalId);
                if (verticalLocations.Count != 0)
                {
                    return new JsonResult("0");
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new JsonResult("");
            }
        }
        #endregion
    }

}
