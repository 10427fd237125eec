/*
 * Adds and searches image records through two synchronous stored procedure calls. Each method
 * builds its parameters from an ImageMaster, with numbers and flags converted to text, and runs
 * them on a fresh clConn from clConnObj. The add returns the procedure's scalar as a long, and the
 * search returns the rows as ImageMaster objects. Both log and rethrow any exception.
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
    public class ImageDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ImageDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each access makes a new clConn, so the calls inside one method do not share an instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public long CreateImageMaster(ImageMaster ImageMasterData)
        {
            long lngImageMasterId = 0;
            string StrSQL = "sSupport.pImageMasterAdd";
            try
            {
                // Bool values go in as "True" or "False" text for the Bit parameters. A null
                // result converts to 0, and a non-numeric one throws and is rethrown after
                // logging.
                lngImageMasterId = Convert.ToInt64(clConnObj.ExecuteSQLScalar(StrSQL,
                   clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ImageMasterData.Id.ToString()),
                   clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ImageMasterData.Name),
                   clConnObj.GetSqlParam("@rImageTypeId", SqlDbType.Int, ImageMasterData.ImageTypeId.ToString()),
                   clConnObj.GetSqlParam("@rPath", SqlDbType.VarChar, ImageMasterData.Path),
                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ImageMasterData.CreatedUserId.ToString()),
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ImageMasterData.IsObsolete.ToString()),
                   clConnObj.GetSqlParam("@rImageTag", SqlDbType.VarChar, ImageMasterData.ImageTag),
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ImageMasterData.OrgId.ToString())
                   ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lngImageMasterId;
        }
        public List<ImageMaster> GetImageMasterList(ImageMaster setupObject, bool IsWildCardSearch)
        {
            List<ImageMaster> objImageMasterList = new List<ImageMaster>();
            string StrSQL = "[sSupport].[pImageMasterGet]";
            try
            {
                // The pairing of Image with Name is handed to customMapper for ImageMaster before
                // the query, through its own clConnObj read.
                Dictionary<string, string> mappedProperties = new Dictionary<string, string>();
                mappedProperties.Add("Image", "Name");
                clConnObj.customMapper<ImageMaster>(mappedProperties);
                objImageMasterList = clConnObj.ExecuteSQL<ImageMaster>(StrSQL,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, setupObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, setupObject.Name),
                    clConnObj.GetSqlParam("@rImageTypeId", SqlDbType.Int, setupObject.ImageTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString()),
                    clConnObj.GetSqlParam("@rImageTag", SqlDbType.VarChar, setupObject.ImageTag),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, setupObject.OrgId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return objImageMasterList;
        }
    }
}
