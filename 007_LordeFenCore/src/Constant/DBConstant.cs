/*
 * Supplies the EXEC text that adds a sick leave request document; each procedure argument binds to
 * a same-named parameter the caller must supply.
 */
namespace LordeFen.Core.Constant
{
    public static class DBConstant
    {
        public static class SickLeaveRequestDocument
        {
            public static string InsertSickLeaveRequestDocument()
            {
                return "exec sSupport.pSickLeaveRequestDocumentAdd @rSickLeaveReqId=@rSickLeaveReqId,@rFileName=@rFileName,@rConfigurationTypeId=@rConfigurationTypeId,@rIsObsolete=@rIsObsolete,@rUserId=@rUserId";
            }
        }
    }
}
