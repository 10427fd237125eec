/*
 * Two POST handlers for this page return the current session user's location ID and store location
 * ID as JSON strings, read from the session's user profile.
 */
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Data.SqlClient;
namespace LordeFen.Web.Pages.Pages.MIS.ExaminationAll
{
    public partial class IndexModel : MasterPageModel
    {

        public JsonResult OnPostLocationId()
        {
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.LocationId.ToString());
            }
            else
            {
                // With no profile in session, "0" is sent as a string, so callers always get a
                // JSON string rather than a number.
                return new JsonResult("0");
            }
        }
        public JsonResult OnPostStoreLocationId()
        {
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.StoreLocationId.ToString());
            }
            else
            {
                // Same string "0" fallback as the location handler.
                return new JsonResult("0");
            }
        }
    }
}
