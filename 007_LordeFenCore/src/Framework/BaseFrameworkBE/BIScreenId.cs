/*
 * Screen ids of the question, audit, finding, action and document screens, held in one flat enum
 * in the 9100 to 9129 range with gaps.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public enum BIScreenId
    {
        QuestionMaster = 9100,
        QuestionSubGroupMaster = 9101,
        QuestionmainGroupMaster = 9102,
        QuestionnairesMaster = 9104,
        QuestionAnswerTypeMaster = 9105,
        Audit = 9111,
        AuditList = 9112,
        QuestionResponse = 9119,
        Finding = 9124,
        Action = 9125,
        Document = 9129
    }
}
