/*
 * Describes a selectable duration unit with a number, a title and its resource key id, plus an
 * obsolete flag and a Selected flag for lists.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE
{
    public class DurationUnit
    {
        public Int32 Id { get; set; }
        public Boolean IsObsolete { get; set; }
       public Int32 Number {get;set;}
        public String Remark { get; set; }
        public Boolean Selected { get; set; }
        public String Title { get; set; }
        public Int32 TitleResourcekeyId { get; set; }
    }
}
