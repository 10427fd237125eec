/*
 * Adds and searches video records through two synchronous stored procedure calls in the sSupport
 * schema. Each method turns a VideoMaster's fields into text parameters and runs them on a new
 * clConn from clConnObj. The add returns the scalar as a long, and the search maps the rows to
 * VideoMaster objects. Both log and rethrow any exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Business.Support.UtilityBE;
using LordeFen.Core.Common;
using Serilog;

namespace LordeFen.Infrastructure.Business.Support.UtilityDA
{
    public class VideoDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public VideoDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read yields a new clConn over the injected settings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public long CreateVideoMaster(VideoMaster VideoMasterData)
        {
            long lngVideoMasterId = 0;
            string StrSQL = "sSupport.pVideoMasterAdd";
            try
            {
                // Name goes in as Title and VideoTypeId as the type value. Bools become "True" or
                // "False", and a null result converts to 0.
                lngVideoMasterId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(StrSQL,
                   clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, VideoMasterData.Id.ToString()),
                   clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, VideoMasterData.Name),
                   clConnObj.GetSqlParam("@rPath", SqlDbType.VarChar, VideoMasterData.Path),
                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, VideoMasterData.CreatedUserId.ToString()),
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, VideoMasterData.IsObsolete.ToString()),
                   clConnObj.GetSqlParam("@rVideoTypeId", SqlDbType.Int, VideoMasterData.VideoTypeId.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, VideoMasterData.OrgId.ToString())
                   ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lngVideoMasterId;
        }
        public List<VideoMaster> GetVideoMasterList(VideoMaster setupObject, bool IsWildCardSearch)
        {
            List<VideoMaster> objVideoMasterList = new List<VideoMaster>();
            string StrSQL = "[sSupport].[pVideoMasterGet]";
            try
            {
                // Video is paired with Name for customMapper on VideoMaster before the query.
                Dictionary<string, string> mappedProperties = new Dictionary<string, string>();
                mappedProperties.Add("Video", "Name");
                clConnObj.customMapper<VideoMaster>(mappedProperties);
                // The wildcard flag is its own Bit parameter, beside the id, title, video type and
                // organisation filters.
                objVideoMasterList = clConnObj.ExecuteSQL<VideoMaster>(StrSQL,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, setupObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, setupObject.Name),
                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString()),
                    clConnObj.GetSqlParam("@rVideoTypeId", SqlDbType.Int, setupObject.VideoTypeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObject.OrgId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown after logging, so callers get the exception rather than an empty list.
                throw;
            }
            return objVideoMasterList;
        }
    }
}
