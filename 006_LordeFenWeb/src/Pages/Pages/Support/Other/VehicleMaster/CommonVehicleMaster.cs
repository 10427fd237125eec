/*
 * Provides two vehicle-master helpers that the Create and Update page models share, each built
 * from the connection-string options given to the constructor. LoadDropDownList supplies the
 * fuel-type dropdown for the session user's organisation. IsReferedInTransaction asks the
 * referential-integrity checker whether a vehicle row is still referenced.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace LordeFen.Web.Pages.Pages.Support.Other.VehicleMaster
{
    public class CommonVehicleMaster
    {
        #region "Private Variable Declaration"
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        #endregion
        /// <summary>
        /// Expression-bodied, so every read creates a new clConn; LoadDropDownList reads it three
        /// times and works with three separate instances.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);
        #region "Constructor"
        public CommonVehicleMaster(IOptions<LordeFen.Core.ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }
        #endregion
        public async System.Threading.Tasks.Task<IEnumerable<SelectListItem>> LoadDropDownList()
        {
            try
            {
                bool _rObsolete = false;

                string sSQLString = mr.avbo.s;
                var paramlist = new SqlParameter[]{
                clConnObj.GetSqlParam("@rObsolete", SqlDbType.Bit, _rObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                };
                var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQLString, System.Data.CommandType.Text, paramlist);
                return data.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        public async System.Threading.Tasks.Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB objComTran = new CommonUtilityDB(strConnectionString);
            CommonUtility objCommon = new CommonUtility();
            // The table enum and the row id together tell CheckForReferalIntigrity which vehicle
            // row to look up, and its bool result is returned unchanged.
            objCommon.TableEnumValue = TableEnum.sSupport_tVehicleMaster;
            objCommon.IsScreenNameReturn = true;
            objCommon.TableRowId = Convert.ToInt32(tableRowId);
            var result = await objComTran.CheckForReferalIntigrity(objCommon);
            return result;
        }
    }
}
