/*
 * Models a reusable diet plan as a tree: a titled plan holds day entries, and each day holds meal
 * entries that name a source by type and id. None of these classes has a constructor, so the
 * nested lists stay null until assigned, unlike in the consultation types.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.DietPlannerBE
{
    public class DietPlan
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public long UserId { get; set; }
        /// <summary>
        /// This list is null on a new plan, so code that iterates it must check for null first.
        /// </summary>
        public List<DietPlanDayWise> DietPlanDayWise { get; set; }
    }

    public class DietPlanDayWise
    {
        public int Id { get; set; }
        public int HeaderId { get; set; }      
        public int DayId { get; set; }
        public int RowIdentify { get; set; }
        public List<DietPlanMealWise> DietPlanMealWise { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
    }

    public class DietPlanMealWise
    {
        public int Id { get; set; }
        public int DetailId { get; set; }
        public int SourceTypeId { get; set; }
        public int RowIdentify { get; set; }
        public int SourceId { get; set; }
        public int MealId { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }        
    }
}
