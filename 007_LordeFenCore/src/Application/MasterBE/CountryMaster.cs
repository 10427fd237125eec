
/*
 * Holds one country record with its title, nationality, obsolete flag and creating user id.
 */
namespace LordeFen.Core.Application.MasterBE
{
    public class CountryMaster
    {
        #region Properties
        public int Id { get; set; }       
        public string Title { get; set; }      
        /// <summary>
        /// Unlike the other masters, ObsoleteDisplay here is a settable string that does not follow
        /// IsObsolete, so both must be set together.
        /// </summary>
        public string ObsoleteDisplay { get; set; }       
        public string Nationality { get; set; }     
        public bool IsObsolete { get; set; }
        public long CreatedBy { get; set; }        
        #endregion
        public int OrgId { get; set; }
    }
}
