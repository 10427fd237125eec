
/*
 * Holds one city record with the state and country ids it belongs to, the state title for display,
 * a show flag and an obsolete flag also exposed as Y/N text.
 */
namespace LordeFen.Core.Application.MasterBE
{
    public class CityMaster
    {
        #region Properties
        public int Id { get; set; }              
        public int StateId { get; set; }               
        public int CountryId { get; set; }             
        public string Title { get; set; }              
        public bool IsShow { get; set; }             
        public bool IsObsolete { get; set; }       
        /// <summary>
        /// No setter; recomputed from IsObsolete on each read, so false gives "N" and true gives
        /// "Y".
        /// </summary>
        public string ObsoleteText
        {
            get
            {
                if (!IsObsolete) return "N";
                else return "Y";
            }
        }       
        public string StateTitle { get; set; }                    
        
        #endregion
        public int OrgId { get; set; }
    }
}
