/*
 * Serves POST endpoints for diet planning: lists of meal, day, grocery and recipe masters, and
 * saving, listing and deleting diet plans. Each action reads the whole request body, deserializes
 * it with Newtonsoft.Json into an entity used as input, passes it to a data-access object, and
 * wraps the result in a CommonDataOut whose Data holds the JSON encrypted by
 * Common.EncryptAPIData_unicode. The status codes follow one pattern: 1 for success, 3 when
 * nothing is found, -1 on failure. Exceptions are logged through Serilog and turned into the same
 * generic -1 reply. Deleting a plan first runs a reference check and skips the delete when that
 * check returns true.
 */
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Support.DietPlannerDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Portal.Portal.Entity;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Serilog;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route puts the version and the action's own method name in the path, so the first action
    /// below answers at api/v1.0/DietPlan/GetMealMasterList.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class DietPlanController : Controller
    {
        #region Public

        /// <summary>
        /// Kept only to build the data-access objects in the getters below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> options;

        public DietPlanController(IOptions<ConnectionStrings> strConnectionString, IOptions<AppSettings> options)
        {
            _strConnectionString = strConnectionString;
            this.options = options;
        }

        /// <summary>
        /// Each read of this getter, like the others below, builds a new instance, so no
        /// data-access object is shared between calls or requests.
        /// </summary>
        public CommonUtilityDB commonUtilityDB
        { get { return new CommonUtilityDB(_strConnectionString); } }

        private DietPlanDB _DietPlanDB
        { get { return new DietPlanDB(_strConnectionString); } }

        private MealMasterDB MealMasterDBObj
        { get { return new MealMasterDB(_strConnectionString); } }

        /// <summary>
        /// Unlike the other data-access getters, this one also receives the AppSettings options.
        /// </summary>
        public GroceryMasterDB GroceryMasterDB
        { get { return new GroceryMasterDB(_strConnectionString, options); } }

        private RecipeMasterDB RecipeMasterDBObj
        { get { return new RecipeMasterDB(_strConnectionString); } }

        /// <summary>
        /// The posted MealMaster serves as the input to the query, and the list that comes back is
        /// trimmed before the reply is built.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetMealMasterList()
        {
            CommonDataOut commonDataOut;
            List<MealMaster> mealMasterLists = new List<MealMaster>();
            try
            {
                MealMaster mealMaster;
                string str;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    str = await sr.ReadToEndAsync();
                    // Disposing the StreamReader also closes Request.Body, so each action reads
                    // the body only once.
                    mealMaster = JsonConvert.DeserializeObject<MealMaster>(str.ToString());
                }
                List<MealMaster> mealMasterLists1 = await MealMasterDBObj.GetMealMasterList(mealMaster);
                mealMasterLists = mealMasterLists1;
                // Drops obsolete meals after the query; for example, 5 rows with 2 obsolete leave
                // 3 to serialize, and if all are obsolete the count is 0 and the reply becomes "No
                // record found!!!".
                mealMasterLists = mealMasterLists.AsEnumerable<MealMaster>().Where<MealMaster>((MealMaster e) => {
                    return !e.IsObsolete;
                }).ToList<MealMaster>();
                // A count of 0 gives Data null and status 3; any positive count gives the
                // encrypted JSON list and status 1.
                commonDataOut = new CommonDataOut()
                {
                    Data = (mealMasterLists != null ? mealMasterLists.Count : 0) <= 0 ? null : Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(mealMasterLists)),
                    StatusCode = (mealMasterLists != null ? mealMasterLists.Count : 0) <= 0 ? 3 : 1,
                    StatusMessage = (mealMasterLists != null ? mealMasterLists.Count : 0) <= 0 ? "No record found!!!" : "Success"
                };
            }
            catch (Exception exception)
            {
                // The exception is only logged; the caller gets status -1, a fixed message and no
                // Data.
                Log.Error(exception, exception.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Same body-to-reply flow as the meal list, but the day list is sent as returned, with no
        /// obsolete filter.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDayMasterList()
        {
            CommonDataOut commonDataOut;
            List<DayMaster> dayMasters = new List<DayMaster>();
            try
            {
                DayMaster dayMaster;
                string str;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    str = await sr.ReadToEndAsync();
                    dayMaster = JsonConvert.DeserializeObject<DayMaster>(str.ToString());
                }
                List<DayMaster> dayMasters1 = await _DietPlanDB.GetDayMasterList(dayMaster);
                dayMasters = dayMasters1;
                commonDataOut = new CommonDataOut()
                {
                    Data = (dayMasters != null ? dayMasters.Count : 0) <= 0 ? null : Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dayMasters)),
                    StatusCode = (dayMasters != null ? dayMasters.Count : 0) <= 0 ? 3 : 1,
                    StatusMessage = (dayMasters != null ? dayMasters.Count : 0) <= 0 ? "No record found!!!" : "Success"
                };
            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// The data layer returns one GroceryMasterList wrapper rather than a bare list, and the
        /// whole wrapper is what gets encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetGroceryMasterList()
        {
            CommonDataOut commonDataOut;
            GroceryMasterList groceryMasterLists = new GroceryMasterList();
            try
            {
                GroceryMaster groceryMaster;
                string str;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    str = await sr.ReadToEndAsync();
                    groceryMaster = JsonConvert.DeserializeObject<GroceryMaster>(str.ToString());
                }
                GroceryMasterList groceryMasterList = await GroceryMasterDB.GetGroceryList(groceryMaster);
                groceryMasterLists = groceryMasterList;
                // Only the GroceryMasterListOut collection inside the wrapper is filtered for
                // obsolete entries; any other members of the wrapper pass through unchanged.
                groceryMasterLists.GroceryMasterListOut = groceryMasterLists.GroceryMasterListOut.AsEnumerable<GroceryMaster>().Where<GroceryMaster>((GroceryMaster e) => {
                    return !e.IsObsolete;
                }).ToList<GroceryMaster>();
                // Status here depends on whether the wrapper is non-null, not on a count, so a
                // wrapper whose inner list is empty after filtering still returns status 1 with
                // encrypted Data.
                commonDataOut = new CommonDataOut()
                {
                    Data = groceryMasterLists != null ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(groceryMasterLists)) : null,
                    StatusCode = groceryMasterLists != null ? 1 : 3,
                    StatusMessage = groceryMasterLists != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Follows the meal-list pattern: query, drop obsolete recipes, then choose status 3 or 1
        /// from the remaining count.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetRecipeMasterList()
        {
            CommonDataOut commonDataOut;
            List<RecipeMaster> recipeMasters = new List<RecipeMaster>();
            try
            {
                RecipeMaster recipeMaster;
                string str;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    str = await sr.ReadToEndAsync();
                    recipeMaster = JsonConvert.DeserializeObject<RecipeMaster>(str.ToString());
                }
                List<RecipeMaster> recipeMasters1 = await RecipeMasterDBObj.GetRecipeMasterList(recipeMaster);
                recipeMasters = recipeMasters1;
                recipeMasters = recipeMasters.AsEnumerable<RecipeMaster>().Where<RecipeMaster>((RecipeMaster e) => {
                    return !e.IsObsolete;
                }).ToList<RecipeMaster>();
                commonDataOut = new CommonDataOut()
                {
                    Data = (recipeMasters != null ? recipeMasters.Count : 0) <= 0 ? null : Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(recipeMasters)),
                    StatusCode = (recipeMasters != null ? recipeMasters.Count : 0) <= 0 ? 3 : 1,
                    StatusMessage = (recipeMasters != null ? recipeMasters.Count : 0) <= 0 ? "No record found!!!" : "Success"
                };
            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// One action serves both insert and update: the posted DietPlan's Id picks the message,
        /// with Id 0 or less treated as a new plan.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdateDietPlan()
        {
            CommonDataOut commonDataOut;
            CommonDataOut commonDataOut1 = new CommonDataOut();
            try
            {
                DietPlan dietPlan;
                int statusCode;
                string statusMessage;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string str = await sr.ReadToEndAsync();
                    dietPlan = JsonConvert.DeserializeObject<DietPlan>(str.ToString());
                }
                // These starting values are replaced in every branch below.
                statusCode = 0;
                statusMessage = string.Empty;
                // The result code from the data layer drives the reply: a positive value means
                // success, -101 maps to status 3, -102 maps to status 0 with a duplicate-title
                // message, and anything else maps to -1.
                int num = await _DietPlanDB.CreateorUpdateDietPlan(dietPlan);
                int num1 = num;
                if (num1 > 0)
                {
                    statusCode = 1;
                    // For example, Id 0 and a result of 57 give status 1, "Saved Successfully",
                    // and Data holding the encrypted JSON "57".
                    statusMessage = dietPlan.Id <= 0 ? "Saved Successfully" : "Updated Successfully";
                }
                else if (num1 == -101)
                {
                    statusCode = 3;
                    statusMessage = "No record found!!!";
                }
                else if (num1 == -102)
                {
                    statusCode = 0;
                    statusMessage = "Title already exist";
                }
                else
                {
                    statusCode = -1;
                    // Zero and any negative code other than -101 or -102 fall here.
                    statusMessage = dietPlan.Id <= 0 ? "Error in Saving" : "Error in Updation";
                }
                // Only a positive result is sent back in Data; every failure or not-found code
                // leaves Data null.
                commonDataOut = new CommonDataOut()
                {
                    Data = num1 <= 0 ? null : Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(num1)),
                    StatusCode = statusCode,
                    StatusMessage = statusMessage
                };
            }
            catch (Exception exception)
            {
                // Unlike the other actions, this catch fills the object created before the try and
                // returns from inside the catch.
                Log.Error(exception, exception.Message);
                commonDataOut1.StatusCode = -1;
                commonDataOut1.StatusMessage = "Request failure, please contact to system administrator.";
                commonDataOut = commonDataOut1;
                return commonDataOut;
            }
            return commonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetDietPlanList()
        {
            CommonDataOut commonDataOut;
            List<DietPlan> dietPlans = new List<DietPlan>();
            try
            {
                DietPlan dietPlan;
                string str;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    str = await sr.ReadToEndAsync();
                    dietPlan = JsonConvert.DeserializeObject<DietPlan>(str.ToString());
                }
                // The same data-layer call returns either the list or a detail, depending on the
                // posted DietPlan; the reply only looks at how many plans came back.
                List<DietPlan> dietPlans1 = await _DietPlanDB.GetDietPlanListOrDetail(dietPlan);
                dietPlans = dietPlans1;
                // The count is worked out once here, and a null list counts as 0.
                int count = dietPlans != null ? dietPlans.Count : 0;
                commonDataOut = new CommonDataOut()
                {
                    Data = count <= 0 ? null : Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dietPlans)),
                    StatusCode = count <= 0 ? 3 : 1,
                    StatusMessage = count <= 0 ? "No record found!!!" : "Success"
                };
            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Deletion is guarded: a plan for which the reference check returns true is never passed
        /// to the delete call.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteDietPlanList()
        {
            CommonDataOut commonDataOut;
            try
            {
                DietPlan dietPlan;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string str = await sr.ReadToEndAsync();
                    dietPlan = JsonConvert.DeserializeObject<DietPlan>(str.ToString());
                }
                bool flag = await IsReffered(dietPlan);
                if (!flag)
                {
                    int num1 = 0;
                    string str1 = string.Empty;
                    // The data layer's result becomes the reply's StatusCode directly, so a
                    // positive result such as 2 is returned as status 2 with "Success".
                    num1 = await _DietPlanDB.DeleteDietPlanList(dietPlan);
                    if (num1 <= 0)
                    {
                        if (num1 != -101)
                        {
                            // Zero and any negative result other than -101 become status -1 with
                            // Data null.
                            num1 = -1;
                            str1 = "Error in Deleting";
                        }
                        else
                        {
                            // -101 is rewritten to 3, and since 3 is positive the Data below then
                            // holds the encrypted value 3.
                            num1 = 3;
                            str1 = "No record found!!!";
                        }
                    }
                    else
                    {
                        str1 = "Success";
                    }
                    commonDataOut = new CommonDataOut()
                    {
                        Data = num1 <= 0 ? null : Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(num1)),
                        StatusCode = num1,
                        StatusMessage = str1
                    };
                }
                else
                {
                    // When the plan is referenced, no delete runs; Data carries the encrypted -103
                    // and the status is 0.
                    int num2 = -103;
                    commonDataOut = new CommonDataOut()
                    {
                        Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(num2)),
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
            }
            catch (Exception exception)
            {
                // Errors from the reference check and from the delete both end here as the generic
                // -1 reply.
                Log.Error(exception, exception.Message);
                commonDataOut = new CommonDataOut()
                {
                    StatusCode = -1,
                    StatusMessage = "Request failure, please contact to system administrator."
                };
            }
            return commonDataOut;
        }

        /// <summary>
        /// Builds a CommonUtility aimed at the diet planner master table with the plan's
        /// organisation and row id, and returns whatever CheckForReferalIntigrity reports;
        /// DeleteDietPlanList reads true as "do not delete".
        /// </summary>
        private async Task<bool> IsReffered(DietPlan DietPlan)
        {
            bool flag = false;
            // OrgId and Id are converted to int here; if a value cannot be converted, the
            // exception reaches the caller's catch and the delete request gets status -1.
            CommonUtility commonUtility = new CommonUtility()
            {
                TableEnumValue = TableEnum.sSupport_tDietPlannerMaster,
                IsScreenNameReturn = true,
                OrgId = (int)DietPlan.OrgId,
                TableRowId = Convert.ToInt32(DietPlan.Id)
            };
            flag = await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
            return flag;
        }

        #endregion Public
    }
}
