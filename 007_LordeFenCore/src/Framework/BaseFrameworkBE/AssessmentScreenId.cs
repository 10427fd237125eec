/*
 * Screen ids of assessment screens, from the grade, level and rank set masters to result
 * generation, in the 20034 to 20062 range.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class AssessmentScreenId
    {
        public enum Assessment
        {
            GradeSetMaster = 20034,
            LevelSetMaster = 20047,
            RankSetMaster = 20048,
            OptionalSubject = 20053,
            ExamMaster = 20057,
            MarkEntry = 20060,
            GenerateResult = 20062
        }
    }
}
