/*
 * Adds maintenance members to the partial CommonEnum: the examination maintenance page, keyed by
 * its clinical screen id, plus ids for setup, audit deletes and admin track heads.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Core.Common
{
    public static partial class CommonEnum
    {
        public enum TrackPage
        {
            /// <summary>
            /// Takes the screen id's value, so tracking and screen lookups share one number.
            /// </summary>
            ExaminationMaintenance = ClinicalInformationScreenId.Examination.ExaminationMaintenance
        }

        // Ids whose numbers are not in this repository: negative placeholders.
        public enum IdType
        {
            ExaminationSetup = -1
        }

        public enum AuditActivityType
        {
            Delete = -1
        }

        public enum TrackHeadOption
        {
            Admin = -1
        }
    }
}
