/*
 * Handles a POST that sends a mobile notification: it turns the posted object into an Alert,
 * stamps it with the login and runs the stored procedure. When rows come back, it logs their
 * details and pushes one notification built from every row's subject.
 */
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SendMobileNotification
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostAsync(object _object)
        {
            // Round-tripping through JSON turns the untyped posted body into an Alert.
            Alert _o = JsonConvert.DeserializeObject<Alert>(JsonConvert.SerializeObject(_object));
            _o.ModifiedBy = SessionHandler.LoginID;
            _o.NotificationBody = ShowHtml(_o.NotificationBody);
            DataSet ds = Alert.sp_SendMobileNotification(connectionString, _o);
            
            // With no table or no rows, nothing is logged or pushed.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // The company number comes from the first row only.
                object data = ds.Tables[0].Rows[0]["CompanyNo"].ToString();
                List<string> logData = new List<string>();
                string senderPersonNo = "";
                string pushNotificationBody = "";

                senderPersonNo = GetSenderPersonNoFromLogin(_o.ModifiedBy);

                logData.Add("SenderPersonNo: " + senderPersonNo);
                logData.Add("To PersonNo: " + _o.MobileTabletUser);
                foreach(DataRow row in ds.Tables[0].Rows)
                {
                    // Subjects are joined with "<br>", so rows "A" and "B" give "A<br>B<br>".
                    pushNotificationBody += row[2].ToString();
                    pushNotificationBody += "<br>";
                    logData.Add("DB No: " + row[1].ToString());
                    logData.Add("Subject: " + row[2].ToString());
                    logData.Add("--------");
                    logData.Add("Body: " + row[3].ToString());
                    logData.Add("AlertDispatchID: " + row[5].ToString());
                }
                BaseHelper.SaveErrorLog("SendMobileNotification", logData);

                OnSendDirectPushNotificationV3(data, senderPersonNo, _o.MobileTabletUser, "DirectPushNotificationV3", pushNotificationBody);
            }


            // The raw DataSet is returned whether or not a push was sent.
            return new JsonResult(new
            {
                result = ds
            });
        }
    }
}
