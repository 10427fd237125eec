/*
 * Document request input: organisation, SMId, MTTitle, a code, a name and an OpdId.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class DocumentRequestIn
    {
        public int OrgId { get; set; }
        public int SMId { get; set; }
        public string MTTitle { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int OpdId { get; set; }
    }
}
