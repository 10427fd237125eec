/*
 * A response row in which every field except SourceTypeId and SourceId is a string, ids, flags and
 * OrgId included.
 */
namespace LordeFen.Core.Business.Support.CommunicationBE
{
    public class CommonSourceTypeResponse
    {
        public string Id { get; set; }
        public string CalenderEventMasterId { get; set; }
        public int SourceTypeId { get; set; }
        public int SourceId { get; set; }
        /// <summary>
        /// IsObsolete and IsScreenNameReturn are strings, so they hold text rather than a bool.
        /// </summary>
        public string IsObsolete { get; set; }
        public string UserId { get; set; }
        public string Email { get; set; }
        public string SourceName { get; set; }
        public string TableEnumValue { get; set; }
        public string IsScreenNameReturn { get; set; }
        public string OrgId { get; set; }
        public string TableRowId { get; set; }
    }
}
