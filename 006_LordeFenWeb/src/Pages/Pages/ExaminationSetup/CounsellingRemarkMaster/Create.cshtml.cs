/*
 * Handles the create page for counselling remarks. The constructor resolves the connection
 * settings, the screen title, the navigation id and the Create permission. The JSON save handler
 * is refused unless that permission was granted. Otherwise it builds a new entity from the posted
 * body and hands it to the shared SaveOrUpdate, returning its integer result as JSON.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using System;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.CounsellingRemarkMaster
{
    public class CreateModel : MasterPageModel
    {
        #region  <<Page Data>>
        [BindProperty]
        public String Title { get; set; }
        [BindProperty]
        public String Code { get; set; }
        [BindProperty]
        public String EmailTemplate { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }



        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion

        #region    Constructor
        public CreateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The connection settings come from configuration, not from the injected options,
                // and are reused by every _Common access.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.CounsellingRemarkMaster, strConnectionString);

                // If this conversion or the title lookup throws, GetPermission is skipped.
                // AllowCreate then stays false and every save on this request is refused with 0.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
        }
        #endregion

        #region  <<GetPermission>>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.CounsellingRemarkMaster, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion
        #region    <<Common>>

        public CommonCounsellingRemarkMaster _Common
        {
            // Each access creates a new helper over the same connection settings.
            get { return new CommonCounsellingRemarkMaster(strConnectionString); }
        }




        public async Task<IActionResult> OnPostSaveData([FromBody] Object DataList)
        {
            int Result = 0;
            // Without the Create permission the handler returns 0 and never touches the database.
            if (!AllowCreate)
            {
                return new JsonResult(Result);
            }
            CounsellingRemarkMasterEntities counsellingRemarkMasterEntities = new CounsellingRemarkMasterEntities();
            try
            {
                // The body is read dynamically. A missing Title or Code makes the ToString call
                // below throw, which is logged, and 0 is returned.
                dynamic data = Newtonsoft.Json.JsonConvert.DeserializeObject(DataList.ToString());
                // Id 0 makes SaveOrUpdate log the action as "Create".
                counsellingRemarkMasterEntities.Id = 0;
                counsellingRemarkMasterEntities.Title = (data.Title).ToString();
                counsellingRemarkMasterEntities.Code = (data.Code).ToString();
                counsellingRemarkMasterEntities.IsObsolete = 0;
                // A missing EmailTemplate becomes an empty string, so the save's ToString call
                // does not fail on null.
                counsellingRemarkMasterEntities.EmailTemplate = data.EmailTemplate ?? "";


                Result = await _Common.SaveOrUpdate(counsellingRemarkMasterEntities);
                // The success message is stored only for a positive result; the JSON reply carries
                // the raw result either way.
                if (Result > 0)
                {
                    TempData["Message"] = "Specification Saved Successfully";
                }
            }
            catch (Exception exp)
            {
                Serilog.Log.Error(exp, exp.Message);
            }
            return new JsonResult(Result);
        }
        #endregion
    }
}
