/*
 * Maintains food groups, which are stored as GroceryMaster records. Each action reads a JSON body,
 * then overwrites its OrgId and StoreLocationId with the signed-in session's values, so callers
 * cannot pick another org or location. List, save and delete go through FoodGroupMasterDB, and
 * results come back as encrypted JSON in CommonDataOut. Marking a group obsolete and deleting one
 * both first ask CommonUtilityDB whether any food macro-nutrient row refers to the group; if one
 * does, the action stops and returns a negative code (-104 for obsolete, -103 for delete) with
 * StatusCode 0.
 */
#region Library
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Support.DietPlannerDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Portal.Portal.Entity;
using System;
using System.IO;
using System.Threading.Tasks;
#endregion

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [TypeFilter(typeof(Portal.Portal.Entity.DecryptAPIRequest), Arguments = new object[] { false, false, true })] //** For Decrypt FormData
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class FoodGroupMasterController : Controller
    {

        #region Variable
        // Chosen in the constructor from the session's org or the OrgId header; both data-access
        // properties below use it.
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        private readonly IOptions<Core.AppSettings> appSettingsProperties;
        // Kept so the constructor can read the OrgId header when no user session exists.
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        #endregion

        #region Cunstructor
        public FoodGroupMasterController(IOptions<Core.ConnectionStrings> _strConnectionString,
         IOptions<Core.AppSettings> _appSettingsProperties, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            // A request without a signed-in session must carry a numeric OrgId header. Otherwise
            // Int32.Parse throws during construction, outside the actions' try/catch.
            strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(LordeFen.SessionHelper.SecuritySession.UserProfile?.OrgId ?? Int32.Parse(_context.HttpContext.Request.Headers["OrgId"]), configuration);
            appSettingsProperties = _appSettingsProperties;
            _Configuration = configuration;
        }
        #endregion
        #region Common
        // A new data-access object is created on every access, so each call starts without shared
        // state.
        public FoodGroupMasterDB _Common
        {
            get { return new FoodGroupMasterDB(strConnectionString, appSettingsProperties); }
        }
        public CommonUtilityDB commonUtilityDB { get { return new CommonUtilityDB(strConnectionString); } }
        #endregion Common
        #region FoodGroup master Controller
        // Returns the food groups matching the body's filter. A null list gives StatusCode 0. On
        // an exception it returns the default CommonDataOut built at the top, not the "Please try
        // again" answer the other actions give.
        [HttpPost]
        public async Task<CommonDataOut> GetFoodGroupList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                GroceryMaster FoodGroupMasterObject;
                GroceryMasterList FoodGroupList = new GroceryMasterList();
                string queryString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {


                    queryString = await sr.ReadToEndAsync();
                    FoodGroupMasterObject = JsonConvert.DeserializeObject<GroceryMaster>(queryString.ToString());
                }
                // Session values replace whatever the body sent, so the list is always limited to
                // the user's own org and store location.
                FoodGroupMasterObject.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                FoodGroupMasterObject.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                FoodGroupList = await _Common.GetFoodGroupList(FoodGroupMasterObject);
                return new CommonDataOut
                {
                    Data = FoodGroupList != null ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(FoodGroupList)) : null,
                    StatusCode = FoodGroupList != null ? 1 : 0,
                    StatusMessage = FoodGroupList != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return commonDataOutObj;
        }
        // Saves a new or changed food group. Data carries the result from CreateorUpdateFoodGroup
        // even when it is zero or negative, so the client can read that value along with
        // StatusCode 0.
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateFoodGroupMaster()
        {
            long Result = 0;

            try
            {
                GroceryMaster FoodGroupMasterQueryString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {

                    string queryString = await sr.ReadToEndAsync();
                    FoodGroupMasterQueryString = JsonConvert.DeserializeObject<GroceryMaster>(queryString.ToString());
                }
                FoodGroupMasterQueryString.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                FoodGroupMasterQueryString.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;

                // Only a change to obsolete is checked for references; an ordinary edit skips the
                // check.
                if (FoodGroupMasterQueryString.IsObsolete)
                {
                    bool IsReffered = await this.IsReffered(FoodGroupMasterQueryString);
                    if (IsReffered)
                    {
                        // A referenced group is not saved. The client gets -104 in Data, while the
                        // message text stays the generic "No record found!!!".
                        return new CommonDataOut
                        {
                            Data =  Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-104)),
                            StatusCode = 0,
                            StatusMessage = "No record found!!!"
                        };

                    }

                }
                Result = await _Common.CreateorUpdateFoodGroup(FoodGroupMasterQueryString);
                return new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                    StatusCode = Result > 0 ? 1 : 0,
                    StatusMessage = Result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Deletes a food group only when nothing refers to it; otherwise it returns -103 in Data
        // with StatusCode 0.
        [HttpPost]
        public async Task<CommonDataOut> DeleteFoodGropuMaster()
        {
           
            long Result = 0;

            try
            {

                GroceryMaster FoodGroupMasterQueryString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {

                    string queryString = await sr.ReadToEndAsync();
                    FoodGroupMasterQueryString = JsonConvert.DeserializeObject<GroceryMaster>(queryString.ToString());
                }
                FoodGroupMasterQueryString.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                FoodGroupMasterQueryString.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                bool IsReffered = await this.IsReffered(FoodGroupMasterQueryString);
                if (!IsReffered)
                {


                    // OrgId is narrowed to short for this call. In C#'s default unchecked context,
                    // a value above 32767 wraps around instead of throwing.
                    Result = await _Common.DeleteRecord(FoodGroupMasterQueryString.Id, (short)FoodGroupMasterQueryString.OrgId, FoodGroupMasterQueryString.StoreLocationId);
                    return new CommonDataOut
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                        StatusCode = Result > 0 ? 1 : 0,
                        StatusMessage = Result > 0 ? "Success" : "No record found!!!"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(-103)),
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {

                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        // Asks the referential-integrity check whether any row in the food macro-nutrient table
        // refers to this group's Id within the given org, and returns the answer unchanged.
        private async Task<bool> IsReffered(GroceryMaster FoodGroupMasterString)
        {
            bool Result = false;
            CommonUtility CommonUtilityData = new CommonUtility();
            CommonUtilityData.TableEnumValue = TableEnum.Fdf_FoodMacroNutrients;
            CommonUtilityData.IsScreenNameReturn = true;
            CommonUtilityData.OrgId = FoodGroupMasterString.OrgId;
            // The Id is converted to int for the check; if it is outside the int range,
            // Convert.ToInt32 throws, and the calling action's catch handles it.
            CommonUtilityData.TableRowId = Convert.ToInt32(FoodGroupMasterString.Id);
            bool IsExist = await commonUtilityDB.CheckForReferalIntigrity(CommonUtilityData);
            Result = IsExist;
            return Result;
        }

        #endregion
    }
}
