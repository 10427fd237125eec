/*
 * Pending employee request filtered by organisation, setup and store location.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class PMEPendingEmployeeIn
    {
        public int OrgId { get; set; }  
        public int SetupId { get; set; }
        public int StoreLocationId { get; set; }
    }
}
