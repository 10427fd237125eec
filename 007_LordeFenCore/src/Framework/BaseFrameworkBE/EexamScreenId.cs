/*
 * Screen ids for online exam screens, 20138 to 20203; QuestionMaster and TestMaster here are 20155
 * and 20156, not BIScreenId.QuestionMaster (9100) or Diagnostic.TestMaster (4).
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class EExamScreenId
    {
        public enum EExam
        {
            DataSubjectMaster = 20138,
            DataTopicMaster = 20139,
            TopicMaster = 20148,
            TopicTypeMaster = 20149,
            QuestionList = 20154,
            QuestionMaster = 20155,
            TestMaster = 20156,
            TestQuestion = 20166,
            TestParticipant = 20178,
            AvailableTests = 20191,
            TestTemplateMaster = 20192,
            TakeTest = 20193,
            Result = 20203
        }
    }
}
