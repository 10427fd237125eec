/*
 * Holds a complaint record as settable properties with no logic; ParentId and LevelId are plain
 * numbers, so nothing here links an instance to another or checks the level.
 */
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Business;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class Complaint
    {
        public long SourceId{ get; set; }
        public int SourceTypeId{ get; set; }
        public long Id{ get; set; }
        public string Title{ get; set; }
        public int LevelId{ get; set; }
        public long ParentId{ get; set; }
        public int OrgId{ get; set; }
        public string Remark{ get; set; }
        public string CurrentAlphabet{ get; set; }
    }

}
