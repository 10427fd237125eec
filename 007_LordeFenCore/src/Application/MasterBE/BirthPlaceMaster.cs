
/*
 * Holds one birth-place record with its place, city, district and state as free text rather than
 * ids, plus an obsolete flag also shown as Y/N text.
 */
namespace LordeFen.Core.Application.MasterBE
{
    public class BirthPlaceMaster
    {
        #region Properties
        public int Id { get; set; }        
        public bool IsObsolete { get; set; }        
        public string BirthPlace { get; set; }                
        public string BirthCity { get; set; }       
        public string BirthDistrict { get; set; }      
        public string BirthState { get; set; }                   
        /// <summary>
        /// Derived on each read: "N" when IsObsolete is false, "Y" when true.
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
    }
}
