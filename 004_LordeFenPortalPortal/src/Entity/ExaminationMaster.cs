/*
 * Examination input holding only the organisation id.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class ExaminationMaster
    {      
        public int OrgId { get; set; }       
    }
}
