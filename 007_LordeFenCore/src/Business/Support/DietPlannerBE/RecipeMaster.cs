/*
 * Holds one recipe with its code, name, food group and a free-text ingredient description, scoped
 * by organisation and location, with created and updated audit fields. The food group appears as
 * both an id and a name.
 */
using System;

namespace LordeFen.Core.Business.Support.DietPlannerBE
{
    public class RecipeMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int FoodGroupId { get; set; }
        public string FoodGroupName { get; set; }
        public string IngredientDescription { get; set; }
        public bool IsObsolete { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
