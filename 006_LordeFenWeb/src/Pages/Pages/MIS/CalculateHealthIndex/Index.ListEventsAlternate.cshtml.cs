/*
 * Parses a JSON filter string from a GET request, loads rounds for the signed-in user's
 * organisation through the examination service, and returns the first result table as JSON.
 */
using LordeFen.Portal.Portal.Service;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetListEvents(dynamic str)
        {
            dynamic jsonObj = JObject.Parse(str.ToString());
            // A missing inProgress field defaults to false, and the value goes to BindRounds as
            // its last argument.
            bool cashier = jsonObj.inProgress != null ? Convert.ToBoolean(jsonObj.inProgress) : false;

            // maintype, storelocationid and setupGroupId must parse as integers; the organisation
            // and user ids come from the session, not the request.
            DataSet dataSet = await ExaminationService().BindRounds(int.Parse(jsonObj.maintype.Value.ToString()), LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, int.Parse(jsonObj.storelocationid.Value), int.Parse(jsonObj.setupGroupId.Value), LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, cashier);

            // Only the first table of the DataSet is serialised.
            return new JsonResult(this.clConnObj.DataTableToJSON(dataSet.Tables[0]));
        }
    }
}
