/*
 * Adds and searches photos and photo categories through four synchronous stored procedure calls in
 * the sCommunication schema. Each add sends the entity's fields as text parameters and returns the
 * scalar result as a long. Each search first passes name pairings to customMapper, then returns
 * the rows as typed objects. Ids here are sent as Int parameters, while the add results are read
 * as long. Every method logs and rethrows any exception.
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
    public class PhotoMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public PhotoMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is made on each read, over the injected settings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public long CreatePhotoMaster(PhotoMaster PhotoMasterData)
        {
            long lngVideoMasterId = 0;
            string StrSQL = "sCommunication.pPhotoMasterAdd";
            try
            {
                // PhototName fills the Title parameter and CategoryId fills the category
                // parameter. The scalar is returned as a long, with a null result giving 0.
                lngVideoMasterId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(StrSQL,
                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, PhotoMasterData.Id.ToString()),
                   clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, PhotoMasterData.PhototName),
                   clConnObj.GetSqlParam("@rPhotoPath", SqlDbType.VarChar, PhotoMasterData.PhotoPath),
                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, PhotoMasterData.CreatedUserId.ToString()),
                   clConnObj.GetSqlParam("@rPhotoCategoryId", SqlDbType.Int, PhotoMasterData.CategoryId.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PhotoMasterData.OrgId.ToString())
                   ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lngVideoMasterId;
        }

        public List<PhotoMaster> GetPhotoMasterList(PhotoMaster PhotoMasterData, bool IsWildCardSearch)
        {
            List<PhotoMaster> objPhotoMasterList = new List<PhotoMaster>();
            string StrSQL = "[sCommunication].[pPhotoMasterGet]";
            try
            {
                // Two pairings go to customMapper for PhotoMaster: Title with PhototName, and
                // PhotoCategoryId with CategoryId. These are the same fields the search sends
                // under the procedure's names.
                Dictionary<string, string> mappedProperties = new Dictionary<string, string>();
                mappedProperties.Add("Title", "PhototName");
                mappedProperties.Add("PhotoCategoryId", "CategoryId");
                clConnObj.customMapper<PhotoMaster>(mappedProperties);
                objPhotoMasterList = clConnObj.ExecuteSQL<PhotoMaster>(StrSQL,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, PhotoMasterData.Id.ToString()),
                    clConnObj.GetSqlParam("@rPhotoName", SqlDbType.VarChar, PhotoMasterData.PhototName),
                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString()),
                    clConnObj.GetSqlParam("@rPhotoCategoryId", SqlDbType.Int, PhotoMasterData.CategoryId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PhotoMasterData.OrgId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrown after logging, so a failed search reaches the caller as an exception
                // rather than an empty list.
                throw;
            }
            return objPhotoMasterList;
        }

        public long CreatePhotoCategotyMaster(PhotoCategoryMaster PhotoCategoryMasterData)
        {
            long lngVideoMasterId = 0;
            string StrSQL = "sCommunication.pPhotoCategoryMasterAdd";
            try
            {
                // CategoryName is sent as Title, along with the obsolete flag, creator and
                // organisation. The scalar becomes a long, with a null result giving 0.
                lngVideoMasterId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(StrSQL,
                   clConnObj.GetSqlParam("@rId", SqlDbType.Int, PhotoCategoryMasterData.Id.ToString()),
                   clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, PhotoCategoryMasterData.CategoryName),
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, PhotoCategoryMasterData.IsObsolete.ToString()),
                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, PhotoCategoryMasterData.CreatedUserId.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PhotoCategoryMasterData.OrgId.ToString())
                   ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lngVideoMasterId;
        }
        /// <summary>
        /// Takes the organisation and id as plain ints instead of an entity, and sends only those
        /// two filters.
        /// </summary>
        public List<PhotoCategoryMaster> GetPhotoCategoryMasterList(int OrgId, int Id)
        {
            List<PhotoCategoryMaster> objPhotoCategoryMasterList = new List<PhotoCategoryMaster>();
            string StrSQL = "[sCommunication].[pPhotoCategoryMasterGet]";
            try
            {
                Dictionary<string, string> mappedProperties = new Dictionary<string, string>();
                // Title is paired with CategoryName for customMapper on PhotoCategoryMaster before
                // the query runs.
                mappedProperties.Add("Title", "CategoryName");
                clConnObj.customMapper<PhotoCategoryMaster>(mappedProperties);
                objPhotoCategoryMasterList = clConnObj.ExecuteSQL<PhotoCategoryMaster>(StrSQL,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return objPhotoCategoryMasterList;
        }
    }
}
