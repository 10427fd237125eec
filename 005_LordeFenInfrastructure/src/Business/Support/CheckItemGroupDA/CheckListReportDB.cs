/*
 * Supplies lookup lists for check-list reports. It returns check item masters filtered by
 * organisation, group and frequency, with or without a location condition, and the check item
 * groups of a location as dropdown items. Each method runs inline parameterised SQL through a
 * fresh clConn, passes model fields as strings, and logs and then rethrows any error.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Support.CheckItemGroup;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.CheckItemGroupDA
{
    public class CheckListReportDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Each access builds a new clConn from the stored options.
        /// </summary>
        private clConn clConnObj => new clConn(_strConnectionString);
        public CheckListReportDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Check List Master
        /// </summary>
        /// <param name="CheckItemMaster"></param>
        /// <returns></returns>
        public async Task<List<CommonIDTitle<int, string>>> GetCheckItemMasterList(CheckItemMaster CheckItemMaster)
        {
            List<CommonIDTitle<int, string>> Lstr = new List<CommonIDTitle<int, string>>();
            // Unlike the CheckListLogDB method of the same name, this filters on LocationId rather
            // than StoreLocationId and adds group and frequency conditions; FrequencyId is bound
            // to the parameter named @rcheckpointtype.
            string query = "select Id , Title from [sSupport].[tCheckItemMaster] where OrgId=@rOrgId and LocationId=@rLocationId and IsObsolete=@rIsObsolete and CheckItemGroupId = @rCheckItemGroupId and FrequencyId = @rcheckpointtype";
            try
            {

                // OrgId, FrequencyId and CheckItemGroupId are all typed SmallInt, so values
                // outside its range of -32768 to 32767 cannot be carried by these parameters.
                Lstr = (await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(query, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,CheckItemMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,CheckItemMaster.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,CheckItemMaster.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rcheckpointtype",SqlDbType.SmallInt,CheckItemMaster.FrequencyId.ToString()),
                    clConnObj.GetSqlParam("@rCheckItemGroupId",SqlDbType.SmallInt,CheckItemMaster.CheckItemGroupId.ToString()),
                })).ToList();
            }
            catch (Exception ex)
            {
                // Rethrown after logging, so callers still receive the original exception.
                Log.Error(ex, ex.Message);
                throw;
            }
            return Lstr;
        }

        /// <summary>
        /// Runs the same query as GetCheckItemMasterList minus the location condition, so matching
        /// masters from every location of the organisation are returned.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> GetCheckItemMasterListByCheckGroup(CheckItemMaster CheckItemMaster)
        {
            List<CommonIDTitle<int, string>> Lstr = new List<CommonIDTitle<int, string>>();
            string query = "select Id , Title from [sSupport].[tCheckItemMaster] where OrgId=@rOrgId and IsObsolete=@rIsObsolete and CheckItemGroupId = @rCheckItemGroupId and FrequencyId = @rcheckpointtype";
            try
            {

                Lstr = (await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(query, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,CheckItemMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,CheckItemMaster.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rcheckpointtype",SqlDbType.SmallInt,CheckItemMaster.FrequencyId.ToString()),
                    clConnObj.GetSqlParam("@rCheckItemGroupId",SqlDbType.SmallInt,CheckItemMaster.CheckItemGroupId.ToString()),
                })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Lstr;
        }



              /// <summary>
              /// Builds dropdown items for check item groups of one organisation and location,
              /// returning active or obsolete groups according to IsObsolete.
              /// </summary>
              public async Task<List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> GetCheckItemGroupMasterList(CheckItemGroupMaster checkItemGroupMaster)
        {
            List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> Lstr = new List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>();
            // Id and Title are aliased to Value and Text, which match the SelectListItem property
            // names that the rows are read into.
            string query = "select Id as Value, Title as Text from [sSupport].[tCheckItemGroupMaster] where OrgId=@rOrgId and LocationId=@rLocationId and IsObsolete=@rIsObsolete";
            try
            {
                // IsObsolete is sent as the text "True" or "False" and typed Bit.
                Lstr = (await clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(query, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,checkItemGroupMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,checkItemGroupMaster.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,checkItemGroupMaster.OrgId.ToString()),
                })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Lstr;
        }
    }
}
