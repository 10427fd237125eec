/*
 * A settable row whose header, day, detail, meal, source, source type, organisation and store
 * location ids are all strings; Id is the only int field and IsObsolete a bool.
 */
namespace LordeFen.Core.Business.Support.DietPlannerBE
{
    public class DayMaster
    {
        public int Id { get; set; }
        public string HeaderId { get; set; }
        public string DayId { get; set; }
        public string DetailId { get; set; }
        public string MealId { get; set; }
        public string SourceId { get; set; }
        public string SourceTypeId { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public bool IsObsolete { get; set; }
        public string OrgId { get; set; }
        public string StoreLocationId { get; set; }
    }
}
