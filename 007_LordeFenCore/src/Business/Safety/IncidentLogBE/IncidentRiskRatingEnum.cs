/*
 * Encodes an incident risk rating as a two-digit number: the tens digit follows the frequency
 * suffix (AlmostCyclic 1, FrequentRepetitive 2, LikelyIntermittent 3, UnlikelyRare 4) and the
 * units digit follows the severity prefix (VeryLow 1 up to MajorHazardCalamity 5).
 */
namespace LordeFen.Core.Business.Safety.IncidentLogBE
{

    /// <summary>
    /// With four frequency rows and five severities there are 20 members from 11 to 45; for example
    /// Critical_UnlikelyRare is 44.
    /// </summary>
    public enum IncidentRiskRatingEnum
    {
        VeryLow_AlmostCyclic = 11,
        Minor_AlmostCyclic = 12,
        Serious_AlmostCyclic = 13,
        Critical_AlmostCyclic = 14,
        MajorHazardCalamity_AlmostCyclic = 15,
        VeryLow_FrequentRepetitive = 21,
        Minor_FrequentRepetitive = 22,
        Serious_FrequentRepetitive = 23,
        Critical_FrequentRepetitive = 24,
        MajorHazardCalamity_FrequentRepetitive = 25,
        VeryLow_LikelyIntermittent = 31,
        Minor_LikelyIntermittent = 32,
        Serious_LikelyIntermittent = 33,
        Critical_LikelyIntermittent = 34,
        MajorHazardCalamity_LikelyIntermittent = 35,
        VeryLow_UnlikelyRare = 41,
        Minor_UnlikelyRare = 42,
        Serious_UnlikelyRare = 43,
        Critical_UnlikelyRare = 44,
        MajorHazardCalamity_UnlikelyRare = 45
    }
}
