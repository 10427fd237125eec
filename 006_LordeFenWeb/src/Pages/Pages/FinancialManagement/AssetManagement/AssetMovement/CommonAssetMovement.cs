/*
 * Supplies lookup data for the asset movement screens by running SQL text through clConn. It
 * builds a location list for a dropdown and a list of movement records matching a code. Both
 * queries take the organisation from the current SecuritySession user profile rather than from
 * parameters, and the movement list also takes the store location from there, so a signed-in
 * session must exist before either method is called.
 */
namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMovement
{
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.Extensions.Options;
    using LordeFen.Core.Business.FinancialManagementBE;
    using LordeFen.Core.Common;
    using LordeFen.SessionHelper;
    using Serilog;
    using System.Data;
    using System.Linq;
         using System.Threading.Tasks;

         /// <summary>
         /// Represents Functons used for particular screen
         /// </summary>
         public class CommonAssetMovement
    {
        #region "DataMember"  

        /// <summary>
        /// Connection options from which every clConn returned by clConnObj is built.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        #endregion

      

        #region "Constructor "

        public CommonAssetMovement(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        #endregion
        /// <summary>
        /// Each read creates a new clConn, so LoadLocation reads it three times: one instance runs
        /// the query and two are used just for GetSqlParam.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(this.strConnectionString);
            }
        }
        /// <summary>
        /// Loads the StoreLocation.
        /// </summary>
        /// <returns>A <see cref="List{SelectListItem}"/> representing the StoreLocation list.</returns>
        public async Task<List<SelectListItem>> LoadLocation()
        {
            bool chk = false;
            // Element 1 of the StoreProcedure entry is executed as CommandType.Text. The obsolete
            // flag is fixed at false and the organisation comes from the session.
            string sp = StoreProcedure.sAssetManagement.LibraryAssetLocationForAssetMovemntListGet[1];
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sp, System.Data.CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Int, Convert.ToString(chk)),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

            return result.ToList();
        }

        
        /// <summary>
        /// Gets the AssetMovement list.
        /// </summary>
        /// <param name="AssetMaintainanceNo">The Asset Maintainance No.</param>
        /// <returns>A <see cref="List{AssetMovement}"/> representing the asynchronous operation.</returns>
        public async Task<List<AssetMovement>> GetAssetMaintananceList(string AssetMaintainanceNo)
        {
            List<AssetMovement> _AssetMovementList = new List<AssetMovement>();

            try
            {
               

                // Filters by the session's organisation and store location and by the code passed
                // in; the code is sent as given, including an empty string.
                var result = await clConnObj.ExecuteSQLAsync<AssetMovement>(StoreProcedure.sAssetManagement.pLibraryAssetMovementListGet[1], CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, AssetMaintainanceNo));

                _AssetMovementList = result.ToList();

            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown, so on failure no list is returned and the caller
                // has to handle the exception.
                Log.Error(ex, ex.Message);
                throw;
            }
            return _AssetMovementList;
        }
    }
}
