/*
 * Screen ids for the alert component screens, plus a separate Compenents enum that holds the
 * drawing tool id.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class ComponentsScreenId
    {
        public enum Alert
        {
            /// <summary>
            /// This member has the same name as its enum, so it is written Alert.Alert; its value
            /// is 130.
            /// </summary>
            Alert = 130,
            TemplateMaster = 131,
            ExternalRecipientMaster = 9015,
            SMSToStudent = 20140,
            SMSToEmployee = 20141,
            SMSConfiguration = 20169,
            WhatsappConfiguration = 20730,
            SendPredefineAlert = 20170,
            EmailConfiguration = 20201,
            SMSToAll = 20219,
            SendAlertOthers = 20220,
            OtherGroup = 20221,
            EventTemplate = 20222,
            AlertHistory = 20223,
            CustomTemplateMaster = 20224,
            AutoAlertList = 20287,
            AppRegisteredUser=20416,
            AppNotification=20417,
            NotificationImages=20460, 
            NotificationGroupMaster=20484,
            MySetting=20506,
            SafetyAlertSetting=20563,
            /// <summary>
            /// Message is an alias equal to SendPredefineAlert, 20170, and SMSFromExcel is -1,
            /// outside the real ids.
            /// </summary>
            Message = SendPredefineAlert,
            SMSFromExcel = -1

        }

        public enum Compenents
        {
            DrawingTool = 157
        }

    }
}
