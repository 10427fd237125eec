/*
 * Pairs a status code and message with a list of diet plans, which the constructor starts empty.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.DietPlannerBE
{
    public class DietPlanList
    {
        public DietPlanList()
        {
            DietPlanOut = new List<DietPlan>();
        }
        public int StatusCode { get; set; }

        public string StatusMessage { get; set; }

        public List<DietPlan> DietPlanOut { get; set; }
    }
}
