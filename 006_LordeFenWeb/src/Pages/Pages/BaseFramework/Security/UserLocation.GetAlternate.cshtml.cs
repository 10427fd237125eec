/*
 * Handles a GET by loading the location lookup table through the app cache, gathering it with two
 * cookies and a session filter onto a dynamic object, and returning that object's string form as
 * content.
 */
using System.Data;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    /// <summary>
    /// Security Page Model: User Location
    /// </summary>
    public partial class UserLocationModel : MasterPageModel
    {
        /// <summary>
        /// Load Security: User Location
        /// </summary>
        public async Task<IActionResult> OnGetAsync(dynamic Obj)
        {
            // The factory query runs only when the cache has no entry for the key.
            DataSet DsLocations = await appCache.GetOrAddAsync(AppUtil.randomNumGen.Next(int.MinValue, int.MaxValue) + "_Locations_Lookup", async () => {
                dynamic DsLocations = await new AppDataAccess("data").DataSetRequestAsync(@"select * from [dbo].[Locations_Lookup]");

                return DsLocations;
            });

            // A null or non-dynamic argument is replaced so the member assignments below can bind.
            if (!(Obj is IDynamicMetaObjectProvider))
            {
                Obj = new ExpandoObject();
            }

            Obj.MasterPageSettings = Request.Cookies[AppConstants.MASTERPAGE_COOKIE];
            Obj.UserLocations = DsLocations.Tables[0].Rows;
            Obj.UserLocationSetting = Request.Cookies["Location"];
            // GetString yields null when the session lacks this key.
            Obj.LstFilterLocation = HttpContext.Session.GetString("GlobalLocationFilter");

            return Content(Obj.ToString());
        }
    }
}
