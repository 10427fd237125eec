/*
 * Screen ids for the CCE assessment screens, 20076 to 20098: FA and CS group and indicator
 * masters, subject setup, score entry, exam setting and result generation.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class CCEAssessmentScreenId
    {
        public enum CCEAssessment
        {
            FAGroupMaster = 20076,
            CSGroupMaster = 20078,
            FAIndicatorMaster = 20081,
            CSIndicatorMaster = 20082,
            ScholastictSubjects = 20084,
            CoScholasticClass = 20087,
            CSScore = 20090,
            FAScore = 20092,
            CCEExamSetting = 20096,
            CCEResultGenerate = 20098
        }
    }
}
