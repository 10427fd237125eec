/*
 * Serves meal master records through four POST actions: list, detail, create or update, and
 * delete. Each action reads the raw JSON body into a MealMaster, calls MealMasterDB and returns a
 * CommonDataOut whose Data holds the serialized result passed through
 * Common.EncryptAPIData_unicode. Before deleting, or before saving a record marked obsolete, the
 * controller asks IsReffered whether other rows point at the record. If they do, it stops with a
 * ResultEnum code in Data. Both data-access objects are created fresh on every property read from
 * the injected connection strings. Exceptions are logged with Serilog and mapped to
 * ApiResult.Error.
 */
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Support.DietPlannerDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using Microsoft.AspNetCore.Authorization;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Options;
using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Controllers
{

    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class MealMasterController : ControllerBase
    {
        /// <summary>
        /// Injected directly from options, unlike ManageWellnessAppointmentRequestController, which
        /// chooses its strings from the OrgId header; every data-access object below is built from
        /// this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public MealMasterController(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        #region DataAccess
        /// <summary>
        /// A new MealMasterDB is created on each read; nothing is cached between calls, so each
        /// access in an action works on its own object.
        /// </summary>
        private MealMasterDB MealMasterDBObj
        {
            get
            {
                return new MealMasterDB(_strConnectionString);
            }
        }
        /// <summary>
        /// Likewise rebuilt on every read; in this controller it is used only by IsReffered for
        /// reference checks.
        /// </summary>
        public CommonUtilityDB commonUtilityDB
        {
            get
            {
                return new CommonUtilityDB(_strConnectionString);
            }
        }
        #endregion
        /// <summary>
        /// To Get all MealMater
        /// </summary>
        /// <returns>List of MealMaster</returns>


        [HttpPost]
        public async Task<CommonDataOut> GetMealMasterList()
        {
            CommonDataOut responseObj;
            CommonDataOut rmsg = new CommonDataOut();
            List<MealMaster> mealMaster = new List<MealMaster>();
            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    MealMaster mealMasterString;
                    string obj = await sr.ReadToEndAsync();
                    // The same MealMaster shape serves as the filter for the list query.
                    mealMasterString = JsonConvert.DeserializeObject<MealMaster>(obj.ToString());

                    mealMaster = await MealMasterDBObj.GetMealMasterList(mealMasterString);

                    // Only a null list counts as no record; an empty list is still returned as
                    // Success, with an empty serialized array in Data.
                    responseObj = new CommonDataOut()
                    {
                        Data = mealMaster != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(mealMaster)) : null,
                        StatusCode = mealMaster != null ? (int)ApiResult.Success : (int)ApiResult.NoRecordFound,
                        StatusMessage = mealMaster != null ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseObj = new CommonDataOut() { StatusCode = (int)ApiResult.Error, StatusMessage = "Request failure, please contact to system administrator." };
            }

            return responseObj;
        }


        [HttpPost]
        public async Task<CommonDataOut> GetMealMasterDetail()
        {
            CommonDataOut responseObj;
            CommonDataOut rmsg = new CommonDataOut();
            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    MealMaster mealMasterString;
                    string obj = await sr.ReadToEndAsync();
                    mealMasterString = JsonConvert.DeserializeObject<MealMaster>(obj.ToString());

                    // Id, OrgId and StoreLocationId from the body identify the single record; a
                    // null result maps to NoRecordFound with null Data.
                    MealMaster mealMaster = await MealMasterDBObj.GetMealMasterDetail(mealMasterString.Id, (int)mealMasterString.OrgId, mealMasterString.StoreLocationId);

                    responseObj = new CommonDataOut()
                    {
                        Data = mealMaster != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(mealMaster)) : null,
                        StatusCode = mealMaster != null ? (int)ApiResult.Success : (int)ApiResult.NoRecordFound,
                        StatusMessage = mealMaster != null ? "Success" : "No record found!!!",
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                responseObj = new CommonDataOut() { StatusCode = (int)ApiResult.Error, StatusMessage = "Request failure, please contact to system administrator." };
            }

            return responseObj;

        }

        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateMealMaster()
        {
            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    dynamic obj = await sr.ReadToEndAsync();
                    MealMaster mealMaster = JsonConvert.DeserializeObject<MealMaster>(obj.ToString());
                    bool isReference = false;
                    // The reference check runs only when the record is being marked obsolete, so
                    // ordinary saves skip it. A referenced record returns
                    // ReferencedCannotBeObsolete in Data under the NoRecordFound status, and
                    // nothing is written.
                    if (mealMaster.IsObsolete)
                    {
                        isReference = await IsReffered(mealMaster);
                        if (isReference)
                        {
                            return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((int)ResultEnum.ReferencedCannotBeObsolete)), StatusCode = (int)ApiResult.NoRecordFound, StatusMessage = "No record found!!!" };
                        }
                    }
                    Tuple<int, string> res = await MealMasterDBObj.CreateorUpdateMealMaster(mealMaster);

                    // Item1 becomes the status code itself and, when positive, also the Data
                    // payload. For example, a result of (12, "Saved") gives StatusCode 12 and Data
                    // holding the encrypted "12", while zero or a negative Item1 leaves Data null.
                    return new CommonDataOut()
                    {
                        Data = res.Item1 > 0 ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(res.Item1)) : null,
                        StatusCode = res.Item1,
                        StatusMessage = res.Item2
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // This action reports failure with a shorter message than the other actions.
                return new CommonDataOut() { StatusCode = (int)ApiResult.Error, StatusMessage = "Please try again" };

            }
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteMealMaster()
        {
            try
            {
                using (var sr = new StreamReader(Request.Body))
                {
                    dynamic obj = await sr.ReadToEndAsync();
                    MealMaster mealMaster = JsonConvert.DeserializeObject<MealMaster>(obj.ToString());
                    // Deletion goes ahead only when no reference is found; otherwise
                    // AlreadyReferenced is returned in Data and the database is not touched.
                    bool isReference = await IsReffered(mealMaster);
                    if (!isReference)
                    {
                        Tuple<int, string> res = await MealMasterDBObj.DeleteMealMaster(mealMaster.Id, (int)mealMaster.OrgId, mealMaster.StoreLocationId);
                        // Unlike create or update, Data is filled with Item1 whatever its sign.
                        return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(res.Item1)), StatusCode = res.Item1, StatusMessage = res.Item2 };
                    }
                    else
                    {
                        return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject((int)ResultEnum.AlreadyReferenced)), StatusCode = (int)ApiResult.NoRecordFound, StatusMessage = "No record found!!!" };
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut() { StatusCode = (int)ApiResult.Error, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }


        /// <summary>
        /// Describes the row to CommonUtilityDB.CheckForReferalIntigrity as a meal master table row
        /// of the given organization, also asking for screen names, and returns that call's answer
        /// as the referenced flag.
        /// </summary>
        private async Task<bool> IsReffered(MealMaster MealMasterString)
        {
            bool isRefference = false;
            CommonUtility commonUtilityObj = new CommonUtility();
            commonUtilityObj.TableEnumValue = Core.Framework.DatabaseBE.TableEnum.sSupport_tMealMaster;
            commonUtilityObj.IsScreenNameReturn = true;
            commonUtilityObj.OrgId = (int)MealMasterString.OrgId;
            // Convert.ToInt32 throws if Id does not fit in an int; the calling action's catch
            // turns that into an error response.
            commonUtilityObj.TableRowId = Convert.ToInt32(MealMasterString.Id);
            isRefference = await commonUtilityDB.CheckForReferalIntigrity(commonUtilityObj);
            return isRefference;
        }
    }
}
