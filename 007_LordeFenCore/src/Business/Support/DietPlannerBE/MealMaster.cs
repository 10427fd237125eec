/*
 * Holds one meal definition with its code, name and obsolete flag, scoped by organisation and
 * location, plus created and updated audit fields.
 */
using System;

namespace LordeFen.Core.Business.Support.DietPlannerBE
{
    public class MealMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool IsObsolete { get; set; }
        public short OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public long UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }
    }
}
