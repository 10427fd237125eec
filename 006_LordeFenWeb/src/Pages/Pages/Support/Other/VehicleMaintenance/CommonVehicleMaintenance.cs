/*
 * Supplies the two lookups that the vehicle maintenance pages share: the vehicle drop-down items,
 * fetched through the common function helper, and the organisation's non-obsolete maintenance
 * rows, read with a parameterised SQL query. Both helper properties build a new object on every
 * access, so between calls the class keeps only the injected connection options and configuration.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Support.Other.VehicleMaintenance
{
    using LordeFen.Core.Business.Support.OtherBE;

    public class CommonVehicleMaintenance
    {

        #region Declaration
        readonly IOptions<ConnectionStrings> strConnectionString;
        readonly Microsoft.Extensions.Configuration.IConfiguration configuration;

        #endregion

        #region Constructor
        public CommonVehicleMaintenance(IOptions<ConnectionStrings> strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            this.strConnectionString = strConnectionString;
            this.configuration = configuration;
        }
        #endregion

        #region Properties
        clConn clConnObj => new(strConnectionString);

        LordeFen.Web.Pages.Pages.Common.CommonFunction _CommonFunction => new(strConnectionString, this.configuration);

        #endregion

        #region Public Method
        /// <summary>
        /// Returns the vehicle items as a materialised list. Any exception is logged and becomes a
        /// null result, so a caller that assigns it directly gets a null drop-down source rather
        /// than an error.
        /// </summary>
        public async Task<IEnumerable<SelectListItem>> LoadDropDownList()
        {
            try
            {

                return (await _CommonFunction.LoadVehicleDropDowns()).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        #endregion

        #region Bind Table
        /// <summary>
        /// Filters on the session user's OrgId and IsObsolete = 0. Both values go to GetSqlParam as
        /// strings with their SqlDbType, so the query text never contains request data. An
        /// organisation with no live rows yields an empty list.
        /// </summary>
        public async Task<List<VehicleMaintenance>> BindTblVehicleMaintenance()
        {
            string sql = @"select * from sSupport.tVehicleMaintenance where OrgId = @rOrgId and IsObsolete = @IsObsolete";
            var VehicleMaintenanceList = await clConnObj.ExecuteSQLAsync<VehicleMaintenance>(sql, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@IsObsolete", SqlDbType.Bit, false.ToString()));
            return VehicleMaintenanceList.ToList();
        }
        #endregion


    }
}
