/*
 * Holds a grocery item with its food group. A response wrapper carries a status, one item and a
 * list of items.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.DietPlannerBE
{
    public class GroceryMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int OrgId { get; set; }
        public int FoodGroupId { get; set; }
        public string FoodGroupName { get; set; }
        public bool IsObsolete { get; set; }
        public int StoreLocationId { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
    }

    public class GroceryMasterList
    {
        public GroceryMasterList()
        {
            GroceryMasterListOut = new List<GroceryMaster>();
            // The constructor creates both the single item and the list up front, so a new
            // response has no null members. The single item starts with all default values.
            this.GroceryMaster = new GroceryMaster();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public GroceryMaster GroceryMaster { get; set; }
        public List<GroceryMaster> GroceryMasterListOut { get; set; }
    }
}
