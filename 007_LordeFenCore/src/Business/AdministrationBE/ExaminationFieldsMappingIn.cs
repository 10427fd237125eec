/*
 * Input for saving the field mappings of one examination type, with the mapping passed as XML text
 * in strXML.
 */
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Core.Business.AdministrationBE
{
    public class ExaminationFieldsMappingIn
    {
        public string ExaminationType { get; set; }
        public int OrgId { get; set; }
        public string strXML { get; set; }
        public long UserId { get; set; }
    }
}
