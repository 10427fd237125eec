/*
 * Encodes a hazard risk rating as one two-digit number: the tens digit grows with the severity
 * suffix (Nil 1, Minor 2, Serious 3, Major 4, Fatal 5) and the units digit grows with the
 * likelihood prefix (Remote 1 up to AlmostCertain 5).
 */
namespace LordeFen.Core.Business.Safety.HiraBE
{
    /// <summary>
    /// Example: Probable_Serious is 3 * 10 + 4 = 34, and Remote_Fatal is 51.
    /// </summary>
    public enum RiskRatingEnum
    {
        Remote_Nil = 11,
        Unlikely_Nil = 12,
        Possible_Nil = 13,
        Probable_Nil = 14,
        AlmostCertain_Nil = 15,
        Remote_Minor = 21,
        Unlikely_Minor = 22,
        Possible_Minor = 23,
        Probable_Minor = 24,
        AlmostCertain_Minor = 25,
        Remote_Serious = 31,
        Unlikely_Serious = 32,
        Possible_Serious = 33,
        Probable_Serious = 34,
        AlmostCertain_Serious = 35,
        Remote_Major = 41,
        Unlikely_Major = 42,
        Possible_Major = 43,
        Probable_Major = 44,
        AlmostCertain_Major = 45,
        Remote_Fatal = 51,
        Unlikely_Fatal = 52,
        Possible_Fatal = 53,
        Probable_Fatal = 54,
        AlmostCertain_Fatal = 55,
    }
}
