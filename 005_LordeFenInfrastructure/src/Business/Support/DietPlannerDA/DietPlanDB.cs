/*
 * Saves and reads diet plans through stored procedures, and lists day master rows. A plan is saved
 * in one call by turning it into three XML strings: the header, the day rows and the meal rows.
 * These are linked by RowIdentify numbers that the save method writes onto the caller's objects.
 * Reading works the other way: GetDietPlanListOrDetail calls the master, day and meal getters in
 * nested loops to rebuild each plan with its days and meals. Save and delete log failures and
 * return 0, while the getters log and rethrow.
 */
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.DietPlannerDA
{
    #region DietPlanDB Class
    /*
        * Description  : Contains methods related to Diet Plan database
        */
    public class DietPlanDB
    {
        #region Context access methods
        /// <summary>
        /// Used to create conection string
        /// </summary> 
        /// <param name="_strConnectionString"></param>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Each read builds a new clConn from the stored options. A call site that uses clConnObj
        /// several times, such as a parameter array, therefore works with several separate
        /// instances.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(_strConnectionString);
            }
        }
        public DietPlanDB(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString)
        {
            // The options are only stored here; every clConn is built later from them.
            _strConnectionString = strConnectionString;
        }
        #endregion


        /// <summary>
        /// Used to Create or Update DietPlanCreation
        /// </summary>
        /// <param name="DietPlan"></param>
        /// <returns></returns>
        public async Task<int> CreateorUpdateDietPlan(DietPlan DietPlan)
        {
            // Stays 0 unless the procedure returns a value. Any exception in the body, including
            // one from a null DietPlanDayWise list, is logged below and leaves it 0.
            int statusCode = 0;
            try
            {
                // Three XML fragments are built (plan header, day rows, meal rows), and each is
                // sent as its own NVarChar parameter.
                StringBuilder strxmlMaster = new StringBuilder();
                StringBuilder strxmlDetail = new StringBuilder();
                StringBuilder strxmlData = new StringBuilder();
                int NoOfmeals = 0;
                int rows = 0;
                int x = 0;
                strxmlMaster.Append("<DietPlans>");
                strxmlMaster.Append("<DietPlan Id = '" + DietPlan.Id + "'");
                // Title goes through SecurityElement.Escape so that quotes, ampersands or angle
                // brackets in it cannot break the single-quoted attribute. The other attributes
                // are appended as their ToString text.
                strxmlMaster.Append(" Title = '" + SecurityElement.Escape(DietPlan.Title) + "'");
                strxmlMaster.Append(" />");
                strxmlMaster.Append("</DietPlans>");


                // Totals the meals across all days. A null meal list on the caller's day object is
                // replaced with an empty one so the meal loop below can iterate every day.
                foreach (DietPlanDayWise days in DietPlan.DietPlanDayWise)
                {
                    if (days.DietPlanMealWise == null)
                    {
                        days.DietPlanMealWise = new List<DietPlanMealWise>();
                    }
                    NoOfmeals += days.DietPlanMealWise.AsEnumerable().Count();

                }

                // rows is the day count times the total meal count and only bounds the loops
                // below. With 2 days holding 3 and 1 meals it is 2 * 4 = 8. When no day has meals
                // it is 0, and neither loop writes any element.
                rows = DietPlan.DietPlanDayWise.AsEnumerable().Count() * NoOfmeals;
                // Daywise Insert
                strxmlDetail.Append("<DietPlanDayWises>");
                // With at least one day, the outer loop runs once. x starts at 1, the inner pass
                // numbers the days 1, 2, … n, and when x reaches the day count both breaks fire.
                // For 2 days, the days get RowIdentify 1 and 2.
                for (int l = 1; l <= rows; l++)
                {
                    x = l;
                    foreach (DietPlanDayWise day in DietPlan.DietPlanDayWise)
                    {
                        // RowIdentify is stored on the caller's day object because the meal loop
                        // reads it back to tag each meal with its day.
                        day.RowIdentify = x;
                        strxmlDetail.Append("<DietPlanDayWise Id = '" + day.Id + "'");
                        strxmlDetail.Append(" DietPlanId = '" + DietPlan.Id + "'");
                        strxmlDetail.Append(" RowIdentify = '" + day.RowIdentify + "'");
                        strxmlDetail.Append(" DayId = '" + day.DayId + "'");
                        strxmlDetail.Append(" />");
                        if (x == DietPlan.DietPlanDayWise.Count)
                        {
                            break;
                        }
                        x++;
                    }
                    if (x == DietPlan.DietPlanDayWise.Count)
                    {
                        break;
                    }
                }
                strxmlDetail.Append("</DietPlanDayWises>");
                // Mealwise Insert
                strxmlData.Append("<DietPlanMealWises>");
                // rowId carries the owning day's RowIdentify onto every meal of that day.
                int rowId = 0;
                foreach (DietPlanDayWise day in DietPlan.DietPlanDayWise)
                {
                    // For each day this loop writes every meal once: x counts meals from 1, and
                    // both breaks fire when it reaches the day's meal count. With 3 meals on day 1
                    // and 1 on day 2, three elements carry RowIdentify 1 and one carries 2. A day
                    // with no meals writes nothing, and the loop just runs out its passes.
                    for (int l = 1; l <= rows; l++)
                    {
                        x = l;
                        rowId = day.RowIdentify;
                        foreach (DietPlanMealWise meal in day.DietPlanMealWise)
                        {
                            meal.RowIdentify = rowId;
                            strxmlData.Append("<DietPlanMealWise Id = '" + meal.Id + "'");
                            strxmlData.Append(" DietPlanDayWiseId = '" + day.Id + "'");
                            strxmlData.Append(" RowIdentify = '" + meal.RowIdentify + "'");
                            strxmlData.Append(" MealId = '" + meal.MealId + "'");
                            strxmlData.Append(" DayId = '" + day.DayId + "'");
                            strxmlData.Append(" SourceTypeId = '" + meal.SourceTypeId + "'");
                            strxmlData.Append(" SourceId = '" + meal.SourceId + "'");
                            strxmlData.Append(" />");
                            if (x == day.DietPlanMealWise.Count)
                            {
                                break;
                            }
                            x++;
                        }
                        if (x == day.DietPlanMealWise.Count)
                        {
                            break;
                        }

                    }
                }
                strxmlData.Append("</DietPlanMealWises>");


                // The scalar from sSupport.pDietPlanAddOrUpdate becomes the status code. Title is
                // also sent as its own parameter, with null sent as an empty string.
                var resDietPlan = await clConnObj.ExecuteSQLScalarAsync("sSupport.pDietPlanAddOrUpdate", CommandType.StoredProcedure, new[]
                {
              clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,DietPlan.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,DietPlan.StoreLocationId.ToString()),
             clConnObj.GetSqlParam("@rDietPlanMasterXML",SqlDbType.NVarChar,strxmlMaster.ToString()),
             clConnObj.GetSqlParam("@rDietPlanDayWiseXML",SqlDbType.NVarChar,strxmlDetail.ToString()),
              clConnObj.GetSqlParam("@rDietPlanMealWisesXML",SqlDbType.NVarChar,strxmlData.ToString()),
            clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,DietPlan.Title??""),
            clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,DietPlan.UserId.ToString())

                        });
                // Convert.ToInt32 on a null string gives 0, so a procedure that returns no value
                // also reads as 0.
                statusCode = Convert.ToInt32(resDietPlan);

            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so callers see 0 rather than an error.
                Log.Error(ex, ex.Message);
            }
            return statusCode;

        }

        /// <summary>
        /// Used to Get DietPlanby Id
        /// </summary>
        /// <param name="dietPlan"></param>
        /// <returns></returns>
        public async Task<List<DietPlan>> GetDietPlanById(DietPlan dietPlan)
        {
            // Starts empty, so an empty result set still returns a list; a failure is logged and
            // rethrown instead.
            List<DietPlan> OperatorEntityList = new List<DietPlan>();
            try
            {
                // Rows are mapped to DietPlan by ExecuteSQLAsync; a null Title is sent as an empty
                // string.
                OperatorEntityList = (await clConnObj.ExecuteSQLAsync<DietPlan>("sSupport.pDietPlannerMasterGet", CommandType.StoredProcedure, new[] {
                  clConnObj.GetSqlParam("@rId",SqlDbType.Int,dietPlan.Id.ToString()),
            clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,dietPlan.Title??""),
            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,dietPlan.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,dietPlan.StoreLocationId.ToString())
            })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return OperatorEntityList;

        }
        /// <summary>
        /// Used to Get DietPlanMealWiseById
        /// </summary>
        /// <param name="dietPlan"></param>
        /// <returns></returns>
        public async Task<List<DietPlanMealWise>> GetDietPlanMealWiseById(DietPlanMealWise dietPlan)
        {
            List<DietPlanMealWise> OperatorEntityList = new List<DietPlanMealWise>();
            try
            {
                // DetailId is the value GetDietPlanListOrDetail sets to a day row's Id when it
                // loads that day's meals.
                OperatorEntityList = (await clConnObj.ExecuteSQLAsync<DietPlanMealWise>("sSupport.pDietPlanMealWiseGet", CommandType.StoredProcedure, new[] {
                  clConnObj.GetSqlParam("@rId",SqlDbType.Int,dietPlan.Id.ToString()),
            clConnObj.GetSqlParam("@rDetailId",SqlDbType.Int,dietPlan.DetailId.ToString()),
            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,dietPlan.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,dietPlan.StoreLocationId.ToString())
            })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return OperatorEntityList;

        }
        /// <summary>
        /// Used to Get DietPlanDayWisesById
        /// </summary>
        /// <param name="dietPlan"></param>
        /// <returns></returns>
        public async Task<List<DietPlanDayWise>> GetDietPlanDayWisesById(DietPlanDayWise dietPlan)
        {
            List<DietPlanDayWise> OperatorEntityList = new List<DietPlanDayWise>();
            try
            {
                // HeaderId is the value GetDietPlanListOrDetail sets to a plan's Id when it loads
                // that plan's days.
                OperatorEntityList = (await clConnObj.ExecuteSQLAsync<DietPlanDayWise>("sSupport.pDietPlanDayWiseGet", CommandType.StoredProcedure, new[] {
                  clConnObj.GetSqlParam("@rId",SqlDbType.Int,dietPlan.Id.ToString()),
            clConnObj.GetSqlParam("@rHeaderId",SqlDbType.Int,dietPlan.HeaderId.ToString()),
            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,dietPlan.OrgId.ToString()),
            clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,dietPlan.StoreLocationId.ToString())
            })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return OperatorEntityList;

        }

        /// <summary>
        /// Used to Get DietPlanListOrDetail
        /// </summary>
        /// <param name="dietPlan"></param>
        /// <returns></returns>
        public async Task<List<DietPlan>> GetDietPlanListOrDetail(DietPlan dietPlan)
        {
            List<DietPlan> DietPlan = new List<DietPlan>();
            DataSet dsGetDietPlan = new DataSet();
            try
            {
                DietPlan obj = new DietPlan();
                obj.Id = dietPlan.Id;
                obj.Title = dietPlan.Title;
                obj.OrgId = dietPlan.OrgId;
                obj.StoreLocationId = dietPlan.StoreLocationId;

                // One query returns the matching plans. Each plan then costs one day query and
                // each day one meal query, so 2 plans with 3 days each make 1 + 2 + 6 = 9 calls.
                // Rebuilt plans carry Title, Id and the day list; other fields keep what a new
                // DietPlan holds.
                foreach (var item in await GetDietPlanById(dietPlan))
                {
                    obj = new DietPlan();
                    obj.Title = item.Title;
                    obj.Id = item.Id;
                    DietPlanDayWise dietPlanDayWise = new DietPlanDayWise();
                    // The day query uses the plan Id together with the OrgId and StoreLocationId
                    // read back from the plan row.
                    dietPlanDayWise.HeaderId = item.Id;
                    dietPlanDayWise.OrgId = item.OrgId;
                    dietPlanDayWise.StoreLocationId = item.StoreLocationId;
                    foreach (var dayWise in await GetDietPlanDayWisesById(dietPlanDayWise))
                    {
                        DietPlanDayWise dietPlanDay = new DietPlanDayWise();
                        dietPlanDay.Id = dayWise.Id;
                        dietPlanDay.HeaderId = dayWise.HeaderId;
                        dietPlanDay.DayId = dayWise.DayId;
                        // Each copied day and meal takes OrgId and StoreLocationId from the
                        // caller's request, not from the returned rows.
                        dietPlanDay.OrgId = dietPlan.OrgId;
                        dietPlanDay.StoreLocationId = dietPlan.StoreLocationId;
                        // The day list is created when the first day arrives, so a plan without
                        // day rows gets no list from this loop.
                        if (obj.DietPlanDayWise == null)
                        {
                            obj.DietPlanDayWise = new List<DietPlanDayWise>();
                        }
                        obj.DietPlanDayWise.Add(dietPlanDay);

                        DietPlanMealWise dietPlanMealWise = new DietPlanMealWise();
                        // The day's Id becomes DetailId, the key that GetDietPlanMealWiseById
                        // passes to its procedure.
                        dietPlanMealWise.DetailId = dietPlanDay.Id;
                        dietPlanMealWise.OrgId = dietPlan.OrgId;
                        dietPlanMealWise.StoreLocationId = dietPlan.StoreLocationId;
                        foreach (var mealWise in await GetDietPlanMealWiseById(dietPlanMealWise))
                        {
                            DietPlanMealWise dietPlanMeal = new DietPlanMealWise();
                            dietPlanMeal.Id = mealWise.Id;
                            dietPlanMeal.DetailId = mealWise.DetailId;
                            dietPlanMeal.MealId = mealWise.MealId;
                            dietPlanMeal.SourceId = mealWise.SourceId;
                            dietPlanMeal.SourceTypeId = mealWise.SourceTypeId;
                            dietPlanMeal.OrgId = dietPlan.OrgId;
                            dietPlanMeal.StoreLocationId = dietPlan.StoreLocationId;
                            // Likewise, a day without meal rows gets no meal list from this loop.
                            if (dietPlanDay.DietPlanMealWise == null)
                            {
                                dietPlanDay.DietPlanMealWise = new List<DietPlanMealWise>();
                            }
                            dietPlanDay.DietPlanMealWise.Add(dietPlanMeal);
                        }
                    }
                    DietPlan.Add(obj);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A failure inside a nested getter has already been logged there, so it is logged
                // a second time here before being rethrown.
                throw;
            }
            return DietPlan;

        }


        /// <summary>
        /// Used to Get Day MasterList
        /// </summary>
        /// <param name="dayMaster"></param>
        /// <returns></returns>
        public async Task<List<DayMaster>> GetDayMasterList(DayMaster dayMaster)
        {

            List<DayMaster> dayMasterList = new List<DayMaster>();
            try
            {
                // Null Code and Title are sent as empty strings; a failure is logged and rethrown.
                dayMasterList = (await clConnObj.ExecuteSQLAsync<DayMaster>("sSupport.pDayMasterGet", CommandType.StoredProcedure, new[] {
                  clConnObj.GetSqlParam("@rId",SqlDbType.Int,dayMaster.Id.ToString()),
            clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,dayMaster.Code??""),
            clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,dayMaster.Title??""),
             clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,dayMaster.IsObsolete.ToString())
            })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return dayMasterList;

        }
        /// <summary>
        /// Used to Delete DietPlan
        /// </summary>
        /// <param name="dietPlan"></param>
        /// <returns></returns>
        public async Task<int> DeleteDietPlanList(DietPlan dietPlan)
        {
            // Stays 0 when the delete procedure fails or returns no value, because the exception
            // is logged and not rethrown.
            int statusCode = 0;
            try
            {
                var resDietPlanDelete = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pDietPlanDelete]", CommandType.StoredProcedure, new[]
                {
              clConnObj.GetSqlParam("@rId",SqlDbType.Int,dietPlan.Id.ToString()),
            clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,dietPlan.OrgId.ToString()),
             clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,dietPlan.StoreLocationId.ToString())
            });
                // The scalar from pDietPlanDelete is passed back unchanged as the status code,
                // with null converting to 0.
                statusCode = Convert.ToInt32(resDietPlanDelete);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return statusCode;

        }



    }
    #endregion

}
