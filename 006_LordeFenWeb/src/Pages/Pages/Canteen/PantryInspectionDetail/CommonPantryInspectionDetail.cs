/*
 * Serves the pantry inspection detail page by turning the signed-in user's SecuritySession profile
 * into JSON or datasets. Both database helpers are rebuilt from the constructor's connection
 * options on every property read, so calls share no helper state. The dropdowns come from
 * CommonFunction.LoadPantryDropDowns and the pantry list from [sCanteen].[pPentryMasterGet],
 * filtered by the user's store location.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Canteen.PantryInspectionDetail
{
    public class CommonPantryInspectionDetail
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public CommonFunction _CommonFunction { get { return new CommonFunction(strConnectionString, configuration); } }
        public CommonPantryInspectionDetail(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.configuration = configuration;
        }
        public JsonResult OnPostGetOrgId()
        {
            // When there is no profile, the page gets "0" rather than an error.
            string orgId = "0";
            if (SecuritySession.UserProfile != null)
            {
                orgId = SecuritySession.UserProfile.OrgId.ToString();
            }
            return new JsonResult(orgId);
        }
        public async Task<DataSet> LoadDropDowns()
        {
            return await _CommonFunction.LoadPantryDropDowns();
        }
        public async Task<IActionResult> PantryDetailsListGet()
        {
            DataSet ds = await clConnObj.getDataSetAsync("[sCanteen].[pPentryMasterGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            // Only the first table of the result is sent back, as a JSON array.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
    }
}
