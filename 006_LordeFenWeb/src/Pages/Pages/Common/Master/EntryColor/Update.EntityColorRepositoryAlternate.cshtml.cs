/*
 * Serves a Razor page that creates, edits and deletes one entity colour record and feeds its two
 * linked dropdowns. OnGetAsync loads an existing record when the route carries an encoded id, then
 * fills the entity type list and the entity list filtered by the loaded type. Save and delete go
 * through the injected repository, using the user, business unit and organization from Session. On
 * success they redirect to the list page with a TempData message. The entity-type-change handler
 * rebuilds the entity list as JSON for the client when the type selection changes.
 */
using System.Data;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Common;
using LordeFen.Core.IRepo.Common.Master;
using LordeFen.Model.Entities.Common;
using LordeFen.Model.Interface.Common.Master;
using LordeFen.Web.Pages.Base;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Pages.Pages.Common.Master.EntryColor
{
    public class UpdateModel : BasePage
    {
        private readonly IEntityColorRepository _entityColorRepository;

        /// <summary>
        /// The dropdown lists start empty here, so the page can still render if OnGetAsync throws
        /// before it fills them.
        /// </summary>
        public UpdateModel(IConfiguration configuration, IEntityColorRepository entityColorRepository):base(configuration)
        {
            _entityColorRepository = entityColorRepository;
            Message = string.Empty;
            Error = false;
            ScreenName = Decode(nameof(ScreenName));
            EntityTypeDetails = new List<SelectListItem>();
            EntityDetails = new List<SelectListItem>();
        }
        public string ScreenName { get; set; }
        public long EntityColorId { get; set; }
        public long EntityTypeId { get; set; }
        public long EntityId { get; set; }
        public string EntityColorCode { get; set; }
        public string AssignBy { get; set; }
        public DateTime? AssignDate { get; set; }
        public bool AllowDelete { get; set; }
        public string Message { get; set; }
        public bool Error { get; set; }
        public List<SelectListItem> EntityTypeDetails { get; set; }
        public List<SelectListItem> EntityDetails { get; set; }
        public IEnumerable<SelectListItem> EntityTypeList => ComboProvider.PopulateList(EntityTypeDetails);
        public IEnumerable<SelectListItem> EntityList => ComboProvider.PopulateList(EntityDetails);
        public async Task OnGetAsync()
        {
            try
            {
                var encodedId = Request.RouteValues["Id"]?.ToString();
                // A missing or non-numeric hdnNavId throws here. The catch then logs it and the
                // page renders with no record and empty lists.
                this.hdnNavId = int.Parse(Request.RouteValues["hdnNavId"].ToString());
                var permissions = PageBase.GetNavEntitlement(this.hdnNavId);
                AllowDelete = permissions.AllowDelete == "True";

                if (!string.IsNullOrEmpty(encodedId))
                {
                    // The id is Base64Url text of a decimal number. For example, "MTI" decodes to
                    // the bytes of "12", which gives 12.
                    var decodedId = long.Parse(Encoding.UTF8.GetString(WebEncoders.Base64UrlDecode(encodedId)));
                    // A null result leaves every field at its default, so the form behaves as a
                    // new record with EntityColorId 0.
                    var entitycolor = await _entityColorRepository.GetSingle(decodedId, Session.BU_ID, Session.ORGANIZATION_ID);

                    if (entitycolor != null)
                    {
                        EntityColorId = entitycolor.EntityColorId;
                        EntityTypeId = entitycolor.EntityTypeId;
                        // EntityId holds the record's EntityCode, so that code is what the entity
                        // dropdown preselects.
                        EntityId = entitycolor.EntityCode;
                        EntityColorCode = entitycolor.EntityColorCode;
                    }
                }

                EntityTypeDetails = await ComboProvider.GetEntityTypeDetailList(Connection, Session.BU_ID).ConfigureAwait(true);
                // The placeholder goes in at index 0, after the fetch, so the prompt stays first
                // above the fetched items.
                EntityTypeDetails.Insert(0, new SelectListItem(ApplicationSettings.SelectText, ApplicationSettings.ZeroLength));
                // The entities are filtered by EntityTypeId. With no record loaded that is 0, and
                // the list shows whatever the query returns for type 0.
                EntityDetails = await ComboProvider.GetDynamicList(Connection, CommonSQLQueries.EntityTypeList, EntityTypeId, Session.BU_ID, Session.ORGANIZATION_ID).ConfigureAwait(true);
                EntityDetails.Insert(0, new SelectListItem(ApplicationSettings.SelectText, ApplicationSettings.ZeroLength));
            }
            catch (Exception ex)
            {
                LogException<UpdateModel>(ex);
            }
        }

        public async Task<IActionResult> OnPostSaveAsync(EntityColor claims)
        {
            try
            {
                // An EntityColorId of 0 means the form was never bound to a stored record, so it
                // is created. Any other id updates that record.
                var status = claims.EntityColorId == 0
                    ? await _entityColorRepository.Create(claims, Session.USER_ID)
                    : await _entityColorRepository.Update(claims, Session.USER_ID);

                // A negative first tuple item signals a repository failure, and the second item
                // carries the message shown to the user.
                if (status.Item1 < 0)
                {
                    TempData.Error(status.Item2);
                    // Copying the posted type back lets the entity dropdown reload for the type
                    // the user picked before the form is redisplayed.
                    EntityTypeId = claims.EntityTypeId;
                    EntityTypeDetails = await ComboProvider.GetEntityTypeDetailList(Connection, Session.BU_ID).ConfigureAwait(true);
                    EntityTypeDetails.Insert(0, new SelectListItem(ApplicationSettings.SelectText, ApplicationSettings.ZeroLength));
                    EntityDetails = await ComboProvider.GetDynamicList(Connection, CommonSQLQueries.EntityTypeList, EntityTypeId, Session.BU_ID, Session.ORGANIZATION_ID).ConfigureAwait(true);
                    EntityDetails.Insert(0, new SelectListItem(ApplicationSettings.SelectText, ApplicationSettings.ZeroLength));
                    return Page();
                }

                // The same zero-id test picks between the Save and Update wording, so the message
                // matches the branch taken above.
                TempData.Success(Actions.SuccessMessage(ScreenName, claims.EntityColorId == 0 ? Actions.Save : Actions.Update));

                return RedirectToPage("./List");
            }
            catch (Exception ex)
            {
                LogException<UpdateModel>(ex);

                TempData.Error(ex.Message);
                EntityTypeDetails = await ComboProvider.GetEntityTypeDetailList(Connection, Session.BU_ID).ConfigureAwait(true);
                EntityTypeDetails.Insert(0, new SelectListItem(ApplicationSettings.SelectText, ApplicationSettings.ZeroLength));
                EntityDetails = await ComboProvider.GetDynamicList(Connection, CommonSQLQueries.EntityTypeList, EntityTypeId, Session.BU_ID, Session.ORGANIZATION_ID).ConfigureAwait(true);
                EntityDetails.Insert(0, new SelectListItem(ApplicationSettings.SelectText, ApplicationSettings.ZeroLength));
                return Page();
            }
        }

        public async Task<IActionResult> OnPostDeleteAsync(long id)
        {
            try
            {
                (await _entityColorRepository.Delete(new EntityColor { EntityColorId = id }, Session.USER_ID).ConfigureAwait(true)).ToMessage(out var message);
                TempData.Info(message);
                return RedirectToPage("./List");
            }
            catch (Exception ex)
            {
                LogException<UpdateModel>(ex);

                TempData.Error(ex.Message);
                return RedirectToPage("./UpdateEntityColor");
            }
        }

        /// <summary>
        /// The list is serialized to a string before it is wrapped in JsonResult. The response is
        /// therefore a JSON string holding the array text, and the client must parse it again.
        /// </summary>
        public async Task<JsonResult> OnGetEntitytypeChangeAsync(string entitytypeid)
        {
            try
            {
                DataTable dt = new();
                List<SelectListItem> EntityList = new();
                // An empty or null type id skips the query, and the handler returns "[]".
                if (!string.IsNullOrEmpty(entitytypeid))
                {
                    dt = await this.DataAccess.ExecuteDataTable(Connection, CommonSQLQueries.EntityTypeList, long.Parse(entitytypeid), Session.BU_ID, Session.ORGANIZATION_ID).ConfigureAwait(true);
                    if (dt.Rows.Count > 0)
                    {

                        foreach (DataRow dr in dt.Rows)
                        {
                            // Each row becomes one option, with ENTITY_NAME as the text and
                            // ENTITY_ID as the value. Unlike OnGetAsync, no placeholder item is
                            // added.
                            EntityList.Add(new SelectListItem(dr["ENTITY_NAME"].ToString(), dr["ENTITY_ID"].ToString()));
                        }
                    }
                }

                return new JsonResult(JsonSerializer.Serialize(EntityList));
            }
            catch (Exception ex)
            {
                // Errors, including a non-numeric type id, come back serialized the same way. The
                // caller receives a message string where it expects array text.
                return new JsonResult(JsonSerializer.Serialize(ex.Message));
            }

        }
    }
}
