/*
 * Reads and writes the links between verticals and locations for the signed-in user's
 * organization. Each method gets a new clConn from the stored connection options, builds SQL
 * parameters from its arguments and from SecuritySession.UserProfile, and maps the results. The
 * two drop-down loaders run ClsPage text commands and block until they finish. GetLists reads link
 * rows from a stored procedure, and OnGetCheckLocation reuses it with two filter values.
 * CreateUpdate and Delete return the integer scalar from their procedures. GetLists, Delete and
 * OnGetCheckLocation log failures and return an empty list or 0, while the loaders and
 * CreateUpdate let exceptions reach the caller.
 */
#region PRIVATE NAMESPACE IMPORTS

using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core;
using System;
using System.Resources;
using LazyCache;
using Serilog;

#endregion PRIVATE NAMESPACE IMPORTS


namespace LordeFen.Web.Pages.Pages.Common.Master.VerticalWiseLocation
{
    public class CommonVerticalWiseLocation
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Every read builds a new clConn from strConnectionString. LoadVerticalDropDownList
        /// therefore creates three of them: one to run the query and one for each GetSqlParam call.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public CommonVerticalWiseLocation(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public List<SelectListItem> LoadVerticalDropDownList()
        {
            // The text command runs with @rIsObsolete set to the string from false.ToString() and
            // @rOrgId set from the session's organization.
            string SelectCmd = ClsPage.auyy;
            var taskResult = clConnObj.ExecuteSQLAsync<SelectListItem>(SelectCmd, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,1, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,4, SecuritySession.UserProfile.OrgId.ToString())
                    });
            // Reading Result blocks the calling thread until the query completes, and a failure
            // surfaces wrapped in an AggregateException. The page constructors call these loaders
            // and cannot await.
            return taskResult.Result.ToList();
        }
        public List<SelectListItem> LoadLocationDropDownList()
        {
            string SelectCmd = ClsPage.auus;
            var taskResult = clConnObj.ExecuteSQLAsync<SelectListItem>(SelectCmd, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,1, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,4, SecuritySession.UserProfile.OrgId.ToString())
                    });
            return taskResult.Result.ToList();
        }

        public async Task<List<VerticalLocation>> GetLists(VerticalLocation verticalLocation)
        {
            List<VerticalLocation> verticalLocationList = new List<VerticalLocation>();
            int OrgId = SecuritySession.UserProfile.OrgId;

            try
            {

                // Filter ids that are zero or negative are sent as "0", so VerticalId -5 and
                // VerticalId 0 send the same value. @rId is always "0", and OrgId always comes
                // from the session, never from the argument.
                var objData = await clConnObj.getDataSetAsync("[sCommon].[pMobVerticalLocationGet]", CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, "0"),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        verticalLocation.VerticalId > 0 ? clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int,verticalLocation.VerticalId.ToString()) : clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, "0"),
                        verticalLocation.LocationId > 0 ? clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,verticalLocation.LocationId.ToString()) : clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, "0"),
                    });
                // Only the first result table is read. A DBNull in any of the converted int
                // columns throws, and the catch below then returns the rows added before that row.
                foreach (DataRow dr in objData.Tables[0].Rows)
                {
                    // OrgId is set from the session value read at the start, not from the row.
                    verticalLocationList.Add(new VerticalLocation
                    {
                        Id = Convert.ToInt32(dr["Id"]),
                        VerticalId = Convert.ToInt32(dr["VerticalId"]),
                        VerticalName = dr["VerticalName"].ToString(),
                        LocationId = Convert.ToInt32(dr["LocationId"]),
                        LocationName = dr["LocationName"].ToString(),
                        OrderIndex= Convert.ToInt32(dr["OrderIndex"]),
                        OrgId = OrgId
                    });
                }
            }
            catch (Exception ex)
            {
                // Because of this catch, callers get an empty list both when no rows match and
                // when the query fails.
                Log.Error(ex, ex.Message);
            }
            return verticalLocationList;
        }

        public async Task<int> CreateUpdate(VerticalLocation VerticalLocation)
        {
            return Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sCommon.pMobVerticalWiseLocationAdd", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, VerticalLocation.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, VerticalLocation.OrderIndex.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, VerticalLocation.VerticalId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, VerticalLocation.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.Int,SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                }));
        }
        public async Task<int> Delete(int Id)
        {
            int ReturnCode = 0;
            try
            {
                // The row is removed through a generic procedure that receives the table name as a
                // parameter, with the id scoped by the session organization. On an exception
                // ReturnCode stays 0.
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rTableName",SqlDbType.NVarChar,"SCommon.tMobVerticalLocationLink")
                    }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

        /// <summary>
        /// Copies the two ids into an otherwise default VerticalLocation and filters through
        /// GetLists, so zero or negative ids are sent as "0".
        /// </summary>
        public async Task<List<VerticalLocation>> OnGetCheckLocation(int LocationId, int VerticalId)
        {
            List<VerticalLocation> verticalLocationList = new List<VerticalLocation>();
            try
            {
                VerticalLocation verticalLocation= new VerticalLocation();
                verticalLocation.VerticalId= VerticalId;
                verticalLocation.LocationId = LocationId;
                verticalLocationList = await GetLists(verticalLocation);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return verticalLocationList;
        }

    }
}
