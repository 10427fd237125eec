
/*
 * Holds one area record: its id and title, the city, state and country ids it sits under, the city
 * title for display, and a Y/N text derived from IsObsolete.
 */
namespace LordeFen.Core.Application.MasterBE
{
    public class AreaMaster
    {
        #region Properties
        public int Id { get; set; }               
        public bool IsObsolete { get; set; } 
        public int CityId { get; set; }               
        public int StateId { get; set; }                       
        public int CountryId { get; set; }              
        public string Title { get; set; }                  
        public string CityTitle { get; set; }             
        /// <summary>
        /// Computed on every read with no setter: IsObsolete false gives "N", true gives "Y".
        /// </summary>
        public string ObsoleteText
        {
            get
            {
                if (!IsObsolete) return "N";
                else return "Y";
            }
        }
        #endregion
        public int OrgId { get; set; }
    }
}
