/*
 * Handles the create page for a list value type: a JSON body with a code, a name and a list of
 * values becomes one type entity and its value entities, stamped with the session user's
 * organisation and user id. These are passed to CreateAndUpdateListValueTypeMaster. The returned
 * status pair is then turned into a JSON "Success", a bad request carrying the message, or a JSON
 * "Error" when an exception occurs here. The constructor sets the connection options, the screen
 * title and hdnNavId from the request query.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.ListValueTypeMaster
{
    using LordeFen.Core.Business.RevenueCycleManagementBE;

    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string? ListValueTypeCode { get; set; }

        [BindProperty]
        public string? ListValueTypeName { get; set; }

        [BindProperty]
        public string? ListValueCode { get; set; }

        [BindProperty]
        public string? ListValueName { get; set; }

        [BindProperty]
        public List<ListValueMaster>? ListValueMasterList { get; set; }

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The data calls use options built from configuration here, not the options handed to
            // the base class.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Diagnostic.ListValueTypeMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        }

        public CommonListViewTypeMaster CommonListViewType
        {
            get
            {
                return new CommonListViewTypeMaster(strConnectionString);
            }
        }

        /// <summary>
        /// Id is not set on the type entity, so unless the entity gives it another default it is 0,
        /// and the save is reported and audited as a create.
        /// </summary>
        public async Task<IActionResult> OnPostSave([FromBody] object formData)
        {
            ListValueTypeMaster ListValueTypeMasterData;
            Dictionary<string, string> ReturnValues;

            try
            {
                // The body is serialised to text and parsed again so that its properties can be
                // read dynamically; if Code, Name or ListValueMasterList is missing or has the
                // wrong shape, the catch below returns "Error".
                dynamic data = JsonConvert.DeserializeObject(formData.ToString());

                ListValueTypeMasterData = new ListValueTypeMaster
                {
                    Code = data.Code,
                    Name = data.Name,
                    OrgId = SecuritySession.UserProfile.OrgId,
                    CreatedUserId = SecuritySession.UserProfile.UserId,
                };

                foreach (var l in data.ListValueMasterList)
                {
                    // Values are appended to the bound ListValueMasterList property; if that
                    // property is null, Add throws and the request ends in the catch.
                    ListValueMasterList.Add(new ListValueMaster
                    {
                        Code = l.Code,
                        Name = l.Name,
                        OrgId = SecuritySession.UserProfile.OrgId
                    });
                }

                ReturnValues = await CommonListViewType.CreateAndUpdateListValueTypeMaster(ListValueMasterList, ListValueTypeMasterData);
                // On success the message goes to TempData for the next page view; on failure the
                // same text is both stored and sent back in a 400 response.
                if (ReturnValues["Id"] == "1")
                {
                    TempData["Message"] = ReturnValues["TempData"];
                    return new JsonResult("Success");
                }
                else
                {
                    TempData["ErrorMessage"] = ReturnValues["TempData"];
                    return BadRequest(ReturnValues["TempData"]);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // An exception here produces a normal JSON response with the text "Error", not an
                // error status, so clients must check the body.
                return new JsonResult("Error");
            }
        }
    }
}
