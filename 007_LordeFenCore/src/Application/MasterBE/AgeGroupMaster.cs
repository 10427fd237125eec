/*
 * A settable age group record: an organisation, code and name, an integer age range, a time window
 * and an obsolete flag.
 */
namespace LordeFen.Core.Application.MasterBE
{
    public class AgeGroupMaster
    {
        public int Id { get; set; }
        public int OrgId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// No check keeps AgeFrom at or below AgeTo.
        /// </summary>
        public int AgeFrom { get; set; }
        public int AgeTo { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public TimeSpan FromTime { get; set; }
        public TimeSpan ToTime { get; set; }
        public bool IsWildCardSearch { get; set; }
    }
}
