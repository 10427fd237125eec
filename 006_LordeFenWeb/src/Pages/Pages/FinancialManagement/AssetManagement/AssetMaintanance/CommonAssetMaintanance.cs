/*
 * Loads asset maintenance records for the Index page's grid and looks up one maintenance record's
 * number by its id. Both queries run through a fresh clConn built from the injected connection
 * settings. The list query is scoped to the signed-in user's organisation and store location,
 * which it reads from SecuritySession. Exceptions are logged and then rethrown, so the calling
 * page decides how to report them.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core;
using System.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaintanance
{
    public class CommonAssetMaintanance
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CommonAssetMaintanance(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;

        }
        /// <summary>
        /// A new clConn is built on every read, so each GetSqlParam call and the execute call below
        /// work on separate instances that share only the connection settings.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public async Task<List<AssetMaintenance>> GetAssetMaintananceList(string AssetMaintainanceNo)
        {
            List<AssetMaintenance> _AssetMaintenanceList = new List<AssetMaintenance>();
            try
            {
            
                string strSQL = StoredProcedures.sAssetManagement.spAssetMaintananceSearch;


                // Organisation and store location come from the session, so results cover only the
                // user's own location. The code filter is passed as given, and Index sends an
                // empty string rather than null when no number was entered.
                IEnumerable<AssetMaintenance> result = await clConnObj.ExecuteSQLAsync<AssetMaintenance>(strSQL,
                    CommandType.Text,
                    new SqlParameter[]
                    {

                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar ,AssetMaintainanceNo ),

                    });

                _AssetMaintenanceList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                // Rethrows after logging so that the calling page's own catch sets the user-facing
                // message.
                throw;
            }
            return _AssetMaintenanceList;
        }
        public async Task<string> GetAssetMaintananceCode(int id)
        {
            string _AssetMaintainanceNo = "";
            try
            {  
                // The query is parameterised by @rId and returns the Number column of the matching
                // row as a string.
                string StrSQLQuery = @"select Number FROM sAssetManagement.tMaintenence AMT Where Id = @rId";
                string AssetMaintainaceData = await clConnObj.ExecuteSQLScalarAsync(StrSQLQuery,
                        CommandType.Text,
                        new SqlParameter[]
                        {
			        clConnObj.GetSqlParam("@rId",SqlDbType.Int,id.ToString()),
                        });

                _AssetMaintainanceNo = AssetMaintainaceData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _AssetMaintainanceNo;
        }  
    }  
}
