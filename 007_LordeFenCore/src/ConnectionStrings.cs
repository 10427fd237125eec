/*
 * Carries the default connection string and an int organisation id.
 */
namespace LordeFen.Core
{
    public class ConnectionStrings
    {
        public string DefaultConnection { get; set; }
        public int OrgId { get; set; }
    }
}
