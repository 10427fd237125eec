
/*
 * Holds one clinical unit-of-measure record with its code, title, display text and the id and name
 * of its type, plus an obsolete flag shown as Y/N text.
 */
namespace LordeFen.Core.Application.MasterBE
{    
    public class ClinicalUOM
    {
        #region Properties
        
        public int Id { get; set; }      
        public string Code { get; set; }       
        public string Title { get; set; }               
        public int ClinicalUomTypeId { get; set; }               
        public string DisplayText { get; set; }             
        public string ClinicalUomType { get; set; }               
        public bool IsObsolete { get; set; }             
        /// <summary>
        /// Computed on read from IsObsolete: false gives "N", true gives "Y".
        /// </summary>
        public string ObsoleteDisplay 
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
