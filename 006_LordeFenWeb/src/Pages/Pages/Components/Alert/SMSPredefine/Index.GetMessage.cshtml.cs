/*
 * Answers a JSON POST by sending the given message id to the API service as a GETMESSAGE task and
 * returning the resulting DataSet as JSON.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration.UserSecrets;
using LordeFen.Portal;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SMSPredefine
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostGetMessage([FromBody] object msgid)

        {
            DataSet ds = new DataSet();
            // With a null id the API call is skipped, so an empty DataSet is returned.
            if(msgid == null)
            {
            }
            else
            {
                ds = await APIService.PostAsync($"v1/CPC - SMS Message/{msgid}", new
                {
                    task = "GETMESSAGE",
                    id = msgid,
                });

            }
            return new JsonResult(ds);
        }
    }
}
