/*
 * Declares a dropdown entry in the global namespace. OrgId is a short, and IsActive is a string
 * rather than a bool.
 */
using LordeFen.Core.Framework.UtilityBE;

public class HospitalizationReviewDropdown
    {

        public HospitalizationReviewDropdown()
        {
        }

        public long Id { get; set; }
        public short OrgId { get; set; }
        public string Title { get; set; }
        public string IsActive { get; set; }
        
    }
