/*
 * Reads and saves safety-site records through stored procedures, and runs one inline SQL query
 * that builds a user picklist. Each access of clConnObj builds a new clConn from the injected
 * connection options. Each method passes typed SqlParameters whose values are sent as strings,
 * then copies the result rows into a list. The read and save methods catch any exception, log it
 * and return an empty list or 0, so callers cannot tell a failure from an empty result. LoadUsers
 * has no catch, so its errors reach the caller.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class SiteMasterDB {
        /// <summary>
        /// Kept only so that clConnObj can build a new connection helper on each access.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
              
        private const string _AddRecord = "[sSafety].[pSafetySiteAddUpdate]";
        /// <summary>
        /// Unlike the other names, this one has no schema prefix, so SQL Server resolves it against
        /// the connection user's default schema.
        /// </summary>
        private const string _GetRecord = "sp_GetSafetySites";
        private const string _GetDataSitewise = "[sSafety].[pGetSafetySites]";
 
        private const string _GetDataById = "[sSafety].[pGetSafetySiteById]";
     
        public SiteMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A new clConn is returned on every get, so a single method call that uses it for both the
        /// query and its parameters creates several instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #region comman connection
        private Common commonObj
        {
            get
            {
                return new Common(strConnectionString, null);
            }
        }

        #endregion comman connection
   

        public async Task<List<SafetySiteModel>> GetAllSite(long siteid)
        {
            List<SafetySiteModel> roles = new List<SafetySiteModel>();
            try
            {
                // The long id is turned into a string because GetSqlParam takes its value as text
                // alongside the SqlDbType.
                roles = (await clConnObj.ExecuteSQLAsync<SafetySiteModel>(_GetRecord, System.Data.CommandType.StoredProcedure,
                new SqlParameter[]
                {
                  clConnObj.GetSqlParam("@SiteId",SqlDbType.BigInt,siteid.ToString())
                })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return roles;
        }
        public async Task<List<SiteInfoRequestParam>> GetDataById(long Id)
        {
            List<SiteInfoRequestParam> roles = new List<SiteInfoRequestParam>();
            try
            {
                roles = (await clConnObj.ExecuteSQLAsync<SiteInfoRequestParam>(_GetDataById, System.Data.CommandType.StoredProcedure,
                new SqlParameter[]
                {
                  clConnObj.GetSqlParam("@Id",SqlDbType.BigInt,Id.ToString())
                })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return roles;
        }
        public async Task<List<SiteInfo>> GetAllSiteData()
        {
            List<SiteInfo> roles = new List<SiteInfo>();
            try
            {
                // Called with an empty parameter array, so the procedure gets no filter from this
                // side.
                roles = (await clConnObj.ExecuteSQLAsync<SiteInfo>("[sSafety].[pGetSafetySitesCount]", System.Data.CommandType.StoredProcedure, new SqlParameter[] { })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return roles;
        }
        public async Task<long> SiteInfoAddUpdate(SiteInfoRequestParam _site)
        {
            long StatusCode = 0;
            try
            {
                // The same procedure serves both adding and updating, and every field of _site,
                // including Id, is sent to it.
                var rtnValue = await clConnObj.ExecuteSQLScalarAsync(_AddRecord, System.Data.CommandType.StoredProcedure,
             new SqlParameter[]
             {
                  clConnObj.GetSqlParam("@Id", SqlDbType.BigInt, _site.Id.ToString()),
                  clConnObj.GetSqlParam("@Name", SqlDbType.NVarChar, _site.Name),
                  clConnObj.GetSqlParam("@SiteId",SqlDbType.BigInt,_site.SiteId.ToString()),
                  clConnObj.GetSqlParam("@DivisionId",SqlDbType.BigInt,_site.DivisionId.ToString()),
                  clConnObj.GetSqlParam("@DepartmentId",SqlDbType.BigInt,_site.DepartmentId.ToString()),
                  clConnObj.GetSqlParam("@UnitId",SqlDbType.BigInt,_site.UnitId.ToString()),
                  clConnObj.GetSqlParam("@HeadUserId",SqlDbType.BigInt,_site.HeadUserId.ToString()),
                  clConnObj.GetSqlParam("@SupervisorId",SqlDbType.BigInt,_site.SupervisorId.ToString()),
                  clConnObj.GetSqlParam("@EntryType",SqlDbType.Int,_site.EntryType.ToString()),
           
                  clConnObj.GetSqlParam("@isActive",SqlDbType.Bit,_site.isActive.ToString())
             });
                // Convert.ToInt64 turns a null result into 0 and throws on DBNull; the catch below
                // then returns 0, so 0 also stands for an error.
                StatusCode = Convert.ToInt64(rtnValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }
        public async Task<List<SafetySiteModel>> GetSiteById(long Id)
        {
            List<SafetySiteModel> eventData = new List<SafetySiteModel>();
            try
            {
                // Id goes through CheckNullInt before it is turned into a string, unlike the ids
                // in the other methods.
                var res = await clConnObj.ExecuteSQLAsync<SafetySiteModel>(_GetDataSitewise,
                    CommandType.StoredProcedure, new SqlParameter[] {
              clConnObj.GetSqlParam("@SiteId", SqlDbType.BigInt, CheckNullInt(Id).ToString())});

                eventData = res.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return eventData;
        }
       
        public async Task<List<SelectListItem>> LoadUsers() {
        // The Value and Text aliases match the SelectListItem properties that each row is mapped
        // onto. ROW_NUMBER is applied after the org, obsolete and empty-title filters, so the
        // three lowest matching Ids are dropped. For example, matching users 5, 9, 12 and 20 are
        // numbered 1 to 4, and only 20 is returned.
        string SQL = "SELECT Id as Value, LoginTitle as Text FROM (SELECT Id, LoginTitle, ROW_NUMBER() OVER (ORDER BY Id) AS RowNum FROM sSecurity.tUser WHERE OrgId = @rOrgId AND IsObsolete = 0 AND LoginTitle != '') AS OrderedUsers WHERE RowNum > 3";

            return (await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text,
                new SqlParameter[] {                            
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,  SecuritySession.UserProfile.OrgId.ToString())
                    })).ToList();


        }
    }
}
