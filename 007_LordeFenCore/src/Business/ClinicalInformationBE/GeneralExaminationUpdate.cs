/*
 * Declares an empty class with no members, so its instances carry no data.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{

    public class GeneralExaminationUpdate
    {
    }
}
