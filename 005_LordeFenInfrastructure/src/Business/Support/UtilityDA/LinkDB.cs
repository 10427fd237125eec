/*
 * Adds and searches link records through two synchronous stored procedure calls. Each method
 * builds its parameters from a LinkMaster, turning ids, flags and numbers into text, and runs them
 * on a new clConn taken from clConnObj. The add returns the scalar result as a long, and the
 * search returns the rows as LinkMaster objects. Both log and rethrow on failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Business.Support.UtilityBE;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Infrastructure.Business.Support.UtilityDA
{
    public class LinkDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public LinkDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns a new clConn each time it is read, built over the injected connection settings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public long CreateLinkMaster(LinkMaster LinkMasterData)
        {
            long lngLinkMasterId = 0;
            string StrSQL = "sSupport.pLinkMasterAdd";
            try
            {
                // Name is sent as the Title parameter. Unlike images, there is no type id: only
                // path, tag, creator, obsolete flag and organisation go with it. A null result
                // gives 0.
                lngLinkMasterId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(StrSQL,
                   clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, LinkMasterData.Id.ToString()),
                   clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, LinkMasterData.Name),
                   clConnObj.GetSqlParam("@rPath", SqlDbType.VarChar, LinkMasterData.Path),
                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, LinkMasterData.CreatedUserId.ToString()),
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, LinkMasterData.IsObsolete.ToString()),
                   clConnObj.GetSqlParam("@rLinkTag", SqlDbType.VarChar, LinkMasterData.LinkTag),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LinkMasterData.OrgId.ToString())
                   ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lngLinkMasterId;
        }
        public List<LinkMaster> GetLinkMasterList(LinkMaster setupObject, bool IsWildCardSearch)
        {
            List<LinkMaster> objLinkMasterList = new List<LinkMaster>();
            string StrSQL = "[sSupport].[pLinkMasterGet]";
            try
            {
                // Pairs Link with Name for customMapper on LinkMaster before the query.
                Dictionary<string, string> mappedProperties = new Dictionary<string, string>();
                mappedProperties.Add("Link", "Name");
                clConnObj.customMapper<LinkMaster>(mappedProperties);
                // IsWildCardSearch is sent as a Bit parameter ("True" or "False"), next to the id,
                // title, tag and organisation filters.
                objLinkMasterList = clConnObj.ExecuteSQL<LinkMaster>(StrSQL,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, setupObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, setupObject.Name),
                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString()),
                    clConnObj.GetSqlParam("@rLinkTag", SqlDbType.VarChar, setupObject.LinkTag),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObject.OrgId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return objLinkMasterList;
        }
    }
}
