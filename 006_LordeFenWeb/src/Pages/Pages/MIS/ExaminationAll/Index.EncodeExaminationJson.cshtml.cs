/*
 * Loads an examination chosen by the client, makes it the current one for the session, and returns
 * its id in encrypted form. The handler stores the loaded detail and id in session state and
 * switches the user profile's location and store location to the examination's.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using System.Web;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.MIS.ExaminationAll
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The body must be JSON with a Value object holding ExaminationId and MainTypeId;
        /// int.Parse throws if MainTypeId is not integer text.
        /// </summary>
        public async Task<JsonResult> OnPostEncodeExaminationJson([FromBody] object str)
        {
            Dictionary<string, long> respons = new Dictionary<string, long>();
            dynamic apijson = JObject.Parse(str.ToString());
            LordeFen.Core.Business.ClinicalInformationBE.Examination examination = await ExaminationService().GetExaminationDetaile(Convert.ToInt64(apijson.Value.ExaminationId), int.Parse((string)apijson.Value.MainTypeId));
            // CurrentId is set on the object already placed in the session, so it needs no second
            // assignment.
            ExaminationSession.ExaminationDetail = examination;
            ExaminationSession.ExaminationDetail.CurrentId = Convert.ToInt64(apijson.Value.ExaminationId);

            string examinationId = apijson.Value.ExaminationId;
            _ContextAccessor.HttpContext.Session.SetString("ExaminationId", examinationId);

            // Later pages using the profile see the examination's location rather than the user's
            // earlier one.
            SecuritySession.UserProfile.LocationId = examination.LocationId;
            SecuritySession.UserProfile.LocationName = examination.Location;
            SecuritySession.UserProfile.StoreLocationId = examination.StoreLocationId;
            SecuritySession.UserProfile.StoreLocationName = examination.StoreLocation;

            respons.Add("ExaminationId", Convert.ToInt64(apijson.Value.ExaminationId));
            // The payload is {"ExaminationId":n} serialized, encrypted, then URL-encoded so the
            // client can carry it in a URL.
            var Encrypt_Login_Response = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(respons));
            var Encrypt_Login_encoderresult = HttpUtility.UrlEncode(Encrypt_Login_Response);
            return new JsonResult(Encrypt_Login_encoderresult);
        }
    }
}
