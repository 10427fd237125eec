/*
 * Describes one prediction rule: a Formula string and a Title for a gender, within an age range
 * and a height range given by the From and To bounds.
 */
using System;

namespace LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE
{
    public class PulmonaryPredicting
    {
        public String Title { get; set; }

        public int AgeFrom { get; set; }

        public int AgeTo { get; set; }

        public int HightFrom { get; set; }

        public int HightTo { get; set; }

        public int GenderId { get; set; }

        public String Formula { get; set; }
    }
}
